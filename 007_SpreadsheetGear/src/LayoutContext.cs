using System;
using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;

/// <summary>
/// One layout pass over the cells of a pane: the renderer and text measurer, the sheet with its
/// cells and values, the changed areas, and the running state of the row being laid out (the
/// columns its own cells cover, where spilled text from off-screen cells starts, and the column
/// a centred or widened cell reaches).
/// </summary>
internal class LayoutContext
{
	private const int OverflowSearchLimit = 256;

	private readonly PaneModel pane;
	private readonly ShapeRenderer renderer;
	private readonly TextMetrics metrics;
	private readonly Worksheet2 sheet;
	private readonly IRange cells;
	private readonly IValues values;
	private readonly CellCache layer;
	private readonly CellSpanList changed;
	private readonly bool fullRefresh;
	private readonly LayoutCell scratch = new LayoutCell();
	private LayoutCell spare;
	private CellLayoutElement element;
	private ElementState state;
	private bool needsRefresh;
	private int leftBoundary;
	private int rightBoundary;
	private int anchorColumn;
	private int leftOffset;
	private int rightOffset;

	internal LayoutContext(PaneModel pane, ShapeRenderer renderer)
	{
		this.pane = pane;
		this.renderer = renderer;
		this.metrics = renderer.GetOwner();
		this.sheet = pane.GetSheet();
		IWorksheet worksheet = pane.GetPaneHost().GetWorksheet();
		this.cells = worksheet.Cells;
		this.values = (IValues)worksheet;
		this.layer = pane.GetPaneHost().GetSheetLayer() ?? new CellCache();
		this.changed = layer.DirtySpans();
		// Without a record of the changed areas (the pane moved, or the whole pane was marked),
		// every cell is laid out.
		this.fullRefresh = changed.Count() == 0 || pane.GetViewInfo().HasAnchor();
	}

	internal PaneModel ᜑ() { return pane; }
	internal ShapeRenderer Renderer() { return renderer; }
	internal ShapeRenderer GetRenderer() { return renderer; }
	internal ShapeRenderer ᜃ() { return renderer; }
	internal TextMetrics GetMetrics() { return metrics; }
	internal CellLayout Layout() { return pane.GetCellLayout(); }
	internal CellLayout GetCellLayout() { return pane.GetCellLayout(); }
	internal Worksheet2 GetSheet() { return sheet; }
	internal Worksheet2 kme() { return sheet; }
	internal IRange Cells() { return cells; }
	internal IRange ᜁ() { return cells; }
	internal IValues Values() { return values; }
	internal IValues kmc() { return values; }
	internal CellCache Layer() { return layer; }

	/// <summary>
	/// The areas of the sheet that changed since the pane last laid them out.
	/// </summary>
	internal CellSpanList ChangedSpans() { return changed; }
	internal CellSpanList ᜌ() { return changed; }

	/// <summary>
	/// Every cell of the pane is laid out anew (the layout moved, or nothing says what changed).
	/// </summary>
	internal bool IsFullRefresh() { return fullRefresh; }
	internal bool ᜋ() { return fullRefresh; }

	/// <summary>
	/// Off-screen cells are searched one by one for text spilling into view only on a full pass.
	/// </summary>
	internal bool ScanAll() { return fullRefresh; }

	/// <summary>
	/// Formulas are shown instead of values.
	/// </summary>
	internal bool ᜉ() { return pane.GetPaneHost().DisplayFormulas(); }

	/// <summary>
	/// Zero values are shown.
	/// </summary>
	internal bool ᜊ() { return pane.GetPaneHost().DisplayZeros(); }

	/// <summary>
	/// Text spills into neighbouring empty cells unless formulas are shown.
	/// </summary>
	internal bool CanOverflow() { return !this.ᜉ(); }

	/// <summary>
	/// The widest extent text of a cell that does not wrap may take: the pane's cell area.
	/// </summary>
	internal double ᜏ() { return pane.GetCellLayout().Width(); }

	internal ElementState ᜄ() { return state; }

	internal void SetState(ElementState value)
	{
		state = value;
	}

	/// <summary>
	/// Cells whose look depends on more than their value (conditional formats) ask for the next
	/// refresh to lay them out again.
	/// </summary>
	internal void SetNeedsRefresh(bool value)
	{
		needsRefresh |= value;
	}

