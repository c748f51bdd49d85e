using System;

internal partial class BondFunctions {
	/// <summary>
	/// Base class for the bond price and yield functions. Builds the coupon schedule for odd first
	///  and odd last periods and solves the yield for a given price.
	/// </summary>
    internal abstract partial class BondCalculator : BondFunctions.CouponBase
    {
        /// <summary>
        /// Builds the schedule for an odd first period. It returns false once the builder holds an
        /// error, and callers then report #NUM!.
        /// </summary>
        internal bool BuildCouponSchedule(ref global::FormulaDecoder.ReferenceBuilder builder, int settlement, int maturity, int issue, int firstCoupon, int frequency, int basis, ref BondFunctions.CouponSchedule schedule)
        {
            schedule.ᜀ(frequency);
            bool use1904 = this.ᜀ();
            int couponBeforeIssue = (int)BondFunctions.DateCalculator.ᜀ(ref builder, issue, maturity, frequency, basis, use1904);
            // No coupon date could be found before issue. The odd first period cannot be placed,
            // so the result is #NUM!.
            if (couponBeforeIssue <= 0)
            {
                builder.ᜀ(SpreadsheetGear.ValueError.Num);
            }
            if (builder.hpu())
            {
                return false;
            }
            global::DateConverter maturityDate = default(global::DateConverter);
            global::DateConverter firstCouponDate = default(global::DateConverter);
            maturityDate.ᜃ((double)maturity, use1904);
            firstCouponDate.ᜃ((double)firstCoupon, use1904);
            // Counts whole coupon periods from the first coupon to maturity, from the month
            // difference. For example, 18 months at frequency 2 gives (18*2)/12 = 3. Integer
            // division drops any part period.
            schedule.ᜁ(((12 * (maturityDate.hil() - firstCouponDate.hil()) + (maturityDate.ᜎ() - firstCouponDate.ᜎ())) * frequency) / 12);
            int firstPeriodStart = (int)BondFunctions.DateCalculator.ᜀ(ref builder, issue, firstCoupon, frequency, basis, use1904);
            global::DateConverter firstPeriodStartDate = default(global::DateConverter);
            firstPeriodStartDate.ᜃ((double)firstPeriodStart, use1904);
            // Counts quasi-coupon periods spanning the odd first period. A value of 1 means a
            // short or standard first period, and more than 1 means a long first period that
            // covers several quasi-periods.
            int quasiPeriods = ((12 * (firstCouponDate.hil() - firstPeriodStartDate.hil()) + (firstCouponDate.ᜎ() - firstPeriodStartDate.ᜎ())) * frequency) / 12;
            double daysToCoupon = BondFunctions.PeriodCalculator.ᜀ(ref builder, settlement, firstCoupon, frequency, basis, use1904);
            double periodDays = BondFunctions.CouponDaysNextFunction.ᜀ(ref builder, settlement, firstCoupon, frequency, basis, use1904);
            // Stores the fraction of a period from settlement to the first coupon. The price
            // formulas use it as the discount exponent.
            schedule.ᜁ(daysToCoupon / periodDays);
            if (quasiPeriods == 1)
            {
                double accruedDays = 0.0;
                if (basis == 1)
                {
                    accruedDays = (double)settlement - issue;
                }
                else
                {
                    accruedDays = (double)BondFunctions.DateMath.ComputeYearFraction(ref builder, issue, settlement, basis, use1904);
                    accruedDays *= basis == 3 ? 365.0 : 360.0;
                }
                // Clamps the accrued days at zero.
                global::DoubleBits.ᜃ(ref accruedDays, 0);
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
                int period;
                for (period = 0; period < quasiPeriods; period++)
                {
                    double quasiCoupon = BondFunctions.DateCalculator.ᜀ(ref builder, quasiStart, firstCoupon, frequency, basis, use1904);
                    double quasiDays = BondFunctions.CouponDaysNextFunction.ᜀ(ref builder, quasiStart, firstCoupon, frequency, basis, use1904);
                    double accruedDays = 0.0;
                    double daysInPeriod = 0.0;
                    // A quasi-period starting on or after settlement has accrued nothing.
                    if (!(quasiCoupon >= (double)settlement))
                    {
                        // Inside the issue-to-settlement span, a whole quasi-period counts in
                        // full. A partial one counts the days before settlement.
                        if (quasiCoupon > (double)issue)
                        {
                            if (quasiStart + 30 <= settlement)
                            {
                                accruedDays = quasiDays;
                            }
                            else
                            {
                                accruedDays = BondFunctions.AccrualCalculator.ComputeCouponDaysBefore(ref builder, settlement, firstCoupon, frequency, basis, use1904);
                            }
                        }
                        else
                        {
                            // The quasi-period containing issue accrues only from issue: to its
                            // end if settlement lies later, otherwise from issue to settlement.
                            if (quasiStart + 30 <= settlement)
                            {
                                accruedDays = BondFunctions.PeriodCalculator.ᜀ(ref builder, issue, firstCoupon, frequency, basis, use1904);
                            }
                            else
                            {
                                if (basis == 1)
                                {
                                    accruedDays = (double)settlement - issue;
                                }
                                else
                                {
                                    accruedDays = (double)BondFunctions.DateMath.ComputeYearFraction(ref builder, issue, settlement, basis, use1904);
                                    accruedDays *= basis == 3 ? 365.0 : 360.0;
                                }
                            }
                        }
                    }
                    // A quasi-period that begins before issue counts only its days from issue. The
                    // odd first period's length is the sum of these part-periods.
                    if (quasiCoupon >= (double)issue)
                    {
                        daysInPeriod = quasiDays;
                    }
                    else
                    {
                        daysInPeriod = BondFunctions.PeriodCalculator.ᜀ(ref builder, issue, firstCoupon, frequency, basis, use1904);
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
                quasiStart = (int)BondFunctions.CouponDateCalculator.ᜀ(ref builder, settlement, firstCoupon, frequency, basis, use1904);
                global::DateConverter nextCouponDate = default(global::DateConverter);
                nextCouponDate.ᜃ((double)quasiStart, use1904);
                // This count shifts the discount exponents in the long-first-period branch of the
                // odd-first price formula.
                schedule.ᜃ(((12 * (firstCouponDate.hil() - nextCouponDate.hil()) + (firstCouponDate.ᜎ() - nextCouponDate.ᜎ())) * frequency) / 12);
            }
            schedule.ᜂ(quasiPeriods);
            return true;
        }
        /// <summary>
        /// Builds the schedule for an odd last period, split into accrued, full-length and
        /// remaining fractions of quasi-periods.
        /// </summary>
        internal bool BuildCouponSchedule(ref global::FormulaDecoder.ReferenceBuilder builder, int settlement, int maturity, int lastInterest, int frequency, int basis, ref BondFunctions.CouponSchedule schedule)
        {
            schedule.ᜀ(frequency);
            bool use1904 = this.ᜀ();
            // The coupon date on or before the last interest date, stepping from maturity. A value
            // of zero or below means no valid date, which is reported as #NUM!.
            int couponStart = (int)BondFunctions.DateCalculator.ᜀ(ref builder, lastInterest, maturity, frequency, basis, use1904);
            if (couponStart <= 0)
            {
                builder.ᜀ(SpreadsheetGear.ValueError.Num);
            }
            if (builder.hpu())
            {
                return false;
            }
            global::DateConverter maturityDate = default(global::DateConverter);
            maturityDate.ᜃ((double)maturity, use1904);
            global::DateConverter couponStartDate = default(global::DateConverter);
            couponStartDate.ᜃ((double)couponStart, use1904);
            // Counts the quasi-periods from that coupon date to maturity. The loop below walks
            // them forward.
            int periodCount = ((12 * (maturityDate.hil() - couponStartDate.hil()) + (maturityDate.ᜎ() - couponStartDate.ᜎ())) * frequency) / 12;
            schedule.ᜂ(periodCount);
            double accruedFraction = 0.0;
            double periodFraction = 0.0;
            double remainingFraction = 0.0;
            for (int period = 0; period < periodCount; period++)
            {
                int couponEnd = (int)BondFunctions.CouponDateCalculator.ᜀ(ref builder, couponStart, maturity, frequency, basis, use1904);
                double periodDays = BondFunctions.CouponDaysNextFunction.ᜀ(ref builder, couponStart, maturity, frequency, basis, use1904);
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
                        accruedDays = BondFunctions.PeriodCalculator.ᜀ(ref builder, lastInterest, maturity, frequency, basis, use1904);
                        daysInPeriod = accruedDays;
                    }
                }
                else
                {
                    // For a quasi-period past settlement, accrual runs up to settlement and the
                    // remaining days run from settlement to the period end. Days before the last
                    // interest date are subtracted, since the odd period starts there.
                    if (couponEnd <= maturity)
                    {
                        if (couponStart < settlement)
                        {
                            remainingDays = BondFunctions.PeriodCalculator.ᜀ(ref builder, settlement, maturity, frequency, basis, use1904);
                            if (couponStart < lastInterest)
                            {
                                daysInPeriod = BondFunctions.PeriodCalculator.ᜀ(ref builder, lastInterest, maturity, frequency, basis, use1904);
                                accruedDays = BondFunctions.AccrualCalculator.ComputeCouponDaysBefore(ref builder, settlement, maturity, frequency, basis, use1904) - BondFunctions.AccrualCalculator.ComputeCouponDaysBefore(ref builder, lastInterest, maturity, frequency, basis, use1904);
                            }
                            else
                            {
                                daysInPeriod = periodDays;
                                accruedDays = BondFunctions.AccrualCalculator.ComputeCouponDaysBefore(ref builder, settlement, maturity, frequency, basis, use1904);
                            }
                        }
                        else
                        {
                            daysInPeriod = periodDays;
                            remainingDays = periodDays;
                        }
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
        /// Finds the yield whose price matches the given price. It uses a bracketing secant search
        /// that starts from zero yield.
        /// </summary>
        internal double YieldFromPrice(ref global::FormulaDecoder.ReferenceBuilder builder, double rate, double price, double redemption, ref BondFunctions.CouponSchedule schedule)
        {
            double priceAtZero = this.PriceFromYield(ref builder, rate, 0, redemption, ref schedule);
            // Price falls as yield rises, so a target above the zero-yield price needs a negative
            // yield. The search then walks downward from zero instead of upward.
            bool negative = price > priceAtZero;
            double yieldA = 0.0;
            double priceA = priceAtZero;
            // The second bracket point starts 10% away from zero, on the side where the answer
            // lies. For example, a target of 105 against a zero-yield price of 100 sets yieldB to
            // -0.1.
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
                        // overshot.
                        if (priceB > 20.0 * price || double.IsInfinity(priceB) || double.IsNaN(priceB))
                        {
                            // Pulls yieldB back halfway toward yieldA, at most ten times, until
                            // the price is within five times the target and finite again.
                            for (int halving = 0; halving < 10 && (priceB > 5.0 * price || double.IsInfinity(priceB) || double.IsNaN(priceB)); halving++)
                            {
                                estimate = yieldB + 0.5 * (yieldA - yieldB);
                                priceB = this.PriceFromYield(ref builder, rate, yieldB = estimate, redemption, ref schedule);
                            }
                            // If ten halvings still leave no finite price, the result is NaN and
                            // the search stops.
                            if (double.IsInfinity(priceB) || double.IsNaN(priceB))
                            {
                                estimate = double.NaN;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // An estimate within the first 80% of the bracket moves only the near end,
                        // which keeps yieldB as the far anchor.
                        if (estimate < yieldA + 0.8 * (yieldB - yieldA))
                        {
                            priceA = this.PriceFromYield(ref builder, rate, yieldA = estimate, redemption, ref schedule);
                        }
                        else
                        {
                            if (estimate < yieldA)
                            {
                                priceB = this.PriceFromYield(ref builder, rate, yieldB = estimate, redemption, ref schedule);
                            }
                            else
                            {
                                // An estimate beyond yieldA slides the bracket: the old near end
                                // becomes the far end. The new near end is clamped at zero so it
                                // never crosses to the wrong sign.
                                priceB = priceA;
                                yieldB = yieldA;
                                if (estimate >= 0.0)
                                {
                                    // The zero-yield price is already known, so resetting to zero
                                    // needs no extra pricing call.
                                    yieldA = estimate = 0.0;
                                    priceA = priceAtZero;
                                }
                                else
                                {
                                    priceA = this.PriceFromYield(ref builder, rate, yieldA = estimate, redemption, ref schedule);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // For positive yields the bracket grows outward while the estimate lies beyond
                    // yieldB. The old far end becomes the new near end.
                    if (estimate > yieldB)
                    {
                        priceA = priceB;
                        yieldA = yieldB;
                        priceB = this.PriceFromYield(ref builder, rate, yieldB = estimate, redemption, ref schedule);
                    }
                    else
                    {
                        // Mirror of the negative branch: estimates close to yieldB move only
                        // yieldA.
                        if (estimate > yieldA + 0.8 * (yieldB - yieldA))
                        {
                            priceA = this.PriceFromYield(ref builder, rate, yieldA = estimate, redemption, ref schedule);
                        }
                        else
                        {
                            if (estimate > yieldA)
                            {
                                priceB = this.PriceFromYield(ref builder, rate, yieldB = estimate, redemption, ref schedule);
                            }
                            else
                            {
                                priceB = priceA;
                                yieldB = yieldA;
                                // The clamp at zero stops a positive-yield search from drifting
                                // into negative yields.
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
                        }
                    }
                }
                // Stops when the two bracket prices agree to a relative 1e-14, when priceA is
                // nearly zero, or when priceB is exactly zero. Without that, the interpolation
                // above would divide by zero.
                if (System.Math.Abs(priceA - priceB) <= System.Math.Abs(1.0E-14 * priceA) || System.Math.Abs(priceA) < 1.0E-14 || priceB == 0.0)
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
}
