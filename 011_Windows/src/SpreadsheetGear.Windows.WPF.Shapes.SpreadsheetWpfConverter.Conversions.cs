using System;
using System.Windows.Media;

// SpreadsheetWpfConverter's colour, point, rectangle and path conversions, in their own part so that
// the brushes, the pen adapter and PathShape build without the rest of the converter (left out: see
// the project file).
internal partial class SpreadsheetWpfConverter
{
	internal static bool BrushesEqual(System.Windows.Media.Brush brush1, System.Windows.Media.Brush brush2)
	{
		// Same reference, including both null, is equal before any null check so Equals is never
		// called on null.
		if (brush1 == brush2)
			return true;
		if (brush1 == null || brush2 == null)
			return false;
		return brush1.Equals(brush2);
	}

	internal static bool DoubleCollectionsEqual(DoubleCollection test, DoubleCollection real)
	{
		// Same reference or both null is equal; a single null is unequal; otherwise values are
		// compared element by element with exact double equality.
		if (test == real)
			return true;
		if (test == null || real == null)
			return false;
		int n = test.Count;
		if (n != real.Count)
			return false;
		for (int i = 0; i < n; i++)
			if (test[i] != real[i])
				return false;
		return true;
	}

	internal static bool ColorEqualsArgb(Color wpfColor, SpreadsheetGear.Color xlColor)
	{
		// Compares packed ARGB values, so a known or system colour matches a plain colour with the
		// same channel values.
		return SpreadsheetWpfConverter.ToArgb(wpfColor) == xlColor.ToArgb();
	}

	internal static SpreadsheetGear.Color ToSpreadsheetColor(Brush brush)
	{
		return ToSpreadsheetColorFromSolid(brush as SolidColorBrush);
	}

	internal static SpreadsheetGear.Color ToSpreadsheetColorFromSolid(SolidColorBrush brush)
	{
		// Non-solid brushes, such as gradients, and null brushes both convert to the empty colour.
		if (brush != null)
			return SpreadsheetWpfConverter.FromWpfColor(brush.Color);
		else
			return SpreadsheetGear.Colors.Empty;
	}

	internal static System.Windows.Media.Color ToWpfColor(SpreadsheetGear.Color xlColor)
	{
		// An empty colour maps to transparent, so it draws nothing rather than black.
		if (xlColor.IsEmpty)
			return System.Windows.Media.Colors.Transparent;
		else if (xlColor.IsKnownColor)
			return SpreadsheetWpfConverter.KnownColorToWpfColor(xlColor.KnownColorValue);
		else
			return System.Windows.Media.Color.FromArgb(xlColor.A, xlColor.R, xlColor.G, xlColor.B);
	}

	internal static SpreadsheetGear.Color FromWpfColor(System.Windows.Media.Color wpfColor)
	{
		return SpreadsheetGear.Color.FromArgb(wpfColor.A, wpfColor.R, wpfColor.G, wpfColor.B);
	}

	internal static System.Windows.Media.Color KnownColorToWpfColor(SpreadsheetGear.Color.KnownColor knownColor)
	{
		switch (knownColor)
		{
			case SpreadsheetGear.Color.KnownColor.Transparent: return System.Windows.Media.Colors.Transparent;
			case SpreadsheetGear.Color.KnownColor.Black: return System.Windows.Media.Colors.Black;
			case SpreadsheetGear.Color.KnownColor.Blue: return System.Windows.Media.Colors.Blue;
			case SpreadsheetGear.Color.KnownColor.Brown: return System.Windows.Media.Colors.Brown;
			case SpreadsheetGear.Color.KnownColor.Cyan: return System.Windows.Media.Colors.Cyan;
			case SpreadsheetGear.Color.KnownColor.DarkGray: return System.Windows.Media.Colors.DarkGray;
			case SpreadsheetGear.Color.KnownColor.Gray: return System.Windows.Media.Colors.Gray;
			case SpreadsheetGear.Color.KnownColor.Green: return System.Windows.Media.Colors.Green;
			case SpreadsheetGear.Color.KnownColor.LightGray: return System.Windows.Media.Colors.LightGray;
			case SpreadsheetGear.Color.KnownColor.Lime: return System.Windows.Media.Colors.Lime;
			case SpreadsheetGear.Color.KnownColor.Magenta: return System.Windows.Media.Colors.Magenta;
			case SpreadsheetGear.Color.KnownColor.Orange: return System.Windows.Media.Colors.Orange;
			case SpreadsheetGear.Color.KnownColor.Purple: return System.Windows.Media.Colors.Purple;
			case SpreadsheetGear.Color.KnownColor.Red: return System.Windows.Media.Colors.Red;
			case SpreadsheetGear.Color.KnownColor.White: return System.Windows.Media.Colors.White;
			case SpreadsheetGear.Color.KnownColor.Yellow: return System.Windows.Media.Colors.Yellow;
			case SpreadsheetGear.Color.KnownColor.ActiveCaption: return System.Windows.SystemColors.ActiveCaptionColor;
			case SpreadsheetGear.Color.KnownColor.ActiveCaptionText: return System.Windows.SystemColors.ActiveCaptionTextColor;
			case SpreadsheetGear.Color.KnownColor.Control: return System.Windows.SystemColors.ControlColor;
			case SpreadsheetGear.Color.KnownColor.ControlLight: return System.Windows.SystemColors.ControlLightColor;
			case SpreadsheetGear.Color.KnownColor.ControlDark: return System.Windows.SystemColors.ControlDarkColor;
			case SpreadsheetGear.Color.KnownColor.ButtonFace: return System.Windows.SystemColors.ControlColor;
			case SpreadsheetGear.Color.KnownColor.ButtonShadow: return System.Windows.SystemColors.ControlDarkColor;
			case SpreadsheetGear.Color.KnownColor.ButtonHighlight: return System.Windows.SystemColors.ControlLightColor;
			case SpreadsheetGear.Color.KnownColor.ControlLightLight: return System.Windows.SystemColors.ControlLightLightColor;
			case SpreadsheetGear.Color.KnownColor.ControlText: return System.Windows.SystemColors.ControlTextColor;
			case SpreadsheetGear.Color.KnownColor.GrayText: return System.Windows.SystemColors.GrayTextColor;
			case SpreadsheetGear.Color.KnownColor.Highlight: return System.Windows.SystemColors.HighlightColor;
			case SpreadsheetGear.Color.KnownColor.HighlightText: return System.Windows.SystemColors.HighlightTextColor;
			case SpreadsheetGear.Color.KnownColor.InactiveCaption: return System.Windows.SystemColors.InactiveCaptionColor;
			case SpreadsheetGear.Color.KnownColor.InactiveCaptionText: return System.Windows.SystemColors.InactiveCaptionTextColor;
			case SpreadsheetGear.Color.KnownColor.Info: return System.Windows.SystemColors.InfoColor;
			case SpreadsheetGear.Color.KnownColor.InfoText: return System.Windows.SystemColors.InfoTextColor;
			case SpreadsheetGear.Color.KnownColor.Menu: return System.Windows.SystemColors.MenuColor;
			case SpreadsheetGear.Color.KnownColor.MenuText: return System.Windows.SystemColors.MenuTextColor;
			case SpreadsheetGear.Color.KnownColor.ScrollBar: return System.Windows.SystemColors.ScrollBarColor;
			case SpreadsheetGear.Color.KnownColor.Window: return System.Windows.SystemColors.WindowColor;
			case SpreadsheetGear.Color.KnownColor.WindowFrame: return System.Windows.SystemColors.WindowFrameColor;
			case SpreadsheetGear.Color.KnownColor.WindowText: return System.Windows.SystemColors.WindowTextColor;
			// Unmapped known colours become transparent rather than throwing. Several system
			// colours share a WPF value, such as ButtonFace with ControlColor.
			default: return System.Windows.Media.Colors.Transparent;
		}
	}

