/*
 * Sorts a clipped cell range by one or more keys, then moves the cells, styles, hyperlinks and
 * anchored comments into the sorted order; it also keeps a worksheet window's pane, split, freeze
 * and selection state and moves it to and from sheetView XML. SortComparer is built first: its
 * constructor fixes the range, orientation and keys, and ApplySort then fills the entry array,
 * sorts it using the comparer's own Compare, and permutes the sheet in place by following cycles.
 * BoundsState exposes the pane and display flags through property setters that check the
 * worksheet, change state only when the value differs, and raise a change notification. Its Adjust
 * methods keep split sizes and the second pane's scroll position in step with row and column
 * inserts and deletes. SetFrozenPanes switches between a frozen split and a plain split and
 * reassigns every pane's selection from the active pane.
 */
using System;
using System.Collections.Generic;
using SpreadsheetGear;

internal partial class BiffSheet {

    internal partial struct SortEntry {
        internal partial class SortComparer : System.Collections.Generic.IComparer<BiffSheet.SortEntry> {
            /// <summary>
            /// Orders two entries by walking the sort keys in turn and returning at the first key
            /// that tells them apart. Each entry's index is an offset from the range's first row
            /// (Rows orientation) or first column (Columns orientation). A key's Key value is the
            /// offset along the other axis. A non-empty cell sorts before an empty one whatever the
            /// key sign. When every key ties, the original indexes decide, which keeps equal
            /// entries in their starting order.
            /// </summary>
            int System.Collections.Generic.IComparer<BiffSheet.SortEntry>.Compare(BiffSheet.SortEntry first, BiffSheet.SortEntry second) {
                int firstIndex = first.GetRowIndex();
                int secondIndex = second.GetRowIndex();
                SpreadsheetGear.SortKey[] sortKeys = keys;
                Calculation2 firstColumn, secondColumn;
                BiffSheet sheet = owner;
                FormulaDecoder decoder = sheet.GetFormulaDecoder();
                Calculation2.Cursor2 firstCursor = new Calculation2.Cursor2();
                Calculation2.Cursor2 secondCursor = new Calculation2.Cursor2();
                // Allocated only when a text comparison or the general value path needs scratch
                // storage, so purely numeric or boolean keys never create it.
                SortCellCache state = null;		// Lazy init
                for (int keyIndex = 0; keyIndex < sortKeys.Length; keyIndex++) {
                    SpreadsheetGear.SortKey sortKey = sortKeys[keyIndex];
                    int keyOffset = sortKey.Key;
                    // In Rows orientation both entries are rows of the same key column, so the
                    // second cursor can seek from the first cursor's position in that one column.
                    // In Columns orientation each entry is its own column, read at the key's row.
                    if (orientation == SpreadsheetGear.SortOrientation.Rows) {
                        firstColumn = secondColumn = sheet.GetColumn(cell.FirstColumn() + keyOffset);
                        firstCursor.Seek(firstColumn, cell.FirstRow() + firstIndex);
                        secondCursor.SeekFrom(firstColumn, ref firstCursor, cell.FirstRow() + secondIndex);
                    } else {
                        firstCursor.Seek(firstColumn = sheet.GetColumn(cell.FirstColumn() + firstIndex), cell.FirstRow() + keyOffset);
                        secondCursor.Seek(secondColumn = sheet.GetColumn(cell.FirstColumn() + secondIndex), cell.FirstRow() + keyOffset);
                    }
                    // Empty handling: first non-empty and second empty gives -1, the reverse gives
                    // 1, and both empty moves on to the next key. KeySign is not applied here, so
                    // blanks stay last in both ascending and descending order.
                    if (firstCursor.kind != Calculation2.BlockKind.Empty) {
                        if (secondCursor.kind != Calculation2.BlockKind.Empty) {
                            Alignment valueKind = firstColumn.GetValueKind(ref firstCursor);
                            int result;
                            // The fast paths apply only when both cells report the same value
                            // kind. Mixed kinds, and text under the Normal data option, fall
                            // through to the general comparison below.
                            if (valueKind == secondColumn.GetValueKind(ref secondCursor)) {
                                switch (valueKind) {
                                case Alignment.General:
                                case Alignment.Left:
                                    double firstNumber = firstColumn.segments.Blocks[firstCursor.blockIndex].GetNumber(firstColumn, firstCursor.offset);
                                    double secondNumber = secondColumn.segments.Blocks[secondCursor.blockIndex].GetNumber(secondColumn, secondCursor.offset);
                                    // KeySign flips the direction. For example, with 3 against 7
                                    // and a descending key (negative sign), -KeySign is positive,
                                    // so 3 sorts after 7.
                                    if (firstNumber > secondNumber) {
                                        return sortKey.KeySign;
                                    } else if (secondNumber > firstNumber) {
                                        return -sortKey.KeySign;
                                    }
                                    continue;
                                case Alignment.Center:
                                case Alignment.Justify:
                                    // Text is compared directly only for a non-Normal data option.
                                    // Under Normal, break leaves the switch and the general path
                                    // coerces numeric-looking text to numbers.
                                    if (sortKey.DataOption != SpreadsheetGear.SortDataOption.Normal) {
                                        if (state == null) {
                                            state = GetState();
                                        }
                                        EvalState firstText = firstColumn.segments.Blocks[firstCursor.blockIndex].GetText(firstColumn, firstCursor.offset, ref state.firstValue, false);
                                        EvalState secondText = secondColumn.segments.Blocks[secondCursor.blockIndex].GetText(secondColumn, secondCursor.offset, ref state.secondValue, false);
                                        // hasHeaders (set from the constructor's matchCase
                                        // argument) chooses a case-sensitive comparison; otherwise
                                        // case is ignored.
                                        int textResult = hasHeaders ? sheet.GetTextComparer().CompareCaseSensitive(ref firstText, ref secondText) : sheet.GetTextComparer().CompareIgnoreCase(ref firstText, ref secondText);
                                        if (textResult != 0) {
                                            return textResult * sortKey.KeySign;
                                        }
                                        continue;
                                    }
                                    break;
                                case Alignment.Right:
                                    bool firstBool = firstColumn.segments.Blocks[firstCursor.blockIndex].GetBoolean(firstColumn, firstCursor.offset);
                                    bool secondBool = secondColumn.segments.Blocks[secondCursor.blockIndex].GetBoolean(secondColumn, secondCursor.offset);
                                    if (firstBool != secondBool) {
                                        // True ranks above false, so ascending order places false
                                        // first.
                                        return firstBool ? sortKey.KeySign : -sortKey.KeySign;
                                    }
                                    continue;
                                }
                            }
                            if (state == null) {
                                state = GetState();
                            }
                            // General path: both values are read into the cache's argument ranges
                            // so that values of different kinds can be compared by the shared
                            // CompareTo using the decoder scope's settings.
                            firstColumn.segments.Blocks[firstCursor.blockIndex].ReadValue(firstColumn, firstCursor.offset, (BondFunctions.ResultSink)state.firstFormat, false);
                            secondColumn.segments.Blocks[secondCursor.blockIndex].ReadValue(secondColumn, secondCursor.offset, (BondFunctions.ResultSink)state.secondFormat, false);
                            // With the Normal data option, text is coerced to a number first, so
                            // text that parses as a number compares as a number. Text that stays
                            // text still compares as text.
                            if (sortKey.DataOption == SpreadsheetGear.SortDataOption.Normal) {
                                if (state.firstFormat.IsText()) {
                                    state.firstFormat.Coerce(sheet.GetTextComparer(), sheet.workbook.Date1904, BondFunctions.ResultSink.CoercionMode.Number, -1);
                                }
                                if (state.secondFormat.IsText()) {
                                    state.secondFormat.Coerce(sheet.GetTextComparer(), sheet.workbook.Date1904, BondFunctions.ResultSink.CoercionMode.Number, -1);
                                }
                            }
                            // Both sides must still be text after coercion for the case-sensitive
                            // comparer to be used; any other pair goes through CompareTo.
                            result = (hasHeaders && state.firstFormat.IsText() && state.secondFormat.IsText()) ? sheet.GetTextComparer().CompareCaseSensitive(ref state.firstFormat.textValue, ref state.secondFormat.textValue) : state.firstFormat.CompareTo(ref decoder.Scope.settings, state.secondFormat);
                            if (result != 0) {
                                return result * sortKey.KeySign;
                            }
                        } else {
                            return -1;
                        }
                    } else if (secondCursor.kind != Calculation2.BlockKind.Empty) {
                        return 1;
                    }
                }
                // Final tie-breaker on the original offsets; for example, entries 4 and 2 give 2,
                // so entry 2 stays ahead.
                return firstIndex - secondIndex;
            }
            /// <summary>
            /// Clips the range to the sheet before storing it, so every later offset refers to the
            /// clipped range. Null or empty keys become one ascending Normal key at offset 0, the
            /// range's first column or row. The entry array has one slot per row or column being
            /// reordered.
            /// </summary>
            internal SortComparer(BiffSheet sheet, CellRange range, SpreadsheetGear.SortOrientation sortOrientation, bool matchCase, SpreadsheetGear.SortKey[] sortKeys) {
                owner = sheet;
                sheet.ClipRange(ref range);
                cell = range;
                orientation = sortOrientation;
                hasHeaders = matchCase;
                if (sortKeys == null || sortKeys.Length == 0) {
                    sortKeys = new SpreadsheetGear.SortKey[] {
                        new SpreadsheetGear.SortKey(0, SpreadsheetGear.SortOrder.Ascending,
                            SpreadsheetGear.SortDataOption.Normal)
                    };
                }
                keys = sortKeys;
                cache = new SortCellCache();
                entries = new SortEntry[(sortOrientation == SpreadsheetGear.SortOrientation.Rows) ? cell.RowCount() : cell.ColumnCount()];
            }

