using System;
using SpreadsheetGear;

/// <summary>
/// Where the rows and columns of one pane lie: the pixel area the cells take (inside the pane's
/// headers and outline band), the rows and columns shown from the pane's scroll position, and
/// how that changed since the layout before (its ShiftChange). Points map to cells and cell
/// ranges to pixels here, also for rows and columns outside the view.
/// </summary>
internal class CellLayout
{
	private readonly PaneModel pane;
	private readonly ListMetrics.Bounds2 rows = new ListMetrics.Bounds2();
	private readonly ListMetrics.Bounds2 columns = new ListMetrics.Bounds2();
	private readonly ShiftChange shift;
	private TextMetrics metrics;
	private int left;
	private int top;
	private int width;
	private int height;
	private int topRow;
	private int leftColumn;
	private int hitX;
	private int hitY;

	internal CellLayout(PaneModel pane)
	{
		this.pane = pane;
		this.shift = new ShiftChange(this);
	}

	/// <summary>
	/// The pixel area of the cells.
	/// </summary>
	internal void SetArea(int left, int top, int width, int height)
	{
		this.left = left;
		this.top = top;
		this.width = Math.Max(0, width);
		this.height = Math.Max(0, height);
	}

	internal int Left() { return left; }
	internal int Top() { return top; }
	internal int Width() { return width; }
	internal int Height() { return height; }
	internal int Right() { return left + width; }
	internal int Bottom() { return top + height; }
	internal int OriginX() { return left; }
	internal int OriginY() { return top; }
	internal int LeftEdge() { return left; }
	internal int RightEdge() { return left + width; }
	internal int MinLeft { get { return left; } }
	internal int MinTop { get { return top; } }
	internal int MaxRight { get { return left + width; } }
	internal int MaxBottom { get { return top + height; } }
	internal int ᜂ() { return left; }
	internal int ᜃ() { return top; }
	internal int ᜄ() { return width; }
	internal int ᜅ() { return height; }
	internal int ᜆ() { return top + height; }
	internal int ᜇ() { return left + width; }

	internal ListMetrics.Bounds2 Rows() { return rows; }
	internal ListMetrics.Bounds2 Columns() { return columns; }
	internal ListMetrics.Bounds2 GetRows() { return rows; }
	internal ListMetrics.Bounds2 GetColumns() { return columns; }
	internal ListMetrics.Bounds2 VisibleRows() { return rows; }
	internal ListMetrics.Bounds2 ᜉ() { return rows; }
	internal ListMetrics.Bounds2 ᜈ() { return columns; }

	internal ShiftChange GetShift() { return shift; }
	internal ShiftChange GetShiftChange() { return shift; }

	/// <summary>
	/// The header strips of the pane.
	/// </summary>
	internal PageLayout Headers() { return pane.GetPageLayout(); }

	/// <summary>
	/// The first row and column shown (where the pane is scrolled to).
	/// </summary>
	internal int TopRow() { return topRow; }
	internal int LeftColumn() { return leftColumn; }
	internal int GetFirstRow() { return topRow; }
	internal int GetFirstColumn() { return leftColumn; }

	/// <summary>
	/// The last row and column shown, a partly shown one included; one before the first when
	/// nothing is shown.
	/// </summary>
	internal int LastRow() { return rows.IsEmpty() ? topRow - 1 : rows.Last().Index(); }
	internal int LastColumn() { return columns.IsEmpty() ? leftColumn - 1 : columns.Last().Index(); }
	internal int GetLastRow() { return this.LastRow(); }
	internal int GetLastColumn() { return this.LastColumn(); }
	internal int BottomRow() { return this.LastRow(); }
	internal int RightColumn() { return this.LastColumn(); }
	internal int ScrollEndRow() { return this.LastRow(); }
	internal int ScrollEndColumn() { return this.LastColumn(); }

