using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// One entry of a workbook's colour palette by its colour index (1 to 56), or the automatic
/// colour (index -1).
/// </summary>
internal class PaletteColorItem : PickerItemBase
{
	internal const int Automatic = -1;

	private readonly PaletteColorGrid grid;
	private readonly int colorIndex;

	internal PaletteColorItem(PaletteColorGrid grid, int index, int colorIndex)
		: base(index)
	{
		this.grid = grid;
		this.colorIndex = colorIndex;
	}

	internal int GetColorIndex()
	{
		return colorIndex;
	}

	internal System.Drawing.Color GetColor()
	{
		return colorIndex == Automatic ? grid.GetAutomaticColor() : grid.GetPaletteColor(colorIndex);
	}

	internal override string GetToolTipText()
	{
		return colorIndex == Automatic ? "Automatic" : "Color " + colorIndex;
	}

	/// <summary>
	/// A swatch of the colour; the automatic item carries its name beside a small swatch.
	/// </summary>
	internal override void DrawShape(Graphics g, Rectangle bounds, bool asChoice, bool enabled)
	{
		Rectangle swatch = bounds;
		swatch.Inflate(-2, -2);
		if (colorIndex == Automatic && !asChoice)
		{
			Rectangle text = swatch;
			swatch.Width = swatch.Height;
			text.X = swatch.Right + 2;
			text.Width -= swatch.Width + 2;
			SpreadsheetUiHelpers.DrawCenteredText(g, FontStyle.Regular, text, "Automatic", enabled);
		}
		using (SolidBrush brush = new SolidBrush(enabled ? GetColor() : SystemColors.Control))
			g.FillRectangle(brush, swatch);
		swatch.Width--;
		swatch.Height--;
		g.DrawRectangle(SystemPens.ControlDark, swatch);
		DrawFrame(g, bounds, asChoice, enabled);
	}
}

/// <summary>
/// The 56 colours of a workbook's palette in seven rows of eight, below the automatic colour,
/// which is hidden when the picker does not offer it.
/// </summary>
internal class PaletteColorGrid : DrawableGroup<PaletteColorItem>
{
	private const int ColumnCount = 8;
	private const int RowCount = 7;
	private static readonly int CellSize = SpreadsheetUiHelpers.DefaultControlHeight;

	internal static readonly Size PickerSize = new Size(CellSize * ColumnCount + SpreadsheetUiHelpers.DefaultPickerMargin * 2, CellSize * (RowCount + 1) + SpreadsheetUiHelpers.DefaultPickerMargin * 2);

	private SpreadsheetGear.IColors colors;
	private System.Drawing.Color automaticColor = SystemColors.WindowText;

	/// <summary>
	/// The automatic item comes last in the list, so an item's place in the grid is its colour
	/// index less one.
	/// </summary>
	internal override List<PaletteColorItem> CreateItems()
	{
		int margin = SpreadsheetUiHelpers.DefaultPickerMargin;
		List<PaletteColorItem> items = new List<PaletteColorItem>(ColumnCount * RowCount + 1);
		for (int i = 0; i < ColumnCount * RowCount; i++)
		{
			PaletteColorItem item = new PaletteColorItem(this, i, i + 1);
			item.Bounds = new Rectangle(margin + (i % ColumnCount) * CellSize, margin + (i / ColumnCount + 1) * CellSize, CellSize, CellSize);
			items.Add(item);
		}
		PaletteColorItem automatic = new PaletteColorItem(this, ColumnCount * RowCount, PaletteColorItem.Automatic);
		automatic.Bounds = new Rectangle(margin, margin, CellSize * ColumnCount, CellSize);
		items.Add(automatic);
		return items;
	}

	internal override int FindNextIndex(int index, bool vertical, bool forward)
	{
		if (index >= ColumnCount * RowCount)
			return forward ? 0 : ColumnCount * RowCount - 1;
		return SpreadsheetUiHelpers.WrapCellIndex(index, RowCount, ColumnCount, vertical, forward);
	}

	internal void SetColors(SpreadsheetGear.IColors colors)
	{
		this.colors = colors;
	}

	/// <summary>
	/// The colour of a colour index; without a workbook palette the default palette's.
	/// </summary>
	internal System.Drawing.Color GetPaletteColor(int colorIndex)
	{
		if (colors != null && colorIndex >= 1 && colorIndex <= colors.Count)
			return SpreadsheetGear.Drawing.Color.GetDrawingColor(colors[colorIndex - 1]);
		return SpreadsheetGear.Drawing.Color.GetDrawingColor(ColorIndexTable.DefaultColor(colorIndex - 1 + ColorIndexTable.FirstEntry));
	}

	internal System.Drawing.Color GetAutomaticColor()
	{
		return automaticColor;
	}

	internal void SetAutomaticColor(System.Drawing.Color color)
	{
		automaticColor = color;
	}

	internal void SetShowAutomatic(bool value)
	{
		Items[ColumnCount * RowCount].SetVisible(value);
	}
}

/// <summary>
/// The palette grid as a control.
/// </summary>
internal class PaletteColorList : AutoShapePickerBase<PaletteColorItem>
{
	private PaletteColorGrid grid;

	internal override DrawableGroup<PaletteColorItem> CreateItemSource()
	{
		return grid = new PaletteColorGrid();
	}

	protected override Size DefaultSize
	{
		get { return PaletteColorGrid.PickerSize; }
	}

	internal PaletteColorGrid GetGrid()
	{
		return grid;
	}
}

/// <summary>
/// Drop-down of a worksheet's gridline colour: a colour index of the workbook's palette, or the
/// automatic colour (-1).
/// </summary>
internal class GridlineColorPicker : DropDownPicker<PaletteColorItem>
{
	private PaletteColorList list;

	public GridlineColorPicker()
	{
	}

	internal override AutoShapePickerBase<PaletteColorItem> CreatePicker()
	{
		return list = new PaletteColorList();
	}

	/// <summary>
	/// The colour the automatic item stands for.
	/// </summary>
	internal void ᜀ(System.Drawing.Color automaticColor)
	{
		list.GetGrid().SetAutomaticColor(automaticColor);
		list.RefreshAll();
	}

	/// <summary>
	/// The palette of the workbook whose colour indexes are picked.
	/// </summary>
	internal void ᜀ(SpreadsheetGear.IColors colors)
	{
		list.GetGrid().SetColors(colors);
		list.RefreshAll();
	}

	/// <summary>
	/// Whether the automatic colour is offered.
	/// </summary>
	internal void ᜁ(bool showAutomatic)
	{
		list.GetGrid().SetShowAutomatic(showAutomatic);
		list.RefreshAll();
	}

	/// <summary>
	/// Selects the colour index; an index the grid does not offer leaves nothing selected.
	/// </summary>
	internal void ᜀ(int colorIndex)
	{
		list.SelectWhere(delegate(PaletteColorItem item) { return item.IsVisible() && item.GetColorIndex() == colorIndex; });
	}

	/// <summary>
	/// The selected colour index, -1 for automatic.
	/// </summary>
	internal int ᜄ()
	{
		PaletteColorItem item = list.GetSelectedItem();
		return item == null ? PaletteColorItem.Automatic : item.GetColorIndex();
	}

	internal new bool PickerHasSelection()
	{
		return base.PickerHasSelection;
	}
}
