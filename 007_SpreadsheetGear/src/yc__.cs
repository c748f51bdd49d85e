using System;

internal partial class BondFunctions
{
    /// Bond price for a security with regular coupon periods.
    /// </summary>
    internal
class RegularBondPrice : BondFunctions.ArgumentEvaluator
    {
        internal RegularBondPrice(global::CalculationEngine A_0, BondFunctions.Criteria.CriteriaOperator A_1, BondFunctions.Expression[] A_2, BondFunctions.Expression A_3, bool A_4) : base(A_0, A_1, BondFunctions.FunctionFlags.ValueOnly | BondFunctions.FunctionFlags.ᜏ, A_2, A_3, A_4)
        {
        }
        internal override void Evaluate(ref global::CalculationEngine.EvalState builder, BondFunctions.Operand target)
        {
            ((BondFunctions.NumericResult)target).ᜁ(this.EvaluateAsDoubleValue(ref builder));
        }
        internal override void EvaluateAt(ref global::CalculationEngine.EvalState builder, int index, BondFunctions.NumericResult sink)
        {
            // Takes six or seven arguments. When only six are given, the basis defaults to 0.
            if (this.ᜁ(ref builder, 6, 7) && !builder.fra())
            {
                sink.ᜁ(this.CalculatePrice(ref builder, this.ᜂ(ref builder, builder.ᜧ()[index]), this.ᜂ(ref builder, builder.ᜧ()[index + 1]), this.ᜄ(ref builder, builder.ᜧ()[index + 2]), this.ᜄ(ref builder, builder.ᜧ()[index + 3]), this.ᜄ(ref builder, builder.ᜧ()[index + 4]), this.ᜂ(ref builder, builder.ᜧ()[index + 5]), this.ᜍ() == 7 ? this.ᜂ(ref builder, builder.ᜧ()[index + 6]) : 0));
            }
        }
        internal override void EvaluateAsRecord(ref global::CalculationEngine.EvalState builder, ref Worksheet2.ValueSink result)
        {
            if (this.ᜁ(ref builder, 6, 7))
            {
                if (!builder.fra())
                {
                    result.ᜀ(ref builder, this.CalculatePrice(ref builder, this.ᜀ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[0]), this.ᜀ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[1]), this.ᜂ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[2]), this.ᜂ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[3]), this.ᜂ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[4]), this.ᜀ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[5]), this.ᜍ() == 7 ? this.ᜀ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[6]) : 0));
                }
                else
                {
                    builder.ᜃ(ref result);
                }
            }
            else
            {
                builder.ᜃ(ref result);
            }
        }
        internal override double EvaluateAsDoubleValue(ref global::CalculationEngine.EvalState builder)
        {
            if (this.ᜁ(ref builder, 6, 7))
            {
                return this.CalculatePrice(ref builder, this.ᜀ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[0]), this.ᜀ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[1]), this.ᜂ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[2]), this.ᜂ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[3]), this.ᜂ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[4]), this.ᜀ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[5]), this.ᜍ() == 7 ? this.ᜀ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[6]) : 0);
            }
            return 0.0;
        }
        internal double CalculatePrice(ref global::CalculationEngine.EvalState builder, int settlement, int maturity, double rate, double yieldRate, double redemption, int frequency, int basis)
        {
            if (!builder.fra())
            {
                bool use1904 = this.ᜀ();
                // Settlement must precede maturity. The rate must be zero or above, the redemption
                // positive, the frequency 1, 2 or 4, and the basis from 0 to 4. Anything else
                // gives #NUM!.
                if (!global::DateValue.ᜁ((double)settlement, use1904) || !global::DateValue.ᜁ((double)maturity, use1904) || settlement >= maturity || rate < 0.0 || redemption <= 0.0 || frequency < 1 || frequency > 4 || frequency == 3 || basis < 0 || basis > 4)
                {
                    builder.ᜀ(SpreadsheetGear.ValueError.Num);
                }
                else
                {
                    BondFunctions.CouponSchedule schedule = default(BondFunctions.CouponSchedule);
                    if (this.BuildCouponSchedule(ref builder, settlement, maturity, frequency, basis, ref schedule))
                    {
                        double price = this.PriceFromYield(ref builder, rate, yieldRate, redemption, ref schedule);
                        return builder.ᜇ(price);
                    }
                    builder.ᜀ(SpreadsheetGear.ValueError.Num);
                }
            }
            return 0.0;
        }
        internal static double PriceFromYieldCore(ref global::CalculationEngine.EvalState builder, double rate, double yieldRate, double redemption, ref BondFunctions.CouponSchedule schedule)
        {
            double price = 0.0;
            // The annual rate and yield are divided by the coupon frequency to give per-period
            // values.
            double coupon = rate / (double)schedule.ᜀ();
            double periodYield = yieldRate / (double)schedule.ᜀ();
            // With more than one period left, each coupon is discounted separately and accrued
            // interest is subtracted. With a single period, the simple-interest formula below is
            // used instead of compounding.
            if (schedule.ᜃ() > 1)
            {
                for (int period = 0; period < schedule.ᜃ(); period++)
                {
                    price += (100.0 * coupon) / global::DoubleBits.ᜁ(1.0 + periodYield, period + schedule.ᜂ());
                }
                // Redemption is discounted over the last coupon's exponent, count-1 plus the
                // fractional first exponent.
                price += redemption / global::DoubleBits.ᜁ(1.0 + periodYield, schedule.ᜃ() - 1 + schedule.ᜂ()) - (100.0 * coupon) * schedule.ᜁ();
            }
            else
            {
                // With one period left, redemption plus the final coupon is discounted at simple
                // interest over the remaining fraction, and accrued interest is then subtracted.
                price = ((redemption + (100.0 * rate) / (double)schedule.ᜀ()) / (1.0 + (schedule.ᜂ() * yieldRate) / (double)schedule.ᜀ())) - schedule.ᜁ() * 100.0 * rate / (double)schedule.ᜀ();
            }
            return price;
        }
        internal override double PriceFromYield(ref global::CalculationEngine.EvalState builder, double rate, double yieldRate, double redemption, ref BondFunctions.CouponSchedule schedule)
        {
            return BondFunctions.RegularBondPrice.PriceFromYieldCore(ref builder, rate, yieldRate, redemption, ref schedule);
        }
    }
    /// <summary>
    /// Bond yield for a security with regular coupon periods. A single remaining period is solved
    ///  directly, otherwise the yield is found iteratively from the price.
    /// </summary>
    internal
