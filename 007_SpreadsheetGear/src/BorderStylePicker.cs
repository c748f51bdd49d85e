using System;
using System.Collections.Generic;
using System.Drawing;
using SpreadsheetGear;
using Color = System.Drawing.Color;
using SystemColors = System.Drawing.SystemColors;

/// <summary>
/// Converts between a border's line style and weight and the line styles of the border picker.
/// A dashed or dotted border shows as the continuous line of its weight.
/// </summary>
internal static class BorderLineStyles
{
	internal static BorderLineStyle FromBorder(LineStyle lineStyle, BorderWeight weight)
	{
		if (lineStyle == LineStyle.None)
			return BorderLineStyle.None;
		if (lineStyle == LineStyle.Double)
			return BorderLineStyle.Double;
		switch (weight)
		{
			case BorderWeight.Hairline:
				return BorderLineStyle.Hairline;
			case BorderWeight.Medium:
				return BorderLineStyle.Medium;
			case BorderWeight.Thick:
				return BorderLineStyle.Thick;
		}
		return BorderLineStyle.Thin;
	}

	internal static LineStyle GetLineStyle(BorderLineStyle style)
	{
		switch (style)
		{
			case BorderLineStyle.None:
				return LineStyle.None;
			case BorderLineStyle.Double:
				return LineStyle.Double;
		}
		return LineStyle.Continuous;
	}

	internal static BorderWeight GetWeight(BorderLineStyle style)
	{
		switch (style)
		{
			case BorderLineStyle.Hairline:
				return BorderWeight.Hairline;
			case BorderLineStyle.Medium:
				return BorderWeight.Medium;
			case BorderLineStyle.Thick:
			case BorderLineStyle.Double:
				return BorderWeight.Thick;
		}
		return BorderWeight.Thin;
	}
}

/// <summary>
/// The six border line styles in three rows of two, with the colour their sample lines are drawn
/// in.
/// </summary>
internal class BorderContext : DrawableGroup<BorderStylePainter>
{
	private const int ColumnCount = 2;
	private const int RowCount = 3;
	private static readonly int CellWidth = SpreadsheetUiHelpers.DashStylePickerButtonWidth * 7 / 10;
	private static readonly int CellHeight = SpreadsheetUiHelpers.DefaultControlHeight;
	private static readonly BorderLineStyle[] Styles = new BorderLineStyle[]
	{
		BorderLineStyle.None, BorderLineStyle.Hairline, BorderLineStyle.Thin, BorderLineStyle.Medium, BorderLineStyle.Thick, BorderLineStyle.Double
	};

	internal static readonly Size PickerSize = new Size(CellWidth * ColumnCount + SpreadsheetUiHelpers.DefaultPickerMargin * 2, CellHeight * RowCount + SpreadsheetUiHelpers.DefaultPickerMargin * 2);

	private Color lineColor = SystemColors.WindowText;

	internal override List<BorderStylePainter> CreateItems()
	{
		List<BorderStylePainter> items = new List<BorderStylePainter>(Styles.Length);
		for (int i = 0; i < Styles.Length; i++)
		{
			BorderStylePainter item = new BorderStylePainter(this, i, Styles[i]);
			item.Bounds = new Rectangle(SpreadsheetUiHelpers.DefaultPickerMargin + (i % ColumnCount) * CellWidth, SpreadsheetUiHelpers.DefaultPickerMargin + (i / ColumnCount) * CellHeight, CellWidth, CellHeight);
			items.Add(item);
		}
		return items;
	}

	internal override int FindNextIndex(int index, bool vertical, bool forward)
	{
		return SpreadsheetUiHelpers.WrapCellIndex(index, RowCount, ColumnCount, vertical, forward);
	}

	internal Color GetLineColor()
	{
		return lineColor;
	}

	internal void SetLineColor(Color value)
	{
		lineColor = value;
	}
}

/// <summary>
/// Grid of the border line styles.
/// </summary>
internal class BorderStylePicker : AutoShapePickerBase<BorderStylePainter>
{
	private BorderContext palette;

	public BorderStylePicker()
	{
	}

	internal override DrawableGroup<BorderStylePainter> CreateItemSource()
	{
		return palette = new BorderContext();
	}

	protected override Size DefaultSize
	{
		get { return BorderContext.PickerSize; }
	}

	/// <summary>
	/// The selected line style; None when nothing is selected.
	/// </summary>
	internal BorderLineStyle GetLineStyle()
	{
		BorderStylePainter item = GetSelectedItem();
		return item == null ? BorderLineStyle.None : item.GetBorderStyle();
	}

	internal void SetLineStyle(BorderLineStyle style)
	{
		SelectWhere(delegate(BorderStylePainter item) { return item.GetBorderStyle() == style; });
	}

	/// <summary>
	/// The colour the sample lines are drawn in.
	/// </summary>
	internal void SetLineColor(Color color)
	{
		if (palette.GetLineColor() != color)
		{
			palette.SetLineColor(color);
			RefreshAll();
		}
	}
}
