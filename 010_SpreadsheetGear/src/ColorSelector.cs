/// <summary>
/// Drop-down color selector.
/// </summary>
internal class ColorSelector : DropDownPicker<ColorItem>
{
    /// <summary>
    /// Set by CreatePicker; every accessor below forwards to it, so none of them can be used before
    /// the picker exists.
    /// </summary>
    ColorPaletteList _colorPicker;
    public ColorSelector() { }

    /// <summary>
    /// The drop-down base calls this to build its list; the reference is kept so the getters and
    /// setters can delegate to it.
    /// </summary>
    internal override AutoShapePickerBase<ColorItem> CreatePicker()
    {
        return _colorPicker = new ColorPaletteList();
    }

    internal ThemeColor2 GetColor()
    {
        return _colorPicker.ColorValue();
    }

    internal void SetColor(ThemeColor2 value)
    {
        // A value that matches no preset is selected through the list's More Colors item.
        _colorPicker.SetColorValue(value);
    }

    internal ColorValue GetColorSpec()
    {
        return _colorPicker.ColorSpec();
    }

    internal void SetColorSpec(ColorValue value)
    {
        _colorPicker.SetColorSpec(value);
    }

    internal bool GetShowAutomatic()
    {
        return _colorPicker.ShowAutomatic();
    }

    internal void SetShowAutomatic(bool value)
    {
        _colorPicker.SetShowAutomatic(value);
    }

    internal bool GetShowNone()
    {
        return _colorPicker.ShowNone();
    }

    internal void SetShowNone(bool value)
    {
        _colorPicker.SetShowNone(value);
    }

    internal System.Drawing.Color GetPaletteColor()
    {
        return _colorPicker.PaletteColor();
    }

    internal void SetPaletteColor(System.Drawing.Color value)
    {
        _colorPicker.PaletteColor(value);
    }

    /// <summary>
    /// Exposes the list for callers that need members not forwarded here.
    /// </summary>
    internal ColorPaletteList GetList()
    {
        return _colorPicker;
    }

    internal void SetColorMode(EvaluationContext value, bool useThemeColors)
    {
        // Passing the same scheme and flag again causes no repaint.
        _colorPicker.SetColorMode(value, useThemeColors);
    }
}
