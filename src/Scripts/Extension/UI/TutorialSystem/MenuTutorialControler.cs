/*
 * Runs the main-menu tutorials, starting when MenuController.exitIAPEntry fires. Progress is kept
 * in the PlayerPrefs key "MenuTutorialProgress" (0, then 1, then 2) and in Global.TutorialProgress
 * (2, then 3), along with several Global flags that other menus read. In the first session,
 * WaitForLoadingToEnd waits for the loader and then walks through hand hints, checking once per
 * frame for the player's action at each step. Later sessions only raise TutorialProgress to 2 and
 * offer the language popup and the starter gift. Separate public entry points open the case shop,
 * multiplayer and daily tutorials once their conditions hold.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuTutorialControler : MonoBehaviour
{
    #region Inspector
    [SerializeField]
    StarterGiftController	starterGiftPopup;
    [SerializeField]
    GameObject				handPlayMenu;
    [SerializeField]
    GameObject				handGarage;
    [SerializeField]
    GameObject				stageMenuContent;
    Animation				contentAnimation;
    [SerializeField]
    StageController			pinStage0;
    [SerializeField]
    StageMenu				stageSidePanels;
    [SerializeField]
    GameObject				XSidePanels;
    [SerializeField]
    GameObject				blendSelectStageUI;
    [SerializeField]
    GameObject				handStageMode;
    [SerializeField]
    GameObject				handPlay;
    [SerializeField]
    GameObject				privacyPolicy;
    [SerializeField]
    GameObject				handGarageSpeed;
    [SerializeField]
    GameObject				shop;
    [SerializeField]
    GameObject				buyPopup;
    [SerializeField]
    GameObject				handGarageSpeedBuy;
    [SerializeField]
    GameObject				multiplayer;
    [SerializeField]
    GameObject				daily;

    #endregion

    void Awake()
	{
		// A first session that is already at progress 1 starts with the garage rather than stage
		// selection.
		if(Global.TutorialProgress == 1 && Global.SessionsCount == 1)
		{
			Global.garageFirst			= true;
			Global.StageSelectFirst		= false;
		}
	}
	
	public void HideShopBlenda()
	{
		shop.SetActive(false);
	}

    /// <summary>
    /// Progress 3 is the gate that TryShowMultiplayerTutorial and DailyTutorialAvailable check.
    /// </summary>
    public static void FinishCaseTutorial()
    {
        Global.TutorialProgress = 3;
    }

    public void HideShopBlend()
    {
        shop.SetActive(false);
    }

    void OnEnable()
	{
		MenuController.exitIAPEntry += StartTutorial;
	}

	void OnDisable()
	{
		MenuController.exitIAPEntry -= StartTutorial;
	}

	void StartTutorial()
	{
		if(Global.SessionsCount == 1)
		{
			StartCoroutine(WaitForLoadingToEnd());
		}
		else 	//If we already started game
		{
			// This only raises progress and never lowers a value of 3.
			if(Global.TutorialProgress < 2) Global.TutorialProgress = 2;
			Global.canShowRater = true;
            StartCoroutine(TryShowLangPopup());
            // A starterGift value of 2 suppresses the gift popup.
            if (KIllSwitch.starterGift != 2) starterGiftPopup.TryGetWithoutAd();
        }
	}

    public void TryShowMultiplayerTutorial()
    {
        // Requires progress 3, the multiplayer tutorial not yet finished, more races than the
        // configured threshold, and a connection; in every other case analytics logs the tutorial
        // as off.
        if (Global.TutorialProgress == 3 &&!Global.FinishMultiplayerTutorial && Global.RacesPlayed > InGameTSVManager.instance.GetTutmulti() && Connectivity.IsInternetConnected())
        {
            multiplayer.SetActive(true);
            Global.menuMultiplayerRunning = true;
            AnalyticsManager.StartMultiplayerTutorial();
        }
        else
        {
            AnalyticsManager.OffMultiplayerTutorial();
        }
    }

    public void TryShowDailyTutorial()
    {
        // While daily quests are waiting, the daily tutorial is marked finished and is never
        // shown.
        if (DailyQuestsManager.WaitForDaily())
        {
            Global.FinishDailyTutorial = true;
            return;
        }
        if (DailyTutorialAvailable())
        {
            Global.menuDayliRunning = true;
            daily.SetActive(true);
        }
    }

    public static bool DailyTutorialAvailable()
    {
     // The race condition means RacesPlayed is at least the threshold; with a threshold of 3,
     // three races qualify.
     return   Global.TutorialProgress == 3 && !Global.FinishDailyTutorial && !(Global.RacesPlayed < InGameTSVManager.instance.GetTutDailyMission());
    }

    public void HideMultiplayerTutorial()
    {
        Global.menuMultiplayerRunning = false;
        multiplayer.SetActive(false);
    }

    IEnumerator TryShowLangPopup()
    {
        while (!Global.loaderDone)yield return null;
        // A missing or empty "lang" key means no language has been chosen yet.
        if (PlayerPrefs.GetString("lang", string.Empty) == string.Empty) MenuController.instance.popupLangTut.SetActive(true);
        yield return null;
    }

    IEnumerator WaitForLoadingToEnd()
    {        
		while(!Global.loaderDone)yield return null;     
        
        // 0 runs the first part and 1 runs the second; 2 or higher runs nothing.
        int tutProgress = PlayerPrefs.GetInt("MenuTutorialProgress", 0);

        if (PlayerPrefs.GetString("lang", string.Empty) == string.Empty) MenuController.instance.popupLangTut.SetActive(true);
        if (tutProgress == 0)
        {
            //First mini tutorial, getting to the game and showing stage selection
            Global.menuTutorialRunning = true;
            while (MenuController.instance.PaneCurrent != MenuController.instance.paneMainMenu) yield return null;
            handPlayMenu.SetActive(true);
            handGarage.SetActive(true);
            while (MenuController.instance.PaneCurrent != MenuController.instance.paneGarage) yield return null;
            handPlayMenu.SetActive(false);

            contentAnimation		= stageMenuContent.GetComponent<Animation>();
            contentAnimation.enabled	= true;
            // Sampling frame 0 puts the stage content in its first pose before it appears, and the
            // stage ID of -1 clears any selected stage.
            contentAnimation.clip.SampleAnimation(contentAnimation.gameObject, 0f);
            StageController.s_currentStageID = -1;
            while (!stageMenuContent.activeInHierarchy)yield return null;

            blendSelectStageUI.SetActive(true);
            contentAnimation.Play();
            // Waits one second before checking isPlaying, then waits for the animation to finish.
            yield return new WaitForSeconds(1f);
            while (contentAnimation.isPlaying)yield return null;

            XSidePanels.SetActive(false);
            stageSidePanels.SelectedStoreMode();
            handStageMode.SetActive(true);
            pinStage0.SelectStage(false);

            while (!Global.isStoryMode)yield return null;
            handStageMode.SetActive(false);
            handPlay.SetActive(true);            
            privacyPolicy.SetActive(true);

            // Progress is saved only after the player reaches story mode.
            PlayerPrefs.SetInt("MenuTutorialProgress", 1);
        }
        else if (tutProgress == 1)
        {
            handPlayMenu.SetActive(false);
            // The coroutine continues only after the gift popup closes.
            if (KIllSwitch.starterGift != 2) starterGiftPopup.Show();
            while (starterGiftPopup.gameObject.activeSelf) yield return null;
			//Second mini tutorial, moving to the game, showing upgrade path
			Global.menuTutorialRunning = true;
			// A pending or visible level-up window ends the tutorial instead of showing the
			// upgrade path.
			if(PlayerLevelManager.Instance.ShouldShowLevelUpWindow || MenuController.instance.playerLevelWindow.isShown)
			{
				ForceTutorialEnd();
            }
			else
			{
				//We start showing run
				Global.garageFirst		= true;
				// The speed hint is shown only if car 0 still has speed upgrades left.
				if(CarsData.carsInfo[0].speed < InGameTSVManager.instance.GetSpeedUpgradesCount(0))
				{
					handGarageSpeed.SetActive(true);
					while(!buyPopup.activeInHierarchy)yield return null;
					handGarageSpeed.SetActive(false);
					handGarageSpeedBuy.SetActive(true);
					while(buyPopup.activeInHierarchy)yield return null;
					handGarageSpeedBuy.SetActive(false);
                    Global.menuCaseRunning = true;
                    shop.SetActive(true);
                }
			
                PlayerPrefs.SetInt ("MenuTutorialProgress", 2);
				Global.canShowRater			= true;          
                Global.menuTutorialRunning 	= false;
            }
        }
    }

    public void TryShowCase()
    {
        // Requires progress 2 and an unfinished shop tutorial.
        if(Global.TutorialProgress == 2 && !Global.FinisShopTutorial)
        {
            Global.menuCaseRunning = true;
            shop.SetActive(true);
        }
    }

    /// <summary>
    /// Hides the garage hints and stores progress 2, so the step tutorial does not resume.
    /// </summary>
    public void ForceTutorialEnd()
    {
        handGarageSpeed.SetActive(false);
        handGarageSpeedBuy.SetActive(false);
        
        PlayerPrefs.SetInt("MenuTutorialProgress", 2);
        Global.canShowRater = true;
        Global.menuTutorialRunning 	= false;
    }
}
