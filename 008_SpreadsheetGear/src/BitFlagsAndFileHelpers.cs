using System.IO;
using SpreadsheetGear.Themes;

/// <summary>
/// The bit fields of a flags word of the binary records, read or written from bit 0 up.
/// </summary>
internal struct BitFlags
{
	private uint value;

	private int position;

	internal static BitFlags ᜀ(ushort value)
	{
		BitFlags flags = default(BitFlags);
		flags.value = value;
		return flags;
	}

	internal static uint ᜁ(BitFlags flags)
	{
		return flags.value;
	}

	/// <summary>
	/// The next bit.
	/// </summary>
	internal bool ᜀ()
	{
		return ᜀ(1) != 0;
	}

	/// <summary>
	/// The next count bits.
	/// </summary>
	internal int ᜀ(int count)
	{
		int bits = (int)(value >> position & (1u << count) - 1u);
		position += count;
		return bits;
	}

	internal int ᜄ(int count)
	{
		return ᜀ(count);
	}

	/// <summary>
	/// Passes over count bits, read or written as zero.
	/// </summary>
	internal void ᜆ(int count)
	{
		position += count;
	}

	internal void ᜇ(int count)
	{
		position += count;
	}

	internal void ᜀ(bool bit)
	{
		ᜀ(bit ? 1u : 0u, 1);
	}

	internal void ᜀ(uint bits, int count)
	{
		uint mask = (1u << count) - 1u;
		value = value & ~(mask << position) | (bits & mask) << position;
		position += count;
	}
}

/// <summary>
/// The characters of a text file being loaded, one at a time.
/// </summary>
internal class CharReader
{
	private readonly TextReader reader;

	internal CharReader(TextReader reader)
	{
		this.reader = reader;
	}

	/// <summary>
	/// The next character, or -1 at the end.
	/// </summary>
	internal int Read()
	{
		return reader.Read();
	}

	/// <summary>
	/// The next character without reading it; '\0' at the end.
	/// </summary>
	internal char Peek()
	{
		int next = reader.Peek();
		return next < 0 ? '\0' : (char)next;
	}
}

/// <summary>
/// The values of the theme attributes of the spreadsheet markup.
/// </summary>
internal static class ThemeMapper
{
	internal static string ᜀ(ThemeFont font)
	{
		switch (font)
		{
		case ThemeFont.Major:
			return "major";
		case ThemeFont.Minor:
			return "minor";
		default:
			return "none";
		}
	}

	/// <summary>
	/// Makes a scheme index one the theme attribute can hold: an index outside the scheme becomes
	/// the dark text colour.
	/// </summary>
	internal static void ᜀ(ref ColorSchemeIndex index)
	{
		if (index < ColorSchemeIndex.Background1 || index > ColorSchemeIndex.FollowedHyperlink)
		{
			index = ColorSchemeIndex.Text1;
		}
	}
}

/// <summary>
/// The shared formula a column of the sheet being written is in: its anchor cell, the last row it
/// covers (-1 for none), and the block of the column store the writer stands on.
/// </summary>
internal struct SharedFormulaSlot
{
	internal int AnchorRow;

	internal short AnchorColumn;

	internal int EndRow;

	internal int BlockIndex;
}
