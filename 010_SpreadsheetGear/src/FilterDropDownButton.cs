/*
 * Draws a worksheet filter button and hosts its drop-down menu. The button creates a
 * FormulaBarOwnerAdapter for its shape and takes filter state and items from it. The explicit
 * IFormulaBarOwner members let the adapter fill the nested FilterDropDown with menu items, tree
 * nodes and optional list submenus. The nested drop-down reaches the same adapter through its
 * owner button to rebuild items before opening and to report clicks and closing. Painting adds a
 * funnel icon beside the arrow when the adapter reports an active filter.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

internal class FilterDropDownButton : SpreadsheetDropDownBase, FormulaBarOwnerAdapter.IFormulaBarOwner
{
	private FormulaBarOwnerAdapter adapter;
	/// <summary>
	/// This field is assigned only in CreateDropDown. The interface members that go through
	/// DropDown depend on that call having run first.
	/// </summary>
	private FilterDropDown dropDown;

	internal FilterDropDownButton(SpreadsheetGear.Shapes.IShape A_0) : base(A_0.Sheet)
	{
		this.adapter = new FormulaBarOwnerAdapter(this);
		this.adapter.SetShape(A_0);
	}

	internal FormulaBarOwnerAdapter Adapter
	{
		get
		{
			return this.adapter;
		}
	}

	protected FilterDropDown DropDown
	{
		get
		{
			return this.dropDown;
		}
	}

	/// <summary>
	/// The drop-down is refused when the view is read-only or the worksheet's contents are
	/// protected.
	/// </summary>
	protected override bool CanShowDropDown
	{
		get
		{
			return !this.GetView().IsReadOnly() && !this.GetWorksheet().ProtectContents;
		}
	}

	protected override ToolStripDropDown CreateDropDown()
	{
		return this.dropDown = new FilterDropDown(this);
	}

	protected override void ShowDropDown()
	{
		this.DropDown.PrepareToShow();
		// Anchoring at the button's bottom-right corner with BelowLeft opens the menu under the
		// button, with its right edge lined up to the button's right edge.
		this.GetToolStripDropDown().Show(this, new Point(this.Width, this.Height), ToolStripDropDownDirection.BelowLeft);
	}

	protected override void OnPaintButton(Graphics A_0, Rectangle A_1)
	{
		// DrawRectangle covers Width+1 by Height+1 pixels, so shrinking by one keeps the border
		// inside A_1.
		Rectangle frame = new Rectangle(A_1.X, A_1.Y, A_1.Width - 1, A_1.Height - 1);
		if (this.IsHighlighted())
		{
			EventHelpers.DrawHighlight(A_0, frame);
		}
		else
		{
			A_0.FillRectangle(SystemBrushes.ButtonFace, frame);
			A_0.DrawRectangle(SystemPens.ControlDark, frame);
		}

		Rectangle arrowBounds = A_1;
		Rectangle funnelBounds = Rectangle.Empty;
		GraphicsPath funnel = null;
		if (this.IsFiltered())
		{
			// Both icons take 80% of the button, with a 10% margin and integer division. For a
			// 16x16 button at (0,0), the icon is 12 and the margin 1, so the arrow fills
			// (4,5,12,12) at the bottom-right and the funnel fills (-1,-1,12,12) at the top-left.
			int iconWidth = A_1.Width * 80 / 100;
			int iconHeight = A_1.Height * 80 / 100;
			int marginX = A_1.Width * 10 / 100;
			int marginY = A_1.Height * 10 / 100;
			arrowBounds = new Rectangle(A_1.Right - iconWidth + marginX - 1, A_1.Bottom - iconHeight + marginX, iconWidth, iconHeight);
			funnelBounds = new Rectangle(A_1.X - marginX, A_1.Y - marginY, iconWidth, iconHeight);
			funnel = new GraphicsPath();
			// The funnel outline is a wide top narrowing to a stem, in coordinates between -0.5
			// and 0.5. It is scaled into funnelBounds only at fill time.
			funnel.AddPolygon(new PointF[]
			{
				new PointF(-0.5f, -0.5f),
				new PointF(0.5f, -0.5f),
				new PointF(0.1f, -0.1f),
				new PointF(0.1f, 0.4f),
				new PointF(-0.1f, 0.4f),
				new PointF(-0.1f, -0.1f)
			});
		}

		Brush brush = new SolidBrush(SystemColors.ControlText);
		GraphicsPath arrow = new GraphicsPath();
		// This is a downward-pointing triangle in the same unit coordinates, later fitted to
		// arrowBounds.
		arrow.AddPolygon(new PointF[]
		{
			new PointF(-0.5f, -0.25f),
			new PointF(0.5f, -0.25f),
			new PointF(0f, 0.25f)
		});
		// The finally block disposes the brush and paths even if fitting or filling throws.
		try
		{
			PathHelpers.FitToRectangle(arrow, arrowBounds, 0f, false, false);
			A_0.FillPath(brush, arrow);
			if (funnel != null)
			{
				PathHelpers.FitToRectangle(funnel, funnelBounds, 0f, false, false);
				A_0.FillPath(brush, funnel);
			}
		}
		finally
		{
			brush.Dispose();
			arrow.Dispose();
			if (funnel != null)
			{
				funnel.Dispose();
			}
		}
	}

	private bool IsFiltered()
	{
		// The adapter is queried only while the lock is held, and the finally block releases the
		// lock even if the query throws.
		this.AcquireLock();
		try
		{
			return this.Adapter.IsFiltered();
		}
		finally
		{
			this.ReleaseLock();
		}
	}

	void FormulaBarOwnerAdapter.IFormulaBarOwner.AddMenuItemsInternal(IMenuItem[] A_0)
	{
		CollectionHelpers.AddItems(this.DropDown.Items, A_0);
		this.DropDown.RefreshItems();
	}

	void FormulaBarOwnerAdapter.IFormulaBarOwner.AddTreeNodesInternal(ITreeNodeItem[] A_0)
	{
		CollectionHelpers.AddItems(this.DropDown.GetTreeView().Nodes, A_0);
	}

	void FormulaBarOwnerAdapter.IFormulaBarOwner.GetItemsInsertInfoInternal(IMenuItem A_0, int A_1, out int A_2, out IListDropDown A_3)
	{
		this.DropDown.TryGetDropDown(A_0, A_1, out A_2, out A_3);
	}

	IMenuItem FormulaBarOwnerAdapter.IFormulaBarOwner.CreateWindowMenuItemInternal(MenuCommand A_0, MenuItemOptions A_1, string A_2, string A_3)
	{
		return this.DropDown.CreateMenuItem(A_0, A_1, A_2, A_3);
	}

	IMenuItem FormulaBarOwnerAdapter.IFormulaBarOwner.CreateMenuSeparatorInternal()
	{
		return this.DropDown.CreateSeparator();
	}

	ITreeNodeItem FormulaBarOwnerAdapter.IFormulaBarOwner.CreateCommandMenuItemInternal(object A_0, string A_1, bool A_2)
	{
		return this.DropDown.CreateTreeNode(A_0, A_1, A_2);
	}

	internal class FilterDropDown : SpreadsheetDropDownBase.DropDownBase
	{
		internal FilterDropDown(SpreadsheetDropDownBase A_0) : base(A_0)
		{
		}

		/// <summary>
		/// A_2 always comes back as 5. Only when A_1 exceeds it does A_0, which must be a
		/// ToolStripMenuItem, get a submenu holding a single-select list, returned in A_3. For
		/// example, A_1 of 8 creates the list, while A_1 of 5 leaves A_3 null.
		/// </summary>
		internal void TryGetDropDown(IMenuItem A_0, int A_1, out int A_2, out IListDropDown A_3)
		{
			A_2 = 5;
			A_3 = null;
			if (A_1 > A_2)
			{
				ToolStripMenuItem menuItem = A_0 as ToolStripMenuItem;
				ListDropDownControl list = new ListDropDownControl();
				list.SetMultiSelect(false);
				list.AddSelectionChanged(new EventHandler(this.OnListSelectionChanged));
				ToolStripControlHost host = new ToolStripControlHost(list);
				ToolStripDropDown listDropDown = new ToolStripDropDown();
				listDropDown.Items.Add(host);
				menuItem.DropDown = listDropDown;
				A_3 = list;
			}
		}

		/// <summary>
		/// The adapter is told first, then the items are rebuilt from its current list, and only
		/// then does the base open logic run.
		/// </summary>
		protected override void OnBeforeOpen()
		{
			this.Adapter.OnDropDownOpening();
			this.BuildItems(this.Adapter.GetItems());
			base.OnBeforeOpen();
		}

		protected override void OnItemsChanged(object A_0)
		{
			this.Adapter.HandleItem(A_0);
		}

		protected override void OnClosed(ToolStripDropDownClosedEventArgs e)
		{
			base.OnClosed(e);
			this.Adapter.OnDropDownClosed();
		}

		protected override void OnPaintItem(Graphics A_0, ToolStripMenuItem A_1)
		{
			Rectangle content = A_1.ContentRectangle;
			// The color label item gets a bold header on a highlight. Cell and font color items
			// get a filled swatch from the color in their Tag, which must be a ColorFilterEntry.
			// All other items use the base painting.
			switch (A_1.Name)
			{
			case "filterColorLabelMenuItem":
				{
					Rectangle background = new Rectangle(content.X, content.Y - 1, content.Width, content.Height + 1);
					EventHelpers.DrawHighlight(A_0, background);
					EventHelpers.DrawText(A_0, FontStyle.Bold, content, A_1.Text, true);
					break;
				}
			case "filterCellColorMenuItem":
			case "filterFontColorMenuItem":
				{
					int left = this.DisplayRectangle.X;
					// The swatch is 5 pixels shorter than the item and centered: a height of 20
					// gives a 15-pixel swatch starting 2 pixels below content.Y.
					int swatchHeight = content.Height - 5;
					int swatchTop = content.Y + (content.Height - swatchHeight) / 2;
					Rectangle swatch = new Rectangle(left + 3, swatchTop, content.Width - left * 2 - 2, swatchHeight);
					using (Brush brush = EventHelpers.CreateBrush(((ColorFilterEntry)A_1.Tag).GetColor()))
					{
						A_0.FillRectangle(brush, swatch);
					}
					A_0.DrawRectangle(SystemPens.ControlDark, swatch);
					break;
				}
			default:
				base.OnPaintItem(A_0, A_1);
				break;
			}
		}

		private FilterDropDownButton Button
		{
			get
			{
				return (FilterDropDownButton)this.GetOwner();
			}
		}

		private FormulaBarOwnerAdapter Adapter
		{
			get
			{
				return this.Button.Adapter;
			}
		}

		private void OnListSelectionChanged(object A_0, EventArgs A_1)
		{
			// Selection changes are ignored while IsUpdating is true. Otherwise all menus close
			// before the selection is handled as an item click.
			if (this.IsUpdating())
			{
				return;
			}
			this.CloseAll();
			this.HandleItemClick(A_0);
		}
	}
}
