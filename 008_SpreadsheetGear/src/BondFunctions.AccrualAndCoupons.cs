/*
 * Implements spreadsheet day-count and bond functions: year fractions under five basis codes,
 * accrued interest for periodic and maturity securities, cumulative loan interest or principal
 * over a period range, and coupon day counts around a settlement date. Each function class has
 * three entry points that check the argument count, read arguments with their defaults and pass
 * them to one compute method. EvaluateAt reads operands at an offset, EvaluateAsRecord writes to a
 * sink, and EvaluateAsDoubleValue returns a double, which Evaluate reuses. Errors travel in the
 * shared EvalState: compute methods return 0 once it holds an error, set Num on invalid input and
 * pass their result through CheckNumber. Compute methods also call one another, so an error set in
 * a helper stops the caller.
 */
using SpreadsheetGear;

internal partial class BondFunctions {
    internal partial class YearFracFunction : FunctionBase {
        /// <summary>
        /// Shared by AccrIntMFunction and usable on its own. It returns 0 without touching state
        /// when an error is already present. Dates are serial day numbers in the 1900 or 1904
        /// system chosen by use1904, and basis selects the day-count rule, 0 through 4.
        /// </summary>
        internal static double CalculateYearFraction(ref CalculationEngine.EvalState state, int startDate, int endDate, int basis, bool use1904) {
            if (!state.HasError()) {
                // Either date outside the supported serial range, or a basis outside 0-4, sets
                // Num. The method then falls through to return 0.
                if (!DateValue.IsInDateRange(startDate, use1904) || !DateValue.IsInDateRange(endDate, use1904) || basis < 0 || basis > 4) {
                    state.SetError(SpreadsheetGear.ValueError.Num);
                } else {
                    // The dates are put in order, so the fraction is never negative and the
                    // argument order makes no difference. For example, 45000 to 44000 gives the
                    // same result as 44000 to 45000.
                    if (startDate > endDate) {
                        int temp = startDate;
                        startDate = endDate;
                        endDate = temp;
                    }
                    double result = 0;
                    switch (basis) {
                        case 0:
                            {
                                /* 30/360 */
                                DateValue date = default(DateValue);
                                // A single DateValue is reused, so the start components have to be
                                // copied out before it is reassigned to the end date.
                                date.AssignDays(startDate, use1904);
                                int startMonth = date.Month;
                                int startDay = date.DayOfMonth;
                                int startYear = date.Year;
                                date.AssignDays(endDate, use1904);
                                int endMonth = date.Month;
                                int endDay = date.DayOfMonth;
                                int endYear = date.Year;
                                // A start on the February day that ReadLowTable gives for its year
                                // is treated as day 30, but only in the two end cases tested
                                // below. The comment below shows Feb 28 2015 qualifying.
                                if (startMonth == 2 && startDay == BondFunctions.ReadLowTable(startYear, startMonth)) {
                                    if (endDay == 31) {
                                        startDay = 30;
                                        endDay = 30;
                                        // For example, Feb 28 2015 to Mar 31 2015 gives (0*360 +
                                        // 1*30 + 30 - 30)/360 = 30/360.
                                        result = ((endYear - startYear) * 360 + (endMonth - startMonth) * 30 + endDay - startDay) / 360.0;
                                        break;
                                    }
                                    // When both ends sit on that February day, both count as 30,
                                    // so the day terms cancel. The result is then whole years plus
                                    // whole months, for example (1*360 + 0*30 + 0)/360 = 1.0.
                                    if (endMonth == 2 && endDay == BondFunctions.ReadLowTable(endYear, endMonth)) {
                                        endDay = 30;
                                        startDay = 30;
                                        result = ((endYear - startYear) * 360 + (endMonth - startMonth) * 30 + endDay - startDay) / 360.0;
                                        break;
                                    }
                                }
                                // The threshold is 28 or 29 for a February start, depending on
                                // IsLegacyLeapYear, and 30 for any other month. A start day at or
                                // above it becomes 30, so Jan 31 and Jan 30 both count as 30.
                                int iDaysInFebruary = startMonth == 2 ? DateValue.IsLegacyLeapYear(startYear) ? 29 : 28 : 30;
                                if (startDay >= iDaysInFebruary) {
                                    startDay = 30;
                                }
                                // End day 31 becomes 30 only when the start day is now 30 or more.
                                // Jan 15 to Mar 31 gives (2*30 + 31 - 15)/360 = 76/360. Jan 30 to
                                // Mar 31 gives (2*30 + 30 - 30)/360 = 60/360.
                                if (endDay > 30 && startDay >= iDaysInFebruary) {
                                    endDay = 30;
                                }
                                result = ((endYear - startYear) * 360 + (endMonth - startMonth) * 30 + endDay - startDay) / 360.0;
                                break;
                            }
                        // The numerator is the actual number of days between the dates. The
                        // divisor is a year length chosen from the calendar years the span
                        // touches.
                        case 1:
                            {
                                /* Actual/actual */
                                double divisor = 365;
                                int commonDays = endDate - startDate;
                                DateValue dateSerial1 = new DateValue();
                                dateSerial1.AssignDays(startDate, use1904);
                                int startingYear = dateSerial1.Year;
                                DateValue dateSerial2 = new DateValue();
                                dateSerial2.AssignDays(endDate, use1904);
                                int endingYear = dateSerial2.Year;
                                // Within one calendar year, the divisor is that year's length: 366
                                // for a leap year, else 365.
                                if (startingYear == endingYear) {
                                    divisor = DateValue.IsLegacyLeapYear(startingYear) ? 366 : 365;
                                } else if (startingYear + 1 == endingYear) {
                                    // For adjacent years with a leap start year: if the span is at
                                    // most 365 days, or exactly 366 days ending before March, the
                                    // divisor is 366 when the start is before March and 365
                                    // otherwise. Longer spans use the average 365.5.
                                    if (DateValue.IsLegacyLeapYear(startingYear)) {
                                        if (commonDays <= 365 || (commonDays == 366 && dateSerial2.Month < 3)) {
                                            divisor = dateSerial1.Month >= 3 ? 365 : 366;
                                        } else {
                                            divisor = 365.5;
                                        }
                                    } else if (DateValue.IsLegacyLeapYear(endingYear)) {
                                        // For adjacent years with a leap end year, the divisor is
                                        // 366 only when the end date is Feb 29 or falls in a later
                                        // month. A longer span again uses 365.5. If neither year
                                        // is a leap year, the divisor stays 365.
                                        if (commonDays <= 365 || (commonDays == 366 && dateSerial1.Month >= 3)) {
                                            divisor = dateSerial2.Month > 2 || (dateSerial2.Month == 2 && dateSerial2.DayOfMonth == 29) ? 366 : 365;
                                        } else {
                                            divisor = 365.5;
                                        }
                                    }
                                } else {
                                    // Across more than one year boundary, the divisor is the
                                    // average length of every calendar year from start through end
                                    // inclusive. For 2019 to 2021 that is three years with one
                                    // leap year: 365 + 1/3 ≈ 365.333.
                                    double sumYearDays = 0, numberOfYears = 0;
                                    for (int x = startingYear; x <= endingYear; x++) {
                                        numberOfYears++;
                                        if (DateValue.IsLegacyLeapYear(x)) {
                                            sumYearDays++;
                                        }
                                    }
                                    divisor = 365 + sumYearDays / numberOfYears;
                                }
                                result = commonDays / divisor;
                                break;
                            }
                        case 2:
                            /* Actual/360 */
                            result = ((endDate - startDate) / 360.0);
                            break;
                        case 3:
                            /* Actual/365 */
                            result = ((endDate - startDate) / 365.0);
                            break;
                        case 4:
                            /* European 30/360 */
                            result = DayCounter.Days360(ref state, (double)startDate, (double)endDate, true, use1904) / 360.0;
                            break;
                    }
                    // CheckNumber is the final check on the computed fraction before it is
                    // returned.
                    return state.CheckNumber(result);
                }
            }
            // Reached only when state already held an error or the inputs were rejected above.
            return 0;
        }
    }

