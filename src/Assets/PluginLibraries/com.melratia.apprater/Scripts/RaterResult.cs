namespace MIVEFEN.Rater.Controller
{
	/// <summary>
	/// What the user did with the rater window, as reported to analytics.
	/// </summary>
	public enum RaterResult
	{
		NotShown,
		Later,
		Low,
		High,
		CameBackAfterHigh
	}
}
