/*
 * Drives the Google Mobile Ads placements through a lazily created, scene-persistent singleton
 * component of type T. The ad wrappers are static fields, so the one live instance shares them;
 * InitInternal rebuilds the interstitial and rewarded wrappers, wires their callbacks and starts
 * the first loads. Wrappers push SDK callbacks into pendingActionQueue, and Update drains that
 * queue each frame, so the handlers here and the public events are raised from Update. Finished or
 * failed ads are requested again after a delay through Invoke by method name.
 */
using UnityEngine;
using UnityEngine.UI;
using MIVEFEN.Ads.Internal;
using MIVEFEN.Ads;
using MIVEFEN.Ads.Wrappers;

namespace MIVEFEN.Ads.Internal
{
	public abstract class AdMobBase<T> : MonoBehaviour where T : AdMobBase<T> 
	{
		/// <summary>
		/// Retry delays in seconds passed to MonoBehaviour.Invoke: after a close the next ad is
		/// requested quickly, after a failure the request waits longer.
		/// </summary>
		private float secondsToRequestInterstitialOnSuccess = 0.5f; 
		private float secondsToRequestInterstitialOnFail = 10f; 
		private float secondsToRequestVideoAdOnSuccess = 2f;
		private float secondsToRequestVideoAdOnFail = 10f;
		private float secondsToRequestBannerOnFail = 10f;
		private float secondsToRequestNativeOnFail = 15f;

		/// <summary>
		/// Filled by the wrappers' SDK callbacks and emptied in Update, so queued callbacks are
		/// handled in the order they were enqueued.
		/// </summary>
		private MIVEFEN.Networking.IBlockingQueue<System.Action> pendingActionQueue = new MIVEFEN.Networking.BlockingQueue<System.Action>();

		private static T instance = null;
		/// <summary>
		/// Set in OnDestroyInternal so that reading Instance while the component is torn down does
		/// not build a fresh manager GameObject.
		/// </summary>
		private static bool applicationIsQuiting = false;
		public static T Instance
		{
			get 
			{
				if(null == instance && !applicationIsQuiting)
					Create();

				return instance;
			}
		}

		protected AdMobBase(){}

		/// <summary>
		/// Each call makes a new GameObject named after T, kept across scene loads, and overwrites
		/// instance; Instance calls it only while instance is null.
		/// </summary>
		public static void Create()
		{ 
			GameObject managerGO = new GameObject(typeof(T).Name); 
			DontDestroyOnLoad(managerGO); 
			instance = managerGO.AddComponent<T>(); 
		}

		public static event System.Action onInterstitialReceivedEvent;
		public static event System.Action onInterstitialReceiveFailedEvent;
		public static event System.Action onInterstitialDismissedEvent;
		public static event System.Action onInterstitialShownEvent;
		public static event System.Action onInterstitialShowFailedEvent;
		public static event System.Action onInterstitialClickedEvent;

		public static event System.Action onRewardedVideoReceivedEvent;
		public static event System.Action onRewardedVideoReceiveFailedEvent;
		public static event System.Action onRewardedVideoShownEvent;
		public static event System.Action onRewardedVideoShowFailedEvent;
		public static event System.Action onRewardedVideoReceivedRewardEvent;
		public static event System.Action onRewardedVideoFailedReceiveRewardEvent;
		public static event System.Action onRewardedVideoDismissedEvent;
		public static event System.Action onRewardedVideoLeavingApplicationEvent;
		public static event System.Action onRewardedVideoClickedEvent;

		public static event System.Action onBannerReceivedEvent;
		public static event System.Action onBannerHideEvent;
		public static event System.Action onBannerReceiveFailedEvent;
		public static event System.Action onBannerClickedEvent;

		/// <summary>
		/// Unlike the other events this one belongs to the instance, so listeners subscribe through
		/// Instance.
		/// </summary>
		public event System.Action onNativeAdLoadedEvent;

