/*
 * Computes the gamma and log-gamma functions, the regularized incomplete gamma functions P and Q
 * and the inverse of P, and Poisson probabilities. LogGammaWithSign is the core routine. It picks
 * a polynomial or rational approximation by the size of its argument, and it handles negative
 * arguments by reflection through SinPi. RegularizedGammaP and RegularizedGammaQ choose between a
 * power series and a continued fraction, and each of those is scaled by a prefactor built from
 * LogGamma2. InverseRegularizedGammaP finds a root of RegularizedGammaP inside a shrinking
 * bracket, and PoissonProbability falls back on StirlingCorrection and PoissonDeviance when its
 * direct formula is not finite. All members are static, and the class holds no mutable fields.
 */
using System;

internal class LogGamma
{
    /// <summary>
    /// StirlingCorrection applies these coefficients in nested form, keeping fewer of them as n
    /// grows.
    /// </summary>
    private const double StirlingTerm1 = 0.08333333333333333;
    private const double StirlingTerm2 = 0.002777777777777778;
    private const double StirlingTerm3 = 0.0007936507936507937;
    private const double StirlingTerm4 = 0.0005952380952380953;
    private const double StirlingTerm5 = 0.0008417508417508417;
    private const double TwoPow52 = 4.503599627370496e+15;
    private const double Half = 0.5;
    private const double One = 1d;
    /// <summary>
    /// The A, T, U/V, S/R and W groups are the coefficient sets for separate branches of
    /// LogGammaWithSign, and each group is used only within its own branch.
    /// </summary>
    private const double A0 = 0.07721566490153287;
    private const double A1 = 0.3224670334241136;
    private const double A2 = 0.06735230105312927;
    private const double A3 = 0.020580808432516733;
    private const double A4 = 0.007385550860814029;
    private const double A5 = 0.0028905138367341563;
    private const double A6 = 0.0011927076318336207;
    private const double A7 = 0.0005100697921535113;
    private const double A8 = 0.00022086279071390839;
    private const double A9 = 0.00010801156724758394;
    private const double A10 = 2.5214456545125733e-05;
    private const double A11 = 4.4864094961891516e-05;
    private const double Tc = 1.4616321449683622;
    private const double Tf = -0.12148629053584961;
    private const double Tt = -3.638676997039505e-18;
    private const double T0 = 0.48383612272381005;
    private const double T1 = -0.1475877229945939;
    private const double T2 = 0.06462494023913339;
    private const double T3 = -0.032788541075985965;
    private const double T4 = 0.01797067508118204;
    private const double T5 = -0.010314224129834144;
    private const double T6 = 0.006100538702462913;
    private const double T7 = -0.0036845201678113826;
    private const double T8 = 0.0022596478090061247;
    private const double T9 = -0.0014034646998923284;
    private const double T10 = 0.000881081882437654;
    private const double T11 = -0.0005385953053567405;
    private const double T12 = 0.00031563207090362595;
    private const double T13 = -0.00031275416837512086;
    private const double T14 = 0.0003355291926355191;
    private const double U0 = -0.07721566490153287;
    private const double U1 = 0.6328270640250934;
    private const double U2 = 1.4549225013723477;
    private const double U3 = 0.9777175279633727;
    private const double U4 = 0.22896372806469245;
    private const double U5 = 0.013381091853678766;
    private const double V1 = 2.4559779371304113;
    private const double V2 = 2.128489763798934;
    private const double V3 = 0.7692851504566728;
    private const double V4 = 0.10422264559336913;
    private const double V5 = 0.003217092422824239;
    private const double S0 = -0.07721566490153287;
    private const double S1 = 0.21498241596060885;
    private const double S2 = 0.325778796408931;
    private const double S3 = 0.14635047265246445;
    private const double S4 = 0.02664227030336386;
    private const double S5 = 0.0018402845140733772;
    private const double S6 = 3.194753265841009e-05;
    private const double R1 = 1.3920053346762105;
    private const double R2 = 0.7219355475671381;
    private const double R3 = 0.17193386563280308;
    private const double R4 = 0.01864591917156529;
    private const double R5 = 0.0007779424963818936;
    private const double R6 = 7.326684307446256e-06;
    private const double W0 = 0.4189385332046727;
    private const double W1 = 0.08333333333333297;
    private const double W2 = -0.0027777777772877554;
    private const double W3 = 0.0007936505586430196;
    private const double W4 = -0.00059518755745034;
    private const double W5 = 0.0008363399189962821;
    private const double W6 = -0.0016309293409657527;
    private const double HalfLogTwoPi = 0.9189385332046728;
    private const double SeriesTerm1 = 0.08333333333333333;
    private const double SeriesTerm2 = -0.002777777777777778;
    private const double SeriesTerm3 = 0.0007936507936507937;
    private const double SeriesTerm4 = -0.0005952380952380953;
    private const double SeriesTerm5 = 0.0008417508417508417;
    private const double SeriesTerm6 = -0.0019175269175269176;
    private const double SeriesTerm7 = 0.00641025641025641;
    private const double SeriesTerm8 = -0.029550653594771242;
    private const double SeriesTerm9 = 0.17964437236883057;
    private const double Zero = 0d;

