/*
 * Adapts a GDI+ GraphicsPath to IPathShape by forwarding geometry, bounds and hit tests to the
 * wrapped path, which this object disposes.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

using SpreadsheetGear.Shapes;

internal partial class PathShape : IPathShape
{
	internal PathShape(GraphicsPath A_0)
	{
		path = A_0;
	}

	internal GraphicsPath GetPath()
	{
		return path;
	}

	internal override void AddPie2(int A_0, int A_1, int A_2, int A_3, float A_4, float A_5)
	{
		GetPath().AddPie(A_0, A_1, A_2, A_3, A_4, A_5);
	}

	internal override void AddPolygon2(PathPoint[] A_0)
	{
		GetPath().AddPolygon(ShapeGeometryHelper.ToPoints(A_0));
	}

	internal override void AddRectangle2(ShapeRectangle A_0)
	{
		GetPath().AddRectangle(ShapeGeometryHelper.ToRectangle(A_0));
	}

	internal override void AddRectangleF(BoundsF A_0)
	{
		GetPath().AddRectangle(ShapeGeometryHelper.ToRectangleF(A_0));
	}

	internal override void Dispose3()
	{
		GetPath().Dispose();
	}

	internal override BoundsF GetBounds2()
	{
		return ShapeGeometryHelper.ToBoundsF(GetPath().GetBounds());
	}

	internal override bool IsVisiblePoint(int A_0, int A_1)
	{
		return GetPath().IsVisible(A_0, A_1);
	}

	internal override bool IsOutlineVisiblePoint(int A_0, int A_1, int A_2)
	{
		// A temporary pen of width A_2 defines the hit band around the outline; its colour has no
		// effect on the test.
		Pen pen = new Pen(Color.Black, (float)A_2);
		bool result;
		using (pen)
			result = GetPath().IsOutlineVisible(A_0, A_1, pen);
		return result;
	}

	internal override void Reset2()
	{
		// Reset sets the fill mode back to Alternate, so Winding is restored afterwards.
		GetPath().Reset();
		GetPath().FillMode = FillMode.Winding;
	}
}
