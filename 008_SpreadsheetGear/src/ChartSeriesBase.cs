/*
 * Positions the row and column headers and the corner box, sizes scroll bars, and re-renders panes
 * for a chart whose owner is a Chart2 with split or frozen panes. ApplyLayout works out which of
 * up to two row and two column headers to show from the split and frozen state, then passes bounds
 * clamped to zero to the Frame. AutoFit builds a scroll bar's range, page size and position from
 * one pane's visible area and the worksheet's used range. Both render entry points refill one
 * shared pane list and pass it to RenderItems, which always calls Prepare but calls Render only
 * when some pane's surface reports a change.
 */
using System;
using System.Collections.Generic;

internal abstract class ChartSeriesBase : ChartBase
{
    ////////////////////////////////////////////////////////////////////////////////
    // Member Data
    ////////////////////////////////////////////////////////////////////////////////

    List<PaneBase> visiblePanes;

    ////////////////////////////////////////////////////////////////////////////////
    // Constructors
    ////////////////////////////////////////////////////////////////////////////////

    internal ChartSeriesBase(SheetAccessor accessor) : base(accessor) => visiblePanes = new List<PaneBase>(1);

    ////////////////////////////////////////////////////////////////////////////////
    // Properties
    ////////////////////////////////////////////////////////////////////////////////

    internal Chart2 Host => (Chart2)this.Owner;
    /// <summary>
    /// Pane list of the host, the source of every pane lookup and every active-state change below;
    /// Host's cast throws if Owner is not a Chart2.
    /// </summary>
    internal PaneBase.PaneList GetContext() => this.Host.Panes;

    ////////////////////////////////////////////////////////////////////////////////
    // Methods
    ////////////////////////////////////////////////////////////////////////////////

    internal override void ApplyLayout(double scale, int headerWidth, int headerHeight, bool useScale, bool showColumnHeaders, bool showRowHeaders)
    {
        PaneBase.PaneList panes = this.GetContext();
        // A second header exists only when its headers are shown and the host has a split; the
        // first header is dropped only when a second exists and panes are frozen. For example,
        // shown, split and frozen gives first false and second true, while split and not frozen
        // gives both true.
        bool frozen = this.Host.PanesFrozen;
        bool secondColumns = showColumnHeaders && this.Host.HasColumnSplit;
        bool secondRows = showRowHeaders && this.Host.HasRowSplit;
        bool firstColumns = showColumnHeaders && (!secondColumns || !frozen);
        bool firstRows = showRowHeaders && (!secondRows || !frozen);
        int left = this.Bounds.Left;
        int headerLeft = this.Bounds.HeaderLeft;
        int headerTop = this.Bounds.HeaderTop;
        int cornerRight;

        if (firstRows)
        {
            PaneBase pane = panes.FindFirstPane(true, true);
            this.SetHeader(true, true, true, headerLeft, pane.SelectionLeftColumn, headerWidth, pane.SelectionRightColumn);
        }
        else
            this.SetHeader(true, true, false, 0, 0, 0, 0);

        if (secondRows)
        {
            PaneBase pane = panes.FindFirstPane(false, true);
            // With both row headers showing, the second starts one past the first pane's
            // SelectionLeftColumn; otherwise it starts at the split row position. SetHeader turns
            // a negative height from the subtraction into zero.
            int start = firstRows ? pane.SelectionLeftColumn + 1 : this.Host.SplitRowPosition;
            this.SetHeader(false, true, true, headerLeft, start, headerWidth, pane.SelectionEndRow - start);
        }
        else
            this.SetHeader(false, true, false, 0, 0, 0, 0);

        // Default right edge of the corner box: the header's left edge, plus the row header width
        // when row headers show. It is moved when scaling places a column header.
        cornerRight = headerLeft;
        if (showRowHeaders)
            cornerRight += headerWidth;

        if (firstColumns)
        {
            PaneBase pane = panes.FindFirstPane(true, false);
            int start;
            if (useScale)
            {
                // The scaled start is truncated; scale 1.5 with SelectionBottomRow 41 gives 61,
                // and the corner box then stretches to that point.
                start = (int)(scale * pane.SelectionBottomRow);
                cornerRight = start;
            }
            else
                start = pane.SelectionTopRow;
            this.SetHeader(true, false, true, start, headerTop, pane.SelectionEndColumn - start, headerHeight);
        }
        else
            this.SetHeader(true, false, false, 0, 0, 0, 0);

        if (secondColumns)
        {
            PaneBase pane = panes.FindFirstPane(false, false);
            int start;
            if (firstColumns)
                start = pane.SelectionTopRow + 1;
            else if (useScale)
            {
                // Without a first column header, a scaled start comes from the split column offset
                // and also becomes the corner's right edge.
                start = (int)(scale * this.Host.SplitColumnOffset);
                cornerRight = start;
            }
            else
                start = this.Host.SplitColumnPosition;
            this.SetHeader(false, false, true, start, headerTop, pane.SelectionEndColumn - start, headerHeight);
        }
        else
            this.SetHeader(false, false, false, 0, 0, 0, 0);

        // The corner box is shown only in scaled mode, with width cornerRight minus left, clamped
        // to zero.
        if (useScale)
            this.SetCorner(true, left, headerTop, cornerRight - left, headerHeight);
        else
            this.SetCorner(false, 0, 0, 0, 0);
    }