    /// <summary>
    /// The argument x comes first and the shape a second. Below x = a + 1 the series converges
    /// quickly, and above it the continued fraction does, so that side uses P = 1 − Q. For example,
    /// a = 2 with x = 1 takes the series, while x = 5 takes the fraction. A NaN x fails the
    /// comparison and goes to the continued fraction.
    /// </summary>
    internal static double RegularizedGammaP(double x, double a)
    {
        if (!(x < a + 1.0))
        {
            return 1.0 - UpperGammaContinuedFraction(x, a);
        }

        return LowerGammaSeries(x, a);
    }

    /// <summary>
    /// Sums 1/a + x/(a(a+1)) + x²/(a(a+1)(a+2)) + … and multiplies the sum by x^a·e^(−x)/Γ(a). The
    /// prefactor is formed in log space through LogGamma2, and the product is P(x, a). Negative x
    /// gives NaN, and zero gives 0. For a = 1 and x = 1 the sum tends to e − 1 and the prefactor is
    /// e^(−1), so the result is about 0.632.
    /// </summary>
    private static double LowerGammaSeries(double x, double a)
    {
        if (x <= 0.0)
        {
            if (x != 0.0)
            {
                return double.NaN;
            }

            return 0.0;
        }

        double sum = 1.0 / a;
        double term = sum;
        int n = 0;
        double next;
        // Each term is the previous one times x/(a+n). The loop ends once adding a term no longer
        // changes the sum, or once the sum stops being finite.
        do
        {
            term *= x / (a + ++n);
            next = sum + term;
            if (next == sum)
            {
                break;
            }

            sum = next;
        }
        while (Math.Abs(next) <= double.MaxValue);

        return sum * Math.Exp(Math.Log(x) * a - x - LogGamma2(a));
    }

    /// <summary>
    /// Uses the same switch point as RegularizedGammaP, returning Q directly on the
    /// continued-fraction side and 1 − P on the series side.
    /// </summary>
    internal static double RegularizedGammaQ(double x, double a)
    {
        if (!(x < a + 1.0))
        {
            return UpperGammaContinuedFraction(x, a);
        }

        return 1.0 - LowerGammaSeries(x, a);
    }

