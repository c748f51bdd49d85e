/*
 * Forwards scrolling calls to a workbook window's scroll handler. Each member walks afresh from
 * Owner.EditSession to its pan tracker and then to that tracker's scroll handler, and makes one
 * call. Apart from the owning window no state is kept, so the handler reached always belongs to
 * the window's current edit session. ApplySizing passes on layout, Update passes on step scrolls,
 * RunCommand passes on raw scroll events, and Reset finishes a scroll in progress.
 */
using SpreadsheetGear.Commands;

internal class EditorHost
{
    // ==============================================================================
    internal EditorHost(IWorkbookWindow owner)
    {
        this.owner = owner;
    }

    // ==============================================================================
    internal bool IsEnabled
    {
        get { return Editor.IsEnabled(); }
    }

    // ==============================================================================
    internal bool IsBusy
    {
        // Busy is the handler's tracking flag, which SetBusy writes.
        get { return Editor.IsTrackingActive(); }
    }

    // ==============================================================================
    internal void SetBusy(bool busy)
    {
        Editor.SetTrackingActive(busy);
    }

    // ==============================================================================
    internal ScrollHandler Editor
    {
        get
        {
            // Looked up again on each use; no ScrollHandler reference is cached.
            return ViewState.GetScrollHandler();
        }
    }

    // ==============================================================================
    internal PanTracker ViewState
    {
        get
        {
            return Selection.GetPanTracker();
        }
    }

    // ==============================================================================
    internal EditSession Selection
    {
        get
        {
            return Owner.EditSession;
        }
    }

    // ==============================================================================
    internal IWorkbookWindow Owner
    {
        get
        {
            return owner;
        }
    }

    // ==============================================================================
    internal void Reset()
    {
        // Ends any scroll currently running in the handler.
        Editor.FinishScroll();
    }

    // ==============================================================================
    internal void RunCommand(object sender, ScrollEventInfo info, bool primary, bool secondary)
    {
        Editor.HandleScrollEvent(sender, info, primary, secondary);
    }

    // ==============================================================================
    internal void NoOperation()
    {

    }

    // ==============================================================================
    internal void ApplySizing(double tabRatio, int barWidth, int barHeight, bool showTabs, bool showHorizontal, bool showVertical)
    {
        Editor.ApplyScrollChange(tabRatio, barWidth, barHeight, showTabs, showHorizontal, showVertical);
    }

    // ==============================================================================
    internal bool Update(bool vertical, ScrollHandler.ScrollDirection direction, bool byPage, int count)
    {
        // Returns whether TryScrollStep reported that the step was applied.
        return Editor.TryScrollStep(vertical, direction, byPage, count);
    }

    // ==============================================================================
    private IWorkbookWindow owner;
}
