/*
 * Measures and lays out spreadsheet text with WPF, and also builds shapes, pictures and page
 * settings for it. Text measurement starts from a FontSpec: GetTextRun caches a FontInfo on the
 * spec's sink. From there a single string goes through MeasureString, and a cell-like target goes
 * through ApplyLineStyle, BuildFontList, LayoutRun and MeasureRuns. MeasureRuns measures either
 * through a LayoutCache held as the target's tag or by filling a TextBlock and calling WPF
 * Measure. Two unparented-to-any-window TextBlocks, one for plain text and one for rich text, are
 * reused for these measurements, so the hinting, formatting and rendering modes set here apply to
 * both. After ReleaseLayout those shared blocks and lists are null.
 */
using System;
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Shapes;

/// <summary>
/// A WPF-backed TextMetrics that holds shared measuring state (reusable font list, run cache, two
/// TextBlocks and text modes) used across many measurement calls.
/// </summary>
internal class WpfRenderer : TextMetrics
{
    /// <summary>
    /// Reused for every call to BuildFontList, which resets and refills it, so a returned list is
    /// only valid until the next call.
    /// </summary>
    private FontInfo.FontInfoList textRuns;
    private FontInfo.TextRunKey runKey;
    /// <summary>
    /// Created empty here and exposed through RunCache; ReleaseLayout sets it to null.
    /// </summary>
    private Dictionary<FontInfo.TextRunKey, FontInfo> runCache;
    /// <summary>
    /// Plain text and MeasureString use measureBlock, while MeasureRuns uses altMeasureBlock for
    /// rich runs, so the two kinds of content do not overwrite each other's inlines.
    /// </summary>
    private System.Windows.Controls.TextBlock measureBlock;
    private System.Windows.Controls.TextBlock altMeasureBlock;
    /// <summary>
    /// These mirror the modes last pushed to both TextBlocks; each setter compares against them to
    /// skip redundant updates.
    /// </summary>
    private System.Windows.Media.TextHintingMode textHinting;
    private System.Windows.Media.TextFormattingMode textFormatting;
    private System.Windows.Media.TextRenderingMode textRendering;

    internal WpfRenderer()
    {
        this.runCache = new Dictionary<FontInfo.TextRunKey, FontInfo>();
        this.textRuns = new FontInfo.FontInfoList();
        this.runKey = new FontInfo.TextRunKey();

        this.measureBlock = new System.Windows.Controls.TextBlock();
        this.altMeasureBlock = new System.Windows.Controls.TextBlock();
        // With layout rounding off, DesiredSize keeps fractional sizes instead of being snapped to
        // whole pixels, which the width and line-count arithmetic below relies on.
        this.measureBlock.UseLayoutRounding = false;
        this.altMeasureBlock.UseLayoutRounding = false;

        // No field keeps the grid; it only gives both blocks a common parent, and they are
        // measured but never shown.
        System.Windows.Controls.Grid grid = new System.Windows.Controls.Grid();
        grid.Children.Add(this.measureBlock);
        grid.Children.Add(this.altMeasureBlock);

        // These starting values are recorded without being pushed to the blocks, so calling a
        // setter with the same value later changes nothing on them.
        this.textFormatting = System.Windows.Media.TextFormattingMode.Ideal;
        this.textRendering = System.Windows.Media.TextRenderingMode.Auto;
        this.textHinting = System.Windows.Media.TextHintingMode.Auto;
    }

    internal FontInfo.TextRunKey RunKey
    {
        get { return this.runKey; }
    }

    internal Dictionary<FontInfo.TextRunKey, FontInfo> RunCache
    {
        get { return this.runCache; }
    }

    internal System.Windows.Media.TextHintingMode TextHinting
    {
        get { return this.textHinting; }
    }

    /// <summary>
    /// Stores the mode and applies it to both measuring blocks together, so plain and rich
    /// measurements stay consistent.
    /// </summary>
    internal void SetTextHinting(System.Windows.Media.TextHintingMode value)
    {
        if (this.textHinting != value)
        {
            this.textHinting = value;
            System.Windows.Media.TextOptions.SetTextHintingMode(this.measureBlock, value);
            System.Windows.Media.TextOptions.SetTextHintingMode(this.altMeasureBlock, value);
        }
    }

    internal System.Windows.Media.TextFormattingMode TextFormatting
    {
        get { return this.textFormatting; }
    }

