using System;
using ReferenceBuilder = FormulaDecoder.ReferenceBuilder;

internal partial class BondFunctions
{
	internal sealed partial class SumOfSquaresFunction : ArrayFormula
	{
		internal override void Evaluate(ref ReferenceBuilder builder, ArgumentRange result)
		{
			Arguments[0].Evaluate(ref builder, result);
			builder.PushRange();
			ArgumentRange second = builder.TopRange();
			Arguments[1].Evaluate(ref builder, second);
			int tails = Arguments[2].EvaluateInteger(ref builder);
			int type = Arguments[3].EvaluateInteger(ref builder);
			Dispatch(ref builder, result, second, tails, type, result);
			builder.PopRange();
		}

		internal override void EvaluateAt(ref ReferenceBuilder builder, int index, ResultSink sink)
		{
			Dispatch(ref builder, builder.Ranges()[index], builder.Ranges()[index + 1], builder.Ranges()[index + 2].ToInteger(ref builder), builder.Ranges()[index + 3].ToInteger(ref builder), sink);
		}

		internal override bool AcceptsTwoArguments(int argumentCount)
		{
			return argumentCount > 1;
		}

		private void Dispatch(ref ReferenceBuilder builder, ArgumentRange first, ArgumentRange second, int tails, int type, ResultSink sink)
		{
			if (tails >= 1 && tails <= 2 && type >= 1 && type <= 3)
			{
				if (type == 1)
				{
					ComputeTTest(ref builder, first, second, tails, sink);
				}
				else
				{
					ComputeTTestStatistic(ref builder, first, second, tails, type, sink);
				}
			}
			else
			{
				builder.SetError(SpreadsheetGear.ValueError.Num);
			}
		}

		private static void ComputeTTest(ref ReferenceBuilder builder, ArgumentRange first, ArgumentRange second, int tails, ResultSink sink)
		{
			int firstRows = 1;
			int firstColumns = 1;
			first.GetSize(ref firstRows, ref firstColumns);
			int secondRows = 1;
			int secondColumns = 1;
			second.GetSize(ref secondRows, ref secondColumns);
			// A single-cell first argument never enters the loop and falls through to the Div0
			// error.
			if (firstRows > 1 || firstColumns > 1)
			{
				// Only the cell counts must match, not the shapes; a 2x3 block can pair with a 3x2
				// or 1x6 block.
				if (firstRows * firstColumns != secondRows * secondColumns)
				{
					sink.SetError(ref builder, SpreadsheetGear.ValueError.NA);
					return;
				}
				builder.PushRangePair();
				ArgumentRange firstCell = builder.Ranges()[builder.RangeCount() - 1];
				ArgumentRange secondCell = builder.TopRange();
				bool sameShape = firstRows == secondRows && firstColumns == secondColumns;
				int count = 0;
				double firstSum = 0.0;
				double secondSum = 0.0;
				double squaredDifferences = 0.0;
				for (int column = 0; column < firstColumns; column++)
				{
					for (int row = 0; row < firstRows; row++)
					{
						first.GetCell(ref builder, row, column, firstCell);
						if (sameShape)
						{
							second.GetCell(ref builder, row, column, secondCell);
						}
						else
						{
							// When shapes differ, cells pair by row-major position within the
							// first argument's columns, mapped into the second argument's grid.
							int position = row * firstColumns + column;
							second.GetCell(ref builder, position / secondColumns, position % secondColumns, secondCell);
						}
						// A pair is skipped entirely if either side is not a number, so both sums
						// always cover the same pairs.
						if (!firstCell.IsNumber() || !secondCell.IsNumber())
						{
							continue;
						}
						double firstValue = firstCell.NumberValue();
						double secondValue = secondCell.NumberValue();
						firstSum += firstValue;
						secondSum += secondValue;
						firstValue -= secondValue;
						squaredDifferences += firstValue * firstValue;
						count++;
					}
				}
				builder.PopRangePair();
				if (count != 0)
				{
					// The denominator is zero when every difference is equal, and a single numeric
					// pair yields zero degrees of freedom; SetCheckedNumber receives whatever the
					// distribution produces for those cases.
					sink.SetCheckedNumber(ref builder, Distributions.StudentT(Math.Sqrt(count - 1) * Math.Abs(firstSum - secondSum) / Math.Sqrt(count * squaredDifferences - (firstSum - secondSum) * (firstSum - secondSum)), count - 1, tails));
					return;
				}
			}
			sink.SetError(ref builder, SpreadsheetGear.ValueError.Div0);
		}

