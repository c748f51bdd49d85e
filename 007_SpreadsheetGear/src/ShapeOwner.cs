/*
 * Lays out the panes of a worksheet view from its window settings, keeps an editable
 * cell-selection model in step with the worksheet window, and gives shape tools pixel geometry and
 * shape edits through the ShapeHost interface. Subclasses supply the view model, the default key
 * handler, the shape tools and the pane factory, which the constructor calls. Layout is lazy:
 * LayoutPanes recomputes pane rectangles only while State() reports a layout as pending, and the
 * geometry queries call it before they read any pane. A selection edit runs from SelectRange
 * through SelectSpans and SelectAddress to ApplySelectionRange, which changes a RangeGroup;
 * FinishSelection then writes that group to the window through CommitSelection. Measuring code
 * brackets its work with AcquireMetrics and ReleaseMetrics in try/finally, and code that changes
 * shared state does the same with AcquireLock and ReleaseLock.
 */
using System;
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;

internal abstract class ShapeOwner : PanTracker, IWindowOwner.IWorksheetSink, ShapeHost
{
	/// <summary>
	/// Made by CreateViewModel; the selection code asks it for the shape or mode state, captions
	/// and descriptions, and the tool for an input event.
	/// </summary>
	private ShapeToolBase viewModel;
	/// <summary>
	/// One WorksheetPane per window pane; LayoutPanes sets its count to the window's pane count.
	/// </summary>
	private WorksheetPane.PaneList panes;
	private UiElementManager uiElements;
	private IWindowOwner windowOwner;
	/// <summary>
	/// Worksheet selection copied from the window by EnsureSelection and edited by
	/// ApplySelectionRange when no window owner is attached.
	/// </summary>
	private RangeGroup selectionState;
	/// <summary>
	/// Selection edited instead of selectionState while a window owner is attached; Attach and
	/// Detach empty it, and EnsureHeaderSelection seeds it from the active cell.
	/// </summary>
	private RangeGroup headerSelectionState;
	/// <summary>
	/// Created on first use by GetMarkedRanges and refilled on every call, so callers always get
	/// the cut areas as they are now.
	/// </summary>
	private RangeGroup markedRanges;
	/// <summary>
	/// Kind of selection edit in progress; Value0 means none, which HasPendingAction tests, and
	/// ResetSelectionState puts it back.
	/// </summary>
	private PasteOperationKind pasteOperation;
	/// <summary>
	/// Scroll and label bits for the edit in progress, set by ApplySelectionRange and cleared by
	/// ResetSelectionState.
	/// </summary>
	private SelectionOptions selectionFlags;
	private KeyHandlerBase defaultViewport;
	/// <summary>
	/// Tools made by CreateElementHandler; FindElementHandler tries them in a fixed order after the
	/// view model.
	/// </summary>
	private SheetToolBase textTool;
	private SheetToolBase rectangleTool;
	private SheetToolBase ellipseTool;
	private SheetToolBase lineTool;
	private SheetToolBase defaultTool;
	/// <summary>
	/// Pane under the pointer at the last FindElementHandler call; null when the point was outside
	/// every pane.
	/// </summary>
	private WorksheetPane hitPane;
	/// <summary>
	/// Pane kept by TrackPaneAt while panes are frozen; when set, EffectivePane prefers it over
	/// hitPane.
	/// </summary>
	private WorksheetPane trackedPane;
	/// <summary>
	/// These three are written by LayoutPanes on every layout pass, so they describe the last pass,
	/// not the window as it is now.
	/// </summary>
	protected bool FrozenColumnSplit;
	protected bool FrozenRowSplit;
	protected bool FreezePanes;
	/// <summary>
	/// Row-header width in pixels for headerRow; SetMaxHeaderRow compares it with the width for a
	/// new row to decide whether a new layout is needed.
	/// </summary>
	private int rowHeaderWidth;
	/// <summary>
	/// Largest last visible row among panes that show row headers, as found by the last layout or
	/// header-width check.
	/// </summary>
	private int headerRow;

	internal abstract KeyHandlerBase CreateDefaultViewport();

	internal abstract SheetToolBase CreateElementHandler(ComponentKind kind);

	internal abstract WorksheetPane CreatePaneCollection();

	internal abstract ShapeToolBase CreateViewModel();

	internal ShapeOwner(EditSession session) : base(session)
	{
		// These abstract factories run inside the base constructor, before the subclass
		// constructor body, so overrides must not depend on state that body sets.
		viewModel = this.CreateViewModel();
		defaultViewport = this.CreateDefaultViewport();
		textTool = this.CreateElementHandler(ComponentKind.ShapeText);
		rectangleTool = this.CreateElementHandler(ComponentKind.ShapeRectangle);
		ellipseTool = this.CreateElementHandler(ComponentKind.ShapeEllipse);
		lineTool = this.CreateElementHandler(ComponentKind.ShapeLine);
		defaultTool = this.CreateElementHandler(ComponentKind.ShapeNone);
		// The pane list and UI element manager get this instance so they can call back into it.
		panes = new WorksheetPane.PaneList(this);
		uiElements = new UiElementManager(this);
		selectionState = new RangeGroup();
		headerSelectionState = new RangeGroup();
		// Starts with no edit in progress and no flags, so HasPendingAction is false until
		// ApplySelectionRange runs.
		pasteOperation = PasteOperationKind.Value0;
		selectionFlags = SelectionOptions.None;
	}

	internal IRange ActiveCell()
	{
		return WindowInfo().ActiveCell;
	}

	internal int ActiveCellAreaIndex()
	{
		return WindowInfo().ActiveCellAreaIndex;
	}

	internal int ActivePaneIndex()
	{
		return WindowInfo().ActivePane.Index;
	}

	/// <summary>
	/// Goes through LayoutPanes so the returned pane has current bounds.
	/// </summary>
	internal WorksheetPane ActivePane()
	{
		return LayoutPanes().GetPaneOfKind(ListKind.Value1);
	}

	internal RangeGroup CurrentSelection()
	{
		// With a window owner attached, edits go to the header selection, seeded from the active
		// cell when empty; otherwise they go to selectionState, copied from the window when a
		// selection refresh is pending.
		if (this.HasWindowOwner())
		{
			return this.EnsureHeaderSelection();
		}
		return this.EnsureSelection();
	}

	internal SelectionModel ViewSelection()
	{
		return GetViewModel().GetSelection();
	}

	internal Range2 ActiveCellAddress()
	{
		return this.CurrentSelection().CurrentArea();
	}

	/// <summary>
	/// The Row pair reads and writes the current group's ActiveCellAreaIndex, and the Column pair
	/// below its ActivePaneIndex.
	/// </summary>
	internal int GetSelectionRow()
	{
		return this.CurrentSelection().ActiveCellAreaIndex();
	}

	internal void SetSelectionRow(int value)
	{
		this.CurrentSelection().ActiveCellAreaIndex(value);
	}

	internal int GetSelectionColumn()
	{
		return this.CurrentSelection().ActivePaneIndex();
	}

	internal void SetSelectionColumn(int value)
	{
		this.CurrentSelection().ActivePaneIndex(value);
	}

	internal CellSpanList SelectionAddresses()
	{
		return this.CurrentSelection().Selection();
	}

	internal UiElementManager UiElements()
	{
		return uiElements;
	}

	internal override IWorksheetWindowInfo ActiveWindowInfo()
	{
		return WindowInfo();
	}

	internal bool HasFrozenColumns()
	{
		// A split of columns counts as frozen only when the window uses freeze panes rather than a
		// movable split.
		return IsColumnSplitFrozen() && IsFreezePanes();
	}

	internal bool IsFreezePanes()
	{
		return FreezePanes;
	}

	internal bool HasFrozenRows()
	{
		return IsRowSplitFrozen() && IsFreezePanes();
	}

	internal override bool HasDirtyPanes()
	{
		// Returns true at the first pane whose view info is dirty; with no panes the result is
		// false.
		for (int i = 0; i < this.Panes().Count; i++)
		{
			if (this.Panes()[i].GetViewInfo().IsDirty())
			{
				return true;
			}
		}
		return false;
	}

	internal bool CanMoveSelection()
	{
		// During an edit the cell selection can always move; otherwise the view model must not be
		// in a mode and no shape may be selected.
		return this.HasPendingAction() || !this.HasNoCellSelection() && !this.HasShapeSelection();
	}

	internal bool IsActiveViewSelected()
	{
		bool selected = true;
		// Without a modal state the view is treated as selected. When this control owns the modal
		// state, only the modal view counts; for any other owner the view stays selected unless
		// the control is interactive and the host is capturing.
		if (Host().IsModal())
		{
			if (Host().ModalOwner() == Control())
			{
				selected = Host().ModalView() == this.SheetView();
			}
			else
			{
				selected = !Control().IsInteractive || !Host().IsCapturing();
			}
		}
		return selected;
	}

	internal bool HasMoveFlag()
	{
		// Each of these four tests one bit of selectionFlags. ApplySelectionRange uses the first
		// three to decide whether to scroll, and SelectionLabel uses the ShowSize bit to show an
		// area size.
		return (selectionFlags & SelectionOptions.ScrollIfChanged) != 0;
	}

	internal bool HasExtendFlag()
	{
		return (selectionFlags & SelectionOptions.Scroll) != 0;
	}

	internal bool HasAddFlag()
	{
		return (selectionFlags & SelectionOptions.ScrollToArea) != 0;
	}

	internal bool HasRemoveFlag()
	{
		return (selectionFlags & SelectionOptions.ShowSize) != 0;
	}

	internal bool HasPendingAction()
	{
		return pasteOperation != PasteOperationKind.Value0;
	}

	internal bool HasWindowOwner()
	{
		return windowOwner != null;
	}

	internal bool HasShapeSelection()
	{
		return ShapeSelection() != null;
	}

	internal bool HasNoCellSelection()
	{
		return GetViewModel().HasMode();
	}

	internal int LastVisibleColumn()
	{
		IWorksheetWindowInfo window = WindowInfo();
		// Uses the first pane's scroll column plus the split count; for example ScrollColumn 2 and
		// SplitColumns 3 give 4, the last column left of the split.
		return window.Panes[0].ScrollColumn + window.SplitColumns - 1;
	}

