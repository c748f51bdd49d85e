using System;
using SpreadsheetGear;

internal partial class BondFunctions
{
	/// <summary>
	/// A function of the numbers of some of its arguments (the lists) and of single values (the
	/// others). Every argument is evaluated into a frame of its own; a list argument is never
	/// spread, a single value is (in an array formula). The numbers of a list go, in order, into
	/// the evaluation's value list (numbers of references and arrays; numbers, truth values and
	/// number text typed as arguments; in IncludeText mode also the text and truth values of
	/// references), and Compute works on them. The list is cut back afterwards.
	/// </summary>
	internal abstract class NumberListFunction : ExpressionBase
	{
		protected NumberListFunction(Criteria.CriteriaOperator op, Expression[] arguments, int code)
			: base(op, FunctionFlags.ValueOnly | FunctionFlags.Deferred, arguments, code)
		{
		}

		/// <summary>Whether argument index is a list of numbers.</summary>
		protected virtual bool IsList(int index)
		{
			return true;
		}

		protected virtual FrameStack.FrameKind Mode()
		{
			return FrameStack.FrameKind.Default;
		}

		/// <summary>The result from the arguments in frames index..; the lists are collected from start.</summary>
		protected abstract double Compute(ref CalculationEngine.EvalState state, Operand[] frames, int index, int start);

		internal override bool IsArgumentLazy(int index)
		{
			return !this.IsList(index);
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			this.PrepareOperand(ref state, result);
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			int start = state.FormulaResult.ValueCount();
			double value = this.Compute(ref state, state.GetFrames(), index, start);
			state.FormulaResult.SetValueCount(start);
			if (state.HasError())
			{
				result.SetError(state.GetError());
				return;
			}
			result.SetCheckedNumber(ref state, value);
		}

		internal override void PushNumber(ref CalculationEngine.EvalState state, double value)
		{
			state.FormulaResult.AddValue(value);
		}

		internal override void PushBoolean(ref CalculationEngine.EvalState state, bool value)
		{
			state.FormulaResult.AddValue(value ? 1.0 : 0.0);
		}

		internal override void PushBlank(ref CalculationEngine.EvalState state)
		{
		}

		/// <summary>Appends the numbers of one list argument to the value list; how many there were.</summary>
		protected int Collect(ref CalculationEngine.EvalState state, Operand argument)
		{
			Expression owner = state.FormulaResult.Owner;
			FrameStack.FrameKind mode = state.FormulaResult.Mode;
			int before = state.FormulaResult.ValueCount();
			state.FormulaResult.Owner = this;
			state.FormulaResult.Mode = this.Mode();
			if (!state.HasError())
			{
				argument.AccumulateValues(ref state);
			}
			state.FormulaResult.Owner = owner;
			state.FormulaResult.Mode = mode;
			return state.FormulaResult.ValueCount() - before;
		}

		/// <summary>The mean of count values from start.</summary>
		internal static double Mean(double[] values, int start, int count)
		{
			double sum = 0.0;
			for (int i = 0; i < count; i++)
			{
				sum += values[start + i];
			}
			return sum / count;
		}

		/// <summary>The sum of the squared deviations of count values from start from their mean.</summary>
		internal static double SquaredDeviations(double[] values, int start, int count, double mean)
		{
			double sum = 0.0;
			for (int i = 0; i < count; i++)
			{
				double deviation = values[start + i] - mean;
				sum += deviation * deviation;
			}
			return sum;
		}
	}

	/// <summary>
	/// NPV(rate, value1, ...) (code 11): the values discounted at rate, the first one period
	/// ahead: the sum of value(i) / (1 + rate)^i. A rate of -1 is #DIV/0!.
	/// </summary>
	internal sealed class NpvFunction : NumberListFunction
	{
		internal NpvFunction(Criteria.CriteriaOperator op, Expression[] arguments)
			: base(op, arguments, 11)
		{
		}

		protected override bool IsList(int index)
		{
			return index > 0;
		}

		protected override double Compute(ref CalculationEngine.EvalState state, Operand[] frames, int index, int start)
		{
			double rate = frames[index].ReadNumber(ref state);
			for (int i = 1; i < this.epd.Length; i++)
			{
				this.Collect(ref state, frames[index + i]);
			}
			if (state.HasError())
			{
				return 0.0;
			}
			double factor = 1.0 + rate;
			if (factor == 0.0)
			{
				state.SetError(ValueError.Div0);
				return 0.0;
			}
			double[] values = state.FormulaResult.GetValues();
			double total = 0.0;
			double divisor = factor;
			for (int i = start; i < state.FormulaResult.ValueCount(); i++)
			{
				total += values[i] / divisor;
				divisor *= factor;
			}
			return total;
		}
	}

