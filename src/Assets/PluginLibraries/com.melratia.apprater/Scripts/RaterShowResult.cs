namespace MIVEFEN.Rater.Controller
{
	/// <summary>
	/// Whether the rater can be shown for a trigger, or the reason why not.
	/// </summary>
	public enum RaterShowResult
	{
		/// <summary>
		/// First value, so a default RaterShowResult is Ok.
		/// </summary>
		Ok,
		ConfigBeingDownloaded,
		AlreadyShown,
		IsNotEnabled,
		InactiveTrigger,
		AlreadyRated,
		SkippedTooManyTimes,
		WindowNotReady,
		NoConnection,
		ConditionsNotMet
	}
}