class RegularBondYield : BondFunctions.ArgumentEvaluator
    {
        internal RegularBondYield(global::CalculationEngine A_0, BondFunctions.Criteria.CriteriaOperator A_1, BondFunctions.Expression[] A_2, BondFunctions.Expression A_3, bool A_4) : base(A_0, A_1, BondFunctions.FunctionFlags.ValueOnly | BondFunctions.FunctionFlags.ᜏ, A_2, A_3, A_4)
        {
        }
        internal override void Evaluate(ref global::CalculationEngine.EvalState builder, BondFunctions.Operand target)
        {
            ((BondFunctions.NumericResult)target).ᜁ(this.EvaluateAsDoubleValue(ref builder));
        }
        internal override void EvaluateAt(ref global::CalculationEngine.EvalState builder, int index, BondFunctions.NumericResult sink)
        {
            if (this.ᜁ(ref builder, 6, 7) && !builder.fra())
            {
                sink.ᜁ(this.CalculateYield(ref builder, this.ᜂ(ref builder, builder.ᜧ()[index]), this.ᜂ(ref builder, builder.ᜧ()[index + 1]), this.ᜄ(ref builder, builder.ᜧ()[index + 2]), this.ᜄ(ref builder, builder.ᜧ()[index + 3]), this.ᜄ(ref builder, builder.ᜧ()[index + 4]), this.ᜂ(ref builder, builder.ᜧ()[index + 5]), this.ᜍ() == 7 ? this.ᜂ(ref builder, builder.ᜧ()[index + 6]) : 0));
            }
        }
        internal override void EvaluateAsRecord(ref global::CalculationEngine.EvalState builder, ref Worksheet2.ValueSink result)
        {
            if (this.ᜁ(ref builder, 6, 7))
            {
                if (!builder.fra())
                {
                    result.ᜀ(ref builder, this.CalculateYield(ref builder, this.ᜀ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[0]), this.ᜀ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[1]), this.ᜂ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[2]), this.ᜂ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[3]), this.ᜂ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[4]), this.ᜀ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[5]), this.ᜍ() == 7 ? this.ᜀ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[6]) : 0));
                }
                else
                {
                    builder.ᜃ(ref result);
                }
            }
            else
            {
                builder.ᜃ(ref result);
            }
        }
        internal override double EvaluateAsDoubleValue(ref global::CalculationEngine.EvalState builder)
        {
            if (this.ᜁ(ref builder, 6, 7))
            {
                return this.CalculateYield(ref builder, this.ᜀ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[0]), this.ᜀ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[1]), this.ᜂ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[2]), this.ᜂ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[3]), this.ᜂ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[4]), this.ᜀ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[5]), this.ᜍ() == 7 ? this.ᜀ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[6]) : 0);
            }
            return 0.0;
        }
        internal double CalculateYield(ref global::CalculationEngine.EvalState builder, int settlement, int maturity, double rate, double price, double redemption, int frequency, int basis)
        {
            if (!builder.fra())
            {
                bool use1904 = this.ᜀ();
                // Same rules as the price function, plus a price above zero, because the yield
                // formulas divide by it.
                if (!global::DateValue.ᜁ((double)settlement, use1904) || !global::DateValue.ᜁ((double)maturity, use1904) || settlement >= maturity || rate < 0.0 || redemption <= 0.0 || price <= 0.0 || frequency < 1 || frequency > 4 || frequency == 3 || basis < 0 || basis > 4)
                {
                    builder.ᜀ(SpreadsheetGear.ValueError.Num);
                }
                else
                {
                    BondFunctions.CouponSchedule schedule = default(BondFunctions.CouponSchedule);
                    if (this.BuildCouponSchedule(ref builder, settlement, maturity, frequency, basis, ref schedule))
                    {
                        double yieldRate = 0.0;
                        if (schedule.ᜃ() <= 1)
                        {
                            double coupon = rate / (double)schedule.ᜀ();
                            // With one period left, the yield is solved in closed form as the
                            // simple return over the remaining fraction, annualised by
                            // frequency/fraction. Longer schedules need iteration.
                            yieldRate = (redemption / 100.0 + coupon - (price / 100.0 + schedule.ᜁ() * coupon)) * (frequency / schedule.ᜂ()) / (price / 100.0 + schedule.ᜁ() * coupon);
                        }
                        else
                        {
                            yieldRate = this.YieldFromPrice(ref builder, rate, price, redemption, ref schedule);
                        }
                        return builder.ᜇ(yieldRate);
                    }
                    builder.ᜀ(SpreadsheetGear.ValueError.Num);
                }
            }
            return 0.0;
        }
        internal override double PriceFromYield(ref global::CalculationEngine.EvalState builder, double rate, double yieldRate, double redemption, ref BondFunctions.CouponSchedule schedule)
        {
            return BondFunctions.RegularBondPrice.PriceFromYieldCore(ref builder, rate, yieldRate, redemption, ref schedule);
        }
    }
    /// <summary>
    /// Bond price for a security with an odd first period.
    /// </summary>
    internal
