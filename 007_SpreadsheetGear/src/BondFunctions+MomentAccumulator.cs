/*
 * Computes a standardized-moment statistic over a set of numbers in passes that share accumulator
 * fields on builder.hoa, with builder.hoa.gez giving the pass. Pass 0 sums values into gel and
 * counts them in ᜏ, pass 1 sums squared deviations into gem, and pass 2 sums the cube or fourth
 * power of each standardized deviation into gen, picked by whether gml is 323. ApplyFinalize turns
 * gel into the mean and gem into the sample standard deviation, and ComputeResult applies the size
 * correction into builder.hok.
 */
using System;

using SpreadsheetGear;

internal partial class BondFunctions
{
	internal sealed class MomentAccumulator : ArrayFormula
	{
		internal MomentAccumulator(ArgumentContext.FunctionDef function, ArgumentDescriptor[] arguments, int code)
			: base(function, arguments, code)
		{
		}

		internal override void AddValues(ref FormulaDecoder.ReferenceBuilder builder, double[] values, int start, int count)
		{
			double mean = builder.hoa.gel;
			double spread = builder.hoa.gem;
			int phase = builder.hoa.gez;
			double moment;
			switch (phase)
			{
			// gel already holds the mean here; for 1, 2, 3 with mean 2 the squares add 1 + 0 + 1 =
			// 2.
			case 1:
				for (int i = 0; i < count; i++)
				{
					double delta = values[start + i] - mean;
					spread += delta * delta;
				}
				builder.hoa.gem = spread;
				break;
			case 2:
				moment = builder.hoa.gen;
				for (int j = 0; j < count; j++)
				{
					// spread is the standard deviation by now, so delta2 is a standardized
					// deviation.
					double delta2 = (values[start + j] - mean) / spread;
					if (gml == 323)
					{
						moment += delta2 * delta2 * delta2;
					}
					else
					{
						delta2 *= delta2;
						moment += delta2 * delta2;
					}
				}
				builder.hoa.gen = moment;
				break;
			// Pass 0, and any phase value other than 1 or 2, adds raw values and the count.
			default:
				builder.hoa.ᜏ += count;
				for (int i = 0; i < count; i++)
				{
					mean += values[start + i];
				}
				builder.hoa.gel = mean;
				break;
			}
		}

		/// <summary>
		/// Mirrors AddValues, with each number read through fou().
		/// </summary>
		internal override void AddReferences(ref FormulaDecoder.ReferenceBuilder builder, BiffSheet.CellResult[] values, int start, int count)
		{
			double mean = builder.hoa.gel;
			double spread = builder.hoa.gem;
			int phase = builder.hoa.gez;
			double moment;
			switch (phase)
			{
			case 1:
				for (int i = 0; i < count; i++)
				{
					double delta = values[start + i].fou() - mean;
					spread += delta * delta;
				}
				builder.hoa.gem = spread;
				break;
			case 2:
				moment = builder.hoa.gen;
				for (int j = 0; j < count; j++)
				{
					double delta2 = (values[start + j].fou() - mean) / spread;
					if (gml == 323)
					{
						moment += delta2 * delta2 * delta2;
					}
					else
					{
						delta2 *= delta2;
						moment += delta2 * delta2;
					}
				}
				builder.hoa.gen = moment;
				break;
			default:
				builder.hoa.ᜏ += count;
				for (int i = 0; i < count; i++)
				{
					mean += values[start + i].fou();
				}
				builder.hoa.gel = mean;
				break;
			}
		}

		internal override void AddValue(ref FormulaDecoder.ReferenceBuilder builder, double value)
		{
			int phase = builder.hoa.gez;
			switch (phase)
			{
			case 1:
				double delta = value - builder.hoa.gel;
				builder.hoa.gem += delta * delta;
				break;
			case 2:
				double delta2 = (value - builder.hoa.gel) / builder.hoa.gem;
				if (gml == 323)
				{
					builder.hoa.gen += delta2 * delta2 * delta2;
				}
				else
				{
					delta2 *= delta2;
					builder.hoa.gen += delta2 * delta2;
				}
				break;
			default:
				builder.hoa.ᜏ++;
				builder.hoa.gel += value;
				break;
			}
		}

		/// <summary>
		/// A zero is counted and enters every pass as 0.0.
		/// </summary>
		internal override void AddZero(ref FormulaDecoder.ReferenceBuilder builder)
		{
			this.AddValue(ref builder, 0.0);
		}

		internal override void Calculate(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange result)
		{
			this.Compute(ref builder, false);
			((ResultSink)result).ᜁ(builder.hok);
		}

		internal override void CalculateChecked(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange result)
		{
			this.Compute(ref builder, true);
			((ResultSink)result).ᜁ(builder.hok);
		}

		internal override void CalculateToRef(ref FormulaDecoder.ReferenceBuilder builder, ref BiffSheet.CellResult result)
		{
			this.Compute(ref builder, false);
			result.ᜏ(ref builder);
		}

		internal override double CalculateValue(ref FormulaDecoder.ReferenceBuilder builder)
		{
			this.Compute(ref builder, false);
			return builder.hok;
		}

