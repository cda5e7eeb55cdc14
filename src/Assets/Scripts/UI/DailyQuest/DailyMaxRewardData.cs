/*
 * Reads the daily max-streak reward table, loading it through TSVManager on first use and keeping
 * it in static fields for every later call.
 */
using MIVEFEN.GoogleDriveAccess;
using MIVEFEN.GoogleDriveAccess.Internal;

public class DailyMaxRewardData
{
    private static bool Init = false;
    private static TSVData data;

    private static void Initialize()
    {
        if (!Init)
        {
            data = MonoSingleton<TSVManager>.Instance.LoadTSV("dailyMaxReward");
            Init = true;
        }
    }

    public static int GetMaxRewardAmount()
    {
        if (!Init) Initialize();
        // Number of rows in the table.
        return data.Count;
    }

    public static int GetMaxSoftReward(int idMaxReward)
    {
        if (!Init) Initialize();
        // Cells hold text parsed as integers in the current culture; a non-numeric cell makes
        // int.Parse throw.
        return int.Parse(data[idMaxReward]["max_streak_soft"]);
    }

    public static int GetMaxHardReward(int idMaxReward)
    {
        if (!Init) Initialize();
        return int.Parse(data[idMaxReward]["max_streak_hard"]);
    }

    public static int GetCarId(int idMaxReward)
    {
        if (!Init) Initialize();
        return int.Parse(data[idMaxReward]["car_id"]);
    }

    public static int GetSoftAmountBike(int idMaxReward)
    {
        if (!Init) Initialize();
        return int.Parse(data[idMaxReward]["soft_amount_bike"]);
    }

    public static int GetHardAmountBike(int idMaxReward)
    {
        if (!Init) Initialize();
        return int.Parse(data[idMaxReward]["hard_amount_bike"]);
    }
}
