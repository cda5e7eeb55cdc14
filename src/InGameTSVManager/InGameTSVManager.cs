#region Base
///////////////////////////////////////////////////////

using System;
using System.IO;
using System.Globalization;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using Extensions.Printables;

///////////////////////////////////////////////////////
#endregion


public class InGameTSVManager : MonoBehaviour
{
    #region Entries/Data Structures
    /// <summary>
    /// One named cell of a table row. The name comes from the header row and the value from the
    /// row's cell. LoadFile replaces an empty value with "0" and an empty header with "Name " plus
    /// the column index.
    /// </summary>
    [System.Serializable]
    public class Entry
    {
        public string name;
        public string value;
    }

    /// <summary>
    /// One parsed table row. ID comes from the first column and entries from the other columns in
    /// header order. Every typed getter goes through GetString, so a missing column reads as "0"
    /// instead of failing.
    /// </summary>
    [System.Serializable]
    public class TSVData
    {
        /// <summary>
        /// Most lookups in this class match on this key. Some tables repeat an ID: steering has one
        /// row per steering type, popups one per currency, first multiplayer has variants. Lookups
        /// on those tables add a second condition or pick one row at random.
        /// </summary>
        public int ID;
        public List<Entry> entries;

        /// <summary>
        /// Matches the column name without regard to case by lowercasing both sides. If two headers
        /// lowercase to the same text, the first one wins.
        /// </summary>
        public string GetString(string entryName)
        {
            Entry entry = entries.FirstOrDefault(e => e.name.ToLower().Equals(entryName.ToLower()));
            // A missing column gives "0". GetInt and GetFloat parse that to 0 and GetValuesCount
            // counts it as one value, so optional columns can be read without guards.
            if (entry == null) { return "0"; }
            return entry.value;
        }

        public float GetFloat(string entryName)
        {
            // Parsed with the invariant culture, so "1.5" means one and a half on any device
            // locale.
            return System.Convert.ToSingle(GetString(entryName), CultureInfo.InvariantCulture);
        }
        
        
        /// <summary>
        /// Reads one element of a ';'-separated cell. The index is clamped into range, so "2;4;6"
        /// gives 6 for index 5 and 2 for index -1. Many getters below pass 100 to get the last
        /// value this way.
        /// </summary>
        public float GetFloatFromSplit(string entryName, int index, char splitChar = ';')
        {
            index = Mathf.Clamp(index, 0, GetValuesCount(entryName) - 1);
            return System.Convert.ToSingle(GetString(entryName).Split(splitChar)[index], CultureInfo.InvariantCulture);
        }
        
        
        /// <summary>
        /// Splits the whole cell and parses every part with the invariant culture. An empty part,
        /// such as one left by a trailing ';', makes Convert.ToSingle throw a FormatException.
        /// </summary>
        public float[] GetFloats(string entryName, char splitChar = ';')
        {
            List<float> list = new List<float>();
            foreach (var item in GetString(entryName).Split(splitChar))
            {
                list.Add(Convert.ToSingle(item, CultureInfo.InvariantCulture));
            }
            return list.ToArray();
        }


        /// <summary>
        /// No culture is passed here, unlike GetFloat. A fractional value such as "2.5" throws a
        /// FormatException instead of being rounded.
        /// </summary>
        public int GetInt(string entryName)
        {
            return System.Convert.ToInt32(GetString(entryName));
        }
        
        /// <summary>
        /// Integer version of GetFloatFromSplit with the same clamping: for "10;20;30", index 1
        /// returns 20 and any index above 2 returns 30.
        /// </summary>
        public int GetIntFromSplit(string entryName, int index, char splitChar = ';')
        {
            index = Mathf.Clamp(index, 0, GetValuesCount(entryName) - 1);
            return System.Convert.ToInt32(GetString(entryName).Split(splitChar)[index]);
        }
        
        /// <summary>
        /// Parses every ';'-separated part. A missing column gives a one-element array holding 0.
        /// </summary>
        public int[] GetInts(string entryName, char splitChar = ';')
        {
            List<int> list = new List<int>();
            foreach (var item in GetString(entryName).Split(splitChar))
            {
                list.Add(Convert.ToInt32(item));
            }
            return list.ToArray();
        }
        
        /// <summary>
        /// Never less than 1, because even a missing column reads as "0". Many "upgrades count"
        /// getters subtract one from this, because their first element sits before the level-0
        /// value.
        /// </summary>
        public int GetValuesCount(string entryName, char splitChar = ';')
        {
            return GetString(entryName).Split(splitChar).Length;
        }
        
        /// <summary>
        /// Same as the other split getters, but the clamp counts parts with the same separator that
        /// the split uses.
        /// </summary>
        public string GetStringFromSplit(string entryName, int index, char splitChar = ';')
        {
            index = Mathf.Clamp(index, 0, GetValuesCount(entryName, splitChar) - 1);
            return GetString(entryName).Split(splitChar)[index];
        }
        
        public int GetContenetVersion(int ID = 0)
        {
	        return GetInt("content_ver");
        }

        public override string ToString()
        {
            // Debug text with the ID and every name/value pair, listed vertically by
            // ToPrintableString.
            return $"Id: {ID}, Entries: {entries.ToPrintableString(e => $"{e.name} => {e.value}", PrintDir.Vertical)}";
        }
    }

    /// <summary>
    /// Difficulty curve driven by distance that repeats every TotalDistance. Each cycle stays flat
    /// for InitDistance+RandomDistance, rises by up to Amplitude over PeakDistance, then eases over
    /// RelapseDistance. Each completed cycle adds DifficultyStep to the base. CreateDifficultyData
    /// replaces these defaults from table or daily-quest data.
    /// </summary>
    [System.Serializable]
    public class Difficulty
    {
        public int InitDistance = 1000;
        public int RandomDistance = 100;
        public int PeakDistance = 200;
        public int RelapseDistance = 200;
        public int TotalDistance = 1400;
        /// <summary>
        /// Read by index through GetCarToSpawnCount with no clamping.
        /// </summary>
        public int[] CarsToSpawn = {14, 13, 12, 11, 8, 4, 2};
        
        public float InitDifficulty = 0.3f;
        public float PeakDifficulty = 0.5f;
        public float DifficultyBase = 1.5f;
        public float Amplitude = 0.2f;
        public float EndDifficulty = 0.4f;
        public float DifficultyStep = 0.1f;
        public float RelapseStep = 0.1f;
        /// <summary>
        /// Static, so the last computed value is shared by every Difficulty instance, including the
        /// one CreateDifficultyData swaps in. Only calls to GetDifficulty in a mode that has a
        /// curve update it.
        /// </summary>
        private static float _CurrentDifficulty;

        public static float CurrentDifficulty
        {
            get { return _CurrentDifficulty; } 
            private set { _CurrentDifficulty = value; }
        }
        /// <summary>
        /// Returns DifficultyBase minus the clamped difficulty, so a harder point gives a smaller
        /// number. &amp;&amp; binds tighter than ||, so the early exit covers free mode and daily
        /// races with KIllSwitch.dailyUpdate false. Both return 1 and leave CurrentDifficulty
        /// untouched.
        /// </summary>
        public float GetDifficulty(int distance)
        {
	        if (Global.playModeType == Global.PlayModeType.free_mode ||
                Global.playModeType == Global.PlayModeType.daily_race && KIllSwitch.dailyUpdate == false)
	        {
		        return 1;
	        }
			// Example with the defaults: distance 2900 gives stepNum 2 and stepDistance 100.
			// DiffMod(100) is 0, so difficulty = Clamp01(2·0.1 + 0.3) = 0.5 and the result is 1.5
			// − 0.5 = 1.0. The clamp keeps difficulty within 0..1 however many cycles pass.
			int stepNum = distance/TotalDistance;
			int stepDistance = distance%TotalDistance;
			_CurrentDifficulty = Mathf.Clamp01(stepNum * DifficultyStep + InitDifficulty + DiffMod(stepDistance));
			return DifficultyBase - _CurrentDifficulty;
        }

        /// <summary>
        /// Offset within one cycle. Below InitDistance+RandomDistance it is 0. In the peak segment
        /// it rises linearly from 0 toward Amplitude: with the defaults, stepDistance 1200 gives t
        /// = (1200−1100)/200 = 0.5 and a result of 0.1.
        /// </summary>
        private float DiffMod(int stepDistance)
        {
            float result = 0;
            if (stepDistance < InitDistance + RandomDistance)
            {
                result = 0;
            }
            else if (stepDistance < InitDistance + RandomDistance + PeakDistance)
            {
                result = Mathf.Lerp(0, Amplitude, (float)(stepDistance - InitDistance - RandomDistance) / PeakDistance);
            }
            else
            {
                // The relapse segment runs from Amplitude at t = 1 down to RelapseStep at the
                // cycle end. t starts at 1 only when TotalDistance equals the four segments' sum,
                // as CreateDifficultyData sets it. Mathf.Lerp clamps t. Defaults: stepDistance
                // 1350 gives t = 50/200 = 0.25 and Lerp(0.1, 0.2, 0.25) = 0.125.
                result = Mathf.Lerp(RelapseStep, Amplitude, (float)(TotalDistance - stepDistance) / RelapseDistance);
            }
            return result;
        }
        
    }

    /// <summary>
    /// Typed view of one starter-pack row, built by GeneratePacksList. The trailing comments name
    /// each field's source column. HideDate and SetHideDate keep the display window in PlayerPrefs
    /// so it survives restarts.
    /// </summary>
    [System.Serializable]
    public class StarterPack
    {
        public int ID;
        public int MinimalSessions; //min_session
        public int MinimalRaces; //min_games
        public float Balance; //min_game_balance
        /// <summary>
        /// Built from pack_duration as whole hours.
        /// </summary>
        public TimeSpan DisplayDuration; //pack_duration
        /// <summary>
        /// Used as an index into CarsData.instance.cars by GetAvailablePack.
        /// </summary>
        public int CarOrder; //car_model_id
        public int ExtraLife; //extra_life_amount
        public float NearMissBonus; //near_miss_bonus_amount
        public float WrongWayBonus; //wrong_way_amount
        public float SpeedingBonus; //speeding_bonus_amount
        public int DoubleCash; //double_cash
        public int NoAds; //no_ads
        public int CashAmount; //cash_amount
        public int HardAmount; //premium_amount
        public string SKU; //pack_sku
        public string IAPID; //iap_id
        /// <summary>
        /// Comes from the SKU table through IAPPrice, not from this pack's own row.
        /// </summary>
        public float Price;
        public int MinimalStageUnlocked; //starter_pack_stage_id
        /// <summary>
        /// DateTime.MinValue marks "not read yet" for the lazy getter below.
        /// </summary>
        private static DateTime _HideDate = DateTime.MinValue;
        
        /// <summary>
        /// Reads packHideDate from PlayerPrefs the first time. If the key is absent, the default
        /// string parses back to MinValue, so the read repeats on each access until a date is
        /// stored. The date is written with DateTime.ToString and read with DateTime.Parse, both in
        /// the device culture.
        /// </summary>
        public static DateTime HideDate
        {
            get
            {
                if (_HideDate == DateTime.MinValue)
                {
                    _HideDate = DateTime.Parse(PlayerPrefs.GetString("packHideDate", DateTime.MinValue.ToString()));
                }
                return _HideDate;
            }
        }

        /// <summary>
        /// Called by GetAvailablePack on the pack it returns. First it applies a pending one-hour
        /// extension. Then, only for a pack ID other than the last one shown, it starts a new
        /// window of DisplayDuration and arranges a reminder one hour before that window ends.
        /// </summary>
        public void SetHideDate()
        {
            // Runs the lazy getter so _HideDate holds the stored date before it is compared or
            // overwritten.
            _HideDate = HideDate;
            
            // A previous call set this flag because its reminder fell at night. Instead of that
            // reminder, the hide date moves to one hour from now and the flag is cleared.
            if (PlayerPrefs.GetString("shouldIncreaseHideDate").Equals("1"))
            {
                _HideDate = DateTime.Now.AddHours(1);
                PlayerPrefs.SetString("packHideDate", _HideDate.ToString());
                PlayerPrefs.DeleteKey("shouldIncreaseHideDate");
                PlayerPrefs.Save();
            }
            
            // Showing the same pack again keeps its existing window; only a new pack ID restarts
            // the timer.
            if (PlayerPrefs.GetInt("shownPackId", 0) == ID)
            {
                return;
            }
            PlayerPrefs.SetInt("shownPackId", ID);
            _HideDate = DateTime.Now.Add(DisplayDuration);
            PlayerPrefs.SetString("packHideDate", _HideDate.ToString());
            PlayerPrefs.Save();

            // Example: a 24 h window started at 10:30 ends at 10:30 the next day, so the reminder
            // falls at 9:30, inside 9–21, and a notification is created. Started at 22:30, the
            // reminder lands at 21:30, so the flag is set instead.
            DateTime remindDate = _HideDate.Subtract(TimeSpan.FromHours(1));
            
            // Hours before 9 and from 21 onward count as night; a reminder then becomes the
            // deferred one-hour extension handled at the top of this method.
            if (remindDate.Hour < 9 || remindDate.Hour >= 21)
            {
                PlayerPrefs.SetString("shouldIncreaseHideDate", "1"); 
                PlayerPrefs.Save();
            }
            else
            {
                Notifications.instance.CreateNotification(remindDate, Translations.Get("notification_pack"), 1); 
            }
        }
    }

    /// <summary>
    /// Spawn state for one traffic row, built by CreateSpawnCarsTable. The table replaces these
    /// defaults. Only counter changes during play.
    /// </summary>
    [System.Serializable]
    public class SpawningCar
    {
        /// <summary>
        /// When this car is picked, counter is set to this value. While counter is above zero, the
        /// car uses spawnChanceMod instead of defaultSpawnChance.
        /// </summary>
        public int spawnModNum = 0;
        public float spawnChanceMod = 0;
        /// <summary>
        /// Each GetCarIDToSpawn call lowers it by one, stopping at 0.
        /// </summary>
        public int counter = 0;
        public float defaultSpawnChance = 0; 
        /// <summary>
        /// Above this speed GetSpawnDistanceMod returns spawnDistanceMod2; at or below it,
        /// spawnDistanceMod1.
        /// </summary>
        public int distanceDiffSpeed = 100;
        public float spawnDistanceMod1 = 0.6f; 
        public float spawnDistanceMod2 = 0.75f;
        /// <summary>
        /// Speed thresholds that choose spawnTime1, 2 or 3 in GetSpawnPeriod. That method reads
        /// only the first list entry's values.
        /// </summary>
        public int periodDiffSpeed = 100;
        public int periodDiffSpeed2 = 130;
        public float spawnTime1 = 0.5f;
        public float spawnTime2 = 0.3f;
        public float spawnTime3 = 0.25f;
        public bool isTruck = false;
        /// <summary>
        /// When a truck is picked, every truck's counter becomes the picked truck's
        /// truckSpawnBlock.
        /// </summary>
        public int truckSpawnBlock = 0;
    }
    #endregion

    #region Variables
        /// <summary>
        /// Each table has a file name used for the Resources asset and the local cache, a sheet GID
        /// that string.Format puts into the download URL's {0}, and a List&lt;TSVData&gt; that
        /// every load replaces as a whole.
        /// </summary>
        private readonly string _AdsFileName = "ads_management.tsv";
        private readonly string _AdsGID = "731670058";
        [SerializeField] private List<TSVData> _AdsData; //--- ADS MANAGEMENT DATA

        //--- AI FEVER DATA
        [SerializeField] private List<TSVData> _AIFeverData = new List<TSVData>();
        private readonly string _AIFeverFileName = "ai_fever.tsv";
        private readonly string __AIFeverGID = "397413350";

        /// <summary>
        /// Set to true once the ads table has loaded from either source. The ad getters read row 0,
        /// so they need the table loaded first.
        /// </summary>
        private bool _IsAdManagementReady = false;                                  //Flaga modułu zarządzającego reklamami gotowego do pracy

        readonly string _BuyOrderFileName = "buy_order.tsv";
        private string _BuyOrderGID = "1640710258";
        [SerializeField] private List<TSVData> _BuyOrderData; //--- BUY ORDER DATA

        private string _CameraAnimationFileName = "camera_and_animations.tsv";
        private string _CameraAnimationGID = "2078901911";
        [SerializeField] private List<TSVData> _CameraAnimationData; //--- CAMERA ANIMATION DATA

        [SerializeField] private List<TSVData> _CarsData = new List<TSVData>(); //--- CARS DATA DATA
        private readonly string _CarsFileName = "motorcycles.tsv";
        private readonly string _CarsGID = "906135606";

        readonly string _CashFileName = "cash_mode.tsv";
        private string _CashGID = "1371734646";
        [SerializeField]
        private List<TSVData> _CashData; //--- CASH MODE DATA

        /// <summary>
        /// The last ID passed to IFeverEntry. The parameterless upgrade-level getters read it, so
        /// its value depends on whichever AI lookup ran last.
        /// </summary>
        public int carID;
        /// <summary>
        /// Shared parse buffer. Each loader fills it and LoadFile consumes it straight away, so its
        /// contents belong to whichever table loaded last.
        /// </summary>
        public string[] Lines;                                                      //Wszystkie linie odczytane z pliku

        /// <summary>
        /// Works as a one-slot gate. LoadURL waits while the list holds a URL, so only one download
        /// runs at a time and _WWW always belongs to a single request.
        /// </summary>
        [SerializeField] private List<string> _URLs = new List<string>();           //Lista wszystkich linków do zasobów

        /// <summary>
        /// Set by the first Awake; any later copy destroys itself.
        /// </summary>
        public static InGameTSVManager instance;
        /// <summary>
        /// Set to true after the rubber banding table finishes its download-path load.
        /// </summary>
        public bool _ReInitialized = true;

        private readonly string _CurvedWorldFileName = "curved_world.tsv";
        private readonly string _CurvedWorldGID = "472070595";
        [SerializeField] private List<TSVData> _CurvedWorldData; //--- CURVED WORLD DATA

        private readonly string _DailyRewardsFileName = "daily_rewards.tsv";
        private readonly string _DailyGID = "206131688";
        [SerializeField] private List<TSVData> _DailyRewards; //--- DAILY REWARDS DATA

        [SerializeField] private List<TSVData> _DifficultyData = new List<TSVData>(); //--- DIFFICULTY DATA
        /// <summary>
        /// The curve in use for the current race. CreateDifficultyData replaces it.
        /// </summary>
        [SerializeField] private Difficulty DifficultyModder = new Difficulty();
        private readonly string _DifficultyFileName = "difficulty.tsv";
        private readonly string _DifficultyGID = "978802730";

        private readonly string _FirstMultiplayerFileName = "first_multiplayer.tsv";
        private readonly string _FirstMultiplayerGID = "1421614626";
        /// <summary>
        /// Passed to LoadFile only when the first multiplayer table is downloaded; LoadFile then
        /// reads columns 1 to 7 as entries.
        /// </summary>
        private readonly int _LimitColumn = 8;
        
        [SerializeField] private List<TSVData> _FirstMultiplayerData = new List<TSVData>(); //--- FIRST MULTIPLAYER DATA
        
        [SerializeField] private List<TSVData> _FixedTrafficData = new List<TSVData>(); //--- FIXED TRAFFIC DATA
        private readonly string _FixedTrafficFileName = "fixed_traffic.tsv";
        private readonly string __FixedTrafficGID = "518760079";

        private readonly string _LevelUpEventsCashFileName = "level_up_events_cash.tsv";
        private readonly string _LevelUpEventsCashGID = "1035677221";
        [SerializeField] private List<TSVData> _LevelUpEventsCashData; //--- LEVEL UP EVENTS CASH DATA
        
        private readonly string _LevelUpEventsDailyFileName = "level_up_events_daily.tsv";
        private readonly string _LevelUpEventsDailyGID = "2141214879";
        [SerializeField] private List<TSVData> _LevelUpEventsDailyData; //--- LEVEL UP EVENTS DAILY DATA
        
        private readonly string _LevelUpEventsMotoFileName = "level_up_events_moto.tsv";
        private readonly string _LevelUpEventsMotoGID = "786541891";
        [SerializeField] private List<TSVData> _LevelUpEventsMotoData; //--- LEVEL UP EVENTS MOTO DATA

        private readonly string _LevelUpEventsMultiFileName = "level_up_events_multi.tsv";
        private readonly string __LevelUpEventsMultiGID = "1511454046";
        [SerializeField] private List<TSVData> _LevelUpEventsMultiData = new List<TSVData>(); //--- LEVEL UP EVENTS MULTI DATA

        private readonly string _LevelUpEventsStoryFileName = "level_up_events_story.tsv";
        private readonly string _LevelUpEventsStoryGID = "369713758";
        [SerializeField] private List<TSVData> _LevelUpEventsStoryData; //--- LEVEL UP EVENTS STORY DATA

        private readonly string _LevelUpEventsVipFileName = "level_up_events_vip.tsv";
        private readonly string __LevelUpEventsVipGID = "357908854";
        [SerializeField] private List<TSVData> _LevelUpEventsVipData = new List<TSVData>(); //--- LEVEL UP EVENTS VIP DATA

        private readonly string _LevelUpLvlsFileName = "level_up_lvls.tsv";
        private readonly string _LevelUpLvlsGID = "906055339";
        [SerializeField] private List<TSVData> _LevelUpLvlsData; //--- LEVEL UP LVLS DATA

