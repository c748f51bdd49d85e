/*
 * Implements an AutoFilter drop-down button. Its AutoFilterData fills a FilterDropDown through the
 * IFilterMenuHost callbacks, which add items, separators, tree nodes and submenus. Opening reloads
 * the menu: Populate refreshes the filter data, shows the check mark when a custom filter exists,
 * and then sizes the tree. Menu clicks, OK and submenu panel actions reach
 * AutoFilterData.HandleMenuCommand inside a command group. Closing the menu releases its temporary
 * workbook, and the button draws an extra glyph while its column is filtered.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using SpreadsheetGear.Shapes;

internal class FilterButton : DropDownButtonBase, AutoFilterData.IFilterMenuHost
{
	/// <summary>
	/// By the time this body runs, _dropDown is already set, because the base constructor calls
	/// CreateDropDown.
	/// </summary>
	internal FilterButton(IShape shape) : base(shape.Sheet)
	{
		_filterData = new AutoFilterData(this);
		// Runs after the field is set because Attach may call back into this host.
		_filterData.Attach(shape);
	}

	internal AutoFilterData Context { get { return _filterData; } }

	protected FilterDropDown DropDown { get { return _dropDown; } }

	/// <summary>
	/// The drop-down opens by mouse only when the UI is not read-only and the worksheet's contents
	/// are not protected.
	/// </summary>
	protected override bool IsDropDownEnabled { get { return !Services.IsReadOnly() && !Worksheet.ProtectContents; } }

	protected override ToolStripDropDown CreateDropDown() { return _dropDown = new FilterDropDown(this); }

	/// <summary>
	/// Point(Width, Height) is the button's bottom-right corner, and BelowLeft opens the menu
	/// downward and to the left from that point.
	/// </summary>
	protected override void ShowDropDown() { DropDown.Reload(); DropDownMenu.Show(this, new Point(Width, Height), ToolStripDropDownDirection.BelowLeft); }

	/// <summary>
	/// The menu (with the controls it hosts) goes with the button, not later on the finalizer thread.
	/// </summary>
	protected override void Dispose(bool disposing) { if (disposing) _dropDown.Dispose(); base.Dispose(disposing); }

	/// <summary>
	/// When the column is not filtered, the result matches the base drawing. When it is filtered,
	/// the arrow shrinks to 80% and moves toward the bottom-right, and a six-point funnel shape is
	/// drawn at the top-left. For example, a 16 by 16 button gives grayX and grayY of 12 and blackX
	/// and blackY of 1, so the arrow goes in (4,5,12,12) and the funnel in (-1,-1,12,12).
	/// </summary>
	protected override void DrawButton(Graphics g, Rectangle r)
	{
		Rectangle r2 = new Rectangle(r.X, r.Y, r.Width - 1, r.Height - 1);
		if (IsOpen)
			SpreadsheetUiHelpers.DrawSelectionHighlight(g, r2);
		else
		{
			g.FillRectangle(SystemBrushes.ButtonFace, r2);
			g.DrawRectangle(SystemPens.ControlDark, r2);
		}

		// Draw triangle.
		Rectangle triangleRect = r;
		Rectangle grayTriangleRect = Rectangle.Empty;
		GraphicsPath triangle2 = null;
		if (IsFiltered())
		{
			int left = r.X;
			int top = r.Y;
			int width = r.Width;
			int height = r.Height;
			int right = r.Right;
			int bottom = r.Bottom;
			int grayX = width * 80 / 100;
			int grayY = height * 80 / 100;
			int blackX = width * 10 / 100;
			int blackY = height * 10 / 100;
			triangleRect = new Rectangle(right - grayX + blackX - 1, bottom - grayY + blackX, grayX, grayY);
			grayTriangleRect = new Rectangle(left - blackX, top - blackY, grayX, grayY);
			PointF[] points2 = new PointF[] { new PointF(-.5f, -.5f), new PointF(.5f, -.5f), new PointF(.1f, -.1f), new PointF(.1f, .4f), new PointF(-.1f, .4f), new PointF(-.1f, -.1f) };
			triangle2 = new GraphicsPath();
			triangle2.AddPolygon(points2);
		}
		Brush blackBrush = new SolidBrush(SystemColors.ControlText);
		PointF[] points = new PointF[] { new PointF(-.5f, -.25f), new PointF(.5f, -.25f), new PointF(0, .25f) };
		GraphicsPath triangle = new GraphicsPath();
		triangle.AddPolygon(points);
		try
		{
			ShapeGeometry.TransformPath(triangle, triangleRect, 0f, false, false);
			g.FillPath(blackBrush, triangle);
			if (triangle2 != null)
			{
				ShapeGeometry.TransformPath(triangle2, grayTriangleRect, 0f, false, false);
				g.FillPath(blackBrush, triangle2);
			}
		}
		finally
		{
			blackBrush.Dispose();
			triangle.Dispose();
			if (triangle2 != null)
				triangle2.Dispose();
		}
	}

	/// <summary>
	/// The query runs inside a command group, and the group is ended in finally even if the query
	/// throws.
	/// </summary>
	private bool IsFiltered()
	{
		BeginCommandGroup();
		try
		{
			return Context.IsFiltered();
		}
		finally
		{
			EndCommandGroup();
		}
	}

	/// <summary>
	/// BuildItems runs after the items are added, so the tree and the OK/Cancel row always come
	/// after them.
	/// </summary>
	void AutoFilterData.IFilterMenuHost.AddItems(CheckableItem[] items) { WorkbookHelpers.AddItems(DropDown.Items, items); DropDown.BuildItems(); }

	void AutoFilterData.IFilterMenuHost.AddNodes(IMenuItem[] nodes) { WorkbookHelpers.ReplaceItems(DropDown.Tree.Nodes, nodes); }

	void AutoFilterData.IFilterMenuHost.BuildSubmenu(CheckableItem item, int itemCount, out int maxItems, out INodeCollection info) { DropDown.BuildSubmenu(item, itemCount, out maxItems, out info); }

	CheckableItem AutoFilterData.IFilterMenuHost.CreateItem(MenuItemKind kind, MenuItemMode options, string name, string text) { return DropDown.CreateItem(kind, options, name, text); }

	CheckableItem AutoFilterData.IFilterMenuHost.CreateSeparator() { return DropDown.CreateSeparator(); }

	IMenuItem AutoFilterData.IFilterMenuHost.CreateNode(object tag, string text, bool isChecked) { return DropDown.CreateNode(tag, text, isChecked); }

	internal class FilterDropDown : DropDownButtonBase.CheckTreeDropDown
	{
		internal FilterDropDown(DropDownButtonBase owner) : base(owner) { }

		/// <summary>
		/// With itemCount of 5 or fewer, nothing is built and info stays null. With more than 5,
		/// the item gets a submenu holding a FilterPanel without buttons, and that panel is
		/// returned as info for the caller to fill.
		/// </summary>
		internal void BuildSubmenu(CheckableItem item, int itemCount, out int maxItems, out INodeCollection info)
		{
			maxItems = 5;
			info = null;
			if (itemCount > maxItems)
			{
				ToolStripMenuItem menuItem = item as ToolStripMenuItem;
				FilterPanel panel = new FilterPanel();
				panel.SetShowButtons(false);
				panel.AddActionHandler(new EventHandler(OnPanelAction));
				ToolStripControlHost host = new ToolStripControlHost(panel);
				ToolStripDropDown subMenu = new ToolStripDropDown();
				subMenu.Items.Add(host);
				menuItem.DropDown = subMenu;
				info = panel;
			}
		}

		/// <summary>
		/// The data is refreshed first, so HasCustomFilter reads the current filter; the base then
		/// sizes the tree and buttons.
		/// </summary>
		protected override void Populate()
		{
			FilterData.Refresh();
			SetShowCheckMark(FilterData.HasCustomFilter());
			base.Populate();
		}

		protected override void HandleAction(object sender) { FilterData.HandleMenuCommand(sender); }

		protected override void OnClosed(ToolStripDropDownClosedEventArgs e) { base.OnClosed(e); FilterData.ReleaseTempWorkbook(); }

		/// <summary>
		/// Chooses by item name. The colour label draws a highlighted band with bold, centred text.
		/// Cell and font colour items draw a bordered swatch in the colour that ᜀ() returns from
		/// the item's ColorEntry tag. For example, with a content width of 100, height 20 and
		/// DisplayRectangle.X of 2, the swatch sits at x 5, is 94 by 15, and starts 2 below the
		/// top.
		/// </summary>
		protected override void DrawItem(Graphics g, ToolStripMenuItem item)
		{
			Rectangle r = item.ContentRectangle;
			int x = r.X;
			int y = r.Y;
			int width = r.Width;
			int height = r.Height;
			switch (item.Name)
			{
				case "filterColorLabelMenuItem":
					{
						string text = item.Text;
						Rectangle labelRect = new Rectangle(x, y - 1, width, height + 1);
						SpreadsheetUiHelpers.DrawSelectionHighlight(g, labelRect);
						SpreadsheetUiHelpers.DrawCenteredText(g, FontStyle.Bold, r, text, true);
						return;
					}
				case "filterCellColorMenuItem":
				case "filterFontColorMenuItem":
					{
						int left = DisplayRectangle.X;
						int swatchX = left + 3;
						int swatchWidth = width - left * 2 - 2;
						int swatchHeight = height - 5;
						int swatchY = y + (height - swatchHeight) / 2;
						Rectangle swatchRect = new Rectangle(swatchX, swatchY, swatchWidth, swatchHeight);
						Brush brush = new SolidBrush(SpreadsheetGear.Drawing.Color.GetDrawingColor(((ColorEntry)item.Tag).ᜀ()));
						using (brush)
						{
							g.FillRectangle(brush, swatchRect);
						}
						g.DrawRectangle(SystemPens.ControlDark, swatchRect);
						return;
					}
				default:
					base.DrawItem(g, item);
					return;
			}
		}

		private FilterButton Button { get { return (FilterButton)this.Owner; } }

		private AutoFilterData FilterData { get { return this.Button.Context; } }

		/// <summary>
		/// Ignored during Reload, so panel events raised while filling do not act; otherwise the
		/// menu closes and the action runs.
		/// </summary>
		private void OnPanelAction(object sender, EventArgs e)
		{
			if (IsPopulating)
				return;
			CloseOwner();
			RunAction(sender);
		}
	}

	private readonly AutoFilterData _filterData;
	private FilterDropDown _dropDown;
}
