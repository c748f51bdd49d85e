using System;
using System.Windows.Forms;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;

/// <summary>
/// The view model of a worksheet shown in a window: its panes (ShapeHandler), the pointer tools
/// of a pane, the shape view model and the key handler of the cells. The window makes one when a
/// worksheet becomes its active sheet.
/// </summary>
internal class WorksheetWindow : ShapeOwner
{
	internal WorksheetWindow(EditSession session)
		: base(session)
	{
	}

	/// <summary>
	/// The keys of the cells.
	/// </summary>
	internal override KeyHandlerBase CreateDefaultViewport()
	{
		return new WorksheetKeys(GetEditSession().GetKeyRouter(), this);
	}

	/// <summary>
	/// The pointer tools of a pane, asked in the order line, rectangle, ellipse, default, text:
	/// hyperlinks, then the column and the row boundaries of the headers, then the cells and
	/// headers; the text slot holds the selector the model resets when a sheet is shown again.
	/// </summary>
	internal override SheetToolBase CreateElementHandler(ComponentKind kind)
	{
		WindowInteractionBase interaction = GetWindow().Interaction;
		switch (kind)
		{
			case ComponentKind.ShapeLine:
				return new SummaryNode(interaction);
			case ComponentKind.ShapeRectangle:
				return new HeaderResizeTool(interaction, this, false);
			case ComponentKind.ShapeEllipse:
				return new HeaderResizeTool(interaction, this, true);
			case ComponentKind.ShapeText:
				return new ShapeSelector(interaction, this);
			default:
				return new CellSelectionTool(interaction, this);
		}
	}

	internal override WorksheetPane CreatePaneCollection()
	{
		return new ShapeHandler(this);
	}

	internal override ShapeToolBase CreateViewModel()
	{
		return new WorksheetShapes(GetEditSession(), this);
	}
}

/// <summary>
/// The shapes of a worksheet view: the key handler while shapes are selected, and the pointer
/// states over a shape (plain, hovered, selected).
/// </summary>
internal class WorksheetShapes : ShapeToolBase
{
	internal WorksheetShapes(EditSession owner, ShapeHost host)
		: base(owner, host)
	{
	}

	internal override LayoutProvider CreateLayout()
	{
		return new ChartToolLayout(GetOwner());
	}

	internal override KeyHandlerBase CreateDefaultState()
	{
		return new ShapeKeys(GetOwner().GetKeyRouter(), this);
	}

	/// <summary>
	/// Value0 is the plain state, Value1 the pointer over a selected shape, Value2 over any other shape.
	/// </summary>
	internal override SheetToolBase CreateState(DockSide side)
	{
		WindowInteractionBase interaction = GetOwner().GetWindow().Interaction;
		switch (side)
		{
			case DockSide.Value1:
				return new FreehandTool(interaction, this);
			case DockSide.Value2:
				return new ShapeActionTool(interaction, this);
			default:
				return new SelectionTool(interaction, this);
		}
	}
}

/// <summary>
/// The chart part of the shape view model: a selected chart takes the keys of the shapes
/// navigation, and a chart is handled as one shape (no tool for a point of it). While the window
/// hides its drawing objects the layout is disabled.
/// </summary>
internal class ChartToolLayout : LayoutProvider
{
	private EditSession session;
	private ToolMetrics metrics;

	internal ChartToolLayout(EditSession session)
	{
		this.session = session;
		metrics = new ToolMetrics(true, 0);
	}

	internal override bool IsDisabled()
	{
		IWorkbook workbook = session.GetWindow().ActiveWorkbook;
		return workbook != null && workbook.DisplayDrawingObjects == DisplayDrawingObjects.Hide;
	}

	internal override ToolMetrics GetMetrics()
	{
		return metrics;
	}

	internal override KeyHandlerBase GetState(SpreadsheetGear.Charts.IChart chart)
	{
		return new ChartKeys(session.GetKeyRouter());
	}

	internal override SheetToolBase FindTool(SpreadsheetGear.Charts.IChart chart, InputEventArgs args, int offsetX, int offsetY)
	{
		return null;
	}
}

/// <summary>
/// What a tool state may do in a layout: whether it may be activated by a press, and the text
/// shown for a shape selection it does not describe itself.
/// </summary>
internal class ToolMetrics
{
	private bool canActivate;
	private int descriptionId;

	internal ToolMetrics(bool canActivate, int descriptionId)
	{
		this.canActivate = canActivate;
		this.descriptionId = descriptionId;
	}

	internal bool CanActivate()
	{
		return canActivate;
	}

	internal int GetDescriptionId()
	{
		return descriptionId;
	}
}

