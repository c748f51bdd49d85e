using System;
using SpreadsheetGear;

internal partial class BondFunctions
{
	/// <summary>CRITBINOM(trials, probability, alpha): the smallest k with BINOMDIST(k) &gt;= alpha.</summary>
	internal sealed class CritBinomFunction : TernaryFunction
	{
		internal CritBinomFunction(Criteria.CriteriaOperator op, Expression trials, Expression probability, Expression alpha)
			: base(op, FunctionFlags.ᜈ | FunctionFlags.Deferred, trials, probability, alpha)
		{
			this.code = 278;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			result.SetNumber(this.EvaluateAsDoubleValue(ref state));
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			Operand[] frames = state.GetFrames();
			result.SetNumber(ᜀ(ref state, frames[index].ToInt(ref state), frames[index + 1].ToNumber(ref state), frames[index + 2].ToNumber(ref state)));
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			sink.SetNumber(ref state, this.EvaluateAsDoubleValue(ref state));
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			return ᜀ(ref state, this.First.GetIntResult(ref state), this.Second.GetDouble(ref state), this.Third.GetDouble(ref state));
		}

		internal override void ApplyRangeResult(ref CalculationEngine.EvalState state)
		{
			state.RangeState.PushNumber(this.EvaluateAsDoubleValue(ref state));
		}

		/// <summary>Invalid arguments (no trials, a probability or alpha outside its range) are #NUM!.</summary>
		internal static double ᜀ(ref CalculationEngine.EvalState state, int trials, double probability, double alpha)
		{
			return NumericUnaryFunction.Checked(ref state, DiscreteDistributions.BinomialQuantile(trials, probability, alpha));
		}
	}

	/// <summary>
	/// BINOMDIST(successes, trials, probability, cumulative): the binomial probability of exactly
	/// (or at most) successes.
	/// </summary>
	internal sealed class BinomDistLegacyFunction : FixedArgFunction
	{
		internal BinomDistLegacyFunction(Criteria.CriteriaOperator op, Expression successes, Expression trials, Expression probability, Expression cumulative)
			: base(op, FunctionFlags.ᜈ | FunctionFlags.Deferred, successes, trials, probability, cumulative, 273)
		{
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			result.SetNumber(this.EvaluateAsDoubleValue(ref state));
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			Operand[] frames = state.GetFrames();
			result.SetNumber(ᜀ(ref state, frames[index].ToInt(ref state), frames[index + 1].ToInt(ref state), frames[index + 2].ToNumber(ref state), frames[index + 3].ReadBoolean(ref state)));
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			sink.SetNumber(ref state, this.EvaluateAsDoubleValue(ref state));
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			return ᜀ(ref state, this.First.GetIntResult(ref state), this.Second.GetIntResult(ref state), this.Third.GetDouble(ref state), this.Fourth.EvaluateAsLogical(ref state));
		}

		internal override void ApplyRangeResult(ref CalculationEngine.EvalState state)
		{
			state.RangeState.PushNumber(this.EvaluateAsDoubleValue(ref state));
		}

		/// <summary>A negative count, more successes than trials or a probability outside 0..1 is #NUM!.</summary>
		internal static double ᜀ(ref CalculationEngine.EvalState state, int successes, int trials, double probability, bool cumulative)
		{
			double value = cumulative ? DiscreteDistributions.BinomialCdf(successes, trials, probability) : DiscreteDistributions.BinomialProbability(successes, trials, probability);
			if (successes > trials)
			{
				value = double.NaN;
			}
			return NumericUnaryFunction.Checked(ref state, value);
		}
	}

