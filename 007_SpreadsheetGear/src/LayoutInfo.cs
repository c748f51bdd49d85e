using SpreadsheetGear;

/// <summary>
/// Where a cell of a pane lies in its merged area: on which edges of the area, and whether it is
/// merged at all. A cell that is not merged is its own area and lies on every edge.
/// </summary>
internal class LayoutInfo
{
	private readonly PaneModel pane;

	internal LayoutInfo(PaneModel pane)
	{
		this.pane = pane;
	}

	internal bool IsMerged(int row, int column)
	{
		IRange area = this.MergeArea(row, column);
		return area.RowCount > 1 || area.ColumnCount > 1;
	}

	internal bool IsLeftEdge(int row, int column)
	{
		return this.MergeArea(row, column).Column == column;
	}

	internal bool IsTopEdge(int row, int column)
	{
		return this.MergeArea(row, column).Row == row;
	}

	internal bool IsRightEdge(int row, int column)
	{
		IRange area = this.MergeArea(row, column);
		return area.Column + area.ColumnCount - 1 == column;
	}

	internal bool IsBottomEdge(int row, int column)
	{
		IRange area = this.MergeArea(row, column);
		return area.Row + area.RowCount - 1 == row;
	}

	private IRange MergeArea(int row, int column)
	{
		return pane.GetPaneHost().GetWorksheet().Cells[row, column].MergeArea;
	}
}