    internal void SetTextFormatting(System.Windows.Media.TextFormattingMode value)
    {
        if (this.textFormatting != value)
        {
            this.textFormatting = value;
            System.Windows.Media.TextOptions.SetTextFormattingMode(this.measureBlock, value);
            System.Windows.Media.TextOptions.SetTextFormattingMode(this.altMeasureBlock, value);
        }
    }

    internal System.Windows.Media.TextRenderingMode TextRendering
    {
        get { return this.textRendering; }
    }

    internal void SetTextRendering(System.Windows.Media.TextRenderingMode value)
    {
        if (this.textRendering != value)
        {
            this.textRendering = value;
            System.Windows.Media.TextOptions.SetTextRenderingMode(this.measureBlock, value);
            System.Windows.Media.TextOptions.SetTextRenderingMode(this.altMeasureBlock, value);
        }
    }

    /// <summary>
    /// Only PNG and SVG pass; any other type throws InvalidOperationException whose message names
    /// the type.
    /// </summary>
    internal override void ValidateImageType(ImageExporter.ImageType imageType)
    {
        switch (imageType)
        {
            case ImageExporter.ImageType.Png:
            case ImageExporter.ImageType.Svg:
                return;

            default:
                throw new InvalidOperationException("Unsupported image type: " + imageType);
        }
    }

    internal override ShapeData CreateLayout()
    {
        return new PathTransformBuilder();
    }

    /// <summary>
    /// The base release runs first, then the shared measuring objects are dropped; any later
    /// measurement would meet null fields.
    /// </summary>
    internal override void ReleaseLayout()
    {
        base.ReleaseLayout();
        this.textRuns = null;
        this.runCache = null;
        this.measureBlock = null;
        this.altMeasureBlock = null;
    }

    /// <summary>
    /// Despite the name, the value returned is the ARGB integer of the WPF color matching the known
    /// color.
    /// </summary>
    internal override int GetColorIndex(SpreadsheetGear.Color.KnownColor knownColor)
    {
        return SpreadsheetWpfConverter.ToArgb(SpreadsheetWpfConverter.KnownColorToWpfColor(knownColor));
    }

    /// <summary>
    /// A FontInfo cached on the spec's sink is reused only when the sink belongs to this renderer's
    /// owner token and is exactly a RunCapture, not a subclass. Any other sink is detached and
    /// replaced by a new RunCapture, so the next call with the same spec takes the fast return.
    /// </summary>
    internal FontInfo GetTextRun(FontSpec context)
    {
        RunSink sink = context.GetSink();
        if (sink != null)
        {
            if (sink.GetOwner() == base.GetOwnerToken() && sink.GetType() == typeof(RunCapture))
                return ((RunCapture)sink).GetFont();

            sink.Detach();
        }
        RunCapture capture = new RunCapture(this, context);
        context.SetSink(capture);
        return capture.GetFont();
    }

    /// <summary>
    /// Returns a pixel height, not a width: one line height plus the top and bottom insets from the
    /// Cell metrics, whatever kind is passed. For example a line height of 15 with insets of 2 and
    /// 2 gives 19 units before ToPixels.
    /// </summary>
    internal override int GetTextWidth(ElementKind kind, FontSpec context)
    {
        FontInfo font = this.GetTextRun(context);
        RunMetrics metrics = SpreadsheetWpfConverter.GetRunMetrics(this, ElementKind.Cell, font);
        double height = font.LineHeight() + (metrics.TopInset() + metrics.BottomInset());
        return base.ToPixels(height);
    }

    /// <summary>
    /// Returns null when no bitmap can be created from the picture format; otherwise the bitmap is
    /// wrapped in a ShapeAdapter.
    /// </summary>
    internal override IImageHandle CreatePictureFill(IPictureFormat pictureFormat)
    {
        System.Windows.Media.Imaging.BitmapSource bitmap = SpreadsheetWpfConverter.CreateBitmapSource(pictureFormat);
        if (bitmap == null)
            return null;
        return new ShapeAdapter(bitmap);
    }

    /// <summary>
    /// Always reports false with every output set to zero, so no bounds are ever read from image
    /// bytes here.
    /// </summary>
    internal override bool TryReadImageBounds(byte[] data, out float left, out float top, out float right, out float bottom, out float horizontalDpi, out float verticalDpi)
    {
        left = top = right = bottom = horizontalDpi = verticalDpi = 0f;
        return false;
    }

    /// <summary>
    /// Each shape factory here wraps a WPF Path in a PathShape through WrapPath: an empty path, a
    /// preset auto shape, an arc shape with orientation flag, or a line path.
    /// </summary>
    internal override GeometryHandle CreateShape()
    {
        return this.WrapPath(new System.Windows.Shapes.Path());
    }

