namespace MIVEFEN.Rater.Controller
{
	/// <summary>
	/// How a <see cref="Condition{T}"/> compares the game value with the target value.
	/// </summary>
	public enum ConditionOperator
	{
		Equal,
		NotEqual,
		LessThan,
		LEqualThan,
		GreaterThan,
		GEqualThan
	}
}