		private void ComputeTTestStatistic(ref ReferenceBuilder builder, ArgumentRange first, ArgumentRange second, int tails, int type, ResultSink sink)
		{
			// The shared Statistics frame may belong to an enclosing aggregation, so every field
			// is saved here and restored at the end on all paths.
			ArgumentDescriptor savedOwner = builder.Statistics.Owner;
			FrameStack.FrameKind savedKind = builder.Statistics.Kind;
			double savedTotal = builder.Statistics.Total;
			double savedSquares = builder.Statistics.SquaredDeviation;
			int savedCount = builder.Statistics.Count;
			int savedPass = builder.Statistics.Pass;
			builder.Statistics.Kind = FrameStack.FrameKind.Accumulate;
			builder.Statistics.Owner = this;
			builder.Statistics.Total = builder.Statistics.SquaredDeviation = 0.0;
			builder.Statistics.Count = 0;
			builder.Statistics.Pass = 0;
			bool handled = false;
			// Pass 0 counts values and sums them; Total is then turned into the mean so that pass
			// 1 can sum squared deviations from it.
			first.AccumulateValues(ref builder);
			int firstCount = builder.Statistics.Count;
			if (firstCount >= 2)
			{
				builder.Statistics.Total /= firstCount;
				double firstMean = builder.Statistics.Total;
				builder.Statistics.Pass = 1;
				first.AccumulateValues(ref builder);
				double firstSquares = builder.Statistics.SquaredDeviation;
				builder.Statistics.Total = builder.Statistics.SquaredDeviation = 0.0;
				builder.Statistics.Count = 0;
				builder.Statistics.Pass = 0;
				second.AccumulateValues(ref builder);
				int secondCount = builder.Statistics.Count;
				if (secondCount >= 2)
				{
					builder.Statistics.Total /= secondCount;
					double secondMean = builder.Statistics.Total;
					builder.Statistics.Pass = 1;
					second.AccumulateValues(ref builder);
					double secondSquares = builder.Statistics.SquaredDeviation;
					// If both samples have zero spread the statistic is undefined, and handled
					// stays false so Div0 is reported.
					if (firstSquares > 0.0 || secondSquares > 0.0)
					{
						handled = true;
						if (type == 2)
						{
							// Type 2 pools the variances with n1+n2-2 degrees of freedom.
							double degrees = firstCount + secondCount - 2;
							double statistic = Math.Abs(firstMean - secondMean) / Math.Sqrt(firstSquares + secondSquares) * Math.Sqrt((double)firstCount * (double)secondCount * degrees / (double)(firstCount + secondCount));
							sink.SetCheckedNumber(ref builder, Distributions.StudentT(statistic, degrees, tails));
						}
						else
						{
							// Type 3 uses each sample's variance of the mean and
							// Welch-Satterthwaite degrees of freedom, which need not be whole.
							// Example: variances of the mean 1 and 3 with n1=n2=5 give ratio 0.25
							// and degrees 1/(0.0625/4+0.5625/4) = 6.4.
							double firstVariance = firstSquares / (double)(firstCount - 1) / (double)firstCount;
							double secondVariance = secondSquares / (double)(secondCount - 1) / (double)secondCount;
							if (firstVariance + secondVariance == 0.0)
							{
								sink.SetError(ref builder, SpreadsheetGear.ValueError.Div0);
							}
							else
							{
								double statistic = Math.Abs(firstMean - secondMean) / Math.Sqrt(firstVariance + secondVariance);
								double ratio = firstVariance / (firstVariance + secondVariance);
								double ratioSquared = ratio * ratio;
								double complement = 1.0 - ratio;
								double degrees = 1.0 / (ratioSquared / (double)(firstCount - 1) + complement * complement / (double)(secondCount - 1));
								sink.SetCheckedNumber(ref builder, Distributions.StudentT(statistic, degrees, tails));
							}
						}
					}
				}
			}
			if (!handled)
			{
				builder.SetError(SpreadsheetGear.ValueError.Div0);
			}
			builder.Statistics.Total = savedTotal;
			builder.Statistics.SquaredDeviation = savedSquares;
			builder.Statistics.Count = savedCount;
			builder.Statistics.Pass = savedPass;
			builder.Statistics.Kind = savedKind;
			builder.Statistics.Owner = savedOwner;
		}
	}

