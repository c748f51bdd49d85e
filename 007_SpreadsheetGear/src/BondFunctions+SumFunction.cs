partial class BondFunctions
{
	/// <summary>
	/// Adds between 1 and 255 arguments with Complex.Add. Each argument is evaluated into its own
	/// scratch range after mark; StoreSum then reads those slots in order and writes the total to
	/// the chosen EvalState.
	/// </summary>
	internal class SumFunction : FunctionBase
	{
		internal SumFunction(global::FormulaDecoder decoder, ArgumentContext.FunctionDef definition, ArgumentDescriptor[] arguments, ArgumentDescriptor source) : base(decoder, definition, FunctionFlags.ᜉ | FunctionFlags.ᜏ, arguments, source)
		{
		}
		internal override void Calculate(ref global::FormulaDecoder.ReferenceBuilder builder, ArgumentRange target)
		{
			if (!this.ᜁ(ref builder, 1, 255))
			{
				return;
			}
			int mark = builder.ᜪ();
			for (int i = 0; i < this.ᜍ(); i++)
			{
				builder.hql();
				ArgumentRange argument = builder.ᜌ();
				// The hql/ᜌ pair runs before this branch, so a gld() argument filled through ᢴ
				// still takes a slot, and later arguments keep the positions mark + 1 + i.
				if (this.gmk[i].gld())
				{
					this.gmk[i].ᢴ(ref builder, argument);
				}
				else
				{
					this.gmk[i].Calculate(ref builder, argument);
				}
			}
			target.gkk();
			this.StoreSum(ref builder, mark + 1, ref target.gkc);
			// ᜆ is passed how far ᜪ has moved since mark, which covers every range opened in the
			// loop rather than ending with a single hqh.
			builder.ᜆ(builder.ᜪ() - mark);
		}
		internal override void CalculateAt(ref global::FormulaDecoder.ReferenceBuilder builder, int index, ResultSink sink)
		{
			if (!this.ᜁ(ref builder, 1, 255))
			{
				return;
			}
			sink.gkk();
			// index is used as the first argument slot, so all ᜍ() arguments must already sit in
			// consecutive builder.ᜧ() slots starting at index.
			this.StoreSum(ref builder, index, ref sink.gkc);
		}
		internal override void CalculateInto(ref global::FormulaDecoder.ReferenceBuilder builder, ref BiffSheet.CellResult result)
		{
			if (!this.ᜁ(ref builder, 1, 255))
			{
				builder.ᜃ(ref result);
				return;
			}
			int mark = builder.ᜪ();
			for (int i = 0; i < this.ᜍ(); i++)
			{
				builder.hql();
				ArgumentRange argument = builder.ᜌ();
				if (this.gmk[i].gld())
				{
					this.gmk[i].ᢴ(ref builder, argument);
				}
				else
				{
					this.gmk[i].Calculate(ref builder, argument);
				}
			}
			builder.hql();
			ArgumentRange output = builder.ᜌ();
			this.StoreSum(ref builder, mark + 1, ref output.gkc);
			if (builder.hpu())
			{
				builder.ᜃ(ref result);
			}
			else
			{
				builder.ᜀ(ref result, ref output.gkc);
			}
			builder.ᜆ(builder.ᜪ() - mark);
		}
		internal override void CalculateValue(ref global::FormulaDecoder.ReferenceBuilder builder, ref EvalState state)
		{
			if (!this.ᜁ(ref builder, 1, 255))
			{
				return;
			}
			int mark = builder.ᜪ();
			for (int i = 0; i < this.ᜍ(); i++)
			{
				builder.hql();
				ArgumentRange argument = builder.ᜌ();
				if (this.gmk[i].gld())
				{
					this.gmk[i].ᢴ(ref builder, argument);
				}
				else
				{
					this.gmk[i].Calculate(ref builder, argument);
				}
			}
			this.StoreSum(ref builder, mark + 1, ref state);
			builder.ᜆ(builder.ᜪ() - mark);
		}
		private void StoreSum(ref global::FormulaDecoder.ReferenceBuilder builder, int start, ref EvalState state)
		{
			// Seeded from (0.0, 0.0, 0). With arguments a and b, the loop gives Add(Add(seed, a),
			// b); with mark 4, start is 5, so slots 5 and 6 are read.
			Complex sum = new Complex(0.0, 0.0, 0);
			Complex term = default(Complex);
			for (int i = 0; i < this.ᜍ(); i++)
			{
				term.ᜀ(ref builder, builder.ᜧ()[start + i]);
				sum = Complex.Add(sum, term);
			}
			sum.ᜀ(ref builder, ref state);
		}
	}
}
