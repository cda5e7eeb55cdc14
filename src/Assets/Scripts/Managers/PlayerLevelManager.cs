/*
 * Tracks the player's level and experience in PlayerPrefs, turns game events into experience using
 * values from the in-game TSV tables, and builds level-up rewards; it also drives the level
 * progress bar. PlayerLevelManager is a lazily created singleton: the first Instance access spawns
 * a persistent GameObject and, only if no level is saved yet, derives a starting level from
 * cleared stages. Every AddExpFor method funnels into AddExp, which updates both experience
 * counters, rolls over levels, queues rewards and then refreshes the menu bar. Queued normal
 * rewards and the single drawn premium reward wait in fields until they are claimed or a rewarded
 * video fails to show. PlayerLevelProgressBar scales its middle item to the ratio of current to
 * needed experience and, on level-up, tweens a fire effect across while filling the bar, raising
 * barAnimationFinished at the end.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using System.Linq;

public class PlayerLevelManager : MonoBehaviour {
    private static string LogTag = "[PlayerLevelManager] ";
    /// <summary>
    /// Set only by Init; the getter uses Unity's overloaded bool test, so a destroyed object also
    /// counts as missing.
    /// </summary>
    private static PlayerLevelManager instance;
    /// <summary>
    /// Cached in Init; the static GetExpForStoryMode reads it, so Instance must have been accessed
    /// at least once before that call.
    /// </summary>
    private static InGameTSVManager tsvManager;
    /// <summary>
    /// Normal rewards queued by level-ups and not yet claimed; PrepareAwardForLevelUp checks
    /// RewardsForLevelExists, so it adds at most one per player level.
    /// </summary>
    List<PlayerLevelUpRewardNormal> rewardsNormalGlobal;
    /// <summary>
    /// Premium reward drawn at the latest level-up; a newer draw overwrites it, and claiming or a
    /// failed video sets it to null.
    /// </summary>
    public PlayerLevelUpRewardPremium rewardPremiumGlobal;
    PlayerLevelWindow playerLevelWindow;
    public PlayerLevelUpRewardNormal lastRewardNormal;
    public PlayerLevelUpRewardPremium lastRewardPremium;
    /// <summary>
    /// Raised from OnVideoWatched when the ad system reports a completed rewarded video;
    /// subscribers decide what to grant.
    /// </summary>
    public static event Action onRewardedVideoSuccess;
    #region PUBLIC
    public static PlayerLevelManager Instance {
        get {
            // Init must run before CheckIfLevelExists so that the Instance access inside it,
            // through the PlayerLevel setter, finds instance already set and does not recurse.
            if(!instance)
            {
                Init();
                CheckIfLevelExists();
            }
            return instance;
        }
    }
    /// <summary>
    /// Defaults to 1 when no level is saved; the setter writes and saves immediately.
    /// </summary>
    public int PlayerLevel {
        get {
            return PlayerPrefs.GetInt("PlayerLevel", 1);
        }
        set {
            SetPlayerLevel(value);
        }
    }
    public int PlayerExpOverall {
        get {
            return PlayerPrefs.GetInt("PlayerExpOverall", 0);
        }
        set {
            SetPlayerExpOverall(value);
        }
    }
    /// <summary>
    /// Experience toward the next level only; AddExpCurrentLevel resets it to 0 on each level-up
    /// while PlayerExpOverall keeps growing.
    /// </summary>
    public int PlayerExpCurrentLevel {
        get {
            return PlayerPrefs.GetInt("PlayerExpCurrentLevel", 0);
        }
        set {
            SetPlayerExpCurrentLevel(value);
        }
    }
    /// <summary>
    /// True while any normal reward is unclaimed or a premium reward is still pending.
    /// </summary>
    public bool ShouldShowLevelUpWindow {
        get {
            return rewardsNormalGlobal.Count > 0 || rewardPremiumGlobal != null;
        }
    }
    /// <summary>
    /// Attaches the component to a new GameObject kept across scene loads, caches the TSV manager
    /// and creates an empty reward queue.
    /// </summary>
    static void Init() {
        var go = new GameObject(typeof(PlayerLevelManager).Name);
        DontDestroyOnLoad(go);
        instance = go.AddComponent<PlayerLevelManager>();
        tsvManager = InGameTSVManager.instance;
        instance.rewardsNormalGlobal = new List<PlayerLevelUpRewardNormal>();
    }
    /// <summary>
    /// Runs only when no PlayerLevel key is saved. It turns the count of cleared stages into a
    /// stage ID and walks the TSV stage-range rows from row 0 until the ID lies within range[0] to
    /// range[1] inclusive, saving that row's level. If reading a row throws, the loop stops and
    /// saves the level of the last row read, count - 1. Example: with stage0 to stage4 set,
    /// GetHighestStage returns 5 and the ID is 6; if row 0 covers 1 to 5 and row 1 covers 6 to 10,
    /// row 1's level is saved.
    /// </summary>
    static void CheckIfLevelExists() {
        bool isPlayerStatsUpdated = PlayerPrefs.HasKey("PlayerLevel");
        if(isPlayerStatsUpdated) {
            return;
        }
        
        int currentHighestStageID = GetHighestStage() + 1;
        bool hasChecked = false;
        int count = 0;
        int newPlayerLevel = 0;
        int[] range = tsvManager.LevelUpStagesStageRanges(count);
        while(hasChecked == false) {
            try {
                range = tsvManager.LevelUpStagesStageRanges(count);
            } catch {
                newPlayerLevel = tsvManager.LevelUpStagesNewLevel(count - 1);
                hasChecked = true;
                Instance.PlayerLevel = newPlayerLevel;
                break;
            }
            if(currentHighestStageID >= range[0] && currentHighestStageID <= range[1]) {
                newPlayerLevel = tsvManager.LevelUpStagesNewLevel(count);
                hasChecked = true;
                Instance.PlayerLevel = newPlayerLevel;
            }
            else {
                count += 1;
            }
        }
    }
    #endregion
    /// <summary>
    /// Counts consecutive keys from "stage0" whose stored value is above 0, stopping at the first
    /// missing or non-positive one; stage0 to stage2 positive with stage3 missing gives 3.
    /// </summary>
    static int GetHighestStage() {
        int i = 0;
        while(PlayerPrefs.GetInt("stage" + i, -1) > 0) {
            i++;
        }
        return i;
    }
    int GetNextPlayerLevel() {
        return PlayerLevel + 1;
    }
    void SetPlayerLevel(int playerLevel) {
        PlayerPrefs.SetInt("PlayerLevel", playerLevel);
        PlayerPrefs.Save();
    }
    void SetPlayerExpOverall(int exp) {
        PlayerPrefs.SetInt("PlayerExpOverall", exp);
        PlayerPrefs.Save();
    }
    void SetPlayerExpCurrentLevel(int exp) {
        PlayerPrefs.SetInt("PlayerExpCurrentLevel", exp);
        PlayerPrefs.Save();
    }
    /// <summary>
    /// Clamped to 0 so any overshoot reads as nothing left rather than a negative amount.
    /// </summary>
    int ExpLeftForNextLevel() {
        int expLeft = LevelUpExpNeeded(PlayerLevel) - PlayerExpCurrentLevel;
        return expLeft < 0 ? 0 : expLeft;
    }
    #region AWARD
    //------ EXP ---------------------
    public void AddExpForMotoBuy(int carIndex)
    {
        int exp = tsvManager.ExpForBuyEventsMoto(carIndex);
        AddExp(exp);
    }
    /// <summary>
    /// upgradeLevel is 1-based: level 1 reads index 0 of the per-car experience array; the other
    /// upgrade methods below index the same way.
    /// </summary>
    public void AddExpForSpeedUpgrade(int carIndex, int upgradeLevel) {
        int[] upgradeExp = tsvManager.ExpForSpeedUpgrade(carIndex);        
        AddExp(upgradeExp[upgradeLevel - 1]);
    }
    public void AddExpForAccelerationUpgrade(int carIndex, int upgradeLevel) {
        int[] upgradeExp = tsvManager.ExpForAccelerationUpgrade(carIndex);
        AddExp(upgradeExp[upgradeLevel - 1]);
    }
    public void AddExpForBrakingUpgrade(int carIndex, int upgradeLevel) {
        int[] upgradeExp = tsvManager.ExpForBrakingUpgrade(carIndex);
        AddExp(upgradeExp[upgradeLevel - 1]);
    }
    public void AddExpForSteeringUpgrade(int carIndex, int upgradeLevel) {
        int[] upgradeExp = tsvManager.ExpForSteeringUpgrade(carIndex);
        AddExp(upgradeExp[upgradeLevel - 1]);
    }
    public void AddExpForNitrogUpgrade(int carIndex, int upgradeLevel) {
        int[] upgradeExp = tsvManager.ExpForNitroUpgrade(carIndex);
        AddExp(upgradeExp[upgradeLevel - 1]);
    }
    public void AddExpForExtraTimeUpgrade(int carIndex, int upgradeLevel) {
        int[] upgradeExp = tsvManager.ExpForExtraTimeUpgrade(carIndex);
        AddExp(upgradeExp[upgradeLevel - 1]);
    }
    public void AddExpForExtraLifeUpgrade(int carIndex, int upgradeLevel) {
        int[] upgradeExp = tsvManager.ExpForExtraLifeUpgrade(carIndex);
        AddExp(upgradeExp[upgradeLevel - 1]);
    }
    public void AddExpForDecalBuy(int carIndex)
    {
        int exp = tsvManager.ExpForDecalEventsMoto(carIndex);
        AddExp(exp);
    }
    public void AddExpForColorBuy(int carIndex)
    {
        int exp = tsvManager.ExpForColorEventsMoto(carIndex);
        AddExp(exp);
    }
    public void AddExpForStoryMode(int stageId, bool stageWon, int starsWon, bool missionAvailableAndWon) {
        int exp = GetExpForStoryMode(stageId, stageWon, starsWon, missionAvailableAndWon);
        AddExp(exp);
    }
    /// <summary>
    /// Losing experience is the default; a win replaces it with the entry for the star count
    /// (1-based, so starsWon must be at least 1), and the mission bonus is added only on a win.
    /// Example: stars table [10, 20, 30], 2 stars and a won mission worth 5 give 20 + 5 = 25.
    /// </summary>
    public static int GetExpForStoryMode(int stageId, bool stageWon, int starsWon, bool missionAvailableAndWon) {
        int exp = tsvManager.ExpForLosing(stageId);
        int expMission = 0;
        if (stageWon == true) {
            int[] expStars = tsvManager.ExpForStoryStars(stageId);
            exp = expStars[starsWon - 1];
        }
        if (missionAvailableAndWon == true && stageWon == true) {
            expMission = tsvManager.ExpForStoryMission(stageId);
        }
        return exp + expMission;
    }
    public void AddExpForCashMode(int stageId, int cashEarned) {
        float modifier = tsvManager.ExpModifierForCashMode(stageId);
        // The int cast truncates toward zero, e.g. 250 cash with modifier 0.3 gives 75.
        int expToAdd = (int)(cashEarned * modifier);
        AddExp(expToAdd);
    }
    public void AddExpForMultiplayerMode(int stageId, bool won) {
        int exp = GetExpForMultiplayerMode(stageId, won);
        AddExp(exp);
    }
    public static int GetExpForMultiplayerMode(int stageId, bool won) {
        // The multiplayer row is looked up through GetMultiplayerID(1), then its win or lose
        // experience is read.
        int id = InGameTSVManager.instance.GetMultiplayerID(1);
        int expToAdd = won ? InGameTSVManager.instance.GetExpMultiWin(id) : InGameTSVManager.instance.GetExpMultiLose(id);
        return expToAdd;
    }
    public void AddExpForVipMode(int stageId, bool won) {
        int exp = GetExpForVipMode(stageId, won);
        AddExp(exp);
    }
    /// <summary>
    /// Lets GetExpForVipMode choose the win or lose lookup once and apply it to each VIP option.
    /// </summary>
    delegate int AddExpForVipWinLose(int lvl);
    /// <summary>
    /// Sums one lookup per VIP option level (stage length, turns, player count, difficulty), all
    /// from the same win or lose table; win values 5, 10, 10 and 15 total 40.
    /// </summary>
    public static int GetExpForVipMode(int stageId, bool won) {
        int exp = 0;
        var addExpForVipWinLose = new AddExpForVipWinLose(InGameTSVManager.instance.GetExpVipWin);
        if(!won) {
            addExpForVipWinLose = new AddExpForVipWinLose(InGameTSVManager.instance.GetExpVipLose);
        }
        exp += addExpForVipWinLose(VipModeWindows.stageLenghtLvl);
        exp += addExpForVipWinLose(VipModeWindows.turnnsAmountLvl);
        exp += addExpForVipWinLose(VipModeWindows.playerAmountLvl);
        exp += addExpForVipWinLose(VipModeWindows.playersDifficultyLvl);
        return exp;
    }
    public void AddExpForDailyQuest(int raceId, bool dailyWon) {
        // Lose experience is read first and replaced by the win value when the daily race was won.
        int exp = tsvManager.ExpForLoseDaily(raceId);
        if(dailyWon == true) {
            exp = tsvManager.ExpForWinDaily(raceId);
        }
        AddExp(exp);
    }
    void AddExp(int expToAdd) {
        AddExpOverall(expToAdd);
        AddExpCurrentLevel(expToAdd);

        // Called after both counters change, so the bar shows the level and experience after any
        // level-up.
        TrySetPlayerLevelUpBarItem();
    }
    void AddExpOverall(int expToAdd) {
        PlayerExpOverall += expToAdd;
    }
    /// <summary>
    /// When current-level experience meets the requirement, rewards for the completed level are
    /// queued, the counter resets to 0 and the level increments; surplus is fed back recursively,
    /// so one large gain can cross several levels. Example: level 3 needs 100 with 90 stored;
    /// adding 130 gives 220 and carries 120 into level 4; if level 4 needs 100, it levels again and
    /// carries 20 into level 5.
    /// </summary>
    void AddExpCurrentLevel(int expToAdd) {
        PlayerExpCurrentLevel += expToAdd;
        int expLeft = ExpLeftForNextLevel();
        if (expLeft <= 0) {
            PrepareAwardForLevelUp(PlayerLevel);

            //RESET TO NEW LEVEL AND CALCULATE ADDITIONAL EXP
            int expLeftExtra = LevelUpExpNeeded(PlayerLevel) - PlayerExpCurrentLevel;
            // A negative value is the surplus; exactly meeting the requirement takes the else
            // branch and carries nothing.
            if(expLeftExtra < 0) {
                PlayerExpCurrentLevel = 0;
                PlayerLevel++;
                AddExpCurrentLevel(Mathf.Abs(expLeftExtra));
            }
            else {
                PlayerExpCurrentLevel = 0;
                PlayerLevel++;
            }

            // Runs once per level crossed, including inner recursive calls; TryShowLevelUpWindow
            // does nothing while the window is already shown.
            TryShowLevelUpWindow();
        }
    }

    /// <summary>
    /// Linear scan of the queued normal rewards by target level.
    /// </summary>
    bool RewardsForLevelExists(int playerLevel) {
        bool foundElement = false;
        foreach(PlayerLevelUpRewardNormal reward in rewardsNormalGlobal) {
            if(reward.forPlayerLevel == playerLevel) {
                foundElement = true;
                break;
            }
        }
        return foundElement;
    }

    /// <summary>
    /// Queues one normal reward and draws one premium reward for the level, using the reward IDs
    /// from the TSV tables.
    /// </summary>
    void PrepareAwardForLevelUp(int playerLevel) {
        if(RewardsForLevelExists(playerLevel)) {
            return;
        }

        //CREATE REWARDS
        int rewardIdNormal = tsvManager.LevelUpNormalRewardId(playerLevel);
        int[] rewardIdPremium = tsvManager.LevelUpPremiumRewardId(playerLevel);

        //NORMAL REWARD
        var nReward = CreateNormalReward(rewardIdNormal, playerLevel);
        rewardsNormalGlobal.Add(nReward);
        lastRewardNormal = nReward;
        nReward.Log();

        //PREMIUM REWARD
        var chanceListPremium = new List<KeyValuePair<PlayerLevelUpRewardPremium, float>>();
        var resultReward = new PlayerLevelUpRewardPremium();
        foreach (var item in rewardIdPremium){
            var reward = CreatePremiumReward(item, playerLevel);
            chanceListPremium.Add(new KeyValuePair<PlayerLevelUpRewardPremium, float>(reward, reward.rewardChance));
        }
        // Weighted draw: each candidate's rewardChance is added to a running sum, and the first
        // whose sum exceeds the roll wins. Example: chances 0.5, 0.3 and 0.2 with a roll of 0.65
        // pick the second. If the chances add up to no more than the roll, the empty reward
        // created before the loop is kept.
        float randomChance = UnityEngine.Random.Range(0f, 1f);
        float aggregatedSum = 0f;
        for (int i = 0; i < chanceListPremium.Count; i++) {
            aggregatedSum += chanceListPremium[i].Value;
            if (randomChance < aggregatedSum) {
                resultReward = chanceListPremium[i].Key;
                break;
            }
        }
        resultReward.Log();
        lastRewardPremium = resultReward;
        rewardPremiumGlobal = resultReward;
    }
    PlayerLevelUpRewardNormal CreateNormalReward(int rewardIdNormal, int playerLevel) {
        var nReward = new PlayerLevelUpRewardNormal();
        nReward.rewardId = rewardIdNormal;
        nReward.softAmmount = tsvManager.SoftAmmountNormal(rewardIdNormal);
        nReward.hardAmmount = tsvManager.HardAmmountNormal(rewardIdNormal);
        nReward.carId = tsvManager.CarIdNormal(rewardIdNormal);
        nReward.grafId = tsvManager.GrafIdNormal(rewardIdNormal);
        nReward.forPlayerLevel = playerLevel;
        return nReward;
    }
    PlayerLevelUpRewardPremium CreatePremiumReward(int rewardIdPremium, int playerLevel) {
        var pReward = new PlayerLevelUpRewardPremium();
        pReward.rewardId = rewardIdPremium;
        pReward.softAmmount = tsvManager.SoftAmmountPremium(rewardIdPremium);
        pReward.hardAmmount = tsvManager.HardAmmountPremium(rewardIdPremium);
        pReward.carId = tsvManager.CarIdPremium(rewardIdPremium);
        pReward.grafId = tsvManager.GrafIdPremium(rewardIdPremium);
        pReward.rewardChance = tsvManager.ChanceReward(rewardIdPremium);
        pReward.forPlayerLevel = playerLevel;
        return pReward;
    }
    /// <summary>
    /// Grants every queued normal reward, then empties the queue.
    /// </summary>
    public void ClaimNormalReward() {
        foreach(PlayerLevelUpRewardNormal reward in rewardsNormalGlobal) {
            GiveReward(reward);
        }
        rewardsNormalGlobal.RemoveRange(0, rewardsNormalGlobal.Count);
    }
    /// <summary>
    /// GiveReward returns early on null, so a second call after clearing grants nothing.
    /// </summary>
    public void ClaimPremiumReward() {
        GiveReward(rewardPremiumGlobal, true);
        rewardPremiumGlobal = null;
    }
    /// <summary>
    /// Credits soft and hard currency, then handles the car; a carId of 0 means no car. An already
    /// available car is paid out as its price in soft currency; otherwise the car is unlocked, its
    /// ID is stored under the "car" key, and an open garage panel selects it and refreshes its lock
    /// and upgrade GUI.
    /// </summary>
    private void GiveReward(PlayerLevelUpRewardNormal reward, bool isPremium = false) {
        if(reward == null) {
            return;
        }
        var shopManagerIns = ShopManager.instance;
        shopManagerIns.CreditBalance(reward.softAmmount, ShopManager.CurrencyType.soft);
        shopManagerIns.CreditBalance(reward.hardAmmount, ShopManager.CurrencyType.hard);
        if(MenuController.instance) {
            MenuController.instance.UpdateMoney();
        }

        if(reward.carId != 0) {
            if(CarsData.carsInfo[reward.carId].available) {    //check if car is already unlocked
                int carPrice = InGameTSVManager.instance.GetCarPrice(reward.carId);
                shopManagerIns.CreditBalance(carPrice, ShopManager.CurrencyType.soft);
                if(MenuController.instance) {
                    MenuController.instance.UpdateMoney();
                }
            }
            else {
                //MAKE CAR AVAILABLE
                PlayerPrefs.SetInt("car", reward.carId);
                PlayerPrefs.Save();

                CarsData.carsInfo[reward.carId].available = true;
                CarsData.carsInfo[reward.carId].Save();

                if(MenuController.instance) {
                    if(MenuController.instance.paneGarage.activeInHierarchy) {
                        MenuController.instance.specialOffer.SetActive(false);
                        MenuController.instance.paneGarage.GetComponent<GarageController>().SelectCar(reward.carId);
                        MenuController.instance.garageController.UpdateLockGui();
                        MenuController.instance.garageController.ShowUpgrade();
                    }
                }
            }
        }
    }
    #endregion

    public void WatchVideo() {
        // Removing the handler before adding it prevents a double subscription when WatchVideo is
        // called again.
        MIVEFEN.Ads.AdManagerBase<AdManager>.RewardedVideoReceivedRewardEvent -= OnVideoWatched;
        MIVEFEN.Ads.AdManagerBase<AdManager>.RewardedVideoReceivedRewardEvent += OnVideoWatched;
        bool tryVideo = AdManager.Instance.TryShowRewardedVideo();

        // if couldn't show video, stop listening
        if(tryVideo == false) {
            MIVEFEN.Ads.AdManagerBase<AdManager>.RewardedVideoReceivedRewardEvent -= OnVideoWatched;
            rewardPremiumGlobal = null;
        }
    }

    /// <summary>
    /// Relays the ad reward to onRewardedVideoSuccess subscribers and then detaches, so one video
    /// triggers it once.
    /// </summary>
    void OnVideoWatched() {
        if(onRewardedVideoSuccess != null) {
            onRewardedVideoSuccess();
        }

        MIVEFEN.Ads.AdManagerBase<AdManager>.RewardedVideoReceivedRewardEvent -= OnVideoWatched;
    }
    /// <summary>
    /// Builds a normal reward for each consecutive TSV ID from 0 until the first missing entry,
    /// stamping each with the current level; nothing is queued.
    /// </summary>
    public List<PlayerLevelUpRewardNormal> GetAvailableNormalRewards() {
        var rewards = new List<PlayerLevelUpRewardNormal>();
        for(int i = 0 ; tsvManager.HasRewardNormalEntryForId(i) ; i++) {
            rewards.Add(CreateNormalReward(i, PlayerLevel));
        }
        return rewards;
    }
    public List<PlayerLevelUpRewardPremium> GetAvailablePremiumRewards() {
        var rewards = new List<PlayerLevelUpRewardPremium>();
        for(int i = 0 ; tsvManager.HasRewardPremiumEntryForId(i) ; i++) {
            rewards.Add(CreatePremiumReward(i, PlayerLevel));
        }
        return rewards;
    }

    /// <summary>
    /// After deletion the getters fall back to level 1 and 0 experience.
    /// </summary>
    void ClearPlayerLevel() {
        PlayerPrefs.DeleteKey("PlayerLevel");
        PlayerPrefs.DeleteKey("PlayerExpOverall");
        PlayerPrefs.DeleteKey("PlayerExpCurrentLevel");
        PlayerPrefs.Save();
        TrySetPlayerLevelUpBarItem();
    }

    /// <summary>
    /// Opens the window only when the menu and window exist and the window is not already shown.
    /// </summary>
    public void TryShowLevelUpWindow() {
        if(MenuController.instance && MenuController.instance.playerLevelWindow && !MenuController.instance.playerLevelWindow.isShown) {
            MenuController.instance.playerLevelWindow.PrepareAndShowLevelUp(PlayerLevel);
        }
    }
    public void TrySetPlayerLevelUpBarItem() {
        if(MenuController.instance && MenuController.instance.playerLevelUpBarItem) {
            MenuController.instance.SetPlayerLevelUpBarItem(PlayerLevel, PlayerExpCurrentLevel, LevelUpExpNeeded(PlayerLevel));
        }
    }
    public int LevelUpExpNeeded(int playerLevel) {
        return tsvManager.LevelUpExpNeeded(playerLevel);
    }
}
/// <summary>
/// Level progress bar: left, middle and right items, with glow and fire effects for the level-up
/// animation.
/// </summary>
public class PlayerLevelProgressBar : MonoBehaviour {
    public GameObject leftItem;
    public GameObject middleItem;
    public GameObject rightItem;
    public Animation anim;
    public ParticleSystem glow;
    public ParticleSystem fire;

    public event Action barAnimationFinished;

    /// <summary>
    /// Scales the middle item to the fraction of the level completed and shows the right item only
    /// above 1. Example: 30 of 120 gives 0.25 and hides it. A zero requirement gives a non-finite
    /// scale.
    /// </summary>
    public void SetBar(int expCurrLvl, int expForLevelUp) {
        float scaleProc = (float)expCurrLvl / (float)expForLevelUp;
        middleItem.transform.localScale = new Vector3(scaleProc, middleItem.transform.localScale.y, middleItem.transform.localScale.z);
        if (scaleProc <= 1f)
        {
            rightItem.SetActive(false);
        }
        else
        {
            rightItem.SetActive(true);
        }
    }
    /// <summary>
    /// Resets the fill to 0 and tweens it to full while the fire moves linearly from the left item
    /// to the right item over the same 1.3 seconds; the scale tween calls AnimateFinished on this
    /// object when it ends.
    /// </summary>
    public void AnimateLevelUp() {
        float animTime = 1.3f;

        rightItem.SetActive(false);
        fire.gameObject.SetActive(true);

        fire.gameObject.transform.localPosition = leftItem.transform.localPosition;
        fire.Play();
        iTween.MoveTo(fire.gameObject, iTween.Hash(
            "position", rightItem.transform.localPosition,
            "time", animTime,
            "islocal", true,
            "easeType", iTween.EaseType.linear
            ));

        middleItem.transform.localScale = new Vector3(0f, middleItem.transform.localScale.y, middleItem.transform.localScale.z);
        Vector3 midItemFinalScale = new Vector3(1f, middleItem.transform.localScale.y, middleItem.transform.localScale.z);
        iTween.ScaleTo(middleItem, iTween.Hash(
             "scale", midItemFinalScale,
             "easeType", iTween.EaseType.linear,
             "time", animTime,
             "oncomplete", "AnimateFinished",
             "oncompletetarget", gameObject
         ));
    }
    /// <summary>
    /// Parameterless overload for iTween's oncomplete message; it ends with the clip and glow
    /// played.
    /// </summary>
    void AnimateFinished() {
        AnimateFinished(false);
    }
    /// <summary>
    /// A forced finish skips the clip and glow but still shows the right item and raises
    /// barAnimationFinished.
    /// </summary>
    void AnimateFinished(bool isForced = false) {
        fire.Stop();
        fire.gameObject.SetActive(false);
        if(!isForced) {
            anim.Play();
            glow.Play();
        }

        rightItem.SetActive(true);
        if(barAnimationFinished != null) {
            barAnimationFinished();
        }
    }
    void StopAnimations() {
        iTween.Stop(middleItem);
        if(fire) {
            iTween.Stop(fire.gameObject);
        }
    }
    /// <summary>
    /// Disabling stops the tweens without calling AnimateFinished, so barAnimationFinished is not
    /// raised.
    /// </summary>
    void OnDisable() {
        StopAnimations();
    }
    /// <summary>
    /// Jumps to the end state: full bar, fire at the right item, and a forced finish that still
    /// raises barAnimationFinished.
    /// </summary>
    public void ForceStop() {
        Vector3 middleItemFinalScale = new Vector3(1f, middleItem.transform.localScale.y, middleItem.transform.localScale.z);

        StopAnimations();
        middleItem.transform.localScale = middleItemFinalScale;
        fire.gameObject.transform.localPosition = rightItem.transform.localPosition;
        AnimateFinished(true);
    }
}
