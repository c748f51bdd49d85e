/*
 * Keeps a WPF Path together with a geometry field that follows the path's Data. It builds pie,
 * rectangle and polygon shapes into both, and answers bounds and hit tests against the field. The
 * constructor fills the field from the path's Data. Each Add method and ResetFill then write the
 * same new geometry to the field and, when a path exists, to its Data. Rectangles and polygons
 * extend a GeometryGroup already in Data, while pies and float rectangles replace it.
 */
using System;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Windows;

class PathShape : GeometryHandle
{
  readonly System.Windows.Shapes.Path m_path;
  /// <summary>
  /// Used for bounds and hit tests. It can differ from the path's Data only when there is no path,
  /// because Data writes are skipped then.
  /// </summary>
  Geometry m_geometry;

  internal PathShape(Path path)
  {
    this.m_path = path;
    this.m_geometry = GetPathData();
  }

  internal Geometry GetGeometry()
  {
    return this.m_geometry;
  }

  internal bool HasGeometry()
  {
    return GetGeometry() != null;
  }

  internal bool HasPath()
  {
    return this.GetPath() != null;
  }

  internal bool HasPathData()
  {
    return GetPathData() != null;
  }

  internal Path GetPath()
  {
    return this.m_path;
  }

  internal Geometry GetPathData()
  {
    if (!this.HasPath())
      return null;

    return this.GetPath().Data;
  }

  internal void SetPathData(Geometry geometry)
  {
    if (this.HasPath())
      this.GetPath().Data = geometry;
  }

  /// <summary>
  /// Builds a pie wedge centred on (x + r, y + r), where r is half the width by integer division,
  /// so width 101 gives r 50. Angles are degrees measured clockwise from the positive x axis,
  /// because WPF's y axis points down. A sweep of exactly 360 becomes a full ellipse.
  /// </summary>
  internal override void AddPie2(int x, int y, int width, int height, float startAngle, float sweepAngle)
  {
    double num_1 = startAngle + sweepAngle;
    double num_2 = width / 2;
    double x_1 = (double)x + num_2;
    double y_1 = (double)y + num_2;
    PathGeometry pathGeometry = new PathGeometry();
    PathFigure pathFigure = new PathFigure();
    if ((double)sweepAngle == 360.0)
    {
      EllipseGeometry ellipseGeometry = new EllipseGeometry();
      ellipseGeometry.Center = new Point(x_1, y_1);
      ellipseGeometry.RadiusX = num_2;
      ellipseGeometry.RadiusY = num_2;
      this.m_geometry = ellipseGeometry;
      this.SetPathData(ellipseGeometry);
    }
    else
    {
      // The outline runs from the centre on a line out to the start angle, then clockwise along
      // the arc to start plus sweep, then on a line back to the centre. IsLargeArc chooses the
      // longer of the two possible arcs when the sweep is 180 or more, so start 0 with sweep 270
      // goes the long way.
      PathSegmentCollection segmentCollection = pathFigure.Segments;
      Point startPoint = new Point(x_1, y_1);
      pathFigure.StartPoint = startPoint;
      System.Windows.Media.LineSegment lineSegment = new System.Windows.Media.LineSegment();
      lineSegment.Point = this.GetArcPoint(x_1, y_1, (double)startAngle, num_2);
      segmentCollection.Add(lineSegment);
      ArcSegment arcSegment = new ArcSegment();
      arcSegment.IsLargeArc = (double)sweepAngle >= 180.0;
      arcSegment.Point = this.GetArcPoint(x_1, y_1, num_1, num_2);
      arcSegment.Size = new System.Windows.Size(num_2, num_2);
      arcSegment.SweepDirection = SweepDirection.Clockwise;
      segmentCollection.Add(arcSegment);
      lineSegment = new System.Windows.Media.LineSegment();
      lineSegment.Point = startPoint;
      segmentCollection.Add(lineSegment);
      pathGeometry.Figures.Add(pathFigure);
      this.SetPathData(pathGeometry);
      this.m_geometry = pathGeometry;
    }
  }

  /// <summary>
  /// Converts degrees to radians. For example, centre (100, 100), theta 90 and r 50 give (100,
  /// 150), straight below the centre.
  /// </summary>
  private Point GetArcPoint(double x, double y, double theta, double r)
  {
    return new Point(x + Math.Cos(theta * 3.1415926535897931 / 180.0) * r, y + Math.Sin(theta * 3.1415926535897931 / 180.0) * r);
  }

  internal override void AddRectangle2(CellBounds rectangle)
  {
    // Reuses the group already in Data so that successive rectangles add up. Any other Data, such
    // as a pie, is dropped in favour of a new group. Nonzero fill keeps overlapping areas filled.
    GeometryGroup geometryGroup = GetPathData() as GeometryGroup;
    if (geometryGroup == null)
    {
      geometryGroup = new GeometryGroup();
      geometryGroup.FillRule = FillRule.Nonzero;
    }
    RectangleGeometry rectangleGeometry = new RectangleGeometry();
    rectangleGeometry.Rect = SpreadsheetWpfConverter.ToWpfRectFromInt(rectangle);
    geometryGroup.Children.Add(rectangleGeometry);
    this.SetPathData(geometryGroup);
    this.m_geometry = geometryGroup;
  }

  /// <summary>
  /// Adds the closed polygon to the geometry group, as AddRectangle2 adds rectangles.
  /// </summary>
  internal override void AddPolygon2(IntPoint[] points)
  {
    GeometryGroup geometryGroup = GetPathData() as GeometryGroup;
    if (geometryGroup == null)
    {
      geometryGroup = new GeometryGroup();
      geometryGroup.FillRule = FillRule.Nonzero;
    }
    geometryGroup.Children.Add(SpreadsheetWpfConverter.CreatePathGeometry(points, true));
    this.SetPathData(geometryGroup);
    this.m_geometry = geometryGroup;
  }

  /// <summary>
  /// Unlike AddRectangle2, this replaces any earlier geometry.
  /// </summary>
  internal override void AddRectangleF(RectFModel rect)
  {
    RectangleGeometry rectangleGeometry = new RectangleGeometry();
    rectangleGeometry.Rect = SpreadsheetWpfConverter.ToWpfRectFromFloat(rect);
    this.SetPathData(rectangleGeometry);
    this.m_geometry = rectangleGeometry;
  }

  internal override void DisposePath()
  {
  }

  internal override RectFModel GetBounds2()
  {
    // Needs a geometry from the constructor or an Add method. After ResetFill, GetGeometry returns
    // null.
    System.Windows.Rect bounds = this.GetGeometry().Bounds;
    return SpreadsheetWpfConverter.ToRectFModel(bounds);
  }

  internal override bool IsPointVisible(int x, int y)
  {
    return this.GetGeometry().FillContains(new Point(x, y));
  }

  /// <summary>
  /// The pen width sets the hit tolerance around the outline. The brush colour does not affect
  /// StrokeContains.
  /// </summary>
  internal override bool IsOutlineVisible2(int x, int y, int width)
  {
    Pen pen = new Pen(Brushes.Black, width);
    Point point = new Point(x, y);
    return this.GetGeometry().StrokeContains(pen, point);
  }

  internal override void ResetFill()
  {
    // Clears both the field and Data, so the next AddRectangle2 or AddPolygon2 starts a new group.
    this.m_geometry = null;
    this.SetPathData(null);
  }
}
