/*
 * Builds the post-race results screen and pays out its soft-currency rewards. On enable it works
 * out money from distance, near misses and time spent fast, and credits the total according to the
 * play mode. It also records stats, achievements and experience, and lays out the rows. Update
 * then counts the four money labels up one after another and plays an animated add for extra
 * rewards. Button handlers go through InvokeAfterCounting, which cuts the count short before
 * acting. The rewarded-video and purchase flows freeze time, block the UI, and credit money from
 * ad and shop event handlers that OnEnable, Watch and Buy subscribe and OnDisable removes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using LoggerGame;
using MIVEFEN.Ads;

/// <summary>
/// Unity component that drives the results window; Unity runs OnEnable before Start, so the money
/// counts that Start's StartCounting needs are already set when it runs.
/// </summary>
public class ResultWindow : MonoBehaviour
{
    /// <summary>
    /// Shown when the stage's bonus objective was met; bonusNoReceived is shown when it was not.
    /// Both live under storeEndVipModeReward, which is only toggled in story mode.
    /// </summary>
    public GameObject bonusReceived;
    public GameObject bonusNoReceived;

    public GameObject storeEndVipModeReward;

    /// <summary>
    /// Free-bonus video button, visible only while a rewarded video is ready and the device is
    /// online; ShowBonus, UnlockMenu and OnEnable each refresh it.
    /// </summary>
    public GameObject freeBonus;

    /// <summary>
    /// Every object in winText is shown on a win and hidden on a loss; loseText does the opposite.
    /// </summary>
    public GameObject[] winText;
    public GameObject[] loseText;
	public TextMesh moneyText;
	public TextMesh premiumText;
	public TextMesh scoreText;
	public TextMesh overallDistance;
	public TextMesh overallDistanceMoney;
	public TextMesh overtakes;
	public TextMesh overtakesMoney;
	public TextMesh over100;
	public TextMesh over100Money;

    public TextMesh wrongWay;

    public TextMesh wrongWayMoney;
    /// <summary>
    /// Shows totalMoney, the running sum of everything this screen has credited.
    /// </summary>
    public TextMesh endMoney;
	public TextMesh doubleMoney;

	public TextMesh twitReward;
	public TextMesh videoText;
	public TextMesh twitterText;
    public TextMesh purchaseText;
    public TextMesh priceText;

    public TextMesh doubleVideoText;
	public TextMesh expText;

    public TextMesh stageRewardText;

    public TextMesh bonusValueText;


    [SerializeField] private GameObject restartButton;
    [SerializeField] private GameObject nextStageButton;
    [SerializeField] private GameObject shopButton;

    [SerializeField]
    private TextMesh iapText;
    
    public GameObject highScore;
    public GameObject videoButton;
    public GameObject reviveButton;
    public GameObject reviveNotActive;
    public GameObject purchaseButton;

    public GameObject twitterPopup;
    public GameObject wrongWayPanel;

    [SerializeField] private MissionUI _Mission;
    [SerializeField] private StageMissions stageMissions;

    /// <summary>
    /// Purchase-button variants: the Active set is hidden and the NoActive set shown once the
    /// double-cash offer is owned (UpdateDoubleMoney) or the double-cash video has paid out
    /// (doubleWatch arrays in afterWatch).
    /// </summary>
    public GameObject[] doubleAdActive;
    public GameObject[] doubleAdNoActive;
    public GameObject[] doubleWatchActive;
    public GameObject[] doubleWatchNoActive;

    public TextMesh buttonVideoAdSoftStory;

    /// <summary>
    /// Static flag cleared in Awake and set after a rewarded video is dismissed or has paid, so
    /// code outside this window can tell that the screen was reopened after a video.
    /// </summary>
    public static bool      s_IsAfterVideo = false;

	/// <summary>
	/// Values currently shown by the count-up animation; each climbs toward its matching
	/// ...MoneyCount field.
	/// </summary>
	private float overallDistanceCurr, overtakesCurr, over100Curr, wrongWayCurr, totalMoneyCurr;
	/// <summary>
	/// The ...MoneyCount fields hold the full amount for the race, and the session... fields hold
	/// the part added since the previous enable. additionalMoney adds up animated adds that were
	/// flagged as additional.
	/// </summary>
	private int overallDistanceMoneyCount, overtakesMoneyCount, over100MoneyCount, totalMoneyCount, additionalMoney,
	sessionDistanceMoney, sessionOvertakesMoney, sessionOver100Money, sessionTotalMoney, sessionAdditionalMoney;

	/// <summary>
	/// addingMoney/addingFrameCount/moneyCount/addedMoney run the animated add in Update;
	/// creditMoneyBalance makes that add also credit the wallet when it finishes.
	/// </summary>
	private bool doubleCash, doubleCashBought, addingMoney, creditMoneyBalance, additionalMoneyCounting;
	private int addingFrameCount, currentFrame, moneyCount, startMoneyBalance;
	private float addedMoney;

    public CoinController coinTop;
    public CoinController coinMiddle;
    public CoinController coinBottom;

	private ScorePhase scorePhase = ScorePhase.none;
    /// <summary>
    /// Counting rate in money units per second; StartCounting and every phase change overwrite it,
    /// so the starting 250 is never used for counting.
    /// </summary>
    private float speed = 250f;
	/// <summary>
	/// Total count-up time in seconds, split evenly over four phases, so each phase lasts about
	/// 1.116 / 4 = 0.279 s however large its number is.
	/// </summary>
	private float time = 1.116f;
	/// <summary>
	/// Once the double-cash video has paid, checkInetStuff stops resetting the video button and its
	/// "no video" text.
	/// </summary>
	private bool doubleWatchActivated;
    public bool clickWatchWideo = false;
    /// <summary>
    /// Running total shown in endMoney; AddToTotalMoney and AddTotalMoney raise it, and leaving for
    /// the menu resets it to 0.
    /// </summary>
    public int totalMoney = 0;

    public MultiplayerPagination multiplayerPagination;

    public void Show()
	{
		gameObject.SetActive(true);
	}

    /// <summary>
    /// Reads the soft balance before any of this screen's credits and clears the after-video flag
    /// for the new screen.
    /// </summary>
    private void Awake() 
    {
        startMoneyBalance = (int)ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft);
        s_IsAfterVideo = false;
    }

    // Use this for initialization
    void Start ()
	{
        // Resets the double-cash flags, then starts the count-up with the counts OnEnable has just
        // computed.
        doubleCash = false;
        doubleWatchActivated = false;
        StartCounting();
	}

    /// <summary>
    /// Reports the race to the leaderboard and achievement manager. This happens only while logged
    /// in, and achievements are skipped in free mode and daily races. Each ladder works downward:
    /// reaching a tier also sets every lower tier, so a max speed of 170 sets Speed166, Speed120
    /// and Speed101, and a score of 300000 sets Points250 down to Points10.
    /// </summary>
    private void CheckAchivementsAndLeaderboards()
    {
        // The multiplayer score is submitted only for a won multiplayer race.
        if (GPSManager.instance.IsLoggedIn() && Global.isMultiplayerMode && GameController.instance.StageWon)
        {
            GPSManager.instance.AddScoreMultiplayer();
        }

        if (GPSManager.instance.IsLoggedIn() && Global.playModeType != Global.PlayModeType.free_mode && Global.playModeType != Global.PlayModeType.daily_race)
        {
            
            if (GameController.instance.playerObj.maxSpeedInGame >= 205)
            {
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Speed205);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Speed185);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Speed166);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Speed120);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Speed101);
            }
            else if (GameController.instance.playerObj.maxSpeedInGame >= 185)
            {
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Speed185);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Speed166);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Speed120);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Speed101);
            }
            else if (GameController.instance.playerObj.maxSpeedInGame >= 166)
            {
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Speed166);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Speed120);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Speed101);
            }
            else if (GameController.instance.playerObj.maxSpeedInGame >= 120)
            {
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Speed120);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Speed101);
            }
            else if (GameController.instance.playerObj.maxSpeedInGame >= 101)
            {
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Speed101);
            }

            if (GameController.instance.playerObj.overTaked >= 60)
            {
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes60);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes40);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes20);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes5);
            }
            else if (GameController.instance.playerObj.overTaked >= 40)
            {
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes40);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes20);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes5);
            }
            else if (GameController.instance.playerObj.overTaked >= 20)
            {
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes20);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes5);
            }
            else if (GameController.instance.playerObj.overTaked >= 5)
            {
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes5);
            }

            if (GameController.instance.score >= 1000000)
            {
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points1000);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points500);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points250);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points150);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points80);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points55);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points25);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points10);
            }
            else if (GameController.instance.score >= 500000)
            {
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points500);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points250);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points150);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points80);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points55);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points25);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points10);
            }
            else if (GameController.instance.score >= 250000)
            {
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points250);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points150);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points80);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points55);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points25);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points10);
            }
            else if (GameController.instance.score >= 150000)
            {
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points150);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points80);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points55);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points25);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points10);
            }
            else if (GameController.instance.score >= 80000)
            {
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points80);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points55);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points25);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points10);
            }
            else if (GameController.instance.score >= 55000)
            {
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points55);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points25);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points10);
            }
            else if (GameController.instance.score >= 25000)
            {
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points25);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points10);
            }
            else if (GameController.instance.score >= 10000)
            {
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points10);
            }

            // Each fast-overtake counter has two tiers. For example, 20 overtakes above 130 sets
            // only Overtakes15Speed130, while 35 or more sets both.
            if (GameController.instance.playerObj.overTakedOver130 >= 35)
            {
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes15Speed130);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes35Speed130);
            }
            else if (GameController.instance.playerObj.overTakedOver130 >= 15)
            {
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes15Speed130);
            }

            if (GameController.instance.playerObj.overTakedOver170 >= 25)
            {
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes25Speed170);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes10Speed170);
            }
            else if (GameController.instance.playerObj.overTakedOver170 >= 10)
            {
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes10Speed170);
            }

            if (GameController.instance.playerObj.overTakedOver205 >= 30)
            {
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes30Speed205);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes5Speed205);
            }
            else if (GameController.instance.playerObj.overTakedOver205 >= 5)
            {
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes5Speed205);
            }
        }
    }

    public void ShowBonus()
    {
        // Handler for the rewarded-video-loaded event: the free-bonus button appears only when a
        // video is ready and the device is online.
        freeBonus.SetActive(AdManager.Instance.IsRewardedVideoReady() && Connectivity.IsInternetConnected());
    }

    /// <summary>
    /// Runs each time the window is activated. It wires up the ad handlers, picks the buttons,
    /// computes experience and money, credits the wallet, updates stats and achievements, and
    /// finally starts the connectivity poll.
    /// </summary>
    void OnEnable ()
	{
        // These three handlers stay subscribed for the whole time the window is enabled and are
        // removed in OnDisable; afterWatch is subscribed separately in Watch.
        AdManager.RewardedVideoReceivedRewardEvent += afterWatch2Success;
        AdManager.RewardedVideoReceivedEvent += ShowBonus;
        AdManager.RewardedVideoDismissedEvent += UnlockMenu;

        clickWatchWideo = false;

        
        // A won story stage below stage ID 59 offers Next Stage instead of Restart; any other
        // result offers Restart.
        if (Global.isStoryMode && GameController.instance.StageWon && StageController.s_currentStageID < 59) 
        {
            if (nextStageButton) 
            {
                nextStageButton.SetActive(true);
            }

            if (restartButton) 
            {
                restartButton.SetActive(false);
            }
        }
        else 
        {
            if (nextStageButton) 
            {
                nextStageButton.SetActive(false);
            }
            
            if (restartButton) 
            {
                restartButton.SetActive(true);
            }
        }

        // While the menu tutorial progress pref is 1, the next-stage and shop buttons are hidden
        // whatever the result was.
        if (PlayerPrefs.GetInt("MenuTutorialProgress") == 1)
        {
            if (nextStageButton) 
            {
                nextStageButton.SetActive(false);
            }

            if (shopButton) 
            {
                shopButton.SetActive(false);
            }
        }

        freeBonus.SetActive(AdManager.Instance.IsRewardedVideoReady() && Connectivity.IsInternetConnected());

        foreach(GameObject item in winText)
        {
            item.SetActive(GameController.instance.StageWon);
        }

        foreach(GameObject item in loseText)
        {
            item.SetActive(!GameController.instance.StageWon);
        }

		AnalyticsManager.AddGameResult(GameController.instance.StageWon);


		float exp = 0;

		if (Global.isStoryMode)
		{
			// Stars are counted only on a win, from the stage ID and race time; a loss gives 0
			// stars, so story experience stays 0.
			int stars = GameController.instance.StageWon ? InGameTSVManager.instance.GetStars (StageController.s_currentStageID, GameController.instance.gameTime) : 0;

			bool specialMissionCompleted = false;

			// Stops at the first available mission whose progress meets its goal; any such mission
			// counts as the special mission being completed.
			foreach (StageMission mission in StageController.Current.AvailableMissions)
			{
				if (mission.IsAvailable && mission.IsFinished(mission.Progress)) 
				{
					specialMissionCompleted = true;
					break;
				}
					
			}

			if (stars > 0) 
			{
				// In story mode this only computes the value to display; the multiplayer and VIP
				// branches further down also call AddExp... to grant it.
				exp = PlayerLevelManager.GetExpForStoryMode (StageController.s_currentStageID, GameController.instance.StageWon, stars, specialMissionCompleted);
			}
		}
		else if (Global.isMultiplayerMode) 
		{
			exp = PlayerLevelManager.GetExpForMultiplayerMode (StageController.s_currentStageID, GameController.instance.StageWon);
		}
		else if (Global.isVipMode) 
		{
			exp = PlayerLevelManager.GetExpForVipMode (StageController.s_currentStageID, GameController.instance.StageWon);
		}

		expText.text = "+ " + exp;

        if (Global.isMultiplayerMode) 
        {
            multiplayerPagination.gameObject.SetActive(true);
        }
        else if (Global.isStoryMode)
        {
            // Story bonus objective: the reward is looked up through the stage's objective key. It
            // is added to the shown total and the wallet only when the stage was won and the bonus
            // was earned.
            storeEndVipModeReward.SetActive(ModeManager.Instance.objectivesController.bonusAvailable);
            if (ModeManager.Instance.objectivesController.bonusAvailable)
            {
                int objKey = InGameTSVManager.instance.GetBonusObjectiv(StageController.s_currentStageID);
                int objValue = InGameTSVManager.instance.GetBonusObjReward(objKey);
                bonusValueText.text = objValue.ToString();
                bonusReceived.SetActive(ModeManager.Instance.objectivesController.addSpecialBonus);
                bonusNoReceived.SetActive(!ModeManager.Instance.objectivesController.addSpecialBonus);
                if (GameController.instance.StageWon && ModeManager.Instance.objectivesController.addSpecialBonus)
                {
                    AddToTotalMoney(objValue);
                    ShopManager.instance.CreditBalance(objValue, ShopManager.CurrencyType.soft);
                }
            }
        }

		// Starts from the no-video state; checkInetStuff turns the video and revive buttons on
		// once a video is cached.
		additionalMoney = 0;
		videoButton.SetActive(false);
		reviveButton.SetActive(false);
		reviveNotActive.SetActive(true);
        videoText.text = Translations.Get("summaryMenu_noVideoAvaible");
        videoText.gameObject.SetActive(true);
        // Distance is stored in the "distanceTravelled" stat divided by 1000.
        Global.AddToScore("distanceTravelled", GameController.instance.distanceTravelled/1000);
        Global.AddToScore("nearMisses", GameController.instance.playerObj.overTaked);
        Global.AddToScore("crashesTotal", GameController.instance.crashes);
        Global.UpdateScore("maxSpeed", GameController.instance.playerObj.maxSpeedInGame);
        CheckAchivementsAndLeaderboards();
        

		scoreText.text = ((int)GameController.instance.score).ToString();
		overallDistance.text = GameController.instance.distanceTravelled.ToString() + " m";
		
		over100.text = GameInterface.ChangeFloat(GameController.instance.over100Time, 2).ToString() + " s";
		overtakes.text = GameController.instance.playerObj.overTaked.ToString();

        // Story mode stacks the optional stat rows down from the overtakes row, 40 units per
        // visible row. A near-miss mission hides the overtakes row and leaves its slot free for
        // the next row.
        if (Global.isStoryMode)
        {
            Vector3 startPos = overtakes.transform.parent.position;
            Vector3 offset = new Vector3(0, -40, 0);
            bool missionsHide = false;
            bool oneWheelRaceHide = false;
            bool wrongWayHide = false;
            foreach (var m in StageController.Current.AvailableMissions)
            {
                if (m.Type == MissionType.NEAR_MISS)
                {
                    missionsHide = true;
                }
                else if (m.Type == MissionType.ONE_WHEEL)
                {
                    oneWheelRaceHide = true;
                }
                else if (m.Type == MissionType.WRONG_WAY)
                {
                    wrongWayHide = true;
                }
            }
            
            if (missionsHide)
            {
                overtakes.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                startPos += offset;
            }

            // The wrong-way row is positioned only in two_line mode, and is hidden when a
            // wrong-way mission is present.
            if (Global.playModeType == Global.PlayModeType.two_line)
            {
                if (wrongWayHide)
                {
                    wrongWay.transform.parent.gameObject.SetActive(false);
                }
                else
                {
                    wrongWay.transform.parent.gameObject.SetActive(true);
                    wrongWay.transform.parent.position = startPos;
                    startPos += offset;
                }
            }
            }

		int money = (int)ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft);

		moneyText.text = money.ToString();
        if (premiumText != null) {
            premiumText.text = ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard).ToString();
        }


		// Distance money leaves out distance ridden on one wheel and divides the rest by the
		// stage's cash distance. For example, (5000 − 1000) / 20 gives 200. The session value
		// subtracts the previous count, so on the first enable (count 0) it equals the full
		// amount.
		sessionDistanceMoney = (int)((GameController.instance.distanceTravelled - OneWheelDrivingButton.s_DistanceTravelled) / InGameTSVManager.instance.CashDistance(StageController.s_currentStageID)) - overallDistanceMoneyCount;
		overallDistanceMoneyCount = (int)((GameController.instance.distanceTravelled - OneWheelDrivingButton.s_DistanceTravelled) / InGameTSVManager.instance.CashDistance(StageController.s_currentStageID));

        // The near-miss rate is the stage rate plus the car's bonus minus 1. For example, 3 + 1.5
        // − 1 = 3.5, and 12 near misses give (int)42.
        float mul = InGameTSVManager.instance.CashNearMiss(StageController.s_currentStageID) + GarageController.CurrentCarInfo.nearMissBonus - 1;
		sessionOvertakesMoney = (int)(GameController.instance.playerObj.overTaked * mul) - overtakesMoneyCount;
		overtakesMoneyCount = (int)(GameController.instance.playerObj.overTaked * mul);

        mul = InGameTSVManager.instance.CashFast(StageController.s_currentStageID) + GarageController.CurrentCarInfo.speedingBonus - 1;
		// Same scheme for time spent fast: seconds multiplied by the stage's fast rate plus the
		// car's speeding bonus minus 1, truncated to int.
		sessionOver100Money = (int)(GameController.instance.over100Time * mul) - over100MoneyCount;
		over100MoneyCount = (int)(GameController.instance.over100Time * mul);

        mul = InGameTSVManager.instance.CashWrongWay(StageController.s_currentStageID) + GarageController.CurrentCarInfo.wrongWayBonus - 1;

		sessionTotalMoney = sessionDistanceMoney + sessionOvertakesMoney + sessionOver100Money;
		// totalMoneyCount is the figure the count-up animates to; it does not include the doubling
		// or the race-bonus factor applied before crediting.
		totalMoneyCount = overallDistanceMoneyCount + overtakesMoneyCount + over100MoneyCount;

        int modeMoney = 0;

        // Story mode pays here directly. The session money is doubled if either double-money pref
        // is 1, then scaled by the level cap's race bonus, for example 200 × 2 × 1.25 = 500, and
        // then credited.
        if (Global.isStoryMode)
        {
            if (PlayerPrefs.GetInt("doubleMoney", 0) == 1 || PlayerPrefs.GetInt("doubleMoneyNoAds", 0) == 1) 
            {
                sessionTotalMoney *= 2;
            }

            sessionTotalMoney = (int)(sessionTotalMoney * InGameTSVManager.instance.GetVipModeLevelCap().GetBonusRace());

            ShopManager.instance.CreditBalance(sessionTotalMoney, ShopManager.CurrencyType.soft);

            AddToTotalMoney(sessionTotalMoney);
        }
        else if (Global.isMultiplayerMode)
        {
            modeMoney = ModeManager.Instance.multiplayerController.GetRewardSoft();
        }
        else if (Global.isVipMode)
        {
            // VIP mode pays a fixed win or lose reward taken from VipModeWindows.
            modeMoney = (GameController.instance.StageWon ? VipModeWindows.rewardWin : VipModeWindows.rewardLose);
        }

        // modeMoney is 0 in story mode, so these additions only change multiplayer and VIP totals.
        totalMoneyCount += modeMoney;
        sessionTotalMoney += modeMoney;

		// Other modes grant experience and then credit the session money plus the mode reward,
		// with the same doubling and race-bonus factor that story mode uses.
		if (!Global.isStoryMode) {
			if (Global.isMultiplayerMode) 
			{
				PlayerLevelManager.Instance.AddExpForMultiplayerMode (StageController.s_currentStageID, GameController.instance.StageWon);
			}
			else if (Global.isVipMode) 
			{
				PlayerLevelManager.Instance.AddExpForVipMode (StageController.s_currentStageID, GameController.instance.StageWon);
			}
			
            int total = sessionTotalMoney;

			if (PlayerPrefs.GetInt("doubleMoney", 0) == 1 || PlayerPrefs.GetInt("doubleMoneyNoAds", 0) == 1) 
			{
				total = sessionTotalMoney * 2;
			}

            total = (int)(total*InGameTSVManager.instance.GetVipModeLevelCap().GetBonusRace());

			ShopManager.instance.CreditBalance(total, ShopManager.CurrencyType.soft);

            AddToTotalMoney(total);
            if (Global.isMultiplayerMode) 
            {
                stageRewardText.text = "+ " + modeMoney.ToString();
            }
            else
            {
                stageRewardText.text = "+ " + modeMoney.ToString();
            }
		
		}

		// Restarts the count-up from the distance phase; Start then resets the displayed values
		// and sets the first rate.
		scorePhase = ScorePhase.overallDistance;

        // Polls connectivity and ad state every 5 seconds after a 0.1 s delay, until a cached
        // video lets checkInetStuff cancel it.
        InvokeRepeating("checkInetStuff", 0.1f, 5f);

        endMoney.text = totalMoney.ToString();
        buttonVideoAdSoftStory.text = InGameTSVManager.instance.VideoAdSoftStory(StageController.s_currentStageID).ToString();
	}

    /// <summary>
    /// Adds to the shown total at once, without animation and without touching the wallet; callers
    /// credit ShopManager themselves.
    /// </summary>
    public void AddToTotalMoney(int money)
    {
        totalMoney += money;
        endMoney.text = totalMoney.ToString();
    }

    /// <summary>
    /// Creates a copy of the template for each mission, placed under the template's parent. For y =
    /// −70 × (len − i − 1) with three missions, the rows sit at −140, −70 and 0, so the last
    /// mission is at the top. Each icon is taken from missionSprites using the mission type's enum
    /// value as the index.
    /// </summary>
    private void ShowMissions() 
    {
        int len = StageController.Current.AvailableMissions.Length;
        int i = 0;
        foreach(StageMission mission in StageController.Current.AvailableMissions)
        {
            MissionUI tmp = Instantiate(_Mission);
            tmp.transform.SetParent(_Mission.transform.parent);
			tmp.transform.localPosition = new Vector3(0, (float)(-70 * (len - i - 1)), 0);
            tmp.Set(mission.MissionName.Replace(Environment.NewLine, " ").ToUpper(), mission.Condition, mission.Progress, stageMissions.missionSprites[(int)mission.Type]);
			tmp.gameObject.SetActive(true);

            i++;
        }
    }

	/// <summary>
	/// Writes one block per race to the game logger: car, distance to two decimals, difficulty,
	/// race duration, session cash, and score and near misses with group separators.
	/// </summary>
	void LogToFile()
	{
		var log = string.Format("Car ID = {0}\n" +
			"Distance = {1}\n" +
			"Difficulty = {2}\n" +
			"Time = {3}\n" +
			"Cash = {4}\n" +
			"Points = {5}\n" +
			"Near Misses = {6}\n" +
			"----------------------\n",
			PlayerCarControl.carID,
			GameController.instance.distanceTravelled.ToString("F2"),
			InGameTSVManager.Difficulty.CurrentDifficulty,
			LoggerGame.Logger.Instance.RaceDuration,
			sessionTotalMoney,
			GameController.instance.score.ToString("N0"),
			GameController.instance.playerObj.overTaked.ToString("N0"));

		LoggerGame.Logger.Instance.Log(log);
	}

    /// <summary>
    /// Removes every ad handler this window can subscribe, including afterWatch from Watch, so a
    /// disabled window gets no reward callbacks.
    /// </summary>
    void OnDisable()
    {
        AdManager.RewardedVideoReceivedRewardEvent -= afterWatch2Success;
        AdManager.RewardedVideoReceivedRewardEvent -= afterWatch;
        AdManager.RewardedVideoDismissedEvent -= UnlockMenu;

        AdManager.RewardedVideoReceivedEvent -= ShowBonus;
    }

	/// <summary>
	/// Picks the double-cash offer label from the purchase prefs. When both double money and no-ads
	/// are owned, or the combined pref is set, it swaps in the owned-state objects and sets
	/// doubleCashBought, which BuyDoubleMoney checks before acting.
	/// </summary>
	void UpdateDoubleMoney ()
	{	
		doubleMoney.text = Translations.Get("summaryMenu_doubleCashForever");

		if (PlayerPrefs.GetInt("doubleMoney", 0) == 1 && PlayerPrefs.GetInt("noAds", 0) == 0) 
		{
			doubleMoney.text = "NO ADS FOREVER";
		}
		else if (PlayerPrefs.GetInt("doubleMoney", 0) == 0 && PlayerPrefs.GetInt("noAds", 0) == 1) 
		{
			doubleMoney.text = "DOUBLE CASH FOREVER";
		}
		else if (PlayerPrefs.GetInt("doubleMoney", 0) == 1 && PlayerPrefs.GetInt("noAds", 0) == 1 || PlayerPrefs.GetInt("doubleMoneyNoAds", 0) == 1) 
        {
            for (int i = 0; i < doubleAdActive.Length; i++) 
            {
                doubleAdActive[i].SetActive(false);
            }

            for (int i = 0; i < doubleAdNoActive.Length; i++) 
            {
                doubleAdNoActive[i].SetActive(true);
            }
            doubleCashBought = true;
		}
        if (!Global.isStoryMode)
        {
            // Outside story mode the button shows twice the counted total with group separators
            // (1234 becomes 2,468 in an English culture), followed by a rich-text quad for an
            // icon.
            doubleVideoText.text = Translations.Get("button_getDoubleCash_new") + " " + (totalMoneyCount * 2).ToString("N0") + "<quad material=1 size=65/>";
        }
	}

	/// <summary>
	/// Outside story mode, starts an animated add of money that Update runs. In story mode it does
	/// no counting and passes control to the scene's StageSummary.DoubleMoney instead.
	/// </summary>
	void AddTotalMoney(int money, bool additional = false)
	{
        if (Global.isStoryMode)
        {
            FindObjectOfType<StageSummary>().DoubleMoney();
            return;
        }
        totalMoney += money; // the total shown grows by what is credited
        addingMoney = true;
		// Update adds moneyCount / 16 per frame, so the add finishes in about 16 frames; an amount
		// of 0 finishes on the first frame.
		addingFrameCount = 16;
		moneyCount = money;
		addedMoney = 0;
		additionalMoneyCounting = additional;
	}

	/// <summary>
	/// Called after the double-cash purchase: sets creditMoneyBalance so the animated add of
	/// totalMoneyCount also credits the wallet once it finishes, then refreshes the offer and plays
	/// the top coin animation.
	/// </summary>
	void OnPurchaseSuccesed()
	{
		creditMoneyBalance = true;
		AddTotalMoney(totalMoneyCount);
		UpdateDoubleMoney ();
        coinTop.StartAnimation();
    }

	/// <summary>
	/// Resets all displayed counts and sets the first phase rate. For example, a distance count of
	/// 100 gives 100 / 0.279 ≈ 358 units per second, about 6 per frame at 60 fps.
	/// </summary>
	public void StartCounting()
	{
		scorePhase = ScorePhase.overallDistance;
		overallDistanceCurr = 0f;
		overtakesCurr = 0f;
		over100Curr = 0f;
		wrongWayCurr = 0f;
		totalMoneyCurr = 0f;
		speed = overallDistanceMoneyCount / (time / 4f);
	}

	/// <summary>
	/// Keeps the video, revive and purchase buttons in step with connectivity. Offline, both offers
	/// are swapped for "no internet" text. Online, the purchase button comes back, and the video
	/// button appears once a video is cached; then polling stops.
	/// </summary>
	void checkInetStuff()
	{
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            videoButton.SetActive(false);
            reviveButton.SetActive(false);
            reviveNotActive.SetActive(true);
            videoText.text = LocalizationManager.GetText("no_internet");
            videoText.gameObject.SetActive(true);

            purchaseButton.SetActive(false);
            purchaseText.gameObject.SetActive(true);
            if (iapText) {
                iapText.text = LocalizationManager.GetText("no_internet");
            }
        }
        else
        {
            purchaseButton.SetActive(true);
            purchaseText.gameObject.SetActive(false);

            if (!AdManager.Instance.IsRewardedVideoCached() || !Connectivity.IsInternetConnected())
            {
                // After the double-cash video has paid, the video button and its text are left
                // unchanged here.
                if (!doubleWatchActivated) 
                {
                    videoButton.SetActive(false);
                    videoText.text = Translations.Get("summaryMenu_noVideoAvaible");
                    videoText.gameObject.SetActive(true);
                }
                reviveButton.SetActive(false);
                reviveNotActive.SetActive(true);
            }
            else
            {
                CancelInvoke("checkInetStuff");
                videoButton.SetActive(true);
                // Revive is offered only while ReviveWindow allows it and the mode is not
                // time_challenge.
                if(ReviveWindow.CanRevive && Global.playModeType != Global.PlayModeType.time_challenge)
                {
                    reviveButton.SetActive(true);
                    reviveNotActive.SetActive(false);
                }

                videoText.gameObject.SetActive(false);
            }
        }
	}

	// Update is called once per frame
	void Update ()
	{
        if (!Global.isStoryMode && scorePhase == ScorePhase.none && Input.GetKeyDown(KeyCode.Escape) && !GameInterface.instance.loadingWindow.activeSelf) // the story summary takes its back key itself
        {
            Garage();
        }
        // Animated add: moneyCount / addingFrameCount is added each frame. On reaching the amount,
        // the value is clamped, the wallet is credited if creditMoneyBalance is set, and both
        // balance labels are refreshed.
        if (addingMoney)
		{
			addedMoney += (float)moneyCount / addingFrameCount;
			
			if (addedMoney >= moneyCount)
			{
				addedMoney = moneyCount;
				addingMoney = false;

				if (additionalMoneyCounting) 
				{
					additionalMoney += moneyCount;
				}

				if (creditMoneyBalance) 
                {
					ShopManager.instance.CreditBalance(moneyCount, ShopManager.CurrencyType.soft);
					creditMoneyBalance = false;
				}

				moneyText.text = ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft).ToString();
                if (premiumText != null) {
                    premiumText.text = ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard).ToString();
                }

				addedMoney = 0;
			}
            endMoney.text = totalMoney.ToString();
		}


        // The count-up goes distance, then overtakes, then over100, then the total, one phase per
        // frame branch. Each phase sets the next phase's rate when it ends. A count of 0 gives a
        // rate of 0, but 0 >= 0 still moves the phase on in the same frame.
        if (scorePhase == ScorePhase.overallDistance)
		{
			overallDistanceCurr += Time.deltaTime * speed;
			if (overallDistanceCurr >= overallDistanceMoneyCount) 
			{
				overallDistanceCurr = overallDistanceMoneyCount;
				scorePhase = ScorePhase.overtakes;
				speed = overtakesMoneyCount / (time / 4f);
			}

			overallDistanceMoney.text = ((int)overallDistanceCurr).ToString();
		}
		else 
		if (scorePhase == ScorePhase.overtakes) 
		{
			overtakesCurr += Time.deltaTime * speed;

			if (overtakesCurr >= overtakesMoneyCount) 
			{
				overtakesCurr = overtakesMoneyCount;
				scorePhase = ScorePhase.over100;
				speed = over100MoneyCount / (time / 4f);
			}

			overtakesMoney.text = ((int)overtakesCurr).ToString();
		}
		else 
		if (scorePhase == ScorePhase.over100) 
		{
			over100Curr += Time.deltaTime * speed;

			if (over100Curr >= over100MoneyCount) 
			{
				over100Curr = over100MoneyCount;
				scorePhase = ScorePhase.totalMoney;
				speed = totalMoneyCount / (time / 4f);
			}

			over100Money.text = ((int)over100Curr).ToString();
		}
		else
		if (scorePhase == ScorePhase.totalMoney) 
		{
			// The total phase updates no label while counting; when it finishes it refreshes the
			// balances and endMoney and goes to none, which also enables the back key.
			totalMoneyCurr += Time.deltaTime * speed;

			if (totalMoneyCurr >= totalMoneyCount) 
			{
				totalMoneyCurr = totalMoneyCount;
				moneyText.text = ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft).ToString();
                if (premiumText != null) {
                    premiumText.text = ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard).ToString();
                }
				scorePhase = ScorePhase.none;
                endMoney.text = totalMoney.ToString();
			}
		}
		else
		if (scorePhase == ScorePhase.breakCounting) 
		{
			overallDistanceMoney.text = overallDistanceMoneyCount.ToString();
			overtakesMoney.text = overtakesMoneyCount.ToString();
			over100Money.text = over100MoneyCount.ToString();

			scorePhase = ScorePhase.none;
		}
	}

	/// <summary>
	/// Used on every way out to the menu. It ends an unfinished count, allows the rater unless the
	/// menu tutorial is at step 1, and asks for an in-game ad only if the rater did not show. It
	/// then runs the given callback.
	/// </summary>
	public void GoToMenu(System.Action FirstMenu)
	{
		if (scorePhase != ScorePhase.none)
		{
			scorePhase = ScorePhase.breakCounting;
		}

		if(PlayerPrefs.GetInt("MenuTutorialProgress", 0) == 1)
		{
			Global.canShowRater = false;
		}
		else
		{
			Global.canShowRater = true;
		}

		//Show Ad
		Global.showInGameAd = !RaterManager.instance.TryShowing();

        FirstMenu.Invoke();
    }

    public void StageSelect()
    {
        StartCoroutine("StageSelectIE");
    }

    /// <summary>
    /// Coroutine form of leaving for stage select. It does nothing while an ad holds the UI,
    /// creates the next stage after a story win below stage ID 59, and waits one frame before
    /// ending.
    /// </summary>
    private IEnumerator StageSelectIE()
    {
        if (!AdManager.blockUI)
        {
            Global.StageSelectFirst = true;
            if (Global.isStoryMode && GameController.instance.StageWon  && Global.isStoryMode && StageController.s_currentStageID < 59)
            {
                StageController.CreateNextStageFromCurrent();
            }
            totalMoney = 0;
            GoToMenu(GarageEnd);
        }
        yield return null;
    }

    /// <summary>
    /// Back-key and garage exit: ignored while an ad holds the UI, otherwise advances the story
    /// stage as StageSelectIE does and leaves for the main menu.
    /// </summary>
    public void Garage()
    {
        if (AdManager.blockUI)
        {return;}

        if (GameController.instance.StageWon && Global.isStoryMode && StageController.s_currentStageID < 59)
        {
            StageController.CreateNextStageFromCurrent();
        }
        GoToMenu(GarageEnd);
        totalMoney = 0;
    }

    /// <summary>
    /// Clears the achievement manager's cache and loads the loader scene asynchronously with
    /// "MainMenu" as its target; the operation is stored in Global.loadingOperation.
    /// </summary>
    void GarageEnd()
	{
        GPSManager.instance.ResetCache();
		
		Global.sceneToLoad = "MainMenu";
		Global.loadingOperation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("loader_scene");
	}

	/// <summary>
	/// Runs the named method on this component through Invoke, so the string must match a method
	/// name here. If counting is still running, it forces breakCounting and waits 0.5 s of scaled
	/// time so the final values show first.
	/// </summary>
	void InvokeAfterCounting(string action)
	{
		float delay = 0;
		{
			if (scorePhase != ScorePhase.none)
			{
				scorePhase = ScorePhase.breakCounting;
				delay = 0.5f;
			}
		}

		Invoke(action, delay);
	}

	void Restart()
	{
		InvokeAfterCounting("RestartGame");
	}

	void RestartGame()
	{
		GameInterface.instance.Restart();
	}

	void OpenNextStage()
	{
		InvokeAfterCounting("NextStage");
	}

	/// <summary>
	/// Creates the next stage, then restarts through InvokeAfterCounting again; Update has usually
	/// set the phase to none after the earlier break, so this second call normally has no delay.
	/// </summary>
	void NextStage()
	{
		StageController.CreateNextStageFromCurrent();
		Restart();
	}

	/// <summary>
	/// Starts the double-cash purchase unless an ad holds the UI or the offer is already owned.
	/// </summary>
	void BuyDoubleMoney()
	{
        if (AdManager.blockUI)
        {
            return;
        }

		if (doubleCashBought)
		{
			return;
		}

		InvokeAfterCounting("Buy");
	}

	void WatchDoubleMoney()
	{
        if (AdManager.blockUI)
        {
            return;
        }
        
		InvokeAfterCounting("Watch");
	}

    void WatchedVideoReward()
    {
        if (AdManager.blockUI)
        {
            return;
        }

        InvokeAfterCounting("Watch2");
    }

    /// <summary>
    /// Free-bonus video: marks the click so afterWatch2Success pays only for this video, then
    /// freezes game time and blocks the UI until UnlockMenu runs on dismissal.
    /// </summary>
    void Watch2()
    {
        if (AdManager.Instance.IsRewardedVideoReady() && Connectivity.IsInternetConnected())
        {
            clickWatchWideo = true;
            AdManager.RewardedVideoReceivedRewardEvent -= afterWatch; // a double-cash video closed without its reward

            Time.timeScale = 0f;
            AdManager.blockUI = true;
            AdManager.Instance.TryShowRewardedVideo();
        }
    }

    void afterWatch2Success()
    {
        if (!clickWatchWideo) return; clickWatchWideo = false; // only the free bonus video's reward, not the double-cash one's
        // The stage's video reward is shown at once and credited to the wallet directly.
        int money = InGameTSVManager.instance.VideoAdSoftStory(StageController.s_currentStageID);

        AddToTotalMoney(money);
        ShopManager.instance.CreditBalance(money, ShopManager.CurrencyType.soft);

        // The tutorial-video analytics event is sent only during the first session.
        if(Global.SessionsCount == 1)
            AnalyticsManager.tut_rew_ad_watched();

        AnalyticsManager.stage_ad_rewarded();
    }

    /// <summary>
    /// Dismissal handler for every rewarded video: unfreezes time, unblocks the UI, refreshes the
    /// free-bonus button, and marks the screen as after-video. It also sets creditMoneyBalance, so
    /// the next finished animated add credits the wallet.
    /// </summary>
    void UnlockMenu()
    {
        freeBonus.SetActive(AdManager.Instance.IsRewardedVideoReady() && Connectivity.IsInternetConnected());
        AdManager.blockUI = false;
        Time.timeScale = 1f;

        creditMoneyBalance = true;
        s_IsAfterVideo = true;
    }

    void ShareScore()
	{
        InvokeAfterCounting("Share");
	}

    /// <summary>
    /// Product ID passed to the shop and compared with purchase callbacks, so only this product
    /// grants double cash.
    /// </summary>
    const string DoubleMoneyProductID = "com.syrivex.and.best_moto_race.iap.double_cash";

    void Buy()
    {
        // Removing the handler before adding it keeps exactly one subscription however often the
        // purchase is retried.
        ShopManager.purchaseSuccess -= DoubleMoneyPurchased;
        ShopManager.purchaseSuccess += DoubleMoneyPurchased;
        ShopManager.instance.BuyProductID(DoubleMoneyProductID);
    }

    /// <summary>
    /// Ignores other products. On a match it unsubscribes, stores the doubleMoney pref and runs the
    /// purchase-success path.
    /// </summary>
    void DoubleMoneyPurchased(string productId)
    {
        if (productId != DoubleMoneyProductID) return;
        ShopManager.purchaseSuccess -= DoubleMoneyPurchased;
        PlayerPrefs.SetInt("doubleMoney", 1);
        OnPurchaseSuccesed();
    }

    void Share()
    {
        SharePlugin.Share(null, "Best Moto Race", "I rode " + GameController.instance.distanceTravelled + " m with " + GameController.instance.playerObj.overTaked + " near misses: " + (int)GameController.instance.score + " points!", null, false);
    }

    void GoToGarage()
    {
        GameInterface.instance.OpenGarage();
    }

    void OpenShop()
    {
        if (AdManager.blockUI)
        {return;}
        
        InvokeAfterCounting("GoToShop");
    }

    void GoToShop()
    {
        GameInterface.instance.OpenShop();
    }

	/// <summary>
	/// Double-cash video: needs a cached video and a connection. It freezes time, blocks the UI and
	/// subscribes afterWatch once, with the remove-then-add step keeping it to a single
	/// subscription.
	/// </summary>
	void Watch()
	{
        if (AdManager.Instance.IsRewardedVideoCached() && Connectivity.IsInternetConnected())
        {
            Time.timeScale = 0f;
            AdManager.blockUI = true;
            AdManager.RewardedVideoReceivedRewardEvent -= afterWatch;
            AdManager.RewardedVideoReceivedRewardEvent += afterWatch;
            AdManager.Instance.TryShowRewardedVideo();
        }
	}

	/// <summary>
	/// Double-cash reward: unfreezes and unblocks, then starts an animated add of totalMoneyCount
	/// that credits the wallet when it finishes. It swaps in the used-video objects and restarts
	/// the connectivity poll, which the cached video had cancelled.
	/// </summary>
	void afterWatch()
	{
        AdManager.blockUI = false;
        Time.timeScale = 1f;
        AdManager.RewardedVideoReceivedRewardEvent -= afterWatch;

        creditMoneyBalance = true;
        s_IsAfterVideo = true;
		AddTotalMoney(totalMoneyCount);
		doubleCash = true;

        for (int i = 0; i < doubleWatchActive.Length; i++) 
        {
            doubleWatchActive[i].SetActive(false);
        }

        for (int i = 0; i < doubleWatchNoActive.Length; i++) 
        {
            doubleWatchNoActive[i].SetActive(true);
        }

        doubleWatchActivated = true;
		InvokeRepeating("checkInetStuff", 0.1f, 5f);
        coinMiddle.StartAnimation();
	}

	/// <summary>
	/// Phase order that Update steps through. breakCounting forces the final values, and none means
	/// counting is over and the back key is active.
	/// </summary>
	private enum ScorePhase
	{
		overallDistance,
		overtakes,
		over100,
        oneWheel,
		wrongWay,
		totalMoney,
		afterCounting,
		breakCounting,
		none		
	}
}
