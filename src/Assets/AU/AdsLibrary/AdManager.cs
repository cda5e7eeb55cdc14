using System;
using UnityEngine;
using MIVEFEN.Ads;
using MIVEFEN.Ads.Internal;

/// <summary>
/// The game's ad manager: the ads library started with the game's ads settings (Resources "ADSSettings")
/// and the game's connection check, plus what the game's screens use around rewarded videos.
/// </summary>
public class AdManager : AdManagerBase<AdManager>
{
    private static string LogTag
    {
        get { return "[AdManager] "; }
    }

    private const string SettingsResource = "ADSSettings";

    /// <summary>
    /// Set by a screen while its rewarded video plays; the screens ignore taps while it is set.
    /// </summary>
    public static bool blockUI;

    /// <summary>
    /// A rewarded video has loaded and can be offered (the library's RewardedVideoReceivedEvent).
    /// </summary>
    public static event Action onRewardedVideoLoaded
    {
        add { RewardedVideoReceivedEvent += value; }
        remove { RewardedVideoReceivedEvent -= value; }
    }

    public override void Init()
    {
        ADSSettings settings = Resources.Load<ADSSettings>(SettingsResource);
        if (settings == null)
        {
            Logger.LogError(LogTag, "No ads settings in Resources/" + SettingsResource + ": no ad unit ids, no ad will load");
            settings = ScriptableObject.CreateInstance<ADSSettings>();
        }

        Connectivity.networkStateChange -= NetworkStateChanged;
        Connectivity.networkStateChange += NetworkStateChanged;

        Init(settings.appId, settings.entryInterstitialAdUnitId, settings.ingameInterstitialAdUnitId,
            settings.rewardedVideoAdUnitId, settings.phoneBannerAdUnitId, settings.tabletBannerAdUnitId, settings.nativeAdUnitId,
            settings.shouldWaitForAd, settings.disableVideo, settings.logsEnabled, settings.debugAdsEnabled, Connectivity.IsInternetConnected);
    }

    public override bool IsRewardedVideoReady()
    {
        return !Parameters.disableVideo && base.IsRewardedVideoReady();
    }

    public bool IsRewardedVideoCached()
    {
        return IsRewardedVideoReady();
    }

    /// <summary>
    /// Shows the rewarded video if one is ready; false when nothing was shown (no reward will come then).
    /// </summary>
    public bool TryShowRewardedVideo()
    {
        if (!IsRewardedVideoReady())
        {
            Logger.Log(LogTag, "No rewarded video ready to show");
            return false;
        }
        ShowRewardedVideo();
        return true;
    }

    private void NetworkStateChanged(bool connected)
    {
        if (Parameters.OnNetworkStateChanged != null)
        {
            Parameters.OnNetworkStateChanged(connected);
        }
    }

    protected override void OnDestroyInternal()
    {
        Connectivity.networkStateChange -= NetworkStateChanged;
        base.OnDestroyInternal();
    }
}
