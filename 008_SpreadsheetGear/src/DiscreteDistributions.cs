/*
 * Evaluates binomial and hypergeometric distributions in double precision: point probabilities,
 * cumulative probabilities, a binomial quantile and binomial coefficients. The large-trial
 * binomial routines avoid huge coefficients. They scale every term against the term at the mode,
 * which is set to 1, and walk outward using the ratio between neighbouring terms. They then divide
 * the wanted part by the sum of all terms, and a walk stops once an added term no longer changes
 * its sum or drops below the smallest normal double. BinomialQuantile searches with BinomialCdf,
 * both point-probability methods use BinomialCoefficient for smaller inputs, and HypergeometricCdf
 * walks outward from HypergeometricProbability with the neighbour-ratio helpers.
 */
using System;

internal class DiscreteDistributions
{
    /// <summary>
    /// Returns P(X &lt;= successes) for X ~ Binomial(trials, probability). Successes equal to
    /// trials gives 1, while negative successes, successes above trials, or a probability outside
    /// [0, 1] give NaN. Trace trials=4, probability=0.5, successes=1: the mode is 2, and the upper
    /// terms 4/6 and 1/6 bring total to 11/6. The lower walk adds 4/6 and 1/6 to both below and
    /// total, giving (5/6)/(8/3) = 5/16.
    /// </summary>
    internal static double BinomialCdf(int successes, int trials, double probability)
    {
        if (successes >= 0 && probability >= 0.0 && probability <= 1.0)
        {
            if (successes < trials)
            {
                // The cast truncates, so mode is floor(probability*trials). Its term is the unit
                // every other term is measured against, and below starts at 1 only when the mode
                // itself lies inside the cumulative range.
                var mode = (int)(probability * trials);
                var total = 1.0;
                var below = (mode <= successes) ? 1.0 : 0.0;
                var failure = 1.0 - probability;
                var term = 1.0;
                var partial = 0.0;
                int i = mode + 1;
                while (i <= successes)
                {
                    // The ratio of term i to term i-1 is (trials-i+1)p/(i q), so term holds the
                    // mode-relative value of term i.
                    term *= (trials - i + 1) * probability / (i * failure);
                    double partialSum = partial + term;
                    // A partial sum that no longer grows means later terms are too small to
                    // register, so the walk toward successes stops.
                    if (!(partialSum > partial))
                    {
                        i = trials;
                        break;
                    }
                    partial = partialSum;
                    i++;
                }
                // Terms from mode+1 through successes belong to both the cumulative part and the
                // full sum.
                total += partial;
                below += partial;
                // Continues upward past successes; these terms count only toward the normalising
                // total.
                for (; i <= trials; i++)
                {
                    term *= (trials - i + 1) * probability / (i * failure);
                    double upperSum = total + term;
                    if (!(upperSum > total))
                    {
                        break;
                    }
                    total = upperSum;
                }
                // Restarts at the mode for the downward walk, now using the ratio of term i to
                // term i+1, which is (i+1)q/((trials-i)p).
                term = 1.0;
                i = mode - 1;
                // Terms strictly between successes and the mode lie outside the cumulative range,
                // so they enter total only.
                while (i > successes)
                {
                    term *= (i + 1) * failure / ((trials - i) * probability);
                    i--;
                    double middleSum = total + term;
                    if (!(middleSum > total))
                    {
                        // Once total stops growing, the walk keeps stepping toward successes
                        // without summing. If the term falls below the smallest normal double
                        // before it gets there, the cumulative part is negligible and below/total
                        // is returned as it stands.
                        while (i > successes)
                        {
                            term *= (i + 1) * failure / ((trials - i) * probability);
                            if (!(term >= 2.2250738585072014E-308))
                            {
                                return below / total;
                            }
                            i--;
                        }
                        break;
                    }
                    total = middleSum;
                }
                // From successes down to zero every term is part of the cumulative probability, so
                // each one goes into both sums. When the mode is already at or below successes,
                // this walk starts from mode-1 instead.
                while (i >= 0)
                {
                    term *= (i + 1) * failure / ((trials - i) * probability);
                    if (!(term >= 2.2250738585072014E-308))
                    {
                        break;
                    }
                    double lowerSum = below + term;
                    if (!(lowerSum > below))
                    {
                        break;
                    }
                    below = lowerSum;
                    total += term;
                    i--;
                }
                // Normalising by total turns the mode-relative sum into a probability without ever
                // forming a binomial coefficient.
                return below / total;
            }
            if (successes == trials)
            {
                return 1.0;
            }
        }
        return double.NaN;
    }