	internal int LastVisibleRow()
	{
		IWorksheetWindowInfo window = WindowInfo();
		return window.Panes[0].ScrollRow + window.SplitRows - 1;
	}

	internal int SelectionLastColumn()
	{
		IRange used = this.UsedRange();
		// Last column of the used range; Column 5 with ColumnCount 3 gives 7.
		return used.Column + used.ColumnCount - 1;
	}

	internal int SelectionLastRow()
	{
		IRange used = this.UsedRange();
		return used.Row + used.RowCount - 1;
	}

	internal SelectToolBase DataSource()
	{
		// The cast throws InvalidCastException if the tool made for ShapeText does not derive from
		// SelectToolBase.
		return (SelectToolBase)textTool;
	}

	internal WorksheetPane EffectivePane()
	{
		if (trackedPane != null)
		{
			return trackedPane;
		}
		return this.HitPane();
	}

	internal WorksheetPane HitPane()
	{
		return hitPane;
	}

	internal WorksheetPane FindFrozenPane()
	{
		// Tries the tracked or hit pane first, then the hit pane alone, and returns null when
		// neither can scroll left; ScrollToRevealCell then skips the horizontal step.
		if (this.EffectivePane().CanScrollLeft())
		{
			return this.EffectivePane();
		}
		if (this.HitPane().CanScrollLeft())
		{
			return this.HitPane();
		}
		return null;
	}

	internal WorksheetPane FindSplitPane()
	{
		if (this.EffectivePane().CanScrollUp())
		{
			return this.EffectivePane();
		}
		if (this.HitPane().CanScrollUp())
		{
			return this.HitPane();
		}
		return null;
	}

	internal WorksheetPane.PaneList Panes()
	{
		return panes;
	}

	internal CellCache DeferredUpdates()
	{
		return State().GetHistory();
	}

	internal IRange SelectionRange()
	{
		return WindowInfo().RangeSelection;
	}

	internal IWindowOwner GetWindowOwner()
	{
		return windowOwner;
	}

	internal override string SelectionAddressText()
	{
		// Order matters: a mode or shape selection shows the view model's caption, an edit in
		// progress shows the anchor of the current area so the text follows a drag, and otherwise
		// the window's active cell is shown.
		if (this.HasNoCellSelection() || this.HasShapeSelection())
		{
			return GetViewModel().GetCaption();
		}
		if (this.HasPendingAction())
		{
			Cell anchor = ActiveCellAddress().start;
			return HyperlinkLookup.FormatAddress(Worksheet(), anchor.Row(), anchor.Column(), true);
		}
		return HyperlinkLookup.FormatAddress(this.ActiveCell(), true);
	}

	internal bool IsNameVisible(IName name)
	{
		// Hidden names never show, and a name scoped to a sheet shows only when that sheet is the
		// selection's worksheet.
		return name != null && name.Visible && (!HyperlinkLookup.IsSheetScoped(name) || HyperlinkLookup.IsScopedTo(name, SelectionRange().Worksheet));
	}

	internal override string SelectionLabel()
	{
		if (this.HasNoCellSelection())
		{
			return GetViewModel().GetDescription();
		}
		if (this.HasPendingAction())
		{
			// With the size bit set, the last area is labelled by its size: 4 whole rows give
			// "4R", 2 whole columns give "2C", and any other 3 by 2 block gives "3R x 2C".
			if (this.HasRemoveFlag())
			{
				Range2 area = SelectionAddresses().Last();
				int rows = area.RowCount();
				int columns = area.ColumnCount();
				bool entireColumns = area.IsEntireColumns();
				bool entireRows = area.IsEntireRows();
				if (entireRows && !entireColumns)
				{
					return rows + "R";
				}
				if (entireColumns && !entireRows)
				{
					return columns + "C";
				}
				return rows + "R x " + columns + "C";
			}
			return HyperlinkLookup.FormatLabel(HyperlinkLookup.ToRange(Worksheet(), ActiveCellAddress().start));
		}
		if (this.HasShapeSelection())
		{
			return GetViewModel().GetDescription();
		}
		// Outside an edit, a visible name for the whole selection wins; for a merged selection the
		// name of its top-left cell is tried next, and the active cell's label is the fallback.
		IName name = SelectionRange().Name;
		if (this.IsNameVisible(name))
		{
			return HyperlinkLookup.FormatName(name);
		}
		if (SelectionRange().MergeCells)
		{
			name = SelectionRange()[0, 0].Name;
			if (this.IsNameVisible(name))
			{
				return HyperlinkLookup.FormatName(name);
			}
		}
		return HyperlinkLookup.FormatLabel(this.ActiveCell());
	}

	internal RangeGroup HeaderSelectionState()
	{
		return headerSelectionState;
	}

	internal RangeGroup SelectionState()
	{
		return selectionState;
	}

	/// <summary>
	/// The ranges the cell selection paints: the header selection while a window owner edits,
	/// else the worksheet selection.
	/// </summary>
	internal RangeGroup GetSelectionRanges()
	{
		return this.CurrentSelection();
	}

	/// <summary>
	/// The cell selection shows during a gesture, or in cell mode with no shapes selected.
	/// </summary>
	internal bool IsSelectionVisible()
	{
		return this.CanMoveSelection();
	}

	/// <summary>
	/// The selection is tinted only in the view that owns it.
	/// </summary>
	internal bool IsSelectionHighlighted()
	{
		return this.IsActiveViewSelected();
	}

	/// <summary>
	/// The ranges marked by a cut on this worksheet; empty when the cut range is on another sheet
	/// or nothing is cut.
	/// </summary>
	internal RangeGroup GetMarkedRanges()
	{
		if (markedRanges == null)
			markedRanges = new RangeGroup();
		// Cleared on every call so areas from an earlier cut do not remain.
		markedRanges.ResetSelection();
		IRange cut = ClipboardFormats.CutSourceRange;
		// The cut areas are shown only when the cut source is this same worksheet object.
		if (cut != null && object.ReferenceEquals(cut.Worksheet, this.Worksheet()))
		{
			for (int i = 0; i < cut.AreaCount; i++)
				markedRanges.PushArea(HyperlinkLookup.ToCellRange(cut.Areas[i]));
		}
		return markedRanges;
	}

	/// <summary>
	/// In high contrast the selection is drawn as a frame, not a tint, and framed ranges are drawn
	/// wider.
	/// </summary>
	internal bool UsesOutlineSelection()
	{
		return System.Windows.Forms.SystemInformation.HighContrast;
	}

	internal bool UsesWideSelection()
	{
		return System.Windows.Forms.SystemInformation.HighContrast;
	}

	internal ShapeToolBase GetViewModel()
	{
		return viewModel;
	}

	internal IShapeRange ShapeSelection()
	{
		return WindowInfo().ShapeSelection;
	}

	internal bool IsColumnSplitFrozen()
	{
		return FrozenColumnSplit;
	}

	internal bool IsRowSplitFrozen()
	{
		return FrozenRowSplit;
	}

	internal IWorksheet Worksheet()
	{
		return this.SheetView().Worksheet();
	}

	internal Worksheet2 WorksheetView()
	{
		return (Worksheet2)Worksheet();
	}

	internal IWorksheetWindowInfo WindowInfo()
	{
		return this.SheetView().WindowInfo();
	}

	internal void TrackPaneAt(int x, int y)
	{
		// The tracked pane changes only under the lock. With frozen panes a point outside every
		// pane keeps the previous tracked pane; without freeze panes tracking is always cleared.
		this.AcquireLock();
		try
		{
			if (IsFreezePanes())
			{
				WorksheetPane pane = LayoutPanes().FindPaneAt(x, y, true, false);
				if (pane != null)
				{
					trackedPane = pane;
				}
			}
			else
			{
				trackedPane = null;
			}
		}
		finally
		{
			this.ReleaseLock();
		}
	}

	internal void ScrollToRevealCell(int x, int y, bool horizontal, bool vertical)
	{
		bool scrolled = false;
		// Scroll tracking is turned off for the steps and its earlier state is restored in
		// finally, even if a step throws.
		bool wasTracking = Scroller().IsTrackingActive();
		Scroller().SetTrackingActive(false);
		try
		{
			// Moves at most one step per axis per call when the point is beyond the left, right,
			// top or bottom of the pane's visible bounds, so repeated calls during a drag scroll
			// gradually.
			if (horizontal && this.FindFrozenPane() != null)
			{
				CellBounds bounds = this.FindFrozenPane().Viewport().VisibleBounds();
				if (x < bounds.Left())
				{
					scrolled |= Scroller().TryScrollStep(false, ScrollHandler.ScrollDirection.Decrement, false, 1);
				}
				else if (x > bounds.Right())
				{
					scrolled |= Scroller().TryScrollStep(false, ScrollHandler.ScrollDirection.Increment, false, 1);
				}
			}
			if (vertical && this.FindSplitPane() != null)
			{
				CellBounds bounds = this.FindSplitPane().Viewport().VisibleBounds();
				if (y < bounds.Top())
				{
					scrolled |= Scroller().TryScrollStep(true, ScrollHandler.ScrollDirection.Decrement, false, 1);
				}
				else if (y > bounds.Bottom())
				{
					scrolled |= Scroller().TryScrollStep(true, ScrollHandler.ScrollDirection.Increment, false, 1);
				}
			}
		}
		finally
		{
			Scroller().SetTrackingActive(wasTracking);
		}
		// Repaints only when some step actually scrolled.
		if (scrolled)
		{
			base.Invalidate(UpdateFlags.Invalidate);
		}
	}

	internal void ClearTrackedPane()
	{
		trackedPane = null;
	}

	internal override void OnUiElementChanged(ElementChangeArgs e)
	{
		// Order matters: layout first so panes are current, then the worksheet selection, then the
		// view model's own selection; the argument is not read, so SelectRange passes null.
		LayoutPanes();
		this.EnsureSelection();
		GetViewModel().EnsureSelection();
	}

