using System;
using System.Globalization;

/// <summary>
/// Double arithmetic shared by the calculation code: factorials, powers, the bit pattern of a
/// double, ln(1 + x) and the rounding of float noise to the 15 significant digits a cell shows.
/// </summary>
internal static class DoubleMath
{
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
}
