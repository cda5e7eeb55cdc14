/*
 * Drives an AI opponent through a race. InitCar loads its gears, brakes and crash ranges from the
 * tuning tables, and a mode's StartAI event sets the goal distance and starts the car. Each frame,
 * Update lets carControl choose braking or accelerating, gets speed from GetCurrentSpeed, moves
 * the car along x with z taken from carControl, and reports progress to its pin until maxDistance
 * is reached. A hit on a non-player car either crashes it in place or removes that car, hides this
 * one, restarts it at the crash spot after three seconds and blinks it as a passable trigger.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Inclusive distance range, in GetDistance units, built from the crash meter arrays in InitCar.
/// </summary>
public class AICarCrash
{
    public int min;
    public int max;

    public AICarCrash()
    {

    }

    public bool CrashDistance(float distance)
    {
        // Both ends count: with min 100 and max 150, distances 100, 120 and 150 return true and
        // 151 returns false.
        return (min <= distance && max >= distance);
    }
}

public class AICarControl : PlayerCarControlEngine, CarIE
{
    /// <summary>
    /// One range per crash_meter_start entry; a range is dropped once a collision happens while it
    /// is active.
    /// </summary>
    [HideInInspector] public List<AICarCrash> aiCarCrashList = new List<AICarCrash>();
    [HideInInspector] public float maxDistance;
    [HideInInspector] public float startTime;
    [HideInInspector] public float endTime;
    [HideInInspector] public float raceTime;
    [HideInInspector] public bool startRace;
    [HideInInspector] public bool finishRace;
    [HideInInspector] public bool eliminated;

    [HideInInspector] public Vector3 startPosition;

    [HideInInspector] public Vector3 centerFront;
    [HideInInspector] public Vector3 rightFront;
    [HideInInspector] public Vector3 leftFront;
    [HideInInspector] public Vector3 leftBack;
    [HideInInspector] public Vector3 rightBack;
    [HideInInspector] public Vector3 leftCenter;
    [HideInInspector] public Vector3 rightCenter;
    [Header("")]
    [Header("#AI")]
    public CarControl carControl;
    [HideInInspector] public float lastZ;
    [HideInInspector] public float timeNoChange;
    public float brakingDistance = 2;
    public float hitDistance = 35;
    public float hitDistanceTrack = 40;
    public float timeOutChange = 0.1f;
    public float breakPower = 3f;
    public string avatarNameFile;
    [HideInInspector] private float timeChangeDirection;
    [HideInInspector] private float iDelay;
    /// <summary>
    /// Indices of the tracks that the car's front corners overlap, filled by GetTrack; ChangeTrack
    /// treats the first one as the current track.
    /// </summary>
    [HideInInspector] public int[] busyTrack;
    [HideInInspector] public int[] busyTrackLast;

    [HideInInspector] public bool frontCarDetected;
    [HideInInspector] public RaycastHit outHitFront;
    [HideInInspector] private CarIE overTakingCar;
    [HideInInspector] public AIState state;

    /// <summary>
    /// Holds every car layer except this car's own, and also leaves out PlayerCar in multiplayer;
    /// built in Start.
    /// </summary>
    [HideInInspector] private int layer_mask;
    [HideInInspector] private int layer_mask2;
    [HideInInspector] private int turnDelay;
    [HideInInspector] private int? bestTrack;
    [HideInInspector] public GameObject targetObject;
    [HideInInspector] public bool debugLog = false;
    [HideInInspector] public string detectedNameTemp;

    [HideInInspector]
    public string carName;
    [HideInInspector]
    public float targedSpeed;
    [HideInInspector]
    private bool block;
    [HideInInspector]
    public Vector2 direction;
    [HideInInspector]
    public Vector2 lastDirection;
    [HideInInspector]
    public AICarCrash aiCarCrash;
    [HideInInspector]
    public Vector3 crashPosition;
    private bool show = true;
    private bool isBlink = false;
    public float minSpeed;
    public CarRotation carRotation;
    [HideInInspector]
    public float carZ;
    [HideInInspector]
    public float carLastZ;
    public AIPin pin;
    /// <summary>
    /// While real time is before this value, Blink keeps resetting its counter; OnTriggerStay
    /// pushes the value forward.
    /// </summary>
    public float lastCollisionTime;
    private float dist;
    private bool removingTrafficCarAfterCrash;
    private CarIE removedCar;
    private int blinkCount = 0;
    public int addTime;
    public bool colliderEmpty = false;

    private void OnEnable()
    {
        // Cleared so the car stays idle until one of the modes raises StartAI.
        startRace = false;
        ModesGameBase<ObjectivesController>.StartAI += StartAI;
        ModesGameBase<MultiplayerController>.StartAI += StartAI;
        ModesGameBase<VipModeController>.StartAI += StartAI;
    }

    private void OnDisable()
    {
        // Unsubscribing mirrors OnEnable, so the static events never call a disabled or destroyed
        // car.
        ModesGameBase<ObjectivesController>.StartAI -= StartAI;
        ModesGameBase<MultiplayerController>.StartAI -= StartAI;
        ModesGameBase<VipModeController>.StartAI -= StartAI;
    }

    private void Awake()
    {


    }

    private void LateUpdate()
    {

    }

    public override void InitUI()
    {
        GameInterface.instance.playerList.AddCarToList(this);
        ModeManager.Instance.AddCarToList(this);

        // The pin is destroyed in OnDestroy together with this car.
        pin = StageController.s_DistanceController.CreateAIPin(avatarNameFile);


    }

    // Use this for initialization
    void Start()
    {
        // Builds the collider offsets, then the layer masks, and registers the car through InitUI
        // last.
        LoadRayPoint();

        List<string> _list = new List<string>
    {
      "Car",
      "CarAI1",
      "CarAI2",
      "CarAI3",
      "CarAI4",
      "CarAI5",
      "CarAI6",
      "CarAI7",
      "CarAI8",
      "CarAI9",
      "CarAI10",
      "CarAI11",
      "CarAI12",
      "CarAI13",
      "TrafficCar",
      "PlayerCar"
    };
        if (Global.raceMode == Global.RaceTypeEnum.multiplayer)
            _list.Remove("PlayerCar");

        // Removes this car's own layer name, so the mask holds only the other cars.
        _list.Remove(LayerMask.LayerToName(gameObject.layer));
        layer_mask = LayerMask.GetMask(_list.ToArray());


        // The second mask covers only the generic Car layer and, outside multiplayer, PlayerCar.
        List<string> _list2 = new List<string>
    {
      "Car",
      "PlayerCar"
    };
        if (Global.raceMode == Global.RaceTypeEnum.multiplayer)
            _list2.Remove("PlayerCar");
        _list2.Remove(LayerMask.LayerToName(gameObject.layer));
        layer_mask2 = LayerMask.GetMask(_list2.ToArray());
        lastZ = transform.position.z;


        InitUI();
        eliminated = false;
    }

    private void LoadRayPoint()
    {
        // Offsets are relative to the car position: +x is the front, since Update moves the car
        // along +x, +z is the left side and -z the right.
        leftFront = new Vector3(carCollider.bounds.extents.x, carCollider.bounds.extents.y, carCollider.bounds.extents.z);
        rightFront = new Vector3(carCollider.bounds.extents.x, carCollider.bounds.extents.y, -carCollider.bounds.extents.z);
        leftBack = new Vector3(-carCollider.bounds.extents.x, carCollider.bounds.extents.y, carCollider.bounds.extents.z);
        rightBack = new Vector3(-carCollider.bounds.extents.x, carCollider.bounds.extents.y, -carCollider.bounds.extents.z);
        centerFront = new Vector3(carCollider.bounds.extents.x, carCollider.bounds.extents.y, 0);
        leftCenter = new Vector3(0, carCollider.bounds.extents.y, carCollider.bounds.extents.z);
        rightCenter = new Vector3(0, carCollider.bounds.extents.y, -carCollider.bounds.extents.z);
    }

    public void InitCar(int carID, int speed, int accelerationMod, int brakeMod, int nitroMod, int steerMod, string carName, string avatarNameFile, int[] crash_meter_start, int[] crash_meter_stop, int turnDelay)
    {
        acc_mod = InGameTSVManager.instance.GetAccelerationUpgrade(carID, accelerationMod);
        braking_mod = InGameTSVManager.instance.GetBrakingUpgrade(carID, brakeMod);
        this.nitroAvailable = (InGameTSVManager.instance.NitronAvaible(carID) && nitroMod > 0) ? true : false;
        nitro_mod = InGameTSVManager.instance.GetNitroUpgrade(carID);
        nitro_vmax_mod = InGameTSVManager.instance.GetNitroVmax(carID);
        this.nitroMaxTime = this.nitroTime = InGameTSVManager.instance.GetNitroTime(carID, nitroMod);
        nitro_reg = InGameTSVManager.instance.GetNitroReg(carID);
        steering = InGameTSVManager.instance.GetCarSteering(carID, steerMod);
        this.carName = carName;
        this.avatarNameFile = avatarNameFile;
        // Start and stop arrays are paired by index, so crash_meter_stop needs at least as many
        // entries as crash_meter_start.
        if (crash_meter_start != null)
        {
            for (int index = 0; index < crash_meter_start.Count(); index++)
            {
                AICarCrash crashRange = new AICarCrash();
                crashRange.min = crash_meter_start[index];
                crashRange.max = crash_meter_stop[index];
                this.aiCarCrashList.Add(crashRange);
            }
        }
        this.gears = new Gear[InGameTSVManager.instance.GetGearsCount(carID)];
        this.turnDelay = turnDelay;
        // The loaded stats get the given speed level, which selects the speed multiplier for every
        // gear below.
        CarInfo carInfo = CarInfo.Load(CarsData.instance.cars[carID]);
        carInfo.speed = speed;
        this.gears = new Gear[InGameTSVManager.instance.GetGearsCount(carID)];
        // Gears and the brake controller are taken through Duplicate from the car data, and then
        // tuning overrides their times and velocity bounds.
        for (int index = 0; index < this.gears.Length; index++)
            this.gears[index] = CarsData.instance.cars[carID].gears[index].Duplicate();
        this.brakeController = CarsData.instance.cars[carID].brakeController.Duplicate();
        this.brakeController.minVel = InGameTSVManager.instance.GetBrakeVelocityMin(carID);
        this.brakeController.maxVel = InGameTSVManager.instance.GetBrakeVelocityMax(carID);
        this.brakeController.timeToMax = InGameTSVManager.instance.GetBrakeTime(carID);
        for (int index = 0; index < this.gears.Length; index++)
        {
            this.gears[index].timeToMax = InGameTSVManager.instance.GetTimeToMax(carID, index);
            this.gears[index].minVel = InGameTSVManager.instance.GetVelocityMin(carID, index) * InGameTSVManager.instance.GetCarSpeedMod(carID, carInfo.speed);
            this.gears[index].maxVel = InGameTSVManager.instance.GetVelocityMax(carID, index) * InGameTSVManager.instance.GetCarSpeedMod(carID, carInfo.speed);
        }
        // The top gear's RPM limit grows with the car ID: carID 5 gives 3500.
        this.gears[this.gears.Length - 1].maxRPM = 3000 + carID * 100;
        this.turnSpeed = InGameTSVManager.instance.GetTurnSpeed(PlayerCarControl.carID, steerMod);
        this.turnSpeed = InGameTSVManager.instance.GetTurnSpeed(carID);

        // Speed starts at the first gear's minimum, and maxSpeed is the top gear's upper velocity.
        this.currentSpeed = this.gears[0].minVel;

        this.maxSpeed = this.gears[this.gears.Length - 1].maxVel;

        // Track occupancy must be known before ChangeTrack reads busyTrack[0].
        busyTrack = GetTrack();
        busyTrackLast = GetTrack();

        state = AIState.forward;

        this.carLastZ = this.carZ = this.transform.position.z;

    }

    public override string GetName()
    {
        return carName;
    }

    public static int CreateLayerMask(bool aExclude, params int[] aLayers)
    {
        // Sets one bit per layer index and inverts the mask when aExclude is set. Example: layers
        // 8 and 9 give 768, and with aExclude the result is ~768.
        int mask = 0;
        foreach (int i in aLayers)
            mask |= 1 << i;
        if (aExclude)
            mask = ~mask;
        return mask;
    }

    public override void Eliminated()
    {
        eliminated = true;
    }
    public override bool isEliminated()
    {
        return eliminated;
    }

    // Update is called once per frame
    void Update()
    {
        // A paused single-player game freezes the AI, while multiplayer keeps it running when
        // paused.
        if (!Global.isMultiplayerMode && GameController.instance.isPaused)
            return;

        if (!startRace || eliminated)
            return;

        // finishRace guards Finish, so the end time is taken only once.
        if (GetDistance() >= maxDistance && !finishRace)
            Finish();

        pin.Progress(GetDistance() / maxDistance);

        if (targetObject == null)
            state = AIState.forward;

        // SingleOrDefault throws if two ranges contain the current distance, so the ranges must
        // not overlap; outside every range the result is null.
        aiCarCrash = aiCarCrashList.Where(X => X.CrashDistance(GetDistance())).OrderBy(x => x.min).SingleOrDefault();
        bool brakingAI = carControl.isBrake();

        // The start and stop calls fire only when the carControl brake decision changes, not on
        // every frame.
        if (brakingAI && !this.braking)
            StartBraking();
        else if (!brakingAI && this.braking)
            StopBraking();


        if (brakingAI && this.accelerating)
            StopAcceleration();
        else if (!brakingAI && !this.accelerating)
            StartAcceleration();

        SpeedCalculation();

        // While RestartCar is pending after a crash the car is not moved. Otherwise x advances by
        // speed times frame time, y is pinned to 0 and z follows carControl.
        if (!IsInvoking("RestartCar"))
            this.gameObject.transform.position = new Vector3(this.transform.position.x + Global.GetUnitySpeed(currentSpeed) * Time.deltaTime, 0, carControl.GetCarZ());

        UpdateRPM();
    }

    public bool ChangeDirection()
    {
        return state == AIState.change && !block;
    }

    /// <summary>
    /// Non-random mode takes the result of DetectTrackCollision; random mode picks any of tracks 0
    /// to 3 except busyTrack[0].
    /// </summary>
    public void ChangeTrack(bool randomTrack = false)
    {
        timeChangeDirection = 0;
        iDelay = 0;
        if (!randomTrack)
        {
            var newTrack = DetectTrackCollision();
            bestTrack = newTrack;
        }
        else
        {
            List<int> targets = new List<int> { 0, 1, 2, 3 };

            targets.Remove(busyTrack[0]);

            bestTrack = targets[Random.Range(0, targets.Count())];
        }

        if (bestTrack != null)
        {
            // The direction is right when the target index is above the current one: with
            // busyTrack[0] at 1, target 3 gives right and target 0 gives left.
            var newDirection = bestTrack.Value > busyTrack[0] ? Vector2.right : Vector2.left;
            if (newDirection != direction)
            {
                timeChangeDirection = 0;
            }
            this.direction = newDirection;

            state = AIState.change;

            // The object hit by the front ray becomes the target; Update falls back to forward
            // once the target is null.
            if (outHitFront.collider != null)
                targetObject = outHitFront.collider.gameObject;
        }
    }

    public void Raycast(TypeRaycast type, bool includeMissed)
    {
    }

    private int[] GetTrack()
    {
        List<int> busy = new List<int>();
        // A track counts when the z of the right-front or left-front corner lies between its
        // GetRight and GetLeft values, inclusive. A car across two tracks yields both in index
        // order; a car on none yields an empty array.
        for (int i = 0; i < GameController.instance.tracks.Length; i++)
        {
            if ((this.gameObject.transform.position + rightFront).z <= GameController.instance.tracks[i].GetLeft())
                if ((this.gameObject.transform.position + rightFront).z >= GameController.instance.tracks[i].GetRight() && !busy.Contains(i))
                    busy.Add(i);



            if ((this.gameObject.transform.position + leftFront).z <= GameController.instance.tracks[i].GetLeft())
                if ((this.gameObject.transform.position + leftFront).z >= GameController.instance.tracks[i].GetRight() && !busy.Contains(i))
                    busy.Add(i);
        }

        return busy.ToArray();
    }

    public void StartAI(float maxDistance)
    {
        // The start position and time recorded here are what GetDistance and Finish measure from.
        this.maxDistance = maxDistance;

        startRace = true;

        startPosition = transform.position;
        startTime = Time.time;

    }


    public GameObject SearchTrafficCarTrack(int id)
    {
        // Finds the nearest traffic car on track id that is strictly ahead and within hitDistance.
        // When none matches, the null from FirstOrDefault makes .gameObject throw, and the catch
        // returns null.
        try
        {
            return GameController.instance.spawnTrafficCars.Where(X =>
                X.trackIndex == id && X.transform.position.x > this.gameObject.transform.position.x &&
                X.transform.position.x < this.gameObject.transform.position.x + hitDistance).OrderBy(x => x.transform.position.x)
                .FirstOrDefault().gameObject;
        }
        catch
        {
            return null;
        }
    }

    public float GetBrakingPower()
    {
        return breakPower;
    }
    public override float GetCurrentSpeed()
    {
        if (this.braking)
        {
            var breakingPower = GetBrakingPower();
            // Braking removes breakPower per call from the last target speed, clamped to
            // minSpeed..300: 120 becomes 117 with the default power of 3.
            return targedSpeed = Mathf.Clamp(targedSpeed - breakingPower, minSpeed, 300);
        }
        else if (this.accelerating)
        {

            NitroRunning();
            var nMod = nitroRunning ? nitro_mod : 1;

            // Acceleration time grows faster with acc_mod and nitro, and slower with a longer gear
            // timeToMax. The gear curve value then interpolates between the gear's minVel and
            // GetMaxVel: 0.5 with 40 and 100 gives 70.
            currentAccelerationTime = currentAccelerationTime + (Time.deltaTime * acc_mod * nMod) / gears[gearIndex].timeToMax;
            var currentGearValue = gears[gearIndex].curve.Evaluate(currentAccelerationTime * acc_mod);
            var calculatedCurrentSpeed = currentGearValue * (GetMaxVel() - gears[gearIndex].minVel) + gears[gearIndex].minVel;

            // Stored so that a later braking phase starts from the last accelerated speed.
            targedSpeed = calculatedCurrentSpeed;

            return calculatedCurrentSpeed;
        }
        else
        {
            // Coasting loses one speed unit per second of frame time.
            return currentSpeed - Time.deltaTime;
        }
    }


    private int? DetectTrackCollision(Vector2 direction = new Vector2())
    {
        return 0;
    }

    void OnCollisionEnter(Collision incomingCollision)
    {
        colliderEmpty = false;
        CarIE carIE = incomingCollision.gameObject.GetComponent<CarIE>();
        if (carIE != null)
        {
            // A car that is currently blinking is ignored for solid collisions.
            if (!carIE.CarBlink())
                CollisionEnter(carIE);
        }
    }

    void OnTriggerEnter(Collider incomingCollision)
    {
        colliderEmpty = false;
        CarIE carIE = incomingCollision.gameObject.GetComponent<CarIE>();
        if (carIE != null)
            CollisionEnter(carIE);

    }

    public void OnTriggerStay(Collider other)
    {
        // Any layer whose name contains "car" counts; in multiplayer the time is set to 0, so it
        // never holds back blinking.
        if (LayerMask.LayerToName(other.gameObject.layer).ToLower().Contains("car"))
        {
            if (Global.isMultiplayerMode)
            {
                lastCollisionTime = 0;
            }
            else
            {
                // Set two frames ahead of now, so the blink counter stays reset while the overlap
                // lasts.
                lastCollisionTime = Time.realtimeSinceStartup + Time.deltaTime * 2;
            }
        }
    }

    void CollisionEnter(CarIE incomingCollision)
    {
        // This is an exact type check: only PlayerCarControl itself is ignored, not its
        // subclasses.
        if (incomingCollision.GetType() == typeof(PlayerCarControl))
            return;

        // The active crash range is used up by this hit; Remove does nothing when no range is
        // active.
        aiCarCrashList.Remove(aiCarCrash);
        pin.Crash();
        crashPosition = gameObject.transform.position;

        if (incomingCollision.GetBackward())
        {
            CarCrash(incomingCollision);
        }
        else
        {
            // Rear hits always crash. Otherwise the car only collides below 80 and crashes at 80
            // or more.
            if (currentSpeed < 60)
            {
                CarCollision(incomingCollision);
            }
            else if (currentSpeed < 80)
            {
                CarCollision(incomingCollision);
            }
            else
            {
                CarCrash(incomingCollision);
            }
        }
    }

    void CarCrash(CarIE trafficCar)
    {
        // Only a moving car can crash, so a car waiting for RestartCar ignores further hits.
        if (!isMoving)
            return;

        ((OneWheelDrivingButton)GameInterface.instance.hornButton).Deactivate();


        // These modes never explode cars and take the remove-and-restart path instead.
        if (Global.isStoryMode || Global.isMultiplayerMode || Global.isVipMode || Global.playModeType == Global.PlayModeType.free_mode || Global.playModeType == Global.PlayModeType.time_challenge || Global.playModeType == Global.PlayModeType.daily_race)
        {
            CarCollision(trafficCar);
        }
        else
        {
            var eff = Instantiate(explosive);
            var transf = gameObject.transform.position;
            // The effect sits at 75% of the collider's top and is shifted back by 40% of the
            // collider's length.
            transf.y = carCollider.bounds.max.y * 0.75f;
            transf.x -= carCollider.bounds.size.x * 0.4f;
            eff.transform.position = transf;

              eff = Instantiate(explosive);
            transf = trafficCar.GetGameObject().transform.position;
            transf.y = trafficCar.GetCollider().bounds.max.y * 0.75f;
            transf.x -= trafficCar.GetCollider().bounds.size.x * 0.4f;
            eff.transform.position =
              transf;
            // The second explosion is parented to the other car, so it follows that car's jump.
            eff.transform.parent = trafficCar.GetCollider().transform;

            trafficCar.BlackOut();
            trafficCar.Jump(3f);

            turnValue = 0;
            currentSpeed = 0;
        }

       
    }

    void CarCollision(CarIE trafficCar)
    {
        if (trafficCar == null)
            return;

        if (overTakingCar == trafficCar)
        {
            overTakingCar = null;
        }

        isMoving = false;
        removingTrafficCarAfterCrash = true;

        dist = trafficCar.GetGameObject().transform.position.x - this.transform.position.x;
        removedCar = trafficCar;
        // RestartCar runs after 3 seconds, and Update holds the car in place while it is pending.
        Invoke("RestartCar", 3);


        trafficCar.RemoveCar(true);

        // The body's children stay hidden until Blink shows them again.
        for (int i = 0; i < carBody.transform.childCount; i++)
            carBody.transform.GetChild(i).gameObject.SetActive(false);
    }

    void RestartCar()
    {
        // Puts the car back at the crash spot in first gear with acceleration restarted, then
        // starts blinking.
        gameObject.transform.position = crashPosition;
        currentSpeed = gears[0].minVel;
        gearIndex = 0;
        currentAccelerationTime = 0;
        removingTrafficCarAfterCrash = false;
        isMoving = true;
        BayController.s_InBay = false;
        blinkCount = 0;
        StartBlinking();
    }

    public void StartBlinking()
    {
        show = true;
        blinkCount = 0;
        Blink();
    }

    void Blink()
    {
        show = !show;
        // Toggles visibility every 0.2 s. The counter advances only when no car overlap is recent,
        // so after ten counted steps, at least about 2 s, the collider turns solid again and the
        // body is shown.
        if (blinkCount < 10)
        {
            isBlink = true;
            if (Time.realtimeSinceStartup > lastCollisionTime)
            {
                blinkCount++;
            }
            else
            {
                blinkCount = 0;
            }

            for (int i = 0; i < carBody.transform.childCount; i++)
                carBody.transform.GetChild(i).gameObject.SetActive(show);

            // As a trigger, the blinking car passes through other cars instead of colliding with
            // them.
            carCollider.isTrigger = true;
            Invoke("Blink", 0.2f);
        }
        else
        {
            isBlink = false;
            carCollider.isTrigger = false;
            for (int i = 0; i < carBody.transform.childCount; i++)
                carBody.transform.GetChild(i).gameObject.SetActive(true);

            if (lightsBack)
                lightsBack.SetActive(false);
        }
    }


    void Finish()
    {
        finishRace = true;

        endTime = Time.time;
        // Example: a start at 5 s and a finish at 47 s give a raceTime of 42.
        raceTime = endTime - startTime;
    }

    public float GetDistance()
    {
        // Distance is the x travel from the start divided by Global.meter, clamped to 0..999999,
        // so driving backwards reads as 0.
        return Mathf.Clamp((transform.position.x - startPosition.x) / Global.meter, 0, 999999);
    }

    public bool IsLocalPlayer()
    {
        return false;
    }



    void OnDrawGizmos()
    {

    }



    private void Jump(float i)
    {
    }

    private GameObject GetGameObject()
    {
        return gameObject;
    }

    private BoxCollider GetCollider()
    {
        return (BoxCollider)carCollider;
    }

    private bool GetBackward()
    {
        return false;
    }

    private void RemoveCar(bool remove)
    {
        // Destroying the car also removes its pin through OnDestroy.
        if (remove)
            Destroy(this.gameObject);
    }

    private void OnDestroy()
    {
        if (pin != null)
            Destroy(pin.gameObject);
    }

    [HideInInspector]
    public enum AIState
    {
        forward,
        change,
    }
}
