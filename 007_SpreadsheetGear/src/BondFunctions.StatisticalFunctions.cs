using System;
using ReferenceBuilder = CalculationEngine.EvalState;

internal partial class BondFunctions
{
	internal sealed class TypeFunction : UnaryFunction
	{
		internal TypeFunction(Criteria.CriteriaOperator definition, Expression argument)
			: base(definition, FunctionFlags.ReturnsValue | FunctionFlags.Deferred, argument)
		{
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override int Code()
		{
			return 86;
		}

		internal override void Evaluate(ref ReferenceBuilder builder, Operand result)
		{
			if (builder.HasNoError())
			{
				Argument.EvaluateLeaf(ref builder, result);
				EvaluateOperandInto(ref builder, result, result);
			}
			else
			{
				result.SetValue(builder.GetError());
			}
		}

		internal override void PrepareOperand(ref ReferenceBuilder builder, Operand result)
		{
			if (builder.HasNoError())
			{
				Argument.EvaluateLeaf(ref builder, result);
				EvaluateOperandInto(ref builder, result, result);
			}
			else
			{
				result.SetValue(builder.GetError());
			}
		}

		internal override void EvaluateOperandInto(ref ReferenceBuilder builder, Operand range, NumericResult sink)
		{
			// 16 is the code for an error and remains the value if the argument evaluated to an
			// error or its state matches no case.
			int value = 16;
			if (!builder.HasError())
			{
				switch (range.esm())
				{
				// Empty is reported as a number, 1.
				case RangeState.Empty:
				case RangeState.Number:
					value = 1;
					break;
				case RangeState.Text:
					value = 2;
					break;
				case RangeState.Boolean:
					value = 4;
					break;
				case RangeState.References:
				case RangeState.Cells:
				case RangeState.Ranges:
				case RangeState.Grid:
					value = 64;
					break;
				}
			}
			sink.SetNumber(value);
			// The argument's error is cleared because the error is turned into the code 16 rather
			// than propagated.
			builder.ClearError();
		}

		internal override void EvaluateAsRecord(ref ReferenceBuilder builder, ref Worksheet2.ValueSink result)
		{
			result.SetNumber(ref builder, EvaluateAsDoubleValue(ref builder));
		}

		internal override bool IsArgumentLazy(int argumentCount)
		{
			return false;
		}
	}

	internal sealed class VdbFunction : ExpressionBase
	{
		internal VdbFunction(Criteria.CriteriaOperator definition, Expression[] arguments)
			: base(definition, FunctionFlags.ReturnsValue | FunctionFlags.Deferred, arguments, 222)
		{
		}

		internal override void Evaluate(ref ReferenceBuilder builder, Operand result)
		{
			result.SetNumber(ComputeCumulative(ref builder, Arguments[0].GetDouble(ref builder), Arguments[1].GetDouble(ref builder), Arguments[2].GetDouble(ref builder), Arguments[3].GetDouble(ref builder), Arguments[4].GetDouble(ref builder), (ArgumentCount() <= 5 || Arguments[5].gld()) ? 2.0 : Arguments[5].GetDouble(ref builder), (ArgumentCount() <= 6) ? 0.0 : Arguments[6].GetDouble(ref builder)));
		}

		internal override void EvaluateAt(ref ReferenceBuilder builder, int index, NumericResult sink)
		{
			Operand factor = null;
			if (ArgumentCount() > 5)
			{
				factor = builder.GetFrames()[index + 5];
				factor.Dereference(ref builder);
				if (factor.IsMissing())
				{
					factor = null;
				}
			}
			sink.SetNumber(ComputeCumulative(ref builder, builder.GetFrames()[index].ToNumber(ref builder), builder.GetFrames()[index + 1].ToNumber(ref builder), builder.GetFrames()[index + 2].ToNumber(ref builder), builder.GetFrames()[index + 3].ToNumber(ref builder), builder.GetFrames()[index + 4].ToNumber(ref builder), (factor != null) ? factor.ToNumber(ref builder) : 2.0, (ArgumentCount() <= 6) ? 0.0 : builder.GetFrames()[index + 6].ToNumber(ref builder)));
		}

		internal override void EvaluateAsRecord(ref ReferenceBuilder builder, ref Worksheet2.ValueSink result)
		{
			result.SetNumber(ref builder, ComputeCumulative(ref builder, Arguments[0].GetDouble(ref builder), Arguments[1].GetDouble(ref builder), Arguments[2].GetDouble(ref builder), Arguments[3].GetDouble(ref builder), Arguments[4].GetDouble(ref builder), (ArgumentCount() <= 5 || Arguments[5].gld()) ? 2.0 : Arguments[5].GetDouble(ref builder), (ArgumentCount() <= 6) ? 0.0 : Arguments[6].GetDouble(ref builder)));
		}

		internal override double EvaluateAsDoubleValue(ref ReferenceBuilder builder)
		{
			return ComputeCumulative(ref builder, Arguments[0].GetDouble(ref builder), Arguments[1].GetDouble(ref builder), Arguments[2].GetDouble(ref builder), Arguments[3].GetDouble(ref builder), Arguments[4].GetDouble(ref builder), (ArgumentCount() <= 5 || Arguments[5].gld()) ? 2.0 : Arguments[5].GetDouble(ref builder), (ArgumentCount() <= 6) ? 0.0 : Arguments[6].GetDouble(ref builder));
		}

