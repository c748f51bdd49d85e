/*
 * Handles clicks and double clicks on shapes. After the base handler processes either, the
 * matching shape action is raised on the workbook view unless the base cancelled it.
 */
using SpreadsheetGear.Windows.Controls;

internal class ShapeClickHandler : ShapeClickHandlerBase
{
	internal ShapeClickHandler(PointerState pointerState, IEditor editor) : base(pointerState, editor)
	{
	}

	internal override void OnClick(MouseInput mouseInput)
	{
		base.OnClick(mouseInput);
		if (!base.IsCancelled())
			FireShapeAction(ShapeActionType.Click);
	}

	internal override void OnDoubleClick(MouseInput mouseInput)
	{
		base.OnDoubleClick(mouseInput);
		if (!base.IsCancelled())
			FireShapeAction(ShapeActionType.DoubleClick);
	}

	private void FireShapeAction(ShapeActionType actionType)
	{
		// Pointer-driven shape actions pass no control, unlike the TextChanged action raised from
		// the cell editor.
		GetWorkbookView().FireShapeAction(base.GetShapeName(), actionType, null);
	}

	private WorkbookView GetWorkbookView()
	{
		return (WorkbookView)base.GetHost();
	}
}
