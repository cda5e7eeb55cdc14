/*
 * Drives the locally controlled player car each frame: it reads tilt or button steering, starts
 * and stops braking and acceleration from the throttle and brake flags, moves the car forward and
 * tilts the body and camera. Start reads this car's tuning from InGameTSVManager and calls
 * GetValuesFromTSV, which fills the static scoring values that CheckCloseOverTake later uses to
 * score near misses and build combos. Hits from other cars go through CollisionEnter, which picks
 * between a recoverable CarCollision and a CarCrash that can end the run, based on speed,
 * direction and steering; leaving the road edges calls BarrierCrash. A recoverable crash stops the
 * car, and RestartCar runs three seconds later through Invoke, starting a blinking period in which
 * the collider is a trigger.
 */
using UnityEngine;

/// <summary>
/// Speed, gears, turnValue, isMoving, braking and accelerating are inherited state from
/// PlayerCarControlEngine that this class drives from player input.
/// </summary>
public class PlayerCarControl : PlayerCarControlEngine {

	/// <summary>
	/// Marks this car as the one driven on this device.
	/// </summary>
	public override bool IsLocalPlayer() {
		return true;
	}

	#region Fields
	public string carName;

	public GameObject carBody;
	public GameObject lightsBack;
	private GameObject lightsFront;
	public GameObject singalRed;
	public GameObject signalBlue;

	public GameObject explosive;

	public Renderer glassRenderer;
	public Renderer[] bodyRenderers;
	public Material nightGlassMaterial;

	/// <summary>
	/// Backing value for LifeAmount; writing it directly skips the lives display update that the
	/// property setter does.
	/// </summary>
	public static int Life_amount;

	public Transform cameraHolder;

	#region NearMiss field
	 /// <summary>
	 /// Near-miss scoring constants; outside daily races GetValuesFromTSV replaces these defaults
	 /// with values from InGameTSVManager.
	 /// </summary>
	 static int NearMissY = 150;
	 static int NearMissU = 150;
	 static int NearMissJ = 1;

	[System.NonSerialized]
	public int overTakedCurrent = 0;

	[System.NonSerialized]
	public int overTaked = 0;

	[System.NonSerialized]
	public bool isThrottleOn;
	[System.NonSerialized]
	public bool isBrakesOn;

	[System.NonSerialized]
	public bool tiltSteering;

	[System.NonSerialized]
	public bool turnToZero;

	[System.NonSerialized]
	public bool hornLoop;

	[System.NonSerialized]
	public float maxCombo;

	[System.NonSerialized]
	public bool autoAcceleration = true;

	/// <summary>
	/// Overtake scoring constants, replaced from InGameTSVManager in the same way as the near-miss
	/// ones.
	/// </summary>
	static int OverTakeO = 400;
	static int OverTakeP = 400;
	static int OverTakeA = 1;

	/// <summary>
	/// Near-miss counters by speed band; each one counts near misses at or above its speed, so one
	/// at 210 raises all three.
	/// </summary>
	[System.NonSerialized]
	public float overTakedOver130;
	[System.NonSerialized]
	public float overTakedOver170;
	[System.NonSerialized]
	public float overTakedOver205;

	/// <summary>
	/// Tracks one car that the player is alongside, from the moment CheckCloseOverTake finds it
	/// until the player has passed it.
	/// </summary>
	private bool overTaking;
	private CarIE overTakingCar;
	private float overTakingTime;
	private float overTakingDistance = 1f;
	/// <summary>
	/// Seconds the combo stays open after a near miss before overTakedCurrent is cleared.
	/// </summary>
	static float ResetT = 5f;
	#endregion

	GyroControl gyro;

	/// <summary>
	/// Countdown to the next swap of the red and blue signal lights.
	/// </summary>
	private float policeSignalsTime;
	private bool sharpTurn;

	public static int carID;

	/// <summary>
	/// Total distance covered while braking; each StopBraking adds the distance travelled since the
	/// matching StartBraking.
	/// </summary>
	public float distanceBraking;
	private float startBraking;

	/// <summary>
	/// X offset from the player to the car hit in CarCollision, kept for
	/// ResetSpeedAndPosAfterCrash.
	/// </summary>
	private float dist;

	public static float deadZone = 0.05f;

	#region Cash and Scores
	/// <summary>
	/// Per-car cash and score bonuses; NearMissScore sets the score added for each near miss.
	/// </summary>
	public static float NearMissCash = 1;
	public static float NearMissScore = 1;
	public static float WrongWayCash  = 1;
	public static float WrongWayScore = 1;
	public static float SpeedingCash = 1;
	public static float SpeedingScore = 1;
	#endregion

	/// <summary>
	/// Mod for car rotation animation
	/// </summary>
	static float _RotationMod = 1;
	/// <summary>
	/// Size of curb in current location
	/// </summary>
	static float _CurbSize;

	[SerializeField]
	private WeatherController _weather;

	/// <summary>
	/// Trigger box added in Start. As a trigger it reports overlaps to OnTriggerStay without
	/// blocking movement.
	/// </summary>
	private BoxCollider boxCollider;

	/// <summary>
	/// True while the blink after a restart is running; CarBlink reports it.
	/// </summary>
	private bool isBlink = false;

	#endregion

	#region Trigger Action
	/// <summary>
	/// Raised by CarCollision and BarrierCrash when a moving car crashes. It is static, so handlers
	/// hear crashes of any instance.
	/// </summary>
	public static event System.Action CrashAction;
	#endregion

	#region Unity Lifecycle
	void LateUpdate() {
	}

	private void OnEnable()
	{
		// Hooks the shift animation to the gear shift event; OnDisable removes it, so a disabled
		// car keeps no handler.
		ShiftAction += ShiftAnimation;
	}

