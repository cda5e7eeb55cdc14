using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// The economy's jobs (issue 6) played through the player's scenes: garage, wallet, shop, cases, packs, VIP and the free bike.
public class EconomyJobsTests : PlayerTest
{
    const string Soft = "com.outlinegames.unibill.currencies.Money.balance";
    const string Hard = "com.outlinegames.unibill.currencies.Premium.balance";
    const string Vip = "com.outlinegames.unibill.currencies.Vip.balance";
    const string Pack1 = "com.syrivex.and.best_moto_race.iap.pack1";

    // A returning player with these balances, in the main menu.
    void MenuWith(int soft = 0, int hard = 0, int vip = 0)
    {
        // Balances are stored before launch so the menu opens with them already in place.
        Returning();
        PlayerPrefs.SetInt(Soft, soft);
        PlayerPrefs.SetInt(Hard, hard);
        PlayerPrefs.SetInt(Vip, vip);
        LaunchToMenu();
        // Gives the menu a second to finish opening before the first action.
        Do("wait 1");
    }

    // A player of an earlier session who has claimed the starter gift.
    void Returning()
    {
        PlayedBefore();
        // Setting the gift flag keeps the starter gift from adding to the balances each test sets.
        PlayerPrefs.SetInt("ClaimedStarterGift", 1);
    }

    void Garage()
    {
        Do("press MenuController.OpenGarage");
        Do("wait 1");
    }

    // The level dots an upgrade button shows.
    static int UpgradeDots(string button)
    {
        // childCount counts every dot, lit or not, so this gives the number of levels a button has
        // rather than the level reached; it reads 5 both before the first upgrade and at the
        // maximum.
        return StandIn.FindActive("MenuController/Garage/Upgrades/" + button + "/Levels").transform.childCount;
    }

    public override void Dispose()
    {
        // Approve is set through the type, so it outlives a test; clearing it here keeps one
        // test's approving store from paying for the next test's purchases.
        StandInStore.Approve = false;
        base.Dispose();
    }

    // 1. Browse: each bike shows its name, power and price, or the owned bar; the choice is saved in "car".
    [Fact]
    public void Browse_ShowsEachBikeAndSavesTheChoice()
    {
        MenuWith();
        Garage();
        string screen = Screen();
        Assert.Contains("Garage/carDisplayName: Scout 125  POWER 100  (100-180)", screen);
        Assert.Contains("Garage/PurchaseBar/Upgrade/Big: UPGRADE", screen);
        Assert.DoesNotContain("carPrice", screen);

        Do("press GarageController.NextCar");
        screen = Screen();
        Assert.Contains("Garage/carDisplayName: Falcon 250  POWER 160", screen);
        Assert.Contains("Garage/Locked/BuySoft/carPrice: 3000", screen);
        Assert.Contains("Garage/Locked/BuyHard/carPricePremium: 30", screen);
        Assert.False(Shown("MenuController/Garage/PurchaseBar"));
        // The choice is saved as soon as a bike is browsed, even one the player does not own.
        Assert.Equal(1, PlayerPrefs.GetInt("car", 0));

        // Going back twice from bike 1 reaches bike 0 and then wraps round to the last bike, index
        // 3.
        Do("press GarageController.PreviousCar");
        Do("press GarageController.PreviousCar");
        Assert.Contains("Garage/carDisplayName: Titan 1000", Screen());
        Assert.Equal(3, PlayerPrefs.GetInt("car", 0));
        NoErrors();
    }

