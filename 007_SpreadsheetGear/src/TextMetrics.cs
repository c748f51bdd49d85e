/*
 * Converts lengths between points, twips, whole pixels at a given resolution and zoom, and fixed
 * units of 1/256 of a measured digit width, and measures cell text for layout. Configure must run
 * before the conversions are used. It derives the zoom and resolution factors, and when a font is
 * available it measures strings of zeros to find the digit width and padding that the column
 * conversions depend on. Subclasses do the actual text measurement, styling and shape and image
 * creation through the abstract members, which the concrete helpers here combine. The layout
 * object, the corner array and the StringBuilder are cached on the instance, so anything returned
 * from them is overwritten by later calls.
 */
using System;
using System.Text;
using SpreadsheetGear.Shapes;

internal abstract class TextMetrics
{
    /// <summary>
    /// Set from the item passed to Configure; it keeps its previous value when that item is null.
    /// </summary>
    private CalcEngine engine;
    private ShapeData layout;
    /// <summary>
    /// Four-entry buffer that TransformCorners reuses; callers get this shared array back, not a
    /// copy.
    /// </summary>
    private Offset[] corners;
    /// <summary>
    /// Transform that ScaleCoordinates and RotateLayout hand to other code; it is protected, so a
    /// subclass may be expected to set it.
    /// </summary>
    protected ᜄ scaleTransform;
    /// <summary>
    /// Reused by WrapLines so that repeated wrapping does not allocate a new builder each time.
    /// </summary>
    private System.Text.StringBuilder wrapBuilder;
    private int labelWidth;
    /// <summary>
    /// Width of the single-zero string minus one digit width, i.e. the extra space a text run takes
    /// beyond its digits; Configure sets it.
    /// </summary>
    private double digitPadding;
    /// <summary>
    /// Width of one digit, taken as the difference between the eight-zero and seven-zero
    /// measurements. When wideDigits is set, both strings are doubled, so this holds two digit
    /// widths.
    /// </summary>
    private double digitWidth;
    private int leftInset;
    private bool fontBold;
    private int fontCharSet;
    private int fontSize;
    private bool fontItalic;
    private string fontName;
    private bool fontStrikeout;
    /// <summary>
    /// Doubles every zero string used for measuring; GetNumberWidth halves the width again to make
    /// up for it.
    /// </summary>
    private bool wideDigits;
    private double fixedToPixels;
    private double fixedToPoints;
    private double baseScaleY;
    private double baseScale;
    private double pixelsToFixed;
    private double pointsToFixed;
    private double inverseBaseScale;
    /// <summary>
    /// The four pixel and point factors below fold in zoom. At 96 dpi and 100% zoom,
    /// pointsToPixelsX is 96/72 = 1.333 and pixelsToPointsX is 0.75.
    /// </summary>
    private double pixelsToPointsX;
    private double pointsToPixelsX;
    private double pixelsToPointsY;
    private double pointsToPixelsY;
    private double twipsToPixelsY;
    private double percentScale;
    private double inverseDigitWidth;
    private double columnDigitWidth;
    private double resolutionX;
    private double resolutionY;
    private int zoomPercent;
    /// <summary>
    /// Zero strings whose measured widths differ by exactly one digit (eight minus seven), plus a
    /// single digit for the padding.
    /// </summary>
    private const string EightZeros = "00000000";
    private const string SevenZeros = "0000000";
    private const string OneZero = "0";

