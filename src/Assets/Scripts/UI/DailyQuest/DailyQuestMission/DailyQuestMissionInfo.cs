using System;
using UnityEngine;

// One daily race as it is played: the race from the dailyQuestRace table and the bike the player rides,
// carId being the bike's prefab name under Resources/Player and carIndex its place in CarsData.cars.
public class DailyQuestMissionInfo
{
    public DailyQuestRaceInfo dailyQuestRaceInfo;
    public string carId;
    public int carIndex;

    public DailyQuestMissionInfo(int raceId, string _carId)
    {
        dailyQuestRaceInfo = new DailyQuestRaceInfo(raceId);
        carId = _carId;
        carIndex = Array.FindIndex(CarsData.instance.cars, car => car.name == carId);
        if (carIndex < 0)
        {
            // the legacy daily race rides the last bike of CarsData (the police bike)
            Debug.LogError("Daily quest bike " + carId + " is not in CarsData");
            carIndex = CarsData.instance.cars.Length - 1;
        }
    }
}
