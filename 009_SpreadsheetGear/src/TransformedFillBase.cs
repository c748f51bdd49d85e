/// <summary>
/// Builds gradient brushes from a fill format's color stops and wraps each draw in a brush
/// transform. GradientFill.CreateBrush reads the stops from base.ᜂ() and maps base.ᜆ() to a GDI+
/// WrapMode. It then hands either a two-color Blend or a full ColorBlend to a subclass factory.
/// AttachTransform copies base.ᜅ() into the produced brush's fillContext. DrawWithTransform
/// rebuilds transformMatrix from that context, passes it to Transform(Matrix), runs the draw
/// callback, and always calls ResetTransform afterwards, even when drawing throws.
/// </summary>
internal abstract class TransformedFillBase : FillBrush
{
	internal abstract class GradientFill : FillFormatBase
	{
		private readonly static float[] DescendingFactors = new float[] {1f, 0.99607843f, 0.99215686f, 0.9843137f, 0.9764706f, 0.96862745f, 0.95686275f, 0.94509804f, 0.92941177f, 0.9098039f, 0.8901961f, 0.8666667f, 0.8392157f, 0.8117647f, 0.78039217f, 0.74509805f, 0.7137255f, 0.6745098f, 0.63529414f, 0.5921569f, 0.5529412f, 0.50980395f, 0.46666667f, 0.42352942f, 0.38039216f, 0.3372549f, 0.29411766f, 0.2509804f, 0.21176471f, 0.16862746f, 0.11372549f, 0f};
		private readonly static float[] UniformPositions32 = new float[] {0f, 0.032258064f, 0.06451613f, 0.09677419f, 0.12903225f, 0.16129032f, 0.19354838f, 0.22580644f, 0.2580645f, 0.29032257f, 0.32258064f, 0.3548387f, 0.38709676f, 0.41935483f, 0.4516129f, 0.48387095f, 0.516129f, 0.5483871f, 0.58064514f, 0.61290324f, 0.6451613f, 0.67741936f, 0.7096774f, 0.7419355f, 0.7741935f, 0.8064516f, 0.83870965f, 0.87096775f, 0.9032258f, 0.9354839f, 0.9677419f, 1f};
		private readonly static float[] PeakFactors = new float[] {0f, 0.11372549f, 0.16862746f, 0.21176471f, 0.2509804f, 0.29411766f, 0.3372549f, 0.38039216f, 0.42352942f, 0.46666667f, 0.50980395f, 0.5529412f, 0.5921569f, 0.63529414f, 0.6745098f, 0.7137255f, 0.74509805f, 0.78039217f, 0.8117647f, 0.8392157f, 0.8666667f, 0.8901961f, 0.9098039f, 0.92941177f, 0.94509804f, 0.95686275f, 0.96862745f, 0.9764706f, 0.9843137f, 0.99215686f, 0.99607843f, 1f, 0.99607843f, 0.99215686f, 0.9843137f, 0.9764706f, 0.96862745f, 0.95686275f, 0.94509804f, 0.92941177f, 0.9098039f, 0.8901961f, 0.8666667f, 0.8392157f, 0.8117647f, 0.78039217f, 0.74509805f, 0.7137255f, 0.6745098f, 0.63529414f, 0.5921569f, 0.5529412f, 0.50980395f, 0.46666667f, 0.42352942f, 0.38039216f, 0.3372549f, 0.29411766f, 0.2509804f, 0.21176471f, 0.16862746f, 0.11372549f, 0f};
		private readonly static float[] UniformPositions63 = new float[] {0f, 0.016129032f, 0.032258064f, 0.048387095f, 0.06451613f, 0.08064516f, 0.09677419f, 0.11290322f, 0.12903225f, 0.14516129f, 0.16129032f, 0.17741935f, 0.19354838f, 0.20967741f, 0.22580644f, 0.24193548f, 0.2580645f, 0.27419356f, 0.29032257f, 0.30645162f, 0.32258064f, 0.33870968f, 0.3548387f, 0.37096775f, 0.38709676f, 0.4032258f, 0.41935483f, 0.43548387f, 0.4516129f, 0.46774194f, 0.48387095f, 0.5f, 0.516129f, 0.5322581f, 0.5483871f, 0.5645161f, 0.58064514f, 0.5967742f, 0.61290324f, 0.62903225f, 0.6451613f, 0.66129035f, 0.67741936f, 0.6935484f, 0.7096774f, 0.7258065f, 0.7419355f, 0.7580645f, 0.7741935f, 0.7903226f, 0.8064516f, 0.82258064f, 0.83870965f, 0.8548387f, 0.87096775f, 0.88709676f, 0.9032258f, 0.91935486f, 0.9354839f, 0.9516129f, 0.9677419f, 0.983871f, 1f};
		private readonly static float[] AscendingFactors = new float[] {0f, 0.11372549f, 0.16862746f, 0.21176471f, 0.2509804f, 0.29411766f, 0.3372549f, 0.38039216f, 0.42352942f, 0.46666667f, 0.50980395f, 0.5529412f, 0.5921569f, 0.63529414f, 0.6745098f, 0.7137255f, 0.74509805f, 0.78039217f, 0.8117647f, 0.8392157f, 0.8666667f, 0.8901961f, 0.9098039f, 0.92941177f, 0.94509804f, 0.95686275f, 0.96862745f, 0.9764706f, 0.9843137f, 0.99215686f, 0.99607843f, 1f};
		/// <summary>
		/// This aliases UniformPositions32 rather than copying it, so both names refer to one
		/// array.
		/// </summary>
		private readonly static float[] AscendingPositions = UniformPositions32;
		private readonly static float[] CustomBlendFactors = PeakFactors;
		/// <summary>
		/// These Blend objects are static and shared by every gradient brush, so changing their
		/// arrays would alter all fills.
		/// </summary>
		private readonly static System.Drawing.Drawing2D.Blend CenterAtStartBlend = new System.Drawing.Drawing2D.Blend(32) { Factors = DescendingFactors, Positions = UniformPositions32 };
		private readonly static System.Drawing.Drawing2D.Blend CenterAtMiddleBlend = new System.Drawing.Drawing2D.Blend(32) { Factors = PeakFactors, Positions = UniformPositions63 };
		private readonly static System.Drawing.Drawing2D.Blend CenterAtEndBlend = new System.Drawing.Drawing2D.Blend(32) { Factors = AscendingFactors, Positions = AscendingPositions };

