// Rectangular cell range kept as a value type: a start cell and an end cell.
internal struct Range2
{
    /// <summary>
    /// The top-left corner once ordered. Besides coordinates, each corner carries flag bits: Dirty
    /// marks a range built with more than one cell, Hidden a relative row and Locked a relative
    /// column. start's spare byte holds the Kind.
    /// </summary>
    internal Cell start;
    internal Cell end;

    /// <summary>
    /// Each axis whose first value exceeds its last is passed through ArrayEquality.ᜀ before
    /// construction; the constructor then sets Dirty only if the corners differ.
    /// </summary>
    internal static Range2 FromCorners(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        if (firstRow > lastRow)
            ArrayEquality.ᜀ(ref firstRow, ref lastRow);
        if (firstColumn > lastColumn)
            ArrayEquality.ᜀ(ref firstColumn, ref lastColumn);
        return new Range2(firstRow, firstColumn, lastRow, lastColumn);
    }

    /// <summary>
    /// Both corners are one cell and no Dirty bit is set, so IsModified stays false until the
    /// bounds differ or SetFlag(true) is called.
    /// </summary>
    internal Range2(int row, int column)
    {
        start = end = new Cell(row, column);
    }

    /// <summary>
    /// Corners are stored as given, without ordering. Dirty goes on both corners only when they
    /// differ: (4,2,4,2) leaves it clear, while (4,2,6,2) sets it.
    /// </summary>
    internal Range2(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        start = new Cell(firstRow, firstColumn);
        end = new Cell(lastRow, lastColumn);
        if (lastRow != firstRow || lastColumn != firstColumn)
            SetFlag(true);
    }

    /// <summary>
    /// Columns 0 to 16383 are the bounds IsFullRow tests, so after this call the range counts as
    /// entire rows; SpanAllRows likewise makes IsFullColumn true.
    /// </summary>
    internal void SpanAllColumns()
    {
        start.Column(0);
        end.Column(16383);
    }

    internal void SpanAllRows()
    {
        start.Row(0);
        end.Row(1048575);
    }

    internal void SetColumns(int firstColumn, int lastColumn)
    {
        start.Column(firstColumn);
        end.Column(lastColumn);
    }

    internal void SetRows(int firstRow, int lastRow)
    {
        start.Row(firstRow);
        end.Row(lastRow);
    }

    internal int FirstColumn()
    {
        return start.Column();
    }

    internal void FirstColumn(int value)
    {
        start.Column(value);
    }

    internal int LastColumn()
    {
        return end.Column();
    }

    internal void LastColumn(int value)
    {
        end.Column(value);
    }

    /// <summary>
    /// The count is inclusive: columns 2 to 5 give 4. An inverted range gives zero or less.
    /// </summary>
    internal int ColumnCount()
    {
        return end.Column() - start.Column() + 1;
    }

    /// <summary>
    /// The count is widened to long first, because every row by every column is 1048576 × 16384 =
    /// 17179869184 cells, beyond int's range.
    /// </summary>
    internal long CellCount()
    {
        return (long)RowCount() * ColumnCount();
    }

    /// <summary>
    /// A Dirty start keeps a range counted as modified after it shrinks to one cell, until
    /// ClearIfPoint or SetFlag(false) clears the bit.
    /// </summary>
    internal bool IsModified()
    {
        return FirstRow() != LastRow() || FirstColumn() != LastColumn() || start.Dirty();
    }

    internal void SetFlag(bool value)
    {
        end.Dirty(value);
        start.Dirty(value);
    }

    internal bool IsSingleCell()
    {
        return start.Row() == end.Row() && start.Column() == end.Column();
    }

    internal bool IsFullColumn()
    {
        return end.Row() == 1048575 && start.Row() == 0;
    }

    internal bool IsFullRow()
    {
        return end.Column() == 16383 && start.Column() == 0;
    }

    internal int FirstRow()
    {
        return start.Row();
    }

