/*
 * Builds the fill panel's two gradient drop-downs: a grid of built-in gradient presets and a grid
 * of gradient directions. Each picker creates a list, the list creates a grid that lays its items
 * out in fixed cells and wraps keyboard moves, and each item draws its swatch through
 * GradientDrawing. The direction grid keeps the kind, style and stops set by Configure, which its
 * items read each time they draw. GradientDrawing turns the stops into a GDI+ colour blend,
 * padding both ends and keeping positions in order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using SpreadsheetGear.Shapes;

/// <summary>
/// One built-in gradient of the preset grid, drawn left to right in its stops' colours.
/// </summary>
internal class GradientPresetItem : PickerItemBase
{
	private readonly PresetGradientType preset;

	internal GradientPresetItem(int index, PresetGradientType preset)
		: base(index)
	{
		this.preset = preset;
	}

	internal PresetGradientType GetPreset()
	{
		return preset;
	}

	internal override string GetToolTipText()
	{
		return SpreadsheetUiHelpers.PresetGradientNameText(preset);
	}

	internal override void DrawShape(Graphics g, Rectangle bounds, bool asChoice, bool enabled)
	{
		Rectangle swatch = bounds;
		// Leaves a 2-pixel margin between the swatch and the full bounds, which the frame is drawn
		// over afterwards.
		swatch.Inflate(-2, -2);
		GradientDrawing.FillLinear(g, swatch, GradientPresets.GetPresetStops(preset), 0f, enabled);
		DrawFrame(g, bounds, asChoice, enabled);
	}
}

/// <summary>
/// The built-in gradients in the order of PresetGradientType, four to a row.
/// </summary>
internal class GradientPresetGrid : DrawableGroup<GradientPresetItem>
{
	private const int ColumnCount = 4;
	private const int RowCount = 6;
	private static readonly int CellHeight = SpreadsheetUiHelpers.DefaultControlHeight;
	private static readonly int CellWidth = SpreadsheetUiHelpers.DefaultControlHeight * 2;

	/// <summary>
	/// Width is four cells of twice the control height plus a margin on each side; height is six
	/// rows of one control height plus the two margins.
	/// </summary>
	internal static readonly Size PickerSize = new Size(CellWidth * ColumnCount + SpreadsheetUiHelpers.DefaultPickerMargin * 2, CellHeight * RowCount + SpreadsheetUiHelpers.DefaultPickerMargin * 2);

	internal override List<GradientPresetItem> CreateItems()
	{
		List<GradientPresetItem> items = new List<GradientPresetItem>(ColumnCount * RowCount);
		for (int i = 0; i < ColumnCount * RowCount; i++)
		{
			// The item index is also the enum value, so the grid shows PresetGradientType values 0
			// through 23 in enum order.
			GradientPresetItem item = new GradientPresetItem(i, (PresetGradientType)i);
			// Cell i sits at column i % 4 and row i / 4; for example, i = 5 is placed one cell
			// width right of and one cell height below the top-left cell.
			item.Bounds = new Rectangle(SpreadsheetUiHelpers.DefaultPickerMargin + (i % ColumnCount) * CellWidth, SpreadsheetUiHelpers.DefaultPickerMargin + (i / ColumnCount) * CellHeight, CellWidth, CellHeight);
			items.Add(item);
		}
		return items;
	}

	internal override int FindNextIndex(int index, bool vertical, bool forward)
	{
		return SpreadsheetUiHelpers.WrapCellIndex(index, RowCount, ColumnCount, vertical, forward);
	}
}

internal class GradientPresetList : AutoShapePickerBase<GradientPresetItem>
{
	internal override DrawableGroup<GradientPresetItem> CreateItemSource()
	{
		return new GradientPresetGrid();
	}

	protected override Size DefaultSize
	{
		get { return GradientPresetGrid.PickerSize; }
	}
}

/// <summary>
/// Drop-down of the built-in gradients of the fill panel.
/// </summary>
internal class GradientPresetPicker : DropDownPicker<GradientPresetItem>
{
	public GradientPresetPicker()
	{
	}

	internal override AutoShapePickerBase<GradientPresetItem> CreatePicker()
	{
		return new GradientPresetList();
	}

	internal void AddValueChanged(EventHandler handler)
	{
		Selected += handler;
	}

	internal void SetPreset(PresetGradientType preset)
	{
		Picker.SelectWhere(delegate(GradientPresetItem item) { return item.GetPreset() == preset; });
	}

	/// <summary>
	/// The chosen gradient; Mixed when none is chosen.
	/// </summary>
	internal PresetGradientType GetPreset()
	{
		GradientPresetItem item = PickerSelection;
		// When nothing is selected, Mixed is returned rather than a real preset.
		return item == null ? PresetGradientType.Mixed : item.GetPreset();
	}

	internal void ClearSelection()
	{
		RefreshPicker();
	}
}

/// <summary>
/// One direction of a gradient: an angle for a linear gradient, or a variant (the corner or the
/// centre it spreads from) for the other styles. It is drawn as the gradient it gives.
/// </summary>
internal class GradientDirectionItem : PickerItemBase
{
	private readonly GradientDirectionGrid grid;
	private readonly double angle;
	private readonly FillTypes.GradientVariant variant;

	internal GradientDirectionItem(GradientDirectionGrid grid, int index, double angle, FillTypes.GradientVariant variant)
		: base(index)
	{
		this.grid = grid;
		this.angle = angle;
		this.variant = variant;
	}

	internal double GetAngle()
	{
		return angle;
	}

	internal FillTypes.GradientVariant GetVariant()
	{
		return variant;
	}

	internal override void DrawShape(Graphics g, Rectangle bounds, bool asChoice, bool enabled)
	{
		Rectangle swatch = bounds;
		swatch.Inflate(-2, -2);
		// Value0 items are drawn as linear fills at the item's angle; otherwise the fill spreads
		// from the variant's focus point and is elliptical only for the Circle style.
		if (grid.GetKind() == ToggleKind.Value0)
			GradientDrawing.FillLinear(g, swatch, grid.GetStops(), (float)angle, enabled);
		else
			GradientDrawing.FillFromPoint(g, swatch, grid.GetStops(), grid.GetStyle() == FillTypes.GradientStyle.Circle, GradientDrawing.FocusOf(swatch, variant), enabled);
		DrawFrame(g, bounds, asChoice, enabled);
	}
}

/// <summary>
/// The directions the gradient style offers: eight angles for a linear gradient, else the four
/// corners and the centre.
/// </summary>
internal class GradientDirectionGrid : DrawableGroup<GradientDirectionItem>
{
	private const int ColumnCount = 4;
	private static readonly int CellSize = SpreadsheetUiHelpers.DefaultControlHeight * 2;
	/// <summary>
	/// The eight angles fill two rows of four, in the order shown.
	/// </summary>
	private static readonly double[] Angles = new double[] { 45, 90, 135, 0, 180, 315, 270, 225 };
	private static readonly FillTypes.GradientVariant[] Variants = new FillTypes.GradientVariant[]
	{
		FillTypes.GradientVariant.ToBottomRight, FillTypes.GradientVariant.ToBottom, FillTypes.GradientVariant.ToRight,
		FillTypes.GradientVariant.Default, FillTypes.GradientVariant.ToCenter
	};

	internal static readonly Size PickerSize = new Size(CellSize * ColumnCount + SpreadsheetUiHelpers.DefaultPickerMargin * 2, CellSize * 2 + SpreadsheetUiHelpers.DefaultPickerMargin * 2);

	private ToggleKind kind = ToggleKind.Value0;
	private FillTypes.GradientStyle style = FillTypes.GradientStyle.Linear;
	private FillTypes.GradientStop[] stops = new FillTypes.GradientStop[0];

	internal override List<GradientDirectionItem> CreateItems()
	{
		// Yields 8 angle items for Value0; any other kind yields 5 variant items.
		int count = kind == ToggleKind.Value0 ? Angles.Length : Variants.Length;
		List<GradientDirectionItem> items = new List<GradientDirectionItem>(count);
		for (int i = 0; i < count; i++)
		{
			// Angle items carry the Default variant and variant items carry angle 0, so each
			// getter returns that value for the other kind.
			GradientDirectionItem item = kind == ToggleKind.Value0 ? new GradientDirectionItem(this, i, Angles[i], FillTypes.GradientVariant.Default) : new GradientDirectionItem(this, i, 0, Variants[i]);
			// Cells are square; with four columns, item 4 starts the second row.
			item.Bounds = new Rectangle(SpreadsheetUiHelpers.DefaultPickerMargin + (i % ColumnCount) * CellSize, SpreadsheetUiHelpers.DefaultPickerMargin + (i / ColumnCount) * CellSize, CellSize, CellSize);
			items.Add(item);
		}
		return items;
	}

	internal override int FindNextIndex(int index, bool vertical, bool forward)
	{
		int next = SpreadsheetUiHelpers.WrapCellIndex(index, 2, ColumnCount, vertical, forward);
		// The helper wraps over a full 2 by 4 grid, but the variant grid has only 5 items. If it
		// returns 6, a forward move goes to 0 and a backward move goes to 4.
		return next < Items.Count ? next : (forward ? 0 : Items.Count - 1);
	}

	internal void Configure(ToggleKind kind, FillTypes.GradientStyle style, List<FillTypes.GradientStop> stops)
	{
		// Item count and values depend only on kind, so items are rebuilt only when it changes; a
		// new style or new stops just change how the existing items draw.
		bool rebuild = kind != this.kind;
		this.kind = kind;
		this.style = style;
		// The stops are copied, so later changes to the caller's list do not reach the swatches.
		this.stops = stops.ToArray();
		if (rebuild)
			RecreateItems();
	}

	internal ToggleKind GetKind()
	{
		return kind;
	}

	internal FillTypes.GradientStyle GetStyle()
	{
		return style;
	}

	internal FillTypes.GradientStop[] GetStops()
	{
		return stops;
	}
}

internal class GradientDirectionList : AutoShapePickerBase<GradientDirectionItem>
{
	private GradientDirectionGrid grid;

	internal override DrawableGroup<GradientDirectionItem> CreateItemSource()
	{
		// The grid is kept so the picker can configure it after the list has created it.
		return grid = new GradientDirectionGrid();
	}

	protected override Size DefaultSize
	{
		get { return GradientDirectionGrid.PickerSize; }
	}

	internal GradientDirectionGrid GetGrid()
	{
		return grid;
	}
}

/// <summary>
/// Drop-down of the direction of the fill panel's gradient, drawn in the gradient's own stops.
/// </summary>
internal class GradientDirectionPicker : DropDownPicker<GradientDirectionItem>
{
	private GradientDirectionList list;

	public GradientDirectionPicker()
	{
	}

	internal override AutoShapePickerBase<GradientDirectionItem> CreatePicker()
	{
		return list = new GradientDirectionList();
	}

	internal void AddValueChanged(EventHandler handler)
	{
		Selected += handler;
	}

	/// <summary>
	/// Angles (ToggleKind.Value0) or variants (Value1), drawn in the style and stops given.
	/// </summary>
	internal void Configure(ToggleKind kind, FillTypes.GradientStyle style, List<FillTypes.GradientStop> stops)
	{
		list.GetGrid().Configure(kind, style, stops);
		// After Configure, every swatch is redrawn with the new stops, and the drop-down face is
		// repainted as well.
		list.RefreshAll();
		Invalidate();
	}

	internal ToggleKind GetKind()
	{
		return list.GetGrid().GetKind();
	}

	internal void SetAngle(double angle)
	{
		list.SelectWhere(delegate(GradientDirectionItem item) { return item.GetAngle() == angle; });
	}

	internal void SetVariant(FillTypes.GradientVariant variant)
	{
		list.SelectWhere(delegate(GradientDirectionItem item) { return item.GetVariant() == variant; });
	}

	internal double GetAngle()
	{
		GradientDirectionItem item = PickerSelection;
		// An angle of 0 is returned when nothing is selected.
		return item == null ? 0.0 : item.GetAngle();
	}

	internal FillTypes.GradientVariant GetVariant()
	{
		GradientDirectionItem item = PickerSelection;
		return item == null ? FillTypes.GradientVariant.Default : item.GetVariant();
	}

	internal void ClearSelection()
	{
		RefreshPicker();
	}
}

/// <summary>
/// Draws gradient stops for the pickers. Scheme colours are shown in the default scheme's
/// colours, as no workbook is at hand.
/// </summary>
internal static class GradientDrawing
{
	internal static void FillLinear(Graphics g, Rectangle r, FillTypes.GradientStop[] stops, float angle, bool enabled)
	{
		// Nothing is drawn, and no brush is built, for an empty rectangle.
		if (r.Width <= 0 || r.Height <= 0)
			return;
		// The two system colours show only when Blend returns null, that is, for fewer than two
		// stops.
		using (LinearGradientBrush brush = new LinearGradientBrush(r, SystemColors.Control, SystemColors.ControlDark, angle, true))
		{
			ColorBlend blend = Blend(stops, false, enabled);
			if (blend != null)
				brush.InterpolationColors = blend;
			g.FillRectangle(brush, r);
		}
	}

	/// <summary>
	/// The first stop at the focus, the last at the edge of the ellipse or rectangle.
	/// </summary>
	internal static void FillFromPoint(Graphics g, Rectangle r, FillTypes.GradientStop[] stops, bool ellipse, PointF focus, bool enabled)
	{
		if (r.Width <= 0 || r.Height <= 0)
			return;
		// The shape is twice the swatch size and centred on the focus, so it covers the whole
		// swatch wherever the focus is. For example, a 20 by 10 swatch with its focus at its
		// top-left (0,0) gives (-20,-10,40,20), which reaches the far corner.
		RectangleF area = new RectangleF(focus.X - r.Width, focus.Y - r.Height, r.Width * 2, r.Height * 2);
		using (GraphicsPath path = new GraphicsPath())
		{
			if (ellipse)
				path.AddEllipse(area);
			else
				path.AddRectangle(area);
			using (PathGradientBrush brush = new PathGradientBrush(path))
			{
				// The brush centre is moved to the focus, so the colour of the first stop appears
				// there.
				brush.CenterPoint = focus;
				ColorBlend blend = Blend(stops, true, enabled);
				if (blend != null)
					brush.InterpolationColors = blend;
				g.SetClip(r);
				g.FillRectangle(brush, r);
				g.ResetClip();
			}
		}
	}

	internal static PointF FocusOf(Rectangle r, FillTypes.GradientVariant variant)
	{
		switch (variant)
		{
			case FillTypes.GradientVariant.ToRight: return new PointF(r.Right, r.Top);
			case FillTypes.GradientVariant.ToBottom: return new PointF(r.Left, r.Bottom);
			case FillTypes.GradientVariant.ToBottomRight: return new PointF(r.Right, r.Bottom);
			case FillTypes.GradientVariant.ToCenter: return new PointF(r.Left + r.Width / 2f, r.Top + r.Height / 2f);
			// Default and any other variant spread from the top-left corner.
			default: return new PointF(r.Left, r.Top);
		}
	}

	/// <summary>
	/// A colour blend of the stops; null for fewer than two. A path brush runs from the edge
	/// (position 0) to the centre, so its blend is reversed.
	/// </summary>
	private static ColorBlend Blend(FillTypes.GradientStop[] stops, bool reversed, bool enabled)
	{
		if (stops == null || stops.Length < 2)
			return null;
		int n = stops.Length;
		// Two extra slots pad the ends, since a GDI+ ColorBlend must start at position 0 and end
		// at 1. For example, stops at 0.2 and 0.8 become positions 0, 0.2, 0.8, 1 with colours c0,
		// c0, c1, c1.
		Color[] colors = new Color[n + 2];
		float[] positions = new float[n + 2];
		for (int i = 0; i < n; i++)
		{
			// When reversed, stops are taken from the last and each position p becomes 1 - p. For
			// example, red at 0.2 and blue at 0.8 become blue at 0.2 and red at 0.8.
			FillTypes.GradientStop stop = reversed ? stops[n - 1 - i] : stops[i];
			// The colour is resolved with no workbook, so scheme colours take their default
			// values.
			Color color = SpreadsheetGear.Drawing.Color.GetDrawingColor(stop.Color().ToColorType(null).ToColor(null, false));
			// A disabled swatch is filled entirely in the control colour.
			colors[i + 1] = enabled ? color : SystemColors.Control;
			// Positions are clamped to the range 0 to 1.
			positions[i + 1] = Math.Max(0f, Math.Min(1f, reversed ? 1f - stop.Position() : stop.Position()));
		}
		colors[0] = colors[1];
		colors[n + 1] = colors[n];
		positions[0] = 0f;
		positions[n + 1] = 1f;
		// A running maximum keeps the positions from decreasing; for example, 0.5 followed by 0.3
		// becomes 0.5, 0.5.
		for (int i = 2; i <= n; i++)
			positions[i] = Math.Max(positions[i], positions[i - 1]);
		ColorBlend blend = new ColorBlend(n + 2);
		blend.Colors = colors;
		blend.Positions = positions;
		return blend;
	}
}