    internal abstract void ApplyFormatting(DrawingContainer.ImageKind kind);
    internal abstract ShapeData CreateLayout();
    internal abstract int GetColorIndex(SpreadsheetGear.Color.KnownColor color);
    internal abstract int GetTextWidth(ElementKind kind, FontSpec font);
    internal abstract IImageHandle CreatePictureFill(IPictureFormat picture);
    internal abstract bool TryReadImageBounds(byte[] data, out float left, out float top, out float width, out float height, out float horizontalResolution, out float verticalResolution);
    internal abstract GeometryHandle CreateShape();
    internal abstract GeometryHandle CreateAutoShape(AutoShapeType type);
    internal abstract GeometryHandle CreateAutoShapeOriented(AutoShapeType type, bool flipped);
    internal abstract GeometryHandle CreateShapeOfType(ShapeType type);
    internal abstract void GetPictureCrop(IPictureFormat picture, out float left, out float top, out float right, out float bottom);
    internal abstract byte[] TransformImageBytes(byte[] data);
    internal abstract void ApplyPageSetup(SpreadsheetGear.IPageSetup pageSetup);
    internal abstract void ApplyWorkbookItem(EvaluationContext item, bool wide, int zoom);
    internal abstract void ApplyChart(SpreadsheetGear.Charts.IChart chart);
    internal abstract void MeasureText(ElementKind kind, string text, FontSpec font, out double width, out double height);
    internal abstract void MeasureTextAtWidth(ElementKind kind, string text, FontSpec font, double maxWidth, out double width, out double height);
    internal abstract TextSize MeasureRichText(ElementKind kind, CharBuffer.NumberSection[] runs, ref CharBuffer state, CellRecord cell, double maxWidth);
    internal abstract void ApplyLineStyle(CenterableCell cell);
    internal abstract void MeasureTextExtent(ElementKind kind, string text, FontSpec font, out double width, out double height);
    internal abstract bool IsAutoSized();
    internal abstract void ApplyShapeStyle(GeometryHandle shape, CellBounds bounds, float scale, bool fill, bool outline);

    internal int LabelWidth() { return this.labelWidth; }

    internal int LeftInset() { return this.leftInset; }

    /// <summary>
    /// The horizontal resolution given to Configure.
    /// </summary>
    internal double OriginWidth() { return this.resolutionX; }

    internal double OriginHeight() { return this.resolutionY; }

    /// <summary>
    /// Eight zeros, or sixteen when wideDigits is set; the medium and short formats below follow
    /// the same doubling rule.
    /// </summary>
    internal string ExtendedZeroFormat() { string ascii_format = EightZeros; if(this.wideDigits) ascii_format += EightZeros; return ascii_format; }

    internal string MediumZeroFormat() { string ascii_format = SevenZeros; if(this.wideDigits) ascii_format += SevenZeros; return ascii_format; }

    internal string ShortZeroFormat() { string ascii_format = OneZero; if(this.wideDigits) ascii_format += OneZero; return ascii_format; }

    internal double BaseScale() { return this.baseScale; }

    internal double PercentScale() { return this.percentScale; }

    internal CalcEngine Workbook() { return this.engine; }

    internal int Dpi() { return this.zoomPercent; }

    internal int GetZoom() { return this.zoomPercent; }

    /// <summary>
    /// The token a run capture made by this measurer keeps: the measurer itself.
    /// </summary>
    internal object GetOwnerToken() { return this; }

