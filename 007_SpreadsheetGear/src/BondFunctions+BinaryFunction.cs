partial class BondFunctions
{
	/// <summary>
	/// Evaluates a two-argument function whose first argument is loaded into a Complex and whose
	/// second is read as a double; every entry point ends in Store, and they differ only in where
	/// the arguments come from and which EvalState receives the result.
	/// </summary>
	internal class BinaryFunction : FunctionBase
	{
		internal BinaryFunction(global::FormulaDecoder decoder, ArgumentContext.FunctionDef definition, ArgumentDescriptor[] arguments, ArgumentDescriptor source) : base(decoder, definition, FunctionFlags.ᜉ | FunctionFlags.ᜏ, arguments, source)
		{
		}
		internal override void Calculate(ref global::FormulaDecoder.ReferenceBuilder builder, ArgumentRange target)
		{
			// When the ᜂ check with a count of 2 fails, the method returns before touching target,
			// so nothing is written.
			if (!this.ᜂ(ref builder, 2))
			{
				return;
			}
			Complex operand = default(Complex);
			operand.ᜀ(ref builder, this.gmk[0]);
			double number = this.ᜂ(ref builder, this.gmk[1]);
			target.gkk();
			this.Store(ref builder, operand, number, ref target.gkc);
		}
		internal override void CalculateAt(ref global::FormulaDecoder.ReferenceBuilder builder, int index, ResultSink sink)
		{
			if (!this.ᜂ(ref builder, 2))
			{
				return;
			}
			Complex operand = default(Complex);
			// Here the arguments are read from the builder.ᜧ() slots at index and index + 1, not
			// from gmk, so the caller must have filled both consecutive slots.
			operand.ᜀ(ref builder, builder.ᜧ()[index]);
			double number = this.ᜄ(ref builder, builder.ᜧ()[index + 1]);
			sink.gkk();
			this.Store(ref builder, operand, number, ref sink.gkc);
		}
		internal override void CalculateInto(ref global::FormulaDecoder.ReferenceBuilder builder, ref BiffSheet.CellResult result)
		{
			if (!this.ᜂ(ref builder, 2))
			{
				builder.ᜃ(ref result);
				return;
			}
			Complex operand = default(Complex);
			operand.ᜀ(ref builder, this.gmk[0]);
			double number = this.ᜂ(ref builder, this.gmk[1]);
			// The scratch range taken after hql is closed by hqh at the end. Whether result copies
			// output.gkc depends on hpu() after Store; when hpu() is set, result goes down the
			// same ᜃ path as a failed count check.
			builder.hql();
			ArgumentRange output = builder.ᜌ();
			this.Store(ref builder, operand, number, ref output.gkc);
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
			Complex operand = default(Complex);
			operand.ᜀ(ref builder, this.gmk[0]);
			double number = this.ᜂ(ref builder, this.gmk[1]);
			this.Store(ref builder, operand, number, ref state);
		}
		private void Store(ref global::FormulaDecoder.ReferenceBuilder builder, Complex value, double number, ref EvalState state)
		{
			value.ᜀ(value, number);
			value.ᜀ(ref builder, ref state);
		}
	}
}
