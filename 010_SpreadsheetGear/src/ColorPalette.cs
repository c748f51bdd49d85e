/*
 * Builds and paints a color picker grid of 73 items: six rows of theme colors (a base row of ten
 * scheme colors and five shade rows), a row of ten fixed standard colors, and Automatic, None and
 * More Colors buttons placed in the theme header row. CreateItems fixes each item's index and
 * position. SetColorScheme then replaces the shade formulas with luminance transforms chosen from
 * each base color's brightness. The Set...Selected methods show or hide the special buttons and
 * re-pack them to the right, and FindNextIndex moves by row or column across this layout. The
 * static helpers build a readable name for an item (nearest known color, theme slot,
 * Darker/Lighter percentage) and recover a tint from a transform formula.
 */
using SpreadsheetGear.Themes;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

internal partial class ColorPalette : DrawableGroup<ColorItem> 
{
    #region Private Fields
    const int ColumnCount = 10;             // Number of columns
    const int ShadeCount = 5;               // Number of shades / rows
    const int StandardColorBase = 60;       // Index of the first standard color
    const int ThemeColorCount = 60;         // Number of theme color choices
    const int StandardColorCount = 10;      // Number of standard colors

    const int AutomaticIndex = 70;          // Automatic
    const int NoneIndex = 71;               // No color
    const int MoreColorsIndex = 72;         // More colors
    const int ColorRowCount = 7;            // Rows of color buttons
    const int FirstShadeIndex = 10;         // Index of the first shade

    const int TotalRowCount = 9;            // Rows including the headers
    /// <summary>
    /// For a control height of 20 this gives 20*85/100 = 17 pixels; integer division truncates any
    /// fraction.
    /// </summary>
    static readonly int CellWidth = SpreadsheetUiHelpers.DefaultControlHeight * 85 / 100;  // ColorItem width (taken from the height)
    static readonly int CellHeight = CellWidth; // ColorItem height

    /// <summary>
    /// Each step adds one pixel, so neighboring cells are separated by a one-pixel gap.
    /// </summary>
    static readonly int CellStepX = CellWidth + 1;
    static readonly int CellStepY = CellHeight + 1;

    static readonly int EdgePadding = 4;
    /// <summary>
    /// Width is ten steps plus padding on both sides, less the trailing gap. Height counts nine
    /// rows (theme header, base row, five shades, standard header, standard row) plus top padding,
    /// the gap below the base row and bottom padding, less one. With 17-pixel cells this is
    /// 18*10+8-1 = 187 by 18*9+12-1 = 173.
    /// </summary>
    internal static readonly Size CellSize = new Size(CellStepX * ColumnCount + EdgePadding * 2 - 1, CellStepY * TotalRowCount + EdgePadding * 3 - 1);

    /// <summary>
    /// Column order of the theme block: column i of every theme row uses SchemeIndices[i], and
    /// GetItemName uses index % 10 as the position into ThemeColorNames.
    /// </summary>
    static ColorSchemeIndex[] SchemeIndices = new ColorSchemeIndex[10]
    {
        ColorSchemeIndex.Light1,      ColorSchemeIndex.Dark1,       ColorSchemeIndex.Light2,      ColorSchemeIndex.Dark2,        ColorSchemeIndex.Accent1,
        ColorSchemeIndex.Accent2,     ColorSchemeIndex.Accent3,     ColorSchemeIndex.Accent4,     ColorSchemeIndex.Accent5,      ColorSchemeIndex.Accent6
    };

    //
    // Shade tables, ordered from lightest to darkest.
    // 

    static float[] blackTints = new float[ShadeCount] { 0.50f, 0.35f, 0.25f, 0.15f, 0.05f };
    /// <summary>
    /// Positive entries lighten (LumMod 1-k, then LumOff k) and negative entries darken (LumMod
    /// 1+k), as applied in UpdateThemeShades; each table has one entry per shade row.
    /// </summary>
    static float[] darkTints = new float[ShadeCount] { 0.90f, 0.75f, 0.5f, 0.25f, 0.1f };
    static float[] midTints = new float[ShadeCount] { 0.8f, 0.6f, 0.4f, -0.25f, -0.5f };
    static float[] lightTints = new float[ShadeCount] { -0.1f, -0.25f, -0.5f, -0.75f, -0.9f };
    static float[] whiteTints = new float[ShadeCount] { -0.05f, -0.15f, -0.25f, -0.35f, -0.5f };

