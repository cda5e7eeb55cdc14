/*
 * Implements several pieces of the stage menu and in-race UI. StageMission holds a mission's
 * rounded target, capped progress and reward. StageMissions clones a template MissionUI row for
 * each available mission of the current stage, hands rows back to the matching StageController
 * mission, and pushes progress into them. StageObjectives shows the bonus objective and flips its
 * box once the remaining count reaches zero. StarsController keeps per-stage star counts in
 * PlayerPrefs, where -1 means locked. StarterPack waits for the pack list, slides an offer in and
 * counts down to its hide date, while the last classes drive stat bars, the steering choice and
 * swipe steering.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

/// <summary>
/// Subscribes to the static StageMenu.selectStage only while enabled, so each stage selection
/// refreshes the objective label, and OnDisable keeps a disabled component off the shared delegate.
/// </summary>
public class StageMenuStoreMode : MonoBehaviour
{
    public LocalizedLabel objective_name;
    public LocalizedLabel objective_name_shadow;
    public SpriteRenderer icon;
    void OnEnable()
    {
        StageMenu.selectStage += Refresh;
    }

    void OnDisable()
    {
        StageMenu.selectStage -= Refresh;
    }

    void Refresh()
    {
        // Takes the current stage's objective ID and writes the same localization key into both
        // the label and its shadow, so the two always show the same text.
        int id = StageController._CurentStageController.StageID;
        int objectivID = InGameTSVManager.instance.GetObjectiv(id);
        string objectivString = MenuController.GetNameModeObjective(objectivID, false);
        objective_name.localizationId = objective_name_shadow.localizationId = objectivString;
        objective_name.Refresh();
        objective_name_shadow.Refresh();
    }
}

/// <summary>
/// A target of zero or less marks the mission unavailable: IsAvailable turns false and
/// ConditionString shows "-".
/// </summary>
public class StageMission
{
    public StageMission(MissionType type, int condition, int reward)
    {
        _Type = type;
        _Condition = condition;
        _Reward = reward;
    }

    /// <summary>
    /// Mathf.RoundToInt rounds halves to the even integer, so a condition of 12.5 is stored as 12
    /// and 13.5 as 14.
    /// </summary>
    public StageMission(MissionType type, float  condition, int reward)
    {
        _Type = type;
        _Condition = Mathf.RoundToInt( condition );
        _Reward = reward;
    }

    public MissionType Type
    {
        get { return _Type; }
    }

    public int Condition
    {
        get { return _Condition; }
    }

    public string ConditionString
    {
        // "N0" adds group separators for the current culture, for example 1500 becomes "1,500"
        // under en-US.
        get { return _Condition > 0 ? _Condition.ToString("N0") : "-"; }
    }

    public int Progress
    {
        get { return _Progress; }
        // Capped at the target with no lower bound: with Condition 20, setting 35 stores 20, while
        // -5 is stored as is.
        set { _Progress = Mathf.Min(value, Condition); }
    }

    public int Reward
    {
        get { return _Reward; }
    }

    public bool IsAvailable
    {
        get { return _Condition > 0; }
    }

    /// <summary>
    /// With a target of 0 any non-negative value already counts as finished.
    /// </summary>
    public bool IsFinished(int value)
    {
        return value >= _Condition;
    }

    public bool IsFinished(float value)
    {
        return Mathf.RoundToInt(value) >= _Condition;
    }

    public string MissionName
    {
        // The key arrays are indexed by the enum's integer value, so MissionType values have to
        // stay within 0..3 to match the four entries.
        get { return LocalizationManager.GetText(MissionKey[(int)_Type]); }
    }
    
    public string MissionNameSummary
    {
        get { return LocalizationManager.GetText(MissionKeySummary[(int)_Type]); }
    }

    private int _Condition;
    private int _Reward;
    private int _Progress;
    private MissionType _Type;
    private MissionUI _UI;

    public MissionUI UI
    {
        get { return _UI; }
        private set { _UI = value; }
    }

    /// <summary>
    /// Entry order must follow the MissionType order used in the casts above.
    /// </summary>
    private readonly string[] MissionKey = new string[4]
    {
        "gameplay_missions_overtake",
        "gameplay_missions_oneWheel",
        "gameplay_missions_wrongWay",
        "opponent_quest_daily"
    };

    private readonly string[] MissionKeySummary = new string[4]
    {
         "gameplay_missions_overtake_new",
         "gameplay_missions_oneWheel_new",
         "gameplay_missions_wrongWay_new",
         "opponent_quest_daily"
     };

    /// <summary>
    /// Returns the full reward once the value reaches the target, otherwise 0.
    /// </summary>
    public int CheckAndGetReward(int value)
    {
        return IsFinished(value) ? Reward : 0;
    }

    public int CheckAndGetReward(float value)
    {
        return CheckAndGetReward(Mathf.RoundToInt(value));
    }

    /// <summary>
    /// StageMissions.SetMissions calls this so later SetProgress calls can update the row.
    /// </summary>
    public void RegisterUI(MissionUI ui)
    {
        UI = ui;
    }
}

public class StageMissions : MonoBehaviour
{
    [SerializeField]
    public Sprite[] missionSprites;

    /// <summary>
    /// Only story mode registers with StageController, but the panel always starts hidden.
    /// </summary>
    void Awake()
    {
        if (Global.isStoryMode)
        {
            StageController.RegisterMissionsController(this);
        }
        Hide();
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    [SerializeField]
    private MissionUI _MissionUI;

    /// <summary>
    /// Each row is a clone of the serialized template, placed under the template's parent and
    /// stacked 75 units down per index, so the third mission (i = 2) sits at y = -150. Rows start
    /// at progress 0 with a sprite picked by the mission type's integer value.
    /// </summary>
    public void SetMissions()
    {
        int i = 0;
        foreach (var mis in StageController.Current.AvailableMissions)
        {
            var misUI = UnityEngine.Object.Instantiate(_MissionUI);
            misUI.transform.SetParent(_MissionUI.transform.parent);
            misUI.transform.localPosition = new Vector3(0f, -75 * i);
            misUI.Set(
                mis.MissionName,
                mis.Condition,
                0,
                missionSprites[(int)mis.Type]
                );
            misUI.gameObject.SetActive(true);
            // The row is registered on StageController.Current's property for that type; a mission
            // of any other type gets a visible row but no registration.
            if (mis.Type == MissionType.OVERTAKE)
            {
                StageController.Current.Overtake.RegisterUI(misUI);
            }
            else if (mis.Type == MissionType.ONE_WHEEL)
            {
                StageController.Current.OneWheel.RegisterUI(misUI);
            }
            else if (mis.Type == MissionType.WRONG_WAY)
            {
                StageController.Current.WrongWay.RegisterUI(misUI);
            }
            i++;
        }
    }

    /// <summary>
    /// Does nothing outside story mode, when no available mission has this type, or when its target
    /// is zero or less. The first match wins, progress goes through the capping setter, and the row
    /// is updated only if one was registered.
    /// </summary>
    public void SetProgress(MissionType type, int progress)
    {
        if (!Global.isStoryMode) return;
        var mis = StageController.Current.AvailableMissions.FirstOrDefault(m => m.Type == type);
        if (mis == null || !mis.IsAvailable) return;
        mis.Progress = progress;
        if (mis.UI != null)
            mis.UI.SetProgess(mis.Progress, mis.Condition);
    }

    /// <summary>
    /// Rounds with Mathf.RoundToInt before handing the value to the integer overload.
    /// </summary>
    public void SetProgress(MissionType type, float progress)
    {
        SetProgress(type, Mathf.RoundToInt(progress));
    }
}

public class StageObjectives : MonoBehaviour
{
    public LocalizedLabel description;
    public GameObject box;
    public GameObject check;
    public GameObject fail;
    public GameObject title;
    public int? value = null;
    private int bonusObjectiveID = 0;
    private int bonusObjType = 0;
    private float angle = 0;
    private float speed = 300f;

    /// <summary>
    /// Resets the flip so the box faces front again each time the objective is enabled.
    /// </summary>
    void OnEnable()
    {
        angle = 0;
        box.transform.eulerAngles = new Vector3(0.001f, 0f, 0f);
        check.SetActive(false);
        // Deactivates itself unless story mode is on and the stage has a special objective; the
        // rest of the method still runs.
        gameObject.SetActive(Global.isStoryMode && ObjectivesController.SpecialObjectiveAvailable(StageController.s_currentStageID));

        bonusObjectiveID = InGameTSVManager.instance.GetBonusObjectiv(StageController.s_currentStageID);
        bonusObjType = InGameTSVManager.instance.GetBonusObjType(bonusObjectiveID);

        // Bonus types 0, 1 and 2 each select a description key; any other type keeps whatever key
        // the label already had.
        switch (bonusObjType)
        {
            case 0:
                description.localizationId = "bonus_missions_desc_2";
                description.Refresh();
                break;
            case 1:
                description.localizationId = "bonus_missions_desc_1";
                description.Refresh();
                break;
            case 2:
                description.localizationId = "bonus_missions_desc_3";
                description.Refresh();
                break;
        }
        // Only types 0 and 2 load a target amount, and Update relies on it for those two types.
        if (bonusObjType == 0 || bonusObjType == 2)
        {
            value = InGameTSVManager.instance.GetObjAmount(bonusObjectiveID);
        }
        description.localizationParams = new string[] { value.ToString() };
        description.Refresh();
    }

    void Update()
    {
        int remaining = 0;
        // Type 0 counts down near misses, type 2 counts down whole seconds of race time: with a
        // target of 60 and raceTime 59.7, the cast gives 59 and remaining is 1.
        if (bonusObjType == 0) remaining = value.Value - ModeManager.Instance.objectivesController.nearMissCount;
        if (bonusObjType == 2) remaining = value.Value - (int)GameController.instance.raceTime;
        if (bonusObjType == 0 || bonusObjType == 2)
        {
            // The flip only advances on frames where remaining is exactly 0.
            if (remaining == 0)
            {
                // For the first 90 degrees the front (description and title) shows; past 90 the
                // back shows the check mark for type 0 or the fail mark for type 2.
                if (angle < 90)
                {
                    description.gameObject.SetActive(true);
                    title.SetActive(true);
                    check.SetActive(false);
                }
                else
                {
                   
                    description.gameObject.SetActive(false);
                    title.SetActive(false);
                    check.SetActive(bonusObjType == 0);
                    fail.SetActive(bonusObjType == 2);
                }
                if (angle < 180)
                {
                    // At 300 degrees per second the full 180 degree flip takes about 0.6 s.
                    angle = Mathf.MoveTowards(angle, 180f, speed * Time.deltaTime);
                    box.transform.eulerAngles = new Vector3(angle, 0f, 0f);
                }
            }
        }
        // The shown count is clamped to 0..999999, so an overshoot past the target displays 0.
        description.localizationParams = new string[] { Mathf.Clamp(remaining, 0, 999999).ToString() };
        description.Refresh();
    }
}

public class StarsController : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer[] _Stars;
    [SerializeField]
    private GameObject _Lock;
    [SerializeField]
    private Sprite _InactiveSprite;
    [SerializeField]
    private Sprite _ActiveSprite;
    [SerializeField]
    private SpriteRenderer _BG;
    [SerializeField]
    private Sprite _LockedBGSprite;
    [SerializeField]
    private Sprite _UnlockedBGSprite;
    [SerializeField]
    private Sprite _LockedOutlineSprite;
    [SerializeField]
    private Sprite _UnlockedOutlineSprite;
    [SerializeField]
    private GameObject _Outline;
    [SerializeField]
    private GameObject _OutlineSelected;
  

    public bool Available = true;

    /// <summary>
    /// Ignores stage IDs beyond StagesCount and counts larger than the number of star renderers.
    /// </summary>
    public void ShowStars(int stageID, int starsCount)
    {
        if (stageID > InGameTSVManager.instance.StagesCount) return;
        if (starsCount > _Stars.Length) return;

        // The lock is only re-evaluated while the lock object is active; once SetLock hides it,
        // later calls go straight to drawing stars.
        if (_Lock.activeSelf)
        {
            if (SetLock(starsCount))
            {
                Available = false;
                return;

            }
            else
            {
                Available = true;
            }
        }

        // With three renderers and starsCount 2, index 2 gets the inactive sprite and indexes 0
        // and 1 the active one.
        for (int i = starsCount; i < _Stars.Length; i++)
        {
            _Stars[i].sprite = _InactiveSprite;
        }

        for (int i = 0; i < starsCount; i++)
        {
            _Stars[i].sprite = _ActiveSprite;
        }
    }

    public  int GetStars(int stageID)
    {
        // Reads the "stage"+ID key, returning -1 for a stage that was never unlocked.
        return PlayerPrefs.GetInt("stage" + stageID, -1);
    }

    public static int GetStarsStatic(int stageID)
    {
        return PlayerPrefs.GetInt("stage" + stageID, -1);
    }

    /// <summary>
    /// Keeps the best result: a stored 2 stays 2 when 1 is saved. A positive count also unlocks the
    /// next stage by storing 0 there (Max with -1 gives 0, a higher count is kept), and that nested
    /// call with 0 does not recurse further.
    /// </summary>
    public void SetStars(int stageID, int starsCount)
    {
        PlayerPrefs.SetInt("stage" + stageID, Mathf.Max(GetStars(stageID), starsCount));
        //1.10
        PlayerPrefs.SetInt("version1.10helper" + stageID, Mathf.Max(GetStars(stageID), starsCount));
        if (starsCount > 0)
        {
            SetStars(stageID + 1, 0);
            // storyProgress only ever grows, to at least one past the stage just earned.
            PlayerPrefs.SetInt("storyProgress", Mathf.Max(PlayerPrefs.GetInt("storyProgress", 0), stageID + 1));
        }
    }

    /// <summary>
    /// A negative count means locked: the lock shows, stars hide, the background swaps and the
    /// result is returned.
    /// </summary>
    private bool SetLock(int starsCount)
    {
        bool locked = starsCount < 0;

        _Lock.SetActive(locked);
        foreach (var star in _Stars)
        {
            star.gameObject.SetActive(!locked);
        }
        if (locked)
        {
            _BG.sprite = _LockedBGSprite;
        } else {
            _BG.sprite = _UnlockedBGSprite;
        }
        return locked;
    }

    /// <summary>
    /// Shows exactly one of the two outlines, the selected one when selected is true.
    /// </summary>
    public void PinSelected(bool selected = true)
    {
        _Outline.gameObject.SetActive(!selected);
        _OutlineSelected.gameObject.SetActive(selected);
    }
}

public class StarterPack : MonoBehaviour
{
    [SerializeField]
    private TextMesh _Timer;
    [SerializeField]
    private SpriteRenderer _CarImage;
    [SerializeField]
    private GameObject _SpeedingBonus;
    [SerializeField]
    private GameObject _NearMissBonus;
    [SerializeField]
    private GameObject _WrongWayBonus;
    [SerializeField]
    private GameObject _ExtraLife;
    [SerializeField]
    private TextMesh _LivesAmount;
    [SerializeField]
    private GameObject _NoAds;
    [SerializeField]
    private GameObject _DoubleCash;
    [SerializeField]
    private GameObject _ExtraCash;
    [SerializeField]
    private TextMesh _CashAmount;
    [SerializeField]
    private TextMesh _CashAmountHard;
    [SerializeField]
    private TextMesh _Price;

    /// <summary>
    /// These statics are shared by every StarterPack instance, so the pack and its shown flag
    /// survive the panel being re-enabled.
    /// </summary>
    public static bool StarterPackShownThisGameplay = false;
    private static InGameTSVManager.StarterPack _Pack;
    private static TimeSpan _OfferLeftTime;

    private Vector3 _StartPos;

    public static InGameTSVManager.StarterPack CurrentPack
    {
        get { return _Pack; }
    }

    /// <summary>
    /// Records the resting position used by Show and Check, and resets the shown flag each time a
    /// panel awakes.
    /// </summary>
    void Awake()
    {
        _StartPos = transform.localPosition;
        StarterPackShownThisGameplay = false;
    }

    /// <summary>
    /// Check restarts on every enable, while the purchase callback is subscribed only while the
    /// panel is enabled.
    /// </summary>
    void OnEnable()
    {
        StartCoroutine(Check());
        StarterPackManager.purchaseSuccess += PurchaseSuccess;
    }

    void OnDisable()
    {
        StarterPackManager.purchaseSuccess -= PurchaseSuccess;
    }

    /// <summary>
    /// Waits a frame at a time for the pack list, and asks for a new pack only if none was shown
    /// this gameplay; otherwise it keeps _Pack, which Hide sets to null.
    /// </summary>
    private System.Collections.IEnumerator Check()
    {
        while (!InGameTSVManager.instance.IsPackListReady)
        {
            yield return null;
        }
        if (!StarterPackShownThisGameplay)
        {
            _Pack = InGameTSVManager.instance.GetAvailablePack();
        }
        if (_Pack != null)
        {
            UpdateData(_Pack);
            Show();
            StartCoroutine(CountDown());
        }
        else
        {
            transform.localPosition = _StartPos;
        }
    }

    /// <summary>
    /// Each bonus element is shown only for a positive amount; the car sprite is picked by the
    /// pack's car index and the price is looked up by a product ID built from the pack's IAPID.
    /// </summary>
    private void UpdateData(InGameTSVManager.StarterPack pack)
    {
        _CarImage.sprite = CarsData.instance.cars[pack.CarOrder].carSprite;

        _ExtraLife.SetActive(pack.ExtraLife > 0);
        _LivesAmount.text = pack.ExtraLife.ToString();

        _NoAds.SetActive(pack.NoAds > 0);

        _DoubleCash.SetActive(pack.DoubleCash > 0);

        _ExtraCash.SetActive(pack.CashAmount > 0);
        _CashAmount.text = pack.CashAmount.ToString();
        _CashAmountHard.text = pack.HardAmount.ToString();

        string iapID = string.Format("com.syrivex.and.best_moto_race.iap.{0}", pack.IAPID);
        _Price.text = ShopManager.instance.GetPrice(iapID);

    }

    /// <summary>
    /// Resets to the resting position and slides 405 units left over about half a second.
    /// </summary>
    public void Show()
    {
        transform.localPosition = _StartPos;
        StartCoroutine(Move(transform, -405, 0.5f));
        MenuController.instance.specialOffer.SetActive(true);
    }

    /// <summary>
    /// The slide only starts while active in the hierarchy, since Unity cannot run coroutines on
    /// inactive objects. Hide reads _Pack.ID, so it needs a current pack, and clearing _Pack ends
    /// the CountDown loop.
    /// </summary>
    public void Hide()
    {
        if (this.gameObject.activeInHierarchy)
        {
            StartCoroutine(Move(transform, 405, 0.5f));
        }
        StarterPackShownThisGameplay = true;
        PlayerPrefs.SetInt("lastPackId", _Pack.ID);
        _Pack = null;
    }

    /// <summary>
    /// Replaces the current pack before buying, so CurrentPack and a later Hide refer to it.
    /// </summary>
    public void TryBuying(InGameTSVManager.StarterPack pack)
    {
        _Pack = pack;
        TryBuying();
    }

    public void TryBuying()
    {
        StarterPackManager.TryBuying(CurrentPack.ID);
    }

    /// <summary>
    /// Each frame covers (to - x) / time * deltaTime of the remaining gap, so the motion eases out
    /// and stops within 1 unit of the target. With time 0.5 at 60 fps each frame moves about a
    /// thirtieth of the gap. Only x changes; y and z stay at their starting values.
    /// </summary>
    private IEnumerator Move(Transform trans, float delta, float time = 1.0f)
    {
        Vector3 currPos = trans.localPosition;
        float to = currPos.x + delta;
        float step = 0.0f;
        while (Mathf.Abs(currPos.x - to) > 1.0f)
        {
            step = (to - currPos.x) / time * Time.deltaTime;
            currPos.x += step;
            trans.localPosition = currPos;
            yield return null;
        }
    }

    /// <summary>
    /// Roughly every 0.3 s recomputes the time left until StarterPack.HideDate. Hours are total
    /// hours, so 26 h 5 min 9 s shows "26:05:09". On expiry Hide clears _Pack, ending the loop
    /// after this pass, and Check looks for a pack again.
    /// </summary>
    private System.Collections.IEnumerator CountDown()
    {
        while (_Pack != null)
        {
            yield return new WaitForEndOfFrame();
            _OfferLeftTime = InGameTSVManager.StarterPack.HideDate - DateTime.Now;
            if (_OfferLeftTime <= TimeSpan.Zero)
            {
                Hide();
                StartCoroutine(Check());
            }

            _Timer.text = string.Format("{0:0}:{1:00}:{2:00}", (int)_OfferLeftTime.TotalHours, _OfferLeftTime.Minutes, _OfferLeftTime.Seconds);
            yield return new WaitForSeconds(0.3f);
        }
    }

    /// <summary>
    /// After a purchase, if the garage is open, the offer button is hidden and the bought pack's
    /// car is selected.
    /// </summary>
    private void PurchaseSuccess()
    {
        Hide();
        MenuController.instance.UpdateMoney();
        if (MenuController.instance.paneGarage.activeInHierarchy)
        {
            MenuController.instance.specialOffer.SetActive(false);
            MenuController.instance.paneGarage.GetComponent<GarageController>().SelectCar(StarterPackManager.CurrentPack.CarOrder);
        }
    }
}

public class StatisticBar : MonoBehaviour
{
    public GameObject valueBar;
    public GameObject valueRight;
    public GameObject primaryValueBar;
    public GameObject primaryRight;
    public TextMesh value;

    Vector3 primaryValuePosition;
    float xMin;
    /// <summary>
    /// The bar's starting x is kept as the left edge for placing the right cap.
    /// </summary>
    void Awake()
    {
        primaryValuePosition = primaryValueBar.transform.localPosition;
        xMin = primaryValueBar.transform.localPosition.x;
    }

    /// <summary>
    /// The label shows the value as a truncated percentage: 0.756 shows 75.
    /// </summary>
    public void SetValue(float currentValue)
    {
        StartCoroutine(SetBar(currentValue));
        value.text = ((int)(currentValue * 100)).ToString();
    }

    /// <summary>
    /// Waits for the end of the frame, then scales the bar to twice the value and places the right
    /// cap at xMin + scale * 69; for 0.5 the scale is 1 and the cap sits at xMin + 69.
    /// </summary>
    private System.Collections.IEnumerator SetBar(float currentValue)
    {
        yield return new WaitForEndOfFrame();
        primaryValueBar.transform.localScale = new Vector3(currentValue * 2, primaryValueBar.transform.localScale.y, primaryValueBar.transform.localScale.z);
        primaryValuePosition.x = xMin + (primaryValueBar.transform.localScale.x * 69);
        primaryRight.transform.localPosition = primaryValuePosition;
    }
}

public class SteeringSelect : MonoBehaviour {

    void OnEnable()
    {
    }
   
    /// <summary>
    /// Each option stores its steering code (2 swipe, 1 buttons, 0 tilt) with acceleration 0, and
    /// StartGame reads both back.
    /// </summary>
    public void SelectSwipe()
    {
        PlayerPrefs.SetInt("steering", 2);
        PlayerPrefs.SetInt("acceleration", 0);
        StartGame();
    }
    public void SelectButtons()
    {
        PlayerPrefs.SetInt("steering", 1);
        PlayerPrefs.SetInt("acceleration", 0);
        StartGame();
    }
    public void SelectTilt()
    {
        PlayerPrefs.SetInt("steering", 0);
        PlayerPrefs.SetInt("acceleration", 0);
        StartGame();
    }

    /// <summary>
    /// Acceleration 0 turns on auto acceleration, and only steering code 0 enables tilt; the menu
    /// tutorial then ends, the in-game tutorial starts and the selector hides.
    /// </summary>
    void StartGame()
    {
        int steer = PlayerPrefs.GetInt("steering", 0);
        int accel = PlayerPrefs.GetInt("acceleration", 0);
        GameController.instance.playerObj.autoAcceleration = accel == 0;
        GameController.instance.playerObj.tiltSteering = steer == 0;
        Global.menuTutorialRunning = false;
        GameInterface.instance.EnableInterface();
        GameInterface.instance.tutorialController.StartTutorial();
        TutorialController.steeringChosen = true;
        gameObject.SetActive(false);
    }
}

public class SwipeController : Multitouchable {

    float xStartPos;

    float maxDistance;
    [System.NonSerialized]
    public bool enable = true;

    /// <summary>
    /// A full turn needs a drag of one fifth of the collider's world width.
    /// </summary>
    void Start()
    {
        maxDistance = GetComponent<BoxCollider>().bounds.size.x / 5;
    }

    /// <summary>
    /// Stores the touch's world x through the interface camera as the drag anchor.
    /// </summary>
    public override void OnTouchDown(Vector3 touchPos, bool moved = false)
    {
        xStartPos = MultiTouchManager.instance.interfaceCamera.ScreenToWorldPoint(touchPos).x;
    }

     public override void OnTouchUp(bool moved = false)
    {
        GameController.instance.playerObj.turnToZero = true;
    }

    /// <summary>
    /// Maps the drag offset to a turn value in -1..1.
    /// </summary>
    public override void OnTouchDrag(Vector3 touchPos)
    {
        if (!enable)
        {
            return;
        }
        Vector3 touchPos3D = MultiTouchManager.instance.interfaceCamera.ScreenToWorldPoint(touchPos);
        float value = 0;
        if (Global.tempTurn)
        {
            // Here the anchor follows the finger past the limit so reversing reacts at once: with
            // maxDistance 2, anchor 0 and finger at 3, value is 1.5, the anchor moves to 1 and
            // value becomes 1.
            value = (touchPos3D.x - xStartPos) / maxDistance;

            if (value < -1)
            {
                xStartPos += (value + 1) * maxDistance;
                value = -1;
            }
            else if (value > 1)
            {
                xStartPos += (value - 1) * maxDistance;
                value = 1;
            }
        }
        else
        {
            // Here the anchor stays put; the magnitude is capped at 1 and the sign comes from
            // which side of the anchor the finger is on.
            value = Mathf.Abs(touchPos3D.x - xStartPos) / maxDistance;
            if (value > 1)
            {
                value = 1;
            }
            if (touchPos3D.x < xStartPos)
            {
                value *= -1;
            }
        }
        GameController.instance.playerObj.turnValue = value;
    }
}
