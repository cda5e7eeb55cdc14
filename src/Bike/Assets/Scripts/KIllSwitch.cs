/*
 * Remote feature switches: a coroutine downloads a JSON map of string values, checks the known
 * keys and writes them to PlayerPrefs, then LoadConfig copies the stored values into the public
 * static flags. Stored values persist, so a failed, slow or offline download still applies the
 * last good configuration. Flags keep their field defaults when nothing was ever stored.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MIVEFEN.LitJson;
using UnityEngine;

public class KIllSwitch
{
	private const bool multiplayerAvailableDefault = true;

	private static string multiplayerKey = "multiplayerAvailable";

	private static string dailyUpdateKey = "dailyUpdate";

	private static string freeBikeKey = "freeBike";

	private static string starterGiftKey = "starterGift";

	private static string iap_entry = "iap_entry";

	private static string iap_entry_all_session = "iap_entry_all_session";

	private static string iap_entry_sku = "iap_entry_sku";

	public static bool multiplayer = true;

	public static bool dailyUpdate = true;

	public static bool freeBike = true;

	public static bool iapEntry = false;

	public static bool iapEntryAllSession = false;

	public static int starterGift = 0;

	private const string configUrl = "https://content.example/balance/and/config/kill_switch_update_1.21.txt";

	public static string iapEntrySku;

	private const int timeOut = 5;

	/// <summary>
	/// Runs as a coroutine; LoadConfig runs at its end whether or not the download happened.
	/// </summary>
	public static IEnumerator DownloadConfig()
	{
		if (Connectivity.IsInternetConnected())
		{
			float time = 0f;
			WWW www = new WWW(configUrl);
			// Waits at most about five seconds of frame time; after a timeout the request is not
			// done, so nothing is parsed.
			while (time < timeOut && www.error == null && !www.isDone)
			{
				time += Time.deltaTime;
				yield return null;
			}
			if (www.error == null && www.isDone)
			{
				string text = www.text;
				Dictionary<string, string> dictionary;
				try
				{
					dictionary = JsonMapper.ToObject<Dictionary<string, string>>(text);
				}
				catch (System.Exception)
				{
					// Malformed content becomes an empty map, so no key is written and the stored
					// values stay as they were.
					dictionary = new Dictionary<string, string>();
				}
				// The four core switches are written only when all four are present. Booleans are
				// stored as 2 for true and 1 for false, leaving 0 to mean never set, and any other
				// text leaves the stored value untouched.
				if (dictionary.ContainsKey(multiplayerKey) && dictionary.ContainsKey(dailyUpdateKey) && dictionary.ContainsKey(freeBikeKey) && dictionary.ContainsKey(starterGiftKey))
				{
					if (dictionary[multiplayerKey].Equals("true"))
					{
						PlayerPrefs.SetInt("multiplayerAvailableServer", 2);
					}
					else if (dictionary[multiplayerKey].Equals("false"))
					{
						PlayerPrefs.SetInt("multiplayerAvailableServer", 1);
					}
					if (dictionary[dailyUpdateKey].Equals("true"))
					{
						PlayerPrefs.SetInt("kill_switch" + dailyUpdateKey, 2);
					}
					else if (dictionary[dailyUpdateKey].Equals("false"))
					{
						PlayerPrefs.SetInt("kill_switch" + dailyUpdateKey, 1);
					}
					if (dictionary[freeBikeKey].Equals("true"))
					{
						PlayerPrefs.SetInt("kill_switch" + freeBikeKey, 2);
					}
					else if (dictionary[freeBikeKey].Equals("false"))
					{
						PlayerPrefs.SetInt("kill_switch" + freeBikeKey, 1);
					}
					// Starter gift accepts only the strings 0, 1 and 2.
					if (dictionary[starterGiftKey].Equals("0"))
					{
						PlayerPrefs.SetInt("kill_switch" + starterGiftKey, 0);
					}
					else if (dictionary[starterGiftKey].Equals("1"))
					{
						PlayerPrefs.SetInt("kill_switch" + starterGiftKey, 1);
					}
					else if (dictionary[starterGiftKey].Equals("2"))
					{
						PlayerPrefs.SetInt("kill_switch" + starterGiftKey, 2);
					}
				}
				if (dictionary.ContainsKey(iap_entry))
				{
					int result = 0;
					// Only the integers 0 and 1 are stored, so "2" or "yes" is ignored.
					if (int.TryParse(dictionary[iap_entry], out result) && (result == 0 || result == 1))
					{
						PlayerPrefs.SetInt("iap_entry_s3", result);
					}
				}
				if (dictionary.ContainsKey(iap_entry_all_session))
				{
					int result2 = 0;
					if (int.TryParse(dictionary[iap_entry_all_session], out result2) && (result2 == 0 || result2 == 1))
					{
						PlayerPrefs.SetInt("iap_entry_all_session_s3", result2);
					}
				}
				// The product ID is stored only if exactly one shop item has that bundle ID;
				// unknown or ambiguous IDs keep the previous value.
				if (dictionary.ContainsKey(iap_entry_sku) && InGameTSVManager.instance.GetAllItemsShop().Count((ShopItemParameters x) => x.bundleID == dictionary[iap_entry_sku]) == 1)
				{
					PlayerPrefs.SetString("iap_entry_sku_s3", dictionary[iap_entry_sku]);
				}
			}
			www.Dispose();
		}
		LoadConfig();
		yield return null;
	}

	public static void LoadConfig()
	{
		// A stored 0 means no server value was ever saved, which leaves the field's current value,
		// true by default.
		switch (PlayerPrefs.GetInt("multiplayerAvailableServer", 0))
		{
		case 1:
			multiplayer = false;
			break;
		case 2:
			multiplayer = true;
			break;
		}
		switch (PlayerPrefs.GetInt("kill_switch" + dailyUpdateKey, 0))
		{
		case 1:
			dailyUpdate = false;
			break;
		case 2:
			dailyUpdate = true;
			break;
		}
		switch (PlayerPrefs.GetInt("kill_switch" + freeBikeKey, 0))
		{
		case 1:
			freeBike = false;
			break;
		case 2:
			freeBike = true;
			break;
		}
		switch (PlayerPrefs.GetInt("kill_switch" + starterGiftKey, 0))
		{
		case 0:
			starterGift = 0;
			break;
		case 1:
			starterGift = 1;
			break;
		case 2:
			starterGift = 2;
			break;
		}
		// Unlike the switches above, these are always overwritten: false and empty when nothing is
		// stored.
		iapEntry = ((PlayerPrefs.GetInt("iap_entry_s3", 0) != 0) ? true : false);
		iapEntryAllSession = ((PlayerPrefs.GetInt("iap_entry_all_session_s3", 0) != 0) ? true : false);
		iapEntrySku = PlayerPrefs.GetString("iap_entry_sku_s3", string.Empty);
	}

	public static bool multiplayerAvailable()
	{
		return multiplayer;
	}
}
