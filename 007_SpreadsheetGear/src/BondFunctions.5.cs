/*
 * Evaluates bond and discount-security worksheet functions, with each class turning its arguments
 * into one number or a Num error. The classes expose entry points such as Evaluate, WriteValue,
 * ComputeInto and WriteFromArray. These check the argument count, read arguments from the
 * arguments field or from builder.Operands() at an index, and pass them to a Compute method. The
 * Compute methods here return 0.0 if builder already holds an error, check serial dates under the
 * workbook's 1904 setting and the numeric ranges, and set ValueError.Num on any violation.
 * Otherwise they return a closed-form value through builder.CheckResult, after first filling a
 * CouponSchedule through BuildCouponSchedule in the two schedule-based classes.
 */
using SpreadsheetGear;

internal partial class BondFunctions
{
	internal partial class OddLastBondPrice : BondFunctions.BondCalculator
	{
		/// <summary>
		/// Accepts 7 or 8 arguments: settlement, maturity and last-interest dates as integers, then
		/// rate, price and redemption as numbers, frequency as an integer and an optional basis. On
		/// a count failure it returns 0.0 without computing anything.
		/// </summary>
		internal override double Evaluate(ref FormulaDecoder.ReferenceBuilder builder)
		{
			double result;
			if (base.HasArgumentCount(ref builder, 7, 8))
			{
				// C# evaluates these reads left to right before ComputeSettlementPrice runs, so
				// any error a read records on builder is caught by that method's opening HasError
				// check. A missing eighth argument makes basis 0.
				result = this.ComputeSettlementPrice(ref builder, this.ReadInteger(ref builder, this.arguments[0]), this.ReadInteger(ref builder, this.arguments[1]), this.ReadInteger(ref builder, this.arguments[2]), this.ReadNumber(ref builder, this.arguments[3]), this.ReadNumber(ref builder, this.arguments[4]), this.ReadNumber(ref builder, this.arguments[5]), this.ReadInteger(ref builder, this.arguments[6]), (this.ArgumentCount() != 8) ? 0 : this.ReadInteger(ref builder, this.arguments[7]));
			}
			else
			{
				result = 0.0;
			}
			return result;
		}

		/// <summary>
		/// Validates the inputs, builds a coupon schedule and hands it to PriceFromYield, which in
		/// this class is ComputeRatePrice. It returns 0.0 whenever builder holds an error, whether
		/// that error was set before the call or inside it.
		/// </summary>
		internal double ComputeSettlementPrice(ref FormulaDecoder.ReferenceBuilder builder, int settlement, int maturity, int lastInterest, double rate, double price, double redemption, int frequency, int basis)
		{
			if (!builder.HasError())
			{
				bool use1904 = this.Use1904();
				// Requires three valid serial dates ordered lastInterest < settlement < maturity,
				// rate ≥ 0, price and redemption > 0, frequency 1, 2 or 4 (3 is excluded by name)
				// and basis 0 to 4. For example, frequency 3 or settlement equal to maturity both
				// yield Num.
				if (!DateConverter.IsValidSerial((double)settlement, use1904) || !DateConverter.IsValidSerial((double)maturity, use1904) || !DateConverter.IsValidSerial((double)lastInterest, use1904) || lastInterest >= settlement || settlement >= maturity || rate < 0.0 || price <= 0.0 || redemption <= 0.0 || frequency < 1 || frequency > 4 || frequency == 3 || basis < 0 || basis > 4)
				{
					builder.SetError(ValueError.Num);
				}
				else
				{
					// The schedule starts as the default struct and is filled by reference. If
					// BuildCouponSchedule returns false, the schedule is discarded and Num is set
					// below.
					BondFunctions.CouponSchedule schedule = default(BondFunctions.CouponSchedule);
					if (this.BuildCouponSchedule(ref builder, settlement, maturity, lastInterest, frequency, basis, ref schedule))
					{
						double value = this.PriceFromYield(ref builder, rate, price, redemption, ref schedule);
						// The computed value is not returned raw; it always passes through
						// builder.CheckResult first.
						return builder.CheckResult(value);
					}
					builder.SetError(ValueError.Num);
				}
			}
			// Reached after any error, whether it was already on builder or was set by the
			// validation or schedule branch above.
			return 0.0;
		}

		/// <summary>
		/// Static and shared with YieldFunction.PriceFromYield. It takes the coupon per period from
		/// rate, adds the accrued share of it to price to form a dirty price, and scales the return
		/// to redemption by Frequency/RemainingFraction. Example with Frequency 2, AccruedFraction
		/// 0.5, CouponFraction 1, RemainingFraction 0.5, rate 0.05, price 98 and redemption 100:
		/// coupon is 2.5, dirty price is 99.25, and (100 + 2.5 − 99.25)/99.25 × 4 ≈ 0.131.
		/// </summary>
		internal static double ComputeRatePrice(ref FormulaDecoder.ReferenceBuilder builder, double rate, double price, double redemption, ref BondFunctions.CouponSchedule schedule)
		{
			double adjustedRate = rate;
			// Only when rate and price are both exactly zero does rate become 1E-05. dirtyPrice
			// then equals AccruedFraction × coupon instead of 0, which keeps the division below
			// finite when AccruedFraction is nonzero. A zero rate with a nonzero price is kept as
			// it is.
			if (adjustedRate == 0.0 && price == 0.0)
			{
				adjustedRate = 1E-05;
			}
			double coupon = 100.0 * adjustedRate / schedule.Frequency();
			double dirtyPrice = price + schedule.AccruedFraction() * coupon;
			// Divides by dirtyPrice and by RemainingFraction, and the raw quotient is returned.
			// Any range check on it is left to the CheckResult call in the callers.
			return (redemption + schedule.CouponFraction() * coupon - dirtyPrice) / dirtyPrice * (schedule.Frequency() / schedule.RemainingFraction());
		}

		/// <summary>
		/// Override that forwards every argument to ComputeRatePrice, so this class and
		/// YieldFunction evaluate one shared formula.
		/// </summary>
		internal override double PriceFromYield(ref FormulaDecoder.ReferenceBuilder builder, double rate, double price, double redemption, ref BondFunctions.CouponSchedule schedule)
		{
			return BondFunctions.OddLastBondPrice.ComputeRatePrice(ref builder, rate, price, redemption, ref schedule);
		}
	}