    internal void FirstRow(int value)
    {
        start.Row(value);
    }

    internal int LastRow()
    {
        return end.Row();
    }

    internal void LastRow(int value)
    {
        end.Row(value);
    }

    internal int RowCount()
    {
        return end.Row() - start.Row() + 1;
    }

    /// <summary>
    /// Entire columns keep their rows and entire rows keep their columns. Shifting rows 0 to
    /// 1048575 down by 3 changes only the columns, by the given column count.
    /// </summary>
    internal void Shift(int rows, int columns)
    {
        if (IsFullColumn())
            rows = 0;
        if (IsFullRow())
            columns = 0;
        start.Shift(rows, columns);
        end.Shift(rows, columns);
    }

    /// <summary>
    /// Clears Dirty only for a single cell, so IsModified then follows the bounds alone.
    /// </summary>
    internal void ClearIfPoint()
    {
        if (FirstRow() == LastRow() && FirstColumn() == LastColumn())
            SetFlag(false);
    }

    /// <summary>
    /// Each axis is clamped on its own: with rows 2 to 5, row 9 becomes 5 and row 0 becomes 2.
    /// </summary>
    internal void ClampToRange(ref int row, ref int column)
    {
        if (row < FirstRow())
            row = FirstRow();
        else if (row > LastRow())
            row = LastRow();
        if (column < FirstColumn())
            column = FirstColumn();
        else if (column > LastColumn())
            column = LastColumn();
    }

    /// <summary>
    /// The reverse of IsWithin: here this range sits inside the given box, while there the box sits
    /// inside this range.
    /// </summary>
    internal bool Intersects(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        return FirstRow() >= firstRow && LastRow() <= lastRow && FirstColumn() >= firstColumn && LastColumn() <= lastColumn;
    }

    /// <summary>
    /// Each difference is non-negative when the point is on the inside of that edge. OR-ing them
    /// gives a negative value if any one is negative, so one sign test checks all four. With rows 2
    /// to 5, row 7 gives 5 - 7 = -2 and the result is false.
    /// </summary>
    internal bool Contains(int row, int column)
    {
        return ((row - FirstRow()) | (LastRow() - row) | (column - FirstColumn()) | (LastColumn() - column)) >= 0;
    }

    internal bool IsWithin(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        return firstRow >= FirstRow() && lastRow <= LastRow() && firstColumn >= FirstColumn() && lastColumn <= LastColumn();
    }

    internal bool Encloses(Range2 other)
    {
        return other.FirstRow() >= this.FirstRow() && other.LastRow() <= this.LastRow() && other.FirstColumn() >= this.FirstColumn() && other.LastColumn() <= this.LastColumn();
    }

    /// <summary>
    /// Compares the value with the column bounds, as ContainsRowRange does; ContainsColumn and
    /// ContainsColumnRange compare with the row bounds.
    /// </summary>
    internal bool ContainsRow(int value)
    {
        return FirstColumn() <= value && value <= LastColumn();
    }

    internal bool ContainsRowRange(int first, int last)
    {
        return this.FirstColumn() <= first && last <= LastColumn();
    }

    internal bool ContainsColumn(int value)
    {
        return this.FirstRow() <= value && value <= LastRow();
    }

    internal bool ContainsColumnRange(int first, int last)
    {
        return this.FirstRow() <= first && last <= LastRow();
    }

