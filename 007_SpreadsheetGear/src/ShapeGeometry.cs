/*
 * Converts between the spreadsheet's own geometry, shape and format models and System.Drawing
 * types, and builds GDI+ brushes, pens and paths for drawing shapes. Most members are stateless
 * static helpers: point, rectangle and size copies in both directions, enum-to-enum tables for
 * hatch, cap, join and smoothing settings, and downcasts from model types to concrete adapter
 * types. Shape outlines are built in a box from -1 to 1 around the origin by GetShapePath,
 * GetLinePath or GetArcPath, and TransformPath then maps that box onto the target bounds.
 * CreatePen and CreatePatternBrush rely on GetDashStyle and ToHatchStyle, which read dash patterns
 * through the inherited ColorIndexes.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

using SpreadsheetGear;
using SpreadsheetGear.Shapes;

/// <summary>
/// Provides conversions between the internal shape models and System.Drawing types,
/// and builds pens, brushes and graphics paths for drawing shapes.
/// </summary>
internal class ShapeGeometry : ColorIndexes {
    /// <summary>
    /// This is a plain downcast with no conversion, so it throws InvalidCastException when the
    /// item's runtime type is not FillBrush.
    /// </summary>
    internal static FillBrush ToShapeNodeAdapter(ChartItem item) {
        return (FillBrush)item;
    }

    /// <summary>
    /// This is a plain downcast, so it throws InvalidCastException when the handle is not an
    /// ImageResource at runtime.
    /// </summary>
    internal static ImageResource ToTextNodeAdapter(IImageHandle handle) {
        return (ImageResource)handle;
    }

    internal static ShapeDataAdapter ToShapeDataAdapter(ShapeData shapeData) {
        return (ShapeDataAdapter)shapeData;
    }

    /// <summary>
    /// A null handle yields null instead of a cast error; any other handle must be a PathBuilder,
    /// whose NativePath is returned as is.
    /// </summary>
    internal static GraphicsPath ToPath(GeometryHandle handle) {
        if (handle == null)
            return null;
        return ((PathBuilder)handle).NativePath;
    }

    /// <summary>
    /// This goes through ToLineFormatAdapter, so a LineFormat that is not a PenStroke throws on the
    /// cast before any pen is built.
    /// </summary>
    internal static Pen ToPen(LineFormat lineFormat) {
        return ToLineFormatAdapter(lineFormat).Pen();
    }

    internal static PenStroke ToLineFormatAdapter(LineFormat lineFormat) {
        return (PenStroke)lineFormat;
    }

    internal static System.Drawing.Point ToPoint(IntPoint Point) {
        return new Point(Point.GetX(), Point.GetY());
    }

    internal static System.Drawing.PointF ToPointF(Offset Point) {
        return new PointF(Point.GetX(), Point.GetY());
    }

    internal static System.Drawing.Point[] ToPoints(
        IntPoint[] amsoPoint)
    {
        // Point is a struct, so writing X and Y on the array element changes the stored value; an
        // empty input gives an empty array.
        Point[] asPoint = new Point[amsoPoint.Length];
        for(int i=0; i < amsoPoint.Length; i++) {
            asPoint[i].X = amsoPoint[i].GetX();
            asPoint[i].Y = amsoPoint[i].GetY();
        }
        return asPoint;
    }

    internal static PointF[] ToPointFs(
        Offset[] amsoPoint)
    {
        // This is the same copy as ToPoints but keeps float coordinates, so fractional positions
        // survive.
        PointF[] asPoint = new PointF[amsoPoint.Length];
        for(int i=0; i < amsoPoint.Length; i++) {
            asPoint[i].X = amsoPoint[i].GetX();
            asPoint[i].Y = amsoPoint[i].GetY();
        }
        return asPoint;
    }

    internal static Point[] ToPointsFromList(List<IntPoint> amsoPoint) 
    {
        Point[] asPoint = new Point[amsoPoint.Count];
        for (int i = 0; i < amsoPoint.Count; i++)
        {
            asPoint[i].X = amsoPoint[i].GetX();
            asPoint[i].Y = amsoPoint[i].GetY();
        }
        return asPoint;
    }

    /// <summary>
    /// This copies in the reverse direction of ToPointFs; the loop length comes from amsoPoint, so
    /// asPoint must hold at least as many items or indexing throws.
    /// </summary>
    internal static void CopyPointsTo(PointF[] asPoint, Offset[] amsoPoint) {
        for(int i=0; i < amsoPoint.Length; i++) {
            amsoPoint[i].SetX(asPoint[i].X);
            amsoPoint[i].SetY(asPoint[i].Y);
        }
    }

    internal static Rectangle ToRectangle(CellBounds bounds) {
        return new Rectangle(bounds.GetLeft(), bounds.GetTop(), bounds.GetWidth(), bounds.GetHeight());
    }

    internal static RectangleF ToRectangleF(RectFModel bounds) {
        return new RectangleF(bounds.GetLeft(), bounds.GetTop(), bounds.GetWidth(), bounds.GetHeight());
    }

    internal static CellBounds ToRectModel(Rectangle rect) {
        return new CellBounds(rect.Left, rect.Top, rect.Width, rect.Height);
    }

    internal static RectFModel ToRectFModel(RectangleF rect) {
        return new RectFModel(rect.Left, rect.Top, rect.Width, rect.Height);
    }

    internal static Size ToSize(SizeModel size) {
        return new Size(size.GetWidth(), size.GetHeight());
    }

    internal static TextSize ToSizeModel(SizeF size) {
        return new TextSize(size.Width, size.Height);
    }

    internal static RectangleF GetBounds(System.Drawing.Point[] asPoint) {
        // The first point seeds both min and max, so an empty array throws here, and a single
        // point gives a zero-size rectangle at that point.
        Point asPoint2 = asPoint[0];
        int x1 = asPoint2.X;
        int y1 = asPoint2.Y;
        int x2 = x1;
        int y2 = y1;

        for(int i=1; i < asPoint.Length; i++) {
            asPoint2 = asPoint[i];

            // Else-if is enough because the min never exceeds the max, so a value below the min
            // can never also be above the max.
            if(asPoint2.X < x1)
                x1 = asPoint2.X;
            else if(asPoint2.X > x2)
                x2 = asPoint2.X;
            
            if(asPoint2.Y < y1)
                y1 = asPoint2.Y;
            else if(asPoint2.Y > y2)
                y2 = asPoint2.Y;
        }

        // For (3,5), (1,8), (4,2), x runs from 1 to 4 and y from 2 to 8, giving RectangleF(1, 2,
        // 3, 6). Width and height are subtracted as ints and then widened to float.
        return new RectangleF(x1, y1, (float)(x2 - x1), (float)(y2 - y1));
    }

    internal static RectangleF GetBounds(System.Drawing.PointF[] asPoint) {
        // This is the same min/max scan as the integer overload, kept in float so fractional
        // coordinates are not rounded.
        PointF asPoint2 = asPoint[0];
        float x1 = asPoint2.X;
        float y1 = asPoint2.Y;
        float x2 = x1;
        float y2 = y1;

        for(int i=1; i < asPoint.Length; i++) {
            asPoint2 = asPoint[i];

            if(asPoint2.X < x1)
                x1 = asPoint2.X;
            else if(asPoint2.X > x2)
                x2 = asPoint2.X;
            
            if(asPoint2.Y < y1)
                y1 = asPoint2.Y;
            else if(asPoint2.Y > y2)
                y2 = asPoint2.Y;
        }

        return new RectangleF(x1, y1, x2 - x1, y2 - y1);
    }

    // this can be a sync static since it does not keep any state
    internal static Brush CreatePatternBrush(Pattern pattern, System.Drawing.Color foreColor, System.Drawing.Color backColor) {
        // Solid needs no hatch, so it returns early; every other pattern goes through the
        // ToHatchStyle table.
        if(pattern == Pattern.Solid)
            return new SolidBrush(foreColor);

        HatchStyle hatchStyle = ShapeGeometry.ToHatchStyle(pattern);

        // Fix for Gray75
        if (pattern == Pattern.Gray75)
        {
            // Gray75 has no case in ToHatchStyle and gets Percent25, so swapping the two colors
            // here reverses which color draws the hatch and which fills behind it.
            System.Drawing.Color spareColor;
            spareColor = foreColor;
            foreColor = backColor;
            backColor = spareColor;
        }
        // HatchBrush takes the hatch color first and the background second, so backColor draws the
        // hatch lines and foreColor fills between them, with the roles reversed after the Gray75
        // swap.
        return new HatchBrush(hatchStyle, backColor, foreColor);
    }

    internal static Pen CreatePen(System.Drawing.Color color, float width, LineCap lineCap, LineJoin lineJoin, LineDashStyle dashStyle) {
        Pen pen = new Pen(color, width);

        pen.StartCap = lineCap;
        pen.EndCap = lineCap;
        pen.LineJoin = lineJoin;

        // GetDashStyle gives Solid with no pattern when ColorIndexes has none for the style, and
        // Custom with that pattern otherwise.
        DashStyle ds;
        float[] pattern;
        ShapeGeometry.GetDashStyle(dashStyle, out ds, out pattern);
        pen.DashStyle = ds;
        if(ds == DashStyle.Custom) {
            // The dash pattern and dash cap are set only for Custom. Dashes get round caps to
            // match a round line cap, and flat caps for any other cap.
            pen.DashCap = lineCap == LineCap.Round ? DashCap.Round : DashCap.Flat;
            pen.DashPattern = pattern;
        }
        return pen;
    }

    internal static System.Drawing.Drawing2D.GraphicsPath GetShapePath(AutoShapeType shapeType) {
        // Ovals and flowchart connectors become an ellipse filling the box from (-1,-1) to (1,1).
        // Every other type becomes a closed polygon from the vertex table of AutoShapeGeometry.
        if(shapeType == AutoShapeType.Oval || shapeType == AutoShapeType.FlowchartConnector) {
            GraphicsPath ellipse = new GraphicsPath();
            ellipse.AddEllipse(-1, -1, 2, 2);
            return ellipse;
        }

        Offset[] points = AutoShapeGeometry.GetVertices(shapeType);
        GraphicsPath path = new GraphicsPath();
        path.AddPolygon(ToPointFs(points));
        return path;
    }

    internal static SmoothingMode ToSmoothingMode(SmoothingKind kind) {
        // Only AntiAlias maps through; every other kind turns smoothing off.
        switch(kind) {
        case SmoothingKind.AntiAlias:
            return SmoothingMode.AntiAlias;
        }
        return SmoothingMode.None;
    }

    internal static void GetDashStyle(LineDashStyle dashStyle, out DashStyle style, out float[] pattern) {
        // A null pattern from the inherited lookup means a plain solid line.
        pattern = ColorIndexes.GetDashPattern(dashStyle);
        style = pattern == null ? DashStyle.Solid : DashStyle.Custom;
    }

    internal static HatchStyle ToHatchStyle(Pattern pattern) {
        // Patterns with no case, Gray75 and Solid among them, fall to Percent25;
        // CreatePatternBrush swaps colors for Gray75 after this lookup.
        switch(pattern) {
        case Pattern.Automatic:
            return HatchStyle.Percent75;
        case Pattern.Gray50:
            return HatchStyle.Percent50;
        case Pattern.Gray25:
            return HatchStyle.Percent25;
        case Pattern.Gray16:
            return HatchStyle.Percent20;
        case Pattern.Gray8:
            return HatchStyle.Percent10;
        case Pattern.Horizontal:
            return HatchStyle.DarkHorizontal;
        case Pattern.Vertical:
            return HatchStyle.DarkVertical;
        case Pattern.Down:
            return HatchStyle.DarkDownwardDiagonal;
        case Pattern.Up:
            return HatchStyle.DarkUpwardDiagonal;
        case Pattern.Checker:
            return HatchStyle.SmallCheckerBoard;
        case Pattern.SemiGray75:
            return HatchStyle.Trellis;
        case Pattern.LightHorizontal:
            return HatchStyle.LightHorizontal;
        case Pattern.LightVertical:
            return HatchStyle.LightVertical;
        case Pattern.LightDown:
            return HatchStyle.LightDownwardDiagonal;
        case Pattern.LightUp:
            return HatchStyle.LightUpwardDiagonal;
        case Pattern.Grid:
            return HatchStyle.SmallGrid;
        case Pattern.CrissCross:
            return HatchStyle.OutlinedDiamond;
        }
        return HatchStyle.Percent25;
    }

    internal static HatchStyle ToHatchStyleFromCode(HatchCode code) {
        // Each listed code maps to the HatchStyle of the same name, and any code without a case
        // gets Percent25.
        switch(code) {
        case HatchCode.Percent10:
            return HatchStyle.Percent10;
        case HatchCode.Percent20:
            return HatchStyle.Percent20;
        case HatchCode.Percent50:
            return HatchStyle.Percent50;
        case HatchCode.Percent75:
            return HatchStyle.Percent75;
        case HatchCode.LightHorizontal:
            return HatchStyle.LightHorizontal;
        case HatchCode.LightVertical:
            return HatchStyle.LightVertical;
        case HatchCode.DarkHorizontal:
            return HatchStyle.DarkHorizontal;
        case HatchCode.DarkVertical:
            return HatchStyle.DarkVertical;
        case HatchCode.NarrowHorizontal:
            return HatchStyle.NarrowHorizontal;
        case HatchCode.NarrowVertical:
            return HatchStyle.NarrowVertical;
        case HatchCode.LightDownwardDiagonal:
            return HatchStyle.LightDownwardDiagonal;
        case HatchCode.LightUpwardDiagonal:
            return HatchStyle.LightUpwardDiagonal;
        case HatchCode.DarkDownwardDiagonal:
            return HatchStyle.DarkDownwardDiagonal;
        case HatchCode.DarkUpwardDiagonal:
            return HatchStyle.DarkUpwardDiagonal;
        case HatchCode.SmallCheckerBoard:
            return HatchStyle.SmallCheckerBoard;
        case HatchCode.Trellis:
            return HatchStyle.Trellis;
        case HatchCode.SmallGrid:
            return HatchStyle.SmallGrid;
        case HatchCode.OutlinedDiamond:
            return HatchStyle.OutlinedDiamond;
        }
        return HatchStyle.Percent25;
    }

    internal static LineCap ToLineCap(ArrowKind kind) {
        // Option0 gives round caps, Option1 square, and any other value flat; CreatePen uses the
        // result for both line ends and to choose round or flat dash caps.
        switch(kind) {
        case ArrowKind.Option0:
            return LineCap.Round;
        case ArrowKind.Option1:
            return LineCap.Square;
        }
        return LineCap.Flat;
    }

    internal static LineJoin ToLineJoin(FlipKind kind) {
        // Option0 gives mitered corners, Option2 rounded, and every other value bevelled.
        switch(kind) {
        case FlipKind.Option0:
            return LineJoin.Miter;
        case FlipKind.Option2:
            return LineJoin.Round;
        }
        return LineJoin.Bevel;
    }

    internal static bool IsWindowColorBlack() {
        // Only red, green and blue are compared, so a black window color counts whatever its
        // alpha.
        System.Drawing.Color window = System.Drawing.SystemColors.Window;
        return window.R == 0 && window.G == 0 && window.B == 0;
    }

    internal static void TransformPath(GraphicsPath path, Rectangle bounds, float rotation, bool flipHorizontal, bool flipVertical) {
        // The steps are appended in order: scale, flips, rotate, translate. Flips and rotation
        // therefore act about the origin, the center of the -1..1 box, before the shape is moved,
        // so it turns in place about its own center.
        using (Matrix matrix = new Matrix()) {
            // These are half the width and height, since the source box spans 2 units. For bounds
            // (10, 20, 100, 50), the scale is 50 and 25 and the center (60, 45), so with no
            // rotation (-1,-1) lands on (10,20) and (1,1) on (110,70).
            float scaleX = bounds.Width * 100f / 200f;
            float scaleY = bounds.Height * 100f / 200f;
            float centerX = (bounds.X + bounds.Right) * 100f / 200f;
            float centerY = (bounds.Y + bounds.Bottom) * 100f / 200f;
            matrix.Scale(scaleX, scaleY, MatrixOrder.Append);
            if (flipHorizontal) {
                // Negating x mirrors left to right across the box's vertical center line; the
                // vertical flip below negates y the same way.
                using (Matrix flip = new Matrix(-1f, 0f, 0f, 1f, 0f, 0f)) {
                    matrix.Multiply(flip, MatrixOrder.Append);
                }
            }
            if (flipVertical) {
                using (Matrix flip = new Matrix(1f, 0f, 0f, -1f, 0f, 0f)) {
                    matrix.Multiply(flip, MatrixOrder.Append);
                }
            }
            matrix.Rotate(rotation, MatrixOrder.Append);
            matrix.Translate(centerX, centerY, MatrixOrder.Append);
            // The path is changed in place, and the matrix is disposed on leaving the using block.
            path.Transform(matrix);
        }
    }

    internal static GraphicsPath GetLinePath(ShapeType shapeType) {
        // A line runs corner to corner across the -1..1 box, from top left to bottom right before
        // any flip; other shape types yield null, so callers must check the result.
        if(shapeType == ShapeType.Line) {
            GraphicsPath path = new GraphicsPath();
            path.AddLine(-1, -1, 1, 1);
            return path;
        }
        return null;
    }

    internal static GraphicsPath GetArcPath(AutoShapeType shapeType, bool closed) {
        if(shapeType == AutoShapeType.Arc) {
            GraphicsPath path = new GraphicsPath();

            if (closed)
            {
                // The ellipse box spans x from -3 to 1 and y from -1 to 3, centered at (-1,1) with
                // radius 2. Starting at -90 degrees and sweeping 90 clockwise (y points down) runs
                // from (-1,-1) to (1,1), so the arc fits the same -1..1 box as other shapes. The
                // pie form adds both radii back to (-1,1).
                path.AddPie(-3, -1, 4, 4, -90, 90);
            } 
            else
            {
                path.AddArc(-3, -1, 4, 4, -90, 90);
            }
            return path;
        }
        // Any shape type other than Arc yields null.
        return null;
    }
}
