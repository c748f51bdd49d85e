/*
 * Defines the enums that the format classes share: colors, section roles, render option bits and
 * the flag sets that parsing builds.
 */
using System;

internal partial class NumberFormat2
{
	/// <summary>
	/// Values 1 to 8 follow ColorNames; [COLORn] is stored as n + 8.
	/// </summary>
	internal enum FormatColor
	{
		None = 0,
		Black = 1,
		Blue = 2,
		Cyan = 3,
		Lime = 4,
		Magenta = 5,
		Red = 6,
		White = 7,
		Yellow = 8,
		YellowAlt = 8
	}

	internal enum SectionPart
	{
		Positive = 0,
		Negative = 1,
		Zero = 2,
		Text = 3,
		Fraction = 4,
		Exponent = 5,
		Padding = 6
	}

	internal enum RenderOptions
	{
		Date1904 = 1,
		Leading = 2,
		Trailing = 4,
		Base = 8
	}

	[Flags]
	internal enum TimeFormatFlags
	{
		None = 0,
		Hours = 1,
		Minutes = 2,
		Seconds = 4,
		Elapsed = 8
	}

	[Flags]
	internal enum FormatFlags : ushort
	{
		None = 0,
		General = 1,
		Numeric = 2,
		Fraction = 4,
		Exponent = 8,
		Percent = 0x10,
		Denominator = 0x20,
		Text = 0x40,
		DigitFlag = 0x80,
		SuffixFlag = 0x100,
		Hour12 = 0x200
	}
}
