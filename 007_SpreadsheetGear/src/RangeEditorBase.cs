/*
 * Places and drives the scroll bars of a worksheet view that may be split or frozen.
 * ApplyScrollChange places four bars, indexed by leading or trailing and by vertical or
 * horizontal, plus the tab area. ApplyScrollEnd sets each bar's range, page size and position from
 * the visible cells and the used range. Scroll requests gather the affected panes into a shared
 * buffer and scroll them all. Only when some pane actually moved are the panes handed to the
 * subclass's CommitUpdate. Every bar value is pushed through GetModel().UpdateView.
 */
using System;
using System.Collections.Generic;
using SpreadsheetGear;

internal abstract class RangeEditorBase : ScrollHandler
{
    // ==============================================================================
    internal abstract void CommitUpdate(WorksheetPane.PaneList panes, List<WorksheetPane> items, bool resized);
    // ==============================================================================
    internal abstract void PrepareUpdate();
    // ==============================================================================
    internal RangeEditorBase(EditorHost host)
        : base(host)
    {
        // One buffer is refilled by each scroll request instead of allocating a new list per call.
        paneBuffer = new List<WorksheetPane>(1);
    }

    // ==============================================================================
    internal ShapeOwner Document
    {
        get
        {
            // Casts the scroll state, so that state must be a ShapeOwner or the cast throws.
            return (ShapeOwner)GetScrollState();
        }
    }

    // ==============================================================================
    internal WorksheetPane.PaneList ActiveSheet
    {
        get
        {
            return Document.GetLayoutPanes();
        }
    }

    // ==============================================================================
    internal override void ApplyScrollChange(double tabRatio, int barWidth, int barHeight, bool showTabs, bool showHorizontal, bool showVertical)
    {
        WorksheetPane.PaneList panes = ActiveSheet;
        bool frozen = Document.IsFreezePanes();
        bool horizontalSplit = showHorizontal && Document.IsColumnSplitFrozen();
        bool verticalSplit = showVertical && Document.IsRowSplitFrozen();
        // A leading bar is hidden when its split is frozen and the panes are frozen, which leaves
        // only the trailing bar. Without a split, the leading bar follows its show flag.
        bool leadingHorizontal = showHorizontal && !(horizontalSplit && frozen);
        bool leadingVertical = showVertical && !(verticalSplit && frozen);

        int left = GetPaneState().GetLeft();
        int right = GetPaneState().GetRight();
        int bottom = GetPaneState().GetBottom();

        int headerCornerWidth;
        if (leadingVertical)
        {
            WorksheetPane pane = panes.GetPaneForState(true, true);
            var x = right;
            var y = pane.RangeLeftColumn();
            var width = barWidth;
            var height = pane.RangeRightColumn();
            this.SetBarBounds(true, true, true, x, y, width, height);
        }
        else
        {
            // Hidden bars are given all-zero bounds.
            this.SetBarBounds(true, true, false, 0, 0, 0, 0);
        }

        if (verticalSplit)
        {
            WorksheetPane pane = panes.GetPaneForState(false, true);
            var x = right;
            var y = leadingVertical ? pane.RangeLeftColumn() + 1 : panes.GetPaneForState(false, true).GetPaneRange().Top();
            var width = barWidth;
            var height = pane.RangeHeaderRows() - y;
            this.SetBarBounds(false, true, true, x, y, width, height);
        }
        else
        {
            this.SetBarBounds(false, true, false, 0, 0, 0, 0);
        }

        // The tab area's end starts at the right edge, plus barWidth when the vertical bar is
        // shown. A horizontal bar placed after the tabs overrides it with its own start x.
        headerCornerWidth = right;
        if (showVertical)
            headerCornerWidth += barWidth;

        if (leadingHorizontal)
        {
            WorksheetPane pane = panes.GetPaneForState(true, false);
            int x;
            if (showTabs)
            {
                // With tabs shown, the bar starts tabRatio of the way along. Example: ratio 0.5
                // and a value of 600 give x = 300, and the tab area ends there.
                x = (int)(tabRatio * pane.RangeBottomRow());
                headerCornerWidth = x;
            }
            else
                x = pane.RangeTopRow();
            var y = bottom;
            var width = pane.RangeHeaderColumns() - x;
            var height = barHeight;
            this.SetBarBounds(true, false, true, x, y, width, height);
        }
        else
        {
            this.SetBarBounds(true, false, false, 0, 0, 0, 0);
        }

        if (horizontalSplit)
        {
            WorksheetPane pane = panes.GetPaneForState(false, false);
            var x = 0;
            // The trailing horizontal bar starts one past the leading bar's start when the leading
            // bar exists. Otherwise it starts after the tabs, or at the pane range's left edge.
            if (leadingHorizontal)
                x = pane.RangeTopRow() + 1;
            else if (showTabs)
            {
                x = (int)(tabRatio * Document.ClientWidth());
                headerCornerWidth = x;
            }
            else
                x = panes.GetPaneForState(false, false).GetPaneRange().Left();
            var y = bottom;
            var width = pane.RangeHeaderColumns() - x;
            var height = barHeight;
            this.SetBarBounds(false, false, true, x, y, width, height);
        }
        else
        {
            this.SetBarBounds(false, false, false, 0, 0, 0, 0);
        }

        if (showTabs)
        {
            // The tab area runs from left to headerCornerWidth. Example: left 0 and a corner at
            // 300 give width 300.
            var x = left;
            var y = bottom;
            var width = headerCornerWidth - x;
            var height = barHeight;
            this.SetCornerBounds(true, x, y, width, height);
        }
        else
            this.SetCornerBounds(false, 0, 0, 0, 0);
    }