    // The "Standard Colors".
    static SpreadsheetGear.Drawing.Color[] StandardColors = new SpreadsheetGear.Drawing.Color[10]
    {
        SpreadsheetGear.Drawing.Color.FromArgb(255, 192, 0, 0),        SpreadsheetGear.Drawing.Color.FromArgb(255, 255, 0, 0),    SpreadsheetGear.Drawing.Color.FromArgb(255, 255, 192, 0),    SpreadsheetGear.Drawing.Color.FromArgb(255, 255, 255, 0),    SpreadsheetGear.Drawing.Color.FromArgb(255, 146, 208, 80),
        SpreadsheetGear.Drawing.Color.FromArgb(255, 0, 176, 80),    SpreadsheetGear.Drawing.Color.FromArgb(255, 0, 176, 240), SpreadsheetGear.Drawing.Color.FromArgb(255, 0, 112, 192),    SpreadsheetGear.Drawing.Color.FromArgb(255, 0, 32, 96),      SpreadsheetGear.Drawing.Color.FromArgb(255, 112, 48, 160)
    };

    /// <summary>
    /// Header strips above the theme block and above the standard row, computed once in the
    /// constructor; Paint draws the labelled rules inside them.
    /// </summary>
    Rectangle themeHeaderBounds;
    Rectangle standardHeaderBounds;
    /// <summary>
    /// Set by SetColorScheme and returned by UsesThemeColors; no other code in this class reads it.
    /// </summary>
    bool usesThemeColors;
    EvaluationContext aka;                  // Workbook whose theme and palette the colors resolve against
    #endregion

    #region Constructor
    internal ColorPalette()
    {
        // Ten cells wide minus the last one-pixel gap, so the header rule lines up with the grid
        // edges.
        int width = CellStepX * ColumnCount - 1;
        themeHeaderBounds = new Rectangle(EdgePadding, EdgePadding, width, CellHeight);
        // The standard header sits below the seven color rows, with one extra EdgePadding for the
        // gap under the base theme row. This matches the y that CreateItems reaches after its
        // theme loop.
        standardHeaderBounds = new Rectangle(EdgePadding, EdgePadding * 2 + CellStepY * ColorRowCount, width, CellHeight);
    }
    #endregion

    #region Internal Methods
    /// <summary>
    /// Items are appended in index order 0..72, so an item's position in the returned list equals
    /// the index given to its ColorItem. The Items[index] lookups further down depend on this.
    /// </summary>
    internal override List<ColorItem> CreateItems()
    {
        List<ColorItem> items = new List<ColorItem>(63);

        int x;
        // Start one row down, leaving the theme header row free for its label and the special
        // buttons.
        int y = EdgePadding + CellStepY;    // Top pad and some for the title

        for (int row = -1; row < ShadeCount; row++)     // -1 is the row of base theme colors.
        {
            x = EdgePadding;

            // Extra gap separating the base scheme row from the shade rows.
            if (row == 0)
                y += EdgePadding;

            for (int i = 0; i < ColumnCount; i++)
            {
                // Index is (row+1)*10 + column: the base row gets 0..9 and shade row 0 gets
                // 10..19.
                items.Add(new ColorItem(((row + 1) * ColumnCount) + i, this));
                // Shade rows start as the plain scheme color; UpdateThemeShades adds their
                // luminance transforms once a color scheme is set.
                items[items.Count - 1].SetColor(new ThemeColor2(SchemeIndices[i]));
                items[items.Count - 1].Bounds = new Rectangle(x, y, CellWidth, CellHeight);

                x += CellStepX;
            }

            y += CellStepY;
        }

        // Skip the standard-colors header row.
        y += CellStepY;

        // Standard colors.
        x = EdgePadding;

        for (int i = 0; i < ColumnCount; i++)
        {
            items.Add(new ColorItem(StandardColorBase + i, this));
            items[items.Count - 1].SetColor(new ThemeColor2((SpreadsheetGear.Color)StandardColors[i]));
            items[items.Count - 1].Bounds = new Rectangle(x, y, CellWidth, CellHeight);

            x += CellStepX;
        }

        // Special buttons start at column 7 of the header row (y = EdgePadding) and fill columns 7
        // to 9; LayoutSpecialItems later re-packs them to the right.
        x = EdgePadding + CellStepX * 7;
        y = EdgePadding;

        items.Add(new ColorItem(AutomaticIndex, this));
        items[items.Count - 1].SetColorSpec(ColorValue.Automatic);
        items[items.Count - 1].Bounds = new Rectangle(x, y, CellWidth, CellHeight);

        x += CellStepX;

        items.Add(new ColorItem(NoneIndex, this));
        items[items.Count - 1].SetColorSpec(ColorValue.Empty);
        items[items.Count - 1].Bounds = new Rectangle(x, y, CellWidth, CellHeight);

        x += CellStepX;

        items.Add(new ColorItem(MoreColorsIndex, this));
        items[items.Count - 1].Bounds = new Rectangle(x, y, CellWidth, CellHeight);

        return items;
    }

