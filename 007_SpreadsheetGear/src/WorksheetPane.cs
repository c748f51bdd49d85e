/*
 * Answers view questions for one pane of a possibly split or frozen worksheet window: which rows
 * and columns it shows, whether it scrolls, and whether it is the active pane. It does this by
 * forwarding to the shared ShapeOwner, the pane's IPane entry and its own PaneModel. SetRange
 * assigns the pane index and bounds and marks the layout ready, and the paint steps in
 * ProcessCommand are skipped until then. The nested PaneList holds the window's panes and routes
 * lookups, shape searches and paint commands across them, trying a preferred pane first. Scroll
 * setters write either the window-level or the pane-level scroll position, with redraw actions
 * before and after the write.
 */
using System;
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;

/// <summary>
/// Subclasses only supply the two shape filter builders. Everything else is shared, and the
/// per-pane state is the index and bounds given through SetRange.
/// </summary>
abstract class WorksheetPane : UIElement.RendererBase, IPaneHost {
    /// <summary>
    /// Window-level object shared by every pane of the window. Each forwarder reaches it through
    /// GetWindow.
    /// </summary>
    private ShapeOwner owner;

    /// <summary>
    /// Creates the per-pane model, selection renderer and extent list. Until SetRange runs, bounds
    /// and paneIndex keep their defaults and layoutReady stays false.
    /// </summary>
    internal WorksheetPane(ShapeOwner shapeOwner) {
        owner = shapeOwner;
        // The model receives this pane so it can call back through IPaneHost.
        model = new PaneModel(this);
        cellRenderer = new CellRenderer(this);
        extentRenderer = new CellExtent.RectangleList();
    }

    /// <summary>
    /// Both builders are reached from the model through the IPaneHost forwarders near the end of
    /// the class.
    /// </summary>
    internal abstract ShapeFilter3 BuildShapeLayer(ShapeBase.ShapeCommand command, IShape shape);
    internal abstract ShapeFilter3 BuildShapeHandle(ShapeBase.ShapeCommand command, IShape shape);

    #region Forwarded properties.
    // Many of these are here to minimize dependencies by limiting the use of entire object hierarchies.

    internal CellBounds GetPaneRange() { return bounds; }

#region Forwarded required view properties.
    // Read as the pane's x, y, width and height where the scroll bars are placed (RangeEditorBase).
    internal int RangeTopRow() { return bounds.X(); }
    internal int RangeLeftColumn() { return bounds.Y(); }
    internal int RangeBottomRow() { return bounds.Width(); }
    internal int RangeRightColumn() { return bounds.Height(); }
        
    internal int RangeHeaderRows() { return bounds.HeaderRows(); }
    internal int RangeHeaderColumns() { return bounds.HeaderColumns(); }
#endregion
    
    internal RenderCache GetSelectionInfo() { return this.GetPaneSelection().GetCache(); }

#region Forwarded worksheet options.
#region Show/hide conditions.
    /// <summary>
    /// With frozen columns only the right-hand pane scrolls horizontally. Without them every pane
    /// can.
    /// </summary>
    internal bool CanScrollLeft() { return !HasFrozenColumns() || IsRightFrozenPane(); }
    internal bool CanScrollUp() { return !HasFrozenRows() || IsBottomFrozenPane(); }

    internal bool HasFrozenPanes() { return GetWindow().IsFreezePanes(); }
    
    internal bool HasFrozenColumns() { return GetWindow().HasFrozenColumns(); }
    internal bool HasFrozenRows() { return GetWindow().HasFrozenRows(); }
#endregion

    internal PageLayout GetScrollInfo() { return this.Viewport().GetPageLayout(); }

#region Drag-and-drop, move/size shapes, AutoScroll/ScrollTip, additional objects.
    internal virtual bool IsVisible() { return true; }
#endregion Drag-and-drop, move/size shapes, AutoScroll/ScrollTip, additional objects.

