/*
 * Spreadsheet worksheet functions for securities: each class checks its argument count, reads
 * dates as ints and amounts as doubles, and hands them to one Compute method, with the last
 * (basis) argument defaulting to 0 when omitted. Every class has three entry points. EvaluateAt
 * reads values from state.ᜨ() starting at a given index, EvaluateAsRecord reads the arguments
 * expressions and writes to a sink, and EvaluateAsDoubleValue returns a double, which Evaluate
 * forwards to an operand. The Compute methods reject bad input by calling state.ᜀ(ValueError.Num)
 * and returning 0.0; otherwise they build a year fraction with
 * YearFracFunction.CalculateYearFraction and pass the result through state.ᜇ. DurationFunction
 * exposes a static ComputeDuration that MDurationFunction reuses.
 */
using SpreadsheetGear;

internal partial class BondFunctions
{
	internal partial class AccruedYieldFunction : FunctionBase
	{
		/// <summary>
		/// Arguments in order are settlement, maturity, issue, rate, yld and an optional basis;
		/// when the count is wrong or state.fra() returns true, state.ᜃ gets the sink instead of a
		/// computed value.
		/// </summary>
		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			// Five or six arguments are accepted, so only the basis may be left out;
			// ArgumentCount() == 6 then selects whether arguments[5] is read or 0 is used.
			if (CheckCountRange(ref state, 5, 6))
			{
				// The arguments are read left to right as written, before
				// ComputeDiscountedDifference runs.
				if (!state.fra())
				{
					sink.ᜀ(ref state, ComputeDiscountedDifference(ref state,
						ReadInt(ref state, arguments[0]),
						ReadInt(ref state, arguments[1]),
						ReadInt(ref state, arguments[2]),
						ReadNumber(ref state, arguments[3]),
						ReadNumber(ref state, arguments[4]),
						ArgumentCount() == 6 ? ReadInt(ref state, arguments[5]) : 0));
				}
				else
					state.ᜃ(ref sink);
			}
			else
				state.ᜃ(ref sink);
		}

