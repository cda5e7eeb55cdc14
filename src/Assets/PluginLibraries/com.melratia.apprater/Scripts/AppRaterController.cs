using System;
using System.Collections.Generic;
using MIVEFEN.ProjectPluginParameters;
using MIVEFEN.Rater.Standard;
using UnityEngine;

namespace MIVEFEN.Rater.Controller
{
	/// <summary>
	/// All state is static and shared for the whole run. Init must run before
	/// CanShowRaterForTrigger, because that method calls alreadyRated and skippedTooMuchTimes
	/// without null checks.
	/// </summary>
	public class AppRaterController : MonoBehaviour
	{
		#region Editable initial values

		private static string raterTrigger = string.Empty;
		private static string jsonUrl = string.Empty;
		private static string jsonUrlOverride = string.Empty;
		private static bool raterEnabled = true;
		private static bool apprater_kind = true;
		private static string currentConfigName = string.Empty;
		/// <summary>
		/// Set by ShowAppRater and never cleared, so the rater opens at most once per run.
		/// </summary>
		private static bool ShownInSession = false;

		/// <summary>
		/// Gets the URL to request if users decide to rate the app.
		/// </summary>
		/// <value>The review URL.</value>
		public static string ReviewUrl { get; private set; }

		#endregion

		#region Initial status

		/// <summary>
		/// Gets a value indicating whether the App Rater configuration has already been received from server.
		/// THIS IS JUST FOR DEBUGGING.
		/// </summary>
		/// <value><c>null</c> if configuration is still not received, otherwise <c>true</c> if got OK or <c>false</c> if there was an error.</value>
		public static bool? ConfigReceived
		{
			get { return configReceived; }
		}

		#endregion

		#region Conditions

		/// <summary>
		/// Keyed by the same names as targetValues, so each condition finds its target under its
		/// own name.
		/// </summary>
		private static Dictionary<string, ICondition> conditions = new Dictionary<string, ICondition>();
		/// <summary>
		/// Holds bool, int or string values parsed from the "_cond_" entries by LoadValues.
		/// </summary>
		private static Dictionary<string, IComparable> targetValues = new Dictionary<string, IComparable>();
		/// <summary>
		/// A remote config must give every key here a non-empty value. LoadValues appends each
		/// "_cond_" key it sees, so this list only grows.
		/// </summary>
		private static List<string> requiredKeys = new List<string>()
		{
			"apprater_config_id",
			"apprater_cond_gamesession",
			"apprater_cond_game_counter",
			"apprater_cond_minimum_game_balance",
			"apprater_cond_minimum_win_in_row",
			"apprater_trigger",
			"apprater_enabled",
			"apprater_config_url",
			"apprater_link",
			"apprater_kind",
			"apprater_mail",
			"apprater_reward_soft",
			"apprater_reward_hard"
		};

		#endregion

		#region Condition getters

		private static Func<bool> isRaterWindowReady;

		#endregion

		#region Rater windows

		private static Action launchRaterWindow;
		private static Func<bool> alreadyRated;
		private static Func<bool> skippedTooMuchTimes;

		#endregion

		#region Skips

		/// <summary>
		/// A value of 0 turns skip counting off. A missing or non-integer config value also gives
		/// 0.
		/// </summary>
		public static int maxSkipsToDisable = 0;

		#endregion

		#region Download status

		/// <summary>
		/// null while a download is pending or none has started, true once any reply arrives, false
		/// on download failure.
		/// </summary>
		private static bool? configReceived = null;

		#endregion

		#region Debug

		private static bool debugConfigDownloadAttempted = false;
		/// <summary>
		/// Gets if the downloaded configuration is valid. THIS IS JUST FOR DEBUGGING, do not check this, but <see cref="ConfigReceived"/> instead.
		/// </summary>
		/// <value><c>null</c> if configuration hasn't been downloaded still, otherwise <c>true</c> if it's valid or <c>false</c> if not valid.</value>
		public static bool? debugConfigValid = null;

		#endregion

		#region New Features

		private static int raterWindowVariant = 0;
		private static string raterFeedbackMail = null;
		private static int rateRewardSoft = 0;
		private static int rateRewardHard = 0;

		public static int RaterWindowVariant
		{
			get { return raterWindowVariant; }
		}

		public static string RaterFeedbackMail
		{
			get { return raterFeedbackMail; }
		}

		public static int RateRewardSoft
		{
			get { return rateRewardSoft; }
		}

		public static int RateRewardHard
		{
			get { return rateRewardHard; }
		}

		#endregion

		#region Analytics

		/// <summary>
		/// Emitted when the rater is about to be launched.
		/// </summary>
		public static event Action RaterWillOpen;

		public class AnalyticsEvent
		{
			public string category;
			public string action;

