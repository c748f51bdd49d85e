using System;
using SpreadsheetGear;

/// <summary>
/// The view model of the sheet a window shows, reached through the window's edit session. The
/// worksheet model (ShapeOwner) fills in the layout, hit testing and refresh; this base keeps the
/// session and turns invalidation into work for the window.
/// </summary>
internal abstract class PanTracker
{
    private EditSession session;
    private ScrollHandler scrollHandler;

    internal PanTracker(EditSession session)
    {
        this.session = session;
    }

    internal EditSession GetEditSession() { return session; }

    internal IWorkbookWindow GetWindow() { return session.GetWindow(); }

    internal IWorkbookWindow GetWorkbookWindow() { return session.GetWindow(); }

    internal void AcquireLock() { session.GetWindow().GetLock(); }

    internal void ReleaseLock() { session.GetWindow().ReleaseLock(); }

    internal TextMetrics AcquireMetrics() { return session.GetTextMetrics(); }

    internal void ReleaseMetrics() { }

    internal TextMetrics AcquireDrawContext() { return session.GetTextMetrics(); }

    internal void ReleaseDrawContext() { }

    /// <summary>
    /// The scroll bar handler of the window, set by the window when it lays out its bars.
    /// </summary>
    internal ScrollHandler GetScrollHandler() { return scrollHandler; }

    internal void SetScrollHandler(ScrollHandler value) { scrollHandler = value; }

    /// <summary>
    /// The pointer tool for what lies under the event, or null.
    /// </summary>
    internal SheetToolBase FindTool(InputEventArgs e)
    {
        return FindElementHandler(e);
    }

    /// <summary>
    /// Marks the view out of date; the window repaints on its next paint.
    /// </summary>
    internal void Invalidate(UpdateFlags flags)
    {
        session.GetDispatcher().SetPending(default(CommandKind));
    }

    internal void Invalidate(UpdateFlags flags, CommandKind kind)
    {
        session.GetChangeState().SetFlag(kind);
        session.GetDispatcher().SetPending(kind);
    }

    /// <summary>
    /// Brings back a window's saved position: the model scrolls to the saved cell bounds.
    /// </summary>
    internal virtual void RestoreViewState(SheetWindowMap map, CellBounds bounds)
    {
        session.GetChangeState().SetFlag(default(CommandKind));
    }

    internal abstract IWorksheetWindowInfo ActiveWindowInfo();
    internal abstract bool HasDirtyPanes();
    internal abstract string SelectionAddressText();
    internal abstract string SelectionLabel();
    internal abstract void OnUiElementChanged(ElementChangeArgs e);
    internal abstract void ResetPanesLayout();
    internal abstract KeyHandlerBase GetViewport();
    internal abstract SheetToolBase FindElementHandler(InputEventArgs e);
    internal abstract IRange GetSelectionRange(out bool entireRows, out bool entireColumns);
    internal abstract IRange GetActiveCellRange();
    internal abstract void ApplyRefreshFlags(CommandKind kind);
    internal abstract void RefreshPanes(DirtyFlags dirty, DisplayFlags display, ViewOptions options);
    internal abstract void ClearPendingState();
    internal abstract void ApplyPaneChanges();
    internal abstract void ApplyWorksheetDefaults();
    internal abstract void RefreshFormulaCells();
    internal abstract void UpdateDirtyCells();
    internal abstract void UpdateRegion(int row, int column, int lastRow, int lastColumn, bool force, bool updateRows);
    internal abstract bool TryHitTest(int x, int y, out bool rowsChanged);
    internal abstract void RefreshOnActivate();
    internal abstract void RefreshWithoutScroll();
    internal abstract void HandleElementEvent(ElementChangeArgs e);
    internal abstract IRange GetRangeAt(int x, int y);
    internal abstract void ConvertPointToCell(double x, double y, out double row, out double column, PaneRegion region);
    internal abstract void ConvertCellToPoint(double row, double column, out double x, out double y, PaneRegion region);
}