		internal override void ApplyRangeResult(ref ReferenceBuilder builder)
		{
			builder.RangeState.PushNumber(ComputeCumulative(ref builder, Arguments[0].GetDouble(ref builder), Arguments[1].GetDouble(ref builder), Arguments[2].GetDouble(ref builder), Arguments[3].GetDouble(ref builder), Arguments[4].GetDouble(ref builder), (ArgumentCount() <= 5 || Arguments[5].gld()) ? 2.0 : Arguments[5].GetDouble(ref builder), (ArgumentCount() <= 6) ? 0.0 : Arguments[6].GetDouble(ref builder)));
		}

		private static double ComputeCumulative(ref ReferenceBuilder builder, double cost, double salvage, double life, double startPeriod, double endPeriod, double factor, double noSwitch)
		{
			// Periods must satisfy 0 <= start <= end <= life; any fractional period is allowed,
			// and a factor of 0 is accepted.
			if (cost >= 0.0 && salvage >= 0.0 && life > 0.0 && startPeriod >= 0.0 && endPeriod >= startPeriod && endPeriod <= life && factor >= 0.0)
			{
				// The declining rate is capped at 1 so the value never goes negative within a
				// period. Example: factor 2 with life 1 would give 2, capped to 1.
				double rate = factor / life;
				if (rate > 1.0)
				{
					rate = 1.0;
				}
				double slope = 0.0;
				double remaining = 0.0;
				// A nonzero noSwitch sets the switch point to infinity, so straight-line is never
				// used.
				double switchPeriod = ((noSwitch == 0.0) ? ComputeBisection(cost, salvage, life, rate, ref slope, ref remaining) : double.PositiveInfinity);
				double startValue = ComputeBound(cost, salvage, rate, startPeriod, slope, switchPeriod, remaining);
				double endValue = ComputeBound(cost, salvage, rate, endPeriod, slope, switchPeriod, remaining);
				double difference = startValue - endValue;
				double magnitude = Math.Abs(difference);
				// An infinite or NaN difference fails this check and becomes a Num error;
				// subnormal results are flushed to 0.
				if (magnitude <= double.MaxValue)
				{
					if (magnitude >= 2.2250738585072014E-308)
					{
						return difference;
					}
					return 0.0;
				}
			}
			builder.SetError(SpreadsheetGear.ValueError.Num);
			return 0.0;
		}

		/// <summary>
		/// Binary search for the last whole period in which declining balance still beats
		/// straight-line over the remaining life; this relies on that comparison flipping only once
		/// across periods.
		/// </summary>
		private static double ComputeBisection(double cost, double salvage, double life, double rate, ref double slope, ref double remaining)
		{
			int low = 0;
			int high = (int)Math.Ceiling(life);
			int lastDeclining = -1;
			remaining = cost;
			while (low <= high)
			{
				int middle = (high + low) / 2;
				double value = cost * DoubleMath.Pow(1.0 - rate, middle);
				double depreciation = value * rate;
				// Depreciation is clamped so the value never drops below salvage.
				if (value - depreciation < salvage)
				{
					depreciation = value - salvage;
				}
				double straightLine = (value - salvage) / (life - (double)middle);
				if (!(depreciation > straightLine))
				{
					high = middle - 1;
					continue;
				}
				lastDeclining = middle;
				remaining = value - depreciation;
				low = middle + 1;
			}
			// Straight-line spreads what is left above salvage over the periods after the switch;
			// a negative slope is clamped to 0.
			slope = (remaining -= salvage) / (life - (double)(lastDeclining + 1));
			if (slope < 0.0)
			{
				slope = 0.0;
			}
			return lastDeclining + 1;
		}

		private static double ComputeBound(double cost, double salvage, double rate, double period, double slope, double switchPeriod, double remaining)
		{
			if (period < switchPeriod)
			{
				// Before the switch, a fractional period depreciates its share of that period's
				// declining-balance amount, floored at 0 above salvage.
				double wholePeriods = Math.Floor(period);
				double value = cost * DoubleMath.Pow(1.0 - rate, wholePeriods);
				return Math.Max(value - value * rate * (period - wholePeriods) - salvage, 0.0);
			}
			return remaining - slope * (period - switchPeriod);
		}
	}

	internal partial class IntNode : Expression
	{
		private double constantValue;

		/// <summary>
		/// Equality and hashing use only the low 16 bits, so constants equal modulo 65536 compare
		/// equal; evaluation still uses the full value.
		/// </summary>
		private readonly ushort truncatedValue;

		internal override bool IsEquivalentTo(Expression other)
		{
			IntNode constant = (IntNode)other;
			return truncatedValue == constant.truncatedValue;
		}

		public override int GetHashCode()
		{
			return HashUtil.CombineTwo((int)GetToken(), truncatedValue);
		}

		internal IntNode(int value)
			: base(Criteria.CriteriaOperator.Integer, FunctionFlags.ConstantValue | FunctionFlags.ReturnsValue, 0)
		{
			constantValue = value;
			truncatedValue = (ushort)value;
		}

		internal override void Evaluate(ref ReferenceBuilder builder, Operand result)
		{
			result.SetNumber(constantValue);
		}

		internal override void PrepareOperand(ref ReferenceBuilder builder, Operand result)
		{
			result.SetNumber(constantValue);
		}

		internal override int EvaluateAsInt(ref ReferenceBuilder builder)
		{
			// The sign also comes from the truncated value, so it is 1 whenever the low 16 bits
			// are nonzero and 0 otherwise.
			if (truncatedValue > 0)
			{
				return 1;
			}
			return 0;
		}

		internal override int EvaluateAsDouble(ref ReferenceBuilder builder, ref double value)
		{
			return DoubleMath.Compare(ref constantValue, ref value);
		}
	}
}
