partial class BondFunctions
{
    internal partial struct OperandValue
    {
        /// <summary>
        /// Divides two complex operands with the usual conjugate formula. If either part of the
        /// quotient comes out infinite, NaN or exactly zero, it estimates the exponent of that
        /// part's numerator and of the denominator. When the difference between them lies inside a
        /// fixed window, it recomputes that part from rescaled inputs and multiplies the offset
        /// back in. The flags of both operands are OR'd into the result on every path, including
        /// the zero-divisor path.
        /// </summary>
        public static OperandValue Divide(OperandValue dividend, OperandValue divisor)
        {
            // Only an exact zero in both components counts as a zero divisor; a divisor with one
            // zero component goes through the formula. Both parts are set to positive infinity
            // whatever the dividend holds, so 0/0 and (-1-1i)/0 give the same quotient.
            if (divisor.real == 0d && divisor.imaginary == 0d)
            {
                return new OperandValue(double.PositiveInfinity, double.PositiveInfinity, dividend.flags | divisor.flags);
            }
            // For (a+bi)/(c+di) the quotient is ((ac+bd) + (bc-ad)i)/(c²+d²). For example, for
            // (1+2i)/(3+4i) the denominator is 9+16=25, the real part is (3+8)/25=0.44 and the
            // imaginary part is (6-4)/25=0.08.
            double denominator = divisor.real * divisor.real + divisor.imaginary * divisor.imaginary;
            double realPart = (dividend.real * divisor.real + dividend.imaginary * divisor.imaginary) / denominator;
            double imaginaryPart = (dividend.imaginary * divisor.real - dividend.real * divisor.imaginary) / denominator;
            // Squaring the divisor components or forming the numerator products can overflow to
            // infinity, collapse to zero, or pit infinity against zero as NaN, even when the true
            // quotient part is representable. Each of these outcomes sends that part into the
            // rescue path below. An exact zero part, such as the imaginary part of (2+0i)/(1+0i),
            // also enters it.
            if (double.IsInfinity(realPart) || double.IsNaN(realPart) || double.IsInfinity(imaginaryPart) || double.IsNaN(imaginaryPart) || realPart == 0.0 || imaginaryPart == 0.0)
            {
                // Each of the four components gets an integer exponent estimate: 0.301 times
                // DoubleBits.ᜉ of that component, truncated by the cast. A zero component is given
                // -325, so in the max selections below its products lose to products of nonzero
                // components with higher estimates.
                int realExponentA = ((dividend.real == 0.0) ? (-325) : ((int)(0.301 * DoubleBits.ᜉ(ref dividend.real))));
                int realExponentB = ((divisor.real == 0.0) ? (-325) : ((int)(0.301 * DoubleBits.ᜉ(ref divisor.real))));
                int imaginaryExponentA = ((dividend.imaginary == 0.0) ? (-325) : ((int)(0.301 * DoubleBits.ᜉ(ref dividend.imaginary))));
                int imaginaryExponentB = ((divisor.imaginary == 0.0) ? (-325) : ((int)(0.301 * DoubleBits.ᜉ(ref divisor.imaginary))));
                // The denominator c²+d² is estimated by doubling each divisor estimate and keeping
                // the larger, as the bigger squared term dominates the sum.
                int doubledRealExponentB = 2 * realExponentB;
                int doubledImaginaryExponentB = 2 * imaginaryExponentB;
                int denominatorExponent = ((doubledRealExponentB > doubledImaginaryExponentB) ? doubledRealExponentB : doubledImaginaryExponentB);
                // Each numerator product's estimate is the sum of its factors' estimates: ac and
                // bd feed the real numerator, bc and ad the imaginary one, and the larger of each
                // pair is kept. With estimates a=300, b=-325 (zero), c=10, d=5, the denominator is
                // max(20,10)=20, the real numerator is max(310,-320)=310 and the imaginary
                // numerator is max(-315,305)=305.
                int realProductExponent = realExponentA + realExponentB;
                int imaginaryProductExponent = imaginaryExponentA + imaginaryExponentB;
                int crossProductExponentA = imaginaryExponentA + realExponentB;
                int crossProductExponentB = realExponentA + imaginaryExponentB;
                int realNumeratorExponent = ((realProductExponent > imaginaryProductExponent) ? realProductExponent : imaginaryProductExponent);
                int imaginaryNumeratorExponent = ((crossProductExponentA > crossProductExponentB) ? crossProductExponentA : crossProductExponentB);
                // The real part is rescued only when its numerator estimate minus the denominator
                // estimate lies strictly between -324 and 310; in the example above, 310-20=290
                // qualifies. Outside that window, the infinite, NaN or zero value from the direct
                // formula is kept.
                if (realNumeratorExponent - denominatorExponent < 310 && realNumeratorExponent - denominatorExponent > -324)
                {
                    // Infinity, or NaN whose estimated difference is above -5, is treated as a
                    // too-large intermediate. NaN is tested here first, so a NaN with a difference
                    // between -5 and 5 takes this branch; only NaN at -5 or below falls through to
                    // the zero branch.
                    if (realPart == double.PositiveInfinity || realPart == double.NegativeInfinity || (double.IsNaN(realPart) && realNumeratorExponent - denominatorExponent > -5))
                    {
                        // scale accumulates the offsets applied to the operands. It starts at
                        // zero, so when no band below matches, the recomputation uses the original
                        // values and DoubleBits.ᜃ receives 0.
                        int scale = 0;
                        // A very small denominator estimate (below -400, else below -200) rebuilds
                        // denominator from the divisor components, each multiplied by
                        // DoubleBits.ᜃ(200) or ᜃ(100) and passed to DoubleBits.ᜁ with 2.0, and
                        // records 400 or 200 in scale. The value written to denominator stays in
                        // that variable for the rest of the method.
                        if (denominatorExponent < -400)
                        {
                            denominator = DoubleBits.ᜁ(divisor.real * DoubleBits.ᜃ(200), 2.0) + DoubleBits.ᜁ(divisor.imaginary * DoubleBits.ᜃ(200), 2.0);
                            scale = 400;
                        }
                        else if (denominatorExponent < -200)
                        {
                            denominator = DoubleBits.ᜁ(divisor.real * DoubleBits.ᜃ(100), 2.0) + DoubleBits.ᜁ(divisor.imaginary * DoubleBits.ᜃ(100), 2.0);
                            scale = 200;
                        }
                        // The adjustments are made to local copies so that dividend and divisor
                        // keep their original fields, which the imaginary-part rescue below reads
                        // again.
                        double dividendReal = dividend.real;
                        double dividendImaginary = dividend.imaginary;
                        double divisorReal = divisor.real;
                        double divisorImaginary = divisor.imaginary;
                        // One numerator band is picked from the real numerator estimate. Above 400
                        // or 200, all four components are multiplied by DoubleBits.ᜃ(-200) or
                        // ᜃ(-100); below -400 or -200, by ᜃ(200) or ᜃ(100). Each step moves scale
                        // by twice the argument passed, with opposite sign, as every product term
                        // combines one adjusted dividend part with one adjusted divisor part.
                        if (realNumeratorExponent > 400)
                        {
                            dividendReal *= DoubleBits.ᜃ(-200);
                            dividendImaginary *= DoubleBits.ᜃ(-200);
                            divisorReal *= DoubleBits.ᜃ(-200);
                            divisorImaginary *= DoubleBits.ᜃ(-200);
                            scale += 400;
                        }
                        else if (realNumeratorExponent > 200)
                        {
                            dividendReal *= DoubleBits.ᜃ(-100);
                            dividendImaginary *= DoubleBits.ᜃ(-100);
                            divisorReal *= DoubleBits.ᜃ(-100);
                            divisorImaginary *= DoubleBits.ᜃ(-100);
                            scale += 200;
                        }
                        else if (realNumeratorExponent < -400)
                        {
                            dividendReal *= DoubleBits.ᜃ(200);
                            dividendImaginary *= DoubleBits.ᜃ(200);
                            divisorReal *= DoubleBits.ᜃ(200);
                            divisorImaginary *= DoubleBits.ᜃ(200);
                            scale -= 400;
                        }
                        else if (realNumeratorExponent < -200)
                        {
                            dividendReal *= DoubleBits.ᜃ(100);
                            dividendImaginary *= DoubleBits.ᜃ(100);
                            divisorReal *= DoubleBits.ᜃ(100);
                            divisorImaginary *= DoubleBits.ᜃ(100);
                            scale -= 200;
                        }
                        // The real numerator ac+bd is recomputed from the adjusted components and
                        // divided by the possibly rebuilt denominator. Multiplying by
                        // DoubleBits.ᜃ(scale) then applies the accumulated offset to the result.
                        realPart = (dividendReal * divisorReal + dividendImaginary * divisorImaginary) / denominator;
                        realPart *= DoubleBits.ᜃ(scale);
                    }
                    else if (realPart == 0.0 || (double.IsNaN(realPart) && realNumeratorExponent - denominatorExponent < 5))
                    {
                        int scale = 0;
                        // A large denominator estimate (above 400, else above 200) rebuilds
                        // denominator from divisor components multiplied by DoubleBits.ᜃ(-200) or
                        // ᜃ(-100), and sets scale to -400 or -200, the opposite sign of the
                        // overflow branch.
                        if (denominatorExponent > 400)
                        {
                            denominator = DoubleBits.ᜁ(divisor.real * DoubleBits.ᜃ(-200), 2.0) + DoubleBits.ᜁ(divisor.imaginary * DoubleBits.ᜃ(-200), 2.0);
                            scale = -400;
                        }
                        else if (denominatorExponent > 200)
                        {
                            denominator = DoubleBits.ᜁ(divisor.real * DoubleBits.ᜃ(-100), 2.0) + DoubleBits.ᜁ(divisor.imaginary * DoubleBits.ᜃ(-100), 2.0);
                            scale = -200;
                        }
                        // The same copy-before-adjust reason applies: the original dividend and
                        // divisor fields must reach the imaginary-part rescue unchanged.
                        double dividendReal = dividend.real;
                        double dividendImaginary = dividend.imaginary;
                        double divisorReal = divisor.real;
                        double divisorImaginary = divisor.imaginary;
                        // These are the same numerator bands and scale bookkeeping as in the
                        // overflow branch, still keyed on the real numerator estimate.
                        if (realNumeratorExponent > 400)
                        {
                            dividendReal *= DoubleBits.ᜃ(-200);
                            dividendImaginary *= DoubleBits.ᜃ(-200);
                            divisorReal *= DoubleBits.ᜃ(-200);
                            divisorImaginary *= DoubleBits.ᜃ(-200);
                            scale += 400;
                        }
                        else if (realNumeratorExponent > 200)
                        {
                            dividendReal *= DoubleBits.ᜃ(-100);
                            dividendImaginary *= DoubleBits.ᜃ(-100);
                            divisorReal *= DoubleBits.ᜃ(-100);
                            divisorImaginary *= DoubleBits.ᜃ(-100);
                            scale += 200;
                        }
                        else if (realNumeratorExponent < -400)
                        {
                            dividendReal *= DoubleBits.ᜃ(200);
                            dividendImaginary *= DoubleBits.ᜃ(200);
                            divisorReal *= DoubleBits.ᜃ(200);
                            divisorImaginary *= DoubleBits.ᜃ(200);
                            scale -= 400;
                        }
                        else if (realNumeratorExponent < -200)
                        {
                            dividendReal *= DoubleBits.ᜃ(100);
                            dividendImaginary *= DoubleBits.ᜃ(100);
                            divisorReal *= DoubleBits.ᜃ(100);
                            divisorImaginary *= DoubleBits.ᜃ(100);
                            scale -= 200;
                        }
                        // Recomputes the real numerator from the adjusted components and applies
                        // the accumulated scale through DoubleBits.ᜃ.
                        realPart = (dividendReal * divisorReal + dividendImaginary * divisorImaginary) / denominator;
                        realPart *= DoubleBits.ᜃ(scale);
                    }
                }
                // The imaginary part gets the same window test and rescue, keyed on the imaginary
                // numerator estimate (the larger of bc and ad). It runs after the real part, so it
                // reads denominator as the real-part rescue left it.
                if (imaginaryNumeratorExponent - denominatorExponent < 310 && imaginaryNumeratorExponent - denominatorExponent > -324)
                {
                    // This is the overflow-style case for the imaginary part: infinity, or NaN
                    // with an estimated difference above -5. The same NaN ordering applies as for
                    // the real part.
                    if (imaginaryPart == double.PositiveInfinity || imaginaryPart == double.NegativeInfinity || (double.IsNaN(imaginaryPart) && imaginaryNumeratorExponent - denominatorExponent > -5))
                    {
                        // The denominator is rebanded as in the real-part overflow branch: scale
                        // is set to 400 or 200 for very small estimates and left at 0 otherwise.
                        int scale = 0;
                        if (denominatorExponent < -400)
                        {
                            denominator = DoubleBits.ᜁ(divisor.real * DoubleBits.ᜃ(200), 2.0) + DoubleBits.ᜁ(divisor.imaginary * DoubleBits.ᜃ(200), 2.0);
                            scale = 400;
                        }
                        else if (denominatorExponent < -200)
                        {
                            denominator = DoubleBits.ᜁ(divisor.real * DoubleBits.ᜃ(100), 2.0) + DoubleBits.ᜁ(divisor.imaginary * DoubleBits.ᜃ(100), 2.0);
                            scale = 200;
                        }
                        // These are fresh copies of the original components; the real-part rescue
                        // changed only its own locals, so they start from the unadjusted values.
                        double dividendReal = dividend.real;
                        double dividendImaginary = dividend.imaginary;
                        double divisorReal = divisor.real;
                        double divisorImaginary = divisor.imaginary;
                        // The numerator bands are now keyed on imaginaryNumeratorExponent, with
                        // the same factors and scale steps as for the real part.
                        if (imaginaryNumeratorExponent > 400)
                        {
                            dividendReal *= DoubleBits.ᜃ(-200);
                            dividendImaginary *= DoubleBits.ᜃ(-200);
                            divisorReal *= DoubleBits.ᜃ(-200);
                            divisorImaginary *= DoubleBits.ᜃ(-200);
                            scale += 400;
                        }
                        else if (imaginaryNumeratorExponent > 200)
                        {
                            dividendReal *= DoubleBits.ᜃ(-100);
                            dividendImaginary *= DoubleBits.ᜃ(-100);
                            divisorReal *= DoubleBits.ᜃ(-100);
                            divisorImaginary *= DoubleBits.ᜃ(-100);
                            scale += 200;
                        }
                        else if (imaginaryNumeratorExponent < -400)
                        {
                            dividendReal *= DoubleBits.ᜃ(200);
                            dividendImaginary *= DoubleBits.ᜃ(200);
                            divisorReal *= DoubleBits.ᜃ(200);
                            divisorImaginary *= DoubleBits.ᜃ(200);
                            scale -= 400;
                        }
                        else if (imaginaryNumeratorExponent < -200)
                        {
                            dividendReal *= DoubleBits.ᜃ(100);
                            dividendImaginary *= DoubleBits.ᜃ(100);
                            divisorReal *= DoubleBits.ᜃ(100);
                            divisorImaginary *= DoubleBits.ᜃ(100);
                            scale -= 200;
                        }
                        // Recomputes bc-ad from the adjusted components, divides by denominator
                        // and applies the accumulated offset.
                        imaginaryPart = (dividendImaginary * divisorReal - dividendReal * divisorImaginary) / denominator;
                        imaginaryPart *= DoubleBits.ᜃ(scale);
                    }
                    else if (imaginaryPart == 0.0 || (double.IsNaN(imaginaryPart) && imaginaryNumeratorExponent - denominatorExponent < 5))
                    {
                        // A large denominator estimate rebuilds denominator with the ᜃ(-200) or
                        // ᜃ(-100) factors and sets scale negative.
                        int scale = 0;
                        if (denominatorExponent > 400)
                        {
                            denominator = DoubleBits.ᜁ(divisor.real * DoubleBits.ᜃ(-200), 2.0) + DoubleBits.ᜁ(divisor.imaginary * DoubleBits.ᜃ(-200), 2.0);
                            scale = -400;
                        }
                        else if (denominatorExponent > 200)
                        {
                            denominator = DoubleBits.ᜁ(divisor.real * DoubleBits.ᜃ(-100), 2.0) + DoubleBits.ᜁ(divisor.imaginary * DoubleBits.ᜃ(-100), 2.0);
                            scale = -200;
                        }
                        // The copies again keep the original operand fields untouched.
                        double dividendReal = dividend.real;
                        double dividendImaginary = dividend.imaginary;
                        double divisorReal = divisor.real;
                        double divisorImaginary = divisor.imaginary;
                        // These are the same numerator bands as in the overflow case, keyed on the
                        // imaginary numerator estimate.
                        if (imaginaryNumeratorExponent > 400)
                        {
                            dividendReal *= DoubleBits.ᜃ(-200);
                            dividendImaginary *= DoubleBits.ᜃ(-200);
                            divisorReal *= DoubleBits.ᜃ(-200);
                            divisorImaginary *= DoubleBits.ᜃ(-200);
                            scale += 400;
                        }
                        else if (imaginaryNumeratorExponent > 200)
                        {
                            dividendReal *= DoubleBits.ᜃ(-100);
                            dividendImaginary *= DoubleBits.ᜃ(-100);
                            divisorReal *= DoubleBits.ᜃ(-100);
                            divisorImaginary *= DoubleBits.ᜃ(-100);
                            scale += 200;
                        }
                        else if (imaginaryNumeratorExponent < -400)
                        {
                            dividendReal *= DoubleBits.ᜃ(200);
                            dividendImaginary *= DoubleBits.ᜃ(200);
                            divisorReal *= DoubleBits.ᜃ(200);
                            divisorImaginary *= DoubleBits.ᜃ(200);
                            scale -= 400;
                        }
                        else if (imaginaryNumeratorExponent < -200)
                        {
                            dividendReal *= DoubleBits.ᜃ(100);
                            dividendImaginary *= DoubleBits.ᜃ(100);
                            divisorReal *= DoubleBits.ᜃ(100);
                            divisorImaginary *= DoubleBits.ᜃ(100);
                            scale -= 200;
                        }
                        // Recomputes the imaginary numerator from the adjusted components and
                        // applies the scale.
                        imaginaryPart = (dividendImaginary * divisorReal - dividendReal * divisorImaginary) / denominator;
                        imaginaryPart *= DoubleBits.ᜃ(scale);
                    }
                }
            }
            // Either part may still be infinite, NaN or zero here, if its window test failed or
            // the recomputation did not change the outcome.
            return new OperandValue(realPart, imaginaryPart, dividend.flags | divisor.flags);
        }