    /// <summary>
    /// Evaluates the continued fraction for Q(x, a) through convergents pk/qk, each built from the
    /// previous two by a three-term recurrence. The converged ratio is multiplied by the same
    /// x^a·e^(−x)/Γ(a) prefactor as the series. Positive x is assumed, because Math.Log(x) feeds
    /// the prefactor.
    /// </summary>
    private static double UpperGammaContinuedFraction(double x, double a)
    {
        double y = 1.0 - a;
        double z = x + y + 1.0;
        double c = 0.0;
        double pkm2 = 1.0;
        double qkm2 = x;
        double pkm1 = x + 1.0;
        double qkm1 = z * x;
        double ans = pkm1 / qkm1;
        double factor = Math.Exp(a * Math.Log(x) - x - LogGamma2(a));
        // When the prefactor underflows to zero, Q is returned as 0 without iterating.
        if (factor == 0.0)
        {
            return 0.0;
        }

        while (true)
        {
            // Once |pkm1| exceeds TwoPow52, all four recurrence values are divided by pkm1. This
            // leaves every ratio unchanged and keeps the values from overflowing, and the check
            // then runs again with pkm1 at 1. A pkm1 that is infinite or NaN cannot be rescaled,
            // so it yields NaN.
            if (!(Math.Abs(pkm1) <= TwoPow52))
            {
                if (!(Math.Abs(pkm1) <= double.MaxValue))
                {
                    return double.NaN;
                }

                double scale = 1.0 / pkm1;
                pkm1 *= scale;
                pkm2 *= scale;
                qkm1 *= scale;
                qkm2 *= scale;
                continue;
            }

            c++;
            y++;
            z += 2.0;
            double yc = y * c;
            double pk = pkm1 * z - pkm2 * yc;
            double qk = qkm1 * z - qkm2 * yc;
            // A zero denominator skips the ratio update and keeps the last estimate, but the
            // recurrence still advances. Convergence means the ratio repeats exactly.
            if (qk != 0.0)
            {
                double r = pk / qk;
                if (ans == r)
                {
                    return ans * factor;
                }

                ans = r;
                if (!(Math.Abs(ans) <= double.MaxValue))
                {
                    return double.NaN;
                }
            }

            pkm2 = pkm1;
            pkm1 = pk;
            qkm2 = qkm1;
            qkm1 = qk;
        }
    }