    /// <summary>
    /// Returns C(total, chosen) as a double. It gives 1 when chosen is 0 or equals total, and total
    /// when chosen is 1. Negative chosen, or chosen above total, gives NaN.
    /// </summary>
    internal static double BinomialCoefficient(int total, int chosen)
    {
        if (total > chosen)
        {
            // Uses C(n,k) = C(n,n-k) so at most half of total is iterated; for example, C(10,8)
            // becomes C(10,2).
            if (total < chosen * 2)
            {
                chosen = total - chosen;
            }
            if (chosen >= 2)
            {
                // Up to 170 the value is a ratio of three bdc lookups.
                if (total <= 170)
                {
                    return DoubleMath.bdc(total) / (DoubleMath.bdc(chosen) * DoubleMath.bdc(total - chosen));
                }
                // Past 170, only a reduced chosen of at most 514 is computed; a larger one falls
                // through to NaN.
                if (chosen <= 514)
                {
                    if (total <= 8192)
                    {
                        // Builds total*(total-1)*... over chosen! four factors at a time, dividing
                        // as it goes so the partial product stays near the final size. Trace
                        // C(10,3): result is 10, total 9 and divisor 2, and chosen-divisor is 1,
                        // so the result is 9*8/(2*3)*10 = 120.
                        double result = total;
                        total--;
                        int divisor = 2;
                        while (true)
                        {
                            // The gap chosen-divisor tells how many factors remain. A gap of -1
                            // means none, 0 to 2 finish with one to three factors, and anything
                            // larger takes another block of four.
                            switch (chosen - divisor)
                            {
                                case -1:
                                    return result;
                                case 0:
                                    return total / (double)divisor * result;
                                case 1:
                                    return (double)total * (total - 1) / ((double)divisor * (divisor + 1)) * result;
                                case 2:
                                    return (double)total * (total - 1) * (total - 2) / ((double)divisor * (divisor + 1) * (divisor + 2)) * result;
                            }
                            result = (double)total * (total - 1) * (total - 2) * (total - 3) / ((double)divisor * (divisor + 1) * (divisor + 2) * (divisor + 3)) * result;
                            divisor += 4;
                            total -= 4;
                        }
                    }
                    // Above 8192, the product is built one factor at a time: total is decremented
                    // before each division by i, giving total*(total-1)/2*(total-2)/3 and so on.
                    double product = total;
                    for (int i = 2; i <= chosen; i++)
                    {
                        product *= (double)(total = total - 1) / i;
                    }
                    return product;
                }
            }
            else if (chosen >= 0)
            {
                if (chosen == 0)
                {
                    return 1.0;
                }
                return total;
            }
        }
        else if (total == chosen && chosen >= 0)
        {
            return 1.0;
        }
        return double.NaN;
    }