	internal WorksheetPane.PaneList LayoutPanes()
	{
		// Without a pending layout only the row-header width is checked, at the else branch below.
		if (State().IsLayoutPending())
		{
			TextMetrics metrics = this.AcquireMetrics();
			try
			{
				Worksheet2 sheet = WorksheetView();
				IWorksheetWindowInfo window = WindowInfo();
				int paneCount = window.Panes.Count;
				// Pane count follows the window; the switch below gives indices 0 to 3 their own
				// rectangles, and any other index falls to the default case.
				this.Panes().SetCount(paneCount);
				FreezePanes = window.FreezePanes;
				bool showRowHeaders = window.DisplayHeadings;
				// Column headers and column outlines use the same window switches as the row ones.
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
				int secondLeft = 0;
				int secondTop = 0;
				int splitGap = 1;
				int splitBarSize = 6;
				int frozenWidth = 0;
				int frozenHeight = 0;
				// Frozen panes measure the frozen rows and columns in pixels; for example
				// ScrollColumn 2 and SplitColumns 3 measure columns 2 to 4, starting no earlier
				// than the sheet view's first column.
				if (FreezePanes)
				{
					IPane firstPane = window.Panes[0];
					int splitColumns = window.SplitColumns;
					int splitRows = window.SplitRows;
					FrozenColumnSplit = splitColumns > 0;
					if (FrozenColumnSplit)
					{
						int firstColumn = this.SheetView().FirstColumn();
						int scrollColumn = firstPane.ScrollColumn;
						int startColumn = Math.Max(firstColumn, scrollColumn);
						int endColumn = scrollColumn + splitColumns - 1;
						frozenWidth = sheet.GetColumnsWidthPixels(metrics, startColumn, endColumn);
					}
					FrozenRowSplit = splitRows > 0;
					if (FrozenRowSplit)
					{
						int firstRow = this.SheetView().FirstRow();
						int scrollRow = firstPane.ScrollRow;
						int startRow = Math.Max(firstRow, scrollRow);
						int endRow = scrollRow + splitRows - 1;
						frozenHeight = sheet.GetRowsHeightPixels(metrics, startRow, endRow);
					}
				}
				else
				{
					// A movable split stores positions in points, converted here to pixels;
					// SplitHorizontal gives the width of the first column of panes and
					// SplitVertical the height of the first row of panes.
					double splitHorizontal = window.SplitHorizontal;
					double splitVertical = window.SplitVertical;
					FrozenColumnSplit = splitHorizontal > 0d;
					if (FrozenColumnSplit)
					{
						frozenWidth = metrics.PointsToPixelsX(splitHorizontal);
					}
					FrozenRowSplit = splitVertical > 0d;
					if (FrozenRowSplit)
					{
						frozenHeight = metrics.PointsToPixelsY(splitVertical);
					}
				}
				// Uses headerRow from the previous pass; if this pass finds a different largest
				// row, SetMaxHeaderRow at the end corrects the width.
				rowHeaderWidth = showRowHeaders ? metrics.GetNumberWidth(headerRow) : 0;
				int columnHeaderHeight = showColumnHeaders ? metrics.LabelWidth() : 0;
				int outlineStep = ColorIndexes.GetSpacingTen(metrics);
				int outlinePadding = ColorIndexes.GetSpacingOne(metrics);
				int rowOutlineWidth = 0;
				if (showRowOutline)
				{
					// Outline bands take space only with more than one level; with 3 levels the
					// width is 3 outline steps plus 2 paddings, and with 0 or 1 level it stays 0.
					int levels = sheet.RowOutlineLevelCount();
					if (levels > 1)
					{
						rowOutlineWidth = outlineStep * levels + outlinePadding * 2;
					}
				}
				int columnOutlineHeight = 0;
				if (showColumnOutline)
				{
					int levels = sheet.ColumnOutlineLevelCount();
					if (levels > 1)
					{
						columnOutlineHeight = outlineStep * levels + outlinePadding * 2;
					}
				}
				// The row outline band is left of the row headers and the column outline band
				// above the column headers, so cell content starts after them.
				int contentLeft = clientLeft + rowOutlineWidth;
				int contentTop = clientTop + columnOutlineHeight;
				if (FrozenColumnSplit)
				{
					// For example, with contentLeft 20, rowHeaderWidth 30 and frozenWidth 100,
					// splitX and secondLeft are both 150 for frozen panes; for a movable split
					// splitX becomes 151 and secondLeft 156, leaving room for the bar.
					splitX = secondLeft = contentLeft + rowHeaderWidth + frozenWidth;
					if (!FreezePanes)
					{
						splitX += splitGap;
						secondLeft += splitBarSize;
					}
				}
				if (FrozenRowSplit)
				{
					splitY = secondTop = contentTop + columnHeaderHeight + frozenHeight;
					if (!FreezePanes)
					{
						splitY += splitGap;
						secondTop += splitBarSize;
					}
				}
				// UI elements get the split lines before the panes are placed.
				UiElements().SetSplits(FrozenColumnSplit, FrozenRowSplit, splitX, splitY);
				int maxRow = 0;
				for (int paneIndex = 0; paneIndex < paneCount; paneIndex++)
				{
					bool paneRowHeaders = showRowHeaders;
					bool paneColumnHeaders = showColumnHeaders;
					bool paneRowOutline = showRowOutline;
					bool paneColumnOutline = showColumnOutline;
					int left;
					int top;
					int width;
					int height;
					// Pane 0 is top-left. Pane 1 is right of a column split, or below a row split
					// when there is no column split; pane 2 is bottom-left and pane 3
					// bottom-right. Headers and outlines are turned off on panes that do not touch
					// the left or top edge.
					switch (paneIndex)
					{
					case 1:
						if (FrozenColumnSplit)
						{
							left = secondLeft;
							top = clientTop;
							width = clientRight - left;
							if (FrozenRowSplit)
							{
								height = splitY - top;
							}
							else
							{
								height = clientHeight;
							}
							paneRowHeaders = false;
							paneRowOutline = false;
						}
						else
						{
							left = clientLeft;
							top = secondTop;
							width = clientWidth;
							height = clientBottom - top;
							paneColumnHeaders = false;
							paneColumnOutline = false;
						}
						break;
					case 2:
						left = clientLeft;
						top = secondTop;
						width = splitX - left;
						height = clientBottom - top;
						paneColumnHeaders = false;
						paneColumnOutline = false;
						break;
					case 3:
						left = secondLeft;
						top = secondTop;
						width = clientRight - left;
						height = clientBottom - top;
						paneRowHeaders = paneColumnHeaders = false;
						paneRowOutline = paneColumnOutline = false;
						break;
					default:
						left = clientLeft;
						top = clientTop;
						if (FrozenColumnSplit)
						{
							width = splitX - left;
						}
						else
						{
							width = clientWidth;
						}
						if (FrozenRowSplit)
						{
							height = splitY - top;
						}
						else
						{
							height = clientHeight;
						}
						break;
					}
					left = this.ToClientX(left);
					top = this.ToClientY(top);
					width = WorkbookHelpers.Clamp(0, width, clientWidth);
					height = WorkbookHelpers.Clamp(0, height, clientHeight);
					WorksheetPane pane = this.Panes()[paneIndex];
					CellBounds bounds = new CellBounds(left, top, width, height);
					pane.SetRange(paneIndex, bounds, paneRowHeaders ? rowHeaderWidth : 0, paneColumnHeaders ? columnHeaderHeight : 0, paneRowOutline ? rowOutlineWidth : 0, paneColumnOutline ? columnOutlineHeight : 0);
					// Only panes with row headers count toward maxRow, because the header width
					// must fit the largest row number they show.
					if (paneRowHeaders)
					{
						pane.RefreshVisibleRange();
						int lastRow = pane.GetVisibleRange().LastRow();
						if (lastRow > maxRow)
						{
							maxRow = lastRow;
						}
					}
				}
				// The layout flag is cleared before SetMaxHeaderRow, which stores the new row
				// first and sets the flag again only when the header width must change, so its
				// nested LayoutPanes call measures with the new row.
				State().Clear(StyleFlags.Layout);
				if (maxRow != headerRow)
				{
					this.SetMaxHeaderRow(maxRow);
				}
			}
			finally
			{
				this.ReleaseMetrics();
			}
		}
		else
		{
			this.UpdateHeaderWidth();
		}
		return this.Panes();
	}

	/// <summary>
	/// The lock is held only when a layout pass is due. Otherwise the row-header width follows the
	/// rows in view, as in LayoutPanes (a scroll lays nothing out).
	/// </summary>
	internal WorksheetPane.PaneList GetLayoutPanes()
	{
		if (State().IsLayoutPending())
		{
			// The lock covers only the layout pass.
			this.AcquireLock();
			try
			{
				LayoutPanes();
			}
			finally
			{
				this.ReleaseLock();
			}
		}
		else
		{
			this.UpdateHeaderWidth();
		}
		return panes;
	}

	internal RangeGroup EnsureHeaderSelection()
	{
		// An empty header selection is seeded with the active cell as both the current area and
		// the whole selection.
		if (!headerSelectionState.HasSelection())
		{
			Range2 cell = HyperlinkLookup.ToCellRange(this.ActiveCell());
			headerSelectionState.SetCurrentArea(cell);
			headerSelectionState.ReplaceSelection(cell);
		}
		return headerSelectionState;
	}

	internal RangeGroup EnsureSelection()
	{
		bool captured = false;
		// The window selection is copied only while no edit is in progress, so a drag in progress
		// is not overwritten; the pending flag is cleared in both cases.
		if (State().IsSelectionPending())
		{
			if (!this.HasPendingAction())
			{
				captured = true;
				selectionState.ActiveCellAreaIndex(this.SheetView().ActiveAreaIndex());
				selectionState.CaptureWindow(WindowInfo());
			}
			State().Clear(StyleFlags.Selection);
		}
		// The input-message popup is refreshed only after a copy from the window.
		if (captured)
		{
			this.UpdateValidationPopup(true);
		}
		return selectionState;
	}

