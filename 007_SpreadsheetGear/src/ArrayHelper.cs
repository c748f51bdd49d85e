/*
 * Static helpers for copying, resizing and comparing arrays and lists, for packing integers into
 * byte arrays lowest byte first, and for small integer math. The typed copy methods for bytes,
 * chars, ints and doubles all pass through CopyElements, each giving its element width in bytes.
 * The 16-, 32- and 64-bit readers and writers use the same byte order, so ReadInt32 returns what
 * WriteInt32 stored at the same offset. The class holds no fields, and no call order is required.
 */
using System;
using System.Collections.Generic;

internal class ArrayHelper
{
	internal static double Truncate(double value)
	{
		return Math.Truncate(value);
	}

	/// <summary>
	/// Returns the absolute value without overflowing. For example, -5 gives 5. Negating
	/// int.MinValue would overflow, so that one input is clamped to int.MaxValue instead.
	/// </summary>
	internal static int SafeAbs(int value)
	{
		if (value >= 0)
		{
			return value;
		}
		if (value > -2147483648)
		{
			return -value;
		}
		return 2147483647;
	}

	/// <summary>
	/// Finds the smallest of three values with at most two comparisons. For example, (3, 1, 2) goes
	/// through a &gt;= b and then b &lt; c, so it returns b, which is 1.
	/// </summary>
	internal static int MinOfThree(int a, int b, int c)
	{
		if (a >= b)
		{
			if (b >= c)
			{
				return c;
			}
			return b;
		}
		else
		{
			if (a >= c)
			{
				return c;
			}
			return a;
		}
	}

	/// <summary>
	/// Walks a comparison tree so that each path makes at most three comparisons. When two values
	/// are equal, the earlier argument wins.
	/// </summary>
	internal static int MinOfFour(int a, int b, int c, int d)
	{
		if (a <= b)
		{
			if (a <= c)
			{
				if (a <= d)
				{
					return a;
				}
				return d;
			}
			else
			{
				if (c <= d)
				{
					return c;
				}
				return d;
			}
		}
		else if (b <= c)
		{
			if (b <= d)
			{
				return b;
			}
			return d;
		}
		else
		{
			if (c <= d)
			{
				return c;
			}
			return d;
		}
	}

	/// <summary>
	/// Replaces the caller's reference with a new array of newLength. A null array simply gets a
	/// fresh, default-filled array. Otherwise the old contents are copied over, and newLength must
	/// be at least the old length or the copy fails.
	/// </summary>
	internal static void ResizeArray<T>(ref T[] array, int newLength)
	{
		if (array == null)
		{
			array = new T[newLength];
			return;
		}
		T[] resized = new T[newLength];
		if (array != null)
		{
			ArrayHelper.CopyArray(array, resized, array.Length);
		}
		array = resized;
	}

	/// <summary>
	/// Scales both values, adds 0.5 and casts to int, which truncates toward zero. For example, 0.5
	/// and 0.25 at scale 100 give 50 - 25 = 25.
	/// </summary>
	internal static int RoundedDifference(float first, float second, int scale)
	{
		return (int)(first * (float)scale + 0.5f) - (int)(second * (float)scale + 0.5f);
	}

	internal static bool ArrayEqualsUnsupported(Array first, Array second)
	{
		return false;
	}

	internal static void ClearArray(Array array, int index, int length)
	{
		Array.Clear(array, index, length);
	}

	internal static void CopyArray(Array source, Array destination, int length)
	{
		Array.Copy(source, destination, length);
	}

	internal static void CopyArrayRange(Array source, int sourceIndex, Array destination, int destinationIndex, int length)
	{
		Array.Copy(source, sourceIndex, destination, destinationIndex, length);
	}

	/// <summary>
	/// Returns an independent copy, so changes to the result do not touch the source. Null in gives
	/// null out.
	/// </summary>
	internal static byte[] CloneBytes(byte[] source)
	{
		if (source == null)
		{
			return null;
		}
		int length = source.Length;
		byte[] copy = new byte[length];
		Array.Copy(source, copy, length);
		return copy;
	}

	internal static void CopyBytes(byte[] source, byte[] destination, int length)
	{
		ArrayHelper.CopyBytesRange(source, 0, destination, 0, length);
	}

	internal static void CopyBytesRange(byte[] source, int sourceIndex, byte[] destination, int destinationIndex, int length)
	{
		ArrayHelper.CopyElements<byte>(source, sourceIndex, destination, destinationIndex, length, 1);
	}