            /// <summary>
            /// Returns null when the two styles are already the same, and target is left as it was.
            /// Otherwise it builds a style from target with source merged in, interns it, and adds
            /// a reference. It replaces target with that style and returns it, and the caller must
            /// release it once the style has been stored.
            /// </summary>
            private CellState InsertCellAfter(ref CellState target, CellState source) {
                if (target.IsSame(source)) {
                    return null;
                }
                ChangeEvent changeEvent = target.GetChangeEvent();
                CellState builder = changeEvent.GetStyleFactory().CreateBuilder(target);
                builder.Merge(source);
                CellState merged = changeEvent.GetStyleFactory().Intern(builder);
                merged.AddReference();
                target = merged;
                return merged;
            }
            /// <summary>
            /// Sorts the entries, then rearranges the sheet so that position i receives the data
            /// that started at offset entries[i].rowIndex. It returns whether any moved cell
            /// reported formulas. shapesMoved is set to true when at least one anchored comment was
            /// moved and is never cleared here.
            /// </summary>
            internal bool ApplySort(ref bool shapesMoved) {
                SortEntry[] sortEntries = entries;
                // Without hidden rows, or when sorting columns, every entry takes part: entries
                // start as the identity permutation and the whole array is sorted.
                if (!owner.HasHiddenRows() || orientation != SpreadsheetGear.SortOrientation.Rows) {
                    for (int index = 0; index < sortEntries.Length; index++) {
                        sortEntries[index].rowIndex = index;
                    }
                    SortUtility.Sort<SortEntry>(sortEntries, 0, sortEntries.Length, this, true);
                } else {
                    // With hidden rows in a row sort, only the offsets of visible rows are packed
                    // into the front of the array. FindVisibleRows returns each later run of
                    // visible rows as absolute rows, and they are stored as offsets from the first
                    // row.
                    int visibleCount = 0;
                    for (int runStart = 0, runEnd = cell.FirstRow() - 1; owner.FindVisibleRows(runEnd + 1, cell.LastRow(), ref runStart, ref runEnd); ) {
                        for (; runStart <= runEnd; ) {
                            sortEntries[visibleCount++].rowIndex = runStart++ - cell.FirstRow();
                        }
                    }
                    SortUtility.Sort<SortEntry>(sortEntries, 0, visibleCount, this, true);
                    // Walks backwards to spread the sorted visible entries back out: hidden rows
                    // map to themselves, and each visible slot takes the next sorted entry from
                    // the packed tail. Because visibleCount never exceeds index, no packed entry
                    // is overwritten before it is read. For example, with 4 rows, row 1 hidden and
                    // sorted visible entries [3,0,2], the result is [3,1,0,2].
                    for (int index = entries.Length; index != 0; ) {
                        index--;
                        if (owner.IsRowHidden(cell.FirstRow() + index)) {
                            entries[index].rowIndex = index;
                        } else {
                            visibleCount--;
                            entries[index] = entries[visibleCount];
                        }
                    }
                }
                // Comments anchored inside the range are collected before anything moves, so they
                // are keyed by their original row and column.
                Dictionary<ShapeKey, CommentText> comments = null;
                if (owner.drawingObjects != null) {
                    owner.drawingObjects.CollectAnchoredComments(ref cell, ref comments, orientation == SpreadsheetGear.SortOrientation.Rows);
                }
                // Hyperlinks are indexed by their original offset in the range. A row sort tracks
                // only single-row links, while a column sort records any contained link under its
                // first column. A later link at the same offset replaces an earlier one.
                RowEntry[] links = null;
                for (int linkIndex = 0; linkIndex < owner.hyperlinks.Count(); linkIndex++) {
                    RowEntry hyperlink = owner.hyperlinks.GetAt(linkIndex);
                    CellRange linkRange = hyperlink.GetRange();
                    if (cell.Contains(linkRange)) {
                        if (orientation == SpreadsheetGear.SortOrientation.Rows) {
                            if (linkRange.RowCount() == 1) {
                                if (links == null) {
                                    links = new RowEntry[cell.RowCount()];
                                }
                                links[linkRange.FirstRow() - cell.FirstRow()] = hyperlink;
                            }
                        } else {
                            if (links == null) {
                                links = new RowEntry[cell.ColumnCount()];
                            }
                            links[linkRange.FirstColumn() - cell.FirstColumn()] = hyperlink;
                        }
                    }
                }
                Calculation2.CellRef[] savedCells = null;
                CellState[] savedStyles = null;
                bool stylesPrepared = false, hadFormulas = false;
                // Cycle-following permutation: each target not yet in place starts a cycle. Its
                // cells are set aside, each source is moved into the slot that wants it, and the
                // saved cells fill the last hole. SetRowIndex marks each visited position as
                // settled, so later iterations skip it.
                for (int target = 0; target < sortEntries.Length; target++) {
                    if (sortEntries[target].GetRowIndex() != target) {
                        BiffSheet sheet = owner;
                        int firstRow = cell.FirstRow();
                        int firstColumn = cell.FirstColumn();
                        if (orientation == SpreadsheetGear.SortOrientation.Rows) {
                            int columnCount = cell.ColumnCount();
                            // Styles for the whole unsettled tail (from this target to the last
                            // row) are rearranged once, before any cell moves, while GetCellStyle
                            // still reports the original layout.
                            if (!stylesPrepared) {
                                bool refreshNeeded = false;
                                for (int offset = 0; offset < columnCount; offset++) {
                                    int column = firstColumn + offset;
                                    bool beyondData = true;
                                    if (column < sheet.columnStyles.Length) {
                                        beyondData = false;
                                        int runStart, runEnd;
                                        CellState style;
                                        sheet.columnStyles[column].GetRun(firstRow + target, out runStart, out runEnd, out style);
                                        // A full style table is rebuilt only when the column's
                                        // style run ends before the last row or the row formats
                                        // are not uniform. If one style covers the tail,
                                        // reordering changes nothing and only a significant style
                                        // asks for a row-height refresh.
                                        if (runEnd < cell.LastRow() || !sheet.cellFormats.IsRowRangeUniform(firstRow + target, cell.LastRow())) {
                                            FormatTable table = new FormatTable();
                                            table.Initialize(sheet.workbook.GetStyleCache(), sheet.columnStyles[column].GetDefaultStyle(), 1048575);
                                            for (int row = firstRow + target; row <= cell.LastRow(); row++) {
                                                // The new style for each row is the style of the row
                                                // that will move into it, merged with the row's
                                                // current style. It is stored as null when it
                                                // matches the row's own style or, when the row has
                                                // none, the filter column style.
                                                style = sheet.GetCellStyle(firstRow + sortEntries[row - firstRow].GetRowIndex(), column);
                                                CellState current = sheet.GetCellStyle(row, column);
                                                CellState merged = InsertCellAfter(ref style, current);
                                                CellState fallback = sheet.cellFormats.GetRowStyle(row);
                                                if (fallback == null) {
                                                    fallback = sheet.filterState.GetColumnStyle(column);
                                                }
                                                table.SetStyle(row, ((object)style != (object)fallback) ? style : null);
                                                if (merged != null) {
                                                    merged.Release();
                                                }
                                            }
                                            sheet.columnStyles[column].ApplyTable(ref table, firstRow + target, cell.LastRow(), firstRow + target, cell.LastRow());
                                            refreshNeeded = true;
                                            table.Release();
                                        } else if (style != null && style.IsSignificant()) {
                                            refreshNeeded = true;
                                        }
                                    }
                                    if (column < sheet.GetColumnFlagCount()) {
                                        beyondData = false;
                                        sheet.columnFlags[column].InvalidateRange(firstRow + target, cell.LastRow());
                                    }
                                    // Scanning stops at the first column past both the column
                                    // style array and the column flag array, since no later column
                                    // has stored data in either.
                                    if (beyondData) {
                                        break;
                                    }
                                }
                                if (refreshNeeded) {
                                    sheet.RefreshRowHeights(firstRow + target, cell.LastRow());
                                }
                                stylesPrepared = true;
                            }
                            if (savedCells == null) {
                                savedCells = new Calculation2.CellRef[columnCount];
                            }
                            // The target row's cells are taken out first so that the first move in
                            // the cycle can overwrite that row.
                            int startRow = firstRow + target;
                            for (int offset = 0; offset < columnCount; offset++) {
                                // Example cycle for entries [2,0,1]: row 0 is saved, row 2 moves
                                // to row 0 and row 1 moves to row 2. The cycle then reaches source
                                // 0, the target, and the saved row 0 is put into row 1.
                                sheet.GetColumn(firstColumn + offset).TakeCell(ref savedCells[offset], startRow);
                            }
                            int position = target;
                            int destinationRow = startRow;
                            int source = sortEntries[target].GetRowIndex();
                            while (true) {
                                sortEntries[position].SetRowIndex(position);
                                int sourceRow = firstRow + source;
                                // Links and comments are handled before the end-of-cycle check, so
                                // the item that started at the target is also moved, to the last
                                // destination.
                                if (links != null) {
                                    RowEntry link = links[source];
                                    if (link != null) {
                                        link.MoveToRow(destinationRow);
                                    }
                                }
                                if (comments != null) {
                                    for (int offset = 0; offset < columnCount; offset++) {
                                        CommentText comment;
                                        if (comments.TryGetValue(new ShapeKey(sourceRow, firstColumn + offset), out comment)) {
                                            // Only visible comments have their drawing anchor
                                            // shifted by the row distance; every matched comment
                                            // has its stored row updated.
                                            if (comment.Visible) {
                                                ((DrawingContainer.ShapeImpl)comment.Shape).GetClientAnchor().OffsetRows(destinationRow - comment.GetRow());
                                            }
                                            comment.SetRow(destinationRow);
                                            shapesMoved = true;
                                        }
                                    }
                                }
                                if (source == target) {
                                    break;
                                }
                                for (int offset = 0; offset < columnCount; offset++) {
                                    Calculation2 cells = sheet.GetColumn(firstColumn + offset);
                                    hadFormulas |= cells.MoveCell(sourceRow, destinationRow);
                                }
                                position = source;
                                destinationRow = sourceRow;
                                source = sortEntries[source].GetRowIndex();
                            }
                            // A saved formula is rebound to its column and final row before being
                            // put back, so it is placed as a formula at its new cell.
                            for (int offset = 0; offset < columnCount; offset++) {
                                if (savedCells[offset].kind == Calculation2.BlockKind.Formula) {
                                    savedCells[offset].formula.Rebind(sheet.GetColumn(firstColumn + offset), destinationRow);
                                }
                                sheet.GetColumn(firstColumn + offset).PutCell(destinationRow, ref savedCells[offset], false, false, true);
                            }
                        } else {
                            int rowCount = cell.RowCount();
                            if (savedCells == null) {
                                savedCells = new Calculation2.CellRef[rowCount];
                                savedStyles = new CellState[rowCount];
                            }
                            int startColumn = firstColumn + target;
                            // In a column sort, the flag ranges for every column that gets
                            // overwritten are removed, and a range is added back only for the
                            // column that receives the saved cells.
                            if (startColumn < sheet.columnFlags.Length) {
                                sheet.columnFlags[startColumn].RemoveRange(firstRow, cell.LastRow());
                            }
                            for (int offset = 0; offset < rowCount; offset++) {
                                ((CellRef)sheet).TakeCell(ref savedCells[offset], firstRow + offset, startColumn);
                                CellState style = sheet.GetCellStyle(firstRow + offset, startColumn);
                                style.AddReference();
                                savedStyles[offset] = style;
                            }
                            int position = target;
                            int destinationColumn = startColumn;
                            int source = sortEntries[target].GetRowIndex();
                            while (true) {
                                sortEntries[position].SetRowIndex(position);
                                int sourceColumn = firstColumn + source;
                                if (links != null) {
                                    RowEntry link = links[source];
                                    if (link != null) {
                                        link.MoveToColumn(destinationColumn);
                                    }
                                }
                                if (comments != null) {
                                    for (int offset = 0; offset < rowCount; offset++) {
                                        CommentText comment;
                                        if (comments.TryGetValue(new ShapeKey(firstRow + offset, sourceColumn), out comment)) {
                                            if (comment.Visible) {
                                                ((DrawingContainer.ShapeImpl)comment.Shape).GetClientAnchor().OffsetColumns(destinationColumn - comment.GetColumn());
                                            }
                                            comment.SetColumn(destinationColumn);
                                            shapesMoved = true;
                                        }
                                    }
                                }
                                if (source == target) {
                                    break;
                                }
                                if (sourceColumn < sheet.columnFlags.Length) {
                                    sheet.columnFlags[sourceColumn].RemoveRange(firstRow, cell.LastRow());
                                }
                                Calculation2 destinationCells = sheet.GetColumns(destinationColumn)[destinationColumn];
                                // Whole-column copy of the range's rows from the source column;
                                // when CopyCells reports true, the range is flagged as having
                                // formulas and the destination's dependents are notified.
                                if (destinationCells.CopyCells(sheet.GetColumn(sourceColumn), firstRow, firstRow, rowCount, rowCount, false, true, (BondFunctions.CloneContext)null, false, false, true)) {
                                    hadFormulas = true;
                                    destinationCells.NotifyDependents(firstRow, cell.LastRow());
                                }
                                for (int offset = 0; offset < rowCount; offset++) {
                                    CellState sourceStyle = sheet.GetCellStyle(firstRow + offset, sourceColumn);
                                    CellState current = sheet.GetCellStyle(firstRow + offset, destinationColumn);
                                    CellState merged = InsertCellAfter(ref sourceStyle, current);
                                    sheet.SetCellStyle(firstRow + offset, destinationColumn, sourceStyle);
                                    if (merged != null) {
                                        merged.Release();
                                    }
                                }
                                position = source;
                                destinationColumn = sourceColumn;
                                source = sortEntries[source].GetRowIndex();
                            }
                            // Closes the cycle: the saved cells and styles of the start column go
                            // into the last destination column, and the references taken when
                            // saving are released.
                            for (int offset = 0; offset < rowCount; offset++) {
                                sheet.PutCell(ref savedCells[offset], firstRow + offset, destinationColumn, false, false, true);
                                CellState savedStyle = savedStyles[offset];
                                CellState current = sheet.GetCellStyle(firstRow + offset, destinationColumn);
                                CellState merged = InsertCellAfter(ref savedStyle, current);
                                sheet.SetCellStyle(firstRow + offset, destinationColumn, savedStyle);
                                savedStyle.Release();
                                if (merged != null) {
                                    savedStyles[offset].Release();
                                }
                            }
                            if (destinationColumn < sheet.columnFlags.Length) {
                                sheet.columnFlags[destinationColumn].AddRange(firstRow, cell.LastRow());
                            }
                        }
                    }
                }
                return hadFormulas;
            }
            /// <summary>
            /// Scratch values reused across key comparisons: text results for the text fast path
            /// and argument ranges for the general path, one of each per side.
            /// </summary>
            private class SortCellCache {
                internal EvalState firstValue = EvalState.Empty;
                internal EvalState secondValue = EvalState.Empty;
                internal BondFunctions.ArgumentRange firstFormat = new BondFunctions.ArgumentRange();
                internal BondFunctions.ArgumentRange secondFormat = new BondFunctions.ArgumentRange();
            }
        }
    }

