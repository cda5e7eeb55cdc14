/*
 * Holds shared ad settings as static state: a test-mode flag and device list read when building ad
 * requests, banner status flags, and mediation and content-rating choices kept in PlayerPrefs.
 * Screen helpers estimate the diagonal size in inches from the pixel size and DPI to decide
 * whether a device counts as a tablet.
 */
using System;
using UnityEngine;

namespace MIVEFEN.Ads
{
	public class AdHelper
	{
		/// <summary>
		/// Read by BannerAdWrapper.Load; when true, every entry of testDevices is added to the
		/// banner request as a test device.
		/// </summary>
		public static bool testModeEnabled = false;
		public static string[] testDevices = new string[] { 
			"FF8A757DD9A0B4F3BF1D7FC416101C14",
			"8E165D5C7465C7378C8A93D89DB90186",
			"3598EF54873C6109CCD715B590C4D41A",
			"38FDCDC91C57D201C229F9402D94DFB1",
			"2B6CBA5BCD9CDE4A3227DFA14FB2C601",
			"074CBFF598E9A796FC424378E372E98E",
			"A71F554923FE1E49EAE9FDFB379EC4C9",
			"AF60376BE7321B46EC1E5E734050EADF",
			"43CD6016E53F7A1D3974AF70BA75ED7C",
			"0A0A3BBDC932DA029E8C0517EEC51C42",
			"9742BAA024E02E79A90BC7AAB867EBDC",
			"4DB2E9D1A20F555C40880C975BCF129E",
			"F373617E8EC917A58FBB8249919AEE00",
			"A86BB3A6F6BC6A25841109AD4050F3A3",
			"1B868E1EBB8198E2B02ECE84A0F1BB8D",
			"38C1978E3A1F84A2A71585594E0ED1B2",
			"FD2F03D7EE876A8A466885ABA6B69748",
			"63B72AD81061A4D68FEA772883AF036E",
			"A3E59A8E72F2111C68CF5EF71F4BEC32",
			"B971DF5628506F2979FBB8F3F5E444FC",
			"D6084A4F557FB23EB353323095E63792",
			"43123AD9A414E080F86DDEEFCC6D0854",
			"8460EADB3F111D56D1C84BB166C16AFA",
			"049f288684a28f453de9c0c93f86b768",
			"B7FF32BA748AED3D2D846ACD57C7534B",
			"4087B31B68A5E851733697859052651B",
			"336DBA60227C497862F3D32888B864A8",
			"C549100FC032A0053DF431EF7365B5F0",
			"B14A7D85752A3CEF1FFE75B26BB8F7E2",
		};

		public enum MediationSource { heyzap, adMob };

		public enum AdContentFiltering { None, G, PG, T, MA };

		public static bool bannerIsLoading = false;
		public static bool bannerInitialized = false;
		public static bool bannerLoaded = false;

		private static MediationSource mediationSource = MediationSource.adMob;
		private static AdContentFiltering adContentFiltering = AdContentFiltering.None;

		public static bool IsConnected()
		{
			return Internal.Parameters.isConnected ();
		}

		/// <summary>
		/// A device counts as a tablet only when its diagonal exceeds 6 inches and its screen is
		/// also wider than 728 pixels; both must hold.
		/// </summary>
		public static bool IsTablet()
		{
			if(GetScreenInchSize () > 6.00)
				return CanFitTabletBanner ();

			return false;
		}

		/// <summary>
		/// Diagonal = sqrt((height/dpi)^2 + (width/dpi)^2). Example: 1920x1080 at 420 dpi gives
		/// 4.571 and 2.571 inches, squares 20.90 + 6.61, diagonal about 5.25. When Screen.dpi
		/// reports zero, 170 is used so the division stays finite; 1280x800 then gives about 8.88.
		/// </summary>
		public static float GetScreenInchSize()
		{
			float screenDpi = Screen.dpi;

			if (Mathf.Approximately (screenDpi, 0.00f))
			{
				screenDpi = 170.00f;
			}

			float heightSquared = Mathf.Pow (Screen.height / screenDpi, 2);
			float widthSquared = Mathf.Pow (Screen.width / screenDpi, 2);

			float screenInchSize = Mathf.Sqrt (heightSquared + widthSquared);

			return screenInchSize;
		}

		private static bool CanFitTabletBanner()
		{
			bool canFit = false;

			//in pixels
			if(Screen.width > 728.00)
				canFit = true;
			
			return canFit;
		}

		public static MediationSource MediationSrc
		{
			get {
				// A missing key reads as an empty string, and any value other than the heyzap name
				// falls back to adMob.
				string value = PlayerPrefs.GetString("mediationSource");
				if(value == MediationSource.heyzap.ToString())
					mediationSource = MediationSource.heyzap;
				else
					mediationSource = MediationSource.adMob;

				return mediationSource;
			}
			set{
				// Save writes the preference out at once instead of leaving it until the
				// application quits.
				mediationSource = value;
				PlayerPrefs.SetString("mediationSource", mediationSource.ToString());
				PlayerPrefs.Save();
			}
		}

		public static AdContentFiltering AdContentFilteringVal 
		{
			get{
				// Matching ignores case, so a stored "pg" reads as PG; an unrecognised or empty
				// value leaves the static field as it was, which starts as None.
				string value = PlayerPrefs.GetString("adContentFiltering");

				if (value.Equals(AdContentFiltering.None.ToString(), StringComparison.OrdinalIgnoreCase)) {
					adContentFiltering = AdContentFiltering.None;
				} else if (value.Equals(AdContentFiltering.G.ToString(), StringComparison.OrdinalIgnoreCase)) {
					adContentFiltering = AdContentFiltering.G;
				} else if (value.Equals(AdContentFiltering.PG.ToString(), StringComparison.OrdinalIgnoreCase)) {
					adContentFiltering = AdContentFiltering.PG;
				} else if (value.Equals(AdContentFiltering.T.ToString(), StringComparison.OrdinalIgnoreCase)) {
					adContentFiltering = AdContentFiltering.T;
				} else if (value.Equals(AdContentFiltering.MA.ToString(), StringComparison.OrdinalIgnoreCase)) {
					adContentFiltering = AdContentFiltering.MA;
				}

				return adContentFiltering;
			}
			set{
				adContentFiltering = value;
				PlayerPrefs.SetString("adContentFiltering", adContentFiltering.ToString());
				PlayerPrefs.Save();
			}
		}
	}
}
