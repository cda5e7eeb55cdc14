/*
 * Sets up and judges a VIP race. Static properties read distance, start time and AI count from the
 * TSV tables using the levels picked in VipModeWindows. Init chooses opponent cars whose overall
 * rating lies near the player's car, and Complete checks the finish.
 */
using System.Collections.Generic;
using UnityEngine;

public class VipModeController : ModesGameBase<VipModeController> 
{
	private int[] ai_id;


	public int overall_range_min;
	
	public int overall_range_max;

	public static int distance
	{
		get
		{
			return InGameTSVManager.instance.GetDistanceVipMode(VipModeWindows.stageLenghtLvl);
		}
	}

	public static int stageTime 
	{
		get
		{
			return InGameTSVManager.instance.GetStartTimeVipMode(VipModeWindows.stageLenghtLvl);
		}
	}

	public static int AICount
	{
		get
		{
			return InGameTSVManager.instance.GetAICountVipMode(VipModeWindows.playerAmountLvl);
		}
	}

	public static bool availableAI
	{
		get
		{
			return AICount > 0;
		}
	}



	public void Init(int stage)
	{
		InitBase();
		ModeManager.Instance.ClearList();

		int carType = PlayerPrefs.GetInt("car", 0);

		CarInfo myCar = CarInfo.Load(CarsData.instance.cars[carType]);

		// The player's overall is the minimum overall plus the speed-level power plus the
		// acceleration upgrade, truncated to int. Example: 50 + 20 + 7 = 77, and difficulty
		// offsets of 5 and 10 give an opponent range of 72 to 87.
		int overall = 0;
		//Minimum overall
		overall += InGameTSVManager.instance.GetMinOverall(carType);
		// level speed
		overall += InGameTSVManager.instance.GetCarPower(carType, myCar.speed);
		//level acceleration
		overall += (int)InGameTSVManager.instance.GetAccelerationUpgradeOverall(carType, myCar.acceleration);

		overall_range_min = overall - InGameTSVManager.instance.GetVipModeOverallRangeMin(VipModeWindows.playersDifficultyLvl);
		overall_range_max = overall + InGameTSVManager.instance.GetVipModeOverallRangeMax(VipModeWindows.playersDifficultyLvl);

		ai_id = InGameTSVManager.instance.GetCarsIDOverall(overall_range_min, overall_range_max, VipModeWindows.playerAmountLvl);
	
		CountAI = 0;
		carAI.Clear();
		carParameter = new List<AIModesParameters>();
		foreach(int _id in ai_id)
		{
			carParameter.Add(new AIModesParameters(_id));
			
		}

		Global.SessionVip ++;
		AnalyticsManager.vip_gameplay();
	}


	public void SpawnCarAIPos(Vector3 pos)
	{
		// The check guards only the loop; spawnAI is set either way.
		if(availableAI)
	
		foreach(AIModesParameters _carAI in carParameter)
		{
			SpawnCar(_carAI, pos);
		}

		spawnAI = true;
	}

	public void StartGame()
	{
		if(StartAI != null)
		{
			StartAI(distance);
		}

		startGame = true;
	}

	public bool Complete()
	{
		if(GameController.instance.distanceTravelled < distance)
			return false;



		// With AI the player must beat the opponents' times; racing alone, reaching the distance
		// wins.
		if(availableAI)
			return BetterTimePlayer();
		else
			return true;
	}

	public void FinisGame()
	{
		finish = true;
	}
}