		internal GradientFill(SpreadsheetGear.Shapes.IFillFormat fillFormat, FillFlipMode flipMode, ShapeFormatting.ShapeFormat context) : base(fillFormat, flipMode, context, false) { }

		[System.Runtime.CompilerServices.SpecialName]
		internal override bool IsGradient()
		{
			return true;
		}

		internal override ChartItem CreateBrush()
		{
			// Indexing info[0] and info[infoLength - 1] requires at least one stop; an empty array
			// throws IndexOutOfRangeException.
			var info = base.ᜂ();
			int infoLength = info.Length;

			// GDI+ rejects interpolation positions that do not start at 0 and end at 1, so an
			// extra stop is counted for each missing end.
			bool addStartStop = info[0].ᜁ() != 0;
			bool addEndStop = info[infoLength - 1].ᜁ() != 1;

			if (addStartStop)
				++infoLength;
			if (addEndStop)
				++infoLength;

			System.Drawing.Drawing2D.WrapMode wrapMode;
			FillTypes.FlipMode2 wrap = base.ᜆ();
			switch (wrap)
			{
				case FillTypes.FlipMode2.Horizontal: wrapMode = System.Drawing.Drawing2D.WrapMode.TileFlipX; break;
				case FillTypes.FlipMode2.Vertical: wrapMode = System.Drawing.Drawing2D.WrapMode.TileFlipY; break;
				case FillTypes.FlipMode2.Both: wrapMode = System.Drawing.Drawing2D.WrapMode.TileFlipXY; break;
				// Any flip value other than the three listed tiles without mirroring.
				default: wrapMode = System.Drawing.Drawing2D.WrapMode.Tile; break;
			}

			// Blend is more efficient so try to use if possible.
			if (infoLength == info.Length && (infoLength == 2
				|| (infoLength == 3 && info[0].IsResolved2() == info[2].IsResolved2())))
			{
				System.Drawing.Drawing2D.Blend blend;
				// This path is used only when no stop was added, with two stops or with three
				// whose outer colors match. With two stops, info[1] is the last stop, whose ᜁ()
				// must be 1 here, so CenterAtEndBlend is chosen.
				var centerColorPosition = info[1].ᜁ();
				// 1, 0.5 and 0 select the precomputed blends; any other value is used directly as
				// a 0..1 fraction in the loop below.
				if (centerColorPosition == 1)
					blend = CenterAtEndBlend;
				else if (centerColorPosition == 0.5f)
					blend = CenterAtMiddleBlend;
				else if (centerColorPosition == 0)
					blend = CenterAtStartBlend;
				else
				{
					// Example with center 0.25: the first half runs positions[0] = 0 to
					// positions[31] = 0.25, and the second half runs positions[62] = 1 down to
					// positions[31]. Both halves write index 31 with the same value, giving 63
					// ascending positions matched one-to-one with CustomBlendFactors.
					var positions = new float[63];
					for (int i = 0; i < 32; i++)
					{
						positions[i] = (i / 31.0f) * centerColorPosition;
						positions[62 - i] = 1f - (i / 31.0f) * (1f - centerColorPosition);
					}
					blend = new System.Drawing.Drawing2D.Blend(63) { Factors = CustomBlendFactors, Positions = positions };
				}
				// info[0] gives the surround color and info[1] the center; in the two-stop case
				// info[1] is the final stop.
				var surrounding = SpreadsheetGear.Drawing.Color.GetDrawingColor(info[0].IsResolved2());
				var center = SpreadsheetGear.Drawing.Color.GetDrawingColor(info[1].IsResolved2());
				return this.CreateFromColors(surrounding, center, blend, wrapMode);
			}

			// Example with stops at 0.2 and 0.8: both ends are added, infoLength is 4, colors
			// become [c0, c0, c1, c1] and positions [0, 0.2, 0.8, 1].
			var colors = new System.Drawing.Color[infoLength];
			var positions2 = new float[infoLength];
			int offset = 0;
			if (addStartStop)
			{
				colors[0] = SpreadsheetGear.Drawing.Color.GetDrawingColor(info[0].IsResolved2());
				positions2[0] = 0f;
				++offset;
			}
			for (int i = 0; i < info.Length; i++)
			{
				// The offset shifts the original stops right by one when a start stop was
				// inserted.
				colors[i + offset] = SpreadsheetGear.Drawing.Color.GetDrawingColor(info[i].IsResolved2());
				positions2[i + offset] = info[i].ᜁ();
			}
			if (addEndStop)
			{
				// The added end stop repeats the last stop's color so the final band stays solid
				// up to 1.
				colors[infoLength - 1] = SpreadsheetGear.Drawing.Color.GetDrawingColor(info[info.Length - 1].IsResolved2());
				positions2[infoLength - 1] = 1f;
			}

			var interpolationColors = new System.Drawing.Drawing2D.ColorBlend(infoLength) { Colors = colors, Positions = positions2 };
			return this.CreateFromColorBlend(interpolationColors, wrapMode);
		}

