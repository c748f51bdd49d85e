/// <summary>
/// Converts between pixels, points, twentieths of a point, twips and a digit-based width unit for a
/// given zoom and DPI, and measures cell text. Actual drawing and text measurement come from
/// abstract members that a graphics-capable subclass supplies. Configure must run first: it stores
/// the scale factors and measures strings of zeros in the default cell format, giving a digit width
/// and a fixed padding that most conversion methods then read. Cell measurement renders the value
/// into a shared character buffer, then measures it as rich number sections, without a width limit,
/// or as a width-limited and possibly rotated box. The nested fallback subclass reports no
/// graphics, answers Configure's measurements with fixed numbers at 96 DPI, and throws
/// InvalidOperationException from most other operations.
/// </summary>
internal abstract class TextMetricsBase {
    private BuildInfo buildInfo;
    /// <summary>
    /// Created on first use by GetLineCache and set back to null by ReleaseLineCache, so the next
    /// fetch creates a new one.
    /// </summary>
    private Gradient lineCache;
    protected UnitConverter converter;
    /// <summary>
    /// Reused by RepeatLines across calls; each call clears it before appending.
    /// </summary>
    private System.Text.StringBuilder lineBuilder;
    private int columnWidth;
    /// <summary>
    /// Width left over when the digit width is taken away from the measured width of the narrow
    /// zero pattern, in pixels. With the fallback numbers this is about 4.889 in both the single
    /// and the doubled mode.
    /// </summary>
    private double charPadding;
    /// <summary>
    /// Pixel width of one step between the wide and medium zero patterns: one '0', or two in
    /// doubled mode. Fallback numbers give 66.13367 − 58.47807 ≈ 7.656.
    /// </summary>
    private double digitWidth;
    private int rowHeight;
    private bool fontBold;
    private int fontUnderline;
    private int fontSize;
    private bool fontItalic;
    private string fontName;
    private bool fontStrikethrough;
    /// <summary>
    /// When set, every zero pattern is twice as long, so digitWidth covers two zeros;
    /// EstimateTextWidth halves it to compensate.
    /// </summary>
    private bool doubledDigits;
    /// <summary>
    /// Pixels per 1/256 of a digit width (digitWidth × 0.00390625); unitsPerPixel is its
    /// reciprocal.
    /// </summary>
    private double unitWidth;
    private double unitScale;
    private double unitsPerPixel;
    private double pointsPerPixelX;
    private double pixelsPerPointX;
    private double pointsPerPixelY;
    private double pixelsPerPointY;
    private double pixelsPerTwipY;
    private double percentScale;
    private double inverseDigitWidth;
    /// <summary>
    /// Set to the same value as digitWidth; PointsToIndex reads this copy.
    /// </summary>
    private double columnDigitWidth;
    private double dpiX;
    private double dpiY;
    /// <summary>
    /// Zoom percent given to Configure; every pixel factor scales by zoom/100.
    /// </summary>
    private int zoom;
    /// <summary>
    /// The wide and medium patterns differ by one zero, so subtracting their measured widths
    /// cancels any fixed overhead and leaves one digit's width.
    /// </summary>
    private const string EightZeros = "00000000";
    private const string SevenZeros = "0000000";
    internal abstract void ApplyHorizontalAlignment(DrawingShapes.AlignmentKind alignment);
    internal abstract Gradient CreateLineCache();
    internal abstract int ResolveNamedColor(SpreadsheetGear.Color.KnownColor color);
    internal abstract int MeasureTextWidth(ElementKind2 kind, CellFormat format);
    internal abstract PictureShape CreatePictureShape(SpreadsheetGear.Shapes.IPictureFormat pictureFormat);
    internal abstract bool TryReadImageSize(byte[] data, out float width, out float height, out float horizontalResolution, out float verticalResolution, out float physicalWidth, out float physicalHeight);
    internal abstract FillSpec CreateDefaultShape();
    internal abstract FillSpec CreateAutoShape(SpreadsheetGear.Shapes.AutoShapeType shapeType);
    internal abstract FillSpec CreateAutoShapeOutlined(SpreadsheetGear.Shapes.AutoShapeType shapeType, bool outlined);
    internal abstract FillSpec CreateShapeOfType(SpreadsheetGear.Shapes.ShapeType shapeType);
    internal abstract void GetPictureCrop(SpreadsheetGear.Shapes.IPictureFormat pictureFormat, out float left, out float top, out float right, out float bottom);
    internal abstract byte[] ConvertImageBytes(byte[] data);
    internal abstract void ApplyPageSetup(SpreadsheetGear.IPageSetup pageSetup);
    internal abstract void ApplyCellFormat(EvaluationContext context, bool doubled, int zoom);
    internal abstract void ApplyChart(SpreadsheetGear.Charts.IChart chart);
    internal abstract void MeasureLabelSize(ElementKind2 kind, string text, CellFormat format, out double width, out double height);
    internal abstract void MeasureTextBox(ElementKind2 kind, string text, CellFormat format, double maxWidth, out double width, out double height);
    internal abstract Extent FormatRichNumber(ElementKind2 kind, CharBuffer.NumberSection[] sections, ref CharBuffer buffer, CellRecord record, double maxWidth);
    internal abstract void ApplyDrawingStyle(DrawingStyle style);
    internal abstract void MeasureTextExtent(ElementKind2 kind, string text, CellFormat format, out double width, out double height);
    [System.Runtime.CompilerServices.SpecialName]
    internal abstract bool IsGraphicsAvailable();
    internal abstract void ApplyShapeStyle(FillSpec fill, BorderStyle border, float weight, bool first, bool second);
    [System.Runtime.CompilerServices.SpecialName]
    internal int ColumnWidth() {
        return columnWidth;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal int RowHeight() {
        return rowHeight;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal double DpiX() {
        return this.dpiX;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal double DpiY() {
        return this.dpiY;
    }
    /// <summary>
    /// Returns eight zeros, or sixteen in doubled mode.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal string ZeroPatternWide() {
        string pattern = TextMetricsBase.EightZeros;
        if (doubledDigits) {
            pattern += TextMetricsBase.EightZeros;
        }
        return pattern;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal string ZeroPatternMedium() {
        string pattern = TextMetricsBase.SevenZeros;
        if (doubledDigits) {
            pattern += TextMetricsBase.SevenZeros;
        }
        return pattern;
    }
    /// <summary>
    /// Returns one zero, or two in doubled mode; its width minus digitWidth gives charPadding.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal string ZeroPatternNarrow() {
        string pattern = "0";
        if (doubledDigits) {
            pattern += "0";
        }
        return pattern;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal double UnitScale() {
        return unitScale;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal double PercentScale() {
        return percentScale;
    }
    /// <summary>
    /// Returns the build info taken from the last non-null context given to Configure; a call with
    /// a null context keeps the earlier value.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal BuildInfo Context() {
        return buildInfo;
    }
    /// <summary>
    /// Returns the zoom percent stored by Configure.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal int Decimals() {
        return this.zoom;
    }
    /// <summary>
    /// Derives every unit factor from the zoom (percent) and the two DPI values, then
    /// measures digit metrics from the context's default cell format. zoom must be nonzero:
    /// zero makes percentScale and the other factors infinite. With zoom 100 and 96 DPI,
    /// pointsPerPixelY is 0.75, pixelsPerPointX is about 1.333, pixelsPerTwipY is about 0.0667 and
    /// unitScale is 0.05.
    /// </summary>
    internal void Configure(EvaluationContext context, bool doubled, int zoom, double dpiX, double dpiY) {
        // The digit metrics are measured only when the context yields a format. With no format,
        // only the font fields below are reset, and digitWidth, charPadding, rowHeight and
        // columnWidth keep their earlier values.
        if (context != null) {
            buildInfo = context.czp;
        }
        doubledDigits = doubled;
        this.zoom = zoom;
        this.dpiX = dpiX;
        this.dpiY = dpiY;
        // All six X and Y factors are zoom-scaled. Halving the zoom to 50 doubles pointsPerPixelX
        // and halves pixelsPerPointX.
        percentScale = 100d / zoom;
        pointsPerPixelY = 72d / dpiY * 100d / zoom;
        pixelsPerPointY = dpiY / 72d * zoom / 100d;
        pixelsPerTwipY = dpiY / 1440d * zoom / 100d;
        unitScale = zoom / 2000d;
        pointsPerPixelX = 72d / dpiX * 100d / zoom;
        pixelsPerPointX = dpiX / 72d * zoom / 100d;
        CellFormat format = context != null ? context.ᜑ() : null;
        if (format != null) {
            // Font fields are cached so that MatchesSettings can tell later whether a format would
            // give the same metrics.
            fontBold = format.ᜍ();
            fontUnderline = format.ᜎ();
            fontSize = format.ᜐ();
            fontItalic = format.ᜑ();
            fontName = format.ftc();
            fontStrikethrough = format.ftg();
            double width, height;
            // Three measurements in this order: wide, then medium to get digitWidth, then narrow,
            // which needs digitWidth to get charPadding.
            this.MeasureLabelSize(ElementKind2.Cell, this.ZeroPatternWide(), format, out width, out height);
            double wideWidth = width;
            this.MeasureLabelSize(ElementKind2.Cell, this.ZeroPatternMedium(), format, out width, out height);
            digitWidth = wideWidth - width;
            this.MeasureLabelSize(ElementKind2.Cell, this.ZeroPatternNarrow(), format, out width, out height);
            charPadding = width - digitWidth;
            unitWidth = 0.00390625 * digitWidth;
            // With digitWidth ≈ 7.656 this is about 33.44 units per pixel, and unitWidth is about
            // 0.0299 pixels per unit.
            unitsPerPixel = 256d / digitWidth;
            inverseDigitWidth = 1d / digitWidth;
            columnDigitWidth = digitWidth;
            // The wide zero pattern's width plus 1.5 points, converted to 1/256-digit units. With
            // the fallback numbers, (66.134 + 2.0) × 33.44 ≈ 2278.
            rowHeight = this.ToGlyphUnits(wideWidth + pixelsPerPointX * 1.5);
            // With the fallback's 289 at 96 DPI and zoom 100, this is round(289 × 0.0667) = 19.
            columnWidth = this.ToColumnUnits(this.MeasureTextWidth(ElementKind2.ᜃ, format));
            return;
        }
        // The defaults used when no format is available.
        fontBold = false;
        fontUnderline = 0;
        fontSize = 11;
        fontItalic = false;
        fontName = "Calibri";
        fontStrikethrough = false;
    }
    /// <summary>
    /// The sheet receives these metrics only after ApplyCellFormat has configured them from the
    /// sheet's evaluation context.
    /// </summary>
    internal void ConfigureFromView(Worksheet2 sheet, bool doubled, int zoom) {
        this.ApplyCellFormat(sheet.dhy(), doubled, zoom);
        sheet.ᜀ(this);
    }
    internal virtual void ReleaseLineCache() {
        if (lineCache != null) {
            lineCache.isb();
            lineCache = null;
        }
    }
    /// <summary>
    /// True only if doubled mode, zoom and all six cached font fields equal the given values.
    /// fontName must already be set, which any Configure call does.
    /// </summary>
    internal bool MatchesSettings(bool doubled, int zoom, CellFormat format) {
        return doubledDigits == doubled && this.zoom == zoom && fontSize == format.ᜐ() && fontName.Equals(format.ftc()) && fontBold == format.ᜍ() && fontUnderline == format.ᜎ() && fontItalic == format.ᜑ() && fontStrikethrough == format.ftg();
    }
    /// <summary>
    /// Angles that are zero, or outside −90..90, are skipped, and so is an extent for which ᜂ() is
    /// true. For example 45 rotates, while 135 and the special value 255 do not.
    /// </summary>
    internal void ApplyRotationIfValid(double angle, ref Extent extent) {
        if (angle != 0d && angle >= -90d && angle <= 90d && !extent.ᜂ()) {
            this.ApplyRotation(angle, ref extent);
        }
    }
    /// <summary>
    /// The converter is first given the angle and then transforms the point in place; these two
    /// calls must stay in this order.
    /// </summary>
    internal void TransformPoint(double angle, ref double x, ref double y) {
        converter.ᜀ(angle);
        converter.ᜁ(ref x, ref y);
    }
    internal void ApplyRotation(double angle, ref Extent extent) {
        extent.ᜀ(ref converter, angle);
    }
    /// <summary>
    /// The numeric result is read from engine.Context.fnc between the two calls on that object that
    /// surround the measurement. The closing frn() call is skipped if measurement throws.
    /// </summary>
    internal void MeasureCell(CellContext context, ref CellContext.yi position, CellRecord record, int maxWidth, out double width, out double height, bool flag) {
        CalculationEngine engine = context.ᜅ();
        engine.Context.fnc.ᝀ();
        BondFunctions.NumericResult result = engine.Context.fnc.ᜍ();
        this.MeasureCellContent(context, ref position, record, result, maxWidth, out width, out height, flag);
        engine.Context.fnc.frn();
    }
    internal virtual void MeasureCellContent(CellContext context, ref CellContext.yi position, CellRecord record, BondFunctions.NumericResult result, int maxWidth, out double width, out double height, bool flag) {
        CellFormat format = record.ᜂ();
        // This placeholder is always replaced by one of the branches below before width and height
        // are read.
        Extent extent = Extent.iui;
        Worksheet2 sheet = context.fco;
        EvaluationContext evaluation = sheet.dhy();
        BuildInfo info = evaluation.czp;
        // The shared buffer in the build info is reset before the value is rendered into it. The
        // text read below comes from this buffer, so it must not be reset again in between.
        info.glb.ᜉ.ᜅ(0);
        CharBuffer.NumberSection[] sections = null;
        int rotation = record.ᜌ();
        context.fcj.ihd[position.fda].ᜀ(context, position.fcy, result, flag);
        // If result.ᜨ() is true nothing is rendered, and the empty buffer is measured as text.
        if (!result.ᜨ()) {
            NumberFormat2.RenderOptions options = default(NumberFormat2.RenderOptions);
            if (evaluation.Date1904) {
                options |= NumberFormat2.RenderOptions.Date1904;
            }
            // Rotation 255 selects the Trailing option and, further down, measurement without a
            // width limit. Every other value selects Leading and a measurement bounded by
            // maxWidth.
            if (rotation != 255) {
                options |= NumberFormat2.RenderOptions.Leading;
            } else {
                options |= NumberFormat2.RenderOptions.Trailing;
            }
            record.ᜃ().RenderValue(evaluation, result, ref info.glb, options, 10, sheet.dhx().DisplayZeros);
            if (result.ᜮ()) {
                sections = context.fcj.ihd[position.fda].ᜁ(context, position.fcy);
                // Sections are dropped when the buffer check against result.elt fails, so plain
                // text is measured instead.
                if (sections != null && !info.glb.ᜉ.ᜆ(ref result.elt)) {
                    sections = null;
                }
            }
        }
        // An empty sections array falls through to plain text measurement, the same as null.
        if (sections != null && sections.Length != 0) {
            extent = this.FormatRichNumber(ElementKind2.Cell, sections, ref info.glb.ᜉ, record, maxWidth);
        } else {
            string text = info.glb.ᜉ.ToString();
            if (rotation == 255) {
                extent = this.MeasureExtent(ElementKind2.Cell, text, format);
            } else {
                extent = this.MeasureBoxExtent(ElementKind2.Cell, text, format, (double)maxWidth);
                this.ApplyRotationIfValid((double)rotation, ref extent);
            }
        }
        width = extent.ᜀ();
        height = extent.ᜁ();
    }
    /// <summary>
    /// A null fill returns the shared BorderSet.ise instead of a new object.
    /// </summary>
    internal BorderSet CreateStyledBorder(FillSpec fill, bool first, bool second) {
        if (fill != null) {
            return new BorderSet(fill, first, second);
        }
        return BorderSet.ise;
    }
    internal BorderSet CreateStyledBorderPair(FillSpec fill, FillSpec other, bool flag) {
        if (fill != null) {
            return new BorderSet(fill, other, flag);
        }
        return BorderSet.ise;
    }
    /// <summary>
    /// Each fetch calls isc() on the cache, including the first one right after it is created.
    /// </summary>
    internal Gradient GetLineCache() {
        if (lineCache == null) {
            lineCache = this.CreateLineCache();
        }
        lineCache.isc();
        return lineCache;
    }
    /// <summary>
    /// Shares the single cached instance, so a later call with other arguments changes the object
    /// an earlier caller holds.
    /// </summary>
    internal Gradient GetLineCacheFor(double angle, RectF bounds) {
        Gradient cache = this.GetLineCache();
        cache.ᜀ(angle, bounds);
        return cache;
    }
    /// <summary>
    /// Joins the first count characters of text, each followed by CRLF except the last unless
    /// trailingBreak is set. For example ("abc", 3, false) gives "a\r\nb\r\nc". When count is zero
    /// or less, text is returned unchanged. count must not be more than text.Length, or indexing
    /// throws.
    /// </summary>
    internal string RepeatLines(string text, int count, bool trailingBreak) {
        if (count > 0) {
            int maxCapacity = int.MaxValue;
            int capacity = count * 2;
            if (capacity > maxCapacity) {
                capacity = maxCapacity;
                count = capacity / 2;
            }
            if (lineBuilder == null) {
                lineBuilder = new System.Text.StringBuilder(capacity, maxCapacity);
            }
            if (lineBuilder.Capacity < capacity) {
                lineBuilder.Capacity = capacity;
            }
            // Clearing the length lets the builder's storage be reused between calls.
            lineBuilder.Length = 0;
            for (int index = 0; index < count; index++) {
                lineBuilder.Append(text[index]);
                if (trailingBreak || index < count - 1) {
                    lineBuilder.Append("\r\n");
                }
            }
            text = lineBuilder.ToString();
        }
        return text;
    }
    private Extent MeasureBoxExtent(ElementKind2 kind, string text, CellFormat format, double maxWidth) {
        double width, height;
        this.MeasureTextBox(kind, text, format, maxWidth, out width, out height);
        return new Extent(width, height);
    }
    private Extent MeasureExtent(ElementKind2 kind, string text, CellFormat format) {
        double width, height;
        this.MeasureTextExtent(kind, text, format, out width, out height);
        return new Extent(width, height);
    }
    /// <summary>
    /// Converts 1/256-digit units to pixels, rounding to the nearest integer.
    /// </summary>
    internal int ScaleToUnits(int value) {
        return (int)System.Math.Round(value * unitWidth);
    }
    internal double ScaleUnits(double value) {
        return value * unitWidth;
    }
    /// <summary>
    /// Picks a digit count from thresholds: below 999 gives 3, 999 gives 4, and up to 7 from
    /// 999999. For value 1000 at fallback metrics this is 4 × 7.656 + 4.889 ≈ 35.51, which rounds
    /// up to 36. Doubled mode gives the same result because digitWidth holds two zeros there.
    /// </summary>
    internal int EstimateTextWidth(int value) {
        int digits = 3;
        if (value >= 999) {
            digits = 4;
            if (value >= 9999) {
                digits = 5;
                if (value >= 99999) {
                    digits = 6;
                    if (value >= 999999) {
                        digits = 7;
                    }
                }
            }
        }
        double width = digits * digitWidth;
        if (doubledDigits) {
            width *= 0.5;
        }
        return (int)System.Math.Ceiling(width + charPadding);
    }
    /// <summary>
    /// Both offsets are measured from the start of index, and casting to int truncates them toward
    /// zero.
    /// </summary>
    internal void GetCellOffsets(Worksheet2 sheet, int index, double start, double end, out int startOffset, out int endOffset) {
        double origin = this.SumWidthTo(sheet, index);
        startOffset = (int)(this.SumFractionalWidth(sheet, start) - origin);
        endOffset = (int)(this.SumFractionalWidth(sheet, end) - origin);
    }
    internal int GetCellOffset(Worksheet2 sheet, int index, double position) {
        double origin = this.SumWidthTo(sheet, index);
        return (int)(this.SumFractionalWidth(sheet, position) - origin);
    }
    internal void GetCellOffsetsAlt(Worksheet2 sheet, int index, double start, double end, out int startOffset, out int endOffset) {
        double origin = this.SumWidthToAlt(sheet, index);
        startOffset = (int)(this.SumFractionalWidthAlt(sheet, start) - origin);
        endOffset = (int)(this.SumFractionalWidthAlt(sheet, end) - origin);
    }
    internal int GetCellOffsetAlt(Worksheet2 sheet, int index, double position) {
        double origin = this.SumWidthToAlt(sheet, index);
        return (int)(this.SumFractionalWidthAlt(sheet, position) - origin);
    }
    /// <summary>
    /// Splits position into a whole part and a fraction. For 3.5, the sheet's ᜂ result over 0..2 is
    /// added to round(ᜄ at 3 × 0.5). A whole part of zero skips the first term, and a zero fraction
    /// skips the second.
    /// </summary>
    internal double SumFractionalWidth(Worksheet2 sheet, double position) {
        int whole = (int)position;
        position -= whole;
        double total = 0d;
        if (whole != 0) {
            MetricsProvider.ᜇ(whole - 1);
            total = sheet.ᜂ(this, 0, whole - 1);
        }
        if (position != 0d) {
            MetricsProvider.ᜇ(whole);
            total += System.Math.Round(sheet.ᜄ(this, whole) * position);
        }
        return total;
    }
    /// <summary>
    /// Index 0 gives 0 without calling the sheet.
    /// </summary>
    internal double SumWidthTo(Worksheet2 sheet, int index) {
        return index != 0 ? sheet.ᜂ(this, 0, index - 1) : 0;
    }
    /// <summary>
    /// Same split as SumFractionalWidth, but it uses the sheet's ᜀ overloads and MetricsProvider.ᜊ.
    /// </summary>
    internal double SumFractionalWidthAlt(Worksheet2 sheet, double position) {
        int whole = (int)position;
        position -= whole;
        double total = 0d;
        if (whole != 0) {
            MetricsProvider.ᜊ(whole - 1);
            total = sheet.ᜀ(this, 0, whole - 1);
        }
        if (position != 0d) {
            MetricsProvider.ᜊ(whole);
            total += System.Math.Round(sheet.ᜀ(this, whole) * position);
        }
        return total;
    }
    internal double SumWidthToAlt(Worksheet2 sheet, int index) {
        return index != 0 ? sheet.ᜀ(this, 0, index - 1) : 0;
    }
    internal double GetWidthAt(Worksheet2 sheet, double position) {
        return sheet.ᜀ(this, position);
    }
    /// <summary>
    /// Adds the Alt-based origin of index to offset before looking up the width.
    /// </summary>
    internal double GetWidthOffset(Worksheet2 sheet, int index, double offset) {
        return this.GetWidthAt(sheet, offset + this.SumWidthToAlt(sheet, index));
    }
    internal double GetHeightAt(Worksheet2 sheet, double position) {
        return sheet.ᜂ(this, position);
    }
    /// <summary>
    /// Uses the non-Alt origin, matching GetHeightAt.
    /// </summary>
    internal double GetHeightOffset(Worksheet2 sheet, int index, double offset) {
        return this.GetHeightAt(sheet, offset + this.SumWidthTo(sheet, index));
    }
    /// <summary>
    /// Converts 1/256-digit units to pixels and then to points.
    /// </summary>
    internal double ToTwipsWidth(int value) {
        return value * unitWidth * pointsPerPixelX;
    }
    /// <summary>
    /// Turns 1/256-digit units into a character count. Padding and one point of pixels are taken
    /// off, the rest is divided by digitWidth, and the result is rounded to two decimals. Under the
    /// fallback metrics, 2560 gives (76.56 − 6.22) / 7.656 ≈ 9.19. A width at or below the padding
    /// gives 0.
    /// </summary>
    internal double ExcessWidth(int value) {
        double width = value * unitWidth;
        if (width > charPadding + pixelsPerPointX) {
            return System.Math.Round((width - (charPadding + pixelsPerPointX)) * inverseDigitWidth, 2);
        }
        return 0d;
    }
    /// <summary>
    /// Converts pixels to 1/256-digit units.
    /// </summary>
    internal int ToGlyphUnits(double value) {
        return (int)System.Math.Round(value * unitsPerPixel);
    }
    internal int ToTwentiethsHeight(int value) {
        return (int)System.Math.Round(value * pointsPerPixelX * 20d);
    }
    internal int ToTwentiethsWidth(int value) {
        return (int)System.Math.Round(value * pointsPerPixelY * 20d);
    }
    internal int ToTwentiethsWidthExact(double value) {
        return (int)System.Math.Round(value * pointsPerPixelY * 20d);
    }
    /// <summary>
    /// Converts points to pixels, rounds to whole pixels, and converts back to twentieths of a
    /// point. At 96 DPI and zoom 100, 10 points gives 13 pixels, then 9.75 points, then 195.
    /// </summary>
    internal int ToRoundedTwentieths(double value) {
        return (int)System.Math.Round(System.Math.Round(value * pixelsPerPointX) * pointsPerPixelX * 20d);
    }
    internal int ToRoundedTwentiethsHeight(double value) {
        return (int)System.Math.Round(System.Math.Round(value * pixelsPerPointY) * pointsPerPixelY * 20d);
    }
    /// <summary>
    /// Multiplies by 0.05 and pixelsPerPointX, which turns twentieths of a point into pixels: 195
    /// gives 13.
    /// </summary>
    internal int ToMarginUnits(int value) {
        return (int)System.Math.Round(value * 0.05 * pixelsPerPointX);
    }
    /// <summary>
    /// Scales by pixelsPerTwipY and rounds; 289 gives 19 at 96 DPI and zoom 100.
    /// </summary>
    internal int ToColumnUnits(int value) {
        return (int)System.Math.Round(value * pixelsPerTwipY);
    }
    /// <summary>
    /// Divides twentieths of a point by 20 to give points: 195 gives 9.75.
    /// </summary>
    internal double IndexToPoints(int value) {
        return value * 0.05;
    }
    internal double IndexToPointsAlt(int value) {
        return value * 0.05;
    }
    /// <summary>
    /// Inverse of ExcessWidth: characters become pixels (adding padding and one point), then
    /// 1/256-digit units. The result is capped at 65535, and zero maps straight to 0.
    /// </summary>
    internal int PointsToIndex(double value) {
        if (value != 0d) {
            return (int)System.Math.Min(System.Math.Round((value * columnDigitWidth + (charPadding + pixelsPerPointX)) * unitsPerPixel), 65535d);
        }
        return 0;
    }
    /// <summary>
    /// Pixels to twentieths and then to points: 13 pixels gives 195, then 9.75.
    /// </summary>
    internal double ChainedPoints(int value) {
        return this.IndexToPoints(this.ToTwentiethsHeight(value));
    }
    internal double ChainedPointsAlt(int value) {
        return this.IndexToPointsAlt(this.ToTwentiethsWidth(value));
    }
    /// <summary>
    /// Pixels to 1/256-digit units, and those to characters through ExcessWidth.
    /// </summary>
    internal double ChainedTwips(int value) {
        return this.ExcessWidth(this.ToGlyphUnits((double)value));
    }
    /// <summary>
    /// Points rounded to whole pixels, then back to pixels: 10 points gives 195 and then 13.
    /// </summary>
    internal int PointsToMarginUnits(double value) {
        return this.ToMarginUnits(this.ToRoundedTwentieths(value));
    }
    internal int PointsToColumnUnits(double value) {
        return this.ToColumnUnits(this.ToRoundedTwentiethsHeight(value));
    }
    protected TextMetricsBase() {
    }
    /// <summary>
    /// Stands in when no graphics support is available. It gives Configure fixed measurements and
    /// throws from the other operations except TryReadImageSize, ResolveNamedColor and
    /// IsGraphicsAvailable.
    /// </summary>
    internal class FallbackTextMetrics : TextMetricsBase {
        /// <summary>
        /// True only while ApplyCellFormat runs Configure. Only during that window do
        /// MeasureLabelSize and MeasureTextWidth return their fixed numbers instead of throwing.
        /// </summary>
        private bool measuringDefaults;
        internal override void ApplyHorizontalAlignment(DrawingShapes.AlignmentKind alignment) {
            // Two alignment kinds are accepted without effect; any other kind throws.
            if (alignment != DrawingShapes.AlignmentKind.ᜅ && alignment != DrawingShapes.AlignmentKind.ᜆ) {
                this.ThrowGraphicsUnavailable();
            }
        }
        internal override Gradient CreateLineCache() {
            this.ThrowGraphicsUnavailable();
            return null;
        }
        /// <summary>
        /// Returns fixed packed color integers for the listed names. Transparent and any value not
        /// listed share the default branch.
        /// </summary>
        internal override int ResolveNamedColor(SpreadsheetGear.Color.KnownColor color) {
            switch (color) {
            case SpreadsheetGear.Color.KnownColor.Black:
                return -16777216;
            case SpreadsheetGear.Color.KnownColor.Blue:
                return -16776961;
            case SpreadsheetGear.Color.KnownColor.Brown:
                return -5952982;
            case SpreadsheetGear.Color.KnownColor.Cyan:
                return -16711681;
            case SpreadsheetGear.Color.KnownColor.DarkGray:
                return -5658199;
            case SpreadsheetGear.Color.KnownColor.Gray:
                return -8355712;
            case SpreadsheetGear.Color.KnownColor.Green:
                return -16744448;
            case SpreadsheetGear.Color.KnownColor.LightGray:
                return -2894893;
            case SpreadsheetGear.Color.KnownColor.Lime:
                return -16711936;
            case SpreadsheetGear.Color.KnownColor.Magenta:
                return -65281;
            case SpreadsheetGear.Color.KnownColor.Orange:
                return -23296;
            case SpreadsheetGear.Color.KnownColor.Purple:
                return -8388480;
            case SpreadsheetGear.Color.KnownColor.Red:
                return -65536;
            case SpreadsheetGear.Color.KnownColor.White:
                return -1;
            case SpreadsheetGear.Color.KnownColor.Yellow:
                return -256;
            case SpreadsheetGear.Color.KnownColor.ActiveCaption:
                return -8388480;
            case SpreadsheetGear.Color.KnownColor.ActiveCaptionText:
                return -1;
            case SpreadsheetGear.Color.KnownColor.ButtonFace:
                return -16777216;
            case SpreadsheetGear.Color.KnownColor.ButtonHighlight:
                return -4144960;
            case SpreadsheetGear.Color.KnownColor.ButtonShadow:
                return -8355712;
            case SpreadsheetGear.Color.KnownColor.Control:
                return -16777216;
            case SpreadsheetGear.Color.KnownColor.ControlDark:
                return -8355712;
            case SpreadsheetGear.Color.KnownColor.ControlLight:
                return -1;
            case SpreadsheetGear.Color.KnownColor.ControlLightLight:
                return -4144960;
            case SpreadsheetGear.Color.KnownColor.ControlText:
                return -1;
            case SpreadsheetGear.Color.KnownColor.GrayText:
                return -16711936;
            case SpreadsheetGear.Color.KnownColor.Highlight:
                return -8388480;
            case SpreadsheetGear.Color.KnownColor.HighlightText:
                return -1;
            case SpreadsheetGear.Color.KnownColor.InactiveCaption:
                return -16744448;
            case SpreadsheetGear.Color.KnownColor.InactiveCaptionText:
                return -1;
            case SpreadsheetGear.Color.KnownColor.Info:
                return -16777216;
            case SpreadsheetGear.Color.KnownColor.InfoText:
                return -1;
            case SpreadsheetGear.Color.KnownColor.Menu:
                return -16777216;
            case SpreadsheetGear.Color.KnownColor.MenuText:
                return -1;
            case SpreadsheetGear.Color.KnownColor.ScrollBar:
                return -16777216;
            case SpreadsheetGear.Color.KnownColor.Window:
                return -1;
            case SpreadsheetGear.Color.KnownColor.WindowFrame:
                return -1;
            case SpreadsheetGear.Color.KnownColor.WindowText:
                return -16777216;
            case SpreadsheetGear.Color.KnownColor.Transparent:
            default:
                return 16777215;
            }
        }
        internal override void MeasureCellContent(CellContext context, ref CellContext.yi position, CellRecord record, BondFunctions.NumericResult result, int maxWidth, out double width, out double height, bool flag) {
            width = height = 0d;
            this.ThrowGraphicsUnavailable();
        }
        /// <summary>
        /// Returns 289 for ᜃ and 299 for every other kind, but only during default measurement.
        /// Configure's columnWidth step relies on this.
        /// </summary>
        internal override int MeasureTextWidth(ElementKind2 kind, CellFormat format) {
            if (this.IsMeasuringDefaults()) {
                switch (kind) {
                case ElementKind2.ᜃ:
                    return 289;
                case ElementKind2.Cell:
                default:
                    return 299;
                }
            }
            this.ThrowGraphicsUnavailable();
            return 0;
        }
        internal override PictureShape CreatePictureShape(SpreadsheetGear.Shapes.IPictureFormat pictureFormat) {
            this.ThrowGraphicsUnavailable();
            return null;
        }
        /// <summary>
        /// Reports failure with zeroed outputs instead of throwing, so callers can go on without
        /// image sizes.
        /// </summary>
        internal override bool TryReadImageSize(byte[] data, out float width, out float height, out float horizontalResolution, out float verticalResolution, out float physicalWidth, out float physicalHeight) {
            width = height = horizontalResolution = verticalResolution = physicalWidth = physicalHeight = 0f;
            return false;
        }
        internal override FillSpec CreateDefaultShape() {
            this.ThrowGraphicsUnavailable();
            return null;
        }
        internal override FillSpec CreateAutoShape(SpreadsheetGear.Shapes.AutoShapeType shapeType) {
            this.ThrowGraphicsUnavailable();
            return null;
        }
        internal override FillSpec CreateAutoShapeOutlined(SpreadsheetGear.Shapes.AutoShapeType shapeType, bool outlined) {
            this.ThrowGraphicsUnavailable();
            return null;
        }
        internal override FillSpec CreateShapeOfType(SpreadsheetGear.Shapes.ShapeType shapeType) {
            this.ThrowGraphicsUnavailable();
            return null;
        }
        internal override void GetPictureCrop(SpreadsheetGear.Shapes.IPictureFormat pictureFormat, out float left, out float top, out float right, out float bottom) {
            left = top = right = bottom = 0f;
            this.ThrowGraphicsUnavailable();
        }
        internal override byte[] ConvertImageBytes(byte[] data) {
            this.ThrowGraphicsUnavailable();
            return null;
        }
        internal override void ApplyPageSetup(SpreadsheetGear.IPageSetup pageSetup) {
            this.ThrowGraphicsUnavailable();
        }
        /// <summary>
        /// Fixes both DPI values at 96 and enables the fixed measurements only for the length of
        /// Configure.
        /// </summary>
        internal override void ApplyCellFormat(EvaluationContext context, bool doubled, int zoom) {
            this.SetMeasuringDefaults(true);
            this.Configure(context, doubled, zoom, 96d, 96d);
            this.SetMeasuringDefaults(false);
        }
        internal override void ApplyChart(SpreadsheetGear.Charts.IChart chart) {
            this.ThrowGraphicsUnavailable();
        }
        /// <summary>
        /// Matches text against the current zero patterns, so doubled mode must already be set,
        /// which Configure does first. Any other text gets the narrow width. The height is a single
        /// constant for all three patterns.
        /// </summary>
        internal override void MeasureLabelSize(ElementKind2 kind, string text, CellFormat format, out double width, out double height) {
            if (this.IsMeasuringDefaults()) {
                if (string.Equals(text, this.ZeroPatternWide())) {
                    width = doubledDigits ? 127.37849 : 66.13367;
                } else if (string.Equals(text, this.ZeroPatternMedium())) {
                    width = doubledDigits ? 112.06725 : 58.47807;
                } else {
                    width = doubledDigits ? 20.20008 : 12.54449;
                }
                height = 19.73697;
                return;
            }
            width = height = 0d;
            this.ThrowGraphicsUnavailable();
        }
        internal override void MeasureTextBox(ElementKind2 kind, string text, CellFormat format, double maxWidth, out double width, out double height) {
            width = height = 0d;
            this.ThrowGraphicsUnavailable();
        }
        internal override Extent FormatRichNumber(ElementKind2 kind, CharBuffer.NumberSection[] sections, ref CharBuffer buffer, CellRecord record, double maxWidth) {
            this.ThrowGraphicsUnavailable();
            return Extent.iui;
        }
        internal override void ApplyDrawingStyle(DrawingStyle style) {
            this.ThrowGraphicsUnavailable();
        }
        internal override void MeasureTextExtent(ElementKind2 kind, string text, CellFormat format, out double width, out double height) {
            width = height = 0d;
            this.ThrowGraphicsUnavailable();
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal override bool IsGraphicsAvailable() {
            return false;
        }
        internal override void ApplyShapeStyle(FillSpec fill, BorderStyle border, float weight, bool first, bool second) {
            this.ThrowGraphicsUnavailable();
        }
        [System.Runtime.CompilerServices.SpecialName]
        private bool IsMeasuringDefaults() {
            return measuringDefaults;
        }
        [System.Runtime.CompilerServices.SpecialName]
        private void SetMeasuringDefaults(bool value) {
            measuringDefaults = value;
        }
        /// <summary>
        /// Always throws, so the return values that follow its calls are never reached.
        /// </summary>
        private void ThrowGraphicsUnavailable() {
            throw new System.InvalidOperationException("Unable to load MinoDex.Drawing.dll or MinoDex.Windows.WPF.dll which contain graphics capabilities needed for the current operation.  Add a reference to one of these to your project.  If you still get this exception (common in libraries) try adding a dummy reference such as \"internal static SpreadsheetGear.Drawing.Color _dummyReference;\" for MinoDex.Drawing.dll or \"internal static SpreadsheetGear.Windows.Media.Image _dummyReference = null;\" for MinoDex.Windows.WPF.dll.");
        }
        public FallbackTextMetrics() {
        }
    }
}
