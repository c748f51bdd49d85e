/*
 * Builds a WPF LinearGradientBrush from a gradient format. It places a unit horizontal gradient
 * line in absolute coordinates and uses a transform to move that line onto the shape's bounds at
 * the gradient's angle.
 */
using System.Windows;
using System.Windows.Media;
using SpreadsheetGear.Shapes;

internal class LinearGradientFill : GradientFillBase
{
	private readonly LinearGradientBrush linearGradientBrush;
	
	private LinearGradientFill(LinearGradientBrush workbookBrush, FillSettings gradient) : base(gradient)
	{
		this.linearGradientBrush = workbookBrush;
	}
	internal override Brush Brush
	{
		get { return this.linearGradientBrush; }
	}
	internal class LinearGradientFillBuilder : GradientFillBase.GradientFillBuilderBase
	{
		internal LinearGradientFillBuilder(IFillFormat format, bool isFontGradient, ShapeFormatting.ShapeFormat renderer)
			: base(format, isFontGradient ? FillFlipMode.Font : FillFlipMode.None, renderer)
		{
		}
		protected override ChartItem BuildBrush(System.Windows.Media.GradientStopCollection gradientCollection)
		{
			var linearGradientBrushTransformation = new PathTransformBuilder();
			LinearGradientBrush linearGradientBrush = new LinearGradientBrush();
			var gradient = base.ᜅ();
			float angle = gradient.ᜀ();
			var point = base.Context().Bounds();
			Offset horizontalVector;
			// GetRotatedBounds returns the bounds to span at this angle and fills
			// horizontalVector, whose X and Y are later passed to RotateAt2 with the angle.
			point = ColorIndexes.GetRotatedBounds(point, angle, out horizontalVector);
			linearGradientBrushTransformation.Scale((double)point.Width(), (double)point.Height());
			linearGradientBrushTransformation.Translate((double)point.GetLeft(), (double)point.GetTop());
			linearGradientBrushTransformation.RotateAt2((double)angle, (double)horizontalVector.GetX(), (double)horizontalVector.GetY());
			// With Absolute mapping, the line from (0,0.5) to (1,0.5) is in raw units, so the
			// scale and translate steps stretch it across the rotated bounds. Applied in call
			// order, a box of width 200 and height 100 at (10,20) maps the ends to (10,70) and
			// (210,70) before rotation.
			linearGradientBrush.StartPoint = new Point(0, .5);
			linearGradientBrush.EndPoint = new Point(1, .5);
			linearGradientBrush.GradientStops = gradientCollection;
			linearGradientBrush.MappingMode = BrushMappingMode.Absolute;
			linearGradientBrush.Transform = linearGradientBrushTransformation.ToTransform();
			return new LinearGradientFill(linearGradientBrush, gradient);
		}
	}
}
