//Scripting:C#
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using MIVEFEN.Ads;
using UnityEngine;
using UnityEngine.SceneManagement;
using VacuumShaders.CurvedWorld;

/// <summary>
/// Collects gameplay, purchase, ad and tutorial analytics and sends them as named events through
/// EventsAnalytics. Most static reporters return early until Start has stored the singleton
/// Instance, so calls made before the component starts are dropped; many also ask the persisted
/// AnalyticsPrefs, through EventAllowed, before building an event. Each reporter builds an event,
/// attaches parameters either directly or through EventsAnalytics helper adders, and sends it to
/// both back ends or to only one. Shared static state, such as the last three results, the
/// per-stage counters and exitEvent, is filled by game code and read when events are built, while
/// tutorial steps share a realtime mark and a miss-tap counter that each reporting step reads and
/// resets.
/// </summary>
[Serializable]
public class AnalyticsManager : MonoBehaviour
{
    /// <summary>
    /// Singleton set in Start; the static reporters test it for null and reach the tutorial timer
    /// and miss-tap counter through it.
    /// </summary>
    [HideInInspector]
    public static AnalyticsManager Instance;
    /// <summary>
    /// Persisted per-event gating state, loaded from PlayerPrefs in LoadSettings and queried
    /// through EventAllowed before one-shot events are built.
    /// </summary>
    [HideInInspector]
    public static AnalyticsPrefs settings;

    /// <summary>
    /// Log prefixes for the manager and for each analytics back end.
    /// </summary>
    public static string TAG { get { return "[AnalyticsManager] "; } }
    public static string TAGUNITY { get { return "[UnityAnalytics] "; } }
    public static string TAGFIREBASE { get { return "[FirebaseAnalytics] "; } }

    /// <summary>
    /// PlayerPrefs key that holds the JSON form of settings.
    /// </summary>
    public const string settingsPrefix = "_AnalyticsPrefs";

    // multi Tutorial
    [HideInInspector]
    public float timeLastTutorialEvent = 0;
    /// <summary>
    /// Taps counted by AddMissClick since the last reset; tutorial step events report it as
    /// tut_miss_tap_amount and then zero it through ResetMissClick.
    /// </summary>
    [HideInInspector]
    public int missclick = 0;
    /// <summary>
    /// Daily and multiplayer tutorial flags, toggled by the static Start/Off methods below, which
    /// do nothing while Instance is null.
    /// </summary>
    [HideInInspector]
    public bool dailyTutorial = false;
    [HideInInspector]
    public bool multiplayerTutorial = false;