    /// <summary>
    /// Solves P(x, a) = p for x. A p of 0 maps to 0 and a p of 1 to positive infinity, while p
    /// outside [0, 1] gives NaN. The method first finds a starting guess inside the bracket [lower,
    /// upper], then alternates Newton steps with bisection, narrowing the bracket after every
    /// evaluation.
    /// </summary>
    internal static double InverseRegularizedGammaP(double p, double a)
    {
        if (p <= 0.0)
        {
            if (p != 0.0)
            {
                return double.NaN;
            }

            return 0.0;
        }

        if (p >= 1.0)
        {
            if (p != 1.0)
            {
                return double.NaN;
            }

            return double.PositiveInfinity;
        }

        double logGammaA = LogGamma2(a);
        // The lower bound is tiny but positive, so its logarithm exists for geometric means. The
        // upper bound grows linearly with a and is clamped between lower and double.MaxValue.
        double lower = 1.1125369292536007e-308;
        double upper = 111.0 + (a - 37.0) * 1.66;
        if (upper <= double.MaxValue)
        {
            if (upper < lower)
            {
                upper = lower;
            }
        }
        else
        {
            upper = double.MaxValue;
        }

        double x = double.NaN;
        double px;
        int attempt = 0;
        // Up to three guesses are tried in order. A guess is kept only if it lies inside the
        // bracket and its P is in [0, 1], which also rejects NaN. If all three fail, the result is
        // NaN.
        while (true)
        {
            switch (attempt++)
            {
                // Cube-based normal approximation: x = a(1 − 1/(9a) − z·√(1/(9a)))³, with z taken
                // from NormalInverseCdf(1 − p).
                case 0:
                    x = 1.0 / (a * 9.0);
                    x = 1.0 - x - NormalDistribution.NormalInverseCdf(1.0 - p) * Math.Sqrt(x);
                    x = a * x * x * x;
                    break;
                case 1:
                    // For small p the guess is exp(logΓ(a) + ln p / a), and for p near 1 it is a
                    // formula through DoubleMath.ᜅ. Otherwise it is a normal approximation with
                    // mean a and spread √a, replaced by a when it would fall below zero; for
                    // example, a = 4 with z = −3 gives −2, so x becomes 4.
                    if (p < 0.05)
                    {
                        x = Math.Exp(logGammaA + Math.Log(p) / a);
                    }
                    else if (p > 0.95)
                    {
                        x = -DoubleMath.ᜅ(-p) + logGammaA;
                    }
                    else
                    {
                        x = NormalDistribution.NormalInverseCdf(p);
                        double root = Math.Sqrt(a);
                        x = x < -root ? a : root * x + a;
                    }
                    break;
                case 2:
                    // The geometric mean of the bracket, which always lies within it.
                    x = Math.Exp((Math.Log(lower) + Math.Log(upper)) * 0.5);
                    break;
                default:
                    return double.NaN;
            }

            if (x >= lower && x <= upper)
            {
                px = RegularizedGammaP(x, a);
                if (px >= 0.0 && px <= 1.0)
                {
                    break;
                }
            }
        }

        // The accepted guess becomes one side of the bracket, depending on whether it falls short
        // of p or overshoots it. An exact hit returns at once.
        if (px < p)
        {
            lower = x;
        }
        else if (px > p)
        {
            upper = x;
        }
        else
        {
            return x;
        }

        attempt = 0;
        while (true)
        {
            bool moved;
            switch (attempt++)
            {
                case 0:
                    // Newton step x − (P(x) − p)/P′(x), where the derivative is the gamma density
                    // x^(a−1)e^(−x)/Γ(a) formed in log space. Dividing by the negated density and
                    // adding gives the same step.
                    double newton = x + (px - p) / -Math.Exp((a - 1.0) * Math.Log(x) - x - logGammaA);
                    // If the step is too small to change x, x is nudged a tiny relative amount
                    // toward the root, the nudged value tightens the bound on that side, and the
                    // search then stops.
                    if (newton != x)
                    {
                        x = newton;
                        moved = true;
                    }
                    else
                    {
                        if (px < p)
                        {
                            x *= 1.0000000000000002;
                            if (x < upper)
                            {
                                upper = x;
                            }
                        }
                        else
                        {
                            x *= 0.9999999999999998;
                            if (x > lower)
                            {
                                lower = x;
                            }
                        }

                        moved = false;
                    }
                    break;
                // Bisection runs when the Newton step left the bracket. It uses the arithmetic
                // midpoint when upper is at most twice lower, and otherwise the geometric
                // midpoint, which splits brackets spanning many magnitudes more evenly.
                case 1:
                    if (upper * 0.5 <= lower)
                    {
                        x = (lower + upper) * 0.5;
                    }
                    else
                    {
                        x = Math.Exp((Math.Log(lower) + Math.Log(upper)) * 0.5);
                    }

                    moved = true;
                    break;
                default:
                    moved = false;
                    break;
            }

            // With no move possible, the answer is whichever end of the bracket gives P closer to
            // p. The end on the side of the last evaluation is taken first, and the other end is
            // evaluated for comparison.
            if (!moved)
            {
                if (lower != upper)
                {
                    double other;
                    if (px < p)
                    {
                        x = lower;
                        other = upper;
                    }
                    else
                    {
                        x = upper;
                        other = lower;
                    }

                    if (Math.Abs(RegularizedGammaP(other, a) - p) < Math.Abs(px - p))
                    {
                        x = other;
                    }
                }

                return x;
            }

            // Only a point strictly inside the bracket is evaluated, and attempt then resets so
            // the next step is Newton again. A point on or outside the bracket advances attempt,
            // so Newton falls back to bisection and bisection falls back to stopping. A P outside
            // [−1, 1], or NaN, aborts with NaN.
            if (x > lower && x < upper)
            {
                attempt = 0;
                px = RegularizedGammaP(x, a);
                if (!(Math.Abs(px) <= 1.0))
                {
                    return double.NaN;
                }

                if (px < p)
                {
                    lower = x;
                }
                else if (px > p)
                {
                    upper = x;
                }
                else
                {
                    return x;
                }
            }
        }
    }

    /// <summary>
    /// Positive integers 1 through 171 are answered from DoubleMath.bdc(n − 1). Every other x gets
    /// exp of LogGammaWithSign with the sign reapplied, so Γ(−0.5) comes out negative.
    /// </summary>
    internal static double Gamma(double x)
    {
        int n = (int)x;
        if (n == x && n >= 1 && n <= 171)
        {
            return DoubleMath.bdc(n - 1);
        }

        int sign;
        double logAbs = LogGammaWithSign(x, out sign);
        return sign * Math.Exp(logAbs);
    }

