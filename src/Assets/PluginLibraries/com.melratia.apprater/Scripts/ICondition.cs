namespace MIVEFEN.Rater.Controller
{
	/// <summary>
	/// A rule that must hold before the rater may be shown.
	/// </summary>
	public interface ICondition
	{
		bool IsSatisfied();

		string GetDebugString();
	}
}
