using System;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;

/// <summary>
/// The model of one pane of cells (a pane of a worksheet view, or a part of a printed page): it
/// places the outline band, the headers and the cell area inside the pane, keeps what must be
/// laid out again (its RenderState), lays out rows and columns, cells, borders, headers and
/// shapes when asked to render, and paints them. It is the shape source of its shape layer.
/// </summary>
internal class PaneModel : IShapeHost
{
	private readonly IPaneHost host;
	private readonly RenderState state = new RenderState();
	private readonly CellLayout layout;
	private readonly PageLayout headers;
	private readonly OutlineBand outline;
	private readonly CellBorderPainter borders;
	private readonly ElementCollection overlay;
	private readonly CellLayoutElement.CellLayoutList cells;
	private readonly ShapeBase.ShapeCommand shapes;
	private CellBounds bounds;
	private TextMetrics metrics;
	private bool page;

	internal PaneModel(WorksheetPane pane) : this((IPaneHost)pane)
	{
	}

	internal PaneModel(PrintLayoutBase.RangePrinter printer) : this((IPaneHost)printer)
	{
		page = true;
	}

	/// <summary>
	/// A pane of a printed page: it shows whole rows and columns only (the next page starts with
	/// the first one cut off).
	/// </summary>
	internal bool IsPage() { return page; }

	internal PaneModel(IPaneHost host)
	{
		this.host = host;
		layout = new CellLayout(this);
		headers = new PageLayout(this);
		outline = new OutlineBand(this);
		borders = new CellBorderPainter(this);
		overlay = new ElementCollection(this);
		cells = new CellLayoutElement.CellLayoutList(this);
		shapes = new ShapeBase.ShapeCommand(this);
		state.SetAllFlags(DirtyFlags.All, DisplayFlags.All, ViewOptions.AllOptions);
	}

	internal IPaneHost GetPaneHost() { return host; }
	internal TextMetrics GetMetrics() { return metrics; }
	internal IPaneHost ᜑ() { return host; }
	internal RenderState State() { return state; }
	internal RenderState GetViewInfo() { return state; }
	internal RenderState GetLayout() { return state; }
	internal RenderState ᜅ() { return state; }
	internal CellLayout GetCellLayout() { return layout; }
	internal CellLayout Layout() { return layout; }
	internal CellLayout GetContent() { return layout; }
	internal CellLayout knc() { return layout; }
	internal PageLayout GetPageLayout() { return headers; }
	internal PageLayout ᜄ() { return headers; }
	internal OutlineBand GetOutline() { return outline; }
	internal CellBorderPainter ᜃ() { return borders; }
	internal ElementCollection ᜆ() { return overlay; }
	internal ElementCollection Overlay() { return overlay; }
	internal ShapeBase.ShapeCommand GetShapeCommand() { return shapes; }
	internal OutlineBand GetLayoutInfo() { return outline; }
	internal CellLayoutElement.CellLayoutList GetRows() { return cells; }

	internal IWorksheet kng() { return host.GetWorksheet(); }
	internal IWorkbookSet knf() { return host.GetWorksheet().WorkbookSet; }
	internal Worksheet2 knh() { return this.GetSheet(); }

	internal Worksheet2 GetSheet()
	{
		return (Worksheet2)host.GetWorksheet();
	}

	/// <summary>
	/// Every cell of the sheet as one area (each header counts as selected).
	/// </summary>
	internal CellSpanList AllCells()
	{
		CellSpanList all = new CellSpanList(1);
		all.Add(0, 0, RangeUtil.LastRow, RangeUtil.LastColumn);
		return all;
	}

	/// <summary>
	/// Places the pane: the outline band at its top left, the header strips inside it, the cells
	/// after them. Everything is laid out again.
	/// </summary>
	internal void SetRange(CellBounds paneBounds, int rowHeaderWidth, int columnHeaderHeight, int rowOutlineWidth, int columnOutlineHeight)
	{
		bounds = paneBounds;
		outline.SetBounds(paneBounds.Left(), paneBounds.Top(), rowOutlineWidth, columnOutlineHeight);
		int headerLeft = paneBounds.Left() + rowOutlineWidth;
		int headerTop = paneBounds.Top() + columnOutlineHeight;
		headers.SetBounds(headerLeft, headerTop, rowHeaderWidth, columnHeaderHeight);
		int cellLeft = headerLeft + rowHeaderWidth;
		int cellTop = headerTop + columnHeaderHeight;
		layout.SetArea(cellLeft, cellTop, paneBounds.Right() - cellLeft, paneBounds.Bottom() - cellTop);
		shapes.SetBounds(cellLeft, cellTop, Math.Max(0, paneBounds.Right() - cellLeft), Math.Max(0, paneBounds.Bottom() - cellTop));
		this.Invalidate();
	}