    /// <summary>
    /// Returns log|Γ(x)|, discarding the sign.
    /// </summary>
    internal static double LogGamma2(double x)
    {
        int sign;
        return LogGammaWithSign(x, out sign);
    }

    /// <summary>
    /// Computes log|Γ(x)| and reports the sign of Γ(x) through sign. It branches on the high and
    /// low 32-bit halves of DoubleMath.ᜈ(x), and ix is the high half with its top bit cleared.
    /// Comparing ix against fixed constants selects the approximation used.
    /// </summary>
    internal static double LogGammaWithSign(double x, out int sign)
    {
        double reflection = 0.0;
        long bits = DoubleMath.ᜈ(x);
        double result;
        int n;
        int high = (int)(bits >> 32);
        int low = (int)bits;
        sign = 1;
        int ix = high & int.MaxValue;
        if (ix >= 2146435072)
        {
            return x * x;
        }

        if ((ix | low) == 0)
        {
            return double.PositiveInfinity;
        }

        // Below this threshold, log|Γ(x)| is taken as −log|x|, and the sign follows x.
        if (ix < 999292928)
        {
            if (high < 0)
            {
                sign = -1;
                return -Math.Log(-x);
            }

            return -Math.Log(x);
        }

        // Negative x uses the reflection log|Γ(x)| = log(π/|x·sin(πx)|) − log Γ(−x). The variable
        // reflection holds the first term, the sign of sin(πx) sets sign, and x is negated so the
        // rest of the code works on a positive value. SinPi returns zero for every negative
        // integer, and that gives positive infinity, as do negative arguments of very large
        // magnitude.
        if (high < 0)
        {
            if (ix >= 1127219200)
            {
                return double.PositiveInfinity;
            }

            double t = SinPi(x);
            if (t == 0.0)
            {
                return double.PositiveInfinity;
            }

            reflection = Math.Log(Math.PI / Math.Abs(t * x));
            if (t < 0.0)
            {
                sign = -1;
            }

            x = -x;
        }

        if (((ix - 1072693248) | low) == 0 || ((ix - 1073741824) | low) == 0)
        {
            result = 0.0;
        }
        else if (ix < 1073741824)
        {
            double y;
            int kind;
            if (ix <= 1072483532)
            {
                result = -Math.Log(x);
                if (ix >= 1072130372)
                {
                    y = 1.0 - x;
                    kind = 0;
                }
                else if (ix >= 1070442081)
                {
                    y = x - 0.46163214496836225;
                    kind = 1;
                }
                else
                {
                    y = x;
                    kind = 2;
                }
            }
            else
            {
                result = 0.0;
                if (ix >= 1073460419)
                {
                    y = 2.0 - x;
                    kind = 0;
                }
                else if (ix >= 1072936132)
                {
                    y = x - Tc;
                    kind = 1;
                }
                else
                {
                    y = x - 1.0;
                    kind = 2;
                }
            }

            // Kind 0 is a polynomial split into two coefficient chains in y². Kind 1 splits into
            // three chains in y³ and folds in the small correction Tt. Kind 2 is a rational
            // function. Each kind adds its piece to result.
            switch (kind)
            {
                case 0:
                    {
                        double z = y * y;
                        double p1 = A0 + z * (A2 + z * (A4 + z * (A6 + z * (A8 + z * A10))));
                        double p2 = z * (A1 + z * (A3 + z * (A5 + z * (A7 + z * (A9 + z * A11)))));
                        double p = y * p1 + p2;
                        result += p - 0.5 * y;
                        break;
                    }
                case 1:
                    {
                        double z = y * y;
                        double w = z * y;
                        double p1 = T0 + w * (T3 + w * (T6 + w * (T9 + w * T12)));
                        double p2 = T1 + w * (T4 + w * (T7 + w * (T10 + w * T13)));
                        double p3 = T2 + w * (T5 + w * (T8 + w * (T11 + w * T14)));
                        double p = z * p1 - (Tt - w * (p2 + y * p3));
                        result += Tf + p;
                        break;
                    }
                case 2:
                    {
                        double p1 = y * (U0 + y * (U1 + y * (U2 + y * (U3 + y * (U4 + y * U5)))));
                        double p2 = 1.0 + y * (V1 + y * (V2 + y * (V3 + y * (V4 + y * V5))));
                        result += -0.5 * y + p1 / p2;
                        break;
                    }
            }
        }
        else
        {
            // Integers 1 through 171 use the log of DoubleMath.bdc(n − 1). Negative integers never
            // reach this point, because they returned infinity earlier.
            n = (int)x;
            if (n == x && n >= 1 && n <= 171)
            {
                return Math.Log(DoubleMath.bdc(n - 1));
            }

            // In this range a rational function of the fractional part y gives log Γ(2 + y), and
            // the log of the product (y+2)…(y+n−1) lifts it to x. For x = 5.5, n is 5 and y is
            // 0.5, so z = 4.5·3.5·2.5 and log Γ(5.5) = log Γ(2.5) + log 39.375.
            if (ix < 1075838976)
            {
                double y = x - n;
                double p = y * (S0 + y * (S1 + y * (S2 + y * (S3 + y * (S4 + y * (S5 + y * S6))))));
                double q = 1.0 + y * (R1 + y * (R2 + y * (R3 + y * (R4 + y * (R5 + y * R6)))));
                result = 0.5 * y + p / q;
                if (n > 2)
                {
                    double z = 1.0;
                    for (int k = n - 1; k >= 2; k--)
                    {
                        z *= y + k;
                    }

                    result += Math.Log(z);
                }
            }
            else if (ix < 1133510656)
            {
                double t = Math.Log(x);
                double z = 1.0 / x;
                double y = z * z;
                double w = W0 + z * (W1 + y * (W2 + y * (W3 + y * (W4 + y * (W5 + y * W6)))));
                result = (x - 0.5) * (t - 1.0) + w;
            }
            else
            {
                result = x * (Math.Log(x) - 1.0);
            }
        }

        // For negative input the reflection term is applied last, giving log|Γ(x)| = reflection −
        // log Γ(−x).
        if (high < 0)
        {
            result = reflection - result;
        }

        return result;
    }

