/*
 * Computes the border lines of the cells a pane lays out and paints them as filled rectangles.
 * BuildBorders fills the borders array with one CellBorder per cell slot, covering every laid-out
 * row and column plus one extra row and column beyond them, and asks the sheet for each cell's two
 * edges against its previous visible row and column. TrimBorderRange can then clear edges inside a
 * clip rectangle. Paint reads the array through GetLeading and GetTrailing, merges runs of equal
 * edges, and fits each run's ends to the edges crossing there. BorderStyles decides which of two
 * meeting edges wins.
 */
using System;
using SpreadsheetGear;

internal class CellBorderPainter : UIElement.RendererBase.LayeredRenderer
{
    /// <summary>
    /// Supplies the layout that Paint and the index helpers use, and the host that BuildBorders
    /// reads gridline settings and visible ranges from.
    /// </summary>
    private PaneModel paneModel;

    /// <summary>
    /// Collects the rectangles of one Paint call: it is reset at the start and flushed by
    /// RemoveUIElements at the end.
    /// </summary>
    private CellExtent.RectangleList rectangles;

    /// <summary>
    /// Row-major, with cell (row, column) at row * (columns.Count() + 1) + column. It is only
    /// reallocated when too small, so it can be longer than the current grid.
    /// </summary>
    private CellBorderPainter.CellBorder[] borders;

    internal CellBorderPainter(PaneModel pane)
    {
        paneModel = pane;
        rectangles = new CellExtent.RectangleList();
    }

