/*
 * Buys starter packs through ShopManager and applies their rewards. TryBuying stores the chosen
 * pack in CurrentPack and starts the store purchase. ShopManager's purchaseSuccess and
 * purchaseFailed, subscribed in Init, reach PackBought or PackBuyingFailed, which ignore any other
 * product ID. PackBought unlocks or boosts the pack's car, sets the ad and double-cash flags,
 * credits soft and hard currency, then raises this class's own purchaseSuccess.
 */
using System;
using UnityEngine;

public class StarterPackManager : MonoBehaviour
{
	private static string LogTag = "[StarterPackManager] ";

    public static event Action purchaseSuccess;
    public static event Action purchaseFailed;

    public static InGameTSVManager.StarterPack currentPack = null;

    public static InGameTSVManager.StarterPack CurrentPack
    {
        get
        {
            return currentPack;
        }
        set
        {
            currentPack = value;
        }
    }

	public static void Init()
	{
		// Each call adds the handlers again, so it must run only once, as it does from
		// ShopManager.Start.
		EnableListener();
	}	

	public static void EnableListener()
	{
		ShopManager.purchaseSuccess += PackBought;
		ShopManager.purchaseFailed += PackBuyingFailed;
	}

    static Action<string> adv = null;
    static Action<string> adw = null;

	public static void TryBuying(int id)
	{
        CurrentPack = InGameTSVManager.instance.GetAvailablePack(id-1); // На серевере числа начинаются с единицы , иначе с нуля.

        // A missing pack stops here without a purchase, and CurrentPack is left null.
        if (CurrentPack == null)
        {
            return;
        }

        if (!Connectivity.IsInternetConnected())
        {
            MenuController.instance.ShowOneButtonPopup(LocalizationManager.GetText("no_internet_popup_new"), "OK", MenuController.instance.CloseOneButtonPopup);
            return;
        }
        
        // Appends the pack's IAPID to the shared product ID prefix. PackBought and
        // PackBuyingFailed rebuild the same string to match the store callback.
        string IAPID = string.Format("com.syrivex.and.best_moto_race.iap.{0}", CurrentPack.IAPID);
        ShopManager.instance.BuyProductID(IAPID);
    }
	
    static void PackBought(string productId)
	{
        if (CurrentPack != null)
        {
            string IAPID = string.Format("com.syrivex.and.best_moto_race.iap.{0}", CurrentPack.IAPID);
            if (productId != IAPID)
            {
                return;
            }

            // Records the pack ID plus one, e.g. pack ID 2 stores 3.
            PlayerPrefs.SetInt("shownPackId", CurrentPack.ID + 1);

			CarInfo car = CarInfo.Load(CarsData.instance.cars[CurrentPack.CarOrder]);
            // An owned car gets the pack's bonuses added to its current values. A new car starts
            // from base 1 plus each bonus, e.g. ExtraLife 2 gives totalLives 3.
            if (car.available)
            {
                car.totalLives += CurrentPack.ExtraLife;
                car.nearMissBonus += CurrentPack.NearMissBonus;
                car.wrongWayBonus += CurrentPack.WrongWayBonus;
                car.speedingBonus += CurrentPack.SpeedingBonus;
            }
            else
            {
                car.available = true;
                car.totalLives = 1 + CurrentPack.ExtraLife;
                car.nearMissBonus = 1 + CurrentPack.NearMissBonus;
                car.wrongWayBonus = 1 + CurrentPack.WrongWayBonus;
                car.speedingBonus = 1 + CurrentPack.SpeedingBonus;
            }

            car.Save();

            // When doubleMoneyNoAds is set, neither flag below is written. Otherwise each flag is
            // written only while it is still 0.
            bool noDoubleMoneyNoAds = PlayerPrefs.GetInt("doubleMoneyNoAds", 0) == 1;
            bool hasNoAdsNow = noDoubleMoneyNoAds ? false : (PlayerPrefs.GetInt("noAds", 0) == 0);
            bool hasDoubleCashNow = noDoubleMoneyNoAds ? false : (PlayerPrefs.GetInt("doubleMoney", 0) == 0);

            // Если прошлый пак или любое локальное внешнее действие добавило удаление рекламы\x2 денег, то с покупкой этого пака не меняем эти параметры
            if(hasNoAdsNow)
                PlayerPrefs.SetInt("noAds", CurrentPack.NoAds);

            if(hasDoubleCashNow)
                PlayerPrefs.SetInt("doubleMoney", CurrentPack.DoubleCash);

            PlayerPrefs.SetInt("car", CurrentPack.CarOrder);
            PlayerPrefs.Save();

            ShopManager.instance.CreditBalance((decimal)CurrentPack.CashAmount, ShopManager.CurrencyType.soft);

            ShopManager.instance.CreditBalance((decimal)CurrentPack.HardAmount, ShopManager.CurrencyType.hard);


            // Replaces the cached entry only when the array exists and is long enough for
            // CarOrder, so the in-memory list matches what was saved.
            if (CarsData.carsInfo != null && CarsData.carsInfo.Length > CurrentPack.CarOrder)
                CarsData.carsInfo[CurrentPack.CarOrder] = car;

            if (purchaseSuccess != null)
            {
                // Raised only after every reward has been saved and credited.
                purchaseSuccess();
            }
        }        
    }

    /// <summary>
    /// Forwards failures for the current pack only. With no pack selected, every store failure is
    /// forwarded.
    /// </summary>
    static void PackBuyingFailed(string productId)
    {
        if (CurrentPack != null)
        {
            string IAPID = string.Format("com.syrivex.and.best_moto_race.iap.{0}", CurrentPack.IAPID);
            if (productId != IAPID)
            {
                return;
            }
        }

        if (purchaseFailed != null)
            purchaseFailed();
    }

}
