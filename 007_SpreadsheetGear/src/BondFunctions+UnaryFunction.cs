partial class BondFunctions
{
	/// <summary>
	/// One-argument function: the argument is loaded into a Complex, and Store applies ᜅ and writes
	/// the outcome into target.gkc, sink.gkc, a scratch output.gkc or the caller's state, depending
	/// on which entry point ran.
	/// </summary>
	internal class UnaryFunction : FunctionBase
	{
		internal UnaryFunction(global::FormulaDecoder decoder, ArgumentContext.FunctionDef definition, ArgumentDescriptor[] arguments, ArgumentDescriptor source) : base(decoder, definition, FunctionFlags.ᜉ | FunctionFlags.ᜏ, arguments, source)
		{
		}
		internal override void Calculate(ref global::FormulaDecoder.ReferenceBuilder builder, ArgumentRange target)
		{
			if (!this.ᜂ(ref builder, 1))
			{
				return;
			}
			Complex operand = default(Complex);
			operand.ᜀ(ref builder, this.gmk[0]);
			target.gkk();
			this.Store(ref builder, operand, ref target.gkc);
		}
		internal override void CalculateAt(ref global::FormulaDecoder.ReferenceBuilder builder, int index, ResultSink sink)
		{
			if (!this.ᜂ(ref builder, 1))
			{
				return;
			}
			Complex operand = default(Complex);
			// The operand comes from the already filled builder.ᜧ() slot at index, not from
			// gmk[0].
			operand.ᜀ(ref builder, builder.ᜧ()[index]);
			sink.gkk();
			this.Store(ref builder, operand, ref sink.gkc);
		}
		internal override void CalculateInto(ref global::FormulaDecoder.ReferenceBuilder builder, ref BiffSheet.CellResult result)
		{
			if (!this.ᜂ(ref builder, 1))
			{
				builder.ᜃ(ref result);
				return;
			}
			Complex operand = default(Complex);
			operand.ᜀ(ref builder, this.gmk[0]);
			// Unlike Calculate, no gkk() runs on the scratch output before Store. hpu() afterwards
			// chooses between copying output.gkc into result and the ᜃ path also used on a failed
			// count, and hqh closes the hql range.
			builder.hql();
			ArgumentRange output = builder.ᜌ();
			this.Store(ref builder, operand, ref output.gkc);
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
			if (!this.ᜂ(ref builder, 1))
			{
				return;
			}
			Complex operand = default(Complex);
			operand.ᜀ(ref builder, this.gmk[0]);
			this.Store(ref builder, operand, ref state);
		}
		private void Store(ref global::FormulaDecoder.ReferenceBuilder builder, Complex value, ref EvalState state)
		{
			value.ᜅ(value);
			value.ᜀ(ref builder, ref state);
		}
	}
}