		/// <summary>
		/// Unlike EvaluateAsRecord, this path does not test state.fra() before reading;
		/// ComputeDiscountedDifference tests it itself and returns 0.0 on that path.
		/// </summary>
		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			if (CheckCountRange(ref state, 5, 6))
				return ComputeDiscountedDifference(ref state, ReadInt(ref state, arguments[0]),
						ReadInt(ref state, arguments[1]),
						ReadInt(ref state, arguments[2]),
						ReadNumber(ref state, arguments[3]),
						ReadNumber(ref state, arguments[4]),
						ArgumentCount() == 6 ? ReadInt(ref state, arguments[5]) : 0);
			else
				return 0.0;
		}

		/// <summary>
		/// Dates must be ordered issue &lt; settlement &lt; maturity, each inside DateValue's range
		/// for FlagValue(), with rate and yld not negative and basis in 0..4; zero rate or yld is
		/// allowed here.
		/// </summary>
		private double ComputeDiscountedDifference(ref CalculationEngine.EvalState state, int settlement, int maturity, int issue, double rate, double yld, int basis)
		{
			if (!state.fra())
			{
				// FlagValue() is read once and passed to every date check and year-fraction call,
				// so they all use the same date setting.
				bool flag = FlagValue();
				// Bound checking
				if (!DateValue.IsInDateRange(settlement, flag) || !DateValue.IsInDateRange(maturity, flag) || !DateValue.IsInDateRange(issue, flag)
					|| settlement >= maturity || issue >= settlement || rate < 0.0 || yld < 0.0 || basis < 0 || basis > 4)
					state.ᜀ(ValueError.Num);
				else
				{
					// Both fractions are measured from issue, so their difference gives the
					// settlement-to-maturity span used in the divisor.
					double issueToMaturity = YearFracFunction.CalculateYearFraction(ref state, issue, maturity, basis, flag);
					double issueToSettlement = YearFracFunction.CalculateYearFraction(ref state, issue, settlement, basis, flag);
					// Example: issueToMaturity 1.0 and issueToSettlement 0.25 with rate 0.1 and
					// yld 0.08 give span 0.75, then (100 + 10) / (1 + 0.06) = 103.7736, minus 0.25
					// * 0.1 * 100 = 2.5, for 101.2736.
					double settlementToMaturity = issueToMaturity - issueToSettlement;
					// Calculate the result.
					double price = (100.0 + issueToMaturity * rate * 100.0) / (1.0 + settlementToMaturity * yld) - issueToSettlement * rate * 100.0;
					return state.ᜇ(price);
				}
			}
			// Reached after a rejected input or when state.fra() returned true; no value other
			// than 0.0 is produced then.
			return 0.0;

		}
	}

	/// <summary>
	/// Same date and rate layout as AccruedYieldFunction, but the fifth argument is a price and the
	/// result is a yield; the formula inverts the one in ComputeDiscountedDifference.
	/// </summary>
	internal class RelativeReturnFunction : FunctionBase
	{
		/// <summary>
		/// Each constructor forwards engine, operator, arguments and expression to FunctionBase
		/// with the flag pair FunctionFlags.ᜈ | FunctionFlags.ᜏ, the same pair used by every class
		/// here.
		/// </summary>
		internal RelativeReturnFunction(CalculationEngine engine, Criteria.CriteriaOperator operatorKind, Expression[] arguments, Expression expression, bool flag) : base(engine, operatorKind, FunctionFlags.ᜈ | FunctionFlags.ᜏ, arguments, expression, flag) { }
		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand operand)
		{
			operand.ᜁ(EvaluateAsDoubleValue(ref state));
		}
		/// <summary>
		/// Reads the six values from consecutive slots of state.ᜨ() starting at index; if the count
		/// check fails or state.fra() returns true, nothing is written to result.
		/// </summary>
		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			if (CheckCountRange(ref state, 5, 6))
			{
				if (!state.fra())
					result.ᜁ(ComputeRelativeReturn(ref state, ReadIntValue(ref state, state.ᜨ()[index]),
						ReadIntValue(ref state, state.ᜨ()[index + 1]),
						ReadIntValue(ref state, state.ᜨ()[index + 2]),
						ReadNumberValue(ref state, state.ᜨ()[index + 3]),
						ReadNumberValue(ref state, state.ᜨ()[index + 4]),
						ArgumentCount() == 6 ? ReadIntValue(ref state, state.ᜨ()[index + 5]) : 0));
			}
		}
		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			if (CheckCountRange(ref state, 5, 6))
			{
				if (!state.fra())
				{
					sink.ᜀ(ref state, ComputeRelativeReturn(ref state, ReadInt(ref state, arguments[0]),
						ReadInt(ref state, arguments[1]),
						ReadInt(ref state, arguments[2]),
						ReadNumber(ref state, arguments[3]),
						ReadNumber(ref state, arguments[4]),
						ArgumentCount() == 6 ? ReadInt(ref state, arguments[5]) : 0));
				}
				else
					state.ᜃ(ref sink);
			}
			else
				state.ᜃ(ref sink);
		}
		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			if (CheckCountRange(ref state, 5, 6))
				return ComputeRelativeReturn(ref state, ReadInt(ref state, arguments[0]),
						ReadInt(ref state, arguments[1]),
						ReadInt(ref state, arguments[2]),
						ReadNumber(ref state, arguments[3]),
						ReadNumber(ref state, arguments[4]),
						ArgumentCount() == 6 ? ReadInt(ref state, arguments[5]) : 0);
			else
				return 0.0;
		}
		/// <summary>
		/// The rules match ComputeDiscountedDifference except that price must be strictly positive,
		/// since it appears in the divisor below.
		/// </summary>
		private double ComputeRelativeReturn(ref CalculationEngine.EvalState state, int settlement, int maturity, int issue, double rate, double price, int basis)
		{
			if (!state.fra())
			{
				bool flag = FlagValue();
				if (!DateValue.IsInDateRange(settlement, flag) || !DateValue.IsInDateRange(maturity, flag) || !DateValue.IsInDateRange(issue, flag)
					|| settlement >= maturity || issue >= settlement || rate < 0.0 || price <= 0.0 || basis < 0 || basis > 4)
					state.ᜀ(ValueError.Num);
				else
				{
					double issueToMaturity = YearFracFunction.CalculateYearFraction(ref state, issue, maturity, basis, flag);
					double issueToSettlement = YearFracFunction.CalculateYearFraction(ref state, issue, settlement, basis, flag);
					double settlementToMaturity = issueToMaturity - issueToSettlement;
					// Example: with the figures used for AccruedYieldFunction and price 101.2736,
					// price + 2.5 = 103.7736, 110 / 103.7736 = 1.06, minus 1 is 0.06, divided by
					// 0.75 gives 0.08, returning the yield put in there.
					double yieldValue = 1.0 / settlementToMaturity * ((100.0 + issueToMaturity * rate * 100.0) / (price + issueToSettlement * rate * 100.0) - 1.0);
					return state.ᜇ(yieldValue);
				}
			}
			return 0.0;
		}
	}

	/// <summary>
	/// Arguments are settlement, maturity, discount, redemption and an optional basis; there is no
	/// issue date, so four or five arguments are accepted.
	/// </summary>
	internal class PriceDiscFunction : FunctionBase
	{
		internal PriceDiscFunction(CalculationEngine engine, Criteria.CriteriaOperator operatorKind, Expression[] arguments, Expression expression, bool flag) : base(engine, operatorKind, FunctionFlags.ᜈ | FunctionFlags.ᜏ, arguments, expression, flag) { }
		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand operand)
		{
			operand.ᜁ(EvaluateAsDoubleValue(ref state));
		}
		/// <summary>
		/// Five slots are read from state.ᜨ() starting at index; ArgumentCount() == 5 decides
		/// whether slot index + 4 supplies basis.
		/// </summary>
		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			if (CheckCountRange(ref state, 4, 5))
			{
				if (!state.fra())
					result.ᜁ(ComputeRemainder(ref state, ReadIntValue(ref state, state.ᜨ()[index]),
						ReadIntValue(ref state, state.ᜨ()[index + 1]),
						ReadNumberValue(ref state, state.ᜨ()[index + 2]),
						ReadNumberValue(ref state, state.ᜨ()[index + 3]),
						ArgumentCount() == 5 ? ReadIntValue(ref state, state.ᜨ()[index + 4]) : 0));
			}
		}
		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			if (CheckCountRange(ref state, 4, 5))
			{
				if (!state.fra())
				{
					sink.ᜀ(ref state, ComputeRemainder(ref state, ReadInt(ref state, arguments[0]),
						ReadInt(ref state, arguments[1]),
						ReadNumber(ref state, arguments[2]),
						ReadNumber(ref state, arguments[3]),
						ArgumentCount() == 5 ? ReadInt(ref state, arguments[4]) : 0));
				}
				else
					state.ᜃ(ref sink);
			}
			else
				state.ᜃ(ref sink);
		}
		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			if (CheckCountRange(ref state, 4, 5))
				return ComputeRemainder(ref state, ReadInt(ref state, arguments[0]),
						ReadInt(ref state, arguments[1]),
						ReadNumber(ref state, arguments[2]),
						ReadNumber(ref state, arguments[3]),
						ArgumentCount() == 5 ? ReadInt(ref state, arguments[4]) : 0);
			else
				return 0.0;
		}
		/// <summary>
		/// Discount and redemption must both be above zero, and settlement must come before
		/// maturity.
		/// </summary>
		private double ComputeRemainder(ref CalculationEngine.EvalState state, int settlement, int maturity, double discount, double redemption, int basis)
		{
			if (!state.fra())
			{
				bool flag = FlagValue();
				// Bound checking
				if (!DateValue.IsInDateRange(settlement, flag) || !DateValue.IsInDateRange(maturity, flag) || settlement >= maturity
					|| discount <= 0.0 || redemption <= 0.0 || basis < 0 || basis > 4)
					state.ᜀ(ValueError.Num);
				else
				{
					// One year fraction from settlement to maturity; example: redemption 100,
					// discount 0.05 and fraction 0.5 give 100 - 0.05 * 100 * 0.5 = 97.5.
					double yearFraction = YearFracFunction.CalculateYearFraction(ref state, settlement, maturity, basis, flag);
					// Calculate
					double price = redemption - discount * redemption * yearFraction;
					return state.ᜇ(price);
				}
			}
			return 0.0;
		}
	}

	/// <summary>
	/// Takes settlement, maturity, price, redemption and optional basis, and returns the gain over
	/// price per year.
	/// </summary>
	internal class GrowthRatioFunction : FunctionBase
	{
		internal GrowthRatioFunction(CalculationEngine engine, Criteria.CriteriaOperator operatorKind, Expression[] arguments, Expression expression, bool flag) : base(engine, operatorKind, FunctionFlags.ᜈ | FunctionFlags.ᜏ, arguments, expression, flag) { }
		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand operand)
		{
			operand.ᜁ(EvaluateAsDoubleValue(ref state));
		}
		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			if (CheckCountRange(ref state, 4, 5))
			{
				if (!state.fra())
					result.ᜁ(ComputeGrowthRatio(ref state, ReadIntValue(ref state, state.ᜨ()[index]),
						ReadIntValue(ref state, state.ᜨ()[index + 1]),
						ReadNumberValue(ref state, state.ᜨ()[index + 2]),
						ReadNumberValue(ref state, state.ᜨ()[index + 3]),
						ArgumentCount() == 5 ? ReadIntValue(ref state, state.ᜨ()[index + 4]) : 0));
			}
		}
		/// <summary>
		/// The record path reads arguments[0..4]; the optional fifth value is only read when five
		/// arguments were given.
		/// </summary>
		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			if (CheckCountRange(ref state, 4, 5))
			{
				if (!state.fra())
				{
					sink.ᜀ(ref state, ComputeGrowthRatio(ref state, ReadInt(ref state, arguments[0]),
						ReadInt(ref state, arguments[1]),
						ReadNumber(ref state, arguments[2]),
						ReadNumber(ref state, arguments[3]),
						ArgumentCount() == 5 ? ReadInt(ref state, arguments[4]) : 0));
				}
				else
					state.ᜃ(ref sink);
			}
			else
				state.ᜃ(ref sink);
		}
		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			if (CheckCountRange(ref state, 4, 5))
				return ComputeGrowthRatio(ref state, ReadInt(ref state, arguments[0]),
						ReadInt(ref state, arguments[1]),
						ReadNumber(ref state, arguments[2]),
						ReadNumber(ref state, arguments[3]),
						ArgumentCount() == 5 ? ReadInt(ref state, arguments[4]) : 0);
			else
				return 0.0;
		}
		/// <summary>
		/// Price must be above zero because it is the divisor; redemption must also be above zero,
		/// and settlement must precede maturity.
		/// </summary>
		private double ComputeGrowthRatio(ref CalculationEngine.EvalState state, int settlement, int maturity, double price, double redemption, int basis)
		{
			if (!state.fra())
			{
				bool flag = FlagValue();
				// Bound checking
				if (!DateValue.IsInDateRange(settlement, flag) || !DateValue.IsInDateRange(maturity, flag) || settlement >= maturity
					|| price <= 0.0 || redemption <= 0.0 || basis < 0 || basis > 4)
					state.ᜀ(ValueError.Num);
				else
				{
					// Example: price 97.5, redemption 100 and fraction 0.5 give (100 - 97.5) /
					// 97.5 / 0.5 = 0.051282.
					double yearFraction = YearFracFunction.CalculateYearFraction(ref state, settlement, maturity, basis, flag);
					// Calculate
					double ratio = (redemption - price) / price / yearFraction;
					return state.ᜇ(ratio);
				}
			}
			return 0.0;
		}
	}

	/// <summary>
	/// Same computation as GrowthRatioFunction with the third argument named investment; the result
	/// is gain over investment per year.
	/// </summary>
	internal class IntRateFunction : FunctionBase
	{
		internal IntRateFunction(CalculationEngine engine, Criteria.CriteriaOperator operatorKind, Expression[] arguments, Expression expression, bool flag) : base(engine, operatorKind, FunctionFlags.ᜈ | FunctionFlags.ᜏ, arguments, expression, flag) { }
		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand operand)
		{
			operand.ᜁ(EvaluateAsDoubleValue(ref state));
		}
		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			if (CheckCountRange(ref state, 4, 5))
			{
				if (!state.fra())
					result.ᜁ(ComputeRateOfChange(ref state, ReadIntValue(ref state, state.ᜨ()[index]),
						ReadIntValue(ref state, state.ᜨ()[index + 1]),
						ReadNumberValue(ref state, state.ᜨ()[index + 2]),
						ReadNumberValue(ref state, state.ᜨ()[index + 3]),
						ArgumentCount() == 5 ? ReadIntValue(ref state, state.ᜨ()[index + 4]) : 0));
			}
		}
		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			if (CheckCountRange(ref state, 4, 5))
			{
				if (!state.fra())
				{
					sink.ᜀ(ref state, ComputeRateOfChange(ref state, ReadInt(ref state, arguments[0]),
						ReadInt(ref state, arguments[1]),
						ReadNumber(ref state, arguments[2]),
						ReadNumber(ref state, arguments[3]),
						ArgumentCount() == 5 ? ReadInt(ref state, arguments[4]) : 0));
				}
				else
					state.ᜃ(ref sink);
			}
			else
				state.ᜃ(ref sink);
		}
		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			if (CheckCountRange(ref state, 4, 5))
				return ComputeRateOfChange(ref state, ReadInt(ref state, arguments[0]),
						ReadInt(ref state, arguments[1]),
						ReadNumber(ref state, arguments[2]),
						ReadNumber(ref state, arguments[3]),
						ArgumentCount() == 5 ? ReadInt(ref state, arguments[4]) : 0);
			else
				return 0.0;
		}
		/// <summary>
		/// Investment is the divisor, so it must be strictly positive; redemption must be too.
		/// </summary>
		private double ComputeRateOfChange(ref CalculationEngine.EvalState state, int settlement, int maturity, double investment, double redemption, int basis)
		{
			if (!state.fra())
			{
				bool flag = FlagValue();
				// Bound checking
				if (!DateValue.IsInDateRange(settlement, flag) || !DateValue.IsInDateRange(maturity, flag) || settlement >= maturity
					|| investment <= 0.0 || redemption <= 0.0 || basis < 0 || basis > 4)
					state.ᜀ(ValueError.Num);
				else
				{
					// Example: investment 1000, redemption 1050 and fraction 0.5 give (1050 -
					// 1000) / 1000 / 0.5 = 0.1.
					double yearFraction = YearFracFunction.CalculateYearFraction(ref state, settlement, maturity, basis, flag);
					// Calculate
					double rate = (redemption - investment) / investment / yearFraction;
					return state.ᜇ(rate);
				}
			}
			return 0.0;
		}
	}

	/// <summary>
	/// Like GrowthRatioFunction but the gain is divided by redemption instead of price, undoing the
	/// PriceDiscFunction formula.
	/// </summary>
	internal class DecayRatioFunction : FunctionBase
	{
		internal DecayRatioFunction(CalculationEngine engine, Criteria.CriteriaOperator operatorKind, Expression[] arguments, Expression expression, bool flag) : base(engine, operatorKind, FunctionFlags.ᜈ | FunctionFlags.ᜏ, arguments, expression, flag) { }
		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand operand)
		{
			operand.ᜁ(EvaluateAsDoubleValue(ref state));
		}
		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			if (CheckCountRange(ref state, 4, 5))
			{
				if (!state.fra())
					result.ᜁ(ComputeDecayRatio(ref state, ReadIntValue(ref state, state.ᜨ()[index]),
						ReadIntValue(ref state, state.ᜨ()[index + 1]),
						ReadNumberValue(ref state, state.ᜨ()[index + 2]),
						ReadNumberValue(ref state, state.ᜨ()[index + 3]),
						ArgumentCount() == 5 ? ReadIntValue(ref state, state.ᜨ()[index + 4]) : 0));
			}
		}
		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			if (CheckCountRange(ref state, 4, 5))
			{
				if (!state.fra())
				{
					sink.ᜀ(ref state, ComputeDecayRatio(ref state, ReadInt(ref state, arguments[0]),
						ReadInt(ref state, arguments[1]),
						ReadNumber(ref state, arguments[2]),
						ReadNumber(ref state, arguments[3]),
						ArgumentCount() == 5 ? ReadInt(ref state, arguments[4]) : 0));
				}
				else
					state.ᜃ(ref sink);
			}
			else
				state.ᜃ(ref sink);
		}
		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			if (CheckCountRange(ref state, 4, 5))
				return ComputeDecayRatio(ref state, ReadInt(ref state, arguments[0]),
						ReadInt(ref state, arguments[1]),
						ReadNumber(ref state, arguments[2]),
						ReadNumber(ref state, arguments[3]),
						ArgumentCount() == 5 ? ReadInt(ref state, arguments[4]) : 0);
			else
				return 0.0;
		}
		/// <summary>
		/// Same checks as ComputeGrowthRatio: positive price and redemption, settlement before
		/// maturity, basis 0..4.
		/// </summary>
		private double ComputeDecayRatio(ref CalculationEngine.EvalState state, int settlement, int maturity, double price, double redemption, int basis)
		{
			if (!state.fra())
			{
				bool flag = FlagValue();
				if (!DateValue.IsInDateRange(settlement, flag) || !DateValue.IsInDateRange(maturity, flag) || settlement >= maturity
					|| price <= 0.0 || redemption <= 0.0 || basis < 0 || basis > 4)
					state.ᜀ(ValueError.Num);
				else
				{
					double yearFraction = YearFracFunction.CalculateYearFraction(ref state, settlement, maturity, basis, flag);
					// Example: price 97.5, redemption 100 and fraction 0.5 give 2.5 / 100 / 0.5 =
					// 0.05, the discount that produced 97.5 in PriceDiscFunction.
					double ratio = (redemption - price) / redemption / yearFraction;
					return state.ᜇ(ratio);
				}
			}
			return 0.0;
		}
	}

	/// <summary>
	/// Takes settlement, maturity, investment, discount and optional basis, and returns the amount
	/// that investment grows to under that discount.
	/// </summary>
	internal class DiscountFactorFunction : FunctionBase
	{
		internal DiscountFactorFunction(CalculationEngine engine, Criteria.CriteriaOperator operatorKind, Expression[] arguments, Expression expression, bool flag) : base(engine, operatorKind, FunctionFlags.ᜈ | FunctionFlags.ᜏ, arguments, expression, flag) { }
		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand operand)
		{
			operand.ᜁ(EvaluateAsDoubleValue(ref state));
		}
		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			if (CheckCountRange(ref state, 4, 5))
			{
				if (!state.fra())
					result.ᜁ(ComputeDiscountFactor(ref state, ReadIntValue(ref state, state.ᜨ()[index]),
						ReadIntValue(ref state, state.ᜨ()[index + 1]),
						ReadNumberValue(ref state, state.ᜨ()[index + 2]),
						ReadNumberValue(ref state, state.ᜨ()[index + 3]),
						ArgumentCount() == 5 ? ReadIntValue(ref state, state.ᜨ()[index + 4]) : 0));
			}
		}
		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			if (CheckCountRange(ref state, 4, 5))
			{
				if (! state.fra())
				{
					sink.ᜀ(ref state, ComputeDiscountFactor(ref state, ReadInt(ref state, arguments[0]),
						ReadInt(ref state, arguments[1]),
						ReadNumber(ref state, arguments[2]),
						ReadNumber(ref state, arguments[3]),
						ArgumentCount() == 5 ? ReadInt(ref state, arguments[4]) : 0));
				}
				else
					state.ᜃ(ref sink);
			}
			else
				state.ᜃ(ref sink);
		}
		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			if (CheckCountRange(ref state, 4, 5))
				return ComputeDiscountFactor(ref state, ReadInt(ref state, arguments[0]),
						ReadInt(ref state, arguments[1]),
						ReadNumber(ref state, arguments[2]),
						ReadNumber(ref state, arguments[3]),
						ArgumentCount() == 5 ? ReadInt(ref state, arguments[4]) : 0);
			else
				return 0.0;
		}
		/// <summary>
		/// Both investment and discount must be above zero; the year fraction comes from settlement
		/// to maturity as in PriceDiscFunction.
		/// </summary>
		private double ComputeDiscountFactor(ref CalculationEngine.EvalState state, int settlement, int maturity, double investment, double discount, int basis)
		{
			if (!state.fra())
			{
				bool flag = FlagValue();
				if (!DateValue.IsInDateRange(settlement, flag) || !DateValue.IsInDateRange(maturity, flag) || settlement >= maturity
					|| investment <= 0.0 || discount <= 0.0 || basis < 0 || basis > 4)
					state.ᜀ(ValueError.Num);
				else
				{
					double yearFraction = YearFracFunction.CalculateYearFraction(ref state, settlement, maturity, basis, flag);
					// Example: investment 97.5, discount 0.05 and fraction 0.5 give 97.5 / (1 -
					// 0.025) = 100, matching the redemption in the PriceDiscFunction example.
					double received = investment / (1.0 - discount * yearFraction);
					return state.ᜇ(received);
				}
			}
			return 0.0;
		}
	}

	/// <summary>
	/// Arguments are settlement, maturity, coupon, yld, frequency and an optional basis; frequency
	/// is read as an int in the fifth position.
	/// </summary>
	internal class DurationFunction : FunctionBase
	{
		internal DurationFunction(CalculationEngine engine, Criteria.CriteriaOperator operatorKind, Expression[] arguments, Expression expression, bool flag) : base(engine, operatorKind, FunctionFlags.ᜈ | FunctionFlags.ᜏ, arguments, expression, flag) { }
		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand operand)
		{
			operand.ᜁ(EvaluateAsDoubleValue(ref state));
		}
		/// <summary>
		/// Argument count here comes from ᜍ() rather than ArgumentCount(), and six values are read
		/// from state.ᜨ() at index .. index + 5.
		/// </summary>
		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			if (CheckCountRange(ref state, 5, 6))
			{
				if (!state.fra())
					result.ᜁ(ComputeDuration(ref state, ReadIntValue(ref state, state.ᜨ()[index]),
						ReadIntValue(ref state, state.ᜨ()[index + 1]),
						ReadNumberValue(ref state, state.ᜨ()[index + 2]),
						ReadNumberValue(ref state, state.ᜨ()[index + 3]),
						ReadIntValue(ref state, state.ᜨ()[index + 4]),
						ᜍ() == 6 ? ReadIntValue(ref state, state.ᜨ()[index + 5]) : 0));
			}
		}
		/// <summary>
		/// The record and double paths read their expressions from epd instead of arguments.
		/// </summary>
		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			if (CheckCountRange(ref state, 5, 6))
			{
				if (!state.fra())
				{
					sink.ᜀ(ref state, ComputeDuration(ref state, ReadInt(ref state, epd[0]),
						ReadInt(ref state, epd[1]),
						ReadNumber(ref state, epd[2]),
						ReadNumber(ref state, epd[3]),
						ReadInt(ref state, epd[4]),
						ᜍ() == 6 ? ReadInt(ref state, epd[5]) : 0));
				}
				else
					state.ᜃ(ref sink);
			}
			else
				state.ᜃ(ref sink);
		}
		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			if (CheckCountRange(ref state, 5, 6))
				return ComputeDuration(ref state, ReadInt(ref state, epd[0]),
						ReadInt(ref state, epd[1]),
						ReadNumber(ref state, epd[2]),
						ReadNumber(ref state, epd[3]),
						ReadInt(ref state, epd[4]),
						ᜍ() == 6 ? ReadInt(ref state, epd[5]) : 0);
			else
				return 0.0;
		}
		/// <summary>
		/// Wraps the static overload, supplying FlagValue() and passing its result through state.ᜇ;
		/// the static overload itself returns the raw ratio.
		/// </summary>
		private double ComputeDuration(ref CalculationEngine.EvalState state, int settlement, int maturity, double coupon, double yld, int frequency, int basis)
		{
			if (!state.fra())
			{
				// Calculate
				return state.ᜇ(ComputeDuration(ref state, settlement, maturity, coupon, yld, frequency, basis, FlagValue()));
			}
			return 0.0;
		}
		/// <summary>
		/// Static so MDurationFunction can call it with its own flag; frequency must be 1, 2 or 4,
		/// coupon and yld not negative, basis 0..4.
		/// </summary>
		internal static double ComputeDuration(ref CalculationEngine.EvalState state, int settlement, int maturity, double coupon, double yld, int frequency, int basis, bool flag)
		{
			if (!state.fra())
			{
				if (!DateValue.IsInDateRange(settlement, flag) || !DateValue.IsInDateRange(maturity, flag) || settlement >= maturity
					|| coupon < 0.0 || yld < 0.0 || frequency < 1 || frequency > 4 || frequency == 3 || basis < 0 || basis > 4)
					state.ᜀ(ValueError.Num);
				else
				{
					// The coupon count from CouponNumFunction.ᜀ is cast to int, dropping any
					// fractional part before it drives the loop below.
					int couponCount = (int)CouponNumFunction.ᜀ(ref state, settlement, maturity, frequency, basis, flag);
					// firstFraction is the ratio of the two coupon-day results and shifts every
					// time point in the sum.
					double firstFraction = CouponDaysNcFunction.ComputeCouponDaysNext(ref state, settlement, maturity, frequency, basis, flag) /
						CouponDaysFunction.ComputeCouponDays(ref state, settlement, maturity, frequency, basis, flag);
					// The redemption term of 100 is placed at time couponCount - 1 +
					// firstFraction, which equals the time of the last coupon in the loop.
					double presentValue = 100.0 / DoubleMath.ᜁ(1.0 + yld / frequency, couponCount - 1 + firstFraction);
					double weighted = presentValue * (couponCount - 1 + firstFraction);

					// Each coupon i sits at time i + firstFraction; example: couponCount 3 and
					// firstFraction 0.5 give times 0.5, 1.5 and 2.5, with the redemption also at
					// 2.5.
					for (int i = 0; i < couponCount; i++)
					{
						double time = i + firstFraction;
						// Each coupon payment is 100 * coupon / frequency, divided by DoubleMath.ᜁ
						// of (1 + yld / frequency) and that coupon's time.
						double cashFlow = 100.0 * coupon / (frequency * DoubleMath.ᜁ(1.0 + yld / frequency, time));
						presentValue += cashFlow;
						weighted += cashFlow * time;
					}

					// weighted / presentValue is the time of each amount weighted by its value,
					// measured in coupon periods; dividing by frequency expresses it per year.
					return weighted / presentValue / frequency;

				}
			}
			return 0.0;
		}
	}

	/// <summary>
	/// Same six arguments as DurationFunction; the result is the duration divided by 1 + yld /
	/// frequency.
	/// </summary>
	internal class MDurationFunction : FunctionBase
	{
		internal MDurationFunction(CalculationEngine engine, Criteria.CriteriaOperator operatorKind, Expression[] arguments, Expression expression, bool flag) : base(engine, operatorKind, FunctionFlags.ᜈ | FunctionFlags.ᜏ, arguments, expression, flag) { }
		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand operand)
		{
			operand.ᜁ(EvaluateAsDoubleValue(ref state));
		}
		/// <summary>
		/// Reads six slots from state.ᜨ() starting at index, using ArgumentCount() to decide
		/// whether a basis slot is present.
		/// </summary>
		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			if (CheckCountRange(ref state, 5, 6))
			{
				if (!state.fra())
					result.ᜁ(ComputeModifiedDuration(ref state, ReadIntValue(ref state, state.ᜨ()[index]),
						ReadIntValue(ref state, state.ᜨ()[index + 1]),
						ReadNumberValue(ref state, state.ᜨ()[index + 2]),
						ReadNumberValue(ref state, state.ᜨ()[index + 3]),
						ReadIntValue(ref state, state.ᜨ()[index + 4]),
						ArgumentCount() == 6 ? ReadIntValue(ref state, state.ᜨ()[index + 5]) : 0));
			}
		}
		/// <summary>
		/// Reads epd like DurationFunction, but uses ArgumentCount() for the optional sixth
		/// argument.
		/// </summary>
		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			if (CheckCountRange(ref state, 5, 6))
			{
				if (!state.fra())
				{
					sink.ᜀ(ref state, ComputeModifiedDuration(ref state, ReadInt(ref state, epd[0]),
						ReadInt(ref state, epd[1]),
						ReadNumber(ref state, epd[2]),
						ReadNumber(ref state, epd[3]),
						ReadInt(ref state, epd[4]),
						ArgumentCount() == 6 ? ReadInt(ref state, epd[5]) : 0));
				}
				else
					state.ᜃ(ref sink);
			}
			else
				state.ᜃ(ref sink);
		}
		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			if (CheckCountRange(ref state, 5, 6))
				return ComputeModifiedDuration(ref state, ReadInt(ref state, epd[0]),
						ReadInt(ref state, epd[1]),
						ReadNumber(ref state, epd[2]),
						ReadNumber(ref state, epd[3]),
						ReadInt(ref state, epd[4]),
						ArgumentCount() == 6 ? ReadInt(ref state, epd[5]) : 0);
			else
				return 0.0;
		}
		/// <summary>
		/// No checks are done here; validation happens inside DurationFunction.ComputeDuration,
		/// which can call state.ᜀ(ValueError.Num).
		/// </summary>
		private double ComputeModifiedDuration(ref CalculationEngine.EvalState state, int settlement, int maturity, double coupon, double yld, int frequency, int basis)
		{
			if (!state.fra())
			{
				// Calculate
				double duration = DurationFunction.ComputeDuration(ref state, settlement, maturity, coupon, yld, frequency, basis, FlagValue());
				// state.fra() is tested again after ComputeDuration, so the division and state.ᜇ
				// run only when it still returns false; example: duration 2.0, yld 0.08, frequency
				// 2 give 2 / 1.04 = 1.923.
				if (!state.fra())
					return state.ᜇ(duration / (1.0 + yld / frequency));
			}
			return 0.0;

		}
	}

	internal partial class AmorDegrcFunction : FunctionBase
	{
		/// <summary>
		/// Six or seven arguments: a number, two ints, a number, an int, a number and an optional
		/// int that defaults to 0.
		/// </summary>
		internal AmorDegrcFunction(CalculationEngine engine, Criteria.CriteriaOperator operatorKind, Expression[] arguments, Expression expression, bool flag) : base(engine, operatorKind, FunctionFlags.ᜈ | FunctionFlags.ᜏ, arguments, expression, flag) { }
		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand operand)
		{
			operand.ᜁ(EvaluateAsDoubleValue(ref state));
		}
		/// <summary>
		/// Seven slots are read from state.ᜨ() starting at index, the seventh only when ᜍ() returns
		/// 7; on a failed count or when state.fra() is true, result is left untouched.
		/// </summary>
		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			if (CheckCountRange(ref state, 6, 7))
			{
				if (!state.fra())
					result.ᜁ(ᜀ(ref state, ReadNumberValue(ref state, state.ᜨ()[index]),
						ReadIntValue(ref state, state.ᜨ()[index + 1]),
						ReadIntValue(ref state, state.ᜨ()[index + 2]),
						ReadNumberValue(ref state, state.ᜨ()[index + 3]),
						ReadIntValue(ref state, state.ᜨ()[index + 4]),
						ReadNumberValue(ref state, state.ᜨ()[index + 5]),
						ᜍ() == 7 ? ReadIntValue(ref state, state.ᜨ()[index + 6]) : 0));
			}
		}
		/// <summary>
		/// Reads arguments[0..6] in the same order and types as EvaluateAt and passes the result of
		/// ᜀ to the sink.
		/// </summary>
		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			if (CheckCountRange(ref state, 6, 7))
			{
				if (!state.fra())
				{
					sink.ᜀ(ref state, ᜀ(ref state, ReadNumber(ref state, arguments[0]),
						ReadInt(ref state, arguments[1]),
						ReadInt(ref state, arguments[2]),
						ReadNumber(ref state, arguments[3]),
						ReadInt(ref state, arguments[4]),
						ReadNumber(ref state, arguments[5]),
						ᜍ() == 7 ? ReadInt(ref state, arguments[6]) : 0));
				}
				else
					state.ᜃ(ref sink);
			}
			else
				state.ᜃ(ref sink);
		}
		/// <summary>
		/// Returns 0.0 when the count check fails; otherwise the same seven values go to ᜀ.
		/// </summary>
		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			if (CheckCountRange(ref state, 6, 7))
				return ᜀ(ref state, ReadNumber(ref state, arguments[0]),
						ReadInt(ref state, arguments[1]),
						ReadInt(ref state, arguments[2]),
						ReadNumber(ref state, arguments[3]),
						ReadInt(ref state, arguments[4]),
						ReadNumber(ref state, arguments[5]),
						ᜍ() == 7 ? ReadInt(ref state, arguments[6]) : 0);
			else
				return 0.0;
		}
	}

}