		/// <summary>
		/// Nothing runs or is written unless ᜂ(ref builder, true) returns true.
		/// </summary>
		internal override void CalculateWithRestore(ref FormulaDecoder.ReferenceBuilder builder)
		{
			ArgumentDescriptor savedOwner = builder.hoa.gey;
			FrameStack.FrameKind savedKind = builder.hoa.gfb;
			double savedMean = builder.hoa.gel;
			double savedSpread = builder.hoa.gem;
			double savedMoment = builder.hoa.gen;
			int savedCount = builder.hoa.ᜏ;
			if (this.ᜂ(ref builder, true))
			{
				builder.hoa.gel = (builder.hoa.gem = (builder.hoa.gen = 0.0));
				builder.hoa.ᜏ = 0;
				builder.hoa.gfb = FrameStack.FrameKind.ᜀ;
				builder.hoa.gey = this;
				this.ᜁ(ref builder, 3);
				this.ComputeResult(ref builder);
				((ResultSink)builder.ᜌ()).ᜁ(builder.hok);
				builder.hoa.gel = savedMean;
				builder.hoa.gem = savedSpread;
				builder.hoa.gen = savedMoment;
				builder.hoa.ᜏ = savedCount;
				builder.hoa.gfb = savedKind;
				builder.hoa.gey = savedOwner;
			}
		}

		/// <summary>
		/// Saves the six shared fields, resets them with this as owner, runs the passes, derives
		/// builder.hok, then restores all six so an enclosing accumulation on builder.hoa resumes
		/// its own state.
		/// </summary>
		private void Compute(ref FormulaDecoder.ReferenceBuilder builder, bool checkedMode)
		{
			ArgumentDescriptor savedOwner = builder.hoa.gey;
			FrameStack.FrameKind savedKind = builder.hoa.gfb;
			double savedMean = builder.hoa.gel;
			double savedSpread = builder.hoa.gem;
			double savedMoment = builder.hoa.gen;
			int savedCount = builder.hoa.ᜏ;
			builder.hoa.gel = (builder.hoa.gem = (builder.hoa.gen = 0.0));
			builder.hoa.ᜏ = 0;
			builder.hoa.gfb = FrameStack.FrameKind.ᜀ;
			builder.hoa.gey = this;
			this.ᜀ(ref builder, checkedMode, 3, false);
			this.ComputeResult(ref builder);
			builder.hoa.gel = savedMean;
			builder.hoa.gem = savedSpread;
			builder.hoa.gen = savedMoment;
			builder.hoa.ᜏ = savedCount;
			builder.hoa.gfb = savedKind;
			builder.hoa.gey = savedOwner;
		}

		/// <summary>
		/// At phase 1 the sum in gel becomes the mean; at 2 the squares in gem become sqrt(gem / (n
		/// − 1)), for 1, 2, 3 that is sqrt(2 / 2) = 1.
		/// </summary>
		protected override void ApplyFinalize(ref FormulaDecoder.ReferenceBuilder builder)
		{
			if (builder.hoa.gez == 2)
			{
				builder.hoa.gem = Math.Sqrt(builder.hoa.gem / (double)(builder.hoa.ᜏ - 1));
			}
			else if (builder.hoa.gez == 1)
			{
				builder.hoa.gel /= (double)builder.hoa.ᜏ;
			}
		}

		private void ComputeResult(ref FormulaDecoder.ReferenceBuilder builder)
		{
			double number = builder.hoa.gem;
			// A spread that is NaN, infinite or below the smallest normal double, as when all
			// values are equal, ends in ValueError.Div0.
			if (!double.IsNaN(number) && !double.IsInfinity(number) && !(builder.hoa.gem < 2.2250738585072014E-308) && !(builder.hoa.gem > double.MaxValue))
			{
				if (gml == 323)
				{
					if (builder.hoa.ᜏ > 2)
					{
						double count = builder.hoa.ᜏ;
						// n / ((n − 1)(n − 2)) times the cube sum; for 1, 2, 3 the cubes −1, 0, 1
						// sum to 0, so the result is 0.
						builder.hok = count / ((count - 1.0) * (count - 2.0)) * builder.hoa.gen;
						builder.ᜬ();
						return;
					}
				}
				else if (builder.hoa.ᜏ >= 4)
				{
					double count2 = builder.hoa.ᜏ;
					// For 1, 2, 3, 4 the fourth-power sum is 3.69, giving 20/6 × 3.69 − 27/2 =
					// 12.3 − 13.5 = −1.2.
					builder.hok = count2 * (count2 + 1.0) / ((count2 - 1.0) * (count2 - 2.0) * (count2 - 3.0)) * builder.hoa.gen - 3.0 * (count2 - 1.0) * (count2 - 1.0) / ((count2 - 2.0) * (count2 - 3.0));
					builder.ᜬ();
					return;
				}
			}
			// Also reached with fewer than 3 values for the cube branch or fewer than 4 for the
			// other.
			builder.ᜀ(ValueError.Div0);
		}
	}
}
