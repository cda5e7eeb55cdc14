// Stand-in for Unity's UnityEngine.Analytics.Analytics (engine service, not available here): custom events are recorded as debug log lines.
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine.Analytics
{
    /// <summary>
    /// Custom events are only written to the debug log as "Analytics name {key=value, ...} (Unity)"
    /// and reported Ok, where Unity sends them to its analytics service.
    /// </summary>
    public enum AnalyticsResult
    {
        Ok,
        NotInitialized,
        AnalyticsDisabled,
        TooManyItems,
        SizeLimitReached,
        TooManyRequests,
        InvalidData,
        UnsupportedPlatform
    }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            if (string.IsNullOrEmpty(customEventName))
            {
                return AnalyticsResult.InvalidData;
            }
            StringBuilder text = new StringBuilder("{");
            if (eventData != null)
            {
                foreach (KeyValuePair<string, object> pair in eventData)
                {
                    if (text.Length > 1)
                    {
                        text.Append(", ");
                    }
                    text.Append(pair.Key).Append('=').Append(System.Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
                }
            }
            text.Append('}');
            Debug.Log("Analytics " + customEventName + " " + text + " (Unity)");
            return AnalyticsResult.Ok;
        }
    }
}