	/// <summary>
	/// IRR(values, [guess]) (code 62): the values of the list argument are collected in the
	/// evaluation's value list (see Iterate).
	/// </summary>
	internal sealed partial class IrrFunction
	{
		internal IrrFunction(Criteria.CriteriaOperator op, Expression[] arguments)
			: base(op, arguments, 62)
		{
		}

		internal override void PushNumber(ref CalculationEngine.EvalState state, double value)
		{
			state.FormulaResult.AddValue(value);
		}
	}

	/// <summary>
	/// STDEV (12), VAR (46), STDEVP (193), VARP (194) and DEVSQ (318), and with text the A forms
	/// STDEVPA (364), VARPA (365), STDEVA (366) and VARA (367), which also take the text (as 0)
	/// and truth values of references. The sample forms need two values and the population forms
	/// one (else #DIV/0!); DEVSQ without values is #NUM!.
	/// </summary>
	internal sealed class VarianceFunction : NumberListFunction
	{
		private readonly bool withText;

		internal VarianceFunction(Criteria.CriteriaOperator op, Expression[] arguments, int code, bool withText)
			: base(op, arguments, code)
		{
			this.withText = withText;
		}

		protected override FrameStack.FrameKind Mode()
		{
			return this.withText ? FrameStack.FrameKind.IncludeText : FrameStack.FrameKind.Default;
		}

		protected override double Compute(ref CalculationEngine.EvalState state, Operand[] frames, int index, int start)
		{
			int count = 0;
			for (int i = 0; i < this.epd.Length; i++)
			{
				count += this.Collect(ref state, frames[index + i]);
			}
			if (state.HasError())
			{
				return 0.0;
			}
			double[] values = state.FormulaResult.GetValues();
			bool sample = this.code == 12 || this.code == 46 || this.code == 366 || this.code == 367;
			if (count < (sample ? 2 : 1))
			{
				state.SetError(this.code == 318 ? ValueError.Num : ValueError.Div0);
				return 0.0;
			}
			double squares = NumberListFunction.SquaredDeviations(values, start, count, NumberListFunction.Mean(values, start, count));
			switch (this.code)
			{
				case 318:
					return squares;
				case 12:
				case 366:
					return Math.Sqrt(squares / (count - 1));
				case 46:
				case 367:
					return squares / (count - 1);
				case 193:
				case 364:
					return Math.Sqrt(squares / count);
				default:
					return squares / count;
			}
		}
	}

	/// <summary>AVEDEV(number1, ...) (code 269): the mean of the absolute deviations from the mean; no numbers is #NUM!.</summary>
	internal sealed class AveDevFunction : NumberListFunction
	{
		internal AveDevFunction(Criteria.CriteriaOperator op, Expression[] arguments)
			: base(op, arguments, 269)
		{
		}

		protected override double Compute(ref CalculationEngine.EvalState state, Operand[] frames, int index, int start)
		{
			int count = 0;
			for (int i = 0; i < this.epd.Length; i++)
			{
				count += this.Collect(ref state, frames[index + i]);
			}
			if (state.HasError())
			{
				return 0.0;
			}
			if (count == 0)
			{
				state.SetError(ValueError.Num);
				return 0.0;
			}
			double[] values = state.FormulaResult.GetValues();
			double mean = NumberListFunction.Mean(values, start, count);
			double sum = 0.0;
			for (int i = 0; i < count; i++)
			{
				sum += Math.Abs(values[start + i] - mean);
			}
			return sum / count;
		}
	}

	/// <summary>
	/// GEOMEAN (code 319) and HARMEAN (code 320)(number1, ...): the geometric and the harmonic
	/// mean. Every number must be above 0, and there must be one, else #NUM!.
	/// </summary>
	internal abstract class PositiveMeanFunction : NumberListFunction
	{
		protected PositiveMeanFunction(Criteria.CriteriaOperator op, Expression[] arguments, int code)
			: base(op, arguments, code)
		{
		}