    /// <summary>
    /// If the box spans all rows, a column edge inside it is cut away; otherwise, if it spans all
    /// columns, a row edge is cut. The result is false only when the box covers every column of the
    /// range. With columns 2 to 8 and a box over columns 0 to 4, FirstColumn becomes 5; a box over
    /// columns 4 to 5 lies in the middle and changes nothing.
    /// </summary>
    internal bool Subtract(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        // clears this range from inside the provided area
        if (firstRow <= this.FirstRow() && lastRow >= this.LastRow())
        {
            if (firstColumn <= this.FirstColumn() && this.FirstColumn() <= lastColumn)
            {
                if (this.LastColumn() <= lastColumn)
                    return false;

                this.FirstColumn(lastColumn + 1);
            }
            else if (firstColumn <= this.LastColumn() && this.LastColumn() <= lastColumn)
            {
                this.LastColumn(firstColumn - 1);
            }
        }
        else if (firstColumn <= this.FirstColumn() && lastColumn >= this.LastColumn())
        {
            if (firstRow <= this.FirstRow() && this.FirstRow() <= lastRow)
            {
                this.FirstRow(lastRow + 1);
            }
            else if (firstRow <= this.LastRow() && this.LastRow() <= lastRow)
            {
                this.LastRow(firstRow - 1);
            }
        }

        return true;
    }

    internal bool ApplyInsert(int firstRow, int firstColumn, int lastRow, int lastColumn, int rowCount, int columnCount)
    {
        int top;
        int left;
        int bottom;
        int right;

        top = FirstRow();
        left = FirstColumn();
        bottom = LastRow();
        right = LastColumn();
        // rowCount selects the row path, and columnCount is used only when rowCount is zero. Only
        // a range whose columns lie within firstColumn..lastColumn moves. Inserting 3 rows at row
        // 10 turns rows 12 to 15 into 15 to 18, and rows 5 to 12 into 5 to 15.
        if (rowCount != 0)
        {
            int limit;

            // For a negative count, limit is the last row of the band starting at firstRow, and a
            // range wholly inside that band returns false. A moved edge never ends up less than
            // firstRow - 1.
            limit = firstRow - rowCount - 1;

            if (firstColumn <= left && lastColumn >= right)
            {
                if (top >= firstRow)
                {
                    if (bottom <= limit)
                        return false;

                    top += rowCount;
                    if (top < firstRow - 1)
                        top = firstRow - 1;
                }

                if (bottom >= firstRow)
                {
                    bottom += rowCount;
                    if (bottom < firstRow - 1)
                        bottom = firstRow - 1;
                }
            }
        }
        else
        {
            int limit;

            limit = firstColumn - columnCount - 1;

            if (firstRow <= top && lastRow >= bottom)
            {
                if (left >= firstColumn)
                {
                    if (right <= limit)
                        return false;

                    left += columnCount;
                    if (left < firstColumn - 1)
                        left = firstColumn - 1;
                }

                // On the column path, as on the row path, the right edge moves whenever it is at
                // or past firstColumn.
                if (right >= firstColumn)
                {
                    right += columnCount;
                    if (right < firstColumn - 1)
                        right = firstColumn - 1;
                }
            }
        }

        // Only coordinates are written back; each corner's flags and the spare byte are kept.
        this.SetBounds(top, left, bottom, right);

        return true;
    }

    internal bool EqualsBounds(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        return FirstRow() == firstRow && LastRow() == lastRow &&
            FirstColumn() == firstColumn && LastColumn() == lastColumn;
    }

    /// <summary>
    /// Compares coordinates only; flag bits and the spare byte are ignored, as in EqualsBounds.
    /// </summary>
    internal bool MatchesExactly(Range2 other)
    {
        return start.IsSameAs(ref other.start) && end.IsSameAs(ref other.end);
    }

    internal bool MatchesExactlyRef(ref Range2 other)
    {
        return start.IsSameAs(ref other.start) && end.IsSameAs(ref other.end);
    }

    /// <summary>
    /// Grows by one cell on each side that has room, stopping at rows 0 and 1048575 and at columns
    /// 0 and 16383, so a range on the sheet edge grows only on its other sides.
    /// </summary>
    internal void ExpandByOne()
    {
        int value;

        if (FirstRow() > 0)
        {
            value = FirstRow();
            FirstRow(value - 1);
        }
        if (LastRow() < 1048575)
        {
            value = LastRow();
            LastRow(value + 1);
        }
        if (FirstColumn() > 0)
        {
            value = FirstColumn();
            FirstColumn(value - 1);
        }
        if (LastColumn() < 16383)
        {
            value = LastColumn();
            LastColumn(value + 1);
        }
    }

