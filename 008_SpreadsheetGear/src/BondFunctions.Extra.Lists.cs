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
	internal sealed class ᡏ : NumberListFunction
	{
		internal ᡏ(Criteria.CriteriaOperator op, Expression[] arguments)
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
	/// IRR(values, [guess]) (code 62): the rate at which the net present value of the cash flows
	/// is 0, found by Newton's method from the guess (0.1 by default), after a search for a start
	/// between rates of opposite sign; when that fails the default guess is tried too. The values
	/// need a positive and a negative number; otherwise, or without a result, #NUM!. A guess of -1
	/// or below is #VALUE!.
	/// </summary>
	internal sealed class ᠭ : NumberListFunction
	{
		internal ᠭ(Criteria.CriteriaOperator op, Expression[] arguments)
			: base(op, arguments, 62)
		{
		}

		protected override bool IsList(int index)
		{
			return index == 0;
		}

		protected override FrameStack.FrameKind Mode()
		{
			return FrameStack.FrameKind.ᜀ;
		}

		protected override double Compute(ref CalculationEngine.EvalState state, Operand[] frames, int index, int start)
		{
			double guess = (this.epd.Length == 2 && !frames[index + 1].IsEmpty()) ? frames[index + 1].ReadNumber(ref state) : 0.1;
			if (state.HasError())
			{
				return 0.0;
			}
			if (guess <= -1.0)
			{
				state.SetError(ValueError.Value);
				return 0.0;
			}
			this.Collect(ref state, frames[index]);
			if (state.HasError())
			{
				return 0.0;
			}
			double[] values = state.FormulaResult.GetValues();
			int end = state.FormulaResult.ValueCount();
			bool positive = false;
			bool negative = false;
			for (int i = start; i < end && !(positive && negative); i++)
			{
				positive |= values[i] > 0.0;
				negative |= values[i] < 0.0;
			}
			if (!(positive && negative))
			{
				state.SetError(ValueError.Num);
				return 0.0;
			}
			double rate;
			if (ᠭ.Solve(values, start, end, guess, out rate))
			{
				return rate;
			}
			state.SetError(ValueError.Num);
			return 0.0;
		}

		/// <summary>
		/// The search in x = 1 + rate: a start between rates of opposite sign, Newton's method from
		/// there, further starts while the bracket search has any, and then the default guess.
		/// </summary>
		private static bool Solve(double[] values, int start, int end, double guess, out double rate)
		{
			Bracket search = default(Bracket);
			double x = guess + 1.0;
			if (x != 1.0)
			{
				x = search.Start(values, start, end, x);
			}
			double first = x;
			int steps = 0;
			while (true)
			{
				double current = x;
				double y = current + 1.0;
				double npv = 0.0;
				double slope = 0.0;
				int k = 0;
				// Both sums carry an extra factor 1/(x+1), which cancels in the ratio, so the step
				// is NPV / NPV' in terms of x.
				for (int m = start; m < end; m++)
				{
					double value = values[m];
					npv += value / y;
					slope -= k * value / (y *= current);
					k++;
				}
				double step = npv / slope;
				double next = x - step;
				if (next != x)
				{
					// An overshoot below zero is pulled to 0.001 so that 1 + rate stays positive.
					if (next < 0.0 && x > 0.001)
					{
						next = 0.001;
					}
					x = next;
					if (++steps < 150)
					{
						if (!ᠭ.StepMatters(x, step))
						{
							steps = 149;
						}
						continue;
					}
				}
				if (steps < 150 || !ᠭ.StepMatters(x, step) || Math.Abs(step) <= 1E-07)
				{
					double found = x - 1.0;
					double size = Math.Abs(found);
					if (size <= double.MaxValue)
					{
						if (size < 2.2250738585072014E-308)
						{
							rate = 0.0;
							return true;
						}
						if (found > -1.0)
						{
							rate = found;
							return true;
						}
					}
				}
				if (!(search.Low.Done & search.High.Done))
				{
					x = search.Next(values, start, end);
					if (!double.IsNaN(x) && x != first)
					{
						steps = 0;
						continue;
					}
				}
				if (guess == 0.1)
				{
					rate = 0.0;
					return false;
				}
				// The default guess, with a fresh search.
				guess = 0.1;
				steps = 0;
				search = default(Bracket);
				first = x = search.Start(values, start, end, 1.1);
			}
		}

		/// <summary>Whether a Newton step still changes x in its leading digits.</summary>
		private static bool StepMatters(double x, double step)
		{
			return Math.Abs(step) > Math.Abs(x) * 1E-12;
		}

		private static bool IsFinite(double value)
		{
			return !double.IsNaN(value) && !double.IsInfinity(value);
		}

		/// <summary>The sum of value(k) / x^(k+1): the net present value over x when x is 1 + rate.</summary>
		private static double Weighted(double[] values, int start, int end, double x)
		{
			double divisor = x;
			double sum = 0.0;
			for (int i = start; i < end; i++)
			{
				sum += values[i] / divisor;
				divisor *= x;
			}
			return sum;
		}

		/// <summary>One side of the search for a sign change of the present value.</summary>
		private struct Side
		{
			internal double Rate;
			internal double Probe;
			internal double Value;
			internal int Rounds;
			internal bool Done;
		}

		/// <summary>
		/// Steps away from the start on both sides, in steps of the start's distance from x = 1
		/// (growing by it up to the 11th step, then doubling), until the present value changes
		/// sign; the probe of the two around the change with the smaller value is the start.
		/// </summary>
		private struct Bracket
		{
			internal Side Low;
			internal Side High;
			private bool boundHit;
			private double floor;
			private double origin;
			private double step;
			private double stepBase;
			private double sign;
			private int round;

			internal double Start(double[] values, int start, int end, double x)
			{
				this.origin = x;
				this.floor = 0.001;
				double value = ᠭ.Weighted(values, start, end, x);
				if (!ᠭ.IsFinite(value))
				{
					this.Low.Done = this.High.Done = true;
					return x;
				}
				this.sign = Math.Sign(value);
				if (this.sign == 0.0)
				{
					this.Low.Done = this.High.Done = true;
					return x;
				}
				this.stepBase = this.step = x - 1.0;
				this.Low.Probe = this.High.Probe = x;
				this.Low.Value = this.High.Value = value;
				double sum = 0.0;
				for (int i = start; i < end; i++)
				{
					sum += values[i];
				}
				if (!ᠭ.IsFinite(sum))
				{
					this.Low.Done = this.High.Done = true;
					return x;
				}
				// The plain sum is the value at x = 1: a zero sum makes rate 0 a root.
				if (sum == 0.0)
				{
					this.Low.Done = this.High.Done = true;
					return 1.0;
				}
				double sumSign = Math.Sign(sum);
				if (this.sign != sumSign)
				{
					this.Low.Done = this.High.Done = true;
					return x;
				}
				for (int i = start; i < end; i++)
				{
					double first = Math.Sign(values[i]);
					if (first != 0.0)
					{
						// The first flow against the total with a guess above 0: probes stay at
						// rate 0 or above.
						if (first != sumSign && this.step >= 0.0)
						{
							this.floor = 1.0;
							this.boundHit = true;
						}
						break;
					}
				}
				this.round = 1;
				if (this.Try(values, start, end, ref this.Low, 1))
				{
					return this.Low.Rate;
				}
				do
				{
					this.Advance();
					if (this.Try(values, start, end, ref this.Low, 1))
					{
						return this.Low.Rate;
					}
					if (this.Try(values, start, end, ref this.High, -1))
					{
						return this.High.Rate;
					}
				}
				while (!(this.Low.Done & this.High.Done));
				return x;
			}

			internal double Next(double[] values, int start, int end)
			{
				do
				{
					if (this.Low.Rounds == this.round && this.High.Rounds == this.round)
					{
						this.Advance();
					}
					if (this.Try(values, start, end, ref this.Low, 1))
					{
						return this.Low.Rate;
					}
					if (this.Try(values, start, end, ref this.High, -1))
					{
						return this.High.Rate;
					}
				}
				while (!(this.Low.Done & this.High.Done));
				return double.NaN;
			}

			private void Advance()
			{
				if (++this.round <= 11)
				{
					this.step += this.stepBase;
					return;
				}
				this.step *= 2.0;
			}

			private bool Try(double[] values, int start, int end, ref Side side, int direction)
			{
				side.Rounds = this.round;
				if (side.Done)
				{
					return false;
				}
				side.Rate = side.Probe;
				double x = this.origin + this.step * direction;
				// The first probe below the floor is taken at the floor; the next one ends the side.
				if (x < this.floor)
				{
					if (this.boundHit)
					{
						side.Done = true;
						return false;
					}
					this.boundHit = true;
					x = this.floor;
				}
				side.Probe = x;
				double value = ᠭ.Weighted(values, start, end, x);
				if (!ᠭ.IsFinite(value))
				{
					side.Done = true;
					return false;
				}
				if (this.sign != Math.Sign(value))
				{
					if (Math.Abs(value) < Math.Abs(side.Value))
					{
						side.Rate = x;
					}
					side.Done = true;
					return true;
				}
				side.Value = value;
				return false;
			}
		}
	}

	/// <summary>
	/// STDEV (12), VAR (46), STDEVP (193), VARP (194) and DEVSQ (318), and with text the A forms
	/// STDEVPA (364), VARPA (365), STDEVA (366) and VARA (367), which also take the text (as 0)
	/// and truth values of references. The sample forms need two values and the population forms
	/// one (else #DIV/0!); DEVSQ without values is #NUM!.
	/// </summary>
	internal sealed class ᡰ : NumberListFunction
	{
		private readonly bool withText;

		internal ᡰ(Criteria.CriteriaOperator op, Expression[] arguments, int code, bool withText)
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
	internal sealed class ug : NumberListFunction
	{
		internal ug(Criteria.CriteriaOperator op, Expression[] arguments)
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
	internal sealed class ᠢ : PositiveMeanFunction
	{
		internal ᠢ(Criteria.CriteriaOperator op, Expression[] arguments)
			: base(op, arguments, 319)
		{
		}
	}

	/// <summary>HARMEAN(number1, ...): the count over the sum of the reciprocals.</summary>
	internal sealed class ᠣ : PositiveMeanFunction
	{
		internal ᠣ(Criteria.CriteriaOperator op, Expression[] arguments)
			: base(op, arguments, 320)
		{
		}
	}

	/// <summary>
	/// KURT (code 322) and SKEW (code 323)(number1, ...): the excess kurtosis and the skewness of
	/// the sample. KURT needs four values, SKEW three, and the deviation must not be 0, else
	/// #DIV/0!.
	/// </summary>
	internal sealed class ᢄ : NumberListFunction
	{
		internal ᢄ(Criteria.CriteriaOperator op, Expression[] arguments, int code)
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
	internal sealed class ᢔ : NumberListFunction
	{
		internal ᢔ(Criteria.CriteriaOperator op, Expression[] arguments)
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
	internal sealed class ᢊ : NumberListFunction
	{
		internal ᢊ(Criteria.CriteriaOperator op, Expression[] arguments)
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
				return ᢊ.Paired(ref state, frames[index], frames[index + 1], tails);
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
	internal sealed class wg : NumberListFunction
	{
		internal wg(Criteria.CriteriaOperator op, Expression[] arguments)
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
	internal sealed class wf : NumberListFunction
	{
		internal wf(Criteria.CriteriaOperator op, Expression[] arguments)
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
