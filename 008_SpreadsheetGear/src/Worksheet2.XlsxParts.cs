/*
 * Reads and writes the SpreadsheetML XML for a worksheet or chart sheet, and also writes binary
 * ColInfo records and chart output for the record-based path. Most read methods build a small
 * parser object, give it Owner and Reader, and pass that parser's handler to the reader, which
 * calls back for attributes, children or elements. Write methods emit elements through PartWriter
 * in a fixed sequence that sets the child order of the output part. ReadSheetData walks rows,
 * cells, formulas and values directly, and keeps shared-formula masters in a list indexed by their
 * si attribute for later cells. WriteColumns serves both the XML cols element and the binary
 * ColInfo records, and the three Save methods hand the sheet to WorkbookFile.SaveSheet.
 */
using System;
using System.Collections.Generic;
using System.Xml;

internal partial class Worksheet2 : WorksheetBase, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, IWorksheetExtras, SpreadsheetGear.ITab, IEqualityKey<Worksheet2> {
    #region Methods

    #region Internal Methods

    /// <summary>
    /// Passes the value at index 1048575 to ᜉ when it differs from ᜆ(). This is done once for
    /// CellFlags, under a mask, and once for CellLevels, with no mask. WriteWorksheet runs this
    /// before WriteSheetFormatPr, which builds sheetFormatPr from CellFlags.ᜆ() and CellLevels.ᜆ(),
    /// so any change made here appears in that element.
    /// </summary>
    internal void NormalizeDefaults() {
        // 0xFEFF clears only bit 0x0100, so two flag values that differ only in that bit count as
        // equal and cause no update.
        int mask = 0xFEFF;
        if ((CellFlags.ᜈ(1048575) & mask) != (CellFlags.ᜆ() & mask))
            CellFlags.ᜉ(CellFlags.ᜈ(1048575));
        if (CellLevels.ᜈ(1048575) != CellLevels.ᜆ())
            CellLevels.ᜉ(CellLevels.ᜈ(1048575));
    }

    /// <summary>
    /// Keeps the low 7 bits of w.ᜍ(0x10) and accepts only 8 through 63. For example, 0x8A gives 10
    /// and is stored, while 0x40 gives 64 and is ignored, leaving WebExtension unchanged.
    /// WebExtension is what WriteSheetPr and WriteChartSheetPr emit as tabColor.
    /// </summary>
    internal void ReadTabColor(RecordWriter w) {
        int r = w.ᜍ(0x10) & 0x7F;
        if (r >= 8 && r <= 63)
            WebExtension = ColorValue.ᜂ(r);
    }

    /// <summary>
    /// sheetType is set to Chart here, and WriteSheetProtection later reads it to choose between
    /// the "content" and "sheet" attributes. The parser needs Owner and Reader set before ᜀ is
    /// called with its Parse handler.
    /// </summary>
    internal void ReadChartsheet(IAnchorValue tr) {
        var s = new WorksheetRootParser();
        s.Owner = this;
        s.Reader = tr;
        sheetType = SpreadsheetGear.SheetType.Chart;
        s.Reader.ᜀ("chartsheet", Binding.ᜡ, new ActionHandler(s.Parse));
    }

    /// <summary>
    /// Writes the chart-sheet subset of the worksheet elements in fixed order. Page setup is
    /// written with true as the third argument here, where WriteWorksheet passes false.
    /// </summary>
    internal void WriteChartsheet(PartWriter tw) {
        System.Xml.XmlWriter w = tw.OutputWriter;

        w.WriteStartElement("chartsheet", Binding.ᜡ);
        // Declares the r prefix on the root element so that the r:id attribute written by
        // WriteDrawingElement uses a bound prefix.
        w.WriteAttributeString("xmlns", "r", null, Binding.iei);

        WriteChartSheetPr(tw);
        WriteChartSheetViews(tw);
        WriteChartSheetProtection(tw);
        WritePageMargins(tw);
        GetPageSetup().WritePageSetup(tw, null, true);
        GetPageSetup().WriteHeaderFooter(tw, null);
        WriteDrawingElement(tw);

        w.WriteEndElement();
    }

    /// <summary>
    /// base.ᜅ(true) runs before parsing starts, and isDirty takes the caller's u. isDrawingUpdating
    /// is true only around the ᜀ call that drives WorksheetBodyParser. The parse options es reach
    /// the parser through its Flags.
    /// </summary>
    internal void ReadWorksheet(IAnchorValue tr, bool u, EvaluationContext.ParseOptions es) {
        var s = new WorksheetBodyParser();
        s.Owner = this;
        s.Reader = tr;
        s.Flags = es;

        base.ᜅ(true);

        isDirty = u;
        isDrawingUpdating = true;
        s.Reader.ᜀ("worksheet", Binding.ᜡ, new ActionHandler(s.Parse));
        isDrawingUpdating = false;
    }

    internal void WriteWorksheet(PartWriter tw) {
        // This must run before WriteSheetFormatPr so that the defaults that method reads already
        // reflect the value at index 1048575.
        NormalizeDefaults();

        System.Xml.XmlWriter w = tw.OutputWriter;

        // The calls below emit child elements in the order they run. The SpreadsheetML schema
        // fixes the order of worksheet children, so moving a call changes the element order in the
        // saved part.
        w.WriteStartElement("worksheet", Binding.ᜡ);
        w.WriteAttributeString("xmlns", "r", null, Binding.iei);

        // RefreshBounds runs before the dimension, columns and sheet data are written.
        RefreshBounds();

        WriteSheetPr(tw);
        WriteDimension(tw);
        WriteSheetViews(tw);
        WriteSheetFormatPr(tw);
        WriteColumns(tw, null);
        WriteSheetData(tw);
        WriteSheetProtection(tw);
        WriteAutoFilter(tw);
        WriteMergeCells(tw);
        Comments.ᜀ(tw);
        Hyperlinks.WriteXml(tw);
        PivotTables.ᜀ(tw);
        GetPageSetup().WritePrintOptions(tw);
        WritePageMargins(tw);
        GetPageSetup().WritePageSetup(tw, null, false);
        GetPageSetup().WriteHeaderFooter(tw, null);
        PrintSetup.WriteTo(tw, true);
        PrintHeaderFooter.WriteTo(tw, false);
        WriteDrawingElement(tw);

        w.WriteEndElement();
    }

    /// <summary>
    /// Reads attributes first and then child elements, both through the same SheetPrParser
    /// instance.
    /// </summary>
    private void ReadChartSheetPr(IAnchorValue tr) {
        var s = new SheetPrParser();
        s.Owner = this;
        s.Reader = tr;
        s.Reader.ReadAttributes(new ActionHandler(s.ParseAttributes));
        s.Reader.ReadChildren(new ActionHandler(s.ParseChildren));
    }

