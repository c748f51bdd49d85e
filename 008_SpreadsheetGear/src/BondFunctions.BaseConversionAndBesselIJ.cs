using System;
using SpreadsheetGear;
using CriteriaOperator = BondFunctions.Criteria.CriteriaOperator;

internal partial class BondFunctions
{
/*
  ******************************************************************************
  **
  ** CONVERT NUMBER FUNCTIONS ***************************************************
  **
  ******************************************************************************
  */

internal partial class BaseConverter : ConversionFunction
{
    /// <summary>
    /// Reads the operand as base-2 digits bounded to the ten-bit two's complement range -512..511
    /// and writes it in base 16. A places value outside 1..10 hands ValueError.Num to state.ᜀ
    /// unless ᜍ() returns 1.
    /// </summary>
    internal override void ComputeValueWith(ref CalculationEngine.EvalState state, Operand operand, int places, ref CharBuffer result)
    {
        if ((places > 0 && places <= 10) || ᜍ() == 1)
        {
            // Example: the number 1111111111 parses to -1, and FormatBase then writes FFFFFFFFFF.
            double temp = ParseBase(ref state, operand, 2, -512L, 511L);
            FormatBase(ref state, temp, 16, places, ref result);
        }
        else state.ᜀ(ValueError.Num);
    }

    /******************************************************
        Convert a number or string written in the given
        base to a decimal number. Also handles two's
        complement negative number representation.

        Allows up to ten digits. If the first digit of
        ten is in the upper half of the base, the
        converted number is negative.

        If the number has more than ten digits or any
        are not valid digits (case insensitive), returns
        #NUM! If the resulting number is outside the
        given bounds, returns #NUM!
    *****************************************************/

    internal static double ParseBase(ref CalculationEngine.EvalState state, Operand operand, int radix, long min, long max)
    {
        operand.ᜑ(ref state);

        // Empty operands give 0, numbers have their decimal digits read as base-radix digits, the
        // ᜂ state reads characters from a CharBuffer, and any other state gives ValueError.Value.
        switch (operand.esm())
        {
            case RangeState.Empty2:
                {
                    // An empty operand converts to 0 without a bounds check.
                    return 0;
                }
            case RangeState.Number2:
                {
                    // n counts the digits consumed and p is the place value radix^n. q first holds
                    // the operand and is then reused as the accumulator.
                    int n = 0;
                    double p = 1, q = operand.ᜰ();

                    // Negative and fractional numbers are rejected because only their decimal
                    // digit pattern is meaningful here.
                    if (q < 0) state.ᜀ(ValueError.Num);
                    else
                    {
                        long
                            v = (long)q,
                            w = 0;

                        if (v != q) state.ᜀ(ValueError.Num);
                        else
                        {
                            q = 0;

                            // x is true only for a ten-digit number whose leading digit is at
                            // least radix/2, which marks a negative two's complement value. For
                            // radix 2 the threshold is 1000000000.
                            bool x = v >= (radix / 2) * 1000000000L;

                            // ignore leading zeros.
                            for (; n < 10 && v > 0; v /= 10, n++)
                            {
                                w = v % 10;

                                // A decimal digit that is too large for the radix, such as 2 in
                                // binary, fails at once with #NUM!.
                                if (w >= radix) { state.ᜀ(ValueError.Num); return 0; }
                                else
                                {
                                    // For the tenth, sign-bearing digit, the sign half is removed
                                    // and the digit complemented, then the result is negated and
                                    // reduced by one. Example, binary 1111111110: n=0 gives w=0,
                                    // complemented to 1, so q=1. The eight middle 1s complement to
                                    // 0. At n=9, q becomes -(1+1) = -2.
                                    if (n == 9 && w >= radix / 2)
                                    {
                                        w -= radix / 2;
                                        w = radix / 2 - 1 - w;
                                        q += (w * p);
                                        q = -(q + 1);
                                    }
                                    else if (x)
                                    {
                                        w = radix - 1 - w;
                                        q += (w * p);
                                    }
                                    else q += (w * p);
                                }
                                p = p * radix;
                            }

                            // A leftover v means more than ten digits, and q is also checked
                            // against the caller's bounds.
                            if (v > 0 || q < min || q > max) state.ᜀ(ValueError.Num);
                            else return state.ᜇ(q);
                        }
                    }
                }
                break;

            case RangeState.ᜂ:
                {
                    // rank is the place value of the character being read. It starts at 1 for the
                    // rightmost character.
                    double rank = 1;
                    CharBuffer cnum = operand.ᜱ();
                    int nn = cnum.ᜆ();

                    // More than ten characters cannot fit the ten-digit two's complement form.
                    if (nn > 10) state.ᜀ(ValueError.Num);
                    else
                    {
                        double res = 0;

                        // Empty text leaves res at 0, which then goes through the bounds check.
                        if (nn != 0)
                        {
                            // The first, most significant character decides the sign, but only
                            // when there are exactly ten characters. An invalid character here
                            // gives t = -1 and is rejected inside the loop.
                            char c = cnum.ᜄ(0);
                            // Trying the upper-case table first and then the lower-case one makes
                            // digit matching case-insensitive. A result of -1 means the character
                            // is in neither table.
                            int t = DigitsUpper.ᜁ(c, 0);
                            if (t == -1) t = DigitsLower.ᜁ(c, 0);
                            bool det = (nn == 10 && t >= radix / 2);

                            // ignore leading zeros.
                            while (nn-- > 0)
                            {
                                c = cnum.ᜄ(nn);
                                t = DigitsUpper.ᜁ(c, 0);
                                if (t == -1) t = DigitsLower.ᜁ(c, 0);

                                if (t == -1 || t >= radix) { state.ᜀ(ValueError.Num); return 0; }
                                else
                                {
                                    // Example, hex FFFFFFFFFE: E complements to 1, the middle Fs
                                    // complement to 0, and the leading F becomes 7, then 0. res
                                    // becomes -(1+1) = -2.
                                    if (nn == 0 & det)
                                    {
                                        t -= radix / 2;
                                        t = radix / 2 - 1 - t;
                                        res += (t * rank);
                                        res = -(res + 1);
                                    }
                                    else if (det)
                                    {
                                        t = radix - 1 - t;
                                        res += (t * rank);
                                    }
                                    else res += (t * rank);
                                }
                                rank *= radix;
                            }
                        }

                        // Unlike the numeric branch, the text result is returned as is rather than
                        // through state.ᜇ.
                        if (res < min || res > max) state.ᜀ(ValueError.Num);
                        else return res;
                    }
                }
                break;

            default:
                state.ᜀ(ValueError.Value);
                break;
        }

        // Every error path falls through to 0, so callers see 0 together with the error passed to
        // state.ᜀ.
        return 0;
    }