    /// <summary>
    /// Returns P(X = successes) for X ~ Binomial(trials, probability). Negative successes,
    /// successes above trials, or a probability outside [0, 1] give NaN.
    /// </summary>
    internal static double BinomialProbability(int successes, int trials, double probability)
    {
        if (successes >= 0 && trials >= successes && probability >= 0.0 && probability <= 1.0)
        {
            double failure = 1.0 - probability;
            // term is the product of ᜁ applied to failure and to probability. A zero or NaN result
            // is returned at once, so the coefficient or the walk only ever scales a positive
            // term.
            double term = DoubleMath.ᜁ(failure, (double)(trials - successes)) * DoubleMath.ᜁ(probability, successes);
            if (!(term > 0.0))
            {
                return term;
            }
            // Below 1030 trials, the direct product with BinomialCoefficient is used; larger
            // trials switch to the mode-relative sum.
            if (trials < 1030)
            {
                return term * BinomialCoefficient(trials, successes);
            }
            var mode = (int)(probability * trials);
            var total = 1.0;
            // target becomes the mode-relative term at successes. It starts at 1 only when
            // successes is at or above the mode, and it is overwritten when a walk reaches
            // successes.
            var target = (mode <= successes) ? 1.0 : 0.0;
            term = 1.0;
            int i = mode;
            while (++i < successes)
            {
                term *= (trials - i + 1) * probability / (i * failure);
                // Walking up from the mode, terms only shrink. A term below the smallest normal
                // double before successes is reached therefore bounds the requested probability,
                // and that tiny value is returned.
                if (!(term >= 2.2250738585072014E-308))
                {
                    return term;
                }
                total += term;
            }
            // Records the term at successes as target and counts it in total before the upper tail
            // is added.
            if (i == successes)
            {
                term *= (trials - i + 1) * probability / (i * failure);
                target = term;
                total += term;
                i++;
            }
            while (i <= trials)
            {
                term *= (trials - i + 1) * probability / (i * failure);
                i++;
                double upperSum = total + term;
                if (!(upperSum > total))
                {
                    break;
                }
                total = upperSum;
            }
            term = 1.0;
            i = mode;
            // Walks down from the mode toward successes with the ratio of term i to term i+1;
            // these terms only add to total.
            while (--i > successes)
            {
                term *= (i + 1) * failure / ((trials - i) * probability);
                double middleSum = total + term;
                if (!(middleSum > total))
                {
                    while (i > successes)
                    {
                        term *= (i + 1) * failure / ((trials - i) * probability);
                        if (!(term >= 2.2250738585072014E-308))
                        {
                            return term;
                        }
                        i--;
                    }
                    break;
                }
                total = middleSum;
            }
            // Records the term at successes in the same way when successes lies below the mode.
            if (i == successes)
            {
                term *= (i + 1) * failure / ((trials - i) * probability);
                target = term;
                total += term;
                i--;
            }
            // The remaining lower tail enters total until it no longer changes the sum.
            while (i >= 0)
            {
                term *= (i + 1) * failure / ((trials - i) * probability);
                i--;
                double lowerSum = total + term;
                if (!(lowerSum > total))
                {
                    break;
                }
                total = lowerSum;
            }
            // Dividing the recorded term by the sum of all terms normalises it into a probability.
            return target / total;
        }
        return double.NaN;
    }

    /// <summary>
    /// Returns the smallest count k in [0, trials] with BinomialCdf(k) &gt;= alpha. It returns NaN
    /// for trials below 1, probability outside [0, 1], alpha outside (0, 1), or any cumulative
    /// value outside [0, 1].
    /// </summary>
    internal static double BinomialQuantile(int trials, double probability, double alpha)
    {
        if (trials > 0 && probability >= 0.0 && probability <= 1.0 && alpha > 0.0 && alpha < 1.0)
        {
            // Starts from the normal approximation: the mean trials*p plus NormalInverseCdf(alpha)
            // standard deviations of sqrt(trials*p*(1-p)), floored and clamped. For trials=4,
            // p=0.5 and alpha=0.3 this gives floor(about 1.48) = 1. BinomialCdf(1) = 0.3125
            // reaches alpha while BinomialCdf(0) = 0.0625 does not, so the result is 1.
            var guess = (int)Math.Floor(trials * probability + NormalDistribution.NormalInverseCdf(alpha) * Math.Sqrt(trials * probability * (1.0 - probability)));
            if (guess < 0)
            {
                guess = 0;
            }
            else if (guess > trials)
            {
                guess = trials;
            }
            double cumulative = BinomialCdf(guess, trials, probability);
            if (cumulative >= 0.0 && cumulative <= 1.0)
            {
                // When the guess is too low, it steps up until the cumulative value reaches alpha,
                // stopping at trials.
                if (cumulative < alpha)
                {
                    do
                    {
                        if (guess == trials)
                        {
                            return guess;
                        }
                        cumulative = BinomialCdf(++guess, trials, probability);
                        if (!(cumulative >= 0.0) || !(cumulative <= 1.0))
                        {
                            return double.NaN;
                        }
                    }
                    while (cumulative < alpha);
                    return guess;
                }
                // When the guess already reaches alpha, it steps down while the next lower count
                // still reaches it, so the first such count is returned.
                while (true)
                {
                    if (guess == 0)
                    {
                        return 0.0;
                    }
                    cumulative = BinomialCdf(guess - 1, trials, probability);
                    if (!(cumulative >= 0.0) || !(cumulative <= 1.0))
                    {
                        return double.NaN;
                    }
                    if (!(cumulative >= alpha))
                    {
                        break;
                    }
                    guess--;
                }
                return guess;
            }
        }
        return double.NaN;
    }