	internal static void CopyChars(char[] source, char[] destination, int length)
	{
		ArrayHelper.CopyCharRange(source, 0, destination, 0, length);
	}

	internal static void CopyCharRange(char[] source, int sourceIndex, char[] destination, int destinationIndex, int length)
	{
		ArrayHelper.CopyElements<char>(source, sourceIndex, destination, destinationIndex, length, 2);
	}

	internal static void CopyInts(int[] source, int[] destination, int length)
	{
		ArrayHelper.CopyIntRange(source, 0, destination, 0, length);
	}

	internal static void CopyIntRange(int[] source, int sourceIndex, int[] destination, int destinationIndex, int length)
	{
		ArrayHelper.CopyElements<int>(source, sourceIndex, destination, destinationIndex, length, 4);
	}

	internal static void CopyDoubles(double[] source, double[] destination, int length)
	{
		ArrayHelper.CopyDoubleRange(source, 0, destination, 0, length);
	}

	internal static void CopyDoubleRange(double[] source, int sourceIndex, double[] destination, int destinationIndex, int length)
	{
		ArrayHelper.CopyElements<double>(source, sourceIndex, destination, destinationIndex, length, 8);
	}

	/// <summary>
	/// Moves a range of elements. elementSize is the element width in bytes, because
	/// Buffer.BlockCopy counts offsets and lengths in bytes. For example, 3 ints from index 2
	/// become 12 bytes starting at byte 8.
	/// </summary>
	internal static void CopyElements<T>(T[] source, int sourceIndex, T[] destination, int destinationIndex, int length, int elementSize)
	{
		// A plain loop is used only when the arrays differ or the destination starts at or after
		// the source. Copying from the last element down then avoids overwriting source items that
		// have not been read yet when the ranges overlap.
		if (destination != source || destinationIndex >= sourceIndex)
		{
			// Runs of up to 32 elements are copied by hand. Longer runs, negative lengths and the
			// overlapping-leftward case all fall through to Buffer.BlockCopy.
			if (length >= 0 && length <= 32)
			{
				for (int i = length - 1; i >= 0; i--)
				{
					destination[destinationIndex + i] = source[sourceIndex + i];
				}
				return;
			}
		}
		Buffer.BlockCopy(source, sourceIndex * elementSize, destination, destinationIndex * elementSize, length * elementSize);
	}

