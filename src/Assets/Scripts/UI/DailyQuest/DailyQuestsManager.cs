using System;
using System.Collections.Generic;
using UnityEngine;

// The daily quest (1.9): each calendar day offers the races of one dailyQuests row, the row of the current day in row.
// The races are played in order; a reward (dailyQuestsReward) is paid for each win. After every race that does not
// finish the day the player waits daily_cooldown minutes, a wait a rewarded video may skip; once all races are won the
// day is finished and the next race waits for tomorrow. A new day goes on to the next row when the day before was
// finished, otherwise (a day missed or left unfinished) it starts again from the first row; after the last row the
// rows start over. Day, wins, day in row and the end of the wait are kept in PlayerPrefs.
public static class DailyQuestsManager
{
    private const string DayKey = "DailyQuestDay";
    private const string WinsKey = "DailyQuestWins";
    private const string DayInRowKey = "DailyQuestDayInRow";
    private const string CooldownKey = "DailyQuestCooldown";

    private static DailyQuestMissionInfo currentMissionInfo;

    public static void Init()
    {
        UpdateDay();
    }

    public static int GetDayInRow()
    {
        UpdateDay();
        return PlayerPrefs.GetInt(DayInRowKey, 0);
    }

    public static int GetDailyRacersInDay()
    {
        return DailyQuestsData.GetRaceId(GetDayInRow()).Length;
    }

    public static int GetDailyRacersWinInDay()
    {
        UpdateDay();
        return PlayerPrefs.GetInt(WinsKey, 0);
    }

    public static DailyReward[] GetDailyRewards()
    {
        int[] rewardIds = DailyQuestsData.GetRewardDailyId(GetDayInRow());
        var rewards = new DailyReward[rewardIds.Length];
        for (int i = 0; i < rewardIds.Length; i++)
        {
            rewards[i] = new DailyReward(rewardIds[i]);
        }
        return rewards;
    }

    public static DailyMaxReward[] GetMaxDeilyRewards()
    {
        var rewards = new DailyMaxReward[DailyMaxRewardData.GetMaxRewardAmount()];
        for (int i = 0; i < rewards.Length; i++)
        {
            rewards[i] = new DailyMaxReward(i);
        }
        return rewards;
    }

    public static DailyMaxReward GetDailyMaxReward()
    {
        return new DailyMaxReward(GetDayInRow());
    }

    // true while the next race cannot be played yet: the day is finished or the wait after a race is running
    public static bool WaitForDaily()
    {
        return IsDayFinished() || GetCooldownEnd() > DateTime.Now;
    }

    // true while the wait after a race is running (a video may skip it); false when nothing or only tomorrow is awaited
    public static bool WaitForDailyWithAd()
    {
        return !IsDayFinished() && GetCooldownEnd() > DateTime.Now;
    }

    public static DateTime GetDateTimeToWait()
    {
        if (IsDayFinished())
        {
            return DateTime.Today.AddDays(1);
        }
        DateTime cooldownEnd = GetCooldownEnd();
        return cooldownEnd > DateTime.Now ? cooldownEnd : DateTime.Now;
    }

    public static void SkipTimeByRewardedVideo()
    {
        PlayerPrefs.DeleteKey(CooldownKey);
        PlayerPrefs.Save();
    }

    // the race to play now, kept until it has been won or lost
    public static DailyQuestMissionInfo GetDailyQuestMissionInfo()
    {
        if (currentMissionInfo == null)
        {
            GetNewDailyQuestMissionInfo();
        }
        return currentMissionInfo;
    }

    public static DailyQuestMissionInfo GetNewDailyQuestMissionInfo()
    {
        int dayInRow = GetDayInRow();
        int[] raceIds = DailyQuestsData.GetRaceId(dayInRow);
        string[] carIds = DailyQuestsData.GetCarId(dayInRow);
        int race = Mathf.Min(GetDailyRacersWinInDay(), raceIds.Length - 1);
        currentMissionInfo = new DailyQuestMissionInfo(raceIds[race], carIds[Mathf.Min(race, carIds.Length - 1)]);
        return currentMissionInfo;
    }

    // the goals of the current race that are set (more than 0), in the order overtake, one wheel, wrong way
    public static StageMission[] GetMissionBases()
    {
        DailyQuestRaceInfo race = GetDailyQuestMissionInfo().dailyQuestRaceInfo;
        var missions = new List<StageMission>();
        if (race.overtake > 0)
        {
            missions.Add(new StageMission(MissionType.OVERTAKE, race.overtake, 0));
        }
        if (race.oneWheel > 0)
        {
            missions.Add(new StageMission(MissionType.ONE_WHEEL, race.oneWheel, 0));
        }
        if (race.wrongWay > 0)
        {
            missions.Add(new StageMission(MissionType.WRONG_WAY, race.wrongWay, 0));
        }
        return missions.ToArray();
    }

    public static void WinDaily()
    {
        int wins = Mathf.Min(GetDailyRacersWinInDay() + 1, GetDailyRacersInDay());
        PlayerPrefs.SetInt(WinsKey, wins);
        if (!IsDayFinished())
        {
            StartCooldown();
        }
        currentMissionInfo = null;
        PlayerPrefs.Save();
    }

    public static void LoseDaily()
    {
        UpdateDay();
        if (!IsDayFinished())
        {
            StartCooldown();
        }
        currentMissionInfo = null;
        PlayerPrefs.Save();
    }

    private static bool IsDayFinished()
    {
        return GetDailyRacersWinInDay() >= GetDailyRacersInDay();
    }

    private static DateTime GetCooldownEnd()
    {
        UpdateDay();
        string stored = PlayerPrefs.GetString(CooldownKey, string.Empty);
        return string.IsNullOrEmpty(stored) ? DateTime.MinValue : DateTime.FromBinary(Convert.ToInt64(stored));
    }

    private static void StartCooldown()
    {
        DateTime end = DateTime.Now.AddMinutes(DailyQuestsData.GetDailyCooldown(GetDayInRow()));
        PlayerPrefs.SetString(CooldownKey, end.ToBinary().ToString());
    }

    // starts a new day when the calendar day has changed since the progress was kept
    private static void UpdateDay()
    {
        DateTime today = DateTime.Today;
        string stored = PlayerPrefs.GetString(DayKey, string.Empty);
        int dayInRow = 0;
        if (!string.IsNullOrEmpty(stored))
        {
            DateTime day = DateTime.FromBinary(Convert.ToInt64(stored)).Date;
            if (day == today)
            {
                return;
            }
            int lastDayInRow = PlayerPrefs.GetInt(DayInRowKey, 0);
            bool lastDayFinished = PlayerPrefs.GetInt(WinsKey, 0) >= DailyQuestsData.GetRaceId(lastDayInRow).Length;
            if (day.AddDays(1) == today && lastDayFinished)
            {
                dayInRow = (lastDayInRow + 1) % DailyQuestsData.GetDaysInRow();
            }
        }

        PlayerPrefs.SetString(DayKey, today.ToBinary().ToString());
        PlayerPrefs.SetInt(DayInRowKey, dayInRow);
        PlayerPrefs.SetInt(WinsKey, 0);
        PlayerPrefs.DeleteKey(CooldownKey);
        PlayerPrefs.Save();
    }
}
