/*
 * Relays the AdMobManager static events through identically named static events of its own, so the
 * ads library subscribes here rather than to the ad network. At most one instance forwards at a
 * time, tracked in current. Init stops the previous instance, wipes every subscriber of the relay
 * events, then hooks this instance's handlers, so the library must subscribe after Init. OnDestroy
 * unhooks only while this instance is still current. Each handler re-raises its event with no
 * arguments and no state of its own.
 */
using System;
using UnityEngine;

namespace MIVEFEN.Ads.Internal
{
    /// <summary>
    /// Hands the ad network's events (AdMobBase) on to the ads library (AdManagerBase listens to these).
    /// Init subscribes; the forwarding ends with the object.
    /// </summary>
    public class AdsListener : MonoBehaviour
    {
        // interstitials
        public static event Action onInterstitialReceivedEvent;
        public static event Action onInterstitialReceiveFailedEvent;
        public static event Action onInterstitialDismissedEvent;
        public static event Action onInterstitialShownEvent;
        public static event Action onInterstitialShowFailedEvent;
        public static event Action onInterstitialClickedEvent;

        // rewarded video
        public static event Action onRewardedVideoReceivedEvent;
        public static event Action onRewardedVideoReceiveFailedEvent;
        public static event Action onRewardedVideoShownEvent;
        public static event Action onRewardedVideoShowFailedEvent;
        public static event Action onRewardedVideoReceivedRewardEvent;
        public static event Action onRewardedVideoFailedReceiveRewardEvent;
        public static event Action onRewardedVideoDismissedEvent;
        public static event Action onRewardedVideoLeavingApplicationEvent;
        public static event Action onRewardedVideoClickedEvent;

        // banner
        public static event Action onBannerReceivedEvent;
        public static event Action onBannerHideEvent;
        public static event Action onBannerReceiveFailedEvent;
        public static event Action onBannerClickedEvent;

        private static AdsListener current;

        /// <summary>
        /// Starts forwarding. Listening starts afresh: a listener set up before stops, and the library's
        /// subscribers of an earlier start are dropped (the ads library subscribes again right after Init).
        /// </summary>
        public void Init()
        {
            // ReferenceEquals bypasses Unity's overloaded null comparison, so a listener whose
            // native object is already destroyed still counts here and is unhooked.
            if (!ReferenceEquals(current, null))
            {
                // Without this, both instances stay hooked and every AdMobManager event would
                // raise the relay event twice. Calling Init twice on the same instance is covered
                // too: its handlers are removed here and added once again below, not doubled.
                current.StopForwarding();
            }
            // Removes the library's earlier handlers; anything subscribed before Init is lost.
            ClearSubscribers();
            current = this;

            // Handlers are instance methods, so the delegates added here are bound to this object
            // and StopForwarding can remove exactly these and no other instance's.
            AdMobManager.onInterstitialReceivedEvent += InterstitialReceived;
            AdMobManager.onInterstitialReceiveFailedEvent += InterstitialReceiveFailed;
            AdMobManager.onInterstitialDismissedEvent += InterstitialDismissed;
            AdMobManager.onInterstitialShownEvent += InterstitialShown;
            AdMobManager.onInterstitialShowFailedEvent += InterstitialShowFailed;
            AdMobManager.onInterstitialClickedEvent += InterstitialClicked;

            AdMobManager.onRewardedVideoReceivedEvent += RewardedVideoReceived;
            AdMobManager.onRewardedVideoReceiveFailedEvent += RewardedVideoReceiveFailed;
            AdMobManager.onRewardedVideoShownEvent += RewardedVideoShown;
            AdMobManager.onRewardedVideoShowFailedEvent += RewardedVideoShowFailed;
            AdMobManager.onRewardedVideoReceivedRewardEvent += RewardedVideoReceivedReward;
            AdMobManager.onRewardedVideoFailedReceiveRewardEvent += RewardedVideoFailedReceiveReward;
            AdMobManager.onRewardedVideoDismissedEvent += RewardedVideoDismissed;
            AdMobManager.onRewardedVideoLeavingApplicationEvent += RewardedVideoLeavingApplication;
            AdMobManager.onRewardedVideoClickedEvent += RewardedVideoClicked;

            AdMobManager.onBannerReceivedEvent += BannerReceived;
            AdMobManager.onBannerHideEvent += BannerHide;
            AdMobManager.onBannerReceiveFailedEvent += BannerReceiveFailed;
            AdMobManager.onBannerClickedEvent += BannerClicked;
        }

        /// <summary>
        /// A listener replaced by a later Init was already unhooked there; the check keeps its
        /// destruction from clearing current or the newer listener's subscriptions.
        /// </summary>
        private void OnDestroy()
        {
            if (ReferenceEquals(current, this))
            {
                StopForwarding();
                current = null;
            }
        }

