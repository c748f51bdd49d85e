internal partial class BondFunctions
{
	/// <summary>
	/// Takes no arguments and always yields TRUE. EvaluateAsLogical lets callers treat it as a
	/// fixed value.
	/// </summary>
	internal sealed class TrueFunction : NullaryFunction
	{
		internal TrueFunction(Criteria.CriteriaOperator function)
			: base(function, FunctionFlags.ᜇ | FunctionFlags.ᜊ)
		{
		}

		internal override int Code()
		{
			return 34;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState builder, Operand result)
		{
			result.SetBool(true);
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState builder, Operand result)
		{
			result.SetBool(true);
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState builder, ref Worksheet2.ValueSink cell)
		{
			// Record storage passes the bool itself to builder.StoreValue, unlike the numeric
			// paths, which use 1.0.
			builder.StoreValue(ref cell, true);
		}

		internal override bool EvaluateAsLogical(ref CalculationEngine.EvalState builder)
		{
			return true;
		}

		/// <summary>
		/// In numeric contexts TRUE counts as 1.0, the same number that ApplyRangeResult pushes.
		/// </summary>
		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState builder)
		{
			return 1.0;
		}

		/// <summary>
		/// The order is fixed: finish the pending operation, push a frame, then set it. The boolean
		/// therefore ends up in the new current frame.
		/// </summary>
		internal override void ApplyOperatorResult(ref CalculationEngine.EvalState builder)
		{
			builder.FinishOperation();
			builder.PushFrame();
			builder.GetCurrentFrame().SetBool(true);
		}

		internal override void ApplyRangeResult(ref CalculationEngine.EvalState builder)
		{
			// The range path drops the logical type and carries TRUE as the number 1.0.
			builder.RangeState.PushNumber(1.0);
		}

		internal override void Attach(CalculationEngine engine)
		{
			this.SetFlags(engine, (FunctionFlags)(ushort)576);
		}
	}
}
