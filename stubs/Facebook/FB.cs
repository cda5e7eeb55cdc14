// Stand-in for the Facebook SDK's Facebook.Unity.FB (outside code, not available here): app events are recorded as debug log lines.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// onHideUnity and authResponse are ignored, and init completes at once with the callback
        /// run synchronously; the Facebook SDK initializes asynchronously and may call onHideUnity
        /// when its own UI covers the game.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            string value = valueToSum.HasValue ? " value=" + valueToSum.Value.ToString(CultureInfo.InvariantCulture) : "";
            Debug.Log("Analytics " + logEvent + " " + Format(parameters) + value + " (Facebook)");
        }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
            Debug.Log("Analytics fb_mobile_purchase " + Format(parameters) + " amount=" + logPurchase.ToString(CultureInfo.InvariantCulture)
                + " currency=" + currency + " (Facebook)");
        }

        private static string Format(Dictionary<string, object> parameters)
        {
            StringBuilder text = new StringBuilder("{");
            if (parameters != null)
            {
                foreach (KeyValuePair<string, object> pair in parameters)
                {
                    if (text.Length > 1)
                    {
                        text.Append(", ");
                    }
                    text.Append(pair.Key).Append('=').Append(System.Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
                }
            }
            return text.Append('}').ToString();
        }
    }
}