    internal partial class BoundsState : IWorksheetWindowInfo, IPanes {
        /// <summary>
        /// Accepts indexes from 0 to Count - 1 and maps each to a pane kind through GetPaneKind.
        /// Any other index throws ArgumentOutOfRangeException.
        /// </summary>
        public IPane this[int index] {
            get {
                VerifyWorksheet();
                int count = Count;
                if (index >= 0 && index < count) {
                    return GetPane(GetPaneKind(index));
                } else {
                    throw new System.ArgumentOutOfRangeException();
                }
            }
        }
        public IRange ActiveCell {
            get {
                return GetActiveCell();
            }
        }
        public int ActiveCellAreaIndex {
            get {
                return GetActiveAreaIndex();
            }
        }
        public IPane ActivePane {
            get {
                return ActivePane2;
            }
        }
        public int Count {
            get {
                // One pane, doubled for a column split and doubled again for a row split: a column
                // split with no row split gives 2, and both give 4.
                return ((Split.Columns != 0) ? 2 : 1) * ((Split.Rows != 0) ? 2 : 1);
            }
        }
        public bool DisplayFormulas {
            get {
                return IsShowGridlines();
            }
            // Like the other display setters, this checks the worksheet first, then changes the
            // flag and raises the notification only when the value actually differs.
            set {
                VerifyWorksheet();
                if (IsShowGridlines() != value) {
                    SetShowGridlines(value);
                    NotifyChange(CheckState2.Display);
                }
            }
        }
        public bool DisplayGridlines {
            get {
                return IsShowHeadings();
            }
            set {
                VerifyWorksheet();
                if (IsShowHeadings() != value) {
                    SetShowHeadings(value);
                    NotifyChange(CheckState2.Gridlines);
                }
            }
        }
        public bool DisplayHeadings {
            get {
                return IsShowZeros();
            }
            set {
                VerifyWorksheet();
                if (IsShowZeros() != value) {
                    SetShowZeros(value);
                    NotifyChange(CheckState2.Display);
                }
            }
        }
        public bool DisplayOutline {
            get {
                return IsShowTabs();
            }
            set {
                VerifyWorksheet();
                if (IsShowTabs() != value) {
                    SetShowTabs(value);
                    NotifyChange(CheckState2.Display);
                }
            }
        }
        public bool DisplayRightToLeft {
            get {
                return IsShowHorizontalScroll();
            }
        }
        public bool DisplayZeros {
            get {
                return IsShowVerticalScroll();
            }
            set {
                VerifyWorksheet();
                if (IsShowVerticalScroll() != value) {
                    SetShowVerticalScroll(value);
                    NotifyChange(CheckState2.Display);
                }
            }
        }
        public bool FreezePanes {
            get {
                return IsFrozen();
            }
            set {
                VerifyWorksheet();
                // The split point comes from the current active cell's row and column.
                IRange activeCell = ActiveCell;
                SetFrozenPanes(activeCell.Row, activeCell.Column, value);
            }
        }

