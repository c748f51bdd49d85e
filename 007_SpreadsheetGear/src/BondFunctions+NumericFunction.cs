/*
 * NumericFunction is the base for functions that take one argument and return a double from the
 * subclass's ComputeNumber. ReadNumber and CalculateInto evaluate gmk[0] into a scratch operand
 * from builder.ᜌ(), with hql() called before and hqh() after. They then pass that operand to
 * ComputeNumber. Calculate goes through ReadNumber and writes the number to target cast as
 * ResultSink. When gmk[0].gld() is true, ValueError.Value is recorded and the argument is never
 * evaluated.
 */
using SpreadsheetGear;

partial class BondFunctions
{
	internal abstract class NumericFunction : FunctionBase
	{
		/// <summary>
		/// Receives an operand the caller has already filled.
		/// </summary>
		internal abstract double ComputeNumber(ref global::FormulaDecoder.ReferenceBuilder builder, ArgumentRange operand);

		internal NumericFunction(global::FormulaDecoder decoder, ArgumentContext.FunctionDef definition, ArgumentDescriptor[] arguments, ArgumentDescriptor source) : base(decoder, definition, FunctionFlags.ᜈ | FunctionFlags.ᜏ, arguments, source)
		{
		}
		internal override void Calculate(ref global::FormulaDecoder.ReferenceBuilder builder, ArgumentRange target)
		{
            ((ResultSink)target).ᜁ(this.ReadNumber(ref builder));
		}
		internal override void CalculateAt(ref global::FormulaDecoder.ReferenceBuilder builder, int index, ResultSink sink)
		{
			// CalculateAt does not evaluate gmk[0]; it reads the operand already stored at index
			// in builder.ᜧ().
			if (!this.ᜂ(ref builder, 1))
			{
				return;
			}
			ArgumentRange operand = builder.ᜧ()[index];
			operand.ᜑ(ref builder);
			// The number reaches the sink only when hpu() is false after ᜑ.
			if (!builder.hpu())
			{
				sink.ᜁ(this.ComputeNumber(ref builder, operand));
			}
		}
		internal override void CalculateInto(ref global::FormulaDecoder.ReferenceBuilder builder, ref BiffSheet.CellResult result)
		{
			if (!this.ᜂ(ref builder, 1))
			{
				builder.ᜃ(ref result);
				return;
			}
			// This check comes before hql(), so no scratch operand is opened on the error path.
			if (this.gmk[0].gld())
			{
				builder.ᜀ(ValueError.Value);
				builder.ᜃ(ref result);
				return;
			}
			builder.hql();
			ArgumentRange operand = builder.ᜌ();
			this.gmk[0].Calculate(ref builder, operand);
			if (!builder.hpu())
			{
				result.ᜀ(ref builder, this.ComputeNumber(ref builder, operand));
			}
			else
			{
				builder.ᜃ(ref result);
			}
			// hqh() runs on both hpu() branches, so it pairs with the hql() above.
			builder.hqh();
		}
		internal override double ReadNumber(ref global::FormulaDecoder.ReferenceBuilder builder)
		{
			if (!this.ᜂ(ref builder, 1))
			{
				return 0.0;
			}
			if (!this.gmk[0].gld())
			{
				builder.hql();
				ArgumentRange operand = builder.ᜌ();
				this.gmk[0].Calculate(ref builder, operand);
				double result = this.ComputeNumber(ref builder, operand);
				builder.hqh();
				return result;
			}
			// Reached only when gld() is true; the caller gets 0.0 together with the recorded
			// error.
			builder.ᜀ(ValueError.Value);
			return 0.0;
		}
	}
}