    /// <summary>
    /// Computes sin(πx) for the reflection in LogGammaWithSign, which calls it with negative x.
    /// Small |x| goes straight to Math.Sin. Otherwise y = −x is reduced modulo 2, and n = ⌊4y⌋
    /// picks an identity that keeps the angle small; the final negation undoes the use of −x. For x
    /// = −1.25, y is 1.25 and n is 5, giving −cos(π·(−0.25)) ≈ −0.7071, which is returned as
    /// 0.7071.
    /// </summary>
    private static double SinPi(double x)
    {
        double y;
        double z;
        int n;
        int ix = int.MaxValue & (int)(DoubleMath.ᜈ(x) >> 32);
        if (ix < 1070596096)
        {
            return Math.Sin(Math.PI * x);
        }

        y = -x;
        z = Math.Floor(y);
        if (z != y)
        {
            y *= 0.5;
            y = 2.0 * (y - Math.Floor(y));
            n = (int)(y * 4.0);
        }
        else if (ix >= 1128267776)
        {
            y = 0.0;
            n = 0;
        }
        else
        {
            if (ix < 1127219200)
            {
                z = y + TwoPow52;
            }

            n = (int)DoubleMath.ᜈ(z) & 1;
            y = n;
            n <<= 2;
        }

        switch (n)
        {
            case 0:
                y = Math.Sin(Math.PI * y);
                break;
            case 1:
            case 2:
                y = Math.Cos(Math.PI * (0.5 - y));
                break;
            case 3:
            case 4:
                y = Math.Sin(Math.PI * (1.0 - y));
                break;
            case 5:
            case 6:
                y = -Math.Cos(Math.PI * (y - 1.5));
                break;
            default:
                y = Math.Sin(Math.PI * (y - 2.0));
                break;
        }

        return -y;
    }

