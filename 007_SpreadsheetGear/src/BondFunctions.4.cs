/*
 * Converts numbers between radixes 2, 8, 10 and 16 for the spreadsheet base-conversion functions,
 * and evaluates the BESSELI series on top of the shared function framework. The base conversions
 * go through two shared helpers. ParseDigits turns a number or text argument written in radix 2, 8
 * or 16 into a signed double, reading ten-digit values whose top digit is in the upper half of the
 * radix as two's-complement negatives. FormatDigits writes a double back out as uppercase digits
 * in the target radix. Each conversion class only checks its places argument and numeric range,
 * then calls one or both helpers with its radixes and bounds. GammaSeriesFunction multiplies a
 * power-and-exponential factor by a confluent hypergeometric function, choosing between a power
 * series and an asymptotic expansion by their error estimates and using its own Gamma and LogGamma
 * approximations.
 */
using System;

internal partial class BondFunctions {

    internal partial class RoundingFunction : BondFunctions.OptionalArgFunction
    {
        /// <summary>
        /// Reads argument as a signed integer written in the given radix and returns it as a
        /// double, or returns 0 after passing ValueError.Num or ValueError.Value to context.ᜀ.
        /// argument.ᜑ runs first, and argument.gpm() then picks the branch: RangeState.ᜁ reads a
        /// double whose decimal digits are the radix digits, RangeState.ᜂ reads text, RangeState.ᜀ
        /// yields 0, and any other state gives ValueError.Value. Both digit branches accept at most
        /// ten digits and reject results outside [minimum, maximum].
        /// </summary>
        internal static double ParseDigits(ref global::FormulaDecoder.ReferenceBuilder context, BondFunctions.ArgumentRange argument, int radix, long minimum, long maximum) {
            argument.ᜑ(ref context);
            BondFunctions.RangeState state = argument.gpm();
            switch (state) {
                case BondFunctions.RangeState.ᜀ:
                    return 0d;
                case BondFunctions.RangeState.ᜁ:
                    int digitCount = 0;
                    double placeValue = 1d;
                    double number = argument.ᜰ();
                    // A negative number cannot be a digit string, so it gives Num before the cast
                    // to long.
                    if (number < 0d) {
                        context.ᜀ(SpreadsheetGear.ValueError.Num);
                        break;
                    }
                    long digits = (long) number;
                    // The cast truncates, so a mismatch means the input had a fraction; for
                    // example 101.5 becomes 101 and fails this test.
                    if (digits != number) {
                        context.ᜀ(SpreadsheetGear.ValueError.Num);
                        break;
                    }
                    number = 0d;
                    // A ten-digit value whose leading digit is radix/2 or more is negative. For
                    // radix 2 the threshold is 1 * 1000000000, so 1000000000 through 1111111111
                    // are negative; for radix 8 it is 4000000000. The flag makes every lower digit
                    // use its complement radix-1-digit.
                    bool negative = digits >= radix / 2 * 1000000000L;
                    // Digits are peeled from the low end. The loop stops after ten of them, and
                    // any digits left over are caught by the check after the loop.
                    while (digitCount < 10 && digits > 0L) {
                        long digit = digits % 10L;
                        // Each decimal digit of the number must still be valid in the radix, so a
                        // 2 in a binary value gives Num at once.
                        if (digit >= radix) {
                            context.ᜀ(SpreadsheetGear.ValueError.Num);
                            return 0d;
                        }
                        // The tenth digit carries the sign: it is reduced by radix/2, complemented
                        // within the lower half, added, and the whole sum n becomes -(n+1). Trace
                        // for binary 1000000000: the nine low zeros complement to 1s worth 511,
                        // the top 1 becomes 0, and the result is -(511+1) = -512. For 1111111111
                        // the sum is 0, giving -(0+1) = -1.
                        if (digitCount == 9 && digit >= radix / 2) {
                            digit -= radix / 2;
                            digit = radix / 2 - 1 - digit;
                            number += digit * placeValue;
                            number = -(number + 1d);
                        }
                        else if (negative) {
                            digit = radix - 1 - digit;
                            number += digit * placeValue;
                        }
                        else {
                            number += digit * placeValue;
                        }
                        // The place value grows by one factor of radix per digit, so for binary it
                        // runs 1, 2, 4, 8 and so on.
                        placeValue *= radix;
                        digits /= 10L;
                        digitCount++;
                    }
                    // More than ten digits, or a value outside [minimum, maximum], gives Num. For
                    // example, the BIN2OCT bounds of -512 and 511 hold every ten-bit value.
                    if (digits > 0L || number < minimum || number > maximum) {
                        context.ᜀ(SpreadsheetGear.ValueError.Num);
                        break;
                    }
                    return context.ᜇ(number);
                // Text branch with the same two's-complement rules. Characters are read by index
                // from the last one down, and each is passed to upperDigits.ᜁ and, when that
                // returns -1, to lowerDigits.ᜁ.
                case BondFunctions.RangeState.ᜂ:
                    double textPlaceValue = 1d;
                    EvalState text = argument.ᜱ();
                    int length = text.ᜆ();
                    // Text longer than ten characters gives Num before any digit is read.
                    if (length > 10) {
                        context.ᜀ(SpreadsheetGear.ValueError.Num);
                        break;
                    }
                    double textResult = 0d;
                    // Empty text skips the loop and yields 0, which then still goes through the
                    // range check.
                    if (length != 0) {
                        char character = text.ᜄ(0);
                        int textDigit = upperDigits.ᜁ(character, 0);
                        if (textDigit == -1) {
                            textDigit = lowerDigits.ᜁ(character, 0);
                        }
                        // Only a full ten-character string can be negative, and its first
                        // character decides. Hex FFFFFFFFFF is negative because its first digit 15
                        // is at least 8, while nine F's are the positive 68719476735.
                        bool textNegative = length == 10 && !(textDigit < radix / 2);
                        // The post-decrement makes length the index of the character handled in
                        // this pass. It runs from the last character down to 0, so textPlaceValue
                        // matches the digit's position.
                        while (length-- > 0) {
                            character = text.ᜄ(length);
                            textDigit = upperDigits.ᜁ(character, 0);
                            if (textDigit == -1) {
                                textDigit = lowerDigits.ᜁ(character, 0);
                            }
                            // A result of -1 from both lookups, or a digit not valid in this radix
                            // such as 8 in octal, gives Num immediately.
                            if (textDigit == -1 || textDigit >= radix) {
                                context.ᜀ(SpreadsheetGear.ValueError.Num);
                                return 0d;
                            }
                            // At index 0 of a negative string the sign digit is folded exactly as
                            // in the numeric branch. For FFFFFFFFFF, nine complemented F's add 0,
                            // the leading F gives 15-8=7 and then 8-1-7=0, and the result is
                            // -(0+1) = -1.
                            if (length == 0 & textNegative) {
                                textDigit -= radix / 2;
                                textDigit = radix / 2 - 1 - textDigit;
                                textResult += textDigit * textPlaceValue;
                                textResult = -(textResult + 1d);
                            }
                            else if (textNegative) {
                                textDigit = radix - 1 - textDigit;
                                textResult += textDigit * textPlaceValue;
                            }
                            else {
                                textResult += textDigit * textPlaceValue;
                            }
                            textPlaceValue *= radix;
                        }
                    }
                    // Text results face the same bounds as numeric ones.
                    if (textResult < minimum || textResult > maximum) {
                        context.ᜀ(SpreadsheetGear.ValueError.Num);
                        break;
                    }
                    return textResult;
                // Any other RangeState gives ValueError.Value.
                default:
                    context.ᜀ(SpreadsheetGear.ValueError.Value);
                    break;
            }
            return 0d;
        }

