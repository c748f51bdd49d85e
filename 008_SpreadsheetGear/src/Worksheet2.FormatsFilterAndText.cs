/*
 * Serializes a worksheet's cells to the SpreadsheetML sheetData element, keeps per-column
 * cell-format stores, manages the auto-filter and the hidden name that holds its range, finds the
 * contiguous data region around a range, and loads and saves CSV text. The XML writer walks rows
 * and columns in order and skips stretches with nothing to write by tracking the next row where
 * cell content, row format, flags or height change. The auto-filter methods share the Extension
 * field and the hasHyperlinks flag, and rely on ExpandToRegion to pick the filter's range.
 * CsvFormat reads text through SetTextLiteral and SetFormulaCell, and writes each evaluated cell
 * through its number format.
 */
using System;
using System.Text;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;

internal partial class Worksheet2 : WorksheetBase, IWorksheet, ISheet, IPrintable, IValues, IWorksheetExtras, ITab, IEqualityKey<Worksheet2>
{
    /// <summary>
    /// A single handler wrapping ThrowIfArrayFormula, created once and shared by every sheet
    /// through this static field.
    /// </summary>
    private static ItemUpdateHandler defaultCellStyle = new ItemUpdateHandler(ThrowIfArrayFormula);
    /// <summary>
    /// A zero-length ColumnStore array held in one static field and shared by every sheet.
    /// </summary>
    private static ColumnStore[] defaultColumnArray = new ColumnStore[0];