		/// <summary>
		/// Subclasses choose the concrete brush type for the general multi-stop case.
		/// </summary>
		protected abstract FillBrush CreateFromColorBlend(System.Drawing.Drawing2D.ColorBlend colorBlend, System.Drawing.Drawing2D.WrapMode wrapMode);

		/// <summary>
		/// Subclasses choose the concrete brush type for the two-color case, with blend controlling
		/// the falloff between the colors.
		/// </summary>
		protected abstract FillBrush CreateFromColors(System.Drawing.Color surroundColor, System.Drawing.Color centerColor, System.Drawing.Drawing2D.Blend blend, System.Drawing.Drawing2D.WrapMode wrapMode);

		/// <summary>
		/// The cast throws InvalidCastException if the brush produced is not a TransformedFillBase.
		/// </summary>
		internal override void AttachTransform(ChartItem fill)
		{
			((TransformedFillBase)fill).fillContext = base.ᜅ();
		}
	}

	#region Instance Fields

	/// <summary>
	/// A single matrix is reused by every draw and cleared with Reset at the start of each
	/// transformed draw.
	/// </summary>
	private readonly System.Drawing.Drawing2D.Matrix transformMatrix;
	/// <summary>
	/// This is not readonly because AttachTransform replaces it after construction.
	/// </summary>
	private FillSettings fillContext;

