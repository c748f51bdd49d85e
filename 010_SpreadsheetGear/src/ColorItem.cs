/*
 * Represents one cell of a color palette and stores its color in one of two forms, chosen by
 * _itemType: a direct ThemeColor2, or an index into the color scheme. SetColor and non-theme specs
 * store the direct form, while SetThemeIndex and untinted theme specs store the index form. The
 * owning ColorPalette supplies the scheme and the theme-color flag. It also identifies the special
 * Automatic, None and More Colors items, which change how the item draws, whether it can be
 * selected, and whether a click opens the system color dialog.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using SpreadsheetGear.Themes;
using SpreadsheetGear.Windows.Forms.Properties;

/// <summary>
/// A single color entry of a color palette.
/// </summary>
internal class ColorItem : PickerItemBase
{
	/// <summary>
	/// Owning palette; Palette and ThemeColors read through it, so it has to be set before either
	/// is used.
	/// </summary>
	private ColorPalette _picker;
	internal enum ValueKind { Direct, Indexed }
	/// <summary>
	/// Decides whether GetColor returns _rgb or builds a color from _colorIndex.
	/// </summary>
	ValueKind _itemType = ValueKind.Direct;
	ThemeColor2 _rgb = new ThemeColor2(SpreadsheetGear.Colors.Empty);
	int _colorIndex;

	internal ColorItem(int text, ColorPalette picker)
		: base(text)
	{
		_picker = picker;
	}

	private EvaluationContext Palette
	{
		get { return _picker.ColorScheme(); }
	}

	/// <summary>
	/// The More Colors item is not selectable as a plain cell; clicking it opens a dialog instead.
	/// </summary>
	internal override bool IsSelectable()
	{
		return !ColorPalette.IsMoreColorsItem(this);
	}

	private bool ThemeColors
	{
		get { return _picker.UsesThemeColors(); }
	}

	internal override bool ShowColorPicker()
	{
		if (ColorPalette.IsMoreColorsItem(this))
		{
			ColorDialog dialog = new ColorDialog();

			// The dialog opens on the selected item's color, resolved through the scheme's color
			// context.
			ColorItem selectedItem = _picker.SelectedItem;
			if (selectedItem != null)
				dialog.Color = SpreadsheetGear.Drawing.Color.GetDrawingColor(selectedItem.GetColor().ToColor(this.Palette.ColorContext()));

			dialog.FullOpen = true;
			// A cancelled dialog returns false and leaves the item unchanged.
			if (dialog.ShowDialog() != DialogResult.OK)
				return false;

			ThemeColor2 value = new ThemeColor2(SpreadsheetGear.Drawing.Color.GetSpreadsheetGearColor(dialog.Color));
			// Only a different color is stored and raises a value change, so picking the same
			// color again fires nothing; true is still returned because the dialog was accepted.
			if (!value.Equals(GetColor()))
			{
				SetColor(value);
				OnValueChanged(false);
			}

			return true;
		}
		else
			return base.ShowColorPicker();
	}

	internal ThemeColor2 GetColor()
	{
		if (_itemType == ValueKind.Direct)
			return _rgb;
		else
			return new ThemeColor2((ColorSchemeIndex)_colorIndex);
	}

	/// <summary>
	/// Sets the color for this item.
	/// </summary>
	internal void SetColor(ThemeColor2 rgb)
	{
		_itemType = ValueKind.Direct;
		_rgb = rgb;
	}

	internal ColorValue GetColorSpec()
	{
		if (_itemType == ValueKind.Direct)
		{
			float tint;
			if (ColorPalette.TryGetTintValue(_rgb, out tint))
				return ColorValue.FromTheme(_rgb.SchemeIndex(), (double)tint);
			// A direct color with a tint becomes a theme spec with that tint; otherwise it is
			// resolved through the scheme's color context, or reported as Automatic when there is
			// no scheme.
			if (Palette != null)
				return _rgb.ToColorType(Palette.ColorContext());
			return ColorValue.Automatic;
		}
		return ColorValue.FromTheme((ColorSchemeIndex)_colorIndex, 0.0);
	}

	internal void SetColorSpec(ColorValue value)
	{
		// Only untinted theme colors are kept as an index, which mirrors GetColorSpec returning
		// tint 0 for indexed items; tinted theme colors and other colors are resolved to a
		// concrete color through the palette.
		if (value.GetKind() == ColorValue.ColorKind.Theme && value.GetTint() == 0)
		{
			_itemType = ValueKind.Indexed;
			_colorIndex = (int)value.GetThemeColor(false);
			return;
		}
		_itemType = ValueKind.Direct;
		_rgb = new ThemeColor2(value.ToColor(Palette, ThemeColors));
	}

	/// <summary>
	/// Returns the last stored index even after SetColor has switched the item to direct mode.
	/// </summary>
	internal int GetThemeIndex()
	{
		return _colorIndex;
	}

	internal void SetThemeIndex(int value)
	{
		_itemType = ValueKind.Indexed;
		_colorIndex = value;
	}

	internal override string GetToolTipText()
	{
		return ColorPalette.GetItemName(this, Palette.ColorContext());
	}

	internal override bool IsSeparator()
	{
		return false;
	}

	internal override void DrawShape(Graphics graphics, Rectangle bounds, bool selected, bool enabled)
	{
		// Automatic and None items draw their name as text when selected; otherwise they draw a
		// glyph on the window background: a bold "A", or a red diagonal line from bottom-left to
		// top-right.
		if (ColorPalette.IsAutomaticItem(this))
		{
			if (selected)
			{
				SpreadsheetUiHelpers.DrawCenteredText(graphics, FontStyle.Regular, bounds, "Automatic", enabled);
				return;
			}
			graphics.FillRectangle(SystemBrushes.Window, bounds);
			SpreadsheetUiHelpers.DrawCenteredText(graphics, FontStyle.Bold, bounds, "A", enabled);
			return;
		}
		if (ColorPalette.IsNoneItem(this))
		{
			if (selected)
			{
				SpreadsheetUiHelpers.DrawCenteredText(graphics, FontStyle.Regular, bounds, "None", enabled);
				return;
			}
			graphics.FillRectangle(SystemBrushes.Window, bounds);
			using (Pen redPen = new Pen(Color.Red, 2.0F))
				graphics.DrawLine(redPen, bounds.X, bounds.Bottom - 1, bounds.Right - 1, bounds.Top);
		}
		else
		{
			// More Colors shows its image unless it is selected; when selected it falls through
			// and fills with its current color like a normal cell.
			if (ColorPalette.IsMoreColorsItem(this) && !selected)
			{
				graphics.DrawImage(SpreadsheetGear.Windows.Forms.Properties.Resources.moreColors_Image, bounds);
				return;
			}
			// Without a scheme the fill is skipped, and only the frame is drawn.
			if (Palette != null)
			{
				ThemeColor2 color = GetColor();
				if (color != null)
					using (SolidBrush brush = new SolidBrush(SpreadsheetGear.Drawing.Color.GetDrawingColor(color.ToColor(Palette.ColorContext()))))
						graphics.FillRectangle(brush, bounds);
			}
			DrawFrame(graphics, bounds, selected, enabled);
		}
	}
}
