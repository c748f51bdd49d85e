/// <summary>
/// Adapts a System.Drawing pen to the LineFormat abstraction, so that callers can draw lines,
/// arrows, paths and rectangles on a GraphicsContext's Graphics. The pen is either supplied
/// directly or built from a brush and a width. The same pen is used for every draw call, so width
/// and color are fixed for the life of the object. EmptyColor always reports SpreadsheetGear's
/// empty color, and Reset does nothing.
/// </summary>
internal class PenStroke : LineFormat {
    private readonly System.Drawing.Pen pen;
    internal PenStroke(System.Drawing.Pen pen) {
        this.pen = pen;
    }
    /// <summary>
    /// Builds its own pen from the brush and width, so PenWidth reports this width.
    /// </summary>
    internal PenStroke(System.Drawing.Brush brush, float width) {
        pen = new System.Drawing.Pen(brush, width);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override SpreadsheetGear.Color EmptyColor() {
        return SpreadsheetGear.Colors.Empty;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal System.Drawing.Pen Pen() {
        return pen;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override float PenWidth() {
        return pen.Width;
    }
    internal void DrawLine2(GraphicsContext context, int x1, int y1, int x2, int y2) {
        context.Graphics.DrawLine(pen, x1, y1, x2, y2);
    }
    internal void DrawLine3(GraphicsContext context, LineSegment segment) {
        context.Graphics.DrawLine(pen, segment.ᜀ(), segment.ᜂ(), segment.ᜁ(), segment.ᜃ());
    }
    /// <summary>
    /// Draws the segment, then a filled triangular head anchored at the start point. The head
    /// extends size+1 back along the line toward the end point and size-1 to each side. For
    /// example, with size 4 and a segment from (0,0) to (10,0), the angle is 0, so the head is tip
    /// (0,0), left (5,3) and right (5,-3).
    /// </summary>
    internal void DrawArrow(GraphicsContext context, LineSegment segment, float size) {
        float along = size + 1f;
        float across = size - 1f;
        int endX = segment.ᜁ();
        int endY = segment.ᜃ();
        int startX = segment.ᜀ();
        int startY = segment.ᜂ();
        double angle = System.Math.Atan2(endY - startY, endX - startX);
        double sin = System.Math.Sin(angle);
        double cos = System.Math.Cos(angle);
        System.Drawing.PointF tip = new System.Drawing.PointF(startX, startY);
        // Left and right are the offset (along, ±across) rotated by the line's angle and added to
        // the start point.
        System.Drawing.PointF left = new System.Drawing.PointF((float)(startX + (along * cos - across * sin)), (float)(startY + (along * sin + across * cos)));
        System.Drawing.PointF right = new System.Drawing.PointF((float)(startX + (along * cos + across * sin)), (float)(startY - (across * cos - along * sin)));
        this.DrawLine3(context, segment);
        System.Drawing.PointF[] head = new System.Drawing.PointF[]{tip, left, right, tip};
        // The fill uses a solid brush in the pen's color so the head matches the line; the using
        // block disposes this temporary brush.
        using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(pen.Color)) {
            context.Graphics.FillPolygon(brush, head);
        }
        // Outlining the filled head with the pen gives its edges the same width as the line.
        context.Graphics.DrawPolygon(pen, head);
    }
    internal void DrawPath2(GraphicsContext context, System.Drawing.Drawing2D.GraphicsPath path) {
        context.Graphics.DrawPath(pen, path);
    }
    internal void DrawRectangle3(GraphicsContext context, System.Drawing.Rectangle rectangle) {
        context.Graphics.DrawRectangle(pen, rectangle);
    }
    internal void DrawRectangle2(GraphicsContext context, int x, int y, int width, int height) {
        context.Graphics.DrawRectangle(pen, x, y, width, height);
    }
    /// <summary>
    /// Casts other to PenStroke, so any other LineFormat type throws. The pens are compared by
    /// reference, so two strokes built with separate but identical pens are not the same.
    /// </summary>
    internal override bool IsSameAs(LineFormat other) {
        return ((PenStroke)other).Pen() == this.Pen();
    }
    internal override void Reset() {
    }
}