	internal void SetBounds(CellBounds paneBounds, int rowHeaderWidth, int columnHeaderHeight, int rowOutlineWidth, int columnOutlineHeight)
	{
		this.SetRange(paneBounds, rowHeaderWidth, columnHeaderHeight, rowOutlineWidth, columnOutlineHeight);
	}

	/// <summary>
	/// The pixels the cells take.
	/// </summary>
	internal CellBounds VisibleBounds()
	{
		return new CellBounds(layout.Left(), layout.Top(), layout.Width(), layout.Height());
	}

	/// <summary>
	/// Rows (columns) shown whole: what a page up or down (left or right) moves by.
	/// </summary>
	internal int RowPageSize()
	{
		int last = layout.LastFullRow();
		return last < 0 ? 0 : last - layout.TopRow() + 1;
	}

	internal int ColumnPageSize()
	{
		int last = layout.LastFullColumn();
		return last < 0 ? 0 : last - layout.LeftColumn() + 1;
	}

	internal PaneModel Clipping()
	{
		return this;
	}

	/// <summary>
	/// Narrows a range to the rows and columns the pane reaches.
	/// </summary>
	internal void Clip(ref Range2 range)
	{
		int firstRow = Math.Max(range.FirstRow(), host.GetFirstVisibleRow());
		int firstColumn = Math.Max(range.FirstColumn(), host.GetFirstVisibleColumn());
		int lastRow = Math.Min(range.LastRow(), host.GetVisibleRowCount());
		int lastColumn = Math.Min(range.LastColumn(), host.GetVisibleColumnCount());
		range.SetBounds(firstRow, firstColumn, lastRow, lastColumn);
	}

	/// <summary>
	/// Everything of the pane must be laid out again.
	/// </summary>
	internal void Invalidate()
	{
		state.SetAllFlags(DirtyFlags.All, DisplayFlags.All, ViewOptions.AllOptions);
	}

