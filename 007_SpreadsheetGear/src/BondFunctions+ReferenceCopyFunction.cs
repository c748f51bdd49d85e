internal partial class BondFunctions
{
	/// <summary>
	/// Each path has the argument gmn fill an evaluation state, result.gkc or the caller's state,
	/// and calls ifs() on it before it is passed on.
	/// </summary>
	internal sealed class ReferenceCopyFunction : SingleArgFormula
	{
		internal ReferenceCopyFunction(ArgumentContext.FunctionDef function, ArgumentDescriptor argument)
			: base(function, FunctionFlags.ᜉ | FunctionFlags.ᜏ, argument)
		{
		}

		internal override int FunctionCode()
		{
			return 118;
		}

		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange result)
		{
			gmn.ᡭ(ref builder, ref result.gkc);
			result.gkc.ifs();
			result.gkm();
		}

		internal override void EvaluateWith(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange result, ResultSink sink)
		{
			result.EvaluateSteps(ref builder);
			result.gkc.ifs();
			// When sink is the same object as result the state is already in place, so it is
			// copied only into a different sink.
			if ((object)sink != (object)result)
			{
				sink.ᜂ(ref result.gkc);
			}
		}

		internal override void EvaluateToRef(ref FormulaDecoder.ReferenceBuilder builder, ref BiffSheet.CellResult cell)
		{
			// hql() runs before builder.ᜌ() is read and hqh() after the cell is written, as in
			// SumFunction2's AccumulateOne.
			builder.hql();
			ArgumentRange result = builder.ᜌ();
			gmn.ᡭ(ref builder, ref result.gkc);
			result.gkc.ifs();
			builder.ᜀ(ref cell, ref result.gkc);
			builder.hqh();
		}

		internal override void CopyTo(ref FormulaDecoder.ReferenceBuilder builder, ref EvalState state)
		{
			gmn.ᡭ(ref builder, ref state);
			state.ifs();
		}

		internal override void Prepare(FormulaDecoder decoder)
		{
			this.ᜀ(decoder, (FunctionFlags)(ushort)16640, gmn);
		}
	}
}