	/// <summary>
	/// The first row (column) shown whole; -1 when none is.
	/// </summary>
	internal int FirstFullRow() { return FirstFull(rows, top + height); }
	internal int FirstFullColumn() { return FirstFull(columns, left + width); }

	/// <summary>
	/// The last row (column) shown whole; -1 when none is.
	/// </summary>
	internal int LastFullRow() { return LastFull(rows, top + height); }
	internal int LastFullColumn() { return LastFull(columns, left + width); }

	/// <summary>
	/// The last row (column) whole in view, else the last partly in view.
	/// </summary>
	internal int MaxVisibleRow()
	{
		int row = this.LastFullRow();
		return row >= 0 ? row : this.LastRow();
	}

	internal int MaxVisibleColumn()
	{
		int column = this.LastFullColumn();
		return column >= 0 ? column : this.LastColumn();
	}

	/// <summary>
	/// The first row (column) of the next page down (across): the one after the last shown whole,
	/// or after the partly shown one when none fits whole.
	/// </summary>
	internal int NextRow() { return this.MaxVisibleRow() + 1; }
	internal int NextColumn() { return this.MaxVisibleColumn() + 1; }

	/// <summary>
	/// The limits the pane scrolls within.
	/// </summary>
	internal CellLayout Extent() { return this; }
	internal int RowLimit() { return pane.GetPaneHost().GetVisibleRowCount(); }
	internal int ColumnLimit() { return pane.GetPaneHost().GetVisibleColumnCount(); }

	/// <summary>
	/// The column the layout lays out cells from (where text overflow is measured).
	/// </summary>
	internal int ActiveColumn() { return leftColumn; }

	internal void GetRange(ref Range2 range)
	{
		range.SetBounds(topRow, leftColumn, Math.Max(topRow, this.LastRow()), Math.Max(leftColumn, this.LastColumn()));
	}

	internal bool ContainsRows(int firstRow, int lastRow)
	{
		return !rows.IsEmpty() && lastRow >= topRow && firstRow <= this.LastRow();
	}

	internal bool Intersects(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		return this.ContainsRows(firstRow, lastRow) && !columns.IsEmpty() && lastColumn >= leftColumn && firstColumn <= this.LastColumn();
	}

	internal bool ᜀ(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		return this.Intersects(firstRow, firstColumn, lastRow, lastColumn);
	}

	internal bool Contains(IRange range)
	{
		return this.Intersects(range.Row, range.Column, range.Row + range.RowCount - 1, range.Column + range.ColumnCount - 1);
	}

	/// <summary>
	/// Lays the rows and columns out again from the pane's scroll position, noting how far they
	/// moved from the layout before.
	/// </summary>
	internal void Rebuild(TextMetrics textMetrics)
	{
		this.metrics = textMetrics;
		IPaneHost host = pane.GetPaneHost();
		Worksheet2 sheet = pane.GetSheet();
		shift.LoadFromSource();
		int oldRows = rows.Count();
		int oldColumns = columns.Count();
		int oldTop = topRow;
		int oldLeft = leftColumn;
		topRow = Math.Max(host.GetScrollRow(), host.GetFirstVisibleRow());
		leftColumn = Math.Max(host.GetScrollColumn(), host.GetFirstVisibleColumn());
		rows.Clear();
		int limit = host.GetVisibleRowCount();
		int y = top;
		for (int row = topRow; row <= limit && y < top + height; row++)
		{
			int size = sheet.GetRowHeightPixels(textMetrics, row);
			if (size > 0 && pane.IsPage() && !rows.IsEmpty() && y + size > top + height)
			{
				break;
			}
			if (size > 0)
			{
				rows.Add(row, y, size);
				y += size;
			}
		}
		columns.Clear();
		limit = host.GetVisibleColumnCount();
		int x = left;
		for (int column = leftColumn; column <= limit && x < left + width; column++)
		{
			int size = sheet.GetColumnWidthPixels(textMetrics, column);
			if (size > 0 && pane.IsPage() && !columns.IsEmpty() && x + size > left + width)
			{
				break;
			}
			if (size > 0)
			{
				columns.Add(column, x, size);
				x += size;
			}
		}
		// On a page the cells take the rows and columns laid out (what PrintLayoutBase measures).
		if (pane.IsPage())
		{
			this.SetArea(left, top, x - left, y - top);
		}
		shift.HorizontalAxis().SetCurrent(leftColumn);
		shift.VerticalAxis().SetCurrent(topRow);
		shift.HorizontalAxis().SetOffset(oldLeft == leftColumn ? 0 : this.ColumnOffset(textMetrics, oldLeft));
		shift.VerticalAxis().SetOffset(oldTop == topRow ? 0 : this.RowOffset(textMetrics, oldTop));
		shift.HorizontalAxis().SetRemaining(oldColumns != columns.Count() ? 1 : 0);
		shift.VerticalAxis().SetRemaining(oldRows != rows.Count() ? 1 : 0);
		pane.GetViewInfo().ClearDirtyFlags(DirtyFlags.Layout);
	}

