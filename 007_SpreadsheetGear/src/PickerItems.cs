/*
 * Grid items for two pickers: a fill colour cell that wraps a SpreadsheetGear colour, and a chart
 * subtype cell that asks its ChartTypePicker2 for the chart type at its own index. Each draws its
 * content and then calls DrawFrame, so the base class adds the hot or selected frame on top.
 */
using System;
using System.Drawing;
using SpreadsheetGear.Charts;

/// <summary>
/// A colour offered by a fill colour picker.
/// </summary>
internal class ColorSwatch
{
	private SpreadsheetGear.Color color;

	internal ColorSwatch(SpreadsheetGear.Color color)
	{
		this.color = color;
	}

	internal SpreadsheetGear.Color GetColor()
	{
		return color;
	}
}

/// <summary>
/// One colour of a fill colour picker, drawn as a swatch.
/// </summary>
internal class FillPickerButton : PickerItemBase
{
	private FillColorPicker picker;
	private ColorSwatch swatch;

	internal FillPickerButton(FillColorPicker picker, int index, ColorSwatch swatch)
		: base(index)
	{
		this.picker = picker;
		this.swatch = swatch;
	}

	internal ColorSwatch GetSwatch()
	{
		return swatch;
	}

	internal override string GetToolTipText()
	{
		return SpreadsheetGear.Drawing.Color.GetDrawingColor(swatch.GetColor()).Name;
	}

	internal override void DrawShape(Graphics g, Rectangle bounds, bool asChoice, bool enabled)
	{
		Rectangle r = bounds;
		// The 2-pixel inset leaves room for the frame that DrawFrame draws around the full bounds.
		r.Inflate(-2, -2);
		// A disabled picker shows the control colour instead of the swatch, so every cell looks
		// alike.
		using (SolidBrush brush = new SolidBrush(enabled ? SpreadsheetGear.Drawing.Color.GetDrawingColor(swatch.GetColor()) : System.Drawing.SystemColors.Control))
			g.FillRectangle(brush, r);
		// DrawRectangle reaches one pixel past the width and height, so shrinking by one keeps the
		// outline on the filled area.
		r.Width--;
		r.Height--;
		g.DrawRectangle(System.Drawing.SystemPens.ControlDark, r);
		DrawFrame(g, bounds, asChoice, enabled);
	}
}

/// <summary>
/// One chart subtype of a chart type picker; it shows the subtype's name.
/// </summary>
internal class PickerItem : PickerItemBase
{
	private ChartTypePicker2 picker;

	internal PickerItem(ChartTypePicker2 picker, int index)
		: base(index)
	{
		this.picker = picker;
	}

	internal ChartType GetChartType()
	{
		return picker.ChartTypeAt(GetIndex());
	}

	internal override string GetToolTipText()
	{
		return GetChartType().ToString();
	}

	internal override void DrawShape(Graphics g, Rectangle bounds, bool asChoice, bool enabled)
	{
		g.FillRectangle(System.Drawing.SystemBrushes.Window, bounds);
		// The cell shows a one-based number rather than a name: index 0 draws "1".
		SpreadsheetUiHelpers.DrawCenteredText(g, FontStyle.Regular, bounds, (GetIndex() + 1).ToString(), enabled);
		DrawFrame(g, bounds, asChoice, enabled);
	}
}