    /// <summary>
    /// Expects borders to be filled by BuildBorders for the same layout. Within the block of cells
    /// the clip covers, it keeps Leading edges only on the first row and Trailing edges only on the
    /// first column.
    /// </summary>
    internal void TrimBorderRange(LayoutContext context, CellBounds clip)
    {
        TextMetrics metrics = context.GetMetrics();
        CellLayout layout = context.GetCellLayout();
        ListMetrics.Bounds2 rows = layout.Rows();
        ListMetrics.Bounds2 columns = layout.Columns();
        Worksheet2 sheet = context.GetSheet();
        int rowCount = rows.Count() + 1;
        int columnCount = columns.Count() + 1;

        // Stops at the first column whose left line is at or past clip.Left. For example, with the
        // origin at 0, widths 20, 20, 20 and clip.Left 25, x becomes 20 and then 40, so
        // firstColumn is 2. The loop never passes the extra last column.
        int x = layout.OriginX();
        int firstColumn = 0;
        for (; firstColumn + 1 < columnCount && x < clip.Left(); firstColumn++)
            x += columns.ItemAt(firstColumn).Size();
        // Adds widths from firstColumn on until the running right edge reaches clip.Right. If no
        // edge reaches it, the loop ends at the extra last column.
        int lastColumn = firstColumn;
        for (; lastColumn + 1 < columnCount; lastColumn++)
        {
            x += columns.ItemAt(lastColumn).Size();
            if (x >= clip.Right())
                break;
        }

        int y = layout.OriginY();
        int firstRow = 0;
        for (; firstRow + 1 < rowCount && y < clip.Top(); firstRow++)
            y += rows.ItemAt(firstRow).Size();

        // Each row adds its height to y, and the walk stops once y reaches clip.Bottom. The extra
        // last row has no laid-out size, so its height comes from the sheet's next visible row
        // after rows.ItemAt(row - 1).
        for (int row = firstRow; row < rowCount; row++)
        {
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                // Uses the same row-major index as the one BuildBorders writes.
                int index = row * columnCount + column;
                // Leading edges are the ones Paint draws horizontally at a row's top.
                if (row != firstRow)
                    borders[index].ClearLeading();
                // Trailing edges are the ones Paint draws vertically at a column's left.
                if (column != firstColumn)
                    borders[index].ClearTrailing();
            }
            if (row + 1 < rowCount)
                y += rows.ItemAt(row).Size();
            else
                y += sheet.RowHeight(metrics, sheet.NextVisibleRow(rows.ItemAt(row - 1).Index(), RangeUtil.LastRow));
            if (y >= clip.Bottom())
                break;
        }
    }

    /// <summary>
    /// Fills borders for the current layout, covering each laid-out row and column plus one more of
    /// each, so that Paint has the edges past the last cell.
    /// </summary>
    internal void BuildBorders(LayoutContext context)
    {
        ShapeRenderer renderer = context.GetRenderer();
        Worksheet2 sheet = context.GetSheet();
        CellLayout layout = context.GetCellLayout();
        ListMetrics.Bounds2 rows = layout.Rows();
        ListMetrics.Bounds2 columns = layout.Columns();
        IPaneHost host = paneModel.GetPaneHost();
        SpreadsheetGear.Color gridlineColor;
        int gridlineColorIndex;
        bool showGridlines;
        host.GetGridlineInfo(out gridlineColor, out gridlineColorIndex, out showGridlines);
        // When gridlines are on and the host gives colour index -1, the colour comes from the
        // renderer's Option6 role brush. Without that brush, gridlines are turned off.
        if (showGridlines && gridlineColorIndex == -1)
        {
            ChartItem brush = renderer.GetRoleBrush(ValueKind.Option6);
            if (brush != null)
            {
                gridlineColor = brush.Color;
            }
            else
            {
                showGridlines = false;
                gridlineColor = SpreadsheetGear.Colors.Empty;
            }
        }

        int rowCount = rows.Count() + 1;
        int columnCount = columns.Count() + 1;
        int cellCount = rowCount * columnCount;
        // A single struct is filled in place by the out arguments of each GetCellBorders call and
        // then copied into the array.
        CellBorderPainter.CellBorder border = default(CellBorderPainter.CellBorder);
        if (borders == null || borders.Length < cellCount)
            borders = new CellBorderPainter.CellBorder[cellCount];

        // With no laid-out rows or columns, both counts are 1 and no entry is written, so borders
        // keeps its previous contents.
        if (rowCount > 1 && columnCount > 1)
        {
            bool printing = renderer.IsPrinting();
            SpreadsheetGear.Color automaticColor = ColorIndexes.DefaultBorderColor;
            int minRow, minColumn, maxRow, maxColumn;
            // Sets the limits for the neighbour searches below. On screen they come from the
            // host's visible-range values. When printing, the last laid-out row and column index
            // serve as the upper limits.
            if (!printing)
            {
                minRow = host.GetFirstVisibleRow();
                minColumn = host.GetFirstVisibleColumn();
                maxRow = host.GetVisibleRowCount();
                maxColumn = host.GetVisibleColumnCount();
            }
            else
            {
                minRow = host.GetFirstVisibleRow();
                maxRow = rows.ItemAt(rowCount - 2).Index();
                minColumn = host.GetFirstVisibleColumn();
                maxColumn = columns.ItemAt(columnCount - 2).Index();
            }

            // Looks for the nearest visible row above the first laid-out row, but not below
            // minRow. For example, with the first row at 10, row 9 hidden and row 8 visible,
            // previousRow is 8. If none is found it becomes -1.
            int previousRow = rows.ItemAt(0).Index() - 1;
            for (; previousRow >= minRow && !sheet.IsRowVisible(previousRow); previousRow--)
            {
            }
            if (previousRow < minRow)
                previousRow = -1;

            // Does the same search for columns. Its result is the starting previous column of
            // every row.
            int firstPreviousColumn = columns.ItemAt(0).Index() - 1;
            for (; firstPreviousColumn >= minColumn && !sheet.IsColumnVisible(firstPreviousColumn); firstPreviousColumn--)
            {
            }
            if (firstPreviousColumn < minColumn)
                firstPreviousColumn = -1;

            int next = 0;
            // The extra last column slot holds the next visible column after the last laid-out
            // one. When that column lies past maxColumn, it is replaced by the fixed value 16384.
            int lastColumn = sheet.NextVisibleColumn(columns.ItemAt(columnCount - 2).Index(), maxColumn + 1);
            if (lastColumn > maxColumn)
                lastColumn = 16384;

            for (int r = 0; r < rowCount; r++)
            {
                int row;
                // Laid-out rows use their own index. The extra last row takes the next visible
                // row, or the fixed value 1048576 when that row lies past maxRow.
                if (r + 1 < rowCount)
                {
                    row = rows.ItemAt(r).Index();
                }
                else
                {
                    row = sheet.NextVisibleRow(rows.ItemAt(r - 1).Index(), maxRow + 1);
                    if (row > maxRow)
                        row = 1048576;
                }

                // Each row starts again from the column before the first laid-out one.
                int previousColumn = firstPreviousColumn;
                for (int c = 0; c < columnCount; c++)
                {
                    int column = c + 1 < columnCount ? columns.ItemAt(c).Index() : lastColumn;
                    bool needsRefresh = false;
                    // Gives the edges between this cell and its previous row and column, taking
                    // the gridline settings into account. It can raise needsRefresh, which is
                    // passed on to the context.
                    sheet.GetCellBorders(row, column, previousRow, previousColumn, showGridlines, gridlineColor, automaticColor,
                        out border.Leading.Style, out border.Leading.Color,
                        out border.Trailing.Style, out border.Trailing.Color,
                        ref needsRefresh);
                    if (needsRefresh)
                        context.SetNeedsRefresh(true);
                    // Columns form the inner loop, so next matches row * columnCount + column.
                    borders[next++] = border;
                    previousColumn = column;
                }
                previousRow = row;
            }
        }
    }

    /// <summary>
    /// Works in two passes: vertical lines column by column, then horizontal lines row by row. Each
    /// pass joins neighbouring cells into one run when their edges have the same style and colour
    /// and no crossing edge beats them. The run's ends are then moved so that whichever line wins
    /// covers the junction.
    /// </summary>
    internal override void Paint(ShapeRenderer renderer)
    {
        this.BeginPaint(renderer, true);
        rectangles.Reset(0);
        CellLayout layout = paneModel.GetCellLayout();
        ListMetrics.Bounds2 rows = layout.Rows();
        ListMetrics.Bounds2 columns = layout.Columns();
        int rowCount = rows.Count() + 1;
        int columnCount = columns.Count() + 1;
        // Only printing applies the zoom; on screen the renderer origin is used unscaled.
        double zoom = renderer.IsPrinting() ? renderer.ZoomPercent() * 0.01 : 1d;
        double scaleX = renderer.OriginX() * zoom;
        // Both values are at least 1 pixel. For example, with OriginX 720 and zoom 1, offsetX =
        // round(1.25) = 1 and widthX = round(10) = 10. With OriginX 96, offsetX rounds to 0 and is
        // raised to 1, and widthX = round(1.33) = 1.
        int offsetX = Math.Max((int)Math.Round(scaleX * 0.001736111111111111), 1);
        int widthX = Math.Max((int)Math.Round(scaleX * 0.013888888888888888), 1);
        double scaleY = renderer.OriginY() * zoom;
        int offsetY = Math.Max((int)Math.Round(scaleY * 0.001736111111111111), 1);
        int widthY = Math.Max((int)Math.Round(scaleY * 0.013888888888888888), 1);
        // Paints the gap between the two strips of a Value6 edge.
        ChartItem background = renderer.CreateSolidBrush(ColorIndexes.DefaultInteriorColor);

        BorderEdge edge = default(BorderEdge);
        BorderEdge nextEdge = default(BorderEdge);
        BorderEdge prevEdge = default(BorderEdge);
        BorderEdge startLeft = default(BorderEdge);
        BorderEdge startRight = default(BorderEdge);
        BorderEdge endLeft = default(BorderEdge);
        BorderEdge endRight = default(BorderEdge);

        // x is the position of the vertical line at the left of the current column.
        int x = layout.OriginX() + 1;
        for (int column = 0; column < columnCount; column++)
        {
            int y = layout.OriginY() + 1;
            prevEdge = default(BorderEdge);
            // Only laid-out rows start runs, and the extra row serves only as a neighbour. In
            // column 0, startLeft and endLeft are never assigned and so stay default.
            for (int row = 0; row + 1 < rowCount; row++)
            {
                int rowTop = y;
                int top = rowTop;
                y += rows.ItemAt(row).Size();
                if (row != 0)
                    this.GetTrailing(row - 1, column, out prevEdge);
                if (column != 0)
                    this.GetLeading(row, column - 1, out startLeft);
                this.GetLeading(row, column, out startRight);
                this.GetTrailing(row, column, out edge);
                // Extends the run downward while the next cell's Trailing edge matches in style
                // and colour, the edge is not Value6, and neither horizontal edge at the joint
                // beats it. The run never takes in the extra last row.
                do
                {
                    this.GetTrailing(row + 1, column, out nextEdge);
                    if (column != 0)
                        this.GetLeading(row + 1, column - 1, out endLeft);
                    this.GetLeading(row + 1, column, out endRight);
                    if (row + 2 >= rowCount || edge.Style == ThemeIndex.Value6 || edge.Style != nextEdge.Style
                        || !(edge.Color == nextEdge.Color) || edge.CompareEdge(ref endLeft) < 0 || edge.CompareEdge(ref endRight) < 0)
                        break;
                    row++;
                    y += rows.ItemAt(row).Size();
                }
                while (row + 1 < rowCount);

                int bottom = y - 1;
                // Each value is positive when that neighbour beats the run's edge and negative
                // when the run's edge wins.
                int cmpPrev = prevEdge.CompareEdge(ref edge);
                int cmpStartLeft = startLeft.CompareEdge(ref edge);
                int cmpStartRight = startRight.CompareEdge(ref edge);
                int cmpNext = nextEdge.CompareEdge(ref edge);
                int cmpEndLeft = endLeft.CompareEdge(ref edge);
                int cmpEndRight = endRight.CompareEdge(ref edge);
                // Styles whose GetOffset(..., false) is 0 give left == x and draw nothing in this
                // pass.
                int left = x - edge.GetOffset(offsetX, widthX, false);
                if (left < x)
                {
                    // Only Value5 and Value6 have a span, so most lines lie wholly left of x. For
                    // example, with widthX 2, a Value5 edge gives left = x - 4 and right = x + 1,
                    // which makes it 6 pixels wide.
                    int right = x + edge.GetSpan(offsetX, widthX) - 1;
                    // If a neighbour at the top wins, or two of the three are Value6, the run
                    // starts below the crossing line. If all three lose, it reaches up over them
                    // by their offset. On ties it keeps rowTop.
                    if (AnyPositive(cmpPrev, cmpStartLeft, cmpStartRight) || HasDoublePair(prevEdge.Style, startLeft.Style, startRight.Style))
                        top += Math.Max(startLeft.GetSpan(offsetY, widthY), startRight.GetSpan(offsetX, widthX));
                    else if (AllNegative(cmpPrev, cmpStartLeft, cmpStartRight))
                        top -= Math.Max(startLeft.GetOffset(offsetY, widthY, false), startRight.GetOffset(offsetY, widthY, false));

                    // Applies the same rule at the bottom end, using endLeft, endRight and
                    // nextEdge.
                    if (AnyPositive(cmpNext, cmpEndLeft, cmpEndRight) || HasDoublePair(nextEdge.Style, endLeft.Style, endRight.Style))
                        bottom -= Math.Max(endLeft.GetOffset(offsetY, widthY, true), endRight.GetOffset(offsetY, widthY, true));
                    else if (AllNegative(cmpNext, cmpEndLeft, cmpEndRight))
                        bottom += Math.Max(endLeft.GetSpan(offsetX, widthX), endRight.GetSpan(offsetX, widthX));

                    if (edge.Style != ThemeIndex.Value6)
                    {
                        rectangles.AddRectangle(renderer, this.GetEdgeBrush(renderer, edge), left, top, right - left + 1, bottom - top + 1);
                    }
                    else
                    {
                        // A Value6 edge becomes three widthX-wide strips: a background gap at x -
                        // widthX, with line strips at x - 2 * widthX and at x. Each strip's ends
                        // are moved by widthY where Value6 neighbours meet it, so that the two
                        // lines join the crossing pairs.
                        int leftStart, gapStart, rightStart;
                        if (prevEdge.Style == ThemeIndex.Value6 || startLeft.Style == ThemeIndex.Value6 || startRight.Style == ThemeIndex.Value6)
                        {
                            leftStart = rightStart = rowTop;
                            gapStart = rowTop - widthY;
                            if (startLeft.Style == ThemeIndex.Value6)
                                leftStart += widthY;
                            else if (startRight.Style == ThemeIndex.Value6)
                                leftStart -= widthY;
                            if (startRight.Style == ThemeIndex.Value6)
                                rightStart += widthY;
                            else if (startLeft.Style == ThemeIndex.Value6)
                                rightStart -= widthY;
                        }
                        else
                        {
                            leftStart = gapStart = rightStart = top;
                        }

                        int leftEnd, gapEnd, rightEnd;
                        if (nextEdge.Style == ThemeIndex.Value6 || endLeft.Style == ThemeIndex.Value6 || endRight.Style == ThemeIndex.Value6)
                        {
                            leftEnd = gapEnd = rightEnd = y - 1;
                            if (endLeft.Style == ThemeIndex.Value6)
                                leftEnd -= widthY;
                            else if (nextEdge.Style == ThemeIndex.Value6)
                                leftEnd++;
                            if (endRight.Style == ThemeIndex.Value6)
                                rightEnd -= widthY;
                            else if (nextEdge.Style == ThemeIndex.Value6)
                                rightEnd++;
                        }
                        else
                        {
                            leftEnd = gapEnd = rightEnd = bottom;
                        }

                        rectangles.AddRectangle(renderer, background, x - widthX, gapStart, widthX, gapEnd - gapStart + 1);
                        ChartItem lineBrush = renderer.CreateTransparentBrush(edge.Color);
                        rectangles.AddRectangle(renderer, lineBrush, x - widthX * 2, leftStart, widthX, leftEnd - leftStart + 1);
                        rectangles.AddRectangle(renderer, lineBrush, x, rightStart, widthX, rightEnd - rightStart + 1);
                    }
                }
            }
            // x is not advanced past the extra last column, so ItemAt only gets indices below
            // columns.Count().
            if (column + 1 >= columnCount)
                break;
            x += columns.ItemAt(column).Size();
        }

        // The horizontal pass mirrors the vertical one with rows and columns swapped: it reads
        // Leading edges and extends runs to the right.
        int rowY = layout.OriginY() + 1;
        prevEdge = default(BorderEdge);
        startLeft = default(BorderEdge);
        startRight = default(BorderEdge);
        endLeft = default(BorderEdge);
        endRight = default(BorderEdge);
        nextEdge = default(BorderEdge);
        for (int row = 0; row < rowCount; row++)
        {
            int columnRight = layout.OriginX() + 1;
            prevEdge = default(BorderEdge);
            for (int column = 0; column + 1 < columnCount; column++)
            {
                int columnLeft = columnRight;
                int left = columnLeft;
                columnRight += columns.ItemAt(column).Size();
                if (column != 0)
                    this.GetLeading(row, column - 1, out prevEdge);
                if (row != 0)
                    this.GetTrailing(row - 1, column, out startLeft);
                this.GetTrailing(row, column, out startRight);
                this.GetLeading(row, column, out edge);
                do
                {
                    this.GetLeading(row, column + 1, out nextEdge);
                    if (row != 0)
                        this.GetTrailing(row - 1, column + 1, out endLeft);
                    this.GetTrailing(row, column + 1, out endRight);
                    if (column + 2 >= columnCount || edge.Style == ThemeIndex.Value6 || edge.Style != nextEdge.Style
                        || !(edge.Color == nextEdge.Color) || edge.CompareEdge(ref endLeft) < 0 || edge.CompareEdge(ref endRight) < 0)
                        break;
                    column++;
                    columnRight += columns.ItemAt(column).Size();
                }
                while (column + 1 < columnCount);

                int right = columnRight - 1;
                int cmpPrev = prevEdge.CompareEdge(ref edge);
                int cmpStartLeft = startLeft.CompareEdge(ref edge);
                int cmpStartRight = startRight.CompareEdge(ref edge);
                int cmpNext = nextEdge.CompareEdge(ref edge);
                int cmpEndLeft = endLeft.CompareEdge(ref edge);
                int cmpEndRight = endRight.CompareEdge(ref edge);
                int top = rowY - edge.GetOffset(offsetY, widthY, false);
                if (top < rowY)
                {
                    int bottom = rowY + edge.GetSpan(offsetY, widthY) - 1;
                    // Unlike the vertical pass, every case where no neighbour wins extends the
                    // start by the neighbours' offset, ties included.
                    if (AnyPositive(cmpPrev, cmpStartLeft, cmpStartRight) || HasDoublePair(prevEdge.Style, startLeft.Style, startRight.Style))
                        left += Math.Max(startLeft.GetSpan(offsetX, widthX), startRight.GetSpan(offsetX, widthX));
                    else
                        left -= Math.Max(startLeft.GetOffset(offsetX, widthX, false), startRight.GetOffset(offsetX, widthX, false));

                    if (AnyPositive(cmpNext, cmpEndLeft, cmpEndRight) || HasDoublePair(nextEdge.Style, endLeft.Style, endRight.Style))
                        right -= Math.Max(endLeft.GetOffset(offsetX, widthX, true), endRight.GetOffset(offsetX, widthX, true));
                    else
                        right += Math.Max(endLeft.GetSpan(offsetX, widthX), endRight.GetSpan(offsetX, widthX));

                    if (edge.Style != ThemeIndex.Value6)
                    {
                        rectangles.AddRectangle(renderer, this.GetEdgeBrush(renderer, edge), left, top, right - left + 1, bottom - top + 1);
                    }
                    else
                    {
                        // A horizontal Value6 edge is drawn as a background gap at rowY - widthY,
                        // with line strips at rowY - 2 * widthY and at rowY.
                        int upperStart, gapStart, lowerStart;
                        if (prevEdge.Style == ThemeIndex.Value6 || startLeft.Style == ThemeIndex.Value6 || startRight.Style == ThemeIndex.Value6)
                        {
                            upperStart = lowerStart = columnLeft;
                            gapStart = columnLeft - widthX;
                            if (startLeft.Style == ThemeIndex.Value6)
                                upperStart += widthX;
                            else if (startRight.Style == ThemeIndex.Value6)
                                upperStart -= widthX * 2;
                            if (startRight.Style != ThemeIndex.Value6 && startLeft.Style == ThemeIndex.Value6)
                                lowerStart -= widthX * 2;
                        }
                        else
                        {
                            upperStart = gapStart = lowerStart = left;
                        }

                        int upperEnd, gapEnd, lowerEnd;
                        if (nextEdge.Style == ThemeIndex.Value6 || endLeft.Style == ThemeIndex.Value6 || endRight.Style == ThemeIndex.Value6)
                        {
                            upperEnd = gapEnd = lowerEnd = columnRight - 1;
                            if (endLeft.Style == ThemeIndex.Value6)
                                upperEnd -= widthX;
                            else if (endRight.Style == ThemeIndex.Value6)
                                upperEnd += widthX;
                            else if (nextEdge.Style == ThemeIndex.Value6)
                                upperEnd++;
                            if (endRight.Style == ThemeIndex.Value6)
                                lowerEnd -= widthX;
                            else if (endLeft.Style == ThemeIndex.Value6)
                                lowerEnd += widthX;
                            else if (nextEdge.Style == ThemeIndex.Value6)
                                lowerEnd++;
                        }
                        else
                        {
                            upperEnd = gapEnd = lowerEnd = right;
                        }

                        rectangles.AddRectangle(renderer, background, gapStart, rowY - widthY, gapEnd - gapStart + 1, widthY);
                        ChartItem lineBrush = renderer.CreateTransparentBrush(edge.Color);
                        rectangles.AddRectangle(renderer, lineBrush, upperStart, rowY - widthY * 2, upperEnd - upperStart + 1, widthY);
                        rectangles.AddRectangle(renderer, lineBrush, lowerStart, rowY, lowerEnd - lowerStart + 1, widthY);
                    }
                }
            }
            // rowY is not advanced past the extra last row, so ItemAt stays below rows.Count().
            if (row + 1 >= rowCount)
                break;
            rowY += rows.ItemAt(row).Size();
        }

        // Hands the collected rectangles to the renderer.
        rectangles.RemoveUIElements(renderer, LinePaintMode.Solid);
        this.EndPaint(renderer, true);
    }

    /// <summary>
    /// A Value7 edge, when either renderer origin value is below 600, gets a Gray50 hatch brush of
    /// the default interior colour and the edge colour. Every other edge gets a brush of its own
    /// colour.
    /// </summary>
    private ChartItem GetEdgeBrush(ShapeRenderer renderer, CellBorderPainter.BorderEdge edge)
    {
        SpreadsheetGear.Color color = edge.Color;
        if (edge.Style == ThemeIndex.Value7 && (renderer.OriginX() < 600d || renderer.OriginY() < 600d))
            return renderer.CreateRadialBrush(HatchCode.Gray50, ColorIndexes.DefaultInteriorColor, color);
        return renderer.CreateTransparentBrush(color);
    }

    /// <summary>
    /// A bitwise AND has its sign bit set only when all three do. For example, -1 &amp; -3 &amp; 2
    /// is 0, so the result is false.
    /// </summary>
    private static bool AllNegative(int first, int second, int third)
    {
        return (first & second & third) < 0;
    }

    private static bool AnyPositive(int first, int second, int third)
    {
        return first > 0 || second > 0 || third > 0;
    }

    /// <summary>
    /// True when at least two of the three styles are Value6.
    /// </summary>
    private static bool HasDoublePair(ThemeIndex first, ThemeIndex second, ThemeIndex third)
    {
        if (first == ThemeIndex.Value6)
        {
            if (second == ThemeIndex.Value6)
                return true;
            if (third == ThemeIndex.Value6)
                return true;
        }
        else if (second == ThemeIndex.Value6 && third == ThemeIndex.Value6)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Recomputes the index from paneModel's layout. Its column count must match the one used when
    /// borders was filled.
    /// </summary>
    private void GetLeading(int row, int column, out CellBorderPainter.BorderEdge edge)
    {
        int index = row * (paneModel.GetCellLayout().Columns().Count() + 1) + column;
        edge = borders[index].Leading;
    }

    private void GetTrailing(int row, int column, out CellBorderPainter.BorderEdge edge)
    {
        int index = row * (paneModel.GetCellLayout().Columns().Count() + 1) + column;
        edge = borders[index].Trailing;
    }

    /// <summary>
    /// One border line, given as a style and a colour.
    /// </summary>
    private struct BorderEdge
    {
        internal ThemeIndex Style;

        internal SpreadsheetGear.Color Color;

        /// <summary>
        /// Positive when this edge wins over other, following BorderStyles.Compare.
        /// </summary>
        internal int CompareEdge(ref CellBorderPainter.BorderEdge other)
        {
            return BorderStyles.Compare(Style, Color, other.Style, other.Color);
        }

        /// <summary>
        /// Gives the pixels a line reaches past the cell line toward larger coordinates: width for
        /// Value5 and Value6, and 0 for every other style.
        /// </summary>
        internal int GetSpan(int offset, int width)
        {
            ThemeIndex style = Style;
            if (style == ThemeIndex.Value5 || style == ThemeIndex.Value6)
                return width;
            return 0;
        }

        /// <summary>
        /// Gives the pixels a line reaches back before the cell line. For example, with width 3,
        /// Value2 gives 6, Value1 gives 3, and Value7 gives offset. Value15 gives 0 at a run's
        /// start and 1 at its end.
        /// </summary>
        internal int GetOffset(int offset, int width, bool atEnd)
        {
            switch (Style)
            {
                case ThemeIndex.Value7:
                case ThemeIndex.Value14:
                    return offset;
                case ThemeIndex.Value15:
                    if (!atEnd)
                        return 0;
                    return 1;
                case ThemeIndex.Value0:
                default:
                    return 0;
                case ThemeIndex.Value2:
                case ThemeIndex.Value5:
                case ThemeIndex.Value6:
                case ThemeIndex.Value8:
                case ThemeIndex.Value10:
                case ThemeIndex.Value12:
                    return width * 2;
                case ThemeIndex.Value1:
                case ThemeIndex.Value3:
                case ThemeIndex.Value4:
                case ThemeIndex.Value9:
                case ThemeIndex.Value11:
                case ThemeIndex.Value13:
                    return width;
            }
        }
    }

    /// <summary>
    /// Leading is the horizontal edge at the cell's top and Trailing the vertical edge at its left,
    /// as Paint uses them.
    /// </summary>
    private struct CellBorder
    {
        internal CellBorderPainter.BorderEdge Leading;

        internal CellBorderPainter.BorderEdge Trailing;

        /// <summary>
        /// Clearing sets only the style to Value0 and keeps the colour. GetOffset then returns 0
        /// for it, so Paint draws nothing.
        /// </summary>
        internal void ClearTrailing()
        {
            Trailing.Style = ThemeIndex.Value0;
        }

        internal void ClearLeading()
        {
            Leading.Style = ThemeIndex.Value0;
        }
    }
}

