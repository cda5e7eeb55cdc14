/*
 * A rewarded-video button that doubles the soft currency earned on the daily quest summary. On
 * enable it subscribes to the ad reward event and chooses between the button, the no-internet
 * state and the watched state. Touches react only while the watch state is visible, a video is
 * cached and the device is online. When the reward arrives, it hides the offer, shows the watched
 * state and calls controller.DoubleSoft.
 */
using UnityEngine;

public class VideoButtonDoubleSoft : Multitouchable
{
    public DailyQuestSummaryController controller;
    public GameObject button;
    public GameObject canWatchVideo;
    public GameObject videoWatched;
    public GameObject noInternet;
    Vector3 originalScale;

    /// <summary>
    /// Called before the doubling if it has been set.
    /// </summary>
    System.Action onDoubleAction;

    private void Awake()
    {
        originalScale = gameObject.transform.localScale;
    }

    void OnEnable()
    {
        MIVEFEN.Ads.AdManagerBase<AdManager>.RewardedVideoReceivedRewardEvent += OnVideoWatched;
        Refresh();
    }

    void OnDisable()
    {
        // Removing the handler keeps a disabled button from doubling the money on a later ad
        // reward.
        MIVEFEN.Ads.AdManagerBase<AdManager>.RewardedVideoReceivedRewardEvent -= OnVideoWatched;
    }

    void Refresh()
    {
        videoWatched.SetActive(false);

        if (!Connectivity.IsInternetConnected())
        {
            noInternet.SetActive(true);
            button.SetActive(false);
        }
        else
        {
            noInternet.SetActive(false);
            button.SetActive(MIVEFEN.Ads.AdManagerBase<AdManager>.Instance.IsRewardedVideoReady());
        }

        // Shown only when the device is online and a video is ready, the same conditions that show
        // the button.
        canWatchVideo.SetActive(Connectivity.IsInternetConnected() && MIVEFEN.Ads.AdManagerBase<AdManager>.Instance.IsRewardedVideoReady());
    }

    public override void OnTouchDown(Vector3 touchPosition, bool moved = false)
    {
        if (canWatchVideo.activeSelf && MIVEFEN.Ads.AdManagerBase<AdManager>.Instance.IsRewardedVideoCached() && Connectivity.IsInternetConnected())
        {
            SoundManager.instance.PlayButtonSound();
            iTween.ScaleTo(this.gameObject, iTween.Hash("scale", originalScale * 0.9f, "time", 0.2f, "ignoretimescale", true));
        }
    }

    public override void OnTouchUp(bool moved = false)
    {
        if (canWatchVideo.activeSelf && MIVEFEN.Ads.AdManagerBase<AdManager>.Instance.IsRewardedVideoCached() && Connectivity.IsInternetConnected())
        {
            iTween.ScaleTo(gameObject, iTween.Hash("scale", originalScale, "time", 0.2f, "ignoretimescale", true));
            MIVEFEN.Ads.AdManagerBase<AdManager>.Instance.TryShowRewardedVideo();
        }
    }

    void OnVideoWatched()
    {
        if (onDoubleAction != null)
        {
            onDoubleAction();
        }
        canWatchVideo.SetActive(false);
        videoWatched.SetActive(true);
        controller.DoubleSoft();
        AnalyticsManager.stage_ad_rewarded();
    }
}