    /// <summary>
    /// The right-hand pane starts one column past this index (see GetFirstVisibleColumn), and the
    /// left-hand pane ends at it.
    /// </summary>
    internal int FrozenColumnIndex() { return GetWindow().LastVisibleColumn(); }
    internal int FrozenRowIndex() { return GetWindow().LastVisibleRow(); }
    internal RenderState GetViewInfo() { return this.Viewport().GetViewInfo(); }
    internal bool CanScrollColumns() { return !IsRightFrozenPane(); }
    internal bool CanScrollRows() { return !IsBottomFrozenPane(); }
    /// <summary>
    /// Returns a column index rather than a count. It is the sheet range's last column, capped at
    /// the frozen index for the left-hand pane. Example: max 16383 and frozen index 3 give 3 for
    /// the left pane and 16383 for the right pane.
    /// </summary>
    internal int GetVisibleColumnCount() {
        var result = GetScrollRange().MaxColumn();
        if (HasFrozenColumns() && CanScrollColumns()) result = Math.Min(result, FrozenColumnIndex());
        return result;
    }
    internal int GetVisibleColumnSpan() { return GetWindow().SnapColumnFromNext(this.GetVisibleColumnCount()); }
    internal int GetVisibleRowCount() {
        var result = GetScrollRange().MaxRow();
        if (HasFrozenRows() && CanScrollRows()) result = Math.Min(result, FrozenRowIndex());
        return result;
    }
    internal int GetVisibleRowSpan() { return GetWindow().SnapRowFromNext(this.GetVisibleRowCount()); }

    /// <summary>
    /// Starts at the sheet range's first column. With frozen columns, the right-hand pane is raised
    /// to at least frozen index + 1 (frozen 3 gives at least 4), and the left-hand pane to at least
    /// the pane's own ScrollColumn.
    /// </summary>
    internal int GetFirstVisibleColumn() {
        var result = GetScrollRange().MinColumn();
        if (HasFrozenColumns()) {
            if (IsRightFrozenPane()) {
                result = Math.Max(result, 1 + FrozenColumnIndex());
            } else {
                result = Math.Max(result, this.GetPane().ScrollColumn);
            }
        }
        return result;
    }

    internal int GetFirstColumnSpan() { return GetWindow().SnapColumnFromPrevious(this.GetFirstVisibleColumn()); }


    /// <summary>
    /// Same rule as GetFirstVisibleColumn, applied to rows with the bottom pane and ScrollRow.
    /// </summary>
    internal int GetFirstVisibleRow() {
        var result = GetScrollRange().MinRow();
        if (HasFrozenRows()) {
            if (IsBottomFrozenPane()) {
                result = Math.Max(result, 1 + FrozenRowIndex());
            } else {
                result = Math.Max(result, this.GetPane().ScrollRow);
            }
        }
        return result;
    }

    internal int GetFirstRowSpan() { return GetWindow().SnapRowFromPrevious(this.GetFirstVisibleRow()); }
    internal OutlineBand GetLayoutInfo() { return this.Viewport().GetLayoutInfo(); }
#endregion Forwarded worksheet options.

    internal bool IsLayoutReady() { return layoutReady; }
    internal void SetLayoutReady(bool value) { layoutReady = value; }

    /// <summary>
    /// Indexes WindowInfo.Panes by paneIndex, so it is meaningful only after SetRange has assigned
    /// the index.
    /// </summary>
    internal IPane GetPane() { return GetWindowInfo().Panes[paneIndex]; }
    internal int GetPaneIndex() { return paneIndex; }
    internal PaneModel Viewport() { return model; }
    internal CellLayout GetVisibleRange() { return this.Viewport().GetCellLayout(); }

    internal CellRenderer GetPaneSelection() { return cellRenderer; }
    internal ShapeBase.ShapeCommand GetRenderTarget() { return this.Viewport().GetShapeCommand(); }
    internal bool IsSplitPane() { return GetWindow().IsColumnSplitFrozen(); }
    /// <summary>
    /// With a column split, indexes 1 and 3 are the right-hand panes.
    /// </summary>
    internal bool IsRightFrozenPane() { return this.IsSplitPane() && (this.GetPaneIndex() == 1 || this.GetPaneIndex() == 3); }
    internal bool HasSplitPanes() { return GetWindow().IsRowSplitFrozen(); }
    /// <summary>
    /// With a row split and a column split (four panes), indexes 2 and 3 are the bottom panes. With
    /// only a row split (two stacked panes), index 1 is the bottom.
    /// </summary>
    internal bool IsBottomFrozenPane() { return HasSplitPanes() && (this.IsSplitPane() ? this.GetPaneIndex() > 1 : this.GetPaneIndex() == 1); }
    internal IWorkbookWindow GetRedrawLock() { return GetWindow().GetWindow(); }
    internal SheetWindowMap GetScrollRange() { return GetWindow().SheetView(); }
    internal ShapeOwner GetWindow() { return owner; }
    internal IWorksheetWindowInfo GetWindowInfo() { return GetWindow().WindowInfo(); }

