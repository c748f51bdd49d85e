/*
 * Holds static helpers for drawing cells, shapes and pictures: geometry for rotated text boxes and
 * shapes, clamping, searches for the next or previous row or column with a nonzero size, and
 * mappings from SpreadsheetGear fonts, colours, dash styles and patterns to drawing values.
 * Rotated boxes are fitted in layers: RotatePoint wraps the size in a rectangle for FitRotatedBox,
 * which drives a one-dimensional search through AngleSearch. Each step of that search calls
 * RotateExtents and keeps the largest area in a shared RotationState. The colour getters fall back
 * to the default colour fields when a colour is automatic, hidden or transparent. DebugTrace
 * gathers checks whose calls are compiled only into DEBUG builds.
 */
using FontStyle = System.Drawing.FontStyle;
internal class ColorIndexes {
    internal const int ScaleOne = 1;
    internal const int DefaultTenPoints = 10;
    internal const int ScaleTwo = 2;
    internal const int ScaleFour = 4;
    internal const int ScaleSix = 6;

    /// <summary>
    /// Shared by GetDashPattern: every call for one style returns this same array instance, so a
    /// caller that changed an element would change the pattern for all later callers.
    /// </summary>
    private static readonly float[] DashPattern = new float[]{4f, 3f};
    private static readonly float[] DashDotPattern = new float[]{4f, 3f, 1f, 3f};
    private static readonly float[] DashDotDotPattern = new float[]{3f, 1f, 1f, 1f, 1f, 1f};
    private static readonly float[] LongDashPattern = new float[]{8f, 3f};
    private static readonly float[] LongDashDotPattern = new float[]{8f, 3f, 1f, 3f};
    private static readonly float[] LongDashDotDotPattern = new float[]{8f, 3f, 1f, 3f, 1f, 3f};
    private static readonly float[] DotPattern = new float[]{1f, 3f};
    private static readonly float[] SysDashPattern = new float[]{3f, 1f};
    private static readonly float[] SysDashDotPattern = new float[]{3f, 1f, 1f, 1f};
    private static readonly float[] SysDotPattern = new float[]{1f, 1f};

    /// <summary>
    /// GetFontColor, GetCellFontColor, GetInteriorColor and GetPatternColor return these when the
    /// colour is automatic (ColorIndex -1 or an automatic cell colour).
    /// </summary>
    internal static readonly SpreadsheetGear.Color DefaultBorderColor = SpreadsheetGear.SystemColors.WindowText;
    internal static readonly SpreadsheetGear.Color DefaultFontColor = SpreadsheetGear.SystemColors.WindowText;
    internal static readonly SpreadsheetGear.Color DefaultShadowColor = SpreadsheetGear.Color.FromArgb(192, 192, 192);
    internal static readonly SpreadsheetGear.Color DefaultInteriorColor = SpreadsheetGear.SystemColors.Window;
    internal static readonly SpreadsheetGear.Color DefaultPatternColor = SpreadsheetGear.SystemColors.WindowText;
    /// <summary>
    /// The default gridline colour.
    /// </summary>
    internal static readonly SpreadsheetGear.Color ᜌ = SpreadsheetGear.Color.FromArgb(192, 192, 192);

    /// <summary>
    /// Turns the width and height limits of a cell's text box by the text angle (degrees): at 90
    /// degrees they are exchanged; between, each limit is the longest run in that direction that
    /// stays inside the box.
    /// </summary>
    internal static void ᜁ(float orientation, ref double width, ref double height) {
        // Abs makes -30 and 30 degrees give the same limits. Any angle whose cosine falls below
        // 1e-9, which includes 90 and every absolute angle from 90 up to 270, takes the exchange
        // branch. At 0 degrees the sine is 0, so neither branch runs and both limits stay
        // unchanged. Worked example: 30 degrees, width 10 and height 4 give cos 0.866 and sin 0.5,
        // so width = min(11.55, 8) = 8 and height = min(20, 4.62) = 4.62.
        double angle = System.Math.Abs((double)orientation) * System.Math.PI / 180.0;
        double sin = System.Math.Sin(angle);
        double cos = System.Math.Cos(angle);
        double w = width;
        double h = height;
        if (cos < 1e-9) {
            width = h;
            height = w;
        } else if (sin > 1e-9) {
            width = System.Math.Min(w / cos, h / sin);
            height = System.Math.Min(w / sin, h / cos);
        }
    }

