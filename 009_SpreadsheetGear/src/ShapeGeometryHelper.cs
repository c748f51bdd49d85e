/*
 * Turns shape and line settings into System.Drawing objects: outline paths built around the square
 * from -1 to 1, pens, brushes and hatch styles, plus one-to-one conversions between the program's
 * point, rectangle and size types and the System.Drawing ones. A unit outline from
 * CreateAutoShapePath, CreateArcPath or CreateShapePath is meant to be placed with TransformPath,
 * which scales, mirrors, rotates and moves it into a target rectangle. CreatePen and CreateBrush
 * rely on GetDashStyle and ToHatchStyle for their styles. Every method is static and no state is
 * kept between calls, so the caller owns each path, pen, brush and matrix returned.
 */
using System;
using SpreadsheetGear.Shapes;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using SpreadsheetGear;
using System.Drawing.Drawing2D;
using Point = System.Drawing.Point;
using Color = System.Drawing.Color;

internal class ShapeGeometryHelper : ShapeUtilityBase
{
	/// <summary>
	/// Only Arc yields a path; any other type returns null. The ellipse box (-3,-1,4,4) has centre
	/// (-1,1) and radius 2, so the 90 degree sweep from -90 runs from (-1,-1) to (1,1) and fills
	/// the same unit square as the other outlines. A_1 picks a pie, closed through the centre
	/// (-1,1), instead of an open arc.
	/// </summary>
	internal static GraphicsPath CreateArcPath(AutoShapeType A_0, bool A_1)
	{
		GraphicsPath graphicsPath;
		switch (A_0)
		{
		case AutoShapeType.Arc:
		{
			graphicsPath = new GraphicsPath();
			if (A_1)
			{
				graphicsPath.AddPie(-3, -1, 4, 4, -90f, 90f);
			}
			else
			{
				graphicsPath.AddArc(-3, -1, 4, 4, -90f, 90f);
			}
			break;
		}
		default:
		{
			graphicsPath = null;
			break;
		}
		}
		return graphicsPath;
	}

	internal static GraphicsPath CreateAutoShapePath(AutoShapeType A_0)
	{
		GraphicsPath graphicsPath;
		switch (A_0)
		{
		// Both types share the ellipse inscribed in the -1..1 square; every other type is read as
		// a polygon from ShapeGeometryTable.
		case AutoShapeType.Oval:
		case AutoShapeType.FlowchartConnector:
		{
			graphicsPath = new GraphicsPath();
			graphicsPath.AddEllipse(-1, -1, 2, 2);
			break;
		}
		default:
		{
			PointF2[] a = ShapeGeometryTable.GetPolygon(A_0);
			graphicsPath = new GraphicsPath();
			graphicsPath.AddPolygon(ToPointFArray(a));
			break;
		}
		}
		return graphicsPath;
	}

	/// <summary>
	/// Only Line yields a path, a diagonal corner to corner across the unit square; other types
	/// return null.
	/// </summary>
	internal static GraphicsPath CreateShapePath(ShapeType A_0)
	{
		GraphicsPath graphicsPath;
		switch (A_0)
		{
		case ShapeType.Line:
		{
			graphicsPath = new GraphicsPath();
			graphicsPath.AddLine(-1f, -1f, 1f, 1f);
			break;
		}
		default:
		{
			graphicsPath = null;
			break;
		}
		}
		return graphicsPath;
	}

	/// <summary>
	/// Needs at least one point, because A_0[0] is read before the loop. The else-if is enough
	/// since the running minimum never exceeds the maximum. For (3,5),(1,8),(4,2) the extremes
	/// become x 1..4 and y 2..8, giving (1,2,3,6); a single point gives a zero-size rectangle.
	/// </summary>
	internal static RectangleF GetBounds(Point[] A_0)
	{
		Point point = A_0[0];
		int x = point.X;
		int num = point.Y;
		int num1 = x;
		int num2 = num;
		for (int i = 1; i < A_0.Length; i++)
		{
			point = A_0[i];
			if (point.X < x)
			{
				x = point.X;
			}
			else if (point.X > num1)
			{
				num1 = point.X;
			}
			if (point.Y < num)
			{
				num = point.Y;
			}
			else if (point.Y > num2)
			{
				num2 = point.Y;
			}
		}
		return new RectangleF((float)x, (float)num, (float)(num1 - x), (float)(num2 - num));
	}

