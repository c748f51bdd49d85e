/*
 * Lays out the text of one visible worksheet row per element and keeps a list of these elements in
 * step with a pane's visible rows. Each element holds three cell lists: centre cells for the
 * columns the layout shows, and left and right lists for cells outside those columns whose text
 * overflows into view. AddCell fills the centre list, ApplyCenterAcross and ApplyOverflow widen a
 * cell by scanning neighbouring columns, and RefreshSurfaces builds the two overflow lists. The
 * row list moves, recycles and renders elements when the layout reports a shift, and marks rows
 * for invalidation in the pane's shared CellLayout.
 */
using System;
using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;

internal class CellLayoutElement : UIElement.RendererBase.SurfaceElement
{
	/// <summary>
	/// Holds one element per visible row of the pane; its size is set from the layout's visible row
	/// count by UpdateCount.
	/// </summary>
	internal class CellLayoutList : UIElement.UIList<CellLayoutElement>.SurfaceList
	{
		private PaneModel pane;

		/// <summary>
		/// An empty list yields -1 here and in LastRow, so callers can tell that no row is laid
		/// out.
		/// </summary>
		internal int FirstRow()
		{
			if (base.Count <= 0)
			{
				return -1;
			}
			return base.First.RowIndex();
		}

		internal int LastRow()
		{
			if (base.Count <= 0)
			{
				return -1;
			}
			return base.Last.RowIndex();
		}

		private ListMetrics.Bounds2 Rows()
		{
			return this.Layout().VisibleRows();
		}

		private PaneModel Pane()
		{
			return this.pane;
		}

		private CellLayout Layout()
		{
			return this.pane.Layout();
		}

		internal CellLayoutList(PaneModel pane)
		{
			this.pane = pane;
		}

		/// <summary>
		/// On a full refresh the whole sheet range is invalidated and true is returned whatever
		/// Invalidate reports. Otherwise every element that reports NeedsInvalidate gets its whole
		/// row invalidated, across columns 0 to 16383, and the result is true only if at least one
		/// Invalidate call reported a change.
		/// </summary>
		internal bool RefreshRange(LayoutContext context)
		{
			CellLayout layout = this.Layout();
			CellCache layer = context.Layer();
			bool changed = context.IsFullRefresh();
			if (!changed)
			{
				for (int i = 0; i < base.Count; i++)
				{
					CellLayoutElement element = this[i];
					if (element.NeedsInvalidate(context))
					{
						int row = element.RowIndex();
						if (layout.Invalidate(layer, row, 0, row, 16383, false))
						{
							changed = true;
						}
					}
				}
			}
			else
			{
				layout.Invalidate(layer, 0, 0, 1048575, 16383, false);
			}
			return changed;
		}

		/// <summary>
		/// Returns true if at least one row passed all three tests below and Invalidate reported a
		/// change for it.
		/// </summary>
		internal bool RefreshIntersecting(LayoutContext context)
		{
			CellLayout layout = this.Layout();
			CellCache layer = context.Layer();
			CellSpanList spans = layer.DirtySpans();
			bool result = false;
			for (int i = 0; i < base.Count; i++)
			{
				CellLayoutElement element = this[i];
				int row = element.RowIndex();
				// ContainsColumn tests the spans' rows (see Range2.ContainsColumn), so a row is
				// refreshed only when it lies in a dirty span and its overflow boundary moved.
				if (spans.ContainsColumn(row) && element.BoundaryChanged(context) && layout.Invalidate(layer, row, 0, row, 16383, false))
				{
					result = true;
				}
			}
			return result;
		}

		internal override UIElement CreateUIElement()
		{
			return new CellLayoutElement();
		}

