/*
 * Runs the daily login reward. ShowDaily reads the saved PlayerPrefs dates to decide whether to
 * open the screen, then starts CheckTime, which restores or resets the streak, waits for the
 * reward tables and fills the buttons. ClaimReward pays the current day, saves the next day count
 * and the claim time, and returns to the main menu. The current tile is day modulo the button
 * count. Finishing the last tile raises comboCount, which grows both the multiplier and the shown
 * day numbers.
 */
using UnityEngine;
using System.Collections;
using System;

public class DailyBonusController : MonoBehaviour
{
    public enum RewardType
    {
        Soft,
        Hard,
        Car
    }

    /// <summary>
    /// Set as a side effect of GetReward, so it is read only after a GetReward call.
    /// </summary>
    private RewardType bonusType;

    public MenuController menuController;

    public DailyBonusButton[] buttons;
    public DailyBonusButton carButton;

    [SerializeField]
    Sprite[] rewardSprites;

    /// <summary>
    /// Equals 1 + comboCount * WeekMultiplier(0); for example, 2 completed cycles at 0.5 give 2.
    /// </summary>
    private float multiplier;
    private int day;
    private int comboCount;


    public int maxDays
    {
        get
        {
            return buttons.Length;
        }
    }

    public void StartCheckingTime()
    {
        StartCoroutine(CheckTime());
    }

    public bool ShowDaily()
    {
        bool showDailyBool = false;
        string lastDailyDate = PlayerPrefs.GetString("dailyLastDate", string.Empty);
        if (lastDailyDate == string.Empty)
        {
            showDailyBool = true;
        }
        else
        {
            string lastActivity = PlayerPrefs.GetString("lastActivity", string.Empty);
            DateTime lastRewardDate;
            // A failed parse leaves DateTime.MinValue, which is on or before today, so the date
            // test below passes.
            DateTime.TryParse(lastDailyDate, out lastRewardDate);
            if (lastActivity == string.Empty)
            {
                if (lastRewardDate <= DateTime.Today)
                {
                    showDailyBool = true;
                }
            }
            else
            {
                DateTime lastActivityTime;
                DateTime.TryParse(lastActivity, out lastActivityTime);

                if (lastActivityTime <= System.DateTime.Now && lastRewardDate <= System.DateTime.Today)
                {
                    showDailyBool = true;
                }
            }


        }

        if (showDailyBool)
        {
            gameObject.SetActive(true);
            StartCheckingTime();
        }

        return showDailyBool;
    }

    IEnumerator CheckTime()
    {
        day = 0;
        DateTime todayDate = DateTime.Today;
        string dailyLastDate = PlayerPrefs.GetString("dailyLastDate", string.Empty);

        if (dailyLastDate != string.Empty)
        {
            DateTime lastRewardDate;
            DateTime.TryParse(dailyLastDate, out lastRewardDate);
            TimeSpan ts = todayDate.Subtract(lastRewardDate);

            // The streak carries on only if the last claim was before today and at most a day
            // earlier. Claimed yesterday at 15:00: today's midnight is 9 hours later and day
            // resumes. Claimed two days ago at 15:00: the gap is 33 hours and both counters reset.
            if (todayDate > lastRewardDate && ts <= new TimeSpan(1, 0, 0, 0))
            {
                day = PlayerPrefs.GetInt("dailyRewardCount", 0);
            }
            else
            {
                PlayerPrefs.SetInt("dailyRewardCount", 0);
                PlayerPrefs.SetInt("dailyComboCount", 0);
            }
        }

        comboCount = PlayerPrefs.GetInt("dailyComboCount", 0);

        // Reward values and the multiplier come from InGameTSVManager, so nothing is computed
        // until its daily data is ready.
        while (!InGameTSVManager.instance.IsDailyRewardDataReady)
        {
            yield return null;
        }

        multiplier = 1 + comboCount * InGameTSVManager.instance.WeekMultiplier(0);

        UpdateButtons();
    }

    private int GetReward(int dayIndex)
    {
        // Table lookups use a one-based day. A non-positive soft amount falls back to hard, and
        // then to a car ID, which is returned unscaled.
        int reward = Mathf.RoundToInt(multiplier * InGameTSVManager.instance.DailyRewardSoft(dayIndex + 1));
        bonusType = RewardType.Soft;

        if (reward <= 0)
        {
            reward = Mathf.RoundToInt(multiplier * InGameTSVManager.instance.DailyRewardHard(dayIndex + 1));
            bonusType = RewardType.Hard;
        }

        if (reward <= 0)
        {
            reward = InGameTSVManager.instance.DailyRewardCarID(dayIndex + 1);
            bonusType = RewardType.Car;
        }

        return reward;
    }

    public void ClaimReward()
    {
        GetReward(day % maxDays);
        if (bonusType == RewardType.Soft)
        {
            if (day % maxDays == maxDays - 1)
            {
                PlayerPrefs.SetInt("dailyComboCount", comboCount + 1);
                ShopManager.instance.CreditBalance(GetReward(day % maxDays), ShopManager.CurrencyType.soft);
            }
            else
            {
                ShopManager.instance.CreditBalance(GetReward(day % maxDays), ShopManager.CurrencyType.soft);
            }
        }
        else if (bonusType == RewardType.Hard)
        {
            if (day % maxDays == maxDays - 1)
            {
                PlayerPrefs.SetInt("dailyComboCount", comboCount + 1);
                ShopManager.instance.CreditBalance(GetReward(day % maxDays), ShopManager.CurrencyType.hard);
            }
            else
            {
                ShopManager.instance.CreditBalance(GetReward(day % maxDays), ShopManager.CurrencyType.hard);
            }
        }
        else if (bonusType == RewardType.Car)
        {
            if (day % maxDays == maxDays - 1)
            {
                PlayerPrefs.SetInt("dailyComboCount", comboCount + 1);
            }
            CarInfo car = CarsData.carsInfo[GetReward(day % maxDays)];
            car.available = true;
            car.Save();
        }

        // The claim time is saved with DateTime.Now, so ShowDaily keeps the screen shut until the
        // next day.
        PlayerPrefs.SetInt("dailyRewardCount", day + 1);
        PlayerPrefs.SetString("dailyLastDate", DateTime.Now.ToString());

        menuController.OpenMainMenu();

        AnalyticsManager.reward_d(day % maxDays);
    }

    private void UpdateButtons()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].rewardText.text = GetReward(i).ToString();

            // GetReward just set bonusType for day i, and that value picks the sprite by enum
            // order, Soft then Hard.
            if (bonusType != RewardType.Car)
            {
                buttons[i].rewardSprite.sprite = rewardSprites[((int)bonusType)];
            }
            else
            {
                int carID = GetReward(i);
                buttons[i].rewardSprite.gameObject.transform.localScale = new Vector3(42, 42, 1);//corrección temporal, porque los sprites de los coches son a más tamaño
                buttons[i].rewardText.text = CarsData.instance.cars[carID].displayName;
                buttons[i].rewardSprite.sprite = CarsData.instance.cars[carID].carSprite;
            }

            // Day numbers run on across cycles: with 7 buttons and comboCount 1, the first tile
            // reads day 8.
            buttons[i].dayText.text = string.Format(Translations.Get("dailyRewards_day"), (i + comboCount * maxDays + 1));
            // Tiles before the current one are dimmed, and only the current one can be touched.
            buttons[i].SetUsed(i < day % maxDays);
            buttons[i].SetActive(i == day % maxDays);
        }
    }
}