class OddFirstBondPrice : BondFunctions.ArgumentEvaluator
    {
        internal OddFirstBondPrice(global::CalculationEngine A_0, BondFunctions.Criteria.CriteriaOperator A_1, BondFunctions.Expression[] A_2, BondFunctions.Expression A_3, bool A_4) : base(A_0, A_1, BondFunctions.FunctionFlags.ValueOnly | BondFunctions.FunctionFlags.ᜏ, A_2, A_3, A_4)
        {
        }
        internal override void Evaluate(ref global::CalculationEngine.EvalState builder, BondFunctions.Operand target)
        {
            ((BondFunctions.NumericResult)target).ᜁ(this.EvaluateAsDoubleValue(ref builder));
        }
        internal override void EvaluateAt(ref global::CalculationEngine.EvalState builder, int index, BondFunctions.NumericResult sink)
        {
            // Takes eight or nine arguments. When only eight are given, the basis defaults to 0.
            if (this.ᜁ(ref builder, 8, 9) && !builder.fra())
            {
                sink.ᜁ(this.CalculatePrice(ref builder, this.ᜂ(ref builder, builder.ᜧ()[index]), this.ᜂ(ref builder, builder.ᜧ()[index + 1]), this.ᜂ(ref builder, builder.ᜧ()[index + 2]), this.ᜂ(ref builder, builder.ᜧ()[index + 3]), this.ᜄ(ref builder, builder.ᜧ()[index + 4]), this.ᜄ(ref builder, builder.ᜧ()[index + 5]), this.ᜄ(ref builder, builder.ᜧ()[index + 6]), this.ᜂ(ref builder, builder.ᜧ()[index + 7]), this.ᜍ() == 9 ? this.ᜂ(ref builder, builder.ᜧ()[index + 8]) : 0));
            }
        }
        internal override void EvaluateAsRecord(ref global::CalculationEngine.EvalState builder, ref Worksheet2.ValueSink result)
        {
            if (this.ᜁ(ref builder, 8, 9))
            {
                if (!builder.fra())
                {
                    result.ᜀ(ref builder, this.CalculatePrice(ref builder, this.ᜀ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[0]), this.ᜀ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[1]), this.ᜀ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[2]), this.ᜀ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[3]), this.ᜂ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[4]), this.ᜂ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[5]), this.ᜂ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[6]), this.ᜀ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[7]), this.ᜍ() == 9 ? this.ᜀ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[8]) : 0));
                }
                else
                {
                    builder.ᜃ(ref result);
                }
            }
            else
            {
                builder.ᜃ(ref result);
            }
        }
        internal override double EvaluateAsDoubleValue(ref global::CalculationEngine.EvalState builder)
        {
            if (this.ᜁ(ref builder, 8, 9))
            {
                return this.CalculatePrice(ref builder, this.ᜀ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[0]), this.ᜀ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[1]), this.ᜀ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[2]), this.ᜀ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[3]), this.ᜂ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[4]), this.ᜂ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[5]), this.ᜂ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[6]), this.ᜀ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[7]), this.ᜍ() == 9 ? this.ᜀ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[8]) : 0);
            }
            return 0.0;
        }
        internal double CalculatePrice(ref global::CalculationEngine.EvalState builder, int settlement, int maturity, int issue, int firstCoupon, double rate, double yieldRate, double redemption, int frequency, int basis)
        {
            if (!builder.fra())
            {
                bool use1904 = this.ᜀ();
                // The dates must run issue < settlement < first coupon < maturity. Otherwise the
                // odd first period cannot be laid out.
                if (!global::DateValue.ᜁ((double)settlement, use1904) || !global::DateValue.ᜁ((double)maturity, use1904) || !global::DateValue.ᜁ((double)issue, use1904) || !global::DateValue.ᜁ((double)firstCoupon, use1904) || issue >= settlement || settlement >= firstCoupon || firstCoupon >= maturity || rate < 0.0 || redemption <= 0.0 || frequency < 1 || frequency > 4 || frequency == 3 || basis < 0 || basis > 4)
                {
                    builder.ᜀ(SpreadsheetGear.ValueError.Num);
                }
                else
                {
                    BondFunctions.CouponSchedule schedule = default(BondFunctions.CouponSchedule);
                    if (this.BuildCouponSchedule(ref builder, settlement, maturity, issue, firstCoupon, frequency, basis, ref schedule))
                    {
                        double price = this.PriceFromYield(ref builder, rate, yieldRate, redemption, ref schedule);
                        return builder.ᜇ(price);
                    }
                    builder.ᜀ(SpreadsheetGear.ValueError.Num);
                }
            }
            return 0.0;
        }
        internal static double PriceFromYieldCore(ref global::CalculationEngine.EvalState builder, double rate, double yieldRate, double redemption, 
        ref BondFunctions.CouponSchedule schedule)
        {
            double price = 0.0;
            double coupon = rate / (double)schedule.ᜀ();
            double periodYield = yieldRate / (double)schedule.ᜀ();
            int period;
            // A first period of exactly one quasi-period discounts from the settlement fraction
            // alone. A long first period also shifts the exponents by the whole quasi-periods
            // between the next coupon and the first coupon.
            if (schedule.ᜅ() == 1)
            {
                for (period = 1; period <= schedule.ᜃ(); period++)
                {
                    price += (100.0 * coupon) / global::DoubleBits.ᜁ(1.0 + periodYield, period + schedule.ᜂ());
                }
                // The odd first coupon is scaled by the period fraction and discounted to the
                // first coupon date. Accrued interest over the odd period is subtracted.
                price += redemption / global::DoubleBits.ᜁ(1.0 + periodYield, schedule.ᜃ() + schedule.ᜂ()) + (100.0 * coupon * schedule.ᜄ()) / global::DoubleBits.ᜁ(1.0 + periodYield, schedule.ᜂ()) - (100.0 * coupon) * schedule.ᜁ();
            }
            else
            {
                for (period = 1; period <= schedule.ᜃ(); period++)
                {
                    price += (100.0 * coupon) / global::DoubleBits.ᜁ(1.0 + periodYield, period + schedule.ᜆ() + schedule.ᜂ());
                }
                price += redemption / global::DoubleBits.ᜁ(1.0 + periodYield, schedule.ᜃ() + schedule.ᜆ() + schedule.ᜂ()) + (100.0 * coupon * schedule.ᜄ()) / global::DoubleBits.ᜁ(1.0 + periodYield, schedule.ᜆ() + schedule.ᜂ()) - (100.0 * coupon) * schedule.ᜁ();
            }
            return price;
        }
        internal override double PriceFromYield(ref global::CalculationEngine.EvalState builder, double rate, double yieldRate, double redemption, ref BondFunctions.CouponSchedule schedule)
        {
            return BondFunctions.OddFirstBondPrice.PriceFromYieldCore(ref builder, rate, yieldRate, redemption, ref schedule);
        }
    }
    /// <summary>
    /// Bond yield for a security with an odd first period, found iteratively from the price.
    /// </summary>
    internal
