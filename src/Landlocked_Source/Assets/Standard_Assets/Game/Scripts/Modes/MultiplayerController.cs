using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Multiplayer race: opponents matched to the player's bike, soft cash for a win or a loss, and a ladder of tier rewards
/// climbed one win at a time, reset when the tier's reset time has passed.
/// </summary>
public class MultiplayerController : ModesGameBase<MultiplayerController>
{
	// Opponents in a multiplayer race: the result screens rank four riders.
	public const int opponentsCount = 3;

	private const string prefsTierLevel = "_prefsMultiplayerTierLevel_";
	private const string prefsTierStart = "_prefsMultiplayerTierStart_";

	public int stage;
	public int multiplayerID;

	private int[] ai_id;

	// The reward tier whose ladder this race's win has already climbed (shown as the next step until the race is left).
	private static int s_WonTier = -1;

	public void Init(int stage)
	{
		InitBase();
		ModeManager.Instance.ClearList();
		s_WonTier = -1;

		this.stage = stage;
		multiplayerID = InGameTSVManager.instance.GetMultiplayerID(stage);

		int overall = PlayerOverall();
		int overall_range_min = overall - InGameTSVManager.instance.GetMultiplayerOverallRangeMin(multiplayerID);
		int overall_range_max = overall + InGameTSVManager.instance.GetMultiplayerOverallRangeMax(multiplayerID);
		ai_id = InGameTSVManager.instance.GetCarsIDOverall(overall_range_min, overall_range_max, opponentsCount);

		carParameter = new List<AIModesParameters>();
		foreach (int _id in ai_id)
		{
			carParameter.Add(new AIModesParameters(_id));
		}

		init = true;
	}

	private static int PlayerOverall()
	{
		int carType = PlayerPrefs.GetInt("car", 0);
		CarInfo myCar = CarInfo.Load(CarsData.instance.cars[carType]);
		return GarageController.GetOverall(carType, myCar.speed, myCar.acceleration, myCar.brake, myCar.steer, myCar.nitro);
	}

	public void SpawnCarAIPos(Vector3 pos)
	{
		foreach (AIModesParameters _carAI in carParameter)
		{
			SpawnCar(_carAI, pos);
		}

		spawnAI = true;
	}

	public void StartGame()
	{
		if (StartAI != null)
			StartAI(InGameTSVManager.instance.GetMultiplayerStageDistance(multiplayerID));

		startGame = true;
	}

	public bool Complete()
	{
		if (GameController.instance.distanceTravelled < InGameTSVManager.instance.GetMultiplayerStageDistance(multiplayerID))
			return false;

		return PlayerWinRace();
	}

	public void FinisGame()
	{
		finish = true;
	}

	/// <summary>Soft cash a win of this stage pays.</summary>
	public int GetRewordSoftWin()
	{
		return InGameTSVManager.instance.GetMultiplayerSoftWin(multiplayerID);
	}

	/// <summary>
	/// Soft cash earned by the race just finished: the win or lose amount; a win also climbs one step of the tier ladder,
	/// whose soft reward is added here and whose hard reward is credited at once.
	/// </summary>
	public int GetRewardSoft()
	{
		if (!GameController.instance.StageWon)
			return InGameTSVManager.instance.GetMultiplayerSoftLose(multiplayerID);

		int soft = GetRewordSoftWin();
		int tier = InGameTSVManager.instance.GetMultiplayerRewardID(multiplayerID);
		if (s_WonTier == tier)
			return soft;

		int level = GetMultiplayerLevelReward(tier);
		List<int> steps = InGameTSVManager.instance.GetRewardsTierMultiplayer(tier);
		if (level < steps.Count)
		{
			int type = steps[level];
			if (type == 1)
				soft += InGameTSVManager.instance.GetRewardsAmountMultiplayer(tier, type);
			else if (type == 2)
				ShopManager.instance.CreditBalance(InGameTSVManager.instance.GetRewardsAmountMultiplayer(tier, type), ShopManager.CurrencyType.hard);

			PlayerPrefs.SetInt(prefsTierLevel + tier, level + 1);
		}
		s_WonTier = tier;
		return soft;
	}

	/// <summary>
	/// Steps of the tier's reward ladder the player has climbed in the current period; a new period starts when the old one is over.
	/// While the result of a won race is on screen, the step it climbed is not counted yet (the summary shows it as the next one).
	/// </summary>
	public static int GetMultiplayerLevelReward(int rewardId)
	{
		int resetHours = InGameTSVManager.instance.GetRewardsResetTimeMultiplayer(rewardId);
		if (GetTime(rewardId).AddHours(resetHours) <= DateTime.Now)
		{
			PlayerPrefs.SetString(prefsTierStart + rewardId, DateTime.Now.Ticks.ToString());
			PlayerPrefs.SetInt(prefsTierLevel + rewardId, 0);
		}

		int level = PlayerPrefs.GetInt(prefsTierLevel + rewardId, 0);
		if (s_WonTier == rewardId && GameController.instance != null)
			level--;
		return Mathf.Max(level, 0);
	}

	/// <summary>When the current period of the tier's reward ladder started (now, for a tier never played).</summary>
	public static DateTime GetTime(int tier)
	{
		long ticks;
		if (!long.TryParse(PlayerPrefs.GetString(prefsTierStart + tier, string.Empty), out ticks))
		{
			ticks = DateTime.Now.Ticks;
			PlayerPrefs.SetString(prefsTierStart + tier, ticks.ToString());
		}
		return new DateTime(ticks);
	}
}