	/// <summary>
	/// Yield counterpart of OddLastBondPrice. It takes the same eight arguments and builds the same
	/// schedule, but its number comes from YieldFromPrice rather than from PriceFromYield directly.
	/// </summary>
	internal class YieldFunction : BondFunctions.BondCalculator
	{
		/// <summary>
		/// Only forwards to the base constructor, fixing the flags to ReturnsNumber | Financial.
		/// Every constructor in this file does the same.
		/// </summary>
		internal YieldFunction(FormulaDecoder decoder, BondFunctions.ArgumentContext.FunctionDef function, BondFunctions.ArgumentDescriptor[] parameters, BondFunctions.ArgumentDescriptor returnDescriptor, bool isArray) : base(decoder, function, BondFunctions.FunctionFlags.ReturnsNumber | BondFunctions.FunctionFlags.Financial, parameters, returnDescriptor, isArray)
		{
		}

		/// <summary>
		/// Writes Evaluate's result into range viewed as a ResultSink. On a count failure it still
		/// writes the 0.0 that Evaluate returns.
		/// </summary>
		internal override void WriteValue(ref FormulaDecoder.ReferenceBuilder builder, BondFunctions.ArgumentRange range)
		{
			((BondFunctions.ResultSink)range).SetNumber(this.Evaluate(ref builder));
		}

		/// <summary>
		/// Array form: arguments are the operands at index through index+6, plus index+7 when eight
		/// arguments were given. Nothing is written to sink when the count check fails or builder
		/// already holds an error.
		/// </summary>
		internal override void WriteFromArray(ref FormulaDecoder.ReferenceBuilder builder, int index, BondFunctions.ResultSink sink)
		{
			if (base.HasArgumentCount(ref builder, 7, 8) && !builder.HasError())
			{
				sink.SetNumber(this.ComputeSettlementYield(ref builder, this.ReadIntegerAt(ref builder, builder.Operands()[index]), this.ReadIntegerAt(ref builder, builder.Operands()[index + 1]), this.ReadIntegerAt(ref builder, builder.Operands()[index + 2]), this.ReadNumberAt(ref builder, builder.Operands()[index + 3]), this.ReadNumberAt(ref builder, builder.Operands()[index + 4]), this.ReadNumberAt(ref builder, builder.Operands()[index + 5]), this.ReadIntegerAt(ref builder, builder.Operands()[index + 6]), (this.ArgumentCount() != 8) ? 0 : this.ReadIntegerAt(ref builder, builder.Operands()[index + 7])));
			}
		}

		internal override void ComputeInto(ref FormulaDecoder.ReferenceBuilder builder, ref BiffSheet.CellResult result)
		{
			// Unlike Evaluate, a count failure stores builder's error into result instead of a
			// number.
			if (!base.HasArgumentCount(ref builder, 7, 8))
			{
				builder.StoreError(ref result);
				return;
			}
			// This pre-check covers only errors present before the reads. Errors recorded while
			// reading the arguments are caught inside ComputeSettlementYield, which then returns
			// 0.0 to SetNumber.
			if (!builder.HasError())
			{
				result.SetNumber(ref builder, this.ComputeSettlementYield(ref builder, this.ReadInteger(ref builder, this.arguments[0]), this.ReadInteger(ref builder, this.arguments[1]), this.ReadInteger(ref builder, this.arguments[2]), this.ReadNumber(ref builder, this.arguments[3]), this.ReadNumber(ref builder, this.arguments[4]), this.ReadNumber(ref builder, this.arguments[5]), this.ReadInteger(ref builder, this.arguments[6]), (this.ArgumentCount() != 8) ? 0 : this.ReadInteger(ref builder, this.arguments[7])));
				return;
			}
			builder.StoreError(ref result);
		}

		/// <summary>
		/// Reads the arguments exactly as OddLastBondPrice.Evaluate does, but routes them to
		/// ComputeSettlementYield.
		/// </summary>
		internal override double Evaluate(ref FormulaDecoder.ReferenceBuilder builder)
		{
			double result;
			if (base.HasArgumentCount(ref builder, 7, 8))
			{
				result = this.ComputeSettlementYield(ref builder, this.ReadInteger(ref builder, this.arguments[0]), this.ReadInteger(ref builder, this.arguments[1]), this.ReadInteger(ref builder, this.arguments[2]), this.ReadNumber(ref builder, this.arguments[3]), this.ReadNumber(ref builder, this.arguments[4]), this.ReadNumber(ref builder, this.arguments[5]), this.ReadInteger(ref builder, this.arguments[6]), (this.ArgumentCount() != 8) ? 0 : this.ReadInteger(ref builder, this.arguments[7]));
			}
			else
			{
				result = 0.0;
			}
			return result;
		}

		/// <summary>
		/// Returns 0.0 with Num set when validation or BuildCouponSchedule fails, and 0.0 with no
		/// new error when builder already held one.
		/// </summary>
		internal double ComputeSettlementYield(ref FormulaDecoder.ReferenceBuilder builder, int settlement, int maturity, int lastInterest, double rate, double price, double redemption, int frequency, int basis)
		{
			if (!builder.HasError())
			{
				bool use1904 = this.Use1904();
				// This check mirrors ComputeSettlementPrice, except the fifth value (price) has no
				// sign check; only the rate, redemption, frequency and basis are range-checked.
				if (!DateConverter.IsValidSerial((double)settlement, use1904) || !DateConverter.IsValidSerial((double)maturity, use1904) || !DateConverter.IsValidSerial((double)lastInterest, use1904) || lastInterest >= settlement || settlement >= maturity || rate < 0.0 || redemption <= 0.0 || frequency < 1 || frequency > 4 || frequency == 3 || basis < 0 || basis > 4)
				{
					builder.SetError(ValueError.Num);
				}
				else
				{
					BondFunctions.CouponSchedule schedule = default(BondFunctions.CouponSchedule);
					// A false return from BuildCouponSchedule skips the yield search entirely and
					// falls through to Num.
					if (this.BuildCouponSchedule(ref builder, settlement, maturity, lastInterest, frequency, basis, ref schedule))
					{
						double value = 0.0;
						// The inverse direction goes through the PriceFromYield override below.
						value = this.YieldFromPrice(ref builder, rate, price, redemption, ref schedule);
						return builder.CheckResult(value);
					}
					builder.SetError(ValueError.Num);
				}
			}
			return 0.0;
		}

