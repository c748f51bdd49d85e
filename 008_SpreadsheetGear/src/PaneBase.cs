/*
 * Represents one pane of a worksheet window's grid view. It wraps the owning Chart2, reached
 * through Window(), together with a PageSlot that supplies visible content, options and shape
 * metrics, and a GridlineRenderer, and it exposes them through IGridView. Frozen and split state
 * come from Window(), and the pane index set by SetPosition decides which side of a freeze or
 * split this pane sits on. That side in turn bounds the pane's first visible row and column, its
 * scroll limits and which cells it accepts. Render paints the pane and then draws the one layer
 * named by the target's lock state, while the nested PaneList finds, collects, renders and resets
 * all panes together.
 */
using System;
using System.Collections.Generic;

internal abstract class PaneBase : UIElement.PrintElement, IGridView
{
	/// <summary>
	/// Owning window object; frozen, split, cell-info, lock and metrics queries are forwarded to it
	/// through Window().
	/// </summary>
	private Chart2 chart;
	/// <summary>
	/// Created in the constructor with this pane as owner and returned by ViewScroller(); supplies
	/// content, options, cell visibility, column checks and shape metrics.
	/// </summary>
	private PageSlot pageSlot;
	private GridlineRenderer gridlineRenderer;
	/// <summary>
	/// Separate renderer reused by DrawOuterGridlines for the strip beyond the drawn content; it is
	/// reset at the start of each pass.
	/// </summary>
	private ChartLayout.GridlineRenderer outerGridlines;
	/// <summary>
	/// Cell range assigned by SetPosition; the Selection* accessors, IsCellVisible and
	/// DrawOuterGridlines all read it.
	/// </summary>
	private BorderStyle selection;
	/// <summary>
	/// Index into the window info's Panes collection, set by SetPosition; IsSplitRows and
	/// IsSplitBottom derive the pane's side of a split or freeze from it.
	/// </summary>
	private int paneIndex;
	/// <summary>
	/// Gates every drawing case in Render; SetPosition sets it true and PaneList.SetAllActive can
	/// change it for all panes.
	/// </summary>
	private bool isActive;
	/// <summary>
	/// Wires the helpers to this pane; index, selection and position stay unset until SetPosition
	/// runs.
	/// </summary>
	internal PaneBase(Chart2 chart) 
	{
		this.chart = chart;
		pageSlot = new PageSlot(this);
		gridlineRenderer = new GridlineRenderer(this);
		outerGridlines = new ChartLayout.GridlineRenderer();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal BorderStyle Selection() { return selection; }
	[System.Runtime.CompilerServices.SpecialName]
	internal int SelectionTopRow() { return selection.TopRow(); }
	[System.Runtime.CompilerServices.SpecialName]
	internal int SelectionLeftColumn() { return selection.LeftColumn(); }
	[System.Runtime.CompilerServices.SpecialName]
	internal int SelectionBottomRow() { return selection.BottomRow(); }
	[System.Runtime.CompilerServices.SpecialName]
	internal int SelectionRightColumn() { return selection.RightColumn(); }
	[System.Runtime.CompilerServices.SpecialName]
	internal int SelectionEndRow() { return selection.EndRow(); }
	[System.Runtime.CompilerServices.SpecialName]
	internal int SelectionEndColumn() { return selection.EndColumn(); }
	[System.Runtime.CompilerServices.SpecialName]
	internal PaneState PaneState() { return Layers().Drawer(); }
	[System.Runtime.CompilerServices.SpecialName]
	internal bool CanScrollColumns() { return (!HasFrozenColumns() || IsSplitRows()); }
	[System.Runtime.CompilerServices.SpecialName]
	internal bool CanScrollRows() { return (!HasFrozenRowsOnly() || IsSplitBottom()); }
	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsFrozen() { return Window().IsFrozen(); }
	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasFrozenColumns() { return Window().HasFrozenColumns(); }
	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasFrozenRowsOnly() { return Window().HasFrozenRowsOnly(); }
	[System.Runtime.CompilerServices.SpecialName]
	internal CellVisibility CellVisibility() { return ViewScroller().CellVisibility(); }
	[System.Runtime.CompilerServices.SpecialName]
	internal virtual bool ShowsGridlines() { return true; }
	[System.Runtime.CompilerServices.SpecialName]
	internal int FrozenColumnCount() { return Window().FrozenColumnCount(); }
	[System.Runtime.CompilerServices.SpecialName]
	internal int FrozenRowCount() { return Window().FrozenRowCount(); }
	[System.Runtime.CompilerServices.SpecialName]
	internal ViewOptions ViewOptions() { return ViewScroller().Options(); }
	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsScrollingColumns() { return !IsSplitRows(); }
	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsScrollingRows() { return !IsSplitBottom(); }
	/// <summary>
	/// Last column this pane may scroll to: the cell-info last column, capped at the frozen column
	/// count when columns are frozen and this is not an IsSplitRows pane. E.g. LastColumn 200 with
	/// 3 frozen columns on pane 0 returns 3.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal int ColumnScrollLimit() {
		int v = ViewportBoundsProvider().LastColumn();
		if (HasFrozenColumns() && IsScrollingColumns())
			v = Math.Min(v, FrozenColumnCount());
		return v;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal int VisibleColumnCount() { return Window().ColumnCountTo(ColumnScrollLimit()); }
	/// <summary>
	/// Row counterpart of ColumnScrollLimit: the cap at the frozen row count applies only when rows
	/// alone are frozen and the pane is not a lower pane.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal int RowScrollLimit() {
		int v = ViewportBoundsProvider().LastRow();
		if (HasFrozenRowsOnly() && IsScrollingRows())
			v = Math.Min(v, FrozenRowCount());
		return v;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal int VisibleRowCount() { return Window().RowCountTo(RowScrollLimit()); }
	/// <summary>
	/// Starts from the cell-info first column. With frozen columns an IsSplitRows pane begins after
	/// the frozen block (3 frozen gives at least 4), while other panes start no earlier than their
	/// own scroll column.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal int FirstVisibleColumn() {
		int v = ViewportBoundsProvider().FirstColumn();
		if (HasFrozenColumns()) {
			if (IsSplitRows())
				v = Math.Max(v, FrozenColumnCount() + 1);
			else
				v = Math.Max(v, ScrollPane().ScrollColumn);
		}
		return v;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal int LastVisibleColumn() { return Window().LastVisibleColumnFrom(FirstVisibleColumn()); }
	/// <summary>
	/// Same rule as FirstVisibleColumn for rows, applied only when rows alone are frozen and using
	/// IsSplitBottom to pick the pane's side.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal int FirstVisibleRow() {
		int v = ViewportBoundsProvider().FirstRow();
		if (HasFrozenRowsOnly()) {
			if (IsSplitBottom())
				v = Math.Max(v, FrozenRowCount() + 1);
			else
				v = Math.Max(v, ScrollPane().ScrollRow);
		}
		return v;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal int LastVisibleRow() { return Window().LastVisibleRowFrom(FirstVisibleRow()); }
	[System.Runtime.CompilerServices.SpecialName]
	internal ColumnInfo2 VisibilityChecks() { return ViewScroller().Columns(); }
	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsActive() { return isActive; }
	[System.Runtime.CompilerServices.SpecialName]
	internal void SetActive(bool active) { isActive = active; }
	/// <summary>
	/// Looks up this pane's entry in the window info's Panes by paneIndex, so it is only meaningful
	/// after SetPosition has stored the index.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal SpreadsheetGear.IPane ScrollPane() { return WorksheetWindow().Panes[paneIndex]; }
	[System.Runtime.CompilerServices.SpecialName]
	internal int PaneIndex() { return paneIndex; }
	[System.Runtime.CompilerServices.SpecialName]
	internal PageSlot ViewScroller() { return pageSlot; }
	[System.Runtime.CompilerServices.SpecialName]
	internal ContentRange VisibleArea() { return ViewScroller().Content(); }
	[System.Runtime.CompilerServices.SpecialName]
	internal GridlineRenderer Layers() { return gridlineRenderer; }
	[System.Runtime.CompilerServices.SpecialName]
	internal ShapeLocator2.ScrollMetrics ShapeSurfaceProvider() { return ViewScroller().ShapeMetrics(); }
	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsSplit() { return Window().IsSplit(); }
	/// <summary>
	/// True only for panes 1 and 3 while the window is split; these are the panes CanScrollColumns,
	/// FirstVisibleColumn and IsPositionVisible place past the frozen columns.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsSplitRows() { return (IsSplit() && (PaneIndex() == 1 || PaneIndex() == 3)); }
	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasFrozenPanes() { return Window().HasFrozenPanes(); }
	/// <summary>
	/// False without frozen panes. With frozen panes but no split, only pane 1 counts as lower;
	/// with a split as well, panes 2 and 3 do, so index 0 never does.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsSplitBottom() {
		if (HasFrozenPanes()) {
			if (!IsSplit())
				return (PaneIndex() == 1);
			return (PaneIndex() > 1);
		}
		return false;
	}
	/// <summary>
	/// Subclasses supply the shape hit tests; the IGridView members further down forward to these
	/// two.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal abstract ShapeDecoration HitTestShape(ShapeLocator2.ScrollMetrics metrics, SpreadsheetGear.Shapes.IShape shape);
	[System.Runtime.CompilerServices.SpecialName]
	internal abstract ShapeDecoration HitTestShapeBounds(ShapeLocator2.ScrollMetrics metrics, SpreadsheetGear.Shapes.IShape shape);
	[System.Runtime.CompilerServices.SpecialName]
	internal HyperlinkContext UpdateLockProvider() { return Window().UpdateLock(); }
	[System.Runtime.CompilerServices.SpecialName]
	internal CellInfo ViewportBoundsProvider() { return Window().CellInfo(); }
	[System.Runtime.CompilerServices.SpecialName]
	internal Chart2 Window() { return chart; }
	[System.Runtime.CompilerServices.SpecialName]
	internal SpreadsheetGear.IWorksheetWindowInfo WorksheetWindow() { return Window().WindowInfo(); }