        /// <summary>
        /// Writes value into text as uppercase digits in the given radix. A positive places pads or
        /// limits the output to exactly that many characters, and places 0 writes only the
        /// significant digits. A negative value always writes ten digits in two's complement. If
        /// the digits do not fit the places allowed, ValueError.Num is passed to context.ᜀ after
        /// the text has been written.
        /// </summary>
        internal static void FormatDigits(ref global::FormulaDecoder.ReferenceBuilder context, double value, int radix, int places, ref EvalState text) {
            context.ᜇ(value);
            long remaining = (long) value;
            bool negative = false;
            // A negative value becomes its ones'-complement magnitude, and each digit is later
            // written as radix-1-digit. So -1 gives remaining 0 and becomes 1111111111 in binary,
            // and -512 gives remaining 511 and becomes 1000000000.
            if (remaining < 0L) {
                negative = true;
                // The caller's places is replaced by 10, so a negative value has ten digits
                // whatever width was asked for.
                places = 10;
                remaining = -(remaining + 1L);
            }
            // With places 0 the buffer is sized for ten digits and filled from the right. text.ᜅ
            // and text.ᜊ receive that size before any digit is placed.
            int position = places > 0 ? places : 10;
            text.ᜅ(position);
            text.ᜊ(position);
            // Digits go in from the last position leftwards. With places 0 the loop stops once
            // remaining reaches 0, but the position==10 test forces one pass, so 0 is written as
            // the single digit 0. Trace for 10 in binary with places 0: positions 9, 8, 7 and 6
            // get 0, 1, 0 and 1, giving 1010 and leaving position at 6.
            while (position > 0 && (places > 0 || (remaining > 0L || position == 10))) {
                position--;
                int digit = (int) (remaining % radix);
                if (negative) {
                    digit = radix - 1 - digit;
                }
                text.ᜀ(position, upperDigits.ᜄ(digit));
                remaining /= radix;
            }
            // A leftover value means the number needs more digits than places allowed. For
            // example, 10 in binary with places 2 writes 10 and leaves remaining 2, so Num is
            // passed to context.ᜀ.
            if (remaining > 0L) {
                context.ᜀ(SpreadsheetGear.ValueError.Num);
            }
            // With places 0 the digits occupy only the right end of the ten-slot buffer. text.ᜌ
            // receives their count, 10 - position, which is 4 in the 1010 example.
            if (places == 0 && position > 0) {
                text.ᜌ(10 - position);
            }
        }
        /// <summary>
        /// Digit characters in value order. FormatDigits passes a digit value to upperDigits.ᜄ, and
        /// ParseDigits also consults lowerDigits.
        /// </summary>
        private static EvalState upperDigits = new EvalState("0123456789ABCDEF");
        private static EvalState lowerDigits = new EvalState("0123456789abcdef");
    }

    internal class BinaryToOctalFunction : BondFunctions.OptionalArgFunction // BIN2OCT
    {
        internal BinaryToOctalFunction(global::FormulaDecoder decoder, BondFunctions.ArgumentContext.FunctionDef definition, BondFunctions.ArgumentDescriptor[] arguments, BondFunctions.ArgumentDescriptor owner) : base(decoder, definition, arguments, owner) {
        }

        /// <summary>
        /// Places must be 1 to 10 unless this.ᜍ() is 1. The binary argument is parsed with bounds
        /// -512 and 511 and written in octal, so binary 1111111111, which parses to -1, comes out
        /// as 7777777777.
        /// </summary>
        internal override void ComputeWithOption(ref global::FormulaDecoder.ReferenceBuilder context, BondFunctions.ArgumentRange argument, int places, ref EvalState text) {
            if (places > 0 && places <= 10 || this.ᜍ() == 1) {
                double value = BondFunctions.RoundingFunction.ParseDigits(ref context, argument, 2, -512L, 511L);
                BondFunctions.RoundingFunction.FormatDigits(ref context, value, 8, places, ref text);
                return;
            }
            context.ᜀ(SpreadsheetGear.ValueError.Num);
        }
    }

    /// <summary>
    /// Base class for the decimal-to-radix functions. Each entry point reads the number and an
    /// optional places operand, then calls the subclass's Format to write the text. When this.ᜍ()
    /// is not 2, places stays 0.
    /// </summary>
    internal abstract class BaseFormatFunction : FunctionBase {
        internal abstract void Format(ref global::FormulaDecoder.ReferenceBuilder context, double number, int places, ref EvalState text);

        internal BaseFormatFunction(global::FormulaDecoder decoder, ArgumentContext.FunctionDef definition, ArgumentDescriptor[] arguments, ArgumentDescriptor owner) : base(decoder, definition, FunctionFlags.ᜉ | FunctionFlags.ᜏ, arguments, owner) {
        }

