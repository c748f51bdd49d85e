partial class BondFunctions
{
	/// <summary>
	/// Converts its single argument with the same RoundingFunction.ᜀ call (2, -512, 511) that
	/// RoundingFunction uses, then passes that number through builder.ᜇ, as ValueFunction does.
	/// </summary>
	internal class ClampedFunction : NumericFunction
	{
		internal ClampedFunction(global::FormulaDecoder decoder, ArgumentContext.FunctionDef definition, ArgumentDescriptor[] arguments, ArgumentDescriptor source) : base(decoder, definition, arguments, source)
		{
		}
		internal override double ComputeNumber(ref global::FormulaDecoder.ReferenceBuilder builder, ArgumentRange operand)
		{
			return builder.ᜇ(RoundingFunction.ᜀ(ref builder, operand, 2, -512L, 511L));
		}
	}
}
