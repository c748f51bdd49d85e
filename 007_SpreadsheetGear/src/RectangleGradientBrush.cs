/// <summary>
/// Gradient fill brush whose factory shapes the gradient with a fixed square path. Factory2
/// supplies that path to the base factory and wraps the resulting PathGradientBrush, together with
/// the factory's fill settings, in a RectangleGradientBrush.
/// </summary>
internal class RectangleGradientBrush : BrushBase {
    private RectangleGradientBrush(System.Drawing.Drawing2D.PathGradientBrush brush, FillSettings settings) : base(brush, settings) {
    }
    internal class Factory2 : BrushBase.FactoryBase {
        /// <summary>
        /// Built once in the static constructor and shared by every Factory2 instance: a unit
        /// square centered on the origin, spanning -0.5 to 0.5 on both axes.
        /// </summary>
        private static readonly System.Drawing.Drawing2D.GraphicsPath unitSquare;
        static Factory2() {
            unitSquare = new System.Drawing.Drawing2D.GraphicsPath();
            unitSquare.AddRectangle(new System.Drawing.RectangleF(-0.5f, -0.5f, 1f, 1f));
        }
        internal Factory2(SpreadsheetGear.Shapes.IFillFormat fillFormat, bool flag, ShapeFormatting.ShapeFormat shapeFormat) : base(fillFormat, flag, shapeFormat) {
        }
        [System.Runtime.CompilerServices.SpecialName]
        protected override System.Drawing.Drawing2D.GraphicsPath Path() {
            return unitSquare;
        }
        protected override FillBrush CreateFill(System.Drawing.Drawing2D.PathGradientBrush brush) {
            return new RectangleGradientBrush(brush, this.ᜅ());
        }
    }
}
