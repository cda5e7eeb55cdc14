using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Races through the player's scenes: from a stage pin through loader_scene and the race scene to the results and back,
// by typed commands as the player takes them; plus the rules of ranking, near misses, lives and reward sums.
public class RaceJobsTests : PlayerTest
{
    // The stage menu of the first pin, as the player opens it.
    private void ToStage(bool pedal = false, int steering = 0, int bike = 0)
    {
        PlayedBefore();
        // acceleration 1 means pedals and steering 1 means arrows; Play steers by the same values.
        PlayerPrefs.SetInt("acceleration", pedal ? 1 : 0);
        PlayerPrefs.SetInt("steering", steering);
        // The bike index, also used for CarsData.carsInfo.
        PlayerPrefs.SetInt("car", bike);
        LaunchToMenu();
        if (bike > 0)
        {
            // bought, with its nitro upgraded once (bike 0 has no nitro: motorcycles.tsv nitro_avaible)
            CarsData.carsInfo[bike].available = true;
            CarsData.carsInfo[bike].nitro = 1;
        }
        Do("press MenuController.OpenGarage");
        Do("press MenuController.OpenStageSelect");
        Do("wait 1"); // a pin tapped within 0.5 s of the map opening plays at once (StageController.SelectStage)
        Do("press StageController.SelectStage");
    }

    // Play: the briefing in loader_scene, then the race scene; the riding tutorial is passed by steering both ways.
    private string Play(string play = "press StageMenu.PlayStage")
    {
        // Later errors are compared against this count, so errors from the menu are ignored.
        errorsBefore = StandIn.Errors.Count;
        UnityEngine.Random.InitState(8); // the same traffic every run
        // Strips the 6-character "press " prefix, so the argument must begin with it.
        Host.Press(play.Substring("press ".Length));
        WaitUntil(() => StandIn.ActiveSceneName == "loader_scene");
        // Read while loader_scene is active, before the race scene replaces the briefing.
        string briefing = Screen();
        WaitUntil(() => GameController.instance != null && StandIn.ActiveSceneName != "loader_scene");
        // The race begins either with the riding tutorial or already started.
        WaitUntil(() => TutorialController.tutorialOn || GameController.instance.GameStarted);
        if (TutorialController.tutorialOn)
        {
            if (PlayerPrefs.GetInt("acceleration") == 1)
            {
                Do("hold Throttle");
                Do("wait 4");
            }
            // Arrows are held and released in turn; tilt goes left, then right, then level, each
            // followed by 0.3 s.
            string[] steer = PlayerPrefs.GetInt("steering") == 1
                ? new[] { "hold LeftArrow", "release LeftArrow", "hold RightArrow", "release RightArrow" }
                : new[] { "tilt -1", "tilt 1", "tilt 0" };
            foreach (string command in steer)
            {
                Do(command);
                Do("wait 0.3");
            }
        }
        WaitUntil(() => GameController.instance.GameStarted);
        return briefing;
    }

    private void ToTheEnd()
    {
        // 150 s is 4500 frames.
        WaitUntil(() => GameController.instance.gameOver, 150f);
    }

