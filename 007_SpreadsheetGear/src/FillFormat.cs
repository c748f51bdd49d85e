/*
 * Presents fill settings for a collection of shapes through the fill and gradient interfaces.
 * Reads come from the fill of the first item in __shape (through __Effective), while each Defined
 * or Mixed check compares that value against all items with __Matches. Writes go through __Set,
 * which applies one action to every item's fill. Most members call Validate first so that __shape
 * is reset before it is read. Gradient styles are decoded by __GetGradientInfo into a style,
 * variant, angle and stop layout, which TwoColorGradient, OneColorGradient and PresetGradient then
 * apply.
 */
using System;
using System.Collections.Generic;
using SpreadsheetGear.Shapes;

internal class FillFormat : IGradientFillFormat, IFillFormat
{
	/// <summary>
	/// Shape collection whose items are read and written; item 0 provides the value returned by the
	/// getters.
	/// </summary>
	readonly IShapeCollection __shape;
	/// <summary>
	/// Passed to every GetFill, AllMatch and ApplyToAll call, so it chooses which fill of each item
	/// is used.
	/// </summary>
	readonly bool __isArt;

	internal FillFormat(IShapeCollection shape, bool isArt) { __shape = shape; __isArt = isArt; }

	/// <summary>
	/// Most members call this before they touch __shape; IsTextured and the private helpers do not.
	/// </summary>
	internal void Validate() { __shape.Reset(); }

	public IColorFormat BackColor
	{
		get
		{
			Validate();
			// BackColor passes true and ForeColor passes false as the last binding argument; the
			// two are otherwise built the same way.
			return new ShapeColorFormat(__shape.GetOwner(), new FirstValueBinding(__shape, __isArt, true)); 
		}
	}

	public IColorFormat ForeColor
	{
		get
		{
			Validate();
			return new ShapeColorFormat(__shape.GetOwner(), new FirstValueBinding(__shape, __isArt, false)); 
		}
	}

	public double Angle
	{
		get { Validate(); return __Effective.Angle(); }
		set { Validate(); __Set(delegate(FillTypes fill) { fill.Angle((float)value); }); }
	}

	public bool IsTextured
	{
		// Does not call Validate, unlike the other getters; HasGradient relies on it after
		// validating.
		get { return GradientStopCollection.IsValid(__shape, __isArt); }
	}

	internal bool IsRotatedWithShape
	{
		get { Validate(); return __Effective.Scaled(); }
	}

	internal GradientRect GetTileSettings()
	{
		Validate();
		return __Effective.FillRect();
	}

	void __DebugCheckGradient() 
	{
		GradientStopCollection.EnsureValidFor(__shape, __isArt);
	}

	public GradientColorType GradientColorType
	{
		get
		{
			Validate(); 

			FillTypes effective = __Effective;
			
			// Mixed is returned if the first fill already reports Mixed, or if any item's fill is
			// not Equal to the first one.
			return 
				(	effective.ColorType() == GradientColorType.Mixed 
				||	!__Matches(delegate(FillTypes fill) { return effective.Equals(fill); }))
				?	GradientColorType.Mixed 
				:	effective.ColorType();
		}
	}

	public double GradientDegree
	{
		get 
		{
			Validate(); 
			
			FillTypes effective = __Effective;
			
			if (effective.ColorType() != GradientColorType.OneColor) 
				throw new InvalidOperationException();
			
			// Maps the lightness shift to a degree: a shift of -1 gives 0, 0 gives 0.5 and 1 gives
			// 1. OneColorGradient applies the inverse, degree*2-1.
			return (effective.SecondaryColor().LightnessShift() + 1.0) / 2.0;
		}
	}

	public bool GradientDegreeDefined
	{
		get 
		{ 
			Validate();
			// Reading GradientColorType and BackColor validates again and checks all items, not
			// only the first.
			return 
				GradientColorType == GradientColorType.OneColor	
				&& BackColor.RGBDefined;
		}
	}

	public IGradientStops GradientStops
	{
		get 
		{
			Validate();
			// Runs EnsureValidFor on the gradient before the stop collection is handed out.
			__DebugCheckGradient();
			return new GradientStopCollection(__shape, __isArt); 
		}
	}

