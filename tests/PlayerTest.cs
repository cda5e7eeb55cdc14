using System;
using System.Reflection;
using UnityEngine;

// A test that plays through the player's scenes: boots the game as `dotnet run --project player` does, with its data in the test's
// temp folder, then steps frames, presses and taps, and reads the screen or PlayerPrefs.
public abstract class PlayerTest : GameTest
{
    // Frames are 1/30 s: a wait of 20 s is 600 frames.
    protected const float Patience = 20f;

    /// <summary>
    /// Kept so that Dispose can undo CaptureLog.
    /// </summary>
    static readonly Action<string> defaultLog = StandIn.Log;

    // A phone that launches the game: the game's static state is that of a fresh process; the data folder keeps what earlier
    // launches saved.
    protected void Launch()
    {
        // Statics are reset before the boot, so the game starts from them as in a new process.
        FreshProcess();
        Host.Start(dataFolder);
    }

    // The player quits and launches the game again (PlayerPrefs and persistent data stay).
    protected void Relaunch()
    {
        StandIn.Quit();
        Launch();
    }

    // Boots and waits until the main menu runs and the loader is gone.
    protected void LaunchToMenu()
    {
        Launch();
        // Both must hold: the menu controller exists and no Loader remains.
        WaitUntil(() => MenuController.instance != null && UnityEngine.Object.FindObjectOfType<Loader>() == null);
    }

    // Saved data as an earlier session left it, so that the first-launch popups and tutorials are done.
    protected void PlayedBefore(string lang = "en")
    {
        PlayerPrefs.SetString("lang", lang);
        PlayerPrefs.SetInt("sessionsCount", 1);
        PlayerPrefs.SetInt("PrivacyPolicy", 1);
        PlayerPrefs.SetInt("MenuTutorialProgress", 3);
        PlayerPrefs.SetInt("FinisShopTutorial", 1);
        PlayerPrefs.SetInt("FinishDailyTutorial", 1);
        PlayerPrefs.SetInt("FinishMultiplayerTutorial", 1);
        PlayerPrefs.SetString("dailyLastDate", DateTime.Now.ToString());
        PlayerPrefs.SetInt("dailyRewardCount", 1);
    }

    // From now on the game's log lines (Debug.Log and the recorded device calls) are kept here instead of going to stderr.
    protected System.Collections.Generic.List<string> CaptureLog()
    {
        var lines = new System.Collections.Generic.List<string>();
        // Replaces the log target for the rest of the test; Dispose restores it.
        StandIn.Log = lines.Add;
        return lines;
    }

    protected void WaitUntil(Func<bool> condition, float seconds = Patience)
    {
        // The condition is checked before each frame, so a condition already true costs no frame.
        // 150 s gives 4500 checks.
        int frames = (int)(seconds * 30f);
        for (int i = 0; i < frames; i++)
        {
            if (condition())
            {
                return;
            }
            StandIn.Step();
        }
        // The message carries every logged error, since a timeout often follows one.
        throw new TimeoutException("condition not met after " + seconds + " s; errors: " + string.Join(" | ", StandIn.Errors));
    }

    protected string Do(string command)
    {
        return Host.Command(command);
    }

    protected string Screen()
    {
        return Host.Screen();
    }

    // Nothing logged as an error and no exception swallowed inside a message.
    protected static void NoErrors()
    {
        Xunit.Assert.True(StandIn.Errors.Count == 0, string.Join("\n", StandIn.Errors));
    }

    protected static bool Shown(string path)
    {
        return StandIn.FindActive(path) != null;
    }

    // A launch caches tables in statics; the next test (which may point Resources elsewhere) starts without them.
    public override void Dispose()
    {
        base.Dispose();
        StandIn.Log = defaultLog;
        // Only Dispose resets this flag; FreshProcess leaves it.
        SetStatic(typeof(StarterGiftData), "Init", false);
    }

    // What a new process starts with: the statics that the game's menu keeps between scenes.
    static void FreshProcess()
    {
        // Set to the values a new process starts with, so a relaunch takes the first-start path
        // again.
        SetStatic(typeof(MenuController), "firstTime", true);
        SetStatic(typeof(MenuController), "instance", null);
        SetStatic(typeof(Global), "playerAvatarId", -1);
        SetStatic(typeof(MIVEFEN.Rater.Controller.AppRaterController), "ShownInSession", false); SessionInfo.GameCounter = 0;
        // False Init flags make these tables load again on the next use.
        foreach (Type t in new[] { typeof(DailyQuestsData), typeof(DailyQuestRaceData), typeof(DailyQuestesRewardData), typeof(DailyMaxRewardData), typeof(FreeBikeData) }) SetStatic(t, "Init", false);
        SetStatic(typeof(DailyQuestsManager), "currentMissionInfo", null);
        SetStatic(typeof(MIVEFEN.Ads.AdManagerBase<AdManager>), "RewardedVideoReceivedRewardEvent", null);
        // the translations as the static constructor loads them from the shipped Resources
        SetStatic(typeof(LocalizationManager), "langResource", null);
        LocalizationManager.Init();
        // a world reset drops objects without OnDisable, so their handlers would stay on the static events
        MenuController.exitIAPEntry = null;
        StageMenu.selectMode = null;
        StageMenu.selectStage = null;
        MultiplayerTimer.endTime = null;
        ModesGameBase<ObjectivesController>.StartAI = ModesGameBase<MultiplayerController>.StartAI = ModesGameBase<VipModeController>.StartAI = null;
        OneWheelDrivingButton.ResetTimer(); // a stunt that a test left running
        GarageController.currentPurchaseType = GarageController.PurchaseType.upgrade; // the garage's tab
        // the economy's static events, the store connection and the entry offer's once-a-process flag
        foreach (var (type, name) in new[] { (typeof(ShopManager), "purchaseSuccess"), (typeof(ShopManager), "purchaseFailed"), (typeof(ShopManager), "m_StoreController"),
            (typeof(ShopManager), "m_StoreExtensionProvider"), (typeof(ShopControllerNew), "buyItem"), (typeof(ShopControllerNew), "endTutorial"), (typeof(ShopControllerNew), "initItem"),
            (typeof(StarterPackManager), "purchaseSuccess"), (typeof(StarterPackManager), "purchaseFailed"), (typeof(StarterPackManager), "currentPack") })
        {
            SetStatic(type, name, null);
        }
        // The entry offer is shown again, as once per process.
        AIPEntryController.showEntry = true;
        // Every listed Global flag starts false.
        foreach (string flag in new[] { "loaderDone", "garageFirst", "shopFirst", "StageSelectFirst", "noAds", "menuTutorialRunning",
            "menuMultiplayerRunning", "menuDayliRunning", "menuCaseRunning" })
        {
            SetStatic(typeof(Global), flag, false);
        }
    }

    static void SetStatic(Type type, string name, object value)
    {
        // A static field of that exact type; an unknown name throws NullReferenceException.
        type.GetField(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).SetValue(null, value);
    }
}