    /// <summary>
    /// Always writes a sheetPr element, even an empty one. tabColor is added only when neither
    /// WebExtension.ᜉ() nor WebExtension.ᜆ() is true, which is the same test WriteSheetPr uses.
    /// </summary>
    private void WriteChartSheetPr(PartWriter tw) {
        bool haveColor = !(WebExtension.ᜉ() | WebExtension.ᜆ());

        tw.StartElement("sheetPr");
        if (haveColor)
            tw.WriteColorElement("tabColor", WebExtension, false, false);
        tw.EndElement();
    }

    /// <summary>
    /// Chart sheets reuse the worksheet view reader and writer unchanged.
    /// </summary>
    private void ReadChartSheetViews(IAnchorValue tr) {
        ReadSheetViews(tr);
    }

    private void WriteChartSheetViews(PartWriter tw) {
        WriteSheetViews(tw);
    }

    /// <summary>
    /// Chart-sheet protection is read with WorkbookProtectionParser, from attributes only, while
    /// worksheets use SheetProtectionParser. Both kinds are written by WriteSheetProtection.
    /// </summary>
    private void ReadChartSheetProtection(IAnchorValue tr) {
        var s = new WorkbookProtectionParser();
        s.Owner = this;
        s.Reader = tr;
        s.Reader.ReadAttributes(new ActionHandler(s.Parse));
    }

    private void WriteChartSheetProtection(PartWriter tw) {
        WriteSheetProtection(tw);
    }

    /// <summary>
    /// Same attribute-then-children sequence as ReadChartSheetPr, but with SheetPropertiesParser.
    /// </summary>
    private void ReadSheetPr(IAnchorValue tr) {
        var s = new SheetPropertiesParser();
        s.Owner = this;
        s.Reader = tr;
        s.Reader.ReadAttributes(new ActionHandler(s.ParseAttributes));
        s.Reader.ReadChildren(new ActionHandler(s.ParseChildren));
    }

    private void WriteSheetPr(PartWriter tw) {
        bool haveColor = !(WebExtension.ᜉ() | WebExtension.ᜆ());

        // haveOutline is true exactly when WriteOutlinePr would write at least one attribute:
        // applyStyles when Enabled is set, or any of the three settings that are written only when
        // false. For example, with Enabled false and all three true, it is false and no outlinePr
        // is written.
        bool haveOutline = DisplayOptions.Enabled || !(DisplayOptions.SummaryRowBelow & DisplayOptions.SummaryColumnRight & CellGrid.IsShowOutlineSymbols());
        // havePageSetup mirrors WritePageSetUpPr, which writes autoPageBreaks only when IsSelected
        // is false and fitToPage only when FitEnabled is true.
        bool havePageSetup = !IsSelected || GetPageSetup().FitEnabled;

        // The whole sheetPr element is omitted when none of these conditions holds. The code-name
        // test here must stay in step with the one that writes the codeName attribute.
        if (IsRightToLeft | IsFrozenRange | haveColor | haveOutline | havePageSetup | (!Scenarios.ᜄ() && tw.OwnerContext().WritesCodeNames())) {
            tw.StartElement("sheetPr");

            // IsRightToLeft is written as transitionEvaluation and IsFrozenRange as
            // transitionEntry, each only when true.
            if (IsRightToLeft) tw.WriteBoolAttribute("transitionEvaluation", true);
            if (IsFrozenRange) tw.WriteBoolAttribute("transitionEntry", true);
            // Scenarios is passed by reference as the codeName buffer. It is written only when
            // Scenarios.ᜄ() is false and the owning context writes code names.
            if (!Scenarios.ᜄ() && tw.OwnerContext().WritesCodeNames()) tw.WriteBufferAttribute("codeName", ref Scenarios);
            // Attributes are written before the tabColor, outlinePr and pageSetUpPr children,
            // because XmlWriter cannot add attributes to an element once a child has started.
            if (haveColor) tw.WriteColorElement("tabColor", WebExtension, false, false);
            if (haveOutline) WriteOutlinePr(tw);
            if (havePageSetup) WritePageSetUpPr(tw);

            tw.EndElement();
        }
    }

    /// <summary>
    /// ᜱ() on the reader is called after the attributes have been parsed.
    /// </summary>
    private void ReadPageSetUpPr(IAnchorValue tr) {
        var s = new FitToPageParser();
        s.Owner = this;
        s.Reader = tr;
        s.Reader.ReadAttributes(new ActionHandler(s.Parse));
        s.Reader.ᜱ();
    }

    /// <summary>
    /// Writes autoPageBreaks only when IsSelected is false and fitToPage only when FitEnabled is
    /// true, so this is called only when havePageSetup is true.
    /// </summary>
    private void WritePageSetUpPr(PartWriter tw) {
        tw.StartElement("pageSetUpPr");
        tw.WriteBoolAttributeIfFalse("autoPageBreaks", IsSelected);
        tw.WriteBoolAttributeIfTrue("fitToPage", GetPageSetup().FitEnabled);
        tw.EndElement();
    }

    /// <summary>
    /// Only attributes are read. OutlinePropertiesParser maps them back onto the outline settings
    /// that WriteOutlinePr writes.
    /// </summary>
    private void ReadOutlinePr(IAnchorValue tr) {
        var s = new OutlinePropertiesParser();
        s.Owner = this;
        s.Reader = tr;
        s.Reader.ReadAttributes(new ActionHandler(s.Parse));
    }

    /// <summary>
    /// Each attribute is written only when it differs from its implied default: applyStyles when
    /// true, and the other three when false.
    /// </summary>
    private void WriteOutlinePr(PartWriter tw) {
        tw.StartElement("outlinePr");
        tw.WriteBoolAttributeIfTrue("applyStyles", DisplayOptions.Enabled);
        tw.WriteBoolAttributeIfFalse("summaryBelow", DisplayOptions.SummaryRowBelow);
        tw.WriteBoolAttributeIfFalse("summaryRight", DisplayOptions.SummaryColumnRight);
        tw.WriteBoolAttributeIfFalse("showOutlineSymbols", CellGrid.IsShowOutlineSymbols());
        tw.EndElement();
    }

    private void ReadSheetProtection(IAnchorValue tr) {
        var s = new SheetProtectionParser();
        s.Owner = this;
        s.Reader = tr;
        s.Reader.ReadAttributes(new ActionHandler(s.Parse));
    }

