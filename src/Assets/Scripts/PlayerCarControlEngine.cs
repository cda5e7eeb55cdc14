/*
 * Models a player car's speed as a series of gears, each mapping a 0–1 curve parameter onto a
 * speed band from minVel up to a nitro-scaled maxVel. SpeedCalculation is the per-step driver. It
 * picks the braking, accelerating or coasting branch, asks GetCurrentSpeed for the next speed, and
 * shifts gear when that speed leaves the band; upshifts wait for a changeGearTime countdown.
 * StartAcceleration and StopBraking map the current speed back onto the gear curve so that
 * acceleration resumes from it. Nitro time drains inside GetCurrentSpeed, and every GetMaxVel call
 * moves nitroPower.
 */
using System;
using UnityEngine;
using VacuumShaders.CurvedWorld;

public class PlayerCarControlEngine : CarController, CarIE
{
	public int speedUpgrade;

	public int steerUpgrade;

	public int brakeUpgrade;

	public int price;

	/// <summary>
	/// Ordered from low to high and indexed by gearIndex, so at least one entry is needed; MaxRPM
	/// needs two.
	/// </summary>
	public Gear[] gears;

	public BreakController brakeController;

	public float changeGearTime;

	public bool accelerating;

	public bool braking;

	protected float acc_mod = 1f;

	protected float braking_mod = 1f;

	protected float nitro_mod = 1f;

	protected float nitro_vmax_mod;

	protected float currRMP = 1000f;

	protected const float speed100kmh = 6.34f;

	protected int gearIndex;

	protected float breakTime;

	/// <summary>
	/// Remaining upshift delay. While it is above zero the accelerating branch holds speed, and
	/// UpdateRPM blends toward the next gear's RPM.
	/// </summary>
	protected float gearTime;

	/// <summary>
	/// Parameter into the current gear's curve. It is advanced in GetCurrentSpeed and reset by gear
	/// changes or by GetCurrentValue.
	/// </summary>
	protected float currentAccelerationTime;

	public bool nitroAvailable;

	protected bool nitroRunning;

	protected float nitroTime;

	private float NitroTimeRunning;

	protected float nitroMaxTime;

	protected float nitroPower = 1f;

	protected float nitro_reg;

	protected Action ShiftAction;

	[SerializeField]
	protected float _AccelerationSpeed = 1f;

	/// <summary>
	/// Kept in -1..1. It rises while accelerating, falls while braking and drifts toward zero while
	/// coasting.
	/// </summary>
	protected float _AccelerationValue;

	[NonSerialized]
	public float maxSpeedInGame;

	private bool isBlink;

	public virtual void Eliminated()
	{
	}

	public virtual bool isEliminated()
	{
		return false;
	}

	public int GetCurrentGear()
	{
		return this.gearIndex + 1;
	}

	protected void StartAcceleration()
	{
		this.accelerating = true;
		// Maps the current speed back onto the curve, so acceleration resumes from it instead of
		// from the gear's minVel.
		this.currentAccelerationTime = this.GetCurrentValue();
	}

	protected float GetCurrentValue()
	{
		// Scans t in steps of 0.001 (about 1001 evaluations at most) for the first point whose
		// speed reaches currentSpeed. For example, a linear curve with minVel 10, maxVel 30 and
		// speed 20 gives t of about 0.5. It returns 0 if even the end of the curve is slower.
		for (float t = 0f; t <= 1f; t += 0.001f)
		{
			if (this.gears[this.gearIndex].curve.Evaluate(t) * (this.GetMaxVel() - this.gears[this.gearIndex].minVel) + this.gears[this.gearIndex].minVel >= this.currentSpeed)
			{
				return t;
			}
		}
		return 0f;
	}

	public virtual bool CarBlink()
	{
		return false;
	}

	protected void UpdateGear()
	{
		// Walks down from the current gear to the first gear whose minVel is at or below the
		// speed. The upper bound comes from GetMaxVel, which uses the current gear, not gear i. If
		// no gear matches, the gear is left unchanged.
		for (int i = this.gearIndex; i >= 0; i--)
		{
			if (this.currentSpeed >= this.gears[i].minVel && this.currentSpeed <= this.GetMaxVel())
			{
				this.GearIndex = i;
				this.currentAccelerationTime = this.GetCurrentValue();
				break;
			}
		}
	}

	public float GetNitroTime()
	{
		return this.nitroTime;
	}

