using System;

/// <summary>
/// A font of the workbook's formats: name, size in twips, style bits, underline, character set
/// and colour. A workbook keeps each font once (FontTable), so formats share them and count their
/// users; the painter caches its GDI+ font on the font itself.
/// </summary>
internal sealed class FontSpec
{
	/// <summary>
	/// The style bits; bold, italic and strikeout match System.Drawing.FontStyle's values.
	/// </summary>
	[Flags]
	internal enum FontFlags
	{
		None = 0,
		Bold = 1,
		Italic = 2,
		Strikeout = 8,
		Outline = 16,
		Shadow = 32,
		Superscript = 64,
		Subscript = 128
	}

	private readonly string name;
	private readonly int sizeTwips;
	private FontFlags flags;
	private SpreadsheetGear.UnderlineStyle underline;
	private int charSet;
	private ColorValue color;
	private EvaluationContext book;
	private int references;
	private FontResource cachedResource;

	/// <summary>
	/// A regular font in the automatic colour, e.g. ("Arial", 200) for 10 point Arial.
	/// </summary>
	internal FontSpec(string name, int sizeTwips)
	{
		this.name = name;
		this.sizeTwips = sizeTwips;
		this.underline = SpreadsheetGear.UnderlineStyle.None;
		this.charSet = 1;
		this.color = ColorValue.Automatic;
	}

	/// <summary>
	/// A font as a file's font record gives it.
	/// </summary>
	internal FontSpec(string name, int sizeTwips, FontFlags flags, SpreadsheetGear.UnderlineStyle underline, int charSet, ColorValue color) : this(name, sizeTwips)
	{
		this.flags = flags;
		this.underline = underline;
		this.charSet = charSet;
		this.color = color;
	}

	internal string FontName()
	{
		return this.name;
	}

	internal int FontSizeTwips()
	{
		return this.sizeTwips;
	}

	/// <summary>
	/// Bold.
	/// </summary>
	internal bool ᜍ()
	{
		return (this.flags & FontFlags.Bold) != 0;
	}

	/// <summary>
	/// Italic.
	/// </summary>
	internal bool ᜑ()
	{
		return (this.flags & FontFlags.Italic) != 0;
	}

	/// <summary>
	/// Strikeout.
	/// </summary>
	internal bool hsj()
	{
		return (this.flags & FontFlags.Strikeout) != 0;
	}

	/// <summary>
	/// The character set (1, the default set, unless one was read).
	/// </summary>
	internal int ᜎ()
	{
		return this.charSet;
	}

	internal SpreadsheetGear.UnderlineStyle hsn()
	{
		return this.underline;
	}

	/// <summary>
	/// The font colour.
	/// </summary>
	internal ColorValue hsh()
	{
		return this.color;
	}

	/// <summary>
	/// The workbook the colour resolves against (its palette and theme); null before the font is
	/// taken into a workbook, when the default palette applies.
	/// </summary>
	internal EvaluationContext ᝥ()
	{
		return this.book;
	}

	internal void ᝥ(EvaluationContext value)
	{
		this.book = value;
	}

	internal FontFlags Flags()
	{
		return this.flags;
	}

	/// <summary>
	/// The same font with other style bits, and so on for the other With methods; the font itself
	/// does not change, since formats share it.
	/// </summary>
	internal FontSpec With(FontFlags value)
	{
		return new FontSpec(this.name, this.sizeTwips, value, this.underline, this.charSet, this.color);
	}

	internal FontSpec WithName(string value)
	{
		return new FontSpec(value, this.sizeTwips, this.flags, this.underline, this.charSet, this.color);
	}

	internal FontSpec WithSize(int value)
	{
		return new FontSpec(this.name, value, this.flags, this.underline, this.charSet, this.color);
	}

	internal FontSpec WithUnderline(SpreadsheetGear.UnderlineStyle value)
	{
		return new FontSpec(this.name, this.sizeTwips, this.flags, value, this.charSet, this.color);
	}

	internal FontSpec WithColor(ColorValue value)
	{
		return new FontSpec(this.name, this.sizeTwips, this.flags, this.underline, this.charSet, value);
	}

	internal void AddReference()
	{
		this.references++;
	}

	/// <summary>
	/// When the last user lets go, the cached painter font is released with it.
	/// </summary>
	internal void RemoveReference()
	{
		if (--this.references <= 0)
		{
			this.references = 0;
			this.SetCachedResource(null);
		}
	}

	internal FontResource GetCachedResource()
	{
		return this.cachedResource;
	}

	internal void SetCachedResource(FontResource resource)
	{
		if (this.cachedResource != null && this.cachedResource != resource)
		{
			this.cachedResource.Release();
		}
		this.cachedResource = resource;
	}

	/// <summary>
	/// Two fonts are equal when they draw alike; names compare without regard to case.
	/// </summary>
	internal bool Equals(FontSpec other)
	{
		if (other == null)
		{
			return false;
		}
		return this.sizeTwips == other.sizeTwips && this.flags == other.flags && this.underline == other.underline && this.charSet == other.charSet && !ColorValue.Differ(this.color, other.color) && string.Equals(this.name, other.name, StringComparison.OrdinalIgnoreCase);
	}

	public override bool Equals(object obj)
	{
		return this.Equals(obj as FontSpec);
	}

	public override int GetHashCode()
	{
		int hash = this.name == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(this.name);
		return HashUtil.CombineThree(hash, this.sizeTwips, ((int)this.flags << 8) | ((int)this.underline << 4) | this.charSet);
	}
}
