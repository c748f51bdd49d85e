using System;
using SpreadsheetGear;
using SpreadsheetGear.Themes;

/// <summary>
/// A colour as a cell format stores it: none, automatic, a palette entry, an RGB value or a theme
/// colour with a tint. It becomes an RGB colour only against a workbook, whose palette and theme
/// it reads. Several callers know the same member under different names; each name forwards to
/// the one implementation.
/// </summary>
internal struct ColorValue
{
	internal enum ColorKind : byte
	{
		None = 0,
		ᜀ = 1,
		ᜁ = 2,
		ᜂ = 3,
		ᜃ = 4,
		Theme = 4,
	}

	private ColorKind kind;
	private int value;
	private short tint;

	private ColorValue(ColorKind kind, int value, short tint)
	{
		this.kind = kind;
		this.value = value;
		this.tint = tint;
	}

	internal static readonly ColorValue Empty = default(ColorValue);
	internal static readonly ColorValue Automatic = new ColorValue(ColorKind.ᜀ, 0, 0);
	/// <summary>
	/// The system window text and window background colours: palette entries 64 and 65.
	/// </summary>
	internal static readonly ColorValue WindowText = new ColorValue(ColorKind.ᜁ, ColorIndexTable.SystemText, 0);
	internal static readonly ColorValue Window = new ColorValue(ColorKind.ᜁ, ColorIndexTable.SystemBackground, 0);
	/// <summary>
	/// The automatic font colour, and the empty font and fill colours, of a filter's format.
	/// </summary>
	internal static readonly ColorValue fgo = Automatic;
	internal static readonly ColorValue fgq = Empty;
	internal static readonly ColorValue fgr = Empty;

	#region making colours
	internal static ColorValue FromColor(Color color, bool opaque)
	{
		if (color.IsEmpty)
			return Empty;
		int argb = color.ToArgb();
		if (opaque)
			argb |= unchecked((int)0xFF000000);
		return new ColorValue(ColorKind.ᜂ, argb, 0);
	}

	internal static ColorValue ᜀ(Color color, bool opaque)
	{
		return FromColor(color, opaque);
	}

	/// <summary>
	/// From a public colour index: 1..56, or automatic or none.
	/// </summary>
	internal static ColorValue FromColorIndex(int colorIndex)
	{
		if (colorIndex == ColorIndexTable.None)
			return Empty;
		if (colorIndex == ColorIndexTable.Automatic)
			return Automatic;
		return new ColorValue(ColorKind.ᜁ, ColorIndexTable.ᜉ(colorIndex), 0);
	}

	internal static ColorValue ᜁ(int colorIndex)
	{
		return FromColorIndex(colorIndex);
	}

	/// <summary>
	/// As FromColorIndex, reading automatic as the window text colour for a foreground use.
	/// </summary>
	internal static ColorValue FromColorIndex(int colorIndex, bool foreground)
	{
		if (!foreground || colorIndex == ColorIndexTable.None || colorIndex == ColorIndexTable.Automatic)
			return FromColorIndex(colorIndex);
		return new ColorValue(ColorKind.ᜁ, ColorIndexTable.ᜊ(colorIndex), 0);
	}

	/// <summary>
	/// From a palette entry, 8..63, or one of the system entries.
	/// </summary>
	internal static ColorValue FromIndex(int paletteIndex)
	{
		return new ColorValue(ColorKind.ᜁ, paletteIndex, 0);
	}

	internal static ColorValue ᜂ(int paletteIndex)
	{
		return FromIndex(paletteIndex);
	}

	internal static ColorValue FromTheme(ColorSchemeIndex index, double tint)
	{
		return new ColorValue(ColorKind.ᜃ, (int)index, ToTint(tint));
	}

	internal static ColorValue FromTheme(ColorSchemeIndex index, short rawTint)
	{
		return new ColorValue(ColorKind.ᜃ, (int)index, rawTint);
	}

	internal static ColorValue FromThemeColor(ColorSchemeIndex index, double tint)
	{
		return FromTheme(index, tint);
	}

	internal static ColorValue FromThemeColor(ColorSchemeIndex index, short rawTint)
	{
		return FromTheme(index, rawTint);
	}

	internal static ColorValue FromScheme(ColorSchemeIndex index, int rawTint)
	{
		return new ColorValue(ColorKind.ᜃ, (int)index, (short)rawTint);
	}

	/// <summary>
	/// A tint with no theme colour yet, to be combined with an edge's own theme colour.
	/// </summary>
	internal static ColorValue FromTint(double tint)
	{
		return new ColorValue(ColorKind.ᜃ, (int)ColorSchemeIndex.None, ToTint(tint));
	}

	/// <summary>
	/// A tint of -1..1 as stored, in units of 1/32767.
	/// </summary>
	internal static short ToTint(double tint)
	{
		if (tint < -1 || tint > 1)
			throw new ArgumentOutOfRangeException("value", "TintAndShade must be between -1 and 1.");
		return (short)Math.Round(tint * 32767);
	}
	#endregion