    /// <summary>
    /// Each corner hashes as row*31 + column. B3:B3, at row 2 and column 1, gives 63 per corner and
    /// 63*31 + 63 = 2016 in all. Flags are not part of the key, and different ranges can share one.
    /// </summary>
    internal int GetHashKey()
    {
        return start.HashKey() * 31 + end.HashKey();
    }

    internal void SetBounds(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        FirstRow(firstRow);
        FirstColumn(firstColumn);
        LastRow(lastRow);
        LastColumn(lastColumn);
    }

    /// <summary>
    /// Narrows the range to its intersection with other. It returns false when the two do not
    /// overlap, leaving inverted bounds in place.
    /// </summary>
    internal bool IntersectWith(Range2 other)
    {
        if (other.FirstRow() > FirstRow())
            FirstRow(other.FirstRow());
        if (other.LastRow() < LastRow())
            LastRow(other.LastRow());
        if (other.FirstColumn() > FirstColumn())
            FirstColumn(other.FirstColumn());
        if (other.LastColumn() < LastColumn())
            LastColumn(other.LastColumn());
        return IsValid();
    }

    /// <summary>
    /// Narrows the row bounds to first..last, as ExtendRows does for columns, and reports whether
    /// any rows remain: rows 2 to 9 with (5, 20) become 5 to 9.
    /// </summary>
    internal bool ExtendColumns(int first, int last)
    {
        if (first > FirstRow())
            FirstRow(first);
        if (last < LastRow())
            LastRow(last);
        return IsValid();
    }

    internal bool ExtendRows(int first, int last)
    {
        if (first > FirstColumn())
            FirstColumn(first);
        if (last < LastColumn())
            LastColumn(last);
        return IsValid();
    }

    /// <summary>
    /// Caps the end corner at the bounds FitsXlsLimits tests. A range that starts past them ends up
    /// inverted and returns false: rows 70000 to 80000 become 70000 to 65535.
    /// </summary>
    internal bool ClampToSheetLimits()
    {
        if (LastRow() > 65535)
            LastRow(65535);

        if (LastColumn() > 255)
            LastColumn(255);

        return IsValid();
    }

    /// <summary>
    /// Edges that touch count as overlap: rows 2 to 5 and rows 5 to 9 share row 5.
    /// </summary>
    internal bool OverlapsBox(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        return FirstRow() <= lastRow && LastRow() >= firstRow && FirstColumn() <= lastColumn && LastColumn() >= firstColumn;
    }

    internal bool OverlapsRows(int first, int last)
    {
        return FirstRow() <= last && LastRow() >= first;
    }

    internal bool OverlapsRange(Range2 other)
    {
        return FirstRow() <= other.LastRow() && LastRow() >= other.FirstRow() && FirstColumn() <= other.LastColumn() && LastColumn() >= other.FirstColumn();
    }

    internal bool OverlapsRangeRef(ref Range2 other)
    {
        return FirstRow() <= other.LastRow() && LastRow() >= other.FirstRow() && FirstColumn() <= other.LastColumn() && LastColumn() >= other.FirstColumn();
    }

    internal bool IsValid()
    {
        return FirstRow() <= LastRow() && FirstColumn() <= LastColumn();
    }

    internal bool FitsXlsLimits()
    {
        return LastRow() <= 65535 && LastColumn() <= 255;
    }

    /// <summary>
    /// Tests only the start corner, against the same bounds FitsXlsLimits applies to the end
    /// corner.
    /// </summary>
    internal bool FitsXlsColumns()
    {
        return FirstRow() <= 65535 && FirstColumn() <= 255;
    }

