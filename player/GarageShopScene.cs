using UnityEngine;

public static partial class Scenes
{
    // The garage: bike browser (next/previous, price and buy buttons while locked), the owned bike's bar (upgrade, paint and
    // decal tabs), five upgrade buttons and the extra-life button, five statistic bars, a colour button a bike colour and the
    // decal pickers; the bike itself comes from the Garage/<bike> prefab.
    static GarageController BuildGarage(GameObject pane)
    {
        GarageController garage = pane.AddComponent<GarageController>();
        Transform t = pane.transform;
        var pages = new SpriteRenderer[4];
        for (int i = 0; i < pages.Length; i++)
        {
            pages[i] = MenuKit.Add<SpriteRenderer>("Page" + i, t);
        }
        MenuKit.Set(garage, "_Pages", pages);
        garage.buttonNext = MenuKit.Button("Next", t, garage, "NextCar");
        garage.buttonPrevious = MenuKit.Button("Previous", t, garage, "PreviousCar");
        garage.carDisplayName = MenuKit.Mesh("carDisplayName", t);

        // a locked bike: its padlock and the soft and hard price buttons
        garage.lockedObject = MenuKit.Obj("Locked", t);
        garage.padlock = MenuKit.Obj("Padlock", garage.lockedObject.transform);
        GameObject price = MenuKit.Button("BuySoft", garage.lockedObject.transform, garage, "TryBuyCar");
        garage.carPrice = MenuKit.Mesh("carPrice", price.transform);
        GameObject premium = MenuKit.Button("BuyHard", garage.lockedObject.transform, garage, "TryBuyCarPremium");
        garage.carPricePremium = MenuKit.Mesh("carPricePremium", premium.transform);
        MenuKit.Set(garage, "_carPriceParent", price.transform);
        MenuKit.Set(garage, "_carPricePremiumParent", premium.transform);
        MenuKit.Set(garage, "_positionIfOneAvailable", MenuKit.Obj("OnePricePosition", garage.lockedObject.transform).transform);

        // an owned bike: the tabs
        garage.purchaseBar = MenuKit.Obj("PurchaseBar", t);
        garage.buttonUpgradeSelected = Tab("Upgrade", "UPGRADE", garage, "ShowUpgrade");
        garage.buttonColorsSelected = Tab("Paint", "PAINT", garage, "ShowColors");
        garage.buttonTiresSelected = Tab("Decals", "DECALS", garage, "ShowDecals");
        garage.buttonPlay = MenuKit.Button("Play", garage.purchaseBar.transform, pane.GetComponentInParent<MenuController>(), "OpenStageSelect");
        garage.buttonBuy = MenuKit.Button("BuyPaint", t, garage, "TryBuyingDecalAndColor", false);
        MenuKit.Text("Text", garage.buttonBuy.transform, "BUY");

        // upgrade tab: speed, acceleration, brakes, steering, nitro, extra life
        garage.upgrade = MenuKit.Obj("Upgrades", t, false);
        string[] upgrades = { "buttonSpeedUpgrade", "buttonAccelerationUpgrade", "buttonBrakingUpgrade", "buttonSteeringUpgrade", "buttonNitroUpgrade" };
        string[] methods = { "TryUpgradeSpeed", "TryUpgradeAcceleration", "TryUpgradeBraking", "TryUpgradeSterring", "TryUpgradeNitro" };
        for (int i = 0; i < upgrades.Length; i++)
        {
            UpgradeButton button = MenuKit.Add<UpgradeButton>(upgrades[i], garage.upgrade.transform);
            MenuKit.Touchable(button.gameObject);
            button.control = garage;
            button.methodName = methods[i];
            button.buttonType = (UpgradeButton.ButtonType)i;
            button.priceText = MenuKit.Mesh("priceText", button.transform);
            button.lockObjects = new[] { MenuKit.Text("Max", button.transform, "MAX", false) };
            button.unlockObjects = new[] { button.priceText.gameObject };
            button.paginationBox = MenuKit.Obj("Levels", button.transform).transform;
            button.paginationPrefab = MenuKit.Add<SpriteRenderer>("PaginationDot", button.transform, false).gameObject;
            button.Inaccessible = MenuKit.Text("Inaccessible", button.transform, "NO NITRO", false);
            typeof(GarageController).GetField(upgrades[i]).SetValue(garage, button);
        }
        MenuKit.Button("ExtraLife", garage.upgrade.transform, garage, "TryUpgradeLives");

        string[] bars = { "barSpeed", "barAcceleration", "barBraking", "barSteering", "barNitro" };
        foreach (string name in bars)
        {
            StatisticBar bar = MenuKit.Add<StatisticBar>(name, t);
            bar.value = MenuKit.Mesh("value", bar.transform);
            typeof(GarageController).GetField(name).SetValue(garage, bar);
        }

        // paint tab: a colour button a colour, the frame around the chosen one
        garage.colors = MenuKit.Obj("Colors", t, false);
        garage.colorBorder = MenuKit.Obj("ColorBorder", garage.colors.transform);
        garage.colorButtons = new ColorButton[6];
        for (int i = 0; i < garage.colorButtons.Length; i++)
        {
            ColorButton button = MenuKit.Add<ColorButton>("Color" + i, garage.colors.transform);
            MenuKit.Touchable(button.gameObject);
            button.id = i;
            button.garage = garage;
            button.priceText = MenuKit.Mesh("priceText", button.transform);
            button.color = MenuKit.Add<SpriteRenderer>("Swatch", button.transform);
            garage.colorButtons[i] = button;
        }
        garage.buttonDistance = 1f;

        // decals tab
        garage.decalsPanel = MenuKit.Obj("DecalsPanel", t, false);
        MenuKit.Button("NextDecal", garage.decalsPanel.transform, garage, "NextDecal");
        MenuKit.Button("PreviousDecal", garage.decalsPanel.transform, garage, "PreviousDecal");
        MenuKit.Button("NextDecalColor", garage.decalsPanel.transform, garage, "NextDecalColor");
        MenuKit.Button("PreviousDecalColor", garage.decalsPanel.transform, garage, "PreviousDecalColor");
        garage.SR_Decal = MenuKit.Add<SpriteRenderer>("SR_Decal", garage.decalsPanel.transform);
        garage.SR_DecalColor = MenuKit.Add<SpriteRenderer>("SR_DecalColor", garage.decalsPanel.transform);
        garage.decalLock = MenuKit.Obj("DecalLock", garage.decalsPanel.transform, false);
        garage.decalPrice = MenuKit.Mesh("decalPrice", garage.decalLock.transform);
        return garage;

        GarageController.GarageModeButton Tab(string name, string text, GarageController control, string method)
        {
            GameObject button = MenuKit.Button(name, garage.purchaseBar.transform, control, method);
            var mode = new GarageController.GarageModeButton();
            mode.smallText = MenuKit.Text("Small", button.transform, text);
            mode.bigText = MenuKit.Text("Big", button.transform, text, false);
            mode.plain = MenuKit.Obj("Plain", button.transform, false);
            return mode;
        }
    }