	protected void UpdateRPM()
	{
		if (this.gearTime <= 0f)
		{
			// Outside a shift, RPM is linear in the speed's position within the band, capped at
			// the top. For example, band 10–30, speed 20 and RPM range 2000–6000 give 4000.
			float ratio = (this.currentSpeed - this.gears[this.gearIndex].minVel) / (this.GetMaxVel() - this.gears[this.gearIndex].minVel);
			if (ratio > 1f)
			{
				ratio = 1f;
			}
			this.currRMP = (this.gears[this.gearIndex].maxRPM - this.gears[this.gearIndex].minRPM) * ratio + this.gears[this.gearIndex].minRPM;
		}
		else
		{
			// During a shift, RPM slides from this gear's maxRPM down to the next gear's minRPM as
			// gearTime runs out. gearTime is only set below the top gear, so gearIndex + 1 exists.
			this.currRMP = this.gears[this.gearIndex + 1].minRPM + (this.gears[this.gearIndex].maxRPM - this.gears[this.gearIndex + 1].minRPM) * (this.gearTime / this.changeGearTime);
		}
	}

	public bool IncreaseSpeed()
	{
		return this.gears.Length - 1 == this.gearIndex && this.nitroRunning;
	}

	public float GetMaxVel()
	{
		// Each call moves nitroPower by deltaTime/40, so several calls in one frame move it
		// several steps. For example, if nitro_vmax_mod were 1.5, a single call per frame would
		// take 20 seconds to get there from 1.
		this.nitroPower = Mathf.MoveTowards(this.nitroPower, this.IncreaseSpeed() ? this.nitro_vmax_mod : 1f, Time.deltaTime / 40f);
		return this.gears[this.gearIndex].maxVel * this.nitroPower;
	}

	public float GetMaxSpeedArrow()
	{
		// Uses the full nitro factor, however far nitroPower has actually eased.
		return this.gears[this.gears.Length - 1].maxVel * this.nitro_vmax_mod;
	}

	protected void SpeedCalculation()
	{
		if (this.braking)
		{
			this.breakTime += Time.deltaTime;
			if (this.breakTime > this.brakeController.timeToMax)
			{
				this.breakTime = this.brakeController.timeToMax;
			}
			this.currentSpeed = this.GetCurrentSpeed();
			// Below the band, braking drops one gear per call; in first gear it holds the speed at
			// that gear's minVel instead.
			if (this.currentSpeed < this.gears[this.gearIndex].minVel)
			{
				if (this.gearIndex > 0)
				{
					this.GearIndex--;
				}
				else
				{
					this.currentSpeed = this.gears[this.gearIndex].minVel;
				}
			}
			this._AccelerationValue -= Time.deltaTime * this._AccelerationSpeed;
		}
		else if (this.accelerating)
		{
			// Speed is held during the upshift delay. GetCurrentSpeed isn't called then, so nitro
			// does not drain. When the delay ends the gear rises and its curve restarts at zero.
			if (this.gearTime > 0f)
			{
				this.gearTime -= Time.deltaTime;
				if (this.gearTime <= 0f && this.currentSpeed >= this.GetMaxVel())
				{
					this.GearIndex++;
					this.currentAccelerationTime = 0f;
				}
			}
			else
			{
				this.currentSpeed = this.GetCurrentSpeed();
				// At the top of the band, speed is capped and the upshift delay starts, unless the
				// car is already in the top gear.
				if (this.currentSpeed >= this.GetMaxVel())
				{
					this.currentSpeed = this.GetMaxVel();
					if (this.gearIndex < this.gears.Length - 1)
					{
						this.gearTime = this.changeGearTime;
					}
				}
			}
			if (this.currentSpeed > this.maxSpeedInGame)
			{
				this.maxSpeedInGame = this.currentSpeed;
			}
			this._AccelerationValue += Time.deltaTime * this._AccelerationSpeed;
		}
		else
		{
			this.currentSpeed = this.GetCurrentSpeed();
			if (this.currentSpeed < this.gears[this.gearIndex].minVel)
			{
				if (this.gearIndex > 0)
				{
					this.GearIndex--;
				}
				else
				{
					this.currentSpeed = this.gears[this.gearIndex].minVel;
				}
			}
			// Steps one increment toward zero, and steps upward at exactly zero, so the value
			// hovers around zero rather than resting on it.
			float direction = (!(this._AccelerationValue > 0f)) ? 1f : -1f;
			this._AccelerationValue += direction * Time.deltaTime * this._AccelerationSpeed;
		}
		this._AccelerationValue = Mathf.Clamp(this._AccelerationValue, -1f, 1f);
	}