    public static void multi_gameplay(int multiplayer_id)
    {
        // Skipped until TutorialProgress reaches 3, so sessions still inside the first tutorial
        // stages produce no multi_gameplay events.
        if (Instance == null || Global.TutorialProgress < 3) return;

        var eventName = "multi_gameplay";
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);
        ev.AddParameter("multiplayer_id", multiplayer_id);
        // If the ratio division throws, the event is still sent with a ratio of 0 rather than
        // being lost.
        try
        {
            ev.AddParameter("multiplayer_story_ratio", Global.SessionStoreMode / Global.SessionMultiplayer);
        }
        catch
        {
            ev.AddParameter("multiplayer_story_ratio", 0);
        }
        ev.SendAll();
    }

    // Pass id to get analytic trend
    public static void multi_special_milestone_reward(int id)
    {
        if (Instance == null) return;
        var eventName = "multi_special_milestone_reward";
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);
        ev.AddParameter("multiplayer_id_rewards", id);
        ev.SendAll();

    }

    /// <summary>
    /// Reports a multiplayer win tagged with the race id; multi_lose below is its counterpart with
    /// a different parameter name, so wins and losses can be counted separately.
    /// </summary>
    public static void multi_win(int id)
    {
        if (Instance == null) return;
        var eventName = "multi_win";
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);
        ev.AddParameter("multiplayer_id_win", id);
        ev.SendAll();

    }

    public static void multi_lose(int id)
    {
        if (Instance == null) return;
        var eventName = "multi_lose";
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);
        ev.AddParameter("multiplayer_id_lose", id);
        ev.SendAll();
    }

    public static void vip_gameplay()
    {
        if (Instance == null) return;
        var eventName = "vip_gameplay";
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);
        ev.SendAll();
    }

    public static void skip_stage(int stage)
    {
        if (Instance == null) return;
        var eventName = "skip_stage";
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);
        ev.AddParameter("id_skip_stage", stage);
        ev.SendAll();
    }

    public static void daily_race_gameplay(int day)
    {
        if (Instance == null) return;
        var eventName = "daily_race_gameplay";
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);
        ev.AddParameter("id_daily_race", day);
        ev.SendAll();
    }
    /// <summary>
    /// Static flag that gates the pause-time report. It is cleared when an interstitial or rewarded
    /// video is shown and set when one is dismissed, so OnApplicationPause sends stage summaries
    /// after an ad has closed but not while an ad is covering the app. It starts false, so pauses
    /// before any ad has been dismissed send nothing.
    /// </summary>
    public static bool exitEvent = false;
    void Start()
    {
        // The last component to run Start becomes the singleton; before this line every static
        // reporter that checks Instance returns without sending.
        AnalyticsManager.Instance = this;
        // Keeps the object across scene loads so Instance stays valid for the whole session.
        DontDestroyOnLoad(gameObject);
        // Settings must be non-null before any EventAllowed check runs, so they load before
        // tutorial timing starts.
        LoadSettings();
        TutorialInit();
    }

    void LoadSettings()
    {
        // Deserializes the stored JSON; when the result is null, a fresh AnalyticsPrefs is created
        // so later EventAllowed calls have an object to work on.
        settings = JsonUtility.FromJson<AnalyticsPrefs>(PlayerPrefs.GetString(settingsPrefix));

        if (settings == null)
        {
            settings = new AnalyticsPrefs();
        }
    }

    void OnEnable()
    {
        // The ad manager's events are static, so the handlers are added here and removed in
        // OnDisable; without the removal, a disabled or destroyed manager would stay reachable
        // from those events and keep toggling exitEvent.
        MIVEFEN.Ads.AdManagerBase<AdManager>.InterstitialShownEvent += BlockExitEvent;
        MIVEFEN.Ads.AdManagerBase<AdManager>.RewardedVideoShownEvent += BlockExitEvent;
        MIVEFEN.Ads.AdManagerBase<AdManager>.InterstitialDismissedEvent += ShowExitEvent;
        MIVEFEN.Ads.AdManagerBase<AdManager>.RewardedVideoDismissedEvent += ShowExitEvent;
    }

    void OnDisable()
    {
        MIVEFEN.Ads.AdManagerBase<AdManager>.InterstitialShownEvent -= BlockExitEvent;
        MIVEFEN.Ads.AdManagerBase<AdManager>.RewardedVideoShownEvent -= BlockExitEvent;
        MIVEFEN.Ads.AdManagerBase<AdManager>.InterstitialDismissedEvent -= ShowExitEvent;
        MIVEFEN.Ads.AdManagerBase<AdManager>.RewardedVideoDismissedEvent -= ShowExitEvent;
    }

    public void ShowExitEvent()
    {
        exitEvent = true;
    }
    public void BlockExitEvent()
    {
        exitEvent = false;
    }

    /// <summary>
    /// A quit always sends the stage summaries, whatever exitEvent holds.
    /// </summary>
    void OnApplicationQuit()
    {
        Exit();
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Only a pause (pauseStatus true) that happens while exitEvent is set sends the summaries;
        // resuming, or pausing while an ad is up, sends nothing.
        if (pauseStatus && exitEvent)
        {
            Exit();
        }
    }
    /// <summary>
    /// Sends the stage 1 summary, then the stage 2 summary; each decides on its own whether
    /// anything goes out.
    /// </summary>
    void Exit()
    {
        stage_id_1();
        stage_id_2();
    }


    /// <summary>
    /// Per-stage win and loss counts read by stage_id_1 and stage_id_2; which event they send
    /// depends on whether the win count is zero.
    /// </summary>
    public static bool sent = false;
    public static int stage1Win = 0;
    public static int stage2Win = 0;
    public static int stage1Lose = 0;
    public static int stage2Lose = 0;

    /// <summary>
    /// Counts finished games reported by AddGameResult while the current stage already has a loss
    /// and the next stage reports stars of -1; stage_win_info_GameplayWin sends it and resets it to
    /// 0.
    /// </summary>
    public static int countGameplayLastStage = 0;
    /// <summary>
    /// Rolling window of the last three results, true for a win; AddGameResult keeps it at three
    /// entries at most.
    /// </summary>
    public static Queue<bool> last3game = new Queue<bool>();

    public static void stage_id_1()
    {
        // Nothing is sent for a session with no stage 1 results; otherwise EventAllowed decides,
        // given whether any win happened.
        if (Instance == null || (stage1Win + stage1Lose) == 0)
            return;

        if (!settings.EventAllowed("stage_id_1", stage1Win > 0))
            return;

        // Any win picks the _win event. For example, 2 losses and 1 win send stage_id_1_win with 2
        // as the loss count, while 3 losses and no win send stage_id_1_lose with 3.
        var eventName = stage1Win == 0 ? "stage_id_1_lose" : "stage_id_1_win";
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);
        ev.AddParameter(stage1Win == 0 ? "lose_stage1_amount" : "lose_stage1_amount_win", stage1Lose);
        ev.SendAll();
    }
    public static void stage_id_2()
    {
        // Same rule as stage_id_1, applied to the stage 2 counters.
        if (Instance == null || (stage2Win + stage2Lose) == 0)
            return;


        if (!settings.EventAllowed("stage_id_2", stage2Win > 0))
            return;

        var eventName = stage2Win == 0 ? "stage_id_2_lose" : "stage_id_2_win";
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);
        ev.AddParameter(stage2Win == 0 ? "lose_stage2_amount" : "lose_stage2_amount_win", stage2Lose);
        ev.SendAll();
    }
    /// <summary>
    /// Sends stage_id_1_win at once with the current loss count, passing the same stage_id_1 key
    /// and true to EventAllowed, as stage_id_1 does after a win.
    /// </summary>
    public static void stage_id_1_win()
    {
        if (Instance == null)
            return;
        var eventName = "stage_id_1_win";

        if (!settings.EventAllowed("stage_id_1", true))
            return;

        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);
        ev.AddParameter("lose_stage1_amount_win", stage1Lose);
        ev.SendAll();
    }
    /// <summary>
    /// Stage 2 counterpart of stage_id_1_win, using the stage_id_2 key and the stage 2 loss count.
    /// </summary>
    public static void stage_id_2_win()
    {
        if (Instance == null)
            return;
        var eventName = "stage_id_2_win";

        if (!settings.EventAllowed("stage_id_2", true))
            return;

        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);
        ev.AddParameter("lose_stage2_amount_win", stage2Lose);
        ev.SendAll();
    }

    /// <summary>
    /// Records one finished game: pushes it into the three-game window, adds it to the per-stage
    /// totals kept in Global for the current stage, and may increment countGameplayLastStage.
    /// Unlike most methods here it does not check Instance, so it works before Start runs.
    /// </summary>
    public static void AddGameResult(bool win)
    {
        // Enqueue first, then drop the oldest. Results W, L, W, L leave L, W, L, so wonLast3game
        // returns 1 and loseLast3game returns 2.
        last3game.Enqueue(win);
        if (last3game.Count > 3)
            last3game.Dequeue();

        // Global keeps win and loss totals per stage id; the current stage id is read from
        // StageController at call time.
        if(win)
            Global.AddWinGameplay(StageController.s_currentStageID);
        else
            Global.AddLoseGameplay(StageController.s_currentStageID);

        // The loss check runs after this game has been recorded, so a first loss on the stage
        // already counts.
        if(Global.GetLoseGameplay(StageController.s_currentStageID) > 0 && StarsController.GetStarsStatic(StageController.s_currentStageID + 1) == -1)
        {
            countGameplayLastStage++;
        }
    }

    /// <summary>
    /// Counts wins in the window. With fewer than three games played it counts only what is there,
    /// so wonLast3game plus loseLast3game equals the window size, from 0 to 3.
    /// </summary>
    public static int wonLast3game()
    {
        return last3game.Count(x => (x == true));
    }
    public static int loseLast3game()
    {
        return last3game.Count(x => (x == false));
    }

    //Parameter Type  - crash_amount(INT), soft_amount(INT), motor_id(INT), overall(INT)
    public static void stage_win_info_GameplayWin()
    {
        if (Instance == null)
            return;
        var eventName = "stage_win_info";
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);
        ev.AddCrashParameter("crash_amount");
        ev.AddSoftParameter("soft_amount");
        ev.AddTargetCarID("motor_id");
        ev.AddTargetCarOverall("overall_amount");

        // The stored car index is clamped to the range 0 to CarsData.carsInfo.Length before it
        // indexes CarsData.instance.cars.
        var carIndex = Mathf.Clamp(PlayerPrefs.GetInt("car", 0), 0, CarsData.carsInfo.Length);
        CarInfo car = CarInfo.Load(CarsData.instance.cars[carIndex]);
        // Compares the current car's overall rating with the stage's recommended gear value to
        // choose the extra parameter. Above the recommendation, the stage's loss count goes out as
        // skill_factor_win; otherwise countGameplayLastStage goes out as gear_amount. For example,
        // overall 55 against a recommendation of 50 sends skill_factor_win.
        int overall = GarageController.GetOverall(car.speed, car.acceleration, car.brake, car.steer, car.nitro);
        int recommendedOverall = InGameTSVManager.instance.StageGearRecommended(StageController.s_currentStageID);
        if (overall > recommendedOverall)
        {
            ev.AddParameter("skill_factor_win", Global.GetLoseGameplay(StageController.s_currentStageID));
        }
        else
        {
            ev.AddParameter("gear_amount", countGameplayLastStage);
        }
        // The counter is reset in both branches, so the next stage starts counting from 0.
        countGameplayLastStage = 0;

        ev.AddVipLevel("vip_lvl");
        ev.AddCountPurchase("iap_count");

        // Sent through SendUnityAnalytics alone, not SendAll, although the event is built for all
        // platforms.
        ev.SendUnityAnalytics(true);
    }

    /// <summary>
    /// Lighter stage_win_info variant carrying crash count, soft currency and car id, also sent to
    /// Unity Analytics alone.
    /// </summary>
    public static void stage_win_info_Play()
    {

        if (Instance == null)
            return;
        var eventName = "stage_win_info";
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);
        ev.AddCrashParameter("crash_amount");
        ev.AddSoftParameter("soft_amount");
        ev.AddTargetCarID("motor_id");

        ev.SendUnityAnalytics(true);
    }


    public static void privacy_sec_session()
    {
        if (Instance == null)
            return;
        var eventName = "privacy_sec_session";
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);
        ev.SendAll();
    }

    public static void reward_d(int lvl)
    {
        if (Instance == null)
            return;
        // The level is part of the event name, so reward_d(3) sends an event named reward_d3 with
        // no parameters.
        var eventName = "reward_d" + lvl;
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);
        ev.SendAll();
    }

    public static void lvl_up()
    {
        if (Instance == null)
            return;
        // The name uses PlayerLevel as read at call time, so the event reflects whatever level is
        // stored when this runs.
        var eventName = "lvl_up_" + PlayerLevelManager.Instance.PlayerLevel;
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);
        ev.AddMaxStageParameter("max_unlocked_stage");
        ev.AddBestCarParameter("max_unlocked_moto");

        ev.AddCountPurchase("iap_count");
        ev.AddRewardedCountParameter("ads_count");

        ev.SendAll();
    }

    public static void ad_lvl_up()
    {
        if (Instance == null)
            return;
        var eventName = "ad_lvl_up_" + PlayerLevelManager.Instance.PlayerLevel;
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);

        ev.SendAll();
    }

    public static void unlock_stage(int lvl)
    {
        if (Instance == null)
            return;
        // Each stage has its own event name and therefore its own EventAllowed entry, so unlocks
        // of different stages are gated independently.
        var eventName = "unlock_stage_" + lvl;

        if (!settings.EventAllowed(eventName, true))
            return;

        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);
        ev.AddCrashParameter("crash_amount");
        ev.AddSoftParameter("soft_amount");
        ev.AddTargetCarID("motor_id");
        ev.AddTargetCarOverall("overall_amount");
        ev.SendAll();
    }

    public static void stage_ad_rewarded()
    {
        if (Instance == null)
            return;
        var eventName = "stage_ad_rewarded";
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);

        ev.SendAll();
    }

    public static void ad_case_normal()
    {
        if (Instance == null)
            return;
        var eventName = "ad_case_normal";
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);

        ev.SendAll();
    }

    public static void ad_case_premium()
    {
        if (Instance == null)
            return;
        var eventName = "ad_case_premium";
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);
        ev.SendAll();
    }

    public static void buy_moto(int motoID)
    {
        if (Instance == null)
            return;
        // Soft and hard currency are read when this runs, so the _befor values are whatever
        // balances exist at that moment.
        var eventName = "buy_moto_" + motoID;
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);

        ev.AddMaxStageParameter("max_unlocked_stage");
        ev.AddSoftParameter("soft_amount_befor");
        ev.AddCountPurchase("iap_count");
        ev.AddHardParameter("hard_amount_befor");
        ev.SendAll();
    }

    public static void upgrade_speed_moto(int id)
    {
        // Upgrade events are suppressed while TutorialProgress is below 3, as in multi_gameplay.
        if (Instance == null || Global.TutorialProgress < 3)
            return;
        var eventName = "upgrade_speed_moto_" + id;
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);
        ev.SendAll();
    }
    public static void upgrade_acc_moto(int id)
    {
        if (Instance == null || Global.TutorialProgress < 3)
            return;
        var eventName = "upgrade_acc_moto_" + id;
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);
        ev.SendAll();
    }
    public static void upgrade_brake_moto(int id)
    {
        if (Instance == null || Global.TutorialProgress < 3)
            return;
        var eventName = "upgrade_brake_moto_" + id;
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);
        ev.SendAll();
    }
    public static void upgrade_steering_moto(int id)
    {
        if (Instance == null || Global.TutorialProgress < 3)
            return;
        var eventName = "upgrade_steering_moto_" + id;
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);
        ev.SendAll();
    }
    public static void upgrade_nitro_moto(int id)
    {
        if (Instance == null || Global.TutorialProgress < 3)
            return;
        var eventName = "upgrade_nitro_moto_" + id;
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);
        ev.SendAll();
    }

    public static void case_normal()
    {
        if (Instance == null)
            return;
        var eventName = "case_normal";
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);
        ev.AddRewardedCountParameter("ads_case_count");
        ev.AddMaxStageParameter("max_unlocked_stage");
        ev.AddBestOverallCar("max_overall");
        ev.SendAll();
    }
    public static void case_premium()
    {
        if (Instance == null)
            return;
        var eventName = "case_premium";
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);

        ev.AddRewardedCountParameter("ads_case_count");
        ev.AddMaxStageParameter("max_unlocked_stage");
        ev.AddBestOverallCar("max_overall");
        ev.SendAll();
    }

    public static void vip(int lastLvl, int newLvl)
    {
        if (Instance == null)
            return;
        // Sends one event per level from lastLvl through newLvl inclusive, so vip(2, 4) sends
        // vip_2, vip_3 and vip_4. When lastLvl is greater than newLvl, nothing is sent.
        for (int i = lastLvl; i <= newLvl; i++)
        {
            var eventName = "vip_" + i;
            // The first level that EventAllowed rejects ends the whole loop, so higher levels in
            // the range are not sent in this call.
            if (!settings.EventAllowed(eventName, true))
                return;
            var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);
            ev.AddRewardedCountParameter("ads_case_count");
            ev.AddMaxStageParameter("max_unlocked_stage");
            ev.AddBestOverallCar("max_overall");
            ev.SendAll();
        }
    }

    public static void buy(ShopItemParameters iap)
    {
        if (Instance == null)
            return;

        // The bare iap_ event goes to Firebase alone. A second event with the same name, carrying
        // stage, recent results and currency balances, goes to Unity Analytics alone.
        var eventName = "iap_" + iap.bundleID;
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);
        ev.SendFirabase(true);

        ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);
        ev.AddMaxStageParameter("stage_id");
        ev.AddLast3Game("win_lose_last_3_gameplay");
        ev.AddSoftParameter("soft_amount_befor");
        ev.AddHardParameter("hard_amount_befor");
        ev.SendUnityAnalytics(true);


        // first_iap is sent when no shop item with a bundleID other than "0" reports Purchased()
        // and the item just bought is not bundle "0"; the result therefore depends on what
        // Purchased() returns for the current item at this point.
        if (InGameTSVManager.instance.GetAllItemsShop().Count(x => (x.Purchased() && x.bundleID != "0")) == 0 && iap.bundleID != "0")
        {
            ev = new EventsAnalytics("first_iap", EventsAnalytics.PlatformType.AllAnalytics);
            ev.AddParameter("first_iap_id", iap.iap_id);
            ev.SendAll();
        }
    }

    /// <summary>
    /// Reports the free bike claim, sent only when EventAllowed accepts free_bike_claim.
    /// </summary>
    public static void free_bike_claim()
    {
        if (Instance == null)
            return;
        var eventName = "free_bike_claim";
        if (!settings.EventAllowed(eventName, true))
            return;
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);
        ev.SendAll();
    }

    #region "Tutorial"

    private void TutorialInit()
    {
        if (Instance == null)
            return;
        // Starts the tutorial interval clock at the current realtime, which keeps advancing
        // regardless of Time.timeScale.
        timeLastTutorialEvent = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// The tutorial flags change only when Instance exists; calls made before Start are lost.
    /// </summary>
    public static void StartDailyTutorial()
    {
        if (Instance == null) return;
        Instance.dailyTutorial = true;
    }

    public static void OffDailyTutorial()
    {
        if (Instance == null) return;
        Instance.dailyTutorial = false;
    }

    public static void StartMultiplayerTutorial()
    {
        if (Instance == null) return;
        Instance.multiplayerTutorial = true;
    }

    public static void OffMultiplayerTutorial()
    {
        if (Instance == null) return;
        Instance.multiplayerTutorial = false;
    }

    public static void tut_main_screen_play()
    {
        if (Instance == null)
            return;
        var eventName = "tut_main_screen_play";
        // The step is skipped only when EventAllowed refuses it and MenuTutorialProgress is above
        // 0; while that progress is still 0, the event is sent regardless. EventAllowed is
        // evaluated first in every case.
        if (!settings.EventAllowed(eventName, true) && PlayerPrefs.GetInt("MenuTutorialProgress", 0) > 0)
            return;
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);
        // Reading the interval also restarts it, so the next step measures from this one.
        ev.AddParameter("tut_inter_time", Instance.GetTimeLastTutorialEvent());
        ev.AddParameter("tut_miss_tap_amount", Instance.missclick);
        ev.SendAll();

        // Miss taps are zeroed after sending, so each step reports only the taps since the
        // previous step that reset them.
        ResetMissClick();
    }
    public static void tut_garage_play()
    {
        if (Instance == null)
            return;
        var eventName = "tut_garage_play";
        if (!settings.EventAllowed(eventName, true) && PlayerPrefs.GetInt("MenuTutorialProgress", 0) > 0)
            return;
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);

        ev.AddParameter("tut_inter_time", Instance.GetTimeLastTutorialEvent());
        ev.AddParameter("tut_miss_tap_amount", Instance.missclick);
        ev.SendAll();

        ResetMissClick();
    }
    public static void tut_map_play()
    {
        if (Instance == null)
            return;
        var eventName = "tut_map_play";
        if (!settings.EventAllowed(eventName, true) && PlayerPrefs.GetInt("MenuTutorialProgress", 0) > 0)
            return;
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);

        ev.AddParameter("tut_inter_time", Instance.GetTimeLastTutorialEvent());
        ev.AddParameter("tut_miss_tap_amount", Instance.missclick);
        ev.SendAll();

        ResetMissClick();
    }
    public static void tut_slow_down()
    {
        if (Instance == null)
            return;
        var eventName = "tut_slow_down";
        if (!settings.EventAllowed(eventName, true) && PlayerPrefs.GetInt("MenuTutorialProgress", 0) > 0)
            return;
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);

        ev.AddParameter("tut_inter_time", Instance.GetTimeLastTutorialEvent());
        ev.AddParameter("tut_miss_tap_amount", Instance.missclick);
        ev.SendAll();

        ResetMissClick();
    }
    public static void tut_acc()
    {
        if (Instance == null)
            return;
        var eventName = "tut_acc";
        if (!settings.EventAllowed(eventName, true) && PlayerPrefs.GetInt("MenuTutorialProgress", 0) > 0)
            return;
        // No timing or miss-tap parameters are sent, so neither the tutorial clock nor the miss
        // counter is touched here.
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);

        ev.SendAll();
    }
    public static void tut_tilt()
    {
        if (Instance == null)
            return;
        var eventName = "tut_tilt";
        if (!settings.EventAllowed(eventName, true) && PlayerPrefs.GetInt("MenuTutorialProgress", 0) > 0)
            return;
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);

        // Sends the interval but leaves missclick unchanged, so those taps carry over into the
        // next step that reports them.
        ev.AddParameter("tut_inter_time", Instance.GetTimeLastTutorialEvent());

        ev.SendAll();
    }
    public static void tut_crash()
    {
        if (Instance == null)
            return;
        var eventName = "tut_crash";
        // This and the later tutorial events use EventAllowed alone, without the
        // MenuTutorialProgress exception.
        if (!settings.EventAllowed(eventName, true))
            return;
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);
        ev.AddCrashParameter("tut_crash_count");
        ev.SendAll();
    }
    public static void tut_near_miss()
    {
        if (Instance == null)
            return;
        var eventName = "tut_near_miss";
        if (!settings.EventAllowed(eventName, true))
            return;
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);
        ev.AddNearMissParameter("tut_near_miss_count");
        ev.SendAll();
    }
    public static void tut_brake_meters()
    {
        if (Instance == null)
            return;
        var eventName = "tut_brake_meters";
        if (!settings.EventAllowed(eventName, true))
            return;
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);
        // The braking distance is sent as a string, read from the current GameController player
        // object.
        ev.AddParameter("tut_brake_meters_count", GameController.instance.playerObj.distanceBraking.ToString());
        ev.SendAll();
    }
    public static void tut_bonus_completed()
    {
        if (Instance == null)
            return;
        var eventName = "tut_bonus_completed";
        if (!settings.EventAllowed(eventName, true))
            return;
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);

        ev.SendAll();
    }
    public static void tut_rew_ad_watched()
    {
        if (Instance == null)
            return;
        var eventName = "tut_rew_ad_watched";
        if (!settings.EventAllowed(eventName, true))
            return;
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);

        ev.SendAll();
    }
    public static void starter_gift_ad()
    {
        if (Instance == null)
            return;
        var eventName = "starter_gift_ad";
        if (!settings.EventAllowed(eventName, true))
            return;
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);

        ev.SendAll();
    }

    /// <summary>
    /// Zeroing the mark makes the next interval equal to the seconds since startup, because
    /// GetTimeLastTutorialEvent subtracts the mark from realtimeSinceStartup.
    /// </summary>
    public static void ResetTimeLastTutorialEvent()
    {
        if (Instance == null)
            return;
        Instance.timeLastTutorialEvent = 0;
        ResetMissClick();
    }

    public static void starter_gift_no_ad()
    {
        if (Instance == null)
            return;
        var eventName = "starter_gift_no_ad";
        if (!settings.EventAllowed(eventName, true))
            return;
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);

        ev.SendAll();

        // Same reset as ResetTimeLastTutorialEvent, applied after the event has been sent.
        Instance.timeLastTutorialEvent = 0;
        ResetMissClick();
    }
    public static void tut_upgrade_speed()
    {
        if (Instance == null)
            return;
        var eventName = "tut_upgrade_speed";
        if (!settings.EventAllowed(eventName, true))
            return;
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);
        ev.AddParameter("tut_inter_time", Instance.GetTimeLastTutorialEvent());
        ev.AddParameter("tut_miss_tap_amount", Instance.missclick);
        ev.SendAll();

        ResetMissClick();
    }

    public static void tut_shop_entry()
    {
        if (Instance == null)
            return;
        var eventName = "tut_shop_entry";
        if (!settings.EventAllowed(eventName, true))
            return;
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);
        ev.AddParameter("tut_inter_time", Instance.GetTimeLastTutorialEvent());
        ev.AddParameter("tut_miss_tap_amount", Instance.missclick);
        ev.SendAll();

        ResetMissClick();
    }
    public static void tut_case_open()
    {
        if (Instance == null)
            return;
        var eventName = "tut_case_open";
        if (!settings.EventAllowed(eventName, true))
            return;
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);
        ev.AddParameter("tut_inter_time", Instance.GetTimeLastTutorialEvent());
        ev.AddParameter("tut_miss_tap_amount", Instance.missclick);
        ev.SendAll();

        ResetMissClick();
    }
    public static void tut_case_ad()
    {
        if (Instance == null)
            return;
        var eventName = "tut_case_ad";
        if (!settings.EventAllowed(eventName, true))
            return;
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);

        ev.SendAll();
    }
    public static void tut_shop_out()
    {
        if (Instance == null)
            return;
        var eventName = "tut_shop_out";
        if (!settings.EventAllowed(eventName, true))
            return;
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);
        ev.AddParameter("tut_inter_time", Instance.GetTimeLastTutorialEvent());
        ev.AddParameter("tut_miss_tap_amount", Instance.missclick);
        ev.SendAll();

        ResetMissClick();
    }

    ////// New Tutorial Parameter -------------

    public static void tut_daily_crash()
    {
        if (Instance == null)
            return;
        var eventName = "tut_daily_crash";
        if (!settings.EventAllowed(eventName, true))
            return;
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);
        ev.AddCrashParameter("tut_daily_crash_count");
        ev.SendAll();
    }

    public static void tut_daily_near_miss()
    {
        if (Instance == null)
            return;
        var eventName = "tut_daily_near_miss";
        if (!settings.EventAllowed(eventName, true))
            return;
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);
        ev.AddNearMissParameter("tut_daily_near_miss_count");
        ev.SendAll();
    }

    public static void tut_daily_brake_meters()
    {
        if (Instance == null)
            return;
        var eventName = "tut_daily_brake_meters";
        if (!settings.EventAllowed(eventName, true))
            return;
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);
        ev.AddParameter("tut_daily_brake_meters_count", GameController.instance.playerObj.distanceBraking.ToString());
        ev.SendAll();
    }

    public static void tut_daily_win()
    {
        if (Instance == null)
            return;
        var eventName = "tut_daily_win";
        if (!settings.EventAllowed(eventName, true))
            return;
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);
        ev.SendAll();
    }

    public static void tut_daily_lose()
    {
        if (Instance == null)
            return;
        var eventName = "tut_daily_lose";
        if (!settings.EventAllowed(eventName, true))
            return;
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);
        ev.SendAll();
    }

    public static void tut_daily_quest()
    {
        if (Instance == null)
            return;
        var eventName = "tut_daily_quest";
        if (!settings.EventAllowed(eventName, true))
            return;
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);
        ev.SendAll();
    }

    public static void tut_mult_win()
    {
        if (Instance == null)
            return;
        var eventName = "tut_mult_win";
        if (!settings.EventAllowed(eventName, true))
            return;
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);
        ev.SendAll();
    }

    public static void tut_mult_lose()
    {
        if (Instance == null)
            return;
        var eventName = "tut_mult_lose";
        if (!settings.EventAllowed(eventName, true))
            return;
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);
        ev.SendAll();
    }

    public static void tut_multi_crash()
    {
        if (Instance == null)
            return;
        var eventName = "tut_multi_crash";
        if (!settings.EventAllowed(eventName, true))
            return;
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);
        ev.AddCrashParameter("tut_multi_crash_count");
        ev.SendAll();
    }

    public static void tut_multi_near_miss()
    {
        if (Instance == null)
            return;
        var eventName = "tut_multi_near_miss";
        if (!settings.EventAllowed(eventName, true))
            return;
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);
        ev.AddNearMissParameter("tut_multi_near_miss_count");
        ev.SendAll();
    }

    public static void tut_multi_brake_meters()
    {
        if (Instance == null)
            return;
        var eventName = "tut_multi_brake_meters";
        if (!settings.EventAllowed(eventName, true))
            return;
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);
        ev.AddParameter("tut_multi_brake_meters_count", GameController.instance.playerObj.distanceBraking.ToString());
        ev.SendAll();
    }



    /// <summary>
    /// Returns the whole seconds since the previous mark, truncated, and moves the mark to now;
    /// with the mark at 10.2 and realtime at 15.9 it returns 5. It works on Instance rather than
    /// this, and its callers here check Instance first.
    /// </summary>
    public int GetTimeLastTutorialEvent()
    {
        int result = (int)(Time.realtimeSinceStartup - Instance.timeLastTutorialEvent);
        Instance.timeLastTutorialEvent = Time.realtimeSinceStartup;

        return result;
    }

    /// <summary>
    /// Called for each missed tap; ignored until Instance exists.
    /// </summary>
    public static void AddMissClick()
    {
        if (Instance == null)
            return;
        Instance.missclick++;
    }

    public static void ResetMissClick()
    {
        if (Instance == null)
            return;
        Instance.missclick = 0;
    }

    /// <summary>
    /// Multiplayer quest tutorial step, gated by EventAllowed like the other newer tutorial events.
    /// </summary>
    public static void tut_mult_quest()
    {
        if (Instance == null)
            return;
        var eventName = "tut_mult_quest";
        if (!settings.EventAllowed(eventName, true))
            return;
        var ev = new EventsAnalytics(eventName, EventsAnalytics.PlatformType.AllAnalytics);
        ev.SendAll();
    }

    #endregion
}
