/*
 * Runs one race scene from loading the car to the end screen. Start loads the saved player vehicle
 * from resources, tunes it from car data and table values, and parks it on a start car. Update
 * first plays a short launch that speeds the start car along a curve until speed 20, then frees
 * the player and calls StartGame. After that, each frame adds score for speed, speeding and
 * wrong-way driving, counts down the timer and measures distance. GenerateTrafficCars reschedules
 * itself and places cars ahead on a clear lane, and FinishGame, TimeOut, ForceWin and ForceLose
 * end the race through the mode controllers, the summary or revive window, and analytics.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LoggerGame;
using MIVEFEN.Ads;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// A lane bounded by two line transforms; only their z coordinates are read, so lanes sit side
    /// by side on z while cars drive along x.
    /// </summary>
    [Serializable]
    public class Track
    {
        /// <summary>
        /// Set for tracks 0 and 1 in two-way modes; traffic spawned on such a lane gets
        /// TrafficCar.backward and its clearance rays point toward -x instead of +x.
        /// </summary>
        public bool backward;
        public Transform leftLine;
        public Transform rightLine;

        public float GetLeft()
        {
            return leftLine.position.z;
        }

        public float GetRight()
        {
            return rightLine.position.z;
        }

        /// <summary>
        /// Midpoint of the two lines, e.g. left z 4 and right z 0 give 2; GetPlayerTrack treats z
        /// between right and left as inside, so left is expected to be the larger z.
        /// </summary>
        public float GetCenter()
        {
            return (leftLine.position.z + rightLine.position.z) / 2f;
        }
    }

    public class SpawiningCar
    {
        public int spawnModNum;
        public float spawnChanceMod;
    }

    /// <summary>
    /// Assigned in Awake; much of this class and others reach the controller through this field
    /// rather than through this.
    /// </summary>
    public static GameController instance;
    public MissionController missionController;
    public TimeGateController timeGateController;
    public Track[] tracks;

    public static float timeToCar = 3.5f;

    /// <summary>
    /// Player x recorded by SetStartPosition; distanceTravelled measures how far the player has
    /// moved past it.
    /// </summary>
    public float StartPlayerCarPosition
    {
        get { return _startPlayerCarPosition; }
    }

    public bool blockTurning
    {
        get { return _BlockTurning; }
        set { _BlockTurning = value; }
    }

    /// <summary>
    /// Recomputed every frame from speed bands except in two_line mode; GenerateTrafficCars stops
    /// spawning while carCount is at or above it.
    /// </summary>
    public int trafficCarLimit;
    public CarCamera carCamera;
    public PlayerCarControl playerObj;
    public GameObject[] trafficCars;
    public GameObject policeCar;
    /// <summary>
    /// Carries the player during the launch phase: placed 1.1 units ahead on x, the player is
    /// parented to it, and it is hidden once launch speed reaches 20.
    /// </summary>
    public GameObject startCar;
    /// <summary>
    /// Sampled at startTime / 2 and scaled by 20 to give launch speed, so the launch lasts until
    /// the curve returns at least 1.
    /// </summary>
    public AnimationCurve startCurve;
    
    /// <summary>
    /// Countdown in seconds; replaced by the daily race starting time, and a negative value means
    /// time has run out.
    /// </summary>
    [NonSerialized]
    public float gameTime = 90f;
    [NonSerialized]
    public bool changeTrack;
    [NonSerialized]
    public bool gameOver;
    [NonSerialized]
    public bool carResetting;

    /// <summary>
    /// Whole meters since the start position plus prevDistanceTravelled, rounded each frame in
    /// Update.
    /// </summary>
    [NonSerialized]
    public float distanceTravelled;
    /// <summary>
    /// Distance carried over when SetStartPosition moves the measuring origin, so the total keeps
    /// growing instead of restarting at zero.
    /// </summary>
    [NonSerialized]
    public float prevDistanceTravelled;

    //over 100
    [NonSerialized]
    public float over100TimeCurr;
    [NonSerialized]
    public float over100Time;
    
    //opposite direction
    [NonSerialized]
    public float oppositeDirectionTimeCurr;
    [NonSerialized]
    public float oppositeDirectionTime;
    /// <summary>
    /// Summed as speed times delta time times 1.33 while driving the wrong way off one wheel; the
    /// daily summary reports it cast to int.
    /// </summary>
    [NonSerialized]
    public float wrongWayDistance;

    bool _pause = false;

    /// <summary>
    /// When true, Update returns before any scoring, countdown or distance work, and raceTime
    /// stops.
    /// </summary>
    public bool isPaused;

	[NonSerialized]
	public float score;
	[NonSerialized]
	public int crashes;
    
    /// <summary>
    /// Latch set on the first frame above 100; speeding time and score only start on the next frame
    /// and the latch clears when speed drops to 100 or below.
    /// </summary>
    private bool over100;

    /// <summary>
    /// Same latch idea for wrong-way driving, based on the player's z passing oppositeDirectionZ.
    /// </summary>
    private bool oppositeDirection;
    /// <summary>
    /// Enabled only in two_line and free_mode, or in daily races whose quest info marks the road as
    /// two-way.
    /// </summary>
    private bool oppositeDirectionAvailable;
    private float oppositeDirectionZ;
    /// <summary>
    /// Live traffic cars spawned by GenerateTrafficCars; CarDestroyed lowers it, so each removed
    /// car must report once for the limit to stay right.
    /// </summary>
    private int carCount;
    private float _startPlayerCarPosition;

    /// <summary>
    /// Lane of the last spawned car, -1 before any spawn; the lane choice avoids it so two cars in
    /// a row don't share a lane.
    /// </summary>
    private int lastTrackIndex = -1;
    public bool GameStarted = false;
    public bool gameReady = true;
    [NonSerialized]
    public bool starting = true;
    private float[] CarsToSpawn;

    bool _BlockTurning = false;


    public List<TrafficCar> spawnTrafficCars = new List<TrafficCar>();

    /// <summary>
    /// Default score tuning; GetValuesFromTSV replaces these and the ones below with table values
    /// except in daily races.
    /// </summary>
    int SpeedScoreX = 30;
    int SpeedScoreY = 100;
    int SpeedScoreZ = 3;

    int SpeedingX = 10;
    int SpeedingE = 2;

    int WrongWayR = 2;
    int WrongWayT = 30;

    float startVelocity;
    public MeshRenderer SkyRenderer;
	public Queue<GameObject> timeGatesPool = new Queue<GameObject>();
	public Queue<GameObject> timeGatesPoolInUse = new Queue<GameObject>();
    [SerializeField]
    public GameObject TimeGate;
    public DailyQuestMissionInfo dailyQuestMissionInfo;

    private float max;
    /// <summary>
    /// Seconds since the launch phase began; drives the engine RPM sweep and the start curve.
    /// </summary>
    private float startTime;
    /// <summary>
    /// Elapsed race seconds, counted only while not paused, not launching and not game over, and
    /// reset to 0 on every launch frame.
    /// </summary>
    public float raceTime;
    /// <summary>
    /// Guards the timeout handling of man_bytes_dog stages so the elimination step runs once at a
    /// time; StartGame clears it.
    /// </summary>
    private bool blockUpdate;

	/// <summary>
	/// Null check keeps scene teardown from throwing when the sound manager has already been
	/// destroyed.
	/// </summary>
	private void OnDestroy()
	{
	    if (SoundManager.instance != null)
	    {
	        SoundManager.instance.StopGamePlayMusic();
	    }
	}

	/// <summary>
	/// Sets instance before any Start runs, so other scripts' Start methods can already use
	/// GameController.instance.
	/// </summary>
	private void Awake()
	{
		Global.noAds = true;
        instance = this;
    }

	/// <summary>
	/// Must run before StartGame so distance measures from here. Example: with distance 120, prev
	/// becomes 120 and the origin becomes the current x, so moving 5 meters later gives 125.
	/// </summary>
	public void SetStartPosition()
	{
		prevDistanceTravelled = distanceTravelled;
        _startPlayerCarPosition = playerObj.transform.position.x;
    }

	public void StartGame()
	{
	    // Counts this race for the session counter and for the ad trigger named counter_gameplay.
	    Global.gameCounter++;

	    AdManager.Instance.IncrementCountersForTrigger("counter_gameplay", 1);
        
		if (Global.isStoryMode)
		{
			GameInterface.instance.timeText.gameObject.SetActive(ObjectivesController.TimeAvailable(StageController.s_currentStageID));
		}
		else
		{
		    if (Global.isVipMode)
		        GameInterface.instance.timeText.gameObject.SetActive(Global.isVipMode && !VipModeController.availableAI);
		}
        
		if (Global.isMultiplayerMode)
		{
			var multiplayerWorldID = InGameTSVManager.instance.GetMultiplayerID(StageController.s_currentStageID);
			AnalyticsManager.multi_gameplay(multiplayerWorldID);
		}

		// Daily races take their starting time, finish distance, gate distances and gate bonuses
		// from the quest info; Update later divides distance by the same finish distance for
		// progress.
		if (KIllSwitch.dailyUpdate && Global.playModeType == Global.PlayModeType.daily_race)
		{
            gameTime = DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo.stageStartingTime;
            float mapFinishDistance = DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo.finishDistance;
			float[] timeGatesDistances = DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo.timeGatesDistances;
			float[] timeGateBonuses = DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo.timeGateBonuses;
            StageController.s_DistanceController.SetMidPoints(mapFinishDistance, timeGatesDistances);
            StageController.s_DistanceController.Show(mapFinishDistance);
			timeGateController.Init(mapFinishDistance, timeGatesDistances, timeGateBonuses);
		}

		LoggerGame.Logger.Instance.StartRace();
		if (Global.isStoryMode)
		{
			// Story finish distance is the stage distance plus an offset that depends on the
			// chosen car and stage.
			ModeManager.Instance.objectivesController.StartGame(InGameTSVManager.instance.StageFinishDistance(StageController.s_currentStageID) +
				 InGameTSVManager.instance.GetFinishOffset(PlayerCarControl.carID, StageController.s_currentStageID));
		}
		else
		{
		    if (Global.isMultiplayerMode)
		    {
		        ModeManager.Instance.multiplayerController.StartGame();
		    }
		    else if (Global.isVipMode)
		    {
                ModeManager.Instance.vipModeController.StartGame();
            }
		}


	    // Final timer visibility: a story stage that has a time limit, time challenge, daily race,
	    // or VIP mode without AI.
	    GameInterface.instance.timeText.gameObject.SetActive(
	        (Global.isStoryMode && ObjectivesController.TimeAvailable(StageController.s_currentStageID)) ||
	        Global.playModeType == Global.PlayModeType.time_challenge ||
	        Global.playModeType == Global.PlayModeType.daily_race ||
            (Global.isVipMode && !VipModeController.availableAI));

	    // GameStarted is only set at the end of this method, so the stage's OnStartGame runs on
	    // the first call and is skipped on later ones.
	    if (Global.isStoryMode || Global.isMultiplayerMode || Global.isVipMode)
	    {
	        if (!instance.GameStarted)
	        {
	            StageController.Current.OnStartGame();
	        }
	    }

        // A single call starts the spawn loop, since GenerateTrafficCars schedules its own next
        // call; story stages can turn traffic off.
        if (!Global.isStoryMode || ModeManager.Instance.objectivesController.trafficEnable)
		    GenerateTrafficCars();
		
        GameStarted = true;
        gameReady = true;
        CurveWorldManager.Instance.StartCurving();
        SoundManager.instance.PlayHornSound();
        blockUpdate = false;
    }

    /// <summary>
    /// Center of a lane, the same value as Track.GetCenter.
    /// </summary>
    protected float GetTrackZ(int track)
    {
        return Mathf.Lerp(tracks[track].leftLine.position.z, tracks[track].rightLine.position.z, 0.5f);
    }

	/// <summary>
	/// LoadCarIndex must come first: it instantiates the player and replaces playerObj, and
	/// everything below positions and wires that new object.
	/// </summary>
	private void Start()
	{
		Global.SetLastActivity();
	    SoundManager.instance.PlayGamePlayMusic();
        EngineSoundController.instance.SetVolume(PlayerPrefs.GetFloat("soundValue", 0.5f));
        LoadCarIndex();
		
		if (Global.playModeType == Global.PlayModeType.daily_race && KIllSwitch.dailyUpdate)
		{
             missionController.Init(DailyQuestsManager.GetMissionBases());
        }

	    if (carCamera == null)
	    {
	        carCamera = Camera.main.GetComponent<CarCamera>();
	    }

	    // Starts the player at x 10 on the center of lane 2, so tracks needs at least three
	    // entries.
	    playerObj.transform.position = new Vector3(10f, 0f, GetTrackZ(2));
	    carCamera.targetTrans = playerObj.transform;
	    carCamera.SetStartValues();

	    if (Global.playModeType == Global.PlayModeType.two_line || Global.playModeType == Global.PlayModeType.free_mode)
	    {
	        tracks[0].backward = true;
	        tracks[1].backward = true;
	        oppositeDirectionAvailable = true;
	    }
		// Daily races turn the first two lanes into oncoming lanes only when the quest marks the
		// road two-way; LoadPlayerBike has already filled dailyQuestMissionInfo.
		if (KIllSwitch.dailyUpdate && Global.playModeType == Global.PlayModeType.daily_race)
		{
			if (dailyQuestMissionInfo.dailyQuestRaceInfo.twoWay)
			{
				tracks[0].backward = true;
				tracks[1].backward = true;
				oppositeDirectionAvailable = true;
			}
		}

        // The start car is put 1.1 ahead on x, then the player is parented to it with a local
        // offset of -1.1 on z, so the launch moves both together.
        startCar.transform.position = new Vector3(playerObj.transform.position.x + 1.1f, playerObj.transform.position.y, playerObj.transform.position.z);
        playerObj.transform.SetParent(startCar.transform);
        carCamera.StartCamera();
        playerObj.transform.localPosition = new Vector3(0f, 0f, -1.1f);
        // Stays false until the launch ends in Update, where the player is unparented and allowed
        // to move.
        playerObj.isMoving = false;


	    // Only one mode controller places its AI cars, relative to the player's start position.
	    if (Global.isStoryMode)
	    {
	        ModeManager.Instance.objectivesController.SpawnCarAIPos(playerObj.transform.position);
	    }
	    else
	    {
	        if (Global.isMultiplayerMode)
	        {
	            ModeManager.Instance.multiplayerController.SpawnCarAIPos(playerObj.transform.position);
	        }
	        else
	        {
	            if (Global.isVipMode)
	            {
	                ModeManager.Instance.vipModeController.SpawnCarAIPos(playerObj.transform.position);
	            }
	        }
	    }
        SoundManager.instance.PlayWheelSpinSound();
		GetValuesFromTSV();
    }

	/// <summary>
	/// Returns the rearmost racer: with AI cars present, the last AI car is compared with the
	/// player by the minimum x of their colliders. Example: player min x 50 and AI min x 40 return
	/// the AI; with no AI car, the player is returned.
	/// </summary>
	public CarIE GetLastCar()
	{
		CarIE fCar = null;
		if (Global.isStoryMode && ModeManager.Instance.objectivesController.AICount() > 0)
		{
			fCar = ModeManager.Instance.objectivesController.GetLastAICar();
		}
		else
		{
			if (Global.isMultiplayerMode && ModeManager.Instance.multiplayerController.AICount() > 0)
			{
				fCar = ModeManager.Instance.multiplayerController.GetLastAICar();
			}
			else
			{
			    if (Global.isVipMode && ModeManager.Instance.vipModeController.AICount() > 0)
			    {
			        fCar = ModeManager.Instance.vipModeController.GetLastAICar();
			    }
			}
		}

		if (fCar == null)
		{
			return instance.playerObj;
		}

		if (instance.playerObj.GetComponent<CarIE>().GetCollider().bounds.min.x > fCar.GetCollider().bounds.min.x)
			return fCar;	

		return instance.playerObj.GetComponent<CarIE>();
	}

    /// <summary>
    /// Sizes the gear array from the table gear count and fills it from CarsData gears by index, so
    /// the car data must hold at least that many gears.
    /// </summary>
    void LoadPlayerObjStats(int carIndex)
    {
		var carInfo = CarInfo.Load(CarsData.instance.cars[carIndex]);
		
		playerObj.gears = new Gear[InGameTSVManager.instance.GetGearsCount(carIndex)];
        for (int i = 0; i < playerObj.gears.Length; i++)
        {
            playerObj.gears[i] = CarsData.instance.cars[carIndex].gears[i].Duplicate();
        }
        // Brake speed limits and ramp time come from table values for this car index.
        playerObj.brakeController = CarsData.instance.cars[carIndex].brakeController.Duplicate();
        playerObj.brakeController.minVel = InGameTSVManager.instance.GetBrakeVelocityMin(carIndex);
        playerObj.brakeController.maxVel = InGameTSVManager.instance.GetBrakeVelocityMax(carIndex);
        playerObj.brakeController.timeToMax = InGameTSVManager.instance.GetBrakeTime(carIndex);
        for (int i = 0; i < playerObj.gears.Length; i++)
        {
            playerObj.gears[i].timeToMax = InGameTSVManager.instance.GetTimeToMax(carIndex, i);
			// Gear speed limits are scaled by a modifier that depends on the car's saved speed
			// upgrade level.
			playerObj.gears[i].minVel = InGameTSVManager.instance.GetVelocityMin(carIndex, i) * InGameTSVManager.instance.GetCarSpeedMod(carIndex, carInfo.speed);
			playerObj.gears[i].maxVel = InGameTSVManager.instance.GetVelocityMax(carIndex, i) * InGameTSVManager.instance.GetCarSpeedMod(carIndex, carInfo.speed);
		}
        // Top gear RPM grows with the car index, e.g. index 4 gives 3000 + 400 = 3400.
        playerObj.gears[playerObj.gears.Length - 1].maxRPM = 3000 + carIndex * 100;
        playerObj.turnSpeed = InGameTSVManager.instance.GetTurnSpeed(PlayerCarControl.carID, playerObj.steerUpgrade);
        playerObj.turnSpeed = InGameTSVManager.instance.GetTurnSpeed(carIndex);
        playerObj.rotTimeLR = CarsData.instance.cars[carIndex].rotTimeLR;
        playerObj.rotTimeF = CarsData.instance.cars[carIndex].rotTimeF;
        playerObj.rotTimeB = CarsData.instance.cars[carIndex].rotTimeB;
        playerObj.maxRotLR = CarsData.instance.cars[carIndex].maxRotLR;
        playerObj.maxCarRot = CarsData.instance.cars[carIndex].maxCarRot;
        playerObj.maxRotFB = CarsData.instance.cars[carIndex].maxRotFB;
    }

    /// <summary>
    /// The saved color index picks both the paint and the specular color, so both arrays need an
    /// entry at that index.
    /// </summary>
    void LoadPlayerObjColorAndDecal(int carIndex)
    {
        var carInfo = CarInfo.Load(CarsData.instance.cars[carIndex]);
        // load color
        foreach (var p in playerObj.bodyRenderers)
        {
            p.material.SetColor("_Color", CarsData.instance.cars[carIndex].paintColors[carInfo.color]);
            p.material.SetColor("_SpecColor", CarsData.instance.cars[carIndex].specularColors[carInfo.color]);
        }

        // load decals
        playerObj.ChangeDecal(carInfo.decal, carInfo.decalColor);
    }

    /// <summary>
    /// Keeps the world bounds size on x and replaces y and z with table values before setting it as
    /// the BoxCollider's size; the cast throws if the collider is not a BoxCollider.
    /// </summary>
    void LoadPlayerObjColliderSize(int carIndex)
    {
        var v = playerObj.carCollider.bounds.size;
        v.y = InGameTSVManager.instance.ColliderWidth(carIndex);
        v.z = InGameTSVManager.instance.ColliderHeight(carIndex);
        ((BoxCollider) playerObj.carCollider).size = v;
    }
	
	/// <summary>
	/// Loads the player prefab from Resources/Player/ by car name, by the quest car id in daily
	/// races, or Police when the daily flag is off; the daily branch also stores
	/// dailyQuestMissionInfo, which Start, TimeOut, ForceWin and ForceLose read later.
	/// </summary>
	void LoadPlayerBike(int carIndex)
	{
		string resourcesPath = "Player/";
		if (Global.playModeType != Global.PlayModeType.daily_race)
		{
			resourcesPath += CarsData.instance.cars[carIndex].name;
		}
		else
		{
			if (KIllSwitch.dailyUpdate)
			{
			    dailyQuestMissionInfo = DailyQuestsManager.GetDailyQuestMissionInfo();
                resourcesPath += dailyQuestMissionInfo.carId;
			}
			else
			{
			    resourcesPath += "Police";
			}
		}
		GameObject bikeObject = Instantiate(Resources.Load<GameObject>(resourcesPath));
		playerObj = bikeObject.GetComponent<PlayerCarControl>();
	}

    void LoadCarIndex()
	{

        // Saved car index under the "car" key, 0 if none was saved.
        int carIndex = PlayerPrefs.GetInt("car", 0);

		LoadPlayerBike(carIndex);
		PlayerCarControl.carID = carIndex;
		// Daily races skip paint, decal and collider setup and take stats from the quest car
		// index, or from the last car in CarsData when the daily flag is off.
		if(Global.playModeType != Global.PlayModeType.daily_race)
		{
			LoadPlayerObjColorAndDecal(carIndex);
			LoadPlayerObjStats(carIndex);
			LoadPlayerObjColliderSize(carIndex);
		}
		else
		{
			if (KIllSwitch.dailyUpdate)
			{
			    LoadPlayerObjStats(dailyQuestMissionInfo.carIndex);
			}
			else
			{
			    var lastCarIndex = CarsData.instance.cars.Length - 1;
                LoadPlayerObjStats(lastCarIndex);
            }
		}
	}

    public void GetValuesFromTSV()
    {
        if (Global.playModeType == Global.PlayModeType.daily_race)
            return;

        SpeedScoreX = InGameTSVManager.instance.SpeedScoreX;
        SpeedScoreY = InGameTSVManager.instance.SpeedScoreY;
        SpeedScoreZ = InGameTSVManager.instance.SpeedScoreZ;

        SpeedingX = InGameTSVManager.instance.SpeedingX;
        SpeedingE = InGameTSVManager.instance.SpeedingE;

        WrongWayR = InGameTSVManager.instance.WrongWayR;
        WrongWayT = InGameTSVManager.instance.WrongWayT;
    }

    public void UpdateTurnSpeed()
    {
        playerObj.turnSpeed = InGameTSVManager.instance.GetTurnSpeed(PlayerCarControl.carID);
    }

	public void CarDestroyed()
	{
	    carCount--;
    }

    void ResetChangeTrack()
    {
        changeTrack = true;
    }

    public void AddScore(int points)
    {
        score += points;
    }

    /// <summary>
    /// Runs the launch phase until it ends, then each frame scores, counts down time, measures
    /// distance, and after game over shows the end overlay.
    /// </summary>
    private void Update()
    {
        // Counted before the pause check below, but its own condition also stops it while paused.
        if (!instance.isPaused && !starting && !gameOver)
        {
            raceTime += Time.deltaTime;
        }

        if (!gameReady || isPaused)
            return;

        // Launch RPM: rises from 1000 to 6000 over the first 0.4 s (0.2 s gives 3500), stays as
        // set until 1.5 s, then falls by 5000 per 0.5 s (1.75 s gives 3500).
        if (starting)
        {
            raceTime = 0;
            startTime += Time.deltaTime;

            if (startTime < 0.4f)
            {
                EngineSoundController.instance.SetRPM(1000f + startTime / 0.4f * 5000f);
            }

            if (startTime > 1.5f)
            {
                EngineSoundController.instance.SetRPM(6000f - (startTime - 1.5f) / 0.5f * 5000f);
            }

            // Halving the time makes the curve's 0 to 1 time axis span two seconds of launch.
            var sv = startCurve.Evaluate(startTime / 2);

            startVelocity = sv * 20f;

            startCar.transform.position = new Vector3(startCar.transform.position.x + Global.GetUnitySpeed(startVelocity) * Time.deltaTime, startCar.transform.position.y, startCar.transform.position.z);

            playerObj.currentSpeed = (int)startVelocity;
            // At launch speed 20 the player is freed; with a tutorial showing, StartGame is not
            // called here and is left to the tutorial flow.
            if (startVelocity >= 20f)
            {
                starting = false;
                playerObj.transform.parent = null;
                playerObj.isMoving = true;
                startCar.SetActive(false);
                if (TutorialController.ShowTutorial())
                {
                    GameInterface.instance.tutorialController.gameObject.SetActive(true);
                    GameInterface.instance.tutorialController.StartTutorial();
                }
                else
                {
					SetStartPosition();
                    StartGame();
                }
            }
                
            // During launch nothing below runs, so no score, countdown or distance accrues.
            return;
        }

        //Set car count depends on speed
        if (Global.playModeType != Global.PlayModeType.two_line)
        {
            if (playerObj.currentSpeed > 200)
                trafficCarLimit = InGameTSVManager.instance.GetCarToSpawnCount(0);
            else if (playerObj.currentSpeed > 175)
                trafficCarLimit = InGameTSVManager.instance.GetCarToSpawnCount(1);
            else if (playerObj.currentSpeed > 150)
                trafficCarLimit = InGameTSVManager.instance.GetCarToSpawnCount(2);
            else if (playerObj.currentSpeed > 125)
                trafficCarLimit = InGameTSVManager.instance.GetCarToSpawnCount(3);
            else if (playerObj.currentSpeed > 100)
                trafficCarLimit = InGameTSVManager.instance.GetCarToSpawnCount(4);
            else if (playerObj.currentSpeed > 75)
                trafficCarLimit = InGameTSVManager.instance.GetCarToSpawnCount(5);
            else
                trafficCarLimit = InGameTSVManager.instance.GetCarToSpawnCount(6);
        }

        //Game logic

        //score by speed
        if (playerObj.currentSpeed > 60 && gameReady && !gameOver)
        {
			// Per-second speed score is (speed / Y)^Z * X times the one-wheel or normal modifier;
			// with defaults at speed 200 that is 2^3 * 30 = 240. The local score shadows the
			// field, hence this.score.
			float score = Mathf.Pow((playerObj.currentSpeed / SpeedScoreY), SpeedScoreZ) * SpeedScoreX *
                          (OneWheelDrivingButton.IsOnOneWheel ? OneWheelDrivingButton.s_OneWheelSpeedingScoreMod : PlayerCarControl.SpeedingScore);
			score *= Time.deltaTime;
            this.score += score;
        }

        //speeding count
        if (over100 && !gameOver)
        {
            if (!isPaused)
            {
                if (playerObj.currentSpeed > 100 && !isPaused)
                {
                    over100TimeCurr += Time.deltaTime;
                    if (OneWheelDrivingButton.IsOnOneWheel)
                    {
                        OneWheelDrivingButton.s_SpeedingTime += Time.deltaTime;
                    }
                    else
                    {
                        over100Time += Time.deltaTime;
                    }

                    // Per-second speeding score is (speed / X)^E times the modifier; with defaults
                    // at speed 200 that is 20^2 = 400.
                    var score = Mathf.Pow(playerObj.currentSpeed / SpeedingX, SpeedingE) *
                                (OneWheelDrivingButton.IsOnOneWheel ? OneWheelDrivingButton.s_OneWheelSpeedingScoreMod : PlayerCarControl.SpeedingScore);
                    score *= Time.deltaTime;
                    this.score += score;
                }
                else
                {
                    over100TimeCurr = 0;
                    over100 = false;
                }
            }
        }
        else
        {
            if (playerObj.currentSpeed > 100)
            {
                over100 = true;
            }
        }






        //opposite direction
        if (oppositeDirectionAvailable && !isPaused)
        {
            // Wrong-way scoring needs the latch, the player's z beyond oppositeDirectionZ and
            // speed above 60; failing either check resets the streak and the latch.
            if (oppositeDirection)
            {
                if (playerObj.transform.position.z > oppositeDirectionZ && playerObj.currentSpeed > 60)
                {
                    oppositeDirectionTimeCurr += Time.deltaTime;
                    if (OneWheelDrivingButton.IsOnOneWheel)
                    {
                        OneWheelDrivingButton.s_WrongWayTime += Time.deltaTime;
                    }
                    else
                    {
                        oppositeDirectionTime += Time.deltaTime;
                        wrongWayDistance += Time.deltaTime * playerObj.currentSpeed * 1.33f;
                    }

                    // Per-second wrong-way score is speed^R / T times the modifier; with defaults
                    // at speed 120 that is 14400 / 30 = 480.
                    var score = Mathf.Pow(playerObj.currentSpeed, WrongWayR) / WrongWayT *
                                ( OneWheelDrivingButton.IsOnOneWheel ? OneWheelDrivingButton.s_OneWheelWrongWayScoreMod : PlayerCarControl.WrongWayScore );
                    score *= Time.deltaTime;
                    this.score += score;
                }
                else
                {
                    oppositeDirectionTimeCurr = 0;
                    oppositeDirection = false;
                }
            }
            else
            {
                if (playerObj.transform.position.z > oppositeDirectionZ)
                {
                    oppositeDirection = true;
                }
            }
        }

        //time
        if (!gameOver && ((Global.isStoryMode && ModeManager.Instance.objectivesController.TimeAvailable()) || (Global.isVipMode && !VipModeController.availableAI) ||
            Global.playModeType == Global.PlayModeType.time_challenge || (Global.playModeType == Global.PlayModeType.daily_race && !isPaused)))
        {
            gameTime -= Time.deltaTime;
            // For man_bytes_dog stages, an expired timer with AI left adds elimination time. If
            // the timer stays negative the player loses; otherwise the last AI is removed, which
            // wins when none remain. Then 10 s are added, e.g. -0.01 + 15 + 10 = 24.99.
            if (gameTime < 0 && Global.isStoryMode && ModeManager.Instance.objectivesController.type == MissionController.MissionType.man_bytes_dog && !blockUpdate)
            {
                blockUpdate = true;
                if (ModeManager.Instance.objectivesController.AICount() > 0)
                {
                    gameTime += ModeManager.Instance.objectivesController.AddTimeElimination();
                    if (gameTime < 0)
                    {
                        blockUpdate = false;
                        ForceLose();
                        return;
                    }
                    else
                    {
                        ModeManager.Instance.objectivesController.RemoveLastAI();
                        if (ModeManager.Instance.objectivesController.AICount() == 0)
                        {
                            blockUpdate = false;
                            ForceWin();
                        }
                    }
                }
                gameTime += 10f;
                blockUpdate = false;
            }
            else if (gameTime < 0 && !gameOver)
            {
				if(Global.playModeType == Global.PlayModeType.daily_race && KIllSwitch.dailyUpdate)
				{
				    TimeOut();
				}
				else
				{
	                FinishGame();
				}
            }
        }

        //distanceTravelled
        if (!gameOver && !instance.gameOver)
        {
            if (gameReady)
            {
                // Example: 40 units past the start x with Global.meter of 2 and prev 20 gives 20 +
                // 20 = 40 meters.
                distanceTravelled = prevDistanceTravelled +
                                    Mathf.RoundToInt((playerObj.transform.position.x - _startPlayerCarPosition) / Global.meter);

				if(KIllSwitch.dailyUpdate && Global.playModeType == Global.PlayModeType.daily_race)
				{
                    timeGateController.OnDistanceTravelled(distanceTravelled);
			        StageController.s_DistanceController.SetProgress(distanceTravelled / timeGateController._FinishDistance);
				}
				
                // Stage modes get the distance each frame; mission distance hooks run in every
                // mode, the one-wheel hook only while on one wheel.
                if (Global.isStoryMode || Global.isMultiplayerMode || Global.isVipMode)
                {
                    StageController.Current.OnDistanceTravelled(distanceTravelled);
                }

                if (OneWheelDrivingButton.IsOnOneWheel)
                {
                    missionController.OnDistanceTravelled_ONE_WHEEL();
                }
                missionController.OnDistanceTravelled_WRONG_WAY();
            }
        }
        else
        {
            if (Global.playModeType != Global.PlayModeType.time_challenge &&
                Global.playModeType != Global.PlayModeType.daily_race)
            {
                if (instance.gameTime <= 0 && ReviveWindow.CanRevive)
                {
                    GameInterface.instance.blend.SetActive(true);
                }
                else
                {
                    if (!StageWon)
                    {
                        GameInterface.instance.brokenGlass.SetActive(true);
                    }
                    else
                    {
                        GameInterface.instance.blend.SetActive(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Hands off to the active mode controller, then sets gameOver, which stops scoring, the
    /// countdown and distance in Update, and stops the engine and horn sounds.
    /// </summary>
    public void FinishGame()
    {
        if (Global.isStoryMode)
        {
            ModeManager.Instance.objectivesController.FinisGame();
        }
        else
        {
            if (Global.isMultiplayerMode)
            {
                ModeManager.Instance.multiplayerController.FinisGame();
            }
            else
            {
                if (Global.isVipMode)
                {
                    ModeManager.Instance.vipModeController.FinisGame();
                }
            }
        }
        gameOver = true;
        EngineSoundController.instance.StopEngine();
        SoundManager.instance.StopHornSound();
        // The camera gets the final speed so it can keep its motion after the car stops being
        // driven.
        instance.carCamera.speed = playerObj.currentSpeed;


		if(Global.playModeType == Global.PlayModeType.daily_race && KIllSwitch.dailyUpdate)
		{
            ((OneWheelDrivingButton) GameInterface.instance.hornButton).Deactivate();  
		    var dailyRaceStats = new DailyRaceStats()
		    {
		        nearHits = playerObj.overTaked,
		        oneWheelDriving = OneWheelDrivingButton.s_DistanceTravelled,
		        wrongWay = (int) wrongWayDistance,
		        overallDistance = (int)distanceTravelled,
		    };

			// The second argument is true when the finish distance was not reached, i.e. the daily
			// race failed.
			GameInterface.instance.dailyQuestSummaryController.Show(dailyRaceStats, distanceTravelled < timeGateController._FinishDistance);
			GameInterface.instance.DisableInterface();
		}
		else
		{
		    // Outside daily races the revive window opens by name 0.1 s later rather than at once.
		    GameInterface.instance.Invoke("OpenReviveWindow", 0.1f);
        }
		
	    ((OneWheelDrivingButton) GameInterface.instance.hornButton).Deactivate();        
        GameInterface.instance.playerList.ClearList();
        //analytics
        if (Global.SessionsCount == 1 && Global.isStoryMode)
        {
            AnalyticsManager.tut_crash();
            AnalyticsManager.tut_near_miss();
            AnalyticsManager.tut_brake_meters();
        }
        else if (Global.playModeType == Global.PlayModeType.daily_race && AnalyticsManager.Instance != null && AnalyticsManager.Instance.dailyTutorial)
        {
            AnalyticsManager.tut_daily_crash();
            AnalyticsManager.tut_daily_near_miss();
            AnalyticsManager.tut_daily_brake_meters();
        }
        else
        {
            if (Global.isMultiplayerMode && AnalyticsManager.Instance != null && Global.SessionMultiplayer == 1)
            {
                if (StageWon)
                {
                    AnalyticsManager.tut_mult_win();
                }
                else
                {
                    AnalyticsManager.tut_mult_lose();
                }
                
                AnalyticsManager.tut_multi_crash();
                AnalyticsManager.tut_multi_near_miss();
                AnalyticsManager.tut_multi_brake_meters();
            }
        }
    }

	/// <summary>
	/// Sets gameOver first so the countdown stops, then for daily races either finishes or offers a
	/// continue.
	/// </summary>
	public void TimeOut()
	{
		gameOver = true;
		EngineSoundController.instance.StopEngine();
		SoundManager.instance.StopHornSound();
		carCamera.speed = playerObj.currentSpeed;
		
		if(Global.playModeType == Global.PlayModeType.daily_race)
		{
		    int cost = dailyQuestMissionInfo.dailyQuestRaceInfo.premiumContinuationCost;
		    bool canWatchVideo = dailyQuestMissionInfo.dailyQuestRaceInfo.videoContinueCondition;
		    float timeToAdd = dailyQuestMissionInfo.dailyQuestRaceInfo.stageAdditionalTime;
            // Finishes directly when the quest grants no extra time, has neither video nor paid
            // continue, or reviving is not allowed.
            if (timeToAdd == 0 || (!canWatchVideo && cost == 0) || !ReviveWindow.CanRevive)
            {
                FinishGame();
            }
            else
            {
		        GameInterface.instance.reviveWindow.Show(cost, canWatchVideo, timeToAdd);
		        GameInterface.instance.blend.SetActive(true);
            }
		}
	}

    /// <summary>
    /// Schedules the next call before any early return, so the loop keeps running while spawning is
    /// blocked. The period is difficulty at the current distance times the spawn period for the
    /// current speed, e.g. 1.2 * 2 = 2.4 s.
    /// </summary>
    void GenerateTrafficCars()
    {
        Invoke("GenerateTrafficCars", InGameTSVManager.instance.GetDifficulty(Mathf.RoundToInt(distanceTravelled)) * InGameTSVManager.instance.GetSpawnPeriod((int)playerObj.currentSpeed));

        // No spawn at or above the car limit, or while the player is slower than the table's
        // minimum spawn speed.
        if (carCount >= trafficCarLimit || playerObj.currentSpeed < InGameTSVManager.instance.PlayerSpeedSpawn)
            return;

        int randomTrack = 0;

        int playerTrack = GetPlayerTrack();

        // When the player is in a different lane from the last spawn, there is a 50% chance to
        // spawn in the player's lane, else a random lane that is neither. These loops need a free
        // lane to exist, so with both lanes excluded at least three tracks are required.
        if (playerTrack != lastTrackIndex)
        {
            if(playerTrack != -1 && UnityEngine.Random.Range(0, 100) < 50)
            {
                randomTrack = playerTrack;
            }
            else
            {
                randomTrack = UnityEngine.Random.Range(0, tracks.Length);
                while (randomTrack == playerTrack || randomTrack == lastTrackIndex)
                {
                    randomTrack = UnityEngine.Random.Range(0, tracks.Length);
                }
            }
        }
        else
        {
            randomTrack = UnityEngine.Random.Range(0, tracks.Length);
            while (randomTrack == lastTrackIndex)
            {
                randomTrack = UnityEngine.Random.Range(0, tracks.Length);
            }
        }

        // Weighted pick: a random value below the table's total chance is mapped to a traffic
        // prefab index.
        float randomRange = UnityEngine.Random.Range(0f, InGameTSVManager.instance.SpawnListTotalChance);
        int carIdToSpawn = InGameTSVManager.instance.GetCarIDToSpawn(randomRange);

        // Spawn distance in meters is speed times difficulty times the car's distance modifier, at
        // least 150; e.g. speed 100 with both factors 1 gives 100, raised to 150.
        float currentMultiplier = playerObj.currentSpeed * InGameTSVManager.instance.GetDifficulty(Mathf.RoundToInt(distanceTravelled)) * InGameTSVManager.instance.GetSpawnDistanceMod(carIdToSpawn, (int)playerObj.currentSpeed);
        currentMultiplier = Mathf.Max(150, currentMultiplier);

        // Lanes are tried from the chosen one with wraparound (4 tracks starting at 2 try 2, 3, 0,
        // 1). A lane is used only if rays from its left edge, center and right edge, 26.6 units
        // along traffic direction, hit nothing on the player's layer. If no lane is clear, nothing
        // spawns this round.
        for(int i = 0; i < tracks.Length; i++)
        {
            int trackNum = (randomTrack + i) % tracks.Length;
            var pos = new Vector3(playerObj.transform.position.x + Global.meter * currentMultiplier, 1f, tracks[trackNum].GetLeft());
            var ray = new Ray(pos, tracks[trackNum].backward ? Vector3.left : Vector3.right);
            if (!Physics.Raycast(ray, out RaycastHit raycastLeftHit, 26.6f, 1 << playerObj.gameObject.layer))
            {
                pos = new Vector3(playerObj.transform.position.x + Global.meter * currentMultiplier, 1, tracks[trackNum].GetCenter());
                ray = new Ray(pos, tracks[trackNum].backward ? Vector3.left : Vector3.right);
                if (!Physics.Raycast(ray, out RaycastHit raycastCenterHit, 26.6f, 1 << playerObj.gameObject.layer))
                {
                    pos = new Vector3(playerObj.transform.position.x + Global.meter * currentMultiplier, 1, tracks[trackNum].GetRight());
                    ray = new Ray(pos, tracks[trackNum].backward ? Vector3.left : Vector3.right);
                    if (!Physics.Raycast(ray, out RaycastHit raycastRightHit, 26.6f, 1 << playerObj.gameObject.layer))
                    {
                        // The new car gets the lane's direction, night reflections in night_city
                        // scenes, and its lane index, and counts toward carCount.
                        GameObject car = Instantiate(trafficCars[carIdToSpawn]);
                        if (tracks[trackNum].backward)
                        {
                            car.GetComponent<TrafficCar>().backward = true;
                        }

                        if (Global.sceneType == Global.SceneType.night_city)
                        {
                            car.GetComponent<TrafficCar>().SetNightReflect();
                        }

                        // Keeps the prefab's own height and centers the car in the lane at the
                        // spawn distance.
                        car.transform.position = new Vector3(playerObj.transform.position.x + Global.meter * currentMultiplier, car.transform.position.y, tracks[trackNum].GetCenter());
                        lastTrackIndex = trackNum;
                        car.GetComponent<TrafficCar>().trackIndex = trackNum;
                        carCount++;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the first lane whose z range holds the player, or -1 when the player is outside
    /// every lane.
    /// </summary>
    int GetPlayerTrack()
    {
        for(int i = 0; i < tracks.Length; i++)
        {
            if (playerObj.transform.position.z <= tracks[i].GetLeft() && playerObj.transform.position.z >= tracks[i].GetRight())
                return i;
        }

        return -1;
    }

    public void OnOverTake()
    {
        missionController.OnOverTake ();
    }

    /// <summary>
    /// Computes a per-mode time result and requires the active mode controller's Complete() as
    /// well. Story fails only on an expired time limit, multiplayer and VIP without AI always pass
    /// the time test, and VIP with AI needs time of 0 or more. Any other mode returns the time test
    /// alone.
    /// </summary>
    public bool StageWon
    {
        get
        {
            bool result = false;
            if (Global.isStoryMode)
            {
                result = ModeManager.Instance.objectivesController.TimeAvailable() && gameTime < 0 ? false : true;
            }
            else
            {
                if (Global.isMultiplayerMode)
                {
                    result = true;
                }
                else
                {
                    if (Global.isVipMode && !VipModeController.availableAI)
                    {
                        result = true;
                    }
                    else
                    {
                        if (Global.isVipMode && VipModeController.availableAI)
                        {
                            result = gameTime >= 0;
                        }
                        else
                        {
                            return gameTime < 0 ? false : true;
                        }
                    }
                }
            }

            return (
                    ( Global.isStoryMode && ModeManager.Instance.objectivesController.Complete() || Global.isMultiplayerMode && ModeManager.Instance.multiplayerController.Complete() ||
                        Global.isVipMode && ModeManager.Instance.vipModeController.Complete()) && result
                );     
        }
    }

    /// <summary>
    /// Daily races fill stats with the quest targets that are set and put distance at the finish,
    /// so the summary reports success; other modes set 10 s so the time checks in StageWon pass.
    /// </summary>
    public void ForceWin()
    {
		if(Global.playModeType == Global.PlayModeType.daily_race)
		{
			if(dailyQuestMissionInfo.dailyQuestRaceInfo.oneWheel > 0)
			{
				OneWheelDrivingButton.s_DistanceTravelled = dailyQuestMissionInfo.dailyQuestRaceInfo.oneWheel;
			}
			if(dailyQuestMissionInfo.dailyQuestRaceInfo.overtake > 0)
			{
				playerObj.overTaked = dailyQuestMissionInfo.dailyQuestRaceInfo.overtake;
			}
			if(dailyQuestMissionInfo.dailyQuestRaceInfo.wrongWay > 0)
			{
				wrongWayDistance = dailyQuestMissionInfo.dailyQuestRaceInfo.wrongWay;
			}
			distanceTravelled = timeGateController._FinishDistance;
		}
		else
		{
		    instance.gameTime = 10f;
        }
		FinishGame();
	}
	
    /// <summary>
    /// Daily races zero the stats the quest tracks; other modes set time to -1 so the time checks
    /// in StageWon fail.
    /// </summary>
    public void ForceLose()
    {
		if(Global.playModeType == Global.PlayModeType.daily_race)
		{
			if(dailyQuestMissionInfo.dailyQuestRaceInfo.oneWheel > 0)
			{
				OneWheelDrivingButton.s_DistanceTravelled = 0;
			}
			if(dailyQuestMissionInfo.dailyQuestRaceInfo.overtake > 0)
			{
				playerObj.overTaked = 0;
			}
			if(dailyQuestMissionInfo.dailyQuestRaceInfo.wrongWay > 0)
			{
				wrongWayDistance = 0;
			}
		}
		else
		{
		    instance.gameTime = -1f;
		}
		FinishGame();
    }
}