    /// <summary>
    /// Nothing is written unless HasAutoFilter is true. The password is ScaleFactor in the form
    /// PartWriter.FormatHex produces, and it is omitted when ScaleFactor is 0.
    /// </summary>
    private void WriteSheetProtection(PartWriter tw) {
        if (HasAutoFilter) {
            tw.StartElement("sheetProtection");
            if (ScaleFactor != 0)
                tw.WriteStringAttribute("password", PartWriter.FormatHex(ScaleFactor));

            // NOTE: contents and objects are always present.
            bool chartSheet = sheetType == SpreadsheetGear.SheetType.Chart;
            // Chart sheets get "content" and worksheets get "sheet". "scenarios" is written only
            // for non-chart sheets.
            tw.WriteBoolAttribute(chartSheet ? "content" : "sheet", true);
            tw.WriteBoolAttribute("objects", true);
            if (!chartSheet)
                tw.WriteBoolAttribute("scenarios", true);
            tw.EndElement();
        }
    }

    /// <summary>
    /// FinishAutoFilter runs only after both attributes and children have been read, so it sees the
    /// complete filter.
    /// </summary>
    private void ReadAutoFilter(IAnchorValue tr) {
        var s = new AutoFilterParser();
        s.Owner = this;
        s.Reader = tr;
        s.Reader.ReadAttributes(new ActionHandler(s.ParseAttributes));
        s.Reader.ReadChildren(new ActionHandler(s.ParseChildren));
        FinishAutoFilter();
    }

    /// <summary>
    /// Writing is delegated to Extension, and nothing is written when Extension is null.
    /// </summary>
    private void WriteAutoFilter(PartWriter tw) {
        if (Extension != null)
            Extension.ᜀ(tw);
    }

    /// <summary>
    /// A missing ref attribute goes to ThrowInvalid. Only the last row and last column of the range
    /// are kept, in MaxCapacity and GrowthLimit. The write side emits SelectionRange instead.
    /// </summary>
    private void ReadDimension(IAnchorValue tr) {
        if (!tr.GetXmlReader().MoveToAttribute("ref"))
            tr.ThrowInvalid();

        Range2 r;
        tr.ReadRange(out r);

        MaxCapacity = r.LastRow();
        GrowthLimit = r.LastColumn();
    }

    /// <summary>
    /// The dimension ref comes from SelectionRange, passed by reference to WriteRangeAttribute.
    /// </summary>
    private void WriteDimension(PartWriter tw) {
        tw.StartElement("dimension");
        tw.WriteRangeAttribute("ref", ref SelectionRange);
        tw.EndElement();
    }

    private void ReadPageMargins(IAnchorValue tr) {
        var s = new PageMarginsParser();
        s.Owner = this;
        s.Reader = tr;
        s.Reader.ReadAttributes(new ActionHandler(s.Parse));
    }

    /// <summary>
    /// Writes all six margins every time, in fixed order, each taken from GetPageSetup().
    /// </summary>
    private void WritePageMargins(PartWriter tw) {
        tw.StartElement("pageMargins");
        tw.WriteDoubleAttribute("left", GetPageSetup().LeftMargin2);
        tw.WriteDoubleAttribute("right", GetPageSetup().RightMarginInches);
        tw.WriteDoubleAttribute("top", GetPageSetup().TopMarginInches);
        tw.WriteDoubleAttribute("bottom", GetPageSetup().BottomMargin2);
        tw.WriteDoubleAttribute("header", GetPageSetup().HeaderMargin2);
        tw.WriteDoubleAttribute("footer", GetPageSetup().FooterMargin2);
        tw.EndElement();
    }

    private void ReadDrawing(IAnchorValue tr) {
        var s = new DrawingParser();
        s.Owner = this;
        s.Reader = tr;
        s.Reader.ReadAttributes(new ActionHandler(s.Parse));
        s.Reader.ᜱ();
    }

    /// <summary>
    /// Emits a drawing element only when ShapeCollection exists and has at least one shape. Chart
    /// sheets and worksheets share this method.
    /// </summary>
    private void WriteDrawingElement(PartWriter tw) {
        if (ShapeCollection != null && ShapeCollection.Count != 0) {
            tw.StartElement("drawing");
            // The same relationship id must appear both in the r:id attribute and in the
            // AddRelatedPart registration, or the element would point to a relationship that is
            // not there.
            string rId = tw.NextRelationshipId();
            tw.OutputWriter.WriteAttributeString("r", "id", null, rId);
            // Registers a related part at the context's next drawing path with the drawing content
            // type and relationship type. WriteDrawing is passed as the callback that writes that
            // part's content.
            tw.AddRelatedPart(tw.OwnerContext().NextDrawingPath(), "application/vnd.openxmlformats-officedocument.drawing+xml", "http://schemas.openxmlformats.org/officeDocument/2006/relationships/drawing", rId, new Action<PartWriter>(WriteDrawing));
            tw.EndElement();
        }
    }

    private void ReadSheetViews(IAnchorValue tr) {
        var s = new SheetViewParser();
        s.Owner = this;
        s.Reader = tr;
        // SheetViewCount starts at 0 for each sheetViews element so the parser can count the
        // sheetView children it reads.
        s.SheetViewCount = 0;
        s.Reader.ReadElements(new ActionHandler(s.Parse));
    }

    private void WriteSheetViews(PartWriter tw) {
        tw.StartElement("sheetViews");
        // CellGrid.WriteSheetView writes the view content inside one sheetViews wrapper.
        CellGrid.WriteSheetView(tw, this);
        tw.EndElement();
    }

    private void ReadSheetFormatPr(IAnchorValue tr) {
        var s = new ParserState();
        s.Owner = this;
        s.Reader = tr;
        // Seeds the parser with the current values from CellFlags.ᜆ() and flags.ᜆ(), truncated to
        // 16 bits, so attributes absent from the file leave those values unchanged.
        s.Context = (RowFlags)(ushort)CellFlags.ᜆ();
        s.Lookup = (ColumnFlags)(ushort)flags.ᜆ();
        s.HasFlag = false;
        s.Reader.ReadAttributes(new ActionHandler(s.Read));
        // The parsed flags are stored back through ᜊ only after every attribute has been read.
        CellFlags.ᜊ((int)(ushort)s.Context);
        flags.ᜊ((int)(ushort)s.Lookup);
    }

