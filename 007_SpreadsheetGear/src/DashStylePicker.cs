/*
 * Provides a dash-style picker built from four cooperating types. DashStylePickerModel builds ten
 * items in a single column, each holding one LineDashStyle. The model also holds one line color,
 * which every item reads when it draws. DashStylePicker is the control over that model: it turns
 * the selected item into a dash style and repaints after a color change. DashStyleEditor creates a
 * DashStylePicker and forwards color and style calls to it. DashStyleHost is a drop-down button
 * for a shape's sheet, enabled only when the services are not read-only.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;
using System.Drawing;
using System.Drawing.Drawing2D;
using Color = System.Drawing.Color;

#region class DashStylePicker
internal class DashStylePicker : AutoShapePickerBase<DashStyleItem>
{
	#region data_members
	/// <summary>
	/// Set only when the base calls CreateItemSource, so the color and style members need that call
	/// to have happened first.
	/// </summary>
	private DashStylePickerModel picker;
	#endregion data_members

	#region constructor
	public DashStylePicker() : base() { }
	#endregion constructor

	#region methods
	internal override DrawableGroup<DashStyleItem> CreateItemSource()
	{	
		// Assigning and returning in one expression gives the base its item source and keeps a
		// typed reference to the same model here.
		return this.picker = new DashStylePickerModel();
	}
	#endregion methods

	#region LineColor
	internal Color GetLineColor()
	{
		return this.picker.GetLineColor();
	}

	internal void SetLineColor(Color value)
	{
		// Items read the color from the model at draw time, so a repaint is needed to show a
		// change; comparing first skips the repaint when the color is unchanged.
		if (this.picker.GetLineColor() != value)
		{
			this.picker.SetLineColor(value);
			this.Invalidate();
		}
	}
	#endregion LineColor
	#region DashStyle
	internal LineDashStyle GetDashStyle()
	{
		DashStyleItem button = this.SelectedItem;
		// With nothing selected, Solid is reported, the same style as item 0.
		if (button == null)
			return LineDashStyle.Solid;
		else
			return button.GetDashStyle();
	}

	internal void SetDashStyle(LineDashStyle value)
	{
		// Each of the ten items has a different style, so the predicate matches at most one item.
		this.SelectWhere((DashStyleItem button) => { return button.GetDashStyle() == value; });
	}
	#endregion DashStyle

	#region properties
	
	#region DefaultSize override
	protected override Size DefaultSize
	{
		// Taken from the model so the control's default size fits the item grid the model lays
		// out.
		get { return DashStylePickerModel.PickerSize; }
	}
	#endregion DefaultSize
	#region SelectedItem property
	private DashStyleItem SelectedItem
	{
		get { return base.GetSelectedItem(); }
	}
	#endregion SelectedItem property

	#endregion properties
}
#endregion class DashStylePicker

#region class DashStyleItem
internal class DashStyleItem : PickerItemBase
{
	private DashStylePickerModel picker;
	private LineDashStyle dashStyle;
	/// <summary>
	/// The picker reference lets the item read the shared line color at draw time instead of
	/// keeping its own copy.
	/// </summary>
	internal DashStyleItem(DashStylePickerModel picker, int index, LineDashStyle dashStyle) : base(index)
	{
		this.picker = picker;
		this.dashStyle = dashStyle;
	}

	#region properties
	
	#region DashStyle
	internal LineDashStyle GetDashStyle()
	{
		return dashStyle;
	}
	#endregion DashStyle
	#region DisplayName
	/// <summary>
	/// Sys styles get the short names and their plain counterparts get "Medium", so SysDash gives
	/// "Dash" and Dash gives "Medium Dash"; any style not listed falls back to its enum name.
	/// </summary>
	internal override string GetToolTipText()
	{
		string name;
		switch (this.GetDashStyle())
		{
			case LineDashStyle.Solid:
				name = "Solid";
				break;
			case LineDashStyle.SysDot:
				name = "Dot";
				break;
			case LineDashStyle.SysDash:
				name = "Dash";
				break;
			case LineDashStyle.SysDashDot:
				name = "Dash Dot";
				break;
			case LineDashStyle.DashDotDot:
				name = "Dash Dot Dot";
				break;
			case LineDashStyle.Dash:
				name = "Medium Dash";
				break;
			case LineDashStyle.DashDot:
				name = "Medium Dash Dot";
				break;
			case LineDashStyle.LongDash:
				name = "Long Dash";
				break;
			case LineDashStyle.LongDashDot:
				name = "Long Dash Dot";
				break;
			case LineDashStyle.LongDashDotDot:
				name = "Long Dash Dot Dot";
				break;
			default:
				name = this.GetDashStyle().ToString();
				break;
		}
		return name;
	}
	#endregion DisplayName
	#endregion

	#region methods

	#region DrawItem override
	internal override void DrawShape(System.Drawing.Graphics graphics, System.Drawing.Rectangle rect, bool pressed, bool selected)
	{
		Color dashColor = this.picker.GetLineColor();
		// The line is inset 7 pixels on each side and drawn through the vertical center; for rect
		// (0,0,100,20) it runs from x 7 to 93 at y 10.
		int x1 = rect.X + 7;
		int x2 = rect.Right - 7;
		int y = rect.Y + rect.Height / 2;

		// A 3-pixel pen with flat caps, so the dash pattern is not stretched by cap ends; the
		// using block disposes the pen after one DrawLine.
		using (Pen pen = ShapeGeometry.CreatePen(dashColor, 3f, LineCap.Flat, LineJoin.Miter, this.dashStyle))
			graphics.DrawLine(pen, x1, y, x2, y);

		// The frame is drawn after the line, so it lies over the line's ends.
		this.DrawFrame(graphics, rect, pressed, selected);
	}
	#endregion DrawItem override

	#endregion methods
}
#endregion class DashStyleItem

#region class DashStylePickerModel
internal class DashStylePickerModel : DrawableGroup<DashStyleItem>
{
	#region constants
	const int DashStylePickerColumnCount = 1;
	const int DashStylePickerRowCount = 10;
	
	/// <summary>
	/// Width is one button plus a margin on each side; height is ten button heights plus a margin
	/// above and below.
	/// </summary>
	internal static readonly Size PickerSize = new Size(SpreadsheetUiHelpers.DashStylePickerButtonWidth + SpreadsheetUiHelpers.DefaultPickerMargin * 2, 
														SpreadsheetUiHelpers.DashStylePickerButtonHeight * DashStylePickerRowCount + SpreadsheetUiHelpers.DefaultPickerMargin * 2);
	#endregion constants

	#region data members
	/// <summary>
	/// Shared by all items built from this model; it starts as the system window text color.
	/// </summary>
	private Color dashColor = System.Drawing.SystemColors.WindowText;
	#endregion data members
	#region constructor
	public DashStylePickerModel() : base()
	{
	}
	#endregion constructor

	#region methods
	#region BuildItems override
	internal override List<DashStyleItem> CreateItems()
	{
		List<DashStyleItem> buttons = new List<DashStyleItem>(DashStylePickerRowCount);
		
		int x = SpreadsheetUiHelpers.DefaultPickerMargin;
		int y = SpreadsheetUiHelpers.DefaultPickerMargin;
		int col = 0;

		for (int index = 0; index < DashStylePickerModel.DashStylePickerRowCount; index ++)
		{
			LineDashStyle dashStyle;
			// This order sets which style each index gets and so the order of the list; the
			// default branch cannot be reached, because the loop stops at 9.
			switch (index)
			{
				case 0: dashStyle = LineDashStyle.Solid; break;
				case 1: dashStyle = LineDashStyle.SysDot; break;
				case 2: dashStyle = LineDashStyle.SysDash; break;
				case 3: dashStyle = LineDashStyle.SysDashDot; break;
				case 4: dashStyle = LineDashStyle.DashDotDot; break;
				case 5: dashStyle = LineDashStyle.Dash; break;
				case 6: dashStyle = LineDashStyle.DashDot; break;
				case 7: dashStyle = LineDashStyle.LongDash; break;
				case 8: dashStyle = LineDashStyle.LongDashDot; break;
				case 9: dashStyle = LineDashStyle.LongDashDotDot; break;
				default: dashStyle = LineDashStyle.Solid; break;
			}
			DashStyleItem button = new DashStyleItem(this, index, dashStyle);
			button.Bounds = new Rectangle(x, y, SpreadsheetUiHelpers.DashStylePickerButtonWidth, SpreadsheetUiHelpers.DashStylePickerButtonHeight);
			x += SpreadsheetUiHelpers.DashStylePickerButtonWidth;
			col++;
			// With a column count of 1, col reaches 1 after every item, so x goes back to the
			// margin and y steps down; item i sits at y = margin + i × button height.
			if (col >= DashStylePickerModel.DashStylePickerColumnCount)
			{
				col = 0;
				x = SpreadsheetUiHelpers.DefaultPickerMargin;
				y += SpreadsheetUiHelpers.DashStylePickerButtonHeight;
			}
			buttons.Add(button);
		}
		return buttons;
	}
	#endregion BuildItems override
	#region GetNextIndex override
	internal override int FindNextIndex(int buttonSize, bool vertical, bool horizontal)
	{
		// Wrapping uses the same row and column counts as CreateItems, so keyboard moves stay
		// inside the ten-item column.
		return SpreadsheetUiHelpers.WrapCellIndex(buttonSize, DashStylePickerModel.DashStylePickerRowCount, DashStylePickerModel.DashStylePickerColumnCount, vertical, horizontal);
	}
	#endregion GetNextIndex override
	#endregion methods

	#region LineColor
	internal Color GetLineColor()
	{
		return this.dashColor;
	}

	internal void SetLineColor(Color value)
	{
		this.dashColor = value;
	}
	#endregion LineColor
}
#endregion class DashStylePickerModel

#region class DashStyleEditor
internal class DashStyleEditor : DropDownPicker<DashStyleItem>
{
	#region data_members
	private DashStylePicker picker;
	#endregion data_members

	#region constructor
	public DashStyleEditor() : base() { }
	#endregion constructor

	#region methods
	internal override AutoShapePickerBase<DashStyleItem> CreatePicker()
	{
		return this.picker = new DashStylePicker();
	}

	internal DashStylePicker GetPicker()
	{
		return this.picker;
	}

	#region LineColor
	internal Color GetLineColor()
	{
		return this.GetPicker().GetLineColor();
	}

	internal void SetLineColor(Color value)
	{
		// Same pattern as the picker: only an actual change updates the model and repaints.
		if (this.GetPicker().GetLineColor() != value)
		{
			this.GetPicker().SetLineColor(value);
			this.Invalidate();
		}
	}
	#endregion LineColor
	#region DashStyle
	internal LineDashStyle GetDashStyle()
	{
		return this.GetPicker().GetDashStyle();
	}

	internal void SetDashStyle(LineDashStyle value)
	{
		this.GetPicker().SetDashStyle(value);
	}
	#endregion DashStyle
	#endregion methods
}
#endregion class DashStyleEditor

#region class DashStyleHost
internal class DashStyleHost : DropDownButtonBase
{
	#region data_members
	private DashStyleHost.DashStyleDropDown dropDown;
	private IShape shape;
	#endregion data_members

	#region constructor
	internal DashStyleHost(IShape shape) : base(shape.Sheet)
	{
		this.shape = shape;
	}
	#endregion constructor

	#region methods
	internal DropDownButtonBase.ListDropDownBase.ItemListBox GetDropDownHost()
	{
		// Null until CreateDropDown has run.
		return this.dropDown.List;
	}

	protected override bool IsDropDownEnabled
	{
		// The drop-down opens only when the services are not read-only.
		get { return !this.Services.IsReadOnly(); }
	}

	protected override ToolStripDropDown CreateDropDown()
	{
		return this.dropDown = new DashStyleHost.DashStyleDropDown(this);
	}

	protected override void ShowDropDown()
	{
		// x aligns the list's right edge with the button's right edge at its minimum width, and y
		// puts it just below the button; a 60-wide button with MinWidth 150 gives x = -90.
		int x = Width - this.GetDropDownHost().MinWidth;
		int y = Height;
		// Layout is applied before Show, so the list has its size when it appears.
		this.GetDropDownHost().ApplyLayout();
		this.DropDownMenu.Show(this, new Point(x, y), ToolStripDropDownDirection.BelowRight);
	}
	#endregion methods

	#region class DashStyleDropDown
	internal class DashStyleDropDown : DropDownButtonBase.ListDropDownBase
	{
		internal DashStyleDropDown(DropDownButtonBase owner) : base(owner)
		{
		}
	}
	#endregion class DashStyleDropDown
}
#endregion class DashStyleHost