		protected override double Compute(ref CalculationEngine.EvalState state, Operand[] frames, int index, int start)
		{
			int count = 0;
			for (int i = 0; i < this.epd.Length; i++)
			{
				count += this.Collect(ref state, frames[index + i]);
			}
			if (state.HasError())
			{
				return 0.0;
			}
			double[] values = state.FormulaResult.GetValues();
			double sum = 0.0;
			for (int i = 0; i < count; i++)
			{
				double value = values[start + i];
				if (value <= 0.0)
				{
					count = 0;
					break;
				}
				sum += this.code == 319 ? Math.Log(value) : 1.0 / value;
			}
			if (count == 0)
			{
				state.SetError(ValueError.Num);
				return 0.0;
			}
			return this.code == 319 ? Math.Exp(sum / count) : count / sum;
		}
	}

	/// <summary>GEOMEAN(number1, ...): the count-th root of the product.</summary>
	internal sealed class GeoMeanFunction : PositiveMeanFunction
	{
		internal GeoMeanFunction(Criteria.CriteriaOperator op, Expression[] arguments)
			: base(op, arguments, 319)
		{
		}
	}

	/// <summary>HARMEAN(number1, ...): the count over the sum of the reciprocals.</summary>
	internal sealed class HarMeanFunction : PositiveMeanFunction
	{
		internal HarMeanFunction(Criteria.CriteriaOperator op, Expression[] arguments)
			: base(op, arguments, 320)
		{
		}
	}

	/// <summary>
	/// KURT (code 322) and SKEW (code 323)(number1, ...): the excess kurtosis and the skewness of
	/// the sample. KURT needs four values, SKEW three, and the deviation must not be 0, else
	/// #DIV/0!.
	/// </summary>
	internal sealed class KurtSkewFunction : NumberListFunction
	{
		internal KurtSkewFunction(Criteria.CriteriaOperator op, Expression[] arguments, int code)
			: base(op, arguments, code)
		{
		}

		protected override double Compute(ref CalculationEngine.EvalState state, Operand[] frames, int index, int start)
		{
			int count = 0;
			for (int i = 0; i < this.epd.Length; i++)
			{
				count += this.Collect(ref state, frames[index + i]);
			}
			if (state.HasError())
			{
				return 0.0;
			}
			if (count < (this.code == 323 ? 3 : 4))
			{
				state.SetError(ValueError.Div0);
				return 0.0;
			}
			double[] values = state.FormulaResult.GetValues();
			double mean = NumberListFunction.Mean(values, start, count);
			double deviation = Math.Sqrt(NumberListFunction.SquaredDeviations(values, start, count, mean) / (count - 1));
			if (double.IsNaN(deviation) || double.IsInfinity(deviation) || deviation < 2.2250738585072014E-308)
			{
				state.SetError(ValueError.Div0);
				return 0.0;
			}
			double moment = 0.0;
			for (int i = 0; i < count; i++)
			{
				double standard = (values[start + i] - mean) / deviation;
				moment += this.code == 323 ? standard * standard * standard : standard * standard * standard * standard;
			}
			double n = count;
			if (this.code == 323)
			{
				return n / ((n - 1.0) * (n - 2.0)) * moment;
			}
			return n * (n + 1.0) / ((n - 1.0) * (n - 2.0) * (n - 3.0)) * moment - 3.0 * (n - 1.0) * (n - 1.0) / ((n - 2.0) * (n - 3.0));
		}
	}

	/// <summary>
	/// ZTEST(array, x, [sigma]) (code 324): the one-tailed probability of the z-test of x against
	/// the mean of the array, with the given standard deviation or that of the sample. No values
	/// is #N/A; one value, or no deviation, is #DIV/0!.
	/// </summary>
	internal sealed class ZTestLegacyFunction : NumberListFunction
	{
		internal ZTestLegacyFunction(Criteria.CriteriaOperator op, Expression[] arguments)
			: base(op, arguments, 324)
		{
		}

		protected override bool IsList(int index)
		{
			return index == 0;
		}

		protected override double Compute(ref CalculationEngine.EvalState state, Operand[] frames, int index, int start)
		{
			int count = this.Collect(ref state, frames[index]);
			double x = frames[index + 1].ReadNumber(ref state);
			double sigma = this.epd.Length == 3 ? frames[index + 2].ReadNumber(ref state) : 0.0;
			if (state.HasError())
			{
				return 0.0;
			}
			if (count < 2)
			{
				state.SetError(count == 0 ? ValueError.NA : ValueError.Div0);
				return 0.0;
			}
			double[] values = state.FormulaResult.GetValues();
			double mean = NumberListFunction.Mean(values, start, count);
			if (this.epd.Length != 3)
			{
				double squares = NumberListFunction.SquaredDeviations(values, start, count, mean);
				if (!(squares >= 2.2250738585072014E-308 && squares <= double.MaxValue))
				{
					state.SetError(ValueError.Div0);
					return 0.0;
				}
				sigma = Math.Sqrt(squares / (count - 1));
			}
			return BondFunctions.StandardNormalCdf(Math.Sqrt(count) * (x - mean) / sigma);
		}
	}