			/// <summary>
			/// Expects "category|action", for example "rater|later" gives category "rater" and
			/// action "later". A string without '|' throws IndexOutOfRangeException, and text after
			/// a second '|' is dropped.
			/// </summary>
			public AnalyticsEvent(string joinedString)
			{
				var split = joinedString.Split ('|');
				category = split [0];
				action = split [1];
			}

			public AnalyticsEvent(string category, string action)
			{
				this.category = category;
				this.action  = action;
			}
		}

		private static AnalyticsEvent analyticsEventLater;
		private static AnalyticsEvent analyticsEventLow;
		private static AnalyticsEvent analyticsEventHigh;
		private static AnalyticsEvent analyticsEventCameBackAfterHigh;

		#endregion

		private const string Tag = "[AppRaterController] ";

		public static void Init()
		{
			LoadInitialValues ();

			// File values are loaded first, so they stay in effect when no download happens or the
			// download fails.
			if (ShouldTryDownloading ())
			{
				DownloadConfig ();
			}
		}

		/// <summary>
		/// When no rated check has been set, the download is attempted.
		/// </summary>
		private static bool ShouldTryDownloading()
		{
			// No need to download anything if we are done with the rater for this user.
			return alreadyRated == null || !alreadyRated();
		}

		#region Assign expected delegates

		public static void SetRaterLaunchAction(Action raterLaunchAction)
		{
			launchRaterWindow = raterLaunchAction;
		}

		public static void SetRaterHasRatedFunc(Func<bool> raterHasRatedFunc)
		{
			alreadyRated = raterHasRatedFunc;
		}

		public static void SetRaterHasSkippedTooMuchTimes(Func<bool> skippedTooMuchFunc)
		{
			skippedTooMuchTimes = skippedTooMuchFunc;
		}

		public static void SetRaterWindowReadinessGetter(Func<bool> readyFunc)
		{
			isRaterWindowReady = readyFunc;
		}

		public static void SetConfigUrlOverride(string urlOverride)
		{
			jsonUrlOverride = urlOverride;
		}

		#endregion

		#region Condition setting

		public static void SetCondition(string conditionName, Func<bool> conditionValueGetter, ConditionOperator comparisonOperator = ConditionOperator.GEqualThan)
		{
			// The target is looked up on every evaluation, so a later config reload takes effect.
			// The cast throws if the loaded value has another type or was never loaded.
			conditions [conditionName] = new Condition<bool>(() => (bool) targetValues[conditionName], conditionValueGetter, comparisonOperator);
		}

		public static void SetCondition(string conditionName, Func<int> conditionValueGetter, ConditionOperator comparisonOperator = ConditionOperator.GEqualThan)
		{
			conditions [conditionName] = new Condition<int> (() => (int) targetValues [conditionName], conditionValueGetter, comparisonOperator);
		}

		#endregion

		#region Event analytics

		/// <summary>
		/// Gets the <see cref="AppRaterController.AnalyticsEvent"/> to report for a <see cref="RaterResult"/>. 
		/// </summary>
		/// <returns>The <see cref="AnalyticsEvent"/> for the specified result.</returns>
		/// <param name="result">Result.</param>
		public static AnalyticsEvent GetAnalyticsEventFor(RaterResult result)
		{
			// Unknown results are reported as Later.
			switch (result)
			{
			case RaterResult.NotShown:
				{
					// Not shown event
					return null;
				}
				case RaterResult.Later:
				{
					// Later event.
					return analyticsEventLater;
				}
				case RaterResult.Low:
				{
					// Low event.
					return analyticsEventLow;
				}
				case RaterResult.High:
				{
					// High event.
					return analyticsEventHigh;
				}
				case RaterResult.CameBackAfterHigh:
				{
					// Came back event.
					return analyticsEventCameBackAfterHigh;
				}
				default:
					{
						return analyticsEventLater;
					}
			}
		}

		#endregion

		#region Logic

		private static void DownloadConfig()
		{
			// Cleared before the request, so CanShowRaterForTrigger answers ConfigBeingDownloaded
			// until a callback runs.
			configReceived = null;
			debugConfigValid = null;
			debugConfigDownloadAttempted = true;

			// A non-empty override replaces the configured URL.
			var url = string.IsNullOrEmpty(AppRaterController.jsonUrlOverride) ? AppRaterController.jsonUrl : AppRaterController.jsonUrlOverride;
			if (!string.IsNullOrEmpty(url))
			{
				DownloadManager.GetText(new WWW(url), (json) => SetConfig(json, "remote"), AppRaterController.ConfigDownloadFailure);
			}
			else
			{
				// Fails at once, so CanShowRaterForTrigger does not wait on a download that never
				// started.
				ConfigDownloadFailure("Empty url");
			}
		}

