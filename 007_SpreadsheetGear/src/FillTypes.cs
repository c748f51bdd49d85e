/*
 * Models the fill of a drawing shape. FillTypes holds exactly one FillBase subclass (NoFill,
 * SolidFill, GradientFill, PatternFill or GroupFill) and forwards every query to it. Changing the
 * fill kind swaps that object for a new one built by the To*Fill conversions, which derive their
 * colors from the old fill's primary and secondary. The same object is loaded from and saved to
 * XML fill elements through ReadFill and WriteFill, and to and from a binary property table
 * through WriteFillProperties and ReadFillProperties. A GradientFill keeps an ordered list of
 * immutable GradientStop values, and its primary and secondary colors are its first and last
 * stops.
 */
using System;
using System.Collections.Generic;

internal partial class FillTypes
{
    /// <summary>
    /// The current fill. Setters that change the kind replace this reference, while color, angle
    /// and path setters mutate the object it points to. Every fill built here gets this FillTypes
    /// as its owner.
    /// </summary>
    private FillBase fill;

    /// <summary>
    /// Starts as NoFill, so HasFill() is false until a color or kind is set.
    /// </summary>
    internal FillTypes()
    {
        fill = new NoFill(this);
    }

    /// <summary>
    /// Solid fill with the given color as primary; the secondary keeps the class default (white).
    /// </summary>
    internal FillTypes(ThemeColor2 color)
    {
        fill = new SolidFill(this, color);
    }

    /// <summary>
    /// The stop list is stored as given, not copied, so later changes the caller makes to that list
    /// show up in this fill.
    /// </summary>
    internal FillTypes(List<GradientStop> stops, float angle, bool scaled)
    {
        fill = new GradientFill(this, stops, angle, scaled);
    }

    /// <summary>
    /// Two instances are equal only when they have the same runtime type and their inner fills
    /// compare equal. The inner Equals also checks the fill's concrete type.
    /// </summary>
    public override bool Equals(object obj)
    {
        if ((object)this == obj)
            return true;
        if (obj == null || GetType() != obj.GetType())
            return false;
        FillTypes other = (FillTypes)obj;
        return fill.Equals(other.fill);
    }

    /// <summary>
    /// Hashes only the inner fill, which matches Equals comparing only the inner fill.
    /// </summary>
    public override int GetHashCode()
    {
        return fill.GetHashCode();
    }

    /// <summary>
    /// For a gradient this is the first stop's color; for a pattern it is the foreground.
    /// </summary>
    internal ThemeColor2 Color()
    {
        return fill.Primary();
    }

    /// <summary>
    /// Read from the primary color, so for a gradient only the first stop's transparency is
    /// reported.
    /// </summary>
    internal double Transparency()
    {
        return fill.Primary().Transparency();
    }

    /// <summary>
    /// Builds a new color with the requested transparency and stores it back as primary. On a
    /// gradient this replaces stop 0 only and leaves the other stops as they were.
    /// </summary>
    internal void Transparency(double value)
    {
        fill.Primary(fill.Primary().WithTransparency(value));
    }

    internal StopListKind Kind()
    {
        return fill.Kind();
    }

    /// <summary>
    /// True for every kind except NoFill, including group and pattern fills.
    /// </summary>
    internal bool HasFill()
    {
        return !(fill is NoFill);
    }

    /// <summary>
    /// Does nothing when the value already matches. Turning the fill on converts the current fill
    /// to solid through ToSolidFill. Turning it off converts to NoFill. For example, HasFill(true)
    /// on a NoFill holding Accent1 gives a SolidFill whose primary comes from that Accent1.
    /// </summary>
    internal void HasFill(bool value)
    {
        if (value != HasFill())
        {
            if (value)
            {
                SetSolidFill();
                return;
            }
            SetNoFill();
        }
    }

    /// <summary>
    /// Same conversion as SetNoFill. The new NoFill takes its colors from the current fill, so a
    /// later SetSolidFill starts from them.
    /// </summary>
    internal void Reset()
    {
        fill = fill.ToNoFill();
    }

    /// <summary>
    /// With empty true the result stays NoFill and the color is ignored; otherwise it is a solid
    /// fill of that color.
    /// </summary>
    internal static FillTypes Create(SpreadsheetGear.Color color, bool empty)
    {
        FillTypes result = new FillTypes();
        if (!empty)
            result.SetColorValue(new ThemeColor2(color));
        return result;
    }

    /// <summary>
    /// See FillBase.TryMatch. The color and index outputs are set for every fill kind, not only
    /// solid.
    /// </summary>
    internal bool TryMatchColor(EvaluationContext e, ref SpreadsheetGear.Color color, ref int index, out bool noFill)
    {
        return fill.TryMatch(e, ref color, ref index, out noFill);
    }

    internal void SetNoFill()
    {
        fill = fill.ToNoFill();
    }

    /// <summary>
    /// A SolidFill returns itself from ToSolidFill, so calling this on a solid fill changes
    /// nothing.
    /// </summary>
    internal void SetSolidFill()
    {
        fill = fill.ToSolidFill();
    }

    /// <summary>
    /// Throws away the current fill, including gradient stops and hatch pattern, and starts a new
    /// solid one. Its secondary goes back to the default.
    /// </summary>
    internal void SetColorValue(ThemeColor2 color)
    {
        fill = new SolidFill(this, color);
    }

    internal void SetColor(SpreadsheetGear.Color color)
    {
        SetColorValue(new ThemeColor2(color));
    }

    /// <summary>
    /// Circle and Rect styles take the variant's rectangles and ignore angle. Linear takes angle
    /// and ignores variant. Shape uses neither. The list is kept by reference.
    /// </summary>
    internal void SetGradient(GradientStyle style, GradientVariant variant, float angle, List<GradientStop> stops)
    {
        fill = new GradientFill(this, style, variant, angle, stops);
    }

    /// <summary>
    /// Copies the array into a new list, so later changes to the array do not reach the fill.
    /// </summary>
    internal void SetGradient(GradientStyle style, GradientVariant variant, float angle, params GradientStop[] stops)
    {
        SetGradient(style, variant, angle, new List<GradientStop>(stops));
    }

    /// <summary>
    /// A non-gradient fill becomes a two-stop gradient, primary at 0 and secondary at 1, angle 90.
    /// An existing gradient is kept as it is.
    /// </summary>
    internal void SetGradientFill()
    {
        fill = fill.ToGradientFill();
    }

    /// <summary>
    /// The order matters. The conversion guarantees a gradient, then Path forces Linear, which
    /// resets the rectangle preset and sets the angle to 90 only if the style was different. After
    /// that the stops are replaced in place. Primary and Secondary read the first and last stop, so
    /// callers pass at least one.
    /// </summary>
    internal void SetGradientStops(GradientStop[] stops)
    {
        fill = fill.ToGradientFill();
        fill.Path(GradientStyle.Linear);
        fill.Stops().Clear();
        fill.Stops().AddRange(stops);
    }

    internal void CopyFrom(FillTypes source)
    {
        CopyFrom(source, null);
    }

    /// <summary>
    /// Builds a new fill of the source's kind, owned by this object. Each color, and for gradients
    /// each stop, is rebuilt through ApplyTransformsFrom(color). The source's stop list is not
    /// shared.
    /// </summary>
    internal void CopyFrom(FillTypes source, ThemeColor2 color)
    {
        fill = source.fill.WithColor(this, color);
    }

    internal ThemeColor2 PrimaryColor()
    {
        return fill.Primary();
    }

    /// <summary>
    /// For gradients this is the last stop; for patterns the background. Other kinds return the
    /// stored secondary, which starts as white.
    /// </summary>
    internal ThemeColor2 SecondaryColor()
    {
        return fill.Secondary();
    }

    /// <summary>
    /// Resolves the theme-based primary to a concrete color against the given scheme.
    /// </summary>
    internal SpreadsheetGear.Color ResolvePrimary(SpreadsheetGear.Themes.IColorScheme context)
    {
        return fill.ResolvePrimary(context);
    }

    internal SpreadsheetGear.Color ResolveSecondary(SpreadsheetGear.Themes.IColorScheme context)
    {
        return fill.ResolveSecondary(context);
    }

    /// <summary>
    /// The color is wrapped in a ThemeColor2 first. On a gradient this replaces the first stop's
    /// color and keeps its position.
    /// </summary>
    internal void SetPrimaryColor(SpreadsheetGear.Color color)
    {
        fill.SetPrimary(color);
    }

    /// <summary>
    /// On a gradient this replaces the last stop's color and keeps its position.
    /// </summary>
    internal void SetSecondaryColor(SpreadsheetGear.Color color)
    {
        fill.SetSecondary(color);
    }

    internal void SetPrimaryColorValue(ThemeColor2 color)
    {
        fill.Primary(color);
    }

    internal void SetSecondaryColorValue(ThemeColor2 color)
    {
        fill.Secondary(color);
    }

    /// <summary>
    /// Non-gradient fills report 0.
    /// </summary>
    internal float Angle()
    {
        return fill.Angle();
    }

    /// <summary>
    /// Throws for any fill that is not a gradient; see FillBase.Angle(float).
    /// </summary>
    internal void Angle(float value)
    {
        fill.Angle(value);
    }

    internal bool Scaled()
    {
        return fill.Scaled();
    }

    /// <summary>
    /// For a gradient this returns the tile rectangle, not fillToRect. Other kinds return the fixed
    /// rectangle (0, 0, 1, 1).
    /// </summary>
    internal GradientRect FillRect()
    {
        return fill.FillRect();
    }

    /// <summary>
    /// Returns the live list, so editing it changes the fill directly. Non-gradient fills throw.
    /// </summary>
    internal List<GradientStop> GradientStops()
    {
        return fill.Stops();
    }

    /// <summary>
    /// Non-gradient fills report Mixed.
    /// </summary>
    internal SpreadsheetGear.Shapes.GradientColorType ColorType()
    {
        return fill.ColorType();
    }