	private void OnDisable()
	{
		ShiftAction -= ShiftAnimation;
	}

	protected void UpdateRPM() {
		
		// The base computes currRMP first, then the value is passed to the engine sound.
		base.UpdateRPM();

		if(gearTime <= 0) {
			EngineSoundController.instance.SetRPM(currRMP);
		} else {
			EngineSoundController.instance.SetRPM(currRMP);
		}
	}

	public Animator _Animator;

	void ShiftAnimation() {
		if(_Animator != null) {
			_Animator.SetTrigger("Shift");
		}
	}

	public float rotTimeLR = 0.15f;
	public float rotTimeF = 0.25f;
	public float rotTimeB = 0.1f;
	public float maxRotLR = 4;
	public float maxCarRot = 6;
	public bool onCollider = true;
	public float maxRotFB = 3;
	/// <summary>
	/// Casts a 26.6-unit ray from the collider centre along world +x. If it hits a TrafficCar on
	/// the player's own layer, it asks that car to change lanes. Update calls it every frame while
	/// hornLoop is on.
	/// </summary>
	public void Horn() {

		Vector3 pos = carCollider.bounds.center;
		Ray ray = new Ray(pos, Vector3.right);
		RaycastHit hit;
		if(Physics.Raycast(ray, out hit, 26.6f, 1<<this.gameObject.layer)) {
			if(hit.collider.gameObject.GetComponent<TrafficCar>()) {
				hit.collider.gameObject.GetComponent<TrafficCar>().TryChangeTrack();
			}
		}

	}

	void Start()
	{
		EngineSoundController.instance.StartEngine(1000);
		// Loads the front-light prefab and reparents it under the body, then restores its prefab
		// local position and rotation so the parent change does not move it.
		GameObject f = Instantiate(Resources.Load<GameObject>("flareNew"));
		Vector3 locPos = f.transform.localPosition;
		Quaternion locRot = f.transform.localRotation;
		f.transform.SetParent(carBody.transform);
		f.GetComponent<XPosChanger>().xTarget = carCollider.transform.parent;
		f.transform.localPosition = locPos;
		f.transform.localRotation = locRot;
		lightsFront = f;

		lightsFront.SetActive(false);
		// Front lights stay off except in the night city scene or when the stage's time of day is
		// 2.
		if(Global.sceneType == Global.SceneType.night_city || InGameTSVManager.instance.GetTimeOfDay(StageController.s_currentStageID) == 2) {
			lightsFront.SetActive(true);
		}

		// Fills the static scoring and life values before this car's upgrade values are read.
		GetValuesFromTSV();

		acc_mod = InGameTSVManager.instance.GetAccelerationUpgrade(carID, CarsData.carsInfo[carID].acceleration);
		braking_mod = InGameTSVManager.instance.GetBrakingUpgrade(carID, CarsData.carsInfo[carID].brake);
		// Nitro is available only if the manager allows it for this car and the car's nitro rating
		// is above zero.
		nitroAvailable = InGameTSVManager.instance.NitronAvaible(carID) && CarsData.carsInfo[carID].nitro > 0 ? true : false;
		nitro_mod = InGameTSVManager.instance.GetNitroUpgrade(carID);
		nitro_vmax_mod = InGameTSVManager.instance.GetNitroVmax(carID);
		// Nitro starts full: nitroTime and nitroMaxTime get the same value.
		nitroMaxTime = nitroTime = InGameTSVManager.instance.GetNitroTime(carID, CarsData.carsInfo[carID].nitro);
		nitro_reg = InGameTSVManager.instance.GetNitroReg(carID);
		steering = InGameTSVManager.instance.GetCarSteering(carID, CarsData.carsInfo[carID].steer);

		boxCollider = gameObject.AddComponent<BoxCollider>();
		boxCollider.isTrigger = true;
		boxCollider.size = new Vector3(1.92f, 2.45f, 2.05f);
		boxCollider.center = new Vector3(0, 0.9f, 0.37f);

		InitUI();
	}

	/// <summary>
	/// Grabs various values from InGameTSVManager.
	/// </summary>
	public static void GetValuesFromTSV() {
		// In daily races only the per-near-miss reward is set, and every other static keeps the
		// value it already had.
		if (Global.playModeType == Global.PlayModeType.daily_race) {
			// Set daily race money reward, this is the amount rewarded per nearmiss
			Global.dailyReward = InGameTSVManager.instance.CashNearMiss(StageController.s_currentStageID);
		} else {
			NearMissY = InGameTSVManager.instance.NearMissY;
			NearMissU = InGameTSVManager.instance.NearMissU;
			NearMissJ = InGameTSVManager.instance.NearMissJ;

			OverTakeO = InGameTSVManager.instance.OverTakeO;
			OverTakeP = InGameTSVManager.instance.OverTakeP;
			OverTakeA = InGameTSVManager.instance.OverTakeA;

			ResetT = InGameTSVManager.instance.ResetT;

			// Only in one_line and two_line outside story mode: lives become 1 if the objective
			// demands a single life, otherwise the car's totalLives, and setting LifeAmount
			// refreshes the display.
			if (!Global.isStoryMode) {
				if (Global.playModeType == Global.PlayModeType.one_line ||
					Global.playModeType == Global.PlayModeType.two_line) {
					LifeAmount = ModeManager.Instance.objectivesController.IsOneLifeAmount() ? 1 : GarageController.CurrentCarInfo.totalLives;
				}
			}

			NearMissCash = InGameTSVManager.instance.GetCarNearMissCash(carID);
			NearMissScore = GarageController.CurrentCarInfo.nearMissBonus;

			WrongWayCash = InGameTSVManager.instance.GetCarWrongWayCash(carID);
			WrongWayScore = GarageController.CurrentCarInfo.wrongWayBonus;

			SpeedingCash = InGameTSVManager.instance.GetCarSpeedingCash(carID);
			SpeedingScore = GarageController.CurrentCarInfo.speedingBonus;

			_RotationMod = InGameTSVManager.instance.RotationMod(carID);
			// Curb size is looked up by scene type. CheckBarrierCrashAndAnim adds it to the left
			// line and subtracts it from the right line, so it moves both crash boundaries
			// outward.
			_CurbSize = InGameTSVManager.instance.Curb((int)Global.sceneType);
		}	
	}

