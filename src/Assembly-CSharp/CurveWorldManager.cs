/*
 * Keeps the world's curvature changing during a run through a CurvedWorld controller. StartCurving
 * loads tuning for ID 0, or an ID chosen by the VIP turns level, and starts a loop. The loop waits
 * a random initial delay, picks a horizontal and a vertical bend by weighted chance, eases the
 * bend toward that target while the player moves, then waits a random pause before the next pick.
 * The bend target is kept in one shared vector. CarCamera sets the pivot through the static
 * Instance, and ResetBend flattens the world.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VacuumShaders.CurvedWorld;

public class CurveWorldManager : MonoBehaviour
{
	private void Awake()
	{
		this._CurvedWorldController = base.GetComponent<CurvedWorld_Controller>();
		// The first instance becomes Instance and survives scene loads; any later instance stays
		// alive but is never returned by Instance.
		if (CurveWorldManager._Instance == null)
		{
			CurveWorldManager._Instance = this;
			UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		}
	}

	private void Start()
	{
		// Bending stays off until SetPivotPoint or StartCurving enables it again.
		this._CurvedWorldController.enabled = false;
	}

	private void SetValues(int ID)
	{
		this.left_chance = InGameTSVManager.instance.WorldLeftChance(ID);
		this.right_chance = InGameTSVManager.instance.WorldRightChance(ID);
		this.straight_chance = InGameTSVManager.instance.WorldStraightChance(ID);
		this.up_chance = InGameTSVManager.instance.WorldUpChance(ID);
		this.down_chance = InGameTSVManager.instance.WorldDownChance(ID);
		this.flat_chance = InGameTSVManager.instance.WorldFlatChance(ID);
		// Index 0 of each range call is the minimum and 1 the maximum.
		this.init_time_min = InGameTSVManager.instance.WorldInitTimeRange(ID, 0);
		this.init_time_max = InGameTSVManager.instance.WorldInitTimeRange(ID, 1);
		this.min_up_angle = InGameTSVManager.instance.WorldUpAngleRange(ID, 0);
		this.max_up_angle = InGameTSVManager.instance.WorldUpAngleRange(ID, 1);
		this.min_down_angle = InGameTSVManager.instance.WorldDownAngleRange(ID, 0);
		this.max_down_angle = InGameTSVManager.instance.WorldDownAngleRange(ID, 1);
		this.min_right_angle = InGameTSVManager.instance.WorldRightAngleRange(ID, 0);
		this.max_right_angle = InGameTSVManager.instance.WorldRightAngleRange(ID, 1);
		this.min_left_angle = InGameTSVManager.instance.WorldLeftAngleRange(ID, 0);
		this.max_left_angle = InGameTSVManager.instance.WorldLeftAngleRange(ID, 1);
		this.min_time_next = InGameTSVManager.instance.WorldNextTimeRange(ID, 0);
		this.max_time_next = InGameTSVManager.instance.WorldNextTimeRange(ID, 1);
		this._CurveSpeedFactor = InGameTSVManager.instance.BendMod(ID);
	}

	public void StartCurving()
	{
		if (this._CurvedWorldController == null)
		{
			return;
		}
		if (!Global.isVipMode)
		{
			this.SetValues(0);
		}
		else
		{
			this.SetValues(InGameTSVManager.instance.GetIDCurvedVipMode(VipModeWindows.turnnsAmountLvl));
		}
		this._CurvedWorldController.enabled = true;
		// Stopping first keeps a restart from running two Curving loops on the same bend.
		base.StopAllCoroutines();
		base.StartCoroutine(this.Curving());
	}

	public void SetPivotPoint(Transform trans)
	{
		if (this._CurvedWorldController == null)
		{
			return;
		}
		this._CurvedWorldController.enabled = true;
		this._CurvedWorldController.pivotPoint = trans;
	}

	public void ResetBend()
	{
		if (this._CurvedWorldController == null)
		{
			return;
		}
		this._CurvedWorldController.SetBend(Vector3.zero);
	}

	private IEnumerator Curving()
	{
		yield return new WaitForSeconds(UnityEngine.Random.Range(this.init_time_min, this.init_time_max));
		for (;;)
		{
			// Order matters: SetBend reads index 0 as right, 1 as straight and 2 as left (for
			// UpDown: up, flat, down).
			this.RandomBendDirection(CurveWorldManager.BendType.RightLeft, new float[]
			{
				this.right_chance,
				this.straight_chance,
				this.left_chance
			});
			this.RandomBendDirection(CurveWorldManager.BendType.UpDown, new float[]
			{
				this.up_chance,
				this.flat_chance,
				this.down_chance
			});
			// The next pause starts only after the eased bend finishes or times out.
			yield return base.StartCoroutine(this.Bending());
			yield return new WaitForSeconds(UnityEngine.Random.Range(this.min_time_next, this.max_time_next));
		}
	}

	private void RandomBendDirection(CurveWorldManager.BendType type, params float[] values)
	{
		// Weighted pick: weights 2, 1, 1 total 4, so Random.value 0.6 becomes 2.4; the running
		// sums are 2, then 3, and 2.4 < 3 picks index 1. If all weights are zero, nothing is
		// picked and that axis keeps its old target.
		float pick = UnityEngine.Random.value;
		float total = 0f;
		float cumulative = 0f;
		foreach (float value in values)
		{
			total += value;
		}
		pick *= total;
		for (int j = 0; j < values.Length; j++)
		{
			cumulative += values[j];
			if (pick < cumulative)
			{
				this.SetBend(type, j);
				break;
			}
		}
	}

	/// <summary>
	/// Only one axis of the target changes per call: x for RightLeft, y for UpDown. Straight or
	/// flat sets that axis to 0.
	/// </summary>
	private void SetBend(CurveWorldManager.BendType type, int bendDirection)
	{
		float angle = 0f;
		if (type == CurveWorldManager.BendType.RightLeft)
		{
			if (bendDirection == 0)
			{
				angle = UnityEngine.Random.Range(this.min_right_angle, this.max_right_angle);
			}
			else if (bendDirection == 1)
			{
				angle = 0f;
			}
			else if (bendDirection == 2)
			{
				angle = UnityEngine.Random.Range(this.min_left_angle, this.max_left_angle);
			}
			this._BendingVector.x = angle;
		}
		else if (type == CurveWorldManager.BendType.UpDown)
		{
			if (bendDirection == 0)
			{
				angle = UnityEngine.Random.Range(this.min_up_angle, this.max_up_angle);
			}
			else if (bendDirection == 1)
			{
				angle = 0f;
			}
			else if (bendDirection == 2)
			{
				angle = UnityEngine.Random.Range(this.min_down_angle, this.max_down_angle);
			}
			this._BendingVector.y = angle;
		}
	}

	private IEnumerator Bending()
	{
		// The start and target are captured once; the loop's stop test still reads the live bend
		// and target.
		Vector3 from = this._CurvedWorldController.GetBend();
		Vector3 target = this._BendingVector;
		float distance = Vector3.Distance(from, target);
		float timeOut = 20f;
		float timer = 0f;
		// Time is measured in speed-weighted seconds: a distance of 4 with factor 0.5 needs 2,
		// which takes 4 real seconds at SpeedRatio 0.5. Vector3.Lerp clamps past 1, so the bend
		// lands exactly on the target and the loop ends. A zero distance skips the loop.
		float timeNeeded = distance * this._CurveSpeedFactor;
		// The 20-second timeout counts only frames that advance the bend, and it ends bending even
		// short of the target.
		while (Vector3.Distance(this._CurvedWorldController.GetBend(), this._BendingVector) > Mathf.Epsilon && timeOut > 0f)
		{
			yield return null;
			if (GameController.instance.gameReady)
			{
				if (!GameController.instance.isPaused)
				{
					if (!GameController.instance.gameOver)
					{
						// Frames when the game isn't ready, is paused, is over or the player isn't
						// moving leave both the bend and the timeout untouched.
						if (!GameController.instance.playerObj.isMoving)
						{
							continue;
						}
						Vector3 currentBend = Vector3.Lerp(from, target, timer / timeNeeded);
						this._CurvedWorldController.SetBend(currentBend);
						// Progress scales with SpeedRatio, so bends change faster at higher speed
						// and stop while at rest.
						timer += Time.deltaTime * GameController.instance.playerObj.SpeedRatio;
						timeOut -= Time.deltaTime;
					}
				}
			}
		}
		yield break;
	}

	public Vector3 CurrentBend
	{
		get
		{
			return this._CurvedWorldController.GetBend();
		}
	}

	public static CurveWorldManager Instance
	{
		get
		{
			return CurveWorldManager._Instance;
		}
	}

	private static CurveWorldManager _Instance = null;

	private CurvedWorld_Controller _CurvedWorldController;

	/// <summary>
	/// Target bend: x holds the left/right angle and y the up/down angle.
	/// </summary>
	private Vector3 _BendingVector = Vector3.zero;

	private float left_chance;

	private float right_chance;

	private float straight_chance;

	private float up_chance;

	private float down_chance;

	private float flat_chance;

	private float higher_flat_chance;

	private float module_change_chance;

	private float init_time_min;

	private float init_time_max;

	private float min_up_angle;

	private float max_up_angle;

	private float min_down_angle;

	private float max_down_angle;

	private float min_right_angle;

	private float max_right_angle;

	private float min_left_angle;

	private float max_left_angle;

	private float min_time_next;

	private float max_time_next;

	private float _CurveSpeedFactor;

	private enum BendType
	{
		RightLeft,
		UpDown
	}
}