    /// <summary>
    /// Zoom must be nonzero, because several factors divide by it. Example at 100% zoom and 96 dpi
    /// vertical: percentScale = 1, pixelsToPointsY = 0.75, twipsToPixelsY = 96/1440 ≈ 0.0667 (1440
    /// twips per inch), and inverseBaseScale is 2000/zoom = 20.
    /// </summary>
    internal void Configure(EvaluationContext item, bool wide, int zoom, double horizontalResolution, double verticalResolution)
    {
        if (item != null) this.engine = item.czp;
        this.wideDigits = wide;
        this.zoomPercent = zoom;
        this.resolutionX = horizontalResolution;
        this.resolutionY = verticalResolution;
        this.percentScale = 100.0 / zoom;
        this.pixelsToPointsY = 72.0 / verticalResolution * 100.0 / zoom;
        this.pointsToPixelsY = verticalResolution / 72.0 * zoom / 100.0;
        this.twipsToPixelsY = verticalResolution / 1440.0 * zoom / 100.0;
        this.baseScale = zoom / 2000.0;
        this.baseScaleY = BaseScale() * verticalResolution / 72.0;
        this.inverseBaseScale = 2000.0 / zoom;
        this.pixelsToPointsX = 72.0 / horizontalResolution * 100.0 / zoom;
        this.pointsToPixelsX = horizontalResolution / 72.0 * zoom / 100.0;

        // Only this branch sets the digit-based fields. The else branch resets only the font
        // fields and leaves the digit metrics as they were.
        FontSpec fmtr = (item != null) ? item.ᜑ() : null;
        if (fmtr != null)
        {
            fontBold = fmtr.ᜍ();
            fontCharSet = fmtr.ᜎ();
            fontSize = fmtr.FontSizeTwips();
            fontItalic = fmtr.ᜑ();
            fontName = fmtr.FontName();
            fontStrikeout = fmtr.hsj();
            double width, height;
            // Example: if eight zeros measure 56 px, seven zeros 49 px and one zero 12 px, then
            // digitWidth = 7 and digitPadding = 5. Fixed units then run 256 per 7 px, so
            // fixedToPixels = 7/256.
            this.MeasureText(ElementKind.CellText, ExtendedZeroFormat(), fmtr, out width, out height);
            double eightDigits = width;
            this.MeasureText(ElementKind.CellText, MediumZeroFormat(), fmtr, out width, out height);
            digitWidth = eightDigits - width;
            this.MeasureText(ElementKind.CellText, ShortZeroFormat(), fmtr, out width, out height);
            digitPadding = width - digitWidth;
            fixedToPixels = 0.00390625 * digitWidth;
            pixelsToFixed = 256.0 / digitWidth;
            inverseDigitWidth = 1.0 / digitWidth;
            columnDigitWidth = digitWidth;
            fixedToPoints = fixedToPixels * 72.0 / horizontalResolution;
            pointsToFixed = pixelsToFixed * horizontalResolution / 72.0;
            // Eight digits plus 1.5 points of pixels, in fixed units. With the example digit width
            // at 96 dpi: 56 + 2 = 58 px, and 58 × 256/7 ≈ 2121.
            leftInset = ScaleToDigits(eightDigits + this.pointsToPixelsX * 1.5);
            // The value returned by GetTextWidth is treated as twips and converted to vertical
            // pixels.
            labelWidth = TwipsToPixelsY(this.GetTextWidth(ElementKind.Title, fmtr));
        }
        else
        {
            fontBold = false;
            fontCharSet = 0;
            fontSize = 11;
            fontItalic = false;
            fontName = "Calibri";
            fontStrikeout = false;
        }
    }

    /// <summary>
    /// The sheet's item is applied first, and only then is this measurer handed to sheet.ᜀ, so the
    /// sheet sees it already configured.
    /// </summary>
    internal void ConfigureFrom(Worksheet2 sheet, bool wide, int zoom)
    {
        this.ApplyWorkbookItem(sheet.dhy(), wide, zoom);
        sheet.ᜀ(this);
    }

    /// <summary>
    /// After this, the next GetLayout call builds a new layout through CreateLayout.
    /// </summary>
    internal virtual void ReleaseLayout()
    {
        if (this.layout != null)
        {
            this.layout.ᦅ();
            this.layout = null;
        }
    }

    /// <summary>
    /// Return true if the metrics are configured for the specified parameters; otherwise returns false.
    /// </summary>
    internal bool MatchesFormat(bool wide, int zoom, FontSpec font)
    {
        // Font comparison relies on the fields that Configure set from a font. fontName is
        // dereferenced here, so it must be non-null, and font must not be null.
        return this.wideDigits == wide &&
            this.zoomPercent == zoom &&
            this.fontSize == font.FontSizeTwips() &&
            this.fontName.Equals(font.FontName()) &&
            this.fontBold == font.ᜍ() &&
            this.fontCharSet == font.ᜎ() &&
            this.fontItalic == font.ᜑ() &&
            this.fontStrikeout == font.hsj();
    }