		/// <summary>
		/// Because this reuses OddLastBondPrice.ComputeRatePrice, any change to that static method
		/// alters this function's results too.
		/// </summary>
		internal override double PriceFromYield(ref FormulaDecoder.ReferenceBuilder builder, double rate, double price, double redemption, ref BondFunctions.CouponSchedule schedule)
		{
			return BondFunctions.OddLastBondPrice.ComputeRatePrice(ref builder, rate, price, redemption, ref schedule);
		}
	}

	/// <summary>
	/// Computes a price scaled to 100 from settlement, maturity and last-interest dates, a rate, a
	/// yield and an optional basis. It uses year fractions measured from lastInterest rather than a
	/// coupon schedule, and takes no frequency argument.
	/// </summary>
	internal class OddFirstPriceFunction : BondFunctions.CouponBase
	{
		internal OddFirstPriceFunction(FormulaDecoder decoder, BondFunctions.ArgumentContext.FunctionDef function, BondFunctions.ArgumentDescriptor[] parameters, BondFunctions.ArgumentDescriptor returnDescriptor, bool isArray) : base(decoder, function, BondFunctions.FunctionFlags.ReturnsNumber | BondFunctions.FunctionFlags.Financial, parameters, returnDescriptor, isArray)
		{
		}

		/// <summary>
		/// Same pattern as the other WriteValue overrides: the result of Evaluate, including 0.0 on
		/// failure, is written as a number.
		/// </summary>
		internal override void WriteValue(ref FormulaDecoder.ReferenceBuilder builder, BondFunctions.ArgumentRange range)
		{
			((BondFunctions.ResultSink)range).SetNumber(this.Evaluate(ref builder));
		}

		/// <summary>
		/// Operand layout is three integer dates at index to index+2, rate and yield at index+3 and
		/// index+4, and basis at index+5 only when six arguments were passed.
		/// </summary>
		internal override void WriteFromArray(ref FormulaDecoder.ReferenceBuilder builder, int index, BondFunctions.ResultSink sink)
		{
			if (base.HasArgumentCount(ref builder, 5, 6) && !builder.HasError())
			{
				sink.SetNumber(this.ComputeOddFirstPrice(ref builder, this.ReadIntegerAt(ref builder, builder.Operands()[index]), this.ReadIntegerAt(ref builder, builder.Operands()[index + 1]), this.ReadIntegerAt(ref builder, builder.Operands()[index + 2]), this.ReadNumberAt(ref builder, builder.Operands()[index + 3]), this.ReadNumberAt(ref builder, builder.Operands()[index + 4]), (this.ArgumentCount() != 6) ? 0 : this.ReadIntegerAt(ref builder, builder.Operands()[index + 5])));
			}
		}

		/// <summary>
		/// A count mismatch stores builder's error into result. Otherwise the arguments are read
		/// and computed only if builder is still error-free.
		/// </summary>
		internal override void ComputeInto(ref FormulaDecoder.ReferenceBuilder builder, ref BiffSheet.CellResult result)
		{
			if (!base.HasArgumentCount(ref builder, 5, 6))
			{
				builder.StoreError(ref result);
				return;
			}
			if (!builder.HasError())
			{
				result.SetNumber(ref builder, this.ComputeOddFirstPrice(ref builder, this.ReadInteger(ref builder, this.arguments[0]), this.ReadInteger(ref builder, this.arguments[1]), this.ReadInteger(ref builder, this.arguments[2]), this.ReadNumber(ref builder, this.arguments[3]), this.ReadNumber(ref builder, this.arguments[4]), (this.ArgumentCount() != 6) ? 0 : this.ReadInteger(ref builder, this.arguments[5])));
				return;
			}
			builder.StoreError(ref result);
		}

		/// <summary>
		/// With five arguments basis is 0; with six it is read from the last argument.
		/// </summary>
		internal override double Evaluate(ref FormulaDecoder.ReferenceBuilder builder)
		{
			double result;
			if (base.HasArgumentCount(ref builder, 5, 6))
			{
				result = this.ComputeOddFirstPrice(ref builder, this.ReadInteger(ref builder, this.arguments[0]), this.ReadInteger(ref builder, this.arguments[1]), this.ReadInteger(ref builder, this.arguments[2]), this.ReadNumber(ref builder, this.arguments[3]), this.ReadNumber(ref builder, this.arguments[4]), (this.ArgumentCount() != 6) ? 0 : this.ReadInteger(ref builder, this.arguments[5]));
			}
			else
			{
				result = 0.0;
			}
			return result;
		}

		/// <summary>
		/// Returns 0.0 both when builder already holds an error and when validation sets Num.
		/// </summary>
		private double ComputeOddFirstPrice(ref FormulaDecoder.ReferenceBuilder builder, int settlement, int maturity, int lastInterest, double rate, double yield, int basis)
		{
			if (!builder.HasError())
			{
				bool use1904 = this.Use1904();
				// Needs valid dates ordered lastInterest < settlement < maturity, rate ≥ 0, yield
				// ≥ 0 (zero is allowed here) and basis 0 to 4.
				if (!DateConverter.IsValidSerial((double)settlement, use1904) || !DateConverter.IsValidSerial((double)maturity, use1904) || !DateConverter.IsValidSerial((double)lastInterest, use1904) || settlement >= maturity || lastInterest >= settlement || rate < 0.0 || yield < 0.0 || basis < 0 || basis > 4)
				{
					builder.SetError(ValueError.Num);
				}
				else
				{
					// Both fractions start at lastInterest, so the settlement-to-maturity span is
					// obtained by subtracting them rather than by a direct
					// ComputeYearFraction(settlement, maturity) call.
					double totalFraction = BondFunctions.DateMath.ComputeYearFraction(ref builder, lastInterest, maturity, basis, use1904);
					double accruedFraction = BondFunctions.DateMath.ComputeYearFraction(ref builder, lastInterest, settlement, basis, use1904);
					double remainingFraction = totalFraction - accruedFraction;
					// Example with totalFraction 0.5, accruedFraction 0.25, rate 0.06 and yield
					// 0.08: (100 + 3)/(1 + 0.25 × 0.08) = 103/1.02 ≈ 100.980. Subtracting 0.25 × 6
					// = 1.5 gives ≈ 99.480.
					double value = (100.0 + totalFraction * rate * 100.0) / (1.0 + remainingFraction * yield) - accruedFraction * rate * 100.0;
					return builder.CheckResult(value);
				}
			}
			return 0.0;
		}
	}

