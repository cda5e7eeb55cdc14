// Stand-in helper for Unity IAP (outside code, not available here): a hidden object that runs the store's answers on a later frame.
using System;
using System.Collections;

namespace UnityEngine.Purchasing
{
    internal class StoreRunner : MonoBehaviour
    {
        private static StoreRunner instance;

        public static void Later(Action action)
        {
            if (instance == null)
            {
                GameObject host = new GameObject("StandInStore");
                Object.DontDestroyOnLoad(host);
                instance = host.AddComponent<StoreRunner>();
            }
            instance.StartCoroutine(instance.RunLater(action));
        }

        private IEnumerator RunLater(Action action)
        {
            yield return null;
            action();
        }
    }
}