	/// <summary>
	/// Same scan as the integer overload, on float points, with the same need for a non-empty
	/// array.
	/// </summary>
	internal static RectangleF GetBounds(PointF[] A_0)
	{
		PointF pointF = A_0[0];
		float x = pointF.X;
		float y = pointF.Y;
		float single = x;
		float single1 = y;
		for (int i = 1; i < A_0.Length; i++)
		{
			pointF = A_0[i];
			if (pointF.X < x)
			{
				x = pointF.X;
			}
			else if (pointF.X > single)
			{
				single = pointF.X;
			}
			if (pointF.Y < y)
			{
				y = pointF.Y;
			}
			else if (pointF.Y > single1)
			{
				single1 = pointF.Y;
			}
		}
		return new RectangleF(x, y, single - x, single1 - y);
	}

	internal static System.Drawing.Brush CreateBrush(Pattern A_0, Color A_1, Color A_2)
	{
		// A solid fill uses only A_1; A_2 is ignored.
		if (A_0 == Pattern.Solid)
		{
			return new SolidBrush(A_1);
		}
		HatchStyle hatchStyle = ToHatchStyle(A_0);
		// Gray75 has no case in ToHatchStyle and falls to Percent25; swapping makes A_1 the hatch
		// foreground on an A_2 background, the reverse of the colour roles that other patterns get
		// at the HatchBrush call.
		if (A_0 == Pattern.Gray75)
		{
			Color color = A_1;
			A_1 = A_2;
			A_2 = color;
		}
		return new HatchBrush(hatchStyle, A_2, A_1);
	}

	internal static Pen CreatePen(Color A_0, float A_1, LineCap A_2, LineJoin A_3, LineDashStyle A_4)
	{
		Pen pen = new Pen(A_0, A_1);
		// Both line ends get the same cap.
		pen.StartCap = A_2;
		pen.EndCap = A_2;
		pen.LineJoin = A_3;
		DashStyle num;
		float[] singleArray;
		GetDashStyle(A_4, out num, out singleArray);
		pen.DashStyle = num;
		// DashCap only matters for a dashed pen; round caps give round dash ends and Square or
		// Flat caps give flat ones.
		if (num == DashStyle.Custom)
		{
			pen.DashCap = (A_2 == LineCap.Round ? DashCap.Round : DashCap.Flat);
			pen.DashPattern = singleArray;
		}
		return pen;
	}

	/// <summary>
	/// Going through object lets the compiler accept a cast between types it treats as unrelated;
	/// at run time it succeeds only if A_0 really is the target type and otherwise throws
	/// InvalidCastException. The other To... casts below work the same way.
	/// </summary>
	internal static FillPaint ToFillPaint(FillSource A_0)
	{
		return (FillPaint)(object)A_0;
	}

	internal static PictureImage ToPictureImage(BorderSource A_0)
	{
		return (PictureImage)(object)A_0;
	}

	internal static MatrixTransform ToMatrixTransform(ShadowSource A_0)
	{
		return (MatrixTransform)(object)A_0;
	}

	/// <summary>
	/// A null shape gives a null path instead of a failed cast.
	/// </summary>
	internal static GraphicsPath GetPath(IPathShape A_0)
	{
		if (A_0 == null)
		{
			return null;
		}
		return ((PathShape)(object)A_0).GetPath();
	}

	internal static Pen GetPen(PenBase A_0)
	{
		return ToPenDrawer(A_0).GetPen();
	}

	internal static PenDrawer ToPenDrawer(PenBase A_0)
	{
		return (PenDrawer)(object)A_0;
	}

	internal static Point ToPoint(Point2 A_0)
	{
		return new Point(A_0.GetX(), A_0.GetY());
	}

	internal static PointF ToPointF(PointF2 A_0)
	{
		return new PointF(A_0.GetX(), A_0.GetY());
	}