	internal void Refresh(TextMetrics textMetrics)
	{
		this.Rebuild(textMetrics);
	}

	internal void Measure(TextMetrics textMetrics)
	{
		this.Rebuild(textMetrics);
	}

	internal int HorizontalStart() { return leftColumn; }
	internal int HorizontalLimit() { return this.LastColumn(); }
	internal int HorizontalSpeed() { return this.LastFullColumn(); }
	internal int VerticalStart() { return topRow; }
	internal int VerticalLimit() { return this.LastRow(); }
	internal int VerticalSpeed() { return this.LastFullRow(); }

	/// <summary>
	/// The pixel x where a column starts, also for a column outside the view.
	/// </summary>
	internal int ColumnOffset(TextMetrics textMetrics, int column)
	{
		ListMetrics item = columns.Find(column);
		if (item != null)
		{
			return item.Position();
		}
		Worksheet2 sheet = pane.GetSheet();
		if (column >= leftColumn)
		{
			return column > leftColumn ? left + sheet.GetColumnsWidthPixels(textMetrics, leftColumn, column - 1) : left;
		}
		return left - sheet.GetColumnsWidthPixels(textMetrics, column, leftColumn - 1);
	}

	internal int RowOffset(TextMetrics textMetrics, int row)
	{
		ListMetrics item = rows.Find(row);
		if (item != null)
		{
			return item.Position();
		}
		Worksheet2 sheet = pane.GetSheet();
		if (row >= topRow)
		{
			return row > topRow ? top + sheet.GetRowsHeightPixels(textMetrics, topRow, row - 1) : top;
		}
		return top - sheet.GetRowsHeightPixels(textMetrics, row, topRow - 1);
	}

	/// <summary>
	/// The pixels of a range of cells; with clip, only the part inside the cell area.
	/// </summary>
	internal CellBounds GetCellBounds(Range2 range, bool clip)
	{
		TextMetrics textMetrics = this.GetMetrics();
		int x1 = this.ColumnOffset(textMetrics, range.FirstColumn());
		int x2 = this.ColumnOffset(textMetrics, range.LastColumn() + 1);
		int y1 = this.RowOffset(textMetrics, range.FirstRow());
		int y2 = this.RowOffset(textMetrics, range.LastRow() + 1);
		if (clip)
		{
			x1 = Math.Max(x1, left);
			y1 = Math.Max(y1, top);
			x2 = Math.Min(x2, left + width);
			y2 = Math.Min(y2, top + height);
		}
		return CellBounds.ᜀ(x1, y1, Math.Max(x1, x2), Math.Max(y1, y2));
	}

	internal CellBounds GetBounds(Range2 range, bool clip)
	{
		return this.GetCellBounds(range, clip);
	}