	/// <summary>
	/// Computes a yield from the same date and rate inputs as OddFirstPriceFunction, taking a price
	/// instead of a yield. Its formula is the algebraic inverse of that class's formula for equal
	/// fractions.
	/// </summary>
	internal class YieldToMaturityFunction : BondFunctions.CouponBase
	{
		internal YieldToMaturityFunction(FormulaDecoder decoder, BondFunctions.ArgumentContext.FunctionDef function, BondFunctions.ArgumentDescriptor[] parameters, BondFunctions.ArgumentDescriptor returnDescriptor, bool isArray) : base(decoder, function, BondFunctions.FunctionFlags.ReturnsNumber | BondFunctions.FunctionFlags.Financial, parameters, returnDescriptor, isArray)
		{
		}

		/// <summary>
		/// The value from Evaluate, which is 0.0 on any failure, is written as a number into the
		/// sink.
		/// </summary>
		internal override void WriteValue(ref FormulaDecoder.ReferenceBuilder builder, BondFunctions.ArgumentRange range)
		{
			((BondFunctions.ResultSink)range).SetNumber(this.Evaluate(ref builder));
		}

		/// <summary>
		/// Reads five or six operands from index onward, with the sixth one (basis) read only when
		/// ArgumentCount() is 6.
		/// </summary>
		internal override void WriteFromArray(ref FormulaDecoder.ReferenceBuilder builder, int index, BondFunctions.ResultSink sink)
		{
			if (base.HasArgumentCount(ref builder, 5, 6) && !builder.HasError())
			{
				sink.SetNumber(this.ComputeYieldToMaturity(ref builder, this.ReadIntegerAt(ref builder, builder.Operands()[index]), this.ReadIntegerAt(ref builder, builder.Operands()[index + 1]), this.ReadIntegerAt(ref builder, builder.Operands()[index + 2]), this.ReadNumberAt(ref builder, builder.Operands()[index + 3]), this.ReadNumberAt(ref builder, builder.Operands()[index + 4]), (this.ArgumentCount() != 6) ? 0 : this.ReadIntegerAt(ref builder, builder.Operands()[index + 5])));
			}
		}

		/// <summary>
		/// On an argument-count mismatch, builder's error is stored into result and nothing else is
		/// done.
		/// </summary>
		internal override void ComputeInto(ref FormulaDecoder.ReferenceBuilder builder, ref BiffSheet.CellResult result)
		{
			if (!base.HasArgumentCount(ref builder, 5, 6))
			{
				builder.StoreError(ref result);
				return;
			}
			if (!builder.HasError())
			{
				result.SetNumber(ref builder, this.ComputeYieldToMaturity(ref builder, this.ReadInteger(ref builder, this.arguments[0]), this.ReadInteger(ref builder, this.arguments[1]), this.ReadInteger(ref builder, this.arguments[2]), this.ReadNumber(ref builder, this.arguments[3]), this.ReadNumber(ref builder, this.arguments[4]), (this.ArgumentCount() != 6) ? 0 : this.ReadInteger(ref builder, this.arguments[5])));
				return;
			}
			builder.StoreError(ref result);
		}

		/// <summary>
		/// With five arguments, basis defaults to 0.
		/// </summary>
		internal override double Evaluate(ref FormulaDecoder.ReferenceBuilder builder)
		{
			double result;
			if (base.HasArgumentCount(ref builder, 5, 6))
			{
				result = this.ComputeYieldToMaturity(ref builder, this.ReadInteger(ref builder, this.arguments[0]), this.ReadInteger(ref builder, this.arguments[1]), this.ReadInteger(ref builder, this.arguments[2]), this.ReadNumber(ref builder, this.arguments[3]), this.ReadNumber(ref builder, this.arguments[4]), (this.ArgumentCount() != 6) ? 0 : this.ReadInteger(ref builder, this.arguments[5]));
			}
			else
			{
				result = 0.0;
			}
			return result;
		}

		/// <summary>
		/// Returns 0.0 when builder already has an error or when the checks below set Num.
		/// </summary>
		private double ComputeYieldToMaturity(ref FormulaDecoder.ReferenceBuilder builder, int settlement, int maturity, int lastInterest, double rate, double price, int basis)
		{
			if (!builder.HasError())
			{
				bool use1904 = this.Use1904();
				// Unlike OddFirstPriceFunction, the fifth value must be strictly positive, so a
				// price of 0 gives Num.
				if (!DateConverter.IsValidSerial((double)settlement, use1904) || !DateConverter.IsValidSerial((double)maturity, use1904) || !DateConverter.IsValidSerial((double)lastInterest, use1904) || settlement >= maturity || lastInterest >= settlement || rate < 0.0 || price <= 0.0 || basis < 0 || basis > 4)
				{
					builder.SetError(ValueError.Num);
				}
				else
				{
					double totalFraction = BondFunctions.DateMath.ComputeYearFraction(ref builder, lastInterest, maturity, basis, use1904);
					double accruedFraction = BondFunctions.DateMath.ComputeYearFraction(ref builder, lastInterest, settlement, basis, use1904);
					double remainingFraction = totalFraction - accruedFraction;
					// Solving price = N/(1 + R·y) − A·c for y, with N = 100 + totalFraction × rate
					// × 100 and c = rate × 100, gives this line. With the previous example's
					// fractions, rate 0.06 and price 99.480: 103/(99.480 + 1.5) − 1 ≈ 0.0200, and
					// dividing by 0.25 gives 0.080.
					double value = 1.0 / remainingFraction * ((100.0 + totalFraction * rate * 100.0) / (price + accruedFraction * rate * 100.0) - 1.0);
					return builder.CheckResult(value);
				}
			}
			return 0.0;
		}
	}