		/// <summary>
		/// Loads the initial values from main parameter file.
		/// </summary>
		private static void LoadInitialValues()
		{
			// Only parameters whose key starts with "apprater_" reach the rater.
			var parameters = ParameterManager.Instance.GetAll((key) => {return key.StartsWith("apprater_");});
			LoadValues(parameters);
		}

		/// <summary>
		/// Loads all values for the rater logic.
		/// </summary>
		/// <param name="vals">Vals.</param>
		private static void LoadValues(Dictionary<string, string> vals)
		{
			foreach (var kvp in vals)
			{
				// Example: "true" becomes bool true, "5" becomes int 5, and "True" or "abc" stay
				// strings, because the comparison is case-sensitive.
				if (kvp.Key.Contains("_cond_"))
				{
					if (!AppRaterController.requiredKeys.Contains(kvp.Key))
					{
						AppRaterController.requiredKeys.Add(kvp.Key);
					}

					if (kvp.Value == "true" || kvp.Value == "false")
					{
						targetValues[kvp.Key] = (kvp.Value == "true");
					}
					else
					{
						int v;
						if (Int32.TryParse(kvp.Value, out v))
						{
							targetValues[kvp.Key] = v;
						}
						else
						{
							targetValues[kvp.Key] = kvp.Value;
						}
					}
				}
			}

			// These lookups throw KeyNotFoundException when a key is absent. SetConfig checks them
			// first, but the file path does not.
			currentConfigName = vals["apprater_config_id"];

			raterTrigger = vals["apprater_trigger"];
			jsonUrl = vals["apprater_config_url"];
			var rawEnabled = vals["apprater_enabled"];
			// Only the exact strings "true" or "YES" enable the rater; anything else disables it.
			raterEnabled = (rawEnabled == "true" || rawEnabled == "YES");

			ReviewUrl = GetReviewUrl(vals);
		
			// A missing or non-integer value gives 0, which turns skip counting off.
			if (!vals.ContainsKey("apprater_not_now_never_show") || !Int32.TryParse(vals["apprater_not_now_never_show"], out AppRaterController.maxSkipsToDisable))
			{
				AppRaterController.maxSkipsToDisable = 0;
			}

			// A missing or non-integer apprater_kind gives variant 0.
			AppRaterController.raterWindowVariant = 0;
			if (vals.ContainsKey("apprater_kind") && !Int32.TryParse(vals["apprater_kind"], out AppRaterController.raterWindowVariant))
			{
				AppRaterController.raterWindowVariant = 0;
			}

			// Unlike the numeric values, the mail is not reset when the key is absent, so a
			// previously loaded address stays.
			if (vals.ContainsKey("apprater_mail"))
			{
				AppRaterController.raterFeedbackMail = vals["apprater_mail"];
			}

			// Rewards default to 0 when missing or not an integer.
			AppRaterController.rateRewardSoft = 0;
			if (vals.ContainsKey("apprater_reward_soft") && !Int32.TryParse(vals["apprater_reward_soft"], out AppRaterController.rateRewardSoft))
			{
				AppRaterController.rateRewardSoft = 0;
			}

			AppRaterController.rateRewardHard = 0;
			if (vals.ContainsKey("apprater_reward_hard") && !Int32.TryParse(vals["apprater_reward_hard"], out AppRaterController.rateRewardHard))
			{
				AppRaterController.rateRewardHard = 0;
			}

			LoadAnalyticsValues(vals);
		}

		/// <summary>
		/// Gets the review URL considering store parameter.
		/// </summary>
		/// <returns>The review URL.</returns>
		/// <param name="vals">Value.</param>
		private static string GetReviewUrl(Dictionary<string, string> vals)
		{
			return vals["apprater_link"];
		}

		/// <summary>
		/// Loads the analytics values.
		/// </summary>
		/// <param name="vals">Vals.</param>
		private static void LoadAnalyticsValues(Dictionary<string, string> vals)
		{
			// An absent key gives null, and GetAnalyticsEventFor then reports nothing for that
			// result.
			analyticsEventLater			= vals.ContainsKey("apprater_analytics_later")		? new AppRaterController.AnalyticsEvent(vals["apprater_analytics_later"])	: null;
			analyticsEventLow			= vals.ContainsKey("apprater_analytics_1-3")		? new AppRaterController.AnalyticsEvent(vals["apprater_analytics_1-3"])		: null;
			analyticsEventHigh			= vals.ContainsKey("apprater_analytics_4-5")		? new AppRaterController.AnalyticsEvent(vals["apprater_analytics_4-5"])		: null;
			analyticsEventCameBackAfterHigh = vals.ContainsKey("apprater_analytics_back-4-5")? new AppRaterController.AnalyticsEvent(vals["apprater_analytics_back-4-5"])	: null;
		}

