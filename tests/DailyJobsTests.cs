using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The daily jobs (issue 7) played through the player's scenes: the login bonus and its day rules, the daily quest tile,
// levels, the leaderboard countdown, the stage map, notifications, the rater and the starter gift. "Tomorrow" is played
// by editing the saved dates in PlayerPrefs between launches.
public class DailyJobsTests : PlayerTest
{
    const string Daily = "MenuController/Daily";
    const string Tile = "MenuController/MainMenu/DailyQuest/NewPanel";

    /// <summary>
    /// Currency balances live in PlayerPrefs under these keys; an unset balance reads as 0.
    /// </summary>
    static int Soft() { return PlayerPrefs.GetInt("com.outlinegames.unibill.currencies.Money.balance", 0); }
    static int Hard() { return PlayerPrefs.GetInt("com.outlinegames.unibill.currencies.Premium.balance", 0); }
    static void SetSoft(int amount) { PlayerPrefs.SetInt("com.outlinegames.unibill.currencies.Money.balance", amount); }

    // An earlier session that also took the starter gift (a later session takes it silently otherwise).
    void PlayedAndTookTheGift()
    {
        PlayedBefore();
        PlayerPrefs.SetInt("ClaimedStarterGift", 1);
    }

    // 1. Login bonus, the next day: the pane shows the days and their rewards, the day to claim is the one after the
    // last claim, claiming credits its reward (day 3: 5 gems) and the same day cannot be claimed again.
    [Fact]
    public void DailyBonus_NextDayClaimsTheNextDayOnceOnly()
    {
        PlayedAndTookTheGift();
        // Yesterday, in DateTime's default string form. A count of 2 means days 1 and 2 were
        // claimed, so day 3 is due.
        PlayerPrefs.SetString("dailyLastDate", DateTime.Now.AddDays(-1).ToString());
        PlayerPrefs.SetInt("dailyRewardCount", 2);
        LaunchToMenu();
        WaitUntil(() => Shown(Daily) && Shown(Daily + "/Day3/Active"));

        string screen = Screen();
        Assert.Contains("Daily/Day1/rewardText: 100", screen);
        Assert.Contains("Daily/Day3/dayText: DAY 3", screen);
        Assert.Contains("Daily/Day3/rewardText: 5", screen);
        Assert.Contains("Daily/Day7/rewardText: 500", screen);
        Assert.True(Shown(Daily + "/Day2/Used"));
        Do("tap " + Daily + "/Day3");

        Assert.False(Shown(Daily));
        Assert.True(Shown("MenuController/MainMenu"));
        Assert.Equal(5, Hard());
        Assert.Equal(3, PlayerPrefs.GetInt("dailyRewardCount", 0));
        Assert.Contains("CurrencyPanel/_HardText: 5", Screen());

        // A relaunch on the same day must neither show the pane again nor credit day 3 twice.
        Relaunch();
        WaitUntil(() => MenuController.instance != null && Shown("MenuController/MainMenu"));
        // One second in which the pane would have appeared if it were going to.
        Do("wait 1");
        Assert.False(Shown(Daily));
        Assert.Equal(5, Hard());
        NoErrors();
    }

    // 1. Login bonus after a gap of several days: the streak and the week combo start again from day 1.
    [Fact]
    public void DailyBonus_AGapOfSeveralDaysStartsAgainFromDayOne()
    {
        PlayedAndTookTheGift();
        // Three days ago is more than one day's gap, so both the count (4) and the combo (1) must
        // start again.
        PlayerPrefs.SetString("dailyLastDate", DateTime.Now.AddDays(-3).ToString());
        PlayerPrefs.SetInt("dailyRewardCount", 4);
        PlayerPrefs.SetInt("dailyComboCount", 1);
        LaunchToMenu();
        WaitUntil(() => Shown(Daily + "/Day1/Active"));

        Assert.Contains("Daily/Day1/dayText: DAY 1", Screen());
        Assert.False(Shown(Daily + "/Day1/Used"));
        // Escape closes the pane and, as the asserts show, still credits day 1 (100 soft) and
        // counts it.
        Do("key Escape");

        Assert.False(Shown(Daily));
        Assert.Equal(100, Soft());
        Assert.Equal(1, PlayerPrefs.GetInt("dailyRewardCount", 0));
        // A default of -1 tells a saved 0 apart from a missing key.
        Assert.Equal(0, PlayerPrefs.GetInt("dailyComboCount", -1));
        NoErrors();
    }

