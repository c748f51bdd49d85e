using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using SpreadsheetGear;
using Color = System.Drawing.Color;
using SystemColors = System.Drawing.SystemColors;

/// <summary>
/// One fill pattern of the pattern grid, drawn in the grid's pattern colour over its fill colour.
/// </summary>
internal class PatternItem : PickerItemBase
{
	private PatternPalette palette;
	private Pattern pattern;

	internal PatternItem(PatternPalette palette, int index, Pattern pattern)
		: base(index)
	{
		this.palette = palette;
		this.pattern = pattern;
	}

	internal Pattern GetPattern()
	{
		return pattern;
	}

	internal override string GetToolTipText()
	{
		return pattern.ToString();
	}

	internal override void DrawShape(Graphics g, Rectangle bounds, bool asChoice, bool enabled)
	{
		Rectangle swatch = bounds;
		swatch.Inflate(-2, -2);
		Color fore = enabled ? palette.GetPatternColor() : SystemColors.GrayText;
		Color back = enabled ? palette.GetFillColor() : SystemColors.Control;
		if (pattern == Pattern.None)
		{
			g.FillRectangle(SystemBrushes.Window, swatch);
			if (asChoice)
				SpreadsheetUiHelpers.DrawCenteredText(g, FontStyle.Regular, swatch, "None", enabled);
		}
		else if (pattern == Pattern.Solid)
		{
			using (SolidBrush brush = new SolidBrush(back))
				g.FillRectangle(brush, swatch);
		}
		else
		{
			using (HatchBrush brush = new HatchBrush(ShapeGeometry.ToHatchStyle(pattern), fore, back))
				g.FillRectangle(brush, swatch);
		}
		swatch.Width--;
		swatch.Height--;
		g.DrawRectangle(SystemPens.ControlDark, swatch);
		DrawFrame(g, bounds, asChoice, enabled);
	}
}

/// <summary>
/// The eighteen cell fill patterns in three rows of six, with the colours they are shown in.
/// </summary>
internal class PatternPalette : DrawableGroup<PatternItem>
{
	private const int ColumnCount = 6;
	private const int RowCount = 3;
	private static readonly int CellSize = SpreadsheetUiHelpers.DefaultControlHeight;
	private static readonly Pattern[] Patterns = new Pattern[]
	{
		Pattern.None, Pattern.Solid, Pattern.Gray75, Pattern.Gray50, Pattern.Gray25, Pattern.Gray16,
		Pattern.Gray8, Pattern.Horizontal, Pattern.Vertical, Pattern.Down, Pattern.Up, Pattern.Checker,
		Pattern.SemiGray75, Pattern.LightHorizontal, Pattern.LightVertical, Pattern.LightDown, Pattern.LightUp, Pattern.Grid
	};

	internal static readonly Size PickerSize = new Size(CellSize * ColumnCount + SpreadsheetUiHelpers.DefaultPickerMargin * 2, CellSize * RowCount + SpreadsheetUiHelpers.DefaultPickerMargin * 2);

	private Color fillColor = SystemColors.Window;
	private Color patternColor = SystemColors.WindowText;

	internal override List<PatternItem> CreateItems()
	{
		List<PatternItem> items = new List<PatternItem>(Patterns.Length);
		for (int i = 0; i < Patterns.Length; i++)
		{
			PatternItem item = new PatternItem(this, i, Patterns[i]);
			item.Bounds = new Rectangle(SpreadsheetUiHelpers.DefaultPickerMargin + (i % ColumnCount) * CellSize, SpreadsheetUiHelpers.DefaultPickerMargin + (i / ColumnCount) * CellSize, CellSize, CellSize);
			items.Add(item);
		}
		return items;
	}

	internal override int FindNextIndex(int index, bool vertical, bool forward)
	{
		return SpreadsheetUiHelpers.WrapCellIndex(index, RowCount, ColumnCount, vertical, forward);
	}

	internal Color GetFillColor()
	{
		return fillColor;
	}

	internal void SetFillColor(Color value)
	{
		fillColor = value;
	}

	internal Color GetPatternColor()
	{
		return patternColor;
	}

	internal void SetPatternColor(Color value)
	{
		patternColor = value;
	}
}

/// <summary>
/// Grid of the fill patterns; while it is open in a PatternPicker2 that drop-down is its editor.
/// </summary>
internal class PatternPicker : AutoShapePickerBase<PatternItem>
{
	private PatternPalette palette;

	public PatternPicker()
	{
	}

	internal override DrawableGroup<PatternItem> CreateItemSource()
	{
		return palette = new PatternPalette();
	}

	protected override Size DefaultSize
	{
		get { return PatternPalette.PickerSize; }
	}

	/// <summary>
	/// The selected pattern; None when nothing is selected.
	/// </summary>
	internal Pattern GetPattern()
	{
		PatternItem item = GetSelectedItem();
		return item == null ? Pattern.None : item.GetPattern();
	}

	internal void SetPattern(Pattern pattern)
	{
		SelectWhere(delegate(PatternItem item) { return item.GetPattern() == pattern; });
	}

	internal void ClearValue()
	{
		DeselectAll();
	}

	internal bool HasEditor()
	{
		return HasPopupHost();
	}

	internal DropDownPicker<PatternItem> GetEditor()
	{
		return GetPopupHost();
	}

	/// <summary>
	/// The cells' fill colour, under the pattern.
	/// </summary>
	internal void SetForeColor(Color color)
	{
		palette.SetFillColor(color);
		RefreshAll();
	}

	/// <summary>
	/// The pattern colour, drawn over the fill.
	/// </summary>
	internal void SetBackColor(Color color)
	{
		palette.SetPatternColor(color);
		RefreshAll();
	}
}

/// <summary>
/// Drop-down showing the current fill pattern and opening the pattern grid below it.
/// </summary>
internal class PatternPicker2 : DropDownPicker<PatternItem>
{
	private bool patternDefined = true;

	public PatternPicker2()
	{
	}

	internal override AutoShapePickerBase<PatternItem> CreatePicker()
	{
		return new PatternPicker();
	}

	internal PatternPicker GetDropDown()
	{
		return (PatternPicker)Picker;
	}

	internal void SetForeColor(Color color)
	{
		GetDropDown().SetForeColor(color);
		Invalidate();
	}

	internal void SetBackColor(Color color)
	{
		GetDropDown().SetBackColor(color);
		Invalidate();
	}

	/// <summary>
	/// False for a selection whose cells have different patterns: no pattern is shown.
	/// </summary>
	internal void SetPatternDefined(bool value)
	{
		patternDefined = value;
		Invalidate();
	}

	internal override PatternItem CurrentItem
	{
		get { return patternDefined ? base.CurrentItem : null; }
	}
}
