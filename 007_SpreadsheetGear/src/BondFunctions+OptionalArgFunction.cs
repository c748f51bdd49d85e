/*
 * Base for functions that take a required operand and an optional integer option, with subclasses
 * doing the work in ComputeWithOption. Each entry point accepts one or two arguments through ᜁ(1,
 * 2) and rejects a gld() argument with the Value error. It then evaluates the operand and reads
 * the option only when ᜍ() is 2, leaving it at 0 otherwise. Finally it calls ComputeWithOption
 * with the EvalState that should receive the result. RoundingFunction, the subclass shown, treats
 * the 0 left by a one-argument call differently from an explicit 0.
 */
using SpreadsheetGear;

partial class BondFunctions
{
	internal abstract class OptionalArgFunction : FunctionBase
	{
		internal abstract void ComputeWithOption(ref global::FormulaDecoder.ReferenceBuilder builder, ArgumentRange operand, int option, ref EvalState state);

		internal OptionalArgFunction(global::FormulaDecoder decoder, ArgumentContext.FunctionDef definition, ArgumentDescriptor[] arguments, ArgumentDescriptor source) : base(decoder, definition, FunctionFlags.ᜉ | FunctionFlags.ᜏ, arguments, source)
		{
		}
		internal override void Calculate(ref global::FormulaDecoder.ReferenceBuilder builder, ArgumentRange target)
		{
			if (!this.ᜁ(ref builder, 1, 2))
			{
				return;
			}
			if (this.gmk[0].gld() || (this.ᜍ() == 2 && this.gmk[1].gld()))
			{
				builder.ᜀ(ValueError.Value);
				return;
			}
			// The operand is evaluated straight into target, and ComputeWithOption writes back
			// into target.gkc, so target serves as both input and output. gkm() runs only when
			// hpu() is clear afterwards.
			this.gmk[0].Calculate(ref builder, target);
			target.ᜑ(ref builder);
			int option = 0;
			if (this.ᜍ() == 2)
			{
				option = this.ᜀ(ref builder, this.gmk[1]);
			}
			this.ComputeWithOption(ref builder, target, option, ref target.gkc);
			if (builder.hpu())
			{
				return;
			}
			target.gkm();
		}
		internal override void CalculateAt(ref global::FormulaDecoder.ReferenceBuilder builder, int index, ResultSink sink)
		{
			if (!this.ᜁ(ref builder, 1, 2))
			{
				return;
			}
			ArgumentRange operand = builder.ᜧ()[index];
			operand.ᜑ(ref builder);
			int option = 0;
			if (this.ᜍ() == 2)
			{
				// The option comes from the slot after the operand, index + 1, and is cast to int.
				// The operand slot at index must already be filled by the caller.
				option = (int)this.ᜈ(ref builder, builder.ᜧ()[index + 1]);
			}
			sink.gkk();
			this.ComputeWithOption(ref builder, operand, option, ref sink.gkc);
		}
		internal override void CalculateInto(ref global::FormulaDecoder.ReferenceBuilder builder, ref BiffSheet.CellResult result)
		{
			if (!this.ᜁ(ref builder, 1, 2))
			{
				builder.ᜃ(ref result);
				return;
			}
			if (this.gmk[0].gld() || (this.ᜍ() == 2 && this.gmk[1].gld()))
			{
				builder.ᜀ(ValueError.Value);
				builder.ᜃ(ref result);
				return;
			}
			builder.hql();
			ArgumentRange operand = builder.ᜌ();
			int option = 0;
			if (this.ᜍ() == 2)
			{
				option = this.ᜀ(ref builder, this.gmk[1]);
			}
			this.gmk[0].Calculate(ref builder, operand);
			this.ComputeWithOption(ref builder, operand, option, ref operand.gkc);
			if (builder.hpu())
			{
				builder.ᜃ(ref result);
			}
			else
			{
				builder.ᜀ(ref result, ref operand.gkc);
			}
			builder.hqh();
		}
		internal override void CalculateValue(ref global::FormulaDecoder.ReferenceBuilder builder, ref EvalState state)
		{
			if (!this.ᜁ(ref builder, 1, 2))
			{
				return;
			}
			if (this.gmk[0].gld() || (this.ᜍ() == 2 && this.gmk[1].gld()))
			{
				builder.ᜀ(ValueError.Value);
				return;
			}
			builder.hql();
			ArgumentRange operand = builder.ᜌ();
			int option = 0;
			this.gmk[0].Calculate(ref builder, operand);
			if (this.ᜍ() == 2)
			{
				option = this.ᜀ(ref builder, this.gmk[1]);
			}
			this.ComputeWithOption(ref builder, operand, option, ref state);
			builder.hqh();
		}
	}
}
