/// <summary>
/// Builds, hit-tests and paints the header strips of a pane: a row of column header cells across
/// the top, a column of row header cells down the side, and a corner cell where they meet.
/// SetBounds stores the strip geometry in four fields; RenderLayout rebuilds the header cell lists
/// from the pane's cell layout metrics, but only while the pane reports a dirty flag, which it then
/// clears. ApplyProperties and Render both go through PaintHeaders, which rebuilds first and then
/// paints each cell with the caller's brushes and pen. The hit tests map a mouse point to a column
/// or row metrics entry and report whether it lies on a resizable divider.
/// </summary>
internal class PageLayout : UIElement.RendererBase
{
    private readonly PaneModel paneModel;
    private readonly LayoutCell.LayoutCellList rowHeaders;
    private readonly LayoutCell.LayoutCellList columnHeaders;
    private readonly LayoutCell cornerCell;
    private int left;
    private int headerWidth;
    private int top;
    private int headerHeight;
    /// <summary>
    /// 4 and 6 are the same tolerances that the row and column hit tests below apply as literal
    /// pixel offsets around header edges.
    /// </summary>
    private const int RowResizeMargin = 4;
    private const int ColumnResizeMargin = 6;

    internal PageLayout(PaneModel model)
    {
        paneModel = model;
        rowHeaders = new LayoutCell.LayoutCellList();
        columnHeaders = new LayoutCell.LayoutCellList();
        cornerCell = new LayoutCell();
        // The corner cell uses the same -1 convention as the header cells for "no row" and "no
        // column", so it is tied to neither axis.
        cornerCell.SetKind((ElementKind) 24);
        cornerCell.SetFirstCell(-1, -1);
    }

    internal int ColumnEnd()
    {
        return top + headerHeight;
    }

    internal int SpanLength()
    {
        return headerHeight;
    }

    /// <summary>
    /// Combines values from the cell layout with this strip's top and height. The first argument
    /// comes from the same layout value that BuildColumnHeaders uses as the x of the first column
    /// header.
    /// </summary>
    internal CellBounds ComputeBounds()
    {
        CellBounds bounds = CellBounds.kba;
        bounds.ᜀ(GetCellLayout().ᜂ());
        bounds.ᜁ(GetTop());
        bounds.ᜂ(GetCellLayout().ᜄ());
        bounds.ᜃ(SpanLength());
        return bounds;
    }

    internal int AxisSize()
    {
        return GetCellLayout().ᜇ();
    }

    internal bool HasSpan()
    {
        return headerHeight > 0;
    }

    internal int GetTop()
    {
        return top;
    }

    internal int AxisLength()
    {
        return GetCellLayout().ᜆ();
    }

    /// <summary>
    /// Mirrors ComputeBounds for the row header strip: this strip's left and width, combined with
    /// layout values, including the y that BuildRowHeaders starts from.
    /// </summary>
    internal CellBounds ComputeTrailingBounds()
    {
        CellBounds bounds = CellBounds.kba;
        bounds.ᜀ(GetLeft());
        bounds.ᜁ(GetCellLayout().ᜃ());
        bounds.ᜂ(TrailingSize());
        bounds.ᜃ(GetCellLayout().ᜅ());
        return bounds;
    }

    internal int RowEnd()
    {
        return left + headerWidth;
    }

    internal bool HasTrailing()
    {
        return headerWidth > 0;
    }

    internal int TrailingSize()
    {
        return headerWidth;
    }

    internal int GetLeft()
    {
        return left;
    }

    /// <summary>
    /// Spans exactly the stored geometry. With SetBounds(0, 0, 40, 20), for example, it gives a 40
    /// by 20 rectangle at the origin, which is where the corner cell is placed.
    /// </summary>
    internal CellBounds CreateSpanRect()
    {
        return new CellBounds(left, top, headerWidth, headerHeight);
    }

    internal bool HasFrozenSpan()
    {
        return HasTrailing() && HasSpan();
    }