	public override string GetName() {
		return "You";
	}

	/// <summary>
	/// Adds nitro_reg to the nitro time, clamped to 0..nitroMaxTime; for example, with a max of 5,
	/// a time of 4.5 and a reg of 1, the result is 5.
	/// </summary>
	void AddNitroTime() {
		nitroTime = Mathf.Clamp(nitroTime + nitro_reg, 0, nitroMaxTime);
	}
	
	void StartBraking() {
		base.StartBraking();
		lightsBack.SetActive(true);
		SoundManager.instance.PlayBrakeSound();
		// Records the distance at the start so StopBraking can add the braked stretch.
		startBraking = GetDistance();
	}

	void StopBraking() {
		base.StopBraking();
		lightsBack.SetActive(false);
		distanceBraking += GetDistance() - startBraking;
	}

	/// <summary>
	/// Nitro left as a fraction of the full amount.
	/// </summary>
	public float amountNitro() {
		return nitroTime / nitroMaxTime;
	}

	/// <summary>
	/// Detects near misses in two phases. While not tracking, it looks for a traffic car the player
	/// is level with in x and close to sideways. While tracking, it scores once the player's rear
	/// edge (min x) passes that car's front edge (max x).
	/// </summary>
	void CheckCloseOverTake()
	{
		// Below 100 or after game over, tracking and the combo are dropped without updating
		// maxCombo.
		if(currentSpeed < 100 || GameController.instance.gameOver)
		{
			overTaking = false;
			overTakingTime = 0;
			overTakedCurrent = 0;
			return;
		}

		// Counts down the combo window that starts at ResetT after each near miss. When it crosses
		// zero the combo goes into maxCombo and is cleared, and the time stays negative until the
		// next near miss, so Update keeps clearing the combo.
		if(overTakingTime > 0)
		{
			overTakingTime -= Time.deltaTime;
			if(overTakingTime<0)
			{
				if(overTakedCurrent > maxCombo) {
					maxCombo = overTakedCurrent;
				}
				overTakedCurrent = 0;
				GameInterface.instance.SetComboCount(overTakedCurrent);
			}
		}

		if(!overTaking)
		{
			// Scans every object tagged TrafficCar. The loop does not stop at a match, so the last
			// qualifying car in the array is the one kept.
			GameObject[] cars = GameObject.FindGameObjectsWithTag("TrafficCar");
			for(int i=0; i<cars.Length; i++)
			{
				TrafficCar carCtrl = cars[i].GetComponent<TrafficCar>();
				if(carCtrl != null)
				{ 
					// Qualifies when the player's front edge lies within the other car's x extent:
					// past its rear but not beyond its front.
					if(carCollider.bounds.max.x > carCtrl.carCollider.bounds.min.x)
					{
						if(carCollider.bounds.max.x < carCtrl.carCollider.bounds.max.x)
						{
							// The side gap is the smaller of the two edge-to-edge z distances; for
							// example, edges 0.4 and 2.6 apart give 0.4, which is compared with
							// Global.meter times overTakingDistance.
							float distLeft = Mathf.Abs(carCollider.bounds.min.z - carCtrl.carCollider.bounds.max.z);
							float distRight = Mathf.Abs(carCollider.bounds.max.z - carCtrl.carCollider.bounds.min.z);

							float sideDistance = (distLeft < distRight) ? distLeft : distRight;

							if(sideDistance < Global.meter*overTakingDistance)
							{
								overTakingCar = carCtrl;
								overTaking = true;
									}
								}
					}
				}
			}
		} else {
			if(overTakingCar != null && overTakingCar.GetCollider()!=null)
			{
				// The player has fully passed the tracked car, so this counts as one near miss.
				if(carCollider.bounds.min.x > overTakingCar.GetCollider().bounds.max.x)
				{
					overTakedCurrent++;
					if(overTakedCurrent>1) {
						GameInterface.instance.SetComboCount(overTakedCurrent);
					}
					
					if (OneWheelDrivingButton.IsOnOneWheel) {
						OneWheelDrivingButton.s_NearMisses++;
					}

					// So that when you are at max speed, nitro does not go down continuously
					if (!nitroRunning) {
						AddNitroTime();
					}
					
					// Feeds the near-miss objective count and refreshes its display.
					ModeManager.Instance.objectivesController.nearMissCount++;
					GameInterface.instance.nearMissObjectives.UpdateObjectives();

					overTaked++;
					if(Global.isStoryMode)
						StageController.Current.OnOverTake();
					GameController.instance.OnOverTake();

					// Speed bands are cumulative: 180 raises the 170 and 130 counters, and 140
					// raises only the 130 counter.
					if(currentSpeed >= 205) {
						overTakedOver205++;
						overTakedOver170++;
						overTakedOver130++;
					} else if(currentSpeed >= 170) {
						overTakedOver170++;
						overTakedOver130++;
					} else if(currentSpeed >= 130) {
						overTakedOver130++;
					}

					SoundManager.instance.PlayOvertakeSound();
			
					// Outside daily races a near miss adds score. In daily races it only shows the
					// reward, doubled when either double-money preference is 1.
					if(Global.playModeType!=Global.PlayModeType.daily_race)
					{
						int add = 0;
						if(overTakingCar.GetBackward()) {
							add = OverTakeO + OverTakeP*(overTakedCurrent-OverTakeA);
						} else {
							add = NearMissY + NearMissU*(overTakedCurrent-NearMissJ);
						}

						add = Mathf.RoundToInt(NearMissScore); // Used in all modes

						// On one wheel the score is banked in OneWheelDrivingButton instead of
						// shown as floating text, but it is added to the game score in both cases.
						if (OneWheelDrivingButton.IsOnOneWheel) {
							OneWheelDrivingButton.s_NearMissScore += add;
						} else {
							GameInterface.instance.ShowFloatingText(GameController.instance.carCamera.GetComponent<Camera>().WorldToViewportPoint(transform.position),
								add, true);
						}
						GameController.instance.AddScore(add);
					}
					else
					{
						int add = Global.dailyReward;
						if(PlayerPrefs.GetInt("doubleMoney", 0) == 1 || PlayerPrefs.GetInt("doubleMoneyNoAds", 0) == 1) {
							add *= 2;
						}
						GameInterface.instance.ShowFloatingText(GameController.instance.carCamera.GetComponent<Camera>().WorldToViewportPoint(transform.position),
							add);
					}

				// Tracking ends and the combo window restarts at ResetT seconds.
				overTaking = false;
				overTakingTime = ResetT;
				}
			}
			// The cast to UnityEngine.Object uses Unity's null check, which is also true for a
			// destroyed car, so tracking stops when the tracked car is removed.
			if(overTakingCar as UnityEngine.Object==null)
			{
				overTaking = false;
			}
		}
	}