	internal static Point[] ToPointArray(Point2[] A_0)
	{
		// The copy has the same length and order as the input.
		Point[] point = new Point[A_0.Length];
		for (int i = 0; i < A_0.Length; i++)
		{
			point[i] = new Point(A_0[i].GetX(), A_0[i].GetY());
		}
		return point;
	}

	internal static PointF[] ToPointFArray(PointF2[] A_0)
	{
		PointF[] pointF = new PointF[A_0.Length];
		for (int i = 0; i < A_0.Length; i++)
		{
			pointF[i] = new PointF(A_0[i].GetX(), A_0[i].GetY());
		}
		return pointF;
	}

	internal static Point[] ToPointArray(List<Point2> A_0)
	{
		Point[] point = new Point[A_0.Count];
		for (int i = 0; i < A_0.Count; i++)
		{
			point[i] = new Point(A_0[i].GetX(), A_0[i].GetY());
		}
		return point;
	}

	/// <summary>
	/// Writes A_0's coordinates into the existing A_1 elements rather than making a new array. The
	/// loop runs over A_1's length, so A_0 must hold at least that many points.
	/// </summary>
	internal static void CopyPoints(PointF[] A_0, PointF2[] A_1)
	{
		for (int i = 0; i < A_1.Length; i++)
		{
			A_1[i].SetX(A_0[i].X);
			A_1[i].SetY(A_0[i].Y);
		}
	}

	internal static Rectangle ToRectangle(ShapeRectangle A_0)
	{
		return new Rectangle(A_0.GetX(), A_0.GetY(), A_0.GetWidth(), A_0.GetHeight());
	}

	internal static RectangleF ToRectangleF(BoundsF A_0)
	{
		return new RectangleF(A_0.GetX(), A_0.GetY(), A_0.GetWidth(), A_0.GetHeight());
	}

	internal static ShapeRectangle ToShapeRectangle(Rectangle A_0)
	{
		return new ShapeRectangle(A_0.X, A_0.Y, A_0.Width, A_0.Height);
	}

	internal static BoundsF ToBoundsF(RectangleF A_0)
	{
		return new BoundsF(A_0.X, A_0.Y, A_0.Width, A_0.Height);
	}

	internal static Size ToSize(ValueSize A_0)
	{
		return new Size(A_0.GetWidth(), A_0.GetHeight());
	}

	internal static TextMeasure ToTextMeasure(SizeF A_0)
	{
		// Widens the float size to double for TextMeasure.
		return new TextMeasure((double)A_0.Width, (double)A_0.Height);
	}

	internal static SmoothingMode ToSmoothingMode(SmoothingSource A_0)
	{
		SmoothingSource smoothing = A_0;
		// Only AntiAlias turns smoothing on; every other value gives None.
		if (smoothing != SmoothingSource.AntiAlias)
		{
			return SmoothingMode.None;
		}
		return SmoothingMode.AntiAlias;
	}

	internal static void GetDashStyle(LineDashStyle A_0, out DashStyle A_1, out float[] A_2)
	{
		// A null pattern means a solid line; any pattern becomes a Custom dash style that
		// CreatePen applies.
		A_2 = ShapeUtilityBase.GetDashPattern(A_0);
		A_1 = (A_2 == null ? DashStyle.Solid : DashStyle.Custom);
	}

