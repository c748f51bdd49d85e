/*
 * Layer bound to a sheet context that adds nothing to ViewLayerBase.
 */
using SpreadsheetGear;
using SpreadsheetGear.Windows.Forms;

internal class GridLayer : ViewLayerBase
{
	internal GridLayer(SheetContext A_0) : base(A_0) {}
}