/// <summary>
/// The keys of the cells of a worksheet view.
/// </summary>
internal class WorksheetKeys : WorksheetKeyHandler
{
	internal WorksheetKeys(SheetInteractionBase owner, ShapeOwner view)
		: base(owner, view)
	{
	}
}

/// <summary>
/// The keys while shapes are selected.
/// </summary>
internal class ShapeKeys : ShapeEditHandler
{
	internal ShapeKeys(SheetInteractionBase owner, ShapeToolBase controller)
		: base(owner, controller)
	{
	}
}

/// <summary>
/// The keys while a chart is selected.
/// </summary>
internal class ChartKeys : ShapeNavigationHandler
{
	internal ChartKeys(SheetInteractionBase owner)
		: base(owner)
	{
	}
}

/// <summary>
/// Hands the keys of a window to the key handler its view model names. The frozen and split
/// state is that of the active worksheet's window.
/// </summary>
internal class ViewKeyRouter : SheetInteractionBase
{
	internal ViewKeyRouter(IWorkbookWindow window)
		: base(window)
	{
	}

	private IWorksheetWindowInfo GetWindowInfo()
	{
		return GetOwner().ActiveWorksheetWindowInfo;
	}

	internal override bool IsRowFrozen()
	{
		IWorksheetWindowInfo info = GetWindowInfo();
		return info != null && info.FreezePanes && info.SplitRows > 0;
	}

	internal override bool IsColumnFrozen()
	{
		IWorksheetWindowInfo info = GetWindowInfo();
		return info != null && info.FreezePanes && info.SplitColumns > 0;
	}

	internal override bool HasSplitRows()
	{
		IWorksheetWindowInfo info = GetWindowInfo();
		return info != null && (info.SplitRows > 0 || info.SplitVertical > 0);
	}

	internal override bool HasSplitColumns()
	{
		IWorksheetWindowInfo info = GetWindowInfo();
		return info != null && (info.SplitColumns > 0 || info.SplitHorizontal > 0);
	}
}

/// <summary>
/// The scroll bars of a worksheet view: each scroll step moves the panes, which are repainted
/// once the step is done.
/// </summary>
internal class WorksheetScroller : RangeEditorBase
{
	internal WorksheetScroller(EditorHost host)
		: base(host)
	{
	}

	/// <summary>
	/// An edit in progress ends before the panes move away from it.
	/// </summary>
	internal override void PrepareUpdate()
	{
		EditManager editor = GetHorizontalScroll();
		if (editor != null && editor.IsEditing)
			editor.TryCommit();
	}

	/// <summary>
	/// The moved panes lay out again; a changed size of the panes relayouts the whole view.
	/// </summary>
	internal override void CommitUpdate(WorksheetPane.PaneList panes, System.Collections.Generic.List<WorksheetPane> items, bool resized)
	{
		for (int i = 0; i < items.Count; i++)
			items[i].Invalidate();
		Document.ApplyRefreshFlags(resized ? StyleFlags.Layout | StyleFlags.Scroll : StyleFlags.Scroll);
		GetPaneState().Update(UpdateFlags.Invalidate, StyleFlags.ScrollVisual);
	}
}

/// <summary>
/// The sheet tabs of a window, drawn as slanted tabs left of the horizontal scroll bar.
/// </summary>
internal class SheetTabs : SheetStrip
{
	internal SheetTabs(IWorkbookWindow window)
		: base(window)
	{
	}

	internal override bool IsHorizontal()
	{
		return false;
	}

	internal override SheetToolBase CreateHitTarget()
	{
		return new SheetTabTool(Context().Interaction, this);
	}

	/// <summary>
	/// A point hits a tab inside its outline: top and bottom edge, and the slanted sides between
	/// the corners (top left, bottom left, bottom right, top right).
	/// </summary>
	internal override bool MatchesCell(SheetStrip.StripCell cell, TextMetrics metrics, int x, int y)
	{
		IntPoint[] corners = cell.Corners();
		int top = corners[0].Y();
		int bottom = corners[1].Y();
		if (y < top || y > bottom)
			return false;
		double t = bottom == top ? 0d : (double)(y - top) / (bottom - top);
		double left = corners[0].X() + t * (corners[1].X() - corners[0].X());
		double right = corners[3].X() + t * (corners[2].X() - corners[3].X());
		return x >= left && x <= right;
	}
}

/// <summary>
/// The pointer over the sheet tabs: the scroll handles move the tabs, a press on a tab activates
/// its sheet once an edit in progress could be ended.
/// </summary>
internal class SheetTabTool : SheetToolBase
{
	private SheetStrip strip;

