/*
 * Runs the main menu scene: it shows and hides the menu panes, records which pane is current in
 * paneCurrent, and keeps backAction pointing at the handler that undoes the last navigation step,
 * which Back() calls when no higher-priority popup is open. Start runs as a coroutine. It waits
 * for ad management and the IAP entry controller, picks the first screen from static Global flags,
 * and then shows the free-bike, level-up and case windows one after another. The buy, buy-money,
 * one-button and two-button popups keep their callbacks in private fields and replace backAction.
 * Closing them calls SetBackAction, which rebuilds backAction from paneCurrent and from whether
 * the shop pane is active. StartGame turns the chosen map or daily quest into a scene name and
 * starts loading the loader scene asynchronously.
 */
using System;
using System.Collections;
using LUTSystem;
using MIVEFEN.Ads;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuController : MonoBehaviour {

    /// <summary>
    /// Set in Awake, so the most recently awakened MenuController is the one reached through it;
    /// Start itself goes through it to reach caseWindows.
    /// </summary>
    public static MenuController instance;
    public GameObject paneVipMode;
    public GameObject paneMainMenu;
    public GameObject paneGarage;
    public GameObject paneModeSelect;
    public GameObject paneFreeModeSelect;
    public GameObject paneStageSelect;
    /// <summary>
    /// Shown together with the stage select pane and hidden by the main menu, by leaving the garage
    /// and by the steering select pane.
    /// </summary>
    public GameObject _spawnedCar;
    public GameObject paneSceneSelect;
    public GameObject paneOptions;
    public GameObject paneExtraMoney;
    public GameObject paneShop;
    public GameObject paneFreeRide;
    public GameObject buttonBack;
    public GameObject paneLoader;
    public GameObject blend;
    public GameObject buttonShop;
    public GameObject paneDaily;
    public GameObject colliderGO;
    public GameObject loadingNew;
    public GameObject upperBar;
    public GameObject specialOffer;
    public GameObject paneControllsSelect;
    public GameObject paneStageMenu;
    public GameObject popupLangTut;
    public GameObject optionsLanguage;
    public BuyPopupController popupBuy;
    public TwoButtonsPopupController popupTwoButtons;
    public OneButtonPopupController popupOneButton;
    public BuyMoneyPopupController buyMoneyPopupController;
    public TextMesh resetTime;
    public TextMesh dailyQuestTime;
    public TextMesh starterPackTime;
    public GameObject AchievementsBtn;
    public StarterGiftController starterGiftPopup;
    public VideoClaimPopup videoClaimPopup;
    public AvatarPopup avatarPopup;
    public FreeBikePopup freeBikePopup;
    public GearLockPopup gearLockPopup;

    public int highestStage;
    /// <summary>
    /// Static, so it keeps its value across reloads of the menu scene within one run; only
    /// ShowDaily clears it, so Start's first-visit branch repeats until ShowDaily has run once.
    /// </summary>
    private static bool firstTime = true;

    // Player level
    public PlayerLevelWindow playerLevelWindow;
    public PlayerLevelUpBarItem playerLevelUpBarItem;


    public CaseWindows caseWindows;
    public PanStageCamera panStageCamera;
    public GarageController garageController;
    public MenuTutorialControler menuTutorialController;
    public ShopControllerNew shopController;

    /// <summary>
    /// The pane that the shop and extra-money panes hide and later restore, and the pane
    /// SetBackAction reads; it stays null until an Open method or ShowDaily assigns it, and
    /// OpenShop and OpenExtraMoney call SetActive on it, so they need it set first.
    /// </summary>
    private GameObject paneCurrent;

    public GameObject PaneCurrent
    {
        get { return paneCurrent; }
    }

    /// <summary>
    /// Raised only from BackLanguage, after the language pane closes.
    /// </summary>
    public event Action RefreshEvent;

    /// <summary>
    /// Can hold more than one handler: OpenStageSelect chains StageMenu.Hide after BackStageSelect,
    /// and ShowBuyMoneyPopup chains BuyMoneyPopupBack after the caller's cancel action. When it is
    /// null, the last branch of Back does nothing.
    /// </summary>
    public Action backAction;

    [SerializeField] private CurrencyPanel _CurrencyPanel;

    private Action buyConfirmAction;
    private Action buyPopupCancel;
    private Action twoButtonsLeftAction;
    private Action twoButtonsRightAction;
    private Action oneButtonAction;
    /// <summary>
    /// Invoked once per Start, after the IAP entry step, when anything is subscribed.
    /// </summary>
    public static Action exitIAPEntry;

    private bool gpsPopup;
    /// <summary>
    /// Set by ShowFailedPurchase so that Back closes the one-button popup before anything else;
    /// Back and OneButtonPopup clear it.
    /// </summary>
    private bool failedPurchase;

    /// <summary>
    /// While true, CloseCollider leaves colliderGO active, so the blocking collider stays up.
    /// </summary>
    public static bool BlockUI;

    private void Awake()
    {
        instance = this;
        // Each load of the menu scene clears noAds; the shop, the buy-money popup and StartGame
        // set it again.
        Global.noAds = false;
    }

    /// <summary>
    /// Unity runs an IEnumerator Start as a coroutine. firstTimePerma copies the static flag before
    /// ShowDaily can clear it, so the routing below still sees the value from entry.
    /// </summary>
    private IEnumerator Start()
    {
        AnalyticsManager.exitEvent = true;
        LUTSystem.SceneLUT.instance.Disable();
        bool firstTimePerma = firstTime;
        TimeManager.instance.UpdateResetTime(resetTime);

        // Polls once per frame with no timeout, so the rest of the menu setup waits as long as ad
        // management is not ready.
        while (!InGameTSVManager.instance.IsAdManagementReady)
        {
            yield return null;
        }

        while (AIPEntryController.Instance == null)
        {
            yield return null;
        }
        // The condition reduces to "all sessions, or the first session". The yield makes the menu
        // wait until the IAP entry coroutine finishes.
        if (KIllSwitch.iapEntry)
        {
            if (KIllSwitch.iapEntryAllSession || (!KIllSwitch.iapEntryAllSession && Global.SessionsCount == 1))
            {
                yield return StartCoroutine(AIPEntryController.Instance.TryShowAIPEntry());
            }
        }

        if (exitIAPEntry != null)
        {
            exitIAPEntry();
        }


        upperBar.SetActive(true);


        // On the first visit, garageFirst and shopFirst are cleared, so of the routes below only
        // the daily tutorial route can open a pane. ShowDaily opens the daily pane or the main
        // menu.
        if (firstTime)
        {
            Global.garageFirst = false;
            Global.shopFirst = false;

            while (RaterManager.instance.raterWindow.activeInHierarchy)
            {
                yield return null;
            }



            // With no saved language, ShowDaily is not called here. Back on the language popup
            // stores "en" and calls ShowDaily itself.
            if (PlayerPrefs.GetString("lang", string.Empty) != string.Empty)
            {
                ShowDaily();
            }

            ShowResultsOrVideo.s_ShowAdGamplayCount = InGameTSVManager.instance.IngameRotationStart;
        }

        SoundManager.instance.PlayMenuMusic();
        UpdateMoney();


        // Routes in priority order: daily tutorial, garageFirst, shopFirst, then any later visit.
        // StageSelectFirst is cleared first so OpenMainMenu does not jump on to the garage and
        // stage select.
        if (MenuTutorialControler.DailyTutorialAvailable())
        {
            Global.StageSelectFirst = false;
            OpenMainMenu();
        } else 
        if (Global.garageFirst)
        {
            Global.garageFirst = false;
            OpenGarageAfterLoading();
        }
        else if (Global.shopFirst)
        {
            // The main menu opens first so that paneCurrent is the main menu, which OpenShop hides
            // and BackShop restores.
            Global.shopFirst = false;
            OpenMainMenu();
            OpenShop();
        }
        else if (!firstTimePerma)
        {
            OpenMainMenu();
        }

        // Runs before the level-up check so that an open free-bike popup (freeBikePopup.isShown)
        // can hold back the level-up window.
        ChceckFreeBikePopup();


        // The level-up window is tried only while no free-bike popup is shown, and only if the
        // starter gift was claimed or KIllSwitch.starterGift equals 2.
        if (PlayerLevelManager.Instance.ShouldShowLevelUpWindow && !freeBikePopup.isShown)
        {
            if (StarterGiftController.ClaimedStarterGift())
            {
                PlayerLevelManager.Instance.TryShowLevelUpWindow();
            }
            else if (KIllSwitch.starterGift == 2)
            {
                PlayerLevelManager.Instance.TryShowLevelUpWindow();
            }
        }

        // Each wait polls once per frame: first the level window closes, then the case windows may
        // open, and the level bar item appears only after both are gone.
        while (playerLevelWindow.isShown)
            yield return null;

        if (CaseManager.isAvailableCase)
        {
            instance.caseWindows.TryShowCaseWindows();
        }

        while (caseWindows.isShown)
            yield return null;

        playerLevelUpBarItem.Show();
        PlayerLevelManager.Instance.TrySetPlayerLevelUpBarItem();
    }



    public void WatchVideo()
    {
    }

    [Header("Sprite Objective")]
    public Sprite objectives0;
    public Sprite objectives1;
    public Sprite objectives2;
    public Sprite objectives3;
    public Sprite objectives4;
    public Sprite objectives5;

    /// <summary>
    /// Builds the field name from the ID and reads it by reflection. IDs 0 to 5 return objectives0
    /// to objectives5. Type.GetField(string) finds only public fields, so renaming one of these or
    /// making it private breaks the lookup, and any other ID finds no field.
    /// </summary>
    public Sprite GetObjectiveSprite(int ObjectiveID)
    {
        return (Sprite) GetType().GetField("objectives" + ObjectiveID).GetValue(this);

    }
    /// <summary>
    /// Returns translation keys, not display text. The loader flag changes only the keys for IDs 2
    /// and 3 to their "_menu" variants, and unknown IDs fall back to the near-miss key.
    /// </summary>
    public static string GetNameModeObjective(int ObjectiveID, bool loader = true)
    {
        switch (ObjectiveID)
        {
            case 5:
                return "elimination_title";
            case 4:
                return "time_attack";
            case 3:
                return loader?"normal_race_nontraffic_title": "normal_race_nontraffic_title_menu";
            case 2:
                return loader?"normal_race_noncollision_title": "normal_race_noncollision_title_menu";
            case 1:
                return "normal_race";
            case 0:
                return "near_miss_challenge";
            default:
                return "near_miss_challenge";
        }
    }
    public static string GetDescriptionModeObjective(int ObjectiveID)
    {
        switch (ObjectiveID)
        {
            case 5:
                return "elimination_obj";
            case 4:
                return "time_attack_obj";
            case 3:
                return "normal_race_nontraffic_desc";
            case 2:
                return "normal_race_noncollision_desc";
            case 1:
                return "beat_rivals";
            case 0:
                return "near_miss_desc";
            default:
                return "near_miss_desc";
        }
    }
    /// <summary>
    /// Bonus objectives use IDs 0 to 2 only; any other value returns the near-miss key.
    /// </summary>
    public static string GetBonusDescriptModeObjective(int ObjectiveID)
    {
        switch (ObjectiveID)
        {
            case 2:
                return "time_attack_obj";
            case 1:
                return "nocollision_obj";
            case 0:
                return "near_miss_desc";
            default:
                return "near_miss_desc";
        }
    }

    public static string GetStoreModeTranslation()
    {
        return "stageMenu_storyMode";
    }
    public static string GetMultiplayerModeTranslation()
    {
        return "multiplayer_new";
    }
    public static string GetVipModeTranslation()
    {
        return "vip_mode";
    }
    /// <summary>
    /// With ai true the VIP title is the normal race key; otherwise it is the time attack key.
    /// </summary>
    public static string GetTitleVipMode(bool ai)
    {
        if (ai)
        {
            return "normal_race";
        }
        else
        {
            return "time_attack 2";
        }
    }
    public static string GetDescriptioVipMode(bool ai)
    {
        if (ai)
        {
            return "beat_rivals";
        }
        else
        {
            return "time_attack_obj";
        }
    }

    #region Player level
    public void SetPlayerLevelUpBarItem(int playerLevel, int expCurrLvl, int expForLevelUp)
    {
        playerLevelUpBarItem.SetLevelValues(playerLevel, expCurrLvl, expForLevelUp);
    }
    #endregion

    /// <summary>
    /// Removes itself from the rewarded-video event, so each subscription runs once. It then sets
    /// the next ad threshold to the current gameplay counter plus the rotation counter from
    /// InGameTSVManager.
    /// </summary>
    private void WatchedVideo()
    {
        AdManager.RewardedVideoReceivedRewardEvent -= WatchedVideo;
        ShowResultsOrVideo.s_ShowAdGamplayCount = ShowResultsOrVideo.s_GameplayCounter + InGameTSVManager.instance.IngameRotationCounter;
    }

    /// <summary>
    /// When the daily bonus has something to show, the daily pane and blend open. Otherwise the
    /// main menu opens, unless the options pane is active. Whenever the daily pane ends up active,
    /// it becomes paneCurrent and Back claims the reward. firstTime is cleared on every path.
    /// </summary>
    public void ShowDaily()
    {
        DailyBonusController daily = paneDaily.GetComponent<DailyBonusController>();
        bool show = daily.ShowDaily();
        if (show)
        {
            paneDaily.SetActive(true);
            daily.StartCheckingTime();
            blend.SetActive(true);
        }
        else if (!paneOptions.activeSelf)
        {
            OpenMainMenu();
        }
        if (paneDaily.activeSelf)
        {
            paneCurrent = paneDaily;
            backAction = daily.ClaimReward;
        }
        firstTime = false;
    }

    public void ShowDailyLate()
    {
        // Invoke looks the method up by name, so renaming ShowDaily breaks this without a compile
        // error.
        Invoke("ShowDaily", 0.5f);
    }

    private void OnDestroy()
    {
        //if the game object is the last one destroyed, then "instance" will be null
        if (SoundManager.instance != null)
            SoundManager.instance.StopMenuMusic();
    }

    private void CloseCollider()
    {
        if (BlockUI)
            return;
        // Called only through the delayed Invoke in Update.
        colliderGO.SetActive(false);
    }

    void Update()
    {
        // Schedules a new CloseCollider call 0.1 s ahead on every frame while the collider is
        // active and loading is done, so several calls may be pending before it closes.
        if (colliderGO.activeSelf && Global.loaderDone)
        {
            Invoke("CloseCollider", 0.1f);
        }
        // Escape is handled only when the loader pane is hidden and loading is done. Then either
        // the daily pane is open, or no menu tutorial is running (the language popup is allowed),
        // and no multiplayer, daily or case menu flow is running.
        if (Input.GetKeyDown(KeyCode.Escape) && !paneLoader.activeSelf && Global.loaderDone &&
            (paneDaily.activeSelf || ((!Global.menuTutorialRunning || popupLangTut.activeSelf)
            && !Global.menuMultiplayerRunning && !Global.menuDayliRunning && !Global.menuCaseRunning)))
        {
            Back();
        }
    }

    /// <summary>
    /// Handles exactly one thing per call, checked in this order: language popup, failed purchase,
    /// rater window (unless the level window is shown), starter gift, video claim, free bike, gear
    /// lock, case windows, buy-money popup, and finally backAction.
    /// </summary>
    public void Back()
    {
        if (popupLangTut.activeSelf)
        {
            if (PlayerPrefs.GetString("lang", string.Empty) == string.Empty)
            {
                // Storing "en" makes later Starts take the ShowDaily path guarded by the saved
                // language.
                PlayerPrefs.SetString("lang", "en");
            }
            popupLangTut.SetActive(false);
            ShowDaily();
        }
        else if (failedPurchase)
        {
            CloseOneButtonPopup();
            failedPurchase = false;
        }
        else if (RaterManager.instance.raterWindow.activeInHierarchy && !playerLevelWindow.isShown)
        {
            RaterManager.instance.RaterController.RateLater();
        }
        else if (starterGiftPopup.gameObject.activeInHierarchy)
        {
            starterGiftPopup.GetWithoutAd();
        }
        else if (videoClaimPopup.gameObject.activeInHierarchy)
        {
            videoClaimPopup.Claim();
        }
        else if (freeBikePopup.gameObject.activeInHierarchy)
        {
            freeBikePopup.Claim();
        }
        else if (gearLockPopup.gameObject.activeInHierarchy)
        {
            gearLockPopup.Hide();
        }
        else if (caseWindows.gameObject.activeInHierarchy)
        {
            caseWindows.Claim();
        }
        else if (buyMoneyPopupController.gameObject.activeInHierarchy)
        {
            BuyMoneyPopupBack();
        }
        else if (backAction != null)
        {
            backAction();
        }
    }

    public void UpdateMoney()
    {
        _CurrencyPanel.UpdateCurrency(CurrencyPanel.CurrencyToUpdate.both);
    }

    public void OpenMainMenu()
    {
        paneMainMenu.SetActive(true);
        paneGarage.SetActive(false);
        paneStageSelect.SetActive(false);
        _spawnedCar.SetActive(false);
        // The leaderboard slides in only when the menu is not about to continue into the garage or
        // stage select.
        if (!Global.StageSelectFirst && !Global.garageFirst)
        {
            LeaderboardUI.instance.SlideIn(1f);
        }

        paneDaily.SetActive(false);
        blend.SetActive(false);
        loadingNew.SetActive(false);
        upperBar.SetActive(true);
        paneCurrent = paneMainMenu;
        _CurrencyPanel.Show();
        resetTime.transform.parent.gameObject.SetActive(true);
        AchievementsBtn.SetActive(true);
        backAction = ShowExitPopup;
        UpdateMoney();
        OpenMultiplayerLeaderboard();

        // The flag is cleared before use, so this jump through the garage into stage select
        // happens once per setting. OpenStageSelect reads backAction, which ShowExitPopup has just
        // filled.
        if (Global.StageSelectFirst)
        {
            Global.StageSelectFirst = false;
            OpenGarage();
            OpenStageSelect();
        }
    }

    public void OpenMultiplayerLeaderboard()
    {
        // Shows the stored multiplayer leaderboard while the current week is active; otherwise
        // asks GPSManager to retrieve it.
        if (GPSManager.instance.IsCurrentWeekActive)
        {
            GPSManager.instance.ShowLeaderboards(GPSManager.LeaderboardType.Multiplayer);
        }
        else
        {
            GPSManager.instance.RetrieveLeaderboards(GPSManager.LeaderboardType.Multiplayer);
        }
    }

    public void OpenOptions()
    {
        AchievementsBtn.SetActive(false);
        paneOptions.SetActive(true);
        paneCurrent = paneOptions;
        paneMainMenu.SetActive(false);
        LeaderboardUI.instance.SlideOut(1f);
        buttonBack.SetActive(true);
        upperBar.SetActive(true);
        backAction = BackOptions;
    }

    private void BackOptions()
    {
        AchievementsBtn.SetActive(true);
        paneMainMenu.SetActive(true);
        LeaderboardUI.instance.SlideIn(1f);
        paneCurrent = paneMainMenu;
        paneOptions.SetActive(false);
        buttonBack.SetActive(false);
        upperBar.SetActive(true);
        backAction = ShowExitPopup;
    }

    /// <summary>
    /// Back from VIP mode returns through OpenStageSelect.
    /// </summary>
    public void OpenVipMode()
    {
        paneVipMode.SetActive(true);
        paneStageMenu.GetComponent<StageMenu>().Hide();
        LeaderboardUI.instance.SlideOut(0f);
        backAction = OpenStageSelect;
    }

    /// <summary>
    /// Shows the loader pane and hides the menu UI; the garage itself appears only when the
    /// OpeningGarage coroutine finishes waiting.
    /// </summary>
    public void OpenGarage()
    {
        AnalyticsManager.tut_main_screen_play();
        AchievementsBtn.SetActive(false);
        paneLoader.SetActive(true);
        _CurrencyPanel.Hide();
        paneMainMenu.SetActive(false);
        LeaderboardUI.instance.SlideOut(0f);
        upperBar.SetActive(false);
        buttonBack.SetActive(false);
        shopController.gameObject.SetActive(false);
        // Started by name, so StopCoroutine("OpeningGarage") can stop it and a rename must change
        // this string as well.
        StartCoroutine("OpeningGarage");
    }

    IEnumerator OpeningGarage()
    {
        // Polls once per frame until both the car data and the steering data are ready.
        while (!CarsData.IsInitialized || !InGameTSVManager.instance.IsSteeringDataReady)
        {
            yield return null;
        }

        OpenGarageAfterLoading();

    }

    public void OpenGarageAfterLoading()
    {

        paneMainMenu.SetActive(false);
        paneGarage.SetActive(true);
        paneCurrent = paneGarage;
        paneLoader.SetActive(false);
        buttonBack.SetActive(true);
        _CurrencyPanel.Show();
        upperBar.SetActive(true);
        specialOffer.SetActive(true);
        backAction = BackGarage;
    }

    /// <summary>
    /// Resets the GPS cache before showing the multiplayer leaderboard again. OpenMainMenu at the
    /// end assigns the same paneCurrent and backAction once more.
    /// </summary>
    private void BackGarage()
    {
        GPSManager.instance.ResetCache();
        LeaderboardUI.instance.SlideIn(1f);
        GPSManager.instance.ShowLeaderboards(GPSManager.LeaderboardType.Multiplayer);
        paneCurrent = paneMainMenu;
        paneGarage.SetActive(false);
        _spawnedCar.SetActive(false);
        buttonBack.SetActive(false);
        backAction = ShowExitPopup;
        OpenMainMenu();
    }

    private void OpenModeSelect()
    {
        paneModeSelect.SetActive(true);
        paneCurrent = paneModeSelect;
        paneGarage.SetActive(false);
        blend.SetActive(true);
        backAction = BackModeSelect;
    }

    private void BackModeSelect()
    {
        paneGarage.SetActive(true);
        paneCurrent = paneGarage;
        paneModeSelect.SetActive(false);
        blend.SetActive(false);
        backAction = BackGarage;
    }

    public void OpenStageSelect()
    {
        AnalyticsManager.tut_garage_play();
        paneVipMode.SetActive(false);
        // garageCamera is off while stage select is shown and back on in BackStageSelect.
        garageCamera.SetActive(false);
        paneMainMenu.SetActive(false);
        LeaderboardUI.instance.SlideOut(0f);
        paneStageSelect.SetActive(true);
        paneCurrent = paneStageSelect;
        paneGarage.SetActive(false);
        buttonBack.SetActive(true);
        Global.raceMode = Global.RaceTypeEnum.storeMode;
        _spawnedCar.SetActive(true);


        // Delegate equality compares target and method, so a new Action for
        // OpenStageSelectWithSideBars matches a handler for this instance's method. When the
        // previous backAction contained it, the stage menu side bars are shown. backAction must be
        // non-null here, or GetInvocationList throws.
        foreach (var handler in backAction.GetInvocationList())
        {
            if (handler == new Action(OpenStageSelectWithSideBars))
            {
                paneStageMenu.GetComponent<StageMenu>().Show();
            }
        }

        // Back now runs BackStageSelect and then hides the stage menu, in that order.
        backAction = BackStageSelect;
        backAction += paneStageMenu.GetComponent<StageMenu>().Hide;
        paneStageMenu.GetComponent<StageMenu>().UpdateSelectorMode();

        menuTutorialController.TryShowMultiplayerTutorial();
    }

    /// <summary>
    /// A separate method, so a delegate to it can be told apart from one to OpenStageSelect in the
    /// invocation-list check.
    /// </summary>
    public void OpenStageSelectWithSideBars()
    {
        OpenStageSelect();
    }

    public void BackStageSelect()
    {
        paneVipMode.SetActive(false);
        garageCamera.SetActive(true);
        paneCurrent = paneGarage;
        paneGarage.SetActive(true);
        paneStageSelect.SetActive(false);
        paneStageMenu.GetComponent<StageMenu>().Hide();
        backAction = BackGarage;
        menuTutorialController.HideMultiplayerTutorial();
    }

    /// <summary>
    /// Runs the current back chain (normally BackStageSelect plus StageMenu.Hide) and then makes
    /// the next back from the garage go to OpenMainMenuFromGarage instead of BackGarage. backAction
    /// must not be null.
    /// </summary>
    public void OpenGarageFromStageSelect()
    {
        backAction();
        backAction = OpenMainMenuFromGarage;
    }

    public void OpenMainMenuFromGarage()
    {
        paneGarage.SetActive(false);
        _spawnedCar.SetActive(false);
        OpenMainMenu();
    }

    private void OpenFreeModeSelect()
    {
        paneFreeModeSelect.SetActive(true);
        paneCurrent = paneFreeModeSelect;
        paneModeSelect.SetActive(false);
        blend.SetActive(true);
        backAction = BackFreeModeSelect;
    }

    private void BackFreeModeSelect()
    {
        paneModeSelect.SetActive(true);
        paneCurrent = paneFreeModeSelect;
        paneFreeModeSelect.SetActive(false);
        blend.SetActive(true);
        backAction = BackModeSelect;
    }

    public void OpenFreeRide()
    {
        paneFreeRide.SetActive(true);
        paneCurrent = paneFreeRide;
        paneFreeModeSelect.SetActive(false);
        buttonBack.SetActive(false);
        backAction = BackFreeRide;
    }

    private void BackFreeRide()
    {
        paneFreeModeSelect.SetActive(true);
        paneCurrent = paneFreeModeSelect;
        paneFreeRide.SetActive(false);
        buttonBack.SetActive(true);
        backAction = BackFreeModeSelect;
    }

    public void OpenSceneSelectAfterFreeRide()
    {
        paneSceneSelect.SetActive(true);
        paneCurrent = paneSceneSelect;
        paneFreeRide.SetActive(false);
        buttonBack.SetActive(true);
        backAction = BackSceneSelectAfterFreeRide;
    }

    private void BackSceneSelectAfterFreeRide()
    {
        paneFreeRide.SetActive(true);
        paneCurrent = paneFreeRide;
        paneSceneSelect.SetActive(false);
        buttonBack.SetActive(false);
        backAction = BackFreeRide;
    }

    public void OpenSceneSelect()
    {
        paneMainMenu.SetActive(false);
        paneSceneSelect.SetActive(true);
        paneCurrent = paneSceneSelect;
        paneFreeModeSelect.SetActive(false);
        backAction = BackSceneSelect;
    }

    public void OpenSteeringSelect()
    {
        paneStageSelect.SetActive(false);
        _spawnedCar.SetActive(false);
        paneControllsSelect.SetActive(true);
        paneCurrent = paneControllsSelect;
        backAction = BackSteeringSelect;
    }

    private void BackSteeringSelect()
    {
        paneControllsSelect.SetActive(false);
        paneCurrent = paneSceneSelect;
        paneStageSelect.SetActive(true);
        _spawnedCar.SetActive(true);
        backAction = BackStageSelect;
    }

    /// <summary>
    /// paneCurrent is left unchanged here, so a popup closed over this pane rebuilds backAction
    /// from whatever pane was current before.
    /// </summary>
    public void OpenDailyQuest()
    {
        paneMainMenu.SetActive(false);
        LeaderboardUI.instance.SlideOut(1f);
        paneSceneSelect.SetActive(true);
        backAction = BackFromDailyQuest;

    }

    private void BackFromDailyQuest()
    {
        paneSceneSelect.SetActive(false);
        paneMainMenu.SetActive(true);
        LeaderboardUI.instance.SlideIn(1f);
        backAction = ShowExitPopup;
    }

    private void BackSceneSelect()
    {
        paneFreeModeSelect.SetActive(true);
        paneCurrent = paneModeSelect;
        paneSceneSelect.SetActive(false);
        backAction = BackFreeModeSelect;
    }

    private bool tutorialStep;

    public void OpenShop()
    {
        // Marks the shop visit as a tutorial step while tutorial progress is 2 and the shop
        // tutorial is unfinished; BackShop sends the matching exit event.
        if (Global.TutorialProgress == 2 && !Global.FinisShopTutorial)
        {
            AnalyticsManager.tut_shop_entry();
            tutorialStep = true;
        }
        else
        {
            tutorialStep = false;
        }
        AchievementsBtn.SetActive(false);
        paneShop.SetActive(true);
        paneCurrent.SetActive(false);
        buttonShop.SetActive(false);
        buttonBack.SetActive(true);
        paneStageMenu.SetActive(false);
        // Ads stay suppressed while the shop is open; BackShop clears the flag.
        Global.noAds = true;
        LeaderboardUI.instance.SlideOut(1f);
        backAction = BackShop;
    }

    public void OpenShopVipMode()
    {
        OpenShop();
        shopController.VipClick();
    }

    public void OpenSpecialOffer()
    {
        OpenShop();
        shopController.SpecialOffersClick();
    }

    /// <summary>
    /// Restores paneCurrent and the stage menu. The achievements button comes back only over the
    /// free ride and main menu panes. SetBackAction runs after the shop pane is hidden, so it picks
    /// the handler for the restored pane.
    /// </summary>
    public void BackShop()
    {
        if (tutorialStep)
        {

            AnalyticsManager.tut_shop_out();
        }

        AchievementsBtn.SetActive(false);
        paneCurrent.SetActive(true);
        paneStageMenu.SetActive(true);
        paneShop.SetActive(false);
        buttonShop.SetActive(true);

        if (paneCurrent == paneFreeRide)
        {
            buttonBack.SetActive(false);
            AchievementsBtn.SetActive(true);
        }

        if (paneCurrent == paneMainMenu)
        {
            buttonBack.SetActive(false);
            LeaderboardUI.instance.SlideIn(1f);
            AchievementsBtn.SetActive(true);
        }

        Global.noAds = false;
        SetBackAction();
    }

    private void OpenExtraMoney()
    {
        paneExtraMoney.SetActive(true);
        paneCurrent.SetActive(false);
        backAction = BackExtraMoney;
    }

    private void BackExtraMoney()
    {
        paneCurrent.SetActive(true);
        paneExtraMoney.SetActive(false);
        SetBackAction();
    }

    /// <summary>
    /// Back from the language pane returns to options and raises RefreshEvent.
    /// </summary>
    public void OpenLanguage()
    {
        optionsLanguage.SetActive(true);
        backAction = BackLanguage;
    }

    private void BackLanguage()
    {
        optionsLanguage.SetActive(false);
        backAction = BackOptions;
        if (RefreshEvent != null)
        {
            RefreshEvent();
        }

    }

    /// <summary>
    /// "Yes" runs CloseGame. The back button and the Back key both just close the popup and rebuild
    /// backAction.
    /// </summary>
    private void ShowExitPopup()
    {

        string text = Translations.Get("quit_popup_new");
        string centerButton = Translations.Get("yes");
        string rightButton = Translations.Get("button_back");
        ShowTwoButtonsPopup(text, centerButton, rightButton, CloseGame, CloseTwoButtonPopup, CloseTwoButtonPopup);
    }

    private void CloseGame()
    {
        CloseTwoButtonPopup();
        // Calls the Android activity's moveTaskToBack(true) through JNI, which sends the app to
        // the background rather than ending it. The using block disposes the Java class reference.
        using (AndroidJavaClass activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            var activity = activityClass.GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call<bool>("moveTaskToBack", true);
        }
    }

    /// <summary>
    /// The shop check comes first because the shop hides paneCurrent without replacing it. Panes
    /// with no branch here, such as free ride or VIP mode, leave backAction as it was.
    /// </summary>
    private void SetBackAction()
    {
        if (paneShop.activeInHierarchy)
        {
            backAction = BackShop;
        }
        else if (paneCurrent == paneGarage)
        {
            backAction = BackGarage;
        }
        else if (paneCurrent == paneFreeModeSelect)
        {
            backAction = BackFreeModeSelect;
        }
        else if (paneCurrent == paneModeSelect)
        {
            backAction = BackModeSelect;
        }
        else if (paneCurrent == paneSceneSelect)
        {
            backAction = BackSceneSelect;
        }
        else if (paneCurrent == paneStageSelect)
        {
            backAction = BackStageSelect;
        }
        else if (paneCurrent == paneControllsSelect)
        {
            backAction = BackSteeringSelect;
        }
        else if (paneCurrent == paneMainMenu)
        {
            if (paneShop.activeInHierarchy)
            {
                backAction = BackShop;
            }
            else
            {
                backAction = ShowExitPopup;
            }
        }
        else if (paneCurrent == paneOptions)
        {
            backAction = BackOptions;
        }
        else if (paneCurrent == paneDaily)
        {
            backAction = paneDaily.GetComponent<DailyBonusController>().ClaimReward;
        }
    }

    public void ShowSteeringOrStartGame()
    {

        // Only before the first race (RacesPlayed is 0) does the player go through steering
        // select; StartGame increments the count.
        if (Global.RacesPlayed == 0)
        {
            OpenSteeringSelect();
        }
        else
        {
            StartGame();
        }
    }

    /// <summary>
    /// Builds the spawn and difficulty tables, sets Global.sceneToLoad, then starts loading
    /// "loader_scene" asynchronously and hides the menu UI behind the loader pane. A map value with
    /// no case leaves sceneToLoad as it was.
    /// </summary>
    public void StartGame()
    {
        Global.noAds = true;

        InGameTSVManager.instance.CreateSpawnCarsTable();
        InGameTSVManager.instance.CreateDifficultyData();

        if (Global.playModeType != Global.PlayModeType.daily_race)
        {
            if (Global.isVipMode)
            {
                // In VIP mode the map level from VipModeWindows replaces the chosen scene type
                // before the switch.
                Global.sceneType = (Global.SceneType)VipModeWindows.mapLvl;
            }

            switch (Global.sceneType)
            {
                case Global.SceneType.suburbs:
                    Global.sceneToLoad = "Hawaii_Final";
                    break;
                case Global.SceneType.desert:
                    Global.sceneToLoad = "Desert";
                    break;
                case Global.SceneType.snow:
                    Global.sceneToLoad = "Snow_bis";
                    break;
                case Global.SceneType.night_city:
                    Global.sceneToLoad = "Hawaii_night";
                    break;
                default:
                    break;
            }
        }
        else
        {
            if (KIllSwitch.dailyUpdate)
            {
                // With the daily update switch on, the quest's stageMapId 0 to 3 picks the scene
                // in the same order as the SceneType cases above.
                switch (DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo.stageMapId)
                {
                    case 0:
                        Global.sceneToLoad = "Hawaii_Final";
                        break;
                    case 1:
                        Global.sceneToLoad = "Desert";
                        break;
                    case 2:
                        Global.sceneToLoad = "Snow_bis";
                        break;
                    case 3:
                        Global.sceneToLoad = "Hawaii_night";
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // Maps 0 and 1 are always available, so the retry loop always ends. Snow and night
                // city count only when their PlayerPrefs key, the enum name, holds 1. Random.Range
                // with ints excludes 4, so nr is 0 to 3. Example: snow unlocked and night locked
                // gives {0,1,2}, and a roll of 3 is re-rolled.
                bool[] sceneAvailable = new[] { true, true, false, false };
                sceneAvailable[2] = PlayerPrefs.GetInt("" + Global.SceneType.snow, 0) == 1;
                sceneAvailable[3] = PlayerPrefs.GetInt("" + Global.SceneType.night_city, 0) == 1;
                int nr = UnityEngine.Random.Range(0, 4);
                while (!sceneAvailable[nr])
                {
                    nr = UnityEngine.Random.Range(0, 4);
                }

                if (Global.isVipMode)
                {
                    Global.sceneType = (Global.SceneType)VipModeWindows.mapLvl;
                }
                else
                {
                    Global.sceneType = (Global.SceneType)nr;
                }

                switch (nr)
                {
                    case 0:
                        Global.sceneToLoad = "Hawaii_Final";
                        break;
                    case 1:
                        Global.sceneToLoad = "Desert";
                        break;
                    case 2:
                        Global.sceneToLoad = "Snow_bis";
                        break;
                    case 3:
                        Global.sceneToLoad = "Hawaii_night";
                        break;
                    default:
                        break;
                }
            }
        }

        // The operation is kept in Global.loadingOperation; GarageController.CheckFavouriteCar and
        // the races-played increment run while it loads.
        Global.loadingOperation = SceneManager.LoadSceneAsync("loader_scene");
        GarageController.CheckFavouriteCar();
        Global.IncreaseRacesPlayed();
        buttonBack.SetActive(false);
        paneSceneSelect.SetActive(false);
        paneModeSelect.SetActive(false);
        _CurrencyPanel.Hide();
        paneLoader.SetActive(true);

    }

    public void CloseOneButtonPopup()
    {
        popupOneButton.gameObject.SetActive(false);
        SetBackAction();
    }

    /// <summary>
    /// backAction becomes the caller's cancel action followed by BuyMoneyPopupBack; combining with
    /// a null onCancel leaves just BuyMoneyPopupBack.
    /// </summary>
    public void ShowBuyMoneyPopup(int money, ShopManager.CurrencyType currency = ShopManager.CurrencyType.soft, Action onCancel = null)
    {
        Global.noAds = true;
        buyMoneyPopupController.gameObject.SetActive(true);
        buyMoneyPopupController.SetMoney(money, currency);
        backAction = onCancel;
        backAction += BuyMoneyPopupBack;
    }

    public void BuyMoneyPopupBack()
    {
        // Removes itself first, so only the cancel action that was chained before it is invoked
        // here; SetBackAction then replaces the chain.
        backAction -= BuyMoneyPopupBack;
        if (backAction != null)
        {
            backAction();
        }

        Global.noAds = false;
        buyMoneyPopupController.gameObject.SetActive(false);
        SetBackAction();
    }

    public void ShowBuyPopup(string name, int price, Action completeAction, Action cancelAction, ShopManager.CurrencyType currencyType = ShopManager.CurrencyType.soft)
    {
        popupBuy.gameObject.SetActive(true);
        popupBuy.SetTexts(name, price, currencyType);
        // The cancel and confirm callbacks are stored until BuyPopupBack or BuyPopupConfirm runs.
        backAction = BuyPopupBack;
        buyPopupCancel = cancelAction;
        buyConfirmAction = completeAction;
    }

    private void BuyPopupBack()
    {
        if (buyPopupCancel != null)
        {
            buyPopupCancel();
        }
        popupBuy.gameObject.SetActive(false);
        SetBackAction();
    }

    private void BuyPopupConfirm()
    {
        if (buyConfirmAction != null)
        {
            buyConfirmAction();
        }

        // Ends through BuyPopupBack, so a confirm also invokes the stored cancel callback when one
        // was given, right after the confirm callback.
        BuyPopupBack();
    }

    private void TwoButtonPopupRight()
    {
        if (twoButtonsRightAction != null)
        {
            twoButtonsRightAction();
        }
    }

    private void TwoButtonPopupLeft()
    {
        if (twoButtonsLeftAction != null)
        {
            twoButtonsLeftAction();
        }
    }

    private void OneButtonPopup()
    {
        failedPurchase = false;
        if (oneButtonAction != null)
        {
            oneButtonAction();
        }
    }

    /// <summary>
    /// The gps flag shows the GPS button object instead of the normal one. The backAction parameter
    /// shadows the field, hence the explicit this.
    /// </summary>
    private void ShowTwoButtonsPopup(string popupText, string leftButton, string rightButton, Action leftAction, Action rightAction, Action backAction, bool gps = false)
    {
        popupTwoButtons.gameObject.SetActive(true);
        popupTwoButtons.text.text = popupText;
        popupTwoButtons.left.text = leftButton;
        popupTwoButtons.right.text = rightButton;
        twoButtonsLeftAction = leftAction;
        twoButtonsRightAction = rightAction;
        popupTwoButtons.normalButton.SetActive(!gps);
        popupTwoButtons.gpsButton.SetActive(gps);
        this.backAction = backAction;
    }

    public void ShowOneButtonPopup(string popupText, string button, Action buttonAction)
    {
        popupOneButton.gameObject.SetActive(true);
        popupOneButton.text.text = popupText;
        popupOneButton.button.text = button;
        oneButtonAction = buttonAction;
        // The popup's button and the Back key run the same action.
        backAction = buttonAction;
    }

    private void LogToLeaderBoards()
    {
        GPSManager.instance.LogIn(false);
        popupTwoButtons.gameObject.SetActive(false);
        // gpsLogin is written as 1 only when gpsPopup was set; CloseTwoButtonPopupGPS writes it
        // unconditionally.
        if (gpsPopup)
        {
            gpsPopup = false;
            PlayerPrefs.SetInt("gpsLogin", 1);
        }
    }

    private void CloseTwoButtonPopup()
    {
        popupTwoButtons.gameObject.SetActive(false);
        SetBackAction();
    }

    private void CloseTwoButtonPopupGPS()
    {
        gpsPopup = false;
        PlayerPrefs.SetInt("gpsLogin", 1);
        popupTwoButtons.gameObject.SetActive(false);
        SetBackAction();
    }

    /// <summary>
    /// BackShop's call to SetBackAction replaces the CloseOneButtonPopup handler set by
    /// ShowOneButtonPopup, so Back reaches the popup through the failedPurchase flag instead.
    /// </summary>
    public void ShowFailedPurchase(string message)
    {
        ShowOneButtonPopup(message, Translations.Get("button_back"), CloseOneButtonPopup);
        failedPurchase = true;
        BackShop();
    }

    /// <summary>
    /// Same pattern as the multiplayer leaderboard, for the time leaderboard.
    /// </summary>
    public void OpenTimeChallangeLeaderboard()
    {
        if (GPSManager.instance.IsCurrentWeekActive)
        {
            GPSManager.instance.ShowLeaderboards(GPSManager.LeaderboardType.Time);
        }
        else
        {
            GPSManager.instance.RetrieveLeaderboards(GPSManager.LeaderboardType.Time);
        }
    }
    /// <summary>
    /// For each free-bike entry, entries whose stage value is missing or not positive are skipped,
    /// as are entries whose FreeBike key is already nonzero. Each remaining entry unlocks a bike,
    /// saves it, shows the popup and is marked claimed, so several entries can call
    /// ShowFreeBikePopup in one pass.
    /// </summary>
    private void ChceckFreeBikePopup()
    {
        if (!KIllSwitch.freeBike)
            return;

        for (int i = 0; i < FreeBikeData.GetFreeBikesAmount(); i++)
        {
            int stageId = FreeBikeData.GetStageId(i);
            if (PlayerPrefs.GetInt("stage" + stageId, -1) <= 0)
            {
                continue;
            }
            bool isFreeBikeAvailableToClaim = PlayerPrefs.GetInt("FreeBike" + stageId, 0) == 0;
            if (!isFreeBikeAvailableToClaim)
            {
                continue;
            }
            int ID = FreeBikeData.GetFreeBikeId(i);

            // When this key is positive and the listed bike is already owned, the ID moves up to
            // the first unowned one below 15. Example: ID 7 with 7 and 8 owned grants 9. If every
            // ID up to 14 is owned, nothing is granted, but the entry is still marked claimed.
            if (PlayerPrefs.GetInt("version1.10helper" + stageId, -1) > 0)
            {
                while (ID < 15 && (CarsData.carsInfo[ID].available == true))
                {
                    ID++;
                }
                if (ID < 15)
                {
                    CarsData.carsInfo[ID].available = true;
                    CarsData.carsInfo[ID].Save();
                    freeBikePopup.ShowFreeBikePopup(ID);
                    AnalyticsManager.free_bike_claim();
                }
            }
            else
            {
                CarsData.carsInfo[ID].available = true;
                CarsData.carsInfo[ID].Save();
                freeBikePopup.ShowFreeBikePopup(ID);
                AnalyticsManager.free_bike_claim();
            }
            PlayerPrefs.SetInt("FreeBike" + stageId, 1);
            PlayerPrefs.Save();
        }
    }
    /// <summary>
    /// Counts completed stages in a row from 0 and stops at the first one whose value is missing or
    /// not positive. Example: stage0=1, stage1=3, stage2 missing gives 2. The result also indexes
    /// mapStageControllers, so that list needs more than highestStage entries.
    /// </summary>
    public void FindHighestStage()
    {
        highestStage = 0;
        while (PlayerPrefs.GetInt("stage" + highestStage, -1) > 0)
        {
            highestStage++;
        }
        StageController.s_currentStageID = highestStage;
        StageController._CurentStageController = panStageCamera.mapStageControllers[highestStage];
    }
    [SerializeField] private GameObject garageCamera;
}
