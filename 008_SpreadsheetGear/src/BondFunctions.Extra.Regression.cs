using System;
using SpreadsheetGear;

internal partial class BondFunctions
{
	/// <summary>
	/// The statistics of two paired samples: CORREL (307), COVAR (308), INTERCEPT (311), PEARSON
	/// (312), RSQ (313), STEYX (314) and SLOPE (315). The two ranges need only hold the same
	/// number of cells; pairs where either value is not a number are left out.
	/// </summary>
	internal sealed class PairedStatisticFunction : BinaryFunction
	{
		internal PairedStatisticFunction(Criteria.CriteriaOperator op, Expression first, Expression second, int code)
			: base(op, FunctionFlags.ᜈ | FunctionFlags.Deferred, first, second)
		{
			this.code = (short)code;
		}

		internal override bool IsArgumentLazy(int index)
		{
			return false;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			// The first argument is evaluated into result, which the statistic later overwrites;
			// the second gets a frame of its own, popped once the statistic is known.
			this.Left.Evaluate(ref state, result);
			state.PushFrame();
			Operand second = state.GetCurrentFrame();
			this.Right.Evaluate(ref state, second);
			result.SetNumber(this.Compute(ref state, result, second));
			state.PopFrame();
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand result)
		{
			this.Left.PrepareOperand(ref state, result);
			state.PushFrame();
			Operand second = state.GetCurrentFrame();
			this.Right.PrepareOperand(ref state, second);
			result.SetNumber(this.Compute(ref state, result, second));
			state.PopFrame();
		}

		internal override void ApplyOperatorResult(ref CalculationEngine.EvalState state)
		{
			if (this.TryBeginAggregate(ref state, true))
			{
				Operand first = state.GetCurrentFrame();
				first.SetNumber(this.Compute(ref state, first, state.GetFrames()[state.GetFrameIndex() + 1]));
			}
		}

		private double Compute(ref CalculationEngine.EvalState state, Operand first, Operand second)
		{
			if (state.HasError())
			{
				return 0.0;
			}
			PairedSums sums;
			if (!PairedSums.Collect(ref state, first, second, out sums))
			{
				return 0.0;
			}
			// The pairs needed depend on the statistic: one for COVAR, three for STEYX (it divides
			// by count - 2), two for the others. Below that the result is #DIV/0!.
			if (sums.Count <= ((this.code == 308) ? 0 : ((this.code == 314) ? 2 : 1)))
			{
				state.SetError(ValueError.Div0);
				return 0.0;
			}
			double result;
			switch (this.code)
			{
				case 308:
					// Divides by count, not count - 1.
					result = sums.CrossProducts / sums.Count;
					break;
				case 311:
					// The second range is the x side: mean of y less slope times mean of x.
					result = (sums.SquaresSecond <= double.MaxValue) ? (sums.MeanFirst - sums.CrossProducts / sums.SquaresSecond * sums.MeanSecond) : double.NaN;
					break;
				case 313:
					result = Math.Sqrt(sums.SquaresFirst * sums.SquaresSecond);
					if (Math.Abs(result) <= double.MaxValue)
					{
						result = sums.CrossProducts / result;
						result *= result;
					}
					break;
				case 314:
					result = (sums.SquaresSecond <= double.MaxValue) ? Math.Sqrt(1.0 / (sums.Count - 2) * (sums.SquaresFirst - sums.CrossProducts * sums.CrossProducts / sums.SquaresSecond)) : double.NaN;
					break;
				case 315:
					result = (sums.SquaresSecond <= double.MaxValue) ? (sums.CrossProducts / sums.SquaresSecond) : double.NaN;
					break;
				default:
					// CORREL and PEARSON: a zero spread on either side leaves an infinite or NaN
					// quotient, which ends as #NUM!.
					result = Math.Sqrt(sums.SquaresFirst * sums.SquaresSecond);
					if (Math.Abs(result) <= double.MaxValue)
					{
						result = sums.CrossProducts / result;
					}
					break;
			}
			return NumericUnaryFunction.Checked(ref state, result);
		}
	}

	/// <summary>
	/// FORECAST(x, known y, known x): the value at x of the least-squares line through the known
	/// points. Known y {2,4,6} and x {1,2,3} give slope 2 and intercept 0, so x = 4 gives 8.
	/// </summary>
	internal sealed class ForecastFunction : TernaryFunction
	{
		internal ForecastFunction(Criteria.CriteriaOperator op, Expression x, Expression knownY, Expression knownX)
			: base(op, FunctionFlags.ᜈ | FunctionFlags.Deferred, x, knownY, knownX)
		{
			this.code = 309;
		}

