/*
 * Builds WPF gradient brushes from spreadsheet fill formats and wraps them together with their
 * fill state. A GradientStopsBuilder reads the stop list in order and turns each entry into a WPF
 * GradientStop. Its subclass's BuildBrush then makes a radial or linear brush in absolute
 * coordinates from those stops. The result is wrapped in a RadialGradientFill or
 * LinearGradientFill that keeps the builder's FillState. BrushWrapper's freezing and matching act
 * on whatever Brush() the concrete fill returns.
 */
using System;
using System.Windows;
using System.Windows.Media;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;

internal abstract class BrushWrapper : BrushHandle
{
	internal override void Initialize()
	{
	}

	/// <summary>
	/// Returns the result of BrushConverter.ᜀ applied to the given brush and this wrapper's own
	/// Brush().
	/// </summary>
	internal virtual bool MatchesBrush(Brush A_0)
	{
		return BrushConverter.ᜀ(A_0, Brush());
	}

	/// <summary>
	/// Freeze makes the WPF brush immutable, so every property has to be set before this is called;
	/// setting one afterwards throws.
	/// </summary>
	internal override void FreezeBrush()
	{
		Brush().Freeze();
	}
}
internal abstract partial class GradientFillBase : BrushWrapper
{
	internal abstract class GradientStopsBuilder : FillFormatAdapter
	{
		internal GradientStopsBuilder(IFillFormat A_0, __nc8c31dadb079907d734c1ccd A_1, FillOptions.ᜀ A_2)
			: base(A_0, A_1, A_2, true)
		{
		}

		internal override bool IsUniform()
		{
			return false;
		}

		/// <summary>
		/// Stops keep the order and offsets of the source list, and an empty list gives an empty
		/// collection, not an error.
		/// </summary>
		internal override BrushHandle CreateGradientBrush()
		{
			GradientStopInfo[] stops = ᜂ();
			int count = stops.Length;
			GradientStopCollection gradientStopCollection = new GradientStopCollection();
			for (int i = 0; i < count; i++)
			{
				GradientStopInfo stopInfo = stops[i];
				GradientStop gradientStop = new GradientStop();
				gradientStop.Color = BrushConverter.ᜀ(stopInfo.ᜀ());
				gradientStop.Offset = stopInfo.ᜁ();
				gradientStopCollection.Add(gradientStop);
			}
			return BuildBrush(gradientStopCollection);
		}

		/// <summary>
		/// The target must be a GradientFillBase or the cast throws, and it receives this builder's
		/// fill state rather than a new one.
		/// </summary>
		internal override void CopyStateTo(BrushHandle A_0)
		{
			((GradientFillBase)A_0).fillState = ᜅ();
		}
	}

	protected GradientFillBase(FillState A_0)
	{
		fillState = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override SpreadsheetGear.Color DefaultColor()
	{
		return SpreadsheetGear.Colors.Empty;
	}
}
internal partial class RadialGradientFill : GradientFillBase
{
	internal class RadialGradientFillBuilder : GradientFillBase.GradientStopsBuilder
	{
		internal RadialGradientFillBuilder(IFillFormat A_0, bool A_1, FillOptions.ᜀ A_2)
			: base(A_0, A_1 ? (__nc8c31dadb079907d734c1ccd)2 : (__nc8c31dadb079907d734c1ccd)0, A_2)
		{
		}

