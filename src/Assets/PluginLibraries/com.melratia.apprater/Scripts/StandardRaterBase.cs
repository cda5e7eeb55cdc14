/*
 * Lazily created singleton component that links game state to AppRaterController and records what
 * the user did with the rating window. Init loads the stored state, gives the controller delegates
 * for it, initialises the controller, and registers four greater-or-equal conditions plus the
 * window readiness and launch delegates. The action methods update the rated flag or the skip
 * count, report analytics and save to PlayerPrefs. The controller reads that state back through
 * the delegates when it decides whether to show the window.
 */
using UnityEngine;
using MIVEFEN.Rater.Controller;

namespace MIVEFEN.Rater.Standard
{
	public abstract class StandardRaterBase<T> : MonoBehaviour where T : StandardRaterBase<T>
	{
		#region Instance

		private static T instance;
		public static T Instance
		{
			get
			{
				// Unity's object test also treats a destroyed component as missing, so a new one
				// is made.
				if (!instance) instance = CreateNew();
				return instance;
			}
		}

		private static T CreateNew()
		{
			var raterObject = new GameObject("StandardRater");
			DontDestroyOnLoad(raterObject);
			return raterObject.AddComponent<T>();
		}

		#endregion

		#region Save key

		private const string PrefsKey = "Rater";
		private const string SkippedTimesPrefsKey = "RaterSkips";
		private const int DisabledBySkipsValue = -1;

		#endregion

		#region Is done getter

		private bool rated = false;
		private int skips = 0;
		private bool ratedHighAndMinimized = false;

		#endregion

		#region Analytics

		private RaterResult result;
		private System.Action<string, string> analyticsAction;

		#endregion

		#region Logic parameter getters

		private int MaxSkips
		{
			get{ return AppRaterController.maxSkipsToDisable; }
		}

		private string ReviewUrl
		{
			get{ return AppRaterController.ReviewUrl; }
		}

		public int RaterWindowVariant
		{
			get { return AppRaterController.RaterWindowVariant; }
		}

		public string RaterFeedbackMail
		{
			get { return AppRaterController.RaterFeedbackMail; }
		}

		public int RateRewardSoft
		{
			get { return AppRaterController.RateRewardSoft; }
		}	

		public int RateRewardHard
		{
			get { return AppRaterController.RateRewardHard; }
		}

		#endregion

		#region Initialization

		/// <summary>
		/// Initializes default rater values. Should be called before setting a rater.
		/// </summary>
    public abstract void Init();

		/// <summary>
		/// Initializes the standard rater.
		/// </summary>
		/// <param name="sessionGetter">Session getter.</param>
		/// <param name="gameCounterGetter">Game counter getter.</param>
		/// <param name="gameBalanceGetter">Game balance getter.</param>
		/// <param name="wonInARowGetter">Won in a row getter.</param>
		/// <param name="canLaunchWindowFunc">Can launch window func.</param>
		/// <param name="launchWindowAction">Launch window action.</param>
		protected void Init(System.Func<int> sessionGetter, System.Func<int> gameCounterGetter, System.Func<int> gameBalanceGetter, System.Func<int> wonInARowGetter, System.Func<bool> canLaunchWindowFunc, System.Action launchWindowAction)
		{
			// The stored state and the rated and skip delegates must be in place before
			// AppRaterController.Init, since Init asks the rated delegate whether to download
			// config. A user who already rated skips the download.
			Load();
			AppRaterController.SetRaterHasRatedFunc (HasRatedAlready);
			AppRaterController.SetRaterHasSkippedTooMuchTimes(HasSkippedTooMuchTimes);
			AppRaterController.Init ();
			// Each target is read from the config key of the same name at check time, so later
			// config loads still apply. For example, a session count of 4 against a target of 5
			// fails.
			AppRaterController.SetCondition ("apprater_cond_gamesession", sessionGetter, ConditionOperator.GEqualThan);
			AppRaterController.SetCondition ("apprater_cond_game_counter", gameCounterGetter, ConditionOperator.GEqualThan);
			AppRaterController.SetCondition ("apprater_cond_minimum_game_balance", gameBalanceGetter, ConditionOperator.GEqualThan);
			AppRaterController.SetCondition ("apprater_cond_minimum_win_in_row", wonInARowGetter, ConditionOperator.GEqualThan);

			AppRaterController.SetRaterWindowReadinessGetter(canLaunchWindowFunc);
			AppRaterController.SetRaterLaunchAction(launchWindowAction);
		}