    /// <summary>
    /// Returns a rectangle with the same centre as the input, also given back through center. The
    /// case number that AngleHelper derives from the angle picks the path. For -4 and -2 the two
    /// size values are swapped around the centre. For 1 to 4 one half-size corner is rotated, and a
    /// square is built from it. Any other case returns the input unchanged.
    /// </summary>
    internal static RectFModel GetRotatedBounds(RectFModel rect, float angle, out Offset center) {
        center = CenterOf(rect);
        angle = AngleHelper.ᜃ(angle);
        Offset corner;
        switch (AngleHelper.ᜀ(AngleHelper.ᜁ(angle))) {
        case -4:
        case -2:
            float height = rect.ᜃ();
            float width = rect.ᜂ();
            return new RectFModel(center.GetX() - height / 2f, center.GetY() - width / 2f, height, width);
        case 1:
        case 3:
            corner = new Offset(-rect.ᜂ() / 2f, -rect.ᜃ() / 2f);
            break;
        case 2:
        case 4:
            corner = new Offset(rect.ᜂ() / 2f, -rect.ᜃ() / 2f);
            break;
        default:
            return rect;
        }
        // The corner is turned by the angle through AngleHelper.Rotation. The larger of its
        // absolute coordinates becomes the half side of a square around the centre. Worked
        // example: a rotated corner of (3, -1.5) gives extent 3, so the result is a 6 by 6 square
        // centred on center.
        AngleHelper.Rotation rotation = new AngleHelper.Rotation(corner);
        rotation.ᜀ(rotation.ᜀ() - angle);
        corner = rotation.ᜂ();
        float extent = System.Math.Max(System.Math.Abs(corner.GetX()), System.Math.Abs(corner.GetY()));
        return new RectFModel(center.GetX() - extent, center.GetY() - extent, extent * 2f, extent * 2f);
    }

    /// <summary>
    /// The min test comes first, so a value below min gives min even when min is greater than max.
    /// For example, ClampInt(5, 4, 3) returns 5 and ClampInt(5, 6, 3) returns 3.
    /// </summary>
    internal static int ClampInt(int min, int value, int max) {
        if (value >= min) {
            if (value <= max) {
                return value;
            }
            return max;
        }
        return min;
    }

    internal static double ClampDouble(double min, double value, double max) {
        // The comparisons are negated, so NaN fails both and comes back as NaN rather than being
        // clamped.
        if (!(value < min)) {
            if (!(value > max)) {
                return value;
            }
            return max;
        }
        return min;
    }

    /// <summary>
    /// Walks forward from row toward limit. Each pass asks sheet.ᜃ for the span first..last that
    /// holds row, then measures its first row with sheet.ᜄ. The first positive size ends the
    /// search, with found set to that row. A zero size on a span wider than one row is refreshed
    /// through CellLevels.ᜀ before the walk jumps past last. When sheet.ᜃ reports no span, the
    /// result is false, with found holding the row reached and size 0.
    /// </summary>
    internal static bool FindNextInRows(TextMetrics metrics, Worksheet2 sheet, int row, int limit, out int found, out int size) {
        while (true) {
            int first = row;
            int last = row;
            if (!sheet.ᜃ(row, limit, ref first, ref last)) {
                break;
            }
            size = sheet.ᜄ(metrics, first);
            if (size > 0) {
                found = first;
                return true;
            }
            if (first != last) {
                sheet.CellLevels.ᜀ(first, out first, out last, out size);
            }
            row = last + 1;
        }
        found = row;
        size = 0;
        return false;
    }

    /// <summary>
    /// Mirror of FindNextInRows. It asks sheet.ᜁ for the span, measures the span's last row, and
    /// steps to first - 1, so the walk moves backward toward limit.
    /// </summary>
    internal static bool FindPreviousInRows(TextMetrics metrics, Worksheet2 sheet, int row, int limit, out int found, out int size) {
        while (true) {
            int first = row;
            int last = row;
            if (!sheet.ᜁ(row, limit, ref first, ref last)) {
                break;
            }
            size = sheet.ᜄ(metrics, last);
            if (size > 0) {
                found = last;
                return true;
            }
            if (first != last) {
                sheet.CellLevels.ᜀ(last, out first, out last, out size);
            }
            row = first - 1;
        }
        found = row;
        size = 0;
        return false;
    }

