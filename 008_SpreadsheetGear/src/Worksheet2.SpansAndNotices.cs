/*
 * Inserts a blank block of cells by shifting content right or down, answers questions about merge
 * areas and row or column visibility, and relays change events. InsertShift moves two per-column
 * stores, dit and columns, by the block's width or height, fills the opened block with formats
 * taken from neighbouring cells, and then shifts comments, hyperlinks, references, merge areas and
 * pivot tables by the same offset. CanInsertCells checks that same region for blocking content.
 * Many change handlers follow one pattern: reset version to 0, set hasChanges, then forward the
 * event to dir.
 */
using SpreadsheetGear;
using System;

internal partial class Worksheet2 : WorksheetBase, IWorksheet, ISheet, IPrintable, SpreadsheetGear.Advanced.Cells.IValues, IWorksheetExtras, ITab, IEqualityKey<Worksheet2>
{
    /// <summary>
    /// Inserts rows firstRow..lastRow by columns firstColumn..lastColumn and pushes existing
    /// content right (Right) or down (any other direction). A block spanning full columns or full
    /// rows takes a path that also shifts sheet-level stores; a partial block is shifted cell by
    /// cell. After the branch, lastColumn or lastRow is widened to the sheet edge so the later
    /// calls cover everything that moved.
    /// </summary>
    internal void InsertShift(int firstRow, int firstColumn, int lastRow, int lastColumn, InsertShiftDirection direction)
    {
        // Example: inserting columns 2..4 gives columnCount 3, so content from column 2 onward
        // moves to column 5.
        int columnCount = lastColumn - firstColumn + 1;
        int rowCount = lastRow - firstRow + 1;
        int rowShift = 0;
        int columnShift = 0;
        if (direction == InsertShiftDirection.Right)
        {
            this.ApplyDrawingLayout(firstRow, firstColumn, lastRow, 32767, false, true, true);
            columnShift = columnCount;
            // 1048576 is the full sheet height, so whole columns are inserted and the column-level
            // stores (ProtectionOptions, flags, DefaultFormat, CellGrid, print breaks) are shifted
            // as a unit.
            if (rowCount == 1048576)
            {
                this.ProtectionOptions.ᜇ(firstColumn, columnCount);
                this.flags.ᜇ(firstColumn, columnCount);
                // Bit 8 is the same bit IsHiddenColumn tests; it is passed here with false over
                // the inserted columns.
                this.flags.ᜀ(firstColumn, lastColumn, 8, false);
                this.DisplayOptions.MarkColumnsDirty();
                this.DefaultFormat.ᜀ(firstColumn, columnCount, dir.GetStyleCache(), this.DefaultFormat.ᜇ(firstColumn));
                this.CellGrid.InsertColumns(firstColumn, columnCount);
                this.PrintHeaderFooter.ExtendBreaks(firstColumn, columnCount);
                // Scans dit from its end for the highest column whose ᜉ() is nonzero. From that
                // column down to firstColumn each entry moves columnCount to the right and its
                // slot gets a fresh Calculation2. Trailing entries whose ᜉ() is zero stay in
                // place.
                for (int j = this.dit.Length - 1; j >= firstColumn; j--)
                {
                    if (this.dit[j].ᜉ() != 0)
                    {
                        if (j + columnCount >= this.dit.Length)
                        {
                            // djd is called with the target index whenever that index would fall
                            // outside dit, ahead of the write to dit[j + columnCount].
                            this.djd(j + columnCount);
                        }
                        do
                        {
                            Calculation2 context = this.dit[j];
                            // fcp is set to the new slot index, matching the index the fresh
                            // Calculation2 receives for the vacated slot.
                            context.fcp = j + columnCount;
                            this.dit[j + columnCount] = context;
                            this.dit[j] = new Calculation2(this, j);
                        }
                        while (--j >= firstColumn);
                        break;
                    }
                }
                // New columns copy their formats from the column to the left only when that column
                // exists in columns and its ᜎ() is false; otherwise they get the style-cache
                // default.
                bool copyPrevious = false;
                if (firstColumn != 0 && firstColumn <= this.columns.Length && !this.columns[firstColumn - 1].ᜎ())
                {
                    this.EnsureColumnCapacity(lastColumn);
                    copyPrevious = true;
                }
                // lastMoved caps which column stores survive, because anything pushed past column
                // 16383, the last sheet column, is dropped. Example: columns.Length 16380 and
                // columnCount 10 give lastMoved 16373, and entries 16374..16379 get ᜉ() called.
                int lastMoved = this.columns.Length - 1;
                if (lastMoved + columnCount > 16383)
                {
                    lastMoved = 16383 - columnCount;
                }
                for (int i = lastMoved + 1; i < this.columns.Length; i++)
                {
                    this.columns[i].ᜉ();
                }
                if (lastMoved >= firstColumn)
                {
                    // Capacity must reach the last destination index before the copy. Example:
                    // firstColumn 2, lastColumn 4 and lastMoved 10 need index 13, which equals 10
                    // + 3.
                    this.EnsureColumnCapacity(lastColumn + (1 + (lastMoved - firstColumn)));
                    // Moves columns firstColumn..lastMoved so they start at lastColumn + 1. The
                    // old slots still hold duplicates, and the loop below resets them.
                    ArrayCopy.ᜀ(this.columns, firstColumn, this.columns, lastColumn + 1, lastMoved - firstColumn + 1);
                }
                // Only slots inside the array are reset; inserted columns past its end have no
                // entry to clear.
                int lastCleared = Math.Min(this.columns.Length - 1, lastColumn);
                for (int k = firstColumn; k <= lastCleared; k++)
                {
                    this.columns[k] = default(ColumnStore);
                    if (copyPrevious)
                    {
                        this.columns[k].ᜀ(ref this.columns[k - 1]);
                        // For the first inserted column, the formats copied from the left are
                        // merged run by run with those of the column now to the right of the block
                        // (lastColumn + 1). Each run ends at the shorter of the two spans, so a
                        // merged format never crosses a boundary on either side.
                        if (k == firstColumn)
                        {
                            int row = 0;
                            while (row <= 1048575)
                            {
                                int runEnd;
                                CellRecord current = this.GetFormatForSpan(row, RangeUtil.LastRow, k, out runEnd);
                                int nextRunEnd;
                                CellRecord next = this.GetFormatForSpan(row, RangeUtil.LastRow, lastColumn + 1, out nextRunEnd);
                                runEnd = Math.Min(runEnd, nextRunEnd);
                                CellRecord merged = current.ᜃ(next);
                                if (merged != current)
                                {
                                    this.columns[k].ᜁ(row, runEnd, merged);
                                }
                                // runEnd is inclusive here, so the next run starts one row below
                                // it; the loop ends after row 1048575, the last sheet row.
                                row = runEnd + 1;
                            }
                        }
                    }
                    else
                    {
                        this.columns[k].ᜀ(dir.GetStyleCache(), null, RangeUtil.LastRow);
                    }
                }
            }
            else
            {
                // Partial-height block: cells in firstRow..lastRow move right one column at a
                // time, starting at the rightmost possible target, so each source is read before
                // it is overwritten. Example: dit.Length 8 and columnCount 3 start at column 10,
                // which reads from column 7.
                for (int column = Math.Min(this.dit.Length + columnCount - 1, 16383); column > lastColumn; column--)
                {
                    int copied = 0;
                    Calculation2 source = this.dit[column - columnCount];
                    // The row range is clipped to the source's ᜉ() - 1, and the copy runs only if
                    // that range is nonempty and ᜂ reports true for it.
                    int sourceEnd = Math.Min(lastRow, source.ᜉ() - 1);
                    if (sourceEnd >= firstRow && source.ᜂ(firstRow, sourceEnd))
                    {
                        copied = sourceEnd - firstRow + 1;
                        Calculation2 target = this.GetColumns(column)[column];
                        target.CopyCells(source, firstRow, firstRow, copied, copied, false, true, null, false, false, true);
                        target.ᜉ(firstRow, sourceEnd);
                    }
                    // Rows the copy did not fill are passed to ᜂ with false on the target column,
                    // starting just after the copied rows.
                    if (copied < rowCount && column < this.dit.Length)
                    {
                        this.dit[column].ᜂ(firstRow + copied, rowCount - copied, false);
                    }
                }
                // Second pass moves formats for the same rows. It starts at the further of the
                // last format column and DefaultFormat.ᜇ(), shifted by columnCount and capped at
                // 16383.
                for (int column = Math.Min(Math.Max(this.columns.Length - 1, this.DefaultFormat.ᜇ()) + columnCount, 16383); column > lastColumn; column--)
                {
                    if (column < this.columns.Length)
                    {
                        this.columns[column].ᜂ(firstRow, lastRow);
                    }
                    int runEnd;
                    for (int row = firstRow; row <= lastRow; row = runEnd)
                    {
                        int targetEnd = row;
                        // ClampToMaxExtent sets an end for the target column and one for the
                        // source column, and the run stops at the nearer of the two. runEnd is
                        // exclusive in this loop, hence runEnd - 1 below.
                        this.ClampToMaxExtent(ref targetEnd, column);
                        int sourceEnd = row;
                        this.ClampToMaxExtent(ref sourceEnd, column - columnCount);
                        runEnd = Math.Min(targetEnd, sourceEnd);
                        CellRecord format = this.bzl(row, column - columnCount);
                        if (this.bzl(row, column) != format)
                        {
                            this.EnsureColumnCapacity(column);
                            this.columns[column].ᜁ(row, Math.Min(runEnd - 1, lastRow), format);
                        }
                    }
                }
                // Third pass fills the inserted block. Each cell takes the format of the cell to
                // its left, merged with the format to the right of the block in the first inserted
                // column. At column 0 the row's CellValues format is used, or DefaultFormat.ᜆ()
                // when there is none.
                for (int column = firstColumn; column <= lastColumn; column++)
                {
                    if (column < this.dit.Length)
                    {
                        this.dit[column].ᜂ(firstRow, rowCount, false);
                    }
                    if (column < this.columns.Length)
                    {
                        this.columns[column].ᜂ(firstRow, lastRow);
                    }
                    for (int row = firstRow; row <= lastRow; row++)
                    {
                        CellRecord format;
                        if (firstColumn != 0)
                        {
                            format = this.bzl(row, column - 1);
                            if (column == firstColumn)
                            {
                                format = format.ᜃ(this.bzl(row, lastColumn + 1));
                            }
                        }
                        else
                        {
                            format = this.CellValues.ᜇ(row);
                            if (format == null)
                            {
                                format = this.DefaultFormat.ᜆ();
                            }
                        }
                        // A format is written, and capacity grown, only where it differs from the
                        // current format.
                        if (this.bzl(row, column) != format)
                        {
                            this.EnsureColumnCapacity(column);
                            this.columns[column].ᜀ(row, format);
                        }
                    }
                }
            }
            // Comments, hyperlinks and references from firstColumn to the right edge shift by
            // columnShift; rowShift stays 0 on this path.
            this.Comments.ᜁ(firstRow, firstColumn, lastRow, 16383, rowShift, columnShift);
            this.Hyperlinks.ApplyCellShift(firstRow, firstColumn, lastRow, RangeUtil.LastColumn, rowShift, columnShift);
            new BondFunctions.ReferenceShifter(this, firstRow, firstColumn, lastRow, RangeUtil.LastColumn, rowShift, columnShift).ApplySpan();
            // Unless the block starts at column 0, the block is first processed, then it receives
            // comments and hyperlinks copied from the column just to its left.
            if (firstColumn > 0)
            {
                this.Comments.ᜀ(firstRow, firstColumn, lastRow, lastColumn);
                this.Comments.ᜀ(null, this.Comments, firstRow, firstColumn - 1, lastRow, firstColumn - 1, firstRow, firstColumn, lastRow, lastColumn);
                this.Hyperlinks.ApplyCellShift(firstRow, firstColumn, lastRow, lastColumn);
                this.Hyperlinks.CopyRange(null, this.Hyperlinks, firstRow, firstColumn - 1, lastRow, firstColumn - 1, firstRow, firstColumn, lastRow, lastColumn);
            }
            // Widened so the merge-area, pivot, ᜌ and ᜅ calls below cover every column that moved.
            lastColumn = 16383;
        }
        else
        {
            // Down path: drawings are laid out from firstRow to the last row within the block's
            // columns, and rowShift is the block height.
            this.ApplyDrawingLayout(firstRow, firstColumn, RangeUtil.LastRow, lastColumn, true, false, true);
            rowShift = rowCount;
            // 16384 is the full sheet width, so whole rows are inserted into the row-level stores
            // and print breaks.
            if (columnCount == 16384)
            {
                this.CellLevels.ᜇ(firstRow, rowCount);
                this.CellFlags.ᜇ(firstRow, rowCount);
                this.CellFlags.ᜀ(firstRow, lastRow, 8, false);
                this.DisplayOptions.MarkRowsDirty();
                CellRecord format = this.CellValues.ᜇ(firstRow);
                if (format == null)
                {
                    format = this.DefaultFormat.DefaultRecord();
                }
                this.CellValues.ᜀ(firstRow, rowCount, dir.GetStyleCache(), format);
                this.CellGrid.InsertRows(firstRow, rowCount);
                this.PrintSetup.ShiftBreaks(firstRow, rowCount);
            }
            int lastValueRow = this.CellValues.ᜇ();
            // Each column store is shifted as one block when whole rows were inserted, when
            // CellValues.ᜇ() is negative, or when it ends above firstRow - 1. Otherwise rows are
            // moved one at a time.
            bool shiftWhole = columnCount == 16384 || lastValueRow < 0 || lastValueRow < firstRow - 1;
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                if (shiftWhole)
                {
                    if (column < this.columns.Length)
                    {
                        this.columns[column].ᜀ(firstRow, rowCount, dir.GetStyleCache(), this.bzl(firstRow, column));
                    }
                }
                else
                {
                    // Rows move bottom-up, starting from the lower of the last used row and
                    // 1048575 - rowCount, the last row whose move stays on the sheet. Example:
                    // rowCount 5 gives 1048570, which lands on 1048575.
                    int row = 1048575 - rowCount;
                    int lastUsedRow = Math.Max((column < this.columns.Length) ? this.columns[column].ᜇ() : -1, lastValueRow);
                    if (lastUsedRow < row)
                    {
                        row = lastUsedRow;
                    }
                    if (row >= firstRow)
                    {
                        this.EnsureColumnCapacity(column);
                        do
                        {
                            CellRecord format = this.bzl(row, column);
                            // The target is cleared to null first, then given the source's format
                            // only if it still reads differently.
                            this.columns[column].ᜀ(row + rowCount, null);
                            if (this.bzl(row + rowCount, column) != format)
                            {
                                this.columns[column].ᜀ(row + rowCount, format);
                            }
                        }
                        while (--row >= firstRow);
                    }
                    // Inserted rows take the format above them (DefaultFormat.ᜇ(column) on row 0),
                    // merged with the format of the row just below the block.
                    CellRecord fillFormat = (firstRow != 0) ? this.bzl(firstRow - 1, column) : this.DefaultFormat.ᜇ(column);
                    fillFormat = fillFormat.ᜃ(this.bzl(lastRow + 1, column));
                    if (column < this.columns.Length)
                    {
                        this.columns[column].ᜂ(firstRow, lastRow);
                    }
                    for (row = firstRow; row <= lastRow; row++)
                    {
                        if (this.bzl(row, column) != fillFormat)
                        {
                            this.EnsureColumnCapacity(column);
                            this.columns[column].ᜀ(row, fillFormat);
                        }
                    }
                }
                // Cell data in dit is shifted only for columns that exist in dit and where
                // firstRow is less than ᜉ().
                if (column < this.dit.Length && firstRow < this.dit[column].ᜉ())
                {
                    this.dit[column].ᜋ(firstRow, rowShift);
                }
            }
            this.Comments.ᜁ(firstRow, firstColumn, 1048575, lastColumn, rowShift, columnShift);
            this.Hyperlinks.ApplyCellShift(firstRow, firstColumn, RangeUtil.LastRow, lastColumn, rowShift, columnShift);
            new BondFunctions.ReferenceShifter(this, firstRow, firstColumn, RangeUtil.LastRow, lastColumn, rowShift, columnShift).ApplySpan();
            // As on the right path, the block then receives comments and hyperlinks copied from
            // the row directly above it.
            if (firstRow > 0)
            {
                this.Comments.ᜀ(firstRow, firstColumn, lastRow, lastColumn);
                this.Comments.ᜀ(null, this.Comments, firstRow - 1, firstColumn, firstRow - 1, lastColumn, firstRow, firstColumn, lastRow, lastColumn);
                this.Hyperlinks.ApplyCellShift(firstRow, firstColumn, lastRow, lastColumn);
                this.Hyperlinks.CopyRange(null, this.Hyperlinks, firstRow - 1, firstColumn, firstRow - 1, lastColumn, firstRow, firstColumn, lastRow, lastColumn);
            }
            // Widened so the merge-area, pivot, ᜌ and ᜅ calls below cover every row that moved.
            lastRow = 1048575;
        }
        // Merge areas overlapping the widened region move by the same offset, and dib is called
        // after each move.
        for (int index = 0; index < this.MergeAreaCount; index++)
        {
            if (this.MergeAreas[index].OverlapsBox(firstRow, firstColumn, lastRow, lastColumn))
            {
                this.MergeAreas[index].Shift(rowShift, columnShift);
                this.dib();
            }
        }
        this.PivotTables.ᜁ(firstRow, firstColumn, lastRow, lastColumn, rowShift, columnShift);
        if (this.Extension != null)
        {
            // Extension gets the original block bounds, rebuilt from the counts because lastRow or
            // lastColumn was widened above.
            this.Extension.ᜁ(firstRow, firstColumn, firstRow + rowCount - 1, firstColumn + columnCount - 1, rowShift, columnShift);
        }
        this.ᜌ(firstRow, lastRow);
        this.ᜅ(firstColumn, lastColumn, true);
    }

    /// <summary>
    /// Returns false when any dit column in the block reports ᜂ true for the rows, or when any
    /// merge area overlaps the block. Columns beyond dit's end are not checked.
    /// </summary>
    internal bool CanInsertCells(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        int last = Math.Min(lastColumn, this.dit.Length - 1);
        for (int i = firstColumn; i <= last; i++)
        {
            if (this.dit[i].ᜂ(firstRow, lastRow))
            {
                return false;
            }
        }
        for (int j = 0; j < this.MergeAreaCount; j++)
        {
            if (this.MergeAreas[j].OverlapsBox(firstRow, firstColumn, lastRow, lastColumn))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// True only when the row and the column both pass their visibility checks.
    /// </summary>
    internal bool CanSetSpan(int row, int column)
    {
        return this.IsRowVisible(row) && this.IsVisibleColumn(column);
    }

    /// <summary>
    /// Bit 8 of flags set means hidden. IsVisibleColumn also requires a nonzero
    /// ProtectionOptions.ᜈ, so the two methods are not exact opposites.
    /// </summary>
    internal bool IsHiddenColumn(int index)
    {
        return (this.flags.ᜈ(index) & 8) != 0;
    }

    internal bool IsVisibleColumn(int index)
    {
        return (this.flags.ᜈ(index) & 8) == 0 && this.ProtectionOptions.ᜈ(index) != 0;
    }

    /// <summary>
    /// Passes row to ContainsColumn and column to ContainsRow, and returns true at the first merge
    /// area that satisfies both.
    /// </summary>
    internal bool HasSpanAt(int row, int column)
    {
        Range2[] array = this.MergeAreas;
        int count = this.MergeAreaCount;
        for (int i = 0; i < count; i++)
        {
            if (array[i].ContainsColumn(row) && array[i].ContainsRow(column))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True as soon as any merge area overlaps the given box.
    /// </summary>
    internal bool OverlapsSpan(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        for (int i = 0; i < this.MergeAreaCount; i++)
        {
            if (this.MergeAreas[i].OverlapsBox(firstRow, firstColumn, lastRow, lastColumn))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The first merge area containing the cell decides the result: true when it is wider than one
    /// column. Returns false when it is one column wide or no area contains the cell.
    /// </summary>
    internal bool IsSpanLocked(int row, int column)
    {
        for (int i = 0; i < this.MergeAreaCount; i++)
        {
            if (this.MergeAreas[i].Contains(row, column))
            {
                return this.MergeAreas[i].ColumnCount() != 1;
            }
        }
        return false;
    }

    /// <summary>
    /// True when any merge area overlapping the box spans more than one column.
    /// </summary>
    internal bool HasEditableSpan(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        for (int i = 0; i < this.MergeAreaCount; i++)
        {
            if (this.MergeAreas[i].OverlapsBox(firstRow, firstColumn, lastRow, lastColumn) && this.MergeAreas[i].ColumnCount() != 1)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// found tells whether any merge area contains the cell. The return value says whether that
    /// area has more than one row, and is false when none matches.
    /// </summary>
    internal bool SpanHasMultipleRows(int row, int column, out bool found)
    {
        found = false;
        for (int i = 0; i < this.MergeAreaCount; i++)
        {
            if (this.MergeAreas[i].Contains(row, column))
            {
                found = true;
                return this.MergeAreas[i].RowCount() != 1;
            }
        }
        return false;
    }

    /// <summary>
    /// Calls OverlapsRows with the row and the column as its two arguments, stopping at the first
    /// match.
    /// </summary>
    internal bool ContainsSpanCell(int row, int column)
    {
        Range2[] array = this.MergeAreas;
        int count = this.MergeAreaCount;
        for (int i = 0; i < count; i++)
        {
            if (array[i].OverlapsRows(row, column))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Uses the same test as HasSpanAt. Returns true for a matching cell unless it sits at that
    /// area's first row and first column, and false when no area matches.
    /// </summary>
    internal bool IsSpanAnchor(int row, int column)
    {
        Range2[] array = this.MergeAreas;
        int count = this.MergeAreaCount;
        for (int i = 0; i < count; i++)
        {
            if (array[i].ContainsColumn(row) && array[i].ContainsRow(column))
            {
                return array[i].FirstRow() != row || array[i].FirstColumn() != column;
            }
        }
        return false;
    }

    /// <summary>
    /// Bit 8 of CellFlags set means hidden; IsRowVisible tests the same bit with the opposite
    /// result.
    /// </summary>
    internal bool IsHiddenRow(int index)
    {
        return (this.CellFlags.ᜈ(index) & 8) != 0;
    }

    internal bool IsRowVisible(int index)
    {
        return (this.CellFlags.ᜈ(index) & 8) == 0;
    }

    /// <summary>
    /// Resets version, but unlike the range and sheet handlers it leaves hasChanges unchanged.
    /// </summary>
    internal void OnChartChanged(SpreadsheetGear.Charts.IChart chart, CommandKind kind)
    {
        this.version = 0L;
        this.dir.ᜀ(chart, kind);
    }

    /// <summary>
    /// version and hasChanges change only when shapes.ᠱ() is false; dir is notified in either case.
    /// </summary>
    internal void OnShapeChanged(ISelectableShapeCollection shapes, DrawingContainer.ShapeAction layer)
    {
        if (!shapes.ᠱ())
        {
            this.version = 0L;
            this.hasChanges = true;
        }
        this.dir.ᜀ(shapes, layer);
    }

    /// <summary>
    /// ᝆ runs only when refresh is requested and isDirty is already set.
    /// </summary>
    internal void InvalidateVersion(bool refresh)
    {
        this.version = 0L;
        if (refresh && this.isDirty)
        {
            this.ᝆ();
        }
    }

    internal void UpdateShapeCache(ISelectableShapeCollection shapes, bool value)
    {
        this.CellGrid.RemoveShapes(shapes, value);
    }

    /// <summary>
    /// The event is forwarded to dir only after the sheet state is marked.
    /// </summary>
    internal void OnRangeChanged(IRange range, PageState kind)
    {
        this.version = 0L;
        this.hasChanges = true;
        this.dir.ᜀ(range, kind);
    }

    /// <summary>
    /// ᜆ runs before the notification, which is sent with PageState.Value7.
    /// </summary>
    internal void OnRangeFormatted(IRange range)
    {
        this.ᜆ();
        this.OnRangeChanged(range, PageState.Value7);
    }

    internal void OnSheetChanged(AlignKind kind)
    {
        this.version = 0L;
        this.hasChanges = true;
        this.dir.ᜀ(this, kind);
    }

    /// <summary>
    /// isRows picks whether first..last are row or column indexes for dir.
    /// </summary>
    internal void NotifyLinesChanged(int first, int last, bool isRows)
    {
        this.version = 0L;
        this.hasChanges = true;
        this.dir.ᜀ(this, first, last, isRows);
    }

    internal void NotifyAreaChanged(int firstRow, int firstColumn, int lastRow, int lastColumn, bool value)
    {
        this.version = 0L;
        this.hasChanges = true;
        this.dir.ᜀ(this, firstRow, firstColumn, lastRow, lastColumn, value);
    }

    /// <summary>
    /// Same as the overload above, with the bounds read from area.
    /// </summary>
    internal void NotifyAreaChanged(ref Range2 area, bool value)
    {
        this.version = 0L;
        this.hasChanges = true;
        this.dir.ᜀ(this, area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn(), value);
    }

    /// <summary>
    /// Only a window equal to this sheet's CellGrid marks the sheet changed, while dir is told
    /// about every window.
    /// </summary>
    internal void OnWindowChanged(IWorksheetWindowInfo window, WorksheetWindowAction action)
    {
        if (this.CellGrid == window)
        {
            this.version = 0L;
            this.hasChanges = true;
        }
        this.dir.ᜀ(window, action);
    }
}
