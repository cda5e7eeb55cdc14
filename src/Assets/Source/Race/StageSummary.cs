/*
 * Runs the end-of-race results screen when it is enabled. It works out the stars and base reward
 * for the current stage and logs win, loss and unlock analytics. It then updates both star
 * widgets, adds bonus rewards, applies multipliers and credits the soft currency. In story mode it
 * also awards experience. Update then drives a small phase machine: it reveals the buttons once
 * the money is settled, and only after that does Escape return to the garage.
 */
using UnityEngine;

public class StageSummary : MonoBehaviour
{
    public TextMesh moneyText;

    // summary
    public TextMesh totalMoney;
    public TextMesh message;

    public GameObject[] buttons;

    [SerializeField] StarsController _Stars;
    [SerializeField] StarsController _Stars2;

    [SerializeField] TextMesh doubleVideoText;

    float speed = 0.0f;
    // counting phase on finishing race
    enum ScorePhase { counting, afterCounting, none };
    /// <summary>
    /// None is the idle phase, where Escape works. AfterCounting switches the buttons on for a
    /// single frame and then drops back to none.
    /// </summary>
    ScorePhase scorePhase = ScorePhase.none;

    float totalMoneyCurr = 0.0f;
    int totalMoneyCount = 0;

    [Header("Stage summary refs to shown progress")]
    public ResultWindow resultWindow;

    public void Show()
    {
        gameObject.SetActive(true);
    }
    
    void OnEnable()
    {
        var stageWon = GameController.instance.StageWon;

        message.text = stageWon ? "SUCCESS!" : "FAILED";

        int starsCount = -1;

        // Only story stages with objective type 5 get a star count from the time table. Every
        // other stage gives 3 stars for a win and 0 for a loss.
        if (Global.isStoryMode && ModeManager.Instance.objectivesController.type == 5)
        {
            starsCount = stageWon ? InGameTSVManager.instance.GetStars(StageController.s_currentStageID, GameController.instance.gameTime) : 0;
        }
        else
        {
            starsCount = stageWon ? 3 : 0;
        }

        // Read before SetStars below, so this holds the previous record. A value of -1 means the
        // stage has never been played.
        int oldStarsCounter = _Stars.GetStars(StageController.s_currentStageID);

        if (stageWon)
        {
            if (StageController.s_currentStageID == 1)
            {
                AnalyticsManager.stage1Win++;
                AnalyticsManager.stage_id_1_win();
            }
            else if (StageController.s_currentStageID == 2)
            {
                AnalyticsManager.stage2Win++;
                AnalyticsManager.stage_id_2_win();
            }

            if (oldStarsCounter == -1)//player faced the lvl first time
            {
                AnalyticsManager.stage_win_info_GameplayWin();
            }

            int nextLvlOStarsCursert = _Stars.GetStars(StageController.s_currentStageID + 1);

            // The unlock is logged only when the next stage has no stars record and the current ID
            // is below 59. For example, stage 58 logs an unlock of stage 59, but stage 59 logs
            // nothing.
            if (nextLvlOStarsCursert == -1 && StageController.s_currentStageID < 59)
            {
                AnalyticsManager.unlock_stage(StageController.s_currentStageID + 1);
            }
            
            // Beating the stored star count pays the full reward. Matching or falling below it
            // pays the repeat reward. For example, old 2 and new 3 uses GetReward, while old 3 and
            // new 3 uses GetRewardForRepeating.
            if(starsCount > oldStarsCounter) //new record
            {
                totalMoneyCount = InGameTSVManager.instance.GetReward(StageController.s_currentStageID, starsCount);
            }
            else //repeat
            {
                totalMoneyCount = InGameTSVManager.instance.GetRewardForRepeating(StageController.s_currentStageID, starsCount);
            }
        }
        else
        {
            // The loss counters only grow while the matching win counter is still zero.
            if (StageController.s_currentStageID == 1 && AnalyticsManager.stage1Win == 0)
            {
                AnalyticsManager.stage1Lose++;
            }
            else if (StageController.s_currentStageID == 2 && AnalyticsManager.stage2Win == 0)
            {
                AnalyticsManager.stage2Lose++;
            }

            AnalyticsManager.stage_win_info_Play();

            totalMoneyCount = 0;
        }

        // Set before GrantRewards, so this text shows only the base stage reward, without bonuses
        // or doubling.
        resultWindow.stageRewardText.text = "+ " + totalMoneyCount;
        
        _Stars.SetStars(StageController.s_currentStageID, starsCount);
        _Stars.ShowStars(StageController.s_currentStageID, starsCount);

        _Stars2.SetStars(StageController.s_currentStageID, starsCount);
        _Stars2.ShowStars(StageController.s_currentStageID, starsCount);

        // GrantRewards changes totalMoneyCount, so the double-cash text below uses the final
        // amount.
        GrantRewards();

        if (doubleVideoText != null)
            doubleVideoText.text = Translations.Get("button_getDoubleCash_new") + " " + (totalMoneyCount*2).ToString("N0") + "<quad material=1 size=65/>";
        
        if (Global.isStoryMode)
        {
            bool missionFinished = false;

            foreach (var mission in StageController.Current.AvailableMissions)
            {
                if (mission.IsAvailable && mission.IsFinished(mission.Progress))
                {
                    missionFinished = true;
                    break;
                }
            }
            PlayerLevelManager.Instance.AddExpForStoryMode(StageController.s_currentStageID, stageWon, starsCount, missionFinished);
        }
    }

