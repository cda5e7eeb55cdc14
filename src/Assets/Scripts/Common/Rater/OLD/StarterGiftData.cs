using MIVEFEN.GoogleDriveAccess;
using MIVEFEN.GoogleDriveAccess.Internal;

// The starter gift's table "starterGift": row 0 is the gift taken without watching an ad, row 1 the gift for watching one
// (columns soft_start, hard_start, car_id: an index into CarsData.cars).
public class StarterGiftData
{
    /// <summary>
    /// The table is loaded on the first getter call and kept for the rest of the process; it is
    /// never reloaded.
    /// </summary>
    private static bool Init = false;
    private static TSVData data;

    private static void Initialize()
    {
        if (!Init)
        {
            data = MonoSingleton<TSVManager>.Instance.LoadTSV("starterGift");
            Init = true;
        }
    }

    public static int GetSoftStart(bool withAd)
    {
        if (!Init) Initialize();
        // int.Parse throws if the cell is empty or not a whole number.
        return int.Parse(data[Row(withAd)]["soft_start"]);
    }

    public static int GetHardStart(bool withAd)
    {
        if (!Init) Initialize();
        return int.Parse(data[Row(withAd)]["hard_start"]);
    }

    public static int GetCarId(bool withAd)
    {
        if (!Init) Initialize();
        return int.Parse(data[Row(withAd)]["car_id"]);
    }

    private static int Row(bool withAd)
    {
        return withAd ? 1 : 0;
    }
}