    /// <summary>
    /// Returns P(X = k) for a draw without replacement, with N = populationSize, K =
    /// populationSuccesses, n = sampleSize and k = sampleSuccesses. The value is
    /// C(K,k)·C(N-K,n-k)/C(N,n), and k above K gives 0.
    /// </summary>
    internal static double HypergeometricProbability(int sampleSuccesses, int sampleSize, int populationSuccesses, int populationSize)
    {
        if (sampleSuccesses > populationSuccesses)
        {
            return 0.0;
        }
        // Populations up to 1010 use the three coefficients directly.
        if (populationSize <= 1010)
        {
            return BinomialCoefficient(populationSuccesses, sampleSuccesses) * BinomialCoefficient(populationSize - populationSuccesses, sampleSize - sampleSuccesses) / BinomialCoefficient(populationSize, sampleSize);
        }
        // Larger populations build the ratio one factor at a time. A pick larger than its pool, or
        // a negative N, yields NaN.
        if (populationSize < int.MaxValue && populationSize >= 0)
        {
            int successTop = populationSuccesses;
            int successPick = sampleSuccesses;
            int failureTop = populationSize - populationSuccesses;
            int failurePick = sampleSize - sampleSuccesses;
            int totalTop = populationSize;
            int totalPick = sampleSize;
            // Trace N=2000, K=1000, n=2, k=1: the first factors give 1000*1000/2000 = 500. The
            // remaining factor 2/1999 then gives about 0.50025, which equals 1000*1000/1999000.
            double result = 1.0;
            if (successTop >= successPick && failureTop >= failurePick && totalTop >= totalPick)
            {
                // Each pick is reflected to the smaller side using C(n,k)=C(n,n-k).
                if (successTop < successPick * 2)
                {
                    successPick = successTop - successPick;
                }
                if (failureTop < failurePick * 2)
                {
                    failurePick = failureTop - failurePick;
                }
                if (totalTop < totalPick * 2)
                {
                    totalPick = totalTop - totalPick;
                }
                // Applies the first factor (the top) of each coefficient here. A pick below 2
                // needs no further factors, so it is marked finished with -1.
                if (successPick > 0)
                {
                    result *= successTop;
                }
                if (successPick < 2)
                {
                    successPick = -1;
                }
                if (failurePick > 0)
                {
                    result *= failureTop;
                }
                if (failurePick < 2)
                {
                    failurePick = -1;
                }
                if (totalPick > 0)
                {
                    result /= totalTop;
                }
                if (totalPick < 2)
                {
                    totalPick = -1;
                }
                // Tops now point at the second factor and divisors start at 2, matching the
                // block-of-four scheme used in BinomialCoefficient.
                successTop--;
                failureTop--;
                totalTop--;
                int successDivisor = 2;
                int failureDivisor = 2;
                int totalFactor = 2;
                // The loop runs while any of the three products still has factors left.
                while (successPick - successDivisor >= 0 || (failurePick - failureDivisor >= 0 || totalPick - totalFactor >= 0))
                {
                    // Numerator factors are held back once result reaches 1e200. Meanwhile the
                    // denominator factors of C(N,n), which are applied every round, pull result
                    // down so the double stays clear of overflow.
                    if (result < 1e200 && successPick - successDivisor >= 0)
                    {
                        switch (successPick - successDivisor)
                        {
                            case 0:
                                result *= successTop / (double)successDivisor;
                                successPick = -1;
                                break;
                            case 1:
                                result *= (double)successTop * (successTop - 1) / ((double)successDivisor * (successDivisor + 1));
                                successPick = -1;
                                break;
                            case 2:
                                result *= (double)successTop * (successTop - 1) * (successTop - 2) / ((double)successDivisor * (successDivisor + 1) * (successDivisor + 2));
                                successPick = -1;
                                break;
                            default:
                                result *= (double)successTop * (successTop - 1) * (successTop - 2) * (successTop - 3) / ((double)successDivisor * (successDivisor + 1) * (successDivisor + 2) * (successDivisor + 3));
                                successDivisor += 4;
                                successTop -= 4;
                                break;
                        }
                    }
                    if (result < 1e200 && failurePick - failureDivisor >= 0)
                    {
                        switch (failurePick - failureDivisor)
                        {
                            case 0:
                                result *= failureTop / (double)failureDivisor;
                                failurePick = -1;
                                break;
                            case 1:
                                result *= (double)failureTop * (failureTop - 1) / ((double)failureDivisor * (failureDivisor + 1));
                                failurePick = -1;
                                break;
                            case 2:
                                result *= (double)failureTop * (failureTop - 1) * (failureTop - 2) / ((double)failureDivisor * (failureDivisor + 1) * (failureDivisor + 2));
                                failurePick = -1;
                                break;
                            default:
                                result *= (double)failureTop * (failureTop - 1) * (failureTop - 2) * (failureTop - 3) / ((double)failureDivisor * (failureDivisor + 1) * (failureDivisor + 2) * (failureDivisor + 3));
                                failureDivisor += 4;
                                failureTop -= 4;
                                break;
                        }
                    }
                    // Multiplying by divisor/top divides by C(N,n) piece by piece; continue simply
                    // starts the next round.
                    if (totalPick - totalFactor >= 0)
                    {
                        switch (totalPick - totalFactor)
                        {
                            case 0:
                                result *= totalFactor / (double)totalTop;
                                totalPick = -1;
                                continue;
                            case 1:
                                result *= (double)totalFactor * (totalFactor + 1) / ((double)totalTop * (totalTop - 1));
                                totalPick = -1;
                                continue;
                            case 2:
                                result *= (double)totalFactor * (totalFactor + 1) * (totalFactor + 2) / ((double)totalTop * (totalTop - 1) * (totalTop - 2));
                                totalPick = -1;
                                continue;
                            default:
                                result *= (double)totalFactor * (totalFactor + 1) * (totalFactor + 2) * (totalFactor + 3) / ((double)totalTop * (totalTop - 1) * (totalTop - 2) * (totalTop - 3));
                                totalFactor += 4;
                                totalTop -= 4;
                                continue;
                        }
                    }
                }
                return result;
            }
        }
        return double.NaN;
    }