	/// <summary>
	/// HYPGEOMDIST(sample successes, sample size, population successes, population size): the
	/// probability of that many successes in the sample.
	/// </summary>
	internal sealed class HypgeomDistLegacyFunction : FixedArgFunction
	{
		internal HypgeomDistLegacyFunction(Criteria.CriteriaOperator op, Expression sampleSuccesses, Expression sampleSize, Expression populationSuccesses, Expression populationSize)
			: base(op, FunctionFlags.ᜈ | FunctionFlags.Deferred, sampleSuccesses, sampleSize, populationSuccesses, populationSize, 289)
		{
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			result.SetNumber(this.EvaluateAsDoubleValue(ref state));
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			Operand[] frames = state.GetFrames();
			result.SetNumber(Compute(ref state, frames[index].ToInt(ref state), frames[index + 1].ToInt(ref state), frames[index + 2].ToInt(ref state), frames[index + 3].ToInt(ref state)));
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			sink.SetNumber(ref state, this.EvaluateAsDoubleValue(ref state));
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			return Compute(ref state, this.First.GetIntResult(ref state), this.Second.GetIntResult(ref state), this.Third.GetIntResult(ref state), this.Fourth.GetIntResult(ref state));
		}

		internal override void ApplyRangeResult(ref CalculationEngine.EvalState state)
		{
			state.RangeState.PushNumber(this.EvaluateAsDoubleValue(ref state));
		}

		/// <summary>
		/// The sample successes must lie between max(0, n - N + M) and min(n, M), and the sample
		/// and the population successes between 1 and N; anything else is #NUM!.
		/// </summary>
		private static double Compute(ref CalculationEngine.EvalState state, int sampleSuccesses, int sampleSize, int populationSuccesses, int populationSize)
		{
			if (sampleSuccesses >= 0 && sampleSuccesses <= Math.Min(sampleSize, populationSuccesses) && sampleSuccesses >= sampleSize - populationSize + populationSuccesses && sampleSize > 0 && sampleSize <= populationSize && populationSuccesses > 0 && populationSuccesses <= populationSize)
			{
				return NumericUnaryFunction.Checked(ref state, DiscreteDistributions.HypergeometricProbability(sampleSuccesses, sampleSize, populationSuccesses, populationSize));
			}
			state.SetError(ValueError.Num);
			return 0.0;
		}
	}

	/// <summary>CHIDIST(x, degrees): the right tail of the chi-squared distribution.</summary>
	internal sealed class ChiDistFunction : NumericBinaryFunction
	{
		internal ChiDistFunction(Criteria.CriteriaOperator op, Expression x, Expression degrees)
			: base(op, x, degrees, 274)
		{
		}

		protected override double Compute(ref CalculationEngine.EvalState state, double x, double degrees)
		{
			return RightTail(ref state, x, degrees);
		}

		/// <summary>Q(df / 2, x / 2); a negative x or fewer than 1 (or more than 10^10) degrees is #NUM!.</summary>
		internal static double RightTail(ref CalculationEngine.EvalState state, double x, double degrees)
		{
			degrees = Math.Floor(degrees);
			if (x >= 0.0 && degrees >= 1.0 && degrees <= 1E10)
			{
				return NumericUnaryFunction.Checked(ref state, LogGamma.RegularizedGammaQ(0.5 * x, 0.5 * degrees));
			}
			state.SetError(ValueError.Num);
			return 0.0;
		}
	}

	/// <summary>CHIINV(probability, degrees): the x whose right tail is the probability.</summary>
	internal sealed class ChiInvFunction : NumericBinaryFunction
	{
		internal ChiInvFunction(Criteria.CriteriaOperator op, Expression probability, Expression degrees)
			: base(op, probability, degrees, 275)
		{
		}

		protected override double Compute(ref CalculationEngine.EvalState state, double probability, double degrees)
		{
			degrees = Math.Floor(degrees);
			if (probability > 0.0 && probability <= 1.0 && degrees >= 1.0 && degrees <= 1E10)
			{
				return NumericUnaryFunction.Checked(ref state, 2.0 * LogGamma.InverseRegularizedGammaP(1.0 - probability, 0.5 * degrees));
			}
			state.SetError(ValueError.Num);
			return 0.0;
		}
	}

	/// <summary>
	/// CHITEST(actual, expected): the chi-squared test of independence. The ranges must hold the
	/// same number of rows and columns; pairs where either value is not a number are left out.
	/// </summary>
	internal sealed class ReferenceOperations : BinaryFunction
	{
		internal ReferenceOperations(Criteria.CriteriaOperator op, Expression actual, Expression expected)
			: base(op, FunctionFlags.ᜈ | FunctionFlags.Deferred, actual, expected)
		{
			this.code = 306;
		}

