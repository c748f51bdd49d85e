/// <summary>
/// Fill brush whose gradient follows the outline of the shape itself. Its factory turns the shape's
/// geometry for the given text metrics into a GraphicsPath. It hands that path to the base factory,
/// then wraps the resulting PathGradientBrush with the fixed settings FillSettings.ᜆ.
/// </summary>
internal class ShapeGradientBrush : BrushBase {
    private ShapeGradientBrush(System.Drawing.Drawing2D.PathGradientBrush brush, FillSettings settings) : base(brush, settings) {
    }
    internal class ShapeFactory : BrushBase.FactoryBase {
        private readonly System.Drawing.Drawing2D.GraphicsPath path;
        internal ShapeFactory(TextMetrics metrics, SpreadsheetGear.Shapes.IFillFormat fillFormat, bool flag, ShapeFormatting.ShapeFormat shapeFormat) : base(fillFormat, flag, shapeFormat) {
            // The path is computed once per factory, in the constructor, so it reflects the
            // metrics passed in at construction time.
            GeometryHandle geometry = shapeFormat.ᜀ(metrics);
            path = ShapeGeometry.ToPath(geometry);
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal override bool IsGradient() {
            return false;
        }
        [System.Runtime.CompilerServices.SpecialName]
        protected override System.Drawing.Drawing2D.GraphicsPath Path() {
            return path;
        }
        protected override FillBrush CreateFill(System.Drawing.Drawing2D.PathGradientBrush brush) {
            return new ShapeGradientBrush(brush, global::FillSettings.ᜆ);
        }
    }
}