	/// <summary>
	/// Widens the given range to the full cell-info row span when the cell visibility reports rows
	/// or everything changed, and to the full column span when columns or everything changed;
	/// otherwise the range is left as passed in.
	/// </summary>
	internal void RefreshCells(ref Range2 range, int row, int column)
	{
		bool columnsChanged, rowsChanged, allChanged;
		GetVisibilityFlags(row, column, out columnsChanged, out rowsChanged, out allChanged);

		if (allChanged || rowsChanged) {
			range.FirstRow(ViewportBoundsProvider().FirstRow());
			range.LastRow(ViewportBoundsProvider().LastRow());
		}
		if (allChanged || columnsChanged) {
			range.FirstColumn(ViewportBoundsProvider().FirstColumn());
			range.LastColumn(ViewportBoundsProvider().LastColumn());
		}
	}
	/// <summary>
	/// Refreshes only the shapes on the visible content, under the metrics lock, when the options
	/// flag it; the finally block releases the lock even if the update throws.
	/// </summary>
	internal ContentRange GetShapeSurface()
	{
		if (ViewOptions().NeedsShapeUpdate()) {
			TextMetricsBase metrics = AcquireViewLock();
			try {
				VisibleArea().UpdateShapes(metrics);
			} finally {
				ReleaseViewLock();
			}
		}
		return VisibleArea();
	}
	/// <summary>
	/// Same pattern for a full content update; FindPaneAt and PrepareShapeMetrics call it so bounds
	/// are current before they are read.
	/// </summary>
	internal ContentRange GetSurface()
	{
		if (ViewOptions().NeedsUpdate()) {
			TextMetricsBase metrics = AcquireViewLock();
			try {
				VisibleArea().Update(metrics);
			} finally {
				ReleaseViewLock();
			}
		}
		return VisibleArea();
	}
	/// <summary>
	/// Adds the window's update lock around GetSurface, but takes it only when an update is due;
	/// otherwise the content is returned without locking. The metrics lock is then acquired inside
	/// the update lock, so that order is kept.
	/// </summary>
	internal ContentRange GetLockedSurface()
	{
		ContentRange surface;
		if (ViewOptions().NeedsUpdate()) {
			UpdateLockProvider().GetLock();
			try {
				surface = GetSurface();
			} finally {
				UpdateLockProvider().ReleaseLock();
			}
		} else
			return VisibleArea();
		return surface;
	}
	/// <summary>
	/// Maps the two flags to one side test: columns alone gives IsScrollingColumns, both gives
	/// IsScrollingRows, rows alone gives IsSplitBottom and neither gives IsSplitRows. CollectPanes
	/// and FindFirstPane filter panes with it.
	/// </summary>
	internal bool IsPaneVisible(bool columns, bool rows)
	{
		if (columns) {
			if (!rows)
				return IsScrollingColumns();
			return IsScrollingRows();
		}
		if (!rows)
			return IsSplitRows();
		return IsSplitBottom();
	}
	/// <summary>
	/// Prepares every layer in a fixed order (pane, content paint, gridlines, shapes, shape
	/// overlay) inside one BeginDraw/EndDraw pair; Render and PrepareShapeMetrics call it before
	/// drawing or measuring.
	/// </summary>
	internal void PaintPane(ShapeStyle2 style)
	{
		PrepareDraw(style);
		BeginDraw(style, false);
		ViewScroller().Paint(style);
		Layers().PrepareDraw(style);
		ShapeSurfaceProvider().PrepareDraw(style);
		ShapeSurfaceProvider().Overlay().PrepareDraw(style);
		EndDraw(style, false);
	}
	internal void ResetScroll() { ViewScroller().Reset(); }
	internal void PaintOverlay(ShapeStyle2 style) { ViewScroller().PaintOverlay(style); }
	internal TextMetricsBase AcquireViewLock() { return Window().AcquireMetrics(); }
	internal void ReleaseViewLock() { Window().ReleaseMetrics(); }
	/// <summary>
	/// A cell counts only when it lies inside this pane's selection; with fullyVisible set, row and
	/// column are also compared with the visible content's Right() and Bottom() values, in that
	/// order.
	/// </summary>
	internal bool IsCellVisible(int row, int column, bool fullyVisible)
	{
		bool visible = selection.Contains(row, column);
		if (visible && fullyVisible)
			visible = row <= VisibleArea().Right() && column <= VisibleArea().Bottom();
		return visible;
	}
	/// <summary>
	/// Each flag is a separate query on the pane's CellVisibility; RefreshCells uses them to decide
	/// which axes to widen.
	/// </summary>
	internal void GetVisibilityFlags(int row, int column, out bool columnsChanged, out bool rowsChanged, out bool allChanged)
	{
		columnsChanged = CellVisibility().ColumnsChanged(row, column, false);
		rowsChanged = CellVisibility().RowsChanged(row, column, false);
		allChanged = CellVisibility().AllChanged(row, column);

	}
	internal void GetCellFlags(int row, int column, out bool leftEdge, out bool rightEdge, out bool topEdge, out bool bottomEdge, out bool inside)
	{
		leftEdge = VisibilityChecks().IsLeftEdge(row, column);
		rightEdge = VisibilityChecks().IsRightEdge(row, column);
		topEdge = VisibilityChecks().IsTopEdge(row, column);
		bottomEdge = VisibilityChecks().IsBottomEdge(row, column);
		inside = VisibilityChecks().IsInside(row, column);
	}
	/// <summary>
	/// Stores index and selection, passes the selection and rectangle to the PageSlot, and marks
	/// the pane active so that Render draws it.
	/// </summary>
	internal void SetPosition(int index, BorderStyle paneSelection, int left, int top, int width, int height) {
		paneIndex = index;
		selection = paneSelection;
		ViewScroller().SetPosition(paneSelection, left, top, width, height);
		isActive = true;
	}
	/// <summary>
	/// A lone pane matches every location. Otherwise Scroll and Selection compare this index with
	/// the window's split selection or active selection, and any other location compares the window
	/// info's ActivePane with this pane's Panes entry.
	/// </summary>
	internal bool IsPaneAt(PaneLocation location)
	{
		if (Window().Panes().Count == 1)
			return true;
		switch (location)
		{
			case PaneLocation.Scroll: return Window().SplitSelection().PaneIndex() == PaneIndex();
			case PaneLocation.Selection: return Window().ActiveSelection().PaneIndex() == PaneIndex();
		}
		return (WorksheetWindow().ActivePane == ScrollPane());
	}
	/// <summary>
	/// True for the pane holding the active selection, or for every pane while the window is
	/// frozen; IsSelectableShape relies on it.
	/// </summary>
	internal bool IsPaneActiveOrShown()
	{
		if (IsPaneAt(PaneLocation.Selection))
			return true;
		return IsFrozen();
	}
	/// <summary>
	/// Checks which side of the freeze lines the cell falls on. E.g. with 2 frozen rows, a lower
	/// pane rejects rows up to 2 and other panes reject rows above 2; columns follow the same rule
	/// through IsSplitRows.
	/// </summary>
	internal bool IsPositionVisible(int row, int column)
	{
		if (HasFrozenRowsOnly()) {
			if (IsSplitBottom()) {
				if (row <= FrozenRowCount())
					return false;
			} else if (row > FrozenRowCount())
				return false;
		}
		if (HasFrozenColumns()) {
			if (IsSplitRows()) {
				if (column <= FrozenColumnCount())
					return false;
			} else if (column > FrozenColumnCount())
				return false;
		}
		return true;
	}
	/// <summary>
	/// Paints only the overlay inside a draw pair, then lets the base class detach child elements
	/// according to the given mode.
	/// </summary>
	internal override void PaintFrozenPane(ShapeStyle2 style, DetachMode mode)
	{
		BeginDraw(style, false);
		PaintOverlay(style);
		EndDraw(style, false);
		base.DetachChildren(style, mode);
	}
	/// <summary>
	/// PaintPane runs first on every call, then only the layer named by the target's state is
	/// drawn, and only for active panes, so inactive panes are prepared but draw nothing. The Cells
	/// case also pushes the selection into the style and adds outer gridlines before invalidating
	/// it.
	/// </summary>
	internal void Render(TargetState target)
	{
		ShapeStyle2 style = target.Target();
		PaintPane(style);
		BeginDraw(style, true);
		switch (target.State())
		{
			case LockState.Cells:
				if (IsActive()) {
					style.Update(Selection());
					ViewScroller().DrawCells(style);
					DrawOuterGridlines(style);
					style.Invalidate();
				}
				break;
			case LockState.Gridlines:
				if (IsActive())
					Layers().Draw(style);
				break;
			case LockState.Shapes:
				if (IsActive())
					ShapeSurfaceProvider().Draw(style);
				break;
			case LockState.Overlays:
				if (IsActive())
					ShapeSurfaceProvider().Overlay().Draw(style);
				break;
		}
		EndDraw(style, true);
	}
	/// <summary>
	/// Fills the strip between the drawn content's right or bottom edge and the selection's end
	/// with gridline rectangles. E.g. content Right 10 and selection end column 14 give left 11 and
	/// width 3, so one rectangle is added. The leading Reset and trailing RemoveUIElements drop
	/// rectangles not used this pass, including when gridlines are hidden.
	/// </summary>
	private void DrawOuterGridlines(ShapeStyle2 style)
	{
		outerGridlines.Reset(0);
		if (ShowsGridlines()) {
			int left = VisibleArea().Right() + 1;
			int top = VisibleArea().Bottom() + 1;
			int width = SelectionEndColumn() - left;
			int height = SelectionEndRow() - top;
			if (width > 0 || height > 0) {
				Canvas brush = style.GetElementBrush(ElementKind.Gridline);
				if (width > 0)
					outerGridlines.AddRect(style, brush, left, SelectionLeftColumn(), width, SelectionRightColumn());
				if (height > 0)
					outerGridlines.AddRect(style, brush, SelectionTopRow(), top, SelectionBottomRow(), height);
			}
		}
		outerGridlines.RemoveUIElements(style, DetachMode.Unused);
	}
	private ShapeLocator2 FindShape(ShapeStyle2 style, SpreadsheetGear.Shapes.IShape shape)
	{
		return PrepareShapeMetrics(style).FindShape(shape);
	}
	/// <summary>
	/// Paints, brings the content up to date and measures shapes inside one draw pair, so FindShape
	/// searches metrics that match the current layout.
	/// </summary>
	private ShapeLocator2.ScrollMetrics PrepareShapeMetrics(ShapeStyle2 style)
	{
		PaintPane(style);
		BeginDraw(style, false);
		GetSurface();
		ShapeSurfaceProvider().Measure(style);
		EndDraw(style, false);
		return ShapeSurfaceProvider();
	}

