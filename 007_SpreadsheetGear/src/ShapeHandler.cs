/*
 * Builds the shape objects for a worksheet pane from a shape command and shape, passing the
 * window's view model and this pane's index to FormControlShape's CreateFromControl (layer) or
 * Create (handle).
 */
using System.Windows.Forms;
using SpreadsheetGear.Commands;
using SpreadsheetGear.Shapes;

internal class ShapeHandler : WorksheetPane
{
	internal ShapeHandler(ShapeOwner owner) : base(owner)
	{
	}
	#region Shape overrides
	internal override ShapeFilter3 BuildShapeLayer(ShapeBase.ShapeCommand command, IShape shape)
	{
		return FormControlShape.CreateFromControl(this.GetWindow().GetViewModel(), command, shape, this.GetPaneIndex());
	}

	internal override ShapeFilter3 BuildShapeHandle(ShapeBase.ShapeCommand command, IShape shape)
	{
		return FormControlShape.Create(this.GetWindow().GetViewModel(), command, shape, this.GetPaneIndex());
	}
	#endregion
}
