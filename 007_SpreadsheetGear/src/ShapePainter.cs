/*
 * Renders a shape by passing the workbook view, cast from the base ᜧ result, together with the two
 * given points to ContextMenuHelper.ᜀ.
 */
using SpreadsheetGear;
using SpreadsheetGear.Data;
using SpreadsheetGear.Drawing;
using SpreadsheetGear.Rendering;
using SpreadsheetGear.Windows.Forms;

internal class ShapePainter : PaintToolBase
{
    internal ShapePainter(WindowInteractionBase A_0, ShapeOwner A_1)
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
