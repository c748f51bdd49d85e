using System.Drawing.Drawing2D;
using SpreadsheetGear.Shapes;

// Wraps a PathGradientBrush that was constructed for something other than a rect
// This rect provides less optimization since a new Rect will be constructed for all FillRect calls
// This paints the dest rect by scaling the shape's path and creating a new PathGradientBrush, so scaling
// the path should result in less distortion of text and other content that may be in the shape.
partial class PathGradientTexturePaint : PathGradientFill
{
	private PathGradientTexturePaint(PathGradientBrush A_0, ParentContext A_1)
		: base(A_0, A_1)
	{
	}

	internal partial class PathGradientTexturePaintFactory : PathGradientFill.PathGradientFillBase
	{
		internal PathGradientTexturePaintFactory(RendererBase A_0, IFillFormat A_1, bool A_2, __n3ca0fe71bcb2b7913c97637d.ᜀ A_3)
			: base(A_1, A_2, A_3)
		{
			IPathShape _localPath;
			// The shape's own outline is captured once here, so every paint from this factory uses
			// the path of that shape.
			_localPath = A_3.ᜀ(A_0);
			cp = ShapeGeometryHelper.ᜀ(_localPath);
		}

		/// <summary>
		/// Reporting false keeps this fill off the gradient-only handling, since it follows the
		/// shape outline rather than a rectangle.
		/// </summary>
		internal override bool IsGradient()
		{
			return false;
		}

		protected override GraphicsPath GetPath()
		{
			return cp;
		}

		protected override FillPaint ᥛ(PathGradientBrush A_0)
		{
			// Unlike the other factories this one uses the fixed ParentContext.ᜆ rather than ᜅ().
			return new PathGradientTexturePaint(A_0, ParentContext.ᜆ);
		}
	}
}
