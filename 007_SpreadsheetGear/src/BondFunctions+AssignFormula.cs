/*
 * Turns one text argument into a time number. The operand is copied into the result slot if
 * needed, dereferenced when it is a reference, and parsed with TryParseTimeValue. Input that is
 * not text, or that does not parse, becomes the Value error.
 */
using SpreadsheetGear;

internal partial class BondFunctions
{
	internal sealed partial class TimeValueFunction : UnaryFunction
	{
		internal override void EvaluateOperandInto(ref CalculationEngine.EvalState builder, Operand target, NumericResult sink)
		{
			// Copying is skipped when the caller evaluates in place, where sink and target are the
			// same object.
			if ((object)sink != (object)target)
			{
				target.CopyTo(ref builder, sink);
			}
			ApplyScalar(ref builder, sink);
		}

		internal override void Attach(CalculationEngine engine)
		{
			this.RegisterChild(engine, (FunctionFlags)(ushort)16512, gmn);
		}

		private static void ApplyScalar(ref CalculationEngine.EvalState builder, NumericResult sink)
		{
			// A reference argument is tested by the value it points to.
			if (!sink.IsDereferenced())
			{
				((Operand)sink).Dereference(ref builder);
			}
			// Only text is parsed, so a number or logical argument falls through to the error. On
			// success the parsed value sits in sink.Number before MarkNumber is called.
			if (sink.IsText() && builder.TryParseTimeValue(ref sink.Text, ref sink.Number))
			{
				sink.MarkNumber();
				return;
			}
			sink.SetError(ref builder, ValueError.Value);
		}
	}
}