    // The shop pane: the tabs, the cards' container and the hidden card patterns the shop copies; the special offer button.
    static void BuildShop(MenuController mc, Camera cam, Transform root)
    {
        mc.paneShop = MenuKit.Obj("Shop", root, false);
        ShopControllerNew shop = mc.paneShop.AddComponent<ShopControllerNew>();
        mc.shopController = shop;
        Transform t = mc.paneShop.transform;
        shop.CameraUI = cam;
        MenuKit.Button("TabSpecial", t, shop, "SpecialOffersClick");
        MenuKit.Button("TabCoins", t, shop, "MoneyClick");
        MenuKit.Button("TabGems", t, shop, "GemesClick");
        MenuKit.Button("TabCases", t, shop, "CaseClick");
        MenuKit.Button("TabVip", t, shop, "VipClick");
        shop.container = MenuKit.Obj("Container", t);
        GameObject swipe = MenuKit.Obj("Swipe", t);
        swipe.AddComponent<UnityEngine.UI.Image>();
        shop.swipeController = swipe.AddComponent<ShopControllerSwipe>();
        shop.swipeController.container = shop.container;

        shop.specialPack5itemsPattern = Card("specialPack5itemsPattern", t, shop, 5).gameObject;
        shop.specialPack3itemsPattern = Card("specialPack3itemsPattern", t, shop, 3).gameObject;
        shop.casePremiumPattern = Card("casePremiumPattern", t, shop, 2).gameObject;
        shop.casePattern = Card("casePattern", t, shop, 2).gameObject;
        shop.standardPattern = Card("standardPattern", t, shop, 2).gameObject;
        shop.vipModePattern = VipPane(t);
        shop.emptyBox = MenuKit.Obj("EmptyBox", t, false);
        mc.specialOffer = MenuKit.Button("SpecialOffer", root, mc, "OpenSpecialOffer", false);
    }

