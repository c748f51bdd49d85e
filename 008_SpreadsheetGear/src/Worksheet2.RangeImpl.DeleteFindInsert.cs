/*
 * Implements a worksheet range's editing and query operations: pasting into other ranges, copying
 * blocks within a sheet, loading a DataTable, deleting and inserting cells with shifts, find and
 * replace, address text, area access and export to DataTable or DataSet. Most editing methods
 * follow one pattern. They validate the target with CheckRangeEdit, open a book update with
 * BeginUpdate, call worksheet routines such as CopyCells, InsertShift or DeleteCells, close the
 * update in a finally block, then raise a change carrying a PageState value. Find and Replace both
 * go through SearchAndReplace, which walks cells area by area and wraps around. Several methods
 * overwrite the shared area field for a while and restore it afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;
using SpreadsheetGear.Data;

internal partial class Worksheet2 : WorksheetBase, IWorksheet, ISheet, IPrintable, IValues, IWorksheetExtras, ITab, IEqualityKey<Worksheet2>
{
    internal partial class RangeImpl : IRange, IEnumerable, IPrintable, IHyperlinks
    {
        #region IRange Implementation

        /// <summary>
        /// Copies this single-area range into every area of destination, with pasteType choosing
        /// which parts of each cell are copied. Each destination area first goes through
        /// ExpandToGrid, which may rewrite it or mark it skipped. The first pass only calls
        /// CheckRangeEdit on each area, and copying starts in the second pass, so the checks for
        /// all areas run before any cell is written. After the book update closes, CopyFrom runs
        /// when origin shares the target's workbook set, and one change event reports the
        /// accumulated PageState.
        /// </summary>
        internal void PasteFrom(IRange destination, PasteType pasteType, PasteOperation pasteOperation, bool skipBlanks, bool transpose, RangeImpl origin)
        {
            // Only the source must be a single area; the destination may hold several areas, each
            // handled in the loop below.
            CheckSingleArea();
            // The cast assumes destination is a RangeImpl; any other IRange implementation fails
            // here with InvalidCastException.
            RangeImpl target = (RangeImpl)destination;
            GetCellState(true, false, true, false);
            // hasOrigin is passed to every CopyCells call, while origin itself is used only after
            // the copy loop.
            bool hasOrigin = origin != null;
            switch (pasteType)
            {
                case PasteType.All:
                case PasteType.AllExceptBorders:
                case PasteType.Formulas:
                case PasteType.FormulasAndNumberFormats:
                    // Formula-bearing pastes refresh only when layout is deferred under automatic
                    // calculation. Value pastes refresh whenever calculation is not automatic;
                    // under automatic calculation they take the values once dirty cells are calculated.
                    if (sheet.isLayoutDeferred && GetWorkbookSet().GetCalculation() == Calculation.Automatic)
                        RefreshDisplay(true);
                    break;
                case PasteType.Values:
                case PasteType.ValuesAndNumberFormats:
                    if (GetWorkbookSet().GetCalculation() != Calculation.Automatic)
                        RefreshDisplay(false);
                    else
                        GetWorkbookSet().RecalculateDirty();
                    break;
            }

            // The source corners are read once, and every destination area is filled from this
            // same block.
            int srcRow0 = area.FirstRow();
            int srcCol0 = area.FirstColumn();
            int srcRow1 = area.LastRow();
            int srcCol1 = area.LastColumn();
            // change is passed by ref to each CopyCells call, which may alter it, and the
            // ColumnWidths case overwrites it with Value6; whatever it holds after the last area
            // is what RaiseChange reports.
            PageState change = PageState.Value1;
            // BeginUpdate is paired with EndUpdate in the finally block, so the update is closed
            // even when a check or a copy throws. CopyFrom and RaiseChange run only after it is
            // closed.
            sheet.book.BeginUpdate();
            try
            {
                // The first pass checks every destination area, the second pass pastes.
                bool checkPass = true;
                // The loop runs exactly twice: once with checkPass true and once with it false,
                // then it breaks on the test below the area loop.
                while (true)
                {
                    for (int count = target.AreaCount2(), i = 0; i < count; i++)
                    {
                        Range2 dstRef = target.GetArea2(i);
                        bool skipped;
                        // ExpandToGrid may rewrite dstRef in place. expanded reports that it did,
                        // and skipped drops this area from both the check pass and the copy pass.
                        bool expanded = ExpandToGrid(ref dstRef, transpose, out skipped);
                        if (skipped)
                            continue;
                        if (checkPass)
                        {
                            // The second flag asks for a stricter check only when pasteOperation
                            // is anything but None. The check covers dstRef as ExpandToGrid left
                            // it, not the original selection.
                            target.GetWorksheet2().CheckRangeEdit(true, pasteOperation != PasteOperation.None, true, true,
                                dstRef.FirstRow(), dstRef.FirstColumn(), dstRef.LastRow(), dstRef.LastColumn());
                            continue;
                        }
                        // Copies are written into the destination range's own worksheet, which may
                        // differ from this range's sheet.
                        Worksheet2 dstSheet = target.sheet;
                        // Each case passes a different pattern of boolean switches to CopyCells,
                        // and their positions must match CopyCells' parameter order. Formats
                        // always passes PasteOperation.None, whatever operation was requested.
                        switch (pasteType)
                        {
                            case PasteType.All:
                            case PasteType.AllExceptBorders:
                                // All and AllExceptBorders share this call; they differ only in
                                // the third switch, which is true for AllExceptBorders.
                                dstSheet.CopyCells(sheet, srcRow0, srcCol0, srcRow1, srcCol1, dstRef.FirstRow(), dstRef.FirstColumn(), dstRef.LastRow(), dstRef.LastColumn(),
                                    true, false, pasteType == PasteType.AllExceptBorders, true, true, skipBlanks, transpose, pasteOperation, false, ref change, hasOrigin,
                                    true, true, false, false);
                                break;
                            case PasteType.ColumnWidths:
                                // Only the column span is used here; rows, skipBlanks, transpose
                                // and pasteOperation play no part in copying widths.
                                dstSheet.CopyColumnWidths(sheet, srcCol0, srcCol1, dstRef.FirstColumn(), dstRef.LastColumn());
                                change = PageState.Value6;
                                break;
                            case PasteType.Comments:
                                dstSheet.CopyCells(sheet, srcRow0, srcCol0, srcRow1, srcCol1, dstRef.FirstRow(), dstRef.FirstColumn(), dstRef.LastRow(), dstRef.LastColumn(),
                                    false, false, false, false, false, skipBlanks, transpose, pasteOperation, false, ref change, hasOrigin,
                                    false, true, false, false);
                                break;
                            case PasteType.Formats:
                                dstSheet.CopyCells(sheet, srcRow0, srcCol0, srcRow1, srcCol1, dstRef.FirstRow(), dstRef.FirstColumn(), dstRef.LastRow(), dstRef.LastColumn(),
                                    true, false, false, false, false, skipBlanks, transpose, PasteOperation.None, false, ref change, hasOrigin,
                                    false, false, false, false);
                                break;
                            case PasteType.Formulas:
                                dstSheet.CopyCells(sheet, srcRow0, srcCol0, srcRow1, srcCol1, dstRef.FirstRow(), dstRef.FirstColumn(), dstRef.LastRow(), dstRef.LastColumn(),
                                    false, false, false, true, true, skipBlanks, transpose, pasteOperation, false, ref change, hasOrigin,
                                    false, false, false, false);
                                break;
                            case PasteType.FormulasAndNumberFormats:
                                dstSheet.CopyCells(sheet, srcRow0, srcCol0, srcRow1, srcCol1, dstRef.FirstRow(), dstRef.FirstColumn(), dstRef.LastRow(), dstRef.LastColumn(),
                                    false, true, false, true, true, skipBlanks, transpose, pasteOperation, false, ref change, hasOrigin,
                                    false, false, false, false);
                                break;
                            case PasteType.Validation:
                                dstSheet.CopyCells(sheet, srcRow0, srcCol0, srcRow1, srcCol1, dstRef.FirstRow(), dstRef.FirstColumn(), dstRef.LastRow(), dstRef.LastColumn(),
                                    false, false, false, false, false, skipBlanks, transpose, pasteOperation, false, ref change, hasOrigin,
                                    true, false, false, false);
                                break;
                            case PasteType.Values:
                                dstSheet.CopyCells(sheet, srcRow0, srcCol0, srcRow1, srcCol1, dstRef.FirstRow(), dstRef.FirstColumn(), dstRef.LastRow(), dstRef.LastColumn(),
                                    false, false, false, false, true, skipBlanks, transpose, pasteOperation, false, ref change, hasOrigin,
                                    false, false, false, false);
                                break;
                            case PasteType.ValuesAndNumberFormats:
                                dstSheet.CopyCells(sheet, srcRow0, srcCol0, srcRow1, srcCol1, dstRef.FirstRow(), dstRef.FirstColumn(), dstRef.LastRow(), dstRef.LastColumn(),
                                    false, true, false, false, true, skipBlanks, transpose, pasteOperation, false, ref change, hasOrigin,
                                    false, false, false, false);
                                break;
                        }
                        // Only areas that ExpandToGrid grew are passed to ClampBounds, and this
                        // happens after their copy is done.
                        if (expanded)
                            dstSheet.ClampBounds(ref dstRef);
                    }
                    if (!checkPass)
                        break;
                    checkPass = false;
                }
            }
            finally
            {
                sheet.book.EndUpdate();
            }

            // The workbook-set equality test keeps CopyFrom from running across workbook sets.
            // With no origin, only the change event follows.
            if (origin != null && target.GetWorkbookSet() == origin.GetWorkbookSet())
                target.CopyFrom(origin);
            // Raised once for the whole paste, after EndUpdate, on the target rather than on this
            // source range.
            target.RaiseChange(change);
        }

        /// <summary>
        /// Copies a source block onto a destination block within this worksheet after validating
        /// both; the destination check sets all four flags and the source check only two. Without
        /// hasHyperlinks the copy is a single CopyCells call. With it, the destination is copied in
        /// the row runs that TryScanRowsForward reports. When keepSource is false, each run is
        /// copied from the same rows of the source; when it is true, the whole source block is
        /// copied onto every run.
        /// </summary>
        internal void ApplyRegion(int srcFirstRow, int srcFirstColumn, int srcLastRow, int srcLastColumn, int dstFirstRow, int dstFirstColumn, int dstLastRow, int dstLastColumn, bool keepSource)
        {
            CheckSingleArea();
            sheet.CheckRangeEdit(true, false, true, false, srcFirstRow, srcFirstColumn, srcLastRow, srcLastColumn);
            sheet.CheckRangeEdit(true, true, true, true, dstFirstRow, dstFirstColumn, dstLastRow, dstLastColumn);
            PageState change = PageState.Value1;
            sheet.book.BeginUpdate();
            try
            {
                if (!sheet.hasHyperlinks)
                {
                    sheet.CopyCells(sheet, srcFirstRow, srcFirstColumn, srcLastRow, srcLastColumn, dstFirstRow, dstFirstColumn, dstLastRow, dstLastColumn,
                        true, false, false, true, true, false, false, PasteOperation.None, false, ref change, false, true, false, false, false);
                }
                else
                {
                    // While hasHyperlinks is set, the destination is copied in the row runs found
                    // by TryScanRowsForward rather than in one block. The flag is cleared
                    // during the copy and restored in the finally block, even if a copy throws.
                    sheet.hasHyperlinks = false;
                    try
                    {
                        // Copy run by run.
                        int first = 0;
                        // first is only an output of TryScanRowsForward. last starts one row above
                        // the destination so that the first scan begins at dstFirstRow. Example:
                        // dstFirstRow 10, dstLastRow 20 and runs 10..12 and 15..20 give two
                        // copies, after which last is 20 and the loop ends.
                        int last = dstFirstRow - 1;
                        while (last < dstLastRow)
                        {
                            // A false result means no further run exists up to dstLastRow, which
                            // ends the loop before last reaches it.
                            if (!sheet.TryScanRowsForward(last + 1, dstLastRow, ref first, ref last))
                                break;
                            if (!keepSource)
                            {
                                // srcFirstRow and srcLastRow are parameters, so overwriting them
                                // affects only this call's later iterations; source and
                                // destination rows then line up run by run.
                                srcFirstRow = first;
                                srcLastRow = last;
                            }
                            sheet.CopyCells(sheet, srcFirstRow, srcFirstColumn, srcLastRow, srcLastColumn, first, dstFirstColumn, last, dstLastColumn,
                                true, false, false, true, true, false, false, PasteOperation.None, false, ref change, false, true, false, false, false);
                        }
                    }
                    finally
                    {
                        sheet.hasHyperlinks = true;
                    }
                }
            }
            finally
            {
                sheet.book.EndUpdate();
            }
            // Reported on this range after EndUpdate, carrying whatever PageState the copies left
            // in change.
            RaiseChange(change);
        }

        /// <summary>
        /// Delegates entirely to FillDown, so both names give the same behavior.
        /// </summary>
        public void CopyDown()
        {
            FillDown();
        }

        /// <summary>
        /// Writes a DataTable's column names and row values into the worksheet, starting at this
        /// range's top-left cell. The target size comes from the range and the flags. A single-row
        /// or single-column range grows to fit the table. InsertCells demands a two-data-row
        /// template, which is grown or shrunk by shifting cells. Rows past the sheet's last allowed
        /// row either throw or, with a wrap flag, continue on new worksheets added after the
        /// current one.
        /// </summary>
        public void CopyFromDataTable(DataTable dataTable, SetDataFlags flags)
        {
            MergeCells2();
            CheckSingleArea();
            DataColumnCollection columns = dataTable.Columns;
            // columnCount may be reduced below to the range's width, and the table's extra columns
            // are then not written.
            int columnCount = columns.Count; 
            DataRowCollection rows = dataTable.Rows;
            int rowCount = rows.Count;
            // columnHeaderCount is 0 or 1, the number of header rows written on the first sheet.
            int columnHeaderCount = (flags & SetDataFlags.NoColumnHeaders) != 0 ? 0 : 1;
            bool insertCells = (flags & SetDataFlags.InsertCells) != 0;
            bool allText = (flags & SetDataFlags.AllText) != 0;
            bool wrapToNextWorksheet = (flags & (SetDataFlags.WrapToNewWorksheet | SetDataFlags.WrapToNewWorksheet64K)) != 0;
            // rowMax is the last row index allowed on each sheet: 65535 with the 64K wrap flag,
            // otherwise 1048575.
            int rowMax = (flags & SetDataFlags.WrapToNewWorksheet64K) == 0 ? 1048575 : 65535;
            int rowMin = area.FirstRow();
            int rowMax0 = area.LastRow();
            int colMin = area.FirstColumn();
            int colMax0 = area.LastColumn();
            if (insertCells)
            {
                if (wrapToNextWorksheet)
                    throw new InvalidOperationException("SetDataFlags.InsertCells and SetDataFlags.WrapToNextWorksheet cannot be specified at the same time.");
                // With a header the range must be 3 rows tall, without one 2 rows: 2 + 1 - (1 - 1)
                // = 3 and 2 + 1 - (1 - 0) = 2.
                if (rowMax0 - rowMin + 1 != 2 + 1 - (1 - columnHeaderCount))
                    throw new InvalidOperationException("SetDataFlags.InsertCells requires exactly two rows for data, plus one row if SetDataFlags.NoColumnHeaders is not specified.");
                // If we are inserting cells, the specified range must consist of all header rows + two rows.
                rowMax0 = rowMin + columnHeaderCount + rowCount - 1;
            }
            else if (rowMin == rowMax0)
                // If we are pasting into a single cell, we grow to a size that ensures that the whole
                // DataTable is visible.
                rowMax0 = rowMin + columnHeaderCount + rowCount - 1;
            // A single-column range widens to the table's column count; a wider range keeps its
            // own width.
            if (colMin == colMax0)
                colMax0 = colMin + columnCount - 1;
            int dstRows = 0; // The number of data rows left over for the following worksheets.
            // Example: rowMin 1048570 with a header and 10 rows gives rowMax0 1048580. With a wrap
            // flag, dstRows becomes 5, rowMax0 is clamped to 1048575 and rowCount drops to 5, so 5
            // rows go on this sheet and 5 on the next. Too many columns always throws, because
            // wrapping only moves rows.
            if (rowMax0 > rowMax || colMax0 > 16383/*max col index*/)
            {
                if (!wrapToNextWorksheet || colMax0 > 16383/*max col index*/)
                    throw new InvalidOperationException("The DataTable contains too many rows or columns to fit on the worksheet.");
                dstRows = rowMax0 - rowMax;
                rowMax0 = rowMax;
                rowCount -= dstRows;
            }
            // Only the columns that fit in the range's width are written; for example colMin 2,
            // colMax0 4 and 5 table columns give columnCount 3.
            if (colMin + columnCount - 1 > colMax0)
                columnCount = colMax0 - colMin + 1;
            GetWorkbookSet().EnterLock();
            // rowOffset carries across worksheets, so each added sheet resumes at the first
            // DataRow not yet written.
            int rowOffset = 0; // The index to use to navigate rows on DataTable.
            Worksheet2 dstSheet = sheet;
            // worksheetTitleCounter starts at 2 and keeps growing across added sheets and across
            // name collisions.
            int worksheetTitleCounter = 2; 
            // Only the first sheet's target is checked. With InsertCells the check covers the
            // header plus the two template rows; otherwise it covers the header plus rowCount,
            // already reduced for wrapping. Sheets added later get no check here.
            if (insertCells)
                dstSheet.CheckRangeEdit(true, false, true, true, rowMin, colMin, rowMin + columnHeaderCount + 1, colMin + columnCount - 1);
            else
                dstSheet.CheckRangeEdit(true, false, true, true, rowMin, colMin, rowMin + columnHeaderCount + rowCount - 1, colMin + columnCount - 1);
            while (true)
            {
                // Header text comes from ColumnName, only for the first columnCount columns, and
                // rowMin then moves past the header so data starts on the next row.
                if (columnHeaderCount != 0)
                {
                    for (int i = 0; i < columnCount; i++)
                        dstSheet.SetText(rowMin, colMin + i, columns[i].ColumnName);
                    ++rowMin;
                }

                // The two template data rows are fitted to rowCount before values are written. Two
                // rows stay as they are, zero or one row delete template rows with cells shifting
                // up, and more than two insert rows between the template rows.
                if (insertCells)
                {
                    switch (rowCount)
                    {
                        case 2:
                            // Already set.
                            break;
                        // Both template rows are removed across colMin..colMax0.
                        case 0:
                            dstSheet.DeleteCells(rowMin, colMin, rowMin + 1, colMax0, DeleteShiftDirection.Up);
                            break;
                        case 1: // Just one row, delete the other.
                            dstSheet.DeleteCells(rowMin, colMin, rowMin, colMax0, DeleteShiftDirection.Up);
                            break;
                        default:
                            // Rows rowMin+1 to rowMax0-1 are inserted, which pushes the second
                            // template row down to rowMax0. Example: a range starting at row 4
                            // with a header and 4 data rows gives rowMax0 8 and data rows 5 to 8.
                            // Rows 6 and 7 are inserted, and the template row at 6 moves to 8.
                            dstSheet.InsertShift(rowMin + 1, colMin, rowMax0 - 1, colMax0, InsertShiftDirection.Down);
                            // Columns inside the range but past the table's width are never
                            // written by the data loop, so cells from the last table column
                            // through colMax0 in the first data row are copied down into the
                            // inserted rows.
                            int colMaxBelow = colMin + columnCount - 1;
                            if (colMaxBelow < colMax0)
                            {
                                dstSheet.book.BeginUpdate();
                                try
                                {
                                    // This copy keeps its own PageState, which is never reported.
                                    PageState operation2 = PageState.Value0;
                                    dstSheet.CopyCells(dstSheet, rowMin, colMaxBelow, rowMin, colMax0,
                                        rowMin + 1, colMaxBelow, rowMax0 - 1, colMax0, false, false, false,
                                        true, true, false, false, PasteOperation.None, false, ref operation2, false,
                                        true, true, false, false);
                                }
                                finally
                                {
                                    dstSheet.book.EndUpdate();
                                }
                            }
                            break;
                    }
                }
                // Paste data table values.
                for (int i = 0; i < rowCount; i++)
                {
                    // rowOffset indexes the DataTable across all sheets, while i indexes rows on
                    // the current sheet.
                    DataRow dataRow = rows[rowOffset++];
                    for (int j = 0; j < columnCount; j++)
                    {
                        object value = dataRow[j];
                        bool converted;
                        // Without AllText, each value goes through SetObjectValue, which is given
                        // this range. With AllText, the value's ToString text is stored, and a
                        // null value clears the cell.
                        if (!allText)
                            dstSheet.SetObjectValue(rowMin + i, colMin + j, value, out converted, this);
                        else if (value != null)
                            dstSheet.SetText(rowMin + i, colMin + j, value.ToString());
                        else
                            dstSheet.ClearCell(rowMin + i, colMin + j);
                    }
                }
                // Each sheet raises its own change once its values are written.
                dstSheet.RaiseChanged(AlignKind.Align3);
                // dstRows is zero when everything left fit on this sheet, which ends the loop.
                if (dstRows == 0)
                    break;
                // Moving to another worksheet, every worksheet after the first one
                // is named after the first one with a counter.
                dstSheet = (Worksheet2)dstSheet.book.Worksheets.AddAfter(dstSheet);
                CharBuffer b;
                // Candidate names are built in the workbook set's shared addressBuffer from
                // sheet.formatCache followed by " (n)", and n increases until FindSheet finds no
                // sheet with that name.
                do
                {
                    b = dstSheet.book.workbookSet.addressBuffer;
                    b.Assign(ref sheet.formatCache);
                    b.Append(" (");
                    b.AppendNumber(worksheetTitleCounter++);
                    b.Append(')');
                } while (dstSheet.book.FindSheet(b) != null);
                // The name is taken as a string right away, because addressBuffer is shared
                // through the workbook set.
                dstSheet.Name = b.ToString();
                // Added sheets use WrapNoColumnHeaders, not NoColumnHeaders, to decide whether the
                // header row is repeated.
                columnHeaderCount = (flags & SetDataFlags.WrapNoColumnHeaders) != 0 ? 0 : 1;
                // Added sheets start at row 0 while colMin stays as on the first sheet.
                // InsertCells never reaches here, because it cannot be combined with wrapping.
                rowMin = 0;
                rowCount = dstRows;
                dstRows = 0;
                // The same overflow split as on the first sheet. Example: 1100000 remaining rows
                // with a header give rowMax0 1100000, so 51425 rows move on and 1048575 stay below
                // the header.
                rowMax0 = rowMin + rowCount - 1 + columnHeaderCount;
                if (rowMax0 > rowMax)
                {
                    dstRows = rowMax0 - rowMax;
                    rowMax0 = rowMax;
                    rowCount -= dstRows;
                }
            }
        }

        /// <summary>
        /// Delegates entirely to FillRight.
        /// </summary>
        public void CopyRight()
        {
            FillRight();
        }

        /// <summary>
        /// Chooses the shift from the shape: full rows shift up and full columns shift left. A
        /// range that is both full row and full column passes the first test and shifts up; any
        /// other shape throws.
        /// </summary>
        public void Delete()
        {
            if (area.IsFullRow())
                Delete(DeleteShiftDirection.Up);
            else if (area.IsFullColumn())
                Delete(DeleteShiftDirection.Left);
            else
                throw new InvalidOperationException("IRange.Delete must be performed on entire rows, entire columns or an entire worksheet.");
        }

        /// <summary>
        /// Works on one area only. The checks, AutoFilter removal and the shifting deletion happen
        /// in DeleteCells, after which PageState.Value5 is reported on this range.
        /// </summary>
        public void Delete(DeleteShiftDirection shiftDirection)
        {
            MergeCells2();
            CheckSingleArea();
            sheet.Lock();
            DeleteCells(shiftDirection);
            RaiseChange(PageState.Value5);
        }

        /// <summary>
        /// Clips each full-row or full-column area to the worksheet's used range, writing the
        /// result to area for index 0 and into the areas array when one exists. An area that would
        /// become invalid is left unchanged and makes the method return false. Partial areas are
        /// never touched, and the used range is fetched at most once, on the first full area.
        /// </summary>
        internal bool ExpandToMergedAreas()
        {
            bool allValid = true;
            RangeImpl usedRange = null;
            for (int i = 0; i < AreaCount2(); i++)
            {
                Range2 t = GetArea2(i);
                // An area that is both a full row and a full column gets both clips, leaving
                // exactly the used range.
                if (t.IsFullColumn() | t.IsFullRow())
                {
                    if (usedRange == null)
                        usedRange = (RangeImpl)sheet.get_UsedRange();
                    if (t.IsFullColumn())
                        t.ExtendColumns(usedRange.area.FirstRow(), usedRange.area.LastRow());
                    if (t.IsFullRow())
                        t.ExtendRows(usedRange.area.FirstColumn(), usedRange.area.LastColumn());
                    if (t.IsValid())
                    {
                        // Index 0 is mirrored in area, which other methods read directly instead
                        // of the areas array.
                        if (i == 0)
                            area = t;
                        if (GetAreas() != null) 
                            GetAreas()[i] = t;
                    }
                    else
                        allValid = false;
                }
            }
            return allValid;
        }

        /// <summary>
        /// Inserts blank full-width row runs, found in flags by SplitIntoAreas, in the direction
        /// opposite to a delete shift: Up becomes Down and Left becomes Right. Without shift,
        /// full-row ranges insert down and all other ranges insert right.
        /// </summary>
        private void DeleteAreas(ref FlagArray flags, bool shift, DeleteShiftDirection shiftDirection)
        {
            List<Range2> refList = SplitIntoAreas(ref flags);
            InsertShiftDirection repasteShiftDirection;
            if (shift)
                repasteShiftDirection = shiftDirection == DeleteShiftDirection.Up ? InsertShiftDirection.Down : InsertShiftDirection.Right;
            else if (area.IsFullRow())
                repasteShiftDirection = InsertShiftDirection.Down;
            else
                repasteShiftDirection = InsertShiftDirection.Right;
            for (int i = 0; i < refList.Count; i++)
            {
                Range2 r = refList[i];
                // Runs arrive bottom to top, so inserting at a lower run first leaves the row
                // numbers of the runs above it unchanged.
                sheet.InsertShift(r.FirstRow(), r.FirstColumn(), r.LastRow(), r.LastColumn(), repasteShiftDirection);
            }
        }

        /// <summary>
        /// A single-block shift is allowed when the sheet reports no shift restrictions, or when
        /// the range spans whole columns.
        /// </summary>
        private bool CanShiftCells()
        {
            return !sheet.HasShiftRestrictions() || area.IsFullColumn();
        }

        /// <summary>
        /// Collects row runs from bottom to top by calling ScanBackward between area.LastRow and
        /// area.FirstRow, each time resuming one row above the previous run's first row. Every run
        /// spans columns 0 to 16383, whatever the area's columns are. When no run is found, the
        /// area's full row span is returned as one run, so callers always get at least one entry.
        /// </summary>
        private List<Range2> SplitIntoAreas(ref FlagArray flags)
        {
            List<Range2> refList = new List<Range2>();
            for (int first = 0, last = area.LastRow(); sheet.ScanBackward(ref flags, last, area.FirstRow(), ref first, ref last);
                last = first - 1)
                refList.Add(new Range2(first, 0, last, 16383));

            if (refList.Count == 0)
                refList.Add(new Range2(area.FirstRow(), 0, area.LastRow(), 16383));
            return refList;
        }

        /// <summary>
        /// Deletes the area and shifts neighboring cells in shiftDirection. When CanShiftCells
        /// allows it, the area is checked and deleted as one block. Otherwise it is split into
        /// full-width row runs over sheet.CellFlags, every run is checked before any run is
        /// deleted, and the runs are deleted bottom to top.
        /// </summary>
        private void DeleteCells(DeleteShiftDirection shiftDirection)
        {
            // Assign for faster access.
            int row0 = area.FirstRow();
            int col0 = area.FirstColumn();
            int row1 = area.LastRow();
            int col1 = area.LastColumn();
            // templating is true only when the sheet has an Extension whose Affects accepts this
            // range. In the block path the AutoFilter is then removed before the checks; in the
            // split path it is removed after all runs pass them.
            bool templating = sheet.Extension != null && sheet.Extension.Affects(this);
            if (CanShiftCells())
            {
                if (templating)
                    sheet.RemoveAutoFilter(true);
                ShiftCellsForDelete(row0, col0, row1, col1, shiftDirection);
                sheet.DeleteCells(row0, col0, row1, col1, shiftDirection);
                return;
            }
            List<Range2> rangeList = SplitIntoAreas(ref sheet.CellFlags);
            for (int i = 0; i < rangeList.Count; i++)
            {
                Range2 r = rangeList[i];
                ShiftCellsForDelete(r.FirstRow(), r.FirstColumn(), r.LastRow(), r.LastColumn(), shiftDirection);
            }
            if (templating)
                sheet.RemoveAutoFilter(true);
            for (int i = 0; i < rangeList.Count; i++)
            {
                Range2 r = rangeList[i];
                sheet.DeleteCells(r.FirstRow(), r.FirstColumn(), r.LastRow(), r.LastColumn(), shiftDirection);
            }
        }

        /// <summary>
        /// Only validates and moves nothing. For a left shift that does not span all rows, the
        /// cells from c0 to the last column in rows r0..r1 are checked, because they will move. For
        /// an up shift that does not span all columns, rows r0 to the last row in columns c0..c1
        /// are checked. The final check covers the deleted block, and its first and third flags are
        /// true only when no moving region was checked.
        /// </summary>
        private void ShiftCellsForDelete(int r0, int c0, int r1, int c1, DeleteShiftDirection shiftDirection)
        {
            bool single = true;
            switch (shiftDirection)
            {
                case DeleteShiftDirection.Left:
                    if (!MetricsProvider.SpansAllRows(r0, r1))
                    {
                        single = false;
                        sheet.CheckRangeEdit(true, false, true, false, r0, c0, r1, RangeUtil.LastColumn);
                    }
                    break;
                case DeleteShiftDirection.Up:
                    if (!MetricsProvider.SpansAllColumns(c0, c1))
                    {
                        single = false;
                        sheet.CheckRangeEdit(true, false, true, false, r0, c0, RangeUtil.LastRow, c1);
                    }
                    break;
                default:
                    // Only Up and Left are accepted; any other value throws before any check runs.
                    throw new ArgumentOutOfRangeException("Invalid DeleteShiftDirection");
            }
            sheet.CheckRangeEdit(single, false, single, true, r0, c0, r1, c1);
        }

        /// <summary>
        /// srcRef is the range that changes: it becomes the overlap of both when they overlap,
        /// otherwise it shrinks to its start cell. dstRef is only read.
        /// </summary>
        private void ExtendArea(ref Range2 dstRef, ref Range2 srcRef)
        {
            // Example: srcRef A1:C3 with dstRef B2:D4 becomes B2:C3, while srcRef F1:G2 with the
            // same dstRef becomes F1:F1. SearchAndReplace passes the used bounds as dstRef, so
            // each searched area is cut to them.
            if (srcRef.OverlapsRange(dstRef))
            {
                srcRef.IntersectWith(dstRef);
                return;
            }
            srcRef.end = srcRef.start;
        }

        /// <summary>
        /// Scans this range's cells for what, starting after a given cell or at the range's start,
        /// moving by rows or by columns, forward or backward, and wrapping through the areas until
        /// it returns to the first cell tested. With a null replacement it stops at the first
        /// matching cell, writes its position to rowRet and colRet and returns 1. Otherwise it
        /// rewrites every match in each cell, stores the new text and returns the number of
        /// replacements. Empty what, or no area to start from, returns 0.
        /// </summary>
        internal int SearchAndReplace(string what, string replacement, IRange after, FindLookIn lookIn, LookAt lookAt, SearchOrder searchOrder, SearchDirection searchDirection, bool caseSensitive, ref int rowRet, ref int colRet)
        {
            Range2 arrayRange;
            arrayRange = default(Range2);
            CalcEngine workbookSet = sheet.Workbook;
            CalculationEngine engine = workbookSet.calcEngine;
            // Two operand slots are pushed for the pattern and for the text being built;
            // ReleaseAll in the finally block releases the operand stack.
            engine.Context.operands.Push();
            BondFunctions.Operand pattern = engine.Context.operands.GetBarTop();
            engine.Context.operands.Push();
            BondFunctions.Operand result = engine.Context.operands.GetBarTop();
            AreaEnumerator advRange = new AreaEnumerator(this);
            if (what == null || what.Length == 0)
                return 0;
            Range2 r;
            int row0, col0;
            bool searchBackward = false;
            bool incFirstCell = true;
            // A backward search starts at the last cell of the last area and tests it before
            // moving. A forward search starts at the first cell of the first area and moves first,
            // so with no after cell the forward scan reaches that first cell only after wrapping
            // around.
            if (searchDirection == SearchDirection.Previous)
            {
                searchBackward = true;
                incFirstCell = false;
                advRange.Restart();
                if (!advRange.TryGetPrevious(out r))
                    return 0;
                row0 = r.LastRow();
                col0 = r.LastColumn();
            }
            else
            {
                if (!advRange.TryGetNext(out r))
                    return 0;
                row0 = r.FirstRow();
                col0 = r.FirstColumn();
            }
            try
            {
                int found = 0;
                if (after != null)
                {
                    // The after cell becomes the start, and the search steps past it before
                    // testing, so it is examined last. Areas are advanced until one contains it;
                    // if none does, ArgumentException is thrown.
                    row0 = after.Row;
                    col0 = after.Column;
                    incFirstCell = true;
                    while (!r.Contains(row0, col0))
                    {
                        if (searchBackward ? !advRange.TryGetPrevious(out r) : !advRange.TryGetNext(out r))
                            throw new ArgumentException("Find: 'after' is not contained by the range being searched.");
                    }
                }
                advRange.wrapAround = true;
                sheet.RefreshBounds();
                // globalRef holds the used bounds once RefreshBounds has run. Each area is cut to
                // it by ExtendArea, so cells outside the used bounds are not scanned.
                Range2 globalRef = sheet.usedBounds;
                ExtendArea(ref globalRef, ref r);
                // Move to the intersection of the after cell and the current area or the start area
                // if the after cell is not in the area.
                if (row0 < r.FirstRow())
                {
                    // A start clamped onto the area in the direction of travel is already the
                    // first cell to test, so stepping is turned off. For example, a forward search
                    // whose after cell lies above the area begins on the area's first row without
                    // skipping a cell.
                    if (searchDirection == SearchDirection.Next)
                        incFirstCell = false;
                    row0 = r.FirstRow();
                }
                else if (row0 > r.LastRow())
                {
                    if (searchDirection == SearchDirection.Previous)
                        incFirstCell = false;
                    row0 = r.LastRow();
                }
                if (col0 < r.FirstColumn())
                {
                    if (searchDirection == SearchDirection.Next)
                        incFirstCell = false;
                    col0 = r.FirstColumn();
                }
                else if (col0 > r.LastColumn())
                {
                    if (searchDirection == SearchDirection.Previous)
                        incFirstCell = false;
                    col0 = r.LastColumn();
                }
                // pattern holds what as an engine operand, and its text is matched in each cell
                // through the locale's IndexOf.
                pattern.Assign(what);
                // currScanIndex, firstRow and firstCol record the first cell tested. The loop ends
                // when stepping returns to that row and column while advRange.Version() equals the
                // saved value, so the same coordinates met under another version do not stop it.
                int currScanIndex = 0;
                int firstRow = 0;
                int firstCol = 0;
                bool started = false;
                while (true)
                {
                    if (incFirstCell)
                    {
                        if (searchOrder == SearchOrder.ByRows)
                        {
                            if (searchDirection == SearchDirection.Next)
                            {
                                // Move to the next cell, wrapping horizontally and then vertically if necessary, in range.
                                if (++col0 > r.LastColumn())
                                {
                                    // Example by rows in B2:C3: from C2, col0 passes column C, so
                                    // row0 moves to 3 and col0 resets to B, giving B3; from C3 the
                                    // row also passes the area's end and the next area is taken.
                                    if (++row0 > r.LastRow())
                                    {
                                        advRange.TryGetNext(out r);
                                        ExtendArea(ref globalRef, ref r);
                                        row0 = r.FirstRow();
                                    }
                                    col0 = r.FirstColumn();
                                }
                            }
                            else
                            {
                                // Move to the previous cell, wrapping horizontally and then vertically if necessary, in range.
                                if (--col0 < r.FirstColumn())
                                {
                                    if (--row0 < r.FirstRow())
                                    {
                                        advRange.TryGetPrevious(out r);
                                        ExtendArea(ref globalRef, ref r);
                                        row0 = r.LastRow();
                                    }
                                    col0 = r.LastColumn();
                                }
                            }
                        }
                        else
                        {
                            if (searchDirection == SearchDirection.Next)
                            {
                                // Move to the next cell, wrapping vertically and then horizontally if necessary, in range.
                                if (++row0 > r.LastRow())
                                {
                                    if (++col0 > r.LastColumn())
                                    {
                                        advRange.TryGetNext(out r);
                                        ExtendArea(ref globalRef, ref r);
                                        col0 = r.FirstColumn();
                                    }
                                    row0 = r.FirstRow();
                                }
                            }
                            else
                            {
                                // Move to the previous cell, wrapping vertically and then horizontally if necessary, in range.
                                if (--row0 < r.FirstRow())
                                {
                                    if (--col0 < r.FirstColumn())
                                    {
                                        advRange.TryGetPrevious(out r);
                                        ExtendArea(ref globalRef, ref r);
                                        col0 = r.LastColumn();
                                    }
                                    row0 = r.LastRow();
                                }
                            }
                        }
                    }
                    if (started)
                    {
                        if (row0 == firstRow && col0 == firstCol && currScanIndex == advRange.Version())
                            // We are back where we began.
                            break;
                    }
                    else
                    {
                        // Save the location where the search started.
                        currScanIndex = advRange.Version();
                        firstRow = row0;
                        firstCol = col0;
                        started = true;
                    }
                    int startPos = 0;
                    int foundBefore = found;
                    // The cell's block kind decides whether it is searched; empty cells are
                    // skipped without reading any text.
                    Calculation2 column = sheet.ColumnAt(col0);
                    int cellIndex = column.FindIndex(row0);
                    Calculation2.BlockKind cellType = sheet.ColumnAt(col0).GetKind(row0, cellIndex);
                    if (cellType != Calculation2.BlockKind.Empty)
                    {
                        CharBuffer bufStrValue = CharBuffer.EmptyText;
                        // The inner loop handles repeated matches in one cell. The first pass
                        // reads the formula text or the value text, and each later pass searches
                        // the text built so far, starting just after the last inserted
                        // replacement.
                        bool firstPass = true;
                        bool isArrayFormula = false;
                        bool matchedCell = false;
                        while (true)
                        {
                            if (firstPass)
                            {
                                if (lookIn == FindLookIn.Formulas)
                                    sheet.GetFormulaText(row0, col0, false, out bufStrValue);
                                else
                                    sheet.TryGetValue2(row0, col0, out bufStrValue);
                            }
                            int matchEnd = 0;
                            int matchStart = sheet.GetLocale().IndexOf(ref bufStrValue, startPos, out matchEnd, ref pattern.text, 0, caseSensitive);
                            // Part accepts a match anywhere; otherwise the match must start at 0
                            // and end at the text's length. A failed test ends work on this cell
                            // but keeps any replacements already made in it.
                            if (lookAt == LookAt.Part ? matchStart < 0 : matchStart != 0 || matchEnd != bufStrValue.Length())
                                break;
                            // Find mode: the first matching cell ends the whole search.
                            if (replacement == null)
                            {
                                matchedCell = true;
                                break;
                            }
                            if (firstPass)
                            {
                                // The array and protection checks run once per cell, on its first
                                // match only.
                                if (cellType == Calculation2.BlockKind.Formula)
                                {
                                    BondFunctions.Expression expression = column.GetFormula(row0);
                                    // The assignment inside the condition also records
                                    // isArrayFormula, which later sends the write through
                                    // SetFormulaRange over the whole array range.
                                    if (isArrayFormula = expression.IsVolatileLeaf())
                                    {
                                        arrayRange = expression.GetArrayRange();
                                        // Array formulas are only replaced at their first cell.
                                        if (row0 != arrayRange.FirstRow() || col0 != arrayRange.FirstColumn())
                                            break;
                                    }
                                }
                                // On a protected sheet, the cell is skipped when it is locked, or,
                                // for an array formula, when any cell in its range is locked.
                                if (sheet.ProtectContents)
                                {
                                    if (isArrayFormula
                                        ? sheet.HasLockedCells(arrayRange.FirstRow(), arrayRange.FirstColumn(), arrayRange.LastRow(), arrayRange.LastColumn())
                                        : sheet.GetCell(row0, col0).IsLocked())
                                        break;
                                }
                            }
                            // A replacement that would make the text longer than 65535 characters
                            // stops work on this cell.
                            if (bufStrValue.Length() - (matchEnd - matchStart) + replacement.Length > 65535)
                                break;
                            // Replace the content.
                            result.text.SetSpan(ref bufStrValue, 0, matchStart);
                            result.text.Append(replacement);
                            result.text.AppendFrom(ref bufStrValue, matchEnd, bufStrValue.Length() - matchEnd);
                            found++;
                            // When the match reaches the end of the text, nothing is left to
                            // search in this cell.
                            if (matchEnd >= bufStrValue.Length())
                                break;
                            startPos = matchEnd + (replacement.Length - (matchEnd - matchStart));
                            // The new text is copied into refBuffer before the next pass, because
                            // SetSpan overwrites result.text on that pass.
                            workbookSet.refBuffer.Assign(ref result.text);
                            bufStrValue = workbookSet.refBuffer;
                            firstPass = false;
                        }
                        if (matchedCell)
                        {
                            rowRet = row0;
                            colRet = col0;
                            return 1;
                        }
                        // Only cells with at least one replacement are written. The text is parsed
                        // as cell input in the workbook set's reference style, so a replacement
                        // that yields an invalid formula throws ArgumentException naming the cell.
                        if (foundBefore != found)
                        {
                            workbookSet.PrepareCell(sheet, row0, col0);
                            if (!isArrayFormula)
                            {
                                bool valid;
                                if (!sheet.ParseAndSetText(row0, col0, result.text.ToString(), workbookSet.GetReferenceStyle(), out valid, false))
                                    throw new ArgumentException("Invalid formula at " + GetWorkbookSet().GetAddress(row0, col0) + ".");
                                sheet.MarkCellChanged(row0, col0, true);
                            }
                            else
                            {
                                if (!sheet.SetFormulaRange(arrayRange.FirstRow(), arrayRange.FirstColumn(), arrayRange.LastRow(), arrayRange.LastColumn(), result.text.ToString()))
                                    throw new ArgumentException("Invalid array formula at " + GetWorkbookSet().GetAddress(row0, col0) + ".");
                                sheet.MarkRangeChanged(arrayRange.FirstRow(), arrayRange.FirstColumn(), arrayRange.LastRow(), arrayRange.LastColumn(), true);
                            }
                        }
                    }
                    // After the first cell, every later step moves before testing.
                    incFirstCell = true;
                }
                // Reached only after the scan returns to its starting cell. In replace mode the
                // count is of single replacements, not of cells.
                return found;
            }
            finally
            {
                engine.Context.operands.ReleaseAll();
            }
        }

        /// <summary>
        /// Runs SearchAndReplace in find mode and wraps the reported cell in a new single-cell
        /// RangeImpl, or returns null when nothing matched.
        /// </summary>
        public IRange Find(string what, IRange after, FindLookIn lookIn, LookAt lookAt, SearchOrder searchOrder, SearchDirection searchDirection, bool caseSensitive)
        {
            MergeCells2();
            int row = 0, col = 0;
            if (SearchAndReplace(what, null, after, lookIn, lookAt, searchOrder, searchDirection, caseSensitive, ref row, ref col) != 0)
                return new RangeImpl(sheet, row, col);
            return null;
        }

        /// <summary>
        /// Replaces across the whole range, always forward from its start and always in formula
        /// text. A null replacement becomes empty text, so SearchAndReplace stays in replace mode
        /// and deletes matches rather than stopping at the first one.
        /// </summary>
        public int Replace(string what, string replacement, LookAt lookAt, SearchOrder searchOrder, bool caseSensitive)
        {
            MergeCells2();
            int row = 0, col = 0;
            if (replacement == null)
                replacement = "";
            return SearchAndReplace(what, replacement, null, FindLookIn.Formulas, lookAt, searchOrder, SearchDirection.Next, caseSensitive, ref row, ref col);
        }

        /// <summary>
        /// Reads the number in the first area's top-left cell only. value starts at 0.0 and is
        /// passed by ref, so 0.0 is returned unless TryGetNumber writes it.
        /// </summary>
        internal double GetNumericValue()
        {
            double value = 0.0;
            sheet.ColumnAt(area.FirstColumn()).TryGetNumber(area.FirstRow(), ref value, false);
            return value;
        }

        /// <summary>
        /// Looks only at the top-left cell of the first area.
        /// </summary>
        internal bool HasContent()
        {
            return sheet.ColumnAt(area.FirstColumn()).HasFormulaResult(area.FirstRow());
        }

        /// <summary>
        /// Builds address text for every area in the workbook's shared refBuffer, joined by the
        /// locale's list separator, with each address prefixed by the worksheet reference when
        /// external is true. Relative parts are measured from the top-left cell of relativeTo when
        /// it is a RangeImpl, and from row 0, column 0 otherwise. Returns "#InvalidIRange!" when
        /// the sheet has no workbook.
        /// </summary>
        public string GetAddress(bool rowAbsolute, bool colAbsolute, ReferenceStyle referenceStyle, bool external, IRange relativeTo)
        {
            MergeCells2();
            CalcEngine fmt = sheet.Workbook;
            if (fmt == null)
                return "#InvalidIRange!";
            CharBuffer bufStr = fmt.refBuffer;
            bufStr.SetLength(0);
            int relRow0 = 0, relCol0 = 0;
            if (relativeTo is RangeImpl)
            {
                RangeImpl rangeInstance = (RangeImpl)relativeTo;
                relRow0 = rangeInstance.area.FirstRow();
                relCol0 = rangeInstance.area.FirstColumn();
            }
            int index = 0;
            Range2[] list = GetAreas();
            while (true)
            {
                if (external)
                    fmt.WriteWorksheetAddress(sheet, true, ref bufStr);
                // Index 0 always uses area, and later indexes use the areas array; with a null
                // array only one address is written.
                fmt.WriteAddress(index == 0 ? area : list[index], relRow0, relCol0, rowAbsolute, colAbsolute,
                    rowAbsolute, colAbsolute, false, referenceStyle, ref bufStr);
                if (list == null)
                    break;
                if (++index == list.Length)
                    break;
                bufStr.Append(fmt.GetLocale().ListSeparator());
            }
            // bufStr was passed by ref to the writers and may have been replaced, so the shared
            // field is updated before the text is taken.
            fmt.refBuffer = bufStr;
            return bufStr.ToString();
        }

        /// <summary>
        /// Returns this instance for a plain single-area range. When Mode() is not None, or when
        /// there are several areas, it returns a new RangeImpl for the requested area.
        /// </summary>
        public IRange GetArea(int index)
        {
            int count = AreaCount2();
            if (index < 0 || index >= count)
                throw new IndexOutOfRangeException();
            if (count == 1 && Mode() == EntireFlags.None)
                return this;
            return new RangeImpl(sheet, GetArea2(index));
        }

        /// <summary>
        /// Gets a Characters object for the characters specified by start and length.
        /// </summary>
        public ICharacters GetCharacters(int start, int length)
        {
            // The span must be non-empty, start at 0 or later and end at or before 32767; for
            // example start 32760 with length 8 throws.
            if (start < 0 || length <= 0 || start + length > 32767)
                throw new ArgumentException("Invalid character range");
            // Only a single cell can supply characters; any larger range throws
            // InvalidOperationException.
            if (IsSingleCell())
                return new CellFormat.CellCharacters(this, start, length);
            else
                throw new InvalidOperationException();
        }

        /// <summary>
        /// Builds one DataTable per area, in area order, each through ToDataTable with the same
        /// flags.
        /// </summary>
        public DataSet GetDataSet(GetDataFlags flags)
        {
            MergeCells2();
            DataSet dataSet = new DataSet();
            for (int i = 0; i < AreaCount2(); i++)
                dataSet.Tables.Add(ToDataTable(i, flags));
            return dataSet;
        }

        /// <summary>
        /// Only the first area is converted.
        /// </summary>
        public DataTable GetDataTable(GetDataFlags flags)
        {
            MergeCells2();
            return ToDataTable(0, flags);
        }

        public IEnumerator GetEnumerator()
        {
            return new RangeEnumerator(this);
        }

        /// <summary>
        /// Runs the seek synchronously, aiming this range at goal by varying changingCell, and
        /// returns EpsilonReached once it finishes.
        /// </summary>
        public bool GoalSeek(double goal, IRange changingCell)
        {
            GoalSeekerBase goalSeeker = new GoalSeekerBase(this, goal, changingCell, new GoalSeekerBase.SeekIterator());
            goalSeeker.CalculateSynchronously();
            return goalSeeker.EpsilonReached;
        }

        /// <summary>
        /// Grouping sets outline level 1 on this range through SetOutlineLevel.
        /// </summary>
        public void Group()
        {
            MergeCells2();
            SetOutlineLevel(1);
        }

        /// <summary>
        /// Chooses the direction from the shape: full columns insert to the right and full rows
        /// insert down. A range that is both full row and full column matches neither branch and
        /// throws, as does a partial range.
        /// </summary>
        public void Insert()
        {
            if (area.IsFullColumn())
            {
                if (!area.IsFullRow())
                {
                    Insert(InsertShiftDirection.Right);
                    return;
                }
            }
            else if (area.IsFullRow())
            {
                Insert(InsertShiftDirection.Down);
                return;
            }
            throw new InvalidOperationException("IRange.Insert must be performed on entire rows or entire columns.");
        }

        /// <summary>
        /// Always throws. Insert calls it for a partial range while hasHyperlinks is set.
        /// </summary>
        private void ThrowIfFiltered()
        {
            throw new InvalidOperationException("Unable to perform operation on filtered rows.");
        }

        /// <summary>
        /// Inserts blank cells over this single area and pushes existing cells right or down. The
        /// area field is stretched to the sheet's edge for GetCellState and may be shortened for
        /// counted rows. The finally block restores the caller's area even when a check throws.
        /// Before shifting, CanInsertCells checks the cells that would be pushed past the edge, and
        /// a false answer throws.
        /// </summary>
        public void Insert(InsertShiftDirection shiftDirection)
        {
            MergeCells2();
            CheckSingleArea();
            sheet.Lock();
            bool fits;
            Range2 saved = area;
            try
            {
                switch (shiftDirection)
                {
                    case InsertShiftDirection.Right:
                        if (sheet.hasHyperlinks && !area.IsFullColumn())
                            ThrowIfFiltered();
                        // The area is stretched to the last column so GetCellState covers every
                        // cell that will move, then its last column is put back.
                        area.LastColumn(16383);
                        GetCellState(true, false, true, false);
                        area.LastColumn(saved.LastColumn());
                        // The tested block is the last area.ColumnCount() columns in the area's
                        // rows; for example a 3-column insert tests columns 16381 to 16383.
                        fits = sheet.CanInsertCells(area.FirstRow(), 16384 - area.ColumnCount(), area.LastRow(), 16383);
                        break;
                    case InsertShiftDirection.Down:
                        // While hasHyperlinks is set only full-row inserts are allowed, and the
                        // inserted height is cut to the CountVisibleRows result when that is
                        // positive.
                        if (sheet.hasHyperlinks)
                        {
                            if (!area.IsFullRow())
                                ThrowIfFiltered();
                            // Example: rows 10 to 14 with 3 counted rows shrink the insert to rows
                            // 10 to 12.
                            int visible = sheet.CountVisibleRows(area.FirstRow(), area.LastRow());
                            if (visible > 0)
                                area.LastRow(area.FirstRow() + visible - 1);
                        }
                        int lastRow = area.LastRow();
                        // Same stretch as the Right case, here down to the last row, with the last
                        // row restored right after GetCellState.
                        area.LastRow(1048575);
                        GetCellState(true, false, true, false);
                        area.LastRow(lastRow);
                        // The tested block is the last area.RowCount() rows in the area's columns;
                        // for example inserting 5 rows tests rows 1048571 to 1048575.
                        fits = sheet.CanInsertCells(1048576 - area.RowCount(), area.FirstColumn(), 1048575, area.LastColumn());
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("Invalid InsertShiftDirection");
                }
                if (!fits)
                    throw new InvalidOperationException("Insert would force values beyond worksheet bounds.");
                // Uses area as it may have been shortened above. RaiseChange runs before the
                // finally block restores area.
                sheet.InsertShift(area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn(), shiftDirection);
                RaiseChange(PageState.Value4);
            }
            finally
            {
                area = saved;
            }
        }

        #endregion
    }
}
