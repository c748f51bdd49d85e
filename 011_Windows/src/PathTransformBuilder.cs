using System.Windows;
using System.Windows.Media;

/// <summary>
/// The WPF form of the layout transform (ShapeData; the GDI+ form is ShapeDataAdapter). Scale,
/// Translate, RotateAt2 and AppendMatrix each apply after the steps before them, so the steps run
/// in the order they are made; Translate2 applies before them, as the GDI+ form does. ToTransform
/// gives the result for a brush or geometry.
/// </summary>
internal class PathTransformBuilder : ShapeData
{
	private Matrix matrix = Matrix.Identity;

	internal void Scale(double scaleX, double scaleY)
	{
		matrix.Scale(scaleX, scaleY);
	}

	internal void Translate(double offsetX, double offsetY)
	{
		matrix.Translate(offsetX, offsetY);
	}

	internal void AppendMatrix(Matrix value)
	{
		matrix.Append(value);
	}

	internal Transform ToTransform()
	{
		return new MatrixTransform(matrix);
	}

	/// <summary>
	/// A WPF matrix holds no resources, so releasing only resets it.
	/// </summary>
	internal override void ᦅ()
	{
		matrix = Matrix.Identity;
	}

	internal override void ᦆ()
	{
		matrix = Matrix.Identity;
	}

	internal override void RotateAt2(double angle, double x, double y)
	{
		matrix.RotateAt(angle, x, y);
	}

	internal override void Translate2(double offsetX, double offsetY)
	{
		matrix.TranslatePrepend(offsetX, offsetY);
	}

	internal override void ᦊ(Offset[] points)
	{
		for (int i = 0; i < points.Length; i++)
		{
			Point point = matrix.Transform(new Point(points[i].GetX(), points[i].GetY()));
			points[i].SetX((float)point.X);
			points[i].SetY((float)point.Y);
		}
	}
}
