/*
 * Handles horizontal scroll pointer input for a workbook view. Before the base handler runs, it
 * moves the pointer's Y coordinate into viewport space. It declines when the view has no
 * horizontal scrollbar presenter.
 */
using SpreadsheetGear.Windows.Controls;

internal class HorizontalScrollHandler : HorizontalScrollHandlerBase
{
	internal HorizontalScrollHandler(PointerState pointerState) : base(pointerState)
	{
	}

	internal override bool HandleHorizontalScroll(MouseInput mouseInput)
	{
		// Without a horizontal scrollbar presenter the base handler is never called, and false
		// reports the event as unhandled.
		if (GetWorkbookView().HasHorizontalScrollbarsPresenter)
		{
			mouseInput = OffsetScrollEvent(mouseInput);
			return base.HandleHorizontalScroll(mouseInput);
		}
		return false;
	}

	internal override MouseInput OffsetScrollEvent(MouseInput mouseInput)
	{
		// Builds a new input whose Y is measured from the viewport top; for example, Y 150 with a
		// viewport top of 40 becomes 110. Buttons, click count, X and modifiers are passed through
		// as they are.
		return new MouseInput(mouseInput.GetButtons(), mouseInput.GetClickCount(), mouseInput.GetX(), mouseInput.GetY() - base.GetViewport().GetTop(), mouseInput.GetModifiers());
	}

	private WorkbookView GetWorkbookView()
	{
		return (WorkbookView)base.GetHost();
	}
}