    /// <summary>
    /// Same forward walk as FindNextInRows, but over columns. It uses sheet.ᜄ for spans, sheet.ᜀ
    /// for sizes and ProtectionOptions.ᜀ to refresh a span wider than one column.
    /// </summary>
    internal static bool FindNextInColumns(TextMetrics metrics, Worksheet2 sheet, int column, int limit, out int found, out int size) {
        while (true) {
            int first = column;
            int last = column;
            if (!sheet.ᜄ(column, limit, ref first, ref last)) {
                break;
            }
            size = sheet.ᜀ(metrics, first);
            if (size > 0) {
                found = first;
                return true;
            }
            if (first != last) {
                sheet.ProtectionOptions.ᜀ(first, out first, out last, out size);
            }
            column = last + 1;
        }
        found = column;
        size = 0;
        return false;
    }

    /// <summary>
    /// Backward column walk: it measures the last column of each span and continues from first - 1
    /// until sheet.ᜂ reports no span.
    /// </summary>
    internal static bool FindPreviousInColumns(TextMetrics metrics, Worksheet2 sheet, int column, int limit, out int found, out int size) {
        while (true) {
            int first = column;
            int last = column;
            if (!sheet.ᜂ(column, limit, ref first, ref last)) {
                break;
            }
            size = sheet.ᜀ(metrics, last);
            if (size > 0) {
                found = last;
                return true;
            }
            if (first != last) {
                sheet.ProtectionOptions.ᜀ(last, out first, out last, out size);
            }
            column = first - 1;
        }
        found = column;
        size = 0;
        return false;
    }

    /// <summary>
    /// Projects the longer of width and height at the angle. The projection that comes out longer
    /// is pinned to the matching side (width when the horizontal part wins, height when the
    /// vertical part wins), and the other projection is scaled by the same ratio. The two sides are
    /// then combined through DoubleBits.ᜁ and a square root. Worked example: 30 degrees with width
    /// 10 and height 4 gives horizontal 8.66 and vertical 5, so sideA = 10 and sideB = 5 × 10/8.66
    /// = 5.77.
    /// </summary>
    internal static double ComputeRotatedExtent(float angle, double width, double height) {
        angle = System.Math.Abs(angle);
        double sideA, sideB;
        // At exactly 45 degrees the horizontal and vertical projections would be equal, so both
        // sides are set to the shorter of width and height instead.
        if (angle == 45f) {
            sideA = sideB = System.Math.Min(width, height);
        } else {
            double radians = angle * System.Math.PI / 180d;
            double cos = System.Math.Cos(radians);
            double sin = System.Math.Sin(radians);
            double longest = System.Math.Max(width, height);
            double horizontal = longest * cos;
            double vertical = longest * sin;
            if (horizontal > vertical) {
                sideA = width;
                double scale = width / horizontal;
                sideB = vertical * scale;
            } else {
                sideB = height;
                double scale = height / vertical;
                sideA = horizontal * scale;
            }
        }
        return System.Math.Sqrt(DoubleBits.ᜁ(sideA, 2d) + DoubleBits.ᜁ(sideB, 2d));
    }

    /// <summary>
    /// Puts the two values into a copy of RectFModel.kbf so that FitRotatedBox can work on them,
    /// then reads the fitted size back into the same ref parameters.
    /// </summary>
    internal static void RotatePoint(float angle, ref double width, ref double height) {
        RectFModel box = RectFModel.kbf;
        box.ᜂ((float)width);
        box.ᜃ((float)height);
        FitRotatedBox(angle, ref box);
        width = box.ᜂ();
        height = box.ᜃ();
    }

