/*
 * Concrete AdMob manager that keeps the banner ad unit id from Init so the banner can be set up
 * later on demand, and combines the base class's entry and in-game interstitial checks.
 */
using UnityEngine;

namespace MIVEFEN.Ads.Internal
{
	/// <summary> 
	/// Класс AdMob для отделения кода.
	/// </summary>
	class AdMobManager : AdMobBase<AdMobManager>
	{
		private string bannerAdUnitId = string.Empty;
		public AdMobManager () {}

		public void Init(string appId, string entryInterstitialAdUnitId, string ingameInterstitialAdUnitId, string rewardedVideoAdUnitId, string bannerAdUnitId, string nativeAdUnitId)
		{
			this.bannerAdUnitId = bannerAdUnitId;

			InitInternal (appId, 
				entryInterstitialAdUnitId, ingameInterstitialAdUnitId, 
				rewardedVideoAdUnitId, bannerAdUnitId, 
				nativeAdUnitId);
		}

		public bool IsRewardedVideoLoaded()
		{
			return IsRewardedVideoCached ();
		}

		public bool IsInterstitialLoaded()
		{
			return IsEntryInterstitialCached () || IsGameInterstitialCached ();
		}

		public bool TryShowEntryInterstitialAd()
		{
			return TryShowEntryInterstitial ();
		}

		public bool TryShowInGameInterstitialAd()
		{
			return TryShowGameInterstitial ();
		}

		public void LoadBanner()
		{
			// Init must have run first, or the id is empty and no banner view is created; the
			// banner is a 320x50 view placed at the bottom and made visible at once.
			if(!AdHelper.bannerInitialized && !AdHelper.bannerIsLoading)
			{
				InitBanner (bannerAdUnitId, new Vector2 (320, 50), BannerPosition.Bottom);

				SetBannerVisibility (true);
			}
		}
	}
}
