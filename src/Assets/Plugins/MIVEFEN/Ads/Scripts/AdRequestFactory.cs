using GoogleMobileAds.Api;

namespace MIVEFEN.Ads.Wrappers
{
	/// <summary>
	/// Builds the ad request every placement sends: test devices in test mode, the content rating filter if set.
	/// </summary>
	internal static class AdRequestFactory
	{
		public static AdRequest Build()
		{
			AdRequest.Builder requestBuilder = new AdRequest.Builder ();

			if (AdHelper.testModeEnabled)
			{
				foreach (string id in AdHelper.testDevices)
				{
					requestBuilder.AddTestDevice (id);
				}
			}

			if (AdHelper.AdContentFilteringVal != AdHelper.AdContentFiltering.None)
			{
				string value = AdHelper.AdContentFilteringVal.ToString().ToUpper();
				requestBuilder.AddExtra ("max_ad_content_rating", value);
			}

			return requestBuilder.Build ();
		}
	}
}