    /// <summary>
    /// The relative-row bit (Hidden) and the relative-column bit (Locked) move with the coordinates
    /// they mark, while Dirty and the spare byte stay with their corner. Rows 7 to 3 with a
    /// relative start row become 3 to 7, with the bit now on end.
    /// </summary>
    internal void Normalize()
    {
        int swap;
        if (FirstRow() > LastRow())
        {
            swap = FirstRow();
            FirstRow(LastRow());
            LastRow(swap);
            bool flag;
            flag = start.Hidden();
            start.Hidden(end.Hidden());
            end.Hidden(flag);
        }
        if (FirstColumn() > LastColumn())
        {
            swap = FirstColumn();
            FirstColumn(LastColumn());
            LastColumn(swap);
            bool flag;
            flag = start.Locked();
            start.Locked(end.Locked());
            end.Locked(flag);
        }
    }

    internal static void OrderPair(ref int first, ref int second)
    {
        if (first > second)
            ArrayEquality.ᜀ(ref first, ref second);
    }

    internal static void OrderCorners(ref int firstRow, ref int firstColumn, ref int lastRow, ref int lastColumn)
    {
        if (firstRow > lastRow)
            ArrayEquality.ᜀ(ref firstRow, ref lastRow);
        if (firstColumn > lastColumn)
            ArrayEquality.ᜀ(ref firstColumn, ref lastColumn);
    }

    /// <summary>
    /// An edge moves only if it lies inside the band, and only for a range whose other axis lies
    /// within the band's span; the moved end is capped at the last row or column. With rows 8 to
    /// 12, a band of rows 10 to 15 and a count of -2, only the bottom moves, giving 8 to 10.
    /// Crossed edges return false.
    /// </summary>
    internal bool ApplyRemove(int firstRow, int firstColumn, int lastRow, int lastColumn, int rowCount, int columnCount)
    {
        int top;
        int left;
        int bottom;
        int right;

        top = FirstRow();
        left = FirstColumn();
        bottom = LastRow();
        right = LastColumn();
        if (rowCount != 0)
        {
            if (firstColumn <= left && lastColumn >= right)
            {
                if (top >= firstRow && top <= lastRow)
                {
                    top += rowCount;
                }
                if (bottom >= firstRow && bottom <= lastRow)
                {
                    bottom += rowCount;
                    if (bottom > 1048575) bottom = 1048575;
                }
                if (top > bottom)
                    return false;
            }
        }
        else
        {
            if (firstRow <= top && lastRow >= bottom)
            {
                if (left >= firstColumn && left <= lastColumn)
                {
                    left += columnCount;
                }
                if (right >= firstColumn && right <= lastColumn)
                {
                    right += columnCount;
                    if (right > 16383) right = 16383;
                }
                if (left > right)
                    return false;
            }
        }

        this.SetBounds(top, left, bottom, right);

        return true;
    }

    /// <summary>
    /// Dirty and the spare byte are kept, so IsModified and Kind do not change.
    /// </summary>
    internal void ClearRelativeMarkers()
    {
        start.ClearRelativeMarkers();
        end.ClearRelativeMarkers();
    }

    /// <summary>
    /// Grows to the bounding box of both ranges; flags stay as they are.
    /// </summary>
    internal void ExpandToInclude(Range2 other)
    {
        if (other.FirstRow() < FirstRow())
            FirstRow(other.FirstRow());
        if (other.LastRow() > LastRow())
            LastRow(other.LastRow());
        if (other.FirstColumn() < FirstColumn())
            FirstColumn(other.FirstColumn());
        if (other.LastColumn() > LastColumn())
            LastColumn(other.LastColumn());
    }

    /// <summary>
    /// Grows the bounds just enough to hold the point: rows 2 to 5 with row 9 become 2 to 9.
    /// </summary>
    internal void ExpandToPoint(int row, int column)
    {
        if (row < FirstRow())
            FirstRow(row);
        if (row > LastRow())
            LastRow(row);
        if (column < FirstColumn())
            FirstColumn(column);
        if (column > LastColumn())
            LastColumn(column);
    }