	internal class NameErrorFunction : FunctionBase2
	{
		internal NameErrorFunction(ArgumentContext.FunctionDef definition, ArgumentDescriptor[] arguments, int functionCode)
			: base(definition, GetFlags(functionCode), arguments, functionCode)
		{
		}

		internal override void Evaluate(ref ReferenceBuilder builder, ArgumentRange result)
		{
			((ResultSink)result).SetError(ref builder, SpreadsheetGear.ValueError.Name);
		}

		internal override void EvaluateAlt(ref ReferenceBuilder builder, ArgumentRange result)
		{
			Evaluate(ref builder, result);
		}

		internal override void EvaluateAt(ref ReferenceBuilder builder, int index, ResultSink sink)
		{
			sink.SetError(ref builder, SpreadsheetGear.ValueError.Name);
		}

		internal override void EvaluateEmpty(ref ReferenceBuilder builder)
		{
			builder.ResetRanges();
			builder.PushRange();
			((ResultSink)builder.TopRange()).SetError(ref builder, SpreadsheetGear.ValueError.Name);
		}

		internal static FunctionFlags GetFlags(int functionCode)
		{
			// Only code 379 makes an unresolved name volatile as well.
			if (functionCode == 379)
			{
				return FunctionFlags.Volatile | FunctionFlags.ConstantResult | FunctionFlags.Unresolved;
			}
			return FunctionFlags.ConstantResult | FunctionFlags.Unresolved;
		}

		internal override void Register(FormulaDecoder decoder)
		{
			RegisterWith(decoder, GetFlags(FunctionCode()), Arguments);
		}

		internal override void Bind(ref ReferenceBuilder builder)
		{
			// Registering as unresolved lets the name be bound later while it still evaluates to a
			// Name error.
			builder.AddUnresolved(this);
		}
	}

	internal sealed class ReferenceFunction3 : SingleArgFormula
	{
		internal ReferenceFunction3(ArgumentContext.FunctionDef definition, ArgumentDescriptor argument)
			: base(definition, FunctionFlags.ReturnsReference | FunctionFlags.Function, argument)
		{
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override int FunctionCode()
		{
			return 113;
		}

		internal override void Evaluate(ref ReferenceBuilder builder, ArgumentRange result)
		{
			Argument.EvaluateToTarget(ref builder, ref result.State);
			// The reference is tagged with the current context so it resolves against the sheet
			// evaluating the formula.
			result.State.SetContext(builder.CurrentContext());
			result.MarkAsReference();
		}

		internal override void EvaluateInto(ref ReferenceBuilder builder, ArgumentRange range, ResultSink sink)
		{
			range.EvaluateSteps(ref builder);
			range.State.SetContext(builder.CurrentContext());
			// The state is copied only when the sink is a different object from the range,
			// avoiding a self-copy.
			if (sink != range)
			{
				sink.SetState(ref range.State);
			}
		}

		internal override void EvaluateReference(ref ReferenceBuilder builder, ref BiffSheet.CellResult result)
		{
			builder.PushRange();
			ArgumentRange range = builder.TopRange();
			Argument.EvaluateToTarget(ref builder, ref range.State);
			range.State.SetContext(builder.CurrentContext());
			builder.StoreResult(ref result, ref range.State);
			builder.PopRange();
		}

		internal override void EvaluateToTarget(ref ReferenceBuilder builder, ref EvalState target)
		{
			Argument.EvaluateToTarget(ref builder, ref target);
			target.SetContext(builder.CurrentContext());
		}

		internal override void Register(FormulaDecoder decoder)
		{
			RegisterWith(decoder, FunctionFlags.ReturnsReference | FunctionFlags.Function, Argument);
		}
	}

