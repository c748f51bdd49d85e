/*
 * Clears, copies and checks cell ranges on a worksheet. The sheet stores cells in per-column
 * calculation contexts (Columns2) and formats in three layers: column defaults (DefaultFormat),
 * row formats (CellValues) and per-column cell stores (columns). CheckRangeEdit enforces
 * protection and merge rules and can install column update handlers before an edit. The clear
 * paths (ClearCellRange, ClearFormats) and copy paths (CopyCells, CopyTiled, CopyColumnCells,
 * CopyFormats) feed into PasteSpecialHelper or the column contexts. Row-flag runs in CellFlags
 * drive autofit refresh and shape notifications. Teardown runs through ReleaseResources,
 * ClearSheetContents and ResetToDefaults, and CopyFrom clones a whole sheet under a unique " (n)"
 * name.
 */
using System;
using SpreadsheetGear;

internal partial class Worksheet2 : WorksheetBase, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, IWorksheetExtras, SpreadsheetGear.ITab, IEqualityKey<Worksheet2>
{
    /// <summary>
    /// Walks the CellFlags runs from row up to lastRow and autofits each run whose flags share no
    /// bit with the mask 296. The second argument is clipped to lastRow, while the third is the
    /// run's real end. With runs 0–9 and 10–49 and lastRow 20, the calls are AutoFitRows(0, 9, 9)
    /// and then AutoFitRows(10, 20, 49). Nothing happens while isDrawingUpdating is set. Because
    /// the loop is do-while, it runs once even if row is past lastRow.
    /// </summary>
    internal void RefreshRows(int row, int lastRow)
    {
        if (!isDrawingUpdating)
        {
            do
            {
                int runStart;
                int runEnd;
                int runFlags;
                CellFlags.GetRun(row, out runStart, out runEnd, out runFlags);
                if ((runFlags & 296) == 0)
                {
                    AutoFitRows(row, Math.Min(lastRow, runEnd), runEnd);
                }
                // Moves forward one run at a time, so the loop ends only because GetRun reports a
                // runEnd that is not before row.
                row = runEnd + 1;
            }
            while (row <= lastRow);
        }
    }

    /// <summary>
    /// Only the first MergeAreaCount entries of MergeAreas are tested, and entries past that count
    /// are ignored. The first overlap found throws.
    /// </summary>
    internal void ThrowIfMergedCells(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        Range2[] areas = MergeAreas;
        for (int count = MergeAreaCount, i = 0; i < count; i++)
        {
            if (areas[i].OverlapsBox(firstRow, firstColumn, lastRow, lastColumn))
            {
                throw new InvalidOperationException("Unable to perform operation on merged cells.");
            }
        }
    }