    private void WriteSheetFormatPr(PartWriter tw) {
        tw.StartElement("sheetFormatPr");
        // defaultColWidth is 0 when the default column flags include Hidden3. Otherwise it is the
        // stored width divided by 256 when HasProtectionRecord is true, for example 2304 gives
        // 9.0, and it is omitted in all other cases.
        if ((GetDefaultColumnFlags() & ColumnFlags.Hidden3) != 0) tw.WriteIntAttribute("defaultColWidth", 0);
        else if (HasProtectionRecord) tw.WriteDoubleAttribute("defaultColWidth", ProtectionOptions.ᜆ() / 256.0);
        // The stored height is divided by 20, so 300 is written as 15.0. This is the inverse of
        // the ht × 20 rounding in ReadSheetData.
        tw.WriteDoubleAttribute("defaultRowHeight", CellLevels.ᜆ() / 20.0);
        // These row-flag bits are the ones ReadSheetData copies from, using bit 32 as the default
        // for rows that carry no customHeight or ht attribute.
        RowFlags flag = (RowFlags)(ushort)CellFlags.ᜆ();
        tw.WriteBoolAttributeIfTrue("customHeight", (flag & RowFlags.CustomHeight) != 0);
        tw.WriteBoolAttributeIfTrue("zeroHeight", (flag & RowFlags.ZeroHeight) != 0);
        tw.WriteBoolAttributeIfTrue("thickTop", (flag & RowFlags.ThickTop) != 0);
        tw.WriteBoolAttributeIfTrue("thickBottom", (flag & RowFlags.ThickBottom) != 0);
        // Extents are written minus one, so an extent of 3 becomes outlineLevelRow 2, and an
        // extent of 0 writes nothing.
        int lvl = DisplayOptions.GetRowExtent();
        if (lvl != 0) tw.WriteIntAttribute("outlineLevelRow", lvl - 1);
        lvl = DisplayOptions.GetColumnExtent();
        if (lvl != 0) tw.WriteIntAttribute("outlineLevelCol", lvl - 1);

        tw.EndElement();
    }

    /// <summary>
    /// nextColumn starts at 0, so the column reader begins counting from the first column.
    /// </summary>
    private void ReadCols(IAnchorValue tr) {
        var s = new ColumnElementReader();
        s.owner = this;
        s.reader = tr;
        s.nextColumn = 0;
        s.reader.ReadElements(new ActionHandler(s.Read));
    }

    /// <summary>
    /// Runs in XML mode when tw is non-null, writing col elements, and in record mode when tw is
    /// null, writing ColInfo records to cudaRec. Both modes walk columns 0 through 0x3FFF in runs
    /// where the flags, style and width stay constant.
    /// </summary>
    private void WriteColumns(PartWriter tw, RecordWriter cudaRec) {
        int curIdx = 0;
        bool started = false;

        ColumnFlags dfltFlags = GetDefaultColumnFlags();
        int dfltWidth = ProtectionOptions.ᜆ();
        // A hidden default column counts its default width as 0, which matches the defaultColWidth
        // written by WriteSheetFormatPr.
        if ((dfltFlags & ColumnFlags.Hidden3) != 0)
            dfltWidth = 0;
        // Record mode compares styles against 0xf and XML mode against 0, so a column whose style
        // matches the mode's default is not written for style alone.
        int dfltStyle = tw == null ? 0xf : 0;

        while (curIdx <= 0x3FFF) {
            int flagFirst, flagLast, colFlags;
            // Each lookup reports the run of columns containing curIdx that share one value, along
            // with the run's first and last index.
            flags.ᜀ(curIdx, out flagFirst, out flagLast, out colFlags);

            int styleFirst, styleLast;
            CellRecord style;
            DefaultFormat.ᜀ(curIdx, out styleFirst, out styleLast, out style);

            int widthFirst, widthLast, width;
            ProtectionOptions.ᜀ(curIdx, out widthFirst, out widthLast, out width);

            // The smallest of the three run ends bounds a range where all three values are
            // constant. For example, with flag, style and width runs ending at 9, 4 and 20 and
            // curIdx at 0, the range is 0 to 4.
            int last = flagLast;
            if (styleLast < last) last = styleLast;
            if (widthLast < last) last = widthLast;

            // A range is emitted when its flags, width or style differ from the defaults. In
            // record mode, a range reaching column 255 or beyond is also emitted when its style is
            // not the workbook's Normal format.
            if (colFlags != (ushort)dfltFlags || width != dfltWidth || style.ede() != dfltStyle || (cudaRec != null && last >= 255 && (object)style != (object)WorkbookContext2.GetNormalFormat())) {
                if (tw != null) {
                    if (!started) {
                        tw.StartElement("cols");
                        started = true;
                    }
                    tw.StartElement("col");
                    // The indexes are 0-based while min and max are 1-based, so columns 0 to 4 are
                    // written as min 1 and max 5.
                    tw.WriteIntAttribute("min", curIdx + 1);
                    tw.WriteIntAttribute("max", last + 1);
                    // Width is stored in 1/256 units, so 2560 is written as 10.0.
                    tw.WriteDoubleAttribute("width", width * (1.0 / (1 << 8)));
                    if (style.ede() != 0)
                        tw.WriteIntAttribute("style", style.ede());
                    // Bits of colFlags: 0x08 hidden, 0x40 bestFit, 0x20 customWidth, 0x80
                    // phonetic, 0x07 outline level and 0x10 collapsed. WriteColInfoRecord maps the
                    // same bits.
                    if ((colFlags & 8) != 0)
                        tw.WriteBoolAttribute("hidden", true);
                    if ((colFlags & 64) != 0)
                        tw.WriteBoolAttribute("bestFit", true);
                    if ((colFlags & 32) != 0)
                        tw.WriteBoolAttribute("customWidth", true);
                    if ((colFlags & 128) != 0)
                        tw.WriteBoolAttribute("phonetic", true);
                    if ((colFlags & 7) != 0)
                        tw.WriteIntAttribute("outlineLevel", colFlags & 7);
                    if ((colFlags & 16) != 0)
                        tw.WriteBoolAttribute("collapsed", true);
                    tw.EndElement();
                } else {
                    // Record mode writes only ranges that start at or below column 0xff.
                    if (curIdx <= 0xff)
                        WriteColInfoRecord(cudaRec, curIdx, last, colFlags, width, style.ede());

                    // Only ranges that passed the difference test reach this check. Ranges that
                    // match the defaults keep advancing until the loop bound.
                    if (last >= 0xff) // we've done everything.
                        break;
                }
            }

            // The next pass starts just after the range just handled.
            curIdx = last + 1;
        }

        if (started)
            tw.EndElement();
    }

