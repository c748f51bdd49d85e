/*
 * Builds GDI+ gradient brushes for shape fills and sets up the transform they are painted through.
 * TransformedFill.Render combines the target rectangle with the shared ParentContext options
 * (visibility, flip, transformation, angle) into a Matrix. It hands that Matrix to SetTransform,
 * runs the drawing callback, and always resets the transform afterwards. The nested GradientFill
 * turns BlendItems into either a two-color brush with a Blend curve or an interpolated ColorBlend
 * brush. It also copies its Context into the fill it creates, so that Render has the options to
 * read.
 */
using sgc = SpreadsheetGear.Drawing.Color;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Base for fills drawn through a GDI+ brush; Prepare has nothing to set up here.
/// </summary>
internal abstract class FillPaint : FillSource
{
	internal override void Prepare()
	{
	}

	protected FillPaint()
	{
	}
}

internal abstract partial class TransformedFill : FillPaint
{
	/// <summary>
	/// Read on every Render call. GradientFill.CopyOptionsTo replaces it after construction, and it
	/// can reach this private field because GradientFill is nested inside this class.
	/// </summary>
	private ParentContext options;
	/// <summary>
	/// One Matrix is reused by every Render call and cleared with Reset first, so nothing from an
	/// earlier call carries over.
	/// </summary>
	private Matrix transform;

	protected TransformedFill(ParentContext options)
	{
		this.options = options;
		transform = new Matrix();
	}

	/// <summary>
	/// A transformed fill has no single color, so it reports Empty.
	/// </summary>
	internal override SpreadsheetGear.Color GetColor()
	{
		return SpreadsheetGear.Colors.Empty;
	}

	#region Protected Render Methods
	/// <summary>
	/// Hook that runs after the fill transformation and before the rotation; the base version
	/// returns the rectangle unchanged.
	/// </summary>
	protected virtual BoundsF AdjustBounds(BoundsF rect)
	{
		return rect;
	}

	protected void Render(RectangleF rect, RenderAction d)
	{
		Render(ShapeGeometryHelper.CreateRectangle(rect), d);
	}

	/// <summary>
	/// The callback runs even when the fill is hidden or the rectangle has zero width or height,
	/// just without a transform. ResetTransform in finally runs even if d throws.
	/// </summary>
	protected void Render(BoundsF _rect, RenderAction d)
	{
		try
		{
			if (options.Visible && _rect.Width != 0 && _rect.Height != 0)
			{
				float angle = options.Angle;
				FillTransformation transformation = options.Transformation;
				// With Append, each later operation applies after the earlier ones, so the flip
				// acts first, then the half-unit offset, the scale, the move and finally the
				// rotation.
				MatrixOrder order = MatrixOrder.Append;
				transform.Reset();
				if (options.Flip)
					transform.Scale(-1, 1, order);

				// The order matters: first the fill transformation, then the AdjustBounds hook,
				// then the rotation, which also yields the center used below.
				_rect = ShapeUtilityBase.GetTransformedRectangle(_rect, transformation);
				_rect = AdjustBounds(_rect);
				PointF2 center;
				_rect = ShapeUtilityBase.GetRotatedRectangle(_rect, angle, out center);

				PointF pcenter = ShapeGeometryHelper.GetDrawingPointF(center);
				// These steps map x from -0.5..0.5 onto the rectangle. For example, x = -0.5
				// becomes 0 after the offset, stays 0 after scaling, and becomes Left after the
				// move, while x = 0.5 becomes 1, then Width, then Left + Width. A flip applied
				// before this therefore mirrors about the rectangle's middle.
				transform.Translate(0.5f, 0.5f, order);
				transform.Scale(_rect.Width, _rect.Height, order);
				transform.Translate(_rect.Left, _rect.Top, order);
				// Rotates about the center returned by GetRotatedRectangle, with the angle in
				// degrees as Matrix.RotateAt takes it.
				transform.RotateAt(angle, pcenter, order);
				SetTransform(transform);
			}
			d();
		}
		finally
		{
			ResetTransform();
		}
	}
	#endregion

	#region Nested class GradientFill
	internal abstract partial class GradientFill : FillBase
	{
		private static readonly float[] DecreasingFactors;
		private static readonly float[] IncreasingPositions;
		private static readonly float[] SymmetricFactors;
		private static readonly float[] LinearPositions;
		private static readonly float[] ShortFactors;
		private static readonly float[] DefaultPositions;
		private static readonly float[] DefaultFactors;
		/// <summary>
		/// These are static, so the fast path of CreateBrush hands out the same Blend objects on
		/// every call.
		/// </summary>
		private static readonly Blend LinearBlend;
		private static readonly Blend MidpointBlend;
		private static readonly Blend SolidBlend;

