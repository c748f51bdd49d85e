internal partial class BondFunctions
{
	/// <summary>
	/// Yields a constant: true for result ranges and cells, and 1.0 where a double is returned or
	/// stored, so numeric paths see true as one.
	/// </summary>
	internal sealed class LogicalTrueFunction : ᡎ
	{
		internal LogicalTrueFunction(ArgumentContext.FunctionDef function)
			: base(function, FunctionFlags.ᜇ | FunctionFlags.ᜊ)
		{
		}

		internal override int FunctionCode()
		{
			return 34;
		}

		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange result)
		{
			result.ᜃ(true);
		}

		internal override void EvaluateChecked(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange result)
		{
			result.ᜃ(true);
		}

		internal override void EvaluateToRef(ref FormulaDecoder.ReferenceBuilder builder, ref BiffSheet.CellResult cell)
		{
			cell.ᜀ(builder.hns, true);
		}

		internal override bool IsConstant(ref FormulaDecoder.ReferenceBuilder builder)
		{
			// The result depends on nothing in the builder, so this holds for every call.
			return true;
		}

		internal override double Compute(ref FormulaDecoder.ReferenceBuilder builder)
		{
			return 1.0;
		}

		internal override void Calculate(ref FormulaDecoder.ReferenceBuilder builder)
		{
			// As in IdentityFunction.Calculate, hqg() and hql() run before the range from
			// builder.ᜌ() receives true.
			builder.hqg();
			builder.hql();
			builder.ᜌ().ᜃ(true);
		}

		internal override void StoreResult(ref FormulaDecoder.ReferenceBuilder builder)
		{
			builder.hmq.ᜀ(1.0);
		}

		internal override void Prepare(FormulaDecoder decoder)
		{
			this.ᜁ(decoder, (FunctionFlags)(ushort)576);
		}
	}
}