    internal void ExpandToRect(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        if (firstRow < FirstRow())
            FirstRow(firstRow);
        if (lastRow > LastRow())
            LastRow(lastRow);
        if (firstColumn < FirstColumn())
            FirstColumn(firstColumn);
        if (lastColumn > LastColumn())
            LastColumn(lastColumn);
    }

    /// <summary>
    /// Works the other way: widens the caller's box to include this range and leaves this range
    /// unchanged.
    /// </summary>
    internal void ExpandRefs(ref int firstRow, ref int firstColumn, ref int lastRow, ref int lastColumn)
    {
        if (FirstRow() < firstRow)
            firstRow = FirstRow();
        if (LastRow() > lastRow)
            lastRow = LastRow();
        if (FirstColumn() < firstColumn)
            firstColumn = FirstColumn();
        if (LastColumn() > lastColumn)
            lastColumn = LastColumn();
    }

    #region the names other code uses
    /// <summary>
    /// The top-left and bottom-right corners, with their relative-reference bits.
    /// </summary>
    internal Cell First
    {
        // Cell is a struct, so the getter returns a copy; setting flags on it leaves the range
        // unchanged.
        get { return start; }
    }

    internal Cell Last
    {
        get { return end; }
    }

    internal int Row()
    {
        return FirstRow();
    }

    internal int Column()
    {
        return FirstColumn();
    }

    internal int GetBeginRow()
    {
        return FirstRow();
    }

    internal int GetBeginCol()
    {
        return FirstColumn();
    }

    internal int GetEndRow()
    {
        return LastRow();
    }

    internal int GetEndCol()
    {
        return LastColumn();
    }

    /// <summary>
    /// ᜋ and ᜌ return the row bounds, and ᜃ and ᜄ return the column bounds.
    /// </summary>
    internal int ᜋ()
    {
        return FirstRow();
    }

    internal int ᜌ()
    {
        return LastRow();
    }

    internal int ᜃ()
    {
        return FirstColumn();
    }

    internal int ᜄ()
    {
        return LastColumn();
    }

    internal void SetFirstRow(int value)
    {
        FirstRow(value);
    }

    internal void SetLastRow(int value)
    {
        LastRow(value);
    }

    internal void SetFirstColumn(int value)
    {
        FirstColumn(value);
    }

    internal void SetLastColumn(int value)
    {
        LastColumn(value);
    }

    internal void SetTopRow(int value)
    {
        FirstRow(value);
    }

    internal void SetBottomRow(int value)
    {
        LastRow(value);
    }

    internal void SetLeftColumn(int value)
    {
        FirstColumn(value);
    }

    internal void SetRightColumn(int value)
    {
        LastColumn(value);
    }

    /// <summary>
    /// Whether the range covers every row (whole columns) or every column (whole rows).
    /// </summary>
    internal bool IsEntireColumns()
    {
        return IsFullColumn();
    }

    internal bool IsEntireRows()
    {
        return IsFullRow();
    }

    /// <summary>
    /// A range whose last row or column lies before its first holds no cell.
    /// </summary>
    internal bool IsEmpty()
    {
        return !IsValid();
    }

    internal bool Matches(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        return EqualsBounds(firstRow, firstColumn, lastRow, lastColumn);
    }

    /// <summary>
    /// Whether the other range lies wholly inside this one.
    /// </summary>
    internal bool Contains(Range2 other)
    {
        return Encloses(other);
    }

    internal bool ᜀ(Range2 other)
    {
        return Encloses(other);
    }

    /// <summary>
    /// Whether the two ranges share a cell. (The four-int Intersects tests containment in a box.)
    /// </summary>
    internal bool Intersects(Range2 other)
    {
        return OverlapsRange(other);
    }
    #endregion
}
