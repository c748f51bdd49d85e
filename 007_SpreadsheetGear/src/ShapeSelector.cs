/*
 * Forwards its interaction and shape-owner arguments unchanged to SelectToolBase.
 */
using SpreadsheetGear.Drawing;

internal class ShapeSelector : SelectToolBase
{
    internal ShapeSelector(WindowInteractionBase A_0, ShapeOwner A_1)
        : base(A_0, A_1)
    {
    }
}
