/*
 * Drives one AI traffic car. It registers with GameController on Awake; every 0.1 seconds
 * CheckOverTakeing raycasts ahead and picks an action, and Update carries that action out each
 * frame. When a slower traffic car is ahead, or a lane change was requested, it probes lane
 * trackIndex - 1 and then trackIndex + 1 with rays. It then either commits to a lane change (a
 * target z and a blinking indicator) or falls back to slowing, accelerating or cruising. The
 * removal methods set carRemoving, which freezes decisions in slowDown, and cars left behind the
 * last car are destroyed in Update.
 */
using System;
using UnityEngine;

public class TrafficCar : CarController, CarIE
{
	/// <summary>
	/// Lane change direction in world terms. For a forward car, left lowers trackIndex; for a
	/// backward car, left raises it, as Update's index step shows.
	/// </summary>
	public enum ChangeTrackType
	{
		none,
		left,
		right
	}

	public enum CarActionType
	{
		none,
		changeTrack,
		slowDown,
		acceleraion
	}

	public int trackIndex;

	public float acceleration;

	public float breakPower;

	public GameObject stopLight;

	public GameObject shadowFront;

	public GameObject shadowBack;

	public GameObject frontLight;

	public GameObject[] directionLightLeft;

	public GameObject[] directionLightRight;

	public Renderer[] carBodys;

	public float nightReflect;

	private TrafficCar.ChangeTrackType changingTrack;

	private TrafficCar.CarActionType carActionType;

	/// <summary>
	/// One-shot request from TryChangeTrack. CheckOverTakeing treats it like a slower car ahead and
	/// clears it at the end of every tick.
	/// </summary>
	private bool changeTrack;

	[NonSerialized]
	private float newPositionZ;

	private float newVelocity;

	/// <summary>
	/// Once set, CheckOverTakeing returns early, so the car stays in slowDown.
	/// </summary>
	private bool carRemoving;

	/// <summary>
	/// Set when a lane change finishes; Update then eases turnValue back to zero.
	/// </summary>
	private bool turnBackTo0;

	/// <summary>
	/// Age in seconds. Collisions destroy a car outright while either car is under 2 s old.
	/// </summary>
	private float timeLife;

	private float blackOutLength = 0.3f;

	private bool blackOut;

	private float blackOutTime;

	private bool show = true;

	private bool isBlink;

	private bool jumping;

	private float currentJumpSpeed;

	public void TryChangeTrack()
	{
		// Ignored during a change; otherwise it is picked up on the next CheckOverTakeing tick.
		if (this.carActionType != TrafficCar.CarActionType.changeTrack)
		{
			this.changeTrack = true;
		}
	}

	private void Awake()
	{
		// Randomizes top speed to 80–100% of the configured value and starts at that speed.
		// GameController.instance must exist before this runs.
		this.maxSpeed *= UnityEngine.Random.Range(0.8f, 1f);
		this.currentSpeed = this.maxSpeed;
		GameController.instance.spawnTrafficCars.Add(this);
	}

	private void Start()
	{
		// Shows the shadow that matches the driving direction, and turns on headlights only in the
		// night_city scene.
		this.shadowFront.SetActive(!this.backward);
		this.shadowBack.SetActive(this.backward);
		this.frontLight.SetActive(Global.sceneType == Global.SceneType.night_city);
		// Starts the decision poll at once, then repeats it every 0.1 s.
		base.InvokeRepeating("CheckOverTakeing", 0f, 0.1f);
	}

	public bool CarBlink()
	{
		return this.isBlink;
	}

	private void OnDestroy()
	{
		GameController.instance.CarDestroyed();
		GameController.instance.spawnTrafficCars.Remove(this);
	}

	private void Blink()
	{
		// Disables the collider, stops the emergency flashing and toggles every child object. It
		// reschedules itself every 0.2 s until the object is destroyed.
		this.carCollider.enabled = false;
		base.CancelInvoke("ToggleEmergencyLights");
		this.show = !this.show;
		for (int i = 0; i < base.transform.childCount; i++)
		{
			base.transform.GetChild(i).gameObject.SetActive(this.show);
		}
		base.Invoke("Blink", 0.2f);
	}

