using UnityEngine;

public static partial class Scenes
{
    // The daily login bonus pane.
    static void BuildDaily(MenuController mc, Transform root)
    {
        mc.paneDaily = MenuKit.Obj("Daily", root, false);
        DailyBonusController daily = mc.paneDaily.AddComponent<DailyBonusController>();
        daily.buttons = new DailyBonusButton[7];
        for (int i = 0; i < daily.buttons.Length; i++)
        {
            daily.buttons[i] = MenuKit.Add<DailyBonusButton>("Day" + (i + 1), mc.paneDaily.transform);
        }
        MenuKit.Set(daily, "rewardSprites", new Sprite[2]);
        MenuKit.Button("Claim", mc.paneDaily.transform, daily, "ClaimReward");
    }

    // The stage map: one pin a stage.
    static void BuildStageMap(MenuController mc, Transform root)
    {
        mc.panStageCamera = MenuKit.Add<PanStageCamera>("PanStageCamera", root);
        mc.panStageCamera.mapStageControllers = new StageController[6];
        for (int i = 0; i < mc.panStageCamera.mapStageControllers.Length; i++)
        {
            StageController pin = MenuKit.Add<StageController>("Stage" + i, mc.paneStageMenu.transform);
            MenuKit.Set(pin, "_StageID", i);
            StarsController stars = MenuKit.Add<StarsController>("Stars", pin.transform);
            MenuKit.Set(stars, "_Stars", new[] { MenuKit.Add<SpriteRenderer>("Star1", stars.transform), MenuKit.Add<SpriteRenderer>("Star2", stars.transform), MenuKit.Add<SpriteRenderer>("Star3", stars.transform) });
            MenuKit.Set(stars, "_Lock", MenuKit.Obj("Lock", stars.transform));
            MenuKit.Set(pin, "_StarsController", stars);
            pin.freeBike = MenuKit.Obj("FreeBike", pin.transform, i == 2);
            mc.panStageCamera.mapStageControllers[i] = pin;
        }
    }
}
