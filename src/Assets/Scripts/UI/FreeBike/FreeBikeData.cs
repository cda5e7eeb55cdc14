/*
 * Lazily loads and caches the free bike table, giving its row count and, per row, the car id and
 * the stage id from the stage_motor_id column, both parsed as integers.
 */
using UnityEngine;
using MIVEFEN.GoogleDriveAccess;
using MIVEFEN.GoogleDriveAccess.Internal;

public class FreeBikeData
{
    private static bool Init = false;
    private static TSVData data;

    public static void Initialize()
    {
        if (!Init)
        {
            data = MonoSingleton<TSVManager>.Instance.LoadTSV("freeBike");
            Init = true;
        }
    }

    public static int GetFreeBikesAmount()
    {
        if (!Init)
            Initialize();
        return data.Count;
    }

    public static int GetFreeBikeId(int row)
    {
        if (!Init)
            Initialize();
        return int.Parse(data[row]["car_id"]);
    }

    public static int GetStageId(int row)
    {
        if (!Init)
            Initialize();
        return int.Parse(data[row]["stage_motor_id"]);
    }
}