    /// <summary>
    /// Only nonzero angles from -90 to 90 inclusive are applied, and only when size.ᜂ() is false;
    /// otherwise size is left unchanged.
    /// </summary>
    internal void ApplyRotation(double angle, ref TextSize size)
    {
        if (angle != 0.0 && angle >= -90.0 && angle <= 90.0 && !size.ᜂ())
            this.RotateLayout(angle, ref size);
    }

    /// <summary>
    /// Sets the shared transform to this angle and then maps x and y through it in place.
    /// </summary>
    internal void ScaleCoordinates(double angle, ref double x, ref double y)
    {
        this.scaleTransform.ᜀ(angle);
        this.scaleTransform.ᜁ(ref x, ref y);
    }

    internal void RotateLayout(double angle, ref TextSize size)
    {
        size.ᜀ(ref this.scaleTransform, angle);
    }

    /// <summary>
    /// The layout comes from GetLayoutFor, so each call moves the shared layout to this angle and
    /// these bounds.
    /// </summary>
    private Offset[] GetRotatedCorners(double angle, RectFModel bounds)
    {
        ShapeData shapeData = this.GetLayoutFor(angle, bounds);
        return this.TransformCorners(shapeData, bounds);
    }

    /// <summary>
    /// The corners are filled in a cycle, (ᜀ,ᜁ), (ᜅ,ᜁ), (ᜅ,ᜇ), (ᜀ,ᜇ), so consecutive entries share
    /// an edge. The layout then transforms them in place.
    /// </summary>
    private Offset[] TransformCorners(ShapeData shapeData, RectFModel bounds)
    {
        Offset[] rcf = this.GetCornerBuffer();
        rcf[0].SetX(bounds.ᜀ());
        rcf[0].SetY(bounds.ᜁ());
        rcf[1].SetX(bounds.ᜅ());
        rcf[1].SetY(bounds.ᜁ());
        rcf[2].SetX(bounds.ᜅ());
        rcf[2].SetY(bounds.ᜇ());
        rcf[3].SetX(bounds.ᜀ());
        rcf[3].SetY(bounds.ᜇ());
        shapeData.ᦊ(rcf);
        return rcf;
    }

    private Offset[] GetCornerBuffer()
    {
        if (this.corners == null)
            this.corners = new Offset[4];
        return this.corners;
    }

    /// <summary>
    /// MeasureCellContent runs between evalContext.hql() and hqh(), and it measures into the sink
    /// that evalContext.ᜌ() returns after hql.
    /// </summary>
    internal void MeasureCell(Calculation2 calculation, ref Calculation2.CellPosition cell, CellRecord state, int width, out double measuredWidth, out double measuredHeight, bool refresh)
    {
        CalculationEngine decoder = calculation.ᜅ();
        decoder.Context.evalContext.hql();
        BondFunctions.NumericResult sink = decoder.Context.evalContext.ᜌ();
        this.MeasureCellContent(calculation, ref cell, state, sink, width, out measuredWidth, out measuredHeight, refresh);
        decoder.Context.evalContext.hqh();
    }

