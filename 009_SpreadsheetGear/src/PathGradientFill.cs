/*
 * Path gradient brush whose bounds grow into a square with sides equal to the original diagonal.
 * Its factory supplies, as the gradient path, an ellipse of size 1 centred on the origin.
 */
using System;
using System.Drawing.Drawing2D;
using SpreadsheetGear.Shapes;
using SpreadsheetGear;

internal class PathGradientFill : BrushBase {
	private PathGradientFill(PathGradientBrush brush, FillSettings context) : base(brush, context) {
	}
	protected override RectFModel AdjustBounds(RectFModel bounds) {
		// Example: 3 by 4 gives a diagonal of 5. Inflating by 1 and 0.5 on each side makes the
		// bounds 5 by 5.
		float diagonal = (float) Math.Sqrt(bounds.Width() * bounds.Width() + bounds.Height() * bounds.Height());
		bounds.Inflate((diagonal - bounds.Width()) / 2, (diagonal - bounds.Height()) / 2);
		return bounds;
	}
	internal class EllipsePathFill : BrushBase.FactoryBase {
		protected override GraphicsPath Path() {
			return ellipsePath;
		}
		internal EllipsePathFill(IFillFormat format, bool inverted, ShapeFormatting.ShapeFormat context) : base(format, inverted, context) {
		}
		protected override FillBrush CreateFill(PathGradientBrush brush) {
			return new PathGradientFill(brush, base.ᜅ());
		}
		static EllipsePathFill() {
			ellipsePath = new GraphicsPath();
			ellipsePath.AddEllipse(-0.5f, -0.5f, 1, 1);
		}
		private static readonly GraphicsPath ellipsePath;
	}
}
