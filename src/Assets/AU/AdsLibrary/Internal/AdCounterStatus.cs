using System;
using System.Collections.Generic;
using UnityEngine;

namespace MIVEFEN.Ads.Internal
{
    /// <summary>
    /// The values of the ad counters, saved as JSON between sessions. A counter is created once with its kind
    /// (session only or kept); session-only ones start again from 0 each session.
    /// </summary>
    [Serializable]
    public class AdCounterStatus
    {
        private static string LogTag
        {
            get { return "[AdCounterStatus] "; }
        }

        [Serializable]
        public class CounterInfo
        {
            public string name;
            public int value;
            public bool sessionOnly;

            public override string ToString()
            {
                return name + "=" + value + (sessionOnly ? " (session)" : " (kept)");
            }
        }

        public List<CounterInfo> counters = new List<CounterInfo>();

        /// <summary>
        /// The saved status, or null when nothing (or nothing readable) was saved.
        /// </summary>
        public static AdCounterStatus FromJson(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            try
            {
                AdCounterStatus status = JsonUtility.FromJson<AdCounterStatus>(json);
                if (status != null && status.counters == null)
                {
                    status.counters = new List<CounterInfo>();
                }
                return status;
            }
            catch (Exception e)
            {
                Logger.LogError(LogTag, "Saved counters unreadable: " + e.Message);
                return null;
            }
        }

        public string ToJson()
        {
            return JsonUtility.ToJson(this);
        }

        public void ResetAllSessionCounters()
        {
            foreach (CounterInfo counter in counters)
            {
                if (counter.sessionOnly)
                {
                    counter.value = 0;
                }
            }
        }

        public bool CounterExists(string name)
        {
            return Find(name) != null;
        }

        public void EnsureCounterCreated(string name, bool sessionOnly)
        {
            if (!CounterExists(name))
            {
                counters.Add(new CounterInfo { name = name, value = 0, sessionOnly = sessionOnly });
            }
        }

        /// <summary>
        /// False when a counter of that name is already kept with the other kind (session only or not).
        /// </summary>
        public bool CounterExistsOrCanBeCreated(string name, bool sessionOnly)
        {
            CounterInfo counter = Find(name);
            return counter == null || counter.sessionOnly == sessionOnly;
        }

        /// <summary>
        /// The counter of that name, or null (logged as an error when warnIfMissing).
        /// </summary>
        public CounterInfo GetCounter(string name, bool warnIfMissing)
        {
            CounterInfo counter = Find(name);
            if (counter == null && warnIfMissing)
            {
                Logger.LogError(LogTag, "No counter named " + name);
            }
            return counter;
        }

        public int GetCounterValue(string name)
        {
            CounterInfo counter = Find(name);
            return counter == null ? 0 : counter.value;
        }

        /// <summary>
        /// Counters are created by the config (EnsureCounterCreated); one that does not exist is not counted.
        /// </summary>
        public void IncrementCounter(string name, int amount)
        {
            CounterInfo counter = Find(name);
            if (counter != null)
            {
                counter.value += amount;
            }
        }

        /// <summary>
        /// Lowers the counter, not below 0.
        /// </summary>
        public void DecrementCounter(string name, int amount)
        {
            CounterInfo counter = Find(name);
            if (counter != null)
            {
                counter.value = Math.Max(0, counter.value - amount);
            }
        }

        public void ResetCounter(string name)
        {
            CounterInfo counter = Find(name);
            if (counter != null)
            {
                counter.value = 0;
            }
        }

        public int GetCounterCount()
        {
            return counters.Count;
        }

        public IEnumerable<string> GetAllCounterNames()
        {
            List<string> names = new List<string>();
            foreach (CounterInfo counter in counters)
            {
                names.Add(counter.name);
            }
            return names;
        }

        private CounterInfo Find(string name)
        {
            return counters.Find(c => c.name == name);
        }
    }
}