	public void SlowDown()
	{
		// Unlike RemoveCar, this sets no lights and no timed destroy. RemoveCar returns early once
		// carRemoving is set, so a later call adds neither.
		this.carRemoving = true;
		this.carActionType = TrafficCar.CarActionType.slowDown;
	}

	public void BlackOut()
	{
		// Starts the fade handled in Update and freezes decisions in slowDown.
		this.blackOut = true;
		this.carRemoving = true;
		this.carActionType = TrafficCar.CarActionType.slowDown;
	}

	public bool ChangeDirection()
	{
		return false;
	}

	public void Jump(float startSpeed)
	{
		// Update subtracts 10 per second from this upward speed and moves y by speed × deltaTime ×
		// Global.meter. For example, a start speed of 5 peaks after 0.5 s and lands, snapped to y
		// = 0, after about 1 s.
		this.jumping = true;
		this.currentJumpSpeed = startSpeed;
	}

	public void RemoveCar(bool playSound)
	{
		// The guard makes repeat calls no-ops, so sounds and timers are set up only once.
		if (!this.carRemoving)
		{
			this.carRemoving = true;
			this.carActionType = TrafficCar.CarActionType.slowDown;
			if (playSound)
			{
				SoundManager.instance.PlayCollisionSound();
				SoundManager.instance.PlayDoubleHornSound();
			}
			// Emergency lights flash every 0.2 s until Blink at 0.75 s cancels them; the object is
			// destroyed 2 s after the call.
			base.InvokeRepeating("ToggleEmergencyLights", 0f, 0.2f);
			base.Invoke("Blink", 0.75f);
			UnityEngine.Object.Destroy(base.gameObject, 2f);
		}
	}