    /// <summary>
    /// Writes one ColInfo record covering first through last: first, last, width, style, the packed
    /// flags and a trailing 0, each through euq, between ᜀ(RecordWriterMode.ColInfo) and ᜊ().
    /// </summary>
    private void WriteColInfoRecord(RecordWriter w, int first, int last, int col_flags, int width, int style) {
        w.ᜀ(RecordWriterMode.ColInfo);

        // Any range ending at or beyond 0xff is written with last set to 0x100. For example, a
        // last of 300 becomes 256.
        if (last >= 0xff)
            last = 0x100;

        w.euq(first);
        w.euq(last);
        w.euq(width);
        w.euq(style);

        // Outline level moves to bits 8–10 and the other flags are repacked. For example, colFlags
        // 0x2A (level 2, hidden, customWidth) gives 0x200 | 0x1 | 0x2 = 0x203.
        int flags = (col_flags & 7) << 8;
        if ((col_flags & 8) != 0) flags |= 0x0001;
        if ((col_flags & 0x20) != 0) flags |= 0x0002;
        if ((col_flags & 0x40) != 0) flags |= 0x0004;
        if ((col_flags & 0x80) != 0) flags |= 0x0008;
        if ((col_flags & 0x10) != 0) flags |= 0x1000;

        w.euq(flags);
        w.euq(0);
        w.ᜊ();
    }

    private void ReadMergeCells(IAnchorValue tr) {
        var s = new MergeCellReader();
        s.owner = this;
        s.reader = tr;

        // The count attribute only sizes the initial array; the reader grows it as merge cells are read.
        int n;
        // A count from 0 to 7 sizes the array exactly, so count 3 gives 3 slots. A larger,
        // negative or missing count gives 7.
        if (s.reader.ReadInt("count", out n) && n >= 0 && n <= 7)
            MergeAreas = new Range2[n];
        else
            MergeAreas = new Range2[7]; // Use a default value that'll probably cover most bases.

        s.reader.ReadChildren(new ActionHandler(s.Read));
    }

    private void WriteMergeCells(PartWriter tw) {
        // Writes the count and then each of the first MergeAreaCount entries of MergeAreas. No
        // element is written when the count is 0.
        if (MergeAreaCount != 0) {
            tw.StartElement("mergeCells");
            tw.WriteIntAttribute("count", MergeAreaCount);
            for (int i = 0; i < MergeAreaCount; i++) {
                tw.StartElement("mergeCell");
                tw.WriteRangeAttribute("ref", ref MergeAreas[i]);
                tw.EndElement();
            }
            tw.EndElement();
        }
    }

    /// <summary>
    /// Maps the cell t attribute to a CellValueType: "n" gives Stage0, "s" Stage5, "str" Stage6,
    /// "b" Stage2, "e" Stage3 and "inlineStr" Stage4. "str" and "inlineStr" also call sfc.emb().
    /// Any other text goes to ThrowInvalid.
    /// </summary>
    private static CellValueType ParseCellType(IAnchorValue tr, BondFunctions.NumericResult sfc) {
        tr.ReadRange(false);

        // The first character picks the case, and a length check or full-text compare then
        // confirms it, so "nx" or "sx" falls through to ThrowInvalid.
        switch (((XmlIntReader)tr).Value.CharAt(0)) {
            case 'n':
                if (((XmlIntReader)tr).Value.GetLength() == 1)
                    return CellValueType.Stage0;
                break;
            case 's':
                if (((XmlIntReader)tr).Value.GetLength() == 1)
                    return CellValueType.Stage5;
                if (((XmlIntReader)tr).Value.EqualsText("str")) {
                    sfc.emb();
                    return CellValueType.Stage6;
                }
                break;
            case 'b':
                if (((XmlIntReader)tr).Value.GetLength() == 1)
                    return CellValueType.Stage2;
                break;
            case 'e':
                if (((XmlIntReader)tr).Value.GetLength() == 1)
                    return CellValueType.Stage3;
                break;
            case 'i':
                if (((XmlIntReader)tr).Value.EqualsText("inlineStr")) {
                    sfc.emb();
                    return CellValueType.Stage4;
                }
                break;
        }

        tr.ThrowInvalid();
        return CellValueType.Stage0;
    }