    /// <summary>
    /// Does nothing until a scheme context is set; until then the shade items keep the
    /// untransformed scheme color from CreateItems.
    /// </summary>
    void UpdateThemeShades()
    {
        if (aka != null)
        {
            for (int i = 0; i < ColumnCount; i++)
            {
                float[] tints;
                Color color = SpreadsheetGear.Drawing.Color.GetDrawingColor(aka.ColorContext()[SchemeIndices[i]].RGB);
                // GetBrightness is the HSL lightness in 0..1, and it picks the tint table: exactly
                // 0 is black, below 0.2 dark, below 0.8 mid, below 1 light, and 1 white.
                float brightness = color.GetBrightness();

                if (brightness == 0)
                    tints = blackTints;
                else if
                    (brightness < 0.2)
                    tints = darkTints;
                else if (brightness < 0.8)
                    tints = midTints;
                else if (brightness < 1)
                    tints = lightTints;
                else
                    tints = whiteTints;

                for (int row = 0; row < ShadeCount; row++)
                {
                    // Shade row r of column i is item 10*(r+1)+i, which covers rows 1..5 of the
                    // theme block.
                    ColorItem item = Items[(ColumnCount * (row + 1)) + i];
                    var builder = new ThemeColor2.ThemeColorBuilder(SchemeIndices[i]);

                    float k = tints[row];

                    // Example: k = -0.25 gives LumMod 0.75, scaling luminance to 75%. k = 0.8
                    // gives LumMod 0.2 plus LumOff 0.8, moving luminance 80% of the way to white.
                    // A zero entry would leave the base color unchanged.
                    if (k < 0)
                        builder.AddTransform(new ThemeColor2.ColorTransform(ThemeColor2.ColorTransform.TransformKind.LumMod, 1 + k));
                    else if (k > 0)
                    {
                        builder.AddTransform(new ThemeColor2.ColorTransform(ThemeColor2.ColorTransform.TransformKind.LumMod, 1 - k));
                        builder.AddTransform(new ThemeColor2.ColorTransform(ThemeColor2.ColorTransform.TransformKind.LumOff, k));
                    }

                    item.SetColor(builder.ToValue());
                }
            }
        }
    }

    /// <summary>
    /// Reverses the encoding used in UpdateThemeShades. A lone LumMod m yields m-1 (0.75 gives
    /// -0.25), LumMod followed by LumOff yields the offset, and any other shape yields 0.
    /// </summary>
    static double GetTint(ThemeColor2 formula)
    {
        if (formula.TransformCount() == 1 && formula.GetTransformKind(0) == ThemeColor2.ColorTransform.TransformKind.LumMod)
            return formula.GetTransformAmount(0) - 1;
        else if (formula.TransformCount() == 2 && formula.GetTransformKind(0) == ThemeColor2.ColorTransform.TransformKind.LumMod && formula.GetTransformKind(1) == ThemeColor2.ColorTransform.TransformKind.LumOff)
            return formula.GetTransformAmount(1);
        return 0;
    }

