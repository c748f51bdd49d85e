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
    /// Marks the view out of date: the parts named go to the refresh tracker, and with Invalidate
    /// or Repaint the window repaints.
    /// </summary>
    internal void Invalidate(UpdateFlags flags)
    {
        Invalidate(flags, default(StyleFlags));
    }

    internal void Invalidate(UpdateFlags flags, StyleFlags kind)
    {
        if (kind != default(StyleFlags))
        {
            ApplyRefreshFlags(kind);
            session.GetChangeState().SetFlag(kind);
        }
        if ((flags & (UpdateFlags.Invalidate | UpdateFlags.Repaint)) != 0)
            session.GetWindow().InvalidateBounds(CellBounds.Empty, ViewUpdate.Value1, flags);
        else
            session.GetDispatcher().SetPending(kind);
    }

    /// <summary>
    /// The window's state of the sheet shown: its worksheet, window info and limits.
    /// </summary>
    internal SheetWindowMap SheetView() { return session.GetWindow().SheetWindows; }

    /// <summary>
    /// The window as the control that shows the view.
    /// </summary>
    internal IWorkbookWindow Control() { return session.GetWindow(); }

    internal FocusState Host() { return new FocusState(session.GetWindow()); }

    internal RefreshTracker State() { return session.GetRefreshTracker(); }

    internal ScrollHandler Scroller() { return scrollHandler; }

    internal ScrollHandler PageScroller() { return scrollHandler; }

    internal EditSession Notifier() { return session; }

    internal EditManager Events() { return session.GetEditManager(); }

    internal EditSession GraphicsProvider() { return session; }

    internal object OwnerControl() { return session.GetWindow() as System.Windows.Forms.Control; }

    internal object OwnerWindow()
    {
        System.Windows.Forms.Control control = session.GetWindow() as System.Windows.Forms.Control;
        return control == null ? null : control.FindForm();
    }

    /// <summary>
    /// The grid's edges in the window's client coordinates, as the window laid it out.
    /// </summary>
    internal int ClientLeft() { return session.GetLeft(); }
    internal int ClientTop() { return session.GetTop(); }
    internal int ClientRight() { return session.GetRight(); }
    internal int ClientBottom() { return session.GetBottom(); }
    internal int ClientWidth() { return Math.Max(0, session.GetRight() - session.GetLeft()); }
    internal int ClientHeight() { return Math.Max(0, session.GetBottom() - session.GetTop()); }

    /// <summary>
    /// A layout position kept inside the grid.
    /// </summary>
    internal int ToClientX(int x) { return Math.Max(ClientLeft(), Math.Min(x, ClientRight())); }
    internal int ToClientY(int y) { return Math.Max(ClientTop(), Math.Min(y, ClientBottom())); }

    /// <summary>
    /// Brings back a window's saved position: the model scrolls to the saved cell bounds.
    /// </summary>
    internal virtual void RestoreViewState(SheetWindowMap map, CellBounds bounds)
    {
        session.GetChangeState().SetFlag(default(StyleFlags));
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
    internal abstract void ApplyRefreshFlags(StyleFlags kind);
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

/// <summary>
/// Where the focus and the pointer of a window are: whether a modal dialog over it holds the
/// input, whether the window has the pointer captured, and which control and form are active.
/// </summary>
internal class FocusState
{
    private IWorkbookWindow window;

    internal FocusState(IWorkbookWindow window)
    {
        this.window = window;
    }

    private System.Windows.Forms.Control GetControl()
    {
        return window as System.Windows.Forms.Control;
    }

    /// <summary>
    /// A modal dialog other than the window's own form is active.
    /// </summary>
    internal bool IsModal()
    {
        System.Windows.Forms.Form active = System.Windows.Forms.Form.ActiveForm;
        System.Windows.Forms.Control control = GetControl();
        return active != null && active.Modal && (control == null || control.FindForm() != active);
    }

    /// <summary>
    /// The window whose form owns the modal dialog: this window, or null for another.
    /// </summary>
    internal IWorkbookWindow ModalOwner()
    {
        System.Windows.Forms.Form active = System.Windows.Forms.Form.ActiveForm;
        System.Windows.Forms.Control control = GetControl();
        if (active == null || control == null || active.Owner == null || active.Owner != control.FindForm())
            return null;
        return window;
    }

    internal SheetWindowMap ModalView()
    {
        return ModalOwner() == null ? null : window.SheetWindows;
    }

    internal bool IsCapturing()
    {
        System.Windows.Forms.Control control = GetControl();
        return control != null && control.Capture;
    }

    internal void SetCaptured(bool captured)
    {
        System.Windows.Forms.Control control = GetControl();
        if (control != null && control.Capture != captured)
            control.Capture = captured;
    }

    internal bool HasFocus()
    {
        return window.ContainsFocus;
    }

    internal object FocusedItem()
    {
        System.Windows.Forms.Form active = System.Windows.Forms.Form.ActiveForm;
        return active == null ? null : active.ActiveControl;
    }

    internal object ActiveItem()
    {
        return System.Windows.Forms.Form.ActiveForm;
    }
}