        /// <summary>
        /// Reads the view element's attributes first and then its child elements, both through the
        /// binder's callbacks on this view.
        /// </summary>
        internal void BindSheetViewEvents(IAnchorValue reader) {
            PaneEventBinder binder = new PaneEventBinder();
            binder.view = this;
            binder.reader = reader;
            binder.reader.ReadAttributes(new ActionHandler(binder.ReadViewAttribute));
            binder.reader.ReadChildElements(new ActionHandler(binder.ReadViewChild));
        }
        /// <summary>
        /// Writes the sheetView element with only attributes whose values differ from their
        /// defaults. Chart sheets skip the grid, header and scroll attributes but always get
        /// zoomToFit. The pane element is written before the selections, matching the child order
        /// of the SpreadsheetML sheetView element.
        /// </summary>
        internal void WriteSheetView(XmlWriter writer, BiffSheet sheet) {
            bool isChart = (sheet.sheetType == SpreadsheetGear.SheetType.Chart);
            writer.WriteStartElement("sheetView");
            if (!isChart) {
                if (IsShowGridlines()) {
                    writer.WriteAttribute("showFormulas", true);
                }
                if (!IsShowHeadings()) {
                    writer.WriteAttribute("showGridLines", false);
                }
                if (!IsShowZeros()) {
                    writer.WriteAttribute("showRowColHeaders", false);
                }
                if (!IsShowVerticalScroll()) {
                    writer.WriteAttribute("showZeros", false);
                }
                if (IsShowHorizontalScroll()) {
                    writer.WriteAttribute("rightToLeft", true);
                }
            }
            // tabSelected is written only for the sheet whose index matches the workbook window's
            // active sheet.
            if (sheet.workbook.workbookWindow.GetActiveSheetIndex() == sheet.Index) {
                writer.WriteAttribute("tabSelected", true);
            }
            if (!isChart) {
                if (!IsShowTabs()) {
                    writer.WriteAttribute("showOutlineSymbols", false);
                }
                // When the IsShowFormulas flag is clear, the gridline color is not the default one
                // and defaultGridColor is written false; colorId follows only when HeaderWidth is
                // not 64.
                if (!IsShowFormulas()) {
                    writer.WriteAttribute("defaultGridColor", false);
                    if (HeaderWidth != 64) {
                        writer.WriteAttribute("colorId", HeaderWidth);
                    }
                }
                if ((ViewFlags2 & SheetFlags.PageBreakPreview) != 0) {
                    writer.WriteStringAttribute("view", "pageBreakPreview");
                }
                // topLeftCell is written as a cell reference and only when the view is scrolled
                // away from row 0 and column 0.
                if (GetTopRow() != 0 || GetLeftColumn() != 0) {
                    writer.WriteAttribute("topLeftCell", new ShapeKey(GetTopRow(), GetLeftColumn()));
                }
            }
            // Both 0 and 100 leave zoomScale out of the output.
            if (ZoomPercent != 100 && ZoomPercent != 0) {
                writer.WriteAttribute("zoomScale", (int)ZoomPercent);
            }
            writer.WriteAttribute("workbookViewId", 0);
            if (sheet.sheetType == SpreadsheetGear.SheetType.Chart) {
                writer.WriteAttribute("zoomToFit", true);
            }
            WritePane(writer, sheet);
            WriteSelections(writer);
            writer.WriteEndElement();
        }
        /// <summary>
        /// The active pane defaults to FrozenSplit (written as topLeft) unless the pane attributes
        /// set another one, and the result is applied once all attributes have been read.
        /// </summary>
        internal void BindPaneEvents(IAnchorValue reader) {
            PaneReader paneReader = new PaneReader();
            paneReader.view = this;
            paneReader.reader = reader;
            paneReader.activePane = ViewFlags.FrozenSplit;
            paneReader.reader.ReadAttributes(new ActionHandler(paneReader.ReadPaneAttribute));
            SetActivePane(paneReader.activePane);
        }
        /// <summary>
        /// The pane element exists only when a column or row split is present. activePane is
        /// omitted for the FrozenSplit kind, which FormatPanePosition writes as topLeft. The state
        /// attribute depends on the Frozen and FreezeColumns view flags: Frozen alone gives
        /// frozenSplit, both give frozen, and any other mix writes no state.
        /// </summary>
        internal void WritePane(XmlWriter writer, BiffSheet sheet) {
            if ((Split.Columns | Split.Rows) != 0) {
                writer.WriteStartElement("pane");
                writer.WriteAttribute("xSplit", Split.Columns);
                writer.WriteAttribute("ySplit", Split.Rows);
                writer.WriteAttribute("topLeftCell", new ShapeKey(Split.GetTopOffset(), Split.GetLeftOffset()));
                if (ActivePane2.State() != ViewFlags.FrozenSplit) {
                    writer.WriteStringAttribute("activePane", FormatPanePosition(ActivePane2.State()));
                }
                switch (ViewFlags2 & (SheetFlags.Frozen | SheetFlags.FreezeColumns)) {
                    case SheetFlags.Frozen:
                        writer.WriteStringAttribute("state", "frozenSplit");
                        break;
                    case SheetFlags.Frozen | SheetFlags.FreezeColumns:
                        writer.WriteStringAttribute("state", "frozen");
                        break;
                }
                writer.WriteEndElement();
            }
        }
        /// <summary>
        /// Inverse of FormatPanePosition. An unknown string is reported through the reader and then
        /// treated as topLeft, so reading goes on.
        /// </summary>
        internal static ViewFlags ParsePanePosition(string value, IAnchorValue reader) {
            switch (value) {
                default:
                    reader.ReportInvalidValue();
                    return ViewFlags.FrozenSplit;
                case "topLeft":
                    return ViewFlags.FrozenSplit;
                case "bottomLeft":
                    return ViewFlags.Frozen;
                case "bottomRight":
                    return ViewFlags.Normal;
                case "topRight":
                    return ViewFlags.Split;
            }
        }
        /// <summary>
        /// Any kind other than Normal, Split and Frozen, including FrozenSplit, is written as
        /// topLeft.
        /// </summary>
        internal static string FormatPanePosition(ViewFlags position) {
            switch (position) {
                default:
                    return "topLeft";
                case ViewFlags.Normal:
                    return "bottomRight";
                case ViewFlags.Split:
                    return "topRight";
                case ViewFlags.Frozen:
                    return "bottomLeft";
            }
        }
        /// <summary>
        /// Fills in missing selection attributes: with no sqref, the selection becomes the active
        /// cell, or the cell at row 0, column 0 if neither is given. With no active cell, a
        /// single-cell selection becomes the active cell; otherwise its first row and column are
        /// used. The result is assigned to the pane named by the pane attribute, topLeft by
        /// default.
        /// </summary>
        internal void ReadSelection(IAnchorValue reader, BiffSheet sheet) {
            SelectionBinder binder = new SelectionBinder();
            binder.reader = reader;
            binder.worksheet = sheet;
            binder.pane = ViewFlags.FrozenSplit;
            binder.activeCell = null;
            binder.selectedRange = null;
            binder.activeCellId = 0;
            binder.reader.ReadAttributes(new ActionHandler(binder.ReadSelectionAttribute));
            if (binder.selectedRange == null) {
                binder.selectedRange = binder.activeCell;
                if (binder.selectedRange == null) {
                    binder.selectedRange = new RangeTarget(binder.worksheet, 0, 0);
                }
            }
            if (binder.activeCell == null) {
                binder.activeCell = binder.selectedRange.IsSingleCell() ? binder.selectedRange : new RangeTarget(binder.worksheet, binder.selectedRange.Row, binder.selectedRange.Column);
            }
            GetPane(binder.pane).Assign(binder.activeCell, binder.activeCellId, binder.selectedRange, false);
        }
        internal void WriteSelections(XmlWriter writer) {
            int paneCount = ((IPanes)this).Count;
            for (int index = 0; index < paneCount; index++) {
                ViewFlags kind = GetPaneKind(index);
                Pane pane = GetPane(kind);
                RangeTarget selection = pane.MergedArea();
                int activeCellId = pane.PaneIndex();
                // A selection element is written only for a pane whose selection is not just the
                // cell at row 0, column 0, the value reading uses when the element is absent.
                if (!selection.IsSingleCell() || selection.Row != 0 || selection.Column != 0) {
                    writer.WriteStartElement("selection");
                    if (kind != ViewFlags.FrozenSplit) {
                        writer.WriteStringAttribute("pane", FormatPanePosition(kind));
                    }
                    RangeTarget activeCell = pane.GetPaneCell();
                    writer.WriteAttribute("activeCell", new ShapeKey(activeCell.Row, activeCell.Column));
                    // activeCellId is written only when it is nonzero.
                    if (activeCellId != 0) {
                        writer.WriteAttribute("activeCellId", activeCellId);
                    }
                    if (!selection.IsSingleCell() || selection.Row != 0 || selection.Column != 0) {
                        writer.GetBaseWriter().WriteStartAttribute("sqref");
                        selection.WriteReference(writer);
                        writer.GetBaseWriter().WriteEndAttribute();
                    }
                    writer.WriteEndElement();
                }
            }
        }
        /// <summary>
        /// The second pane's scroll row moves down by the inserted count when it lies below the
        /// insertion row, up to 1048575. If a frozen row split covers the insertion row, the split
        /// grows by count. For example, scroll row 0 and 3 split rows (last frozen row 2), with 2
        /// rows inserted at row 1, give 5 split rows.
        /// </summary>
        internal void AdjustForInsertedRows(int row, int count) {
            int lastRow = GetLastPaneScrollRow();
            if (lastRow > row) {
                SetLastPaneScrollRow(Math.Min(lastRow + count, 1048575));
            }
            if (IsFrozen() && Split.Rows != 0) {
                int scrollRow = ScrollRow;
                int lastFrozenRow = scrollRow + Split.Rows - 1;
                if (lastFrozenRow >= row) {
                    Split.Rows = Math.Min(lastFrozenRow + count, 1048574) - scrollRow + 1;
                }
            }
        }
        /// <summary>
        /// The second pane's scroll row moves up by the deleted count but stays at least one row
        /// below the pane scroll row. A frozen split shrinks but keeps at least one row: scroll row
        /// 0 with 5 split rows, after 10 rows are deleted at row 2, keeps Max(4 - 10, 0) + 1 = 1
        /// row.
        /// </summary>
        internal void AdjustForDeletedRows(int row, int count) {
            int lastRow = GetLastPaneScrollRow();
            int newLastRow = lastRow;
            if (lastRow > row) {
                SetLastPaneScrollRow(newLastRow = Math.Max(lastRow - count, GetPaneScrollRow() + 1));
            }
            if (IsFrozen() && Split.Rows != 0) {
                int scrollRow = ScrollRow;
                int lastFrozenRow = scrollRow + Split.Rows - 1;
                if (lastFrozenRow >= row) {
                    Split.Rows = Math.Max(lastFrozenRow - count, scrollRow) - scrollRow + 1;
                    lastFrozenRow = scrollRow + Split.Rows - 1;
                }
                // If the delete moved the second pane's scroll row into the frozen area when it
                // had been below it, the scroll row is reset to the row just under the frozen
                // area.
                if (newLastRow <= lastFrozenRow && lastRow > lastFrozenRow) {
                    SetLastPaneScrollRow(lastFrozenRow + 1);
                }
            }
        }
        /// <summary>
        /// The same as the row version for columns, with the second pane's scroll column capped at
        /// 16383 and the last frozen column at 16382.
        /// </summary>
        internal void AdjustForInsertedColumns(int column, int count) {
            int lastColumn = GetSecondPaneScrollColumn();
            if (lastColumn > column) {
                SetSecondPaneScrollColumn(Math.Min(lastColumn + count, 16383));
            }
            if (IsFrozen() && Split.Columns != 0) {
                int lastFrozenColumn = ScrollColumn + Split.Columns - 1;
                if (lastFrozenColumn >= column) {
                    Split.Columns = Math.Min(lastFrozenColumn + count, 16382) - GetLeftColumn() + 1;
                }
            }
        }
        /// <summary>
        /// The same as the row delete for columns: the second pane's scroll column stays at least
        /// one past the pane scroll column, a frozen split keeps at least one column, and the
        /// scroll column is moved back below the frozen area if the delete pushed it inside.
        /// </summary>
        internal void AdjustForDeletedColumns(int column, int count) {
            int lastColumn = GetSecondPaneScrollColumn();
            int newLastColumn = lastColumn;
            if (lastColumn > column) {
                SetSecondPaneScrollColumn(newLastColumn = Math.Max(lastColumn - count, GetPaneScrollColumn() + 1));
            }
            if (IsFrozen() && Split.Columns != 0) {
                int scrollColumn = ScrollColumn;
                int lastFrozenColumn = scrollColumn + Split.Columns - 1;
                if (lastFrozenColumn >= column) {
                    Split.Columns = Math.Max(lastFrozenColumn - count, scrollColumn) - GetLeftColumn() + 1;
                    lastFrozenColumn = scrollColumn + Split.Columns - 1;
                }
                if (newLastColumn <= lastFrozenColumn && lastColumn > lastFrozenColumn) {
                    SetSecondPaneScrollColumn(lastFrozenColumn + 1);
                }
            }
        }
        /// <summary>
        /// Does nothing when the frozen state already matches. Any change ends with a pane layout
        /// update and a layout change notification.
        /// </summary>
        internal void SetFrozenPanes(int row, int column, bool freeze) {
            if (IsFrozen() != freeze) {
                int splitColumns = 0, splitRows = 0;
                if (freeze) {		// Freeze Panes
                    Pane activePane = ActivePane2;
                    // With no existing split, the split counts are measured from the top-left
                    // visible cell and each nonzero count is at least 1. For example, column 5
                    // with left column 2 gives 3 columns, column 1 with left column 4 gives 1, and
                    // row 0 with column 0 gives a 1-by-1 split.
                    if (Split.Columns == 0 && Split.Rows == 0) {
                        int columns = column, rows = row;
                        if (columns != 0) {
                            columns = Math.Max(columns - GetLeftColumn(), 1);
                        }
                        if (rows != 0) {
                            rows = Math.Max(rows - GetTopRow(), 1);
                        }
                        if (columns == 0 && rows == 0) {
                            columns = rows = 1;
                        }
                        Split.Columns = (ushort)columns;
                        Split.Rows = (ushort)rows;
                        // Marks that this freeze created the split, which the unfreeze branch
                        // checks to decide whether to drop the split or restore it.
                        SetShowOutline(true);
                    } else {
                        if (Split.Columns != 0) {
                            Split.Columns = (ushort)Math.Max(SplitColumns, 1);
                        }
                        if (Split.Rows != 0) {
                            Split.Rows = (ushort)Math.Max(SplitRows, 1);
                        }
                    }
                    // The second pane's first column and row are moved to just past the frozen
                    // area (capped at 16383 and 1048575), but only forward, never back.
                    if (Split.Columns != 0) {
                        int leftOffset = GetLeftColumn() + Split.Columns;
                        if (leftOffset > 16383) {
                            leftOffset = 16383;
                        }
                        if (leftOffset > Split.GetLeftOffset()) {
                            Split.SetLeftOffset(leftOffset);
                        }
                    }
                    if (Split.Rows != 0) {
                        int topOffset = GetTopRow() + Split.Rows;
                        if (topOffset > 1048575) {
                            topOffset = 1048575;
                        }
                        if (topOffset > Split.GetTopOffset()) {
                            Split.SetTopOffset(topOffset);
                        }
                    }
                    // Every pane gets the active pane's active cell, its index and its selected
                    // area, so all panes start with the same selection after freezing.
                    for (int index = 0; index < ((IPanes)this).Count; index++) {
                        ViewFlags kind = GetPaneKind(index);
                        GetPane(kind);
                        GetPane(kind).Assign(activePane.GetPaneCell(), activePane.PaneIndex(), activePane.MergedArea(), true);
                    }
                    SetFrozen(true);
                } else {
                    splitColumns = Split.Columns;
                    splitRows = Split.Rows;
                    // If the freeze created the split, the saved counts and offsets are zeroed so
                    // nothing is restored. Otherwise the split sizes saved before clearing are
                    // reapplied below as an unfrozen split.
                    if (IsShowOutline()) {
                        splitColumns = (splitRows = 0);
                        int offset;
                        ref SplitState split = ref Split;
                        split.SetLeftOffset(offset = 0);
                        split.SetTopOffset(offset);
                        SetShowOutline(false);
                    }
                    Split.Columns = (Split.Rows = 0);
                    Split.SetTopOffset(0);
                    Split.SetLeftOffset(0);
                    SetFrozen(false);
                    if (splitColumns != 0) {
                        TrySetSplitColumns(splitColumns);
                    }
                    if (splitRows != 0) {
                        TrySetSplitRows(splitRows);
                    }
                }
                UpdatePaneLayout();
                NotifyChange(CheckState2.Layout);
            }
        }

