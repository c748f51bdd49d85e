partial class BondFunctions
{
	/// <summary>
	/// Turns one argument into a double: the argument is loaded into a Complex, and ConvertOperand
	/// takes value.ᜀ() and passes it through builder.ᜇ. Calculate writes ReadNumber's result into
	/// target viewed as a ResultSink, as NumericFunction does.
	/// </summary>
	internal class ValueFunction : FunctionBase
	{
		internal ValueFunction(global::FormulaDecoder decoder, ArgumentContext.FunctionDef definition, ArgumentDescriptor[] arguments, ArgumentDescriptor source) : base(decoder, definition, FunctionFlags.ᜈ | FunctionFlags.ᜏ, arguments, source)
		{
		}
		internal override void Calculate(ref global::FormulaDecoder.ReferenceBuilder builder, ArgumentRange target)
		{
            ((ResultSink)target).ᜁ(this.ReadNumber(ref builder));
		}
		internal override void CalculateAt(ref global::FormulaDecoder.ReferenceBuilder builder, int index, ResultSink sink)
		{
			if (!this.ᜂ(ref builder, 1))
			{
				return;
			}
			Complex operand = default(Complex);
			operand.ᜀ(ref builder, builder.ᜧ()[index]);
			// If hpu() is set after loading, sink is left unwritten; CalculateInto uses the same
			// check to choose ᜃ for result.
			if (!builder.hpu())
			{
				sink.ᜁ(this.ConvertOperand(ref builder, operand));
			}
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
			if (!builder.hpu())
			{
				result.ᜀ(ref builder, this.ConvertOperand(ref builder, operand));
			}
			else
			{
				builder.ᜃ(ref result);
			}
		}
		internal override double ReadNumber(ref global::FormulaDecoder.ReferenceBuilder builder)
		{
			if (!this.ᜂ(ref builder, 1))
			{
				// 0.0 is returned when the ᜂ count check fails, so Calculate, which writes this
				// value unconditionally, stores 0 in that case.
				return 0.0;
			}
			Complex operand = default(Complex);
			operand.ᜀ(ref builder, this.gmk[0]);
			return this.ConvertOperand(ref builder, operand);
		}
		private double ConvertOperand(ref global::FormulaDecoder.ReferenceBuilder builder, Complex value)
		{
			return builder.ᜇ(value.ᜀ());
		}
	}
}