        /// <summary>
        /// If gmk[0].gld() is true, or there are two operands and gmk[1].gld() is true,
        /// ValueError.Value is passed instead of formatting. result.gkk() is called before Format
        /// writes into result.gkc.
        /// </summary>
        internal override void Evaluate(ref global::FormulaDecoder.ReferenceBuilder context, BondFunctions.ArgumentRange result) {
            if (this.ᜁ(ref context, 1, 2)) {
                if (!gmk[0].gld()) {
                    if (this.ᜍ() != 2 || !gmk[1].gld()) {
                        double number = this.ᜂ(ref context, gmk[0]);
                        int places = 0;
                        if (this.ᜍ() == 2) {
                            places = this.ᜀ(ref context, gmk[1]);
                        }
                        result.gkk();
                        this.Format(ref context, number, places, ref result.gkc);
                        return;
                    }
                }
                context.ᜀ(SpreadsheetGear.ValueError.Value);
            }
        }

        /// <summary>
        /// Array path: the number and places come from consecutive slots index and index+1 of
        /// context.ᜧ(). They are read with this.ᜄ and this.ᜂ rather than from gmk, and there is no
        /// gld check here.
        /// </summary>
        internal override void EvaluateElement(ref global::FormulaDecoder.ReferenceBuilder context, int index, BondFunctions.ResultSink sink) {
            if (this.ᜁ(ref context, 1, 2)) {
                double number = this.ᜄ(ref context, context.ᜧ()[index]);
                int places = 0;
                if (this.ᜍ() == 2) {
                    places = this.ᜂ(ref context, context.ᜧ()[index + 1]);
                }
                sink.gkk();
                this.Format(ref context, number, places, ref sink.gkc);
            }
        }

        /// <summary>
        /// Formats into a scratch range from context.ᜌ() between context.hql() and context.hqh(),
        /// and the success path calls hqh before returning. If context.hpu() is true after Format,
        /// result goes to context.ᜃ instead of taking the scratch text.
        /// </summary>
        internal override void EvaluateReference(ref global::FormulaDecoder.ReferenceBuilder context, ref BiffSheet.CellResult result) {
            if (this.ᜁ(ref context, 1, 2)) {
                if (!gmk[0].gld()) {
                    if (this.ᜍ() != 2 || !gmk[1].gld()) {
                        double number = this.ᜂ(ref context, gmk[0]);
                        context.hql();
                        BondFunctions.ArgumentRange scratch = context.ᜌ();
                        int places = 0;
                        if (this.ᜍ() == 2) {
                            places = this.ᜀ(ref context, gmk[1]);
                        }
                        this.Format(ref context, number, places, ref scratch.gkc);
                        if (!context.hpu()) {
                            context.ᜀ(ref result, ref scratch.gkc);
                        }
                        else {
                            context.ᜃ(ref result);
                        }
                        context.hqh();
                        return;
                    }
                }
                context.ᜀ(SpreadsheetGear.ValueError.Value);
            }
            // Both the failed guard and the failed operand check end here, so result is handed to
            // context.ᜃ on those paths.
            context.ᜃ(ref result);
        }

        /// <summary>
        /// Same operand handling as Evaluate, except that Format writes straight into the caller's
        /// text.
        /// </summary>
        internal override void EvaluateText(ref global::FormulaDecoder.ReferenceBuilder context, ref EvalState text) {
            if (this.ᜁ(ref context, 1, 2)) {
                if (!gmk[0].gld()) {
                    if (this.ᜍ() != 2 || !gmk[1].gld()) {
                        double number = this.ᜂ(ref context, gmk[0]);
                        int places = 0;
                        if (this.ᜍ() == 2) {
                            places = this.ᜀ(ref context, gmk[1]);
                        }
                        this.Format(ref context, number, places, ref text);
                        return;
                    }
                }
                context.ᜀ(SpreadsheetGear.ValueError.Value);
            }
        }
    }

    internal class DecimalToBinaryFunction : BondFunctions.BaseFormatFunction // DEC2BIN
    {
        internal DecimalToBinaryFunction(global::FormulaDecoder decoder, ArgumentContext.FunctionDef definition, ArgumentDescriptor[] arguments, ArgumentDescriptor owner) : base(decoder, definition, arguments, owner) {
        }

        /// <summary>
        /// DEC2BIN accepts -512 up to but not including 512, the range ten binary digits cover in
        /// two's complement. Numbers out of range, or places outside 1 to 10 when this.ᜍ() is not
        /// 1, give Num.
        /// </summary>
        internal override void Format(ref global::FormulaDecoder.ReferenceBuilder context, double number, int places, ref EvalState text) {
            if (places > 0 && places <= 10 || this.ᜍ() == 1) {
                if (number >= -512d && number < 512d) {
                    BondFunctions.RoundingFunction.FormatDigits(ref context, number, 2, places, ref text);
                    return;
                }
            }
            context.ᜀ(SpreadsheetGear.ValueError.Num);
        }
    }

    internal class DecimalToHexFunction : BondFunctions.BaseFormatFunction // DEC2HEX
    {
        internal DecimalToHexFunction(global::FormulaDecoder decoder, ArgumentContext.FunctionDef definition, ArgumentDescriptor[] arguments, ArgumentDescriptor owner) : base(decoder, definition, arguments, owner) {
        }

        internal override void Format(ref global::FormulaDecoder.ReferenceBuilder context, double number, int places, ref EvalState text) {
            if (places > 0 && places <= 10 || this.ᜍ() == 1) {
                // The bound 549755813888 is half of 16^10, so every accepted value fits in ten hex
                // digits.
                if (number >= -5.49755813888E+11 && number < 5.49755813888E+11) {
                    BondFunctions.RoundingFunction.FormatDigits(ref context, number, 16, places, ref text);
                    return;
                }
            }
            context.ᜀ(SpreadsheetGear.ValueError.Num);
        }
    }

    internal class DecimalToOctalFunction : BondFunctions.BaseFormatFunction // DEC2OCT
    {
        internal DecimalToOctalFunction(global::FormulaDecoder decoder, ArgumentContext.FunctionDef definition, ArgumentDescriptor[] arguments, ArgumentDescriptor owner) : base(decoder, definition, arguments, owner) {
        }

