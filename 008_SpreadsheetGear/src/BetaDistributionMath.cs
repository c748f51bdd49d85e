using System;

/// <summary>
/// The beta function family behind the beta, F and Student t distributions: the regularized
/// incomplete beta function I_x(a, b), its inverse, and the densities built on them.
/// </summary>
internal class BetaDistributionMath
{
	private const int MaxIterations = 300;

	private const double Epsilon = 1E-15;

	private const double Tiny = 1E-300;

	/// <summary>ln B(a, b) = ln Γ(a) + ln Γ(b) - ln Γ(a + b).</summary>
	internal static double LogBeta(double a, double b)
	{
		return LogGamma.LogGamma2(a) + LogGamma.LogGamma2(b) - LogGamma.LogGamma2(a + b);
	}

	/// <summary>
	/// I_x(a, b), the probability that a beta(a, b) variable is at most x. The continued fraction
	/// converges fast below the mean (a + 1) / (a + b + 2); above it the symmetry
	/// I_x(a, b) = 1 - I_(1-x)(b, a) is used.
	/// </summary>
	internal static double RegularizedBeta(double x, double a, double b)
	{
		if (!(x > 0.0))
		{
			return 0.0;
		}
		if (!(x < 1.0))
		{
			return 1.0;
		}
		double front = Math.Exp(a * Math.Log(x) + b * Math.Log(1.0 - x) - LogBeta(a, b));
		if (x < (a + 1.0) / (a + b + 2.0))
		{
			return front * ContinuedFraction(x, a, b) / a;
		}
		return 1.0 - front * ContinuedFraction(1.0 - x, b, a) / b;
	}