    // 2. Buy a bike: buy_order stops a bike whose predecessor is locked; the confirm popup, the debit (soft, then hard), and the
    // bikes are still owned after a restart.
    [Fact]
    public void BuyBike_ConfirmDebitAndOwnedAfterARestart()
    {
        MenuWith(soft: 5000, hard: 100);
        Garage();
        // Two steps forward reach bike 2 while bike 1 is still locked, so the purchase must be
        // refused by order before any price is checked.
        Do("press GarageController.NextCar");
        Do("press GarageController.NextCar");
        Do("tap MenuController/Garage/Locked/BuyHard");
        Assert.Contains("PopupOneButton/Text: You have to unlock previous bikes first", Screen());
        Do("press MenuController.OneButtonPopup");

        Do("press GarageController.PreviousCar");
        Do("tap MenuController/Garage/Locked/BuySoft");
        string screen = Screen();
        Assert.Contains("PopupBuy/Title: Buy this bike?", screen);
        Assert.Contains("PopupBuy/Price: 3,000", screen);
        Do("tap MenuController/PopupBuy/Confirm");
        // 5,000 - 3,000; the purchase's XP raises the level, whose window credits the normal reward (200) as it opens
        Assert.Contains("CurrencyPanel/_SoftText: 2,200", Screen());
        Assert.True(Shown("MenuController/Garage/PurchaseBar"));

        Do("press GarageController.NextCar");
        Do("tap MenuController/Garage/Locked/BuyHard");
        Do("tap MenuController/PopupBuy/Confirm");
        Assert.Contains("CurrencyPanel/_HardText: 20", Screen());

        Relaunch();
        WaitUntil(() => MenuController.instance != null && CarsData.IsInitialized);
        Assert.True(CarsData.carsInfo[1].available);
        Assert.True(CarsData.carsInfo[2].available);
        Assert.False(CarsData.carsInfo[3].available);
        // The saved choice is the last bike browsed before the restart.
        Assert.Equal(2, PlayerPrefs.GetInt("car", 0));
        NoErrors();
    }

    // Error path: a debit with too little money shows the buy-money popup with the two cheapest offers that cover the deficit,
    // and nothing is debited or bought.
    [Fact]
    public void TooLittleMoney_ShowsTheBuyMoneyPopupAndDebitsNothing()
    {
        MenuWith(soft: 1000);
        Garage();
        Do("press GarageController.NextCar");
        Do("tap MenuController/Garage/Locked/BuySoft");

        string screen = Screen();
        Assert.False(Shown("MenuController/PopupBuy"));
        // The deficit is the 3,000 price minus the 1,000 held.
        Assert.Contains("PopupBuyMoney/Text: You need 2,000", screen);
        Assert.Contains("PopupBuyMoney/Offer1/Title: PILE OF COINS", screen);
        Assert.Contains("PopupBuyMoney/Offer2/Title: BAG OF COINS", screen);
        Assert.Equal(1000, PlayerPrefs.GetInt(Soft, 0));
        Assert.False(CarsData.carsInfo[1].available);

        Do("tap MenuController/PopupBuyMoney/Back");
        Assert.False(Shown("MenuController/PopupBuyMoney"));
        NoErrors();
    }

    // 3. Upgrades: price and level shown, debit, level saved, locked at the maximum; nitro is not on the first bike; an extra
    // life costs gems.
    [Fact]
    public void Upgrades_DebitSaveTheLevelAndLockAtTheMaximum()
    {
        MenuWith(soft: 50000, hard: 50);
        Garage();
        Assert.Contains("buttonSpeedUpgrade/priceText: 500", Screen());
        Assert.Contains("buttonNitroUpgrade/Inaccessible: NO NITRO", Screen());
        Assert.Equal(5, UpgradeDots("buttonSpeedUpgrade"));

        Do("tap MenuController/Garage/Upgrades/buttonSpeedUpgrade");
        Assert.Contains("PopupBuy/Title: Upgrade speed?", Screen());
        Do("tap MenuController/PopupBuy/Confirm");
        // 50,000 - 500 for the first speed level.
        Assert.Equal(49500, PlayerPrefs.GetInt(Soft, 0));
        Assert.Equal(1, CarInfo.Load(CarsData.instance.cars[0]).speed);
        Assert.DoesNotContain("buttonSpeedUpgrade/priceText: 500", Screen());

        // the last level: bought up to level 4 earlier
        CarsData.carsInfo[0].speed = 4;
        CarsData.carsInfo[0].Save();
        Do("tap MenuController/Garage/Upgrades/buttonSpeedUpgrade");
        Do("tap MenuController/PopupBuy/Confirm");
        Assert.Equal(5, CarInfo.Load(CarsData.instance.cars[0]).speed);
        Assert.Equal(5, UpgradeDots("buttonSpeedUpgrade"));
        Assert.True(Shown("MenuController/Garage/Upgrades/buttonSpeedUpgrade/Max"));
        // At the maximum the button must not open a buy popup at all.
        Do("tap MenuController/Garage/Upgrades/buttonSpeedUpgrade");
        Assert.False(Shown("MenuController/PopupBuy"));

        Do("tap MenuController/Garage/Upgrades/buttonBrakingUpgrade");
        Do("tap MenuController/PopupBuy/Confirm");
        Assert.Equal(1, CarInfo.Load(CarsData.instance.cars[0]).brake);

        int lives = CarsData.carsInfo[0].lives;
        Do("tap MenuController/Garage/Upgrades/ExtraLife");
        Assert.Contains("PopupBuy/Title: Buy an extra life?", Screen());
        Do("tap MenuController/PopupBuy/Confirm");
        Assert.Equal(lives + 1, CarInfo.Load(CarsData.instance.cars[0]).lives);
        Assert.True(PlayerPrefs.GetInt(Hard, 0) < 50);
        NoErrors();
    }

