/*
 * Data for level-up rewards: currency amounts, car, graphic and target level; the premium variant
 * adds the weight used in the weighted draw.
 */
using UnityEngine;

public class PlayerLevelUpRewardNormal {
    string LogTag = "[PlayerLevelUpRewardNormal] ";

    public int rewardId;
    public int softAmmount;
    public int hardAmmount;
    public int carId;
    public string grafId;
    public int forPlayerLevel;

    public void Log() {
    }
}
public class PlayerLevelUpRewardPremium : PlayerLevelUpRewardNormal {
    string LogTag = "[PlayerLevelUpRewardPremium] ";

    public float rewardChance;

    public new void Log() {
    }
}