    /******************************************************
        Convert a decimal number to a string representation
        in a number base from 2 - 16. If places is > 0, the
        result is padded with leading zeros to that many
        digits. If places is 0, unused digits are removed.

        Handles negative input by representing it as a ten
        digit two's complement value. For example, -1 in
        hex is FFFFFFFFFF.
    *****************************************************/

    internal static void FormatBase(ref CalculationEngine.EvalState state, double value, int radix, int places, ref CharBuffer result)
    {
        state.ᜇ(value);

        // The cast truncates toward zero, so 5.7 is formatted as 5.
        long number = (long)value;
        bool
            negative = false;

        // A negative value always takes ten digits. Storing -(number+1) lets the digit complement
        // below produce two's complement: -1 becomes 0, and every digit then complements to F.
        if (number < 0)
        {
            negative = true;
            places = 10;
            number = -(number + 1);
        }

        // Digits are written from the right end leftward, and n is the next free slot.
        int n = places > 0 ? places : 10;

        result.ᜅ(n);
        result.ᜊ(n);

        // split each digit from the decimal number, lowest to highest
        for (; n > 0 && (places > 0 || (number > 0 || n == 10)); number = number / radix)
        {
            n--;

            // The lowest remaining digit in the target radix, which always lies in 0..radix-1
            // because number is non-negative here.
            int d = (int)(number % radix);

            // Adjust for leading F's if value is negative.
            if (negative) d = (radix - 1) - d;

            // Only the upper-case table is used, so letter digits always come out upper-case.
            result.ᜀ(n, DigitsUpper.ᜄ(d));
        }

        // A remainder means the value needs more digits than places allows. For example, 255 in
        // hex with places 1 writes F and leaves 15.
        if (number > 0) state.ᜀ(ValueError.Num);
        // In the places-0 case the digits occupy the right end of ten slots, and 10 - n is the
        // count written (4 for the value 10 in binary). That count is passed to result.ᜌ.
        if (places == 0 && n > 0)
            result.ᜌ(10 - n);
    }

    /// <summary>
    /// Digit lookup tables indexed by digit value 0..15. ParseBase searches both tables, while
    /// FormatBase writes only from DigitsUpper.
    /// </summary>
    private static CharBuffer DigitsUpper = new CharBuffer("0123456789ABCDEF"),
                          DigitsLower = new CharBuffer("0123456789abcdef");
}

/// <summary>
/// Reads base-2 digits within -512..511 and writes them in octal, so -1 comes out as 7777777777.
/// </summary>
internal class Bin2OctFunction : ConversionFunction
{
    internal Bin2OctFunction(CalculationEngine engine, CriteriaOperator op, Expression[] args, Expression source) : base(engine, op, args, source) { }

    internal override void ComputeValueWith(ref CalculationEngine.EvalState state, Operand operand, int places, ref CharBuffer result)
    {
        if ((places > 0 && places <= 10) || ᜍ() == 1)
        {
            double temp = BaseConverter.ParseBase(ref state, operand, 2, -512L, 511L);
            BaseConverter.FormatBase(ref state, temp, 8, places, ref result);
        }
        else state.ᜀ(ValueError.Num);
    }
}

/// <summary>
/// Shared driver for the decimal-to-base functions. Each entry point reads a number and an optional
/// places value, then calls the subclass's FormatNumber with places set to 0 when it was omitted.
/// </summary>
internal abstract class DecimalToBaseFunction : ArgumentEvaluator
{
    internal abstract void FormatNumber(ref CalculationEngine.EvalState state, double number, int places, ref CharBuffer result);

    internal DecimalToBaseFunction(CalculationEngine engine, CriteriaOperator op, Expression[] args, Expression source) : base(engine, op, FunctionFlags.ᜉ | FunctionFlags.ᜏ, args, source) { }

