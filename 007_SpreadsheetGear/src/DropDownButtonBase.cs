/*
 * Implements a custom-painted button that opens a tool-strip drop-down, together with three
 * drop-down bases it can host: a menu that batches its work, a menu with a checkbox tree and
 * OK/Cancel buttons, and a single list box. The button builds its drop-down once, in its
 * constructor, through the subclass's CreateDropDown. SetOpen passes opening to the subclass's
 * ShowDropDown. Each drop-down then calls SetOpenFlag from its OnOpened and OnClosed, so the
 * button repaints as highlighted or plain. Menu population and actions run between
 * BeginCommandGroup and EndCommandGroup on the shared PanelContext, and their exceptions go to
 * ReportError instead of propagating.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using SpreadsheetGear;
using SpreadsheetGear.Commands;

internal abstract class DropDownButtonBase : Control
{
	/// <summary>
	/// CreateDropDown is a virtual call made from this constructor, so a subclass override runs
	/// before the subclass's own constructor body. When the sheet is not an IWorksheet, the as-cast
	/// leaves _worksheet null, and Worksheet then returns null.
	/// </summary>
	internal DropDownButtonBase(ISheet sheet)
	{
		_worksheet = sheet as IWorksheet;
		_services = PanelContext.GetUIManager(sheet.WorkbookSet);
		components = new System.ComponentModel.Container();
		_contextMenu = this.CreateDropDown();
		_isOpen = false;
		// Double buffering with AllPaintingInWmPaint and UserPaint, plus the empty
		// OnPaintBackground, leaves DrawButton as the only painter. ResizeRedraw repaints the face
		// whenever the size changes.
		DoubleBuffered = true;
		SetStyle(ControlStyles.AllPaintingInWmPaint, true);
		SetStyle(ControlStyles.UserPaint, true);
		SetStyle(ControlStyles.ResizeRedraw, true);
		SetStyle(ControlStyles.FixedHeight, true);
	}

	protected abstract bool IsDropDownEnabled { get; }

	protected abstract ToolStripDropDown CreateDropDown();

	protected abstract void ShowDropDown();

	internal ToolStripDropDown DropDownMenu { get { return _contextMenu; } }

	/// <summary>
	/// Does nothing when the state already matches. Opening does not set the flag here; the flag
	/// flips only when the drop-down's OnOpened calls SetOpenFlag(true). Closing focuses the button
	/// first, so focus comes back from the drop-down, and then closes the menu with the ItemClicked
	/// reason.
	/// </summary>
	internal void SetOpen(bool open)
	{
		if (this.IsOpen != open)
		{
			if (open)
			{
				this.ShowDropDown();
				return;
			}
			this.Focus();
			_contextMenu.Close(ToolStripDropDownCloseReason.ItemClicked);
		}
	}

	protected CommandManager Commands { get { return this.Services.GetCommandManager(); } }

	protected bool IsOpen { get { return _isOpen; } }

	/// <summary>
	/// Clearing the flag also clears _painted, so OnMouseDown ignores clicks until OnPaint has run
	/// once after the close. A mouse-down that arrives before that repaint, such as the one that
	/// just dismissed the drop-down, does not reopen it.
	/// </summary>
	protected void SetOpenFlag(bool value)
	{
		if (_isOpen != value)
		{
			_isOpen = value;
			if (!_isOpen)
				_painted = false;
			this.Invalidate();
		}
	}

	protected IWorksheet Worksheet { get { return _worksheet; } }

	protected PanelContext Services { get { return _services; } }

	protected override void Dispose(bool disposing) { if (disposing && components != null) components.Dispose(); base.Dispose(disposing); }

	/// <summary>
	/// Must be paired with EndCommandGroup; callers in this code do the pairing inside try/finally.
	/// </summary>
	protected void BeginCommandGroup() { this.Services.BeginUpdate(); }

	protected void EndCommandGroup() { this.Services.EndUpdate(); }

	/// <summary>
	/// Claims Return, Up and Down as input keys, so they reach OnKeyDown and are not used for
	/// dialog navigation. The modifier bits are masked off, so Shift+Down also counts.
	/// </summary>
	protected override bool IsInputKey(Keys key)
	{
		switch (key & Keys.KeyCode) { case Keys.Return: case Keys.Up: case Keys.Down: return true; }
		return base.IsInputKey(key);
	}

	/// <summary>
	/// When the control is enabled, Return, Up and Down open the drop-down and mark the key
	/// handled. Every other key, and any key on a disabled control, leaves Handled false.
	/// </summary>
	protected override void OnKeyDown(KeyEventArgs e)
	{
		base.OnKeyDown(e);

		if (this.Enabled)
		{
			e.Handled = true;
			switch (e.KeyCode) { case Keys.Return: case Keys.Up: case Keys.Down: SetOpen(true); return; }
			e.Handled = false;
		}
		else e.Handled = false;
	}

	protected override void OnMouseDown(MouseEventArgs e)
	{
		base.OnMouseDown(e);

		// A mouse press opens the drop-down only when the control is enabled, the subclass allows
		// it, and the button has painted since it last closed.
		if (this.Enabled && this.IsDropDownEnabled && _painted)
			SetOpen(true);
	}

	/// <summary>
	/// Setting _painted after drawing re-arms opening by mouse.
	/// </summary>
	protected override void OnPaint(PaintEventArgs e) { Graphics graphics = e.Graphics; Rectangle r = this.ClientRectangle; DrawButton(graphics, r); _painted = true; }

	/// <summary>
	/// Left empty so the background is not erased separately; DrawButton covers the whole face
	/// itself.
	/// </summary>
	protected override void OnPaintBackground(PaintEventArgs pe) {}

	/// <summary>
	/// The outline rectangle is one pixel narrower and shorter, so its right and bottom edges fall
	/// inside the client area. When open, a selection highlight replaces the button-face fill and
	/// border.
	/// </summary>
	protected virtual void DrawButton(Graphics graphics, Rectangle r)
	{
		Rectangle r2 = new Rectangle(r.X, r.Y, r.Width - 1, r.Height - 1);
		if (IsOpen)
			SpreadsheetUiHelpers.DrawSelectionHighlight(graphics, r2);
		else
		{
			graphics.FillRectangle(SystemBrushes.ButtonFace, r2);
			graphics.DrawRectangle(SystemPens.ControlDark, r2);
		}

		// Draw triangle.
		Rectangle triangleRect = r;
		Brush blackBrush = new SolidBrush(System.Drawing.SystemColors.ControlText);
		// The points lie around the origin, one unit wide and half a unit tall, with the apex
		// pointing down. TransformPath is then called with the whole client rectangle.
		PointF[] points = new PointF[] { new PointF(-.5f, -.25f), new PointF(.5f, -.25f), new PointF(0, .25f) };
		GraphicsPath triangle = new GraphicsPath();
		triangle.AddPolygon(points);
		try
		{
			ShapeGeometry.TransformPath(triangle, triangleRect, 0f, false, false);
			graphics.FillPath(blackBrush, triangle);
		}
		finally
		{
			blackBrush.Dispose();
			triangle.Dispose();
		}
	}

	private IContainer components;
	private ToolStripDropDown _contextMenu;
	private PanelContext _services;
	private IWorksheet _worksheet;
	/// <summary>
	/// True once OnPaint has run since the last close; OnMouseDown checks it before opening.
	/// </summary>
	private bool _painted;
	private bool _isOpen;

	/// <summary>
	/// A menu drop-down whose lower part is a checkbox tree above a row with OK and Cancel.
	/// Checking a node spreads to related nodes through WorkbookHelpers. OK closes the menu and
	/// runs the action; Cancel only closes it.
	/// </summary>
	internal abstract class CheckTreeDropDown : DropDownButtonBase.MenuDropDownBase
	{
		internal CheckTreeDropDown(DropDownButtonBase owner) : base(owner) { }

		protected bool ShowsCheckMark { get { return _showCheckMark; } }

		protected void SetShowCheckMark(bool value) { _showCheckMark = value; }

		internal TreeView Tree { get { return _tree; } }

		/// <summary>
		/// Appends separator, tree, separator and button panel after whatever items are already in
		/// Items.
		/// </summary>
		internal virtual void BuildItems()
		{
			this.Items.Add(new ToolStripSeparator());
			this.Items.Add(new ToolStripControlHost(_tree));
			this.Items.Add(new ToolStripSeparator());
			this.Items.Add(new ToolStripControlHost(_buttonPanel));
		}

		/// <summary>
		/// Name and Text both take the text, so a node can be looked up by key using the same
		/// string it displays.
		/// </summary>
		internal IMenuItem CreateNode(object tag, string text, bool isChecked)
		{
			return new CheckableTreeNode() { Checked = isChecked, Name = text, Text = text, Tag = tag };
		}

		/// <summary>
		/// Runs from the MenuDropDownBase constructor, so the tree and buttons exist before any
		/// Populate. The base call afterwards installs the CheckMenuRenderer that OnPaint casts to.
		/// </summary>
		protected override void InitializeComponents()
		{
			_tree = new TreeView();
			_buttonPanel = new UserControl();
			_okButton = new PlainButton();
			_cancelButton = new PlainButton();
			_tree.BorderStyle = BorderStyle.None;
			_tree.CheckBoxes = true;
			_tree.AfterCheck += new TreeViewEventHandler(OnAfterCheck);
			_tree.BeforeCheck += new TreeViewCancelEventHandler(OnBeforeCheck);
			_tree.MouseDown += new MouseEventHandler(OnTreeMouseDown);
			_tree.NodeMouseClick += new TreeNodeMouseClickEventHandler(OnNodeMouseClick);
			_tree.AfterCollapse += new TreeViewEventHandler(OnAfterCollapse);
			_tree.AfterExpand += new TreeViewEventHandler(OnAfterExpand);
			_okButton.Name = "buttonOK";
			_okButton.Text = "OK";
			_okButton.Click += new EventHandler(OnOkClick);
			_cancelButton.Text = "Cancel";
			_cancelButton.Click += new EventHandler(OnCancelClick);
			_buttonPanel.Controls.Add(_okButton);
			_buttonPanel.Controls.Add(_cancelButton);
			base.InitializeComponents();
		}

		/// <summary>
		/// The tree is a fixed 200 by 200. The panel is as wide as the wider of the tree and the
		/// two buttons plus a 5-pixel gap, and the buttons sit at its right edge. For example, with
		/// 75-pixel buttons, buttonsWidth is 155 and the panel is 200 wide, so OK sits at 45 and
		/// Cancel at 125.
		/// </summary>
		protected override void Populate()
		{
			int gap = 5;
			int treeWidth = 200;
			int treeHeight = 200;
			int okWidth = _okButton.Width;
			int cancelWidth = _cancelButton.Width;
			int buttonsWidth = okWidth + gap + cancelWidth;
			int panelWidth = Math.Max(buttonsWidth, treeWidth);
			int panelHeight = _okButton.Height;
			_tree.Width = treeWidth;
			_tree.Height = treeHeight;
			_buttonPanel.Width = panelWidth;
			_buttonPanel.Height = panelHeight;
			_okButton.Left = panelWidth - buttonsWidth;
			_cancelButton.Left = panelWidth - cancelWidth;
			base.Populate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics g = e.Graphics;
			int x1 = _buttonPanel.Left - 2;
			int x2 = _buttonPanel.Right - 2;
			int y1 = _tree.Top;
			int y2 = _tree.Bottom;
			g.DrawLine(SystemPens.ControlDark, x1, y1, x1, y2);
			g.DrawLine(SystemPens.ControlDark, x2, y1, x2, y2);
			if (ShowsCheckMark)
			{
				Rectangle checkRect = ((CheckMenuRenderer)this.Renderer).GetCheckBounds();
				checkRect.Y = y1;
				SpreadsheetUiHelpers.DrawSelectionHighlight(g, checkRect);
				using (Pen pen = new Pen(System.Drawing.Color.Black, 2f))
				{
					int centerX = (checkRect.Left + checkRect.Right) / 2;
					int centerY = (checkRect.Top + checkRect.Bottom) / 2;
					x1 = centerX - 3;
					y1 = centerY;
					x2 = centerX;
					y2 = centerY + 3;
					g.DrawLine(pen, x1, y1, x2, y2);
					x1 = centerX + 6;
					y1 = centerY - 3;
					g.DrawLine(pen, x1, y1, x2, y2);
				}
			}
		}

		/// <summary>
		/// Return acts as OK when the OK button or the tree has focus, and as Cancel when Cancel
		/// has focus; other keys and focus cases fall through to the base.
		/// </summary>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			bool handled = false;
			if (keyData == Keys.Return)
			{
				if (_okButton.Focused || _tree.Focused)
				{
					OnOkClick(_okButton, EventArgs.Empty);
					handled = true;
				}
				if (_cancelButton.Focused)
				{
					OnCancelClick(_cancelButton, EventArgs.Empty);
					handled = true;
				}
			}
			return handled || base.ProcessDialogKey(keyData);
		}

		/// <summary>
		/// Closes the drop-down before the action runs. RunAction wraps the action in a command
		/// group and reports its errors.
		/// </summary>
		private void OnOkClick(object sender, EventArgs e)
		{
			this.CloseOwner();
			this.RunAction(sender);
		}

		private void OnCancelClick(object sender, EventArgs e)
		{
			this.CloseOwner();
		}

		/// <summary>
		/// Skipped during Reload and while a propagation is in progress. The helpers change other
		/// nodes' Checked values, each of which raises AfterCheck again, and _updatingChecks stops
		/// that recursion.
		/// </summary>
		private void OnAfterCheck(object sender, TreeViewEventArgs e)
		{
			if (this.IsPopulating || _updatingChecks)
				return;
			_updatingChecks = true;
			IMenuItem node = e.Node as IMenuItem;
			WorkbookHelpers.PropagateChecked(node);
			WorkbookHelpers.UpdateTreeState(node);
			_updatingChecks = false;
		}

		/// <summary>
		/// Records that this mouse press expanded or collapsed a node, so the click that follows
		/// does not toggle the node's check.
		/// </summary>
		private void OnAfterCollapse(object sender, TreeViewEventArgs e)
		{
			if (_mouseDown)
				_toggledByMouse = true;
		}

		private void OnAfterExpand(object sender, TreeViewEventArgs e)
		{
			if (_mouseDown)
				_toggledByMouse = true;
		}

		/// <summary>
		/// While the mouse is down on the tree, the built-in checkbox toggle is cancelled.
		/// OnNodeMouseClick does the toggling instead, so a click anywhere on the node flips it.
		/// </summary>
		private void OnBeforeCheck(object sender, TreeViewCancelEventArgs e)
		{
			if (_mouseDown)
				e.Cancel = true;
		}

		private void OnTreeMouseDown(object sender, MouseEventArgs e)
		{
			_mouseDown = true;
			_toggledByMouse = false;
		}

		/// <summary>
		/// _mouseDown must be cleared before Checked is changed; otherwise OnBeforeCheck would
		/// cancel the change. Both flags are reset at the end, ready for the next press.
		/// </summary>
		private void OnNodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			if (!_toggledByMouse)
			{
				_mouseDown = false;
				e.Node.Checked = !e.Node.Checked;
			}
			if (this.Tree.SelectedNode != e.Node)
				this.Tree.SelectedNode = e.Node;
			_toggledByMouse = false;
			_mouseDown = false;
		}

		private TreeView _tree;
		private PlainButton _okButton;
		private PlainButton _cancelButton;
		private UserControl _buttonPanel;
		private bool _showCheckMark;
		private bool _mouseDown;
		private bool _toggledByMouse;
		private bool _updatingChecks;
	}

	/// <summary>
	/// A drop-down that holds one borderless list box inside a 1-pixel padding. Opening focuses the
	/// list and sets the owner's flag, and closing clears it.
	/// </summary>
	internal abstract class ListDropDownBase : System.Windows.Forms.ToolStripDropDown
	{
		internal ListDropDownBase(DropDownButtonBase owner)
		{
			_owner = owner;
			this.SuspendLayout();
			this.InitializeList();
			this.ResumeLayout();
		}

		internal DropDownButtonBase Owner { get { return _owner; } }

		internal ItemListBox List { get { return _list; } }

		protected void CloseOwner() { this.Owner.SetOpen(false); }

		protected void InitializeList()
		{
			BackColor = ProfessionalColors.ToolStripDropDownBackground;
			Padding = new Padding(1, 1, 1, 1);
			_list = new ItemListBox(this);
			_list.BorderStyle = BorderStyle.None;
			ToolStripControlHost toolStripControlHost = new ToolStripControlHost(_list);
			toolStripControlHost.Margin = new Padding(0, 0, 0, 0);
			toolStripControlHost.Padding = new Padding(0, 0, 0, 0);
			Items.Add(toolStripControlHost);
		}

		protected override void OnClosed(ToolStripDropDownClosedEventArgs e) { base.OnClosed(e); this.Owner.SetOpenFlag(false); }

		protected override void OnOpened(EventArgs e) { base.OnOpened(e); _list.Focus(); this.Owner.SetOpenFlag(true); }

		/// <summary>
		/// With Alt held, the key counts as handled and base processing is skipped. Up or Down
		/// closes the drop-down, and without Alt the key still goes on to the base.
		/// </summary>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			bool handled = (ModifierKeys & Keys.Alt) != 0;
			Keys key = keyData & Keys.KeyCode;
			if (key == Keys.Up || key == Keys.Down)
			{
				this.CloseOwner();
			}
			return handled || base.ProcessDialogKey(keyData);
		}

		/// <summary>
		/// Sizes itself to its contents and measures lazily. SetItems, MinWidth and MaxVisibleItems
		/// only mark a re-measure, and GetPreferredSize computes the size once and caches it until
		/// the next change.
		/// </summary>
		internal class ItemListBox : ListBox
		{
			internal ItemListBox(ListDropDownBase owner) { _owner = owner; _maxVisibleItems = 8; _minWidth = DefaultMinWidth; }

			internal int MinWidth { get { return _minWidth; } set { if (_minWidth != value) { _minWidth = value; _needsMeasure = true; } } }

			internal int MaxVisibleItems { get { return _maxVisibleItems; } set { if (_maxVisibleItems != value) { _maxVisibleItems = value; _needsMeasure = true; } } }

			/// <summary>
			/// Replaces the items only when the new sequence differs, so identical data neither
			/// clears the list nor triggers a re-measure.
			/// </summary>
			internal void SetItems(string[] items)
			{
				ObjectCollection o = this.Items;
				if (!WorkbookHelpers.SequenceEquals(items, o))
				{
					this.BeginUpdate();
					o.Clear();
					o.AddRange(items);
					_needsMeasure = true;
					this.EndUpdate();
				}
			}

			/// <summary>
			/// Asks the owning drop-down to lay out only while a measure is pending, so the next
			/// layout can use the new preferred size.
			/// </summary>
			internal void ApplyLayout() { if (_needsMeasure) { _owner.PerformLayout(); } }

			/// <summary>
			/// Width is the widest item text plus padding, plus a scroll bar when there are more
			/// items than MaxVisibleItems. It is capped at 320, then raised to at least MinWidth
			/// minus 2 and to at least 64. Height is ItemHeight times the visible rows, from 1 up
			/// to MaxVisibleItems. For example, 12 items with 8 visible and ItemHeight 13 give a
			/// height of 104. An empty list is one row tall. proposedSize is ignored.
			/// </summary>
			public override Size GetPreferredSize(Size proposedSize)
			{
				if (_needsMeasure)
				{
					using (Graphics g = this.CreateGraphics())
					{
						List<string> items = new List<string>();
						ObjectCollection o = this.Items;
						int count = o.Count;
						for (int i = 0; i < count; i++)
							items.Add(o[i].ToString());
						int maxTextWidth = SpreadsheetUiHelpers.MeasureMaxTextWidth(g, Font, items, count);
						maxTextWidth += SpreadsheetUiHelpers.DefaultListBoxPadding;
						if (count > this.MaxVisibleItems)
							maxTextWidth += SpreadsheetUiHelpers.DefaultScrollBarWidth;
						int maxWidth = Math.Min(maxTextWidth, 320);
						int width = Math.Max(_minWidth - 2, maxWidth);
						width = Math.Max(width, DefaultMinWidth);
						int height = Math.Max(Math.Min(count, this.MaxVisibleItems), 1) * this.ItemHeight;
						_preferredSize = new Size(width, height);
					}
					_needsMeasure = false;
				}
				return _preferredSize;
			}

			protected override void OnKeyDown(KeyEventArgs e)
			{
				base.OnKeyDown(e);
				Keys key = e.KeyCode;
				if (key == Keys.Return)
				{
					_owner.CloseOwner();
				}
			}

			/// <summary>
			/// Every mouse release closes the drop-down, and the base handler is not called.
			/// </summary>
			protected override void OnMouseUp(MouseEventArgs e) { _owner.CloseOwner(); }

			private const int DefaultMinWidth = 64;

			private ListDropDownBase _owner;
			private int _maxVisibleItems;
			private int _minWidth;
			private bool _needsMeasure;
			private Size _preferredSize;
		}

		private DropDownButtonBase _owner;
		private ItemListBox _list;
	}

	/// <summary>
	/// The base for menu drop-downs. Its constructor calls the virtual InitializeComponents, Reload
	/// fills the menu through Populate, and item clicks go through RunAction to HandleAction. Both
	/// Reload and RunAction run inside a command group.
	/// </summary>
	internal abstract class MenuDropDownBase : ToolStripDropDownMenu
	{
		internal MenuDropDownBase(DropDownButtonBase owner) { _owner = owner; this.SuspendLayout(); this.InitializeComponents(); this.ResumeLayout(); }

		internal DropDownButtonBase Owner { get { return _owner; } }

		/// <summary>
		/// Populate errors go to ReportError rather than propagating; IsPopulating stays true
		/// throughout so item events raised during filling are ignored.
		/// </summary>
		internal void Reload()
		{
			// Layout stays suspended while items are added, so the menu lays out once when
			// ResumeLayout runs in finally.
			_isPopulating = true;
			this.SuspendLayout();
			this.BeginBatch();
			try { this.Populate(); }
			catch (Exception e) { this.Context.ReportError(e); }
			finally { _isPopulating = false; this.EndBatch(); this.ResumeLayout(); }
		}

		/// <summary>
		/// Every kind produces a LabelMenuItem. Kinds other than the two painted ones keep default
		/// drawing and stay enabled.
		/// </summary>
		internal CheckableItem CreateItem(MenuItemKind kind, MenuItemMode options, string name, string text)
		{
			LabelMenuItem item = new LabelMenuItem();
			item.Name = name;
			item.Text = text;
			// Only Selectable items run an action when clicked; painted kinds are
			// drawn through DrawItem.
			bool clickable = (options & MenuItemMode.Selectable) != 0;
			bool useOwnerDraw = false;
			switch (kind)
			{
				case MenuItemKind.Painted:
					useOwnerDraw = true;
					break;
				case MenuItemKind.PaintedDisabled:
					item.Enabled = false;
					useOwnerDraw = true;
					break;
			}
			if (clickable)
				item.Click += new EventHandler(OnItemClick);
			if (useOwnerDraw)
				item.Paint += new PaintEventHandler(OnItemPaint);
			return item;
		}

		internal CheckableItem CreateSeparator() { return new MenuSeparatorAdapter(); }

		protected CommandManager Commands { get { return this.Owner.Commands; } }

		protected bool IsPopulating { get { return _isPopulating; } }

		protected PanelContext Context { get { return this.Owner.Services; } }

		protected IWorkbookSet WorkbookSet { get { return this.Context.GetWorkbookSet(); } }

		protected IWorksheet Worksheet { get { return this.Owner.Worksheet; } }

		protected bool Execute2(Command command) { return this.Commands.Execute(command); }

		protected void BeginBatch() { this.Owner.BeginCommandGroup(); }

		protected void EndBatch() { this.Owner.EndCommandGroup(); }

		protected void CloseOwner() { this.Owner.SetOpen(false); }

		protected virtual void InitializeComponents() { this.BackColor = ProfessionalColors.ToolStripDropDownBackground; this.Renderer = new CheckMenuRenderer(); }

		protected virtual void Populate() { }

		/// <summary>
		/// Returns true as soon as a checked ToolStripMenuItem is found. Items of other types, such
		/// as separators, are skipped, and an empty array returns false.
		/// </summary>
		protected bool AnyChecked(ToolStripItem[] items) { for (int i = 0; i < items.Length; i++) { ToolStripMenuItem item = items[i] as ToolStripMenuItem; if (item != null && item.Checked) return true; } return false; }

		protected void OnItemClick(object sender, EventArgs e) { this.RunAction(sender); }

		protected void OnItemPaint(object sender, PaintEventArgs e) { DrawItem(e.Graphics, sender as ToolStripMenuItem); }

		/// <summary>
		/// Keeps the owner button's open flag and highlight in step with the menu.
		/// </summary>
		protected override void OnClosed(ToolStripDropDownClosedEventArgs e) { base.OnClosed(e); this.Owner.SetOpenFlag(false); }

		protected override void OnOpened(EventArgs e) { base.OnOpened(e); this.Owner.SetOpenFlag(true); }

		protected virtual void DrawItem(Graphics graphics, ToolStripMenuItem item) { }

		/// <summary>
		/// Action errors go to ReportError, and the command group is always ended.
		/// </summary>
		protected void RunAction(object sender) { this.BeginBatch(); try { this.HandleAction(sender); } catch (Exception e) { this.Context.ReportError(e); } finally { this.EndBatch(); } }

		/// <summary>
		/// Does nothing by default; subclasses decide what a clicked item or OK does.
		/// </summary>
		protected virtual void HandleAction(object sender) { }

		private DropDownButtonBase _owner;
		private bool _isPopulating;
	}
}
