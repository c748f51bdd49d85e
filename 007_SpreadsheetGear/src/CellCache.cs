/// <summary>
/// The cells of a sheet that changed since its views last drew them, kept as areas. A view's
/// layouts add the areas they invalidate; a batch (BeginBatch to EndBatch) collects the changes
/// of one update pass, and while a batch is open further updates wait for it. Shapes changed
/// since the last paint are flagged apart from cells.
/// </summary>
internal class CellCache
{
	private readonly CellSpanList dirty = new CellSpanList(4);
	private int batchDepth;
	private bool shapesChanged;

	/// <summary>
	/// Records cells that must be laid out again.
	/// </summary>
	internal void Add(int row, int column, int lastRow, int lastColumn)
	{
		dirty.Add(row, column, lastRow, lastColumn);
	}

	/// <summary>
	/// The changed areas of the open update pass.
	/// </summary>
	internal CellSpanList DirtySpans()
	{
		return dirty;
	}

	/// <summary>
	/// True while an update pass is open.
	/// </summary>
	internal bool HasEntries()
	{
		return batchDepth > 0;
	}

	/// <summary>
	/// True when cells or shapes changed since the last clear.
	/// </summary>
	internal bool IsModified()
	{
		return dirty.Count() > 0 || shapesChanged;
	}

	internal void MarkShapesChanged()
	{
		shapesChanged = true;
	}

	internal void BeginBatch()
	{
		batchDepth++;
	}

	/// <summary>
	/// Closing the outermost pass drops the areas it collected: the views have them now.
	/// </summary>
	internal void EndBatch()
	{
		if (batchDepth > 0 && --batchDepth == 0)
		{
			dirty.Reset(4);
		}
	}

	/// <summary>
	/// Forgets every changed cell.
	/// </summary>
	internal void Clear()
	{
		dirty.Reset(4);
	}

	/// <summary>
	/// Forgets the changes and any open pass.
	/// </summary>
	internal void Reset()
	{
		dirty.Reset(4);
		batchDepth = 0;
	}

	internal void ResetShapes()
	{
		shapesChanged = false;
	}
}