	/// <summary>
	/// Despite its name, it returns redemption reduced by a simple discount over the
	/// settlement-to-maturity year fraction, which is an amount rather than a rate.
	/// </summary>
	internal class DiscountRateFunction : BondFunctions.CouponBase
	{
		internal DiscountRateFunction(FormulaDecoder decoder, BondFunctions.ArgumentContext.FunctionDef function, BondFunctions.ArgumentDescriptor[] parameters, BondFunctions.ArgumentDescriptor returnDescriptor, bool isArray) : base(decoder, function, BondFunctions.FunctionFlags.ReturnsNumber | BondFunctions.FunctionFlags.Financial, parameters, returnDescriptor, isArray)
		{
		}

		/// <summary>
		/// Writes the Evaluate result, which is 0.0 on a count failure, into the sink.
		/// </summary>
		internal override void WriteValue(ref FormulaDecoder.ReferenceBuilder builder, BondFunctions.ArgumentRange range)
		{
			((BondFunctions.ResultSink)range).SetNumber(this.Evaluate(ref builder));
		}

		/// <summary>
		/// Takes four or five operands: settlement and maturity as integers at index and index+1,
		/// discount and redemption as numbers at index+2 and index+3, and an optional basis at
		/// index+4.
		/// </summary>
		internal override void WriteFromArray(ref FormulaDecoder.ReferenceBuilder builder, int index, BondFunctions.ResultSink sink)
		{
			if (base.HasArgumentCount(ref builder, 4, 5) && !builder.HasError())
			{
				sink.SetNumber(this.ComputeDiscountRate(ref builder, this.ReadIntegerAt(ref builder, builder.Operands()[index]), this.ReadIntegerAt(ref builder, builder.Operands()[index + 1]), this.ReadNumberAt(ref builder, builder.Operands()[index + 2]), this.ReadNumberAt(ref builder, builder.Operands()[index + 3]), (this.ArgumentCount() != 5) ? 0 : this.ReadIntegerAt(ref builder, builder.Operands()[index + 4])));
			}
		}

		/// <summary>
		/// A count failure or an existing error stores builder's error into result rather than a
		/// number.
		/// </summary>
		internal override void ComputeInto(ref FormulaDecoder.ReferenceBuilder builder, ref BiffSheet.CellResult result)
		{
			if (!base.HasArgumentCount(ref builder, 4, 5))
			{
				builder.StoreError(ref result);
				return;
			}
			if (!builder.HasError())
			{
				result.SetNumber(ref builder, this.ComputeDiscountRate(ref builder, this.ReadInteger(ref builder, this.arguments[0]), this.ReadInteger(ref builder, this.arguments[1]), this.ReadNumber(ref builder, this.arguments[2]), this.ReadNumber(ref builder, this.arguments[3]), (this.ArgumentCount() != 5) ? 0 : this.ReadInteger(ref builder, this.arguments[4])));
				return;
			}
			builder.StoreError(ref result);
		}

		/// <summary>
		/// Four arguments leave basis at 0; a fifth supplies it.
		/// </summary>
		internal override double Evaluate(ref FormulaDecoder.ReferenceBuilder builder)
		{
			double result;
			if (base.HasArgumentCount(ref builder, 4, 5))
			{
				result = this.ComputeDiscountRate(ref builder, this.ReadInteger(ref builder, this.arguments[0]), this.ReadInteger(ref builder, this.arguments[1]), this.ReadNumber(ref builder, this.arguments[2]), this.ReadNumber(ref builder, this.arguments[3]), (this.ArgumentCount() != 5) ? 0 : this.ReadInteger(ref builder, this.arguments[4]));
			}
			else
			{
				result = 0.0;
			}
			return result;
		}

		private double ComputeDiscountRate(ref FormulaDecoder.ReferenceBuilder builder, int settlement, int maturity, double discount, double redemption, int basis)
		{
			if (!builder.HasError())
			{
				bool use1904 = this.Use1904();
				// Requires valid dates with settlement < maturity, discount and redemption > 0,
				// and basis 0 to 4; there is no last-interest date here.
				if (!DateConverter.IsValidSerial((double)settlement, use1904) || !DateConverter.IsValidSerial((double)maturity, use1904) || settlement >= maturity || discount <= 0.0 || redemption <= 0.0 || basis < 0 || basis > 4)
				{
					builder.SetError(ValueError.Num);
				}
				else
				{
					double yearFraction = BondFunctions.DateMath.ComputeYearFraction(ref builder, settlement, maturity, basis, use1904);
					// Example with redemption 100, discount 0.04 and yearFraction 0.5: 100 − 0.04
					// × 100 × 0.5 = 98. A large enough discount makes the value zero or negative,
					// and it is still passed to CheckResult.
					double value = redemption - discount * redemption * yearFraction;
					return builder.CheckResult(value);
				}
			}
			return 0.0;
		}
	}

	/// <summary>
	/// Annualized simple return from investment to redemption over the settlement-to-maturity year
	/// fraction.
	/// </summary>
	internal class RateSpreadFunction : BondFunctions.CouponBase
	{
		internal RateSpreadFunction(FormulaDecoder decoder, BondFunctions.ArgumentContext.FunctionDef function, BondFunctions.ArgumentDescriptor[] parameters, BondFunctions.ArgumentDescriptor returnDescriptor, bool isArray) : base(decoder, function, BondFunctions.FunctionFlags.ReturnsNumber | BondFunctions.FunctionFlags.Financial, parameters, returnDescriptor, isArray)
		{
		}

		/// <summary>
		/// Writes the number that Evaluate returns, 0.0 included, into the sink.
		/// </summary>
		internal override void WriteValue(ref FormulaDecoder.ReferenceBuilder builder, BondFunctions.ArgumentRange range)
		{
			((BondFunctions.ResultSink)range).SetNumber(this.Evaluate(ref builder));
		}

		/// <summary>
		/// Operands at index and index+1 are dates, index+2 and index+3 are investment and
		/// redemption, and index+4 is the optional basis.
		/// </summary>
		internal override void WriteFromArray(ref FormulaDecoder.ReferenceBuilder builder, int index, BondFunctions.ResultSink sink)
		{
			if (base.HasArgumentCount(ref builder, 4, 5) && !builder.HasError())
			{
				sink.SetNumber(this.ComputeRateSpread(ref builder, this.ReadIntegerAt(ref builder, builder.Operands()[index]), this.ReadIntegerAt(ref builder, builder.Operands()[index + 1]), this.ReadNumberAt(ref builder, builder.Operands()[index + 2]), this.ReadNumberAt(ref builder, builder.Operands()[index + 3]), (this.ArgumentCount() != 5) ? 0 : this.ReadIntegerAt(ref builder, builder.Operands()[index + 4])));
			}
		}

