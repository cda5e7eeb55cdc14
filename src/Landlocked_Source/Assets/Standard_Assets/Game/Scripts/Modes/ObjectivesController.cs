/*
 * Runs a story stage's race objective. Init reads the stage's objective and bonus-objective rows
 * from the TSV tables, builds the AI car list and clears per-race state. SpawnCarAIPos spawns
 * those cars, StartGame starts the AI and the elimination timer, FinisGame marks the end, and
 * Complete judges the result. The type field picks the rule set, and debugType, when it is not -1,
 * overrides the table type both here and in the static stage queries. Bonus completion is stored
 * per stage in PlayerPrefs, so it persists between sessions.
 */
using UnityEngine;

public class ObjectivesController : ModesGameBase<ObjectivesController>
{
	
	public int stage;
	public int type;
	public int nearMissCount;
	public int nearMissRequired;
	/// <summary>
	/// These elimination times come from the table in Init. For type 5, StartGame copies the start
	/// value into timeElimination, and AddTimeElimination hands out the next value.
	/// </summary>
	public int timeEliminaitonStart;
	public int timeEliminationNext;

	public int bonusObjType;
	public int objAmount;
	public int bonusObjRewardSoft;

	public float timeElimination;

	public bool aIEnable;
	public bool trafficEnable;

	public bool crash;


	public bool addSpecialBonus;




	/// <summary>
	/// The stage number is appended to this prefix, so stage 3 gives "_prefsBonusObjective_3". A
	/// stored 1 means the bonus is done, and 0 or no key means it is still available.
	/// </summary>
	public const string prefsBonusObjective = "_prefsBonusObjective_";

	/// <summary>
	/// -1 uses the table type, and 0 to 5 force that type; NextType cycles it and GetName labels
	/// it.
	/// </summary>
	public static int debugType = -1;

	public int[] ai_id;

	public bool bonusAvailable;

	#region BasicMethods
	


	public void Init(int stage)
	{
		InitBase();
		ModeManager.Instance.ClearList();

		this.stage = stage;

		int objective = InGameTSVManager.instance.GetObjectiv(stage);

		if(debugType == -1)
			type = InGameTSVManager.instance.GetObjectivesType(objective);
		else
			type = debugType;
		nearMissRequired = InGameTSVManager.instance.GetNearMissCount(objective);

		trafficEnable = InGameTSVManager.instance.GetTrafficEnable(objective);

		aIEnable = InGameTSVManager.instance.GetObjectivesAiEnable(stage);
		// This stays null when AI is off, so the loop below leaves carParameter empty and
		// SpawnCarAIPos spawns nothing.
		ai_id = aIEnable ? InGameTSVManager.instance.GetObjectivesIDAI(stage) : null;

		timeEliminaitonStart = InGameTSVManager.instance.GetStartEliminationTime(objective);
		timeEliminationNext = InGameTSVManager.instance.GetNextEliminationTime(objective);


		int bonusObjectives = InGameTSVManager.instance.GetBonusObjectiv(stage);

		bonusObjType = InGameTSVManager.instance.GetBonusObjType(bonusObjectives);
		objAmount = InGameTSVManager.instance.GetObjAmount(bonusObjectives);
		bonusObjRewardSoft = InGameTSVManager.instance.GetBonusObjReward(bonusObjectives);
		bonusAvailable = SpecialObjectiveAvailable(stage);

		carParameter = new System.Collections.Generic.List<AIModesParameters>();
		if(ai_id != null)
		{
			foreach(int _id in ai_id)
			{
				carParameter.Add(new AIModesParameters(_id));

			}
		}



		nearMissCount = 0;
		crash = false;
		finish = false;

		
		CountAI = 0;
		carAI.Clear();
		init = true;
		addSpecialBonus = false;

		Global.SessionStoreMode ++;



	}



	public bool IsOneLifeAmount()
	{
		return type == 2;
	}

	public void SpawnCarAIPos(Vector3 pos)
	{

		foreach(AIModesParameters _carAI in carParameter)
		{
			SpawnCar(_carAI, pos);
		}

		spawnAI = true;
	}


	/// <summary>
	/// Returns true only in story mode for types outside 0 to 3, such as 4 or 5. The static
	/// overload gives the same answer from a stage number, without Init.
	/// </summary>
	public bool TimeAvailable()
	{
		if(!Global.isStoryMode)
			return false;
		if(type == 0 || type == 1 || type == 2 || type == 3)
			return false;

		return true;
	}

	/// <summary>
	/// Story mode only, and false just for type 5; it resolves the type the same way Init does.
	/// </summary>
	public static bool MidPointsAvailable(int Stage)
	{
		if(!Global.isStoryMode)
			return false;

		int objective = InGameTSVManager.instance.GetObjectiv(Stage);
		int type;
		if(debugType == -1)
			type = InGameTSVManager.instance.GetObjectivesType(objective);
		else
			type = debugType;
		if(type == 5)
			return false;

		return true;
	}

