/*
 * Paints with a GDI+ PathGradientBrush whose transform is fitted to each call's bounds only for
 * that call. BrushBase wraps the brush and routes every fill and text draw through the inherited
 * DrawWithTransform, which sets the transform, runs the GDI+ call in a lambda and then resets it.
 * The nested FactoryBase builds the brush from the path its subclass supplies and hands it to
 * CreateFill, which a subclass implements to wrap it in a concrete fill. GradientFill decides
 * whether the colors arrive as a ColorBlend or as a center and surround color with a Blend.
 */
using SpreadsheetGear.Shapes;
using System.Drawing;
using System.Drawing.Drawing2D;

internal abstract class BrushBase : TransformedFillBase
{
	#region Instance Fields

	private readonly PathGradientBrush brush;

	#endregion

	#region Constructors

	/// <summary>
	/// This fill owns the brush and disposes it; the settings go to the base, where the transform
	/// step reads them.
	/// </summary>
	protected BrushBase(PathGradientBrush gradientBrush, FillSettings context) : base(context) { brush = gradientBrush; }

	#endregion

	#region Methods

	[System.Runtime.CompilerServices.SpecialName]
	protected override Matrix Transform() { return brush.Transform; }

	[System.Runtime.CompilerServices.SpecialName]
	protected override void Transform(Matrix matrix) { brush.Transform = matrix; }

	protected override void ResetTransform() { brush.ResetTransform(); }

	internal override void Dispose() { brush.Dispose(); }

	/// <summary>
	/// Each method passes the bounds of the area it paints, so the gradient is stretched over that
	/// area while the GDI+ call in the lambda runs.
	/// </summary>
	internal override void DrawRectangle(GraphicsContext target, Rectangle bounds) { DrawWithTransform(bounds, () => target.Graphics.FillEllipse(this.brush, bounds)); }

	internal override void FillPath2(GraphicsContext target, GraphicsPath path) { DrawWithTransform(path.GetBounds(), () => target.Graphics.FillPath(this.brush, path)); }

	internal override void DrawArc(GraphicsContext target, int left, int top, int width, int height, float startAngle, float sweepAngle) { DrawWithTransform(new RectFModel(left, top, width, height), () => target.Graphics.FillPie(this.brush, left, top, width, height, startAngle, sweepAngle)); }

	/// <summary>
	/// A point array carries no rectangle of its own, so ShapeGeometry.GetBounds supplies the box
	/// the gradient is fitted to.
	/// </summary>
	internal override void FillPolygon2(GraphicsContext target, Point[] points) { DrawWithTransform(ShapeGeometry.GetBounds(points), () => target.Graphics.FillPolygon(this.brush, points)); }

	internal override void DrawPolygon(GraphicsContext target, PointF[] points) { DrawWithTransform(ShapeGeometry.GetBounds(points), () => target.Graphics.FillPolygon(this.brush, points)); }

	internal override void FillRectangle2(GraphicsContext target, Rectangle bounds) { DrawWithTransform(bounds, () => target.Graphics.FillRectangle(this.brush, bounds)); }

	internal override void FillRectangleF(GraphicsContext target, RectangleF bounds) { DrawWithTransform(bounds, () => target.Graphics.FillRectangle(this.brush, bounds)); }

	internal override void DrawEllipse(GraphicsContext target, int left, int top, int width, int height) { DrawWithTransform(new RectFModel(left, top, width, height), () => target.Graphics.FillRectangle(this.brush, left, top, width, height)); }

	internal override void FillEllipse2(GraphicsContext target, int left, int top, int width, int height) { DrawWithTransform(new RectFModel(left, top, width, height), () => target.Graphics.FillEllipse(this.brush, left, top, width, height)); }

	/// <summary>
	/// Text takes the gradient fitted to its layout box, or to its measured size at a point.
	/// </summary>
	internal override void DrawString2(string text, Font font, GraphicsContext target, RectangleF layout, StringFormat format) { DrawWithTransform(layout, () => target.Graphics.DrawString(text, font, this.brush, layout, format)); }

	internal override void DrawStringAt(string text, Font font, GraphicsContext target, float x, float y, StringFormat format) { DrawWithTransform(new RectangleF(new PointF(x, y), target.Graphics.MeasureString(text, font, new PointF(x, y), format)), () => target.Graphics.DrawString(text, font, this.brush, x, y, format)); }

	#endregion

	#region Types

	internal abstract class FactoryBase : GradientFill
	{
		#region Constructors

		internal FactoryBase(IFillFormat fillFormat, bool flip, ShapeFormatting.ShapeFormat context) 
			: base(fillFormat, flip ? FillFlipMode.Flip : FillFlipMode.NoFlip, context) { }

		#endregion

		#region Methods

		[System.Runtime.CompilerServices.SpecialName]
		protected abstract GraphicsPath Path();

		protected override FillBrush CreateFromColorBlend(ColorBlend colorBlend, WrapMode wrapMode)
		{
			// InterpolationColors lets GDI+ blend several colors at given positions across the
			// path instead of one center and one surround color.
			var gdiPlusBrush = new PathGradientBrush(GetPreparedPath()) { InterpolationColors = colorBlend, WrapMode = wrapMode };
			return this.CreateFill(gdiPlusBrush);
		}

		protected override FillBrush CreateFromColors(System.Drawing.Color surroundColor, System.Drawing.Color centerColor, Blend blend, WrapMode wrapMode)
		{
			// One surround color plus a Blend describes a two-color gradient whose falloff comes
			// from the Blend factors.
			var gdiPlusBrush = new PathGradientBrush(GetPreparedPath()) 
			{ 
				SurroundColors = new System.Drawing.Color[] { surroundColor }, 
				CenterColor = centerColor, 
				Blend = blend, 
				WrapMode = wrapMode 
			};
			return this.CreateFill(gdiPlusBrush);
		}

		[System.Runtime.CompilerServices.SpecialName]
		private GraphicsPath GetPreparedPath()
		{
			// Path() is called each time a brush is built, and the returned path is changed in
			// place when it is flat.
			var path = Path();
			RectangleF bounds = path.GetBounds();
			// A path with zero width or height, such as a straight line, gets a 1 by 1 rectangle
			// at the origin added so the brush has an area to grade across.
			if (bounds.Width == 0 || bounds.Height == 0)
				path.AddRectangle(new RectangleF(0, 0, 1, 1));
			return path; 
		}

		protected abstract FillBrush CreateFill(System.Drawing.Drawing2D.PathGradientBrush gradientBrush);

		#endregion
	}

	#endregion
}