        /// <summary>
        /// Must mirror the subscriptions in Init one for one; a handler left out here keeps
        /// AdMobManager referencing this object and forwarding after it is gone.
        /// </summary>
        private void StopForwarding()
        {
            AdMobManager.onInterstitialReceivedEvent -= InterstitialReceived;
            AdMobManager.onInterstitialReceiveFailedEvent -= InterstitialReceiveFailed;
            AdMobManager.onInterstitialDismissedEvent -= InterstitialDismissed;
            AdMobManager.onInterstitialShownEvent -= InterstitialShown;
            AdMobManager.onInterstitialShowFailedEvent -= InterstitialShowFailed;
            AdMobManager.onInterstitialClickedEvent -= InterstitialClicked;

            AdMobManager.onRewardedVideoReceivedEvent -= RewardedVideoReceived;
            AdMobManager.onRewardedVideoReceiveFailedEvent -= RewardedVideoReceiveFailed;
            AdMobManager.onRewardedVideoShownEvent -= RewardedVideoShown;
            AdMobManager.onRewardedVideoShowFailedEvent -= RewardedVideoShowFailed;
            AdMobManager.onRewardedVideoReceivedRewardEvent -= RewardedVideoReceivedReward;
            AdMobManager.onRewardedVideoFailedReceiveRewardEvent -= RewardedVideoFailedReceiveReward;
            AdMobManager.onRewardedVideoDismissedEvent -= RewardedVideoDismissed;
            AdMobManager.onRewardedVideoLeavingApplicationEvent -= RewardedVideoLeavingApplication;
            AdMobManager.onRewardedVideoClickedEvent -= RewardedVideoClicked;

            AdMobManager.onBannerReceivedEvent -= BannerReceived;
            AdMobManager.onBannerHideEvent -= BannerHide;
            AdMobManager.onBannerReceiveFailedEvent -= BannerReceiveFailed;
            AdMobManager.onBannerClickedEvent -= BannerClicked;
        }

        /// <summary>
        /// Assigning null is allowed because the events are declared in this class; from outside
        /// only += and -= are possible.
        /// </summary>
        private static void ClearSubscribers()
        {
            onInterstitialReceivedEvent = null;
            onInterstitialReceiveFailedEvent = null;
            onInterstitialDismissedEvent = null;
            onInterstitialShownEvent = null;
            onInterstitialShowFailedEvent = null;
            onInterstitialClickedEvent = null;

            onRewardedVideoReceivedEvent = null;
            onRewardedVideoReceiveFailedEvent = null;
            onRewardedVideoShownEvent = null;
            onRewardedVideoShowFailedEvent = null;
            onRewardedVideoReceivedRewardEvent = null;
            onRewardedVideoFailedReceiveRewardEvent = null;
            onRewardedVideoDismissedEvent = null;
            onRewardedVideoLeavingApplicationEvent = null;
            onRewardedVideoClickedEvent = null;

            onBannerReceivedEvent = null;
            onBannerHideEvent = null;
            onBannerReceiveFailedEvent = null;
            onBannerClickedEvent = null;
        }

        /// <summary>
        /// The event is passed by value, so the null check and the call use the same delegate even
        /// if a handler unsubscribes meanwhile; an event with no subscribers is null and is
        /// skipped.
        /// </summary>
        private static void Raise(Action evt)
        {
            if (evt != null)
            {
                evt();
            }
        }

        /// <summary>
        /// Each handler reads its static event at the moment the network raises, so subscribers
        /// added after Init are still reached.
        /// </summary>
        private void InterstitialReceived() { Raise(onInterstitialReceivedEvent); }
        private void InterstitialReceiveFailed() { Raise(onInterstitialReceiveFailedEvent); }
        private void InterstitialDismissed() { Raise(onInterstitialDismissedEvent); }
        private void InterstitialShown() { Raise(onInterstitialShownEvent); }
        private void InterstitialShowFailed() { Raise(onInterstitialShowFailedEvent); }
        private void InterstitialClicked() { Raise(onInterstitialClickedEvent); }

        private void RewardedVideoReceived() { Raise(onRewardedVideoReceivedEvent); }
        private void RewardedVideoReceiveFailed() { Raise(onRewardedVideoReceiveFailedEvent); }
        private void RewardedVideoShown() { Raise(onRewardedVideoShownEvent); }
        private void RewardedVideoShowFailed() { Raise(onRewardedVideoShowFailedEvent); }
        private void RewardedVideoReceivedReward() { Raise(onRewardedVideoReceivedRewardEvent); }
        private void RewardedVideoFailedReceiveReward() { Raise(onRewardedVideoFailedReceiveRewardEvent); }
        private void RewardedVideoDismissed() { Raise(onRewardedVideoDismissedEvent); }
        private void RewardedVideoLeavingApplication() { Raise(onRewardedVideoLeavingApplicationEvent); }
        private void RewardedVideoClicked() { Raise(onRewardedVideoClickedEvent); }

        private void BannerReceived() { Raise(onBannerReceivedEvent); }
        private void BannerHide() { Raise(onBannerHideEvent); }
        private void BannerReceiveFailed() { Raise(onBannerReceiveFailedEvent); }
        private void BannerClicked() { Raise(onBannerClickedEvent); }
    }
}
