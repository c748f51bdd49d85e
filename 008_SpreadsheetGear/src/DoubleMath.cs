using System;
using System.Globalization;

/// <summary>
/// Double arithmetic shared by the calculation code: factorials, powers, the bit pattern of a
/// double, ln(1 + x) and the rounding of float noise to the 15 significant digits a cell shows.
/// </summary>
internal static class DoubleMath
{
	/// <summary>ROUND rounds half away from zero; ROUNDUP away from zero; ROUNDDOWN toward zero.</summary>
	internal enum RoundingMode
	{
		Nearest,
		Up,
		Down
	}

	/// <summary>n! for 0 to 170; 171! and above overflow to infinity.</summary>
	internal static double bdc(int n)
	{
		double result = 1.0;
		for (int i = 2; i <= n; i++)
		{
			result *= i;
		}
		return result;
	}

	internal static double ᜁ(double x, double y)
	{
		return Math.Pow(x, y);
	}

	internal static long ᜈ(double value)
	{
		return BitConverter.DoubleToInt64Bits(value);
	}

	/// <summary>Rounds to 15 significant digits, so 0.1 * 3 gives 0.3.</summary>
	internal static void ᜂ(ref double value)
	{
		if (!double.IsNaN(value) && !double.IsInfinity(value))
		{
			value = double.Parse(value.ToString("G15", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
		}
	}

	/// <summary>ln(1 + x), exact for x near 0 where 1 + x loses x's digits.</summary>
	internal static double ᜅ(double x)
	{
		double u = 1.0 + x;
		if (u == 1.0)
		{
			return x;
		}
		return Math.Log(u) * x / (u - 1.0);
	}

	/// <summary>The largest number QUOTIENT and the like truncate; past 2^53 a double has no fraction left.</summary>
	internal static class Limits
	{
		internal const double MaxTruncatable = 9007199254740992.0;
	}

	/// <summary>
	/// A double taken apart: its bits are loaded (ᜅ), rounded to a number of decimals (ᜐ) and read
	/// back as a whole number (ᜡ).
	/// </summary>
	internal struct DoubleBits
	{
		private double value;

		internal void ᜅ(ulong bits)
		{
			this.value = BitConverter.Int64BitsToDouble((long)bits);
		}

		internal void ᜐ(int decimals)
		{
			DoubleMath.ᜃ(ref this.value, decimals);
		}

		internal long ᜡ()
		{
			return (long)this.value;
		}
	}

	internal static double Factorial(int n)
	{
		return DoubleMath.bdc(n);
	}

	internal static double Power(double x, double y)
	{
		return Math.Pow(x, y);
	}

	internal static double Pow(double x, double y)
	{
		return Math.Pow(x, y);
	}

	/// <summary>10 to the power n.</summary>
	internal static double ᜃ(int n)
	{
		return Math.Pow(10.0, n);
	}

	/// <summary>value times 10^digits; a negative count divides, which is exact for the powers a double holds.</summary>
	internal static void bdc(ref double value, int digits)
	{
		if (digits >= 0)
		{
			value *= DoubleMath.ᜃ(digits);
		}
		else
		{
			value /= DoubleMath.ᜃ(-digits);
		}
	}

	internal static void ScaleByPowerOfTen(ref double value, int digits)
	{
		DoubleMath.bdc(ref value, digits);
	}

	/// <summary>Rounds half away from zero to digits decimals (negative digits round left of the point).</summary>
	internal static void ᜃ(ref double value, int digits)
	{
		if (double.IsNaN(value) || double.IsInfinity(value))
		{
			return;
		}
		double scaled = value;
		DoubleMath.bdc(ref scaled, digits);
		DoubleMath.ᜂ(ref scaled);
		scaled = Math.Sign(scaled) * Math.Floor(Math.Abs(scaled) + 0.5);
		DoubleMath.bdc(ref scaled, -digits);
		value = scaled;
	}

	/// <summary>Rounds to a number of significant digits (at most 15).</summary>
	internal static void ᜁ(ref double value, int significant)
	{
		if (value == 0.0 || double.IsNaN(value) || double.IsInfinity(value))
		{
			return;
		}
		int exponent = (int)Math.Floor(Math.Log10(Math.Abs(value)));
		DoubleMath.ᜃ(ref value, significant - 1 - exponent);
	}

	/// <summary>Rounds to the 15 significant digits a cell shows.</summary>
	internal static void ᜁ(ref double value)
	{
		DoubleMath.ᜂ(ref value);
	}

	/// <summary>The biased binary exponent of value: 0 for zero (and numbers below the normal range).</summary>
	internal static uint ᜇ(ref double value)
	{
		return (uint)((BitConverter.DoubleToInt64Bits(value) >> 52) & 0x7FF);
	}

	/// <summary>
	/// The decimal exponent of value (value = mantissa in [1, 10) times 10^exponent); value stays
	/// as it is (the number format scales it by the digits it shows). exponentBits is ᜇ of the
	/// value and must not be 0.
	/// </summary>
	internal static int ᜀ(uint exponentBits, ref double value)
	{
		double magnitude = Math.Abs(value);
		int exponent = (int)Math.Floor(Math.Log10(magnitude));
		double mantissa = magnitude;
		DoubleMath.bdc(ref mantissa, -exponent);
		if (mantissa >= 10.0)
		{
			mantissa /= 10.0;
			exponent++;
		}
		else if (mantissa < 1.0)
		{
			mantissa *= 10.0;
			exponent--;
		}
		return exponent;
	}

	/// <summary>The number of decimal digits of n (1 for 0).</summary>
	internal static int ᜀ(uint n)
	{
		int digits = 1;
		while (n >= 10u)
		{
			n /= 10u;
			digits++;
		}
		return digits;
	}

	/// <summary>
	/// The fraction closest to value with a denominator of at most maxDenominator (continued
	/// fractions), as numerator and denominator.
	/// </summary>
	internal static void ᜀ(double value, out double numerator, out double denominator, double maxDenominator)
	{
		double previousNumerator = 0.0;
		double previousDenominator = 1.0;
		numerator = 1.0;
		denominator = 0.0;
		double rest = value;
		for (int i = 0; i < 64; i++)
		{
			double whole = Math.Floor(rest);
			double nextNumerator = whole * numerator + previousNumerator;
			double nextDenominator = whole * denominator + previousDenominator;
			if (nextDenominator > maxDenominator)
			{
				break;
			}
			previousNumerator = numerator;
			previousDenominator = denominator;
			numerator = nextNumerator;
			denominator = nextDenominator;
			double fraction = rest - whole;
			if (fraction < 1e-12 || Math.Abs(numerator / denominator - value) < 1e-15)
			{
				break;
			}
			rest = 1.0 / fraction;
		}
		if (denominator == 0.0)
		{
			numerator = Math.Round(value);
			denominator = 1.0;
		}
	}

	/// <summary>Orders two numbers: -1, 0 or 1.</summary>
	internal static int Compare(ref double x, ref double y)
	{
		return x < y ? -1 : (x > y ? 1 : 0);
	}

	/// <summary>Compare after rounding both to the 15 digits a cell shows.</summary>
	internal static int CompareTolerant(ref double x, ref double y)
	{
		double a = x;
		double b = y;
		DoubleMath.ᜂ(ref a);
		DoubleMath.ᜂ(ref b);
		return DoubleMath.Compare(ref a, ref b);
	}

	internal static int ᜂ(ref double x, ref double y)
	{
		return DoubleMath.CompareTolerant(ref x, ref y);
	}

	internal static bool IsValid(ref double value)
	{
		return !double.IsNaN(value) && !double.IsInfinity(value);
	}

	internal static bool IsWhole(double value)
	{
		return value == Math.Floor(value);
	}

	internal static long ToBits(double value)
	{
		return BitConverter.DoubleToInt64Bits(value);
	}

	/// <summary>
	/// The element that would stand k places after start if values[start..end] (end included)
	/// were sorted. The range is reordered on the way (quickselect), so everything after that
	/// place is no smaller than it.
	/// </summary>
	internal static double SelectKth(double[] values, int start, int k, int end)
	{
		int low = start;
		int high = end;
		int target = start + k;
		while (low < high)
		{
			double pivot = values[(low + high) >> 1];
			int i = low;
			int j = high;
			while (i <= j)
			{
				while (values[i] < pivot)
				{
					i++;
				}
				while (values[j] > pivot)
				{
					j--;
				}
				if (i <= j)
				{
					double swap = values[i];
					values[i] = values[j];
					values[j] = swap;
					i++;
					j--;
				}
			}
			if (target <= j)
			{
				high = j;
			}
			else if (target >= i)
			{
				low = i;
			}
			else
			{
				break;
			}
		}
		return values[target];
	}
}