	void Awake()
	{
		
		#region Check: Wrong Collision Layers
		// Forces the PlayerCar layer; Horn's raycast mask is built from this layer.
		gameObject.layer = LayerMask.NameToLayer("PlayerCar");
		#endregion

		// The car starts at the first gear's minimum speed, and maxSpeed is the top gear's
		// maximum.
		currentSpeed = gears[0].minVel;
		// Both control preferences default to 0, which means auto acceleration and tilt steering.
		autoAcceleration = PlayerPrefs.GetInt("acceleration", 0) == 0;
		tiltSteering =	PlayerPrefs.GetInt("steering", 0) == 0;
		maxSpeed = gears[gears.Length - 1].maxVel;
		gyro = GyroControl.Instance;
	}

	public override void InitUI()
	{
		GameInterface.instance.playerList.AddCarToList(this);
		ModeManager.Instance.AddCarToList(this);
	}

	#endregion

	#region Collisions etc.
	bool removingTrafficCarAfterCrash = false;
	CarIE removedCar;
	/// <summary>
	/// Recoverable crash: stops the car, removes the hit car and schedules RestartCar in 3 seconds.
	/// It also records that car and the x offset to it for ResetSpeedAndPosAfterCrash.
	/// </summary>
	void CarCollision(CarIE trafficCar)
	{
		if(trafficCar == null)
			return;

		// Drops near-miss tracking of the hit car before the isMoving check, so this happens even
		// when the car is already stopped.
		if(overTakingCar == trafficCar) {
			overTakingCar = null;
		}

		// Returns if the car is already stopped, so a second hit during the same crash does not
		// trigger again.
		if(!isMoving)
			return;
		
		isMoving = false;
		removingTrafficCarAfterCrash = true;

		if(CrashAction != null)
			CrashAction();

		StopNitro();

		dist = trafficCar.GetGameObject().transform.position.x - transform.position.x;
		removedCar = trafficCar;
		// RestartCar is invoked by its name as a string, so renaming the method stops the restart
		// without a compile error.
		Invoke("RestartCar", 3);
		trafficCar.RemoveCar(true);

		EngineSoundController.instance.StopEngine();
	}

	/// <summary>
	/// Accessor for Life_amount; setting it updates the lives display.
	/// </summary>
	public static int LifeAmount
	{
		get { return Life_amount; }
		set {
			// A drop in value tells the display a life was lost; for example, 3 to 2 passes true
			// and 2 to 3 passes false.
			bool loseLife = Life_amount > value;
			Life_amount = value;
			GameInterface.instance.UpdateLifes(loseLife);
		}
	}

	/// <summary>
	/// Heavy crash. In story, free, time challenge and daily race modes, or with more than one
	/// life, it costs a life (never going below 0) and falls back to the recoverable CarCollision.
	/// Otherwise the run ends with explosions on both cars, camera shake and the revive window
	/// after one second.
	/// </summary>
	void CarCrash(CarIE trafficCar) {
		if(!isMoving)
			return;
		
		(GameInterface.instance.hornButton as OneWheelDrivingButton).Deactivate();
		// life system
		if(Global.isStoryMode || Global.playModeType == Global.PlayModeType.free_mode || Global.playModeType == Global.PlayModeType.time_challenge || Global.playModeType == Global.PlayModeType.daily_race || LifeAmount > 1) {
			if(LifeAmount > 0) LifeAmount--;
			// The camera's crash direction follows steering: a positive turnValue gives
			// Crash_Left.
			GameController.instance.carCamera.Crash((turnValue > 0)?(CarCamera.CrashDirection.Crash_Left):(CarCamera.CrashDirection.Crash_Right));
			CarCollision(trafficCar);
			if(Global.isStoryMode)
				StageController.Current.OnCrash(false);
			return;
		}

		if(overTakingCar == trafficCar) {
			overTakingCar = null;
		}

		GameController.instance.gameOver = true;
		SoundManager.instance.StopHornSound();
		PlayerPrefs.SetInt("deadCount", PlayerPrefs.GetInt("deadCount", 0) + 1);
		GameObject expl = Instantiate(explosive);
		Vector3 pos = gameObject.transform.position;
		// The explosion sits at three quarters of the collider height, moved back by 40% of the
		// collider's x size.
		pos.y = carCollider.bounds.max.y*0.75f;
		pos.x -= carCollider.bounds.size.x*0.4f;
		expl.transform.position = pos;
		
		expl = Instantiate(explosive);
		pos = trafficCar.GetGameObject().transform.position;
		pos.y = trafficCar.GetCollider().bounds.max.y*0.75f;
		pos.x -= trafficCar.GetCollider().bounds.size.x*0.4f;
		expl.transform.position = pos;
		// Parented to the traffic car's collider, so the second explosion moves with that car.
		expl.transform.parent = trafficCar.GetCollider().transform;
		
		trafficCar.BlackOut();
		trafficCar.Jump(3);
		
		GameController.instance.carCamera.Crash((turnValue > 0)?(CarCamera.CrashDirection.Crash_Left):(CarCamera.CrashDirection.Crash_Right));
		Shake sh = GameController.instance.carCamera.gameObject.AddComponent<Shake>();
		sh.StartShake(0.013f);
		GameController.instance.carCamera.speed = 30;

		GameInterface.instance.Invoke("OpenReviveWindow", 1);

		// Zeroing speed and steering freezes the car; this path schedules no RestartCar.
		turnValue = 0;
		currentSpeed = 0;
	}

