/*
 * Holds the workbook's formatting state: the cell format table, number formats, fonts, styles, the
 * Normal format record, a palette override, theme colours and window settings. InitializeFormats
 * creates all of them together. Many internal accessors hand out the same few objects under
 * different names. Palette reads fall back to ColorIndexTable defaults until the first
 * SetPaletteColor call copies the defaults into an array and marks the workbook dirty. The public
 * properties call RequireLock before returning. WorkbookWindow serves both the window flags and
 * the palette indexer, and sends palette access back to its owning context.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Themes;

/// <summary>
/// The workbook's look: the cell format table, the styles, fonts and number formats, the colour
/// palette and the theme colours.
/// </summary>
internal partial class EvaluationContext
{
    private CellRecord.CellReferenceKind formats;
    private NumberFormat2.NumberFormatTable numberFormats;
    private FontTable fonts;
    private StyleCollection styles;
    private CellRecord normalFormat;
    private Color[] palette;
    private ThemeColors theme;
    private WorkbookWindow workbookWindowInfo;

    /// <summary>
    /// The order matters: the Normal format is interned into formats, so that table must exist
    /// first. It is built from the font table's default font and the General number format. The
    /// style collection is then built around it, and the Normal style is set back on the record,
    /// which links the two both ways.
    /// </summary>
    private void InitializeFormats()
    {
        formats = new CellRecord.CellReferenceKind(this);
        numberFormats = new NumberFormat2.NumberFormatTable(workbookSet);
        fonts = new FontTable(new FontSpec(workbookSet.GetDefaultFontName(), workbookSet.GetDefaultFontSizeTwips()));
        normalFormat = formats.Intern(formats.CreateDefault(fonts.Default(), numberFormats.GeneralFormat()));
        styles = new StyleCollection(this, normalFormat);
        normalFormat.SetStyle(styles.Normal());
        theme = new ThemeColors();
        workbookWindowInfo = new WorkbookWindow(this);
    }

    #region cell formats
    /// <summary>
    /// This accessor and the five after it all return the same formats object. Every caller
    /// therefore shares one table, whatever name it uses to reach it.
    /// </summary>
    internal CellRecord.CellReferenceKind GetFormatTable()
    {
        return formats;
    }

    internal CellRecord.CellReferenceKind Formats()
    {
        return formats;
    }

    internal CellRecord.CellReferenceKind GetAllocator()
    {
        return formats;
    }

    /// <summary>
    /// The table fills are registered in.
    /// </summary>
    internal CellRecord.CellReferenceKind ᜨ()
    {
        return formats;
    }

    internal CellRecord.CellReferenceKind GetStyleCache()
    {
        return formats;
    }

    /// <summary>
    /// The table formats pasted from another workbook are mapped through.
    /// </summary>
    internal CellRecord.CellReferenceKind GetStyleMap()
    {
        return formats;
    }

    internal StyleCollection GetStyleMapper()
    {
        return styles;
    }

    /// <summary>
    /// The format of the Normal style, which unformatted cells show.
    /// </summary>
    internal CellRecord GetNormalFormat()
    {
        return normalFormat;
    }

    /// <summary>
    /// Returns the Normal format record itself, the same object as GetNormalFormat, not a style.
    /// </summary>
    internal CellRecord GetNormalStyle()
    {
        return normalFormat;
    }

    internal NumberFormat2.NumberFormatTable NumberFormats()
    {
        return numberFormats;
    }

    internal NumberFormat2.NumberFormatTable GetNumberFormats()
    {
        return numberFormats;
    }

    /// <summary>
    /// Returns the shared number format table itself; no new table is made.
    /// </summary>
    internal NumberFormat2.NumberFormatTable Copy()
    {
        return numberFormats;
    }

    public IStyles Styles
    {
        get
        {
            workbookSet.RequireLock();
            return styles;
        }
    }
    #endregion

    #region fonts
    internal FontTable FontTable()
    {
        return fonts;
    }

    internal FontTable GetFormatCache()
    {
        return fonts;
    }

    /// <summary>
    /// The workbook's default font, that of the Normal style.
    /// </summary>
    internal FontSpec ᜑ()
    {
        // Reads the font from the Normal format record rather than from the font table's first
        // entry.
        return normalFormat.GetFormat();
    }

    internal FontSpec GetDefaultFormat()
    {
        return normalFormat.GetFormat();
    }
    #endregion

    #region palette and theme
    public IColors Colors
    {
        get
        {
            workbookSet.RequireLock();
            return workbookWindowInfo;
        }
    }

    /// <summary>
    /// The colour of palette entry index (0..55); a workbook uses the default palette until it
    /// changes an entry.
    /// </summary>
    internal Color ᜄ(int index)
    {
        // The override array is used only once it exists and index is inside it. Otherwise the
        // default is looked up at index + FirstEntry, so palette index 0 reads table entry
        // FirstEntry.
        if (palette != null && index >= 0 && index < palette.Length)
            return palette[index];
        return ColorIndexTable.DefaultColor(index + ColorIndexTable.FirstEntry);
    }

    internal Color ColorAt(int index)
    {
        return ᜄ(index);
    }

    internal void SetPaletteColor(int index, Color color)
    {
        if (palette == null)
        {
            // The first write copies every default into the array, so entries that were never set
            // still read as they did before.
            palette = new Color[ColorIndexTable.PaletteSize];
            for (int i = 0; i < palette.Length; i++)
                palette[i] = ColorIndexTable.DefaultColor(i + ColorIndexTable.FirstEntry);
        }
        palette[index] = color;
        // Changing a palette entry counts as an unsaved change.
        MarkDirty();
    }

    /// <summary>
    /// The palette entry (0..55) holding color, -1 when none does.
    /// </summary>
    internal int IndexOf(Color color)
    {
        // Colours are compared by ToArgb, so alpha must match too. Reads go through ᜄ and see
        // overrides. When two entries hold the same colour, the lower index is returned.
        for (int i = 0; i < ColorIndexTable.PaletteSize; i++)
        {
            if (ᜄ(i).ToArgb() == color.ToArgb())
                return i;
        }
        return -1;
    }

    /// <summary>
    /// The palette entry (8..63) of the palette colour nearest color.
    /// </summary>
    internal int ᜀ(Color color)
    {
        // Picks the smallest squared RGB distance and ignores alpha. For example, entry (255,0,0)
        // against (250,10,0) scores 25+100+0=125. Because the test is strict <, a tie keeps the
        // lower index. Unlike IndexOf, the result has FirstEntry added.
        int best = 0;
        int bestDistance = int.MaxValue;
        for (int i = 0; i < ColorIndexTable.PaletteSize; i++)
        {
            Color entry = ᜄ(i);
            int dr = entry.R - color.R;
            int dg = entry.G - color.G;
            int db = entry.B - color.B;
            int distance = dr * dr + dg * dg + db * db;
            if (distance < bestDistance)
            {
                bestDistance = distance;
                best = i;
            }
        }
        return best + ColorIndexTable.FirstEntry;
    }

    internal IColorScheme GetTheme()
    {
        return theme;
    }

    internal IColorScheme ColorContext()
    {
        return theme;
    }

    internal Color GetSchemeColor(int index)
    {
        // An index outside 0..11 gives opaque black through ThemeColors.ColorAt rather than an
        // exception.
        return theme.ColorAt(index);
    }

    /// <summary>
    /// The theme colour equal to color, -1 when none is.
    /// </summary>
    internal int FindSchemeColor(Color color)
    {
        // Only an exact ARGB match counts; there is no nearest-colour fallback as there is for the
        // palette.
        for (int i = 0; i < ThemeColors.Size; i++)
        {
            if (theme.ColorAt(i).ToArgb() == color.ToArgb())
                return i;
        }
        return -1;
    }

    public ITheme Theme
    {
        get
        {
            workbookSet.RequireLock();
            return theme;
        }
    }

    public IWorkbookWindowInfo WindowInfo
    {
        get
        {
            workbookSet.RequireLock();
            return workbookWindowInfo;
        }
    }

    internal WorkbookWindow workbookWindow
    {
        get { return workbookWindowInfo; }
    }
    #endregion

    /// <summary>
    /// The theme's colours: the default theme's until a file brings its own.
    /// </summary>
    private sealed class ThemeColors : ITheme, IColorScheme
    {
        /// <summary>
        /// Twelve scheme slots, filled from ColorIndexTable.DefaultSchemeColor. ColorAt answers
        /// out-of-range indexes with black.
        /// </summary>
        internal const int Size = 12;
        private readonly Color[] colors = new Color[Size];

        internal ThemeColors()
        {
            for (int i = 0; i < Size; i++)
                colors[i] = ColorIndexTable.DefaultSchemeColor(i);
        }

        internal Color ColorAt(int index)
        {
            return index >= 0 && index < Size ? colors[index] : Color.FromArgb(0, 0, 0);
        }

        internal void SetColor(int index, Color color)
        {
            colors[index] = color;
        }

        public IColor this[ColorSchemeIndex index]
        {
            get
            {
                // The public indexer throws on a bad index where ColorAt does not. Each call
                // returns a new SchemeColor that reads the slot live, so a later SetColor shows
                // through it.
                if ((int)index < 0 || (int)index >= Size)
                    throw new ArgumentOutOfRangeException("index");
                return new SchemeColor(this, index);
            }
        }

        public int Count
        {
            get { return Size; }
        }

        public IColorScheme ColorScheme
        {
            get { return this; }
        }

        /// <summary>
        /// Effect and font schemes are not kept here; both properties return null.
        /// </summary>
        public IEffectScheme EffectScheme
        {
            get { return null; }
        }

        public IFontScheme FontScheme
        {
            get { return null; }
        }

        private sealed class SchemeColor : IColor
        {
            private readonly ThemeColors owner;
            private readonly ColorSchemeIndex index;

            internal SchemeColor(ThemeColors owner, ColorSchemeIndex index)
            {
                this.owner = owner;
                this.index = index;
            }

            public Color RGB
            {
                get { return owner.ColorAt((int)index); }
            }

            public ColorSchemeIndex ColorSchemeIndex
            {
                get { return index; }
            }
        }
    }

    /// <summary>
    /// The workbook window's settings, and the palette's public face.
    /// </summary>
    internal sealed class WorkbookWindow : IWorkbookWindowInfo, IColors
    {
        private readonly EvaluationContext owner;
        /// <summary>
        /// All three window flags start true. Their setters require the lock; their getters do not.
        /// </summary>
        private bool horizontalScrollBar = true;
        private bool verticalScrollBar = true;
        private bool workbookTabs = true;

        internal WorkbookWindow(EvaluationContext owner)
        {
            this.owner = owner;
        }

        public IWorkbook Workbook
        {
            get { return owner; }
        }

        public bool DisplayHorizontalScrollBar
        {
            get { return horizontalScrollBar; }
            set
            {
                owner.workbookSet.RequireLock();
                horizontalScrollBar = value;
            }
        }

        public bool DisplayVerticalScrollBar
        {
            get { return verticalScrollBar; }
            set
            {
                owner.workbookSet.RequireLock();
                verticalScrollBar = value;
            }
        }

        public bool DisplayWorkbookTabs
        {
            get { return workbookTabs; }
            set
            {
                owner.workbookSet.RequireLock();
                workbookTabs = value;
            }
        }

        public int Count
        {
            get { return ColorIndexTable.PaletteSize; }
        }

        public Color this[int index]
        {
            get
            {
                owner.workbookSet.RequireLock();
                // The range is checked before delegating. SetPaletteColor itself writes
                // palette[index] without a check.
                if (index < 0 || index >= ColorIndexTable.PaletteSize)
                    throw new ArgumentOutOfRangeException("index");
                return owner.ᜄ(index);
            }
            set
            {
                owner.workbookSet.RequireLock();
                if (index < 0 || index >= ColorIndexTable.PaletteSize)
                    throw new ArgumentOutOfRangeException("index");
                owner.SetPaletteColor(index, value);
            }
        }

        /// <summary>
        /// Both this method and ActiveSheet return the owner's activeSheet field.
        /// </summary>
        internal int GetActiveSheetIndex()
        {
            return owner.activeSheet;
        }

        internal int ActiveSheet()
        {
            return owner.activeSheet;
        }
    }
}

/// <summary>
/// The fonts of a workbook's formats, each kept once so formats can compare fonts by reference.
/// </summary>
internal sealed class FontTable
{
    /// <summary>
    /// Entry 0 is always the default font given to the constructor. The list only grows.
    /// </summary>
    private readonly List<FontSpec> fonts = new List<FontSpec>();

    internal FontTable(FontSpec defaultFont)
    {
        fonts.Add(defaultFont);
    }

    internal FontSpec Default()
    {
        return fonts[0];
    }

    internal int Count
    {
        get { return fonts.Count; }
    }

    /// <summary>
    /// The table's font equal to font, added when there is none.
    /// </summary>
    internal FontSpec FontFor(FontSpec font)
    {
        // A null font resolves to the default. The search is linear, trying reference equality and
        // then Equals, and the first equal entry wins. An unmatched font is appended and returned
        // as is, so later equal fonts resolve to that same instance.
        if (font == null)
            return fonts[0];
        for (int i = 0; i < fonts.Count; i++)
        {
            if ((object)fonts[i] == (object)font || fonts[i].Equals(font))
                return fonts[i];
        }
        fonts.Add(font);
        return font;
    }

    /// <summary>
    /// Same result as FontFor, including adding an unknown font to the table.
    /// </summary>
    internal FontSpec Resolve(FontSpec font)
    {
        return FontFor(font);
    }
}