    /// <summary>
    /// Visits rows 0 through 1048575 and emits a row element only when the row has cells, a custom
    /// non-default height, non-default flags or a row format; otherwise it jumps ahead to the next
    /// row where any of these can change. In each row, columns with content get a c element with
    /// value and formula, and empty columns covered by a format run get style-only c elements.
    /// Formula text is built in Workbook.ParserBuffer, which is cleared before each use.
    /// </summary>
    internal void WriteSheetData(PartWriter writer)
    {
        // One entry per Columns2 column. Left is handed to cursor.Seek by reference, so each
        // column keeps its own seek state from row to row. Top and Bottom describe the
        // shared-formula block filled in by TryFindSharedFormula; Bottom = -1 means no block has
        // covered a row yet.
        CellSpan[] spans = new CellSpan[Columns2.Length];
        // step decides when r attributes are left out. With 1, a row or cell gets r only when it
        // does not directly follow the last one written: rows 0, 1 and 5 write r only on the
        // third, as "6". With 1073741823, lastRow + step never equals a valid row, so r is always
        // written.
        int step = Workbook.AlwaysWriteReferences ? 1073741823 : 1;
        for (int k = 0; k < spans.Length; k++)
            spans[k].Bottom = -1;

        int sharedIndex = 0;
        XmlWriter xml = writer.OutputWriter;
        xml.WriteStartElement("sheetData");
        BondFunctions.Operand value = new BondFunctions.Operand();
        // Bit 0x100 is masked out of both the default and the actual row flags, so that bit alone
        // never makes a row differ from the default.
        RowFlags defaultRowFlags = (RowFlags)(CellFlags.GetDefault() & 0xFEFF);
        int lastRow = -1;
        // firstColumn and lastColumn start from ScrollRange and are narrowed for good by
        // FindCellRange. nextCellRow and nextFormatRow mark the rows where the cached column span
        // and format runs must be recomputed.
        int firstColumn = ScrollRange.FirstColumn();
        int lastColumn = ScrollRange.LastColumn();
        Calculation2.Cursor2 cursor = default(Calculation2.Cursor2);
        Calculation2.CellCalculation calcCell = Calculation2.CellCalculation.Create();
        int nextCellRow = ScrollRange.FirstRow();
        int nextFormatRow = nextCellRow;
        int startColumn = 1;
        int endColumn = 0;
        CellCursor formatRuns = default(CellCursor);
        // formatRuns holds the runs of formatted columns that CollectFormatRuns finds, valid until
        // nextFormatRow.
        formatRuns.Initialize(false, 16383);

        for (int row = 0; row < 1048576; row++)
        {
            // Recomputed only when row reaches the stored change point; for the rows before it,
            // startColumn..endColumn and the runs still hold.
            if (row >= nextCellRow)
                FindCellRange(ref firstColumn, ref lastColumn, ref nextCellRow, ref startColumn, ref endColumn, row);
            if (row >= nextFormatRow)
                CollectFormatRuns(firstColumn, lastColumn, ref nextFormatRow, ref formatRuns, row);

            int column = startColumn;
            int last = endColumn;
            int height = CellLevels.Get(row);
            RowFlags rowFlags = (RowFlags)(CellFlags.Get(row) & 0xFEFF);
            CellRecord rowFormat = CellValues.GetFormat(row);
            // A row with no cells whose format is the uniform default object is treated as
            // unformatted, so that format alone does not force a row element.
            if (column > last && ReferenceEquals(rowFormat, DefaultFormat.GetDefault()) && DefaultFormat.IsUniform())
                rowFormat = null;

            if (column <= last ||
                (rowFlags & RowFlags.CustomHeight) != 0 && height != CellLevels.GetDefault() ||
                rowFlags != defaultRowFlags || rowFormat != null)
            {
                xml.WriteStartElement("row");
                if (lastRow + step != row)
                    writer.WriteIntAttribute("r", row + 1);
                lastRow = row;
                // ht is written when the height differs from the default or when bit 32 is set in
                // either the row or the default flags. The stored value is divided by 20, so 300
                // writes ht="15".
                if (height != CellLevels.GetDefault() || ((int)(rowFlags | defaultRowFlags) & 32) != 0)
                    writer.WriteDoubleAttribute("ht", height / 20d);
                if ((rowFlags & RowFlags.ZeroHeight) != 0)
                    writer.WriteBoolAttribute("hidden", true);
                if ((rowFlags & RowFlags.CustomHeight) != 0)
                    writer.WriteBoolAttribute("customHeight", true);
                if ((rowFlags & RowFlags.OutlineMask) != 0)
                    writer.WriteIntAttribute("outlineLevel", (int)rowFlags & 7);
                if ((rowFlags & RowFlags.Collapsed) != 0)
                    writer.WriteBoolAttribute("collapsed", true);
                if ((rowFlags & RowFlags.ThickTop) != 0)
                    writer.WriteBoolAttribute("thickTop", true);
                if ((rowFlags & RowFlags.ThickBottom) != 0)
                    writer.WriteBoolAttribute("thickBot", true);
                if (rowFormat != null)
                {
                    // s is written only for a nonzero xf id, but customFormat is written for every
                    // row format.
                    if (rowFormat.GetXfId() != 0)
                        writer.WriteIntAttribute("s", rowFormat.GetStyleId());
                    writer.WriteBoolAttribute("customFormat", true);
                }

                int lastWrittenColumn = -1;
                CellRecord cellFormat = null;
                for (; column <= last; column++)
                {
                    int runEnd;
                    if (column < spans.Length)
                    {
                        Calculation2 cells = Columns2[column];
                        // Positions the cursor at this row within the column's blocks; an Empty
                        // kind sends the column to the format-run handling below.
                        cursor.Seek(cells, ref spans[column].Left, row);
                        if (cursor.kind != Calculation2.BlockKind.Empty)
                        {
                            if (cursor.kind == Calculation2.BlockKind.Formula)
                                calcCell.Attach(cells, ref cursor);
                            cellFormat = GetCell(row, column);
                            xml.WriteStartElement("c");
                            if (lastWrittenColumn + step != column)
                                xml.WriteAttributeString("r", Workbook.GetAddress(row, column));
                            lastWrittenColumn = column;
                            int styleId = cellFormat.GetStyleId();
                            if (styleId != 0)
                                writer.WriteIntAttribute("s", styleId);
                            // Fetches the cell value into the reused Operand. Its display kind
                            // chooses the t attribute (s, str, b, e, or none for a number), while
                            // GetKind further down chooses how the v element is written.
                            cells.Blocks.Items[cursor.BlockIndex].GetValue(cells, row, value, false);

                            switch (value.GetDisplayKind())
                            {
                            case BondFunctions.OperandKind.Text2:
                                // Constant text gets "s" because its v holds a shared-string
                                // index; formula text gets "str" because the text itself is
                                // written.
                                xml.WriteAttributeString("t", cursor.kind != Calculation2.BlockKind.Formula ? "s" : "str");
                                break;
                            case BondFunctions.OperandKind.Invalid:
                                xml.WriteAttributeString("t", "b");
                                break;
                            case BondFunctions.OperandKind.Number2:
                                break;
                            default:
                                xml.WriteAttributeString("t", "e");
                                break;
                            }

                            if (cursor.kind == Calculation2.BlockKind.Formula)
                            {
                                BondFunctions.Expression expression = calcCell.her();
                                // alwaysCalculate turns into ca, and into aca on array and
                                // data-table anchors.
                                bool alwaysCalculate = expression.IsFunctionCall() | calcCell.IsVolatile() | calcCell.IsCalcOnLoad();
                                // Array formula: only the anchor, the array's top-left cell,
                                // writes t="array", the ref of the whole array and the formula
                                // text. Other cells of the array write an empty f with ca when
                                // alwaysCalculate holds, and otherwise no f at all.
                                if (expression.IsVolatileLeaf())
                                {
                                    Range2 arrayRange = expression.GetArrayRange();
                                    if (arrayRange.FirstRow() == row && arrayRange.FirstColumn() == column)
                                    {
                                        writer.StartElement("f");
                                        writer.WriteStringAttribute("t", "array");
                                        if (alwaysCalculate)
                                            writer.WriteBoolAttribute("aca", true);
                                        writer.WriteStringAttribute("ref", Workbook.GetRangeAddress(arrayRange.FirstRow(), arrayRange.FirstColumn(), arrayRange.LastRow(), arrayRange.LastColumn()));
                                        if (alwaysCalculate)
                                            writer.WriteBoolAttribute("ca", true);
                                        // The formula is rendered in A1 style into the cleared
                                        // ParserBuffer and copied out from position 1.
                                        Workbook.ParserBuffer.SetLength(0);
                                        calcCell.WriteFormula(ref Workbook.Engine.Context.State, ref Workbook.ParserBuffer, ReferenceStyle.A1, false);
                                        writer.WriteBufferFrom(ref Workbook.ParserBuffer, 1);
                                        writer.EndElement();
                                    }
                                    else if (alwaysCalculate)
                                    {
                                        writer.StartElement("f");
                                        writer.WriteBoolAttribute("ca", true);
                                        writer.EndElement();
                                    }
                                }
                                else if (expression.IsTable())
                                {
                                    // Data table: only the anchor at the table range's top-left
                                    // writes the f element; the other cells of the table write
                                    // only their values.
                                    BondFunctions.Area3DToken table = (BondFunctions.Area3DToken)expression;
                                    Range2 tableRange = table.GetRange();
                                    int tableRow = tableRange.FirstRow();
                                    int tableColumn = tableRange.FirstColumn();
                                    if (tableRow == row && tableColumn == column)
                                    {
                                        writer.StartElement("f");
                                        writer.WriteStringAttribute("t", "dataTable");
                                        if (alwaysCalculate)
                                            writer.WriteBoolAttribute("aca", true);
                                        writer.WriteStringAttribute("ref", Workbook.GetRangeAddress(tableRow, tableColumn, tableRange.LastRow(), tableRange.LastColumn()));
                                        // dt2D needs both a row table and two inputs, and only
                                        // then is the second input cell written as r2.
                                        bool twoInputs = table.IsRowTable() & table.IsTwoInput();
                                        writer.WriteBoolAttribute("dt2D", twoInputs);
                                        writer.WriteBoolAttribute("dtr", table.IsRowTable());
                                        if (table.DeleteFirst)
                                            writer.WriteBoolAttribute("del1", true);
                                        if (table.DeleteSecond)
                                            writer.WriteBoolAttribute("del2", true);
                                        writer.WriteAddressAttribute("r1", table.GetFirstInputCell());
                                        if (twoInputs)
                                            writer.WriteAddressAttribute("r2", table.GetSecondInputCell());
                                        if (alwaysCalculate)
                                            writer.WriteBoolAttribute("ca", true);
                                        writer.EndElement();
                                    }
                                }
                                else
                                {
                                    writer.StartElement("f");
                                    if (alwaysCalculate)
                                        writer.WriteBoolAttribute("ca", true);
                                    // A Bottom at or beyond this row means the cell lies in a
                                    // shared block whose anchor was already written, so the else
                                    // branch writes only t="shared" and the si kept in Top.
                                    // Otherwise the cell writes its own formula text. If
                                    // IsNotBlank is false and TryFindSharedFormula finds a block,
                                    // the cell becomes that block's anchor with the next si and
                                    // the block's ref. sharedIndex rises once per anchor, so si
                                    // values run 0, 1, 2 in write order.
                                    if (spans[column].Bottom < row)
                                    {
                                        int sharedLastRow, sharedLastColumn;
                                        if (!calcCell.her().IsNotBlank() &&
                                            TryFindSharedFormula(calcCell, row, column, 1048575, out sharedLastRow, out sharedLastColumn, spans, sharedIndex, 2, 255))
                                        {
                                            writer.WriteStringAttribute("t", "shared");
                                            writer.WriteIntAttribute("si", sharedIndex);
                                            writer.WriteStringAttribute("ref", Workbook.GetRangeAddress(row, column, sharedLastRow, sharedLastColumn));
                                            sharedIndex++;
                                        }
                                        Workbook.ParserBuffer.SetLength(0);
                                        calcCell.WriteFormula(ref Workbook.Engine.Context.State, ref Workbook.ParserBuffer, ReferenceStyle.A1, false);
                                        writer.WriteBufferFrom(ref Workbook.ParserBuffer, 1);
                                    }
                                    else
                                    {
                                        writer.WriteStringAttribute("t", "shared");
                                        writer.WriteIntAttribute("si", spans[column].Top);
                                    }
                                    writer.EndElement();
                                }
                            }

                            // Numbers go out raw, constant text as a shared-string index, formula
                            // text as itself, Invalid as 1 or 0, and errors as their locale text.
                            // Kinds not listed write no v.
                            switch (value.GetKind())
                            {
                            case BondFunctions.OperandKind.Number2:
                                writer.WriteRawDoubleElement("v", value.Number);
                                break;
                            case BondFunctions.OperandKind.Text2:
                                if (cursor.kind != Calculation2.BlockKind.Formula)
                                {
                                    xml.WriteStartElement("v");
                                    // The column's stored text index at the cursor is mapped
                                    // through the owning context to the workbook's shared-string
                                    // index.
                                    xml.WriteValue(writer.OwnerContext().SharedStringIndex(cells.TextIndices.Items[cursor.StringIndex]));
                                    xml.WriteEndElement();
                                }
                                else
                                    writer.WriteBufferElement("v", ref value.Text);
                                break;
                            case BondFunctions.OperandKind.Invalid:
                                // In this switch the Invalid kind carries a boolean, read through
                                // GetBoolean.
                                xml.WriteElementString("v", value.GetBoolean() ? "1" : "0");
                                break;
                            case BondFunctions.OperandKind.Error2:
                                xml.WriteElementString("v", GetLocale().GetErrorText(value.GetError()));
                                break;
                            }
                            xml.WriteEndElement();
                            // A written cell skips the format-run handling for this column.
                            continue;
                        }
                    }

                    // Reached for an empty cell or a column past Columns2. FindFormatRun reports
                    // the format covering this column and, in runEnd, the last column of the
                    // current run or gap.
                    cellFormat = FindFormatRun(row, column, out runEnd, ref formatRuns);
                    if (cellFormat != null)
                    {
                        // Writes one style-only c for each column up to runEnd and leaves column
                        // at runEnd, so the for's increment moves past the run.
                        while (true)
                        {
                            xml.WriteStartElement("c");
                            if (lastWrittenColumn + step != column)
                                xml.WriteAttributeString("r", Workbook.GetAddress(row, column));
                            lastWrittenColumn = column;
                            int runStyleId = cellFormat.GetStyleId();
                            if (runStyleId != 0)
                                writer.WriteIntAttribute("s", runStyleId);
                            xml.WriteEndElement();
                            if (column == runEnd)
                                break;
                            column++;
                        }
                    }
                    else
                        column = runEnd;
                }
                xml.WriteEndElement();
            }
            else
                row = ArrayCopy.Min(nextCellRow, CellValues.NextChange(row), CellFlags.NextChange(row), CellLevels.NextChange(row)) - 1;
        }
        xml.WriteEndElement();
    }

