/*
 * After the base class handles a shape click or double click, raises the matching ShapeActionType
 * on the workbook view, but only when ᜄ returns false.
 */
using System.Windows.Forms;
using SpreadsheetGear.Windows.Forms;

internal class ShapeActionTool : ExpressionFlags
{
    internal ShapeActionTool(WindowInteractionBase A_0, ShapeToolBase A_1)
        : base(A_0, A_1)
    {
    }

    internal override void OnShapeClicked(InputEventArgs A_0)
    {
        base.OnShapeClicked(A_0);
        if (!ᜄ())
        {
            RaiseShapeAction(ShapeActionType.Click);
        }
    }

    internal override void OnShapeDoubleClicked(InputEventArgs A_0)
    {
        base.OnShapeDoubleClicked(A_0);
        if (!ᜄ())
        {
            RaiseShapeAction(ShapeActionType.DoubleClick);
        }
    }

    private void RaiseShapeAction(ShapeActionType A_0)
    {
        GetWorkbookView().FireShapeAction(ᜁ(), A_0, null);
    }

    private WorkbookView GetWorkbookView()
    {
        // The result of GetSession is cast through object, so a session that is not a WorkbookView
        // throws InvalidCastException.
        return (WorkbookView)(object)GetSession();
    }
}