    // A shop card (a pattern, hidden): title, old price, timer, its reward slots and the buy button with the price or the case cost.
    static ShopItemController Card(string name, Transform parent, ShopControllerNew shop, int slotCount)
    {
        ShopItemController card = MenuKit.Add<ShopItemController>(name, parent, false);
        card.controller = shop;
        card.sizeBox = new Vector2(3f, 3f);
        card.title = MenuKit.Label("Title", card.transform, "");
        GameObject oldPrice = MenuKit.Obj("OldPrice", card.transform, false);
        card.oldPirce = MenuKit.Label("Text", oldPrice.transform, "shop_old_price");
        card.timer = MenuKit.Label("Timer", card.transform, "shop_timer", false);
        card.most = MenuKit.Text("Most", card.transform, "MOST POPULAR", false);
        card.best = MenuKit.Text("Best", card.transform, "BEST VALUE", false);
        card.slots = new ShopItemSlot[slotCount];
        for (int i = 0; i < slotCount; i++)
        {
            ShopItemSlot slot = MenuKit.Add<ShopItemSlot>("Slot" + i, card.transform);
            slot.controller = shop;
            slot.title = MenuKit.Mesh("title", slot.transform, "", false);
            slot.icon = MenuKit.Add<SpriteRenderer>("icon", slot.transform);
            slot.iconBg = MenuKit.Add<SpriteRenderer>("iconBg", slot.transform, false);
            slot.power = MenuKit.Mesh("power", slot.transform, "", false);
            slot.iconAmount = MenuKit.Add<SpriteRenderer>("iconAmount", slot.transform, false);
            slot.amount = MenuKit.Mesh("amount", slot.transform, "", false);
            card.slots[i] = slot;
        }
        card.horizontalContainers = new HorizontalContainer[0];
        ShopButton buy = MenuKit.Add<ShopButton>("Buy", card.transform);
        MenuKit.Touchable(buy.gameObject);
        buy.controller = card;
        buy.priceText = MenuKit.Mesh("priceText", buy.transform);
        buy.ammout = MenuKit.Mesh("ammout", buy.transform, "", false);
        buy.ammountIcon = MenuKit.Add<SpriteRenderer>("ammountIcon", buy.transform, false);
        return card;
    }

    // The VIP tab (a pattern, hidden): the VIP points, a progress bar and a perks column a VIP level above 0.
    static GameObject VipPane(Transform parent)
    {
        GameObject pane = MenuKit.Obj("vipModePattern", parent, false);
        VipModeShopView view = pane.AddComponent<VipModeShopView>();
        view.amount = MenuKit.Label("Points", pane.transform, "shop_vip_points");
        view.levels = new VipModeGroupView[3];
        string[] perks = { "freeCase", "extraPurcheses", "extraRace", "noAds", "vipMode" };
        for (int level = 1; level <= 3; level++)
        {
            VipModeProgressbar bar = MenuKit.Add<VipModeProgressbar>("Progress" + level, pane.transform);
            bar.vipModeLevel = level;
            bar.icon = MenuKit.Add<SpriteRenderer>("icon", bar.transform);
            bar.scale = MenuKit.Obj("scale", bar.transform);
            bar.amount = MenuKit.Mesh("amount", bar.transform);
            bar.index = MenuKit.Mesh("index", bar.transform, "VIP " + level);

            VipModeGroupView group = MenuKit.Add<VipModeGroupView>("Level" + level, pane.transform);
            foreach (string perk in perks)
            {
                VipShopItemView item = MenuKit.Add<VipShopItemView>(perk, group.transform);
                item.shop = MenuKit.Text("Yes", item.transform, "YES", false);
                item.percent = MenuKit.Mesh("percent", item.transform, "", false);
                typeof(VipModeGroupView).GetField(perk).SetValue(group, item);
            }
            view.levels[level - 1] = group;
        }
        return pane;
    }

