/*
 * Accepts an option from 1 to 10, or a one-argument call where the option stays 0. The operand is
 * converted with the (2, -512, 511) call and handed, with 16 and the option, to a ᜀ overload that
 * writes state. An explicit option of 0 or 11 sets the Num error instead.
 */
using SpreadsheetGear;

partial class BondFunctions
{
	internal partial class RoundingFunction : OptionalArgFunction
	{
		internal RoundingFunction(global::FormulaDecoder decoder, ArgumentContext.FunctionDef definition, ArgumentDescriptor[] arguments, ArgumentDescriptor source) : base(decoder, definition, arguments, source)
		{
		}
		internal override void ComputeWithOption(ref global::FormulaDecoder.ReferenceBuilder builder, ArgumentRange operand, int option, ref EvalState state)
		{
			if (option > 0 && option <= 10 || this.ᜍ() == 1)
			{
				double value = RoundingFunction.ᜀ(ref builder, operand, 2, -512L, 511L);
				RoundingFunction.ᜀ(ref builder, value, 16, option, ref state);
				return;
			}
			builder.ᜀ(ValueError.Num);
		}
	}
}