	public GradientStyle GradientStyle
	{
		get 
		{
			Validate();

			FillTypes effective = __Effective;
			
			// An Unspecified direction or any mismatch between fills gives Mixed. When the
			// Reversed bit is set, the direction goes through ArrayHelper.SignExtend with 28
			// before the cast.
			return
				effective.GetDirection() == FillTypes.GradientDirection.Unspecified
				||	!__Matches(delegate(FillTypes fill) { return effective.Equals(fill); })
				?	GradientStyle.Mixed 
				:	(	(effective.GetDirection() & FillTypes.GradientDirection.Reversed) == 0 
					?	(GradientStyle)effective.GetDirection() 
					:	(GradientStyle)ArrayHelper.SignExtend((int)effective.GetDirection(), 28));
		}
	}

	internal FillTypes.FlipMode2 GetGradientPath()
	{
		Validate();
		return __Effective.FlipMode();
	}

	public FillTypes.GradientStyle GradientStyle3()
	{
		Validate();
		return __Effective.GetGradientPath();
	}

	public void GradientStyle2(FillTypes.GradientStyle style)
	{
		Validate();
		__Set(delegate(FillTypes fill) { fill.SetGradientPath(style); });
	}

	public bool HasGradient
	{
		get
		{
			Validate();

			FillTypes reference = __Effective;

			// Only true when every fill is a gradient with the same path, rect preset and angle as
			// item 0; the angle is compared with exact equality.
			return IsTextured
				&& reference.Kind() == FillTypes.StopListKind.Gradient
				&& __Matches(delegate(FillTypes fill)
					{
						return fill.Kind() == FillTypes.StopListKind.Gradient
							&& fill.GetGradientPath() == reference.GetGradientPath()
							&& fill.RectPreset() == reference.RectPreset()
							&& fill.Angle() == reference.Angle();
					});
		}
	}

	public FillTypes.GradientVariant GradientVariant
	{
		get { Validate(); return __Effective.RectPreset(); }
		set { Validate(); __Set(delegate(FillTypes fill) { fill.RectPreset(value); }); }
	}

	public double Transparency
	{
		get { Validate(); return __Effective.Transparency(); }
		set
		{
			Validate();
			// The range is inclusive; NaN fails both comparisons and falls through to the
			// exception.
			if (value >= 0.0 && value <= 1.0)
			{
				__Set(delegate(FillTypes fill) { fill.Transparency(value); });
				return;
			}
			throw new ArgumentOutOfRangeException("Transparency must be from 0.0 to 1.0.");
		}
	}

	public bool TransparencyDefined
	{
		get
		{
			Validate();

			double transparency = __Effective.Transparency();

			return __Matches(delegate(FillTypes fill) { return fill.Transparency() == transparency; });
		}
	}

	FillType __GetType(GradientStopHelpers.Item table)
	{
		// Items with a property table are classified by their raw FillType property code; all
		// others by the Kind of their fill. Unknown codes and kinds map to Solid in both branches.
		if (table.HasProperties())
		{
			switch ((DrawingContainer.ShapeTypeCode)table.GetProperty(GradientStopHelpers.PropertyId.FillType).RawValue())
			{
				case DrawingContainer.ShapeTypeCode.Value0:
					return FillType.Solid;
				case DrawingContainer.ShapeTypeCode.Value1:
					return FillType.Patterned;
				case DrawingContainer.ShapeTypeCode.Value4:
				case DrawingContainer.ShapeTypeCode.Value5:
				case DrawingContainer.ShapeTypeCode.Value6:
				case DrawingContainer.ShapeTypeCode.Value7:
				case DrawingContainer.ShapeTypeCode.Value8:
					return FillType.Gradient;
				case DrawingContainer.ShapeTypeCode.Value3:
					return FillType.Picture;
				case DrawingContainer.ShapeTypeCode.Value2:
					return FillType.Textured;
				default:
					return FillType.Solid;
			}
		}
		else
		{
			switch (table.GetFill(__isArt).Kind())
			{
				case FillTypes.StopListKind.NoFill:
					return FillType.Solid;
				case FillTypes.StopListKind.Blip:
					return FillType.Picture;
				case FillTypes.StopListKind.Gradient:
					return FillType.Gradient;
				case FillTypes.StopListKind.Pattern:
					return FillType.Patterned;
				case FillTypes.StopListKind.Solid:
					return FillType.Solid;
				default:
					return FillType.Solid;
			}
		}
	}

	public FillType Type
	{
		get 
		{  
			Validate();
			return __GetType(__shape.Item(0));
		}
	}

	public bool TypeDefined
	{
		get
		{
			Validate();
			FillType type = __GetType(__shape.Item(0));
			// Uses the item-level overload of __Matches so that each item is classified with the
			// same property-or-fill rule as item 0.
			return __Matches(delegate(GradientStopHelpers.Item table) { return __GetType(table) == type; });
		}
	}

