/*
 * Wraps one GDI+ brush and paints straight onto the target Graphics with it, with no transform.
 * Each fill call hands the brush to the matching GDI+ fill method, and each text call hands it to
 * DrawString. The wrapper owns the brush and disposes it. The only state shared across instances
 * is a static flag that, once set, makes every later long string be cut to 32000 characters.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using SpreadsheetGear.Drawing;

#region Helper Classes

internal class BrushFill : FillBrush
{
	#region Instance Fields

	private Brush brush;

	/// <summary>
	/// Static, so once any instance sets it, DrawString2 on every instance cuts text longer than
	/// 32000 characters before drawing, and nothing here clears it.
	/// </summary>
	private static bool truncateLongText;

	#endregion

	#region Constructors

	internal BrushFill(Brush fillBrush) { brush = fillBrush; }

	#endregion

	#region Methods

	[System.Runtime.CompilerServices.SpecialName]
	internal Brush FillBrush() { return brush; }

	internal override SpreadsheetGear.Color Color
	{
		get
		{
		// Only a SolidBrush has one color to report; a hatch or any other brush reports
		// Colors.Empty.
		return FillBrush() is SolidBrush
			? SpreadsheetGear.Drawing.Color.GetSpreadsheetGearColor((FillBrush() as SolidBrush).Color)
			: SpreadsheetGear.Colors.Empty;
		}
	}

	/// <summary>
	/// The cast throws InvalidCastException unless the brush is a HatchBrush; SolidFill likewise
	/// needs a SolidBrush.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal HatchBrush HatchFill() { return (HatchBrush)brush; }

	[System.Runtime.CompilerServices.SpecialName]
	internal SolidBrush SolidFill() { return (SolidBrush)brush; }

	internal override void DrawRectangle(GraphicsContext target, Rectangle bounds) { target.Graphics.FillEllipse(brush, bounds); }

	internal override void FillPath2(GraphicsContext target, GraphicsPath path) { target.Graphics.FillPath(brush, path); }

	internal override void DrawArc(GraphicsContext target, int left, int top, int width, int height, float startAngle, float sweepAngle) { target.Graphics.FillPie(brush, left, top, width, height, startAngle, sweepAngle); }

	internal override void FillPolygon2(GraphicsContext target, Point[] points) { target.Graphics.FillPolygon(brush, points); }

	internal override void DrawPolygon(GraphicsContext target, PointF[] points) { target.Graphics.FillPolygon(brush, points); }

	internal override void FillRectangle2(GraphicsContext target, Rectangle bounds) { target.Graphics.FillRectangle(brush, bounds); }

	internal override void FillRectangleF(GraphicsContext target, RectangleF bounds) { target.Graphics.FillRectangle(brush, bounds); }

	internal override void DrawEllipse(GraphicsContext target, int left, int top, int width, int height) { target.Graphics.FillRectangle(brush, left, top, width, height); }

	/// <summary>
	/// The brush passed to the constructor is disposed here, so it must not be used elsewhere
	/// afterwards.
	/// </summary>
	internal override void Dispose() { brush.Dispose(); }

	/// <summary>
	/// Tries the full text first. If GDI+ throws before the flag is set, the error is swallowed,
	/// the text is cut to its first 32000 characters, the flag is set and the loop retries; a
	/// second failure is rethrown. Once the flag is set, a 40000-character string skips the first
	/// attempt and its first 32000 characters are drawn on the next pass.
	/// </summary>
	internal override void DrawString2(string text, Font font, GraphicsContext target, RectangleF layout, StringFormat format)
	{
		while (true)
		{
			try
			{
				if (!truncateLongText || (text.Length <= 32000))
				{
					target.Graphics.DrawString(text, font, brush, layout, format);
					break;
				}
			}
			catch
			{
				if (truncateLongText)
					throw;
			}
			text = text.Substring(0, 32000);
			truncateLongText = true;
		}
	}

	internal override void DrawStringAt(string text, Font font, GraphicsContext target, float x, float y, StringFormat format) { target.Graphics.DrawString(text, font, brush, x, y, format); }

	internal override void FillEllipse2(GraphicsContext target, int left, int top, int width, int height) { target.Graphics.FillEllipse(brush, left, top, width, height); }

	#endregion
}
#endregion