	internal sealed class ValueFunction2 : SingleArgFormula
	{
		internal ValueFunction2(ArgumentContext.FunctionDef definition, ArgumentDescriptor argument)
			: base(definition, FunctionFlags.ReturnsValue | FunctionFlags.Function, argument)
		{
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override int FunctionCode()
		{
			return 33;
		}

		internal override void Evaluate(ref ReferenceBuilder builder, ArgumentRange result)
		{
			Argument.Evaluate(ref builder, result);
			result.Dereference(ref builder);
			switch (result.GetState())
			{
			case RangeState.Number:
				break;
			case RangeState.Text:
				((ResultSink)result).SetNumber(builder.ParseNumber(ref result.State));
				break;
			case RangeState.Empty:
				result.SetBlank();
				break;
			// Booleans are rejected rather than converted to 1 or 0; errors and other states are
			// left as the argument produced them.
			case RangeState.Boolean:
				((ResultSink)result).SetError(ref builder, SpreadsheetGear.ValueError.Value);
				break;
			}
		}

		internal override void EvaluateInto(ref ReferenceBuilder builder, ArgumentRange range, ResultSink sink)
		{
			// Unresolved states such as references are dereferenced and the switch rerun until a
			// value state is reached.
			while (true)
			{
				switch (range.GetState())
				{
				case RangeState.Number:
					sink.SetNumber(range.NumberValue());
					break;
				case RangeState.Text:
					sink.SetNumber(builder.ParseNumber(ref range.State));
					break;
				case RangeState.Empty:
					sink.SetBlank();
					break;
				case RangeState.Boolean:
					sink.SetError(ref builder, SpreadsheetGear.ValueError.Value);
					break;
				case RangeState.Error:
					sink.SetError(ref builder, range.ErrorValue());
					break;
				default:
					range.Dereference(ref builder);
					continue;
				}
				break;
			}
		}

		internal override void EvaluateReference(ref ReferenceBuilder builder, ref BiffSheet.CellResult result)
		{
			builder.PushRange();
			ArgumentRange range = builder.TopRange();
			Evaluate(ref builder, range);
			result.SetNumber(ref builder, range.Number);
			builder.PopRange();
		}

		internal override double EvaluateNumber(ref ReferenceBuilder builder)
		{
			builder.PushRange();
			ArgumentRange range = builder.TopRange();
			Evaluate(ref builder, range);
			builder.PopRange();
			return range.Number;
		}
	}

	internal sealed class WeekdayFunction : FunctionBase2
	{
		private readonly bool use1904;

		[System.Runtime.CompilerServices.SpecialName]
		private bool Use1904()
		{
			return use1904;
		}

		internal override bool EqualsOther(ArgumentDescriptor other)
		{
			return base.EqualsOther(other) && Use1904() == ((WeekdayFunction)other).Use1904();
		}

		public override int GetHashCode()
		{
			// The two flags hash to distinct constants so functions differing only in the date
			// system hash apart.
			return HashUtil.CombineTwo(base.GetHashCode(), Use1904() ? 1 : 3);
		}

		internal WeekdayFunction(ArgumentContext.FunctionDef definition, ArgumentDescriptor[] arguments, bool use1904)
			: base(definition, FunctionFlags.ReturnsValue | FunctionFlags.Function, arguments, 70)
		{
			this.use1904 = use1904;
		}

