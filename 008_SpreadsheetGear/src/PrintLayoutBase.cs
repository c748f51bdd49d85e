/*
 * Lays out and prints pages for either a worksheet range or a chart, drawing each page's header,
 * body and footer through a ShapeRenderer. The base class holds the state its subclasses share:
 * the print area and printer offsets read from the cursor, the content rectangle left after
 * margins, the zoom, the page count and the section currently open. Callers first run Begin, which
 * calls Prepare. RenderAll then wraps the subclass Layout in Page and Body sections. After that,
 * each Print call draws one page and returns whether another follows. A nested header/footer part
 * expands the page setup's '&' codes into up to three aligned text items per page. The chart
 * subclass scales one chart onto a single page, while the range subclass splits a range into pages
 * using breaks, print titles and a fit-to-pages zoom search.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SpreadsheetGear;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Shapes;
using FontStyle = System.Drawing.FontStyle;

/// <summary>Abstract base class for page printing.</summary>
internal abstract class PrintLayoutBase : UIElement.RendererBase, IPrintArea
{
    /// <summary>
    /// ComputeMargins multiplies each page-setup margin by the renderer's origin value and then by
    /// this factor, rounding to an int. For example, a margin of 36 with an origin of 200 gives 36
    /// × 200 × 0.0138… = 100.
    /// </summary>
    private const double PointFactor = 0.013888888888888888;

    private readonly IWorksheet _worksheet;
    private readonly IWorksheetWindowInfo _windowInfo;
    private readonly IPageSetup _pageSetup;
    /// <summary>
    /// Cursor shared with the caller. It fills the print area and printer offsets, supplies the
    /// page and column numbers that header codes print, backs IsCancelled and IsPreview, and is
    /// advanced whenever the zoom changes.
    /// </summary>
    private readonly IRangeCursor _context;
    /// <summary>
    /// Both parts keep a back reference to this instance, so they read the same page setup and open
    /// their sections through it.
    /// </summary>
    private readonly HeaderFooterPart.HeaderPart _header;
    private readonly HeaderFooterPart.FooterPart _footer;

    /// <summary>
    /// Filled from the cursor in ComputeMargins. The header and footer take their initial bounds
    /// from it before any margin is applied.
    /// </summary>
    private CellBounds _printArea;
    /// <summary>
    /// The print area shrunk by all four margins. It is the area the chart is fitted into and the
    /// starting rectangle for the range printer's body and title areas.
    /// </summary>
    private CellBounds _contentRect;
    /// <summary>
    /// Set by every BeginSection and EndSection call, including those made by the header and footer
    /// parts, so it always names the section most recently opened or closed.
    /// </summary>
    private HeaderFooterSection _section;

    /// <summary>Horizontal offset of the printer, in page units.</summary>
    private int _printerOffsetX;

    /// <summary>Vertical offset of the printer, in page units.</summary>
    private int _printerOffsetY;

    /// <summary>
    /// Reset to zero by ComputeMargins and then set by Layout: 1 for a chart, or pages wide times
    /// pages tall for a range.
    /// </summary>
    private int _pageCount;

    /// <summary>Zoom percentage, e.g. 90 for 90%.</summary>
    private int _zoom;

    /// <summary>
    /// Despite their names, these two fields hold the horizontal (row) and vertical (column) pixel
    /// shift passed to SetOffset while a page body is drawn. The chart subclass uses them to place
    /// the fitted chart; the range subclass uses them for centering.
    /// </summary>
    private int _currentRow;
    private int _currentColumn;

    protected abstract void Prepare();

    protected abstract void Layout(ShapeRenderer graphics);

    protected abstract bool RenderPage(ShapeRenderer graphics);

    internal PrintLayoutBase(
        IWorksheet worksheet,
        IWorksheetWindowInfo windowInfo,
        IPageSetup pageSetup,
        IRangeCursor context)
    {
        _worksheet = worksheet;
        _windowInfo = windowInfo;
        _pageSetup = pageSetup;
        _context = context;

        // Starts at the page-setup zoom. The range layout may move it during its fit-to-pages
        // search, and a chart page changes it temporarily while drawing.
        _zoom = this.PageSetup.Zoom;
        _header = new HeaderFooterPart.HeaderPart(this);
        _footer = new HeaderFooterPart.FooterPart(this);
    }

    internal int CurrentRow
    {
        get { return _currentRow; }

        set { _currentRow = value; }
    }

    internal int CurrentColumn
    {
        get { return _currentColumn; }

        set { _currentColumn = value; }
    }

    internal CellBounds PrintArea
    {
        get { return _printArea; }
    }

    internal CellBounds ContentRect
    {
        get { return _contentRect; }
    }

    internal IPageSetup PageSetup
    {
        // Every read passes the stored page setup through RangeHelpers.EnablePageSetup, so callers
        // receive that result rather than the raw object.
        get { return RangeHelpers.EnablePageSetup(this.SourcePageSetup); }
    }

    internal HeaderFooterSection Section
    {
        get { return _section; }
    }

    internal int PageCount
    {
        get { return _pageCount; }
    }

    internal override ElementKind GetCategory()
    {
        return ElementKind.Page;
    }

    internal IWorkbook ActiveWorkbook
    {
        get { return this.Worksheet.Workbook; }
    }

    internal EvaluationContext ExtendedWorkbook
    {
        // The as-cast yields null when the workbook is not an EvaluationContext.
        get { return this.ActiveWorkbook as EvaluationContext; }
    }

    internal IWorkbookSet SheetWorkbookSet
    {
        get { return this.ActiveWorkbook.WorkbookSet; }
    }

    internal IWorksheet Worksheet
    {
        get { return _worksheet; }
    }

    internal Worksheet2 ExtendedWorksheet
    {
        // The direct cast throws InvalidCastException when the worksheet is not a Worksheet2.
        get { return (Worksheet2)this.Worksheet; }
    }

    /// <summary>Zoom percentage, e.g. 90 for 90%.</summary>
    internal int Zoom
    {
        get { return _zoom; }
    }

    /// <summary>
    /// Layout pass with rendering set to false. Sections open Page then Body and close in reverse
    /// order, so every BeginDraw is matched by an EndDraw in nested order.
    /// </summary>
    internal void RenderAll(ShapeRenderer graphics)
    {
        this.BeginSection(graphics, false, HeaderFooterSection.Page);
        this.BeginSection(graphics, false, HeaderFooterSection.Body);

        this.Layout(graphics);

        this.EndSection(graphics, false, HeaderFooterSection.Body);
        this.EndSection(graphics, false, HeaderFooterSection.Page);
    }

    /// <summary>
    /// Draws one page. The header is drawn inside the Page section but before Body opens, and the
    /// footer is drawn after Body closes; each opens its own Header or Footer section.
    /// </summary>
    internal bool Print(ShapeRenderer graphics)
    {
        this.BeginSection(graphics, true, HeaderFooterSection.Page);

        // The shift applies only when printing for real (not previewing) and the cursor reported a
        // non-zero printer offset.
        var shiftForPrinter =
            !this.IsPreview && this.HasPrinterOffset;

        if (shiftForPrinter)
        {
            // Moves the origin back by the printer offset for the whole page. The matching
            // positive call below restores the renderer for the next caller.
            graphics.SetOffset(-_printerOffsetX, -_printerOffsetY, false);
        }

        _header.Draw(graphics);
        this.BeginSection(graphics, true, HeaderFooterSection.Body);

        // The subclass returns whether another page follows. That value is returned unchanged
        // after the footer has been drawn and the offset undone.
        var morePages = this.RenderPage(graphics);

        this.EndSection(graphics, true, HeaderFooterSection.Body);

        _footer.Draw(graphics);

        if (shiftForPrinter)
        {
            graphics.SetOffset(_printerOffsetX, _printerOffsetY, false);
        }

        this.EndSection(graphics, true, HeaderFooterSection.Page);

        return morePages;
    }

    /// <summary>
    /// Resets the subclass's position before printing. For a range this moves to the first cell of
    /// the print range; for a chart it does nothing.
    /// </summary>
    internal void Begin()
    {
        this.Prepare();
    }

    EvaluationContext IPrintArea.GetWorkbook()
    {
        return this.ExtendedWorkbook;
    }

    /// <summary>The zoom the page's text is measured at.</summary>
    int IPrintArea.GetDpiBase()
    {
        return this.Zoom;
    }

    IWorkbookSet IPrintArea.SheetWrapper
    {
        get { return this.SheetWorkbookSet; }
    }

    IPageSetup IPrintArea.PageSetup
    {
        get { return this.PageSetup; }
    }

    /// <summary>
    /// The cursor's start renderer. The range printer hands out its text metrics to panes that ask
    /// for a draw context.
    /// </summary>
    private ShapeRenderer DrawingSurface
    {
        get { return this.Context.Start; }
    }

    /// <summary>True if the page content is shifted by a row or column offset.</summary>
    private bool HasPageOffset
    {
        // Lets Print and RenderPage skip a pair of SetOffset calls when both pixel shifts are
        // zero.
        get { return _currentRow != 0 || _currentColumn != 0; }
    }

    /// <summary>True if the printer reports a non-zero offset.</summary>
    private bool HasPrinterOffset
    {
        get { return _printerOffsetX != 0 || _printerOffsetY != 0; }
    }

    /// <summary>
    /// Read from Context.IsFirst. When true, the range layout's page-counting loop stops at once.
    /// </summary>
    private bool IsCancelled
    {
        get { return this.Context.IsFirst; }
    }

    private bool IsPreview
    {
        // Read from Context.IsLast. When true, Print does not apply the printer-offset shift.
        get { return this.Context.IsLast; }
    }

    private IPageSetup SourcePageSetup
    {
        get { return _pageSetup; }
    }

    private IRangeCursor Context
    {
        get { return _context; }
    }

    private IWorksheetWindowInfo WindowInfo
    {
        get { return _windowInfo; }
    }

    /// <summary>
    /// Each margin is converted with PointFactor, rounded, and then raised to at least the matching
    /// printer offset by Math.Max. For example, a left margin of 36 on an origin of 200 gives 100,
    /// but a printer offset of 120 lifts it to 120. Header and footer margins follow the vertical
    /// offset.
    /// </summary>
    private void ComputeMargins(ShapeRenderer graphics)
    {
        _pageCount = 0;
        double width = graphics.OriginX();
        double height = graphics.OriginY();

        // Must run before the margins are computed, because the Math.Max floors below use the
        // printer offsets filled here.
        this.Context.GetPosition(out _printArea, out _printerOffsetX, out _printerOffsetY);

        var pageSetup = this.PageSetup;

        var leftMargin = Math.Max((int)Math.Round(
            pageSetup.LeftMargin * width * PointFactor),
            _printerOffsetX);
        var rightMargin = Math.Max((int)Math.Round(
            pageSetup.RightMargin * width * PointFactor),
            _printerOffsetX);
        var topMargin = Math.Max((int)Math.Round(
            pageSetup.TopMargin * height * PointFactor),
            _printerOffsetY);
        var bottomMargin = Math.Max((int)Math.Round(
            pageSetup.BottomMargin * height * PointFactor),
            _printerOffsetY);
        var headerMargin = Math.Max((int)Math.Round(
            pageSetup.HeaderMargin * height * PointFactor),
            _printerOffsetY);
        var footerMargin = Math.Max((int)Math.Round(
            pageSetup.FooterMargin * height * PointFactor),
            _printerOffsetY);

        // The header and footer receive the print-area bounds before the margins are taken off;
        // their edges are adjusted afterwards.
        _contentRect = _printArea;
        _header.SetBounds(_contentRect);

        _footer.SetBounds(_contentRect);

        // Moves the origin in by the left and top margins and shrinks the size by both opposing
        // margins. For example, a print area 1000 wide with margins of 100 and 80 gives X + 100
        // and a width of 820.
        _contentRect.X(_contentRect.X() + leftMargin);
        _contentRect.Y(_contentRect.Y() + topMargin);

        _contentRect.Width(_contentRect.Width() - (leftMargin + rightMargin));
        _contentRect.Height(_contentRect.Height() - (topMargin + bottomMargin));

        // The header spans the content width, starts at the header margin from the top, and its
        // height is reduced by that margin.
        _header.SetLeft(_contentRect.X());
        _header.SetTop(headerMargin);
        _header.SetWidth(_contentRect.Width());
        _header.SetHeight(_header.GetHeight() - headerMargin);

        // The footer gets the same left edge and width as the content. Its vertical position stays
        // as set from the print area; only its height is reduced by the footer margin.
        _footer.SetLeft(_contentRect.X());
        _footer.SetWidth(_contentRect.Width());
        _footer.SetHeight(_footer.GetHeight() - footerMargin);
    }

    private void EndSection(
        ShapeRenderer graphics,
        bool rendering,
        HeaderFooterSection section)
    {
        // The section is stored before forwarding, so Section already names the section being
        // closed while EndDraw runs.
        _section = section;
        this.EndDraw(graphics, rendering);
    }

    private void BeginSection(
        ShapeRenderer graphics,
        bool rendering,
        HeaderFooterSection section)
    {
        // The section is stored before forwarding, so Section already names the new section while
        // BeginDraw runs.
        _section = section;
        this.BeginDraw(graphics, rendering);
    }

    /// <summary>Renders a page header or footer with its left, center and right text.</summary>
    internal abstract class HeaderFooterPart : CellExtent
    {
        private readonly PrintLayoutBase _owner;
        /// <summary>
        /// Cleared at the start of each Draw and detached at its end, so it only ever holds the
        /// items built for the current page.
        /// </summary>
        private readonly CenterableCell.UiElementCollection _elements;

        internal abstract string CenterText { get; }

        internal abstract string LeftText { get; }

        internal abstract string RightText { get; }

        internal abstract HeaderFooterSection Section { get; }

        internal abstract VAlign VerticalAlign { get; }

        internal HeaderFooterPart(PrintLayoutBase owner)
        {
            _owner = owner;
            _elements = new CenterableCell.UiElementCollection();
        }

        internal IPageSetup OwnerPageSetup
        {
            get { return this.Owner.PageSetup; }
        }

        internal PrintLayoutBase Owner
        {
            get { return _owner; }
        }

        /// <summary>
        /// Opens this part's own section, rebuilds up to three text items from the left, center and
        /// right texts, and then detaches them and closes the section. The section pair is still
        /// issued when every text is empty.
        /// </summary>
        internal override void Draw(ShapeRenderer graphics)
        {
            this.Owner.BeginSection(graphics, true, this.Section);

            _elements.Reset(0);

            var leftText = this.LeftText;
            var centerText = this.CenterText;
            var rightText = this.RightText;

            if (leftText.Length + centerText.Length + rightText.Length != 0)
            {
                HAlign horizontalAlign;
                var verticalAlign = this.VerticalAlign;
                var builder = new StringBuilder();

                // Part 0 is the left text with left alignment, part 1 the center text, and part 2
                // the right text.
                for (var part = 0; part < 3; part++)
                {
                    string text;

                    switch (part)
                    {
                        case 0:
                            text = leftText;
                            horizontalAlign = HAlign.Left;
                            break;

                        case 1:
                            text = centerText;
                            horizontalAlign = HAlign.Center;
                            break;

                        default:
                            text = rightText;
                            horizontalAlign = HAlign.Right;
                            break;
                    }

                    // An empty text produces no item for that position.
                    if (text.Length != 0)
                    {
                        // The builder is reused across parts. It is cleared here, and the font
                        // name, size and style are re-read from the workbook default for each
                        // part, so a format code in one part never carries over to another.
                        builder.Length = 0;

                        var workbook = this.Owner.ExtendedWorkbook;
                        var codes = workbook.GetCodeMap();
                        var defaultFormat = workbook.GetDefaultFormat();

                        var fontName = defaultFormat.FontName();
                        // Twips divided by 20 gives points; for example, 220 twips gives 11.
                        var fontSize = defaultFormat.FontSizeTwips() / 20f;

                        var fontStyle = FontStyle.Regular;

                        // Characters other than '&' are copied as they are. An '&' starts a code
                        // that is read from the next character.
                        for (var index = 0; index < text.Length; index++)
                        {
                            var current = text[index];

                            if (current != '&')
                            {
                                builder.Append(current);
                                continue;
                            }

                            // A lone '&' at the end of the text is dropped.
                            if (index + 1 >= text.Length)
                            {
                                continue;
                            }

                            // The raw character after '&' is translated through the workbook's
                            // code map, and the switch tests the translated code. The variable
                            // current keeps the raw character for the fallback branches below.
                            current = text[++index];
                            var code = codes.MapCode(current);

                            switch (code)
                            {
                                // Appends Context.RowIndex as the page number, optionally adjusted
                                // by a signed decimal offset written right after the code. The
                                // offset is only read when at least two characters follow. For
                                // example, "&P+10" with RowIndex 3 consumes "+10" and appends 13.
                                case 'P':
                                    var pageNumber = this.Owner.Context.RowIndex;

                                    if (index + 2 < text.Length)
                                    {
                                        bool plus;
                                        if ((plus = text[index + 1] == '+') || text[index + 1] == '-')
                                        {
                                            if (char.IsDigit(text[index + 2]))
                                            {
                                                var offset = text[index + 2] - 48;
                                                index += 2;

                                                while (index + 1 < text.Length && char.IsDigit(text[index + 1]))
                                                {
                                                    offset = offset * 10 + (text[++index] - 48);
                                                }

                                                if (plus)
                                                {
                                                    pageNumber += offset;
                                                }
                                                else
                                                {
                                                    pageNumber -= offset;
                                                }
                                            }
                                        }
                                    }

                                    builder.Append(pageNumber);

                                    continue;

                                // Bold, italic and underline take effect only before any text has
                                // been built for this part, because each part gets a single font.
                                // Once text exists, these codes are consumed with no effect.
                                case 'B':
                                    if (builder.Length != 0)
                                    {
                                        continue;
                                    }

                                    fontStyle |= FontStyle.Bold;

                                    continue;

                                case 'I':
                                    if (builder.Length != 0)
                                    {
                                        continue;
                                    }

                                    fontStyle |= FontStyle.Italic;

                                    continue;

                                case 'U':
                                    if (builder.Length != 0)
                                    {
                                        continue;
                                    }

                                    fontStyle |= FontStyle.Underline;

                                    continue;

                                // A doubled '&' appends the raw second character as literal text.
                                case '&':
                                    builder.Append(current);

                                    continue;

                                case 'D':
                                    // Uses the current culture's short date format; the 'T' code
                                    // below uses its short time format.
                                    builder.Append(DateTime.Today.ToShortDateString());

                                    continue;

                                case 'T':
                                    builder.Append(DateTime.Now.ToShortTimeString());

                                    continue;

                                // The workbook name, the worksheet name and Context.ColumnIndex
                                // are appended for the codes F, A and N respectively.
                                case 'F':
                                    builder.Append(((IWorkbook)workbook).Name);

                                    continue;

                                case 'A':
                                    builder.Append(this.Owner.Worksheet.Name);

                                    continue;

                                case 'N':
                                    builder.Append(this.Owner.Context.ColumnIndex);

                                    continue;

                                // Reads a font spec up to the next double quote. The first comma
                                // part is a font name unless it is empty or "-". Later parts are
                                // matched case-insensitively as style words, and unknown words are
                                // ignored. REGULAR adds nothing and does not clear styles set
                                // earlier.
                                case '"':
                                    var closing = text.IndexOf('"', index + 1);
                                    if (closing >= 0)
                                    {
                                        // The spec is applied only before any text is built, but
                                        // index jumps to the closing quote either way, so the spec
                                        // never shows as text.
                                        if (builder.Length == 0)
                                        {
                                            string[] fontParts = text.Substring(index + 1, closing - index - 1).Split(new char[] { ',' });
                                            if (fontParts.Length != 0)
                                            {
                                                if (fontParts[0].Length != 0 && fontParts[0] != "-")
                                                {
                                                    fontName = fontParts[0];
                                                }

                                                for (int partIndex = 1; partIndex < fontParts.Length; partIndex++)
                                                {
                                                    switch (fontParts[partIndex].ToUpper())
                                                    {
                                                        case "REGULAR":
                                                            break;
                                                        case "BOLD":
                                                            fontStyle |= FontStyle.Bold;
                                                            break;
                                                        case "ITALIC":
                                                            fontStyle |= FontStyle.Italic;
                                                            break;
                                                        case "BOLD ITALIC":
                                                            fontStyle |= FontStyle.Bold | FontStyle.Italic;
                                                            break;
                                                    }
                                                }
                                            }
                                        }

                                        index = closing;
                                        continue;
                                    }

                                    // With no closing quote, control falls to the digit and
                                    // literal handling below, which appends the '&' and the quote
                                    // character as text.
                                    break;
                            }

                            // A digit after '&' starts a font size. Further digits are read only
                            // while the size is under 1000. For example, "&14" gives 14, while
                            // "&12345" stops at 1234 and leaves the '5' to be copied as text. The
                            // size is applied only before any text is built, but its digits are
                            // consumed either way.
                            if (char.IsDigit(current))
                            {
                                int size = current - 48;
                                while (index + 1 < text.Length && size < 1000 && char.IsDigit(current = text[index + 1]))
                                {
                                    index++;
                                    size = size * 10 + (current - 48);
                                }

                                if (builder.Length == 0)
                                {
                                    fontSize = size;
                                }
                            }
                            else
                            {
                                // Any other unrecognised code is kept as its literal two
                                // characters.
                                builder.Append('&');
                                builder.Append(current);
                            }
                        }

                        // Each non-empty part becomes one black text item with its alignment,
                        // text, font and the part's current bounds. It is measured and processed
                        // at once, before the next part is built.
                        var item = _elements.Add();
                        item.SetHorizontalAlignment(horizontalAlign);
                        item.SetVerticalAlignment(verticalAlign);
                        item.SetText(builder.ToString());
                        item.SetFont(fontName, fontSize, fontStyle, Colors.Black);
                        item.SetBounds(this.GetBounds());
                        item.Measure(graphics);
                        item.ProcessCommand(graphics);
                    }
                }
            }

            // Detaches every item built in this call with DetachMode.Remove before the section is
            // closed.
            _elements.RemoveUIElements(graphics, DetachMode.Remove);

            this.Owner.EndSection(graphics, true, this.Section);
        }

        /// <summary>Page footer.</summary>
        internal class FooterPart :
            HeaderFooterPart
        {
            internal FooterPart(PrintLayoutBase owner)
                : base(owner)
            {
            }

            internal override string CenterText
            {
                get { return this.OwnerPageSetup.CenterFooter; }
            }

            internal override string LeftText
            {
                get { return this.OwnerPageSetup.LeftFooter; }
            }

            internal override string RightText
            {
                get { return this.OwnerPageSetup.RightFooter; }
            }

            internal override HeaderFooterSection Section
            {
                get { return HeaderFooterSection.Footer; }
            }

            internal override VAlign VerticalAlign
            {
                // Bottom alignment places footer text at the lower edge of bounds whose height
                // ComputeMargins has reduced by the footer margin.
                get { return VAlign.Bottom; }
            }
        }

        /// <summary>Page header.</summary>
        internal class HeaderPart :
            HeaderFooterPart
        {
            internal HeaderPart(PrintLayoutBase owner)
                : base(owner)
            {
            }

            internal override string CenterText
            {
                get { return this.OwnerPageSetup.CenterHeader; }
            }

            internal override string LeftText
            {
                get { return this.OwnerPageSetup.LeftHeader; }
            }

            internal override string RightText
            {
                get { return this.OwnerPageSetup.RightHeader; }
            }

            internal override HeaderFooterSection Section
            {
                get { return HeaderFooterSection.Header; }
            }

            internal override VAlign VerticalAlign
            {
                // Top alignment places header text at the upper edge of bounds that start at the
                // header margin.
                get { return VAlign.Top; }
            }
        }
    }

    /// <summary>Prints a chart scaled to fit a single page.</summary>
    internal class ChartPage :
        PrintLayoutBase,
        IChartHost
    {
        private readonly IChart _chart;

        /// <summary>
        /// The worksheet and its window info are reached by casting the chart to AxisSettings.
        /// Margins and header/footer texts come from the chart's own page setup.
        /// </summary>
        internal ChartPage(IChart chart, IRangeCursor context)
            : base(((AxisSettings)chart).GetWorksheet(), ((IWorksheet)((AxisSettings)chart).GetWorksheet()).WindowInfo, chart.PageSetup, context)
        {
            _chart = chart;
        }

        /// <summary>
        /// Only the margins need computing, since the whole chart always goes on exactly one page.
        /// </summary>
        protected override void Layout(ShapeRenderer graphics)
        {
            this.ComputeMargins(graphics);
            _pageCount = 1;
        }

        /// <summary>
        /// Converts the chart area's two size values with PointsToPixelsX and PointsToPixelsY, fits
        /// the result into the content rectangle, draws it at the fitted position and size, and
        /// then restores the offset and zoom.
        /// </summary>
        protected override bool RenderPage(ShapeRenderer graphics)
        {
            var metrics = graphics.GetOwner();
            var chartArea = this.ChartImpl.ᜅ();
            var renderer = new ChartRenderer(this);

            // Marking every option dirty makes the new renderer compute all chart parts from
            // scratch for this page.
            renderer.GetChangeTracker().MarkDirty(ViewOptions.AllOptions);

            var widthPoints = chartArea.ᜏ();
            var heightPoints = chartArea.ᜎ();

            var width = metrics.PointsToPixelsX(widthPoints);
            var height = metrics.PointsToPixelsY(heightPoints);

            var chartBounds = new CellBounds(0, 0, width, height);

            CellBounds fitted;
            float ratio;

            this.FitToArea(chartBounds, _contentRect, out fitted, out ratio);

            // The drawing zoom is divided by the fit ratio; for example, 100 with a ratio of 2
            // gives 50. When this differs from the stored zoom it is applied and the cursor is
            // advanced. The block at the end restores the old zoom and advances again.
            var zoom = (int)(graphics.ZoomPercent() / ratio);
            var previousZoom = _zoom;

            if (zoom != _zoom)
            {
                _zoom = zoom;
                base.Context.Advance();
            }

            // The fitted rectangle's X and Y become the horizontal and vertical pixel shift, so
            // the chart, drawn from the origin at the plot size set below, lands centered in the
            // content rectangle.
            this.CurrentRow = fitted.X();
            this.CurrentColumn = fitted.Y();

            renderer.SetPlotSize(fitted.Width(), fitted.Height());

            if (this.HasPageOffset)
            {
                graphics.SetOffset(this.CurrentRow, this.CurrentColumn, false);
            }

            this.Render(graphics, LinePaintMode.Solid);
            renderer.RenderFrame(graphics);

            if (this.HasPageOffset)
            {
                graphics.SetOffset(-this.CurrentRow, -this.CurrentColumn, false);
            }

            if (previousZoom != _zoom)
            {
                _zoom = previousZoom;
                base.Context.Advance();
            }

            // A chart always occupies a single page.
            return false;
        }

        /// <summary>
        /// A chart page keeps no position, so there is nothing to reset.
        /// </summary>
        protected override void Prepare()
        {
        }

        private IChart Chart
        {
            get { return _chart; }
        }

        private AxisSettings ChartImpl
        {
            get { return (AxisSettings)this.Chart; }
        }

        /// <summary>Scales the source size to fit the target area and centers it there.</summary>
        private void FitToArea(
            CellBounds source,
            CellBounds target,
            out CellBounds result,
            out float ratio)
        {
            float sourceWidth = source.Width();
            float sourceHeight = source.Height();
            float targetWidth = target.Width();
            float targetHeight = target.Height();

            FloatVector2 size;

            this.ComputeScale(sourceWidth, sourceHeight, targetWidth, targetHeight, out size, out ratio);

            var fittedWidth = size.X();
            var fittedHeight = size.Y();

            var x = target.X() + Math.Abs(fittedWidth - targetWidth) / 2f;
            var y = target.Y() + Math.Abs(fittedHeight - targetHeight) / 2f;

            var rect = new RectF(x, y, fittedWidth, fittedHeight);
            result = CellBounds.FromRect(rect);
        }

        private void ComputeScale(
            float sourceWidth,
            float sourceHeight,
            float targetWidth,
            float targetHeight,
            out FloatVector2 size,
            out float ratio)
        {
            // Taking the larger of the two quotients makes the limiting dimension exactly fill the
            // target while keeping the aspect ratio. A ratio below 1 enlarges the source.
            ratio = Math.Max(
                sourceWidth / targetWidth,
                sourceHeight / targetHeight);

            size = new FloatVector2(sourceWidth / ratio, sourceHeight / ratio);
        }

        IChart IChartHost.Chart
        {
            get { return this.Chart; }
        }

        AxisSettings.ChartLayout IChartHost.ChartOptions
        {
            // Returns null for chart options.
            get { return null; }
        }
    }

    /// <summary>Prints a worksheet range over one or more pages.</summary>
    internal class RangePrinter :
        PrintLayoutBase,
        IPaneHost
    {
        /// <summary>
        /// One pane per page area, indexed by the integer value of _area; CurrentSlot returns the
        /// entry for the area currently selected.
        /// </summary>
        private readonly List<PaneModel> _slots;
        /// <summary>
        /// Cleared whenever SelectArea switches areas, so cached cells never cross from one area
        /// into another.
        /// </summary>
        private readonly CellCache _cellCache;

        private Range2 _printRange;

        private CellBounds _cornerRect;
        private CellBounds _titleRowsRect;
        private CellBounds _titleColumnsRect;
        private CellBounds _bodyRect;

        private PageArea _area;

        /// <summary>
        /// When true, the print range's first row and column are forced to 0, and the first layout
        /// pass widens the range column by column.
        /// </summary>
        private bool _fromOrigin;

        /// <summary>
        /// Filled from the Print_Titles name. A count of 0 means there is no title strip in that
        /// direction, and the start index then stays at 0.
        /// </summary>
        private int _titleRow;
        private int _titleRowCount;
        private int _titleColumn;
        private int _titleColumnCount;

        /// <summary>
        /// Top-left cell of the current page's body. Layout walks it while counting pages, Prepare
        /// resets it, and RenderPage advances it after each page.
        /// </summary>
        private int _row;
        private int _column;

        /// <summary>
        /// The full heading sizes belong to whichever area holds the page's top-left corner. The
        /// body sizes drop to 0 when a title strip already carries the headings on that side.
        /// </summary>
        private int _headingWidth;
        private int _headingHeight;
        private int _bodyHeadingWidth;
        private int _bodyHeadingHeight;

        internal RangePrinter(
            IRange range,
            IRangeCursor context,
            bool fromOrigin)
            : base(range.Worksheet, range.Worksheet.WindowInfo, range.Worksheet.PageSetup, context)
        {
            var worksheet = range.Worksheet;

            var lastRow = range.Row + range.RowCount - 1;
            var lastColumn = range.Column + range.ColumnCount - 1;

            IRange usedRange = null;

            // Whole-column ranges end at the used range's last row; for example, with columns A:C
            // and rows used up to index 49, the last row is 49. Whole-row ranges likewise end at
            // the used range's last column, and the used range is fetched at most once.
            if (range.IsEntireColumns)
            {
                usedRange = ((Worksheet2)worksheet).GetUsedRange();
                lastRow = usedRange.Row + usedRange.RowCount - 1;
            }

            if (range.IsEntireRows)
            {
                if (usedRange == null)
                {
                    usedRange = ((Worksheet2)worksheet).GetUsedRange();
                }

                lastColumn = usedRange.Column + usedRange.ColumnCount - 1;
            }

            // One pane model for each page area: corner, title rows, title columns and body.
            _slots = new List<PaneModel>(4);

            for (var slot = 0; slot < 4; slot++)
            {
                _slots.Add(new PaneModel(this));
            }

            _cellCache = new CellCache();
            _cellCache.Clear();

            _printRange = new Range2(
                range.Row,
                range.Column,
                lastRow,
                lastColumn);

            _fromOrigin = fromOrigin;

            if (fromOrigin)
            {
                _printRange.FirstRow(0);
                _printRange.FirstColumn(0);
            }

            // When no Print_Titles name exists, or it refers to no range, printing proceeds
            // without title strips.
            var printTitles = worksheet.Names["Print_Titles"];

            if (printTitles == null)
            {
                return;
            }

            var titles = printTitles.RefersToRange;

            if (titles == null)
            {
                return;
            }

            // An entire-column area that is not also entire-row sets the title columns, and an
            // entire-row area sets the title rows, each only once. A second area of the same kind,
            // or an area that is neither entire rows nor entire columns, throws
            // InvalidOperationException with its address.
            for (var index = 0; index < titles.AreaCount; index++)
            {
                var area = titles.GetArea(index);
                var columnTitle = area.IsEntireColumns && _titleColumnCount == 0;

                if (columnTitle && !area.IsEntireRows)
                {
                    _titleColumn = area.Column;
                    _titleColumnCount = area.ColumnCount;

                    continue;
                }

                if (!columnTitle && area.IsEntireRows && _titleRowCount == 0)
                {
                    _titleRow = area.Row;
                    _titleRowCount = area.RowCount;

                    continue;
                }

                throw new InvalidOperationException(string.Format("Invalid print title: {0}.", area.Address));
            }
        }

        /// <summary>
        /// Each outer pass resets the position, recomputes margins and rectangles, and counts the
        /// pages down and across. With FitToPages on, the passes binary-search the zoom between 10
        /// and 100 until the largest zoom that meets the page limits is found.
        /// </summary>
        protected override void Layout(ShapeRenderer graphics)
        {
            var metrics = graphics.GetOwner();
            var pageSetup = this.PageSetup;
            var maxZoom = 100;
            var minZoom = 10;
            int pagesTall, pagesWide;

            while (true)
            {
                this.Prepare();
                base.ComputeMargins(graphics);

                _bodyRect = _contentRect;

                var printHeadings = pageSetup.PrintHeadings;

                // When headings are printed, the heading width is sized for the highest row number
                // to be printed and the heading height comes from the label width; otherwise both
                // are 0.
                _headingWidth = _bodyHeadingWidth = printHeadings ? metrics.GetNumberWidth(this.LastPrintRow) : 0;
                _headingHeight = _bodyHeadingHeight = printHeadings ? metrics.LabelWidth() : 0;

                // All four rectangles start as the whole content area and are then trimmed
                // according to which title strips exist.
                _cornerRect = _titleRowsRect = _titleColumnsRect = _bodyRect;

                // With both kinds of titles, the corner holds the shared top-left block. The
                // title-column strip runs down its left side and the title-row strip across its
                // top, and the body takes the remaining area at the lower right. The body gets no
                // headings, because the title strips already draw them.
                if (_titleRowCount != 0)
                {
                    if (_titleColumnCount != 0)
                    {
                        this.MeasureArea(graphics, PageArea.Corner, _bodyRect, _headingWidth, _headingHeight);

                        var cornerWidth = this.Content.Width() + _headingWidth;
                        var cornerHeight = this.Content.Height() + _headingHeight;
                        var remainingWidth = _bodyRect.Width() - cornerWidth;
                        var remainingHeight = _bodyRect.Height() - cornerHeight;

                        _titleColumnsRect.Width(cornerWidth);
                        _cornerRect.Width(cornerWidth);

                        _titleRowsRect.Height(cornerHeight);
                        _cornerRect.Height(cornerHeight);

                        var left = _cornerRect.Right() + 1;
                        _bodyRect.X(left);
                        _titleRowsRect.X(left);

                        _bodyRect.Width(remainingWidth);
                        _titleRowsRect.Width(remainingWidth);

                        var top = _cornerRect.Bottom() + 1;
                        _bodyRect.Y(top);
                        _titleColumnsRect.Y(top);

                        _bodyRect.Height(remainingHeight);
                        _titleColumnsRect.Height(remainingHeight);

                        _bodyHeadingWidth = _bodyHeadingHeight = 0;
                    }
                    else
                    {
                        // With title rows only, the row strip takes its measured height plus the
                        // heading height at the top, and the body starts just below it.
                        this.MeasureArea(graphics, PageArea.TitleRows, _bodyRect, _headingWidth, _headingHeight);

                        _titleRowsRect.Height(this.Content.Height() + _headingHeight);
                        _bodyRect.Y(_titleRowsRect.Bottom() + 1);
                        _bodyRect.Height(_bodyRect.Height() - _titleRowsRect.Height());

                        _bodyHeadingHeight = 0;
                    }
                }
                else if (_titleColumnCount != 0)
                {
                    // With title columns only, the column strip takes its measured width plus the
                    // heading width at the left, and the body starts just right of it.
                    this.MeasureArea(graphics, PageArea.TitleColumns, _bodyRect, _headingWidth, _headingHeight);

                    _titleColumnsRect.Width(this.Content.Width() + _headingWidth);
                    _bodyRect.X(_titleColumnsRect.Right() + 1);
                    _bodyRect.Width(_bodyRect.Width() - _titleColumnsRect.Width());

                    _bodyHeadingWidth = 0;
                }

                // Margins and title strips that leave no body area make paging impossible, so
                // layout stops with an exception.
                if (_bodyRect.Width() <= 0 || _bodyRect.Height() <= 0)
                {
                    throw new Exception("Page margins or titles are too large for paper.");
                }

                pagesTall = 1;
                pagesWide = 1;

                // On the first pass with fromOrigin, the print range is widened one column at a
                // time for as long as the pane reports that the page still fits. The count of
                // pages tall restarts at 1 each time.
                var startAtOrigin = _fromOrigin;
                var advancingColumns = false;

                while (!base.IsCancelled)
                {
                    var area = _bodyRect;
                    var headingWidth = _bodyHeadingWidth;
                    var headingHeight = _bodyHeadingHeight;

                    // A page whose body starts above the title rows shows that region as body, so
                    // its area extends up over the title-row strip and uses the full heading
                    // height. The column check below does the same to the left.
                    if (_row < _titleRow)
                    {
                        headingHeight = _headingHeight;
                        area.Y(_titleRowsRect.Y());
                        area.Height(area.Height() + _titleRowsRect.Height());
                    }

                    if (_column < _titleColumn)
                    {
                        headingWidth = _headingWidth;
                        area.X(_titleColumnsRect.X());
                        area.Width(area.Width() + _titleColumnsRect.Width());
                    }

                    // Widening happens only while the last column is below 16383. When TryMeasure
                    // fails, the position falls through to NextRow, using the pane that SelectArea
                    // has just set up.
                    if (startAtOrigin && _printRange.LastColumn() < 16383)
                    {
                        _column = _printRange.LastColumn();
                        this.SelectArea(PageArea.Body, area, headingWidth, headingHeight);

                        if (this.CurrentSlot.TryMeasure(graphics))
                        {
                            _row = _printRange.FirstRow();
                            _printRange.LastColumn(_column + 1);
                            pagesTall = 1;

                            continue;
                        }
                    }
                    else
                    {
                        this.MeasureArea(graphics, PageArea.Body, area, headingWidth, headingHeight);
                    }

                    // NextRow gives the first row that did not fit on the page just measured.
                    _row = this.Content.NextRow();

                    // The first time the rows run out, the walk switches to stepping across
                    // columns from the first column at the first row. After that, each measured
                    // strip advances to NextColumn and adds one to pagesWide, until the column
                    // passes the end of the range.
                    if (_row > _printRange.LastRow() | advancingColumns)
                    {
                        startAtOrigin = false;

                        var countColumn = advancingColumns;

                        if (!advancingColumns)
                        {
                            _column = _printRange.FirstColumn();
                            advancingColumns = true;
                        }
                        else
                        {
                            _column = this.Content.NextColumn();
                        }

                        _row = _printRange.FirstRow();

                        if (_column > _printRange.LastColumn())
                        {
                            break;
                        }

                        if (countColumn)
                        {
                            pagesWide++;
                        }
                    }
                    else
                    {
                        pagesTall++;
                    }
                }

                // Without FitToPages, one pass decides the layout at the page-setup zoom.
                if (!pageSetup.FitToPages)
                {
                    break;
                }

                // Going over either limit (a limit of 0 means no limit) lowers the maximum to one
                // below the current zoom, but not below the minimum. Staying within the limits
                // raises the minimum to the current zoom.
                if (pagesTall > pageSetup.FitToPagesTall && pageSetup.FitToPagesTall > 0 || pagesWide > pageSetup.FitToPagesWide && pageSetup.FitToPagesWide > 0)
                {
                    maxZoom = Math.Max(_zoom - 1, minZoom);
                }
                else
                {
                    minZoom = _zoom;
                }

                if (minZoom == _zoom && maxZoom == _zoom)
                {
                    break;
                }

                // For example, starting at 100 with too many pages, the maximum becomes 99 and the
                // next try is (10 + 99) / 2 = 54. When the bounds are adjacent the upper one is
                // tried, so the search cannot stall on the minimum. Every change advances the
                // cursor.
                _zoom = minZoom + 1 == maxZoom ? maxZoom : (minZoom + maxZoom) / 2;
                base.Context.Advance();
            }

            // The product of the strips down and across counted on the final pass.
            _pageCount = pagesWide * pagesTall;
        }

        /// <summary>
        /// Draws the page whose top-left body cell is at _row and _column. The position is then
        /// advanced in the page-setup order, and the method returns false once both directions are
        /// exhausted.
        /// </summary>
        protected override bool RenderPage(ShapeRenderer graphics)
        {
            var morePages = true;
            var pageSetup = this.PageSetup;

            graphics.GetOwner();

            var titleRows = _titleRowsRect;
            var titleColumns = _titleColumnsRect;
            var body = _bodyRect;
            var headingWidth = _bodyHeadingWidth;
            var headingHeight = _bodyHeadingHeight;
            var titleRowCount = _titleRowCount;
            var titleColumnCount = _titleColumnCount;

            // Before the title rows are reached, the body and the title-column strip extend up
            // over the title-row strip and row titles are not drawn. The column block below does
            // the same to the left.
            if (_row < _titleRow)
            {
                headingHeight = _headingHeight;

                var top = titleRows.Y();
                body.Y(top);
                titleColumns.Y(top);

                var height = body.Height() + titleRows.Height();
                body.Height(height);
                titleColumns.Height(height);

                titleRowCount = 0;
            }

            if (_column < _titleColumn)
            {
                headingWidth = _headingWidth;

                var left = _titleColumnsRect.X();
                body.X(left);
                titleRows.X(left);

                var width = body.Width() + _titleColumnsRect.Width();
                body.Width(width);
                titleRows.Width(width);

                titleColumnCount = 0;
            }

            // The pixel shift is reset on every page, so it holds only this page's centering.
            this.CurrentColumn = 0;
            this.CurrentRow = 0;

            if (pageSetup.CenterHorizontally | pageSetup.CenterVertically)
            {
                this.MeasureArea(graphics, PageArea.Body, body, headingWidth, headingHeight);

                if (pageSetup.CenterHorizontally)
                {
                    // Half of the space left over from _bodyRect after the content and its
                    // headings, clamped at 0. For example, a width of 800 with 600 of content and
                    // a 40 heading gives 80.
                    this.CurrentRow = Math.Max((_bodyRect.Width() - (this.Content.Width() + headingWidth)) / 2, 0);
                }

                if (pageSetup.CenterVertically)
                {
                    this.CurrentColumn = Math.Max((_bodyRect.Height() - (this.Content.Height() + headingHeight)) / 2, 0);
                }
            }

            if (base.HasPageOffset)
            {
                graphics.SetOffset(this.CurrentRow, this.CurrentColumn, false);
            }

            this.Render(graphics, LinePaintMode.Solid);

            // With both kinds of titles, all three title areas are drawn from the stored
            // rectangles; the row strip gets only the heading height and the column strip only the
            // heading width. With a single kind, its adjusted copy is drawn with the full
            // headings.
            if (titleRowCount != 0)
            {
                if (titleColumnCount != 0)
                {
                    this.RenderArea(graphics, PageArea.Corner, _cornerRect, _headingWidth, _headingHeight);
                    this.RenderArea(graphics, PageArea.TitleRows, _titleRowsRect, 0, _headingHeight);
                    this.RenderArea(graphics, PageArea.TitleColumns, _titleColumnsRect, _headingWidth, 0);
                }
                else
                {
                    this.RenderArea(graphics, PageArea.TitleRows, titleRows, _headingWidth, _headingHeight);
                }
            }
            else if (titleColumnCount != 0)
            {
                this.RenderArea(graphics, PageArea.TitleColumns, titleColumns, _headingWidth, _headingHeight);
            }

            // The body is drawn last, so Content afterwards refers to the body pane, which the
            // outline below and the position advance both depend on.
            this.RenderArea(graphics, PageArea.Body, body, headingWidth, headingHeight);

            if (pageSetup.PrintGridlines || pageSetup.PrintHeadings)
            {
                // Draws with a one-step black pen from the corner's rounded origin, spanning to
                // the body content's right and bottom edges.
                var pen = graphics.CreatePenWidth(Colors.Black, graphics.ThinStepX());
                graphics.DrawSegment(
                    pen,
                    (int)(_cornerRect.X() + 0.5f),
                    (int)(_cornerRect.Y() + 0.5f),
                    this.Content.Right() - _cornerRect.X(),
                    this.Content.Bottom() - _cornerRect.Y());
            }

            if (base.HasPageOffset)
            {
                graphics.SetOffset(-this.CurrentRow, -this.CurrentColumn, false);
            }

            // Down-then-over steps to the next rows first and wraps to the next column strip. The
            // other order steps across columns first and wraps to the next rows.
            if (pageSetup.Order == Order.DownThenOver)
            {
                _row = this.Content.NextRow();

                if (_row > _printRange.LastRow())
                {
                    _row = _printRange.FirstRow();
                    _column = this.Content.NextColumn();

                    if (_column > _printRange.LastColumn())
                    {
                        morePages = false;
                    }
                }
            }
            else
            {
                _column = this.Content.NextColumn();

                if (_column > _printRange.LastColumn())
                {
                    _column = _printRange.FirstColumn();
                    _row = this.Content.NextRow();

                    if (_row > _printRange.LastRow())
                    {
                        morePages = false;
                    }
                }
            }

            return morePages;
        }

        /// <summary>
        /// Layout calls this at the start of every zoom pass, and Begin calls it again before
        /// printing starts.
        /// </summary>
        protected override void Prepare()
        {
            _row = _printRange.FirstRow();
            _column = _printRange.FirstColumn();
        }

        private PaneModel CurrentSlot
        {
            get { return _slots[(int)_area]; }
        }

        private int LastPrintRow
        {
            // The larger of the range's last row and the last title row, so the heading width fits
            // the widest row number. For example, a range ending at row 9 with titles on rows
            // 20–21 gives 21.
            get { return Math.Max(_printRange.LastRow(), _titleRow + _titleRowCount - 1); }
        }

        private CellLayout Content
        {
            get { return this.CurrentSlot.GetContent(); }
        }

        /// <summary>
        /// Switching areas sets the pane's bounds and headings, marks all of its layout dirty and
        /// clears the cell cache, so the next measure or print starts fresh for that area.
        /// </summary>
        private void SelectArea(
            PageArea area,
            CellBounds bounds,
            int headingWidth,
            int headingHeight)
        {
            _area = area;
            this.CurrentSlot.SetBounds(bounds, headingWidth, headingHeight, 0, 0);
            this.CurrentSlot.GetLayout().SetAllFlags(DirtyFlags.All, DisplayFlags.All, ViewOptions.AllOptions);
            _cellCache.Clear();
        }

        private void MeasureArea(
            ShapeRenderer graphics,
            PageArea area,
            CellBounds bounds,
            int headingWidth,
            int headingHeight)
        {
            this.SelectArea(area, bounds, headingWidth, headingHeight);
            this.Content.Measure(graphics.GetOwner());
        }

        private void RenderArea(
            ShapeRenderer graphics,
            PageArea area,
            CellBounds bounds,
            int headingWidth,
            int headingHeight)
        {
            this.SelectArea(area, bounds, headingWidth, headingHeight);
            this.CurrentSlot.Print(graphics);
        }

        TextMetrics IPaneHost.AcquireDrawContext()
        {
            // Returns the text metrics owner of the cursor's start renderer. Release does nothing.
            return base.DrawingSurface.GetOwner();
        }

        void IPaneHost.ReleaseDrawContext()
        {
        }

        bool IPaneHost.DisplayFormulas()
        {
            return false;
        }

        bool IPaneHost.DisplayZeros()
        {
            return this.Worksheet.WindowInfo.DisplayZeros;
        }

        /// <summary>
        /// Title areas start at the first title column. The body starts at _column, but when that
        /// is at or past the title columns it skips beyond them; for example, with titles at
        /// columns 0–1, a _column of 0 gives 2.
        /// </summary>
        int IPaneHost.GetScrollColumn()
        {
            switch (_area)
            {
                case PageArea.Corner:
                case PageArea.TitleColumns:
                    return _titleColumn;
                default:
                    if (_column >= _titleColumn)
                    {
                        return Math.Max(_column, _titleColumn + _titleColumnCount);
                    }

                    return _column;
            }
        }

        void IPaneHost.SetScrollColumn(int column)
        {
        }

        /// <summary>
        /// Uses the same rule as the column case: title areas start at the first title row, and the
        /// body skips past the title rows.
        /// </summary>
        int IPaneHost.GetScrollRow()
        {
            switch (_area)
            {
                case PageArea.Corner:
                case PageArea.TitleRows:
                    return _titleRow;
                default:
                    if (_row >= _titleRow)
                    {
                        return Math.Max(_row, _titleRow + _titleRowCount);
                    }

                    return _row;
            }
        }

        void IPaneHost.SetScrollRow(int row)
        {
        }

        bool IPaneHost.CanScrollRows()
        {
            return true;
        }

        /// <summary>
        /// Returns the last column index rather than a count. Title areas end at their last column.
        /// The body ends one before the next column break after _column, capped at the range's last
        /// column, unless fit-to-pages has a width limit. For example, a break at 10 from column 3
        /// gives 9.
        /// </summary>
        int IPaneHost.GetVisibleColumnCount()
        {
            switch (_area)
            {
                case PageArea.Corner:
                case PageArea.TitleColumns:
                    return _titleColumn + _titleColumnCount - 1;
                default:
                    if (!this.PageSetup.FitToPages || this.PageSetup.FitToPagesWide == 0)
                    {
                        return Math.Min(((Worksheet2)this.Worksheet).GetColumnBreaks().FindNextBreak(_column, 16384) - 1, _printRange.LastColumn());
                    }

                    return _printRange.LastColumn();
            }
        }

        int IPaneHost.GetVisibleRowCount()
        {
            // Mirrors the column case using row breaks, the row limit and FitToPagesTall.
            switch (_area)
            {
                case PageArea.Corner:
                case PageArea.TitleRows:
                    return _titleRow + _titleRowCount - 1;
                default:
                    if (!this.PageSetup.FitToPages || this.PageSetup.FitToPagesTall == 0)
                    {
                        return Math.Min(((Worksheet2)this.Worksheet).GetRowBreaks().FindNextBreak(_row, 1048576) - 1, _printRange.LastRow());
                    }

                    return _printRange.LastRow();
            }
        }

        int IPaneHost.GetFirstVisibleColumn()
        {
            switch (_area)
            {
                case PageArea.Corner:
                case PageArea.TitleColumns:
                    return _titleColumn;
                default:
                    return _printRange.FirstColumn();
            }
        }

        int IPaneHost.GetFirstVisibleRow()
        {
            switch (_area)
            {
                case PageArea.Corner:
                case PageArea.TitleRows:
                    return _titleRow;
                default:
                    return _printRange.FirstRow();
            }
        }

        /// <summary>
        /// A printed pane is never active, has no selection or groups, and builds or shows no
        /// shapes.
        /// </summary>
        bool IPaneHost.IsActive()
        {
            return false;
        }

        CellCache IPaneHost.GetSheetLayer()
        {
            return _cellCache;
        }

        SelectionModel IPaneHost.GetSelectionModel()
        {
            return null;
        }

        RangeGroup IPaneHost.GetRangeGroup()
        {
            return null;
        }

        IWorksheet IPaneHost.GetWorksheet()
        {
            return this.Worksheet;
        }

        IWorksheetWindowInfo IPaneHost.GetWindowInfo()
        {
            return base.WindowInfo;
        }

        /// <summary>
        /// During the fit-to-pages search this returns the zoom of the pass in progress.
        /// </summary>
        int IPaneHost.GetZoom()
        {
            return _zoom;
        }

        ShapeFilter3 IPaneHost.BuildShapeLayer(ShapeBase.ShapeCommand metrics, IShape shape)
        {
            return null;
        }

        ShapeFilter3 IPaneHost.BuildShapeHandle(ShapeBase.ShapeCommand metrics, IShape shape)
        {
            return null;
        }

        bool IPaneHost.IsShapeVisible(IShape shape)
        {
            return false;
        }

        void IPaneHost.GetGridlineInfo(out Color color, out int weight, out bool visible)
        {
            // Gridlines use the WindowText system color with a weight of -1, and are visible only
            // when the page setup prints gridlines.
            color = SystemColors.WindowText;
            weight = -1;
            visible = this.PageSetup.PrintGridlines;
        }
    }
}