    /// <summary>
    /// Evaluates the cell into sink and formats the result into rnd.iki.Output2. It then measures
    /// either the rich runs, within width, or the plain text.
    /// </summary>
    internal virtual void MeasureCellContent(Calculation2 calculation, ref Calculation2.CellPosition cell, CellRecord state, BondFunctions.NumericResult sink, int width, out double measuredWidth, out double measuredHeight, bool refresh)
    {
        FontSpec fmtr = state.ᜂ();
        TextSize wh = TextSize.kcd;
        Worksheet2 rend = calculation.hda;
        EvaluationContext book = rend.dhy();
        CalcEngine rnd = book.czp;
        // Resets the shared output buffer so that text from an earlier cell does not carry over
        // into this one.
        rnd.iki.Output2.ᜅ(0);

        CharBuffer.NumberSection[] rtf = null;

        int orientation = state.ᜌ();
        calculation.hcv.ihd[cell.hdl].ᜀ(calculation, cell.hdj, sink, refresh);
        // Formatting runs only when sink.ᜨ() is false; otherwise Output2 stays as just reset.
        if (!sink.ᜨ())
        {
            NumberFormat2.aks flags = 0;
            if (book.Date1904) flags |= NumberFormat2.aks.ᜀ;

            // Orientation 255 selects flag ᜂ and, below, measurement without a width limit or
            // rotation. Every other value selects flag ᜁ.
            if (orientation != 255) flags |= NumberFormat2.aks.ᜁ;
            else flags |= NumberFormat2.aks.ᜂ;

            state.ᜃ().ᜀ(book, sink, ref rnd.iki, flags, 10, rend.Geometry().DisplayZeros);

            if (sink.ᜮ())
            {
                // Rich runs are kept only when Output2.ᜆ accepts the sink's gkc value; otherwise
                // measurement falls back to the plain string.
                rtf = calculation.hcv.ihd[cell.hdl].ᜁ(calculation, cell.hdj);
                if (rtf != null && !rnd.iki.Output2.ᜆ(ref sink.gkc))
                    rtf = null;
            }
        }
        if (rtf != null && rtf.Length > 0)
            wh = this.MeasureRichText(ElementKind.CellText, rtf, ref rnd.iki.Output2, state, width);
        else
        {
            string text = rnd.iki.Output2.ToString();
            if (orientation == 255)
                wh = this.MeasureSize(ElementKind.CellText, text, fmtr);
            else
            {
                // Any orientation other than 255 is passed to ApplyRotation as an angle, so only
                // values from -90 to 90 actually rotate the size.
                wh = this.MeasureSizeAtWidth(ElementKind.CellText, text, fmtr, width);
                this.ApplyRotation(orientation, ref wh);
            }
        }
        measuredWidth = wh.ᜀ();
        measuredHeight = wh.ᜁ();
    }

    /// <summary>
    /// A null shape yields the shared ShapeFormatting.kaj value rather than a new instance.
    /// </summary>
    internal ShapeFormatting CreateShapeStyle(GeometryHandle shape, bool fill, bool outline)
    {
        if (shape != null)
            return new ShapeFormatting(shape, fill, outline);
        return ShapeFormatting.kaj;
    }

    internal ShapeFormatting CreateLinkedShapeStyle(GeometryHandle shape, GeometryHandle linked, bool fill)
    {
        if (shape != null)
            return new ShapeFormatting(shape, linked, fill);
        return ShapeFormatting.kaj;
    }

    /// <summary>
    /// Created once and then reused. ᦆ is called on every request, including the first.
    /// </summary>
    internal ShapeData GetLayout()
    {
        if (this.layout == null)
            this.layout = this.CreateLayout();
        this.layout.ᦆ();
        return this.layout;
    }

    internal ShapeData GetLayoutFor(double angle, RectFModel bounds)
    {
        ShapeData shapeData = this.GetLayout();
        shapeData.ᜀ(angle, bounds);
        return shapeData;
    }

    /// <summary>
    /// Joins the first count characters of text with "\r\n". Example: "abc" with count 3 gives
    /// "a\r\nb\r\nc", and with trailingBreak it gives "a\r\nb\r\nc\r\n". A count of zero or less
    /// returns text unchanged, and a count larger than text.Length throws IndexOutOfRangeException.
    /// </summary>
    internal string WrapLines(string text, int count, bool trailingBreak)
    {
        if (count > 0)
        {
            int maxCapacity = int.MaxValue;
            int capacity = count * 2;
            if (capacity > maxCapacity)
            {
                capacity = maxCapacity;
                count = capacity / 2;
            }
            if (this.wrapBuilder == null)
                this.wrapBuilder = new StringBuilder(capacity, maxCapacity);
            if (this.wrapBuilder.Capacity < capacity)
                this.wrapBuilder.Capacity = capacity;
            // Clears the previous contents so that only this call's characters are in the shared
            // builder.
            this.wrapBuilder.Length = 0;
            for (int i = 0; i < count; i++)
            {
                this.wrapBuilder.Append(text[i]);
                if (trailingBreak || i < count - 1)
                    this.wrapBuilder.Append("\r\n");
            }
            text = this.wrapBuilder.ToString();
        }
        return text;
    }

