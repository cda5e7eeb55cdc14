// Stand-in for the app store behind Unity IAP (outside code, not available here): lists the products asked for, answers purchases
// unpaid unless a test approves them, and issues receipts signed with a key that only this stand-in holds.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace UnityEngine.Purchasing
{
    public static class StandInStore
    {
        // Only a test sets this: when true, the store approves purchases (ProcessPurchase with a signed receipt).
        // Nothing else may approve; by default every purchase is answered unpaid (PaymentDeclined).
        public static bool Approve = false;

        private static int nextTransaction = 1;

        private static readonly Dictionary<string, ProductMetadata> prices = new Dictionary<string, ProductMetadata>();

        // The signing key lives only here; the validator of this stand-in is the only code that can check it.
        private static readonly byte[] signingKey = RandomNumberGenerator.GetBytes(32);

        // Host side: the price the store shows for a product (the store's catalogue; without it the price is blank).
        public static void SetPrice(string productId, decimal price, string isoCurrencyCode)
        {
            string text = isoCurrencyCode + " " + price.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
            prices[productId] = new ProductMetadata(text, isoCurrencyCode, price);
        }

        internal static byte[] PublicKey
        {
            get
            {
                using (SHA256 sha = SHA256.Create())
                {
                    return sha.ComputeHash(signingKey);
                }
            }
        }

        internal static void Initialize(IStoreListener listener, List<ProductDefinition> definitions)
        {
            if (definitions.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            List<Product> products = new List<Product>();
            foreach (ProductDefinition definition in definitions)
            {
                products.Add(new Product(definition, MetadataFor(definition.id), true));
            }
            StoreController controller = new StoreController(listener, new ProductCollection(products));
            listener.OnInitialized(controller, controller);
        }

        internal static ProductMetadata MetadataFor(string productId)
        {
            ProductMetadata metadata;
            if (prices.TryGetValue(productId, out metadata))
            {
                return metadata;
            }
            return new ProductMetadata("", "", 0m);
        }

        // A Google Play style receipt: {"Store","TransactionID","Payload":{"json","signature"}}.
        internal static string IssueReceipt(Product product, string transactionId)
        {
            JObject purchase = new JObject();
            purchase["orderId"] = transactionId;
            purchase["packageName"] = Application.identifier;
            purchase["productId"] = product.definition.id;
            purchase["purchaseTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            purchase["purchaseState"] = 0;
            purchase["purchaseToken"] = Guid.NewGuid().ToString("N");
            string json = purchase.ToString(Newtonsoft.Json.Formatting.None);

            JObject payload = new JObject();
            payload["json"] = json;
            payload["signature"] = Sign(json);

            JObject receipt = new JObject();
            receipt["Store"] = "GooglePlay";
            receipt["TransactionID"] = transactionId;
            receipt["Payload"] = payload.ToString(Newtonsoft.Json.Formatting.None);
            return receipt.ToString(Newtonsoft.Json.Formatting.None);
        }

        internal static string Sign(string json)
        {
            using (HMACSHA256 hmac = new HMACSHA256(signingKey))
            {
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(json)));
            }
        }

        private class StoreController : IStoreController, IExtensionProvider, IAppleExtensions
        {
            private readonly IStoreListener listener;
            private bool purchasing;

            public StoreController(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; private set; }

            public void InitiatePurchase(Product product)
            {
                InitiatePurchase(product == null ? null : product.definition.id);
            }

            // The store answers on the next frame, through OnPurchaseFailed or ProcessPurchase.
            public void InitiatePurchase(string productId)
            {
                Product product = products.WithID(productId);
                if (product == null)
                {
                    Product unknown = new Product(new ProductDefinition(productId, ProductType.Consumable), MetadataFor(productId), false);
                    StoreRunner.Later(() => listener.OnPurchaseFailed(unknown, PurchaseFailureReason.ProductUnavailable));
                    return;
                }
                if (purchasing)
                {
                    StoreRunner.Later(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending));
                    return;
                }
                purchasing = true;
                StoreRunner.Later(() => Answer(product));
            }

            private void Answer(Product product)
            {
                purchasing = false;
                if (!Approve)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                string transactionId = "GPA.STANDIN-" + nextTransaction.ToString("D4");
                nextTransaction++;
                product.transactionID = transactionId;
                product.receipt = IssueReceipt(product, transactionId);
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }

            public T GetExtension<T>() where T : IStoreExtension
            {
                if (this is T)
                {
                    return (T)(object)this;
                }
                return default(T);
            }

            // Restoring finds nothing to restore and reports success.
            public void RestoreTransactions(Action<bool> callback)
            {
                if (callback != null)
                {
                    StoreRunner.Later(() => callback(true));
                }
            }
        }
    }
}
