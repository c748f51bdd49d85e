/*
 * Computes the vertical metrics of a GDI+ font in the drawing context's units, and stores them
 * with the text, top inset and style passed in. The constructor scales the family's design-unit
 * line spacing, cell ascent and cell descent by the em size over the em height. Accessors return
 * the stored values. The ellipsis width is measured on first request and reused after that.
 */
using System;
using System.Drawing;

internal class FontInfo : IDisposable
{
	internal FontInfo(GraphicsContext graphics, Font font, string text, float topInset, FontStyle z)
	{
		this.font = font;
		this.text = text;
		this.topInset = topInset;
		this.z = z;
		FontFamily fontFamily = font.FontFamily;
		FontStyle fontStyle = font.Style;
		double emSizeInMillimeters = (double)font.SizeInPoints * (double)GdiPainter.UnitsPerInch(graphics.Graphics, graphics.Graphics.DpiY) / 72;
		int emHeight = fontFamily.GetEmHeight(fontStyle);
		int lineSpacing = fontFamily.GetLineSpacing(fontStyle);
		int cellAscent = fontFamily.GetCellAscent(fontStyle);
		int cellDescent = fontFamily.GetCellDescent(fontStyle);
		heightWith = emSizeInMillimeters * lineSpacing / emHeight;
		heightWithout = emSizeInMillimeters * cellAscent / emHeight;
		heightBelow = emSizeInMillimeters * cellDescent / emHeight;
	}

	internal Font Font() { return font; }
	internal double Ascent() { return heightWithout; }
	internal double Descent() { return heightBelow; }
	internal double LineSpacing() { return heightWith; }
	internal string Text() { return text; }
	internal float Spacing() { return topInset; }
	internal FontStyle TextStyle() {
		return z;
	}

	/// <summary>
	/// Disposes the Font passed to the constructor, so this object owns it.
	/// </summary>
	public void Dispose()
	{
		font.Dispose();
		font = null;
		text = null;
	}

	internal float GetEllipsisWidth(GraphicsContext graphics)
	{
		// SizeF.IsEmpty is true only when both width and height are zero, so a zero measurement
		// would be taken again on the next call.
		if (ellipseDotWidth.IsEmpty)
			ellipseDotWidth = graphics.Graphics.MeasureString("...", Font(), 0, GdiPainter.DefaultFormat);
		return ellipseDotWidth.Width;
	}

	private string text;
	private Font font;
	private float topInset;
	private FontStyle z;
	private double heightWith;
	private double heightWithout;
	private double heightBelow;
	private SizeF ellipseDotWidth;
}