	#region comparing
	internal static bool Differ(ColorValue a, ColorValue b)
	{
		return a.kind != b.kind || a.value != b.value || a.tint != b.tint;
	}

	internal static bool Differs(ColorValue a, ColorValue b)
	{
		return Differ(a, b);
	}

	internal static bool AreDifferent(ColorValue a, ColorValue b)
	{
		return Differ(a, b);
	}

	internal static bool ᜀ(ColorValue a, ColorValue b)
	{
		return Differ(a, b);
	}
	#endregion

	#region reading
	internal ColorKind GetKind()
	{
		return kind;
	}

	internal ColorKind ᜊ()
	{
		return kind;
	}

	internal bool IsEmpty()
	{
		return kind == ColorKind.None;
	}

	internal bool ᜆ()
	{
		return kind == ColorKind.None;
	}

	internal bool IsAutomatic()
	{
		return kind == ColorKind.ᜀ;
	}

	internal bool ᜉ()
	{
		return kind == ColorKind.ᜀ;
	}

	/// <summary>
	/// The palette entry of an indexed colour.
	/// </summary>
	internal int ᜍ()
	{
		return kind == ColorKind.ᜁ ? value : 0;
	}

	/// <summary>
	/// The ARGB value of an RGB colour.
	/// </summary>
	internal int ᜎ()
	{
		return kind == ColorKind.ᜂ ? value : 0;
	}

	internal ColorSchemeIndex GetThemeColor(bool mapSystem)
	{
		if (kind == ColorKind.ᜃ)
			return (ColorSchemeIndex)value;
		if (mapSystem && kind == ColorKind.ᜁ)
		{
			if (value == ColorIndexTable.SystemText)
				return ColorSchemeIndex.Text1;
			if (value == ColorIndexTable.SystemBackground)
				return ColorSchemeIndex.Background1;
		}
		return ColorSchemeIndex.None;
	}

	internal ColorSchemeIndex ᜀ(bool mapSystem)
	{
		return GetThemeColor(mapSystem);
	}

	internal short GetRawTint()
	{
		return tint;
	}

	internal double GetTint()
	{
		return tint / 32767d;
	}

	internal double GetTintAndShade()
	{
		return GetTint();
	}

	internal double ᜂ()
	{
		return GetTint();
	}
	#endregion

	#region resolving against a workbook
	/// <summary>
	/// The RGB colour in book. Automatic and none resolve to the window text colour for
	/// foreground uses (text, lines) and to the window colour otherwise.
	/// </summary>
	internal Color ᜀ(EvaluationContext book, bool foreground)
	{
		return ToColor(book, foreground);
	}

	internal Color ToColor(EvaluationContext book, bool foreground)
	{
		switch (kind)
		{
			case ColorKind.ᜂ:
				return Color.FromArgb(value);
			case ColorKind.ᜁ:
				if (value == ColorIndexTable.SystemText)
					return Color.FromArgb(0, 0, 0);
				if (value == ColorIndexTable.SystemBackground)
					return Color.FromArgb(255, 255, 255);
				return book != null ? book.ᜄ(value - ColorIndexTable.FirstEntry) : ColorIndexTable.DefaultColor(value);
			case ColorKind.ᜃ:
				if ((ColorSchemeIndex)value == ColorSchemeIndex.None)
					goto default;
				Color scheme = book != null ? book.GetSchemeColor(value) : ColorIndexTable.DefaultSchemeColor(value);
				return ApplyTint(scheme, GetTint());
			default:
				return foreground ? Color.FromArgb(0, 0, 0) : Color.FromArgb(255, 255, 255);
		}
	}

	internal int ToArgb(EvaluationContext book, bool foreground)
	{
		return ToColor(book, foreground).ToArgb();
	}

	internal int ToRgb(EvaluationContext book, bool foreground)
	{
		return ToColor(book, foreground).ToArgb() & 0xFFFFFF;
	}

	/// <summary>
	/// The public colour index: the palette entry nearest the colour, or automatic.
	/// </summary>
	internal int ToColorIndex(EvaluationContext book, bool foreground)
	{
		if (kind == ColorKind.None || kind == ColorKind.ᜀ)
			return ColorIndexTable.Automatic;
		if (kind == ColorKind.ᜁ)
			return ColorIndexTable.ᜁ(value);
		return ColorIndexTable.FromRgb(ToRgb(book, foreground));
	}

	internal int ToIndex(EvaluationContext book, bool foreground)
	{
		return ToColorIndex(book, foreground);
	}

	internal int ᜁ(EvaluationContext book, bool foreground)
	{
		return ToColorIndex(book, foreground);
	}

	/// <summary>
	/// A positive tint lightens towards white, a negative one darkens towards black.
	/// </summary>
	internal static Color ApplyTint(Color color, double tint)
	{
		if (tint == 0)
			return color;
		return Color.FromArgb(color.A, Tint(color.R, tint), Tint(color.G, tint), Tint(color.B, tint));
	}