	/// <summary>
	/// Counts the crash and notifies objectives even when the car is already stopped or the
	/// tutorial is on; the rest runs only for a moving car outside the tutorial.
	/// </summary>
	void BarrierCrash(CarCamera.CrashDirection direction)
	{
		GameController.instance.crashes++;
		ModeManager.Instance.objectivesController.CrashAction();
		if(!isMoving)
		{
            return;
		}

		// prevent barrier crash on tutorial
		if(TutorialController.tutorialOn)
			return;

		if(CrashAction != null)
			CrashAction();

		GameInterface.instance.whiteScreen.Show(0.5f);
		(GameInterface.instance.hornButton as OneWheelDrivingButton).Deactivate();

		// life system
		if(LifeAmount > 1) {
			LifeAmount--;
			GameController.instance.carResetting = true;
			Invoke("RestartCar", 3);
			GameController.instance.carCamera.speed = currentSpeed;
			isMoving = false;
			GameController.instance.carCamera.Crash(direction);
			return;
		}

		if(Global.isStoryMode || (Global.playModeType!=Global.PlayModeType.one_line && Global.playModeType!=Global.PlayModeType.two_line))
		{
			GameController.instance.carCamera.Crash(direction);
			isMoving = false;
			GameController.instance.carResetting = true;
			Invoke("RestartCar", 3);
			GameController.instance.carCamera.speed = currentSpeed;
			if(Global.isStoryMode)
				StageController.Current.OnCrash(false);
		}
		else
		{
			GameController.instance.gameOver = true;
			SoundManager.instance.StopHornSound();
			PlayerPrefs.SetInt("deadCount", PlayerPrefs.GetInt("deadCount", 0) + 1);
			GameController.instance.carCamera.Crash(direction);
			GameInterface.instance.Invoke("OpenReviveWindow", 1);
		}
		
		// Reached by the restart branch that spends no life and by the game-over branch; the
		// branch with more than one life returns before this.
		turnValue = 0;
		currentSpeed = 0;
	}

	void ResetTime()
	{
		Time.timeScale = 1;
	}

	/// <summary>
	/// Returns null when carCollider is not a BoxCollider, because of the as cast.
	/// </summary>
	public override BoxCollider GetCollider() {
		return carCollider as BoxCollider;
	}

	/// <summary>
	/// Ignores hits from cars that report they are blinking.
	/// </summary>
	void OnCollisionEnter(Collision incomingCollision)
	{
		CarIE incomeCollision;
		incomeCollision = incomingCollision.gameObject.GetComponent<CarIE>();
		if(incomeCollision!=null)
		{
			if(!incomeCollision.CarBlink()) {
				CollisionEnter(incomeCollision);
			}
		}
	}

	void OnTriggerEnter(Collider incomingCollision)
	{
	}

	/// <summary>
	/// Chooses crash severity. A car flagged backward, or any hit while on one wheel, gives
	/// CarCrash. Under 60 it is always CarCollision, and at 80 or above always CarCrash. From 60 up
	/// to 80 it is CarCrash only with throttle on, no brake under auto acceleration, and steering
	/// beyond ±0.25; for example, 70 with turnValue 0.3 crashes, while 70 with 0.1 only collides.
	/// </summary>
	void CollisionEnter(CarIE incomingCollision) {
		// With onCollider off, hits are not handled at all.
		if(!onCollider) {
			return;
		}
		
		ModeManager.Instance.objectivesController.CrashAction();

		// In multiplayer, hits from AI cars stop here: objectives have already been told, but the
		// hit is not added to crashes.
		if(Global.raceMode == Global.RaceTypeEnum.multiplayer && incomingCollision.GetType() == typeof(AICarControl)) {
			return;
		}
		
		GameController.instance.crashes++;

		GameInterface.instance.whiteScreen.Show(0.5f);
		if(incomingCollision == null)
			return;

		// A hit on a car other than the removed one ends any following set up by CarCollision.
		if(incomingCollision != removedCar)
		{
			removingTrafficCarAfterCrash = false;
		}

		if(incomingCollision.GetBackward() || OneWheelDrivingButton.IsOnOneWheel) {
			CarCrash(incomingCollision);
		} else if(currentSpeed < 60) {
			CarCollision(incomingCollision);
			if(Global.isStoryMode)
				StageController.Current.OnCrash(true);
		} else if(currentSpeed < 80) {
			if(!isThrottleOn || (autoAcceleration && isBrakesOn)) {
				CarCollision(incomingCollision);
				if(Global.isStoryMode)
					StageController.Current.OnCrash(true);
			} else if(turnValue < -0.25f || turnValue > 0.25f) {
				CarCrash(incomingCollision);
			} else {
				CarCollision(incomingCollision);
				if(Global.isStoryMode)
					StageController.Current.OnCrash(true);
			}
		} else {
			CarCrash(incomingCollision);
		}
	}
	#endregion

