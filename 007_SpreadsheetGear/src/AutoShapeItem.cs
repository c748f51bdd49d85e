/// <summary>
/// One cell of an auto shape picker: it asks its source which shape type its index maps to, uses
/// that type's name as its tooltip, and draws the shape's outline inset inside the cell before the
/// base frame.
/// </summary>
internal class AutoShapeItem : PickerItemBase
{
    private AutoShapeItemSource model;

    internal AutoShapeItem(AutoShapeItemSource source, int index)
        : base(index)
    {
        model = source;
    }

    internal global::SpreadsheetGear.Shapes.AutoShapeType GetShapeType()
    {
        // The type is looked up on every call, so it follows the source's current category.
        return model.GetShapeTypeAt(base.GetIndex());
    }

    internal override string GetToolTipText()
    {
        return this.GetShapeType().ToString();
    }

    internal override void DrawShape(global::System.Drawing.Graphics g, global::System.Drawing.Rectangle bounds, bool fMouseIn, bool fEnabled)
    {
        // Insets by 18% of the width on each side. For a 24-pixel cell, num is 4 and num2 is 9,
        // which leaves a 15-pixel shape at offset 4. The height uses the same inset, which suits
        // square cells.
        int num = bounds.Width * 18 / 100;
        int num2 = num * 2 + 1;
        bounds.X += num;
        bounds.Y += num;
        bounds.Width -= num2;
        bounds.Height -= num2;
        global::System.Drawing.Drawing2D.GraphicsPath graphicsPath = (global::AutoShapeGeometry.IsArc(this.GetShapeType()) ? global::ShapeGeometry.GetArcPath(this.GetShapeType(), false) : global::ShapeGeometry.GetShapePath(this.GetShapeType()));
        global::ShapeGeometry.TransformPath(graphicsPath, bounds, 0f, false, false);
        using (graphicsPath)
        {
            global::System.Drawing.Pen drawPen = ((!(fEnabled ? true : false)) ? global::System.Drawing.SystemPens.ControlDark : global::System.Drawing.SystemPens.ControlText);
            g.DrawPath(drawPen, graphicsPath);
        }
        // bounds is a local copy that was already shrunk above, so the frame is drawn around the
        // inset rectangle.
        base.DrawFrame(g, bounds, fMouseIn, fEnabled);
    }
}