    // 1. Login bonus, a bike day in a later week: the pane shows the table's bike and claiming unlocks that bike; the week
    // combo multiplies currency rewards only (mend: DailyBonusController multiplied the bike id by the combo too).
    [Fact]
    public void DailyBonus_BikeDayUnlocksTheTablesBikeWhateverTheCombo()
    {
        CopyShippedResources();
        string table = File.ReadAllText(Path.Combine(StandIn.ResourcesFolder, "daily_rewards.tsv"));
        // Day 7's row is rewritten so that its reward is bike 2 (the asserts check carsInfo[2])
        // instead of 500.
        UseResources(("daily_rewards.tsv", table.Replace("7\t500\t0\t0\t0.1", "7\t0\t0\t2\t0.1")));
        PlayedAndTookTheGift();
        PlayerPrefs.SetString("dailyLastDate", DateTime.Now.AddDays(-1).ToString());
        // A count of 6 makes day 7 due; a combo of 5 makes 5 weeks done.
        PlayerPrefs.SetInt("dailyRewardCount", 6);
        PlayerPrefs.SetInt("dailyComboCount", 5);
        LaunchToMenu();
        WaitUntil(() => Shown(Daily + "/Day7/Active"));

        string screen = Screen();
        Assert.True(screen.Contains("Daily/Day7/rewardText: Raptor 600"), screen);
        // 42 = 5 finished weeks × 7 + day 7.
        Assert.Contains("Daily/Day7/dayText: DAY 42", screen);
        // 150 is day 1's 100 with the combo of 5 applied (100 × 1.5), while the bike is not
        // multiplied.
        Assert.Contains("Daily/Day1/rewardText: 150", screen);
        Do("tap " + Daily + "/Day7");

        Assert.True(CarsData.carsInfo[2].available);
        // Only bike 2 unlocks; a multiplied id would unlock another.
        Assert.False(CarsData.carsInfo[3].available);
        Assert.Equal(7, PlayerPrefs.GetInt("dailyRewardCount", 0));
        NoErrors();
    }

    // 2. Daily quest: the main-menu tile shows today's progress and the max-streak reward; Play starts the daily race
    // (the race scene loads; the race itself is the race issue's) and schedules tomorrow's daily notification.
    [Fact]
    public void DailyQuest_TileShowsProgressAndPlayStartsTheDailyRace()
    {
        PlayedAndTookTheGift();
        PlayerPrefs.SetInt("racesPlayed", 1);
        LaunchToMenu();
        WaitUntil(() => Shown(Tile + "/Play"));

        Assert.Contains("DailyQuest/NewPanel/Progress: 0/3", Screen());
        // The MaxReward child's name ends in the enum value of today's max-streak reward.
        Assert.True(Shown(Tile + "/MaxReward" + DailyQuestsManager.GetDailyMaxReward().GetDailyMaxRewardEnum()));
        Assert.False(Shown(Tile + "/CountDown"));
        // Cleared so that the notification found below can only come from this tap.
        StandInPlatform.DeviceCalls.Clear();
        // the tap without the frames a typed command runs after it: the test stops where the race's loader scene loads
        StandIn.Tap("MenuController/MainMenu/DailyQuest");
        WaitUntil(() => StandIn.ActiveSceneName != "MainMenu");
        Assert.Equal("loader_scene", StandIn.ActiveSceneName);
        Assert.Equal(Global.RaceTypeEnum.dailyRace, Global.raceMode);
        Assert.Equal(Global.PlayModeType.daily_race, Global.playModeType);
        // Tomorrow at 08:00 local time.
        DateTime tomorrow8 = DateTime.Today.AddDays(1).AddHours(8);
        AssertScheduled(2, tomorrow8, "Your daily race is ready!");
        NoErrors();
    }