        internal override void Format(ref global::FormulaDecoder.ReferenceBuilder context, double number, int places, ref EvalState text) {
            if (places > 0 && places <= 10 || this.ᜍ() == 1) {
                // The bound 536870912 is half of 8^10, so accepted values fit in ten octal digits.
                if (number >= -5.36870912E+08 && number < 5.36870912E+08) {
                    BondFunctions.RoundingFunction.FormatDigits(ref context, number, 8, places, ref text);
                    return;
                }
            }
            context.ᜀ(SpreadsheetGear.ValueError.Num);
        }
    }

    internal class HexToBinaryFunction : BondFunctions.OptionalArgFunction // HEX2BIN
    {
        internal HexToBinaryFunction(global::FormulaDecoder decoder, BondFunctions.ArgumentContext.FunctionDef definition, BondFunctions.ArgumentDescriptor[] arguments, BondFunctions.ArgumentDescriptor owner) : base(decoder, definition, arguments, owner) {
        }

        /// <summary>
        /// Hex input is limited to -512..511 so the binary result fits ten bits. For example,
        /// FFFFFFFE00 parses to -(511+1) = -512 and is written as 1000000000.
        /// </summary>
        internal override void ComputeWithOption(ref global::FormulaDecoder.ReferenceBuilder context, BondFunctions.ArgumentRange argument, int places, ref EvalState text) {
            if (places > 0 && places <= 10 || this.ᜍ() == 1) {
                double value = BondFunctions.RoundingFunction.ParseDigits(ref context, argument, 16, -512L, 511L);
                BondFunctions.RoundingFunction.FormatDigits(ref context, value, 2, places, ref text);
                return;
            }
            context.ᜀ(SpreadsheetGear.ValueError.Num);
        }
    }

    internal class HexToDecimalFunction : BondFunctions.NumericFunction // HEX2DEC
    {
        internal HexToDecimalFunction(global::FormulaDecoder decoder, BondFunctions.ArgumentContext.FunctionDef definition, BondFunctions.ArgumentDescriptor[] arguments, BondFunctions.ArgumentDescriptor owner) : base(decoder, definition, arguments, owner) {
        }

        /// <summary>
        /// Parses the base-16 argument and returns it through context.ᜇ. There is no places operand
        /// and nothing is formatted.
        /// </summary>
        internal override double ComputeNumber(ref global::FormulaDecoder.ReferenceBuilder context, BondFunctions.ArgumentRange argument) {
            return context.ᜇ(BondFunctions.RoundingFunction.ParseDigits(ref context, argument, 16, -549755813888L, 549877813887L));
        }
    }

    internal class HexToOctalFunction : BondFunctions.OptionalArgFunction // HEX2OCT
    {
        internal HexToOctalFunction(global::FormulaDecoder decoder, BondFunctions.ArgumentContext.FunctionDef definition, BondFunctions.ArgumentDescriptor[] arguments, BondFunctions.ArgumentDescriptor owner) : base(decoder, definition, arguments, owner) {
        }

        internal override void ComputeWithOption(ref global::FormulaDecoder.ReferenceBuilder context, BondFunctions.ArgumentRange argument, int places, ref EvalState text) {
            if (places > 0 && places <= 10 || this.ᜍ() == 1) {
                // Hex values must lie within -536870912..536870911 so the octal output fits ten
                // digits.
                double value = BondFunctions.RoundingFunction.ParseDigits(ref context, argument, 16, -536870912L, 536870911L);
                BondFunctions.RoundingFunction.FormatDigits(ref context, value, 8, places, ref text);
                return;
            }
            context.ᜀ(SpreadsheetGear.ValueError.Num);
        }
    }

    internal class OctalToBinaryFunction : BondFunctions.OptionalArgFunction // OCT2BIN
    {
        internal OctalToBinaryFunction(global::FormulaDecoder decoder, BondFunctions.ArgumentContext.FunctionDef definition, BondFunctions.ArgumentDescriptor[] arguments, BondFunctions.ArgumentDescriptor owner) : base(decoder, definition, arguments, owner) {
        }

        internal override void ComputeWithOption(ref global::FormulaDecoder.ReferenceBuilder context, BondFunctions.ArgumentRange argument, int places, ref EvalState text) {
            if (places > 0 && places <= 10 || this.ᜍ() == 1) {
                // Octal input is limited to -512..511. For example, 7777777000 complements its
                // three low zeros to 7 + 56 + 448 = 511 and parses to -512.
                double value = BondFunctions.RoundingFunction.ParseDigits(ref context, argument, 8, -512L, 511L);
                BondFunctions.RoundingFunction.FormatDigits(ref context, value, 2, places, ref text);
                return;
            }
            context.ᜀ(SpreadsheetGear.ValueError.Num);
        }
    }

    internal class OctalToDecimalFunction : BondFunctions.NumericFunction // OCT2DEC
    {
        internal OctalToDecimalFunction(global::FormulaDecoder decoder, BondFunctions.ArgumentContext.FunctionDef definition, BondFunctions.ArgumentDescriptor[] arguments, BondFunctions.ArgumentDescriptor owner) : base(decoder, definition, arguments, owner) {
        }

        internal override double ComputeNumber(ref global::FormulaDecoder.ReferenceBuilder context, BondFunctions.ArgumentRange argument) {
            // Numeric-only conversion, so an octal 7777777777 returns -1.
            return context.ᜇ(BondFunctions.RoundingFunction.ParseDigits(ref context, argument, 8, -536870912L, 536870911L));
        }
    }

    internal class OctalToHexFunction : BondFunctions.OptionalArgFunction // OCT2HEX
    {
        internal OctalToHexFunction(global::FormulaDecoder decoder, BondFunctions.ArgumentContext.FunctionDef definition, BondFunctions.ArgumentDescriptor[] arguments, BondFunctions.ArgumentDescriptor owner) : base(decoder, definition, arguments, owner) {
        }

        internal override void ComputeWithOption(ref global::FormulaDecoder.ReferenceBuilder context, BondFunctions.ArgumentRange argument, int places, ref EvalState text) {
            if (places > 0 && places <= 10 || this.ᜍ() == 1) {
                double value = BondFunctions.RoundingFunction.ParseDigits(ref context, argument, 8, -536870912L, 536870911L);
                // The result is written in hex, so octal 7777777777, which parses to -1, becomes
                // FFFFFFFFFF.
                BondFunctions.RoundingFunction.FormatDigits(ref context, value, 16, places, ref text);
                return;
            }
            context.ᜀ(SpreadsheetGear.ValueError.Num);
        }
    }