		internal override void Evaluate(ref ReferenceBuilder builder, ArgumentRange result)
		{
			((ResultSink)result).SetNumber(ComputeWeekday(ref builder, Arguments[0].ComputeValue(ref builder), (ArgumentCount() != 1) ? Arguments[1].EvaluateIntegerInRange(ref builder, 1, 3) : 1));
		}

		internal override void EvaluateAt(ref ReferenceBuilder builder, int index, ResultSink sink)
		{
			sink.SetNumber(ComputeWeekday(ref builder, builder.Ranges()[index].ToNumber(ref builder), (ArgumentCount() != 1) ? builder.Ranges()[index + 1].ToIntegerInRange(ref builder, 1, 3) : 1));
		}

		internal override void EvaluateReference(ref ReferenceBuilder builder, ref BiffSheet.CellResult result)
		{
			result.SetNumber(ref builder, ComputeWeekday(ref builder, Arguments[0].ComputeValue(ref builder), (ArgumentCount() != 1) ? Arguments[1].EvaluateIntegerInRange(ref builder, 1, 3) : 1));
		}

		internal override double ComputeValue(ref ReferenceBuilder builder)
		{
			return ComputeWeekday(ref builder, Arguments[0].ComputeValue(ref builder), (ArgumentCount() != 1) ? Arguments[1].EvaluateIntegerInRange(ref builder, 1, 3) : 1);
		}

		internal override void Register(FormulaDecoder decoder)
		{
			RegisterWith(decoder, FunctionFlags.ReturnsValue | FunctionFlags.Function, Arguments);
		}

		internal double ComputeWeekday(ref ReferenceBuilder builder, double serial, int returnType)
		{
			bool dateSystem1904 = Use1904();
			// Serials outside the date system's valid range give a Num error.
			if (DateConverter.IsValidSerial(serial, dateSystem1904))
			{
				builder.Calendar.SetSerial(serial, dateSystem1904);
				int dayOfWeek = builder.Calendar.DayOfWeek();
				switch (returnType)
				{
				// The mapping assumes DayOfWeek returns 1 for Sunday through 7 for Saturday. Type
				// 2 gives Monday=1..Sunday=7; type 3 gives Monday=0..Sunday=6. Example: Sunday 1
				// gives (1+5)%7+1 = 7.
				case 2:
					return (dayOfWeek + 5) % 7 + 1;
				case 3:
					return (dayOfWeek + 5) % 7;
				default:
					return dayOfWeek;
				}
			}
			builder.SetError(SpreadsheetGear.ValueError.Num);
			return 0.0;
		}
	}

