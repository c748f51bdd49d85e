internal partial class BondFunctions
{
	internal partial class GeStepFunction : ArgumentEvaluator
	{
		/// <summary>
		/// Takes the same shared function flags as the other numeric worksheet functions in this
		/// class.
		/// </summary>
		internal GeStepFunction(CalculationEngine engine, Criteria.CriteriaOperator kind, Expression[] arguments, Expression source)
			: base(engine, kind, FunctionFlags.ᜈ | FunctionFlags.ᜏ, arguments, source)
		{
		}
	}
}