	static void __GetGradientInfo
		(	GradientStyle gradientStyle, 
			out FillTypes.GradientStyle __gradientStyle, 
			out FillTypes.GradientVariant __gradientVariant, 
			out float __angle,
			out bool useDirection, 
			out bool __varyColorsByFlippingGradientDirection)
	{
		// Decodes a GradientStyle into the values needed to build a gradient by reinterpreting it
		// as a GradientDirection bit field.
		FillTypes.GradientDirection value = (FillTypes.GradientDirection)gradientStyle;
		bool isLinear;
		// Shape and Blend give a rect gradient; every other angle value gives a linear one.
		switch (value & FillTypes.GradientDirection.AngleMask)
		{
			case FillTypes.GradientDirection.Shape:
			case FillTypes.GradientDirection.Blend:
				__gradientStyle = FillTypes.GradientStyle.Rect;
				isLinear = false;
				break;
			default:
				__gradientStyle = FillTypes.GradientStyle.Linear;
				isLinear = true;
				break;
		}
		
		// A negative value clears the variant, angle and both flags.
		if ((int)value < 0)
		{
			__gradientVariant = FillTypes.GradientVariant.Default;
			__angle = 0.0f;
			__varyColorsByFlippingGradientDirection = useDirection = false;
		}
		else
		{
			// Bits 0xe0 hold the variant, bit 0x200 the mirrored three-stop layout and bit 0x100
			// the direction flag.
			__gradientVariant = (FillTypes.GradientVariant)(((int)value) & 0xe0);
			__varyColorsByFlippingGradientDirection = (((int)value) & 0x200) != 0;
			useDirection = (((int)value) & 0x100) != 0;

			if (isLinear)
			{
				switch (value & FillTypes.GradientDirection.AngleMask)
				{
					case FillTypes.GradientDirection.Angle135:
						__angle = 135.0f;
						break;
					case FillTypes.GradientDirection.Angle45:
						__angle = 45.0f;
						break;
					case FillTypes.GradientDirection.Angle90:
						__angle = 90.0f;
						break;
					default:
						__angle = 0.0f;
						break;
				}
				// A reversed direction without mirroring turns the gradient around, so Angle45
				// becomes 225 degrees; with mirroring the stop order handles the reversal.
				if (useDirection && !__varyColorsByFlippingGradientDirection)
					__angle += 180.0f;
			}
			else 
				__angle = 0.0f;
		}
	}

	/// <summary>
	/// Builds a gradient on every fill, taking the two colors from that fill through first and
	/// second, so each shape keeps its own colors.
	/// </summary>
	void __Set(GradientStyle gradientStyle, Converter<FillTypes, ThemeColor2> first, Converter<FillTypes, ThemeColor2> second)
	{
		FillTypes.GradientStyle __gradientStyle;
		FillTypes.GradientVariant __gradientVariant;
		float __angle;
		bool useDirection;
		bool varyColorsByFlippingGradientDirection;

		FillFormat.__GetGradientInfo
			(gradientStyle, out __gradientStyle, out __gradientVariant, out __angle, out useDirection, out varyColorsByFlippingGradientDirection);

		if (varyColorsByFlippingGradientDirection)
			__Set(delegate(FillTypes fill)
				{
					ThemeColor2 firstColor = first(fill);
					ThemeColor2 secondColor = second(fill);
					// Mirrored layout: the stops at 0 and 1 share one color and the stop at 0.5
					// has the other; useDirection swaps which color sits at the ends.
					fill.SetGradient(__gradientStyle, __gradientVariant, __angle, new FillTypes.GradientStop[]
						{
							new FillTypes.GradientStop(0f, useDirection ? secondColor : firstColor),
							new FillTypes.GradientStop(0.5f, useDirection ? firstColor : secondColor),
							new FillTypes.GradientStop(1f, useDirection ? secondColor : firstColor)
						});
				});
		else
			__Set(delegate(FillTypes fill)
				{
					// Plain layout: first at 0 and second at 1, with no swap for useDirection.
					fill.SetGradient(__gradientStyle, __gradientVariant, __angle, new FillTypes.GradientStop[]
						{
							new FillTypes.GradientStop(0f, first(fill)),
							new FillTypes.GradientStop(1f, second(fill))
						});
				});
	}

	public void TwoColorGradient(GradientStyle gradientStyle)
	{
		Validate();
		
		__Set
			(	gradientStyle, 
				delegate(FillTypes p) { return p.PrimaryColor(); }, 
				delegate(FillTypes p) { return p.SecondaryColor(); });
	}

