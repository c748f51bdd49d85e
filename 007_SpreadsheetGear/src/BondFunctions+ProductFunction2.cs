partial class BondFunctions
{
	/// <summary>
	/// ProductFunction2 multiplies all its arguments as Complex values once ᜁ(ref builder, 1, 255)
	/// succeeds.
	/// </summary>
	internal class ProductFunction2 : FunctionBase
	{
		internal ProductFunction2(global::FormulaDecoder decoder, ArgumentContext.FunctionDef definition, ArgumentDescriptor[] arguments, ArgumentDescriptor source) : base(decoder, definition, FunctionFlags.ᜉ | FunctionFlags.ᜏ, arguments, source)
		{
		}
		internal override void Calculate(ref global::FormulaDecoder.ReferenceBuilder builder, ArgumentRange target)
		{
			if (!this.ᜁ(ref builder, 1, 255))
			{
				return;
			}
			// mark is read before any argument operand is taken, so the first argument sits at
			// mark + 1. The closing ᜆ call gets the number of entries added since mark.
			int mark = builder.ᜪ();
			for (int i = 0; i < this.ᜍ(); i++)
			{
				builder.hql();
				ArgumentRange argument = builder.ᜌ();
				// Arguments whose gld() is true are filled through ᢴ, and all others through
				// Calculate; both write into the fresh operand.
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
			this.StoreProduct(ref builder, mark + 1, ref target.gkc);
			builder.ᜆ(builder.ᜪ() - mark);
		}
		internal override void CalculateAt(ref global::FormulaDecoder.ReferenceBuilder builder, int index, ResultSink sink)
		{
			if (!this.ᜁ(ref builder, 1, 255))
			{
				return;
			}
			// CalculateAt evaluates nothing; it multiplies operands already present from index
			// onward.
			sink.gkk();
			this.StoreProduct(ref builder, index, ref sink.gkc);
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
			// output is taken after the loop, so it does not shift where StoreProduct finds the
			// arguments at mark + 1.
			builder.hql();
			ArgumentRange output = builder.ᜌ();
			output.gkk();
			this.StoreProduct(ref builder, mark + 1, ref output.gkc);
			// After multiplying, hpu() decides whether result gets ᜃ or the computed value.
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
			// CalculateValue writes the product straight into state without an output operand.
			this.StoreProduct(ref builder, mark + 1, ref state);
			builder.ᜆ(builder.ᜪ() - mark);
		}
		private void StoreProduct(ref global::FormulaDecoder.ReferenceBuilder builder, int start, ref EvalState state)
		{
			// The product starts at 1+0i, so the first factor passes through unchanged. For
			// example, arguments 2 and 3+1i give 1·2 = 2, then 2·(3+1i) = 6+2i.
			Complex product = new Complex(1.0, 0.0, 0);
			Complex factor = default(Complex);
			for (int i = 0; i < this.ᜍ(); i++)
			{
				// Factor i is read from slot start + i, so the arguments must lie in consecutive
				// slots.
				factor.ᜀ(ref builder, builder.ᜧ()[start + i]);
				product = Complex.Multiply(product, factor);
			}
			product.ᜀ(ref builder, ref state);
		}
	}
}