    internal class GammaSeriesFunction : BondFunctions.FunctionBase // BESSELI
    {

        internal GammaSeriesFunction(global::FormulaDecoder decoder, ArgumentContext.FunctionDef definition, ArgumentDescriptor[] arguments, ArgumentDescriptor owner) : base(decoder, definition, FunctionFlags.ᜈ | FunctionFlags.ᜏ, arguments, owner) {
        }

        /// <summary>
        /// The scalar result from EvaluateScalar is written into the range through ResultSink.ᜁ.
        /// </summary>
        internal override void Evaluate(ref global::FormulaDecoder.ReferenceBuilder context, BondFunctions.ArgumentRange result) {
            ((BondFunctions.ResultSink) result).ᜁ(this.EvaluateScalar(ref context));
        }

        /// <summary>
        /// Array element path: x and order come from slots index and index+1 of context.ᜧ().
        /// Nothing is written to sink if context.hpu() is true after reading them.
        /// </summary>
        internal override void EvaluateElement(ref global::FormulaDecoder.ReferenceBuilder context, int index, BondFunctions.ResultSink sink) {
            if (this.ᜂ(ref context, 2)) {
                double x = this.ᜄ(ref context, context.ᜧ()[index]);
                double order = this.ᜄ(ref context, context.ᜧ()[index + 1]);
                if (!context.hpu()) {
                    sink.ᜁ(this.ComputeBessel(ref context, x, order));
                }
            }
        }

        /// <summary>
        /// If the this.ᜂ(ref context, 2) check fails, or context.hpu() is true after the operands
        /// are read, result is handed to context.ᜃ.
        /// </summary>
        internal override void EvaluateReference(ref global::FormulaDecoder.ReferenceBuilder context, ref BiffSheet.CellResult result) {
            if (this.ᜂ(ref context, 2)) {
                double x = this.ᜂ(ref context, gmk[0]);
                double order = this.ᜂ(ref context, gmk[1]);
                if (!context.hpu()) {
                    result.ᜀ(ref context, this.ComputeBessel(ref context, x, order));
                }
                else {
                    context.ᜃ(ref result);
                }
            }
            else {
                context.ᜃ(ref result);
            }
        }

        internal override double EvaluateScalar(ref global::FormulaDecoder.ReferenceBuilder context) {
            if (this.ᜂ(ref context, 2)) {
                return this.ComputeBessel(ref context, this.ᜂ(ref context, gmk[0]), this.ᜂ(ref context, gmk[1]));
            }
            return 0d;
        }

        /// <summary>
        /// A negative order gives Num. Otherwise order is floored, so 2.7 is evaluated as 2 and
        /// BesselSeries sees a non-negative whole order.
        /// </summary>
        private double ComputeBessel(ref global::FormulaDecoder.ReferenceBuilder context, double x, double order) {
            if (!context.hpu()) {
                if (order < 0d) {
                    context.ᜀ(SpreadsheetGear.ValueError.Num);
                }
                else {
                    order = Math.Floor(order);
                    return context.ᜇ(this.BesselSeries(ref context, order, x));
                }
            }
            return 0d;
        }

        /// <summary>
        /// Computes sign * exp(order*ln(|x|/2) - x) / Gamma(order+1), multiplied by the confluent
        /// hypergeometric function M(order+0.5, 2*order+1, 2x) from Hypergeometric.
        /// </summary>
        private double BesselSeries(ref global::FormulaDecoder.ReferenceBuilder context, double order, double x) {
            double term = Math.Floor(order);
            // Reflects negative whole orders. Coming from ComputeBessel, order is already
            // non-negative and whole, so this step and the fractional check under x < 0 do not
            // fire on that path.
            if (order < 0d && term == order) {
                order = -order;
                term = -term;
            }
            int sign = 1;
            if (x < 0d) {
                if (term != order) {
                    context.ᜀ(SpreadsheetGear.ValueError.Num);
                    return 0d;
                }
                // For negative x an odd order flips the sign: order 3 with x = -2 gives sign -1,
                // while order 2 keeps +1.
                if (order != 2d * Math.Floor(order / 2d)) {
                    sign = -1;
                }
            }
            // At x = 0 the power factor is handled directly: order 0 gives 1 and positive orders
            // give 0.
            if (x == 0d) {
                if (order == 0d) {
                    return 1d;
                }
                if (order < 0d) {
                    context.ᜀ(SpreadsheetGear.ValueError.Num);
                    return double.MaxValue;
                }
                return 0d;
            }
            double magnitude = Math.Abs(x);
            term = order * Math.Log(0.5 * magnitude) - x;
            term = sign * Math.Exp(term) / Gamma(order + 1d);
            // magnitude is reused as the first hypergeometric parameter a = order + 0.5. The call
            // then passes b = 2a = 2*order + 1 and z = 2x.
            magnitude = order + 0.5;
            return context.ᜇ(term * Hypergeometric(ref context, magnitude, 2d * magnitude, 2d * x));
        }

        /// <summary>
        /// Evaluates M(a, b, z) with the power series. Only when that error estimate is 1E-15 or
        /// more does it also try the asymptotic expansion, keeping whichever estimate is smaller. A
        /// best error above 1E-12 passes Num to context.ᜀ, but the chosen value is still returned.
        /// </summary>
        private static double Hypergeometric(ref global::FormulaDecoder.ReferenceBuilder context, double a, double b, double z) {
            double error = 0d;
            double result = HypergeometricSeries(ref context, a, b, z, ref error);
            double bestError = error;
            if (bestError >= 1E-15) {
                double asymptotic = HypergeometricAsymptotic(ref context, a, b, z, ref error);
                double asymptoticError = error;
                if (asymptoticError < bestError) {
                    bestError = asymptoticError;
                    result = asymptotic;
                }
            }
            if (bestError > 1E-12) {
                context.ᜀ(SpreadsheetGear.ValueError.Num);
            }
            return result;
        }

