/// <summary>
/// Ties a worksheet view to its window settings: it lays out up to four panes from the freeze or
/// split state, holds the cell selection being built, writes that selection back to the window, and
/// converts between points, fractional cell positions and pixels for shapes. BuildPanes recomputes
/// each pane's bounds, headers and outlines whenever State().IsHovered() is true, and many methods
/// reach the panes through it. Selection input flows through SetSelectionRange into
/// CurrentSelection, which is the editor cache while an inline editor is attached and the pending
/// cache otherwise; CommitSelection then hands it to ApplySelection. Host change notices become
/// view flags through ApplyInvalidation and per-pane invalidation through ApplyChangeToPanes.
/// AcquireMetrics is paired with ReleaseMetrics in finally blocks, except for the IShapeSelector
/// GetShapeBounds/Group pair, which leaves the pairing to the caller.
/// </summary>
internal abstract class Chart2 : ItemInfo, InlineEditor.SelectionRange, IShapeSelector {
    /// <summary>
    /// Created by the abstract CreateViewState factory; when it reports IsActive, the name box, the
    /// display address and the handler lookup defer to it.
    /// </summary>
    private ScrollController scrollController;
    /// <summary>
    /// One PaneBase per window pane; BuildPanes sets its count from the window's pane count and
    /// repositions each entry.
    /// </summary>
    private PaneBase.PaneList panes;
    /// <summary>
    /// Receives the split positions from BuildPanes and the render target in ApplyEvent.
    /// </summary>
    private OverlayController overlays;
    /// <summary>
    /// Non-null only between BeginEdit and EndEdit of the InlineEditor.SelectionRange interface;
    /// while it is set, CurrentSelection uses editorSelection.
    /// </summary>
    private InlineEditor inlineEditor;
    /// <summary>
    /// Working selection when no inline editor is attached; GetShapeSelection recopies it from the
    /// window only when State().IsBordered() is true and no link mode is pending, so a change in
    /// progress is not overwritten.
    /// </summary>
    private ActiveSelection pendingSelection;
    /// <summary>
    /// Selection used while an inline editor is attached; it is seeded lazily from the active
    /// cell's region and reset whenever an editor begins or ends.
    /// </summary>
    private ActiveSelection editorSelection;
    /// <summary>
    /// Link mode of the selection change in progress; any value other than None means
    /// SetSelectionRange has run and ResetSelectionMode has not yet cleared it.
    /// </summary>
    private LinkOptions linkOptions;
    /// <summary>
    /// Bit flags from the last SetSelectionRange call, read through the HasSelectionFlag methods to
    /// decide scrolling and the size text in the name box.
    /// </summary>
    private SelectionOptions selectionOptions;
    /// <summary>
    /// Returned by GetLayout when the scroll controller offers no key handler.
    /// </summary>
    private KeyHandlerBase fallbackLayout;
    /// <summary>
    /// Last tracker probed in GetHandlerFor, and also exposed through a cast as the PaneRenderer.
    /// </summary>
    private SelectionTracker rendererTracker;
    /// <summary>
    /// This and the next three trackers are probed by GetHandlerFor in the order kind 1, kind 2,
    /// kind 3, kind 0, after the scroll controller declines and before rendererTracker.
    /// </summary>
    private SelectionTracker trackerKind2;
    private SelectionTracker trackerKind3;
    private SelectionTracker trackerKind1;
    private SelectionTracker trackerKind0;
    /// <summary>
    /// Pane under the last point passed to GetHandlerFor; null when that point hit no pane.
    /// </summary>
    private PaneBase primaryPane;
    /// <summary>
    /// Pane picked by UpdateOverridePane while panes are frozen; when set, EffectivePane prefers it
    /// over primaryPane.
    /// </summary>
    private PaneBase overridePane;
    /// <summary>
    /// The split flags and freezePanes are rewritten on every full BuildPanes pass from the window
    /// settings.
    /// </summary>
    protected bool hasVerticalSplit;
    protected bool hasHorizontalSplit;
    protected bool freezePanes;
    /// <summary>
    /// Pixel width of the row header, recomputed in BuildPanes from rowHeaderSpan.
    /// </summary>
    private int rowHeaderWidth;
    /// <summary>
    /// Widest row label found across the panes that show row headers on the last pass; a different
    /// value triggers UpdateHeaderSpan.
    /// </summary>
    private int rowHeaderSpan;
    /// <summary>
    /// These factories run from the constructor before panes, overlays and the selection caches are
    /// created, so an implementation cannot use those members.
    /// </summary>
    internal abstract KeyHandlerBase CreateFallbackLayout();
    internal abstract SelectionTracker CreateHandler(ComponentKind kind);
    internal abstract PaneBase CreatePaneCollection();
    internal abstract ScrollController CreateViewState();
    /// <summary>
    /// Starts with no pending link mode, no selection options and no inline editor; pane geometry
    /// is not computed until BuildPanes runs.
    /// </summary>
    internal Chart2(AxisSet axes) : base(axes) {
        scrollController = CreateViewState();
        fallbackLayout = CreateFallbackLayout();
        rendererTracker = CreateHandler(ComponentKind.Kind4);
        trackerKind2 = CreateHandler(ComponentKind.Kind2);
        trackerKind3 = CreateHandler(ComponentKind.Kind3);
        trackerKind1 = CreateHandler(ComponentKind.Kind1);
        trackerKind0 = CreateHandler(ComponentKind.Kind0);
        panes = new PaneBase.PaneList(this);
        overlays = new OverlayController(this);
        pendingSelection = new ActiveSelection();
        editorSelection = new ActiveSelection();
        linkOptions = LinkOptions.None;
        selectionOptions = SelectionOptions.None;
    }
    /// <summary>
    /// Despite its name, returns the window's active cell; many address and selection methods build
    /// on it.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal SpreadsheetGear.IRange Shapes() {
        return ActiveWindow().ActiveCell;
    }
    /// <summary>
    /// Index of the area within the window's range selection that holds the active cell.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal int Selection() {
        return ActiveWindow().ActiveCellAreaIndex;
    }
    /// <summary>
    /// Index of the window's active pane, compared with the selection's pane index in
    /// ApplySelection.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal int Group() {
        return ActiveWindow().ActivePane.Index;
    }
    /// <summary>
    /// Rebuilds the panes when due before looking up the active one, so its bounds match the
    /// current window settings.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal PaneBase ActivePane() {
        return BuildPanes().GetPane(PaneLocation.Active);
    }
    /// <summary>
    /// Picks the editor cache while an inline editor is attached, else the pending cache; the
    /// second path goes through GetShapeSelection, which may recopy that cache from the window.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal ActiveSelection CurrentSelection() {
        if (this.HasSheetSelection()) {
            return this.GetCellSelectionRange();
        }
        return this.GetShapeSelection();
    }
    /// <summary>
    /// Comment state from the scroll controller; SetSelectionRange refreshes it and counts a
    /// refresh as a selection change.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal CommentCollection ScrollState() {
        return ViewStateAccessor().CommentState();
    }
    /// <summary>
    /// The accessors below read or write whichever cache CurrentSelection picks, so they follow the
    /// inline editor's attachment.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal Range2 ActiveCellAddress() {
        return this.CurrentSelection().ActiveCell();
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal int SelectionRow() {
        return this.CurrentSelection().AreaIndex();
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetSelectionRow(int index) {
        this.CurrentSelection().SetAreaIndex(index);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal int SelectionColumn() {
        return this.CurrentSelection().PaneIndex();
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetSelectionColumn(int index) {
        this.CurrentSelection().SetPaneIndex(index);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal CursorState SelectionList() {
        return this.CurrentSelection().Areas();
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal OverlayController Overlays() {
        return overlays;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override SpreadsheetGear.IWorksheetWindowInfo WindowInfo() {
        return ActiveWindow();
    }
    /// <summary>
    /// True only when a vertical split exists and the panes are frozen rather than merely split.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasFrozenVerticalSplit() {
        return HasVerticalSplitState() && IsFrozen();
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsFrozen() {
        return freezePanes;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasFrozenHorizontalSplit() {
        return HasHorizontalSplitState() && IsFrozen();
    }
    /// <summary>
    /// Stops at the first pane whose view options need a refresh; false when the list is empty.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override bool AnyPaneNeedsRefresh() {
        for (int index = 0; index < this.Panes().Count; index++) {
            if (this.Panes()[index].ViewOptions().NeedsRefresh()) {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// True while a link mode is pending; otherwise true only when the scroll controller is
    /// inactive and no shapes are selected, because &amp;&amp; binds tighter than ||.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal bool ShowsCellSelection() {
        return this.HasShapeSelection() || !this.IsFullCellSelection() && !this.HasShapes();
    }
    /// <summary>
    /// True outside a modal state. Under a modal, when this control owns it, ownership depends on
    /// whether the modal view is this view; otherwise it is true when the control is not
    /// interactive or the host is not capturing.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsActiveSelectionOwner() {
        bool owner = true;
        if (Host().IsModal()) {
            if (object.ReferenceEquals(Host().ModalOwner(), Control())) {
                owner = object.ReferenceEquals(Host().ModalView(), this.View());
            } else {
                owner = !Control().IsInteractive() || !Host().IsCapturing();
            }
        }
        return owner;
    }
    /// <summary>
    /// SetSelectionRange uses this flag to scroll only when the selection actually changed; the
    /// next three flags scroll unconditionally, scroll to the area's far corner first, and switch
    /// NameBoxText to size text.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasSelectionFlagOne() {
        return (selectionOptions & SelectionOptions.ScrollIfChanged) != 0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasSelectionFlagTwo() {
        return (selectionOptions & SelectionOptions.Scroll) != 0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasSelectionFlagThree() {
        return (selectionOptions & SelectionOptions.ScrollToArea) != 0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasSelectionFlagFour() {
        return (selectionOptions & SelectionOptions.ShowSize) != 0;
    }
    /// <summary>
    /// Means a link mode is pending, not that shapes are selected; HasShapes answers that.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasShapeSelection() {
        return linkOptions != LinkOptions.None;
    }
    /// <summary>
    /// True while an inline editor is attached, that is between BeginEdit and EndEdit.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasSheetSelection() {
        return inlineEditor != null;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasShapes() {
        return ShapeSelection() != null;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsFullCellSelection() {
        return ViewStateAccessor().IsActive();
    }
    /// <summary>
    /// Last column of the frozen region: the first pane's scroll column plus the split column count
    /// minus one, so ScrollColumn 3 and SplitColumns 2 give 4.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal int RightmostVisibleColumn() {
        SpreadsheetGear.IWorksheetWindowInfo window = ActiveWindow();
        return window.Panes[0].ScrollColumn + window.SplitColumns - 1;
    }
    /// <summary>
    /// Same rule for rows: ScrollRow 10 and SplitRows 3 give 12.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal int BottommostVisibleRow() {
        SpreadsheetGear.IWorksheetWindowInfo window = ActiveWindow();
        return window.Panes[0].ScrollRow + window.SplitRows - 1;
    }
    /// <summary>
    /// Last used column index: a used range starting at column 2 and spanning 5 columns gives 6.
    /// The row version below works the same way.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal int ActiveRangeLastColumn() {
        SpreadsheetGear.IRange range = this.UsedRange();
        return range.Column + range.ColumnCount - 1;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal int ActiveRangeLastRow() {
        SpreadsheetGear.IRange range = this.UsedRange();
        return range.Row + range.RowCount - 1;
    }
    /// <summary>
    /// Casts through object, so a tracker from CreateHandler that is not a PaneRenderer raises
    /// InvalidCastException here.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal PaneRenderer Renderer() {
        return (PaneRenderer)(object)rendererTracker;
    }
    /// <summary>
    /// The frozen-mode override when set, else the pane last hit in GetHandlerFor.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal PaneBase EffectivePane() {
        if (overridePane != null) {
            return overridePane;
        }
        return this.PrimaryPane();
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal PaneBase PrimaryPane() {
        return primaryPane;
    }
    /// <summary>
    /// Prefers the effective pane, then the primary pane, whichever can scroll columns; null when
    /// neither can, and ScrollCellIntoView then skips horizontal scrolling. VisibleSplitPane
    /// applies the same rule to rows.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal PaneBase VisibleFrozenPane() {
        if (this.EffectivePane().CanScrollColumns()) {
            return this.EffectivePane();
        }
        if (this.PrimaryPane().CanScrollColumns()) {
            return this.PrimaryPane();
        }
        return null;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal PaneBase VisibleSplitPane() {
        if (this.EffectivePane().CanScrollRows()) {
            return this.EffectivePane();
        }
        if (this.PrimaryPane().CanScrollRows()) {
            return this.PrimaryPane();
        }
        return null;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal PaneBase.PaneList Panes() {
        return panes;
    }
    /// <summary>
    /// The state's history object; OnActivate resets it and RefreshShapeBounds batches through it.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal CellCache Updater() {
        return State().GetHistory();
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal SpreadsheetGear.IRange ActiveRangeSelection() {
        return ActiveWindow().RangeSelection;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal InlineEditor SheetSelectionTarget() {
        return inlineEditor;
    }
    /// <summary>
    /// The checks run in order: a controller or shape selection shows the controller's address, a
    /// pending change shows the active cell from the selection cache, and otherwise the window's
    /// active cell is formatted.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override string DisplayAddress() {
        if (this.IsFullCellSelection() || this.HasShapes()) {
            return ViewStateAccessor().DisplayAddress();
        }
        if (this.HasShapeSelection()) {
            Cell cell = ActiveCellAddress().start;
            return RangeHelpers.FormatCellAddress(Worksheet(), cell.Row(), cell.Column(), true);
        }
        return RangeHelpers.GetRangeText(this.Shapes(), true);
    }
    /// <summary>
    /// A name counts only when it is non-null and visible, and either IsNameFlagged is false or the
    /// name is on the sheet of the current range selection.
    /// </summary>
    internal bool IsNameInScope(SpreadsheetGear.IName name) {
        return name != null && name.Visible && (!RangeHelpers.IsNameFlagged(name) || RangeHelpers.IsNameOnSheet(name, ActiveRangeSelection().Worksheet));
    }
    /// <summary>
    /// Controller text wins when the controller is active; a pending change shows size text or the
    /// active cell; a shape selection shows controller text; otherwise a visible in-scope name for
    /// the selection is used, then for the top-left cell of a merged selection, then the active
    /// cell's relative address.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override string NameBoxText() {
        if (this.IsFullCellSelection()) {
            return ViewStateAccessor().NameBoxText();
        }
        Range2 area;
        int rows, columns;
        bool fullColumn, fullRow;
        if (this.HasShapeSelection()) {
            // Size text uses the last area: three whole rows give "3R", four whole columns give
            // "4C", and anything else, including an area that is both whole rows and whole
            // columns, gives a form such as "2R x 4C".
            if (this.HasSelectionFlagFour()) {
                area = SelectionList().Last();
                rows = area.RowCount();
                columns = area.ColumnCount();
                fullColumn = area.IsFullColumn();
                fullRow = area.IsFullRow();
                if (fullRow && !fullColumn) {
                    return rows + "R";
                }
                if (fullColumn && !fullRow) {
                    return columns + "C";
                }
                return rows + "R x " + columns + "C";
            }
            return RangeHelpers.GetRelativeAddress(RangeHelpers.GetCellAt(Worksheet(), ActiveCellAddress().start));
        }
        if (this.HasShapes()) {
            return ViewStateAccessor().NameBoxText();
        }
        SpreadsheetGear.IName name = ActiveRangeSelection().Name;
        if (this.IsNameInScope(name)) {
            return RangeHelpers.StripSheetPrefix(name);
        }
        // When the selection's own name is absent or out of scope and the selection is merged, the
        // name of its top-left cell is tried next.
        if (ActiveRangeSelection().MergeCells) {
            name = ActiveRangeSelection()[0, 0].Name;
            if (this.IsNameInScope(name)) {
                return RangeHelpers.StripSheetPrefix(name);
            }
        }
        return RangeHelpers.GetRelativeAddress(this.Shapes());
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal ActiveSelection SelectionRangeCache() {
        return editorSelection;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal ActiveSelection PendingSelectionCache() {
        return pendingSelection;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal ScrollController ViewStateAccessor() {
        return scrollController;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal SpreadsheetGear.Shapes.IShapeRange ShapeSelection() {
        return ActiveWindow().ShapeSelection;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasVerticalSplitState() {
        return hasVerticalSplit;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasHorizontalSplitState() {
        return hasHorizontalSplit;
    }
    /// <summary>
    /// Goes through View() on each call, so it follows whichever sheet the view currently returns.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal SpreadsheetGear.IWorksheet Worksheet() {
        return this.View().Worksheet();
    }
    /// <summary>
    /// Direct cast: throws InvalidCastException if the sheet is not a Worksheet2.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal Worksheet2 WindowAdapterCurrent() {
        return (Worksheet2)Worksheet();
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal SpreadsheetGear.IWorksheetWindowInfo ActiveWindow() {
        return this.View().WindowInfo();
    }
    /// <summary>
    /// When frozen, the pane at the point becomes the override, and if no pane is there the
    /// previous override is kept. When not frozen the override is cleared. EndUpdate sits in
    /// finally, so the update bracket closes on the early return too.
    /// </summary>
    internal void UpdateOverridePane(int x, int y) {
        this.BeginUpdate();
        try {
            if (IsFrozen()) {
                PaneBase pane = BuildPanes().FindPaneAt(x, y, true, false);
                if (pane != null) {
                    overridePane = pane;
                    return;
                }
            } else {
                overridePane = null;
            }
        } finally {
            this.EndUpdate();
        }
    }
    /// <summary>
    /// Scrolls one step when the point lies outside the scrollable pane's bounds, on each requested
    /// axis. Animation is off during the scroll and restored in finally, and a repaint happens only
    /// if a scroll took place.
    /// </summary>
    internal void ScrollCellIntoView(int x, int y, bool horizontal, bool vertical) {
        bool scrolled = false;
        bool animated = Scroller().IsAnimated();
        Scroller().SetAnimated(false);
        try {
            // A point left of the bounds scrolls backward, right of them forward; a point inside
            // causes no horizontal scroll.
            if (horizontal && this.VisibleFrozenPane() != null) {
                BorderStyle bounds = this.VisibleFrozenPane().ViewScroller().Bounds();
                if (x < bounds.Left()) {
                    scrolled |= Scroller().Scroll(false, ChartBase.Direction.Backward, false, 1);
                } else if (x > bounds.Right()) {
                    scrolled |= Scroller().Scroll(false, ChartBase.Direction.Forward, false, 1);
                }
            }
            if (vertical && this.VisibleSplitPane() != null) {
                BorderStyle bounds = this.VisibleSplitPane().ViewScroller().Bounds();
                if (y < bounds.Top()) {
                    scrolled |= Scroller().Scroll(true, ChartBase.Direction.Backward, false, 1);
                } else if (y > bounds.Bottom()) {
                    scrolled |= Scroller().Scroll(true, ChartBase.Direction.Forward, false, 1);
                }
            }
        } finally {
            Scroller().SetAnimated(animated);
        }
        if (scrolled) {
            base.Repaint(ProtectionFlags.Redraw);
        }
    }
    internal void ClearOverridePane() {
        overridePane = null;
    }
    /// <summary>
    /// Rebuilds the panes, refreshes the pending selection from the window, and only then refreshes
    /// the scroll controller.
    /// </summary>
    internal override void RefreshViewState(TargetState target) {
        BuildPanes();
        this.GetShapeSelection();
        ViewStateAccessor().Refresh();
    }
    /// <summary>
    /// Does a full layout only when State().IsHovered() is true; otherwise it just rechecks the row
    /// header width. Either way it returns the pane list, so callers use it as refresh-then-get.
    /// </summary>
    internal PaneBase.PaneList BuildPanes() {
        if (State().IsHovered()) {
            TextMetricsBase metrics = this.AcquireMetrics();
            try {
                Worksheet2 sheet = WindowAdapterCurrent();
                SpreadsheetGear.IWorksheetWindowInfo window = ActiveWindow();
                // The list is resized to the window's pane count before positioning; the switch
                // below handles indices 1 to 3, and every other index is laid out as the top-left
                // pane.
                int paneCount = window.Panes.Count;
                this.Panes().SetCount(paneCount);
                freezePanes = window.FreezePanes;
                // Row and column headers share one display setting, and so do the two outlines.
                bool showRowHeaders = window.DisplayHeadings;
                bool showColumnHeaders = showRowHeaders;
                bool showRowOutline = window.DisplayOutline;
                bool showColumnOutline = showRowOutline;
                int clientLeft = this.ClientLeft();
                int clientTop = this.ClientTop();
                int clientWidth = this.ClientWidth();
                int clientHeight = this.ClientHeight();
                int clientRight = ClientRight();
                int clientBottom = ClientBottom();
                int splitX = 0;
                int splitY = 0;
                int secondPaneX = 0;
                int secondPaneY = 0;
                // Splitter sizes in pixels: with an unfrozen split the first region ends 1 pixel
                // past the split and the second pane starts 6 pixels past it.
                int splitterGap = 1;
                int splitterWidth = 6;
                int frozenWidth = 0;
                int frozenHeight = 0;
                int columnHeaderHeight, levelWidth, levelPadding, rowOutlineWidth, columnOutlineHeight, cellsLeft, cellsTop, maxLabel;
                // Frozen panes measure the frozen region from the first pane's scroll position and
                // the split counts; ScrollColumn 2 and SplitColumns 3 measure columns from the
                // larger of the view's first column and 2 through 4.
                if (freezePanes) {
                    SpreadsheetGear.IPane firstPane = window.Panes[0];
                    int splitColumns = window.SplitColumns;
                    int splitRows = window.SplitRows;
                    // The assignment inside the condition also sets the field, so the split flags
                    // are renewed on every full pass.
                    if (hasVerticalSplit = splitColumns > 0) {
                        int minColumn = this.View().FirstColumn();
                        int scrollColumn = firstPane.ScrollColumn;
                        int firstColumn = System.Math.Max(minColumn, scrollColumn);
                        int lastColumn = scrollColumn + splitColumns - 1;
                        frozenWidth = sheet.ColumnsWidth(metrics, firstColumn, lastColumn);
                    }
                    if (hasHorizontalSplit = splitRows > 0) {
                        int minRow = this.View().FirstRow();
                        int scrollRow = firstPane.ScrollRow;
                        int firstRow = System.Math.Max(minRow, scrollRow);
                        int lastRow = scrollRow + splitRows - 1;
                        frozenHeight = sheet.RowsHeight(metrics, firstRow, lastRow);
                    }
                } else {
                    // Unfrozen splits come as point distances and are converted to pixels with the
                    // metrics.
                    double splitHorizontal = window.SplitHorizontal;
                    double splitVertical = window.SplitVertical;
                    if (hasVerticalSplit = splitHorizontal > 0d) {
                        frozenWidth = metrics.PointsToMarginUnits(splitHorizontal);
                    }
                    if (hasHorizontalSplit = splitVertical > 0d) {
                        frozenHeight = metrics.PointsToColumnUnits(splitVertical);
                    }
                }
                // Uses the label span from the previous pass; if this pass finds a different
                // maximum label, UpdateHeaderSpan recomputes the width and rebuilds.
                rowHeaderWidth = showRowHeaders ? metrics.EstimateTextWidth(rowHeaderSpan) : 0;
                columnHeaderHeight = showColumnHeaders ? metrics.ColumnWidth() : 0;
                levelWidth = HelperBase.OutlineLevelWidth(metrics);
                levelPadding = HelperBase.OutlinePadding(metrics);
                rowOutlineWidth = 0;
                // An outline strip appears only with more than one level: 3 levels give levelWidth
                // * 3 + levelPadding * 2 pixels, and one level gives 0.
                if (showRowOutline) {
                    int levels = sheet.RowOutlineLevels();
                    if (levels > 1) {
                        rowOutlineWidth = levelWidth * levels + levelPadding * 2;
                    }
                }
                columnOutlineHeight = 0;
                if (showColumnOutline) {
                    int levels = sheet.ColumnOutlineLevels();
                    if (levels > 1) {
                        columnOutlineHeight = levelWidth * levels + levelPadding * 2;
                    }
                }
                cellsLeft = clientLeft + rowOutlineWidth;
                cellsTop = clientTop + columnOutlineHeight;
                // With cellsLeft 0, rowHeaderWidth 30 and frozenWidth 200, the split and the
                // second pane are both at 230 when frozen; when only split, the first pane ends at
                // 231 and the second starts at 236, leaving room for the splitter bar.
                if (hasVerticalSplit) {
                    splitX = secondPaneX = cellsLeft + rowHeaderWidth + frozenWidth;
                    if (!freezePanes) {
                        splitX += splitterGap;
                        secondPaneX += splitterWidth;
                    }
                }
                if (hasHorizontalSplit) {
                    splitY = secondPaneY = cellsTop + columnHeaderHeight + frozenHeight;
                    if (!freezePanes) {
                        splitY += splitterGap;
                        secondPaneY += splitterWidth;
                    }
                }
                Overlays().SetSplits(hasVerticalSplit, hasHorizontalSplit, splitX, splitY);
                maxLabel = 0;
                // Pane 0 is top-left; pane 1 is top-right with a vertical split, or the bottom
                // pane with only a horizontal split; pane 2 is bottom-left and pane 3
                // bottom-right. A pane on the far side of a split loses the headers and outline on
                // that side.
                for (int index = 0; index < paneCount; index++) {
                    bool paneRowHeaders = showRowHeaders;
                    bool paneColumnHeaders = showColumnHeaders;
                    bool paneRowOutline = showRowOutline;
                    bool paneColumnOutline = showColumnOutline;
                    int left, top, width, height;
                    switch (index) {
                    case 1:
                        if (hasVerticalSplit) {
                            left = secondPaneX;
                            top = clientTop;
                            width = clientRight - left;
                            if (hasHorizontalSplit) {
                                height = splitY - top;
                            } else {
                                height = clientHeight;
                            }
                            paneRowHeaders = false;
                            paneRowOutline = false;
                        } else {
                            left = clientLeft;
                            top = secondPaneY;
                            width = clientWidth;
                            height = clientBottom - top;
                            paneColumnHeaders = false;
                            paneColumnOutline = false;
                        }
                        break;
                    case 2:
                        left = clientLeft;
                        top = secondPaneY;
                        width = splitX - left;
                        height = clientBottom - top;
                        paneColumnHeaders = false;
                        paneColumnOutline = false;
                        break;
                    case 3:
                        left = secondPaneX;
                        top = secondPaneY;
                        width = clientRight - left;
                        height = clientBottom - top;
                        paneRowHeaders = paneColumnHeaders = false;
                        paneRowOutline = paneColumnOutline = false;
                        break;
                    default:
                        left = clientLeft;
                        top = clientTop;
                        if (hasVerticalSplit) {
                            width = splitX - left;
                        } else {
                            width = clientWidth;
                        }
                        if (hasHorizontalSplit) {
                            height = splitY - top;
                        } else {
                            height = clientHeight;
                        }
                        break;
                    }
                    // Sizes are limited to 0 through the client size, so a split past the client
                    // area yields an empty pane rather than a negative size.
                    left = this.ClampLeft(left);
                    top = this.ClampTop(top);
                    width = CellClamp.Clamp(0, width, clientWidth);
                    height = CellClamp.Clamp(0, height, clientHeight);
                    PaneBase pane = this.Panes()[index];
                    BorderStyle bounds = new BorderStyle(left, top, width, height);
                    // Header and outline sizes are passed only to panes that show them; the others
                    // get 0.
                    pane.SetPosition(index, bounds, paneRowHeaders ? rowHeaderWidth : 0, paneColumnHeaders ? columnHeaderHeight : 0, paneRowOutline ? rowOutlineWidth : 0, paneColumnOutline ? columnOutlineHeight : 0);
                    // The shape surface is fetched before the visible area's largest row label is
                    // read, and the maximum is kept across the panes that show row headers.
                    if (paneRowHeaders) {
                        pane.GetShapeSurface();
                        int label = pane.VisibleArea().MaxRowLabel();
                        if (label > maxLabel) {
                            maxLabel = label;
                        }
                    }
                }
                // Flag2 is cleared once layout is done; UpdateHeaderSpan sets it again when the
                // header width must change.
                State().ClearViewFlags(StyleFlags.Flag2);
                // A different label span re-enters BuildPanes through UpdateHeaderSpan; that
                // nested pass starts from the new span and only recurses again if its maximum
                // differs once more.
                if (maxLabel != rowHeaderSpan) {
                    this.UpdateHeaderSpan(maxLabel);
                }
            } finally {
                this.ReleaseMetrics();
            }
        } else {
            // Without a full layout only the header width is rechecked, which may still open an
            // update and rebuild.
            this.RefreshHeaderWidth();
        }
        return this.Panes();
    }
    /// <summary>
    /// Same as BuildPanes but wraps a due rebuild in BeginUpdate and EndUpdate; when no rebuild is
    /// due the list is returned as it stands.
    /// </summary>
    internal PaneBase.PaneList GetUpdatedPanes() {
        if (State().IsHovered()) {
            this.BeginUpdate();
            try {
                BuildPanes();
            } finally {
                this.EndUpdate();
            }
        }
        return panes;
    }
    /// <summary>
    /// The editor cache is seeded from the active cell's region only while unset, so later changes
    /// to it last until BeginEdit or EndEdit resets it.
    /// </summary>
    internal ActiveSelection GetCellSelectionRange() {
        if (!editorSelection.IsSet()) {
            Range2 region = RangeHelpers.GetRegion(this.Shapes());
            editorSelection.SetActiveCell(region);
            editorSelection.SetArea(region);
        }
        return editorSelection;
    }
    /// <summary>
    /// When State().IsBordered() is true and no link mode is pending, the pending cache is
    /// reattached to the view's selection source and recopied from the window; Flag16 is cleared
    /// whenever the state is bordered. A recopy also refreshes the input message.
    /// </summary>
    internal ActiveSelection GetShapeSelection() {
        bool changed = false;
        if (State().IsBordered()) {
            if (!this.HasShapeSelection()) {
                changed = true;
                pendingSelection.Attach(this.View().SelectionSource());
                pendingSelection.CopyFrom(ActiveWindow());
            }
            State().ClearViewFlags(StyleFlags.Flag16);
        }
        if (changed) {
            this.RefreshInputMessage(true);
        }
        return pendingSelection;
    }
    /// <summary>
    /// Shows the active cell's validation input message as a tooltip centred below the cell, or
    /// hides it. Under a modal it returns at once, neither showing nor hiding. Cell bounds from 100
    /// to 180 with bottom 40 put the tooltip at (140, 45).
    /// </summary>
    internal void RefreshInputMessage(bool show) {
        if (Host().IsModal()) {
            return;
        }
        bool shown = false;
        // Shown only when requested, the cell selection is on screen, and the control is
        // interactive and thread-bound; any failed condition falls through to Hide.
        if (show && ShowsCellSelection() && Control().IsInteractive() && ((IUiThreadTarget)Control()).IsThreadBound()) {
            Range2 address = ActiveCellAddress();
            SpreadsheetGear.IRange cell = Worksheet().Cells[address.FirstRow(), address.FirstColumn()];
            if (cell.HasValidation) {
                SpreadsheetGear.IValidation validation = cell.Validation;
                if (validation.ShowInputMessage) {
                    string message = validation.InputMessage;
                    // An empty message, or empty cell bounds in the active pane, also ends in
                    // Hide.
                    if (message.Length > 0) {
                        BorderStyle bounds = BuildPanes().FindPaneInLocation(cell.Row, cell.Column, PaneLocation.Active, true).VisibleArea().GetBounds(address, false);
                        if (!bounds.IsEmpty()) {
                            string title = validation.InputTitle;
                            int x = (bounds.Left() + bounds.Right()) / 2;
                            int y = bounds.Bottom() + 5;
                            Control().ToolTip().Show(DialogIcon.InputMessage, DialogButtons.None, title, message, x, y, 1000000, false);
                            shown = true;
                        }
                    }
                }
            }
        }
        if (!shown) {
            Control().ToolTip().Hide(DialogIcon.InputMessage);
        }
    }
    internal void ResetSelectionMode() {
        selectionOptions = SelectionOptions.None;
        linkOptions = LinkOptions.None;
    }
    internal override void InvalidatePanes() {
        panes.ClearAllPanes();
    }
    /// <summary>
    /// PreviousColumn(5) calls ResolveColumnStart(4), which searches from 5 up to the view's column
    /// limit and returns 4 if the search finds nothing; NextColumn(5) calls ResolveColumnEnd(6),
    /// which searches from 5 down to the view's first column and returns 6 if nothing is found. The
    /// row methods work the same way.
    /// </summary>
    internal int PreviousColumn(int column) {
        return this.ResolveColumnStart(column - 1);
    }
    internal int PreviousRow(int row) {
        return this.ResolveRowStart(row - 1);
    }
    internal int NextColumn(int column) {
        return this.ResolveColumnEnd(column + 1);
    }
    internal int NextRow(int row) {
        return this.ResolveRowEnd(row + 1);
    }
    /// <summary>
    /// Starts HelperBase.FindColumnStart one past the given column and adopts its result only when
    /// it reports success; metrics are released in finally.
    /// </summary>
    internal int ResolveColumnStart(int column) {
        TextMetricsBase metrics = this.AcquireMetrics();
        try {
            Worksheet2 sheet = WindowAdapterCurrent();
            int start = column + 1;
            int limit = this.View().ColumnLimit();
            int found, extent;
            if (HelperBase.FindColumnStart(metrics, sheet, start, limit, out found, out extent)) {
                column = found;
            }
            return column;
        } finally {
            this.ReleaseMetrics();
        }
    }
    internal int ResolveRowStart(int row) {
        TextMetricsBase metrics = this.AcquireMetrics();
        try {
            Worksheet2 sheet = WindowAdapterCurrent();
            int start = row + 1;
            int limit = this.View().RowLimit();
            int found, extent;
            if (HelperBase.FindRowStart(metrics, sheet, start, limit, out found, out extent)) {
                row = found;
            }
            return row;
        } finally {
            this.ReleaseMetrics();
        }
    }
    /// <summary>
    /// Mirror of ResolveColumnStart: starts one before the given column and searches toward the
    /// view's first column.
    /// </summary>
    internal int ResolveColumnEnd(int column) {
        TextMetricsBase metrics = this.AcquireMetrics();
        try {
            Worksheet2 sheet = WindowAdapterCurrent();
            int start = column - 1;
            int limit = this.View().FirstColumn();
            int found, extent;
            if (HelperBase.FindColumnEnd(metrics, sheet, start, limit, out found, out extent)) {
                column = found;
            }
            return column;
        } finally {
            this.ReleaseMetrics();
        }
    }
    internal int ResolveRowEnd(int row) {
        TextMetricsBase metrics = this.AcquireMetrics();
        try {
            Worksheet2 sheet = WindowAdapterCurrent();
            int start = row - 1;
            int limit = this.View().FirstRow();
            int found, extent;
            if (HelperBase.FindRowEnd(metrics, sheet, start, limit, out found, out extent)) {
                row = found;
            }
            return row;
        } finally {
            this.ReleaseMetrics();
        }
    }
    /// <summary>
    /// Runs only while a link mode is pending. Without an inline editor the selection is applied
    /// with confirmation and SelectionChanged is raised unless events are suspended; with an editor
    /// it stays in the editor cache. The modes are cleared in both cases.
    /// </summary>
    internal void CommitSelection() {
        if (this.HasShapeSelection()) {
            bool editing = this.HasSheetSelection();
            if (!editing) {
                this.ApplySelection(this.CurrentSelection(), true);
            }
            this.ResetSelectionMode();
            if (!editing && !Events().IsSuspended()) {
                Notifier().SelectionChanged();
            }
        }
    }
    /// <summary>
    /// Writes a selection cache to the window. A pane switch happens only when panes are not
    /// frozen, and Entry21 and Entry20 bracket each direct window change. Without confirmation, a
    /// pane switch recopies the pending cache from the window.
    /// </summary>
    private void ApplySelection(ActiveSelection selection, bool confirm) {
        SpreadsheetGear.IRange previousRange = ActiveRangeSelection();
        SpreadsheetGear.IRange range = RangeHelpers.GetRangeFromList(Worksheet(), selection.Areas());
        SpreadsheetGear.IRange previousCell = this.Shapes();
        SpreadsheetGear.IRange cell = RangeHelpers.GetCellAt(Worksheet(), selection.ActiveCell().start);
        int previousArea = this.Selection();
        int area = selection.AreaIndex();
        int previousPane = this.Group();
        int pane = selection.PaneIndex();
        bool paneChanged = previousPane != pane && !IsFrozen();
        if (paneChanged) {
            Control().Raise(EntryKind.Entry21);
            ActiveWindow().Panes[pane].Activate();
            Control().Raise(EntryKind.Entry20);
            if (confirm) {
                Control().Raise(EntryKind.Entry16);
            } else {
                PendingSelectionCache().CopyFrom(ActiveWindow());
            }
        }
        // A change in range, active cell or area index counts as a selection change; a pane switch
        // alone still reapplies the selection but skips confirmation, since confirmChange needs a
        // real selection change.
        bool selectionChanged = !previousRange.Equals(range) || !previousCell.Equals(cell) || previousArea != area;
        if (selectionChanged | paneChanged) {
            bool confirmChange = confirm & selectionChanged;
            // If the control rejects the range, Entry29 is raised and the window keeps its
            // previous selection.
            if (!confirmChange || Control().ConfirmSelection(range)) {
                Control().Raise(EntryKind.Entry21);
                ((Worksheet2.RangeCache)ActiveWindow()).ApplySelection(range, cell, area, false);
                Control().Raise(EntryKind.Entry20);
                if (confirmChange) {
                    Control().Raise(EntryKind.Entry28);
                }
            } else {
                Control().Raise(EntryKind.Entry29);
            }
        } else if (confirm && this.HasShapes()) {
            Control().Raise(EntryKind.Entry21);
            ActiveWindow().SetSelection((SpreadsheetGear.Shapes.IShapeRange)null, true);
            Control().Raise(EntryKind.Entry20);
            Control().Raise(EntryKind.Entry31);
        }
    }
    /// <summary>
    /// The scroll controller's key handler wins; fallbackLayout covers the case where it returns
    /// null.
    /// </summary>
    internal override KeyHandlerBase GetLayout() {
        KeyHandlerBase handler = ViewStateAccessor().GetLayout();
        if (handler != null) {
            return handler;
        }
        return fallbackLayout;
    }
    /// <summary>
    /// Records the hit pane in primaryPane as a side effect, then asks the scroll controller and
    /// then the trackers in a fixed order; the first that accepts wins. Returns null when the point
    /// hits no pane or nothing accepts.
    /// </summary>
    internal override SelectionTracker GetHandlerFor(CellPosition position) {
        primaryPane = this.GetUpdatedPanes().FindPaneAt(position.X(), position.Y(), false, false);
        if (primaryPane != null) {
            SelectionTracker handler = ViewStateAccessor().GetHandlerFor(primaryPane.ShapeSurfaceProvider(), position);
            if (handler != null) {
                return handler;
            }
            if (trackerKind1.CanHandle(position)) {
                return trackerKind1;
            }
            if (trackerKind2.CanHandle(position)) {
                return trackerKind2;
            }
            if (trackerKind3.CanHandle(position)) {
                return trackerKind3;
            }
            if (trackerKind0.CanHandle(position)) {
                return trackerKind0;
            }
            if (rendererTracker.CanHandle(position)) {
                return rendererTracker;
            }
        }
        return null;
    }
    /// <summary>
    /// Passes the range through RangeHelpers.ExpandToMergedArea unless the view treats it as entire
    /// rows or entire columns.
    /// </summary>
    internal Range2 ResolveCellAddress(Range2 range) {
        bool entireRows = this.View().IsEntireRows(range);
        bool entireColumns = this.View().IsEntireColumns(range);
        if (!entireRows && !entireColumns) {
            range = RangeHelpers.ExpandToMergedArea(Worksheet(), range);
        }
        return range;
    }
    /// <summary>
    /// If the active cell is on the active pane's surface, returns it with the range selection's
    /// entire-row and entire-column flags. Otherwise returns the cell at the surface centre, moved
    /// to no earlier than the window's scroll row and column, with both flags false; a surface from
    /// 0 to 400 by 0 to 200 uses the point (200, 100).
    /// </summary>
    internal override SpreadsheetGear.IRange GetSelectionRange(out bool entireRows, out bool entireColumns) {
        ContentRange surface = this.ActivePane().GetSurface();
        SpreadsheetGear.IRange cell = this.Shapes();
        if (surface.Contains(cell)) {
            SpreadsheetGear.IRange selection = ActiveRangeSelection();
            entireRows = selection.IsEntireRows;
            entireColumns = selection.IsEntireColumns;
        } else {
            int x = (surface.Left() + surface.Right()) / 2;
            int y = (surface.Top() + surface.Bottom()) / 2;
            Cell center = surface.CellAt(x, y);
            center.Row(System.Math.Max(ActiveWindow().ScrollRow, center.Row()));
            center.Column(System.Math.Max(ActiveWindow().ScrollColumn, center.Column()));
            cell = RangeHelpers.GetCellAt(Worksheet(), center);
            entireRows = entireColumns = false;
        }
        return cell;
    }
    /// <summary>
    /// Returns the range of cells the active pane's surface reports as visible.
    /// </summary>
    internal override SpreadsheetGear.IRange GetSelectedCells() {
        ContentRange surface = this.ActivePane().GetSurface();
        Range2 range;
        range = default(Range2);
        surface.GetVisibleRange(ref range);
        return RangeHelpers.GetRegionRange(Worksheet(), range);
    }
    /// <summary>
    /// True only for a frozen vertical split and a column at or before the frozen region's last
    /// column; IsRowInFreeze applies the same test to rows.
    /// </summary>
    internal bool IsColumnInFreeze(int column) {
        return HasFrozenVerticalSplit() && column <= this.RightmostVisibleColumn();
    }
    internal bool IsRowInFreeze(int row) {
        return HasFrozenHorizontalSplit() && row <= this.BottommostVisibleRow();
    }
    /// <summary>
    /// Activation resets in this order: mark the selection active, raise view flags, invalidate
    /// every pane fully, reset history and shapes, release host capture, resync the inline editor
    /// with a border reset, then reset the panes and the renderer.
    /// </summary>
    internal override void OnActivate(CellInfo cell, BorderStyle bounds) {
        base.OnActivate(cell, bounds);
        State().SetSelectionFlags(SelectionFlags.Active);
        this.ApplyInvalidation(StyleFlags.Flag2 | StyleFlags.Flag16 | StyleFlags.Flag32);
        this.ApplyChangeToPanes(PrintRegion.All, CellFlags.All, DirtyFlags.All);
        Updater().Reset();
        Updater().ResetShapes();
        Host().SetCaptured(false);
        this.SyncInlineEditor(true);
        this.Panes().ResetAllPanes();
        this.Renderer().Reset();
    }
    /// <summary>
    /// Sets the requested flags plus extra bits chosen by the current state, so one call covers
    /// both.
    /// </summary>
    internal override void ApplyInvalidation(StyleFlags flags) {
        InteractionState state = State();
        state.SetViewFlags(flags);
        if (state.IsHovered()) {
            state.SetViewFlags(StyleFlags.BasicMask);
        }
        if (state.IsBordered()) {
            state.SetViewFlags(StyleFlags.Flag128);
        }
        if (state.IsMerged()) {
            state.SetViewFlags(StyleFlags.Flag512);
        }
    }
    /// <summary>
    /// Invalidates every pane and then lifts its changes to view flags: layout changes raise
    /// Flag64, content changes Flag256 and Flag512, and shape changes Flag256 only when the pane's
    /// surface also reports shape changes.
    /// </summary>
    internal override void ApplyChangeToPanes(PrintRegion region, CellFlags cells, DirtyFlags dirty) {
        for (int index = 0; index < panes.Count; index++) {
            PaneBase pane = panes[index];
            ViewOptions options = pane.ViewOptions();
            options.Invalidate(region, cells, dirty);
            if (options.LayoutChanged()) {
                this.ApplyInvalidation(StyleFlags.Flag64);
            }
            if (options.ContentChanged()) {
                this.ApplyInvalidation(StyleFlags.Flag256 | StyleFlags.Flag512);
            }
            if (options.ShapesChanged() && pane.ShapeSurfaceProvider().HasShapeChanges()) {
                this.ApplyInvalidation(StyleFlags.Flag256);
            }
        }
    }
    /// <summary>
    /// Drops history and asks for a layout-only invalidation of every pane.
    /// </summary>
    internal override void OnReset() {
        State().ResetHistory();
        this.ApplyInvalidation(StyleFlags.Flag2 | StyleFlags.Flag4);
        this.ApplyChangeToPanes(PrintRegion.All, CellFlags.Layout, DirtyFlags.None);
    }
    /// <summary>
    /// Copies each pane surface's changes into its options: cell changes invalidate shape cells,
    /// shape changes invalidate shape dirt, and both raise Flag256.
    /// </summary>
    internal override void OnPanesUpdated() {
        for (int index = 0; index < panes.Count; index++) {
            PaneBase pane = panes[index];
            ShapeLocator2.ScrollMetrics metrics = pane.ShapeSurfaceProvider();
            if (metrics.HasCellChanges()) {
                pane.ViewOptions().InvalidateCells(CellFlags.Shapes);
                this.ApplyInvalidation(StyleFlags.Flag256);
            }
            if (metrics.HasShapeChanges()) {
                pane.ViewOptions().InvalidateDirty(DirtyFlags.Shapes);
                this.ApplyInvalidation(StyleFlags.Flag256);
            }
        }
    }
    internal override void OnDeactivate() {
        WindowAdapterCurrent().SetViewActive(false);
    }
    /// <summary>
    /// Skipped while the state has history or formulas are displayed. One graphics context serves
    /// every pane and is disposed by using; a pane whose highlights changed gets its content
    /// invalidated and Flag64.
    /// </summary>
    internal override void RefreshFormulaHighlights() {
        if (State().HasHistory()) {
            return;
        }
        int count = panes.Count;
        if (count > 0 && !ActiveWindow().DisplayFormulas) {
            using (ShapeStyle2 context = GraphicsProvider().CreateContext()) {
                for (int index = 0; index < count; index++) {
                    PageSlot slot = panes[index].ViewScroller();
                    if (slot.RefreshHighlights(context)) {
                        slot.Options().InvalidateRegion(PrintRegion.Content);
                        this.ApplyInvalidation(StyleFlags.Flag64);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Skipped while the state has history; the per-pane bound updates run inside one
    /// BeginBatch/EndBatch on the cache.
    /// </summary>
    internal override void RefreshShapeBounds() {
        if (State().HasHistory()) {
            return;
        }
        CellCache cache = Updater();
        cache.BeginBatch();
        for (int index = 0; index < panes.Count; index++) {
            PageSlot slot = panes[index].ViewScroller();
            if (slot.UpdateShapeBounds()) {
                slot.Options().InvalidateRegion(PrintRegion.Content);
                this.ApplyInvalidation(StyleFlags.Flag64);
            }
        }
        cache.EndBatch();
    }
    /// <summary>
    /// Skipped while the state has history. The range is rebuilt for each pane because Adjust maps
    /// it by ref into that pane's coordinates. A pane whose content is invalidated raises Flag64;
    /// otherwise, with refreshRows set, only its rows are refreshed.
    /// </summary>
    internal override void OnRangeChanged(int firstRow, int firstColumn, int lastRow, int lastColumn, bool includeShapes, bool refreshRows) {
        if (State().HasHistory()) {
            return;
        }
        CellCache cache = Updater();
        for (int index = 0; index < panes.Count; index++) {
            Range2 range = new Range2(firstRow, firstColumn, lastRow, lastColumn);
            PageSlot slot = panes[index].ViewScroller();
            slot.CoordinateMap().Adjust(ref range);
            ContentRange content = slot.Content();
            if (content.InvalidateRange(cache, range.FirstRow(), range.FirstColumn(), range.LastRow(), range.LastColumn(), includeShapes)) {
                slot.Options().InvalidateRegion(PrintRegion.Content);
                this.ApplyInvalidation(StyleFlags.Flag64);
            } else if (refreshRows) {
                content.RefreshAt(cache, range.FirstRow(), range.LastRow());
            }
        }
    }
    /// <summary>
    /// Finds the first pane with valid options whose content contains the point and has a shape
    /// there; metrics are held only for that check. On a hit, frozen reports
    /// HasFrozenHorizontalSplit, every pane is layout-invalidated and BasicMask is raised.
    /// </summary>
    internal override bool HitTestShapes(int x, int y, out bool frozen) {
        bool hit = false;
        frozen = false;
        for (int index = 0; index < panes.Count; index++) {
            PageSlot slot = panes[index].ViewScroller();
            if (!slot.Options().IsInvalid()) {
                ContentRange content = slot.Content();
                if (content.ContainsPoint(x, y)) {
                    TextMetricsBase metrics = this.AcquireMetrics();
                    try {
                        if (content.HasShapeAt(metrics)) {
                            hit = true;
                            frozen = HasFrozenHorizontalSplit();
                            break;
                        }
                    } finally {
                        this.ReleaseMetrics();
                    }
                }
            }
        }
        if (hit) {
            for (int index = 0; index < panes.Count; index++) {
                PageSlot slot = panes[index].ViewScroller();
                PrintRegion region = PrintRegion.All;
                CellFlags cells = CellFlags.Layout;
                DirtyFlags dirty = DirtyFlags.None;
                slot.Options().Invalidate(region, cells, dirty);
            }
            this.ApplyInvalidation(StyleFlags.BasicMask);
        }
        return hit;
    }
    /// <summary>
    /// Shows the input message only while the host has focus; deactivation always hides it.
    /// </summary>
    internal override void OnSelectionActivated() {
        if (!Host().HasFocus()) {
            return;
        }
        this.RefreshInputMessage(true);
    }
    internal override void OnSelectionDeactivated() {
        this.RefreshInputMessage(false);
    }
    /// <summary>
    /// When the target's lock is acquired, its UI element is registered with the panes and overlays
    /// first; rendering and overlay application happen on every call.
    /// </summary>
    internal override void ApplyEvent(TargetState target) {
        LockState lockState = target.State();
        if (lockState == LockState.Acquired) {
            ShapeStyle2 element = target.Target();
            this.Panes().AddUIElement(element);
            Overlays().AddElement(element);
        }
        this.Panes().RenderAll(target);
        Overlays().Apply(target);
    }
    /// <summary>
    /// Takes the cell under the point in the pane found there, lets the pane adjust the range for
    /// that point, and returns it as a worksheet range; null when no pane is at the point.
    /// </summary>
    internal override SpreadsheetGear.IRange GetRangeAtPoint(int x, int y) {
        PaneBase pane = BuildPanes().FindPaneAt(x, y, true, true);
        if (pane != null) {
            Cell cell = pane.VisibleArea().CellAt(x, y);
            Range2 range = new Range2(cell.Row(), cell.Column());
            pane.RefreshCells(ref range, x, y);
            return RangeHelpers.GetRegionRange(Worksheet(), range);
        }
        return null;
    }
    /// <summary>
    /// Converts a point in the pane chosen by flags to a fractional row and column measured from
    /// that pane's scroll position. Non-cell areas get codes: -1 for headers and -2 for outline
    /// strips, the same codes ConvertCellPositionToPoints accepts. Outline checks run after header
    /// checks and overwrite them.
    /// </summary>
    internal override void ConvertPointsToCellPosition(double x, double y, out double row, out double column, PaneFlags flags) {
        PaneBase pane;
        bool headers, outline;
        this.ResolvePaneFlags(flags, out pane, out headers, out outline);
        TextMetricsBase metrics = this.AcquireMetrics();
        try {
            // Hit tests use the truncated pixel coordinates, while the offsets use the exact
            // values.
            int pixelX = (int)x;
            int pixelY = (int)y;
            Worksheet2 sheet = WindowAdapterCurrent();
            ContentRange area = pane.VisibleArea();
            int scrollRow = area.ScrollRow();
            int scrollColumn = area.ScrollColumn();
            row = metrics.GetHeightOffset(sheet, scrollRow, y - area.Top());
            column = metrics.GetWidthOffset(sheet, scrollColumn, x - area.Left());
            if (headers) {
                bool inRowHeader, inColumnHeader, inCorner;
                pane.GetVisibilityFlags(pixelX, pixelY, out inRowHeader, out inColumnHeader, out inCorner);
                // The row header has no column, so column becomes -1; the column header has no
                // row, so row becomes -1; the corner sets both.
                if (inCorner | inRowHeader) {
                    column = -1d;
                }
                if (inCorner | inColumnHeader) {
                    row = -1d;
                }
            }
            if (outline) {
                bool inRowOutline, inRowOutlineHeader, inColumnOutline, inColumnOutlineHeader, inOutlineCorner;
                pane.GetCellFlags(pixelX, pixelY, out inRowOutline, out inRowOutlineHeader, out inColumnOutline, out inColumnOutlineHeader, out inOutlineCorner);
                // The row outline, its header or the outline corner set column -2, and a column
                // outline header alone sets column -1; rows follow the mirrored rule.
                if (inOutlineCorner | inRowOutline | inRowOutlineHeader) {
                    column = -2d;
                } else if (inColumnOutlineHeader) {
                    column = -1d;
                }
                if (inOutlineCorner | inColumnOutline | inColumnOutlineHeader) {
                    row = -2d;
                } else if (inRowOutlineHeader) {
                    row = -1d;
                }
            }
        } finally {
            this.ReleaseMetrics();
        }
    }
    /// <summary>
    /// Inverse of ConvertPointsToCellPosition. Ordinary rows and columns go through MetricsProvider
    /// validation first; a -1 or -2 code maps to the header or outline edge and throws
    /// InvalidOperationException if that element is hidden. y is always set first, and a column
    /// code then sets x and returns.
    /// </summary>
    internal override void ConvertCellPositionToPoints(double row, double column, out double x, out double y, PaneFlags flags) {
        PaneBase pane;
        bool headers, outline;
        this.ResolvePaneFlags(flags, out pane, out headers, out outline);
        bool columnHeaderRow = headers && row == -1d;
        bool rowHeaderColumn = headers && column == -1d;
        bool columnOutlineRow = outline && row == -2d;
        bool rowOutlineColumn = outline && column == -2d;
        if (!columnHeaderRow && !columnOutlineRow) {
            MetricsProvider.ValidateRow((int)row);
        }
        if (!rowHeaderColumn && !rowOutlineColumn) {
            MetricsProvider.ValidateColumn((int)column);
        }
        TextMetricsBase metrics = this.AcquireMetrics();
        try {
            Worksheet2 sheet = WindowAdapterCurrent();
            ContentRange area = pane.VisibleArea();
            CellVisibility visibility = pane.CellVisibility();
            ColumnInfo2 outlines = pane.VisibilityChecks();
            int scrollRow;
            if (columnHeaderRow) {
                if (!visibility.HasColumnHeader()) {
                    throw new System.InvalidOperationException("Column header must be visible.");
                }
                y = visibility.ColumnHeaderTop();
            } else if (columnOutlineRow) {
                if (!outlines.HasColumnOutline()) {
                    throw new System.InvalidOperationException("Column outline must be visible.");
                }
                y = outlines.ColumnOutlineTop();
            } else {
                scrollRow = area.ScrollRow();
                y = metrics.GetCellOffset(sheet, scrollRow, row) + area.Top();
            }
            if (rowHeaderColumn) {
                if (!visibility.HasRowHeader()) {
                    throw new System.InvalidOperationException("Row header must be visible.");
                }
                x = visibility.RowHeaderLeft();
                return;
            }
            if (rowOutlineColumn) {
                if (!outlines.HasRowOutline()) {
                    throw new System.InvalidOperationException("Row outline must be visible.");
                }
                x = outlines.RowOutlineLeft();
                return;
            }
            int scrollColumn = area.ScrollColumn();
            x = metrics.GetCellOffsetAlt(sheet, scrollColumn, column) + area.Left();
        } finally {
            this.ReleaseMetrics();
        }
    }
    /// <summary>
    /// The modes are stored first, so HasShapeSelection is already true during the update; both
    /// ranges are normalized and clamped to the view. Each link mode changes CurrentSelection its
    /// own way and reports whether anything changed, and a comment-state refresh can also count as
    /// a change. Scrolling follows the option flags, and a change invalidates the selection, which
    /// also raises SelectionChanged.
    /// </summary>
    internal bool SetSelectionRange(Range2 area, Range2 activeCell, LinkOptions link, SelectionOptions options, ProtectionFlags flags) {
        linkOptions = link;
        selectionOptions = options;
        area.Normalize();
        activeCell.Normalize();
        area = this.View().Clamp(area);
        activeCell = this.View().Clamp(activeCell);
        bool changed;
        // Add appends the area and makes it current; Replace and any unlisted mode replace the
        // selection and reset the area index to 0; Extend grows toward the active cell; ExtendLast
        // grows the last area; MoveActiveCell changes only the active cell.
        switch (link) {
        case LinkOptions.Add:
            area = this.ResolveCellAddress(area);
            activeCell = this.ResolveCellAddress(activeCell);
            this.CurrentSelection().AddArea(area);
            this.CurrentSelection().SetActiveCell(activeCell);
            this.CurrentSelection().SetAreaIndex(this.CurrentSelection().AreaCount() - 1);
            changed = true;
            break;
        case LinkOptions.Replace:
        default:
            area = this.ResolveCellAddress(area);
            activeCell = this.ResolveCellAddress(activeCell);
            changed = this.CurrentSelection().SetArea(area);
            changed |= this.CurrentSelection().SetActiveCell(activeCell);
            this.CurrentSelection().SetAreaIndex(0);
            break;
        case LinkOptions.Extend:
            // The extend modes do not use activeCell here: the area is widened to include the
            // current active cell or the last area before merged cells are resolved.
            area.ExpandToInclude(ActiveCellAddress());
            area = this.ResolveCellAddress(area);
            changed = this.CurrentSelection().ExtendArea(area);
            break;
        case LinkOptions.ExtendLast:
            area.ExpandToInclude(SelectionList().Last());
            area = this.ResolveCellAddress(area);
            changed = this.CurrentSelection().ExtendLastArea(area);
            break;
        case LinkOptions.MoveActiveCell:
            activeCell = this.ResolveCellAddress(activeCell);
            changed = this.CurrentSelection().SetActiveCell(activeCell);
            break;
        }
        changed |= ScrollState().Refresh(true);
        bool scrollIfChanged = changed && HasSelectionFlagOne();
        bool scroll = this.HasSelectionFlagTwo();
        bool scrollToArea = this.HasSelectionFlagThree();
        if (scrollIfChanged | scroll | scrollToArea) {
            int row = activeCell.FirstRow();
            int column = activeCell.FirstColumn();
            // When extending whole rows in a view that does not anchor rows, the scroll target
            // keeps the current active cell's row instead of the passed one; columns follow the
            // same rule.
            if (link == LinkOptions.Extend || link == LinkOptions.ExtendLast) {
                bool keepRow = !this.View().AnchorsRows() && this.View().IsEntireRows(area);
                bool keepColumn = !this.View().AnchorsColumns() && this.View().IsEntireColumns(area);
                if (keepRow) {
                    row = this.CurrentSelection().ActiveCell().FirstRow();
                }
                if (keepColumn) {
                    column = this.CurrentSelection().ActiveCell().FirstColumn();
                }
            }
            // The far corner is scrolled to first, so the call for the active cell runs last and
            // sets the final position.
            if (scrollToArea) {
                this.RefreshCell(area.LastRow(), area.LastColumn(), ProtectionFlags.None);
            }
            this.RefreshCell(row, column, ProtectionFlags.None);
        }
        if (changed) {
            this.InvalidateSelection(flags);
        }
        return changed;
    }
    /// <summary>
    /// Refreshes the view state, splits the range into its areas and selects them as one change.
    /// </summary>
    internal void SelectRange(SpreadsheetGear.IRange range, LinkOptions link) {
        this.RefreshViewState(null);
        CursorState areas = new CursorState(1);
        RangeHelpers.CollectAreas(range, areas);
        this.SelectAreas(areas, link);
    }
    /// <summary>
    /// With Replace, the first area replaces and the rest are added; only the last area scrolls and
    /// asks for Redraw and Notify. Three areas with Replace give Replace with no options, then Add,
    /// then Add with ScrollToArea. An empty list selects and commits nothing.
    /// </summary>
    private void SelectAreas(CursorState areas, LinkOptions link) {
        bool replace = link == LinkOptions.Replace;
        int count = areas.Count();
        if (count > 0) {
            for (int index = 0; index < count; index++) {
                Range2 area = areas.Item(index);
                bool first = index == 0;
                bool last = index == count - 1;
                if (replace && !first) {
                    link = LinkOptions.Add;
                }
                SelectionOptions options;
                ProtectionFlags flags;
                if (last) {
                    // The extend and move modes scroll to the active cell; Replace and Add scroll
                    // to the area's far corner first.
                    if (link == LinkOptions.Replace || link == LinkOptions.Add) {
                        options = SelectionOptions.ScrollToArea;
                    } else {
                        options = SelectionOptions.Scroll;
                    }
                    flags = ProtectionFlags.Redraw | ProtectionFlags.Notify;
                } else {
                    options = SelectionOptions.None;
                    flags = ProtectionFlags.None;
                }
                this.SelectCellAddress(area, link, options, flags);
            }
            this.CommitSelection();
        }
    }
    /// <summary>
    /// The active cell becomes the area's top-left cell, and the view clamps both together.
    /// </summary>
    internal bool SelectCellAddress(Range2 area, LinkOptions link, SelectionOptions options, ProtectionFlags flags) {
        Range2 activeCell = new Range2(area.FirstRow(), area.FirstColumn());
        this.View().Clamp(ref area, ref activeCell);
        return this.SetSelectionRange(area, activeCell, link, options, flags);
    }
    /// <summary>
    /// Same as SelectCellAddress inside a BeginUpdate/EndUpdate bracket that closes even if it
    /// throws.
    /// </summary>
    internal bool SelectCellAddressLocked(Range2 area, LinkOptions link, SelectionOptions options, ProtectionFlags flags) {
        this.BeginUpdate();
        try {
            return this.SelectCellAddress(area, link, options, flags);
        } finally {
            this.EndUpdate();
        }
    }
    internal void RefreshActiveCell(ProtectionFlags flags) {
        this.RefreshRange(this.Shapes(), flags);
    }
    internal void RefreshRange(SpreadsheetGear.IRange range, ProtectionFlags flags) {
        this.RefreshCell(range.Row, range.Column, flags);
    }
    /// <summary>
    /// Skipped while the control is updating. If the pane for the cell shows no row, a backward
    /// page scroll comes first. A cell before the first visible row scrolls back by the difference,
    /// so first row 10 and row 4 scroll back 6; a cell after the last visible row scrolls forward
    /// by RowsToReveal minus the first row when that is positive. Columns follow the same steps,
    /// and a repaint happens only if something scrolled.
    /// </summary>
    internal void RefreshCell(int row, int column, ProtectionFlags flags) {
        if (Control().IsUpdating()) {
            return;
        }
        bool scrolled = false;
        bool animated = Scroller().IsAnimated();
        Scroller().SetAnimated(false);
        try {
            PaneBase pane = BuildPanes().FindPaneInLocation(row, column, PaneLocation.Active, true);
            ContentRange area = pane.VisibleArea();
            int firstRow = area.FirstVisibleRow();
            if (firstRow == -1) {
                scrolled = PageScroller().Scroll(true, ChartBase.Direction.Backward, true, 1);
                area = pane.VisibleArea();
                firstRow = area.FirstVisibleRow();
            }
            if (row < firstRow) {
                int count = firstRow - row;
                scrolled |= Scroller().Scroll(true, ChartBase.Direction.Backward, false, count);
            } else {
                int lastRow = area.LastVisibleRow();
                if (row > lastRow) {
                    TextMetricsBase metrics = this.AcquireMetrics();
                    try {
                        int count = area.RowsToReveal(metrics, row) - firstRow;
                        if (count > 0) {
                            scrolled |= Scroller().Scroll(true, ChartBase.Direction.Forward, false, count);
                        }
                    } finally {
                        this.ReleaseMetrics();
                    }
                }
            }
            int firstColumn = area.FirstVisibleColumn();
            if (firstColumn == -1) {
                scrolled = PageScroller().Scroll(false, ChartBase.Direction.Backward, true, 1);
                area = pane.VisibleArea();
                firstColumn = area.FirstVisibleColumn();
            }
            if (column < firstColumn) {
                int count = firstColumn - column;
                scrolled |= Scroller().Scroll(false, ChartBase.Direction.Backward, false, count);
            } else {
                int lastColumn = area.LastVisibleColumn();
                if (column > lastColumn) {
                    TextMetricsBase metrics = this.AcquireMetrics();
                    try {
                        int count = area.ColumnsToReveal(metrics, column) - firstColumn;
                        if (count > 0) {
                            scrolled |= Scroller().Scroll(false, ChartBase.Direction.Forward, false, count);
                        }
                    } finally {
                        this.ReleaseMetrics();
                    }
                }
            }
        } finally {
            Scroller().SetAnimated(animated);
        }
        if (scrolled) {
            base.Repaint(flags);
        }
    }
    /// <summary>
    /// Scrolls the shape's top-left cell into view, then its bottom-right cell.
    /// </summary>
    internal void RefreshShape(SpreadsheetGear.Shapes.IShape shape, ProtectionFlags flags) {
        this.RefreshRange(shape.TopLeftCell, flags);
        this.RefreshRange(shape.BottomRightCell, flags);
    }
    /// <summary>
    /// Resyncs the inline editor, resetting its borders only for Replace, raises SelectionChanged,
    /// invalidates the selection flags and refreshes the input message.
    /// </summary>
    internal void InvalidateSelection(ProtectionFlags flags) {
        this.SyncInlineEditor(linkOptions == LinkOptions.Replace);
        Notifier().SelectionChanged();
        base.Invalidate(flags, StyleFlags.Flag128 | StyleFlags.Flag512);
        this.RefreshInputMessage(true);
    }
    [System.Runtime.CompilerServices.SpecialName]
    private SpreadsheetGear.IRange UsedRange() {
        return Worksheet().UsedRange;
    }
    /// <summary>
    /// Checks the header label width without a full layout: only invalid panes that show row
    /// headers are re-surfaced, BeginUpdate is entered at most once and only when needed, and
    /// EndUpdate runs only if it was entered.
    /// </summary>
    private void RefreshHeaderWidth() {
        bool updating = false;
        try {
            int maxLabel = 0;
            for (int index = 0; index < panes.Count; index++) {
                PaneBase pane = panes[index];
                if (pane.CellVisibility().HasRowHeader()) {
                    if (pane.ViewOptions().IsInvalid()) {
                        if (!updating) {
                            this.BeginUpdate();
                            updating = true;
                        }
                        pane.GetShapeSurface();
                    }
                    int label = pane.VisibleArea().MaxRowLabel();
                    if (label > maxLabel) {
                        maxLabel = label;
                    }
                }
            }
            if (maxLabel != rowHeaderSpan) {
                if (!updating) {
                    this.BeginUpdate();
                    updating = true;
                }
                this.UpdateHeaderSpan(maxLabel);
            }
        } finally {
            if (updating) {
                this.EndUpdate();
            }
        }
    }
    /// <summary>
    /// Stores the span and passes it to the window as a hint. If the header width for the new span
    /// differs from the current width, sets Flag2, resets history, layout-invalidates each pane,
    /// clears its header cache and rebuilds the panes.
    /// </summary>
    private void UpdateHeaderSpan(int span) {
        rowHeaderSpan = span;
        ((Worksheet2.RangeCache)ActiveWindow()).SetColumnSpanHint(span);
        TextMetricsBase metrics = this.AcquireMetrics();
        try {
            if (rowHeaderWidth != metrics.EstimateTextWidth(span)) {
                State().SetViewFlags(StyleFlags.Flag2);
                State().ResetHistory();
                for (int index = 0; index < panes.Count; index++) {
                    PaneBase pane = panes[index];
                    PrintRegion region = PrintRegion.All;
                    CellFlags cells = CellFlags.Layout;
                    DirtyFlags dirty = DirtyFlags.None;
                    pane.ViewOptions().Invalidate(region, cells, dirty);
                    pane.VisibleArea().HeaderCache().Clear();
                }
                BuildPanes();
            }
        } finally {
            this.ReleaseMetrics();
        }
    }
    /// <summary>
    /// The low two bits of flags pick pane 0 to 3, and an index past the current pane count throws
    /// ArgumentOutOfRangeException; with two panes, bits giving 2 throw. The pane's surface is
    /// fetched before use, and two other bits request header and outline handling.
    /// </summary>
    private void ResolvePaneFlags(PaneFlags flags, out PaneBase pane, out bool headers, out bool outline) {
        int index = (int)flags & 3;
        PaneBase.PaneList list = BuildPanes();
        if (index < 0 || index >= list.Count) {
            throw new System.ArgumentOutOfRangeException("Invalid pane index.");
        }
        pane = list[index];
        pane.GetSurface();
        headers = (flags & PaneFlags.IncludeHeaders) != 0;
        outline = (flags & PaneFlags.IncludeOutline) != 0;
    }
    /// <summary>
    /// Acts only while an inline editor is attached. Marks it inactive when this item is not the
    /// host's active item, focuses it when active but unfocused, and, when asked, hides borders and
    /// handles to match. It then receives a copy of the editor-cache areas in which each multi-cell
    /// merged area is cut to its top-left cell.
    /// </summary>
    private void SyncInlineEditor(bool resetBorders) {
        if (this.HasSheetSelection()) {
            bool focused = object.ReferenceEquals(FocusTarget(), Host().FocusedItem());
            bool inactive = !object.ReferenceEquals(ActivationTarget(), Host().ActiveItem());
            SheetSelectionTarget().SetInactive(inactive);
            if (!inactive && !focused) {
                SheetSelectionTarget().SetFocused(true);
            }
            if (resetBorders) {
                SheetSelectionTarget().SetBorderHidden(inactive);
                SheetSelectionTarget().SetHandlesHidden(inactive);
            }
            CursorState source = SelectionRangeCache().Areas();
            CursorState areas = new CursorState(source.Count());
            for (int index = 0; index < source.Count(); index++) {
                Range2 area = source.Item(index);
                if (!area.IsSingleCell()) {
                    SpreadsheetGear.IRange range = RangeHelpers.GetRegionRange(Worksheet(), area);
                    if (range.MergeCells && range.MergeCellsDefined) {
                        area.SetBounds(area.FirstRow(), area.FirstColumn(), area.FirstRow(), area.FirstColumn());
                    }
                }
                areas.Add(area);
            }
            SheetSelectionTarget().SetRanges(areas);
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    SpreadsheetGear.IWorksheet InlineEditor.SelectionRange.Worksheet() {
        return Worksheet();
    }
    /// <summary>
    /// Detaches the editor, clears the editor cache and redraws; does nothing when no editor is
    /// attached.
    /// </summary>
    void InlineEditor.SelectionRange.EndEdit() {
        if (this.HasSheetSelection()) {
            inlineEditor = null;
            SelectionRangeCache().Reset();
            base.Invalidate(ProtectionFlags.Redraw, StyleFlags.Flag128);
        }
    }
    /// <summary>
    /// Attaching the same editor again does nothing; a new editor resets the editor cache, so
    /// GetCellSelectionRange reseeds it.
    /// </summary>
    void InlineEditor.SelectionRange.BeginEdit(InlineEditor editor) {
        if (!object.ReferenceEquals(inlineEditor, editor)) {
            inlineEditor = editor;
            SelectionRangeCache().Reset();
            base.Invalidate(ProtectionFlags.Redraw, StyleFlags.Flag128);
        }
    }
    /// <summary>
    /// Sets the current selection's pane index to the primary pane and applies it without
    /// confirmation, which may switch the active pane when panes are not frozen.
    /// </summary>
    void IShapeSelector.ClearSelection() {
        ActiveSelection selection = this.CurrentSelection();
        selection.SetPaneIndex(this.PrimaryPane().PaneIndex());
        this.ApplySelection(selection, false);
    }
    void IShapeSelector.SelectAt(int x, int y) {
        this.UpdateOverridePane(x, y);
    }
    void IShapeSelector.MoveBy(int x, int y) {
        this.ScrollCellIntoView(x, y, true, true);
    }
    ShapeLocator2 IShapeSelector.GetShapeInfo(SpreadsheetGear.Shapes.IShape shape) {
        return BuildPanes().FindSurfaceAt(shape);
    }
    void IShapeSelector.Deselect() {
        ClearOverridePane();
    }
    /// <summary>
    /// GetShapeBounds acquires metrics and Group releases them, so callers must pair these two
    /// calls.
    /// </summary>
    TextMetricsBase IShapeSelector.GetShapeBounds() {
        return this.AcquireMetrics();
    }
    void IShapeSelector.Group() {
        this.ReleaseMetrics();
    }
    /// <summary>
    /// Computes the pixel bounds of a shape's anchor cell in the given pane, where -1 means the
    /// active pane. Cell-bound shapes use the active cell's merge area and others their top-left
    /// cell. The width spans every column of that range, the height only its first row, and anchor
    /// receives the sheet's anchor pane for that cell.
    /// </summary>
    BorderStyle IShapeSelector.HitTest(SpreadsheetGear.Shapes.IShape shape, int paneIndex, out int anchor) {
        TextMetricsBase metrics = this.AcquireMetrics();
        try {
            Worksheet2 sheet = WindowAdapterCurrent();
            PaneBase pane;
            if (paneIndex != -1) {
                pane = BuildPanes()[paneIndex];
            } else {
                pane = this.ActivePane();
            }
            ContentRange area = pane.VisibleArea();
            SpreadsheetGear.IRange cells;
            if (ShapeLocator.GetKind(shape) == DrawingObject.ShapeKind.CellBound) {
                SpreadsheetGear.IRange activeCell = this.Shapes();
                cells = activeCell.MergeArea;
                anchor = sheet.GetAnchorPane(metrics, activeCell.Row, activeCell.Column, true);
            } else {
                cells = shape.TopLeftCell;
                anchor = sheet.GetAnchorPane(metrics, cells.Row, cells.Column, false);
            }
            int row = cells.Row;
            int column = cells.Column;
            int lastColumn = column + cells.ColumnCount - 1;
            int scrollRow = area.ScrollRow();
            int scrollColumn = area.ScrollColumn();
            double left = metrics.GetCellOffsetAlt(sheet, scrollColumn, column) + area.Left();
            double right = left + sheet.ColumnsWidth(metrics, column, lastColumn);
            double top = metrics.GetCellOffset(sheet, scrollRow, row) + area.Top();
            double bottom = top + sheet.RowHeight(metrics, row);
            return new BorderStyle((int)left, (int)top, (int)(right - left), (int)(bottom - top));
        } finally {
            this.ReleaseMetrics();
        }
    }
    /// <summary>
    /// Converts each shape's point rectangle to fractional rows and columns, then to pixels from
    /// the active pane's scroll position plus the surface offsets, the same space TryMove reads
    /// back.
    /// </summary>
    System.Collections.Generic.List<ShapeBounds> IShapeSelector.ListShapes(SpreadsheetGear.Shapes.IShapeRange shapes) {
        System.Collections.Generic.List<ShapeBounds> result = new System.Collections.Generic.List<ShapeBounds>(shapes.Count);
        TextMetricsBase metrics = this.AcquireMetrics();
        try {
            Worksheet2 sheet = WindowAdapterCurrent();
            Worksheet2.RangeCache window = (Worksheet2.RangeCache)ActiveWindow();
            PaneBase pane = this.ActivePane();
            ContentRange area = pane.VisibleArea();
            ShapeLocator2.ScrollMetrics offsets = pane.ShapeSurfaceProvider();
            int scrollRow = area.ScrollRow();
            int scrollColumn = area.ScrollColumn();
            for (int index = 0; index < shapes.Count; index++) {
                SpreadsheetGear.Shapes.IShape shape = shapes[index];
                double top = shape.Top;
                double height = shape.Height;
                double left = shape.Left;
                double width = shape.Width;
                double firstRow = window.PointsToRow(top);
                double lastRow = window.PointsToRow(top + height);
                double firstColumn = window.PointsToColumn(left);
                double lastColumn = window.PointsToColumn(left + width);
                int topPixel, bottomPixel;
                metrics.GetCellOffsets(sheet, scrollRow, firstRow, lastRow, out topPixel, out bottomPixel);
                int leftPixel, rightPixel;
                metrics.GetCellOffsetsAlt(sheet, scrollColumn, firstColumn, lastColumn, out leftPixel, out rightPixel);
                topPixel += offsets.RowOffset();
                bottomPixel += offsets.RowOffset();
                leftPixel += offsets.ColumnOffset();
                rightPixel += offsets.ColumnOffset();
                result.Add(new ShapeBounds(shape, leftPixel, topPixel, rightPixel, bottomPixel));
            }
            return result;
        } finally {
            this.ReleaseMetrics();
        }
    }
    void IShapeSelector.GetLockState(SpreadsheetGear.Shapes.IShape shape, out bool lockedPosition, out bool lockedSize) {
        ShapeLocator.GetLockState(Worksheet(), shape, out lockedPosition, out lockedSize);
    }
    SpreadsheetGear.Shapes.IShapeRange IShapeSelector.Selection() {
        return ShapeSelection();
    }
    SpreadsheetGear.Shapes.IShapes IShapeSelector.Shapes() {
        return Worksheet().Shapes;
    }
    /// <summary>
    /// Moves or resizes shapes by pixel deltas and writes the new point geometry back; returns true
    /// if any shape changed.
    /// </summary>
    bool IShapeSelector.TryMove(SpreadsheetGear.Shapes.IShapeRange shapes, System.Collections.Generic.List<ShapeBounds> bounds, int deltaLeft, int deltaTop, int deltaRight, int deltaBottom, MoveMode mode) {
        bool moved = false;
        TextMetricsBase metrics = this.AcquireMetrics();
        try {
            Worksheet2 sheet = WindowAdapterCurrent();
            Worksheet2.RangeCache window = (Worksheet2.RangeCache)ActiveWindow();
            PaneBase pane = this.ActivePane();
            ContentRange area = pane.VisibleArea();
            ShapeLocator2.ScrollMetrics offsets = pane.ShapeSurfaceProvider();
            bool keepInView = mode.KeepInView();
            int scrollRow = area.ScrollRow();
            int scrollColumn = area.ScrollColumn();
            // Keep-in-view stops any shape's top or left from passing the sheet's first row or
            // column: minTop is the surface offset less the height of the scrolled-off rows. With
            // minTop -300, a shape top of -290 and deltaTop -20, newTop is -310 and overflow 10,
            // so deltaTop and deltaBottom both become -10 and the shape keeps its size.
            if (keepInView) {
                int minTop = offsets.RowOffset();
                int minLeft;
                if (scrollRow > 0) {
                    int sheetFirstRow = this.View().FirstRow();
                    int hiddenHeight = sheet.RowsHeight(metrics, sheetFirstRow, scrollRow - 1);
                    minTop -= hiddenHeight;
                }
                minLeft = offsets.ColumnOffset();
                if (scrollColumn > 0) {
                    int sheetFirstColumn = this.View().FirstColumn();
                    int hiddenWidth = sheet.ColumnsWidth(metrics, sheetFirstColumn, scrollColumn - 1);
                    minLeft -= hiddenWidth;
                }
                for (int index = 0; index < shapes.Count; index++) {
                    ShapeBounds current = bounds[index];
                    int newTop = current.TopPixel() + deltaTop;
                    int newLeft;
                    if (newTop < minTop) {
                        int overflow = minTop - newTop;
                        deltaTop = deltaBottom = System.Math.Max(deltaTop, deltaTop + overflow);
                    }
                    newLeft = current.LeftPixel() + deltaLeft;
                    if (newLeft < minLeft) {
                        int overflow = minLeft - newLeft;
                        deltaLeft = deltaRight = System.Math.Max(deltaLeft, deltaLeft + overflow);
                    }
                }
            }
            for (int index = 0; index < shapes.Count; index++) {
                SpreadsheetGear.Shapes.IShape shape = shapes[index];
                ShapeBounds shapeBounds = bounds[index];
                bool canFlip = ShapeLocator.SupportsFlip(shape);
                // An edge with zero delta reuses its stored point position, while a moved edge
                // converts its new pixel position back to a fractional row.
                double firstRow = deltaTop == 0 ? window.PointsToRow(shapeBounds.TopPoints()) : metrics.GetHeightOffset(sheet, scrollRow, shapeBounds.TopPixel() + deltaTop - offsets.RowOffset());
                double lastRow = deltaBottom == 0 ? window.PointsToRow(shapeBounds.BottomPoints()) : metrics.GetHeightOffset(sheet, scrollRow, shapeBounds.BottomPixel() + deltaBottom - offsets.RowOffset());
                bool verticalFlip = shapeBounds.VerticalFlip();
                // Dragging an edge past the opposite one inverts the rectangle; the rows are
                // swapped and, for shapes that support flipping, the vertical flip toggles.
                // Columns below follow the same rule.
                if (lastRow < firstRow) {
                    if (canFlip) {
                        verticalFlip = !verticalFlip;
                    }
                    double swapRow = firstRow;
                    firstRow = lastRow;
                    lastRow = swapRow;
                }
                double top = window.RowToPoints(firstRow);
                double height = window.RowToPoints(lastRow) - top;
                double firstColumn = deltaLeft == 0 ? window.PointsToColumn(shapeBounds.LeftPoints()) : metrics.GetWidthOffset(sheet, scrollColumn, shapeBounds.LeftPixel() + deltaLeft - offsets.ColumnOffset());
                double lastColumn = deltaRight == 0 ? window.PointsToColumn(shapeBounds.RightPoints()) : metrics.GetWidthOffset(sheet, scrollColumn, shapeBounds.RightPixel() + deltaRight - offsets.ColumnOffset());
                bool horizontalFlip = shapeBounds.HorizontalFlip();
                if (lastColumn < firstColumn) {
                    if (canFlip) {
                        horizontalFlip = !horizontalFlip;
                    }
                    double swapColumn = firstColumn;
                    firstColumn = lastColumn;
                    lastColumn = swapColumn;
                }
                double left = window.ColumnToPoints(firstColumn);
                double width = window.ColumnToPoints(lastColumn) - left;
                // Properties are written only when something differs; the aspect lock is turned
                // off first so width and height can be set independently.
                if (shape.Top != top || shape.Left != left || shape.Width != width || shape.Height != height || shape.VerticalFlip != verticalFlip || shape.HorizontalFlip != horizontalFlip) {
                    if (shape.LockAspectRatio) {
                        shape.LockAspectRatio = false;
                    }
                    if (shape.HorizontalFlip != horizontalFlip) {
                        shape.HorizontalFlip = horizontalFlip;
                    }
                    if (shape.VerticalFlip != verticalFlip) {
                        shape.VerticalFlip = verticalFlip;
                    }
                    shape.Top = top;
                    shape.Left = left;
                    shape.Width = width;
                    shape.Height = height;
                    moved = true;
                }
            }
        } finally {
            this.ReleaseMetrics();
        }
        return moved;
    }
    void IShapeSelector.SetSelected(SpreadsheetGear.Shapes.IShapeRange shapes, bool replace) {
        ActiveWindow().SetSelection(shapes, replace);
    }
    /// <summary>
    /// Calls RefreshShape with no protection flags, scrolling the shape's corners into view.
    /// </summary>
    void IShapeSelector.Remove(SpreadsheetGear.Shapes.IShape shape) {
        this.RefreshShape(shape, ProtectionFlags.None);
    }
    /// <summary>
    /// Runs the same selection invalidation as a completed selection change.
    /// </summary>
    void IShapeSelector.Attach(ProtectionFlags flags) {
        this.InvalidateSelection(flags);
    }
}