    // 4. Paint: the first tap previews a colour, the second asks to buy it; the bought colour stays on the bike and is selected.
    // Decals: the next decal is previewed on the bike with its price, bought with the buy button, and stays with a chosen colour.
    [Fact]
    public void Paint_PreviewBuyAndTheColourStays()
    {
        MenuWith(soft: 1000);
        Garage();
        Do("tap MenuController/Garage/PurchaseBar/Paint");
        Assert.Contains("Garage/Colors/Color1/priceText: 200", Screen());
        GarageCar bike = Object.FindObjectOfType<GarageCar>();

        // The first tap on an unbought colour only previews it and must not ask to buy.
        Do("tap MenuController/Garage/Colors/Color1");
        Assert.Equal(Color.red, bike.renderer.material.GetColor("_Color"));
        Assert.False(Shown("MenuController/PopupBuy"));

        Do("tap MenuController/Garage/Colors/Color1");
        Assert.Contains("PopupBuy/Title: Buy this colour?", Screen());
        Do("tap MenuController/PopupBuy/Confirm");

        // 1,000 - 200 for the colour; the decal below takes another 300, leaving 500.
        Assert.Equal(800, PlayerPrefs.GetInt(Soft, 0));
        Assert.Equal(Color.red, bike.renderer.material.GetColor("_Color"));
        CarInfo saved = CarInfo.Load(CarsData.instance.cars[0]);
        Assert.True(saved.colors[1]);
        Assert.Equal(1, saved.color);
        Assert.False(Shown("MenuController/Garage/Colors/Color1/priceText"));

        Do("tap MenuController/Garage/PurchaseBar/Decals");
        Do("tap MenuController/Garage/DecalsPanel/NextDecal");
        Assert.Contains("DecalsPanel/DecalLock/decalPrice: 300", Screen());
        Assert.NotNull(bike.renderer.material.GetTexture("_Decal"));
        Do("tap MenuController/Garage/BuyPaint");
        Assert.Contains("PopupBuy/Title: Buy this decal?", Screen());
        Do("tap MenuController/PopupBuy/Confirm");
        // The decal colour is changed after the decal is bought, so the saved colour must survive
        // it.
        Do("tap MenuController/Garage/DecalsPanel/NextDecalColor");
        Assert.Equal(500, PlayerPrefs.GetInt(Soft, 0));
        Assert.False(Shown("MenuController/Garage/DecalsPanel/DecalLock"));
        Assert.NotNull(bike.renderer.material.GetTexture("_Decal"));
        saved = CarInfo.Load(CarsData.instance.cars[0]);
        Assert.True(saved.decals[1]);
        Assert.Equal(1, saved.decal);
        Assert.Equal(1, saved.decalColor);
        Assert.Equal(1, saved.color);
        NoErrors();
    }