	private static int Tint(byte component, double tint)
	{
		double result = tint < 0 ? component * (1 + tint) : component + (255 - component) * tint;
		return (int)Math.Round(Math.Max(0, Math.Min(255, result)));
	}
	#endregion
}

/// <summary>
/// The default colour palette and the conversions between public colour indices (1..56) and
/// palette entries (8..63, with 64 and 65 the system text and window colours).
/// </summary>
internal static class ColorIndexTable
{
	internal const int Automatic = -4105;
	internal const int None = -4142;
	internal const int FirstEntry = 8;
	internal const int SystemText = 64;
	internal const int SystemBackground = 65;

	private static readonly int[] defaultPalette = new int[]
	{
		0x000000, 0xFFFFFF, 0xFF0000, 0x00FF00, 0x0000FF, 0xFFFF00, 0xFF00FF, 0x00FFFF,
		0x800000, 0x008000, 0x000080, 0x808000, 0x800080, 0x008080, 0xC0C0C0, 0x808080,
		0x9999FF, 0x993366, 0xFFFFCC, 0xCCFFFF, 0x660066, 0xFF8080, 0x0066CC, 0xCCCCFF,
		0x000080, 0xFF00FF, 0xFFFF00, 0x00FFFF, 0x800080, 0x800000, 0x008080, 0x0000FF,
		0x00CCFF, 0xCCFFFF, 0xCCFFCC, 0xFFFF99, 0x99CCFF, 0xFF99CC, 0xCC99FF, 0xFFCC99,
		0x3366FF, 0x33CCCC, 0x99CC00, 0xFFCC00, 0xFF9900, 0xFF6600, 0x666699, 0x969696,
		0x003366, 0x339966, 0x003300, 0x333300, 0x993300, 0x993366, 0x333399, 0x333333,
	};

	/// <summary>
	/// The default theme's colours in ColorSchemeIndex order.
	/// </summary>
	private static readonly int[] defaultScheme = new int[]
	{
		0xFFFFFF, 0x000000, 0xEEECE1, 0x1F497D, 0x4F81BD, 0xC0504D,
		0x9BBB59, 0x8064A2, 0x4BACC6, 0xF79646, 0x0000FF, 0x800080,
	};

	internal static int PaletteSize
	{
		get { return defaultPalette.Length; }
	}

	internal static Color DefaultColor(int paletteEntry)
	{
		int i = paletteEntry - FirstEntry;
		if (i < 0 || i >= defaultPalette.Length)
			return Color.FromArgb(0, 0, 0);
		return Color.FromArgb(defaultPalette[i] >> 16, (defaultPalette[i] >> 8) & 0xFF, defaultPalette[i] & 0xFF);
	}

	internal static Color DefaultSchemeColor(int index)
	{
		if (index < 0 || index >= defaultScheme.Length)
			return Color.FromArgb(0, 0, 0);
		return Color.FromArgb(defaultScheme[index] >> 16, (defaultScheme[index] >> 8) & 0xFF, defaultScheme[index] & 0xFF);
	}

	/// <summary>
	/// Public colour index of a palette entry; the system entries read as automatic.
	/// </summary>
	internal static int ᜁ(int paletteEntry)
	{
		if (paletteEntry >= FirstEntry && paletteEntry < FirstEntry + defaultPalette.Length)
			return paletteEntry - FirstEntry + 1;
		return Automatic;
	}

	/// <summary>
	/// Palette entry of a public colour index for a fill; automatic is the window colour.
	/// </summary>
	internal static int ᜉ(int colorIndex)
	{
		if (colorIndex == Automatic || colorIndex == None)
			return SystemBackground;
		CheckIndex(colorIndex);
		return colorIndex - 1 + FirstEntry;
	}

	/// <summary>
	/// Palette entry of a public colour index for a pattern or line; automatic is the window text
	/// colour.
	/// </summary>
	internal static int ᜊ(int colorIndex)
	{
		if (colorIndex == Automatic || colorIndex == None)
			return SystemText;
		CheckIndex(colorIndex);
		return colorIndex - 1 + FirstEntry;
	}

	private static void CheckIndex(int colorIndex)
	{
		if (colorIndex < 1 || colorIndex > defaultPalette.Length)
			throw new ArgumentOutOfRangeException("value", "ColorIndex must be between 1 and 56, or automatic or none.");
	}

	/// <summary>
	/// The public colour index of the default palette colour nearest rgb.
	/// </summary>
	internal static int FromRgb(int rgb)
	{
		int best = 0;
		int bestDistance = int.MaxValue;
		for (int i = 0; i < defaultPalette.Length; i++)
		{
			int dr = ((rgb >> 16) & 0xFF) - (defaultPalette[i] >> 16);
			int dg = ((rgb >> 8) & 0xFF) - ((defaultPalette[i] >> 8) & 0xFF);
			int db = (rgb & 0xFF) - (defaultPalette[i] & 0xFF);
			int distance = dr * dr + dg * dg + db * db;
			if (distance < bestDistance)
			{
				bestDistance = distance;
				best = i;
			}
		}
		return best + 1;
	}
}
