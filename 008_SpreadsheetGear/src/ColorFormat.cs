/*
 * Exposes one stored color through the IColorFormat and IShapeColor interfaces, reading from and
 * writing to a ColorSource with help from an EvaluationContext. Property accessors call
 * EnsureLoaded before touching the source. Each change goes through Modify, which copies the
 * current ColorData into a builder, lets a delegate alter it, and stores the built result. RGB and
 * SchemeColor reads resolve the color against the context's theme, so theme colors come back as
 * concrete values.
 */
using System;
using SpreadsheetGear.Themes;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;

internal class ColorFormat : IShapeColor, IColorFormat
{
    private readonly EvaluationContext context;
    private readonly ColorSource source;
    Color IColorFormat.RGB
    {
        get
        {
            this.EnsureLoaded();
            return this.source.GetColor().ToColor(this.context.GetTheme());
        }
        set
        {
            Color rgb = value;
            this.EnsureLoaded();
            this.Modify(delegate (ref ColorData.ColorDataBuilder builder)
            {
                builder.Set(rgb);
            });
        }
    }
    bool IColorFormat.RGBDefined
    {
        get
        {
            this.EnsureLoaded();
            return this.source.IsDefined();
        }
    }
    int IColorFormat.SchemeColor
    {
        get
        {
            this.EnsureLoaded();
            // Converts the stored color to a concrete value with the current theme, then asks the
            // context which scheme index matches it.
            return this.context.FindSchemeColor(this.source.GetColor().ToColor(this.context.GetTheme()));
        }
        set
        {
            int schemeColor = value;
            this.EnsureLoaded();
            this.Modify(delegate (ref ColorData.ColorDataBuilder builder)
            {
                // Index 64 maps to the window text system color and 65 to the window system color.
                // Values 0 to 63 come from the context's scheme, and anything else throws inside
                // the delegate, before the source is written.
                switch (schemeColor)
                {
                    case 64:
                        builder.Set(SystemColors.WindowText);
                        return;
                    case 65:
                        builder.Set(SystemColors.Window);
                        return;
                    default:
                        if ((schemeColor < 0) || (schemeColor > 65))
                        {
                            throw new IndexOutOfRangeException("Invalid SchemeColor.");
                        }
                        builder.Set(this.context.GetSchemeColor(schemeColor));
                        return;
                }
            });
        }
    }
    bool IColorFormat.SchemeColorDefined
    {
        get
        {
            this.EnsureLoaded();
            // Reports the same flag as RGBDefined.
            return this.source.IsDefined();
        }
    }
    ColorSchemeIndex IColorFormat.ThemeColor
    {
        get
        {
            this.EnsureLoaded();
            ColorData color = this.source.GetColor();
            // Only a color of Theme kind has a theme index, so an RGB color reads as None.
            if (color.GetKind() == ColorData.ColorKind.Theme)
            {
                return color.GetThemeColor();
            }
            return ColorSchemeIndex.None;
        }
        set
        {
            ColorSchemeIndex themeColor = value;
            this.EnsureLoaded();
            this.Modify(delegate (ref ColorData.ColorDataBuilder builder)
            {
                builder.Set(themeColor);
            });
        }
    }
    public double TintAndShade
    {
        get
        {
            this.EnsureLoaded();
            return this.source.GetColor().GetTint();
        }
        set
        {
            double tint = value;
            this.EnsureLoaded();
            // The bounds are inclusive: 1.0 is accepted, while 1.5 throws before Modify runs and
            // leaves the color unchanged.
            if ((tint >= -1.0) && (tint <= 1.0))
            {
                this.Modify(delegate (ref ColorData.ColorDataBuilder builder)
                {
                    builder.Set(tint);
                });
                return;
            }
            throw new ArgumentOutOfRangeException("TintAndShade must be between -1.0 and 1.0.");
        }
    }
    internal ColorFormat(EvaluationContext context, ColorSource source)
    {
        this.context = context;
        this.source = source;
    }
    private void Modify(ColorDataMutator<ColorData.ColorDataBuilder> mutator)
    {
        // Starts from the current color so a mutator that sets one part keeps the rest. If the
        // mutator throws, SetColor is never reached.
        ColorData.ColorDataBuilder builder = ColorData.ColorDataBuilder.Create(this.source.GetColor());
        mutator(ref builder);
        this.source.SetColor(builder.Build());
    }
    internal void EnsureLoaded()
    {
        this.context.EnsureValid();
    }
    public ColorData GetColor()
    {
        return this.source.GetColor();
    }
    public void SetColor(ColorData color)
    {
        ColorData format = color;
        this.Modify(delegate (ref ColorData.ColorDataBuilder builder)
        {
            // Replaces the whole builder rather than editing it, so nothing from the previous
            // color survives.
            builder = ColorData.ColorDataBuilder.Create(format);
        });
    }
}
