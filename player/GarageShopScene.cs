using UnityEngine;

public static partial class Scenes
{
    // The garage: a page dot and a colour button a bike colour; the bike itself comes from the Garage/<bike> prefab.
    static GarageController BuildGarage(GameObject pane)
    {
        GarageController garage = pane.AddComponent<GarageController>();
        var pages = new SpriteRenderer[4];
        for (int i = 0; i < pages.Length; i++)
        {
            pages[i] = MenuKit.Add<SpriteRenderer>("Page" + i, pane.transform);
        }
        MenuKit.Set(garage, "_Pages", pages);
        garage.colorButtons = new ColorButton[6];
        for (int i = 0; i < garage.colorButtons.Length; i++)
        {
            garage.colorButtons[i] = MenuKit.Add<ColorButton>("Color" + i, pane.transform);
            garage.colorButtons[i].id = i;
            garage.colorButtons[i].garage = garage;
        }
        garage.buttonDistance = 1f;
        string[] upgrades = { "buttonSpeedUpgrade", "buttonAccelerationUpgrade", "buttonBrakingUpgrade", "buttonSteeringUpgrade", "buttonNitroUpgrade" };
        foreach (string name in upgrades)
        {
            UpgradeButton button = MenuKit.Add<UpgradeButton>(name, pane.transform);
            button.lockObjects = new[] { MenuKit.Obj("Locked", button.transform, false) };
            button.unlockObjects = new[] { MenuKit.Obj("Unlocked", button.transform) };
            button.paginationPrefab = MenuKit.Add<SpriteRenderer>("PaginationDot", button.transform, false).gameObject;
            typeof(GarageController).GetField(name).SetValue(garage, button);
        }
        return garage;
    }

    // The shop pane with its controller and the item patterns it copies.
    static void BuildShop(MenuController mc, Camera cam, Transform root)
    {
        mc.paneShop = MenuKit.Obj("Shop", root, false);
        mc.shopController = mc.paneShop.AddComponent<ShopControllerNew>();
        mc.shopController.CameraUI = cam;
        // the item patterns the shop copies, one a kind of offer, hidden
        foreach (string pattern in new[] { "specialPack5itemsPattern", "specialPack3itemsPattern", "casePremiumPattern", "casePattern", "standardPattern", "vipModePattern" })
        {
            GameObject item = MenuKit.Obj(pattern, mc.paneShop.transform, false);
            ShopItemController controller = item.AddComponent<ShopItemController>();
            int slots = pattern.StartsWith("specialPack5") ? 5 : 3;
            var slotArray = System.Array.CreateInstance(typeof(ShopItemController).GetField("slots").FieldType.GetElementType(), slots);
            typeof(ShopItemController).GetField("slots").SetValue(controller, slotArray);
            typeof(ShopControllerNew).GetField(pattern).SetValue(mc.shopController, item);
        }
        mc.shopController.emptyBox = MenuKit.Obj("EmptyBox", mc.paneShop.transform, false);
        mc.specialOffer = MenuKit.Button("SpecialOffer", root, mc, "OpenSpecialOffer", false);
    }
}
