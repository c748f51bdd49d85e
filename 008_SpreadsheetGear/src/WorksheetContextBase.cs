/// <summary>
/// Tool base bound to a shape owner that exposes the owner's worksheet, panes, selection, edit
/// session and metrics. Most accessors read from the owner, or from its active pane, on every call.
/// The only value held between calls is the pane saved by FindTargetTool, which CachedRange returns
/// even if the active pane changes later. Handling is skipped whenever the owner's active view is
/// not selected.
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
	internal override bool ShouldSkipHandling()
	{
		return !GetOwner().IsActiveViewSelected();
	}

	internal override void FindTargetTool(InputEventArgs position, out SheetToolBase next)
	{
		base.FindTargetTool(position, out next);
		// The snapshot is taken after the base call, and CachedRange returns null until this has
		// run once.
		cachedPane = ActiveRange();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal CellSpanList GetSheetSettings()
	{
		return GetOwner().SelectionAddresses();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal PageLayout GetFormatCache()
	{
		return ActiveRange().GetScrollInfo();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal WorksheetPane CachedRange()
	{
		return cachedPane;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal WorksheetPane SelectionRange()
	{
		// Comes from the owner's hit pane, not its active pane.
		return GetOwner().HitPane();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal WorksheetPane ActiveRange()
	{
		return GetOwner().ActivePane();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal OutlineBand GetColumnInfo()
	{
		return ActiveRange().GetLayoutInfo();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal SpreadsheetGear.IRange GetUsedRange()
	{
		return GetOwner().SelectionRange();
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
	internal ShapeToolBase GetFrozenPanes()
	{
		return GetOwner().GetViewModel();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal EditSession GetActiveCellInfo()
	{
		return GetOwner().GetEditSession();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal SpreadsheetGear.IWorksheet GetWorksheet()
	{
		return GetOwner().Worksheet();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal Worksheet2 GetDocumentInfo()
	{
		return GetOwner().WorksheetView();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal SpreadsheetGear.IWorksheet GetActiveWorksheet()
	{
		// Resolved through the edit session's window, so it can differ from GetWorksheet, which
		// asks the owner directly.
		return GetActiveCellInfo().GetWindow().ActiveWorksheet;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ShapeOwner GetOwner()
	{
		return owner;
	}

	/// <summary>
	/// Pairs with ResetSheet, which calls the owner's ReleaseMetrics.
	/// </summary>
	internal TextMetrics GetSheetState()
	{
		return GetOwner().AcquireMetrics();
	}

	internal void ResetSheet()
	{
		GetOwner().ReleaseMetrics();
	}
}