		/// <summary>
		/// The count check comes first, so an invalid count never reads any argument.
		/// </summary>
		internal override void ComputeInto(ref FormulaDecoder.ReferenceBuilder builder, ref BiffSheet.CellResult result)
		{
			if (!base.HasArgumentCount(ref builder, 4, 5))
			{
				builder.StoreError(ref result);
				return;
			}
			if (!builder.HasError())
			{
				result.SetNumber(ref builder, this.ComputeRateSpread(ref builder, this.ReadInteger(ref builder, this.arguments[0]), this.ReadInteger(ref builder, this.arguments[1]), this.ReadNumber(ref builder, this.arguments[2]), this.ReadNumber(ref builder, this.arguments[3]), (this.ArgumentCount() != 5) ? 0 : this.ReadInteger(ref builder, this.arguments[4])));
				return;
			}
			builder.StoreError(ref result);
		}

		/// <summary>
		/// A missing fifth argument makes basis 0.
		/// </summary>
		internal override double Evaluate(ref FormulaDecoder.ReferenceBuilder builder)
		{
			double result;
			if (base.HasArgumentCount(ref builder, 4, 5))
			{
				result = this.ComputeRateSpread(ref builder, this.ReadInteger(ref builder, this.arguments[0]), this.ReadInteger(ref builder, this.arguments[1]), this.ReadNumber(ref builder, this.arguments[2]), this.ReadNumber(ref builder, this.arguments[3]), (this.ArgumentCount() != 5) ? 0 : this.ReadInteger(ref builder, this.arguments[4]));
			}
			else
			{
				result = 0.0;
			}
			return result;
		}

		private double ComputeRateSpread(ref FormulaDecoder.ReferenceBuilder builder, int settlement, int maturity, double investment, double redemption, int basis)
		{
			if (!builder.HasError())
			{
				bool use1904 = this.Use1904();
				// Both amounts must be strictly positive, so investment is never zero in the
				// division below.
				if (!DateConverter.IsValidSerial((double)settlement, use1904) || !DateConverter.IsValidSerial((double)maturity, use1904) || settlement >= maturity || investment <= 0.0 || redemption <= 0.0 || basis < 0 || basis > 4)
				{
					builder.SetError(ValueError.Num);
				}
				else
				{
					double yearFraction = BondFunctions.DateMath.ComputeYearFraction(ref builder, settlement, maturity, basis, use1904);
					// Example with investment 98, redemption 100 and yearFraction 0.5: (100 −
					// 98)/98/0.5 ≈ 0.0408. A redemption below investment gives a negative value.
					double value = (redemption - investment) / investment / yearFraction;
					return builder.CheckResult(value);
				}
			}
			return 0.0;
		}
	}

	/// <summary>
	/// Uses the same validation and the same arithmetic as RateSpreadFunction, so the two give
	/// equal results for equal arguments.
	/// </summary>
	internal class RateRatioFunction : BondFunctions.CouponBase
	{
		internal RateRatioFunction(FormulaDecoder decoder, BondFunctions.ArgumentContext.FunctionDef function, BondFunctions.ArgumentDescriptor[] parameters, BondFunctions.ArgumentDescriptor returnDescriptor, bool isArray) : base(decoder, function, BondFunctions.FunctionFlags.ReturnsNumber | BondFunctions.FunctionFlags.Financial, parameters, returnDescriptor, isArray)
		{
		}

		/// <summary>
		/// Writes the Evaluate result into the sink as a number.
		/// </summary>
		internal override void WriteValue(ref FormulaDecoder.ReferenceBuilder builder, BondFunctions.ArgumentRange range)
		{
			((BondFunctions.ResultSink)range).SetNumber(this.Evaluate(ref builder));
		}

		/// <summary>
		/// Reads the operands in the same order as RateSpreadFunction.WriteFromArray: two dates,
		/// two amounts and an optional basis.
		/// </summary>
		internal override void WriteFromArray(ref FormulaDecoder.ReferenceBuilder builder, int index, BondFunctions.ResultSink sink)
		{
			if (base.HasArgumentCount(ref builder, 4, 5) && !builder.HasError())
			{
				sink.SetNumber(this.ComputeRateRatio(ref builder, this.ReadIntegerAt(ref builder, builder.Operands()[index]), this.ReadIntegerAt(ref builder, builder.Operands()[index + 1]), this.ReadNumberAt(ref builder, builder.Operands()[index + 2]), this.ReadNumberAt(ref builder, builder.Operands()[index + 3]), (this.ArgumentCount() != 5) ? 0 : this.ReadIntegerAt(ref builder, builder.Operands()[index + 4])));
			}
		}

		/// <summary>
		/// Stores builder's error into result when the count is wrong or an error is already
		/// present.
		/// </summary>
		internal override void ComputeInto(ref FormulaDecoder.ReferenceBuilder builder, ref BiffSheet.CellResult result)
		{
			if (!base.HasArgumentCount(ref builder, 4, 5))
			{
				builder.StoreError(ref result);
				return;
			}
			if (!builder.HasError())
			{
				result.SetNumber(ref builder, this.ComputeRateRatio(ref builder, this.ReadInteger(ref builder, this.arguments[0]), this.ReadInteger(ref builder, this.arguments[1]), this.ReadNumber(ref builder, this.arguments[2]), this.ReadNumber(ref builder, this.arguments[3]), (this.ArgumentCount() != 5) ? 0 : this.ReadInteger(ref builder, this.arguments[4])));
				return;
			}
			builder.StoreError(ref result);
		}

		/// <summary>
		/// Basis is 0 unless a fifth argument is given.
		/// </summary>
		internal override double Evaluate(ref FormulaDecoder.ReferenceBuilder builder)
		{
			double result;
			if (base.HasArgumentCount(ref builder, 4, 5))
			{
				result = this.ComputeRateRatio(ref builder, this.ReadInteger(ref builder, this.arguments[0]), this.ReadInteger(ref builder, this.arguments[1]), this.ReadNumber(ref builder, this.arguments[2]), this.ReadNumber(ref builder, this.arguments[3]), (this.ArgumentCount() != 5) ? 0 : this.ReadInteger(ref builder, this.arguments[4]));
			}
			else
			{
				result = 0.0;
			}
			return result;
		}