/// <summary>
/// Which of two cell borders meeting on one line wins: the heavier line style, and between
/// equal styles the darker colour. Styles are the file's line style codes.
/// </summary>
internal static class BorderStyles
{
    // Weight of each style code: none, thin, medium, dashed, dotted, thick, double, hair,
    // medium dashed, dash dot, medium dash dot, dash dot dot, medium dash dot dot, slant dash dot.
    private static readonly int[] Weights = new int[] { 0, 6, 11, 5, 2, 12, 13, 1, 10, 4, 9, 3, 7, 8 };

    /// <summary>
    /// Codes outside the table weigh 0, the same as none.
    /// </summary>
    private static int Weight(ThemeIndex style)
    {
        int code = (int)style;
        return code >= 0 && code < Weights.Length ? Weights[code] : 0;
    }

    /// <summary>
    /// Positive when the first border wins, negative when the second does, 0 when they are alike.
    /// </summary>
    internal static int Compare(ThemeIndex style, SpreadsheetGear.Color color, ThemeIndex otherStyle, SpreadsheetGear.Color otherColor)
    {
        // For example, comparing a style weighing 11 with one weighing 6 gives 5, so the first
        // wins. For equal styles, black (sum 0) against white (sum 765) gives 765, so the darker
        // first border wins.
        int result = Weight(style) - Weight(otherStyle);
        if (result != 0)
            return result;
        return (otherColor.R + otherColor.G + otherColor.B) - (color.R + color.G + color.B);
    }
}
