using System.Drawing;
using System.Drawing.Drawing2D;
using SpreadsheetGear.Shapes;

/// <summary>
/// Base for fills that draw with a GDI+ brush. Each shape primitive is abstract so a fill can set
/// up its brush for the shape's bounds before drawing. ResetState does nothing by default because a
/// plain fill keeps no per-draw state.
/// </summary>
internal abstract class FillRenderer : Fill {
	internal override void ResetState() {
	}
	internal abstract void DrawRectangle(GdiRenderer2 renderer, Rectangle rectangle);
	internal abstract void FillEllipse2(GdiRenderer2 renderer, int x, int y, int width, int height);
	internal abstract void FillPath2(GdiRenderer2 renderer, GraphicsPath path);
	internal abstract void DrawArc(GdiRenderer2 renderer, int x, int y, int width, int height, float startAngle, float sweepAngle);
	internal abstract void FillPolygon2(GdiRenderer2 renderer, Point[] points);
	internal abstract void DrawPolygon(GdiRenderer2 renderer, PointF[] points);
	internal abstract void FillRectangle2(GdiRenderer2 renderer, Rectangle rectangle);
	internal abstract void FillRectangleF(GdiRenderer2 renderer, RectangleF rectangle);
	internal abstract void DrawEllipse(GdiRenderer2 renderer, int x, int y, int width, int height);
	internal abstract void DrawString2(string text, Font font, GdiRenderer2 renderer, RectangleF layout, StringFormat format);
	internal abstract void DrawStringAt(string text, Font font, GdiRenderer2 renderer, float x, float y, StringFormat format);
}