    /// <summary>
    /// Widens the passed range in place to the whole sheet extent for rows, columns or both,
    /// depending on which flags GetDrawFlags reports for the cell.
    /// </summary>
    internal void SyncScrollPosition(ref Range2 range, int row, int column) {
        bool columnsChanged, rowsChanged, allChanged;
        this.GetDrawFlags(row, column, out columnsChanged, out rowsChanged, out allChanged);
        if (allChanged || rowsChanged) { range.SetFirstRow(GetScrollRange().MinRow()); range.SetLastRow(GetScrollRange().MaxRow()); }
        if (allChanged || columnsChanged) { range.SetFirstColumn(GetScrollRange().MinColumn()); range.SetLastColumn(GetScrollRange().MaxColumn()); }
    }

    internal CellLayout RefreshVisibleRange() {
        // The refresh runs only when the view info asks for it. The finally block pairs every
        // AcquireDrawContext with a ReleaseDrawContext, even if Refresh throws.
        if (GetViewInfo().NeedsRefresh()) { var metrics = AcquireDrawContext(); try { this.GetVisibleRange().Refresh(metrics); } finally { ReleaseDrawContext(); } }
        return this.GetVisibleRange();
    }

    internal CellLayout ResetVisibleRange() {
        if (GetViewInfo().NeedsRebuild()) { var metrics = AcquireDrawContext(); try { this.GetVisibleRange().Rebuild(metrics); } finally { ReleaseDrawContext(); } }
        return this.GetVisibleRange();
    }

    /// <summary>
    /// The window lock is taken only when a rebuild is pending. ResetVisibleRange checks
    /// NeedsRebuild again while the lock is held.
    /// </summary>
    internal CellLayout ResetVisibleRangeLocked() {
        if (GetViewInfo().NeedsRebuild()) {
            var window = GetRedrawLock(); window.GetLock();
            try { return ResetVisibleRange(); } finally { window.ReleaseLock(); }
        }
        return this.GetVisibleRange();
    }

    /// <summary>
    /// When scrollable is true, asks whether this pane scrolls in the given direction; otherwise,
    /// whether it is the right or bottom frozen pane. CollectPanes and GetPaneForState filter panes
    /// with it.
    /// </summary>
    internal bool IsPaneActive(bool scrollable, bool vertical) { return scrollable ? (vertical ? CanScrollRows() : CanScrollColumns()) : (vertical ? IsBottomFrozenPane() : IsRightFrozenPane()); }

    /// <summary>
    /// Prepares, in this order, the model, the selection, the shape command and its overlay between
    /// EnterRender and ExitRender. ProcessCommand and PrepareShapes call it first so they work on
    /// prepared state.
    /// </summary>
    internal void RenderPane(ShapeRenderer renderer) {
        this.PrepareRender(renderer);
        this.EnterRender(renderer, false);
        this.Viewport().Render(renderer);
        this.GetPaneSelection().Prepare(renderer);
        this.GetRenderTarget().Prepare(renderer);
        this.GetRenderTarget().GetOverlay().Prepare(renderer);
        this.ExitRender(renderer, false);
    }

    internal void Invalidate() {
        this.Viewport().Invalidate();
    }

    internal void PaintBackground(ShapeRenderer renderer) {
        this.Viewport().PaintBackground(renderer);
    }

    internal TextMetrics AcquireDrawContext() { return GetWindow().AcquireDrawContext(); }
    internal void ReleaseDrawContext() { GetWindow().ReleaseDrawContext(); }