        private readonly string _LevelUpRewardNormalFileName = "level_up_reward_normal.tsv";
        private readonly string _LevelUpRewardNormalGID = "1720106275";
        [SerializeField] private List<TSVData> _LevelUpRewardNormalData; //--- LEVEL UP REWARD NORMAL DATA

        private readonly string _LevelUpRewardPremiumFileName = "level_up_reward_premium.tsv";
        private readonly string _LevelUpRewardPremiumGID = "956435782";
        [SerializeField] private List<TSVData> _LevelUpRewardPremiumData; //--- LEVEL UP REWARD PREMIUM DATA

        private readonly string _LevelUpStagesFileName = "level_up_stages.tsv";
        private readonly string _LevelUpStagesGID = "832440979";
        [SerializeField] private List<TSVData> _LevelUpStagesData; //--- LEVEL UP STAGES DATA

        private readonly string _LootboxSystemFileName = "lootbox_system.tsv";
        private readonly string _LootboxSystemGID = "913644010";
        [SerializeField]
        private List<TSVData> _LootboxSystemData = new List<TSVData>(); //--- LOOTBOX SYSTEM DATA()
        
        private readonly string _MapsFileName = "maps.tsv";
        private readonly string _MapsGID = "1615664675";
        [SerializeField]
        private List<TSVData> _MapsData; //--- MAPS DATA

        private readonly string _Multiplaier115FileName = "multiplayer_1_15.tsv";
        private readonly string _Multiplaier115GID = "1619420913";
        [SerializeField] private List<TSVData> _Multiplaier115Data = new List<TSVData>(); //--- MULTIPLAYER 1.15 DATA

        private readonly string _Multiplaier115RewardsFileName = "multiplayer_1_15_rewards.tsv";
        private readonly string _Multiplaier115RewardsGID = "1920770515";
        [SerializeField] private List<TSVData> _Multiplaier115RewardsData = new List<TSVData>(); //--- MULTIPLAYER 1.15 REWARDS DATA

        private readonly string _MultiplayerAvatarFileName = "multiplayer_avatar.tsv";
        private readonly string _MultiplayerAvatarGID = "1343545466";
        [SerializeField] private List<TSVData> _MultiplayerAvatarData = new List<TSVData>(); //--- MULTIPLAYER AVATAR DATA

        private readonly string _MultiplayerBotFileName = "multiplayer_bot.tsv";
        private readonly string _MultiplayerBotGID = "1229895795";

        [SerializeField] private List<TSVData> _MultiplayerBotData = new List<TSVData>(); //--- MULTIPLAYER_BOT DATA

        private readonly string _MultiplayerNameFileName = "multiplayer_name.tsv";
        private readonly string _MultiplayerNameGID = "555964080";

        [SerializeField] private List<TSVData> _MultiplayerNameData = new List<TSVData>(); //--- MULTIPLAYER_NAME DATA

        private readonly string _MultiplayerPinMovementFileName = "multiplayer_pin_movement.tsv";
        private readonly string _MultiplayerPinMovementGID = "450080358";

        [SerializeField]
        private List<TSVData> _MultiplayerPinMovementData = new List<TSVData>(); //--- MULTIPLAYE_PIN_MOVEMENT DATA
        
        private readonly string _OneWheelFileName = "one_wheel_mechanic.tsv";
        private readonly string _OneWheelGID = "1853697278";
        [SerializeField] private List<TSVData> _OneWheelData; //--- ONE WHEEL DATA


        readonly string _PopupFileName = "starterGiftPopup.tsv";
        private readonly string _PopupGID = "1069194982";
        [SerializeField] private List<TSVData> _PopupData; //--- POPUP DATA
        
        readonly string _PrizeLootboxSystemFileName = "prize_lootbox_system.tsv";
        private readonly string _PrizeLootboxSystemGID = "1875757129";
        [SerializeField] private List<TSVData> _PrizeLootboxSystemData = new List<TSVData>(); //--- PRIZE LOOTBOX SYSTEM DATA()
        
        private readonly string _RubberBandingFileName = "rubber_banding.tsv";
        private readonly string _RubberBandingGID = "880669143";
        [SerializeField] private List<TSVData> _RubberBandingData; //--- RUBBER BANDING DATA

        private readonly string _ScoreFileName = "score.tsv";
        private readonly string _ScoreGID = "297106973";
        [SerializeField] private List<TSVData> _ScoreData; //--- SCORE DATA

        private readonly string _ShopFileName = "shop.tsv";
        private readonly string _ShopGID = "0";
        [SerializeField]
        private List<TSVData> _ShopData; //--- SHOP DATA

        private readonly string _ShopBundleFileName = "shop_bundle.tsv";
        private readonly string _ShopBundleGID = "636643312";
        [SerializeField] private List<TSVData> _ShopBundleData; //--- SHO BUNDLE DATA

        private readonly string _SkuFileName = "sku.tsv";
        private readonly string _SKUGID = "1461315715";
        /// <summary>
        /// Public, unlike the other tables' lists.
        /// </summary>
        [SerializeField] public List<TSVData> _SKUData; //--- SKU DATA

        private readonly string _StageDifficultyFileName = "stage_difficulty.tsv";
        private readonly string _StageDifficultyGID = "835176322";
        [SerializeField] private List<TSVData> _StageDifficultyData; //--- STAGE DIFFICULTY DATA

        private readonly string _StageMissionsFileName = "stage_missions.tsv";
        private readonly string _StageMissionsGID = "915847843";
        [SerializeField] private List<TSVData> _StageMissionsData; //--- STAGE MISSIONS DATA

        private readonly string _StageObjectivesFileName = "stageObjectives.tsv";
        private readonly string _StageObjectivesGID = "357311738";
        [SerializeField] private List<TSVData> _StageObjectivesData; //--- STAGE OBJECTIVES DATA

        private readonly string _StageObjectivesBonusFileName = "stageObjectivesBonus.tsv";
        private readonly string _StageObjectivesBonusGID = "700009646";
        [SerializeField] private List<TSVData> _StageObjectivesBonusData; //--- STAGE OBJECTIVES BONUS DATA

        private readonly string _StageStarsFileName = "stage_stars.tsv";
        private readonly string _StageStarsGID = "863341420";
        [SerializeField] private List<TSVData> _StageStarsData; //--- STAGE STARS DATA

        [SerializeField] private List<TSVData> _StarterPacksData = new List<TSVData>(); //--- STARTER PACKS
        /// <summary>
        /// Typed packs, rebuilt by GeneratePacksList after every starter pack load.
        /// </summary>
        [SerializeField] private List<StarterPack> _StarterPacksList = new List<StarterPack>();
        readonly string _StarterPackFileName = "starter_packs.tsv";
        private string _StarterPackGID = "1465329759";

        private readonly string _SteeringFileName = "steering.tsv";
        private readonly string _SteeringGID = "1291081728";
        [SerializeField] private List<TSVData> _SteeringData; //--- STEERING DATA
        /// <summary>
        /// True once steering data is parsed. A download resets it to false at its start.
        /// </summary>
        private bool _IsSteeringReady;

        readonly string _TrafficFileName = "traffic.tsv";
        private string _TrafficGID = "1983145595";
        [SerializeField]
        private List<TSVData> _TrafficData = new List<TSVData>(); //--- TRAFFIC DATA()
        /// <summary>
        /// Built by CreateSpawnCarsTable for the current play mode. The spawn getters index it
        /// directly, so it must be built before they run.
        /// </summary>
        List<SpawningCar> SpawnCarsList = new List<SpawningCar>();

        readonly string _TutorialFileName = "tutorial.tsv";
        private string _TutorialGID = "2053328584";
        [SerializeField]
        private List<TSVData> _TutorialData; //--- TUTORIAL DATA

        private readonly string _VipModeFileName = "vip_mode.tsv";
        private readonly string _VipModeGID = "1556543038";
        [SerializeField] private List<TSVData> _VipModeData = new List<TSVData>(); //--- VIP MODE DATA

        private readonly string _VipSystemFileName = "vip_system.tsv";
        private readonly string _VipSystemGID = "614440269";
        [SerializeField] private List<TSVData> _VipSystemData; //--- VIP SYSTEM DATA

        /// <summary>
        /// The request last started by LoadURL. Each Load coroutine reads its error and text right
        /// after LoadURL finishes.
        /// </summary>
        private WWW _WWW = null;                                                    //Urchomiony ładowacz żasobów
        /// <summary>
        /// The TextAsset most recently loaded by LoadFromResources.
        /// </summary>
        [SerializeField] private TextAsset _TextAsset;
        public System.Action OnLoadFileFinished;
    #endregion

    #region Methods
    #region Ads Management
    /// <summary>
    /// Every Generate method follows this pattern. An empty url loads synchronously from Resources,
    /// which also rewrites the local cache. Any other url starts a coroutine by name to download
    /// this table's sheet, so the string must match the IEnumerator's name exactly.
    /// </summary>
    public void GenerateAdsData(string url)
    {
        if (url == string.Empty)
        {
            LoadFromResources(_AdsFileName, out _AdsData, () => { _IsAdManagementReady = true; });

        }
        else
        {
            StartCoroutine("LoadAdsData", url);
        }
    }

    /// <summary>
    /// Download path: wait for the shared request slot, then parse the download. On a network error
    /// it parses the copy an earlier load cached in persistentDataPath instead. The ready flag is
    /// set after parsing, whichever source was used.
    /// </summary>
    IEnumerator LoadAdsData(string url)
    {
        // The url has a {0} placeholder that string.Format fills with this table's GID.
        yield return StartCoroutine(LoadURL(string.Format(url, _AdsGID)));

        if (string.IsNullOrEmpty(_WWW.error))
        {
            LoadFromWWW(_AdsFileName, out _AdsData);
        }
        else
        {
            LoadFromFile(_AdsFileName, out _AdsData);
        }

        _IsAdManagementReady = true;
    }

    /// <summary>
    /// The ad settings live in the first row only. Reading before the table has loaded fails on the
    /// unset or empty list.
    /// </summary>
    public int EntrySessionCounter
    {
        get { return _AdsData[0].GetInt("entry_session_counter"); }
    }

    public int IngameSessionCounter
    {
        get { return _AdsData[0].GetInt("ingame_session_counter"); }
    }
    
    public int IngameRotationStart
    {
        get { return _AdsData[0].GetInt("ingame_rotation_start"); }
    }

    public int IngameRotationCounter
    {
        get { return _AdsData[0].GetInt("ingame_rotation_counter"); }
    }

    public int IngameMoveForward
    {
        get { return _AdsData[0].GetInt("ingame_move_forward"); }
    }

    public bool IsAdManagementReady
    {
        get { return _IsAdManagementReady; }
    }
    #endregion
	#region AI Fever
	public void GenerateAIFeverData(string url)
	{
        if (url == string.Empty)
        {
            // No completion callback is given, and the AI table has no ready flag.
            LoadFromResources(_AIFeverFileName, out _AIFeverData, 
                null);
        }
        else
        {
            // The string must match the coroutine name LoadAIFeverDat exactly.
            StartCoroutine("LoadAIFeverDat", url);
        }
	}

	private IEnumerator LoadAIFeverDat(string url)
	{
		yield return StartCoroutine(LoadURL(string.Format(url, __AIFeverGID)));

		if (string.IsNullOrEmpty(_WWW.error))
		{
            LoadFromWWW(_AIFeverFileName, out _AIFeverData);
		}
		else
		{
            LoadFromFile(_AIFeverFileName, out _AIFeverData);
		}
	}

	/// <summary>
	/// Looks up an AI row by ID and also stores that ID in carID, which the parameterless upgrade
	/// getters reuse. First throws if no row has this ID.
	/// </summary>
	private TSVData IFeverEntry(int carID)
	{
		this.carID = carID;
		return _AIFeverData.First(sd => sd.ID == carID);
	}

	public int GetModelAIID(int id)
	{
		return IFeverEntry(id).GetInt("model_ai");
	}

	/// <summary>
	/// name_id holds "min;max". UnityEngine.Random.Range(int, int) excludes max, so "10;20" yields
	/// 10 to 19. The cell needs at least two parts, or reading getParam[1] throws.
	/// </summary>
	public int GetRandomNameID(int id)
	{
        string nameString = IFeverEntry(id).GetString("name_id");
        int[] getParam = nameString.Split(';').Select(int.Parse).ToArray();
        return UnityEngine.Random.Range(getParam[0], getParam[1]);
	}

	/// <summary>
	/// Same "min;max" rule as GetRandomNameID, applied to avatar_id.
	/// </summary>
	public int GetRandomAvatarID(int id)
	{
        string avatarString = IFeverEntry(id).GetString("avatar_id");
        int[] getParam = avatarString.Split(';').Select(int.Parse).ToArray();
        return UnityEngine.Random.Range(getParam[0], getParam[1]);
	}

	public int GetFlagId(int id)
	{
		return IFeverEntry(id).GetInt("flag_id");
	}

	public int GetCarIDMultiplayer(int id)
	{
		return IFeverEntry(id).GetInt("car_id");
	}

	/// <summary>
	/// upgrades_lvl is a ';' list read by position. The wrappers below map 0 speed, 1 brake, 2
	/// acceleration, 3 nitro, 4 steering. Out-of-range positions clamp to the ends.
	/// </summary>
	public int GetUpgradeLevel(int ID, int level)
	{
		return IFeverEntry(ID).GetIntFromSplit("upgrades_lvl", level);
	}

	public int GetUpgradeLevelSpeed(int ID)
	{
		return GetUpgradeLevel(ID, 0);
	}

	/// <summary>
	/// Uses the carID left by the latest IFeverEntry call, from whichever getter made it.
	/// </summary>
	public int GetUpgradeLevelSpeed()
	{
		return GetUpgradeLevel(carID, 0);
	}

	public int GetUpgradeLevelBrake(int ID)
	{
		return GetUpgradeLevel(ID, 1);
	}

	public int GetUpgradeLevelBrake()
	{
		return GetUpgradeLevel(carID, 1);
	}

	public int GetUpgradeLevelAcc(int ID)
	{
		return GetUpgradeLevel(ID, 2);
	}

	public int GetUpgradeLevelAcc()
	{
		return GetUpgradeLevel(carID, 2);
	}

	public int GetUpgradeLevelNitro(int ID)
	{
		return GetUpgradeLevel(ID, 3);
	}

	public int GetUpgradeLevelNitro()
	{
		return GetUpgradeLevel(carID, 3);
	}

	public int GetUpgradeLevelSteering(int ID)
	{
		return GetUpgradeLevel(ID, 4);
	}

	public int GetUpgradeLevelSteering()
	{
		return GetUpgradeLevel(carID, 4);
	}
	
	public int GetTurnDelay(int id)
	{
		return IFeverEntry(id).GetInt("turn_delay");
	}

	/// <summary>
	/// crash_meter_start is a ';' list of ints. A missing column gives [0]; an empty or non-numeric
	/// part makes int.Parse throw.
	/// </summary>
	public int[] GetCrashMeterStart(int id)
	{
	    string crashStart = IFeverEntry(id).GetString("crash_meter_start");
		return crashStart.Split(';').Select(int.Parse).ToArray();
	}

	public int[] GetCrashMeterStop(int id)
	{
		string crashStop = IFeverEntry(id).GetString("crash_meter_stop");
		return crashStop.Split(';').Select(int.Parse).ToArray();
	}

	/// <summary>
	/// Keeps the AI rows whose overall lies in [min, max], shuffles them by sorting on fresh GUIDs,
	/// and takes the first. Returns a list position, not a row ID. With no match, FirstOrDefault
	/// gives null and IndexOf returns -1.
	/// </summary>
	public int GetCarIDOverall(int min, int max)
	{
		// GetOverall runs twice per row, and each run makes five upgrade lookups that each
		// overwrite carID.
		TSVData aiEntry = _AIFeverData
			.Where(x => GetOverall(x) >= min && GetOverall(x) <= max)
			.OrderBy(emp => Guid.NewGuid())
			.FirstOrDefault();
		return _AIFeverData.IndexOf(aiEntry);
	}


	/// <summary>
	/// car_id picks the model's base stats; the upgrade levels come from this AI row's own ID.
	/// Afterwards carID holds data.ID.
	/// </summary>
	public float GetOverall(TSVData data)
	{
		int id = data.GetInt("car_id");
		return GarageController.GetOverall(id, GetUpgradeLevelSpeed(data.ID), GetUpgradeLevelAcc(data.ID), GetUpgradeLevelBrake(data.ID), GetUpgradeLevelSteering(data.ID), GetUpgradeLevelNitro(data.ID));
	}

	/// <summary>
	/// Picks count different rows in the overall range. Each chosen row is removed from the working
	/// list, so it cannot be picked twice. Returns list positions. The range must hold at least
	/// count rows, or indexing the emptied list throws.
	/// </summary>
	public int[] GetCarsIDOverall(int minOverall, int maxOverall, int count = 1)
	{
        List<int> ids = new List<int>();
        List<TSVData> data = _AIFeverData.Where(x => GetOverall(x) >= minOverall && GetOverall(x) <= maxOverall).ToList();
        for (int i = 0; i < count; i++)
        {
            TSVData aiEntry = data[UnityEngine.Random.Range(0, data.Count - 1)];
            
            ids.Add(_AIFeverData.IndexOf(aiEntry));
            data.Remove(aiEntry);
        }
        return ids.ToArray();
	}
	
	/// <summary>
	/// A missing crash_meter column also reads as "0", so rows without it count as available.
	/// </summary>
	public bool CrashAIAvailable(int id)
	{
		return IFeverEntry(id).GetString("crash_meter") == "0";
	}

	#endregion
	#region Buy Order

	public void GenerateBuyOrderData(string url)
    {
        if (url == string.Empty)
        {
            LoadFromResources(_BuyOrderFileName, out _BuyOrderData, () => { _IsAdManagementReady = true; });

        }
        else
        {
            StartCoroutine("LoadBuyOrderData", url);
        }
    }

    /// <summary>
    /// True only when row 0's ordered_purchases is 1; a missing column reads 0 and gives false.
    /// </summary>
    public bool FollowsOrder
    {
        get { return _BuyOrderData[0].GetInt("ordered_purchases") == 1; }
    }

    IEnumerator LoadBuyOrderData(string url)
    {
        yield return StartCoroutine(LoadURL(string.Format(url, _BuyOrderGID)));

        if (string.IsNullOrEmpty(_WWW.error))
        {
            LoadFromWWW(_BuyOrderFileName, out _BuyOrderData);
        }
        else
        {
            LoadFromFile(_BuyOrderFileName, out _BuyOrderData);
        }
    }

    #endregion
    #region Camera Animation
    /// <summary>
    /// Camera and collider values are kept per car ID; all getters below go through
    /// CameraAnimationDataEntry.
    /// </summary>
    public void GenerateCameraAnimationData(string url)
	{
		if (url == string.Empty)
		{
			LoadFromResources(_CameraAnimationFileName, out _CameraAnimationData);
		}
		else
		{
			StartCoroutine("LoadCameraAnimationData", url);
		}
	}

	public float ColliderHeight(int carID)
	{
		return CameraAnimationDataEntry(carID).GetFloat("colider_height");
	}

	public float ColliderWidth(int carID)
	{
		return CameraAnimationDataEntry(carID).GetFloat("colider_width");
	}

	
	public float RotationMod(int carID)
	{
		return CameraAnimationDataEntry(carID).GetFloat("x_body_rotation");
	}

	public float BodyMaxRotation(int carID)
	{
		return CameraAnimationDataEntry(carID).GetFloat("body_max_angle");
	}

	public float BodyRotationTime(int carID)
	{
		return CameraAnimationDataEntry(carID).GetFloat("xt_body_time_rotation");
	}

	public float CameraMaxAngle(int carID)
	{
		return CameraAnimationDataEntry(carID).GetFloat("cam_max_angle");
	}

	public float CameraTurnMove(int carID)
	{
		return CameraAnimationDataEntry(carID).GetFloat("camera_turn_move");
	}

	public float CameraAccelerationMove(int carID)
	{
		return CameraAnimationDataEntry(carID).GetFloat("camera_acceleration_move");
	}

	public float CameraBrakingMove(int carID)
	{
		return CameraAnimationDataEntry(carID).GetFloat("camera_breaking_move");
	}

	public float CameraShakeMagnitude(int carID)
	{
		return CameraAnimationDataEntry(carID).GetFloat("camera_shake_magnitude");
	}

	/// <summary>
	/// First throws an InvalidOperationException when no row has this carID.
	/// </summary>
	private TSVData CameraAnimationDataEntry(int carID)
	{
		return _CameraAnimationData.First(cad => cad.ID == carID);
	}

	IEnumerator LoadCameraAnimationData(string url)
	{
		yield return StartCoroutine(LoadURL(string.Format(url, _CameraAnimationGID)));

		if (string.IsNullOrEmpty(_WWW.error))
		{
			LoadFromWWW(_CameraAnimationFileName, out _CameraAnimationData);
		}
		else
		{
			LoadFromFile(_CameraAnimationFileName, out _CameraAnimationData);
		}
	}
	#endregion
	#region Cars Data -- Legacy
	/// <summary>
	/// GenerateCarArray runs after parsing on every path, so the car array is rebuilt from the new
	/// rows. CarsData.instance must exist before this runs.
	/// </summary>
	public void GenerateCarsData(string url)
	{
		if (url == string.Empty)
		{
			LoadFromResources(_CarsFileName, out _CarsData, CarsData.instance.GenerateCarArray);
		}
		else
		{
			StartCoroutine("LoadCarsData", url);
		}
	}

