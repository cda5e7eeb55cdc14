/*
 * Copies the ads settings into the static Parameters and pushes the log and debug flags on to
 * Logger and AdHelper. SetParameters overwrites a value only when it is given: null strings, a
 * null connection check and nullable bools without a value keep what Parameters already holds.
 * SetDebugAdsSettings and SetLogSettings read Parameters, so they take effect only when called
 * after SetParameters; called before, they apply the previous flags.
 */
using System;
using UnityEngine;

namespace MIVEFEN.Ads.Internal
{
    /// <summary>
    /// Helpers of AdManagerBase.Init: fills Parameters and applies the debug and log settings.
    /// </summary>
    public static class AdUtils
    {
        private static string LogTag
        {
            get { return "[AdUtils] "; }
        }

        /// <summary>
        /// Only logs, and only through Logger.LogWarning, which writes nothing while
        /// Logger.logsEnabled is off; called before SetLogSettings, the warning depends on the
        /// earlier flag.
        /// </summary>
        public static void CheckPlatform()
        {
            RuntimePlatform platform = Application.platform;
            if (platform != RuntimePlatform.Android && platform != RuntimePlatform.IPhonePlayer)
            {
                Logger.LogWarning(LogTag, "Platform " + platform + " is not served by the ad network");
            }
        }

        /// <summary>
        /// Stores the given settings in Parameters. A null argument leaves the stored value as it is
        /// (SetTestMode changes only the log and debug flags this way).
        /// </summary>
        public static void SetParameters(string appId, string entryInterstitialAdUnitId, string ingameInterstitialAdUnitId,
            string rewardedVideoAdUnitId, string phoneBannerAdUnitId, string tabletBannerAdUnitId, string nativeAdUnitId,
            bool? shouldWaitForAd, bool? disableVideo, bool logsEnabled, bool debugAdsEnabled, Func<bool> isConnected)
        {
            if (appId != null)
            {
                Parameters.appId = appId;
            }
            if (entryInterstitialAdUnitId != null)
            {
                Parameters.entryInterstitialAdUnitId = entryInterstitialAdUnitId;
            }
            if (ingameInterstitialAdUnitId != null)
            {
                Parameters.ingameInterstitialAdUnitId = ingameInterstitialAdUnitId;
            }
            if (rewardedVideoAdUnitId != null)
            {
                Parameters.rewardedVideoAdUnitId = rewardedVideoAdUnitId;
            }
            if (phoneBannerAdUnitId != null)
            {
                Parameters.phoneBannerAdUnitId = phoneBannerAdUnitId;
            }
            if (tabletBannerAdUnitId != null)
            {
                Parameters.tabletBannerAdUnitId = tabletBannerAdUnitId;
            }
            if (nativeAdUnitId != null)
            {
                Parameters.nativeAdUnitId = nativeAdUnitId;
            }
            if (shouldWaitForAd.HasValue)
            {
                Parameters.shouldWaitForAd = shouldWaitForAd.Value;
            }
            if (disableVideo.HasValue)
            {
                Parameters.disableVideo = disableVideo.Value;
            }
            // With null, the default reachability check in Parameters stays in use.
            if (isConnected != null)
            {
                Parameters.isConnected = isConnected;
            }
            // These two are plain bools with no "leave as is" value, so every call sets them:
            // passing false turns logs and test ads off.
            Parameters.logsEnabled = logsEnabled;
            Parameters.debugAdsEnabled = debugAdsEnabled;
        }

        /// <summary>
        /// Debug ads are the ad network's test ads: requests then name the test devices (AdHelper.testModeEnabled).
        /// </summary>
        public static void SetDebugAdsSettings()
        {
            // Only copies the flag; whether test ads are actually requested depends on AdHelper
            // reading it.
            AdHelper.testModeEnabled = Parameters.debugAdsEnabled;
        }

        public static void SetLogSettings()
        {
            Logger.logsEnabled = Parameters.logsEnabled;
        }

        public static bool IsTablet()
        {
            return AdHelper.IsTablet();
        }
    }
}