        /// <summary>
        /// Computes the complex product (a+bi)(c+di) = (ac-bd) + (bc+ad)i, with flags OR'd. For
        /// example, (1+2i)(3+4i) = (3-8) + (6+4)i = -5+10i. No rescaling is done, so an overflowing
        /// product term comes through as infinity or NaN.
        /// </summary>
        public static OperandValue Multiply(OperandValue left, OperandValue right)
        {
            return new OperandValue(left.real * right.real - left.imaginary * right.imaginary, left.imaginary * right.real + left.real * right.imaginary, left.flags | right.flags);
        }

        /// <summary>
        /// Adds component by component, OR'ing the flags of both operands so a flag on either input
        /// reaches the result. For example, (1+2i)+(3+4i) = 4+6i.
        /// </summary>
        public static OperandValue Add(OperandValue left, OperandValue right)
        {
            return new OperandValue(left.real + right.real, left.imaginary + right.imaginary, left.flags | right.flags);
        }

        /// <summary>
        /// Subtracts right from left component by component, with flags OR'd. For example,
        /// (1+2i)-(3+4i) = -2-2i.
        /// </summary>
        public static OperandValue Subtract(OperandValue left, OperandValue right)
        {
            return new OperandValue(left.real - right.real, left.imaginary - right.imaginary, left.flags | right.flags);
        }
    }
    /// <summary>
    /// A single-argument function that returns a plain number taken from a complex argument. It
    /// shares its evaluation shape with ImaginaryFunction and ImArgumentFunction.
    /// </summary>
    internal class ImAbsFunction : ArgumentEvaluator
    {
        /// <summary>
        /// Passes FunctionFlags.ValueOnly and FunctionFlags.Deferred to the base constructor.
        /// </summary>
        internal ImAbsFunction(CalculationEngine decoder, Criteria.CriteriaOperator definition, Expression[] arguments, Expression descriptor)
            : base(decoder, definition, FunctionFlags.ValueOnly | FunctionFlags.Deferred, arguments, descriptor)
        {
        }

