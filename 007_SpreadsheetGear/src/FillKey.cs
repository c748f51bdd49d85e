using System;
using System.Collections.Generic;
using SpreadsheetGear.Shapes;

/// <summary>
/// What the renderer's brush cache is keyed by: a description of a fill that can build its brush.
/// Gradients (IsGradient) are kept and reused; the cache re-attaches the key's placement to a
/// reused brush.
/// </summary>
internal abstract class FillKey
{
    internal abstract bool IsGradient();

    internal abstract ChartItem CreateBrush();

    internal abstract void AttachTransform(ChartItem fill);
}

/// <summary>
/// A fill key read from a shape's fill format: its gradient stops in order (ᜂ), its tiling (ᜆ)
/// and how the brush sits on the box (ᜅ). Two keys are equal when they would build the same
/// brush, so equal fills share one cached brush.
/// </summary>
internal abstract class FillFormatBase : FillKey
{
    private readonly IFillFormat fillFormat;
    private readonly FillFlipMode flipMode;
    private readonly ShapeFormatting.ShapeFormat context;
    private readonly bool textured;
    private Stop[] stops;
    private FillSettings settings;

    protected FillFormatBase(IFillFormat fillFormat, FillFlipMode flipMode, ShapeFormatting.ShapeFormat context, bool textured)
    {
        this.fillFormat = fillFormat;
        this.flipMode = flipMode;
        this.context = context;
        this.textured = textured;
    }

    internal IFillFormat Format() { return this.fillFormat; }

    internal ShapeFormatting.ShapeFormat Context() { return this.context; }

    /// <summary>
    /// The gradient stops by position, 0 to 1. A flipped fill runs them from the other end.
    /// </summary>
    internal Stop[] ᜂ()
    {
        if (this.stops == null)
        {
            List<Stop> list = new List<Stop>();
            foreach (IGradientStop stop in this.fillFormat.GradientStops)
            {
                SpreadsheetGear.Color rgb = stop.Color.RGB;
                int alpha = (int)Math.Round((1.0 - stop.Transparency) * 255.0);
                SpreadsheetGear.Color color = SpreadsheetGear.Color.FromArgb(Math.Max(0, Math.Min(255, alpha)), rgb.R, rgb.G, rgb.B);
                float position = this.flipMode == FillFlipMode.Vertical ? 1f - stop.Position : stop.Position;
                list.Add(new Stop(position, color));
            }
            list.Sort(delegate(Stop a, Stop b) { return a.ᜁ().CompareTo(b.ᜁ()); });
            this.stops = list.ToArray();
        }
        return this.stops;
    }

    internal FillTypes.FlipMode2 ᜆ()
    {
        FillFormat format = this.fillFormat as FillFormat;
        return format != null ? format.GetGradientPath() : FillTypes.FlipMode2.None;
    }

    /// <summary>
    /// The placement: the fill's angle, unless the fill is not turned with the shape, fitted and
    /// mirrored as the context asks, with the fill's tile insets.
    /// </summary>
    internal FillSettings ᜅ()
    {
        if (this.settings == null)
        {
            FillFormat format = this.fillFormat as FillFormat;
            float angle = format != null ? (float)format.Angle : 0f;
            GradientRect tile = format != null ? format.GetTileSettings() : new GradientRect();
            bool fitted = this.context == null || this.context.IsFitted();
            bool mirrored = this.context != null && this.context.IsMirrored();
            this.settings = new FillSettings(angle, fitted, mirrored, tile);
        }
        return this.settings;
    }

    public override bool Equals(object obj)
    {
        FillFormatBase other = obj as FillFormatBase;
        if (other == null || other.GetType() != this.GetType() || other.flipMode != this.flipMode || other.textured != this.textured)
            return false;
        if (other.ᜆ() != this.ᜆ() || !other.ᜅ().Equals(this.ᜅ()))
            return false;
        Stop[] mine = this.ᜂ();
        Stop[] theirs = other.ᜂ();
        if (mine.Length != theirs.Length)
            return false;
        for (int i = 0; i < mine.Length; i++)
        {
            if (mine[i].ᜁ() != theirs[i].ᜁ() || mine[i].IsResolved2() != theirs[i].IsResolved2())
                return false;
        }
        return true;
    }

    public override int GetHashCode()
    {
        int hash = this.GetType().GetHashCode() ^ (int)this.flipMode;
        foreach (Stop stop in this.ᜂ())
            hash = hash * 31 + stop.IsResolved2().ToArgb();
        return hash;
    }

    /// <summary>
    /// One gradient stop: ᜁ its position from 0 to 1, IsResolved2 its colour with the stop's
    /// transparency as alpha.
    /// </summary>
    internal struct Stop
    {
        private readonly float position;
        private readonly SpreadsheetGear.Color color;

        internal Stop(float position, SpreadsheetGear.Color color)
        {
            this.position = position;
            this.color = color;
        }

        internal float ᜁ() { return this.position; }

        internal SpreadsheetGear.Color IsResolved2() { return this.color; }
    }
}

/// <summary>
/// One drawing call a gradient brush makes once it is fitted to the shape's box.
/// </summary>
internal delegate void DrawAction();
