/*
 * Drives the one-wheel stunt. Update enables the button while the player moves faster than the
 * table's minimal speed with nitro available, and a touch or the N key calls Activate, which
 * starts nitro and the stand pose. The CountDown coroutine waits for the player's nitro time to
 * run out, then calls the stored callback, Deactivate. Deactivate ends the stand, banks the
 * distance driven on one wheel and schedules Reactivate. Stunt state is static, so all instances
 * share one stunt, and the static score fields build totals that TotalMoney turns into cash.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The button that makes the car to perform stunt that grants more points to player. Also shows remaining reactivation time to the player
/// </summary>
public class OneWheelDrivingButton : GameBoolButton
{
    [SerializeField] private SpriteRenderer _Icon;
    [SerializeField] private Color _ActiveColor;
    [SerializeField] private Color _InactiveColor;

    [SerializeField] private float _ActivationSpeed = 1.0f;
    [SerializeField] private float _StandingTime = 2.0f;
    [SerializeField] private float _ReactivationTime = 0.0f;

    [SerializeField] private SpriteRenderer _CooldownIndicator;
    [SerializeField] private TextMesh _CooldownTimer;
    

    /// <summary>
    /// CountDown prints timer rounded up. _OnCountDownFinished runs once when the countdown ends
    /// and is then cleared.
    /// </summary>
    private static float duration = 0.0f;
    private static float timer = 0.0f;
    private static System.Action _OnCountDownFinished;

    /// <summary>
    /// The x position at activation; s_DistanceTravelledOnce and Deactivate measure from it.
    /// </summary>
    public static float s_LastPosition = 0.0f;
    public static float s_DistanceTravelled = 0.0f;
    public static float s_WrongWayTime = 0.0f;
    public static float s_SpeedingTime = 0.0f;
    public static int s_NearMisses = 0;
    public static int s_NearMissScore = 0;
    /// <summary>
    /// Snapshots taken at activation and at each ShowPoints tick, so every tick scores only what
    /// changed since the last one.
    /// </summary>
    private float _LastSpeedingTime = 0.0f;
    private float _LastWrongWayTime = 0.0f;
    private int _LastNearMissScore = 0;
    
    private static bool _IsOnOneWheel = false;
    private static bool _IsActive = true;

    public static float s_DistanceTravelledOnce
    {
        get
        {
            // The distance since the stunt started, found by dividing the change in world x by
            // Global.meter.
            return (GameController.instance.playerObj.transform.position.x - s_LastPosition) / Global.meter;
        }
    }
    /// <summary>
    /// Mods how much does brakes slows down the car when player stands on one wheel. Value 1 states 100% slow down. Value 0 states no slow down. (100% was original game speed and no bars were used)
    /// </summary>
    public static float s_BrakeMod = 0.5f;
    /// <summary>
    /// Mods how much slower does player turn when he stands on one wheel
    /// </summary>
    public static float s_TurnMod = 0.5f;

    public static float s_OneWheelSpeedingScoreMod = 1.0f;
    public static float s_OneWheelNearMissScoreMod = 1.0f;
    public static float s_OneWheelWrongWayScoreMod = 1.0f;
    public static int s_CashDistanceTravelled = 10;
    public static int s_CashWrongWayDriving = 10;
    public static int s_CashNearMisses = 10;
    public static int s_CashSpeeding = 10;
    

    /// <summary>
    /// Is player on one wheel
    /// </summary>
    public static bool IsOnOneWheel
    {
        get
        {
            return _IsOnOneWheel;
        }
    }

    public static int TotalMoney
    {
        get
        {
            // The distance term uses float division. Example: a distance of 250 with
            // s_CashDistanceTravelled 10 gives 25. Adding 3 near misses * 10 = 30 and 2.5 s of
            // speeding * 10 = 25 gives a total of 80.
            return Mathf.RoundToInt(s_DistanceTravelled / s_CashDistanceTravelled +
                         s_NearMisses * s_CashNearMisses +
                         s_SpeedingTime * s_CashSpeeding +
                         s_WrongWayTime * s_CashWrongWayDriving);
        }
    }

    public override void OnTouchDown(Vector3 touchPos, bool moved = false)
    {
        // Passes moved as false whatever value the caller gave.
        base.OnTouchDown(touchPos, false);

        Activate();
    }

    void OnEnable()
    {
        // Shows the timer while the player's nitro runs down; any callback still stored runs when
        // it ends.
        StartCoroutine("CountDown", true);
    }

    /// <summary>
    /// Deactivates the button and players starts countdown for next activation
    /// </summary>
    public void Deactivate()
    {
        if (!_IsOnOneWheel)
        {
            return;
        }

        GameController.instance.playerObj._Animator.SetBool("Stand", false);
		GameController.instance.carCamera.Stand(false);

        _IsOnOneWheel = false;
        
        // Banks the one-wheel distance before the next Activate overwrites s_LastPosition.
        s_DistanceTravelled += (((GameController.instance.playerObj.transform.position.x - s_LastPosition) / Global.meter));

        // Stopping the running countdown keeps its Deactivate callback from firing again. The
        // countdown then restarts with the timer shown and no callback.
        StopAllCoroutines();
        timer = _ReactivationTime;
        _OnCountDownFinished = null;
        StartCoroutine("CountDown", true);

        CancelInvoke("ShowPoints");
        // Until Reactivate runs, SetActive ignores the availability checks from Update.
        Invoke("Reactivate", _ReactivationTime);
    }

    /// <summary>
    /// Sets reactivation timer to 0 -> resets it
    /// </summary>
    public static void ResetTimer()
    {
        timer = 0.0f;
        _IsActive = true;
        _IsOnOneWheel = false;
        _OnCountDownFinished = null;
    }

    public void ResetValues()
    {
        s_DistanceTravelled = 0.0f;
        s_SpeedingTime = 0.0f;
        s_WrongWayTime = 0.0f;
        s_NearMisses = 0;
        s_NearMissScore = 0;
    }


    private void Start()
    {
        // Table values replace the inspector values, and _ReactivationTime is forced to 0.
        _ActivationSpeed = InGameTSVManager.instance.OneWheelMinimalSpeed;
        _StandingTime = InGameTSVManager.instance.OneWheelDuration;
        _ReactivationTime = 0;

        s_OneWheelSpeedingScoreMod = InGameTSVManager.instance.OneWheelSpeedingScoreMod;
        s_OneWheelNearMissScoreMod = InGameTSVManager.instance.OneWheelNearMissScoreMod;
        s_OneWheelWrongWayScoreMod = InGameTSVManager.instance.OneWheelWrongWayScoreMod;

        s_CashDistanceTravelled = InGameTSVManager.instance.OneWheelCashDistance;
        s_CashWrongWayDriving = InGameTSVManager.instance.OneWheelCashWrongWay;
        s_CashNearMisses = InGameTSVManager.instance.OneWheelCashNearMiss;
        s_CashSpeeding = InGameTSVManager.instance.OneWheelCashFast;

        s_BrakeMod = InGameTSVManager.instance.OneWheelBrakingMod;
        s_TurnMod = InGameTSVManager.instance.OneWheelTurnMod;

        ResetValues();
        ResetTimer();
    }

    private void Update()
    {
        if (GameController.instance == null)
        {
            return;
        }

        SetActive(GameController.instance.playerObj.isMoving && GameController.instance.playerObj.currentSpeed > _ActivationSpeed && GameController.instance.playerObj.nitroAvailable);

        _CooldownIndicator.enabled = GameController.instance.playerObj.nitroAvailable;
        if (GameController.instance.playerObj.nitroAvailable)
        {
            // Drives the shader's _Angle with the nitro amount, clamped to 0..1 by InverseLerp(0,
            // 1, x).
            _CooldownIndicator.material.SetFloat("_Angle", Mathf.InverseLerp(0, 1.0f, GameController.instance.playerObj.amountNitro()));
        }

        if (Input.GetKeyDown(KeyCode.N))
        {
            Activate();
        }
    }

    private void SetActive(bool active)
    {
        // Skips redundant updates and freezes availability while on one wheel or while Reactivate
        // is pending, so Update cannot light the icon early.
        if (_IsActive == active)
        {
            return;
        }

        if (_IsOnOneWheel)
        {
            return;
        }

        if (IsInvoking("Reactivate"))
        {
            return;
        }

        _IsActive = active;

        _Icon.color = active ? _ActiveColor : _InactiveColor;
    }

    private void Activate()
    {
        // Only an active button starts the stunt. _IsActive is cleared below, so repeated touches
        // during the stunt are ignored.
        if (!_IsActive)
            return;
        GameController.instance.playerObj.StartNitro();
        GameController.instance.playerObj._Animator.SetBool("Stand", true);
		GameController.instance.carCamera.Stand(true);

        _IsOnOneWheel = true;
        s_LastPosition = GameController.instance.playerObj.transform.position.x;
        _IsActive = false;

        _Icon.color = _InactiveColor;
        timer = _StandingTime;
        _OnCountDownFinished = Deactivate;
        // Runs the countdown without timer text; when the nitro ends it calls Deactivate.
        StartCoroutine("CountDown", false);

        _LastSpeedingTime = s_SpeedingTime;
        _LastWrongWayTime = s_WrongWayTime;
        _LastNearMissScore = s_NearMissScore;
        // Checks twice a second for newly earned points until Deactivate cancels it.
        InvokeRepeating("ShowPoints", 0.5f, 0.5f);

        SoundManager.instance.PlayNitro(GameController.instance.playerObj.GetNitroTime());
    }

    IEnumerator CountDown(bool showTimer = true)
    {

        if (GameController.instance != null && GameController.instance.playerObj != null)
        {
        float ratio = 1.0f;
            // The loop waits on the player's nitro time, not on timer. Paused frames skip the text
            // update but still re-check the nitro time.
            while (GameController.instance.playerObj.GetNitroTime() > 0f)
            {
                yield return null;
                if(GameController.instance.isPaused)
                {
                    continue;
                }


                ratio = GameController.instance.playerObj.GetNitroTime() / duration;
                _CooldownTimer.text = showTimer ? Mathf.CeilToInt(timer).ToString() : string.Empty;
            }

            _CooldownTimer.text = string.Empty;

            if (_OnCountDownFinished != null)
            {
                _OnCountDownFinished();
                _OnCountDownFinished = null;
            }
        }
    }

    private void Reactivate()
    {
        _IsActive = true;
        _Icon.color = _ActiveColor;
    }

	private void ShowPoints()
	{
		// Speeding and wrong-way time are scaled by their one-wheel mods, and near-miss score is
		// added as it is. Example: 0.5 s of extra speeding with mod 300 plus 20 near-miss points
		// gives 170, which shows. A total of 100 or less shows nothing.
		float score = (s_SpeedingTime - _LastSpeedingTime) * s_OneWheelSpeedingScoreMod;
		score += (s_WrongWayTime - _LastWrongWayTime) * s_OneWheelWrongWayScoreMod;
		score += (s_NearMissScore - _LastNearMissScore);

		int points = Mathf.RoundToInt(score);
		if(points > 100)
		{
			GameInterface.instance.ShowFloatingText(Vector3.zero, points, true, _ActiveColor);
        }

		_LastSpeedingTime = s_SpeedingTime;
		_LastWrongWayTime = s_WrongWayTime;
		_LastNearMissScore = s_NearMissScore;
    }
}