    internal override GeometryHandle CreateAutoShape(AutoShapeType autoShapeType)
    {
        return this.WrapPath(SpreadsheetWpfConverter.CreatePresetShapePath(autoShapeType));
    }

    internal override GeometryHandle CreateAutoShapeOriented(AutoShapeType autoShapeType, bool flag)
    {
        return this.WrapPath(SpreadsheetWpfConverter.CreateArcShapePath(autoShapeType, flag));
    }

    internal override GeometryHandle CreateShapeOfType(ShapeType shapeType)
    {
        return this.WrapPath(SpreadsheetWpfConverter.CreateLinePath(shapeType));
    }

    /// <summary>
    /// WPF BitmapSource Width and Height are in device-independent units of 1/96 inch, which is why
    /// both DPI values are reported as 96.
    /// </summary>
    internal override void GetPictureCrop(IPictureFormat pictureFormat, out float width, out float height, out float horizontalDpi, out float verticalDpi)
    {
        System.Windows.Media.Imaging.BitmapSource bitmap = SpreadsheetWpfConverter.CreateBitmapSource(pictureFormat);
        width = (float)bitmap.Width;
        height = (float)bitmap.Height;
        horizontalDpi = verticalDpi = 96f;
    }

    /// <summary>
    /// Decodes the first frame of any format WPF can read and re-encodes it as PNG; decode errors
    /// propagate to the caller.
    /// </summary>
    internal override byte[] TransformImageBytes(byte[] data)
    {
        using (System.IO.MemoryStream input = new System.IO.MemoryStream(data))
        using (System.IO.MemoryStream output = new System.IO.MemoryStream())
        {
            System.Windows.Media.Imaging.BitmapFrame frame = System.Windows.Media.Imaging.BitmapFrame.Create(input);
            System.Windows.Media.Imaging.PngBitmapEncoder encoder = new System.Windows.Media.Imaging.PngBitmapEncoder();
            encoder.Frames.Add(frame);
            encoder.Save(output);
            return output.ToArray();
        }
    }

    /// <summary>
    /// Copies orientation, paper size and, in some cases, resolution from the default print queue's
    /// default print ticket into the page setup.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal override void ApplyPageSetup(IPageSetup iPageSetup)
    {
        PrintSettings.PageSetup pageSetup = iPageSetup as PrintSettings.PageSetup;
        System.Printing.PrintQueue defaultPrintQueue = System.Printing.LocalPrintServer.GetDefaultPrintQueue();
        // Any orientation other than Landscape, including reverse landscape or none, is treated as
        // Portrait.
        if (defaultPrintQueue.DefaultPrintTicket.PageOrientation == System.Printing.PageOrientation.Landscape)
            pageSetup.SetOrientation(PageOrientation.Landscape);
        else
            pageSetup.SetOrientation(PageOrientation.Portrait);
        // A ticket with no media size, or with a size whose name is absent, throws here and falls
        // back to Letter; a name that is present but not in the map becomes Unknown.
        try
        {
            System.Printing.PageMediaSizeName value = defaultPrintQueue.DefaultPrintTicket.PageMediaSize.PageMediaSizeName.Value;
            if (PaperSizeMap.PaperSizes.ContainsKey(value))
                pageSetup.Paper = PaperSizeMap.PaperSizes[value];
            else
                pageSetup.Paper = PaperSize.Unknown;
        }
        catch (Exception)
        {
            pageSetup.Paper = PaperSize.Letter;
        }
        System.Nullable<int> resolutionX = defaultPrintQueue.DefaultPrintTicket.PageResolution.X;
        System.Nullable<int> resolutionY = defaultPrintQueue.DefaultPrintTicket.PageResolution.Y;
        // The resolution is copied only when the two axes differ; when they match, including when
        // both are absent, Dpi keeps its current value. When they differ, the vertical value is
        // used, and only when it is present.
        if (resolutionY.HasValue && resolutionX != resolutionY)
            pageSetup.Dpi = (ushort)resolutionY.Value;
    }

    /// <summary>
    /// Configures the base drawing at 96 by 96 DPI, matching the WPF device-independent unit.
    /// </summary>
    internal override void ApplyWorkbookItem(EvaluationContext drawingContext, bool flag, int index)
    {
        base.Configure(drawingContext, flag, index, 96d, 96d);
    }

