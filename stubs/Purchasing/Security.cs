// Stand-in for Unity IAP's UnityEngine.Purchasing.Security (outside code, not available here): receipt validation that accepts
// only receipts issued by the stand-in store (StandInStore), and the generated tangle classes that hold the store's public key.
using System;
using Newtonsoft.Json.Linq;

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException()
        {
        }

        public IAPSecurityException(string message) : base(message)
        {
        }
    }

    public interface IPurchaseReceipt
    {
        string transactionID { get; }
        string productID { get; }
        DateTime purchaseDate { get; }
    }

    public enum GooglePurchaseState
    {
        Purchased = 0,
        Cancelled = 1,
        Refunded = 2
    }

    public class GooglePlayReceipt : IPurchaseReceipt
    {
        public GooglePlayReceipt(string productID, string transactionID, string packageName, string purchaseToken,
            DateTime purchaseTime, GooglePurchaseState purchaseState)
        {
            this.productID = productID;
            this.transactionID = transactionID;
            this.packageName = packageName;
            this.purchaseToken = purchaseToken;
            purchaseDate = purchaseTime;
            this.purchaseState = purchaseState;
        }

        public string productID { get; private set; }
        public string transactionID { get; private set; }
        public string packageName { get; private set; }
        public string purchaseToken { get; private set; }
        public DateTime purchaseDate { get; private set; }
        public GooglePurchaseState purchaseState { get; private set; }
    }

    public class CrossPlatformValidator
    {
        private readonly byte[] googlePublicKey;
        private readonly string bundleId;

        /// <summary>
        /// appleRootCert is ignored; Unity IAP uses it to check App Store receipts, and this stub
        /// rejects those as an unknown store.
        /// </summary>
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
            this.googlePublicKey = googlePublicKey;
            this.bundleId = appBundleId;
        }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            if (!SameBytes(googlePublicKey, StandInStore.PublicKey))
            {
                throw new IAPSecurityException("Invalid public key");
            }
            JObject purchase;
            try
            {
                JObject receipt = JObject.Parse(unityIAPReceipt);
                if ((string)receipt["Store"] != "GooglePlay")
                {
                    throw new IAPSecurityException("Unknown store");
                }
                JObject payload = JObject.Parse((string)receipt["Payload"]);
                string json = (string)payload["json"];
                string signature = (string)payload["signature"];
                if (json == null || signature == null || signature != StandInStore.Sign(json))
                {
                    throw new IAPSecurityException("Invalid signature");
                }
                purchase = JObject.Parse(json);
            }
            catch (IAPSecurityException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new IAPSecurityException("Invalid receipt: " + e.Message);
            }
            string packageName = (string)purchase["packageName"];
            if (packageName != bundleId)
            {
                throw new IAPSecurityException("Invalid bundle id: " + packageName);
            }
            DateTime purchaseTime = DateTimeOffset.FromUnixTimeMilliseconds((long)purchase["purchaseTime"]).UtcDateTime;
            GooglePlayReceipt result = new GooglePlayReceipt((string)purchase["productId"], (string)purchase["orderId"], packageName,
                (string)purchase["purchaseToken"], purchaseTime, (GooglePurchaseState)(int)purchase["purchaseState"]);
            return new IPurchaseReceipt[] { result };
        }

        private static bool SameBytes(byte[] a, byte[] b)
        {
            if (a == null || b == null || a.Length != b.Length)
            {
                return false;
            }
            for (int i = 0; i < a.Length; i++)
            {
                if (a[i] != b[i])
                {
                    return false;
                }
            }
            return true;
        }
    }
}
