internal partial class BondFunctions
{
	/// <summary>
	/// Every path feeds builder.ᜍ two numbers: the first argument and, only when this.ᜍ() is
	/// exactly 2, the second, else 0.0; one argument x gives ᜍ(x, 0.0).
	/// </summary>
	internal sealed class PairwiseFunction : FunctionBase2
	{
		internal PairwiseFunction(ArgumentContext.FunctionDef function, ArgumentDescriptor[] arguments)
			: base(function, FunctionFlags.ᜈ | FunctionFlags.ᜏ, arguments, 197)
		{
		}

		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange result)
		{
			((ResultSink)result).ᜁ(builder.ᜍ(gmk[0].ᢤ(ref builder), (this.ᜍ() == 2) ? gmk[1].ᢤ(ref builder) : 0.0));
		}

		/// <summary>
		/// EvaluateAt reads both operands from the builder's slot list at index and index + 1
		/// rather than from gmk, so those slots must already hold them.
		/// </summary>
		internal override void EvaluateAt(ref FormulaDecoder.ReferenceBuilder builder, int index, ResultSink sink)
		{
			sink.ᜁ(builder.ᜍ(builder.ᜧ()[index].ᜎ(ref builder), (this.ᜍ() == 2) ? builder.ᜧ()[index + 1].ᜎ(ref builder) : 0.0));
		}

		internal override void EvaluateToRef(ref FormulaDecoder.ReferenceBuilder builder, ref BiffSheet.CellResult cell)
		{
			cell.ᜀ(ref builder, builder.ᜍ(gmk[0].ᢤ(ref builder), (this.ᜍ() == 2) ? gmk[1].ᢤ(ref builder) : 0.0));
		}

		internal override double Compute(ref FormulaDecoder.ReferenceBuilder builder)
		{
			return builder.ᜍ(gmk[0].ᢤ(ref builder), (this.ᜍ() == 2) ? gmk[1].ᢤ(ref builder) : 0.0);
		}

		internal override void StoreResult(ref FormulaDecoder.ReferenceBuilder builder)
		{
			// The first argument is evaluated before the second, as in the other members.
			double a = gmk[0].ᢤ(ref builder);
			double b = ((this.ᜍ() == 2) ? gmk[1].ᢤ(ref builder) : 0.0);
			builder.hmq.ᜀ(builder.ᜍ(a, b));
		}
	}
}