    // 5. Shop: each tab lists its offers, each card under its own path; a card's Buy asks the store for its own product (unpaid
    // here); a real-money item bought through an approving store is credited with its VIP points.
    [Fact]
    public void Shop_TabsListOffersAndAnApprovedPurchaseIsCredited()
    {
        MenuWith();
        // The log is captured before the shop opens so that the events sent by each Buy are
        // recorded.
        var log = CaptureLog();
        Do("press MenuController.OpenShop");
        Assert.Same(Object.FindObjectOfType<ShopControllerNew>(), ShopControllerNew.instance);
        string screen = Screen();
        Assert.Contains("Container/standardPattern(Clone)#1/Title: PILE OF COINS", screen);
        Assert.Contains("Container/standardPattern(Clone)#1/Buy/priceText: USD 0.99", screen);
        Assert.Contains("Container/standardPattern(Clone)#2/Title: BAG OF COINS", screen);
        Assert.Contains("Container/standardPattern(Clone)#2/Buy/priceText: USD 4.99", screen);
        Do("tap MenuController/Shop/Container/standardPattern(Clone)#2/Buy");
        Do("wait 1");
        Assert.Contains(log, l => l.Contains("fb_content_id=soft_2"));
        // The second card must ask for its own product, so the first card's id must not appear.
        Assert.DoesNotContain(log, l => l.Contains("fb_content_id=soft_1"));
        Assert.Contains("PopupOneButton/Text: Purchase failed", Screen());
        Do("tap MenuController/PopupOneButton/OK");
        Do("press MenuController.OpenShop");
        Do("tap MenuController/Shop/TabGems");
        Assert.Contains("Container/standardPattern(Clone)#2/Title: CHEST OF GEMS", Screen());
        Do("tap MenuController/Shop/TabCases");
        Assert.Contains("Container/casePremiumPattern(Clone)/Title: PREMIUM CASE", Screen());
        Assert.Contains("Container/casePattern(Clone)/Title: FREE CASE", Screen());

        StandInStore.Approve = true;
        Do("tap MenuController/Shop/TabGems");
        Do("tap MenuController/Shop/Container/standardPattern(Clone)#1/Buy");
        Do("wait 1");
        // The first gem offer credits 50 gems and 10 VIP points, and both are saved.
        Assert.Equal(50, PlayerPrefs.GetInt(Hard, 0));
        Assert.Equal(10, PlayerPrefs.GetInt(Vip, 0));
        Assert.Contains("CurrencyPanel/_HardText: 50", Screen());
        Assert.False(Shown("MenuController/PopupOneButton"));
        NoErrors();
    }

    // Error path: the store answers unpaid; the failed-purchase popup shows and nothing is credited.
    [Fact]
    public void UnpaidPurchase_ShowsPurchaseFailedAndCreditsNothing()
    {
        MenuWith();
        Do("press MenuController.OpenShop");
        Do("tap MenuController/Shop/Container/standardPattern(Clone)/Buy");
        Do("wait 1");
        Assert.Contains("PopupOneButton/Text: Purchase failed", Screen());
        Assert.Equal(0, PlayerPrefs.GetInt(Soft, 0));
        Assert.Equal(0, PlayerPrefs.GetInt(Vip, 0));
        // A refused purchase must not be counted.
        Assert.Equal(0, PlayerPrefs.GetInt("_prefsDataCountBuy", 0));
        NoErrors();
    }

    // Error path: a product the store does not sell fails and credits nothing, even with an approving store.
    [Fact]
    public void UnknownProduct_FailsAndCreditsNothing()
    {
        MenuWith();
        StandInStore.Approve = true;
        ShopManager.instance.BuyProductID("com.syrivex.and.best_moto_race.iap.pack9");
        Do("wait 1");
        Assert.Contains("PopupOneButton/Text: Purchase failed", Screen());
        Assert.Equal(0, PlayerPrefs.GetInt(Soft, 0));
        // Even an approving store cannot credit a product it does not sell, so bike 2 stays
        // locked.
        Assert.False(CarsData.carsInfo[2].available);
        NoErrors();
    }

