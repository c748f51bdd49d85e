/*
 * Wraps a GDI+ GraphicsPath so the geometry code can add pies, polygons and rectangles to it, read
 * its bounds and hit-test points, converting its own point and rectangle types through
 * GraphicsConverter.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

class PathShape : IPath
{
	internal PathShape(System.Drawing.Drawing2D.GraphicsPath gdiGraphicsPath)
	{
		this.gdiGraphicsPath = gdiGraphicsPath;
	}

	internal System.Drawing.Drawing2D.GraphicsPath Path
	{
		get { return this.gdiGraphicsPath; }
	}

	override internal void AddPie2(int x, int y, int width, int height, float startAngle, float sweepAngle)
	{
		Path.AddPie(x, y, width, height, startAngle, sweepAngle);
	}

	override internal void AddPolygon2(PointSource[] iPoints)
	{
		Path.AddPolygon(GraphicsConverter.ToPoints(iPoints));
	}

	override internal void AddRectangle2(ClipRegion _rect)
	{
		Path.AddRectangle(GraphicsConverter.ToRectangle(_rect));
	}

	override internal void AddRectangleF(BoundsF _rect)
	{
		Path.AddRectangle(GraphicsConverter.ToRectangleF(_rect));
	}

	override internal void DisposePath()
	{
		Path.Dispose();
	}

	override internal BoundsF GetBounds2()
	{
		return GraphicsConverter.ToRectangleFSource(Path.GetBounds());
	}

	override internal bool IsVisible(int x, int y)
	{
		return Path.IsVisible(x, y);
	}

	/// <summary>
	/// Hit-tests the outline with a temporary pen of width penWidth; only the width matters, and
	/// the pen is disposed after the test.
	/// </summary>
	override internal bool IsOutlinePointVisible(int x, int y, int penWidth)
	{
		Pen gdiPen = new Pen(Color.Black, penWidth);
		using (gdiPen)
			return Path.IsOutlineVisible(x, y, gdiPen);
	}

	/// <summary>
	/// Clears all figures and then sets winding fill, so overlapping figures added later fill their
	/// overlap instead of cancelling out.
	/// </summary>
	override internal void ResetPath()
	{
		Path.Reset();
		Path.FillMode = FillMode.Winding;
	}

	private readonly System.Drawing.Drawing2D.GraphicsPath gdiGraphicsPath;
}
