/*
 * Provides the palette list behind a color drop-down: it creates a ColorPalette as its item source
 * and forwards the display flags and color scheme to it. Reading a color returns the selected
 * item's value. Writing a color selects the first matching item. The value is loaded into the More
 * Colors item first, so a color that matches no preset can still be selected there.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;

/// <summary>
/// List of palette colors shown in a color drop-down.
/// </summary>
internal class ColorPaletteList : AutoShapePickerBase<ColorItem>
{
	private ColorPalette _picker;

	public ColorPaletteList()
	{
	}

	internal override DrawableGroup<ColorItem> CreateItemSource()
	{
		// _picker is assigned only here, so the other members need CreateItemSource to have run
		// first.
		return _picker = new ColorPalette();
	}

	/// <summary>
	/// Gets a Color representing the drawing color of the currently selected Item.
	/// </summary>
	internal System.Drawing.Color PaletteColor()
	{
		return _picker.SelectedColor;
	}

	internal void PaletteColor(System.Drawing.Color value)
	{
		_picker.SelectedColor = value;
	}

	internal EvaluationContext ColorMode()
	{
		return _picker.ColorScheme();
	}

	internal bool AllowNone()
	{
		return _picker.UsesThemeColors();
	}

	internal void SetColorMode(EvaluationContext value, bool useThemeColors)
	{
		// The scheme is re-applied and the list repainted only when the scheme or the theme flag
		// actually changes.
		if (this.ColorMode() != value
			|| _picker.UsesThemeColors() != useThemeColors)
		{
			_picker.SetColorScheme(value, useThemeColors);
			this.Invalidate();
		}
	}

	internal ThemeColor2 ColorValue()
	{
		ColorItem selectedItem = this.Selected;
		// With no selection, the value reads as an empty color.
		if (selectedItem == null)
			return new ThemeColor2(SpreadsheetGear.Colors.Empty);
		return selectedItem.GetColor();
	}

	internal void SetColorValue(ThemeColor2 value)
	{
		bool found = false;
		bool changed = false;
		base.SelectWhere(item =>
		{
			bool match = false;
			bool isMoreColors = ColorPalette.IsMoreColorsItem(item);
			// Non-selectable items are skipped, except More Colors, which always receives the
			// value.
			if (item.IsSelectable() | isMoreColors)
			{
				if (isMoreColors)
					item.SetColor(value);
				// The !found check limits selection to the first match. Because More Colors was
				// just given the value, it matches whenever no earlier item has, and that case is
				// reported as a selection change.
				match = !found && item.GetColor().Equals(value);
				if (isMoreColors & match)
					changed = true;
			}
			found |= match;
			return match;
		});
		if (changed)
			this.OnSelectionChanged(EventArgs.Empty);
	}

	internal ColorValue ColorSpec()
	{
		ColorItem selectedItem = this.Selected;
		// With no selection, the result is an empty color, passing the theme-colors flag that
		// AllowNone returns.
		if (selectedItem == null)
			return global::ColorValue.FromColor(SpreadsheetGear.Colors.Empty, this.AllowNone());
		return selectedItem.GetColorSpec();
	}

	internal void SetColorSpec(ColorValue value)
	{
		bool found = false;
		bool changed = false;
		base.SelectWhere(item =>
		{
			bool match = false;
			bool isMoreColors = ColorPalette.IsMoreColorsItem(item);
			bool isAutomatic = ColorPalette.IsAutomaticItem(item);
			if (item.IsSelectable() | isMoreColors)
			{
				if (isMoreColors)
					item.SetColorSpec(value);
				// The Automatic item matches any automatic spec, whatever its own stored spec is.
				match = !found && (isAutomatic && value.IsAutomatic() || item.GetColorSpec().Equals(value));
				if (isMoreColors & match)
					changed = true;
			}
			found |= match;
			return match;
		});
		if (changed)
			this.OnSelectionChanged(EventArgs.Empty);
	}

	internal bool ShowAutomatic()
	{
		return _picker.AutomaticSelected();
	}

	internal void SetShowAutomatic(bool value)
	{
		_picker.SetAutomaticSelected(value);
	}

	internal bool ShowNone()
	{
		return _picker.NoneSelected();
	}

	internal void SetShowNone(bool value)
	{
		_picker.SetNoneSelected(value);
	}

	/// <summary>
	/// Forwards to the palette's More Colors flag.
	/// </summary>
	internal bool IsEnabledFlag()
	{
		return _picker.MoreColorsSelected();
	}

	internal void SetEnabledFlag(bool value)
	{
		_picker.SetMoreColorsSelected(value);
	}

	protected override Size DefaultSize
	{
		get { return ColorPalette.CellSize; }
	}

	private ColorItem Selected
	{
		get { return this.GetSelectedItem(); }
	}
}
