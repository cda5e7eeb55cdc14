using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // The stages that ship (stage_difficulty rows): one map pin a stage.
    const int StagePins = 60;

    // The daily login bonus pane (seven days, the one to claim taps), and the daily quest tile on the main menu pane.
    static void BuildDaily(MenuController mc, Transform root)
    {
        mc.paneDaily = MenuKit.Obj("Daily", root, false);
        DailyBonusController daily = mc.paneDaily.AddComponent<DailyBonusController>();
        daily.menuController = mc;
        daily.buttons = new DailyBonusButton[7];
        for (int i = 0; i < daily.buttons.Length; i++)
        {
            GameObject day = MenuKit.Obj("Day" + (i + 1), mc.paneDaily.transform);
            MenuKit.Touch(day);
            DailyBonusButton button = day.AddComponent<DailyBonusButton>();
            button.dailyBonusController = daily;
            button.rewardText = MenuKit.Mesh("rewardText", day.transform);
            button.dayText = MenuKit.Mesh("dayText", day.transform);
            button.rewardSprite = MenuKit.Add<SpriteRenderer>("rewardSprite", day.transform);
            button.spriteRenderers = new[] { MenuKit.Add<SpriteRenderer>("BG", day.transform) };
            button.usedObjects = new[] { MenuKit.Obj("Used", day.transform, false) };
            button.activeObjects = new[] { MenuKit.Obj("Active", day.transform, false) };
            daily.buttons[i] = button;
        }
        MenuKit.Set(daily, "rewardSprites", new Sprite[2]);
        MenuKit.Button("Claim", mc.paneDaily.transform, daily, "ClaimReward");

        BuildDailyQuestTile(mc.paneMainMenu.transform);
    }

    // The daily quest tile: Play, the wait and its video skip, the day's progress and the max-streak reward's icon.
    static void BuildDailyQuestTile(Transform parent)
    {
        GameObject tile = MenuKit.Obj("DailyQuest", parent);
        DailyQuest quest = tile.AddComponent<DailyQuest>();
        MenuKit.Tappable(tile, quest, "PlayDailyQuest");
        MenuKit.Set(quest, "_Panel", MenuKit.Obj("Panel", tile.transform, false));
        GameObject panel = MenuKit.Obj("NewPanel", tile.transform, false);
        MenuKit.Set(quest, "_newPanel", panel);
        quest.play = MenuKit.Text("Play", panel.transform, "PLAY");
        quest.countDownBig = MenuKit.Obj("CountDown", panel.transform, false);
        quest.DailyCountdown = MenuKit.Mesh("Time", quest.countDownBig.transform);
        quest.watchVideoButton = MenuKit.Button("WatchVideo", panel.transform, quest, "WatchVideo", false);
        quest.DailyCountdowns = new[] { MenuKit.Mesh("Time", quest.watchVideoButton.transform) };
        quest.progressBarController = MenuKit.Add<ProgressBarController>("ProgressBar", panel.transform);
        quest.progressBarController.fill = MenuKit.Obj("Fill", quest.progressBarController.transform);
        quest.progressBarController.maxSizeByX = 1f;
        quest.progressBarText = MenuKit.Mesh("Progress", panel.transform);
        quest.softHP = MenuKit.Obj("MaxRewardSoft", panel.transform, false);
        quest.hardHP = MenuKit.Obj("MaxRewardHard", panel.transform, false);
        quest.softAndHardHP = MenuKit.Obj("MaxRewardSoftAndHard", panel.transform, false);
        quest.bikeHP = MenuKit.Obj("MaxRewardBike", panel.transform, false);
        quest.bike = MenuKit.Add<SpriteRenderer>("Bike", quest.bikeHP.transform);
    }

    // The stage map: one pin a stage along the scrolled map, the map's view that scrolls to the selected pin, the stage
    // side panel's icons; also the contents of the level-up window and of the starter gift popups.
    static void BuildStageMap(MenuController mc, Transform root)
    {
        GameObject map = MenuKit.Obj("Map", mc.paneStageSelect.transform);
        ScrollRect scroll = map.AddComponent<ScrollRect>();
        Transform content = MenuKit.Obj("Content", map.transform).transform;
        mc.panStageCamera = MenuKit.Add<PanStageCamera>("PanStageCamera", root);
        mc.panStageCamera.mapStageControllers = new StageController[StagePins];
        for (int i = 0; i < StagePins; i++)
        {
            StageController pin = MenuKit.Add<StageController>("Stage" + i, content);
            MenuKit.Pin(pin.gameObject, PinX(i), -3f + (i % 3) * 0.5f, pin, "SelectStage");
            MenuKit.Set(pin, "_StageID", i);
            StarsController stars = MenuKit.Add<StarsController>("Stars", pin.transform);
            MenuKit.Set(stars, "_Stars", new[] { MenuKit.Add<SpriteRenderer>("Star1", stars.transform), MenuKit.Add<SpriteRenderer>("Star2", stars.transform), MenuKit.Add<SpriteRenderer>("Star3", stars.transform) });
            MenuKit.Set(stars, "_Lock", MenuKit.Obj("Lock", stars.transform));
            MenuKit.Set(pin, "_StarsController", stars);
            MenuKit.Set(pin, "_NumerationText", MenuKit.Mesh("Number", pin.transform));
            pin.freeBike = MenuKit.Obj("FreeBike", pin.transform, i == 2);
            mc.panStageCamera.mapStageControllers[i] = pin;
        }
        MapVewController view = map.AddComponent<MapVewController>();
        MenuKit.Set(view, "_targetScroll", scroll);
        MenuKit.Set(view, "_verticalPosition", new AnimationCurve(new Keyframe(0f, 0.2f), new Keyframe(1f, 0.8f)));
        RectTransform start = MenuKit.Obj("PinsStart", content).AddComponent<RectTransform>();
        start.position = new Vector3(PinX(0), 0f, 0f);
        MenuKit.Set(view, "_pinsStartPos", start);
        RectTransform end = MenuKit.Obj("PinsEnd", content).AddComponent<RectTransform>();
        end.position = new Vector3(PinX(StagePins - 1), 0f, 0f);
        MenuKit.Set(view, "_pinsEndPos", end);
        // the first pin's own view is the map's start
        MenuKit.Set(view, "_pinsToIgnoreAndSetTo0", new List<StageController> { mc.panStageCamera.mapStageControllers[0] });
        MenuKit.Set(view, "_pinsToIgnoreAndSetTo1", new List<StageController>());

        // the side panel's objective (the panel's icons are set in MainMenuScene.cs)
        StageMenu stageMenu = mc.paneStageMenu.GetComponent<StageMenu>();
        StageMenuBottom bottom = stageMenu.GetComponentInChildren<StageMenuBottom>(true);
        StageMenuStoreMode storeMode = MenuKit.Add<StageMenuStoreMode>("StoreMode", bottom.transform);
        // until a pin is picked, the objective that MenuController.GetNameModeObjective names by default
        storeMode.objective_name = MenuKit.Label("Objective", storeMode.transform, "near_miss_challenge");
        storeMode.objective_name_shadow = MenuKit.Label("ObjectiveShadow", storeMode.transform, "near_miss_challenge");
        bottom.storeMode = storeMode.gameObject;

        BuildLevelWindow(mc.playerLevelWindow);
        BuildStarterGift(mc.starterGiftPopup, mc.videoClaimPopup);
    }

    // The level-up window: the level label, the bar, the spin of reward boxes and the video button for the premium spin.
    static void BuildLevelWindow(PlayerLevelWindow window)
    {
        window.playerLevelWindow = window.gameObject;
        window.playerLevelLabel = MenuKit.Mesh("Level", window.transform);
        window.watchVideoButton = MenuKit.Button("WatchVideo", window.transform, window, "WatchVideo", false);
        window.watchVideoButtonNoInternet = MenuKit.Text("NoInternet", window.transform, "NO INTERNET", false);
        window.spinBoxesGo = MenuKit.Obj("SpinBoxes", window.transform);
        MenuKit.Button("Claim", window.transform, window, "Claim");
    }

    // The starter gift: the offers with and without a video, their amounts and the bike; the popup after the video.
    static void BuildStarterGift(StarterGiftController gift, VideoClaimPopup claim)
    {
        gift.topTitle = MenuKit.Mesh("Title", gift.transform);
        gift.videoOffer = MenuKit.Button("VideoOffer", gift.transform, gift, "WatchAd");
        gift.hardWithAd = MenuKit.Mesh("Hard", gift.videoOffer.transform);
        gift.softWithAd = MenuKit.Mesh("Soft", gift.videoOffer.transform);
        gift.noVideoOffer = MenuKit.Button("NoVideoOffer", gift.transform, gift, "GetWithoutAd");
        gift.softWithoutAd = MenuKit.Mesh("Soft", gift.noVideoOffer.transform);
        gift.bikeSprite = MenuKit.Add<SpriteRenderer>("Bike", gift.transform);
        gift.videoClaimPopup = claim.gameObject;
        MenuKit.Button("Claim", claim.transform, claim, "Claim");
    }

    // The rater's new window: its pages and the reward amounts it promises.
    static void BuildRaterWindow(NewRaterWindow window)
    {
        window.main = MenuKit.Obj("Main", window.transform);
        MenuKit.Text("Title", window.main.transform, "Do you like the game?");
        window.hardText = new[] { MenuKit.Mesh("Hard", window.main.transform) };
        window.softText = new[] { MenuKit.Mesh("Soft", window.main.transform) };
        foreach (string answer in new[] { "RateHigh", "RateLow", "FeedbackClick", "RateLater" })
        {
            MenuKit.Button(answer, window.main.transform, window, answer);
        }
        window.feedback = MenuKit.Obj("Feedback", window.transform, false);
        window.message = MenuKit.Add<Text>("Message", window.feedback.transform);
        MenuKit.Button("Send", window.feedback.transform, window, "Send");
        window.thanks = MenuKit.Obj("Thanks", window.transform, false);
        MenuKit.Text("Text", window.thanks.transform, "Thank you!");
        MenuKit.Button("Claim", window.thanks.transform, window, "Claim");
    }

    static void RegisterDailyPrefabs()
    {
        StandIn.RegisterPrefab("Prefabs/PlayerLevel/spin_box_player_level_current", BuildSpinBox);
        StandIn.RegisterPrefab("Prefabs/PlayerLevel/PlayerLevelRewardGrafMap", BuildRewardGrafMap);
    }

    // A reward box of the level-up spin: its amount and the soft or hard icon.
    static GameObject BuildSpinBox()
    {
        GameObject go = new GameObject("spin_box_player_level_current");
        PlayerLevelSpinBox box = go.AddComponent<PlayerLevelSpinBox>();
        box.rewardAmmountLabel = MenuKit.Mesh("Amount", go.transform);
        box.softIcon = MenuKit.Obj("Soft", go.transform, false);
        box.hardIcon = MenuKit.Obj("Hard", go.transform, false);
        box.content = MenuKit.Obj("Content", go.transform);
        return go;
    }

    // The reward pictures by id_graf.
    static GameObject BuildRewardGrafMap()
    {
        GameObject go = new GameObject("PlayerLevelRewardGrafMap");
        PlayerLevelRewardGrafMap map = go.AddComponent<PlayerLevelRewardGrafMap>();
        map.rewardGraf = new[] { MenuKit.Obj("graf_soft", go.transform, false), MenuKit.Obj("graf_hard", go.transform, false), MenuKit.Obj("graf_bike", go.transform, false) };
        return go;
    }

    // The pins stand in a row along the map, left to right in stage order.
    static float PinX(int stage)
    {
        return -8f + stage * 0.27f;
    }

    internal static partial class MenuKit
    {
        // A map pin: a GameButton at its own place on the map.
        public static void Pin(GameObject go, float x, float y, MonoBehaviour control, string method)
        {
            go.layer = UiLayer;
            go.transform.position = new Vector3(x, y, 0f);
            go.AddComponent<BoxCollider>().size = new Vector3(0.25f, 0.25f, 0.25f);
            GameButton button = go.AddComponent<GameButton>();
            button.control = control;
            button.methodName = method;
        }

        // A touch target for a Touchable of its own: a collider of its own place in the interface camera's view.
        public static void Touch(GameObject go)
        {
            go.layer = UiLayer;
            go.transform.position = new Vector3(-8.5f + (slot % 34) * 0.5f, 4.5f - (slot / 34) * 0.5f, 0f);
            slot++;
            go.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.4f);
        }
    }
}
