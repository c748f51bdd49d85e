/*
 * Forwards its interaction and shape-tool arguments unchanged to FreehandToolBase.
 */
using System.Windows.Forms;

internal class FreehandTool : FreehandToolBase
{
    internal FreehandTool(WindowInteractionBase A_0, ShapeToolBase A_1)
        : base(A_0, A_1)
    {
    }
}
