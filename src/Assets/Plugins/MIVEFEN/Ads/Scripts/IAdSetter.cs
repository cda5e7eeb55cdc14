namespace MIVEFEN.Ads.Internal
{
	/// <summary>
	/// The ad network behind the ads library (the AdMob one is <see cref="AdMobWrapper"/>).
	/// </summary>
	public interface IAdSetter
	{
		void Init(string appId, string entryInterstitialAdUnitId, string ingameInterstitialAdUnitId, string rewardedVideoAdUnitId, string bannerAdUnitId, string nativeAdUnitId);

		bool IsRewardedVideoLoaded();

		bool IsInterstitialLoaded();

		void LoadBanner();

		void DestroyBanner();

		void FetchInterstitial();

		void ShowInterstitial();

		void FetchRewardedVideo();

		void ShowRewardedVideo();
	}
}
