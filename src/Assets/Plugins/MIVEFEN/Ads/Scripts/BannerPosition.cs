using GoogleMobileAds.Api;

namespace MIVEFEN.Ads
{
	/// <summary>
	/// Where a banner stands on the screen; passed on to the ad SDK as its <see cref="AdPosition"/>.
	/// </summary>
	public struct BannerPosition
	{
		public static readonly BannerPosition Bottom = new BannerPosition(AdPosition.Bottom);

		private readonly AdPosition position;

		private BannerPosition(AdPosition position)
		{
			this.position = position;
		}

		public static implicit operator AdPosition(BannerPosition pos)
		{
			return pos.position;
		}

		public override string ToString()
		{
			return position.ToString();
		}
	}
}
