/*
 * Lazily loaded, cached table of daily quest rows; each getter reads one column of the row for a
 * daily id, converting numbers and splitting ';' lists.
 */
using System;
using MIVEFEN.GoogleDriveAccess;
using MIVEFEN.GoogleDriveAccess.Internal;

public class DailyQuestsData
{
    private static bool Init = false;
    private static TSVData data;

    private static void Initialize()
    {
        if (!Init)
        {
            data = MonoSingleton<TSVManager>.Instance.LoadTSV("dailyQuests");
            Init = true;
        }
    }

    public static int GetDaysInRow()
    {
        if (!Init) Initialize();
        // Returns the number of rows in the table, not a value from any row.
        return data.Count;
    }

    public static int GetRowDays(int idDaily)
    {
        if (!Init) Initialize();
        return int.Parse(data[idDaily]["row_days"]);
    }

    public static string[] GetCarId(int idDaily)
    {
        if (!Init) Initialize();
        // Left as strings, unlike the id lists below: '3;7' gives ["3", "7"].
        var mData = data[idDaily]["car_id"].Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        return mData;
    }

    public static int[] GetRaceId(int idDaily)
    {
        if (!Init) Initialize();
        // '0;4;9' becomes [0, 4, 9]; empty pieces are dropped before parsing, and a non-numeric
        // piece throws.
        string[] mData = data[idDaily]["race_id"].Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        var result = new int[mData.Length];


        for (int i = 0; i < mData.Length; i++)
        {
            result[i] = int.Parse(mData[i]);
        }

        return result;
    }

    public static int[] GetRewardDailyId(int idDaily)
    {
        if (!Init) Initialize();
        // Parsed the same way as GetRaceId.
        string[] mData = data[idDaily]["reward_daily_id"].Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        var result = new int[mData.Length];

        for (int i = 0; i < mData.Length; i++)
        {
            result[i] = int.Parse(mData[i]);
        }

        return result;
    }

    public static int GetDailyCooldown(int idDaily)
    {
        if (!Init) Initialize();
        return int.Parse(data[idDaily]["daily_cooldown"]);
    }
}
