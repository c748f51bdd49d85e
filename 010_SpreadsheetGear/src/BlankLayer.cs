/*
 * Grid layer variant whose CanSelect returns false, so it does not take selection.
 */
using SpreadsheetGear;
using SpreadsheetGear.Windows.Forms;

internal class BlankLayer : GridLayer
{
	internal BlankLayer(SheetContext A_0) : base(A_0) {}

	internal override bool CanSelect() { return false; }
}
