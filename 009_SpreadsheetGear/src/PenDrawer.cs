/*
 * Wraps a GDI+ Pen and draws lines, paths, rectangles and arrowheads onto the Graphics of a
 * GraphicsContext.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using SpreadsheetGear.Shapes;

internal partial class PenDrawer : PenBase
{
	internal PenDrawer(Pen A_0)
	{
		pen = A_0;
	}

	internal PenDrawer(Brush A_0, float A_1)
	{
		pen = new Pen(A_0, A_1);
	}

	internal Pen GetPen()
	{
		return pen;
	}

	internal override SpreadsheetGear.Color GetColor()
	{
		// The colour is reported as empty whatever colour the pen has.
		return SpreadsheetGear.Colors.Empty;
	}

	internal override float GetWidth()
	{
		return pen.Width;
	}

	internal void DrawLine2(GraphicsContext A_0, int A_1, int A_2, int A_3, int A_4)
	{
		A_0.GetGraphics().DrawLine(pen, A_1, A_2, A_3, A_4);
	}

	internal void DrawLineSegment(GraphicsContext A_0, LineSegment A_1)
	{
		A_0.GetGraphics().DrawLine(pen, A_1.GetX1(), A_1.GetY1(), A_1.GetX2(), A_1.GetY2());
	}

	internal void DrawArrow(GraphicsContext A_0, LineSegment A_1, float A_2)
	{
		float num = A_2 + 1f;
		float num2 = A_2 - 1f;
		int x2 = A_1.GetX2();
		int y2 = A_1.GetY2();
		int x1 = A_1.GetX1();
		int y1 = A_1.GetY1();
		double num3 = Math.Atan2(y2 - y1, x2 - x1);
		double num4 = Math.Sin(num3);
		double num5 = Math.Cos(num3);
		PointF pointF2 = new PointF(x1, y1);
		// The two barb points are the offsets (A_2+1, ±(A_2-1)) rotated to the line's angle,
		// placed at the start point. For example, for a rightward line with A_2 = 4 they are
		// (x1+5, y1+3) and (x1+5, y1-3).
		PointF pointF3 = new PointF((float)(x1 + (num * num5 - num2 * num4)), (float)(y1 + (num * num4 + num2 * num5)));
		PointF pointF4 = new PointF((float)(x1 + (num * num5 + num2 * num4)), (float)(y1 - (num2 * num5 - num * num4)));
		DrawLineSegment(A_0, A_1);
		PointF[] array = new PointF[]
		{
			pointF2,
			pointF3,
			pointF4,
			pointF2
		};
		// The triangle is filled in the pen's colour and then outlined, so it looks solid at the
		// pen's width.
		using (SolidBrush brush = new SolidBrush(pen.Color))
		{
			A_0.GetGraphics().FillPolygon(brush, array);
		}
		A_0.GetGraphics().DrawPolygon(pen, array);
	}

	internal void DrawPath2(GraphicsContext A_0, GraphicsPath A_1)
	{
		A_0.GetGraphics().DrawPath(pen, A_1);
	}

	internal void DrawRectangle2(GraphicsContext A_0, Rectangle A_1)
	{
		A_0.GetGraphics().DrawRectangle(pen, A_1);
	}

	internal void DrawRectangleAt(GraphicsContext A_0, int A_1, int A_2, int A_3, int A_4)
	{
		A_0.GetGraphics().DrawRectangle(pen, A_1, A_2, A_3, A_4);
	}

	internal override bool IsSamePen(PenBase A_0)
	{
		// Pens match only by reference, and the argument must be a PenDrawer.
		return ((PenDrawer)A_0).GetPen() == GetPen();
	}

	internal override void Release()
	{
	}
}