class OddFirstBondYield : BondFunctions.ArgumentEvaluator
    {
        internal OddFirstBondYield(global::CalculationEngine A_0, BondFunctions.Criteria.CriteriaOperator A_1, BondFunctions.Expression[] A_2, BondFunctions.Expression A_3, bool A_4) : base(A_0, A_1, BondFunctions.FunctionFlags.ValueOnly | BondFunctions.FunctionFlags.ᜏ, A_2, A_3, A_4)
        {
        }
        internal override void Evaluate(ref global::CalculationEngine.EvalState builder, BondFunctions.Operand target)
        {
            ((BondFunctions.NumericResult)target).ᜁ(this.EvaluateAsDoubleValue(ref builder));
        }
        internal override void EvaluateAt(ref global::CalculationEngine.EvalState builder, int index, BondFunctions.NumericResult sink)
        {
            if (this.ᜁ(ref builder, 8, 9) && !builder.fra())
            {
                sink.ᜁ(this.CalculateYield(ref builder, this.ᜂ(ref builder, builder.ᜧ()[index]), this.ᜂ(ref builder, builder.ᜧ()[index + 1]), this.ᜂ(ref builder, builder.ᜧ()[index + 2]), this.ᜂ(ref builder, builder.ᜧ()[index + 3]), this.ᜄ(ref builder, builder.ᜧ()[index + 4]), this.ᜄ(ref builder, builder.ᜧ()[index + 5]), this.ᜄ(ref builder, builder.ᜧ()[index + 6]), this.ᜂ(ref builder, builder.ᜧ()[index + 7]), this.ᜍ() == 9 ? this.ᜂ(ref builder, builder.ᜧ()[index + 8]) : 0));
            }
        }
        internal override void EvaluateAsRecord(ref global::CalculationEngine.EvalState builder, ref Worksheet2.ValueSink result)
        {
            if (this.ᜁ(ref builder, 8, 9))
            {
                if (!builder.fra())
                {
                    result.ᜀ(ref builder, this.CalculateYield(ref builder, this.ᜀ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[0]), this.ᜀ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[1]), this.ᜀ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[2]), this.ᜀ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[3]), this.ᜂ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[4]), this.ᜂ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[5]), this.ᜂ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[6]), this.ᜀ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[7]), this.ᜍ() == 9 ? this.ᜀ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[8]) : 0));
                }
                else
                {
                    builder.ᜃ(ref result);
                }
            }
            else
            {
                builder.ᜃ(ref result);
            }
        }
        internal override double EvaluateAsDoubleValue(ref global::CalculationEngine.EvalState builder)
        {
            if (this.ᜁ(ref builder, 8, 9))
            {
                return this.CalculateYield(ref builder, this.ᜀ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[0]), this.ᜀ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[1]), this.ᜀ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[2]), this.ᜀ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[3]), this.ᜂ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[4]), this.ᜂ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[5]), this.ᜂ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[6]), this.ᜀ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[7]), this.ᜍ() == 9 ? this.ᜀ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[8]) : 0);
            }
            return 0.0;
        }
        internal double CalculateYield(ref global::CalculationEngine.EvalState builder, int settlement, int maturity, int issue, int firstCoupon, double rate, double price, double redemption, int frequency, int basis)
        {
            if (!builder.fra())
            {
                bool use1904 = this.ᜀ();
                if (!global::DateValue.ᜁ((double)settlement, use1904) || !global::DateValue.ᜁ((double)maturity, use1904) || !global::DateValue.ᜁ((double)issue, use1904) || !global::DateValue.ᜁ((double)firstCoupon, use1904) || issue >= settlement || settlement >= firstCoupon || firstCoupon >= maturity || rate < 0.0 || redemption <= 0.0 || price <= 0.0 || frequency < 1 || frequency > 4 || frequency == 3 || basis < 0 || basis > 4)
                {
                    builder.ᜀ(SpreadsheetGear.ValueError.Num);
                }
                else
                {
                    BondFunctions.CouponSchedule schedule = default(BondFunctions.CouponSchedule);
                    if (this.BuildCouponSchedule(ref builder, settlement, maturity, issue, firstCoupon, frequency, basis, ref schedule))
                    {
                        double yieldRate = 0.0;
                        yieldRate = this.YieldFromPrice(ref builder, rate, price, redemption, ref schedule);
                        return builder.ᜇ(yieldRate);
                    }
                    builder.ᜀ(SpreadsheetGear.ValueError.Num);
                }
            }
            return 0.0;
        }
        internal override double PriceFromYield(ref global::CalculationEngine.EvalState builder, double rate, double yieldRate, double redemption, ref BondFunctions.CouponSchedule schedule)
        {
            return BondFunctions.OddFirstBondPrice.PriceFromYieldCore(ref builder, rate, yieldRate, redemption, ref schedule);
        }
    }
    /// <summary>
    /// Bond price for a security with an odd last period.
    /// </summary>
    internal