	/// <summary>
	/// TTEST(array1, array2, tails, type) (code 316): the probability of Student's t-test: type 1
	/// paired (the arrays must hold as many values, else #N/A), 2 two samples of equal variance, 3
	/// of unequal variance. tails must be 1 or 2 and type 1 to 3, else #NUM!; too few values or no
	/// variance is #DIV/0!.
	/// </summary>
	internal sealed class TTestLegacyFunction : NumberListFunction
	{
		internal TTestLegacyFunction(Criteria.CriteriaOperator op, Expression[] arguments)
			: base(op, arguments, 316)
		{
		}

		protected override bool IsList(int index)
		{
			return index < 2;
		}

		protected override double Compute(ref CalculationEngine.EvalState state, Operand[] frames, int index, int start)
		{
			int tails = frames[index + 2].ToInt(ref state);
			int type = frames[index + 3].ToInt(ref state);
			if (state.HasError())
			{
				return 0.0;
			}
			if (tails < 1 || tails > 2 || type < 1 || type > 3)
			{
				state.SetError(ValueError.Num);
				return 0.0;
			}
			if (type == 1)
			{
				return TTestLegacyFunction.Paired(ref state, frames[index], frames[index + 1], tails);
			}
			int firstCount = this.Collect(ref state, frames[index]);
			int secondCount = this.Collect(ref state, frames[index + 1]);
			if (state.HasError())
			{
				return 0.0;
			}
			double[] values = state.FormulaResult.GetValues();
			if (firstCount >= 2 && secondCount >= 2)
			{
				double firstMean = NumberListFunction.Mean(values, start, firstCount);
				double secondMean = NumberListFunction.Mean(values, start + firstCount, secondCount);
				double firstSquares = NumberListFunction.SquaredDeviations(values, start, firstCount, firstMean);
				double secondSquares = NumberListFunction.SquaredDeviations(values, start + firstCount, secondCount, secondMean);
				if (firstSquares > 0.0 || secondSquares > 0.0)
				{
					if (type == 2)
					{
						double degrees = firstCount + secondCount - 2;
						double statistic = Math.Abs(firstMean - secondMean) / Math.Sqrt(firstSquares + secondSquares) * Math.Sqrt((double)firstCount * secondCount * degrees / (firstCount + secondCount));
						return Distributions.TDistribution(statistic, degrees, tails);
					}
					double firstVariance = firstSquares / (firstCount - 1) / firstCount;
					double secondVariance = secondSquares / (secondCount - 1) / secondCount;
					double t = Math.Abs(firstMean - secondMean) / Math.Sqrt(firstVariance + secondVariance);
					double ratio = firstVariance / (firstVariance + secondVariance);
					double complement = 1.0 - ratio;
					double welch = 1.0 / (ratio * ratio / (firstCount - 1) + complement * complement / (secondCount - 1));
					return Distributions.TDistribution(t, welch, tails);
				}
			}
			state.SetError(ValueError.Div0);
			return 0.0;
		}

		/// <summary>The paired test over the pairs of numbers at the same places of the two arrays.</summary>
		private static double Paired(ref CalculationEngine.EvalState state, Operand first, Operand second, int tails)
		{
			int firstRows;
			int firstColumns;
			int secondRows;
			int secondColumns;
			Operand left = BondFunctions.ReadGrid(ref state, first, out firstRows, out firstColumns);
			Operand right = BondFunctions.ReadGrid(ref state, second, out secondRows, out secondColumns);
			if (state.HasError())
			{
				return 0.0;
			}
			if (firstRows * firstColumns != secondRows * secondColumns)
			{
				state.SetError(ValueError.NA);
				return 0.0;
			}
			NumericResult a = new NumericResult();
			NumericResult b = new NumericResult();
			int count = 0;
			double firstSum = 0.0;
			double secondSum = 0.0;
			double squaredDifferences = 0.0;
			for (int column = 0; column < firstColumns; column++)
			{
				for (int row = 0; row < firstRows; row++)
				{
					left.CopyElementTo(ref state, row, column, a);
					int position = row * firstColumns + column;
					right.CopyElementTo(ref state, position / secondColumns, position % secondColumns, b);
					if (!a.IsNumber() || !b.IsNumber())
					{
						continue;
					}
					firstSum += a.GetNumber();
					secondSum += b.GetNumber();
					double difference = a.GetNumber() - b.GetNumber();
					squaredDifferences += difference * difference;
					count++;
				}
			}
			double spread = count * squaredDifferences - (firstSum - secondSum) * (firstSum - secondSum);
			if (count < 2 || !(spread > 0.0))
			{
				state.SetError(ValueError.Div0);
				return 0.0;
			}
			return Distributions.TDistribution(Math.Sqrt(count - 1) * Math.Abs(firstSum - secondSum) / Math.Sqrt(spread), count - 1, tails);
		}
	}