	internal void UpdateValidationPopup(bool showPopup)
	{
		// Nothing changes during a modal state, not even hiding.
		if (Host().IsModal())
		{
			return;
		}
		bool shown = false;
		// The popup needs showPopup, a movable cell selection, an interactive control that shows
		// input messages, and a cell with validation whose input message is not empty.
		if (showPopup && CanMoveSelection() && Control().IsInteractive && Control().ShowsInputMessages())
		{
			Range2 address = ActiveCellAddress();
			IRange cell = Worksheet().Cells[address.Row(), address.Column()];
			if (cell.HasValidation)
			{
				IValidation validation = cell.Validation;
				if (validation.ShowInputMessage)
				{
					string message = validation.InputMessage;
					if (message.Length > 0)
					{
						CellBounds bounds = LayoutPanes().FindPaneForKind(cell.Row, cell.Column, ListKind.Value1, true).GetVisibleRange().GetCellBounds(address, false);
						if (!bounds.IsEmpty())
						{
							string title = validation.InputTitle;
							// Centered below the cell: with left 100, right 160 and bottom 40 the
							// tip is placed at x 130, y 45.
							int x = (bounds.Left() + bounds.Right()) / 2;
							int y = bounds.Bottom() + 5;
							Control().ToolTipHost.Show(PriorityLevel.Value4, AnchorKind.Value0, title, message, x, y, 1000000, false);
							shown = true;
						}
					}
				}
			}
		}
		// Any case that did not show the popup hides a tip of this priority, so a stale message
		// does not stay after the cell changes.
		if (!shown)
		{
			Control().ToolTipHost.Hide(PriorityLevel.Value4);
		}
	}

	internal void ResetSelectionState()
	{
		// Ends an edit; after this CurrentSelection copies from the window again when a selection
		// refresh is pending.
		selectionFlags = SelectionOptions.None;
		pasteOperation = PasteOperationKind.Value0;
	}

	internal override void ResetPanesLayout()
	{
		panes.ClearAllPanes();
	}

	internal int SnapRowFromPrevious(int index)
	{
		// Moving the start back one lets the forward search begin at index itself:
		// SnapRowFromPrevious(5) searches from 5. The FromNext pair does the same backward, so
		// SnapRowFromNext(5) also searches from 5.
		return this.SnapRowForward(index - 1);
	}

	internal int SnapColumnFromPrevious(int index)
	{
		return this.SnapColumnForward(index - 1);
	}

	internal int SnapRowFromNext(int index)
	{
		return this.SnapRowBackward(index + 1);
	}

	internal int SnapColumnFromNext(int index)
	{
		return this.SnapColumnBackward(index + 1);
	}

	internal int SnapRowForward(int index)
	{
		// Searches with FindNextInColumns from index + 1 up to the sheet view's LastColumn;
		// returns the found index, or the input when nothing is found.
		TextMetrics metrics = this.AcquireMetrics();
		try
		{
			Worksheet2 sheet = WorksheetView();
			int start = index + 1;
			int limit = this.SheetView().LastColumn();
			int found, span;
			if (ColorIndexes.FindNextInColumns(metrics, sheet, start, limit, out found, out span))
			{
				index = found;
			}
			return index;
		}
		finally
		{
			this.ReleaseMetrics();
		}
	}

	internal int SnapColumnForward(int index)
	{
		// Same as SnapRowForward but uses FindNextInRows up to the sheet view's LastRow.
		TextMetrics metrics = this.AcquireMetrics();
		try
		{
			Worksheet2 sheet = WorksheetView();
			int start = index + 1;
			int limit = this.SheetView().LastRow();
			int found, span;
			if (ColorIndexes.FindNextInRows(metrics, sheet, start, limit, out found, out span))
			{
				index = found;
			}
			return index;
		}
		finally
		{
			this.ReleaseMetrics();
		}
	}

	internal int SnapRowBackward(int index)
	{
		// Backward form: searches with FindPreviousInColumns from index - 1 down to the sheet
		// view's FirstColumn, and returns index when nothing is found.
		TextMetrics metrics = this.AcquireMetrics();
		try
		{
			Worksheet2 sheet = WorksheetView();
			int start = index - 1;
			int limit = this.SheetView().FirstColumn();
			int found, span;
			if (ColorIndexes.FindPreviousInColumns(metrics, sheet, start, limit, out found, out span))
			{
				index = found;
			}
			return index;
		}
		finally
		{
			this.ReleaseMetrics();
		}
	}

	internal int SnapColumnBackward(int index)
	{
		// Backward search with FindPreviousInRows from index - 1 down to the sheet view's
		// FirstRow.
		TextMetrics metrics = this.AcquireMetrics();
		try
		{
			Worksheet2 sheet = WorksheetView();
			int start = index - 1;
			int limit = this.SheetView().FirstRow();
			int found, span;
			if (ColorIndexes.FindPreviousInRows(metrics, sheet, start, limit, out found, out span))
			{
				index = found;
			}
			return index;
		}
		finally
		{
			this.ReleaseMetrics();
		}
	}

	internal void FinishSelection()
	{
		// Does nothing unless an edit is in progress. With a window owner attached the edited
		// header selection is not written to the window; the state is reset before the event so
		// handlers see no edit in progress, and the event is skipped while Events() reports
		// editing.
		if (this.HasPendingAction())
		{
			bool hasOwner = this.HasWindowOwner();
			if (!hasOwner)
			{
				this.CommitSelection(this.CurrentSelection(), true);
			}
			this.ResetSelectionState();
			if (!hasOwner && !Events().IsEditing)
			{
				Notifier().SelectionChanged();
			}
		}
	}

	private void CommitSelection(RangeGroup group, bool notify)
	{
		// Compares the window's current selection, active cell, area index and pane with those in
		// the group, and writes only what differs.
		IRange oldSelection = SelectionRange();
		IRange newSelection = HyperlinkLookup.ToRange(Worksheet(), group.Selection());
		IRange oldActiveCell = this.ActiveCell();
		IRange newActiveCell = HyperlinkLookup.ToRange(Worksheet(), group.CurrentArea().start);
		int oldAreaIndex = this.ActiveCellAreaIndex();
		int newAreaIndex = group.ActiveCellAreaIndex();
		int oldPaneIndex = this.ActivePaneIndex();
		int newPaneIndex = group.ActivePaneIndex();
		// With frozen panes the active pane is not changed by a selection.
		bool paneChanged = oldPaneIndex != newPaneIndex && !IsFreezePanes();
		if (paneChanged)
		{
			// Each window change is wrapped between PerformAction(Value21) and
			// PerformAction(Value20).
			Control().PerformAction(ActionKind.Value21);
			WindowInfo().Panes[newPaneIndex].Activate();
			Control().PerformAction(ActionKind.Value20);
			if (notify)
			{
				Control().PerformAction(ActionKind.Value16);
			}
			else
			{
				// Without notification, selectionState is copied again from the window after the
				// pane is activated.
				SelectionState().CaptureWindow(WindowInfo());
			}
		}
		bool selectionChanged = !oldSelection.Equals(newSelection) || !oldActiveCell.Equals(newActiveCell) || oldAreaIndex != newAreaIndex;
		if (selectionChanged | paneChanged)
		{
			// Only a changed selection with notify on is raised, and only then can CanSelectRange
			// refuse it; a refusal performs Value29 and leaves the window as it was.
			bool raise = notify & selectionChanged;
			if (!raise || Control().CanSelectRange(newSelection))
			{
				Control().PerformAction(ActionKind.Value21);
				((Worksheet2.RangeCache)WindowInfo()).ApplySelection(newSelection, newActiveCell, newAreaIndex, false);
				Control().PerformAction(ActionKind.Value20);
				if (raise)
				{
					Control().PerformAction(ActionKind.Value28);
				}
			}
			else
			{
				Control().PerformAction(ActionKind.Value29);
			}
		}
		else if (notify && this.HasShapeSelection())
		{
			Control().PerformAction(ActionKind.Value21);
			WindowInfo().SetSelection(null, true);
			Control().PerformAction(ActionKind.Value20);
			Control().PerformAction(ActionKind.Value31);
		}
	}

	internal override KeyHandlerBase GetViewport()
	{
		// A state from the view model takes precedence over the default handler made at
		// construction.
		KeyHandlerBase state = GetViewModel().ResolveDefaultState();
		if (state != null)
		{
			return state;
		}
		return defaultViewport;
	}

	internal override SheetToolBase FindElementHandler(InputEventArgs e)
	{
		// hitPane is replaced on every event, with null when the point is in no pane. The view
		// model is asked first, then the tools in the order line, rectangle, ellipse, default,
		// text; the first applicable one wins.
		hitPane = this.GetLayoutPanes().FindPaneAt(e.X(), e.Y(), false, false);
		if (hitPane != null)
		{
			SheetToolBase handler = GetViewModel().ResolveState(hitPane.GetRenderTarget(), e);
			if (handler != null)
			{
				return handler;
			}
			if (lineTool.IsApplicable(e))
			{
				return lineTool;
			}
			if (rectangleTool.IsApplicable(e))
			{
				return rectangleTool;
			}
			if (ellipseTool.IsApplicable(e))
			{
				return ellipseTool;
			}
			if (defaultTool.IsApplicable(e))
			{
				return defaultTool;
			}
			if (textTool.IsApplicable(e))
			{
				return textTool;
			}
		}
		return null;
	}

	internal Range2 ResolveCellAddress(Range2 range)
	{
		// Whole rows or whole columns are kept as given; other ranges pass through ExpandMerged
		// for this worksheet.
		bool entireColumns = this.SheetView().IsEntireColumns(range);
		bool entireRows = this.SheetView().IsEntireRows(range);
		if (!entireColumns && !entireRows)
		{
			range = HyperlinkLookup.ExpandMerged(Worksheet(), range);
		}
		return range;
	}

	internal override IRange GetSelectionRange(out bool entireRows, out bool entireColumns)
	{
		CellLayout layout = this.ActivePane().ResetVisibleRange();
		IRange cell = this.ActiveCell();
		// When the active cell is in the active pane's layout it is returned with the selection's
		// whole-row and whole-column flags; otherwise the cell at the layout's center is used.
		if (layout.Contains(cell))
		{
			IRange selection = SelectionRange();
			entireRows = selection.IsEntireRows;
			entireColumns = selection.IsEntireColumns;
		}
		else
		{
			int x = (layout.Left() + layout.Right()) / 2;
			int y = (layout.Top() + layout.Bottom()) / 2;
			Cell center = layout.CellAt(x, y);
			// The center cell is kept no earlier than the window's scroll row and column; for a
			// layout from 0 to 400 by 0 to 300 the point tested is (200, 150).
			center.Row(Math.Max(WindowInfo().ScrollRow, center.Row()));
			center.Column(Math.Max(WindowInfo().ScrollColumn, center.Column()));
			cell = HyperlinkLookup.ToRange(Worksheet(), center);
			entireRows = entireColumns = false;
		}
		return cell;
	}

