/*
 * Drives one stage pin on the map and the run of that stage. Selecting a pin makes it the static
 * current stage and loads its time, play mode, scene and missions from the InGameTSVManager
 * tables. OnStartGame then sets the game clock and finish distance. OnDistanceTravelled, given the
 * distance travelled, spawns pooled gates ahead of the player, awards time bonuses and ends the
 * game at the finish. Menu and HUD controllers register themselves into static fields that every
 * instance shares.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class StageController : MonoBehaviour {
	
	[SerializeField]
	private int _StageID;

	public int StageID{get { return _StageID; }}
	
	[SerializeField]
	private TextMesh  _StageText;
	[SerializeField]
	private TextMesh  _StageTextShadow;
	[SerializeField]
	private TextMesh  _NumerationText;

	[SerializeField]
	private StarsController  _StarsController;
	public GameObject freeBike;
	
	public static StageMissions s_MissionsController;
	public static StageDistance s_DistanceController;
	public static StageMenu s_StageMenu;
	
	public static StageController _CurentStageController;

	public static int s_currentStageID = 0;
	
	private StageMission _OvertakeMission;
	private StageMission _OneWheelMission;
	private StageMission _WrongWayMission;
	
	public float _FinishDistance = 0;
	/// <summary>
	/// Parallel arrays loaded in OnStartGame: entry i of the bonuses is the time added when gate i
	/// is passed.
	/// </summary>
	private float[] _TimeGateBonuses;
	private float[] _TimeGatesDistances;
	public float _StageTime = 0;
	
	
	/// <summary>
	/// timeGateToSpawnIndex runs ahead of timeGateIndex: a gate is spawned 500 units before the
	/// player reaches it and counted when it is reached. OnStartGame resets both indices to 0.
	/// </summary>
	private int timeGateIndex = 1;
	private int timeGateToSpawnIndex = 1;

	private bool finishGateSpawned;
	
	/// <summary>
	/// Seconds since the last SelectStage call; two selections less than 0.5 seconds apart start
	/// the stage.
	/// </summary>
	private float openStageLastClickTime = 0;
	
	public SpriteRenderer icon;
	public SpriteRenderer iconNumber;
	public Sprite completed;

    void Awake()
    {
        if (_StarsController != null)
        {
            // A star count of -1 greys the pin and hides the play button, so giving stage 0 a
            // count of 0 keeps the first stage playable.
            if (_StageID == 0 && _StarsController.GetStars(_StageID) == -1)
            {
                _StarsController.SetStars(0, 0);
            }
        }
	}
    
    void Update()
    {
        openStageLastClickTime += Time.deltaTime;
    }

	void OnEnable()
	{
		if (_StarsController != null)
		{
			_StarsController.ShowStars(_StageID, _StarsController.GetStars(_StageID));
		}
		CheckFreeBike();
		int missionID = InGameTSVManager.instance.GetObjectiv(_StageID);
		int objectiveType = InGameTSVManager.instance.GetObjectivesType(missionID);

		if (MenuController.instance != null)
		{
			if(ObjectivesController.StageIsCompleted(_StageID))
			{
				icon.sprite = completed;
			}
			else
				icon.sprite = MenuController.instance.GetObjectiveSprite(objectiveType);
		}

		// Objective type 5 is the type that UpdateStageFromTSV gives an elimination start time;
		// its icon is raised by one world unit.
		if (objectiveType == 5)
		{
			icon.gameObject.transform.position+= new Vector3(0,1,0);
		}

		if (_StarsController != null)
		{
			// _EffectAmount is 1 while the stage has no stars recorded (-1) and 0 otherwise, on
			// both the icon and its number.
			icon.material.SetFloat("_EffectAmount", _StarsController.GetStars(_StageID) == -1 ? 1 : 0);
			iconNumber.material.SetFloat("_EffectAmount", _StarsController.GetStars(_StageID) == -1 ? 1 : 0);
			_NumerationText.text = (StageID+1).ToString();
		}
	}
		
	public void UpdateStageDataVipMode()
	{
		if (Global.isVipMode)
		{
			_FinishDistance = VipModeController.distance;
			_StageTime = VipModeController.stageTime;
		}
	}
	
	public void OnStartGame() 
	{
		// Uses _StageTime as set by UpdateStageFromTSV, so that must run first, as it does in
		// OpenStage and CreateNextStageFromCurrent.
		GameController.instance.gameTime = _StageTime;
		
		if (Global.isStoryMode)
		{
			// Story mode adds a per-car finish offset to the table distance; if no listed mode is
			// active, _FinishDistance keeps its current value.
			_FinishDistance = InGameTSVManager.instance.StageFinishDistance(_StageID) + 
				InGameTSVManager.instance.GetFinishOffset(PlayerCarControl.carID,_StageID);	
		}
		else if (Global.isMultiplayerMode)
		{
			int multiplayerId = InGameTSVManager.instance.GetMultiplayerID(_StageID);
			_FinishDistance = InGameTSVManager.instance.GetMultiplayerStageDistance(multiplayerId);
		}
		else if (Global.isVipMode)
		{
			_FinishDistance = VipModeController.distance;
		}

        timeGateIndex = 0;

        timeGateToSpawnIndex = 0;
		
		_TimeGatesDistances = InGameTSVManager.instance.TimeGatesDistances(_StageID );
		_TimeGateBonuses = InGameTSVManager.instance.TimeGateBonus(_StageID );
		
		// Mid-point markers are drawn only in story mode when the stage has both timing and
		// mid-points; OnDistanceTravelled checks the same two conditions before it handles gates.
		if (Global.isStoryMode) {
			if (ObjectivesController.TimeAvailable(_StageID) && ObjectivesController.MidPointsAvailable(_StageID))
			{
				s_DistanceController.SetMidPoints(_FinishDistance, _TimeGatesDistances);
			}
        }

        s_DistanceController.Show(_FinishDistance);
	}

	public void OnOverTake() {
		s_MissionsController.SetProgress(MissionType.OVERTAKE, GameController.instance.playerObj.overTaked);
	}

	public void OnCrash(bool isGoingSlow = true) {
        if (!Global.isStoryMode)
            return;

		GameController.instance.gameTime -= InGameTSVManager.instance.GetCarCrashTime(GarageController.selectedCarIndex);
	}

    public float GetTimeGatesDistances()
    {
        // Distance of the last gate. The array must already be loaded by OnStartGame, and an empty
        // array throws IndexOutOfRangeException.
        return _TimeGatesDistances[_TimeGatesDistances.Length - 1];
    }

	public void OnDistanceTravelled(float distance) {
        // The finish gate spawns once the player is within 500 units of the finish, and the finish
        // check runs only on later calls. With a finish of 3000, the gate appears at 2500 and
        // FinishGame is called on calls at 3000 or more.
        if (!finishGateSpawned)
        {
            if ((distance + 500) >= _FinishDistance)
            {
                SpawnGate(_FinishDistance, GameController.instance.TimeGate, true);
                finishGateSpawned = true;
            }
        }
        else
        {
            if (distance >= _FinishDistance)
            {
                GameController.instance.FinishGame();
            }
        }
        if (Global.isStoryMode)
        {

            if (ObjectivesController.TimeAvailable(_StageID) && ObjectivesController.MidPointsAvailable(_StageID))
            {
                // At most one gate is spawned per call: the next one whose distance is less than
                // 500 units ahead.
                if (timeGateToSpawnIndex < _TimeGatesDistances.Length && (distance + 500) > _TimeGatesDistances[timeGateToSpawnIndex])
                {
                    SpawnGate(_TimeGatesDistances[timeGateToSpawnIndex], GameController.instance.TimeGate, false);
                    timeGateToSpawnIndex++;
                }
               
                // Passing a gate returns the oldest in-use gate to the pool, which relies on gates
                // being spawned and passed in the same order. The bonus is added to the clock and
                // shown truncated to an int, so 7.8 shows as 7.
                if (timeGateIndex< _TimeGatesDistances.Length && distance >=_TimeGatesDistances[timeGateIndex]) {
                    Queue<GameObject> pool = GameController.instance.timeGatesPool;

                    pool.Enqueue(GameController.instance.timeGatesPoolInUse.Dequeue());

                    GameController.instance.gameTime += _TimeGateBonuses[timeGateIndex];

                    GameInterface.instance.ShowFloatingTextTimer(((int)(_TimeGateBonuses[timeGateIndex])).ToString());

                    timeGateIndex++;
                }
            }
		}
		
		s_DistanceController.SetProgress(distance/_FinishDistance);

		if (Global.isStoryMode)
		{
            // One-wheel progress is the stored total plus, while still on one wheel, the current
            // stretch from the last recorded x, converted by Global.meter.
            s_MissionsController.SetProgress(MissionType.ONE_WHEEL, OneWheelDrivingButton.s_DistanceTravelled + (OneWheelDrivingButton.IsOnOneWheel ? ( GameController.instance.playerObj.transform.position.x - OneWheelDrivingButton.s_LastPosition) / Global.meter : 0));
			s_MissionsController.SetProgress(MissionType.WRONG_WAY, GameController.instance.wrongWayDistance);
		}
	}

	public static void RegisterDistanceController( StageDistance controller) {
		s_DistanceController = controller;
	}
	
	public static void RegisterMissionsController(StageMissions controller) {
		s_MissionsController = controller;
	}
	
	public static void RegisterMStageMenuController(StageMenu controller) {
		s_StageMenu = controller;
	}
	
	public void UpdateStageFromTSV() {
		
		s_currentStageID = _StageID;

		Global.playModeType = InGameTSVManager.instance.StagePlayMode(_StageID );
		if(Global.isVipMode)
			Global.sceneType = (Global.SceneType) VipModeWindows.mapLvl;
		else
			Global.sceneType = InGameTSVManager.instance.StageSceneType(_StageID );
		
		int missionID = InGameTSVManager.instance.GetObjectiv(_StageID );
		
		if(Global.isStoryMode == true ) 
		{
			_StageTime = InGameTSVManager.instance.StageInitTime(_StageID ) *
				InGameTSVManager.instance.GetExtraTimeMod(GarageController.selectedCarIndex, CarsData.carsInfo[GarageController.selectedCarIndex].extraTime- 1);
		}

		// An elimination objective (type 5), or debugType 5 forcing one, replaces the story start
		// time; a debugType of -1 means the table's objective type decides.
		if (Global.isStoryMode && ((ObjectivesController.debugType == -1 && InGameTSVManager.instance.GetObjectivesType(missionID) == 5) || ObjectivesController.debugType == 5))
		{
			_StageTime = InGameTSVManager.instance.GetStartEliminationTime(5);
		}
		else if (Global.isMultiplayerMode)
		{
			_StageTime = InGameTSVManager.instance.StageInitTime(_StageID)*InGameTSVManager.instance.GetExtraTimeMod(GarageController.selectedCarIndex, CarsData.carsInfo[GarageController.selectedCarIndex].extraTime - 1);
		}
		else if (Global.isVipMode)
		{
			_StageTime = VipModeController.stageTime;
		}
		
		_OvertakeMission = InGameTSVManager.instance.MissionOvertake(s_currentStageID);
		_OneWheelMission = InGameTSVManager.instance.MissionOneWheel(s_currentStageID);
		_WrongWayMission = InGameTSVManager.instance.MissionWrongWay(s_currentStageID);
		
	}

	private void CheckFreeBike()
	{
		// Runs only when the free-bike switch is on. The object is activated if this stage has a
		// free-bike entry whose PlayerPrefs key is still 0; otherwise non-matching entries leave
		// it inactive, and with no entries it is left as it is.
		if (KIllSwitch.freeBike && freeBike != null)
		{
			for (int i = 0; i < FreeBikeData.GetFreeBikesAmount(); i++)
			{
				if (_StageID == FreeBikeData.GetStageId(i) &&
					PlayerPrefs.GetInt("FreeBike" + FreeBikeData.GetStageId(i), 0) == 0)
				{
					freeBike.SetActive(true);
					break;
				}
				else
				{
					freeBike.SetActive(false);
				}
			}
		}
	}
	
	public void OpenStage() {
		UpdateStageFromTSV();
		
		s_StageMenu.SetInfo(_StageTime);
		s_StageMenu.Show();
			
		StageMenu.SelectStageAction();
	}
	
	public void PinSelected(bool selected = true) {
		_StarsController.PinSelected(selected);
		
		if (selected) {
			iTween.ScaleTo(gameObject, new Vector3(1.2f,1.2f, 1), 0.2f );
		}
		else {
			iTween.ScaleTo(gameObject, new Vector3(0.85f, 0.85f, 0.85f), 0.2f);
		}
	}
	
	[ContextMenu("Init")]
	void Init() {
		icon = gameObject.transform.Find("BG/IconStage").GetComponent<SpriteRenderer>();
		_StarsController = gameObject.transform.Find("stars").GetComponent<StarsController>();
	}
	
	public void SelectStage() {
		SelectStage(true);
	}
	
	public void SelectStage(bool PlayerClick = true) {	
		
		s_StageMenu.playButton.SetActive(Stars >= 0);
		
		if (_CurentStageController)
			_CurentStageController.PinSelected(false);
		
		_CurentStageController = this;
		
		OpenStage();
		// A second click within 0.5 seconds starts the stage directly, for example clicks 0.3
		// seconds apart. This does not happen while MenuTutorialProgress is below 2 or while
		// another menu flow is running.
		if (PlayerClick && Stars >= 0 && PlayerPrefs.GetInt("MenuTutorialProgress") >= 2 && 
			!Global.menuTutorialRunning && !Global.menuMultiplayerRunning && !Global.menuDayliRunning && !Global.menuCaseRunning &&
			 openStageLastClickTime < 0.5f)
        {
			
            s_StageMenu.PlayStage();
		}
		openStageLastClickTime = 0;
	}

	public static StageController CreateNextStageFromCurrent()
	{
		// Builds a controller on a new GameObject for the stage ID after the current one, makes it
		// current and loads its table data; a current stage must already exist.
		GameObject obj = new GameObject("tempStageController");
		StageController curStage = obj.AddComponent<StageController>();

		curStage._StageID = _CurentStageController.StageID + 1;
		_CurentStageController = curStage;

		curStage.UpdateStageFromTSV();

		return curStage;
	}
	
	public static StageController Current {
		get {
			return _CurentStageController;
		}
	}
	
	public StageMissions Missions {
		get {
			return s_MissionsController;
		}
	}
	
	public int Stars {
		get {
			return _StarsController.GetStars(_StageID);
		}
	}
	
	public StageMission Overtake {
		get {
			return _OvertakeMission;
		}
	}
	
	public StageMission OneWheel {
		get {
			return _OneWheelMission;
		}
	}
	
	public StageMission WrongWay {
		get {
			return _WrongWayMission;
		}
	}
	
	public StageMission[] AvailableMissions {
		get {
			List<StageMission> availableMissions = new List<StageMission>();
			
			// Missions are listed in a fixed order (overtake, one wheel, wrong way), skipping any
			// that are not available; UpdateStageFromTSV must have filled them.
			if (_OvertakeMission.IsAvailable)
				availableMissions.Add(_OvertakeMission);
			
			if (_OneWheelMission.IsAvailable)
				availableMissions.Add(_OneWheelMission);
			
			if (_WrongWayMission.IsAvailable)
				availableMissions.Add(_WrongWayMission);
			
			return availableMissions.ToArray();
		}
	}

    public void SetStageID(int id)
    {
        _StageID = id;
    }

    void SpawnGate(float distance, GameObject gatePrefab, bool finish)  
    {
        Vector3 carStartPosition = new Vector3(GameController.instance.StartPlayerCarPosition, 0, 0);

        // Gate x is the player's start x plus distance times Global.meter; if meter were 10, a
        // distance of 500 would land 5000 units right of the start.
        Vector3 checkPointPosition = carStartPosition + Vector3.right * distance * Global.meter;

        GameObject gate = null;

        // A pooled gate is reused when one is free, otherwise a new one is instantiated; either
        // way it joins the in-use queue that OnDistanceTravelled drains.
        if (GameController.instance.timeGatesPool.Count == 0)
        {
            gate = Instantiate(gatePrefab, checkPointPosition, Quaternion.identity);

            GameController.instance.timeGatesPoolInUse.Enqueue(gate);

        }
        else
        {
            gate = GameController.instance.timeGatesPool.Dequeue();

            gate.transform.position = checkPointPosition;

            GameController.instance.timeGatesPoolInUse.Enqueue(gate);
        }

        // The finish gate is turned 180 degrees about Y and its Plane child is enabled. Time gates
        // get their rotation reset, because a pooled gate keeps its last rotation.
        if (finish)
        {
            gate.transform.eulerAngles = new Vector3(0, 180, 0);
            gate.transform.Find("Plane").gameObject.SetActive(true);
        }
        else
        {
            gate.transform.eulerAngles = new Vector3(0, 0, 0);
        }
    }
}