	/// <summary>The continued fraction of I_x(a, b), evaluated by Lentz's method.</summary>
	private static double ContinuedFraction(double x, double a, double b)
	{
		double sum = a + b;
		double up = a + 1.0;
		double down = a - 1.0;
		double c = 1.0;
		double d = 1.0 - sum * x / up;
		if (Math.Abs(d) < Tiny)
		{
			d = Tiny;
		}
		d = 1.0 / d;
		double result = d;
		for (int m = 1; m <= MaxIterations; m++)
		{
			int m2 = 2 * m;
			double term = m * (b - m) * x / ((down + m2) * (a + m2));
			d = 1.0 + term * d;
			if (Math.Abs(d) < Tiny)
			{
				d = Tiny;
			}
			c = 1.0 + term / c;
			if (Math.Abs(c) < Tiny)
			{
				c = Tiny;
			}
			d = 1.0 / d;
			result *= d * c;
			term = -(a + m) * (sum + m) * x / ((a + m2) * (up + m2));
			d = 1.0 + term * d;
			if (Math.Abs(d) < Tiny)
			{
				d = Tiny;
			}
			c = 1.0 + term / c;
			if (Math.Abs(c) < Tiny)
			{
				c = Tiny;
			}
			d = 1.0 / d;
			double step = d * c;
			result *= step;
			if (Math.Abs(step - 1.0) < Epsilon)
			{
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// The x with I_x(a, b) = p: Newton steps on the density, kept inside a shrinking bracket
	/// (a step that leaves it is replaced by bisection).
	/// </summary>
	internal static double InverseBeta(double p, double a, double b)
	{
		if (!(p > 0.0))
		{
			return 0.0;
		}
		if (!(p < 1.0))
		{
			return 1.0;
		}
		double logBeta = LogBeta(a, b);
		double low = 0.0;
		double high = 1.0;
		double x = a / (a + b);
		for (int i = 0; i < MaxIterations; i++)
		{
			double error = RegularizedBeta(x, a, b) - p;
			if (error == 0.0)
			{
				break;
			}
			if (error < 0.0)
			{
				low = x;
			}
			else
			{
				high = x;
			}
			double density = Math.Exp((a - 1.0) * Math.Log(x) + (b - 1.0) * Math.Log(1.0 - x) - logBeta);
			double next = x - error / density;
			if (!(next > low && next < high))
			{
				next = 0.5 * (low + high);
			}
			if (Math.Abs(next - x) <= Epsilon * Math.Max(1.0, x) || high - low <= Epsilon)
			{
				x = next;
				break;
			}
			x = next;
		}
		return x;
	}

	/// <summary>I_x(a, b): the cumulative beta distribution on 0..1.</summary>
	internal static double ᜄ(double x, double a, double b)
	{
		return RegularizedBeta(x, a, b);
	}

	/// <summary>The inverse of the cumulative beta distribution on 0..1.</summary>
	internal static double ᜂ(double p, double a, double b)
	{
		return InverseBeta(p, a, b);
	}

	/// <summary>
	/// The beta(a, b) density at x (already scaled to 0..1) for a distribution that spans lower
	/// to upper.
	/// </summary>
	internal static double ᜀ(double x, double a, double b, double lower, double upper)
	{
		return Math.Exp((a - 1.0) * Math.Log(x) + (b - 1.0) * Math.Log(1.0 - x) - LogBeta(a, b)) / (upper - lower);
	}

	/// <summary>The density of the F distribution with d1 and d2 degrees of freedom.</summary>
	internal static double ᜀ(double x, double d1, double d2)
	{
		if (x == 0.0)
		{
			return (d1 < 2.0) ? double.PositiveInfinity : ((d1 == 2.0) ? 1.0 : 0.0);
		}
		double log = 0.5 * (d1 * Math.Log(d1 * x) + d2 * Math.Log(d2) - (d1 + d2) * Math.Log(d1 * x + d2)) - Math.Log(x) - LogBeta(0.5 * d1, 0.5 * d2);
		return Math.Exp(log);
	}

	/// <summary>P(F &gt; x) for the F distribution with d1 and d2 degrees of freedom.</summary>
	internal static double ᜁ(double x, double d1, double d2)
	{
		return RegularizedBeta(d2 / (d2 + d1 * x), 0.5 * d2, 0.5 * d1);
	}

	/// <summary>The density of Student's t distribution with the given degrees of freedom.</summary>
	internal static double ᜀ(double t, double degrees)
	{
		return Math.Exp(LogGamma.LogGamma2(0.5 * (degrees + 1.0)) - LogGamma.LogGamma2(0.5 * degrees) - 0.5 * Math.Log(degrees * Math.PI) - 0.5 * (degrees + 1.0) * Math.Log(1.0 + t * t / degrees));
	}

	/// <summary>P(T &lt;= t) for Student's t distribution.</summary>
	internal static double ᜁ(double t, double degrees)
	{
		double half = 0.5 * RegularizedBeta(degrees / (degrees + t * t), 0.5 * degrees, 0.5);
		return (t >= 0.0) ? 1.0 - half : half;
	}

	/// <summary>
	/// The tail probability of Student's t distribution: P(T &gt; t) for one tail, P(|T| &gt; |t|)
	/// for two.
	/// </summary>
	internal static double ᜀ(double t, double degrees, int tails)
	{
		double both = RegularizedBeta(degrees / (degrees + t * t), 0.5 * degrees, 0.5);
		if (tails == 2)
		{
			return both;
		}
		return (t >= 0.0) ? 0.5 * both : 1.0 - 0.5 * both;
	}
}

/// <summary>The distribution helpers of the legacy F, t and test functions.</summary>
internal class Distributions
{
	/// <summary>The tail probability of Student's t distribution (see BetaDistributionMath).</summary>
	internal static double ᜀ(double t, double degrees, int tails)
	{
		return BetaDistributionMath.ᜀ(t, degrees, tails);
	}

	internal static double TDistribution(double t, double degrees, int tails)
	{
		return BetaDistributionMath.ᜀ(t, degrees, tails);
	}

	/// <summary>The inverse of I_x(a, b).</summary>
	internal static double ᜂ(double p, double a, double b)
	{
		return BetaDistributionMath.InverseBeta(p, a, b);
	}

	/// <summary>I_x(a, b).</summary>
	internal static double ᜄ(double x, double a, double b)
	{
		return BetaDistributionMath.RegularizedBeta(x, a, b);
	}
}

/// <summary>The standard normal distribution, by the rational approximations of NormalDistribution.</summary>
internal class NormalDistributionMath
{
	internal static double StandardCdf(double x)
	{
		return NormalDistribution.NormalCdf(x);
	}

	internal static double InverseStandardCdf(double p)
	{
		return NormalDistribution.NormalInverseCdf(p);
	}

	internal static double ᜇ(double x)
	{
		return NormalDistribution.NormalCdf(x);
	}

	internal static double ᜆ(double p)
	{
		return NormalDistribution.NormalInverseCdf(p);
	}
}