    internal void RenderLayout(ShapeRenderer renderer)
    {
        // The whole rebuild is skipped unless the pane's dirty flag is set, so a SetBounds call
        // alone does not move existing header cells until that flag is raised.
        if (paneModel.ᜅ().HasDirtyFlag1())
        {
            ᜂ(
                renderer,
                false);
            // The corner cell only gets a rectangle when both strips have size; otherwise it is
            // handed to bqk with LinePaintMode.ᜃ, the mode also used to clear an empty header
            // list.
            if (HasFrozenSpan())
                cornerCell.SetRect(CreateSpanRect());
            else
                cornerCell.bqk(
                    renderer,
                    LinePaintMode.ᜃ);
            BuildRowHeaders(renderer);
            BuildColumnHeaders(renderer);
            ᜁ(
                renderer,
                false);
            // Clearing the flag comes after both lists are rebuilt, so later paints reuse these
            // cells until the pane marks them dirty again.
            paneModel.ᜅ().ClearDirtyFlags(DirtyFlags.ᜃ);
        }
    }

    /// <summary>
    /// Scans from the last header to the first and returns the first match from the end. It returns
    /// CellBounds.kba when the list is empty or no header carries that column index.
    /// </summary>
    internal CellBounds FindColumnBounds(int column)
    {
        int index = columnHeaders.Count;
        while (index-- > 0)
        {
            LayoutCell cell = columnHeaders[index];
            if (cell.FirstColumn() == column)
                return cell.GetRect();
        }
        return CellBounds.kba;
    }

    internal CellBounds FindRowBounds(int row)
    {
        int index = rowHeaders.Count;
        while (index-- > 0)
        {
            LayoutCell cell = rowHeaders[index];
            if (cell.FirstRow() == row)
                return cell.GetRect();
        }
        return CellBounds.kba;
    }

    /// <summary>
    /// When extend is true, the value set through ᜂ is raised by 6 before the point test, so a
    /// point just past the strip still counts as a hit.
    /// </summary>
    internal bool HitTestCell(int x, int y, bool extend)
    {
        if (HasSpan())
        {
            CellBounds bounds = ComputeBounds();
            if (extend)
                bounds.ᜂ(
                    bounds.ᜂ() + 6);
            return bounds.ᜀ(
                x,
                y);
        }
        return false;
    }

    /// <summary>
    /// Checks the divider past the last header first, passing -1 as the column. It then walks the
    /// headers from last to first, testing each cell's left-edge divider and then a ±6 band around
    /// its Bottom value. When the method returns, position holds the last edge that was tested.
    /// </summary>
    internal ListMetrics HitTestColumnSpan(SpreadsheetGear.IWorksheet worksheet, int x, int y, out int position, out bool resize)
    {
        position = -1;
        resize = false;
        // This uses the extended hit area, so points within the 6-pixel margin past the strip are
        // tested as well.
        if (HitTestCell(x, y, true))
        {
            position = AxisSize();
            ListMetrics metrics = HitTestColumnDivider(
                worksheet,
                x,
                position,
                -1,
                out resize);
            if (metrics != null)
                return metrics;
            int index = columnHeaders.Count;
            while (index-- > 0)
            {
                // The metrics entry at the same index as the header cell is read again from the
                // layout. BuildColumnHeaders created one cell per entry in the same order, so the
                // indexes line up.
                ListMetrics column = GetCellLayout().ᜈ().ᜃ(
                    index);
                LayoutCell cell = columnHeaders[index];
                position = cell.Left();
                metrics = HitTestColumnDivider(
                    worksheet,
                    x,
                    position,
                    column.ᜀ(),
                    out resize);
                if (metrics != null)
                    return metrics;
                position = cell.Bottom();
                // Example: with Bottom at 200, any x from 194 to 206 selects this column without
                // setting resize.
                if (x >= position - 6 && x <= position + 6)
                    return column;
            }
        }
        return null;
    }

    internal bool HitTestTrailingCell(int x, int y, bool extend)
    {
        if (HasTrailing())
        {
            CellBounds bounds = ComputeTrailingBounds();
            if (extend)
                bounds.ᜃ(
                    bounds.ᜃ() + 4);
            return bounds.ᜀ(
                x,
                y);
        }
        return false;
    }

