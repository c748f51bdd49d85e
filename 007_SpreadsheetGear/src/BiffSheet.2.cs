/*
 * Reads and writes a sheet's SpreadsheetML parts, and writes some of its binary (BIFF) output.
 * Most read methods build a small reader object, point its Sheet at this instance and its Reader
 * at the incoming IAnchorValue, then pass the reader's callbacks to ReadRoot, ReadAttributes,
 * ReadChildren or ReadElements. ReadSheetData instead walks the row and c elements on the XML
 * reader directly, filling column stores, shared strings and formulas as it goes. Write methods
 * stream elements through the XmlWriter wrapper in a fixed order, and WriteCols serves both the
 * XML cols element and BIFF ColInfo records. SyncDefaultFlags realigns the stored default flags
 * before a worksheet is written, and the sharedFormulas list exists only for one ReadSheetData
 * call.
 */
using System;
using System.Collections.Generic;
using SpreadsheetGear;

internal partial class BiffSheet : CellRef, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, ISheetLayout, SpreadsheetGear.ITab, IBaseHashable<BiffSheet> {

    /// <summary>
    /// Copies the value stored at index 1048575 into each store's default when the two differ. This
    /// makes the defaults that WriteSheetFormatPr writes later match that entry. rowFlags is
    /// compared whole; cellFlags is compared under a mask.
    /// </summary>
    internal void SyncDefaultFlags() {
        // 0xFEFF keeps every bit of the low sixteen except 0x100, so a stored value that differs
        // from the default only in that bit leaves the default unchanged.
        int bitsToClear = 0xFEFF;
        if ((this.cellFlags.GetValue(1048575) & bitsToClear) != (this.cellFlags.GetDefault() & bitsToClear)) {
            // ApplyDefault receives the full stored value, including bit 0x100, not the masked
            // one.
            this.cellFlags.ApplyDefault(this.cellFlags.GetValue(1048575));
        }
        if (this.rowFlags.GetValue(1048575) != this.rowFlags.GetDefault()) {
            this.rowFlags.ApplyDefault(this.rowFlags.GetValue(1048575));
        }
    }

    /// <summary>
    /// Takes the low seven bits of the 16-bit value at offset 16 of the record as a palette index
    /// and stores it in watermark. WriteSheetPr and WriteSheetPrDetails later emit watermark as
    /// tabColor. Indices outside 8 to 63 leave watermark unchanged. For example, a raw value of
    /// 0x8A masks to 10 and is accepted, while 0x05 is ignored.
    /// </summary>
    internal void ReadTabColor(BiffWriter record) {
        int colorIndex = record.ReadUInt16At(16) & 127;
        if (colorIndex >= 8 && colorIndex <= 63) {
            this.watermark = ColorValue.FromIndex(colorIndex);
        }
    }

    /// <summary>
    /// Sets the sheet type to Chart before reading, so handlers run under ReadRoot already see
    /// SheetType.Chart. The ChartSheetReader carries the sheet and reader that its ReadChartSheet
    /// callback works on.
    /// </summary>
    internal void ReadChartSheet(IAnchorValue reader) {
        var chartReader = new ChartSheetReader();
        chartReader.Sheet = this;
        chartReader.Reader = reader;
        this.sheetType = SpreadsheetGear.SheetType.Chart;
        chartReader.Reader.ReadRoot("chartsheet", Binding.MainNamespace, new ActionHandler(chartReader.ReadChartSheet));
    }

