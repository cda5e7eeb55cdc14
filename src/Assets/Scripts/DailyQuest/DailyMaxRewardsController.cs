/*
 * Shows the reward for a 0-based day, labelled as dayInRow + 1, by taking that entry from
 * DailyQuestsManager's list, turning on only the icon that matches the reward type, and filling in
 * both amounts.
 */
using UnityEngine;

// The view of the reward for a finished daily-quest day, shown on the daily race summary after the last race of the day.
public class DailyMaxRewardsController : MonoBehaviour
{
    public TextMesh dayText;
    public TextMesh softAmount;
    public TextMesh hardAmount;
    public GameObject softIcon;
    public GameObject hardIcon;
    public GameObject softAndHardIcon;
    public GameObject bikeIcon;
    public SpriteRenderer bike;

    public void Show(int dayInRow)
    {
        // dayInRow indexes the list directly, so it must be less than the list's count.
        DailyMaxReward reward = DailyQuestsManager.GetMaxDeilyRewards()[dayInRow];
        DailyMaxRewardEnum type = reward.GetDailyMaxRewardEnum();

        gameObject.SetActive(true);
        dayText.text = string.Format(Translations.Get("dailyRewards_day"), dayInRow + 1);

        softIcon.SetActive(type == DailyMaxRewardEnum.Soft);
        hardIcon.SetActive(type == DailyMaxRewardEnum.Hard);
        softAndHardIcon.SetActive(type == DailyMaxRewardEnum.SoftAndHard);
        bikeIcon.SetActive(type == DailyMaxRewardEnum.Bike);
        // Both amounts are filled for every type; for a bike they are the amounts paid instead
        // when the bike is already owned.
        softAmount.text = reward.soft.ToString();
        hardAmount.text = reward.hard.ToString();

        if (type == DailyMaxRewardEnum.Bike)
        {
            // Only a bike reward sets the sprite, and bikeId is used directly as the index into
            // cars.
            bike.sprite = CarsData.instance.cars[reward.bikeId].carSprite;
        }
    }
}
