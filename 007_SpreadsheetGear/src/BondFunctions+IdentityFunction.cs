internal partial class BondFunctions
{
	/// <summary>
	/// Returns the value that builder.GetDate1904Serial supplies. Every evaluation path reads it
	/// fresh instead of caching it.
	/// </summary>
	internal sealed class TodayFunction : NullaryFunction
	{
		internal TodayFunction(Criteria.CriteriaOperator function)
			: base(function, FunctionFlags.ᜆ | FunctionFlags.ᜈ | FunctionFlags.ᜎ | FunctionFlags.ᜏ)
		{
		}

		/// <summary>
		/// This is a fixed code returned for this function. It does not depend on the constructor
		/// argument.
		/// </summary>
		internal override int Code()
		{
			return 221;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState builder, Operand result)
		{
			result.SetNumber(builder.GetDate1904Serial());
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState builder, Operand result)
		{
			result.SetNumber(builder.GetDate1904Serial());
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState builder, ref Worksheet2.ValueSink cell)
		{
			cell.StoreNumber(ref builder, builder.GetDate1904Serial());
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState builder)
		{
			return builder.GetDate1904Serial();
		}

		/// <summary>
		/// This is the operator path. The pending operation is finished first, then a new frame is
		/// pushed, so the serial lands in the frame that is now current rather than in one still in
		/// use.
		/// </summary>
		internal override void ApplyOperatorResult(ref CalculationEngine.EvalState builder)
		{
			builder.FinishOperation();
			builder.PushFrame();
			builder.GetCurrentFrame().SetNumber(builder.GetDate1904Serial());
		}

		internal override void ApplyRangeResult(ref CalculationEngine.EvalState builder)
		{
			// The range path pushes the serial straight onto RangeState as a plain number, without
			// going through a frame.
			builder.RangeState.PushNumber(builder.GetDate1904Serial());
		}

		/// <summary>
		/// The flag set is applied with SetFlags when the function is attached, separately from the
		/// flags passed to the base constructor.
		/// </summary>
		internal override void Attach(CalculationEngine engine)
		{
			this.SetFlags(engine, (FunctionFlags)(ushort)24736);
		}
	}
}
