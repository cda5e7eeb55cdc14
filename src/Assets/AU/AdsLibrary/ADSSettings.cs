using UnityEngine;

namespace MIVEFEN.Ads
{
    /// <summary>
    /// The game's ads settings asset (Resources "ADSSettings"): the ad unit ids, the switches the ads library starts with,
    /// and where the ad config is downloaded from.
    /// </summary>
    public class ADSSettings : ScriptableObject
    {
        public string appId;
        public string entryInterstitialAdUnitId;
        public string ingameInterstitialAdUnitId;
        public string rewardedVideoAdUnitId;
        public string phoneBannerAdUnitId;
        public string tabletBannerAdUnitId;
        public string nativeAdUnitId;

        /// <summary>
        /// The start waits for the entry interstitial (up to the config's snrTimeout); off: it does not wait.
        /// </summary>
        public bool shouldWaitForAd = true;

        public bool disableVideo;
        public bool logsEnabled;
        public bool debugAdsEnabled;

        /// <summary>
        /// The ad counters are saved through the game's own save methods (Loader.CustomSave/CustomLoad).
        /// </summary>
        public bool usesCustomPrefs;

        /// <summary>
        /// The ad config to download each start (empty: the last downloaded one, else the one shipped, is used).
        /// </summary>
        public string adConfigUrl;

        /// <summary>
        /// Seconds after the first scene loaded that the start waits for that download.
        /// </summary>
        public float adConfigTimeout = 5f;
    }
}
