/// <summary>
/// Computes 32-bit hash codes for byte ranges, char ranges, little-endian 16-bit ranges, strings
/// and doubles, and combines several ints into one. Every routine folds its input into a running
/// int through Scramble, a multiply-and-add step. Most routines start from count + 12345, so the
/// length affects the result. The range methods consume four elements per loop pass and then finish
/// the one to three leftover elements in a switch. The Combine methods scramble each argument
/// separately and add the results, so the order of the arguments does not change the hash.
/// </summary>
internal class HashUtil
{
	/// <summary>
	/// The private constructor stops instances being created; all members are static.
	/// </summary>
	private HashUtil()
	{
	}

	internal static int HashBytes(byte[] bytes)
	{
		return HashBytesRange(bytes, 0, bytes.Length);
	}

	internal static int HashBytesRange(byte[] bytes, int offset, int count)
	{
		// Each pass packs four bytes into one term with shifts of 16, 12, 8 and 0, so only one
		// Scramble runs per four bytes. Example: count 6 runs the loop once for bytes 0 to 3, then
		// ends in case 2 for bytes 4 and 5.
		int num = count + 12345;
		int num2 = offset + count;
		while (offset + 3 < num2)
		{
			num = Scramble(num) + (bytes[offset] << 16) + (bytes[offset + 1] << 12) + (bytes[offset + 2] << 8) + bytes[offset + 3];
			offset += 4;
		}
		switch (num2 - offset)
		{
		case 1:
			return Scramble(Scramble(num) + bytes[offset]);
		case 2:
			return Scramble(Scramble(num) + (bytes[offset] << 16) + bytes[offset + 1]);
		case 3:
			return Scramble(Scramble(num) + (bytes[offset] << 16) + (bytes[offset + 1] << 8) + bytes[offset + 2]);
		// With no leftover bytes the value is still scrambled once, so an empty range yields
		// Scramble(12345).
		default:
			return Scramble(num);
		}
	}

	internal static int HashChars(char[] chars)
	{
		return HashCharsRange(chars, 0, chars.Length);
	}

	internal static int HashCharsRange(char[] chars, int offset, int count)
	{
		int num = count + 12345;
		int num2 = offset + count;
		while (offset + 3 < num2)
		{
			num = Scramble(Scramble(Scramble(Scramble(num + chars[offset]) + chars[offset + 1]) + chars[offset + 2]) + chars[offset + 3]);
			offset += 4;
		}
		switch (num2 - offset)
		{
		case 1:
			return Scramble(num + chars[offset]);
		case 2:
			return Scramble(Scramble(num + chars[offset]) + chars[offset + 1]);
		case 3:
			return Scramble(Scramble(Scramble(num + chars[offset]) + chars[offset + 1]) + chars[offset + 2]);
		// With no leftover chars the running value is returned as it is, so an empty range yields
		// 12345.
		default:
			return num;
		}
	}

	/// <summary>
	/// Uses the same one-Scramble-per-element chaining as HashCharsRange, so bytes and chars with
	/// equal values and count give equal hashes.
	/// </summary>
	internal static int HashBytesRangeAligned(byte[] bytes, int offset, int count)
	{
		int num = count + 12345;
		int num2 = offset + count;
		while (offset + 3 < num2)
		{
			num = Scramble(Scramble(Scramble(Scramble(num + bytes[offset]) + bytes[offset + 1]) + bytes[offset + 2]) + bytes[offset + 3]);
			offset += 4;
		}
		switch (num2 - offset)
		{
		case 1:
			return Scramble(num + bytes[offset]);
		case 2:
			return Scramble(Scramble(num + bytes[offset]) + bytes[offset + 1]);
		case 3:
			return Scramble(Scramble(Scramble(num + bytes[offset]) + bytes[offset + 1]) + bytes[offset + 2]);
		default:
			return num;
		}
	}

	private static int ReadUInt16(byte[] bytes, int offset)
	{
		// Reads two bytes as a little-endian unsigned value from 0 to 65535.
		return bytes[offset] | (bytes[offset + 1] << 8);
	}

	internal static int HashUInt16Units(byte[] bytes, int offset, int count)
	{
		int num = count + 12345;
		// count is in 16-bit units, but b marks the end in bytes. Example: count 5 gives b =
		// offset + 10, so the loop consumes 8 bytes once and case 2 adds the last unit.
		int b = offset + (count << 1);
		while (offset + 7 < b)
		{
			num = Scramble(Scramble(Scramble(Scramble(num + ReadUInt16(bytes, offset)) + ReadUInt16(bytes, offset + 2)) + ReadUInt16(bytes, offset + 4)) + ReadUInt16(bytes, offset + 6));
			offset += 8;
		}
		switch (b - offset)
		{
		case 2:
			return Scramble(num + ReadUInt16(bytes, offset));
		case 4:
			return Scramble(Scramble(num + ReadUInt16(bytes, offset)) + ReadUInt16(bytes, offset + 2));
		case 6:
			return Scramble(Scramble(Scramble(num + ReadUInt16(bytes, offset)) + ReadUInt16(bytes, offset + 2)) + ReadUInt16(bytes, offset + 4));
		default:
			return num;
		}
	}

	internal static int HashCharsWeighted(char[] chars, int offset, int count)
	{
		int num = count + 12345;
		int num2 = offset + count;
		CodeMap weights = CodeMap.ᝠ;
		while (offset < num2)
		{
			// Each char goes through weights.ᜏ before it is added, and each pass handles one char.
			num = Scramble(num + weights.ᜏ(chars[offset++]));
		}
		return num;
	}

	internal static int HashString(string text)
	{
		// The seed is the length alone, without 12345, so an empty string hashes to 0.
		int num = text.Length;
		CodeMap weights = CodeMap.ᝠ;
		for (int i = 0; i < text.Length; i++)
		{
			num = Scramble(num + weights.ᜏ(text[i]));
		}
		return num;
	}

	internal static int Scramble(int value)
	{
		// In C#'s default unchecked context the multiplication wraps on overflow, so any int input
		// is accepted.
		return 1103515245 * value + 12345;
	}

	internal static int CombineTwo(int value1, int value2)
	{
		return Scramble(value1) + Scramble(value2);
	}

	internal static int CombineThree(int value1, int value2, int value3)
	{
		return Scramble(value1) + Scramble(value2) + Scramble(value3);
	}

	internal static int CombineFour(int value1, int value2, int value3, int value4)
	{
		return Scramble(value1) + Scramble(value2) + Scramble(value3) + Scramble(value4);
	}

	internal static int CombineFive(int value1, int value2, int value3, int value4, int value5)
	{
		return Scramble(value1) + Scramble(value2) + Scramble(value3) + Scramble(value4) + Scramble(value5);
	}

	internal static int CombineDouble(int value, ref double number)
	{
		// The 64-bit value is split into its high and low 32-bit halves, which are combined with
		// value.
		ulong num = (ulong)DoubleBits.ᜈ(number);
		return CombineThree(value, (int)(num >> 32), (int)num);
	}

	internal static int HashDouble(ref double number)
	{
		ulong num = (ulong)DoubleBits.ᜈ(number);
		return CombineTwo((int)(num >> 32), (int)num);
	}
}