	/// <summary>
	/// Two nulls count as equal, but one null does not. Items are compared with object.Equals, so
	/// null items match each other.
	/// </summary>
	internal static bool SequenceEquals<T>(IList<T> first, IList<T> second)
	{
		if (first == null || second == null)
		{
			return first == second;
		}
		if (first.Count != second.Count)
		{
			return false;
		}
		for (int i = 0; i < first.Count; i++)
		{
			if (!object.Equals(first[i], second[i]))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Follows the same null and length rules as SequenceEquals, but each pair of items is judged
	/// by the supplied comparer.
	/// </summary>
	internal static bool SequenceEqualsBy<T>(IList<T> first, IList<T> second, Func<T, T, bool> comparer)
	{
		if (first == null || second == null)
		{
			return first == second;
		}
		if (first.Count != second.Count)
		{
			return false;
		}
		for (int i = 0; i < first.Count; i++)
		{
			if (!comparer(first[i], second[i]))
			{
				return false;
			}
		}
		return true;
	}

	internal static void ZeroFill(int[] array)
	{
		Array.Clear(array, 0, array.Length);
	}

	/// <summary>
	/// Searches data[start .. start+length) for the value's four bytes, lowest byte first. The
	/// result is the match's offset from start, or -1. Ranges shorter than 4 bytes return -1 at
	/// once.
	/// </summary>
	internal static int FindInt32(int value, byte[] data, int start, int length)
	{
		if (length < 4)
		{
			return -1;
		}
		byte b0 = (byte)value;
		byte b1 = (byte)(value >> 8);
		byte b2 = (byte)(value >> 16);
		byte b3 = (byte)(value >> 24);
		// The last position that can begin a match is start + length - 4. For example, start 10
		// and length 8 scan i = 10 to 14.
		int end = length + start - 3;
		for (int i = start; i < end; i++)
		{
			if (data[i] == b0 && data[i + 1] == b1 && data[i + 2] == b2 && data[i + 3] == b3)
			{
				return i - start;
			}
		}
		return -1;
	}

	/// <summary>
	/// Shifts left and then shifts right arithmetically, which copies bit (31 - shift) into the
	/// high bits. For example, value 0xFF with shift 24 gives -1.
	/// </summary>
	internal static int SignExtend(int value, int shift)
	{
		return value << shift >> shift;
	}

	internal static void WriteInt16(byte[] buffer, int offset, short value)
	{
		buffer[offset] = (byte)value;
		buffer[offset + 1] = (byte)(value >> 8);
	}

	internal static void WriteUInt16(byte[] buffer, int offset, ushort value)
	{
		buffer[offset] = (byte)value;
		buffer[offset + 1] = (byte)(value >> 8);
	}

	internal static void WriteInt32(byte[] buffer, int offset, int value)
	{
		buffer[offset] = (byte)value;
		buffer[offset + 1] = (byte)(value >> 8);
		buffer[offset + 2] = (byte)(value >> 16);
		buffer[offset + 3] = (byte)(value >> 24);
	}

	internal static void WriteUInt32(byte[] buffer, int offset, uint value)
	{
		buffer[offset] = (byte)value;
		buffer[offset + 1] = (byte)(value >> 8);
		buffer[offset + 2] = (byte)(value >> 16);
		buffer[offset + 3] = (byte)(value >> 24);
	}

	/// <summary>
	/// Splits the value into 32-bit halves and writes the low half first, giving 8 bytes in
	/// little-endian order.
	/// </summary>
	internal static void WriteInt64(byte[] buffer, int offset, long value)
	{
		uint low = (uint)value;
		uint high = (uint)(value >> 32);
		buffer[offset] = (byte)low;
		buffer[offset + 1] = (byte)(low >> 8);
		buffer[offset + 2] = (byte)(low >> 16);
		buffer[offset + 3] = (byte)(low >> 24);
		buffer[offset + 4] = (byte)high;
		buffer[offset + 5] = (byte)(high >> 8);
		buffer[offset + 6] = (byte)(high >> 16);
		buffer[offset + 7] = (byte)(high >> 24);
	}

	internal static ushort ReadUInt16(byte[] buffer, int offset)
	{
		return (ushort)(buffer[offset] | (int)buffer[offset + 1] << 8);
	}

	internal static int ReadInt32(byte[] buffer, int offset)
	{
		return buffer[offset] | (int)buffer[offset + 1] << 8 | (int)buffer[offset + 2] << 16 | (int)buffer[offset + 3] << 24;
	}

	internal static long ReadInt64(byte[] buffer, int offset)
	{
		int low = buffer[offset] | (int)buffer[offset + 1] << 8 | (int)buffer[offset + 2] << 16 | (int)buffer[offset + 3] << 24;
		uint high = buffer[offset + 4] | (uint)buffer[offset + 5] << 8 | (uint)buffer[offset + 6] << 16 | (uint)buffer[offset + 7] << 24;
		// The low half is cast to uint first, so that a set top bit is not sign-extended over the
		// high 32 bits.
		return (long)((uint)low | (ulong)high << 32);
	}

	internal static uint ReadUInt32(byte[] buffer, int offset)
	{
		return buffer[offset] | (uint)buffer[offset + 1] << 8 | (uint)buffer[offset + 2] << 16 | (uint)buffer[offset + 3] << 24;
	}

	/// <summary>
	/// Compares two values after scaling them by scale and rounding: -1, 0 or 1. For example,
	/// 0.5 and 0.501 are equal at 255 and differ at 100000.
	/// </summary>
	internal static int CompareRounded(float a, float b, int scale)
	{
		// The values are widened to double before scaling. Math.Round breaks ties to the even
		// value, unlike the add-half-and-truncate step in RoundedDifference.
		return Math.Round((double)a * scale).CompareTo(Math.Round((double)b * scale));
	}

	/// <summary>
	/// True when both lists are null, or hold equal items in the same order.
	/// </summary>
	internal static bool ListsEqual<T>(IList<T> a, IList<T> b)
	{
		if (a == null || b == null)
		{
			return a == b;
		}
		if (a.Count != b.Count)
		{
			return false;
		}
		for (int i = 0; i < a.Count; i++)
		{
			if (!object.Equals(a[i], b[i]))
			{
				return false;
			}
		}
		return true;
	}
}
