/*
 * Wraps a GDI+ Pen, either given or built from a brush and a width, and draws lines, rectangles,
 * paths and arrows with it on a GdiRenderer2's Graphics. It reports an empty fill color. Two
 * strokes count as the same only when they hold the same Pen object.
 */
using System;
using System.Drawing;

class PenStroke : IPenHandle
{
	internal PenStroke(Pen gdiPen)
	{
		this.gdiPen = gdiPen;
	}

	internal PenStroke(Brush gdiBrush, float width)
	{
		gdiPen = new Pen(gdiBrush, width);
	}

	override internal SpreadsheetGear.Color FillColor
	{
		get { return SpreadsheetGear.Colors.Empty; }
	}

	internal Pen Pen
	{
		get { return this.gdiPen; }
	}

	override internal float LineWidth
	{
		get { return gdiPen.Width; }
	}

	internal void DrawLine2(GdiRenderer2 graphics, int x1, int y1, int x2, int y2)
	{
		graphics.Graphics.DrawLine(gdiPen, x1, y1, x2, y2);
	}

	internal void DrawLineSegment(GdiRenderer2 graphics, LineSegment pointLine)
	{
		graphics.Graphics.DrawLine(gdiPen, pointLine.X1, pointLine.Y1, pointLine.X2, pointLine.Y2);
	}

	/// <summary>
	/// Draws the line and then a triangle whose apex is the line's start (X1,Y1), pointing back
	/// along the line. The triangle's base lies lineWidth + 1 along the line and lineWidth − 1 to
	/// each side. For a line from (0,0) to (10,0) at width 3 the points are (0,0), (4,2) and
	/// (4,−2). A width of 1 flattens the triangle to a segment.
	/// </summary>
	internal void DrawArrow(GdiRenderer2 graphics, LineSegment pointLine, float lineWidth)
	{
		float plusRadius = lineWidth + 1;
		float minusRadius = lineWidth - 1;
		
		int arrowX = pointLine.X2;
		int arrowY = pointLine.Y2;
		int otherX = pointLine.X1;
		int otherY = pointLine.Y1;
		double arrowAngleInRadians = 
			Math.Atan2((double)(arrowY - otherY), (double)(arrowX - otherX));
		double sinVal = Math.Sin(arrowAngleInRadians);
		double cosVal = Math.Cos(arrowAngleInRadians);

		PointF other = new PointF(otherX, otherY);

		PointF tail = new PointF(
			(float)(otherX + (plusRadius * cosVal - minusRadius * sinVal)), 
			(float)(otherY + (plusRadius * sinVal + minusRadius * cosVal)));
 
	
		PointF tip  = new PointF(
			(float)(otherX + (plusRadius * cosVal + minusRadius * sinVal)), 
			(float)(otherY - (minusRadius * cosVal - plusRadius * sinVal)));

#region Draw tail and tip of arrow
		
		// draw tail of arrow
		DrawLineSegment(graphics, pointLine);
		
		// draw tip of arrow
		PointF[] tipPoints = new PointF[]{other, tail, tip, other};
		// The head is filled in the pen's color and then outlined with the pen, so its edges take
		// the pen's width.
		using (SolidBrush solidBrush = new SolidBrush(gdiPen.Color))
			graphics.Graphics.FillPolygon(solidBrush, tipPoints);
		graphics.Graphics.DrawPolygon(gdiPen, tipPoints);

#endregion

	}

	internal void DrawPathOutline(GdiRenderer2 graphics, System.Drawing.Drawing2D.GraphicsPath gdiGraphicsPath)
	{
		graphics.Graphics.DrawPath(gdiPen, gdiGraphicsPath);
	}

	internal void DrawRectangleOutline(GdiRenderer2 graphics, Rectangle gdiRect)
	{
		graphics.Graphics.DrawRectangle(gdiPen, gdiRect);
	}

	internal void DrawRectangleCoords(GdiRenderer2 graphics, int x, int y, int rectWidth, int rectHeight)
	{
		graphics.Graphics.DrawRectangle(gdiPen, x, y, rectWidth, rectHeight);
	}

	/// <summary>
	/// The argument must be a PenStroke, and the two Pens are compared by reference.
	/// </summary>
	override internal bool IsSamePen(IPenHandle pen)
	{
		return ((PenStroke)pen).Pen == Pen;
	}

	override internal void ReleaseResources()
	{
	}

	private readonly Pen gdiPen;
}
