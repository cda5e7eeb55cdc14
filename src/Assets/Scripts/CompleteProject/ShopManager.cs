/*
 * Bridges the game's shop to Unity IAP. InitShop registers every shop item from InGameTSVManager
 * as a store product, and the store answers through the IStoreListener callbacks OnInitialized,
 * OnInitializeFailed, ProcessPurchase and OnPurchaseFailed. Buy and BuyProductID start a purchase.
 * ProcessPurchase validates the receipt, credits soft, hard and VIP currency through
 * VirtualCurrencyManager, unlocks cars and cases, and raises purchaseSuccess. The restoration flag
 * stays true until EndRestoration or RestorePack clears it, and while it is true non-consumable
 * purchases grant no currency. One instance survives scene loads, and if initialization fails it
 * is retried when the network comes back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using Facebook.Unity;

using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

/*
 * INAPP PURCHASE - 1. Import Unity IAP - https://docs.unity3d.com/Manual/UnityIAP.html
 * Use Storekit (IAP plugin) to perform purchases
 */

public class ShopManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// The shop item currently being bought or priced. Buy, BuyProductID, GetProductIDPrice,
    /// ProcessPurchase and OnPurchaseFailed all overwrite it, so it only reflects the last of these
    /// calls.
    /// </summary>
    public ShopItemParameters iap;

    /// <summary>
    /// The integer values (soft 0, hard 1, vip 2) index _CurrencyIcons, and Currency maps each
    /// value to a VirtualCurrencyManager currency name.
    /// </summary>
    public enum CurrencyType
    {
        soft,
        hard,
        vip
    } // 0 - soft currency (coins) 1 - hard currenct (diamonds)

    /// <summary>
    /// Raised with the store product ID after ProcessPurchase accepts a receipt, and
    /// StarterPackManager subscribes to it. Unlike purchaseFailed it is a plain delegate field, so
    /// other code can also assign or invoke it directly.
    /// </summary>
    public static Action<string> purchaseSuccess;
    /// <summary>
    /// Raised with the product ID from OnPurchaseFailed.
    /// </summary>
    public static event Action<string> purchaseFailed;

    /// <summary>
    /// Set in Awake to the first ShopManager created.
    /// </summary>
    public static ShopManager instance;
    /// <summary>
    /// Static, so the store connection is shared across instances. IsInitialized needs both this
    /// and the extension provider to be set.
    /// </summary>
    static IStoreController m_StoreController; // The Unity Purchasing system.
    static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    [SerializeField]
    Sprite[] _CurrencyIcons;
    
    public Action succesAction;

    /// <summary>
    /// Starts true so purchases the store replays at startup count as restores and grant no
    /// currency for non-consumables. EndRestoration clears it half a second after the Apple restore
    /// callback.
    /// </summary>
    bool restoration = true;

    /// <summary>
    /// Keeps a single ShopManager: a second copy destroys its own GameObject, and the first one
    /// survives scene loads.
    /// </summary>
    void Awake()
    {
        if (instance != null)
            Destroy(gameObject);
        else
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    // Use this for initialization
    void Start()
    {
        InitShop();
        // StarterPackManager subscribes to this class's purchase events here, so pack purchases
        // are only handled once this Start has run.
        StarterPackManager.Init();
    }

    /// <summary>
    /// Registers each shop item's bundleID and product type and starts asynchronous initialization,
    /// whose result arrives through OnInitialized or OnInitializeFailed. Once initialized it
    /// returns at once, so ChangeNetworkState can call it on every reconnect.
    /// </summary>
    public void InitShop()
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
            return;

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Relies on InGameTSVManager.instance existing and having its shop items loaded when this
        // runs.
        foreach (ShopItemParameters item in InGameTSVManager.instance.GetAllItemsShop())
        {
            builder.AddProduct(item.bundleID, item.consumable);
        }

        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Entry point for shop UI purchases. It checks connectivity, logs the click, flags the item as
    /// a restore if the store already holds a receipt for it, then hands the bundleID to
    /// BuyProductID. Any exception, such as the store controller still being null before
    /// initialization, becomes the failed-purchase popup when a menu exists.
    /// </summary>
    public void Buy(ShopItemParameters purchase)
    {
        if (!Connectivity.IsInternetConnected())
        {
            MenuController.instance.ShowFailedPurchase(LocalizationManager.GetText("no_internet_popup_new"));
            return;
        }

        FB.LogAppEvent("shop_item_clicked");
        
        try
        {
            iap = purchase;
            Product p = m_StoreController.products.WithID(purchase.bundleID);
            // A receipt means the product was bought before. ProcessPurchase checks the restore
            // flag on the item it looks up, and for non-consumables it skips crediting currency
            // when the flag is set.
            if (p != null && p.hasReceipt)
            {
                iap.restore = true;
            }
            BuyProductID(purchase.bundleID);
        }
        catch
        {
            if (MenuController.instance != null)
            {
                MenuController.instance.ShowFailedPurchase(Translations.Get("popupTitle_purchaseFailed"));
                return;
            }
        }

    }

    public decimal GetVip()
    {
        // VIP points are kept as a currency balance, under the name Currency maps vip to.
        return GetMoney(CurrencyType.vip);
    }

    public string GetPrice(string IAPID)
    {
        return GetProductIDPrice(IAPID);
    }

    /// <summary>
    /// Prices by iap_id, while Buy uses bundleID for the store lookup.
    /// </summary>
    public string GetPrice(ShopItemParameters purchase)
    {
        return GetProductIDPrice(purchase.iap_id);
    }

    public decimal GetMoney(CurrencyType type = CurrencyType.soft)
    {
        // Soft currency is the default. The balance is cast to decimal.
        decimal balance = (decimal)VirtualCurrencyManager.GetCurrencyBalance(Currency(type));

        return balance;
    }

    /// <summary>
    /// Returns true exactly when VirtualCurrencyManager.DebitBalance does.
    /// </summary>
    public bool DebitBalance(decimal amount, CurrencyType type = CurrencyType.soft)
    {
        if (VirtualCurrencyManager.DebitBalance(Currency(type), amount))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void CreditBalance(decimal amount, CurrencyType type = CurrencyType.soft)
    {
        VirtualCurrencyManager.CreditBalance(Currency(type), amount);
    }

    /// <summary>
    /// Any value outside the three cases falls back to "Premium", the hard currency. For example,
    /// (CurrencyType)5 returns "Premium".
    /// </summary>
    string Currency(CurrencyType type)
    {
        switch (type)
        {
            case CurrencyType.hard:
                return "Premium";
            case CurrencyType.soft:
                return "Money";
            case CurrencyType.vip:
                return "Vip";
        }
        return "Premium";
    }

    public Sprite CurrencyIcon(CurrencyType type)
    {
        // The serialized icon array must be ordered soft, hard, vip and hold at least three
        // sprites, otherwise asking for the VIP icon throws.
        return _CurrencyIcons[(int)type];
    }

    /// <summary>
    /// Logs the item's offline cost to the Facebook SDK in USD, tagged with iap_id, instead of the
    /// store's localized price.
    /// </summary>
    public void ReportPurchase(ShopItemParameters purchase)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters["id"] = purchase.iap_id;

        FB.LogPurchase(purchase.cost_money_offline, "USD", parameters);
    }

    bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// Used both by Buy and directly by StarterPackManager.TryBuying, so it never sets iap itself
    /// and only clears it when the product is missing or not purchasable. If the store is not
    /// initialized yet, the user sees the failed-purchase popup.
    /// </summary>
    public void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing system's products collection.
            Product product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ...
            if (product != null && product.availableToPurchase)
            {
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
                var parameters = new Dictionary<string, object>();
                parameters["fb_content_id"] = productId;
                // Always 1 here, because this branch requires availableToPurchase.
                parameters["fb_payment_info_available"] = product.availableToPurchase ? 1 : 0;
                parameters["fb_currency"] = product.metadata.isoCurrencyCode;

                // Logs the checkout with the store's localized price cast to float before the
                // purchase dialog opens.
                FB.LogAppEvent("fb_mobile_initiated_checkout", (float)product.metadata.localizedPrice, parameters);

                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                iap = null;
                if (MenuController.instance != null)
                {
                    MenuController.instance.ShowFailedPurchase(Translations.Get("popupTitle_purchaseFailed"));
                }
            }
        }
        else
        {
            // Otherwise ...
            if (MenuController.instance != null)
            {
                MenuController.instance.ShowFailedPurchase(Translations.Get("popupTitle_purchaseFailed"));
            }
        }
    }

    /// <summary>
    /// Returns the store's localized price string when the store is initialized, the device is
    /// online and the store knows the product. Otherwise it builds a fallback from the item's
    /// offline cost, e.g. a cost of 4.99 yields "USD 4.99". The fallback overwrites iap and needs
    /// InGameTSVManager to know the ID.
    /// </summary>
    public string GetProductIDPrice(string productId)
    {
        if (IsInitialized() && Connectivity.IsInternetConnected())
        {
            // If the look up found a product for this device's store ...
            Product product = m_StoreController.products.WithID(productId);

            if (product != null)
            {
                return product.metadata.localizedPriceString;
            }
            else
            {
                iap = InGameTSVManager.instance.GetItemBundle(productId);
                return "USD " + iap.cost_money_offline.ToString(); // fake price
            }
        }
        else
        {
            iap = InGameTSVManager.instance.GetItemBundle(productId);
            return "USD " + iap.cost_money_offline.ToString(); // fake price
        }
    }

    /// <summary>
    /// After the references are stored, IsInitialized turns true. The Apple extension is then asked
    /// to restore transactions, and restored purchases come back through ProcessPurchase while
    /// restoration is still true. RestoreOldPacks reapplies starter packs and health upgrades from
    /// receipts. The network listener added by OnInitializeFailed is removed, since no retry is
    /// needed any more.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;

        extensions.GetExtension<IAppleExtensions>().RestoreTransactions((bool result) => { 
            Invoke("EndRestoration", 0.5f);
        });

        StartCoroutine("RestoreOldPacks");

        MIVEFEN.Connectivity.Internal.ConnectivityBase.onNetworkStateChangeEvent -= ChangeNetworkState;
    }

    /// <summary>
    /// Ends the restore phase. From then on, a non-consumable purchase without the restore flag
    /// credits its currency in ProcessPurchase.
    /// </summary>
    public void EndRestoration()
    {
        restoration = false;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        MIVEFEN.Connectivity.Internal.ConnectivityBase.onNetworkStateChangeEvent += ChangeNetworkState;
    }

    void ChangeNetworkState(bool state)
    {
        // Only a change to connected triggers InitShop.
        if (state)
        {
            InitShop();
        }
    }

    /// <summary>
    /// Unity IAP calls this for each completed purchase, including ones replayed at startup. A
    /// receipt that fails CrossPlatformValidator shows the failure popup and grants nothing. A
    /// valid one looks up the shop item, grants its currency, car and case as below, saves
    /// PlayerPrefs, refreshes the menu money, logs to Facebook and raises purchaseSuccess. If no
    /// shop item matches the ID, the grants are skipped but the saving, logging and event still
    /// happen.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        bool validPurchase = true; // Presume valid for platforms with no R.V.

        // Prepare the validator with the secrets we prepared in the Editor
        var validator = new CrossPlatformValidator(
            GooglePlayTangle.Data(), AppleTangle.Data(),
            Application.identifier
            );

        // On Google Play, result has a single product ID.
        // On Apple stores, receipts contain multiple products.
        try
        {
            IPurchaseReceipt[] result = validator.Validate(args.purchasedProduct.receipt);
        }
        catch (IAPSecurityException)
        {
            validPurchase = false;

            if (MenuController.instance != null)
            {
                MenuController.instance.ShowFailedPurchase(Translations.Get("popupTitle_purchaseFailed"));
            }
        }

        if (validPurchase)
        {
            // Looks up the item by the store product ID, replacing whatever Buy stored in iap.
            iap = InGameTSVManager.instance.GetItemBundle(args.purchasedProduct.definition.id);
            if (iap != null)
            {
                // Consumables always grant currency, while non-consumables grant it only after the
                // restore phase and only without the restore flag. Example: a non-consumable
                // replayed at startup while restoration is true grants nothing here, yet still
                // unlocks its car below.
                if ((!iap.restore && restoration == false) || iap.consumable == ProductType.Consumable)
                {
                    AnalyticsManager.buy(iap);
                    CreditBalance((decimal)iap.GetSoft(), CurrencyType.soft);
                    CreditBalance((decimal)iap.GetHard(), CurrencyType.hard);
                    // The VIP level is read before and after crediting the points so analytics
                    // gets the change, e.g. points that lift level 2 to 3 report (2, 3).
                    int vipBefore = InGameTSVManager.instance.GetVipModeLevelCap().id_vip;
                    CreditBalance((decimal)iap.vip_points_amount, CurrencyType.vip);
                    int vipAfter = InGameTSVManager.instance.GetVipModeLevelCap().id_vip;
                    AnalyticsManager.vip(vipBefore, vipAfter);
                }

                ShopControllerNew.NewPurchase();

                // car_model_id is 1-based, with 0 meaning no car, so 3 becomes carIndex 2. Cars
                // unlock even during restoration, so restored purchases bring their cars back.
                if (iap.car_model_id > 0)
                {
                    int carIndex = iap.car_model_id - 1;

                    CarsData.carsInfo[carIndex].available = true;
                    CarsData.carsInfo[carIndex].Save();

                    if (Global.TutorialProgress >= 3 && MenuController.instance != null) // we've completed tutor, the menu is up
                    {
                        MenuController.instance.paneVipMode.SetActive(false);
                        MenuController.instance.paneGarage.SetActive(true);
                        MenuController.instance.paneStageSelect.SetActive(false);
                        MenuController.instance.paneStageMenu.GetComponent<StageMenu>().Hide();

                        MenuController.instance.OpenGarage();

                        MenuController.instance.garageController.SelectCar(carIndex);

                        MenuController.instance.buttonShop.SetActive(true);
                    }
                    else if(restoration == false && Global.TutorialProgress < 3)
                    {
                        // Before the tutorial is done, only a purchase made after the restore
                        // phase stores the car index under "car". Restores leave the current
                        // choice alone.
                        PlayerPrefs.SetInt("car", carIndex);
                    }
                }

                // Uses the same grant condition as the currency above, and a case opens only if
                // the purchased product carries a receipt.
                if ((!iap.restore && restoration == false) || iap.consumable == ProductType.Consumable)
                {
                    if (iap.case_id > 0 && args.purchasedProduct.hasReceipt == true)
                    {
                        int caseIndex = iap.case_id - 1;

                        if (MenuController.instance != null)
                            MenuController.instance.caseWindows.TryShowCaseWindows(caseIndex);
                        else
                            CaseManager.availableCaseID = caseIndex; // the menu opens it when it starts
                        AnalyticsManager.case_premium();
                    }
                }

                iap.Buy();
            }

            // Runs whether or not a shop item matched, and persists the car and case writes above.
            PlayerPrefs.Save();

            if (MenuController.instance != null)
            {
                MenuController.instance.UpdateMoney();
            }

            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters["id"] = args.purchasedProduct.definition.id;

            // Unlike ReportPurchase, this logs the store's localized price and currency code.
            FB.LogPurchase((float)args.purchasedProduct.metadata.localizedPrice,
                args.purchasedProduct.metadata.isoCurrencyCode, parameters);

            if (purchaseSuccess != null)
            {
                purchaseSuccess(args.purchasedProduct.definition.id);
            }
        }

        // Complete tells Unity IAP the transaction is finished even when validation failed, so the
        // store does not deliver it to ProcessPurchase again.
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Clears iap, shows the failure popup, raises purchaseFailed with the product ID and logs a
    /// cancellation event, whatever the failure reason.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        iap = null;

        if (MenuController.instance != null)
        {
            MenuController.instance.ShowFailedPurchase(Translations.Get("popupTitle_purchaseFailed"));
        }

        if (purchaseFailed != null)
        {
            purchaseFailed(product.definition.id);
        }

        var parameters = new Dictionary<string, object>();
        parameters["fb_content_id"] = product.definition.id;
        parameters["fb_payment_info_available"] = product.availableToPurchase ? 1 : 0;
        parameters["fb_currency"] = product.metadata.isoCurrencyCode;
        
        FB.LogAppEvent("Purchese Canceled", (float)product.metadata.localizedPrice, parameters);
    }

    /// <summary>
    /// Waits for car data and the store, then restores from receipts in three passes: cars of
    /// consumable shop items, starter packs 1 to 8, and health upgrades. At the end it clears
    /// restoration.
    /// </summary>
    IEnumerator RestorePack()
    {
        // Yielding null waits one frame per check, so this polls every frame until CarsData has
        // loaded.
        while (!CarsData.IsInitialized)
        {
            yield return null;
        }

        while (!IsInitialized())
        {
            yield return null;
        }

        foreach (var item in InGameTSVManager.instance.GetAllItemsShop().Where(x => x.consumable == ProductType.Consumable))
        {
            Product p = m_StoreController.products.WithID(item.bundleID);
            if (p != null && p.hasReceipt)
            {
                // Expects each such item to have a car_model_id of at least 1, since it becomes a
                // 0-based index.
                int carIndex = item.car_model_id - 1;

                CarsData.carsInfo[carIndex].available = true;
                CarsData.carsInfo[carIndex].Save();
            }
        }

        // Pack numbers 1 to 8 map to product IDs ending in pack1 to pack8, and to GetAvailablePack
        // indices 0 to 7.
        for (int i = 1; i < 9; i++)
        {
            string IAPID = string.Format("com.syrivex.and.best_moto_race.iap.pack{0}", i);
            Product p = m_StoreController.products.WithID(IAPID);

            if (p != null && p.hasReceipt)
            {
                // The pack list is awaited only when a pack receipt exists.
                while (!InGameTSVManager.instance.IsPackListReady)
                {
                    yield return null;
                }

                InGameTSVManager.StarterPack sp = InGameTSVManager.instance.GetAvailablePack(i-1);

                // Rebuilds the car from the pack values rather than adding to it, e.g. ExtraLife 2
                // and NearMissBonus 0.25 give totalLives 3 and nearMissBonus 1.25. Replaying the
                // restore therefore yields the same state.
                CarInfo cf = CarsData.carsInfo[sp.CarOrder];
                cf.available = true;
                cf.totalLives = sp.ExtraLife + 1;
                cf.nearMissBonus = 1f + sp.NearMissBonus;
                cf.speedingBonus = 1f + sp.SpeedingBonus;
                cf.wrongWayBonus = 1f + sp.WrongWayBonus;
                cf.Save();
                
                if(sp.NoAds > 0)
                        PlayerPrefs.SetInt("noAds", 1);
                
                if(sp.DoubleCash > 0)
                    PlayerPrefs.SetInt("doubleMoney", 1);

                // Marks a pack that carried both perks, and StarterPackManager.PackBought reads
                // this to leave the separate flags untouched.
                if (sp.NoAds > 0 && sp.DoubleCash > 0)
                    PlayerPrefs.SetInt("doubleMoneyNoAds", 1);
            }
        }

		// Health product IDs combine a 1-based car number j with a level from 1 to 3. Levels are
		// checked in ascending order, so the highest level with a receipt wins, e.g. receipts for
		// levels 1 and 2 leave lives 2 and totalLives 3.
		for (int j = 1; j < CarsData.carsInfo.Length; j++)
        {
            for(int lifeNum = 1; lifeNum < 4; lifeNum++)
            {
                string IAPID = string.Format("com.syrivex.and.best_moto_race.iap.health_{0}_{1}", j, lifeNum);
                Product p = m_StoreController.products.WithID(IAPID);

                if (p != null && p.hasReceipt)
                {
                    CarInfo cf = CarsData.carsInfo[j-1];
                    cf.lives = lifeNum;
                    cf.totalLives = cf.lives + 1;
                    cf.Save(); 
                }
            }
        }

        // Ends the restore phase, like EndRestoration.
        restoration = false;
    }

        /// <summary>
        /// Started from OnInitialized. It runs the same wait-then-restore steps as RestorePack for
        /// starter packs and health upgrades, but skips the consumable car pass and leaves clearing
        /// restoration to EndRestoration.
        /// </summary>
        IEnumerator RestoreOldPacks()
    {
        while (!CarsData.IsInitialized)
        {
            yield return null;
        }

        while (!IsInitialized())
        {
            yield return null;
        }

        for (int i = 1; i < 9; i++)
        {
            string IAPID = string.Format("com.syrivex.and.best_moto_race.iap.pack{0}", i);
            Product p = m_StoreController.products.WithID(IAPID);

            if (p != null && p.hasReceipt)
            {
                while (!InGameTSVManager.instance.IsPackListReady)
                {
                    yield return null;
                }

                InGameTSVManager.StarterPack sp = InGameTSVManager.instance.GetAvailablePack(i-1);

                CarInfo cf = CarsData.carsInfo[sp.CarOrder];
                cf.available = true;
                cf.totalLives = sp.ExtraLife + 1;
                cf.nearMissBonus = 1f + sp.NearMissBonus;
                cf.speedingBonus = 1f + sp.SpeedingBonus;
                cf.wrongWayBonus = 1f + sp.WrongWayBonus;
                cf.Save();
                
                if(sp.NoAds > 0)
                        PlayerPrefs.SetInt("noAds", 1);
                
                if(sp.DoubleCash > 0)
                    PlayerPrefs.SetInt("doubleMoney", 1);

                if (sp.NoAds > 0 && sp.DoubleCash > 0)
                    PlayerPrefs.SetInt("doubleMoneyNoAds", 1);
            }
        }

		for (int j = 1; j < CarsData.carsInfo.Length; j++)
        {
            for(int lifeNum = 1; lifeNum < 4; lifeNum++)
            {
                string IAPID = string.Format("com.syrivex.and.best_moto_race.iap.health_{0}_{1}", j, lifeNum);
                Product p = m_StoreController.products.WithID(IAPID);

                if (p != null && p.hasReceipt)
                {
                    CarInfo cf = CarsData.carsInfo[j-1];
                    cf.lives = lifeNum;
                    cf.totalLives = cf.lives + 1;
                    cf.Save(); 
                }
            }
        }
    }

}