    /// <summary>
    /// First the overtake, one-wheel and wrong-way bonuses are added. Then the total is doubled if
    /// either preference flag is 1, and finally it is scaled by the VIP race bonus. For example,
    /// 100 + 20 = 120, doubled to 240, times 1.5 gives 360. The int cast drops any fraction.
    /// </summary>
    private void GrantRewards()
    {
        // check over taking!!
        totalMoneyCount += 
            StageController.Current.Overtake.CheckAndGetReward(GameController.instance.playerObj.overTaked) +
            StageController.Current.OneWheel.CheckAndGetReward(OneWheelDrivingButton.s_DistanceTravelled) +
            StageController.Current.WrongWay.CheckAndGetReward(GameController.instance.wrongWayDistance);

        if (PlayerPrefs.GetInt("doubleMoney", 0) == 1 || PlayerPrefs.GetInt("doubleMoneyNoAds", 0) == 1)
        {
            totalMoneyCount *= 2;
        }

        totalMoneyCount = (int)(totalMoneyCount * InGameTSVManager.instance.GetVipModeLevelCap().GetBonusRace());
        
        SetNewMoney();
    }

    public void SetNewMoney()
    {
         ShopManager.instance.CreditBalance(totalMoneyCount, ShopManager.CurrencyType.soft);

        resultWindow.AddToTotalMoney(totalMoneyCount);

        // Setting afterCounting makes the next Update show the buttons.
        scorePhase = ScorePhase.afterCounting;
    }

    /// <summary>
    /// Credits the current total once more and then doubles the displayed figure. For example, with
    /// 300 this credits 300, shows 600 and adds 300 to the result window. The button text then
    /// quotes twice the new total.
    /// </summary>
    public void DoubleMoney()
    {
         ShopManager.instance.CreditBalance(totalMoneyCount, ShopManager.CurrencyType.soft);
         scorePhase = ScorePhase.afterCounting;

         totalMoneyCount = totalMoneyCount * 2;
         totalMoney.text = totalMoneyCount.ToString();

         resultWindow.AddToTotalMoney(totalMoneyCount / 2); // what was credited just now
        
        doubleVideoText.text = Translations.Get("button_getDoubleCash_new") + " " + (totalMoneyCount*2).ToString("N0") + "<quad material=1 size=65/>";
    }

    void StartCounting()
    {
        scorePhase = ScorePhase.counting;

        // Sets coins per second so the count reaches the total in about the length of the coin
        // sound.
        speed = totalMoneyCount / SoundManager.instance.GetCoinSoundLength();
    }

    void Update()
    {
        if (scorePhase == ScorePhase.none)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Escape is ignored while the loading window is showing.
                if (!GameInterface.instance.loadingWindow.activeSelf)
                {
                    GetComponentInChildren<ResultWindow>().Garage();
                }
            }
        }

        if (scorePhase == ScorePhase.counting)
        {
            totalMoneyCurr += Time.deltaTime * speed;

            // Clamps the display at the exact total and credits it once when it is reached.
            if (totalMoneyCurr >= totalMoneyCount)
            {
                totalMoneyCurr = totalMoneyCount;

                
                 ShopManager.instance.CreditBalance(totalMoneyCount, ShopManager.CurrencyType.soft);

                scorePhase = ScorePhase.afterCounting;
            }
            totalMoney.text = ((int)totalMoneyCurr).ToString();
        }
        else if (scorePhase == ScorePhase.afterCounting)
        {
            foreach (GameObject button in buttons)
            {
                button.SetActive(true);
            }
            scorePhase = ScorePhase.none;
        }
    }
}
