using System.Drawing;
using System.Drawing.Drawing2D;
using SpreadsheetGear.Shapes;

partial class PathGradientPaint : PathGradientFill
{
	private PathGradientPaint(PathGradientBrush A_0, ParentContext A_1)
		: base(A_0, A_1)
	{
	}

	// Wraps a PathGradientBrush that for a rect and provides derived properties and methods that make the underlying
	// PathGradientBrush behave like a LinearGradientBrush

	internal partial class PathGradientPaintFactory : PathGradientFill.PathGradientFillBase
	{
		static PathGradientPaintFactory()
		{
			// One shared unit square centred on the origin serves every instance, matching the
			// unit rectangle used for linear gradients.
			co = new System.Drawing.Drawing2D.GraphicsPath();
			co.AddRectangle(new RectangleF(-0.5F, -0.5F, 1, 1));
		}

		internal PathGradientPaintFactory(IFillFormat A_0, bool A_1, __n3ca0fe71bcb2b7913c97637d.ᜀ A_2)
			: base(A_0, A_1, A_2)
		{
		}

		protected override System.Drawing.Drawing2D.GraphicsPath GetPath()
		{
			return co;
		}

		protected override FillPaint ᥛ(PathGradientBrush A_0)
		{
			return new PathGradientPaint(A_0, ᜅ());
		}
	}
}