    /// <summary>
    /// Finds the columns with content in this row and sets nextRow to the row where that answer
    /// must be rebuilt. Edge columns for which HasVisibleContent is false are cut from the caller's
    /// firstColumn and lastColumn, so they stay excluded for later rows and for CollectFormatRuns.
    /// Inside the span, TryGetMinVisible trims startColumn and endColumn and may lower nextRow from
    /// 1048576. If no column qualifies, startColumn ends above endColumn and the row gets no cells.
    /// </summary>
    private void FindCellRange(ref int firstColumn, ref int lastColumn, ref int nextRow, ref int startColumn, ref int endColumn, int row)
    {
        nextRow = 1048576;
        startColumn = firstColumn;
        endColumn = lastColumn;
        while (startColumn <= endColumn)
        {
            if (HasVisibleContent(row, startColumn))
            {
                while (endColumn > startColumn && !HasVisibleContent(row, endColumn))
                    lastColumn = endColumn = endColumn - 1;

                while (startColumn <= endColumn)
                {
                    // The first column that TryGetMinVisible accepts becomes startColumn; the
                    // matching trim from the right then fixes endColumn.
                    if (TryGetMinVisible(row, startColumn, ref nextRow))
                    {
                        while (endColumn > startColumn && !TryGetMinVisible(row, endColumn, ref nextRow))
                            endColumn--;
                        return;
                    }
                    startColumn++;
                }
                return;
            }
            // A leading column without visible content is removed from firstColumn for this row
            // and every later one.
            firstColumn = startColumn = startColumn + 1;
        }
    }

    /// <summary>
    /// Rebuilds runs for this row. A column counts as formatted when its columns[] run has a format
    /// or when Columns2 reports a style, and consecutive formatted columns merge into one run.
    /// nextRow becomes the earliest row at which any inspected column's run or style can change, so
    /// the caller rebuilds the runs exactly then.
    /// </summary>
    private void CollectFormatRuns(int firstColumn, int lastColumn, ref int nextRow, ref CellCursor runs, int row)
    {
        runs.Clear();
        nextRow = 1048576;
        int runStart = int.MaxValue;
        // The scan stops at the larger store length, or earlier at lastColumn + 1 when that is
        // smaller.
        int limit = Math.Max(columns.Length, Columns2.Length);
        if (lastColumn + 1 < limit)
            limit = lastColumn + 1;
        int column = firstColumn;
        while (true)
        {
            bool hasFormat = false;
            if (column < columns.Length)
            {
                int start, end;
                CellRecord format;
                columns[column].GetRun(row, out start, out end, out format);
                hasFormat = format != null;
                // A run ending at row end means formats may differ from end + 1 on.
                if (end + 1 < nextRow)
                    nextRow = end + 1;
            }
            if (column < Columns2.Length)
            {
                int next;
                hasFormat |= Columns2[column].TryGetStyle(row, out next);
                if (next < nextRow)
                    nextRow = next;
            }
            if (hasFormat)
            {
                // runStart takes the first formatted column of a run; int.MaxValue marks that no
                // run is open.
                if (runStart > column)
                    runStart = column;
                column++;
            }
            else
            {
                // Closes an open run at the first unformatted column: with columns 2 and 3
                // formatted and 4 not, AddRun(2, 3) is called.
                if (runStart < column)
                {
                    runs.AddRun(runStart, column - 1, true);
                    runStart = int.MaxValue;
                }
                // The limit is checked only after an unformatted column, so a run still open at
                // the limit is closed by the columns past it, which have no format.
                if (++column > limit)
                    break;
            }
        }
    }