		/// <summary>
		/// Old interstitial and rewarded wrappers are detached first so their callbacks no longer
		/// reach this component, then replaced with new ones; the native and banner wrappers keep
		/// their existing objects. A placement whose id is null or empty is left uncreated.
		/// </summary>
		protected void InitInternal(string appId, string entryId, string ingameId, string rewardedId, string bannerId, string nativeId)
		{
			GoogleMobileAds.Api.MobileAds.Initialize(appId);

			ClearInterstitial (entryInterstitial);
			ClearInterstitial (ingameInterstitial);

			ClearRewardedVideo (rewardedVideo);
				
			entryInterstitial = new InterstitialAdWrapper ();
			ingameInterstitial = new InterstitialAdWrapper ();

			rewardedVideo = new RewardedVideoWrapper ();
				
			CreateInterstitialPlacement (entryInterstitial, entryId);
			CreateInterstitialPlacement (ingameInterstitial, ingameId);
			CreateRewardedPlacement (rewardedVideo, rewardedId);
			CreateNativeAd (nativeAd, nativeId);

			// Only the entry interstitial is gated by AdsEnabled; the rewarded video and native ad
			// are requested either way, and the in-game interstitial waits for MarkLoaderFinished
			// or a close or fail retry.
			if (AdsEnabled) {
				entryInterstitial.Load ();
			}
				
			RequestRewardedVideo ();

			RequestNativeAd ();
		}

		/// <summary>
		/// An event with no subscribers is null, so this guard avoids a NullReferenceException when
		/// nothing listens.
		/// </summary>
		private void TryLaunchAction(System.Action action)
		{
			if (null != action) {
				action ();
			}
		}

		/// <summary>
		/// Does nothing unless AdsEnabled. Handlers are added on every call without removing
		/// earlier ones, so each call adds another delivery of every banner event.
		/// </summary>
		protected void InitBanner(string bannerId, Vector2 size, BannerPosition pos) 
		{
			if (AdsEnabled) {
				CreateBannerPlacement (banner, bannerId, size, pos);

				banner.LoadSuccessEvent += BannerLoaded;
				banner.ClosedEvent += BannerHide;
							
				banner.LoadFailEvent += BannerLoadFailed;

				RequestBanner ();
			}
		}

		private void CreateInterstitialPlacement(InterstitialAdWrapper placement, string id)
		{
			if (!string.IsNullOrEmpty (id)) {
				placement.Create (id, pendingActionQueue);
				placement.AdLoadSuccessEvent += InterstitialLoaded;
				placement.AdLoadFailEvent += InterstitialLoadFail;
				placement.AdClosedEvent += InterstitialClosed;
			}
		}

		private void CreateRewardedPlacement(RewardedVideoWrapper placement, string id)
		{
			if (!string.IsNullOrEmpty (id)) {
				placement.Create (id, pendingActionQueue);
				placement.AdLoadSuccessEvent += RewardedVideoLoaded;
				placement.AdLoadFailEvent += RewardedVideoLoadFail;
				placement.AdClosedEvent += RewardedVideoClosed;
				placement.AdRewardEvent += RewardResponse;
			}
		}

		private void CreateBannerPlacement(BannerAdWrapper placement, string id, Vector2 size, BannerPosition pos)
		{
			if (!string.IsNullOrEmpty (id)) {
				placement.Create (id, size, pos, pendingActionQueue);
			}
		}

		private void CreateNativeAd(NativeAdWrapper placement, string id)
		{
			if (!string.IsNullOrEmpty (id)) {
				placement.Create (id, pendingActionQueue);
				placement.AdLoadSuccessEvent += NativeAdLoaded;
				placement.AdLoadFailEvent += NativeAdLoadFail;
			}
		}

		private void RequestIngameInterstitial()
		{
			ingameInterstitial.Load ();
		}

		//Banner callback
		private void BannerClicked(string id)
		{
			TryLaunchAction(onBannerClickedEvent);
		}

		//Banner callback
		private void BannerLoaded(string id)
		{
			TryLaunchAction(onBannerReceivedEvent);
		}

		//Banner callback
		private void BannerHide(string id)
		{
			TryLaunchAction (onBannerHideEvent);
		}

		//Banner callback
		private void BannerLoadFailed(string id, string msg)
		{
			TryLaunchAction (onBannerReceiveFailedEvent);
		}