		/// <summary>
		/// Requests to show the app rater to user.
		/// </summary>
		/// <returns><c>true</c> if the rater is shown. <c>false</c> otherwise.</returns>
		/// <param name="trigger">Trigger name to show.</param>
		public static bool ShowAppRater(string trigger)
		{
			// ShownInSession is set before RaterWillOpen fires, so a handler that calls
			// ShowAppRater again gets AlreadyShown.
			if (CanShowRaterForTrigger(trigger) == RaterShowResult.Ok)
			{
				ShownInSession = true;
				if (RaterWillOpen != null)
				{
					RaterWillOpen();
				}
				LaunchRater();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Checks if the app rater can be shown for a trigger.
		/// </summary>
		/// <returns><see cref="RaterShowResult.Ok"/> if it can. Otherwise the reason why not.</returns>
		/// <param name="trigger">Trigger name to check.</param>
		public static RaterShowResult CanShowRaterForTrigger(string trigger)
		{
			// This only blocks while a started download is pending. When no download was tried,
			// the check moves on.
			if (configReceived == null && debugConfigDownloadAttempted)
			{
				return RaterShowResult.ConfigBeingDownloaded;
			}

			if (ShownInSession)
			{
				return RaterShowResult.AlreadyShown;
			}

			if (!raterEnabled)
			{
				return RaterShowResult.IsNotEnabled;
			}

			// Exact, case-sensitive match against the single configured trigger.
			if (trigger != raterTrigger)
			{
				return RaterShowResult.InactiveTrigger;
			}

			if (alreadyRated())
			{
				return RaterShowResult.AlreadyRated;
			}

			if (skippedTooMuchTimes())
			{
				return RaterShowResult.SkippedTooManyTimes;
			}

			// The readiness getter is optional; when it is unset, the window counts as ready.
			if (isRaterWindowReady != null && !isRaterWindowReady())
			{
				return RaterShowResult.WindowNotReady;
			}

			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				return RaterShowResult.NoConnection;
			}

			// With no conditions set, this returns Ok. Otherwise it stops at the first condition
			// that fails.
			var allSatisfied = true;
			foreach (var condition in conditions)
			{
				if (!condition.Value.IsSatisfied())
				{
					allSatisfied = false;
					break;
				}
			}

			return allSatisfied ? RaterShowResult.Ok : RaterShowResult.ConditionsNotMet;
		}

		/// <summary>
		/// Sets the config.
		/// </summary>
		/// <param name="json">Json to get data from.</param>
		/// <param name="configSource">Configuration source. Either 'local' if the app is loading it from local file, or 'remote'.</param>
		private static void SetConfig(string json, string configSource)
		{
			// Set before parsing, so even a rejected config ends the ConfigBeingDownloaded wait.
			configReceived = true;
			try
			{
        var dict = LitJson.JsonMapper.ToObject<Dictionary<string, string>>(json);

				foreach (var key in AppRaterController.requiredKeys)
				{
					string value;
					// One missing or empty required key rejects the whole remote config.
					if (!dict.TryGetValue(key, out value))
					{
						throw new Exception("No required key in new config: " + key);
					}
					
					if (string.IsNullOrEmpty(value))
					{
						throw new Exception("No value for required key in new config: " + key);
					}
				}
				
				// This runs only after every required key passed, so the lookups inside it find
				// their keys. A failure inside it, such as a bad analytics string, still falls
				// back to the file values.
				LoadValues(dict);

				debugConfigValid = true;
				return;
			}
			catch (Exception)
			{
				// We can't be sure the received config is usable, so we fallback
				// to stored parameters in file.
				LoadInitialValues();

				debugConfigValid = false;

				return;
			}
		}

		/// <summary>
		/// Configuration file failed to download.
		/// </summary>
		/// <param name="error">Error.</param>
		private static void ConfigDownloadFailure(string error)
		{
			// The error text is discarded; only the failed state is kept.
			configReceived = false;
		}

		private static void LaunchRater()
		{
			launchRaterWindow();
		}

		#endregion

		#region Debug

		public static string GetDebugString()
		{
			var s = string.Empty;

			s += "Config download attempted: " + debugConfigDownloadAttempted + "\n";
			s += "Received config: " + (ConfigReceived != null ? ConfigReceived.ToString() : "-") + "\n";
			s += "Config valid: " + (debugConfigValid != null ? debugConfigValid.ToString() : "-") + "\n";

			s += "Config name: " + currentConfigName + "\n";
			s += "Review url: " + ReviewUrl + "\n";

			s += "Condition count: " + conditions.Count + "\n";
			s += "Trigger: " + AppRaterController.raterTrigger + "\n";
			foreach (var condition in conditions)
			{
				s += condition.Key + " => " + condition.Value.GetDebugString() + "\n";
			}

			s += "Variant: " + raterWindowVariant + "\n";
			s += "Mail: " + raterFeedbackMail + "\n";

			return s;
		}

		#endregion
	}
}