    /// <summary>
    /// Takes one or two arguments. When gld() is true for the first argument, or for the second one
    /// when two are given, the result is ValueError.Value and nothing is formatted.
    /// </summary>
    internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
    {
        if (CheckCountRange(ref state, 1, 2))
        {
            if (!gmk[0].gld() && (ᜍ() != 2 || !gmk[1].gld()))
            {
                double
                    t = ReadNumber(ref state, gmk[0]);
                int
                    p = 0;

                // places stays 0 with one argument, which makes FormatBase trim the output to the
                // digits needed.
                if (ᜍ() == 2) p = ReadInt(ref state, gmk[1]);

                result.emb();
                FormatNumber(ref state, t, p, ref result.elt);
            }
            else state.ᜀ(ValueError.Value);
        }
    }

    /// <summary>
    /// Reads its arguments from state.ᜨ() at index and index + 1, without the gld() checks the
    /// other entry points make. The second slot is read only when ᜍ() returns 2.
    /// </summary>
    internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
    {
        if (CheckCountRange(ref state, 1, 2))
        {
            double
                t = ReadNumberValue(ref state, state.ᜨ()[index]);
            int
                p = 0;

            if (ᜍ() == 2) p = ReadIntValue(ref state, state.ᜨ()[index + 1]);

            result.emb();
            FormatNumber(ref state, t, p, ref result.elt);
        }
    }

    /// <summary>
    /// The formatted text is built in the Operand from state.ᜍ(), between the state.ᝀ() and
    /// state.frn() calls.
    /// </summary>
    internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
    {
        if (CheckCountRange(ref state, 1, 2))
        {
            if (!gmk[0].gld() && (ᜍ() != 2 || !gmk[1].gld()))
            {
                double
                    t = ReadNumber(ref state, gmk[0]);
                int
                    p = 0;

                state.ᝀ();

                Operand
                    d = state.ᜍ();

                if (ᜍ() == 2) p = ReadInt(ref state, gmk[1]);

                FormatNumber(ref state, t, p, ref d.elt);

                // The buffer goes to the sink only while state.fra() is false. Otherwise state.ᜃ
                // receives the sink.
                if (!state.fra())
                    state.ᜀ(ref sink, ref d.elt);
                else
                    state.ᜃ(ref sink);

                state.frn();
                // Returning here keeps the trailing state.ᜃ(ref sink) from running a second time
                // on the success path.
                return;
            }
            else state.ᜀ(ValueError.Value);
        }

        // Reached when the argument count check or the gld() check fails.
        state.ᜃ(ref sink);
    }

    /// <summary>
    /// Same checks as Evaluate, but it formats directly into the caller's buffer.
    /// </summary>
    internal override void ApplyReferenceResult(ref CalculationEngine.EvalState state, ref CharBuffer result)
    {
        if (CheckCountRange(ref state, 1, 2))
        {
            if (!gmk[0].gld() && (ᜍ() != 2 || !gmk[1].gld()))
            {
                double
                    t = ReadNumber(ref state, gmk[0]);
                int
                    p = 0;

                if (ᜍ() == 2) p = ReadInt(ref state, gmk[1]);

                FormatNumber(ref state, t, p, ref result);
            }
            else state.ᜀ(ValueError.Value);
        }
    }
}

internal class Dec2BinFunction : DecimalToBaseFunction
{
    internal Dec2BinFunction(CalculationEngine engine, CriteriaOperator op, Expression[] args, Expression source) : base(engine, op, args, source) { }

    internal override void FormatNumber(ref CalculationEngine.EvalState state, double number, int places, ref CharBuffer result)
    {
        if ((places > 0 && places <= 10) || ᜍ() == 1)
        {
            // -512..511 is the ten-bit two's complement range. -512 is stored as 511, whose nine
            // 1s with a leading 0 complement to 1000000000.
            if (number >= -512 && number < 512)
                BaseConverter.FormatBase(ref state, number, 2, places, ref result);
            else state.ᜀ(ValueError.Num);
        }
        else state.ᜀ(ValueError.Num);
    }
}

internal class Dec2HexFunction : DecimalToBaseFunction
{
    internal Dec2HexFunction(CalculationEngine engine, CriteriaOperator op, Expression[] args, Expression source) : base(engine, op, args, source) { }

    internal override void FormatNumber(ref CalculationEngine.EvalState state, double number, int places, ref CharBuffer result)
    {
        if ((places > 0 && places <= 10) || ᜍ() == 1)
        {
            // ±549755813888 is half of 16^10, the ten-digit hex two's complement range.
            if (number >= -549755813888d && number < 549755813888d)
                BaseConverter.FormatBase(ref state, number, 16, places, ref result);
            else state.ᜀ(ValueError.Num);
        }
        else state.ᜀ(ValueError.Num);
    }
}

internal class Dec2OctFunction : DecimalToBaseFunction
{
    internal Dec2OctFunction(CalculationEngine engine, CriteriaOperator op, Expression[] args, Expression source) : base(engine, op, args, source) { }