    internal override int FindNextIndex(int index, bool horizontal, bool forward)
    {
        // Visible special buttons are treated as the rightmost cells of an extra virtual row above
        // the grid.
        bool automaticVisible = AutomaticItem().IsVisible();
        bool noneVisible = NoneItem().IsVisible();
        bool moreColorsVisible = MoreColorsItem().IsVisible();

        if (automaticVisible || noneVisible || moreColorsVisible)
        {
            List<PickerItemBase> specials;

            specials = new List<PickerItemBase>();

            if (automaticVisible)
                specials.Add(AutomaticItem());
            if (noneVisible)
                specials.Add(NoneItem());
            if (moreColorsVisible)
                specials.Add(MoreColorsItem());

            // Specials fill the last columns of that row; with Automatic and None visible,
            // firstSpecial is 8.
            int firstSpecial = ColumnCount - specials.Count;
            int i;

            // Shift every index down one row, so virtual row 0 is the header row.
            index += ColumnCount;

            // A special's own index is remapped to its column in the virtual row. With Automatic
            // and None visible, None at 71 becomes 81, matches 71+10, and becomes column 9.
            for (i = 0; i < specials.Count; i++)
            {
                if (index == (specials[i].GetIndex() + ColumnCount))
                    index = firstSpecial + i;
            }

            // Wrap over the header row plus the seven color rows.
            index = SpreadsheetUiHelpers.WrapCellIndex(index, ColorRowCount + 1, ColumnCount, horizontal, forward);

            // Results below the header row are shifted back up by ColumnCount to real indices.
            // Landing on a special column returns that special's real index; with Automatic and
            // None visible, column 8 returns 70.
            if (index < ColumnCount)
            {
                if (index >= firstSpecial)
                    return specials[index - firstSpecial].GetIndex();

                if (horizontal)
                {
                    if (forward)
                        return index;
                }
                else
                {
                    // A vertical forward move that ends on an empty header cell goes to the first
                    // visible special. A vertical backward move resets index to 0 before the final
                    // wrap.
                    if (forward)
                    {
                        if (index < firstSpecial)
                            return specials[0].GetIndex();
                    }
                    else
                        index = 0;
                }
            }
            else
                return index - ColumnCount;
        }

        // With no special visible this is the only step: a plain wrap over the seven color rows,
        // indices 0..69. Header-row cases that fall through above also end here.
        return SpreadsheetUiHelpers.WrapCellIndex(index, ColorRowCount, ColumnCount, horizontal, forward);
    }

    internal override void Paint(Graphics graphics, bool enabled)
    {
        int right = themeHeaderBounds.Right;

        // The theme header rule is cut short EdgePadding+1 pixels left of the leftmost visible
        // Automatic or None button, so it does not run under it.
        if (AutomaticSelected())
            right = System.Math.Min(right, AutomaticItem().GetLeft() - EdgePadding - 1);
        if (NoneSelected())
            right = System.Math.Min(right, NoneItem().GetLeft() - EdgePadding - 1);

        DrawHeader(graphics, themeHeaderBounds, "Theme colors", right, enabled);
        DrawHeader(graphics, standardHeaderBounds, "Standard colors", standardHeaderBounds.Right, enabled);

        foreach (ColorItem item in Items)
            item.Paint(graphics, enabled);
    }

    /// <summary>
    /// Draws the label EdgePadding in from the left and a rule through the vertical middle on both
    /// sides of it. One segment runs from one pixel left of the bounds up to the text; the other
    /// runs from the text's end to right.
    /// </summary>
    void DrawHeader(Graphics graphics, Rectangle bounds, String text, int right, bool enabled)
    {
        int x = bounds.X + EdgePadding;
        Size textSize = SpreadsheetUiHelpers.DrawTextAtX(graphics, FontStyle.Regular, bounds, text, enabled, x);
        int end = x;

        x = bounds.X - 1;
        int y = bounds.Y + bounds.Height / 2;

        graphics.DrawLine(SystemPens.ControlDark, x, y, end, y);

        x = end + textSize.Width - 1;
        end = right;

        graphics.DrawLine(SystemPens.ControlDark, x, y, end, y);
    }

    #endregion

    #region Internal Properties
    /// <summary>
    /// Held as the Automatic item's color. The setter wraps a plain color, and the getter resolves
    /// it through the color context passed to SetColorScheme, so that call should come first.
    /// </summary>
    internal Color SelectedColor
    {
        get { return SpreadsheetGear.Drawing.Color.GetDrawingColor(AutomaticItem().GetColor().ToColor(ColorScheme().ColorContext())); }
        set { AutomaticItem().SetColor(new ThemeColor2(SpreadsheetGear.Drawing.Color.GetSpreadsheetGearColor(value))); }
    }

    internal EvaluationContext ColorScheme() { return aka; }
    internal bool UsesThemeColors() { return usesThemeColors; }
    /// <summary>
    /// UpdateThemeShades reads Items by position, so the items must already exist when this is
    /// called.
    /// </summary>
    internal void SetColorScheme(EvaluationContext colorScheme, bool useThemeColors)
    {
        aka = colorScheme;
        usesThemeColors = useThemeColors;
        UpdateThemeShades();
    }