    /// <summary>
    /// Returns P(X &lt;= k) for the same draw. It sums the lower tail when probabilities still rise
    /// at k; otherwise it sums the upper tail and subtracts that from 1.
    /// </summary>
    internal static double HypergeometricCdf(int sampleSuccesses, int sampleSize, int populationSuccesses, int populationSize)
    {
        // At zero, the cumulative value is just the point probability.
        if (sampleSuccesses == 0)
        {
            return HypergeometricProbability(sampleSuccesses, sampleSize, populationSuccesses, populationSize);
        }
        // A count at or beyond n or K covers the whole support, so the cumulative value is 1.
        if (sampleSuccesses >= sampleSize || sampleSuccesses >= populationSuccesses)
        {
            return 1.0;
        }
        var sum = HypergeometricProbability(sampleSuccesses, sampleSize, populationSuccesses, populationSize);
        // term is P(X = k-1), derived from P(X = k) by the neighbour ratio. It is 0 when k-1 is
        // below the smallest possible count, max(0, n-N+K).
        var term = (sampleSuccesses - 1 < Math.Max(0, sampleSize - populationSize + populationSuccesses)) ? 0.0 : PreviousHypergeometricTerm(sum, sampleSuccesses, sampleSize, populationSuccesses, populationSize);
        if (sampleSuccesses == 1)
        {
            return sum + term;
        }
        // When the point probability underflowed to 0, the log probabilities at k and k-1 show
        // which side of the mode k is on. No rise from k-1 to k means k is past the mode, and the
        // result is taken as 1; otherwise it is taken as 0.
        if (sum == 0.0)
        {
            double current = HypergeometricLogProbability(sampleSuccesses, sampleSize, populationSuccesses, populationSize);
            if (!(HypergeometricLogProbability(sampleSuccesses - 1, sampleSize, populationSuccesses, populationSize) < current))
            {
                return 1.0;
            }
            return 0.0;
        }
        // Probabilities still rise at k, so the lower tail is summed directly. The walk moves down
        // until a term falls to 1e-16 of the running sum or below, k reaches zero, or k leaves the
        // support.
        if (term < sum)
        {
            do
            {
                sum += term;
                if (--sampleSuccesses <= 0)
                {
                    break;
                }
                term = (sampleSuccesses < Math.Max(0, sampleSize - populationSize + populationSuccesses)) ? 0.0 : PreviousHypergeometricTerm(term, sampleSuccesses, sampleSize, populationSuccesses, populationSize);
                if (!(term > 0.0))
                {
                    break;
                }
            }
            while (term > 1E-16 * sum);
        }
        else
        {
            // Otherwise, P(X > k) is summed from k+1 up to n, stopping once a term falls below
            // 1e-17, and the sum is subtracted from 1.
            term = sum;
            sum = 0.0;
            do
            {
                term = NextHypergeometricTerm(term, sampleSuccesses, sampleSize, populationSuccesses, populationSize);
                sum += term;
                if (term < 1E-17)
                {
                    break;
                }
            }
            while (++sampleSuccesses < sampleSize);
            sum = 1.0 - sum;
        }
        return sum;
    }