    /// <summary>
    /// A ChartViewFactory is built for the chart and renders onto this renderer.
    /// </summary>
    internal override void ApplyChart(IChart chart)
    {
        new ChartViewFactory(chart).Render(this);
    }

    /// <summary>
    /// Measures on one line with no width constraint, not stacked and without measured height.
    /// </summary>
    internal override void MeasureText(ElementKind kind, string text, FontSpec context, out double width, out double height)
    {
        FontInfo font = this.GetTextRun(context);
        this.MeasureString(kind, font, text, false, false, 0d, 0d, out width, out height);
    }

    /// <summary>
    /// Same as MeasureText but with a width constraint and measured height, so the text may wrap
    /// within constraintWidth.
    /// </summary>
    internal override void MeasureTextAtWidth(ElementKind kind, string text, FontSpec context, double constraintWidth, out double width, out double height)
    {
        FontInfo font = this.GetTextRun(context);
        this.MeasureString(kind, font, text, false, true, constraintWidth, 0d, out width, out height);
    }

    /// <summary>
    /// The run builder and its LayoutCache tag are created on first use and then reset and reused
    /// on each call. The returned size is what ApplyLineStyle and LayoutRun wrote back into the
    /// builder.
    /// </summary>
    internal override TextSize MeasureRichText(ElementKind kind, CharBuffer.NumberSection[] runs, ref CharBuffer style, CellRecord request, double maxWidth)
    {
        FontSpec context = request.GetContext();
        int flags = request.GetFlags();
        if (this.runBuilder == null)
        {
            this.runBuilder = new RunBuilder();
            this.runBuilder.SetTag(new LayoutCache());
        }
        this.runBuilder.Reset();
        this.runBuilder.SetStyle(ref style, runs, context);
        this.runBuilder.SetWidth(maxWidth);
        this.runBuilder.SetFlags(flags);
        this.ApplyLineStyle(this.runBuilder);
        return new TextSize(this.runBuilder.GetWidth(), this.runBuilder.GetHeight());
    }

    /// <summary>
    /// For targets inside a text frame, a LayoutCache is kept only for rich cell text; an existing
    /// one is left in place so cached measurements survive. Otherwise the tag is cleared, which
    /// sends MeasureRuns down the TextBlock path.
    /// </summary>
    internal override void ApplyLineStyle(CenterableCell target)
    {
        TextRun.Collection runs = target.GetRuns();
        if (target.GetContainerKind() == ElementKind.TextFrame)
        {
            if (target.GetElementKind() == ElementKind.Cell && runs.IsRich())
            {
                if (!target.HasTag())
                    target.SetTag(new LayoutCache());
            }
            else
                target.SetTag(null);
        }
        FontInfo.FontInfoList fonts = this.BuildFontList(runs);
        this.LayoutRun(target, fonts);
    }

    internal override void MeasureTextExtent(ElementKind kind, string text, FontSpec context, out double width, out double height)
    {
        FontInfo font = this.GetTextRun(context);
        this.MeasureString(kind, font, text, true, true, 0d, 0d, out width, out height);
    }