	public bool Visible
	{
		get { Validate(); return __Effective.HasFill(); }
		set { Validate(); __Set(delegate(FillTypes fill) { fill.HasFill(value); }); }
	}

	public bool VisibleDefined
	{
		get 
		{
			Validate();

			bool visible = __Effective.HasFill();

			return __Matches(delegate(FillTypes fill) { return fill.HasFill() == visible; });
		}
	}

	FillTypes __Effective
	{
		// Item 0 is the reference fill; the getters return its value even when other items differ.
		get { return __shape.Item(0).GetFill(__isArt); }
	}

	bool __Matches(Predicate<GradientStopHelpers.Item> query)
	{
		// Applies the predicate to items, for checks that need the property table rather than the
		// fill.
		return GradientStopHelpers.PropertyTable.AllMatch(__shape, query);
	}
	
	bool __Matches(Predicate<FillTypes> query)
	{
		return GradientStopHelpers.PropertyTable.AllMatch(__shape, __isArt, query);
	}
	
	void __Set(Action<FillTypes> action)
	{
		// Every write to the fills goes through this, so a setter changes all items at once.
		GradientStopHelpers.PropertyTable.ApplyToAll(__shape, __isArt, action);
	}

	public void OneColorGradient(GradientStyle gradientStyle, double degree)
	{
		Validate(); 
		__Set
			(	gradientStyle, 
				delegate(FillTypes p) { return p.PrimaryColor(); },
				delegate(FillTypes p)
				{
					// The second color is the primary color lightness-shifted by degree*2-1, so a
					// degree of 0.25 gives a shift of -0.5, which GradientDegree reads back as
					// 0.25.
					ThemeColor2.ThemeColorBuilder builder = ThemeColor2.ThemeColorBuilder.FromValue(p.PrimaryColor());
					builder.ApplyLightnessShift(degree * 2.0 - 1.0);
					return builder.ToValue();
				}
			);
	}

	public void PresetGradient(GradientStyle gradientStyle, PresetGradientType presetGradientType)
	{
		Validate();

		FillTypes.GradientStyle __gradientStyle;
		FillTypes.GradientVariant __gradientVariant;
		float __angle;
		bool __varyColorsByFlippingGradientDirection;
		bool useDirection;

		FillFormat.__GetGradientInfo
			(gradientStyle, out __gradientStyle, out __gradientVariant, out __angle,
			out useDirection, out __varyColorsByFlippingGradientDirection);

		// The preset stops are computed once, outside the per-fill action, using the decoded
		// direction flags.
		FillTypes.GradientStop[] stops 
			= GradientPresets.GetPresetStops
				(presetGradientType, useDirection, __varyColorsByFlippingGradientDirection);

		__Set(delegate(FillTypes fill) { fill.SetGradient(__gradientStyle, __gradientVariant, __angle, stops); });
	}

	public PresetGradientType PresetGradientType
	{
		get 
		{
			Validate();
			
			PresetGradientType value = __Effective.PresetType();

			// Mixed if the first fill reports Mixed or any fill has a different preset type.
			return
				value == PresetGradientType.Mixed
				||	!__Matches(delegate(FillTypes fill) { return fill.PresetType() == value; })
				?	PresetGradientType.Mixed
				:	value;
		}
	}

	public void Solid()
	{
		Validate();
		// Calls SetSolidFill on each fill, unlike SetSolid below, which calls SetGradientFill.
		__Set(delegate(FillTypes fill) { fill.SetSolidFill(); });
	}

	public void ConfigureGradient(FillTypes.GradientStyle style, FillTypes.GradientVariant variant, double angle, IEnumerable<FillTypes.GradientStop> stops)
	{
		Validate();
		// The stops enumerable is enumerated again for each fill into a new list, and the angle is
		// narrowed to float.
		__Set(delegate(FillTypes fill) { fill.SetGradient(style, variant, (float)angle, new List<FillTypes.GradientStop>(stops)); });
	}

	public void SetSolid()
	{
		Validate();
		__Set(delegate(FillTypes fill) { fill.SetGradientFill(); });
	}

	public void ApplyPresetGradient(PresetGradientType presetGradientType)
	{
		Validate();
		// Only the stops are replaced; the style, variant and angle of each fill are left as they
		// are.
		FillTypes.GradientStop[] stops = GradientPresets.GetPresetStops(presetGradientType);
		__Set(delegate(FillTypes fill) { fill.SetGradientStops(stops); });
	}
}
