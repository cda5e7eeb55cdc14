// Stand-in for the tangle classes that Unity IAP's obfuscator generates (outside code, not available here): the store keys, here
// the public key of the stand-in store.
namespace UnityEngine.Purchasing.Security
{
    public class GooglePlayTangle
    {
        public static byte[] Data()
        {
            return StandInStore.PublicKey;
        }
    }

    public class AppleTangle
    {
        // The stand-in store is Google Play only; the Apple root certificate is empty.
        public static byte[] Data()
        {
            return new byte[0];
        }
    }
}