    /// <summary>
    /// Same procedure as HitTestColumnSpan turned on its side: it tests y against each row header's
    /// Top for a divider and against a ±4 band around the cell's Right value.
    /// </summary>
    internal ListMetrics HitTestRowSpan(SpreadsheetGear.IWorksheet worksheet, int x, int y, out int position, out bool resize)
    {
        position = -1;
        resize = false;
        if (HitTestTrailingCell(x, y, true))
        {
            position = AxisLength();
            ListMetrics metrics = HitTestRowDivider(
                worksheet,
                y,
                position,
                -1,
                out resize);
            if (metrics != null)
                return metrics;
            int index = rowHeaders.Count;
            while (index-- > 0)
            {
                ListMetrics row = GetCellLayout().ᜉ().ᜃ(
                    index);
                LayoutCell cell = rowHeaders[index];
                position = cell.Top();
                metrics = HitTestRowDivider(
                    worksheet,
                    y,
                    position,
                    row.ᜀ(),
                    out resize);
                if (metrics != null)
                    return metrics;
                position = cell.Right();
                if (y >= position - 4 && y <= position + 4)
                    return row;
            }
        }
        return null;
    }

    internal bool ContainsFrozenCell(int x, int y)
    {
        if (HasFrozenSpan())
            return CreateSpanRect().ᜀ(
                x,
                y);
        return false;
    }

    /// <summary>
    /// Paints every header as selected by passing all cells as the spans and true for the corner,
    /// with highlight off, using the Option3 and Option11 brushes and the Start-side pen.
    /// </summary>
    internal override void ApplyProperties(ShapeRenderer renderer)
    {
        ChartItem columnBrush = renderer.GetRoleBrush(
            ValueKind.Option3);
        ChartItem rowBrush = renderer.GetRoleBrush(
            ValueKind.Option11);
        LineFormat pen = renderer.GetEdgePen(
            BorderSide.Start);
        PaintHeaders(
            renderer,
            columnBrush,
            rowBrush,
            pen,
            paneModel.AllCells(),
            true,
            false);
    }

    /// <summary>
    /// Paints the headers over the selection: the headers of the selected rows and columns are
    /// highlighted while the pane's selection is painted highlighted.
    /// </summary>
    internal void Render(ShapeRenderer renderer)
    {
        RangeGroup group = GetPaneHost().GetRangeGroup();
        ChartItem columnBrush = renderer.GetRoleBrush(
            ValueKind.Option4);
        ChartItem rowBrush = renderer.GetRoleBrush(
            ValueKind.Option12);
        LineFormat pen = renderer.GetEdgePen(
            BorderSide.ᜂ);
        // With no selection, spans is null, so PaintHeaders treats every header as unselected and
        // the corner is unselected too.
        bool hasSelection = group.IsDirty();
        CellSpanList spans = hasSelection ? group.Selection() : null;
        bool cornerSelected = hasSelection && group.ContainsActiveArea();
        PaintHeaders(
            renderer,
            columnBrush,
            rowBrush,
            pen,
            spans,
            cornerSelected,
            true);
    }

    /// <summary>
    /// Stores the strip geometry used by the next rebuild. A zero width disables row headers and a
    /// zero height disables column headers, through HasTrailing and HasSpan.
    /// </summary>
    internal void SetBounds(int x, int y, int width, int height)
    {
        left = x;
        top = y;
        headerWidth = width;
        headerHeight = height;
    }

    private void PaintHeaders(ShapeRenderer renderer, ChartItem columnBrush, ChartItem rowBrush, LineFormat pen, CellSpanList spans, bool cornerSelected, bool highlight)
    {
        // Rebuilding first makes sure the cell lists match the current layout before any cell is
        // painted.
        RenderLayout(renderer);
        // Painting is bracketed by the ᜂ and ᜁ calls with true, just as RenderLayout brackets the
        // rebuild with the same calls passing false.
        ᜂ(
            renderer,
            true);
        if (HasTrailing())
        {
            int index = rowHeaders.Count;
            while (index-- > 0)
            {
                LayoutCell cell = rowHeaders[index];
                PaintHeader(
                    renderer,
                    rowBrush,
                    pen,
                    cell,
                    spans != null && spans.ContainsColumn(
                                       cell.FirstRow()),
                    highlight);
            }
        }
        if (HasSpan())
        {
            int index = columnHeaders.Count;
            while (index-- > 0)
            {
                LayoutCell cell = columnHeaders[index];
                PaintHeader(
                    renderer,
                    columnBrush,
                    pen,
                    cell,
                    spans != null && spans.ContainsRow(
                                       cell.FirstColumn()),
                    highlight);
            }
        }
        // The corner is painted with the column brush and only when both strips have size.
        if (HasFrozenSpan())
            PaintHeader(
                renderer,
                columnBrush,
                pen,
                cornerCell,
                cornerSelected,
                highlight);
        ᜁ(
            renderer,
            true);
    }