    /// <summary>
    /// Clearing a format (null) on a column that has no store yet is a no-op, since there is
    /// nothing to clear; setting one first grows the store array.
    /// </summary>
    internal void SetCellFormat(int row, int column, CellRecord format)
    {
        if(column>=columns.Length)
            if(format==null)
                return;
            else
                this.GrowColumns(column);

        columns[column].SetFormat(row, format);
    }

    /// <summary>
    /// Same rule as SetCellFormat, applied to rows firstRow through lastRow of one column.
    /// </summary>
    internal void SetColumnFormatRange(int firstRow, int column, int lastRow, CellRecord format)
    {
        if(column>=columns.Length)
        {
            if(format==null)
                return;

            this.GrowColumns(column);
        }

        columns[column].SetFormatRange(firstRow, lastRow, format);
    }

    /// <summary>
    /// When clearing, lastColumn is clamped to the existing stores so a null format never grows the
    /// array; if firstColumn is past them, nothing is changed.
    /// </summary>
    internal void SetFormatRange(int firstRow, int firstColumn, int lastRow, int lastColumn, CellRecord format)
    {
        if(lastColumn>=columns.Length)
            if(format!=null)
                this.GrowColumns(lastColumn);
            else
                lastColumn = columns.Length-1;

        while(firstColumn<=lastColumn)
        {
            columns[firstColumn].SetFormatRange(firstRow, lastRow, format);
            firstColumn++;
        }
    }

    /// <summary>
    /// The row's format takes precedence over the column default. When the given format is that
    /// very object (reference equality, not equal contents), null is stored, so the cell keeps no
    /// explicit format of its own.
    /// </summary>
    internal void SetCellFormatIfNotDefault(int row, int column, CellRecord format)
    {
        CellRecord def_fmt = CellValues.GetFormat(row);
        if(def_fmt==null)
            def_fmt = DefaultFormat.GetFormat(column);

        this.SetCellFormat(row, column, ReferenceEquals(format, def_fmt) ? null : format);
    }

    /// <summary>
    /// Each listed error maps to its own offset; any error not listed maps to the same offset as
    /// NA.
    /// </summary>
    internal static ByteOffsets ToErrorCode(ValueError error)
    {
        switch(error)
        {
        case ValueError.Div0: return ByteOffsets.Offset7;
        case ValueError.NA: return ByteOffsets.Offset42;
        case ValueError.Name: return ByteOffsets.Offset29;
        case ValueError.Null: return ByteOffsets.Offset0;
        case ValueError.Num: return ByteOffsets.Offset36;
        case ValueError.Ref: return ByteOffsets.Offset23;
        case ValueError.Value: return ByteOffsets.Offset15;
        default: return ByteOffsets.Offset42;
        }
    }

    /// <summary>
    /// Grows the store array only when column is past its end; otherwise nothing changes.
    /// </summary>
    private void EnsureColumnCapacity(int column)
    {
        if(column>=columns.Length)
            this.GrowColumns(column);
    }

    /// <summary>
    /// Returns null for a column that has no Columns2 entry.
    /// </summary>
    internal CharBuffer.NumberSection[] GetNumberSections(int row, int column)
    {
        return column<Columns2.Length ? Columns2[column].GetNumberSections(row) : null;
    }

    /// <summary>
    /// The new length comes from WorksheetBase.GrowSize, given the needed column, the current
    /// length, GrowthLimit and 0x4000. Existing stores are copied and each new slot is initialized
    /// with the workbook's format table and RangeUtil.LastRow before columns is swapped, so the
    /// field never refers to a half-built array.
    /// </summary>
    private void GrowColumns(int column)
    {
        ColumnStore[] NewArray = new ColumnStore[WorksheetBase.GrowSize(
            column, 
            columns.Length, 
            GrowthLimit,
            0x4000)];
        ArrayCopy.Copy(columns, NewArray, columns.Length);
        for(int i=columns.Length; i<NewArray.Length; i++)
            NewArray[i].Initialize(WorkbookContext2.GetFormatTable(), null, RangeUtil.LastRow);
        columns = NewArray;
    }

    /// <summary>
    /// Adds a 320 by 240 chart at 0,0 only when ShapeCollection is empty, then returns the first
    /// shape's chart cast to AxisSettings; if shapes already exist, shape 0 is used as it stands.
    /// </summary>
    internal AxisSettings GetOrCreateChart()
    {
        DrawingContainer.ShapeImpl.ShapeCollection shapes = GetShapes();

        if(ShapeCollection.Count==0)
            shapes.AddChart(0, 0, 320, 240);

        return (AxisSettings)shapes[0].Chart;
    }

    internal void MarkConditionalFormats()
    {
        hasConditionalFormats = true;
    }

    /// <summary>
    /// pendingUpdates keeps two bits: First for layout dirty and Second for locked.
    /// MarkLayoutDirtyAndLocked assigns both and clears every other bit, while the other helpers
    /// set or clear a single bit.
    /// </summary>
    private bool IsLayoutDirty(){return (pendingUpdates & LayoutFlags.First)!=0;}
    private void MarkLayoutDirty(){pendingUpdates |= LayoutFlags.First;}
    private void MarkLayoutDirtyAndLocked(){pendingUpdates = LayoutFlags.First|LayoutFlags.Second;}
    private void ClearLayoutDirty(){pendingUpdates &= ~LayoutFlags.First;}
    private bool IsLayoutLocked(){return (pendingUpdates & LayoutFlags.Second)!=0;}
    private void MarkLayoutLocked(){pendingUpdates |= LayoutFlags.Second;}
    private void ClearLayoutLocked(){pendingUpdates &= ~LayoutFlags.Second;}

    internal Range2 GetUsedBounds()
    {
        return usedBounds;
    }

    internal int CommentCount()
    {
        return Comments.GetCount();
    }

    internal bool TryAttachValidationShape(DrawingContainer.ShapeImpl shape)
    {
        return Hyperlinks.TryAttachShape(shape);
    }