	internal CellBounds GetBounds(IRange range, bool clip)
	{
		return this.GetCellBounds(HyperlinkLookup.ToCellRange(range), clip);
	}

	internal CellBounds GetPixelBounds(Range2 range, bool clip)
	{
		return this.GetCellBounds(range, clip);
	}

	/// <summary>
	/// The part of a pixel rectangle (a pane's) that the cells take.
	/// </summary>
	internal CellBounds GetPixelBounds(CellBounds pixels)
	{
		int x1 = Math.Max(pixels.Left(), left);
		int y1 = Math.Max(pixels.Top(), top);
		int x2 = Math.Min(pixels.Right(), left + width);
		int y2 = Math.Min(pixels.Bottom(), top + height);
		return CellBounds.ᜀ(x1, y1, Math.Max(x1, x2), Math.Max(y1, y2));
	}

	internal CellBounds Intersect(Range2 range, bool clip)
	{
		return this.GetCellBounds(range, clip);
	}

	internal CellBounds ᜀ(Range2 range, bool clip)
	{
		return this.GetCellBounds(range, clip);
	}

	/// <summary>
	/// The cell under a point; a point outside the view gives the nearest row or column there.
	/// </summary>
	internal Cell CellAt(int x, int y)
	{
		return new Cell(this.RowAt(y), this.ColumnAt(x));
	}

	internal Cell HitTest(int x, int y)
	{
		return this.CellAt(x, y);
	}

	internal Cell ᜃ(int x, int y)
	{
		return this.CellAt(x, y);
	}

	private int RowAt(int y)
	{
		ListMetrics item = rows.FindAt(y);
		if (item != null)
		{
			return item.Index();
		}
		Worksheet2 sheet = pane.GetSheet();
		TextMetrics textMetrics = this.GetMetrics();
		if (y < top)
		{
			int row = topRow;
			int position = top;
			while (row > 0 && position > y)
			{
				row--;
				position -= sheet.GetRowHeightPixels(textMetrics, row);
			}
			return row;
		}
		int last = rows.IsEmpty() ? topRow : rows.Last().Index();
		int end = rows.IsEmpty() ? top : rows.Last().End();
		while (last < RangeUtil.LastRow && end <= y)
		{
			last++;
			end += sheet.GetRowHeightPixels(textMetrics, last);
		}
		return last;
	}

	private int ColumnAt(int x)
	{
		ListMetrics item = columns.FindAt(x);
		if (item != null)
		{
			return item.Index();
		}
		Worksheet2 sheet = pane.GetSheet();
		TextMetrics textMetrics = this.GetMetrics();
		if (x < left)
		{
			int column = leftColumn;
			int position = left;
			while (column > 0 && position > x)
			{
				column--;
				position -= sheet.GetColumnWidthPixels(textMetrics, column);
			}
			return column;
		}
		int last = columns.IsEmpty() ? leftColumn : columns.Last().Index();
		int end = columns.IsEmpty() ? left : columns.Last().End();
		while (last < RangeUtil.LastColumn && end <= x)
		{
			last++;
			end += sheet.GetColumnWidthPixels(textMetrics, last);
		}
		return last;
	}

	/// <summary>
	/// The row (column) whose lower (right) divider lies at the end of the given row (column),
	/// shown or not, for resizing it.
	/// </summary>
	internal ListMetrics ᜃ(TextMetrics textMetrics, int row)
	{
		ListMetrics item = rows.Find(row);
		if (item != null)
		{
			return item;
		}
		if (row < 0 || row > RangeUtil.LastRow)
		{
			return null;
		}
		return new ListMetrics(row, this.RowOffset(textMetrics, row), pane.GetSheet().GetRowHeightPixels(textMetrics, row));
	}