		internal override bool IsArgumentLazy(int index)
		{
			return false;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			this.Left.Evaluate(ref state, result);
			state.PushFrame();
			Operand expected = state.GetCurrentFrame();
			this.Right.Evaluate(ref state, expected);
			result.SetNumber(ᜀ(ref state, result, expected));
			state.PopFrame();
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand result)
		{
			this.Left.PrepareOperand(ref state, result);
			state.PushFrame();
			Operand expected = state.GetCurrentFrame();
			this.Right.PrepareOperand(ref state, expected);
			result.SetNumber(ᜀ(ref state, result, expected));
			state.PopFrame();
		}

		internal override void ApplyOperatorResult(ref CalculationEngine.EvalState state)
		{
			if (this.TryBeginAggregate(ref state, true))
			{
				Operand actual = state.GetCurrentFrame();
				actual.SetNumber(ᜀ(ref state, actual, state.GetFrames()[state.GetFrameIndex() + 1]));
			}
		}

		/// <summary>
		/// The statistic is the sum of (actual - expected)^2 / expected, with (rows - 1) * (columns
		/// - 1) degrees of freedom, or (count - 1) for a single row or column. Different sizes give
		/// #N/A, as do too few degrees of freedom; an expected value of 0 gives #DIV/0!.
		/// </summary>
		internal static double ᜀ(ref CalculationEngine.EvalState state, Operand actual, Operand expected)
		{
			if (state.HasError())
			{
				return 0.0;
			}
			int rows = 1;
			int columns = 1;
			actual.GetSize(ref rows, ref columns);
			int expectedRows = 1;
			int expectedColumns = 1;
			expected.GetSize(ref expectedRows, ref expectedColumns);
			if (rows != expectedRows || columns != expectedColumns)
			{
				state.SetError(ValueError.NA);
				return 0.0;
			}
			int degrees = (rows > 1 && columns > 1) ? (rows - 1) * (columns - 1) : rows * columns - 1;
			if (degrees < 1)
			{
				state.SetError(ValueError.NA);
				return 0.0;
			}
			state.PushFramePair();
			Operand actualCell = state.GetFrames()[state.GetFrameIndex() - 1];
			Operand expectedCell = state.GetCurrentFrame();
			double statistic = 0.0;
			bool divideByZero = false;
			for (int column = 0; column < columns; column++)
			{
				for (int row = 0; row < rows; row++)
				{
					actual.GetElement(ref state, row, column, actualCell);
					expected.GetElement(ref state, row, column, expectedCell);
					if (actualCell.IsNumber() && expectedCell.IsNumber())
					{
						double expectedValue = expectedCell.GetNumber();
						if (expectedValue == 0.0)
						{
							divideByZero = true;
						}
						else
						{
							double difference = actualCell.GetNumber() - expectedValue;
							statistic += difference * difference / expectedValue;
						}
					}
				}
			}
			state.PopFramePair();
			if (divideByZero)
			{
				state.SetError(ValueError.Div0);
				return 0.0;
			}
			return ChiDistFunction.RightTail(ref state, Math.Abs(statistic), degrees);
		}
	}

	/// <summary>CONFIDENCE(alpha, standard deviation, size): half the width of a normal confidence interval.</summary>
	internal sealed class StatisticsOperations : TernaryFunction
	{
		internal StatisticsOperations(Criteria.CriteriaOperator op, Expression alpha, Expression standardDeviation, Expression size)
			: base(op, FunctionFlags.ᜈ | FunctionFlags.Deferred, alpha, standardDeviation, size)
		{
			this.code = 277;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			result.SetNumber(this.EvaluateAsDoubleValue(ref state));
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			Operand[] frames = state.GetFrames();
			result.SetNumber(ᜀ(ref state, frames[index].ToNumber(ref state), frames[index + 1].ToNumber(ref state), frames[index + 2].ToInt(ref state)));
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			sink.SetNumber(ref state, this.EvaluateAsDoubleValue(ref state));
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			return ᜀ(ref state, this.First.GetDouble(ref state), this.Second.GetDouble(ref state), this.Third.GetIntResult(ref state));
		}

