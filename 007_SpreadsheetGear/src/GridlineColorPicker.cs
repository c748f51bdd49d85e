using SpreadsheetGear;

/// <summary>
/// Drop-down of a worksheet's gridline colour. The gridline colour is a colour index of the
/// workbook's palette (1 to 56) or -1 for automatic: an index shows as its palette colour, and a
/// colour picked maps back to the palette entry nearest to it.
/// </summary>
internal class GridlineColorPicker : ColorSelector
{
	private const int AutomaticIndex = -1;

	private IColors palette;

	public GridlineColorPicker()
	{
	}

	/// <summary>
	/// The colour the automatic item stands for.
	/// </summary>
	internal void ᜀ(System.Drawing.Color automaticColor)
	{
		SetPaletteColor(automaticColor);
	}

	/// <summary>
	/// The palette whose colour indexes are picked.
	/// </summary>
	internal void ᜀ(IColors colors)
	{
		palette = colors;
	}

	internal void ᜁ(bool showAutomatic)
	{
		SetShowAutomatic(showAutomatic);
	}

	/// <summary>
	/// Shows the colour index; -1 selects the automatic item (nothing when it is hidden).
	/// </summary>
	internal void ᜀ(int colorIndex)
	{
		if (colorIndex == AutomaticIndex || palette == null || colorIndex < 1 || colorIndex > palette.Count)
			SetColorSpec(ColorValue.Automatic);
		else
			SetColorSpec(ColorValue.FromColor(palette[colorIndex - 1], true));
	}

	/// <summary>
	/// The colour index of the palette entry nearest to the chosen colour, -1 for automatic.
	/// </summary>
	internal int ᜄ()
	{
		ColorValue spec = GetColorSpec();
		if (spec.IsAutomatic() || palette == null)
			return AutomaticIndex;
		System.Drawing.Color color = SpreadsheetGear.Drawing.Color.GetDrawingColor(spec.ToColor(GetList().ColorMode(), false));
		int best = AutomaticIndex;
		int bestDistance = int.MaxValue;
		for (int i = 0; i < palette.Count; i++)
		{
			int distance = ColorPalette.ColorDistance(color, SpreadsheetGear.Drawing.Color.GetDrawingColor(palette[i]));
			if (distance < bestDistance)
			{
				bestDistance = distance;
				best = i + 1;
			}
		}
		return best;
	}

	internal new bool PickerHasSelection()
	{
		return base.PickerHasSelection;
	}
}
