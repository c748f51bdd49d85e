partial class BondFunctions
{
	/// <summary>
	/// Two-argument function: both arguments are loaded into Complex values, and Store combines
	/// them as Complex.Subtract(left, right), with the first argument first in the call, then
	/// writes that into the EvalState chosen by each entry point.
	/// </summary>
	internal class PairFunction : FunctionBase
	{
		internal PairFunction(global::FormulaDecoder decoder, ArgumentContext.FunctionDef definition, ArgumentDescriptor[] arguments, ArgumentDescriptor source) : base(decoder, definition, FunctionFlags.ᜉ | FunctionFlags.ᜏ, arguments, source)
		{
		}
		internal override void Calculate(ref global::FormulaDecoder.ReferenceBuilder builder, ArgumentRange target)
		{
			// A failed ᜂ check for 2 arguments leaves target untouched.
			if (!this.ᜂ(ref builder, 2))
			{
				return;
			}
			Complex left = default(Complex);
			left.ᜀ(ref builder, this.gmk[0]);
			Complex right = default(Complex);
			right.ᜀ(ref builder, this.gmk[1]);
			target.gkk();
			this.Store(ref builder, left, right, ref target.gkc);
		}
		internal override void CalculateAt(ref global::FormulaDecoder.ReferenceBuilder builder, int index, ResultSink sink)
		{
			if (!this.ᜂ(ref builder, 2))
			{
				return;
			}
			Complex left = default(Complex);
			// The operands come from consecutive builder.ᜧ() slots, index for left and index + 1
			// for right; swapping them would swap the Subtract order.
			left.ᜀ(ref builder, builder.ᜧ()[index]);
			Complex right = default(Complex);
			right.ᜀ(ref builder, builder.ᜧ()[index + 1]);
			sink.gkk();
			this.Store(ref builder, left, right, ref sink.gkc);
		}
		internal override void CalculateInto(ref global::FormulaDecoder.ReferenceBuilder builder, ref BiffSheet.CellResult result)
		{
			if (!this.ᜂ(ref builder, 2))
			{
				builder.ᜃ(ref result);
				return;
			}
			Complex left = default(Complex);
			left.ᜀ(ref builder, this.gmk[0]);
			Complex right = default(Complex);
			right.ᜀ(ref builder, this.gmk[1]);
			// The scratch range opened by hql is closed by hqh after result is set. If hpu() is
			// set after Store, result goes down the same ᜃ path as a failed count check.
			builder.hql();
			ArgumentRange output = builder.ᜌ();
			this.Store(ref builder, left, right, ref output.gkc);
			if (builder.hpu())
			{
				builder.ᜃ(ref result);
			}
			else
			{
				builder.ᜀ(ref result, ref output.gkc);
			}
			builder.hqh();
		}
		internal override void CalculateValue(ref global::FormulaDecoder.ReferenceBuilder builder, ref EvalState state)
		{
			if (!this.ᜂ(ref builder, 2))
			{
				return;
			}
			Complex left = default(Complex);
			left.ᜀ(ref builder, this.gmk[0]);
			Complex right = default(Complex);
			right.ᜀ(ref builder, this.gmk[1]);
			this.Store(ref builder, left, right, ref state);
		}
		private void Store(ref global::FormulaDecoder.ReferenceBuilder builder, Complex left, Complex right, ref EvalState state)
		{
			left = Complex.Subtract(left, right);
			left.ᜀ(ref builder, ref state);
		}
	}
}