	internal ListMetrics ᜂ(TextMetrics textMetrics, int column)
	{
		ListMetrics item = columns.Find(column);
		if (item != null)
		{
			return item;
		}
		if (column < 0 || column > RangeUtil.LastColumn)
		{
			return null;
		}
		return new ListMetrics(column, this.ColumnOffset(textMetrics, column), pane.GetSheet().GetColumnWidthPixels(textMetrics, column));
	}

	/// <summary>
	/// The top row that shows the given row whole at the bottom of the pane: rows above it are
	/// added while they still fit.
	/// </summary>
	internal int TopRowFor(TextMetrics textMetrics, int row)
	{
		Worksheet2 sheet = pane.GetSheet();
		int first = pane.GetPaneHost().GetFirstVisibleRow();
		int used = sheet.GetRowHeightPixels(textMetrics, row);
		int result = row;
		while (result > first)
		{
			int size = sheet.GetRowHeightPixels(textMetrics, result - 1);
			if (used + size > height)
			{
				break;
			}
			used += size;
			result--;
		}
		return result;
	}

	internal int LeftColumnFor(TextMetrics textMetrics, int column)
	{
		Worksheet2 sheet = pane.GetSheet();
		int first = pane.GetPaneHost().GetFirstVisibleColumn();
		int used = sheet.GetColumnWidthPixels(textMetrics, column);
		int result = column;
		while (result > first)
		{
			int size = sheet.GetColumnWidthPixels(textMetrics, result - 1);
			if (used + size > width)
			{
				break;
			}
			used += size;
			result--;
		}
		return result;
	}

	internal int GetTopRowFor(TextMetrics textMetrics, int row)
	{
		return this.TopRowFor(textMetrics, row);
	}

	internal int GetLeftColumnFor(TextMetrics textMetrics, int column)
	{
		return this.LeftColumnFor(textMetrics, column);
	}

	/// <summary>
	/// Scrolls the pane by count steps of one row (column) or one page, kept inside the rows
	/// (columns) the pane reaches, and lays it out again.
	/// </summary>
	internal void Scroll(bool vertical, ScrollHandler.ScrollDirection direction, bool byPage, int count)
	{
		IPaneHost host = pane.GetPaneHost();
		TextMetrics textMetrics = this.GetMetrics();
		Worksheet2 sheet = pane.GetSheet();
		int first = vertical ? host.GetFirstVisibleRow() : host.GetFirstVisibleColumn();
		int last = vertical ? host.GetVisibleRowCount() : host.GetVisibleColumnCount();
		int current = vertical ? topRow : leftColumn;
		int target = current;
		for (int step = 0; step < count; step++)
		{
			if (direction == ScrollHandler.ScrollDirection.Increment)
			{
				int page = vertical ? this.MaxVisibleRow() - topRow : this.MaxVisibleColumn() - leftColumn;
				target = byPage ? target + Math.Max(1, page) : this.NextShown(sheet, textMetrics, vertical, target, 1, last);
			}
			else if (direction == ScrollHandler.ScrollDirection.Decrement)
			{
				target = byPage ? (vertical ? this.TopRowFor(textMetrics, Math.Max(first, target - 1)) : this.LeftColumnFor(textMetrics, Math.Max(first, target - 1))) : this.NextShown(sheet, textMetrics, vertical, target, -1, first);
			}
		}
		target = Math.Max(first, Math.Min(target, last));
		if (target != current)
		{
			if (vertical)
			{
				host.SetScrollRow(target);
			}
			else
			{
				host.SetScrollColumn(target);
			}
		}
		this.Rebuild(textMetrics);
	}

	private int NextShown(Worksheet2 sheet, TextMetrics textMetrics, bool vertical, int index, int step, int limit)
	{
		int next = index + step;
		while (step > 0 ? next < limit : next > limit)
		{
			int size = vertical ? sheet.GetRowHeightPixels(textMetrics, next) : sheet.GetColumnWidthPixels(textMetrics, next);
			if (size > 0)
			{
				break;
			}
			next += step;
		}
		return next;
	}

