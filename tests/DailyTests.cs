/*
 * Checks the daily quest rules against small hand-written TSV tables, which each test loads in
 * place of the shipped ones. The constructor clears the static load flags and the cached mission,
 * so each test reads its own tables. Saved progress is planted in PlayerPrefs through KeepProgress
 * before DailyQuestsManager.Init or a getter reads it. Row 0 of dailyQuests has two races with a
 * 30-minute wait, and row 1 has one race with a 60-minute wait; the day-in-row and wait cases
 * below count on these.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using Xunit;

// Daily quests: the day, wins and wait rules of DailyQuestsManager, and the TSV tables they read.
public class DailyTests : GameTest
{
    /// <summary>
    /// The race table's columns after ID, in the order RaceRow writes its cells; each row gets one
    /// cell per entry here.
    /// </summary>
    static readonly string[] RaceColumns =
    {
        "overtake_mission", "one_wheel_mission", "wrong_way_mission", "id_ai", "stage_mode", "stage_map_id", "weather_stage",
        "time_of_day", "finish_distance", "stage_starting_time", "stage_additional_time", "video_continue_condition",
        "premium_continuation_cost", "stage_timepoint", "timepoint_distance", "timepoint_time", "x1", "y", "x2", "x3",
        "z1", "z2", "z3", "z_max", "car_spawn_modif"
    };

    public DailyTests()
    {
        // the data classes and the manager keep what they loaded for the whole process
        foreach (var type in new[] { typeof(DailyQuestsData), typeof(DailyQuestRaceData), typeof(DailyQuestesRewardData), typeof(DailyMaxRewardData), typeof(FreeBikeData) })
        {
            // Without this reset, a table loaded by an earlier test in the same process would be
            // used instead of the ones given below.
            type.GetField("Init", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        }
        // Cleared so that no mission built by an earlier test is carried over into this one.
        typeof(DailyQuestsManager).GetField("currentMissionInfo", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

        // Each table starts with a name line and a second line before its header. In row 0,
        // reward_daily_id "0;1" gives the two races the rewards 100 soft and 5 hard, and car_id
        // "Car1;Police" gives their bikes, one entry per race.
        UseResources(
            ("dailyQuests.tsv", "dailyQuests\nexported\nID\trow_days\tcar_id\trace_id\treward_daily_id\tdaily_cooldown\n" +
                "0\t1\tCar1;Police\t0;1\t0;1\t30\n" +
                "1\t2\tCar2\t1\t2\t60\n"),
            ("dailyQuestRace.tsv", "dailyQuestRace\nexported\nID\t" + string.Join("\t", RaceColumns) + "\n" +
                RaceRow(0, ("overtake_mission", "15"), ("finish_distance", "2000"), ("stage_starting_time", "60.5"),
                    ("timepoint_distance", "500.5;1000"), ("timepoint_time", "2.5;3"), ("z1", "0.16")) +
                RaceRow(1, ("one_wheel_mission", "50"), ("wrong_way_mission", "20"), ("stage_map_id", "2"))),
            ("dailyQuestsReward.tsv", "dailyQuestsReward\nexported\nID\tsoft_reward\thard_reward\n0\t100\t0\n1\t0\t5\n2\t300\t0\n"),
            ("dailyMaxReward.tsv", "dailyMaxReward\nexported\nID\tmax_streak_soft\tmax_streak_hard\tcar_id\tsoft_amount_bike\thard_amount_bike\n" +
                "0\t500\t10\t0\t0\t0\n" +
                "1\t0\t0\t3\t1000\t20\n"));
    }

    /// <summary>
    /// Builds one tab-separated row: the id, then a cell for each RaceColumns entry, left empty
    /// unless values names it; a name given twice keeps its last value. For example, RaceRow(1,
    /// ("stage_map_id", "2")) gives "1", five empty cells, "2", then 19 empty cells.
    /// </summary>
    static string RaceRow(int id, params (string column, string value)[] values)
    {
        var cells = new List<string> { id.ToString() };
        foreach (string column in RaceColumns)
        {
            string cell = "";
            foreach (var v in values)
            {
                if (v.column == column) cell = v.value;
            }
            cells.Add(cell);
        }
        return string.Join("\t", cells) + "\n";
    }

    /// <summary>
    /// The cooldown is set an hour ahead, so a same-day case still waits.
    /// </summary>
    static void KeepProgress(DateTime day, int dayInRow, int wins)
    {
        PlayerPrefs.SetString("DailyQuestDay", day.ToBinary().ToString());
        PlayerPrefs.SetInt("DailyQuestDayInRow", dayInRow);
        PlayerPrefs.SetInt("DailyQuestWins", wins);
        PlayerPrefs.SetString("DailyQuestCooldown", DateTime.Now.AddHours(1).ToBinary().ToString());
    }

    [Fact]
    public void TsvTableIsReadByRowPositionUnderTheHeader()
    {
        // Line endings are CRLF. The expected values show that the "total" row and the blank line
        // are skipped, the last row is read as index 1 whatever its ID of 5, and its empty car_id
        // is read as 0.
        UseResources(("freeBike.tsv", "freeBike\r\ncomment\r\nID\tcar_id\tSTAGE_MOTOR_ID\r\n0\t4\t7\r\ntotal\t9\t9\r\n\r\n5\t\t12\r\n"));

        Assert.Equal(2, FreeBikeData.GetFreeBikesAmount());
        Assert.Equal(4, FreeBikeData.GetFreeBikeId(0));
        Assert.Equal(7, FreeBikeData.GetStageId(0));
        Assert.Equal(0, FreeBikeData.GetFreeBikeId(1));
        Assert.Equal(12, FreeBikeData.GetStageId(1));
    }

    [Fact]
    public void EachRaceOfTheDayIsFollowedByAWaitUntilAllAreWon()
    {
        // With no saved progress the day starts at row 0, whose race_id "0;1" gives two races and
        // no wait.
        DailyQuestsManager.Init();
        Assert.Equal(0, DailyQuestsManager.GetDayInRow());
        Assert.Equal(2, DailyQuestsManager.GetDailyRacersInDay());
        Assert.False(DailyQuestsManager.WaitForDaily());

        DailyQuestsManager.WinDaily();
        DailyQuestsManager.Init();
        Assert.Equal(1, DailyQuestsManager.GetDailyRacersWinInDay());
        Assert.True(DailyQuestsManager.WaitForDaily());
        Assert.True(DailyQuestsManager.WaitForDailyWithAd());
        // The 30 is row 0's daily_cooldown, in minutes.
        TimeSpan wait = DailyQuestsManager.GetDateTimeToWait() - DateTime.Now;
        Assert.InRange(wait.TotalMinutes, 29, 30);

        DailyQuestsManager.SkipTimeByRewardedVideo();
        Assert.False(DailyQuestsManager.WaitForDaily());
        // A loss leaves the win count alone but still starts a wait, and a rewarded video can skip
        // it.
        DailyQuestsManager.LoseDaily();
        Assert.Equal(1, DailyQuestsManager.GetDailyRacersWinInDay());
        Assert.True(DailyQuestsManager.WaitForDailyWithAd());

        DailyQuestsManager.SkipTimeByRewardedVideo();
        DailyQuestsManager.WinDaily();
        Assert.Equal(2, DailyQuestsManager.GetDailyRacersWinInDay());
        Assert.True(DailyQuestsManager.WaitForDaily());
        // Once both of row 0's races are won, the wait runs to midnight and a video cannot cut it.
        Assert.False(DailyQuestsManager.WaitForDailyWithAd());
        Assert.Equal(DateTime.Today.AddDays(1), DailyQuestsManager.GetDateTimeToWait());
    }

    /// <summary>
    /// Row 0 is finished at 2 wins, and row 1, the last row, at 1 win. For example, in (1, 0, 2, 1)
    /// yesterday's two wins finished row 0, so today is row 1 and both the wins and the wait start
    /// over.
    /// </summary>
    [Theory]
    [InlineData(0, 0, 1, 0)]   // same day: progress and wait kept
    [InlineData(1, 0, 2, 1)]   // next day after a finished day: on to the next row
    [InlineData(1, 0, 1, 0)]   // next day after an unfinished day: back to the first row
    [InlineData(3, 0, 2, 0)]   // a gap: back to the first row
    [InlineData(1, 1, 1, 0)]   // after the last row: the rows start over
    public void NewDayMovesOnOnlyAfterAFinishedDay(int daysAgo, int dayInRow, int wins, int expectedDayInRow)
    {
        KeepProgress(DateTime.Today.AddDays(-daysAgo), dayInRow, wins);

        DailyQuestsManager.Init();

        Assert.Equal(expectedDayInRow, DailyQuestsManager.GetDayInRow());
        Assert.Equal(daysAgo == 0 ? wins : 0, DailyQuestsManager.GetDailyRacersWinInDay());
        Assert.Equal(daysAgo == 0, DailyQuestsManager.WaitForDaily());
    }

    [Fact]
    public void DailyRaceIsTheNextRaceOfTheDayWithItsBikeGoalsAndRewards()
    {
        // carIndex is expected to be the bike's position in this array, so Police in the second
        // race is index 2.
        var carsData = new GameObject("CarsData").AddComponent<CarsData>();
        carsData.cars = new[] { new CarsData.CarData { name = "Car1" }, new CarsData.CarData { name = "Car2" }, new CarsData.CarData { name = "Police" } };

        // on a device whose region writes decimals with a comma, the table's dot decimals still read as written
        CultureInfo region = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        DailyQuestMissionInfo first;
        try
        {
            first = DailyQuestsManager.GetNewDailyQuestMissionInfo();
        }
        finally
        {
            CultureInfo.CurrentCulture = region;
        }
        // These values were read while de-DE, which writes 60.5 as 60,5, was the current culture.
        Assert.Equal(0, first.dailyQuestRaceInfo.raceId);
        Assert.Equal(2000, first.dailyQuestRaceInfo.finishDistance);
        Assert.Equal((60.5f, 0.16f), (first.dailyQuestRaceInfo.stageStartingTime, first.dailyQuestRaceInfo.z1));
        Assert.Equal(new[] { 500.5f, 1000f }, first.dailyQuestRaceInfo.timeGatesDistances);
        Assert.Equal(new[] { 2.5f, 3f }, first.dailyQuestRaceInfo.timeGateBonuses);
        Assert.Equal(("Car1", 0), (first.carId, first.carIndex));
        Assert.Same(first, DailyQuestsManager.GetDailyQuestMissionInfo());
        // Exactly one mission is expected: the race's empty mission cells give none, and only
        // overtake_mission's 15 does.
        StageMission overtake = Assert.Single(DailyQuestsManager.GetMissionBases());
        Assert.Equal((MissionType.OVERTAKE, 15), (overtake.Type, overtake.Condition));

        DailyReward[] rewards = DailyQuestsManager.GetDailyRewards();
        Assert.Equal(new[] { (100, 0), (0, 5) }, Array.ConvertAll(rewards, r => (r.soft, r.hard)));

        DailyQuestsManager.WinDaily();
        DailyQuestMissionInfo second = DailyQuestsManager.GetDailyQuestMissionInfo();
        Assert.Equal(1, second.dailyQuestRaceInfo.raceId);
        Assert.Equal(("Police", 2), (second.carId, second.carIndex));
        StageMission[] goals = DailyQuestsManager.GetMissionBases();
        Assert.Equal(new[] { (MissionType.ONE_WHEEL, 50), (MissionType.WRONG_WAY, 20) }, Array.ConvertAll(goals, m => (m.Type, m.Condition)));
    }

    [Fact]
    public void MaxRewardOfTheDayInRowIsCurrencyOrABikeWithCompensation()
    {
        // With no saved progress the day in row is 0, so row 0 of dailyMaxReward, with car_id 0,
        // yields currency.
        DailyMaxReward currency = DailyQuestsManager.GetDailyMaxReward();
        Assert.Equal(DailyMaxRewardEnum.SoftAndHard, currency.GetDailyMaxRewardEnum());
        Assert.Equal((500, 10), (currency.soft, currency.hard));

        KeepProgress(DateTime.Today, 1, 0);
        // Day in row 1 selects row 1, whose car_id 3 makes the reward a bike, with 1000 soft and
        // 20 hard alongside it.
        DailyMaxReward bike = DailyQuestsManager.GetDailyMaxReward();
        Assert.Equal(DailyMaxRewardEnum.Bike, bike.GetDailyMaxRewardEnum());
        Assert.Equal((3, 1000, 20), (bike.bikeId, bike.soft, bike.hard));
        Assert.Equal(2, DailyQuestsManager.GetMaxDeilyRewards().Length);
    }
}