	internal static HatchStyle ToHatchStyle(Pattern A_0)
	{
		HatchStyle hatchStyle;
		Pattern pattern = A_0;
		// Gray16 and Gray8 map to the nearest GDI+ percentages, 20 and 10. Automatic gives
		// Percent75. Anything unmatched, including Solid and Gray75, gives Percent25.
		if (pattern == Pattern.Automatic)
		{
			hatchStyle = HatchStyle.Percent75;
		}
		else if (pattern == Pattern.Gray50)
		{
			hatchStyle = HatchStyle.Percent50;
		}
		else if (pattern == Pattern.Gray25)
		{
			hatchStyle = HatchStyle.Percent25;
		}
		else if (pattern == Pattern.Gray16)
		{
			hatchStyle = HatchStyle.Percent20;
		}
		else if (pattern == Pattern.Gray8)
		{
			hatchStyle = HatchStyle.Percent10;
		}
		else if (pattern == Pattern.Horizontal)
		{
			hatchStyle = HatchStyle.DarkHorizontal;
		}
		else if (pattern == Pattern.Vertical)
		{
			hatchStyle = HatchStyle.DarkVertical;
		}
		else if (pattern == Pattern.Down)
		{
			hatchStyle = HatchStyle.DarkDownwardDiagonal;
		}
		else if (pattern == Pattern.Up)
		{
			hatchStyle = HatchStyle.DarkUpwardDiagonal;
		}
		else if (pattern == Pattern.Checker)
		{
			hatchStyle = HatchStyle.SmallCheckerBoard;
		}
		else if (pattern == Pattern.SemiGray75)
		{
			hatchStyle = HatchStyle.Trellis;
		}
		else if (pattern == Pattern.LightHorizontal)
		{
			hatchStyle = HatchStyle.LightHorizontal;
		}
		else if (pattern == Pattern.LightVertical)
		{
			hatchStyle = HatchStyle.LightVertical;
		}
		else if (pattern == Pattern.LightDown)
		{
			hatchStyle = HatchStyle.LightDownwardDiagonal;
		}
		else if (pattern == Pattern.LightUp)
		{
			hatchStyle = HatchStyle.LightUpwardDiagonal;
		}
		else if (pattern == Pattern.Grid)
		{
			hatchStyle = HatchStyle.SmallGrid;
		}
		else if (pattern == Pattern.CrissCross)
		{
			hatchStyle = HatchStyle.OutlinedDiamond;
		}
		else
		{
			hatchStyle = HatchStyle.Percent25;
		}
		return hatchStyle;
	}

	internal static HatchStyle ToHatchStyle(HatchSource A_0)
	{
		HatchStyle hatchStyle;
		// Mostly same-named values, with SmallCheck, OpenDiamond and Trellis mapped to their GDI+
		// counterparts; unknown values give Percent25.
		switch (A_0)
		{
		case HatchSource.Percent10:
		{
			hatchStyle = HatchStyle.Percent10;
			break;
		}
		case HatchSource.Percent20:
		{
			hatchStyle = HatchStyle.Percent20;
			break;
		}
		case HatchSource.Percent50:
		{
			hatchStyle = HatchStyle.Percent50;
			break;
		}
		case HatchSource.Percent75:
		{
			hatchStyle = HatchStyle.Percent75;
			break;
		}
		case HatchSource.LightHorizontal:
		{
			hatchStyle = HatchStyle.LightHorizontal;
			break;
		}
		case HatchSource.LightVertical:
		{
			hatchStyle = HatchStyle.LightVertical;
			break;
		}
		case HatchSource.DarkHorizontal:
		{
			hatchStyle = HatchStyle.DarkHorizontal;
			break;
		}
		case HatchSource.DarkVertical:
		{
			hatchStyle = HatchStyle.DarkVertical;
			break;
		}
		case HatchSource.NarrowHorizontal:
		{
			hatchStyle = HatchStyle.NarrowHorizontal;
			break;
		}
		case HatchSource.NarrowVertical:
		{
			hatchStyle = HatchStyle.NarrowVertical;
			break;
		}
		case HatchSource.LightDownwardDiagonal:
		{
			hatchStyle = HatchStyle.LightDownwardDiagonal;
			break;
		}
		case HatchSource.LightUpwardDiagonal:
		{
			hatchStyle = HatchStyle.LightUpwardDiagonal;
			break;
		}
		case HatchSource.DarkDownwardDiagonal:
		{
			hatchStyle = HatchStyle.DarkDownwardDiagonal;
			break;
		}
		case HatchSource.DarkUpwardDiagonal:
		{
			hatchStyle = HatchStyle.DarkUpwardDiagonal;
			break;
		}
		case HatchSource.SmallCheck:
		{
			hatchStyle = HatchStyle.SmallCheckerBoard;
			break;
		}
		case HatchSource.SmallGrid:
		{
			hatchStyle = HatchStyle.SmallGrid;
			break;
		}
		case HatchSource.OpenDiamond:
		{
			hatchStyle = HatchStyle.OutlinedDiamond;
			break;
		}
		case HatchSource.Trellis:
		{
			hatchStyle = HatchStyle.Trellis;
			break;
		}
		default:
		{
			hatchStyle = HatchStyle.Percent25;
			break;
		}
		}
		return hatchStyle;
	}