	internal SheetTabTool(WindowInteractionBase interaction, SheetStrip strip)
		: base(interaction)
	{
		this.strip = strip;
	}

	internal override bool IsApplicable(InputEventArgs args)
	{
		return strip.IsActive() && strip.Bounds().Contains(args.X(), args.Y());
	}

	internal override StateCommand ResolveHitType(InputEventArgs args)
	{
		return StateCommand.Arrow;
	}

	internal override void OnPointerUp(InputEventArgs args)
	{
		strip.Handles().UpdateHandles(args.X(), args.Y());
	}

	internal override void FindTargetTool(InputEventArgs args, out SheetToolBase next)
	{
		next = null;
		if (!HasActiveSelection() || strip.Handles().HitHandle(args.X(), args.Y()))
			return;
		SheetWindowMap item = strip.Selection().GetItemAt(args.X(), args.Y());
		if (item != null && GetSession().CommitEdit(false, false))
			item.Activate(true);
	}

	internal override void OnDeactivate()
	{
		strip.Handles().ClearHandleSelection();
	}
}

/// <summary>
/// The pointer over the cells and headers of a pane. A press selects the cell under it, or the
/// whole row or column on a header; Control adds an area and Shift extends from the active cell.
/// A drag extends the selection and scrolls the pane while the pointer is outside it; the release
/// commits the selection, and a double click edits the cell.
/// </summary>
internal class CellSelectionTool : SheetToolBase
{
	private ShapeOwner owner;
	private bool selecting;
	private bool editOnRelease;

	internal CellSelectionTool(WindowInteractionBase interaction, ShapeOwner owner)
		: base(interaction)
	{
		this.owner = owner;
	}

	internal override bool IsApplicable(InputEventArgs args)
	{
		return owner.GetRangeAt(args.X(), args.Y()) != null;
	}

	internal override StateCommand ResolveHitType(InputEventArgs args)
	{
		return StateCommand.Cell;
	}

	internal override void FindTargetTool(InputEventArgs args, out SheetToolBase next)
	{
		next = null;
		selecting = false;
		if (!HasActiveSelection() || !GetSession().CommitEdit(true, false))
			return;
		IRange range = owner.GetRangeAt(args.X(), args.Y());
		if (range == null)
			return;
		Keys modifiers = Control.ModifierKeys;
		PasteOperationKind kind = PasteOperationKind.Value1;
		if ((modifiers & Keys.Shift) != 0)
			kind = PasteOperationKind.Value3;
		else if ((modifiers & Keys.Control) != 0)
			kind = PasteOperationKind.Value2;
		owner.TrackPaneAt(args.X(), args.Y());
		owner.SelectAddress(ToArea(range), kind, SelectionOptions.None, UpdateFlags.Invalidate);
		selecting = true;
		editOnRelease = args.ᜁ() >= 2 && kind == PasteOperationKind.Value1 && range.CellCount == 1;
	}

	internal override void OnPointerDown(InputEventArgs args)
	{
		ExtendTo(args.X(), args.Y());
	}

	/// <summary>
	/// The timer of a held drag: the pane scrolls toward the pointer left outside it.
	/// </summary>
	internal override void OnWheelDelta(int version)
	{
		ExtendTo(GetEndRow(), GetEndColumn());
	}

	internal override void TryHandleClick(InputEventArgs args, out SheetToolBase next)
	{
		next = null;
		if (!selecting)
			return;
		selecting = false;
		owner.ClearTrackedPane();
		owner.FinishSelection();
		if (editOnRelease && GetSession().AllowEditCommands)
			GetViewOptions().BeginEdit(StatusArea.Cell, EditMode.Edit, KeyFlags.Mouse, null);
		editOnRelease = false;
	}

	internal override void OnDeactivate()
	{
		selecting = false;
		editOnRelease = false;
	}

	private void ExtendTo(int x, int y)
	{
		if (!selecting)
			return;
		AcquireLock();
		try
		{
			owner.ScrollToRevealCell(x, y, true, true);
			IRange range = owner.GetRangeAt(x, y);
			if (range != null)
				owner.SelectAddress(ToArea(range), PasteOperationKind.Value3, SelectionOptions.None, UpdateFlags.Invalidate);
		}
		finally
		{
			ReleaseLock2();
		}
		editOnRelease = false;
	}

	internal static Range2 ToArea(IRange range)
	{
		return new Range2(range.Row, range.Column, range.Row + range.RowCount - 1, range.Column + range.ColumnCount - 1);
	}
}