    private TextSize MeasureSizeAtWidth(ElementKind kind, string text, FontSpec font, double maxWidth)
    {
        double width, height;
        this.MeasureTextAtWidth(kind, text, font, maxWidth, out width, out height);
        return new TextSize(width, height);
    }

    private TextSize MeasureSize(ElementKind kind, string text, FontSpec font)
    {
        double width, height;
        this.MeasureTextExtent(kind, text, font, out width, out height);
        return new TextSize(width, height);
    }

    /// <summary>
    /// Fixed units to whole pixels; with a 7 px digit, 512 units give 14 px.
    /// </summary>
    internal int ToPixels(int value) { return (int)Math.Round(value * this.fixedToPixels); }

    internal double ToPixelsExact(double value) { return value * this.fixedToPixels; }

    /// <summary>
    /// Pixel width for a number of up to seven digits, with a minimum of three. Example: 1500 gives
    /// 4 digits, so 4 × 7 + 5 = 33 px with the sample metrics. Note that 999 already counts as four
    /// digits.
    /// </summary>
    internal int GetNumberWidth(int value)
    {
        int digits = 3;
        if (value >= 999)
        {
            digits = 4;
            if (value >= 9999)
            {
                digits = 5;
                if (value >= 99999)
                {
                    digits = 6;
                    if (value >= 999999)
                    {
                        digits = 7;
                    }
                }
            }
        }

        double width = digits * this.digitWidth;
        // Halved because, for wide digits, digitWidth was measured over doubled strings.
        if(this.wideDigits) width *= 0.5;

        return (int)Math.Ceiling(width + this.digitPadding);
    }

    /// <summary>
    /// Both positions are measured from the left edge of column, and the cast truncates toward
    /// zero.
    /// </summary>
    internal void GetHorizontalOffsets(Worksheet2 sheet, int column, double start, double end, out int startOffset, out int endOffset)
    {
        double origin = this.GetHorizontalSpan(sheet, column);
        startOffset = (int)(this.GetHorizontalPosition(sheet, start) - origin);
        endOffset = (int)(this.GetHorizontalPosition(sheet, end) - origin);
    }

    internal int GetHorizontalOffset(Worksheet2 sheet, int column, double position)
    {
        double origin = this.GetHorizontalSpan(sheet, column);
        return (int)(this.GetHorizontalPosition(sheet, position) - origin);
    }

    internal void GetVerticalOffsets(Worksheet2 sheet, int row, double start, double end, out int startOffset, out int endOffset)
    {
        double origin = this.GetVerticalSpan(sheet, row);
        startOffset = (int)(this.GetVerticalPosition(sheet, start) - origin);
        endOffset = (int)(this.GetVerticalPosition(sheet, end) - origin);
    }

    internal int GetVerticalOffset(Worksheet2 sheet, int row, double position)
    {
        double origin = this.GetVerticalSpan(sheet, row);
        return (int)(this.GetVerticalPosition(sheet, position) - origin);
    }