		/// <summary>
		/// Sets an action to get analytics events.
		/// </summary>
		/// <param name="analyticsAction">Analytics action.</param>
		public void SetAnalyticsAction(System.Action<string,string> analyticsAction)
		{
			this.analyticsAction = analyticsAction;
		}

		protected void SetParent(Transform parent)
		{
			this.transform.parent = parent;
		}

		#endregion

		#region Logic

		public bool CanShow(string trigger)
		{
			return AppRaterController.CanShowRaterForTrigger (trigger) == RaterShowResult.Ok;
		}

		public bool Show(string trigger)
		{
			return AppRaterController.ShowAppRater(trigger);
		}

		#endregion

		#region Actions

		/// <summary>
		/// Skips are counted only when the limit is positive, and reaching the limit stores -1,
		/// which marks the rater as disabled. With a limit of 3, the third skip makes skips 3, and
		/// since 3 &gt;= 3, -1 is stored.
		/// </summary>
		public void NoAction()
		{
			ReportToAnalytics(RaterResult.Later);
			if (MaxSkips > 0)
			{
				skips++;
				if (skips >= MaxSkips)
				{
					skips = DisabledBySkipsValue;
				}
				Save ();
			}
		}

		public void LowAction()
		{
			rated = true;
			ReportToAnalytics(RaterResult.Low);
			Save ();
		}

		public void HighAction()
		{
			rated = true;
			ReportToAnalytics(RaterResult.High);
			ratedHighAndMinimized = true;
			OpenReviewURL ();
			Save ();
		}

		/// <summary>
		/// Stores the same outcome as HighAction without reporting analytics or opening the review
		/// URL.
		/// </summary>
		public void HighActionWithoutRedirection()
		{
			rated = true;
			ratedHighAndMinimized = true;
			Save ();
		}

		#endregion

		#region Condition getter

		private bool HasRatedAlready()
		{
			return rated;
		}

		private bool HasSkippedTooMuchTimes()
		{
			return skips == DisabledBySkipsValue;
		}

		private void OpenReviewURL()
		{
			Application.OpenURL (ReviewUrl);
		}

		#endregion

		#region Analytics

		/// <summary>
		/// Reports the result to analytics.
		/// </summary>
		/// <param name="result">Result.</param>
		private void ReportToAnalytics(RaterResult result)
		{
			// Nothing is reported when no action is set or no event is configured for the result;
			// NotShown always maps to no event.
			if (analyticsAction != null)
			{
				var evt = AppRaterController.GetAnalyticsEventFor(result);
				if (evt != null)
				{
					analyticsAction(evt.category, evt.action);
				}
			}
		}

		#endregion

		#region Storage

		private void Save()
		{
			PlayerPrefs.SetInt(PrefsKey, rated ? 1 : 0);
			PlayerPrefs.SetInt(SkippedTimesPrefsKey, skips);
			PlayerPrefs.Save ();
		}

		private void Load()
		{
			// Missing keys read as 0, so a first run starts unrated with no skips.
			rated = (PlayerPrefs.GetInt(PrefsKey) == 1);
			skips = PlayerPrefs.GetInt (SkippedTimesPrefsKey, 0);
		}

		#endregion

		#region Debug

		public void SetConfigUrlOverride(string urlOverride)
		{
			AppRaterController.SetConfigUrlOverride (urlOverride);	
		}

		public RaterShowResult GetDebugResultForTrigger(string trigger)
		{
			return AppRaterController.CanShowRaterForTrigger (trigger);
		}

		public string GetDebugString()
		{
			// Shows "Disabled (limit)" once skips are -1, "count/limit" while a limit is set, and
			// "Not used" for a limit of 0 or below.
			return AppRaterController.GetDebugString () + "\nSkips to disable: " + (HasSkippedTooMuchTimes() ? "Disabled (" + MaxSkips + ")" : (MaxSkips > 0 ? (skips + "/" + MaxSkips) : "Not used"));
		}

		private static string GetTag()
		{
			return "[StandardRater] ";
		}

		private void OnApplicationPause(bool paused)
		{
			// On resume, reports CameBackAfterHigh if a high rating came before the pause, then
			// clears the flag so the return is reported only once.
			if (!paused)
			{
				// If we are back from a high rate and we minimized
				if (ratedHighAndMinimized)
				{
					ReportToAnalytics (RaterResult.CameBackAfterHigh);
				}
				ratedHighAndMinimized = false;
			}
		}

		#endregion
	}
}