	#region Game Loop

	void SharpTurn() {
		sharpTurn = true;
		SoundManager.instance.PlaySharpTurnSound();
	}

	/// <summary>
	/// Game over, resetting or pause skip the whole frame. Braking and acceleration state are
	/// updated even when the car is stopped, but movement, scoring and crash checks run only while
	/// isMoving.
	/// </summary>
	void Update()
	{
		if(GameController.instance.gameOver || GameController.instance.carResetting || GameController.instance.isPaused)
			return;

		if(tiltSteering == true)
		{
			turnValue = gyro.currentInput;
		}
		else if(turnToZero)
		{
			bool signTurn = turnValue > 0;
			if(signTurn)
			{
				turnValue -= Time.deltaTime*3;
				if(turnValue <= 0)
				{
					turnValue = 0;
					turnToZero = false;
				}
			}
			else
			{
				turnValue += Time.deltaTime*3;
				if(turnValue >= 0)
				{
					turnValue = 0;
					turnToZero = false;
				}
			}
		}

		// Acts only on changes of the brake flag, so StartBraking and StopBraking run once for
		// each press and release.
		if(!braking && isBrakesOn) {
			StartBraking();
		} else if(braking && !isBrakesOn) {
			StopBraking();
		}

		// Acceleration starts from the throttle, or from auto acceleration outside the tutorial.
		// Under auto acceleration only the brake stops it, and braking always stops it.
		if(!braking) {
			if(!accelerating && (isThrottleOn || (autoAcceleration && !TutorialController.tutorialOn))) {
				StartAcceleration();
			} else if(accelerating && ((!autoAcceleration && !isThrottleOn) || (autoAcceleration && isBrakesOn))) {
				StopAcceleration();
			}
		} else {
			if(accelerating) {
				StopAcceleration();
			}
		}

		if(!isMoving) {
			return;
		}

		// While the siren is on, the lights swap every 0.25 seconds and the horn ray is cast each
		// frame.
		if(hornLoop) {
			if(policeSignalsTime <= 0) {
				TogglePoliceSignals();
				policeSignalsTime += 0.25f;
			} else {
				policeSignalsTime -= Time.deltaTime;
			}

			Horn();
		}

		if(overTakingTime < 0)
		{
			if(overTakedCurrent > maxCombo) {
				maxCombo = overTakedCurrent;
			}
			overTakedCurrent = 0;
			GameInterface.instance.SetComboCount(overTakedCurrent);
		}
		CheckCloseOverTake();

		SpeedCalculation();
		// Acceleration under 0.05 in magnitude is sent to the camera as 0.
		GameController.instance.carCamera.Accelerate( (Mathf.Abs(_AccelerationValue) < 0.05f) ? 0 : _AccelerationValue);

		SetAccelerationAnim();
		ResetSpeedAndPosAfterCrash();
		SetSharpTurn();

			// Moves along local z; with the y rotation near 90 this is world +x, the direction the
			// x-based near-miss checks rely on.
			transform.Translate(new Vector3(0, 0, Global.GetUnitySpeed(currentSpeed) * Time.deltaTime ));

		if (GameController.instance.blockTurning) {
			turnValue = 0;
		}

		// Heading is left alone while a RestartCar call is pending; backward cars face 270 instead
		// of 90.
		if(!IsInvoking("RestartCar")) {
			transform.rotation = Quaternion.Euler(transform.rotation.x, turnValue * turnSpeed + (backward ? 270 : 90), transform.rotation.z);
		}

		CheckBarrierCrashAndAnim();
		RotateWheels();
		UpdateRPM();
		RotateCar();
	}

	public override bool ChangeDirection()
	{
		return !(turnValue == 0);
	}

	public override float GetDistance()
	{
		return GameController.instance.distanceTravelled;
	}

	private void SetAccelerationAnim() {
		if(_Animator != null) {
			bool showAcceleration = (Mathf.Abs(_AccelerationValue) > 0.05f);
			_Animator.SetFloat("Accelerate", (showAcceleration) ? _AccelerationValue : 0f);
			// Deceleration below -0.05 also turns off the one-wheel button.
			if(_AccelerationValue < -0.05) {
				(GameInterface.instance.hornButton as OneWheelDrivingButton).Deactivate();
			}
		}
	}

	/// <summary>
	/// While following a removed car, the player takes that car's speed and keeps the recorded x
	/// offset; once the car is gone, the following ends.
	/// </summary>
	private void ResetSpeedAndPosAfterCrash() {
		if(removingTrafficCarAfterCrash)
		{
			if(removedCar != null)
			{
				currentSpeed = removedCar.GetCurrentSpeed();
				transform.position = new Vector3(removedCar.GetGameObject().transform.position.x - dist, transform.position.y, transform.position.z);
			}
			else
			{
				removingTrafficCarAfterCrash = false;
			}
		}
	}

	/// <summary>
	/// Uses hysteresis above 100: the sound plays when |turnValue| goes over 0.8, and can play
	/// again only after it falls to 0.2 or less. At 100 or below the flag resets.
	/// </summary>
	private void SetSharpTurn() {
		if(currentSpeed > 100)
		{
			if(!sharpTurn)
			{
				if(Mathf.Abs(turnValue) > 0.8f)
				{
					SharpTurn();
				}
			}
			else
			{
				if(Mathf.Abs(turnValue) <= 0.2f)
				{
					sharpTurn = false;
				}
			}
		}
		else
		{
			sharpTurn = false;
		}
	}