	internal void ᜀ(bool value)
	{
		this.SetNeedsRefresh(value);
	}

	internal bool NeedsRefresh() { return needsRefresh; }

	internal int GetColumnWidth(int column)
	{
		return column < 0 || column > RangeUtil.LastColumn ? 0 : sheet.GetColumnWidthPixels(metrics, column);
	}

	internal int ᜁ(int column)
	{
		return this.GetColumnWidth(column);
	}

	/// <summary>
	/// Text cannot spill over a cell of a merged area.
	/// </summary>
	internal bool IsBlocked(int row, int column)
	{
		IRange area = cells[row, column].MergeArea;
		return area.RowCount > 1 || area.ColumnCount > 1;
	}

	internal bool ᜁ(int row, int column)
	{
		return this.IsBlocked(row, column);
	}

	/// <summary>
	/// A fresh cell for measuring; the same one each time.
	/// </summary>
	internal LayoutCell ᜡ()
	{
		scratch.Reset();
		return scratch;
	}

	/// <summary>
	/// A cell to lay an off-screen neighbour out in before it is copied into the row.
	/// </summary>
	internal LayoutCell CreateCell()
	{
		if (spare == null)
		{
			spare = new LayoutCell();
		}
		spare.Reset();
		return spare;
	}

	/// <summary>
	/// The columns the row being laid out shows: spilled text comes from beyond them.
	/// </summary>
	internal void SetColumnSpan(int startColumn, int endColumn, int columnEnd)
	{
		leftBoundary = startColumn;
		rightBoundary = endColumn;
		anchorColumn = startColumn;
		leftOffset = rightOffset = 0;
	}

	internal int LeftBoundary() { return leftBoundary; }
	internal int RightBoundary() { return rightBoundary; }

	/// <summary>
	/// The last column the cell laid out last reaches (a centred or widened cell covers several).
	/// </summary>
	internal int AnchorColumn() { return anchorColumn; }

	internal void SkipTo(int column)
	{
		anchorColumn = Math.Max(anchorColumn, column);
	}

	/// <summary>
	/// Cells are kept in column order by adding them at the end.
	/// </summary>
	internal int InsertThreshold() { return -1; }
	internal int InsertIndex() { return 0; }

	/// <summary>
	/// The next column from the given one in the direction (-1 left, +1 right) holding a value,
	/// within a bounded search; the given column itself when there is none. The pixels between
	/// the view's edge and the found cell are kept for LeftOffset and RightOffset.
	/// </summary>
	internal int NextColumn(int row, int column, int direction, bool adjacent)
	{
		int next = column;
		for (int step = 0; step < OverflowSearchLimit; step++)
		{
			int candidate = next + direction;
			if (candidate < 0 || candidate > RangeUtil.LastColumn)
			{
				return column;
			}
			next = candidate;
			if (values[row, next] != null)
			{
				if (direction < 0)
				{
					leftOffset = this.EdgeDistance(next, leftBoundary, -1);
				}
				else
				{
					rightOffset = this.EdgeDistance(rightBoundary, next, 1);
				}
				return next;
			}
			if (this.IsBlocked(row, next))
			{
				return column;
			}
		}
		return column;
	}

	/// <summary>
	/// Pixels from the left of the visible area back to the left of the spilling cell.
	/// </summary>
	internal int LeftOffset() { return leftOffset; }

	/// <summary>
	/// Pixels from the right of the visible area on to the right of the spilling cell.
	/// </summary>
	internal int RightOffset() { return rightOffset; }

	/// <summary>
	/// The row element being drawn: its cells draw onto its surface.
	/// </summary>
	internal void BeginElement(CellLayoutElement row)
	{
		element = row;
		renderer.BeginGroup(row);
	}

	internal void EndElement()
	{
		if (element != null)
		{
			renderer.EndGroup(element);
			element = null;
		}
	}

	private int EdgeDistance(int first, int last, int direction)
	{
		int total = 0;
		if (direction < 0)
		{
			for (int column = first; column < last; column++)
			{
				total += this.GetColumnWidth(column);
			}
		}
		else
		{
			for (int column = first + 1; column <= last; column++)
			{
				total += this.GetColumnWidth(column);
			}
		}
		return total;
	}
}
