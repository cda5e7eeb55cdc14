using System;
using UnityEngine;

namespace MIVEFEN.Ads.Internal
{
    /// <summary>
    /// The settings the ads library runs with: ad unit ids, debug mode and the connection check.
    /// Filled once by AdManagerBase.Init (through AdUtils.SetParameters).
    /// </summary>
    public static class Parameters
    {
        public static string appId;
        public static string entryInterstitialAdUnitId;
        public static string ingameInterstitialAdUnitId;
        public static string rewardedVideoAdUnitId;
        public static string phoneBannerAdUnitId;
        public static string tabletBannerAdUnitId;
        public static string nativeAdUnitId;

        public static bool debugAdsEnabled;

        public static bool logsEnabled;

        /// <summary>
        /// Whether the start waits for the entry interstitial; off, the config's snrTimeout is taken as 0.
        /// </summary>
        public static bool shouldWaitForAd = true;

        /// <summary>
        /// Set when the game's ads settings switch rewarded videos off: none is offered then.
        /// </summary>
        public static bool disableVideo;

        /// <summary>
        /// Set when the entry interstitial came too late: the next one received is thrown away.
        /// </summary>
        public static bool disposeEntryInterstitial;

        /// <summary>
        /// Tells whether the device is online (the game's own check replaces this one at Init).
        /// </summary>
        public static Func<bool> isConnected = () => Application.internetReachability != NetworkReachability.NotReachable;

        /// <summary>
        /// Raised with the new state when the device goes online or offline.
        /// </summary>
        public static Action<bool> OnNetworkStateChanged;
    }
}
