/*
 * Paints menu items with the professional renderer, recording a square check area during each
 * item's background pass and drawing an extra window-text check mark there when the window colour
 * is black.
 */
using System.Windows.Forms;
using System.Drawing;

internal class CheckMenuRenderer : ToolStripProfessionalRenderer {
	private Rectangle checkBounds;


	internal Rectangle GetCheckBounds() { return checkBounds; }


	protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
	{
		var contentRect = e.Item.ContentRectangle;
		checkBounds.X = contentRect.X + 1; checkBounds.Y = contentRect.Y; 
		// The square's side is the content height minus one, so a 22-pixel-high item gives a 21 by
		// 21 box starting one pixel in from the left.
		checkBounds.Width = checkBounds.Height = contentRect.Height - 1;
		base.OnRenderMenuItemBackground(e);
	}


	protected override void OnRenderItemCheck(ToolStripItemImageRenderEventArgs e)
	{
		if (ShapeGeometry.IsWindowColorBlack()) DrawCheckMark(e.Graphics, checkBounds);
		base.OnRenderItemCheck(e);
	}

	/// <summary>
	/// A check mark in the window text colour, which stays visible on a dark window.
	/// </summary>
	private static void DrawCheckMark(System.Drawing.Graphics graphics, System.Drawing.Rectangle bounds)
	{
		ControlPaint.DrawMenuGlyph(graphics, bounds, MenuGlyph.Checkmark, System.Drawing.SystemColors.WindowText, System.Drawing.SystemColors.Window);
	}
}
