/*
 * Renders a shape by passing the workbook view and the two points it receives to
 * ContextMenuHelper.ᜀ. The view is obtained by casting the result of the base ᜧ method through
 * object.
 */
using SpreadsheetGear;
using SpreadsheetGear.Calculation;
using SpreadsheetGear.Data;
using SpreadsheetGear.Drawing;
using SpreadsheetGear.Rendering;
using SpreadsheetGear.Windows.Forms;

internal class HighlightPainter : HighlightToolBase
{
    internal HighlightPainter(WindowInteractionBase A_0, ShapeOwner A_1)
        : base(A_0, A_1)
    {
    }

    protected override void RenderShape(IntPoint A_0, IntPoint A_1)
    {
        ContextMenuHelper.ᜀ(GetWorkbookView(), A_0, A_1);
    }

    private WorkbookView GetWorkbookView()
    {
        return (WorkbookView)(object)ᜧ();
    }
}