    internal bool IsCellVisible(int row, int column, bool checkLayout) {
        bool inside = bounds.Contains(row, column);
        // The & binds tighter than ?:. A cell outside the bounds yields false, and only a cell
        // inside with checkLayout set also goes through the layout comparison.
        return inside & checkLayout ? row <= this.GetVisibleRange().Right() && !(column > this.GetVisibleRange().Bottom()) : inside;
    }

    /// <summary>
    /// Each flag comes from one hit test on the page layout for the cell. SyncScrollPosition reads
    /// all three.
    /// </summary>
    internal void GetDrawFlags(int row, int column, out bool columnsChanged, out bool rowsChanged, out bool allChanged) {
        columnsChanged = GetScrollInfo().HitTestTrailingCell(row, column, false);
        rowsChanged = GetScrollInfo().HitTestCell(row, column, false);
        allChanged = GetScrollInfo().ContainsFrozenCell(row, column);
    }

    internal void GetEdgeFlags(int row, int column, out bool left, out bool top, out bool right, out bool bottom, out bool merged) {
        left = this.GetLayoutInfo().HitTestOtherSide(row, column); top = this.GetLayoutInfo().HitTestSide(row, column);
        right = this.GetLayoutInfo().HitTestTrailing(row, column); bottom = this.GetLayoutInfo().HitTestLeading(row, column);
        merged = this.GetLayoutInfo().HitTestSummary(row, column);
    }
    #endregion

    internal void SetRange(int index, CellBounds range, int left, int top, int width, int height) {
        // Must run before GetPane or GetPaneRange are used. Setting layoutReady lets
        // ProcessCommand start painting this pane.
        paneIndex = index; bounds = range; this.Viewport().SetRange(range, left, top, width, height); this.layoutReady = true;
    }

    /// <summary>
    /// A single pane always counts as active. Value1 compares the window's active pane index,
    /// Value2 compares the current selection's index, and any other kind compares
    /// WindowInfo.ActivePane with this pane's IPane object.
    /// </summary>
    internal bool IsActivePane(ListKind kind) {
        if (GetWindow().Panes().Count == 1) return true;

        switch (kind) {
        case ListKind.Value1: return GetWindow().ActivePaneIndex() == this.GetPaneIndex();
        case ListKind.Value2: return GetWindow().CurrentSelection().ActivePaneIndex() == this.GetPaneIndex();
        default: return GetWindowInfo().ActivePane == this.GetPane();
        }
    }

    internal bool HasSelectionPane() { return this.IsActivePane(ListKind.Value2) || HasFrozenPanes(); }

