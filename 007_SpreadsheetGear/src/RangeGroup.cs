using System;
using SpreadsheetGear;

internal class RangeGroup
{
	/// <summary>
	/// Both span lists are built with the same argument that ResetSelection later passes to Reset.
	/// </summary>
	internal RangeGroup()
	{
		this.selection = new CellSpanList(1);
		this.previousSelection = new CellSpanList(1);
	}

	internal Range2 CurrentArea()
	{
		return this.currentArea;
	}

	internal int ActiveCellAreaIndex()
	{
		return this.activeCellAreaIndex;
	}

	internal void ActiveCellAreaIndex(int A_0)
	{
		this.activeCellAreaIndex = A_0;
	}

	internal int ActivePaneIndex()
	{
		return this.activePaneIndex;
	}

	internal void ActivePaneIndex(int A_0)
	{
		this.activePaneIndex = A_0;
	}

	internal bool HasSelection()
	{
		return this.AreaCount() > 0;
	}

	internal bool IsDirty()
	{
		return this.isDirty;
	}

	internal void IsDirty(bool A_0)
	{
		this.isDirty = A_0;
	}

	/// <summary>
	/// True when any selected area contains the area stored by ActiveArea; with no areas the loop
	/// never runs and the result is false.
	/// </summary>
	internal bool ContainsActiveArea()
	{
		for (int i = 0; i < this.AreaCount(); i++)
		{
			if (this.selection[i].Contains(this.activeArea))
			{
				return true;
			}
		}
		return false;
	}

	internal CellSpanList Selection()
	{
		return this.selection;
	}

	internal int AreaCount()
	{
		return this.selection.Count();
	}

	internal void ActiveArea(Range2 A_0)
	{
		this.activeArea = A_0;
	}

	internal void PushArea(Range2 A_0)
	{
		this.PushBounds(A_0.FirstRow(), A_0.FirstColumn(), A_0.LastRow(), A_0.LastColumn());
	}

	internal void PushBounds(int A_0, int A_1, int A_2, int A_3)
	{
		// The whole selection is copied into previousSelection before appending, so
		// previousSelection holds the state just before the latest change.
		this.previousSelection.CopyFrom(this.selection);
		this.selection.Add(A_0, A_1, A_2, A_3);
	}

	/// <summary>
	/// Reports whether anything was selected before clearing. Both lists are reset, so the earlier
	/// snapshot is discarded too.
	/// </summary>
	internal bool ResetSelection()
	{
		bool result = this.AreaCount() > 0;
		this.selection.Reset(1);
		this.previousSelection.Reset(1);
		return result;
	}

	internal bool SetCurrentArea(Range2 A_0)
	{
		return this.SetCurrentBounds(A_0.FirstRow(), A_0.FirstColumn(), A_0.LastRow(), A_0.LastColumn());
	}

	/// <summary>
	/// Returns true only when the bounds differ from the current area. In that case the old area
	/// goes into previousArea, and the new bounds are set and normalized.
	/// </summary>
	internal bool SetCurrentBounds(int A_0, int A_1, int A_2, int A_3)
	{
		bool num = !this.currentArea.Matches(A_0, A_1, A_2, A_3);
		if (num)
		{
			this.previousArea = this.currentArea;
			this.currentArea.SetBounds(A_0, A_1, A_2, A_3);
			this.currentArea.Normalize();
		}
		return num;
	}

	internal bool ReplaceSelection(Range2 A_0)
	{
		return this.ReplaceSelectionBounds(A_0.FirstRow(), A_0.FirstColumn(), A_0.LastRow(), A_0.LastColumn());
	}

	/// <summary>
	/// With exactly one area, nothing happens when that area already matches. With zero or several
	/// areas, the replacement always runs: the selection collapses to this single area and the
	/// method returns true.
	/// </summary>
	internal bool ReplaceSelectionBounds(int A_0, int A_1, int A_2, int A_3)
	{
		bool num;
		if (this.AreaCount() == 1)
		{
			num = !this.selection.First().Matches(A_0, A_1, A_2, A_3);
		}
		else
		{
			num = true;
		}
		if (num)
		{
			this.previousSelection.CopyFrom(this.selection);
			this.selection.Reset(1);
			this.selection.Add(A_0, A_1, A_2, A_3);
		}
		return num;
	}

	/// <summary>
	/// Rebuilds the state from a window. It clears everything, then pushes each area in the
	/// window's order, then records the active cell's merge area, area index and pane index. Each
	/// push re-snapshots, so after three areas previousSelection holds the first two.
	/// </summary>
	internal void CaptureWindow(IWorksheetWindowInfo A_0)
	{
		this.ResetSelection();
		IRange rangeSelection = A_0.RangeSelection;
		int areaCount = rangeSelection.AreaCount;
		for (int i = 0; i < areaCount; i++)
		{
			Range2 area = HyperlinkLookup.ToCellRange(rangeSelection.GetArea(i));
			this.PushArea(area);
		}
		Range2 activeCellArea = HyperlinkLookup.ToCellRange(A_0.ActiveCell.MergeArea);
		this.SetCurrentArea(activeCellArea);
		this.ActiveCellAreaIndex(A_0.ActiveCellAreaIndex);
		this.ActivePaneIndex(A_0.ActivePane.Index);
	}

	internal bool UpdateArea(int A_0, int A_1, int A_2, int A_3, int A_4)
	{
		// The snapshot and write happen only when the bounds differ, so an unchanged update leaves
		// previousSelection as it was.
		bool num = !this.selection[A_0].Matches(A_1, A_2, A_3, A_4);
		if (num)
		{
			this.previousSelection.CopyFrom(this.selection);
			this.selection.SetAt(A_0, A_1, A_2, A_3, A_4);
		}
		return num;
	}

	internal bool UpdateCurrentArea(Range2 A_0)
	{
		return this.UpdateArea(this.ActiveCellAreaIndex(), A_0.FirstRow(), A_0.FirstColumn(), A_0.LastRow(), A_0.LastColumn());
	}

	/// <summary>
	/// Targets the highest index, so right after PushArea it resizes the area just added.
	/// </summary>
	internal bool UpdateLastArea(Range2 A_0)
	{
		return this.UpdateArea(this.AreaCount() - 1, A_0.FirstRow(), A_0.FirstColumn(), A_0.LastRow(), A_0.LastColumn());
	}

	private Range2 currentArea;

	private Range2 previousArea;

	private CellSpanList selection;

	private CellSpanList previousSelection;

	private Range2 activeArea;

	private int activeCellAreaIndex;

	private int activePaneIndex;

	private bool isDirty;
}
