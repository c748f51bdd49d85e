/*
 * Records a square check area, one pixel in from the left of each menu item's content and one
 * pixel shorter than it, while the item's background renders. The later check rendering may paint
 * a selection highlight there before drawing the default check.
 */
using System.Drawing;
using System.Windows.Forms;

internal class DropDownRenderer : ToolStripProfessionalRenderer
{
    Rectangle checkBounds;

    internal Rectangle CheckBounds() { return checkBounds; }

	protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
    {
        Rectangle r = e.Item.ContentRectangle;
        checkBounds.X = r.X + 1;
        checkBounds.Y = r.Y;
        checkBounds.Width = checkBounds.Height = r.Height - 1;

        base.OnRenderMenuItemBackground(e);
    }

    protected override void OnRenderItemCheck(ToolStripItemImageRenderEventArgs e)
    {
        if (DrawingHelpers.ᜀ())
            SpreadsheetUiHelpers.DrawSelectionHighlight(e.Graphics, checkBounds);
        base.OnRenderItemCheck(e);
    }
}