	float _MinTurn = 0.005f;
	[Range(0, 0.01f)]
	public float _MouseSensitivity = 0.002f;
	/// <summary>
	/// Adds 10% of the collider's x size as a margin to the car's z position, and compares it with
	/// the outer lines of the first and last tracks, moved by _CurbSize. While in a bay, no crash
	/// is raised.
	/// </summary>
	private void CheckBarrierCrashAndAnim() {
		float cf = 0.1f;
		if(transform.position.z + carCollider.bounds.size.x*cf >= GameController.instance.tracks[0].leftLine.transform.position.z + _CurbSize)
		{
            if (!BayController.s_InBay)
            {
                BarrierCrash(CarCamera.CrashDirection.Crash_Left);
            }
        }
		else if(transform.position.z - carCollider.bounds.size.x*cf <= GameController.instance.tracks[GameController.instance.tracks.Length-1].rightLine.transform.position.z - _CurbSize)
		{
            if (!BayController.s_InBay)
            {
                BarrierCrash(CarCamera.CrashDirection.Crash_Right);
            }
        }
	}

	/// <summary>
	/// wheelRotate picks the spin axis, x or z, to match how each wheel model is oriented.
	/// </summary>
	private void RotateWheels() {
		foreach(Transform t in wheelObjs)
		{
			if(t==null)
				continue;
			if(!wheelRotate)
			{
				t.Rotate(wheelSpeed*Time.deltaTime, 0,0);
			}
			else
			{
				t.Rotate(0, 0, wheelSpeed*Time.deltaTime);
			}
		}
	}

	/// <summary>
	/// Only red is switched on. After HidePoliceSignals both lights are off, so this puts them out
	/// of step and each toggle swaps which one is lit.
	/// </summary>
	public void ShowPoliceSignals() {
		hornLoop = true;
		singalRed.SetActive(true);
		policeSignalsTime = 0.25f;
	}

	public void HidePoliceSignals() {
		hornLoop = false;
		singalRed.SetActive(false);
		signalBlue.SetActive(false);
	}

	private void TogglePoliceSignals() {
		singalRed.SetActive(!singalRed.activeSelf);
		signalBlue.SetActive(!signalBlue.activeSelf);
	}

	/// <summary>
	/// With an Animator, steering is animated through layer 1 and the Turn parameter, and the
	/// manual pitch and roll below run only when there is no Animator.
	/// </summary>
	void RotateCar()
	{
		#region Car Rotation

		float minTurn = _MinTurn;
		// Steering within ±_MinTurn counts as straight for both the camera and the animation.
		bool rotate = Mathf.Abs(turnValue) > minTurn;

        GameController.instance.carCamera.Turn( rotate ? turnValue : 0);

		if(_Animator != null) {
			_Animator.SetLayerWeight(1, rotate ? 1f : 0f);
			if(rotate) {
				// One-wheel mode uses its own turn multiplier in place of the per-car
				// _RotationMod.
				_Animator.SetFloat("Turn", turnValue * (OneWheelDrivingButton.IsOnOneWheel ? OneWheelDrivingButton.s_TurnMod : _RotationMod));
			}
		}

		#region Old Rotation
		else {

			if(isBrakesOn)
			{
				// Euler angles come back in 0..360, so values over 180 are shifted to negatives;
				// for example, 358 becomes -2 before clamping to ±maxRotFB.
				Vector3 moto = carBody.transform.localEulerAngles;
				if(moto.x > 180) {
					moto.x -= 360;
				}
				// Braking pitches the body at maxRotFB/rotTimeB degrees per second, which is 30
				// with the defaults 3 and 0.1.
				moto.x += Time.deltaTime*maxRotFB/rotTimeB;

				if(moto.x > maxRotFB) {
					moto.x = maxRotFB;
				}

				carBody.transform.localEulerAngles = moto;
			}
			else
			{
				if((isThrottleOn || autoAcceleration) && gearTime <= 0)
				{
					Vector3 moto = carBody.transform.localEulerAngles;
					if(moto.x > 180) {
						moto.x -= 360;
					}
					// Under throttle, outside a gear change, the body pitches the other way at
					// maxRotFB*rotTimeF, 0.75 degrees per second with the defaults.
					moto.x -= Time.deltaTime*maxRotFB*rotTimeF;

					if(moto.x < -maxRotFB) {
						moto.x = -maxRotFB;
					}

					carBody.transform.localEulerAngles = moto;
				}
				else
				{
					Vector3 moto = carBody.transform.localEulerAngles;
					if(moto.x > 180) {
						moto.x -= 360;
					}

					// When coasting, pitch eases back to 0 at 70% of those rates and clamps so it
					// does not overshoot.
					if(moto.x < 0)
					{
						moto.x += Time.deltaTime*maxRotFB*rotTimeF*0.7f;
						if(moto.x > 0)
							moto.x = 0;
					}
					else if(moto.x > 0)
					{
						moto.x -= Time.deltaTime*maxRotFB*rotTimeB*0.7f;
						if(moto.x < 0)
							moto.x = 0;
					}

					carBody.transform.localEulerAngles = moto;
				}
			}
		
			if(Mathf.Abs(turnValue) > 0.1f)
			{
				// The roll limit scales with speed up to 100; at 50, f is 0.5 and the cap is 2
				// degrees with maxRotLR 4.
				float f = currentSpeed / 100;
				if(f > 1)
					f = 1;

				Vector3 car = carBody.transform.localEulerAngles;
				if(car.z > 180)
				{
					car.z -= 360;
				}
				if(turnValue > 0)
				{
					// Both branches subtract turnValue, so its sign sets the roll direction, and
					// only the clamp side differs.
					car.z -= Time.deltaTime*turnValue*maxRotLR*rotTimeLR;
					if(car.z < -maxRotLR*f)
						car.z = -maxRotLR*f;
				}
				else if(turnValue < 0)
				{
					car.z -= Time.deltaTime*turnValue*maxRotLR*rotTimeLR;
					if(car.z > maxRotLR*f)
						car.z = maxRotLR*f;
				}

				carBody.transform.localEulerAngles = car;
			}
			else
			{
				Vector3 car = transform.localEulerAngles;
				Vector3 t = carBody.transform.localEulerAngles;
				if(t.z > 180)
				{
					t.z -= 360;
				}

				// When steering is near straight, roll eases back to 0 at 70% of the steering
				// rate.
				if(t.z < 0)
				{
					t.z += Time.deltaTime*maxRotLR*rotTimeLR*0.7f;
					if(t.z > 0)
						t.z = 0;
				}
				else if(t.z > 0)
				{
					t.z -= Time.deltaTime*maxRotLR*rotTimeLR*0.7f;
					if(t.z < 0)
						t.z = 0;
				}

				if(car.y < 90)
				{
					car.y += Time.deltaTime*maxCarRot*rotTimeLR*0.7f;
					if(car.y > 90)
						car.y = 90;
				}
				else if(car.y > 90)
				{
					car.y -= Time.deltaTime*maxCarRot*rotTimeLR*0.7f;
					if(car.y < 90)
						car.y = 90;
				}

				carBody.transform.localEulerAngles = t;
			}
		}
		#endregion

		#endregion
	}