    // 2. Daily quest: after a race the wait counts down and a rewarded video skips it; after the day's last race the
    // tile waits for tomorrow without a video.
    [Fact]
    public void DailyQuest_AfterARaceTheWaitCountsDownAndAVideoSkipsIt()
    {
        PlayedAndTookTheGift();
        PlayerPrefs.SetInt("racesPlayed", 1);
        // Today's date, so the saved win counts for this day.
        PlayerPrefs.SetString("DailyQuestDay", DateTime.Today.ToBinary().ToString());
        PlayerPrefs.SetInt("DailyQuestWins", 1);
        // 30 minutes ahead; a second or more may pass before the tile draws, hence 29 or 30 in the
        // pattern below.
        PlayerPrefs.SetString("DailyQuestCooldown", DateTime.Now.AddMinutes(30).ToBinary().ToString());
        LaunchToMenu();
        WaitUntil(() => Shown(Tile + "/WatchVideo"));

        string screen = Screen();
        Assert.Contains("DailyQuest/NewPanel/Progress: 1/3", screen);
        Assert.Matches(@"WatchVideo/Time: 00:(29|30):\d\d", screen);
        Assert.False(Shown(Tile + "/Play"));
        Do("press DailyQuest.WatchVideo");
        WaitUntil(() => Shown(Tile + "/Play"));
        Assert.False(Shown(Tile + "/WatchVideo"));

        // 3 wins is the day's full progress (x/3): no video, only the countdown to midnight.
        PlayerPrefs.SetInt("DailyQuestWins", 3);
        Relaunch();
        WaitUntil(() => Shown(Tile + "/CountDown"));
        Assert.False(Shown(Tile + "/WatchVideo"));
        Assert.False(Shown(Tile + "/ProgressBar"));
        // Only the hours are compared, since the minutes may roll over between the tile's draw and
        // this line.
        TimeSpan left = DateTime.Today.AddDays(1) - DateTime.Now;
        Assert.Contains(string.Format("CountDown/Time: {0:00}:", left.Hours), Screen());
        NoErrors();
    }

    // 3. Player level: XP from an upgrade raises the level by the level table; the level-up window grants the normal reward,
    // and the premium one after a rewarded video; the bar shows the new level.
    [Fact]
    public void Level_UpgradeXpLevelsUpAndTheWindowGrantsNormalThenPremiumReward()
    {
        PlayedAndTookTheGift();
        SetSoft(1000);
        PlayerPrefs.SetInt("PlayerLevel", 1);
        // 95 XP plus the upgrade's XP crosses level 1's threshold and leaves 5 on level 2.
        PlayerPrefs.SetInt("PlayerExpCurrentLevel", 95);
        LaunchToMenu();
        Do("press MenuController.OpenGarage");
        Do("wait 1");
        Do("press GarageController.TryUpgradeSpeed");
        Do("tap MenuController/PopupBuy/Confirm");

        WaitUntil(() => Shown("MenuController/PlayerLevelWindow"));
        Assert.Equal(2, PlayerPrefs.GetInt("PlayerLevel", 0));
        Assert.Equal(5, PlayerPrefs.GetInt("PlayerExpCurrentLevel", 0));
        // 1000 − 500 for the upgrade + 200 normal level-up reward, credited as the window opens.
        Assert.Equal(1000 - 500 + 200, Soft());
        Do("wait 3");
        Assert.Contains("PlayerLevelWindow/Level: 2 lvl", Screen());
        WaitUntil(() => Shown("MenuController/PlayerLevelWindow/WatchVideo"));

        // The premium amounts are read from the game, so the test holds whatever the table gives.
        PlayerLevelUpRewardPremium premium = PlayerLevelManager.Instance.lastRewardPremium;
        int soft = Soft(), hard = Hard();
        Do("press PlayerLevelWindow.WatchVideo");
        Assert.Equal(soft + premium.softAmmount, Soft());
        Assert.Equal(hard + premium.hardAmmount, Hard());
        Do("wait 3");
        Do("key Escape");
        Do("key Escape");
        Assert.False(Shown("MenuController/PlayerLevelWindow"));
        Assert.Contains("PlayerLevelUpBarItem/lvlLabel: LV. 2", Screen());
        NoErrors();
    }