        /// <summary>
        /// Sums the series 1 + sum of (a)_n z^n / ((b)_n n!), forming each term from the previous
        /// one by the factor z*(a+n-1)/((b+n-1)*n). It stops when a term's magnitude reaches
        /// Epsilon or after 200 terms. The error it reports is relative, built from the term count
        /// and the largest term compared with the sum.
        /// </summary>
        private static double HypergeometricSeries(ref global::FormulaDecoder.ReferenceBuilder context, double a, double b, double z, ref double error) {
            double estimate;
            double an = a;
            double bn = b;
            double term = 1d;
            double sum = 1d;
            double n = 1d;
            double magnitude = 1d;
            double maxTerm = 0d;
            while (magnitude > Epsilon) {
                // A zero bn would divide by zero, so Num is passed and double.MaxValue is
                // returned.
                if (bn == 0d) {
                    context.ᜀ(SpreadsheetGear.ValueError.Num);
                    return double.MaxValue;
                }
                // A zero an makes this and every later term zero, so the sum is exact here. error
                // is left as the caller set it, and Hypergeometric starts it at 0, so the series
                // result is kept.
                if (an == 0d) {
                    return sum;
                }
                if (n > 200d) {
                    break;
                }
                // Trace with a=0.5, b=1, z=2: the first factor is 2*0.5/(1*1) = 1, so sum becomes
                // 2. The next factor is 2*1.5/(2*2) = 0.75, giving term 0.75 and sum 2.75.
                double factor = z * (an / (bn * n));
                double factorMagnitude = Math.Abs(factor);
                // If the next multiplication would push the largest term past double.MaxValue, the
                // partial sum is returned with error 1. That error makes Hypergeometric try the
                // asymptotic expansion.
                if (factorMagnitude > 1d && maxTerm > double.MaxValue / factorMagnitude) {
                    estimate = 1d;
                    error = estimate;
                    return sum;
                }
                term *= factor;
                sum += term;
                magnitude = Math.Abs(term);
                if (magnitude > maxTerm) {
                    maxTerm = magnitude;
                }
                an++;
                bn++;
                n++;
            }
            // The error is Epsilon*n plus Epsilon times the largest term over |sum|, so large
            // intermediate terms that cancel in the sum raise the estimate.
            if (sum != 0d) {
                maxTerm /= Math.Abs(sum);
            }
            maxTerm *= Epsilon;
            estimate = Math.Abs(Epsilon * n + maxTerm);
            error = estimate;
            return sum;
        }

        /// <summary>
        /// Asymptotic form of M(a, b, z) for large |z|, built from two scaled series. The first,
        /// with factor |z|^-a / Gamma(b-a), is returned for negative z. The second, with factor e^z
        /// |z|^(a-b) / Gamma(a), is returned otherwise. Both errors are combined, made relative to
        /// the result and multiplied by 30.
        /// </summary>
        private static double HypergeometricAsymptotic(ref global::FormulaDecoder.ReferenceBuilder context, double a, double b, double z, ref double error) {
            double errorEstimate, result;
            // z = 0 cannot use this form. The error of 1 keeps Hypergeometric from preferring it
            // over a series estimate below 1.
            if (z == 0d) {
                errorEstimate = 1d;
                result = double.MaxValue;
                error = errorEstimate;
                return result;
            }
            double temp = Math.Log(Math.Abs(z));
            double secondExponent = z + temp * (a - b);
            double firstExponent = -temp * a;
            // ln Gamma(b) is added to both exponents only for positive b. For negative b, Gamma(b)
            // is multiplied in at the end instead.
            if (b > 0d) {
                temp = LogGamma(b);
                secondExponent += temp;
                firstExponent += temp;
            }
            double first = AsymptoticSeries(ref context, a, a - b + 1d, -1d / z, 1, ref error);
            double firstError = error;
            temp = Math.Exp(firstExponent) / Gamma(b - a);
            first *= temp;
            double scaledFirstError = firstError * temp;
            double second = AsymptoticSeries(ref context, b - a, 1d - a, 1d / z, 2, ref error);
            double secondError = error;
            // For negative a, Gamma(a) is used directly, because LogGamma returns the log of
            // |Gamma| and would drop its sign.
            if (a < 0d) {
                temp = Math.Exp(secondExponent) / Gamma(a);
            }
            else {
                temp = Math.Exp(secondExponent - LogGamma(a));
            }
            second *= temp;
            secondError *= temp;
            // Both series are computed but only one is returned, while the error sum still
            // includes both.
            result = z < 0d ? first : second;
            errorEstimate = Math.Abs(scaledFirstError) + Math.Abs(secondError);
            if (b < 0d) {
                temp = Gamma(b);
                result *= temp;
                errorEstimate *= Math.Abs(temp);
            }
            if (result != 0d) {
                errorEstimate /= Math.Abs(result);
            }
            errorEstimate *= 30d;
            error = errorEstimate;
            return result;
        }

        /// <summary>
        /// Sums an asymptotic series with terms (a)_n (b)_n z^n / n! and stops at the smallest
        /// term. When a term grows past the previous one, or after 200 terms, FinishAsymptotic
        /// closes the sum with a corrected last term. sum runs one term behind lastTerm, so a term
        /// is added only after the next one has proved smaller.
        /// </summary>
        private static double AsymptoticSeries(ref global::FormulaDecoder.ReferenceBuilder context, double a, double b, double z, int kind, ref double error) {
            double an = a;
            double bn = b;
            double term = 1d;
            double lastTerm = 1d;
            double sum = 0d;
            double n = 1d;
            double magnitude = 1d;
            // Starting at 1E+09 means a first term counts as growth only if it exceeds that value.
            double previousMagnitude = 1E+09;
            double maxTerm = 0d;
            do {
                // A zero parameter makes every later term zero, so the series is exact. The break
                // falls through to the end, which adds the pending term.
                if (an == 0d || bn == 0d) {
                    break;
                }
                double factor = an * (bn * z / n);
                double factorMagnitude = Math.Abs(factor);
                // Overflow guard as in HypergeometricSeries, except that here error is
                // double.MaxValue and Num is passed to context.ᜀ.
                if (factorMagnitude > 1d && maxTerm > double.MaxValue / factorMagnitude) {
                    error = double.MaxValue;
                    context.ᜀ(SpreadsheetGear.ValueError.Num);
                    return sum;
                }
                term *= factor;
                magnitude = Math.Abs(term);
                if (magnitude > previousMagnitude) {
                    return FinishAsymptotic(z, n, ref lastTerm, b, a, ref sum, ref error, maxTerm, term, kind);
                }
                previousMagnitude = magnitude;
                sum += lastTerm;
                lastTerm = term;
                if (n > 200d) {
                    return FinishAsymptotic(z, n, ref lastTerm, b, a, ref sum, ref error, maxTerm, term, kind);
                }
                an++;
                bn++;
                n++;
                if (magnitude > maxTerm) {
                    maxTerm = magnitude;
                }
            } while (magnitude > Epsilon);
            // Normal end: the pending term is added, and the error comes from Epsilon times the
            // term count plus the largest term.
            error = Math.Abs(Epsilon * (n + maxTerm));
            lastTerm = term;
            sum += lastTerm;
            return sum;
        }