	/// <summary>
	/// Whether cells the pane shows changed since the last layout.
	/// </summary>
	internal bool HasDirtyCells()
	{
		CellCache layer = host.GetSheetLayer();
		if (layer == null)
		{
			return false;
		}
		CellSpanList spans = layer.DirtySpans();
		for (int i = 0; i < spans.Count(); i++)
		{
			Range2 span = spans[i];
			if (layout.Intersects(span.FirstRow(), span.FirstColumn(), span.LastRow(), span.LastColumn()))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// After a recalculation: true when the pane shows a formula cell, whose shown value may have
	/// changed; its cells are then laid out again.
	/// </summary>
	internal bool Refresh(ShapeRenderer renderer)
	{
		if (layout.Rows().IsEmpty() || layout.Columns().IsEmpty())
		{
			return false;
		}
		IWorksheet worksheet = host.GetWorksheet();
		IRange visible = worksheet.Cells[layout.TopRow(), layout.LeftColumn(), layout.LastRow(), layout.LastColumn()];
		foreach (IRange cell in visible)
		{
			if (cell.HasFormula)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Lays the pane out for printing: true when the text of a row spills past the last column
	/// the host reaches (the printed range then takes in the next column too).
	/// </summary>
	internal bool TryMeasure(ShapeRenderer renderer)
	{
		this.Render(renderer);
		if (layout.Columns().IsEmpty())
		{
			return false;
		}
		int right = layout.Columns().Last().End();
		for (int i = 0; i < cells.Count; i++)
		{
			LayoutCell last = cells[i].CenterList().Last;
			if (last != null && last.IsExtended() && last.Right() > right)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Lays out what is out of date: rows and columns, headers, outline, cells and borders.
	/// </summary>
	internal void Render(ShapeRenderer renderer)
	{
		metrics = renderer.GetOwner();
		if (state.NeedsRebuild())
		{
			layout.Rebuild(metrics);
		}
		headers.RenderLayout(renderer);
		if (state.HasDirtyFlags())
		{
			LayoutContext context = new LayoutContext(this, renderer);
			cells.ShiftRows(context);
			if (cells.RefreshRange(context) || context.IsFullRefresh() || this.ShowsChangedCells(context))
			{
				overlay.ReleaseItems(context);
				this.LayoutCells(context);
			}
			borders.BuildBorders(context);
			state.ClearDirtyFlags(DirtyFlags.Content | DirtyFlags.ᜁ | DirtyFlags.ᜂ);
		}
	}

	/// <summary>
	/// A cell that changed lies in view (a value typed into an empty cell has no element yet to
	/// report it).
	/// </summary>
	private bool ShowsChangedCells(LayoutContext context)
	{
		CellSpanList changed = context.Layer().DirtySpans();
		for (int i = 0; i < changed.Count(); i++)
		{
			if (changed[i].Intersects(layout.TopRow(), layout.LeftColumn(), layout.LastRow(), layout.LastColumn()))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Lays out the cells of every row in view: each row element takes the row's cells, a merged
	/// area once at its first cell in view, then the text spilling in from cells out of view.
	/// </summary>
	private void LayoutCells(LayoutContext context)
	{
		ListMetrics.Bounds2 rows = layout.Rows();
		ListMetrics.Bounds2 columns = layout.Columns();
		cells.SetCount(rows.Count());
		for (int i = 0; i < rows.Count(); i++)
		{
			ListMetrics row = rows.ItemAt(i);
			CellLayoutElement element = cells[i];
			element.Prepare(context, row.Index(), row.Position(), row.Size());
			for (int j = 0; j < columns.Count(); j++)
			{
				ListMetrics column = columns.ItemAt(j);
				// A cell centred across (or widened over) its neighbours covers them.
				if (j > 0 && column.Index() <= context.AnchorColumn())
				{
					continue;
				}
				IRange cell = context.Cells()[row.Index(), column.Index()];
				IRange merge = cell.MergeArea;
				CellBounds cellBounds = new CellBounds(column.Position(), row.Position(), column.Size(), row.Size());
				if (merge.RowCount > 1 || merge.ColumnCount > 1)
				{
					if (row.Index() == Math.Max(merge.Row, layout.TopRow()) && column.Index() == Math.Max(merge.Column, layout.LeftColumn()))
					{
						element.AddCell(context, merge[0, 0], merge, column.Index(), ref cellBounds);
					}
				}
				else
				{
					element.AddCell(context, cell, cell, column.Index(), ref cellBounds);
				}
			}
			element.RefreshSurfaces(context);
		}
		cells.RelayoutAll(context);
	}

	/// <summary>
	/// Lays the pane out and draws all of it at once, as a printed page or an image of a range
	/// shows it: the cells (fills, borders and gridlines, text), headings, outline and the
	/// sheet's shapes over them.
	/// </summary>
	internal void Print(ShapeRenderer renderer)
	{
		this.Render(renderer);
		this.PaintGridlines(renderer);
		shapes.Prepare(renderer);
		shapes.Paint(renderer);
	}

	/// <summary>
	/// Fills the pane with the window's background.
	/// </summary>
	internal void PaintBackground(ShapeRenderer renderer)
	{
		if (renderer == null)
		{
			state.SetAllFlags(DirtyFlags.All, DisplayFlags.None, ViewOptions.Value0);
			return;
		}
		renderer.FillBounds(renderer.GetRoleBrush(ValueKind.Option13), bounds);
	}

	/// <summary>
	/// Paints the cells: borders and gridlines, the cells' text and fill, the headers and the
	/// outline band.
	/// </summary>
	internal void PaintGridlines(ShapeRenderer renderer)
	{
		this.PaintFills(renderer);
		borders.Paint(renderer);
		cells.Paint(renderer);
		headers.ApplyProperties(renderer);
		outline.Paint(renderer);
	}

	/// <summary>
	/// Fills the cells in view under their borders and text: the pattern in its colour over the
	/// fill colour, a conditional format's fill where one holds.
	/// </summary>
	private void PaintFills(ShapeRenderer renderer)
	{
		Worksheet2 sheet = this.GetSheet();
		ListMetrics.Bounds2 rows = layout.Rows();
		ListMetrics.Bounds2 columns = layout.Columns();
		for (int i = 0; i < rows.Count(); i++)
		{
			ListMetrics row = rows.ItemAt(i);
			for (int j = 0; j < columns.Count(); j++)
			{
				ListMetrics column = columns.ItemAt(j);
				PatternInfo fill = sheet.GetCellRecord(row.Index(), column.Index()).GetFill();
				Pattern pattern = fill.Pattern();
				SpreadsheetGear.Color color = fill.ᜃ().ToColor(sheet.BookImpl, false);
				SpreadsheetGear.Color patternColor = fill.ᜄ().ToColor(sheet.BookImpl, true);
				bool found = false;
				sheet.GetInterior(row.Index(), column.Index(), ref pattern, ref color, ref patternColor, ref found);
				if (pattern == Pattern.None)
				{
					continue;
				}
				ChartItem brush = pattern == Pattern.Solid ? renderer.CreateSolidBrush(color) : renderer.CreateRadialBrush(ColorIndexes.ToFillPattern(pattern), patternColor, color);
				renderer.FillBounds(brush, new CellBounds(column.Position(), row.Position(), column.Size(), row.Size()));
			}
		}
	}

	void IShapeHost.Attach(ViewOptions options)
	{
		state.ClearValueFlags(options);
	}

	void IShapeHost.SetFlags(DisplayFlags flags)
	{
		state.ClearFormatFlags(flags);
	}

	ShapeFilter3 IShapeHost.Attach(ShapeBase.ShapeCommand command, IShape shape)
	{
		return host.BuildShapeLayer(command, shape);
	}

	ShapeFilter3 IShapeHost.Detach(ShapeBase.ShapeCommand command, IShape shape)
	{
		return host.BuildShapeHandle(command, shape);
	}

	TextMetrics IShapeHost.GetSettings()
	{
		return metrics;
	}

	bool IShapeHost.Contains(IShape shape)
	{
		return host.IsShapeVisible(shape);
	}

	SelectionModel IShapeHost.GetBounds()
	{
		return host.GetSelectionModel();
	}

	ViewOptions IShapeHost.GetSource()
	{
		return state.ValueFlags();
	}

	DisplayFlags IShapeHost.GetFlags(bool value)
	{
		return state.FormatFlags();
	}

	/// <summary>
	/// Whether the shape is drawn at all, and whether the view has it selected.
	/// </summary>
	void IShapeHost.Inspect(IShape shape, out bool first, out bool second)
	{
		first = shape.Visible;
		SelectionModel selection = host.GetSelectionModel();
		second = selection != null && selection.Contains(shape);
	}

	/// <summary>
	/// Hands every shape of the sheet that reaches into the pane to the shape layer, bottom to
	/// top, with its pixels relative to the cell area.
	/// </summary>
	void IShapeHost.Flush()
	{
		IWorksheet worksheet = host.GetWorksheet();
		IWorksheetWindowInfo window = host.GetWindowInfo();
		TextMetrics textMetrics = shapes.CurrentWorksheet ?? metrics;
		if (worksheet == null || window == null || textMetrics == null)
		{
			return;
		}
		IShapes sheetShapes = worksheet.Shapes;
		for (int i = 0; i < sheetShapes.Count; i++)
		{
			IShape shape = sheetShapes[i];
			if (!shape.Visible)
			{
				continue;
			}
			double firstColumn = window.PointsToColumn(shape.Left);
			double lastColumn = window.PointsToColumn(shape.Left + shape.Width);
			double firstRow = window.PointsToRow(shape.Top);
			double lastRow = window.PointsToRow(shape.Top + shape.Height);
			int x1 = this.ColumnPixel(textMetrics, firstColumn) - layout.Left();
			int x2 = this.ColumnPixel(textMetrics, lastColumn) - layout.Left();
			int y1 = this.RowPixel(textMetrics, firstRow) - layout.Top();
			int y2 = this.RowPixel(textMetrics, lastRow) - layout.Top();
			CellBounds location = CellBounds.ᜀ(x1, y1, Math.Max(x1, x2), Math.Max(y1, y2));
			CellBounds visible = new CellBounds(0, 0, layout.Width(), layout.Height());
			if (location.IntersectsWith(visible) || location.IsEmpty())
			{
				shapes.CreateElement(shape, location, visible);
			}
		}
	}

	bool IShapeHost.IsRegistered(IShape shape)
	{
		return shapes.FindElement(shape) != null;
	}

	void IShapeHost.Dispose()
	{
		shapes.Reset(null, false);
	}

	private int ColumnPixel(TextMetrics textMetrics, double column)
	{
		int whole = (int)Math.Floor(column);
		int start = layout.ColumnOffset(textMetrics, whole);
		int size = this.GetSheet().GetColumnWidthPixels(textMetrics, whole);
		return start + (int)Math.Round((column - whole) * size);
	}

	private int RowPixel(TextMetrics textMetrics, double row)
	{
		int whole = (int)Math.Floor(row);
		int start = layout.RowOffset(textMetrics, whole);
		int size = this.GetSheet().GetRowHeightPixels(textMetrics, whole);
		return start + (int)Math.Round((row - whole) * size);
	}
}