    /// <summary>
    /// Turns the target's size and flags into available space minus insets, measures the runs, adds
    /// the insets back, applies rotation and writes every result to the target before clearing its
    /// dirty flag.
    /// </summary>
    internal void LayoutRun(CenterableCell target, FontInfo.FontInfoList fonts)
    {
        ElementKind kind = target.GetElementKind();
        TextRun.Collection runs = target.GetRuns();
        FontInfo font = SpreadsheetWpfConverter.GetLayoutFont(fonts);
        RunMetrics metrics = SpreadsheetWpfConverter.GetRunMetrics(this, kind, font);
        double horizontalInsets = metrics.LeftInset() + metrics.RightInset();
        double verticalInsets = metrics.TopInset() + metrics.BottomInset();
        double lineHeight = font.LineHeight();
        bool wrap = target.WrapText();
        bool autoSize = target.IsAutoSize();
        bool rotated = target.IsRotated();
        bool stacked = target.IsStacked();
        bool measuredHeight = target.UsesMeasuredHeight();
        float rotation = target.GetRotation();
        double textWidth = 0d;
        double textHeight = 0d;
        double outerWidth = 0d;
        double outerHeight = 0d;
        int lineCount = 1;
        double availableWidth, availableHeight;
        // Auto-sized targets get zero available space, which the steps below treat as
        // unconstrained.
        if (autoSize)
        {
            availableWidth = availableHeight = 0d;
        }
        else
        {
            availableWidth = target.GetWidth();
            availableHeight = target.GetHeight();
        }
        bool hasRoom = true;
        // Insets are subtracted only from a real constraint. A width of 64 with insets 2 and 2
        // leaves 60; a width of 3 leaves -1, which marks the target as having no room.
        if (availableWidth != 0d)
        {
            availableWidth -= horizontalInsets;
            if (availableWidth <= 0d)
                hasRoom = false;
        }
        if (availableHeight != 0d)
        {
            availableHeight -= verticalInsets;
            if (availableHeight <= 0d)
                hasRoom = false;
        }
        if (hasRoom)
        {
            if (wrap)
            {
                // Stacked text wraps only against the height, so the width is passed as zero,
                // which means unconstrained.
                if (stacked)
                {
                    this.MeasureRuns(target, fonts, 0d, availableHeight, out textWidth, out textHeight);
                }
                else
                {
                    if (!autoSize)
                    {
                        // Rotated text that does not keep its bounds has its available width and
                        // height refitted for the rotation angle before measuring.
                        if (rotated && !target.KeepsBounds())
                            ColorIndexes.FitRotated(rotation, ref availableWidth, ref availableHeight);
                    }
                    this.MeasureRuns(target, fonts, availableWidth, availableHeight, out textWidth, out textHeight);
                }
                // The count is truncated and at least 1. A measured height of 47 with a line
                // height of 15 gives 3 lines, and plain text is then snapped to 45.
                lineCount = (int)(textHeight / lineHeight);
                lineCount = System.Math.Max(lineCount, 1);
                if (!runs.IsRich())
                    textHeight = lineHeight * lineCount;
            }
            else
            {
                // Without wrapping there is one line and no height limit; stacked text is measured
                // fully unconstrained.
                lineCount = 1;
                if (stacked)
                {
                    this.MeasureRuns(target, fonts, 0d, 0d, out textWidth, out textHeight);
                }
                else
                {
                    this.MeasureRuns(target, fonts, availableWidth, 0d, out textWidth, out textHeight);
                    // Unless the target uses measured height, the height is forced to exactly one
                    // line.
                    if (!measuredHeight)
                        textHeight = lineHeight * lineCount;
                }
            }
            outerWidth = textWidth + horizontalInsets;
            outerHeight = textHeight + verticalInsets;
        }
        else
        {
            // With no room, any cached measurement is cleared and the outer sizes stay zero, so
            // every size written below is zero.
            LayoutCache cache = target.GetTag() as LayoutCache;
            if (cache != null)
                cache.Clear();
        }
        double boxWidth, boxHeight, rotatedBoxWidth, rotatedBoxHeight;
        double contentWidth, contentHeight, rotatedContentWidth, rotatedContentHeight;
        if (outerWidth == 0d && outerHeight == 0d)
        {
            boxWidth = boxHeight = rotatedBoxWidth = rotatedBoxHeight = 0d;
            contentWidth = contentHeight = rotatedContentWidth = rotatedContentHeight = 0d;
        }
        else
        {
            contentWidth = rotatedContentWidth = textWidth;
            contentHeight = rotatedContentHeight = textHeight;
            boxWidth = rotatedBoxWidth = outerWidth;
            boxHeight = rotatedBoxHeight = outerHeight;
            // The box sizes keep the unrotated layout; the rotated copies become the target's
            // bounding width and height.
            if (rotated)
            {
                this.transform.SetRotation((double)rotation);
                this.transform.RotateSize(ref rotatedBoxWidth, ref rotatedBoxHeight);
                this.transform.RotateSize(ref rotatedContentWidth, ref rotatedContentHeight);
                // The inset totals are rotated and split evenly between opposite sides; a rotated
                // width total of 4 gives left and right insets of 2 each. The changed metrics are
                // then stored on the target.
                if (!target.HasFixedInsets())
                {
                    double insetWidth = metrics.LeftInset() + metrics.RightInset();
                    double insetHeight = metrics.TopInset() + metrics.BottomInset();
                    this.transform.RotateSize(ref insetWidth, ref insetHeight);
                    double halfWidth = insetWidth / 2d;
                    metrics.SetLeftInset(halfWidth);
                    metrics.SetRightInset(halfWidth);
                    double halfHeight = insetHeight / 2d;
                    metrics.SetTopInset(halfHeight);
                    metrics.SetBottomInset(halfHeight);
                }
            }
        }
        target.SetBoxWidth(boxWidth);
        target.SetBoxHeight(boxHeight);
        target.SetWidth(rotatedBoxWidth);
        target.SetHeight(rotatedBoxHeight);
        target.SetTextWidth(contentWidth);
        target.SetTextHeight(contentHeight);
        target.SetRotatedTextWidth(rotatedContentWidth);
        target.SetRotatedTextHeight(rotatedContentHeight);
        target.SetMetrics(metrics);
        // Pixel sizes are set only for wrapped text and rounded up, so 60.2 becomes 61.
        if (wrap)
        {
            target.SetPixelWidth((int)System.Math.Ceiling(rotatedBoxWidth));
            target.SetPixelHeight((int)System.Math.Ceiling(rotatedBoxHeight));
        }
        // A non-positive line height records zero lines instead of the computed count.
        if (lineHeight > 0d)
            target.SetLineCount(lineCount);
        else
            target.SetLineCount(0);
        // Cleared only after every value above has been written.
        target.SetDirty(false);
    }