	internal override IRange GetActiveCellRange()
	{
		CellLayout layout = this.ActivePane().ResetVisibleRange();
		Range2 range = default(Range2);
		layout.GetRange(ref range);
		return HyperlinkLookup.ToRange(Worksheet(), range);
	}

	internal bool IsRowVisible(int index)
	{
		// True only with frozen columns and an index no greater than LastVisibleColumn;
		// IsColumnVisible does the same with frozen rows and LastVisibleRow.
		return HasFrozenColumns() && index <= this.LastVisibleColumn();
	}

	internal bool IsColumnVisible(int index)
	{
		return HasFrozenRows() && index <= this.LastVisibleRow();
	}

	internal override void RestoreViewState(SheetWindowMap map, CellBounds bounds)
	{
		// After the base restore, every refresh kind is requested and all panes are marked fully
		// dirty, both deferred caches are emptied, capture is released, the window owner is synced
		// including its headers, and the text tool is reset.
		base.RestoreViewState(map, bounds);
		State().Set(ColorMask.Value1);
		ApplyRefreshFlags(StyleFlags.Layout | StyleFlags.Selection | StyleFlags.Scroll);
		this.RefreshPanes(DirtyFlags.All, DisplayFlags.All, ViewOptions.AllOptions);
		DeferredUpdates().Reset();
		DeferredUpdates().ResetShapes();
		Host().SetCaptured(false);
		this.SyncWindowOwner(true);
		this.Panes().InvalidateAll();
		this.DataSource().Reset();
	}

	internal override void ApplyRefreshFlags(StyleFlags kind)
	{
		// Flags only accumulate here: a pending layout also requests FullRepaint, a pending
		// selection SelectionVisual and a pending scroll ScrollVisual, whichever caller set them.
		RefreshTracker tracker = State();
		tracker.Set(kind);
		if (tracker.IsLayoutPending())
		{
			tracker.Set(StyleFlags.FullRepaint);
		}
		if (tracker.IsSelectionPending())
		{
			tracker.Set(StyleFlags.SelectionVisual);
		}
		if (tracker.IsScrollPending())
		{
			tracker.Set(StyleFlags.ScrollVisual);
		}
	}

	internal override void RefreshPanes(DirtyFlags dirty, DisplayFlags display, ViewOptions options)
	{
		// Each pane gets the same flags; the flags its state then reports decide which refresh
		// kinds are requested, with value changes counting only for panes whose render target has
		// a chart.
		for (int i = 0; i < panes.Count; i++)
		{
			WorksheetPane pane = panes[i];
			RenderState state = pane.GetViewInfo();
			state.SetAllFlags(dirty, display, options);
			if (state.HasDirtyFlags())
			{
				ApplyRefreshFlags(StyleFlags.Cells);
			}
			if (state.HasFormatFlags())
			{
				ApplyRefreshFlags(StyleFlags.Shapes | StyleFlags.ScrollVisual);
			}
			if (state.HasValueFlags() && pane.GetRenderTarget().HasChart())
			{
				ApplyRefreshFlags(StyleFlags.Shapes);
			}
		}
	}

	internal override void ClearPendingState()
	{
		// Clears the tracker, then requests layout and headers again and marks every pane's
		// content dirty.
		State().Reset();
		ApplyRefreshFlags(StyleFlags.Layout | StyleFlags.Headers);
		this.RefreshPanes(DirtyFlags.All, DisplayFlags.Flag2, ViewOptions.Value0);
	}

	internal override void ApplyPaneChanges()
	{
		// Panes with form controls get their format flags set, and panes with charts their value
		// flags, so both are redrawn as shapes.
		for (int i = 0; i < panes.Count; i++)
		{
			WorksheetPane pane = panes[i];
			ShapeBase.ShapeCommand target = pane.GetRenderTarget();
			if (target.HasFormControl())
			{
				pane.GetViewInfo().SetFormatFlags(DisplayFlags.Flag0);
				ApplyRefreshFlags(StyleFlags.Shapes);
			}
			if (target.HasChart())
			{
				pane.GetViewInfo().SetValueFlags(ViewOptions.Combined755);
				ApplyRefreshFlags(StyleFlags.Shapes);
			}
		}
	}

	internal override void ApplyWorksheetDefaults()
	{
		WorksheetView().SetRecalcPending(false);
	}

	internal override void RefreshFormulaCells()
	{
		// Skipped while the tracker reports history; formulas shown as text need no refresh, and
		// the renderer is disposed by using even if a refresh throws.
		if (State().HasHistory())
		{
			return;
		}
		int count = panes.Count;
		if (count > 0 && !WindowInfo().DisplayFormulas)
		{
			using (ShapeRenderer renderer = GraphicsProvider().CreateRenderer())
			{
				for (int i = 0; i < count; i++)
				{
					PaneModel model = panes[i].Viewport();
					if (model.Refresh(renderer))
					{
						model.State().SetDirtyFlags(DirtyFlags.Content);
						ApplyRefreshFlags(StyleFlags.Cells);
					}
				}
			}
		}
	}

	internal override void UpdateDirtyCells()
	{
		if (State().HasHistory())
		{
			return;
		}
		CellCache layer = DeferredUpdates();
		// The cell cache is batched around the pane checks; a pane with dirty cells gets its
		// content marked dirty.
		layer.BeginBatch();
		for (int i = 0; i < panes.Count; i++)
		{
			PaneModel model = panes[i].Viewport();
			if (model.HasDirtyCells())
			{
				model.State().SetDirtyFlags(DirtyFlags.Content);
				ApplyRefreshFlags(StyleFlags.Cells);
			}
		}
		layer.EndBatch();
	}

	internal override void UpdateRegion(int row, int column, int lastRow, int lastColumn, bool force, bool updateRows)
	{
		if (State().HasHistory())
		{
			return;
		}
		CellCache layer = DeferredUpdates();
		for (int i = 0; i < panes.Count; i++)
		{
			// The range is rebuilt for every pane because Clip changes it by ref to that pane's
			// visible area.
			Range2 range = new Range2(row, column, lastRow, lastColumn);
			PaneModel model = panes[i].Viewport();
			model.Clipping().Clip(ref range);
			CellLayout layout = model.Layout();
			// When the clipped cells were invalidated the pane's content is marked dirty;
			// otherwise, if updateRows is set, only its rows are invalidated in the cache.
			if (layout.InvalidateRange(layer, range.Row(), range.Column(), range.LastRow(), range.LastColumn(), force))
			{
				model.State().SetDirtyFlags(DirtyFlags.Content);
				ApplyRefreshFlags(StyleFlags.Cells);
			}
			else if (updateRows)
			{
				layout.InvalidateRows(layer, range.Row(), range.LastRow());
			}
		}
	}

	internal override bool TryHitTest(int x, int y, out bool rowsChanged)
	{
		bool hit = false;
		rowsChanged = false;
		for (int i = 0; i < panes.Count; i++)
		{
			PaneModel model = panes[i].Viewport();
			// Panes with a column anchor are skipped. The first outline toggle that succeeds stops
			// the search, and rowsChanged reports only whether rows are frozen.
			if (!model.State().HasColumnAnchor())
			{
				CellLayout layout = model.Layout();
				if (layout.HitTestOutline(x, y))
				{
					TextMetrics metrics = this.AcquireMetrics();
					try
					{
						if (layout.ToggleOutline(metrics))
						{
							hit = true;
							rowsChanged = HasFrozenRows();
							break;
						}
					}
					finally
					{
						this.ReleaseMetrics();
					}
				}
			}
		}
		if (hit)
		{
			// A toggle changes row or column sizes, so every pane is marked fully dirty and a full
			// repaint is requested.
			for (int i = 0; i < panes.Count; i++)
			{
				PaneModel model = panes[i].Viewport();
				DirtyFlags dirty = DirtyFlags.All;
				DisplayFlags display = DisplayFlags.Flag2;
				ViewOptions options = ViewOptions.Value0;
				model.State().SetAllFlags(dirty, display, options);
			}
			ApplyRefreshFlags(StyleFlags.FullRepaint);
		}
		return hit;
	}

	internal override void RefreshOnActivate()
	{
		// Activation shows the input message only when the host has focus.
		if (!Host().HasFocus())
		{
			return;
		}
		this.UpdateValidationPopup(true);
	}

	internal override void RefreshWithoutScroll()
	{
		// Hides the input-message popup without showing a new one.
		this.UpdateValidationPopup(false);
	}

	internal override void HandleElementEvent(ElementChangeArgs e)
	{
		StepMode mode = e.Mode();
		// For Value1 events the renderer is registered with the panes and UI elements before the
		// event is passed on, so both receive it.
		if (mode == StepMode.Value1)
		{
			ShapeRenderer renderer = e.Renderer();
			this.Panes().AddUIElement(renderer);
			UiElements().AddRenderer(renderer);
		}
		this.Panes().HandleCommand(e);
		UiElements().HandleEvent(e);
	}

	internal override IRange GetRangeAt(int x, int y)
	{
		// Headers and outlines are included in the hit test; the cell under the point is adjusted
		// by SyncScrollPosition and returned as a range, or null outside every pane.
		WorksheetPane pane = LayoutPanes().FindPaneAt(x, y, true, true);
		if (pane != null)
		{
			Cell cell = pane.GetVisibleRange().CellAt(x, y);
			Range2 range = new Range2(cell.Row(), cell.Column());
			pane.SyncScrollPosition(ref range, x, y);
			return HyperlinkLookup.ToRange(Worksheet(), range);
		}
		return null;
	}