		//Interstitial callback
		private void InterstitialLoaded(string id)
		{
			TryLaunchAction(onInterstitialReceivedEvent);
		}

		//Interstitial callback
		private void InterstitialLoadFail(string id, string message)
		{
			// The retry targets the in-game interstitial whichever placement failed, after 10
			// seconds; the string must match the method name because Invoke looks the method up by
			// name.
			Invoke ("RequestIngameInterstitial", secondsToRequestInterstitialOnFail);

			TryLaunchAction (onInterstitialReceiveFailedEvent);
		}

		//Interstitial callback
		private void InterstitialClosed(string id)
		{
			// The id decides which wrapper is flagged as used; ingame is checked first, so if both
			// placements share an id only it is marked.
			if (id == ingameInterstitial.id) {
				ingameInterstitial.wasUsed = true;
			} else if (id == entryInterstitial.id) {
				entryInterstitial.wasUsed = true;
			}
					
			// After any close the in-game interstitial is requested again half a second later.
			Invoke ("RequestIngameInterstitial", secondsToRequestInterstitialOnSuccess);

			TryLaunchAction (onInterstitialDismissedEvent);
		}

		//Interstitial callback
		//The interstitial ad view has been clicked.
		private void InterstitialClicked(string id)
		{
			TryLaunchAction(onInterstitialClickedEvent);
		}

		private void RequestRewardedVideo()
		{
			rewardedVideo.Load ();
		}

		//Rewarded video callback
		private void RewardedVideoLoaded(string id)
		{
			TryLaunchAction(onRewardedVideoReceivedEvent);
		}

		//Rewarded video callback
		private void RewardedVideoLoadFail(string id, string message)
		{
			// Schedules another rewarded load 10 seconds after a failure, then tells listeners
			// about this failure.
			Invoke ("RequestRewardedVideo", secondsToRequestVideoAdOnFail);

			TryLaunchAction(onRewardedVideoReceiveFailedEvent);
		}

		/// <summary>
		/// Reward results are routed through the close handler with an empty id, so a reward result
		/// also raises the dismissed event and re-requests the video.
		/// </summary>
		private void RewardResponse(bool rewardEarned)
		{
			RewardedVideoClosed (string.Empty, rewardEarned);
		}

		//Rewarded video callback
		private void RewardedVideoClosed(string id, bool rewardEarned)
		{
			// Listeners get the dismissed event first, then exactly one of the reward or no-reward
			// events; a new video is requested 2 seconds later.
			Invoke ("RequestRewardedVideo", secondsToRequestVideoAdOnSuccess);

			TryLaunchAction(onRewardedVideoDismissedEvent);

			if (rewardEarned) {
				TryLaunchAction(onRewardedVideoReceivedRewardEvent);
			} else {
				TryLaunchAction(onRewardedVideoFailedReceiveRewardEvent);
			}
		}

		//Rewarded video callback
		private void RewardedVideoClicked(string id)
		{
			TryLaunchAction(onRewardedVideoClickedEvent);
		}

		public bool IsBannerLoaded()
		{
			return banner.IsLoaded ();
		}

		public bool IsBannerVisible()
		{
			return banner.IsVisible ();
		}

		public void SetBannerVisibility(bool visible)
		{
			banner.SetVisibility (visible);
		}

		private void RequestBanner()
		{
			banner.Load ();
		}

		/// <summary>
		/// Only detaches this component's handlers; the banner view itself stays and can still be
		/// shown or hidden.
		/// </summary>
		public void DestroyBanner()
		{
			banner.LoadSuccessEvent -= BannerLoaded;
			banner.LoadFailEvent -= BannerLoadFailed;
			banner.ClosedEvent -= BannerHide;
		}


		private void ClearInterstitial(InterstitialAdWrapper placement)
		{
			placement.AdLoadSuccessEvent -= InterstitialLoaded;
			placement.AdLoadFailEvent -= InterstitialLoadFail;
			placement.AdClosedEvent -= InterstitialClosed;

			placement = null;
		}