    /// <summary>
    /// Rich runs are handed to SetRichText as a whole. Plain text with a brush source uses the
    /// formatted source's display text and its brush; without one, as in MeasureRuns, it uses the
    /// source's raw text with no brush.
    /// </summary>
    internal void RenderRunBlock(TextRun.Collection runs, FontInfo.FontInfoList fonts, ChartItem.Source brushSource, bool stacked, System.Windows.Controls.TextBlock textBlock)
    {
        if (runs.IsRich())
        {
            SpreadsheetWpfConverter.SetRichText(this, runs, fonts, brushSource, stacked, textBlock);
            return;
        }
        ChartItem brush;
        string text;
        if (brushSource != null)
        {
            brush = brushSource.GetBrush();
            text = runs.GetFormattedSource().GetDisplayText();
        }
        else
        {
            brush = null;
            text = runs.GetSource().GetText();
        }
        FontInfo font = fonts.Primary();
        SpreadsheetWpfConverter.SetText(this, font, brush, text, stacked, textBlock);
    }

    /// <summary>
    /// Always true for this renderer.
    /// </summary>
    internal override bool IsAutoSized()
    {
        return true;
    }

    /// <summary>
    /// Converts the integer cell bounds to a WPF rectangle and applies position, line width, fill
    /// and stroke to the shape's path.
    /// </summary>
    internal override void ApplyShapeStyle(GeometryHandle shape, CellBounds bounds, float lineWidth, bool fill, bool stroke)
    {
        System.Windows.Shapes.Path path = SpreadsheetWpfConverter.GetPathOrNull(shape);
        System.Windows.Rect rect = SpreadsheetWpfConverter.ToWpfRectFromInt(bounds);
        SpreadsheetWpfConverter.ApplyPathTransform(path, rect, lineWidth, fill, stroke);
    }

    private GeometryHandle WrapPath(System.Windows.Shapes.Path path)
    {
        return new PathShape(path);
    }

    /// <summary>
    /// Scales each run's font size by the zoom and 0.01; size 11 at zoom 150 gives 16.5.
    /// </summary>
    private FontInfo.FontInfoList BuildFontList(TextRun.Collection runs)
    {
        int count = runs.Count();
        this.textRuns.Reset(count);
        for (int i = 0; i < count; i++)
        {
            TextRun run = runs.Get(i);
            string fontName = run.FontName();
            double size = run.FontSize() * base.GetZoom() * 0.01;
            FontStyleInfo style = run.Style();
            FontInfo font = FontInfo.Create(this, fontName, size, style);
            this.textRuns.Add(font);
        }
        return this.textRuns;
    }