	internal static LineCap ToLineCap(LineCapSource A_0)
	{
		LineCap lineCap;
		LineCapSource pattern = A_0;
		// Flat is both an explicit case and the fallback for unknown values.
		switch (pattern)
		{
		case LineCapSource.Round:
		{
			lineCap = LineCap.Round;
			break;
		}
		case LineCapSource.Square:
		{
			lineCap = LineCap.Square;
			break;
		}
		case LineCapSource.Flat:
		{
			lineCap = LineCap.Flat;
			break;
		}
		default:
		{
			lineCap = LineCap.Flat;
			break;
		}
		}
		return lineCap;
	}

	internal static LineJoin ToLineJoin(LineJoinSource A_0)
	{
		LineJoin lineJoin;
		LineJoinSource pattern = A_0;
		// Unknown join values fall back to Bevel.
		switch (pattern)
		{
		case LineJoinSource.Miter:
		{
			lineJoin = LineJoin.Miter;
			break;
		}
		case LineJoinSource.Bevel:
		{
			lineJoin = LineJoin.Bevel;
			break;
		}
		case LineJoinSource.Round:
		{
			lineJoin = LineJoin.Round;
			break;
		}
		default:
		{
			lineJoin = LineJoin.Bevel;
			break;
		}
		}
		return lineJoin;
	}

	internal static bool IsWindowBlack()
	{
		// True only when red, green and blue of the system window colour are all zero; alpha is
		// not checked.
		if (SystemColors.Window.R != 0 || SystemColors.Window.G != 0)
		{
			return false;
		}
		return SystemColors.Window.B == 0;
	}

	/// <summary>
	/// Maps a unit-square path onto A_1. Mirroring with A_3 (horizontal) and A_4 (vertical) and
	/// rotating by A_2 degrees all happen while the shape is still centred on the origin, so the
	/// shape turns and flips about its own centre before being moved.
	/// </summary>
	internal static void TransformPath(GraphicsPath A_0, Rectangle A_1, float A_2, bool A_3, bool A_4)
	{
		Matrix matrix = new Matrix();
		try
		{
			// Multiplying by 100 and dividing by 200 halves each value: half the width and height
			// as scale factors, and the average of the left and right edges, and of the top and
			// bottom edges, as the centre.
			float width = (float)A_1.Width * 100f / 200f;
			float height = (float)A_1.Height * 100f / 200f;
			float right = (float)(A_1.X + A_1.Right) * 100f / 200f;
			float bottom = (float)(A_1.Y + A_1.Bottom) * 100f / 200f;
			// With A_1 = (10,20,100,50), scale is (50,25) and centre (60,45), so with no flip or
			// rotation the corner (-1,-1) lands on (10,20) and (1,1) on (110,70).
			matrix.Scale(width, height, MatrixOrder.Append);
			if (A_3)
			{
				Matrix matrix1 = new Matrix(-1f, 0f, 0f, 1f, 0f, 0f);
				using (matrix1)
				{
					matrix.Multiply(matrix1, MatrixOrder.Append);
				}
			}
			if (A_4)
			{
				Matrix matrix2 = new Matrix(1f, 0f, 0f, -1f, 0f, 0f);
				using (matrix2)
				{
					matrix.Multiply(matrix2, MatrixOrder.Append);
				}
			}
			// Rotation is appended before the translation, so it turns the path about the origin,
			// which at this point is still the shape centre.
			matrix.Rotate(A_2, MatrixOrder.Append);
			matrix.Translate(right, bottom, MatrixOrder.Append);
			A_0.Transform(matrix);
		}
		finally
		{
			// The matrix is disposed even if a step throws; the path is changed in place.
			if (matrix != null)
			{
				((IDisposable)matrix).Dispose();
			}
		}
	}
}
