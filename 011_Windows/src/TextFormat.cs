/*
 * Builds and caches per-font measuring data for WPF text and measures strings from it without
 * laying them out. GetOrCreate looks up a TextFormat in the render context's cache by name, size,
 * style flags and pixel size, and constructs one only on a miss. The constructor resolves the WPF
 * font objects and measures one line height. TryMeasure and TryMeasureWithGlyphs then sum
 * per-character advance widths. They fill two 128-slot arrays for low character codes and a
 * dictionary for all other characters as characters are first seen, with GetInfo doing the lookup
 * into the glyph typeface.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

/// <summary>Font information.</summary>
internal class TextFormat
{
    /// <summary>
    /// Cache key for TextFormat instances; two keys are equal only when all four fields match, and
    /// GetHashCode mixes the same four fields.
    /// </summary>
    internal class FontKey
    {
        internal string FontName;
        internal double FontSize;
        internal FontStyleFlags Flags;
        internal double EmSize;
        public override int GetHashCode()
        {
            // Example: FontSize 11 adds 11 * 1013 = 11143 and EmSize 14.67 adds (int)(14.67 *
            // 1009) = 14802, so keys that differ only in pixel size or point size usually hash
            // apart.
            return FontName.GetHashCode() + (int)(FontSize * 1013) + (int)Flags * 1019 + (int)(EmSize * 1009);
        }
        public override bool Equals(object obj)
        {
            FontKey fontKey = obj as FontKey;
            return fontKey != null && fontKey.FontName == FontName && fontKey.FontSize == FontSize && fontKey.Flags == Flags && fontKey.EmSize == EmSize;
        }
        /// <summary>
        /// Mutates the key in place, so a key that is already stored in a dictionary must never be
        /// passed here or its hash would no longer match its bucket.
        /// </summary>
        internal void Set(string familyName, double sizeInPoints, FontStyleFlags flags, double targetPixelsPerDip)
        {
            FontName = familyName;
            FontSize = sizeInPoints;
            Flags = flags;
            EmSize = targetPixelsPerDip;
        }
    }

    /// <summary>
    /// Thin wrapper over a List&lt;TextFormat&gt;; Items hands out that same list, so changes made
    /// through it show up here too.
    /// </summary>
    internal class TextFormatList
    {
        private List<TextFormat> _list;
        internal TextFormatList()
        {
            _list = new List<TextFormat>();
        }

        internal TextFormat this[int i]
        {
            get { return _list[i]; }
        }

        internal int Capacity
        {
            get { return _list.Capacity; }
            set { _list.Capacity = value; }
        }

        internal int Count
        {
            get { return _list.Count; }
        }

        internal TextFormat First
        {
            // Like the list indexer, this throws when the list is empty.
            get { return this[0]; }
        }

        internal List<TextFormat> Items
        {
            get { return _list; }
        }

        internal void Add(TextFormat fontInfo)
        {
            _list.Add(fontInfo);
        }

        /// <summary>
        /// Clear comes first because List.Capacity cannot be set below Count; with Count at zero
        /// any non-negative capacity is accepted.
        /// </summary>
        internal void Reset(int capacity)
        {
            _list.Clear();
            Capacity = capacity;
        }

    }

    /// <summary>
    /// One cached glyph lookup, stored for characters at or above code 128 that do not fit the
    /// fixed arrays.
    /// </summary>
    internal struct GlyphEntry
    {
        internal double Advance;
        internal ushort GlyphIndex;
    }

    private readonly FontKey _fontKey;
    private readonly double _cellHeight;
    private FontFamily _fontFamily;
    private FontWeight _fontWeight;
    private FontStyle _fontStyle;
    private TextDecorationCollection _textDecorationCollection;
    private readonly double _baseline;
    private Typeface _typeface;
    private GlyphTypeface _glyphTypeface;
    /// <summary>
    /// Advance widths in pixels, indexed by character code below 128; a slot is valid only when the
    /// matching glyph index slot is nonzero.
    /// </summary>
    private readonly double[] _charToMeasureDouble;
    /// <summary>
    /// Glyph indices by character code below 128, where zero means not yet looked up. This array,
    /// the advance array and the dictionary are either all created or all left null, so checking
    /// one of them is enough.
    /// </summary>
    private readonly ushort[] _charToMeasureUshort;
    private readonly IDictionary<ushort, double> _advanceWidths;
    private readonly IDictionary<int, ushort> _characterToGlyphMap;
    private readonly Dictionary<char, GlyphEntry> _charToLocalizedMeasureStruct;

    internal Typeface Typeface { get { return _typeface; } }

    /// <summary>Gets a cached instance or creates one.</summary>
    internal static TextFormat GetOrCreate(TextFormatter renderContext, string familyName, double sizeInPoints, FontStyleFlags flags)
    {
        // The constant is 96/72, so this is points times zoom in device-independent pixels: an
        // 11 pt font at zoom 1.0 gives 11 * 96 / 72 ≈ 14.67 before rounding.
        double targetPixelsPerDip = SpreadsheetWpfConverter.RoundTo2Places(sizeInPoints * renderContext.ZoomFactor * 1.3333333333333333);
        // The context's shared key is reused as a scratch lookup key, so a cache hit allocates
        // nothing.
        TextFormat.FontKey fontKey = renderContext.FontKey;
        fontKey.Set(familyName, sizeInPoints, flags, targetPixelsPerDip);

        Dictionary<TextFormat.FontKey, TextFormat> fontInfoCache = renderContext.FontInfoCache;
        TextFormat fontInfo;
        if (!fontInfoCache.TryGetValue(fontKey, out fontInfo))
        {
            // On a miss a fresh key is stored instead of the scratch one, because the scratch key
            // is overwritten on every later call and would corrupt the dictionary entry.
            fontKey = new TextFormat.FontKey();
            fontKey.Set(familyName, sizeInPoints, flags, targetPixelsPerDip);
            fontInfo = new TextFormat(fontKey);
            fontInfoCache.Add(fontKey, fontInfo);
		}
		return fontInfo;
	}

	/// <summary>Private constructor - use GetOrCreate.</summary>
    private TextFormat(FontKey fontKey)
    {
        _fontKey = fontKey;
        FontStyleFlags flags = fontKey.Flags;

        bool bold = (flags & FontStyleFlags.Bold) != 0;
        bool italic = (flags & FontStyleFlags.Italic) != 0;
        bool underline = (flags & FontStyleFlags.Underline) != 0;
        bool strikethrough = (flags & FontStyleFlags.Strikethrough) != 0;

        _fontFamily = SpreadsheetWpfConverter.CreateFontFamily(fontKey.FontName);
        _fontWeight = SpreadsheetWpfConverter.ToFontWeight(bold);
        _fontStyle = SpreadsheetWpfConverter.ToFontStyle(italic);
        _textDecorationCollection = SpreadsheetWpfConverter.CreateTextDecorations(strikethrough, underline);
        _typeface = new Typeface(_fontFamily, _fontStyle, _fontWeight, FontStretches.Normal);
        GlyphTypeface glyphTypeface;
        // When no glyph typeface is found, the measuring caches stay null and both measuring
        // methods then report infinite width and false.
        if (_typeface.TryGetGlyphTypeface(out glyphTypeface))
        {
            _charToLocalizedMeasureStruct = new Dictionary<char, GlyphEntry>();
            _charToMeasureDouble = new double[128];
            _charToMeasureUshort = new ushort[128];
            _glyphTypeface = glyphTypeface;

            _advanceWidths = glyphTypeface.AdvanceWidths;
            _characterToGlyphMap = glyphTypeface.CharacterToGlyphMap;
        }
        // Baseline is a fraction of the em, so scaling by the pixel em size gives the baseline
        // offset in the same units as the widths.
        _baseline = _fontFamily.Baseline * fontKey.EmSize;

        TextBlock textBlock = new TextBlock();
        bool measuredAny = false;
        // The height of a measured "H" with this font's decorations becomes the line height
        // returned for every measured string.
        Size size = this.Measure(textBlock, "H", ref measuredAny);
        _cellHeight = size.Height;
	}

	/// <summary>
	/// The flag makes sure the font and decorations are applied to a given TextBlock only on its
	/// first measurement; later calls just swap the text.
	/// </summary>
	private Size Measure(TextBlock textBlock, string text, ref bool measuredAny)
    {
        if (!measuredAny)
        {
            SpreadsheetWpfConverter.ApplyTextBlockDecorations(this, textBlock);
            measuredAny = true;
        }
        textBlock.Text = text;
        textBlock.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
        return textBlock.DesiredSize;
    }


    /// <summary>Return the font family.</summary>
    internal FontFamily FontFamily { get { return _fontFamily; } }

	internal double EmSize { get { return _fontKey.EmSize; } }
	internal FontStyle FontStyle { get { return _fontStyle; } }
    internal FontWeight FontWeight { get { return _fontWeight; } }

    /// <summary>Return the baseline of the font</summary>
    internal double Baseline { get { return _baseline; } }

	/// <summary>Line height based on measured text.</summary>
	internal double LineHeight { get { return _cellHeight; } }

	/// <summary>Font family name.</summary>
	internal string FontName { get { return _fontKey.FontName; } }

	/// <summary>Font size in points.</summary>
	internal double FontSize { get { return _fontKey.FontSize; } }

    internal FontStyleFlags RenderFlags { get { return _fontKey.Flags; } }

	/// <summary>Text decorations from the style flags.</summary>
	internal TextDecorationCollection TextDecorations
    {
        get { return _textDecorationCollection; }
    }

    internal GlyphTypeface GlyphTypeface
    {
        get { return _glyphTypeface; }
    }

	/// <summary>
	/// Returns true only if every character has a glyph with a nonzero advance and the total fits
	/// within cutoffWidth. Example: "ab" with advances of 0.5 em at EmSize 14.67 gives 7.335 +
	/// 7.335 = 14.67; a cutoff of 10 returns false but still reports 14.67. A missing glyph gives
	/// infinite width.
	/// </summary>
	internal bool TryMeasure(string text, out double width, out double height, double cutoffWidth)
	{
		height = this.LineHeight;
		ushort[] glyphIndices = _charToMeasureUshort;
		double[] advanceWidths = _charToMeasureDouble;
		if (glyphIndices != null)
		{
			double totalAdvanceWidth = 0;
			for (int i = 0; i < text.Length; ++i)
			{
				char ch = text[i];
				ushort glyphIndex;
				if (ch < glyphIndices.Length)
				{
					double advanceWidth;
					glyphIndex = glyphIndices[ch];
					// A zero slot has not been filled yet, so the glyph typeface is queried and
					// the result is stored for later calls.
					if (glyphIndex == 0)
					{
						if (!this.GetInfo(ch, out glyphIndex, out advanceWidth))
						{
							width = double.PositiveInfinity;
							return false;
						}
						glyphIndices[ch] = glyphIndex;
						advanceWidths[ch] = advanceWidth;
					}
					else
						advanceWidth = advanceWidths[ch];
					totalAdvanceWidth += advanceWidth;
				}
				else
				{
					GlyphEntry lms;
					// Characters at or above 128 go through the dictionary, which is added to only
					// after a successful lookup.
					if (_charToLocalizedMeasureStruct.TryGetValue(ch, out lms))
					{
						totalAdvanceWidth += lms.Advance;
						continue;
					}
					else if (this.GetInfo(ch, out lms.GlyphIndex, out lms.Advance))
					{
						totalAdvanceWidth += lms.Advance;
						_charToLocalizedMeasureStruct.Add(ch, lms);
						continue;
					}
					width = double.PositiveInfinity;
					return false;
				}
			}
			width = totalAdvanceWidth;
			return totalAdvanceWidth <= cutoffWidth;
		}
		width = double.PositiveInfinity;
		return false;
	}

	/// <summary>
	/// Same walk as TryMeasure, but it also writes each character's glyph index and advance into
	/// the caller's arrays at position i. Those arrays must be at least text.Length long. On
	/// failure, the slots before the failing character are already written.
	/// </summary>
	internal bool TryMeasureWithGlyphs(string text, out double width, out double height, double[] advanceWidths, ushort[] glyphIndices, double cutoffWidth)
    {
        height = this.LineHeight;
        double totalAdvanceWidth = 0;
        ushort[] charToMeasureUshorts = _charToMeasureUshort;
        double[] charToMeasureDoubles = _charToMeasureDouble;
        // Without a glyph typeface there are no caches; like TryMeasure, report infinite width.
        if (charToMeasureUshorts == null)
        {
            width = double.PositiveInfinity;
            return false;
        }
        for (int i = 0; i < text.Length; ++i)
        {
            char ch = text[i];
            if (ch < charToMeasureUshorts.Length)
            {
                double advanceWidth;
                ushort glyphIndex = charToMeasureUshorts[ch];
				if (glyphIndex == 0)
				{
					if (!this.GetInfo(ch, out glyphIndex, out advanceWidth))
					{
						width = double.PositiveInfinity;
						return false;
					}
					charToMeasureUshorts[ch] = glyphIndices[i] = glyphIndex;
					charToMeasureDoubles[ch] = advanceWidths[i] = advanceWidth;
				}
				else
				{
					glyphIndices[i] = glyphIndex;
					advanceWidths[i] = advanceWidth = charToMeasureDoubles[ch];
				}
                totalAdvanceWidth += advanceWidth;
            }
            else
            {
                GlyphEntry lms;
                if (_charToLocalizedMeasureStruct.TryGetValue(ch, out lms))
                {
                    glyphIndices[i] = lms.GlyphIndex;
                    advanceWidths[i] = lms.Advance;
                    totalAdvanceWidth += lms.Advance;
                    continue;
                }
                else if (this.GetInfo(ch, out lms.GlyphIndex, out lms.Advance))
                {
                    double advanceWidth = lms.Advance;
                    glyphIndices[i] = lms.GlyphIndex;
                    advanceWidths[i] = advanceWidth;
                    totalAdvanceWidth += advanceWidth;
                    _charToLocalizedMeasureStruct.Add(ch, lms);
                    continue;
                }
                width = double.PositiveInfinity;
                return false;
            }
        }
        width = totalAdvanceWidth;
        return totalAdvanceWidth <= cutoffWidth;
	}

	/// <summary>
	/// AdvanceWidths are in em units, so multiplying by EmSize gives pixels. A character that is
	/// not mapped, or whose glyph has zero advance, reports failure with both outputs zeroed. This
	/// is only reached when the glyph typeface exists, because both callers check the caches first.
	/// </summary>
	private bool GetInfo(char ch, out ushort glyphIndex, out double advanceWidth)
    {
		if (_characterToGlyphMap.TryGetValue(ch, out glyphIndex))
		{
			advanceWidth = this._advanceWidths[glyphIndex];
			if (advanceWidth != 0)
			{
				advanceWidth = advanceWidth * this.EmSize;
				return true;
			}
		}
		glyphIndex = 0;
		advanceWidth = 0;
		return false;
    }
}