    /// <summary>
    /// Measures the target's runs either through its LayoutCache tag or through a TextBlock.
    /// Stacked width is then widened, and both sizes are clamped to any positive constraint.
    /// </summary>
    private void MeasureRuns(CenterableCell target, FontInfo.FontInfoList fonts, double constraintWidth, double constraintHeight, out double width, out double height)
    {
        TextRun.Collection runs = target.GetRuns();
        bool rich = runs.IsRich();
        bool phonetic = runs.HasPhonetic();
        bool stacked = target.IsStacked();
        bool haveWidth = constraintWidth > 0d;
        bool haveHeight = constraintHeight > 0d;
        LayoutCache cache = target.GetTag() as LayoutCache;
        if (cache != null)
        {
            bool cached = false;
            // The cache lookup is tried only for plain, non-stacked, non-phonetic text, keyed by
            // text, primary font and width, with an absent width as positive infinity.
            if (!rich && !stacked && !phonetic)
            {
                string text = runs.GetSource().GetText();
                FontInfo font = fonts.Primary();
                if (!haveWidth)
                    constraintWidth = double.PositiveInfinity;
                cached = cache.TryGet(text, font, constraintWidth);
            }
            // On a miss, an absent width is passed to the cache as 0 and an absent height as
            // double.MaxValue.
            if (!cached)
            {
                if (!haveWidth)
                    constraintWidth = 0d;
                if (!haveHeight)
                    constraintHeight = double.MaxValue;
                cache.Measure(this, runs, fonts, constraintWidth, constraintHeight, stacked);
            }
            width = cache.Width();
            height = cache.Height();
        }
        else
        {
            bool measuredHeight = target.UsesMeasuredHeight();
            System.Windows.Controls.TextBlock textBlock = null;
            // An attached target may carry a TextBlockHolder whose own block is prepared and
            // measured. Otherwise one of the shared blocks is used, the alternate one for rich
            // text.
            if (!target.IsDetached())
            {
                TextBlockHolder holder = target.GetTag() as TextBlockHolder;
                if (holder != null)
                {
                    textBlock = holder.GetTextBlock();
                    SpreadsheetWpfConverter.PrepareTextBlock(textBlock);
                }
            }
            if (textBlock == null)
                textBlock = rich ? this.altMeasureBlock : this.measureBlock;
            this.RenderRunBlock(runs, fonts, null, stacked, textBlock);
            // WPF Measure treats positive infinity as no limit on that axis.
            if (!haveWidth)
                constraintWidth = double.PositiveInfinity;
            if (!haveHeight)
                constraintHeight = double.PositiveInfinity;
            this.MeasureBlock(textBlock, measuredHeight, constraintWidth, constraintHeight, out width, out height);
        }
        // Stacked width is widened by half, so 20 becomes 30, then clamped only when a width
        // constraint was given.
        if (stacked)
            width = width * 1.5;
        if (haveWidth)
            width = System.Math.Min(width, constraintWidth);
        if (haveHeight)
            height = System.Math.Min(height, constraintHeight);
    }

    /// <summary>
    /// Non-stacked text first tries the font's simple measurement; stacked text, or a failed simple
    /// measurement, falls back to laying out measureBlock. Insets are added afterward and the sum
    /// is clamped, so text 50 wide with insets totalling 4 and a constraint of 52 gives 52.
    /// </summary>
    private void MeasureString(ElementKind kind, FontInfo font, string text, bool stacked, bool measuredHeight, double constraintWidth, double constraintHeight, out double width, out double height)
    {
        bool haveWidth = constraintWidth > 0d;
        bool haveHeight = constraintHeight > 0d;
        // Stacked text keeps a zero width here because it skips the simple measurement; the
        // fallback below turns an absent width into infinity.
        if (!stacked && !haveWidth)
            constraintWidth = double.PositiveInfinity;
        if (stacked || !font.TryMeasureSimple(text, out width, out height, constraintWidth))
        {
            SpreadsheetWpfConverter.SetText(this, font, null, text, stacked, this.measureBlock);
            if (!haveWidth)
                constraintWidth = double.PositiveInfinity;
            if (!haveHeight)
                constraintHeight = double.PositiveInfinity;
            this.MeasureBlock(this.measureBlock, measuredHeight, constraintWidth, constraintHeight, out width, out height);
        }
        RunMetrics metrics = SpreadsheetWpfConverter.GetRunMetrics(this, kind, font);
        double horizontalInsets = metrics.LeftInset() + metrics.RightInset();
        double verticalInsets = metrics.TopInset() + metrics.BottomInset();
        if (stacked)
            width = width * 1.5;
        width = width + horizontalInsets;
        height = height + verticalInsets;
        if (haveWidth)
            width = System.Math.Min(width, constraintWidth);
        if (haveHeight)
            height = System.Math.Min(height, constraintHeight);
    }

    /// <summary>
    /// Applies the measured-height setting to the block, runs the WPF measure pass against the
    /// constraint and reports the block's desired size.
    /// </summary>
    private void MeasureBlock(System.Windows.Controls.TextBlock textBlock, bool measuredHeight, double constraintWidth, double constraintHeight, out double width, out double height)
    {
        SpreadsheetWpfConverter.ConfigureMeasure(textBlock, measuredHeight);
        textBlock.Measure(new System.Windows.Size(constraintWidth, constraintHeight));
        System.Windows.Size desiredSize = textBlock.DesiredSize;
        width = desiredSize.Width;
        height = desiredSize.Height;
    }

