/*
 * Provides canvases that paint shapes and text with GDI+ gradient brushes. GradientBrushCanvas
 * owns a LinearGradientBrush and routes every draw call through the inherited DrawWithTransform,
 * handing it the target bounds and a lambda that does the actual GDI+ fill. The base class reaches
 * the brush's matrix only through the three Transform overrides. Nested factory classes create the
 * brushes. PathGradientCanvas and ShapePathGradientCanvas wrap PathGradientBrush through
 * BrushBase, and their factories supply the outline path.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class GradientBrushCanvas : TransformedFillBase
{
    /// <summary>
    /// Owned by this canvas and released in Dispose, so no drawing call may follow Dispose.
    /// </summary>
    private readonly LinearGradientBrush brush;

    /// <summary>
    /// Private, so instances come only from the nested LinearGradientFill factory.
    /// </summary>
    private GradientBrushCanvas(LinearGradientBrush brush, FillSettings fillContext)
        : base(fillContext)
    {
        this.brush = brush;
    }

    /// <summary>
    /// Together with the setter and ResetTransform, this is the only way the base class reads or
    /// changes the brush's matrix.
    /// </summary>
    protected override Matrix Transform()
    {
        return brush.Transform;
    }

    protected override void Transform(Matrix value)
    {
        brush.Transform = value;
    }

    protected override void ResetTransform()
    {
        brush.ResetTransform();
    }

    internal override void Dispose()
    {
        brush.Dispose();
    }

    internal override void DrawRectangle(GraphicsContext target, Rectangle bounds)
    {
        DrawWithTransform(bounds, () => target.Graphics.FillEllipse(brush, bounds));
    }

    /// <summary>
    /// The path's bounding box is the area handed to DrawWithTransform, not the exact outline.
    /// </summary>
    internal override void FillPath2(GraphicsContext target, GraphicsPath path)
    {
        DrawWithTransform(path.GetBounds(), () => target.Graphics.FillPath(brush, path));
    }

    internal override void DrawArc(GraphicsContext target, int x, int y, int width, int height, float startAngle, float sweepAngle)
    {
        // Integer coordinates are cast to float so the float FillPie overload is used. Its angles
        // are in degrees, measured clockwise from the x-axis.
        DrawWithTransform(new RectFModel(x, y, width, height), () => target.Graphics.FillPie(brush, (float)x, (float)y, (float)width, (float)height, startAngle, sweepAngle));
    }

    internal override void FillPolygon2(GraphicsContext target, Point[] points)
    {
        DrawWithTransform(ShapeGeometry.GetBounds(points), () => target.Graphics.FillPolygon(brush, points));
    }

    internal override void DrawPolygon(GraphicsContext target, PointF[] points)
    {
        DrawWithTransform(ShapeGeometry.GetBounds(points), () => target.Graphics.FillPolygon(brush, points));
    }

    internal override void FillRectangle2(GraphicsContext target, Rectangle bounds)
    {
        DrawWithTransform(bounds, () => target.Graphics.FillRectangle(brush, bounds));
    }

    internal override void FillRectangleF(GraphicsContext target, RectangleF bounds)
    {
        DrawWithTransform(bounds, () => target.Graphics.FillRectangle(brush, bounds));
    }

    internal override void DrawEllipse(GraphicsContext target, int x, int y, int width, int height)
    {
        DrawWithTransform(new RectFModel(x, y, width, height), () => target.Graphics.FillRectangle(brush, x, y, width, height));
    }

    internal override void FillEllipse2(GraphicsContext target, int x, int y, int width, int height)
    {
        DrawWithTransform(new RectFModel(x, y, width, height), () => target.Graphics.FillEllipse(brush, x, y, width, height));
    }

    /// <summary>
    /// Text takes the gradient fitted to its layout box, or to its measured size at a point.
    /// </summary>
    internal override void DrawString2(string text, Font font, GraphicsContext target, RectangleF layout, StringFormat format)
    {
        // The layout rectangle is passed unchanged as the area for DrawWithTransform.
        DrawWithTransform(layout, () => target.Graphics.DrawString(text, font, brush, layout, format));
    }

    /// <summary>
    /// With no layout box, the area is built from MeasureString at the same point and format. For
    /// example, text measured as 40×12 at (10,5) gives the rectangle (10,5,40,12).
    /// </summary>
    internal override void DrawStringAt(string text, Font font, GraphicsContext target, float x, float y, StringFormat format)
    {
        DrawWithTransform(new RectangleF(new PointF(x, y), target.Graphics.MeasureString(text, font, new PointF(x, y), format)), () => target.Graphics.DrawString(text, font, brush, x, y, format));
    }

    internal class LinearGradientFill : TransformedFillBase.GradientFill {
        /// <summary>
        /// The flip flag only selects between FillFlipMode.Vertical and FillFlipMode.None.
        /// </summary>
        internal LinearGradientFill(SpreadsheetGear.Shapes.IFillFormat fillFormat, bool flip, ShapeFormatting.ShapeFormat fillContext) : base(fillFormat, flip ? FillFlipMode.Vertical : FillFlipMode.None, fillContext) {
        }

        protected override FillBrush CreateFromColorBlend(ColorBlend colorBlend, WrapMode wrapMode) {
            // The Colors array must not be empty, or colors[0] throws. The first and last colors
            // only seed the constructor, because InterpolationColors then replaces them with the
            // full multi-stop blend.
            var colors = colorBlend.Colors;
            var firstColor = colors[0];
            var lastColor = colors[colors.Length-1];
            // A 1×1 square centred on the origin, from -0.5 to 0.5. Angle 0 runs the gradient
            // horizontally across it.
            var unitBounds = new RectangleF(-0.5f,-0.5f,1f,1f);
            var gradientBrush = new LinearGradientBrush(unitBounds, firstColor, lastColor, 0f);
            gradientBrush.InterpolationColors = colorBlend;
            gradientBrush.WrapMode = wrapMode;
            return new GradientBrushCanvas(gradientBrush, ᜅ());
        }

        /// <summary>
        /// A two-colour gradient whose Blend factors set how the colour changes between the two
        /// ends.
        /// </summary>
        protected override FillBrush CreateFromColors(Color startColor, Color endColor, Blend blend, WrapMode wrapMode) {
            var unitBounds = new RectangleF(-0.5f,-0.5f,1f,1f);
            var gradientBrush = new LinearGradientBrush(unitBounds, startColor, endColor, 0f);
            gradientBrush.Blend = blend;
            gradientBrush.WrapMode = wrapMode;
            return new GradientBrushCanvas(gradientBrush, ᜅ());
        }
    }
}

internal class ShapePathGradientCanvas : BrushBase
{
    private ShapePathGradientCanvas(PathGradientBrush brush, FillSettings fillContext)
        : base(brush, fillContext)
    {
    }

    internal class ShapePathGradientFill : BrushBase.FactoryBase {
        /// <summary>
        /// Built once in the constructor from the shape's geometry and returned by every Path call.
        /// </summary>
        private readonly GraphicsPath shapePath;
        internal ShapePathGradientFill(TextMetrics geometry, SpreadsheetGear.Shapes.IFillFormat fillFormat, bool flip, ShapeFormatting.ShapeFormat fillContext) : base(fillFormat, flip, fillContext) {
            // The geometry is first converted through the fill context, and ShapeGeometry.ToPath
            // then turns that handle into a GDI+ path.
            GeometryHandle path = fillContext.ᜀ(geometry);
            shapePath = ShapeGeometry.ToPath(path);
        }
        internal override bool IsGradient() {
            return false;
        }
        protected override GraphicsPath Path() {
            return shapePath;
        }
        protected override FillBrush CreateFill(PathGradientBrush brush) {
            return new ShapePathGradientCanvas(brush, FillSettings.ᜆ);
        }

    }
}

internal class PathGradientCanvas : BrushBase
{
    private PathGradientCanvas(PathGradientBrush brush, FillSettings fillContext)
        : base(brush, fillContext)
    {
    }

    internal class PathGradientFill : BrushBase.FactoryBase {
        /// <summary>
        /// One path shared by every PathGradientFill instance. Nothing here disposes or changes it.
        /// </summary>
        private static readonly GraphicsPath RectanglePath;

        /// <summary>
        /// Runs once, before the first use of PathGradientFill.
        /// </summary>
        static PathGradientFill() {
            RectanglePath = new GraphicsPath();
            // The same centred unit square that the linear factory uses for its brush bounds.
            RectanglePath.AddRectangle(new RectangleF(-.5f, -.5f, 1f, 1f));
        }
        internal PathGradientFill(SpreadsheetGear.Shapes.IFillFormat fillFormat, bool flip, ShapeFormatting.ShapeFormat fillContext) : base(fillFormat, flip, fillContext) {
        }
        protected override GraphicsPath Path() {
            return RectanglePath;
        }
        protected override FillBrush CreateFill(PathGradientBrush brush) {
            return new PathGradientCanvas(brush, ᜅ());
        }
    }
}
