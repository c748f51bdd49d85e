/*
 * Wraps a GDI+ Matrix that shape code resets, rotates, translates and applies to points; after ᦅ
 * disposes it, the other members cannot be used.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

class ShapeDataAdapter : ShapeData
{
	internal ShapeDataAdapter()
	{
		gdiMatrix = new System.Drawing.Drawing2D.Matrix();
	}

	internal System.Drawing.Drawing2D.Matrix Matrix
	{
		get { return this.gdiMatrix; }
	}

	/// <summary>
	/// The null check makes repeated calls do nothing.
	/// </summary>
	override internal void ᦅ()
	{
		if (gdiMatrix != null)
		{
			gdiMatrix.Dispose();
			gdiMatrix = null;
		}
	}

	override internal void ᦆ()
	{
		Matrix.Reset();
	}

	override internal void RotateAt2(double angle, double x, double y)
	{
		PointF center = PointF.Empty;
		center.X = (float)x;
		center.Y = (float)y;
		// Append applies the rotation after the existing transforms, whereas Translate2 uses the
		// default prepend order.
		Matrix.RotateAt((float)angle, center, MatrixOrder.Append);
	}

	override internal void Translate2(double offsetX, double offsetY)
	{
		Matrix.Translate((float)offsetX, (float)offsetY);
	}

	/// <summary>
	/// The points are copied to PointF, transformed, and written back into the same array.
	/// </summary>
	override internal void ᦊ(Offset[] points)
	{
		PointF[] gdiPoints = ShapeGeometry.ToPointFs(points);
		Matrix.TransformPoints(gdiPoints);
		ShapeGeometry.CopyPointsTo(gdiPoints, points);
	}

	private System.Drawing.Drawing2D.Matrix gdiMatrix;
}