    /// <summary>
    /// Position is a column index plus a fraction. Example: 2.5 gives the total width of columns 0
    /// and 1 from sheet.ᜂ(this, 0, 1), plus half of column 2's width from sheet.ᜄ, rounded.
    /// </summary>
    internal double GetHorizontalPosition(Worksheet2 sheet, double position)
    {
        int column = (int)position;
        double fraction = position - column;
        double result = 0;
        if (column != 0) {
            MetricsProvider.ᜇ(column - 1);
            result = sheet.ᜂ(this, 0, column - 1);
        }

        if (fraction != 0)
        {
            MetricsProvider.ᜇ(column);
            result += Math.Round(sheet.ᜄ(this, column) * fraction);
        }

        return result;
    }

    /// <summary>
    /// Convert col index to x coordinate in measured pixels.
    /// </summary>
    /// <param name="sheet">The sheet.</param>
    /// <param name="column">The left column.</param>
    /// <returns>The number of pixels.</returns>
    internal double GetHorizontalSpan(Worksheet2 sheet, int column)
    {
        return (column != 0) ? sheet.ᜂ(this, 0, column - 1) : 0;
    }

    /// <summary>
    /// Row counterpart of GetHorizontalPosition. It uses sheet.ᜀ for both the total of earlier rows
    /// and the height of the partial row.
    /// </summary>
    internal double GetVerticalPosition(Worksheet2 sheet, double position)
    {
        int row = (int)position;
        double fraction = position - row;
        double result = 0;
        if (row != 0) {
            MetricsProvider.ᜊ(row - 1);
            result = sheet.ᜀ(this, 0, row - 1);
        }

        if (fraction != 0)
        {
            MetricsProvider.ᜊ(row);
            result += Math.Round(sheet.ᜀ(this, row) * fraction);
        }

        return result;
    }

    /// <summary>
    /// Convert row index to y coordinate in measured pixels.
    /// </summary>
    /// <param name="sheet">The sheet.</param>
    /// <param name="row">The top row</param>
    /// <returns>The number of pixels.</returns>
    internal double GetVerticalSpan(Worksheet2 sheet, int row)
    {
        return (row != 0) ? sheet.ᜀ(this, 0, row - 1) : 0;
    }

    internal double GetRightEdge(Worksheet2 sheet, double position)
    {
        return sheet.ᜀ(this, position);
    }

    /// <summary>
    /// Adds the GetVerticalSpan value for span to position, then passes the sum to GetRightEdge.
    /// </summary>
    internal double GetRightEdgeOffset(Worksheet2 sheet, int span, double position)
    {
        return this.GetRightEdge(sheet, position + this.GetVerticalSpan(sheet, span));
    }

    internal double GetBottomEdge(Worksheet2 sheet, double position)
    {
        return sheet.ᜂ(this, position);
    }

    /// <summary>
    /// Adds the GetHorizontalSpan value for span to position, then passes the sum to GetBottomEdge.
    /// </summary>
    internal double GetBottomEdgeOffset(Worksheet2 sheet, int span, double position)
    {
        return this.GetBottomEdge(sheet, position + this.GetHorizontalSpan(sheet, span));
    }

    /// <summary>
    /// Fixed units to points by way of pixels. Example: 256 units with a 7 px digit give 7 px,
    /// which is 5.25 pt at 96 dpi and 100% zoom.
    /// </summary>
    internal double ScaleToPoints(int value)
    {
        return value * this.fixedToPixels * this.pixelsToPointsX;
    }

    /// <summary>
    /// Turns fixed units into a count of digits after removing the padding plus one point's worth
    /// of pixels, rounded to two decimals. Example: 2121 units ≈ 58 px; 58 − (5 + 1.333) = 51.67;
    /// divided by 7 that is 7.38. It returns 0 when nothing is left.
    /// </summary>
    internal double GetOverflowLength(int value)
    {
        double pixels = value * this.fixedToPixels;
        if (pixels > this.digitPadding + this.pointsToPixelsX)
            return Math.Round((pixels - (this.digitPadding + this.pointsToPixelsX)) * this.inverseDigitWidth, 2);
        return 0;
    }

    /// <summary>
    /// Pixels to fixed units, rounded; 14 px with a 7 px digit gives 512.
    /// </summary>
    internal int ScaleToDigits(double value)
    {
        return (int)Math.Round(value * this.pixelsToFixed);
    }

