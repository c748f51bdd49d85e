using System;
using System.Collections.Generic;

/// <summary>
/// Array copying and small arithmetic helpers shared by the sheet code.
/// </summary>
internal static class ArrayCopy
{
	internal static void Copy(Array source, Array target, int length)
	{
		Array.Copy(source, target, length);
	}

	internal static void Copy(Array source, int sourceIndex, Array target, int targetIndex, int length)
	{
		Array.Copy(source, sourceIndex, target, targetIndex, length);
	}

	internal static void ᜀ(Array source, Array target, int length)
	{
		Array.Copy(source, target, length);
	}

	internal static void ᜀ(Array source, int sourceIndex, Array target, int targetIndex, int length)
	{
		Array.Copy(source, sourceIndex, target, targetIndex, length);
	}

	internal static int Abs(int value)
	{
		return value < 0 ? -value : value;
	}

	internal static int Min(int a, int b, int c, int d)
	{
		return Math.Min(Math.Min(a, b), Math.Min(c, d));
	}

	internal static bool AreEqual<T>(T[] a, T[] b)
	{
		return ArrayEquality.AreEqual(a, b);
	}
}

/// <summary>
/// Comparing arrays and swapping pairs of values.
/// </summary>
internal static class ArrayEquality
{
	internal static void ᜀ<T>(ref T a, ref T b)
	{
		T swap = a;
		a = b;
		b = swap;
	}

	/// <summary>
	/// True when the first length items of a and b are equal.
	/// </summary>
	internal static bool ᜀ<T>(T[] a, T[] b, int length)
	{
		EqualityComparer<T> comparer = EqualityComparer<T>.Default;
		for (int i = 0; i < length; i++)
		{
			if (!comparer.Equals(a[i], b[i]))
				return false;
		}
		return true;
	}

	/// <summary>
	/// True when both are null, or both hold equal items.
	/// </summary>
	internal static bool AreEqual<T>(T[] a, T[] b)
	{
		if (a == null || b == null)
			return a == b;
		return a.Length == b.Length && ᜀ(a, b, a.Length);
	}

	internal static bool RangeEquals(byte[] a, int aOffset, byte[] b, int bOffset, int length)
	{
		for (int i = 0; i < length; i++)
		{
			if (a[aOffset + i] != b[bOffset + i])
				return false;
		}
		return true;
	}
}