    /// <summary>
    /// Finds the size whose RotateExtents result has the largest area, then centres that size
    /// within the original rectangle.
    /// </summary>
    internal static void FitRotatedBox(float angle, ref RectFModel rect) {
        RotationState state = new RotationState();
        state.Angle = angle;
        state.Angle = System.Math.Abs(state.Angle);
        double x = rect.ᜀ();
        double y = rect.ᜁ();
        double width = rect.ᜂ();
        double height = rect.ᜃ();
        state.X = width;
        state.Y = height;
        // At 90 degrees the fit is a plain exchange of width and height, and no search runs.
        if (state.Angle == 90f) {
            state.X = height;
            state.Y = width;
        } else {
            // The evaluators read Start as the fixed width and Limit as the fixed height, so both
            // must be set before DoubleBits.ᜀ runs. Best starts at negative infinity so that the
            // first candidate is always recorded. The search runs over the longer side, from 0 to
            // that side, with a tolerance of 0.0001.
            AngleSearch search = new AngleSearch();
            search.Result = state;
            bool taller = height > width;
            search.Best = double.NegativeInfinity;
            search.Start = width;
            search.Limit = height;
            if (taller) {
                DoubleBits.ᜀ(0d, height, 0.0001, out search.Limit, new DoubleBits.ObjectiveFunction(search.EvaluateX));
            } else {
                DoubleBits.ᜀ(0d, width, 0.0001, out search.Start, new DoubleBits.ObjectiveFunction(search.EvaluateY));
            }
        }
        // Recentres the fitted size on the original box. For example, a width of 10 fitted to 8
        // moves the left edge right by (10 - 8) × 0.5 = 1.
        rect.ᜀ((float)(x + (width - state.X) * 0.5));
        rect.ᜁ((float)(y + (height - state.Y) * 0.5));
        rect.ᜂ((float)state.X);
        rect.ᜃ((float)state.Y);
    }

    /// <summary>
    /// Widens each extent by the other one's projection, then subtracts twice a correction scaled
    /// by factor. The caller's values are replaced by the corrected ones.
    /// </summary>
    private static void RotateExtents(float angle, ref double width, ref double height) {
        // At 45 degrees the cosine and sine are equal or nearly so, so the denominator of factor
        // would vanish or come close to zero. Shifting to 44.99 keeps that denominator away from
        // zero.
        if (angle == 45f) {
            angle = 44.99f;
        }
        double radians = angle * System.Math.PI / 180d;
        double cos = System.Math.Cos(radians);
        double sin = System.Math.Sin(radians);
        double rotatedWidth = width * cos + height * sin;
        double rotatedHeight = height * cos + width * sin;
        double factor = cos * sin / (DoubleBits.ᜁ(cos, 2d) - DoubleBits.ᜁ(sin, 2d));
        double widthCorrection = factor * (height * cos - width * sin);
        double heightCorrection = factor * (width * cos - height * sin);
        rotatedWidth -= widthCorrection * 2d;
        rotatedHeight -= heightCorrection * 2d;
        width = rotatedWidth;
        height = rotatedHeight;
    }

    /// <summary>
    /// Needs at least one point, because points[0] is read before the loop; an empty array throws.
    /// The else-if is sound because minX and maxX both start at the first point, so no point can be
    /// both below the minimum and above the maximum. A single point gives a rectangle of zero size
    /// at that point.
    /// </summary>
    internal static RectFModel BoundingBoxOf(IntPoint[] points) {
        IntPoint point = points[0];
        int minX = point.ᜀ();
        int minY = point.ᜁ();
        int maxX = minX;
        int maxY = minY;
        for (int i = 1; i < points.Length; i++) {
            point = points[i];
            if (point.ᜀ() < minX) {
                minX = point.ᜀ();
            } else if (point.ᜀ() > maxX) {
                maxX = point.ᜀ();
            }
            if (point.ᜁ() < minY) {
                minY = point.ᜁ();
            } else if (point.ᜁ() > maxY) {
                maxY = point.ᜁ();
            }
        }
        return new RectFModel(minX, minY, (float)(maxX - minX), (float)(maxY - minY));
    }

    internal static Offset CenterOf(RectFModel rect) {
        return new Offset(rect.ᜀ() + rect.ᜂ() / 2f, rect.ᜁ() + rect.ᜃ() / 2f);
    }

    /// <summary>
    /// The four inset fields are fractions of the size: jtw and jty are taken off the first size
    /// value, and jtx and jtz off the second. Worked example: an origin of 0, a size of 200, jtw
    /// 0.1 and jty 0.2 give an origin of 20 and a size of 200 × 0.7 = 140.
    /// </summary>
    internal static RectFModel InsetRectangle(RectFModel rect, GradientRect insets) {
        return new RectFModel(rect.ᜀ() + rect.ᜂ() * insets.jtw, rect.ᜁ() + rect.ᜃ() * insets.jtx, rect.ᜂ() * (1f - insets.jtw - insets.jty), rect.ᜃ() * (1f - insets.jtx - insets.jtz));
    }