partial class OddLastBondPrice : BondFunctions.ArgumentEvaluator
    {
        internal OddLastBondPrice(global::CalculationEngine A_0, BondFunctions.Criteria.CriteriaOperator A_1, BondFunctions.Expression[] A_2, BondFunctions.Expression A_3, 
        bool A_4) : base(A_0, A_1, BondFunctions.FunctionFlags.ValueOnly | BondFunctions.FunctionFlags.ᜏ, A_2, A_3, A_4)
        {
        }
        internal override void Evaluate(ref global::CalculationEngine.EvalState builder, BondFunctions.Operand target)
        {
            ((BondFunctions.NumericResult)target).ᜁ(this.EvaluateAsDoubleValue(ref builder));
        }
        internal override void EvaluateAt(ref global::CalculationEngine.EvalState builder, int index, BondFunctions.NumericResult sink)
        {
            // Takes seven or eight arguments. When only seven are given, the basis defaults to 0.
            if (this.ᜁ(ref builder, 7, 8) && !builder.fra())
            {
                sink.ᜁ(this.ComputeSettlementPrice(ref builder, this.ᜂ(ref builder, builder.ᜧ()[index]), this.ᜂ(ref builder, builder.ᜧ()[index + 1]), this.ᜂ(ref builder, builder.ᜧ()[index + 2]), this.ᜄ(ref builder, builder.ᜧ()[index + 3]), this.ᜄ(ref builder, builder.ᜧ()[index + 4]), this.ᜄ(ref builder, builder.ᜧ()[index + 5]), this.ᜂ(ref builder, builder.ᜧ()[index + 6]), this.ᜍ() == 8 ? this.ᜂ(ref builder, builder.ᜧ()[index + 7]) : 0));
            }
        }
        internal override void EvaluateAsRecord(ref global::CalculationEngine.EvalState builder, ref Worksheet2.ValueSink result)
        {
            if (this.ᜁ(ref builder, 7, 8))
            {
                if (!builder.fra())
                {
                    result.ᜀ(ref builder, this.ComputeSettlementPrice(ref builder, this.ᜀ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[0]), this.ᜀ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[1]), this.ᜀ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[2]), this.ᜂ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[3]), this.ᜂ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[4]), this.ᜂ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[5]), this.ᜀ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[6]), this.ᜍ() == 8 ? this.ᜀ(ref builder, BondFunctions.ArgumentEvaluator.Arguments[7]) : 0));
                }
                else
                {
                    builder.ᜃ(ref result);
                }
            }
            else
            {
                builder.ᜃ(ref result);
            }
        }
    }
}
