/*
 * Drives the player's in-race camera. Start shows the police light flares only in a daily race,
 * and registers this transform as the curved world's pivot. StartCamera must run before the
 * per-frame calls, because it loads the per-car tuning, fetches the ShakeCam that Accelerate and
 * Crash use, and parents the camera under the player's camera holder. Accelerate and Turn then
 * nudge the local position and roll and scale shake with speed. Stand eases between the starting
 * and standing offsets in a coroutine, and Crash plays a named animation and queues the landing
 * sound.
 */
using System;
using System.Collections;
using UnityEngine;

public class CarCamera : MonoBehaviour
{
	private void Awake()
	{
		// The child must be named exactly PoliceLightFlares; if it is missing, Find returns null
		// and reading gameObject throws.
		this._PoliceLights = base.transform.Find("PoliceLightFlares").gameObject;
	}

	private void Start()
	{
		// With the daily update switch on, lights appear only when the daily quest's car id is
		// Police; otherwise they appear in any daily race.
		if (KIllSwitch.dailyUpdate && Global.playModeType == Global.PlayModeType.daily_race)
		{
			this._PoliceLights.SetActive(DailyQuestsManager.GetDailyQuestMissionInfo().carId == "Police");
		}
		else
		{
			this._PoliceLights.SetActive(Global.playModeType == Global.PlayModeType.daily_race);
		}
		if (CurveWorldManager.Instance != null)
		{
			CurveWorldManager.Instance.SetPivotPoint(base.transform);
		}
	}

	public void SetStartValues()
	{
		if (this.targetTrans != null)
		{
			// Pitch comes from the z of cameraDeltaStarting, and the camera is offset from the
			// target in x and y only, at world z 0. Nothing happens while targetTrans is null.
			base.gameObject.transform.eulerAngles = new Vector3(this.cameraDeltaStarting.z, 90f, 0f);
			base.transform.position = new Vector3(this.targetTrans.position.x + this.cameraDeltaStarting.x, this.targetTrans.position.y + this.cameraDeltaStarting.y, 0f);
		}
	}

	public void StartCamera()
	{
		this.shakeCam = GameController.instance.playerObj.cameraHolder.GetComponent<ShakeCam>();
		this._MaxAngle = InGameTSVManager.instance.CameraMaxAngle(PlayerCarControl.carID);
		this._CameraTurnMovement = InGameTSVManager.instance.CameraTurnMove(PlayerCarControl.carID);
		this._CameraAccelerationMovement = InGameTSVManager.instance.CameraAccelerationMove(PlayerCarControl.carID);
		this._CameraBrakingMovement = InGameTSVManager.instance.CameraBrakingMove(PlayerCarControl.carID);
		// Rotation shake starts at one on each axis and position shake at zero until Accelerate
		// rescales both from speed.
		this.shakeCam.rotationShakeRange = Vector3.one;
		this.shakeCam.positionShakeRange = Vector3.zero;
		// Once parented, the starting offset and rotation below are relative to the camera holder.
		base.transform.SetParent(GameController.instance.playerObj.cameraHolder);
		base.transform.localPosition = this.cameraDeltaStarting;
		base.transform.localEulerAngles = this.cameraRotationStarting;
		this.shakeCam.type = ShakeCam.NoiseType.Dual;
	}

	public void Stand(bool stand)
	{
		// A repeat call with the current state is ignored, so a running transition isn't
		// restarted.
		if (stand == this.standing)
		{
			return;
		}
		base.StopAllCoroutines();
		base.StartCoroutine("Standing", stand);
		this.standing = stand;
	}

	public void Accelerate(float acceleration)
	{
		if (OneWheelDrivingButton.IsOnOneWheel)
		{
			return;
		}
		Vector3 localPosition = base.transform.localPosition;
		// Worked example: acceleration 0.5 with an acceleration factor of 0.1 gives z 0.05, while
		// -1 with a braking factor of 0.1 gives -0.1; zero uses the braking factor and gives 0.
		localPosition.z = acceleration * ((acceleration <= 0f) ? this._CameraBrakingMovement : this._CameraAccelerationMovement);
		base.transform.localPosition = localPosition;
		if (this.shakeCam == null)
		{
			return;
		}
		// With SpeedRatio 0.5 and the defaults, rotation shake is 0.5 × 5 = 2.5 and position shake
		// 0.5 × 0.15 = 0.075 on each axis.
		float range = GameController.instance.playerObj.SpeedRatio * this._MaxShakeRotation;
		this.shakeCam.rotationShakeRange = new Vector3(range, range, range);
		range = GameController.instance.playerObj.SpeedRatio * this._MaxShakePosition;
		this.shakeCam.positionShakeRange = new Vector3(range, range, range);
	}