	internal override void ConvertPointToCell(double x, double y, out double row, out double column, PaneRegion region)
	{
		WorksheetPane pane;
		bool includeHeaders, includeOutline;
		this.ResolvePaneRegion(region, out pane, out includeHeaders, out includeOutline);
		TextMetrics metrics = this.AcquireMetrics();
		try
		{
			int pointX = (int)x;
			int pointY = (int)y;
			Worksheet2 sheet = WorksheetView();
			CellLayout layout = pane.GetVisibleRange();
			int topRow = layout.TopRow();
			int leftColumn = layout.LeftColumn();
			// Row and column are fractional positions from the pane's top row and left column, so
			// a point halfway into a cell gives a value with a fraction.
			row = metrics.GetBottomEdgeOffset(sheet, topRow, y - layout.Top());
			column = metrics.GetRightEdgeOffset(sheet, leftColumn, x - layout.Left());
			if (includeHeaders)
			{
				bool inRowHeader, inColumnHeader, inCorner;
				pane.GetDrawFlags(pointX, pointY, out inRowHeader, out inColumnHeader, out inCorner);
				// With headers included, the corner or a header replaces the value on that axis
				// with -1; for example a point in the corner header gives row -1 and column -1.
				if (inCorner | inRowHeader)
				{
					column = -1d;
				}
				if (inCorner | inColumnHeader)
				{
					row = -1d;
				}
			}
			if (includeOutline)
			{
				bool inRowOutline, inRowOutlineHeader, inColumnOutline, inColumnOutlineHeader, inOutlineCorner;
				pane.GetEdgeFlags(pointX, pointY, out inRowOutline, out inRowOutlineHeader, out inColumnOutline, out inColumnOutlineHeader, out inOutlineCorner);
				// With outlines included, the outline bands replace values with -2, or -1 for an
				// outline header band, after the header check, so outline codes win.
				if (inOutlineCorner | inRowOutline | inRowOutlineHeader)
				{
					column = -2d;
				}
				else if (inColumnOutlineHeader)
				{
					column = -1d;
				}
				if (inOutlineCorner | inColumnOutline | inColumnOutlineHeader)
				{
					row = -2d;
				}
				else if (inRowOutlineHeader)
				{
					row = -1d;
				}
			}
		}
		finally
		{
			this.ReleaseMetrics();
		}
	}

	internal override void ConvertCellToPoint(double row, double column, out double x, out double y, PaneRegion region)
	{
		WorksheetPane pane;
		bool includeHeaders, includeOutline;
		this.ResolvePaneRegion(region, out pane, out includeHeaders, out includeOutline);
		// The inverse of ConvertPointToCell: -1 and -2 are accepted only when the region includes
		// headers or outlines, and all other values are checked by ValidateRow and ValidateColumn
		// first.
		bool rowInHeader = includeHeaders && row == -1d;
		bool columnInHeader = includeHeaders && column == -1d;
		bool rowInOutline = includeOutline && row == -2d;
		bool columnInOutline = includeOutline && column == -2d;
		if (!rowInHeader && !rowInOutline)
		{
			MetricsProvider.ValidateRow((int)row);
		}
		if (!columnInHeader && !columnInOutline)
		{
			MetricsProvider.ValidateColumn((int)column);
		}
		TextMetrics metrics = this.AcquireMetrics();
		try
		{
			Worksheet2 sheet = WorksheetView();
			CellLayout layout = pane.GetVisibleRange();
			PageLayout headers = pane.GetScrollInfo();
			OutlineBand outline = pane.GetLayoutInfo();
			if (rowInHeader)
			{
				// Asking for a header or outline the pane does not show throws
				// InvalidOperationException instead of returning a position.
				if (!headers.HasSpan())
				{
					throw new InvalidOperationException("Column header must be visible.");
				}
				y = headers.GetTop();
			}
			else if (rowInOutline)
			{
				if (!outline.HasHeight())
				{
					throw new InvalidOperationException("Column outline must be visible.");
				}
				y = outline.GetTop();
			}
			else
			{
				int topRow = layout.TopRow();
				y = metrics.GetHorizontalOffset(sheet, topRow, row) + layout.Top();
			}
			if (columnInHeader)
			{
				if (!headers.HasTrailing())
				{
					throw new InvalidOperationException("Row header must be visible.");
				}
				x = headers.GetLeft();
				return;
			}
			if (columnInOutline)
			{
				if (!outline.HasWidth())
				{
					throw new InvalidOperationException("Row outline must be visible.");
				}
				x = outline.GetLeft();
				return;
			}
			int leftColumn = layout.LeftColumn();
			x = metrics.GetVerticalOffset(sheet, leftColumn, column) + layout.Left();
		}
		finally
		{
			this.ReleaseMetrics();
		}
	}

	internal bool ApplySelectionRange(Range2 first, Range2 last, PasteOperationKind kind, SelectionOptions flags, UpdateFlags update)
	{
		// The kind and flags are stored before any change, so HasPendingAction and the flag tests
		// already hold while this runs.
		pasteOperation = kind;
		selectionFlags = flags;
		first.Normalize();
		last.Normalize();
		// Both ranges are normalized and clamped to the sheet view before use.
		first = this.SheetView().ClampRange(first);
		last = this.SheetView().ClampRange(last);
		bool changed;
		switch (kind)
		{
		// Value2 appends first as a new area and makes last the current area of that area.
		case PasteOperationKind.Value2:
			first = this.ResolveCellAddress(first);
			last = this.ResolveCellAddress(last);
			this.CurrentSelection().PushArea(first);
			this.CurrentSelection().SetCurrentArea(last);
			this.CurrentSelection().ActiveCellAreaIndex(this.CurrentSelection().AreaCount() - 1);
			changed = true;
			break;
		// Value1 and any kind not listed replace the whole selection with first and make area 0
		// active.
		case PasteOperationKind.Value1:
		default:
			first = this.ResolveCellAddress(first);
			last = this.ResolveCellAddress(last);
			changed = this.CurrentSelection().ReplaceSelection(first);
			changed |= this.CurrentSelection().SetCurrentArea(last);
			this.CurrentSelection().ActiveCellAreaIndex(0);
			break;
		// Value3 grows first to include the current area and updates the current area; Value4
		// grows it to include the last area and updates that area; Value5 only moves the current
		// area to last.
		case PasteOperationKind.Value3:
			first.ExpandToInclude(ActiveCellAddress());
			first = this.ResolveCellAddress(first);
			changed = this.CurrentSelection().UpdateCurrentArea(first);
			break;
		case PasteOperationKind.Value4:
			first.ExpandToInclude(SelectionAddresses().Last());
			first = this.ResolveCellAddress(first);
			changed = this.CurrentSelection().UpdateLastArea(first);
			break;
		case PasteOperationKind.Value5:
			last = this.ResolveCellAddress(last);
			changed = this.CurrentSelection().SetCurrentArea(last);
			break;
		}
		// Pending view model selection changes also count as a change.
		changed |= ViewSelection().Flush(true);
		bool moved = changed && HasMoveFlag();
		bool extend = this.HasExtendFlag();
		bool add = this.HasAddFlag();
		if (moved | extend | add)
		{
			int row = last.Row();
			int column = last.Column();
			// When a resize covers whole columns and rows are not locked, the scroll keeps the
			// current area's row; whole rows keep its column in the same way.
			if (kind == PasteOperationKind.Value3 || kind == PasteOperationKind.Value4)
			{
				bool keepRow = !this.SheetView().RowsLocked() && this.SheetView().IsEntireColumns(first);
				bool keepColumn = !this.SheetView().ColumnsLocked() && this.SheetView().IsEntireRows(first);
				if (keepRow)
				{
					row = this.CurrentSelection().CurrentArea().Row();
				}
				if (keepColumn)
				{
					column = this.CurrentSelection().CurrentArea().Column();
				}
			}
			// With the add flag the far corner of first is scrolled to first, then the target
			// cell, so the target is the one left in view.
			if (add)
			{
				this.ScrollToCellAt(first.LastRow(), first.LastColumn(), UpdateFlags.None);
			}
			this.ScrollToCellAt(row, column, UpdateFlags.None);
		}
		if (changed)
		{
			this.RefreshViewport(update);
		}
		return changed;
	}

	internal void SelectRange(IRange range, PasteOperationKind kind)
	{
		// Brings layout and both selections up to date before editing.
		this.OnUiElementChanged(null);
		CellSpanList spans = new CellSpanList(1);
		HyperlinkLookup.AddAreas(range, spans);
		this.SelectSpans(spans, kind);
	}

	private void SelectSpans(CellSpanList spans, PasteOperationKind kind)
	{
		// With Value1 the first span replaces the selection and each later span is appended as
		// Value2; only the last span gets scroll flags and repaint with notification. Three spans
		// give replace, add, add, with scrolling only on the third.
		bool additive = kind == PasteOperationKind.Value1;
		int count = spans.Count();
		if (count > 0)
		{
			for (int i = 0; i < count; i++)
			{
				Range2 area = spans[i];
				bool isFirst = i == 0;
				bool isLast = i == count - 1;
				if (additive && !isFirst)
				{
					kind = PasteOperationKind.Value2;
				}
				SelectionOptions flags;
				UpdateFlags update;
				if (isLast)
				{
					if (kind == PasteOperationKind.Value1 || kind == PasteOperationKind.Value2)
					{
						flags = SelectionOptions.ScrollToArea;
					}
					else
					{
						flags = SelectionOptions.Scroll;
					}
					update = UpdateFlags.Invalidate | UpdateFlags.Notify;
				}
				else
				{
					flags = SelectionOptions.None;
					update = UpdateFlags.None;
				}
				this.SelectAddress(area, kind, flags, update);
			}
			this.FinishSelection();
		}
	}

	internal bool SelectAddress(Range2 area, PasteOperationKind kind, SelectionOptions flags, UpdateFlags update)
	{
		// The area's top-left cell becomes the active cell, after the sheet view clamps both.
		Range2 activeCell = new Range2(area.Row(), area.Column());
		this.SheetView().ClampActiveCell(ref area, ref activeCell);
		return this.ApplySelectionRange(area, activeCell, kind, flags, update);
	}

	internal bool SelectAddressWithLock(Range2 area, PasteOperationKind kind, SelectionOptions flags, UpdateFlags update)
	{
		this.AcquireLock();
		try
		{
			return this.SelectAddress(area, kind, flags, update);
		}
		finally
		{
			this.ReleaseLock();
		}
	}

