using System;
using SpreadsheetGear;

/// <summary>
/// The fill of a cell format: its pattern, the fill colour and the colour the pattern is drawn in.
/// Registered fills are shared by formats; a change is made on a copy (the format table's
/// CreateCopy) that is then registered again.
/// </summary>
internal sealed class PatternInfo
{
	/// <summary>
	/// The parts of a fill a differential format sets.
	/// </summary>
	[Flags]
	internal enum FillKind
	{
		ᜃ = 1,
		ᜄ = 2,
		ᜅ = 4,
	}

	internal static readonly PatternInfo None = new PatternInfo(SpreadsheetGear.Pattern.None, ColorValue.Automatic, ColorValue.Automatic);

	private Pattern pattern;
	private ColorValue color;
	private ColorValue patternColor;

	internal PatternInfo(Pattern pattern, ColorValue color, ColorValue patternColor)
	{
		this.pattern = pattern;
		this.color = color;
		this.patternColor = patternColor;
	}

	internal PatternInfo Copy()
	{
		return new PatternInfo(pattern, color, patternColor);
	}

	internal Pattern Pattern()
	{
		return pattern;
	}

	internal Pattern ᜂ()
	{
		return pattern;
	}

	internal void ᜄ(Pattern value)
	{
		pattern = value;
	}

	/// <summary>
	/// The fill colour.
	/// </summary>
	internal ColorValue ᜃ()
	{
		return color;
	}

	internal ColorValue GetPatternColor()
	{
		return color;
	}

	/// <summary>
	/// Sets the fill colour; a fill without a pattern becomes solid so the colour shows.
	/// </summary>
	internal void ᜃ(ColorValue value)
	{
		color = value;
		if (pattern == SpreadsheetGear.Pattern.None)
			pattern = SpreadsheetGear.Pattern.Solid;
	}

	internal void ᜂ(ColorValue value)
	{
		ᜃ(value);
	}

	/// <summary>
	/// The colour the pattern lines are drawn in.
	/// </summary>
	internal ColorValue ᜄ()
	{
		return patternColor;
	}

	internal void ᜁ(ColorValue value)
	{
		patternColor = value;
	}

	internal bool SameAs(PatternInfo other)
	{
		return (object)other == (object)this || (other != null && pattern == other.pattern && !ColorValue.Differs(color, other.color) && !ColorValue.Differs(patternColor, other.patternColor));
	}

	internal int ValueHash()
	{
		return (int)pattern;
	}
}