    /// <summary>
    /// A column (from 0) as the reference style writes it: letters in A1 style, its number in
    /// R1C1 style.
    /// </summary>
    internal static string ColChars(SpreadsheetGear.ReferenceStyle style, int column) {
        // R1C1 numbers are 1-based and formatted in the current culture, so column 0 gives "1".
        if (style == SpreadsheetGear.ReferenceStyle.R1C1)
            return (column + 1).ToString(System.Globalization.CultureInfo.CurrentCulture);
        return BondFunctions.ColumnLetters(column);
    }

    internal static string GetWorkbookSetItemName(SpreadsheetGear.IWorkbookSet workbookSet, int index) {
        // The cast throws InvalidCastException unless the workbook set is a CalcEngine; the same
        // holds for the EvaluationContext casts below.
        return ((CalcEngine)workbookSet).FormatColumnLetters(index);
    }

    internal static string GetWorkbookTitle(SpreadsheetGear.IWorkbook workbook) {
        return ((EvaluationContext)workbook).ᜑ().FontName();
    }

    internal static float GetStandardHeightPoints(SpreadsheetGear.IWorkbook workbook) {
        // Twips are divided by 20 to give points, so 220 twips yields 11.
        return (float)(((EvaluationContext)workbook).ᜑ().FontSizeTwips() / 20d);
    }

    internal static string GetWorkbookSetKey(SpreadsheetGear.IWorkbookSet workbookSet) {
        return ((CalcEngine)workbookSet).GetFontFamily();
    }

    internal static SpreadsheetGear.Color GetFillColor(SpreadsheetGear.Shapes.IFillFormat fill) {
        // A hidden fill, or a transparent colour, falls back to SystemColors.Control. Any other
        // colour is made fully opaque, so a half-transparent red comes back as solid red.
        if (fill.Visible) {
            SpreadsheetGear.Color color = AutoShapeGeometry.GetFillColor(fill);
            if (color != SpreadsheetGear.Colors.Transparent) {
                if (color.A != 255) {
                    color = SpreadsheetGear.Color.FromArgb(255, color);
                }
                return color;
            }
        }
        return SpreadsheetGear.SystemColors.Control;
    }

    internal static SpreadsheetGear.Color GetLineColor(SpreadsheetGear.Shapes.ILineFormat line) {
        // Follows the same rules as GetFillColor: a hidden or transparent line gives
        // SystemColors.Control, and any other colour gets alpha 255.
        if (line.Visible) {
            SpreadsheetGear.Color color = AutoShapeGeometry.GetLineColor(line, false);
            if (color != SpreadsheetGear.Colors.Transparent) {
                if (color.A != 255) {
                    color = SpreadsheetGear.Color.FromArgb(255, color);
                }
                return color;
            }
        }
        return SpreadsheetGear.SystemColors.Control;
    }

    internal static SpreadsheetGear.Color GetFontColor(SpreadsheetGear.IFont font) {
        if (font.ColorIndex == -1) {
            return DefaultFontColor;
        }
        return font.Color;
    }

    internal static SpreadsheetGear.Color GetCellFontColor(FontSpec font) {
        // An automatic colour selects the default font colour.
        if (font.hsh().IsAutomatic()) {
            return DefaultFontColor;
        }
        return font.hsh().ToColor(font.ᝥ(), true);
    }

    internal static FontStyle GetFontStyles(SpreadsheetGear.IFont font) {
        // Only single underline sets Underline; any other underline style is left out of the
        // returned flags.
        FontStyle style = FontStyle.Regular;
        if (font.Bold) {
            style |= FontStyle.Bold;
        }
        if (font.Italic) {
            style |= FontStyle.Italic;
        }
        if (font.Strikethrough) {
            style |= FontStyle.Strikeout;
        }
        if (font.Underline == SpreadsheetGear.UnderlineStyle.Single) {
            style |= FontStyle.Underline;
        }
        return style;
    }

    internal static FontStyle GetCellFontStyles(FontSpec font) {
        // Builds the same flags as GetFontStyles, read from a FontSpec rather than an IFont.
        FontStyle style = FontStyle.Regular;
        if (font.ᜍ()) {
            style |= FontStyle.Bold;
        }
        if (font.ᜑ()) {
            style |= FontStyle.Italic;
        }
        if (font.hsj()) {
            style |= FontStyle.Strikeout;
        }
        if (font.hsn() == SpreadsheetGear.UnderlineStyle.Single) {
            style |= FontStyle.Underline;
        }
        return style;
    }

