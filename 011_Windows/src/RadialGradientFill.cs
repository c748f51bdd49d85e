/*
 * Builds a WPF RadialGradientBrush centered on the shape's bounds after they are inset by the
 * gradient's rectangle, with a radius large enough for the circle to cover that inset area.
 */
using System.Windows.Media;
using SpreadsheetGear.Shapes;

internal class RadialGradientFill : GradientFillBase
{
	private readonly RadialGradientBrush radialGradientBrush;
	private RadialGradientFill(RadialGradientBrush radialGradientBrush, FillSettings gradient) : base(gradient)
	{
		this.radialGradientBrush = radialGradientBrush;
	}
	internal override Brush Brush
	{
		get { return this.radialGradientBrush; }
	}
	internal class RadialGradientFillBuilder : GradientFillBase.GradientFillBuilderBase
	{
		internal RadialGradientFillBuilder(IFillFormat format, bool isFontGradient, ShapeFormatting.ShapeFormat renderer)
			: base(format, isFontGradient ? FillFlipMode.Font : FillFlipMode.None, renderer)
		{
		}
		protected override ChartItem BuildBrush(System.Windows.Media.GradientStopCollection gradientCollection)
		{
			RadialGradientBrush radialGradientBrush = new RadialGradientBrush();
			var gradient = base.ᜅ();
			GradientRect direction = gradient.ᜅ();
			var point = base.Context().Bounds();
			point = ColorIndexes.InsetRectangle(point, direction);
			float width = point.Width();
			float height = point.Height();
			// The radius is the inset rectangle's diagonal. Width 30 and height 40 give 50, so
			// halfRadius is 25, deltaX is 10 and deltaY is 5. A circle of half the diagonal about
			// the rectangle's center reaches all four corners.
			float radius = (float)System.Math.Sqrt(width * width + height * height);
			float halfRadius = radius / 2;
			float deltaX = (radius - width) / 2;
			float deltaY = (radius - height) / 2;
			point.Inflate(deltaX, deltaY);
			var center = SpreadsheetWpfConverter.ToWpfPointFromFloat(ColorIndexes.CenterOf(point));
			radialGradientBrush.Center = center;
			// GradientOrigin equals Center, so the stops spread evenly outward rather than from an
			// offset focus.
			radialGradientBrush.GradientOrigin = center;
			radialGradientBrush.RadiusX = halfRadius;
			radialGradientBrush.RadiusY = halfRadius;
			radialGradientBrush.GradientStops = gradientCollection;
			radialGradientBrush.MappingMode = BrushMappingMode.Absolute;
			return new RadialGradientFill(radialGradientBrush, gradient);
		}
	}
}