    /// <summary>
    /// Multiplies term by the ratio P(X = k+1)/P(X = k), which is (n-k)(K-k)/((k+1)(N-n-K+k+1)).
    /// </summary>
    private static double NextHypergeometricTerm(double term, int sampleSuccesses, int sampleSize, int populationSuccesses, int populationSize)
    {
        return term * (sampleSize - sampleSuccesses) * (populationSuccesses - sampleSuccesses) / ((double)(sampleSuccesses + 1) * (double)(populationSize - sampleSize - populationSuccesses + sampleSuccesses + 1));
    }

    /// <summary>
    /// Multiplies term by the ratio P(X = k-1)/P(X = k), which is k(N-n-K+k)/((n-k+1)(K-k+1)), with
    /// k=0 replaced by 1 in the first factor.
    /// </summary>
    private static double PreviousHypergeometricTerm(double term, int sampleSuccesses, int sampleSize, int populationSuccesses, int populationSize)
    {
        return term * ((sampleSuccesses > 0) ? sampleSuccesses : 1) * (populationSize - sampleSize - populationSuccesses + sampleSuccesses) / ((double)(sampleSize - sampleSuccesses + 1) * (double)(populationSuccesses - sampleSuccesses + 1));
    }

    /// <summary>
    /// Computes the log of the same point probability as three triples of LogGamma2 terms, one each
    /// for C(K,k), C(N-K,n-k) and C(N,n); the last triple has its signs reversed. HypergeometricCdf
    /// uses it only to compare neighbouring counts when the direct probability underflows.
    /// </summary>
    private static double HypergeometricLogProbability(int sampleSuccesses, int sampleSize, int populationSuccesses, int populationSize)
    {
        return LogGamma.LogGamma2(populationSuccesses + 1) - LogGamma.LogGamma2(sampleSuccesses + 1) - LogGamma.LogGamma2(populationSuccesses - sampleSuccesses + 1) + LogGamma.LogGamma2(populationSize - populationSuccesses + 1) - LogGamma.LogGamma2(sampleSize - sampleSuccesses + 1) - LogGamma.LogGamma2(populationSize - populationSuccesses - (sampleSize - sampleSuccesses) + 1) - LogGamma.LogGamma2(populationSize + 1) + LogGamma.LogGamma2(sampleSize + 1) + LogGamma.LogGamma2(populationSize - sampleSize + 1);
    }
}