    /// <summary>
    /// Pixels to twips at 20 twips per point; 10 px at 96 dpi and 100% zoom gives 7.5 pt, which is
    /// 150 twips.
    /// </summary>
    internal int ToTwips(int value)
    {
        return (int)Math.Round(value * this.pixelsToPointsX * 20.0);
    }

    internal int ToTwipsHeight(int value)
    {
        return (int)Math.Round(value * this.pixelsToPointsY * 20.0);
    }

    internal int ToTwipsRounded(double value)
    {
        return (int)Math.Round(value * this.pixelsToPointsY * 20.0);
    }

    /// <summary>
    /// Snaps points to whole horizontal pixels before converting to twips. Example: 10 pt → 13.33
    /// px → 13 px → 9.75 pt → 195 twips.
    /// </summary>
    internal int ToTwipsWidth(double value)
    {
        return (int)Math.Round(Math.Round(value * this.pointsToPixelsX) * this.pixelsToPointsX * 20.00);
    }

    internal int ToTwipsFromHeight(double value)
    {
        return (int)Math.Round(Math.Round(value * this.pointsToPixelsY) * this.pixelsToPointsY * 20.00);
    }

    /// <summary>
    /// A length in points as pixels across.
    /// </summary>
    internal float PointsToPixels(double points)
    {
        return (float)(points * this.pointsToPixelsX);
    }

    internal int TwipsToPixelsX(int value)
    {
        // 0.05 converts twips to points before the points-to-pixels factor is applied.
        return (int)Math.Round((double)value * 0.050 * this.pointsToPixelsX);
    }

    internal int TwipsToPixelsY(int value)
    {
        return (int)Math.Round((double)value * this.twipsToPixelsY);
    }

    internal double ToPointMargin(int value)
    {
        double points = value * 0.050;
        return points;
    }

    internal double ToPointGap(int value)
    {
        double points = value * 0.050;
        return points;
    }

    /// <summary>
    /// Inverse of GetOverflowLength, capped at 65535. Example: 7.38 digits × 7 + 6.333 ≈ 57.99 px,
    /// which gives about 2121 units. Zero maps straight to 0, with no padding added.
    /// </summary>
    internal int ToMaxColumnUnits(double value)
    {
        if (value != 0)
        {
            return (int)Math.Min(Math.Round((value * this.columnDigitWidth + (this.digitPadding + this.pointsToPixelsX)) * this.pixelsToFixed), 65535d);
        }

        return 0;
    }

    /// <summary>
    /// Pixels to points through rounded twips, so the result is a multiple of 0.05 pt.
    /// </summary>
    internal double ToPointSize(int value)
    {
        double points = this.ToPointMargin(this.ToTwips(value));
        return points;
    }

    internal double ToPointGapFromTwips(int value)
    {
        double points = this.ToPointGap(this.ToTwipsHeight(value));
        return points;
    }

    /// <summary>
    /// Pixels go to fixed units and then to the digit count that GetOverflowLength returns.
    /// </summary>
    internal double GetBottomEdgeFromPixels(int value)
    {
        double length = this.GetOverflowLength(this.ScaleToDigits(value));
        return length;
    }

    /// <summary>
    /// Points to whole pixels through ToTwipsWidth. Example: 10 pt → 195 twips → 13 px at 96 dpi
    /// and 100% zoom.
    /// </summary>
    internal int PointsToPixelsX(double value)
    {
        return this.TwipsToPixelsX(this.ToTwipsWidth(value));
    }

    internal int PointsToPixelsY(double value)
    {
        return this.TwipsToPixelsY(this.ToTwipsFromHeight(value));
    }

    /// <summary>
    /// A height in points as whole pixels.
    /// </summary>
    internal int ToPixels(double points)
    {
        return this.PointsToPixelsY(points);
    }
}
