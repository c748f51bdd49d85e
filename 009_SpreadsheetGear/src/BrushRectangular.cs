/*
 * Fills shapes with GDI+ path gradient brushes stretched over each shape's bounds.
 * PathGradientFillBase builds a PathGradientBrush from a unit path and passes it to CreateBrush,
 * which wraps it in a PathGradientFill. Every fill call on that wrapper sends the shape's bounds
 * to TransformedFill.Render, whose matrix reaches the brush through the transform overrides here.
 * The elliptical variant uses a unit ellipse and enlarges the bounds so the gradient reaches the
 * shape's corners.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal abstract partial class PathGradientFill : TransformedFill
{
	/// <summary>
	/// Owned by this fill: the transform overrides act on it and ReleaseBrush disposes it.
	/// </summary>
	private PathGradientBrush gradientBrush;

	protected PathGradientFill(PathGradientBrush brush, ParentContext options)
		: base(options)
	{
		this.gradientBrush = brush;
	}

	protected override Matrix GetTransform()
	{
		return gradientBrush.Transform;
	}

	/// <summary>
	/// Render sets the brush transform through this before drawing and resets it through
	/// ResetTransform afterwards.
	/// </summary>
	protected override void SetTransform(Matrix value)
	{
		gradientBrush.Transform = value;
	}

	protected override void ResetTransform()
	{
		gradientBrush.ResetTransform();
	}

	internal override void ReleaseBrush()
	{
		gradientBrush.Dispose();
	}

	/// <summary>
	/// Each fill passes the bounds of what it draws to Render so the gradient spans exactly that
	/// shape, and draws inside the delegate while the transform is in place.
	/// </summary>
	internal override void FillEllipse(GraphicsContext g, Rectangle r)
	{
		Render((RectangleF)r, delegate()
		{
			g.GetDrawingGraphics().FillEllipse(gradientBrush, r);
		});
	}

	/// <summary>
	/// For a path, the bounds come from GetBounds.
	/// </summary>
	internal override void FillPath(GraphicsContext g, System.Drawing.Drawing2D.GraphicsPath path)
	{
		Render(path.GetBounds(), delegate()
		{
			g.GetDrawingGraphics().FillPath(gradientBrush, path);
		});
	}

	internal override void FillPie(GraphicsContext g, int x, int y, int width, int height, float startAngle, float sweepAngle)
	{
		Render(new BoundsF(x, y, width, height), delegate()
		{
			g.GetDrawingGraphics().FillPie(gradientBrush, x, y, width, height, startAngle, sweepAngle);
		});
	}

	internal override void FillPolygon(GraphicsContext g, System.Drawing.Point[] points)
	{
		Render(ShapeGeometryHelper.GetBoundRect(points), delegate()
		{
			g.GetDrawingGraphics().FillPolygon(gradientBrush, points);
		});
	}

	internal override void FillPolygon(GraphicsContext g, System.Drawing.PointF[] points)
	{
		Render(ShapeGeometryHelper.GetBoundRect(points), delegate()
		{
			g.GetDrawingGraphics().FillPolygon(gradientBrush, points);
		});
	}

	internal override void FillRectangle(GraphicsContext g, System.Drawing.Rectangle r)
	{
		Render((RectangleF)r, delegate()
		{
			g.GetDrawingGraphics().FillRectangle(gradientBrush, r);
		});
	}

	internal override void FillRectangle(GraphicsContext g, RectangleF rect)
	{
		Render(rect, delegate()
		{
			g.GetDrawingGraphics().FillRectangle(gradientBrush, rect);
		});
	}

	internal override void FillRectangle(GraphicsContext g, int x, int y, int width, int height)
	{
		Render(new BoundsF(x, y, width, height), delegate()
		{
			g.GetDrawingGraphics().FillRectangle(gradientBrush, x, y, width, height);
		});
	}

	internal override void FillEllipse(GraphicsContext g, int x, int y, int width, int height)
	{
		Render(new BoundsF(x, y, width, height), delegate()
		{
			g.GetDrawingGraphics().FillEllipse(gradientBrush, x, y, width, height);
		});
	}

	#region Nested class PathGradientFillBase
	internal abstract partial class PathGradientFillBase : TransformedFill.GradientFill
	{
		/// <summary>
		/// reverseItems picks the item origin: Center when true, Edge when false.
		/// </summary>
		internal PathGradientFillBase(SpreadsheetGear.Shapes.IFillFormat fillFormat, bool reverseItems, GradientPainter.Helper ghelper)
			: base(fillFormat, reverseItems ? BlendItemsOrigin.Center : BlendItemsOrigin.Edge, ghelper)
		{
		}

		protected override FillPaint CreateInterpolatedBrush(ColorBlend colorBlend, WrapMode wrapMode)
		{
			PathGradientBrush pgBrush = new PathGradientBrush(GetBrushPath());
			pgBrush.InterpolationColors = colorBlend;
			pgBrush.WrapMode = wrapMode;
			return CreateBrush(pgBrush);
		}

		/// <summary>
		/// color1 becomes the single surround colour at the path's edge and color2 the center
		/// colour, with the Blend shaping the change between them.
		/// </summary>
		protected override FillPaint CreateSurroundBrush(Color color1, Color color2, Blend blend, WrapMode wrapMode)
		{
			PathGradientBrush pgBrush = new PathGradientBrush(GetBrushPath());
			pgBrush.SurroundColors = new Color[] { color1 };
			pgBrush.CenterColor = color2;
			pgBrush.Blend = blend;
			pgBrush.WrapMode = wrapMode;
			return CreateBrush(pgBrush);
		}

		/// <summary>
		/// A path with zero width or height gets a 1 by 1 rectangle added, so the brush is built
		/// from a path with a non-empty area.
		/// </summary>
		private GraphicsPath GetBrushPath()
		{
			GraphicsPath path = GetPath();
			RectangleF rect = path.GetBounds();
			if (rect.Width == 0 || rect.Height == 0)
				path.AddRectangle(new RectangleF(0, 0, 1, 1));
			return path;
		}
	}
	#endregion
}

internal class EllipticalGradientFill : PathGradientFill
{
	private EllipticalGradientFill(PathGradientBrush brush, ParentContext options)
		: base(brush, options)
	{
	}

	/// <summary>
	/// Grows the rectangle into a square whose side is its diagonal, keeping the same center, so an
	/// ellipse drawn in it covers the original corners; e.g. 3 by 4 has diagonal 5, is inflated by
	/// 1 and 0.5, and becomes 5 by 5.
	/// </summary>
	protected override BoundsF AdjustBounds(BoundsF rect)
	{
		float diagonal = (float)Math.Sqrt(rect.Width * rect.Width + rect.Height * rect.Height);
		rect.Inflate((diagonal - rect.Width) / 2, (diagonal - rect.Height) / 2);
		return rect;
	}

	#region Nested class EllipticalPathFill
	internal class EllipticalPathFill : PathGradientFill.PathGradientFillBase
	{
		/// <summary>
		/// Shared by all instances: a unit ellipse centered on the origin, which Render's half-unit
		/// shift and scaling stretch over the target bounds.
		/// </summary>
		private static readonly GraphicsPath ellipsePath;

		static EllipticalPathFill()
		{
			ellipsePath = new GraphicsPath();
			ellipsePath.AddEllipse(-.5f, -.5f, 1, 1);
		}

		internal EllipticalPathFill(SpreadsheetGear.Shapes.IFillFormat fillFormat, bool reverseItems, GradientPainter.Helper ghelper)
			: base(fillFormat, reverseItems, ghelper)
		{
		}

		protected override GraphicsPath GetPath()
		{
			return ellipsePath;
		}

		/// <summary>
		/// Wraps the new brush with this gradient's Context, which supplies angle, flip and
		/// visibility to Render.
		/// </summary>
		protected override FillPaint CreateBrush(PathGradientBrush brush)
		{
			return new EllipticalGradientFill(brush, Context);
		}
	}
	#endregion
}
