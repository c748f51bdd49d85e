/// <summary>
/// Base for trackers bound to one owner, exposing its active sheet, panes, ranges and text metrics.
/// </summary>
internal abstract class WorksheetContextBase : SheetToolBase
{
	private ShapeOwner owner;

	private WorksheetPane cachedPane;

	internal WorksheetContextBase(WindowInteractionBase interaction, ShapeOwner chart)
		: base(interaction)
	{
		owner = chart;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsReadOnly()
	{
		return !GetOwner().ᜣ();
	}

	internal override void OnCellActivated(InputEventArgs position, out SheetToolBase next)
	{
		base.OnCellActivated(position, out next);
		// Captures the active pane at activation so later code can compare it with the current
		// one.
		cachedPane = ActiveRange();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal CellSpanList GetSheetSettings()
	{
		return GetOwner().cwy();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal PageLayout GetFormatCache()
	{
		return ActiveRange().GetScrollInfo();
	}

	/// <summary>
	/// Null until a cell has been activated.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal WorksheetPane CachedRange()
	{
		return cachedPane;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal WorksheetPane SelectionRange()
	{
		return GetOwner().ᜭ();
	}

	/// <summary>
	/// Read live from the owner on each call, unlike CachedRange.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal WorksheetPane ActiveRange()
	{
		return GetOwner().ᜮ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal LayoutInfo GetColumnInfo()
	{
		return ActiveRange().GetLayoutInfo();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal SpreadsheetGear.IRange GetUsedRange()
	{
		return GetOwner().cxh();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal PaneModel GetRowInfo()
	{
		return ActiveRange().Viewport();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal CellLayout GetMergeInfo()
	{
		return ActiveRange().GetVisibleRange();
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
	internal ShapeOwner GetOwner()
	{
		return owner;
	}

	internal TextMetrics GetSheetState()
	{
		return GetOwner().ᝡ();
	}

	internal void ResetSheet()
	{
		GetOwner().ᝢ();
	}
}