	internal void ScrollToActiveCell(UpdateFlags update)
	{
		this.ScrollToRange(this.ActiveCell(), update);
	}

	internal void ScrollToRange(IRange range, UpdateFlags update)
	{
		this.ScrollToCellAt(range.Row, range.Column, update);
	}

	internal void ScrollToCellAt(int row, int column, UpdateFlags update)
	{
		// No scrolling while the control is updating.
		if (Control().IsUpdating())
		{
			return;
		}
		bool scrolled = false;
		bool wasTracking = Scroller().IsTrackingActive();
		Scroller().SetTrackingActive(false);
		try
		{
			WorksheetPane pane = LayoutPanes().FindPaneForKind(row, column, ListKind.Value1, true);
			CellLayout layout = pane.GetVisibleRange();
			int firstRow = layout.FirstFullRow();
			// A FirstFullRow of -1 means no row is fully shown, so one page step back is taken and
			// the layout read again.
			if (firstRow == -1)
			{
				scrolled = PageScroller().TryScrollStep(true, ScrollHandler.ScrollDirection.Decrement, true, 1);
				layout = pane.GetVisibleRange();
				firstRow = layout.FirstFullRow();
			}
			// A row above the view scrolls up by the difference: row 3 with first full row 10
			// takes 7 steps.
			if (row < firstRow)
			{
				int steps = firstRow - row;
				scrolled |= Scroller().TryScrollStep(true, ScrollHandler.ScrollDirection.Decrement, false, steps);
			}
			else
			{
				int lastRow = layout.LastFullRow();
				if (row > lastRow)
				{
					TextMetrics metrics = this.AcquireMetrics();
					try
					{
						// A row below the view scrolls down until TopRowFor's top row is reached,
						// which makes the row fully visible.
						int steps = layout.TopRowFor(metrics, row) - firstRow;
						if (steps > 0)
						{
							scrolled |= Scroller().TryScrollStep(true, ScrollHandler.ScrollDirection.Increment, false, steps);
						}
					}
					finally
					{
						this.ReleaseMetrics();
					}
				}
			}
			// Columns follow the same rules as rows.
			int firstColumn = layout.FirstFullColumn();
			if (firstColumn == -1)
			{
				scrolled = PageScroller().TryScrollStep(false, ScrollHandler.ScrollDirection.Decrement, true, 1);
				layout = pane.GetVisibleRange();
				firstColumn = layout.FirstFullColumn();
			}
			if (column < firstColumn)
			{
				int steps = firstColumn - column;
				scrolled |= Scroller().TryScrollStep(false, ScrollHandler.ScrollDirection.Decrement, false, steps);
			}
			else
			{
				int lastColumn = layout.LastFullColumn();
				if (column > lastColumn)
				{
					TextMetrics metrics = this.AcquireMetrics();
					try
					{
						int steps = layout.LeftColumnFor(metrics, column) - firstColumn;
						if (steps > 0)
						{
							scrolled |= Scroller().TryScrollStep(false, ScrollHandler.ScrollDirection.Increment, false, steps);
						}
					}
					finally
					{
						this.ReleaseMetrics();
					}
				}
			}
		}
		finally
		{
			Scroller().SetTrackingActive(wasTracking);
		}
		if (scrolled)
		{
			base.Invalidate(update);
		}
	}

	internal void ScrollShapeIntoView(IShape shape, UpdateFlags update)
	{
		// The bottom-right cell is scrolled to last, so it stays visible when the shape is larger
		// than the pane.
		this.ScrollToRange(shape.TopLeftCell, update);
		this.ScrollToRange(shape.BottomRightCell, update);
	}

	internal void RefreshViewport(UpdateFlags update)
	{
		// Header state of the window owner is synced only for Value1 edits.
		this.SyncWindowOwner(pasteOperation == PasteOperationKind.Value1);
		Notifier().SelectionChanged();
		base.Invalidate(update, StyleFlags.SelectionVisual | StyleFlags.ScrollVisual);
		this.UpdateValidationPopup(true);
	}

	private IRange UsedRange()
	{
		return Worksheet().UsedRange;
	}

	private void UpdateHeaderWidth()
	{
		// The lock is taken only when a pane needs its visible range refreshed or the header row
		// changes, and released only if it was taken.
		bool locked = false;
		try
		{
			int maxRow = 0;
			for (int i = 0; i < panes.Count; i++)
			{
				WorksheetPane pane = panes[i];
				// Only panes that show row headers count toward the largest visible row.
				if (pane.GetScrollInfo().HasTrailing())
				{
					if (pane.GetViewInfo().HasColumnAnchor())
					{
						if (!locked)
						{
							this.AcquireLock();
							locked = true;
						}
						pane.RefreshVisibleRange();
					}
					int lastRow = pane.GetVisibleRange().LastRow();
					if (lastRow > maxRow)
					{
						maxRow = lastRow;
					}
				}
			}
			if (maxRow != headerRow)
			{
				if (!locked)
				{
					this.AcquireLock();
					locked = true;
				}
				this.SetMaxHeaderRow(maxRow);
			}
		}
		finally
		{
			if (locked)
			{
				this.ReleaseLock();
			}
		}
	}

	private void SetMaxHeaderRow(int row)
	{
		// The new row is stored before any nested layout so that layout measures the header for
		// it.
		headerRow = row;
		((Worksheet2.RangeCache)WindowInfo()).SetColumnSpanHint(row);
		TextMetrics metrics = this.AcquireMetrics();
		try
		{
			// A new layout is forced only when the header width for the new row differs from the
			// current one; every pane is then marked fully dirty and its header cache reset first.
			if (rowHeaderWidth != metrics.GetNumberWidth(row))
			{
				State().Set(StyleFlags.Layout);
				State().Reset();
				for (int i = 0; i < panes.Count; i++)
				{
					WorksheetPane pane = panes[i];
					DirtyFlags dirty = DirtyFlags.All;
					DisplayFlags display = DisplayFlags.Flag2;
					ViewOptions options = ViewOptions.Value0;
					pane.GetViewInfo().SetAllFlags(dirty, display, options);
					pane.GetVisibleRange().Headers().Reset();
				}
				LayoutPanes();
			}
		}
		finally
		{
			this.ReleaseMetrics();
		}
	}

	private void ResolvePaneRegion(PaneRegion region, out WorksheetPane pane, out bool includeHeaders, out bool includeOutline)
	{
		// The low two bits choose the pane, so the index lies from 0 to 3; an index not less than
		// the pane count throws ArgumentOutOfRangeException.
		int index = (int)region & 3;
		WorksheetPane.PaneList list = LayoutPanes();
		if (index < 0 || index >= list.Count)
		{
			throw new ArgumentOutOfRangeException("Invalid pane index.");
		}
		pane = list[index];
		// Resets the pane's visible range before the conversion reads it.
		pane.ResetVisibleRange();
		includeHeaders = (region & PaneRegion.IncludeHeaders) != 0;
		includeOutline = (region & PaneRegion.IncludeOutline) != 0;
	}

	private void SyncWindowOwner(bool syncHeaders)
	{
		if (this.HasWindowOwner())
		{
			// The owner is marked inactive when its window is not the host's active item, and
			// highlighted when active but not focused.
			bool focused = OwnerControl() == Host().FocusedItem();
			bool inactive = OwnerWindow() != Host().ActiveItem();
			GetWindowOwner().SetInactive(inactive);
			if (!inactive && !focused)
			{
				GetWindowOwner().SetHighlighted(true);
			}
			if (syncHeaders)
			{
				GetWindowOwner().SetRowHeadersInactive(inactive);
				GetWindowOwner().SetColumnHeadersInactive(inactive);
			}
			CellSpanList source = HeaderSelectionState().Selection();
			CellSpanList areas = new CellSpanList(source.Count());
			// Merged areas are reduced to their top-left cell before the owner gets them; empty
			// areas are passed on as they are.
			for (int i = 0; i < source.Count(); i++)
			{
				Range2 area = source[i];
				if (!area.IsEmpty())
				{
					IRange range = HyperlinkLookup.ToRange(Worksheet(), area);
					if (range.MergeCells && range.MergeCellsDefined)
					{
						area.SetBounds(area.Row(), area.Column(), area.Row(), area.Column());
					}
				}
				areas.Add(area);
			}
			GetWindowOwner().SetSelection(areas);
		}
	}

	IWorksheet IWindowOwner.IWorksheetSink.Worksheet()
	{
		return Worksheet();
	}

	void IWindowOwner.IWorksheetSink.Detach()
	{
		// Detach and Attach both empty the header selection and repaint the selection, so no
		// selection from an earlier owner remains.
		if (this.HasWindowOwner())
		{
			windowOwner = null;
			HeaderSelectionState().ResetSelection();
			base.Invalidate(UpdateFlags.Invalidate, StyleFlags.SelectionVisual);
		}
	}

	void IWindowOwner.IWorksheetSink.Attach(IWindowOwner owner)
	{
		if (windowOwner != owner)
		{
			windowOwner = owner;
			HeaderSelectionState().ResetSelection();
			base.Invalidate(UpdateFlags.Invalidate, StyleFlags.SelectionVisual);
		}
	}

	void ShapeHost.CommitSelection()
	{
		// Uses the hit pane as the active pane and commits without notification.
		RangeGroup group = this.CurrentSelection();
		group.ActivePaneIndex(this.HitPane().GetPaneIndex());
		this.CommitSelection(group, false);
	}

	void ShapeHost.TrackPaneAt(int x, int y)
	{
		this.TrackPaneAt(x, y);
	}

	void ShapeHost.ScrollToRevealCell(int x, int y)
	{
		this.ScrollToRevealCell(x, y, true, true);
	}

	ShapeBase ShapeHost.FindShapeOwner(IShape shape)
	{
		return LayoutPanes().FindShapeOwner(shape);
	}

	void ShapeHost.ClearTrackedPane()
	{
		ClearTrackedPane();
	}

	TextMetrics ShapeHost.AcquireMetrics()
	{
		return this.AcquireMetrics();
	}

	void ShapeHost.ReleaseMetrics()
	{
		this.ReleaseMetrics();
	}