    internal override void FormatNumber(ref CalculationEngine.EvalState state, double number, int places, ref CharBuffer result)
    {
        if ((places > 0 && places <= 10) || ᜍ() == 1)
        {
            // ±536870912 is half of 8^10, the ten-digit octal two's complement range.
            if (number >= -536870912d && number < 536870912d)
                BaseConverter.FormatBase(ref state, number, 8, places, ref result);
            else state.ᜀ(ValueError.Num);
        }
        else state.ᜀ(ValueError.Num);
    }
}

internal class Hex2BinFunction : ConversionFunction
{
    internal Hex2BinFunction(CalculationEngine engine, CriteriaOperator op, Expression[] args, Expression source) : base(engine, op, args, source) { }

    internal override void ComputeValueWith(ref CalculationEngine.EvalState state, Operand operand, int places, ref CharBuffer result)
    {
        if ((places > 0 && places <= 10) || ᜍ() == 1)
        {
            // Hex input is bounded to -512..511 so that it fits ten binary digits.
            double
                temp = BaseConverter.ParseBase(ref state, operand, 16, -512L, 511L);
            BaseConverter.FormatBase(ref state, temp, 2, places, ref result);
        }
        else state.ᜀ(ValueError.Num);
    }
}

internal class Hex2DecFunction : NumericFunction
{
    internal Hex2DecFunction(CalculationEngine engine, CriteriaOperator op, Expression[] args, Expression source) : base(engine, op, args, source) { }

    internal override double ComputeValue(ref CalculationEngine.EvalState state, Operand operand)
    {
        // The result is a plain number in the hex two's complement range, so FFFFFFFFFF gives -1.
        return state.ᜇ(BaseConverter.ParseBase(ref state, operand, 16, -549755813888L, 549877813887L));
    }
}

internal class Hex2OctFunction : ConversionFunction
{
    internal Hex2OctFunction(CalculationEngine engine, CriteriaOperator op, Expression[] args, Expression source) : base(engine, op, args, source) { }

    internal override void ComputeValueWith(ref CalculationEngine.EvalState state, Operand operand, int places, ref CharBuffer result)
    {
        if ((places > 0 && places <= 10) || ᜍ() == 1)
        {
            // Bounds match the ten-digit octal range so that the value can be written back in
            // octal.
            double
                temp = BaseConverter.ParseBase(ref state, operand, 16, -536870912L, 536870911L);
            BaseConverter.FormatBase(ref state, temp, 8, places, ref result);
        }
        else state.ᜀ(ValueError.Num);
    }
}

internal class Oct2BinFunction : ConversionFunction
{
    internal Oct2BinFunction(CalculationEngine engine, CriteriaOperator op, Expression[] args, Expression source) : base(engine, op, args, source) { }

    internal override void ComputeValueWith(ref CalculationEngine.EvalState state, Operand operand, int places, ref CharBuffer result)
    {
        if ((places > 0 && places <= 10) || ᜍ() == 1)
        {
            // Octal input is bounded to -512..511 so that it fits ten binary digits.
            double
                temp = BaseConverter.ParseBase(ref state, operand, 8, -512L, 511L);
            BaseConverter.FormatBase(ref state, temp, 2, places, ref result);
        }
        else state.ᜀ(ValueError.Num);
    }
}

internal class Oct2DecFunction : NumericFunction
{
    internal Oct2DecFunction(CalculationEngine engine, CriteriaOperator op, Expression[] args, Expression source) : base(engine, op, args, source) { }

    internal override double ComputeValue(ref CalculationEngine.EvalState state, Operand operand)
    {
        // Ten-digit octal in two's complement, so 7777777777 gives -1.
        return state.ᜇ(BaseConverter.ParseBase(ref state, operand, 8, -536870912L, 536870911L));
    }
}


internal class Oct2HexFunction : ConversionFunction
{
    internal Oct2HexFunction(CalculationEngine engine, CriteriaOperator op, Expression[] args, Expression source) : base(engine, op, args, source) { }

    internal override void ComputeValueWith(ref CalculationEngine.EvalState state, Operand operand, int places, ref CharBuffer result)
    {
        if ((places > 0 && places <= 10) || ᜍ() == 1)
        {
            // Any value in the octal range fits in ten hex digits.
            double
            temp = BaseConverter.ParseBase(ref state, operand, 8, -536870912L,
                            536870911L);
            BaseConverter.FormatBase(ref state, temp, 16, places, ref result);
        }
        else state.ᜀ(ValueError.Num);
    }
}

internal class BesselIFunction : ArgumentEvaluator
{
    internal BesselIFunction(CalculationEngine engine,
                                 CriteriaOperator op,
                                 Expression[] args, Expression source)
        : base(engine, op,
              FunctionFlags.ᜈ
            | FunctionFlags.ᜏ,
        args, source)
    {
    }


    internal override void Evaluate(ref CalculationEngine.EvalState state,
                               Operand result)
    {
        // Evaluate returns whatever EvaluateAsDoubleValue computes, so both entry points give the
        // same result.
        result.ᜁ(EvaluateAsDoubleValue(ref state));
    }

    internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index,
                            NumericResult result)
    {
        if (CheckCountExact(ref state, 2))
        {
            double
                x = ReadNumberValue(ref state,
                            state.ᜨ()
                            [index]),

                     order = ReadNumberValue(ref state,
                            state.ᜨ()
                                [index + 1]);

            // The value is computed only if state.fra() is still false after both arguments are
            // read.
            if (!state.fra()) result.ᜁ(CombinationCount(ref state, x, order));
        }
    }

    internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
    {
        if (CheckCountExact(ref state, 2))
        {
            double
                x = ReadNumber(ref state, epd[0]),
                order = ReadNumber(ref state, epd[1]);

            if (!state.fra())
                sink.ᜀ(ref state, CombinationCount(ref state, x, order));
            else state.ᜃ(ref sink);
        }
        else state.ᜃ(ref sink);
    }

    internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
    {
        if (CheckCountExact(ref state, 2))
            return CombinationCount(ref state, ReadNumber(ref state, epd[0]), ReadNumber(ref state, epd[1]));
        else return 0;
    }

    /// <summary>
    /// A negative order fails with #NUM!, and a fractional order is floored, so 2.7 is computed as
    /// 2.
    /// </summary>
    private double CombinationCount(ref CalculationEngine.EvalState state, double x, double order)
    {
        if (!state.fra())
        {
            if (order < 0) state.ᜀ(ValueError.Num);
            else
            {
                order = Math.Floor(order);
                return state.ᜇ(LogCombination(ref state, order, x));
            }
        }
        return 0;
    }

    /// <summary>
    /// Evaluates (|x|/2)^order · e^(-x) / Γ(order+1) · M(order+½, 2·order+1, 2x), which equals
    /// I_order(x).
    /// </summary>
    private double LogCombination(ref CalculationEngine.EvalState state, double order, double x)
    {
        double whole = Math.Floor(order);

        if (order < 0 && whole == order)
        {
            order = -order;
            whole = -whole;
        }

        int sign = 1;

        // For negative x, a non-integer order fails, and an odd order flips the sign, because the
        // power below is taken of |x|.
        if (x < 0)
        {
            if (whole != order)
            {
                state.ᜀ(ValueError.Num);
                return 0;
            }
            if (order != 2 * Math.Floor(order / 2)) sign = -1;
        }

        // At x = 0, order 0 gives 1, a negative order gives #NUM!, and any other order gives 0.
        if (x == 0)
        {
            if (order == 0) return 1;
            if (order < 0)
            {
                state.ᜀ(ValueError.Num);
                return double.MaxValue;
            }
            return 0;
        }

        double absX = Math.Abs(x);
        // The power and the exponential are combined in log space before Math.Exp so that a large
        // order or x does not overflow midway. Example, order 0 and x 1: the exponent is -1, so
        // factor is e^-1 ≈ 0.368, and M(0.5, 1, 2) ≈ 3.44 brings the product to I0(1) ≈ 1.266.
        double factor = order * Math.Log(0.5 * absX) - x;
        factor = sign * Math.Exp(factor) / Gamma(order + 1);

        double half = order + 0.5;
        return state.ᜇ(factor * GammaRatio(ref state, half, 2 * half, 2 * x));
    }

    /// <summary>
    /// Computes M(a, b, x) with the power series first. The asymptotic form is tried only when the
    /// series error estimate is at least 1e-15, the smaller estimate wins, and anything above 1e-12
    /// gives #NUM!.
    /// </summary>
    private static double GammaRatio(ref CalculationEngine.EvalState state, double a, double b, double x)
    {
        double error = 0;
        double value = ContinuedFractionTerm(ref state, a, b, x, ref error);
        double bestError = error;

        if (bestError >= 1e-15)
        {
            double other = AsymptoticExpansion(ref state, a, b, x, ref error);
            double otherError = error;

            if (otherError < bestError)
            {
                bestError = otherError;
                value = other;
            }
        }

        if (bestError > 1e-12) state.ᜀ(ValueError.Num);

        return value;
    }

    /// <summary>
    /// Sums the series of (a)_n x^n / ((b)_n n!), building each term from the previous one by the
    /// ratio x·an/(bn·n). It stops once a term falls to Epsilon, after 200 terms, or when an
    /// reaches 0, which ends the series as a polynomial.
    /// </summary>
    private static double ContinuedFractionTerm(ref CalculationEngine.EvalState state, double a, double b, double x, ref double error)
    {
        double an = a;
        double bn = b;
        double term = 1;
        double sum = 1;
        double n = 1;
        double size = 1;
        double largest = 0;

        while (size > Epsilon)
        {
            // bn reaching 0 would divide by zero in the ratio, so it fails with #NUM! and returns
            // double.MaxValue.
            if (bn == 0)
            {
                state.ᜀ(ValueError.Num);
                return double.MaxValue;
            }
            // This return leaves error unchanged, so GammaRatio keeps the value it passed in,
            // which is 0.
            if (an == 0) return sum;
            if (n > 200) break;

            double ratio = x * (an / (bn * n));
            double absRatio = Math.Abs(ratio);

            // If the next term could overflow, the series stops with error 1, so the asymptotic
            // result is preferred whenever its estimate is below 1.
            if (absRatio > 1 && largest > double.MaxValue / absRatio)
            {
                error = 1;
                return sum;
            }

            term *= ratio;
            sum += term;
            size = Math.Abs(term);
            if (size > largest) largest = size;

            an++;
            bn++;
            n++;
        }

        // The error estimate combines Epsilon per term with the largest term relative to the sum,
        // which measures cancellation.
        if (sum != 0) largest /= Math.Abs(sum);
        largest *= Epsilon;

        error = Math.Abs(Epsilon * n + largest);
        return sum;
    }