    // 6. Cases: the free case once the VIP level allows it, its window grants the prize; then its timer runs and the case costs gems.
    [Fact]
    public void Cases_FreeCaseThenACaseBoughtWithGems()
    {
        // The 300 VIP points make the free case available, and the 25 gems cover the 20-gem case
        // bought later.
        MenuWith(hard: 25, vip: 300);
        Do("press MenuController.OpenShop");
        Do("tap MenuController/Shop/TabCases");
        Assert.Contains("casePattern(Clone)/Buy/priceText: FREE", Screen());
        // a long press does nothing, and the button springs back
        Transform buy = StandIn.FindActive("MenuController/Shop/Container/casePattern(Clone)/Buy").transform;
        Vector3 scale = buy.localScale;
        // A press is held and released with no tap in between; the case window must stay shut and
        // the button must return to its first scale.
        Do("hold MenuController/Shop/Container/casePattern(Clone)/Buy");
        Do("wait 1");
        Do("release MenuController/Shop/Container/casePattern(Clone)/Buy");
        Do("wait 1");
        Assert.False(Shown("MenuController/CaseWindows"));
        Assert.Equal(scale, buy.localScale);

        Do("tap MenuController/Shop/Container/casePattern(Clone)/Buy");
        Assert.True(Shown("MenuController/CaseWindows/NormalCase"));
        Assert.Contains("CaseWindows/Prize0: ", Screen());
        int soft = PlayerPrefs.GetInt(Soft, 0), hard = PlayerPrefs.GetInt(Hard, 0);
        Do("tap MenuController/CaseWindows/Claim");
        Assert.False(Shown("MenuController/CaseWindows"));
        // A case prize is either money or a bike, so the claim has to raise the coin and gem total
        // or unlock bike 1.
        Assert.True(PlayerPrefs.GetInt(Soft, 0) + PlayerPrefs.GetInt(Hard, 0) > soft + hard || CarsData.carsInfo[1].available);

        Do("tap MenuController/Shop/TabCases");
        // Once the free case is used its timer runs, and the same card then costs 20 gems.
        Assert.Contains("casePattern(Clone)/Buy/ammout: 20", Screen());
        int gems = PlayerPrefs.GetInt(Hard, 0);
        Do("tap MenuController/Shop/Container/casePattern(Clone)/Buy");
        Assert.Equal(gems - 20, PlayerPrefs.GetInt(Hard, 0));
        Assert.True(Shown("MenuController/CaseWindows"));
        Do("tap MenuController/CaseWindows/Claim");
        NoErrors();
    }

    // 7. The IAP entry offer shows the starter pack over the menu start; bought through the store it unlocks the pack's bike,
    // credits its coins and gems, opens its case and closes. An offered pack of three things has no window here: the menu starts.
    [Fact]
    public void Packs_EntryOfferAndStarterPackAreBoughtThroughTheStore()
    {
        string from = StandIn.ResourcesFolder;
        // Every resource file is copied with the pack2 row rewritten before launch, so the game
        // loads that changed row; the relaunch below then offers pack2 and expects no offer
        // window.
        UseResources(Directory.GetFiles(from, "*", SearchOption.AllDirectories).Select(f => (Path.GetRelativePath(from, f),
            File.ReadAllText(f).Replace("7\tpack2\t2\t20000\t2\t200\t2\t200\t", "7\tpack2\t2\t20000\t0\t0\t2\t0\t"))).ToArray());
        Returning();
        // These prefs meet the entry offer's rules for a third session, with Pack1 as the offered
        // product.
        PlayerPrefs.SetInt("sessionsCount", 2);
        PlayerPrefs.SetInt("racesPlayed", 3);
        PlayerPrefs.SetInt("storyProgress", 2);
        PlayerPrefs.SetInt("iap_entry_s3", 1);
        PlayerPrefs.SetInt("iap_entry_all_session_s3", 1);
        PlayerPrefs.SetString("iap_entry_sku_s3", Pack1);
        PlayerPrefs.SetInt("KIllSwitchFirstSesion", 0);
        // This test uses Launch, not LaunchToMenu, because the offer has to appear over the menu
        // as it starts.
        Launch();
        WaitUntil(() => Shown("AIPEntry/Offer"));
        Do("wait 1");
        string screen = Screen();
        Assert.Contains("AIPEntry/Offer/Title: STARTER PACK", screen);
        Assert.Contains("AIPEntry/Offer/Buy/priceText: USD 4.99", screen);
        Assert.Contains("AIPEntry/Offer/OldPrice/Text: 9.99 USD", screen);

        StandInStore.Approve = true;
        Do("tap AIPEntry/Offer/Buy");
        Do("wait 1");
        // the pack's case opens; the offer closes once its prizes are claimed
        Assert.True(Shown("MenuController/CaseWindows"));
        Do("tap MenuController/CaseWindows/Claim");
        Do("wait 1");
        Assert.False(Shown("AIPEntry/Offer"));
        Assert.True(CarsData.carsInfo[1].available);
        // These are floors, because the pack's case can add more coins and gems on top of the
        // pack.
        Assert.True(PlayerPrefs.GetInt(Soft, 0) >= 10000);
        Assert.True(PlayerPrefs.GetInt(Hard, 0) >= 100);

        PlayerPrefs.SetString("iap_entry_sku_s3", "com.syrivex.and.best_moto_race.iap.pack2");
        Relaunch();
        // With the pack2 row changed, the menu must start on its own and stay usable with no offer
        // in front of it.
        WaitUntil(() => Shown("MenuController/UpperBar"));
        Assert.False(Shown("AIPEntry/Offer"));
        Do("press MenuController.OpenShop");
        Assert.True(Shown("MenuController/Shop"));
        NoErrors();
    }

