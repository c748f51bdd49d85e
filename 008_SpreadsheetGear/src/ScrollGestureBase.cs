/// <summary>
/// Wraps a shape tool controller and holds back small moves right after a scroll begins.
/// BeginScroll sets a flag, and while it is set ScrollBy drops moves whose two inherited offsets
/// are both under DragThreshold in magnitude. The first larger move, or EndScroll, clears the flag.
/// </summary>
internal abstract class ScrollGestureBase : SheetToolBase
{
	private ShapeToolBase scrollController;

	private bool scrollStarted;

	private const int DragThreshold = 3;

	internal ScrollGestureBase(WindowInteractionBase interaction, ShapeToolBase controller)
		: base(interaction)
	{
		scrollController = controller;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ShapeToolBase GetScrollController()
	{
		return scrollController;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ShapeBase.ShapeCommand GetScrollMetrics()
	{
		return GetScrollController().ᜑ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ShapeHost GetScrollState()
	{
		return GetScrollController().GetHost();
	}

	internal void EndScroll()
	{
		GetScrollController().ᜠ();
		// Ending also clears the pane that the host is tracking.
		GetScrollState().ClearTrackedPane();
		scrollStarted = false;
	}

	internal void BeginScroll()
	{
		GetScrollController().ᜟ();
		scrollStarted = true;
	}

	internal void ScrollBy(int left, int top, int right, int bottom, MoveMode mode)
	{
		// Offsets (2, -1) are dropped, while (3, 0) passes and clears the flag, so any small moves
		// after it are forwarded.
		if (scrollStarted && System.Math.Abs(GetRowOffset()) < DragThreshold && System.Math.Abs(GetSheetIndex()) < DragThreshold)
		{
			return;
		}
		scrollStarted = false;
		GetScrollController().ᜀ(left, top, right, bottom, mode);
	}
}