        public SpreadsheetGear.Color GridlineColor {
            get {
                VerifyWorksheet();
                // With the IsShowFormulas flag set, the stored GridColor is returned; otherwise
                // the color comes from the workbook palette at index HeaderWidth.
                return (IsShowFormulas()) ? GridColor : owner.workbook.GetColor(HeaderWidth);
            }
            set {
                VerifyWorksheet();
                int colorIndex = owner.workbook.GetColorIndex(value);
                // Setting a color always clears the IsShowFormulas flag, and the notification is
                // raised only when the flag or the index changes.
                if (IsShowFormulas() || colorIndex != HeaderWidth) {
                    SetShowFormulas(false);
                    HeaderWidth = colorIndex;
                    NotifyChange(CheckState2.Gridlines);
                }
            }
        }

        public int GridlineColorIndex {
            get {
                VerifyWorksheet();
                // -1 is returned while the IsShowFormulas flag is set; otherwise the stored
                // HeaderWidth is converted back with SymbolCodec.ToCodeIndex.
                return (IsShowFormulas()) ? -1 : SymbolCodec.ToCodeIndex(HeaderWidth);
            }
            set {
                VerifyWorksheet();
                // -1 sets the IsShowFormulas flag and keeps the stored index. Any other value is
                // encoded with SymbolCodec.EncodeWithEscape64 and stored, and the flag is cleared.
                if (value == -1) {
                    if (!IsShowFormulas()) {
                        SetShowFormulas(true);
                        NotifyChange(CheckState2.Gridlines);
                    }
                } else {
                    int colorIndex = SymbolCodec.EncodeWithEscape64(value);
                    if (IsShowFormulas() || colorIndex != HeaderWidth) {
                        SetShowFormulas(false);
                        HeaderWidth = colorIndex;
                        NotifyChange(CheckState2.Gridlines);
                    }
                }
            }
        }

        /// <summary>
        /// Gridline color index read and written by GridlineColor and GridlineColorIndex, and
        /// written as colorId in sheetView.
        /// </summary>
        internal int HeaderWidth;
        /// <summary>
        /// View flags tested for page break preview and for the Frozen and FreezeColumns
        /// combination that chooses the pane state string.
        /// </summary>
        internal SheetFlags ViewFlags2;
        internal ushort LayoutFlags;
        internal Pane ActivePane2;
        /// <summary>
        /// Split column and row counts plus the second pane's first row and column; a count of zero
        /// means no split on that axis.
        /// </summary>
        internal SplitState Split;
        private int topRow;
        private int leftColumn;
        private short frozenFlags;
        internal ShapeFilter SelectedShapes;
        /// <summary>
        /// Zoom percent written as zoomScale unless it is 0 or 100.
        /// </summary>
        internal ushort ZoomPercent;
        private Pane[] paneCache;

        /// <summary>
        /// Sheet whose workbook supplies the color palette for GridlineColor.
        /// </summary>
        private BiffSheet owner;
    }

}