    // 7b. The starter pack on the stage map: shown by its rules (sessions, races, stage, its bike not owned), bought through the store.
    [Fact]
    public void StarterPack_ShownByItsRulesAndBought()
    {
        Returning();
        // Sessions, races and stage are set to meet the starter pack's rules; bike 1 is left
        // unowned, because owning the pack's bike would hide the offer.
        PlayerPrefs.SetInt("sessionsCount", 2);
        PlayerPrefs.SetInt("racesPlayed", 3);
        PlayerPrefs.SetInt("storyProgress", 2);
        LaunchToMenu();
        Do("press MenuController.OpenGarage");
        Do("wait 1");
        Do("press MenuController.OpenStageSelect");
        Do("wait 1");
        string screen = Screen();
        Assert.Contains("StarterPack/Offer/Coins: 5000", screen);
        Assert.Contains("StarterPack/Offer/Price: USD 4.99", screen);
        // the offer's button over the menu opens the shop
        Do("press MenuController.OpenSpecialOffer");
        Assert.True(Shown("MenuController/Shop"));
        // Escape closes the shop, so the garage and stage map are reopened to reach the offer
        // again.
        Do("key Escape");
        Do("press MenuController.OpenGarage");
        Do("press MenuController.OpenStageSelect");

        StandInStore.Approve = true;
        Do("tap MenuController/StageSelect/StarterPack/Offer/Buy");
        Do("wait 1");
        Assert.True(CarsData.carsInfo[1].available);
        // The shown pack id is saved along with the purchase.
        Assert.Equal(2, PlayerPrefs.GetInt("shownPackId", 0));
        Assert.True(PlayerPrefs.GetInt(Soft, 0) >= 5000);
        NoErrors();
    }

