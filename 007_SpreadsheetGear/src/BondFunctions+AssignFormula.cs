/*
 * Evaluates one argument into a result sink, first handing the target to the sink when they are
 * different objects, then finishing the sink or writing ValueError.Value.
 */
using SpreadsheetGear;

internal partial class BondFunctions
{
	internal sealed partial class AssignFormula : SingleArgFormula
	{
		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange target, ResultSink sink)
		{
			if ((object)sink != (object)target)
			{
				target.ᜁ(ref builder, sink);
			}
			ApplyScalar(ref builder, sink);
		}

		internal override void Prepare(FormulaDecoder decoder)
		{
			this.ᜀ(decoder, (FunctionFlags)(ushort)16512, gmn);
		}

		private static void ApplyScalar(ref FormulaDecoder.ReferenceBuilder builder, ResultSink sink)
		{
			// Both calls must succeed; the builder call is skipped when sink.ᜮ() is false.
			if (sink.ᜮ() && builder.ᜁ(ref sink.gkc, ref sink.gkb))
			{
				sink.gkl();
				return;
			}
			sink.ᜁ(ref builder, ValueError.Value);
		}
	}
}