    /// <summary>
    /// For large |x|, combines two asymptotic series weighted by gamma factors. At x = 0 it returns
    /// error 1 so that the power series result is kept.
    /// </summary>
    private static double AsymptoticExpansion(ref CalculationEngine.EvalState state, double a, double b, double x, ref double error)
    {
        if (x == 0)
        {
            error = 1;
            return double.MaxValue;
        }

        // The exponents are kept as logarithms so that large x and large parameters do not
        // overflow before Math.Exp. When b > 0, log Γ(b) is folded into both exponents.
        double scale = Math.Log(Math.Abs(x));
        double firstExponent = x + scale * (a - b);
        double secondExponent = -scale * a;

        if (b > 0)
        {
            scale = LogGamma(b);
            firstExponent += scale;
            secondExponent += scale;
        }

        double first = AsymptoticSeries(ref state, a, a - b + 1, -1 / x, 1, ref error);
        double firstError = error;
        // Scaling the first series by exp(secondExponent)/Γ(b-a) also scales its error, which is
        // kept for the total.
        scale = Math.Exp(secondExponent) / Gamma(b - a);
        first *= scale;
        double scaledFirstError = firstError * scale;

        double second = AsymptoticSeries(ref state, b - a, 1 - a, 1 / x, 2, ref error);
        double secondError = error;

        // For negative a the code divides by Gamma(a) directly, because LogGamma gives only log|Γ|
        // and would lose the sign.
        if (a < 0) scale = Math.Exp(firstExponent) / Gamma(a);
        else scale = Math.Exp(firstExponent - LogGamma(a));

        second *= scale;
        secondError *= scale;

        // Only one series becomes the value, chosen by the sign of x, but the errors of both are
        // summed.
        double value = x < 0 ? first : second;
        double totalError = Math.Abs(scaledFirstError) + Math.Abs(secondError);

        // Γ(b) was left out of the exponents when b < 0, so it is applied here to both the value
        // and the error.
        if (b < 0)
        {
            scale = Gamma(b);
            value *= scale;
            totalError *= Math.Abs(scale);
        }

        // The error is made relative to the value and then multiplied by 30 before GammaRatio
        // compares it.
        if (value != 0) totalError /= Math.Abs(value);
        totalError *= 30;

        error = totalError;
        return value;
    }

    /// <summary>
    /// Sums an asymptotic series in x until its terms stop shrinking. previous trails one term
    /// behind, so when a term grows, the last included term can still be adjusted by
    /// SeriesRemainder. lastSize starts at 1e9 so that the first step never triggers that exit.
    /// </summary>
    private static double AsymptoticSeries(ref CalculationEngine.EvalState state, double a, double b, double x, int kind, ref double error)
    {
        double an = a;
        double bn = b;
        double term = 1;
        double previous = 1;
        double sum = 0;
        double n = 1;
        double size = 1;
        double lastSize = 1e+09;
        double largest = 0;

        do
        {
            // A zero an or bn makes every later term zero, so the sum is complete.
            if (an == 0 || bn == 0) break;

            double ratio = an * (bn * x / n);
            double absRatio = Math.Abs(ratio);

            if (absRatio > 1 && largest > double.MaxValue / absRatio)
            {
                error = double.MaxValue;
                state.ᜀ(ValueError.Num);
                return sum;
            }

            term *= ratio;
            size = Math.Abs(term);

            // A growing term marks the smallest-term cutoff of the divergent series.
            if (size > lastSize)
                return SeriesRemainder(x, n, ref previous, b, a, ref sum, ref error, largest, term, kind);

            lastSize = size;
            sum += previous;
            previous = term;

            // After 200 terms the series is truncated the same way.
            if (n > 200)
                return SeriesRemainder(x, n, ref previous, b, a, ref sum, ref error, largest, term, kind);

            an++;
            bn++;
            n++;

            if (size > largest) largest = size;
        }
        while (size > Epsilon);

        // On normal exit the last term has not yet been added, so it is added here after the error
        // is computed.
        error = Math.Abs(Epsilon * (n + largest));
        previous = term;
        sum += previous;
        return sum;
    }

    /// <summary>
    /// n is stepped back to the index of the held term, and x is inverted back to the scale of the
    /// original argument. Kind 1 and kind 2 multiply the held term by different correction factors.
    /// The error counts the size of the first discarded term.
    /// </summary>
    private static double SeriesRemainder(double x, double n, ref double previous, double b, double a, ref double sum, ref double error, double largest, double term, int kind)
    {
        n--;
        x = 1 / x;

        switch (kind)
        {
            case 1:
                previous = previous * (0.5 + (0.125 + 0.25 * b - 0.5 * a + 0.25 * x - 0.25 * n) / x);
                break;
            case 2:
                previous = previous * (0.6666666666666666 - b + 2 * a + x - n);
                break;
        }

        error = Epsilon * (n + largest) + Math.Abs(term);
        sum = sum + previous;
        return sum;
    }

