/*
 * Wraps one System.Drawing brush and passes every fill and text call to the Graphics behind the
 * given GraphicsContext. It reports a color only when the brush is solid, and it disposes the
 * brush on ReleaseBrush.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BrushFill : FillPaint
{
	private System.Drawing.Brush brush;

	internal BrushFill(System.Drawing.Brush brush)
	{
		this.brush = brush;
	}

	internal System.Drawing.Brush GetBrush()
	{
		return brush;
	}

	internal override SpreadsheetGear.Color GetColor()
	{
		// Only a SolidBrush has a single color to report; any other brush gives Empty.
		return (GetBrush() is SolidBrush) ? SpreadsheetGear.Drawing.Color.GetSpreadsheetGearColor((GetBrush() as SolidBrush).Color) : SpreadsheetGear.Colors.Empty;
	}

	internal HatchBrush GetHatchBrush()
	{
		// This is a direct cast, so it throws InvalidCastException when the wrapped brush is not a
		// HatchBrush; GetSolidBrush behaves the same way for SolidBrush.
		return (HatchBrush)brush;
	}

	internal SolidBrush GetSolidBrush()
	{
		return (SolidBrush)brush;
	}

	#region Drawing Methods
	internal override void FillEllipse(GraphicsContext g, Rectangle r)
	{
		g.GetDrawingGraphics().FillEllipse(brush, r);
	}

	internal override void FillPath(GraphicsContext g, System.Drawing.Drawing2D.GraphicsPath path)
	{
		g.GetDrawingGraphics().FillPath(brush, path);
	}

	internal override void FillPie(GraphicsContext g, int x, int y, int width, int height, float startAngle, float sweepAngle)
	{
		g.GetDrawingGraphics().FillPie(brush, x, y, width, height, startAngle, sweepAngle);
	}

	internal override void FillPolygon(GraphicsContext g, System.Drawing.Point[] points)
	{
		g.GetDrawingGraphics().FillPolygon(brush, points);
	}

	internal override void FillPolygon(GraphicsContext g, System.Drawing.PointF[] points)
	{
		g.GetDrawingGraphics().FillPolygon(brush, points);
	}

	internal override void FillRectangle(GraphicsContext g, System.Drawing.Rectangle r)
	{
		g.GetDrawingGraphics().FillRectangle(brush, r);
	}

	internal override void FillRectangle(GraphicsContext g, RectangleF r)
	{
		g.GetDrawingGraphics().FillRectangle(brush, r);
	}

	internal override void FillRectangle(GraphicsContext g, int x, int y, int width, int height)
	{
		g.GetDrawingGraphics().FillRectangle(brush, x, y, width, height);
	}
	#endregion

	#region Release
	internal override void ReleaseBrush()
	{
		// Disposes the wrapped brush, after which none of this object's drawing methods should be
		// called.
		brush.Dispose();
	}
	#endregion

	#region Text Drawing
	/// <summary>
	/// Set after the first failed draw and never cleared. From then on, strings longer than 32000
	/// characters are cut before drawing instead of being tried in full.
	/// </summary>
	bool isTruncated = false;
	internal override void DrawString(string s, Font font, GraphicsContext g, System.Drawing.RectangleF layoutRectangle, System.Drawing.StringFormat format)
	{
		// The first attempt draws the whole string. If that throws, the string is cut to its first
		// 32000 characters and drawn once more, and a second failure is rethrown.
		while (true)
		{
			try
			{
				if (!isTruncated || s.Length <= 32000)
				{
					g.GetDrawingGraphics().DrawString(s, font, brush, layoutRectangle, format);
					break;
				}
			}
			catch
			{
				if (isTruncated)
					throw;
			}
			s = s.Substring(0, 32000);
			isTruncated = true;
		}
	}

	internal override void DrawString(string s, Font font, GraphicsContext g, float x, float y, System.Drawing.StringFormat format)
	{
		g.GetDrawingGraphics().DrawString(s, font, brush, x, y, format);
	}
	#endregion

	internal override void FillEllipse(GraphicsContext g, int x, int y, int width, int height)
	{
		g.GetDrawingGraphics().FillEllipse(brush, x, y, width, height);
	}
}