		/// <summary>
		/// Stops at the first element whose extended text reaches past the layout's right edge.
		/// </summary>
		internal bool HasPendingChanges(LayoutContext context)
		{
			for (int i = 0; i < base.Count; i++)
			{
				if (this[i].ExtendsPastRightEdge(context))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// A vertical shift reuses the existing elements by moving them between slots and
		/// offsetting their cells, rather than laying the rows out again. Any other change keeps
		/// the slots and only clears the cells of affected rows.
		/// </summary>
		internal void ShiftRows(LayoutContext context)
		{
			ShapeRenderer renderer = context.Renderer();
			CellLayout layout = context.Layout();
			ShiftChange change = layout.GetShiftChange();
			this.SetUIElementSurface(renderer, false);
			if (change.IsVerticalMoving())
			{
				ShiftChange.ShiftSpec spec = change.VerticalAxis();
				if (spec.HasDelta())
				{
					int shift = spec.Direction();
					int offset = spec.Offset();
					// Negative offset: the element at i+shift moves down to slot i, the first
					// shift elements are recycled, and the freed tail slots become null. Example:
					// Count 5 and shift 2 recycle slots 0 and 1, move elements 2, 3 and 4 to slots
					// 0, 1 and 2, and null slots 3 and 4. Each slot is recycled before it is
					// overwritten, so no element is lost.
					if (offset < 0)
					{
						int i;
						for (i = 0; i < base.Count; i++)
						{
							int source = i + shift;
							if (i < shift)
							{
								this.AddRecyclable(this[i]);
							}
							if (source < base.Count)
							{
								CellLayoutElement moved = this[source];
								this[i] = moved;
								moved.Offset(0, offset);
							}
							else
							{
								this[i] = null;
							}
						}
						this.UpdateCount();
						base.AssureItems();
					}
					else
					{
						// The count is updated first, so the backward walk starts from the new
						// last slot. Walking from the end means each source slot is read before it
						// is overwritten. Example: Count 5 and shift 2 give recycleStart 2, so
						// slots 4 and 3 are recycled and then receive elements 2 and 1, slot 2
						// receives element 0, and slots 1 and 0 become null.
						this.UpdateCount();
						int j = base.Count - 1;
						int recycleStart = j - shift;
						while (j >= 0)
						{
							int source = j - shift;
							if (j > recycleStart)
							{
								this.AddRecyclable(this[j]);
							}
							if (source >= 0)
							{
								CellLayoutElement moved = this[source];
								this[j] = moved;
								moved.Offset(0, offset);
							}
							else
							{
								this[j] = null;
							}
							j--;
						}
						base.AssureItems();
					}
				}
				else
				{
					this.UpdateCount();
				}
			}
			else
			{
				CellSpanList spans = context.ChangedSpans();
				// A row's cells are cleared when the whole sheet is flagged, when the row has left
				// the layout's rows, or when a changed span holds the row at the active column.
				bool entireSheet = spans.IsSingleFlagged();
				int activeColumn = layout.ActiveColumn();
				for (int k = 0; k < base.Count; k++)
				{
					CellLayoutElement element = this[k];
					int row = element.RowIndex();
					if (entireSheet || !layout.ContainsRows(row, row) || spans.Contains(row, activeColumn))
					{
						element.ClearCells();
					}
				}
				this.UpdateCount();
			}
		}

		/// <summary>
		/// Removes the list's UI elements in recycle mode and then resets the list's surface.
		/// </summary>
		internal void ReleaseSurface(LayoutContext context)
		{
			ShapeRenderer renderer = context.Renderer();
			base.RemoveUIElements(renderer, LinePaintMode.Recycle);
			base.ResetUIElementSurface(renderer, false);
		}

		/// <summary>
		/// The overlay items are released before any row is rendered. Rows then render top to
		/// bottom inside the surface that is set and reset around the loop.
		/// </summary>
		internal void RelayoutAll(LayoutContext context)
		{
			ShapeRenderer renderer = context.Renderer();
			this.SetUIElementSurface(renderer, true);
			this.Pane().Overlay().ReleaseItems(context);
			for (int i = 0; i < base.Count; i++)
			{
				this[i].Render(context);
			}
			base.ResetUIElementSurface(renderer, true);
		}

		private void UpdateCount()
		{
			base.SetCount(this.Rows().Count());
		}
	}

	/// <summary>
	/// Set by LayoutOverflow when an overflow cell is clipped and not visible. Cleared by Prepare
	/// and read by NeedsInvalidate.
	/// </summary>
	private bool needsInvalidate;

	private int rowIndex;

	private int columnStart;

	private int columnEnd;

	private readonly LayoutCell.LayoutCellList centerCells = new LayoutCell.LayoutCellList();

	private readonly LayoutCell.LayoutCellList leftCells = new LayoutCell.LayoutCellList();

	private readonly LayoutCell.LayoutCellList rightCells = new LayoutCell.LayoutCellList();

	internal LayoutCell.LayoutCellList CenterList()
	{
		return this.centerCells;
	}

	internal LayoutCell.LayoutCellList RightList()
	{
		return this.rightCells;
	}

	internal LayoutCell.LayoutCellList LeftList()
	{
		return this.leftCells;
	}

	internal int ColumnEnd()
	{
		return this.columnEnd;
	}

	internal int ColumnStart()
	{
		return this.columnStart;
	}

	internal int RowIndex()
	{
		return this.rowIndex;
	}

	internal override ElementKind GetKind()
	{
		return ElementKind.CellLayout;
	}

	/// <summary>
	/// Clears all three cell lists, so a reused element starts with no cells.
	/// </summary>
	internal override void Recycle()
	{
		base.Recycle();
		this.ClearCells();
	}

	internal override void ClearCells()
	{
		this.centerCells.Reset(0);
		this.leftCells.Reset(0);
		this.rightCells.Reset(0);
	}

	/// <summary>
	/// Must run before AddCell, which uses rowIndex and the column span set here on the context.
	/// </summary>
	internal void Prepare(LayoutContext context, int row, int columnStart, int columnEnd)
	{
		ShapeRenderer renderer = context.Renderer();
		this.InvalidateSurface(renderer);
		this.SetSurface(renderer, false);
		this.rowIndex = row;
		this.columnStart = columnStart;
		this.columnEnd = columnEnd;
		this.needsInvalidate = false;
		// The centre list covers the columns the layout shows, so the overflow boundaries below
		// compare against them.
		this.centerCells.SetRange(context.Layout().LeftColumn(), context.Layout().LastColumn());
		context.SetColumnSpan(this.centerCells.StartColumn(), this.centerCells.EndColumn(), columnEnd);
	}

	/// <summary>
	/// The left list scans leftward (direction -1) from the context's left boundary against the
	/// centre list's start column. The right list scans rightward against its end column.
	/// Afterwards the UI elements of all three lists are removed in recycle mode.
	/// </summary>
	internal void RefreshSurfaces(LayoutContext context)
	{
		ShapeRenderer renderer = context.Renderer();
		this.LayoutOverflow(context, this.leftCells, context.LeftBoundary(), this.centerCells.StartColumn(), -1);
		this.LayoutOverflow(context, this.rightCells, context.RightBoundary(), this.centerCells.EndColumn(), 1);
		this.centerCells.RemoveUIElements(renderer, LinePaintMode.Recycle);
		this.leftCells.RemoveUIElements(renderer, LinePaintMode.Recycle);
		this.rightCells.RemoveUIElements(renderer, LinePaintMode.Recycle);
		this.ResetSurface(renderer, false);
	}

	/// <summary>
	/// A merged cell is given the merge area's bounds and anchored at its own row and column. It is
	/// acquired even when it has no value, but it is loaded and arranged only when it has one, and
	/// it never goes through center-across or overflow. A plain cell without a value adds nothing
	/// and does not advance the context through SkipTo.
	/// </summary>
	internal void AddCell(LayoutContext context, IRange cell, IRange mergeArea, int column, ref CellBounds bounds)
	{
		if (cell != mergeArea)
		{
			int row = cell.Row;
			int cellColumn = cell.Column;
			IValue value = context.Values()[row, cellColumn];
			CellBounds mergeBounds = context.Layout().GetBounds(mergeArea, true);
			LayoutCell layoutCell = this.AcquireCell(context, column);
			layoutCell.SetMerged(true);
			layoutCell.SetCell(this.rowIndex, column);
			layoutCell.SetAnchor(row, cellColumn);
			layoutCell.SetBounds(mergeBounds.X(), mergeBounds.Y(), mergeBounds.Width(), mergeBounds.Height());
			if (value != null)
			{
				layoutCell.Load(context, cell, value);
				layoutCell.Arrange(context, cell);
				return;
			}
		}
		else
		{
			IValue value = context.Values()[this.rowIndex, column];
			if (value != null)
			{
				LayoutCell layoutCell = this.AcquireCell(context, column);
				layoutCell.SetCell(this.rowIndex, column);
				layoutCell.SetBounds(bounds.X(), bounds.Y(), bounds.Width(), bounds.Height());
				layoutCell.Load(context, cell, value);
				// Center-across runs before Arrange, so Arrange sees any widened width. Overflow
				// is measured after Arrange.
				this.ApplyCenterAcross(context, layoutCell);
				layoutCell.Arrange(context, cell);
				this.ApplyOverflow(context, layoutCell);
			}
		}
	}

	internal override void Offset(int x, int y)
	{
		this.centerCells.Offset(x, y);
		this.leftCells.Offset(x, y);
		this.rightCells.Offset(x, y);
	}

	/// <summary>
	/// The list is always emptied first, and it stays empty when the context disallows overflow.
	/// When the start column equals the boundary and ScanAll is off, nothing is scanned. Each step
	/// asks the context for the next column in the given direction and ends when the same column
	/// comes back. The candidate is a temporary cell, released on every pass, that is laid out like
	/// a centre cell and kept only if it is visible.
	/// </summary>
	private void LayoutOverflow(LayoutContext context, LayoutCell.LayoutCellList cells, int column, int boundary, int direction)
	{
		cells.Reset(0);
		if (!context.CanOverflow())
		{
			return;
		}
		bool adjacent = column == boundary;
		bool scanAll = context.ScanAll();
		if (!adjacent || scanAll)
		{
			CellLayout layout = context.Layout();
			int leftEdge = layout.LeftEdge();
			int rightEdge = layout.RightEdge();
			while (true)
			{
				int next = context.NextColumn(this.rowIndex, column, direction, adjacent);
				if (next == column)
				{
					break;
				}
				IRange range = context.Cells()[this.rowIndex, next];
				IValue value = context.Values()[this.rowIndex, next];
				LayoutCell cell = context.CreateCell();
				LayoutCell previous = cells.Next();
				if (previous != null)
				{
					cell.CopyFrom(previous);
				}
				if (direction < 0)
				{
					cell.SetOverflowLeft(true);
				}
				else
				{
					cell.SetOverflowRight(true);
				}
				cell.SetAdjacent(adjacent);
				cell.SetCell(this.rowIndex, next);
				cell.Load(context, range, value);
				if (cell.HasContent())
				{
					int width = context.GetColumnWidth(next);
					cell.SetBounds(0, this.ColumnStart(), width, this.ColumnEnd());
					this.ApplyCenterAcross(context, cell);
					cell.Arrange(context, range);
					this.ApplyOverflow(context, cell);
					bool visible = false;
					// A left cell is shifted against the left edge and is visible if its right
					// side passes that edge. A right cell is shifted so that it lands against the
					// right edge and is visible if its left side starts before that edge.
					if (cell.CanOverflow())
					{
						if (direction < 0)
						{
							cell.Offset(leftEdge - context.LeftOffset(), 0);
							visible = (cell.Right() > leftEdge);
						}
						else
						{
							cell.Offset(rightEdge + context.RightOffset() - width, 0);
							visible = (cell.Left() < rightEdge);
						}
					}
					if (visible)
					{
						cells.Add().Assign(cell);
					}
					else if (cell.IsClipped())
					{
						this.needsInvalidate = true;
					}
				}
				cell.Release();
				// Without ScanAll only the first candidate is examined. Later candidates are
				// marked adjacent.
				if (!scanAll)
				{
					break;
				}
				column = next;
				adjacent = true;
			}
		}
	}

	/// <summary>
	/// Returns true only when overflow is allowed and either ScanAll is set or a context boundary
	/// differs from the centre list's start or end column.
	/// </summary>
	private bool BoundaryChanged(LayoutContext context)
	{
		if (context.CanOverflow())
		{
			if (context.ScanAll())
			{
				return true;
			}
			if (context.LeftBoundary() != this.centerCells.StartColumn())
			{
				return true;
			}
			if (context.RightBoundary() != this.centerCells.EndColumn())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// SkipTo always runs. A plain cell passes its own column, and a center-across cell passes the
	/// last column it spans. Example: a cell in column 3 with right edge 100, followed by empty,
	/// same-aligned columns 4 and 5 of width 50 and a value in column 6, gets lastColumn 5 and a
	/// right edge of 200.
	/// </summary>
	private void ApplyCenterAcross(LayoutContext context, LayoutCell cell)
	{
		int lastColumn;
		if (cell.IsCenterAcross())
		{
			int column = cell.Column();
			int right = cell.Right();
			int extendedRight;
			this.ScanSameAlignment(context, column, right, cell.HorizontalAlignment(), out lastColumn, out extendedRight);
			if (right != extendedRight)
			{
				cell.SetExtendsRight(true);
				cell.SetRightExtended(true);
				cell.SetWidth(extendedRight - cell.Left());
			}
		}
		else
		{
			lastColumn = cell.Column();
		}
		context.SkipTo(lastColumn);
	}

	/// <summary>
	/// Runs only for cells that need overflow and whose measured text is wider than the cell.
	/// Example for Left: left 0, right 60, text 130 gives limit 130, and columns of width 50 push
	/// reached to 110 and then 160, so the width becomes 160.
	/// </summary>
	private void ApplyOverflow(LayoutContext context, LayoutCell cell)
	{
		if (!cell.NeedsOverflow())
		{
			return;
		}
		cell.MeasureText(context);
		int textWidth = (int)cell.TextWidth();
		if (textWidth <= cell.Width())
		{
			return;
		}
		switch (cell.HorizontalAlignment())
		{
		case HAlign.Left:
		{
			cell.SetExtendsRight(true);
			bool skipValues = cell.SkipsValues();
			int column = cell.Column();
			int left = cell.Left();
			int right = cell.Right();
			int limit = left + textWidth;
			int lastColumn;
			int reached;
			this.ScanRight(context, column, right, limit, skipValues, out lastColumn, out reached);
			if (right == reached)
			{
				return;
			}
			cell.SetRightExtended(true);
			cell.SetWidth(reached - left);
			return;
		}
		case HAlign.Center:
		case HAlign.CenterAcrossSelection:
		{
			// The extend flags are set before scanning, so they hold even if no neighbour column
			// is taken.
			cell.SetExtendsLeft(true);
			cell.SetExtendsRight(true);
			bool skipValues = cell.SkipsValues();
			int column = cell.Column();
			int left = cell.Left();
			int right = cell.Right();
			// Integer halves: left 100, right 160 and text 101 give center 130, halfWidth 50, and
			// limits 80 and 180.
			int center = (left + right) / 2;
			int halfWidth = textWidth / 2;
			int leftLimit = center - halfWidth;
			int leftColumn;
			int leftReached;
			this.ScanLeft(context, column, left, leftLimit, skipValues, out leftColumn, out leftReached);
			if (left != leftReached)
			{
				cell.SetLeftExtended(true);
				cell.SetCenter(center);
				cell.SetLeft(leftReached);
				cell.SetWidth(right - leftReached);
			}
			int rightLimit = center + halfWidth;
			int anchorColumn = context.AnchorColumn();
			int rightColumn;
			int rightReached;
			// The right scan starts from the context's anchor column, not the cell's. The width
			// uses the current Left, so it also covers any extension made by the left scan.
			this.ScanRight(context, anchorColumn, right, rightLimit, skipValues, out rightColumn, out rightReached);
			if (right != rightReached)
			{
				cell.SetRightExtended(true);
				cell.SetCenter(center);
				cell.SetWidth(rightReached - cell.Left());
				return;
			}
			return;
		}
		case HAlign.Right:
		{
			cell.SetExtendsLeft(true);
			bool skipValues = cell.SkipsValues();
			int column = cell.Column();
			int left = cell.Left();
			int right = cell.Right();
			int limit = right - textWidth;
			int lastColumn;
			int reached;
			this.ScanLeft(context, column, left, limit, skipValues, out lastColumn, out reached);
			if (left == reached)
			{
				return;
			}
			cell.SetLeftExtended(true);
			cell.SetLeft(reached);
			cell.SetWidth(right - reached);
			return;
		}
		default:
			return;
		}
	}

	/// <summary>
	/// Cells whose column lies below the context's insert threshold go in at the context's insert
	/// index; all other cells are appended.
	/// </summary>
	private LayoutCell AcquireCell(LayoutContext context, int column)
	{
		if (column < context.InsertThreshold())
		{
			int index = context.InsertIndex();
			return this.centerCells.Insert(index);
		}
		return this.centerCells.Add();
	}

	/// <summary>
	/// Checks only the last centre cell and each left overflow cell.
	/// </summary>
	private bool ExtendsPastRightEdge(LayoutContext context)
	{
		int rightEdge = context.Layout().RightEdge();
		LayoutCell last = this.centerCells.Last;
		if (last != null && last.IsExtended() && last.Right() > rightEdge)
		{
			return true;
		}
		for (int i = 0; i < this.leftCells.Count; i++)
		{
			LayoutCell cell = this.leftCells[i];
			if (cell.IsExtended() && cell.Right() > rightEdge)
			{
				return true;
			}
		}
		return false;
	}

	private bool NeedsInvalidate(LayoutContext context)
	{
		return this.needsInvalidate || this.centerCells.NeedsInvalidate(context) || this.leftCells.NeedsInvalidate(context) || this.rightCells.NeedsInvalidate(context);
	}

	/// <summary>
	/// Zero-width columns are passed without ending the scan. The scan stops at the first visible
	/// column that holds a value, has a different alignment or is blocked, and steps back so
	/// lastColumn is the last column taken. Running past 16383 leaves the column at 16384, which
	/// Math.Min clamps.
	/// </summary>
	private void ScanSameAlignment(LayoutContext context, int column, int position, HAlign alignment, out int lastColumn, out int reached)
	{
		IRange cells = context.Cells();
		IValues values = context.Values();
		int maxColumn = 16383;
		for (column++; column <= maxColumn; column++)
		{
			int width = context.GetColumnWidth(column);
			if (width > 0)
			{
				if (values[this.rowIndex, column] != null || cells[this.rowIndex, column].HorizontalAlignment != alignment || context.IsBlocked(this.rowIndex, column))
				{
					column--;
					break;
				}
				position += width;
			}
		}
		lastColumn = Math.Min(column, maxColumn);
		reached = position;
	}

	/// <summary>
	/// Adds column widths until position reaches limit, or until a column is blocked or holds a
	/// value that skipValues does not allow. When the scan ends at column 16383, reached is raised
	/// to at least the limit.
	/// </summary>
	private void ScanRight(LayoutContext context, int column, int position, int limit, bool skipValues, out int lastColumn, out int reached)
	{
		IValues values = context.Values();
		int maxColumn = 16383;
		for (column++; limit > position && column <= maxColumn; column++)
		{
			int width = context.GetColumnWidth(column);
			if (width > 0)
			{
				if ((!skipValues && values[this.rowIndex, column] != null) || context.IsBlocked(this.rowIndex, column))
				{
					column--;
					break;
				}
				position += width;
			}
		}
		lastColumn = Math.Min(column, maxColumn);
		reached = position;
		if (lastColumn == maxColumn)
		{
			reached = Math.Max(reached, limit);
		}
	}

	/// <summary>
	/// Mirrors ScanRight, subtracting widths while moving toward column 0. A stopping column is
	/// stepped past with column++, and reaching column 0 lowers reached to at most the limit.
	/// </summary>
	private void ScanLeft(LayoutContext context, int column, int position, int limit, bool skipValues, out int lastColumn, out int reached)
	{
		IValues values = context.Values();
		int minColumn = 0;
		column--;
		while (limit < position && column >= minColumn)
		{
			int width = context.GetColumnWidth(column);
			if (width > 0)
			{
				if ((!skipValues && values[this.rowIndex, column] != null) || context.IsBlocked(this.rowIndex, column))
				{
					column++;
					break;
				}
				position -= width;
			}
			column--;
		}
		lastColumn = Math.Max(column, minColumn);
		reached = position;
		if (lastColumn == minColumn)
		{
			reached = Math.Min(reached, limit);
		}
	}

	/// <summary>
	/// Renders the left, centre and right lists in that order between BeginElement and EndElement.
	/// </summary>
	private void Render(LayoutContext context)
	{
		ShapeRenderer renderer = context.Renderer();
		this.BeginRender(renderer);
		context.BeginElement(this);
		this.leftCells.Render(context);
		this.centerCells.Render(context);
		this.rightCells.Render(context);
		context.EndElement();
	}

	/// <summary>
	/// Draws the row's cell text in the order Render lays it out (a renderer that draws at once).
	/// </summary>
	internal override void Paint(ShapeRenderer renderer)
	{
		// Each cell is drawn in solid mode, unlike the recycle mode used when cells are removed.
		foreach (LayoutCell.LayoutCellList cells in new LayoutCell.LayoutCellList[] { this.leftCells, this.centerCells, this.rightCells })
		{
			for (int i = 0; i < cells.Count; i++)
			{
				cells[i].ApplyAction(renderer, LinePaintMode.Solid);
			}
		}
	}
}