    internal override void AutoFit(bool first, bool rows)
    {
        // Only scroll bars that the frame reports as present are fitted, and a pane with no
        // visible rows or columns is skipped.
        if (this.Frame.HasScrollBar(first, rows))
        {
            PaneBase pane = this.GetContext().FindFirstPane(first, rows);
            ContentRange area = pane.VisibleArea;
            int count = rows ? area.Rows.Count : area.Columns.Count;
            if (count > 0)
            {
                SpreadsheetGear.IRange used = this.Host.Worksheet.UsedRange;
                int floor, firstIndex, lastIndex;
                int minimum, maximum, usedEnd;
                if (rows)
                {
                    // These floors give high a lower bound of 20 rows or 8 columns before it is
                    // capped by the pane's visible count.
                    floor = 20;
                    firstIndex = area.FirstRow;
                    lastIndex = area.LastRow;
                    minimum = pane.LastVisibleRow;
                    maximum = pane.VisibleRowCount;
                    usedEnd = used.Row + used.RowCount - 1;
                }
                else
                {
                    floor = 8;
                    firstIndex = area.FirstColumn;
                    lastIndex = area.LastColumn;
                    minimum = pane.LastVisibleColumn;
                    maximum = pane.VisibleColumnCount;
                    usedEnd = used.Column + used.ColumnCount - 1;
                }
                int low = minimum;
                int high = lastIndex;
                // high is the largest of the area's last index, the used range's end and the
                // floor, then capped by maximum. With lastIndex 30, usedEnd 50, floor 20, maximum
                // 100 and low 10, high is 50 and largeChange starts at 41.
                high = Math.Max(high, usedEnd);
                high = Math.Max(high, floor);
                high = Math.Min(high, maximum);
                int smallChange = 1;
                int largeChange = high - low + 1;
                // When the area ends before high, the page size is measured back from high; with
                // firstIndex 1 and GetTopRow returning 40 for end 50, offset is 39 and largeChange
                // is 50 - 39 - 1 + 1 = 11. The finally block releases the metrics even if
                // measuring throws.
                if (lastIndex < high)
                {
                    TextMetricsBase metrics = this.Host.AcquireMetrics();
                    try
                    {
                        int end = high;
                        int offset = (rows ? area.GetTopRow(metrics, end) : area.GetLeftColumn(metrics, end)) - firstIndex;
                        if (offset > 0)
                            largeChange = high - offset - firstIndex + 1;
                    }
                    finally
                    {
                        this.Host.ReleaseMetrics();
                    }
                }
                else
                    largeChange = Math.Min(largeChange, count);
                largeChange = Math.Max(largeChange, 1);
                int value = CellClamp.Clamp(low, firstIndex, high);
                // An empty or inverted range collapses every setting to 1, so the scroll bar gets
                // a consistent 1 to 1 range.
                if (high <= low)
                {
                    int one = 1;
                    largeChange = one;
                    smallChange = one;
                    value = one;
                    high = one;
                    low = one;
                }
                this.Frame.SetScrollBar(first, rows, low, high, smallChange, largeChange, value);
            }
        }
    }

    internal override bool TryRenderRange(bool vertical, ChartBase.Direction direction, bool extend, int amount)
    {
        PaneBase.PaneList panes = this.GetContext();
        // Collects only the visible panes along this axis; TryRenderWithMode instead lets the all
        // flag pick which panes to collect.
        panes.CollectVisiblePanes(visiblePanes, vertical);
        return this.RenderItems(panes, visiblePanes, vertical, direction, extend, amount);
    }

    internal override bool TryRenderWithMode(bool all, bool vertical, ChartBase.Direction direction, bool extend, int amount)
    {
        PaneBase.PaneList panes = this.GetContext();
        panes.CollectPanes(visiblePanes, all, vertical);
        return this.RenderItems(panes, visiblePanes, vertical, direction, extend, amount);
    }

    internal abstract void Render(PaneBase.PaneList panes, List<PaneBase> items, bool fullRedraw);
    internal abstract void Prepare();

    internal bool RenderItems(PaneBase.PaneList panes, List<PaneBase> items, bool vertical, ChartBase.Direction direction, bool extend, int amount)
    {
        // Every surface is updated before any stats are read, so the changed and full-redraw flags
        // are ORed across all panes after they have moved.
        bool changed = false, fullRedraw = false;
        int count = items.Count;
        this.Prepare();
        for (int i = 0; i < count; i++)
            items[i].GetSurface().Update(vertical, direction, extend, amount);
        for (int i = 0; i < count; i++)
        {
            SeriesStats stats = items[i].GetSurface().Stats;
            changed |= stats.IsChanged;
            fullRedraw |= stats.NeedsFullRedraw;
        }
        if (changed)
        {
            // Only the listed panes are active while Render runs; afterwards all panes are
            // reactivated and the control is invalidated. If no surface changed, nothing is
            // rendered or invalidated and false is returned.
            panes.SetAllActive(false);
            for (int i = 0; i < count; i++)
                items[i].SetActive(true);
            this.Render(panes, items, fullRedraw);
            panes.SetAllActive(true);
            this.Invalidate();
        }
        return changed;
    }

    ////////////////////////////////////////////////////////////////////////////////
    // Helper Methods
    ////////////////////////////////////////////////////////////////////////////////

    private void SetHeader(bool first, bool rows, bool visible, int x, int y, int width, int height)
    {
        // Callers pass differences such as SelectionEndColumn minus start that can be negative, so
        // sizes are clamped to zero here.
        width = Math.Max(0, width);
        height = Math.Max(0, height);
        this.Frame.SetHeaderBounds(first, rows, visible, x, y, width, height);
    }

    private void SetCorner(bool visible, int x, int y, int width, int height)
    {
        // cornerRight minus left can be negative when a scaled start lies left of the bounds, so
        // the corner size is clamped the same way.
        width = Math.Max(0, width);
        height = Math.Max(0, height);
        this.Frame.SetCornerBounds(visible, x, y, width, height);
    }
}