        /// <summary>
        /// Adds the last accepted term scaled by a kind-specific factor in place of the raw term. n
        /// is stepped back to that term's index, and z is inverted so the ±1/z series argument
        /// becomes ±z again. The error adds the magnitude of the first growing term.
        /// </summary>
        private static double FinishAsymptotic(double z, double n, ref double lastTerm, double b, double a, ref double sum, ref double error, double maxTerm, double term, int kind) {
            n--;
            z = 1d / z;
            switch (kind) {
                case 1:
                    lastTerm = lastTerm * (0.5 + (0.125 + 0.25 * b - 0.5 * a + 0.25 * z - 0.25 * n) / z);
                    break;
                case 2:
                    lastTerm = lastTerm * (0.6666666666666666 - b + 2d * a + z - n);
                    break;
            }
            error = Epsilon * (n + maxTerm) + Math.Abs(term);
            sum = sum + lastTerm;
            return sum;
        }

        /// <summary>
        /// Gamma function. NaN and positive infinity pass through, and negative infinity, zero and
        /// negative integers give NaN. Above 33 in magnitude it uses StirlingGamma, with a
        /// reflection for negatives. Otherwise it moves x into [2, 3) by the recurrence and applies
        /// a rational approximation in x-2. Trace: Gamma(5) multiplies 4 and 3 while stepping down
        /// to 2 and returns 24 exactly, while Gamma(4.5) gives 3.5*2.5 = 8.75 times the
        /// approximation at 0.5.
        /// </summary>
        private static double Gamma(double x) {
            double integerPart, result;
            int sign = 1;
            if (double.IsNaN(x)) {
                return x;
            }
            if (x >= double.PositiveInfinity) {
                return x;
            }
            if (x <= double.NegativeInfinity) {
                return double.NaN;
            }
            double absolute = Math.Abs(x);
            if (absolute > 33d) {
                if (x < 0d) {
                    integerPart = Math.Floor(absolute);
                    if (integerPart == absolute) {
                        return double.NaN;
                    }
                    // For negative x, an even floor of |x| makes the result negative. For example,
                    // x = -34.5 has floor 34, so sign is -1.
                    if (((int) integerPart & 1) == 0) {
                        sign = -1;
                    }
                    // The fractional part is folded to at most 0.5 from the nearest integer before
                    // the sine, and a zero sine gives NaN. The result is pi / (|x| sin(pi f)
                    // StirlingGamma(|x|)).
                    result = absolute - integerPart;
                    if (result > 0.5) {
                        integerPart++;
                        result = absolute - integerPart;
                    }
                    result = absolute * Math.Sin(3.141592653589793 * result);
                    if (result == 0d) {
                        return double.NaN;
                    }
                    result = Math.Abs(result);
                    result = 3.141592653589793 / (result * StirlingGamma(absolute));
                }
                else {
                    result = StirlingGamma(x);
                }
                return sign * result;
            }
            result = 1d;
            while (x >= 3d) {
                x--;
                result *= x;
            }
            // Negative x below 33 in magnitude is stepped up by dividing by x and adding 1. For
            // example, -0.5 gives result -2 at x = 0.5; the next loop divides by 0.5 and 1.5 to
            // reach 2.5, so Gamma(-0.5) is -2.667 times Gamma(2.5). Landing exactly on 0, as
            // negative integers do, gives NaN.
            while (x < 0d) {
                // Within 1E-09 of zero, the formula result / ((1 + c*x) * x) ends the computation
                // instead of further steps.
                if (x > -1E-09) {
                    if (x == 0d) {
                        return double.NaN;
                    }
                    return result / ((1d + 0.5772156649015329 * x) * x);
                }
                else {
                    result /= x;
                    x++;
                }
            }
            while (x < 2d) {
                if (x < 1E-09) {
                    if (x == 0d) {
                        return double.NaN;
                    }
                    return result / ((1d + 0.5772156649015329 * x) * x);
                }
                else {
                    result /= x;
                    x++;
                }
            }
            if (x == 2d) {
                return result;
            }
            // x is now in (2, 3). The polynomial ratio in x-2 is scaled by the recurrence product
            // in result.
            x -= 2d;
            double numerator = (((((0.00016011952247675185 * x + 0.0011913514700658638) * x + 0.010421379756176158) * x + 0.04763678004571372) * x + 0.20744822764843598) * x + 0.4942148268014971) * x + 1d;
            double denominator = ((((((-2.3158187332412014E-05 * x + 0.0005396055804933034) * x + -0.004456419138517973) * x + 0.011813978522206043) * x + 0.035823639860549865) * x + -0.23459179571824335) * x + 0.0714304917030273) * x + 1d;
            return result * numerator / denominator;
        }

        /// <summary>
        /// Stirling approximation for large x: SqrtTwoPi times a power factor times a short
        /// polynomial in 1/x. Above 143.01608 the power factor is formed from two halves, each
        /// DoubleBits.ᜁ(x, 0.5*x - 0.25), with the division by Math.Exp(x) placed between them.
        /// </summary>
        private static double StirlingGamma(double x) {
            double series = 1d / x;
            series = 1d + series * ((((0.0007873113957930937 * series + -0.00022954996161337813) * series + -0.0026813261780578124) * series + 0.0034722222160545866) * series + 0.08333333333334822);
            double power = Math.Exp(x);
            if (x > 143.01608) {
                double halfPower = global::DoubleBits.ᜁ(x, 0.5 * x - 0.25);
                power = halfPower * (halfPower / power);
            }
            else {
                power = global::DoubleBits.ᜁ(x, x - 0.5) / power;
            }
            return SqrtTwoPi * power * series;
        }