	public static bool TimeAvailable(int Stage)
	{
		if(!Global.isStoryMode)
			return false;

		int objective = InGameTSVManager.instance.GetObjectiv(Stage);
		int type;
		if(debugType == -1)
			type = InGameTSVManager.instance.GetObjectivesType(objective);
		else
			type = debugType;
		if(type == 0 || type == 1 || type == 2 || type == 3)
			return false;

		return true;
	}

	public void StartGame(float distance)
	{
		if(StartAI != null)
			StartAI(distance);

		if(type == 5)
		{
			timeElimination = timeEliminaitonStart;
			GameInterface.instance.timeText.gameObject.SetActive(true);
		}


		startGame = true;
	}

	/// <summary>
	/// The player gets no extra time while last, otherwise the table's next elimination time.
	/// </summary>
	public float AddTimeElimination()
	{
		return PlayerIsWorst() ? 0 : timeEliminationNext;
	}

	#endregion basicMethods;




	#region SpecialObjectives

	public static bool SpecialObjectiveAvailable(int stage)
	{
		return PlayerPrefs.GetInt(prefsBonusObjective + stage, 0) == 0;
	}

	public static bool StageIsCompleted(int stage)
	{
		// A stage counts as completed when its bonus flag is set and it has 3 stars.
		return !SpecialObjectiveAvailable(stage) && StarsController.GetStarsStatic(stage) == 3;
	}
	public void SpedialObjectivCompleted(int stage)
	{
		PlayerPrefs.SetInt(prefsBonusObjective + stage, 1);
	}

	#endregion


	public bool Complete()
	{
		// Until FinisGame sets finish, this returns true without checking distance or objective.
		if(!finish)
			return true;

		if(GameController.instance.distanceTravelled < GameController.instance.timeGateController._FinishDistance)
			return false;

		bool _completeObjective = false;
		addSpecialBonus = false;

		// Type 0 needs the near-miss quota plus a win, and type 2 needs a win with zero crashes as
		// counted by GameController. Type 5 only requires not being last. Every other type,
		// including 1, 3 and 4, just needs a win.
		switch(type)
		{
			case 0: //Near misy

				_completeObjective = nearMissCount >= nearMissRequired && PlayerWinRace();

				break;
			default: //Prvy
				_completeObjective = PlayerWinRace();

				break;

			case 2: //Prvy bez kolízie

				_completeObjective = (GameController.instance.crashes == 0 && PlayerWinRace());

				break;

			case 5:	//Elimination

				_completeObjective = (PlayerIsWorst()? false : true);

				break;
		}
		// The bonus is checked only when the main objective passed and the stage bonus is still
		// open; type 3 leaves addSpecialBonus false. Example: bonusObjType 0, objAmount 10 and
		// nearMissCount 12 earn the bonus.
		if(bonusAvailable && _completeObjective)
		{
			addSpecialBonus = false;
			// special_objectives
			switch(bonusObjType)
			{
				case 0: // near miss
					addSpecialBonus = nearMissCount >= objAmount;
					break;
				case 1: // first without crash
					addSpecialBonus = !crash;
					break;
				case 2: // timer
					addSpecialBonus = GameController.instance.raceTime <= objAmount;
					break;
				case 3: // overtake
					break;
			}
		


			if(addSpecialBonus)
			{
				// The flag is persisted so later Init calls see the bonus as unavailable;
				// analytics fire only in the first session.
				SpedialObjectivCompleted(stage);
				// analytics tut_bonus_completed
				if(Global.SessionsCount == 1)
					AnalyticsManager.tut_bonus_completed();


			}
		}

		return _completeObjective;
	}

	public void FinisGame()
	{
		finish = true;
	}

	public void CrashAction()
	{
		// The crash flag feeds the type 1 bonus check, and type 2 ends the race as a loss at once.
		crash = true;
		if(type == 2)//first without crash
		{
			GameController.instance.ForceLose();
		}
	}

	public static string GetName()
	{
		if(debugType == 0)
			return "0: Near missy";
		else if(debugType == 1)
			return "1: First";
		else if(debugType == 2)
			return "2: First without collision";
		else if(debugType == 3)
			return "3: First without traffic";
		else if(debugType == 4)
			return "4: Time trial";
		else if(debugType == 5)
			return "5: Elimination";
		else return "Default Objectives";
	}

	public static void NextType()
	{
		debugType++;
		// Cycles -1, 0, … 5, then back to -1.
		if(debugType == 6)
			debugType = -1;
	}
}
