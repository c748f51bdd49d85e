/*
 * Adapts a WPF Path to the ShapeElement drawing operations. Each drawing call builds a WPF
 * Geometry and stores it both in a cached field and, when a Path is attached, in the Path's Data
 * so it renders. Bounds and hit tests read the cached geometry, so one of the drawing calls must
 * run first unless the Path already had Data.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

internal class PathShapeAdapter : ShapeElement
{
  private global::System.Windows.Shapes.Path shapePath;
  /// <summary>
  /// Cached geometry that the Geometry getter returns; kept in step with ShapePath.Data by every
  /// drawing call.
  /// </summary>
  private Geometry geometry;

  internal PathShapeAdapter(global::System.Windows.Shapes.Path path)
  {
    this.shapePath = path;
    // Seeds the cache from the Path's existing Data, or null when no Path was given.
    this.geometry = this.PathData;
  }

  internal Geometry Geometry
  {
    get
    {
      return this.geometry;
    }
    // Only writes through to the Path; callers also assign the field so the getter sees the new
    // value.
    set
    {
      if (!this.HasPath)
        return;
      this.ShapePath.Data = value;
    }
  }

  internal bool HasGeometry
  {
    get
    {
      return this.Geometry != null;
    }
  }

  internal bool HasPath
  {
    get
    {
      return this.ShapePath != null;
    }
  }

  internal bool HasPathData
  {
    get
    {
      return this.PathData != null;
    }
  }

  internal global::System.Windows.Shapes.Path ShapePath
  {
    get
    {
      return this.shapePath;
    }
  }

  internal Geometry PathData
  {
    get
    {
      if (!this.HasPath)
        return null;
      return this.ShapePath.Data;
    }
  }

  /// <summary>
  /// Radius comes from width alone, e.g. x=10, y=20, width=100 gives radius 50 and center (60,70).
  /// A sweep of exactly 360 yields a full circle; any other sweep yields a pie wedge from the
  /// center.
  /// </summary>
  internal override void DrawArc(int x, int y, int width, int height, float startAngle, float sweepAngle)
  {
    double endAngle = (double) startAngle + (double) sweepAngle;
    double radius = width / 2;
    double centerX = (double) x + radius;
    double centerY = (double) y + radius;
    if ((double) sweepAngle == 360.0)
    {
      EllipseGeometry ellipseGeometry = new EllipseGeometry();
      ellipseGeometry.Center = new Point(centerX, centerY);
      ellipseGeometry.RadiusX = radius;
      ellipseGeometry.RadiusY = radius;
      this.geometry = (Geometry) ellipseGeometry;
      this.Geometry = (Geometry) ellipseGeometry;
    }
    else
    {
      PathGeometry pathGeometry = new PathGeometry();
      PathFigure pathFigure = new PathFigure();
      PathSegmentCollection segments = pathFigure.Segments;
      Point point = new Point(centerX, centerY);
      pathFigure.StartPoint = point;
      LineSegment lineSegment1 = new LineSegment();
      lineSegment1.Point = this.PointOnCircle(centerX, centerY, (double) startAngle, radius);
      segments.Add((PathSegment) lineSegment1);
      ArcSegment arcSegment = new ArcSegment();
      // Sweeps of 180 or more need the large arc, or WPF would pick the shorter path between the
      // same endpoints.
      arcSegment.IsLargeArc = (double) sweepAngle >= 180.0;
      arcSegment.Point = this.PointOnCircle(centerX, centerY, endAngle, radius);
      arcSegment.Size = new Size(radius, radius);
      arcSegment.SweepDirection = SweepDirection.Clockwise;
      segments.Add((PathSegment) arcSegment);
      LineSegment lineSegment2 = new LineSegment();
      lineSegment2.Point = point;
      segments.Add((PathSegment) lineSegment2);
      pathGeometry.Figures.Add(pathFigure);
      this.Geometry = (Geometry) pathGeometry;
      this.geometry = (Geometry) pathGeometry;
    }
  }

  /// <summary>
  /// Converts degrees to radians; with WPF's downward y axis, angle 0 gives (cx+r, cy) and 90 gives
  /// (cx, cy+r), so angles increase clockwise on screen.
  /// </summary>
  private Point PointOnCircle(double centerX, double centerY, double angle, double radius)
  {
    double num = Math.PI / 180.0;
    return new Point(centerX + Math.Cos(angle * num) * radius, centerY + Math.Sin(angle * num) * radius);
  }

  internal override void AddRectangle(RectangleSpec rectangle)
  {
    // Appends to an existing group; any non-group geometry present is discarded by the new group.
    GeometryGroup geometryGroup = this.Geometry as GeometryGroup;
    if (geometryGroup == null)
    {
      geometryGroup = new GeometryGroup();
      geometryGroup.FillRule = FillRule.Nonzero;
    }
    RectangleGeometry rectangleGeometry = new RectangleGeometry();
    rectangleGeometry.Rect = BrushConverter.ᜀ(rectangle);
    geometryGroup.Children.Add((Geometry) rectangleGeometry);
    this.Geometry = (Geometry) geometryGroup;
    this.geometry = (Geometry) geometryGroup;
  }

  internal override void SetRectangle(BoundingBox bounds)
  {
    RectangleGeometry rectangleGeometry = new RectangleGeometry();
    rectangleGeometry.Rect = BrushConverter.ᜀ(bounds);
    this.Geometry = (Geometry) rectangleGeometry;
    this.geometry = (Geometry) rectangleGeometry;
  }

  internal override void Commit()
  {
  }

  /// <summary>
  /// Needs a current geometry, as do both hit tests.
  /// </summary>
  internal override BoundingBox GetBounds()
  {
    return BrushConverter.ᜀ(this.Geometry.Bounds);
  }

  internal override bool __nb9fffce1ad35e58babf8d8ef(int x, int y)
  {
    Point point = new Point((double) x, (double) y);
    return this.Geometry.FillContains(point);
  }

  internal override bool HitTestStroke(int x, int y, int thickness)
  {
    // Only the thickness matters for stroke hit testing; the brush colour has no effect.
    Pen pen = new Pen((Brush) Brushes.Black, (double) thickness);
    Point point = new Point((double) x, (double) y);
    return this.Geometry.StrokeContains(pen, point);
  }

  internal override void Clear()
  {
    this.geometry = (Geometry) null;
    this.Geometry = (Geometry) null;
  }
}