    /// <summary>
    /// Static lookup from WPF print media names to spreadsheet paper sizes, used by ApplyPageSetup.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal class PaperSizeMap
    {
        /// <summary>
        /// Filled once by the static constructor before first use of the class.
        /// </summary>
        internal static Dictionary<System.Printing.PageMediaSizeName, PaperSize> PaperSizes;

        /// <summary>
        /// Has no state to set up; only the static dictionary is read.
        /// </summary>
        public PaperSizeMap()
        {
        }

        static PaperSizeMap()
        {
            PaperSizeMap.PaperSizes = new Dictionary<System.Printing.PageMediaSizeName, PaperSize>
            {
                { System.Printing.PageMediaSizeName.Unknown, PaperSize.Unknown },
                { System.Printing.PageMediaSizeName.NorthAmericaLetter, PaperSize.Letter },
                { System.Printing.PageMediaSizeName.NorthAmericaTabloid, PaperSize.Tabloid },
                { System.Printing.PageMediaSizeName.NorthAmericaLegal, PaperSize.Legal },
                { System.Printing.PageMediaSizeName.NorthAmericaStatement, PaperSize.Statement },
                { System.Printing.PageMediaSizeName.NorthAmericaExecutive, PaperSize.Executive },
                { System.Printing.PageMediaSizeName.ISOA3, PaperSize.A3 },
                { System.Printing.PageMediaSizeName.ISOA4, PaperSize.A4 },
                { System.Printing.PageMediaSizeName.ISOA5, PaperSize.A5 },
                { System.Printing.PageMediaSizeName.ISOB4, PaperSize.B4 },
                { System.Printing.PageMediaSizeName.OtherMetricFolio, PaperSize.Folio },
                { System.Printing.PageMediaSizeName.NorthAmericaQuarto, PaperSize.Quarto },
                { System.Printing.PageMediaSizeName.NorthAmericaNote, PaperSize.Note },
                { System.Printing.PageMediaSizeName.NorthAmericaNumber9Envelope, PaperSize.Envelope9 },
                { System.Printing.PageMediaSizeName.NorthAmericaNumber10Envelope, PaperSize.Envelope10 },
                { System.Printing.PageMediaSizeName.NorthAmericaNumber11Envelope, PaperSize.Envelope11 },
                { System.Printing.PageMediaSizeName.NorthAmericaNumber12Envelope, PaperSize.Envelope12 },
                { System.Printing.PageMediaSizeName.NorthAmericaNumber14Envelope, PaperSize.Envelope14 },
                { System.Printing.PageMediaSizeName.NorthAmericaCSheet, PaperSize.CSheet },
                { System.Printing.PageMediaSizeName.NorthAmericaDSheet, PaperSize.DSheet },
                { System.Printing.PageMediaSizeName.NorthAmericaESheet, PaperSize.ESheet },
                { System.Printing.PageMediaSizeName.ISODLEnvelope, PaperSize.EnvelopeDL },
                { System.Printing.PageMediaSizeName.ISOC5Envelope, PaperSize.EnvelopeC5 },
                { System.Printing.PageMediaSizeName.ISOC3Envelope, PaperSize.EnvelopeC3 },
                { System.Printing.PageMediaSizeName.ISOC4Envelope, PaperSize.EnvelopeC4 },
                { System.Printing.PageMediaSizeName.ISOC6Envelope, PaperSize.EnvelopeC6 },
                { System.Printing.PageMediaSizeName.ISOC6C5Envelope, PaperSize.EnvelopeC65 },
                { System.Printing.PageMediaSizeName.ISOB4Envelope, PaperSize.EnvelopeB4 },
                { System.Printing.PageMediaSizeName.ISOB5Envelope, PaperSize.EnvelopeB5 },
                { System.Printing.PageMediaSizeName.OtherMetricItalianEnvelope, PaperSize.EnvelopeItaly },
                { System.Printing.PageMediaSizeName.NorthAmericaMonarchEnvelope, PaperSize.EnvelopeMonarch },
                { System.Printing.PageMediaSizeName.NorthAmericaPersonalEnvelope, PaperSize.EnvelopePersonal },
                { System.Printing.PageMediaSizeName.NorthAmericaGermanStandardFanfold, PaperSize.FanfoldStdGerman },
                { System.Printing.PageMediaSizeName.NorthAmericaGermanLegalFanfold, PaperSize.FanfoldLegalGerman }
            };
        }
    }
}
