using System;
using System.Collections.Generic;

namespace MIVEFEN.Ads.Internal
{
    /// <summary>
    /// When interstitials show, as read from the ad config JSON (shipped in Resources or downloaded).
    /// A country group is picked by the device locale; inside it the first sub config whose required counters hold,
    /// else its default. A sub config names the triggers that may show an interstitial and the counters that must all be satisfied.
    /// </summary>
    [Serializable]
    public class AdConfig
    {
        public string mediationSwitch = string.Empty;
        public string maxAdContentRating = string.Empty;

        /// <summary>Seconds the start waits for the entry interstitial after the first scene loaded.</summary>
        public float snrTimeout;

        /// <summary>Seconds the start waits for the game's own prefs (SetCustomPrefsMethods).</summary>
        public float customPrefsTimeout;

        public List<CountryGroup> countryGroups = new List<CountryGroup>();

        [Serializable]
        public class CountryGroup
        {
            /// <summary>Locales "xx-XX", or "all" for every country.</summary>
            public List<string> countries = new List<string>();
            public List<SubConfig> subconfigs = new List<SubConfig>();
            public SubConfig defaultConfig;
        }

        [Serializable]
        public class SubConfig
        {
            public bool entryEnabled;
            public List<Counter> counters = new List<Counter>();
            public List<CounterCondition> requiredCounters = new List<CounterCondition>();
            public string[] showTriggers = new string[0];
        }

        /// <summary>
        /// A counter kept across sessions (or for one session), raised by its triggers; an interstitial may show
        /// only while "value comparison limit" holds, the limit being firstCounter until the first in-game interstitial showed.
        /// </summary>
        [Serializable]
        public class Counter
        {
            public string name = string.Empty;
            public bool enabled;
            public bool sessionOnly;
            public string[] triggers = new string[0];
            public bool decrementedByRewardedVideo;
            public bool resetOnEntryShow;
            public bool resetOnShow;
            public string comparison = ">=";
            public int counter;
            public int firstCounter;
        }

        /// <summary>
        /// A sub config applies only while "counter condition value" holds.
        /// </summary>
        [Serializable]
        public class CounterCondition
        {
            public string counterName = string.Empty;
            public string condition = ">=";
            public int value;

            public override string ToString()
            {
                return counterName + " " + condition + " " + value;
            }
        }
    }
}
