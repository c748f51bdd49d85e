/*
 * Forwards its interaction and layout-provider arguments unchanged to ShapeToolBase2.
 */
using System.Windows.Forms;

internal class LineTool : ShapeToolBase2
{
    internal LineTool(WindowInteractionBase A_0, LayoutProvider A_1)
        : base(A_0, A_1)
    {
    }
}
