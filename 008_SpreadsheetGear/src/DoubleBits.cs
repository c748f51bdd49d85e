using System;

/// <summary>
/// Numeric helpers under the names one half of the code calls them by (the other half calls the
/// same helpers on DoubleMath): powers of ten, the bits and the binary exponent of a double, the
/// size of a hash table, and a one-dimensional minimum search.
/// </summary>
internal static class DoubleBits
{
	internal delegate double ObjectiveFunction(double x);

	/// <summary>10 to the power n.</summary>
	internal static double ᜃ(int n)
	{
		return DoubleMath.ᜃ(n);
	}

	/// <summary>x to the power y.</summary>
	internal static double ᜁ(double x, double y)
	{
		return DoubleMath.ᜁ(x, y);
	}

	/// <summary>The binary exponent of value (of a normal number; 0 gives -1023).</summary>
	internal static int ᜉ(ref double value)
	{
		return (int)(((BitConverter.DoubleToInt64Bits(value) >> 52) & 0x7FF) - 1023);
	}

	/// <summary>The bits of a double as a long.</summary>
	internal static long ᜈ(double value)
	{
		return DoubleMath.ᜈ(value);
	}

	/// <summary>The double the bits stand for.</summary>
	internal static double ᜀ(long bits)
	{
		return BitConverter.Int64BitsToDouble(bits);
	}

	/// <summary>Whether a step still changes value in its leading digits (Newton's method for IRR).</summary>
	internal static bool ᜃ(double value, double step)
	{
		return Math.Abs(step) > Math.Abs(value) * 1E-12;
	}

	internal static int Compare(ref double x, ref double y)
	{
		return DoubleMath.Compare(ref x, ref y);
	}

	/// <summary>Clamps value to at least minimum.</summary>
	internal static void ᜃ(ref double value, int minimum)
	{
		if (value < minimum)
		{
			value = minimum;
		}
	}

	/// <summary>A hash table size: the smallest prime that is at least n and at least 5.</summary>
	internal static int AtLeast5(int n)
	{
		int candidate = Math.Max(n, 5) | 1;
		while (!DoubleBits.IsPrime(candidate))
		{
			candidate += 2;
		}
		return candidate;
	}

	private static bool IsPrime(int n)
	{
		for (int divisor = 3; (long)divisor * divisor <= n; divisor += 2)
		{
			if (n % divisor == 0)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// The x in [low, high] where objective is smallest, to within tolerance (golden-section
	/// search; the objective is taken to have one minimum there).
	/// </summary>
	internal static void ᜀ(double low, double high, double tolerance, out double x, ObjectiveFunction objective)
	{
		const double Ratio = 0.6180339887498949;
		double a = low;
		double b = high;
		double c = b - Ratio * (b - a);
		double d = a + Ratio * (b - a);
		double fc = objective(c);
		double fd = objective(d);
		while (Math.Abs(b - a) > tolerance)
		{
			if (fc < fd)
			{
				b = d;
				d = c;
				fd = fc;
				c = b - Ratio * (b - a);
				fc = objective(c);
			}
			else
			{
				a = c;
				c = d;
				fc = fd;
				d = a + Ratio * (b - a);
				fd = objective(d);
			}
		}
		x = (a + b) / 2.0;
		objective(x);
	}
}