    internal GradientDirection GetDirection()
    {
        return fill.GetDirection();
    }

    internal SpreadsheetGear.Shapes.PresetGradientType PresetType()
    {
        return fill.PresetType();
    }

    internal FlipMode2 FlipMode()
    {
        return fill.Flip();
    }

    internal GradientStyle GetGradientPath()
    {
        return fill.Path();
    }

    /// <summary>
    /// Throws for non-gradient fills. On a gradient, switching style also resets the rectangle
    /// preset and the angle.
    /// </summary>
    internal void SetGradientPath(GradientStyle style)
    {
        fill.Path(style);
    }

    internal GradientVariant RectPreset()
    {
        return fill.RectPreset();
    }

    internal void RectPreset(GradientVariant variant)
    {
        fill.RectPreset(variant);
    }

    /// <summary>
    /// Each Read* method replaces the current fill with a new object built from the reader's
    /// current element, whatever kind was there before.
    /// </summary>
    internal void ReadNoFill(IAnchorValue reader)
    {
        fill = new NoFill(this, reader);
    }

    /// <summary>
    /// Unlike Reset, the new NoFill gets default colors, not the previous fill's.
    /// </summary>
    internal void InitNoFill()
    {
        fill = new NoFill(this);
    }

    internal void ReadSolidFill(IAnchorValue reader)
    {
        fill = new SolidFill(this, reader);
    }

    internal void ReadPatternFill(IAnchorValue reader)
    {
        fill = new PatternFill(this, reader);
    }

    internal void ReadGroupFill(IAnchorValue reader)
    {
        fill = new GroupFill(this, reader);
    }

    /// <summary>
    /// Chooses the fill class by element name. A blipFill is not kept: it becomes a solid
    /// Background1 fill, its content is skipped, and it is therefore written back as solidFill. An
    /// unknown element is reported and the current fill is left unchanged.
    /// </summary>
    internal void ReadFill(IAnchorValue reader)
    {
        switch (reader.ElementName())
        {
            case "noFill":
                ReadNoFill(reader);
                return;
            case "solidFill":
                ReadSolidFill(reader);
                return;
            case "gradFill":
                ReadGradientFill(reader);
                return;
            case "blipFill":
                fill = new SolidFill(this, new ThemeColor2(SpreadsheetGear.Themes.ColorSchemeIndex.Background1));
                reader.SkipContent();
                return;
            case "pattFill":
                ReadPatternFill(reader);
                return;
            case "grpFill":
                ReadGroupFill(reader);
                return;
            default:
                reader.UnknownElement();
                return;
        }
    }

    /// <summary>
    /// Each fill kind writes its own element.
    /// </summary>
    internal void WriteFill(PartWriter writer)
    {
        fill.WriteXml(writer);
    }

    internal void ReadGradientFill(IAnchorValue reader)
    {
        fill = new GradientFill(this, reader);
    }

    /// <summary>
    /// Sets the version, then sets the Filled flag from whether the kind is NoFill. Kind-specific
    /// properties are written only when there is a fill. The color argument is passed to the fill's
    /// writer unchanged.
    /// </summary>
    internal void WriteFillProperties(GradientStopHelpers.Item table, ThemeColor2 color)
    {
        table.SetVersion(GradientStopHelpers.BiffVersion.Version6);
        table.SetFlag(GradientStopHelpers.BiffFlag.Filled, Kind() != StopListKind.NoFill, table.FlagGroup());
        if (Kind() != StopListKind.NoFill)
            fill.WriteXlsFill(table, color);
    }

    /// <summary>
    /// A cleared Filled flag gives NoFill. Otherwise the FillType property decides: codes Value4 to
    /// Value8 try a gradient, but GradientFill.ReadXlsFill accepts only Value4 to Value7. For
    /// Value8, as for any other code, it returns false or is skipped, and the solid reader below
    /// takes over.
    /// </summary>
    internal void ReadFillProperties(GradientStopHelpers.Item table)
    {
        if (!table.GetFlag(GradientStopHelpers.BiffFlag.Filled, table.FlagGroup()))
        {
            fill = new NoFill(this);
            return;
        }
        DrawingContainer.ShapeTypeCode type = (DrawingContainer.ShapeTypeCode)(int)table.GetProperty(GradientStopHelpers.PropertyId.FillType).RawValue();
        switch (type)
        {
            case DrawingContainer.ShapeTypeCode.Value4:
            case DrawingContainer.ShapeTypeCode.Value5:
            case DrawingContainer.ShapeTypeCode.Value6:
            case DrawingContainer.ShapeTypeCode.Value7:
            case DrawingContainer.ShapeTypeCode.Value8:
                // The constructor's default stops are discarded: ReadXlsFill clears the list
                // before loading.
                fill = new GradientFill(this);
                if (fill.ReadXlsFill(type, table))
                    return;
                break;
        }
        // Fallback for non-gradient codes and for rejected gradient codes. The solid reader
        // ignores the type and reads the Fill color and FillOpacity.
        fill = new SolidFill(this);
        fill.ReadXlsFill(type, table);
    }

    /// <summary>
    /// "none" and any unrecognised value both give None.
    /// </summary>
    internal static FlipMode2 ParseFlip(string value)
    {
        switch (value)
        {
            case "none":
                return FlipMode2.None;
            case "x":
                return FlipMode2.Horizontal;
            case "y":
                return FlipMode2.Vertical;
            case "xy":
                return FlipMode2.Both;
            default:
                return FlipMode2.None;
        }
    }

    /// <summary>
    /// Indexes flipNames by the enum's integer value, so the array order must match FlipMode2. For
    /// example, Vertical (2) gives "y".
    /// </summary>
    internal static string FlipName(FlipMode2 flip)
    {
        return flipNames[(int)flip];
    }

    private static string[] flipNames = new string[] { "none", "x", "y", "xy" };

    internal abstract partial class FillBase
    {
        /// <summary>
        /// The FillTypes holding this fill. The conversion and copy methods pass it or a new owner
        /// to the fill they create.
        /// </summary>
        protected readonly FillTypes owner;

        internal abstract StopListKind Kind();

        /// <summary>
        /// Creates a copy of the same kind for another owner, with every color passed through
        /// ApplyTransformsFrom(color).
        /// </summary>
        internal abstract FillBase WithColor(FillTypes owner, ThemeColor2 color);

        internal abstract void WriteXml(PartWriter writer);

        internal abstract void WriteXlsFill(GradientStopHelpers.Item table, ThemeColor2 color);

        /// <summary>
        /// Returns whether the type code was handled. FillTypes.ReadFillProperties falls back to a
        /// solid fill when a gradient reader returns false.
        /// </summary>
        internal abstract bool ReadXlsFill(DrawingContainer.ShapeTypeCode type, GradientStopHelpers.Item table);

        /// <summary>
        /// GradientFill overrides Primary and Secondary to use its stops. For it these fields keep
        /// the values set at construction, and the base Equals still compares them.
        /// </summary>
        private ThemeColor2 primary = DefaultPrimary;
        private ThemeColor2 secondary = DefaultSecondary;

        protected FillBase(FillTypes owner)
        {
            this.owner = owner;
        }

        protected FillBase(FillTypes owner, ThemeColor2 primary)
            : this(owner)
        {
            this.primary = primary;
        }

        /// <summary>
        /// Used by PatternFill to store foreground as primary and background as secondary.
        /// </summary>
        protected FillBase(FillTypes owner, ThemeColor2 primary, ThemeColor2 secondary)
            : this(owner, primary)
        {
            this.secondary = secondary;
        }

        protected FillBase(FillTypes owner, FillBase source)
            : this(owner, source, null)
        {
        }

        /// <summary>
        /// Reads the source through the virtual accessors, so a gradient source gives its first
        /// stop as primary and its last stop as secondary. A null secondary stays null rather than
        /// being transformed.
        /// </summary>
        protected FillBase(FillTypes owner, FillBase source, ThemeColor2 color)
        {
            this.owner = owner;
            primary = source.Primary().ApplyTransformsFrom(color);
            secondary = source.Secondary() == null ? null : source.Secondary().ApplyTransformsFrom(color);
        }

        /// <summary>
        /// Equal when the runtime type matches and both colors match. Secondary is compared with
        /// object.Equals, so two null secondaries count as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if ((object)this == obj)
                return true;
            if (obj == null || GetType() != obj.GetType())
                return false;
            FillBase other = (FillBase)obj;
            return primary.Equals(other.primary) && object.Equals(secondary, other.secondary);
        }