		private void ClearRewardedVideo(RewardedVideoWrapper placement)
		{
			placement.AdLoadSuccessEvent -= RewardedVideoLoaded;
			placement.AdLoadFailEvent -= RewardedVideoLoadFail;
			placement.AdClosedEvent -= RewardedVideoClosed;

			placement = null;
		}

		private void BannerLoadFail(string id, string message)
		{
			Invoke ("RequestBanner", secondsToRequestBannerOnFail);
		}

		//Native
		private void NativeAdLoaded(string id)
		{
			TryLaunchAction(onNativeAdLoadedEvent);
		}

		private void NativeAdLoadFail(string id, string message)
		{
			Invoke ("RequestNativeAd", secondsToRequestNativeOnFail);
		}

		/// <summary>
		/// Runs every frame and empties the queue completely; DequeueNonBlocking returns null once
		/// nothing is left, which ends the loop. An action enqueued while draining also runs in the
		/// same frame.
		/// </summary>
		private void Update()
		{
			System.Action action;
			while ((action = pendingActionQueue.DequeueNonBlocking()) != null)
			{
				action.Invoke ();
			}
		}

		/// <summary>
		/// Subclasses override this to suppress the entry interstitial load at init and the whole
		/// banner setup.
		/// </summary>
		public virtual bool AdsEnabled
		{
			get { return true; }
		}

		/// <summary>
		/// Тут вызывается RequestIngameInterstitial
		/// </summary>
		public void MarkLoaderFinished()
		{
			// Skips the immediate load when a delayed RequestIngameInterstitial is already
			// scheduled, so the in-game placement is not asked for twice.
			if (!IsInvoking ("RequestIngameInterstitial")) 
			{
				RequestIngameInterstitial ();
			}
		}

		protected bool IsEntryInterstitialCached()
		{
			return entryInterstitial.IsLoaded ();
		}

		protected bool IsGameInterstitialCached()
		{
			return ingameInterstitial.IsLoaded ();
		}

		protected bool TryShowEntryInterstitial()
		{
			return entryInterstitial.TryShow ();
		}

		protected bool TryShowGameInterstitial()
		{
			return ingameInterstitial.TryShow ();
		}

		protected bool IsRewardedVideoCached()
		{
			return rewardedVideo.IsLoaded ();
		}

		public bool TryShowRewardedVideo()
		{
			return rewardedVideo.TryShow ();
		}

		private void RequestNativeAd()
		{
			nativeAd.Load ();
		}

		public void RequestNewNativeAd()
		{
			nativeAd.ForceLoad ();
		}

		public bool IsNativeAdLoaded()
		{
			return nativeAd.IsLoaded ();
		}

		public Texture2D GetNativeAdTexture()
		{
			return nativeAd.GetTexture ();
		}

		public bool RegisterNativeAdGameobject(GameObject go)
		{
			return nativeAd.RegisterGameobject (go);
		}

		protected bool IsTablet()
		{
			return AdHelper.IsTablet ();
		}

		public bool IsTestMode()
		{
			return AdHelper.testModeEnabled;
		}

		public void SetTestMode(bool val)
		{
			AdHelper.testModeEnabled = val;
		}

		protected string GetTag()
		{
			return "[AdMobBase] ";
		}
			
		/// <summary>
		/// Static, so they outlive any one manager object; InitInternal reassigns the interstitial
		/// and rewarded ones, while banner and native keep these initial objects.
		/// </summary>
		private static InterstitialAdWrapper entryInterstitial = new InterstitialAdWrapper ();
		private static InterstitialAdWrapper ingameInterstitial = new InterstitialAdWrapper ();
		private static RewardedVideoWrapper rewardedVideo = new RewardedVideoWrapper ();
		private static BannerAdWrapper banner = new BannerAdWrapper ();
		private static NativeAdWrapper nativeAd = new NativeAdWrapper ();
		
		private void OnDestroy()
		{
			OnDestroyInternal ();
		}
		
		protected virtual void OnDestroyInternal()
		{
			// Marks shutdown so Instance stops recreating the manager; overrides should call the
			// base to keep that.
			applicationIsQuiting = true;
		}
	}
}