        /// <summary>
        /// Delegates to EvaluateAsDoubleValue, where the count check and argument conversion
        /// happen. The returned double goes to target even when a wrong argument count made it 0.0.
        /// </summary>
        internal override void Evaluate(ref CalculationEngine.EvalState builder, Operand target)
        {
            target.ᜁ(EvaluateAsDoubleValue(ref builder));
        }

        /// <summary>
        /// Reads the single argument from the frame at index rather than from the stored arguments.
        /// When builder reports an error after the conversion, sink is left untouched.
        /// </summary>
        internal override void EvaluateAt(ref CalculationEngine.EvalState builder, int index, NumericResult sink)
        {
            if (CheckCountExact(ref builder, 1))
            {
                OperandValue value = default(OperandValue);
                value.ᜀ(ref builder, builder.GetFrames()[index]);
                if (!builder.HasError())
                {
                    sink.ᜁ(Project(ref builder, value));
                }
            }
        }

        /// <summary>
        /// A count failure and a conversion error both end in builder.ᜃ(ref result), so result is
        /// handed on along every path.
        /// </summary>
        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState builder, ref Worksheet2.ValueSink result)
        {
            if (CheckCountExact(ref builder, 1))
            {
                OperandValue value = default(OperandValue);
                value.ᜀ(ref builder, epd[0]);
                if (!builder.HasError())
                {
                    result.ᜀ(ref builder, Project(ref builder, value));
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

        /// <summary>
        /// A count failure returns 0.0. On success, Project runs without a HasError check, so a
        /// conversion error stays on builder for the caller to see.
        /// </summary>
        internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState builder)
        {
            if (CheckCountExact(ref builder, 1))
            {
                OperandValue value = default(OperandValue);
                value.ᜀ(ref builder, epd[0]);
                return Project(ref builder, value);
            }
            return 0.0;
        }

        /// <summary>
        /// Passes the number from value.ᜂ() through builder.ᜇ; ImaginaryFunction passes value.ᜁ()
        /// at this point instead.
        /// </summary>
        private double Project(ref CalculationEngine.EvalState builder, OperandValue value)
        {
            return builder.ᜇ(value.ᜂ());
        }
    }
    /// <summary>
    /// Has the same evaluation shape as ImAbsFunction, but EvaluateAsRecord and
    /// EvaluateAsDoubleValue read the stored argument from gmk[0], and the projected number comes
    /// from value.ᜁ().
    /// </summary>
    internal class ImaginaryFunction : ArgumentEvaluator
    {
        internal ImaginaryFunction(CalculationEngine decoder, Criteria.CriteriaOperator definition, Expression[] arguments, Expression descriptor)
            : base(decoder, definition, FunctionFlags.ValueOnly | FunctionFlags.Deferred, arguments, descriptor)
        {
        }

        /// <summary>
        /// Shares the count check and conversion with EvaluateAsDoubleValue, so a wrong argument
        /// count still stores 0.0 into target.
        /// </summary>
        internal override void Evaluate(ref CalculationEngine.EvalState builder, Operand target)
        {
            target.ᜁ(EvaluateAsDoubleValue(ref builder));
        }

        /// <summary>
        /// Takes the argument from the frame at index. Nothing reaches sink when the count check
        /// fails or builder holds an error.
        /// </summary>
        internal override void EvaluateAt(ref CalculationEngine.EvalState builder, int index, NumericResult sink)
        {
            if (CheckCountExact(ref builder, 1))
            {
                OperandValue value = default(OperandValue);
                value.ᜀ(ref builder, builder.GetFrames()[index]);
                if (!builder.HasError())
                {
                    sink.ᜁ(Project(ref builder, value));
                }
            }
        }

        /// <summary>
        /// On success, result gets the projected number; both failure paths go through
        /// builder.ᜃ(ref result).
        /// </summary>
        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState builder, ref Worksheet2.ValueSink result)
        {
            if (CheckCountExact(ref builder, 1))
            {
                OperandValue value = default(OperandValue);
                value.ᜀ(ref builder, gmk[0]);
                if (!builder.HasError())
                {
                    result.ᜀ(ref builder, Project(ref builder, value));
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

        /// <summary>
        /// Returns 0.0 for a wrong argument count; conversion errors are left on builder.
        /// </summary>
        internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState builder)
        {
            if (CheckCountExact(ref builder, 1))
            {
                OperandValue value = default(OperandValue);
                value.ᜀ(ref builder, gmk[0]);
                return Project(ref builder, value);
            }
            return 0.0;
        }

        /// <summary>
        /// The projected number is value.ᜁ() passed through builder.ᜇ.
        /// </summary>
        private double Project(ref CalculationEngine.EvalState builder, OperandValue value)
        {
            return builder.ᜇ(value.ᜁ());
        }
    }
    /// <summary>
    /// Follows the shape of ImaginaryFunction, reading gmk[0], but its projection also raises a
    /// division error for an all-zero argument.
    /// </summary>
    internal class ImArgumentFunction : ArgumentEvaluator
    {
        internal ImArgumentFunction(CalculationEngine decoder, Criteria.CriteriaOperator definition, Expression[] arguments, Expression descriptor)
            : base(decoder, definition, FunctionFlags.ValueOnly | FunctionFlags.Deferred, arguments, descriptor)
        {
        }

        /// <summary>
        /// Relies on EvaluateAsDoubleValue for the count check, conversion and the zero-argument
        /// error.
        /// </summary>
        internal override void Evaluate(ref CalculationEngine.EvalState builder, Operand target)
        {
            target.ᜁ(EvaluateAsDoubleValue(ref builder));
        }

        /// <summary>
        /// Takes the argument from the frame at index, and only reaches Project when the conversion
        /// left no error on builder.
        /// </summary>
        internal override void EvaluateAt(ref CalculationEngine.EvalState builder, int index, NumericResult sink)
        {
            if (CheckCountExact(ref builder, 1))
            {
                OperandValue value = default(OperandValue);
                value.ᜀ(ref builder, builder.GetFrames()[index]);
                if (!builder.HasError())
                {
                    sink.ᜁ(Project(ref builder, value));
                }
            }
        }

        /// <summary>
        /// A wrong count or a conversion error sends result to builder.ᜃ; otherwise the projected
        /// number is passed to result.ᜀ.
        /// </summary>
        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState builder, ref Worksheet2.ValueSink result)
        {
            if (CheckCountExact(ref builder, 1))
            {
                OperandValue value = default(OperandValue);
                value.ᜀ(ref builder, gmk[0]);
                if (!builder.HasError())
                {
                    result.ᜀ(ref builder, Project(ref builder, value));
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

        /// <summary>
        /// Returns 0.0 for a wrong argument count; otherwise it returns whatever Project yields,
        /// including on the zero-argument path.
        /// </summary>
        internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState builder)
        {
            if (CheckCountExact(ref builder, 1))
            {
                OperandValue value = default(OperandValue);
                value.ᜀ(ref builder, gmk[0]);
                return Project(ref builder, value);
            }
            return 0.0;
        }

        private double Project(ref CalculationEngine.EvalState builder, OperandValue value)
        {
            // When value.ᜀ() and value.ᜁ() are both exactly zero, ValueError.Div0 is raised on
            // builder, but execution continues and the number from value.ᜃ() is still returned.
            // The error is raised after the callers' HasError checks, so EvaluateAt and
            // EvaluateAsRecord still hand that number on while the error stays on builder.
            if (value.ᜀ() == 0.0 && value.ᜁ() == 0.0)
            {
                builder.ᜀ(SpreadsheetGear.ValueError.Div0);
            }
            return builder.ᜇ(value.ᜃ());
        }
    }
    /// <summary>
    /// Produces a complex result rather than a plain number. It passes FunctionFlags.ᜉ instead of
    /// ValueOnly, and every entry point writes through Project into a CharBuffer.
    /// </summary>
    internal class ImConjugateFunction : ArgumentEvaluator
    {
        internal ImConjugateFunction(CalculationEngine decoder, Criteria.CriteriaOperator definition, Expression[] arguments, Expression descriptor)
            : base(decoder, definition, FunctionFlags.ᜉ | FunctionFlags.Deferred, arguments, descriptor)
        {
        }

        /// <summary>
        /// Nothing is written to target when the count check fails. On success, target.gkk runs
        /// before Project fills target.gkc.
        /// </summary>
        internal override void Evaluate(ref CalculationEngine.EvalState builder, Operand target)
        {
            if (CheckCountExact(ref builder, 1))
            {
                OperandValue value = default(OperandValue);
                value.ᜀ(ref builder, epd[0]);
                target.gkk();
                Project(ref builder, value, ref target.gkc);
            }
        }

        /// <summary>
        /// Reads the argument from the frame at index and calls Project without a HasError check;
        /// sink.gkk runs first.
        /// </summary>
        internal override void EvaluateAt(ref CalculationEngine.EvalState builder, int index, NumericResult sink)
        {
            if (CheckCountExact(ref builder, 1))
            {
                OperandValue value = default(OperandValue);
                value.ᜀ(ref builder, builder.GetFrames()[index]);
                sink.gkk();
                Project(ref builder, value, ref sink.gkc);
            }
        }

        /// <summary>
        /// Takes an operand from builder.ᜍ after builder.ᝀ and fills its gkc through Project. It
        /// then copies gkc into result on success, or hands result to builder.ᜃ on error.
        /// builder.frn runs after either outcome, once for the ᝀ call, so an early return between
        /// them would skip it.
        /// </summary>
        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState builder, ref Worksheet2.ValueSink result)
        {
            if (CheckCountExact(ref builder, 1))
            {
                OperandValue value = default(OperandValue);
                value.ᜀ(ref builder, epd[0]);
                builder.ᝀ();
                Operand range = builder.ᜍ();
                range.gkk();
                Project(ref builder, value, ref range.gkc);
                if (!builder.HasError())
                {
                    builder.ᜀ(ref result, ref range.gkc);
                }
                else
                {
                    builder.ᜃ(ref result);
                }
                builder.frn();
            }
            else
            {
                builder.ᜃ(ref result);
            }
        }

        /// <summary>
        /// Writes the result straight into the caller's state buffer; a wrong argument count leaves
        /// state unchanged.
        /// </summary>
        internal override void ApplyReferenceResult(ref CalculationEngine.EvalState builder, ref CharBuffer state)
        {
            if (CheckCountExact(ref builder, 1))
            {
                OperandValue value = default(OperandValue);
                value.ᜀ(ref builder, epd[0]);
                Project(ref builder, value, ref state);
            }
        }

        /// <summary>
        /// value is a struct parameter, so value.ᜀ(value) changes only this copy and the caller's
        /// operand stays as it was. The second call writes the changed copy into state.
        /// </summary>
        private void Project(ref CalculationEngine.EvalState builder, OperandValue value, ref CharBuffer state)
        {
            value.ᜀ(value);
            value.ᜀ(ref builder, ref state);
        }
    }
    /// <summary>
    /// Has the same structure as ImConjugateFunction; its Project calls value.ᜁ(value) instead of
    /// value.ᜀ(value).
    /// </summary>
    internal class ImCosFunction : ArgumentEvaluator
    {
        internal ImCosFunction(CalculationEngine decoder, Criteria.CriteriaOperator definition, Expression[] arguments, Expression descriptor)
            : base(decoder, definition, FunctionFlags.ᜉ | FunctionFlags.Deferred, arguments, descriptor)
        {
        }

        /// <summary>
        /// Writes nothing to target for a wrong argument count. Otherwise, target.gkk runs before
        /// Project fills target.gkc.
        /// </summary>
        internal override void Evaluate(ref CalculationEngine.EvalState builder, Operand target)
        {
            if (CheckCountExact(ref builder, 1))
            {
                OperandValue value = default(OperandValue);
                value.ᜀ(ref builder, epd[0]);
                target.gkk();
                Project(ref builder, value, ref target.gkc);
            }
        }

        /// <summary>
        /// Takes the argument from the frame at index and calls sink.gkk before Project writes into
        /// sink.gkc.
        /// </summary>
        internal override void EvaluateAt(ref CalculationEngine.EvalState builder, int index, NumericResult sink)
        {
            if (CheckCountExact(ref builder, 1))
            {
                OperandValue value = default(OperandValue);
                value.ᜀ(ref builder, builder.GetFrames()[index]);
                sink.gkk();
                Project(ref builder, value, ref sink.gkc);
            }
        }

        /// <summary>
        /// Uses the same ᝀ, ᜍ, Project sequence as ImConjugateFunction; builder.frn runs on both
        /// the success and error paths.
        /// </summary>
        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState builder, ref Worksheet2.ValueSink result)
        {
            if (CheckCountExact(ref builder, 1))
            {
                OperandValue value = default(OperandValue);
                value.ᜀ(ref builder, epd[0]);
                builder.ᝀ();
                Operand range = builder.ᜍ();
                range.gkk();
                Project(ref builder, value, ref range.gkc);
                if (!builder.HasError())
                {
                    builder.ᜀ(ref result, ref range.gkc);
                }
                else
                {
                    builder.ᜃ(ref result);
                }
                builder.frn();
            }
            else
            {
                builder.ᜃ(ref result);
            }
        }

        /// <summary>
        /// Fills the caller's state directly; a wrong argument count leaves it unchanged.
        /// </summary>
        internal override void ApplyReferenceResult(ref CalculationEngine.EvalState builder, ref CharBuffer state)
        {
            if (CheckCountExact(ref builder, 1))
            {
                OperandValue value = default(OperandValue);
                value.ᜀ(ref builder, epd[0]);
                Project(ref builder, value, ref state);
            }
        }

        /// <summary>
        /// Works on a struct copy, so the caller's argument is not modified before the changed copy
        /// is written into state.
        /// </summary>
        private void Project(ref CalculationEngine.EvalState builder, OperandValue value, ref CharBuffer state)
        {
            value.ᜁ(value);
            value.ᜀ(ref builder, ref state);
        }
    }
    /// <summary>
    /// Is the two-argument form of the same structure. Each entry point converts a dividend and a
    /// divisor, then ProjectPair divides them with OperandValue.Divide and writes the quotient into
    /// a CharBuffer.
    /// </summary>
    internal class ImDivFunction : ArgumentEvaluator
    {
        internal ImDivFunction(CalculationEngine decoder, Criteria.CriteriaOperator definition, Expression[] arguments, Expression descriptor)
            : base(decoder, definition, FunctionFlags.ᜉ | FunctionFlags.Deferred, arguments, descriptor)
        {
        }

        /// <summary>
        /// CheckCountExact with 2 requires exactly two arguments, read in order from epd[0] and
        /// epd[1].
        /// </summary>
        internal override void Evaluate(ref CalculationEngine.EvalState builder, Operand target)
        {
            if (CheckCountExact(ref builder, 2))
            {
                OperandValue dividend = default(OperandValue);
                dividend.ᜀ(ref builder, epd[0]);
                OperandValue divisor = default(OperandValue);
                divisor.ᜀ(ref builder, epd[1]);
                target.gkk();
                ProjectPair(ref builder, dividend, divisor, ref target.gkc);
            }
        }

        /// <summary>
        /// The two arguments come from consecutive frames, the dividend at index and the divisor at
        /// index + 1.
        /// </summary>
        internal override void EvaluateAt(ref CalculationEngine.EvalState builder, int index, NumericResult sink)
        {
            if (CheckCountExact(ref builder, 2))
            {
                OperandValue dividend = default(OperandValue);
                dividend.ᜀ(ref builder, builder.GetFrames()[index]);
                OperandValue divisor = default(OperandValue);
                divisor.ᜀ(ref builder, builder.GetFrames()[index + 1]);
                sink.gkk();
                ProjectPair(ref builder, dividend, divisor, ref sink.gkc);
            }
        }

        /// <summary>
        /// Converts both arguments before builder.ᝀ, writes the quotient into the operand from
        /// builder.ᜍ, and calls builder.frn on both the success and error paths.
        /// </summary>
        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState builder, ref Worksheet2.ValueSink result)
        {
            if (CheckCountExact(ref builder, 2))
            {
                OperandValue dividend = default(OperandValue);
                dividend.ᜀ(ref builder, epd[0]);
                OperandValue divisor = default(OperandValue);
                divisor.ᜀ(ref builder, epd[1]);
                builder.ᝀ();
                Operand range = builder.ᜍ();
                ProjectPair(ref builder, dividend, divisor, ref range.gkc);
                if (!builder.HasError())
                {
                    builder.ᜀ(ref result, ref range.gkc);
                }
                else
                {
                    builder.ᜃ(ref result);
                }
                builder.frn();
            }
            else
            {
                builder.ᜃ(ref result);
            }
        }

        /// <summary>
        /// Writes the quotient directly into state; a wrong argument count leaves state unchanged.
        /// </summary>
        internal override void ApplyReferenceResult(ref CalculationEngine.EvalState builder, ref CharBuffer state)
        {
            if (CheckCountExact(ref builder, 2))
            {
                OperandValue dividend = default(OperandValue);
                dividend.ᜀ(ref builder, epd[0]);
                OperandValue divisor = default(OperandValue);
                divisor.ᜀ(ref builder, epd[1]);
                ProjectPair(ref builder, dividend, divisor, ref state);
            }
        }

        /// <summary>
        /// The quotient overwrites the dividend parameter, a struct copy, so the caller's operands
        /// are unaffected. ProjectPair raises no error itself: a zero divisor reaches dividend.ᜀ as
        /// a quotient whose parts are both positive infinity, carrying the flags of both inputs.
        /// </summary>
        private void ProjectPair(ref CalculationEngine.EvalState builder, OperandValue dividend, OperandValue divisor, ref CharBuffer state)
        {
            dividend = OperandValue.Divide(dividend, divisor);
            dividend.ᜀ(ref builder, ref state);
        }
    }
}