		internal override void ApplyRangeResult(ref CalculationEngine.EvalState state)
		{
			state.RangeState.PushNumber(this.EvaluateAsDoubleValue(ref state));
		}

		/// <summary>
		/// z(1 - alpha / 2) * deviation / sqrt(size); alpha must lie strictly between 0 and 1, the
		/// deviation be positive and the size at least 1, else #NUM!.
		/// </summary>
		internal static double ᜀ(ref CalculationEngine.EvalState state, double alpha, double standardDeviation, int size)
		{
			if (alpha > 0.0 && alpha < 1.0 && standardDeviation > 0.0 && size >= 1)
			{
				return NumericUnaryFunction.Checked(ref state, NormalDistribution.NormalInverseCdf(1.0 - 0.5 * alpha) * standardDeviation / Math.Sqrt(size));
			}
			state.SetError(ValueError.Num);
			return 0.0;
		}
	}

	/// <summary>
	/// EXPONDIST(x, lambda, cumulative): 1 - e^(-lambda x) when cumulative, lambda e^(-lambda x)
	/// otherwise.
	/// </summary>
	internal sealed class NumericOperations : TernaryFunction
	{
		internal NumericOperations(Criteria.CriteriaOperator op, Expression x, Expression lambda, Expression cumulative)
			: base(op, FunctionFlags.ᜈ | FunctionFlags.Deferred, x, lambda, cumulative)
		{
			this.code = 280;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			result.SetNumber(this.EvaluateAsDoubleValue(ref state));
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			Operand[] frames = state.GetFrames();
			result.SetNumber(ᜀ(ref state, frames[index].ToNumber(ref state), frames[index + 1].ToNumber(ref state), frames[index + 2].ReadBoolean(ref state)));
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			sink.SetNumber(ref state, this.EvaluateAsDoubleValue(ref state));
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			return ᜀ(ref state, this.First.GetDouble(ref state), this.Second.GetDouble(ref state), this.Third.EvaluateAsLogical(ref state));
		}

		internal override void ApplyRangeResult(ref CalculationEngine.EvalState state)
		{
			state.RangeState.PushNumber(this.EvaluateAsDoubleValue(ref state));
		}

		/// <summary>A negative x or a lambda of zero or less is #NUM!.</summary>
		internal static double ᜀ(ref CalculationEngine.EvalState state, double x, double lambda, bool cumulative)
		{
			if (x >= 0.0 && lambda > 0.0)
			{
				return NumericUnaryFunction.Checked(ref state, cumulative ? 1.0 - Math.Exp(-lambda * x) : Math.Exp(-lambda * x) * lambda);
			}
			state.SetError(ValueError.Num);
			return 0.0;
		}
	}

	/// <summary>
	/// FDIST(x, d1, d2) (code 281), the right tail of the F distribution, and FINV(p, d1, d2)
	/// (code 282), its inverse. The degrees of freedom are whole numbers of at least 1.
	/// </summary>
	internal sealed class FDistributionFunction : TernaryFunction
	{
		internal FDistributionFunction(Criteria.CriteriaOperator op, Expression first, Expression numeratorDegrees, Expression denominatorDegrees, int code)
			: base(op, FunctionFlags.ᜈ | FunctionFlags.Deferred, first, numeratorDegrees, denominatorDegrees)
		{
			this.code = (short)code;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			result.SetNumber(this.EvaluateAsDoubleValue(ref state));
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			Operand[] frames = state.GetFrames();
			result.SetNumber(this.Compute(ref state, frames[index].ToNumber(ref state), frames[index + 1].ToInt(ref state), frames[index + 2].ToInt(ref state)));
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			sink.SetNumber(ref state, this.EvaluateAsDoubleValue(ref state));
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			return this.Compute(ref state, this.First.GetDouble(ref state), this.Second.GetIntResult(ref state), this.Third.GetIntResult(ref state));
		}