    /// <summary>
    /// Accrued interest on a security that pays periodic coupons. It takes 6 to 8 arguments in this
    /// order: settlementSerial, maturitySerial, issueSerial, rate, par (default 1000), frequency,
    /// basis (default 0) and calcMethod (default true).
    /// </summary>
    internal class AccrIntFunction : FunctionBase {
        /// <summary>
        /// The base receives the AnalysisToolPak and Financial flags. The bool is forwarded, and
        /// FlagValue() later supplies it as the 1904 date-system switch.
        /// </summary>
        internal AccrIntFunction(CalculationEngine engine, Criteria.CriteriaOperator functionId, Expression[] args, Expression returnType, bool flag)
            : base(engine, functionId, FunctionFlags.AnalysisToolPak | FunctionFlags.Financial, args, returnType, flag) {
        }

        internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result) {
            result.SetValue(EvaluateAsDoubleValue(ref state));
        }

        /// <summary>
        /// Operands are read from state.Operands() starting at index. Nothing is written to result
        /// if the count check fails or an error is already set.
        /// </summary>
        internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result) {
            if (!CheckCountRange(ref state, 6, 8) || state.HasError())
                return;
            // Par falls back to 1000 only when the fifth operand is missing. A present but
            // non-numeric value goes through ReadNumberValue instead.
            double factor = (state.Operands()[index + 4].IsMissing() ? 1000.0 : this.ReadNumberValue(ref state, state.Operands()[index + 4]));
            result.SetValue(ComputePeriodSum(ref state,
                this.ReadIntValue(ref state, state.Operands()[index + 0]),
                this.ReadIntValue(ref state, state.Operands()[index + 1]),
                this.ReadIntValue(ref state, state.Operands()[index + 2]),
                this.ReadNumberValue(ref state, state.Operands()[index + 3]),
                factor,
                this.ReadIntValue(ref state, state.Operands()[index + 5]),
                this.ArgumentCount() > 6 ? this.ReadIntValue(ref state, state.Operands()[index + 6]) : 0,
                this.ArgumentCount() > 7 ? this.ReadBoolValue(ref state, state.Operands()[index + 7]) : true));
        }

        /// <summary>
        /// Both failure paths, a bad argument count or an existing error, report the state's error
        /// through the sink instead of a number.
        /// </summary>
        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink) {
            if (CheckCountRange(ref state, 6, 8)) {
                if (!state.HasError())
                    sink.SetNumber(ref state, ComputePeriodSum(ref state,
                        ReadInt(ref state, arguments[0]),
                        ReadInt(ref state, arguments[1]),
                        ReadInt(ref state, arguments[2]),
                        ReadNumber(ref state, arguments[3]),
                        ReadNumberOr(ref state, arguments[4], 1000.0),
                        ReadInt(ref state, arguments[5]),
                        ArgumentCount() > 6 ? ReadInt(ref state, arguments[6]) : 0,
                        ArgumentCount() > 7 ? ReadBool(ref state, arguments[7]) : true));
                else
                    state.WriteError(ref sink);
            } else
                state.WriteError(ref sink);
        }

        /// <summary>
        /// If the argument count is wrong this returns 0 and leaves error reporting to state.
        /// </summary>
        internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state) {
            if (CheckCountRange(ref state, 6, 8))
                return ComputePeriodSum(ref state,
                    ReadInt(ref state, arguments[0]),
                    ReadInt(ref state, arguments[1]),
                    ReadInt(ref state, arguments[2]),
                    ReadNumber(ref state, arguments[3]),
                    ReadNumberOr(ref state, arguments[4], 1000.0),
                    ReadInt(ref state, arguments[5]),
                    ArgumentCount() > 6 ? ReadInt(ref state, arguments[6]) : 0,
                    ArgumentCount() > 7 ? ReadBool(ref state, arguments[7]) : true);
            return 0;
        }

        /// <summary>
        /// Sums the accrued fraction of each coupon period crossed between the cursor dates, then
        /// scales the sum by par and the periodic rate. Every helper shares state, so any error
        /// inside them ends the computation with 0.
        /// </summary>
        private double ComputePeriodSum(ref CalculationEngine.EvalState state, int settlementSerial, int maturitySerial, int issueSerial, double rate, double par, int frequency, int basis, bool calcMethod) {
            if (!state.HasError()) {
                bool u1904 = FlagValue();
                int settlement = settlementSerial, maturity = maturitySerial, issue = issueSerial;
                // Num is set when any date is out of range or zero, when settlement is not before
                // issue, when rate or par is not positive, when frequency is not 1, 2 or 4, or
                // when basis lies outside 0-4.
                if (!DateValue.IsInDateRange(settlementSerial, u1904) ||
                    !DateValue.IsInDateRange(maturitySerial, u1904) ||
                    !DateValue.IsInDateRange(issueSerial, u1904) ||
                    settlement == 0 ||
                    maturity == 0 ||
                    issue == 0 ||
                    settlement >= issue ||
                    rate <= 0 ||
                    par <= 0 ||
                    frequency < 1 ||
                    frequency > 4 ||
                    frequency == 3 ||
                    basis < 0 ||
                    basis > 4) {
                    state.SetError(SpreadsheetGear.ValueError.Num);
                    return 0;
                }
                // When issue lies after maturity, maturity is replaced by the first date on or
                // after issue that carries the original maturity's month and day. Note that
                // issueDate holds maturitySerial and maturityDate holds issueSerial.
                if (issue > maturity) {
                    DateValue issueDate = new DateValue(), maturityDate = new DateValue();
                    issueDate.AssignDays(maturitySerial, u1904);
                    maturityDate.AssignDays(issueSerial, u1904);
                    int odds = issueDate.Year;
                    // This projects the maturity month and day into the issue date's year. A
                    // negative ToDayCount result marks a date it could not build and sets Num.
                    int ster = DateValue.ToDayCount(maturityDate.Year, issueDate.Month, issueDate.DayOfMonth, u1904);
                    if (ster < 0) {
                        state.SetError(SpreadsheetGear.ValueError.Num);
                        return 0;
                    }
                    issueDate.AssignDays(ster, u1904);
                    // If the projected date falls before the issue month and day, it moves to the
                    // following year. For example, a Jun 15 maturity with a Sep 1 2025 issue
                    // becomes Jun 15 2026.
                    if (issueDate.Month < maturityDate.Month ||
                        (issueDate.Month == maturityDate.Month && issueDate.DayOfMonth < maturityDate.DayOfMonth)) {
                        ster = DateValue.ToDayCount(maturityDate.Year + 1, issueDate.Month, issueDate.DayOfMonth, u1904);
                        if (ster < 0) {
                            state.SetError(SpreadsheetGear.ValueError.Num);
                            return 0;
                        }
                        issueDate.AssignDays(ster, u1904);
                    }
                    // If the maturity fell on Feb 29 of a leap year, the projection keeps
                    // advancing one year at a time until IsLegacyLeapYear holds. The date
                    // therefore stays on Feb 29.
                    if (issueDate.Month == 2 &&
                        issueDate.DayOfMonth == 29 &&
                        DateValue.IsLegacyLeapYear(odds)) {
                        while (!DateValue.IsLegacyLeapYear(issueDate.Year)) {
                            ster = DateValue.ToDayCount(issueDate.Year + 1, issueDate.Month, issueDate.DayOfMonth, u1904);
                            if (ster < 0) {
                                state.SetError(SpreadsheetGear.ValueError.Num);
                                return 0;
                            }
                            issueDate.AssignDays(ster, u1904);
                        }
                    }
                    // From here on, the projected date serves as maturity for the coupon schedule
                    // used by the helpers below.
                    maturity = DateValue.ToDayCount(issueDate.Year, issueDate.Month, issueDate.DayOfMonth, u1904);
                    if (maturity < 0) {
                        state.SetError(SpreadsheetGear.ValueError.Num);
                        return 0;
                    }
                }
                if (state.HasError())
                    return 0;
                double result = 0;
                // There are two cursors. numOfDaysPrevThanSettle starts at settlement, and
                // numOfDaysPrevThanMaturity starts at the coupon date on or before it. The loop
                // walks coupon periods forward until the period start reaches issue.
                int numOfDaysPrevThanSettle = settlement;
                int numOfDaysPrevThanMaturity = (int)CouponPcdFunction.ComputePreviousCouponDate(ref state, settlement, maturity, frequency, basis, u1904);
                while (numOfDaysPrevThanMaturity < issue) {
                    double bottom = 0;
                    // The current period's length comes from the day count of the period starting
                    // at the period cursor. The next coupon date comes from the other cursor.
                    double numOfDaysInCurrentCoupon = CouponDaysFunction.ComputeCouponDays(ref state, numOfDaysPrevThanMaturity, maturity, frequency, basis, u1904);
                    int numOfDaysNextThanSettle = (int)CouponNcdFunction.ComputeNextCouponDate(ref state, numOfDaysPrevThanSettle, maturity, frequency, basis, u1904);
                    // The loop stops as soon as a helper has reported an error, before its values
                    // are used or the cursors move.
                    if (state.HasError())
                        return 0;
                    // The period start lies before the cursor only in the first pass, when
                    // settlement falls inside a period. If issue also falls before that period's
                    // next coupon, the partial amount is days-to-next-coupon from settlement minus
                    // days-to-next-coupon from issue. Otherwise it is days-to-next-coupon from
                    // settlement.
                    if (numOfDaysPrevThanMaturity < numOfDaysPrevThanSettle) {
                        if (issue < numOfDaysNextThanSettle)
                            bottom = CouponDaysNcFunction.ComputeCouponDaysNext(ref state, numOfDaysPrevThanSettle, maturity, frequency, basis, u1904) - CouponDaysNcFunction.ComputeCouponDaysNext(ref state, issue, maturity, frequency, basis, u1904);
                        else
                            bottom = CouponDaysNcFunction.ComputeCouponDaysNext(ref state, numOfDaysPrevThanSettle, maturity, frequency, basis, u1904);
                    } else {
                        // On later passes the cursor sits on a coupon date. If issue falls inside
                        // this period, the days from the period's coupon to issue are counted.
                        // Otherwise the full period counts, except as below.
                        if (numOfDaysNextThanSettle > issue)
                            bottom = CouponDaysBeforeFunction.ComputeCouponDaysBefore(ref state, issue, maturity, frequency, basis, u1904);
                        else {
                            // For bases 1-3, the count uses days-to-next-coupon from the cursor
                            // when issue equals the next coupon or calcMethod is false.
                            if ((basis == 1 || basis == 2 || basis == 3) && (numOfDaysNextThanSettle == issue || !calcMethod))
                                bottom = CouponDaysNcFunction.ComputeCouponDaysNext(ref state, numOfDaysPrevThanSettle, maturity, frequency, basis, u1904);
                            else
                                bottom = numOfDaysInCurrentCoupon;
                        }
                    }
                    // Each period adds its accrued days over the period length. For example, 91 of
                    // 182 days adds 0.5.
                    result += bottom / numOfDaysInCurrentCoupon;
                    // Both cursors move to the next coupon date. Later passes then take the else
                    // branch, because the period start equals the cursor.
                    numOfDaysPrevThanMaturity = numOfDaysNextThanSettle;
                    numOfDaysPrevThanSettle = numOfDaysPrevThanMaturity;
                }
                // Result is par times the per-period rate times the summed fractions. Par 1000,
                // rate 0.08, frequency 2 and a sum of 1.5 give 1000 * 0.04 * 1.5 = 60.
                return state.CheckNumber(par * (rate / frequency) * result);
            }
            return 0;
        }
    }

    /// <summary>
    /// Accrued interest on a security paid at maturity, from 3 to 5 arguments: startSerial,
    /// endSerial, rate, par (default 1000) and basis (default 0).
    /// </summary>
    internal class AccrIntMFunction : FunctionBase {
        internal AccrIntMFunction(CalculationEngine engine, Criteria.CriteriaOperator functionId, Expression[] args, Expression returnType, bool flag)
            : base(engine, functionId, FunctionFlags.AnalysisToolPak | FunctionFlags.Financial, args, returnType, flag) {
        }

        internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result) {
            result.SetValue(EvaluateAsDoubleValue(ref state));
        }

        internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result) {
            if (CheckCountRange(ref state, 3, 5) && !state.HasError()) {
                // Par defaults to 1000 when there are only three arguments or the fourth operand
                // is missing. Basis is read only when exactly five arguments are present.
                double factor = (this.ArgumentCount() <= 3 || state.Operands()[index + 3].IsMissing() ? 1000.0 : this.ReadNumberValue(ref state, state.Operands()[index + 3]));
                result.SetValue(ComputeAccruedInterest(ref state,
                    this.ReadIntValue(ref state, state.Operands()[index + 0]),
                    this.ReadIntValue(ref state, state.Operands()[index + 1]),
                    this.ReadNumberValue(ref state, state.Operands()[index + 2]),
                    factor,
                    this.ArgumentCount() == 5 ? this.ReadIntValue(ref state, state.Operands()[index + 4]) : 0));
            }
        }

        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink) {
            if (CheckCountRange(ref state, 3, 5)) {
                if (!state.HasError())
                    sink.SetNumber(ref state, ComputeAccruedInterest(ref state,
                        ReadInt(ref state, arguments[0]),
                        ReadInt(ref state, arguments[1]),
                        ReadNumber(ref state, arguments[2]),
                        this.ArgumentCount() > 3 ? ReadNumberOr(ref state, arguments[3], 1000.0) : 1000.0,
                        this.ArgumentCount() == 5 ? ReadInt(ref state, arguments[4]) : 0));
                else
                    state.WriteError(ref sink);
            } else
                state.WriteError(ref sink);
        }

        internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state) {
            if (CheckCountRange(ref state, 3, 5))
                return ComputeAccruedInterest(ref state,
                    ReadInt(ref state, arguments[0]),
                    ReadInt(ref state, arguments[1]),
                    ReadNumber(ref state, arguments[2]),
                    this.ArgumentCount() > 3 ? ReadNumberOr(ref state, arguments[3], 1000.0) : 1000.0,
                    this.ArgumentCount() == 5 ? ReadInt(ref state, arguments[4]) : 0);
            return 0;
        }

        /// <summary>
        /// Computed as rate * par * year fraction. For example, rate 0.1, par 1000 and 180 days on
        /// basis 2 give 0.1 * 1000 * 0.5 = 50.
        /// </summary>
        private double ComputeAccruedInterest(ref CalculationEngine.EvalState state, int startSerial, int endSerial, double rate, double par, int basis) {
            if (!state.HasError()) {
                bool u1905 = FlagValue();
                int settlement = startSerial, maturity = endSerial;
                // Unlike CalculateYearFraction, this rejects a start that is not strictly before
                // the end, so the swap there never applies on this path. Zero serials,
                // non-positive rate or par, and basis outside 0-4 also set Num.
                if (!DateValue.IsInDateRange(startSerial, u1905) ||
                    !DateValue.IsInDateRange(endSerial, u1905) ||
                    settlement == 0 ||
                    maturity == 0 ||
                    settlement >= maturity ||
                    rate <= 0 ||
                    par <= 0 ||
                    basis < 0 ||
                    basis > 4) {
                    state.SetError(SpreadsheetGear.ValueError.Num);
                    return 0;
                }
                return state.CheckNumber(rate * par * YearFracFunction.CalculateYearFraction(ref state, settlement, maturity, basis, u1905));
            }
            return 0;
        }
    }

    /// <summary>
    /// Cumulative loan amount over a range of periods, from exactly six numeric arguments. It
    /// passes true to the shared loop, which sums the interest parts.
    /// </summary>
    internal class CumIpmtFunction : ArgumentEvaluator {
        internal CumIpmtFunction(CalculationEngine engine, Criteria.CriteriaOperator functionId, Expression[] args, Expression returnType)
            : base(engine, functionId, FunctionFlags.AnalysisToolPak | FunctionFlags.Financial, args, returnType) {
        }

        internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result) {
            result.SetValue(EvaluateAsDoubleValue(ref state));
        }

        internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result) {
            // An exact count of six is required. Missing or extra arguments make CheckCountExact
            // fail and leave result unset.
            if (CheckCountExact(ref state, 6) && !state.HasError()) {
                result.SetValue(ComputeCumulativePrincipal(ref state,
                    this.ReadNumberValue(ref state, state.Operands()[index + 0]),
                    this.ReadNumberValue(ref state, state.Operands()[index + 1]),
                    this.ReadNumberValue(ref state, state.Operands()[index + 2]),
                    this.ReadNumberValue(ref state, state.Operands()[index + 3]),
                    this.ReadNumberValue(ref state, state.Operands()[index + 4]),
                    this.ReadNumberValue(ref state, state.Operands()[index + 5]),
                    true));
            }
        }

        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink) {
            if (CheckCountExact(ref state, 6)) {
                if (!state.HasError())
                    sink.SetNumber(ref state, ComputeCumulativePrincipal(ref state,
                        ReadNumber(ref state, arguments[0]),
                        ReadNumber(ref state, arguments[1]),
                        ReadNumber(ref state, arguments[2]),
                        ReadNumber(ref state, arguments[3]),
                        ReadNumber(ref state, arguments[4]),
                        ReadNumber(ref state, arguments[5]),
                        true));
                else
                    state.WriteError(ref sink);
            } else
                state.WriteError(ref sink);
        }

        internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state) {
            if (CheckCountExact(ref state, 6))
                return ComputeCumulativePrincipal(ref state,
                    ReadNumber(ref state, arguments[0]),
                    ReadNumber(ref state, arguments[1]),
                    ReadNumber(ref state, arguments[2]),
                    ReadNumber(ref state, arguments[3]),
                    ReadNumber(ref state, arguments[4]),
                    ReadNumber(ref state, arguments[5]),
                    true);
            return 0.0;
        }

        /// <summary>
        /// Shared with CumPrincFunction. When arrears is true it sums each period's interest part;
        /// when false it sums premiumper, the payment minus interest. Only periods numbered from
        /// _pvi through probablepremium contribute.
        /// </summary>
        internal static double ComputeCumulativePrincipal(ref CalculationEngine.EvalState state, double nominal, double _itr, double value, double _pvi, double probablepremium, double yield, bool arrears) {
            if (state.HasError())
                return 0.0;
            // Period counts and the type code are truncated to int. A type of 0.5 becomes 0 and
            // passes the check below, while yield itself must still not be negative.
            int itr = (int)_itr, pvi = (int)_pvi, awp = (int)probablepremium, yto = (int)yield;
            // Num is set for a non-positive nominal, value or truncated _itr, a start period below
            // 1, an end before the start, a negative yield, or a truncated type above 1.
            if (nominal <= 0.0 || itr <= 0 || value <= 0.0 || pvi < 1 || awp < pvi || yield < 0.0 || yto > 1) {
                state.SetError(SpreadsheetGear.ValueError.Num);
                return 0.0;
            }
            // coupper is the per-period amount that PaymentFunction.ComputeAnnuity returns for
            // these inputs with zero future value. Its error aborts here, before the loop uses it.
            double coupper = PaymentFunction.ComputeAnnuity(ref state, nominal, itr, value, 0.0, yto);
            if (state.HasError())
                return 0.0;
            double retVal = 0.0;
            {
                double interest, premiumper;
                // The balance is simulated from period 1 up to the end period. Periods before the
                // start period still run so that value is correct when summing begins.
                for (int ant = 1; ant <= awp; ant++) {
                    // Interest is minus the balance times nominal, so a balance of 1000 at 0.01
                    // gives -10. When yto is 1 the first period charges none.
                    interest = (yto == 1 && ant == 1) ? 0.0 : -value * nominal;
                    premiumper = coupper - interest;
                    // The balance is updated by the part of the payment that is not interest
                    // before the next period's interest is taken from it.
                    value += premiumper;
                    if (ant >= pvi) {
                        if (arrears)
                            retVal += interest;
                        else
                            retVal += premiumper;
                    }
                }
            }
            return state.CheckNumber(retVal);
        }
    }

    /// <summary>
    /// Shares CumIpmtFunction's validation and loop, passing false so the sum collects the
    /// premiumper part of each period instead of interest.
    /// </summary>
    internal class CumPrincFunction : ArgumentEvaluator {
        internal CumPrincFunction(CalculationEngine engine, Criteria.CriteriaOperator functionId, Expression[] args, Expression returnType)
            : base(engine, functionId, FunctionFlags.AnalysisToolPak | FunctionFlags.Financial, args, returnType) {
        }

        internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result) {
            result.SetValue(EvaluateAsDoubleValue(ref state));
        }

        internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result) {
            if (CheckCountExact(ref state, 6) && !state.HasError()) {
                result.SetValue(CumIpmtFunction.ComputeCumulativePrincipal(ref state,
                    this.ReadNumberValue(ref state, state.Operands()[index + 0]),
                    this.ReadNumberValue(ref state, state.Operands()[index + 1]),
                    this.ReadNumberValue(ref state, state.Operands()[index + 2]),
                    this.ReadNumberValue(ref state, state.Operands()[index + 3]),
                    this.ReadNumberValue(ref state, state.Operands()[index + 4]),
                    this.ReadNumberValue(ref state, state.Operands()[index + 5]),
                    false));
            }
        }

        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink) {
            if (CheckCountExact(ref state, 6)) {
                if (!state.HasError())
                    sink.SetNumber(ref state, CumIpmtFunction.ComputeCumulativePrincipal(ref state,
                        ReadNumber(ref state, arguments[0]),
                        ReadNumber(ref state, arguments[1]),
                        ReadNumber(ref state, arguments[2]),
                        ReadNumber(ref state, arguments[3]),
                        ReadNumber(ref state, arguments[4]),
                        ReadNumber(ref state, arguments[5]),
                        false));
                else
                    state.WriteError(ref sink);
            } else
                state.WriteError(ref sink);
        }

        internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state) {
            if (CheckCountExact(ref state, 6))
                return CumIpmtFunction.ComputeCumulativePrincipal(ref state,
                    ReadNumber(ref state, arguments[0]),
                    ReadNumber(ref state, arguments[1]),
                    ReadNumber(ref state, arguments[2]),
                    ReadNumber(ref state, arguments[3]),
                    ReadNumber(ref state, arguments[4]),
                    ReadNumber(ref state, arguments[5]),
                    false);
            return 0.0;
        }
    }

    /// <summary>
    /// Days from the coupon date on or before settlement up to settlement. It takes settlement,
    /// maturity, frequency and an optional basis (default 0), with FlagValue() supplying the 1904
    /// date-system switch.
    /// </summary>
    internal class CouponDaysBeforeFunction : FunctionBase {
        internal CouponDaysBeforeFunction(CalculationEngine engine, Criteria.CriteriaOperator functionId, Expression[] args, Expression returnType, bool flag)
            : base(engine, functionId, FunctionFlags.AnalysisToolPak | FunctionFlags.Financial, args, returnType, flag) {
        }

        internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result) {
            result.SetValue(EvaluateAsDoubleValue(ref state));
        }

        internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result) {
            if (CheckCountRange(ref state, 3, 4) && !state.HasError()) {
                result.SetValue(ComputeCouponDaysBefore(ref state,
                    this.ReadIntValue(ref state, state.Operands()[index + 0]),
                    this.ReadIntValue(ref state, state.Operands()[index + 1]),
                    this.ReadIntValue(ref state, state.Operands()[index + 2]),
                    this.ArgumentCount() == 4 ? this.ReadIntValue(ref state, state.Operands()[index + 3]) : 0,
                    this.FlagValue()));
            }
        }

        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink) {
            if (CheckCountRange(ref state, 3, 4)) {
                if (!state.HasError())
                    sink.SetNumber(ref state, ComputeCouponDaysBefore(ref state,
                        ReadInt(ref state, arguments[0]),
                        ReadInt(ref state, arguments[1]),
                        ReadInt(ref state, arguments[2]),
                        this.ArgumentCount() == 4 ? ReadInt(ref state, arguments[3]) : 0,
                        this.FlagValue()));
                else
                    state.WriteError(ref sink);
            } else
                state.WriteError(ref sink);
        }

        internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state) {
            if (CheckCountRange(ref state, 3, 4))
                return ComputeCouponDaysBefore(ref state,
                    ReadInt(ref state, arguments[0]),
                    ReadInt(ref state, arguments[1]),
                    ReadInt(ref state, arguments[2]),
                    this.ArgumentCount() == 4 ? ReadInt(ref state, arguments[3]) : 0,
                    this.FlagValue());
            return 0;
        }

        /// <summary>
        /// Also used by AccrIntFunction. Num is set for out-of-range dates, settlement not before
        /// maturity, frequency other than 1, 2 or 4, or basis outside 0-4.
        /// </summary>
        internal static double ComputeCouponDaysBefore(ref CalculationEngine.EvalState state, int settlementSerial, int maturitySerial, int frequency, int basis, bool use1904) {
            if (!state.HasError()) {
                if (!DateValue.IsInDateRange(settlementSerial, use1904) || !DateValue.IsInDateRange(maturitySerial, use1904) || settlementSerial >= maturitySerial || frequency < 1 || frequency > 4 || frequency == 3 || basis < 0 || basis > 4) {
                    state.SetError(SpreadsheetGear.ValueError.Num);
                } else {
                    // The local named settlement actually holds the previous coupon date's serial,
                    // while settlementSerial is the real settlement date.
                    int settlement = (int)CouponPcdFunction.ComputePreviousCouponDate(ref state, settlementSerial, maturitySerial, frequency, basis, use1904);
                    int result = 0;
                    // Bases 0 and 4 count 30/360 days from the previous coupon to settlement,
                    // using Days360 in its European form for basis 4.
                    if (basis == 0 || basis == 4) {
                        //30/360
                        DateValue serialDate1 = new DateValue();
                        serialDate1.AssignDays(settlementSerial, use1904);
                        result = (int)DayCounter.Days360(ref state, (double)settlement, (double)settlementSerial, basis == 4, use1904);
                        DateValue serialDate2 = new DateValue();
                        serialDate2.AssignDays(maturitySerial, use1904);
                        // With basis 0, annual coupons, a maturity in February on day 28 or later
                        // and a settlement on day 31, the count gets one extra day.
                        if (basis == 0 && frequency == 1 && serialDate2.Month == 2 &&
                            serialDate2.DayOfMonth >= 28 && serialDate1.DayOfMonth == 31)
                            result++;
                        // A negative 30/360 count is clamped to 0.
                        if (result < 0)
                            result = 0;
                    } else {
                        // The remaining bases (1-3) count actual days between the previous coupon
                        // and settlement.
                        result = (settlementSerial - settlement);
                    }
                    return state.CheckNumber(result);
                }
            }
            return 0;
        }
    }

    /// <summary>
    /// Length in days of the coupon period that contains settlement, taking the same arguments and
    /// defaults as CouponDaysBeforeFunction.
    /// </summary>
    internal class CouponDaysFunction : FunctionBase {
        internal CouponDaysFunction(CalculationEngine engine, Criteria.CriteriaOperator functionId, Expression[] args, Expression returnType, bool flag)
            : base(engine, functionId, FunctionFlags.AnalysisToolPak | FunctionFlags.Financial, args, returnType, flag) {
        }

        internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result) {
            result.SetValue(EvaluateAsDoubleValue(ref state));
        }

        internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result) {
            if (CheckCountRange(ref state, 3, 4) && !state.HasError()) {
                result.SetValue(ComputeCouponDays(ref state,
                    this.ReadIntValue(ref state, state.Operands()[index + 0]),
                    this.ReadIntValue(ref state, state.Operands()[index + 1]),
                    this.ReadIntValue(ref state, state.Operands()[index + 2]),
                    this.ArgumentCount() == 4 ? this.ReadIntValue(ref state, state.Operands()[index + 3]) : 0,
                    this.FlagValue()));
            }
        }

        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink) {
            if (CheckCountRange(ref state, 3, 4)) {
                if (!state.HasError())
                    sink.SetNumber(ref state, ComputeCouponDays(ref state,
                        ReadInt(ref state, arguments[0]),
                        ReadInt(ref state, arguments[1]),
                        ReadInt(ref state, arguments[2]),
                        this.ArgumentCount() == 4 ? ReadInt(ref state, arguments[3]) : 0,
                        this.FlagValue()));
                else
                    state.WriteError(ref sink);
            } else
                state.WriteError(ref sink);
        }

        internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state) {
            if (CheckCountRange(ref state, 3, 4))
                return ComputeCouponDays(ref state,
                    ReadInt(ref state, arguments[0]),
                    ReadInt(ref state, arguments[1]),
                    ReadInt(ref state, arguments[2]),
                    this.ArgumentCount() == 4 ? ReadInt(ref state, arguments[3]) : 0,
                    this.FlagValue());
            return 0;
        }

        /// <summary>
        /// Also used by AccrIntFunction for each period length. It validates the same way as the
        /// other coupon-day helpers.
        /// </summary>
        internal static double ComputeCouponDays(ref CalculationEngine.EvalState state, int settlementSerial, int maturitySerial, int frequency, int basis, bool use1904) {
            if (!state.HasError()) {
                if (!DateValue.IsInDateRange(settlementSerial, use1904) || !DateValue.IsInDateRange(maturitySerial, use1904) || settlementSerial >= maturitySerial || frequency < 1 || frequency > 4 || frequency == 3 || basis < 0 || basis > 4) {
                    state.SetError(SpreadsheetGear.ValueError.Num);
                } else {
                    // Bases 0, 2 and 4 use 360/frequency, for example 180 for semiannual or 90 for
                    // quarterly. Basis 3 uses 365/frequency, which is 182.5 for semiannual.
                    double days = 360.0 / frequency;
                    if (basis == 1) {
                        // Basis 1 uses the actual days between the coupon dates on either side of
                        // settlement.
                        days = CouponNcdFunction.ComputeNextCouponDate(ref state, settlementSerial, maturitySerial, frequency, basis, use1904) - CouponPcdFunction.ComputePreviousCouponDate(ref state, settlementSerial, maturitySerial, frequency, basis, use1904);
                    } else if (basis == 3) {
                        days = 365.0 / frequency;
                    }
                    return state.CheckNumber(days);
                }
            }
            return 0;
        }
    }

    /// <summary>
    /// Days from settlement to the next coupon date, taking the same arguments and defaults as the
    /// other coupon-day functions.
    /// </summary>
    internal class CouponDaysNcFunction : FunctionBase {
        internal CouponDaysNcFunction(CalculationEngine engine, Criteria.CriteriaOperator functionId, Expression[] args, Expression returnType, bool flag)
            : base(engine, functionId, FunctionFlags.AnalysisToolPak | FunctionFlags.Financial, args, returnType, flag) {
        }

        internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result) {
            result.SetValue(EvaluateAsDoubleValue(ref state));
        }

        internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result) {
            if (CheckCountRange(ref state, 3, 4) && !state.HasError()) {
                result.SetValue(ComputeCouponDaysNext(ref state,
                    this.ReadIntValue(ref state, state.Operands()[index + 0]),
                    this.ReadIntValue(ref state, state.Operands()[index + 1]),
                    this.ReadIntValue(ref state, state.Operands()[index + 2]),
                    this.ArgumentCount() == 4 ? this.ReadIntValue(ref state, state.Operands()[index + 3]) : 0,
                    this.FlagValue()));
            }
        }

        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink) {
            if (CheckCountRange(ref state, 3, 4)) {
                if (!state.HasError())
                    sink.SetNumber(ref state, ComputeCouponDaysNext(ref state,
                        ReadInt(ref state, arguments[0]),
                        ReadInt(ref state, arguments[1]),
                        ReadInt(ref state, arguments[2]),
                        this.ArgumentCount() == 4 ? ReadInt(ref state, arguments[3]) : 0,
                        this.FlagValue()));
                else
                    state.WriteError(ref sink);
            } else
                state.WriteError(ref sink);
        }

        internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state) {
            if (CheckCountRange(ref state, 3, 4))
                return ComputeCouponDaysNext(ref state,
                    ReadInt(ref state, arguments[0]),
                    ReadInt(ref state, arguments[1]),
                    ReadInt(ref state, arguments[2]),
                    this.ArgumentCount() == 4 ? ReadInt(ref state, arguments[3]) : 0,
                    this.FlagValue());
            return 0;
        }

        /// <summary>
        /// Also used by AccrIntFunction for partial periods. Bases 0 and 4 use 30-day-month
        /// arithmetic between settlement and the next coupon; other bases take the actual
        /// difference.
        /// </summary>
        internal static double ComputeCouponDaysNext(ref CalculationEngine.EvalState state, int settlementSerial, int maturitySerial, int frequency, int basis, bool use1904) {
            if (!state.HasError()) {
                if (!DateValue.IsInDateRange(settlementSerial, use1904) || !DateValue.IsInDateRange(maturitySerial, use1904) || settlementSerial >= maturitySerial || frequency < 1 || frequency > 4 || frequency == 3 || basis < 0 || basis > 4) {
                    state.SetError(SpreadsheetGear.ValueError.Num);
                } else {
                    double days = 0;
                    if (basis == 0 || basis == 4) {
                        DateValue settlementDate = new DateValue();
                        DateValue nextCouponDate = new DateValue();
                        int nextCoupon = (int)CouponNcdFunction.ComputeNextCouponDate(ref state, settlementSerial, maturitySerial, frequency, basis, use1904);
                        int previousCoupon = (int)CouponPcdFunction.ComputePreviousCouponDate(ref state, settlementSerial, maturitySerial, frequency, basis, use1904);
                        settlementDate.AssignDays(settlementSerial, use1904);
                        nextCouponDate.AssignDays(nextCoupon, use1904);
                        int startDay = settlementDate.DayOfMonth;
                        int startMonth = settlementDate.Month;
                        int startYear = settlementDate.Year;
                        int endDay = nextCouponDate.DayOfMonth;
                        int endMonth = nextCouponDate.Month;
                        int endYear = nextCouponDate.Year;
                        // Whole-month distance between the two dates. Jan 15 2024 to Jul 15 2024
                        // gives 6.
                        int months = endMonth - startMonth + 12 * (endYear - startYear);
                        if (basis == 0) {
                            // On basis 0, a settlement on day 31 counts as day 30 when it is the
                            // previous coupon date or the day after. Otherwise it rolls to the 1st
                            // of the next month, wrapping December into January of the next year.
                            // Mar 31 against a Jun 30 coupon, away from the coupon date, becomes
                            // Apr 1, giving 2 months.
                            if (startDay == 31) {
                                if (settlementSerial == previousCoupon || settlementSerial == previousCoupon + 1) {
                                    startDay = 30;
                                } else {
                                    startDay = 1;
                                    startMonth++;
                                    if (startMonth > 12) {
                                        startMonth -= 12;
                                        startYear++;
                                    }
                                    months = endMonth - startMonth + 12 * (endYear - startYear);
                                }
                            }
                            // Within one month, an end day matching ReadLowTable's value for that
                            // month counts as 30. Otherwise the plain day difference is used.
                            if (months == 0) {
                                days = endDay == BondFunctions.ReadLowTable(endYear, endMonth) ? 30 - startDay : endDay - startDay;
                            } else {
                                // A settlement that is itself the previous coupon, on February's
                                // ReadLowTable day, contributes 0 for its first partial month. Any
                                // other start contributes 30 minus the start day.
                                if (startMonth == 2 && BondFunctions.ReadLowTable(startYear, startMonth) == startDay && settlementSerial == previousCoupon) {
                                    days = 0;
                                } else {
                                    days = 30 - startDay;
                                }
                                // Each whole month strictly between the two months counts 30 days.
                                days += (months - 1) * 30;
                                // The final month adds the end day, or 30 if that day matches
                                // ReadLowTable's value.
                                days += endDay == BondFunctions.ReadLowTable(endYear, endMonth) ? 30 : endDay;
                            }
                        } else {
                            // Basis 4 caps both days at 30. Jan 15 to Jul 15 gives 30 - 15 + 5*30
                            // + 15 = 180.
                            if (startDay == 31) {
                                startDay = 30;
                            }
                            if (endDay == 31) {
                                endDay = 30;
                            }
                            if (months == 0) {
                                days = endDay - startDay;
                            } else {
                                days = 30 - startDay;
                                days += (months - 1) * 30;
                                days += endDay;
                            }
                        }
                    } else {
                        // The other bases take the actual serial difference to the next coupon
                        // date.
                        days = CouponNcdFunction.ComputeNextCouponDate(ref state, settlementSerial, maturitySerial, frequency, basis, use1904) - settlementSerial;
                    }
                    return state.CheckNumber(days);
                }
            }
            return 0;
        }
    }

    internal partial class CouponNcdFunction : FunctionBase {
        internal CouponNcdFunction(CalculationEngine engine, Criteria.CriteriaOperator functionId, Expression[] args, Expression returnType, bool flag)
            : base(engine, functionId, FunctionFlags.AnalysisToolPak | FunctionFlags.Financial, args, returnType, flag) {
        }

        internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result) {
            result.SetValue(EvaluateAsDoubleValue(ref state));
        }

        /// <summary>
        /// Writes the serial of the next coupon date after settlement that ComputeNextCouponDate
        /// returns. It reads three or four operands, with basis defaulting to 0 and FlagValue()
        /// supplying the 1904 date-system switch.
        /// </summary>
        internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result) {
            if (CheckCountRange(ref state, 3, 4) && !state.HasError()) {
                result.SetValue(ComputeNextCouponDate(ref state,
                    this.ReadIntValue(ref state, state.Operands()[index + 0]),
                    this.ReadIntValue(ref state, state.Operands()[index + 1]),
                    this.ReadIntValue(ref state, state.Operands()[index + 2]),
                    this.ArgumentCount() == 4 ? this.ReadIntValue(ref state, state.Operands()[index + 3]) : 0,
                    this.FlagValue()));
            }
        }
    }
}
