using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.Purchasing;

// One product of the shop (a shop_bundle row, built by InGameTSVManager.CreateShopItemParameters). What the player keeps about it
// (bought, seen, restored, the offer window and the free case's last opening) is kept in PlayerPrefs under its Bundle ID.
[Serializable]
public class ShopItemParameters
{
	public int lp;

	public string iap_id;

	public string bundleID;

	public string title;

	public string title_translation;

	public string description;

	public int sprite_soft;

	public int soft_amount;

	public int sprite_hard;

	public int hard_amount;

	public int case_id;

	public int vip_points_amount;

	public int car_model_id;

	// An offer shows once the player has played this many sessions and races and reached this story stage.
	public int min_session;

	public int min_games;

	public int starter_pack_stage_id;

	// Hours: how long a timed offer lasts; for the free case, how long until it is free again.
	public int pack_duration;

	public float old_price;

	public float cost_money_offline;

	// 1 "most popular", 2 "best value".
	public int label;

	public ProductType consumable;

	public bool entry_iap;

	public ShopItemTabs shop_bookmark;

	// Whether the card shows its countdown (the entry offer hides it).
	public bool timerAvailable = true;

	private const string prefsDataTimeFormat = "yyyy-MM-dd HH:mm:ss";

	// The store already holds a receipt for it, so a purchase is a restore and credits nothing again.
	public bool restore
	{
		get { return PlayerPrefs.GetInt(this.Key("restore"), 0) == 1; }
		set { PlayerPrefs.SetInt(this.Key("restore"), value ? 1 : 0); }
	}

	// The player has seen its card in the shop; until then an available offer is new.
	public bool displayed
	{
		get { return PlayerPrefs.GetInt(this.Key("displayed"), 0) == 1; }
		set { PlayerPrefs.SetInt(this.Key("displayed"), value ? 1 : 0); }
	}

	public void SetCar(int car)
	{
		this.car_model_id = car;
	}

	// Soft currency credited on purchase, raised by the VIP level's purchase bonus (percent).
	public int GetSoft()
	{
		return this.WithPurchaseBonus(this.soft_amount);
	}

	public int GetHard()
	{
		return this.WithPurchaseBonus(this.hard_amount);
	}

	// The card needed: 3 slots, or 5 when the product gives more than 3 things (bike, soft, hard, case, VIP points).
	public int GetItems()
	{
		int count = 0;
		if (this.car_model_id != 0) count++;
		if (this.soft_amount > 0) count++;
		if (this.hard_amount > 0) count++;
		if (this.case_id > 0) count++;
		if (this.vip_points_amount > 0) count++;
		// Bike, soft, hard and case make 4 items, which is more than 3, so the card needs 5 slots.
		return (count > 3) ? 5 : 3;
	}

	// On sale now: the player qualifies, a one-time offer is not bought yet, a timed offer has not run out,
	// and the free case is past its cooldown. A timed offer starts when the player first qualifies, not before the shop's start (timeInit).
	public bool IsAvailable(DateTime timeInit)
	{
		if (!this.Qualifies())
		{
			return false;
		}
		if (this.IsFreeCase())
		{
			// The free case ignores the purchase and the offer window; only its cooldown counts.
			return this.SinceWhenAvailable() <= DateTime.Now;
		}
		// A consumable outside special_pack stays on sale after it is bought.
		if (this.Purchased() && (this.consumable == ProductType.NonConsumable || this.shop_bookmark == ShopItemTabs.special_pack))
		{
			return false;
		}
		if (this.pack_duration > 0)
		{
			// The window runs pack_duration hours from the stored start. A start at 10:00 with 48
			// hours ends at 10:00 two days later.
			return DateTime.Now < this.PackStart(timeInit).AddHours(this.pack_duration);
		}
		return true;
	}

	// The offer at game entry is shown without a countdown, so its time window does not apply.
	public bool IsAvailableEntry(DateTime timeInit)
	{
		return this.Qualifies() && !this.Purchased();
	}

