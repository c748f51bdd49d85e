/*
 * Computes spreadsheet bond prices and yields for securities with regular coupon periods and with
 * an odd first period; OddLYieldFunction only dispatches its arguments to ComputeSettlementPrice.
 * Each class offers three entry points: frame-indexed evaluation into a NumericResult, evaluation
 * of this.Arguments into a ValueSink, and a plain double. Each entry point checks the argument
 * count, reads the arguments in a fixed order and calls one calculation method. That method checks
 * dates, rate, redemption, frequency and basis, fills a CouponSchedule through the base class's
 * BuildCouponSchedule, and then either discounts the cash flows directly or calls YieldFromPrice.
 * Errors travel through the shared EvalState: once it holds one, the calculations return 0.0 and
 * the record entry points write the error instead of a number.
 */
using System;

internal partial class BondFunctions
{
    /// Bond price for a security with regular coupon periods.
    /// </summary>
    internal
class PriceFunction : BondFunctions.BondCalculator
    {
        /// <summary>
        /// The engine, criteria operator, argument expressions and remaining values go to the base
        /// unchanged; the only thing this class adds is the ValueOnly | ᜏ flag combination, which
        /// every function class here passes in the same way.
        /// </summary>
        internal PriceFunction(global::CalculationEngine A_0, BondFunctions.Criteria.CriteriaOperator A_1, BondFunctions.Expression[] A_2, BondFunctions.Expression A_3, bool A_4) : base(A_0, A_1, BondFunctions.FunctionFlags.ValueOnly | BondFunctions.FunctionFlags.ᜏ, A_2, A_3, A_4)
        {
        }
        /// <summary>
        /// Delegates to EvaluateAsDoubleValue, so when the argument-count check fails, target still
        /// receives 0.0 rather than being left unwritten.
        /// </summary>
        internal override void Evaluate(ref global::CalculationEngine.EvalState builder, BondFunctions.Operand target)
        {
            target.SetNumber(this.EvaluateAsDoubleValue(ref builder));
        }
        /// <summary>
        /// Frames index through index+5 supply settlement, maturity, rate, yieldRate, redemption
        /// and frequency in that order; frame index+6 is read for basis only when ᜍ() returns 7,
        /// and otherwise basis is 0.
        /// </summary>
        internal override void EvaluateAt(ref global::CalculationEngine.EvalState builder, int index, BondFunctions.NumericResult sink)
        {
            // When the count is rejected or builder already holds an error, nothing is written to
            // sink.
            if (this.CheckCountRange(ref builder, 6, 7) && !builder.HasError())
            {
                // Dates, frequency and basis are read with ReadIntValue and the three rate and
                // amount slots with ReadNumberValue; all the arguments are evaluated before
                // CalculatePrice runs, so an error recorded while reading them is seen by its
                // HasError check.
                sink.SetNumber(this.CalculatePrice(ref builder, this.ReadIntValue(ref builder, builder.GetFrames()[index]), this.ReadIntValue(ref builder, builder.GetFrames()[index + 1]), this.ReadNumberValue(ref builder, builder.GetFrames()[index + 2]), this.ReadNumberValue(ref builder, builder.GetFrames()[index + 3]), this.ReadNumberValue(ref builder, builder.GetFrames()[index + 4]), this.ReadIntValue(ref builder, builder.GetFrames()[index + 5]), this.ᜍ() == 7 ? this.ReadIntValue(ref builder, builder.GetFrames()[index + 6]) : 0));
            }
        }
        /// <summary>
        /// Uses the same argument order as EvaluateAt but takes the values from this.Arguments;
        /// both failure paths end in builder.WriteError, so result gets either a number or the
        /// error.
        /// </summary>
        internal override void EvaluateAsRecord(ref global::CalculationEngine.EvalState builder, ref Worksheet2.ValueSink result)
        {
            if (this.CheckCountRange(ref builder, 6, 7))
            {
                // This check runs before any argument is read; if reading records an error,
                // CalculatePrice sees it and returns 0.0, and that is the value SetNumber
                // receives.
                if (!builder.HasError())
                {
                    result.SetNumber(ref builder, this.CalculatePrice(ref builder, this.ReadInt(ref builder, this.Arguments[0]), this.ReadInt(ref builder, this.Arguments[1]), this.ReadNumber(ref builder, this.Arguments[2]), this.ReadNumber(ref builder, this.Arguments[3]), this.ReadNumber(ref builder, this.Arguments[4]), this.ReadInt(ref builder, this.Arguments[5]), this.ᜍ() == 7 ? this.ReadInt(ref builder, this.Arguments[6]) : 0));
                }
                else
                {
                    builder.WriteError(ref result);
                }
            }
            else
            {
                builder.WriteError(ref result);
            }
        }
        /// <summary>
        /// Returns 0.0 when CheckCountRange rejects the count, the same value CalculatePrice
        /// returns on any error, so the value alone does not tell the two apart.
        /// </summary>
        internal override double EvaluateAsDoubleValue(ref global::CalculationEngine.EvalState builder)
        {
            if (this.CheckCountRange(ref builder, 6, 7))
            {
                return this.CalculatePrice(ref builder, this.ReadInt(ref builder, this.Arguments[0]), this.ReadInt(ref builder, this.Arguments[1]), this.ReadNumber(ref builder, this.Arguments[2]), this.ReadNumber(ref builder, this.Arguments[3]), this.ReadNumber(ref builder, this.Arguments[4]), this.ReadInt(ref builder, this.Arguments[5]), this.ᜍ() == 7 ? this.ReadInt(ref builder, this.Arguments[6]) : 0);
            }
            return 0.0;
        }
        /// <summary>
        /// Checks the inputs, builds the schedule and prices from yieldRate; every failure either
        /// records ValueError.Num or keeps an earlier error, and returns 0.0.
        /// </summary>
        internal double CalculatePrice(ref global::CalculationEngine.EvalState builder, int settlement, int maturity, double rate, double yieldRate, double redemption, int frequency, int basis)
        {
            // An error already in builder, including one raised while reading the arguments, skips
            // straight to the final return 0.0 without recording a new error.
            if (!builder.HasError())
            {
                bool use1904 = this.FlagValue();
                // Rejected with #NUM: a date outside the range for the use1904 setting, settlement
                // not strictly before maturity, a negative rate, redemption of zero or less, a
                // frequency other than 1, 2 or 4 (3 is excluded explicitly), and a basis outside
                // 0..4. For example, settlement and maturity both equal to 45000 fail the
                // settlement >= maturity test. yieldRate itself is not range-checked.
                if (!global::DateValue.IsInDateRange(settlement, use1904) || !global::DateValue.IsInDateRange(maturity, use1904) || settlement >= maturity || rate < 0.0 || redemption <= 0.0 || frequency < 1 || frequency > 4 || frequency == 3 || basis < 0 || basis > 4)
                {
                    builder.SetError(SpreadsheetGear.ValueError.Num);
                }
                else
                {
                    // The schedule starts as the default struct, is filled through the ref
                    // parameter, and is only read after BuildCouponSchedule returns true.
                    BondFunctions.CouponSchedule schedule = default(BondFunctions.CouponSchedule);
                    // A false return is reported as #NUM below rather than pricing with an
                    // unfilled schedule.
                    if (this.BuildCouponSchedule(ref builder, settlement, maturity, frequency, basis, ref schedule))
                    {
                        // PriceFromYield is the virtual override, which for this class forwards to
                        // PriceFromYieldCore.
                        double price = this.PriceFromYield(ref builder, rate, yieldRate, redemption, ref schedule);
                        // The price goes through NumericUnaryFunction.Checked along with builder
                        // before it is returned.
                        return NumericUnaryFunction.Checked(ref builder, price);
                    }
                    builder.SetError(SpreadsheetGear.ValueError.Num);
                }
            }
            return 0.0;
        }
        /// <summary>
        /// Discounts a coupon stream on a face of 100 plus redemption. coupon and periodYield are
        /// the annual rate and yield divided by schedule.ᜀ(): with rate 0.06 and ᜀ() of 2, each
        /// coupon flow is 100 * 0.03 = 3.0. Both branches subtract that coupon times ᜁ().
        /// </summary>
        internal static double PriceFromYieldCore(ref global::CalculationEngine.EvalState builder, double rate, double yieldRate, double redemption, ref BondFunctions.CouponSchedule schedule)
        {
            double price = 0.0;
            double coupon = rate / (double)schedule.ᜀ();
            double periodYield = yieldRate / (double)schedule.ᜀ();
            // When ᜃ() exceeds 1 the flows are discounted one by one; otherwise the closed form in
            // the else branch is used.
            if (schedule.ᜃ() > 1)
            {
                for (int period = 0; period < schedule.ᜃ(); period++)
                {
                    // Each coupon is divided by DoubleBits.ᜁ of (1 + periodYield) and period +
                    // ᜂ(); the loop starts at 0, so the second argument begins at ᜂ() and rises by
                    // one per iteration.
                    price += (100.0 * coupon) / global::DoubleBits.ᜁ(1.0 + periodYield, period + schedule.ᜂ());
                }
                // Redemption uses ᜃ() - 1 + ᜂ(), the same second argument as the last loop
                // iteration, so it is discounted together with the final coupon.
                price += redemption / global::DoubleBits.ᜁ(1.0 + periodYield, schedule.ᜃ() - 1 + schedule.ᜂ()) - (100.0 * coupon) * schedule.ᜁ();
            }
            else
            {
                // Closed form: (redemption + one coupon) / (1 + ᜂ() * yieldRate / ᜀ()), less ᜁ()
                // times one coupon. With redemption 100, rate 0.06, yieldRate 0.08, ᜀ() 2, ᜂ() 1
                // and ᜁ() 0, this gives 103 / 1.04 = 99.038.
                price = ((redemption + (100.0 * rate) / (double)schedule.ᜀ()) / (1.0 + (schedule.ᜂ() * yieldRate) / (double)schedule.ᜀ())) - schedule.ᜁ() * 100.0 * rate / (double)schedule.ᜀ();
            }
            return price;
        }
        /// <summary>
        /// Forwards to the static core; YieldFunction's override calls the same core, so editing
        /// PriceFromYieldCore affects both classes.
        /// </summary>
        internal override double PriceFromYield(ref global::CalculationEngine.EvalState builder, double rate, double yieldRate, double redemption, ref BondFunctions.CouponSchedule schedule)
        {
            return BondFunctions.PriceFunction.PriceFromYieldCore(ref builder, rate, yieldRate, redemption, ref schedule);
        }
    }
    /// <summary>
    /// Bond yield for a security with regular coupon periods. A single remaining period is solved
    ///  directly, otherwise the yield is found iteratively from the price.
    /// </summary>
    internal
class YieldFunction : BondFunctions.BondCalculator
    {
        /// <summary>
        /// Passes the same flag combination to the base as PriceFunction.
        /// </summary>
        internal YieldFunction(global::CalculationEngine A_0, BondFunctions.Criteria.CriteriaOperator A_1, BondFunctions.Expression[] A_2, BondFunctions.Expression A_3, bool A_4) : base(A_0, A_1, BondFunctions.FunctionFlags.ValueOnly | BondFunctions.FunctionFlags.ᜏ, A_2, A_3, A_4)
        {
        }
        /// <summary>
        /// Delegates to EvaluateAsDoubleValue, so a rejected count still stores 0.0 in target.
        /// </summary>
        internal override void Evaluate(ref global::CalculationEngine.EvalState builder, BondFunctions.Operand target)
        {
            target.SetNumber(this.EvaluateAsDoubleValue(ref builder));
        }
        /// <summary>
        /// Uses the same frame layout as PriceFunction.EvaluateAt, except that frame index+3
        /// carries price instead of yieldRate; nothing is written to sink when the count fails or
        /// an error is present.
        /// </summary>
        internal override void EvaluateAt(ref global::CalculationEngine.EvalState builder, int index, BondFunctions.NumericResult sink)
        {
            if (this.CheckCountRange(ref builder, 6, 7) && !builder.HasError())
            {
                sink.SetNumber(this.CalculateYield(ref builder, this.ReadIntValue(ref builder, builder.GetFrames()[index]), this.ReadIntValue(ref builder, builder.GetFrames()[index + 1]), this.ReadNumberValue(ref builder, builder.GetFrames()[index + 2]), this.ReadNumberValue(ref builder, builder.GetFrames()[index + 3]), this.ReadNumberValue(ref builder, builder.GetFrames()[index + 4]), this.ReadIntValue(ref builder, builder.GetFrames()[index + 5]), this.ᜍ() == 7 ? this.ReadIntValue(ref builder, builder.GetFrames()[index + 6]) : 0));
            }
        }
        /// <summary>
        /// A rejected count or an error already present before reading writes the error to result;
        /// otherwise the computed yield is written.
        /// </summary>
        internal override void EvaluateAsRecord(ref global::CalculationEngine.EvalState builder, ref Worksheet2.ValueSink result)
        {
            if (this.CheckCountRange(ref builder, 6, 7))
            {
                if (!builder.HasError())
                {
                    result.SetNumber(ref builder, this.CalculateYield(ref builder, this.ReadInt(ref builder, this.Arguments[0]), this.ReadInt(ref builder, this.Arguments[1]), this.ReadNumber(ref builder, this.Arguments[2]), this.ReadNumber(ref builder, this.Arguments[3]), this.ReadNumber(ref builder, this.Arguments[4]), this.ReadInt(ref builder, this.Arguments[5]), this.ᜍ() == 7 ? this.ReadInt(ref builder, this.Arguments[6]) : 0));
                }
                else
                {
                    builder.WriteError(ref result);
                }
            }
            else
            {
                builder.WriteError(ref result);
            }
        }
        /// <summary>
        /// Returns 0.0 when CheckCountRange rejects the argument count.
        /// </summary>
        internal override double EvaluateAsDoubleValue(ref global::CalculationEngine.EvalState builder)
        {
            if (this.CheckCountRange(ref builder, 6, 7))
            {
                return this.CalculateYield(ref builder, this.ReadInt(ref builder, this.Arguments[0]), this.ReadInt(ref builder, this.Arguments[1]), this.ReadNumber(ref builder, this.Arguments[2]), this.ReadNumber(ref builder, this.Arguments[3]), this.ReadNumber(ref builder, this.Arguments[4]), this.ReadInt(ref builder, this.Arguments[5]), this.ᜍ() == 7 ? this.ReadInt(ref builder, this.Arguments[6]) : 0);
            }
            return 0.0;
        }
        /// <summary>
        /// Follows PriceFunction.CalculatePrice in its checks and schedule building, and adds price
        /// &lt;= 0.0 to the #NUM conditions because price / 100 forms the denominator of the direct
        /// formula below.
        /// </summary>
        internal double CalculateYield(ref global::CalculationEngine.EvalState builder, int settlement, int maturity, double rate, double price, double redemption, int frequency, int basis)
        {
            if (!builder.HasError())
            {
                bool use1904 = this.FlagValue();
                if (!global::DateValue.IsInDateRange(settlement, use1904) || !global::DateValue.IsInDateRange(maturity, use1904) || settlement >= maturity || rate < 0.0 || redemption <= 0.0 || price <= 0.0 || frequency < 1 || frequency > 4 || frequency == 3 || basis < 0 || basis > 4)
                {
                    builder.SetError(SpreadsheetGear.ValueError.Num);
                }
                else
                {
                    BondFunctions.CouponSchedule schedule = default(BondFunctions.CouponSchedule);
                    if (this.BuildCouponSchedule(ref builder, settlement, maturity, frequency, basis, ref schedule))
                    {
                        double yieldRate = 0.0;
                        // A ᜃ() of at most 1 uses the closed form; larger values go to
                        // YieldFromPrice along with rate, price, redemption and the filled
                        // schedule.
                        if (schedule.ᜃ() <= 1)
                        {
                            double coupon = rate / (double)schedule.ᜀ();
                            // Inverts the closed-form price: with d = price/100 + ᜁ() * coupon,
                            // the yield is (redemption/100 + coupon - d) * (frequency / ᜂ()) / d.
                            // Continuing PriceFunction's example (price 99.038, coupon 0.03,
                            // frequency 2, ᜂ() 1, ᜁ() 0): (1 + 0.03 - 0.99038) * 2 / 0.99038 =
                            // 0.0800, which recovers the 0.08 yield.
                            yieldRate = (redemption / 100.0 + coupon - (price / 100.0 + schedule.ᜁ() * coupon)) * (frequency / schedule.ᜂ()) / (price / 100.0 + schedule.ᜁ() * coupon);
                        }
                        else
                        {
                            yieldRate = this.YieldFromPrice(ref builder, rate, price, redemption, ref schedule);
                        }
                        // Both branches pass through NumericUnaryFunction.Checked before
                        // returning.
                        return NumericUnaryFunction.Checked(ref builder, yieldRate);
                    }
                    builder.SetError(SpreadsheetGear.ValueError.Num);
                }
            }
            return 0.0;
        }
        /// <summary>
        /// Reuses PriceFunction's core, so this class prices with the same formula as the
        /// regular-period price function.
        /// </summary>
        internal override double PriceFromYield(ref global::CalculationEngine.EvalState builder, double rate, double yieldRate, double redemption, ref BondFunctions.CouponSchedule schedule)
        {
            return BondFunctions.PriceFunction.PriceFromYieldCore(ref builder, rate, yieldRate, redemption, ref schedule);
        }
    }
    /// <summary>
    /// Bond price for a security with an odd first period.
    /// </summary>
    internal
class OddFPriceFunction : BondFunctions.BondCalculator
    {
        /// <summary>
        /// Passes the same flag combination to the base as the other function classes.
        /// </summary>
        internal OddFPriceFunction(global::CalculationEngine A_0, BondFunctions.Criteria.CriteriaOperator A_1, BondFunctions.Expression[] A_2, BondFunctions.Expression A_3, bool A_4) : base(A_0, A_1, BondFunctions.FunctionFlags.ValueOnly | BondFunctions.FunctionFlags.ᜏ, A_2, A_3, A_4)
        {
        }
        internal override void Evaluate(ref global::CalculationEngine.EvalState builder, BondFunctions.Operand target)
        {
            target.SetNumber(this.EvaluateAsDoubleValue(ref builder));
        }
        /// <summary>
        /// Takes eight or nine arguments: frames index to index+3 are read as integer dates
        /// (settlement, maturity, issue, firstCoupon), index+4 to index+6 are rate, yieldRate and
        /// redemption, index+7 is frequency, and index+8 supplies basis only when ᜍ() returns 9.
        /// Nothing is written to sink when the count fails or an error is present.
        /// </summary>
        internal override void EvaluateAt(ref global::CalculationEngine.EvalState builder, int index, BondFunctions.NumericResult sink)
        {
            if (this.CheckCountRange(ref builder, 8, 9) && !builder.HasError())
            {
                sink.SetNumber(this.CalculatePrice(ref builder, this.ReadIntValue(ref builder, builder.GetFrames()[index]), this.ReadIntValue(ref builder, builder.GetFrames()[index + 1]), this.ReadIntValue(ref builder, builder.GetFrames()[index + 2]), this.ReadIntValue(ref builder, builder.GetFrames()[index + 3]), this.ReadNumberValue(ref builder, builder.GetFrames()[index + 4]), this.ReadNumberValue(ref builder, builder.GetFrames()[index + 5]), this.ReadNumberValue(ref builder, builder.GetFrames()[index + 6]), this.ReadIntValue(ref builder, builder.GetFrames()[index + 7]), this.ᜍ() == 9 ? this.ReadIntValue(ref builder, builder.GetFrames()[index + 8]) : 0));
            }
        }
        /// <summary>
        /// Reads the same order from this.Arguments; a rejected count or an existing error writes
        /// the error to result.
        /// </summary>
        internal override void EvaluateAsRecord(ref global::CalculationEngine.EvalState builder, ref Worksheet2.ValueSink result)
        {
            if (this.CheckCountRange(ref builder, 8, 9))
            {
                if (!builder.HasError())
                {
                    result.SetNumber(ref builder, this.CalculatePrice(ref builder, this.ReadInt(ref builder, this.Arguments[0]), this.ReadInt(ref builder, this.Arguments[1]), this.ReadInt(ref builder, this.Arguments[2]), this.ReadInt(ref builder, this.Arguments[3]), this.ReadNumber(ref builder, this.Arguments[4]), this.ReadNumber(ref builder, this.Arguments[5]), this.ReadNumber(ref builder, this.Arguments[6]), this.ReadInt(ref builder, this.Arguments[7]), this.ᜍ() == 9 ? this.ReadInt(ref builder, this.Arguments[8]) : 0));
                }
                else
                {
                    builder.WriteError(ref result);
                }
            }
            else
            {
                builder.WriteError(ref result);
            }
        }
        /// <summary>
        /// Returns 0.0 when CheckCountRange rejects the argument count.
        /// </summary>
        internal override double EvaluateAsDoubleValue(ref global::CalculationEngine.EvalState builder)
        {
            if (this.CheckCountRange(ref builder, 8, 9))
            {
                return this.CalculatePrice(ref builder, this.ReadInt(ref builder, this.Arguments[0]), this.ReadInt(ref builder, this.Arguments[1]), this.ReadInt(ref builder, this.Arguments[2]), this.ReadInt(ref builder, this.Arguments[3]), this.ReadNumber(ref builder, this.Arguments[4]), this.ReadNumber(ref builder, this.Arguments[5]), this.ReadNumber(ref builder, this.Arguments[6]), this.ReadInt(ref builder, this.Arguments[7]), this.ᜍ() == 9 ? this.ReadInt(ref builder, this.Arguments[8]) : 0);
            }
            return 0.0;
        }
        /// <summary>
        /// Follows the same flow as PriceFunction.CalculatePrice, but also takes issue and
        /// firstCoupon and uses the BuildCouponSchedule overload that accepts them.
        /// </summary>
        internal double CalculatePrice(ref global::CalculationEngine.EvalState builder, int settlement, int maturity, int issue, int firstCoupon, double rate, double yieldRate, double redemption, int frequency, int basis)
        {
            if (!builder.HasError())
            {
                bool use1904 = this.FlagValue();
                // All four dates must be in range and in strictly increasing order, issue <
                // settlement < firstCoupon < maturity; for example, issue equal to settlement is
                // rejected. The rate, redemption, frequency and basis rules match PriceFunction's.
                if (!global::DateValue.IsInDateRange(settlement, use1904) || !global::DateValue.IsInDateRange(maturity, use1904) || !global::DateValue.IsInDateRange(issue, use1904) || !global::DateValue.IsInDateRange(firstCoupon, use1904) || issue >= settlement || settlement >= firstCoupon || firstCoupon >= maturity || rate < 0.0 || redemption <= 0.0 || frequency < 1 || frequency > 4 || frequency == 3 || basis < 0 || basis > 4)
                {
                    builder.SetError(SpreadsheetGear.ValueError.Num);
                }
                else
                {
                    BondFunctions.CouponSchedule schedule = default(BondFunctions.CouponSchedule);
                    if (this.BuildCouponSchedule(ref builder, settlement, maturity, issue, firstCoupon, frequency, basis, ref schedule))
                    {
                        double price = this.PriceFromYield(ref builder, rate, yieldRate, redemption, ref schedule);
                        return NumericUnaryFunction.Checked(ref builder, price);
                    }
                    builder.SetError(SpreadsheetGear.ValueError.Num);
                }
            }
            return 0.0;
        }
        /// <summary>
        /// Discounts coupons and redemption as PriceFunction's core does, and also adds a term of
        /// 100 * coupon * ᜄ() discounted at ᜂ() alone, then subtracts 100 * coupon * ᜁ(). Which
        /// branch runs depends on whether ᜅ() equals 1.
        /// </summary>
        internal static double PriceFromYieldCore(ref global::CalculationEngine.EvalState builder, double rate, double yieldRate, double redemption, 
        ref BondFunctions.CouponSchedule schedule)
        {
            double price = 0.0;
            double coupon = rate / (double)schedule.ᜀ();
            double periodYield = yieldRate / (double)schedule.ᜀ();
            int period;
            if (schedule.ᜅ() == 1)
            {
                // This loop starts at 1 rather than 0, so the first coupon's second argument to
                // DoubleBits.ᜁ is 1 + ᜂ(), and redemption's ᜃ() + ᜂ() matches the last iteration.
                // With ᜃ() of 3 and ᜂ() of 0.4, the coupons use 1.4, 2.4 and 3.4, redemption uses
                // 3.4 and the ᜄ() term uses 0.4.
                for (period = 1; period <= schedule.ᜃ(); period++)
                {
                    price += (100.0 * coupon) / global::DoubleBits.ᜁ(1.0 + periodYield, period + schedule.ᜂ());
                }
                price += redemption / global::DoubleBits.ᜁ(1.0 + periodYield, schedule.ᜃ() + schedule.ᜂ()) + (100.0 * coupon * schedule.ᜄ()) / global::DoubleBits.ᜁ(1.0 + periodYield, schedule.ᜂ()) - (100.0 * coupon) * schedule.ᜁ();
            }
            else
            {
                // When ᜅ() is not 1, every second argument, including those for redemption and the
                // ᜄ() term, is shifted by ᜆ(); apart from that shift the two branches are the
                // same.
                for (period = 1; period <= schedule.ᜃ(); period++)
                {
                    price += (100.0 * coupon) / global::DoubleBits.ᜁ(1.0 + periodYield, period + schedule.ᜆ() + schedule.ᜂ());
                }
                price += redemption / global::DoubleBits.ᜁ(1.0 + periodYield, schedule.ᜃ() + schedule.ᜆ() + schedule.ᜂ()) + (100.0 * coupon * schedule.ᜄ()) / global::DoubleBits.ᜁ(1.0 + periodYield, schedule.ᜆ() + schedule.ᜂ()) - (100.0 * coupon) * schedule.ᜁ();
            }
            return price;
        }
        /// <summary>
        /// Forwards to this class's own core, not PriceFunction's.
        /// </summary>
        internal override double PriceFromYield(ref global::CalculationEngine.EvalState builder, double rate, double yieldRate, double redemption, ref BondFunctions.CouponSchedule schedule)
        {
            return BondFunctions.OddFPriceFunction.PriceFromYieldCore(ref builder, rate, yieldRate, redemption, ref schedule);
        }
    }
    /// <summary>
    /// Bond yield for a security with an odd first period, found iteratively from the price.
    /// </summary>
    internal
class OddFYieldFunction : BondFunctions.BondCalculator
    {
        /// <summary>
        /// Passes the same flag combination to the base as the other function classes.
        /// </summary>
        internal OddFYieldFunction(global::CalculationEngine A_0, BondFunctions.Criteria.CriteriaOperator A_1, BondFunctions.Expression[] A_2, BondFunctions.Expression A_3, bool A_4) : base(A_0, A_1, BondFunctions.FunctionFlags.ValueOnly | BondFunctions.FunctionFlags.ᜏ, A_2, A_3, A_4)
        {
        }
        internal override void Evaluate(ref global::CalculationEngine.EvalState builder, BondFunctions.Operand target)
        {
            target.SetNumber(this.EvaluateAsDoubleValue(ref builder));
        }
        /// <summary>
        /// Uses the argument layout of OddFPriceFunction.EvaluateAt, with price in frame index+5 in
        /// place of yieldRate; nothing is written to sink on a rejected count or an existing error.
        /// </summary>
        internal override void EvaluateAt(ref global::CalculationEngine.EvalState builder, int index, BondFunctions.NumericResult sink)
        {
            if (this.CheckCountRange(ref builder, 8, 9) && !builder.HasError())
            {
                sink.SetNumber(this.CalculateYield(ref builder, this.ReadIntValue(ref builder, builder.GetFrames()[index]), this.ReadIntValue(ref builder, builder.GetFrames()[index + 1]), this.ReadIntValue(ref builder, builder.GetFrames()[index + 2]), this.ReadIntValue(ref builder, builder.GetFrames()[index + 3]), this.ReadNumberValue(ref builder, builder.GetFrames()[index + 4]), this.ReadNumberValue(ref builder, builder.GetFrames()[index + 5]), this.ReadNumberValue(ref builder, builder.GetFrames()[index + 6]), this.ReadIntValue(ref builder, builder.GetFrames()[index + 7]), this.ᜍ() == 9 ? this.ReadIntValue(ref builder, builder.GetFrames()[index + 8]) : 0));
            }
        }
        /// <summary>
        /// A rejected count, or an error present before any argument is read, writes the error to
        /// result.
        /// </summary>
        internal override void EvaluateAsRecord(ref global::CalculationEngine.EvalState builder, ref Worksheet2.ValueSink result)
        {
            if (this.CheckCountRange(ref builder, 8, 9))
            {
                if (!builder.HasError())
                {
                    result.SetNumber(ref builder, this.CalculateYield(ref builder, this.ReadInt(ref builder, this.Arguments[0]), this.ReadInt(ref builder, this.Arguments[1]), this.ReadInt(ref builder, this.Arguments[2]), this.ReadInt(ref builder, this.Arguments[3]), this.ReadNumber(ref builder, this.Arguments[4]), this.ReadNumber(ref builder, this.Arguments[5]), this.ReadNumber(ref builder, this.Arguments[6]), this.ReadInt(ref builder, this.Arguments[7]), this.ᜍ() == 9 ? this.ReadInt(ref builder, this.Arguments[8]) : 0));
                }
                else
                {
                    builder.WriteError(ref result);
                }
            }
            else
            {
                builder.WriteError(ref result);
            }
        }
        /// <summary>
        /// Returns 0.0 when CheckCountRange rejects the argument count.
        /// </summary>
        internal override double EvaluateAsDoubleValue(ref global::CalculationEngine.EvalState builder)
        {
            if (this.CheckCountRange(ref builder, 8, 9))
            {
                return this.CalculateYield(ref builder, this.ReadInt(ref builder, this.Arguments[0]), this.ReadInt(ref builder, this.Arguments[1]), this.ReadInt(ref builder, this.Arguments[2]), this.ReadInt(ref builder, this.Arguments[3]), this.ReadNumber(ref builder, this.Arguments[4]), this.ReadNumber(ref builder, this.Arguments[5]), this.ReadNumber(ref builder, this.Arguments[6]), this.ReadInt(ref builder, this.Arguments[7]), this.ᜍ() == 9 ? this.ReadInt(ref builder, this.Arguments[8]) : 0);
            }
            return 0.0;
        }
        /// <summary>
        /// Applies the checks of OddFPriceFunction.CalculatePrice plus price &lt;= 0.0. Unlike
        /// YieldFunction there is no closed-form branch, so every valid input goes to
        /// YieldFromPrice.
        /// </summary>
        internal double CalculateYield(ref global::CalculationEngine.EvalState builder, int settlement, int maturity, int issue, int firstCoupon, double rate, double price, double redemption, int frequency, int basis)
        {
            if (!builder.HasError())
            {
                bool use1904 = this.FlagValue();
                if (!global::DateValue.IsInDateRange(settlement, use1904) || !global::DateValue.IsInDateRange(maturity, use1904) || !global::DateValue.IsInDateRange(issue, use1904) || !global::DateValue.IsInDateRange(firstCoupon, use1904) || issue >= settlement || settlement >= firstCoupon || firstCoupon >= maturity || rate < 0.0 || redemption <= 0.0 || price <= 0.0 || frequency < 1 || frequency > 4 || frequency == 3 || basis < 0 || basis > 4)
                {
                    builder.SetError(SpreadsheetGear.ValueError.Num);
                }
                else
                {
                    BondFunctions.CouponSchedule schedule = default(BondFunctions.CouponSchedule);
                    if (this.BuildCouponSchedule(ref builder, settlement, maturity, issue, firstCoupon, frequency, basis, ref schedule))
                    {
                        double yieldRate = 0.0;
                        yieldRate = this.YieldFromPrice(ref builder, rate, price, redemption, ref schedule);
                        return NumericUnaryFunction.Checked(ref builder, yieldRate);
                    }
                    builder.SetError(SpreadsheetGear.ValueError.Num);
                }
            }
            return 0.0;
        }
        /// <summary>
        /// Pairs this class with OddFPriceFunction's core, so the odd-first price and yield classes
        /// share one discounting formula.
        /// </summary>
        internal override double PriceFromYield(ref global::CalculationEngine.EvalState builder, double rate, double yieldRate, double redemption, ref BondFunctions.CouponSchedule schedule)
        {
            return BondFunctions.OddFPriceFunction.PriceFromYieldCore(ref builder, rate, yieldRate, redemption, ref schedule);
        }
    }
    /// <summary>
    /// Bond price for a security with an odd last period.
    /// </summary>
    internal
partial class OddLYieldFunction : BondFunctions.BondCalculator
    {
        /// <summary>
        /// Passes the same flag combination to the base as the other function classes.
        /// </summary>
        internal OddLYieldFunction(global::CalculationEngine A_0, BondFunctions.Criteria.CriteriaOperator A_1, BondFunctions.Expression[] A_2, BondFunctions.Expression A_3, 
        bool A_4) : base(A_0, A_1, BondFunctions.FunctionFlags.ValueOnly | BondFunctions.FunctionFlags.ᜏ, A_2, A_3, A_4)
        {
        }
        /// <summary>
        /// Delegates to EvaluateAsDoubleValue, so a rejected count still stores its result in
        /// target.
        /// </summary>
        internal override void Evaluate(ref global::CalculationEngine.EvalState builder, BondFunctions.Operand target)
        {
            target.SetNumber(this.EvaluateAsDoubleValue(ref builder));
        }
        /// <summary>
        /// Takes seven or eight arguments: frames index to index+2 are read as integers, index+3 to
        /// index+5 as numbers and index+6 as an integer, while index+7 supplies the last integer
        /// only when ᜍ() returns 8, with 0 passed otherwise. Nothing is written to sink when the
        /// count fails or an error is present.
        /// </summary>
        internal override void EvaluateAt(ref global::CalculationEngine.EvalState builder, int index, BondFunctions.NumericResult sink)
        {
            if (this.CheckCountRange(ref builder, 7, 8) && !builder.HasError())
            {
                sink.SetNumber(this.ComputeSettlementPrice(ref builder, this.ReadIntValue(ref builder, builder.GetFrames()[index]), this.ReadIntValue(ref builder, builder.GetFrames()[index + 1]), this.ReadIntValue(ref builder, builder.GetFrames()[index + 2]), this.ReadNumberValue(ref builder, builder.GetFrames()[index + 3]), this.ReadNumberValue(ref builder, builder.GetFrames()[index + 4]), this.ReadNumberValue(ref builder, builder.GetFrames()[index + 5]), this.ReadIntValue(ref builder, builder.GetFrames()[index + 6]), this.ᜍ() == 8 ? this.ReadIntValue(ref builder, builder.GetFrames()[index + 7]) : 0));
            }
        }
        /// <summary>
        /// Reads the same layout from this.Arguments and passes it to ComputeSettlementPrice; a
        /// rejected count or an existing error writes the error to result instead.
        /// </summary>
        internal override void EvaluateAsRecord(ref global::CalculationEngine.EvalState builder, ref Worksheet2.ValueSink result)
        {
            if (this.CheckCountRange(ref builder, 7, 8))
            {
                // As in the other record entry points, this check runs before any argument is
                // read.
                if (!builder.HasError())
                {
                    result.SetNumber(ref builder, this.ComputeSettlementPrice(ref builder, this.ReadInt(ref builder, this.Arguments[0]), this.ReadInt(ref builder, this.Arguments[1]), this.ReadInt(ref builder, this.Arguments[2]), this.ReadNumber(ref builder, this.Arguments[3]), this.ReadNumber(ref builder, this.Arguments[4]), this.ReadNumber(ref builder, this.Arguments[5]), this.ReadInt(ref builder, this.Arguments[6]), this.ᜍ() == 8 ? this.ReadInt(ref builder, this.Arguments[7]) : 0));
                }
                else
                {
                    builder.WriteError(ref result);
                }
            }
            else
            {
                builder.WriteError(ref result);
            }
        }
    }
}