	public void Turn(float turn)
	{
		Vector3 localEulerAngles = base.transform.localEulerAngles;
		// Roll grows with speed through the curve: a max angle of 5, a curve value of 0.4 and turn
		// -1 give z = -2. Roll is applied even on one wheel; only the sideways shift is skipped.
		float angle = this._MaxAngle * this._TurnRotation.Evaluate(GameController.instance.playerObj.SpeedRatio);
		localEulerAngles.z = turn * angle;
		base.transform.localEulerAngles = localEulerAngles;
		if (OneWheelDrivingButton.IsOnOneWheel)
		{
			return;
		}
		Vector3 localPosition = base.transform.localPosition;
		localPosition.x = turn * this._CameraTurnMovement;
		base.transform.localPosition = localPosition;
	}

	public void Crash(CarCamera.CrashDirection direction = CarCamera.CrashDirection.Crash_Right)
	{
		// A crash while the animation is still playing is ignored, so the sounds and animation
		// don't restart.
		if (this._Animation.isPlaying)
		{
			return;
		}
		SoundManager.instance.StopHornSound();
		SoundManager.instance.PlayCrashSound();
		EngineSoundController.instance.StopEngine();
		this.shakeCam.type = ShakeCam.NoiseType.None;
		// The animation clip must be named exactly like the enum value, Crash_Right or Crash_Left.
		this._Animation.Play(direction.ToString());
		base.Invoke("PlayCrashLandingSound", this._CrashLAndingDelay);
	}

	private void PlayCrashLandingSound()
	{
		SoundManager.instance.PlayCrashLandingSound();
	}

	public void StopAnimation()
	{
		this._Animation.Stop();
	}

	private IEnumerator Standing(bool stand)
	{
		for (;;)
		{
			yield return null;
			// Paused frames don't advance the transition.
			if (!GameController.instance.isPaused)
			{
				if (stand)
				{
					// A full rise from 0 to 1 takes 1.5 seconds and a full fall about 1.333
					// seconds. A reversal mid-way continues from the current progress.
					this.currentEvaluation += Time.deltaTime / 1.5f;
				}
				else
				{
					this.currentEvaluation -= Time.deltaTime / 1.333f;
				}
				// The loop exits once progress leaves 0..1, without placing that final frame.
				if (this.currentEvaluation > 1f || this.currentEvaluation < 0f)
				{
					break;
				}
				float d = this.curve.Evaluate(this.currentEvaluation);
				base.transform.localPosition = Vector3.Lerp(this.cameraDeltaStarting, this.cameraDelta, d);
			}
		}
		// Clamping leaves progress at exactly 0 or 1, so the next transition starts from an end.
		this.currentEvaluation = Mathf.Clamp01(this.currentEvaluation);
		yield break;
	}

	[SerializeField]
	private Animation _Animation;

	/// <summary>
	/// Default used until StartCamera loads the per-car value.
	/// </summary>
	private float _MaxAngle = 5f;

	public AnimationCurve curve;

	[SerializeField]
	private AnimationCurve _TurnRotation;

	[SerializeField]
	[Range(1f, 20f)]
	private float _MaxShakeRotation = 5f;

	[SerializeField]
	[Range(0f, 5f)]
	private float _MaxShakePosition = 0.15f;

	[SerializeField]
	private float _CrashLAndingDelay = 1.35f;

	/// <summary>
	/// Standing offset, reached when the curve evaluates to 1; cameraDeltaStarting is the offset at
	/// 0.
	/// </summary>
	public Vector3 cameraDelta;

	public Vector3 cameraDeltaStarting;

	public Vector3 cameraRotationStarting;

	private float _CameraTurnMovement = 0.1f;

	private float _CameraAccelerationMovement = 0.1f;

	private float _CameraBrakingMovement = 0.1f;

	/// <summary>
	/// Stand progress in 0..1, kept between Standing runs.
	/// </summary>
	private float currentEvaluation;

	private ShakeCam shakeCam;

	private bool standing;

	[NonSerialized]
	public Transform targetTrans;

	private GameObject _PoliceLights;

	[NonSerialized]
	public float speed = 0.2f;

	public enum CrashDirection
	{
		Crash_Right,
		Crash_Left
	}
}