		/// <summary>
		/// The radius is half the box diagonal, which is the distance from a box's centre to its
		/// corners. With width 6 and height 8, the diagonal is 10, the radius is 5, offsetX is 2
		/// and offsetY is 1.
		/// </summary>
		protected override BrushHandle BuildBrush(GradientStopCollection A_0)
		{
			RadialGradientBrush radialGradientBrush = new RadialGradientBrush();
			FillState state = ᜅ();
			__n607adf750c85afacc69d3926 mapping = state.ᜅ();
			BoundingBox bounds = ᜄ();
			bounds = GradientMath.ᜀ(bounds, mapping);
			float width = bounds.ᜂ();
			float height = bounds.ᜃ();
			float diagonal = (float)Math.Sqrt(width * width + height * height);
			float radius = diagonal / 2f;
			float offsetX = (diagonal - width) / 2f;
			float offsetY = (diagonal - height) / 2f;
			bounds.ᜀ(offsetX, offsetY);
			Point point = BrushConverter.ᜀ(GradientMath.ᜀ(bounds));
			// Centre and origin are the same point, so the gradient spreads evenly in all
			// directions, and the equal radii give a circle rather than an ellipse.
			radialGradientBrush.Center = point;
			radialGradientBrush.GradientOrigin = point;
			radialGradientBrush.RadiusX = radius;
			radialGradientBrush.RadiusY = radius;
			radialGradientBrush.GradientStops = A_0;
			radialGradientBrush.MappingMode = BrushMappingMode.Absolute;
			return new RadialGradientFill(radialGradientBrush, state);
		}
	}

	private RadialGradientFill(RadialGradientBrush A_0, FillState A_1)
		: base(A_1)
	{
		radialBrush = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override Brush Brush()
	{
		return radialBrush;
	}
}
internal class RadialFillVariantA
{
	internal class RadialFillBuilderA : RadialGradientFill.RadialGradientFillBuilder
	{
		internal RadialFillBuilderA(IFillFormat A_0, bool A_1, FillOptions.ᜀ A_2)
			: base(A_0, A_1, A_2)
		{
		}
	}
}
internal class RadialFillVariantB
{
	internal class RadialFillBuilderB : RadialGradientFill.RadialGradientFillBuilder
	{
		internal RadialFillBuilderB(IFillFormat A_0, bool A_1, FillOptions.ᜀ A_2)
			: base(A_0, A_1, A_2)
		{
		}
	}
}
internal partial class LinearGradientFill : GradientFillBase
{
	internal class LinearGradientFillBuilder : GradientFillBase.GradientStopsBuilder
	{
		internal LinearGradientFillBuilder(IFillFormat A_0, bool A_1, FillOptions.ᜀ A_2)
			: base(A_0, A_1 ? (__nc8c31dadb079907d734c1ccd)2 : (__nc8c31dadb079907d734c1ccd)0, A_2)
		{
		}

		/// <summary>
		/// The brush is drawn along a fixed horizontal line, and the matrix built from the bounds,
		/// the angle and the gradient bounds places that line on the shape.
		/// </summary>
		protected override BrushHandle BuildBrush(GradientStopCollection A_0)
		{
			TransformMatrix @object = new TransformMatrix();
			LinearGradientBrush linearGradientBrush = new LinearGradientBrush();
			FillState state = ᜅ();
			float angle = state.ᜀ();
			BoundingBox bounds = ᜄ();
			GradientBounds gradientBounds;
			bounds = GradientMath.ᜀ(bounds, angle, out gradientBounds);
			@object.ᜀ((double)bounds.ᜂ(), (double)bounds.ᜃ());
			@object.ᤂ((double)bounds.ᜄ(), (double)bounds.ᜆ());
			@object.ᤁ((double)angle, (double)gradientBounds.ᜀ(), (double)gradientBounds.ᜁ());
			// With Absolute mapping these points are one unit apart, so the gradient's length and
			// direction come only from the Transform.
			linearGradientBrush.StartPoint = new Point(0.0, 0.5);
			linearGradientBrush.EndPoint = new Point(1.0, 0.5);
			linearGradientBrush.GradientStops = A_0;
			linearGradientBrush.MappingMode = BrushMappingMode.Absolute;
			linearGradientBrush.Transform = (Transform)@object.ᜃ();
			return new LinearGradientFill(linearGradientBrush, state);
		}
	}

	private LinearGradientFill(LinearGradientBrush A_0, FillState A_1)
		: base(A_1)
	{
		linearBrush = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override Brush Brush()
	{
		return linearBrush;
	}
}