	internal sealed class GammaDistributionFunction : QuaternaryFormula
	{
		internal GammaDistributionFunction(ArgumentContext.FunctionDef definition, ArgumentDescriptor first, ArgumentDescriptor second, ArgumentDescriptor third, ArgumentDescriptor fourth)
			: base(definition, FunctionFlags.ReturnsValue | FunctionFlags.Function, first, second, third, fourth)
		{
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override int FunctionCode()
		{
			return 302;
		}

		internal override void Evaluate(ref ReferenceBuilder builder, ArgumentRange result)
		{
			((ResultSink)result).SetNumber(ComputeGammaCdf(ref builder, First.ComputeValue(ref builder), Second.ComputeValue(ref builder), Third.ComputeValue(ref builder), Fourth.EvaluateBoolean(ref builder)));
		}

		internal override void EvaluateAt(ref ReferenceBuilder builder, int index, ResultSink sink)
		{
			sink.SetNumber(ComputeGammaCdf(ref builder, builder.Ranges()[index].ToNumber(ref builder), builder.Ranges()[index + 1].ToNumber(ref builder), builder.Ranges()[index + 2].ToNumber(ref builder), builder.Ranges()[index + 3].ToBoolean(ref builder)));
		}

		internal override void EvaluateReference(ref ReferenceBuilder builder, ref BiffSheet.CellResult result)
		{
			result.SetNumber(ref builder, ComputeGammaCdf(ref builder, First.ComputeValue(ref builder), Second.ComputeValue(ref builder), Third.ComputeValue(ref builder), Fourth.EvaluateBoolean(ref builder)));
		}

		internal override double ComputeValue(ref ReferenceBuilder builder)
		{
			return ComputeGammaCdf(ref builder, First.ComputeValue(ref builder), Second.ComputeValue(ref builder), Third.ComputeValue(ref builder), Fourth.EvaluateBoolean(ref builder));
		}

		internal override void Store(ref ReferenceBuilder builder)
		{
			builder.Values.Push(ComputeGammaCdf(ref builder, First.ComputeValue(ref builder), Second.ComputeValue(ref builder), Third.ComputeValue(ref builder), Fourth.EvaluateBoolean(ref builder)));
		}

		internal static double ComputeGammaCdf(ref ReferenceBuilder builder, double x, double alpha, double beta, bool cumulative)
		{
			double result;
			if (alpha > 0.0 && beta > 0.0 && x >= 0.0)
			{
				result = 0.0;
				if (x > 0.0)
				{
					if (cumulative)
					{
						// This is the Weibull cumulative 1-exp(-(x/beta)^alpha).
						result = 1.0 - Math.Exp(-DoubleBits.Pow(x / beta, alpha));
						// For very small values 1-exp(...) loses precision to cancellation, so the
						// density-based approximation pdf*x/alpha is used instead.
						if (result < 1E-08)
						{
							result = ComputeGammaPdf(x, alpha, beta) * x / alpha;
						}
					}
					else
					{
						result = ComputeGammaPdf(x, alpha, beta);
					}
				}
				double magnitude = Math.Abs(result);
				// Overflow or NaN becomes a Num error, and subnormal results are flushed to 0.
				if (magnitude <= double.MaxValue)
				{
					if (magnitude >= 2.2250738585072014E-308)
					{
						return result;
					}
					return 0.0;
				}
			}
			builder.SetError(SpreadsheetGear.ValueError.Num);
			return 0.0;
		}

		private static double ComputeGammaPdf(double x, double alpha, double beta)
		{
			return alpha / DoubleBits.Pow(beta, alpha) * DoubleBits.Pow(x, alpha - 1.0) * Math.Exp(-DoubleBits.Pow(x / beta, alpha));
		}
	}

	internal sealed class StandardDeviationFunction : ArrayFormula
	{
		internal StandardDeviationFunction(ArgumentContext.FunctionDef definition, ArgumentDescriptor[] arguments)
			: base(definition, arguments, 324)
		{
		}

		/// <summary>
		/// Pass 0 accumulates count and sum; pass 1 expects Total to already hold the mean and adds
		/// squared deviations from it.
		/// </summary>
		internal override void AccumulateRange(ref ReferenceBuilder builder, double[] values, int offset, int count)
		{
			double total = builder.Statistics.Total;
			if (builder.Statistics.Pass == 0)
			{
				builder.Statistics.Count += count;
				for (int i = 0; i < count; i++)
				{
					total += values[offset + i];
				}
				builder.Statistics.Total = total;
				return;
			}
			double squares = builder.Statistics.SquaredDeviation;
			for (int j = 0; j < count; j++)
			{
				double deviation = values[offset + j] - total;
				squares += deviation * deviation;
			}
			builder.Statistics.SquaredDeviation = squares;
		}

		internal override void AccumulateValue(ref ReferenceBuilder builder, double value)
		{
			if (builder.Statistics.Pass == 0)
			{
				builder.Statistics.Count++;
				builder.Statistics.Total += value;
				return;
			}
			double deviation = value - builder.Statistics.Total;
			builder.Statistics.SquaredDeviation += deviation * deviation;
		}

		internal override void AccumulateMeanSquare(ref ReferenceBuilder builder)
		{
			if (builder.Statistics.Pass == 0)
			{
				builder.Statistics.Count++;
			}
			else
			{
				// On pass 1 a counted item contributes the squared mean as its deviation, as it
				// would for a zero value.
				builder.Statistics.SquaredDeviation += builder.Statistics.Total * builder.Statistics.Total;
			}
		}

