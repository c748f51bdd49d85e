/*
 * Static helpers convert between a code space and an index space and share no state. In the code
 * space, 8–63 are data codes, 64 and 65 are escapes, and 82 stands for zero. In the index space,
 * data sits 8 lower, -1 marks an escape and -2 marks the zero code. The Normalize and Clamp
 * helpers fold out-of-range codes onto 64 or 82.
 */
using System.Windows.Forms;

/// <exclude/>
internal class SymbolCodec
{
	#region Member Variables

	internal const int SpecialCode64 = 64;
	internal const int SpecialCode65 = 65;
	internal const int SpecialCode67 = 67;
	internal const int SpecialCode72 = 72;
	internal const int SpecialCode77 = 77;
	internal const int SpecialCode78 = 78;
	internal const int SpecialCode79 = 79;
	internal const int SpecialCode80 = 80;
	internal const int SpecialCode81 = 81;
	internal const int SpecialCode82 = 82;
	internal const int DataMin = 8;
	internal const int DataMax = 63;
	internal const int ZeroCode = 82;
	internal const int ThresholdA = 56;
	internal const int OffsetBase = 8;
	internal const int ThresholdB = 56;
	internal const int CodeLimit = 83;

	#endregion

	#region Methods

	internal static int NormalizeSymbol(int index)
	{
		if (index >= 8 && index <= 63)
			return index;
		if (index == 0)
			return SymbolCodec.ZeroCode;
		else
			return 64;
	}

	/// <summary>
	/// For -1 this returns escape 65, for -2 the zero code, and otherwise it shifts up by 8, so
	/// index 3 gives 11. EncodeWithEscape64 differs only in returning 64 for -1.
	/// </summary>
	internal static int EncodeWithEscape65(int index)
	{
		if (index == -1)
			return 65;
		else if (index == -2)
			return SymbolCodec.ZeroCode;
		else
			return index + 8;
	}

	internal static int EncodeWithEscape64(int index)
	{
		if (index == -1)
			return 64;
		else if (index == -2)
			return SymbolCodec.ZeroCode;
		else
			return index + 8;
	}

	internal static bool IsValidOrEscape64(int index)
	{
		return index >= 8 && index <= SymbolCodec.DataMax || index == 64;
	}

	internal static bool IsValidOrEscape65(int index)
	{
		return index >= 8 && index <= SymbolCodec.DataMax || index == 65;
	}

	internal static bool IsDecodableSymbol(int index)
	{
		return (index >= 8 && index <= SymbolCodec.DataMax) ||
				index == 65 ||
				index == 64;
	}

	internal static bool IsDataSymbol(int index)
	{
		return (index >= 8 && index <= SymbolCodec.DataMax);
	}

	internal static int ClampToZeroCode(int index)
	{
		if (index < 8 || index > SymbolCodec.DataMax)
			index = SymbolCodec.ZeroCode;

		return index;
	}

	internal static int ClampToEscape64(int index)
	{
		if (index < 8 || index > SymbolCodec.DataMax)
			index = 64;

		return index;
	}

	/// <summary>
	/// Reverses NormalizeSymbol: 82 gives 0 and data codes pass through. Anything else, including 0
	/// itself, becomes 64.
	/// </summary>
	internal static int DecodeSymbol(int index)
	{
		if (index >= 8 && index <= SymbolCodec.DataMax)
			return index;
		else if (index == SymbolCodec.ZeroCode)
			return 0;
		else
			return 64;
	}

	/// <summary>
	/// Reverses the Encode methods: 11 gives 3, either escape gives -1, and 82 or any other code
	/// gives -2.
	/// </summary>
	internal static int ToCodeIndex(int index)
	{
		if (index == 65 || index == 64)
			return -1;
		else if (index >= 8 && index <= SymbolCodec.DataMax)
			return index - 8;
		else
			return -2;
	}

	internal static bool IsKnownCode(int index)
	{
		// Past this bound, codes 0–63 are accepted as well as the listed specials, so 5 is known
		// while 70 is not.
		if (index < 0 || index >= SymbolCodec.CodeLimit)
			return false;

		switch (index)
		{
			case 64:
			case 65:
			case 67:
			case 72:
			case 77:
			case 78:
			case 79:
			case 80:
			case 81:
			case 82:
				return true;
		}

		return index <= SymbolCodec.DataMax;
	}
	#endregion
}