        /// <summary>
        /// Mixes in the runtime type's hash, in line with the type check in Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return primary.GetHashCode() ^ (secondary == null ? 0 : secondary.GetHashCode()) ^ GetType().GetHashCode();
        }

        /// <summary>
        /// The conversions build a new fill of the target kind from this fill's colors. Solid,
        /// pattern and gradient fills override their own conversion to return themselves. NoFill
        /// does not, so converting a NoFill to NoFill still builds a new one.
        /// </summary>
        internal virtual FillBase ToNoFill()
        {
            return new NoFill(owner, this);
        }

        internal virtual FillBase ToSolidFill()
        {
            return new SolidFill(owner, this);
        }

        /// <summary>
        /// The new PatternFill keeps the default value of its pattern field.
        /// </summary>
        internal virtual FillBase ToPatternFill()
        {
            return new PatternFill(owner, this);
        }

        internal virtual FillBase ToGradientFill()
        {
            return new GradientFill(owner, this);
        }

        /// <summary>
        /// Always resolves the primary color and looks up its palette index first, so both outputs
        /// are set for every kind. NoFill succeeds with noFill true. Solid succeeds only if the
        /// palette entry at that index equals the color exactly. Gradient, pattern and group fills
        /// return false.
        /// </summary>
        internal bool TryMatch(EvaluationContext e, ref SpreadsheetGear.Color color, ref int index, out bool noFill)
        {
            noFill = false;
            ThemeColor2 primaryColor = Primary();
            color = primaryColor.ToColor(e.ColorContext());
            index = e.IndexOf(color);
            switch (Kind())
            {
                case StopListKind.NoFill:
                    noFill = true;
                    return true;
                case StopListKind.Solid:
                    return color == e.ColorAt(index);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Goes through the virtual Primary, so a gradient resolves its first stop.
        /// </summary>
        internal SpreadsheetGear.Color ResolvePrimary(SpreadsheetGear.Themes.IColorScheme context)
        {
            return Primary().ToColor(context);
        }

        internal virtual ThemeColor2 Primary()
        {
            return primary;
        }

        internal virtual void Primary(ThemeColor2 color)
        {
            primary = color;
        }

        /// <summary>
        /// Goes through the virtual Secondary, so a gradient resolves its last stop.
        /// </summary>
        internal SpreadsheetGear.Color ResolveSecondary(SpreadsheetGear.Themes.IColorScheme context)
        {
            return Secondary().ToColor(context);
        }

        internal virtual ThemeColor2 Secondary()
        {
            return secondary;
        }

        internal virtual void Secondary(ThemeColor2 color)
        {
            secondary = color;
        }

        /// <summary>
        /// Wraps the plain color and stores it through the virtual setter, so gradients update a
        /// stop instead of the field.
        /// </summary>
        internal void SetPrimary(SpreadsheetGear.Color color)
        {
            Primary(new ThemeColor2(color));
        }

        internal void SetSecondary(SpreadsheetGear.Color color)
        {
            Secondary(new ThemeColor2(color));
        }

        /// <summary>
        /// Non-gradient fills have no angle and report 0.
        /// </summary>
        internal virtual float Angle()
        {
            return 0f;
        }

        /// <summary>
        /// The angle, path and rectangle preset belong to gradient fills only, like the stop
        /// list: setting them on another fill throws.
        /// </summary>
        internal virtual void Angle(float value)
        {
            throw GradientStopHelper.GradientStopError();
        }

        internal virtual void Path(GradientStyle value)
        {
            throw GradientStopHelper.GradientStopError();
        }

        internal virtual void RectPreset(GradientVariant variant)
        {
            throw GradientStopHelper.GradientStopError();
        }

        internal virtual bool Scaled()
        {
            return false;
        }

        /// <summary>
        /// Non-gradient fills report the rectangle (0, 0, 1, 1).
        /// </summary>
        internal virtual GradientRect FillRect()
        {
            return new GradientRect(0f, 0f, 1f, 1f);
        }

        /// <summary>
        /// Only GradientFill has a stop list. Other kinds throw, as the angle and path setters do.
        /// </summary>
        internal virtual List<GradientStop> Stops()
        {
            throw GradientStopHelper.GradientStopError();
        }

        /// <summary>
        /// These getters return neutral values for fills without gradient data. GradientFill
        /// overrides each one.
        /// </summary>
        internal virtual SpreadsheetGear.Shapes.GradientColorType ColorType()
        {
            return SpreadsheetGear.Shapes.GradientColorType.Mixed;
        }

        internal virtual GradientDirection GetDirection()
        {
            return GradientDirection.Unspecified;
        }

        internal virtual FlipMode2 Flip()
        {
            return FlipMode2.None;
        }

        internal virtual GradientStyle Path()
        {
            return GradientStyle.Linear;
        }

        internal virtual GradientVariant RectPreset()
        {
            return GradientVariant.Default;
        }

        internal virtual SpreadsheetGear.Shapes.PresetGradientType PresetType()
        {
            return SpreadsheetGear.Shapes.PresetGradientType.Mixed;
        }

        /// <summary>
        /// Defaults for every new fill: primary is theme Accent1 and secondary is white. The solid
        /// and pattern readers also reset primary to Accent1 before reading, so an element with no
        /// color gets it.
        /// </summary>
        protected static readonly ThemeColor2 DefaultSecondary = new ThemeColor2(SpreadsheetGear.Colors.White);
        protected static readonly ThemeColor2 DefaultPrimary = new ThemeColor2(SpreadsheetGear.Themes.ColorSchemeIndex.Accent1);
    }

    internal class BlipFillReader
    {
        internal BlipFillReader()
        {
        }

        /// <summary>
        /// Skips the element, then sends every attribute and child to handlers that read its name
        /// and report it as unknown.
        /// </summary>
        internal void ReadBlipFill(IAnchorValue reader)
        {
            BlipBodyHandler handler = new BlipBodyHandler();
            handler.Reader = reader;
            reader.Skip();
            reader.ReadAttributes(new ActionHandler(handler.ReadElement));
            reader.ReadChildren(new ActionHandler(handler.ReadEnd));
        }

        /// <summary>
        /// Accepts the cstate, embed and link attributes without storing them, reports any other
        /// attribute, then skips the element's content.
        /// </summary>
        internal void ReadBlipChildren(IAnchorValue reader)
        {
            BlipLinkReader handler = new BlipLinkReader();
            handler.Reader = reader;
            reader.ReadAttributes(new ActionHandler(handler.ReadLink));
            reader.SkipContent();
        }

        /// <summary>
        /// Callback holder for ReadBlipFill. Reader must be assigned before the handlers run.
        /// </summary>
        private sealed class BlipBodyHandler
        {
            public IAnchorValue Reader;

            internal void ReadElement()
            {
                Reader.AttributeName();
                Reader.UnknownAttribute();
            }

            internal void ReadEnd()
            {
                Reader.ElementName();
                Reader.UnknownElement();
            }
        }

        /// <summary>
        /// Attribute handler for ReadBlipChildren. It only checks names and keeps no values.
        /// </summary>
        private sealed class BlipLinkReader
        {
            public IAnchorValue Reader;

            internal void ReadLink()
            {
                string name = Reader.AttributeName();
                if (name != "cstate" && name != "embed" && name != "link")
                    Reader.UnknownAttribute();
            }
        }
    }

    internal class GradientFill : FillBase
    {
        /// <summary>
        /// The gradient's state. style starts as Linear (0) and rotateWithShape as true. fillToRect
        /// is written inside the path element and tileRect after it. The stops field is readonly,
        /// but its contents change freely and some constructors assign a caller's list to it.
        /// </summary>
        private FlipMode2 flip;
        private GradientStyle style;
        private float angle;
        private bool scaled;
        private GradientRect fillToRect;
        private GradientRect tileRect;
        private bool rotateWithShape = true;
        private readonly List<GradientStop> stops = new List<GradientStop>();

        /// <summary>
        /// Default gradient: three stops of theme Accent1 at positions 0, 0.5 and 1, with satMod
        /// 1.6. The same builder is reused, and its tint is set to 0.66, then 0.445, then 0.235 for
        /// the three stops. The angle is 90.
        /// </summary>
        internal GradientFill(FillTypes owner)
            : base(owner)
        {
            ThemeColor2.ThemeColorBuilder builder = new ThemeColor2.ThemeColorBuilder(SpreadsheetGear.Themes.ColorSchemeIndex.Accent1);
            builder.AddTransform(new ThemeColor2.ColorTransform(ThemeColor2.ColorTransform.TransformKind.Tint, 0.66f));
            builder.AddTransform(new ThemeColor2.ColorTransform(ThemeColor2.ColorTransform.TransformKind.SatMod, 1.6f));
            stops.Add(new GradientStop(0f, builder.ToValue()));
            builder.SetTransform(ThemeColor2.ColorTransform.TransformKind.Tint, 0.445f);
            stops.Add(new GradientStop(0.5f, builder.ToValue()));
            builder.SetTransform(ThemeColor2.ColorTransform.TransformKind.Tint, 0.235f);
            stops.Add(new GradientStop(1f, builder.ToValue()));
            angle = 90f;
        }

        /// <summary>
        /// Builds a two-stop gradient from any other fill: the source primary at 0 and secondary at
        /// 1, angle 90. The stop colors are taken from the source directly, not through
        /// ApplyTransformsFrom.
        /// </summary>
        internal GradientFill(FillTypes owner, FillBase source)
            : base(owner, source)
        {
            stops.Add(new GradientStop(0f, source.Primary()));
            stops.Add(new GradientStop(1f, source.Secondary()));
            angle = 90f;
        }

        /// <summary>
        /// Copies every setting and builds a new stop list. Each stop is recreated with
        /// ApplyTransformsFrom(color), so the copy never shares the source's list.
        /// </summary>
        internal GradientFill(FillTypes owner, GradientFill source, ThemeColor2 color)
            : base(owner, source, color)
        {
            angle = source.angle;
            fillToRect = source.fillToRect;
            stops = new List<GradientStop>(source.stops.Count);
            foreach (GradientStop stop in source.stops)
                stops.Add(new GradientStop(stop, color));
            rotateWithShape = source.rotateWithShape;
            scaled = source.scaled;
            style = source.style;
            flip = source.flip;
            tileRect = source.tileRect;
        }

        /// <summary>
        /// The caller's list becomes the stop list. flip, style and the rectangles keep their
        /// defaults.
        /// </summary>
        internal GradientFill(FillTypes owner, List<GradientStop> stops, float angle, bool scaled)
            : base(owner)
        {
            this.stops = stops;
            this.angle = angle;
            this.scaled = scaled;
            rotateWithShape = true;
        }

        /// <summary>
        /// The style decides which argument is used: Circle and Rect apply the variant's
        /// rectangles, Linear applies the angle, and Shape uses neither.
        /// </summary>
        internal GradientFill(FillTypes owner, GradientStyle style, GradientVariant variant, float angle, List<GradientStop> stops)
            : base(owner)
        {
            this.style = style;
            switch (style)
            {
                case GradientStyle.Circle:
                case GradientStyle.Rect:
                    RectPreset(variant);
                    break;
                case GradientStyle.Linear:
                    this.angle = angle;
                    break;
            }
            this.stops = stops;
        }

        /// <summary>
        /// Starts with an empty stop list, filled by the gs elements that ReadGradient finds.
        /// </summary>
        internal GradientFill(FillTypes owner, IAnchorValue reader)
            : base(owner)
        {
            ReadGradient(reader);
        }

        /// <summary>
        /// Compares every gradient setting, the base colors, and the stops element by element in
        /// order.
        /// </summary>
        public override bool Equals(object obj)
        {
            if ((object)this == obj)
                return true;
            if (obj == null || GetType() != obj.GetType())
                return false;
            GradientFill other = (GradientFill)obj;
            return base.Equals(other) &&
                flip == other.flip &&
                style == other.style &&
                angle == other.angle &&
                scaled == other.scaled &&
                rotateWithShape == other.rotateWithShape &&
                object.Equals(fillToRect, other.fillToRect) &&
                object.Equals(tileRect, other.tileRect) &&
                ArrayHelper.SequenceEquals<GradientStop>(stops, other.stops);
        }

        /// <summary>
        /// Addition binds tighter than XOR, so the middle term is flip + style + angle + count. For
        /// a Linear gradient with no flip, angle 90 and 2 stops, that term is 92. Only the first
        /// two stop colors are hashed, but every input also takes part in Equals, so equal fills
        /// hash equal.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode() ^
                (int)flip + (byte)style + (int)angle +
                stops.Count ^
                (stops.Count > 0 ? stops[0].Color().GetHashCode() : 0) ^
                (stops.Count > 1 ? stops[1].Color().GetHashCode() : 0);
        }

        /// <summary>
        /// A preset is reported only when both rectangles match the same preset pair. Anything
        /// else, including the Default pair and unset rectangles, gives Default.
        /// </summary>
        internal override GradientVariant RectPreset()
        {
            if (GradientRect.AreEqual(fillToRect, ToBottomRightFill) &&
                GradientRect.AreEqual(tileRect, ToBottomRightTile))
                return GradientVariant.ToBottomRight;
            if (GradientRect.AreEqual(fillToRect, ToBottomFill) &&
                GradientRect.AreEqual(tileRect, ToBottomTile))
                return GradientVariant.ToBottom;
            if (GradientRect.AreEqual(fillToRect, ToRightFill) &&
                GradientRect.AreEqual(tileRect, ToRightTile))
                return GradientVariant.ToRight;
            if (GradientRect.AreEqual(fillToRect, ToCenterFill) &&
                GradientRect.AreEqual(tileRect, ToCenterTile))
                return GradientVariant.ToCenter;
            return GradientVariant.Default;
        }

        /// <summary>
        /// Sets both rectangles from the variant's pair. Values outside the enum behave like
        /// Default.
        /// </summary>
        internal override void RectPreset(GradientVariant variant)
        {
            switch (variant)
            {
                case GradientVariant.ToBottomRight:
                    fillToRect = ToBottomRightFill;
                    tileRect = ToBottomRightTile;
                    return;
                case GradientVariant.ToBottom:
                    fillToRect = ToBottomFill;
                    tileRect = ToBottomTile;
                    return;
                case GradientVariant.ToRight:
                    fillToRect = ToRightFill;
                    tileRect = ToRightTile;
                    return;
                case GradientVariant.ToCenter:
                    fillToRect = ToCenterFill;
                    tileRect = ToCenterTile;
                    return;
                case GradientVariant.Default:
                default:
                    fillToRect = DefaultFill;
                    tileRect = DefaultTile;
                    return;
            }
        }

        /// <summary>
        /// Looks up the stop list among the known presets; Mixed is returned when nothing matches.
        /// </summary>
        internal override SpreadsheetGear.Shapes.PresetGradientType PresetType()
        {
            return GradientPresets.GetPresetType(stops);
        }

        /// <summary>
        /// Primary is the first stop and Secondary the last, so with one stop both name the same
        /// stop.
        /// </summary>
        internal override ThemeColor2 Primary()
        {
            return stops[0].Color();
        }

        /// <summary>
        /// GradientStop is immutable, so the stop is replaced with a new one at the same position.
        /// </summary>
        internal override void Primary(ThemeColor2 color)
        {
            stops[0] = new GradientStop(stops[0].Position(), color);
        }

        internal override ThemeColor2 Secondary()
        {
            return stops[stops.Count - 1].Color();
        }

        internal override void Secondary(ThemeColor2 color)
        {
            stops[stops.Count - 1] = new GradientStop(stops[stops.Count - 1].Position(), color);
        }

        internal override float Angle()
        {
            return angle;
        }

        internal override void Angle(float value)
        {
            angle = value;
        }

        internal override bool Scaled()
        {
            return scaled;
        }

        /// <summary>
        /// Reports the tile rectangle; fillToRect is not exposed here.
        /// </summary>
        internal override GradientRect FillRect()
        {
            return tileRect;
        }

        internal override List<GradientStop> Stops()
        {
            return stops;
        }

        /// <summary>
        /// With exactly two stops, the result is OneColor when the last stop is a shaded variant of
        /// the first and TwoColors otherwise. Any other count gives PresetColors when the stops
        /// match a preset and MultiColor otherwise.
        /// </summary>
        internal override SpreadsheetGear.Shapes.GradientColorType ColorType()
        {
            if (stops.Count == 2)
            {
                if (!stops[1].Color().IsShadedVariantOf(stops[0].Color()))
                    return SpreadsheetGear.Shapes.GradientColorType.TwoColors;
                return SpreadsheetGear.Shapes.GradientColorType.OneColor;
            }
            if (GradientPresets.GetPresetType(stops) != SpreadsheetGear.Shapes.PresetGradientType.Mixed)
                return SpreadsheetGear.Shapes.GradientColorType.PresetColors;
            return SpreadsheetGear.Shapes.GradientColorType.MultiColor;
        }

        /// <summary>
        /// Linear gradients map only whole-degree angles. An angle of 180 or more loses 180 and
        /// gains Rotated180, then must be 0, 45, 90 or 135. For example, 225 gives Rotated180 |
        /// Angle45, while 30, 90.5 or 400 give Unspecified. Rect gradients report Blend combined
        /// with the preset's value, or Shape for Default. Circle and Shape styles give Unspecified.
        /// </summary>
        internal override GradientDirection GetDirection()
        {
            if (style == GradientStyle.Linear)
            {
                int degrees = (int)angle;
                // The cast truncates, so this comparison is what rejects fractional angles such as
                // 45.5.
                if (degrees == angle)
                {
                    GradientDirection direction = 0;
                    if (degrees >= 180)
                    {
                        degrees -= 180;
                        direction |= GradientDirection.Rotated180;
                    }
                    switch (degrees)
                    {
                        case 0:
                            return direction | GradientDirection.Angle0;
                        case 45:
                            return direction | GradientDirection.Angle45;
                        case 90:
                            return direction | GradientDirection.Angle90;
                        case 135:
                            return direction | GradientDirection.Angle135;
                    }
                }
            }
            else if (style == GradientStyle.Rect)
            {
                GradientVariant variant = RectPreset();
                if (variant != GradientVariant.Default)
                    return GradientDirection.Blend | (GradientDirection)variant;
                return GradientDirection.Shape;
            }
            return GradientDirection.Unspecified;
        }

        internal override FlipMode2 Flip()
        {
            return flip;
        }

        internal override GradientStyle Path()
        {
            return style;
        }

        /// <summary>
        /// Setting the current style does nothing. Any real change resets the geometry: Linear gets
        /// the Default rectangles and angle 90, Circle and Rect get ToBottomRight and angle 0, and
        /// Shape gets Default and angle 0.
        /// </summary>
        internal override void Path(GradientStyle value)
        {
            if (value == style)
                return;
            style = value;
            switch (style)
            {
                case GradientStyle.Linear:
                    RectPreset(GradientVariant.Default);
                    angle = 90f;
                    return;
                case GradientStyle.Circle:
                case GradientStyle.Rect:
                    RectPreset(GradientVariant.ToBottomRight);
                    angle = 0f;
                    return;
                case GradientStyle.Shape:
                    RectPreset(GradientVariant.Default);
                    angle = 0f;
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Maps the style to a type code. Linear gives Value7 when scaled and Value4 otherwise, and
        /// stores the angle as (450 - angle) % 360, so 90 is stored as 0 and 0 as 90. Circle is
        /// written as Value6, the same code as Shape, so it reads back as Shape.
        /// </summary>
        internal override void WriteXlsFill(GradientStopHelpers.Item table, ThemeColor2 color)
        {
            DrawingContainer.ShapeTypeCode type = DrawingContainer.ShapeTypeCode.Value0;
            switch (style)
            {
                case GradientStyle.Linear:
                    type = scaled ? DrawingContainer.ShapeTypeCode.Value7 : DrawingContainer.ShapeTypeCode.Value4;
                    table.SetValue(GradientStopHelpers.PropertyId.FillAngle,
                        GradientStopHelpers.StopPosition.ToRaw(GradientStopHelpers.StopPosition.FromSingle((450f - angle) % 360f)));
                    break;
                case GradientStyle.Shape:
                    type = DrawingContainer.ShapeTypeCode.Value6;
                    break;
                case GradientStyle.Rect:
                    type = DrawingContainer.ShapeTypeCode.Value5;
                    break;
                case GradientStyle.Circle:
                    Log2.Warn("Circle gradient will not be converted to xls format");
                    type = DrawingContainer.ShapeTypeCode.Value6;
                    break;
            }
            table.SetValue(GradientStopHelpers.PropertyId.FillType, (uint)(int)type);
            // The first and last stops go into the Fill and FillBack colors. With more than two
            // stops the full list, with positions, is also written as FillShadeColors. FillFocus
            // is always 100.
            if (stops.Count > 0)
            {
                table.SetColor(table.Palette(), GradientStopHelpers.BiffColorRole.Fill, stops[0].Color(), color);
                table.SetColor(table.Palette(), GradientStopHelpers.BiffColorRole.FillBack, stops[stops.Count - 1].Color(), color);
                if (stops.Count > 2)
                {
                    GradientStopHelpers.BiffList list = new GradientStopHelpers.BiffList(stops.Count);
                    GradientStopHelpers.BiffIterator item = new GradientStopHelpers.BiffIterator();
                    foreach (GradientStop stop in stops)
                        list.Add(item.Set(new GradientStopHelpers.BiffArgs(table.Palette().ColorContext(), stop.Color(), color), stop.Position()));
                    table.Set(new GradientStopHelpers(GradientStopHelpers.PropertyId.FillShadeColors, list.ToData()));
                }
            }
            table.SetValue(GradientStopHelpers.PropertyId.FillFocus, 100u);
            table.SetFlag(GradientStopHelpers.BiffFlag.RotateWithShape, rotateWithShape);
            // The fill-to rectangle is written only when set. After a read, a scaled linear
            // gradient comes back with it empty.
            if (!fillToRect.IsEmpty())
            {
                table.SetValue(GradientStopHelpers.PropertyId.FillToLeft,
                    GradientStopHelpers.StopPosition.ToRaw(GradientStopHelpers.StopPosition.FromSingle(fillToRect.Left)));
                table.SetValue(GradientStopHelpers.PropertyId.FillToTop,
                    GradientStopHelpers.StopPosition.ToRaw(GradientStopHelpers.StopPosition.FromSingle(fillToRect.Top)));
                table.SetValue(GradientStopHelpers.PropertyId.FillToRight,
                    GradientStopHelpers.StopPosition.ToRaw(GradientStopHelpers.StopPosition.FromSingle(fillToRect.Right)));
                table.SetValue(GradientStopHelpers.PropertyId.FillToBottom,
                    GradientStopHelpers.StopPosition.ToRaw(GradientStopHelpers.StopPosition.FromSingle(fillToRect.Bottom)));
            }
        }

        /// <summary>
        /// Accepts Value4 and Value7 as linear (Value7 also scaled), Value6 as Shape and Value5 as
        /// Rect. Any other code returns false before anything else changes except scaled, and the
        /// caller then falls back to a solid fill.
        /// </summary>
        internal override bool ReadXlsFill(DrawingContainer.ShapeTypeCode type, GradientStopHelpers.Item table)
        {
            scaled = false;
            switch (type)
            {
                case DrawingContainer.ShapeTypeCode.Value7:
                    scaled = true;
                    style = GradientStyle.Linear;
                    break;
                case DrawingContainer.ShapeTypeCode.Value4:
                    style = GradientStyle.Linear;
                    break;
                case DrawingContainer.ShapeTypeCode.Value6:
                    style = GradientStyle.Shape;
                    break;
                case DrawingContainer.ShapeTypeCode.Value5:
                    style = GradientStyle.Rect;
                    break;
                default:
                    return false;
            }
            float fillAngle = ReadSingle(table, GradientStopHelpers.PropertyId.FillAngle);
            // Inverts the write formula. A stored 0 gives (450 - 0) % 360 = 90. A negative value
            // such as -90 gives (90 + 270) % 360 = 0.
            if (fillAngle < 0f)
                angle = (-fillAngle + 270f) % 360f;
            else
                angle = (450f - fillAngle % 360f) % 360f;
            // A focus outside -100 to 100 is treated as 0.
            int focus = table.GetProperty(GradientStopHelpers.PropertyId.FillFocus).IntValue();
            if (focus < -100 || focus > 100)
                focus = 0;
            stops.Clear();
            GradientStopHelpers shadeColors = table.Find(GradientStopHelpers.PropertyId.FillShadeColors);
            if (shadeColors != null && shadeColors.HasData())
            {
                GradientStopHelpers.BiffCursor cursor = shadeColors.GetCursor();
                GradientStopHelpers.BiffIterator item = new GradientStopHelpers.BiffIterator();
                while (cursor.MoveNext(item))
                    stops.Add(new GradientStop(item.Position(), item.ColorValue().Resolve(table, table.Palette())));
            }
            // With shade colors, opacity runs linearly from FillBackOpacity at the first stop to
            // FillOpacity at the last. For example, with back 0.5, front 1 and stops at 0, 0.5 and
            // 1, the alphas are 0.5, 0.75 and 1. An alpha of exactly 1 leaves the stop unchanged.
            int count = stops.Count;
            if (count > 0)
            {
                float backOpacity = ReadSingle(table, GradientStopHelpers.PropertyId.FillBackOpacity);
                float opacitySpan = ReadSingle(table, GradientStopHelpers.PropertyId.FillOpacity) - backOpacity;
                float firstPosition = stops[0].Position();
                float positionSpan = stops[count - 1].Position() - firstPosition;
                for (int i = 0; i < stops.Count; i++)
                {
                    GradientStop stop = stops[i];
                    float alpha = backOpacity + opacitySpan * (stop.Position() - firstPosition) / positionSpan;
                    if (alpha != 1f)
                    {
                        ThemeColor2.ThemeColorBuilder builder = ThemeColor2.ThemeColorBuilder.FromValue(stop.Color());
                        builder.AddTransform(new ThemeColor2.ColorTransform(ThemeColor2.ColorTransform.TransformKind.Alpha, alpha));
                        stops[i] = new GradientStop(stop.Position(), builder.ToValue());
                    }
                }
            }
            else
            {
                ThemeColor2 first = table.GetColor(table.Palette(), GradientStopHelpers.BiffColorRole.Fill);
                ThemeColor2 second = table.GetColor(table.Palette(), GradientStopHelpers.BiffColorRole.FillBack);
                // The conditional binds as angle == 90 ? focus < 0 : (focus > 0 && focus < 100),
                // so Fill and FillBack are swapped for a negative focus at 90 degrees, or for a
                // focus strictly between 0 and 100 at other angles.
                if (angle == 90f ? focus < 0 : focus > 0 && focus < 100)
                {
                    ThemeColor2 swap = first;
                    first = second;
                    second = swap;
                }
                // A negative focus is shifted up by 100, then the stops are laid out around it.
                // For example, focus 50 gives first at 0, second at 0.5 and first again at 1.
                // Focus 100, which WriteXlsFill always stores, gives first at 0 and second at 1.
                // Focus 0 gives second at 0 and first at 1.
                if (focus < 0)
                    focus += 100;
                if (focus > 0)
                    stops.Add(new GradientStop(0f, first));
                stops.Add(new GradientStop(focus / 100f, second));
                if (focus < 100)
                    stops.Add(new GradientStop(1f, first));
            }
            scaled = type == DrawingContainer.ShapeTypeCode.Value7;
            rotateWithShape = table.GetFlag(GradientStopHelpers.BiffFlag.RotateWithShape);
            // A scaled linear gradient gets an empty fill-to rectangle. Otherwise the four values
            // are read, and the tile rectangle is set only when they match a known preset pair; if
            // not, the tile rectangle keeps its previous value.
            if (type == DrawingContainer.ShapeTypeCode.Value7)
            {
                fillToRect = default(GradientRect);
            }
            else
            {
                fillToRect = new GradientRect(
                    ReadSingle(table, GradientStopHelpers.PropertyId.FillToLeft),
                    ReadSingle(table, GradientStopHelpers.PropertyId.FillToTop),
                    ReadSingle(table, GradientStopHelpers.PropertyId.FillToRight),
                    ReadSingle(table, GradientStopHelpers.PropertyId.FillToBottom));
                if (GradientRect.AreEqual(fillToRect, ToBottomRightFill))
                    tileRect = ToBottomRightTile;
                else if (GradientRect.AreEqual(fillToRect, ToBottomFill))
                    tileRect = ToBottomTile;
                else if (GradientRect.AreEqual(fillToRect, ToRightFill))
                    tileRect = ToRightTile;
                else if (GradientRect.AreEqual(fillToRect, ToCenterFill))
                    tileRect = ToCenterTile;
                else if (GradientRect.AreEqual(fillToRect, DefaultFill))
                    tileRect = DefaultTile;
            }
            return true;
        }

        /// <summary>
        /// Converts the property's raw value to a StopPosition, then to a float.
        /// </summary>
        private static float ReadSingle(GradientStopHelpers.Item table, GradientStopHelpers.PropertyId id)
        {
            return GradientStopHelpers.StopPosition.ToSingle(GradientStopHelpers.StopPosition.FromRaw(table.GetProperty(id).RawValue()));
        }

        internal override FillBase ToGradientFill()
        {
            return this;
        }

        /// <summary>
        /// Attributes are handled before children. Stops from gsLst are appended to the current
        /// list.
        /// </summary>
        internal void ReadGradient(IAnchorValue reader)
        {
            GradientReader handler = new GradientReader();
            handler.Owner = this;
            handler.Reader = reader;
            reader.ReadAttributes(new ActionHandler(handler.ReadAttributes));
            reader.ReadChildren(new ActionHandler(handler.ReadChildren));
        }

        /// <summary>
        /// Attributes come first, then gsLst, then lin or path, then tileRect, following the
        /// gradFill element order. flip is left out when None, and tileRect when empty.
        /// </summary>
        internal void WriteGradient(PartWriter writer)
        {
            writer.WriteAttribute("rotWithShape", rotateWithShape);
            if (flip != FlipMode2.None)
                writer.WriteAttribute("flip", FillTypes.FlipName(flip));
            writer.WriteStart("a", "gsLst");
            for (int i = 0; i < stops.Count; i++)
                stops[i].WriteStop(writer);
            writer.WriteEnd();
            if (style == GradientStyle.Linear)
            {
                writer.WriteStart("a", "lin");
                WriteLinear(writer);
            }
            else
            {
                writer.WriteStart("a", "path");
                WritePath(writer);
            }
            writer.WriteEnd();
            if (!tileRect.IsEmpty())
            {
                writer.WriteStart("a", "tileRect");
                writer.WriteRect(tileRect);
                writer.WriteEnd();
            }
        }

        /// <summary>
        /// Every gs child is appended in document order. Any other child is reported as unknown.
        /// </summary>
        internal void ReadStops(IAnchorValue reader)
        {
            StopReader handler = new StopReader();
            handler.Owner = this;
            handler.Reader = reader;
            reader.ReadElements(new ActionHandler(handler.ReadStop));
        }

        /// <summary>
        /// Handles the lin element: it forces Linear style, then reads the ang and scaled
        /// attributes. The element has no content to read.
        /// </summary>
        internal void ReadPath(IAnchorValue reader)
        {
            LinearReader handler = new LinearReader();
            handler.Owner = this;
            handler.Reader = reader;
            style = GradientStyle.Linear;
            reader.ReadAttributes(new ActionHandler(handler.ReadAttributes));
            reader.EndElement();
        }

        internal void WriteLinear(PartWriter writer)
        {
            writer.WriteAngle("ang", angle);
            writer.WriteAttribute("scaled", scaled);
        }

        /// <summary>
        /// Handles the path element: the path attribute sets the style, and a fillToRect child sets
        /// fillToRect.
        /// </summary>
        internal void ReadFillToRect(IAnchorValue reader)
        {
            PathReader handler = new PathReader();
            handler.Owner = this;
            handler.Reader = reader;
            reader.ReadAttributes(new ActionHandler(handler.ReadPathAttribute));
            reader.ReadChildren(new ActionHandler(handler.ReadFillRect));
        }

        internal void WritePath(PartWriter writer)
        {
            writer.WriteAttribute("path", PathName(style));
            if (!fillToRect.IsEmpty())
            {
                writer.WriteStart("a", "fillToRect");
                writer.WriteRect(fillToRect);
                writer.WriteEnd();
            }
        }

        /// <summary>
        /// Anything other than "rect" or "shape", including "circle", gives Circle.
        /// </summary>
        private static GradientStyle ParsePath(string value)
        {
            switch (value)
            {
                case "rect":
                    return GradientStyle.Rect;
                case "shape":
                    return GradientStyle.Shape;
                default:
                    return GradientStyle.Circle;
            }
        }

        /// <summary>
        /// Linear would map to "shape", but WriteGradient calls this only for non-linear styles.
        /// </summary>
        private static string PathName(GradientStyle value)
        {
            switch (value)
            {
                case GradientStyle.Circle:
                    return "circle";
                case GradientStyle.Rect:
                    return "rect";
                default:
                    return "shape";
            }
        }

        internal override StopListKind Kind()
        {
            return StopListKind.Gradient;
        }

        internal override FillBase WithColor(FillTypes owner, ThemeColor2 color)
        {
            return new GradientFill(owner, this, color);
        }

        internal override void WriteXml(PartWriter writer)
        {
            writer.WriteStart("a", "gradFill");
            WriteGradient(writer);
            writer.WriteEnd();
        }

        /// <summary>
        /// Preset rectangle pairs. A fill rectangle and its tile rectangle always go together:
        /// RectPreset compares against and assigns both, and ReadXlsFill recovers the tile
        /// rectangle from the fill rectangle.
        /// </summary>
        private static readonly GradientRect ToBottomRightFill = new GradientRect(1f, 1f, 1f, 1f);
        private static readonly GradientRect ToBottomRightTile = new GradientRect(0f, 0f, 2f, 2f);
        private static readonly GradientRect ToBottomFill = new GradientRect(0f, 1f, 0f, 1f);
        private static readonly GradientRect ToBottomTile = new GradientRect(-1f, 0f, 1f, 2f);
        private static readonly GradientRect ToRightFill = new GradientRect(1f, 0f, 1f, 0f);
        private static readonly GradientRect ToRightTile = new GradientRect(0f, -1f, 2f, 1f);
        private static readonly GradientRect ToCenterFill = new GradientRect(0f, 0f, 0f, 0f);
        private static readonly GradientRect ToCenterTile = new GradientRect(-1f, -1f, 1f, 1f);
        private static readonly GradientRect DefaultFill = new GradientRect(0.5f, 0.5f, 0.5f, 0.5f);
        private static readonly GradientRect DefaultTile = new GradientRect(0f, 0f, 1f, 1f);

        /// <summary>
        /// Dispatches gradFill attributes and children to the owner's fields and readers; anything
        /// unrecognised is reported.
        /// </summary>
        private sealed class GradientReader
        {
            public IAnchorValue Reader;
            public GradientFill Owner;

            /// <summary>
            /// flip goes through ParseFlip, so an unknown value becomes None rather than an error.
            /// </summary>
            internal void ReadAttributes()
            {
                switch (Reader.AttributeName())
                {
                    case "flip":
                        Owner.flip = FillTypes.ParseFlip(Reader.Current().Value);
                        return;
                    case "rotWithShape":
                        Owner.rotateWithShape = Reader.ReadBool();
                        return;
                    default:
                        Reader.UnknownAttribute();
                        return;
                }
            }

            internal void ReadChildren()
            {
                switch (Reader.ElementName())
                {
                    case "gsLst":
                        Owner.ReadStops(Reader);
                        return;
                    case "lin":
                        Owner.ReadPath(Reader);
                        return;
                    case "path":
                        Owner.ReadFillToRect(Reader);
                        return;
                    case "tileRect":
                        Owner.tileRect = Reader.ReadRect();
                        return;
                    default:
                        Reader.UnknownElement();
                        return;
                }
            }
        }

        /// <summary>
        /// Handler for the children of gsLst: gs elements become stops, and anything else is
        /// reported.
        /// </summary>
        private sealed class StopReader
        {
            public IAnchorValue Reader;
            public GradientFill Owner;

            internal void ReadStop()
            {
                if (Reader.ElementName() == "gs")
                {
                    Owner.stops.Add(new GradientStop(Reader));
                    return;
                }
                Reader.UnknownElement();
            }
        }

        /// <summary>
        /// Handler for lin attributes. ang is read as an angle and narrowed to float.
        /// </summary>
        private sealed class LinearReader
        {
            public IAnchorValue Reader;
            public GradientFill Owner;

            internal void ReadAttributes()
            {
                switch (Reader.AttributeName())
                {
                    case "ang":
                        Owner.angle = (float)Reader.ReadAngle();
                        return;
                    case "scaled":
                        Owner.scaled = Reader.ReadBool();
                        return;
                    default:
                        Reader.UnknownAttribute();
                        return;
                }
            }
        }

        /// <summary>
        /// Handlers for the path element's path attribute and its fillToRect child.
        /// </summary>
        private sealed class PathReader
        {
            public IAnchorValue Reader;
            public GradientFill Owner;

            internal void ReadPathAttribute()
            {
                if (Reader.AttributeName() == "path")
                {
                    Owner.style = ParsePath(Reader.Current().Value);
                    return;
                }
                Reader.UnknownAttribute();
            }

            internal void ReadFillRect()
            {
                if (Reader.ElementName() == "fillToRect")
                {
                    Owner.fillToRect = Reader.ReadRect();
                    return;
                }
                Reader.UnknownElement();
            }
        }
    }

    /// <summary>
    /// An immutable position and color pair. Changing a stop means replacing it in the list with a
    /// new instance.
    /// </summary>
    internal class GradientStop
    {
        private readonly ThemeColor2 color;
        private readonly float position;

        internal GradientStop(float position, ThemeColor2 color)
        {
            this.position = position;
            this.color = color;
        }

        /// <summary>
        /// Keeps the source's position and passes its color through ApplyTransformsFrom(color).
        /// </summary>
        internal GradientStop(GradientStop source, ThemeColor2 color)
        {
            position = source.position;
            this.color = source.color.ApplyTransformsFrom(color);
        }

        /// <summary>
        /// A transparency of 0 leaves the color unchanged. The double position is narrowed to
        /// float.
        /// </summary>
        internal static GradientStop Create(double position, ThemeColor2 color, double transparency)
        {
            if (transparency != 0d)
                color = color.WithTransparency(transparency);
            return new GradientStop((float)position, color);
        }

        /// <summary>
        /// Positions are compared exactly as floats, and colors with their own Equals.
        /// </summary>
        public override bool Equals(object obj)
        {
            if ((object)this == obj)
                return true;
            if (obj == null || GetType() != obj.GetType())
                return false;
            GradientStop other = (GradientStop)obj;
            return position == other.position && color.Equals(other.color);
        }

        /// <summary>
        /// The position is scaled by 100 and truncated, so 0.5 and 0.504 both contribute 50. Equal
        /// stops still hash equal.
        /// </summary>
        public override int GetHashCode()
        {
            return (int)(position * 100d) ^ color.GetHashCode();
        }

        /// <summary>
        /// The position defaults to 0 when the pos attribute is absent. The color is then read from
        /// the element's content.
        /// </summary>
        internal GradientStop(IAnchorValue reader)
        {
            StopContext context = new StopContext();
            context.Reader = reader;
            StopPositionReader positionReader = new StopPositionReader();
            positionReader.Context = context;
            positionReader.Position = 0f;
            reader.ReadAttributes(new ActionHandler(positionReader.ReadPosition));
            position = positionReader.Position;
            color = ThemeColor2.ColorXmlWriter.ReadColor(reader, false);
        }

        internal ThemeColor2 Color()
        {
            return color;
        }

        internal float Position()
        {
            return position;
        }

        /// <summary>
        /// Writes a gs element with pos as a percentage, followed by the color.
        /// </summary>
        internal void WriteStop(PartWriter writer)
        {
            writer.WriteStart("a", "gs");
            writer.WritePercent("pos", position);
            ThemeColor2.ColorXmlWriter.WriteColor(color, writer);
            writer.WriteEnd();
        }

        /// <summary>
        /// Holds the reader for the position handler.
        /// </summary>
        private sealed class StopContext
        {
            public IAnchorValue Reader;
        }

        /// <summary>
        /// Keeps the last pos value read. Other attributes are reported as unknown.
        /// </summary>
        private sealed class StopPositionReader
        {
            public float Position;
            public StopContext Context;

            internal void ReadPosition()
            {
                if (Context.Reader.AttributeName() == "pos")
                {
                    Position = Context.Reader.ReadPercent();
                    return;
                }
                Context.Reader.UnknownAttribute();
            }
        }
    }

    /// <summary>
    /// A fill that takes its look from the enclosing group. It stores only the inherited colors and
    /// has no settings of its own.
    /// </summary>
    internal class GroupFill : FillBase
    {
        internal GroupFill(FillTypes owner)
            : base(owner)
        {
        }

        internal GroupFill(FillTypes owner, GroupFill source, ThemeColor2 color)
            : base(owner, source, color)
        {
        }

        /// <summary>
        /// Skips the element when it has attributes or content, so neither is read.
        /// </summary>
        internal GroupFill(FillTypes owner, IAnchorValue reader)
            : base(owner)
        {
            if (reader.Current().AttributeCount != 0 || !reader.Current().IsEmptyElement)
                reader.Skip();
        }

        internal override StopListKind Kind()
        {
            return StopListKind.Group;
        }

        internal override FillBase WithColor(FillTypes owner, ThemeColor2 color)
        {
            return new GroupFill(owner, this, color);
        }

        /// <summary>
        /// Always written as an empty grpFill element.
        /// </summary>
        internal override void WriteXml(PartWriter writer)
        {
            writer.WriteStart("a", "grpFill");
            writer.WriteEnd();
        }

        /// <summary>
        /// The binary table has no group kind here, so the fill is written as a solid fill of its
        /// own primary color.
        /// </summary>
        internal override void WriteXlsFill(GradientStopHelpers.Item table, ThemeColor2 color)
        {
            new SolidFill(owner, this).WriteXlsFill(table, color);
        }

        /// <summary>
        /// Returns false so that a caller falls back to another reader.
        /// </summary>
        internal override bool ReadXlsFill(DrawingContainer.ShapeTypeCode type, GradientStopHelpers.Item table)
        {
            return false;
        }
    }

    /// <summary>
    /// Marks the absence of a fill, while still carrying primary and secondary colors for a later
    /// conversion.
    /// </summary>
    internal class NoFill : FillBase
    {
        internal NoFill(FillTypes owner)
            : base(owner)
        {
        }

        internal NoFill(FillTypes owner, FillBase source)
            : base(owner, source)
        {
        }

        internal NoFill(FillTypes owner, FillBase source, ThemeColor2 color)
            : base(owner, source, color)
        {
        }

        /// <summary>
        /// Attributes are reported as unexpected and any content is skipped, so nothing from the
        /// element is kept.
        /// </summary>
        internal NoFill(FillTypes owner, IAnchorValue reader)
            : base(owner)
        {
            if (reader.Current().AttributeCount != 0)
                reader.UnexpectedAttributes();
            if (!reader.Current().IsEmptyElement)
                reader.Skip();
        }

        internal override StopListKind Kind()
        {
            return StopListKind.NoFill;
        }

        internal override FillBase WithColor(FillTypes owner, ThemeColor2 color)
        {
            return new NoFill(owner, this, color);
        }

        internal override void WriteXml(PartWriter writer)
        {
            writer.WriteStart("a", "noFill");
            writer.WriteEnd();
        }

        /// <summary>
        /// Only clears the Filled flag and writes no color properties.
        /// </summary>
        internal override void WriteXlsFill(GradientStopHelpers.Item table, ThemeColor2 color)
        {
            table.SetFlag(GradientStopHelpers.BiffFlag.Filled, false);
        }

        /// <summary>
        /// There is nothing to read, so every type code is accepted.
        /// </summary>
        internal override bool ReadXlsFill(DrawingContainer.ShapeTypeCode type, GradientStopHelpers.Item table)
        {
            return true;
        }
    }

    internal partial class PatternFill : FillBase
    {
        /// <summary>
        /// The hatch style. It stays at the enum's default value when the fill is converted from
        /// another kind or no prst attribute is read.
        /// </summary>
        private HatchCode pattern;

        internal PatternFill(FillTypes owner)
            : base(owner)
        {
        }

        /// <summary>
        /// The foreground is stored as primary and the background as secondary.
        /// </summary>
        internal PatternFill(FillTypes owner, ThemeColor2 foreground, ThemeColor2 background, HatchCode pattern)
            : base(owner, foreground, background)
        {
            this.pattern = pattern;
        }

        internal PatternFill(FillTypes owner, PatternFill source, ThemeColor2 color)
            : base(owner, source, color)
        {
            pattern = source.pattern;
        }

        internal PatternFill(FillTypes owner, FillBase source)
            : base(owner, source)
        {
        }

        /// <summary>
        /// The primary is reset to the default before reading the prst attribute and the fgClr and
        /// bgClr children. An empty color element leaves the default in place.
        /// </summary>
        internal PatternFill(FillTypes owner, IAnchorValue reader)
            : base(owner)
        {
            PatternReader handler = new PatternReader();
            handler.Reader = reader;
            handler.Owner = this;
            Primary(DefaultPrimary);
            reader.ReadAttributes(new ActionHandler(handler.ReadPrst));
            reader.ReadChildren(new ActionHandler(handler.ReadColors));
        }

        public override bool Equals(object obj)
        {
            if ((object)this == obj)
                return true;
            if (obj == null || GetType() != obj.GetType())
                return false;
            PatternFill other = (PatternFill)obj;
            // Pattern fills must also share the same hatch style to be equal.
            return base.Equals(other) && pattern == other.pattern;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode() ^ (int)pattern;
        }

        internal override StopListKind Kind()
        {
            return StopListKind.Pattern;
        }

        internal override FillBase WithColor(FillTypes owner, ThemeColor2 color)
        {
            return new PatternFill(owner, this, color);
        }

        /// <summary>
        /// The foreground is always written. The bgClr element is written only when a background
        /// color exists.
        /// </summary>
        internal override void WriteXml(PartWriter writer)
        {
            writer.WriteStart("a", "pattFill");
            writer.WriteAttribute("prst", PatternName(pattern));
            writer.WriteStart("a", "fgClr");
            ThemeColor2.ColorXmlWriter.WriteColor(Primary(), writer);
            writer.WriteEnd();
            if (Secondary() != null)
            {
                writer.WriteStart("a", "bgClr");
                ThemeColor2.ColorXmlWriter.WriteColor(Secondary(), writer);
                writer.WriteEnd();
            }
            writer.WriteEnd();
        }

        internal override void WriteXlsFill(GradientStopHelpers.Item table, ThemeColor2 color)
        {
            // Only the foreground survives: the binary output is a solid fill of the primary, with
            // no pattern or background.
            new SolidFill(owner, this).WriteXlsFill(table, color);
        }

        /// <summary>
        /// As written: the foreground colour is read back as a solid fill's colour.
        /// </summary>
        internal override bool ReadXlsFill(DrawingContainer.ShapeTypeCode type, GradientStopHelpers.Item table)
        {
            SolidFill solid = new SolidFill(owner);
            bool read = solid.ReadXlsFill(type, table);
            Primary(solid.Primary());
            return read;
        }

        internal override FillBase ToPatternFill()
        {
            return this;
        }

        /// <summary>
        /// An unrecognised prst value skips the reader and yields Percent90.
        /// </summary>
        private static HatchCode ParsePattern(IAnchorValue reader, string value)
        {
            switch (value)
            {
                case "pct5": return HatchCode.Percent5;
                case "pct10": return HatchCode.Percent10;
                case "pct20": return HatchCode.Percent20;
                case "pct25": return HatchCode.Percent25;
                case "pct30": return HatchCode.Percent30;
                case "pct40": return HatchCode.Percent40;
                case "pct50": return HatchCode.Percent50;
                case "pct60": return HatchCode.Percent60;
                case "pct70": return HatchCode.Percent70;
                case "pct75": return HatchCode.Percent75;
                case "pct80": return HatchCode.Percent80;
                case "pct90": return HatchCode.Percent90;
                case "horz": return HatchCode.Horizontal;
                case "vert": return HatchCode.Vertical;
                case "ltHorz": return HatchCode.LightHorizontal;
                case "ltVert": return HatchCode.LightVertical;
                case "dkHorz": return HatchCode.DarkHorizontal;
                case "dkVert": return HatchCode.DarkVertical;
                case "narHorz": return HatchCode.NarrowHorizontal;
                case "narVert": return HatchCode.NarrowVertical;
                case "dashHorz": return HatchCode.DashedHorizontal;
                case "dashVert": return HatchCode.DashedVertical;
                case "cross": return HatchCode.Cross;
                case "dnDiag": return HatchCode.DownwardDiagonal;
                case "upDiag": return HatchCode.UpwardDiagonal;
                case "ltDnDiag": return HatchCode.LightDownwardDiagonal;
                case "ltUpDiag": return HatchCode.LightUpwardDiagonal;
                case "dkDnDiag": return HatchCode.DarkDownwardDiagonal;
                case "dkUpDiag": return HatchCode.DarkUpwardDiagonal;
                case "wdDnDiag": return HatchCode.WideDownwardDiagonal;
                case "wdUpDiag": return HatchCode.WideUpwardDiagonal;
                case "dashDnDiag": return HatchCode.DashedDownwardDiagonal;
                case "dashUpDiag": return HatchCode.DashedUpwardDiagonal;
                case "diagCross": return HatchCode.DiagonalCross;
                case "smCheck": return HatchCode.SmallCheckerBoard;
                case "lgCheck": return HatchCode.LargeCheckerBoard;
                case "smGrid": return HatchCode.SmallGrid;
                case "lgGrid": return HatchCode.LargeGrid;
                case "dotGrid": return HatchCode.DottedGrid;
                case "smConfetti": return HatchCode.SmallConfetti;
                case "lgConfetti": return HatchCode.LargeConfetti;
                case "horzBrick": return HatchCode.HorizontalBrick;
                case "diagBrick": return HatchCode.DiagonalBrick;
                case "solidDmnd": return HatchCode.SolidDiamond;
                case "openDmnd": return HatchCode.OutlinedDiamond;
                case "dotDmnd": return HatchCode.DottedDiamond;
                case "plaid": return HatchCode.Plaid;
                case "sphere": return HatchCode.Sphere;
                case "weave": return HatchCode.Weave;
                case "divot": return HatchCode.Divot;
                case "shingle": return HatchCode.Shingle;
                case "wave": return HatchCode.Wave;
                case "trellis": return HatchCode.Trellis;
                case "zigZag": return HatchCode.ZigZag;
                default:
                    reader.Skip();
                    return HatchCode.Percent90;
            }
        }

        /// <summary>
        /// A value outside the listed ones is written as "trellis".
        /// </summary>
        private static string PatternName(HatchCode value)
        {
            switch (value)
            {
                case HatchCode.Percent5: return "pct5";
                case HatchCode.Percent10: return "pct10";
                case HatchCode.Percent20: return "pct20";
                case HatchCode.Percent25: return "pct25";
                case HatchCode.Percent30: return "pct30";
                case HatchCode.Percent40: return "pct40";
                case HatchCode.Percent50: return "pct50";
                case HatchCode.Percent60: return "pct60";
                case HatchCode.Percent70: return "pct70";
                case HatchCode.Percent75: return "pct75";
                case HatchCode.Percent80: return "pct80";
                case HatchCode.Percent90: return "pct90";
                case HatchCode.Horizontal: return "horz";
                case HatchCode.Vertical: return "vert";
                case HatchCode.LightHorizontal: return "ltHorz";
                case HatchCode.LightVertical: return "ltVert";
                case HatchCode.DarkHorizontal: return "dkHorz";
                case HatchCode.DarkVertical: return "dkVert";
                case HatchCode.NarrowHorizontal: return "narHorz";
                case HatchCode.NarrowVertical: return "narVert";
                case HatchCode.DashedHorizontal: return "dashHorz";
                case HatchCode.DashedVertical: return "dashVert";
                case HatchCode.Cross: return "cross";
                case HatchCode.DownwardDiagonal: return "dnDiag";
                case HatchCode.UpwardDiagonal: return "upDiag";
                case HatchCode.LightDownwardDiagonal: return "ltDnDiag";
                case HatchCode.LightUpwardDiagonal: return "ltUpDiag";
                case HatchCode.DarkDownwardDiagonal: return "dkDnDiag";
                case HatchCode.DarkUpwardDiagonal: return "dkUpDiag";
                case HatchCode.WideDownwardDiagonal: return "wdDnDiag";
                case HatchCode.WideUpwardDiagonal: return "wdUpDiag";
                case HatchCode.DashedDownwardDiagonal: return "dashDnDiag";
                case HatchCode.DashedUpwardDiagonal: return "dashUpDiag";
                case HatchCode.DiagonalCross: return "diagCross";
                case HatchCode.SmallCheckerBoard: return "smCheck";
                case HatchCode.LargeCheckerBoard: return "lgCheck";
                case HatchCode.SmallGrid: return "smGrid";
                case HatchCode.LargeGrid: return "lgGrid";
                case HatchCode.DottedGrid: return "dotGrid";
                case HatchCode.SmallConfetti: return "smConfetti";
                case HatchCode.LargeConfetti: return "lgConfetti";
                case HatchCode.HorizontalBrick: return "horzBrick";
                case HatchCode.DiagonalBrick: return "diagBrick";
                case HatchCode.SolidDiamond: return "solidDmnd";
                case HatchCode.OutlinedDiamond: return "openDmnd";
                case HatchCode.DottedDiamond: return "dotDmnd";
                case HatchCode.Plaid: return "plaid";
                case HatchCode.Sphere: return "sphere";
                case HatchCode.Weave: return "weave";
                case HatchCode.Divot: return "divot";
                case HatchCode.Shingle: return "shingle";
                case HatchCode.Wave: return "wave";
                case HatchCode.Trellis: return "trellis";
                case HatchCode.ZigZag: return "zigZag";
                default:
                    return "trellis";
            }
        }

        /// <summary>
        /// Handlers for the pattFill element: the prst attribute, then the fgClr and bgClr
        /// children.
        /// </summary>
        private sealed class PatternReader
        {
            public IAnchorValue Reader;
            public PatternFill Owner;

            internal void ReadPrst()
            {
                if (Reader.AttributeName() == "prst")
                {
                    Owner.pattern = ParsePattern(Reader, Reader.Current().Value);
                    return;
                }
                Reader.UnknownAttribute();
            }

            internal void ReadColors()
            {
                switch (Reader.ElementName())
                {
                    case "fgClr":
                        if (!Reader.Current().IsEmptyElement)
                            Owner.Primary(ThemeColor2.ColorXmlWriter.ReadColor(Reader, true));
                        break;
                    case "bgClr":
                        if (!Reader.Current().IsEmptyElement)
                            Owner.Secondary(ThemeColor2.ColorXmlWriter.ReadColor(Reader, false));
                        break;
                    default:
                        Reader.UnknownElement();
                        break;
                }
            }
        }
    }

    /// <summary>
    /// A single-color fill that uses only the primary color.
    /// </summary>
    internal class SolidFill : FillBase
    {
        internal SolidFill(FillTypes owner)
            : base(owner)
        {
        }

        internal SolidFill(FillTypes owner, ThemeColor2 color)
            : base(owner, color)
        {
        }

        internal SolidFill(FillTypes owner, FillBase source)
            : base(owner, source)
        {
        }

        internal SolidFill(FillTypes owner, FillBase source, ThemeColor2 color)
            : base(owner, source, color)
        {
        }

        /// <summary>
        /// Attributes are reported as unexpected. The primary is set to the default, then replaced
        /// by the content's color when the element is not empty.
        /// </summary>
        internal SolidFill(FillTypes owner, IAnchorValue reader)
            : base(owner)
        {
            if (reader.Current().AttributeCount != 0)
                reader.UnexpectedAttributes();
            Primary(DefaultPrimary);
            if (!reader.Current().IsEmptyElement)
                Primary(ThemeColor2.ColorXmlWriter.ReadColor(reader, false));
        }

        internal override StopListKind Kind()
        {
            return StopListKind.Solid;
        }

        internal override FillBase WithColor(FillTypes owner, ThemeColor2 color)
        {
            return new SolidFill(owner, this, color);
        }

        internal override void WriteXml(PartWriter writer)
        {
            writer.WriteStart("a", "solidFill");
            ThemeColor2.ColorXmlWriter.WriteColor(Primary(), writer);
            writer.WriteEnd();
        }

        /// <summary>
        /// Writes fill type 0 and the primary as the Fill color. FillOpacity is written only for a
        /// non-zero transparency, as 1 minus it: a transparency of 0.25 is stored as opacity 0.75.
        /// </summary>
        internal override void WriteXlsFill(GradientStopHelpers.Item table, ThemeColor2 color)
        {
            table.SetValue(GradientStopHelpers.PropertyId.FillType, 0u);
            table.SetColor(table.Palette(), GradientStopHelpers.BiffColorRole.Fill, Primary(), color);
            double transparency = Primary().Transparency();
            if (transparency != 0d)
                table.SetValue(GradientStopHelpers.PropertyId.FillOpacity, GradientStopHelpers.ToFixed(1d - transparency));
        }

        /// <summary>
        /// Ignores the type code and always succeeds. Transparency is 1 minus FillOpacity, so a
        /// stored 0.75 gives 0.25. A transparency of 0 is not applied to the color.
        /// </summary>
        internal override bool ReadXlsFill(DrawingContainer.ShapeTypeCode type, GradientStopHelpers.Item table)
        {
            ThemeColor2.ThemeColorBuilder builder = table.GetColorBuilder(table.Palette(), GradientStopHelpers.BiffColorRole.Fill);
            double transparency = 1d - table.GetProperty(GradientStopHelpers.PropertyId.FillOpacity).DoubleValue();
            if (transparency != 0d)
                builder.SetTransparency(transparency);
            Primary(builder.ToValue());
            return true;
        }

        internal override FillBase ToSolidFill()
        {
            return this;
        }
    }

    /// <summary>
    /// The value each fill's Kind() reports. FillTypes compares against NoFill to decide whether a
    /// fill exists.
    /// </summary>
    internal enum StopListKind : int
    {
        NoFill = 0,
        Blip = 1,
        Gradient = 2,
        Group = 3,
        Pattern = 4,
        Solid = 5,
    }

    /// <summary>
    /// The integer values index FillTypes.flipNames, so reordering the members would change the
    /// names written.
    /// </summary>
    internal enum FlipMode2 : int
    {
        None = 0,
        Horizontal = 1,
        Vertical = 2,
        Both = 3,
    }

    /// <summary>
    /// Linear is 0, so a GradientFill whose style is never set is linear.
    /// </summary>
    internal enum GradientStyle : byte
    {
        Linear = 0,
        Shape = 1,
        Circle = 2,
        Rect = 3,
    }

    /// <summary>
    /// GetDirection combines these values with Blend, and ReadXlsFill recognises only the four
    /// non-default pairs.
    /// </summary>
    internal enum GradientVariant : int
    {
        ToBottomRight = 128,
        ToBottom = 96,
        ToRight = 64,
        ToCenter = 32,
        Default = 0,
    }

    /// <summary>
    /// Several members share a value; Angle90 and Mirror are both 5, for example. GetDirection
    /// produces only Angle0, Angle45, Angle90 and Angle135, optionally with Rotated180, plus Blend
    /// with a variant, Shape and Unspecified.
    /// </summary>
    [Flags]
    internal enum GradientDirection : int
    {
        AngleMask = 31,
        Reversed = 16,
        CornerMask = 28,
        PathMask = 224,
        Angle90 = 5,
        ScaledMask = 768,
        Wrap = 8,
        Angle135 = 1,
        Angle45 = 2,
        Shape = 3,
        Blend = 4,
        Mirror = 5,
        Angle0 = 6,
        Unspecified = 30,
        Flag32 = 32,
        Flag64 = 64,
        Flag96 = 96,
        Flag128 = 128,
        Rotated180 = 256,
        Flipped = 512,
    }
}