    /// <summary>
    /// Streams sheetData row by row and cell by cell, applying row attributes, cell styles,
    /// formulas and values to sheet storage. It stops at the sheetData end tag or at EOF. When
    /// chart is true, shared formulas are stored over their ref range and are not kept for later
    /// cells.
    /// </summary>
    private void ReadSheetData(IAnchorValue tr, bool chart) {
        XmlReader r = tr.GetXmlReader();

        // Holds the shared-string index read from a v element until the value branch passes it to
        // SetIndexed.
        int val32 = 0;

        // Rows without an r attribute take the previous row plus one. Starting at -1 makes the
        // first such row 0.
        int row = -1;
        var refRange = default(Range2);
        var type = FormulaKind.Start;
        var input1 = default(Cell);
        var input2 = default(Cell);

        // One result holder serves all cells. sfc.ema() is called at the start of every cell
        // before that cell's type and value are read.
        var sfc = new BondFunctions.NumericResult(false);

        var f = new FormatCursor(tr.GetFormulaContext(), 31);

        // Created only when the first shared-formula master is read. The list is indexed by si.
        List<BondFunctions.Expression> shareForms = null;
        int shareFormIdx = 0;

        while (!r.EOF) {
            tr.MoveToNextElement();
            string curElem = tr.GetLocalName();
            if (curElem == "row") {
                // Captured before moving to attributes, because XmlReader.IsEmptyElement is false
                // while the reader is positioned on an attribute.
                bool rowEmptyElement = r.IsEmptyElement;
                ++row;

                int col = -1;
                CellRecord rowStyle = null;
                RowFlags rowFlags = 0;
                bool customHeight = false;

                if (r.MoveToFirstAttribute()) {
                    bool customFormat = false;
                    int rowSize = 0;
                    int xfIndex = 0;

                    do {
                        string name = tr.AttributeName();
                        switch (name) {
                            case "r":
                                // An explicit r overrides the running count, and later rows
                                // without r continue from this value.
                                row = tr.ReadRowNumber();
                                break;

                            case "s":
                                // The xf index is bounded to 0 through 0xfffe before it is used
                                // with CellFormats.
                                xfIndex = tr.ReadInt(0, 0xfffe);
                                break;

                            case "ht":
                                customHeight = true;
                                // Height is converted to twentieths and rounded, so ht 15 gives
                                // 300 and ht 12.75 gives 255. A height of 0 marks the row
                                // ZeroHeight.
                                rowSize = (int)Math.Round(tr.ReadDouble() * 20.0);
                                if (rowSize == 0)
                                    rowFlags |= RowFlags.ZeroHeight;
                                break;

                            case "outlineLevel":
                                // The outline level, from 0 to 7, is ORed into the low bits of the
                                // row flags.
                                rowFlags |= (RowFlags)tr.ReadInt(0, 7);
                                DisplayOptions.MarkRowsDirty();
                                break;

                            case "collapsed":
                                if (!tr.bbo()) break;
                                rowFlags |= RowFlags.Collapsed;
                                break;

                            case "customFormat":
                                customFormat = tr.bbo();
                                break;

                            case "customHeight":
                                // The presence of customHeight, true or false, stops the default
                                // bit 32 from being copied in below. Only a true value sets
                                // CustomHeight.
                                customHeight = true;
                                if (!tr.bbo()) break;
                                rowFlags |= RowFlags.CustomHeight;
                                break;

                            case "hidden":
                                if (!tr.bbo()) break;
                                rowFlags |= RowFlags.ZeroHeight;
                                break;

                            case "thickBot":
                                if (!tr.bbo()) break;
                                rowFlags |= RowFlags.ThickBottom;
                                break;
                            case "thickTop":
                                if (tr.bbo())
                                    rowFlags |= RowFlags.ThickTop;
                                break;
                        }
                    } while (r.MoveToNextAttribute());

                    // A zero or absent height is not stored for the row.
                    if (rowSize != 0)
                        CellLevels.ᜌ(row, rowSize);

                    // The row style is applied only when customFormat is true. That style then
                    // becomes the baseline that cells in this row are compared against.
                    if (customFormat) {
                        rowStyle = tr.GetContext().StyleSheet.CellFormats.ᜀ(xfIndex);
                        CellValues.ᜁ(row, rowStyle);
                    }
                }

                // Rows without ht or customHeight inherit bit 32 of CellFlags.ᜆ(), the same value
                // WriteSheetFormatPr reads its default row flags from.
                if (!customHeight)
                    rowFlags |= (RowFlags)(ushort)((ushort)CellFlags.ᜆ() & 32);
                CellFlags.ᜌ(row, (int)(ushort)rowFlags);
                if (!rowEmptyElement) {
                    while (!r.EOF) {
                        tr.MoveToNextElement();
                        curElem = tr.GetLocalName();
                        if (curElem == "c") {
                            // Cells without r take the previous column plus one. col is reset to
                            // -1 at each row.
                            ++col;
                            rowEmptyElement = r.IsEmptyElement;

                            int xfIdx = 0;
                            var cellType = CellValueType.Stage0;
                            FormulaFlags mask = FormulaFlags.None;
                            bool attrF = false;

                            sfc.ema();

                            if (r.MoveToFirstAttribute()) {
                                do {
                                    string name = tr.AttributeName();
                                    switch (name) {
                                        case "r":
                                            tr.ReadCellAddress(ref row, ref col);
                                            break;

                                        case "t":
                                            cellType = ParseCellType(tr, sfc);
                                            break;

                                        case "s":
                                            xfIdx = tr.ReadInt(0, 0xfffe);
                                            break;

                                        default:
                                            break;
                                    }
                                } while (r.MoveToNextAttribute());
                            }

                            // The baseline is the row's custom style if it has one, otherwise the
                            // column's style from DefaultFormat.ᜇ(col).
                            CellRecord style = rowStyle;
                            if (style == null)
                                style = DefaultFormat.ᜇ(col);
                            CellRecord hardCellStyle = tr.GetContext().StyleSheet.CellFormats.ᜀ(xfIdx);
                            // Formats are compared by reference. A cell format is set only when
                            // the cell's xf resolves to a different object than the baseline.
                            if ((object)hardCellStyle != (object)style)
                                SetCellFormatIfNotDefault(row, col, hardCellStyle);

                            if (!rowEmptyElement) {
                                tr.MoveToNextElement();
                                curElem = tr.GetLocalName();
                                if (curElem == "f") {
                                    rowEmptyElement = r.IsEmptyElement;

                                    // Starting mask at Flag1 makes any f element leave mask
                                    // non-zero, which sends the cell into the formula branch below
                                    // even when f has no attributes.
                                    mask = FormulaFlags.Flag1;
                                    // type and the formula cursor are reset for every f element,
                                    // while refRange, input1, input2 and shareFormIdx keep their
                                    // last values until an attribute overwrites them.
                                    type = FormulaKind.Start;
                                    f.ghp();
                                    if (r.MoveToFirstAttribute()) {
                                        do {
                                            string name = tr.AttributeName();
                                            switch (name) {
                                                case "t":
                                                    // Only these four values are accepted for t.
                                                    // Anything else goes to ThrowInvalid.
                                                    switch (r.Value) {
                                                        case "shared":
                                                            type = FormulaKind.Second;
                                                            break;
                                                        case "array":
                                                            type = FormulaKind.Third;
                                                            break;
                                                        case "dataTable":
                                                            type = FormulaKind.End;
                                                            break;
                                                        case "normal":
                                                            type = FormulaKind.Start;
                                                            break;
                                                        default:
                                                            tr.ThrowInvalid();
                                                            break;
                                                    }
                                                    break;
                                                case "aca":
                                                    if (!tr.bbo()) break;
                                                    mask |= FormulaFlags.Flag2;
                                                    break;
                                                case "ref":
                                                    // attrF records that this cell has a ref attribute.
                                                    // The shared, array and data-table branches depend
                                                    // on it.
                                                    attrF = true;
                                                    tr.ReadRange(out refRange);
                                                    break;
                                                case "dt2D":
                                                    if (!tr.bbo()) break;
                                                    mask |= FormulaFlags.Flag4;
                                                    break;
                                                case "dtr":
                                                    if (!tr.bbo()) break;
                                                    mask |= FormulaFlags.Flag8;
                                                    break;
                                                case "del1":
                                                    if (!tr.bbo()) break;
                                                    mask |= FormulaFlags.Flag16;
                                                    break;
                                                case "del2":
                                                    if (!tr.bbo()) break;
                                                    mask |= FormulaFlags.Flag32;
                                                    break;
                                                case "r1":
                                                    tr.ReadRange(out input1);
                                                    break;
                                                case "r2":
                                                    tr.ReadRange(out input2);
                                                    break;
                                                case "ca":
                                                    if (!tr.bbo()) break;
                                                    mask |= FormulaFlags.Flag64;
                                                    break;
                                                case "si":
                                                    // si is the slot in shareForms. Flag256 marks that
                                                    // the cell uses a shared-formula index.
                                                    shareFormIdx = tr.ReadInt();
                                                    mask |= FormulaFlags.Flag256;
                                                    break;
                                                case "bx":
                                                    tr.ifv();
                                                    break;
                                                default:
                                                    break;
                                            }
                                        } while (r.MoveToNextAttribute());
                                    }

                                    // The formula text is read into f only when the element has
                                    // content.
                                    if (!rowEmptyElement && tr.MoveToContent()) {
                                        tr.ReadRange(ref f);
                                        tr.ReadEndElement();
                                    }

                                    tr.MoveToNextElement();
                                }

                                if (tr.GetLocalName() == "v") {
                                    if (tr.MoveToContent()) {
                                        switch (cellType) {
                                            case CellValueType.Stage0:
                                                // Values with a magnitude up to double.MaxValue are
                                                // accepted. Infinity, and NaN (because Math.Abs(NaN)
                                                // <= MaxValue is false), become a #NUM! error with
                                                // type Stage3.
                                                double fd = tr.ReadContentDouble();
                                                double afd = Math.Abs(fd);
                                                if (afd <= double.MaxValue) {
                                                    // 2.2250738585072014e-308 is the smallest positive
                                                    // normal double. Zero and subnormals such as 1e-310
                                                    // become Stage1, which later stores 0.0.
                                                    if (afd >= 2.2250738585072014e-308)
                                                        sfc.ᜁ(fd);
                                                    else {
                                                        sfc.emg();
                                                        cellType = CellValueType.Stage1;
                                                    }
                                                } else {
                                                    sfc.ᜃ(SpreadsheetGear.ValueError.Num);
                                                    cellType = CellValueType.Stage3;
                                                }
                                                break;
                                            case CellValueType.Stage5:
                                                // Stage5 stores the raw integer, and the value
                                                // branch later passes it through tr.ReadRange(val32)
                                                // before calling SetIndexed.
                                                val32 = r.ReadContentAsInt();
                                                break;
                                            case CellValueType.Stage2:
                                                sfc.ᜃ(r.ReadContentAsBoolean());
                                                break;
                                            case CellValueType.Stage3:
                                                tr.ReadRange(false);
                                                SpreadsheetGear.ValueError errorValue;
                                                // Error text that does not parse falls back to #N/A,
                                                // so an unknown code still loads as an error.
                                                if (!((XmlIntReader)tr).Value.ᜀ(out errorValue))
                                                    errorValue = SpreadsheetGear.ValueError.NA;
                                                sfc.ᜃ(errorValue);

                                                tr.ReadEndElement();
                                                break;
                                            case CellValueType.Stage6:
                                                tr.ReadAttributes(ref sfc.elt);
                                                sfc.emd();

                                                tr.ReadEndElement();
                                                break;
                                            default:
                                                tr.ThrowInvalid();
                                                return;
                                        }
                                    }

                                    tr.MoveToNextElement();
                                }

                                if (tr.GetLocalName() == "is" && !r.IsEmptyElement) {
                                    // An is element is accepted only for an inlineStr cell with no
                                    // formula. Its text goes into the workbook string table and
                                    // the cell stores the returned index.
                                    if (mask != 0 || cellType != CellValueType.Stage4)
                                        tr.ThrowInvalid();

                                    CharBuffer.NumberSection[] ifr;
                                    tr.GetContext().ReadInlineString(tr, ref sfc.elt, out ifr);
                                    int slIdx = WorkbookContext2.ᜡ().ᜀ(ref sfc.elt, ifr);
                                    SetIndexed(row, col, slIdx);
                                } else {
                                    if (tr.GetLocalName() == "extLst") {
                                        // An extLst inside the cell is skipped so the remaining
                                        // handling sees the cell's other elements.
                                        tr.SkipElement();
                                    }

                                    // The formula branch runs when the cell had an f element. The
                                    // formula kind and whether f.ᜅ() is true choose how the
                                    // expression is built and stored.
                                    if (mask != 0) {
                                        if (!f.ᜅ()) {
                                            switch (type) {
                                                case FormulaKind.Start:
                                                    // A normal formula is parsed in A1 style relative to
                                                    // this cell, and each successful parse is followed
                                                    // by Ranges().EndSession().
                                                    BondFunctions.Expression sf = Ranges().ParseReference(ref f, this, row, col, SpreadsheetGear.ReferenceStyle.A1, this, true, false);
                                                    if (sf == null)
                                                        tr.ThrowInvalid();
                                                    SetCellFormula(row, col, sf);
                                                    Ranges().EndSession();
                                                    break;
                                                case FormulaKind.Second:
                                                    // A shared formula must carry si, or the cell goes
                                                    // to ThrowInvalid.
                                                    if ((mask & FormulaFlags.Flag256) == 0)
                                                        tr.ThrowInvalid();
                                                    BondFunctions.Expression storesf;
                                                    if (attrF) {
                                                        storesf = Ranges().ParseReference(ref f, this, row, col, SpreadsheetGear.ReferenceStyle.A1, this, true, false);
                                                        if (storesf == null)
                                                            tr.ThrowInvalid();

                                                        if (chart) {
                                                            StoreRangeFormula(storesf, row, col, refRange.FirstRow(), refRange.FirstColumn(), refRange.LastRow(), refRange.LastColumn(), false);
                                                        } else {
                                                            SetCellFormula(row, col, storesf);
                                                            // Pads with nulls up to si and then appends, or
                                                            // overwrites an existing slot. For example, si 3
                                                            // with an empty list adds three nulls and stores the
                                                            // master at index 3.
                                                            if (shareForms == null) shareForms = new List<BondFunctions.Expression>();
                                                            while (shareForms.Count < shareFormIdx)
                                                                shareForms.Add(null);
                                                            if (shareForms.Count == shareFormIdx)
                                                                shareForms.Add(storesf);
                                                            else
                                                                shareForms[shareFormIdx] = storesf;
                                                        }

                                                        Ranges().EndSession();
                                                    } else if (!chart && (mask & FormulaFlags.Flag256) != 0) {
                                                        storesf = shareForms[shareFormIdx];
                                                        SetCellFormula(row, col, storesf);
                                                    }
                                                    break;
                                                case FormulaKind.Third:
                                                    if (!attrF) break;
                                                    // Array formulas without ref are skipped. The parsed
                                                    // expression is anchored at the ref's top-left cell
                                                    // and filled over the whole ref with the array flag
                                                    // set.
                                                    BondFunctions.Expression arrsf = Ranges().ParseMemArea(ref f, this, refRange, SpreadsheetGear.ReferenceStyle.A1);
                                                    if (arrsf == null)
                                                        tr.ThrowInvalid();

                                                    StoreRangeFormula(arrsf, refRange.FirstRow(), refRange.FirstColumn(), refRange.FirstRow(), refRange.FirstColumn(), refRange.LastRow(), refRange.LastColumn(), true);
                                                    Ranges().EndSession();
                                                    break;
                                                default:
                                                    tr.ThrowInvalid();
                                                    break;
                                            }

                                        } else if (type == FormulaKind.End) {
                                            // A data table must have ref and must start at the
                                            // current cell. With f.ᜅ() false, a dataTable kind
                                            // reaches the default case above and goes to
                                            // ThrowInvalid.
                                            if (!attrF || row != refRange.FirstRow() || col != refRange.FirstColumn())
                                                tr.ThrowInvalid(); // must be a data table at row, col.

                                            // The first two booleans come from dt2D and dtr: dtr
                                            // alone gives (true, false), neither gives (false,
                                            // true), and dt2D gives (true, true). del1 and del2
                                            // pass straight through.
                                            BondFunctions.Expression tablesf = Ranges().CreateDataTable(this, row, col, row, col, refRange.LastRow(), refRange.LastColumn(), input1, input2, (mask & FormulaFlags.Flag4) != 0 || (mask & FormulaFlags.Flag8) != 0,
                                                (mask & FormulaFlags.Flag4) != 0 || (mask & FormulaFlags.Flag8) == 0, (mask & FormulaFlags.Flag16) != 0, (mask & FormulaFlags.Flag32) != 0);
                                            StoreRangeFormula(tablesf, row, col, row, col, refRange.LastRow(), refRange.LastColumn(), true);
                                        } else if (!chart && (mask & FormulaFlags.Flag256) != 0) {
                                            BondFunctions.Expression sf = shareForms[shareFormIdx];
                                            SetCellFormula(row, col, sf);
                                        }

                                        // Evaluate is called with this cell's result holder unless
                                        // sfc.ᜨ() is true.
                                        if (!sfc.ᜨ())
                                            Evaluate(row, col, sfc);
                                    } else {
                                        // Plain values replace whatever the cell holds unless the
                                        // existing formula is a constant leaf. In that case only
                                        // the result is set through SetResult.
                                        Calculation2 entry = GetColumns(col)[col];
                                        BondFunctions.Expression existingVal = entry.GetFormula(row);
                                        if (existingVal == null || !existingVal.IsConstantLeaf()) {
                                            switch (cellType) {
                                                case CellValueType.Stage0:
                                                    // A Stage0 number is stored only when sfc.ᜪ() is
                                                    // true.
                                                    if (!sfc.ᜪ()) break;
                                                    entry.SetValue(row, sfc.els, true);
                                                    break;
                                                case CellValueType.Stage1:
                                                    entry.SetValue(row, 0.0, true);
                                                    break;
                                                case CellValueType.Stage5:
                                                    SetIndexed(row, col, tr.ReadRange(val32));
                                                    break;
                                                case CellValueType.Stage2:
                                                    entry.SetValue(row, sfc.ᜯ(), true);
                                                    break;
                                                case CellValueType.Stage3:
                                                    entry.SetValue(row, sfc.ᜦ(), true);
                                                    break;
                                                case CellValueType.Stage6:
                                                    int sliidx = WorkbookContext2.ᜡ().ᜀ(ref sfc.elt);
                                                    SetIndexed(row, col, sliidx);
                                                    break;
                                                // An inlineStr cell with no is element ends up here
                                                // and goes to ThrowInvalid.
                                                default:
                                                    tr.ThrowInvalid(); // not a valid type for an empty element.
                                                    return;
                                            }
                                        } else
                                            entry.SetResult(row, sfc);
                                    }
                                }
                            }
                        } else if (tr.GetLocalName() == "extLst") {
                            tr.SkipElement();
                        } else if (r.NodeType == XmlNodeType.EndElement && r.LocalName == "row") {
                            break;
                        }
                    }
                }
            } else if (r.NodeType == XmlNodeType.EndElement && r.LocalName == "sheetData") {
                // The sheetData end tag ends the whole walk.
                break;
            }
        }
    }

