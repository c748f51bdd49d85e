internal partial class BondFunctions
{
	internal sealed partial class SumOfSquaresFunction : ArrayFormula
	{
		internal SumOfSquaresFunction(ArgumentContext.FunctionDef function, ArgumentDescriptor[] arguments)
			: base(function, arguments, 316)
		{
		}

		/// <summary>
		/// Phase 0 sums the values into gel and counts them in ᜏ; any other phase adds each squared
		/// deviation from gel to gem, read into locals and written back once.
		/// </summary>
		internal override void AddValues(ref FormulaDecoder.ReferenceBuilder builder, double[] values, int start, int count)
		{
			double mean = builder.hoa.gel;
			// Any nonzero phase, not only 1, takes the squared-deviation path.
			if (builder.hoa.gez == 0)
			{
				builder.hoa.ᜏ += count;
				for (int i = 0; i < count; i++)
				{
					mean += values[start + i];
				}
				builder.hoa.gel = mean;
				return;
			}
			double sumSquares = builder.hoa.gem;
			for (int j = 0; j < count; j++)
			{
				double delta = values[start + j] - mean;
				sumSquares += delta * delta;
			}
			builder.hoa.gem = sumSquares;
		}

		/// <summary>
		/// Same two passes as AddValues, reading each number through fou().
		/// </summary>
		internal override void AddReferences(ref FormulaDecoder.ReferenceBuilder builder, BiffSheet.CellResult[] values, int start, int count)
		{
			double mean = builder.hoa.gel;
			if (builder.hoa.gez == 0)
			{
				builder.hoa.ᜏ += count;
				for (int i = 0; i < count; i++)
				{
					mean += values[start + i].fou();
				}
				builder.hoa.gel = mean;
				return;
			}
			double sumSquares = builder.hoa.gem;
			for (int j = 0; j < count; j++)
			{
				double delta = values[start + j].fou() - mean;
				sumSquares += delta * delta;
			}
			builder.hoa.gem = sumSquares;
		}

		internal override void AddValue(ref FormulaDecoder.ReferenceBuilder builder, double value)
		{
			int phase = builder.hoa.gez;
			if (phase == 0)
			{
				builder.hoa.ᜏ++;
				builder.hoa.gel += value;
				return;
			}
			double delta = value - builder.hoa.gel;
			builder.hoa.gem += delta * delta;
		}

		internal override void AddZero(ref FormulaDecoder.ReferenceBuilder builder)
		{
			// A zero is counted in phase 0 without changing the sum, and later adds gel², which
			// equals (0 − gel)²; with gel at 2 it adds 4.
			int phase = builder.hoa.gez;
			if (phase == 0)
			{
				builder.hoa.ᜏ++;
			}
			else
			{
				builder.hoa.gem += builder.hoa.gel * builder.hoa.gel;
			}
		}
	}
}
