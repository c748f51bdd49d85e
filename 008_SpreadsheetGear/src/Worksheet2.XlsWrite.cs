/*
 * Writes one worksheet as a sequence of binary records through a RecordWriter, each opened with
 * BeginRecord and closed with EndRecord. Chart sheets hand off to their chart. Other sheets write
 * records in a fixed order: calculation settings, print and page setup, protection and column
 * data, dimensions, then a row-by-row pass of row, value, formula and blank records. After that
 * come drawings, window, pane and selection state, merged areas, hyperlinks, comments, pivot
 * tables, the code name and the sheet extension. SerializeImpl and ResizeShared2DConstant share a
 * per-column slot array that records which rows a shared formula written earlier still covers.
 * Later rows in those columns then emit only a short reference to the anchor cell.
 */
using System;

internal partial class Worksheet2 : WorksheetBase, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, IWorksheetExtras, SpreadsheetGear.ITab, IEqualityKey<Worksheet2>
{
    /// <summary>
    /// Emits every record of this sheet in one pass. The cell loop relies on the local slots array
    /// to remember shared-formula rectangles already announced. It also relies on the blanks cursor
    /// and the nextExtentRow and nextBlankRow markers, so the column span and format runs are
    /// recomputed only at rows where they can change.
    /// </summary>
    internal void SerializeImpl(RecordWriter writer)
    {
        // Runs before any default value is read below, so the default row flags, heights and
        // formats used for comparisons come from its result.
        this.NormalizeDefaults();
        // One slot per column, capped at 256. Columns at or beyond slots.Length never take the
        // value or formula path in the cell loop and can only be written as format runs.
        SharedFormulaSlot[] slots = new SharedFormulaSlot[Math.Min(this.Columns.Length, 256)];
        for (int i = 0; i < slots.Length; i++)
        {
            // EndRow of -1 means no shared formula is active in that column. The test
            // slots[column].EndRow >= row can never hold for it, even at row 0.
            slots[i].EndRow = -1;
        }
        // Chart sheets write only their chart and return before any worksheet record or cell data.
        if (this.Type == SpreadsheetGear.SheetType.Chart)
        {
            this.GetOrCreateChart().Write(writer, false);
            return;
        }
        CalcEngine.CalculationSettings calcOptions = this.Workbook.GetSettings();
        RangeCache windowSettings = this.CellGrid;
        PageSetupInternals pageSetup = this.GetPageSetup();
        CalculationEngine engine = this.GetCalculationEngine();
        // Calculation settings come first, each in its own small record: mode, iteration count,
        // reference style, iteration flag, maximum change and recalc-before-save.
        writer.BeginRecord(RecordWriterMode.CalcMode);
        writer.WriteUInt16((short)calcOptions.Calculation);
        writer.EndRecord();
        writer.BeginRecord(RecordWriterMode.CalcCount);
        writer.WriteUInt16(calcOptions.MaxIterations());
        writer.EndRecord();
        writer.BeginRecord(RecordWriterMode.RefMode);
        writer.WriteUInt16((short)calcOptions.ReferenceStyle);
        writer.EndRecord();
        writer.BeginRecord(RecordWriterMode.Iteration);
        writer.Write(calcOptions.Iteration2);
        writer.EndRecord();
        writer.BeginRecord(RecordWriterMode.Delta);
        writer.WriteDouble(this.Workbook.MaxChange);
        writer.EndRecord();
        writer.BeginRecord(RecordWriterMode.SaveRecalc);
        writer.Write(calcOptions.CalculateBeforeSave2);
        writer.EndRecord();
        writer.BeginRecord(RecordWriterMode.PrintHeaders);
        writer.Write(pageSetup.PrintHeadings);
        writer.EndRecord();
        writer.BeginRecord(RecordWriterMode.PrintGridlines);
        writer.Write(pageSetup.PrintGridlines);
        writer.EndRecord();
        writer.BeginRecord(RecordWriterMode.GridSet);
        writer.Write(pageSetup.DraftFlag);
        writer.EndRecord();
        // Guts content is produced by DisplayOptions itself. This method only frames it with
        // BeginRecord and EndRecord.
        writer.BeginRecord(RecordWriterMode.Guts);
        this.DisplayOptions.Write(writer);
        writer.EndRecord();
        // The first field maps the default row flags to bits: CustomHeight 1, ZeroHeight 2,
        // ThickTop 4, ThickBottom 8. For example, a default with ZeroHeight and ThickBottom gives
        // 2 | 8 = 10. The CellLevels default value follows as the second field.
        writer.BeginRecord(RecordWriterMode.DefaultRowHeight);
        int value = 0;
        RowFlags options = (RowFlags)(ushort)this.CellFlags.DefaultValue();
        if ((options & RowFlags.CustomHeight) != 0)
        {
            value = 1;
        }
        if ((options & RowFlags.ZeroHeight) != 0)
        {
            value |= 2;
        }
        if ((options & RowFlags.ThickTop) != 0)
        {
            value |= 4;
        }
        if ((options & RowFlags.ThickBottom) != 0)
        {
            value |= 8;
        }
        writer.WriteUInt16(value);
        writer.WriteUInt16(this.CellLevels.DefaultValue());
        writer.EndRecord();
        // Builds the WsBool flag word from sheet state: right-to-left 16384, frozen range 32768,
        // selected 1, display options enabled 32, summary row below 64, summary column right 128,
        // fit-to-page 256, outline symbols 1024.
        writer.BeginRecord(RecordWriterMode.WsBool);
        value = this.IsRightToLeft ? 16384 : 0;
        if (this.IsFrozenRange)
        {
            value |= 32768;
        }
        if (this.IsSelected)
        {
            value |= 1;
        }
        if (this.DisplayOptions.Enabled)
        {
            value |= 32;
        }
        if (this.DisplayOptions.SummaryRowBelow)
        {
            value |= 64;
        }
        if (this.DisplayOptions.SummaryColumnRight)
        {
            value |= 128;
        }
        if (pageSetup.FitEnabled)
        {
            value |= 256;
        }
        if (windowSettings.IsShowOutlineSymbols())
        {
            value |= 1024;
        }
        writer.WriteUInt16(value);
        writer.EndRecord();
        // Print setup and header/footer data write their own records here, before the Header and
        // Footer text records.
        this.PrintSetup.Write(writer);
        this.PrintHeaderFooter.Write(writer);
        // Header text is built into writer.Buffer. The Header record is still written when the
        // text is empty, just with no payload. The same buffer is refilled with footer text only
        // after the Header record has ended.
        pageSetup.WriteHeaderTexts(ref writer.Buffer);
        writer.BeginRecord(RecordWriterMode.Header);
        if (writer.Buffer.Length() != 0)
        {
            writer.WriteBuffer(ref writer.Buffer);
        }
        writer.EndRecord();
        pageSetup.WriteFooterTexts(ref writer.Buffer);
        writer.BeginRecord(RecordWriterMode.Footer);
        if (writer.Buffer.Length() != 0)
        {
            writer.WriteBuffer(ref writer.Buffer);
        }
        writer.EndRecord();
        writer.BeginRecord(RecordWriterMode.HCenter);
        writer.Write(pageSetup.CenterHorizontally);
        writer.EndRecord();
        writer.BeginRecord(RecordWriterMode.VCenter);
        writer.Write(pageSetup.CenterVertically);
        writer.EndRecord();
        writer.BeginRecord(RecordWriterMode.LeftMargin);
        writer.Write(pageSetup.LeftMargin2);
        writer.EndRecord();
        writer.BeginRecord(RecordWriterMode.RightMargin);
        writer.Write(pageSetup.RightMarginInches);
        writer.EndRecord();
        writer.BeginRecord(RecordWriterMode.TopMargin);
        writer.Write(pageSetup.TopMarginInches);
        writer.EndRecord();
        writer.BeginRecord(RecordWriterMode.BottomMargin);
        writer.Write(pageSetup.BottomMargin2);
        writer.EndRecord();
        // Printer data is optional. No PrinterSettings record is written when it is null.
        if (pageSetup.PrinterData != null)
        {
            writer.BeginRecord(RecordWriterMode.PrinterSettings);
            writer.Write(pageSetup.PrinterData);
            writer.EndRecord();
        }
        // Setup fields are written in this exact order: paper size, scale mode, first page number,
        // fit width, fit height, scale factor, both DPI values, header and footer margins, copies.
        writer.BeginRecord(RecordWriterMode.Setup);
        writer.WriteUInt16((ushort)pageSetup.PaperSize);
        writer.WriteUInt16(pageSetup.PrintScaleMode);
        writer.WriteUInt16(pageSetup.FirstPageNumber2);
        writer.WriteUInt16(pageSetup.FitToWidth);
        writer.WriteUInt16(pageSetup.FitToHeight);
        writer.WriteUInt16(pageSetup.ScaleFactor);
        writer.WriteUInt16(pageSetup.HorizontalDpiValue);
        writer.WriteUInt16(pageSetup.VerticalDpiValue);
        writer.Write(pageSetup.HeaderMargin2);
        writer.Write(pageSetup.FooterMargin2);
        writer.WriteUInt16(pageSetup.Copies);
        writer.EndRecord();
        // All three protection records are written together, and only when HasAutoFilter is true.
        // Each one carries that same flag value.
        if (this.HasAutoFilter)
        {
            writer.BeginRecord(RecordWriterMode.Protect);
            writer.Write(this.HasAutoFilter);
            writer.EndRecord();
            writer.BeginRecord(RecordWriterMode.ScenarioProtect);
            writer.Write(this.HasAutoFilter);
            writer.EndRecord();
            writer.BeginRecord(RecordWriterMode.ObjectProtect);
            writer.Write(this.HasAutoFilter);
            writer.EndRecord();
        }
        // The Password record carries ScaleFactor and is skipped when that value is zero.
        if (this.ScaleFactor != 0)
        {
            writer.BeginRecord(RecordWriterMode.Password);
            writer.WriteUInt16(this.ScaleFactor);
            writer.EndRecord();
        }
        // The default column width is always written as 8, whatever the sheet holds. Per-column
        // data follows from WriteColumns.
        writer.BeginRecord(RecordWriterMode.DefaultColumnWidth);
        writer.WriteUInt16(8);
        writer.EndRecord();
        this.WriteColumns(null, writer);
        if (this.Extension != null)
        {
            this.Extension.Write(writer);
        }
        // Bounds are refreshed before SelectionRange and ScrollRange are read. Both ranges are
        // then clamped to sheet limits. A range with nothing left inside the limits becomes an
        // empty default range.
        this.RefreshBounds();
        writer.BeginRecord(RecordWriterMode.Dimensions);
        Range2 usedRange = this.SelectionRange;
        if (!usedRange.ClampToSheetLimits())
        {
            usedRange = default(Range2);
        }
        // If clamping changed the used range, the writer's DimensionsTruncated flag is set so the
        // reduced extent is known after this record.
        if (!usedRange.MatchesExactlyRef(ref this.SelectionRange))
        {
            writer.DimensionsTruncated = true;
        }
        Range2 rowRange = this.ScrollRange;
        if (!rowRange.ClampToSheetLimits())
        {
            rowRange = default(Range2);
        }
        // Last row and last column are written one past the end. A used range of rows 0 to 9 and
        // columns 0 to 3 gives 0, 10, 0, 4.
        writer.WriteInt32(usedRange.FirstRow());
        writer.WriteInt32(usedRange.LastRow() + 1);
        writer.WriteInt16(usedRange.FirstColumn());
        writer.WriteInt16(usedRange.LastColumn() + 1);
        writer.WriteInt16(0);
        writer.EndRecord();
        // Two RK encoders: rk holds the current cell's encoded number and nextRk the next
        // column's. MulRk runs pass the value from nextRk to rk as they advance.
        RecordWriterBase.RkNumber rk = default(RecordWriterBase.RkNumber);
        RecordWriterBase.RkNumber nextRk = default(RecordWriterBase.RkNumber);
        int row = 0;
        // Masking with 65279 clears the bit worth 256, so row flags compare equal to the default
        // regardless of that bit. Each Row record sets the bit unconditionally when it writes
        // flags.
        RowFlags defaultOptions = (RowFlags)(ushort)(this.CellFlags.DefaultValue() & 65279);
        int firstColumn = usedRange.FirstColumn();
        int lastColumn = usedRange.LastColumn();
        Calculation2.Cursor2 cursor = default(Calculation2.Cursor2);
        Calculation2.CellCalculation formula = Calculation2.CellCalculation.Create();
        // nextExtentRow and nextBlankRow are the rows at which the cell column span and the format
        // runs must be recomputed. Both start at the first row of the clamped scroll range.
        int nextExtentRow = rowRange.FirstRow();
        int nextBlankRow = nextExtentRow;
        // A start column of 1 with an end of 0 marks an empty span until FindCellRange fills in
        // real columns.
        int rowFirstColumn = 1;
        int rowLastColumn = 0;
        CellCursor blanks = default(CellCursor);
        blanks.Initialize(false, RangeUtil.LastColumn);
        // Walks rows 0 to 65535. Rows with nothing to write jump ahead in the else branch instead
        // of being visited one by one.
        for (; row < 65536; row++)
        {
            if (row >= nextExtentRow)
            {
                // Refreshes firstColumn, lastColumn and the span for this row, and moves
                // nextExtentRow to the next row where the span must be looked up again.
                this.FindCellRange(ref firstColumn, ref lastColumn, ref nextExtentRow, ref rowFirstColumn, ref rowLastColumn, row);
            }
            if (row >= nextBlankRow)
            {
                // Refills the blanks cursor with the format runs used by FindFormatRun for cells
                // that have no value.
                this.CollectFormatRuns(firstColumn, lastColumn, ref nextBlankRow, ref blanks, row);
            }
            int column = rowFirstColumn;
            int endColumn = rowLastColumn;
            int height = this.CellLevels.GetValue(row);
            options = (RowFlags)(ushort)(this.CellFlags.GetValue(row) & 65279);
            CellRecord rowFormat = this.CellValues.GetValue(row);
            // A row with no cells whose format is the same object as the default format, under a
            // uniform default, is treated as having no row format, so it does not force a Row
            // record on its own.
            if (column > endColumn && object.ReferenceEquals(rowFormat, this.DefaultFormat.DefaultValue()) && this.DefaultFormat.IsUniform())
            {
                rowFormat = null;
            }
            // A Row record is needed when the row has cells, a custom height that differs from the
            // default, flags that differ from the default, or its own format.
            if (column <= endColumn || ((options & RowFlags.CustomHeight) != 0 && height != this.CellLevels.DefaultValue() || (options != defaultOptions || rowFormat != null)))
            {
                writer.BeginRecord(RecordWriterMode.Row);
                writer.WriteUInt16(row);
                // The cell column span is written as first column and one past the last column. A
                // row with no cells writes 0 and 0.
                if (column <= endColumn)
                {
                    writer.WriteUInt16(column);
                    writer.WriteUInt16(endColumn + 1);
                }
                else
                {
                    writer.WriteUInt16(0);
                    writer.WriteUInt16(0);
                }
                writer.WriteUInt16(height);
                writer.WriteInt32(0);
                // Keeps the low three bits of the row flags and always sets 256. Then it adds
                // Collapsed 16, ZeroHeight 32, CustomHeight 64 and 128 when the row has its own
                // format.
                value = (int)options & 7 | 256;
                if ((options & RowFlags.Collapsed) != 0)
                {
                    value |= 16;
                }
                if ((options & RowFlags.ZeroHeight) != 0)
                {
                    value |= 32;
                }
                if ((options & RowFlags.CustomHeight) != 0)
                {
                    value |= 64;
                }
                if (rowFormat != null)
                {
                    value |= 128;
                }
                writer.WriteUInt16(value);
                // Uses the row format's XF index, or 15 when there is none, then adds the thick
                // border bits. A row with no format and ThickTop writes 15 | 4096 = 4111.
                value = rowFormat != null ? rowFormat.XfIndex() : 15;
                if ((options & RowFlags.ThickTop) != 0)
                {
                    value |= 4096;
                }
                if ((options & RowFlags.ThickBottom) != 0)
                {
                    value += 8192;
                }
                writer.WriteUInt16(value);
                writer.EndRecord();
                // Holds the most recent cell format looked up. Both the value records and the
                // format-run path below write through it.
                CellRecord format = null;
                for (; column <= endColumn; column++)
                {
                    int runEnd;
                    // Only columns with a slot can hold values or formulas here. Other columns go
                    // straight to the format-run path below.
                    if (column < slots.Length)
                    {
                        Calculation2 columnData = this.Columns[column];
                        // The slot's BlockIndex is passed by reference, so the seek position for
                        // each column is kept across rows. ResizeShared2DConstant later reads that
                        // same BlockIndex.
                        cursor.Seek(columnData, ref slots[column].BlockIndex, row);
                        // Cells in a FrameKind block are not written as values. They fall through
                        // to the format-run path.
                        if (cursor.Kind != Calculation2.BlockKind.FrameKind)
                        {
                            format = this.GetCellRecord(row, column);
                            // LoadValue fills the operand taken from writer.CurrentValue with this
                            // cell's value. The BoolErr branch below reads writer.CurrentValue
                            // directly.
                            BondFunctions.Operand cellValue = writer.CurrentValue;
                            columnData.Blocks.Blocks[cursor.BlockIndex].LoadValue(columnData, row, cellValue, false);
                            if (cursor.Kind == Calculation2.BlockKind.Formula)
                            {
                                formula.Load(columnData, ref cursor);
                                // A Formula record holds row, column and XF index, then an 8-byte
                                // cached result, option flags, four zero bytes and the expression.
                                writer.BeginRecord(RecordWriterMode.Formula);
                                writer.WriteUInt16(row);
                                writer.WriteUInt16(column);
                                writer.WriteXfIndex(format);
                                bool writeString = false;
                                // Cached result forms: a number is stored as an 8-byte double and
                                // an empty result as eight zeros. The other kinds put a type byte
                                // first and 65535 in the last two bytes: text (type 0, with a
                                // String record after it), empty text (type 3), logical (type 1
                                // with the value) and error (type 2 with the code).
                                switch (formula.ResultKind())
                                {
                                    case CalcResult.Number:
                                        writer.Write(formula.NumberValue());
                                        break;
                                    case CalcResult.Empty:
                                        writer.WriteZeros(8);
                                        break;
                                    case CalcResult.Text:
                                        writer.WriteZeros(6);
                                        writer.WriteUInt16(65535);
                                        writeString = true;
                                        break;
                                    case CalcResult.EmptyText:
                                        writer.WriteByte(3);
                                        writer.WriteZeros(5);
                                        writer.WriteUInt16(65535);
                                        break;
                                    case CalcResult.Logical:
                                        writer.WriteUInt16(1);
                                        writer.WriteByte(formula.BoolValue() ? 1 : 0);
                                        writer.WriteZeros(3);
                                        writer.WriteUInt16(65535);
                                        break;
                                    default:
                                        writer.WriteUInt16(2);
                                        writer.WriteByte((int)ToErrorCode(formula.ErrorValue()));
                                        writer.WriteZeros(3);
                                        writer.WriteUInt16(65535);
                                        break;
                                }
                                // Option bits: 1 when the expression or its owner is volatile, 2
                                // for calculate-on-load, 8 when the cell points to a shared
                                // formula.
                                value = 0;
                                BondFunctions.Expression expression = formula.Expression();
                                if (formula.Expression().IsVolatile() | formula.Owner().IsVolatile())
                                {
                                    value = 1;
                                }
                                if (formula.CalcOnLoad())
                                {
                                    value |= 2;
                                }
                                bool isArray = expression.IsArray();
                                bool isTable = expression.IsTable();
                                // Ordinary formulas take one of three forms: a reference into a
                                // shared rectangle already written, a formula with its own tokens,
                                // or the anchor of a new shared rectangle.
                                if (!(isArray | isTable))
                                {
                                    BondFunctions.Criteria.FormulaWriter tokens, extra;
                                    int sharedLastRow, sharedLastColumn;
                                    // This cell lies inside a rectangle announced by an earlier
                                    // anchor. It writes a 5-byte expression, a byte of 1 followed
                                    // by the anchor row and column, instead of its own tokens.
                                    if (slots[column].EndRow >= row)
                                    {
                                        writer.WriteUInt16(value | 8);
                                        writer.WriteZeros(4);
                                        writer.WriteUInt16(5);
                                        writer.WriteByte(1);
                                        writer.WriteUInt16(slots[column].AnchorRow);
                                        writer.WriteUInt16(slots[column].AnchorColumn);
                                    }
                                    else if (expression.RequiresOwnFormula(row, column) || this.OwnerBook.RestrictSharedFormulas & cellValue.HasExternalReference() || !this.ResizeShared2DConstant(formula, row, column, 65535, out sharedLastRow, out sharedLastColumn, slots, row, 6, 255))
                                    {
                                        // Uses its own tokens when the expression requires it,
                                        // when shared formulas are restricted and the value has an
                                        // external reference, or when no shared rectangle is
                                        // found. ResizeShared2DConstant is evaluated only when
                                        // both earlier tests are false. When it returns true, it
                                        // has already marked the slots.
                                        writer.WriteUInt16(value);
                                        writer.WriteZeros(4);
                                        // With shared set to false, ComputeCellStyles yields the
                                        // main tokens and extra data. The length field counts only
                                        // the main tokens, and any extra bytes follow them.
                                        engine.ComputeCellStyles(formula, false, out tokens, out extra);
                                        writer.WriteUInt16(tokens.Position());
                                        writer.WriteBytes(tokens.Buffer(), 0, tokens.Position());
                                        if (extra.Position() != 0)
                                        {
                                            writer.WriteBytes(extra.Buffer(), 0, extra.Position());
                                        }
                                    }
                                    else
                                    {
                                        // The SharedFormula record stores columns as bytes, so the
                                        // last column is clamped to 255.
                                        if (sharedLastColumn > 255)
                                        {
                                            sharedLastColumn = 255;
                                        }
                                        // The anchor's own Formula record points at itself, row
                                        // and column, and ends before the SharedFormula record
                                        // that carries the shared tokens.
                                        writer.WriteUInt16(value | 8);
                                        writer.WriteZeros(4);
                                        writer.WriteUInt16(5);
                                        writer.WriteByte(1);
                                        writer.WriteUInt16(row);
                                        writer.WriteUInt16(column);
                                        writer.EndRecord();
                                        writer.BeginRecord(RecordWriterMode.SharedFormula);
                                        writer.WriteUInt16(row);
                                        writer.WriteUInt16(sharedLastRow);
                                        writer.WriteByte(column);
                                        writer.WriteByte(sharedLastColumn);
                                        writer.WriteZeros(1);
                                        // Cell count of the rectangle, stored in one byte. Rows 10
                                        // to 14 by columns 2 to 3 gives 5 * 2 = 10.
                                        // ResizeShared2DConstant limits the rectangle to at most
                                        // 255 cells.
                                        int cellCount = (sharedLastRow - row + 1) * (sharedLastColumn - column + 1);
                                        writer.WriteByte(cellCount);
                                        engine.ComputeCellStyles(formula, true, out tokens, out extra);
                                        writer.WriteUInt16(tokens.Position());
                                        writer.WriteBytes(tokens.Buffer(), 0, tokens.Position());
                                        if (extra.Position() != 0)
                                        {
                                            writer.WriteBytes(extra.Buffer(), 0, extra.Position());
                                        }
                                    }
                                }
                                else
                                {
                                    // Array and table formulas point to their range's top-left
                                    // cell. For tables, the first row and first column are moved
                                    // in by one before the range is written.
                                    writer.WriteUInt16(value);
                                    writer.WriteZeros(4);
                                    Range2 range = isArray ? expression.GetArrayRange() : expression.Range();
                                    // A range beyond the limits cannot be referenced, so the else
                                    // branch writes a fixed two-byte expression instead: byte 28
                                    // followed by the NA error code.
                                    if (range.FitsXlsLimits())
                                    {
                                        if (isTable)
                                        {
                                            int first = range.FirstRow();
                                            range.FirstRow(first + 1);
                                            first = range.FirstColumn();
                                            range.FirstColumn(first + 1);
                                        }
                                        writer.WriteUInt16(5);
                                        writer.WriteByte(isArray ? 1 : 2);
                                        writer.WriteUInt16(range.FirstRow());
                                        writer.WriteUInt16(range.FirstColumn());
                                        // Only the top-left cell of the range closes its Formula
                                        // record and writes the Array or Table record. Other cells
                                        // in the range write just the pointer.
                                        if (formula.Row() == range.FirstRow() && formula.Column() == range.FirstColumn())
                                        {
                                            writer.EndRecord();
                                            if (isArray)
                                            {
                                                writer.BeginRecord(RecordWriterMode.Array);
                                                writer.WriteUInt16(range.FirstRow());
                                                writer.WriteUInt16(range.LastRow());
                                                writer.WriteByte(range.FirstColumn());
                                                writer.WriteByte(range.LastColumn());
                                                value = 0;
                                                if (expression.IsVolatile())
                                                {
                                                    value = 1;
                                                }
                                                if (formula.ArrayCalcOnLoad())
                                                {
                                                    value |= 2;
                                                }
                                                writer.WriteUInt16(value);
                                                writer.WriteZeros(4);
                                                BondFunctions.Criteria.FormulaWriter arrayTokens, arrayExtra;
                                                // Array tokens come from ComputeCellStyles with
                                                // shared set to false, framed the same way as an
                                                // own-formula expression: length of the main tokens,
                                                // then the main and extra bytes.
                                                engine.ComputeCellStyles(formula, false, out arrayTokens, out arrayExtra);
                                                writer.WriteUInt16(arrayTokens.Position());
                                                writer.WriteBytes(arrayTokens.Buffer(), 0, arrayTokens.Position());
                                                if (arrayExtra.Position() != 0)
                                                {
                                                    writer.WriteBytes(arrayExtra.Buffer(), 0, arrayExtra.Position());
                                                }
                                            }
                                            else
                                            {
                                                // Table flags: 1 volatile, 2 calculate-on-load, 12
                                                // when there are two input cells, otherwise 4 for a
                                                // row table, plus 16 and 32 for deleted first and
                                                // second inputs. A deleted input is written as the
                                                // pair 65535, 65535.
                                                writer.BeginRecord(RecordWriterMode.Table);
                                                writer.WriteUInt16(range.FirstRow());
                                                writer.WriteUInt16(range.LastRow());
                                                writer.WriteByte(range.FirstColumn());
                                                writer.WriteByte(range.LastColumn());
                                                // Table expressions are taken here to be
                                                // Area3DToken. Its first and second cells are the
                                                // table's input cells.
                                                BondFunctions.Area3DToken table = (BondFunctions.Area3DToken)expression;
                                                Cell input = table.FirstCell();
                                                value = 0;
                                                if (expression.IsVolatile())
                                                {
                                                    value = 1;
                                                }
                                                if (formula.CalcOnLoad())
                                                {
                                                    value |= 2;
                                                }
                                                if (table.HasSecondCell())
                                                {
                                                    value |= 12;
                                                }
                                                else if (table.IsRowTable())
                                                {
                                                    value |= 4;
                                                }
                                                if (table.DeleteFirst)
                                                {
                                                    value |= 16;
                                                }
                                                if (table.DeleteSecond)
                                                {
                                                    value |= 32;
                                                }
                                                writer.WriteUInt16(value);
                                                if (!table.DeleteFirst)
                                                {
                                                    writer.WriteUInt16(input.Row());
                                                    writer.WriteUInt16(input.Column());
                                                }
                                                else
                                                {
                                                    writer.WriteUInt16(65535);
                                                    writer.WriteUInt16(65535);
                                                }
                                                input = table.SecondCell();
                                                if (!table.DeleteSecond)
                                                {
                                                    writer.WriteUInt16(input.Row());
                                                    writer.WriteUInt16(input.Column());
                                                }
                                                else
                                                {
                                                    writer.WriteUInt16(65535);
                                                    writer.WriteUInt16(65535);
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        writer.WriteUInt16(2);
                                        writer.WriteByte(28);
                                        writer.WriteByte((int)ToErrorCode(SpreadsheetGear.ValueError.NA));
                                    }
                                }
                                // A text result needs a String record right after the Formula
                                // record. That String record is closed by the shared EndRecord
                                // after the branch.
                                if (writeString)
                                {
                                    writer.EndRecord();
                                    writer.BeginRecord(RecordWriterMode.String);
                                    CharBuffer text;
                                    formula.GetText(out text);
                                    writer.WriteString(ref text);
                                }
                            }
                            else
                            {
                                switch (cellValue.Kind())
                                {
                                    case BondFunctions.OperandKind.Number2:
                                        // A number that fits RK form becomes an Rk record, or a
                                        // MulRk run when the next column in the span also holds an
                                        // RK-encodable number. A number that does not fit becomes
                                        // a Number record written through rk after the failed
                                        // TryEncode.
                                        if (rk.TryEncode(cellValue.NumberValue()))
                                        {
                                            bool wroteRun = false;
                                            if (column < endColumn && column + 1 < slots.Length)
                                            {
                                                columnData = this.Columns[column + 1];
                                                cursor.Seek(columnData, ref slots[column + 1].BlockIndex, row);
                                                if (cursor.Kind == Calculation2.BlockKind.Number && nextRk.TryEncode(columnData.Numbers.Items[cursor.ValueIndex]))
                                                {
                                                    // MulRk trace for columns 3, 4 and 5 holding 1, 2
                                                    // and 3, with text in column 6. Row and column 3 are
                                                    // written, then column moves to 4. The loop writes
                                                    // XF and RK for column 3 and loads 2 and column 4's
                                                    // format. Column 5 is a number, so it writes column
                                                    // 4, loads 3 and column 5's format. Column 6 fails,
                                                    // so it writes column 5 and then 5 as the last
                                                    // column.
                                                    writer.BeginRecord(RecordWriterMode.MulRk);
                                                    writer.WriteUInt16(row);
                                                    writer.WriteUInt16(column);
                                                    column++;
                                                    bool last = false;
                                                    while (true)
                                                    {
                                                        writer.WriteXfIndex(format);
                                                        writer.WriteRk(ref rk);
                                                        if (last)
                                                        {
                                                            break;
                                                        }
                                                        rk = nextRk;
                                                        format = this.GetCellRecord(row, column);
                                                        // The run grows only while the next column is inside
                                                        // the row span and has a slot, and its block holds
                                                        // an RK-encodable number. The first failure writes
                                                        // the current cell as the last one.
                                                        if (column < endColumn && column + 1 < slots.Length)
                                                        {
                                                            columnData = this.Columns[column + 1];
                                                            cursor.Seek(columnData, ref slots[column + 1].BlockIndex, row);
                                                            if (cursor.Kind == Calculation2.BlockKind.Number && nextRk.TryEncode(columnData.Numbers.Items[cursor.ValueIndex]))
                                                            {
                                                                column++;
                                                                continue;
                                                            }
                                                        }
                                                        last = true;
                                                    }
                                                    writer.WriteUInt16(column);
                                                    wroteRun = true;
                                                }
                                            }
                                            if (!wroteRun)
                                            {
                                                writer.BeginRecord(RecordWriterMode.Rk);
                                                writer.WriteUInt16(row);
                                                writer.WriteUInt16(column);
                                                writer.WriteXfIndex(format);
                                                writer.WriteRk(ref rk);
                                            }
                                        }
                                        else
                                        {
                                            writer.BeginRecord(RecordWriterMode.Number);
                                            writer.WriteUInt16(row);
                                            writer.WriteUInt16(column);
                                            writer.WriteXfIndex(format);
                                            writer.WriteNumber(ref rk);
                                        }
                                        break;
                                    case BondFunctions.OperandKind.Text2:
                                        // Text goes into the writer's shared string table, and
                                        // only its 32-bit index is stored in the cell record.
                                        writer.BeginRecord(RecordWriterMode.LabelSst);
                                        writer.WriteUInt16(row);
                                        writer.WriteUInt16(column);
                                        writer.WriteXfIndex(format);
                                        writer.WriteInt32(writer.AddSharedString(columnData.Strings.Items[cursor.ValueIndex]));
                                        break;
                                    default:
                                        // BoolErr stores one value byte and a type byte: the
                                        // boolean as 1 or 0 followed by 0, or the error code
                                        // followed by 1.
                                        writer.BeginRecord(RecordWriterMode.BoolErr);
                                        writer.WriteUInt16(row);
                                        writer.WriteUInt16(column);
                                        writer.WriteXfIndex(format);
                                        if (writer.CurrentValue.IsBoolean())
                                        {
                                            writer.WriteByte(writer.CurrentValue.GetBoolean() ? 1 : 0);
                                            writer.WriteByte(0);
                                        }
                                        else
                                        {
                                            writer.WriteByte((int)ToErrorCode(writer.CurrentValue.ErrorValue()));
                                            writer.WriteByte(1);
                                        }
                                        break;
                                }
                            }
                            // One EndRecord closes whichever record the branch above left open.
                            // The continue skips the format-run path, because the cell was written
                            // as a value.
                            writer.EndRecord();
                            continue;
                        }
                    }
                    // Cells with no value, or without a slot, are written from format runs. A null
                    // format means there is nothing to write, so column jumps to runEnd and the
                    // loop's increment moves past the run.
                    if ((format = this.FindFormatRun(row, column, out runEnd, ref blanks)) != null)
                    {
                        if (endColumn < runEnd)
                        {
                            runEnd = endColumn;
                        }
                        CellRecord trailing = null;
                        int level;
                        // MulBlank is used when the run covers more than one column, or when the
                        // next cell has no value but has a trailing format. Trace for run 2 to 4,
                        // column 5 blank with a trailing format and column 6 holding a value: XFs
                        // go out for 2, 3, 4 and 5, then 5 as the last column.
                        if (runEnd < endColumn && !this.HasCellValue(row, runEnd + 1) && (trailing = this.GetTrailingFormat(row, runEnd + 1, out level)) != null || column < runEnd)
                        {
                            writer.BeginRecord(RecordWriterMode.MulBlank);
                            writer.WriteUInt16(row);
                            writer.WriteUInt16(column);
                            for (; column <= runEnd; column++)
                            {
                                writer.WriteXfIndex(format);
                            }
                            while (trailing != null)
                            {
                                writer.WriteXfIndex(trailing);
                                column++;
                                if (column > endColumn || this.HasCellValue(row, column))
                                {
                                    break;
                                }
                                trailing = this.GetTrailingFormat(row, column, out level);
                            }
                            // The last column written is column - 1, and column is set to it so
                            // the outer loop's increment resumes at the first cell not yet
                            // covered.
                            writer.WriteUInt16(column = column - 1);
                        }
                        else
                        {
                            // A single-column run with no trailing format is written as one Blank
                            // record.
                            writer.BeginRecord(RecordWriterMode.Blank);
                            writer.WriteUInt16(row);
                            writer.WriteUInt16(column);
                            writer.WriteXfIndex(format);
                        }
                        writer.EndRecord();
                    }
                    else
                    {
                        column = runEnd;
                    }
                }
            }
            else
            {
                // Skips to one row before the next row where the span, row formats, row flags or
                // row heights can change. The loop increment then lands exactly on that row.
                row = ArrayCopy.Min(nextExtentRow, this.CellValues.NextChange(row), this.CellFlags.NextChange(row), this.CellLevels.NextChange(row)) - 1;
            }
        }
        // Drawings are written to the writer's drawing stream only when the sheet has shapes. A
        // selection record follows when shapes are selected.
        if (this.ShapeCollection != null && this.ShapeCollection.Count != 0)
        {
            DrawingContainer.ShapeImpl.ShapeCollection.ShapeSerializer2.Write(this.ShapeCollection, writer.DrawingStream());
            if (windowSettings.SelectedShapes != null)
            {
                int count = windowSettings.SelectedShapes.Count;
                writer.BeginRecord(RecordWriterMode.MsoDrawingSelection);
                // Payload: a fixed header word, a length of 12 + 4 * count, the count, four zero
                // bytes, the last selected shape's id, then every selected id in order. Two
                // selected shapes give a length of 20.
                DrawingContainer.ShapeImpl shape = (DrawingContainer.ShapeImpl)windowSettings.SelectedShapes[count - 1];
                writer.WriteUInt32(4044947456u);
                writer.WriteInt32(12 + count * 4);
                writer.WriteInt32(count);
                writer.WriteZeros(4);
                writer.WriteInt32(shape.MsoID);
                for (int i = 0; i < count; i++)
                {
                    shape = (DrawingContainer.ShapeImpl)windowSettings.SelectedShapes[i];
                    writer.WriteInt32(shape.MsoID);
                }
                writer.EndRecord();
            }
        }
        writer.BeginRecord(RecordWriterMode.Window2);
        // The active sheet adds the Selected and Paged flags to its stored view flags. The top row
        // and left column are clamped to 65535 and 255.
        RangeCache.PaneFlags windowFlags = windowSettings.ViewFlags;
        if (this.WorkbookContext2.GetActiveSheetIndex() == this.Index)
        {
            windowFlags |= RangeCache.PaneFlags.Selected | RangeCache.PaneFlags.Paged;
        }
        writer.WriteUInt16((ushort)windowFlags);
        writer.WriteUInt16(Math.Min(windowSettings.GetTopRow(), 65535));
        writer.WriteUInt16(Math.Min(windowSettings.GetLeftColumn(), 255));
        // Writes 64 when the grid color is the default and HeaderWidth otherwise, then the tab
        // color index and zoom.
        writer.WriteUInt16(windowSettings.IsDefaultGridColor() ? 64 : windowSettings.HeaderWidth);
        writer.WriteZeros(2);
        writer.WriteUInt16(windowSettings.TabColorIndex);
        writer.WriteUInt16(windowSettings.Zoom);
        writer.WriteZeros(4);
        writer.EndRecord();
        // Scl stores the zoom as the fraction zoom/100 and is written only when zoom is neither 0
        // nor 100.
        if (windowSettings.Zoom != 0 && windowSettings.Zoom != 100)
        {
            writer.BeginRecord(RecordWriterMode.Scl);
            writer.WriteUInt16(windowSettings.Zoom);
            writer.WriteUInt16(100);
            writer.EndRecord();
        }
        // Pane is written only when the pane count is not 1, with the split sizes, the clamped
        // top-left cell and the active pane's position.
        int paneCount = windowSettings.Count;
        if (paneCount != 1)
        {
            writer.BeginRecord(RecordWriterMode.Pane);
            writer.WriteUInt16(windowSettings.Split.XSplit);
            writer.WriteUInt16(windowSettings.Split.YSplit);
            writer.WriteUInt16(Math.Min(windowSettings.Split.GetTopLeftRow(), 65535));
            writer.WriteUInt16(Math.Min(windowSettings.Split.GetTopLeftColumn(), 255));
            writer.WriteUInt16((int)windowSettings.ActivePane2.GetPosition());
            writer.EndRecord();
        }
        // One Selection record per pane: pane id, the clamped active cell, the active area index,
        // then every area of the merged selection range.
        for (int j = 0; j < paneCount; j++)
        {
            RangeCache.ChartFlagKind pane = windowSettings.PaneFromSplitMode(j);
            RangeCache.Pane selection = windowSettings.PaneFor(pane);
            writer.BeginRecord(RecordWriterMode.Selection);
            writer.WriteByte((int)pane);
            RangeImpl selected = selection.GetEffectiveRange();
            writer.WriteUInt16(Math.Min(selected.Row, 65535));
            writer.WriteUInt16(Math.Min(selected.Column, 255));
            writer.WriteUInt16(selection.GetActiveAreaIndex());
            selected = selection.GetMergedRange();
            writer.WriteUInt16(selected.AreaCount);
            for (int k = 0; k < selected.AreaCount; k++)
            {
                Range2 area = selected.GetArea2(k);
                int areaFirstRow = Math.Min(area.FirstRow(), 65535);
                int areaLastRow = Math.Min(area.LastRow(), 65535);
                // An area spanning rows 0 to 65535 is written with 16383 as its last row. Columns
                // are clamped to 255 and stored as bytes.
                if (areaFirstRow == 0 && areaLastRow == 65535)
                {
                    areaLastRow = 16383;
                }
                writer.WriteUInt16(areaFirstRow);
                writer.WriteUInt16(areaLastRow);
                writer.WriteByte(Math.Min(area.FirstColumn(), 255));
                writer.WriteByte(Math.Min(area.LastColumn(), 255));
            }
            writer.EndRecord();
        }
        // StandardWidth is written when HasProtectionRecord is set or the default column flags
        // include Hidden3. The Hidden3 case always writes 0.
        bool forced = (this.GetDefaultColumnFlags() & ColumnFlags.Hidden3) != 0;
        if (this.HasProtectionRecord | forced)
        {
            writer.BeginRecord(RecordWriterMode.StandardWidth);
            writer.WriteUInt16(forced ? 0 : this.ProtectionOptions.DefaultValue());
            writer.EndRecord();
        }
        // Only merge areas that fit the limits are written, in records of at most 1027 areas each.
        // Index walks every stored area, while written and batch count only the fitting ones. With
        // 2500 fitting areas, three records hold 1027, 1027 and 446.
        if (this.MergeAreaCount != 0)
        {
            int validCount = 0;
            for (int l = 0; l < this.MergeAreaCount; l++)
            {
                if (this.MergeAreas[l].FitsXlsLimits())
                {
                    validCount++;
                }
            }
            int index = 0;
            int written = 0;
            while (true)
            {
                // Because validCount was counted with the same FitsXlsLimits test, the inner loop
                // finds exactly validCount fitting areas before index runs past MergeAreaCount.
                int batch = Math.Min(validCount - written, 1027);
                if (batch == 0)
                {
                    break;
                }
                writer.BeginRecord(RecordWriterMode.MergedCells);
                writer.WriteUInt16(batch);
                do
                {
                    Range2 mergeArea = this.MergeAreas[index++];
                    if (mergeArea.FitsXlsLimits())
                    {
                        writer.WriteUInt16(mergeArea.FirstRow());
                        writer.WriteUInt16(mergeArea.LastRow());
                        writer.WriteUInt16(mergeArea.FirstColumn());
                        writer.WriteUInt16(mergeArea.LastColumn());
                        written++;
                        batch--;
                    }
                }
                while (batch != 0);
                writer.EndRecord();
            }
        }
        // Hyperlinks, comments and pivot tables each write their own records, in this order.
        this.Hyperlinks.WriteBinary(writer);
        this.Comments.Write(writer);
        this.PivotTables.Write(writer);
        // The CodeName record comes from the Scenarios buffer and is skipped when that buffer is
        // empty.
        if (this.Scenarios.Length() != 0)
        {
            writer.BeginRecord(RecordWriterMode.CodeName);
            writer.WriteBuffer(ref this.Scenarios);
            writer.EndRecord();
        }
        // The sheet extension record is the last record this method writes.
        this.SerializeSheetPart(writer);
    }

    /// <summary>
    /// Writes a SheetExt record only when WebExtension is neither automatic nor empty. The fixed
    /// header fields come first, then the color as an ARGB integer resolved against the owner book.
    /// </summary>
    internal void SerializeSheetPart(RecordWriter writer)
    {
        if (!(this.WebExtension.IsAutomatic() | this.WebExtension.IsEmpty()))
        {
            writer.BeginRecord(RecordWriterMode.SheetExt);
            writer.WriteUInt16(2146);
            writer.WriteZeros(10);
            writer.WriteUInt32(20u);
            writer.WriteInt32(this.WebExtension.ToArgb(this.OwnerBook, false));
            writer.EndRecord();
        }
    }

    /// <summary>
    /// Tries to grow a shared-formula rectangle from the anchor at row and column. It extends first
    /// down the anchor's column while the same expression object continues, then right while every
    /// next column repeats it over all those rows. The rectangle is capped by maxRow and maxCells
    /// and accepted only with at least minCells cells. On success it marks every covered column's
    /// slot so later cells write a reference to the anchor. Otherwise it returns false with lastRow
    /// equal to row and lastColumn equal to column.
    /// </summary>
    private bool ResizeShared2DConstant(Calculation2.CellCalculation formula, int row, int column, int maxRow, out int lastRow, out int lastColumn, SharedFormulaSlot[] slots, int anchorRow, int minCells, int maxCells)
    {
        // The formula's shared index selects a node in the workbook's cell blocks. That node gives
        // the expression object and the last row of its run.
        int index = formula.SharedIndex();
        Calculation2.CellNode[] entries = this.Workbook.GetCellBlocks();
        BondFunctions.Expression expression = entries[index].Expression();
        int entryLastRow = entries[index].LastRow;
        if (!this.Workbook.SharingDisabled)
        {
            // Sharing is tried only when the node's run reaches below this row or the expression
            // is used more than once.
            if (row < entryLastRow || expression.UseCount() > 1u)
            {
                Calculation2 columnData = entries[index].Column;
                int endRow = row;
                // Reads the block at this column's slot BlockIndex, the position the cell loop's
                // seek set for this row.
                Calculation2.Segment block = columnData.Blocks.Blocks[slots[column].BlockIndex];
                // Limits the downward walk to the block's end and to maxCells rows. With row 100,
                // a block ending at 1000 and maxCells 255: 1000 - 100 >= 255, so the limit becomes
                // 354.
                int limit = Math.Min(maxRow, block.LastRow());
                if (limit - row >= maxCells)
                {
                    limit = row + maxCells - 1;
                }
                // Each pass extends endRow to the current node's last row. If the limit is not
                // reached, it looks up the node for the next row through FormulaRefs and continues
                // only when that node has the identical expression object.
                while (true)
                {
                    endRow = Math.Min(limit, entryLastRow);
                    if (endRow == limit)
                    {
                        break;
                    }
                    index = columnData.FormulaRefs.Items[block.Offset + (endRow + 1 - block.FirstRow)].NodeIndex();
                    if (!object.ReferenceEquals(entries[index].Expression(), expression))
                    {
                        break;
                    }
                    entryLastRow = entries[index].LastRow;
                }
                int endColumn = column;
                Calculation2.Cursor2 cursor = default(Calculation2.Cursor2);
                // Adds a column only when the grown rectangle stays under maxCells and the column
                // has a slot. The column's slot must not already cover this row, and its block
                // must be a formula block reaching endRow.
                for (; endColumn + 1 < slots.Length && (endColumn - column + 2) * (endRow - row + 1) < maxCells; endColumn++)
                {
                    if (slots[endColumn + 1].EndRow >= row)
                    {
                        break;
                    }
                    columnData = this.Columns[endColumn + 1];
                    cursor.Seek(columnData, ref slots[endColumn + 1].BlockIndex, row);
                    if (cursor.Kind != Calculation2.BlockKind.Formula)
                    {
                        break;
                    }
                    block = columnData.Blocks.Blocks[cursor.BlockIndex];
                    if (block.LastRow() < endRow)
                    {
                        break;
                    }
                    int next = row;
                    // Steps through node runs from row downward. If next passes endRow, the column
                    // repeats the expression on every row of the rectangle. Otherwise a different
                    // expression was met and the column is rejected.
                    do
                    {
                        index = columnData.FormulaRefs.Items[block.Offset + (next - block.FirstRow)].NodeIndex();
                        if (!object.ReferenceEquals(entries[index].Expression(), expression))
                        {
                            break;
                        }
                        next = entries[index].LastRow + 1;
                    }
                    while (next <= endRow);
                    if (next <= endRow)
                    {
                        break;
                    }
                }
                // Accepts the rectangle when it has at least minCells cells. Three rows by two
                // columns gives 6 and passes a minimum of 6, while five rows in one column gives 5
                // and fails.
                if ((endRow - row + 1) * (endColumn - column + 1) >= minCells)
                {
                    lastRow = endRow;
                    lastColumn = endColumn;
                    // Each covered column gets the end row and the anchor. Same-row cells to the
                    // right and all cells below up to endRow then meet the EndRow >= row test in
                    // the cell loop.
                    for (int i = column; i <= endColumn; i++)
                    {
                        slots[i].EndRow = endRow;
                        slots[i].AnchorRow = anchorRow;
                        slots[i].AnchorColumn = (short)column;
                    }
                    return true;
                }
            }
        }
        lastRow = row;
        lastColumn = column;
        return false;
    }
}