		private double ComputeRateRatio(ref FormulaDecoder.ReferenceBuilder builder, int settlement, int maturity, double investment, double redemption, int basis)
		{
			if (!builder.HasError())
			{
				bool use1904 = this.Use1904();
				// Valid dates with settlement < maturity, positive investment and redemption, and
				// basis 0 to 4 are required.
				if (!DateConverter.IsValidSerial((double)settlement, use1904) || !DateConverter.IsValidSerial((double)maturity, use1904) || settlement >= maturity || investment <= 0.0 || redemption <= 0.0 || basis < 0 || basis > 4)
				{
					builder.SetError(ValueError.Num);
				}
				else
				{
					double yearFraction = BondFunctions.DateMath.ComputeYearFraction(ref builder, settlement, maturity, basis, use1904);
					// Example with investment 95, redemption 100 and yearFraction 0.25: 5/95/0.25
					// ≈ 0.2105.
					double value = (redemption - investment) / investment / yearFraction;
					return builder.CheckResult(value);
				}
			}
			return 0.0;
		}
	}

	/// <summary>
	/// Discount rate measured against redemption rather than against price, annualized by the
	/// settlement-to-maturity year fraction.
	/// </summary>
	internal class RateOverPriceFunction : BondFunctions.CouponBase
	{
		internal RateOverPriceFunction(FormulaDecoder decoder, BondFunctions.ArgumentContext.FunctionDef function, BondFunctions.ArgumentDescriptor[] parameters, BondFunctions.ArgumentDescriptor returnDescriptor, bool isArray) : base(decoder, function, BondFunctions.FunctionFlags.ReturnsNumber | BondFunctions.FunctionFlags.Financial, parameters, returnDescriptor, isArray)
		{
		}

		/// <summary>
		/// Writes the Evaluate result, 0.0 on any failure, into the sink.
		/// </summary>
		internal override void WriteValue(ref FormulaDecoder.ReferenceBuilder builder, BondFunctions.ArgumentRange range)
		{
			((BondFunctions.ResultSink)range).SetNumber(this.Evaluate(ref builder));
		}

		/// <summary>
		/// Dates are at index and index+1, price and redemption at index+2 and index+3, and the
		/// optional basis at index+4.
		/// </summary>
		internal override void WriteFromArray(ref FormulaDecoder.ReferenceBuilder builder, int index, BondFunctions.ResultSink sink)
		{
			if (base.HasArgumentCount(ref builder, 4, 5) && !builder.HasError())
			{
				sink.SetNumber(this.ComputeRateOverPrice(ref builder, this.ReadIntegerAt(ref builder, builder.Operands()[index]), this.ReadIntegerAt(ref builder, builder.Operands()[index + 1]), this.ReadNumberAt(ref builder, builder.Operands()[index + 2]), this.ReadNumberAt(ref builder, builder.Operands()[index + 3]), (this.ArgumentCount() != 5) ? 0 : this.ReadIntegerAt(ref builder, builder.Operands()[index + 4])));
			}
		}

		/// <summary>
		/// Returns early with builder's error stored into result when the count check fails.
		/// </summary>
		internal override void ComputeInto(ref FormulaDecoder.ReferenceBuilder builder, ref BiffSheet.CellResult result)
		{
			if (!base.HasArgumentCount(ref builder, 4, 5))
			{
				builder.StoreError(ref result);
				return;
			}
			if (!builder.HasError())
			{
				result.SetNumber(ref builder, this.ComputeRateOverPrice(ref builder, this.ReadInteger(ref builder, this.arguments[0]), this.ReadInteger(ref builder, this.arguments[1]), this.ReadNumber(ref builder, this.arguments[2]), this.ReadNumber(ref builder, this.arguments[3]), (this.ArgumentCount() != 5) ? 0 : this.ReadInteger(ref builder, this.arguments[4])));
				return;
			}
			builder.StoreError(ref result);
		}

		/// <summary>
		/// With four arguments, basis stays 0.
		/// </summary>
		internal override double Evaluate(ref FormulaDecoder.ReferenceBuilder builder)
		{
			double result;
			if (base.HasArgumentCount(ref builder, 4, 5))
			{
				result = this.ComputeRateOverPrice(ref builder, this.ReadInteger(ref builder, this.arguments[0]), this.ReadInteger(ref builder, this.arguments[1]), this.ReadNumber(ref builder, this.arguments[2]), this.ReadNumber(ref builder, this.arguments[3]), (this.ArgumentCount() != 5) ? 0 : this.ReadInteger(ref builder, this.arguments[4]));
			}
			else
			{
				result = 0.0;
			}
			return result;
		}

		private double ComputeRateOverPrice(ref FormulaDecoder.ReferenceBuilder builder, int settlement, int maturity, double price, double redemption, int basis)
		{
			if (!builder.HasError())
			{
				bool use1904 = this.Use1904();
				// Price and redemption must both be strictly positive; redemption > 0 also keeps
				// the division below from being by zero.
				if (!DateConverter.IsValidSerial((double)settlement, use1904) || !DateConverter.IsValidSerial((double)maturity, use1904) || settlement >= maturity || price <= 0.0 || redemption <= 0.0 || basis < 0 || basis > 4)
				{
					builder.SetError(ValueError.Num);
				}
				else
				{
					double yearFraction = BondFunctions.DateMath.ComputeYearFraction(ref builder, settlement, maturity, basis, use1904);
					// Example with price 98, redemption 100 and yearFraction 0.5: (100 −
					// 98)/100/0.5 = 0.04. Compare RateSpreadFunction, which divides by the lower
					// amount and gives ≈ 0.0408.
					double value = (redemption - price) / redemption / yearFraction;
					return builder.CheckResult(value);
				}
			}
			return 0.0;
		}
	}

	/// <summary>
	/// Grows investment to a redemption amount by dividing out a simple discount over the
	/// settlement-to-maturity year fraction.
	/// </summary>
	internal class PriceFromDiscountFunction : BondFunctions.CouponBase
	{
		internal PriceFromDiscountFunction(FormulaDecoder decoder, BondFunctions.ArgumentContext.FunctionDef function, BondFunctions.ArgumentDescriptor[] parameters, BondFunctions.ArgumentDescriptor returnDescriptor, bool isArray) : base(decoder, function, BondFunctions.FunctionFlags.ReturnsNumber | BondFunctions.FunctionFlags.Financial, parameters, returnDescriptor, isArray)
		{
		}