		internal GradientFill(SpreadsheetGear.Shapes.IFillFormat fillFormat, BlendItemsOrigin origin, GradientPainter.Helper ghelper)
			: base(fillFormat, origin, ghelper, false)
		{
		}

		internal override bool IsGradient()
		{
			return true;
		}

		/// <summary>
		/// Needs at least one blend item, since the first and last items are read straight away.
		/// When the stops do not start at 0 or end at 1, an extra stop is added there with the
		/// nearest color; for example, stops at 0.2 and 0.8 become 0, 0.2, 0.8 and 1.
		/// </summary>
		internal override FillSource CreateBrush()
		{
			BlendItem[] blendItems = BlendItems;
			int combinedLength = blendItems.Length;
			bool zeroPrefix = blendItems[0].Position != 0;
			bool zeroPostfix = blendItems[blendItems.Length - 1].Position != 1;

			if (zeroPrefix) combinedLength++;
			if (zeroPostfix) combinedLength++;

			WrapMode wrapMode;
			// FlipX, FlipY and FlipXY map to the matching tile-flip modes; any other value tiles
			// without flipping.
			switch (MirrorMode)
			{
				case GradientTiling.FlipMode.FlipX:
					wrapMode = WrapMode.TileFlipX;
					break;
				case GradientTiling.FlipMode.FlipY:
					wrapMode = WrapMode.TileFlipY;
					break;
				case GradientTiling.FlipMode.FlipXY:
					wrapMode = WrapMode.TileFlipXY;
					break;
				default:
					wrapMode = WrapMode.Tile;
					break;
			}

			// The two-color path is taken only when no padding stop was added and there are either
			// two stops or three stops whose end colors match. With two stops the second one sits
			// at 1, so SolidBlend is chosen.
			if (combinedLength == blendItems.Length)
			{
				if (combinedLength == 2 || (combinedLength == 3 && blendItems[0].Color == blendItems[2].Color))
				{
					float position = blendItems[1].Position;
					Blend blend;
					if (position == 1f)
						blend = SolidBlend;
					else if (position == 0.5f)
						blend = MidpointBlend;
					else if (position == 0)
						blend = LinearBlend;
					else
					{
						// Builds a 63-point curve that bends at the middle stop. For position
						// 0.25, indexes 0 to 31 rise evenly from 0 to 0.25 and indexes 31 to 62
						// rise from 0.25 to 1. Both assignments write index 31, and they write the
						// same value.
						float[] positions = new float[63];
						for (int p = 0; p < 32; p++)
						{
							positions[p] = (float)p / 31 * position;
							positions[(62 - p)] = 1 - ((float)p / 31) * (1 - position);
						}
						blend = new Blend(63);
						blend.Factors = DefaultFactors;
						blend.Positions = positions;
					}
					// Only the first and middle colors are passed; in the three-stop case the last
					// color equals the first.
					Color c1 = sgc.GetDrawingColor(blendItems[0].Color);
					Color c2 = sgc.GetDrawingColor(blendItems[1].Color);
					return CreateSurroundBrush(c1, c2, blend, wrapMode);
				}
			}

			// General path: any padding stops take slot 0 and the last slot, and the given stops
			// fill the slots between, shifted by one when a prefix stop was added.
			Color[] colors = new Color[combinedLength];
			float[] positions2 = new float[combinedLength];
			int i = 0;
			if (zeroPrefix)
			{
				colors[0] = sgc.GetDrawingColor(blendItems[0].Color);
				positions2[0] = 0;
				i++;
			}
			for (int j = 0; j < blendItems.Length; j++)
			{
				colors[i + j] = sgc.GetDrawingColor(blendItems[j].Color);
				positions2[i + j] = blendItems[j].Position;
			}
			if (zeroPostfix)
			{
				colors[combinedLength - 1] = sgc.GetDrawingColor(blendItems[blendItems.Length - 1].Color);
				positions2[combinedLength - 1] = 1;
			}
			ColorBlend colorBlend = new ColorBlend(combinedLength);
			colorBlend.Colors = colors;
			colorBlend.Positions = positions2;
			return CreateInterpolatedBrush(colorBlend, wrapMode);
		}

		/// <summary>
		/// Throws InvalidCastException unless the target is a TransformedFill. Otherwise it gives
		/// the target this fill's Context, which Render then reads.
		/// </summary>
		internal override void CopyOptionsTo(FillSource fill)
		{
			((TransformedFill)fill).options = Context;
		}