    /// <summary>
    /// A selected cell is always painted, and its ᜠ flag is set to true when highlighting. Without
    /// highlighting, that flag is set to false only when the cell's state is not ElementState.ᜃ. An
    /// unselected cell is left alone when not highlighting; otherwise its flag is set to false and
    /// it is repainted only in state ᜃ.
    /// </summary>
    private void PaintHeader(ShapeRenderer renderer, ChartItem brush, LineFormat pen, LayoutCell cell, bool selected, bool highlight)
    {
        bool isActive = renderer.CreateState(cell) == ElementState.ᜃ;
        if (selected)
        {
            if (highlight)
                cell.ᜠ(true);
            else if (!isActive)
                cell.ᜠ(false);
            cell.ᦽ(
                renderer,
                brush,
                pen);
        }
        else
        {
            if (!highlight)
                return;
            cell.ᜠ(false);
            if (!isActive)
                return;
            cell.ᦽ(
                renderer,
                brush,
                pen);
        }
    }

    private void BuildColumnHeaders(ShapeRenderer renderer)
    {
        if (HasSpan())
        {
            SpreadsheetGear.IWorkbookSet workbookSet = paneModel.knf();
            ListMetrics.Bounds2 metrics = GetColumnMetrics();
            int x = GetCellLayout().ᜂ();
            int count = metrics.ᜃ();
            // The list is reset to the new count and filled by Add. RemoveUIElements afterwards
            // runs with LinePaintMode.ᜁ.
            columnHeaders.Reset(
                count);
            string fontName;
            float fontSize;
            SpreadsheetGear.Color fontColor;
            GetHeaderFont(
                renderer,
                out fontName,
                out fontSize,
                out fontColor);
            // Cells are laid out left to right, starting from the layout's x. With widths 64 and
            // 80, for example, the cells start at x and x+64, and x ends at x+144.
            for (int i = 0; i < count; ++i)
            {
                ListMetrics column = metrics.ᜃ(
                    i);
                int columnIndex = column.ᜀ();
                int width = column.ᜁ();
                LayoutCell cell = columnHeaders.Add();
                cell.SetKind(ElementKind.Title);
                cell.SetBounds(
                    x,
                    top,
                    width,
                    headerHeight);
                // -1 in the row slot marks a column header; FindColumnBounds and PaintHeaders
                // match on the column index stored here.
                cell.SetFirstCell(
                    -1,
                    columnIndex);
                // The label is looked up by column index through the workbook set, not computed
                // locally.
                cell.ᜁ(
                    ColorIndexes.GetWorkbookSetItemName(
                        workbookSet,
                        columnIndex));
                cell.ᜀ(fontName);
                cell.ᜀ(fontSize);
                cell.ᜀ(fontColor);
                cell.ᜐ(false);
                cell.cjn(false);
                x += width;
            }
            columnHeaders.RemoveUIElements(
                renderer,
                LinePaintMode.ᜁ);
        }
        else
            columnHeaders.Clear(
                renderer,
                LinePaintMode.ᜃ);
    }

