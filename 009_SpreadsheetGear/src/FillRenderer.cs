/*
 * Abstract fill that draws itself. Each primitive (rectangles, ellipses, arcs, polygons, paths and
 * text) receives the GraphicsContext to paint on, so each subclass decides how its brush is
 * applied to every kind of shape.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using SpreadsheetGear.Shapes;

internal abstract class FillBrush : ChartItem {
	/// <summary>
	/// Empty override, so a fill has no state to clear between uses unless a subclass overrides
	/// this again.
	/// </summary>
	internal override void ResetState() {
	}
	internal abstract void DrawRectangle(GraphicsContext renderer, Rectangle rectangle);
	internal abstract void FillEllipse2(GraphicsContext renderer, int x, int y, int width, int height);
	internal abstract void FillPath2(GraphicsContext renderer, GraphicsPath path);
	internal abstract void DrawArc(GraphicsContext renderer, int x, int y, int width, int height, float startAngle, float sweepAngle);
	internal abstract void FillPolygon2(GraphicsContext renderer, Point[] points);
	internal abstract void DrawPolygon(GraphicsContext renderer, PointF[] points);
	internal abstract void FillRectangle2(GraphicsContext renderer, Rectangle rectangle);
	internal abstract void FillRectangleF(GraphicsContext renderer, RectangleF rectangle);
	internal abstract void DrawEllipse(GraphicsContext renderer, int x, int y, int width, int height);
	internal abstract void DrawString2(string text, Font font, GraphicsContext renderer, RectangleF layout, StringFormat format);
	internal abstract void DrawStringAt(string text, Font font, GraphicsContext renderer, float x, float y, StringFormat format);
}
