/*
 * Wraps a GDI+ Matrix as a ShadowSource transform. Rotations and translations build up in the
 * matrix, and point arrays are transformed in place through it.
 */
using System.Drawing.Drawing2D;
using System.Drawing;

using SpreadsheetGear.Shapes;

internal partial class MatrixTransform : ShadowSource
{
	internal MatrixTransform()
	{
		matrix = new Matrix();
	}

	internal Matrix GetMatrix()
	{
		return matrix;
	}

	internal override void Dispose()
	{
		if (matrix != null)
		{
			matrix.Dispose();
			matrix = null;
		}
	}

	internal override void Reset3()
	{
		GetMatrix().Reset();
	}

	internal override void RotateAt2(double A_0, double A_1, double A_2)
	{
		PointF P = PointF.Empty;
		P.X = (float)A_1;
		P.Y = (float)A_2;
		// The rotation is appended, so it takes effect after the transforms already in the matrix.
		GetMatrix().RotateAt((float)A_0, P, MatrixOrder.Append);
	}

	internal override void Translate2(double A_0, double A_1)
	{
		// GDI+ Translate uses prepend order by default, so the translation applies before the
		// existing transforms.
		GetMatrix().Translate((float)A_0, (float)A_1);
	}

	internal override void TransformPoints2(PointF2[] A_0)
	{
		PointF[] array = ShapeGeometryHelper.ToPointFArray(A_0);
		GetMatrix().TransformPoints(array);
		// Results are copied back into the caller's array.
		ShapeGeometryHelper.CopyPoints(array, A_0);
	}
}
