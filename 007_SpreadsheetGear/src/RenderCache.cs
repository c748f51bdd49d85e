/// <summary>
/// The active cell as a pane's selection painter last found it: which pane holds it and its
/// pixels there, drawn as the heavy frame around the active cell.
/// </summary>
internal class RenderCache
{
	private readonly CellRenderer owner;
	private CellBounds activeBounds;

	internal RenderCache(CellRenderer owner)
	{
		this.owner = owner;
	}

	/// <summary>
	/// The index of the pane the window's active cell is in.
	/// </summary>
	internal int ActivePaneIndex()
	{
		return owner.GetSheetContext().ActivePaneIndex();
	}

	/// <summary>
	/// Finds the active cell's pixels (its merged area's) in this pane.
	/// </summary>
	internal void Prepare()
	{
		ShapeOwner sheet = owner.GetSheetContext();
		Range2 active = HyperlinkLookup.ToCellRange(sheet.ActiveCell().MergeArea);
		activeBounds = owner.GetCellRange(active, false);
	}

	internal void Draw(ShapeRenderer renderer)
	{
		if (activeBounds.IsEmpty())
		{
			return;
		}
		CellBounds frame = activeBounds;
		frame.Inflate(-1, -1);
		renderer.DrawBounds(renderer.CreatePenWidth(SpreadsheetGear.SystemColors.WindowText, 2f), frame);
	}
}