    /// <summary>
    /// Styles not listed, such as a solid line, return null. AreDashPatternsEqual treats two nulls
    /// as equal.
    /// </summary>
    internal static float[] GetDashPattern(SpreadsheetGear.Shapes.LineDashStyle dashStyle) {
        float[] pattern;
        switch (dashStyle) {
        case SpreadsheetGear.Shapes.LineDashStyle.Dash:
            pattern = DashPattern;
            break;
        case SpreadsheetGear.Shapes.LineDashStyle.DashDot:
            pattern = DashDotPattern;
            break;
        case SpreadsheetGear.Shapes.LineDashStyle.DashDotDot:
            pattern = DashDotDotPattern;
            break;
        case SpreadsheetGear.Shapes.LineDashStyle.LongDash:
            pattern = LongDashPattern;
            break;
        case SpreadsheetGear.Shapes.LineDashStyle.LongDashDot:
            pattern = LongDashDotPattern;
            break;
        case SpreadsheetGear.Shapes.LineDashStyle.LongDashDotDot:
            pattern = LongDashDotDotPattern;
            break;
        case SpreadsheetGear.Shapes.LineDashStyle.SquareDot:
        case SpreadsheetGear.Shapes.LineDashStyle.RoundDot:
            pattern = DotPattern;
            break;
        case SpreadsheetGear.Shapes.LineDashStyle.SysDash:
            pattern = SysDashPattern;
            break;
        case SpreadsheetGear.Shapes.LineDashStyle.SysDashDot:
            pattern = SysDashDotPattern;
            break;
        case SpreadsheetGear.Shapes.LineDashStyle.SysDot:
            pattern = SysDotPattern;
            break;
        default:
            pattern = null;
            break;
        }
        return pattern;
    }

    /// <summary>
    /// Any pattern not listed falls back to the same code as Gray25.
    /// </summary>
    internal static HatchCode ToFillPattern(SpreadsheetGear.Pattern pattern) {
        HatchCode hatch;
        switch (pattern) {
        case SpreadsheetGear.Pattern.Automatic:
            hatch = HatchCode.ᜉ;
            break;
        case SpreadsheetGear.Pattern.Gray50:
            hatch = HatchCode.ᜆ;
            break;
        case SpreadsheetGear.Pattern.Gray25:
            hatch = HatchCode.ᜃ;
            break;
        case SpreadsheetGear.Pattern.Gray16:
            hatch = HatchCode.ᜂ;
            break;
        case SpreadsheetGear.Pattern.Gray8:
            hatch = HatchCode.ᜁ;
            break;
        case SpreadsheetGear.Pattern.Horizontal:
            hatch = HatchCode.ᜐ;
            break;
        case SpreadsheetGear.Pattern.Vertical:
            hatch = HatchCode.ᜑ;
            break;
        case SpreadsheetGear.Pattern.Down:
            hatch = (HatchCode)27;
            break;
        case SpreadsheetGear.Pattern.Up:
            hatch = (HatchCode)28;
            break;
        case SpreadsheetGear.Pattern.Checker:
            hatch = HatchCode.ᜢ;
            break;
        case SpreadsheetGear.Pattern.SemiGray75:
            hatch = (HatchCode)52;
            break;
        case SpreadsheetGear.Pattern.LightHorizontal:
            hatch = HatchCode.ᜎ;
            break;
        case SpreadsheetGear.Pattern.LightVertical:
            hatch = HatchCode.ᜏ;
            break;
        case SpreadsheetGear.Pattern.LightDown:
            hatch = (HatchCode)25;
            break;
        case SpreadsheetGear.Pattern.LightUp:
            hatch = (HatchCode)26;
            break;
        case SpreadsheetGear.Pattern.Grid:
            hatch = HatchCode.ᜤ;
            break;
        case SpreadsheetGear.Pattern.CrissCross:
            hatch = HatchCode.ᜬ;
            break;
        default:
            hatch = HatchCode.ᜃ;
            break;
        }
        return hatch;
    }