	public bool isNew(DateTime timeInit)
	{
		return this.IsAvailable(timeInit) && !this.displayed;
	}

	// The case tab lists the free case whenever the player qualifies (with its countdown or hard price), other cases while on sale.
	public bool ShowCase(DateTime timeInit)
	{
		return this.IsFreeCase() ? this.Qualifies() : this.IsAvailable(timeInit);
	}

	public bool Purchased()
	{
		return PlayerPrefs.GetInt(this.Key("purchased"), 0) == 1;
	}

	// When the timed offer ends.
	public DateTime InitPack()
	{
		return this.PackStart(ShopControllerNew.GetTimeInit()).AddHours(this.pack_duration);
	}

	// When the free case is free again (at once if it was never opened for free).
	public DateTime SinceWhenAvailable()
	{
		string taken = PlayerPrefs.GetString(this.Key("free"), string.Empty);
		// No stored time means the case was never opened for free, so MinValue makes it free now.
		if (taken == string.Empty)
		{
			return DateTime.MinValue;
		}
		// ParseExact throws if the stored text is not in prefsDataTimeFormat.
		return ShopItemParameters.ParseDate(taken).AddHours(this.pack_duration);
	}

	// True when no countdown runs: a paid case, or the free case is free now.
	public bool CaseTimer()
	{
		return !this.IsFreeCase() || this.SinceWhenAvailable() <= DateTime.Now;
	}

	// The free case was opened for free: its cooldown starts now.
	public void TakeForFree()
	{
		// The fixed format and invariant culture let ParseDate read the value back whatever the
		// device's locale is.
		PlayerPrefs.SetString(this.Key("free"), DateTime.Now.ToString(prefsDataTimeFormat, CultureInfo.InvariantCulture));
		PlayerPrefs.Save();
	}

	// Records the purchase and tells the shop's listeners (ShopControllerNew.buyItem).
	public void Buy()
	{
		PlayerPrefs.SetInt(this.Key("purchased"), 1);
		PlayerPrefs.Save();
		ShopControllerNew.BuyAction();
	}

	private bool IsFreeCase()
	{
		// A null, empty or "0" bundle ID marks the free case, and all of these share the "0" key
		// in Key.
		return string.IsNullOrEmpty(this.bundleID) || this.bundleID == "0";
	}

	private bool Qualifies()
	{
		// A missing story progress counts as 0, so a starter_pack_stage_id of 0 is always met.
		return Global.SessionsCount >= this.min_session
			&& Global.RacesPlayed >= this.min_games
			&& PlayerPrefs.GetInt(Global.PlayerPrefsName.storyProgress, 0) >= this.starter_pack_stage_id;
	}

	private DateTime PackStart(DateTime timeInit)
	{
		string key = this.Key("start");
		// The start is stored only once. Later calls return the stored value even if timeInit
		// changes.
		if (!PlayerPrefs.HasKey(key))
		{
			// The offer starts at the later of now and timeInit.
			DateTime start = (DateTime.Now > timeInit) ? DateTime.Now : timeInit;
			PlayerPrefs.SetString(key, start.ToString(prefsDataTimeFormat, CultureInfo.InvariantCulture));
		}
		return ShopItemParameters.ParseDate(PlayerPrefs.GetString(key));
	}

	private int WithPurchaseBonus(int amount)
	{
		int bonus = InGameTSVManager.instance.GetVipModeLevelCap().bonus_purchase;
		// For example, 100 with a 20 percent bonus gives 120, and 33 with 10 percent gives 36.3,
		// rounded to 36. A bonus of 0 keeps the amount as it is.
		return Mathf.RoundToInt(amount * (100f + bonus) / 100f);
	}

	private string Key(string what)
	{
		// Every saved value for one product shares this prefix, so two rows with the same bundle
		// ID share their state.
		return "shopItem_" + (this.IsFreeCase() ? "0" : this.bundleID) + "_" + what;
	}

	private static DateTime ParseDate(string value)
	{
		return DateTime.ParseExact(value, prefsDataTimeFormat, CultureInfo.InvariantCulture);
	}
}