    // 8. VIP: the VIP tab shows the points and each level's perks; the VIP race window sets up a race and shows its reward.
    [Fact]
    public void Vip_TabShowsPerksAndTheVipRaceWindowShowsItsReward()
    {
        MenuWith(vip: 300);
        Do("press MenuController.OpenShop");
        Do("tap MenuController/Shop/TabVip");
        string screen = Screen();
        Assert.Contains("vipModePattern(Clone)/Points: 300 VIP POINTS", screen);
        Assert.Contains("vipModePattern(Clone)/Level2/extraRace/percent: +10%", screen);
        // 600 points are needed for level 3, against the 300 held here.
        Assert.Contains("vipModePattern(Clone)/Progress3/amount: 600", screen);
        Do("key Escape");

        Garage();
        Do("press MenuController.OpenStageSelect");
        Do("wait 1");
        Do("press StageController.SelectStage");
        Do("press StageMenu.SelectVipMode");
        Do("press StageMenu.PlayStage");
        Do("wait 1");
        // The screen is kept from before the options change, to prove the reward text is redrawn
        // when an option changes.
        string before = Screen();
        Assert.Contains("VipModeWindows/rewardAmount: ", before);
        Do("tap MenuController/VipMode/VipModeWindows/Length/Option2");
        Do("tap MenuController/VipMode/VipModeWindows/Turns/Option1");
        Do("tap MenuController/VipMode/VipModeWindows/Riders/Option3");
        Do("tap MenuController/VipMode/VipModeWindows/Skill/Option1");
        Do("tap MenuController/VipMode/VipModeWindows/Map2");
        Do("tap MenuController/VipMode/VipModeWindows/Weather1");
        Assert.Equal(new[] { 2, 1, 3, 1 }, new[] { VipModeWindows.stageLenghtLvl, VipModeWindows.turnnsAmountLvl, VipModeWindows.playerAmountLvl, VipModeWindows.playersDifficultyLvl });
        Assert.Equal(2, VipModeWindows.mapLvl);
        Assert.Equal(1, VipModeWindows.WeatherLvl);
        Assert.Contains("VipModeWindows/rewardAmount: " + VipModeWindows.rewardWin, Screen());
        Assert.NotEqual(before, Screen());
        Do("key Escape");
        Assert.False(Shown("MenuController/VipMode"));
        // Escape must return to the stage map, not to the menu.
        Assert.True(Shown("MenuController/StageSelect"));
        NoErrors();
    }

    // 9. Free bike: completing the stage that frees a bike shows the free-bike popup at the menu start and unlocks the bike;
    // Claim opens the garage on it.
    [Fact]
    public void FreeBike_StageCompletedUnlocksTheBike()
    {
        Returning();
        // These prefs mark the stage that frees bike 1 as completed; the popup is then expected as
        // the menu starts.
        PlayerPrefs.SetInt("stage2", 3);
        PlayerPrefs.SetInt("version1.10helper2", 3);
        LaunchToMenu();
        WaitUntil(() => Shown("MenuController/FreeBikePopup"));
        Assert.True(CarsData.carsInfo[1].available);
        // The flag is saved with the unlock.
        Assert.Equal(1, PlayerPrefs.GetInt("FreeBike2", 0));

        Do("tap MenuController/FreeBikePopup/Claim");
        Do("wait 1");
        Assert.True(Shown("MenuController/Garage"));
        // Claim must open the garage on the freed bike, which is bike 1, with the owned bar shown.
        Assert.Contains("Garage/carDisplayName: Falcon 250", Screen());
        Assert.True(Shown("MenuController/Garage/PurchaseBar"));
        NoErrors();
    }

    // 10. Balances: a debit in the garage and a case bought with gems show in the currency panel at once.
    [Fact]
    public void Balances_EveryCreditAndDebitShowsAtOnce()
    {
        MenuWith(soft: 600, hard: 20);
        Assert.Contains("CurrencyPanel/_SoftText: 600", Screen());
        Garage();
        Do("tap MenuController/Garage/Upgrades/buttonSpeedUpgrade");
        Do("tap MenuController/PopupBuy/Confirm");
        // 600 - 500 for the first speed level, shown without reopening anything.
        Assert.Contains("CurrencyPanel/_SoftText: 100", Screen());

        Do("press MenuController.OpenShop");
        Do("tap MenuController/Shop/TabCases");
        Do("tap MenuController/Shop/Container/casePattern(Clone)/Buy");
        // The 20-gem case spends every gem held.
        Assert.Contains("CurrencyPanel/_HardText: 0", Screen());
        Do("tap MenuController/CaseWindows/Claim");
        string shown = Screen();
        // Whatever the case granted, the panel must match the saved balance in the same "N0"
        // grouped format, e.g. 2,200.
        Assert.Contains("CurrencyPanel/_SoftText: " + PlayerPrefs.GetInt(Soft, 0).ToString("N0"), shown);
        Assert.Contains("CurrencyPanel/_HardText: " + PlayerPrefs.GetInt(Hard, 0).ToString("N0"), shown);
        NoErrors();
    }
}