    // 4. Weekly leaderboard: the time to the reset (Sunday 00:00) shows and is written again every second.
    [Fact]
    public void LeaderboardCountdown_ShowsTheResetTimeAndRefreshesEverySecond()
    {
        PlayedAndTookTheGift();
        LaunchToMenu();
        Do("wait 1");
        // Days to the next Sunday 00:00: (7 − day of week) % 7, with 0 (today is Sunday) made 7.
        // Example: Wednesday (3) gives 4.
        TimeSpan left = DateTime.Today.AddDays((7 - (int)DateTime.Today.DayOfWeek) % 7 == 0 ? 7 : (7 - (int)DateTime.Today.DayOfWeek) % 7) - DateTime.Now;
        string expected = string.Format("ResetTime: RESET IN {0}D {1:00}:", (int)left.TotalDays % 7, left.Hours);
        Assert.Contains(expected, Screen());

        // Emptied, then one refresh (1.1 s) later it must be written again.
        MenuController.instance.resetTime.text = "";
        Do("wait 1.1");
        Assert.StartsWith("RESET IN", MenuController.instance.resetTime.text);
        Assert.Equal(left.Hours, TimeManager.instance.TimeToReset.Hours);
        NoErrors();
    }

    // 5. Stage map: the pins show stars and locks from the saved stages, the map scrolls to the current pin, and selecting a
    // pin fills the stage side panel (objective, time, missions, 3-star reward); reopened, the map scrolls to that pin.
    [Fact]
    public void StageMap_PinsShowStarsAndLocksAndSelectingOneFillsTheSidePanel()
    {
        PlayedAndTookTheGift();
        // Stage0 has 3 stars and Stage1 has 1; Stage2 (0) is open but not played, and Stage3 is
        // locked.
        PlayerPrefs.SetInt("stage0", 3);
        PlayerPrefs.SetInt("stage1", 1);
        PlayerPrefs.SetInt("stage2", 0);
        LaunchToMenu();
        Do("press MenuController.OpenGarage");
        Do("wait 1");
        Do("press MenuController.OpenStageSelect");
        Do("wait 1");

        const string Map = "MenuController/StageSelect/Map/Content/";
        Assert.Equal(new[] { 3, 1, 0 }, new[] { ActiveStars(Map + "Stage0"), ActiveStars(Map + "Stage1"), ActiveStars(Map + "Stage2") });
        Assert.False(Shown(Map + "Stage2/Stars/Lock"));
        Assert.True(Shown(Map + "Stage3/Stars/Lock"));
        Assert.False(Shown(Map + "Stage3/Stars/Star1"));
        // The map starts at the current pin, Stage2, compared to 3 decimals.
        Assert.Equal(2f / 59f, Scroll(), 3);

        Do("tap " + Map + "Stage1");
        string screen = Screen();
        Assert.True(screen.Contains("StageBottom/StoreMode/Objective: RACE"), screen);
        Assert.Contains("StageMenu/_StageTime: 90", screen);
        Assert.Contains("StageBottom/_3StarsReward: " + InGameTSVManager.instance.GetReward(1, 3), screen);
        Assert.Contains("StageMenu/_NearMisses: ", screen);

        Do("key Escape");
        Do("press MenuController.OpenStageSelect");
        // Reopened, the map scrolls to the last selected pin, Stage1, not the current one.
        Assert.Equal(1f / 59f, Scroll(), 3);
        NoErrors();
    }

