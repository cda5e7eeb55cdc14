/*
 * Compares a game value with a target value, both fetched through delegates at every check, using
 * an operator given at construction or changed later through the property. Each time the operator
 * is set, a new evaluator closure is built, so IsSatisfied only runs that closure.
 */
using System;
namespace MIVEFEN.Rater.Controller
{
	public class Condition<T> : ICondition where T : struct, IComparable<T>
	{
		public Func<T> targetValueGetter;
		public Func<T> gameValueGetter;
		private ConditionOperator comparisonOperator;
		private Func<bool> conditionEvaluator;

		public Condition(Func<T> targetValueGetter, Func<T> gameValueGetter, ConditionOperator comparisonOperator)
		{
			this.targetValueGetter = targetValueGetter;
			this.gameValueGetter = gameValueGetter;
			this.comparisonOperator = comparisonOperator;
			CreateEvaluator();
		}

		#region Getters

		public ConditionOperator ComparisonOperator
		{
			get {
				return comparisonOperator;
			}
			set {
				comparisonOperator = value;
				CreateEvaluator();
			}
		}

		/// <summary>
		/// The game value is always the left side of CompareTo, so LessThan means the game value is
		/// below the target. Example: game 3 and target 5 under GEqualThan give 3.CompareTo(5) =
		/// -1, so the condition is not satisfied.
		/// </summary>
		private void CreateEvaluator()
		{
			switch (comparisonOperator)
			{
			case ConditionOperator.Equal:
				conditionEvaluator = () => gameValueGetter.Invoke().CompareTo(targetValueGetter.Invoke()) == 0;
				break;
			case ConditionOperator.NotEqual:
				conditionEvaluator = () => !(gameValueGetter.Invoke().CompareTo(targetValueGetter.Invoke()) == 0);
				break;
			case ConditionOperator.LessThan:
				conditionEvaluator = () => gameValueGetter.Invoke().CompareTo(targetValueGetter.Invoke()) < 0;
				break;
			case ConditionOperator.LEqualThan:
				conditionEvaluator = () => gameValueGetter.Invoke().CompareTo(targetValueGetter.Invoke()) <= 0;
				break;
			case ConditionOperator.GreaterThan:
				conditionEvaluator = () => gameValueGetter.Invoke().CompareTo(targetValueGetter.Invoke()) > 0;
				break;
			case ConditionOperator.GEqualThan:
				conditionEvaluator = () => gameValueGetter.Invoke().CompareTo(targetValueGetter.Invoke()) >= 0;
				break;
			}
		}
		#endregion

		#region Logic

		public bool IsSatisfied()
		{
			return conditionEvaluator ();
		}

		#endregion

		/// <summary>
		/// Invokes both getters again, so the printed values and the result reflect the moment of
		/// this call.
		/// </summary>
		public string GetDebugString()
		{
			return (gameValueGetter == null ? "null" : gameValueGetter.Invoke().ToString()) + " [" + comparisonOperator + "] " + (targetValueGetter == null ? "null" : targetValueGetter.Invoke().ToString()) + " = " + this.IsSatisfied ();
		}
	}
}
