partial class BondFunctions
{
	/// <summary>
	/// One-argument function: the argument is loaded into a Complex, and Store applies ᜇ to it and
	/// writes the outcome into the EvalState chosen by the entry point, which is target.gkc,
	/// sink.gkc, a scratch output.gkc or the caller's state.
	/// </summary>
	internal class ListFunction : FunctionBase
	{
		internal ListFunction(global::FormulaDecoder decoder, ArgumentContext.FunctionDef definition, ArgumentDescriptor[] arguments, ArgumentDescriptor source) : base(decoder, definition, FunctionFlags.ᜉ | FunctionFlags.ᜏ, arguments, source)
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
			// CalculateAt takes its operand from the builder.ᜧ() slot at index rather than
			// evaluating gmk[0] again.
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
			// hql and the hqh at the end bracket the scratch output range. If hpu() is set after
			// Store, result takes the ᜃ path used for a failed argument count instead of copying
			// output.gkc.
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
			value.ᜇ(value);
			value.ᜀ(ref builder, ref state);
		}
	}
}