		internal override void Evaluate(ref ReferenceBuilder builder, ArgumentRange result)
		{
			Arguments[0].Evaluate(ref builder, result);
			builder.PushRange();
			ArgumentRange target = builder.TopRange();
			Arguments[1].Evaluate(ref builder, target);
			ArgumentRange sigma = null;
			if (ArgumentCount() == 3)
			{
				builder.PushRange();
				sigma = builder.TopRange();
				Arguments[2].Evaluate(ref builder, sigma);
			}
			ComputeStatistic(ref builder, result, target, sigma, result);
			// Pops the target range plus sigma when it was pushed, which is ArgumentCount()-1
			// ranges.
			builder.PopRanges(ArgumentCount() - 1);
		}

		internal override void EvaluateAt(ref ReferenceBuilder builder, int index, ResultSink sink)
		{
			ComputeStatistic(ref builder, builder.Ranges()[index], builder.Ranges()[index + 1], (ArgumentCount() == 3) ? builder.Ranges()[index + 2] : null, sink);
		}

		internal override bool HasArgument(int argumentCount)
		{
			return argumentCount != 0;
		}

		private void ComputeStatistic(ref ReferenceBuilder builder, ArgumentRange values, ArgumentRange target, ArgumentRange sigma, ResultSink sink)
		{
			// The shared Statistics frame is saved and restored so that nesting inside another
			// aggregation does not corrupt it.
			ArgumentDescriptor savedOwner = builder.Statistics.Owner;
			FrameStack.FrameKind savedKind = builder.Statistics.Kind;
			double savedTotal = builder.Statistics.Total;
			double savedSquares = builder.Statistics.SquaredDeviation;
			int savedCount = builder.Statistics.Count;
			int savedPass = builder.Statistics.Pass;
			builder.Statistics.Kind = FrameStack.FrameKind.Accumulate;
			builder.Statistics.Owner = this;
			builder.Statistics.Total = builder.Statistics.SquaredDeviation = 0.0;
			builder.Statistics.Count = 0;
			builder.Statistics.Pass = 0;
			values.AccumulateValues(ref builder);
			int count = builder.Statistics.Count;
			// At least two values are required; zero values give NA and one value gives Div0.
			if (count >= 2)
			{
				builder.Statistics.Total /= count;
				double testValue = target.ToNumber(ref builder);
				if (sigma != null)
				{
					// A given sigma is used directly; a zero sigma produces a non-finite value
					// that is passed on to SetCheckedNumber.
					sink.SetCheckedNumber(ref builder, BondFunctions.NormalTailProbability(Math.Sqrt(count) * (testValue - builder.Statistics.Total) / sigma.ToNumber(ref builder)));
				}
				else
				{
					builder.Statistics.Pass = 1;
					values.AccumulateValues(ref builder);
					// A zero or non-finite sum of squares, for example all values equal, is
					// reported as Div0 here because count is at least 2.
					if (builder.Statistics.SquaredDeviation >= 2.2250738585072014E-308 && builder.Statistics.SquaredDeviation <= double.MaxValue)
					{
						sink.SetCheckedNumber(ref builder, BondFunctions.NormalTailProbability(Math.Sqrt(count) * (testValue - builder.Statistics.Total) / Math.Sqrt(builder.Statistics.SquaredDeviation / (double)(count - 1))));
					}
					else
					{
						builder.SetError(count == 0 ? SpreadsheetGear.ValueError.NA : SpreadsheetGear.ValueError.Div0);
					}
				}
			}
			else
			{
				builder.SetError(count == 0 ? SpreadsheetGear.ValueError.NA : SpreadsheetGear.ValueError.Div0);
			}
			builder.Statistics.Total = savedTotal;
			builder.Statistics.SquaredDeviation = savedSquares;
			builder.Statistics.Count = savedCount;
			builder.Statistics.Pass = savedPass;
			builder.Statistics.Kind = savedKind;
			builder.Statistics.Owner = savedOwner;
		}
	}

}