		static GradientFill()
		{
			DecreasingFactors = new float[] { 1f, 0.99607843f, 0.99215686f, 0.9843137f, 0.9764706f, 0.96862745f, 0.95686275f, 0.94509804f, 0.92941177f, 0.9098039f, 0.8901961f, 0.8666667f, 0.8392157f, 0.8117647f, 0.78039217f, 0.74509805f, 0.7137255f, 0.6745098f, 0.63529414f, 0.5921569f, 0.5529412f, 0.50980395f, 0.46666667f, 0.42352942f, 0.38039216f, 0.3372549f, 0.29411766f, 0.2509804f, 0.21176471f, 0.16862746f, 0.11372549f, 0f };
			IncreasingPositions = new float[] { 0f, 0.032258064f, 0.06451613f, 0.09677419f, 0.12903225f, 0.16129032f, 0.19354838f, 0.22580644f, 0.2580645f, 0.29032257f, 0.32258064f, 0.3548387f, 0.38709676f, 0.41935483f, 0.4516129f, 0.48387095f, 0.516129f, 0.5483871f, 0.58064514f, 0.61290324f, 0.6451613f, 0.67741936f, 0.7096774f, 0.7419355f, 0.7741935f, 0.8064516f, 0.83870965f, 0.87096775f, 0.9032258f, 0.9354839f, 0.9677419f, 1f };
			SymmetricFactors = new float[] { 0f, 0.11372549f, 0.16862746f, 0.21176471f, 0.2509804f, 0.29411766f, 0.3372549f, 0.38039216f, 0.42352942f, 0.46666667f, 0.50980395f, 0.5529412f, 0.5921569f, 0.63529414f, 0.6745098f, 0.7137255f, 0.74509805f, 0.78039217f, 0.8117647f, 0.8392157f, 0.8666667f, 0.8901961f, 0.9098039f, 0.92941177f, 0.94509804f, 0.95686275f, 0.96862745f, 0.9764706f, 0.9843137f, 0.99215686f, 0.99607843f, 1f, 0.99607843f, 0.99215686f, 0.9843137f, 0.9764706f, 0.96862745f, 0.95686275f, 0.94509804f, 0.92941177f, 0.9098039f, 0.8901961f, 0.8666667f, 0.8392157f, 0.8117647f, 0.78039217f, 0.74509805f, 0.7137255f, 0.6745098f, 0.63529414f, 0.5921569f, 0.5529412f, 0.50980395f, 0.46666667f, 0.42352942f, 0.38039216f, 0.3372549f, 0.29411766f, 0.2509804f, 0.21176471f, 0.16862746f, 0.11372549f, 0f };
			LinearPositions = new float[] { 0f, 0.016129032f, 0.032258064f, 0.048387095f, 0.06451613f, 0.08064516f, 0.09677419f, 0.11290322f, 0.12903225f, 0.14516129f, 0.16129032f, 0.17741935f, 0.19354838f, 0.20967741f, 0.22580644f, 0.24193548f, 0.2580645f, 0.27419356f, 0.29032257f, 0.30645162f, 0.32258064f, 0.33870968f, 0.3548387f, 0.37096775f, 0.38709676f, 0.4032258f, 0.41935483f, 0.43548387f, 0.4516129f, 0.46774194f, 0.48387095f, 0.5f, 0.516129f, 0.5322581f, 0.5483871f, 0.5645161f, 0.58064514f, 0.5967742f, 0.61290324f, 0.62903225f, 0.6451613f, 0.66129035f, 0.67741936f, 0.6935484f, 0.7096774f, 0.7258065f, 0.7419355f, 0.7580645f, 0.7741935f, 0.7903226f, 0.8064516f, 0.82258064f, 0.83870965f, 0.8548387f, 0.87096775f, 0.88709676f, 0.9032258f, 0.91935486f, 0.9354839f, 0.9516129f, 0.9677419f, 0.983871f, 1f };
			ShortFactors = new float[] { 0f, 0.11372549f, 0.16862746f, 0.21176471f, 0.2509804f, 0.29411766f, 0.3372549f, 0.38039216f, 0.42352942f, 0.46666667f, 0.50980395f, 0.5529412f, 0.5921569f, 0.63529414f, 0.6745098f, 0.7137255f, 0.74509805f, 0.78039217f, 0.8117647f, 0.8392157f, 0.8666667f, 0.8901961f, 0.9098039f, 0.92941177f, 0.94509804f, 0.95686275f, 0.96862745f, 0.9764706f, 0.9843137f, 0.99215686f, 0.99607843f, 1f };
			// DefaultPositions and DefaultFactors are the same array objects as
			// IncreasingPositions and SymmetricFactors, and the static Blend objects share these
			// arrays as well.
			DefaultPositions = IncreasingPositions;
			DefaultFactors = SymmetricFactors;
			LinearBlend = new Blend(32) { Factors = DecreasingFactors, Positions = IncreasingPositions };
			MidpointBlend = new Blend(32) { Factors = SymmetricFactors, Positions = LinearPositions };
			SolidBlend = new Blend(32) { Factors = ShortFactors, Positions = DefaultPositions };
		}
	}
	#endregion
}