	public void CheckOverTakeing()
	{
		// A lane change in progress, or a car being removed, is not re-decided.
		if (this.carActionType == TrafficCar.CarActionType.changeTrack || this.carRemoving)
		{
			return;
		}
		bool canChangeTrack = true;
		// Rays start from the collider center with y forced to 0.3.
		Vector3 position = this.carCollider.bounds.center;
		position.y = 0.3f;
		// Looks 20 m ahead along the driving direction: +x for forward cars, -x for backward ones.
		CarController carAhead = this.CheckTrack(position, (!this.backward) ? Vector3.right : Vector3.left, 20f);
		if (carAhead != null || this.changeTrack)
		{
			TrafficCar trafficCarAhead = null;
			if (carAhead != null)
			{
				trafficCarAhead = carAhead.GetComponent<TrafficCar>();
			}
			// Overtakes only when asked to, or when the car ahead is slower and not itself
			// changing lanes.
			if (this.changeTrack || (trafficCarAhead != null && trafficCarAhead.carActionType != TrafficCar.CarActionType.changeTrack && this.currentSpeed > carAhead.currentSpeed))
			{
				// Finds a car up to 15 m behind in this lane. If that car is already changing
				// toward a side, that side is skipped below.
				CarController otherCar = this.CheckTrack(position, (!this.backward) ? Vector3.left : Vector3.right, 15f);
				TrafficCar trafficCarBehind = null;
				if (otherCar != null)
				{
					trafficCarBehind = otherCar.GetComponent<TrafficCar>();
				}
				// The first choice is lane trackIndex - 1, which must exist and share this car's
				// direction.
				if (this.trackIndex > 0 && GameController.instance.tracks[this.trackIndex - 1].backward == this.backward && (trafficCarBehind == null || trafficCarBehind.carActionType != TrafficCar.CarActionType.changeTrack || trafficCarBehind.changingTrack != TrafficCar.ChangeTrackType.left))
				{
					// Lane trackIndex - 1 lies toward +z, so this 10 m ray along +z looks for a
					// car alongside on that side.
					otherCar = this.CheckTrack(position, Vector3.forward, 10f);
					if (otherCar != null)
					{
						// A car alongside blocks if its z distance is under the gap to that lane's
						// right edge plus its x size. For example, a gap of 1.5 and a size of 4
						// block any car within 5.5. A car there that is itself changing right also
						// blocks.
						float minDistance = Mathf.Abs(GameController.instance.tracks[this.trackIndex - 1].GetRight() - position.z) + otherCar.carCollider.bounds.size.x;
						if (Mathf.Abs(otherCar.transform.position.z - position.z) < minDistance)
						{
							canChangeTrack = false;
						}
						else
						{
							TrafficCar otherTrafficCar = otherCar.GetComponent<TrafficCar>();
							if (otherTrafficCar != null && otherTrafficCar.carActionType == TrafficCar.CarActionType.changeTrack && otherTrafficCar.changingTrack == TrafficCar.ChangeTrackType.right)
							{
								canChangeTrack = false;
							}
						}
					}
					if (canChangeTrack)
					{
						// Next, the target lane is swept 15 m back and 15 m ahead along its right
						// edge, its center and its left edge; any traffic car hit blocks.
						Vector3 checkPosition = new Vector3(position.x, position.y, GameController.instance.tracks[this.trackIndex - 1].GetRight());
						otherCar = this.CheckTrack(checkPosition, (!this.backward) ? Vector3.left : Vector3.right, 15f);
						if (otherCar != null)
						{
							canChangeTrack = false;
						}
						if (canChangeTrack)
						{
							otherCar = this.CheckTrack(checkPosition, (!this.backward) ? Vector3.right : Vector3.left, 15f);
							if (otherCar != null)
							{
								canChangeTrack = false;
							}
						}
					}
					if (canChangeTrack)
					{
						Vector3 checkPosition = new Vector3(position.x, position.y, GameController.instance.tracks[this.trackIndex - 1].GetCenter());
						otherCar = this.CheckTrack(checkPosition, (!this.backward) ? Vector3.left : Vector3.right, 15f);
						if (otherCar != null)
						{
							canChangeTrack = false;
						}
						if (canChangeTrack)
						{
							otherCar = this.CheckTrack(checkPosition, (!this.backward) ? Vector3.right : Vector3.left, 15f);
							if (otherCar != null)
							{
								canChangeTrack = false;
							}
						}
					}
					if (canChangeTrack)
					{
						Vector3 checkPosition = new Vector3(position.x, position.y, GameController.instance.tracks[this.trackIndex - 1].GetLeft());
						otherCar = this.CheckTrack(checkPosition, (!this.backward) ? Vector3.left : Vector3.right, 15f);
						if (otherCar != null)
						{
							canChangeTrack = false;
						}
						if (canChangeTrack)
						{
							otherCar = this.CheckTrack(checkPosition, (!this.backward) ? Vector3.right : Vector3.left, 15f);
							if (otherCar != null)
							{
								canChangeTrack = false;
							}
						}
					}
					// If the lane two over also runs the same way, only a car there that is
					// already changing right blocks.
					if (canChangeTrack && this.trackIndex > 1 && GameController.instance.tracks[this.trackIndex - 2].backward == GameController.instance.tracks[this.trackIndex].backward)
					{
						Vector3 checkPosition = new Vector3(position.x, position.y, GameController.instance.tracks[this.trackIndex - 2].GetCenter());
						otherCar = this.CheckTrack(checkPosition, (!this.backward) ? Vector3.left : Vector3.right, 15f);
						if (otherCar != null)
						{
							TrafficCar otherTrafficCar = otherCar.GetComponent<TrafficCar>();
							if (otherTrafficCar != null && otherTrafficCar.carActionType == TrafficCar.CarActionType.changeTrack && otherTrafficCar.changingTrack == TrafficCar.ChangeTrackType.right)
							{
								canChangeTrack = false;
							}
						}
						otherCar = this.CheckTrack(checkPosition, (!this.backward) ? Vector3.right : Vector3.left, 15f);
						if (otherCar != null)
						{
							TrafficCar otherTrafficCar = otherCar.GetComponent<TrafficCar>();
							if (otherTrafficCar != null && otherTrafficCar.carActionType == TrafficCar.CarActionType.changeTrack && otherTrafficCar.changingTrack == TrafficCar.ChangeTrackType.right)
							{
								canChangeTrack = false;
							}
						}
					}
				}
				else
				{
					canChangeTrack = false;
				}
				// If the first side is blocked, the same checks run mirrored on lane trackIndex +
				// 1: a ray along -z, the left edge first, and left-changing cars as blockers.
				if (!canChangeTrack)
				{
					canChangeTrack = true;
					if (this.trackIndex < GameController.instance.tracks.Length - 1 && GameController.instance.tracks[this.trackIndex + 1].backward == this.backward && (trafficCarBehind == null || trafficCarBehind.carActionType != TrafficCar.CarActionType.changeTrack || trafficCarBehind.changingTrack != TrafficCar.ChangeTrackType.right))
					{
						otherCar = this.CheckTrack(position, Vector3.back, 10f);
						if (otherCar != null)
						{
							float minDistance = Mathf.Abs(GameController.instance.tracks[this.trackIndex + 1].GetLeft() - position.z) + otherCar.carCollider.bounds.size.x;
							if (Mathf.Abs(otherCar.transform.position.z - position.z) < minDistance)
							{
								canChangeTrack = false;
							}
							else
							{
								TrafficCar otherTrafficCar = otherCar.GetComponent<TrafficCar>();
								if (otherTrafficCar != null && otherTrafficCar.carActionType == TrafficCar.CarActionType.changeTrack && otherTrafficCar.changingTrack == TrafficCar.ChangeTrackType.left)
								{
									canChangeTrack = false;
								}
							}
						}
						if (canChangeTrack)
						{
							Vector3 checkPosition = new Vector3(position.x, position.y, GameController.instance.tracks[this.trackIndex + 1].GetLeft());
							otherCar = this.CheckTrack(checkPosition, (!this.backward) ? Vector3.left : Vector3.right, 15f);
							if (otherCar != null)
							{
								canChangeTrack = false;
							}
							if (canChangeTrack)
							{
								otherCar = this.CheckTrack(checkPosition, (!this.backward) ? Vector3.right : Vector3.left, 15f);
								if (otherCar != null)
								{
									canChangeTrack = false;
								}
							}
						}
						if (canChangeTrack)
						{
							Vector3 checkPosition = new Vector3(position.x, position.y, GameController.instance.tracks[this.trackIndex + 1].GetCenter());
							otherCar = this.CheckTrack(checkPosition, (!this.backward) ? Vector3.left : Vector3.right, 15f);
							if (otherCar != null)
							{
								canChangeTrack = false;
							}
							if (canChangeTrack)
							{
								otherCar = this.CheckTrack(checkPosition, (!this.backward) ? Vector3.right : Vector3.left, 15f);
								if (otherCar != null)
								{
									canChangeTrack = false;
								}
							}
						}
						if (canChangeTrack)
						{
							Vector3 checkPosition = new Vector3(position.x, position.y, GameController.instance.tracks[this.trackIndex + 1].GetRight());
							otherCar = this.CheckTrack(checkPosition, (!this.backward) ? Vector3.left : Vector3.right, 15f);
							if (otherCar != null)
							{
								canChangeTrack = false;
							}
							if (canChangeTrack)
							{
								otherCar = this.CheckTrack(checkPosition, (!this.backward) ? Vector3.right : Vector3.left, 15f);
								if (otherCar != null)
								{
									canChangeTrack = false;
								}
							}
						}
						if (canChangeTrack && this.trackIndex < GameController.instance.tracks.Length - 2 && GameController.instance.tracks[this.trackIndex + 2].backward == GameController.instance.tracks[this.trackIndex].backward)
						{
							Vector3 checkPosition = new Vector3(position.x, position.y, GameController.instance.tracks[this.trackIndex + 2].GetCenter());
							otherCar = this.CheckTrack(checkPosition, (!this.backward) ? Vector3.left : Vector3.right, 15f);
							if (otherCar != null)
							{
								TrafficCar otherTrafficCar = otherCar.GetComponent<TrafficCar>();
								if (otherTrafficCar != null && otherTrafficCar.carActionType == TrafficCar.CarActionType.changeTrack && otherTrafficCar.changingTrack == TrafficCar.ChangeTrackType.left)
								{
									canChangeTrack = false;
								}
							}
							otherCar = this.CheckTrack(checkPosition, (!this.backward) ? Vector3.right : Vector3.left, 15f);
							if (otherCar != null)
							{
								TrafficCar otherTrafficCar = otherCar.GetComponent<TrafficCar>();
								if (otherTrafficCar != null && otherTrafficCar.carActionType == TrafficCar.CarActionType.changeTrack && otherTrafficCar.changingTrack == TrafficCar.ChangeTrackType.left)
								{
									canChangeTrack = false;
								}
							}
						}
					}
					else
					{
						canChangeTrack = false;
					}
					if (canChangeTrack)
					{
						// Moving to trackIndex + 1 counts as right for forward cars and left for
						// backward ones, matching Update's index step. The indicator blinks every
						// 0.25 s.
						this.carActionType = TrafficCar.CarActionType.changeTrack;
						if (!this.backward)
						{
							this.changingTrack = TrafficCar.ChangeTrackType.right;
						}
						else
						{
							this.changingTrack = TrafficCar.ChangeTrackType.left;
						}
						this.newPositionZ = GameController.instance.tracks[this.trackIndex + 1].GetCenter();
						base.InvokeRepeating("ToggleDirectionLight", 0f, 0.25f);
					}
				}
				else
				{
					// The first side is free, so the car commits to lane trackIndex - 1.
					this.carActionType = TrafficCar.CarActionType.changeTrack;
					if (!this.backward)
					{
						this.changingTrack = TrafficCar.ChangeTrackType.left;
					}
					else
					{
						this.changingTrack = TrafficCar.ChangeTrackType.right;
					}
					this.newPositionZ = GameController.instance.tracks[this.trackIndex - 1].GetCenter();
					base.InvokeRepeating("ToggleDirectionLight", 0f, 0.25f);
				}
			}
			else
			{
				canChangeTrack = false;
			}
		}
		else
		{
			canChangeTrack = false;
		}
		// With no lane change, the indicators are cleared and a speed action is chosen.
		if (!canChangeTrack)
		{
			base.CancelInvoke("ToggleDirectionLight");
			for (int i = 0; i < this.directionLightLeft.Length; i++)
			{
				this.directionLightLeft[i].SetActive(false);
			}
			for (int j = 0; j < this.directionLightRight.Length; j++)
			{
				this.directionLightRight[j].SetActive(false);
			}
			// Brakes behind a slower car. Cancelling before re-invoking restarts the 1 s
			// stop-light timer, so the light stays lit while the car keeps closing in.
			if (carAhead != null && this.currentSpeed > carAhead.currentSpeed)
			{
				this.carActionType = TrafficCar.CarActionType.slowDown;
				this.stopLight.SetActive(true);
				base.CancelInvoke("TurnOffStopLight");
				base.Invoke("TurnOffStopLight", 1f);
				base.CancelInvoke("ResetCanAccelerate");
				base.Invoke("ResetCanAccelerate", 1f);
			}
			else if (this.currentSpeed < this.maxSpeed)
			{
				this.carActionType = TrafficCar.CarActionType.acceleraion;
			}
			else
			{
				this.carActionType = TrafficCar.CarActionType.none;
			}
		}
		this.changeTrack = false;
	}

