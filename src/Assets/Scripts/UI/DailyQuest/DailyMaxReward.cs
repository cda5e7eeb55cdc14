// What a finished daily-quest day pays on top of its races (a row of the dailyMaxReward table): soft and/or hard
// currency, or a bike; for a bike, soft and hard are what is paid instead when the bike is already owned.
public class DailyMaxReward
{
    public int id;
    public int bikeId;
    public int soft;
    public int hard;

    public DailyMaxReward(int idMaxReward)
    {
        id = idMaxReward;
        bikeId = DailyMaxRewardData.GetCarId(id);
        if (bikeId > 0)
        {
            soft = DailyMaxRewardData.GetSoftAmountBike(id);
            hard = DailyMaxRewardData.GetHardAmountBike(id);
        }
        else
        {
            soft = DailyMaxRewardData.GetMaxSoftReward(id);
            hard = DailyMaxRewardData.GetMaxHardReward(id);
        }
    }

    public DailyMaxRewardEnum GetDailyMaxRewardEnum()
    {
        if (bikeId > 0)
        {
            return DailyMaxRewardEnum.Bike;
        }
        if (soft > 0 && hard > 0)
        {
            return DailyMaxRewardEnum.SoftAndHard;
        }
        if (hard > 0)
        {
            return DailyMaxRewardEnum.Hard;
        }
        return DailyMaxRewardEnum.Soft;
    }
}

public enum DailyMaxRewardEnum
{
    Soft,
    Hard,
    SoftAndHard,
    Bike
}