    /// <summary>
    /// Does nothing when there is no shape collection. Otherwise it widens a copy of bounds by
    /// every merge area overlapping the original bounds (not the growing copy) and passes both
    /// ranges by reference to UpdateLayout. Shapes are laid out as not visible when the workbook
    /// hides drawing objects.
    /// </summary>
    internal void LayoutShapes(IShapeLayouter layouter, TextMetrics metrics, ref Range2 bounds)
    {
        if(ShapeCollection!=null)
        {
            Range2 expanded = bounds;
            for(int i=0; i<MergeAreaCount; i++)
                if(bounds.OverlapsRange(MergeAreas[i]))
                    expanded.ExpandToInclude(MergeAreas[i]);
            // hasPendingChanges is true only while UpdateLayout runs.
            hasPendingChanges = true;
            bool hidden = WorkbookContext2.DisplayDrawingObjects==SpreadsheetGear.DisplayDrawingObjects.Hide;
            ShapeCollection.UpdateLayout(layouter, metrics, !hidden, ref bounds, ref expanded);
            hasPendingChanges = false;
        }
    }

    /// <summary>
    /// The hash comes from the base object while equality uses IsSameSheet.
    /// </summary>
    int IEqualityKey<Worksheet2>.GetBaseHashCode()
    {
        return base.GetHashCode();
    }

    bool IEqualityKey<Worksheet2>.KeyEquals(Worksheet2 other)
    {
        return this.IsSameSheet(other);
    }

    internal bool HasHyperlinks()
    {
        return hasHyperlinks;
    }

    internal void ApplyFilterCriteria(int row, int column, int lastRow, AutoFilterState.FilterColumn.AutoFilterCriteria criteria)
    {
        // true is passed only while hasHyperlinks is still false, which is the first application
        // after the flag was cleared; the flag is then set.
        GetColumnContext(column).ApplyCriteria(row, lastRow, !hasHyperlinks, criteria);
        hasHyperlinks = true;
    }

    internal void RefreshHyperlinkFlag()
    {
        // Recomputed from the filter state: false when there is no Extension, otherwise whether it
        // has filters.
        hasHyperlinks = Extension!=null && Extension.HasFilters();
    }

    internal AutoFilterState GetAutoFilter()
    {
        return Extension;
    }

    internal bool IsAutoFilterShape(DrawingContainer.ShapeImpl shape)
    {
        return Extension!=null && Extension.OwnsShape(shape);
    }

    private bool IsHyperlinked()
    {
        return hasHyperlinks;
    }

    /// <summary>
    /// Saves the position of state.FormulaResult, resets it, calculates one column over
    /// firstRow..lastRow, then restores the saved position and returns it. For a column past
    /// Columns2 the result is left reset and nothing is calculated.
    /// </summary>
    private int CalculateColumnRange(ref CalculationEngine.EvalState state, int column, int firstRow, int lastRow)
    {
        int position = state.FormulaResult.Position();
        state.FormulaResult.Reset();
        if(column<Columns2.Length)
        {
            // EvalDepth and RecursionLevel carry the row bounds into Calculate.
            state.EvalDepth = firstRow;
            state.RecursionLevel = lastRow;
            // When Prepare returns true, the engine's calculation-needed flag is cleared before
            // this column is calculated.
            if(Columns2[column].Prepare(false, firstRow, lastRow, false))
                Workbook.Engine.SetCalculationNeeded(false);
            Columns2[column].Calculate(ref state);
            state.FormulaResult.Restore(position);
        }
        return position;
    }

    /// <summary>
    /// Throws when Sum reports a count of zero, which includes an empty range where firstRow &gt;
    /// lastRow. A sum of 6 over a count of 2 gives 3.
    /// </summary>
    private double AverageColumn(int column, int firstRow, int lastRow)
    {
        double value = 0;
        int count = 0;

        if(firstRow<=lastRow)
            this.SumColumns(firstRow, column, lastRow, column, ref value, ref count);

        if(count==0)
            throw new InvalidOperationException("Dynamic averages require at least one numeric value.");

        return value/count;
    }

    /// <summary>
    /// lastColumn is clamped to Columns2, so columns without a calculation store add nothing; each
    /// column's Sum adds to sum and count.
    /// </summary>
    private void SumColumns(int firstRow, int firstColumn, int lastRow, int lastColumn, ref double sum, ref int count)
    {
        if(lastColumn>=Columns2.Length)
            lastColumn = Columns2.Length-1;

        while(firstColumn<=lastColumn)
        {
            Columns2[firstColumn].Sum(firstRow, lastRow, ref sum, ref count);
            firstColumn++;
        }
    }

    /// <summary>
    /// Advances the result past count entries and then one more, count + 1 in all.
    /// </summary>
    private void SkipResults(ref CalculationEngine.EvalState state, int count)
    {
        state.FormulaResult.Skip(count);
        state.FormulaResult.Skip();
    }

    internal AutoFilterState.FilterColumn GetFilterColumn(int column)
    {
        return Extension!=null ? Extension.GetColumn(column) : null;
    }

    /// <summary>
    /// Requires an existing Extension. The filter range is read before Extension is removed and
    /// cleared, because the change is raised on it last. The hidden filter-database name is deleted
    /// if present, and the layout is marked locked.
    /// </summary>
    private void RemoveAutoFilter(bool restoreRows)
    {
        RangeImpl old_filter_range = Extension.GetRange();
        Extension.Remove(restoreRows);
        Extension = null;
        hasHyperlinks = false;

        IName filter_name = Names[this.GetLocale().FilterDatabaseName];
        if(filter_name!=null)
            filter_name.Delete();

        this.MarkLayoutLocked();
        old_filter_range.RaiseChange(PageState.Value10);
    }

    /// <summary>
    /// Looks up the locale's filter-database name and casts the result to NameReference. It
    /// succeeds only when the name exists and its formula is a SheetRef, whose range is read with
    /// 0, 0; otherwise range is left as default.
    /// </summary>
    private bool TryGetFilterDatabase(out BondFunctions.NameReference name, out Range2 range)
    {
        name = (BondFunctions.NameReference)Names[this.GetLocale().FilterDatabaseName];
        if(name!=null)
        {
            BondFunctions.SheetRef r = name.GetFormula() as BondFunctions.SheetRef;
            if(r!=null)
            {
                r.GetRange(
                    0,
                    0,
                    out range);

                return true;
            }
        }

        range = default(Range2);
        return false;
    }

    /// <summary>
    /// A filter is created only if ExpandToRegion finds a non-empty region. A single quote in the
    /// sheet name is doubled for the name's formula, so a sheet Q1's gives '='Q1''s'!' followed by
    /// the range address.
    /// </summary>
    private void CreateAutoFilter(Range2 range)
    {
        if(this.ExpandToRegion(ref range))
        {
            Extension = new AutoFilterState(this, range);
            Extension.Initialize();
            // The hidden name the binary file keeps the filter's range in (RemoveAutoFilter deletes it).
            Names.Add(this.GetLocale().FilterDatabaseName, "='" + Name.Replace("'", "''") + "'!" + Extension.GetRange().Address).Visible = false;
        }
    }

