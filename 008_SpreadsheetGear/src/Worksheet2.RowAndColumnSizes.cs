/*
 * Answers sizing and layout questions for a sheet grid: row heights, column widths, offsets turned
 * back into fractional row or column positions, merged-cell lookups, border lines, hyperlinks,
 * display text and range parsing. Sizes come from run-length stores (CellLevels for row heights,
 * ProtectionOptions for column widths), each paired with a flag store (CellFlags for rows, flags
 * for columns). Most range methods walk a size store and its flag store in step, advancing to
 * whichever run ends first and skipping runs whose flag value has bit 8 set. The offset-to-row
 * searches call AutoFitRows on rows whose flags lack bits 256, 32 and 8; AutoFitRows sets bit 256
 * when done, so the search re-reads the row and moves on. Number formatting and range parsing
 * borrow shared buffers on SetImpl and the calculation engine's stack, and they release stack
 * slots and parsed expressions before returning.
 */
using System;
using System.Collections.Generic;
using SpreadsheetGear;

internal partial class Worksheet2
{
    /// <summary>
    /// Expand <paramref name="range"/> to the entire merged cell if the top/left cell of
    /// <paramref name="range"/> is within a merged cell.
    /// </summary>
    /// <param name="range">Original range.</param>
    /// <param name="mergedCells">Merged cell list, or <c>null</c> if there aren't any merged cells.</param>
    /// <returns>The merged cell as a range, or <paramref name="range"/> if it isn't within one.</returns>
    internal IRange ExpandMergeRange(IRange range, List<Range2> mergedCells)
    {
        // A null list means the sheet has no merged cells, so the original range comes back
        // unchanged.
        if (mergedCells != null)
        {
            // Only the top-left cell of range is tested; a range that starts outside a merge but
            // crosses one is returned as it is.
            int row = range.Row;
            int column = range.Column;
            int n = mergedCells.Count;
            // Linear scan in list order; the first merge containing the cell wins.
            for (int i = 0; i < n; i++)
            {
                Range2 merge = mergedCells[i];
                // On a match a new RangeImpl over the whole merged area is built, not the input
                // range.
                if (merge.Contains(row, column))
                    return new RangeImpl(this, merge);
            }
        }

        return range;
    }

