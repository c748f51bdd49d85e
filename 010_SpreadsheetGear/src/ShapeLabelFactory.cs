/*
 * Supplies shape control positioners that scale graphics paths, one for the background layer and
 * one for the foreground layer.
 */
using SpreadsheetGear.Shapes;

internal class ShapeLabelFactory : ShapeFactoryBase
{
	internal ShapeLabelFactory(ControlKind owner): base(owner)
	{
	}

	internal override IControlPositioner CreateOverallBackgroundControlPositioner(ShapeView.ChangeControlPositionReason A_0, IShape A_1)
	{
		// The sheet window, the reason for the position change, the shape and the picture viewer
		// are passed on to ControlPositionerFactory.
		return ControlPositionerFactory.CreateScaledGraphicsPathBackgroundControlPositioner(base.GetSheetView().GetSheetWindow(), A_0, A_1, base.GetPictureViewer());
	}

	internal override IControlPositioner CreateOverallForegroundControlPositioner(ShapeView.ChangeControlPositionReason A_0, IShape A_1)
	{
		return ControlPositionerFactory.CreateScaledGraphicsPathForegroundControlPositioner(base.GetSheetView().GetSheetWindow(), A_0, A_1, base.GetPictureViewer());
	}
}
