using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What every race mode with AI opponents shares: spawning the AI racers, starting them and ranking the player against them.
/// </summary>
public class ModesGameBase<T> : MonoBehaviour where T : ModesGameBase<T>
{
	// Each AI car of the mode subscribes to it; the mode raises it with the finish distance when the race starts.
	public static Action<float> StartAI;

	public List<AIModesParameters> carParameter = new List<AIModesParameters>();
	public List<AICarControl> carAI = new List<AICarControl>();

	public int CountAI;

	public bool finish;
	public bool init;
	public bool spawnAI;
	public bool startGame;

	// Spacing of the AI racers on the start grid (Unity units along the road).
	public float gridSpacing = 4f;

	// The ranking frozen at the moment the player finished, so that AIs still driving afterwards do not change the result.
	private bool finishRanked;
	private int aiAheadAtFinish;
	private int aiFasterAtFinish;
	private int aiRankedAtFinish;

	protected void InitBase()
	{
		finish = false;
		startGame = false;
		spawnAI = false;
		init = false;
		finishRanked = false;
		CountAI = 0;
		carAI.Clear();
	}

	public void SpawnCar(AIModesParameters parameters, Vector3 playerPos)
	{
		GameObject prefab = Resources.Load<GameObject>("AI/" + CarsData.instance.cars[parameters.carId].name);
		GameObject carObject = Instantiate(prefab, GridPosition(CountAI, playerPos), Quaternion.Euler(0f, 90f, 0f));
		AICarControl car = carObject.GetComponent<AICarControl>();

		int layer = LayerMask.NameToLayer("CarAI" + (CountAI + 1));
		if (layer >= 0)
			carObject.layer = layer;

		car.InitCar(parameters.carId, parameters.speed, parameters.acceleration, parameters.brake, parameters.nitro, parameters.steering,
			parameters.name, parameters.avatar, parameters.crashStart, parameters.crashStop, parameters.turnDelay);

		if (car.carControl != null)
			car.carControl.maxSpeedCar = Mathf.RoundToInt(car.maxSpeed);

		carAI.Add(car);
		CountAI++;
	}

	// The AI racers line up in the lanes beside the player, in rows behind the player's start line.
	private Vector3 GridPosition(int index, Vector3 playerPos)
	{
		GameController.Track[] tracks = GameController.instance.tracks;
		List<float> lanes = new List<float>();
		foreach (GameController.Track track in tracks)
		{
			if (playerPos.z > track.GetLeft() || playerPos.z < track.GetRight())
				lanes.Add(track.GetCenter());
		}
		if (lanes.Count == 0)
			lanes.Add(playerPos.z);

		int row = index / lanes.Count;
		return new Vector3(playerPos.x - row * gridSpacing, 0f, lanes[index % lanes.Count]);
	}

	private List<AICarControl> RacingAI()
	{
		return carAI.FindAll(car => car != null && !car.isEliminated());
	}

	/// <summary>The AI racers still in the race.</summary>
	public int AICount()
	{
		return RacingAI().Count;
	}

	/// <summary>The rearmost AI racer still in the race, or null.</summary>
	public CarIE GetLastAICar()
	{
		AICarControl last = null;
		foreach (AICarControl car in RacingAI())
		{
			if (last == null || car.GetDistance() < last.GetDistance())
				last = car;
		}
		return last;
	}

	/// <summary>Eliminates the rearmost AI racer.</summary>
	public void RemoveLastAI()
	{
		CarIE last = GetLastAICar();
		if (last != null)
			last.Eliminated();
	}

	private static float PlayerDistance()
	{
		return GameController.instance.distanceTravelled;
	}

	private static bool IsAhead(AICarControl car, float playerDistance)
	{
		return car.finishRace || car.GetDistance() > playerDistance;
	}

	private static bool IsFaster(AICarControl car, float playerTime)
	{
		return car.finishRace && car.raceTime < playerTime;
	}

	private void LateUpdate()
	{
		if (finish && !finishRanked)
		{
			finishRanked = true;
			List<AICarControl> racing = RacingAI();
			float distance = PlayerDistance();
			float time = GameController.instance.raceTime;
			aiRankedAtFinish = racing.Count;
			aiAheadAtFinish = racing.FindAll(car => IsAhead(car, distance)).Count;
			aiFasterAtFinish = racing.FindAll(car => IsFaster(car, time)).Count;
		}
	}

	private int AIAhead()
	{
		if (finishRanked)
			return aiAheadAtFinish;
		float distance = PlayerDistance();
		return RacingAI().FindAll(car => IsAhead(car, distance)).Count;
	}

	/// <summary>True when every AI racer still in the race is ahead of the player.</summary>
	public bool PlayerIsWorst()
	{
		int racing = finishRanked ? aiRankedAtFinish : AICount();
		return racing > 0 && AIAhead() == racing;
	}

	/// <summary>True when no AI racer is ahead of the player (also with no AI at all).</summary>
	public bool PlayerWinRace()
	{
		return AIAhead() == 0;
	}

	/// <summary>True when no AI racer finished in a shorter time than the player.</summary>
	public bool BetterTimePlayer()
	{
		if (finishRanked)
			return aiFasterAtFinish == 0;
		float time = GameController.instance.raceTime;
		return RacingAI().FindAll(car => IsFaster(car, time)).Count == 0;
	}
}
