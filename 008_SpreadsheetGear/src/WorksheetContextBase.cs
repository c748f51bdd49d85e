/// <summary>
/// Base for trackers bound to one owner, exposing its active sheet, panes, ranges and text metrics.
/// </summary>
internal abstract class WorksheetContextBase : SelectionTracker
{
	private Chart2 owner;

	private PaneBase cachedPane;

	internal WorksheetContextBase(MouseInteractionBase interaction, Chart2 chart)
		: base(interaction)
	{
		owner = chart;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsReadOnly()
	{
		return !GetOwner().ᜣ();
	}

	internal override void OnCellActivated(CellPosition position, out SelectionTracker next)
	{
		base.OnCellActivated(position, out next);
		// Captures the active pane at activation so later code can compare it with the current
		// one.
		cachedPane = ActiveRange();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal CursorState GetSheetSettings()
	{
		return GetOwner().cwy();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal CellVisibility GetFormatCache()
	{
		return ActiveRange().CellVisibility();
	}

	/// <summary>
	/// Null until a cell has been activated.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal PaneBase CachedRange()
	{
		return cachedPane;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal PaneBase SelectionRange()
	{
		return GetOwner().ᜭ();
	}

	/// <summary>
	/// Read live from the owner on each call, unlike CachedRange.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal PaneBase ActiveRange()
	{
		return GetOwner().ᜮ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ColumnInfo2 GetColumnInfo()
	{
		return ActiveRange().VisibilityChecks();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal SpreadsheetGear.IRange GetUsedRange()
	{
		return GetOwner().cxh();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal PageSlot GetRowInfo()
	{
		return ActiveRange().ViewScroller();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ContentRange GetMergeInfo()
	{
		return ActiveRange().VisibleArea();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ScrollController GetFrozenPanes()
	{
		return GetOwner().cxl();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal CellInfo GetActiveCellInfo()
	{
		return GetOwner().ᝠ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal SpreadsheetGear.IWorksheet GetWorksheet()
	{
		return GetOwner().cxp();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal Worksheet2 GetDocumentInfo()
	{
		return GetOwner().cxq();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal SpreadsheetGear.IWorksheet GetActiveWorksheet()
	{
		return GetActiveCellInfo().cvh();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal Chart2 GetOwner()
	{
		return owner;
	}

	internal TextMetricsBase GetSheetState()
	{
		return GetOwner().ᝡ();
	}

	internal void ResetSheet()
	{
		GetOwner().ᝢ();
	}
}