    /// <summary>
    /// Built as successive quotients: DoubleMath.ᜁ(x, alpha − 1), divided in turn by e^(x/beta), by
    /// DoubleMath.ᜁ(beta, alpha) and by Gamma(alpha).
    /// </summary>
    internal static double GeneralizedGammaDensity(double x, double alpha, double beta)
    {
        return DoubleMath.ᜁ(x, alpha - 1.0) / Math.Exp(x / beta) / DoubleMath.ᜁ(beta, alpha) / Gamma(alpha);
    }

    /// <summary>
    /// Evaluates Q with shape n + 1, so n = 2 computes Q(x, 3).
    /// </summary>
    internal static double RegularizedGammaQOfInteger(int n, double x)
    {
        return RegularizedGammaQ(x, (double)(n + 1));
    }

    /// <summary>
    /// A zero rate gives 1 for k = 0 and 0 otherwise. For k below 171 the direct formula
    /// e^(−λ)·ᜁ(λ, k)/bdc(k) is tried first, with k = 0 reduced to e^(−λ). When that result is not
    /// finite, or k is larger, the probability is rebuilt in log form from StirlingCorrection(k)
    /// and PoissonDeviance(k, λ), divided by the square root of a fixed multiple of k.
    /// </summary>
    internal static double PoissonProbability(int k, double lambda)
    {
        if (lambda == 0.0)
        {
            if (k == 0)
            {
                return 1.0;
            }

            return 0.0;
        }

        if (k < 171)
        {
            if (k == 0)
            {
                return Math.Exp(-lambda);
            }

            double probability = Math.Exp(-lambda) * DoubleMath.ᜁ(lambda, k) / DoubleMath.bdc(k);
            if (Math.Abs(probability) <= double.MaxValue)
            {
                return probability;
            }
        }

        return Math.Exp(-StirlingCorrection(k) - PoissonDeviance(k, lambda)) / Math.Sqrt(6.283185307179586 * k);
    }

    /// <summary>
    /// Returns x·ln(x/np) + np − x. When x and np differ by less than 10% of their sum, the direct
    /// form suffers cancellation, so the value is summed as a series in v = (x − np)/(x + np). The
    /// series is (x − np)·v plus 2x·v^(j+1)/(j+1) for even j ≥ 2, stopping once a term no longer
    /// changes the sum.
    /// </summary>
    private static double PoissonDeviance(double x, double np)
    {
        if (Math.Abs(x - np) < 0.1 * (x + np))
        {
            double v = (x - np) / (x + np);
            double s = (x - np) * v;
            double ej = 2.0 * x * v;
            v *= v;
            int j = 0;
            do
            {
                ej *= v;
                j += 2;
                double next = s + ej / (j + 1);
                if (next == s)
                {
                    break;
                }

                s = next;
            }
            while (Math.Abs(s) <= double.MaxValue);

            return s;
        }

        return x * Math.Log(x / np) + np - x;
    }

    /// <summary>
    /// Gives the difference between log Γ(n + 1) and the Stirling approximation. Up to 15 it is
    /// computed directly through LogGamma2. Beyond that the asymptotic series in 1/n² is used, with
    /// fewer terms as n passes 35, 80 and 500, because the dropped terms shrink as n grows.
    /// </summary>
    internal static double StirlingCorrection(double n)
    {
        if (n <= 15.0)
        {
            return LogGamma2(n + 1.0) - (n + 0.5) * Math.Log(n) + n - Math.Log(Math.Sqrt(6.283185307179586));
        }

        double nn = n * n;
        if (n <= 35.0)
        {
            return (StirlingTerm1 - (StirlingTerm2 - (StirlingTerm3 - (StirlingTerm4 - StirlingTerm5 / nn) / nn) / nn) / nn) / n;
        }

        if (n <= 80.0)
        {
            return (StirlingTerm1 - (StirlingTerm2 - (StirlingTerm3 - StirlingTerm4 / nn / nn) / nn) / nn) / n;
        }

        if (n <= 500.0)
        {
            return (StirlingTerm1 - (StirlingTerm2 - StirlingTerm3 / nn) / nn) / n;
        }

        return (StirlingTerm1 - StirlingTerm2 / nn) / n;
    }
}