	internal static PathGeometry CreatePathGeometry(IntPoint[] pts, bool closed)
	{
		// Converts the whole array; an empty array makes the count -1 and the first index read
		// fails.
		return CreatePathGeometryRange(pts, 0, pts.Length - 1, closed);
	}

	/// <summary>
	/// The third argument is the index distance to the last point, not a count: offset 2 with count
	/// 3 uses points 2 through 5.
	/// </summary>
	internal static PathGeometry CreatePathGeometryRange(IntPoint[] pts, int offsetInclusive, int countInclusive, bool closed)
	{
		int pointIndex = offsetInclusive;
		int lastPointIndex = pointIndex + countInclusive;
		PathGeometry pathGeometry = new PathGeometry();
		PathFigure pathFigure = new PathFigure();
		PathSegmentCollection segments = pathFigure.Segments;
		System.Windows.Point point = new System.Windows.Point(pts[pointIndex].X(), pts[pointIndex].Y());
		pathFigure.StartPoint = point;
		pointIndex++;
		while (pointIndex <= lastPointIndex)
		{
			System.Windows.Point point1 = new System.Windows.Point(pts[pointIndex].X(), pts[pointIndex].Y());
			System.Windows.Media.LineSegment lineSegment = new System.Windows.Media.LineSegment();
			lineSegment.Point = point1;
			segments.Add(lineSegment);
			pointIndex++;
		}
		// Closing adds a line back to the first point, so a closed figure has one more segment
		// than points.
		if (closed)
		{
			System.Windows.Media.LineSegment lineSegment1 = new System.Windows.Media.LineSegment();
			lineSegment1.Point = point;
			segments.Add(lineSegment1);
		}
		pathGeometry.Figures.Add(pathFigure);
		// Frozen so the geometry can be shared between elements and is never altered after return.
		pathGeometry.Freeze();
		return pathGeometry;
	}

	internal static System.Windows.Point ToWpfPointFromFloat(Offset point)
	{
		return new System.Windows.Point((double)point.GetX(), (double)point.GetY());
	}

	internal static RectFModel ToRectFModel(System.Windows.Rect rect)
	{
		return new RectFModel((float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);
	}

	internal static System.Windows.Rect ToWpfRectFromInt(CellBounds rect)
	{
		// Negative sizes are clamped to zero because WPF rects and sizes reject negative
		// dimensions.
		int width = Math.Max(0, rect.Width());
		int height = Math.Max(0, rect.Height());
		return new System.Windows.Rect(rect.X(), rect.Y(), width, height);
	}

	internal static System.Windows.Rect ToWpfRectFromFloat(RectFModel rect)
	{
		float width = Math.Max(0f, rect.Width());
		float height = Math.Max(0f, rect.Height());
		return new System.Windows.Rect((double)rect.GetLeft(), (double)rect.GetTop(), (double)width, (double)height);
	}

	internal static int ToArgb(System.Windows.Media.Color color)
	{
		// Do not allow this to clobber the alpha.
		return (color.A << 24) | (color.R << 16) | (color.G << 8) | color.B;
	}
}