        /// <summary>
        /// Returns the log of |Gamma(x)|. It uses a reflection below -34, a recurrence plus a
        /// rational approximation below 13, and a Stirling series above that, with NaN for zero and
        /// negative integers. Trace: LogGamma(5) steps shifted through 4, 3 and 2, collecting
        /// product 4*3*2 = 24, and returns ln 24.
        /// </summary>
        private static double LogGamma(double x) {
            double shift, value, shifted, product;
            // Reflection: logAbsolute is LogGamma(-x). A whole -x gives NaN, and the folded
            // fractional part feeds the sine.
            if (x < -34d) {
                value = -x;
                double logAbsolute = LogGamma(value);
                shift = Math.Floor(value);
                if (shift == value) {
                    return double.NaN;
                }
                product = value - shift;
                if (product > 0.5) {
                    shift++;
                    product = shift - value;
                }
                product = value * Math.Sin(3.141592653589793 * product);
                if (product == 0d) {
                    return double.NaN;
                }
                return 1.1447298858494002 - Math.Log(product) - logAbsolute;
            }
            if (x < 13d) {
                product = 1d;
                shift = 0d;
                shifted = x;
                while (shifted >= 3d) {
                    shift--;
                    shifted = x + shift;
                    product *= shifted;
                }
                while (shifted < 2d) {
                    if (shifted == 0d) {
                        return double.NaN;
                    }
                    product /= shifted;
                    shift++;
                    shifted = x + shift;
                }
                // The product can turn negative for negative x, so its absolute value is taken and
                // the result is ln|Gamma|.
                if (product < 0d) {
                    product = -product;
                }
                if (shifted == 2d) {
                    return Math.Log(product);
                }
                shift -= 2d;
                x += shift;
                double numerator = ((((-1378.2515256912086 * x + -38801.631513463784) * x + -331612.9927388712) * x + -1162370.974927623) * x + -1721737.0082083966) * x + -853555.6642457654;
                double denominator = (((((x + -351.81570143652345) * x + -17064.210665188115) * x + -220528.59055385445) * x + -1139334.4436798252) * x + -2532523.0717758294) * x + -2018891.4143353277;
                return Math.Log(product) + x * numerator / denominator;
            }
            // Very large arguments return positive infinity directly. Above 1E+08 only the leading
            // Stirling terms are kept, and from 1000 upward a three-term correction replaces the
            // five-term one.
            if (x > 2.556348E+305) {
                return double.PositiveInfinity;
            }
            value = (x - 0.5) * Math.Log(x) - x + 0.9189385332046728;
            if (x > 1E+08) {
                return value;
            }
            shift = 1d / (x * x);
            if (x >= 1000d) {
                value += ((0.0007936507936507937 * shift - 0.002777777777777778) * shift + 0.08333333333333333) / x;
            }
            else {
                value += ((((0.0008116141674705085 * shift + -0.0005950619042843014) * shift + 0.0007936503404577169) * shift + -0.002777777777300997) * shift + 0.08333333333333319) / x;
            }
            return value;
        }
        /// <summary>
        /// Convergence threshold for both series loops, and the unit in their error estimates.
        /// </summary>
        private static double Epsilon = 1.1102230246251565E-16;
        /// <summary>
        /// Multiplier applied in StirlingGamma.
        /// </summary>
        private static double SqrtTwoPi = 2.5066282746310007;
    }

    internal partial class BinomialFunction : BondFunctions.FunctionBase
    {
        internal BinomialFunction(global::FormulaDecoder decoder, ArgumentContext.FunctionDef definition, ArgumentDescriptor[] arguments, ArgumentDescriptor owner) : base(decoder, definition, FunctionFlags.ᜈ | FunctionFlags.ᜏ, arguments, owner) {
        }

        /// <summary>
        /// EvaluateScalar's result is written into the range through ResultSink.ᜁ. The element and
        /// reference paths mirror GammaSeriesFunction.
        /// </summary>
        internal override void Evaluate(ref global::FormulaDecoder.ReferenceBuilder context, BondFunctions.ArgumentRange result) {
            ((BondFunctions.ResultSink) result).ᜁ(this.EvaluateScalar(ref context));
        }

        internal override void EvaluateElement(ref global::FormulaDecoder.ReferenceBuilder context, int index, BondFunctions.ResultSink sink) {
            if (this.ᜂ(ref context, 2)) {
                double x = this.ᜄ(ref context, context.ᜧ()[index]);
                double order = this.ᜄ(ref context, context.ᜧ()[index + 1]);
                if (!context.hpu()) {
                    sink.ᜁ(this.ComputeResult(ref context, x, order));
                }
            }
        }

        internal override void EvaluateReference(ref global::FormulaDecoder.ReferenceBuilder context, ref BiffSheet.CellResult result) {
            if (this.ᜂ(ref context, 2)) {
                double x = this.ᜂ(ref context, gmk[0]);
                double order = this.ᜂ(ref context, gmk[1]);
                if (!context.hpu()) {
                    result.ᜀ(ref context, this.ComputeResult(ref context, x, order));
                }
                else {
                    context.ᜃ(ref result);
                }
            }
            else {
                context.ᜃ(ref result);
            }
        }

        internal override double EvaluateScalar(ref global::FormulaDecoder.ReferenceBuilder context) {
            if (this.ᜂ(ref context, 2)) {
                return this.ComputeResult(ref context, this.ᜂ(ref context, gmk[0]), this.ᜂ(ref context, gmk[1]));
            }
            return 0d;
        }

        /// <summary>
        /// A negative order gives Num. Otherwise order is floored, for example 3.9 to 3, and passed
        /// to ᜂ ahead of x, the reverse of the order in which the operands are read.
        /// </summary>
        private double ComputeResult(ref global::FormulaDecoder.ReferenceBuilder context, double x, double order) {
            if (!context.hpu()) {
                if (order < 0d) {
                    context.ᜀ(SpreadsheetGear.ValueError.Num);
                }
                else {
                    order = Math.Floor(order);
                    return context.ᜇ(ᜂ(ref context, order, x));
                }
            }
            return 0d;
        }
    }

}
