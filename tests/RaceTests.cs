/*
 * Tests the race core by building scene objects by hand, setting distances, positions and times,
 * then calling the controllers and checking their results. The helpers put a fresh GameController
 * into the static GameController.instance with the player's distance and register AI racers on an
 * ObjectivesController, placing each racer on the x axis. The tests share static state:
 * GameController.instance, Global.raceMode, Global.playModeType, PlayerPrefs and
 * TutorialController.tutorialOn. Tests that depend on one of these set it first.
 */
using UnityEngine;
using Xunit;

// Rules of the race core: ranking and elimination against the AI racers, daily mission progress, tilt steering, the riding tutorial.
public class RaceTests : GameTest
{
    // The scene objects are built inactive so that only the code under test runs when frames pass.
    private static T Inactive<T>(string name) where T : Component
    {
        GameObject g = new GameObject(name);
        // Deactivating before AddComponent matters: on an active object Unity would run the
        // component's Awake at once.
        g.SetActive(false);
        return g.AddComponent<T>();
    }

    private static GameController Race(float playerDistance)
    {
        // Replaces the shared singleton, so every controller that reads GameController.instance
        // sees this player distance.
        GameController.instance = Inactive<GameController>("GameController");
        GameController.instance.distanceTravelled = playerDistance;
        return GameController.instance;
    }

    private static AICarControl AI(ObjectivesController mode, string name, float distance)
    {
        AICarControl car = Inactive<AICarControl>(name);
        car.carName = name;
        // The x position is the racer's distance times 1.33, e.g. 100 gives x 133, and is compared
        // with the player's distanceTravelled.
        car.transform.position = new Vector3(distance * 1.33f, 0f, 0f);
        // The carAI list is what AICount, GetLastAICar and RemoveLastAI work on.
        mode.carAI.Add(car);
        return car;
    }

    [Fact]
    public void EliminationTakesOutTheRearmostRiderAndRanksThePlayer()
    {
        Global.raceMode = Global.RaceTypeEnum.storeMode;
        GameController race = Race(150f);
        // ModeManager goes on an active object, and the test relies on its objectivesController
        // being set as soon as AddComponent returns.
        ObjectivesController mode = new GameObject("ModeManager").AddComponent<ModeManager>().objectivesController;
        mode.timeEliminationNext = 10;
        AICarControl slow = AI(mode, "slow", 100f);
        AI(mode, "fast", 200f);

        Assert.Equal(2, mode.AICount());
        Assert.Same(slow, mode.GetLastAICar());
        Assert.False(mode.PlayerIsWorst());
        // The player at 150 still has a racer behind at 100, so the full 10 from
        // timeEliminationNext is returned. Once the player is last, it returns 0.
        Assert.Equal(10f, mode.AddTimeElimination());
        Assert.False(mode.PlayerWinRace());

        // Removes the rearmost racer at 100 and marks it eliminated. The player at 150 is then
        // behind the one left at 200.
        mode.RemoveLastAI();
        Assert.True(slow.isEliminated());
        Assert.Equal(1, mode.AICount());
        Assert.True(mode.PlayerIsWorst());
        Assert.Equal(0f, mode.AddTimeElimination());

        // At 250 the player passes the racer at 200 and leads.
        race.distanceTravelled = 250f;
        Assert.False(mode.PlayerIsWorst());
        Assert.True(mode.PlayerWinRace());

        // With no racers left, the player still counts as winner and is not worst.
        mode.RemoveLastAI();
        Assert.Equal(0, mode.AICount());
        Assert.True(mode.PlayerWinRace());
        Assert.False(mode.PlayerIsWorst());
    }

    [Fact]
    public void RankingIsFrozenWhenThePlayerFinishes()
    {
        GameController race = Race(300f);
        race.raceTime = 40f;
        ObjectivesController mode = new GameObject("ModeManager").AddComponent<ModeManager>().objectivesController;
        AICarControl rival = AI(mode, "rival", 290f);
        Assert.True(mode.PlayerWinRace());
        Assert.True(mode.BetterTimePlayer());

        // The result is fixed at finish. Changes made after FinisGame and StandIn.Step do not move
        // the ranking.
        mode.FinisGame();
        StandIn.Step();

        // The rival crosses the line after the player: the result stays.
        rival.transform.position = new Vector3(400f * 1.33f, 0f, 0f);
        rival.finishRace = true;
        rival.raceTime = 45f;
        race.raceTime = 50f;
        Assert.True(mode.PlayerWinRace());
        Assert.True(mode.BetterTimePlayer());
    }

    [Fact]
    public void RiderWhoFinishedFirstBeatsThePlayer()
    {
        GameController race = Race(300f);
        race.raceTime = 40f;
        ObjectivesController mode = new GameObject("ModeManager").AddComponent<ModeManager>().objectivesController;
        // The rival is ahead, at 310 against 300, and finished in 38 against the player's 40, so
        // it beats the player on both counts.
        AICarControl rival = AI(mode, "rival", 310f);
        rival.finishRace = true;
        rival.raceTime = 38f;

        Assert.False(mode.PlayerWinRace());
        Assert.False(mode.BetterTimePlayer());
        Assert.True(mode.PlayerIsWorst());
    }