	/// <summary>
	/// Places the car at the camera's x at y and z zero with first-gear speed, starts blink
	/// protection and the camera, and turns movement, the collider and the engine sound back on.
	/// </summary>
	void RestartCar()
	{
		gameObject.transform.position = new Vector3(GameController.instance.carCamera.transform.position.x, 0, 0);
		currentSpeed = gears[0].minVel;
		gearIndex = 0;
		currentAccelerationTime = 0;
		blinkCount = 0;
		StartBlinking();

		GameController.instance.carCamera.StopAnimation();
		GameController.instance.carCamera.StartCamera();

		removingTrafficCarAfterCrash = false;

		isMoving = true;
		GameController.instance.playerObj.carCollider.enabled = true;
		GameController.instance.carResetting = false;

		EngineSoundController.instance.StartEngine(1000);
		SoundManager.instance.PlayHornSound();

        // If the player was in the bay, take them back onto the road
        BayController.s_InBay = false;
	}

	void StartCar()
	{
		gameObject.SetActive(true);
	}

	#region Blinking 
	bool show = true;

	/// <summary>
	/// Real time until which another car still counts as overlapping. OnTriggerStay pushes it two
	/// frames ahead, or sets it to 0 in multiplayer so overlaps never hold the blink.
	/// </summary>
	public float lastCollisionTime = 0;
	int blinkCount = 0;

	public void StartBlinking()
	{
		show = true;
		blinkCount = 0;
		Blink();
	}

	public void OnTriggerStay(Collider other) {
		// Any layer whose name contains "car", compared in lower case, counts as another car.
		if(LayerMask.LayerToName(other.gameObject.layer).ToLower().Contains("car")) {
			if(Global.isMultiplayerMode) {
				lastCollisionTime = 0;
			} else {
				lastCollisionTime = Time.realtimeSinceStartup + Time.deltaTime*2f; 
			}
		}
	}

	public override bool CarBlink() {
		return isBlink;
	}

	/// <summary>
	/// Runs every 0.2 seconds through Invoke, toggling the visibility of the body's children. It
	/// ends after 10 ticks with no overlapping car, about 2 seconds, and any overlap resets the
	/// count so the car stays a trigger until it is clear. It then shows the body again, makes the
	/// collider solid and turns off the brake lights.
	/// </summary>
	void Blink()
	{
		show = !show;
		if(blinkCount < 10)
		{
			isBlink = true;
			if(Time.realtimeSinceStartup > lastCollisionTime)
			{
				blinkCount++;
			}
			else
			{
				blinkCount = 0;
			}

			for(int i=0; i<carBody.transform.childCount; i++)
			{
				carBody.transform.GetChild(i).gameObject.SetActive(show);
			}
			carCollider.isTrigger = true;
			Invoke("Blink", 0.2f);
		}
		else
		{
			isBlink = false;
			carCollider.isTrigger = false;
			for(int i=0; i<carBody.transform.childCount; i++)
			{
				carBody.transform.GetChild(i).gameObject.SetActive(true);
			}
			if(lightsBack)
				lightsBack.SetActive(false);
		}
	}
	#endregion
	#endregion

	#region Change Car Decal
	/// <summary>
	/// Sets the decal texture and colour for carID on the first body renderer; reading .material
	/// gives that renderer its own material instance.
	/// </summary>
	public void ChangeDecal(int decalIndex, int decalColorIndex) {
		bodyRenderers[0].material.SetTexture("_Decal", CarsData.instance.cars[carID].decals[decalIndex].DecalTexture);
		bodyRenderers[0].material.SetColor("_DecalColor", CarsData.instance.cars[carID].decalsColors[decalColorIndex]);
	}
	#endregion

	#region Animator
	public void PlayAnimation(bool isPlaying) {
		// Speed 0 freezes the Animator on its current frame; 1 resumes it.
		_Animator.speed = (isPlaying) ? 1 : 0;
	}
	#endregion

	#region Pausing
	/// <summary>
	/// Opens the game's pause state when the app is paused; resuming is not handled here.
	/// </summary>
	void OnApplicationPause(bool paused) {
		if(paused) {
			GameInterface.instance.Pause();
		}
	}
	#endregion
}