		internal override void ApplyRangeResult(ref CalculationEngine.EvalState state)
		{
			state.RangeState.PushNumber(this.EvaluateAsDoubleValue(ref state));
		}

		/// <summary>
		/// FDIST needs x &gt;= 0 and FINV a probability in 0..1; FINV(1) is 0. The halves of the
		/// degrees are passed on: d1 = 2 and d2 = 4 give 1 and 2.
		/// </summary>
		private double Compute(ref CalculationEngine.EvalState state, double value, int numeratorDegrees, int denominatorDegrees)
		{
			if (numeratorDegrees > 0 && denominatorDegrees > 0)
			{
				if (this.code == 281)
				{
					if (value >= 0.0)
					{
						return NumericUnaryFunction.Checked(ref state, Distributions.ᜄ(denominatorDegrees / (denominatorDegrees + numeratorDegrees * value), 0.5 * denominatorDegrees, 0.5 * numeratorDegrees));
					}
				}
				else if (value >= 0.0 && value <= 1.0)
				{
					if (value == 1.0)
					{
						return 0.0;
					}
					double x = Distributions.ᜂ(value, 0.5 * denominatorDegrees, 0.5 * numeratorDegrees);
					return NumericUnaryFunction.Checked(ref state, (denominatorDegrees - denominatorDegrees * x) / (numeratorDegrees * x));
				}
			}
			state.SetError(ValueError.Num);
			return 0.0;
		}
	}

	/// <summary>GAMMADIST(x, alpha, beta, cumulative).</summary>
	internal sealed class ArithmeticFunctions : FixedArgFunction
	{
		internal ArithmeticFunctions(Criteria.CriteriaOperator op, Expression x, Expression alpha, Expression beta, Expression cumulative)
			: base(op, FunctionFlags.ᜈ | FunctionFlags.Deferred, x, alpha, beta, cumulative, 286)
		{
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			result.SetNumber(this.EvaluateAsDoubleValue(ref state));
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			Operand[] frames = state.GetFrames();
			result.SetNumber(GammaDistribution(ref state, frames[index].ToNumber(ref state), frames[index + 1].ToNumber(ref state), frames[index + 2].ToNumber(ref state), frames[index + 3].ReadBoolean(ref state)));
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			sink.SetNumber(ref state, this.EvaluateAsDoubleValue(ref state));
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			return GammaDistribution(ref state, this.First.GetDouble(ref state), this.Second.GetDouble(ref state), this.Third.GetDouble(ref state), this.Fourth.EvaluateAsLogical(ref state));
		}

		internal override void ApplyRangeResult(ref CalculationEngine.EvalState state)
		{
			state.RangeState.PushNumber(this.EvaluateAsDoubleValue(ref state));
		}

		/// <summary>
		/// P(alpha, x / beta) when cumulative, the gamma density otherwise. A negative x or a
		/// non-positive alpha or beta is #NUM!.
		/// </summary>
		internal static double GammaDistribution(ref CalculationEngine.EvalState state, double x, double alpha, double beta, bool cumulative)
		{
			if (x >= 0.0 && alpha > 0.0 && beta > 0.0)
			{
				return NumericUnaryFunction.Checked(ref state, cumulative ? LogGamma.RegularizedGammaP(x / beta, alpha) : LogGamma.GeneralizedGammaDensity(x, alpha, beta));
			}
			state.SetError(ValueError.Num);
			return 0.0;
		}
	}

	/// <summary>GAMMAINV(probability, alpha, beta): the x with GAMMADIST(x, alpha, beta, TRUE) = probability.</summary>
	internal sealed class TernaryMath : TernaryFunction
	{
		internal TernaryMath(Criteria.CriteriaOperator op, Expression probability, Expression alpha, Expression beta)
			: base(op, FunctionFlags.ᜈ | FunctionFlags.Deferred, probability, alpha, beta)
		{
			this.code = 287;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			result.SetNumber(this.EvaluateAsDoubleValue(ref state));
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			Operand[] frames = state.GetFrames();
			result.SetNumber(GammaInverse(ref state, frames[index].ToNumber(ref state), frames[index + 1].ToNumber(ref state), frames[index + 2].ToNumber(ref state)));
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			sink.SetNumber(ref state, this.EvaluateAsDoubleValue(ref state));
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			return GammaInverse(ref state, this.First.GetDouble(ref state), this.Second.GetDouble(ref state), this.Third.GetDouble(ref state));
		}