	#endregion

	protected TransformedFillBase(FillSettings context)
	{
		fillContext = context;
		transformMatrix = new System.Drawing.Drawing2D.Matrix();
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected abstract System.Drawing.Drawing2D.Matrix Transform();

	[System.Runtime.CompilerServices.SpecialName]
	protected abstract void Transform(System.Drawing.Drawing2D.Matrix matrix);

	protected abstract void ResetTransform();

	internal override SpreadsheetGear.Color Color { get { return SpreadsheetGear.Colors.Empty; } }

	/// <summary>
	/// This hook runs after the inset and before rotation; the default leaves bounds unchanged.
	/// </summary>
	protected virtual RectFModel AdjustBounds(RectFModel bounds)
	{
		return bounds;
	}

	protected void DrawWithTransform(System.Drawing.RectangleF bounds, DrawAction draw)
	{
		DrawWithTransform(ShapeGeometry.ToRectFModel(bounds), draw);
	}

	protected void DrawWithTransform(RectFModel bounds, DrawAction draw)
	{
		try
		{
			// A zero bounds.ᜂ() or ᜃ() would make the later Scale singular, so the transform is
			// skipped; draw still runs untransformed.
			if (fillContext.ᜁ() && bounds.ᜂ() != 0 && bounds.ᜃ() != 0)
			{
				var angle = fillContext.ᜀ();
				var scaleDirection = fillContext.ᜅ();
				var matrixOrder = System.Drawing.Drawing2D.MatrixOrder.Append;

				transformMatrix.Reset();
				// With Append order the mirror is applied first, before scaling and rotation.
				if (fillContext.ᜂ())
					transformMatrix.Scale(-1f, 1f, matrixOrder);

				bounds = ColorIndexes.InsetRectangle(bounds, scaleDirection);
				bounds = AdjustBounds(bounds);

				Offset angleTile;
				bounds = ColorIndexes.GetRotatedBounds(bounds, angle, out angleTile);

				var rotatePoint = ShapeGeometry.ToPointF(angleTile);

				// offset is to set the shape in the center of the tile
				transformMatrix.Translate(.5f, .5f, matrixOrder);
				// Each Append step follows the previous one. With bounds.ᜂ() = 100, bounds.ᜃ() =
				// 50, ᜄ() = 10 and ᜆ() = 20, the unit point (0, 0) becomes (0.5, 0.5), then (50,
				// 25), then (60, 45), and is then rotated about rotatePoint.
				transformMatrix.Scale(bounds.ᜂ(), bounds.ᜃ(), matrixOrder);
				transformMatrix.Translate(bounds.ᜄ(), bounds.ᜆ(), matrixOrder);
				transformMatrix.RotateAt(angle, rotatePoint, matrixOrder);
				// The subclass applies the finished matrix to its underlying brush.
				Transform(transformMatrix);
			}

			draw();
		}
		finally
		{
			// Running in finally keeps one draw's transform from carrying into the next, even if
			// draw throws.
			ResetTransform();
		}
	}

}
