/*
 * Static helpers that convert spreadsheet model values (shape types, alignments, font settings,
 * fills, points, rectangles and text insets) into WPF objects and back, and push them onto WPF
 * elements. The arc, line and circle builders draw in a square spanning -1 to 1 on both axes, and
 * ApplyPathTransform later scales and centers such a path onto a screen rectangle. Text flows down
 * a chain: WriteTextBlockParagraphs and WriteRichTextBoxParagraphs call WriteInlineRuns, which
 * calls WriteRun, which styles, colors and fills each Run. FormatRichTextDocument runs the other
 * way, reading the runs of a RichTextBox back into a paragraph list. Most setters compare the
 * current property value first and assign only when it differs, so a repeated refresh with
 * unchanged data leaves the elements alone.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

internal partial class SpreadsheetWpfConverter : ColorIndexes
{
	/// <summary>
	/// Returns null for anything but Arc, so callers can try each builder in turn. The arc runs
	/// clockwise from (-1,-1) to (1,1) with radii of 2 and the small-arc flag set. When closed is
	/// true, two lines are added, down to (-1,1) and back to the start, which turns the curve into
	/// a filled wedge.
	/// </summary>
	internal static Path CreateArcShapePath(SpreadsheetGear.Shapes.AutoShapeType autoShapeType, bool closed)
	{
		if (autoShapeType != SpreadsheetGear.Shapes.AutoShapeType.Arc)
			return null;
		var path = new Path();
		var pathGeometry = new PathGeometry();
		var pathFigure = new PathFigure();
		var segments = pathFigure.Segments;
		pathFigure.StartPoint = new Point(-1, -1);
		segments.Add(new ArcSegment()
		{
			Point = new Point(1, 1),
			Size = new Size(2, 2),
			RotationAngle = 0,
			IsLargeArc = false,
			SweepDirection = SweepDirection.Clockwise
		});
		if (closed)
		{
			segments.Add(new LineSegment() { Point = new Point(-1, 1) });
			segments.Add(new LineSegment() { Point = new Point(-1, -1) });
		}
		pathGeometry.Figures.Add(pathFigure);
		path.Data = pathGeometry;
		return path;
	}

	/// <summary>
	/// Oval and FlowchartConnector become a radius-1 ellipse centered on the origin. Every other
	/// type is drawn as straight lines through its preset point list, which must hold at least one
	/// point because points[0] is read unconditionally.
	/// </summary>
	internal static Path CreatePresetShapePath(SpreadsheetGear.Shapes.AutoShapeType autoShapeType)
	{
		if (autoShapeType != SpreadsheetGear.Shapes.AutoShapeType.Oval &&
			autoShapeType != SpreadsheetGear.Shapes.AutoShapeType.FlowchartConnector)
		{
			var points = AutoShapePresets.GetPreDefinedShapePoints(autoShapeType);
			var path = new Path();
			var pathGeometry = new PathGeometry();
			var pathFigure = new PathFigure();
			var segments = pathFigure.Segments;
			var startPoint = new Point(points[0].X, points[0].Y);
			pathFigure.StartPoint = startPoint;
			// Each later preset point becomes one straight segment; with a single point the figure
			// is only the closing segment back onto itself.
			for (int i = 1; i < points.Length; i++)
			{
				var point = new Point(points[i].X, points[i].Y);
				segments.Add(new LineSegment() { Point = point });
			}
			// Close the shape.
			segments.Add(new LineSegment() { Point = startPoint });
			pathGeometry.Figures.Add(pathFigure);
			path.Data = pathGeometry;
			return path;
		}
		var circlePath = new Path();
		circlePath.Data = new EllipseGeometry()
		{
			Center = new Point(0.0, 0.0),
			RadiusX = 1.0,
			RadiusY = 1.0
		};
		return circlePath;
	}

	/// <summary>
	/// Returns null for anything but Line. Otherwise it gives one diagonal from (-1,-1) to (1,1);
	/// the flips in ApplyPathTransform can mirror it onto the other diagonal.
	/// </summary>
	internal static Path CreateLinePath(SpreadsheetGear.Shapes.ShapeType shapeType)
	{
		if (shapeType != SpreadsheetGear.Shapes.ShapeType.Line)
			return null;
		var path = new Path();
		var lineGeometry = new LineGeometry();
		lineGeometry.StartPoint = new Point(-1, -1);
		lineGeometry.EndPoint = new Point(+1, +1);
		path.Data = lineGeometry;
		return path;
	}

	/// <summary>
	/// Returns true when both arguments are the same reference, both are empty, or Equals reports a
	/// match. A null collection against an empty one counts as different, so the callers below
	/// assign the new value in that case.
	/// </summary>
	internal static bool TextDecorationsEqual(TextDecorationCollection test, TextDecorationCollection real)
	{
		return object.ReferenceEquals(test, real) || 
			(test != null && 
			real != null && 
			((test.Count == 0 && real.Count == 0) || test.Equals(real)));
	}

	/// <summary>
	/// Only Solid uses the fore color. Any other pattern value gives a solid brush of the back
	/// color.
	/// </summary>
	internal static Brush CreatePatternBrush(SpreadsheetGear.Pattern pattern, System.Windows.Media.Color foreColor, System.Windows.Media.Color backColor)
	{
		return pattern == SpreadsheetGear.Pattern.Solid ?
			new System.Windows.Media.SolidColorBrush(foreColor) :
			(Brush)new System.Windows.Media.SolidColorBrush(backColor);
	}

	/// <summary>
	/// A direct cast, so a ChartItem that is not a BrushWrapper throws InvalidCastException here.
	/// </summary>
	internal static BrushWrapper AsBrushWrapper(ChartItem fillFormat)
	{
		return (BrushWrapper)fillFormat;
	}

	/// <summary>
	/// A null fill format gives a null brush rather than an exception.
	/// </summary>
	internal static Brush GetFillBrush(ChartItem fillFormat)
	{
		if (fillFormat != null)
			return AsBrushWrapper(fillFormat).Brush;
		else
			return null;
	}

	internal static DoubleCollection PassThroughDashes(DoubleCollection input)
	{
		return input;
	}

	internal static FontFamily CreateFontFamily(string familyName)
	{
		return new FontFamily(familyName);
	}

	/// <summary>
	/// Returns the Source string the FontFamily was built from, so CreateFontFamily followed by
	/// this call hands the same name back.
	/// </summary>
	internal static string GetFontFamilyName(FontFamily fontFamily)
	{
		return fontFamily.Source;
	}

	// The Zoom argument below is scalePercent not used as a decimal: 100 == 100%
	internal static double ComputeFontPointSize(double fontSize, double zoom)
	{
		// WPF font sizes are in 1/96 inch units, convert them to points
		// and remove the zoom factor.
		const int deviceUnitsPerInch = 96;
		// Example at zoom 100: a WPF size of 16 gives 16 * 72 / 96 = 12, divided by 1.0 gives 12
		// points. At zoom 200 the same 16 gives 12 / 2.0 = 6 points, because the element was drawn
		// twice as large as the model size.
		const int pointsPerInch = 72;
		return RoundTo2Places(
			fontSize * pointsPerInch / deviceUnitsPerInch / (zoom * .01));
	}

	internal static FontStyle ToFontStyle(bool italic)
	{
		return italic ? FontStyles.Italic : FontStyles.Normal;
	}

	/// <summary>
	/// Only exact matches are flagged: Oblique style or weights other than Bold add nothing.
	/// Decoration locations other than underline and strikethrough are skipped, and repeats just OR
	/// the same bit again.
	/// </summary>
	internal static FontStyleFlags GetFontStyleFlags(
		System.Windows.FontStyle fontStyle,
		System.Windows.FontWeight fontWeight,
		System.Windows.TextDecorationCollection textDecorations)
	{
		FontStyleFlags flags = 0;
		if (fontStyle == FontStyles.Italic)
			flags |= FontStyleFlags.Italic;
		if (fontWeight == FontWeights.Bold)
			flags |= FontStyleFlags.Bold;
		if (textDecorations != null)
		{
			for (int i = 0; i < textDecorations.Count; i++)
			{
				System.Windows.TextDecorationLocation textDecorationLocation = textDecorations[i].Location;
				if (textDecorationLocation == TextDecorationLocation.Underline)
					flags |= FontStyleFlags.Underline;
				else if (textDecorationLocation == TextDecorationLocation.Strikethrough)
					flags |= FontStyleFlags.Strikethrough;
			}
		}
		return flags;
	}

	internal static System.Windows.FontWeight ToFontWeight(bool bold)
	{
		return bold ? FontWeights.Bold : FontWeights.Normal;
	}

	/// <summary>
	/// Returns an empty collection, never null, when both flags are false; TextDecorationsEqual
	/// treats two empty collections as equal.
	/// </summary>
	internal static System.Windows.TextDecorationCollection CreateTextDecorations(bool strikethrough, bool underline)
	{
		var textDecorations = new System.Windows.TextDecorationCollection();
		if (strikethrough)
			textDecorations.Add(System.Windows.TextDecorations.Strikethrough);
		if (underline)
			textDecorations.Add(System.Windows.TextDecorations.Underline);
		return textDecorations;
	}

	/// <summary>
	/// Center, CenterAcrossSelection and Distributed all map to Center, Right maps to Right, and
	/// every other value falls to Left.
	/// </summary>
	internal static System.Windows.HorizontalAlignment ToHorizontalAlignment(SpreadsheetGear.HAlign halign)
	{
		switch (halign)
		{
			case SpreadsheetGear.HAlign.Center:
			case SpreadsheetGear.HAlign.CenterAcrossSelection:
			case SpreadsheetGear.HAlign.Distributed:
				return System.Windows.HorizontalAlignment.Center;
			case SpreadsheetGear.HAlign.Right:
				return System.Windows.HorizontalAlignment.Right;
			default:
				return System.Windows.HorizontalAlignment.Left;
		}
	}

	/// <summary>
	/// Label order in a switch does not matter in C#, so the default listed first still only
	/// catches values not named below: they become Bottom.
	/// </summary>
	internal static System.Windows.VerticalAlignment ToVerticalAlignment(SpreadsheetGear.VAlign valign)
	{
		switch (valign)
		{
			default:
				return System.Windows.VerticalAlignment.Bottom;
			case SpreadsheetGear.VAlign.Top:
			case SpreadsheetGear.VAlign.Justify:
				return System.Windows.VerticalAlignment.Top;
			case SpreadsheetGear.VAlign.Center:
			case SpreadsheetGear.VAlign.Distributed:
				return System.Windows.VerticalAlignment.Center;
		}
	}

	/// <summary>
	/// A direct cast; any other IImageHandle type throws InvalidCastException.
	/// </summary>
	internal static ShapeAdapter AsShapeAdapter(IImageHandle shapeSource)
	{
		return (ShapeAdapter)shapeSource;
	}

	/// <summary>
	/// pictureFormat must be a PictureShapeImpl; for any other type the as-cast yields null and the
	/// method call throws. No picture data, or WMF or EMF data, reports false.
	/// </summary>
	internal static bool IsRenderablePicture(SpreadsheetGear.Shapes.IPictureFormat pictureFormat)
	{
		var pictureData = (pictureFormat as PictureInternals.ShapeImpl.PictureShapeImpl).GetPictureData();
		if (pictureData == null)
			return false;
		var pictureDataType = pictureData.DataType;
		if (pictureDataType == PictureInternals.PictureDataType.Wmf || pictureDataType == PictureInternals.PictureDataType.Emf)
			// WMF & EMF are not supported by WPF!
			return false;
		return true;
	}

	/// <summary>
	/// Any exception raised while checking, opening or decoding the picture is caught and the
	/// method returns null, so callers only need to handle null.
	/// </summary>
	internal static BitmapSource CreateBitmapSource(SpreadsheetGear.Shapes.IPictureFormat pictureFormat)
	{
		try
		{
			if (SpreadsheetWpfConverter.IsRenderablePicture(pictureFormat))
			{
				var stream = ColorIndexes.GetPictureStream(pictureFormat);
				if (stream != null)
				{
					// BeginInit and EndInit bracket the property setup; BitmapImage reads
					// StreamSource only when EndInit runs.
					var bitmap = new BitmapImage();
					bitmap.BeginInit();
					bitmap.StreamSource = stream;
					bitmap.EndInit();
					return bitmap;
				}
			}
		}
		catch
		{
		}
		return null;
	}

	/// <summary>
	/// Flat and any unlisted value become PenLineCap.Flat.
	/// </summary>
	internal static PenLineCap ToPenLineCap(ArrowKind lineCap)
	{
		switch (lineCap)
		{
			case ArrowKind.Round:
				return PenLineCap.Round;
			case ArrowKind.Square:
				return PenLineCap.Square;
			case ArrowKind.Flat:
			default:
				return PenLineCap.Flat;
		}
	}

	/// <summary>
	/// Bevel and any unlisted value become PenLineJoin.Bevel; Miter is listed after the default
	/// label but still matches Miter.
	/// </summary>
	internal static PenLineJoin ToPenLineJoin(FlipKind lineJoin)
	{
		switch (lineJoin)
		{
			case FlipKind.Round:
				return PenLineJoin.Round;
			case FlipKind.Bevel:
			default:
				return PenLineJoin.Bevel;
			case FlipKind.Miter:
				return PenLineJoin.Miter;
		}
	}

	/// <summary>
	/// Null in gives null out; any non-null handle must be a PathShape or the cast throws.
	/// </summary>
	internal static Path GetPathOrNull(GeometryHandle shapeGeometry)
	{
		if (shapeGeometry == null)
			return null;
		return ((PathShape)shapeGeometry).GetPath();
	}

	internal static Geometry GetFrozenGeometry(GeometryHandle shapeGeometry)
	{
		if (shapeGeometry != null)
		{
			// Freeze geometry objects so that they can be safely shared.
			var geometry = ((PathShape)shapeGeometry).GetGeometry();
			// After Freeze the geometry is read-only; later attempts to change it throw, so
			// callers that need to modify it must clone it first.
			geometry.Freeze();
			return geometry;
		}
		return null;
	}

	/// <summary>
	/// A direct cast; a LineFormat of another type throws InvalidCastException.
	/// </summary>
	internal static LineFormatAdapter AsLineFormatAdapter(LineFormat lineFormat)
	{
		return (LineFormatAdapter)lineFormat;
	}

	internal static StrokeStyle GetLineStyle(LineFormat lineFormat)
	{
		return AsLineFormatAdapter(lineFormat).GetStrokeStyle();
	}

	/// <summary>
	/// A null line format gives a null pen, which WPF draws as no outline.
	/// </summary>
	internal static System.Windows.Media.Pen CreateLinePen(LineFormat lineFormat)
	{
		if (lineFormat != null)
			return AsLineFormatAdapter(lineFormat).GetPen();
		return null;
	}

	internal static System.Windows.Point ToWpfPointFromInteger(IntPoint geomPoint)
	{
		return new System.Windows.Point((double)geomPoint.X(), (double)geomPoint.Y());
	}

	internal static IntPoint ToIntPoint(System.Windows.Point wpfPoint)
	{
		// The casts truncate toward zero: 2.7 becomes 2 and -2.7 becomes -2.
		return new IntPoint((int)wpfPoint.X, (int)wpfPoint.Y);
	}

	internal static Offset ToFloatPoint(System.Windows.Point wpfPoint)
	{
		return new Offset((float)wpfPoint.X, (float)wpfPoint.Y);
	}

	/// <summary>
	/// Passes Length - 1 because the range helper treats its count as the last offset. Example: 4
	/// points give offset 0 and count 3, so indexes 0 through 3 are copied. An empty array gives
	/// count -1, capacity 0 and an empty collection.
	/// </summary>
	internal static System.Windows.Media.PointCollection CreatePointCollection(IntPoint[] points)
	{
		return CreatePointCollectionRange(points, 0, points.Length - 1);
	}

	/// <summary>
	/// The last index read is offsetInclusive + countInclusive, so the collection holds
	/// countInclusive + 1 points and the caller must keep that index within the array.
	/// </summary>
	internal static System.Windows.Media.PointCollection CreatePointCollectionRange(IntPoint[] geomPoints, int offsetInclusive, int countInclusive)
	{
		int geomPointIndex = offsetInclusive;
		int lastGeomPointIndex = geomPointIndex + countInclusive;
		// Presizing to the exact point count avoids regrowing the collection while the loop fills
		// it.
		var points = new System.Windows.Media.PointCollection(lastGeomPointIndex - geomPointIndex + 1);
		for (; geomPointIndex <= lastGeomPointIndex; geomPointIndex++)
			points.Add(new System.Windows.Point((double)geomPoints[geomPointIndex].X(), (double)geomPoints[geomPointIndex].Y()));
		return points;
	}

	internal static System.Windows.Media.PointCollection CreatePointCollectionFromList(List<IntPoint> points)
	{
		var pointsOut = new System.Windows.Media.PointCollection(points.Count);
		for (int i = 0; i < points.Count; i++)
			pointsOut.Add(new System.Windows.Point(points[i].X(), (double)points[i].Y()));
		return pointsOut;
	}

	/// <summary>
	/// Each field is truncated to an int separately, so width and height are not rounded against
	/// the fractional position.
	/// </summary>
	internal static CellBounds ToIntRect(System.Windows.Rect rect)
	{
		return new CellBounds((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height);
	}

	/// <summary>
	/// default(Rect) is the zero rectangle at (0,0) with zero size, unlike Rect.Empty, which has
	/// infinite position and negative infinite size.
	/// </summary>
	internal static System.Windows.Rect EmptyRect()
	{
		return default(System.Windows.Rect);
	}

	/// <summary>
	/// The WPF Rect constructor throws on a negative width or height, so both are raised to 0
	/// first; x and y pass through unchanged.
	/// </summary>
	internal static System.Windows.Rect CreateClampedRect(double x, double y, double width, double height)
	{
		width = Math.Max(0, width);
		height = Math.Max(0, height);
		return new System.Windows.Rect(x, y, width, height);
	}

	/// <summary>
	/// Negative model sizes are clamped to 0 for the same reason: the WPF Size constructor rejects
	/// negative values.
	/// </summary>
	internal static System.Windows.Size ToWpfSize(SizeModel sz)
	{
		int width = Math.Max(0, sz.GetWidth());
		int height = Math.Max(0, sz.GetHeight());
		return new System.Windows.Size((double)width, (double)height);
	}

	internal static System.Windows.Thickness ToWpfThickness(PaddingValues padding)
	{
		return new System.Windows.Thickness(padding.Left, padding.Top, padding.Right, padding.Bottom);
	}

	/// <summary>
	/// Picks the entry with the greatest Width; on a tie the earlier one stays, and a list of one
	/// returns First without looping.
	/// </summary>
	internal static TextFormat GetLargestTextFormat(TextFormat.TextFormatList textFormats)
	{
		TextFormat largestFormat = textFormats.First;
		for (int i = 1; i < textFormats.Count; i++)
		{
			TextFormat textFormat = textFormats.GetAt(i);
			if (textFormat.Width > largestFormat.Width)
				largestFormat = textFormat;
		}
		return largestFormat;
	}

	/// <summary>
	/// The insets are sized from the widest format so that every run in the list fits inside them.
	/// </summary>
	internal static PaddingValues CreateArrowInsets(ArrowBuilder arrowBuilder, TextInsetKind arrowKind, TextFormat.TextFormatList textFormats)
	{
		TextFormat largestFormat = GetLargestTextFormat(textFormats);
		return CreateArrowInsetsForFormat(arrowBuilder, arrowKind, largestFormat);
	}

	/// <summary>
	/// Large and Thin convert points to pixels through the arrow builder (7.2 points is a tenth of
	/// an inch, 3.6 a twentieth). Proportional works from the format height, and Compact and Flat
	/// use fixed pixel values. Left always equals right and top always equals bottom.
	/// </summary>
	internal static PaddingValues CreateArrowInsetsForFormat(ArrowBuilder arrowBuilder, TextInsetKind arrowKind, TextFormat textFormat)
	{
		double left, top, right, bottom;
		switch (arrowKind)
		{
			case TextInsetKind.Large:
				left = right = arrowBuilder.PointsToPixelsX(7.2);
				top = bottom = arrowBuilder.PointsToPixelsY(3.6);
				break;
			case TextInsetKind.Thin:
				left = right = arrowBuilder.PointsToPixelsX(1.8);
				top = bottom = arrowBuilder.PointsToPixelsY(0.0);
				break;
			case TextInsetKind.Proportional:
				// Example: a height of 20 gives round(5.0) = 5 across and round(2.0) = 2 down. A
				// height of 10 gives round(2.5) = 2, because Math.Round rounds halves to even, and
				// the Max below raises that to 3.
				int horizontalInset = (int)Math.Round(textFormat.Height * 25.0 / 100.0);
				int verticalInset = (int)Math.Round(textFormat.Height * 10.0 / 100.0);
				// These floors keep at least 3 pixels at the sides and 1 at the top and bottom for
				// very small fonts.
				left = right = Math.Max(horizontalInset, 3);
				top = bottom = Math.Max(verticalInset, 1);
				break;
			case TextInsetKind.Compact:
				left = right = 3.0;
				top = bottom = 2.0;
				break;
			case TextInsetKind.Flat:
				left = right = 3.0;
				top = bottom = 0.0;
				break;
			default:
				left = right = top = bottom = 0.0;
				break;
		}
		return new PaddingValues(left, top, right, bottom);
	}

	internal static System.Windows.TextWrapping ToTextWrapping(bool wrapping)
	{
		return wrapping ? System.Windows.TextWrapping.Wrap : System.Windows.TextWrapping.NoWrap;
	}

	/// <summary>
	/// Only the RGB channels of the system window color are tested; alpha is ignored.
	/// </summary>
	internal static bool IsWindowColorBlack()
	{
		return System.Windows.SystemColors.WindowColor.R == 0 &&
			System.Windows.SystemColors.WindowColor.G == 0 &&
			System.Windows.SystemColors.WindowColor.B == 0;
	}

	internal static void SetLinePoints(System.Windows.Shapes.Line line, double x1, double y1, double x2, double y2)
	{
		// Avoid unnecessary attribute calls as an occasional optimization.
		double currentX1 = line.X1;
		double currentY1 = line.Y1;
		double currentX2 = line.X2;
		double currentY2 = line.Y2;
		// Each assignment to a dependency property can invalidate layout and rendering, so all
		// four are written only when at least one coordinate differs.
		if (x1 != currentX1 || y1 != currentY1 || x2 != currentX2 || y2 != currentY2)
		{
			line.X1 = x1;
			line.Y1 = y1;
			line.X2 = x2;
			line.Y2 = y2;
		}
	}

	/// <summary>
	/// When the counts match, each changed point is replaced in place and the collection object
	/// itself is kept. When Points is null or the counts differ, a new collection is built and
	/// assigned.
	/// </summary>
	internal static void SetPolygonPointsFromList(System.Windows.Shapes.Polygon polygon, List<IntPoint> points)
	{
		var pointCollection = polygon.Points;
		// This guard is what keeps the indexed loop below in range for both lists.
		if (pointCollection != null && pointCollection.Count == points.Count)
		{
			for (int i = 0; i < pointCollection.Count; i++)
			{
				double newPointX = points[i].X();
				double newPointY = points[i].Y();
				double oldPointX = pointCollection[i].X;
				double oldPointY = pointCollection[i].Y;
				if (newPointX != oldPointX || newPointY != oldPointY)
					pointCollection[i] = new System.Windows.Point(newPointX, newPointY);
			}
		}
		else
		{
			// No points or number of points different, regenerate whole thing.
			polygon.Points = CreatePointCollectionFromList(points);
		}
	}

	/// <summary>
	/// Same in-place update as SetPolygonPointsFromList, but for an array of points.
	/// </summary>
	internal static void SetPolygonPoints(System.Windows.Shapes.Polygon polygon, IntPoint[] newPoints)
	{
		var pointCollection = polygon.Points;
		if (pointCollection != null && pointCollection.Count == newPoints.Length)
		{
			for (int i = 0; i < pointCollection.Count; i++)
			{
				double newPointX = newPoints[i].X();
				double newPointY = newPoints[i].Y();
				double oldPointX = pointCollection[i].X;
				double oldPointY = pointCollection[i].Y;
				if (newPointX != oldPointX || newPointY != oldPointY)
					pointCollection[i] = new System.Windows.Point(newPointX, newPointY);
			}
		}
		else
		{
			// No points or number of points different, regenerate whole thing.
			polygon.Points = CreatePointCollection(newPoints);
		}
	}

	/// <summary>
	/// Same update rule for a Polyline: patch the changed points in place when the counts match,
	/// otherwise replace the whole collection.
	/// </summary>
	internal static void SetPolylinePoints(System.Windows.Shapes.Polyline polyline, IntPoint[] newPoints)
	{
		var pointCollection = polyline.Points;
		if (pointCollection != null && pointCollection.Count == newPoints.Length)
		{
			for (int i = 0; i < pointCollection.Count; i++)
			{
				double newPointX = newPoints[i].X();
				double newPointY = newPoints[i].Y();
				double oldPointX = pointCollection[i].X;
				double oldPointY = pointCollection[i].Y;
				if (newPointX != oldPointX || newPointY != oldPointY)
					pointCollection[i] = new System.Windows.Point(newPointX, newPointY);
			}
		}
		else
		{
			// No points or number of points different, regenerate whole thing.
			polyline.Points = CreatePointCollection(newPoints);
		}
	}

	/// <summary>
	/// Each alignment is written only when it differs from the current value.
	/// </summary>
	internal static void SetAlignments(System.Windows.FrameworkElement frameworkElement,
		System.Windows.HorizontalAlignment horizontalAlignment,
		System.Windows.VerticalAlignment verticalAlignment)
	{
		if (frameworkElement.HorizontalAlignment != horizontalAlignment)
			frameworkElement.HorizontalAlignment = horizontalAlignment;
		if (frameworkElement.VerticalAlignment != verticalAlignment)
			frameworkElement.VerticalAlignment = verticalAlignment;
	}

	/// <summary>
	/// Sets the alignment of the content inside the control, not the control's own placement within
	/// its parent.
	/// </summary>
	internal static void SetContentAlignments(System.Windows.Controls.Control control,
		System.Windows.HorizontalAlignment horizontalAlignment,
		System.Windows.VerticalAlignment verticalAlignment)
	{
		if (control.HorizontalContentAlignment != horizontalAlignment)
			control.HorizontalContentAlignment = horizontalAlignment;
		if (control.VerticalContentAlignment != verticalAlignment)
			control.VerticalContentAlignment = verticalAlignment;
	}

	/// <summary>
	/// Sets the block's placement and its text alignment in one call.
	/// </summary>
	internal static void SetTextBlockAlignments(System.Windows.Controls.TextBlock tb,
		System.Windows.HorizontalAlignment horizontalAlignment,
		System.Windows.VerticalAlignment verticalAlignment, 
		System.Windows.TextAlignment textAlignment)
	{
		SetAlignments(tb, horizontalAlignment, verticalAlignment);
		SetTextAlignment(tb, textAlignment);
	}

	internal static void SetTextBoxAlignments(System.Windows.Controls.TextBox tb,
		System.Windows.HorizontalAlignment horizontalAlignment,
		System.Windows.VerticalAlignment verticalAlignment,
		System.Windows.TextAlignment textAlignment)
	{
		SetAlignments(tb, horizontalAlignment, verticalAlignment);
		SetTextBoxAlignment(tb, textAlignment);
	}

	/// <summary>
	/// Splits the integer rectangle into its parts and hands them to SetCanvasBounds.
	/// </summary>
	internal static void SetBoundsFromIntRect(System.Windows.FrameworkElement fe, CellBounds rect)
	{
		SetCanvasBounds(fe, rect.X(), rect.Y(), rect.Width(), rect.Height());
	}

	/// <summary>
	/// Returns true only when something was written, which lets ApplyScrollBarState skip
	/// re-arranging an unchanged bar. Canvas.GetLeft and an unset Width both return NaN, and NaN
	/// compares unequal to every value, so the first call on a fresh element always writes.
	/// </summary>
	internal static bool SetCanvasBounds(System.Windows.FrameworkElement fe,
		double x, double y, double width, double height)
	{
		// Negative sizes are clamped because FrameworkElement rejects a negative Width or Height.
		width = Math.Max(0, width);
		height = Math.Max(0, height);
		double feLeft = System.Windows.Controls.Canvas.GetLeft(fe);
		double feTop = System.Windows.Controls.Canvas.GetTop(fe);

		double feRight = fe.Width;
		double feBottom = fe.Height;
		if (x != feLeft || y != feTop || width != feRight || height != feBottom)
		{
			System.Windows.Controls.Canvas.SetLeft(fe, x);
			System.Windows.Controls.Canvas.SetTop(fe, y);
			fe.Width = width;
			fe.Height = height;
			return true;
		}
		return false;
	}

	internal static void ResetCanvasBounds(System.Windows.FrameworkElement fe)
	{
		SetBoundsFromIntRect(fe, CellBounds.Empty);
	}

	/// <summary>
	/// Moves the element on its Canvas without touching its size; an unset Left or Top reads as NaN
	/// and so always triggers the write.
	/// </summary>
	internal static void SetCanvasPosition(System.Windows.FrameworkElement fe, double x, double y)
	{
		double feLeft = System.Windows.Controls.Canvas.GetLeft(fe);
		double feTop = System.Windows.Controls.Canvas.GetTop(fe);
		if (x != feLeft || y != feTop)
		{
			System.Windows.Controls.Canvas.SetLeft(fe, x);
			System.Windows.Controls.Canvas.SetTop(fe, y);
		}
	}

	/// <summary>
	/// Reads the current Canvas position and shifts it by the given amounts.
	/// </summary>
	internal static void OffsetCanvasPosition(System.Windows.FrameworkElement fe, double offsetX, double offsetY)
	{
		double feLeft = System.Windows.Controls.Canvas.GetLeft(fe);
		double feTop = System.Windows.Controls.Canvas.GetTop(fe);
		SetCanvasPosition(fe, feLeft + offsetX, feTop + offsetY);
	}

	/// <summary>
	/// Skips the write when there is no clip already, so no property change fires.
	/// </summary>
	internal static void ClearClip(System.Windows.UIElement uiElement)
	{
		if (uiElement.Clip != null)
			uiElement.Clip = null;
	}

	/// <summary>
	/// The clip starts at the element's own origin, so content beyond width by height is hidden.
	/// </summary>
	internal static void SetElementSize(System.Windows.UIElement uiElement, double width, double height)
	{
		SetElementBounds(uiElement, 0, 0, width, height);
	}

	/// <summary>
	/// Clipping, not layout: the element keeps its size and only the visible region changes;
	/// negative sizes are clamped to 0 by CreateClampedRect.
	/// </summary>
	internal static void SetElementBounds(System.Windows.UIElement uiElement, double x, double y, double width, double height)
	{
		SetClipRect(uiElement, CreateClampedRect(x, y, width, height));
	}

	internal static void SetElementBoundsFromIntRect(System.Windows.UIElement uiElement, CellBounds rect)
	{
		SetClipRect(uiElement, SpreadsheetWpfConverter.ToWpfRectFromInt(rect));
	}

	internal static void SetElementBoundsFromRectFModel(System.Windows.UIElement uiElement, RectFModel rect)
	{
		SetClipRect(uiElement, SpreadsheetWpfConverter.ToWpfRectFromFloat(rect));
	}

	/// <summary>
	/// An existing RectangleGeometry clip is reused and only its Rect is updated. Any other clip
	/// type, or no clip, is replaced with a new RectangleGeometry.
	/// </summary>
	internal static void SetClipRect(System.Windows.UIElement uiElement, System.Windows.Rect rect)
	{
		var rectGeometry = uiElement.Clip as System.Windows.Media.RectangleGeometry;
		if (rectGeometry == null)
			uiElement.Clip = rectGeometry = new System.Windows.Media.RectangleGeometry();
		if (rectGeometry.Rect != rect)
			rectGeometry.Rect = rect;
	}

	/// <summary>
	/// Math.Round(value, 2) rounds halves to even, so 12.345 gives 12.34 or 12.35 depending on how
	/// the double is stored.
	/// </summary>
	internal static double RoundTo2Places(double size)
	{
		return Math.Round(size, 2);
	}

	/// <summary>
	/// Reads the formatting of a RichTextBox back into the model paragraphs; zoom is a percentage
	/// as in ComputeFontPointSize.
	/// </summary>
	internal static void FormatRichTextDocument(DocumentSource documentSource, System.Windows.Controls.RichTextBox wpfRichTextBox, int zoom)
	{
		FormatRichTextBlocks(documentSource.Paragraphs, wpfRichTextBox, zoom);
	}

	/// <summary>
	/// Only Paragraph blocks are read; other block types are skipped. For each paragraph, when the
	/// model already holds paragraphs, the enumerator advances to the next one and its run
	/// enumerator is reset before the runs are written.
	/// </summary>
	internal static void FormatRichTextBlocks(TextRunWriter.ParagraphList paragraphs, System.Windows.Controls.RichTextBox wpfRichTextBox, int zoom)
	{
		var blockCollection = wpfRichTextBox.Document.Blocks;
		// The enumerator is rewound first so the blocks line up with the model paragraphs from the
		// start.
		paragraphs.ResetParagraphsEnumerator();
		foreach (var block in blockCollection)
		{
			var paragraph = block as System.Windows.Documents.Paragraph;
			if (paragraph != null)
			{
				if (paragraphs.Count > 0)
				{
					var nextParagraph = paragraphs.GetNextParagraph();
					nextParagraph.ResetRunsEnumerator();
				}
				FormatInlines(paragraphs, paragraph.Inlines, zoom);
			}
		}
		// Always create one paragraph...
		if (paragraphs.Count == 0)
			paragraphs.AddNewParagraph(1);
	}

	/// <summary>
	/// Each Run inline is written into the next model run in order; other inline types, such as
	/// line breaks, are skipped and take no run.
	/// </summary>
	internal static void FormatInlines(TextRunWriter.ParagraphList paragraphs, System.Windows.Documents.InlineCollection inlines, int zoom)
	{
		foreach (var inline in inlines)
		{
			var run = inline as System.Windows.Documents.Run;
			if (run != null)
				WriteRunText(paragraphs.GetNextRun(), run, zoom);
		}
	}

	/// <summary>
	/// Copies a Run's font, size, style flags, text and color into the run writer, turning the
	/// zoomed WPF size back into model points.
	/// </summary>
	internal static void WriteRunText(TextRunWriter runWriter, System.Windows.Documents.Run wpfRun, int zoom)
	{
		string fontName = SpreadsheetWpfConverter.GetFontFamilyName(wpfRun.FontFamily);
		double fontSize = SpreadsheetWpfConverter.ComputeFontPointSize(wpfRun.FontSize, zoom);
		var styleFlags = GetFontStyleFlags(wpfRun.FontStyle, wpfRun.FontWeight, wpfRun.TextDecorations);
		string text = wpfRun.Text;
		var foreColor = SpreadsheetWpfConverter.ToSpreadsheetColor(wpfRun.Foreground);
		runWriter.FontFamily = fontName;
		runWriter.SizeInPoints = (float)fontSize;
		runWriter.StyleFlags = styleFlags;
		runWriter.Text = text;
		runWriter.ForeColor = foreColor;
	}

	/// <summary>
	/// Same mapping as WriteRunText, with the whole TextBox treated as one run.
	/// </summary>
	internal static void WriteTextBoxText(TextRunWriter runWriter, System.Windows.Controls.TextBox wpfTextBox, int zoom)
	{
		var decorations = wpfTextBox.TextDecorations;
		string fontName = SpreadsheetWpfConverter.GetFontFamilyName(wpfTextBox.FontFamily);
		double fontSize = SpreadsheetWpfConverter.ComputeFontPointSize(wpfTextBox.FontSize, zoom);
		var styleFlags = GetFontStyleFlags(wpfTextBox.FontStyle, wpfTextBox.FontWeight, decorations);
		string text = wpfTextBox.Text;
		var foreColor = SpreadsheetWpfConverter.ToSpreadsheetColor(wpfTextBox.Foreground);
		runWriter.FontFamily = fontName;
		runWriter.SizeInPoints = (float)fontSize;
		runWriter.StyleFlags = styleFlags;
		runWriter.Text = text;
		runWriter.ForeColor = foreColor;
	}

	/// <summary>
	/// The current size is rounded to 2 places before the comparison, so a value that differs only
	/// in small floating-point noise does not trigger a reassignment.
	/// </summary>
	internal static void ApplyRunStyle(TextFormat textFormat, System.Windows.Documents.Run run)
	{
		var fontFamily = textFormat.FontFamily;
		var fontSize = textFormat.FontSize;
		var fontStyle = textFormat.FontStyle;
		var fontWeight = textFormat.FontWeight;
		var textDecorations = textFormat.TextDecorations;

		// Only set stuff that has changed ... 
		if (!run.FontFamily.Equals(fontFamily))
			run.FontFamily = fontFamily;
		if (SpreadsheetWpfConverter.RoundTo2Places(run.FontSize) != fontSize)
			run.FontSize = fontSize;
		if (run.FontStyle != fontStyle)
			run.FontStyle = fontStyle;
		if (run.FontWeight != fontWeight)
			run.FontWeight = fontWeight;
		if (!SpreadsheetWpfConverter.TextDecorationsEqual(run.TextDecorations, textDecorations))
			run.TextDecorations = textDecorations;
	}

	/// <summary>
	/// Sets the font properties first, then the decorations, which ApplyTextBlockStyle leaves
	/// alone.
	/// </summary>
	internal static void ApplyTextBlockDecorations(TextFormat textFormat, System.Windows.Controls.TextBlock textBlock)
	{
		ApplyTextBlockStyle(textFormat, textBlock);
		var textDecorations = textFormat.TextDecorations;
		if (!SpreadsheetWpfConverter.TextDecorationsEqual(textBlock.TextDecorations, textDecorations))
			textBlock.TextDecorations = textDecorations;
	}

	/// <summary>
	/// Same change-only assignments as ApplyRunStyle, but for the block's own font, without
	/// decorations.
	/// </summary>
	internal static void ApplyTextBlockStyle(TextFormat textFormat, System.Windows.Controls.TextBlock textBlock)
	{
		var fontFamily = textFormat.FontFamily;
		var fontSize = textFormat.FontSize;
		var fontStyle = textFormat.FontStyle;
		var fontWeight = textFormat.FontWeight;

		if (!textBlock.FontFamily.Equals(fontFamily))
			textBlock.FontFamily = fontFamily;
		if (SpreadsheetWpfConverter.RoundTo2Places(textBlock.FontSize) != fontSize)
			textBlock.FontSize = fontSize;
		if (textBlock.FontStyle != fontStyle)
			textBlock.FontStyle = fontStyle;
		if (textBlock.FontWeight != fontWeight)
			textBlock.FontWeight = fontWeight;
		// Kerning is turned off unless the attached property already holds a boolean false; an
		// unset value or any non-boolean value also leads to the write.
		object kerning = textBlock.GetValue(System.Windows.Documents.Typography.KerningProperty);
		if (!(kerning is Boolean) || (bool)kerning)
			textBlock.SetValue(System.Windows.Documents.Typography.KerningProperty, false);
	}

	/// <summary>
	/// Sets the control font first through ApplyControlStyle, then the TextBox decorations, which
	/// the base Control type does not have.
	/// </summary>
	internal static void ApplyTextBoxStyle(TextFormat textFormat, System.Windows.Controls.TextBox textBox)
	{
		ApplyControlStyle(textFormat, textBox);
		var textDecorations = textFormat.TextDecorations;
		if (!SpreadsheetWpfConverter.TextDecorationsEqual(textBox.TextDecorations, textDecorations))
			textBox.TextDecorations = textDecorations;
	}

	internal static void ApplyControlStyle(TextFormat textFormat, System.Windows.Controls.Control control)
	{
		ApplyControlStyleWithFlags(textFormat, control, null);
	}

	/// <summary>
	/// A null flags object means every font property is applied. Otherwise each DontChange flag
	/// leaves the matching property as the control already has it.
	/// </summary>
	internal static void ApplyControlStyleWithFlags(TextFormat textFormat, System.Windows.Controls.Control control, FormatFlags appearanceSettings)
	{
		bool dontChangeFontFamily = false;
		bool dontChangeFontSize = false;
		bool dontChangeFontStyle = false;
		bool dontChangeFontWeight = false;
		if (appearanceSettings != null)
		{
			dontChangeFontFamily = appearanceSettings.DontChangeFontFamily;
			dontChangeFontSize = appearanceSettings.DontChangeFontSize;
			dontChangeFontStyle = appearanceSettings.DontChangeFontStyle;
			dontChangeFontWeight = appearanceSettings.DontChangeFontWeight;
		}
		if (!dontChangeFontFamily)
		{
			var fontFamily = textFormat.FontFamily;
			if (!control.FontFamily.Equals(fontFamily))
				control.FontFamily = fontFamily;
		}
		if (!dontChangeFontSize)
		{
			var fontSize = textFormat.FontSize;
			if (SpreadsheetWpfConverter.RoundTo2Places(control.FontSize) != fontSize)
				control.FontSize = fontSize;
		}
		if (!dontChangeFontStyle)
		{
			var fontStyle = textFormat.FontStyle;
			if (control.FontStyle != fontStyle)
				control.FontStyle = fontStyle;
		}
		if (!dontChangeFontWeight)
		{
			var fontWeight = textFormat.FontWeight;
			if (control.FontWeight != fontWeight)
				control.FontWeight = fontWeight;
		}
	}

	/// <summary>
	/// Style and color are applied before the text. notLast is passed to RemoveTrailingCR so it can
	/// handle the final run differently from the others.
	/// </summary>
	internal static void WriteRun(TextFormatter textFormatter, TextFormat textFormat, ChartItem fillFormat, string text, bool removeTrailingCR, bool notLast, System.Windows.Documents.Run run)
	{
		ApplyRunStyle(textFormat, run);
		ApplyRunForeground(run, fillFormat);
		if (removeTrailingCR)
			text = textFormatter.RemoveTrailingCR(text, text.Length, notLast);
		run.Text = text;
	}

	/// <summary>
	/// A null text leaves the current Text as it is while style and color are still applied;
	/// WriteTextBlockParagraphs relies on this to set block-level formatting only.
	/// </summary>
	internal static void WriteTextBlock(TextFormatter textFormatter, TextFormat textFormat, ChartItem fillFormat, string text, bool removeTrailingCR, System.Windows.Controls.TextBlock textBlock)
	{
		ApplyTextBlockDecorations(textFormat, textBlock);
		ApplyTextBlockForeground(textBlock, fillFormat);
		if (text != null)
		{
			if (removeTrailingCR)
				text = textFormatter.RemoveTrailingCR(text, text.Length, false);
			textBlock.Text = text;
		}
	}

	/// <summary>
	/// As WriteTextBlock, but for a TextBox; a null text keeps the existing content.
	/// </summary>
	internal static void WriteTextBox(TextFormatter textFormatter, TextFormat textFormat, ChartItem fillFormat, string text, bool removeTrailingCR, System.Windows.Controls.TextBox textBox)
	{
		ApplyTextBoxStyle(textFormat, textBox);
		ApplyControlForeground(textBox, fillFormat);
		if (text != null)
		{
			if (removeTrailingCR)
				text = textFormatter.RemoveTrailingCR(text, text.Length, false);
			textBox.Text = text;
		}
	}

	/// <summary>
	/// A TextBox holds a single style, so the first format and first fill are applied to the
	/// combined text of all paragraphs.
	/// </summary>
	internal static void WriteTextBoxParagraphs(TextFormatter textFormatter, TextRunWriter.ParagraphList paragraphs, TextFormat.TextFormatList textFormats, ChartItem.ItemCollection fillFormats, bool removeTrailingCR, System.Windows.Controls.TextBox textBox)
	{
		WriteTextBox(textFormatter, textFormats.First, fillFormats.First, paragraphs.Text, removeTrailingCR, textBox);
	}

	/// <summary>
	/// All existing blocks are cleared and replaced by one paragraph holding every run. The runs
	/// are written before the paragraph is added to the document.
	/// </summary>
	internal static void WriteRichTextBoxParagraphs(TextFormatter textFormatter, TextRunWriter.ParagraphList paragraphs, TextFormat.TextFormatList textFormats, ChartItem.ItemCollection fillFormats, bool removeTrailingCR, System.Windows.Controls.RichTextBox richTextBox)
	{
		var blocks = richTextBox.Document.Blocks;
		blocks.Clear();
		var paragraph = new System.Windows.Documents.Paragraph();
		WriteInlineRuns(textFormatter, paragraphs, textFormats, fillFormats, removeTrailingCR, paragraph.Inlines);
		blocks.Add(paragraph);
	}

	/// <summary>
	/// The block itself takes the format and fill of the last run, and null text keeps its content,
	/// then the inlines are rebuilt. The paragraph list must hold at least one run, or index -1 is
	/// read.
	/// </summary>
	internal static void WriteTextBlockParagraphs(TextFormatter textFormatter, TextRunWriter.ParagraphList paragraphs, TextFormat.TextFormatList textFormats, ChartItem.ItemCollection fillFormats, bool removeTrailingCR, System.Windows.Controls.TextBlock tb)
	{
		int lastRunIndex = paragraphs.Count - 1;
		bool meaningfulColors = fillFormats != null;
		WriteTextBlock(textFormatter, textFormats.GetAt(lastRunIndex), meaningfulColors ? fillFormats[lastRunIndex] : null, null, removeTrailingCR, tb);
		WriteInlineRuns(textFormatter, paragraphs, textFormats, fillFormats, removeTrailingCR, tb.Inlines);
	}

	/// <summary>
	/// The inlines are cleared and rebuilt, one Run per entry, with the same index used into the
	/// text formats and, when present, the fill formats. A null fill list gives each run a null
	/// fill, which leaves its foreground unchanged.
	/// </summary>
	internal static void WriteInlineRuns(TextFormatter textFormatter, TextRunWriter.ParagraphList paragraphs, TextFormat.TextFormatList textFormats, ChartItem.ItemCollection fillFormats, bool removeTrailingCR, System.Windows.Documents.InlineCollection inlines)
	{
		int runsCount = paragraphs.Count;
		int lastRunIndex = runsCount - 1;
		bool meaningfulColors = fillFormats != null;
		inlines.Clear();
		for (int runIndex = 0; runIndex < runsCount; runIndex++)
		{
			var inline = new System.Windows.Documents.Run();
			TextRunWriter runWriter = paragraphs.GetAt(runIndex);
			TextFormat textFormat = textFormats.GetAt(runIndex);
			ChartItem colors = meaningfulColors ? fillFormats[runIndex] : null;
			string text = runWriter.Text;
			bool notLast = runIndex != lastRunIndex;
			// The run is added to the inline collection before being filled; each run is written
			// with notLast false only at the last index.
			inlines.Add(inline);
			WriteRun(textFormatter, textFormat, colors, text, removeTrailingCR, notLast, inline);
		}
	}

	/// <summary>
	/// A null fill leaves the current background in place. Otherwise the wrapper's MatchesBrush
	/// decides whether the brush needs replacing.
	/// </summary>
	internal static void ApplyBorderBackground(System.Windows.Controls.Border border, ChartItem fillFormat)
	{
		if (fillFormat != null)
		{
			var brushWrapper = AsBrushWrapper(fillFormat);
			if (!brushWrapper.MatchesBrush(border.Background))
				border.Background = brushWrapper.Brush;
		}
	}

	/// <summary>
	/// Same change-only rule as ApplyBorderBackground, applied to a Run foreground.
	/// </summary>
	internal static void ApplyRunForeground(System.Windows.Documents.Run run, ChartItem fillFormat)
	{
		if (fillFormat != null)
		{
			var brushWrapper = AsBrushWrapper(fillFormat);
			if (!brushWrapper.MatchesBrush(run.Foreground))
				run.Foreground = brushWrapper.Brush;
		}
	}

	internal static void ApplyTextBlockForeground(System.Windows.Controls.TextBlock textBlock, ChartItem fillFormat)
	{
		if (fillFormat != null)
		{
			var brushWrapper = AsBrushWrapper(fillFormat);
			if (!brushWrapper.MatchesBrush(textBlock.Foreground))
				textBlock.Foreground = brushWrapper.Brush;
		}
	}

	internal static void ApplyControlForeground(System.Windows.Controls.Control control, ChartItem fillFormat)
	{
		if (fillFormat != null)
		{
			var brushWrapper = AsBrushWrapper(fillFormat);
			if (!brushWrapper.MatchesBrush(control.Foreground))
				control.Foreground = brushWrapper.Brush;
		}
	}

	/// <summary>
	/// Thickness compares by value, so an equal margin built anew does not trigger a write.
	/// </summary>
	internal static void ApplyMargin(System.Windows.FrameworkElement frameworkElement, PaddingValues padding)
	{
		var fmeMargin = ToWpfThickness(padding);
		if (frameworkElement.Margin != fmeMargin)
			frameworkElement.Margin = fmeMargin;
	}

	internal static void ApplyTextBlockPadding(System.Windows.Controls.TextBlock textBlock, PaddingValues padding)
	{
		var tbPadding = ToWpfThickness(padding);
		if (textBlock.Padding != tbPadding)
			textBlock.Padding = tbPadding;
	}

	internal static void ApplyControlPadding(System.Windows.Controls.Control control, PaddingValues padding)
	{
		var tbPadding = ToWpfThickness(padding);
		if (control.Padding != tbPadding)
			control.Padding = tbPadding;
	}

	internal static void SetRenderTransform(System.Windows.UIElement uiElement, System.Windows.Media.Transform transform)
	{
		uiElement.RenderTransform = transform;
	}

	/// <summary>
	/// The comparison is by reference to the shared Transform.Identity instance, so another
	/// transform that happens to be an identity is still replaced.
	/// </summary>
	internal static void ResetRenderTransform(System.Windows.UIElement uiElement)
	{
		if (uiElement.RenderTransform != System.Windows.Media.Transform.Identity)
			uiElement.RenderTransform = System.Windows.Media.Transform.Identity;
	}

	/// <summary>
	/// Minimum and Maximum are written before Value because RangeBase coerces Value into [Minimum,
	/// Maximum]; with the bounds set first, a new value outside the old range is not clipped.
	/// </summary>
	internal static void SetRangeValues(System.Windows.Controls.Primitives.RangeBase rb,
		double minimum, double maximum, double smallChange, double largeChange, double value)
	{
		if (rb.Minimum != minimum)
			rb.Minimum = minimum;
		if (rb.Maximum != maximum)
			rb.Maximum = maximum;
		if (rb.SmallChange != smallChange)
			rb.SmallChange = smallChange;
		if (rb.LargeChange != largeChange)
			rb.LargeChange = largeChange;
		if (rb.Value != value)
			rb.Value = value;
	}

	/// <summary>
	/// When setScrollBarDimensions is false, visibility and bounds stay as they are and only the
	/// range values are updated. A hidden bar gets no value updates at all.
	/// </summary>
	internal static void ApplyScrollBarState(System.Windows.Controls.Primitives.ScrollBar scrollBar, 
		ScrollBarInfo scrollBarInfo, 
		bool setScrollBarDimensions)
	{
		if (setScrollBarDimensions)
			SetVisible(scrollBar, scrollBarInfo.Visible);
		if (scrollBarInfo.Visible)
		{
			if (setScrollBarDimensions)
			{
				double x = scrollBarInfo.Left;
				double y = scrollBarInfo.Top;
				double width = scrollBarInfo.Width;
				double height = scrollBarInfo.Height;
				// Arrange is called only when the bounds actually changed, so the bar is laid out
				// at its new size right away.
				if (SetCanvasBounds(scrollBar, x, y, width, height))
					scrollBar.Arrange(new System.Windows.Rect(0, 0, width, height));
			}
			SetScrollBarValues(scrollBar, scrollBarInfo.Minimum, scrollBarInfo.Maximum, scrollBarInfo.SmallChange,
				scrollBarInfo.LargeChange, scrollBarInfo.Value, scrollBarInfo.ViewportSize);
		}
	}

	internal static void SetScrollBarValues(System.Windows.Controls.Primitives.ScrollBar sb,
		double minimum, double maximum, double smallChange, double largeChange, double value, double viewportSize)
	{
		SetRangeValues(sb, minimum, maximum, smallChange, largeChange, value);
		if (sb.ViewportSize != viewportSize)
			sb.ViewportSize = viewportSize;
	}

	/// <summary>
	/// NaN means auto-size in WPF, and NaN never equals itself, so IsNaN is the only test that
	/// avoids rewriting an already cleared size.
	/// </summary>
	internal static void ClearExplicitSize(System.Windows.FrameworkElement fe)
	{
		// Clear the property ... but tests first
		if (!double.IsNaN(fe.Width))
			fe.Width = double.NaN;
		if (!double.IsNaN(fe.Height))
			fe.Height = double.NaN;
	}

	/// <summary>
	/// Writes each dimension only when it differs; an unset (NaN) size always compares unequal and
	/// is written.
	/// </summary>
	internal static void SetExplicitSize(System.Windows.FrameworkElement fe, double width, double height)
	{
		if (fe.Width != width)
			fe.Width = width;
		if (fe.Height != height)
			fe.Height = height;
	}

	internal static void SetTextAlignment(System.Windows.Controls.TextBlock textBlock, System.Windows.TextAlignment value)
	{
		if (textBlock.TextAlignment != value)
			textBlock.TextAlignment = value;
	}

	internal static void SetTextBoxAlignment(System.Windows.Controls.TextBox textBox, System.Windows.TextAlignment value)
	{
		if (textBox.TextAlignment != value)
			textBox.TextAlignment = value;
	}

	/// <summary>
	/// The alignment is set on the FlowDocument, so it applies to all of its blocks.
	/// </summary>
	internal static void SetRichTextAlignment(System.Windows.Controls.RichTextBox richTextBox, System.Windows.TextAlignment value)
	{
		if (richTextBox.Document.TextAlignment != value)
			richTextBox.Document.TextAlignment = value;
	}

	/// <summary>
	/// Applies the font properties to the characters from start through start + count - 1 only, so
	/// different runs in one FormattedText can carry different styles.
	/// </summary>
	internal static void ApplyFormattedTextStyle(System.Windows.Media.FormattedText ft, TextFormat textFormat, int start, int count)
	{
		var fontFamily = textFormat.FontFamily;
		var fontSize = textFormat.FontSize;
		var fontStyle = textFormat.FontStyle;
		var fontWeight = textFormat.FontWeight;
		var textDecorations = textFormat.TextDecorations;

		ft.SetFontFamily(fontFamily, start, count);
		ft.SetFontSize(fontSize, start, count);
		ft.SetFontStyle(fontStyle, start, count);
		ft.SetFontWeight(fontWeight, start, count);
		ft.SetTextDecorations(textDecorations, start, count);
	}

	/// <summary>
	/// A null brush leaves the range with whatever foreground it already had.
	/// </summary>
	internal static void ApplyFormattedForeground(System.Windows.Media.FormattedText ft, System.Windows.Media.Brush foregroundBrush, int start, int count)
	{
		if (foregroundBrush != null) 
			ft.SetForegroundBrush(foregroundBrush, start, count);
	}

	internal static void SetMaxTextSize(System.Windows.Media.FormattedText ft, double maxTextWidth, double maxTextHeight)
	{
		maxTextWidth = Math.Max(0, maxTextWidth);
		if (maxTextHeight < double.MaxValue)
			maxTextHeight = double.MaxValue;
		if (maxTextWidth != ft.MaxTextWidth || maxTextHeight != ft.MaxTextHeight)
		{
			ft.MaxTextWidth = maxTextWidth;
			ft.MaxTextHeight = maxTextHeight;
		}
	}

	/// <summary>
	/// Change-only write of the FormattedText alignment.
	/// </summary>
	internal static void SetFormattedTextAlignment(System.Windows.Media.FormattedText ft, System.Windows.TextAlignment value)
	{
		if (ft.TextAlignment != value)
			ft.TextAlignment = value;
	}

	/// <summary>
	/// true maps to word ellipsis, false to no trimming.
	/// </summary>
	internal static void SetFormattedTrimming(System.Windows.Media.FormattedText ft, bool trimming)
	{
		var value = trimming ? System.Windows.TextTrimming.WordEllipsis : System.Windows.TextTrimming.None;
		SetFormattedTrimmingMode(ft, value);
	}

	internal static void SetFormattedTrimmingMode(System.Windows.Media.FormattedText ft, System.Windows.TextTrimming value)
	{
		if (ft.Trimming != value)
			ft.Trimming = value;
	}

	/// <summary>
	/// Same mapping as SetFormattedTrimming, applied to a TextBlock.
	/// </summary>
	internal static void SetTextBlockTrimming(System.Windows.Controls.TextBlock textBlock, bool trimming)
	{
		var value = trimming ? System.Windows.TextTrimming.WordEllipsis : System.Windows.TextTrimming.None;
		SetTextBlockTrimmingMode(textBlock, value);
	}

	internal static void SetTextBlockTrimmingMode(System.Windows.Controls.TextBlock textBlock, System.Windows.TextTrimming value)
	{
		if (textBlock.TextTrimming != value)
			textBlock.TextTrimming = value;
	}

	/// <summary>
	/// Converts the flag through ToTextWrapping and then writes only on change.
	/// </summary>
	internal static void SetTextBlockWrapping(System.Windows.Controls.TextBlock textBlock, bool wrapping)
	{
		SetTextBlockWrappingMode(textBlock, ToTextWrapping(wrapping));
	}

	internal static void SetTextBlockWrappingMode(System.Windows.Controls.TextBlock textBlock, System.Windows.TextWrapping wpfValue)
	{
		if (textBlock.TextWrapping != wpfValue)
			textBlock.TextWrapping = wpfValue;
	}

	/// <summary>
	/// Same conversion as SetTextBlockWrapping, for a TextBox.
	/// </summary>
	internal static void SetTextBoxWrapping(System.Windows.Controls.TextBox textBox, bool wrapping)
	{
		SetTextBoxWrappingMode(textBox, ToTextWrapping(wrapping));
	}

	internal static void SetTextBoxWrappingMode(System.Windows.Controls.TextBox textBox, System.Windows.TextWrapping wpfValue)
	{
		if (textBox.TextWrapping != wpfValue)
			textBox.TextWrapping = wpfValue;
	}

	internal static void SetRichTextWrapping(System.Windows.Controls.RichTextBox richTextBox, bool wrapping)
	{
		SetRichTextWrappingMode(richTextBox, ToTextWrapping(wrapping));
	}

	internal static void SetRichTextWrappingMode(System.Windows.Controls.RichTextBox richTextBox, System.Windows.TextWrapping value)
	{
	}

	/// <summary>
	/// Negative widths are clamped to 0 because FrameworkElement rejects them.
	/// </summary>
	internal static void SetWidth(System.Windows.FrameworkElement frameworkElement, double width)
	{
		width = Math.Max(0, width);
		if (frameworkElement.Width != width)
			frameworkElement.Width = width;
	}

	/// <summary>
	/// The shapes built above span -1 to 1, so scaling by half the rect size and moving to the rect
	/// center fits them onto screenRect. Example: rect (10,20) sized 100 by 50 gives w = 50, h = 25
	/// and center (60,45), so (-1,-1) lands on (10,20) and (1,1) on (110,70).
	/// </summary>
	internal static void ApplyPathTransform(System.Windows.Shapes.Path arrowPath,
		System.Windows.Rect screenRect, float rotation, bool flipHoriz, bool flipVert)
	{
		double w = screenRect.Width * 100.0 / 200.0;
		double h = screenRect.Height * 100.0 / 200.0;
		double x = (screenRect.X + screenRect.Right) * 100.0 / 200.0;
		double y = (screenRect.Y + screenRect.Bottom) * 100.0 / 200.0;
		var transformGroup = new PathTransformBuilder();
		// Scale to rect size.
		transformGroup.AppendScale(w, h);

		// Mirroring matrices negate x or y around the origin, which is still the shape center at
		// this point, so a flip keeps the shape within its rect.
		if (flipHoriz)
			transformGroup.AppendMatrix(new System.Windows.Media.Matrix(-1, 0, 0, 1, 0, 0));
		if (flipVert)
			transformGroup.AppendMatrix(new System.Windows.Media.Matrix(1, 0, 0, -1, 0, 0));
		transformGroup.AppendRotation(rotation);

		// Translate to the final location.
		transformGroup.AppendTranslation(x, y);

		// Replaces any earlier transform on the path geometry, so repeated calls do not build on
		// each other.
		arrowPath.Data.Transform = transformGroup.GetTransform();
	}
}