    /// <summary>
    /// Tests only the frozen split, not the bounds. Example with frozen row index 5: the bottom
    /// pane rejects row 5 and accepts 6, while the top pane accepts 5 and rejects 6. Without frozen
    /// rows or columns every cell passes that axis.
    /// </summary>
    internal bool IsVisibleCell(int row, int column) {
        if (HasFrozenRows()) {
            if (IsBottomFrozenPane()) {
                if (row <= FrozenRowIndex()) return false;
            } else {
                if (row > FrozenRowIndex()) return false;
            }
        }

        if (HasFrozenColumns()) {
            if (IsRightFrozenPane()) {
                if (column <= FrozenColumnIndex()) return false;
            } else {
                if (column > FrozenColumnIndex()) return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Paints only the background inside its own Enter/Exit pair, then lets the base class render
    /// the child elements.
    /// </summary>
    internal override void Render(ShapeRenderer renderer, LinePaintMode mode) {
        this.EnterRender(renderer, false);
        this.PaintBackground(renderer);
        this.ExitRender(renderer, false);
        base.RenderElements(renderer, mode);
    }

    /// <summary>
    /// RenderPane and EnterRender run for every request, and each StepMode then paints one layer. A
    /// mode outside the four handled cases still prepares, enters and exits, but paints nothing.
    /// </summary>
    internal void ProcessCommand(ElementChangeArgs request) {
        var renderer = request.Renderer(); this.RenderPane(renderer); this.EnterRender(renderer, true);
        switch (request.Mode()) {
            case StepMode.Value1:
                // Gridlines and the outside-range strips are clipped to the pane range, and the
                // clip is reset before the next layer.
                if (this.IsLayoutReady()) { renderer.SetClip(this.GetPaneRange()); this.Viewport().PaintGridlines(renderer); this.PaintOutsideRange(renderer); renderer.ResetClip(); }
                break;
            case StepMode.Value2:
                if (this.IsLayoutReady()) this.GetPaneSelection().Paint(renderer);
                break;
            case StepMode.Value3:
                if (this.IsLayoutReady()) this.GetRenderTarget().Paint(renderer);
                break;
            case StepMode.Value4:
                if (this.IsLayoutReady()) this.GetRenderTarget().GetOverlay().Paint(renderer);
                break;
        }
        this.ExitRender(renderer, true);
    }

    /// <summary>
    /// Fills the part of the pane past the sheet's last row and column (the layout ends there
    /// before the pane does) with the role brush.
    /// </summary>
    private void PaintOutsideRange(ShapeRenderer renderer) {
        // Clearing the list on every paint means strips from an earlier paint are not kept when
        // nothing is filled this time.
        extentRenderer.Reset(0);
        if (IsVisible()) {
            CellLayout layout = this.GetVisibleRange();
            // The right edge is the end of the last laid-out column, or the layout's left edge
            // when there are no columns. Example: layout Right 800 with the last column ending at
            // 620 gives a 180-wide strip at x 620 over the full height.
            int right = layout.Columns().IsEmpty() ? layout.Left() : layout.Columns().Last().End();
            int bottom = layout.Rows().IsEmpty() ? layout.Top() : layout.Rows().Last().End();
            int columnExtent = layout.Right() - right;
            int rowExtent = layout.Bottom() - bottom;
            // Both strips can be filled in one pass, and they overlap in the bottom-right corner.
            if (rowExtent > 0 || columnExtent > 0) {
                ChartItem brush = renderer.GetRoleBrush(ValueKind.Option13);
                if (rowExtent > 0) {
                    extentRenderer.Fill(renderer, brush, layout.Left(), bottom, layout.Width(), rowExtent);
                }
                if (columnExtent > 0) {
                    extentRenderer.Fill(renderer, brush, right, layout.Top(), columnExtent, layout.Height());
                }
            }
        }
        extentRenderer.RemoveUIElements(renderer, LinePaintMode.Value1);
    }

    /// <summary>
    /// Lays out the shapes first, then searches the shape command. FindShapeOwner treats a null
    /// result as "not in this pane".
    /// </summary>
    private ShapeBase FindShape(ShapeRenderer renderer, IShape shape) {
        return this.PrepareShapes(renderer).FindShape(shape);
    }

    /// <summary>
    /// The visible range is rebuilt, if needed, before the shape layout so shape positions use
    /// current cell metrics.
    /// </summary>
    private ShapeBase.ShapeCommand PrepareShapes(ShapeRenderer renderer) {
        this.RenderPane(renderer);
        this.EnterRender(renderer, false);
        ResetVisibleRange();
        this.GetRenderTarget().Layout(renderer);
        this.ExitRender(renderer, false);
        return this.GetRenderTarget();
    }

    /// <summary>
    /// Owns the window's panes and spreads lookups and commands over them in list order.
    /// </summary>
    internal class PaneList : UIElement.UIList<WorksheetPane>.SurfaceList {
        internal PaneList(ShapeOwner shapeOwner) { owner = shapeOwner; }

        /// <summary>
        /// Uses one renderer, disposed by the using block, for the whole search. The Value2 pane is
        /// searched first, then the other panes in order until one returns a shape. BeginGroup runs
        /// before returning, whether or not a shape was found.
        /// </summary>
        internal ShapeBase FindShapeOwner(IShape shape) {
            using (var renderer = this.GetSession().CreateRenderer()) {
                renderer.BeginDraw(this.Surface);
                renderer.SetTag(this.Surface.GetTag());

                var activePane = this.GetPaneOfKind(ListKind.Value2);
                var found = activePane.FindShape(renderer, shape);
                if (found == null) {
                    for (var index = 0; index < Count; index ++) {
                        var pane = this[index];
                        if (pane != activePane) {
                            found = pane.FindShape(renderer, shape);
                            if (found != null) break;
                        }
                    }
                }

                renderer.BeginGroup(this.Surface);
                return found;
            }
        }

        internal override UIElement CreateUIElement() { return owner.CreatePaneCollection(); }

        internal void InvalidateAll() {
            for (var index = 0; index < Count; index ++) this[index].Invalidate();
        }

        internal void ClearAllPanes() {
            for (var index = 0; index < Count; index ++) this[index].PaintBackground(null);
        }

        /// <summary>
        /// Returns the first pane that counts as active for the kind, or null when none does. With
        /// one pane, that pane is returned.
        /// </summary>
        internal WorksheetPane GetPaneOfKind(ListKind kind) {
            for (var index = 0; index < Count; index ++) {
                var pane = this[index];
                if (pane.IsActivePane(kind)) return pane;
            }
            return null;
        }

        /// <summary>
        /// When reset is set, each pane's layout is rebuilt just before it is tested. The first
        /// matching pane wins, and null means no pane contains the cell.
        /// </summary>
        internal WorksheetPane FindPaneAt(int row, int column, bool checkLayout, bool reset) {
            for (var index = 0; index < Count; index ++) {
                var pane = this[index];
                if (reset) pane.ResetVisibleRange();
                if (pane.IsCellVisible(row, column, checkLayout)) return pane;
            }
            return null;
        }

        /// <summary>
        /// Starts with the preferred pane and scans the others only when it does not show the cell.
        /// If no other pane matches, the loop leaves pane at the last pane in the list, and that
        /// pane is returned.
        /// </summary>
        internal WorksheetPane FindPaneForKind(int row, int column, ListKind kind, bool reset) {
            var preferred = this.GetPaneOfKind(kind);
            var pane = preferred;
            if (!pane.IsVisibleCell(row, column)) {
                for (var index = 0; index < Count; index ++) {
                    pane = this[index];
                    if (pane != preferred && pane.IsVisibleCell(row, column)) break;
                }
            }
            if (reset) pane.ResetVisibleRange();
            return pane;
        }

        /// <summary>
        /// The greatest visible last row across panes, each capped at RangeHeaderColumns().
        /// </summary>
        internal int GetMaxBottomRow() {
            // Starts at 0, so an empty list yields 0. Example: edges min(120, 50) = 50 and min(30,
            // 50) = 30 give 50.
            var result = 0; var index = 0;
            for (; index < Count; index ++) {
                var pane = this[index];
                var edge = Math.Min(pane.GetVisibleRange().LastRow(), pane.RangeHeaderColumns());
                result = Math.Max(result, edge);
            }
            return result;
        }

        /// <summary>
        /// Same as GetMaxBottomRow for columns, with each pane capped at RangeHeaderRows().
        /// </summary>
        internal int GetMaxRightColumn() {
            var result = 0; var index = 0;
            for (; index < Count; index ++) {
                var pane = this[index];
                var edge = Math.Min(pane.GetVisibleRange().LastColumn(), pane.RangeHeaderRows());
                result = Math.Max(result, edge);
            }
            return result;
        }

        /// <summary>
        /// The list is cleared first. A single pane is added whatever the flags; otherwise every
        /// pane that passes IsPaneActive is added.
        /// </summary>
        internal void CollectPanes(List<WorksheetPane> panes, bool scrollable, bool vertical) {
            panes.Clear();
            if (Count == 1) panes.Add(First);
            else {
                for (var index = 0; index < Count; index ++) {
                    var pane = this[index];
                    if (pane.IsPaneActive(scrollable, vertical)) panes.Add(pane);
                }
            }
        }

        /// <summary>
        /// With several panes, scrollable comes from a reference pane: the Value0 pane when panes
        /// are frozen, otherwise the Value2 pane. A single pane keeps scrollable true.
        /// </summary>
        internal void CollectPanesForSide(List<WorksheetPane> panes, bool vertical) {
            var scrollable = true;
            if (Count > 1) {
                var frozen = owner.IsFreezePanes();
                var pane = this.GetPaneOfKind(frozen ? ListKind.Value0 : ListKind.Value2);
                scrollable = vertical ? pane.CanScrollRows() : pane.CanScrollColumns();
            }
            this.CollectPanes(panes, scrollable, vertical);
        }

        /// <summary>
        /// Returns the first pane matching the state, falling back to First so callers with a
        /// non-empty list never get null.
        /// </summary>
        internal WorksheetPane GetPaneForState(bool scrollable, bool vertical) {
            for (var index = 0; index < Count; index ++) {
                var pane = this[index];
                if (pane.IsPaneActive(scrollable, vertical)) return pane;
            }
            return this.First;
        }

        /// <summary>
        /// The surface is set before any pane processes the request and reset after all have. Only
        /// StepMode.Value1 also removes elements with LinePaintMode.Value2.
        /// </summary>
        internal void HandleCommand(ElementChangeArgs request) {
            var renderer = request.Renderer();
            this.SetUIElementSurface(renderer, true);
            int index;
            for (index = 0; index < Count; index ++) this[index].ProcessCommand(request);

            var mode = request.Mode();
            if (mode == StepMode.Value1) this.RemoveUIElements(renderer, LinePaintMode.Value2);

            this.ResetUIElementSurface(renderer, true);
        }

        /// <summary>
        /// Switches layoutReady on every pane, which gates all four paint layers in ProcessCommand.
        /// </summary>
        internal void SetPanesEnabled(bool value) { for (var index = 0; index < Count; index ++) this[index].SetLayoutReady(value); }

        private EditSession GetSession() { return owner.GetEditSession(); }

        private ShapeOwner owner;
    }

    /// <summary>
    /// Created once per pane in the constructor and used for that pane's layout, selection painting
    /// and outside-range strips.
    /// </summary>
    PaneModel model; CellRenderer cellRenderer; CellExtent.RectangleList extentRenderer;

    /// <summary>
    /// Bounds, index and the ready flag are all written together by SetRange.
    /// </summary>
    CellBounds bounds;
    int paneIndex;
    bool layoutReady;

#region IPaneHost
    bool IPaneHost.DisplayFormulas() { return GetWindowInfo().DisplayFormulas; }
    bool IPaneHost.DisplayZeros() { return GetWindowInfo().DisplayZeros; }

    /// <summary>
    /// Returns the pane's ScrollColumn when it lies inside the sheet range, otherwise the first
    /// visible column. Example: with range 0 to 16383, a ScrollColumn of -1 returns
    /// GetFirstVisibleColumn().
    /// </summary>
    int IPaneHost.GetScrollColumn() {
        var column = this.GetPane().ScrollColumn;
        return column >= GetScrollRange().MinColumn() && column <= GetScrollRange().MaxColumn() ? column : this.GetFirstVisibleColumn();
    }

    /// <summary>
    /// Ignored while the redraw lock reports an update. A frozen pane that is not the right-hand
    /// one writes the window-level ScrollColumn, and only when there is no column split and the
    /// value differs. Other panes write their own ScrollColumn only when the column is not before
    /// their first visible column and differs. Value21 runs before the write, and Value20 then
    /// Value30 run after it.
    /// </summary>
    void IPaneHost.SetScrollColumn(int column) {
        if (!GetRedrawLock().IsUpdating()) {
            if (HasFrozenPanes() && !IsRightFrozenPane()) {
                if (!this.IsSplitPane() && GetWindowInfo().ScrollColumn != column) {
                    GetRedrawLock().PerformAction(ActionKind.Value21);
                    GetWindowInfo().ScrollColumn = column;
                    GetRedrawLock().PerformAction(ActionKind.Value20);
                    GetRedrawLock().PerformAction(ActionKind.Value30);
                }
            } else if (column >= this.GetFirstVisibleColumn() && this.GetPane().ScrollColumn != column) {
                GetRedrawLock().PerformAction(ActionKind.Value21);
                this.GetPane().ScrollColumn = column;
                GetRedrawLock().PerformAction(ActionKind.Value20);
                GetRedrawLock().PerformAction(ActionKind.Value30);
            }
        }
    }

    int IPaneHost.GetScrollRow() {
        var row = this.GetPane().ScrollRow;
        return row >= GetScrollRange().MinRow() && row <= GetScrollRange().MaxRow() ? row : this.GetFirstVisibleRow();
    }

    /// <summary>
    /// Mirrors SetScrollColumn for rows. Here the window-level write depends on the row split
    /// (HasSplitPanes) instead of the column split.
    /// </summary>
    void IPaneHost.SetScrollRow(int row) {
        if (!GetRedrawLock().IsUpdating()) {
            if (HasFrozenPanes() && !IsBottomFrozenPane()) {
                if (!HasSplitPanes() && GetWindowInfo().ScrollRow != row) {
                    GetRedrawLock().PerformAction(ActionKind.Value21);
                    GetWindowInfo().ScrollRow = row;
                    GetRedrawLock().PerformAction(ActionKind.Value20);
                    GetRedrawLock().PerformAction(ActionKind.Value30);
                }
            } else if (row >= this.GetFirstVisibleRow() && this.GetPane().ScrollRow != row) {
                GetRedrawLock().PerformAction(ActionKind.Value21);
                this.GetPane().ScrollRow = row;
                GetRedrawLock().PerformAction(ActionKind.Value20);
                GetRedrawLock().PerformAction(ActionKind.Value30);
            }
        }
    }

    bool IPaneHost.CanScrollRows() { return CanScrollRows(); }

    int IPaneHost.GetVisibleColumnCount() { return this.GetVisibleColumnCount(); }
    int IPaneHost.GetVisibleRowCount() { return this.GetVisibleRowCount(); }

    int IPaneHost.GetFirstVisibleColumn() { return this.GetFirstVisibleColumn(); }
    int IPaneHost.GetFirstVisibleRow() { return this.GetFirstVisibleRow(); }

    bool IPaneHost.IsActive() { return true; }

    CellCache IPaneHost.GetSheetLayer() { return GetWindow().DeferredUpdates(); }
    SelectionModel IPaneHost.GetSelectionModel() { return GetWindow().ViewSelection(); }
    RangeGroup IPaneHost.GetRangeGroup() { return GetWindow().CurrentSelection(); }

    IWorksheet IPaneHost.GetWorksheet() { return GetWindow().Worksheet(); }
    IWorksheetWindowInfo IPaneHost.GetWindowInfo() { return GetWindow().WindowInfo(); }
    int IPaneHost.GetZoom() { return GetWindowInfo().Zoom; }

    ShapeFilter3 IPaneHost.BuildShapeLayer(ShapeBase.ShapeCommand command, IShape shape) { return this.BuildShapeLayer(command, shape); }
    ShapeFilter3 IPaneHost.BuildShapeHandle(ShapeBase.ShapeCommand command, IShape shape) { return this.BuildShapeHandle(command, shape); }

    /// <summary>
    /// Only special shape kinds can be visible: an AutoFilter combo box always is, and a
    /// DataValidation combo box only when HasSelectionPane holds. Every other shape returns false.
    /// </summary>
    bool IPaneHost.IsShapeVisible(IShape shape) {
        if (AutoShapeGeometry.HasSpecialKind(shape)) {
            switch (AutoShapeGeometry.GetShapeObject(shape)) {
                case DrawingObject.ComboBoxKind.AutoFilter: return true;
                case DrawingObject.ComboBoxKind.DataValidation: return this.HasSelectionPane();
            }
        }
        return false;
    }

    void IPaneHost.GetGridlineInfo(out Color color, out int colorIndex, out bool visible) {
        var windowInfo = GetWindowInfo();
        color = windowInfo.GridlineColor;
        colorIndex = windowInfo.GridlineColorIndex;
        // Gridlines show only when display is on and zoom is at least 40. At zoom 39 they are
        // hidden, while color and index are still reported.
        visible = windowInfo.DisplayGridlines && windowInfo.Zoom >= 40;
    }

    TextMetrics IPaneHost.AcquireDrawContext() { return this.AcquireDrawContext(); }
    void IPaneHost.ReleaseDrawContext() { this.ReleaseDrawContext(); }
#endregion IPaneHost
}