    static int ActiveStars(string pin)
    {
        // The star sprite is private, so it is read by reflection. Inactive stars are included
        // (true), and only those showing the active sprite count.
        var stars = (StarsController)StandIn.FindActive(pin + "/Stars").GetComponent<StarsController>();
        var field = typeof(StarsController).GetField("_ActiveSprite", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        object active = field.GetValue(stars);
        return stars.GetComponentsInChildren<SpriteRenderer>(true).Count(r => r.name.StartsWith("Star") && r.sprite == (Sprite)active);
    }

    static float Scroll()
    {
        return StandIn.FindActive("MenuController/StageSelect/Map").GetComponent<UnityEngine.UI.ScrollRect>().horizontalNormalizedPosition;
    }

    // 6. Notifications: the weekly leaderboard notification (id 0, Sunday 09:00) is scheduled once and stays over later
    // launches, which clear only the pack and daily ids (1, 2); once its reset time has come (or passed unseen) a launch
    // removes it and the next one schedules the following week's (mend: every launch removed id 0, and a reset time missed
    // by more than an hour was never renewed); a starter pack offer schedules its reminder (id 1) an hour before the offer
    // ends (the daily one, id 2, is in the daily quest's test).
    [Fact]
    public void Notifications_LeaderboardAndPackAreScheduledAndRemovedByTheirIds()
    {
        // the pack offer lasts until an hour after the next noon, so that its reminder falls within the day (09:00-21:00)
        CopyShippedResources();
        // Hours to the next noon, plus 1. Example: at 15:xx, (12 − 15 + 24) % 24 + 1 = 22, so the
        // offer ends at 13:xx tomorrow and its reminder falls at 12:xx.
        int hours = (12 - DateTime.Now.Hour + 24) % 24 + 1;
        string packs = File.ReadAllText(Path.Combine(StandIn.ResourcesFolder, "starter_packs.tsv"));
        // Row 1's 48 becomes the hours computed above.
        UseResources(("starter_packs.tsv", packs.Replace("\n1\t2\t3\t1\t0\t48\t", "\n1\t2\t3\t1\t0\t" + hours + "\t")));
        PlayedAndTookTheGift();
        LaunchToMenu();
        Do("wait 1");
        // The first launch clears the pack and daily ids (1, 2).
        Assert.Contains(StandInPlatform.DeviceCalls, c => c.EndsWith("NotificationUnityPlugin._clear(1, true)"));
        Assert.Contains(StandInPlatform.DeviceCalls, c => c.EndsWith("NotificationUnityPlugin._clear(2, true)"));
        DateTime sunday9 = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("RESET_TIME", "0")));
        Assert.Equal(DayOfWeek.Sunday, sunday9.DayOfWeek);
        Assert.Equal(9, sunday9.Hour);
        Assert.True(sunday9 - DateTime.Now > TimeSpan.FromHours(4) && sunday9 - DateTime.Now < TimeSpan.FromDays(7.2));
        AssertScheduled(0, sunday9, "The weekly leaderboard has been reset!");

        Relaunch();
        WaitUntil(() => MenuController.instance != null && Shown("MenuController/MainMenu"));
        Do("wait 1");
        // A later launch must neither clear id 0 nor schedule it again.
        Assert.DoesNotContain(StandInPlatform.DeviceCalls, c => c.Contains("_clear(0,") || c.EndsWith("NotifData.id = 0"));

        // A reset time two hours past: missed by more than an hour, which must still be renewed.
        PlayerPrefs.SetString("RESET_TIME", DateTime.Now.AddHours(-2).ToBinary().ToString());
        Relaunch();
        // The launch removes the passed notification and deletes RESET_TIME; the next launch
        // schedules the following week's.
        WaitUntil(() => MenuController.instance != null && !PlayerPrefs.HasKey("RESET_TIME"));
        Assert.Contains(StandInPlatform.DeviceCalls, c => c.EndsWith("NotificationUnityPlugin._clear(0, true)"));

