/*
 * Runs the in-race HUD. Each frame it turns the throttle and brake buttons into flags on the
 * player car. It copies timer, score, money and bonus stats from GameController into text meshes,
 * and slides bonus badges in and out with iTween. Badges for over-100, opposite and one-wheel
 * driving go through a queue that holds at most two after each ShowEnqueue, and the showed flags
 * track which ones are on screen. The control layout is rebuilt from the saved acceleration and
 * steering prefs by resizing button colliders against the touch area. Pausing, resuming and
 * closing the tutorial popup share a half-second countdown that hides controls, re-enables them at
 * the end and then calls a stored callback.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using VacuumShaders.CurvedWorld;


public class GameInterface : MonoBehaviour
{
	/// <summary>
	/// Set true for the length of a countdown. While it is set, Back will not open the pause
	/// window.
	/// </summary>
	[System.NonSerialized]
	public bool counting = false;
	/// <summary>
	/// Assigned in Awake, so whichever GameInterface wakes last is the one the rest of the game
	/// reaches.
	/// </summary>
	public static GameInterface instance;
	/// <summary>
	/// Only the first three values go through the badge queue. Combo is handled by SetComboCount
	/// and moves by relative offsets.
	/// </summary>
	private enum BonusType
	{
		over100,
		opposite,
		oneWheel,
		combo
	}
	private enum MoveType
	{
		left,
		right,
		up,
		down
	}
	[SerializeField] private SpritesTimer redGreenChanger;
	/// <summary>
	/// Index into countingObjects of the countdown object currently shown.
	/// </summary>
	private int currentCountIndex;
	/// <summary>
	/// The acceleration and steering prefs captured when pausing with a tutorial present. Pause
	/// compares them on resume to decide whether to restart the tutorial.
	/// </summary>
	private int currentAccelerationMode;
	private int currentSteeringMode;
	/// <summary>
	/// Callback stored by StartCounting. ToggleCounting runs it once, after the last countdown
	/// object.
	/// </summary>
	private System.Action _OnStopCounting;
	/// <summary>
	/// The three queued badge types in a fixed order, filled in Awake. Its length, 3, is the count
	/// at which ShowEnqueue pushes the oldest badge out.
	/// </summary>
	private GameInterface.BonusType[] allStats = new GameInterface.BonusType[3];
	/// <summary>
	/// Badges currently on screen, oldest at the head. ShowEnqueue and HideBonus keep it at two or
	/// fewer.
	/// </summary>
	private Queue<GameInterface.BonusType> visibleStats = new Queue<GameInterface.BonusType>();
	/// <summary>
	/// Optional handler that Update calls when Escape is pressed.
	/// </summary>
	public System.Action backAction;
	public MissionControllerGUI missionControllerGUI;
	public DailyQuestSummaryController dailyQuestSummaryController;
	public GameObject leftArrow;
	public GameObject rightArrow;
	public GameObject swipe;
	public GameObject pauseWindow;
	public GameObject pauseButton;
	public GameObject statistics;
	public GameObject optionWindow;
	public GameObject resultWindow;
	public GameObject resultBonusWindow;
	public GameObject pointsObject;
	public GameObject moneyObject;
	public GameObject playerListObj;
	public GameObject over100Object;
	public GameObject oppositeObject;
	public GameObject oneWheelObject;
	public GameObject distanceObject;
	public GameObject pointsFloatingText;
	public GameObject cashFloatingText;
	public GameObject timeFloatingText;
	public GameObject combo;
	/// <summary>
	/// Slots used here: 0 over-100 time, 1 score, 2 one-wheel distance, 4 opposite time, 5 money, 6
	/// lives.
	/// </summary>
	public TextMesh[] statTexts = new TextMesh[6];
	public GameObject brokenGlass;
	public GameObject buttonPauseRestart;
	public GameObject buttonPauseMenu;
	public GameObject loadingWindow;
	public GameObject over100Popup;
	public GameObject useBrakeHint;
	public GameObject blend;
	public GameObject languagePopup;
	public GameObject[] countingObjects;
	public GameObject heartBits;
	public GameObject heartBreaks;
	public GameBoolButton throttleButton;
	public GameBoolButton brakeButton;
	public GameBoolButton hornButton;
	public GameBoolButton bigBrakeButton;
	public TextMesh timeText;
	public TextMesh comboText;
	public TextMesh countText;
	public TextMesh restartText;
	public Color timeTextColorDefault;
	public Renderer comboFlash;
	public TutorialController tutorialController;
	public ReviveWindow reviveWindow;
	public ShowResultsOrVideo _ShowResultsOrVideo;
	public TextMesh DebugText;
	public EliminationList playerList;
	public float CarRotationValue = 5f;
	/// <summary>
	/// Badge slot bounds. Start derives them from oppositeObject's starting position: the right
	/// slot is 242 units further right and the lower row is 83 units down.
	/// </summary>
	private float minX;
	private float maxX;
	private float minY;
	private float maxY;
	/// <summary>
	/// Taken from over100Object in Start. Every queued badge is reset here before it slides in.
	/// </summary>
	private Vector3 startPosition;
	/// <summary>
	/// On-screen flags: 0 over-100, 1 opposite, 2 one-wheel, 3 combo.
	/// </summary>
	private bool[] showed = new bool[4];
	public NearMissObjectives nearMissObjectives;
	/// <summary>
	/// Collider centres and sizes recorded in Start. EnablingInterface uses them to put colliders
	/// back after a layout that resized them.
	/// </summary>
	private Vector3 colliderThrottlePos;
	private Vector3 colliderThrottleSize;
	private Vector3 colliderBrakePos;
	private Vector3 colliderBrakeSize;
	private Vector3 colliderBigBrakeSize;
	/// <summary>
	/// True after EnablingInterface finishes and false after DisableInterface.
	/// </summary>
	public bool isInterfaceReady;
	public WhiteScreen whiteScreen;
	public GameObject paneControllsSelect;
	public SpriteRenderer nitroBar;

	private void Awake()
	{
		GameInterface.instance = this;
		for (int i = 0; i < this.showed.Length; i++) 
		{
			this.showed[i] = false;
		}
		// Order here only sets which badge HideBonus checks first. There is no combo entry.
		this.allStats[0] = GameInterface.BonusType.over100;
		this.allStats[1] = GameInterface.BonusType.opposite;
		this.allStats[2] = GameInterface.BonusType.oneWheel;
	}

	private void Start()
	{
		// These reads must come before EnableInterface, which overwrites collider sizes and
		// centres. Otherwise the saved defaults would be the already-modified values.
		colliderThrottlePos = throttleButton.GetComponent<BoxCollider>().center;
		colliderThrottleSize = throttleButton.GetComponent<BoxCollider>().size;
		colliderBrakePos = brakeButton.GetComponent<BoxCollider>().center;
		colliderBrakeSize = brakeButton.GetComponent<BoxCollider>().size;
		colliderBigBrakeSize = bigBrakeButton.GetComponent<BoxCollider>().size;
		this.startPosition = this.over100Object.transform.position;
		timeText.gameObject.SetActive(false);
		timeTextColorDefault = timeText.color;
		// The restart text is greyed in daily races, where Restart returns without doing anything.
		if (Global.playModeType == Global.PlayModeType.daily_race)
			restartText.color = new Color32(163, 154, 139, 255);
		isInterfaceReady = false;
		this.EnableInterface();
		// Example: with oppositeObject at (100, 50), minX is 100, maxX is 342, maxY is 50 and minY
		// is -33.
		minX = oppositeObject.transform.position.x;
		maxX = minX + 242f;
		maxY = oppositeObject.transform.position.y;
		minY = maxY - 83f;
		ReviveWindow.CanRevive = true;
		// Clamps a negative game time to 0 and truncates it to one decimal, so 12.38 shows as
		// "12.3 s".
		timeText.text = ChangeFloat(Mathf.Max(0, GameController.instance.gameTime), 1f) + " s";

	}

	private void Update()
	{
		// Independent of LateUpdate's Escape handling, which calls Back. Both can run on the same
		// key press.
		if (Input.GetKeyDown(KeyCode.Escape) && this.backAction != null)
		{
			this.backAction();
		}
		// Turns the timer red under five seconds. The colour checks stop the colour being
		// reassigned on every frame.
		if (GameController.instance.gameTime < 5f && timeText.color != Color.red) 
		{
			timeText.color = Color.red;
		}
		else if (GameController.instance.gameTime >= 5f && timeText.color != timeTextColorDefault)
		{
			timeText.color = timeTextColorDefault;
		}
	}

	public void StartTutorial()
	{
		// The tutorial object is switched on before StartTutorial is called on it.
		if (tutorialController != null) 
		{
			tutorialController.gameObject.SetActive (true);
			tutorialController.StartTutorial();
		}
	}

	/// <summary>
	/// Shows only once per install, because the "tutorialPopup" pref is set to 1 after the first
	/// display. It also never shows while a tutorial runs. It freezes time and marks the game
	/// paused; CloseTutorialPopup resumes through the countdown.
	/// </summary>
	public void ShowOver100Popup()
	{
		if (PlayerPrefs.GetInt ("tutorialPopup", 0) == 0 && !TutorialController.tutorialOn) 
		{
			over100Popup.SetActive(true);
			Time.timeScale = 0;
			EngineSoundController.instance.StopEngine();
			GameController.instance.isPaused = true;
			GameController.instance.playerObj.PlayAnimation (false);
			OilWellAnimatorController.PlayAnimations (false);
			PlayerPrefs.SetInt ("tutorialPopup", 1);
		}
	}

	/// <summary>
	/// The new badge always slides into the right slot from startPosition. Example: the queue is
	/// empty, then A shows and stays in the top row. B arrives, so A at the head drops to minY. C
	/// arrives, the count reaches 3, A slides out left, and B, now at the head, drops to minY.
	/// </summary>
	private void ShowEnqueue(GameInterface.BonusType stat)
	{
		this.visibleStats.Enqueue(stat);
		this.ResetBonusPosition(stat);
		this.MoveBonus(stat, GameInterface.MoveType.right);
		if (this.visibleStats.Count >= this.allStats.Length) 
		{
			// Passes false, so the pushed-out badge keeps its showed flag even though it left the
			// screen.
			this.HideDequeue(false);
			this.MoveBonus(this.visibleStats.Peek(), GameInterface.MoveType.down);
		}
		else if (this.visibleStats.Count == 2)
		{
			this.MoveBonus(this.visibleStats.Peek(), GameInterface.MoveType.down);
		}
	}

	/// <summary>
	/// Only slides the dequeued badge to minX. The showed flag is cleared only when setHidden is
	/// true. Throws if the queue is empty.
	/// </summary>
	private void HideDequeue(bool setHidden = false)
	{
		GameInterface.BonusType stat = this.visibleStats.Dequeue();
		this.MoveBonus(stat, GameInterface.MoveType.left);
		if (setHidden)
		{
			SetHidden(stat);
		}
	}

	/// <summary>
	/// Any type other than opposite and over-100 reads slot 2, combo included.
	/// </summary>
	private bool StatShowed(GameInterface.BonusType stat)
	{
		if (stat == GameInterface.BonusType.opposite)
		{
			return this.showed[1];
		}
		else if (stat == GameInterface.BonusType.over100)
		{
			return this.showed[0];
		}
		return this.showed[2];
	}

	/// <summary>
	/// Combo is ignored here, so showed[3] is changed only by SetComboCount.
	/// </summary>
	private void SetHidden(GameInterface.BonusType stat, bool hidden = true)
	{
		if (stat == GameInterface.BonusType.opposite)
		{
			this.showed[1] = !hidden;
		}
		else if (stat == GameInterface.BonusType.over100)
		{
			this.showed[0] = !hidden;
		}
		else if (stat == GameInterface.BonusType.oneWheel)
		{
			this.showed[2] = !hidden;
		}
	}

	/// <summary>
	/// Nothing happens for a badge that is not queued.
	/// </summary>
	private void HideBonus(GameInterface.BonusType stat)
	{
		if (!this.visibleStats.Contains(stat))
		{
			return;
		}
		GameInterface.BonusType peek = this.visibleStats.Peek();
		// With two visible and the target not at the head, the target is the newer top badge.
		// Rotating the queue puts it at the head so HideDequeue removes it, leaving the older
		// badge alone.
		if (this.visibleStats.Count == 2 && peek != stat)
		{
			this.visibleStats.Enqueue(this.visibleStats.Dequeue());
			this.HideDequeue(false);
			bool hidOther = false;
			for (int i = 0; i < this.allStats.Length; i++)
			{
				GameInterface.BonusType bonusType = this.allStats[i];
				// This checks the third type, which is not in the queue. If its flag is still set
				// from being pushed out, it is cleared so LateUpdate re-queues it next frame if
				// its condition still holds, and the remaining badge stays down.
				if (bonusType != peek && bonusType != stat && this.StatShowed(bonusType))
				{
					hidOther = true;
					this.SetHidden(bonusType, true);
				}
			}
			if (!hidOther)
			{
				// No third badge is waiting, so the remaining badge moves back up to the top row.
				this.MoveBonus(peek, GameInterface.MoveType.up);
			}
		}
		else
		{
			// Target is the head or the only entry, so a plain dequeue removes it.
			this.HideDequeue(false);
		}
	}

	public void Back()
	{
		// Checks run in order: a menu tutorial blocks Back completely, then an open over-100 popup
		// is closed, and only otherwise can the game pause.
		if (Global.menuTutorialRunning) {
			return;
		}
		if (over100Popup.activeSelf) 
		{
			CloseTutorialPopup();
			return;
		}
		if (!GameController.instance.gameOver && !counting)
		{
			if (!resultWindow.activeSelf && !resultBonusWindow.activeSelf && !loadingWindow.activeSelf) 
			{
				Pause ();
			}
		}
	}

	private void LateUpdate()
	{
		if (Input.GetKeyDown (KeyCode.Escape)) {
			Back ();
		}
			

		// Throttle counts only when no brake is held, so braking always takes priority over
		// throttle.
		if (throttleButton.isPressed && (!brakeButton.isPressed && !bigBrakeButton.isPressed))
		{
			AnalyticsManager.tut_acc();
			GameController.instance.playerObj.isThrottleOn = true;
		}
		else
		{
			GameController.instance.playerObj.isThrottleOn = false;
		}
			

		if (brakeButton.isPressed || bigBrakeButton.isPressed)
		{
			AnalyticsManager.tut_slow_down();
			GameController.instance.playerObj.isBrakesOn = true;
		}
		else
		{
			GameController.instance.playerObj.isBrakesOn = false;
		}
		// Badges appear once a timer passes 0.2 s and disappear only when it drops to 0 or below.
		// A timer moving between 0 and 0.2 therefore leaves the badge as it was.
		if (!Global.isStoryMode)
		{
			BonusType type = GameInterface.BonusType.over100;
			if (GameController.instance.over100TimeCurr > 0.2f)
			{
				if (!this.showed[0])
				{
					this.ShowEnqueue(type);
					this.showed[0] = true;
				}
			}
			else if (GameController.instance.over100TimeCurr <= 0f && this.showed[0])
			{
				this.HideBonus(type);
				this.showed[0] = false;
			}
			
			type = GameInterface.BonusType.opposite;
			if (GameController.instance.oppositeDirectionTimeCurr > 0.2f)
			{
				if (!this.showed[1])
				{
					this.ShowEnqueue(type);
					this.showed[1] = true;
				}
			}
			else if (GameController.instance.oppositeDirectionTimeCurr <= 0f && this.showed[1])
			{
				this.HideBonus(type);
				this.showed[1] = false;
			}
			
			type = GameInterface.BonusType.oneWheel;
			// One-wheel has no threshold band: the badge follows the flag directly.
			if (OneWheelDrivingButton.IsOnOneWheel)
			{
				if (!this.showed[2])
				{
					this.ShowEnqueue(type);
					this.showed[2] = true;
				}
			}
			else if (this.showed[2])
			{
				this.HideBonus(type);
				this.showed[2] = false;
			}
		}
		if (!Global.isStoryMode)
		{
			// Text is updated only while the value is positive, so the last value stays on screen
			// after the timer resets.
			if(GameController.instance.over100TimeCurr > 0)
				this.statTexts[0].text = GameInterface.ChangeFloat(GameController.instance.over100TimeCurr, 2f).ToString();
			this.statTexts[1].text = ((int)GameController.instance.score).ToString();
			if(OneWheelDrivingButton.s_DistanceTravelledOnce > 0)
				this.statTexts[2].text = ((int)OneWheelDrivingButton.s_DistanceTravelledOnce).ToString();
			if(GameController.instance.oppositeDirectionTimeCurr > 0)
				this.statTexts[4].text = GameInterface.ChangeFloat(GameController.instance.oppositeDirectionTimeCurr, 2f).ToString();
		}
		
		
		// Example: 7 overtakes times a daily reward of 10 gives 70. Either double-money pref makes
		// it 140, and the night city doubles again to 280.
		int moneyCount = GameController.instance.playerObj.overTaked * Global.dailyReward;
		
		
		// Both prefs together still double only once.
		if (PlayerPrefs.GetInt("doubleMoney", 0) == 1 || PlayerPrefs.GetInt("doubleMoneyNoAds", 0) == 1)
		{
			moneyCount *= 2;
		}
		if (Global.sceneType == Global.SceneType.night_city) {
			moneyCount *= 2;
		}
		this.statTexts[5].text = moneyCount.ToString();
		if (!GameController.instance.gameOver)
			timeText.text = GameInterface.ChangeFloat(Mathf.Max(0, GameController.instance.gameTime), 1f) + " s";
	}

	public void DebbugDifficulty(int distance, int total, float difficulty)
	{
		this.DebugText.text = string.Format("progress= {0}/{1}\ndifficulty= {2}", distance, total, difficulty);
	}

	/// <summary>
	/// Losing a life blanks the counter and restores it 1.5 s later through Invoke. Gaining one
	/// updates it straight away.
	/// </summary>
	public void UpdateLifes(bool substract)
	{
		if (!substract)
		{
			ReactivateHeartBits();
			return;
		}
		this.statTexts[6].text = string.Empty;
		base.Invoke("ReactivateHeartBits", 1.5f);
	}

	private void ReactivateHeartBits()
	{
		// The life counter is refreshed only when heartBreaks is assigned.
		if (this.heartBreaks == null)
		{
			return;
		}
		this.statTexts[6].text = PlayerCarControl.Life_amount.ToString();
	}

	/// <summary>
	/// Puts the badge's object back at startPosition so the next slide-in starts from the same
	/// place.
	/// </summary>
	private void ResetBonusPosition(GameInterface.BonusType bonusType)
	{
		GameObject bonusObject = null;
		if (bonusType == GameInterface.BonusType.opposite)
		{
			bonusObject = oppositeObject;
		}
		else if (bonusType == GameInterface.BonusType.over100)
		{
			bonusObject = over100Object;
		}
		else if (bonusType == GameInterface.BonusType.combo)
		{
			bonusObject = combo;
		}
		else if (bonusType == GameInterface.BonusType.oneWheel)
		{
			bonusObject = oneWheelObject;
		}
		bonusObject.transform.position = this.startPosition;
	}

	private void RepeatMoveBonus()
	{
	}

	/// <summary>
	/// Queued badges move to absolute slot coordinates, so repeating a move lands in the same
	/// place. The tween takes 1 s, except 0.35 s when over-100 or opposite slide right.
	/// </summary>
	private void MoveBonus(GameInterface.BonusType bonusType, GameInterface.MoveType moveType)
	{
		GameObject bonusObject = null;
		if (bonusType == GameInterface.BonusType.opposite)
		{
			bonusObject = oppositeObject;
		}
		else if (bonusType == GameInterface.BonusType.over100)
		{
			bonusObject = over100Object;
		}
		else if (bonusType == GameInterface.BonusType.combo)
		{
			bonusObject = combo;
		}
		else if (bonusType == GameInterface.BonusType.oneWheel)
		{
			bonusObject = oneWheelObject;
		}
		if (bonusObject != null)
		{
			float time = 1f;
			Vector3 pos = bonusObject.transform.position;
			if (bonusType != GameInterface.BonusType.combo)
			{
				if (moveType == GameInterface.MoveType.left)
				{
					pos.x = this.minX;
				}
				else if (moveType == GameInterface.MoveType.right)
				{
					pos.x = this.maxX;
					if (bonusType == GameInterface.BonusType.opposite || bonusType == GameInterface.BonusType.over100)
					{
						time = 0.35f;
					}
				}
				else if (moveType == GameInterface.MoveType.up)
				{
					pos.y = this.maxY;
				}
				else if (moveType == GameInterface.MoveType.down)
				{
					pos.y = this.minY;
				}
			}
			else if (moveType == GameInterface.MoveType.left)
			{
				// Combo moves by relative offsets, so every left must be paired with a right.
				// SetComboCount uses showed[3] to keep them paired.
				pos.x -= 242;
			}
			else if (moveType == GameInterface.MoveType.right)
			{
				pos.x += 242;
			}
			else if (moveType == GameInterface.MoveType.up)
			{
				pos.y += 83;
			}
			else if (moveType == GameInterface.MoveType.down)
			{
				pos.y -= 83f;
			}
			iTween.MoveTo(bonusObject, pos, time);
		}
	}

	/// <summary>
	/// Truncates toward zero to count decimals. Example: 3.456 with 2 gives 345 / 100 = 3.45, and
	/// -1.27 with 1 gives -12 / 10 = -1.2.
	/// </summary>
	public static float ChangeFloat(float value, float count = 2f)
	{
		int truncated = (int)(value * Mathf.Pow(10f, count));
		return truncated / Mathf.Pow(10f, count);
	}

	public void EnableInterface()
	{
			EnablingInterface();
		
	}

	private void EnablingInterface()
	{
		// Both prefs default to 0. Steering 1 uses the arrows and 2 uses swipe; acceleration 1
		// shows the throttle button, and 0 shows the big brake instead.
		int accelerationMode = PlayerPrefs.GetInt("acceleration", 0);
		int steeringMode = PlayerPrefs.GetInt("steering", 0);
		this.throttleButton.gameObject.SetActive(accelerationMode == 1);
		// In steering mode 0 the throttle collider is set to half the touch area width. Its centre
		// then moves left by the gap between its right bound and the touch area's right edge.
		if (this.throttleButton.gameObject.activeSelf && steeringMode == 0)
		{
			BoxCollider component = this.throttleButton.GetComponent<BoxCollider>();
			float touchWidth = Mathf.Abs(MultiTouchManager.instance.leftTop.x - MultiTouchManager.instance.rightBottom.x);
			float halfTouchWidth = touchWidth / 2f;
			component.size = new Vector3(halfTouchWidth, component.size.y, component.size.z);
			float rightGap = Mathf.Abs(MultiTouchManager.instance.rightBottom.x - component.bounds.max.x);
			component.center = new Vector3(component.center.x - rightGap, component.center.y, component.center.z);
		}
		if (this.throttleButton.gameObject.activeSelf && steeringMode != 0)
		{
			this.throttleButton.GetComponent<BoxCollider>().center = colliderThrottlePos;
			this.throttleButton.GetComponent<BoxCollider>().size = colliderThrottleSize;
		}
		// The small brake is hidden only with arrow steering and no throttle button.
		this.brakeButton.gameObject.SetActive(!(steeringMode == 1 && accelerationMode == 0));
		if (this.brakeButton.gameObject.activeSelf)
		{
			// The collider is enabled for a moment so its bounds can be read. Its earlier state is
			// restored after positioning.
			bool brakeColliderEnabled = this.brakeButton.GetComponent<BoxCollider>().enabled;
			this.brakeButton.GetComponent<BoxCollider>().enabled = true;
			if (steeringMode == 0)
			{
				// Mirrors the brake onto the opposite side from the throttle.
				this.brakeButton.transform.localPosition = new Vector3(-this.throttleButton.transform.localPosition.x, this.brakeButton.transform.localPosition.y, this.brakeButton.transform.localPosition.z);
				this.brakeButton.transform.localScale = Vector3.one;
				BoxCollider component2 = this.brakeButton.GetComponent<BoxCollider>();
				float touchWidth = Mathf.Abs(MultiTouchManager.instance.leftTop.x - MultiTouchManager.instance.rightBottom.x);
				float halfTouchWidth = touchWidth / 2f;
				component2.size = new Vector3(halfTouchWidth, component2.size.y, component2.size.z);
				float leftGap = Mathf.Abs(MultiTouchManager.instance.leftTop.x - component2.bounds.min.x);
				component2.center = new Vector3(component2.center.x + leftGap, component2.center.y, component2.center.z);
			}
			else
			{
				this.brakeButton.GetComponent<BoxCollider>().center = colliderBrakePos;
				this.brakeButton.GetComponent<BoxCollider>().size = colliderBrakeSize;
				// Places the brake 30 units left of the throttle collider. Example: throttle min x
				// 400 and brake width 100 give 400 - 30 - 50 = 320. The -1 x scale flips it.
				float x = this.throttleButton.GetComponent<BoxCollider>().bounds.min.x - 30f - colliderBrakeSize.x / 2f;
				this.brakeButton.transform.position = new Vector3(x, this.brakeButton.transform.position.y, this.brakeButton.transform.position.z);
				this.brakeButton.transform.localScale = new Vector3(-1f, 1f, 1f);
			}
			this.brakeButton.GetComponent<BoxCollider>().enabled = brakeColliderEnabled;
		}
		this.leftArrow.SetActive(steeringMode == 1);
		// Same enable-and-restore step as the brake, so the left arrow's bounds can be read.
		bool arrowColliderEnabled = this.leftArrow.GetComponent<BoxCollider>().enabled;
		this.leftArrow.GetComponent<BoxCollider>().enabled = true;
		this.rightArrow.SetActive(steeringMode == 1);
		if (accelerationMode == 1)
		{
			// Example: left arrow max x 100 and right arrow width 80 place the right arrow's
			// centre at 100 + 30 + 40 = 170.
			float x2 = this.leftArrow.GetComponent<BoxCollider>().bounds.max.x + 30f + this.rightArrow.GetComponent<BoxCollider>().bounds.size.x / 2f;
			this.rightArrow.transform.position = new Vector3(x2, this.rightArrow.transform.position.y, this.rightArrow.transform.position.z);
		}
		else
		{
			this.rightArrow.transform.localPosition = new Vector3(-this.leftArrow.transform.localPosition.x, this.rightArrow.transform.localPosition.y, this.rightArrow.transform.localPosition.z);
		}
		this.leftArrow.GetComponent<BoxCollider>().enabled = arrowColliderEnabled;
		// The big brake appears only when acceleration mode is 0.
		this.bigBrakeButton.gameObject.SetActive(accelerationMode == 0);
		if (this.bigBrakeButton.gameObject.activeSelf)
		{
			if (steeringMode == 0)
			{
				this.bigBrakeButton.GetComponent<BoxCollider>().size = colliderBigBrakeSize;
				this.bigBrakeButton.transform.localPosition = new Vector3(0f, this.bigBrakeButton.transform.localPosition.y, this.bigBrakeButton.transform.localPosition.z);
			}
			else if (steeringMode == 1)
			{
				BoxCollider component3 = this.bigBrakeButton.GetComponent<BoxCollider>();
				// Spans the gap between the two arrows less 20 units.
				float colliderWidth = Mathf.Abs(this.leftArrow.GetComponent<BoxCollider>().bounds.max.x - this.rightArrow.GetComponent<BoxCollider>().bounds.min.x) - 20f;
				component3.size = new Vector3(colliderWidth, component3.size.y, component3.size.z);
				this.bigBrakeButton.transform.localPosition = new Vector3(0f, this.bigBrakeButton.transform.localPosition.y, this.bigBrakeButton.transform.localPosition.z);
			}
			else
			{
				// Any other steering mode: the stored width is scaled by half the touch width, and
				// the button sits at 75% across. Example: left -500 and right 500 give x = -500 +
				// 1000 * 0.75 = 250.
				BoxCollider component4 = this.bigBrakeButton.GetComponent<BoxCollider>();
				float touchWidth = Mathf.Abs(MultiTouchManager.instance.leftTop.x - MultiTouchManager.instance.rightBottom.x);
				float colliderWidth = component4.size.x * touchWidth / 2f;
				component4.size = new Vector3(colliderWidth, component4.size.y, component4.size.z);
				float bigBrakeX = MultiTouchManager.instance.leftTop.x + Mathf.Abs(MultiTouchManager.instance.leftTop.x - MultiTouchManager.instance.rightBottom.x) * 0.75f;
				this.bigBrakeButton.transform.position = new Vector3(bigBrakeX, this.bigBrakeButton.transform.position.y, this.bigBrakeButton.transform.position.z);
			}
		}
		this.swipe.SetActive(steeringMode == 2);
		this.hornButton.gameObject.SetActive(true);
		Vector3 localPosition = this.hornButton.transform.localPosition;
		// With both modes at 0 the horn lines up with the throttle's height; otherwise it goes to
		// -39.
		localPosition.y = ((accelerationMode == 0 && steeringMode == 0) ? this.throttleButton.transform.localPosition.y : -39f);
		this.hornButton.transform.localPosition = localPosition;
		this.pauseButton.SetActive(true);
		this.statistics.SetActive(true);
		isInterfaceReady = true;
	}

	/// <summary>
	/// Hides every control and the stats. Pause, countdown, results and revive all call this before
	/// showing their own UI.
	/// </summary>
	public void DisableInterface()
	{
		this.throttleButton.gameObject.SetActive(false);
		this.brakeButton.gameObject.SetActive(false);
		this.bigBrakeButton.gameObject.SetActive(false);
		this.leftArrow.SetActive(false);
		this.rightArrow.SetActive(false);
		this.swipe.SetActive(false);
		this.hornButton.gameObject.SetActive(false);
		this.pauseButton.SetActive(false);
		this.statistics.SetActive(false);
		if (tutorialController != null) {
			tutorialController.gameObject.SetActive (false);
		}
		isInterfaceReady = false;
	}

	/// <summary>
	/// Toggles the pause state and does nothing after game over. Resuming does not unpause
	/// directly; it hides the window and starts the countdown with EndPause as the callback.
	/// </summary>
	public void Pause()
	{
		if (GameController.instance.gameOver)
		{
			return;
		}
		if (!GameController.instance.isPaused)
		{
		if (tutorialController != null) 
		{
				// Records the control modes only when a tutorial exists, since they are compared
				// only in that case.
				currentAccelerationMode = PlayerPrefs.GetInt("acceleration", 0);
				currentSteeringMode = PlayerPrefs.GetInt("steering", 0);
			}
			this.pauseWindow.SetActive(true);
			this.DisableInterface();
			EngineSoundController.instance.StopEngine();
			GameController.instance.isPaused = true;
			OilWellAnimatorController.PlayAnimations (false);
			SoundManager.instance.StopHornSound ();
		}
		else
		{
			this.pauseWindow.SetActive(false);
			StartCounting (EndPause);
			// Resuming from the options window applies CarRotationValue to the car. If the control
			// modes changed and this is not a daily race, the tutorial restarts.
			if (this.optionWindow.activeSelf)
			{
				this.optionWindow.SetActive(false);
				languagePopup.SetActive(false);
				int accelerationMode = PlayerPrefs.GetInt("acceleration", 0);
				int steeringMode = PlayerPrefs.GetInt("steering", 0);
				GameController.instance.playerObj.maxCarRot = CarRotationValue;
				if (tutorialController != null) 
				{
					if (currentAccelerationMode != accelerationMode || currentSteeringMode != steeringMode ) 
					{
						if (Global.playModeType != Global.PlayModeType.daily_race)
						{
							tutorialController.EndTutorial (false);
							tutorialController.StartTutorial();
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// CancelInvoke stops an earlier countdown from running alongside this one. Time scale goes
	/// back to 1 so Invoke fires after a popup set it to 0. countingObjects must hold at least one
	/// entry.
	/// </summary>
	public void StartCounting(System.Action onStopCounting)
	{
		CancelInvoke ("ToggleCounting");
		DisableInterface ();
		Time.timeScale = 1f;
		counting = true;
		currentCountIndex = 0;
		countingObjects [currentCountIndex].SetActive (true);
		_OnStopCounting = onStopCounting;
		Invoke ("ToggleCounting", 0.5f);
	}

	/// <summary>
	/// Example with three objects: object 0 shows at 0 s, object 1 at 0.5 s and object 2 at 1.0 s.
	/// At 1.5 s the countdown ends and the callback runs.
	/// </summary>
	private void ToggleCounting()
	{
		countingObjects [currentCountIndex].SetActive (false);
		currentCountIndex++;
		if (currentCountIndex >= countingObjects.Length)
		{
			counting = false;
			EnableInterface();
			if (_OnStopCounting != null)
			{
				_OnStopCounting();
			}
		}
		else
		{
			countingObjects [currentCountIndex].SetActive (true);
			Invoke ("ToggleCounting", 0.5f);
		}
	}

	private void EndPause()
	{
		// Clears the pause, restarts animations and sounds, and switches the tutorial back on if
		// one was running.
		GameController.instance.isPaused = false;
		GameController.instance.playerObj.PlayAnimation (true);
		OilWellAnimatorController.PlayAnimations (true);
		countText.gameObject.SetActive(false);
		counting = false;
		this.EnableInterface();
		EngineSoundController.instance.ResumeEngine();
		SoundManager.instance.PlayHornSound();
		if (TutorialController.tutorialOn && tutorialController != null) 
		{
			tutorialController.gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// Switches to options only while the pause window is showing.
	/// </summary>
	private void OpenOptions()
	{
		if (this.pauseWindow.activeInHierarchy)
		{
			this.optionWindow.SetActive(true);
			this.pauseWindow.SetActive(false);
		}
	}

	/// <summary>
	/// Ignored in daily races. It rebuilds the spawn and difficulty tables and resets one-wheel
	/// timing and the world bend before the loader scene loads asynchronously. A load starts only
	/// for the four listed scene types.
	/// </summary>
	public void Restart()
	{
		if (Global.playModeType == Global.PlayModeType.daily_race) 
		{
			return;
		}
		Global.noAds = true;
		InGameTSVManager.instance.CreateSpawnCarsTable();
		InGameTSVManager.instance.CreateDifficultyData ();
		OneWheelDrivingButton.ResetTimer();
		CurveWorldManager.Instance.ResetBend ();
		Time.timeScale = 1;
		this.pauseWindow.SetActive(false);
		this.resultWindow.SetActive(false);
		this.resultBonusWindow.SetActive(false);
		this.brokenGlass.SetActive(false);
		this.loadingWindow.SetActive(true);
		timeText.gameObject.SetActive (false);
		GarageController.CheckFavouriteCar ();
		Global.IncreaseRacesPlayed();
		ReviveWindow.CanRevive = true;
		if (Global.sceneType == Global.SceneType.suburbs)
		{
			Global.sceneToLoad = "Hawaii_Final";
			Global.loadingOperation = SceneManager.LoadSceneAsync ("loader_scene");
		}
		else if (Global.sceneType == Global.SceneType.night_city)
		{
			Global.sceneToLoad = "Hawaii_night";
			Global.loadingOperation = SceneManager.LoadSceneAsync ("loader_scene");
		}
		else if (Global.sceneType == Global.SceneType.desert)
		{
			Global.sceneToLoad = "Desert";
			Global.loadingOperation = SceneManager.LoadSceneAsync ("loader_scene");
		}
		else if (Global.sceneType == Global.SceneType.snow)
		{
			Global.sceneToLoad = "Snow_bis";
			Global.loadingOperation = SceneManager.LoadSceneAsync ("loader_scene");
		}
	}

	/// <summary>
	/// Leaving a daily race counts as losing it. The in-game ad flag is cleared when the rater
	/// shows or the shop is to open first.
	/// </summary>
	private void MainMenu()
	{
		this.loadingWindow.SetActive(true);
		this.pauseWindow.SetActive(false);
		this.resultWindow.SetActive(false);
		this.resultBonusWindow.SetActive(false);
		timeText.gameObject.SetActive (false);
		Time.timeScale = 1;
		if (Global.playModeType == Global.PlayModeType.daily_race) 
		{
			DailyQuestsManager.LoseDaily ();
		}
		GPSManager.instance.ResetCache ();
		Global.showInGameAd = !RaterManager.instance.TryShowing();

		if (Global.shopFirst) 
		{
			Global.showInGameAd = false;
		}
		Global.sceneToLoad = "MainMenu";
		Global.loadingOperation = SceneManager.LoadSceneAsync ("loader_scene");
	}

	public void OpenGarage()
	{
		MainMenu ();
	}

	private void OpenStageSelect() {
		// Sets the flag in Global before MainMenu starts loading.
		Global.StageSelectFirst = true;
		MainMenu ();
	}

	public void OpenShop()
	{
		// Set before MainMenu so that MainMenu's shopFirst check turns the in-game ad off.
		Global.shopFirst = true;
		MainMenu ();
	}

	/// <summary>
	/// Stops the car and hides controls. It then starts the coroutine by name, so results appear
	/// after any story-mode skip popup closes.
	/// </summary>
	public void OpenResultWindow()
	{
		Global.noAds = false;
		GameController.instance.playerObj.isMoving = false;
		DisableInterface();
		StartCoroutine ("TryShowSkipPopup", new System.Action(_ShowResultsOrVideo.Show));
	}

	/// <summary>
	/// Outside story mode the next action runs at once. In story mode it is polled every frame
	/// until the skip popup closes.
	/// </summary>
	public IEnumerator TryShowSkipPopup(System.Action nextAction)
	{
		if (Global.isStoryMode) {
			this._ShowResultsOrVideo._SkipStage.TryShowPopup ();
			while (this._ShowResultsOrVideo._SkipStage.isShow) 
			{
				yield return null;
			}
		}
		nextAction ();
	}

	public void CloseResultWindow()
	{
		Global.noAds = true;
		// Daily races use the bonus result window instead of the normal one.
		if (Global.playModeType != Global.PlayModeType.daily_race)
		{
			resultWindow.SetActive(false);
		}
		else
		{
			resultBonusWindow.SetActive(false);
		}
	}

	public void OpenReviveWindow()
	{
		this.DisableInterface();
		reviveWindow.Show();
	}

	/// <summary>
	/// Defaults to cash text in white.
	/// </summary>
	public void ShowFloatingText(Vector3 screenPos, int count)
	{
		this.ShowFloatingText(screenPos, count, false);
	}

	public void ShowFloatingText(Vector3 screenPos, int count, bool point)
	{
		this.ShowFloatingText(screenPos, count, point, Color.white);
	}

	/// <summary>
	/// Shows nothing in free mode. Each call creates a new object from the chosen prefab.
	/// </summary>
	public void ShowFloatingText(Vector3 screenPos, int count, bool point, Color textColor)
	{
		if (Global.playModeType == Global.PlayModeType.free_mode)
		{
			return;
		}
		GameObject textObject = Object.Instantiate(point ? this.pointsFloatingText : this.cashFloatingText);
		FloatingText component = textObject.GetComponent<FloatingText>();
		component.textMesh.text = "+ " + count;
		component.SetColor(textColor);
		// screenPos is a viewport point. It becomes a world point for the interface camera,
		// shifted 350 units right and pinned to y 0.
		Vector3 position = MultiTouchManager.instance.interfaceCamera.ViewportToWorldPoint(screenPos);
		position.x += 350f;
		position.y = 0;
		textObject.transform.position = position;
	}

	public void ShowFloatingTextTimer(string count)
	{
		Color textColor = Color.white;
		// Places the text using the player car's viewport position in the car camera.
		Vector3 screenPos = GameController.instance.carCamera.GetComponent<Camera>().WorldToViewportPoint(GameController.instance.playerObj.transform.position);
		if (Global.playModeType == Global.PlayModeType.free_mode)
		{
			return;
		}
		GameObject textObject = Object.Instantiate(this.timeFloatingText);
		FloatingText component = textObject.GetComponent<FloatingText>();
		component.textMesh.text = "+ " + count + "s";
		component.SetColor(textColor);
		Vector3 position = MultiTouchManager.instance.interfaceCamera.ViewportToWorldPoint(screenPos);
		position.x += 350f;
		position.y = 0;
		textObject.transform.position = position;
	}

	/// <summary>
	/// The combo badge slides in when the count exceeds 1 and slides out below 2. Example: 1 shows
	/// nothing, 2 slides it in, 3 keeps it, 0 slides it out. Every non-zero count resets the flash
	/// alpha to 1 and sets the number.
	/// </summary>
	public void SetComboCount(int count)
	{
		if (!this.showed[3])
		{
			if (count > 1)
			{
				this.MoveBonus(GameInterface.BonusType.combo, GameInterface.MoveType.left);
				this.showed[3] = true;
			}
		}
		else if (count < 2)
		{
			this.MoveBonus(GameInterface.BonusType.combo, GameInterface.MoveType.right);
			this.showed[3] = false;
		}
		if (count != 0)
		{
			Color color = comboFlash.material.color;
			color.a = 1f;
			comboFlash.material.color = color;
			comboText.text = count.ToString();
		}
	}
	/// <summary>
	/// Resuming after the popup goes through the same countdown as pause. StartCounting also
	/// restores the time scale the popup set to 0.
	/// </summary>
	private void CloseTutorialPopup()
	{
		over100Popup.SetActive (false);
		StartCounting (EndPause);
	}
}
