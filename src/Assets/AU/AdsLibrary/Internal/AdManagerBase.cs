/*
 * Runs one long-lived ad controller that loads remote ad settings and picks a country group and
 * sub-configuration from the device locale and the saved counters. It uses that choice to decide
 * when entry and in-game interstitials, rewarded videos and banners may be shown. Init does the
 * synchronous setup and starts a coroutine that waits for the config download, then creates the
 * AdMob wrapper and subscribes to AdsListener callbacks, which the private handlers forward as
 * static events. Counters live in one AdCounterStatus saved as JSON under one key, in PlayerPrefs
 * or through caller-supplied delegates. Triggers, ad shows and elapsed session time change the
 * counters, and each change re-runs sub-config selection. The game calls Init, then
 * MarkSceneLoaded to start the startup timeouts and session timing, and, when custom prefs are
 * set, MarkCustomPrefsReady before any counters load.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MIVEFEN.Ads.Internal;
using System;

namespace MIVEFEN.Ads
{
    /// <summary>
    /// T is the concrete subclass itself, so Instance hands back the derived type. Subclasses
    /// supply the public Init and may override the mock hooks, AdsEnabled and the readiness and
    /// show methods marked virtual.
    /// </summary>
    public abstract class AdManagerBase<T> : MonoBehaviour where T : AdManagerBase<T>
    {
        private static string LogTag
        {
            get { return "[AdManagerBase] "; }
        }

        /** Instance **/
        private static T instance;

        /// <summary>
        /// Creates the manager on first access. The `!instance` test uses Unity's object
        /// comparison, which is also true for a destroyed component. Once OnDestroy has set the
        /// quit flag, the getter returns the destroyed reference, which compares as null, instead
        /// of building a new manager during teardown.
        /// </summary>
        public static T Instance
        {
            get
            {
                if (!instance && !applicationIsQuiting)
                {
                    instance = CreateNew();
                }
                return instance;
            }
        }

        private static T CreateNew()
        {
            // DontDestroyOnLoad keeps the manager, its counters and its timers alive across scene
            // loads.
            GameObject adManager = new GameObject("AdManager");
            DontDestroyOnLoad(adManager);
            return adManager.AddComponent<T>();
        }

        /// <summary>
        /// Init steps it from 0 to 1. It reaches 1 before the config download coroutine has
        /// finished, so it only tracks the synchronous part; IsInitFinished reports real readiness.
        /// </summary>
        public static float InitProgress
        {
            get { return initProgress; }
            set { initProgress = value; }
        }
        /** End instance **/

        /** Ads lib version **/
        private static string AdsLibVersion = "v2.0.2b";
        /** End ads lib version **/

        /** State management **/
        public enum InterstitialMockEvent
        {
            /// <summary>
            /// ReportMockInterstitialEvent maps each value onto the matching real interstitial
            /// handler.
            /// </summary>
            Received, ReceiveFailed, Shown, Dismissed
        }
        /** End state management **/

        /** Events **/
        //banner events
        public static event Action BannerReceivedEvent;
        public static event Action BannerReceiveFailedEvent;
        public static event Action BannerClickedEvent;
        public static event Action BannerExpandedEvent;
        /// <summary>
        /// Raised from BannerCollapsed, which ListenForEvents subscribes to the listener's banner
        /// hide event.
        /// </summary>
        public static event Action BannerCollapsedEvent;

        //interstitials events
        public static event Action InterstitialReceivedEvent;
        public static event Action InterstitialReceiveFailedEvent;
        public static event Action InterstitialShownEvent;
        public static event Action InterstitialClickedEvent;
        public static event Action InterstitialDismissedEvent;
        public static event Action InterstitialExpiredEvent;
        /// <summary>
        /// InterstitialExpired raises InterstitialExpiredEvent and then goes through
        /// InterstitialShowFailed, so both events fire for an expiry.
        /// </summary>
        public static event Action InterstitialShowFailedEvent;

        //rewarded video events
        public static event Action RewardedVideoReceivedEvent;
        public static event Action RewardedVideoReceiveFailedEvent;
        public static event Action RewardedVideoExpiredEvent;
        public static event Action RewardedVideoShownEvent;
        public static event Action RewardedVideoFailedToPlayEvent;
        public static event Action RewardedVideoReceivedRewardEvent;
        public static event Action RewardedVideoReceiveRewardFailedEvent;
        public static event Action RewardedVideoDismissedEvent;
        public static event Action RewardedVideoLeavingAppEvent;
        public static event Action RewardedVideoClickedEvent;

        //network connection event
        public static event Action<bool> NetworkStateChangedEvent;
        /** End events **/

        /** Other **/
        public static string bannerAdUnitId = string.Empty;

        /// <summary>
        /// Note: This variable is deprecated now. Use AdsLib.entryInterstitialAdUnitId or AdsLib.ingameInterstitialAdUnitId instead.
        /// </summary>
        public static string interstitialAdUnitId = string.Empty;
        /// <summary>
        /// Country entry that marks the fallback group, used when the locale is malformed or
        /// matches no other group.
        /// </summary>
        private readonly string defaultCountryGroupLocale = "all";
        /// <summary>
        /// The same key is used for PlayerPrefs and for the custom save and load delegates.
        /// </summary>
        private readonly string counterPrefsKey = "AdM_Counters";
        /// <summary>
        /// Starts empty and is replaced by LoadAdPrefs. Saving before that load would overwrite the
        /// stored counters with this empty state, which is why saves are gated.
        /// </summary>
        private AdCounterStatus counterStatus = new AdCounterStatus();

        private AdConfigDownloader configDownloader;
        private AdConfig config;
        private AdConfig.CountryGroup currentCountryGroup;
        private AdConfig.SubConfig currentSubConfig;

        private string currentSubConfigLocale;
        private string currentLocale;

        /// <summary>
        /// Chooses between each counter's firstCounter and counter thresholds. It lives only on
        /// this instance and is not saved, so every launch starts again with firstCounter.
        /// </summary>
        private bool firstGameInterstitialShown;
        /// <summary>
        /// Set by MarkSceneLoaded; Update does nothing until then.
        /// </summary>
        private bool firstSceneLoaded;
        private bool isUsingCustomPrefs;
        /// <summary>
        /// True by default. It is false only between SetCustomPrefsMethods and
        /// MarkCustomPrefsReady, and while false both LoadAdPrefs and SaveAdPrefs refuse to run.
        /// </summary>
        private bool prefsReady = true;
        /// <summary>
        /// Lets RefreshSubConfig save newly created counters only after stored data has been read.
        /// </summary>
        private bool prefsLoaded;
        private Action<string, string> customSaveDelegate;
        private Func<string, string> customLoadDelegate;

        /// <summary>
        /// Stays 0 until MarkSceneLoaded. The timeout test is `&lt; 0`, so 0 does not count as
        /// timed out. With snrTimeout 4, for example, the entry wait ends after about 4 seconds of
        /// unscaled time.
        /// </summary>
        private float snrTimeoutLeft;
        private float customPrefsTimeoutLeft;

        /// <summary>
        /// Seconds, counted in unscaled time by MockInterstitialReceiveCoro before it reports the
        /// mock result.
        /// </summary>
        protected float mockInterstitialReceiveDelay;
        protected bool mockInterstitialReceiveResult = true;
        /// <summary>
        /// Allows only one pending mock load; further requests are dropped while it is set.
        /// </summary>
        private bool waitingForMockInterstitial;
        /// <summary>
        /// The only readiness source when mock interstitials are enabled; real readiness comes from
        /// the ad setter.
        /// </summary>
        private bool mockInterstitialReady;

        /// <summary>
        /// Replaces the device locale only when mocks are enabled and it is non-empty.
        /// </summary>
        protected string mockLocale;

        private IAdSetter adSetter;
        /// <summary>
        /// False until InitAdMediationSource has built and initialised the ad setter. Every
        /// readiness check and CanShowInGameInterstitial return false before that.
        /// </summary>
        private bool adSetterInitialized;

        private const string SessionCounterName = "session";
        private const string SessionTimeCounterName = "session_time";
        /// <summary>
        /// Keeps the persistent session counter to one increment per manager instance, whichever of
        /// the Init or MarkCustomPrefsReady paths runs.
        /// </summary>
        private bool alreadyIncrementedSessionCounter;

        /// <summary>
        /// Set by RequestEntryInterstitial and cleared when a load succeeds or fails. It only
        /// chooses which log line InterstitialReceived writes.
        /// </summary>
        private bool isEntryAdLoading;
        /// <summary>
        /// Used only for the dismissal log message.
        /// </summary>
        private string lastShownInterstitial;
        private SessionDurationInfo sessionDurationInfo = new SessionDurationInfo();

        /// <summary>
        /// Static, so once any manager is destroyed, Instance stops creating new ones.
        /// </summary>
        private static bool applicationIsQuiting;
        private static float initProgress;
        /** End other **/

        /** Init **/
        public abstract void Init();

        /// <summary>
        /// The order matters. Parameters must be stored before the tablet check and debug settings
        /// read them. The downloader's current config is used at once, so a locale and sub-config
        /// can be chosen before the download ends, and SetConfigWhenReady applies the finished
        /// config later. Counters load here only without custom prefs; otherwise
        /// MarkCustomPrefsReady loads them.
        /// </summary>
        protected void Init(string appId, string entryInterstitialAdUnitId, string ingameInterstitialAdUnitId,
            string rewardedVideoAdUnitId, string phoneBannerAdUnitId, string tabletBannerAdUnitId, string nativeAdUnitId,
            bool shouldWaitForAd, bool disableVideo,
            bool logsEnabled, bool debugAdsEnabled, Func<bool> isConnected)
        {
            InitProgress = 0;
            Logger.Log(LogTag, "MIVEFEN AdsLib " + AdsLibVersion);

            AdUtils.CheckPlatform();
            AdUtils.SetParameters(appId, entryInterstitialAdUnitId, ingameInterstitialAdUnitId, rewardedVideoAdUnitId,
                phoneBannerAdUnitId, tabletBannerAdUnitId, nativeAdUnitId, shouldWaitForAd, disableVideo, logsEnabled,
                debugAdsEnabled, isConnected);

            InitProgress = 0.1f;
            AdUtils.SetDebugAdsSettings();
            AdUtils.SetLogSettings();

            InitProgress = 0.2f;
            // Reads the freshly stored Parameters, so it has to follow SetParameters. The chosen
            // id is later passed to the ad setter for banners.
            if (AdUtils.IsTablet())
            {
                bannerAdUnitId = Parameters.tabletBannerAdUnitId;
                Logger.Log(LogTag, "Device is Tablet");
            }
            else
            {
                bannerAdUnitId = Parameters.phoneBannerAdUnitId;
                Logger.Log(LogTag, "Device is Phone");
            }

            InitProgress = 0.3f;
            CreateRemoteConfigDownloader();
            configDownloader.Init();
            // Read immediately after Init so that the locale and sub-config can be resolved now.
            // SetConfigWhenReady reads currentConfig again once IsFinished is true.
            config = configDownloader.currentConfig;

            SetAdMediationSource(config.mediationSwitch);
            SetMaxAdContentRating(config.maxAdContentRating);

            InitProgress = 0.7f;
            // Read once and cached; every later RefreshSubConfig reuses this value, and a mock
            // locale applies only if a subclass sets it before Init.
            currentLocale = GetCurrentLocale();
            RefreshSubConfig();

            InitProgress = 0.8f;
            StartCoroutine(SetConfigWhenReady());

            // With custom prefs, LoadAdPrefs would refuse here because prefsReady is false, so
            // loading and the session increment wait for MarkCustomPrefsReady.
            if (!isUsingCustomPrefs)
            {
                LoadAdPrefs();
                IncrementSessionCounter();
            }

            InitProgress = 0.9f;
            sessionDurationInfo.Refresh();
            // Set before the download coroutine finishes; ads are not usable until the ad setter
            // exists.
            InitProgress = 1;
        }

        /// <summary>
        /// Called once from InitAdMediationSource. An override that does not call the base method
        /// leaves the handlers below unsubscribed, so no callbacks are forwarded.
        /// </summary>
        protected virtual void ListenForEvents()
        {
            // interstitials
            AdsListener.onInterstitialReceivedEvent += InterstitialReceived;
            AdsListener.onInterstitialReceiveFailedEvent += InterstitialReceiveFailed;
            AdsListener.onInterstitialDismissedEvent += InterstitialDismissed;
            AdsListener.onInterstitialShownEvent += InterstitialShown;
            // could not display
            AdsListener.onInterstitialShowFailedEvent += InterstitialShowFailed;
            AdsListener.onInterstitialClickedEvent += InterstitialClicked;

            // rewarded video
            AdsListener.onRewardedVideoReceivedEvent += RewardedVideoReceived;
            AdsListener.onRewardedVideoReceiveFailedEvent += RewardedVideoReceiveFailed;
            AdsListener.onRewardedVideoShownEvent += RewardedVideoShown;
            AdsListener.onRewardedVideoShowFailedEvent += RewardedVideoShowFailed;
            AdsListener.onRewardedVideoReceivedRewardEvent += RewardedVideoReceivedReward;
            AdsListener.onRewardedVideoFailedReceiveRewardEvent += RewardedVideoReceiveRewardFailed;
            AdsListener.onRewardedVideoDismissedEvent += RewardedVideoDismissed;
            AdsListener.onRewardedVideoLeavingApplicationEvent += RewardedVideoLeavingApp;
            AdsListener.onRewardedVideoClickedEvent += RewardedVideoClicked;

            // banner
            AdsListener.onBannerReceivedEvent += BannerReceived;
            // The listener has no collapse event; a banner hide is reported as collapsed.
            AdsListener.onBannerHideEvent += BannerCollapsed;
            AdsListener.onBannerReceiveFailedEvent += BannerReceiveFailed;
            AdsListener.onBannerClickedEvent += BannerClicked;

            // network connection
            Parameters.OnNetworkStateChanged += OnNetworkStateChanged;
        }

        /// <summary>
        /// Passes option as both the logs flag and the debug-ads flag, with every other argument
        /// null, then reapplies the debug-ads settings.
        /// </summary>
        public static void SetTestMode(bool option)
        {
            AdUtils.SetParameters(null, null, null, null, null, null, null, null, null, option, option, null);
            AdUtils.SetDebugAdsSettings();
        }

        /// <summary>
        /// Reports only the debug-ads flag, not the logs flag.
        /// </summary>
        public static bool IsTestMode()
        {
            return Parameters.debugAdsEnabled;
        }
        /** End init **/

        /** Remote config downloader **/
        private void CreateRemoteConfigDownloader()
        {
            configDownloader = AdConfigDownloader.Create(transform);
        }

        /// <summary>
        /// Polls once per frame until the download ends, then reapplies the finished config's
        /// settings. It creates the ad setter, which happens nowhere else, and re-selects the
        /// sub-config, since the new country groups or counters can differ from the provisional
        /// config.
        /// </summary>
        IEnumerator SetConfigWhenReady()
        {
            while (!configDownloader.IsFinished)
            {
                yield return null;
            }
            Logger.Log(LogTag, "Config is ready");
            config = configDownloader.currentConfig;

            SetAdMediationSource(config.mediationSwitch);
            SetMaxAdContentRating(config.maxAdContentRating);
            InitAdMediationSource();

            RefreshSubConfig();
        }
        /** End remote config downloader **/

        /** Ad readiness management **/
        IEnumerator UpdateTimeouts()
        {
            // Started by MarkSceneLoaded and runs until both startup waits are over. Each timer is
            // decremented only while its own condition is unmet, so a satisfied wait freezes its
            // value, which GetDebugString still shows. The custom-prefs timer is armed only when
            // custom prefs are in use; otherwise prefsReady is already true.
            snrTimeoutLeft = config.snrTimeout;
            if (isUsingCustomPrefs)
            {
                customPrefsTimeoutLeft = config.customPrefsTimeout;
            }

            bool keepLooping;
            do
            {
                keepLooping = false;
                if (!IsInterstitialCachedOrTimedOut())
                {
                    // Unscaled time keeps the countdown running while Time.timeScale is 0.
                    snrTimeoutLeft -= Time.unscaledDeltaTime;
                    keepLooping = true;
                }
                if (!ArePrefsReadyOrTimedOut())
                {
                    customPrefsTimeoutLeft -= Time.unscaledDeltaTime;
                    keepLooping = true;
                }
                yield return null;
            } while (keepLooping);
            // end of loop, all loaded or timed out
        }

        /// <summary>
        /// Starts three things at once: the downloader's remote timeout, session timing in Update,
        /// and the UpdateTimeouts coroutine that arms the entry-ad and prefs timeouts.
        /// </summary>
        public void MarkSceneLoaded()
        {
            firstSceneLoaded = true;
            configDownloader.StartRemoteTimeout(); //marks the scene as loaded
            StartCoroutine(UpdateTimeouts());
        }

        /// <summary>
        /// Ends the custom-prefs wait. With custom prefs, this is where stored counters are read
        /// and the session counter is bumped; without them the flag is just set again.
        /// </summary>
        public void MarkCustomPrefsReady()
        {
            prefsReady = true;
            if (isUsingCustomPrefs)
            {
                LoadAdPrefs();
                IncrementSessionCounter();
            }
        }

        /// <summary>
        /// The entry-ad wait is over when its timer has run out, when an interstitial is ready, or
        /// when the finished config disables the entry ad. Before the config finishes, the last
        /// case is false, so startup keeps waiting for an ad.
        /// </summary>
        bool IsInterstitialCachedOrTimedOut()
        {
            return snrTimeoutLeft < 0 || IsInterstitialReady() || (IsConfigReadyOrTimedOut() && !IsEntryInterstitialEnabled());
        }

        bool ArePrefsReadyOrTimedOut()
        {
            return customPrefsTimeoutLeft < 0 || prefsReady;
        }

        /// <summary>
        /// Unity's object test makes this false before the downloader exists or after it is
        /// destroyed.
        /// </summary>
        bool IsConfigReadyOrTimedOut()
        {
            return configDownloader && configDownloader.IsFinished;
        }

        /// <summary>
        /// Needs a sub-config in every case. With ads disabled, that alone finishes init; otherwise
        /// the entry-ad wait, the prefs wait and the config download must all be done.
        /// </summary>
        public bool IsInitFinished()
        {
            // ads disabled || (snr and prefs ok)
            return currentSubConfig != null && (!AdsEnabled
                || (IsInterstitialCachedOrTimedOut() && ArePrefsReadyOrTimedOut() && IsConfigReadyOrTimedOut()));
        }
        /** End ad readiness management **/

        /** Ads counting **/
        /// <summary>
        /// This must be called before initializing AdsLib in order to load counters from another source than PlayersPrefs.
        /// The setter method is passed the save key, and the JSON data to save. The getter method must return the JSON data that was saved if any is found.
        /// </summary>
        /// <param name="saveMethod">Save method</param>
        /// <param name="loadMethod">Load method</param>
        public void SetCustomPrefsMethods(Action<string, string> saveMethod, Func<string, string> loadMethod)
        {
            // Setting prefsReady to false makes loads and saves no-ops until MarkCustomPrefsReady.
            // If this runs after Init, the PlayerPrefs load has already happened.
            isUsingCustomPrefs = true;
            prefsReady = false;
            customSaveDelegate = saveMethod;
            customLoadDelegate = loadMethod;
        }

        /// <summary>
        /// Reads the JSON from the custom delegate or PlayerPrefs and rebuilds counterStatus from
        /// it. A load that yields nothing starts an empty status. Otherwise session counters are
        /// reset, so they count within one launch only.
        /// </summary>
        private void LoadAdPrefs()
        {
            if (!prefsReady)
            {
                Logger.LogError(LogTag, "Prefs not ready, ignoring load");
                return;
            }
            string loadData = null;

            if (isUsingCustomPrefs)
            {
                if (customLoadDelegate == null)
                {
                    Logger.LogError(LogTag, "Counter load failure: Null custom loading method");
                }
                else
                {
                    loadData = customLoadDelegate(counterPrefsKey);
                }
            }
            else
            {
                // PlayerPrefs.GetString returns an empty string, not null, when the key is absent.
                loadData = PlayerPrefs.GetString(counterPrefsKey);
            }

            Logger.Log(LogTag, "Loaded ad counter status: " + loadData);
            counterStatus = AdCounterStatus.FromJson(loadData);

            if (counterStatus == null)
            {
                counterStatus = new AdCounterStatus();
            }
            else
            {
                counterStatus.ResetAllSessionCounters();
            }
            // Marking the load before refreshing lets RefreshSubConfig save any counters it
            // creates. The loaded values may also select a different sub-config.
            prefsLoaded = true;
            RefreshSubConfig();
        }

        /// <summary>
        /// Writes the whole counter status as one JSON string on every call; PlayerPrefs.Save
        /// flushes it to disk at once.
        /// </summary>
        internal void SaveAdPrefs()
        {
            if (!prefsReady)
            {
                Logger.LogError(LogTag, "Prefs not ready, ignoring save");
                return;
            }
            string dataToSave = counterStatus.ToJson();

            if (isUsingCustomPrefs)
            {
                if (customSaveDelegate == null)
                {
                    Logger.LogError(LogTag, "Counter save failure: Null custom saving method");
                }
                else
                {
                    customSaveDelegate(counterPrefsKey, dataToSave);
                }
            }
            else
            {
                PlayerPrefs.SetString(counterPrefsKey, dataToSave);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Picks the country group, then the sub-config, then creates any enabled counter of that
        /// sub-config that does not exist yet. With no matching group it returns early and leaves
        /// the previous currentSubConfig in place.
        /// </summary>
        internal void RefreshSubConfig()
        {
            string subConfigType = string.Empty;
            currentCountryGroup = GetBestCountryGroup(currentLocale);

            if (currentCountryGroup == null)
            {
                Logger.LogError(LogTag, "Subconfig refresh error: Unsupported country and no fallback: " + currentLocale);
                return;
            }
            
            // Only used for display, for example "en-US,en-GB" in the debug string.
            currentSubConfigLocale = string.Join(",", currentCountryGroup.countries.ToArray());
            currentSubConfig = GetBestSubconfig(currentCountryGroup);

            if (currentSubConfig != null)
            {
                // A reference comparison, so it is true only when the fallback default object
                // itself was chosen.
                subConfigType = currentSubConfig == currentCountryGroup.defaultConfig ? "Using default" : "Using specific";
                bool countersCreated = false;
                foreach (AdConfig.Counter counter in currentSubConfig.counters)
                {
                    // Disabled counters are never created here, and existing ones keep their
                    // stored values.
                    if (counter.enabled && !counterStatus.CounterExists(counter.name))
                    {
                        counterStatus.EnsureCounterCreated(counter.name, counter.sessionOnly);
                        countersCreated = true;
                    }
                }
                
                // Before prefsLoaded, the new counters live only in memory, so an empty status
                // never overwrites the stored data.
                if (countersCreated && prefsLoaded)
                {
                    SaveAdPrefs();
                }
                Logger.Log(LogTag, "Subconfig refresh finished: " + subConfigType);
            }
        }

        /// <summary>
        /// Tries three steps in order. First an exact entry, for example "en-US". Then any entry
        /// ending in the same "-XX" part, so "es-US" matches "en-US". Then the group containing
        /// "all". A malformed locale such as "en" skips straight to "all". Returns null when no
        /// step matches.
        /// </summary>
        AdConfig.CountryGroup GetBestCountryGroup(string locale)
        {
            AdConfig.CountryGroup countryGroup = null;
            if (locale.Length != 5 || locale[2] != '-')
            {
                Logger.LogWarning(LogTag, "User locale is not in a correct format: " + locale + " (expecting xx-XX)");
                // incorrect format, can only use default country group, if exists
                countryGroup = config.countryGroups.Find(cg => cg.countries.Contains(defaultCountryGroupLocale));
            }
            else
            {
                foreach (var cg in config.countryGroups)
                {
                    List<string> cgCountries = cg.countries;
                    if (cgCountries.Contains(locale))
                    {
                        countryGroup = cg;
                        break;
                    }
                }
                if (countryGroup == null)
                {
                    // For "en-US" this yields "-US", keeping the hyphen so that only region
                    // suffixes match.
                    string latterUserLocalePart = locale.Substring(2);
                    foreach (var cg in config.countryGroups)
                    {
                        List<string> cgCountries = cg.countries;
                        if (cgCountries.FindIndex(l => l.EndsWith(latterUserLocalePart)) != -1)
                        {
                            countryGroup = cg;
                            break;
                        }
                    }
                    if (countryGroup == null)
                    {
                        countryGroup = config.countryGroups.Find(cg => cg.countries.Contains(defaultCountryGroupLocale));
                    }
                }
            }
            return countryGroup;
        }

        /// <summary>
        /// Returns the first sub-config, in list order, whose required counter conditions all hold
        /// and whose counters fit the saved counter state. If none qualifies, it falls back to the
        /// default config under the same counter check, and returns null when that fails too.
        /// </summary>
        AdConfig.SubConfig GetBestSubconfig(AdConfig.CountryGroup countryGroup)
        {
            AdConfig.SubConfig subconfig = null;
            for (int i = 0; i < countryGroup.subconfigs.Count; i++)
            {
                var possibleSubconfig = countryGroup.subconfigs[i];
                // TrueForAll is true for an empty list, so a sub-config with no requirements
                // always passes this step. A counter that does not exist reads as 0.
                bool conditionsSatisfied = possibleSubconfig.requiredCounters.TrueForAll(
                    r =>
                    {
                        return IsConditionSatisfied(GetCounterValue(r.counterName), r.condition, r.value);
                    });

                if (conditionsSatisfied)
                {
                    bool allCountersValid = true;
                    foreach (AdConfig.Counter counter in possibleSubconfig.counters)
                    {
                        // One incompatible counter rejects the whole sub-config; the loop keeps
                        // going only to log every offender.
                        if (!counterStatus.CounterExistsOrCanBeCreated(counter.name, counter.sessionOnly))
                        {
                            Logger.LogWarning(LogTag, "Skipping config: Defined counter (" + counter.name +
                                " session: " + counter.sessionOnly + " )" +
                                " is invalid with saved state: " + counterStatus.GetCounter(counter.name, false));
                            allCountersValid = false;
                        }
                    }

                    if (allCountersValid)
                    {
                        subconfig = possibleSubconfig;
                        break;
                    }
                }
            }
            if (subconfig == null)
            {
                if (countryGroup.defaultConfig != null)
                {
                    bool allCountersValid = true;
                    foreach (AdConfig.Counter counter in countryGroup.defaultConfig.counters)
                    {
                        if (!counterStatus.CounterExistsOrCanBeCreated(counter.name, counter.sessionOnly))
                        {
                            Logger.LogError(LogTag, "Skipping default config: Defined counter (" + counter.name +
                                " session: " + counter.sessionOnly + " )" +
                                " is invalid with saved state: " + counterStatus.GetCounter(counter.name, false));
                            allCountersValid = false;
                        }
                    }

                    if (allCountersValid)
                    {
                        subconfig = countryGroup.defaultConfig;
                    }
                    else
                    {
                        Logger.LogError(LogTag, "Subconfig refresh error: No matching subconfig and no valid default for country: " + currentLocale);
                    }
                }
                else
                {
                    Logger.LogError(LogTag, "Subconfig refresh error: No matching subconfig and no default for country: " + currentLocale);
                }
            }
            return subconfig;
        }

        /// <summary>
        /// lh is the current counter value and rh the configured value. With "&gt;=" and values 3
        /// and 5, the result is false.
        /// </summary>
        bool IsConditionSatisfied(int lh, string op, int rh)
        {
            switch (op)
            {
                case ">":
                    return lh > rh;
                case ">=":
                    return lh >= rh;
                case "<=":
                    return lh <= rh;
                case "==":
                    return lh == rh;
                case "!=":
                    return lh != rh;
                case "<":
                    return lh < rh;
                // An unknown operator makes the condition false, so that requirement or counter
                // never passes.
                default:
                    Logger.LogError(LogTag, "Unsupported op: " + op);
                    return false;
            }
        }

        /// <summary>
        /// Missing counters read as 0, so conditions and the debug output work before a counter is
        /// created.
        /// </summary>
        int GetCounterValue(string name)
        {
            if (counterStatus.CounterExists(name))
            {
                return counterStatus.GetCounterValue(name);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// The mock locale is honoured only when a subclass enables mock interstitials.
        /// </summary>
        private string GetCurrentLocale()
        {
            if (MockInterstitialsEnabled() && !string.IsNullOrEmpty(mockLocale))
            {
                return mockLocale;
            }
            return LocaleGetter.GetLocale();
        }

        /// <summary>
        /// This should be called when a specific trigger/event occurs to increment the counters related to it.
        /// By default SessionDuration triggers are handled by the lib, the rest need to be handled by the controller.
        /// </summary>
        /// <param name="triggerName">Specified trigger name</param>
        /// <param name="amount">How much should the counter be incremented. Mostly should be 1 (default).</param>
        public void IncrementCountersForTrigger(string triggerName, int amount = 1)
        {
            Logger.Log(LogTag, "IncrementCountersForTrigger: " + triggerName);
            // Triggers that arrive before any sub-config exists are dropped, not counted later.
            if (currentSubConfig == null)
            {
                return;
            }
            var validCounters = currentSubConfig.counters.FindAll(c => c.enabled && ArrayContains(c.triggers, triggerName));
            bool countersSaved = false;
            foreach (var counter in validCounters)
            {
                counterStatus.IncrementCounter(counter.name, amount);
                if (!counter.sessionOnly)
                {
                    countersSaved = true;
                }
            }

            if (countersSaved)
            {
                SaveAdPrefs();
            }

            if (validCounters.Count > 0)
            {
                RefreshSubConfig();
            }
        }

        /// <summary>
        /// Removes 1 from each counter flagged decrementedByRewardedVideo, including disabled ones.
        /// It saves when a persistent counter changed and re-selects the sub-config.
        /// </summary>
        private void DecrementCountersOnVideoShow()
        {
            if (currentSubConfig == null)
            {
                return;
            }
            bool saveNeeded = false;
            var counters = currentSubConfig.counters.FindAll(c => c.decrementedByRewardedVideo);
            foreach (var counter in counters)
            {
                counterStatus.DecrementCounter(counter.name, 1);
                if (!counter.sessionOnly)
                {
                    saveNeeded = true;
                }
            }

            if (saveNeeded)
            {
                SaveAdPrefs();
            }

            if (counters.Count > 0)
            {
                RefreshSubConfig();
            }
        }

        /// <summary>
        /// Expects currentSubConfig to be non-null; TryShowEntryInterstitial checks this before
        /// calling.
        /// </summary>
        private void ResetCountersOnEntryShow()
        {
            var counters = currentSubConfig.counters.FindAll(c => c.resetOnEntryShow);
            ResetCountersOnAdShow(counters);
        }

        private void ResetCountersOnIngameShow()
        {
            var counters = currentSubConfig.counters.FindAll(c => c.resetOnShow);
            ResetCountersOnAdShow(counters);
        }

        /// <summary>
        /// Shared by entry and in-game shows. It saves only when a persistent counter was reset,
        /// and refreshes only when something was reset.
        /// </summary>
        private void ResetCountersOnAdShow(List<AdConfig.Counter> countersToReset)
        {
            bool saveNeeded = false;
            foreach (var counter in countersToReset)
            {
                counterStatus.ResetCounter(counter.name);
                if (!counter.sessionOnly)
                {
                    saveNeeded = true;
                }
            }

            if (saveNeeded)
            {
                SaveAdPrefs();
            }

            if (countersToReset.Count > 0)
            {
                RefreshSubConfig();
            }
        }
        /** End ads counting **/

        /** Main show triggers **/
        public bool CanShowInGameInterstitial(string trigger)
        {
            Logger.Log(LogTag, "CanShowInGameInterstitial: " + trigger);

            if (!adSetterInitialized)
            {
                return false;
            }

            if (currentSubConfig == null)
            {
                Logger.LogError(LogTag, "Cant check interstitial conditions before initializing");
                return false;
            }

            bool interstitialCondition = true;
            // Disabled counters are skipped, so they never block a show.
            foreach (var counter in currentSubConfig.counters)
            {
                if (counter.enabled && !IsCounterSatisfied(counter))
                {
                    interstitialCondition = false;
                }
            }
            return IsInterstitialReady() && ArrayContains(currentSubConfig.showTriggers, trigger) && interstitialCondition;
        }

        /// <summary>
        /// Before the first in-game interstitial of this launch, firstCounter is the threshold;
        /// after it, counter is. With "&gt;=", firstCounter 3 and counter 5, the first ad can show
        /// at 3. After the reset on show, the next one needs 5.
        /// </summary>
        bool IsCounterSatisfied(AdConfig.Counter counter)
        {
            return IsConditionSatisfied(GetCounterValue(counter.name), counter.comparison,
                firstGameInterstitialShown ? counter.counter : counter.firstCounter);
        }

        /// <summary>
        /// AdsEnabled is checked here as well as the conditions. After the show request, counters
        /// flagged resetOnShow are reset, and the flag switches later checks to the regular
        /// threshold.
        /// </summary>
        public bool ShowInGameInterstitial(string trigger)
        {
            Logger.Log(LogTag, "ShowInGameInterstitial: " + trigger);

            if (CanShowInGameInterstitial(trigger) && AdsEnabled)
            {
                AnalyticsManager.exitEvent = false;
                ShowInterstitial(Parameters.ingameInterstitialAdUnitId);
                ResetCountersOnIngameShow();
                firstGameInterstitialShown = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Creates the persistent "session" counter if needed, adds 1, saves and re-selects the
        /// sub-config. Callers run it only after LoadAdPrefs, so the loaded value is the one
        /// increased.
        /// </summary>
        private void IncrementSessionCounter()
        {
            if (!alreadyIncrementedSessionCounter)
            {
                alreadyIncrementedSessionCounter = true;
                counterStatus.EnsureCounterCreated(SessionCounterName, false);
                counterStatus.IncrementCounter(SessionCounterName, 1);
                SaveAdPrefs();
                RefreshSubConfig();
            }
        }

        /// <summary>
        /// Not saved here; Update's save timer persists it.
        /// </summary>
        internal void IncrementSessionTimeCounter(int count = 1)
        {
            counterStatus.IncrementCounter(SessionTimeCounterName, count);
        }

        /// <summary>
        /// Disabling the component stops Update, which halts session time counting, periodic saves
        /// and periodic refreshes.
        /// </summary>
        public void SetSessionDurationEnabled(bool enabled)
        {
            this.enabled = enabled;
        }

        /// <summary>
        /// Values are seconds of unscaled play time, which Update counts down.
        /// </summary>
        public void SetSessionDurationTimings(float incrementTime, float refreshTime, float saveTime)
        {
            sessionDurationInfo.incrementTime = incrementTime;
            sessionDurationInfo.configRefreshTime = refreshTime;
            sessionDurationInfo.saveTime = saveTime;
            sessionDurationInfo.Refresh();
        }

        /// <summary>
        /// Runs only after MarkSceneLoaded. Three independent countdowns drive the session-time
        /// counter increment, the periodic save and the periodic sub-config refresh.
        /// </summary>
        void Update()
        {
            if (firstSceneLoaded)
            {
                float deltaTime = Time.unscaledDeltaTime;
                // Caps one frame at 1 second, so resuming after a long pause adds at most 1 second
                // instead of the whole gap.
                if (deltaTime > 1)
                {
                    deltaTime = 1;
                }
                sessionDurationInfo.duration += deltaTime;

                sessionDurationInfo.timeUntilIncrement -= deltaTime;
                if (sessionDurationInfo.timeUntilIncrement <= 0)
                {
                    IncrementSessionTimeCounter(sessionDurationInfo.timeUnitsToIncrement);
                    // Adding the interval back keeps the overshoot. With incrementTime 60 and a
                    // remainder of -0.2, the next increment is due in 59.8 seconds. Only one
                    // increment happens per frame even when more are overdue.
                    sessionDurationInfo.timeUntilIncrement += sessionDurationInfo.incrementTime;
                }

                sessionDurationInfo.timeUntilSave -= deltaTime;
                if (sessionDurationInfo.timeUntilSave <= 0)
                {
                    SaveAdPrefs();
                    sessionDurationInfo.timeUntilSave += sessionDurationInfo.saveTime;
                }

                sessionDurationInfo.timeUntilRefresh -= deltaTime;
                if (sessionDurationInfo.timeUntilRefresh <= 0)
                {
                    RefreshSubConfig();
                    sessionDurationInfo.timeUntilRefresh += sessionDurationInfo.configRefreshTime;
                }
            }
        }
        /** End main show triggers **/

        /** Interstitials **/

        private void InterstitialShowFailed()
        {
            SetInterstitialReady(false);
            Logger.Log(LogTag, "Interstitial show failed");
            RequestIngameInterstitial();
            if (InterstitialShowFailedEvent != null)
            {
                InterstitialShowFailedEvent();
            }
        }

        /// <summary>
        /// Raises its own event first, then takes the show-failed path, which also requests a new
        /// in-game ad.
        /// </summary>
        private void InterstitialExpired()
        {
            Logger.Log(LogTag, "Interstitial Expired");
            if (InterstitialExpiredEvent != null)
            {
                InterstitialExpiredEvent();
            }

            // just call the show failed event
            InterstitialShowFailed();
        }

        /** End interstitials **/

        /** Rewarded video **/
        private void RewardedVideoShowFailed()
        {
            Logger.Log(LogTag, "Video Interstitial show failed, adUnitId: ");
            if (RewardedVideoFailedToPlayEvent != null)
            {
                RewardedVideoFailedToPlayEvent();
            }
        }
        /** End rewarded video **/

        /** Entry interstitial **/
        public bool CanShowEntryInterstitial()
        {
            // Checks connection, the ads switch and the sub-config flag only, not whether an ad is
            // loaded.
            return IsConnected() && AdsEnabled && IsEntryInterstitialEnabled();
        }

        private bool IsEntryInterstitialEnabled()
        {
            // With no sub-config yet, the entry ad counts as enabled, so startup waits for it.
            return currentSubConfig == null ? true : currentSubConfig.entryEnabled;
        }

        /// <summary>
        /// Virtual so subclasses can replace the no-ads check.
        /// </summary>
        public virtual bool AdsEnabled
        {
            get
            {
                return !InGameTSVManager.instance.GetVipModeLevelCap().no_ads;
            }
        }

        /// <summary>
        /// Logs the "AdsLibEnabled" PlayerPrefs value, reading it as on when unset (default 1).
        /// </summary>
        public static void LogAdsEnabled()
        {
            Logger.Log(LogTag, "AdsEnabled?: " + (PlayerPrefs.GetInt("AdsLibEnabled", 1) == 1));
        }

        /// <summary>
        /// Fails without a sub-config. Otherwise it shows only when an interstitial is ready and
        /// ads are enabled, resetting resetOnEntryShow counters just before the show.
        /// </summary>
        public bool TryShowEntryInterstitial()
        {
            if (currentSubConfig == null)
            {
                Logger.LogError(LogTag, "Trying to show interstitial without loaded config, failing");
                return false;
            }

            bool success = false;
            if (IsInterstitialReady() && AdsEnabled)
            {
                success = true;
                ResetCountersOnEntryShow();
                ShowInterstitial(Parameters.entryInterstitialAdUnitId);
            }
            return success;
        }

        /** End entry interstitial **/
        /** Banners **/
        public void CreateStandardBanner()
        {
            Logger.Log(LogTag, "Createting standard banner at bottom center with ad unit id: " + bannerAdUnitId);
            StartCoroutine(CreateStandardBannerCor());
        }

        /// <summary>
        /// Waits each frame until the config download has finished and the ad setter exists, since
        /// LoadBanner needs both.
        /// </summary>
        IEnumerator CreateStandardBannerCor()
        {
            while (!IsConfigReadyOrTimedOut() || !adSetterInitialized)
            {
                yield return null;
            }
            Logger.Log(LogTag, "Loading config completed, starting banner");
            adSetter.LoadBanner();
        }

        /// <summary>
        /// Uses adSetter directly, so the call needs InitAdMediationSource to have run first.
        /// </summary>
        public void DestroyBanner()
        {
            Logger.Log(LogTag, "Destroying banner");
            adSetter.DestroyBanner();
        }
        /** End banners **/

        /** Interstitial manager **/
        private void ShowInterstitial(string adUnitId)
        {
            if (!IsConnected())
            {
                Logger.Log(LogTag, "Show interstitial with id: " + adUnitId + " failed. No connection.");
                return;
            }
            lastShownInterstitial = adUnitId;

            if (!MockInterstitialsEnabled())
            {
                Logger.Log(LogTag, "Showing interstitial: " + adUnitId);
                adSetter.ShowInterstitial();
            }
            else
            {
                Logger.Log(LogTag, "Showing mock interstitial: " + adUnitId);
                ShowMockInterstitial(adUnitId);
            }
        }

        /** End interstitial manager **/

        /** Rewarded video manager **/
        public static bool IsInterstitialReady()
        {
            if (Instance == null || !Instance.IsConfigReadyOrTimedOut() || !Instance.adSetterInitialized || !IsConnected())
            {
                return false;
            }

            if (Instance.MockInterstitialsEnabled())
            {
                return Instance.mockInterstitialReady;
            }

            return Instance.adSetter.IsInterstitialLoaded();
        }

        /// <summary>
        /// Affects only mock readiness; real readiness comes from adSetter.IsInterstitialLoaded.
        /// </summary>
        private void SetInterstitialReady(bool ready)
        {
            mockInterstitialReady = ready;
        }

        /// <summary>
        /// Same gates as IsInterstitialReady, then asks the ad setter.
        /// </summary>
        public virtual bool IsRewardedVideoReady()
        {
            if (!IsConfigReadyOrTimedOut() || !adSetterInitialized || !IsConnected())
            {
                return false;
            }
            return adSetter.IsRewardedVideoLoaded();
        }

        private void RequestVideoAd()
        {
            LoadVideoAd();
        }

        private void LoadVideoAd()
        {
            Logger.Log(LogTag, "Requesting rewarded video, adUnitId: " + Parameters.rewardedVideoAdUnitId);
            adSetter.FetchRewardedVideo();
        }

        /// <summary>
        /// Offline, it logs and returns without raising an event. Counters are decremented as soon
        /// as the show is requested, not when a reward arrives.
        /// </summary>
        public virtual void ShowRewardedVideo()
        {
            if (!IsConnected())
            {
                Logger.Log(LogTag, "Show rewarded video failed. No connection.");
                return;
            }
            AnalyticsManager.exitEvent = false;

            Logger.Log(LogTag, "Showing rewarded video, adUnitId: " + Parameters.rewardedVideoAdUnitId);
            adSetter.ShowRewardedVideo();
            DecrementCountersOnVideoShow();
        }
        /** End rewarded video manager **/

        public static bool IsConnected()
        {
            return AdHelper.IsConnected();
        }

        /** Listeners, delegates **/
        /// Banners
        private void BannerReceived()
        {
            Logger.Log(LogTag, "Banner received, adUnitId: " + bannerAdUnitId);
            if (BannerReceivedEvent != null)
            {
                BannerReceivedEvent();
            }
        }

        /// <summary>
        /// Schedules another banner load 30 seconds after each failure, so repeated failures retry
        /// every 30 seconds.
        /// </summary>
        private void BannerReceiveFailed()
        {
            Logger.Log(LogTag, "Banner receive failed, adUnitId: " + bannerAdUnitId);
            // Invoke looks the method up by name, so renaming RequestBannerAgain breaks the retry
            // without a compile error.
            Invoke("RequestBannerAgain", 30);
            if (BannerReceiveFailedEvent != null)
            {
                BannerReceiveFailedEvent();
            }
        }

        private void BannerClicked()
        {
            Logger.Log(LogTag, "Banner clicked");
            if (BannerClickedEvent != null)
            {
                BannerClickedEvent();
            }
        }

        private void BannerExpanded()
        {
            Logger.Log(LogTag, "Banner expanded");
            if (BannerExpandedEvent != null)
            {
                BannerExpandedEvent();
            }
        }

        private void BannerCollapsed()
        {
            Logger.Log(LogTag, "Banner collapsed");
            if (BannerCollapsedEvent != null)
            {
                BannerCollapsedEvent();
            }
        }

        /// <summary>
        /// Reloads with the ad setter's banner settings; the banner unit id was fixed when the
        /// setter was initialised.
        /// </summary>
        void RequestBannerAgain()
        {
            Logger.Log(LogTag, "Request banner again called");
            adSetter.LoadBanner();
        }

        /// Interstitials
        private void InterstitialReceived()
        {
            SetInterstitialReady(true);
            if (Parameters.disposeEntryInterstitial)
            {
                Logger.Log(LogTag, "Entry interstitial was loaded after snr and will be disposed");
                RequestIngameInterstitial();
                Parameters.disposeEntryInterstitial = false;
                return;
            }
            else
            {
                if (IsEntryInterstitialEnabled() && isEntryAdLoading)
                {
                    Logger.Log(LogTag, "Interstitial Ad received, should be entry, adUnitid: " + Parameters.entryInterstitialAdUnitId);
                }
                else
                {
                    Logger.Log(LogTag, "Interstitial Ad received, should be ingame, adUnitid: " + Parameters.ingameInterstitialAdUnitId);
                }
                if (InterstitialReceivedEvent != null)
                {
                    InterstitialReceivedEvent();
                }
            }
            isEntryAdLoading = false;
        }

        private void InterstitialReceiveFailed()
        {
            isEntryAdLoading = false;
            SetInterstitialReady(false);
            // Retries after 10 seconds through Invoke by name. Because RequestInterstitial also
            // reports a failure when offline, an offline device retries every 10 seconds.
            Invoke("RequestIngameInterstitial", 10f);
            if (InterstitialReceiveFailedEvent != null)
            {
                InterstitialReceiveFailedEvent();
            }
        }

        private void InterstitialShown()
        {
            if (InterstitialShownEvent != null)
            {
                InterstitialShownEvent();
            }
        }

        /// <summary>
        /// A new in-game request follows every dismissal, so the next in-game show has an ad
        /// loading.
        /// </summary>
        private void InterstitialDismissed()
        {
            SetInterstitialReady(false);
            Logger.Log(LogTag, "Interstitial Ad closed, adUnitid: " + lastShownInterstitial);
            RequestIngameInterstitial();
            if (InterstitialDismissedEvent != null)
            {
                InterstitialDismissedEvent();
            }
        }

        private void InterstitialClicked()
        {
            Logger.Log(LogTag, "Interstitial clicked");
            if (InterstitialClickedEvent != null)
            {
                InterstitialClickedEvent();
            }
        }

        /// <summary>
        /// Also the target of the string-based Invoke in InterstitialReceiveFailed; renaming it
        /// breaks that retry.
        /// </summary>
        public void RequestIngameInterstitial()
        {
            RequestInterstitial(Parameters.ingameInterstitialAdUnitId);
        }

        private void RequestEntryInterstitial()
        {
            isEntryAdLoading = true;
            RequestInterstitial(Parameters.entryInterstitialAdUnitId);
        }

        /// <summary>
        /// With ads disabled, it does nothing and raises no event. Offline, it takes the failure
        /// path at once. In mock mode it starts the simulated load; otherwise it asks the ad
        /// setter, whose result arrives through the listener callbacks.
        /// </summary>
        private void RequestInterstitial(string adUnitId)
        {
            if (AdsEnabled)
            {
                if (IsConnected())
                {
                    Logger.Log(LogTag, "RequestInterstitial: " + adUnitId);
                    if (MockInterstitialsEnabled())
                    {
                        StartCoroutine(MockInterstitialReceiveCoro());
                    }
                    else
                    {
                        adSetter.FetchInterstitial();
                    }
                }
                else
                {
                    InterstitialReceiveFailed();
                }
            }
        }

        /// Rewarded video
        private void RewardedVideoReceived()
        {
            // Like the other handlers here, it logs and forwards to the static event only when it
            // has subscribers.
            Logger.Log(LogTag, "Rewarded video received, adUnitId: " + Parameters.rewardedVideoAdUnitId);
            if (RewardedVideoReceivedEvent != null)
            {
                RewardedVideoReceivedEvent();
            }
        }

        private void RewardedVideoReceiveFailed()
        {
            Logger.Log(LogTag, "Rewarded video receive failed, adUnitId: " + Parameters.rewardedVideoAdUnitId);
            if (RewardedVideoReceiveFailedEvent != null)
            {
                RewardedVideoReceiveFailedEvent();
            }
        }

        private void RewardedVideoDismissed()
        {
            Logger.Log(LogTag, "Rewarded video closed, adUnitId: " + Parameters.rewardedVideoAdUnitId);
            if (RewardedVideoDismissedEvent != null)
            {
                RewardedVideoDismissedEvent();
            }
        }

        private void RewardedVideoShown()
        {
            Logger.Log(LogTag, "Rewarded video finished with success status = true, adUnitId: " + Parameters.rewardedVideoAdUnitId);
            if (RewardedVideoShownEvent != null)
            {
                RewardedVideoShownEvent();
            }
        }

        private void RewardedVideoExpired()
        {
            Logger.Log(LogTag, "Rewarded video expired");
            if (RewardedVideoExpiredEvent != null)
            {
                RewardedVideoExpiredEvent();
            }
        }

        private void RewardedVideoReceivedReward()
        {
            Logger.Log(LogTag, "Rewarded video received reward");
            if (RewardedVideoReceivedRewardEvent != null)
            {
                RewardedVideoReceivedRewardEvent();
            }
        }

        private void RewardedVideoReceiveRewardFailed()
        {
            Logger.Log(LogTag, "Rewarded video receive reward failed");
            if (RewardedVideoReceiveRewardFailedEvent != null)
            {
                RewardedVideoReceiveRewardFailedEvent();
            }
        }

        private void RewardedVideoLeavingApp()
        {
            Logger.Log(LogTag, "Rewarded video leaving app, adUnitId: ");
            if (RewardedVideoLeavingAppEvent != null)
            {
                RewardedVideoLeavingAppEvent();
            }
        }

        private void RewardedVideoClicked()
        {
            Logger.Log(LogTag, "Rewarded video clicked ");
            if (RewardedVideoClickedEvent != null)
            {
                RewardedVideoClickedEvent();
            }
        }

        /// Network connection event

        private void OnNetworkStateChanged(bool available)
        {
            // Relays the connection flag unchanged to NetworkStateChangedEvent.
            Logger.Log(LogTag, "onConnectionStateChangedEvent: " + available);
            if (NetworkStateChangedEvent != null)
            {
                NetworkStateChangedEvent(available);
            }
        }
        /** End listeners, delegates **/
        private bool ArrayContains(string[] array, string element)
        {
            // Array.IndexOf uses default equality, so trigger names must match exactly, case
            // included.
            return Array.IndexOf(array, element) != -1;
        }

        /// <summary>
        /// Builds a multi-line report using Unity rich-text colour tags. The current sub-config, or
        /// the default when it is current, is highlighted. It collects the counter names the
        /// current sub-config uses, so counters that are stored but unused can be listed with their
        /// scope and value.
        /// </summary>
        public string GetDebugString()
        {
            List<string> allUsedCounters = new List<string>();

            string res = string.Empty;
            res += "\nConfig valid: " + (config != null);
            res += "\n-------------\nDownloader info:" + (configDownloader ? configDownloader.GetDebugString(false) : "-");
            res += "\nDevice locale: " + currentLocale;
            res += "\n-------------\n";
            res += "Config ad source: " + config.mediationSwitch;
            res += "\n-------------\n";
            res += "Ad Content Filtering: " + config.maxAdContentRating;
            res += "\n-------------\n";
            if (currentCountryGroup != null)
            {
                res += "\nSubconfig locale: " + currentSubConfigLocale;
                res += "\n\nAvailable subconfigs:";
                res += "\n";
                for (int i = 0; i < currentCountryGroup.subconfigs.Count; i++)
                {
                    var subconfig = currentCountryGroup.subconfigs[i];
                    bool current = currentSubConfig != null && subconfig == currentSubConfig;
                    if (current)
                    {
                        // Unity rich-text markup; it renders only in text components that support
                        // it.
                        res += "<color=#EE4422>";
                    }
                    res += "\nSubconfig " + i;
                    if (current)
                    {
                        res += " [Current]";
                    }
                    foreach (var condition in subconfig.requiredCounters)
                    {
                        res += "\n\\- " + condition;
                        if (current)
                        {
                            allUsedCounters.Add(condition.counterName);
                        }
                    }
                    res += "\n";
                    if (current)
                    {
                        res += "</color>";
                    }
                }
                // Also true when both are null, which marks Default as current.
                if (currentSubConfig == currentCountryGroup.defaultConfig)
                {
                    res += "\n";
                    res += "<color=#EE4422>Default [Current]</color>";
                    res += "\n";
                }
                res += "--------";
            }

            res += "\nUses mock ads: " + MockInterstitialsEnabled();


            if (currentSubConfig != null)
            {
                res += "\n Show triggers: " + (currentSubConfig.showTriggers.Length == 0 ? "None" : string.Empty);
                foreach (string st in currentSubConfig.showTriggers)
                {
                    res += "\n" + st;
                }

                res += "\n\nCurrent ingame conditions:";

                foreach (var counter in currentSubConfig.counters)
                {
                    if (!allUsedCounters.Contains(counter.name))
                    {
                        allUsedCounters.Add(counter.name);
                    }
                    res += "\n" + GetCounterDebugString(counter);
                    res += "\n \\- Triggers: " + string.Join(",", counter.triggers);
                }
            }

            // R, S and P are the remote, entry-ad and custom-prefs timeouts; S and P stay frozen
            // once their wait is over.
            res += "\n\nTimeouts: R" + configDownloader.RemoteTimeoutLeft + " | S" + snrTimeoutLeft + " | P" + customPrefsTimeoutLeft;
            // A count comparison used as a quick check before the full name scan below.
            if (allUsedCounters.Count < counterStatus.GetCounterCount())
            {
                //inform about unused counters
                var allCounters = counterStatus.GetAllCounterNames();
                res += "\nUnused counters:";
                foreach (var ci in allCounters)
                {
                    if (!allUsedCounters.Contains(ci))
                    {
                        var cs = counterStatus.GetCounter(ci, true);
                        res += "\n\\- " + (cs.sessionOnly ? "[s]" : "[g]") + cs.name + " " + cs.value;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Produces scope, enabled flag, name, current value, operator, active threshold and
        /// result, for example "[g][e]levels 4&gt;=5 -&gt; False".
        /// </summary>
        private string GetCounterDebugString(AdConfig.Counter counter)
        {
            return (counter.sessionOnly ? "[s]" : "[g]")
                + (counter.enabled ? "[e]" : "[!e]") + counter.name + " " + GetCounterValue(counter.name)
                + counter.comparison + (firstGameInterstitialShown ? counter.counter : counter.firstCounter)
                + " -> " + IsCounterSatisfied(counter);
        }

        /// <summary>
        /// Mock hook, false by default; a subclass turns it on to replace ad loading and showing
        /// with the simulated paths.
        /// </summary>
        protected virtual bool MockInterstitialsEnabled()
        {
            return false;
        }

        /// <summary>
        /// Empty by default. A mock subclass shows its own ad here and reports progress through
        /// ReportMockInterstitialEvent.
        /// </summary>
        protected virtual void ShowMockInterstitial(string adUnitId)
        {
        }

        /// <summary>
        /// Ignored unless mocks are enabled, so the mock events cannot interfere with real ad
        /// state.
        /// </summary>
        protected virtual void ReportMockInterstitialEvent(InterstitialMockEvent mockEvent)
        {
            if (MockInterstitialsEnabled())
            {
                switch (mockEvent)
                {
                    case InterstitialMockEvent.Received:
                        InterstitialReceived();
                        break;
                    case InterstitialMockEvent.ReceiveFailed:
                        InterstitialReceiveFailed();
                        break;
                    case InterstitialMockEvent.Shown:
                        InterstitialShown();
                        break;
                    case InterstitialMockEvent.Dismissed:
                        InterstitialDismissed();
                        break;
                }
            }
        }

        /// <summary>
        /// Waits mockInterstitialReceiveDelay seconds of unscaled time. It then reports success or
        /// failure according to mockInterstitialReceiveResult, through the same handlers as real
        /// ads.
        /// </summary>
        IEnumerator MockInterstitialReceiveCoro()
        {
            if (waitingForMockInterstitial)
            {
                Logger.LogWarning(LogTag, "Already waiitng for mock interstitial, ignoring request");
                yield break;
            }

            waitingForMockInterstitial = true;
            float delay = mockInterstitialReceiveDelay;
            while (delay > 0)
            {
                delay -= Time.unscaledDeltaTime;
                yield return null;
            }
            waitingForMockInterstitial = false;
            if (mockInterstitialReceiveResult)
            {
                InterstitialReceived();
            }
            else
            {
                InterstitialReceiveFailed();
            }
        }

        private void SetAdMediationSource(string rawConfigMedSrc)
        {
            AdHelper.MediationSrc = AdHelper.MediationSource.adMob;
            Logger.Log(LogTag, "SetAdMediationSource, current med src: " + AdHelper.MediationSrc);
        }

        /// <summary>
        /// Empty or null gives None. "G", "PG", "T" and "MA" are matched ignoring case, and any
        /// other value leaves the previous setting unchanged.
        /// </summary>
        private void SetMaxAdContentRating(string rawMaxAdContentRating)
        {
            if (string.IsNullOrEmpty(rawMaxAdContentRating))
            {
                AdHelper.AdContentFilteringVal = AdHelper.AdContentFiltering.None;
                return;
            }

            if (rawMaxAdContentRating.Equals("G", StringComparison.OrdinalIgnoreCase))
                AdHelper.AdContentFilteringVal = AdHelper.AdContentFiltering.G;
            else if (rawMaxAdContentRating.Equals("PG", StringComparison.OrdinalIgnoreCase))
                AdHelper.AdContentFilteringVal = AdHelper.AdContentFiltering.PG;
            else if (rawMaxAdContentRating.Equals("T", StringComparison.OrdinalIgnoreCase))
                AdHelper.AdContentFilteringVal = AdHelper.AdContentFiltering.T;
            else if (rawMaxAdContentRating.Equals("MA", StringComparison.OrdinalIgnoreCase))
                AdHelper.AdContentFilteringVal = AdHelper.AdContentFiltering.MA;

            Logger.Log(LogTag, "SetMaxAdContentRating, current val: " + AdHelper.AdContentFilteringVal);
        }

        /// <summary>
        /// Adds the AdsListener component and subscribes before initialising the wrapper, so
        /// callbacks raised after initialisation reach the handlers. The ready flag is set last, so
        /// checks stay false until the setter is initialised.
        /// </summary>
        private void InitAdMediationSource()
        {
            Logger.Log(LogTag, "InitAdMediationSource, med src: " + AdHelper.MediationSrc);
            // For now, we always to go ADMOB
            adSetter = new AdMobWrapper();
            AdsListener listener = gameObject.AddComponent<AdsListener>();
            listener.Init();
            ListenForEvents();

            adSetter.Init(Parameters.appId, Parameters.entryInterstitialAdUnitId, Parameters.ingameInterstitialAdUnitId, Parameters.rewardedVideoAdUnitId, bannerAdUnitId, Parameters.nativeAdUnitId);
            adSetterInitialized = true;
        }

        private void OnDestroy()
        {
            OnDestroyInternal();
        }
        /// <summary>
        /// Virtual so subclasses can add teardown. An override that skips the base call leaves the
        /// quit flag unset, and Instance may then create a new manager.
        /// </summary>
        protected virtual void OnDestroyInternal()
        {
            applicationIsQuiting = true;
        }

    }
}