    /// <summary>
    /// An existing filter is kept when it covers range; otherwise it is removed with rows restored
    /// and rebuilt on range. If Apply throws, a filter created by this call alone is removed before
    /// the exception is rethrown, while a filter that existed before the call is left in place.
    /// </summary>
    private void ApplyAutoFilter(Range2 range, int field, object criteria1, AutoFilterOperator filterOperator, object criteria2, bool visibleDropDown)
    {
        bool was_filtered = Extension!=null;

        if(!was_filtered)
            this.CreateAutoFilter(range);
        else
            if(!Extension.Covers(range))
            {
                this.RemoveAutoFilter(true);
                this.CreateAutoFilter(range);
            }

        if(Extension!=null)
            try
            {
                Extension.Apply(field, criteria1, filterOperator, criteria2, visibleDropDown);
            }
            catch
            {
                if(!was_filtered && Extension!=null)
                    this.RemoveAutoFilter(true);

                throw;
            }
    }

    /// <summary>
    /// False for a column past the array, so missing stores count as empty.
    /// </summary>
    private static bool ColumnHasContent(Calculation2[] cells, int column, int firstRow, int lastRow)
    {
        return column<cells.Length && cells[column].HasCellsInRange(firstRow, lastRow);
    }

    /// <summary>
    /// True when any column from firstColumn to lastColumn (clamped to the array) has a cell in
    /// row.
    /// </summary>
    private static bool RowHasContent(Calculation2[] cells, int row, int firstColumn, int lastColumn)
    {
        if(lastColumn>=cells.Length)
            lastColumn = cells.Length-1;

        while(firstColumn<=lastColumn)
        {
            if(cells[firstColumn].HasCell(row))
                return true;
            firstColumn++;
        }

        return false;
    }