    // The contents of the economy's popups and windows that MainMenuScene creates: the buy confirmation, the buy-money
    // popup with its two offers, the case window, the free-bike popup, the VIP race window and the starter pack offer.
    static void BuildEconomyPopups(MenuController mc, Transform root)
    {
        BuyPopupController buy = mc.popupBuy;
        buy.buyText = MenuKit.Mesh("Title", buy.transform);
        MenuKit.Set(buy, "pricesTexts", new[] { MenuKit.Mesh("Price", buy.transform) });
        MenuKit.Set(buy, "_Currencies", new[] { MenuKit.Text("Coins", buy.transform, "COINS"), MenuKit.Text("Gems", buy.transform, "GEMS"), MenuKit.Text("Vip", buy.transform, "VIP") });
        MenuKit.Button("Confirm", buy.transform, mc, "BuyPopupConfirm");
        MenuKit.Button("Back", buy.transform, mc, "BuyPopupBack");

        BuyMoneyPopupController money = mc.buyMoneyPopupController;
        money.money = MenuKit.Mesh("Text", money.transform);
        money.soft = new Material(Shader.Find("Unlit/Transparent"));
        money.hard = new Material(Shader.Find("Unlit/Transparent"));
        money.money.GetComponent<MeshRenderer>().materials = new[] { new Material(Shader.Find("GUI/Text Shader")), money.soft };
        money.item1 = Card("Offer1", money.transform, mc.shopController, 2);
        money.item2 = Card("Offer2", money.transform, mc.shopController, 2);
        MenuKit.Button("Back", money.transform, mc, "BuyMoneyPopupBack");

        CaseWindows cases = mc.caseWindows;
        cases.normalCase = MenuKit.Text("NormalCase", cases.transform, "CASE", false);
        cases.premiumCase = MenuKit.Text("PremiumCase", cases.transform, "PREMIUM CASE", false);
        cases.prizeAmounts = new TextMesh[4];
        cases.prizeIcons = new SpriteRenderer[4];
        for (int i = 0; i < 4; i++)
        {
            cases.prizeAmounts[i] = MenuKit.Mesh("Prize" + i, cases.transform, "", false);
            cases.prizeIcons[i] = MenuKit.Add<SpriteRenderer>("PrizeIcon" + i, cases.transform, false);
        }
        MenuKit.Button("Claim", cases.transform, cases, "Claim");

        FreeBikePopup free = mc.freeBikePopup;
        free.bikePlace = MenuKit.Add<SpriteRenderer>("Bike", free.transform);
        MenuKit.Text("Title", free.transform, "FREE BIKE!");
        MenuKit.Button("Claim", free.transform, free, "Claim");
        MenuKit.Button("Close", free.transform, free, "Close");

        BuildVipModeWindows(mc.paneVipMode.transform, mc.paneStageMenu.GetComponent<StageMenu>());

        // the starter pack panel stands off the screen until the game slides it in (StarterPack.Show)
        StarterPack pack = MenuKit.Add<StarterPack>("StarterPack", mc.paneStageSelect.transform);
        Transform offer = MenuKit.Obj("Offer", pack.transform, false).transform;
        pack.gameObject.AddComponent<SlidingPanel>().content = offer.gameObject;
        MenuKit.Set(pack, "_Timer", MenuKit.Mesh("Timer", offer));
        MenuKit.Set(pack, "_LivesAmount", MenuKit.Mesh("Lives", offer));
        MenuKit.Set(pack, "_CashAmount", MenuKit.Mesh("Coins", offer));
        MenuKit.Set(pack, "_CashAmountHard", MenuKit.Mesh("Gems", offer));
        MenuKit.Set(pack, "_Price", MenuKit.Mesh("Price", offer));
        MenuKit.Button("Buy", offer, pack, "TryBuying");
    }