    private void BuildRowHeaders(ShapeRenderer renderer)
    {
        if (HasTrailing())
        {
            ListMetrics.Bounds2 metrics = GetRowMetrics();
            // Rows stack downward from the layout's y, each taking the strip's full width and its
            // own metrics height.
            int y = GetCellLayout().ᜃ();
            int count = metrics.ᜃ();
            rowHeaders.Reset(
                count);
            string fontName;
            float fontSize;
            SpreadsheetGear.Color fontColor;
            GetHeaderFont(
                renderer,
                out fontName,
                out fontSize,
                out fontColor);
            for (int i = 0; i < count; ++i)
            {
                ListMetrics row = metrics.ᜃ(
                    i);
                int rowIndex = row.ᜀ();
                int height = row.ᜁ();
                LayoutCell cell = rowHeaders.Add();
                cell.SetKind(ElementKind.ᜍ);
                cell.SetBounds(
                    left,
                    y,
                    headerWidth,
                    height);
                cell.SetFirstCell(
                    rowIndex,
                    -1);
                // Row labels are 1-based, so row index 0 shows "1".
                cell.ᜁ(
                    FormatRowNumber(rowIndex));
                cell.ᜀ(fontName);
                cell.ᜀ(fontSize);
                cell.ᜀ(fontColor);
                cell.ᜐ(false);
                cell.cjn(false);
                // Row headers set bottom vertical alignment, which column headers do not.
                cell.ᜀ(SpreadsheetGear.VAlign.Bottom);
                y += height;
            }
            rowHeaders.RemoveUIElements(
                renderer,
                LinePaintMode.ᜁ);
        }
        else
            rowHeaders.Clear(
                renderer,
                LinePaintMode.ᜃ);
    }

    /// <summary>
    /// All three values come from the pane's workbook through ColorIndexes helpers, so row and
    /// column headers share one font.
    /// </summary>
    private void GetHeaderFont(ShapeRenderer renderer, out string fontName, out float fontSize, out SpreadsheetGear.Color fontColor)
    {
        SpreadsheetGear.IWorkbook workbook = paneModel.kng().Workbook;
        fontName = ColorIndexes.GetWorkbookTitle(
            workbook);
        fontSize = ColorIndexes.GetStandardHeightPoints(
            workbook);
        fontColor = ColorIndexes.DefaultFontColor;
    }

    private ListMetrics HitTestColumnDivider(SpreadsheetGear.IWorksheet worksheet, int x, int position, int column, out bool resize)
    {
        resize = false;
        // Only a band from 3 to 6 pixels past the edge counts. With position 100, x from 103 to
        // 106 qualifies.
        if (x >= position + 3 && x <= position + 6)
        {
            // The workbook set lock is taken before the draw context and released after it, in the
            // finally block, on both the return path and exceptions.
            worksheet.WorkbookSet.GetLock();
            TextMetrics textMetrics = GetPaneHost().AcquireDrawContext();
            try
            {
                if (column == -1)
                    column = GetPaneHost().GetVisibleColumnCount() + 1;
                ListMetrics result = GetCellLayout().ᜂ(
                    textMetrics,
                    column);
                // A null result from the layout means the divider cannot be resized, so resize
                // stays false and the caller goes on to the next candidate.
                if (result != null)
                {
                    resize = true;
                    return result;
                }
            }
            finally
            {
                GetPaneHost().ReleaseDrawContext();
                worksheet.WorkbookSet.ReleaseLock();
            }
        }
        return null;
    }

    private ListMetrics HitTestRowDivider(SpreadsheetGear.IWorksheet worksheet, int y, int position, int row, out bool resize)
    {
        resize = false;
        // The row band is narrower, from 2 to 4 pixels past the edge. With position 50, y from 52
        // to 54 qualifies.
        if (y >= position + 2 && y <= position + 4)
        {
            worksheet.WorkbookSet.GetLock();
            TextMetrics textMetrics = GetPaneHost().AcquireDrawContext();
            try
            {
                if (row == -1)
                    row = GetPaneHost().GetVisibleRowCount() + 1;
                ListMetrics result = GetCellLayout().ᜃ(
                    textMetrics,
                    row);
                if (result != null)
                {
                    resize = true;
                    return result;
                }
            }
            finally
            {
                GetPaneHost().ReleaseDrawContext();
                worksheet.WorkbookSet.ReleaseLock();
            }
        }
        return null;
    }

    private ListMetrics.Bounds2 GetColumnMetrics()
    {
        return GetCellLayout().ᜈ();
    }

    private IPaneHost GetPaneHost()
    {
        return paneModel.ᜑ();
    }

    private ListMetrics.Bounds2 GetRowMetrics()
    {
        return GetCellLayout().ᜉ();
    }

    private CellLayout GetCellLayout()
    {
        return paneModel.knc();
    }

    /// <summary>
    /// Turns the 0-based row index into the 1-based number shown in the header, using the default
    /// integer format.
    /// </summary>
    private string FormatRowNumber(int index)
    {
        ++index;
        return index.ToString();
    }
}
