using UnityEngine;

namespace MIVEFEN.Ads.Internal
{
    /// <summary>
    /// The ads library's log: each line starts with the tag of the class that writes it.
    /// Info and warnings are written only while logs are enabled (AdUtils.SetLogSettings); errors always.
    /// </summary>
    public static class Logger
    {
        public static bool logsEnabled;

        public static void Log(string tag, string message)
        {
            if (logsEnabled)
            {
                Debug.Log(tag + message);
            }
        }

        public static void LogWarning(string tag, string message)
        {
            if (logsEnabled)
            {
                Debug.LogWarning(tag + message);
            }
        }

        public static void LogError(string tag, string message)
        {
            Debug.LogError(tag + message);
        }
    }
}
