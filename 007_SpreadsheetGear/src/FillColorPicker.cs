/*
 * Lays out color swatches as a grid of buttons, at most four columns wide and capped at 64 colors,
 * and derives the picker's pixel size from the same column and row counts plus a margin on every
 * side. SetColors swaps the list, then recomputes the cached size before rebuilding the buttons.
 * FindNextIndex keeps keyboard moves inside the real swatches.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

internal class FillColorPicker : DrawableGroup<FillPickerButton> {
	private List<ColorSwatch> _colors;
	private Size _size;
	const int MaxVisibleColumns = 4;
	const int MaxVisibleColors = 64;
	internal FillColorPicker() {
		this.UpdateSize();
	}
	internal int ShownColumnCount {
		get {
			// With fewer than four colors, the grid narrows to one column per color.
			return Math.Min(this.ColorCount, MaxVisibleColumns);
		}
	}
	internal int ColorCount {
		get {
			return Math.Min(this.Colors.Count, MaxVisibleColors);
		}
	}
	internal List<ColorSwatch> Colors {
		get {
			if (this._colors == null) {
				// Lazy default of three swatches, also used again on the next read after
				// SetColors(null).
				this._colors = new List<ColorSwatch>(3);
				this._colors.Add(new ColorSwatch(SpreadsheetGear.Colors.Red));
				this._colors.Add(new ColorSwatch(SpreadsheetGear.Colors.Green));
				this._colors.Add(new ColorSwatch(SpreadsheetGear.Colors.Blue));
			}
			return this._colors;
		}
	}
	internal void SetColors(List<ColorSwatch> colors) {
		this._colors = colors;
		this.UpdateSize();
		this.RecreateItems();
	}
	internal int ListRowCount {
		get {
			int num = this.ColorCount;
			int shownColumnCount = this.ShownColumnCount;
			if (shownColumnCount == 0) {
				return 0;
			}
			// Ceiling division: 10 colors in 4 columns gives 2 remainder 2, so 3 rows.
			int num2 = num / shownColumnCount;
			if (num % shownColumnCount > 0) {
				num2++;
			}
			return num2;
		}
	}
	internal Size GetPickerSize() {
		return this._size;
	}
	internal override List<FillPickerButton> CreateItems() {
		List<FillPickerButton> list = new List<FillPickerButton>(this.ColorCount);
		int num = SpreadsheetUiHelpers.DefaultPickerMargin;
		int y = SpreadsheetUiHelpers.DefaultPickerMargin;
		int num2 = 0;
		int shownColumnCount = this.ShownColumnCount;
		for (int i = 0; i < this.ColorCount; i++) {
			FillPickerButton colorPickerItem = new FillPickerButton(this, i, this.Colors[i]);
			colorPickerItem.Bounds = (new Rectangle(num, y, SpreadsheetUiHelpers.FillPickerButtonWidth, SpreadsheetUiHelpers.FillPickerButtonHeight));
			num += SpreadsheetUiHelpers.FillPickerButtonWidth;
			num2++;
			// After the last column, x returns to the margin and y moves down one button height.
			if (num2 >= shownColumnCount) {
				num2 = 0;
				num = SpreadsheetUiHelpers.DefaultPickerMargin;
				y += SpreadsheetUiHelpers.FillPickerButtonHeight;
			}
			list.Add(colorPickerItem);
		}
		return list;
	}
	internal override int FindNextIndex(int currentIndex, bool canWrap, bool forward) {
		currentIndex = SpreadsheetUiHelpers.WrapCellIndex(currentIndex, this.ListRowCount, this.ShownColumnCount, canWrap, forward);
		int num = this.ColorCount - 1;
		// A partial last row leaves empty cells (10 colors fill 12 cells), so landing past the
		// last color jumps to the first going forward or the last going back.
		if (currentIndex > num) {
			currentIndex = ((!forward) ? num : 0);
		}
		return currentIndex;
	}
	private void UpdateSize() {
		this._size = new Size(SpreadsheetUiHelpers.FillPickerButtonWidth * this.ShownColumnCount + SpreadsheetUiHelpers.DefaultPickerMargin * 2, SpreadsheetUiHelpers.FillPickerButtonHeight * this.ListRowCount + SpreadsheetUiHelpers.DefaultPickerMargin * 2);
	}
}