    /// <summary>
    /// Gives back a MemoryStream over the picture's bytes, or null when there is no image, no data
    /// or any exception, because the catch swallows every error.
    /// </summary>
    internal static System.IO.Stream GetPictureStream(SpreadsheetGear.Shapes.IPictureFormat picture) {
        DrawingContainer.ShapeImpl.PictureFormatImpl format = picture as DrawingContainer.ShapeImpl.PictureFormatImpl;
        format.VerifyShape();
        DrawingContainer.CachedImage image = format.GetPictureData();
        if (image != null) {
            try {
                byte[] data = image.ᜁ();
                if (data != null) {
                    System.IO.Stream stream = new System.IO.MemoryStream(data);
                    DrawingContainer.ImageKind kind = image.ᜂ();
                    if (kind == DrawingContainer.ImageKind.Value2 || kind == DrawingContainer.ImageKind.Value3) {
                        // When the byte at index 56 of the array from image.ᜀ() is zero, the two
                        // leading bytes are skipped. The rest is then read through a decompressor
                        // limited to data.Length - 2 bytes.
                        if (image.ᜀ()[56] == 0) {
                            stream.ReadByte();
                            stream.ReadByte();
                            stream = LimitedDeflateStream.CreateDecompressor(stream, false, -1L, data.Length - 2);
                        }
                    }
                    return stream;
                }
            } catch {
            }
        }
        return null;
    }

    internal static SpreadsheetGear.Color GetInteriorColor(SpreadsheetGear.IInterior interior) {
        // A ColorIndex of -1 selects DefaultInteriorColor; GetPatternColor uses PatternColorIndex
        // the same way.
        if (interior.ColorIndex == -1) {
            return DefaultInteriorColor;
        }
        return interior.Color;
    }

    internal static SpreadsheetGear.Color GetPatternColor(SpreadsheetGear.IInterior interior) {
        if (interior.PatternColorIndex == -1) {
            return DefaultPatternColor;
        }
        return interior.PatternColor;
    }

    internal static int GetSpacingTen(TextMetrics metrics) {
        return metrics.PointsToPixelsX(10d);
    }

    internal static int GetSpacingOne(TextMetrics metrics) {
        // The result is at least 2 pixels, so a conversion that rounds one point to 0 or 1 pixel
        // still gives 2.
        int spacing = metrics.PointsToPixelsX(1d);
        spacing = System.Math.Max(2, spacing);
        return spacing;
    }

    internal static void GetTextFrameRuns(SpreadsheetGear.Shapes.ITextFrame textFrame, out CharBuffer text, out CharBuffer.NumberSection[] runs) {
        (textFrame as ShapeTextFrame).GetShape(0).ᜀ(out text, out runs);
    }

    /// <summary>
    /// A missing cell gives null runs. For an existing cell, when the first section's ᜁ() is above
    /// zero, a leading section built from position 0 and the cell's font from bqn is put in front.
    /// For example, 3 sections become an array of 4, with the originals at indexes 1 to 3.
    /// </summary>
    internal static void GetCellRuns(Worksheet2 sheet, int row, int column, out CharBuffer.NumberSection[] runs) {
        Calculation2.CellValueRef info = default(Calculation2.CellValueRef);
        if (sheet.TryGetCell(row, column, ref info)) {
            runs = sheet.GetNumberSections(row, column);
            if (runs != null) {
                int count = runs.Length;
                if (count > 0 && runs[0].ᜁ() > 0) {
                    FontSpec font = sheet.bqn(row, column);
                    CharBuffer.NumberSection[] withCellRun = new CharBuffer.NumberSection[count + 1];
                    ArrayHelper.CopyArrayRange(runs, 0, withCellRun, 1, count);
                    withCellRun[0] = new CharBuffer.NumberSection(0, font);
                    runs = withCellRun;
                }
            }
        } else {
            runs = null;
        }
    }

    /// <summary>
    /// Applies the same prepend rule as GetCellRuns to runs already in hand. Null or empty arrays
    /// are left as they are.
    /// </summary>
    internal static void PrependCellRun(ref CharBuffer.NumberSection[] runs, FontSpec font) {
        if (runs != null) {
            int count = runs.Length;
            if (count > 0 && runs[0].ᜁ() > 0) {
                CharBuffer.NumberSection[] withCellRun = new CharBuffer.NumberSection[count + 1];
                ArrayHelper.CopyArrayRange(runs, 0, withCellRun, 1, count);
                withCellRun[0] = new CharBuffer.NumberSection(0, font);
                runs = withCellRun;
            }
        }
    }

    internal static bool AreDashPatternsEqual(float[] first, float[] second) {
        // Identical references, including two nulls, are equal. Otherwise the arrays must have the
        // same length and the same elements in order.
        if (first == second) {
            return true;
        }
        if (first == null || second == null) {
            return false;
        }
        if (first.Length != second.Length) {
            return false;
        }
        for (int i = 0; i < first.Length; i++) {
            if (first[i] != second[i]) {
                return false;
            }
        }
        return true;
    }

