/*
 * Presents a shape fill's back color as a color format, mapping RGB, scheme index, theme slot and
 * tint or shade onto that one stored value. Accessors call EnsureEditable so the evaluation
 * context is validated first. Writes go through Modify, which rebuilds and stores the whole color.
 * RGB and SchemeColor reads resolve the color against the context's theme into an opaque color.
 */
using System;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;
using SpreadsheetGear.Themes;

/// <summary>
/// Changes a value in place.
/// </summary>
internal delegate void ActionRef<T>(ref T value);

internal class ShapeColorFormat : IShapeColorFormat, IColorFormat
{
    private readonly EvaluationContext changeEvent;
    private readonly IShapeFillColor fillColor;

    Color IColorFormat.RGB { 
        get 
        { 
            this.EnsureEditable();
            return fillColor.BackColor.ToOpaqueColor(changeEvent.GetTheme()); 
        }
        set
        {
            this.EnsureEditable();
            this.Modify((ref ThemeColor2.ThemeColorBuilder bw) => bw.SetColor(value));
        }
    }

    /// <summary>
    /// Both Defined properties report only whether the fill is visible.
    /// </summary>
    bool IColorFormat.RGBDefined { get { this.EnsureEditable(); return fillColor.IsVisible; } }

    int IColorFormat.SchemeColor { 
        get 
        {
            this.EnsureEditable();
            // The opaque color is handed to the context, which looks up a matching scheme index
            // for it.
            return changeEvent.FindSchemeColor(fillColor.BackColor.ToOpaqueColor(changeEvent.GetTheme()));
        } 
        set 
        {
            this.EnsureEditable();
            this.Modify((ref ThemeColor2.ThemeColorBuilder bw) =>
                {
                    // 64 and 65 map to the system window-text and window colors, 0 to 63 go to the
                    // context's scheme lookup, and anything else, such as 66 or -1, throws before
                    // the color changes.
                    switch (value)
                    {
                        case 64: bw.SetColor(SystemColors.WindowText); break;
                        case 65: bw.SetColor(SystemColors.Window); break;
                        default:
                            if (value < 0 || value > 65)
                                throw new IndexOutOfRangeException("Invalid SchemeColor.");
                            bw.SetColor(changeEvent.GetSchemeColor(value));
                            break;
                    }
                }
                );
        } 
    }

    bool IColorFormat.SchemeColorDefined { get { this.EnsureEditable(); return fillColor.IsVisible; } }

    ColorSchemeIndex IColorFormat.ThemeColor 
    { 
        get 
        {
            this.EnsureEditable();
            var color = fillColor.BackColor;
            // Only scheme-kind colors yield an index; any other kind reports None.
            if (color.Kind() == ThemeColor2.ColorKind.Scheme)
                return color.SchemeIndex();
            return ColorSchemeIndex.None;
        } 
        set 
        {
            this.EnsureEditable();
            this.Modify((ref ThemeColor2.ThemeColorBuilder bw) => bw.SetSchemeKind(value));
        } 
    }
    /// <summary>
    /// The range check is inclusive, so -1 and 1 are applied while 1.5 throws and leaves the color
    /// untouched.
    /// </summary>
    public double TintAndShade { get { this.EnsureEditable(); return fillColor.BackColor.LightnessShift(); } set { this.EnsureEditable(); if (value >= -1 && value <= 1) this.Modify((ref ThemeColor2.ThemeColorBuilder bw) => bw.ApplyLightnessShift(value)); else throw new ArgumentOutOfRangeException("TintAndShade must be between -1.0 and 1.0."); } }

    internal ShapeColorFormat(EvaluationContext changeEvent, IShapeFillColor fillColor)
    {
        this.changeEvent = changeEvent;
        this.fillColor = fillColor;
    }

    private void Modify(ActionRef<ThemeColor2.ThemeColorBuilder> modify)
    {
        // Passing the builder by ref lets a lambda edit or replace it before it is written back.
        var builder = ThemeColor2.ThemeColorBuilder.FromValue(fillColor.BackColor);
        modify(ref builder);
        fillColor.BackColor = builder.ToValue();
    }

    internal void EnsureEditable()
    {
        changeEvent.EnsureValid();
    }

    public ThemeColor2 ForeColor
    {
        get
        {
            return fillColor.BackColor;
        }
        set
        {
            // Assigning a new builder discards the old color, so value replaces it entirely.
            this.Modify((ref ThemeColor2.ThemeColorBuilder bw) => bw = ThemeColor2.ThemeColorBuilder.FromValue(value));
        }
    }
}