    /// <summary>
    /// Here 'selected' means the button is shown; the getter reports visibility, and each setter
    /// re-packs the buttons.
    /// </summary>
    internal bool AutomaticSelected()
    {
        return AutomaticItem().IsVisible();
    }
    internal void SetAutomaticSelected(bool value)
    {
        AutomaticItem().SetVisible(value);
        LayoutSpecialItems();
    }

    internal bool NoneSelected()
    {
        return NoneItem().IsVisible();
    }
    internal void SetNoneSelected(bool value)
    {
        NoneItem().SetVisible(value);
        LayoutSpecialItems();
    }

    internal bool MoreColorsSelected()
    {
        return MoreColorsItem().IsVisible();
    }
    internal void SetMoreColorsSelected(bool value)
    {
        MoreColorsItem().SetVisible(value);
        LayoutSpecialItems();
    }

    /// <summary>
    /// Right-aligns the visible special buttons. More Colors sits at column 9, None one step left
    /// only if More Colors is visible, and Automatic one step left of None only if None is visible.
    /// With only Automatic and More Colors shown, Automatic moves to column 8.
    /// </summary>
    void LayoutSpecialItems()
    {
        MoreColorsItem().SetLeft(EdgePadding + CellStepX * 9);
        NoneItem().SetLeft(MoreColorsItem().GetLeft() - (MoreColorsItem().IsVisible() ? CellStepX : 0));
        AutomaticItem().SetLeft(NoneItem().GetLeft() - (NoneItem().IsVisible() ? CellStepX : 0));
    }

    ColorItem AutomaticItem() { return Items[AutomaticIndex]; }
    ColorItem NoneItem() { return Items[NoneIndex]; }
    ColorItem MoreColorsItem() { return Items[MoreColorsIndex]; }
    #endregion

    #region Internal Static Functions
    public static bool IsAutomaticItem(ColorItem item)
    {
        // Index 70 is the same value as AutomaticIndex; 71 and 72 below match NoneIndex and
        // MoreColorsIndex.
        return (item.GetIndex() == 70);
    }

    public static bool IsNoneItem(ColorItem item)
    {
        return (item.GetIndex() == 71);
    }

    public static bool IsMoreColorsItem(ColorItem item)
    {
        return (item.GetIndex() == 72);
    }

    /// <summary>
    /// Weighted RGB distance that ignores alpha: the squared red difference is weighted by
    /// (512+meanRed)/256, green by 4 and blue by (767-meanRed)/256, and 0 means identical RGB.
    /// Example: pure red against black gives meanRed 127 and a red term of (639*65025)&gt;&gt;8 =
    /// 162308.
    /// </summary>
    internal static int ColorDistance(Color c, Color d)
    {
        int meanRed = (c.R + d.R) >> 1;
        int dR = c.R - d.R;
        int dG = c.G - d.G;
        int dB = c.B - d.B;

        return (((512 + meanRed) * dR * dR) >> 8) + 4 * dG * dG + (((767 - meanRed) * dB * dB) >> 8);
    }

    /// <summary>
    /// A color that already is a non-system known color is returned as is. Any other color is
    /// matched by scanning every KnownColor, skipping system, empty and fully transparent entries,
    /// for the smallest ColorDistance.
    /// </summary>
    internal static KnownColor FindNearestKnownColor(Color color)
    {
        if (color.IsKnownColor && !color.IsSystemColor)
            return color.ToKnownColor();

        // Black is the starting best, so an exact black match skips the scan. Ties keep the
        // earlier candidate, because only a strictly smaller distance replaces it.
        KnownColor closest = KnownColor.Black;
        int bestDistance = ColorDistance(color, Color.FromKnownColor(closest));

        if (bestDistance != 0)
        {
            foreach (KnownColor known in System.Enum.GetValues(typeof(KnownColor)))
            {
                Color sc = Color.FromKnownColor(known);

                if (sc.IsSystemColor || sc.IsEmpty || sc.A == 0)
                    continue;

                int distance = ColorDistance(color, sc);

                if (distance < bestDistance)
                {
                    closest = known;
                    bestDistance = distance;

                    if (bestDistance == 0)
                        break;
                }
            }
        }
        return closest;
    }

