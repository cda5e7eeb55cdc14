/*
 * Fills the pre-race loading screen for the current stage. OnEnable initialises the active mode's
 * controller, then sets titles, opponent cards, map and weather icons and the reward panel from
 * that mode's data. Story, multiplayer and VIP modes each take titles and opponents from their own
 * controller, and multiplayer hides the map, weather and reward parts. Update spins a wheel and
 * shows the scene-load progress as a percentage.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoaderGameplay : MonoBehaviour
{
	[Header ("Title")]
	public LocalizedLabelCanvas titleBig;
	public LocalizedLabelCanvas title1;
	public LocalizedLabelCanvas title2;

	[Header ("Multiplayer")]
	public GameObject multiplayer;
	public GameObject reward;

	[Header ("Body")]
	public PlayerLoader localPlayer;
	public PlayerLoader[] Opponents;
	public MissionLoader mission;

	[Header ("Maps")]
	public Texture2D suburbs;
	public Texture2D desert;
	public Texture2D snow;
	public Texture2D night_city;
	public RawImage iconMap;

	[Header ("Weather")]
	public Sprite snowSprite;
	public Sprite rainSprite;
	public Sprite normalSprite;
	public Image iconWeather;

	[Header ("Reward")]
	public Text soft;
	public Text hard;

	[Header ("Progressbar")]
	public GameObject wheelObject;
	public Text textLoader;

	void OnEnable ()
	{
		// Mode controllers are initialised first because the title and opponent code below reads
		// their carParameter and nearMissRequired.
		if (Global.isStoryMode)
		{
			ModeManager.Instance.objectivesController.Init(StageController.s_currentStageID);
		}
		else if (Global.isMultiplayerMode)
		{
			ModeManager.Instance.multiplayerController.Init(StageController.s_currentStageID);
		}
		else if (Global.isVipMode)
		{
			ModeManager.Instance.vipModeController.Init(StageController.s_currentStageID);
		}
		

		int stageID = StageController.s_currentStageID;

		title1.transform.gameObject.SetActive(!Global.isMultiplayerMode);
		title2.transform.gameObject.SetActive(!Global.isMultiplayerMode);
		multiplayer.SetActive(Global.isMultiplayerMode);
		reward.SetActive(!Global.isMultiplayerMode);

		if (Global.isStoryMode)
		{
			int objectserID = InGameTSVManager.instance.GetObjectiv(stageID);
			int type;

			// A debugType of -1 means no override, so the objective type comes from the stage's
			// objective row.
			if (ObjectivesController.debugType == -1)
			{
				type = InGameTSVManager.instance.GetObjectivesType(objectserID);
			}
			else
			{
				type = ObjectivesController.debugType;
			}

			titleBig.localizationId = MenuController.GetStoreModeTranslation();
			title1.localizationId = MenuController.GetNameModeObjective(type, true);
			// Type 4 fills the description with the stage start time and type 0 with the near-miss
			// count; other types get an empty parameter list.
			if(type == 4)
			{
				title2.localizationParams = new string[]{InGameTSVManager.instance.StageInitTime(StageController.s_currentStageID).ToString()};
				
			}else if (type == 0)
			{
				title2.localizationParams = new string[]{ModeManager.Instance.objectivesController.nearMissRequired.ToString()};
			}
			else
			{
				title2.localizationParams = new string[0];
			}
			title2.localizationId = MenuController.GetDescriptionModeObjective(type);

			titleBig.Refresh();
			title1.Refresh();
			title2.Refresh();

			mission.InitObjective();

			// Opponents is indexed by the controller's car count, so it needs at least that many
			// entries.
			for (int i = 0; i < ModeManager.Instance.objectivesController.carParameter.Count; i++)
			{
				Opponents[i].Init(ModeManager.Instance.objectivesController.carParameter[i]);
			}
		}
		else if (Global.isMultiplayerMode)
		{
			titleBig.localizationId = MenuController.GetMultiplayerModeTranslation();
			titleBig.Refresh();

			for (int i = 0; i < ModeManager.Instance.multiplayerController.carParameter.Count; i++)
			{
				Opponents[i].Init(ModeManager.Instance.multiplayerController.carParameter[i]);
			}
		}else if(Global.isVipMode)
		{
			titleBig.localizationId = MenuController.GetVipModeTranslation();
			title1.localizationId = MenuController.GetTitleVipMode(VipModeWindows.playerAmountLvl > 0);
			title2.localizationId = MenuController.GetDescriptioVipMode(VipModeWindows.playerAmountLvl > 0);
			// Only the zero-level VIP description receives the stage time as a parameter.
			if (VipModeWindows.playerAmountLvl == 0)
			{
				title2.localizationParams = new string[]{VipModeController.stageTime.ToString()};
			}
			
			titleBig.Refresh();
			title1.Refresh();
			title2.Refresh();

			mission.InitVipMode();

			for (int i = 0; i < ModeManager.Instance.vipModeController.carParameter.Count; i++)
			{
				Opponents[i].Init(ModeManager.Instance.vipModeController.carParameter[i]);
			}
		}
		

		localPlayer.Init();

		if (!Global.isMultiplayerMode)
		{
			// A scene type outside these four leaves the map icon as it was.
			switch (Global.sceneType)
			{
				case Global.SceneType.suburbs:
					iconMap.texture = suburbs;
					break;
				case Global.SceneType.desert:
					iconMap.texture = desert;
					break;
				case Global.SceneType.snow:
					iconMap.texture = snow;
					break;
				case Global.SceneType.night_city:
					iconMap.texture = night_city;
					break;
			}
		}

		if (!Global.isMultiplayerMode)
		{
			// Weather stays 0, the normal sprite, when no branch applies, for example a daily race
			// while KIllSwitch.dailyUpdate is off; values above 2 leave the sprite unchanged.
			int weatherType = 0;
			if (Global.isMultiplayerMode)
			{
				int multiplayerID = InGameTSVManager.instance.GetMultiplayerID(StageController.s_currentStageID);
				weatherType = InGameTSVManager.instance.GetMultiplayerWeather(multiplayerID);
			}else if(Global.isVipMode)
			{
				weatherType = VipModeWindows.WeatherLvl;
			}
			else if(Global.playModeType != Global.PlayModeType.daily_race)
			{
				weatherType = InGameTSVManager.instance.GetWeatherID(StageController.s_currentStageID);
			}
			else if(KIllSwitch.dailyUpdate)
			{
				weatherType = DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo.weatherId;
			}

			switch (weatherType)
			{
				case 0:
					iconWeather.sprite = normalSprite;
					break;
				case 1:
					iconWeather.sprite = snowSprite;
					break;
				case 2:
					iconWeather.sprite = rainSprite;
					break;
			}
		}

		// Story mode reads the soft reward from the stage table, multiplayer from the win reward
		// and VIP from VipModeWindows.rewardWin; in any other mode it stays 0.
		int softReward = 0;
		if (Global.isStoryMode)
		{
			softReward = InGameTSVManager.instance.GetReward(StageController.s_currentStageID, 3);
		}
		else if (Global.isMultiplayerMode)
		{
			softReward = ModeManager.Instance.multiplayerController.GetRewordSoftWin();
		}
		else if(Global.isVipMode)
        {
			softReward = VipModeWindows.rewardWin;
        }

		int hardReward = 0;

		// Each reward's parent object is hidden when the amount is 0 or less, so a zero is never
		// shown.
		soft.gameObject.transform.parent.gameObject.SetActive(softReward > 0);
		soft.text = softReward.ToString();

		hard.gameObject.transform.parent.gameObject.SetActive(hardReward > 0);
		hard.text = hardReward.ToString();
	}


	/// <summary>
	/// Looks up the car and five upgrade levels for an AI id and passes them to
	/// GarageController.GetOverall, whose argument order puts steering before nitro.
	/// </summary>
	public int GetOverallAI(int IDAI)
	{
		int carID = InGameTSVManager.instance.GetCarIDMultiplayer(IDAI);

		int speed = InGameTSVManager.instance.GetUpgradeLevelSpeed(IDAI);
		int acc = InGameTSVManager.instance.GetUpgradeLevelAcc(IDAI);
		int brake = InGameTSVManager.instance.GetUpgradeLevelBrake(IDAI);
		int nitro = InGameTSVManager.instance.GetUpgradeLevelNitro(IDAI);
		int steering = InGameTSVManager.instance.GetUpgradeLevelSteering(IDAI);

		return GarageController.GetOverall(carID, speed, acc, brake, steering, nitro);
	}

	void Update()
	{
		Vector3 angles = wheelObject.transform.localEulerAngles;
		angles.z -= 200 * Time.deltaTime;
		wheelObject.transform.localEulerAngles = angles;

		// Progress is scaled to a percentage, so 0.5 shows as 50, with no rounding or suffix.
		textLoader.text = (Global.loadingOperation.progress * 100).ToString();
	}
}