	CellBounds ShapeHost.GetShapeBounds(IShape shape, int paneIndex, out int cellIndex)
	{
		TextMetrics metrics = this.AcquireMetrics();
		try
		{
			Worksheet2 sheet = WorksheetView();
			WorksheetPane pane;
			if (paneIndex != -1)
			{
				// Index -1 means the active pane.
				pane = LayoutPanes()[paneIndex];
			}
			else
			{
				pane = this.ActivePane();
			}
			CellLayout layout = pane.GetVisibleRange();
			IRange cells;
			DrawingObject.ComboBoxKind kind = AutoShapeGeometry.GetShapeObject(shape);
			// For the Text2 kind the box is the active cell's merge area; otherwise it starts at
			// the shape's top-left cell.
			if (kind == DrawingObject.ComboBoxKind.Text2)
			{
				IRange activeCell = this.ActiveCell();
				cells = activeCell.MergeArea;
				cellIndex = sheet.GetCellBoxSize(metrics, activeCell.Row, activeCell.Column, true);
			}
			else
			{
				cells = shape.TopLeftCell;
				cellIndex = sheet.GetCellBoxSize(metrics, cells.Row, cells.Column, false);
			}
			int row = cells.Row;
			int column = cells.Column;
			int lastColumn = column + cells.ColumnCount - 1;
			int topRow = layout.TopRow();
			int leftColumn = layout.LeftColumn();
			// The width spans every column of the cells and the height only their first row, both
			// offset from the pane layout's top-left corner.
			double left = metrics.GetVerticalOffset(sheet, leftColumn, column) + layout.Left();
			double right = left + sheet.GetColumnsWidthPixels(metrics, column, lastColumn);
			double top = metrics.GetHorizontalOffset(sheet, topRow, row) + layout.Top();
			double bottom = top + sheet.GetRowHeightPixels(metrics, row);
			return new CellBounds((int)left, (int)top, (int)(right - left), (int)(bottom - top));
		}
		finally
		{
			this.ReleaseMetrics();
		}
	}

	List<ShapeSnapshot> ShapeHost.CaptureSnapshots(IShapeRange shapes)
	{
		List<ShapeSnapshot> snapshots = new List<ShapeSnapshot>(shapes.Count);
		TextMetrics metrics = this.AcquireMetrics();
		try
		{
			Worksheet2 sheet = WorksheetView();
			Worksheet2.RangeCache window = (Worksheet2.RangeCache)WindowInfo();
			WorksheetPane pane = this.ActivePane();
			CellLayout layout = pane.GetVisibleRange();
			ShapeBase.ShapeCommand target = pane.GetRenderTarget();
			int topRow = layout.TopRow();
			int leftColumn = layout.LeftColumn();
			for (int i = 0; i < shapes.Count; i++)
			{
				IShape shape = shapes[i];
				double top = shape.Top;
				double height = shape.Height;
				double left = shape.Left;
				double width = shape.Width;
				// Shape edges in points become fractional rows and columns, then pixels from the
				// active pane's top row and left column, offset by the render target's origin.
				double firstRow = window.PointsToRow(top);
				double lastRow = window.PointsToRow(top + height);
				double firstColumn = window.PointsToColumn(left);
				double lastColumn = window.PointsToColumn(left + width);
				int topPixel, bottomPixel;
				metrics.GetHorizontalOffsets(sheet, topRow, firstRow, lastRow, out topPixel, out bottomPixel);
				int leftPixel, rightPixel;
				metrics.GetVerticalOffsets(sheet, leftColumn, firstColumn, lastColumn, out leftPixel, out rightPixel);
				topPixel += target.RectTop();
				bottomPixel += target.RectTop();
				leftPixel += target.RectLeft();
				rightPixel += target.RectLeft();
				snapshots.Add(new ShapeSnapshot(shape, leftPixel, topPixel, rightPixel, bottomPixel));
			}
			return snapshots;
		}
		finally
		{
			this.ReleaseMetrics();
		}
	}

	void ShapeHost.GetLockState(IShape shape, out bool locked, out bool sheetProtected)
	{
		AutoShapeGeometry.GetLockState(Worksheet(), shape, out locked, out sheetProtected);
	}

	IShapeRange ShapeHost.ShapeSelection()
	{
		return ShapeSelection();
	}

	IShapes ShapeHost.Shapes()
	{
		return Worksheet().Shapes;
	}

	bool ShapeHost.MoveShapes(IShapeRange shapes, List<ShapeSnapshot> snapshots, int leftDelta, int topDelta, int rightDelta, int bottomDelta, MoveOptions options)
	{
		bool moved = false;
		TextMetrics metrics = this.AcquireMetrics();
		try
		{
			Worksheet2 sheet = WorksheetView();
			Worksheet2.RangeCache window = (Worksheet2.RangeCache)WindowInfo();
			WorksheetPane pane = this.ActivePane();
			CellLayout layout = pane.GetVisibleRange();
			ShapeBase.ShapeCommand target = pane.GetRenderTarget();
			bool clamp = options.ClampToSheet();
			int topRow = layout.TopRow();
			int leftColumn = layout.LeftColumn();
			// With clamping, minTop is the render target's top less the height of rows scrolled
			// above the pane, which is the pixel position of the sheet's first row; minLeft is
			// found the same way.
			if (clamp)
			{
				int minTop = target.RectTop();
				if (topRow > 0)
				{
					int firstRow = this.SheetView().FirstRow();
					int hiddenHeight = sheet.GetRowsHeightPixels(metrics, firstRow, topRow - 1);
					minTop -= hiddenHeight;
				}
				int minLeft = target.RectLeft();
				if (leftColumn > 0)
				{
					int firstColumn = this.SheetView().FirstColumn();
					int hiddenWidth = sheet.GetColumnsWidthPixels(metrics, firstColumn, leftColumn - 1);
					minLeft -= hiddenWidth;
				}
				for (int i = 0; i < shapes.Count; i++)
				{
					ShapeSnapshot snapshot = snapshots[i];
					// The deltas are made larger so no shape passes the sheet's top or left edge,
					// and the opposite edge gets the same delta so the move does not resize. For
					// example, top 50, delta -80 and minTop 0 give newTop -30 and shift 30, so
					// topDelta and bottomDelta both become -50.
					int newTop = snapshot.Top() + topDelta;
					if (newTop < minTop)
					{
						int shift = minTop - newTop;
						topDelta = bottomDelta = Math.Max(topDelta, topDelta + shift);
					}
					int newLeft = snapshot.Left() + leftDelta;
					if (newLeft < minLeft)
					{
						int shift = minLeft - newLeft;
						leftDelta = rightDelta = Math.Max(leftDelta, leftDelta + shift);
					}
				}
			}
			for (int i = 0; i < shapes.Count; i++)
			{
				IShape shape = shapes[i];
				ShapeSnapshot snapshot = snapshots[i];
				bool flippable = AutoShapeGeometry.HasMarkerFlag(shape);
				// An edge with a zero delta reuses its stored point position, so it does not move
				// through pixel rounding; a moved edge is converted from pixels to a fractional
				// row.
				double firstRow = topDelta == 0 ? window.PointsToRow(snapshot.TopPoints()) : metrics.GetBottomEdgeOffset(sheet, topRow, (double)(snapshot.Top() + topDelta - target.RectTop()));
				double lastRow = bottomDelta == 0 ? window.PointsToRow(snapshot.BottomPoints()) : metrics.GetBottomEdgeOffset(sheet, topRow, (double)(snapshot.Bottom() + bottomDelta - target.RectTop()));
				bool verticalFlip = snapshot.VerticalFlip();
				// Edges that cross are swapped, and for shapes with the marker flag the flip is
				// toggled instead of leaving the shape inverted.
				if (lastRow < firstRow)
				{
					if (flippable)
					{
						verticalFlip = !verticalFlip;
					}
					double swap = firstRow;
					firstRow = lastRow;
					lastRow = swap;
				}
				double top = window.RowToPoints(firstRow);
				double height = window.RowToPoints(lastRow) - top;
				double firstColumn = leftDelta == 0 ? window.PointsToColumn(snapshot.LeftPoints()) : metrics.GetRightEdgeOffset(sheet, leftColumn, (double)(snapshot.Left() + leftDelta - target.RectLeft()));
				double lastColumn = rightDelta == 0 ? window.PointsToColumn(snapshot.RightPoints()) : metrics.GetRightEdgeOffset(sheet, leftColumn, (double)(snapshot.Right() + rightDelta - target.RectLeft()));
				bool horizontalFlip = snapshot.HorizontalFlip();
				if (lastColumn < firstColumn)
				{
					if (flippable)
					{
						horizontalFlip = !horizontalFlip;
					}
					double swap = firstColumn;
					firstColumn = lastColumn;
					lastColumn = swap;
				}
				double left = window.ColumnToPoints(firstColumn);
				double width = window.ColumnToPoints(lastColumn) - left;
				// Writes only when something changed; the aspect lock is released first so width
				// and height can be set independently.
				if (shape.Top != top || shape.Left != left || shape.Width != width || shape.Height != height || shape.VerticalFlip != verticalFlip || shape.HorizontalFlip != horizontalFlip)
				{
					if (shape.LockAspectRatio)
					{
						shape.LockAspectRatio = false;
					}
					if (shape.HorizontalFlip != horizontalFlip)
					{
						shape.HorizontalFlip = horizontalFlip;
					}
					if (shape.VerticalFlip != verticalFlip)
					{
						shape.VerticalFlip = verticalFlip;
					}
					shape.Top = top;
					shape.Left = left;
					shape.Width = width;
					shape.Height = height;
					moved = true;
				}
			}
		}
		finally
		{
			this.ReleaseMetrics();
		}
		return moved;
	}

	void ShapeHost.SetShapeSelection(IShapeRange shapes, bool raiseEvents)
	{
		WindowInfo().SetSelection(shapes, raiseEvents);
	}

	void ShapeHost.ScrollShapeIntoView(IShape shape)
	{
		this.ScrollShapeIntoView(shape, UpdateFlags.None);
	}

	void ShapeHost.RefreshViewport(UpdateFlags update)
	{
		this.RefreshViewport(update);
	}
}
