/*
 * Holds game-wide settings and state shared across scenes as static fields, plus helpers for
 * values saved in PlayerPrefs. Race mode, play mode and scene type stay in memory, while counters,
 * tutorial flags, scores and the avatar id are read from and written to PlayerPrefs on each
 * access, so their values persist between sessions. Key names for those values come from
 * PlayerPrefsName, and per-stage keys are built by appending the stage number.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

public static class Global
{
    public enum PlayModeType { one_line, two_line, time_challenge, free_mode, daily_race };
    public enum SceneType { suburbs, desert, snow, night_city };
    public enum RaceTypeEnum { storeMode, multiplayer, vipMode, dailyRace};

    /// <summary>
    /// Scale factor used by GetUnitySpeed.
    /// </summary>
    public const float meter = 1.33f;

    public static int dailyReward = 200;

    public static bool tempTurn = false;

    public static bool garageFirst = false;
    public static bool shopFirst = false;
    /// <summary>
    /// These three flags are derived from raceMode, so setting raceMode is what switches between
    /// them.
    /// </summary>
    public static bool isStoryMode { get { return raceMode == RaceTypeEnum.storeMode; } }
    public static bool isMultiplayerMode { get { return raceMode == RaceTypeEnum.multiplayer; } }
    public static bool isVipMode { get { return raceMode == RaceTypeEnum.vipMode; } }
    public static bool StageSelectFirst = false;

    public static bool noAds = false;
    public static bool showInGameAd = false;

    public static bool canShowRater = true;

    public static bool loaderDone = false;

    public static RaceTypeEnum raceMode = RaceTypeEnum.storeMode;

    public static bool menuTutorialRunning = false;
    public static bool menuMultiplayerRunning = false;
    public static bool menuDayliRunning = false;
    public static bool menuCaseRunning = false;

    public static int gameCounter = 0;

    /// <summary>
    /// Name of the scene to load next, shared between scenes through this static field.
    /// </summary>
    public static string sceneToLoad = string.Empty;

    /// <summary>
    /// A twelve-hour span.
    /// </summary>
    public static System.TimeSpan lockTime = new TimeSpan(12, 0, 0);

    /// <summary>
    /// A scene loading operation kept here so another scene can read its progress.
    /// </summary>
    public static AsyncOperation loadingOperation;

    public static PlayModeType playModeType;
    public static SceneType sceneType;

    public const float maxSpeed = 332.32f;
    public const float maxSteer = 1.6f;
    public const float maxBrake = 125f;
    public const float acceleration = 14.69f;

    /// <summary>
    /// True only on the first read ever: the getter saves 0 right away, so every later read returns
    /// false. It also calls PlayerPrefs.Save, which the other writes here don't call themselves.
    /// </summary>
    public static bool KIllSwitchFirstSesion
    {
        get
        {
            bool result = PlayerPrefs.GetInt("KIllSwitchFirstSesion", 1) == 1;
            PlayerPrefs.SetInt("KIllSwitchFirstSesion", 0);
            PlayerPrefs.Save();

            return result;
        }
    }

    /// <summary>
    /// These counters are read and written directly in PlayerPrefs with no in-memory copy.
    /// </summary>
    public static int SessionMultiplayer { get { return PlayerPrefs.GetInt(PlayerPrefsName.sessionMultiplayer, 0); } set { PlayerPrefs.SetInt(PlayerPrefsName.sessionMultiplayer, value); } }
    public static int SessionVip { get { return PlayerPrefs.GetInt(PlayerPrefsName.sessionVip, 0); } set { PlayerPrefs.SetInt(PlayerPrefsName.sessionVip, value); } }
    public static int SessionStoreMode { get { return PlayerPrefs.GetInt(PlayerPrefsName.sessionStore, 0); }  set { PlayerPrefs.SetInt(PlayerPrefsName.sessionStore, value); } }

    public static int GetWinGameplay(int stage)
    {
        // For stage 3 the key is winGameplayStage_3; a stage with no record returns 0.
        return PlayerPrefs.GetInt($"{PlayerPrefsName.winGameplayStage}{stage}", 0);
    }
    public static void AddWinGameplay(int stage)
    {
        // Read, add one and write back; two stages never share a key.
        int current = GetWinGameplay(stage);
        current += 1;
        PlayerPrefs.SetInt($"{PlayerPrefsName.winGameplayStage}{stage}", current);
    }
    public static int GetLoseGameplay(int stage)
    {
        return PlayerPrefs.GetInt($"{PlayerPrefsName.loseGameplayStage}{stage}", 0);
    }
    public static void AddLoseGameplay(int stage)
    {
        int current = GetLoseGameplay(stage);
        current += 1;
        PlayerPrefs.SetInt($"{PlayerPrefsName.loseGameplayStage}{stage}", current);
    }

    /// <summary>
    /// Multiplies by meter and by 0.278: a speed of 100 gives 100 * 1.33 * 0.278 = 36.974.
    /// </summary>
    public static float GetUnitySpeed(float speed)
    {
        return (speed * Global.meter * 0.278f);
    }

    public static void SetLastActivity()
    {
        string last = PlayerPrefs.GetString(PlayerPrefsName.lastActivity, string.Empty);

        // With no stored value (the default), the current time is saved right away.
        if(last != string.Empty)
        {
            System.DateTime lastActivity;
            // If the stored text fails to parse, lastActivity stays DateTime.MinValue, so the
            // comparison below succeeds and the value is overwritten.
            System.DateTime.TryParse(last, out lastActivity);

            // Only moves forward: a stored time later than now, for example after a clock change,
            // is kept.
            if(System.DateTime.Now > lastActivity)
            {
                // Saved with DateTime.ToString, so its format follows the current culture and
                // TryParse reads it back the same way.
                PlayerPrefs.SetString(PlayerPrefsName.lastActivity, System.DateTime.Now.ToString());
            }
        }
        else
        {
            PlayerPrefs.SetString(PlayerPrefsName.lastActivity, System.DateTime.Now.ToString());
        }
    }

    public static string FavouriteCarName
    {
        get
        {
            // -1 is the default when no favourite is stored; any other value is used as an index
            // into CarsData.instance.cars.
            int favouriteCarIndex = PlayerPrefs.GetInt(PlayerPrefsName.favouriteCarIndex, -1);

            if (favouriteCarIndex == -1)
                return "None";
            else
                return CarsData.instance.cars[favouriteCarIndex].displayName;
        }
    }

    /// <summary>
    /// Keeps the best score: the value is written only when the new score is higher than the stored
    /// one, which defaults to 0.
    /// </summary>
    public static void UpdateScore(string key, int score)
    {
        if (PlayerPrefs.GetInt(key, 0) < score)
            PlayerPrefs.SetInt(key, score);
    }
    public static void UpdateScore(string key, float score)
    {
        if (PlayerPrefs.GetFloat(key, 0) < score)
            PlayerPrefs.SetFloat(key, score);
    }
    /// <summary>
    /// Adds to the stored total; with 10 stored, adding 5 saves 15.
    /// </summary>
    public static void AddToScore(string key, int score)
    {
        int oldScore = PlayerPrefs.GetInt(key, 0);
        PlayerPrefs.SetInt(key, oldScore + score);
    }
    public static void AddToScore(string key, float score)
    {
        float oldScore = PlayerPrefs.GetFloat(key, 0);
        PlayerPrefs.SetFloat(key, oldScore + score);
    }

    public static int RacesPlayed { get { return PlayerPrefs.GetInt(PlayerPrefsName.racesPlayed, 0); } }
    /// <summary>
    /// Also bumps ShowResultsOrVideo.s_GameplayCounter, which is in memory and not saved.
    /// </summary>
    public static void IncreaseRacesPlayed()
    {
        PlayerPrefs.SetInt(PlayerPrefsName.racesPlayed, RacesPlayed + 1);

        ShowResultsOrVideo.s_GameplayCounter++;
    }

    public static int SessionsCount { get { return PlayerPrefs.GetInt(PlayerPrefsName.sessionsCount, 0); } }

    /// <summary>
    /// Menu tutorial step, stored as a number that starts at 0.
    /// </summary>
    public static int TutorialProgress { get { return PlayerPrefs.GetInt("MenuTutorialProgress", 0); } set { PlayerPrefs.SetInt("MenuTutorialProgress", value); } }

    /// <summary>
    /// Stored as 1 or 0; the setter also clears menuMultiplayerRunning, whatever value is set.
    /// </summary>
    public static bool FinishMultiplayerTutorial { get { return (PlayerPrefs.GetInt("FinishMultiplayerTutorial", 0) == 1) ? true : false; }
        set { menuMultiplayerRunning = false; PlayerPrefs.SetInt("FinishMultiplayerTutorial", (value) ? 1 : 0); } }

    /// <summary>
    /// Its setter clears menuMultiplayerRunning as well.
    /// </summary>
    public static bool FinisShopTutorial { get { return (PlayerPrefs.GetInt("FinisShopTutorial", 0) == 1) ? true : false; }
        set { menuMultiplayerRunning = false; PlayerPrefs.SetInt("FinisShopTutorial", (value) ? 1 : 0); } }

    /// <summary>
    /// Its setter clears menuDayliRunning.
    /// </summary>
    public static bool FinishDailyTutorial { get { return (PlayerPrefs.GetInt("FinishDailyTutorial", 0) == 1) ? true : false; }
        set { menuDayliRunning = false; PlayerPrefs.SetInt("FinishDailyTutorial", (value) ? 1 : 0); } }

    /// Take GamePlay Counters ///
    public static int RewardedCount { get { return PlayerPrefs.GetInt(PlayerPrefsName.rewardedCount, 0); } set { PlayerPrefs.SetInt(PlayerPrefsName.rewardedCount, value); } }

    public static int RewardedCountLvlUp { get { return PlayerPrefs.GetInt(PlayerPrefsName.rewardedLvlUpCount, 0); } set { PlayerPrefs.SetInt(PlayerPrefsName.rewardedLvlUpCount, value); } }
    /// <summary>
    /// Read, add one and write back, like IncreaseRacesPlayed.
    /// </summary>
    public static void IncreaseSessionCount()
    {
        PlayerPrefs.SetInt(PlayerPrefsName.sessionsCount, SessionsCount + 1);
    }

    public static void ResetSessionCount()
    {
        PlayerPrefs.SetInt(PlayerPrefsName.sessionsCount, 0);
    }

    /// <summary>
    /// PlayerPrefs key names kept in one place so readers and writers use the same string.
    /// </summary>
    public static class PlayerPrefsName
    {
        public const string musicValue = "musicValue";
        public const string soundValue = "soundValue";
        public const string steering = "steering";
        public const string acceleration = "acceleration";
        public const string graphics = "graphics";
        public const string car = "car";

        public const string noAds = "noAds";
        public const string doubleMoney = "doubleMoney";
        public const string doubleMoneyNoAds = "doubleMoneyNoAds";
        public const string tires = "tires";
        public const string horn = "horn";
        public const string lights = "lights";

        public const string scoreOneWay = "scoreOneWay";
        public const string scoreTwoWay = "scoreTwoWay";
        public const string scoreTime = "scoreTime";
        public const string scoreFreeRide = "scoreFreeRide";

        public const string distanceTravelled = "distanceTravelled";
        public const string maxSpeed = "maxSpeed";
        public const string nearMisses = "nearMisses";
        public const string crashesTotal = "crashesTotal";

        public const string lockTime = "lockTime";

        public const string traffic = "traffic";

        public const string rated = "rated";
        public const string twitter = "twitter";

        public const string lastActivity = "lastActivity";

        public const string gpsLoginPopupShow = "gpsLogin";
        public const string gpsLoginSuccess = "gpsLoginSuccess";

        public const string deadCount = "deadCount";
        public const string deadHintShowed = "deadHintShowed";

        public const string tutorialPopup = "tutorialPopup";

        public const string tutorialNormalTilt = "tutorialNormalTilt";
        public const string tutorialNormalButtons = "tutorialNormalButtons";
        public const string tutorialNormalSwipe = "tutorialNormalSwipe";
        public const string tutorialAutoTilt = "tutorialAutoTilt";
        public const string tutorialAutoButtons = "tutorialAutoButtons";
        public const string tutorialAutoSwipe = "tutorialAutoSwipe";

        public const string dailyComboCount = "dailyComboCount";
        public const string dailyRewardCount = "dailyRewardCount";
        public const string dailyLastDate = "dailyLastDate";
        public const string dailyCar = "dailyCar";

        public const string timeOffest = "timeOffset";

        public const string favouriteCarIndex = "favouriteCarIndex";
        public const string favouriteCar = "favouriteCar";
        public const string currentWeek = "currentWeek";
        public const string lastWeek = "lastWeek";
        public const string scoresUpdateDate = "scoresUpdateDate";
        public const string resetTime = "timeToReset";

        public const string sessionsCount = "sessionsCount";
        public const string racesPlayed = "racesPlayed";

        public const string shownPackId = "shownPackId";
        public const string packHideDate = "packHideDate";
        public const string lastPackId = "lastPackId";

        public const string firstINAP = "firstINAP";
        public const string firstPurchaseAfterINAP = "firstPurchaseAfterINAP";
        public const string firstPurchase = "firstPurchase";

        public const string storyProgress = "storyProgress";

        public const string stage = "stage";
        public const string fxEnabled = "fxEnabled";

        public const string rewardedCount = "rewardedCount";
        public const string rewardedLvlUpCount = "rewardedLvlUpCount";

        /// MULTIPLAYER ///

        public const string sessionMultiplayer = "sessionMultipayer";
        public const string sessionVip = "sessionVip";
        public const string sessionStore = "sessionStore";

        /// <summary>
        /// Prefixes: the stage number is appended to them, as in loseGameplayStage_2.
        /// </summary>
        public const string winGameplayStage = "winGameplayStage_";
        public const string loseGameplayStage = "loseGameplayStage_";

    }

    /// <summary>
    /// Ads show only when neither the noAds flag nor the doubleMoneyNoAds flag is set; both default
    /// to 0.
    /// </summary>
    public static bool CanShowAds
    {
        get
        {
            return PlayerPrefs.GetInt(PlayerPrefsName.noAds, 0) == 0 && PlayerPrefs.GetInt(PlayerPrefsName.doubleMoneyNoAds) == 0;
        }
    }

    /// <summary>
    /// Becomes true for good once SetRewardsGranted has stored 1.
    /// </summary>
    public static bool IsUpdateRewarded
    {
        get
        {
            return PlayerPrefs.GetInt("updateRewarded", 0) == 1; // 1 - rewards, 0 - didn't;
        }
    }

    public static void SetRewardsGranted()
    {
        PlayerPrefs.SetInt("updateRewarded", 1);
    }

    /// <summary>
    /// In-memory copy of the saved avatar id; -1 means it has not been read yet.
    /// </summary>
    private static int playerAvatarId = -1;
    public static int PlayerAvatarID
    {
        get
        {
            // Reads PlayerPrefs only while the copy is still -1; after that the cached value is
            // returned until the setter changes both.
            if (playerAvatarId == -1)
                playerAvatarId = PlayerPrefs.GetInt("PlayerAvatarID", 0);

            return playerAvatarId;
        }
        set
        {
            playerAvatarId = value;
            PlayerPrefs.SetInt("PlayerAvatarID", value);
        }
    }
}
