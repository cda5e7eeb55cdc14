/*
 * Builds the main menu scene in code: BuildMainMenu makes the interface camera and a
 * MenuController root, then calls the other builders in an order that matters. The avatar popup
 * comes before the main menu pane whose Avatar button targets it. That pane comes before the
 * Achievements button and the leaderboard, which use its MainMenuController. The stage map and the
 * popups come before the menu tutorial, which reads them. Buttons are wired as a target component
 * plus a method name string, the pair Host.Press matches on, and RegisterMenuPrefabs adds
 * factories for the daily prefabs and the garage bikes.
 */
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // The "MainMenu" scene: MenuController with its panes (which start hidden: MenuController opens them) and popups,
    // the menu tutorial, the AIP entry, the leaderboard panel and the interface camera whose touch managers send taps
    // to the GameButtons.
    static void BuildMainMenu()
    {
        MenuKit.ResetSlots();
        Camera cam = MenuKit.Add<Camera>("InterfaceCamera");
        // The "MainCamera" tag is what Unity's Camera.main looks up, so code asking for the main
        // camera gets this one.
        cam.gameObject.tag = "MainCamera";
        // The slider handles are put on this same layer, so the camera and the draggable handles
        // share one UI layer.
        cam.gameObject.layer = MenuKit.UiLayer;
        cam.transform.position = new Vector3(0f, 0f, -10f);
        cam.gameObject.AddComponent<MultiTouchManager>();
        cam.gameObject.AddComponent<TouchManager>();

        // Everything below hangs under this object's transform unless it is given another parent,
        // so the MenuController sits at the top of the menu's hierarchy.
        MenuController mc = MenuKit.Add<MenuController>("MenuController");
        Transform root = mc.transform;

        // Upper bar: balances, level bar and the leaderboard reset time.
        mc.upperBar = MenuKit.Obj("UpperBar", root, false);
        MenuKit.Add<CurrencyPanel>("CurrencyPanel", mc.upperBar.transform);
        mc.playerLevelUpBarItem = MenuKit.Add<PlayerLevelUpBarItem>("PlayerLevelUpBarItem", mc.upperBar.transform);
        // The back button starts inactive, and Host.Press only finds active objects, so "press
        // MenuController.Back" reports no active button until the controller shows it.
        mc.buttonBack = MenuKit.Button("ButtonBack", mc.upperBar.transform, mc, "Back", false);
        mc.buttonShop = MenuKit.Button("ButtonShop", mc.upperBar.transform, mc, "OpenShop");
        GameObject reset = MenuKit.Obj("LeaderboardReset", root);
        mc.resetTime = MenuKit.Mesh("ResetTime", reset.transform);
        mc.dailyQuestTime = MenuKit.Mesh("DailyQuestTime", root);
        mc.starterPackTime = MenuKit.Mesh("StarterPackTime", root);

        // Panes, all hidden until MenuController opens them.
        mc.avatarPopup = BuildAvatarPopup(root);
        mc.paneMainMenu = BuildMainMenuPane(mc, root);
        mc.paneOptions = BuildOptionsPane(mc, root);
        mc.paneGarage = MenuKit.Obj("Garage", root, false);
        mc.garageController = BuildGarage(mc.paneGarage);
        mc.paneStageSelect = MenuKit.Obj("StageSelect", root, false);
        // StageMenu is a child of StageSelect, so it is only active in the scene while StageSelect
        // is open, even though it is created active itself.
        mc.paneStageMenu = MenuKit.Obj("StageMenu", mc.paneStageSelect.transform);
        StageMenu stageMenu = mc.paneStageMenu.AddComponent<StageMenu>();
        // Both arrays hold only null sprites, 5 and 4 of them, so the component gets arrays of
        // those lengths but nothing to draw. MenuKit.Set names the field as a string, so these
        // names must match the component's fields exactly.
        MenuKit.Set(stageMenu, "_ModesIcons", new Sprite[5]);
        MenuKit.Set(stageMenu, "_MapImages", new Sprite[4]);
        GameObject bottom = MenuKit.Obj("StageBottom", mc.paneStageMenu.transform);
        bottom.AddComponent<RectTransform>();
        StageMenuBottom stageBottom = bottom.AddComponent<StageMenuBottom>();
        MenuKit.Set(stageBottom, "_slidePanel", bottom.AddComponent<SlidingPanelByPivot>());
        MenuKit.Set(stageMenu, "_stageBottom", stageBottom);
        stageBottom.multiplayer = Tiers(bottom).gameObject; // the multiplayer reward tiers (RaceScenes.cs)
        // Each mode gets one tab calling its StageMenu method. For ("Vip", "SelectVipMode") this
        // makes button "ModeVip" calling SelectVipMode and stores its hidden "Selected" child in
        // _VipModeSelector. Method names are matched as written, SelectedStoreMode included.
        foreach (var (mode, method) in new[] { ("Story", "SelectedStoreMode"), ("Multiplayer", "SelectMultiplayer"), ("Vip", "SelectVipMode") })
        {
            GameObject tab = MenuKit.Button("Mode" + mode, mc.paneStageMenu.transform, stageMenu, method);
            MenuKit.Set(stageMenu, "_" + mode + "ModeSelector", MenuKit.Obj("Selected", tab.transform, false));
        }
        // the play button: plays in its default state; completed, locked (VIP level) and offline show instead
        stageMenu.playButton = MenuKit.Obj("PlayButton", mc.paneStageMenu.transform);
        ButtonPlayStage play = stageMenu.playButton.AddComponent<ButtonPlayStage>();
        // Only the default state is a button; the other three states are plain texts that start
        // hidden, so "press StageMenu.PlayStage" finds a target only while the Play child is
        // active.
        play.defaultObj = MenuKit.Button("Play", play.transform, stageMenu, "PlayStage");
        play.complateObj = MenuKit.Text("Completed", play.transform, "COMPLETED", false);
        play.lockedObj = MenuKit.Text("Locked", play.transform, "LOCKED", false);
        play.offlineObj = MenuKit.Text("Offline", play.transform, "NO INTERNET", false);
        // The upgrade button starts hidden and calls StageMenu.BackToUpgrade once it is shown.
        MenuKit.Set(stageMenu, "_UpgradeButton", MenuKit.Button("Upgrade", mc.paneStageMenu.transform, stageMenu, "BackToUpgrade", false));
        mc.paneVipMode = MenuKit.Obj("VipMode", root, false);
        // The shop builder is also handed the interface camera.
        BuildShop(mc, cam, root);
        BuildDaily(mc, root);
        mc.paneModeSelect = MenuKit.Obj("ModeSelect", root, false);
        mc.paneFreeModeSelect = MenuKit.Obj("FreeModeSelect", root, false);
        mc.paneSceneSelect = MenuKit.Obj("SceneSelect", root, false);
        mc.paneExtraMoney = MenuKit.Obj("ExtraMoney", root, false);
        mc.paneFreeRide = MenuKit.Obj("FreeRide", root, false);
        mc.paneControllsSelect = MenuKit.Obj("ControllsSelect", root, false);
        // These panes are bare, inactive objects with no components, giving MenuController
        // something to show and hide.
        mc._spawnedCar = MenuKit.Obj("SpawnedCar", root, false);
        mc.paneLoader = MenuKit.Obj("PaneLoader", root, false);
        mc.blend = MenuKit.Obj("Blend", root, false);
        mc.loadingNew = MenuKit.Obj("LoadingNew", root, false);
        mc.colliderGO = MenuKit.Obj("Collider", root);
        mc.AchievementsBtn = MenuKit.Obj("AchievementsBtn", root, false);
        // This needs paneMainMenu's MainMenuController, so it must follow BuildMainMenuPane; the
        // method string "Achievments" is matched exactly as spelled.
        MenuKit.Button("Achievements", mc.AchievementsBtn.transform, mc.paneMainMenu.GetComponent<MainMenuController>(), "Achievments");

        // Popups, hidden.
        mc.popupOneButton = MenuKit.Add<OneButtonPopupController>("PopupOneButton", root, false);
        mc.popupOneButton.text = MenuKit.Mesh("Text", mc.popupOneButton.transform);
        mc.popupOneButton.button = MenuKit.Mesh("Button", mc.popupOneButton.transform);
        MenuKit.Button("OK", mc.popupOneButton.transform, mc, "OneButtonPopup");
        mc.popupTwoButtons = MenuKit.Add<TwoButtonsPopupController>("PopupTwoButtons", root, false);
        mc.popupTwoButtons.text = MenuKit.Mesh("Text", mc.popupTwoButtons.transform);
        mc.popupTwoButtons.normalButton = MenuKit.Obj("NormalButton", mc.popupTwoButtons.transform);
        // The Left and Right button objects carry their own TextMesh, so the label the popup
        // writes sits on the very object that is tapped.
        mc.popupTwoButtons.left = MenuKit.Button("Left", mc.popupTwoButtons.normalButton.transform, mc, "TwoButtonPopupLeft").AddComponent<TextMesh>();
        mc.popupTwoButtons.right = MenuKit.Button("Right", mc.popupTwoButtons.normalButton.transform, mc, "TwoButtonPopupRight").AddComponent<TextMesh>();
        mc.popupTwoButtons.gpsButton = MenuKit.Obj("GpsButton", mc.popupTwoButtons.transform, false);
        mc.popupBuy = MenuKit.Add<BuyPopupController>("PopupBuy", root, false);
        mc.buyMoneyPopupController = MenuKit.Add<BuyMoneyPopupController>("PopupBuyMoney", root, false);
        mc.starterGiftPopup = MenuKit.Add<StarterGiftController>("StarterGiftPopup", root, false);
        mc.videoClaimPopup = MenuKit.Add<VideoClaimPopup>("VideoClaimPopup", root, false);
        mc.freeBikePopup = MenuKit.Add<FreeBikePopup>("FreeBikePopup", root, false);
        mc.gearLockPopup = MenuKit.Add<GearLockPopup>("GearLockPopup", root, false);
        // This text is fixed, and Host.Screen lists it once the popup is active; the three buttons
        // below call the popup's own methods.
        MenuKit.Text("Text", mc.gearLockPopup.transform, "YOUR BIKE IS BELOW THIS STAGE'S RECOMMENDED POWER");
        MenuKit.Button("RaceAnyway", mc.gearLockPopup.transform, mc.gearLockPopup, "RaceAnyway");
        MenuKit.Button("Upgrade", mc.gearLockPopup.transform, mc.gearLockPopup, "Upgrade");
        MenuKit.Button("Back", mc.gearLockPopup.transform, mc.gearLockPopup, "BackToMenu");
        // One builder makes both lists: false gives the first-launch popup with its Choose button,
        // true gives the options list without one.
        mc.popupLangTut = BuildLanguagePopup("LanguagePopup", root, false).gameObject;
        mc.optionsLanguage = BuildLanguagePopup("OptionsLanguage", root, true).gameObject;
        mc.playerLevelWindow = MenuKit.Add<PlayerLevelWindow>("PlayerLevelWindow", root, false);
        mc.caseWindows = MenuKit.Add<CaseWindows>("CaseWindows", root, false);
        BuildEconomyPopups(mc, root);

        BuildStageMap(mc, root);

        // This runs after BuildStageMap and the popups because the tutorial links
        // mc.panStageCamera's first stage pin, popupBuy and starterGiftPopup while it is built.
        mc.menuTutorialController = BuildMenuTutorial(mc, root, stageMenu);
        BuildAIPEntry(mc);
        // The leaderboard is given no parent, so unlike the panes it is not under the
        // MenuController root.
        BuildLeaderboard(mc.paneMainMenu.GetComponent<MainMenuController>());
    }

    static GameObject BuildMainMenuPane(MenuController mc, Transform root)
    {
        GameObject pane = MenuKit.Obj("MainMenu", root, false);
        MainMenuController main = pane.AddComponent<MainMenuController>();
        // Play opens the garage rather than a stage, so "press MenuController.OpenGarage" taps it.
        MenuKit.Button("Play", pane.transform, mc, "OpenGarage");
        MenuKit.Button("Options", pane.transform, mc, "OpenOptions");
        MenuKit.Button("Shop", pane.transform, mc, "OpenShop");
        MenuKit.Button("Leaderboards", pane.transform, main, "LeaderBoards");
        main.twitterButton = MenuKit.Button("Twitter", pane.transform, main, "Twitter");
        // Targets the popup built earlier in BuildMainMenu; its Show method opens the avatar
        // choice.
        MenuKit.Button("Avatar", pane.transform, mc.avatarPopup, "Show");
        return pane;
    }

    static GameObject BuildOptionsPane(MenuController mc, Transform root)
    {
        GameObject pane = MenuKit.Obj("Options", root, false);
        OptionsController options = pane.AddComponent<OptionsController>();
        // Each toggle's TextMesh is added to the button object itself, so the option's current
        // text sits on the object that is tapped.
        options.textSteering = MenuKit.Button("Steering", pane.transform, options, "ToggleSteering").AddComponent<TextMesh>();
        options.textAcceleration = MenuKit.Button("Acceleration", pane.transform, options, "ToggleAcceleration").AddComponent<TextMesh>();
        GameObject languageRow = MenuKit.Obj("LanguageRow", pane.transform);
        GameObject languageButton = MenuKit.Button("Language", languageRow.transform, options, "ToggleLanguage");
        options.lang = MenuKit.Mesh("Lang", languageButton.transform);
        options.colliderLock = MenuKit.Obj("ColliderLock", pane.transform, false);
        // The bars sit at y -1.5, -2.5 and -3.5, one unit apart. Each handle's touch box is 0.4
        // high (-1.7 to -1.3 for Sound), so the boxes of different sliders do not overlap.
        BuildSlider("Sound", pane.transform, Slider.SliderMode.sound, -1.5f);
        BuildSlider("Music", pane.transform, Slider.SliderMode.music, -2.5f);
        BuildSlider("Graphics", pane.transform, Slider.SliderMode.graphics, -3.5f);
        return pane;
    }

    // A settings slider: its bar, and the handle that a finger drags (GameSliderButton) whose touch box spans the whole bar, so
    // a finger put down anywhere on the bar takes the handle along to it and the value is set where the finger lifts. Named
    // points on the bar (0, 25, 50, 75, 100 per cent) are where a finger can be put: `hold .../Sound/Bar/100`, then `release` it.
    static void BuildSlider(string name, Transform parent, Slider.SliderMode mode, float y)
    {
        Slider slider = MenuKit.Add<Slider>(name, parent);
        slider.sliderMode = mode;
        slider.sliderBar = MenuKit.Add<MeshRenderer>("Bar", slider.transform).gameObject;
        slider.sliderBar.transform.position = new Vector3(0f, y, 0f);
        // The bar is 4 units wide, so points from local x -0.5 to 0.5 land at world x -2 to 2; the
        // 75 per cent point, at local 0.25, sits at x = 1.
        slider.sliderBar.transform.localScale = new Vector3(4f, 0.2f, 1f);
        foreach (int percent in new[] { 0, 25, 50, 75, 100 })
        {
            GameObject point = MenuKit.Obj(percent.ToString(), slider.sliderBar.transform);
            // percent / 100 - 0.5 maps 0 to -0.5 and 100 to 0.5, the two ends of the bar in its
            // own unscaled space.
            point.transform.localPosition = new Vector3(percent / 100f - 0.5f, 0f, 0f);
        }
        slider.sliderButton = MenuKit.Obj("Handle", slider.transform);
        slider.sliderButton.layer = MenuKit.UiLayer;
        // z = -0.1 puts the handle slightly nearer the camera, which is at z -10, than the bar at
        // z 0.
        slider.sliderButton.transform.position = new Vector3(0f, y, -0.1f);
        // The box is 9 wide around the handle, more than twice the 4-wide bar. Wherever the handle
        // sits on the bar (x -2 to 2), the box still covers the whole bar: at x = 2 it spans -2.5
        // to 6.5.
        slider.sliderButton.AddComponent<BoxCollider>().size = new Vector3(9f, 0.4f, 0.2f);
        // The handle links back to its slider, which is how a drag reaches the setting chosen by
        // sliderMode.
        slider.sliderButton.AddComponent<GameSliderButton>().slider = slider;
    }

    // The menu tutorial: the hands and blends that it shows step by step, hidden until then; it plays the stage map's
    // content animation and picks the first stage pin.
    static MenuTutorialControler BuildMenuTutorial(MenuController mc, Transform root, StageMenu stageMenu)
    {
        MenuTutorialControler tutorial = MenuKit.Add<MenuTutorialControler>("MenuTutorial", root);
        Transform stage = mc.paneStageMenu.transform;
        // Each pair is a field name and the parent the object goes under; the object takes the
        // field's name. ("handGarage", Garage pane) makes an inactive "handGarage" under Garage,
        // stored in the tutorial's handGarage field and active in the scene only while the garage
        // is open.
        var hidden = new[] { ("handPlayMenu", mc.paneMainMenu.transform), ("handGarage", mc.paneGarage.transform), ("blendSelectStageUI", stage),
            ("handStageMode", stage), ("handPlay", stage), ("privacyPolicy", stage), ("handGarageSpeed", mc.paneGarage.transform),
            ("handGarageSpeedBuy", mc.paneGarage.transform), ("shop", tutorial.transform), ("multiplayer", tutorial.transform), ("daily", tutorial.transform) };
        foreach (var (field, parent) in hidden)
        {
            MenuKit.Set(tutorial, field, MenuKit.Obj(field, parent, false));
        }
        // Gives the stage menu the Animation component the tutorial plays on stageMenuContent.
        mc.paneStageMenu.AddComponent<Animation>();
        MenuKit.Set(tutorial, "stageMenuContent", mc.paneStageMenu);
        MenuKit.Set(tutorial, "stageSidePanels", stageMenu);
        // Element 0 must exist when this runs, which is why the stage map is built before the
        // tutorial.
        MenuKit.Set(tutorial, "pinStage0", mc.panStageCamera.mapStageControllers[0]);
        MenuKit.Set(tutorial, "buyPopup", mc.popupBuy.gameObject);
        MenuKit.Set(tutorial, "starterGiftPopup", mc.starterGiftPopup);
        return tutorial;
    }

    static AvatarPopup BuildAvatarPopup(Transform root)
    {
        AvatarPopup popup = MenuKit.Add<AvatarPopup>("AvatarPopup", root, false);
        // The six buttons and six sprite slots are parallel arrays; the loop follows the button
        // count and leaves the sprites null.
        popup.avatarButtons = new AvatarButton[6];
        popup.avatarSprites = new Sprite[6];
        for (int i = 0; i < popup.avatarButtons.Length; i++)
        {
            GameObject b = MenuKit.Obj("Avatar" + i, popup.transform);
            AvatarButton button = b.AddComponent<AvatarButton>();
            // Makes the whole button object tappable, with AvatarButton.Choose as its action.
            MenuKit.Tappable(b, button, "Choose");
            button.avatar = MenuKit.Add<Image>("Image", b.transform);
            button.selection = MenuKit.Obj("Selection", b.transform, false);
            popup.avatarButtons[i] = button;
        }
        // Save calls SaveChoosen on the popup to keep the choice.
        MenuKit.Button("Save", popup.transform, popup, "SaveChoosen");
        return popup;
    }

    // The language list: 18 flag buttons; the first-launch popup chooses by SelectLanguage, the options list by ChooseLanguage.
    static LanguagePopup BuildLanguagePopup(string name, Transform root, bool options)
    {
        LanguagePopup popup = MenuKit.Add<LanguagePopup>(name, root, false);
        // The buttons and flags are parallel arrays of 18 each; the loop fills only the buttons,
        // so the flags stay null.
        popup.buttons = new LanguageBtn[18];
        popup.flags = new Sprite[18];
        for (int i = 0; i < popup.buttons.Length; i++)
        {
            GameObject b = MenuKit.Obj("Lang" + i, popup.transform);
            LanguageBtn button = b.AddComponent<LanguageBtn>();
            // Each button holds its list kind and its popup, besides the tap method picked below
            // from the same flag.
            button.options = options;
            button.langPopup = popup;
            MenuKit.Tappable(b, button, options ? "ChooseLanguage" : "SelectLanguage");
            button.langText = MenuKit.Add<Text>("Text", b.transform);
            button.image = MenuKit.Add<Image>("Flag", b.transform);
            button.selection = MenuKit.Obj("Selection", b.transform, false);
            popup.buttons[i] = button;
        }
        // Only the first-launch popup gets a Choose button, which calls ChooseLang on the popup.
        if (!options)
        {
            MenuKit.Button("Choose", popup.transform, popup, "ChooseLang");
        }
        return popup;
    }

    // The leaderboard panel: 9 score rows, the page tabs, its loader/timeout/reconnect states and the player's profile.
    static void BuildLeaderboard(MainMenuController main)
    {
        LeaderboardUI board = MenuKit.Add<LeaderboardUI>("Leaderboard");
        GameObject container = MenuKit.Obj("Container", board.transform);
        // Nine rows, each a tappable FieldUI calling ShowPlayer, with its parts set by field name.
        var fields = new FieldUI[9];
        for (int i = 0; i < fields.Length; i++)
        {
            GameObject row = MenuKit.Obj("Row" + i, container.transform);
            fields[i] = row.AddComponent<FieldUI>();
            MenuKit.Tappable(row, fields[i], "ShowPlayer");
            MenuKit.Set(fields[i], "avatar_img", MenuKit.Add<SpriteRenderer>("avatar_img", row.transform));
            MenuKit.Set(fields[i], "leader_img", MenuKit.Add<SpriteRenderer>("leader_img", row.transform));
            MenuKit.Set(fields[i], "name_txt", MenuKit.Mesh("name_txt", row.transform));
            MenuKit.Set(fields[i], "position_txt", MenuKit.Mesh("position_txt", row.transform));
            MenuKit.Set(fields[i], "selection", MenuKit.Obj("selection", row.transform, false));
            // Five null position sprites and two colours that are both white.
            MenuKit.Set(fields[i], "_PositionSprites", new Sprite[5]);
            MenuKit.Set(fields[i], "_Colors", new[] { Color.white, Color.white });
        }
        MenuKit.Set(board, "_Fields", fields);
        MenuKit.Set(board, "_Container", container);
        MenuKit.Set(board, "_Loader", MenuKit.Obj("Loader", board.transform, false));
        MenuKit.Set(board, "_Timeout", MenuKit.Obj("Timeout", board.transform, false));
        MenuKit.Set(board, "_Reconnect", MenuKit.Obj("Reconnect", board.transform, false));
        Tabs tabs = MenuKit.Add<Tabs>("Tabs", board.transform);
        // the week tab loads this week's scores again, as the menu's button does; the best tab the best of the saved weeks
        TextMesh week = MenuKit.Mesh("Week", tabs.transform, "THIS WEEK");
        // Tapping the week tab runs MainMenuController.LeaderBoards, the same method the menu's
        // Leaderboards button calls.
        MenuKit.Tappable(week.gameObject, main, "LeaderBoards");
        TextMesh best = MenuKit.Mesh("Best", tabs.transform, "BEST OF WEEK");
        // GPSManager.instance is read once here, while the scene is built, and becomes the tab's
        // target.
        MenuKit.Tappable(best.gameObject, GPSManager.instance, "UpdateBestOfWeek");
        // The order is by index: week is entry 0 and best is entry 1.
        MenuKit.Set(tabs, "_TabTexts", new[] { week, best });
        MenuKit.Set(tabs, "_ActiveTabColor", Color.white);
        MenuKit.Set(tabs, "_InactiveTabColor", Color.black);
        MenuKit.Set(board, "_Tabs", tabs);

        PlayerProfile profile = MenuKit.Add<PlayerProfile>("PlayerProfile", board.transform, false);
        string[] rows = { "_Nickname", "_OneWayScore", "_TwoWayScore", "_TimeScore", "_TotalDistance", "_HighestSpeed", "_HighestNearMiss", "_FavouriteCar", "_TotalCrashes" };
        foreach (string row in rows)
        {
            // Substring(1) drops the leading underscore, so "_Nickname" gets a mesh named
            // "Nickname".
            MenuKit.Set(profile, row, MenuKit.Mesh(row.Substring(1), profile.transform));
        }
        MenuKit.Set(board, "_PlayerProfile", profile);
    }

    static partial void RegisterMenuPrefabs()
    {
        RegisterDailyPrefabs();
        foreach (string bike in new[] { "Car1", "Car2", "Car3", "Car4" })
        {
            // The factories are registered under "Garage/Car1" to "Garage/Car4". The foreach
            // variable is new in each pass, so each lambda builds the bike with its own name.
            StandIn.RegisterPrefab("Garage/" + bike, () => GarageBike(bike));
        }
    }

    // A bike on the garage stand: its body renderer and its four wheels.
    static GameObject GarageBike(string name)
    {
        GameObject bike = new GameObject(name);
        GarageCar car = bike.AddComponent<GarageCar>();
        car.renderer = MenuKit.Add<MeshRenderer>("Body", bike.transform);
        // The four entries line up with the four wheel names below, in the order Wheel_L, Wheel_R,
        // Wheel_BL, Wheel_BR; a longer name list would run past the array.
        car.tears = new GameObject[4];
        string[] wheels = { "Wheel_L", "Wheel_R", "Wheel_BL", "Wheel_BR" };
        for (int i = 0; i < wheels.Length; i++)
        {
            car.tears[i] = MenuKit.Add<MeshRenderer>(wheels[i], bike.transform).gameObject;
        }
        return bike;
    }
}