    /// <summary>
    /// Stores c as the value of the anchor cell (row, col). Then every column from fCol to lCol
    /// gets FillRange over fRow through lRow, with that anchor and the arr flag. GetColumns(lCol)
    /// is called before Columns2 is indexed at col and at fCol through lCol.
    /// </summary>
    internal void StoreRangeFormula(BondFunctions.Expression c, int row, int col, int fRow, int fCol, int lRow, int lCol, bool arr) {
        GetColumns(lCol);
        Columns2[col].SetValue(row, c, true);
        for (int i = fCol; i <= lCol; i++)
            Columns2[i].FillRange(c, row, col, arr, fRow, lRow);
    }

    /// <summary>
    /// The sheet is attached to the writer as its IFormulaReader before the chart is written
    /// through the shapes.
    /// </summary>
    internal void WriteBiff(RecordWriter w) {
        ((IFormulaReader)w).Attach(this);
        GetShapes().WriteChart(w);
    }

    #region IWorksheet Method Implementations (partial)

    /// <summary>Saves this sheet to a file in the specified format.</summary>
    /// <param name="path">The path of the file to write.</param>
    /// <param name="fileFormat">The file format to write.</param>
    public void SaveAs(string path, SpreadsheetGear.FileFormat fileFormat) {
        // All three Save methods use WorkbookFile.SaveSheet and differ only in destination. Each
        // passes null as the second argument.
        WorkbookFile.SaveSheet(this, null, path, fileFormat);
    }

    /// <summary>Saves this sheet to a byte array in the specified format.</summary>
    /// <param name="fileFormat">The file format to write.</param>
    /// <returns>The saved file contents.</returns>
    public byte[] SaveToMemory(SpreadsheetGear.FileFormat fileFormat) {
        return WorkbookFile.SaveSheet(this, null, fileFormat);
    }

    /// <summary>
    /// Saves this sheet directly to a Stream in the specified format.
    /// </summary>
    /// <param name="stream">Stream object in which the output is written.</param>
    /// <param name="fileFormat">The file format to write.</param>
    public void SaveToStream(System.IO.Stream stream, SpreadsheetGear.FileFormat fileFormat) {
        WorkbookFile.SaveSheet(this, null, stream, fileFormat);
    }
    #endregion IWorksheet Method Implementations (partial)
    #endregion
    #endregion
}