	protected void StopAcceleration()
	{
		this.accelerating = false;
	}

	protected void StartBraking()
	{
		this.braking = true;
		this.breakTime = 0f;
	}

	protected void StopBraking()
	{
		// Re-syncs the gear and the curve position with the speed that braking left, before the
		// braking flag clears.
		this.UpdateGear();
		this.braking = false;
	}

	public void ResetNitro()
	{
		this.nitroRunning = false;
		this.nitroTime = this.nitroMaxTime;
	}

	public void StartNitro()
	{
		this.nitroRunning = true;
		this.NitroTimeRunning = 0f;
	}

	protected void StopNitro()
	{
		this.nitroRunning = false;
		this.NitroTimeRunning = 0f;
	}

	public float CurrentRPM
	{
		get
		{
			return this.currRMP;
		}
	}

	public float MaxRPM
	{
		get
		{
			// Reads the second-to-last gear's maxRPM.
			return this.gears[this.gears.Length - 2].maxRPM;
		}
	}

	public float MaxSpeed
	{
		get
		{
			return this.GetMaxVel();
		}
	}

	public float SpeedRatio
	{
		get
		{
			// MaxSpeed calls GetMaxVel, so reading this property also advances nitroPower.
			return this.currentSpeed / this.MaxSpeed;
		}
	}

	public int GearIndex
	{
		get
		{
			return this.gearIndex;
		}
		set
		{
			// ShiftAction fires only on a real change, and only after gearIndex is updated.
			if (this.gearIndex == value)
			{
				return;
			}
			this.gearIndex = value;
			if (this.ShiftAction != null)
			{
				this.ShiftAction();
			}
		}
	}

	public virtual float GetCurrentSpeed()
	{
		if (this.braking)
		{
			// Brake strength follows the brake curve over breakTime/timeToMax and is scaled by
			// s_BrakeMod while on one wheel. It is then mapped into the min..max brake band and
			// multiplied by braking_mod.
			float brakeCurve = this.brakeController.curve.Evaluate(this.breakTime / this.brakeController.timeToMax) * ((!OneWheelDrivingButton.IsOnOneWheel) ? 1f : OneWheelDrivingButton.s_BrakeMod);
			float brakeSpeed = brakeCurve * (this.brakeController.maxVel - this.brakeController.minVel) + this.brakeController.minVel;
			brakeSpeed *= this.braking_mod;
			this.NitroRunning();
			return this.currentSpeed - brakeSpeed * Time.deltaTime;
		}
		if (this.accelerating)
		{
			this.NitroRunning();
			// The curve advances per second by acc_mod (times nitro_mod while nitro runs) divided
			// by timeToMax. For example, acc_mod 1, timeToMax 4 and no nitro give 0.25 a second,
			// so the curve ends after 4 seconds.
			this.currentAccelerationTime += Time.deltaTime * this.acc_mod * ((!this.nitroRunning) ? 1f : this.nitro_mod) / this.gears[this.gearIndex].timeToMax;
			float accelerationCurve = this.gears[this.gearIndex].curve.Evaluate(this.currentAccelerationTime);
			float speed = accelerationCurve * (this.GetMaxVel() - this.gears[this.gearIndex].minVel) + this.gears[this.gearIndex].minVel;
			return speed;
		}
		this.NitroRunning();
		// Coasting loses one speed unit per second.
		return this.currentSpeed - Time.deltaTime;
	}

	protected bool NitroRunning()
	{
		if (!this.nitroRunning)
		{
			return false;
		}
		// Nitro stops once its time is spent; it drains once per GetCurrentSpeed call.
		if (this.nitroTime <= 0f)
		{
			if (this.nitroRunning)
			{
				this.StopNitro();
			}
			return false;
		}
		this.nitroTime -= Time.deltaTime;
		return true;
	}

	public virtual bool ChangeDirection()
	{
		return true;
	}

	public virtual void BlackOut()
	{
	}

	public virtual void Jump(float i)
	{
	}

	public virtual GameObject GetGameObject()
	{
		return base.gameObject;
	}

	public virtual BoxCollider GetCollider()
	{
		return (BoxCollider)this.carCollider;
	}

	public virtual bool GetBackward()
	{
		return this.backward;
	}

	public virtual void RemoveCar(bool remove)
	{
	}

	public virtual float GetDistance()
	{
		return 0f;
	}

	public virtual bool IsLocalPlayer()
	{
		return false;
	}

	public virtual void InitUI()
	{
	}

	public virtual string GetName()
	{
		return base.gameObject.name;
	}
}
