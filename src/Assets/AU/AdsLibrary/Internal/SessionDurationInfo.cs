using UnityEngine;

namespace MIVEFEN.Ads.Internal
{
    /// <summary>
    /// Timings of the session clock run by AdManagerBase.Update: every incrementTime seconds the "session_time"
    /// counter grows by the seconds played (timeUnitsToIncrement), every saveTime seconds the counters are saved,
    /// every configRefreshTime seconds the sub config is picked again.
    /// </summary>
    public class SessionDurationInfo
    {
        public float duration;

        public float incrementTime = 10f;
        public float configRefreshTime = 30f;
        public float saveTime = 60f;

        public float timeUntilIncrement;
        public float timeUntilSave;
        public float timeUntilRefresh;

        public int timeUnitsToIncrement;

        /// <summary>
        /// Starts the three countdowns again from the current timings.
        /// </summary>
        public void Refresh()
        {
            timeUnitsToIncrement = Mathf.Max(1, Mathf.RoundToInt(incrementTime));
            timeUntilIncrement = incrementTime;
            timeUntilSave = saveTime;
            timeUntilRefresh = configRefreshTime;
        }
    }
}
