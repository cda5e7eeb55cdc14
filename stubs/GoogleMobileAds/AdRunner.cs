// Stand-in helper for Google Mobile Ads (outside code, not available here): a hidden object that runs the ad network's answers on a later frame.
using System;
using System.Collections;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    internal class AdRunner : MonoBehaviour
    {
        private static AdRunner instance;

        public static void Later(Action action)
        {
            if (instance == null)
            {
                GameObject host = new GameObject("StandInAds");
                UnityEngine.Object.DontDestroyOnLoad(host);
                instance = host.AddComponent<AdRunner>();
            }
            instance.StartCoroutine(instance.RunLater(action));
        }

        private IEnumerator RunLater(Action action)
        {
            yield return null;
            action();
        }

        internal static bool Reachable
        {
            get { return Application.internetReachability != NetworkReachability.NotReachable; }
        }
    }
}