	public int GetCarOrder(int ID)
	{
		return CarsDataEntry(ID).GetInt("car_order");
	}

	public int GetCarModel(int ID)
	{
		return CarsDataEntry(ID).GetInt("car_model");
	}

	public int GetCarPrice(int ID)
	{
		return CarsDataEntry(ID).GetInt("car_price");
	}

	public int GetCarPremiumPrice(int ID)
	{
		return CarsDataEntry(ID).GetInt("premium_car_price");
	}
	
	public int GetCarLifes(int ID)
	{
		return CarsDataEntry(ID).GetInt("life_amount");
	}
	
	public float GetCarNearMissCash(int ID)
	{
		return CarsDataEntry(ID).GetFloat("near_miss_cash");
	}
	
	public float GetCarNearMissScore(int ID)
	{
		return CarsDataEntry(ID).GetFloat("near_miss_score");
	}
	
	public float GetCarWrongWayCash(int ID)
	{
		return CarsDataEntry(ID).GetFloat("wrong_way_cash");
	}
	
	public float GetCarWrongWayScore(int ID)
	{
		return CarsDataEntry(ID).GetFloat("wrong_way_score");
	}
	
	public float GetCarCrashTime(int ID)
	{
		return CarsDataEntry(ID).GetFloat("crash_time");
	}
	
	public float GetCarSpeedingCash(int ID)
	{
		return CarsDataEntry(ID).GetFloat("speeding_cash");
	}
	
	public int GetMinOverall(int ID)
	{
		return CarsDataEntry(ID).GetInt("min_overall");
	}

	/// <summary>
	/// Takes the first row with this car_model. GetIDModel below instead requires exactly one such
	/// row.
	/// </summary>
	public int GetMinOverallModel(int model)
	{
		return _CarsData.First(x => x.GetInt("car_model") == model).GetInt("min_overall");
	}

	/// <summary>
	/// Returns the list position of the only row with this model. Single throws if no row or
	/// several rows have it.
	/// </summary>
	public int GetIDModel(int model)
	{
		return _CarsData.IndexOf(_CarsData.Single(x => x.GetInt("car_model") == model));
	}

	public float GetCarSpeedingScore(int ID)
	{
		return CarsDataEntry(ID).GetFloat("speeding_score");
	}
	
	public float GetCarSpeedMod(int ID, int level)
	{
		return CarsDataEntry(ID).GetFloatFromSplit("speed_mod", level);
	}
	
	public float GetCarSpeedModMax(int ID)
	{
		// Index 100 clamps to the last element, giving the top value whatever the list length; the
		// other "Max" getters use the same trick.
		return CarsDataEntry(ID).GetFloatFromSplit("speed_mod", 100);
	}
    
	/// <summary>
	/// Price lists hold one leading element before the level-0 price, hence level + 1.
	/// "0;100;250;500" gives 100 for level 0 and 500 for level 2, and the matching count getter
	/// reports 3 upgrades.
	/// </summary>
	public int GetSpeedUpgradePrice(int ID, int level)
	{
        return CarsDataEntry(ID).GetIntFromSplit("speed_price", level + 1);
	}
    
	public int GetAccelerationUpgradePrice(int ID, int level)
	{
        return CarsDataEntry(ID).GetIntFromSplit("acc_price", level + 1);
	}

	public int GetBrakingUpgradePrice(int ID, int level)
	{
        return CarsDataEntry(ID).GetIntFromSplit("braking_price", level + 1);
	}
    
	/// <summary>
	/// One less than the number of speed_price values, because GetSpeedUpgradePrice reads at level
	/// + 1.
	/// </summary>
	public int GetSpeedUpgradesCount(int carID)
	{
        return CarsDataEntry(carID).GetValuesCount("speed_price") - 1;
	}
    
	/// <summary>
	/// The count comes from acc_mod while the prices come from acc_price, so the two lists need the
	/// same length.
	/// </summary>
	public int GetAccelerationUpgradesCount(int carID)
	{
        return CarsDataEntry(carID).GetValuesCount("acc_mod") - 1;
	}
	
	public int GetBrakingUpgradesCount(int carID)
	{
		return CarsDataEntry(carID).GetValuesCount("braking_mod") - 1;
	}
	
	public int GetCarPower(int carID, int level)
	{
		return CarsDataEntry(carID).GetIntFromSplit("power", level);
	}
	public int GetCarMaxPower(int carID)
	{
		return CarsDataEntry(carID).GetIntFromSplit("power", 100);
	}
	
	public float GetCarSteering(int ID, int level)
	{
		return CarsDataEntry(ID).GetFloatFromSplit("steering", level);
	}
	
	public float GetCarSteeringMax(int ID)
	{
		return CarsDataEntry(ID).GetFloatFromSplit("steering", 100);
	}
	
	public int GetSteeringUpgradePrice(int ID, int level)
	{
		return CarsDataEntry(ID).GetIntFromSplit("steering_cost", level + 1);
	}
	
	public int GetSteeringUpgradesCount(int carID)
	{
		return CarsDataEntry(carID).GetValuesCount("steering_cost") - 1;
	}
	
	public int GetNitroUpgradePrice(int ID, int level)
	{
		return CarsDataEntry(ID).GetIntFromSplit("nitro_cost", level + 1);
	}

	public int GetNitroUpgradesCount(int carID)
	{
		return CarsDataEntry(carID).GetValuesCount("nitro_cost") - 1;
	}

	/// <summary>
	/// nitro_avaible must be exactly 1; a missing column reads 0 and gives false.
	/// </summary>
	public bool NitronAvaible(int carID)
	{
		return CarsDataEntry(carID).GetInt("nitro_avaible") == 1 ? true : false;
	}

	public float GetNitroVmax(int ID)
	{
		return CarsDataEntry(ID).GetFloat("nitro_vmax");
	}

	public float GetNitroAcceleratiox(int ID)
	{
		return CarsDataEntry(ID).GetFloat("acc_nitro_multiplier");
	}

	/// <summary>
	/// Same leading-element layout as the price lists: level 0 reads index 1.
	/// </summary>
	public float GetAccelerationUpgrade(int ID, int level)
	{
		return CarsDataEntry(ID).GetFloatFromSplit("acc_mod", level + 1);
	}
    
    /// <summary>
    /// The "…_power" lists are read at level directly, without the +1 offset that the "…_mod" and
    /// price lists use.
    /// </summary>
    public float GetAccelerationUpgradeOverall(int ID, int level)
	{
		return CarsDataEntry(ID).GetFloatFromSplit("acc_power", level);
	}

	public float GetSteeringUpgradeOverall(int ID, int level)
	{
		return CarsDataEntry(ID).GetFloatFromSplit("steering_power", level);
	}

	public float GetBrakingUpgradeOverall(int ID, int level)
	{
		return CarsDataEntry(ID).GetFloatFromSplit("braking_power", level);
	}

	public float GetNitroUpgradeOverall(int ID, int level)
	{
		return CarsDataEntry(ID).GetFloatFromSplit("nitro_power", level);
	}

	public float GetBrakingUpgrade(int ID, int level)
	{
		return CarsDataEntry(ID).GetFloatFromSplit("braking_mod", level + 1);
	}

	public float GetNitroUpgrade(int ID)
	{
		return CarsDataEntry(ID).GetFloat("acc_nitro_multiplier");
	}

	public float GetNitroTime(int ID, int level)
	{
		return CarsDataEntry(ID).GetFloatFromSplit("nitro_max_cap", level + 1);
	}
	
	public float GetNitroReg(int ID)
	{
		return CarsDataEntry(ID).GetFloat("nitro_reg");
	}
	
	public int GetColorPrice(int carID, int colorID)
	{
		return CarsDataEntry(carID).GetIntFromSplit("colours_price", colorID);
	}
	
	/// <summary>
	/// No −1 here, because GetLifePrice reads premium_life at level directly from index 0.
	/// </summary>
	public int GetLivesUpgradesCount(int carID)
	{
		return CarsDataEntry(carID).GetValuesCount("premium_life");
	}
	
	public int GetLifePrice(int carID, int level)
	{
		return CarsDataEntry(carID).GetIntFromSplit("premium_life", level);
	}
	
	public int GetLifeAmount(int carID, int level)
	{
		return CarsDataEntry(carID).GetIntFromSplit("premium_life_amount", level);
	}
	
	public int GetExtraTimeUpgradesCount(int carID)
	{
		return CarsDataEntry(carID).GetValuesCount("premium_time") - 1;
	}
	
	public int GetExtraTimePrice(int carID, int level)
	{
		return CarsDataEntry(carID).GetIntFromSplit("premium_time", level);
	}
	
	public float GetExtraTimeMod(int carID, int level)
	{
		return CarsDataEntry(carID).GetFloatFromSplit("premium_time_amount", level);
	}

	/// <summary>
	/// Same source fallback as the other tables; every branch ends by calling GenerateCarArray.
	/// </summary>
	IEnumerator LoadCarsData(string url)
	{
		yield return StartCoroutine(LoadURL(string.Format(url, _CarsGID)));
		if (string.IsNullOrEmpty(_WWW.error))
		{
            LoadFromWWW(_CarsFileName, out _CarsData, CarsData.instance.GenerateCarArray);
		}
		else
		{
			LoadFromFile(_CarsFileName, out _CarsData, CarsData.instance.GenerateCarArray);
		}
	}

	/// <summary>
	/// Every car getter goes through this lookup; First throws when the ID has no row.
	/// </summary>
	private TSVData CarsDataEntry(int carID)
	{
        return _CarsData.First(c => c.ID == carID);
	}

	/// <summary>
	/// Returns a new array on each call, so callers cannot change the order of the stored list.
	/// </summary>
	public TSVData[] CarsDataTable
	{
		get { return _CarsData.ToArray(); }
	}
	#endregion
	#region Cash Mode

	public void GenerateCashData(string url)
    {
        if (url == string.Empty)
        {
            LoadFromResources(_CashFileName, out _CashData);

        }
        else
        {
            StartCoroutine("LoadCashData", url);
        }
    }
    
    IEnumerator LoadCashData(string url)
    {
        yield return StartCoroutine(LoadURL(string.Format(url, _CashGID)));

        if (string.IsNullOrEmpty(_WWW.error))
        {
            LoadFromWWW(_CashFileName, out _CashData);
        }
        else
        {
            LoadFromFile(_CashFileName, out _CashData);
        }
    }
    
    /// <summary>
    /// Keyed by stage ID; First throws when the stage has no row.
    /// </summary>
    TSVData CashDataEntry(int id)
    {
        return _CashData.First(md => md.ID == id);
    }

    public int CashDistance(int stageID)
    {
        return CashDataEntry(stageID).GetInt("cash_distance");
    }
    
    public int CashNearMiss(int stageID)
    {
        return CashDataEntry(stageID).GetInt("cash_near_miss");
    }
    
    public int CashFast(int stageID)
    {
        return CashDataEntry(stageID).GetInt("cash_fast");
    }
    
    public int CashWrongWay(int stageID)
    {
        return CashDataEntry(stageID).GetInt("cash_wrong_way");
    }

    #endregion
    #region
	/// <summary>
	/// Keeps the first instance across scene loads. A copy that arrives with a later scene destroys
	/// its own GameObject, so instance keeps pointing at the original, whose tables are already
	/// loaded.
	/// </summary>
	private void Awake()
	{
		if (instance == null)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
    }

	/// <summary>
	/// Counts the session, then loads every table synchronously from the bundled files, so getters
	/// work from the first frame, before any download.
	/// </summary>
	void Start()
	{
		Global.IncreaseSessionCount();

        //załaduj dane z domyślnych plików znajdujących się w folderze zasobów
        GenerateData(string.Empty); //załaduj z pliku offline
    }

	public void DownloadData()
	{
        // The {0} slot is filled by each Load coroutine with its own table's GID, and the request
        // asks for TSV output.
        GenerateData("https://docs.google.com/spreadsheets/d/e/SPREADSHEET_ID/pub?gid={0}&single=true&output=tsv");
    }

	/// <summary>
	/// With an empty url each table loads synchronously, in this order. With a URL, each call only
	/// starts a coroutine, and these queue through LoadURL so one request runs at a time.
	/// GeneratePacksList reads prices from the SKU table, which appears earlier in this list.
	/// </summary>
	void GenerateData(string url = "")    //Metoda załadowująca dane z plików
	{
		GeneratePrizeLootboxSystemDataData(url);
		GenerateLootboxSystemDataData(url);
		GenerateTutorialData(url);
		GenerateVipSystemData(url);
        
        GenerateShopBundleData(url);
		GenerateAdsData(url);                   //Dane rządzące reklamami
		GenerateCarsData(url);                  //Dane odnośnie samochodów
		GenerateDailyRewards(url);              //Dane odnośnie nagród za codzienne logowanie
		GenerateSKUData(url);                   //Identyfikatory produktów
		GenerateShopData(url);                  //Dane odnośnie paczek in-app
		GeneratePopupData(url);                 //Dane do określania, które okneo ma zostać wyświetlone
		GenerateMapsData(url);                  //Dane odnośnie map
		GenerateCashData(url);                  //Dane odnośnie trybu kasowego
		GenerateSteeringData(url);              //Dane odnośnie skrętów samochodu
        GenerateBuyOrderData(url);
		GenerateTrafficData(url);               //Dane odnośnie ruchu ulicznego
		GenerateDifficultyData(url); 			//Dane odnośnie trudności
		GenerateScoreData(url); 			    //Dane odnośnie score
		GenerateCameraAnimationData(url);	   	//Dane odnośnie kamerki i animacji
		GenerateOneWheelData(url);	            //Dane odnośnie mechaniki 1Wheel
		GenerateCurvedWorldData(url);           //Dane odnośnie ukształtowania świata
		GenerateStageDifficultyData(url);       //Dane odnośnie trudności 
		GenerateStageMissionsData(url);
		GenerateStageStarsData(url);
        GenerateStarterPacksData(url);
		GenerateRubberBandingData(url);         //Dane odnośnie gumowania
        GenerateFirstMultiplayerData(url);      //Dane odnośnie pierwszych multiplayerów
		GenerateMultiplayerBotData(url);		//Dane odnośnie nazw botów
		GenerateMultiplayerAvatarData(url);
		GenerateMultiplayerNameData(url);		//Dane odnośnie nazw botów
		GenerateMultiplayerPinMovementData(url);
		GenerateStageObjectivesData(url);		//Dane odnośnie objective
		GenerateAIFeverData(url);				//Dane odnośnie AI
		GenerateFixedTrafficData(url);			//Dane odnośnie fixed AI
		GenerateMultiplaier115Data(url);			//Dane odnośnie multiplayer 115
		GenerateMultiplaier115RewardsData(url);			//Dane odnośnie multiplayer 115
		GenerateStageObjectivesBonusData(url);			//Dane odnośnie stage objectives bonus
        GenerateVipModeData(url);
		GenerateLevelUpEventsVipData(url);
		GenerateLevelUpEventsMultiData(url);
		GenerateLevelUpLvlsData(url);
		GenerateLevelUpRewardPremiumData(url);
		GenerateLevelUpRewardNormalData(url);
		GenerateLevelUpEventsMotoData(url);
		GenerateLevelUpEventsStoryData(url);
		GenerateLevelUpEventsCashData(url);
		GenerateLevelUpEventsDailyData(url);
        GenerateLevelUpStagesData(url);
    }

	/// <summary>
	/// A cooperative lock. Coroutines all run on the main thread, so the first waiter to find _URLs
	/// empty adds its URL before any other waiter checks. All the others then see Count &gt; 0 and
	/// keep yielding until the download finishes and the entry is removed.
	/// </summary>
	IEnumerator LoadURL(string url)
	{
		while (_URLs.Count > 0)
		{
			yield return null; //poczekaj na uwolnienie linku
		}
		_URLs.Add(url);                                                         //Dodaj link do listy by uchronić przed wielowątkowym dostępem
		_WWW = new WWW(_URLs.First());                                          //Rozpocznij ładowanie
		yield return _WWW;                                                      //Poczekaj na załadowanie

		// Removing the entry frees the slot but leaves _WWW in place, so the caller can still read
		// its error and text.
		_URLs.RemoveAt(0);
	}

    /// <summary>
    /// Uses the download when it has text, and caches it in persistentDataPath under the table's
    /// file name so a later failed download can fall back to it. Empty text goes to LoadFromFile
    /// instead. Only this path passes the column limit on to LoadFile.
    /// </summary>
    void LoadFromWWW(string fileName, out List<TSVData> data, System.Action OnFinished = null, int limit = 0)
    {
        if (string.IsNullOrEmpty(_WWW.text))
        {
            LoadFromFile(fileName, out data, OnFinished);
            return;
        }
        // Splits on CRLF, CR or LF and drops empty lines, so blank lines do not shift the line
        // positions LoadFile expects.
        Lines = _WWW.text.Split(new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries);
        File.WriteAllText(Application.persistentDataPath + "/" + fileName, _WWW.text);
        LoadFile(out data, OnFinished, limit);
    }

