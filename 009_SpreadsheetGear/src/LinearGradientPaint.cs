/*
 * Fills GDI+ figures with a linear gradient held in a LinearGradientBrush. Each fill method works
 * out a float bounding box for its figure and passes it to the inherited Render, together with a
 * callback that draws the figure with the brush through A_0.be(). The transform overrides let the
 * base class read, replace or reset the brush transform. The nested factory builds the brush over
 * a unit square centred on the origin at angle 0, then applies either multi-color interpolation or
 * a two-color blend, plus a wrap mode.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using SpreadsheetGear.Shapes;

// Wraps a LinearGradientBrush and provides derived properties and methods that make its
// underlying LinearGradientBrush behave like a single LinearGradientBrush instance.
partial class LinearGradientPaint : TransformedFill
{
	/// <summary>
	/// The brush is stored in cc and released by Dispose, so the paint takes ownership of it and
	/// the caller should not dispose it too.
	/// </summary>
	private LinearGradientPaint(LinearGradientBrush A_0, ParentContext A_1)
		: base(A_1)
	{
		this.cc = A_0;
	}

	protected override Matrix GetTransform()
	{
		return this.cc.Transform;
	}

	protected override void SetTransform(Matrix A_0)
	{
		this.cc.Transform = A_0;
	}

	/// <summary>
	/// ResetTransform returns the brush to the identity matrix, discarding any matrix applied
	/// through SetTransform.
	/// </summary>
	protected override void __n9f707ebaab8b519da904cdfe()
	{
		this.cc.ResetTransform();
	}

	internal override void Dispose()
	{
		this.cc.Dispose();
	}

	/// <summary>
	/// The callback captures both arguments, so the same rectangle serves as Render's bounds and as
	/// the area filled.
	/// </summary>
	internal override void FillRectangleF(GraphicsContext A_0, RectangleF A_1)
	{
		this.Render(A_1, delegate
		{
			A_0.be().FillRectangle(this.cc, A_1);
		}
		);
	}

	internal class LinearGradientPaintFactory : TransformedFill.GradientFill
	{
		/// <summary>
		/// A_1 selects the mode passed to the base: true gives Center and false gives
		/// PreserveAspectRatio.
		/// </summary>
		internal LinearGradientPaintFactory(IFillFormat A_0, bool A_1, __n3ca0fe71bcb2b7913c97637d.ᜀ A_2)
			: base(A_0, A_1 ? __nc8c31dadb079907d734c1ccd.Center : __nc8c31dadb079907d734c1ccd.PreserveAspectRatio, A_2)
		{
		}

		protected override FillPaint CreateGradientPaint(ColorBlend A_0, WrapMode A_1)
		{
			Color[] colors;
			Color startColor;
			Color endColor;
			// The first and last interpolation colors serve only as the constructor's end colors,
			// because InterpolationColors replaces them afterwards; with Colors {red, white, blue}
			// they are red and blue. Colors must hold at least one entry, or colors[0] throws.
			colors = A_0.Colors;
			startColor = colors[0];
			endColor = colors[colors.Length - 1];
			LinearGradientBrush linearGradientBrush;
			// For a linear gradient with multiple sections, use new RectangleF(-0.5f, -0.5f, 1, 1) rather than
			// RectangleF.Empty, otherwise the ColorBlend is scaled.
			linearGradientBrush = new System.Drawing.Drawing2D.LinearGradientBrush(new RectangleF(-0.5f, -0.5f, 1, 1), startColor, endColor, 0.0f);
			linearGradientBrush.InterpolationColors = A_0;
			linearGradientBrush.WrapMode = A_1;
			return new LinearGradientPaint(linearGradientBrush, ᜅ());
		}

		protected override FillPaint CreateBlendPaint(Color A_0, Color A_1, Blend A_2, WrapMode A_3)
		{
			LinearGradientBrush linearGradientBrush;
			// For a linear gradient with multiple sections, use new RectangleF(-0.5f, -0.5f, 1, 1) rather than
			// RectangleF.Empty, otherwise the ColorBlend is scaled.
			linearGradientBrush = new System.Drawing.Drawing2D.LinearGradientBrush(new RectangleF(-0.5f, -0.5f, 1, 1), A_0, A_1, 0.0f);
			// Blend changes how the mix runs from A_0 to A_1 along the gradient without adding any
			// colors.
			linearGradientBrush.Blend = A_2;
			linearGradientBrush.WrapMode = A_3;
			return new LinearGradientPaint(linearGradientBrush, ᜅ());
		}
	}

	internal override void FillEllipse6(GraphicsContext A_0, Rectangle A_1)
	{
		this.Render((RectangleF)A_1, delegate
		{
			A_0.be().FillEllipse(this.cc, A_1);
		});
	}

	internal override void FillPath4(GraphicsContext A_0, GraphicsPath A_1)
	{
		this.Render(A_1.GetBounds(), delegate
		{
			A_0.be().FillPath(this.cc, A_1);
		});
	}

	/// <summary>
	/// The bounds cover the whole ellipse rectangle of the pie rather than only the slice between
	/// start angle A_5 and sweep A_6.
	/// </summary>
	internal override void FillPie4(GraphicsContext A_0, int A_1, int A_2, int A_3, int A_4, float A_5, float A_6)
	{
		this.Render(new BoundsF((float)A_1, (float)A_2, (float)A_3, (float)A_4), delegate
		{
			A_0.be().FillPie(this.cc, (float)A_1, (float)A_2, (float)A_3, (float)A_4, A_5, A_6);
		});
	}

	internal override void FillPolygonF(GraphicsContext A_0, PointF[] A_1)
	{
		this.Render(ShapeGeometryHelper.ᜀ(A_1), delegate
		{
			A_0.be().FillPolygon(this.cc, A_1);
		}
		);
	}

	internal override void FillPolygon6(GraphicsContext A_0, Point[] A_1)
	{
		this.Render(ShapeGeometryHelper.ᜀ(A_1), delegate
		{
			A_0.be().FillPolygon(this.cc, A_1);
		}
		);
	}

	internal override void FillRectangleRect(GraphicsContext A_0, Rectangle A_1)
	{
		this.Render((RectangleF)A_1, delegate
		{
			A_0.be().FillRectangle(this.cc, A_1);
		}
		);
	}

	internal override void FillRectangleCoords(GraphicsContext A_0, int A_1, int A_2, int A_3, int A_4)
	{
		this.Render(new BoundsF((float)A_1, (float)A_2, (float)A_3, (float)A_4), delegate
		{
			A_0.be().FillRectangle(this.cc, A_1, A_2, A_3, A_4);
		});
	}

	internal override void ᥖ(GraphicsContext A_0, int A_1, int A_2, int A_3, int A_4)
	{
		this.Render(new BoundsF((float)A_1, (float)A_2, (float)A_3, (float)A_4), delegate
		{
			A_0.be().FillEllipse(this.cc, A_1, A_2, A_3, A_4);
		});
	}
}
