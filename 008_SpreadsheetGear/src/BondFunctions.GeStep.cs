internal partial class BondFunctions
{
	/// <summary>GESTEP(number, [step]): 1 when number is at least step (0 by default), else 0; read as DELTA reads its arguments.</summary>
	internal partial class GeStepFunction : DeltaFunction
	{
		/// <summary>
		/// Takes the same shared function flags as the other numeric worksheet functions in this
		/// class.
		/// </summary>
		internal GeStepFunction(CalculationEngine engine, Criteria.CriteriaOperator kind, Expression[] arguments, Expression source)
			: base(engine, kind, arguments, source)
		{
		}

		protected override double ComputeEquality(ref CalculationEngine.EvalState state, double first, double second)
		{
			return state.fra() ? 0.0 : (first >= second ? 1.0 : 0.0);
		}
	}
}