    /// <summary>
    /// Moves row upward while the row above it, in any of the columns, lies in a block that
    /// FindBlock finds, jumping to that block's start. The outer loop repeats the whole column pass
    /// until a pass leaves the row unchanged, because a move made in one column can expose a block
    /// in a column already checked. Returns true only if row moved.
    /// </summary>
    private static bool ExtendStartRow(Calculation2[] cells, ref int row, int firstColumn, int lastColumn)
    {
        if(lastColumn>=cells.Length)
            lastColumn = cells.Length-1;

        int Start_1 = row;
        int Start_2;
        do
        {
            Start_2 = Start_1;
            for(int i=firstColumn; i<=lastColumn; i++)
            {
                Calculation2 Table = cells[i];
                // A column whose Count is below the row is skipped.
                if(Start_1<=Table.Count())
                    while(Start_1!=0)
                    {
                        int j = Table.FindBlock(Start_1-1);
                        if(Start_1-1<=Table.Blocks.Items[j].End()) // Start_1 is less than or equal to current block end
                            Start_1 = Table.Blocks.Items[j].Start;
                        else
                            break;
                    }
            }
        } while(Start_1!=Start_2);

        if(Start_1!=row)
        {
            row = Start_1;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Moves row downward while the next row in any column is non-empty, jumping to the end of the
    /// block. A formula cell instead jumps to the EndRow of its formula node, and the walk stops at
    /// a formula whose expression IsSpanning. The outer pass repeats until row stops changing.
    /// Returns true only if row moved.
    /// </summary>
    private static bool ExtendEndRow(Calculation2[] cells, ref int row, int firstColumn, int lastColumn)
    {
        if(lastColumn>=cells.Length)
            lastColumn = cells.Length-1;

        int Start_1 = row;
        int Start_2;
        do
        {
            Start_2 = Start_1;
            for(int i=firstColumn; i<=lastColumn; i++)
            {
                Calculation2 Table = cells[i];
                while(true)
                {
                    int j = Table.FindBlock(Start_1+1);
                    Calculation2.BlockKind m = Table.GetKind(Start_1+1, j);
                    if(m==Calculation2.BlockKind.Empty)
                        break;
                    else
                    if(m==Calculation2.BlockKind.Formula)
                    {
                        // The cell's position in Cells is the block's offset plus the row's
                        // distance from the block start, and its FormulaIndex selects the entry in
                        // GetFormulas.
                        int k = Table.Cells.GetByIndex(Table.Blocks.Items[j].Offset+(Start_1+1 - Table.Blocks.Items[j].Start)).FormulaIndex();
                        Calculation2.CellNode[] Code = Table.GetFormulas();
                        if(Code[k].GetExpression().IsSpanning())
                            break;
                        Start_1 = Code[k].EndRow;
                    }
                    else
                        Start_1 = Table.Blocks.Items[j].End();
                }
            }
        } while(Start_1!=Start_2);

        if(Start_1!=row)
        {
            row = Start_1;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the largest Count() - 1 among the given columns, the lowest last row that still
    /// covers every column's cells; firstColumn must lie within cells.
    /// </summary>
    private static int MaxLastRow(Calculation2[] cells, int firstColumn, int lastColumn)
    {
        int max = cells[firstColumn++].Count()-1;
        for(;firstColumn<=lastColumn;firstColumn++)
        {
            int R = cells[firstColumn].Count()-1;
            if(max<R)
                max = R;
        }
        return max;
    }

    /// <summary>
    /// Grows range to the block of data around it, then trims empty edges; returns false when the
    /// result holds no content. A single cell may grow in every direction, while a larger range
    /// grows only downward plus downward again after any column growth. With data filling A1:C3 and
    /// range B2, rows extend to 1..3, columns to A..C, and the result is A1:C3.
    /// </summary>
    internal bool ExpandToRegion(ref Range2 range)
    {
        bool single_cell = range.IsSingleCell();
        bool expand_top = single_cell;
        bool expand_bottom = true;
        bool expand_left = single_cell;
        bool expand_right = single_cell;
        Calculation2[] CacheTable = Columns2;
        int StartRow = range.FirstRow(), EndRow = range.LastRow(), StartColumn = range.FirstColumn(), EndColumn = range.LastColumn();
        // A change in one direction re-enables the others (left and right only for a single cell),
        // so the loop runs until a whole pass changes nothing.
        do
        {
            if(expand_top)
            {
                if(ExtendStartRow(CacheTable, ref StartRow, StartColumn, EndColumn))
                    expand_left = expand_right = single_cell;
                expand_top = false;
            }
            if(expand_bottom)
            {
                if(ExtendEndRow(CacheTable, ref EndRow, StartColumn, EndColumn))
                    expand_left = expand_right = single_cell;
                expand_bottom = false;
            }
            if(expand_left)
            {
                while(StartColumn!=0 && ColumnHasContent(CacheTable, StartColumn-1, StartRow, EndRow))
                    {StartColumn--; expand_top = single_cell; expand_bottom = true;}
                expand_left = false;
            }
            if(expand_right)
            {
                while(EndColumn<CacheTable.Length-1 && ColumnHasContent(CacheTable, EndColumn+1, StartRow, EndRow))
                    {EndColumn++; expand_top = single_cell; expand_bottom = true;}
                expand_right = false;
            }
        } while(expand_top | expand_bottom | expand_left | expand_right);

        // Trimming phase: the first column with content fixes StartColumn and the last fixes
        // EndColumn. EndRow is clamped to the columns' last used row, and empty rows are trimmed
        // from both ends. Without any content, StartColumn passes EndColumn.
        if(EndColumn>=CacheTable.Length)
            EndColumn = CacheTable.Length - 1;

        while(StartColumn<=EndColumn)
        {
            if(ColumnHasContent(CacheTable, StartColumn, StartRow, EndRow))
            {
                while(EndColumn>StartColumn)
                {
                    if(ColumnHasContent(CacheTable, EndColumn, StartRow, EndRow))
                        break;
                    EndColumn--;
                }

                // Limits EndRow to the last row any remaining column actually uses.
                int RowInsureBelow = MaxLastRow(CacheTable, StartColumn, EndColumn);
                if(EndRow>RowInsureBelow)
                    EndRow = RowInsureBelow;

                while(!RowHasContent(CacheTable, StartRow, StartColumn, EndColumn))
                    StartRow++;

                while(EndRow>StartRow)
                {
                    if(RowHasContent(CacheTable, EndRow, StartColumn, EndColumn))
                        break;
                    EndRow--;
                }
                break;
            }
            StartColumn++;
        }

        // A range with no content is left unchanged, and false is returned.
        if(StartRow<=EndRow && StartColumn<=EndColumn)
        {
            range.SetBounds(StartRow, StartColumn, EndRow, EndColumn);
            return true;
        }
        else
            return false;
    }

    private void WriteDrawing(PartWriter writer)
    {
        DrawingContainer.ShapeImpl.ShapeCollection.DrawingWriter.Write(ShapeCollection, writer);
    }

    ////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    ///   Loads and saves a Worksheet in character-separated values (CSV) format: 
    ///   fields are separated by commas or some other delimiter and records are
    ///   separated by carriage returns and / or line feeds.
    /// </summary>
    internal class CsvFormat
    {
        /// <summary>
        /// Built on first use by AnsiMap and kept for later calls.
        /// </summary>
        private static Dictionary<char, byte> ansiMap;

        /// <summary>
        /// Reads characters until the end of input. Each separator, carriage return, line feed or
        /// end of input commits the buffered field to the current cell. A separator moves one
        /// column right; a line break moves to column 0 of the next row, with CR LF read as one
        /// break. Empty fields store nothing.
        /// </summary>
        internal static void LoadText(Worksheet2 Sheet, CharReader Reader, char Separator)
        {
            int row = 0;
            int column = 0;
            CharBuffer buffer = Sheet.Workbook.ParserBuffer;
            buffer.SetLength(0);
            bool numericHint = false;
            bool textHint = false;
            int next;
            do
            {
                next = Reader.Read();
                if(next==-1 || next=='\n' || next=='\r' || next==Separator)
                {
                    // Throws when content would land past row 1048575, when the row count passes
                    // 1048576, or when the column passes 16383.
                    if(row>1048575 && buffer.Length()!=0 || row>1048576 || column>16383)
                        throw new IOException("File too big.");

                    if(buffer.Length()!=0)
                    {
                        // A leading apostrophe stores the field as literal text. Any other field
                        // goes through SetFormulaCell with the collected numeric and text hints.
                        if(buffer.CharAt(0)=='\'')
                            Sheet.SetTextLiteral(row, column, ref buffer);
                        else
                        {
                            bool handled;
                            Sheet.SetFormulaCell(row, column, buffer, ReferenceStyle.A1, numericHint, textHint, out handled, false);
                        }
                    }
                    buffer.SetLength(0);
                    // The hints describe only the current field, so they are reset with the
                    // buffer.
                    numericHint = textHint = false;

                    if(next==Separator)
                        column++;

                    if(next=='\r' || next=='\n')
                    {
                        row++;
                        column = 0;
                        if(next=='\r' && Reader.Peek()=='\n')
                            Reader.Read();
                    }
                }
                else if(next=='\"' && buffer.IsEmpty())
                {
                    // A quote at the start of a field starts a quoted section. Separators and line
                    // feeds inside it are kept, a doubled quote adds one quote, and a lone quote
                    // ends it. Characters after the closing quote keep appending until the next
                    // separator or break.
                    do
                    {
                        next = Reader.Read();
                        if(next=='\"')
                        {
                            if(Reader.Peek()!='\"')
                                break;
                            Reader.Read();
                        }
                        // Each field is capped at 32767 characters; extra characters, NULs and
                        // carriage returns are dropped.
                        if(buffer.Length()<32767 && next!=0 && next!='\r')
                        {
                            CharBuffer.ClassifyChar((char)next, ref numericHint, ref textHint);
                            buffer.Append((char)next);
                        }
                    } while(next!=-1);
                }
                else if(buffer.Length()<32767 && next!=0)
                {
                    // Unquoted characters follow the same length cap and NUL rule, and each one
                    // updates the hints.
                    CharBuffer.ClassifyChar((char)next, ref numericHint, ref textHint);
                    buffer.Append((char)next);
                }
            } while(next>=0);
        }

        /// <summary>
        /// Maps a fixed set of characters outside the single-byte range to one byte each; Save uses
        /// it when no byte order mark is written.
        /// </summary>
        private static Dictionary<char, byte> AnsiMap()
        {
            if(ansiMap==null)
            {
                Dictionary<char, byte> dict = new Dictionary<char, byte>(27);
                dict['Œ'] = 140;
                dict['œ'] = 156;
                dict['Š'] = 138;
                dict['š'] = 154;
                dict['Ÿ'] = 159;
                dict['Ž'] = 142;
                dict['ž'] = 158;
                dict['ƒ'] = 131;
                dict['ˆ'] = 136;
                dict['˜'] = 152;
                dict['–'] = 150;
                dict['—'] = 151;
                dict['‘'] = 145;
                dict['’'] = 146;
                dict['‚'] = 130;
                dict['“'] = 147;
                dict['”'] = 148;
                dict['„'] = 132;
                dict['†'] = 134;
                dict['‡'] = 135;
                dict['•'] = 149;
                dict['…'] = 133;
                dict['‰'] = 137;
                dict['‹'] = 139;
                dict['›'] = 155;
                dict['€'] = 128;
                dict['™'] = 153;
                ansiMap = dict;
            }
            return ansiMap;
        }

        ////////////////////////////////////////////////////////////////////////////
        /// <summary>
        ///     Saves a Worksheet to the specified stream. 
        ///     </summary>
        /// <param name="Sheet">
        ///     The Worksheet that is to be saved. 
        ///     </param>
        /// <param name="Range">
        ///     The specific range of cells in the current worksheet to save. If
        ///     unspecified the range of cells that contain constants or formulas
        ///     will be used and only this range of cells will be saved.
        ///     </param>
        /// <param name="Stream">
        ///     The stream where the file is to be saved.  The stream is 
        ///     not closed.
        ///     </param>
        /// <param name="Encoding">
        ///     The character encoding to use for characters outside the ANSI range
        ///     when a byte order mark is written.
        ///     </param>
        /// <param name="WriteBom">
        ///     Specifies whether or not to write out a UTF-8 byte order mark.
        ///     </param>
        /// <param name="Separator">
        ///     Character used to separate fields.  For example the delimiter
        ///     for CSV files is typically ; or , to allow spaces in the text.
        ///     </param>
        internal static void Save(Worksheet2 Sheet, RangeImpl Range, Stream Stream,
            Encoding Encoding, bool WriteBom, char Separator)
        {
            // Without a Range, the bounds are refreshed and the sheet's used bounds are written.
            // Each row becomes one line of fields joined by Separator and ended with CR LF, and
            // each field is the cell's value formatted through its number format.
            int start_row, end_row, start_column, end_column;
            if(Range==null)
            {
                Sheet.RefreshBounds();
                start_row = Sheet.usedBounds.start.GetRow();
                start_column = Sheet.usedBounds.start.GetColumn();
                end_row = Sheet.usedBounds.end.GetRow();
                end_column = Sheet.usedBounds.end.GetColumn();
            }
            else
            {
                start_row = Range.Row;
                start_column = Range.Column;
                end_row = start_row+Range.RowCount-1;
                end_column = start_column+Range.ColumnCount-1;
            }

            CalculationEngine Calc = Sheet.get_Workbook().GetCalculationEngine();
            char[] UnicodeToEncode = new char[1];
            byte[] SaveBuf = new byte[4];
            // The encoder is used only in the byte-order-mark branch below.
            Encoder csv_encoder = Encoding!=null ? Encoding.GetEncoder() : null;
            if(WriteBom)
            {
                Stream.Write(new byte[] {0xEF, 0xBB, 0xBF}, 0, 3); // UTF-8 BOM
            }

            // Enter and Leave bracket all evaluation on the engine state; the finally makes Leave
            // run even if a write throws.
            Calc.Context.State.Enter();
            try
            {
                BondFunctions.NumericResult result = Calc.Context.State.GetCurrentFrame();

                do
                {
                    int column = start_column;
                    do
                    {
                        // A cell that does not evaluate writes nothing, so it appears as an empty
                        // field between separators.
                        if(Sheet.TryEvaluate(start_row, column, result, true))
                        {
                            Sheet.GetCell(start_row, column).NumberFormat().FormatValue(
                                Sheet.get_Workbook(),
                                result,
                                ref Sheet.get_WorkbookSet2().FormatBuffer,
                                10,
                                Sheet.get_WindowInfo().DisplayZeros);
                            CharBuffer DataRect = Sheet.Workbook.FormatBuffer.Output();
                            bool quote = false;
                            char[] DataBuf = DataRect.Chars();
                            int DataLen = DataRect.Length();

                            // The formatted text sits at positions 1 through Length. A field is
                            // quoted if it holds a tab, CR, LF, quote, comma, Arabic comma or the
                            // separator itself.
                            for(int i=1; i<=DataLen && !quote; i++)
                            {
                                switch(DataBuf[i])
                                {
                                case '\t': case '\r': case '\n': case '\"': case ',': case '،':
                                    quote = true;
                                    break;
                                default:
                                    quote = DataBuf[i]==Separator;
                                    break;
                                }
                            }

                            if(quote)
                                Stream.WriteByte((byte)'\"');

                            for(int j=1; j<=DataLen; j++)
                            {
                                char Data = DataBuf[j];

                                // ASCII characters are always written as one byte, and characters
                                // below 0x100 too when no byte order mark is written. A quote is
                                // doubled, so He said "hi" is written as "He said ""hi""".
                                if(Data<128 || Data<0x100 && !WriteBom)
                                    if(Data!='\"')
                                        Stream.WriteByte((byte)Data);
                                    else
                                    {
                                        Stream.WriteByte((byte)'\"');
                                        Stream.WriteByte((byte)'\"');
                                    }
                                else
                                if(!WriteBom)
                                {
                                    byte ShortData;
                                    // Without a byte order mark, a character outside the
                                    // single-byte range takes its AnsiMap byte, or '?' when it has
                                    // none.
                                    if(!AnsiMap().TryGetValue(Data, out ShortData))
                                        ShortData = (byte)'?';

                                    Stream.WriteByte(ShortData);
                                }
                                else
                                {
                                    // With a byte order mark, each character is encoded through
                                    // the given encoding, a surrogate pair as one unit.
                                    UnicodeToEncode[0] = Data;
                                    // When a high surrogate is followed by its low surrogate,
                                    // flush is false so the encoder holds the high half and emits
                                    // the pair together on the next call.
                                    bool pairFollows = char.IsHighSurrogate(Data) && j<DataLen && char.IsLowSurrogate(DataBuf[j+1]);
                                    int DataSaved = csv_encoder.GetBytes(
                                        UnicodeToEncode, 0, 1, SaveBuf, 0, !pairFollows);
                                    Stream.Write(SaveBuf, 0, DataSaved);
                                }
                            }

                            if(quote)
                                Stream.WriteByte((byte)'\"');
                        }
                        // The separator is written between fields only, never after the last
                        // column.
                        if(++column>end_column)
                            break;
                        Stream.WriteByte((byte)Separator);
                    } while(true);
                    // Every row ends with CR LF, the last one included.
                    Stream.WriteByte((byte)'\r');
                    Stream.WriteByte((byte)'\n');
                } while(++start_row<=end_row);
            }
            finally
            {
                Calc.Context.State.Leave();
            }
        }
    }
}
