/*
 * Drives the stage info panel that slides in from the side of the menu. It registers with
 * StageController on Awake and parks 350 units off its start x. Show and Hide move it with iTween,
 * and SlideCamera keeps the garage camera's viewport fitted between two corner transforms on each
 * tween update. The static selectMode and selectStage actions broadcast mode and stage choices to
 * listeners such as the upgrade-button refresh. PlayStage checks stage completion and recommended
 * gear before handing the race start to MenuController.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class StageMenu : MonoBehaviour
{
	public static Action selectMode;
	public static Action selectStage;

	[SerializeField] private SpriteRenderer _ModeIcon;
	[SerializeField] private Sprite[] _ModesIcons;
	[SerializeField] private SpriteRenderer _MapImage;
	[SerializeField] private Sprite[] _MapImages;
	[SerializeField] private TextMesh _StageTime;
	[SerializeField] private TextMesh _NearMisses;
	[SerializeField] private TextMesh _OneWheel;
	[SerializeField] private TextMesh _WrongWay;
	[SerializeField] private GameObject _StoryModeSelector;
	[SerializeField] private GameObject _CashModeSelector;
	[SerializeField] private GameObject _MultiplayerModeSelector;
	[SerializeField] private GameObject _VipModeSelector;
	[SerializeField] private GameObject _UpgradeButton;
	[SerializeField] private GameObject _Collider;
	[SerializeField] private Color _AvailableMissionColor;
	[SerializeField] private Color _UnavailableMissionColor;
	[SerializeField] private Camera _GarageCamera;
	[SerializeField] private Vector2 minTest;
	[SerializeField] private Vector2 maxTest;
	[SerializeField] private Vector2 center;
	[SerializeField] private Transform _minCornerCamera;
	[SerializeField] private Transform _maxCornerCamera;
	[SerializeField] private GameObject _spawnedCar;
	[SerializeField] private StageMenuBottom _stageBottom;
    public GameObject playButton;
    private float _InitPos;
	private Vector3 _InitPosBox;
	/// <summary>
	/// Set once the gear popup has been shown, so the next PlayStage press goes ahead and hides the
	/// upgrade button.
	/// </summary>
	private bool skipRecomende = false;

	private bool hidden = true;

    /// <summary>
    /// _InitPos must be read before HideImmediate, which places the panel relative to it.
    /// </summary>
    private void Awake()
	{
        StageController.RegisterMStageMenuController(this);
        _InitPos = transform.localPosition.x;
		HideImmediate();
		SlideCamera();
    }

	private void Start()
	{
	}

	private void Update()
	{
	}

	void OnEnable()
	{
		selectMode += RefreshUpgradeButton;
	}

	void OnDisable()
	{
		selectMode -= RefreshUpgradeButton;
	}

	/// <summary>
	/// Sprites are indexed by the enums' integer values, and the stage time is shown without
	/// decimals.
	/// </summary>
	public void UpdateInfo()
	{
		_stageBottom.UpdateReward();
		_ModeIcon.sprite = _ModesIcons[(int)Global.playModeType];
		_MapImage.sprite = _MapImages[(int)Global.sceneType];

		_StageTime.text = InGameTSVManager.instance.StageInitTime(StageController.s_currentStageID).ToString("F0");
	}

	/// <summary>
	/// Info and the pin refresh on every call, but the slide and activation run only when hidden,
	/// so a repeated Show does not restart the tween.
	/// </summary>
	public void Show()
	{
		UpdateInfo();
        StageController.Current.PinSelected();
        if (hidden)
		{
			 
			_stageBottom.Show();
			gameObject.SetActive(true);
			Slide(_InitPos);
			
			_spawnedCar.SetActive(true);

			hidden = false;
		}

		UpdateSelectorMode();
    }

	/// <summary>
	/// Ignored while TutorialProgress is below 3. The garage camera viewport collapses to zero
	/// size, and the panel jumps off-screen at once (duration 0).
	/// </summary>
	public void Hide()
	{
		if(Global.TutorialProgress < 3)
		{
			return;
		}

		UpdateSelectorMode();

        _GarageCamera.rect = new Rect(Rect.zero.position, Rect.zero.size);
		if (!hidden)
		{
			 
			_stageBottom.Show(false,true);
			Slide(_InitPos + 350f, 0);
            StageController.Current.PinSelected(false);
            hidden = true;
		}
		
	}
	 
	/// <summary>
	/// Only the story, VIP and multiplayer selectors follow the Global flags here; the cash
	/// selector is left as it is.
	/// </summary>
	public void UpdateSelectorMode()
	{
		_StoryModeSelector.SetActive(Global.isStoryMode);
		_VipModeSelector.SetActive(Global.isVipMode);
		_MultiplayerModeSelector.SetActive(Global.isMultiplayerMode);
		if(selectMode != null)
			selectMode();
	}

	/// <summary>
	/// Jumps straight to the parked position, refits the camera and stops any running tween.
	/// </summary>
	public void HideImmediate()
	{
		var position = transform.localPosition; 
 
		position.x = _InitPos + 350f;
		transform.localPosition = position;
		SlideCamera();
		iTween.Stop(gameObject);
		_stageBottom.Show(false,true);
		hidden = true;
	}
	 
    /// <summary>
    /// Each row reads "name: target" and is coloured by whether that mission's target is above
    /// zero.
    /// </summary>
    public void SetInfo(float stageTime)
	{
		_StageTime.text = stageTime.ToString("F0");
		 
		_NearMisses.text = string.Format("{0}: {1}", StageController.Current.Overtake.MissionName, StageController.Current.Overtake.ConditionString);
		_NearMisses.color = StageController.Current.Overtake.IsAvailable ? _AvailableMissionColor : _UnavailableMissionColor;
		
		_OneWheel.text = string.Format("{0}: {1}", StageController.Current.OneWheel.MissionName, StageController.Current.OneWheel.ConditionString);
		_OneWheel.color = StageController.Current.OneWheel.IsAvailable ? _AvailableMissionColor : _UnavailableMissionColor;
		
		_WrongWay.text = string.Format("{0}: {1}", StageController.Current.WrongWay.MissionName, StageController.Current.WrongWay.ConditionString);
		_WrongWay.color = StageController.Current.WrongWay.IsAvailable ? _AvailableMissionColor : _UnavailableMissionColor;
		 
		RefreshUpgradeButton();
	}

	/// <summary>
	/// Skipped while no stage is selected (-1). The button shows only in story mode, when the
	/// stage's recommended gear exceeds the current car's overall rating and the gear popup has not
	/// been shown yet.
	/// </summary>
	private void RefreshUpgradeButton()
	{
		if(StageController.s_currentStageID == -1){
			return;
		}
		
		int gearRecommended	= InGameTSVManager.instance.StageGearRecommended(StageController.s_currentStageID);
		int overall 		= GarageController.GetOverall
		(
			GarageController.CurrentCarInfo.speed,
			GarageController.CurrentCarInfo.acceleration,
			GarageController.CurrentCarInfo.brake,
			GarageController.CurrentCarInfo.steer,
			GarageController.CurrentCarInfo.nitro
		);		
		
		_UpgradeButton.SetActive( gearRecommended > overall && !skipRecomende && Global.isStoryMode);
	}

	/// <summary>
	/// Any running tween is stopped first. Duration 0 sets the position directly; otherwise iTween
	/// calls SlideCamera by name on each update.
	/// </summary>
	private void Slide(float targetPos, float duration = 1)
	{
        iTween.Stop(gameObject);
		var position = transform.localPosition;
		if (duration == 0)
		{
            transform.localPosition = new Vector3(targetPos, position.y, position.z);
        } else {
            iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(targetPos, position.y, position.z), "islocal", true, "time", duration, "onupdate", "SlideCamera"));
        }
	}
     
	/// <summary>
	/// Maps both corners to main-camera viewport space, then swaps their y values, so the rect's
	/// min takes the max corner's y and its max the min corner's y.
	/// </summary>
	private void SlideCamera()
	{
		var rect = _GarageCamera.rect;
		Vector3 camMin = Camera.main.WorldToViewportPoint(_minCornerCamera.position);
		Vector3 camMax = Camera.main.WorldToViewportPoint(_maxCornerCamera.position);
		float yTemp = camMin.y;
		camMin = new Vector3 (camMin.x, camMax.y);
		camMax = new Vector3(camMax.x, yTemp);
		rect.min = camMin;
		rect.max = camMax;
		_GarageCamera.rect = rect;
	}
	
	/// <summary>
	/// Listeners of selectMode run before playModeType is set to one_line, so they still see the
	/// previous play mode.
	/// </summary>
	public void SelectMultiplayer()
	{
		_StoryModeSelector.SetActive(false);
		_CashModeSelector.SetActive(false);
		_VipModeSelector.SetActive(false);
		_MultiplayerModeSelector.SetActive(true);

		Global.raceMode = Global.RaceTypeEnum.multiplayer;

		if (selectMode != null)
			selectMode();
		Global.playModeType = Global.PlayModeType.one_line;
	}

	public void SelectedStoreMode()
	{
		_StoryModeSelector.SetActive(true);
		_CashModeSelector.SetActive(false);
		_VipModeSelector.SetActive(false);
		_MultiplayerModeSelector.SetActive(false);

		Global.raceMode = Global.RaceTypeEnum.storeMode;

		if (selectMode != null)
			selectMode();
		Global.playModeType = Global.PlayModeType.one_line;
	}

	public void SelectVipMode()
	{
		_StoryModeSelector.SetActive(false);
		_CashModeSelector.SetActive(false);
		_VipModeSelector.SetActive(true);
		_MultiplayerModeSelector.SetActive(false);

		Global.raceMode = Global.RaceTypeEnum.vipMode;

		if (selectMode != null)
			selectMode();
		Global.playModeType = Global.PlayModeType.one_line;
	}

	/// <summary>
	/// Sets the same storeMode race type as SelectedStoreMode.
	/// </summary>
	private void SelectStoryMode()
	{
		_StoryModeSelector.SetActive(true);
		_CashModeSelector.SetActive(false);
		_VipModeSelector.SetActive(false);
		_MultiplayerModeSelector.SetActive(false);

		Global.raceMode = Global.RaceTypeEnum.storeMode;

		if (selectMode != null)
			selectMode();
		Global.playModeType = Global.PlayModeType.one_line;
	}

	/// <summary>
	/// True once the current stage has any star entry, including 0.
	/// </summary>
	public static bool stageAvailable()
	{
		int stars = PlayerPrefs.GetInt("stage" + (StageController.s_currentStageID), -1);
		return stars != -1;
	}
	  
	private void BackToUpgrade()
	{
		Hide();
		MenuController.instance.BackStageSelect();
	}

    /// <summary>
    /// Notifies stage listeners, such as StageMenuStoreMode.Refresh.
    /// </summary>
    public static void SelectStageAction(){
        if(selectStage != null){
            selectStage();
        }
    }

    /// <summary>
    /// In story mode a completed stage does nothing. An under-geared first press only opens the
    /// gear popup and sets skipRecomende; the next press goes ahead and clears it. VIP mode opens
    /// the VIP screen instead of starting the race.
    /// </summary>
    public void PlayStage()
	{
		AnalyticsManager.tut_map_play();
		
		PlayerPrefs.SetInt("PrivacyPolicy", 1);
		if (Global.isStoryMode && ObjectivesController.StageIsCompleted(StageController.s_currentStageID))
		{
			return;
		}
		int currentCarID	= PlayerPrefs.GetInt("car", 0); 
		CarInfo currentCarInfo = CarInfo.Load(CarsData.instance.cars[currentCarID]);
		int overall 		= GarageController.GetOverall(
			GarageController.CurrentCarInfo.speed,
			GarageController.CurrentCarInfo.acceleration,
			GarageController.CurrentCarInfo.brake,
			GarageController.CurrentCarInfo.steer,
			GarageController.CurrentCarInfo.nitro
		);

		if (InGameTSVManager.instance.StageGearRecommended(StageController.s_currentStageID) > overall && !skipRecomende && Global.isStoryMode)
		{
			skipRecomende = true;
			MenuController.instance.gearLockPopup.gameObject.SetActive(true);
			return;
		}
		skipRecomende = false;

		if (!Global.isVipMode)
		{
			MenuController.instance.StartGame();
			HideImmediate();
			StageController.Current.PinSelected(false);
		} else {
			MenuController.instance.OpenVipMode();
		}
	}

	/// <summary>
	/// In story mode this returns when the stage has no special objective and the next stage
	/// already has a star entry.
	/// </summary>
	public void PlayStageVipMode()
	{
		PlayerPrefs.SetInt("PrivacyPolicy", 1);
		if (Global.isStoryMode && !ObjectivesController.SpecialObjectiveAvailable(StageController.s_currentStageID) && StarsController.GetStarsStatic(StageController.s_currentStageID+1) != -1)
		{
			return;
		}
		MenuController.instance.StartGame();
		HideImmediate();
		StageController.Current.PinSelected(false);
	}
}