	[System.Runtime.CompilerServices.SpecialName]
	bool IGridView.DisplayFormulas() { return WorksheetWindow().DisplayFormulas; }
	[System.Runtime.CompilerServices.SpecialName]
	bool IGridView.DisplayZeros() { return WorksheetWindow().DisplayZeros; }
	/// <summary>
	/// Returns the pane's stored scroll column, falling back to FirstVisibleColumn when that value
	/// lies outside the cell-info column range.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	int IGridView.GetScrollColumn()
	{
		int column = ScrollPane().ScrollColumn;
		if (column < ViewportBoundsProvider().FirstColumn() || column > ViewportBoundsProvider().LastColumn())
			column = FirstVisibleColumn();
		return column;
	}
	/// <summary>
	/// Ignored while the window is updating. Unfrozen windows and IsSplitRows panes change their
	/// own pane's scroll column, but only when the value is at least the first visible column and
	/// differs from it. Other frozen panes change the window-level column instead, only when
	/// unsplit. Each change is bracketed by the same notification sequence.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	void IGridView.SetScrollColumn(int value) {
		if (UpdateLockProvider().IsUpdating())
			return;
		if (!IsFrozen() || IsSplitRows()) {
			if (value >= FirstVisibleColumn() && ScrollPane().ScrollColumn != value) {
				UpdateLockProvider().Notify(EntryKind.Entry21);
				ScrollPane().ScrollColumn = value;
				UpdateLockProvider().Notify(EntryKind.Entry20);
				UpdateLockProvider().Notify(EntryKind.Entry30);
			}
		} else if (!IsSplit() && WorksheetWindow().ScrollColumn != value) {
			UpdateLockProvider().Notify(EntryKind.Entry21);
			WorksheetWindow().ScrollColumn = value;
			UpdateLockProvider().Notify(EntryKind.Entry20);
			UpdateLockProvider().Notify(EntryKind.Entry30);
		}
	}
	[System.Runtime.CompilerServices.SpecialName]
	int IGridView.GetScrollRow()
	{
		int row = ScrollPane().ScrollRow;
		if (row < ViewportBoundsProvider().FirstRow() || row > ViewportBoundsProvider().LastRow())
			row = FirstVisibleRow();
		return row;
	}
	/// <summary>
	/// Mirrors SetScrollColumn for rows, except that the window-level branch here requires no
	/// frozen panes instead of no split.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	void IGridView.SetScrollRow(int value)
	{
		if (UpdateLockProvider().IsUpdating())
			return;
		if (!IsFrozen() || IsSplitBottom()) {
			if (value >= FirstVisibleRow() && ScrollPane().ScrollRow != value) {
				UpdateLockProvider().Notify(EntryKind.Entry21);
				ScrollPane().ScrollRow = value;
				UpdateLockProvider().Notify(EntryKind.Entry20);
				UpdateLockProvider().Notify(EntryKind.Entry30);
			}
		} else if (!HasFrozenPanes() && WorksheetWindow().ScrollRow != value) {
			UpdateLockProvider().Notify(EntryKind.Entry21);
			WorksheetWindow().ScrollRow = value;
			UpdateLockProvider().Notify(EntryKind.Entry20);
			UpdateLockProvider().Notify(EntryKind.Entry30);
		}
	}
	[System.Runtime.CompilerServices.SpecialName]
	bool IGridView.ScrollsRows() { return IsScrollingRows(); }
	[System.Runtime.CompilerServices.SpecialName]
	int IGridView.ColumnScrollLimit() { return ColumnScrollLimit(); }
	[System.Runtime.CompilerServices.SpecialName]
	int IGridView.RowScrollLimit() { return RowScrollLimit(); }
	[System.Runtime.CompilerServices.SpecialName]
	int IGridView.FirstVisibleColumn() { return FirstVisibleColumn(); }
	[System.Runtime.CompilerServices.SpecialName]
	int IGridView.FirstVisibleRow() { return FirstVisibleRow(); }
	[System.Runtime.CompilerServices.SpecialName]
	bool IGridView.IsPane() { return true; }
	[System.Runtime.CompilerServices.SpecialName]
	CellCache IGridView.CellCache() { return Window().CellCache(); }
	[System.Runtime.CompilerServices.SpecialName]
	CommentCollection IGridView.Comments() { return Window().Comments(); }
	[System.Runtime.CompilerServices.SpecialName]
	ActiveSelection IGridView.ActiveSelection() { return Window().ActiveSelection(); }
	[System.Runtime.CompilerServices.SpecialName]
	SpreadsheetGear.IWorksheet IGridView.Worksheet() { return Window().Worksheet(); }
	[System.Runtime.CompilerServices.SpecialName]
	SpreadsheetGear.IWorksheetWindowInfo IGridView.WindowInfo() { return Window().WindowInfo(); }
	[System.Runtime.CompilerServices.SpecialName]
	int IGridView.Zoom() { return WorksheetWindow().Zoom; }
	ShapeDecoration IGridView.HitTestShape(ShapeLocator2.ScrollMetrics metrics, SpreadsheetGear.Shapes.IShape shape) { return HitTestShape(metrics, shape); }
	ShapeDecoration IGridView.HitTestShapeBounds(ShapeLocator2.ScrollMetrics metrics, SpreadsheetGear.Shapes.IShape shape) { return HitTestShapeBounds(metrics, shape); }
	/// <summary>
	/// Only hit-target shapes qualify: cell shapes always, active-pane shapes when
	/// IsPaneActiveOrShown holds, and any other kind never.
	/// </summary>
	bool IGridView.IsSelectableShape(SpreadsheetGear.Shapes.IShape shape)
	{
		if (ShapeLocator.IsHitTarget(shape)) {
			switch (ShapeLocator.GetKind(shape)) {
				case DrawingObject.ShapeKind.Cell: return true;
				case DrawingObject.ShapeKind.ActivePane: return IsPaneActiveOrShown();
			}
		}
		return false;
	}
	/// <summary>
	/// Gridlines display only when enabled and zoom is at least 40; e.g. zoom 25 hides them even
	/// when DisplayGridlines is true.
	/// </summary>
	void IGridView.GetGridlineSettings(out SpreadsheetGear.Color color, out int colorIndex, out bool display)
	{
		SpreadsheetGear.IWorksheetWindowInfo windowInfo = WorksheetWindow();
		color = windowInfo.GridlineColor;
		colorIndex = windowInfo.GridlineColorIndex;
		display = (windowInfo.DisplayGridlines && windowInfo.Zoom >= 40);
	}
	TextMetricsBase IGridView.AcquireViewLock() { return AcquireViewLock(); }
	void IGridView.ReleaseViewLock() { ReleaseViewLock(); }

	/// <summary>
	/// Holds the window's panes and runs queries and drawing across all of them; each pane's
	/// surface is built through the chart.
	/// </summary>
	internal class PaneList : UIElement.UIList<PaneBase>.SurfaceList
	{
		private Chart2 chart;
		internal PaneList(Chart2 chart) { this.chart = chart; }
		/// <summary>
		/// Searches the selection pane first, then the other panes in order, stopping at the first
		/// match, and returns null when none finds the shape. The style is bound to the surface for
		/// the search, reselected on it afterwards, and disposed by the using block.
		/// </summary>
		internal ShapeLocator2 FindSurfaceAt(SpreadsheetGear.Shapes.IShape shape)
		{
			using (ShapeStyle2 style = GetAxisSet().CreateStyle())
			{
				style.Initialize(Surface);
				style.Bind(Surface.BindingSource());
				PaneBase selectionPane = GetPane(PaneLocation.Selection);
				ShapeLocator2 found = selectionPane.FindShape(style, shape);
				if (found == null)
				{
					for (int i = 0; i < Count; i++)
					{
						PaneBase p = this[i];
						if (p != selectionPane)
						{
							found = p.FindShape(style, shape);
							if (found != null)
								break;
						}
					}
				}
				style.Select(Surface);
				return found;
			}
		}
		internal override UIElement CreateUIElement() { return chart.CreateSurface(); }
		internal void ResetAllPanes()
		{
			for (int i = 0; i < Count; i++)
				this[i].ResetScroll();
		}
		/// <summary>
		/// Passes a null style to each pane's overlay paint.
		/// </summary>
		internal void ClearAllPanes()
		{
			for (int i = 0; i < Count; i++)
				this[i].PaintOverlay(null);
		}
		/// <summary>
		/// Returns the first pane whose IsPaneAt matches, or null; a list of one pane always
		/// returns that pane.
		/// </summary>
		internal PaneBase GetPane(PaneLocation location)
		{
			for (int i = 0; i < Count; i++) {
				PaneBase p = this[i];
				if (p.IsPaneAt(location))
					return p;
			}
			return null;
		}
		/// <summary>
		/// With updateSurface set, each pane's content is refreshed before testing so the bounds
		/// used by fullyVisible are current; returns the first pane holding the cell, or null.
		/// </summary>
		internal PaneBase FindPaneAt(int row, int column, bool fullyVisible, bool updateSurface)
		{
			for (int i = 0; i < Count; i++) {
				PaneBase p = this[i];
				if (updateSurface)
					p.GetSurface();
				if (p.IsCellVisible(row, column, fullyVisible))
					return p;
			}
			return null;
		}
		/// <summary>
		/// Prefers the pane at the location; when the cell is not visible there, scans the others
		/// and stops at the first that shows it. If none does, p is left at the last pane the loop
		/// visited.
		/// </summary>
		internal PaneBase FindPaneInLocation(int row, int column, PaneLocation location, bool updateSurface)
		{
			PaneBase thePane = GetPane(location);
			PaneBase p = thePane;
			if (!p.IsPositionVisible(row, column)) {
				for (int i = 0; i < Count; i++) {
					p = this[i];
					if (p == thePane)
						continue;
					if (p.IsPositionVisible(row, column))
						break;
				}
			}
			if (updateSurface)
				p.GetSurface();
			return p;
		}
		/// <summary>
		/// Returns the largest, over all panes, of the smaller of content Right and selection end
		/// column, or 0 for an empty list. E.g. panes with (10, 14) and (20, 16) give max(10, 16) =
		/// 16.
		/// </summary>
		internal int MaxColumnWidth()
		{
			int i = 0;
			for (int j = 0; j < Count; j++) {
				PaneBase p = this[j];
				int leftColumnIndex = Math.Min(p.VisibleArea().Right(), p.SelectionEndColumn());
				i = Math.Max(i, leftColumnIndex);
			}
			return i;
		}
		/// <summary>
		/// Same reduction as MaxColumnWidth, using content Bottom and selection end row.
		/// </summary>
		internal int MaxRowHeight()
		{
			int i = 0;
			for (int j = 0; j < Count; j++) {
				PaneBase p = this[j];
				int topRowIndex = Math.Min(p.VisibleArea().Bottom(), p.SelectionEndRow());
				i = Math.Max(i, topRowIndex);
			}
			return i;
		}
		/// <summary>
		/// Clears the list first; a single pane is always added, otherwise only panes that pass
		/// IsPaneVisible.
		/// </summary>
		internal void CollectPanes(List<PaneBase> panes, bool columns, bool rows)
		{
			panes.Clear();
			if (Count == 1) {
				panes.Add(First);
				return;
			}
			for (int i = 0; i < Count; i++) {
				PaneBase p = this[i];
				if (p.IsPaneVisible(columns, rows))
					panes.Add(p);
			}
		}
		/// <summary>
		/// With several panes, the columns flag comes from the active pane when frozen or the
		/// selection pane otherwise, so the set of panes collected follows that pane's scrolling
		/// state on the requested axis.
		/// </summary>
		internal void CollectVisiblePanes(List<PaneBase> panes, bool rows)
		{
			bool vertSplit = true;
			if (Count > 1) {
				bool frozen = chart.IsFrozen();
				PaneBase pane = GetPane(frozen ? PaneLocation.Active : PaneLocation.Selection);
				vertSplit = (rows ? pane.IsScrollingRows() : pane.IsScrollingColumns());
			}
			CollectPanes(panes, vertSplit, rows);
		}
		/// <summary>
		/// Falls back to First when no pane passes the test.
		/// </summary>
		internal PaneBase FindFirstPane(bool columns, bool rows)
		{
			for (int i = 0; i < Count; i++) {
				PaneBase p = this[i];
				if (p.IsPaneVisible(columns, rows))
					return p;
			}
			return First;
		}
		/// <summary>
		/// Binds the surface, renders every pane for the target's layer, and only in the Cells pass
		/// detaches all elements before the surface is reset.
		/// </summary>
		internal void RenderAll(TargetState target)
		{
			ShapeStyle2 style = target.Target();
			SetUIElementSurface(style, true);
			int i;
			for (i = 0; i < Count; i++)
				this[i].Render(target);
			LockState state = target.State();
			if (state == LockState.Cells)
				RemoveUIElements(style, DetachMode.All);
			ResetUIElementSurface(style, true);
		}
		internal void SetAllActive(bool active)
		{
			for (int i = 0; i < Count; i++)
				this[i].SetActive(active);
		}
		/// <summary>
		/// Supplies the axis set whose CreateStyle gives FindSurfaceAt its style.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		private AxisSet GetAxisSet()
		{
			return chart.AxisSet();
		}
	}
}