		/// <summary>
		/// Writes the Evaluate result into the sink as a number.
		/// </summary>
		internal override void WriteValue(ref FormulaDecoder.ReferenceBuilder builder, BondFunctions.ArgumentRange range)
		{
			((BondFunctions.ResultSink)range).SetNumber(this.Evaluate(ref builder));
		}

		/// <summary>
		/// Dates are at index and index+1, investment and discount at index+2 and index+3, and the
		/// optional basis at index+4.
		/// </summary>
		internal override void WriteFromArray(ref FormulaDecoder.ReferenceBuilder builder, int index, BondFunctions.ResultSink sink)
		{
			if (base.HasArgumentCount(ref builder, 4, 5) && !builder.HasError())
			{
				sink.SetNumber(this.ComputePriceFromDiscount(ref builder, this.ReadIntegerAt(ref builder, builder.Operands()[index]), this.ReadIntegerAt(ref builder, builder.Operands()[index + 1]), this.ReadNumberAt(ref builder, builder.Operands()[index + 2]), this.ReadNumberAt(ref builder, builder.Operands()[index + 3]), (this.ArgumentCount() != 5) ? 0 : this.ReadIntegerAt(ref builder, builder.Operands()[index + 4])));
			}
		}

		/// <summary>
		/// A count failure or a pre-existing error on builder stores that error into result.
		/// </summary>
		internal override void ComputeInto(ref FormulaDecoder.ReferenceBuilder builder, ref BiffSheet.CellResult result)
		{
			if (!base.HasArgumentCount(ref builder, 4, 5))
			{
				builder.StoreError(ref result);
				return;
			}
			if (!builder.HasError())
			{
				result.SetNumber(ref builder, this.ComputePriceFromDiscount(ref builder, this.ReadInteger(ref builder, this.arguments[0]), this.ReadInteger(ref builder, this.arguments[1]), this.ReadNumber(ref builder, this.arguments[2]), this.ReadNumber(ref builder, this.arguments[3]), (this.ArgumentCount() != 5) ? 0 : this.ReadInteger(ref builder, this.arguments[4])));
				return;
			}
			builder.StoreError(ref result);
		}

		/// <summary>
		/// Five arguments supply basis; four leave it at 0.
		/// </summary>
		internal override double Evaluate(ref FormulaDecoder.ReferenceBuilder builder)
		{
			double result;
			if (base.HasArgumentCount(ref builder, 4, 5))
			{
				result = this.ComputePriceFromDiscount(ref builder, this.ReadInteger(ref builder, this.arguments[0]), this.ReadInteger(ref builder, this.arguments[1]), this.ReadNumber(ref builder, this.arguments[2]), this.ReadNumber(ref builder, this.arguments[3]), (this.ArgumentCount() != 5) ? 0 : this.ReadInteger(ref builder, this.arguments[4]));
			}
			else
			{
				result = 0.0;
			}
			return result;
		}

		private double ComputePriceFromDiscount(ref FormulaDecoder.ReferenceBuilder builder, int settlement, int maturity, double investment, double discount, int basis)
		{
			if (!builder.HasError())
			{
				bool use1904 = this.Use1904();
				// Investment and discount must be strictly positive. No upper bound is placed on
				// discount.
				if (!DateConverter.IsValidSerial((double)settlement, use1904) || !DateConverter.IsValidSerial((double)maturity, use1904) || settlement >= maturity || investment <= 0.0 || discount <= 0.0 || basis < 0 || basis > 4)
				{
					builder.SetError(ValueError.Num);
				}
				else
				{
					double yearFraction = BondFunctions.DateMath.ComputeYearFraction(ref builder, settlement, maturity, basis, use1904);
					// Example with investment 98, discount 0.04 and yearFraction 0.5: 98/(1 −
					// 0.02) = 100. When discount × yearFraction reaches 1, the denominator becomes
					// zero or negative, and the resulting value goes to CheckResult as it is.
					double value = investment / (1.0 - discount * yearFraction);
					return builder.CheckResult(value);
				}
			}
			return 0.0;
		}
	}

	internal partial class OddLastWriterFunction : BondFunctions.CouponBase
	{
		internal OddLastWriterFunction(FormulaDecoder decoder, BondFunctions.ArgumentContext.FunctionDef function, BondFunctions.ArgumentDescriptor[] parameters, BondFunctions.ArgumentDescriptor returnDescriptor, bool isArray) : base(decoder, function, BondFunctions.FunctionFlags.ReturnsNumber | BondFunctions.FunctionFlags.Financial, parameters, returnDescriptor, isArray)
		{
		}

		/// <summary>
		/// Writes Evaluate's number into range viewed as a ResultSink.
		/// </summary>
		internal override void WriteValue(ref FormulaDecoder.ReferenceBuilder builder, BondFunctions.ArgumentRange range)
		{
			((BondFunctions.ResultSink)range).SetNumber(this.Evaluate(ref builder));
		}

		/// <summary>
		/// Operand layout: index and index+1 are read as integers, index+2 and index+3 as numbers,
		/// index+4 as an integer, and index+5 only with six arguments (otherwise 0). Nothing is
		/// written when the count check fails or builder already has an error.
		/// </summary>
		internal override void WriteFromArray(ref FormulaDecoder.ReferenceBuilder builder, int index, BondFunctions.ResultSink sink)
		{
			if (base.HasArgumentCount(ref builder, 5, 6) && !builder.HasError())
			{
				sink.SetNumber(this.ComputeOddLastValue(ref builder, this.ReadIntegerAt(ref builder, builder.Operands()[index]), this.ReadIntegerAt(ref builder, builder.Operands()[index + 1]), this.ReadNumberAt(ref builder, builder.Operands()[index + 2]), this.ReadNumberAt(ref builder, builder.Operands()[index + 3]), this.ReadIntegerAt(ref builder, builder.Operands()[index + 4]), (this.ArgumentCount() != 6) ? 0 : this.ReadIntegerAt(ref builder, builder.Operands()[index + 5])));
			}
		}
	}
}