    // ==============================================================================
    internal override void ApplyScrollEnd(bool leading, bool vertical)
    {
        // Nothing is updated for a hidden bar or for a pane that shows no rows or columns.
        if (!GetModel().IsScrollBarVisible(leading, vertical))
            return;
        WorksheetPane pane = ActiveSheet.GetPaneForState(leading, vertical);
        CellLayout layout = pane.GetVisibleRange();
        int visibleCount = vertical ? layout.GetRows().GetCount() : layout.GetColumns().GetCount();
        if (visibleCount <= 0)
            return;
        IRange usedRange = Document.Worksheet().UsedRange;
        int first, last, minimum, maximum;
        int usedLast, defaultLast;
        if (vertical)
        {
            first = layout.GetFirstRow();
            last = layout.GetLastRow();
            minimum = pane.GetFirstRowSpan();
            maximum = pane.GetVisibleRowSpan();
            usedLast = usedRange.Row + usedRange.RowCount - 1;
            // Sets a floor on the scrollable end of row 20, or column 8 below, so a short or empty
            // sheet still has some scroll range.
            defaultLast = 20;
        }
        else
        {
            first = layout.GetFirstColumn();
            last = layout.GetLastColumn();
            minimum = pane.GetFirstColumnSpan();
            maximum = pane.GetVisibleColumnSpan();
            usedLast = usedRange.Column + usedRange.ColumnCount - 1;
            defaultLast = 8;
        }
        int minimumValue = minimum;
        int maximumValue = last;
        // The end is the largest of the last visible index, the used range's end and the floor,
        // capped by the pane's span limit. Example: vertical, last visible 15, used end 40, cap
        // 1000 gives max(15, 40, 20) = 40 and min(40, 1000) = 40.
        maximumValue = Math.Max(maximumValue, usedLast);
        maximumValue = Math.Max(maximumValue, defaultLast);
        maximumValue = Math.Min(maximumValue, maximum);
        int smallChange = 1;
        // Default page size. Example: minimum 1 and maximum 40 give 38.
        int largeChange = maximumValue - minimumValue - 1;
        int value;
        if (last < maximumValue)
        {
            TextMetrics metrics = Document.AcquireMetrics();
            try
            {
                int end = maximumValue;
                // When the end is not yet on screen, the page size is derived from the layout's
                // row or column for the end. Example: maximum 40, first 10, and a result of 25
                // give span 15 and largeChange 40 - 15 - 10 + 1 = 16.
                var span = (vertical ? layout.GetTopRowFor(metrics, end) : layout.GetLeftColumnFor(metrics, end)) - first;
                if (span > 0)
                    largeChange = maximumValue - span - first + 1;
            }
            finally
            {
                // Metrics are released in finally so they are given back even if the layout call
                // throws.
                Document.ReleaseMetrics();
            }
        }
        else
            largeChange = Math.Min(largeChange, visibleCount);
        // The page size is never below 1.
        largeChange = Math.Max(largeChange, 1);
        value = WorkbookHelpers.Clamp(minimumValue, first, maximumValue);
        // A range that has collapsed to nothing is shown as a fixed bar with every value set to 1.
        if (maximumValue <= minimumValue)
        {
            int one = 1;
            largeChange = one;
            smallChange = one;
            value = one;
            maximumValue = one;
            minimumValue = one;
        }
        GetModel().UpdateView(leading, vertical, minimumValue, maximumValue, smallChange, largeChange, value);
    }

