using System;
using SpreadsheetGear;

internal partial class BondFunctions
{
	/// <summary>
	/// A function of the coupon dates of a bond: settlement, maturity, frequency and an optional
	/// basis (COUPPCD, COUPNUM). Compute gives the value for the arguments read.
	/// </summary>
	internal abstract class CouponScheduleFunction : FunctionBase
	{
		protected CouponScheduleFunction(CalculationEngine engine, Criteria.CriteriaOperator functionId, Expression[] args, Expression returnType, bool flag)
			: base(engine, functionId, FunctionFlags.AnalysisToolPak | FunctionFlags.Financial, args, returnType, flag)
		{
		}

		protected abstract double Compute(ref CalculationEngine.EvalState state, int settlementSerial, int maturitySerial, int frequency, int basis, bool use1904);

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			result.SetValue(this.EvaluateAsDoubleValue(ref state));
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			if (this.CheckCountRange(ref state, 3, 4) && !state.HasError())
			{
				result.SetValue(this.Compute(ref state, this.ReadIntValue(ref state, state.GetFrames()[index]), this.ReadIntValue(ref state, state.GetFrames()[index + 1]), this.ReadIntValue(ref state, state.GetFrames()[index + 2]), (this.ArgumentCount() == 4) ? this.ReadIntValue(ref state, state.GetFrames()[index + 3]) : 0, this.FlagValue()));
			}
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			double value = this.EvaluateAsDoubleValue(ref state);
			if (state.HasError())
			{
				state.WriteError(ref sink);
				return;
			}
			sink.SetNumber(ref state, value);
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			if (this.CheckCountRange(ref state, 3, 4))
			{
				return this.Compute(ref state, this.ReadInt(ref state, this.arguments[0]), this.ReadInt(ref state, this.arguments[1]), this.ReadInt(ref state, this.arguments[2]), (this.ArgumentCount() == 4) ? this.ReadInt(ref state, this.arguments[3]) : 0, this.FlagValue());
			}
			return 0.0;
		}

		/// <summary>
		/// Settlement must come before maturity, both be dates of the date system, the frequency be
		/// 1, 2 or 4 and the basis 0 to 4; otherwise #NUM! is set and false returned.
		/// </summary>
		internal static bool CheckArguments(ref CalculationEngine.EvalState state, int settlementSerial, int maturitySerial, int frequency, int basis, bool use1904)
		{
			if (state.HasError())
			{
				return false;
			}
			if (!DateValue.IsInDateRange(settlementSerial, use1904) || !DateValue.IsInDateRange(maturitySerial, use1904) || settlementSerial >= maturitySerial || frequency < 1 || frequency > 4 || frequency == 3 || basis < 0 || basis > 4)
			{
				state.SetError(ValueError.Num);
				return false;
			}
			return true;
		}

		/// <summary>
		/// The coupon date months months before maturity. Coupons fall on maturity's day of the
		/// month (or the last day of shorter months); when maturity is the last day of its month,
		/// every coupon is on the last day of its month.
		/// </summary>
		internal static int CouponDate(int maturitySerial, int months, bool use1904)
		{
			DateValue maturity = default(DateValue);
			maturity.AssignDays(maturitySerial, use1904);
			int total = maturity.Year * 12 + maturity.Month - 1 - months;
			int year = total / 12;
			int month = total % 12 + 1;
			int length = DateValue.GetDaysInMonth(month - 1, year);
			int day = maturity.IsLastDayOfMonth ? length : Math.Min(maturity.DayOfMonth, length);
			return DateValue.ToDayCount(year, month, day, use1904);
		}