    /// <summary>
    /// Writes a chartsheet element with fewer parts than WriteWorksheet: sheetPr here carries only
    /// the tab color, and page setup gets true as its third argument where WriteWorksheet passes
    /// false. The r prefix is declared on the root so later r:id attributes, such as the one
    /// WriteDrawing emits, resolve against it.
    /// </summary>
    internal void WriteChartSheet(XmlWriter writer) {
        System.Xml.XmlWriter xmlWriter = writer.GetXmlWriter();
        xmlWriter.WriteStartElement("chartsheet", Binding.MainNamespace);
        xmlWriter.WriteAttributeString("xmlns", "r", null, Binding.RelationshipNamespace);
        this.WriteSheetPr(writer);
        this.WriteViews(writer);
        this.WriteProtection(writer);
        this.WritePageMargins(writer);
        this.GetPageSetup().WritePageSetup(writer, null, true);
        this.GetPageSetup().WriteHeaderFooter(writer, null);
        this.WriteDrawing(writer);
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Reads a worksheet root through a WorksheetReader that also carries the change listener. The
    /// base loading state and isTabSelected are set before reading starts.
    /// </summary>
    internal void ReadWorksheet(IAnchorValue reader, bool selected, ChangeEvent.Listener listener) {
        var worksheetReader = new WorksheetReader();
        worksheetReader.Sheet = this;
        worksheetReader.Reader = reader;
        worksheetReader.Listener = listener;
        base.SetLoading(true);
        this.isTabSelected = selected;
        // isSerializing stays true for the whole ReadRoot call and is set false only after it
        // returns.
        this.isSerializing = true;
        worksheetReader.Reader.ReadRoot("worksheet", Binding.MainNamespace, new ActionHandler(worksheetReader.ReadWorksheet));
        this.isSerializing = false;
    }

    /// <summary>
    /// Writes the worksheet root. SyncDefaultFlags runs first so the defaults that
    /// WriteSheetFormatPr emits reflect the stored values. PrepareForWrite runs after the root
    /// opens but before any child element. SpreadsheetML reads the children of worksheet as an
    /// ordered sequence, so moving one of these calls changes where its element lands in the
    /// output.
    /// </summary>
    internal void WriteWorksheet(XmlWriter writer) {
        this.SyncDefaultFlags();
        System.Xml.XmlWriter xmlWriter = writer.GetXmlWriter();
        xmlWriter.WriteStartElement("worksheet", Binding.MainNamespace);
        xmlWriter.WriteAttributeString("xmlns", "r", null, Binding.RelationshipNamespace);
        this.PrepareForWrite();
        this.WriteSheetPrDetails(writer);
        this.WriteDimension(writer);
        this.WriteSheetViews(writer);
        this.WriteSheetFormatPr(writer);
        this.WriteCols(writer, null);
        this.WriteSheetData(writer);
        this.WriteSheetProtection(writer);
        this.WriteLegacyDrawing(writer);
        this.WriteMergeCells(writer);
        this.protection.Write(writer);
        this.outline.Write(writer);
        this.hyperlinks.Write(writer);
        this.GetPageSetup().WritePrintOptions(writer);
        this.WritePageMargins(writer);
        this.GetPageSetup().WritePageSetup(writer, null, false);
        this.GetPageSetup().WriteHeaderFooter(writer, null);
        this.pageBreaks.Write(writer, true);
        this.conditionalFormats.Write(writer, false);
        this.WriteDrawing(writer);
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Reads sheetPr attributes and then its children through one SheetPrReader, which targets this
    /// sheet for both passes.
    /// </summary>
    private void ReadSheetPr(IAnchorValue reader) {
        var sheetPrReader = new SheetPrReader();
        sheetPrReader.Sheet = this;
        sheetPrReader.Reader = reader;
        sheetPrReader.Reader.ReadAttributes(new ActionHandler(sheetPrReader.ReadAttribute));
        sheetPrReader.Reader.ReadChildren(new ActionHandler(sheetPrReader.ReadChild));
    }

    /// <summary>
    /// Writes the sheetPr used by chart sheets. The element is always written: it is empty when
    /// watermark is automatic or empty, and otherwise holds a tabColor child.
    /// </summary>
    private void WriteSheetPr(XmlWriter writer) {
        bool hasTabColor = !(this.watermark.IsAutomatic() | this.watermark.IsEmpty());
        writer.WriteStartElement("sheetPr");
        if (hasTabColor) {
            writer.WriteColorElement("tabColor", this.watermark, false, false);
        }
        writer.WriteEndElement();
    }

    private void ReadViews(IAnchorValue reader) {
        this.ReadSheetViews(reader);
    }

    private void WriteViews(XmlWriter writer) {
        this.WriteSheetViews(writer);
    }

    /// <summary>
    /// Reads only the element's attributes through a ProtectionReader; child elements are not
    /// visited here.
    /// </summary>
    private void ReadPageSetupFlags(IAnchorValue reader) {
        var protectionReader = new ProtectionReader();
        protectionReader.Sheet = this;
        protectionReader.Reader = reader;
        protectionReader.Reader.ReadAttributes(new ActionHandler(protectionReader.ReadAttribute));
    }

    private void WriteProtection(XmlWriter writer) {
        this.WriteSheetProtection(writer);
    }

    /// <summary>
    /// Reads the worksheet's sheetPr attributes and children through SheetPrDetailsReader, the read
    /// side of WriteSheetPrDetails.
    /// </summary>
    private void ReadSheetPrDetails(IAnchorValue reader) {
        var detailsReader = new SheetPrDetailsReader();
        detailsReader.Sheet = this;
        detailsReader.Reader = reader;
        detailsReader.Reader.ReadAttributes(new ActionHandler(detailsReader.ReadAttribute));
        detailsReader.Reader.ReadChildren(new ActionHandler(detailsReader.ReadChild));
    }

    /// <summary>
    /// Writes sheetPr only when some part would carry content: a transition flag, a code name, a
    /// tab color, an outlinePr or a pageSetUpPr. Each test mirrors the condition under which the
    /// matching attribute or child writer emits a non-default value, so a sheet with every value at
    /// its default writes no sheetPr at all.
    /// </summary>
    private void WriteSheetPrDetails(XmlWriter writer) {
        bool hasTabColor = !(this.watermark.IsAutomatic() | this.watermark.IsEmpty());
        // outlinePr is needed when ApplyStyles is on, or when any of SummaryBelow, SummaryRight
        // and IsShowTabs is off, because WriteOutlinePr writes only attributes that depart from
        // those values. For example, all three true with ApplyStyles false gives false, and no
        // outlinePr is written.
        bool writeOutline = this.printOptions.ApplyStyles || !(this.printOptions.SummaryBelow & this.printOptions.SummaryRight & this.sheetMetrics.IsShowTabs());
        // Matches WritePageSetupPr, which writes autoPageBreaks when showFormulas is false and
        // fitToPage when UseDefaultZoom is true.
        bool writePageSetup = !this.showFormulas || this.GetPageSetup().UseDefaultZoom;
        if (this.showZeros | this.showOutline | hasTabColor | writeOutline | writePageSetup | (!this.protectionKey.IsEmpty() && writer.GetContext().WritesCodeNames())) {
            writer.WriteStartElement("sheetPr");
            if (this.showZeros) {
                writer.WriteAttribute("transitionEvaluation", true);
            }
            if (this.showOutline) {
                writer.WriteAttribute("transitionEntry", true);
            }
            // codeName needs both a non-empty protectionKey and a context that writes code names;
            // the outer condition applies the same pair of tests.
            if (!this.protectionKey.IsEmpty() && writer.GetContext().WritesCodeNames()) {
                writer.WriteAttribute("codeName", ref this.protectionKey);
            }
            if (hasTabColor) {
                writer.WriteColorElement("tabColor", this.watermark, false, false);
            }
            if (writeOutline) {
                this.WriteOutlinePr(writer);
            }
            if (writePageSetup) {
                this.WritePageSetupPr(writer);
            }
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Reads pageSetUpPr attributes and skips any children, so the reader ends past this element.
    /// </summary>
    private void ReadPageSetupPr(IAnchorValue reader) {
        var pageSetupReader = new PageSetupPrReader();
        pageSetupReader.Sheet = this;
        pageSetupReader.Reader = reader;
        pageSetupReader.Reader.ReadAttributes(new ActionHandler(pageSetupReader.ReadAttribute));
        pageSetupReader.Reader.SkipChildren();
    }

    /// <summary>
    /// autoPageBreaks is emitted only when showFormulas is false, and fitToPage only when
    /// UseDefaultZoom is true. Omitted attributes are read back with their schema defaults.
    /// </summary>
    private void WritePageSetupPr(XmlWriter writer) {
        writer.WriteStartElement("pageSetUpPr");
        writer.WriteAttributeIfFalse("autoPageBreaks", this.showFormulas);
        writer.WriteAttributeIfTrue("fitToPage", this.GetPageSetup().UseDefaultZoom);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Reads outlinePr attributes into the sheet through an OutlinePrReader; there is no pass over
    /// children.
    /// </summary>
    private void ReadOutlinePr(IAnchorValue reader) {
        var outlineReader = new OutlinePrReader();
        outlineReader.Sheet = this;
        outlineReader.Reader = reader;
        outlineReader.Reader.ReadAttributes(new ActionHandler(outlineReader.ReadAttribute));
    }

    /// <summary>
    /// Writes applyStyles only when it is true, and the other three flags only when they are false.
    /// With all values at their defaults the element would be empty, which is why
    /// WriteSheetPrDetails does not call this then.
    /// </summary>
    private void WriteOutlinePr(XmlWriter writer) {
        writer.WriteStartElement("outlinePr");
        writer.WriteAttributeIfTrue("applyStyles", this.printOptions.ApplyStyles);
        writer.WriteAttributeIfFalse("summaryBelow", this.printOptions.SummaryBelow);
        writer.WriteAttributeIfFalse("summaryRight", this.printOptions.SummaryRight);
        writer.WriteAttributeIfFalse("showOutlineSymbols", this.sheetMetrics.IsShowTabs());
        writer.WriteEndElement();
    }

    /// <summary>
    /// Reads sheetProtection attributes through SheetProtectionReader.ReadProtection.
    /// </summary>
    private void ReadSheetProtection(IAnchorValue reader) {
        var protectionReader = new SheetProtectionReader();
        protectionReader.Sheet = this;
        protectionReader.Reader = reader;
        protectionReader.Reader.ReadAttributes(new ActionHandler(protectionReader.ReadProtection));
    }

    /// <summary>
    /// Writes sheetProtection only when hasAutoFilter is set. A nonzero zoomScale is formatted by
    /// XmlWriter.FormatHash into the password attribute; zero leaves the attribute out.
    /// </summary>
    private void WriteSheetProtection(XmlWriter writer) {
        if (this.hasAutoFilter) {
            writer.WriteStartElement("sheetProtection");
            if (this.zoomScale != 0) {
                writer.WriteStringAttribute("password", XmlWriter.FormatHash(this.zoomScale));
            }
            bool isChart = this.sheetType == SpreadsheetGear.SheetType.Chart;
            // Chart sheets write content where worksheets write sheet, and they omit scenarios;
            // objects is written for both, always as true.
            writer.WriteAttribute(isChart ? "content" : "sheet", true);
            writer.WriteAttribute("objects", true);
            if (!isChart) {
                writer.WriteAttribute("scenarios", true);
            }
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Reads the range attributes and then the child elements through one AutoFilterReader.
    /// FinishAutoFilter runs only after both passes, so it sees everything the reader collected.
    /// </summary>
    private void ReadLegacyDrawing(IAnchorValue reader) {
        var filterReader = new AutoFilterReader();
        filterReader.Sheet = this;
        filterReader.Reader = reader;
        filterReader.Reader.ReadAttributes(new ActionHandler(filterReader.ReadFilterRef));
        filterReader.Reader.ReadChildren(new ActionHandler(filterReader.ReadFilterBody));
        this.FinishAutoFilter();
    }

    /// <summary>
    /// Writes nothing when sheetNotes is null; otherwise sheetNotes writes its own content at this
    /// position.
    /// </summary>
    private void WriteLegacyDrawing(XmlWriter writer) {
        if (this.sheetNotes != null) {
            this.sheetNotes.Write(writer);
        }
    }

    /// <summary>
    /// The ref attribute is required: if MoveToAttribute cannot find it, ThrowInvalid is called.
    /// Only the range's last row and last column are kept, in dimensionLastRow and
    /// dimensionLastColumn; the first corner is dropped.
    /// </summary>
    private void ReadDimension(IAnchorValue reader) {
        if (!reader.GetXmlReader().MoveToAttribute("ref")) {
            reader.ThrowInvalid();
        }
        CellRange range;
        reader.ReadRange(out range);
        dimensionLastRow = range.LastRow();
        dimensionLastColumn = range.LastColumn();
    }

    /// <summary>
    /// Writes usedRange as the ref of dimension; the values ReadDimension stored play no part here.
    /// </summary>
    private void WriteDimension(XmlWriter writer) {
        writer.WriteStartElement("dimension");
        writer.WriteAttribute("ref", ref this.usedRange);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Reads page margin attributes through PageMarginsReader.ReadMargin, which is called once per
    /// attribute.
    /// </summary>
    private void ReadPageMargins(IAnchorValue reader) {
        var marginsReader = new PageMarginsReader();
        marginsReader.Sheet = this;
        marginsReader.Reader = reader;
        marginsReader.Reader.ReadAttributes(new ActionHandler(marginsReader.ReadMargin));
    }

    /// <summary>
    /// Writes all six margins every time, each read from GetPageSetup as a double; a margin is
    /// written even when it holds a default value.
    /// </summary>
    private void WritePageMargins(XmlWriter writer) {
        writer.WriteStartElement("pageMargins");
        writer.WriteDoubleAttribute("left", this.GetPageSetup().LeftMargin);
        writer.WriteDoubleAttribute("right", this.GetPageSetup().RightMargin2);
        writer.WriteDoubleAttribute("top", this.GetPageSetup().TopMargin2);
        writer.WriteDoubleAttribute("bottom", this.GetPageSetup().BottomMargin);
        writer.WriteDoubleAttribute("header", this.GetPageSetup().HeaderMargin);
        writer.WriteDoubleAttribute("footer", this.GetPageSetup().FooterMargin);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Reads only the drawing element's attributes and skips its children.
    /// </summary>
    private void ReadDrawing(IAnchorValue reader) {
        var drawingReader = new DrawingReader();
        drawingReader.Sheet = this;
        drawingReader.Reader = reader;
        drawingReader.Reader.ReadAttributes(new ActionHandler(drawingReader.ReadDrawing));
        drawingReader.Reader.SkipChildren();
    }

    /// <summary>
    /// Writes a drawing element only when drawingObjects is non-null and non-empty. A new
    /// relationship id goes into r:id, and the same id is passed to AddPart. AddPart also receives
    /// the next drawing path, the drawing relationship and content types, and WriteDrawingPart as
    /// the callback that fills the part.
    /// </summary>
    private void WriteDrawing(XmlWriter writer) {
        if (this.drawingObjects != null && this.drawingObjects.Count != 0) {
            writer.WriteStartElement("drawing");
            string relationshipId = writer.NewRelationshipId();
            writer.GetXmlWriter().WriteAttributeString("r", "id", null, relationshipId);
            writer.AddPart(writer.GetContext().NextDrawingPath(), "http://schemas.openxmlformats.org/officeDocument/2006/relationships/drawing", "application/vnd.openxmlformats-officedocument.drawing+xml", relationshipId, new Action<XmlWriter>(this.WriteDrawingPart));
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// ViewCount starts at zero so SheetViewsReader counts the sheetView elements of this call from
    /// the first one.
    /// </summary>
    private void ReadSheetViews(IAnchorValue reader) {
        var viewsReader = new SheetViewsReader();
        viewsReader.Sheet = this;
        viewsReader.Reader = reader;
        viewsReader.ViewCount = 0;
        viewsReader.Reader.ReadElements(new ActionHandler(viewsReader.ReadSheetView));
    }

    /// <summary>
    /// Wraps the sheetView that sheetMetrics writes in a sheetViews element.
    /// </summary>
    private void WriteSheetViews(XmlWriter writer) {
        writer.WriteStartElement("sheetViews");
        this.sheetMetrics.WriteSheetView(writer, this);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Seeds the SheetFormatReader with the current default row flags from cellFlags and column
    /// flags from cellTable, lets its attribute callback change them, and then stores both back as
    /// the new defaults. Attributes absent from the element leave the earlier defaults in place.
    /// HasCustomDefaultWidth starts false on each read.
    /// </summary>
    private void ReadSheetFormat(IAnchorValue reader) {
        var formatReader = new SheetFormatReader();
        formatReader.Sheet = this;
        formatReader.Reader = reader;
        formatReader.DefaultRowFlags = (CellAlignment)this.cellFlags.GetDefault();
        formatReader.DefaultColFlags = (BorderFlags)this.cellTable.GetDefault();
        formatReader.HasCustomDefaultWidth = false;
        formatReader.Reader.ReadAttributes(new ActionHandler(formatReader.ReadFormat));
        this.cellFlags.SetDefault((int)formatReader.DefaultRowFlags);
        this.cellTable.SetDefault((int)formatReader.DefaultColFlags);
    }

    /// <summary>
    /// A hidden default column flag writes defaultColWidth as 0. Otherwise the width is written
    /// only when needsSelection is set, converted from 1/256 units, so 2304 becomes 9.
    /// defaultRowHeight divides the stored value by 20, so 300 becomes 15.
    /// </summary>
    private void WriteSheetFormatPr(XmlWriter writer) {
        writer.WriteStartElement("sheetFormatPr");
        if ((this.GetDefaultColumnFlags() & BorderFlags.Hidden) != 0) {
            writer.WriteAttribute("defaultColWidth", 0);
        }
        else if (this.needsSelection) {
            writer.WriteDoubleAttribute("defaultColWidth", this.sheetIndex.GetDefault() * 0.00390625);
        }
        writer.WriteDoubleAttribute("defaultRowHeight", this.rowFlags.GetDefault() / 20.0);
        CellAlignment defaultRowFlags = (CellAlignment)this.cellFlags.GetDefault();
        // Each flag of the default row is written only when its bit is set.
        writer.WriteAttributeIfTrue("customHeight", (defaultRowFlags & CellAlignment.CustomHeight) != 0);
        writer.WriteAttributeIfTrue("zeroHeight", (defaultRowFlags & CellAlignment.ZeroHeight) != 0);
        writer.WriteAttributeIfTrue("thickTop", (defaultRowFlags & CellAlignment.ThickTop) != 0);
        writer.WriteAttributeIfTrue("thickBottom", (defaultRowFlags & CellAlignment.ThickBottom) != 0);
        // The counts from RowLevelCount and ColumnLevelCount are one more than the level written,
        // so a count of 3 writes 2 and a count of 0 writes nothing.
        int level = this.printOptions.RowLevelCount();
        if (level != 0) {
            writer.WriteAttribute("outlineLevelRow", level - 1);
        }
        level = this.printOptions.ColumnLevelCount();
        if (level != 0) {
            writer.WriteAttribute("outlineLevelCol", level - 1);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Resets NextColumn to 0 before ColumnsReader visits the col elements.
    /// </summary>
    private void ReadCols(IAnchorValue reader) {
        var columnsReader = new ColumnsReader();
        columnsReader.Sheet = this;
        columnsReader.Reader = reader;
        columnsReader.NextColumn = 0;
        columnsReader.Reader.ReadElements(new ActionHandler(columnsReader.ReadColumns));
    }

    /// <summary>
    /// Walks columns 0 to 16383 in spans where three values are all constant: the flags in
    /// cellTable, the format in filterState and the width in sheetIndex. A span is emitted only
    /// when it differs from the defaults. With an XmlWriter, each span becomes a col element inside
    /// a cols element opened at the first span. With writer null, each span becomes a BIFF ColInfo
    /// record through WriteColRecord.
    /// </summary>
    private void WriteCols(XmlWriter writer, BiffWriter biffWriter) {
        int column = 0;
        bool wroteCols = false;
        BorderFlags defaultFlags = this.GetDefaultColumnFlags();
        int defaultWidth = this.sheetIndex.GetDefault();
        if ((defaultFlags & BorderFlags.Hidden) != 0) {
            defaultWidth = 0;
        }
        // The default style index to compare against is 0 for XML output and 15 for BIFF output.
        int defaultStyle = (writer != null) ? 0 : 15;
        while (column <= 16383) {
            int flagsFirst, flagsLast, flags;
            this.cellTable.GetRun(column, out flagsFirst, out flagsLast, out flags);
            int formatFirst, formatLast;
            CellState format;
            this.filterState.GetRun(column, out formatFirst, out formatLast, out format);
            int widthFirst, widthLast, width;
            this.sheetIndex.GetRun(column, out widthFirst, out widthLast, out width);
            // The span ends at the nearest of the three run ends. For example, runs ending at 9, 4
            // and 16383 give last 4, and the next pass starts at column 5.
            int last = flagsLast;
            if (formatLast < last) {
                last = formatLast;
            }
            if (widthLast < last) {
                last = widthLast;
            }
            // In BIFF mode, a span reaching column 255 is also written when its format object is
            // not the workbook's default format, even if every other value matches.
            if (flags != (ushort)defaultFlags || width != defaultWidth || format.StyleIndex() != defaultStyle || (biffWriter != null && last >= 255 && !ReferenceEquals(format, WorkbookContext2.DefaultFormat()))) {
                if (writer != null) {
                    if (!wroteCols) {
                        writer.WriteStartElement("cols");
                        wroteCols = true;
                    }
                    writer.WriteStartElement("col");
                    // min and max are 1-based, so columns 0 to 4 become min 1 and max 5. The width
                    // is converted from 1/256 units as in WriteSheetFormatPr.
                    writer.WriteAttribute("min", column + 1);
                    writer.WriteAttribute("max", last + 1);
                    writer.WriteDoubleAttribute("width", width * 0.00390625);
                    if (format.StyleIndex() != 0) {
                        writer.WriteAttribute("style", format.StyleIndex());
                    }
                    // Flag bits map to attributes as follows: 8 is hidden, 64 bestFit, 32
                    // customWidth, 128 phonetic and 16 collapsed. The low three bits hold an
                    // outline level from 0 to 7.
                    if ((flags & 8) != 0) {
                        writer.WriteAttribute("hidden", true);
                    }
                    if ((flags & 64) != 0) {
                        writer.WriteAttribute("bestFit", true);
                    }
                    if ((flags & 32) != 0) {
                        writer.WriteAttribute("customWidth", true);
                    }
                    if ((flags & 128) != 0) {
                        writer.WriteAttribute("phonetic", true);
                    }
                    if ((flags & 7) != 0) {
                        writer.WriteAttribute("outlineLevel", flags & 7);
                    }
                    if ((flags & 16) != 0) {
                        writer.WriteAttribute("collapsed", true);
                    }
                    writer.WriteEndElement();
                }
                else {
                    // BIFF output writes spans only when they start at or below column 255. The
                    // walk stops after the written span that reaches 255, so later columns produce
                    // no records.
                    if (column <= 255) {
                        this.WriteColRecord(biffWriter, column, last, flags, width, format.StyleIndex());
                    }
                    if (last >= 255) {
                        break;
                    }
                }
            }
            // Moving past last also steps over spans that match the defaults, since the condition
            // above only decides whether a span is written.
            column = last + 1;
        }
        // cols is closed only when a col was written, so an XML sheet whose columns all match the
        // defaults has no cols element. In BIFF mode wroteCols stays false.
        if (wroteCols) {
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Writes one ColInfo record holding, in order: first column, last column, width, style index,
    /// an options word packed from the flag bits, and a trailing zero word.
    /// </summary>
    private void WriteColRecord(BiffWriter writer, int firstColumn, int lastColumn, int flags, int width, int styleIndex) {
        writer.BeginRecord(BiffWriter.RecordTag.ColInfo);
        // A last column of 255 or more is written as 256.
        if (lastColumn >= 255) {
            lastColumn = 256;
        }
        writer.WriteUInt16(firstColumn);
        writer.WriteUInt16(lastColumn);
        writer.WriteUInt16(width);
        writer.WriteUInt16(styleIndex);
        // The outline level in the low three flag bits moves to bits 8 to 10, and the single flags
        // are repacked: 8 becomes 1, 32 becomes 2, 64 becomes 4, 128 becomes 8 and 16 becomes
        // 4096. For example, flags 43 (32 + 8 + level 3) give (3 << 8) | 1 | 2 = 771.
        int options = (flags & 7) << 8;
        if ((flags & 8) != 0)
        {
            options |= 1;
        }
        if ((flags & 32) != 0)
        {
            options |= 2;
        }
        if ((flags & 64) != 0)
        {
            options |= 4;
        }
        if ((flags & 128) != 0) {
            options |= 8;
        }
        if ((flags & 16) != 0) {
            options |= 4096;
        }
        writer.WriteUInt16(options);
        writer.WriteUInt16(0);
        writer.EndRecord();
    }

    /// <summary>
    /// Sizes columnRanges before the mergeCell children are read. A positive count attribute gives
    /// the size, capped at 16384; when TryReadAttribute fails or count is not positive, the array
    /// gets 7 slots. MergeCellsReader.ReadMergeCell then fills it.
    /// </summary>
    private void ReadMergeCells(IAnchorValue reader) {
        var mergeReader = new MergeCellsReader();
        mergeReader.Sheet = this;
        mergeReader.Reader = reader;
        int count;
        if (mergeReader.Reader.TryReadAttribute("count", out count) && count > 0) {
            this.columnRanges = new CellRange[Math.Min(count, 16384)];
        }
        else {
            this.columnRanges = new CellRange[7];
        }
        mergeReader.Reader.ReadChildren(new ActionHandler(mergeReader.ReadMergeCell));
    }

    /// <summary>
    /// Writes mergeCells only when columnInfoCount is nonzero. It emits the first columnInfoCount
    /// entries of columnRanges as mergeCell ref values, with a count attribute equal to
    /// columnInfoCount.
    /// </summary>
    private void WriteMergeCells(XmlWriter writer) {
        if (this.columnInfoCount != 0) {
            writer.WriteStartElement("mergeCells");
            writer.WriteAttribute("count", this.columnInfoCount);
            for (int i = 0; i < this.columnInfoCount; i++) {
                writer.WriteStartElement("mergeCell");
                writer.WriteAttribute("ref", ref this.columnRanges[i]);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Maps a cell's t attribute to a PaneKind by its first letter and length: n to Unspecified, s
    /// to Left, str to Right, b to TopRight, e to BottomLeft and inlineStr to BottomRight. The two
    /// text kinds also call PrepareText on result. Any other value, including a longer one starting
    /// with n, b or e, goes to ThrowInvalid.
    /// </summary>
    private static PaneKind ReadCellType(IAnchorValue reader, ResultSink result) {
        reader.LoadValue(false);
        switch (((XmlIntReader) reader).Value.FirstChar()) {
        case 'n':
            if (((XmlIntReader) reader).Value.GetLength() == 1) {
                return PaneKind.Unspecified;
            }
            break;
        case 's':
            if (((XmlIntReader) reader).Value.GetLength() == 1) {
                return PaneKind.Left;
            }
            if (((XmlIntReader) reader).Value.Matches("str")) {
                result.PrepareText();
                return PaneKind.Right;
            }
            break;
        case 'b':
            if (((XmlIntReader) reader).Value.GetLength() == 1) {
                return PaneKind.TopRight;
            }
            break;
        case 'e':
            if (((XmlIntReader) reader).Value.GetLength() == 1) {
                return PaneKind.BottomLeft;
            }
            break;
        case 'i':
            if (((XmlIntReader) reader).Value.Matches("inlineStr")) {
                result.PrepareText();
                return PaneKind.BottomRight;
            }
            break;
        }
        reader.ThrowInvalid();
        return PaneKind.Unspecified;
    }

    /// <summary>
    /// Reads sheetData in one forward pass over row and c elements, using the raw XmlReader for
    /// attributes. Row and column counters advance by one per element and are replaced when an r
    /// attribute is present, so rows and cells without r land right after the previous ones. With
    /// fillSharedFormulas true, a shared formula fills its whole range at once. Otherwise each
    /// shared master is stored under its si index and reused by later cells that carry only si.
    /// </summary>
    private void ReadSheetData(IAnchorValue reader, bool fillSharedFormulas) {
        System.Xml.XmlReader xmlReader = reader.GetXmlReader();
        int sharedStringIndex = 0;
        // Starts at -1 so the first row without an r attribute becomes row 0 after the increment
        // below.
        int row = -1;
        CellRange formulaRange = default(CellRange);
        LoadState formulaKind = LoadState.Pending;
        ShapeKey dataTableInput1 = default(ShapeKey);
        ShapeKey dataTableInput2 = default(ShapeKey);
        // result and formulaText are reused for every cell; they are cleared per cell or per f
        // element rather than reallocated.
        ResultSink result = new ResultSink(false);
        ComparisonKey formulaText = new ComparisonKey(reader.GetFormulaContext(), 31);
        // Created at the first shared-formula master kept here and indexed by si; it exists only
        // for this call.
        List<ArgumentDescriptor> sharedFormulas = null;
        int sharedIndex = 0;
        while (!xmlReader.EOF) {
            reader.MoveToNextElement();
            if (reader.GetLocalName() == "row") {
                bool isEmpty = xmlReader.IsEmptyElement;
                row++;
                // The column counter restarts at -1 for every row, so the first c without r
                // becomes column 0.
                int column = -1;
                CellState rowFormat = null;
                CellAlignment rowAlignment = 0;
                bool hasHeight = false;
                if (xmlReader.MoveToFirstAttribute()) {
                    bool customFormat = false;
                    int height = 0;
                    int styleIndex = 0;
                    do {
                        string attributeName = reader.GetAttributeName();
                        switch (attributeName) {
                        case "r":
                            row = reader.ReadRowNumber();
                            break;
                        case "s":
                            styleIndex = reader.ReadInt(0, 65534);
                            break;
                        case "ht":
                            hasHeight = true;
                            // Heights are stored in twentieths, so ht 15 becomes 300 and ht 12.75
                            // becomes 255. A height that rounds to 0 also marks the row
                            // ZeroHeight.
                            height = (int)Math.Round(reader.ReadDouble() * 20.0);
                            if (height == 0) {
                                rowAlignment |= CellAlignment.ZeroHeight;
                            }
                            break;
                        case "outlineLevel":
                            // The outline level, 0 to 7, is ORed into the low bits of the row
                            // flags, and InvalidateLevels is called on printOptions because a row
                            // level has been read.
                            rowAlignment = (CellAlignment)((ushort)rowAlignment | (ushort)reader.ReadInt(0, 7));
                            this.printOptions.InvalidateLevels();
                            break;
                        case "collapsed":
                            if (reader.ReadBoolean()) {
                                rowAlignment |= CellAlignment.Reserved;
                            }
                            break;
                        case "customFormat":
                            customFormat = reader.ReadBoolean();
                            break;
                        case "customHeight":
                            hasHeight = true;
                            if (reader.ReadBoolean()) {
                                rowAlignment |= CellAlignment.CustomHeight;
                            }
                            break;
                        case "hidden":
                            if (reader.ReadBoolean()) {
                                rowAlignment |= CellAlignment.ZeroHeight;
                            }
                            break;
                        case "thickBot":
                            if (reader.ReadBoolean()) {
                                rowAlignment |= CellAlignment.ThickBottom;
                            }
                            break;
                        case "thickTop":
                            if (reader.ReadBoolean()) {
                                rowAlignment |= CellAlignment.ThickTop;
                            }
                            break;
                        }
                    } while (xmlReader.MoveToNextAttribute());
                    // A height of 0 is not stored, so the row keeps the default height in rowFlags
                    // while its flags carry ZeroHeight.
                    if (height != 0) {
                        this.rowFlags.SetValue(row, height);
                    }
                    // The row format is stored only under customFormat, and it then becomes the
                    // baseline that each cell of this row is compared against.
                    if (customFormat) {
                        this.cellFormats.SetFormat(row, rowFormat = reader.GetContext().StyleSheet.CellFormats.Get(styleIndex));
                    }
                }
                // When neither ht nor customHeight appeared, the row takes bit 32 from the default
                // row flags.
                if (!hasHeight) {
                    rowAlignment |= (CellAlignment)(this.cellFlags.GetDefault() & 32);
                }
                // The row's flags are written even when the row element has no attributes.
                this.cellFlags.SetValue(row, (int)rowAlignment);
                if (!isEmpty) {
                    while (!xmlReader.EOF) {
                        reader.MoveToNextElement();
                        if (reader.GetLocalName() == "c") {
                            column++;
                            isEmpty = xmlReader.IsEmptyElement;
                            int cellStyleIndex = 0;
                            PaneKind cellType = PaneKind.Unspecified;
                            ShapeFlags formulaFlags = ShapeFlags.None;
                            bool hasRef = false;
                            result.Reset();
                            if (xmlReader.MoveToFirstAttribute()) {
                                // Only r, t and s are acted on; other cell attributes are ignored.
                                // r replaces both counters, so later cells without r continue from
                                // this address.
                                do {
                                    string cellAttributeName = reader.GetAttributeName();
                                    switch (cellAttributeName) {
                                    case "r":
                                        reader.ReadCellAddress(ref row, ref column);
                                        break;
                                    case "t":
                                        cellType = ReadCellType(reader, result);
                                        break;
                                    case "s":
                                        cellStyleIndex = reader.ReadInt(0, 65534);
                                        break;
                                    }
                                } while (xmlReader.MoveToNextAttribute());
                            }
                            // A cell format is stored only when it is a different object from the
                            // row format, or from the column format when the row has none. Cells
                            // that match their row or column keep no entry of their own.
                            CellState defaultFormat = rowFormat;
                            if (defaultFormat == null) {
                                defaultFormat = this.filterState.GetFormat(column);
                            }
                            CellState cellFormat = reader.GetContext().StyleSheet.CellFormats.Get(cellStyleIndex);
                            if (!ReferenceEquals(cellFormat, defaultFormat)) {
                                this.SetCellFormat(row, column, cellFormat);
                            }
                            if (!isEmpty) {
                                reader.MoveToNextElement();
                                if (reader.GetLocalName() == "f") {
                                    isEmpty = xmlReader.IsEmptyElement;
                                    // Visible marks that an f element was present, even one with
                                    // no text. formulaKind and formulaText are reset here because
                                    // otherwise they would keep the values from the previous cell.
                                    formulaFlags = ShapeFlags.Visible;
                                    formulaKind = LoadState.Pending;
                                    formulaText.Clear();
                                    if (xmlReader.MoveToFirstAttribute()) {
                                        do {
                                            string formulaAttributeName = reader.GetAttributeName();
                                            switch (formulaAttributeName) {
                                            case "t":
                                                // The formula type maps shared to Loading, array to
                                                // Loaded, dataTable to Failed and normal to Pending;
                                                // any other value goes to ThrowInvalid.
                                                switch (xmlReader.Value) {
                                                case "shared":
                                                    formulaKind = LoadState.Loading;
                                                    break;
                                                case "array":
                                                    formulaKind = LoadState.Loaded;
                                                    break;
                                                case "dataTable":
                                                    formulaKind = LoadState.Failed;
                                                    break;
                                                case "normal":
                                                    formulaKind = LoadState.Pending;
                                                    break;
                                                default:
                                                    reader.ThrowInvalid();
                                                    break;
                                                }
                                                break;
                                            case "aca":
                                                if (reader.ReadBoolean()) {
                                                    formulaFlags |= ShapeFlags.Locked;
                                                }
                                                break;
                                            case "ref":
                                                hasRef = true;
                                                reader.ReadRange(out formulaRange);
                                                break;
                                            case "dt2D":
                                                if (reader.ReadBoolean()) {
                                                    formulaFlags |= ShapeFlags.Printable;
                                                }
                                                break;
                                            case "dtr":
                                                if (reader.ReadBoolean()) {
                                                    formulaFlags |= ShapeFlags.Selected;
                                                }
                                                break;
                                            case "del1":
                                                if (reader.ReadBoolean()) {
                                                    formulaFlags |= ShapeFlags.Grouped;
                                                }
                                                break;
                                            case "del2":
                                                if (reader.ReadBoolean()) {
                                                    formulaFlags |= ShapeFlags.Linked;
                                                }
                                                break;
                                            case "r1":
                                                reader.ReadCellKey(out dataTableInput1);
                                                break;
                                            case "r2":
                                                reader.ReadCellKey(out dataTableInput2);
                                                break;
                                            case "ca":
                                                if (reader.ReadBoolean()) {
                                                    formulaFlags |= ShapeFlags.Rotated;
                                                }
                                                break;
                                            // si records which shared formula this cell belongs to
                                            // and sets Embedded, which the shared branch below
                                            // requires.
                                            case "si":
                                                sharedIndex = reader.ReadIntValue();
                                                formulaFlags |= ShapeFlags.Embedded;
                                                break;
                                            case "bx":
                                                reader.IgnoreAttribute();
                                                break;
                                            }
                                        } while (xmlReader.MoveToNextAttribute());
                                    }
                                    // Formula text is read only from a non-empty f element. An
                                    // empty f leaves formulaText empty, and the later branches
                                    // then treat the cell as pointing to a shared formula or a
                                    // data table.
                                    if (!isEmpty && reader.MoveToContent()) {
                                        reader.ReadFormulaText(ref formulaText);
                                        reader.ReadEndElement();
                                    }
                                    reader.MoveToNextElement();
                                }
                                if (reader.GetLocalName() == "v") {
                                    if (reader.MoveToContent()) {
                                        switch (cellType) {
                                        case PaneKind.Unspecified: {
                                                // A value is kept as a number when its magnitude is
                                                // within double range and at least the smallest
                                                // normal double. Smaller nonzero values such as
                                                // 1e-310 become zero, with the type switched to
                                                // TopLeft. Infinities and NaN fail the first test
                                                // and become the Num error, with the type switched
                                                // to BottomLeft.
                                                double number = reader.ReadContentDouble();
                                                double magnitude = Math.Abs(number);
                                                if (magnitude <= 1.7976931348623157E+308) {
                                                    if (magnitude >= 2.2250738585072014E-308) {
                                                        result.SetNumber(number);
                                                    }
                                                    else {
                                                        result.SetZero();
                                                        cellType = PaneKind.TopLeft;
                                                    }
                                                }
                                                else {
                                                    result.SetError(ValueError.Num);
                                                    cellType = PaneKind.BottomLeft;
                                                }
                                                break;
                                            }
                                        case PaneKind.Left:
                                            sharedStringIndex = xmlReader.ReadContentAsInt();
                                            break;
                                        case PaneKind.TopRight:
                                            result.SetBoolean(xmlReader.ReadContentAsBoolean());
                                            break;
                                        // Error text that TryParseError does not recognise is
                                        // stored as NA.
                                        case PaneKind.BottomLeft: {
                                                reader.LoadValue(false);
                                                ValueError error;
                                                if (!((XmlIntReader) reader).Value.TryParseError(out error)) {
                                                    error = ValueError.NA;
                                                }
                                                result.SetError(error);
                                                reader.ReadEndElement();
                                                break;
                                            }
                                        case PaneKind.Right:
                                            reader.ReadText(ref result.Text);
                                            result.CommitText();
                                            reader.ReadEndElement();
                                            break;
                                        // Any other type, such as inlineStr with a v element, goes
                                        // to ThrowInvalid, and the whole method returns.
                                        default:
                                            reader.ThrowInvalid();
                                            return;
                                        }
                                    }
                                    reader.MoveToNextElement();
                                }
                                // An inline string is accepted only on a cell with no f element
                                // and type inlineStr. Its rich text runs are added to the
                                // workbook's shared strings, and the cell points at the new index.
                                if (reader.GetLocalName() == "is" && !xmlReader.IsEmptyElement) {
                                    if (formulaFlags != ShapeFlags.None || cellType != PaneKind.BottomRight) {
                                        reader.ThrowInvalid();
                                    }
                                    EvalState.FormulaToken[] runs;
                                    WorkbookContext2.GetRichTextReader().ReadInlineString(reader, ref result.Text, out runs);
                                    int inlineStringIndex = WorkbookContext2.GetSharedStrings().Add(ref result.Text, runs);
                                    this.SetSharedString(row, column, inlineStringIndex);
                                }
                                else {
                                    // An extLst after the value is skipped so that the cell's
                                    // closing tag is reached.
                                    if (reader.GetLocalName() == "extLst") {
                                        reader.SkipElement();
                                    }
                                    if (formulaFlags != ShapeFlags.None) {
                                        if (!formulaText.IsEmpty()) {
                                            switch (formulaKind) {
                                            // A normal formula is parsed relative to this cell and
                                            // stored on it. The parser is reset after each parse
                                            // so no state carries over to the next cell.
                                            case LoadState.Pending: {
                                                    ArgumentDescriptor formula = this.GetFormulaParser().Parse(ref formulaText, this, row, column, ReferenceStyle.R1C1, this, true, false);
                                                    if (formula == null) {
                                                        reader.ThrowInvalid();
                                                    }
                                                    this.SetCellFormula(row, column, formula);
                                                    this.GetFormulaParser().Reset();
                                                    break;
                                                }
                                            // A shared formula needs si; without it, ThrowInvalid
                                            // is called.
                                            case LoadState.Loading:
                                                if ((formulaFlags & ShapeFlags.Embedded) == ShapeFlags.None) {
                                                    reader.ThrowInvalid();
                                                }
                                                // The master cell carries ref. With
                                                // fillSharedFormulas, the formula is linked over its
                                                // whole range. Otherwise it is set on this cell only
                                                // and kept at position si, padding the list with
                                                // nulls; for example, si 3 on an empty list adds
                                                // three nulls and then the formula at index 3.
                                                if (hasRef) {
                                                    ArgumentDescriptor sharedFormula = this.GetFormulaParser().Parse(ref formulaText, this, row, column, ReferenceStyle.R1C1, this, true, false);
                                                    if (sharedFormula == null) {
                                                        reader.ThrowInvalid();
                                                    }
                                                    if (fillSharedFormulas) {
                                                        this.LinkArrayFormula(sharedFormula, row, column, formulaRange.FirstRow(), formulaRange.FirstColumn(), formulaRange.LastRow(), formulaRange.LastColumn(), false);
                                                    }
                                                    else {
                                                        this.SetCellFormula(row, column, sharedFormula);
                                                        if (sharedFormulas == null) {
                                                            sharedFormulas = new List<ArgumentDescriptor>();
                                                        }
                                                        while (sharedFormulas.Count < sharedIndex) {
                                                            sharedFormulas.Add(null);
                                                        }
                                                        if (sharedFormulas.Count == sharedIndex) {
                                                            sharedFormulas.Add(sharedFormula);
                                                        }
                                                        else {
                                                            sharedFormulas[sharedIndex] = sharedFormula;
                                                        }
                                                    }
                                                    this.GetFormulaParser().Reset();
                                                }
                                                else if (!fillSharedFormulas && (formulaFlags & ShapeFlags.Embedded) != ShapeFlags.None) {
                                                    // A cell with shared-formula text but no ref reuses
                                                    // the formula stored for its si, but only when
                                                    // ranges are not being filled.
                                                    this.SetCellFormula(row, column, sharedFormulas[sharedIndex]);
                                                }
                                                break;
                                            // An array formula is parsed against its range,
                                            // anchored at the range's top-left cell and linked
                                            // over the range as an array. Without ref, nothing is
                                            // set.
                                            case LoadState.Loaded:
                                                if (hasRef) {
                                                    ArgumentDescriptor arrayFormula = this.GetFormulaParser().Parse(ref formulaText, this, formulaRange, ReferenceStyle.R1C1);
                                                    if (arrayFormula == null) {
                                                        reader.ThrowInvalid();
                                                    }
                                                    this.LinkArrayFormula(arrayFormula, formulaRange.FirstRow(), formulaRange.FirstColumn(), formulaRange.FirstRow(), formulaRange.FirstColumn(), formulaRange.LastRow(), formulaRange.LastColumn(), true);
                                                    this.GetFormulaParser().Reset();
                                                }
                                                break;
                                            default:
                                                reader.ThrowInvalid();
                                                break;
                                            }
                                        }
                                        else if (formulaKind == LoadState.Failed) {
                                            // A data table has no formula text and must sit at the
                                            // top-left of its ref range; otherwise ThrowInvalid is
                                            // called. Its flag arguments come from dt2D, dtr, del1
                                            // and del2: the first is dt2D or dtr, the second dt2D
                                            // or not dtr, and the last two are del1 and del2. r1
                                            // and r2 give its two input cells.
                                            if (!hasRef || row != formulaRange.FirstRow() || column != formulaRange.FirstColumn()) {
                                                reader.ThrowInvalid();
                                            }
                                            ArgumentDescriptor dataTable = this.GetFormulaParser().CreateDataTable(this, row, column, row, column, formulaRange.LastRow(), formulaRange.LastColumn(), dataTableInput1, dataTableInput2, (formulaFlags & ShapeFlags.Printable) != ShapeFlags.None || (formulaFlags & ShapeFlags.Selected) != ShapeFlags.None, (formulaFlags & ShapeFlags.Printable) != ShapeFlags.None || (formulaFlags & ShapeFlags.Selected) == ShapeFlags.None, (formulaFlags & ShapeFlags.Grouped) != ShapeFlags.None, (formulaFlags & ShapeFlags.Linked) != ShapeFlags.None);
                                            this.LinkArrayFormula(dataTable, row, column, row, column, formulaRange.LastRow(), formulaRange.LastColumn(), true);
                                        }
                                        else if (!fillSharedFormulas && (formulaFlags & ShapeFlags.Embedded) != ShapeFlags.None) {
                                            // A cell with an empty f and an si, outside fill mode,
                                            // takes the formula stored for that si.
                                            this.SetCellFormula(row, column, sharedFormulas[sharedIndex]);
                                        }
                                        // The cached value from v is attached to the formula cell
                                        // only when one was read.
                                        if (!result.IsEmpty()) {
                                            this.SetCellResult(row, column, result);
                                        }
                                    }
                                    else {
                                        // Plain values are written only when the column holds no
                                        // formula at this row. A cell already covered by an array,
                                        // shared or data-table fill keeps that formula and
                                        // receives only the cached result.
                                        Calculation2 columnData = this.EnsureColumns(column)[column];
                                        ArgumentDescriptor existingFormula = columnData.GetFormula(row);
                                        if (existingFormula == null || !existingFormula.IsFormula()) {
                                            switch (cellType) {
                                            case PaneKind.Unspecified:
                                                // An empty v, or no v at all, leaves the number cell
                                                // unset.
                                                if (result.HasNumber()) {
                                                    columnData.SetValue(row, result.Number, true);
                                                }
                                                break;
                                            case PaneKind.TopLeft:
                                                columnData.SetValue(row, 0.0, true);
                                                break;
                                            // The index read from v is passed through
                                            // MapSharedString before it is stored, rather than
                                            // used directly.
                                            case PaneKind.Left:
                                                this.SetSharedString(row, column, reader.MapSharedString(sharedStringIndex));
                                                break;
                                            case PaneKind.TopRight:
                                                columnData.SetValue(row, result.GetBoolean(), true);
                                                break;
                                            case PaneKind.BottomLeft:
                                                columnData.SetValue(row, result.GetError(), true);
                                                break;
                                            // str text is added to the shared strings, and the
                                            // cell refers to it by index.
                                            case PaneKind.Right: {
                                                    int stringIndex = WorkbookContext2.GetSharedStrings().Add(ref result.Text);
                                                    this.SetSharedString(row, column, stringIndex);
                                                    break;
                                                }
                                            // inlineStr without a non-empty is element reaches
                                            // ThrowInvalid here, and the method returns.
                                            default:
                                                reader.ThrowInvalid();
                                                return;
                                            }
                                        }
                                        else {
                                            columnData.SetResult(row, result);
                                        }
                                    }
                                }
                            }
                        }
                        else if (reader.GetLocalName() == "extLst") {
                            reader.SkipElement();
                        }
                        else if (xmlReader.NodeType == System.Xml.XmlNodeType.EndElement && xmlReader.LocalName == "row") {
                            // The end of the current row ends the cell loop; the outer loop stops
                            // at the end of sheetData.
                            break;
                        }
                    }
                }
            }
            else if (xmlReader.NodeType == System.Xml.XmlNodeType.EndElement && xmlReader.LocalName == "sheetData") {
                break;
            }
        }
    }

    /// <summary>
    /// Makes sure columns exist up to lastColumn and sets the formula on the anchor cell at row and
    /// column. It then has every column from firstColumn to lastColumn fill rows firstRow to
    /// lastRow with that formula and anchor. isArray is passed to FillRange unchanged:
    /// ReadSheetData passes true for array formulas and data tables, and false for shared formulas.
    /// </summary>
    internal void LinkArrayFormula(ArgumentDescriptor formula, int row, int column, int firstRow, int firstColumn, int lastRow, int lastColumn, bool isArray) {
        this.EnsureColumns(lastColumn);
        this.columns[column].SetFormula(row, formula, true);
        for (int i = firstColumn; i <= lastColumn; i++) {
            this.columns[i].FillRange(formula, row, column, isArray, firstRow, lastRow);
        }
    }

    /// <summary>
    /// Attaches this sheet to the writer through its IFormulaReader interface before the cell store
    /// writes through that same writer.
    /// </summary>
    internal void WriteBinary(BiffWriter writer) {
        ((IFormulaReader) writer).Attach(this);
        this.GetCellStore().Write(writer);
    }

    /// <summary>
    /// Saves through WorkbookContext2.SaveAs, passing this sheet, a null range target, and the path
    /// and format unchanged.
    /// </summary>
    public void SaveAs(string path, SpreadsheetGear.FileFormat fileFormat) {
        WorkbookContext2.SaveAs(this, (RangeTarget)null, path, fileFormat);
    }
}
