/*
 * Checks the shipped data and configuration by running the game's own loaders and querying what
 * they produce. Boot builds a minimal scene of CarsData and InGameTSVManager, then steps one frame
 * so that Start loads the tables. TablesRead recovers which tables were read from the .tsv copies
 * left in persistentDataPath. UseShippedTablesWithout repoints StandIn.ResourcesFolder, so it must
 * run before Boot. The checks cover table values, counts and ranges, and then the localization,
 * parameter, ad config, kill switch and rater loaders, the last two reading the content server's
 * files from the repository.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using MIVEFEN.Ads;
using MIVEFEN.Ads.Internal;
using MIVEFEN.GoogleDriveAccess;
using MIVEFEN.ProjectPluginParameters;
using MIVEFEN.Rater.Controller;
using UnityEngine;
using Xunit;

// The data that ships (src/Assets/Resources and the content server's files), read through the game's own loaders.
public class DataTests : GameTest
{
    // The bikes that the boot scene gives CarsData.cars, in its order (index = motorcycles ID; the police bike last).
    static readonly string[] Bikes = { "Car1", "Car2", "Car3", "Car4", "Police" };

    // The tables in the order InGameTSVManager.GenerateData loads them.
    static readonly string[] Tables =
    {
        "prize_lootbox_system", "lootbox_system", "tutorial", "vip_system", "shop_bundle", "ads_management", "motorcycles",
        "daily_rewards", "sku", "shop", "starterGiftPopup", "maps", "cash_mode", "steering", "buy_order", "traffic", "difficulty",
        "score", "camera_and_animations", "one_wheel_mechanic", "curved_world", "stage_difficulty", "stage_missions", "stage_stars",
        "starter_packs", "rubber_banding", "first_multiplayer", "multiplayer_bot", "multiplayer_avatar", "multiplayer_name",
        "multiplayer_pin_movement", "stageObjectives", "ai_fever", "fixed_traffic", "multiplayer_1_15", "multiplayer_1_15_rewards",
        "stageObjectivesBonus", "vip_mode", "level_up_events_vip", "level_up_events_multi", "level_up_lvls",
        "level_up_reward_premium", "level_up_reward_normal", "level_up_events_moto", "level_up_events_story",
        "level_up_events_cash", "level_up_events_daily", "level_up_stages"
    };

    // What the boot scene holds for the tables: InGameTSVManager and CarsData with its bikes; the first frame runs Start.
    static InGameTSVManager Boot()
    {
        // CarsData is created and filled before the frame step, so its cars array is already in
        // place when Start writes prices into it.
        CarsData cars = new GameObject("CarsData").AddComponent<CarsData>();
        // One-element colour and decal arrays give each entry arrays that are not null; only the
        // names come from Bikes.
        cars.cars = Bikes.Select(name => new CarsData.CarData { name = name, paintColors = new Color[1], decals = new Decal[1] }).ToArray();
        InGameTSVManager tables = new GameObject("InGameTSVManager").AddComponent<InGameTSVManager>();
        // Without this step Start never runs, no table is loaded and TablesRead returns nothing.
        StandIn.Step();
        return tables;
    }

    // LoadFromResources keeps a copy of each table it reads in persistentDataPath.
    string[] TablesRead()
    {
        // Directory.GetFiles gives no guaranteed order, so callers sort both sides before
        // comparing.
        return Directory.GetFiles(Application.persistentDataPath, "*.tsv").Select(Path.GetFileNameWithoutExtension).ToArray();
    }

    // Points Resources at a copy of the shipped tables that lacks one.
    void UseShippedTablesWithout(string missing)
    {
        // The copy lives under dataFolder/Resources, so it only affects the current test's data
        // folder.
        string folder = Path.Combine(dataFolder, "Resources");
        Directory.CreateDirectory(folder);
        // Only .tsv files are copied, so the new folder holds no other resources.
        foreach (string file in Directory.GetFiles(StandIn.ResourcesFolder, "*.tsv"))
        {
            // The match is exact on the name without extension: "stage_difficulty" drops only
            // stage_difficulty.tsv.
            if (Path.GetFileNameWithoutExtension(file) != missing)
            {
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            }
        }
        // Every later load through Resources reads this folder, which is why the switch has to
        // happen before Boot.
        StandIn.ResourcesFolder = folder;
    }

    [Fact]
    public void StartLoadsEveryTableFromTheShippedFiles()
    {
        InGameTSVManager tables = Boot();

        Assert.Empty(StandIn.Errors);
        // Ordinal sorting on both sides compares the sets of names only, so a table missing from
        // Tables or an extra one read by GenerateData fails here.
        Assert.Equal(Tables.OrderBy(t => t, StringComparer.Ordinal), TablesRead().OrderBy(t => t, StringComparer.Ordinal));
        Assert.Same(tables, InGameTSVManager.instance);
        // One boot counts one session.
        Assert.Equal(1, Global.SessionsCount);
    }

    [Fact]
    public void MissingStageTableLeavesTheEarlierTablesAnswering()
    {
        // stage_difficulty sits at index 21 of Tables, so the failure happens after 21 tables have
        // loaded.
        UseShippedTablesWithout("stage_difficulty");

        InGameTSVManager tables = Boot();

        // Resources.Load gives null, LoadFromResources reads _TextAsset.text: Start ends there, the tables before it are loaded.
        string error = Assert.Single(StandIn.Errors);
        Assert.Contains("NullReferenceException", error);
        Assert.Contains("LoadFromResources", error);
        // With at = 21, Take(at) yields the 21 names before stage_difficulty, and exactly those
        // copies must exist.
        int at = Array.IndexOf(Tables, "stage_difficulty");
        Assert.Equal(Tables.Take(at).OrderBy(t => t, StringComparer.Ordinal), TablesRead().OrderBy(t => t, StringComparer.Ordinal));
        // These getters answer from tables loaded before the failure; values like these prove that
        // the earlier loads survived the exception.
        Assert.Equal(10, tables.CashDistance(0));
        Assert.Equal(3000, tables.GetCarPrice(1));
        // the serialized list stays as the component was made (empty): stage lookups find no row
        Assert.Equal(0, tables.StagesCount);
        // With no rows, a stage lookup throws instead of returning a default scene type.
        Assert.Throws<InvalidOperationException>(() => tables.StageSceneType(0));
    }

    [Fact]
    public void GarageAndBikesAnswerFromMotorcyclesAndSteering()
    {
        InGameTSVManager tables = Boot();

        // CarsData: the scene's bikes in table order, prices from the table, the free one owned, the police bike not for sale.
        Assert.Equal(Bikes, CarsData.instance.cars.Select(c => c.name));
        // Bike 0 is free and the police bike is last at 0; the middle bikes cost 3000, 9000 and
        // 20000.
        Assert.Equal(new[] { 0, 3000, 9000, 20000, 0 }, CarsData.instance.cars.Select(c => c.price));
        // carsInfo has one entry fewer than cars, leaving the police bike out of the garage's
        // purchasable set.
        Assert.Equal(4, CarsData.carsInfo.Length);
        Assert.True(CarsData.carsInfo[0].available);
        Assert.False(CarsData.carsInfo[1].available);

        Assert.Equal(30, tables.GetCarPremiumPrice(1));
        Assert.Equal(500, tables.GetSpeedUpgradePrice(0, 0));
        Assert.Equal(400, tables.GetAccelerationUpgradePrice(0, 0));
        Assert.Equal(300, tables.GetBrakingUpgradePrice(0, 0));
        Assert.Equal(350, tables.GetSteeringUpgradePrice(0, 0));
        Assert.Equal(5, tables.GetSpeedUpgradesCount(0));
        Assert.False(tables.NitronAvaible(0));
        Assert.True(tables.NitronAvaible(3));
        Assert.Equal(200, tables.GetColorPrice(0, 1));

        // steering: a row for each bike and steering type, five gears each
        for (int type = 0; type < 3; type++)
        {
            // The getters below are expected to pick their rows by the saved steering type, so the
            // type is written before each inner loop.
            PlayerPrefs.SetInt("steering", type);
            for (int bike = 0; bike < Bikes.Length; bike++)
            {
                Assert.Equal(5, tables.GetGearsCount(bike));
                Assert.True(tables.GetVelocityCarsMax(bike) > 0);
                Assert.True(tables.ColliderHeight(bike) > 0);
            }
        }
    }

    // ai_fever: every bike that the player rides, at every upgrade level the garage allows, finds as many riders within each
    // multiplayer range of its overall as the race draws.
    [Fact]
    public void EveryBikeAtEveryUpgradeLevelFindsItsMultiplayerRivals()
    {
        InGameTSVManager tables = Boot();
        // Stages share multiplayer IDs, so the IDs are deduplicated, turned into (min, max) pairs
        // and deduplicated again, and each distinct range is checked once.
        var ranges = Enumerable.Range(0, tables.StagesCount).Select(tables.GetMultiplayerID).Distinct()
            .Select(id => (min: tables.GetMultiplayerOverallRangeMin(id), max: tables.GetMultiplayerOverallRangeMax(id))).Distinct().ToList();
        for (int bike = 0; bike < CarsData.carsInfo.Length; bike++)
        {
            var overalls = new HashSet<int>();
            // Range(0, count + 1) covers levels 0..count inclusive; for example, 5 speed upgrades
            // give levels 0 to 5.
            int[] counts = { tables.GetSpeedUpgradesCount(bike), tables.GetAccelerationUpgradesCount(bike), tables.GetBrakingUpgradesCount(bike),
                tables.GetSteeringUpgradesCount(bike), tables.GetNitroUpgradesCount(bike) };
            foreach (int speed in Enumerable.Range(0, counts[0] + 1))
            foreach (int acc in Enumerable.Range(0, counts[1] + 1))
            foreach (int brake in Enumerable.Range(0, counts[2] + 1))
            foreach (int steer in Enumerable.Range(0, counts[3] + 1))
            foreach (int nitro in Enumerable.Range(0, counts[4] + 1))
            {
                // Many upgrade combinations give the same overall, and the HashSet keeps each
                // value once, so the rival search runs once per distinct overall.
                overalls.Add(GarageController.GetOverall(bike, speed, acc, brake, steer, nitro));
            }
            foreach (int overall in overalls)
            {
                foreach (var range in ranges)
                {
                    // The window runs from overall - min to overall + max; for example, overall
                    // 100 with a range of (10, 20) searches 90..120.
                    int[] riders = tables.GetCarsIDOverall(overall - range.min, overall + range.max, MultiplayerController.opponentsCount);
                    // Counting distinct rows catches a lookup that fills the race by repeating the
                    // same rider.
                    Assert.Equal(MultiplayerController.opponentsCount, riders.Distinct().Count());
                    // each on its own bike at its own row's upgrades (the POWER that the briefing shows)
                    foreach (int rider in riders)
                    {
                        // Each rider ID is a row; its power is recomputed with the same GetOverall
                        // used for the player, from that row's bike and upgrade levels.
                        int power = GarageController.GetOverall(tables.GetCarIDMultiplayer(rider), tables.GetUpgradeLevelSpeed(rider), tables.GetUpgradeLevelAcc(rider),
                            tables.GetUpgradeLevelBrake(rider), tables.GetUpgradeLevelSteering(rider), tables.GetUpgradeLevelNitro(rider));
                        Assert.InRange(power, overall - range.min, overall + range.max);
                    }
                }
            }
        }
    }

    // traffic: a car that has just been spawned is drawn with its modified chance, which a table may make higher than its
    // default one; every number that the spawner draws below the list's total still picks a car.
    [Fact]
    public void EveryDrawBelowTheTotalChancePicksATrafficCar()
    {
        // The shipped text is read before the redirect, because afterwards ResourcesFolder points
        // at a copy without traffic.tsv.
        string traffic = File.ReadAllText(Path.Combine(StandIn.ResourcesFolder, "traffic.tsv"));
        UseShippedTablesWithout("traffic");
        // This raises the fifth field of the row starting 0, 0, 0.5, 2 from 0.25 to 0.9; if the
        // pattern is absent, Replace returns the text unchanged.
        File.WriteAllText(Path.Combine(StandIn.ResourcesFolder, "traffic.tsv"), traffic.Replace("\n0\t0\t0.5\t2\t0.25\t", "\n0\t0\t0.5\t2\t0.9\t"));
        InGameTSVManager tables = Boot();
        // The spawn list is built for the current play mode, so the mode is set before
        // CreateSpawnCarsTable.
        Global.playModeType = Global.PlayModeType.one_line;
        tables.CreateSpawnCarsTable();
        // A fixed seed makes the 100 draws the same on every run.
        UnityEngine.Random.InitState(1);
        for (int i = 0; i < 100; i++)
        {
            int car = tables.GetCarIDToSpawn(UnityEngine.Random.Range(0f, tables.SpawnListTotalChance));
            // Every draw must map to a valid index in the spawn list.
            Assert.InRange(car, 0, tables.SpawnListSize - 1);
        }
    }

    [Fact]
    public void EveryStageThatTheCodeCanReachHasItsRows()
    {
        InGameTSVManager tables = Boot();

        // "next stage" is offered while s_currentStageID < 59 (ResultWindow, StageSummary, SkipWindow): stages 0..59
        Assert.Equal(60, tables.StagesCount);
        var maps = new HashSet<Global.SceneType>();
        for (int stage = 0; stage < tables.StagesCount; stage++)
        {
            maps.Add(tables.StageSceneType(stage));
            // The scene type cast to int is the map index that MapPrice takes, the same indices
            // 0..3 checked later.
            Assert.True(tables.MapPrice((int)tables.StageSceneType(stage)) >= 0);
            Assert.InRange((int)tables.StagePlayMode(stage), 0, 2);
            Assert.True(tables.StageFinishDistance(stage) > 0);
            Assert.True(tables.StageInitTime(stage) > 0);
            Assert.Equal(2, tables.TimeGatesDistances(stage).Length);
            // The first-time three-star reward must exceed the repeat reward on every stage.
            Assert.True(tables.GetReward(stage, 3) > tables.GetRewardForRepeating(stage, 3));
            Assert.True(tables.CashDistance(stage) > 0);
            Assert.NotNull(tables.MissionOvertake(stage));
            Assert.Equal(3, tables.ExpForStoryStars(stage).Length);
            // The results are discarded; these two calls only have to succeed for every stage.
            tables.GetFinishOffset(0, stage);
            tables.GetNearMissCount(tables.GetObjectiv(stage));
            Assert.True(tables.GetBonusObjReward(tables.GetBonusObjectiv(stage)) > 0);
            Assert.True(tables.GetMultiplayerSoftWin(tables.GetMultiplayerID(stage)) > 0);
            // AI riders are checked only on stages that enable them, and their bike must be one of
            // the four garage bikes.
            if (tables.GetObjectivesAiEnable(stage))
            {
                foreach (int ai in tables.GetObjectivesIDAI(stage))
                {
                    Assert.InRange(tables.GetCarIDMultiplayer(ai), 0, 3);
                }
            }
        }
        Assert.Equal(4, maps.Count);
        // The recommended gear must rise from the first stage to the last.
        Assert.True(tables.StageGearRecommended(59) > tables.StageGearRecommended(0));

        // the first stage as world.md gives it
        Assert.Equal(Global.SceneType.suburbs, tables.StageSceneType(0));
        Assert.Equal(1500f, tables.StageFinishDistance(0));
        Assert.Equal(new[] { 500f, 1000f }, tables.TimeGatesDistances(0));
        Assert.Equal(300, tables.GetReward(0, 3));
        Assert.Equal(3, tables.GetStars(0, 31f));
    }

    [Fact]
    public void RaceModesDailyBonusShopAndLevelsAnswerFromTheirTables()
    {
        InGameTSVManager tables = Boot();

        // a traffic, difficulty and score row for each play mode
        foreach (Global.PlayModeType mode in Enum.GetValues(typeof(Global.PlayModeType)))
        {
            Global.playModeType = mode;
            tables.CreateSpawnCarsTable();
            Assert.Equal(2, tables.GetSpawnModNum());
        }

        // ads pacing, daily login bonus (IDs 1..7), map prices
        Assert.Equal(2, tables.EntrySessionCounter);
        Assert.Equal(100, tables.DailyRewardSoft(1));
        Assert.Equal(5, tables.DailyRewardHard(3));
        Assert.Equal(500, tables.DailyRewardSoft(7));
        Assert.Equal(0.1f, tables.WeekMultiplier());
        // The map prices are indexed the same way as the scene types in the stage checks above.
        Assert.Equal(new[] { 0, 0, 2000, 4000 }, Enumerable.Range(0, 4).Select(tables.MapPrice));

        // shop: the free case and the products the code names
        Assert.Equal(8, tables.GetAllItemsShop().Count);
        Assert.Equal(1, tables.GetFreeCase().case_id);
        Assert.Equal(5000, tables.GetItemBundle("soft_1").soft_amount);
        Assert.Equal(1, tables.GetItemBundle("com.syrivex.and.best_moto_race.iap.pack1").entry_iap ? 1 : 0);
        // case_id counts from 1 while GetBoxType takes an index from 0, hence the - 1.
        Assert.Equal(1, tables.GetBoxType(tables.GetItemBundle("case_1").case_id - 1));

        // player level, VIP options, tutorial
        Assert.Equal(100, tables.LevelUpExpNeeded(1));
        Assert.Equal(4, tables.GetMaxLvlVipMode());
        Assert.Equal(3, tables.GetTutmulti());
    }

    [Fact]
    public void TsvManagerLoadsTheDailyFreeBikeAndStarterGiftTables()
    {
        // TSVManager is a separate loader; LoadTSV returns one dictionary per row, keyed by column
        // name.
        TSVManager manager = MonoSingleton<TSVManager>.Instance;
        var daily = manager.LoadTSV("dailyQuests");
        var races = manager.LoadTSV("dailyQuestRace");
        var rewards = manager.LoadTSV("dailyQuestsReward");
        var maxRewards = manager.LoadTSV("dailyMaxReward");
        var freeBike = manager.LoadTSV("freeBike");
        var gift = manager.LoadTSV("starterGift");

        Assert.Equal(3, daily.Count);
        Assert.Equal(daily.Count, maxRewards.Count);
        for (int day = 0; day < daily.Count; day++)
        {
            // Multi-value cells are separated by ';'; row_days must equal the number of bikes, so
            // a cell of "0;1;2" needs row_days 3.
            string[] bikes = daily[day]["car_id"].Split(';');
            int[] raceIds = daily[day]["race_id"].Split(';').Select(int.Parse).ToArray();
            int[] rewardIds = daily[day]["reward_daily_id"].Split(';').Select(int.Parse).ToArray();
            Assert.Equal(int.Parse(daily[day]["row_days"]), bikes.Length);
            Assert.All(bikes, b => Assert.Contains(b, Bikes));
            // Race and reward IDs index rows of the other tables from 0, so each must fall within
            // that table's row count.
            Assert.All(raceIds, r => Assert.InRange(r, 0, races.Count - 1));
            Assert.All(rewardIds, r => Assert.InRange(r, 0, rewards.Count - 1));
        }
        Assert.Equal("1500", races[0]["finish_distance"]);
        Assert.Equal("100", rewards[0]["soft_reward"]);
        Assert.Equal("2", maxRewards[2]["car_id"]);
        Assert.Equal("1", freeBike[0]["car_id"]);
        Assert.Equal("2", freeBike[0]["stage_motor_id"]);
        Assert.Equal("1000", gift[1]["soft_start"]);
    }

    [Fact]
    public void LanguagesSettingsAndRaterParametersLoadThroughTheirLoaders()
    {
        typeof(LocalizationManager).GetField("langResource", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);   // another test's translations may be cached
        LocalizationManager.Init();
        Assert.Equal(new[] { "en", "pl" }, LocalizationManager.GetAllDefinedLanguages().OrderBy(l => l));
        LocalizationManager.SwitchTo("en");
        string english = LocalizationManager.GetText("daily_quest");
        // "#ARGH" is treated here as the result for a key with no text.
        Assert.NotEqual("#ARGH", english);
        LocalizationManager.SwitchTo("pl");
        Assert.Equal("pl", LocalizationManager.currentLangId);
        Assert.NotEqual("#ARGH", LocalizationManager.GetText("daily_quest"));
        // A different Polish string shows that SwitchTo changed the text itself and not just
        // currentLangId.
        Assert.NotEqual(english, LocalizationManager.GetText("daily_quest"));
        // Switching back leaves English as the active language for whatever runs next.
        LocalizationManager.SwitchTo("en");

        // Clearing the cached instance makes Lang.instance load again from the shipped data.
        typeof(Lang).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Assert.Equal("PLAY", Lang.instance.play);

        ParameterConfig config = ParameterManager.LoadConfig();
        Assert.Equal("local_android_1", config.Get("apprater_config_id"));
        Assert.Equal("2", config.Get("apprater_cond_gamesession"));

        ADSSettings settings = Resources.Load<ADSSettings>("ADSSettings");
        Assert.False(string.IsNullOrEmpty(settings.rewardedVideoAdUnitId));
        Assert.Equal("", settings.adConfigUrl);

        AdConfigDownloader downloader = AdConfigDownloader.Create(null);
        downloader.Init();
        // IsFinished is true straight after Init, with no frame step, so the shipped config is
        // used without waiting for a download.
        Assert.True(downloader.IsFinished);
        Assert.Contains("shipped", downloader.GetDebugString(false));
        AdConfig.SubConfig ads = downloader.currentConfig.countryGroups[0].defaultConfig;
        Assert.Contains("trigger_interstitial", ads.showTriggers);
        Assert.Equal("counter_gameplay", ads.counters.Single().name);
    }

    // The content server's files live in player/content/<host> of the repository.
    static string ContentFolder()
    {
        // Walks up from the output directory to the file system root and takes the first ancestor
        // that contains the content folder; if none has it, the exception below is thrown.
        for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
        {
            string folder = Path.Combine(dir.FullName, "player", "content", "content.example");
            if (Directory.Exists(folder))
            {
                return folder;
            }
        }
        throw new DirectoryNotFoundException("player/content/content.example");
    }

    [Fact]
    public void ContentServerFilesAreReadByTheKillSwitchAndTheRater()
    {
        // Requests to the host are answered from the repository folder; Boot follows so
        // InGameTSVManager.instance exists to host the coroutine.
        StandInPlatform.MapHost("content.example", ContentFolder());
        Boot();

        // kill switch: the shop's entry offer must be a product of shop_bundle
        InGameTSVManager.instance.StartCoroutine(KIllSwitch.DownloadConfig());
        // Advancing one second of frames lets the download coroutine finish before its saved
        // preferences are read.
        StandIn.Run(1f);
        Assert.Equal(2, PlayerPrefs.GetInt("kill_switchdailyUpdate"));
        Assert.Equal(2, PlayerPrefs.GetInt("multiplayerAvailableServer"));
        Assert.Equal("com.syrivex.and.best_moto_race.iap.pack1", PlayerPrefs.GetString("iap_entry_sku_s3"));
        Assert.True(KIllSwitch.dailyUpdate);

        // rater: local parameters first, then the remote config from apprater_config_url
        typeof(ParameterManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        AppRaterController.Init();
        StandIn.Run(1f);
        string debug = AppRaterController.GetDebugString();
        // A valid config named remote_android_1 shows the remote file replaced the local one.
        Assert.Contains("Config valid: True", debug);
        Assert.Contains("Config name: remote_android_1", debug);
        // Both downloads must finish without logging an error.
        Assert.Empty(StandIn.Errors);
    }
}