    /// <summary>
    /// Inserts a space before each capital that follows a non-capital, so "DarkSlateBlue" becomes
    /// "Dark Slate Blue". Scanning from the end keeps the remaining positions valid after each
    /// insertion, and runs of capitals stay together.
    /// </summary>
    static string SplitWords(string name)
    {
        int i = name.Length;

        while (i-- > 1)
        {
            if (Char.IsUpper(name[i]) && !Char.IsUpper(name[i - 1]))
                name = name.Insert(i, " ");
        }

        return name;
    }
    
    /// <summary>
    /// Special buttons get fixed labels. Theme items (index below 60) are named from the nearest
    /// known color of their scheme color plus the theme slot name, and shade rows append a Darker
    /// or Lighter percentage. Standard colors are named only by the nearest known color of their
    /// resolved value.
    /// </summary>
    internal static string GetItemName(ColorItem item, IColorScheme context)
    {
        if (IsAutomaticItem(item))
            return "Automatic";
        if (IsNoneItem(item))
            return "None";
        if (IsMoreColorsItem(item))
            return "More Colors...";

        ThemeColor2 formula = item.GetColor();

        if (item.GetIndex() < ThemeColorCount)
        {
            string s = SplitWords(FindNearestKnownColor(SpreadsheetGear.Drawing.Color.GetDrawingColor(context[formula.SchemeIndex()].RGB)).ToString()) + ", " + SpreadsheetUiHelpers.ThemeColorNames[item.GetIndex() % ColumnCount];

            if (item.GetIndex() >= FirstShadeIndex)
            {
                // Adding half a unit away from zero before truncating rounds to the nearest
                // percent. A tint of -0.25 gives -25.5, truncated to -25 and shown as "Darker
                // 25%"; a float tint of 0.7999 still gives 80.
                double percent = GetTint(formula) * 100 + 0.5 * System.Math.Sign(GetTint(formula));
                int rounded = (int)percent;

                if (rounded < 0)
                    s += ", " + string.Format("Darker {0}%", -rounded);
                else if (rounded > 0)
                    s += ", " + string.Format("Lighter {0}%", rounded);
            }

            return s;
        }

        return SplitWords(FindNearestKnownColor(SpreadsheetGear.Drawing.Color.GetDrawingColor(formula.ToColor(context))).ToString());
    }

    /// <summary>
    /// Succeeds only for scheme colors whose transforms have the shapes UpdateThemeShades builds.
    /// With no transforms the tint is 0. One LumMod in 0..1 gives LumMod-1, scaled by 100000, 0.5
    /// added, truncated and scaled back. LumMod then LumOff, with the offset equal to 1-LumMod to
    /// five decimals, gives the offset. Any other kind, count or order returns false with tint 0.
    /// </summary>
    internal static bool TryGetTintValue(ThemeColor2 formula, out float tint)
    {
        tint = 0;

        if (formula.Kind() != ThemeColor2.ColorKind.Scheme)
            return false;

        if (formula.HasTransforms())
        {
            int count = formula.TransformCount();

            switch (count)
            {
                case 1:
                {
                    if (formula.GetTransformKind(0) != ThemeColor2.ColorTransform.TransformKind.LumMod)
                        return false;

                    float lumMod = formula.GetTransformAmount(0);

                    if (lumMod < 0 || lumMod > 1)
                        return false;

                    tint = (int)((lumMod - 1) * 100000 + 0.5) / (float)100000;
                    break;
                }
                case 2:
                {
                    if (formula.GetTransformKind(0) != ThemeColor2.ColorTransform.TransformKind.LumMod || formula.GetTransformKind(1) != ThemeColor2.ColorTransform.TransformKind.LumOff)
                        return false;

                    float lumMod = formula.GetTransformAmount(0);

                    if (lumMod < 0 || lumMod > 1)
                        return false;

                    float lumOff = formula.GetTransformAmount(1);
                    
                    // Example: LumMod 0.2 and LumOff 0.8 both scale to 80000, so the pair is
                    // accepted and the tint becomes 0.8.
                    float expectedOff = (int)((1 - lumMod) * 100000 + 0.5);

                    if ((int)(expectedOff) != (int)(lumOff * 100000 + 0.5))
                        return false;

                    tint = lumOff;
                    break;
                }
                default:
                    return false;
            }
        }

        return true;
    }
    #endregion
}