    private static int Soft()
    {
        return (int)ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft);
    }

    private static int Number(string path, string prefix = "")
    {
        string text = StandIn.FindActive(path).GetComponent<TextMesh>().text;
        // The prefix is cut and the rest trimmed: "+ 250" with prefix "+ " gives 250. Separators
        // in the number make int.Parse throw.
        return int.Parse(text.Substring(prefix.Length).Trim());
    }

    [Fact]
    public void StoryRaceFromThePinThroughTheBriefingToTheSummaryAndBackToTheMenu()
    {
        ToStage();
        int before = Soft();
        string briefing = Play();
        Assert.Contains("gameplay/title", briefing); // the objective's title and description
        ToTheEnd();
        WaitUntil(() => Shown("StageSummary") && Shown("distanceRow"), 10f);
        string screen = Screen();
        Assert.Contains("StageSummary/message: SUCCESS!", screen);
        // 5. the bonus objective (stageObjectivesBonus 0: 5 near misses, 100) is judged and its reward shown and credited
        ObjectivesController objectives = ModeManager.Instance.objectivesController;
        Assert.True(objectives.nearMissCount >= 5 && objectives.addSpecialBonus, "near misses: " + objectives.nearMissCount);
        Assert.True(Shown("StageSummary/ResultWindow/bonusReceived") && !Shown("StageSummary/ResultWindow/bonusNoReceived"));
        Assert.Contains("StageSummary/ResultWindow/bonusValueText: 100", screen);
        Assert.Equal(1, PlayerPrefs.GetInt(ObjectivesController.prefsBonusObjective + 0)); // done: not offered again
        Assert.Contains("distanceRow/overallDistance: 15", screen);
        Assert.Equal(3, PlayerPrefs.GetInt("stage0"));
        Assert.Equal(0, PlayerPrefs.GetInt("stage1", -1));
        // the overtake mission (stage_missions 0: 10) follows the race's overtakes; done, it adds its exp to the 3 stars'
        Assert.Equal(10, StageController.Current.Overtake.Progress);
        // Index 2 is the three-star entry; the mission's exp adds to it.
        int exp = InGameTSVManager.instance.ExpForStoryStars(0)[2] + InGameTSVManager.instance.ExpForStoryMission(0);
        Assert.Contains("ResultWindow/expText: + " + exp, screen);
        // what the summary shows in all is what was credited: stage reward, driving cash, bonus objective
        Assert.Equal(Soft() - before, Number("StageSummary/ResultWindow/endMoney"));
        // the double-cash video pays the stage's reward (with its missions) again; the total shown stays what was credited
        int reward = Number("StageSummary/ResultWindow/stageRewardText", "+ ");
        Assert.True(reward > 0);
        int total = Soft() - before;
        WaitUntil(() => Shown("StageSummary/Buttons/DoubleMoney")); // the summary's buttons show when its counting ends
        string offer = StandIn.FindActive("StageSummary/doubleVideoText").GetComponent<TextMesh>().text;
        Do("press ResultWindow.WatchDoubleMoney");
        WaitUntil(() => Soft() - before > total);
        Do("wait 1");
        // The extra pay is at least the stage reward and less than all that was already credited.
        Assert.InRange(Soft() - before - total, reward, total - 1);
        // its button offered the doubled sum that it pays: the stage's reward with the driving bonuses
        Assert.Equal(2 * (Soft() - before - total), int.Parse(System.Text.RegularExpressions.Regex.Match(offer, @"\d[\d,.]*").Value.Replace(",", "").Replace(".", "")));
        Assert.Equal(Soft() - before, Number("StageSummary/ResultWindow/endMoney"));
        NoErrorsSinceMenu();
        // with fewer near misses than asked the stage is still won but the bonus is not earned
        objectives.nearMissCount = 4;
        Assert.True(objectives.Complete());
        Assert.False(objectives.addSpecialBonus);

        Do("press ResultWindow.StageSelect");
        WaitUntil(() => StandIn.ActiveSceneName == "MainMenu" && MenuController.instance != null);
        Assert.Equal(1, StageController.s_currentStageID); // the next stage is the current one
    }

    // The phone's back button on a won story race's summary leaves it for the menu, with the next stage current (once, not twice:
    // the summary and its result window both count up, and only the summary takes the key).
    [Fact]
    public void BackFromTheStorySummaryMakesTheNextStageCurrent()
    {
        ToStage();
        Play();
        ToTheEnd();
        WaitUntil(() => Shown("StageSummary/Buttons/DoubleMoney"));
        // The wait lets the count-up end before the key is sent.
        Do("wait 3");
        Do("key Escape");
        WaitUntil(() => StandIn.ActiveSceneName == "MainMenu" && MenuController.instance != null);
        Assert.Equal(1, StageController.s_currentStageID);
    }

    [Fact]
    public void DrivingThrottleBrakeArrowsAndTheHud()
    {
        ToStage(pedal: true, steering: 1, bike: 1);
        Play();
        PlayerCarControl bike = GameController.instance.playerObj;
        Do("hold Throttle");
        Do("wait 4");
        float fast = bike.currentSpeed;
        Assert.True(fast > 60f, "throttle: " + fast);
        // The speed is shown as three digits: 63.7 gives "063".
        Assert.Contains("Indicators/speed: " + ((int)fast).ToString("000"), Screen());
        Do("release Throttle");
        Do("hold Brake");
        Do("wait 1");
        Do("release Brake");
        // Braking for 1 s must take off more than 10.
        Assert.True(bike.currentSpeed < fast - 10f, "brake: " + bike.currentSpeed);
        Do("hold LeftArrow");
        // Checked with no frame waited: steering follows the hold at once.
        Assert.True(bike.turnValue < 0f);
        Do("release LeftArrow");
        Do("hold RightArrow");
        Assert.True(bike.turnValue > 0f);
        Do("release RightArrow");
        // the nitro and one-wheel stunt (also key N) once the bike is fast enough
        Assert.True(bike.nitroAvailable);
        Do("hold Throttle");
        WaitUntil(() => bike.currentSpeed > 70f);
        Do("tap Nitro");
        Assert.True(OneWheelDrivingButton.IsOnOneWheel);
        WaitUntil(() => !OneWheelDrivingButton.IsOnOneWheel, 10f);
        Assert.True(OneWheelDrivingButton.s_DistanceTravelled > 10f, "stunt: " + OneWheelDrivingButton.s_DistanceTravelled);
        NoErrorsSinceMenu();
    }

    // With automatic acceleration the arrows stand left and right (GameInterface mirrors the right one): the right arrow
    // steers to the curb and does not fire the nitro, which still starts from its key.
    [Fact]
    public void AutomaticAccelerationRightArrowSteersAndNitroStaysItsOwnButton()
    {
        ToStage(pedal: false, steering: 1, bike: 1);
        Play();
        PlayerCarControl bike = GameController.instance.playerObj;
        WaitUntil(() => bike.currentSpeed > 70f);
        // Steering right lowers z; the bike must move more than 1 unit that way.
        float z = bike.transform.position.z;
        Do("hold RightArrow");
        Do("wait 3");
        Assert.True(bike.turnValue > 0f && bike.transform.position.z < z - 1f, "right: " + (bike.transform.position.z - z));
        Assert.False(OneWheelDrivingButton.IsOnOneWheel);
        Do("release RightArrow");
        Do("key N");
        Assert.True(OneWheelDrivingButton.IsOnOneWheel);
        NoErrorsSinceMenu();
    }

    [Fact]
    public void MultiplayerRaceAgainstAiRidersShowsTheRankingAndTheRewardTiers()
    {
        ToStage();
        // the tiers' period (multiplayer_1_15_rewards.reset_time, 24 h) ends a moment after the stage menu shows it
        PlayerPrefs.SetString("_prefsMultiplayerTierStart_0", DateTime.Now.AddHours(-24).AddSeconds(2).Ticks.ToString());
        Do("press StageMenu.SelectMultiplayer");
        const string timer = "StageBottom/MultiplayerTiers/Tiers/Timer/timer/display: ";
        Do("wait 0.1");
        Assert.Contains(timer + "00:00:0", Screen());
        // The period follows DateTime.Now, which frames do not move, so real time must pass.
        System.Threading.Thread.Sleep(2100);
        Do("wait 0.5");
        // a new period: its countdown shows and the tiers are laid out once, not again each frame
        string menu = Screen();
        Assert.Contains(timer + "23:59:5", menu);
        // Exactly two tier rows: the new period lays them out once.
        Assert.Equal(2, menu.Split('\n').Count(line => line.Contains("StageBottom/MultiplayerTiers/Tiers/Tier(Clone)#") && line.Contains("/amount/amountMesh")));
        string briefing = Play();
        Assert.Contains("titleBig/display: MULTIPLAYER", briefing);
        Assert.Contains("opponent1/name", briefing);
        Assert.Matches("opponent1/overall/display: POWER \\d+", briefing);
        Assert.True(ModeManager.Instance.multiplayerController.AICount() > 0);
        // each rider's row of the ranking under its own path: the name beside the position
        string race = Screen();
        // Captures the index of the row named YOU; the position must sit in the row with that same
        // index.
        var you = System.Text.RegularExpressions.Regex.Match(race, @"PlayerList/list/item\(Clone\)#(\d+)/nameText: YOU");
        Assert.True(you.Success, race);
        Assert.Matches(@"item\(Clone\)#" + you.Groups[1].Value + @"/posText: \d", race);
        Assert.True(FindObjects<AICarControl>().Length > 1, "the riders race with the player");
        int before = Soft();
        ToTheEnd();
        WaitUntil(() => Shown("ResultWindow") && Shown("distanceRow"), 10f);
        string screen = Screen();
        Assert.Matches(@"Tiers/Tier\(Clone\)(#\d+)?/amount/amountMesh", screen);
        Do("wait 0.1");
        Assert.Contains("ResultWindow/MultiplayerTiers/Tiers/Timer/timer/display: 23:5", Screen());
        // the tiers' period ends while the results show: the tiers are laid out anew, not added to the old ones
        Func<string, int> tierRows = shown => shown.Split('\n').Count(line => line.Contains("ResultWindow/MultiplayerTiers/Tiers/Tier(Clone)") && line.Contains("/amount/amountMesh"));
        int tiers = tierRows(screen);
        // An end two days past closes the period at once.
        StandIn.FindActive("ResultWindow/MultiplayerTiers/Tiers/Timer").GetComponent<MultiplayerTimer>().end = DateTime.Now.AddDays(-2);
        Do("wait 0.1");
        Assert.Equal(tiers, tierRows(Screen()));
        int total = Soft() - before;
        Assert.Equal(total, Number("ResultWindow/endMoney"));
        // the double-cash video pays the total once more (and not the free video's bonus too); shown is credited
        WaitUntil(() => Shown("ResultWindow/DoubleMoney"));
        Do("press ResultWindow.WatchDoubleMoney");
        WaitUntil(() => Soft() - before > total);
        Do("wait 1");
        // The video pays the total once more, doubling it.
        Assert.Equal(2 * total, Soft() - before);
        Assert.Equal(2 * total, Number("ResultWindow/endMoney"));
        NoErrorsSinceMenu();
    }

    // A maxed Titan finds as many riders within the multiplayer range of its overall as the race draws (ai_fever).
    [Fact]
    public void MultiplayerRaceOnAMaxedTitanHasItsRivals()
    {
        ToStage(bike: 3);
        CarInfo titan = CarsData.carsInfo[3];
        // All five stats are set to 5, and Save keeps them.
        titan.speed = titan.acceleration = titan.brake = titan.steer = titan.nitro = 5;
        titan.Save();
        Do("press StageMenu.SelectMultiplayer");
        string briefing = Play();
        Assert.Contains("titleBig/display: MULTIPLAYER", briefing);
        // Opponents are numbered from 1 to opponentsCount.
        for (int i = 1; i <= MultiplayerController.opponentsCount; i++)
        {
            Assert.Matches("opponent" + i + "/name: \\w+", briefing);
        }
        Assert.Equal(MultiplayerController.opponentsCount, ModeManager.Instance.multiplayerController.AICount());
        NoErrorsSinceMenu();
    }

    // A story race lost on time: the over-100 time and the score stop at its end, however long the skip window waits,
    // and the wallet grows by the summary's sum.
    [Fact]
    public void LostRaceStopsCountingAtItsEnd()
    {
        PlayerPrefs.SetInt("storyProgress", 1);
        PlayerPrefs.SetInt("stage0", 3);
        PlayerPrefs.SetInt("stage1", 0); // opened by the won stage 0 (StarsController.SetStars)
        ToStage();
        Do("tap MenuController/StageSelect/Map/Content/Stage1");
        Do("press StageMenu.PlayStage");
        int before = Soft();
        Play("press GearLockPopup.RaceAnyway"); // the Scout is below the stage's recommended gear
        float start = Time.time;
        ToTheEnd();
        float raceTime = Time.time - start;
        float score = GameController.instance.score;
        // The score must not change while the skip window stays open.
        Do("wait 5");
        Do("press SkipWindow.Close");
        WaitUntil(() => Shown("StageSummary") && Shown("distanceRow"), 10f);
        string screen = Screen();
        Assert.Contains("StageSummary/message: FAILED", screen);
        Assert.Equal(score, GameController.instance.score);
        string over100 = StandIn.FindActive("StageSummary/ResultWindow/over100Row/over100").GetComponent<TextMesh>().text;
        // Invariant culture reads "12.5 s" with a dot in any locale; the time lies between 1 s and
        // the race's length.
        Assert.InRange(float.Parse(over100.Replace(" s", ""), System.Globalization.CultureInfo.InvariantCulture), 1f, raceTime);
        Assert.Equal(Soft() - before, Number("StageSummary/ResultWindow/endMoney"));
        NoErrorsSinceMenu();
    }

    [Fact]
    public void VipRaceAgainstAiRidersCanBeWon()
    {
        ToStage();
        PlayerPrefs.SetInt("com.outlinegames.unibill.currencies.Vip.balance", 100); // VIP level 1 opens the VIP race
        VipModeWindows.playerAmountLvl = 1; // the VIP pane's riders button
        Do("press StageMenu.SelectVipMode");
        Do("press StageMenu.PlayStage");
        Play("press StageMenu.PlayStageVipMode");
        Assert.True(VipModeController.availableAI);
        // the riders finish first; the player who beats their time wins
        foreach (AICarControl ai in FindObjects<AICarControl>())
        {
            SetField(ai, "raceTime", 1000f);
        }
        // The player is moved along x by a third more than VipModeController.distance, so the end
        // comes without riding it.
        GameController.instance.playerObj.transform.position += new Vector3(VipModeController.distance * 1.33f, 0f, 0f);
        ToTheEnd();
        Assert.True(GameController.instance.StageWon);
    }

    [Fact]
    public void PauseResumeRestartAndQuitToTheMenu()
    {
        ToStage();
        Play();
        Do("tap PauseButton");
        Assert.True(Shown("PauseWindow"));
        float distance = GameController.instance.distanceTravelled;
        Do("wait 2");
        // Two paused seconds add no distance.
        Assert.Equal(distance, GameController.instance.distanceTravelled);
        // the options replace the pause window; their Resume takes the race on
        Do("tap Options");
        Do("tap OptionWindow/Lights");
        Assert.Contains("OptionWindow/Lights/value: OFF", Screen());
        // The default 1 makes a missing key fail the check.
        Assert.Equal(0, PlayerPrefs.GetInt("lights", 1));
        Do("tap OptionWindow/Resume");
        Do("wait 4");
        Assert.True(GameController.instance.distanceTravelled > distance);
        Do("tap PauseButton");
        GameController first = GameController.instance;
        Do("tap Restart");
        // A restart builds a new GameController, so the old instance must not pass.
        WaitUntil(() => GameController.instance != null && GameController.instance != first && GameController.instance.GameStarted);
        // The restarted race starts below the distance reached before.
        Assert.True(GameController.instance.distanceTravelled < distance);
        Do("tap PauseButton");
        Do("tap MainMenu");
        WaitUntil(() => StandIn.ActiveSceneName == "MainMenu" && MenuController.instance != null);
        NoErrorsSinceMenu();
    }

    [Fact]
    public void DailyRaceFromTheDailyQuestToItsSummary()
    {
        PlayedBefore();
        LaunchToMenu();
        int before = Soft();
        errorsBefore = StandIn.Errors.Count;
        UnityEngine.Random.InitState(8);
        Do("press DailyQuest.PlayDailyQuest");
        WaitUntil(() => GameController.instance != null && GameController.instance.GameStarted);
        // the clock runs down and each time gate passed adds time
        float last = GameController.instance.gameTime;
        // The clock falls about 0.033 s per frame, so any rise of more than 1 s between frames
        // counts as a gate.
        bool gate = false;
        WaitUntil(() =>
        {
            float now = GameController.instance.gameTime;
            gate |= now > last + 1f;
            last = now;
            return GameController.instance.gameOver;
        }, 150f);
        Assert.True(gate, "no time gate added time");
        WaitUntil(() => Shown("DailyQuestSummary"));
        string screen = Screen();
        Assert.Contains("DailyQuestSummary/overallDistance: ", screen);
        Assert.Contains("DailyRewards/DailyReward(Clone)#1/amount/rewardAmount", screen);
        Assert.True(Soft() > before);
        Assert.DoesNotContain("livesText: -", screen);
        NoErrorsSinceMenu();
    }

    // 3 + 7. A crash at speed costs a life; on the last life it ends the race; the revive window offers a video, hard
    // currency or skip; the video restores the race once, so the next game-over crash goes to the results.
    [Fact]
    public void CrashesCostLivesTheLastEndsTheRaceAndOneReviveRestoresIt()
    {
        ToStage();
        PlayerPrefs.SetInt("com.outlinegames.unibill.currencies.Vip.balance", 100); // VIP level 1 opens the VIP race
        VipModeWindows.playerAmountLvl = 1;
        Do("press StageMenu.SelectVipMode");
        Do("press StageMenu.PlayStage");
        Play("press StageMenu.PlayStageVipMode");
        Assert.True(PlayerCarControl.LifeAmount >= 1);
        // Each crash above the last life costs exactly one life and does not end the race.
        while (PlayerCarControl.LifeAmount > 1)
        {
            int lives = PlayerCarControl.LifeAmount;
            CrashIntoTraffic();
            Assert.Equal(lives - 1, PlayerCarControl.LifeAmount);
            Assert.False(GameController.instance.gameOver);
            Do("wait 2");
            // The HUD gets 2 s to show the new count.
            Assert.Contains("livesText: " + (lives - 1), Screen());
        }
        CrashIntoTraffic();
        Assert.True(GameController.instance.gameOver);
        WaitUntil(() => Shown("ReviveWindow"), 3f);
        Assert.True(Shown("ReviveWindow/VideoRevive") && Shown("ReviveWindow/HardRevive") && Shown("ReviveWindow/Skip"));
        // The price comes from the table for the current stage.
        Assert.Contains("ReviveWindow/HardRevive/price: " + InGameTSVManager.instance.ReviveHardCost(StageController.s_currentStageID), Screen());
        float distance = GameController.instance.distanceTravelled;
        // no gems: the hard revive's popup says so and its button closes it, back to the offers
        Do("tap HardRevive");
        Assert.Contains("ReviveWindow/Popup/message: Not enough gems to continue", Screen());
        Do("tap ReviveWindow/Popup/OK");
        Assert.False(Shown("ReviveWindow/Popup"));
        Do("tap VideoRevive");
        WaitUntil(() => !GameController.instance.gameOver && !GameController.instance.isPaused && GameController.instance.playerObj.isMoving, 10f);
        Assert.False(Shown("ReviveWindow"));
        Do("wait 2");
        Assert.True(GameController.instance.distanceTravelled > distance);
        // After the one revive, game over goes to the results with no offer.
        CrashIntoTraffic();
        Assert.True(GameController.instance.gameOver);
        WaitUntil(() => Shown("ResultWindow"), 5f);
        Assert.False(Shown("ReviveWindow"));
        NoErrorsSinceMenu();
        // once the results have counted up, the phone's back button leaves them for the menu
        Do("wait 3");
        Do("key Escape");
        WaitUntil(() => StandIn.ActiveSceneName == "MainMenu" && MenuController.instance != null);
    }

    // The day's second race has two-way traffic: over 100, wrong way and the one-wheel stunt show at once (the first of them
    // leaves the row), then end one by one; the one that left ends last without upsetting the row.
    [Fact]
    public void RaceBonusesShownAtOnceEndOneByOne()
    {
        PlayedBefore();
        PlayerPrefs.SetInt("acceleration", 1);
        PlayerPrefs.SetInt("racesPlayed", 1);
        // Marks today as a day with a daily race already played.
        PlayerPrefs.SetString("DailyQuestDay", DateTime.Today.ToBinary().ToString());
        PlayerPrefs.SetInt("DailyQuestWins", 1);
        PlayerPrefs.SetInt("car", 1);
        LaunchToMenu();
        CarsData.carsInfo[1].available = true;
        CarsData.carsInfo[1].nitro = 1;
        Play("press DailyQuest.PlayDailyQuest");
        GameController race = GameController.instance;
        Do("hold Throttle");
        WaitUntil(() => race.over100TimeCurr > 0.5f);
        // Tilting left puts the bike against the traffic.
        Do("tilt -1");
        WaitUntil(() => race.oppositeDirectionTimeCurr > 0.3f);
        Do("tilt 0");
        Do("key N");
        // All three bonuses run at the same moment.
        Assert.True(OneWheelDrivingButton.IsOnOneWheel && race.over100TimeCurr > 0f && race.oppositeDirectionTimeCurr > 0f);
        Do("tilt 1");
        // Tilting right brings the bike back to its own side.
        WaitUntil(() => race.oppositeDirectionTimeCurr <= 0f);
        Do("tilt 0");
        WaitUntil(() => !OneWheelDrivingButton.IsOnOneWheel);
        Do("release Throttle");
        Do("hold Brake");
        // Braking takes the bike below 100, which ends the over-100 time.
        WaitUntil(() => race.over100TimeCurr <= 0f);
        Do("wait 0.5");
        NoErrorsSinceMenu();
    }

    // Puts a traffic car on the bike once it rides fast and is no longer blinking from an earlier crash.
    private void CrashIntoTraffic()
    {
        PlayerCarControl bike = GameController.instance.playerObj;
        int lives = PlayerCarControl.LifeAmount;
        // The bike and the chosen car must both be past their blinking, or the crash might not
        // count.
        WaitUntil(() => bike.isMoving && bike.currentSpeed > 90f && !bike.CarBlink() && FindObjects<TrafficCar>().Any(c => !c.CarBlink()), 30f);
        TrafficCar car = FindObjects<TrafficCar>().First(c => !c.CarBlink());
        // The car is placed 1 unit along x from the bike.
        car.transform.position = bike.transform.position + new Vector3(1f, 0f, 0f);
        WaitUntil(() => PlayerCarControl.LifeAmount < lives || GameController.instance.gameOver, 2f);
    }

    // Near misses go on counting after the car being passed is destroyed (driving.md G3).
    [Fact]
    public void NearMissesCountAfterTheCarBeingPassedIsDestroyed()
    {
        ToStage();
        Play();
        PlayerCarControl bike = GameController.instance.playerObj;
        WaitUntil(() => (bool)GetField(bike, "overTaking"), 60f);
        // Unity destroys objects at the end of the frame, so the check comes after a short wait.
        UnityEngine.Object.Destroy(((Component)GetField(bike, "overTakingCar")).gameObject);
        Do("wait 0.2");
        Assert.False((bool)GetField(bike, "overTaking"));
    }

    // A near miss keeps the combo going for the score table's reset_t (the road cleared after it, so that no other follows):
    // three quarters of it later the combo still counts, and it ends when the window is over.
    [Fact]
    public void NearMissComboLastsItsWindow()
    {
        ToStage();
        Play();
        PlayerCarControl bike = GameController.instance.playerObj;
        WaitUntil(() => bike.overTakedCurrent > 0, 60f);
        float start = Time.time;
        // With a 2 s window, the combo is checked alive at 1.5 s and ended at 2.1 s.
        float window = InGameTSVManager.instance.ResetT;
        Action<float> rideOnAnEmptyRoadUntil = end =>
        {
            while (Time.time - start < end)
            {
                // Traffic is cleared every frame, so no new near miss restarts the combo.
                Array.ForEach(FindObjects<TrafficCar>(), car => UnityEngine.Object.Destroy(car.gameObject));
                StandIn.Step();
            }
        };
        rideOnAnEmptyRoadUntil(0.75f * window);
        Assert.True(bike.currentSpeed >= 100f && bike.overTakedCurrent > 0, "the combo ended before its window");
        rideOnAnEmptyRoadUntil(1.05f * window);
        Assert.Equal(0, bike.overTakedCurrent);
    }

    private static T[] FindObjects<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectsOfType<T>();
    }

    private static object GetField(object target, string name)
    {
        // The field may be private; an unknown name throws NullReferenceException.
        return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
    }

    private static void SetField(object target, string name, object value)
    {
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    // Errors logged before the race are the menu's business.
    private int errorsBefore;

    private void NoErrorsSinceMenu()
    {
        // Only errors after the mark are listed, each cut to 6 lines, with duplicates dropped.
        Assert.True(StandIn.Errors.Count == errorsBefore, string.Join("\n---\n", StandIn.Errors.Skip(errorsBefore).Select(e => string.Join("\n", e.Split('\n').Take(6))).Distinct()));
    }
}