		internal override void ApplyRangeResult(ref CalculationEngine.EvalState state)
		{
			state.RangeState.PushNumber(this.EvaluateAsDoubleValue(ref state));
		}

		/// <summary>A probability outside 0..1 (1 included: the x is infinite) or a non-positive alpha or beta is #NUM!.</summary>
		internal static double GammaInverse(ref CalculationEngine.EvalState state, double probability, double alpha, double beta)
		{
			if (probability >= 0.0 && probability < 1.0 && alpha > 0.0 && beta > 0.0)
			{
				return NumericUnaryFunction.Checked(ref state, beta * LogGamma.InverseRegularizedGammaP(probability, alpha));
			}
			state.SetError(ValueError.Num);
			return 0.0;
		}
	}

	/// <summary>WEIBULL(x, alpha, beta, cumulative).</summary>
	internal sealed class Arithmetic : FixedArgFunction
	{
		internal Arithmetic(Criteria.CriteriaOperator op, Expression x, Expression alpha, Expression beta, Expression cumulative)
			: base(op, FunctionFlags.ᜈ | FunctionFlags.Deferred, x, alpha, beta, cumulative, 302)
		{
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			result.SetNumber(this.EvaluateAsDoubleValue(ref state));
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			Operand[] frames = state.GetFrames();
			result.SetNumber(ᜀ(ref state, frames[index].ToNumber(ref state), frames[index + 1].ToNumber(ref state), frames[index + 2].ToNumber(ref state), frames[index + 3].ReadBoolean(ref state)));
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			sink.SetNumber(ref state, this.EvaluateAsDoubleValue(ref state));
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			return ᜀ(ref state, this.First.GetDouble(ref state), this.Second.GetDouble(ref state), this.Third.GetDouble(ref state), this.Fourth.EvaluateAsLogical(ref state));
		}

		internal override void ApplyRangeResult(ref CalculationEngine.EvalState state)
		{
			state.RangeState.PushNumber(this.EvaluateAsDoubleValue(ref state));
		}

		/// <summary>
		/// 1 - e^-((x/beta)^alpha) when cumulative, its density otherwise. Where the cumulative
		/// value is below 1E-08, 1 - e^-y has lost its digits to cancellation, and the density
		/// times x / alpha is used instead. A negative x or a non-positive alpha or beta is #NUM!.
		/// </summary>
		internal static double ᜀ(ref CalculationEngine.EvalState state, double x, double alpha, double beta, bool cumulative)
		{
			if (alpha > 0.0 && beta > 0.0 && x >= 0.0)
			{
				double result = 0.0;
				if (x > 0.0)
				{
					if (cumulative)
					{
						result = 1.0 - Math.Exp(-DoubleMath.Pow(x / beta, alpha));
						if (result < 1E-08)
						{
							result = Density(x, alpha, beta) * x / alpha;
						}
					}
					else
					{
						result = Density(x, alpha, beta);
					}
				}
				return NumericUnaryFunction.Checked(ref state, result);
			}
			state.SetError(ValueError.Num);
			return 0.0;
		}

		private static double Density(double x, double alpha, double beta)
		{
			return alpha / DoubleMath.Pow(beta, alpha) * DoubleMath.Pow(x, alpha - 1.0) * Math.Exp(-DoubleMath.Pow(x / beta, alpha));
		}
	}

