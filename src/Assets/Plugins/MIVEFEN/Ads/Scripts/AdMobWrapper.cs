/*
 * Adapts the AdMobManager singleton to the IAdSetter interface by forwarding each call to it;
 * reading Instance in the field initializer creates the manager GameObject as soon as a wrapper is
 * constructed.
 */
using UnityEngine;

namespace MIVEFEN.Ads.Internal
{
	internal class AdMobWrapper : IAdSetter 
	{
		private AdMobManager adMobManager = AdMobManager.Instance;

		private string TAG = "[AdMobWrapper] ";

		public AdMobWrapper() {}

		public bool IsRewardedVideoLoaded()
		{
			return adMobManager.IsRewardedVideoLoaded ();
		}

		public bool IsInterstitialLoaded()
		{
			return adMobManager.IsInterstitialLoaded ();
		}

		public void DestroyBanner()
		{
			adMobManager.DestroyBanner ();
		}

		public void LoadBanner()
		{
			adMobManager.LoadBanner ();
		}

		public void HideBanner()
		{
			adMobManager.SetBannerVisibility (false);
		}

		public void FetchInterstitial()
		{
		}

		public void ShowInterstitial()
		{
			// The entry interstitial is preferred; the in-game one is tried only when showing the
			// entry ad returns false.
			if (!adMobManager.TryShowEntryInterstitialAd ()) {
				adMobManager.TryShowInGameInterstitialAd ();
			}
		}

		public void FetchRewardedVideo()
		{
		}

		public void ShowRewardedVideo()
		{
			adMobManager.TryShowRewardedVideo ();		
		}

		public void Init(string appId, string entryInterstitialAdUnitId, string ingameInterstitialAdUnitId, string rewardedVideoAdUnitId, string bannerAdUnitId, string nativeAdUnitId)
		{
			adMobManager.Init (appId, entryInterstitialAdUnitId, ingameInterstitialAdUnitId, rewardedVideoAdUnitId, bannerAdUnitId, nativeAdUnitId);
		}
	}
}