    internal static bool AreFillsEqual(LineFormat first, LineFormat second) {
        // The same reference, including both null, is equal. Otherwise both must be non-null and IsSameAs
        // decides.
        return object.ReferenceEquals(first, second) || first != null && second != null && first.IsSameAs(second);
    }

    /// <summary>
    /// Holds the state for one FitRotatedBox search. Start and Limit are the fixed width and
    /// height. Best is the largest area found so far, and Result receives the size that produced
    /// it.
    /// </summary>
    private sealed class AngleSearch {
        public double Start;
        public double Best;
        public double Limit;
        public RotationState Result;

        /// <summary>
        /// Fixes the width at Start and rotates the candidate height. It returns the negated area,
        /// while keeping the largest positive area in Best and its size in Result.
        /// </summary>
        internal double EvaluateX(double height) {
            double width = Start;
            RotateExtents(Result.Angle, ref width, ref height);
            double area = width * height;
            if (area > Best) {
                Best = area;
                Result.X = width;
                Result.Y = height;
            }
            return -area;
        }

        /// <summary>
        /// Fixes the height at Limit and varies the width, recording the best result the same way
        /// as EvaluateX.
        /// </summary>
        internal double EvaluateY(double width) {
            double height = Limit;
            RotateExtents(Result.Angle, ref width, ref height);
            double area = width * height;
            if (area > Best) {
                Best = area;
                Result.X = width;
                Result.Y = height;
            }
            return -area;
        }
    }

    /// <summary>
    /// The angle is stored as an absolute value. X and Y start as the unfitted size and end as the
    /// fitted one.
    /// </summary>
    private sealed class RotationState {
        public float Angle;
        public double X;
        public double Y;
    }
}

/// <summary>
/// Every method carries Conditional("DEBUG"), so when DEBUG is not defined for the calling code,
/// the call and the evaluation of its arguments are dropped. The Check methods have empty bodies,
/// so they do nothing even in DEBUG builds.
/// </summary>
internal static class DebugTrace {
    [System.Diagnostics.Conditional("DEBUG")]
    internal static void CheckCondition(bool condition) {
    }

    [System.Diagnostics.Conditional("DEBUG")]
    internal static void CheckConditionWithMessage(bool condition, string message) {
    }

    [System.Diagnostics.Conditional("DEBUG")]
    internal static void CheckChart(SpreadsheetGear.Charts.IChart chart) {
    }

    [System.Diagnostics.Conditional("DEBUG")]
    internal static void CheckChartSheet(SpreadsheetGear.IChartSheet chartSheet) {
    }

    [System.Diagnostics.Conditional("DEBUG")]
    internal static void CheckRange(SpreadsheetGear.IRange range) {
    }

    [System.Diagnostics.Conditional("DEBUG")]
    internal static void CheckShape(SpreadsheetGear.Shapes.IShape shape) {
    }

    [System.Diagnostics.Conditional("DEBUG")]
    internal static void CheckShapeRange(SpreadsheetGear.Shapes.IShapeRange shapeRange) {
    }

    [System.Diagnostics.Conditional("DEBUG")]
    internal static void CheckSheet(SpreadsheetGear.ISheet sheet) {
    }

    [System.Diagnostics.Conditional("DEBUG")]
    internal static void CheckWorkbook(SpreadsheetGear.IWorkbook workbook) {
    }

    [System.Diagnostics.Conditional("DEBUG")]
    internal static void CheckWorkbookWindow(SpreadsheetGear.IWorkbookWindowInfo windowInfo) {
    }

    [System.Diagnostics.Conditional("DEBUG")]
    internal static void CheckWorksheet(SpreadsheetGear.IWorksheet worksheet) {
    }

    [System.Diagnostics.Conditional("DEBUG")]
    internal static void CheckWorksheetWindow(SpreadsheetGear.IWorksheetWindowInfo windowInfo) {
    }

    [System.Diagnostics.Conditional("DEBUG")]
    internal static void CheckWorkbookSet(SpreadsheetGear.IWorkbookSet workbookSet) {
    }

    [System.Diagnostics.Conditional("DEBUG")]
    internal static void WriteMessage(string message) {
        // Reaches ConsoleWriter only from callers compiled with DEBUG defined.
        ConsoleWriter.WriteLine(message);
    }
}