    // The VIP race window: four option rows (length, turns, riders, rivals' skill) filled from a button pattern, the maps and the
    // weather, and the reward.
    static void BuildVipModeWindows(Transform pane, StageMenu stageMenu)
    {
        VipModeWindows vip = MenuKit.Add<VipModeWindows>("VipModeWindows", pane);
        vip.rewardAmount = MenuKit.Mesh("rewardAmount", vip.transform);
        vip.stageLenghtTransform = MenuKit.Obj("Length", vip.transform).transform;
        vip.turnnsAmountTransform = MenuKit.Obj("Turns", vip.transform).transform;
        vip.playerAmountTransform = MenuKit.Obj("Riders", vip.transform).transform;
        vip.playersDifficultyTransform = MenuKit.Obj("Skill", vip.transform).transform;
        // the rows side by side in a corner of the screen, off the touch targets' grid, so no option stands on another target
        Transform[] rows = { vip.stageLenghtTransform, vip.turnnsAmountTransform, vip.playerAmountTransform, vip.playersDifficultyTransform };
        for (int i = 0; i < rows.Length; i++)
        {
            rows[i].position = new Vector3(6.25f + i * 0.5f, -4.25f, 0f);
        }
        vip.gameObject.AddComponent<VipOptionNames>().rows = rows;
        VipModeWindowsButton option = MenuKit.Add<VipModeWindowsButton>("Option", vip.transform, false);
        option.gameObject.AddComponent<SpriteRenderer>();
        MenuKit.Touchable(option.gameObject);
        option.control = vip;
        vip.prefabItem = option.gameObject;
        vip.offsetItem = 0.5f;
        vip.offsetSlotsButton = 0f;
        vip.maps = Selects("Map", 4, TypeVipModeWindowsSelect.map);
        vip.weather = Selects("Weather", 2, TypeVipModeWindowsSelect.weather);
        MenuKit.Button("Play", vip.transform, stageMenu, "PlayStageVipMode");

        VipModeWindowsSelect[] Selects(string name, int count, TypeVipModeWindowsSelect type)
        {
            var list = new VipModeWindowsSelect[count];
            for (int i = 0; i < count; i++)
            {
                VipModeWindowsSelect select = MenuKit.Add<VipModeWindowsSelect>(name + i, vip.transform);
                select.gameObject.AddComponent<SpriteRenderer>();
                MenuKit.Touchable(select.gameObject);
                select.control = vip;
                select.Init(type, i);
                list[i] = select;
            }
            return list;
        }
    }

    // The IAP entry offer: the special-pack card it shows over the menu and its exit button.
    static void BuildAIPEntry(MenuController mc)
    {
        AIPEntryController entry = MenuKit.Add<AIPEntryController>("AIPEntry");
        entry.specialPack5itemsPattern = Card("Offer", entry.transform, mc.shopController, 5);
        MenuKit.Button("Exit", entry.specialPack5itemsPattern.transform, entry, "Exit");
    }

    internal static partial class MenuKit
    {
        // A touch target for the game's own Touchables: a collider of its own place on the interface camera's layer.
        public static void Touchable(GameObject go)
        {
            go.layer = UiLayer;
            go.transform.position = new Vector3(-8.5f + (slot % 34) * 0.5f, 4.5f - (slot / 34) * 0.5f, 0f);
            slot++;
            go.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.4f);
        }

        // A TextMesh with the game's LocalizedLabel showing the text of a translation key.
        public static LocalizedLabel Label(string name, Transform parent, string key, bool active = true)
        {
            TextMesh mesh = Mesh(name, parent, "", active);
            LocalizedLabel label = mesh.gameObject.AddComponent<LocalizedLabel>();
            Set(label, "display", mesh);
            label.localizationId = key;
            label.localizationParams = new string[0];
            return label;
        }
    }
}

public static partial class Scenes
{
    // The app store's catalogue: the price it shows for each product the game sells (shop_bundle's Bundle IDs).
    static void RegisterStore()
    {
        UnityEngine.Purchasing.StandInStore.SetPrice("soft_1", 0.99m, "USD");
        UnityEngine.Purchasing.StandInStore.SetPrice("soft_2", 4.99m, "USD");
        UnityEngine.Purchasing.StandInStore.SetPrice("hard_1", 0.99m, "USD");
        UnityEngine.Purchasing.StandInStore.SetPrice("hard_2", 4.99m, "USD");
        UnityEngine.Purchasing.StandInStore.SetPrice("case_1", 1.99m, "USD");
        UnityEngine.Purchasing.StandInStore.SetPrice("com.syrivex.and.best_moto_race.iap.pack1", 4.99m, "USD");
        UnityEngine.Purchasing.StandInStore.SetPrice("com.syrivex.and.best_moto_race.iap.pack2", 9.99m, "USD");
    }
}

// The player's part of the VIP race window: the window copies every option button from one pattern, so each would be called
// "Option(Clone)"; this names them after their level (Option0, Option1 ...) so that a player's tap can tell them apart.
public class VipOptionNames : MonoBehaviour
{
    public Transform[] rows;

    void Update()
    {
        foreach (Transform row in rows)
        {
            for (int i = 0; i < row.childCount; i++)
            {
                row.GetChild(i).name = "Option" + i;
            }
        }
    }
}

// The player's part of a panel that the game slides onto the screen from where it starts off it (the starter pack): its content
// shows only while the panel stands slid in, as a phone shows nothing of it off the screen.
public class SlidingPanel : MonoBehaviour
{
    public GameObject content;
    float startX;

    void Awake()
    {
        startX = transform.localPosition.x;
    }

    void Update()
    {
        content.SetActive(transform.localPosition.x < startX - 1f);
    }
}