	/// <summary>STANDARDIZE(x, mean, standard deviation): (x - mean) / deviation; a deviation of 0 or less is #NUM!.</summary>
	internal sealed class StandardizeFunction : TernaryFunction
	{
		internal StandardizeFunction(Criteria.CriteriaOperator op, Expression x, Expression mean, Expression standardDeviation)
			: base(op, FunctionFlags.ᜈ | FunctionFlags.Deferred, x, mean, standardDeviation)
		{
			this.code = 297;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			result.SetNumber(this.EvaluateAsDoubleValue(ref state));
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			Operand[] frames = state.GetFrames();
			result.SetNumber(Compute(ref state, frames[index].ToNumber(ref state), frames[index + 1].ToNumber(ref state), frames[index + 2].ToNumber(ref state)));
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			sink.SetNumber(ref state, this.EvaluateAsDoubleValue(ref state));
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			return Compute(ref state, this.First.GetDouble(ref state), this.Second.GetDouble(ref state), this.Third.GetDouble(ref state));
		}

		internal override void ApplyRangeResult(ref CalculationEngine.EvalState state)
		{
			state.RangeState.PushNumber(this.EvaluateAsDoubleValue(ref state));
		}

		private static double Compute(ref CalculationEngine.EvalState state, double x, double mean, double standardDeviation)
		{
			if (standardDeviation > 0.0)
			{
				return NumericUnaryFunction.Checked(ref state, (x - mean) / standardDeviation);
			}
			state.SetError(ValueError.Num);
			return 0.0;
		}
	}
}

internal partial class BondFunctions
{
	/// <summary>
	/// The chi-squared distribution behind CHISQ.DIST, CHISQ.DIST.RT, CHISQ.INV and CHISQ.INV.RT.
	/// Degrees are truncated first; fewer than 1 or more than 10^10 degrees is #NUM!.
	/// </summary>
	internal static class ChiSquare
	{
		internal static double Degrees(ref CalculationEngine.EvalState state, double degrees)
		{
			degrees = Math.Floor(degrees);
			if (degrees >= 1.0 && degrees <= 1E10)
			{
				return degrees;
			}
			state.SetError(ValueError.Num);
			return 1.0;
		}

		/// <summary>P(df / 2, x / 2); a negative x is #NUM!.</summary>
		internal static double LeftTail(ref CalculationEngine.EvalState state, double x, double degrees)
		{
			if (x >= 0.0)
			{
				return NumericUnaryFunction.Checked(ref state, LogGamma.RegularizedGammaP(0.5 * x, 0.5 * degrees));
			}
			state.SetError(ValueError.Num);
			return 0.0;
		}

		/// <summary>The density x^(df/2-1) e^(-x/2) / (2^(df/2) Gamma(df/2)); a negative x is #NUM!, as is x = 0 with 1 degree.</summary>
		internal static double Density(ref CalculationEngine.EvalState state, double x, double degrees)
		{
			if (x >= 0.0)
			{
				return NumericUnaryFunction.Checked(ref state, LogGamma.GeneralizedGammaDensity(x, 0.5 * degrees, 2.0));
			}
			state.SetError(ValueError.Num);
			return 0.0;
		}

		internal static double RightTail(ref CalculationEngine.EvalState state, double x, double degrees)
		{
			return ChiDistFunction.RightTail(ref state, x, degrees);
		}

		/// <summary>The x whose left tail is probability; a probability outside [0, 1) is #NUM!.</summary>
		internal static double Inverse(ref CalculationEngine.EvalState state, double probability, double degrees)
		{
			if (probability >= 0.0 && probability < 1.0)
			{
				return NumericUnaryFunction.Checked(ref state, 2.0 * LogGamma.InverseRegularizedGammaP(probability, 0.5 * degrees));
			}
			state.SetError(ValueError.Num);
			return 0.0;
		}

		/// <summary>The x whose right tail is probability; a probability outside (0, 1] is #NUM!.</summary>
		internal static double InverseRightTail(ref CalculationEngine.EvalState state, double probability, double degrees)
		{
			if (probability > 0.0 && probability <= 1.0)
			{
				return NumericUnaryFunction.Checked(ref state, 2.0 * LogGamma.InverseRegularizedGammaP(1.0 - probability, 0.5 * degrees));
			}
			state.SetError(ValueError.Num);
			return 0.0;
		}
	}
}
