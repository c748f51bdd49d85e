using System;

/// <summary>
/// The groups a number format dialog lists formats under. A format may belong to more than one
/// (a date and time format to Date and Time); Custom holds the formats no other group takes.
/// </summary>
[Flags]
internal enum NumberFormatCategory
{
	None = 0,
	General = 0x1,
	Number = 0x2,
	Currency = 0x4,
	Date = 0x8,
	Time = 0x10,
	Percentage = 0x20,
	Fraction = 0x40,
	Scientific = 0x80,
	Text = 0x100,
	Custom = 0x200,
	All = 0x3FF
}

internal partial class NumberFormat2
{
	/// <summary>
	/// The group of the format, from the flags of its first section (the flags the range's
	/// NumberFormatType reads).
	/// </summary>
	internal NumberFormatCategory GetCategory()
	{
		FormatFlags flags = FirstFlags();
		switch (flags & (FormatFlags)0xFDFD)
		{
			case FormatFlags.None:
				if ((flags & FormatFlags.Hour12) != 0)
					return NumberFormatCategory.Time;
				if ((flags & FormatFlags.Numeric) != 0)
					return NumberFormatCategory.Number;
				return NumberFormatCategory.Custom;
			case FormatFlags.General:
				return NumberFormatCategory.General;
			case FormatFlags.Fraction:
				return NumberFormatCategory.Currency;
			case FormatFlags.DigitFlag:
				return NumberFormatCategory.Date;
			case FormatFlags.SuffixFlag:
				return NumberFormatCategory.Time;
			case FormatFlags.DigitFlag | FormatFlags.SuffixFlag:
				return NumberFormatCategory.Date | NumberFormatCategory.Time;
			case FormatFlags.Exponent:
				return NumberFormatCategory.Scientific;
			case FormatFlags.Percent:
				return NumberFormatCategory.Percentage;
			case FormatFlags.Denominator:
				return NumberFormatCategory.Fraction;
			case FormatFlags.Text:
				return NumberFormatCategory.Text;
			default:
				return NumberFormatCategory.Custom;
		}
	}
}