	/// <summary>
	/// Notes cells that changed: those in view go to the layer for the next layout; true when
	/// any are in view (or when forced).
	/// </summary>
	internal bool Invalidate(CellCache layer, int firstRow, int firstColumn, int lastRow, int lastColumn, bool force)
	{
		bool visible = this.Intersects(firstRow, firstColumn, lastRow, lastColumn);
		if (visible || force)
		{
			layer.Add(firstRow, firstColumn, lastRow, lastColumn);
		}
		return visible || force;
	}

	internal bool InvalidateRange(CellCache layer, int firstRow, int firstColumn, int lastRow, int lastColumn, bool force)
	{
		return this.Invalidate(layer, firstRow, firstColumn, lastRow, lastColumn, force);
	}

	/// <summary>
	/// Whole rows changed (their heights, say): the rows in view from the first changed one down
	/// are noted.
	/// </summary>
	internal void InvalidateRows(CellCache layer, int firstRow, int lastRow)
	{
		if (this.ContainsRows(firstRow, Math.Max(lastRow, this.LastRow())))
		{
			layer.Add(Math.Max(firstRow, topRow), 0, Math.Max(this.LastRow(), lastRow), RangeUtil.LastColumn);
		}
	}

	/// <summary>
	/// The row (column) index a scroll anchor keeps: a row before the view maps to the first
	/// shown.
	/// </summary>
	internal int ᜄ(int row)
	{
		return Math.Max(row, topRow);
	}

	internal int ᜅ(int column)
	{
		return Math.Max(column, leftColumn);
	}

	/// <summary>
	/// Whether a point lies on an outline button or level label of the pane; the point is kept
	/// for ToggleOutline.
	/// </summary>
	internal bool HitTestOutline(int x, int y)
	{
		hitX = x;
		hitY = y;
		OutlineBand outline = pane.GetOutline();
		return outline != null && outline.HitTestAny(x, y);
	}

	/// <summary>
	/// Collapses or expands the outline group of the button last hit, or shows the levels up to
	/// the level label hit; true when the sheet changed.
	/// </summary>
	internal bool ToggleOutline(TextMetrics textMetrics)
	{
		OutlineBand outline = pane.GetOutline();
		IWorksheet worksheet = pane.GetPaneHost().GetWorksheet();
		if (outline == null || worksheet == null)
		{
			return false;
		}
		OutlineBand.OutlineLevel.OutlineButton button = outline.FindButton(hitX, hitY);
		if (button != null)
		{
			int index = button.Anchor();
			IRange summary = button.IsRowButton() ? worksheet.Cells[index, 0].EntireRow : worksheet.Cells[0, index].EntireColumn;
			summary.ShowDetail = !summary.ShowDetail;
			return true;
		}
		OutlineBand.OutlineLevel level = outline.FindLevel(hitX, hitY);
		if (level != null)
		{
			if (level.IsRowAxis())
			{
				worksheet.Outline.ShowLevels(level.Level(), 0);
			}
			else
			{
				worksheet.Outline.ShowLevels(0, level.Level());
			}
			return true;
		}
		return false;
	}

	private TextMetrics GetMetrics()
	{
		if (metrics == null)
		{
			IPaneHost host = pane.GetPaneHost();
			metrics = host.AcquireDrawContext();
			host.ReleaseDrawContext();
		}
		return metrics;
	}

	private static int FirstFull(ListMetrics.Bounds2 items, int end)
	{
		for (int i = 0; i < items.Count(); i++)
		{
			if (items.ItemAt(i).End() <= end)
			{
				return items.ItemAt(i).Index();
			}
		}
		return -1;
	}

	private static int LastFull(ListMetrics.Bounds2 items, int end)
	{
		for (int i = items.Count() - 1; i >= 0; i--)
		{
			if (items.ItemAt(i).End() <= end)
			{
				return items.ItemAt(i).Index();
			}
		}
		return -1;
	}
}
