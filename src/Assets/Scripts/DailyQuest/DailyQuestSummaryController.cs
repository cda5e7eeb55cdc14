/*
 * Shows the summary screen after a daily quest race and settles its result. Show is the entry
 * point: it decides win or loss by comparing the race stats with the quest targets, fills the
 * texts, credits the earned currency and records the result with DailyQuestsManager. If the win
 * fills the last reward slot of the day, Show also grants the max reward and starts a coroutine
 * that slides the reward strip away and opens the max-reward view. DoubleSoft relies on moneyCount
 * being set by Show first. The currency totals are refreshed after crediting, and again on each
 * ShopControllerNew.buyItem while the object is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using VacuumShaders.CurvedWorld;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DailyQuestSummaryController : MonoBehaviour
{
    public DailyRewardsController dailyRewardsController;
    public DailyMaxRewardsController dailyMaxRewardsController;
    public VideoButtonDoubleSoft videoButtonDoubleSoft;
    public ShopItemController shopItem;
    public SuperSaleBike offerBike;
    public Color dailyQuestWinColor;
    public Color dailyQuestLooseColor;
    public TextMesh dailyQuest;
    public TextMesh reqDesc;
    public TextMesh CashEarnTextMesh;
    public TextMesh TotalCashTextMesh;
    public TextMesh TotalHardTextMesh;
    public TextMesh overallDistance;
    public TextMesh nearHits;
    public TextMesh oneWheelDriving;
    public TextMesh wrongWay;
    public GameObject x;
    public GameObject x2;
    public GameObject separator;
    public CoinController coinAnim;
    public GameObject nearHitsIcon;
    public GameObject oneWheelIcon;
    public GameObject wrongWayIcon;
    public TextMesh nearHitsTextMesh;
    public TextMesh oneWheelTextMesh;
    public TextMesh wrongWayTextMesh;
    /// <summary>
    /// Starts as true and is recomputed at the start of each Show call.
    /// </summary>
    bool win = true;
    DailyQuestMissionInfo currentDailyQuestMissionInfo;
    /// <summary>
    /// Soft currency earned from overtakes in this race. It is kept so that DoubleSoft can credit
    /// the same amount a second time.
    /// </summary>
    int moneyCount;
    /// <summary>
    /// Day-in-row index read in Show. It picks the max reward and is passed to
    /// dailyMaxRewardsController.
    /// </summary>
    int dailyRewardInRow;

    private void OnEnable()
    {
        // Subscribed only while enabled, so purchases made in the shop update the totals shown
        // here. OnDisable removes the handler again.
        ShopControllerNew.buyItem += RefreshBuy;
    }

    private void OnDisable()
    {
        ShopControllerNew.buyItem -= RefreshBuy;
    }

    public void RefreshBuy()
    {
        TotalCashTextMesh.text = ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft).ToString();
        TotalHardTextMesh.text = ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard).ToString();
    }

    /// <summary>
    /// forceLose records a loss even when every target was met.
    /// </summary>
    public void Show(DailyRaceStats dailyRaceStats, bool forceLose = false)
    {
        GameInterface.instance.missionControllerGUI.gameObject.SetActive(false);

        gameObject.SetActive(true);
        dailyRewardInRow = DailyQuestsManager.GetDayInRow();
        currentDailyQuestMissionInfo = DailyQuestsManager.GetDailyQuestMissionInfo();

        //if player has won
        win = true;
        // Each target is a minimum, and falling short on any one of them is a loss. For example,
        // an overtake target of 10 with 9 near hits loses. A target of 0 is met by any
        // non-negative stat.
        if (currentDailyQuestMissionInfo.dailyQuestRaceInfo.oneWheel > dailyRaceStats.oneWheelDriving)
        {
            win = false;
        }

        if (currentDailyQuestMissionInfo.dailyQuestRaceInfo.overtake > dailyRaceStats.nearHits)
        {
            win = false;
        }

        if (currentDailyQuestMissionInfo.dailyQuestRaceInfo.wrongWay > dailyRaceStats.wrongWay)
        {
            win = false;
        }
        if (forceLose)
        {
            win = false;
        }

        //set UI
        dailyMaxRewardsController.gameObject.SetActive(false);
        SetTopView(win);
        SetInfo(currentDailyQuestMissionInfo.dailyQuestRaceInfo.raceId);
        SetDailyRaceStats(dailyRaceStats);

        //Init views
        dailyRewardsController.Show(win);

        if (win)
        {
            // The rewards array is indexed by today's win count before WinDaily runs, so it picks
            // the reward for this win. With 2 earlier wins, dailyRewards[2] is paid.
            var dailyRewards = DailyQuestsManager.GetDailyRewards();
            var wins = DailyQuestsManager.GetDailyRacersWinInDay();
            ShopManager.instance.CreditBalance(dailyRewards[wins].soft, ShopManager.CurrencyType.soft);
            ShopManager.instance.CreditBalance(dailyRewards[wins].hard, ShopManager.CurrencyType.hard);
        }

        if (AnalyticsManager.Instance != null && AnalyticsManager.Instance.dailyTutorial)
        {
            if (win)
                AnalyticsManager.tut_daily_win();
                
            else
                AnalyticsManager.tut_daily_lose();
        }
        
        var item = ShopControllerNew.GetBundle("soft_1");
        shopItem.Init(item);
        shopItem.gameObject.SetActive(true);
        
        // Overtakes times Global.dailyReward, doubled when either double-money pref is 1. For
        // example, 12 overtakes with a dailyReward of 5 gives 60, or 120 when doubled. This amount
        // is credited on a win and on a loss.
        moneyCount = GameController.instance.playerObj.overTaked * Global.dailyReward;
        if (PlayerPrefs.GetInt("doubleMoney", 0) == 1 || PlayerPrefs.GetInt("doubleMoneyNoAds", 0) == 1)
        {
            moneyCount *= 2;
        }
        CashEarnTextMesh.text = moneyCount.ToString();
        ShopManager.instance.CreditBalance(moneyCount, ShopManager.CurrencyType.soft);

        coinAnim.StartAnimation();

        // True when this win takes the last slot. With 5 rewards and 4 earlier wins today, 5 - 1
        // == 4, so the max reward is granted as well.
        if (win && DailyQuestsManager.GetDailyRewards().Length - 1 == DailyQuestsManager.GetDailyRacersWinInDay())
        {
            StartCoroutine(GoToDailyMaxRewardView());
            dailyRewardInRow = DailyQuestsManager.GetDayInRow();

            //give daily reward
            DailyMaxReward[] dailyMaxRewards = DailyQuestsManager.GetMaxDeilyRewards();
            // Stores the reward kind as an int under a key built from the reward id.
            PlayerPrefs.SetInt("DailyMaxReward" + dailyMaxRewards[dailyRewardInRow].id, (int) dailyMaxRewards[dailyRewardInRow].GetDailyMaxRewardEnum());

            // A bike reward unlocks the bike if it is not yet available. If the player already has
            // it, the reward's soft and hard amounts are credited instead.
            if (dailyMaxRewards[dailyRewardInRow].bikeId > 0)
            {
                if (!CarsData.carsInfo[dailyMaxRewards[dailyRewardInRow].bikeId].available)
                {
                    var car = CarsData.carsInfo[dailyMaxRewards[dailyRewardInRow].bikeId];
                    car.available = true;
                    car.Save();
                }
                else
                {
                    ShopManager.instance.CreditBalance(dailyMaxRewards[dailyRewardInRow].soft, ShopManager.CurrencyType.soft);
                    ShopManager.instance.CreditBalance(dailyMaxRewards[dailyRewardInRow].hard, ShopManager.CurrencyType.hard);
                }
            }
            else
            {
                ShopManager.instance.CreditBalance(dailyMaxRewards[dailyRewardInRow].soft, ShopManager.CurrencyType.soft);
                ShopManager.instance.CreditBalance(dailyMaxRewards[dailyRewardInRow].hard, ShopManager.CurrencyType.hard);
            }
        }

        // The result is recorded only after the reward lookups above, so those lookups see the win
        // count from before this race.
        if (win)
        {
            DailyQuestsManager.WinDaily();
        }
        else
        {
            DailyQuestsManager.LoseDaily();
        }

        PlayerLevelManager.Instance.AddExpForDailyQuest(currentDailyQuestMissionInfo.dailyQuestRaceInfo.raceId, win);

        // The totals are read after every credit above, so they include the race money and any
        // daily or max reward.
        TotalCashTextMesh.text = ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft).ToString();
        TotalHardTextMesh.text = ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard).ToString();
    }

    /// <summary>
    /// Credits moneyCount again, so the player ends with twice the race earnings, and shows the
    /// doubled figure. VideoButtonDoubleSoft calls this after a rewarded video.
    /// </summary>
    public void DoubleSoft()
    {
        coinAnim.StartAnimation();
        ShopManager.instance.CreditBalance(moneyCount, ShopManager.CurrencyType.soft);
        CashEarnTextMesh.text = (moneyCount * 2).ToString();
        TotalCashTextMesh.text = ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft).ToString();
    }

    /// <summary>
    /// Waits 1.4 s, then slides the reward strip out and moves the separator down 37 units over the
    /// same hideAnimTime. The max-reward view opens only once that move has had time to finish.
    /// </summary>
    IEnumerator GoToDailyMaxRewardView()
    {
        yield return new WaitForSeconds(1.4f);
        dailyRewardsController.Hide();
        var newSeparatorPosition = separator.transform.position;
        newSeparatorPosition.y -= 37;
        iTween.MoveTo(separator, newSeparatorPosition, dailyRewardsController.hideAnimTime);
        yield return new WaitForSeconds(dailyRewardsController.hideAnimTime);
        dailyMaxRewardsController.Show(dailyRewardInRow);
    }

    /// <summary>
    /// The x and x2 markers are visible only on a loss.
    /// </summary>
    void SetTopView(bool win)
    {
        x.SetActive(!win);
        x2.SetActive(!win);
        if (win)
        {
            dailyQuest.text = LocalizationManager.GetText("daily_quest");
            dailyQuest.color = dailyQuestWinColor;
        }
        else
        {
            dailyQuest.text = LocalizationManager.GetText("daily_quest_new2");
            dailyQuest.color = dailyQuestLooseColor;
        }
    }

    /// <summary>
    /// Only one requirement is described: the first positive target in the order overtake, one
    /// wheel, wrong way; with none set, the opponent text is used. If GetText or string.Format
    /// throws, for example when the text uses a placeholder beyond the given arguments, a marker
    /// string is shown instead.
    /// </summary>
    void SetInfo(int raceId)
    {
        int overtake = DailyQuestRaceData.GetOvertakeMission(raceId);
        int oneWheel = DailyQuestRaceData.GetOneWheelMission(raceId);
        int wrongWay = DailyQuestRaceData.GetWrongWayMission(raceId);

        if (overtake > 0)
        {
            var reqText = new string[] { overtake.ToString(), DailyQuestRaceData.GetFinishDistance(raceId).ToString() };
            try
            {
                reqDesc.text = string.Format(LocalizationManager.GetText("near_miss_quest_daily"), reqText);
            }
            catch
            {
                reqDesc.text = "#FOARGH";
            }
        }
        else if (oneWheel > 0)
        {
            var reqText = new string[] { oneWheel.ToString() };
            try
            {
                reqDesc.text = string.Format(LocalizationManager.GetText("one_wheel_quest_daily"), reqText);
            }
            catch
            {
                reqDesc.text = "#FOARGH";
            }
        }
        else if (wrongWay > 0)
        {
            var reqText = new string[] { wrongWay.ToString() };
            try
            {
                reqDesc.text = string.Format(LocalizationManager.GetText("wrong_way_quest_daily"), reqText);
            }
            catch
            {
                reqDesc.text = "#FOARGH";
            }
        }
        else
        {
            try
            {
                reqDesc.text = LocalizationManager.GetText("opponent_quest_daily");
            }
            catch
            {
                reqDesc.text = "#FOARGH";
            }
        }
    }

    /// <summary>
    /// Only the stats that are quest targets get their icon shown and a yellow highlight. Their
    /// headings have line breaks replaced by spaces so they fit on one line.
    /// </summary>
    void SetDailyRaceStats(DailyRaceStats dailyRaceStats)
    {
        if (currentDailyQuestMissionInfo.dailyQuestRaceInfo.overtake > 0)
        {
            nearHitsIcon.SetActive(true);
            nearHitsTextMesh.text = LocalizationManager.GetText("gameplay_missions_overtake_new").Replace(System.Environment.NewLine, " ");
            nearHitsTextMesh.color = new Color(1f, 0.98f, 0f);
            nearHits.color = new Color(1f, 0.98f, 0f);
        }
        if (currentDailyQuestMissionInfo.dailyQuestRaceInfo.oneWheel > 0)
        {
            oneWheelIcon.SetActive(true);
            oneWheelTextMesh.text = LocalizationManager.GetText("gameplay_missions_oneWheel_new").Replace(System.Environment.NewLine, " ");
            oneWheelTextMesh.color = new Color(1f, 0.98f, 0f);
            oneWheelDriving.color = new Color(1f, 0.98f, 0f);
        }
        if (currentDailyQuestMissionInfo.dailyQuestRaceInfo.wrongWay > 0)
        {
            wrongWayIcon.SetActive(true);
            wrongWayTextMesh.text = LocalizationManager.GetText("gameplay_missions_wrongWay_new").Replace(System.Environment.NewLine, " ");
            wrongWayTextMesh.color = new Color(1f, 0.98f, 0f);
            wrongWay.color = new Color(1f, 0.98f, 0f);
        }
        
        

        overallDistance.text = dailyRaceStats.overallDistance + "m";
        nearHits.text = dailyRaceStats.nearHits.ToString();
        // The "F" format gives two decimals, so 12.5 is shown as "12.50m".
        oneWheelDriving.text = dailyRaceStats.oneWheelDriving.ToString("F") + "m";
        wrongWay.text = dailyRaceStats.wrongWay.ToString();
    }

    void Update()
    {
        // Escape, which Unity also reports for the Android back button, does the same as the claim
        // button.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Claim();
        }
    }

    public void Claim()
    {
        GoToMenu();
    }

    private void GoToMenu()
    {
        GPSManager.instance.ResetCache();
        Global.sceneToLoad = "MainMenu";
        // Stores the target scene name in Global.sceneToLoad and keeps the async load of
        // loader_scene in Global.loadingOperation.
        Global.loadingOperation = SceneManager.LoadSceneAsync("loader_scene");
    }

    public void CheckOffersBottom(int bikeId)
    {
    }

    public void CheckOffers()
    {
    }

    public void OpenShop()
    {
        GameInterface.instance.OpenShop();
    }

    void LockClaimButton()
    {
    }

    void UnlockClaimButton()
    {
    }
}

/// <summary>
/// Results of one daily race, compared with the quest targets in Show. oneWheelDriving is a
/// distance in metres; the other counts are whole numbers.
/// </summary>
public class DailyRaceStats
{
    public int overallDistance;
    public int nearHits;
    public float oneWheelDriving;
    public int wrongWay;

    
}
