/// <summary>
/// Drop-down color selector.
/// </summary>
internal class ColorSelector : DropDownPicker<ColorItem>
{
    ColorPaletteList _colorPicker;
    public ColorSelector() { }

    internal override ChangeNotifier<ColorItem> CreatePicker()
    {
        // The list is kept so every accessor below can reach it; they assume CreatePicker has
        // already run.
        return _colorPicker = new ColorPaletteList();
    }

    internal ColorFormula GetColor()
    {
        return _colorPicker.ColorValue();
    }

    internal void SetColor(ColorFormula value)
    {
        _colorPicker.SetColorValue(value);
    }

    internal ColorSpec GetColorSpec()
    {
        return _colorPicker.ColorSpec();
    }

    internal void SetColorSpec(ColorSpec value)
    {
        _colorPicker.SetColorSpec(value);
    }

    internal bool GetShowNone()
    {
        // Get and SetShowNone map to the automatic flag and Get and SetAllowNone to the none flag
        // of the list.
        return _colorPicker.ShowAutomatic();
    }

    internal void SetShowNone(bool value)
    {
        _colorPicker.SetShowAutomatic(value);
    }

    internal bool GetAllowNone()
    {
        return _colorPicker.ShowNone();
    }

    internal void SetAllowNone(bool value)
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

    internal ColorPaletteList GetList()
    {
        return _colorPicker;
    }

    internal void SetColorMode(PaletteScheme value, bool useThemeColors)
    {
        _colorPicker.SetColorMode(value, useThemeColors);
    }
}