/// <summary>
/// The pointer on the boundary after a column (or below a row) in the headers of a pane: a drag
/// sets the width (height) of that column (row), of all selected whole columns (rows) when it is
/// one of them; a double click fits it to its contents. The change is a command, so it can be
/// undone.
/// </summary>
internal class HeaderResizeTool : SheetToolBase
{
	private const int Margin = 2;
	private ShapeOwner owner;
	private bool rows;
	private int index = -1;
	private int paneIndex;
	private double size;
	private bool fit;

	internal HeaderResizeTool(WindowInteractionBase interaction, ShapeOwner owner, bool rows)
		: base(interaction)
	{
		this.owner = owner;
		this.rows = rows;
	}

	internal override bool IsApplicable(InputEventArgs args)
	{
		int pane;
		return FindBoundary(args.X(), args.Y(), out pane) >= 0;
	}

	internal override StateCommand ResolveHitType(InputEventArgs args)
	{
		return rows ? StateCommand.RowResize : StateCommand.ColumnResize;
	}

	internal override void FindTargetTool(InputEventArgs args, out SheetToolBase next)
	{
		next = null;
		index = -1;
		if (!HasActiveSelection() || !GetSession().AllowEditCommands || !GetSession().CommitEdit(true, false))
			return;
		index = FindBoundary(args.X(), args.Y(), out paneIndex);
		size = -1d;
		fit = args.ᜁ() >= 2;
	}

	internal override void OnPointerDown(InputEventArgs args)
	{
		if (index < 0)
			return;
		double row, column;
		owner.ConvertPointToCell(args.X(), args.Y(), out row, out column, Region(paneIndex));
		IWorksheetWindowInfo info = GetSession().ActiveWorksheetWindowInfo;
		double position = rows ? row : column;
		size = position <= index ? 0d : Points(info, position) - Points(info, index);
		fit = false;
	}

	internal override void TryHandleClick(InputEventArgs args, out SheetToolBase next)
	{
		next = null;
		if (index < 0)
			return;
		int target = index;
		index = -1;
		if (!fit && size < 0d)
			return;
		IWorksheet worksheet = GetSession().ActiveWorksheet;
		IRange range = rows ? worksheet.Cells[target, 0].EntireRow : worksheet.Cells[0, target].EntireColumn;
		IRange selection = GetSession().RangeSelection;
		if (selection != null && (rows ? selection.IsEntireRows : selection.IsEntireColumns) && range.Intersect(selection) != null)
			range = selection;
		SpreadsheetGear.Commands.Command command;
		if (rows)
			command = new CellCommands.SetRowHeightCommand(range, size, fit);
		else
		{
			double points = Points(GetSession().ActiveWorksheetWindowInfo, target + 1d) - Points(GetSession().ActiveWorksheetWindowInfo, target);
			double width = points <= 0d ? 0d : range[0, 0].ColumnWidth * size / points;
			command = new CellCommands.ColumnWidthCommand(range, width, fit);
		}
		ExecuteCommand(command, true);
	}

	internal override void OnDeactivate()
	{
		index = -1;
	}

	private double Points(IWorksheetWindowInfo info, double position)
	{
		return rows ? info.RowToPoints(position) : info.ColumnToPoints(position);
	}

	private static PaneRegion Region(int paneIndex)
	{
		return (PaneRegion)paneIndex | PaneRegion.IncludeHeaders;
	}

	/// <summary>
	/// The column (row) whose right (bottom) edge is within two pixels of the pointer in the
	/// column (row) header of the pane under it, or -1.
	/// </summary>
	private int FindBoundary(int x, int y, out int pane)
	{
		pane = 0;
		WorksheetPane hit = owner.HitPane();
		if (hit == null)
			return -1;
		pane = hit.GetPaneIndex();
		PaneRegion region = Region(pane);
		double row, column;
		owner.ConvertPointToCell(x, y, out row, out column, region);
		double along = rows ? row : column;
		double across = rows ? column : row;
		if (across != -1d || along < 0d)
			return -1;
		int cell = (int)along;
		IWorkbookSet workbookSet = GetSession().ActiveWorkbookSet;
		int limit = rows ? workbookSet.MaxRows : workbookSet.MaxColumns;
		for (int candidate = cell - 1; candidate <= cell; candidate++)
		{
			if (candidate < 0 || candidate + 1 >= limit)
				continue;
			double edgeX, edgeY;
			if (rows)
				owner.ConvertCellToPoint(candidate + 1, -1d, out edgeX, out edgeY, region);
			else
				owner.ConvertCellToPoint(-1d, candidate + 1, out edgeX, out edgeY, region);
			if (Math.Abs((rows ? y : x) - (rows ? edgeY : edgeX)) <= Margin)
				return candidate;
		}
		return -1;
	}
}