    /// <summary>
    /// Expand <paramref name="row"/>/<paramref name="column"/> to top/left corner if cell is
    /// within a merged range.  Otherwise do nothing.
    /// </summary>
    /// <param name="row">Row to expand if needed.</param>
    /// <param name="column">Column to expand if needed.</param>
    /// <param name="mergedCells">Merged cell list, or <c>null</c> if there aren't any merged cells.</param>
    internal void ExpandMergedCell(ref int row, ref int column, List<Range2> mergedCells)
    {
        // row and column are left untouched when the list is null or no merge contains the cell.
        // Example: with a merge over rows 1..3 and columns 1..3, cell (3,2) becomes row 1, column
        // 1.
        if (mergedCells != null)
        {
            int n = mergedCells.Count;
            for (int i = 0; i < n; i++)
            {
                Range2 merge = mergedCells[i];
                if (merge.Contains(row, column))
                {
                    row = merge.FirstRow();
                    column = merge.FirstColumn();
                    // Stops at the first containing merge; later entries are not consulted.
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Returns <c>true</c> if <paramref name="row"/>/<paramref name="column"/> is within
    /// any of the merged cells.
    /// </summary>
    internal bool IsMergedCell(int row, int column, List<Range2> mergedCells)
    {
        if (mergedCells != null)
        {
            // True on the first merge containing the cell; false for a null or empty list.
            for (int i = 0, n = mergedCells.Count; i < n; i++)
                if (mergedCells[i].Contains(row, column))
                    return true;
        }
        return false;
    }

    /// <summary>
    /// Gets the top and left border lines drawn for a cell, taking the neighbouring cells
    /// above and to the left into account and falling back to gridlines where no border is set.
    /// </summary>
    /// <param name="topRow">Row of the cell.</param>
    /// <param name="leftColumn">Column of the cell.</param>
    /// <param name="bottomRow">Row above the cell.</param>
    /// <param name="rightColumn">Column left of the cell.</param>
    /// <param name="drawGridlines"><c>true</c> if gridlines are drawn where there is no border.</param>
    /// <param name="gridlineColor">Color used for gridlines.</param>
    /// <param name="automaticColor">Color used for borders without a color.</param>
    /// <param name="topOut">Output: Style of the top line.</param>
    /// <param name="topOutColor">Output: Color of the top line.</param>
    /// <param name="leftOut">Output: Style of the left line.</param>
    /// <param name="leftOutColor">Output: Color of the left line.</param>
    /// <param name="isCellEmpty">Updated by the cell comments.</param>
    internal void ExtendBordersIntoRow(int topRow, int leftColumn, int bottomRow, int rightColumn, bool drawGridlines,
        Color gridlineColor, Color automaticColor,
        out ThemeIndex topOut, out Color topOutColor, out ThemeIndex leftOut, out Color leftOutColor,
        ref bool isCellEmpty)
    {
        // Gridlines start enabled only when drawGridlines is set. A fill pattern found for an edge
        // turns the plain gridline off there, and that edge then reports GridlineOverFill instead
        // of Gridline.
        bool topGridline = drawGridlines;
        bool leftGridline = drawGridlines;
        BorderLine top = default(BorderLine);
        BorderLine left = default(BorderLine);
        // The Defined flags are set by Comments.ApplyBorders and feed the Compare calls that
        // decide which of two adjoining borders is drawn.
        bool topDefined = false;
        bool leftDefined = false;

        // The cell itself is read only inside the grid, so the method can be called for the edge
        // past the last row or column. Its own top and left borders are the starting candidates.
        if (topRow <= 1048575 && leftColumn <= 16383)
        {
            CellRecord record = GetCellRecord(topRow, leftColumn);
            Pattern pattern = record.GetFill().Pattern();
            top = record.GetBorders().GetByIndex(BordersIndex.EdgeTop);
            left = record.GetBorders().GetByIndex(BordersIndex.EdgeLeft);
            Comments.ApplyBorders(topRow, leftColumn, ref top, ref topDefined, ref left, ref leftDefined, ref pattern, ref isCellEmpty);
            // A patterned fill in the cell suppresses plain gridlines on both its top and left
            // edges.
            if (pattern != 0)
                topGridline = leftGridline = false;
        }

        // bottomRow is the row above; a negative value skips it. The upper cell's bottom border
        // replaces the top candidate only when Compare ranks it strictly higher, so on a tie the
        // cell's own top border stays.
        if (bottomRow >= 0 && leftColumn <= 16383)
        {
            CellRecord record = GetCellRecord(bottomRow, leftColumn);
            Pattern edgeBottomPattern = record.GetFill().Pattern();
            BorderLine currentBottom = record.GetBorders().GetByIndex(BordersIndex.EdgeBottom);
            bool currentBottomDefined = false;
            Comments.ApplyBorders(bottomRow, leftColumn, ref currentBottom, ref currentBottomDefined, ref edgeBottomPattern, ref isCellEmpty);
            if (currentBottom.Compare(currentBottomDefined, top, topDefined, BookImpl) > 0)
                top = currentBottom;
            // A fill in the cell above affects only the shared top edge, not the left edge.
            if (edgeBottomPattern != 0)
                topGridline = false;
        }

        // The same contest for the left edge uses the right border of the cell in rightColumn; a
        // negative rightColumn skips it.
        if (rightColumn >= 0 && topRow <= 1048575)
        {
            CellRecord record = GetCellRecord(topRow, rightColumn);
            Pattern edgeRightPattern = record.GetFill().Pattern();
            BorderLine currentRight = record.GetBorders().GetByIndex(BordersIndex.EdgeRight);
            bool currentRightDefined = false;
            Comments.ApplyRightBorder(topRow, rightColumn, ref currentRight, ref currentRightDefined, ref edgeRightPattern, ref isCellEmpty);
            if (currentRight.Compare(currentRightDefined, left, leftDefined, BookImpl) > 0)
                left = currentRight;
            if (edgeRightPattern != 0)
                leftGridline = false;
        }

        // Borders without an explicit color take automaticColor; the gridline substitution below
        // can still replace the color.
        if (top.IsNoColor())
            topOutColor = automaticColor;
        else topOutColor = top.ToColor(BookImpl);

        if (left.IsNoColor())
            leftOutColor = automaticColor;
        else leftOutColor = left.ToColor(BookImpl);

        topOut = top.Style();
        // When no border style is set and gridlines are on, the edge becomes a gridline in
        // gridlineColor, whatever border color was computed above.
        if (topOut == ThemeIndex.None && drawGridlines)
        {
            topOut = topGridline ? ThemeIndex.Gridline : ThemeIndex.GridlineOverFill;
            topOutColor = gridlineColor;
        }

        leftOut = left.Style();
        if (leftOut == ThemeIndex.None && drawGridlines)
        {
            leftOut = leftGridline ? ThemeIndex.Gridline : ThemeIndex.GridlineOverFill;
            leftOutColor = gridlineColor;
        }
    }

    internal int ColumnOutlineLevel(int column)
    {
        // The low three bits of the column flags hold a zero-based level, so the result runs from
        // 1 to 8; a flags value of 0 gives 1.
        return (flags.GetValue(column) & 7) + 1;
    }

    internal int ColumnOutlineLevelCount()
    {
        return DisplayOptions.GetColumnExtent();
    }

    internal int GetCellBoxSize(TextMetrics metrics, int row, int column, bool ignoreColumnWidth)
    {
        // Takes the smaller of row height and column width in pixels (row height alone when
        // ignoreColumnWidth is set). That is capped by the default format's text height converted
        // from twips and never goes below zero. Example: row 20, column 64 and limit 15 give 15.
        int rowHeight = GetRowHeightPixels(metrics, row);
        int size = Math.Min(ignoreColumnWidth ? rowHeight : GetColumnWidthPixels(metrics, column), rowHeight);
        FontSpec format = DefaultFormat.DefaultRecord().GetFormat();
        int textHeight = metrics.GetTextWidth(ElementKind.CellText, format);
        int limit = metrics.TwipsToPixelsY(textHeight);
        return Math.Max(Math.Min(size, limit), 0);
    }

    internal int GetColumnWidthRaw(int column)
    {
        // Returns the stored width value unscaled, for hidden columns too; the pixel and point
        // getters convert it through TextMetrics.
        return ProtectionOptions.GetValue(column);
    }

    internal int GetColumnWidthPixels(TextMetrics metrics, int column)
    {
        // Column 16384, one past the last index 16383 used elsewhere, yields 0 like a hidden
        // column, so callers may ask for the column after the last.
        if (column != 16384 && !IsHiddenColumn(column))
            return metrics.ToPixels(ProtectionOptions.GetValue(column));
        return 0;
    }

    internal int GetColumnsWidthPixels(TextMetrics metrics, int firstColumn, int lastColumn)
    {
        int total = 0;
        int next, start, end, width, columnFlags, current;
        do
        {
            // Each pass covers columns from firstColumn to the nearest of lastColumn, the width
            // run's end and the flag run's end, so the chunk shares one width and one flag value.
            // Example: firstColumn 2, lastColumn 7, width run 0..4 and flag run 0..9 give chunk
            // 2..4; the next pass starts at 5.
            next = lastColumn + 1;
            ProtectionOptions.GetRun(firstColumn, out start, out end, out width);
            if (end + 1 < next)
                next = end + 1;
            flags.GetRun(firstColumn, out start, out end, out columnFlags);
            if (end + 1 < next)
                next = end + 1;
            // Runs with bit 8 set add nothing. Width is converted to pixels once per run and
            // multiplied by the column count, which equals summing each column's pixel width.
            if ((columnFlags & 8) == 0)
                total += metrics.ToPixels(width) * (next - firstColumn);
            current = next;
            firstColumn = current;
        } while (current <= lastColumn);
        return total;
    }

    internal double GetColumnWidthExact(TextMetrics metrics, int column)
    {
        // Same checks as GetColumnWidthPixels, but the stored width is scaled to points instead of
        // converted to pixels.
        if (column != 16384 && !IsHiddenColumn(column))
            return metrics.ScaleToPoints(ProtectionOptions.GetValue(column));
        return 0d;
    }

    internal double GetColumnWidthIgnoringHidden(TextMetrics metrics, int column)
    {
        // Unlike GetColumnWidthExact, hidden columns report their stored width; only the column
        // past the end gives 0.
        if (column != 16384)
            return metrics.ScaleToPoints(ProtectionOptions.GetValue(column));
        return 0d;
    }

    internal double GetColumnsWidthExact(TextMetrics metrics, int firstColumn, int lastColumn)
    {
        int total = 0;
        int next, start, end, width, columnFlags, current;
        do
        {
            next = lastColumn + 1;
            ProtectionOptions.GetRun(firstColumn, out start, out end, out width);
            if (end + 1 < next)
                next = end + 1;
            flags.GetRun(firstColumn, out start, out end, out columnFlags);
            if (end + 1 < next)
                next = end + 1;
            // Raw widths are summed first and scaled to points once at the end, so no per-column
            // rounding enters the total.
            if ((columnFlags & 8) == 0)
                total += width * (next - firstColumn);
            current = next;
            firstColumn = current;
        } while (current <= lastColumn);
        return metrics.ScaleToPoints(total);
    }

    internal double GetColumnLeft(TextMetrics metrics, int column)
    {
        // The left edge of a column, in points, is the total width of columns 0 to column-1 with
        // bit-8 runs excluded; column 0 starts at 0.
        if (column != 0)
            return GetColumnsWidthExact(metrics, 0, column - 1);
        return 0d;
    }

    /// <summary>
    /// Return display text for the given <paramref name="row"/>/<paramref name="column"/>.
    /// </summary>
    /// <param name="row">Row to obtain display text for.</param>
    /// <param name="column">Column to obtain display text for.</param>
    /// <param name="asDisplayed">As displayed in the user interface.</param>
    /// <returns>Display text for the given <paramref name="row"/> and <paramref name="column"/>.</returns>
    internal string GetResultText(int row, int column, bool asDisplayed)
    {
        CharBuffer result;
        GetResultText(row, column, asDisplayed, out result);
        // The text comes from the column's data store; an empty buffer maps to the empty literal
        // instead of a ToString call.
        if (result.Length() == 0)
            return "";

        return result.ToString();
    }

    /// <summary>
    /// Return display text for the given <paramref name="row"/>/<paramref name="column"/>.
    /// </summary>
    /// <param name="row">Row to obtain display text for.</param>
    /// <param name="column">Column to obtain display text for.</param>
    /// <param name="asDisplayed">As displayed in the user interface.</param>
    /// <param name="result">A buffer that holds the display text.</param>
    internal void GetResultText(int row, int column, bool asDisplayed, out CharBuffer result)
    {
        GetColumnData(column).GetText(row, asDisplayed, out result);
    }

    /// <summary>
    /// Formats <paramref name="value"/> with <paramref name="format"/>, replacing date and time
    /// formats by built-in ones and writing other values as plain numbers.
    /// </summary>
    /// <param name="format">Number format of the cell.</param>
    /// <param name="value">Number to be formatted.</param>
    /// <param name="result">A buffer that holds the text.</param>
    internal void GetTextFromNumber(NumberFormat2 format, double value, out CharBuffer result)
    {
        // The shared TextBuffer is cleared first because the plain-number paths append into it and
        // hand it back as the result.
        SetImpl.TextBuffer.SetLength(0);
        // Applies when the format's first section has digits and the value is a valid fractional
        // day count under the workbook's 1900 or 1904 date system. Built-in format 22 is used if
        // that section also has a suffix, otherwise built-in 14.
        if (format.FirstHasDigits() && DateValue.IsValidFractionalDays(value, BookImpl.Date1904))
        {
            if (format.FirstHasSuffix())
                format = BookImpl.GetNumberFormats().GetBuiltIn(22);
            else format = BookImpl.GetNumberFormats().GetBuiltIn(14);
        }
        else if (format.FirstHasSuffix() && DateValue.IsInDateRange(value, BookImpl.Date1904))
        {
            // Reached when the first test fails but the first section has a suffix and the value
            // lies in the date range.
            format = BookImpl.GetNumberFormats().GetBuiltIn(19);
        }
        else
        {
            // Percent formats print value times 100 followed by '%' only when that product is
            // whole. 0.25 prints "25%"; 0.255 gives 25.5 and falls through to the plain number
            // "0.255".
            if (format.FirstHasPercent() && DoubleMath.IsWhole(value * 100d))
            {
                value *= 100d;
                SetImpl.TextBuffer.AppendNumber(value, GetLocale());
                SetImpl.TextBuffer.Append('%');
                result = SetImpl.TextBuffer;
                return;
            }

            // Every other value is written as a plain locale number, with no format applied.
            SetImpl.TextBuffer.AppendNumber(value, GetLocale());
            result = SetImpl.TextBuffer;
            return;
        }

        // The chosen built-in format is rendered against a numeric slot pushed onto the engine
        // stack. The Pop after Render restores the stack, and the text is read from
        // SetImpl.FormatBuffer.
        CalculationEngine engine = GetEngine();
        engine.Context.Stack.Push();
        BondFunctions.NumericResult numeric = engine.Context.Stack.GetBarTop();
        numeric.SetValue(value);
        format.Render(BookImpl, numeric, ref SetImpl.FormatBuffer, 10, true);
        engine.Context.Stack.Pop();
        result = SetImpl.FormatBuffer.Output();
    }

    internal int CountVisible(ref FlagArray flagArray, int first, int last)
    {
        int count = 0;
        do
        {
            int start, end, value;
            // GetRun reports the whole run containing first, so each run is clipped to first..last
            // before counting. Example: first 3, last 10; a run 0..5 with value 0 adds 3, and a
            // run 6..20 with bit 8 set adds nothing and ends the loop.
            flagArray.GetRun(first, out start, out end, out value);
            if (start < first)
                start = first;
            if (end > last)
                end = last;
            if ((value & 8) == 0)
                count += end - start + 1;
            first = end + 1;
        } while (first <= last);
        return count;
    }

    internal void EvaluateVisible(ref CalculationEngine.EvalState state, BondFunctions.Operand operand)
    {
        int firstRow = state.Row1;
        int lastRow = state.Row2;
        int firstColumn = state.Column1;
        int lastColumn = state.Column2;
        // Rows are counted in CellFlags and columns in flags. If no row or column in the area has
        // bit 8 set, the whole area goes to Calculate unchanged.
        int visibleRows = CountVisible(ref CellFlags, firstRow, lastRow);
        int visibleColumns = CountVisible(ref flags, firstColumn, lastColumn);
        if (visibleRows != lastRow - firstRow + 1 || visibleColumns != lastColumn - firstColumn + 1)
        {
            // Otherwise the operand is resized to visible rows by visible columns. A zero-sized
            // result returns without filling.
            operand.Resize(visibleRows, visibleColumns);
            if (visibleRows * visibleColumns == 0)
                return;
            int row = firstRow;
            int rowOffset = 0;
            do
            {
                int rowStart, rowEnd, rowFlags;
                CellFlags.GetRun(row, out rowStart, out rowEnd, out rowFlags);
                if (rowStart < row)
                    rowStart = row;
                if (rowEnd > lastRow)
                    rowEnd = lastRow;
                // Each included row run is paired with each included column run, and FillRange
                // copies that block to rowOffset/columnOffset. These offsets advance only past
                // included runs, so the output is packed without gaps. The state's bounds are
                // overwritten per block, so the caller sees the last block's bounds afterwards.
                if ((rowFlags & 8) == 0)
                {
                    int column = firstColumn;
                    int columnOffset = 0;
                    do
                    {
                        int columnStart, columnEnd, columnFlags;
                        flags.GetRun(column, out columnStart, out columnEnd, out columnFlags);
                        if (columnStart < column)
                            columnStart = column;
                        if (columnEnd > lastColumn)
                            columnEnd = lastColumn;
                        if ((columnFlags & 8) == 0)
                        {
                            state.Row1 = rowStart;
                            state.Row2 = rowEnd;
                            state.Column1 = columnStart;
                            state.Column2 = columnEnd;
                            FillRange(ref state, operand.Values(), rowOffset, columnOffset);
                            columnOffset += columnEnd - columnStart + 1;
                        }
                        column = columnEnd + 1;
                    } while (column <= lastColumn);
                    rowOffset += rowEnd - rowStart + 1;
                }
                row = rowEnd + 1;
            } while (row <= lastRow);
            return;
        }
        Calculate(ref state, operand);
    }

    internal bool HasHyperlink(int row, int column)
    {
        try
        {
            // A cell counts as linked if its formula is a hyperlink formula, if any PivotTables
            // entry contains it, or if a shape collection exists and has a comment at the cell.
            BondFunctions.Expression formula = GetColumnData(column).FindFormula(row);
            if (formula != null && formula.IsHyperlink())
                return true;
            CellBand.FormatStore links = PivotTables;
            int i = links.Count();
            while (i != 0)
            {
                i--;
                if (links.Get(i).Contains(row, column))
                    return true;
            }
            DrawingContainer.ShapeImpl.ShapeCollection shapes = ShapeCollection;
            if (shapes != null)
                return shapes.FindCommentAt(row, column) != null;
        }
        catch
        {
            // Any exception raised during the lookup is reported as true instead of propagating.
            return true;
        }
        return false;
    }

    internal CellBand GetHyperlink(int row, int column)
    {
        // For a hyperlink formula the engine supplies the address, and a new CellBand for this
        // single cell is returned; it is not added to PivotTables here.
        BondFunctions.Expression formula = GetColumnData(column).GetFormula(row);
        if (formula != null && formula.IsHyperlink())
        {
            string address = GetEngine().GetHyperlinkAddress(this, formula, row, column);
            string subAddress = null;
            if (address != null)
            {
                // The address is split at its first '#': "book.xlsx#Sheet2!A1" gives address
                // "book.xlsx" and subAddress "Sheet2!A1". Without a '#', subAddress stays null.
                int index = address.IndexOf('#');
                if (index >= 0)
                {
                    subAddress = address.Substring(index + 1, address.Length - (index + 1));
                    address = address.Substring(0, index);
                }
            }
            return new CellBand(PivotTables, new Range2(row, column), null, false, null, subAddress, address, null);
        }
        // Stored links are searched from the last entry back, so where links overlap the later
        // entry is returned; null when none contains the cell.
        int i = PivotTables.Count();
        while (i != 0)
        {
            i--;
            CellBand link = PivotTables.Get(i);
            if (link.Contains(row, column))
                return link;
        }
        return null;
    }

    internal NumberFormat2 GetNumberFormat(int row, int column)
    {
        return GetCellRecord(row, column).GetNumberFormat();
    }

    internal NumberFormat2 GetDisplayNumberFormat(int row, int column)
    {
        return GetCell(row, column).GetNumberFormat();
    }

    internal void CreateFormatCursor(out FormatCursor cursor)
    {
        cursor = new FormatCursor(SetImpl.GetLocale(), formatCache);
    }

    internal int RowOutlineLevel(int row)
    {
        // As with columns, the low three bits of the row flags plus one give a level from 1 to 8.
        return (CellFlags.GetValue(row) & 7) + 1;
    }

    internal int RowOutlineLevelCount()
    {
        return DisplayOptions.GetRowExtent();
    }

    internal int GetRowHeightTwips(int row)
    {
        // RefreshRows runs for the row before its height is read from CellLevels; hidden rows
        // report 0.
        RefreshRows(row, row);
        if (!IsHiddenRow(row))
            return CellLevels.GetValue(row);
        return 0;
    }

    internal int GetRowHeightPixels(TextMetrics metrics, int row)
    {
        // Row 1048576, one past the last row index, yields 0 without touching the row stores.
        if (row != 1048576)
        {
            RefreshRows(row, row);
            if (!IsHiddenRow(row))
                return metrics.TwipsToPixelsY(CellLevels.GetValue(row));
        }
        return 0;
    }

    internal int GetRowsHeightPixels(TextMetrics metrics, int firstRow, int lastRow)
    {
        RefreshRows(firstRow, lastRow);
        int total = 0;
        int next, start, end, height, rowFlags, current;
        do
        {
            // Walks height and flag runs in step, as the column sums do. The twips-to-pixel
            // conversion happens once per run and is multiplied by the row count, so the total
            // equals the sum of per-row pixel heights.
            next = lastRow + 1;
            CellLevels.GetRun(firstRow, out start, out end, out height);
            if (end + 1 < next)
                next = end + 1;
            CellFlags.GetRun(firstRow, out start, out end, out rowFlags);
            if (end + 1 < next)
                next = end + 1;
            if ((rowFlags & 8) == 0)
                total += metrics.TwipsToPixelsY(height) * (next - firstRow);
            current = next;
            firstRow = current;
        } while (current <= lastRow);
        return total;
    }

    internal double GetRowHeightPoints(int row)
    {
        if (row != 1048576)
        {
            RefreshRows(row, row);
            if (!IsHiddenRow(row))
                return CellLevels.GetValue(row) / 20d;
        }
        return 0d;
    }

    internal double GetRowHeightPointsIgnoringHidden(int row)
    {
        if (row != 1048576)
        {
            RefreshRows(row, row);
            // Hidden rows still report their stored height here.
            return CellLevels.GetValue(row) / 20d;
        }
        return 0d;
    }

    internal double GetColumnAtOffset(TextMetrics metrics, double offset)
    {
        // Turns a pixel offset from the left edge into a fractional column position; offsets at or
        // below zero give 0.
        if (offset <= 0d)
            return 0d;
        int column = 0;
        int lastVisibleEnd = 0;
        int start, end, width, next, columnFlags;
        double columnWidth;
        int count;
        double total;
        int back;
        double backWidth, result;
        int current;
        do
        {
            // next becomes the smaller end of the width run and the flag run, so the chunk from
            // column to next-1 shares one width and one flag value.
            ProtectionOptions.GetRun(column, out start, out end, out width);
            next = end + 1;
            flags.GetRun(column, out start, out end, out columnFlags);
            if (next > end + 1)
                next = end + 1;
            // Only chunks without bit 8 and with nonzero width consume offset; lastVisibleEnd
            // records the column after the last such chunk.
            if ((columnFlags & 8) == 0 && width != 0)
            {
                lastVisibleEnd = next;
                columnWidth = metrics.ToPixels(width);
                count = next - column;
                total = columnWidth * count;
                offset -= total;
                if (offset <= 0d)
                {
                    // Once the offset goes negative it is stepped back by whole columns (the cast
                    // truncates toward zero), leaving a fraction. Example: 64-pixel columns in run
                    // 0..9 with offset 100 give offset -540, back -8, count 2, total 128, offset
                    // -28 and result 2 + (-28/128)*2 = 1.5625.
                    back = (int)(offset / columnWidth);
                    count += back;
                    backWidth = back * columnWidth;
                    total += backWidth;
                    offset -= backWidth;
                    // The result is capped just below 16384. When total is zero, the whole column
                    // count is returned without a fraction.
                    if (total != 0d)
                        result = Math.Min(column + count + offset / total * count, 16383.9990234375);
                    else
                        result = column + count;
                    return result;
                }
            }
            else if (next > 16383 && lastVisibleEnd < 16383.9990234375)
            {
                // A hidden or zero-width run reaching the last column ends the search at the end
                // of the last counted chunk, as a whole number.
                return lastVisibleEnd;
            }
            current = next;
            column = current;
        } while (current <= 16383);
        // An offset beyond every column returns the capped maximum.
        return 16383.9990234375;
    }

    internal double GetColumnAtOffsetExact(TextMetrics metrics, double offset)
    {
        // Same search as GetColumnAtOffset, but the offset is in points and widths are scaled with
        // ScaleToPoints instead of converted to pixels.
        if (offset <= 0d)
            return 0d;
        int column = 0;
        int lastVisibleEnd = 0;
        int start, end, width, next, columnFlags;
        double columnWidth;
        int count;
        double total;
        int back;
        double backWidth, result;
        int current;
        do
        {
            ProtectionOptions.GetRun(column, out start, out end, out width);
            next = end + 1;
            flags.GetRun(column, out start, out end, out columnFlags);
            if (next > end + 1)
                next = end + 1;
            if ((columnFlags & 8) == 0 && width != 0)
            {
                lastVisibleEnd = next;
                columnWidth = metrics.ScaleToPoints(width);
                count = next - column;
                total = columnWidth * count;
                offset -= total;
                if (offset <= 0d)
                {
                    back = (int)(offset / columnWidth);
                    count += back;
                    backWidth = back * columnWidth;
                    total += backWidth;
                    offset -= backWidth;
                    if (total != 0d)
                        result = Math.Min(column + count + offset / total * count, 16383.9990234375);
                    else
                        result = column + count;
                    return result;
                }
            }
            else if (next > 16383 && lastVisibleEnd < 16383.9990234375)
            {
                return lastVisibleEnd;
            }
            current = next;
            column = current;
        } while (current <= 16383);
        return 16383.9990234375;
    }

    internal double GetRowAtOffset(TextMetrics metrics, double offset)
    {
        // Turns a pixel offset from the top into a fractional row position, with the same
        // back-stepping as the column search.
        if (offset <= 0d)
            return 0d;
        int row = 0;
        int lastVisibleEnd = 0;
        while (true)
        {
            int start, end, height;
            CellLevels.GetRun(row, out start, out end, out height);
            int next = end + 1;
            int rowFlags;
            CellFlags.GetRun(row, out start, out end, out rowFlags);
            if (next > end + 1)
                next = end + 1;
            // Rows whose flags have none of bits 256, 32 and 8 are auto-fitted first unless a
            // drawing update is in progress. The loop does not advance in that branch. AutoFitRows
            // sets bit 256 on the rows it fits, so the same row is re-read and then takes the
            // measuring branch.
            if (!isDrawingUpdating && (rowFlags & 296) == 0)
            {
                // Rows row..next-1 are the ones to fit; the flag run's end is the limit for how
                // far a fitted chunk may extend.
                AutoFitRows(row, next - 1, end);
            }
            else
            {
                if ((rowFlags & 8) == 0 && height != 0)
                {
                    lastVisibleEnd = next;
                    int count = next - row;
                    double rowHeight = metrics.TwipsToPixelsY(height);
                    double total = rowHeight * count;
                    // Heights are converted from twips to pixels per chunk before the offset is
                    // reduced.
                    offset -= total;
                    if (offset <= 0d)
                    {
                        int back = (int)(offset / rowHeight);
                        count += back;
                        double backHeight = back * rowHeight;
                        total += backHeight;
                        offset -= backHeight;
                        double result;
                        if (total != 0d)
                            result = Math.Min(row + count + offset / total * count, 1048575.99609375);
                        else
                            result = row + count;
                        return result;
                    }
                }
                else if (next > 1048575 && lastVisibleEnd < 1048575.99609375)
                {
                    return lastVisibleEnd;
                }
                // Moves to the next chunk and leaves the loop after the last row index, returning
                // the capped maximum.
                if ((row = next) > 1048575)
                    break;
            }
        }
        return 1048575.99609375;
    }

    internal void PrepareRowsTo(double points)
    {
        // Called for its side effect: the search auto-fits every row it passes up to the given
        // height in points, and the position it returns is discarded.
        GetRowAtPoints(points);
    }

    internal double GetRowAtPoints(double points)
    {
        if (points <= 0d)
            return 0d;
        // Points become twips to match CellLevels, so heights need no conversion in the loop.
        // Example: 300-twip rows in run 0..99 and 22.5 points give 450 twips, back -98, count 2,
        // total 600, remainder -150 and result 2 + (-150/600)*2 = 1.5.
        points *= 20d;
        int row = 0;
        int lastVisibleEnd = 0;
        while (true)
        {
            int start, end, height;
            CellLevels.GetRun(row, out start, out end, out height);
            int next = end + 1;
            int rowFlags;
            CellFlags.GetRun(row, out start, out end, out rowFlags);
            if (next > end + 1)
                next = end + 1;
            if (!isDrawingUpdating && (rowFlags & 296) == 0)
            {
                AutoFitRows(row, next - 1, end);
            }
            else
            {
                if ((rowFlags & 8) == 0 && height != 0)
                {
                    lastVisibleEnd = next;
                    int count = next - row;
                    double total = (double)height * count;
                    points -= total;
                    if (points <= 0d)
                    {
                        int back = (int)(points / height);
                        count += back;
                        double backHeight = (double)back * height;
                        total += backHeight;
                        points -= backHeight;
                        double result;
                        if (total != 0d)
                            result = Math.Min(row + count + points / total * count, 1048575.99609375);
                        else
                            result = row + count;
                        return result;
                    }
                }
                else if (next > 1048575 && lastVisibleEnd < 1048575.99609375)
                {
                    return lastVisibleEnd;
                }
                if ((row = next) > 1048575)
                    break;
            }
        }
        return 1048575.99609375;
    }

    internal double GetRowsHeightPoints(int firstRow, int lastRow)
    {
        RefreshRows(firstRow, lastRow);
        double total = 0d;
        int next, start, end, height, rowFlags, current;
        do
        {
            next = lastRow + 1;
            CellLevels.GetRun(firstRow, out start, out end, out height);
            if (end + 1 < next)
                next = end + 1;
            CellFlags.GetRun(firstRow, out start, out end, out rowFlags);
            if (end + 1 < next)
                next = end + 1;
            if ((rowFlags & 8) == 0)
                total += (double)height * (double)(next - firstRow);
            current = next;
            firstRow = current;
        } while (current <= lastRow);
        return total / 20d;
    }

    internal int GetVisibleRowHeightTwips(int row)
    {
        RefreshRows(row, row);
        if (!IsHiddenRow(row))
            return CellLevels.GetValue(row);
        return 0;
    }

    internal int GetRowsHeightTwips(int firstRow, int lastRow)
    {
        RefreshRows(firstRow, lastRow);
        int total = 0;
        int next, start, end, height, rowFlags, current;
        do
        {
            next = lastRow + 1;
            CellLevels.GetRun(firstRow, out start, out end, out height);
            if (end + 1 < next)
                next = end + 1;
            CellFlags.GetRun(firstRow, out start, out end, out rowFlags);
            if (end + 1 < next)
                next = end + 1;
            // Same run walk as GetRowsHeightPoints, but the total stays in whole twips.
            if ((rowFlags & 8) == 0)
                total += height * (next - firstRow);
            current = next;
            firstRow = current;
        } while (current <= lastRow);
        return total;
    }

    internal double GetRowTop(int row)
    {
        // The top of a row in points is the total height of rows 0 to row-1 with bit-8 runs
        // excluded; row 0 starts at 0.
        if (row != 0)
            return GetRowsHeightPoints(0, row - 1);
        return 0d;
    }

    internal void GetCommentBounds(int row, int column, out double left, out double top, out double width, out double height)
    {
        Range2 area = new Range2(row, column);
        // A merge area containing the cell replaces the single cell, so the box sits right of the
        // merge's last column. Left is 9 points past that edge, top is 5 above the row top but not
        // less than 2, and width and height are fixed.
        TryGetMergeArea(ref area);
        left = CellGrid.ColumnToPoints(area.LastColumn() + 1) + 9d;
        top = Math.Max(CellGrid.RowToPoints(row) + -5d, 2d);
        width = 86.39999999999999;
        height = 54d;
    }

    internal DrawingContainer.ShapeImpl.ShapeCollection GetShapes()
    {
        // Created on first request and stored in ShapeCollection; later calls return the same
        // instance.
        if (ShapeCollection != null)
            return ShapeCollection;
        return ShapeCollection = new DrawingContainer.ShapeImpl.ShapeCollection(this);
    }

    private void AutoFitRows(int firstRow, int lastRow, int limitRow)
    {
        // Fits rows in chunks from firstRow. Each pass takes the largest height any column needs
        // at the current row, extends the chunk only while no column's runs change (never past
        // limitRow), and stores that height for the chunk. Passes repeat until lastRow is passed,
        // then bit 256 marks the fitted rows.
        TextMetrics metrics = GetTextMetrics();
        bool hasMerges = ContainsSpanCell(firstRow, limitRow);
        int row = firstRow;
        int end;
        int columnCount = columns.Length;
        // Trailing column stores whose last index lies before firstRow have nothing at these rows,
        // so they are dropped from the scan.
        while (columnCount != 0 && columns[columnCount - 1].LastIndex() < firstRow)
            columnCount--;
        // contextColumn is the last column whose calculation context still has rows at the current
        // row; because row only grows, it is only ever decremented.
        int contextColumn = CellContexts.Length - 1;
        Calculation2.CellPosition state = default(Calculation2.CellPosition);
        bool measureFormulas = metrics.IsAutoSized() && RenderSettings.MeasureFormulas();
        int next;
        do
        {
            int start, stop;
            CellRecord record;
            CellValues.GetRun(row, out start, out stop, out record);
            // end starts at limitRow and is lowered to each run end met in the row, so rows
            // row..end share the same records and content. A per-row measurement sets it to row.
            end = limitRow;
            if (stop < end)
                end = stop;
            if (record == null)
                record = DefaultFormat.DefaultRecord();
            FontSpec lastFormat = record.GetFormat();
            // The row-level record's font gives the starting height, so a row never fits below
            // that text height.
            int height = metrics.GetTextWidth(ElementKind.CellText, record.GetFormat());
            while (contextColumn >= 0 && row >= CellContexts[contextColumn].RowCount())
                contextColumn--;
            int fittedHeight;
            for (int column = 0; column <= 16383; column++)
            {
                bool isMergeAnchor = false;
                // Cells covered by a merge but not its anchor are not measured, and they pin end
                // to row.
                if (!hasMerges || !IsCoveredByMerge(row, column, out isMergeAnchor))
                {
                    record = null;
                    if (column < columnCount)
                    {
                        columns[column].GetRun(row, out start, out stop, out record);
                        if (stop < end)
                            end = stop;
                    }
                    if (record == null)
                    {
                        CellValues.GetRun(row, out start, out stop, out record);
                        if (stop < end)
                            end = stop;
                    }
                    // Records are looked up in the column store, then the row-level store, then
                    // the column's default record.
                    if (record == null)
                        record = DefaultFormat.RecordForColumn(column);
                    if (column <= contextColumn)
                    {
                        // Formulas are measured only when the metrics are auto-sized and the
                        // render settings ask for it. Wrapped, vertical and formula cells force a
                        // one-row chunk because their height depends on the row's own value.
                        bool hasFormula = measureFormulas && CellContexts[column].HasFormula(ref state, row, ref end);
                        if (hasFormula || record.WrapText() || record.IsVertical())
                        {
                            end = row;
                            Calculation2 context = CellContexts[column];
                            if (context.MoveTo(ref state, row))
                            {
                                // Wrapped text results are measured against the available width.
                                // That is the column's own pixel width, or for a merge anchor the
                                // sum of non-hidden columns to the merge's end, or for
                                // center-across-selection the following empty cells with that
                                // alignment. Vertical text gets width 0.
                                if (record.WrapText() && context.ResultKind(ref state) == CalcResult.Text)
                                {
                                    int width;
                                    if (record.IsVertical())
                                    {
                                        width = 0;
                                    }
                                    else
                                    {
                                        int columnWidth = metrics.ToPixels(ProtectionOptions.GetValue(column));
                                        if (isMergeAnchor)
                                        {
                                            if (IsHiddenColumn(column))
                                                columnWidth = 0;
                                            int mergeLastRow, mergeLastColumn;
                                            GetMergeEnd(row, column, out mergeLastRow, out mergeLastColumn);
                                            // Advancing column to the merge's last column makes
                                            // the outer loop skip the covered columns.
                                            while (column < mergeLastColumn)
                                            {
                                                column++;
                                                if (!IsHiddenColumn(column))
                                                    columnWidth += metrics.ToPixels(ProtectionOptions.GetValue(column));
                                            }
                                        }
                                        else if (record.HorizontalAlignment() == HAlign.CenterAcrossSelection)
                                        {
                                            if (IsHiddenColumn(column))
                                                columnWidth = 0;
                                            while (column < 16383 && !GetColumnData(column + 1).HasValue(row)
                                                && GetCellRecord(row, column + 1).HorizontalAlignment() == HAlign.CenterAcrossSelection)
                                            {
                                                column++;
                                                if (!IsHiddenColumn(column))
                                                    columnWidth += metrics.ToPixels(ProtectionOptions.GetValue(column));
                                            }
                                        }
                                        width = columnWidth;
                                    }
                                    double measuredWidth, measuredHeight;
                                    // The measured height is rounded to twips and kept if larger.
                                    // continue skips the format check and the default-boundary
                                    // jump for this cell.
                                    metrics.MeasureCell(context, ref state, record, width, out measuredWidth, out measuredHeight, false);
                                    int wrappedHeight = metrics.ToTwipsRounded(measuredHeight);
                                    if (wrappedHeight > height)
                                        height = wrappedHeight;
                                    continue;
                                }
                                if (hasFormula || record.IsVertical())
                                {
                                    double measuredWidth, measuredHeight;
                                    // Other formula results and vertical text are measured with
                                    // width 0, that is, without a wrapping width.
                                    metrics.MeasureCell(context, ref state, record, 0, out measuredWidth, out measuredHeight, false);
                                    int cellHeight = metrics.ToTwipsRounded(measuredHeight);
                                    if (cellHeight > height)
                                        height = cellHeight;
                                    continue;
                                }
                            }
                        }
                    }
                    FontSpec format = record.GetFormat();
                    // Font heights are measured only when the format object differs by reference
                    // from the last one, so runs of the same format are measured once.
                    if (!ReferenceEquals(format, lastFormat))
                    {
                        int formatHeight = metrics.GetTextWidth(ElementKind.CellText, record.GetFormat());
                        if (formatHeight > height)
                            height = formatHeight;
                        lastFormat = format;
                    }
                    // Beyond every stored column and every context, cells differ only at
                    // default-format boundaries, so the loop jumps to just before the next
                    // boundary.
                    if (column >= columnCount && column > contextColumn)
                        column = DefaultFormat.NextBoundary(column) - 1;
                }
                else
                {
                    end = row;
                }
            }
            // The fitted height is capped at 8180 twips.
            fittedHeight = Math.Min(height, 8180);
            // A multi-row chunk is cut to stop before the first row of any merge area overlapping
            // it, or to a single row. Example: row 10, end 50 and a merge on rows 20..22 give end
            // 19.
            if (end > row && hasMerges)
            {
                for (int i = 0; i < MergeAreaCount; i++)
                {
                    if (MergeAreas[i].OverlapsRows(row, end))
                    {
                        int mergeTop = MergeAreas[i].FirstRow();
                        if (end >= mergeTop)
                        {
                            end = Math.Max(row, mergeTop - 1);
                            if (end == row)
                                break;
                        }
                    }
                }
            }
            // Writes and invalidation happen only when the stored run at row does not already
            // cover through end with the same height.
            if (!HasUniformRowHeight(row, end, fittedHeight))
            {
                InvalidateCells(row, 0, end, 16383, true, false, false);
                // A chunk covering the whole sheet clears the height store and makes the fitted
                // height its default instead of writing a range.
                if (row == 0 && end == 1048575)
                {
                    CellLevels.Clear();
                    CellLevels.SetDefault(fittedHeight);
                }
                else
                {
                    CellLevels.SetRange(row, end, fittedHeight);
                }
            }
            next = end + 1;
            row = next;
        } while (next <= lastRow);
        // Bit 256 is set from firstRow to the last chunk's end, which may extend past lastRow up
        // to limitRow.
        CellFlags.SetBits(firstRow, end, 256, true);
    }

    private bool HasUniformRowHeight(int firstRow, int lastRow, int height)
    {
        int start, end, value;
        // True only if the single run containing firstRow reaches lastRow with the given height; a
        // run boundary inside the span gives false even if the heights match.
        CellLevels.GetRun(firstRow, out start, out end, out value);
        return lastRow <= end && value == height;
    }

    private void ThrowIfProtected()
    {
        // Sheets with ProtectContents set raise InvalidOperationException with the locale's
        // protection message.
        if (ProtectContents)
            throw new InvalidOperationException(GetLocale().SheetProtectedMessage);
    }

    internal IRange ParseRange(string text, ReferenceStyle style)
    {
        // The text is copied into the shared TextBuffer and read through a cursor. After a
        // successful parse only whitespace may remain, so "A1:B2 x" yields null rather than A1:B2.
        SetImpl.TextBuffer.Assign(text);
        FormatCursor cursor = new FormatCursor(GetLocale(), SetImpl.TextBuffer);
        IRange range = ParseRange(ref cursor, CalculationEngine.CellRefContext.ParseState.Read, style);
        if (range != null)
        {
            cursor.SkipWhitespace();
            if (!cursor.AtEnd())
                range = null;
        }
        return range;
    }

    private IRange ParseRange(ref FormatCursor cursor, CalculationEngine.CellRefContext.ParseState target, ReferenceStyle style)
    {
        BondFunctions.Expression expression = null;
        CalculationEngine engine = GetEngine();
        try
        {
            int row, column;
            // Parsing and evaluation are anchored at the position GetActiveCellPosition reports.
            GetActiveCellPosition(out row, out column);
            expression = engine.Parse(ref cursor, this, row, column, ItemState.Option1, style, this, target, true, false, false, false);
            if (expression != null)
            {
                expression.Prepare();
                // The expression is prepared, evaluated and converted with ToRange; that result is
                // returned as is.
                return engine.Evaluate(this, expression, row, column, false).ToRange();
            }
        }
        finally
        {
            // The finally block ends the parse and releases the expression even when parsing or
            // evaluation throws.
            engine.EndParse();
            if (expression != null)
                expression.Release(engine);
        }
        return null;
    }

    private object EvaluateText(ref FormatCursor cursor, CalculationEngine.CellRefContext.ParseState target)
    {
        BondFunctions.Expression expression = null;
        CalculationEngine engine = GetEngine();
        try
        {
            int row, column;
            GetActiveCellPosition(out row, out column);
            // Same flow as ParseRange, but with ItemState.Option0 and SetImpl's reference style;
            // it returns the evaluated value converted through the engine stack.
            expression = engine.Parse(ref cursor, this, row, column, ItemState.Option0, SetImpl.GetReferenceStyle(), this, target, true, false, false, false);
            if (expression != null)
            {
                expression.Prepare();
                return engine.Evaluate(this, expression, row, column, false).ToValue(ref engine.Context.Stack);
            }
        }
        finally
        {
            engine.EndParse();
            if (expression != null)
                expression.Release(engine);
        }
        return null;
    }

    private void ExpandToCurrentRegion(ref Range2 area)
    {
        // Column growth stops at the last index of CellContexts; with no contexts the loop is
        // skipped and only the merge pass below applies.
        int lastColumn = CellContexts.Length - 1;
        while (lastColumn >= 0)
        {
            int top = area.FirstRow();
            int left = area.FirstColumn();
            int bottom = area.LastRow();
            int right = area.LastColumn();

            // These four loops grow the area diagonally toward each corner while the diagonal
            // neighbour has a value. Both edges move one step at a time, or only one once the
            // other hits the sheet border.
            while ((top > 0 || left > 0) && HasCellValue(Math.Max(0, top - 1), Math.Max(left - 1, 0)))
            {
                if (top > 0)
                    top--;
                if (left > 0)
                    left--;
            }
            while ((bottom < 1048575 || right < lastColumn) && HasCellValue(Math.Min(bottom + 1, 1048575), Math.Min(right + 1, lastColumn)))
            {
                if (bottom < 1048575)
                    bottom++;
                if (right < lastColumn)
                    right++;
            }
            while ((top > 0 || right < lastColumn) && HasCellValue(Math.Max(top - 1, 0), Math.Min(right + 1, lastColumn)))
            {
                if (top > 0)
                    top--;
                if (right < lastColumn)
                    right++;
            }
            while ((bottom < 1048575 || left > 0) && HasCellValue(Math.Min(bottom + 1, 1048575), Math.Max(left - 1, 0)))
            {
                if (bottom < 1048575)
                    bottom++;
                if (left > 0)
                    left--;
            }

            // Each edge then moves out one step if the adjacent row or column holds any value
            // across the current span.
            if (top > 0 && HasValuesIn(top - 1, left, top - 1, right))
                top--;
            if (bottom < 1048575 && HasValuesIn(bottom + 1, left, bottom + 1, right))
                bottom++;
            if (left > 0 && HasValuesIn(top, left - 1, bottom, left - 1))
                left--;
            if (right < lastColumn && HasValuesIn(top, right + 1, bottom, right + 1))
                right++;

            // Merge areas that overlap or touch the area within one row or column, and whose
            // top-left cell has a value, stretch the bounds to cover them.
            for (int i = 0; i < MergeAreaCount; i++)
            {
                Range2 merge = MergeAreas[i];
                if (merge.FirstRow() - 1 <= bottom && merge.LastRow() + 1 >= top
                    && merge.FirstColumn() - 1 <= right && merge.LastColumn() + 1 >= left
                    && HasCellValue(merge.FirstRow(), merge.FirstColumn()))
                {
                    if (merge.FirstRow() < top)
                        top = merge.FirstRow();
                    if (merge.LastRow() > bottom)
                        bottom = merge.LastRow();
                    if (merge.FirstColumn() < left)
                        left = merge.FirstColumn();
                    if (merge.LastColumn() > right)
                        right = merge.LastColumn();
                }
            }

            // Repeats until a pass leaves the bounds unchanged, since each growth can expose new
            // neighbours.
            if (area.EqualsBounds(top, left, bottom, right))
                break;
            area.SetBounds(top, left, bottom, right);
        }

        Range2 previous;
        do
        {
            // Absorbs every merge area overlapping the region. It repeats because each absorption
            // can make the region overlap another merge.
            previous = area;
            for (int i = 0; i < MergeAreaCount; i++)
            {
                if (area.OverlapsRange(MergeAreas[i]))
                    area.ExpandToInclude(MergeAreas[i]);
            }
        } while (!area.MatchesExactly(previous));
    }
}
