internal partial class BondFunctions
{
	/// <summary>
	/// Passes the value of builder.ᜥ() on unchanged through every path: into a result sink, a cell
	/// result, a returned double or builder.hmq.
	/// </summary>
	internal sealed class IdentityFunction : ᡎ
	{
		internal IdentityFunction(ArgumentContext.FunctionDef function)
			: base(function, FunctionFlags.ᜆ | FunctionFlags.ᜈ | FunctionFlags.ᜎ | FunctionFlags.ᜏ)
		{
		}

		internal override int FunctionCode()
		{
			return 221;
		}

		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange result)
		{
			((ResultSink)result).ᜁ(builder.ᜥ());
		}

		internal override void EvaluateChecked(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange result)
		{
			((ResultSink)result).ᜁ(builder.ᜥ());
		}

		internal override void EvaluateToRef(ref FormulaDecoder.ReferenceBuilder builder, ref BiffSheet.CellResult cell)
		{
			cell.ᜃ(ref builder, builder.ᜥ());
		}

		/// <summary>
		/// The raw double is returned without conversion, so numeric callers see the same value the
		/// sinks receive.
		/// </summary>
		internal override double Compute(ref FormulaDecoder.ReferenceBuilder builder)
		{
			return builder.ᜥ();
		}

		internal override void Calculate(ref FormulaDecoder.ReferenceBuilder builder)
		{
			// hqg() and hql() run before builder.ᜌ() is read, so the sink written is the one
			// current after those calls, the same order LogicalTrueFunction.Calculate uses.
			builder.hqg();
			builder.hql();
			((ResultSink)builder.ᜌ()).ᜁ(builder.ᜥ());
		}

		internal override void StoreResult(ref FormulaDecoder.ReferenceBuilder builder)
		{
			builder.hmq.ᜀ(builder.ᜥ());
		}

		internal override void Prepare(FormulaDecoder decoder)
		{
			this.ᜁ(decoder, (FunctionFlags)(ushort)24736);
		}
	}
}