		/// <summary>Only x is a single value; the known arrays are taken whole.</summary>
		internal override bool IsArgumentLazy(int index)
		{
			return index == 0;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			this.First.Evaluate(ref state, result);
			state.PushFrame();
			Operand knownY = state.GetCurrentFrame();
			this.Second.Evaluate(ref state, knownY);
			state.PushFrame();
			Operand knownX = state.GetCurrentFrame();
			this.Third.Evaluate(ref state, knownX);
			result.SetNumber(Compute(ref state, result, knownY, knownX));
			state.PopFrames(2);
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			Operand[] frames = state.GetFrames();
			result.SetNumber(Compute(ref state, frames[index], frames[index + 1], frames[index + 2]));
		}

		private static double Compute(ref CalculationEngine.EvalState state, Operand xArgument, Operand knownY, Operand knownX)
		{
			double x = xArgument.ToNumber(ref state);
			if (state.HasError())
			{
				return 0.0;
			}
			PairedSums sums;
			if (!PairedSums.Collect(ref state, knownY, knownX, out sums))
			{
				return 0.0;
			}
			// Fewer than two usable pairs give #DIV/0!; a zero spread of x gives #NUM!.
			if (sums.Count <= 1)
			{
				state.SetError(ValueError.Div0);
				return 0.0;
			}
			double slope = sums.CrossProducts / sums.SquaresSecond;
			double intercept = sums.MeanFirst - slope * sums.MeanSecond;
			return NumericUnaryFunction.Checked(ref state, x * slope + intercept);
		}
	}

	/// <summary>
	/// Means, sums of squared deviations and the sum of cross products of two paired samples.
	/// The samples need the same number of cells; cells of differently shaped ranges pair by
	/// their row-major position, and a pair counts only when both values are numbers.
	/// Deviations are taken from the means found in a first pass, which avoids the cancellation
	/// of raw sums of squares.
	/// </summary>
	internal struct PairedSums
	{
		internal int Count;
		internal double MeanFirst;
		internal double MeanSecond;
		internal double SquaresFirst;
		internal double SquaresSecond;
		internal double CrossProducts;

		/// <summary>False (with #N/A set) when the samples differ in size.</summary>
		internal static bool Collect(ref CalculationEngine.EvalState state, Operand first, Operand second, out PairedSums sums)
		{
			sums = default(PairedSums);
			int firstRows = 1;
			int firstColumns = 1;
			first.GetSize(ref firstRows, ref firstColumns);
			int secondRows = 1;
			int secondColumns = 1;
			second.GetSize(ref secondRows, ref secondColumns);
			if (firstRows * firstColumns != secondRows * secondColumns)
			{
				state.SetError(ValueError.NA);
				return false;
			}
			state.PushFramePair();
			Operand firstCell = state.GetFrames()[state.GetFrameIndex() - 1];
			Operand secondCell = state.GetCurrentFrame();
			double sumFirst = 0.0;
			double sumSecond = 0.0;
			for (int pass = 0; pass < 2; pass++)
			{
				for (int position = 0; position < firstRows * firstColumns; position++)
				{
					first.GetElement(ref state, position / firstColumns, position % firstColumns, firstCell);
					second.GetElement(ref state, position / secondColumns, position % secondColumns, secondCell);
					if (!firstCell.IsNumber() || !secondCell.IsNumber())
					{
						continue;
					}
					if (pass == 0)
					{
						sums.Count++;
						sumFirst += firstCell.GetNumber();
						sumSecond += secondCell.GetNumber();
					}
					else
					{
						double deviationFirst = firstCell.GetNumber() - sums.MeanFirst;
						double deviationSecond = secondCell.GetNumber() - sums.MeanSecond;
						sums.CrossProducts += deviationFirst * deviationSecond;
						sums.SquaresFirst += deviationFirst * deviationFirst;
						sums.SquaresSecond += deviationSecond * deviationSecond;
					}
				}
				if (pass == 0)
				{
					sums.MeanFirst = sumFirst / sums.Count;
					sums.MeanSecond = sumSecond / sums.Count;
				}
			}
			state.PopFramePair();
			return true;
		}
	}
}