    /// <summary>
    /// Returns true only when the column-default store's default and every stored item are the same
    /// CellRecord reference as format. A store with no items and a matching default returns true.
    /// </summary>
    internal bool IsUniformFormat(CellRecord format)
    {
        if (DefaultFormat.GetDefault() != format)
        {
            return false;
        }
        for (int i = 0; i < DefaultFormat.GetCount(); i++)
        {
            // Items are reached through GetItemIndex, so the loop visits the stored entries in the
            // store's own index order, not by column number.
            if (DefaultFormat.GetItems()[DefaultFormat.GetItemIndex(i)].GetValue() != format)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Scans each column from firstRow. ClampToMaxExtent moves row forward, so each extent it
    /// reports is tested once rather than every row. Returns true on the first locked cell found.
    /// </summary>
    internal bool ContainsLockedCells(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        int row;
        for (int column = firstColumn; column <= lastColumn; column++)
        {
            row = firstRow;
            do
            {
                if (GetCell(row, column).IsLocked())
                {
                    return true;
                }
                ClampToMaxExtent(ref row, column);
            }
            while (row <= lastRow);
        }
        return false;
    }

    /// <summary>
    /// Checks an edit of the box and reports how it meets merged cells. If checkProtection is set
    /// and ProtectContents is on, it throws when any cell in the box is locked. With checkMerges,
    /// any overlapping merge sets Second. An overlapping merge that fails Intersects throws. A
    /// merge whose bounds equal the box exactly also sets First. Finally it may install update
    /// handlers on the affected columns.
    /// </summary>
    internal CopyFlags CheckRangeEdit(bool updateHandlers, bool resetHandlers, bool checkMerges, bool checkProtection, int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        // The guard holds the box so that its Validate method, bound as the handler below, works
        // against these same bounds.
        ArrayRangeGuard guard = new ArrayRangeGuard();
        guard.FirstRow = firstRow;
        guard.FirstColumn = firstColumn;
        guard.LastRow = lastRow;
        guard.LastColumn = lastColumn;
        CopyFlags result = 0;
        // The locked-cell scan runs only after the cheaper flag checks pass, so it is skipped when
        // protection is off or not requested.
        if (checkProtection && ((SpreadsheetGear.IWorksheet)this).ProtectContents && ContainsLockedCells(guard.FirstRow, guard.FirstColumn, guard.LastRow, guard.LastColumn))
        {
            throw new InvalidOperationException(GetLocale().ProtectedCellMessage);
        }
        if (checkMerges)
        {
            Range2[] areas = MergeAreas;
            int count = MergeAreaCount;
            for (int i = 0; i < count; i++)
            {
                if (areas[i].OverlapsBox(guard.FirstRow, guard.FirstColumn, guard.LastRow, guard.LastColumn))
                {
                    result |= CopyFlags.Second;
                    if (!areas[i].Intersects(guard.FirstRow, guard.FirstColumn, guard.LastRow, guard.LastColumn))
                    {
                        throw new InvalidOperationException("Operation is not valid for a partial merged cell.");
                    }
                    if (areas[i].EqualsBounds(guard.FirstRow, guard.FirstColumn, guard.LastRow, guard.LastColumn))
                    {
                        result |= CopyFlags.First;
                    }
                }
            }
        }
        // These are non-short-circuit operators on plain bools, so the result matches || and &&.
        // Handlers are installed only when one of the two flags is requested and the sheet has
        // conditional formats or deferred layout.
        if ((updateHandlers | resetHandlers) & (hasConditionalFormats || isLayoutDeferred))
        {
            // Columns at or past Columns2.Length have no context, so the range is clamped. If
            // FirstColumn is already past the end, nothing is installed.
            int lastIndex = Math.Min(guard.LastColumn, Columns2.Length - 1);
            int column = guard.FirstColumn;
            if (column <= lastIndex)
            {
                // The reset path gives every column in range the defaultCellStyle handler over the
                // full row span.
                if (resetHandlers)
                {
                    for (int index = column; index <= lastIndex; index++)
                    {
                        SetHandler(Columns2[index], guard.FirstRow, guard.LastRow);
                    }
                }
                else
                {
                    // Otherwise guard.Validate goes only on the box's edges. Take rows 5–9 and
                    // columns 2–4: columns 2 and 4 get rows 5–9, and column 3 gets only rows 5 and
                    // 9.
                    ItemUpdateHandler handler = new ItemUpdateHandler(guard.Validate);
                    // When the box starts at column 0, the first column does not get a full-height
                    // handler and is handled as an interior column.
                    if (column != 0)
                    {
                        SetHandler(Columns2[column], guard.FirstRow, guard.LastRow, handler);
                        column++;
                    }
                    // The last column gets full height only if it is the box's real last column
                    // (not clamped) and lies below 16383. Otherwise it is handled as an interior
                    // column.
                    if (column <= lastIndex && lastIndex == guard.LastColumn && lastIndex < 16383)
                    {
                        SetHandler(Columns2[lastIndex], guard.FirstRow, guard.LastRow, handler);
                        lastIndex--;
                    }
                    for (int inner = column; inner <= lastIndex; inner++)
                    {
                        Calculation2 context = Columns2[inner];
                        SetHandler(context, guard.FirstRow, guard.FirstRow, handler);
                        // A single-row box gets just one handler per interior column, not two on
                        // the same row.
                        if (guard.LastRow > guard.FirstRow)
                        {
                            SetHandler(context, guard.LastRow, guard.LastRow, handler);
                        }
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Throws whenever cell.HasValueAt(info) reports true for the given engine.
    /// </summary>
    private static void ThrowIfArrayFormula(CalcEngine info, ref ValueSink cell)
    {
        if (cell.HasValueAt(info))
        {
            throw new InvalidOperationException("Operation is invalid for array formulas or data tables.");
        }
    }

    /// <summary>
    /// This overload installs the shared defaultCellStyle handler. The one below installs a
    /// caller-supplied handler.
    /// </summary>
    private static void SetHandler(Calculation2 context, int firstRow, int lastRow)
    {
        context.SetUpdateHandler(firstRow, lastRow, defaultCellStyle);
    }

    private static void SetHandler(Calculation2 context, int firstRow, int lastRow, ItemUpdateHandler handler)
    {
        context.SetUpdateHandler(firstRow, lastRow, handler);
    }

    internal void ThrowIfOtherWorkbook(SpreadsheetGear.ISheet sheet, string operation)
    {
        // Compares by reference against this sheet's WorkbookContext2. The message starts with the
        // caller's operation name.
        if (sheet.Workbook != WorkbookContext2)
        {
            throw new InvalidOperationException(operation + " cannot be performed on multiple workbooks.");
        }
    }

    /// <summary>
    /// Clears one cell only when its column has a context and that context reports a cell at row.
    /// Only then is the column flag reset. A column past Columns2.Length is ignored.
    /// </summary>
    internal void ClearCell(int row, int column)
    {
        if (column < Columns2.Length)
        {
            Calculation2 context = Columns2[column];
            if (context.HasCell(row))
            {
                context.ClearCells(row, 1, true);
                SetColumnFlag(column, false);
            }
        }
    }

    /// <summary>
    /// Clears values over the full grid (rows 0–1048575, columns 0–16383) before clearing formats.
    /// It then drops comments, hyperlinks, any autofilter, registered disposables and shapes.
    /// </summary>
    internal void ReleaseResources()
    {
        ClearCellRange(0, 0, 1048575, 16383, true);
        ClearFormats(0, 0, 1048575, 16383, true, true, true, true, true);
        Comments.Clear();
        Hyperlinks.ReleaseAll(this);
        if (Extension != null)
        {
            RemoveAutoFilter(false);
        }
        DisposeItems();
        if (ShapeCollection != null)
        {
            ShapeCollection.Release(false);
            // Nulling the collection after Release means later calls skip it.
            ShapeCollection = null;
        }
    }

    internal void ResetShapeState()
    {
        if (ShapeCollection != null)
        {
            ShapeCollection = null;
        }
    }

    internal bool IsDisposed()
    {
        // A sheet with no WorkbookContext2 counts as disposed. IsAttached below is the exact
        // inverse.
        return WorkbookContext2 == null;
    }

    /// <summary>
    /// Drops all per-sheet state. Comments and Hyperlinks get fresh objects bound to this sheet,
    /// value-type stores are set to default, references are nulled, and Release() runs last.
    /// </summary>
    internal void ResetToDefaults()
    {
        lastFormulaIndex = -1;
        columnInfoCache = null;
        columns = null;
        flags = default(FlagArray);
        ProtectionOptions = default(FlagArray);
        DefaultFormat = default(ColumnStore);
        Comments = new RowLinks(this);
        Hyperlinks = new ColumnLinks(this);
        PrintSetup = null;
        MergeAreas = null;
        version = 0L;
        formatCache = CharBuffer.EmptyText;
        DisplayOptions = null;
        CellFlags = default(FlagArray);
        CellLevels = default(FlagArray);
        CellValues = default(ColumnStore);
        Scenarios = CharBuffer.EmptyText;
        PrintHeaderFooter = null;
        CellGrid = null;
        cellsRange = null;
        namesCollection = null;
        ShapeCollection = null;
        sheetView = null;
        commentSet = null;
        cachedPrintArea = null;
        Release();
    }

    /// <summary>
    /// Does nothing while isCalculating is set. For a row carrying SpecialFlag with a pending
    /// manager, it clears the masked flag bits and activates the row, but only if the cell needs
    /// measuring or is multi-line. Otherwise the flag stays set. With no manager, the bits are
    /// cleared and nobody is notified.
    /// </summary>
    internal void RefreshCellShapes(int row, int column)
    {
        if (!isCalculating)
        {
            RowFlags rowFlags = (RowFlags)CellFlags.GetFlags(row);
            if ((rowFlags & RowFlags.SpecialFlag) != 0)
            {
                IWorkbookEventSink events = Workbook.GetPendingManager();
                if (events != null)
                {
                    CellRecord cell = GetCell(row, column);
                    if (cell.NeedsMeasure() || cell.IsMultiLine())
                    {
                        // The mask 65279 keeps every flag bit except those it excludes, so other
                        // row flags survive.
                        CellFlags.SetFlags(row, (ushort)rowFlags & 65279);
                        events.ActivateCell(this, row, row);
                        return;
                    }
                }
                else
                {
                    CellFlags.SetFlags(row, (ushort)rowFlags & 65279);
                }
            }
        }
    }

    /// <summary>
    /// Clears the masked flag bits on every SpecialFlag run in row..lastRow and tracks the lowest
    /// and highest rows touched. It then sends one ActivateCell over that whole span. With special
    /// runs 3–5 and 10–12 in 0–20, it activates 3..12 once, unflagged rows between included. The
    /// starting values 1048576 and -1 mean nothing was found, and no notification is sent.
    /// </summary>
    internal void NotifyShapeRows(int row, int lastRow)
    {
        int minRow = 1048576;
        int maxRow = -1;
        do
        {
            int runStart;
            int runEnd;
            int runFlags;
            CellFlags.GetRun(row, out runStart, out runEnd, out runFlags);
            RowFlags rowFlags = (RowFlags)runFlags;
            if ((rowFlags & RowFlags.SpecialFlag) != 0)
            {
                if (runEnd > lastRow)
                {
                    runEnd = lastRow;
                }
                // SetFlags starts at row, not runStart, so on the first pass any part of the run
                // before the requested row is left as it was.
                CellFlags.SetFlags(row, runEnd, (ushort)rowFlags & 65279);
                if (minRow > row)
                {
                    minRow = row;
                }
                if (maxRow < runEnd)
                {
                    maxRow = runEnd;
                }
            }
            row = runEnd + 1;
        }
        while (row <= lastRow);
        if (minRow <= maxRow)
        {
            IWorkbookEventSink events = Workbook.GetPendingManager();
            if (events != null)
            {
                events.ActivateCell(this, minRow, maxRow);
            }
        }
    }

    /// <summary>
    /// Clears cell contents in the box. When clearStored is set, pivot-table data in the box is
    /// cleared first. The range flag is reset for the full requested column span before the span is
    /// clamped to existing contexts. Each column then clears lastRow - firstRow + 1 rows, so rows
    /// 2–4 give ClearCells(2, 3, true).
    /// </summary>
    internal void ClearCellRange(int firstRow, int firstColumn, int lastRow, int lastColumn, bool clearStored)
    {
        if (clearStored)
        {
            PivotTables.ClearRange(firstRow, firstColumn, lastRow, lastColumn);
        }
        SetRangeFlag(firstColumn, lastColumn, false);
        Calculation2[] contexts = Columns2;
        if (lastColumn >= contexts.Length)
        {
            lastColumn = contexts.Length - 1;
        }
        for (int column = firstColumn; column <= lastColumn; column++)
        {
            contexts[column].ClearCells(firstRow, lastRow - firstRow + 1, true);
        }
    }

    /// <summary>
    /// Does nothing when the sheet has no shape collection.
    /// </summary>
    internal void RemoveShapesInRange(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        DrawingContainer.ShapeImpl.ShapeCollection shapes = ShapeCollection;
        if (shapes != null)
        {
            shapes.RemoveInRange(firstRow, firstColumn, lastRow, lastColumn);
        }
    }

    internal void RemoveCommentRange(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        Comments.RemoveRange(firstRow, firstColumn, lastRow, lastColumn);
    }

    /// <summary>
    /// Delegates to Comments.Reset, not to any range-specific clearing.
    /// </summary>
    internal void ClearDirtyRanges()
    {
        Comments.Reset();
    }

    internal void RemoveComments(RangeImpl range)
    {
        Comments.Remove(range);
    }

    /// <summary>
    /// Forwards the box to Hyperlinks.ApplyCellShift.
    /// </summary>
    internal void ApplyValidationShift(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        Hyperlinks.ApplyCellShift(firstRow, firstColumn, lastRow, lastColumn);
    }

    /// <summary>
    /// Resets formats in the box across the three format layers. The target style is null when
    /// clearToNull is set, and otherwise the workbook's normal style. At each layer it records
    /// whether that layer may still differ from the target style, so lower layers know whether they
    /// must store the style explicitly to override it.
    /// </summary>
    internal void ClearFormats(int firstRow, int firstColumn, int lastRow, int lastColumn, bool resetRows, bool resetColumns, bool resetCells, bool clearToNull, bool removeMerges)
    {
        if (removeMerges)
        {
            RemoveMergesWithin(firstRow, firstColumn, lastRow, lastColumn);
        }
        // Shapes on the affected rows are notified before any format layer changes.
        NotifyShapeRows(firstRow, lastRow);
        bool columnsChanged = false;
        CellRecord style = clearToNull ? null : WorkbookContext2.GetNormalStyle();
        if (resetColumns)
        {
            // A full-width reset rebuilds the whole column store and makes style its default.
            if (firstColumn == 0 && lastColumn == 16383)
            {
                DefaultFormat.Clear();
                DefaultFormat.SetDefault(style);
            }
            else if (DefaultFormat.GetDefault() == style)
            {
                DefaultFormat.ClearRange(firstColumn, lastColumn);
            }
            else
            {
                columnsChanged = true;
                DefaultFormat.SetRange(firstColumn, lastColumn, style);
            }
        }
        else
        {
            // When columns are not reset, they count as changed if any column in range has its own
            // format, or if the default is non-null and differs from the normal style.
            columnsChanged = !DefaultFormat.IsRangeEmpty(firstColumn, lastColumn) || (DefaultFormat.GetDefault() != null && DefaultFormat.GetDefault() != WorkbookContext2.GetNormalStyle());
        }
        bool rowsChanged = false;
        if (resetRows)
        {
            // Rows store style explicitly only when the column layer may differ. Otherwise
            // clearing is enough, because rows then inherit the right value.
            if (!columnsChanged)
            {
                CellValues.ClearRange(firstRow, lastRow);
            }
            else
            {
                rowsChanged = true;
                CellValues.SetRange(firstRow, lastRow, style);
            }
        }
        else
        {
            // When rows are not reset, any row format inside the range counts as a change.
            rowsChanged = !CellValues.IsRangeEmpty(firstRow, lastRow);
        }
        // Simple path: if cells are not being reset, or neither upper layer differs, the per-cell
        // entries are just cleared in the existing column stores, clamped to columns.Length.
        if (!resetCells || !(rowsChanged || columnsChanged))
        {
            if (lastColumn >= columns.Length)
            {
                lastColumn = columns.Length - 1;
            }
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                columns[column].ClearRange(firstRow, lastRow);
            }
        }
        else
        {
            // Otherwise each column is cleared and then overwritten with style wherever the
            // inherited format would differ. EnsureColumnStore creates the column's store before
            // the first write.
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                if (column < columns.Length)
                {
                    columns[column].ClearRange(firstRow, lastRow);
                }
                if (rowsChanged)
                {
                    int row = firstRow;
                    do
                    {
                        CellRecord cell = GetCell(row, column);
                        // runLimit is the exclusive end of the CellValues run, clipped to lastRow
                        // + 1. SetRange therefore covers row..runLimit - 1, and the loop takes one
                        // step per row run, not per row.
                        int runLimit = Math.Min(CellValues.GetRunLimit(row), lastRow + 1);
                        if (cell != style)
                        {
                            EnsureColumnStore(column);
                            columns[column].SetRange(row, runLimit - 1, style);
                        }
                        row = runLimit;
                    }
                    while (row <= lastRow);
                }
                else if (!resetRows && DefaultFormat.GetValue(column) != style)
                {
                    EnsureColumnStore(column);
                    columns[column].SetRange(firstRow, lastRow, style);
                }
            }
        }
    }

    /// <summary>
    /// Removes every merge area that intersects the box by compacting in place. At the first hit,
    /// later areas that do not intersect shift down and the count shrinks. For [A, B, C, D] with B
    /// and D hit, the result is [A, C] with count 2, in the same order. Slots past the new count
    /// are not cleared.
    /// </summary>
    internal void RemoveMergesWithin(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        for (int index = 0; index < MergeAreaCount; index++)
        {
            if (MergeAreas[index].Intersects(firstRow, firstColumn, lastRow, lastColumn))
            {
                int kept = index;
                while ((index = index + 1) < MergeAreaCount)
                {
                    if (!MergeAreas[index].Intersects(firstRow, firstColumn, lastRow, lastColumn))
                    {
                        MergeAreas[kept++] = MergeAreas[index];
                    }
                }
                MergeAreaCount = kept;
            }
        }
    }

    /// <summary>
    /// Performs only the pivot-table clearing step that ClearCellRange does when clearStored is
    /// set.
    /// </summary>
    internal void ClearStoredFormats(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        PivotTables.ClearRange(firstRow, firstColumn, lastRow, lastColumn);
    }

    internal void DisposeItems()
    {
        if (disposableItems != null)
        {
            // Keeps disposing the first entry until the list is empty. The loop ends only if each
            // Dispose removes its own entry from disposableItems.
            while (disposableItems.Count != 0)
            {
                disposableItems.First.Value.Dispose();
            }
        }
    }

    /// <summary>
    /// Sets isCalculating first, which makes RefreshCellShapes do nothing during teardown. The flag
    /// is not reset here. Each column context is detached before the array is swapped for the
    /// shared empty one, and ResetToDefaults runs last.
    /// </summary>
    internal void ClearSheetContents()
    {
        isCalculating = true;
        foreach (Calculation2 context in Columns2)
        {
            context.Detach();
        }
        Columns2 = WorksheetBase.EmptyColumns;
        DisposeItems();
        if (ShapeCollection != null)
        {
            ShapeCollection.Release(false);
            ShapeCollection = null;
        }
        Comments.Clear();
        Hyperlinks.ReleaseAll(this);
        ResetToDefaults();
    }

    /// <summary>
    /// Compares formatCache, which holds this sheet's name (CopyFrom stores the new name there),
    /// against name using the workbook locale's name comparison.
    /// </summary>
    internal int CompareName(CharBuffer name)
    {
        return Workbook.GetLocale().CompareNames(ref formatCache, ref name);
    }

    internal void LockLayout()
    {
        // Deferred layout makes CheckRangeEdit install update handlers even on sheets without
        // conditional formats.
        isLayoutDeferred = true;
    }

    private void RecalculateIfPending()
    {
        CalcEngine info = Workbook;
        CalculationEngine engine = info.calcEngine;
        // & binds tighter than |, so this reads hasPendingRecalc | (HasPendingWork() &
        // HasPendingFlag()). Either condition resets the range flag across all columns.
        if (hasPendingRecalc | engine.HasPendingWork() & info.HasPendingFlag())
        {
            SetRangeFlag(0, 16383, false);
        }
    }

    /// <summary>
    /// Visits the cell box held in the state: EvalDepth and RecursionLevel give the first and last
    /// rows, Counter and FnNesting the first and last columns. The columns are clamped to existing
    /// contexts. Hidden rows force visibleOnly. Sets hasPendingRecalc, which RecalculateIfPending
    /// reads.
    /// </summary>
    internal void VisitCells(ref CalculationEngine.EvalState state, BondFunctions.RangeVisitor visitor, BondFunctions.RangeVisitor.VisitorMode mode, bool visibleOnly)
    {
        if (HasHiddenRows())
        {
            visibleOnly = true;
        }
        hasPendingRecalc = true;
        int firstRow = state.EvalDepth;
        int lastRow = state.RecursionLevel;
        Calculation2[] contexts = Columns2;
        int lastColumn = Math.Min(state.FnNesting, contexts.Length - 1);
        int column = state.Counter;
        if (column <= lastColumn)
        {
            do
            {
                Calculation2 context = contexts[column];
                // Each context's own row limit caps the scan. This cap is used only on the
                // visible-only path.
                int rowLimit = Math.Min(lastRow, context.GetRowLimit() - 1);
                if (visibleOnly)
                {
                    // hint starts at half the CellFlags run count and is passed by reference into
                    // each FindRun call.
                    int hint = CellFlags.GetRunCount() / 2;
                    FlagArray.FormatRun run;
                    run = default(FlagArray.FormatRun);
                    int row;
                    for (row = firstRow; row <= rowLimit; row = run.GetEnd() + 1)
                    {
                        CellFlags.FindRun(row, ref hint, ref run);
                        // Runs whose flags include the value 8 are skipped. Each remaining run is
                        // clipped to rowLimit and written into EvalDepth and RecursionLevel before
                        // Visit, so after the loop the state holds the last visited run's rows.
                        if ((run.GetFlags() & 8) == 0)
                        {
                            if (run.GetEnd() > rowLimit)
                            {
                                run.SetEnd(rowLimit);
                            }
                            state.EvalDepth = row;
                            state.RecursionLevel = run.GetEnd();
                            context.Visit(ref state, visitor, mode);
                        }
                    }
                }
                else
                {
                    context.Visit(ref state, visitor, mode);
                }
                column++;
            }
            while (column <= lastColumn);
        }
    }

    /// <summary>
    /// Chooses a calculation chain based on where the context sits. For the cursor's own context,
    /// it uses the state sheet's chain for the current row. If this sheet is the state sheet, it
    /// uses this sheet's chain. If the workbook is the same, it uses the workbook chain. Otherwise
    /// it uses the engine chain. When that chain's level is above the pending node's level, or the
    /// current node's if nothing is pending, it combines into a new PendingNode, zeroes SaveDepth
    /// and returns true.
    /// </summary>
    internal bool UpdatePendingNode(ref CalculationEngine.EvalState state, Calculation2 context)
    {
        CellChain sequence;
        if (state.Cursor.GetContext() == context)
        {
            sequence = state.GetSheet().GetCalcChain(state.Book, state.GetCurrentRow());
        }
        else if (this == state.GetSheet())
        {
            sequence = CalcChain;
        }
        else if (get_Workbook() == state.GetSheetBook())
        {
            sequence = get_Workbook().CalcChain;
        }
        else
        {
            sequence = state.Engine.CalcChain;
        }
        if (state.PendingNode == null)
        {
            if ((int)sequence.GetLevel() > (int)state.GetCurrentNode().GetLevel())
            {
                state.PendingNode = sequence.Combine(state.GetCurrentNode(), state.Cursor.GetContext());
                state.SaveDepth = 0;
                return true;
            }
        }
        else if ((int)sequence.GetLevel() > (int)state.PendingNode.GetLevel())
        {
            state.PendingNode = sequence.Combine(state.PendingNode, null);
            state.SaveDepth = 0;
            return true;
        }
        return false;
    }

    internal bool EvaluateColumns(ref CalculationEngine.EvalState state, BondFunctions.Expression expression, BondFunctions.OperandRank rank)
    {
        int lastColumn = state.FnNesting;
        // A pending node set through the null-context call ends the evaluation at once with true.
        if (state.GetCurrentRow() < state.Counter || state.GetCurrentRow() > lastColumn || state.GetSheet() != this || lastColumn > state.Counter)
        {
            if (UpdatePendingNode(ref state, null))
            {
                return true;
            }
        }
        // Columns past the existing contexts are dropped, so a FnNesting beyond Columns2.Length is
        // cut to the last context.
        if (lastColumn >= Columns2.Length)
        {
            lastColumn = Columns2.Length - 1;
        }
        for (int column = state.Counter; column <= lastColumn; column++)
        {
            Calculation2 context = Columns2[column];
            // && short-circuits, so UpdatePendingNode runs only for the cursor's own context.
            // isCurrent is true only when that call set a pending node.
            bool isCurrent = state.Cursor.GetContext() == context && UpdatePendingNode(ref state, context);
            if (context.Evaluate(ref state, expression, rank, isCurrent))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Clamps to existing contexts and returns true on the first column reporting content in the
    /// rows. A firstColumn past the last context yields false.
    /// </summary>
    internal bool AnyColumnHasContent(bool includeAll, int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        if (lastColumn > Columns2.Length - 1)
        {
            lastColumn = Columns2.Length - 1;
        }
        for (int column = firstColumn; column <= lastColumn; column++)
        {
            if (Columns2[column].HasContent(includeAll, firstRow, lastRow, false))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Clones the whole source sheet into this one between BeginUpdate and EndUpdate on the
    /// source's application. The finally block makes EndUpdate run even if a step throws.
    /// </summary>
    internal void CopyFrom(Worksheet2 source)
    {
        source.Application.BeginUpdate();
        try
        {
            PageState change = PageState.Value0;
            HasProtectionRecord = source.HasProtectionRecord;
            // Copies the full grid, rows 0–1048575 and columns 0–16383, onto the same positions.
            CopyCells(source, 0, 0, 1048575, 16383, 0, 0, 1048575, 16383, true, false, false, true, true, false, false, PasteOperation.None, true, ref change, false, false, false, false, true);
            Comments.CopyFrom(source.Comments);
            Hyperlinks.CopyFrom(source.Hyperlinks);
            IsSelected = source.IsSelected;
            PrintSetup.CopyFrom(source.PrintSetup);
            hasAutoFilter = source.hasAutoFilter;
            // The sheet is registered while the unique name is searched, and unregistered once
            // formatCache holds that name.
            RegisterSheet();
            CharBuffer name = Workbook.refBuffer;
            int suffix = 2;
            // Builds the name from the source name, strips any trailing " (digits)", appends "
            // (suffix)" and retries with the next suffix until FindSheet finds no match. A source
            // named "Sales (2)" is cut to "Sales". If "Sales (2)" exists, the result is "Sales
            // (3)".
            while (true)
            {
                name.Assign(source.formatCache);
                int length = name.GetLength();
                // The suffix is stripped only when the name ends with ")" after a digit, and the
                // digits follow " (". Any other ending is kept as it is.
                if (length >= 3 && name.GetChar(length - 1) == ')' && char.IsDigit(name.GetChar(length - 2)))
                {
                    int index = length - 3;
                    while (index > 0)
                    {
                        char current = name.GetChar(index);
                        if (char.IsDigit(current))
                        {
                            index--;
                            continue;
                        }
                        if (current != '(' || name.GetChar(index - 1) != ' ')
                        {
                            break;
                        }
                        name.SetLength(length = index - 1);
                        break;
                    }
                }
                name.Append(" (");
                name.AppendNumber(suffix);
                name.AppendChar(')');
                // The name is capped at 31 characters. The excess is removed from the base name
                // just before the appended suffix, since length still marks the base end. A
                // 30-character base plus " (2)" is 34 long, so characters 27–29 are removed.
                int excess = name.GetLength() - 31;
                if (excess > 0)
                {
                    name.Remove(length - excess, excess);
                }
                if (WorkbookContext2.FindSheet(name) == null)
                {
                    break;
                }
                suffix++;
            }
            if (source.Extension != null)
            {
                Extension = new AutoFilterState(this, source.Extension);
                hasHyperlinks = source.hasHyperlinks;
            }
            // A new CharBuffer is made so formatCache does not share the workbook's refBuffer,
            // which this method writes into.
            formatCache = new CharBuffer(ref name);
            UnregisterSheet();
            namesCollection = null;
            DisplayOptions.CopyFrom(source.DisplayOptions);
            if (source.commentSet != null)
            {
                GetPageSetup().CopyFrom(source.commentSet);
            }
            isDirty = source.isDirty;
            HasAutoFilter = source.HasAutoFilter;
            ScaleFactor = source.ScaleFactor;
            // A shape collection is created only when the source has at least one shape.
            if (source.ShapeCollection != null && source.ShapeCollection.Count != 0)
            {
                ShapeCollection = new DrawingContainer.ShapeImpl.ShapeCollection(this);
                ShapeCollection.CopyFrom(source.ShapeCollection);
            }
            IsRightToLeft = source.IsRightToLeft;
            IsFrozenRange = source.IsFrozenRange;
            visibility = source.visibility;
            PrintHeaderFooter.CopyFrom(source.PrintHeaderFooter);
            CellGrid.CopyFrom(source.CellGrid);
        }
        finally
        {
            source.Application.EndUpdate();
        }
    }

    internal void RegisterSheet()
    {
        WorkbookContext2.Register(this);
    }

    internal void UnregisterSheet()
    {
        WorkbookContext2.Unregister(this);
    }

    /// <summary>
    /// When pendingUpdates is non-zero, it updates the drop-down if the layout is dirty and
    /// refreshes the autofilter if the layout is locked. It then zeroes pendingUpdates either way.
    /// </summary>
    internal void FlushPendingUpdates(bool refresh)
    {
        if (pendingUpdates != 0)
        {
            if (IsLayoutDirty())
            {
                UpdateDropDown(refresh);
            }
            if (IsLayoutLocked())
            {
                RefreshAutoFilter();
            }
            pendingUpdates = 0;
        }
    }

    internal bool IsAttached()
    {
        return WorkbookContext2 != null;
    }

    internal bool IsPopupShape(SpreadsheetGear.Shapes.IShape shape)
    {
        return Hyperlinks.IsPopupShape(shape);
    }

    internal void OnShapeRemoved(DrawingContainer.ShapeImpl shape)
    {
        // Compares by reference, so only removing the current popup shape refreshes the drop-down.
        if (Hyperlinks.GetPopupShape() == shape)
        {
            UpdateDropDown(false);
        }
    }

    internal DrawingContainer.ShapeImpl GetCurrentShape()
    {
        return Hyperlinks.GetPopupShape();
    }

    private void UpdateDropDown(bool refresh)
    {
        Hyperlinks.UpdateDropDown(refresh);
        InvalidateView();
    }

    private void RefreshAutoFilter()
    {
        if (Extension != null)
        {
            Extension.Refresh();
        }
        RefreshHyperlinkFlag();
    }

    /// <summary>
    /// Tiles source row runs over the target. Each run from TryScanRowsForward fills as many target
    /// rows as it has, and the scan wraps to firstRow when it finds nothing more before lastRow.
    /// Suppose a scan returns run 0–1 for target rows 10–14: it pastes 10–11, then 12–13, then 14
    /// with runEnd cut back to 0. With Option7, the runs advance along target columns instead. The
    /// source's hasHyperlinks is false while this runs and is set to true in finally.
    /// </summary>
    internal void CopyTiled(Worksheet2 source, int firstRow, int firstColumn, int lastRow, int lastColumn, int targetFirstRow, int targetFirstColumn, int targetLastRow, int targetLastColumn, CopyOptions options, PasteOperation operation, ref PageState change)
    {
        source.hasHyperlinks = false;
        try
        {
            int runStart = 0;
            // runEnd starts just before firstRow, so the first scan begins at firstRow.
            int runEnd = firstRow - 1;
            if ((options & CopyOptions.Option7) != 0)
            {
                while (targetFirstColumn <= targetLastColumn)
                {
                    if (!source.TryScanRowsForward(runEnd + 1, lastRow, ref runStart, ref runEnd))
                    {
                        source.TryScanRowsForward(firstRow, lastRow, ref runStart, ref runEnd);
                    }
                    int end = targetFirstColumn + (runEnd - runStart);
                    if (end > targetLastColumn)
                    {
                        end = targetLastColumn;
                        runEnd = runStart + (targetLastColumn - targetFirstColumn);
                    }
                    PasteSpecialHelper(source, runStart, firstColumn, runEnd, lastColumn, targetFirstRow, targetFirstColumn, targetLastRow, end, options, operation, ref change);
                    targetFirstColumn = end + 1;
                }
            }
            else
            {
                while (targetFirstRow <= targetLastRow)
                {
                    if (!source.TryScanRowsForward(runEnd + 1, lastRow, ref runStart, ref runEnd))
                    {
                        source.TryScanRowsForward(firstRow, lastRow, ref runStart, ref runEnd);
                    }
                    int end = targetFirstRow + (runEnd - runStart);
                    if (end > targetLastRow)
                    {
                        end = targetLastRow;
                        runEnd = runStart + (targetLastRow - targetFirstRow);
                    }
                    PasteSpecialHelper(source, runStart, firstColumn, runEnd, lastColumn, targetFirstRow, targetFirstColumn, end, targetLastColumn, options, operation, ref change);
                    targetFirstRow = end + 1;
                }
            }
        }
        finally
        {
            source.hasHyperlinks = true;
        }
    }

    /// <summary>
    /// Packs the thirteen booleans into CopyOptions bits, where option8 maps to Option8 even though
    /// it comes after operation in the parameter list. The packed options then go to
    /// PasteSpecialHelper.
    /// </summary>
    internal void CopyCells(Worksheet2 source, int firstRow, int firstColumn, int lastRow, int lastColumn, int targetFirstRow, int targetFirstColumn, int targetLastRow, int targetLastColumn, bool option1, bool option2, bool option3, bool option4, bool option5, bool option6, bool option7, PasteOperation operation, bool option8, ref PageState change, bool option9, bool option10, bool option11, bool option12, bool option13)
    {
        CopyOptions options = 0;
        if (option1)
        {
            options |= CopyOptions.Option1;
        }
        if (option2)
        {
            options |= CopyOptions.Option2;
        }
        if (option3)
        {
            options |= CopyOptions.Option3;
        }
        if (option4)
        {
            options |= CopyOptions.Option4;
        }
        if (option5)
        {
            options |= CopyOptions.Option5;
        }
        if (option6)
        {
            options |= CopyOptions.Option6;
        }
        if (option7)
        {
            options |= CopyOptions.Option7;
        }
        if (option8)
        {
            options |= CopyOptions.Option8;
        }
        if (option9)
        {
            options |= CopyOptions.Option9;
        }
        if (option10)
        {
            options |= CopyOptions.Option10;
        }
        if (option11)
        {
            options |= CopyOptions.Option11;
        }
        if (option12)
        {
            options |= CopyOptions.Option12;
        }
        if (option13)
        {
            options |= CopyOptions.Option13;
        }
        PasteSpecialHelper(source, firstRow, firstColumn, lastRow, lastColumn, targetFirstRow, targetFirstColumn, targetLastRow, targetLastColumn, options, operation, ref change);
    }

    /// <summary>
    /// Copies cell contents column by column, repeating the source columns across a wider target.
    /// When source and target widths match, columns missing from both sheets are trimmed first. The
    /// target is then grown up to the last column that will receive source content. Returns true if
    /// any context's CopyFrom reported a change.
    /// </summary>
    internal bool CopyColumnCells(Worksheet2 source, int firstRow, int firstColumn, int lastRow, int lastColumn, int targetFirstRow, int targetFirstColumn, int targetLastRow, int targetLastColumn, bool copyFormulas, BondFunctions.RangeShiftVisitor shifter)
    {
        bool changed = false;
        if (lastColumn - firstColumn == targetLastColumn - targetFirstColumn)
        {
            // Source with 10 contexts and target with 12, copying 8–11 onto 8–11: the trim is
            // min(2, 0) = 0. needed becomes 11 - min(4, 2) = 9, so columns up to 9 are created.
            int excess = Math.Min(lastColumn + 1 - source.Columns2.Length, targetLastColumn + 1 - Columns2.Length);
            if (excess > 0)
            {
                lastColumn -= excess;
                targetLastColumn -= excess;
            }
            int needed = targetLastColumn;
            excess = Math.Min(lastColumn - firstColumn + 1, lastColumn + 1 - source.Columns2.Length);
            if (excess > 0)
            {
                needed -= excess;
            }
            if (needed >= targetFirstColumn)
            {
                GetColumns(needed);
            }
        }
        int sourceColumn = firstColumn;
        while (targetFirstColumn <= targetLastColumn)
        {
            Calculation2 sourceContext = source.GetColumnContext(sourceColumn);
            // A source column with no cells in the rows clears the matching target rows instead,
            // but only when that target context already exists.
            if (sourceContext.HasCellsIn(firstRow, lastRow))
            {
                Calculation2 targetContext = GetColumns(targetFirstColumn)[targetFirstColumn];
                changed |= targetContext.CopyFrom(sourceContext, firstRow, targetFirstRow, targetLastRow - targetFirstRow + 1, lastRow - firstRow + 1, true, copyFormulas, shifter, true, true, true);
            }
            else if (targetFirstColumn < Columns2.Length)
            {
                Columns2[targetFirstColumn].ClearCells(targetFirstRow, targetLastRow - targetFirstRow + 1, true);
            }
            targetFirstColumn++;
            // The source column wraps back to firstColumn, so a narrower source repeats across the
            // target.
            if ((sourceColumn = sourceColumn + 1) > lastColumn)
            {
                sourceColumn = firstColumn;
            }
        }
        return changed;
    }

    /// <summary>
    /// Copies formats, tiling the source with modulo offsets. Each source record is mapped through
    /// the workbook style map and reference-counted. A format equal to the inherited row or column
    /// format is written as null so the cell inherits. Rows are written in spans rather than one
    /// cell at a time.
    /// </summary>
    internal void CopyFormats(Worksheet2 source, int firstRow, int firstColumn, int lastRow, int lastColumn, int targetFirstRow, int targetFirstColumn, int targetLastRow, int targetLastColumn)
    {
        CellRecord lastSource = null;
        CellRecord mapped = null;
        CellRecord format = null;
        CellRecord.CellReferenceKind map = WorkbookContext2.GetStyleMap();
        int columnCount = targetLastColumn - targetFirstColumn + 1;
        int rowCount = targetLastRow - targetFirstRow + 1;
        int sourceRowCount = lastRow - firstRow + 1;
        int sourceColumnCount = lastColumn - firstColumn + 1;
        for (int columnOffset = 0; columnOffset < columnCount; columnOffset++)
        {
            int column = targetFirstColumn + columnOffset;
            int sourceColumn = firstColumn + columnOffset % sourceColumnCount;
            for (int rowOffset = 0; rowOffset < rowCount; rowOffset++)
            {
                int row = targetFirstRow + rowOffset;
                int sourceRow = firstRow + rowOffset % sourceRowCount;
                CellRecord cell = source.GetCell(sourceRow, sourceColumn);
                // A reference comparison caches the last source record and its conversion, so a
                // run of cells sharing a record is mapped once. The new record is AddRef'd before
                // the old one is released.
                if (lastSource != cell)
                {
                    lastSource = cell;
                    CellRecord converted;
                    if (HasAutoFilter && cell.IsLocked())
                    {
                        converted = WorkbookContext2.GetStyleMap().Convert(cell);
                    }
                    else if (map == null)
                    {
                        converted = cell;
                    }
                    else
                    {
                        converted = map.Map(cell);
                    }
                    converted.AddRef();
                    mapped?.ReleaseRef();
                    mapped = converted;
                }
                format = mapped;
                // The inherited format is the row's format, or the column default when the row has
                // none.
                CellRecord existing = CellValues.GetValue(row);
                if (existing == null)
                {
                    existing = DefaultFormat.GetValue(column);
                }
                if (format == existing)
                {
                    format = null;
                }
                int span;
                // A one-row source maps every target row to the same source row. The span is then
                // bounded by the target's extent and the rows left. For taller sources, the span
                // is bounded by the source rows left, both sheets' extents and the target rows
                // left.
                if (sourceRowCount == 1)
                {
                    int rowEnd = row;
                    ClampToMaxExtent(ref rowEnd, column);
                    span = rowEnd - row;
                    if (span > rowCount - rowOffset)
                    {
                        span = rowCount - rowOffset;
                    }
                }
                else
                {
                    span = lastRow - sourceRow + 1;
                    int sourceEnd = sourceRow;
                    source.ClampToMaxExtent(ref sourceEnd, sourceColumn);
                    int targetEnd = row;
                    ClampToMaxExtent(ref targetEnd, column);
                    int limit = Math.Min(sourceEnd - sourceRow, targetEnd - row);
                    if (limit > rowCount - rowOffset)
                    {
                        limit = rowCount - rowOffset;
                    }
                    if (limit < span)
                    {
                        span = limit;
                    }
                }
                SetColumnFormatRange(row, column, row + span - 1, format);
                // Skips past the rows just written. The loop's increment supplies the final +1.
                rowOffset += span - 1;
                // When one null-format span covered the whole target column and neither sheet has
                // a cell store for these columns, it skips ahead across columns whose
                // column-default runs match in both sheets. The skip is limited to the source
                // columns remaining before the tile wraps.
                if (span == rowCount && format == null && sourceColumn >= source.columns.Length && column >= columns.Length)
                {
                    int sourceLimit = source.DefaultFormat.GetRunLimit(sourceColumn);
                    int targetLimit = DefaultFormat.GetRunLimit(column);
                    int skip = Math.Min(sourceLimit - sourceColumn, targetLimit - column);
                    columnOffset += Math.Min(skip, sourceColumnCount - (sourceColumn - firstColumn)) - 1;
                }
            }
        }
        // Releases the reference still held on the last converted record.
        mapped?.ReleaseRef();
    }
}