    // ==============================================================================
    internal override bool TryScrollStep(bool vertical, ScrollHandler.ScrollDirection direction, bool byPage, int count)
    {
        WorksheetPane.PaneList panes = ActiveSheet;
        // Gathers every pane on the given side for this orientation, so one step moves all of them
        // together.
        panes.CollectPanesForSide(paneBuffer, vertical);
        return this.ProcessItems(panes, paneBuffer, vertical, direction, byPage, count);
    }

    // ==============================================================================
    internal override bool TryScrollThumb(bool leading, bool vertical, ScrollHandler.ScrollDirection direction, bool byPage, int count)
    {
        WorksheetPane.PaneList panes = ActiveSheet;
        // Gathers only the panes tied to one bar, chosen by both leading and vertical.
        panes.CollectPanes(paneBuffer, leading, vertical);
        return this.ProcessItems(panes, paneBuffer, vertical, direction, byPage, count);
    }

    // ==============================================================================
    internal bool ProcessItems(WorksheetPane.PaneList panes, List<WorksheetPane> items, bool vertical, ScrollHandler.ScrollDirection direction, bool byPage, int count)
    {
        bool changed = false;
        bool resized = false;
        int itemCount = items.Count;
        PrepareUpdate();
        // All panes scroll first; their shifts are read in a second loop once every pane has
        // scrolled.
        for (int scrollIndex = 0; scrollIndex < itemCount; scrollIndex++)
            items[scrollIndex].ResetVisibleRange().Scroll(vertical, direction, byPage, count);
        for (int checkIndex = 0; checkIndex < itemCount; checkIndex++)
        {
            ShiftChange shift = items[checkIndex].ResetVisibleRange().GetShift();
            changed |= shift.IsMoving();
            resized |= shift.HasPendingStep();
        }
        if (changed)
        {
            // Panes are disabled while the subclass commits the update and re-enabled afterwards,
            // then the scroll state is reset.
            panes.SetPanesEnabled(false);
            for (int layoutIndex = 0; layoutIndex < itemCount; layoutIndex++)
                items[layoutIndex].SetLayoutReady(true);
            CommitUpdate(panes, items, resized);
            panes.SetPanesEnabled(true);
            ResetScroll();
        }
        return changed;
    }

    // ==============================================================================
    private void SetBarBounds(bool leading, bool vertical, bool visible, int x, int y, int width, int height)
    {
        // Negative sizes are clamped to zero. Example: a computed width of -4 becomes 0.
        width = Math.Max(0, width);
        height = Math.Max(0, height);
        GetModel().UpdateView(leading, vertical, visible, x, y, width, height);
    }

    // ==============================================================================
    private void SetCornerBounds(bool visible, int x, int y, int width, int height)
    {
        width = Math.Max(0, width);
        height = Math.Max(0, height);
        GetModel().UpdateView(visible, x, y, width, height);
    }

    // ==============================================================================
    private List<WorksheetPane> paneBuffer;
}