        // The progress this test relies on for the pack offer to show when the stage select opens.
        PlayerPrefs.SetInt("racesPlayed", 3);
        PlayerPrefs.SetInt("storyProgress", 1);
        Relaunch();
        WaitUntil(() => MenuController.instance != null && Shown("MenuController/MainMenu"));
        Do("press MenuController.OpenGarage");
        Do("wait 1");
        Do("press MenuController.OpenStageSelect");
        Do("wait 1");
        DateTime offerEnd = DateTime.Parse(PlayerPrefs.GetString("packHideDate", ""));
        Assert.Equal(12, offerEnd.AddHours(-1).Hour);
        // 1000 ms of leeway: the offer end is read back from a saved string, which may lose its
        // fraction of a second.
        AssertScheduled(1, offerEnd.AddHours(-1), "Your special offer ends in one hour!", 1000);
        AssertScheduled(0, DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("RESET_TIME", "0"))), "The weekly leaderboard has been reset!");

        // pack reminders (no caller in the game yet): the saved list survives a restart, so no reminder within two hours of a saved
        // one, and a new one takes an id that no saved one holds (mend: the component was saved instead of the list, whose dates
        // could not be saved, and each saved id was checked against a value moving on)
        DateTime noon = DateTime.Today.AddDays(2).AddHours(12);
        Notifications.instance.CreateSpecialPackNotification(noon, "pack_a");
        Notifications.instance.CreateSpecialPackNotification(noon.AddHours(5), "pack_b");
        // pack_a again, five hours after pack_b. The relaunch then checks that the saved list was
        // read back.
        Notifications.instance.CreateSpecialPackNotification(noon.AddHours(10), "pack_a");
        Relaunch();
        WaitUntil(() => MenuController.instance != null && Shown("MenuController/MainMenu"));
        Func<int> scheduled = () => StandInPlatform.DeviceCalls.Count(c => c.EndsWith("_scheduleNotification(com.tbegames.notifications.NotifData)"));
        int before = scheduled();
        // 10.5 h is within two hours of the saved 10 h reminder, so nothing may be scheduled.
        Notifications.instance.CreateSpecialPackNotification(noon.AddHours(10.5), "pack_c");
        Assert.Equal(before, scheduled());
        Notifications.instance.CreateSpecialPackNotification(noon.AddHours(20), "pack_d");
        // 20 h is free, and the new reminder must take an id no saved one holds.
        Assert.EndsWith("NotifData.id = 6", StandInPlatform.DeviceCalls.FindLast(c => c.Contains("NotifData.id = ")));

        // across a daylight saving change the fire time is still the local time asked for (mend: one offset for every date)
        string zone = Environment.GetEnvironmentVariable("TZ");
        // On Unix, .NET reads TZ for the local zone; the cache must be cleared before and after
        // for the change to count. TZ is restored in finally.
        Environment.SetEnvironmentVariable("TZ", "Europe/Berlin");
        TimeZoneInfo.ClearCachedData();
        try
        {
            // January and July of next year: both in the future, on either side of the daylight
            // saving change.
            DateTime winter = new DateTime(DateTime.Now.Year + 1, 1, 15, 12, 0, 0);
            Notifications.instance.CreateNotification(winter, "winter", 3);
            AssertScheduled(3, winter, "winter");
            Notifications.instance.CreateNotification(winter.AddMonths(6), "summer", 4);
            AssertScheduled(4, winter.AddMonths(6), "summer");
        }
        finally
        {
            Environment.SetEnvironmentVariable("TZ", zone);
            TimeZoneInfo.ClearCachedData();
        }
        NoErrors();
    }

    // The rater's trigger: a race left for the menu (here through the pause window's Main Menu, GameInterface.MainMenu).
    private void RaceThenBackToTheMenu()
    {
        Do("press MenuController.OpenGarage");
        Do("press MenuController.OpenStageSelect");
        Do("wait 1");
        Do("press StageController.SelectStage");
        Do("press StageMenu.PlayStage");
        WaitUntil(() => GameController.instance != null && Shown("PauseButton"));
        Do("tap PauseButton");
        Do("tap MainMenu");
        WaitUntil(() => StandIn.ActiveSceneName == "MainMenu" && MenuController.instance != null);
        Do("wait 1");
    }

    // 7. Rate the app: after its trigger (the end of a race) the rater window shows once the session's conditions hold (the
    // config's third game of the session); "later" is saved as a skip; on a later launch the high answer is saved, opens the
    // store link and credits the new window's reward, and the rater does not show again.
    [Fact]
    public void Rater_ShowsWhenItsConditionsHoldLaterThenHighAnswerIsSavedAndRewarded()
    {
        PlayedAndTookTheGift();
        LaunchToMenu();
        Do("wait 1");
        SessionInfo.GameCounter = 1; // the race is the session's second
        RaceThenBackToTheMenu();
        Assert.False(Shown("RaterManager/NewRaterWindow"));

        SessionInfo.GameCounter = 2; // the race is the session's third
        RaceThenBackToTheMenu();
        Assert.True(Shown("RaterManager/NewRaterWindow/Main"));
        Assert.Contains("NewRaterWindow/Main/Soft: 200", Screen());
        Do("key Escape");
        Assert.False(Shown("RaterManager/NewRaterWindow"));
        // Escape on the rater saves one skip.
        Assert.Equal(1, PlayerPrefs.GetInt("RaterSkips", 0));

        Relaunch();
        WaitUntil(() => MenuController.instance != null && Shown("MenuController/MainMenu"));
        SessionInfo.GameCounter = 2; // the race is the session's third
        RaceThenBackToTheMenu();
        int soft = Soft();
        Do("press NewRaterWindow.RateHigh");
        Assert.True(Shown("RaterManager/NewRaterWindow/Thanks"));
        Assert.Equal(1, PlayerPrefs.GetInt("Rater", 0));
        Assert.Contains("market://details?id=com.syrivex.and.best_moto_race", StandInPlatform.OpenedUrls);
        Assert.Equal(soft + 200, Soft());
        Do("press NewRaterWindow.Claim");

        Relaunch();
        WaitUntil(() => MenuController.instance != null && Shown("MenuController/MainMenu"));
        SessionInfo.GameCounter = 2; // the race is the session's third
        RaceThenBackToTheMenu();
        Assert.False(Shown("RaterManager/NewRaterWindow"));
        NoErrors();
    }

    // 7. Rate the app, the low answer: the feedback page sends a mail; the answer is saved and the reward credited, no store.
    [Fact]
    public void Rater_LowAnswerSendsFeedbackAndIsSaved()
    {
        PlayedAndTookTheGift();
        LaunchToMenu();
        Do("wait 1");
        SessionInfo.GameCounter = 2; // the race is the session's third
        RaceThenBackToTheMenu();
        Do("press NewRaterWindow.FeedbackClick");
        Assert.True(Shown("RaterManager/NewRaterWindow/Feedback"));
        Do("press NewRaterWindow.Send");
        // Time for the feedback mail to be sent before the thanks page is checked.
        Do("wait 1.5");

        Assert.True(Shown("RaterManager/NewRaterWindow/Thanks"));
        Assert.Equal(1, PlayerPrefs.GetInt("Rater", 0));
        Assert.Equal(200, Soft());
        Assert.Empty(StandInPlatform.OpenedUrls);
        NoErrors();
    }

    // 8. Starter gift: after the first race the tutorial offers it; the video gives soft and hard currency and the bike.
    [Fact]
    public void StarterGift_VideoGivesSoftHardAndTheBike()
    {
        PlayedBefore();
        PlayerPrefs.SetInt("sessionsCount", 0);
        PlayerPrefs.SetInt("MenuTutorialProgress", 1);
        LaunchToMenu();
        WaitUntil(() => Shown("MenuController/StarterGiftPopup"));

        string screen = Screen();
        Assert.Contains("StarterGiftPopup/VideoOffer/Soft: 1000", screen);
        Assert.Contains("StarterGiftPopup/VideoOffer/Hard: 10", screen);
        Assert.Contains("StarterGiftPopup/NoVideoOffer/Soft: 500", screen);
        Do("tap MenuController/StarterGiftPopup/VideoOffer");

        Assert.Equal(1000, Soft());
        Assert.Equal(10, Hard());
        Assert.True(CarsData.carsInfo[1].available);
        Assert.Equal(1, PlayerPrefs.GetInt("ClaimedStarterGift", 0));
        Assert.True(Shown("MenuController/VideoClaimPopup"));
        Assert.False(Shown("MenuController/StarterGiftPopup"));
        NoErrors();
    }

    // A notification recorded on the device stand-in with its id, time and text.
    static void AssertScheduled(int id, DateTime time, string content, long toleranceMillis = 0)
    {
        var calls = StandInPlatform.DeviceCalls;
        int at = calls.FindLastIndex(c => c.EndsWith("NotifData.id = " + id));
        Assert.True(at >= 0, "no notification " + id + " in:\n" + string.Join("\n", calls));
        // The fire time in milliseconds since 1970-01-01 UTC; the default tolerance of 0 requires
        // an exact match.
        long millis = (long)(time.ToUniversalTime() - new DateTime(1970, 1, 1)).TotalMilliseconds;
        long fires = long.Parse(calls[at + 1].Substring(calls[at + 1].LastIndexOf(' ') + 1));
        Assert.True(Math.Abs(fires - millis) <= toleranceMillis, calls[at + 1] + " expected " + millis);
        Assert.EndsWith("NotifData.title = \"Start The Engine\"", calls[at + 4]);
        Assert.EndsWith("NotifData.content = \"" + content + "\"", calls[at + 5]);
        // The schedule call must come somewhere after the id's record.
        Assert.Contains(calls.Skip(at), c => c.EndsWith("NotificationUnityPlugin._scheduleNotification(com.tbegames.notifications.NotifData)"));
    }

    // The shipped Resources copied to the test's own folder, so a test can change one table.
    void CopyShippedResources()
    {
        string from = StandIn.ResourcesFolder;
        // File.Copy throws if a file is already there, so this runs once per test, before any
        // table is changed.
        foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            string to = Path.Combine(dataFolder, "Resources", Path.GetRelativePath(from, file));
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            File.Copy(file, to);
        }
        // From here on, resources are read from the copy.
        StandIn.ResourcesFolder = Path.Combine(dataFolder, "Resources");
    }
}