		/// <summary>
		/// How many coupon periods (of 12 / frequency months) lie after settlement up to maturity:
		/// the coupon date that many periods before maturity is the last one on or before
		/// settlement.
		/// </summary>
		internal static int PeriodsAfter(int settlementSerial, int maturitySerial, int frequency, bool use1904)
		{
			int step = 12 / frequency;
			DateValue settlement = default(DateValue);
			settlement.AssignDays(settlementSerial, use1904);
			DateValue maturity = default(DateValue);
			maturity.AssignDays(maturitySerial, use1904);
			int months = (maturity.Year - settlement.Year) * 12 + maturity.Month - settlement.Month;
			int periods = Math.Max(months / step, 1);
			while (CouponDate(maturitySerial, periods * step, use1904) > settlementSerial)
			{
				periods++;
			}
			while (periods > 1 && CouponDate(maturitySerial, (periods - 1) * step, use1904) <= settlementSerial)
			{
				periods--;
			}
			return periods;
		}
	}

	internal partial class CouponNcdFunction
	{
		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			double value = this.EvaluateAsDoubleValue(ref state);
			if (state.HasError())
			{
				state.WriteError(ref sink);
				return;
			}
			sink.SetNumber(ref state, value);
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			if (this.CheckCountRange(ref state, 3, 4))
			{
				return ComputeNextCouponDate(ref state, this.ReadInt(ref state, this.arguments[0]), this.ReadInt(ref state, this.arguments[1]), this.ReadInt(ref state, this.arguments[2]), (this.ArgumentCount() == 4) ? this.ReadInt(ref state, this.arguments[3]) : 0, this.FlagValue());
			}
			return 0.0;
		}

		/// <summary>COUPNCD: the first coupon date after settlement.</summary>
		internal static double ComputeNextCouponDate(ref CalculationEngine.EvalState state, int settlementSerial, int maturitySerial, int frequency, int basis, bool use1904)
		{
			if (CouponScheduleFunction.CheckArguments(ref state, settlementSerial, maturitySerial, frequency, basis, use1904))
			{
				int periods = CouponScheduleFunction.PeriodsAfter(settlementSerial, maturitySerial, frequency, use1904);
				return CouponScheduleFunction.CouponDate(maturitySerial, (periods - 1) * (12 / frequency), use1904);
			}
			return 0.0;
		}
	}

	/// <summary>COUPPCD: the last coupon date on or before settlement.</summary>
	internal sealed class CouponPcdFunction : CouponScheduleFunction
	{
		internal CouponPcdFunction(CalculationEngine engine, Criteria.CriteriaOperator functionId, Expression[] args, Expression returnType, bool flag)
			: base(engine, functionId, args, returnType, flag)
		{
		}

		protected override double Compute(ref CalculationEngine.EvalState state, int settlementSerial, int maturitySerial, int frequency, int basis, bool use1904)
		{
			return ComputePreviousCouponDate(ref state, settlementSerial, maturitySerial, frequency, basis, use1904);
		}

		internal static double ComputePreviousCouponDate(ref CalculationEngine.EvalState state, int settlementSerial, int maturitySerial, int frequency, int basis, bool use1904)
		{
			if (CheckArguments(ref state, settlementSerial, maturitySerial, frequency, basis, use1904))
			{
				int periods = PeriodsAfter(settlementSerial, maturitySerial, frequency, use1904);
				return CouponDate(maturitySerial, periods * (12 / frequency), use1904);
			}
			return 0.0;
		}
	}

	/// <summary>COUPNUM: how many coupons are paid after settlement up to maturity.</summary>
	internal sealed partial class CouponNumFunction : CouponScheduleFunction
	{
		internal CouponNumFunction(CalculationEngine engine, Criteria.CriteriaOperator functionId, Expression[] args, Expression returnType, bool flag)
			: base(engine, functionId, args, returnType, flag)
		{
		}

		protected override double Compute(ref CalculationEngine.EvalState state, int settlementSerial, int maturitySerial, int frequency, int basis, bool use1904)
		{
			return ComputeCouponCount(ref state, settlementSerial, maturitySerial, frequency, basis, use1904);
		}

		internal static double ComputeCouponCount(ref CalculationEngine.EvalState state, int settlementSerial, int maturitySerial, int frequency, int basis, bool use1904)
		{
			if (CheckArguments(ref state, settlementSerial, maturitySerial, frequency, basis, use1904))
			{
				return PeriodsAfter(settlementSerial, maturitySerial, frequency, use1904);
			}
			return 0.0;
		}
	}

	/// <summary>
	/// Base class for the bond price and yield functions. Builds the coupon schedule for regular,
	/// odd first and odd last periods and solves the yield for a given price.
	/// </summary>
	internal abstract class BondCalculator : FunctionBase
	{
		protected BondCalculator(CalculationEngine engine, Criteria.CriteriaOperator functionId, FunctionFlags flags, Expression[] args, Expression returnType, bool flag)
			: base(engine, functionId, flags, args, returnType, flag)
		{
		}

		/// <summary>The price (or, for the odd-last yield, the yield) for the other value given.</summary>
		internal abstract double PriceFromYield(ref CalculationEngine.EvalState builder, double rate, double yieldRate, double redemption, ref CouponSchedule schedule);

		/// <summary>
		/// Builds the schedule of a bond with regular periods: the coupons left, and the fractions
		/// of a period from settlement to the next coupon and from the last coupon to settlement.
		/// It returns false once the state holds an error.
		/// </summary>
		internal bool BuildCouponSchedule(ref CalculationEngine.EvalState builder, int settlement, int maturity, int frequency, int basis, ref CouponSchedule schedule)
		{
			bool use1904 = this.FlagValue();
			schedule.ᜀ(frequency);
			int count = (int)CouponNumFunction.ComputeCouponCount(ref builder, settlement, maturity, frequency, basis, use1904);
			double periodDays = CouponDaysFunction.ComputeCouponDays(ref builder, settlement, maturity, frequency, basis, use1904);
			double toNextCoupon = CouponDaysNcFunction.ComputeCouponDaysNext(ref builder, settlement, maturity, frequency, basis, use1904);
			double accrued = CouponDaysBeforeFunction.ComputeCouponDaysBefore(ref builder, settlement, maturity, frequency, basis, use1904);
			if (builder.HasError() || periodDays == 0.0)
			{
				return false;
			}
			schedule.ᜁ(count);
			schedule.ᜁ(toNextCoupon / periodDays);
			schedule.ᜀ(accrued / periodDays);
			return true;
		}

		/// <summary>
		/// Builds the schedule for an odd first period. It returns false once the state holds an
		/// error, and callers then report #NUM!.
		/// </summary>
		internal bool BuildCouponSchedule(ref CalculationEngine.EvalState builder, int settlement, int maturity, int issue, int firstCoupon, int frequency, int basis, ref CouponSchedule schedule)
		{
			schedule.ᜀ(frequency);
			bool use1904 = this.FlagValue();
			int couponBeforeIssue = (int)CouponPcdFunction.ComputePreviousCouponDate(ref builder, issue, maturity, frequency, basis, use1904);
			// No coupon date could be found before issue. The odd first period cannot be placed,
			// so the result is #NUM!.
			if (couponBeforeIssue <= 0)
			{
				builder.SetError(ValueError.Num);
			}
			if (builder.HasError())
			{
				return false;
			}
			DateValue maturityDate = default(DateValue);
			DateValue firstCouponDate = default(DateValue);
			maturityDate.AssignDays(maturity, use1904);
			firstCouponDate.AssignDays(firstCoupon, use1904);
			// Counts whole coupon periods from the first coupon to maturity, from the month
			// difference. For example, 18 months at frequency 2 gives (18*2)/12 = 3. Integer
			// division drops any part period.
			schedule.ᜁ(((12 * (maturityDate.Year - firstCouponDate.Year) + (maturityDate.Month - firstCouponDate.Month)) * frequency) / 12);
			int firstPeriodStart = (int)CouponPcdFunction.ComputePreviousCouponDate(ref builder, issue, firstCoupon, frequency, basis, use1904);
			DateValue firstPeriodStartDate = default(DateValue);
			firstPeriodStartDate.AssignDays(firstPeriodStart, use1904);
			// Counts quasi-coupon periods spanning the odd first period. A value of 1 means a
			// short or standard first period, and more than 1 means a long first period that
			// covers several quasi-periods.
			int quasiPeriods = ((12 * (firstCouponDate.Year - firstPeriodStartDate.Year) + (firstCouponDate.Month - firstPeriodStartDate.Month)) * frequency) / 12;
			double daysToCoupon = CouponDaysNcFunction.ComputeCouponDaysNext(ref builder, settlement, firstCoupon, frequency, basis, use1904);
			double periodDays = CouponDaysFunction.ComputeCouponDays(ref builder, settlement, firstCoupon, frequency, basis, use1904);
			// Stores the fraction of a period from settlement to the first coupon. The price
			// formulas use it as the discount exponent.
			schedule.ᜁ(daysToCoupon / periodDays);
			if (quasiPeriods == 1)
			{
				double accruedDays = this.DaysBetween(ref builder, issue, settlement, basis, use1904);
				// Clamps the accrued days at zero.
				DoubleBits.ᜃ(ref accruedDays, 0);
				double totalDays = accruedDays + daysToCoupon;
				schedule.ᜀ(accruedDays / periodDays);
				schedule.ᜂ(totalDays / periodDays);
			}
			else
			{
				double accruedFraction = 0.0;
				double periodFraction = 0.0;
				// Starts 30 days before the first coupon so that the date helper finds the
				// quasi-coupon boundary just before it. The loop then walks back one quasi-period
				// at a time.
				int quasiStart = firstCoupon - 30;
				for (int period = 0; period < quasiPeriods; period++)
				{
					double quasiCoupon = CouponPcdFunction.ComputePreviousCouponDate(ref builder, quasiStart, firstCoupon, frequency, basis, use1904);
					double quasiDays = CouponDaysFunction.ComputeCouponDays(ref builder, quasiStart, firstCoupon, frequency, basis, use1904);
					double accruedDays = 0.0;
					double daysInPeriod;
					// A quasi-period starting on or after settlement has accrued nothing.
					if (!(quasiCoupon >= settlement))
					{
						// Inside the issue-to-settlement span, a whole quasi-period counts in full.
						// A partial one counts the days before settlement.
						if (quasiCoupon > issue)
						{
							accruedDays = (quasiStart + 30 <= settlement) ? quasiDays : CouponDaysBeforeFunction.ComputeCouponDaysBefore(ref builder, settlement, firstCoupon, frequency, basis, use1904);
						}
						else if (quasiStart + 30 <= settlement)
						{
							// The quasi-period containing issue accrues only from issue: to its end
							// if settlement lies later, otherwise from issue to settlement.
							accruedDays = CouponDaysNcFunction.ComputeCouponDaysNext(ref builder, issue, firstCoupon, frequency, basis, use1904);
						}
						else
						{
							accruedDays = this.DaysBetween(ref builder, issue, settlement, basis, use1904);
						}
					}
					// A quasi-period that begins before issue counts only its days from issue. The
					// odd first period's length is the sum of these part-periods.
					if (quasiCoupon >= issue)
					{
						daysInPeriod = quasiDays;
					}
					else
					{
						daysInPeriod = CouponDaysNcFunction.ComputeCouponDaysNext(ref builder, issue, firstCoupon, frequency, basis, use1904);
					}
					// Each quasi-period is measured in its own length, so periods of unequal day
					// count add as fractions. For example, 60 of 181 days plus 184 of 184 gives
					// about 1.33 periods.
					accruedFraction += accruedDays / quasiDays;
					periodFraction += daysInPeriod / quasiDays;
					quasiStart = (int)quasiCoupon - 30;
				}
				schedule.ᜂ(periodFraction);
				schedule.ᜀ(accruedFraction);
				// Finds the next coupon after settlement, which is used to count the whole
				// quasi-periods between it and the first coupon.
				quasiStart = (int)CouponNcdFunction.ComputeNextCouponDate(ref builder, settlement, firstCoupon, frequency, basis, use1904);
				DateValue nextCouponDate = default(DateValue);
				nextCouponDate.AssignDays(quasiStart, use1904);
				// This count shifts the discount exponents in the long-first-period branch of the
				// odd-first price formula.
				schedule.ᜃ(((12 * (firstCouponDate.Year - nextCouponDate.Year) + (firstCouponDate.Month - nextCouponDate.Month)) * frequency) / 12);
			}
			schedule.ᜂ(quasiPeriods);
			return true;
		}

		/// <summary>
		/// Builds the schedule for an odd last period, split into accrued, full-length and
		/// remaining fractions of quasi-periods.
		/// </summary>
		internal bool BuildCouponSchedule(ref CalculationEngine.EvalState builder, int settlement, int maturity, int lastInterest, int frequency, int basis, ref CouponSchedule schedule)
		{
			schedule.ᜀ(frequency);
			bool use1904 = this.FlagValue();
			// The coupon date on or before the last interest date, stepping from maturity. A value
			// of zero or below means no valid date, which is reported as #NUM!.
			int couponStart = (int)CouponPcdFunction.ComputePreviousCouponDate(ref builder, lastInterest, maturity, frequency, basis, use1904);
			if (couponStart <= 0)
			{
				builder.SetError(ValueError.Num);
			}
			if (builder.HasError())
			{
				return false;
			}
			DateValue maturityDate = default(DateValue);
			maturityDate.AssignDays(maturity, use1904);
			DateValue couponStartDate = default(DateValue);
			couponStartDate.AssignDays(couponStart, use1904);
			// Counts the quasi-periods from that coupon date to maturity. The loop below walks
			// them forward.
			int periodCount = ((12 * (maturityDate.Year - couponStartDate.Year) + (maturityDate.Month - couponStartDate.Month)) * frequency) / 12;
			schedule.ᜂ(periodCount);
			double accruedFraction = 0.0;
			double periodFraction = 0.0;
			double remainingFraction = 0.0;
			for (int period = 0; period < periodCount; period++)
			{
				int couponEnd = (int)CouponNcdFunction.ComputeNextCouponDate(ref builder, couponStart, maturity, frequency, basis, use1904);
				double periodDays = CouponDaysFunction.ComputeCouponDays(ref builder, couponStart, maturity, frequency, basis, use1904);
				double accruedDays = 0.0;
				double daysInPeriod = 0.0;
				double remainingDays = 0.0;
				// A quasi-period ended by settlement is fully accrued. If it contains the last
				// interest date, only the part after that date counts.
				if (couponEnd <= settlement)
				{
					if (lastInterest <= couponStart)
					{
						accruedDays = periodDays;
						daysInPeriod = periodDays;
					}
					else
					{
						accruedDays = CouponDaysNcFunction.ComputeCouponDaysNext(ref builder, lastInterest, maturity, frequency, basis, use1904);
						daysInPeriod = accruedDays;
					}
				}
				else if (couponEnd <= maturity)
				{
					// For a quasi-period past settlement, accrual runs up to settlement and the
					// remaining days run from settlement to the period end. Days before the last
					// interest date are subtracted, since the odd period starts there.
					if (couponStart < settlement)
					{
						remainingDays = CouponDaysNcFunction.ComputeCouponDaysNext(ref builder, settlement, maturity, frequency, basis, use1904);
						if (couponStart < lastInterest)
						{
							daysInPeriod = CouponDaysNcFunction.ComputeCouponDaysNext(ref builder, lastInterest, maturity, frequency, basis, use1904);
							accruedDays = CouponDaysBeforeFunction.ComputeCouponDaysBefore(ref builder, settlement, maturity, frequency, basis, use1904) - CouponDaysBeforeFunction.ComputeCouponDaysBefore(ref builder, lastInterest, maturity, frequency, basis, use1904);
						}
						else
						{
							daysInPeriod = periodDays;
							accruedDays = CouponDaysBeforeFunction.ComputeCouponDaysBefore(ref builder, settlement, maturity, frequency, basis, use1904);
						}
					}
					else
					{
						daysInPeriod = periodDays;
						remainingDays = periodDays;
					}
				}
				// Every quantity is normalised by its own quasi-period length and then summed, so
				// the totals stay in units of coupon periods.
				accruedFraction += accruedDays / periodDays;
				periodFraction += daysInPeriod / periodDays;
				remainingFraction += remainingDays / periodDays;
				// The next quasi-period starts where this one ended.
				couponStart = couponEnd;
			}
			schedule.ᜂ(periodFraction);
			schedule.ᜀ(accruedFraction);
			schedule.ᜁ(remainingFraction);
			return true;
		}

		/// <summary>
		/// Days from start to end: actual days on basis 1, otherwise the year fraction in days of
		/// the basis (365 for basis 3, else 360).
		/// </summary>
		private double DaysBetween(ref CalculationEngine.EvalState builder, int start, int end, int basis, bool use1904)
		{
			if (basis == 1)
			{
				return (double)end - start;
			}
			return YearFracFunction.CalculateYearFraction(ref builder, start, end, basis, use1904) * ((basis == 3) ? 365.0 : 360.0);
		}

		/// <summary>
		/// Finds the yield whose price matches the given price. It uses a bracketing secant search
		/// that starts from zero yield.
		/// </summary>
		internal double YieldFromPrice(ref CalculationEngine.EvalState builder, double rate, double price, double redemption, ref CouponSchedule schedule)
		{
			double priceAtZero = this.PriceFromYield(ref builder, rate, 0, redemption, ref schedule);
			// Price falls as yield rises, so a target above the zero-yield price needs a negative
			// yield. The search then walks downward from zero instead of upward.
			bool negative = price > priceAtZero;
			double yieldA = 0.0;
			double priceA = priceAtZero;
			// The second bracket point starts 10% away from zero, on the side where the answer
			// lies.
			double yieldB = negative ? -0.1 : 0.1;
			double priceB = this.PriceFromYield(ref builder, rate, yieldB, redemption, ref schedule);
			double estimate = 0.0;
			// Caps the search at 100 secant steps.
			int iterations = 100;
			while (iterations-- > 0)
			{
				// Secant step: interpolates linearly between (yieldA, priceA) and (yieldB, priceB)
				// to estimate the yield whose price equals the target price.
				estimate = yieldA + ((price - priceA) / (priceB - priceA)) * (yieldB - yieldA);
				if (negative)
				{
					if (estimate < yieldB)
					{
						priceA = priceB;
						yieldA = yieldB;
						priceB = this.PriceFromYield(ref builder, rate, yieldB = estimate, redemption, ref schedule);
						// At negative yields the discount factor can blow up. A price more than
						// twenty times the target, or one that is infinite or NaN, means the step
						// overshot; yieldB is pulled back halfway toward yieldA, at most ten times.
						if (priceB > 20.0 * price || double.IsInfinity(priceB) || double.IsNaN(priceB))
						{
							for (int halving = 0; halving < 10 && (priceB > 5.0 * price || double.IsInfinity(priceB) || double.IsNaN(priceB)); halving++)
							{
								estimate = yieldB + 0.5 * (yieldA - yieldB);
								priceB = this.PriceFromYield(ref builder, rate, yieldB = estimate, redemption, ref schedule);
							}
							if (double.IsInfinity(priceB) || double.IsNaN(priceB))
							{
								estimate = double.NaN;
								break;
							}
						}
					}
					else if (estimate < yieldA + 0.8 * (yieldB - yieldA))
					{
						// An estimate within the first 80% of the bracket moves only the near end,
						// which keeps yieldB as the far anchor.
						priceA = this.PriceFromYield(ref builder, rate, yieldA = estimate, redemption, ref schedule);
					}
					else if (estimate < yieldA)
					{
						priceB = this.PriceFromYield(ref builder, rate, yieldB = estimate, redemption, ref schedule);
					}
					else
					{
						// An estimate beyond yieldA slides the bracket: the old near end becomes
						// the far end. The new near end is clamped at zero so it never crosses to
						// the wrong sign.
						priceB = priceA;
						yieldB = yieldA;
						if (estimate >= 0.0)
						{
							yieldA = estimate = 0.0;
							priceA = priceAtZero;
						}
						else
						{
							priceA = this.PriceFromYield(ref builder, rate, yieldA = estimate, redemption, ref schedule);
						}
					}
				}
				else if (estimate > yieldB)
				{
					// For positive yields the bracket grows outward while the estimate lies beyond
					// yieldB. The old far end becomes the new near end.
					priceA = priceB;
					yieldA = yieldB;
					priceB = this.PriceFromYield(ref builder, rate, yieldB = estimate, redemption, ref schedule);
				}
				else if (estimate > yieldA + 0.8 * (yieldB - yieldA))
				{
					priceA = this.PriceFromYield(ref builder, rate, yieldA = estimate, redemption, ref schedule);
				}
				else if (estimate > yieldA)
				{
					priceB = this.PriceFromYield(ref builder, rate, yieldB = estimate, redemption, ref schedule);
				}
				else
				{
					priceB = priceA;
					yieldB = yieldA;
					// The clamp at zero stops a positive-yield search from drifting into negative
					// yields.
					if (estimate <= 0.0)
					{
						yieldA = estimate = 0.0;
						priceA = priceAtZero;
					}
					else
					{
						priceA = this.PriceFromYield(ref builder, rate, yieldA = estimate, redemption, ref schedule);
					}
				}
				// Stops when the two bracket prices agree to a relative 1e-14, when priceA is
				// nearly zero, or when priceB is exactly zero. Without that, the interpolation
				// above would divide by zero.
				if (Math.Abs(priceA - priceB) <= Math.Abs(1.0E-14 * priceA) || Math.Abs(priceA) < 1.0E-14 || priceB == 0.0)
				{
					break;
				}
			}
			// After 100 iterations without convergence, the last estimate is returned as it
			// stands.
			return estimate;
		}
	}

	/// <summary>
	/// ODDLYIELD(settlement, maturity, last interest, rate, price, redemption, frequency, [basis]):
	/// the yield of a bond with an odd last period.
	/// </summary>
	internal partial class OddLYieldFunction
	{
		/// <summary>
		/// The dates must run last interest &lt; settlement &lt; maturity; the rate may be 0, the price
		/// and the redemption must be positive, the frequency 1, 2 or 4 and the basis 0 to 4, else
		/// #NUM!.
		/// </summary>
		internal double ComputeSettlementPrice(ref CalculationEngine.EvalState builder, int settlement, int maturity, int lastInterest, double rate, double price, double redemption, int frequency, int basis)
		{
			if (!builder.HasError())
			{
				bool use1904 = this.FlagValue();
				if (!DateValue.IsInDateRange(settlement, use1904) || !DateValue.IsInDateRange(maturity, use1904) || !DateValue.IsInDateRange(lastInterest, use1904) || lastInterest >= settlement || settlement >= maturity || rate < 0.0 || price <= 0.0 || redemption <= 0.0 || frequency < 1 || frequency > 4 || frequency == 3 || basis < 0 || basis > 4)
				{
					builder.SetError(ValueError.Num);
				}
				else
				{
					CouponSchedule schedule = default(CouponSchedule);
					if (this.BuildCouponSchedule(ref builder, settlement, maturity, lastInterest, frequency, basis, ref schedule))
					{
						return NumericUnaryFunction.Checked(ref builder, this.PriceFromYield(ref builder, rate, price, redemption, ref schedule));
					}
					builder.SetError(ValueError.Num);
				}
			}
			return 0.0;
		}

		/// <summary>
		/// The yield over the odd last period: the redemption plus its coupon, less the dirty
		/// price, over the dirty price, annualised by frequency over the remaining fraction. The
		/// schedule must be filled by BuildCouponSchedule.
		/// </summary>
		internal static double ComputeRatePrice(ref CalculationEngine.EvalState builder, double rate, double price, double redemption, ref CouponSchedule schedule)
		{
			double adjustedRate = rate;
			// When both rate and price are exactly zero, the rate is nudged to 1E-05 so that the
			// dirty price below is not zero.
			if (adjustedRate == 0.0 && price == 0.0)
			{
				adjustedRate = 1E-05;
			}
			double coupon = 100.0 * adjustedRate / schedule.ᜀ();
			double dirtyPrice = price + schedule.ᜁ() * coupon;
			return (redemption + schedule.ᜄ() * coupon - dirtyPrice) / dirtyPrice * (schedule.ᜀ() / schedule.ᜂ());
		}

		internal override double PriceFromYield(ref CalculationEngine.EvalState builder, double rate, double price, double redemption, ref CouponSchedule schedule)
		{
			return ComputeRatePrice(ref builder, rate, price, redemption, ref schedule);
		}
	}

	/// <summary>
	/// ODDLPRICE(settlement, maturity, last interest, rate, yield, redemption, frequency,
	/// [basis]): the price of a bond with an odd last period, found as the price whose
	/// ODDLYIELD is the yield given.
	/// </summary>
	internal sealed class OddLPriceFunction : BondCalculator
	{
		internal OddLPriceFunction(CalculationEngine engine, Criteria.CriteriaOperator functionId, Expression[] args, Expression returnType, bool flag)
			: base(engine, functionId, FunctionFlags.ValueOnly | FunctionFlags.ᜏ, args, returnType, flag)
		{
		}

		internal override void Evaluate(ref CalculationEngine.EvalState builder, Operand target)
		{
			target.SetNumber(this.EvaluateAsDoubleValue(ref builder));
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState builder, int index, NumericResult sink)
		{
			// Arguments are read from consecutive frames starting at index; the basis only when
			// eight are given.
			if (this.CheckCountRange(ref builder, 7, 8) && !builder.HasError())
			{
				Operand[] frames = builder.GetFrames();
				sink.SetNumber(this.ComputePrice(ref builder, this.ReadIntValue(ref builder, frames[index]), this.ReadIntValue(ref builder, frames[index + 1]), this.ReadIntValue(ref builder, frames[index + 2]), this.ReadNumberValue(ref builder, frames[index + 3]), this.ReadNumberValue(ref builder, frames[index + 4]), this.ReadNumberValue(ref builder, frames[index + 5]), this.ReadIntValue(ref builder, frames[index + 6]), (this.ArgumentCount() != 8) ? 0 : this.ReadIntValue(ref builder, frames[index + 7])));
			}
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState builder, ref Worksheet2.ValueSink result)
		{
			double value = this.EvaluateAsDoubleValue(ref builder);
			if (builder.HasError())
			{
				builder.WriteError(ref result);
				return;
			}
			result.SetNumber(ref builder, value);
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState builder)
		{
			if (this.CheckCountRange(ref builder, 7, 8))
			{
				return this.ComputePrice(ref builder, this.ReadInt(ref builder, this.Arguments[0]), this.ReadInt(ref builder, this.Arguments[1]), this.ReadInt(ref builder, this.Arguments[2]), this.ReadNumber(ref builder, this.Arguments[3]), this.ReadNumber(ref builder, this.Arguments[4]), this.ReadNumber(ref builder, this.Arguments[5]), this.ReadInt(ref builder, this.Arguments[6]), (this.ArgumentCount() != 8) ? 0 : this.ReadInt(ref builder, this.Arguments[7]));
			}
			return 0.0;
		}

		/// <summary>The same checks as ODDLYIELD, except that the yield may have any sign.</summary>
		private double ComputePrice(ref CalculationEngine.EvalState builder, int settlement, int maturity, int lastInterest, double rate, double yieldRate, double redemption, int frequency, int basis)
		{
			if (!builder.HasError())
			{
				bool use1904 = this.FlagValue();
				if (!DateValue.IsInDateRange(settlement, use1904) || !DateValue.IsInDateRange(maturity, use1904) || !DateValue.IsInDateRange(lastInterest, use1904) || lastInterest >= settlement || settlement >= maturity || rate < 0.0 || redemption <= 0.0 || frequency < 1 || frequency > 4 || frequency == 3 || basis < 0 || basis > 4)
				{
					builder.SetError(ValueError.Num);
				}
				else
				{
					CouponSchedule schedule = default(CouponSchedule);
					if (this.BuildCouponSchedule(ref builder, settlement, maturity, lastInterest, frequency, basis, ref schedule))
					{
						// The search runs on the price: the PriceFromYield below gives the yield of
						// a price, and YieldFromPrice finds the price of the yield given.
						return NumericUnaryFunction.Checked(ref builder, this.YieldFromPrice(ref builder, rate, yieldRate, redemption, ref schedule));
					}
					builder.SetError(ValueError.Num);
				}
			}
			return 0.0;
		}

		internal override double PriceFromYield(ref CalculationEngine.EvalState builder, double rate, double price, double redemption, ref CouponSchedule schedule)
		{
			return OddLYieldFunction.ComputeRatePrice(ref builder, rate, price, redemption, ref schedule);
		}
	}
}