    /// <summary>
    /// NaN and +∞ pass through, and -∞ gives NaN. Large |x| uses the Stirling form, with reflection
    /// for negative x. Smaller x is shifted into [2, 3) by recurrence before a rational
    /// approximation is applied.
    /// </summary>
    private static double Gamma(double x)
    {
        double p, z;
        int sign = 1;

        if (double.IsNaN(x)) return x;
        if (x >= double.PositiveInfinity) return x;
        if (x <= double.NegativeInfinity) return double.NaN;

        double q = Math.Abs(x);

        if (q > 33)
        {
            if (x < 0)
            {
                p = Math.Floor(q);
                if (p == q) return double.NaN;
                // The reflection formula is negative when the floor of |x| is even.
                if (((int)p & 1) == 0) sign = -1;

                z = q - p;
                // z becomes the distance to the nearest integer, which keeps the sine argument
                // small. A value of 0 marks a pole.
                if (z > 0.5)
                {
                    p++;
                    z = q - p;
                }

                z = q * Math.Sin(Math.PI * z);
                if (z == 0) return double.NaN;

                z = Math.Abs(z);
                z = Math.PI / (z * StirlingGamma(q));
            }
            else z = StirlingGamma(x);

            return sign * z;
        }

        // Each step down multiplies by the smaller argument. Example, 4.5: z = 3.5 · 2.5 = 8.75,
        // leaving x = 2.5.
        z = 1;
        while (x >= 3)
        {
            x--;
            z *= x;
        }

        // Negative x is raised toward [2, 3) by dividing z by each argument. Within 1e-9 of zero a
        // first-order expansion replaces the division, and exact zero gives NaN.
        for (; x < 0; x++)
        {
            if (x > -1e-09)
            {
                if (x == 0) return double.NaN;
                return z / ((1 + 0.5772156649015329 * x) * x);
            }
            z /= x;
        }

        for (; x < 2; x++)
        {
            if (x < 1e-09)
            {
                if (x == 0) return double.NaN;
                return z / ((1 + 0.5772156649015329 * x) * x);
            }
            z /= x;
        }

        // Γ(2) is 1, so z is already exact.
        if (x == 2) return z;

        // The rational function approximates Γ(2+t) for t in [0, 1). For 4.5 it gives Γ(2.5) ≈
        // 1.329, and 8.75 · 1.329 ≈ 11.63.
        x -= 2;

        double numerator = (((((0.00016011952247675185 * x + 0.0011913514700658638) * x + 0.010421379756176158) * x + 0.04763678004571372) * x + 0.20744822764843598) * x + 0.4942148268014971) * x + 1;
        double denominator = ((((((-2.3158187332412014e-05 * x + 0.0005396055804933034) * x - 0.004456419138517973) * x + 0.011813978522206043) * x + 0.035823639860549865) * x - 0.23459179571824335) * x + 0.0714304917030273) * x + 1;

        return z * numerator / denominator;
    }

    /// <summary>
    /// Stirling's series for Γ(x) with large positive x, where w holds the 1 + 1/(12x) + …
    /// correction.
    /// </summary>
    private static double StirlingGamma(double x)
    {
        double w = 1 / x;
        w = 1 + w * ((((0.0007873113957930937 * w - 0.00022954996161337813) * w - 0.0026813261780578124) * w + 0.0034722222160545866) * w + 0.08333333333334822);

        double y = Math.Exp(x);

        // Above this threshold the power term is formed as two halves with exponent 0.5x - 0.25,
        // with y divided in between, so no intermediate exceeds the double range.
        if (x > 143.01608)
        {
            double v = global::DoubleMath.ᜁ(x, 0.5 * x - 0.25);
            y = v * (v / y);
        }
        else y = global::DoubleMath.ᜁ(x, x - 0.5) / y;

        return SqrtTwoPi * y * w;
    }