	private CarController CheckTrack(Vector3 position, Vector3 direction, float distance = 15f)
	{
		Ray ray = new Ray(position, direction);
		RaycastHit hit;
		// Hits only colliders on this object's own layer, within distance × Global.meter. A hit
		// object without a TrafficCar returns null, so it counts as free road.
		if (Physics.Raycast(ray, out hit, distance * Global.meter, 1 << base.gameObject.layer))
		{
			return hit.collider.gameObject.GetComponent<TrafficCar>();
		}
		return null;
	}

	private void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject.tag == base.gameObject.tag)
		{
			this.isBlink = true;
			// If either car is under 2 s old, this car is destroyed at once with no effects;
			// otherwise it goes through RemoveCar without sound.
			if (this.timeLife < 2f || collision.gameObject.GetComponent<TrafficCar>().timeLife < 2f)
			{
				UnityEngine.Object.Destroy(base.gameObject);
			}
			else
			{
				this.RemoveCar(false);
			}
		}
	}

	private void Update()
	{
		this.timeLife += Time.deltaTime;
		if (this.blackOut)
		{
			// Fades the body colour from white to 0.5 grey over blackOutLength; for example, at
			// 0.15 s of 0.3 s brightness is 1 - 0.5 × 0.5 = 0.75. After that it is set to 0.5 and
			// the fade stops.
			this.blackOutTime += Time.deltaTime;
			if (this.blackOutTime >= this.blackOutLength)
			{
				this.blackOut = false;
				for (int i = 0; i < this.carBodys.Length; i++)
				{
					this.carBodys[i].material.color = new Color(0.5f, 0.5f, 0.5f);
				}
			}
			else
			{
				float brightness = 1f - this.blackOutTime / this.blackOutLength * 0.5f;
				for (int j = 0; j < this.carBodys.Length; j++)
				{
					this.carBodys[j].material.color = new Color(brightness, brightness, brightness);
				}
			}
		}
		if (this.jumping)
		{
			this.currentJumpSpeed -= Time.deltaTime * 10f;
			float newY = base.transform.position.y + this.currentJumpSpeed * Time.deltaTime * Global.meter;
			if (newY <= 0f)
			{
				this.jumping = false;
				base.transform.position = new Vector3(base.transform.position.x, 0f, base.transform.position.z);
			}
			else
			{
				base.transform.position = new Vector3(base.transform.position.x, newY, base.transform.position.z);
			}
		}
		if (GameController.instance.playerObj != null)
		{
			// The removal line sits 60 behind the last car when that car is the local player,
			// otherwise its collider's extents.x behind it. Any exception falls back to 60 behind
			// the player object.
			float removeX = 0f;
			try
			{
				CarIE lastCar = GameController.instance.GetLastCar();
				removeX = lastCar.GetGameObject().transform.position.x;
				if (lastCar.IsLocalPlayer())
				{
					removeX -= 60f;
				}
				else
				{
					removeX -= lastCar.GetCollider().extents.x;
				}
			}
			catch
			{
				removeX = GameController.instance.playerObj.transform.position.x - 60f;
			}
			// Cars whose x falls below that line are destroyed, and OnDestroy then does the
			// unregistering.
			if (base.gameObject.transform.position.x < removeX)
			{
				UnityEngine.Object.Destroy(base.gameObject);
			}
		}
		if (this.carActionType == TrafficCar.CarActionType.changeTrack)
		{
			if (!this.backward)
			{
				// For forward cars, a left change raises z and a right change lowers it. Within
				// 0.133 of the target z the change ends: trackIndex steps, z snaps to the target
				// and turnValue starts easing back.
				if ((this.changingTrack == TrafficCar.ChangeTrackType.left && base.transform.position.z + 0.133f > this.newPositionZ) || (this.changingTrack == TrafficCar.ChangeTrackType.right && base.transform.position.z - 0.133f < this.newPositionZ))
				{
					this.trackIndex += ((this.changingTrack != TrafficCar.ChangeTrackType.left) ? 1 : -1);
					this.carActionType = TrafficCar.CarActionType.none;
					base.transform.position = new Vector3(base.transform.position.x, base.transform.position.y, this.newPositionZ);
					this.turnBackTo0 = true;
				}
				else
				{
					// Until then, turnValue ramps at 1 per second toward +1 for right or -1 for
					// left.
					this.turnValue += Time.deltaTime * ((this.changingTrack != TrafficCar.ChangeTrackType.left) ? 1 : -1);
					if (this.turnValue > 1f)
					{
						this.turnValue = 1f;
					}
					else if (this.turnValue < -1f)
					{
						this.turnValue = -1f;
					}
				}
			}
			else if ((this.changingTrack == TrafficCar.ChangeTrackType.left && base.transform.position.z + 0.133f < this.newPositionZ) || (this.changingTrack == TrafficCar.ChangeTrackType.right && base.transform.position.z - 0.133f > this.newPositionZ))
			{
				// Backward cars mirror the test: a left change lowers z and raises trackIndex.
				this.trackIndex += ((this.changingTrack != TrafficCar.ChangeTrackType.left) ? -1 : 1);
				this.carActionType = TrafficCar.CarActionType.none;
				base.transform.position = new Vector3(base.transform.position.x, base.transform.position.y, this.newPositionZ);
				this.turnBackTo0 = true;
			}
			else
			{
				this.turnValue += Time.deltaTime * ((this.changingTrack != TrafficCar.ChangeTrackType.left) ? 1 : -1);
				if (this.turnValue > 1f)
				{
					this.turnValue = 1f;
				}
				else if (this.turnValue < -1f)
				{
					this.turnValue = -1f;
				}
			}
		}
		else if (this.carActionType == TrafficCar.CarActionType.slowDown)
		{
			// Brakes at breakPower per second, floored at 0; the action holds until a later tick
			// picks another.
			this.currentSpeed -= this.breakPower * Time.deltaTime;
			if (this.currentSpeed < 0f)
			{
				this.currentSpeed = 0f;
			}
		}
		else if (this.carActionType == TrafficCar.CarActionType.acceleraion)
		{
			// There is no cap here. The next tick switches to none once maxSpeed is reached, so
			// speed can pass it by up to about acceleration × 0.1.
			this.currentSpeed += this.acceleration * Time.deltaTime;
		}
		if (this.turnBackTo0)
		{
			if (this.turnValue > 0f)
			{
				// Eases back at 4 per second, so returning from 1 takes 0.25 s.
				this.turnValue -= Time.deltaTime * 4f;
				if (this.turnValue <= 0f)
				{
					this.turnValue = 0f;
					this.turnBackTo0 = false;
				}
			}
			else if (this.turnValue < 0f)
			{
				this.turnValue += Time.deltaTime * 4f;
				if (this.turnValue >= 0f)
				{
					this.turnValue = 0f;
					this.turnBackTo0 = false;
				}
			}
		}
	}

	public void StopCar()
	{
		// A zero maxSpeed stops later ticks from choosing acceleration; the current speed is left
		// as it is.
		this.maxSpeed = 0f;
	}

	private void ToggleDirectionLight()
	{
		// Indicators freeze while GameInterface is counting, and only the side being changed to
		// flips.
		if (GameInterface.instance.counting)
		{
			return;
		}
		if (this.changingTrack == TrafficCar.ChangeTrackType.left)
		{
			for (int i = 0; i < this.directionLightLeft.Length; i++)
			{
				this.directionLightLeft[i].SetActive(!this.directionLightLeft[i].activeSelf);
			}
		}
		else if (this.changingTrack == TrafficCar.ChangeTrackType.right)
		{
			for (int j = 0; j < this.directionLightRight.Length; j++)
			{
				this.directionLightRight[j].SetActive(!this.directionLightRight[j].activeSelf);
			}
		}
	}

	private void ToggleEmergencyLights()
	{
		for (int i = 0; i < this.directionLightLeft.Length; i++)
		{
			this.directionLightLeft[i].SetActive(!this.directionLightLeft[i].activeSelf);
		}
		for (int j = 0; j < this.directionLightRight.Length; j++)
		{
			this.directionLightRight[j].SetActive(!this.directionLightRight[j].activeSelf);
		}
	}

	private void ResetCanAccelerate()
	{
	}

	private void TurnOffStopLight()
	{
		this.stopLight.SetActive(false);
	}

	public void SetNightReflect()
	{
		for (int i = 0; i < this.carBodys.Length; i++)
		{
			// Writes _ReflectMult on each body renderer's material.
			this.carBodys[i].material.SetFloat("_ReflectMult", this.nightReflect);
		}
	}

	public float GetCurrentSpeed()
	{
		return this.currentSpeed;
	}

	public GameObject GetGameObject()
	{
		return base.gameObject;
	}

	public BoxCollider GetCollider()
	{
		return (BoxCollider)this.carCollider;
	}

	public bool GetBackward()
	{
		return this.backward;
	}

	/// <summary>
	/// Fixed CarIE answers for traffic: zero distance, never local, never eliminated.
	/// </summary>
	public float GetDistance()
	{
		return 0f;
	}

	public bool IsLocalPlayer()
	{
		return false;
	}

	public void InitUI()
	{
	}

	public void Eliminated()
	{
	}

	public bool isEliminated()
	{
		return false;
	}

	public string GetName()
	{
		return base.gameObject.name;
	}
}