    [Fact]
    public void DailyMissionsCountNearMissesAndDistancesUpToTheirCondition()
    {
        // Provides one language and the localized name for the near-miss mission, which
        // LocalizationManager.Init loads.
        UseResources(
            ("LocalizationSettings.json", "{\"languages\":[{\"id\":\"en\",\"resourceId\":\"en\"}]}"),
            ("Languages/langres-en.json", "{\"fontName\":\"\",\"localizedStrings\":[{\"id\":\"gameplay_missions_overtake\",\"text\":\"NEAR MISSES\"}]}"));
        LocalizationManager.Init();
        GameController race = Race(0f);
        // The GUI is hooked into GameInterface.instance before missions.Init, so the missions find
        // it when they are set up.
        GameInterface.instance = Inactive<GameInterface>("GameInterface");
        MissionControllerGUI gui = new GameObject("missions").AddComponent<MissionControllerGUI>();
        // Three empty sprite slots, one for each of the three missions.
        gui.missionSprites = new Sprite[3];
        gui.missionTemplate = Inactive<MissionUI>("line");
        gui.missionTemplate.nameText = gui.missionTemplate.gameObject.AddComponent<TextMesh>();
        gui.missionTemplate.progressText = new GameObject("progress").AddComponent<TextMesh>();
        gui.missionTemplate.progressText.transform.SetParent(gui.missionTemplate.transform);
        gui.missionTemplate.icon = gui.missionTemplate.gameObject.AddComponent<SpriteRenderer>();
        GameInterface.instance.missionControllerGUI = gui;

        // The second argument is the condition. The wrong-way mission, with a condition of 0, gets
        // no UI row.
        StageMission nearMisses = new StageMission(MissionType.OVERTAKE, 3, 0);
        StageMission oneWheel = new StageMission(MissionType.ONE_WHEEL, 100, 0);
        StageMission wrongWay = new StageMission(MissionType.WRONG_WAY, 0, 0);
        MissionController missions = Inactive<MissionController>("MissionController");
        missions.Init(new[] { nearMisses, oneWheel, wrongWay });

        // Four near misses against a condition of 3: progress stops at 3.
        for (int i = 0; i < 4; i++)
            missions.OnOverTake();
        Assert.Equal(3, nearMisses.Progress);
        Assert.Equal("3 / 3", nearMisses.UI.progressText.text);
        Assert.Null(wrongWay.UI);

        // 40 m ridden, 30 of them on one wheel.
        race.distanceTravelled = 10f;
        missions.OnDistanceTravelled_WRONG_WAY();
        race.distanceTravelled = 40f;
        missions.OnDistanceTravelled_ONE_WHEEL();
        missions.OnDistanceTravelled_WRONG_WAY();
        race.distanceTravelled = 50f;
        missions.OnDistanceTravelled_WRONG_WAY();
        // The 30 is 40 minus the 10 at which the first distance call was made. The wrong-way calls
        // at 40 and 50 do not add to it.
        Assert.Equal(30, oneWheel.Progress);
        Assert.Equal("30 / 100", oneWheel.UI.progressText.text);
    }

    [Fact]
    public void TiltSteersProportionallyWithADeadZone()
    {
        GyroControl gyro = new GameObject("Gyro").AddComponent<GyroControl>();
        Assert.Same(gyro, GyroControl.Instance);

        // A tilt of 0.25 steers 0.5, and -0.9 is clamped to -1. A tilt of 0.02 falls in the dead
        // zone and gives 0.
        StandIn.Tilt(0.25f);
        StandIn.Step();
        Assert.Equal(0.5f, gyro.currentInput, 3);

        StandIn.Tilt(-0.9f);
        StandIn.Step();
        Assert.Equal(-1f, gyro.currentInput, 3);

        StandIn.Tilt(0.02f);
        StandIn.Step();
        Assert.Equal(0f, gyro.currentInput, 3);
    }

    [Fact]
    public void TutorialIsShownOnceForEachControlSetUp()
    {
        Global.playModeType = Global.PlayModeType.one_line;
        Race(0f).GameStarted = true;
        TutorialController tutorial = new GameObject("Tutorial").AddComponent<TutorialController>();
        tutorial.steeringHints = new[] { new GameObject("tilt"), new GameObject("arrows"), new GameObject("swipe") };
        // Steering setting 1 selects hint index 1 ("arrows") and leaves the others hidden.
        PlayerPrefs.SetInt("steering", 1);

        Assert.True(TutorialController.ShowTutorial());
        tutorial.StartTutorial();
        Assert.True(TutorialController.tutorialOn);
        Assert.True(tutorial.steeringHints[1].activeSelf);
        Assert.False(tutorial.steeringHints[0].activeSelf);

        // Ending with true records the tutorial as seen for steering 1 only. Setting 2 shows it
        // again, and a daily race never does.
        tutorial.EndTutorial(true);
        Assert.False(TutorialController.tutorialOn);
        Assert.False(TutorialController.ShowTutorial());

        PlayerPrefs.SetInt("steering", 2);
        Assert.True(TutorialController.ShowTutorial());
        Global.playModeType = Global.PlayModeType.daily_race;
        Assert.False(TutorialController.ShowTutorial());
        // Puts back the shared play mode for the other tests.
        Global.playModeType = Global.PlayModeType.one_line;
    }
}