    /// <summary>
    /// Second fallback: the copy cached by an earlier load, or, when none exists, the bundled
    /// Resources file.
    /// </summary>
    void LoadFromFile(string fileName, out List<TSVData> data, System.Action OnFinished = null)
    {
        var filePath = Application.persistentDataPath + "/" + fileName;
        if (File.Exists(filePath))
        {
            Lines = File.ReadAllText(filePath).Split(new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            LoadFile(out data, OnFinished);
        }
        else
        {
            LoadFromResources(fileName, out data, OnFinished);
        }
    }

    /// <summary>
    /// Loads the bundled TextAsset named after the file without its extension, as Resources.Load
    /// expects, and overwrites the cache with it. Start runs this for every table, so after each
    /// launch the cache holds bundled data until a download replaces it.
    /// </summary>
    void LoadFromResources(string fileName, out List<TSVData> data, System.Action OnFinished= null)
    {
	    _TextAsset = Resources.Load(Path.GetFileNameWithoutExtension(fileName)) as TextAsset;
		Lines = _TextAsset.text.Split(new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries);
		File.WriteAllText(Application.persistentDataPath + "/" + fileName, _TextAsset.text);
		LoadFile(out data, OnFinished, 0);
	}
	/// <summary>
	/// Column count of the table parsed last; SerializeField shows it in the inspector.
	/// </summary>
	[SerializeField] int _ValuesCount = 0;
	void LoadFile(out List<TSVData> data, System.Action OnFinished= null, int limit = 0)
	{
		// data aliases the caller's field, so this assignment swaps the field's list straight
		// away. Readers see the new list while rows are still being added, and OnFinished sees it
		// complete.
		data = new List<TSVData>();
		string[] firstLine = Lines[2].Split('\t');
		// A limit of 0 means every header column is used; a limit of 8 keeps columns 1 through 7
		// as entries.
		_ValuesCount = limit == 0 ? firstLine.Length : limit;

		for (int i = 3; i < Lines.Length; i++)
		{
			string[] lineData = Lines[i].Split('\t');
			TSVData tsv = new TSVData();
			// int.TryParse writes the ID straight into the new row; a row with a non-numeric first
			// cell is dropped before any entries are built.
			if (!int.TryParse(lineData[0], out tsv.ID))
			{
				continue;
			}
			tsv.entries = new List<Entry>();
			for (int j = 1; j < _ValuesCount; j++)
			{
				Entry entryData = new Entry();
				// Example: header "id\tprice\t" and row "4\t\t" give entries price = "0" and "Name
				// 2" = "0".
				entryData.name = string.IsNullOrEmpty(firstLine[j]) ? "Name " + j : firstLine[j];
				entryData.value = string.IsNullOrEmpty(lineData[j]) ? "0" : lineData[j];
				tsv.entries.Add(entryData);
			}
            data.Add(tsv);
		}
        // Callbacks such as GenerateCarArray, GeneratePacksList and the ready-flag setters run
        // here, after the table holds every row.
        if(OnFinished != null)
        {
            OnFinished();
        }
	}
	#endregion

    #region Curved World
    public void GenerateCurvedWorldData(string url)
    {
        if (url == string.Empty)
        {
            LoadFromResources(_CurvedWorldFileName, out _CurvedWorldData);
        }
        else
        {
            StartCoroutine("LoadCurvedWorldData", url);
        }
    }

    public float WorldLeftChance(int id)
    {
        return CurvedWorldDataEntry(id).GetFloat("left_chance");
    }

    public float WorldRightChance(int id)
    {
        return CurvedWorldDataEntry(id).GetFloat("right_chance");
    }

    public float WorldStraightChance(int id)
    {
        return CurvedWorldDataEntry(id).GetFloat("straight_chance");
    }

    public float WorldUpChance(int id)
    {
        return CurvedWorldDataEntry(id).GetFloat("up_chance");
    }

    public float WorldDownChance(int id)
    {
        return CurvedWorldDataEntry(id).GetFloat("down_chance");
    }

    public float WorldFlatChance(int id)
    {
        return CurvedWorldDataEntry(id).GetFloat("flat_chance");
    }

    public float WorldHigherFlatChance(int id)
    {
        return CurvedWorldDataEntry(id).GetFloat("higher_flat_chance");
    }

    public float WorldModuleChangeChance(int id)
    {
        return CurvedWorldDataEntry(id).GetFloat("module_change_chance");
    }

    /// <summary>
    /// The range_* columns hold ';' lists that the caller reads by position; positions outside the
    /// list clamp to the first or last value.
    /// </summary>
    public float WorldNextTimeRange(int id, int index)
    {
        return CurvedWorldDataEntry(id).GetFloatFromSplit("range_time_next", index);
    }

    public float WorldUpAngleRange(int id, int index)
    {
        return CurvedWorldDataEntry(id).GetFloatFromSplit("range_m_k", index);
    }

    public float WorldDownAngleRange(int id, int index)
    {
        return CurvedWorldDataEntry(id).GetFloatFromSplit("range_z_n", index);
    }

    public float WorldRightAngleRange(int id, int index)
    {
        return CurvedWorldDataEntry(id).GetFloatFromSplit("range_p_j", index);
    }

    public float WorldLeftAngleRange(int id, int index)
    {
        return CurvedWorldDataEntry(id).GetFloatFromSplit("range_l_t", index);
    }

    public float WorldInitTimeRange(int id, int index)
    {
        return CurvedWorldDataEntry(id).GetFloatFromSplit("range_init_time", index);
    }

    public float BendMod(int id)
    {
        return CurvedWorldDataEntry(id).GetFloat("bend_mod");
    }

    /// <summary>
    /// Every curved-world getter goes through this; First throws when the ID is absent.
    /// </summary>
    TSVData CurvedWorldDataEntry(int ID)
    {
        return _CurvedWorldData.First(cad => cad.ID == ID);
    }

    IEnumerator LoadCurvedWorldData(string url)
    {
        yield return StartCoroutine(LoadURL(string.Format(url, _CurvedWorldGID)));

        if (string.IsNullOrEmpty(_WWW.error))
        {
            LoadFromWWW(_CurvedWorldFileName, out _CurvedWorldData);
        }
        else
        {
            LoadFromFile(_CurvedWorldFileName, out _CurvedWorldData);
        }
    }
    #endregion

    #region Daily Rewards
    public void GenerateDailyRewards(string url)
    {
        if (url == string.Empty)
        {
            // The Resources path sets the daily-reward ready flag through its callback.
            LoadFromResources(_DailyRewardsFileName, out _DailyRewards, () => { _IsDailyRewardReady = true; });

        }
        else
        {
            StartCoroutine("LoadDailyRewardsData", url);
        }
    }

    public int DailyRewardSoft(int day)
    {
        return DailyRewardEntry(day).GetInt("daily_soft");
    }

    public int DailyRewardHard(int day)
    {
        return DailyRewardEntry(day).GetInt("daily_hard");
    }
    
    public int DailyRewardCarID(int day)
    {
        return DailyRewardEntry(day).GetInt("daily_motor_id");
    }
    
    /// <summary>
    /// The multiplier for combo N sits in day row N + 1, so combo 0 reads row 1.
    /// </summary>
    public float WeekMultiplier(int combo = 0)
    {
        return DailyRewardEntry(combo + 1).GetFloat("week_multiplier");
    }

    IEnumerator LoadDailyRewardsData(string url)
    {
        yield return StartCoroutine(LoadURL(string.Format(url, _DailyGID)));

        if (string.IsNullOrEmpty(_WWW.error))
        {
            LoadFromWWW(_DailyRewardsFileName, out _DailyRewards);
        }
        else
        {
            LoadFromFile(_DailyRewardsFileName, out _DailyRewards);
        }
    }

    /// <summary>
    /// Rows are keyed by day number; First throws when the day has no row.
    /// </summary>
    TSVData DailyRewardEntry(int day)
    {
        return _DailyRewards.First(dr => dr.ID == day);
    }

    private bool _IsDailyRewardReady;

    public bool IsDailyRewardDataReady
    {
        get { return _IsDailyRewardReady; }
    }
    #endregion

    #region Difficulty
	public void GenerateDifficultyData(string url)
    {
        if (url == string.Empty)
        {
            LoadFromResources (_DifficultyFileName, out _DifficultyData);
        
        }
        else
        {
            // Started by reference, not by name, so the coroutine's name is not tied to a string
            // here.
            StartCoroutine (LoadDifficultyData (url));
		}
        
        
    }

	/// <summary>
	/// Rebuilds DifficultyModder before a race. It returns early, keeping the old curve, in the
	/// modes where GetDifficulty returns a constant 1. Daily races take the curve from the daily
	/// quest; other modes take it from the stage table in story mode or from difficulty.tsv by play
	/// mode.
	/// </summary>
	public void CreateDifficultyData()
	{
		if ((Global.playModeType == Global.PlayModeType.daily_race && KIllSwitch.dailyUpdate == false) ||
			(Global.playModeType == Global.PlayModeType.free_mode))
		{
			return;
		}
		if(Global.playModeType == Global.PlayModeType.daily_race)
		{
			DifficultyModder = new Difficulty();
			DifficultyModder.InitDistance = DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo.x1;
			// Random jitter of up to ±y, rounded. With y = 100 it falls between −100 and 100,
			// moving where the peak starts and changing TotalDistance to match.
			DifficultyModder.RandomDistance = Mathf.RoundToInt(UnityEngine.Random.Range(-1f, 1f) * DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo.y);
			DifficultyModder.PeakDistance = DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo.x2;
			DifficultyModder.RelapseDistance = DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo.x3;
			// TotalDistance is the sum of the four segments, so one cycle covers exactly the flat,
			// peak and relapse parts.
			DifficultyModder.TotalDistance = DifficultyModder.InitDistance + DifficultyModder.RandomDistance + DifficultyModder.PeakDistance + DifficultyModder.RelapseDistance;
			DifficultyModder.InitDifficulty = DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo.z1;
			DifficultyModder.PeakDifficulty = DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo.z2;
			DifficultyModder.EndDifficulty = DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo.z3;
			DifficultyModder.DifficultyBase = DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo.zMax;
			DifficultyModder.CarsToSpawn = DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo.carSpawnModif;
			// These make the curve reach the table's levels. With z1 0.3, z2 0.5, z3 0.4:
			// Amplitude 0.2 (start to peak), DifficultyStep 0.1 (base rise per cycle) and
			// RelapseStep 0.1 (offset at cycle end). Difficulty goes 0.3 → 0.5 → 0.4, and the next
			// cycle starts at 0.3 + 0.1 = 0.4.
			DifficultyModder.Amplitude = DifficultyModder.PeakDifficulty - DifficultyModder.InitDifficulty;
			DifficultyModder.DifficultyStep = DifficultyModder.EndDifficulty - DifficultyModder.InitDifficulty;
			DifficultyModder.RelapseStep = DifficultyModder.PeakDifficulty - DifficultyModder.EndDifficulty;
		}
		else
		{
			DifficultyModder = new Difficulty();
			// Story mode uses the current stage's row; other modes use the row whose ID equals the
			// play mode's enum value.
			TSVData dd = Global.isStoryMode ? StageDifficultyEntry(StageController.s_currentStageID) : DifficultyEntry;
			DifficultyModder.InitDistance = dd.GetInt("x1");
			DifficultyModder.RandomDistance = Mathf.RoundToInt(UnityEngine.Random.Range(-1f, 1f) * dd.GetInt("y"));
			DifficultyModder.PeakDistance = dd.GetInt("x2");
			DifficultyModder.RelapseDistance = dd.GetInt("x3");
			DifficultyModder.TotalDistance = DifficultyModder.InitDistance + DifficultyModder.RandomDistance + DifficultyModder.PeakDistance + DifficultyModder.RelapseDistance;
			
			DifficultyModder.InitDifficulty = dd.GetFloat("z1");
			DifficultyModder.PeakDifficulty = dd.GetFloat("z2");
			DifficultyModder.EndDifficulty = dd.GetFloat("z3");
			DifficultyModder.DifficultyBase = dd.GetFloat("z_max");
			// car_spawn_modif is a ';' list of ints that replaces the default CarsToSpawn.
			DifficultyModder.CarsToSpawn = dd.GetInts("car_spawn_modif");

			DifficultyModder.Amplitude = DifficultyModder.PeakDifficulty - DifficultyModder.InitDifficulty;
			DifficultyModder.DifficultyStep = DifficultyModder.EndDifficulty - DifficultyModder.InitDifficulty;
			DifficultyModder.RelapseStep = DifficultyModder.PeakDifficulty - DifficultyModder.EndDifficulty;
		}
	}

	public float GetDifficulty(int distance)
	{
		return DifficultyModder.GetDifficulty(distance);
	}

	/// <summary>
	/// idx is used as a direct array index with no clamping, so it must lie inside CarsToSpawn.
	/// </summary>
	public int GetCarToSpawnCount(int idx)
	{
		return DifficultyModder.CarsToSpawn[idx];
	}

    IEnumerator LoadDifficultyData(string url)
    {
        yield return StartCoroutine(LoadURL(string.Format(url,_DifficultyGID)));

        if (string.IsNullOrEmpty(_WWW.error))
        {
            LoadFromWWW(_DifficultyFileName, out _DifficultyData);
        }
        else
        {
            LoadFromFile(_DifficultyFileName, out _DifficultyData);
        }

    }

	/// <summary>
	/// The row ID equals (int)Global.playModeType; First throws for a mode that has no row.
	/// </summary>
	TSVData DifficultyEntry
	{
		get { return _DifficultyData.First(dd => dd.ID == (int)Global.playModeType); }
	}
    #endregion

    #region First Multiplayer
    public void GenerateFirstMultiplayerData(string url)
    {
        if (url == string.Empty)
        {
            LoadFromResources(_FirstMultiplayerFileName, out _FirstMultiplayerData);
        
        }
        else
        {
            StartCoroutine("LoadFirstMultiplayerData", url);
        }
    }
    
    
    IEnumerator LoadFirstMultiplayerData(string url)
    {
        yield return StartCoroutine(LoadURL(string.Format(url,_FirstMultiplayerGID)));

        if (string.IsNullOrEmpty(_WWW.error))
        {
            // Only the download passes the column limit; the cached-file path reads every header
            // column.
            LoadFromWWW(_FirstMultiplayerFileName, out _FirstMultiplayerData, null, _LimitColumn);
        }
        else
        {
            LoadFromFile(_FirstMultiplayerFileName, out _FirstMultiplayerData);
        }

    }

    /// <summary>
    /// Returns a random row among those with this ID. If none match, it falls back to the last row,
    /// in list order, whose ID is smaller. With IDs 1, 1, 3, a request for 2 picks one of the two
    /// rows with ID 1. When no smaller ID exists, Last throws.
    /// </summary>
    TSVData FirstMultiplayerData(int id)
    {
        List<TSVData> list = _FirstMultiplayerData.Where(md => md.ID == id).ToList();

        if (list.Count() == 0)
        {
            int newID = _FirstMultiplayerData.Where(md => md.ID < id).ToList().Last().ID;
            list = _FirstMultiplayerData.Where(md => md.ID == newID).ToList();
        }
        
        // The int overload of Random.Range excludes the upper bound, so every index from 0 to
        // Count−1 can be chosen.
        return list[UnityEngine.Random.Range(0,list.Count)];
    }

    /// <summary>
    /// Returns one bot setup for a stage through nullable out parameters. Any exception inside,
    /// such as no usable row, sets every output to null, so callers test for null rather than
    /// catching.
    /// </summary>
    public void GetFirstMultiplayer(int stageID, out int? carID, out int? motoPower, out float? raceTime, out int? endTime,  out string crasTime,out string botId, out string pos)
    {
        try
        {
            TSVData fm = FirstMultiplayerData(stageID);
            carID = fm.GetInt("car_id");
            motoPower = fm.GetInt("moto_power");
            raceTime = fm.GetFloat("stage_race_time");
            endTime = fm.GetInt("death_time");
            crasTime = fm.GetString("crash_time");
            botId = fm.GetString("bot_id");
            pos = fm.GetString("leaderboar_pos");
        }
        catch
        {
            raceTime = null;
            endTime = null;
            motoPower = null;
            carID = null;
            crasTime = botId = pos = null;
        }
    }
    #endregion

    #region Fixed Traffic
    public void GenerateFixedTrafficData(string url)
    {
	    if (url == string.Empty)
	    {
		    LoadFromResources(_FixedTrafficFileName, out _FixedTrafficData);
	    }
	    else
	    {
		    StartCoroutine("LoadFixedTrafficData", url);
	    }
    }
    
    
    IEnumerator LoadFixedTrafficData(string url)
    {
	    yield return StartCoroutine(LoadURL(string.Format(url,__FixedTrafficGID)));

	    if (string.IsNullOrEmpty(_WWW.error))
	    {
		    LoadFromWWW(_FixedTrafficFileName, out _FixedTrafficData);
	    }
	    else
	    {
		    LoadFromFile(_FixedTrafficFileName, out _FixedTrafficData);
	    }
    }
    #endregion

	#region Level Up Events Cash Mode
    public void GenerateLevelUpEventsCashData(string url)
    {
	    if (url == string.Empty)
	    {
		    LoadFromResources(_LevelUpEventsCashFileName, out _LevelUpEventsCashData);
	    }
	    else
	    {
		    StartCoroutine("LoadLevelUpEventsCashData", url);
	    }
    }
    
    
    IEnumerator LoadLevelUpEventsCashData(string url)
    {
	    yield return StartCoroutine(LoadURL(string.Format(url,_LevelUpEventsCashGID)));

	    if (string.IsNullOrEmpty(_WWW.error))
	    {
		    LoadFromWWW(_LevelUpEventsCashFileName, out _LevelUpEventsCashData);
	    }
	    else
	    {
		    LoadFromFile(_LevelUpEventsCashFileName, out _LevelUpEventsCashData);
	    }
    }
    
    /// <summary>
    /// First throws when the ID has no row.
    /// </summary>
    TSVData LevelUpEventsCashDataEntry(int id)
    {
	    return _LevelUpEventsCashData.First(ld => ld.ID == id);
    }

    public float ExpModifierForCashMode(int id)
    {
	    return LevelUpEventsCashDataEntry(id).GetFloat("exp_cash_mode");
    }
	#endregion

	#region Level Up Events Daily Missions
    public void GenerateLevelUpEventsDailyData(string url)
    {
	    if (url == string.Empty)
	    {
		    LoadFromResources(_LevelUpEventsDailyFileName, out _LevelUpEventsDailyData);
	    }
	    else
	    {
		    StartCoroutine("LoadLevelUpEventsDailyData", url);
	    }
    }
    
    
    IEnumerator LoadLevelUpEventsDailyData(string url)
    {
	    yield return StartCoroutine(LoadURL(string.Format(url,_LevelUpEventsDailyGID)));

	    if (string.IsNullOrEmpty(_WWW.error))
	    {
		    LoadFromWWW(_LevelUpEventsDailyFileName, out _LevelUpEventsDailyData);
	    }
	    else
	    {
		    LoadFromFile(_LevelUpEventsDailyFileName, out _LevelUpEventsDailyData);
	    }
    }
    
    TSVData LevelUpEventsDailyDataEntry(int id)
    {
	    // Both daily experience getters read this row; First throws when the ID is absent.
	    return _LevelUpEventsDailyData.First(ld => ld.ID == id);
    }

    public int ExpForWinDaily(int id)
    {
	    return LevelUpEventsDailyDataEntry(id).GetInt("exp_win_daily");
    }

    public int ExpForLoseDaily(int id)
    {
	    return LevelUpEventsDailyDataEntry(id).GetInt("exp_lose_daily");
    }

	#endregion

	#region Level Up Events Moto
    public void GenerateLevelUpEventsMotoData(string url)
    {
	    if (url == string.Empty)
	    {
		    LoadFromResources(_LevelUpEventsMotoFileName, out _LevelUpEventsMotoData);
	    }
	    else
	    {
		    StartCoroutine("LoadLevelUpEventsMotoData", url);
	    }
    }
    
    
    IEnumerator LoadLevelUpEventsMotoData(string url)
    {
	    yield return StartCoroutine(LoadURL(string.Format(url,_LevelUpEventsMotoGID)));

	    if (string.IsNullOrEmpty(_WWW.error))
	    {
		    LoadFromWWW(_LevelUpEventsMotoFileName, out _LevelUpEventsMotoData);
	    }
	    else
	    {
		    LoadFromFile(_LevelUpEventsMotoFileName, out _LevelUpEventsMotoData);
	    }
    }
    
    /// <summary>
    /// All moto experience getters go through this lookup; First throws when the ID is absent.
    /// </summary>
    TSVData LevelUpEventsMotoDataEntry(int id)
    {
	    return _LevelUpEventsMotoData.First(ld => ld.ID == id);
    }

    public int CarIdEventsMoto(int id)
    {
	    return LevelUpEventsMotoDataEntry(id).GetInt("car_id");
    }

    public int ExpForBuyEventsMoto(int id)
    {
	    return LevelUpEventsMotoDataEntry(id).GetInt("exp_buy");
    }

    /// <summary>
    /// Splits exp_up_speed on ';' and drops empty parts, so "5;10;" gives [5, 10]. A missing column
    /// gives [0]; a non-numeric part makes int.Parse throw. The other ExpFor… array getters do the
    /// same on their own columns.
    /// </summary>
    public int[] ExpForSpeedUpgrade(int id)
    {
	    var a = LevelUpEventsMotoDataEntry(id).GetString("exp_up_speed");
	    var stringArray = a.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
	    int[] arr = new int[stringArray.Length];
	    for (int x = 0; x < stringArray.Length; x++)
	    {
		    arr[x] = int.Parse(stringArray[x]);
	    }
	    return arr;
    }
    
    public int[] ExpForAccelerationUpgrade(int id)
    {
	    var a = LevelUpEventsMotoDataEntry(id).GetString("exp_up_acc");
	    var stringArray = a.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
	    int[] arr = new int[stringArray.Length];
	    for (int x = 0; x < stringArray.Length; x++)
	    {
		    arr[x] = int.Parse(stringArray[x]);
	    }
	    return arr;
    }

    public int[] ExpForBrakingUpgrade(int id)
    {
	    var a = LevelUpEventsMotoDataEntry(id).GetString("exp_up_braking");
	    var stringArray = a.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
	    int[] arr = new int[stringArray.Length];
	    for (int x = 0; x < stringArray.Length; x++)
	    {
		    arr[x] = int.Parse(stringArray[x]);
	    }
	    return arr;
    }

    public int[] ExpForSteeringUpgrade(int id)
    {
	    var a = LevelUpEventsMotoDataEntry(id).GetString("exp_up_steering");
	    var stringArray = a.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
	    int[] arr = new int[stringArray.Length];
	    for (int x = 0; x < stringArray.Length; x++)
	    {
		    arr[x] = int.Parse(stringArray[x]);
	    }
	    return arr;
    }

    public int[] ExpForNitroUpgrade(int id)
    {
	    var a = LevelUpEventsMotoDataEntry(id).GetString("exp_up_nitro");
	    var stringArray = a.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
	    int[] arr = new int[stringArray.Length];
	    for (int x = 0; x < stringArray.Length; x++)
	    {
		    arr[x] = int.Parse(stringArray[x]);
	    }
	    return arr;
    }

    public int[] ExpForExtraTimeUpgrade(int id)
    {
	    var a = LevelUpEventsMotoDataEntry(id).GetString("exp_up_time");
	    var stringArray = a.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
	    int[] arr = new int[stringArray.Length];
	    for (int x = 0; x < stringArray.Length; x++)
	    {
		    arr[x] = int.Parse(stringArray[x]);
	    }
	    return arr;
    }

    public int[] ExpForExtraLifeUpgrade(int id)
    {
	    var a = LevelUpEventsMotoDataEntry(id).GetString("exp_up_life");
	    var stringArray = a.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
	    int[] arr = new int[stringArray.Length];
	    for (int x = 0; x < stringArray.Length; x++)
	    {
		    arr[x] = int.Parse(stringArray[x]);
	    }
	    return arr;
    }

    public int ExpForColorEventsMoto(int id)
    {
	    return LevelUpEventsMotoDataEntry(id).GetInt("exp_color");
    }

    public int ExpForDecalEventsMoto(int id)
    {
	    return LevelUpEventsMotoDataEntry(id).GetInt("exp_decal");
    }
	#endregion

	#region Level Up Events Multi
    public void GenerateLevelUpEventsMultiData(string url)
    {
	    if (url == string.Empty)
	    {
		    LoadFromResources(_LevelUpEventsMultiFileName, out _LevelUpEventsMultiData);
	    }
	    else
	    {
		    // The string must match the coroutine name LevelUpEventsMultiData.
		    StartCoroutine("LevelUpEventsMultiData", url);
	    }
    }
    
    
    IEnumerator LevelUpEventsMultiData(string url)
    {
	    yield return StartCoroutine(LoadURL(string.Format(url,__LevelUpEventsMultiGID)));

	    if (string.IsNullOrEmpty(_WWW.error))
	    {
		    LoadFromWWW(_LevelUpEventsMultiFileName, out _LevelUpEventsMultiData);
	    }
	    else
	    {
		    LoadFromFile(_LevelUpEventsMultiFileName, out _LevelUpEventsMultiData);
	    }
    }

    /// <summary>
    /// The row ID is the level passed in; First throws when it is absent.
    /// </summary>
    TSVData LevelUpEventsMultiData(int lvl)
    {
	    return _LevelUpEventsMultiData.First(md => md.ID == lvl);
    }

    public int GetExpMultiWin(int id)
    {
	    return LevelUpEventsMultiData(id).GetInt("exp_multi_win");
    }

    public int GetExpMultiLose(int id)
    {
	    return LevelUpEventsMultiData(id).GetInt("exp_multi_lose");
    }

    #endregion

    #region Level Up Events Story Mode
    public void GenerateLevelUpEventsStoryData(string url)
    {
	    if (url == string.Empty)
	    {
		    LoadFromResources(_LevelUpEventsStoryFileName, out _LevelUpEventsStoryData);
	    }
	    else
	    {
		    StartCoroutine("LoadLevelUpEventsStoryData", url);
	    }
    }
    
    
    IEnumerator LoadLevelUpEventsStoryData(string url)
    {
	    yield return StartCoroutine(LoadURL(string.Format(url,_LevelUpEventsStoryGID)));

	    if (string.IsNullOrEmpty(_WWW.error))
	    {
		    LoadFromWWW(_LevelUpEventsStoryFileName, out _LevelUpEventsStoryData);
	    }
	    else
	    {
		    LoadFromFile(_LevelUpEventsStoryFileName, out _LevelUpEventsStoryData);
	    }
    }
    
    TSVData LevelUpEventsStoryDataEntry(int id)
    {
	    return _LevelUpEventsStoryData.First(ld => ld.ID == id);
    }
    
    /// <summary>
    /// Same parsing as the moto experience arrays: empty parts dropped, missing column gives [0].
    /// </summary>
    public int[] ExpForStoryStars(int id)
    {
	    var a = LevelUpEventsStoryDataEntry(id).GetString("exp_story_stars");
	    var stringArray = a.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
	    int[] arr = new int[stringArray.Length];
	    for (int x = 0; x < stringArray.Length; x++)
	    {
		    arr[x] = int.Parse(stringArray[x]);
	    }
	    return arr;
    }
    
    public int ExpForStoryMission(int id)
    {
	    return LevelUpEventsStoryDataEntry(id).GetInt("exp_story_quest");
    }

    public int ExpForLosing(int id)
    {
	    return LevelUpEventsStoryDataEntry(id).GetInt("exp_story_lose");
    }
    #endregion
	
	#region Level Up Events VIP

    public void GenerateLevelUpEventsVipData(string url)
    {
	    if (url == string.Empty)
	    {
		    LoadFromResources(_LevelUpEventsVipFileName, out _LevelUpEventsVipData);
	    }
	    else
	    {
		    StartCoroutine("LevelUpEventsVipData", url);
	    }
    }
    
    
    IEnumerator LevelUpEventsVipData(string url)
    {
	    yield return StartCoroutine(LoadURL(string.Format(url,__LevelUpEventsVipGID)));

	    if (string.IsNullOrEmpty(_WWW.error))
	    {
		    LoadFromWWW(_LevelUpEventsVipFileName, out _LevelUpEventsVipData);
	    }
	    else
	    {
		    LoadFromFile(_LevelUpEventsVipFileName, out _LevelUpEventsVipData);
	    }
    }

    /// <summary>
    /// The row ID is the level passed in; First throws when it is absent.
    /// </summary>
    TSVData LevelUpEventsVipData(int lvl)
    {
	    return _LevelUpEventsVipData.First(md => md.ID == lvl);
    }

    public int GetExpVipWin(int id)
    {
	    return LevelUpEventsVipData(id).GetInt("exp_vip_win");
    }

    public int GetExpVipLose(int id)
    {
	    return LevelUpEventsVipData(id).GetInt("exp_vip_lose");
    }
	#endregion
	
	#region Level Up Lvls

    public void GenerateLevelUpLvlsData(string url)
    {
	    if (url == string.Empty)
	    {
		    LoadFromResources(_LevelUpLvlsFileName, out _LevelUpLvlsData);
	    }
	    else
	    {
		    StartCoroutine("LoadLevelUpLvlsData", url);
	    }
    }
    
    IEnumerator LoadLevelUpLvlsData(string url)
    {
	    yield return StartCoroutine(LoadURL(string.Format(url,_LevelUpLvlsGID)));

	    if (string.IsNullOrEmpty(_WWW.error))
	    {
		    LoadFromWWW(_LevelUpLvlsFileName, out _LevelUpLvlsData);
	    }
	    else
	    {
		    LoadFromFile(_LevelUpLvlsFileName, out _LevelUpLvlsData);
	    }
    }
    
    TSVData LevelUpLvlsDataEntry(int levelId)
    {
	    return _LevelUpLvlsData.First(ld => ld.ID == levelId);
    }

    /// <summary>
    /// Data for level N sits in the row with ID N − 1, so level 1 reads row 0. If that row is
    /// missing, First throws and the catch returns the last row's value, so levels beyond the table
    /// reuse the final entry.
    /// </summary>
    public int LevelUpExpNeeded(int levelId)
    {
	    var a = levelId;
	    try
	    {
		    return LevelUpLvlsDataEntry(levelId - 1).GetInt("exp_needed");
	    }
	    catch
	    {
		    a = _LevelUpLvlsData[_LevelUpLvlsData.Count - 1].GetInt("exp_needed");
		    return a;
	    }
    }

    public int LevelUpNormalRewardId(int levelId)
    {
	    var a = levelId;
	    try
	    {
		    return LevelUpLvlsDataEntry(levelId - 1).GetInt("id_reward");
	    }
	    catch
	    {
		    a = _LevelUpLvlsData[_LevelUpLvlsData.Count - 1].GetInt("id_reward");
		    return a;
	    }
    }

    /// <summary>
    /// Same row choice and fallback as LevelUpExpNeeded. The ';' list is then parsed with empty
    /// parts dropped, so "3;7" gives [3, 7] and a missing column gives [0].
    /// </summary>
    public int[] LevelUpPremiumRewardId(int levelId)
    {
		string a = string.Empty;
	    try
	    {
		    a = LevelUpLvlsDataEntry(levelId - 1).GetString("id_reward_premium");
	    }
	    catch
	    {
		    
		    a = _LevelUpLvlsData[_LevelUpLvlsData.Count - 1].GetString("id_reward_premium");
	    }
	    
	    var stringArray = a.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
	    int[] arr = new int[stringArray.Length];
	    for (int x = 0; x < stringArray.Length; x++)
	    {
		    arr[x] = int.Parse(stringArray[x]);
	    }
	    return arr;
    }
    #endregion
	
	#region Level Up Reward Normal
    public void GenerateLevelUpRewardNormalData(string url)
    {
	    if (url == string.Empty)
	    {
		    LoadFromResources(_LevelUpRewardNormalFileName, out _LevelUpRewardNormalData);
	    }
	    else
	    {
		    StartCoroutine("LoadLevelUpRewardNormalData", url);
	    }
    }
    
    IEnumerator LoadLevelUpRewardNormalData(string url)
    {
	    yield return StartCoroutine(LoadURL(string.Format(url,_LevelUpRewardNormalGID)));

	    if (string.IsNullOrEmpty(_WWW.error))
	    {
		    LoadFromWWW(_LevelUpRewardNormalFileName, out _LevelUpRewardNormalData);
	    }
	    else
	    {
		    LoadFromFile(_LevelUpRewardNormalFileName, out _LevelUpRewardNormalData);
	    }
    }
    
    /// <summary>
    /// FirstOrDefault gives null for an unknown ID. HasRewardNormalEntryForId reports that, while
    /// the value getters throw a NullReferenceException on it, so callers check first.
    /// </summary>
    TSVData LevelUpRewardNormalDataEntry(int id)
    {
	    return _LevelUpRewardNormalData.FirstOrDefault(ld => ld.ID == id);
    }

    public int SoftAmmountNormal(int rewardId)
    {
	    return LevelUpRewardNormalDataEntry(rewardId).GetInt("soft_amount");
    }

    public int HardAmmountNormal(int rewardId)
    {
	    return LevelUpRewardNormalDataEntry(rewardId).GetInt("hard_amount");
    }

    public int CarIdNormal(int rewardId)
    {
	    return LevelUpRewardNormalDataEntry(rewardId).GetInt("car_id");
    }

    public string GrafIdNormal(int rewardId)
    {
	    return LevelUpRewardNormalDataEntry(rewardId).GetString("id_graf");
    }

    public bool HasRewardNormalEntryForId(int id)
    {
	    return LevelUpRewardNormalDataEntry(id) != null;
    }

    #endregion
	
	#region Level Up Reward Premium

    public void GenerateLevelUpRewardPremiumData(string url)
    {
	    if (url == string.Empty)
	    {
		    LoadFromResources(_LevelUpRewardPremiumFileName, out _LevelUpRewardPremiumData);
	    }
	    else
	    {
		    StartCoroutine("LoadLevelUpRewardPremiumData", url);
	    }
    }
    
    IEnumerator LoadLevelUpRewardPremiumData(string url)
    {
	    yield return StartCoroutine(LoadURL(string.Format(url,_LevelUpRewardPremiumGID)));

	    if (string.IsNullOrEmpty(_WWW.error))
	    {
		    LoadFromWWW(_LevelUpRewardPremiumFileName, out _LevelUpRewardPremiumData);
	    }
	    else
	    {
		    LoadFromFile(_LevelUpRewardPremiumFileName, out _LevelUpRewardPremiumData);
	    }
    }
    
    /// <summary>
    /// Same null-for-unknown rule as the normal rewards; HasRewardPremiumEntryForId is the check
    /// before the value getters.
    /// </summary>
    TSVData LevelUpRewardPremiumDataEntry(int id)
    {
	    return _LevelUpRewardPremiumData.FirstOrDefault(ld => ld.ID == id);
    }

    public float ChanceReward(int rewardId)
    {
	    return LevelUpRewardPremiumDataEntry(rewardId).GetFloat("chance_reward");
    }

    public int SoftAmmountPremium(int rewardId)
    {
	    return LevelUpRewardPremiumDataEntry(rewardId).GetInt("soft_amount");
    }

    public int HardAmmountPremium(int rewardId)
    {
	    return LevelUpRewardPremiumDataEntry(rewardId).GetInt("hard_amount");
    }

    public int CarIdPremium(int rewardId)
    {
	    return LevelUpRewardPremiumDataEntry(rewardId).GetInt("car_id");
    }

    public string GrafIdPremium(int rewardId)
    {
	    return LevelUpRewardPremiumDataEntry(rewardId).GetString("id_graf");
    }
    
    public bool HasRewardPremiumEntryForId(int id)
    {
	    return LevelUpRewardPremiumDataEntry(id) != null;
    }

    #endregion
	
	#region Level Up Stages

    public void GenerateLevelUpStagesData(string url)
    {
	    if (url == string.Empty)
	    {
		    LoadFromResources(_LevelUpStagesFileName, out _LevelUpStagesData);
	    }
	    else
	    {
		    StartCoroutine("LoadLevelUpStagesData", url);
	    }
    }
    
    IEnumerator LoadLevelUpStagesData(string url)
    {
	    yield return StartCoroutine(LoadURL(string.Format(url,_LevelUpStagesGID)));

	    if (string.IsNullOrEmpty(_WWW.error))
	    {
		    LoadFromWWW(_LevelUpStagesFileName, out _LevelUpStagesData);
	    }
	    else
	    {
		    LoadFromFile(_LevelUpStagesFileName, out _LevelUpStagesData);
	    }
    }
    
    TSVData LevelUpStagesDataEntry(int levelId)
    {
	    return _LevelUpStagesData.First(ld => ld.ID == levelId);
    }

    /// <summary>
    /// Parses stage_range to ints with empty parts dropped; a missing column gives [0].
    /// </summary>
    public int[] LevelUpStagesStageRanges(int id)
    {
	    var a = LevelUpStagesDataEntry(id).GetString("stage_range");
	    var stringArray = a.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
	    int[] arr = new int[stringArray.Length];
	    for (int x = 0; x < stringArray.Length; x++)
	    {
		    arr[x] = int.Parse(stringArray[x]);
	    }
	    return arr;
    }

    public int LevelUpStagesNewLevel(int id)
    {
	    return LevelUpStagesDataEntry(id).GetInt("new_lvl");
    }
    #endregion
	
	#region Lootbox System

    public void GenerateLootboxSystemDataData(string url)
    {
        if (url == string.Empty)
        {
            LoadFromResources(_LootboxSystemFileName, out _LootboxSystemData);

        }
        else
        {
            StartCoroutine("LoadLootboxSystemDataData", url);
        }


    }

    IEnumerator LoadLootboxSystemDataData(string url)
    {
        yield return StartCoroutine(LoadURL(string.Format(url, _LootboxSystemGID)));

        if (string.IsNullOrEmpty(_WWW.error))
        {
            LoadFromWWW(_LootboxSystemFileName, out _LootboxSystemData);
        }
        else
        {
            LoadFromFile(_LootboxSystemFileName, out _LootboxSystemData);
        }
    }

    /// <summary>
    /// Single throws both when the ID is absent and when two rows share it.
    /// </summary>
    TSVData LootboxSystemData(int id)
    {
        return _LootboxSystemData.Single(md => md.ID == id);
    }

    public int[] GetPrizeid(int boxID)
    {
        return LootboxSystemData(boxID).GetInts("prize_id");
    }

    public int[] GetPrizeidBonus(int boxID)
    {
        return LootboxSystemData(boxID).GetInts("prize_id_bonus");
    }

    public int GetPrizeidCost(int boxID)
    {
        return LootboxSystemData(boxID).GetInt("box_hard_cost");
    }

    public int GetBoxType(int boxID)
    {
        return LootboxSystemData(boxID).GetInt("box_type");
    }

    public int GetPrizeFreeTimer(int boxID)
    {
        return LootboxSystemData(boxID).GetInt("free_timer");
    }

    /// <summary>
    /// True when box_iap_cost is above 0; a missing column reads 0 and gives false.
    /// </summary>
    public bool IsPremiumCase(int boxID)
    {
        return LootboxSystemData(boxID).GetFloat("box_iap_cost") > 0;
    }

    #endregion
	
	#region Maps

    public void GenerateMapsData(string url)
    {
        if (url == string.Empty)
        {
            LoadFromResources(_MapsFileName, out _MapsData);

        }
        else
        {
            StartCoroutine("LoadMapsData", url);
        }


    }

    public int MapPrice(int id)
    {
        return MapsEntry(id).GetInt("map_price");
    }

    public float LineWidth(int mapID)
    {
        return MapsEntry(mapID).GetFloat("line_width");
    }

    public float Curb(int mapID)
    {
        return MapsEntry(mapID).GetFloat("curb");
    }

    IEnumerator LoadMapsData(string url)
    {
        yield return StartCoroutine(LoadURL(string.Format(url, _MapsGID)));

        if (string.IsNullOrEmpty(_WWW.error))
        {
            LoadFromWWW(_MapsFileName, out _MapsData);
        }
        else
        {
            LoadFromFile(_MapsFileName, out _MapsData);
        }
    }

    /// <summary>
    /// Every map getter goes through this; First throws when the ID is absent.
    /// </summary>
    TSVData MapsEntry(int id)
    {
        return _MapsData.First(md => md.ID == id);
    }
    #endregion
	
	#region Multiplaier115Data

	public void GenerateMultiplaier115Data(string url)
    {
	    if (url == string.Empty)
	    {
		    LoadFromResources(_Multiplaier115FileName, out _Multiplaier115Data);

	    }
	    else
	    {
		    StartCoroutine("LoadMultiplaier115Data", url);
	    }


    }
    
    IEnumerator LoadMultiplaier115Data(string url)
    {
	    yield return StartCoroutine(LoadURL(string.Format(url, _Multiplaier115GID)));

	    if (string.IsNullOrEmpty(_WWW.error))
	    {
		    LoadFromWWW(_Multiplaier115FileName, out _Multiplaier115Data);
	    }
	    else
	    {
		    LoadFromFile(_Multiplaier115FileName, out _Multiplaier115Data);
	    }
    }
    
    /// <summary>
    /// All multiplayer getters in this group read one row by multiplayer ID; First throws when it
    /// is absent.
    /// </summary>
    TSVData Multiplaier115Data(int id)
    {
	    return _Multiplaier115Data.First(md => md.ID == id);
    }
    
    public int GetMultiplayerVipID(int multiplayerID)
    {
	    return Multiplaier115Data(multiplayerID).GetInt("vip_id");
    }
    
	public int GetMultiplayerSoftWin(int multiplayerID)
	{
		return Multiplaier115Data(multiplayerID).GetInt("soft_win");
	}
	
	public int GetMultiplayerSoftLose(int multiplayerID)
	{
		return Multiplaier115Data(multiplayerID).GetInt("soft_lose");
	}

	public int GetMultiplayerStageDistance(int multiplayerID)
	{
		return Multiplaier115Data(multiplayerID).GetInt("stage_distance");
	}

	public int GetMultiplayerStageEnviro(int multiplayerID)
	{
		return Multiplaier115Data(multiplayerID).GetInt("stage_enviro");
	}
	
	public int GetMultiplayerWeather(int multiplayerID)
	{
		return Multiplaier115Data(multiplayerID).GetInt("weather_id");
	}

	public int GetMultiplayerRewardID(int multiplayerID)
	{
		return Multiplaier115Data(multiplayerID).GetInt("reward_setup_id");
	}
    
    /// <summary>
    /// overall_range holds "min;max". Index 1 clamps to the last part, so a single value serves as
    /// both bounds.
    /// </summary>
    public int GetMultiplayerOverallRangeMin(int multiplayerID)
    {
	    return Multiplaier115Data(multiplayerID).GetIntFromSplit("overall_range", 0);
    }

    public int GetMultiplayerOverallRangeMax(int multiplayerID)
    {
	    return Multiplaier115Data(multiplayerID).GetIntFromSplit("overall_range", 1);
    }
    #endregion
    
    #region Multiplayer Rewards

    public void GenerateMultiplaier115RewardsData(string url)
    {
        if (url == string.Empty)
        {
	        LoadFromResources(_Multiplaier115RewardsFileName, out _Multiplaier115RewardsData);

        }
        else
        {
            StartCoroutine("LoadMultiplaier115RewardsData", url);
        }


    }
    
    IEnumerator LoadMultiplaier115RewardsData(string url)
    {
	    yield return StartCoroutine(LoadURL(string.Format(url, _Multiplaier115RewardsGID)));

	    if (string.IsNullOrEmpty(_WWW.error))
	    {
		    LoadFromWWW(_Multiplaier115RewardsFileName, out _Multiplaier115RewardsData);
	    }
	    else
	    {
		    LoadFromFile(_Multiplaier115RewardsFileName, out _Multiplaier115RewardsData);
	    }
    }
    
    TSVData Multiplaier115RewardsData(int id)
    {
        return _Multiplaier115RewardsData.First(md => md.ID == id);
    }
    
    /// <summary>
    /// Podaj numer tiera ( id tiera z tabeli nagród multi - pierwsza kolumna - ID ).
    /// </summary>
    public int GetRewardsMultiplayer(int id, int lvl)
    {
        return Multiplaier115RewardsData(id).GetIntFromSplit("rewards_multi", lvl);
    }
    
    /// <summary>
    /// Counts every part of rewards_multi after parsing each one as an int, so a non-numeric part
    /// throws. "5;0;10" gives 3.
    /// </summary>
    public int GetRewardsMaxDayMultiplayer(int id)
    {
        var a = Multiplaier115RewardsData(id).GetString("rewards_multi").Split(';');
        return a.Select(int.Parse).Count();
    }
    
    /// <summary>
    /// Podaj numer tiera ( id tiera z tabeli nagród multi - pierwsza kolumna - ID ).
    /// </summary>
    public int GetRewardsCount(int id)
    {
        // Counts only the positive values: "5;0;10" gives 2.
        var a = Multiplaier115RewardsData(id).GetString("rewards_multi").Split(';');
        return a.Select(int.Parse).Where(x => x > 0).Count();
    }
    
    /// <summary>
    /// Podaj numer tiera ( id tiera z tabeli nagród multi - pierwsza kolumna - ID ).
    /// </summary>
    public List<int> GetRewardsTierMultiplayer(int tier)
    {
        // The row is picked by tier ID; values stay in column order, zeros included.
        var a = Multiplaier115RewardsData(tier).GetString("rewards_multi").Split(';');
        return a.Select(int.Parse).ToList();
    }

    /// <summary>
    /// Get reward amount
    /// </summary>
    /// <param name="id">Database id</param>
    /// <param name="type">MultiplayerRewards enum type, zwraca int do enuma za pomocą - (int)MultiplayerRewards.SoftWin</param>
    public int GetRewardsAmountMultiplayer(int id, int type)
    {
        // type starts at 1 in the caller's enum, so type 1 reads index 0; values outside the list
        // clamp to its ends.
        return Multiplaier115RewardsData(id).GetIntFromSplit("amount_rewards_multi", type-1);
    }
    
    public int GetRewardsResetTimeMultiplayer(int id)
    {
        return Multiplaier115RewardsData(id).GetInt("reset_time");
    }
    #endregion

    #region Miltiplayer Avatar

    public void GenerateMultiplayerAvatarData(string url)
    {
	    if (url == string.Empty)
	    {
		    LoadFromResources(_MultiplayerAvatarFileName, out _MultiplayerAvatarData);

	    }
	    else
	    {
		    StartCoroutine("LoadMultiplayerAvatarData", url);
	    }


    }
    
    IEnumerator LoadMultiplayerAvatarData(string url)
    {
	    yield return StartCoroutine(LoadURL(string.Format(url, _MultiplayerAvatarGID)));

	    if (string.IsNullOrEmpty(_WWW.error))
	    {
		    LoadFromWWW(_MultiplayerAvatarFileName, out _MultiplayerAvatarData);
	    }
	    else
	    {
		    LoadFromFile(_MultiplayerAvatarFileName, out _MultiplayerAvatarData);
	    }
    }
    
    TSVData MultiplayerAvatarData(int id)
    {
	    return _MultiplayerAvatarData.First(md => md.ID == id);
    }

    public string GetAvatarName(int id)
    {
	    return MultiplayerAvatarData(id).GetString("avatar_name");
    }

    /// <summary>
    /// A null id makes id.Value throw, and a missing row makes First throw; the catch turns both
    /// into null.
    /// </summary>
    public string GetAvatarFileName(int? id)
    {
	    try
	    {
		    return MultiplayerAvatarData(id.Value).GetString("avatar_file");
	    }
	    catch
	    {
		    return null;
	    }
    }

    /// <summary>
    /// Draws an ID from 1 up to, but not including, Count − 1 and looks it up by ID, not by list
    /// position. A missing ID gives null.
    /// </summary>
    public string GetRandomAvatarFileName()
    {
	    try
	    {
		    return MultiplayerAvatarData(UnityEngine.Random.RandomRange(1,_MultiplayerAvatarData.Count-1)).GetString("avatar_file");
	    }
	    catch
	    {
		    return null;
	    }
    }
    #endregion
    
    #region MultiplayerBotData

    public void GenerateMultiplayerBotData(string url)
    {
	    if (url == string.Empty)
	    {
		    LoadFromResources(_MultiplayerBotFileName, out _MultiplayerBotData);

	    }
	    else
	    {
		    StartCoroutine("LoadMultiplayerBotData", url);
	    }


    }
    
    IEnumerator LoadMultiplayerBotData(string url)
    {
	    yield return StartCoroutine(LoadURL(string.Format(url, _MultiplayerBotGID)));

	    if (string.IsNullOrEmpty(_WWW.error))
	    {
		    LoadFromWWW(_MultiplayerBotFileName, out _MultiplayerBotData);
	    }
	    else
	    {
		    LoadFromFile(_MultiplayerBotFileName, out _MultiplayerBotData);
	    }
    }
    
    TSVData MultiplayerBotDat(int id)
    {
	    return _MultiplayerBotData.First(md => md.ID == id);
    }

    /// <summary>
    /// A null botId or a missing row sets both outputs to null.
    /// </summary>
    public void GetMultiplayerBot(int? botId, out string botNameID, out string botAvatarID)
    {
	    try
	    {
		    TSVData mbd = MultiplayerBotDat(botId.Value);
		    botNameID = mbd.GetString("bot_name");
		    botAvatarID = mbd.GetString("id_bot_avatar");
	    }
	    catch
	    {
		    botNameID = botAvatarID = null;
	    }
    }
    #endregion
    
    #region MultiplayerNameData

    public void GenerateMultiplayerNameData(string url)
    {
	    if (url == string.Empty)
	    {
		    LoadFromResources(_MultiplayerNameFileName, out _MultiplayerNameData);

	    }
	    else
	    {
		    StartCoroutine("LoadMultiplayerNameData", url);
	    }


    }
    
    IEnumerator LoadMultiplayerNameData(string url)
    {
	    yield return StartCoroutine(LoadURL(string.Format(url, _MultiplayerNameGID)));

	    if (string.IsNullOrEmpty(_WWW.error))
	    {
		    LoadFromWWW(_MultiplayerNameFileName, out _MultiplayerNameData);
	    }
	    else
	    {
		    LoadFromFile(_MultiplayerNameFileName, out _MultiplayerNameData);
	    }
    }
    
    TSVData MultiplayerNameData(int id)
    {
	    return _MultiplayerNameData.First(md => md.ID == id);
    }

    /// <summary>
    /// A null id or a missing row gives null.
    /// </summary>
    public string GetMultiplayerName(int? id)
    {
	    try
	    {
		    return MultiplayerNameData(id.Value).GetString("name_bot");
	    }
	    catch
	    {
		    return null;
	    }
    }

    /// <summary>
    /// Draws an ID from 0 up to, but not including, Count − 1 and looks it up by ID; a missing ID
    /// gives null.
    /// </summary>
    public string GetRandomMultiplayerName()
    {
	    try
	    {
		    return MultiplayerNameData(UnityEngine.Random.RandomRange(0,_MultiplayerNameData.Count-1)).GetString("name_bot");
	    }
	    catch
	    {
		    return null;
	    }
    }

    #endregion
    
    #region MultiplayerPinMovement

    public void GenerateMultiplayerPinMovementData(string url)
    {
	    if (url == string.Empty)
	    {
		    LoadFromResources(_MultiplayerPinMovementFileName, out _MultiplayerPinMovementData);

	    }
	    else
	    {
		    StartCoroutine("LoadMultiplayerPinMovementData", url);
	    }


    }
    
    IEnumerator LoadMultiplayerPinMovementData(string url)
    {
	    yield return StartCoroutine(LoadURL(string.Format(url, _MultiplayerPinMovementGID)));

	    if (string.IsNullOrEmpty(_WWW.error))
	    {
		    LoadFromWWW(_MultiplayerPinMovementFileName, out _MultiplayerPinMovementData);
	    }
	    else
	    {
		    LoadFromFile(_MultiplayerPinMovementFileName, out _MultiplayerPinMovementData);
	    }
    }
    
    TSVData MultiplayerPinMovementData(int id)
    {
	    return _MultiplayerPinMovementData.First(md => md.ID == id);
    }
    
    /// <summary>
    /// No try here, so a missing ID throws from First.
    /// </summary>
    public void GetPinMovement(int id, out string timeToMove, out string turnSpeed)
    {
	    TSVData mpmd = MultiplayerPinMovementData(id);
	    timeToMove = mpmd.GetString("time_to_move");
	    turnSpeed = mpmd.GetString("turn_speed");
    }

    #endregion
	
	#region OneWheel

    public void GenerateOneWheelData(string url)
    {
	    if (url == string.Empty)
	    {
		    LoadFromResources(_OneWheelFileName, out _OneWheelData);

	    }
	    else
	    {
		    StartCoroutine("LoadOneWheelData", url);
	    }


    }
    
    IEnumerator LoadOneWheelData(string url)
    {
	    yield return StartCoroutine(LoadURL(string.Format(url, _OneWheelGID)));

	    if (string.IsNullOrEmpty(_WWW.error))
	    {
		    LoadFromWWW(_OneWheelFileName, out _OneWheelData);
	    }
	    else
	    {
		    LoadFromFile(_OneWheelFileName, out _OneWheelData);
	    }
    }
    
    /// <summary>
    /// The row is chosen by (int)Global.playModeType, so every one-wheel value follows the current
    /// mode; First throws for a mode with no row.
    /// </summary>
    TSVData OneWheelDataEntry
    {
	    get { return _OneWheelData.First(sd => sd.ID == (int)Global.playModeType); }
    } 
    
    public int OneWheelCashDistance
    {
	    get { return OneWheelDataEntry.GetInt("one_wheel_cash_distance"); }
    }
    
    public int OneWheelCashNearMiss
    {
	    get { return OneWheelDataEntry.GetInt("one_wheel_cash_near_miss"); }
    }
    
    public int OneWheelCashFast
    {
	    get { return OneWheelDataEntry.GetInt("one_wheel_cash_fast"); }
    }
    
    public int OneWheelCashWrongWay
    {
	    get { return OneWheelDataEntry.GetInt("cash_wrong_way"); }
    }

    public float OneWheelSpeedingScoreMod
    {
	    get { return OneWheelDataEntry.GetFloat("one_wheel_speeding_score"); }
    }
    
    public float OneWheelWrongWayScoreMod
    {
	    get { return OneWheelDataEntry.GetFloat("one_wheel_wrong_way_score"); }
    }
    
    public float OneWheelNearMissScoreMod
    {
	    get { return OneWheelDataEntry.GetFloat("one_wheel_near_miss_score"); }
    }
    
    public float OneWheelCooldown
    {
	    get { return OneWheelDataEntry.GetFloat("one_wheel_cooldown"); }
    }
    
    public float OneWheelMinimalSpeed
    {
	    get { return OneWheelDataEntry.GetFloat("one_wheel_minimal_speed"); }
    }
    
    public float OneWheelDuration
    {
	    get { return OneWheelDataEntry.GetFloat("one_wheel_duration"); }
    }
    
    public float OneWheelBrakingMod
    {
	    get { return OneWheelDataEntry.GetFloat("one_wheel_braking_modif"); }
    }
    
    public float OneWheelTurnMod
    {
	    get { return OneWheelDataEntry.GetFloat("one_wheel_turn_angle"); }
    }

    #endregion
	
	#region PopupData

    public void GeneratePopupData(string url)
    {
        if (url == string.Empty)
        {
            LoadFromResources(_PopupFileName, out _PopupData);

        }
        else
        {
            StartCoroutine("LoadPopupData", url);
        }


    }
    
    public int PopupLabelID(int popupOrder, int currencyType)
    {
        return PopupEntry(popupOrder,currencyType).GetInt("label");
    }
    
    public string PopupIapID(int popupOrder, int currencyType)
    {
        return PopupEntry(popupOrder,currencyType).GetString("iap_id");
    }
    
    /// <summary>
    /// Maps the popup's iap_id to the shop row that contains it, through InapOrder.
    /// </summary>
    public int PopupPurchaseType(int popupOrder, int currencyType)
    {
        return InapOrder(PopupIapID(popupOrder, currencyType));
    }
    
    IEnumerator LoadPopupData(string url)
    {
        yield return StartCoroutine(LoadURL(string.Format(url, _PopupGID)));

        if (string.IsNullOrEmpty(_WWW.error))
        {
            LoadFromWWW(_PopupFileName, out _PopupData);
        }
        else
        {
            LoadFromFile(_PopupFileName, out _PopupData);
        }
    }
    
    /// <summary>
    /// Popup rows share an ID across currencies, and currency_type picks between them. First throws
    /// when no row matches both.
    /// </summary>
    TSVData PopupEntry(int popupOrder, int currencyType)
    {
        return _PopupData.First(pd => pd.ID == popupOrder && pd.GetInt("currency_type") == currencyType);
    }
    #endregion
    
    #region Prize Lootbox System

    public void GeneratePrizeLootboxSystemDataData(string url)
    {
        if (url == string.Empty)
        {
            LoadFromResources(_PrizeLootboxSystemFileName, out _PrizeLootboxSystemData);

        }
        else
        {
            StartCoroutine("LoadPrizeLootboxSystemDataData", url);
        }


    }

    IEnumerator LoadPrizeLootboxSystemDataData(string url)
    {
        yield return StartCoroutine(LoadURL(string.Format(url, _PrizeLootboxSystemGID)));

        if (string.IsNullOrEmpty(_WWW.error))
        {
            LoadFromWWW(_PrizeLootboxSystemFileName, out _PrizeLootboxSystemData);
        }
        else
        {
            LoadFromFile(_PrizeLootboxSystemFileName, out _PrizeLootboxSystemData);
        }
    }

    TSVData PrizeLootboxSystemData(int id)
    {
        return _PrizeLootboxSystemData.First(md => md.ID == id);
    }

    public float GetDropChance(int id)
    {
        return PrizeLootboxSystemData(id).GetFloat("drop_chance");
    }

    public int GetPrizeGrapId(int id)
    {
        return PrizeLootboxSystemData(id).GetInt("prize_grap_id");
    }

    public int GetTypeId(int id)
    {
        return PrizeLootboxSystemData(id).GetInt("type_id");
    }
    public int GetTypeAmount(int id)
    {
        return PrizeLootboxSystemData(id).GetInt("type_amount");
    }

    /// <summary>
    /// Builds a CasePrize with five separate lookups of the same row; each one throws if the ID is
    /// absent.
    /// </summary>
    public CasePrize GetCasePrize(int id)
    {
        return new CasePrize
        {
            prize_id = id,
            prize_grap_id = GetPrizeGrapId(id),
            type_id = GetTypeId(id),
            type_amount = GetTypeAmount(id),
            drop_chance = GetDropChance(id),
        };
    }

    #endregion

    #region Rubber Banding
    /// <summary>Generuje tabele Rubber Banding</summary>
    public void GenerateRubberBandingData(string url)
    {
        if (url == string.Empty)
        {
            LoadFromResources(_RubberBandingFileName, out _RubberBandingData);   
        }
        else
        {
            StartCoroutine(LoadRubberBandingData(url));
        }
    }
    
    /// <summary>
    /// Zwraca o ile gracz ma się przemieścić do przodu w czasie 1 sekundy.
    /// </summary>
    /// <param name="carID">ID roweru</param>
    /// <param name="stageID">ID etapu</param>
    public int GetFinishOffset(int carID, int stageID)
    {
        // Example: bike_id "3;7;9", finish_move "10;20;30" and carID 7 give index 1 and an offset
        // of 20. A car not in the list keeps offset 0.
        int finishOffset = 0;
        int[] carsChanging = GetCarsChangingFinishOffest(stageID);
       
        //Sprawdza w której kolumnie znajduje się ID roweru, na tej podstawie określa wartość offsetu 
        int index = -1;
        for (int i = 0; i < carsChanging.Length; i++)
        {
            if (carsChanging[i] == carID)
            {
                index = i;
                break;
            }
        }
        if (index != -1)
        {
            // finish_move is read at the same position the car has in bike_id; positions past its
            // end clamp to the last value.
            finishOffset = RubberBandingEntry(stageID).GetIntFromSplit("finish_move", index);
        }

        return finishOffset;
    }

    /// <summary>
    /// Zwraca rowery zmieniające pozycje startową
    /// </summary>
    /// <param name="stageID">ID etapu</param>
    public int[] GetCarsChangingFinishOffest(int stageID)
    {
        return RubberBandingEntry(stageID).GetInts("bike_id");
    }

    /// <summary>Ładuje informacje o Rubber Band.</summary>
    /// <param name="url">Lokacja pliku tsv</param>
    IEnumerator LoadRubberBandingData(string url)
    {
        yield return StartCoroutine(LoadURL(string.Format(url, _RubberBandingGID)));

        if (string.IsNullOrEmpty(_WWW.error))
        {
            LoadFromWWW(_RubberBandingFileName, out _RubberBandingData);
        }
        else
        {
            LoadFromFile(_RubberBandingFileName, out _RubberBandingData);
        }
        // Set only on this download path, after either source has parsed.
        _ReInitialized = true;
    }

    /// <summary>
    /// Zwraca wpis polecony danym ID.
    /// </summary>
    /// <param name="id">ID poszukiwanego wpsu.</param>
    /// <returns>Wpis z pliku TSV.</returns>
    TSVData RubberBandingEntry(int id)
    {
        // Every rubber banding getter goes through this; First throws when the stage ID is absent.
        return _RubberBandingData.First(md => md.ID == id);
    }
    #endregion

    #region Score Data

    public void GenerateScoreData(string url)
    {
        if (url == string.Empty)
        {
            LoadFromResources(_ScoreFileName, out _ScoreData);

        }
        else
        {
            StartCoroutine("LoadScoreData", url);
        }


    }

    IEnumerator LoadScoreData(string url)
    {
        yield return StartCoroutine(LoadURL(string.Format(url, _ScoreGID)));

        if (string.IsNullOrEmpty(_WWW.error))
        {
            LoadFromWWW(_ScoreFileName, out _ScoreData);
        }
        else
        {
            LoadFromFile(_ScoreFileName, out _ScoreData);
        }
    }

    /// <summary>
    /// The row is chosen by (int)Global.playModeType, so every score value below follows the
    /// current mode.
    /// </summary>
    TSVData ScoreDataEntry
    {
        get { return _ScoreData.First(sd => sd.ID == (int)Global.playModeType); }
    }
    
    public int SpeedScoreX
    {
        get { return ScoreDataEntry.GetInt("speed_score_x"); }
    }
    
    public int SpeedScoreY
    {
        get { return ScoreDataEntry.GetInt("speed_score_y"); }
    }
    
    public int SpeedScoreZ
    {
        get { return ScoreDataEntry.GetInt("speed_score_z"); }
    }
    
    public int SpeedingX
    {
        get { return ScoreDataEntry.GetInt("speeding_x"); }
    }
    
    public int SpeedingE
    {
        get { return ScoreDataEntry.GetInt("speeding_e"); }
    }
    
    public int WrongWayR
    {
        get { return ScoreDataEntry.GetInt("wrong_way_r"); }
    }
    
    public int WrongWayT
    {
        get { return ScoreDataEntry.GetInt("wrong_way_t"); }
    }
    
    public int NearMissY
    {
        get { return ScoreDataEntry.GetInt("near_miss_y"); }
    }
    
    public int NearMissU
    {
        get { return ScoreDataEntry.GetInt("near_miss_u"); }
    }
    
    public int NearMissJ
    {
        get { return ScoreDataEntry.GetInt("near_miss_j"); }
    }
    
    public int OverTakeO
    {
        get { return ScoreDataEntry.GetInt("over_take_o"); }
    }
    
    public int OverTakeP
    {
        get { return ScoreDataEntry.GetInt("over_take_p"); }
    }
    
    public int OverTakeA
    {
        get { return ScoreDataEntry.GetInt("over_take_a"); }
    }
    
    public float ResetT
    {
        get { return ScoreDataEntry.GetFloat("reset_t"); }
    }
    #endregion

    #region Shop
    public void GenerateShopData(string url)
    {
        if (url == string.Empty)
        {
            LoadFromResources(_ShopFileName, out _ShopData);

        }
        else
        {
            StartCoroutine("LoadShopData", url);
        }
    }

    /// <summary>
    /// Finds the first shop row with any cell equal to inap_id, in any column, and returns that
    /// row's ID. First throws when no row matches.
    /// </summary>
    public int InapOrder(string inap_id)
    {
        return _ShopData.First(sd => sd.entries.FirstOrDefault(e => e.value == inap_id ) != null).ID;
    }

    TSVData ShopDataEntry(int inapID)
    {
        return _ShopData.First(sd => sd.ID == inapID);
    }

    public int HardAmount(int inapID)
    {
        return ShopDataEntry(inapID).GetInt("hard_amount");
    }

    public int SoftAmount(int inapID)
    {
        return ShopDataEntry(inapID).GetInt("soft_amount");
    }

    public string MoneyCostString(int inapID)
    {
        return ShopDataEntry(inapID).GetString("cost_money");
    }

    /// <summary>
    /// The flag pairs give three cases. double_cash 1 with no_ads 0 → IsDoubleCash; no_ads 1 with
    /// double_cash 0 → IsNoAds; both 1 → IsDoubleCashAndNoAds. At most one of the three is true for
    /// a row.
    /// </summary>
    public bool IsDoubleCash(int inapID)
    {
        return ShopDataEntry(inapID).GetInt("double_cash") == 1 && ShopDataEntry(inapID).GetInt("no_ads") == 0 ? true : false;
    }

    public bool IsNoAds(int inapID)
    {
        return ShopDataEntry(inapID).GetInt("no_ads") == 1 && ShopDataEntry(inapID).GetInt("double_cash") == 0 ? true : false;
    }

    public bool IsDoubleCashAndNoAds(int inapID)
    {
        return ShopDataEntry(inapID).GetInt("no_ads") == 1 && ShopDataEntry(inapID).GetInt("double_cash") == 1 ? true : false;
    }

    public int SKUProduktID(int inapID)
    {
        return ShopDataEntry(inapID).GetInt("sku_product_id");
    }

    public int LabelID(int id)
    {
        return ShopDataEntry(id).GetInt("label");
    }
    IEnumerator LoadShopData(string url)
    {
        yield return StartCoroutine(LoadURL(string.Format(url, _ShopGID)));

        if (string.IsNullOrEmpty(_WWW.error))
        {
            LoadFromWWW(_ShopFileName, out _ShopData);
        }
        else
        {
            LoadFromFile(_ShopFileName, out _ShopData);
        }
    }
	#endregion
	
    #region Shop Bundle
    public void GenerateShopBundleData(string url)
    {
        if (url == string.Empty)
        {
            LoadFromResources(_ShopBundleFileName, out _ShopBundleData);

        }
        else
        {
            // The string must match the coroutine name LoadhopBundleData.
            StartCoroutine("LoadhopBundleData", url);
        }
    }

    IEnumerator LoadhopBundleData(string url)
    {
        yield return StartCoroutine(LoadURL(string.Format(url, _ShopBundleGID)));

        if (string.IsNullOrEmpty(_WWW.error))
        {
            LoadFromWWW(_ShopBundleFileName, out _ShopBundleData);
        }
        else
        {
            LoadFromFile(_ShopBundleFileName, out _ShopBundleData);
        }
    }
    
    TSVData ShopBundleDataEntry(int inapID)
    {
        return _ShopBundleData.First(sd => sd.ID == inapID);
    }
    
    /// <summary>
    /// Looks up a row by ID, while CreateShopItemParameters stores the row's list position in lp.
    /// </summary>
    public ShopItemParameters GetItemShop(int id)
    {
        TSVData data = ShopBundleDataEntry(id);
        return CreateShopItemParameters(data);
    }
    
    /// <summary>
    /// Copies one bundle row into ShopItemParameters. Columns missing from the row read as "0" or
    /// 0.
    /// </summary>
    public ShopItemParameters CreateShopItemParameters(TSVData data)
    {
        ShopItemParameters item = new ShopItemParameters();
        // lp is the row's list position, or -1 if data is not in the list.
        item.lp = _ShopBundleData.IndexOf(data);
        item.iap_id = data.GetString("iap_id");
        item.sprite_soft = data.GetInt("sprite_soft");
        item.soft_amount = data.GetInt("soft_amount");
        item.sprite_hard = data.GetInt("sprite_hard");
        item.hard_amount = data.GetInt("hard_amount");
        item.case_id = data.GetInt("case_id");
        item.vip_points_amount = data.GetInt("vip_points_amount");
        item.min_session = data.GetInt("min_session");
        item.min_games = data.GetInt("min_games");
        item.starter_pack_stage_id = data.GetInt("starter_pack_stage_id");
        item.pack_duration = data.GetInt("pack_duration");
        item.old_price = data.GetFloat("old_price");
        item.cost_money_offline = data.GetFloat("cost_money_offline");
        item.label = data.GetInt("label");
        item.description = data.GetString("Description");
        item.title = data.GetString("Title");
        item.title_translation = data.GetString("title_translation");
        // Only the exact value "c" marks a consumable; anything else, including the "0" stored for
        // an empty cell, gives NonConsumable.
        item.consumable = data.GetString("consumable") == "c" ? ProductType.Consumable : ProductType.NonConsumable;
        item.bundleID = data.GetString("Bundle ID");
        item.entry_iap = data.GetInt("entry_iap") == 1 ? true : false;
        // Values other than "0" to "3" leave shop_bookmark at ShopItemParameters' default.
        switch (data.GetString("shop_bookmark"))
        {
            case "0": item.shop_bookmark = ShopItemTabs.hard; break;
            case "1": item.shop_bookmark = ShopItemTabs.soft; break;
            case "2": item.shop_bookmark = ShopItemTabs.special_pack; break;
            case "3": item.shop_bookmark = ShopItemTabs.casePack; break;
        }
        int car = data.GetInt("car_model_id");
        item.SetCar(car);
        return item;
    }

    /// <summary>
    /// SingleOrDefault throws when two rows share the bundle. A missing bundle passes null to
    /// CreateShopItemParameters, which throws on it. The catch turns both cases into null.
    /// </summary>
    public ShopItemParameters GetItemBundle(string bundle)
    {
        try
        {
            TSVData data = _ShopBundleData.SingleOrDefault(x => x.GetString("Bundle ID") == bundle);
            return CreateShopItemParameters(data);
        }
        catch
        {
            return null;
        }
    }

    public ShopItemParameters GetFreeCase()
    {
        // LoadFile stores empty cells as "0", so a loaded row never has an empty Bundle ID; the
        // free case is the row whose Bundle ID is "0". Unlike GetItemBundle there is no catch, so
        // a duplicate throws.
        TSVData data = _ShopBundleData.SingleOrDefault(x => x.GetString("Bundle ID") == string.Empty || x.GetString("Bundle ID") == "0");
        return CreateShopItemParameters(data);
    }

    /// <summary>
    /// Calls GetItemShop with 0 to Count−1, and that looks up by ID, so bundle IDs must run from 0
    /// with no gaps.
    /// </summary>
    public List<ShopItemParameters> GetAllItemsShop()
    {
        List<ShopItemParameters> l = new List<ShopItemParameters>();
        for (int i = 0; i < _ShopBundleData.Count; i++)
        {
            l.Add(GetItemShop(i));
        }
        return l;
    }
    #endregion
	
    #region Sku Data
    
    public void GenerateSKUData(string url)
    {
        if (url == string.Empty)
        {
            LoadFromResources(_SkuFileName, out _SKUData);

        }
        else
        {
            StartCoroutine("LoadSKUData", url);
        }


    }
    
    public float IAPPrice(string iapID)
    {
        return SKUEntry(iapID).GetFloat("iap_price");
    }
    
    IEnumerator LoadSKUData(string url)
    {
        yield return StartCoroutine(LoadURL(string.Format(url, _SKUGID)));

        if (string.IsNullOrEmpty(_WWW.error))
        {
            LoadFromWWW(_SkuFileName, out _SKUData);
        }
        else
        {
            LoadFromFile(_SkuFileName, out _SKUData);
        }
    }
    
    TSVData SKUEntry(int id)
    {
        return _SKUData.First(md => md.ID == id);
    }
    /// <summary>
    /// Compares the stored iap_id with the lowercased argument, so the table must hold iap_ids in
    /// lowercase. First throws when nothing matches.
    /// </summary>
    TSVData SKUEntry(string iapID)
    {
        return _SKUData.First(skud => skud.GetString("iap_id").Equals(iapID.ToLower()));
    }
    #endregion

    #region Stage Difficulty
    public void GenerateStageDifficultyData(string url)
    {
        if (url == string.Empty)
        {
            LoadFromResources(_StageDifficultyFileName, out _StageDifficultyData);
        
        }
        else
        {
            StartCoroutine (LoadStageDifficultyData (url));
        }
        
    }

    /// <summary>
    /// Casts stage_mode straight to the enum, so the table's numbers must follow the enum's values.
    /// </summary>
    public Global.PlayModeType StagePlayMode(int stageID)
    {
        return (Global.PlayModeType)StageDifficultyEntry(stageID).GetInt("stage_mode");
    }

    public Global.SceneType StageSceneType(int stageID)
    {
        return (Global.SceneType)StageDifficultyEntry(stageID).GetInt("stage_map_id");
    }

    public float StageInitTime(int stageID)
    {
        return StageDifficultyEntry(stageID).GetFloat("stage_starting_time");
    }


    public int GetObjectiv(int stageID) { return StageDifficultyEntry(stageID).GetInt("obj_id"); }

    public int GetObjectiveType(int stageID) { return StageDifficultyEntry(stageID).GetInt("type_obj"); }

    /// <summary>
    /// Zapisuje w tablicy id rowerów którzy będą wjeżdżać
    /// </summary>
    public int[] GetObjectivesIDAI(int stageID)
    {
        // Parses the ';' list without dropping empty parts, so an empty part makes int.Parse
        // throw.
        var a = StageDifficultyEntry(stageID).GetString("id_ai_new");
        return a.Split(';').Select(int.Parse).ToArray();
    }

    // <summary>
    // zwracam dane dotyczące aktywcaji Ai płynącego za graczem
    // </summary>
    public bool GetObjectivesAiEnable(int stageID)
    {
        
	        return StageDifficultyEntry(stageID).GetInt("ai_enable") == 1;

    }
    /// <summary>
    /// zwraca dystans wyścigu
    /// </summary>
    public float StageFinishDistance(int stageID) { return StageDifficultyEntry(stageID).GetFloat("finish_distance"); }

    /// <summary>
    /// zapisuje Timegatesy jeżeli takowe istnieją
    /// </summary>
    public float[] TimeGatesDistances(int stageID) { return StageDifficultyEntry(stageID).GetFloats("timepoint_distance"); }

    /// <summary>
    /// ilość zyskanego czasu do licznika po przejechaniu danych punktów kontrolnych
    /// </summary>
    public float[] TimeGateBonus(int stageID) { return StageDifficultyEntry(stageID).GetFloats("timepoint_time"); }

    /// <summary>
    /// ilość softu za obejrzenie video AD dla trybu story mode
    /// </summary>
    public int VideoAdSoftStory(int stageID) { return StageDifficultyEntry(stageID).GetInt("video_ad_soft_story"); }

    /// <summary>
    /// sprawdza czy daemy etap umożliwia graczowi kontynuwoanie rozgrgyki
    /// </summary>
    public bool CanVideoRevive(int stageID) { return StageDifficultyEntry(stageID).GetInt("video_continue_condition") == 1; }
    
    /// <summary>
    /// hardy za kontynuację dla danego etapu
    /// </summary>
    public int ReviveHardCost(int stageID) { return StageDifficultyEntry(stageID).GetInt("premium_continuation_cost"); }

    /// <summary>
    /// zwraca bonusowy czas dostępny dla gracza w trakcie gdy jego czas na ukonczneie etapu sie skończył
    /// </summary>
    public int StageReviveTime(int stageID) { return StageDifficultyEntry(stageID).GetInt("stage_additional_time"); }

    /// <summary>
    /// zwraca typ Objective
    /// </summary>
    public int GetBonusObjectiv(int stageID) { return StageDifficultyEntry(stageID).GetInt("bonus_obj_id"); }

    /// <summary>
    /// zwraca rekomendowany gear
    /// </summary>
    public int StageGearRecommended(int stageID) { return StageDifficultyEntry(stageID).GetInt("stage_power"); }

    /// <summary>
    /// zwraca pore rozgrywki na daemym etapie
    /// </summary>
    public int GetTimeOfDay(int stageID) { return StageDifficultyEntry(stageID).GetInt("time_of_day"); }

    /// <summary>
    /// zwraca część pogody jeżeli taka jest przewidziana 
    /// </summary>
    public int GetWeatherID(int stageID) { return StageDifficultyEntry(stageID).GetInt("weather_stage"); }

    /// <summary>
    /// zwraca typ trybu multiplayera
    /// </summary>
    public int GetMultiplayerID(int stageID) { return StageDifficultyEntry(stageID).GetInt("mltiplayer_id"); }
	
	/// <summary>
	/// sprawdza koszt pominięcia etapu
	/// </summary>
	public int GetSkipCost(int StageID) { return StageDifficultyEntry(StageID).GetInt("hard_skip_cost"); }
	
	/// <summary>
	/// sprawdza czas pokazania przycisku pominięcia etapu
	/// </summary>
	public int GetSkipTime(int StageID) { return StageDifficultyEntry(StageID).GetInt("popup_skip_time"); }

    /// <summary>
    /// sprawdza do jakiego tierraga należy trasa
    /// </summary>
    public int GetTier(int stageID) { return StageDifficultyEntry(stageID).GetInt("tier_id"); }

	IEnumerator LoadStageDifficultyData(string url)
    {
        yield return StartCoroutine(LoadURL(string.Format(url,_StageDifficultyGID)));

        if (string.IsNullOrEmpty(_WWW.error))
        {
            LoadFromWWW(_StageDifficultyFileName, out _StageDifficultyData);
        }
        else
        {
            LoadFromFile(_StageDifficultyFileName, out _StageDifficultyData);
        }
    }
    
    /// <summary>
    /// Every stage getter goes through this; First throws when the stage ID is absent.
    /// </summary>
    TSVData StageDifficultyEntry(int id)
    {
        return _StageDifficultyData.First(md => md.ID == id);
    }
    
    /// <summary>
    /// This is the number of rows, which matches the highest stage ID only when IDs are contiguous.
    /// </summary>
    public int StagesCount
    {
        get { return _StageDifficultyData.Count; }
    }
    
    #endregion

    #region Stage Missions
    public void GenerateStageMissionsData(string url)
    {
        if (url == string.Empty)
        {
            LoadFromResources(_StageMissionsFileName, out _StageMissionsData);

        }
        else
        {
            StartCoroutine("LoadStageMissionsData", url);
        }
    }
    
    /// <summary>
    /// Builds a StageMission from the type, the target and the reward; the row is looked up once
    /// for each value.
    /// </summary>
    public StageMission MissionOvertake(int stageID)
    {
        return new StageMission(MissionType.OVERTAKE, StageMissionsEntry(stageID).GetInt("overtake_mission"), StageMissionsEntry(stageID).GetInt("overtake_mission_reward"));
    }


    public StageMission MissionOneWheel(int stageID)
    {
        return new StageMission(MissionType.ONE_WHEEL, StageMissionsEntry(stageID).GetInt("one_wheel_mission"), StageMissionsEntry(stageID).GetInt("one_wheel_mission_reward"));
    }

    public StageMission MissionWrongWay(int stageID)
    {
        // The wrong-way target is read as a float, unlike the int targets of the other missions.
        return new StageMission(MissionType.WRONG_WAY, StageMissionsEntry(stageID).GetFloat("wrong_way_mission"), StageMissionsEntry(stageID).GetInt("wrong_way_mission_reward"));
    }


    IEnumerator LoadStageMissionsData(string url)
    {
        yield return StartCoroutine(LoadURL(string.Format(url,_StageMissionsGID)));

        if (string.IsNullOrEmpty(_WWW.error))
        {
            LoadFromWWW(_StageMissionsFileName, out _StageMissionsData);
        }
        else
        {
            LoadFromFile(_StageMissionsFileName, out _StageMissionsData);
        }
    }
    
    TSVData StageMissionsEntry(int id)
    {
        return _StageMissionsData.First(md => md.ID == id);
    }
    
    #endregion

    #region Stage Objectives
    public void GenerateStageObjectivesData(string url)
    {
        if (url == string.Empty)
        {
            LoadFromResources(_StageObjectivesFileName, out _StageObjectivesData);
        
        }
        else
        {
            StartCoroutine("LoadStageObjectivesData", url);
        }
    }
    
    
    IEnumerator LoadStageObjectivesData(string url)
    {
        yield return StartCoroutine(LoadURL(string.Format(url,_StageObjectivesGID)));

        if (string.IsNullOrEmpty(_WWW.error))
        {
            LoadFromWWW(_StageObjectivesFileName, out _StageObjectivesData);
        }
        else
        {
            LoadFromFile(_StageObjectivesFileName, out _StageObjectivesData);
        }
    }
    
    TSVData Objectives(int id)
    {
        // Every objective getter goes through this; First throws when the ID is absent.
        return _StageObjectivesData.First(md => md.ID == id);
    }
    
    
    public int GetObjectivesType(int ID) { return Objectives(ID).GetInt("type_obj"); }

    public int GetObjectivesAICount(int ID) { return Objectives(ID).GetInt("ai_count"); }

    public int GetNearMissCount(int ID) { return Objectives(ID).GetInt("near_miss_count"); }

    /// <summary>False dla wyścigu bez trafic</summary>
    public bool GetTrafficEnable(int ID) { return Objectives(ID).GetInt("traffic_enable") == 1 ? true : false; }
	
	/// <summary>
	/// zwraca czas startu eliminacji
	/// </summary>
	public int GetStartEliminationTime(int ID) { return Objectives(ID).GetInt("time_eliminaiton_start"); }
	
	/// <summary>
	/// zwraca czas czas  s co ile rowerów znika
	/// </summary>
	public int GetNextEliminationTime(int ID) { return Objectives(ID).GetInt("time_elimination_next"); }
    #endregion

    #region Stage Objectives Bonus
    public void GenerateStageObjectivesBonusData(string url)
    {
        if (url == string.Empty)
        {
            LoadFromResources(_StageObjectivesBonusFileName, out _StageObjectivesBonusData);
        
        }
        else
        {
            StartCoroutine("LoadStageObjectivesBonusData", url);
        }
    }
    
    
    IEnumerator LoadStageObjectivesBonusData(string url)
    {
        yield return StartCoroutine(LoadURL(string.Format(url,_StageObjectivesBonusGID)));

        if (string.IsNullOrEmpty(_WWW.error))
        {
            LoadFromWWW(_StageObjectivesBonusFileName, out _StageObjectivesBonusData);
        }
        else
        {
            LoadFromFile(_StageObjectivesBonusFileName, out _StageObjectivesBonusData);
        }

    }

    TSVData ObjectivesBonus(int id)
    {
        // Every bonus objective getter goes through this; First throws when the ID is absent.
        return _StageObjectivesBonusData.First(md => md.ID == id);
    }
    
    public int GetBonusObjType(int ID) { return ObjectivesBonus(ID).GetInt("bonus_obj_type"); }

    public int GetObjAmount(int ID) { return ObjectivesBonus(ID).GetInt("obj_amount"); }

    public int GetBonusObjReward(int ID) { return ObjectivesBonus(ID).GetInt("bonus_obj_reward"); }
    #endregion

    #region Stage Stars
    public void GenerateStageStarsData(string url)
    {
        if (url == string.Empty)
        {
            LoadFromResources(_StageStarsFileName, out _StageStarsData);
        
        }
        else
        {
            StartCoroutine("LoadStageStarsData", url);
        }
    }
    
    /// <summary>
    /// Checks from three stars down, each test strictly greater. With thresholds 30/20/10, timeLeft
    /// 25 gives 2, exactly 30 also gives 2, and 10 or less gives 0.
    /// </summary>
    public int GetStars(int stageID, float timeLeft)
    {
        if (timeLeft > StageStarsEntry(stageID).GetFloat("three_time_star"))
        {
            return 3;
        }
        if (timeLeft > StageStarsEntry(stageID).GetFloat("two_star_time"))
        {
            return 2;
        }
        if (timeLeft > StageStarsEntry(stageID).GetFloat("one_star_time"))
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Zwraca reward dla ilości gwiazdek w pierwszym wyścigu
    /// </summary>
    public int GetReward(int stageID, int starsCount)
    {
        // Any starsCount outside 1 to 3 returns 0.
        if (starsCount == 3)
        {
            return StageStarsEntry(stageID).GetInt("three_star_reward");
        }
        
        if (starsCount == 2)
        {
            return StageStarsEntry(stageID).GetInt("two_star_reward");
        }
        
        if (starsCount == 1)
        {
            return StageStarsEntry(stageID).GetInt("one_star_reward");
        }

        return 0;
    }
    
    /// <summary>
    /// Zwraca reward dla ilości gwiazdek w wyścigu powtórzenia rywalizacji
    /// </summary>
    public int GetRewardForRepeating(int stageID, int starsCount)
    {
        // Same rule as GetReward, using the repeat_ columns.
        if (starsCount == 3)
        {
            return StageStarsEntry(stageID).GetInt("repeat_three_star_reward");
        }
        
        if (starsCount == 2)
        {
            return StageStarsEntry(stageID).GetInt("repeat_two_star_reward");
        }
        
        if (starsCount == 1)
        {
            return StageStarsEntry(stageID).GetInt("repeat_one_star_reward");
        }

        return 0;
    }


    IEnumerator LoadStageStarsData(string url)
    {
        yield return StartCoroutine(LoadURL(string.Format(url,_StageStarsGID)));

        if (string.IsNullOrEmpty(_WWW.error))
        {
            LoadFromWWW(_StageStarsFileName, out _StageStarsData);
        }
        else
        {
            LoadFromFile(_StageStarsFileName, out _StageStarsData);
        }
    }
    
    TSVData StageStarsEntry(int id)
    {
        return _StageStarsData.First(md => md.ID == id);
    }
    
    #endregion
	
    #region Starter Packs
    
    public void GenerateStarterPacksData(string url)
    {
        if (url == string.Empty)
        {
            // GeneratePacksList runs after parsing, so the typed pack list follows every load.
            LoadFromResources(_StarterPackFileName, out _StarterPacksData, GeneratePacksList);
        
        }
        else
        {
            StartCoroutine("LoadStarterPacksData", url);
        }
    }
    
    public StarterPack GetAvailablePack()
    {
        // Nothing to offer until GeneratePacksList has produced at least one pack.
        if(_StarterPacksList.Count == 0)
        {
            return null;
        }

        // SetHideDate stores a pack ID. Subtracting one turns it into a list index, which assumes
        // the pack with ID n sits at index n − 1. The default 0 becomes −1, meaning no pack has
        // been shown.
        int shownPackId = PlayerPrefs.GetInt("shownPackId", 0) - 1;
        StarterPack availablePack = null;
        // Lowered here and raised again in the filter, so the filter compares against the stored
        // value unchanged.
        int storyProgress = PlayerPrefs.GetInt("storyProgress", 0) - 1;
        int lastpackId = PlayerPrefs.GetInt("lastPackId", 0);
        
        // A pack is eligible when its car is not yet owned, the session, race and story-progress
        // minimums are met, and its ID is above lastPackId. The list is sorted newest first.
        List<StarterPack> avilablePacks = new List<StarterPack>(
            _StarterPacksList.FindAll(
                spl => !CarInfo.IsAvailable(CarsData.instance.cars[spl.CarOrder])
                && spl.MinimalSessions <= Global.SessionsCount 
                && spl.MinimalRaces <= Global.RacesPlayed 
                && spl.MinimalStageUnlocked <= (storyProgress+1) 
                && spl.ID > lastpackId)
            .OrderByDescending(spl => spl.ID)
        );
        
        var lastIap = avilablePacks.FirstOrDefault();

        if (shownPackId < _StarterPacksList.Count)
        {
            // With no pack shown yet, start from the newest eligible pack; otherwise start from
            // the pack shown before.
            availablePack = shownPackId == -1 ? lastIap : _StarterPacksList[shownPackId];
            
            // If that pack's car is already owned, scan forward from the shown index for the first
            // pack whose car is still missing. When none is found, this part offers nothing.
            if (availablePack != null && CarInfo.IsAvailable(CarsData.instance.cars[availablePack.CarOrder]))
            {
                bool hasOtherPack = false;
                for (int i = shownPackId; i < _StarterPacksList.Count; i++)
                {
                    availablePack = _StarterPacksList[i];
                    if (!CarInfo.IsAvailable(CarsData.instance.cars[availablePack.CarOrder]))
                    {
                        hasOtherPack = true;
                        break;
                    }
                }

                if (hasOtherPack == false)
                {
                    availablePack = null;
                }
            }
        }

        // A newer eligible pack wins over the stored one. With stored shown ID 2 and eligible IDs
        // 3 and 5, pack 5 is returned.
        if (lastIap != null && (availablePack == null || lastIap.ID > availablePack.ID))
        {
            availablePack = lastIap;
        }

        if (availablePack != null)
        {
            // Side effect: every call that returns a pack writes PlayerPrefs and may create a
            // notification through SetHideDate.
            availablePack.SetHideDate();
        }
        
        return availablePack;
    }

    /// <summary>
    /// id is a list index: an index at or past Count gives null.
    /// </summary>
    public StarterPack GetAvailablePack(int id)
    {
        if(_StarterPacksList.Count <= id)
        {
            return null;
        }
        return _StarterPacksList[id];
    }

    IEnumerator LoadStarterPacksData(string url)
    {
        // Cleared before the download, so IsPackListReady stays false until GeneratePacksList runs
        // again.
        _StarterPacksReady = false;
        yield return StartCoroutine(LoadURL(string.Format(url,_StarterPackGID)));

        if (string.IsNullOrEmpty(_WWW.error))
        {
            LoadFromWWW(_StarterPackFileName, out _StarterPacksData, GeneratePacksList);
        }
        else
        {
            LoadFromFile(_StarterPackFileName, out _StarterPacksData, GeneratePacksList);
        }
    }

    /// <summary>
    /// Rebuilds the typed list from the raw rows. IAPPrice searches the SKU table, which must
    /// already hold each pack's iap_id, or First throws.
    /// </summary>
    private void GeneratePacksList()
    {
        _StarterPacksList.Clear();
        
        foreach(TSVData spd in _StarterPacksData)
        {
            StarterPack sp = new StarterPack();
            sp.ID = spd.ID;
            sp.MinimalSessions = spd.GetInt("min_session");
            sp.MinimalRaces = spd.GetInt("min_games");
            sp.MinimalStageUnlocked = spd.GetInt("starter_pack_stage_id");
            sp.Balance = spd.GetFloat("min_game_balance");
            // pack_duration is in hours: 48 gives a two-day window.
            sp.DisplayDuration = new TimeSpan(spd.GetInt("pack_duration"), 0, 0);
            sp.CarOrder = spd.GetInt("car_model_id");
            sp.ExtraLife = spd.GetInt("extra_life_amount");

            sp.DoubleCash = spd.GetInt("double_cash");
            sp.NoAds = spd.GetInt("no_ads");
            sp.NearMissBonus = spd.GetFloat("near_miss_bonus_amount");

            sp.SpeedingBonus = spd.GetFloat("speeding_bonus_amount");
            sp.WrongWayBonus = spd.GetFloat("wrong_way_amount");
            sp.CashAmount = spd.GetInt("cash_amount");
            sp.SKU = spd.GetString("pack_sku");
            sp.IAPID = spd.GetString("iap_id");
            sp.Price = IAPPrice(sp.IAPID);
            sp.HardAmount = spd.GetInt("premium_amount");
            
            _StarterPacksList.Add(sp);
        }
        // Set only after every row has been converted, so a true flag means the list is complete.
        _StarterPacksReady = true;
    }
    
    TSVData StarterPacksEntry(int ID)
    {
        return _StarterPacksData.First(spd => spd.ID == ID);
    }
    
    private bool _StarterPacksReady = false;

    public bool IsPackListReady
    {
        get { return _StarterPacksReady; }
    }
	#endregion

	#region Steering
	public void GenerateSteeringData(string url)
    {
        if (url == string.Empty)
        {
            LoadFromResources(_SteeringFileName, out _SteeringData, () => 
			{ 
				_IsSteeringReady = true; 
			});
        
        }
        else
        {
            StartCoroutine("LoadSteeringData", url);
        }
    }

    /// <summary>
    /// velocity lists the gear boundaries, so "0;40;80;120" gives 3 gears.
    /// </summary>
    public int GetGearsCount(int carID)
    {
        return SteeringDataEntry(carID).GetValuesCount("velocity") - 1;
    }

    public float GetTurnSpeed(int carID)
    {
        return SteeringDataEntry(carID).GetFloat("turn_speed");
    }

    public float GetTurnSpeed(int carID, int level)
    {
        return SteeringDataEntry(carID).GetFloatFromSplit("turn_speed", level);
    }

    /// <summary>
    /// Gear g spans velocity[g] to velocity[g+1]. With "0;40;80;120", gear 1 runs from 40 to 80.
    /// The min clamps the gear to 0..3, and the max clamps through GetIntFromSplit, so gear 3 gives
    /// 120 for both.
    /// </summary>
    public int GetVelocityMin(int carID, int gearID)
    {
        gearID = Mathf.Clamp(gearID, 0, GetGearsCount(carID));
        return SteeringDataEntry(carID).GetIntFromSplit("velocity", gearID);
    }

    public int GetVelocityMax(int carID, int gearID)
    {
        return SteeringDataEntry(carID).GetIntFromSplit("velocity", gearID + 1);
    }

    public int GetVelocityCarsMax(int carID)
    {
        return SteeringDataEntry(carID).GetIntFromSplit("velocity", 100);
    }

    public float GetTimeToMax(int carID, int gearID)
    {
        return SteeringDataEntry(carID).GetFloatFromSplit("time_to_max", gearID);
    }

    public float GetTimeToMaxLast(int carID)
    {
        return SteeringDataEntry(carID).GetFloatFromSplit("time_to_max", 100);
    }

    public int GetBrakeVelocityMin(int carID)
    {
        return SteeringDataEntry(carID).GetIntFromSplit("brake_vel", 0);
    }

    public int GetBrakeVelocityMax(int carID)
    {
        return SteeringDataEntry(carID).GetIntFromSplit("brake_vel", 100);
    }

    public int GetBrakeVelocity(int carID, int level)
    {
        return SteeringDataEntry(carID).GetIntFromSplit("brake_vel", level);
    }

    public float GetBrakeTime(int carID)
    {
        return SteeringDataEntry(carID).GetFloat("time_to_brake");
    }
    
    /// <summary>
    /// Wyszukuje odpowiadającą konfigurację dla danego motocykla.
    /// </summary>
    /// <param name="carID">Id motocykla</param>
    /// <returns>Konfiguracja handlingu motocykla</returns>
    TSVData SteeringDataEntry(int carID)
    {
        // One car has a row per steering type. PlayerPrefs "steering" (default 0) picks the row,
        // and First throws when that pair is missing.
        return _SteeringData.First(sd => sd.ID == carID && sd.GetInt("steering_type") == PlayerPrefs.GetInt("steering", 0));
    }

    IEnumerator LoadSteeringData(string url)
    {
        // Cleared first, so readers wait while a download may replace the table; each branch sets
        // it back through its callback.
        _IsSteeringReady = false;
        yield return StartCoroutine(LoadURL(string.Format(url,_SteeringGID)));

        if (string.IsNullOrEmpty(_WWW.error))
        {
            LoadFromWWW(_SteeringFileName, out _SteeringData, () => 
			{ 
				_IsSteeringReady = true; 
			});
        }
        else
        {
            LoadFromFile(_SteeringFileName, out _SteeringData, () => _IsSteeringReady = true);
        }


    }

    public bool IsSteeringDataReady
    {
        get { return _IsSteeringReady; }
    }
    #endregion

    #region Traffic

	public void GenerateTrafficData(string url)
	{
		if (url == string.Empty)
		{
			LoadFromResources(_TrafficFileName, out _TrafficData);
		}
		else
		{
			StartCoroutine("LoadTrafficData", url);
		}
	}

	public int GetSpawnModNum(int ID = 0)
	{
		return GetTrafficEntry(ID).GetInt("car_spawn_mod_num");
	}

	public float GetSpawnChanceMod(int ID = 0)
	{
		return GetTrafficEntry(ID).GetFloat("car_spawn_chance_mod");
	}

    /// <summary>
    /// Uses only the first spawn entry's thresholds. Speed at or below periodDiffSpeed gives
    /// spawnTime1, above periodDiffSpeed2 gives spawnTime3, and between gives spawnTime2. With
    /// 100/130 and 0.5/0.3/0.25, speed 120 gives 0.3. CreateSpawnCarsTable must run first.
    /// </summary>
    public float GetSpawnPeriod(int currentSpeed)
    {
        return (currentSpeed > SpawnCarsList[0].periodDiffSpeed) ? ((currentSpeed > SpawnCarsList[0].periodDiffSpeed2) ? SpawnCarsList[0].spawnTime3 : SpawnCarsList[0].spawnTime2) : SpawnCarsList[0].spawnTime1;
    }

	/// <summary>
	/// GetTrafficEntry gives null for a missing ID and mode pair; this returns 0 in that case.
	/// </summary>
	public float GetSpawnChance(int ID = 0)
	{
		if (GetTrafficEntry(ID) == null)
		{
			return 0;
		}
		return GetTrafficEntry(ID).GetFloat("spawn_chance");
	}

	/// <summary>
	/// Rebuilds the spawn list for the current mode and resets every counter. In free mode, times
	/// and distances are multiplied by 1.5 minus the traffic setting. The default 0.5 gives ×1, 1.0
	/// gives ×0.5 and 0 gives ×1.5.
	/// </summary>
	public void CreateSpawnCarsTable()
	{
		SpawnCarsList.Clear();
		float multiTime = Global.playModeType == Global.PlayModeType.free_mode ? 1.5f - PlayerPrefs.GetFloat("traffic", 0.5f) : 1;
		float multiDist = Global.playModeType == Global.PlayModeType.free_mode ? 1.5f - PlayerPrefs.GetFloat("traffic", 0.5f) : 1;
		// Keeps only rows whose race_mode equals the current mode, in table order; their list
		// positions are the values GetCarIDToSpawn returns.
		foreach (TSVData data in _TrafficData)
		{
			if (data.GetInt("race_mode") == (int)Global.playModeType)
			{
				SpawningCar spawningCar = new SpawningCar();
				spawningCar.defaultSpawnChance = data.GetFloat("spawn_chance");
				spawningCar.spawnModNum = data.GetInt("car_spawn_mod_num");
				spawningCar.spawnChanceMod = data.GetFloat("car_spawn_chance_mod");
                spawningCar.counter = 0;
                spawningCar.distanceDiffSpeed = data.GetInt("car_spawn_mod_speed");
                spawningCar.spawnDistanceMod1 = multiDist * data.GetFloat("car_spawn_distance");
                spawningCar.spawnDistanceMod2 = multiDist * data.GetFloat("car_spawn_distance2");
                spawningCar.periodDiffSpeed = data.GetInt("spawn_period_mod_speed");
                spawningCar.periodDiffSpeed2 = data.GetInt("spawn_period_mod_speed2");
                spawningCar.spawnTime1 = multiTime * data.GetFloat("spawn_period");
                spawningCar.spawnTime2 = multiTime * data.GetFloat("spawn_period2");
                spawningCar.spawnTime3 = multiTime * data.GetFloat("spawn_period3");
                spawningCar.isTruck = (data.GetInt("truck") == 1);
                spawningCar.truckSpawnBlock = data.GetInt("truck_not_spawn");
                SpawnCarsList.Add(spawningCar);

            }
		}
	}

	/// <summary>
	/// Weighted random pick over the spawn list, returning a list position. randomNumber is
	/// compared with running sums of the chances, and a number above SpawnListTotalChance returns
	/// 0.
	/// </summary>
	public int GetCarIDToSpawn(float randomNumber)
	{
		if (randomNumber > SpawnListTotalChance)
		{
			return 0;
		}
		
        float sum = 0;
		int i = 0;

		int result = -1;

		foreach (SpawningCar sc in SpawnCarsList)
		{
            // Every entry, chosen or not, counts down once per call.
            sc.counter = Mathf.Max(0, sc.counter - 1);
            
            // Example: chances 0.5 and 0.3 with both counters at 0, and randomNumber 0.6. The
            // running sums are 0.5, then 0.8, so index 1 is chosen and its counter set to
            // spawnModNum.
            float chance = sc.counter == 0 ? sc.defaultSpawnChance : sc.spawnChanceMod;

            sum += chance;

			// result == -1 keeps the first hit. Later entries still count down and add to the sum,
			// but cannot replace it.
			if (chance > 0 && sum >= randomNumber && result == -1)
			{
                sc.counter = sc.spawnModNum;
				result = i;
			}
			else
            {
                i++;
            }
		}

        // Picking a truck blocks every truck, including the one picked, by setting their counters
        // to its truckSpawnBlock; this replaces the spawnModNum set above.
        if (SpawnCarsList[result].isTruck)
        {
            foreach (SpawningCar sc in SpawnCarsList)
            {
	            if (sc.isTruck)
	            {
		            sc.counter = SpawnCarsList[result].truckSpawnBlock;
	            }
            }
        }

		return result;
	}

	/// <summary>
	/// carID here is a spawn-list position, as returned by GetCarIDToSpawn.
	/// </summary>
	public float GetSpawnDistanceMod(int carID, int currentSpeed)
	{
        return currentSpeed > SpawnCarsList[carID].distanceDiffSpeed ? SpawnCarsList[carID].spawnDistanceMod2 : SpawnCarsList[carID].spawnDistanceMod1;
	}

	IEnumerator LoadTrafficData(string url)
	{
		yield return StartCoroutine(LoadURL(string.Format(url, _TrafficGID)));

		if (string.IsNullOrEmpty(_WWW.error))
		{
			LoadFromWWW(_TrafficFileName, out _TrafficData);
		}
		else
		{
			LoadFromFile(_TrafficFileName, out _TrafficData);
		}
	}

	/// <summary>
	/// Matches both the ID and the current mode; returns null when no row has both.
	/// </summary>
	private TSVData GetTrafficEntry(int ID = 0)
	{
		TSVData data = _TrafficData.FirstOrDefault(e => e.ID == ID && e.GetInt("race_mode") == (int)Global.playModeType);
		return data;
	}

	/// <summary>
	/// Reads row 0 whatever the current mode; the two properties below do the same.
	/// </summary>
	public float SpawnDistanceMod
	{
		get { return _TrafficData[0].GetFloat("car_spawn_distance"); }
	}

	public float PlayerSpeedSpawn
	{
		get { return _TrafficData[0].GetFloat("player_speed_spawn"); }
	}

	public float SpawnPeriod
	{
		get { return _TrafficData[0].GetFloat("spawn_period"); }
	}

	public int SpawnListSize
	{
		get { return SpawnCarsList.Count; }
	}
	/// <summary>
	/// counter ≤ 1 uses the default chance because GetCarIDToSpawn counts down before reading: a
	/// counter of 1 becomes 0 first. This total therefore matches what the next pick will sum.
	/// </summary>
	public float SpawnListTotalChance
	{
		get { return SpawnCarsList.Sum(c => c.counter <= 1 ? c.defaultSpawnChance : c.spawnChanceMod); }
	}
	#endregion
	
	#region Tutorial

    public void GenerateTutorialData(string url)
    {
        if (url == string.Empty)
        {
            LoadFromResources(_TutorialFileName, out _TutorialData);

        }
        else
        {
            StartCoroutine("LoadTutorialData", url);
        }


    }
    
    IEnumerator LoadTutorialData(string url)
    {
        yield return StartCoroutine(LoadURL(string.Format(url, _TutorialGID)));

        if (string.IsNullOrEmpty(_WWW.error))
        {
            LoadFromWWW(_TutorialFileName, out _TutorialData);
        }
        else
        {
            LoadFromFile(_TutorialFileName, out _TutorialData);
        }
    }
    
    /// <summary>
    /// All tutorial settings sit in row 0.
    /// </summary>
    TSVData TutorialDataEntry(int inapID)
    {
        return _TutorialData.First(sd => sd.ID == inapID);
    }

    public int GetTutmulti()
    {
        return TutorialDataEntry(0).GetInt("tut_multi");
    }

    public int GetTutDailyRewards()
    {
        return TutorialDataEntry(0).GetInt("tut_daily_rewards");
    }
    
    public int GetTutDailyMission()
    {
        return TutorialDataEntry(0).GetInt("tut_daily_mission");
    }
    
    #endregion

    #region Vip Mode Data

	    public void GenerateVipModeData(string url)
	    {
	        if (url == string.Empty)
	        {
	            LoadFromResources(_VipModeFileName, out _VipModeData);
	
	        }
	        else
	        {
	            StartCoroutine("LoadVipModeData", url);
	        }
	    }
	    
	    IEnumerator LoadVipModeData(string url)
	    {
	        yield return StartCoroutine(LoadURL(string.Format(url,_VipModeGID)));
	
	        if (string.IsNullOrEmpty(_WWW.error))
	        {
	            LoadFromWWW(_VipModeFileName, out _VipModeData);
	        }
	        else
	        {
	            LoadFromFile(_VipModeFileName, out _VipModeData);
	        }
	    }
	    
	    TSVData VipModeDataData(int lvl)
	    {
	        return _VipModeData.First(md => md.ID == lvl);
	    }

	    /// <summary>
	    /// The number of rows, which is the top level when levels are numbered contiguously.
	    /// </summary>
	    public int GetMaxLvlVipMode()
	    {
	        return _VipModeData.Count();
	    }
	    
	    
	    /// <summary>
	    /// length_and_time holds "distance;start time", so type 0 is the distance and type 1 the
	    /// start time.
	    /// </summary>
	    public int GetLengthAndTime(int lvl, int type)
	    {
	        return VipModeDataData(lvl).GetIntFromSplit("length_and_time", type);
	    }
	    
	    public int GetDistanceVipMode(int lvl)
	    {
	        return GetLengthAndTime(lvl, 0);
	    }
	    public int GetStartTimeVipMode(int lvl)
	    {
	        return GetLengthAndTime(lvl, 1);
	    }

	    public int GetAICountVipMode(int lvl)
	    {
	        return VipModeDataData(lvl).GetInt("ai_count");
	    }
	    
	    public int[] GetAIIDVipMode(int lvl)
	    {
	        // Parses id_ai_new without dropping empty parts, so an empty part makes int.Parse
	        // throw.
	        var a = VipModeDataData(lvl).GetString("id_ai_new").Split(';');
	        return a.Select(int.Parse).ToArray();
	    }
	    
	    public int GetVipModeOverallRangeMin(int lvl)
	    {
	        return VipModeDataData(lvl).GetIntFromSplit("overall_range_vip", 0);
	    }

	    public int GetVipModeOverallRangeMax(int lvl)
	    {
	        return VipModeDataData(lvl).GetIntFromSplit("overall_range_vip", 1);
	    }
	    
	    public int GetBaseSoftWinVipMode(int lvl)
	    {
	        return VipModeDataData(lvl).GetInt("base_soft_win");
	    }
	    
	    public int GetBaseSoftLoseVipMode(int lvl)
	    {
	        return VipModeDataData(lvl).GetInt("soft_lose");
	    }

	    public float GetSoftMultiplierVipMode(int lvl)
	    {
	        return VipModeDataData(lvl).GetFloat("soft_multiplier");
	    }

	    public int GetIDCurvedVipMode(int lvl)
	    {
	        return VipModeDataData(lvl).GetInt("id_curved");
	    }
    #endregion

    #region Vip Systemm
	    public void GenerateVipSystemData(string url)
	    {
	        if (url == string.Empty)
	        {
	            LoadFromResources(_VipSystemFileName, out _VipSystemData);
	
	        }
	        else
	        {
	            StartCoroutine("LoadVipSystemData", url);
	        }
	    }
	    
	    IEnumerator LoadVipSystemData(string url)
	    {
	        yield return StartCoroutine(LoadURL(string.Format(url,_VipSystemGID)));
	
	        if (string.IsNullOrEmpty(_WWW.error))
	        {
	            LoadFromWWW(_VipSystemFileName, out _VipSystemData);
	        }
	        else
	        {
	            LoadFromFile(_VipSystemFileName, out _VipSystemData);
	        }
	    }
	    TSVData VipSystemDataEntry(int inapID)
	    {
	        return _VipSystemData.First(sd => sd.ID == inapID);
	    }
	    
	    public VipModeLevel GetVipModeLevel(int level)
	    {
	        TSVData data = VipSystemDataEntry(level);
	        return CreateVipModeLvl(data);
	    }
	    
	    /// <summary>
	    /// Takes the first row, in list order, whose vip_cap is at least level. With caps 0, 100,
	    /// 300 and level 150, that is the 300 row. No match passes null to CreateVipModeLvl, which
	    /// throws on it.
	    /// </summary>
	    public VipModeLevel GetVipModeLevelCap(decimal level)
	    {
		    TSVData data = _VipSystemData.Where(x => x.GetInt("vip_cap") >= level).FirstOrDefault();
		    return CreateVipModeLvl(data);
	    }
	    
	    /// <summary>
	    /// Takes the row with the highest vip_cap not above the player's vip currency, cut to an
	    /// int. With caps 0, 100, 300 and a balance of 250, that is the 100 row.
	    /// </summary>
	    public VipModeLevel GetVipModeLevelCap()
	    {
		    int level = (int)ShopManager.instance.GetMoney(ShopManager.CurrencyType.vip);
		    TSVData data = _VipSystemData.Where(x => x.GetInt("vip_cap") <= level).OrderByDescending(x => x.GetInt("vip_cap")).FirstOrDefault();
		    return CreateVipModeLvl(data);
	    }
	    
	    public List<VipModeLevel> GetAllVipModeLevel()
	    {
	        return _VipSystemData.Select(x => CreateVipModeLvl(x)).ToList();
	    }

	    /// <summary>
	    /// id_vip is the row's list position, not its ID. Each flag is true only when its column is
	    /// exactly 1.
	    /// </summary>
	    VipModeLevel CreateVipModeLvl(TSVData data)
	    {
	        return new VipModeLevel
	        {
	            id_vip = _VipSystemData.IndexOf(data),
	            vip_cap = data.GetInt("vip_cap"),
	            free_box = data.GetInt("free_box") == 1 ? true : false,
	            bonus_purchase = data.GetInt("bonus_purchase"),
	            bonus_races = data.GetInt("bonus_races"),
	            no_ads = data.GetInt("no_ads") == 1 ? true : false,
	            vip_mode_unlock = data.GetInt("vip_mode_unlock") == 1 ? true : false,
	        };
	    }
	#endregion
	
	#endregion
}