    /// <summary>
    /// Returns log|Γ(x)|. Below -34 it reflects, below 13 it shifts into [2, 3) and applies a
    /// rational fit, and otherwise it uses Stirling's series. Poles give NaN.
    /// </summary>
    private static double LogGamma(double x)
    {
        double p, q, u, z;

        // Reflection computes log(π / |q·sin(π·z)|) minus log Γ(q) for the mirrored argument.
        if (x < -34)
        {
            q = -x;
            double w = LogGamma(q);
            p = Math.Floor(q);
            if (p == q) return double.NaN;

            z = q - p;
            if (z > 0.5)
            {
                p++;
                z = p - q;
            }

            z = q * Math.Sin(Math.PI * z);
            if (z == 0) return double.NaN;

            return 1.1447298858494002 - Math.Log(z) - w;
        }

        // Tracks the product of the shifted arguments in z. Example, 4.5: z = 3.5 · 2.5 = 8.75 and
        // x becomes 0.5, so log 8.75 + log Γ(2.5) ≈ 2.169 + 0.285 ≈ 2.454.
        if (x < 13)
        {
            z = 1;
            p = 0;
            u = x;

            while (u >= 3)
            {
                p--;
                u = x + p;
                z *= u;
            }

            while (u < 2)
            {
                if (u == 0) return double.NaN;
                z /= u;
                p++;
                u = x + p;
            }

            // The magnitude is taken so that the log is defined even where Γ is negative.
            if (z < 0) z = -z;
            if (u == 2) return Math.Log(z);

            p -= 2;
            x += p;

            double numerator = ((((-1378.2515256912086 * x - 38801.631513463784) * x - 331612.9927388712) * x - 1.162370974927623e+06) * x - 1.7217370082083966e+06) * x - 853555.6642457654;
            double denominator = (((((x - 351.81570143652345) * x - 17064.210665188115) * x - 220528.59055385445) * x - 1.1393344436798252e+06) * x - 2.5325230717758294e+06) * x - 2.0188914143353277e+06;

            return Math.Log(z) + x * numerator / denominator;
        }

        // Above this value the result overflows, so +∞ is returned.
        if (x > 2.556348e+305) return double.PositiveInfinity;

        // The leading Stirling terms. Above 1e8 the 1/x correction is skipped.
        q = (x - 0.5) * Math.Log(x) - x + 0.9189385332046728;
        if (x > 1e+08) return q;

        p = 1 / (x * x);

        // For x ≥ 1000 a shorter correction series is used.
        if (x >= 1000)
            q += ((0.0007936507936507937 * p - 0.002777777777777778) * p + 0.08333333333333333) / x;
        else
            q += ((((0.0008116141674705085 * p - 0.0005950619042843014) * p + 0.0007936503404577169) * p - 0.002777777777300997) * p + 0.08333333333333319) / x;

        return q;
    }

    /// <summary>
    /// Epsilon is 2^-53, the relative rounding unit of a double. It serves as the term cutoff and
    /// the per-term error estimate.
    /// </summary>
    private static double Epsilon = 1.1102230246251565e-16;
    private static double SqrtTwoPi = 2.5066282746310007;
}

internal partial class BesselJFunction
{
    /// <summary>
    /// J of whole order n at x: (1/pi) times the integral over 0..pi of cos(n t - x sin t). The
    /// integrand is smooth and periodic, so the trapezoid rule is exact to rounding once it has
    /// more points than |x| + n.
    /// </summary>
    private static double ᜂ(ref CalculationEngine.EvalState state, double order, double x)
    {
        // The point count grows with |x| + order and is clamped to 64..200000. For x = 10 and
        // order 2 it is 2·12 + 64 = 88.
        int points = (int)Math.Min(200000.0, Math.Max(64.0, 2.0 * (Math.Abs(x) + order) + 64.0));
        double step = Math.PI / points;
        // The t = 0 endpoint contributes cos 0 = 1 and the t = π endpoint contributes
        // cos(order·π). Each gets half weight under the trapezoid rule.
        double sum = 0.5 * (1.0 + Math.Cos(order * Math.PI));
        for (int i = 1; i < points; i++)
        {
            double t = i * step;
            sum += Math.Cos(order * t - x * Math.Sin(t));
        }
        // Dividing by points equals step/π times the sum. Example, order 0 and x 0: the sum is 1 +
        // 63 = 64 over 64 points, so the result is 1.
        return sum / points;
    }
}

internal partial class BesselJFunction : ArgumentEvaluator
{
    internal BesselJFunction(CalculationEngine engine,
                                 CriteriaOperator op,
                                 Expression[] args, Expression source)
        : base(engine, op,
              FunctionFlags.ᜈ
            | FunctionFlags.ᜏ,
        args, source)
    {
    }


    internal override void Evaluate(ref CalculationEngine.EvalState state,
                               Operand result)
    {
        result.ᜁ(eaz(ref state));
    }

    /// <summary>
    /// Same argument handling as BesselIFunction.EvaluateAt, with the trapezoid method doing the
    /// computation.
    /// </summary>
    internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index,
                            NumericResult result)
    {
        if (CheckCountExact(ref state, 2))
        {
            double
                x = ReadNumberValue(ref state,
                            state.ᜨ()
                            [index]),

                     order = ReadNumberValue(ref state,
                            state.ᜨ()
                                [index + 1]);

            if (!state.fra()) result.ᜁ(CountWithRepetition(ref state, x, order));
        }
    }

    internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
    {
        if (CheckCountExact(ref state, 2))
        {
            double
                x = ReadNumber(ref state, epd[0]),
                order = ReadNumber(ref state, epd[1]);

            if (!state.fra())
                sink.ᜀ(ref state, CountWithRepetition(ref state, x, order));
            else state.ᜃ(ref sink);
        }
        else state.ᜃ(ref sink);
    }

    internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
    {
        if (CheckCountExact(ref state, 2))
            return CountWithRepetition(ref state, ReadNumber(ref state, epd[0]), ReadNumber(ref state, epd[1]));
        else return 0;
    }

    /// <summary>
    /// A negative order fails with #NUM!, and a fractional order is floored, so 1.9 is evaluated as
    /// order 1 by the trapezoid sum.
    /// </summary>
    private double CountWithRepetition(ref CalculationEngine.EvalState state, double x, double order)
    {
        if (!state.fra())
        {
            if (order < 0) state.ᜀ(ValueError.Num);
            else
            {
                order = Math.Floor(order);
                return state.ᜇ(ᜂ(ref state, order, x));
            }
        }
        return 0;
    }
}
}
