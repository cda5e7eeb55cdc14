// Stand-in for Firebase's Firebase.RemoteConfig (outside code, not available here): a fetch completes at once with success and
// the values are the defaults that the game set (there is no remote server).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
    public enum LastFetchStatus
    {
        Success,
        Failure,
        Pending
    }

    public enum ValueSource
    {
        StaticValue,
        DefaultValue,
        RemoteValue
    }

    public struct ConfigSettings
    {
        /// <summary>
        /// Only stored; nothing in this stub reads it.
        /// </summary>
        public bool IsDeveloperMode { get; set; }
    }

    public struct ConfigInfo
    {
        public DateTime FetchTime { get; internal set; }
        public LastFetchStatus LastFetchStatus { get; internal set; }
    }

    public struct ConfigValue
    {
        private readonly string text;

        internal ConfigValue(string text, ValueSource source)
        {
            this.text = text;
            Source = source;
        }

        public ValueSource Source { get; private set; }

        public string StringValue
        {
            get { return text ?? ""; }
        }

        public long LongValue
        {
            get
            {
                long value;
                return long.TryParse(StringValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0L;
            }
        }

        public double DoubleValue
        {
            get
            {
                double value;
                return double.TryParse(StringValue, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0.0;
            }
        }

        // Firebase reads "1", "true", "t", "yes", "y" and "on" as true.
        public bool BooleanValue
        {
            get
            {
                switch (StringValue.ToLowerInvariant())
                {
                    case "1":
                    case "true":
                    case "t":
                    case "yes":
                    case "y":
                    case "on":
                        return true;
                    default:
                        return false;
                }
            }
        }
    }

    public static class FirebaseRemoteConfig
    {
        private static readonly object gate = new object();
        private static readonly Dictionary<string, string> defaults = new Dictionary<string, string>();
        private static ConfigSettings settings;
        private static ConfigInfo info = new ConfigInfo { LastFetchStatus = LastFetchStatus.Pending };

        public static ConfigSettings Settings
        {
            get { lock (gate) { return settings; } }
            set { lock (gate) { settings = value; } }
        }

        public static ConfigInfo Info
        {
            get { lock (gate) { return info; } }
        }

        public static void SetDefaults(IDictionary<string, object> values)
        {
            lock (gate)
            {
                defaults.Clear();
                foreach (KeyValuePair<string, object> pair in values)
                {
                    defaults[pair.Key] = ToText(pair.Value);
                }
            }
        }

        /// <summary>
        /// cacheExpiration is ignored and nothing is fetched: the call only records a successful
        /// fetch at the current local time and returns an already completed task, whereas Firebase
        /// contacts its server and can fail or be throttled.
        /// </summary>
        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            lock (gate)
            {
                info = new ConfigInfo { FetchTime = DateTime.Now, LastFetchStatus = LastFetchStatus.Success };
            }
            return Task.CompletedTask;
        }

        // Nothing new was fetched beyond the defaults, so activating changes no value.
        public static bool ActivateFetched()
        {
            return true;
        }

        public static ConfigValue GetValue(string key, string configNamespace)
        {
            lock (gate)
            {
                string text;
                if (key != null && defaults.TryGetValue(key, out text))
                {
                    return new ConfigValue(text, ValueSource.DefaultValue);
                }
                return new ConfigValue("", ValueSource.StaticValue);
            }
        }

        private static string ToText(object value)
        {
            if (value == null)
            {
                return "";
            }
            if (value is bool)
            {
                return (bool)value ? "true" : "false";
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