	/// <summary>
	/// FTEST(array1, array2) (code 310): the two-tailed probability that the variances of the two
	/// samples do not differ: twice the F distribution's tail at the larger variance over the
	/// smaller. Fewer than two values in either, or a variance of 0, is #DIV/0!.
	/// </summary>
	internal sealed class FTestLegacyFunction : NumberListFunction
	{
		internal FTestLegacyFunction(Criteria.CriteriaOperator op, Expression[] arguments)
			: base(op, arguments, 310)
		{
		}

		protected override double Compute(ref CalculationEngine.EvalState state, Operand[] frames, int index, int start)
		{
			int firstCount = this.Collect(ref state, frames[index]);
			int secondCount = this.Collect(ref state, frames[index + 1]);
			if (state.HasError())
			{
				return 0.0;
			}
			if (firstCount >= 2 && secondCount >= 2)
			{
				double[] values = state.FormulaResult.GetValues();
				double first = NumberListFunction.SquaredDeviations(values, start, firstCount, NumberListFunction.Mean(values, start, firstCount)) / (firstCount - 1);
				double second = NumberListFunction.SquaredDeviations(values, start + firstCount, secondCount, NumberListFunction.Mean(values, start + firstCount, secondCount)) / (secondCount - 1);
				if (first > 0.0 && second > 0.0)
				{
					double tail = first > second ? BetaDistributionMath.ᜁ(first / second, firstCount - 1, secondCount - 1) : BetaDistributionMath.ᜁ(second / first, secondCount - 1, firstCount - 1);
					return tail * 2.0;
				}
			}
			state.SetError(ValueError.Div0);
			return 0.0;
		}
	}

	/// <summary>
	/// FREQUENCY(data, bins) (code 252): a column of how many numbers of data fall in each bin:
	/// up to the lowest bound, above one bound and up to the next, and above the highest (one more
	/// than the bounds); the counts follow the order the bounds are given in.
	/// </summary>
	internal sealed class FrequencyFunction : NumberListFunction
	{
		internal FrequencyFunction(Criteria.CriteriaOperator op, Expression[] arguments)
			: base(op, arguments, 252)
		{
		}

		protected override double Compute(ref CalculationEngine.EvalState state, Operand[] frames, int index, int start)
		{
			return 0.0;
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			Operand[] frames = state.GetFrames();
			int start = state.FormulaResult.ValueCount();
			int dataCount = this.Collect(ref state, frames[index]);
			int binCount = this.Collect(ref state, frames[index + 1]);
			if (state.HasError())
			{
				state.FormulaResult.SetValueCount(start);
				result.SetError(state.GetError());
				return;
			}
			double[] values = state.FormulaResult.GetValues();
			double[] bounds = new double[binCount];
			int[] order = new int[binCount];
			for (int i = 0; i < binCount; i++)
			{
				bounds[i] = values[start + dataCount + i];
				order[i] = i;
			}
			Array.Sort(bounds, order);
			int[] counts = new int[binCount + 1];
			for (int i = 0; i < dataCount; i++)
			{
				double value = values[start + i];
				int bin = Array.BinarySearch(bounds, value);
				if (bin < 0)
				{
					bin = ~bin;
				}
				else
				{
					while (bin > 0 && bounds[bin - 1] == value)
					{
						bin--;
					}
				}
				counts[bin]++;
			}
			state.FormulaResult.SetValueCount(start);
			ArrayResult column = new ArrayResult(binCount + 1, 1);
			for (int i = 0; i < binCount; i++)
			{
				column.GetItem(order[i], 0).SetNumber(counts[i]);
			}
			column.GetItem(binCount, 0).SetNumber(counts[binCount]);
			Operand target = result as Operand;
			if (target != null)
			{
				target.SetArray(column);
				return;
			}
			column.GetItem(0, 0).CopyValueTo(result);
		}
	}
}
