using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using SpreadsheetGear;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Commands;

/// <summary>
/// Button that opens a ToolStripDropDown built by a subclass. The open state shown on the button
/// follows the drop-down's Opened and Closed events through SetOpen, not calls to SetDropDownOpen.
/// </summary>
internal abstract class WorksheetDropDownControl : Control
{
  IContainer components;
  ToolStripDropDown dropDown;
  PanelHost commandHost;
  IWorksheet worksheet;
  bool paintedSinceClose;
  bool isOpen;

  protected abstract bool IsDropDownAllowed();

  protected abstract ToolStripDropDown CreateDropDown();

  protected abstract void OpenDropDown();

  internal WorksheetDropDownControl(ISheet sheet)
  {
    // Null when the sheet is not a worksheet; Worksheet() then returns null.
    this.worksheet = sheet as IWorksheet;
    this.commandHost = PanelHost.FromWorkbookSet(sheet.WorkbookSet);
    this.components = new Container();
    // CreateDropDown is virtual and runs inside the base constructor, before any field of a
    // subclass has been set. It can use only this base state, such as the fields assigned above.
    this.dropDown = this.CreateDropDown();
    this.isOpen = false;
    this.DoubleBuffered = true;
    SetStyle(ControlStyles.AllPaintingInWmPaint, true);
    SetStyle(ControlStyles.UserPaint, true);
    SetStyle(ControlStyles.ResizeRedraw, true);
    SetStyle(ControlStyles.FixedHeight, true);
  }

  internal ToolStripDropDown DropDown()
  {
    return this.dropDown;
  }

  /// <summary>
  /// Does nothing when the requested state already matches, so repeated close calls from OK, Cancel
  /// and Closed handlers are harmless.
  /// </summary>
  internal void SetDropDownOpen(bool open)
  {
    if (this.IsOpen() != open)
    {
      if (open)
      {
        this.OpenDropDown();
        return;
      }
      // Focus returns to the button before closing, so keyboard input comes back here and not to a
      // control inside the drop-down that is going away.
      this.Focus();
      this.dropDown.Close(ToolStripDropDownCloseReason.ItemClicked);
    }
  }

  protected CommandManager Commands()
  {
    return this.CommandHost().GetCommandManager();
  }

  protected bool IsOpen()
  {
    return this.isOpen;
  }

  protected void SetOpen(bool open)
  {
    if (this.isOpen != open)
    {
      this.isOpen = open;
      if (!this.isOpen)
      {
        // Clearing this makes the next mouse-down wait for the repaint that Invalidate below
        // causes, so the click that closed the drop-down cannot reopen it.
        this.paintedSinceClose = false;
      }
      this.Invalidate();
    }
  }

  protected IWorksheet Worksheet()
  {
    return this.worksheet;
  }

  protected PanelHost CommandHost()
  {
    return this.commandHost;
  }

  protected override void Dispose(bool disposing)
  {
    if (disposing && this.components != null)
    {
      this.components.Dispose();
    }
    base.Dispose(disposing);
  }

  protected void BeginCommandBatch()
  {
    this.CommandHost().BeginBatch();
  }

  protected void EndCommandBatch()
  {
    this.CommandHost().EndBatch();
  }

  /// <summary>
  /// Return, Up and Down are claimed as input keys so they reach OnKeyDown instead of moving focus
  /// or activating the form's default button.
  /// </summary>
  protected override bool IsInputKey(Keys key)
  {
    Keys keyCode = key & Keys.KeyCode;
    if (keyCode == Keys.Return || keyCode == Keys.Up || keyCode == Keys.Down)
    {
      return true;
    }
    return base.IsInputKey(key);
  }

  protected override void OnKeyDown(KeyEventArgs e)
  {
    base.OnKeyDown(e);
    // Only those three keys are marked handled, and only while enabled; every other key stays
    // unhandled for the parent.
    if (this.Enabled)
    {
      e.Handled = true;
      Keys keyCode = e.KeyCode;
      if (keyCode == Keys.Return || keyCode == Keys.Up || keyCode == Keys.Down)
      {
        this.SetDropDownOpen(true);
        return;
      }
      e.Handled = false;
      return;
    }
    e.Handled = false;
  }

  protected override void OnMouseDown(MouseEventArgs e)
  {
    base.OnMouseDown(e);
    // paintedSinceClose is cleared when the drop-down closes and set again only after a repaint. A
    // click that lands while the drop-down is closing therefore does not reopen it at once; the
    // button must first have painted itself as closed.
    if (this.Enabled && this.IsDropDownAllowed() && this.paintedSinceClose)
    {
      this.SetDropDownOpen(true);
    }
  }

  protected override void OnPaint(PaintEventArgs e)
  {
    Graphics graphics = e.Graphics;
    Rectangle bounds = ClientRectangle;
    this.PaintButton(graphics, bounds);
    this.paintedSinceClose = true;
  }

  /// <summary>
  /// Left empty because OnPaint fills the whole client area itself. With AllPaintingInWmPaint and
  /// double buffering this avoids flicker.
  /// </summary>
  protected override void OnPaintBackground(PaintEventArgs pe)
  {
  }

  protected virtual void PaintButton(Graphics graphics, Rectangle bounds)
  {
    // Width and height are one less so DrawRectangle's right and bottom edges fall inside the
    // client area.
    Rectangle frame = new Rectangle(bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
    if (this.IsOpen())
    {
      SpreadsheetUiHelpers.DrawSelectionHighlight(graphics, frame);
    }
    else
    {
      graphics.FillRectangle(SystemBrushes.ButtonFace, frame);
      graphics.DrawRectangle(SystemPens.ControlDark, frame);
    }
    Rectangle arrowBounds = bounds;
    Brush arrowBrush = new SolidBrush(SystemColors.ControlText);
    // Unit triangle pointing down, centred on the origin. FitPath scales it into the button
    // bounds.
    PointF[] arrowPoints = new PointF[] { new PointF(-0.5f, -0.25f), new PointF(0.5f, -0.25f), new PointF(0f, 0.25f) };
    GraphicsPath arrowPath = new GraphicsPath();
    arrowPath.AddPolygon(arrowPoints);
    try
    {
      DrawingHelpers.FitPath(arrowPath, arrowBounds, 0f, false, false);
      graphics.FillPath(arrowBrush, arrowPath);
    }
    finally
    {
      arrowBrush.Dispose();
      arrowPath.Dispose();
    }
  }

  internal abstract class ListDropDown : ToolStripDropDown
  {
    WorksheetDropDownControl owner;
    DropDownListBox listBox;

    internal ListDropDown(WorksheetDropDownControl owner)
    {
      this.owner = owner;
      this.SuspendLayout();
      this.BuildItems();
      this.ResumeLayout();
    }

    internal WorksheetDropDownControl Owner()
    {
      return this.owner;
    }

    internal DropDownListBox ListControl()
    {
      return this.listBox;
    }

    protected void CloseDropDown()
    {
      this.Owner().SetDropDownOpen(false);
    }

    protected void BuildItems()
    {
      this.BackColor = ProfessionalColors.ToolStripDropDownBackground;
      this.Padding = new Padding(1, 1, 1, 1);
      this.listBox = new DropDownListBox(this);
      this.listBox.BorderStyle = BorderStyle.None;
      ToolStripControlHost host = new ToolStripControlHost(this.listBox);
      host.Margin = new Padding(0, 0, 0, 0);
      host.Padding = new Padding(0, 0, 0, 0);
      this.Items.Add(host);
    }

    protected override void OnClosed(ToolStripDropDownClosedEventArgs e)
    {
      base.OnClosed(e);
      this.Owner().SetOpen(false);
    }

    protected override void OnOpened(EventArgs e)
    {
      base.OnOpened(e);
      this.listBox.Focus();
      this.Owner().SetOpen(true);
    }

    protected override bool ProcessDialogKey(Keys keyData)
    {
      // While Alt is held, keys are reported as handled. Up or Down always closes the list, so
      // arrow keys work inside the list box only through its own handling before this point.
      bool altPressed = (ModifierKeys & Keys.Alt) != 0;
      Keys keyCode = keyData & Keys.KeyCode;
      if (keyCode == Keys.Up || keyCode == Keys.Down)
      {
        this.CloseDropDown();
      }
      return altPressed || base.ProcessDialogKey(keyData);
    }

    internal class DropDownListBox : ListBox
    {
      ListDropDown dropDown;
      int visibleRowCount;
      int minWidth;
      bool sizeDirty;
      Size preferredSize;
      const int DefaultMinWidth = 64;

      internal DropDownListBox(ListDropDown dropDown)
      {
        this.dropDown = dropDown;
        this.visibleRowCount = 8;
        this.minWidth = DefaultMinWidth;
      }

      internal int GetMinWidth()
      {
        return this.minWidth;
      }

      internal void SetMinWidth(int width)
      {
        if (this.minWidth != width)
        {
          this.minWidth = width;
          this.sizeDirty = true;
        }
      }

      internal int GetVisibleRowCount()
      {
        return this.visibleRowCount;
      }

      internal void SetVisibleRowCount(int count)
      {
        if (this.visibleRowCount != count)
        {
          this.visibleRowCount = count;
          this.sizeDirty = true;
        }
      }

      internal void SetItems(string[] items)
      {
        ObjectCollection list = Items;
        // Rebuilds only when the strings differ, keeping the current selection and avoiding a
        // needless relayout.
        if (!GeneratedLookupBase.ItemsEqual(items, list))
        {
          BeginUpdate();
          list.Clear();
          list.AddRange(items);
          // Set inside BeginUpdate so the next GetPreferredSize measures the new items.
          this.sizeDirty = true;
          EndUpdate();
        }
      }

      internal void ApplyPendingLayout()
      {
        if (this.sizeDirty)
        {
          this.dropDown.PerformLayout();
        }
      }

      /// <summary>
      /// The result is cached until items, minimum width or row count change. Width is the widest
      /// text plus padding, plus a scrollbar width when items exceed the visible rows, capped at
      /// 320. It is then raised to minWidth-2 and at least 64. For example, with text 400 wide and
      /// minWidth 100, the width is 320. Height shows at least one row even when the list is empty.
      /// </summary>
      public override Size GetPreferredSize(Size proposedSize)
      {
        if (this.sizeDirty)
        {
          using (Graphics graphics = CreateGraphics())
          {
            List<string> texts = new List<string>();
            ObjectCollection list = Items;
            int count = list.Count;
            for (int index = 0; index < count; index++)
            {
              texts.Add(list[index].ToString());
            }
            int textWidth = SpreadsheetUiHelpers.MeasureMaxTextWidth(graphics, Font, texts, count);
            textWidth += SpreadsheetUiHelpers.DefaultListBoxPadding;
            if (count > this.GetVisibleRowCount())
            {
              textWidth += SpreadsheetUiHelpers.DefaultScrollBarWidth;
            }
            int cappedWidth = Math.Min(textWidth, 320);
            // Two less than minWidth, matching the one-pixel padding on each side of the
            // drop-down, so the whole drop-down is about minWidth wide.
            int width = Math.Max(this.minWidth - 2, cappedWidth);
            width = Math.Max(width, DefaultMinWidth);
            int height = Math.Max(Math.Min(count, this.GetVisibleRowCount()), 1) * ItemHeight;
            this.preferredSize = new Size(width, height);
          }
          this.sizeDirty = false;
        }
        return this.preferredSize;
      }

      protected override void OnKeyDown(KeyEventArgs e)
      {
        base.OnKeyDown(e);
        Keys keyCode = e.KeyCode;
        if (keyCode == Keys.Return)
        {
          this.dropDown.CloseDropDown();
        }
      }

      /// <summary>
      /// Any mouse-up closes the list, including one on the scrollbar; the chosen item is read
      /// after closing.
      /// </summary>
      protected override void OnMouseUp(MouseEventArgs e)
      {
        this.dropDown.CloseDropDown();
      }
    }
  }

  /// <summary>
  /// Tree with check boxes plus OK and Cancel. Check changes are committed only on OK; Cancel just
  /// closes the drop-down.
  /// </summary>
  internal abstract class CheckTreeDropDown : CommandDropDownMenu
  {
    TreeView tree;
    NamedButton okButton;
    NamedButton cancelButton;
    UserControl buttonPanel;
    bool showExpandGlyph;
    /// <summary>
    /// mouseClicking and expandChanged tell a click on the expand glyph apart from a click meant to
    /// toggle the check box. The tree's own toggling is cancelled and OnNodeMouseClick toggles
    /// instead.
    /// </summary>
    bool mouseClicking;
    bool expandChanged;
    bool updatingChecks;

    internal CheckTreeDropDown(WorksheetDropDownControl owner) : base(owner)
    {
    }

    protected bool ShowExpandGlyph()
    {
      return this.showExpandGlyph;
    }

    protected void SetShowExpandGlyph(bool show)
    {
      this.showExpandGlyph = show;
    }

    internal TreeView Tree()
    {
      return this.tree;
    }

    internal virtual void AddItems()
    {
      this.Items.Add(new ToolStripSeparator());
      this.Items.Add(new ToolStripControlHost(this.tree));
      this.Items.Add(new ToolStripSeparator());
      this.Items.Add(new ToolStripControlHost(this.buttonPanel));
    }

    internal CheckTreeNode CreateNode(object tag, string text, bool isChecked)
    {
      DefaultCheckTreeNode node = new DefaultCheckTreeNode();
      node.Checked = isChecked;
      node.Name = text;
      node.Text = text;
      node.Tag = tag;
      return node;
    }

    protected override void Initialize()
    {
      this.tree = new TreeView();
      this.buttonPanel = new UserControl();
      this.okButton = new NamedButton();
      this.cancelButton = new NamedButton();
      this.tree.BorderStyle = BorderStyle.None;
      this.tree.CheckBoxes = true;
      this.tree.AfterCheck += new TreeViewEventHandler(this.OnAfterCheck);
      this.tree.BeforeCheck += new TreeViewCancelEventHandler(this.OnBeforeCheck);
      this.tree.MouseDown += new MouseEventHandler(this.OnTreeMouseDown);
      this.tree.NodeMouseClick += new TreeNodeMouseClickEventHandler(this.OnNodeMouseClick);
      this.tree.AfterCollapse += new TreeViewEventHandler(this.OnAfterCollapse);
      this.tree.AfterExpand += new TreeViewEventHandler(this.OnAfterExpand);
      this.okButton.Name = "buttonOK";
      this.okButton.Text = "OK";
      this.okButton.Click += new EventHandler(this.OnOkClick);
      this.cancelButton.Text = "Cancel";
      this.cancelButton.Click += new EventHandler(this.OnCancelClick);
      this.buttonPanel.Controls.Add(this.okButton);
      this.buttonPanel.Controls.Add(this.cancelButton);
      // The base Initialize runs last so the renderer and background apply after the tree and
      // buttons exist.
      base.Initialize();
    }

    protected override void LayoutContent()
    {
      int buttonSpacing = 5;
      int treeWidth = 200;
      int treeHeight = 200;
      int okWidth = this.okButton.Width;
      int cancelWidth = this.cancelButton.Width;
      int buttonsWidth = okWidth + buttonSpacing + cancelWidth;
      int panelWidth = Math.Max(buttonsWidth, treeWidth);
      int panelHeight = this.okButton.Height;
      this.tree.Width = treeWidth;
      this.tree.Height = treeHeight;
      this.buttonPanel.Width = panelWidth;
      this.buttonPanel.Height = panelHeight;
      // Both buttons sit right-aligned: OK ends buttonSpacing before Cancel. For example, with
      // panel width 200 and buttons 75 wide, OK is at 45 and Cancel at 125.
      this.okButton.Left = panelWidth - buttonsWidth;
      this.cancelButton.Left = panelWidth - cancelWidth;
      base.LayoutContent();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      Graphics graphics = e.Graphics;
      int x1 = this.buttonPanel.Left - 2;
      int x2 = this.buttonPanel.Right - 2;
      int y1 = this.tree.Top;
      int y2 = this.tree.Bottom;
      graphics.DrawLine(SystemPens.ControlDark, x1, y1, x1, y2);
      graphics.DrawLine(SystemPens.ControlDark, x2, y1, x2, y2);
      if (this.ShowExpandGlyph())
      {
        Rectangle checkBounds = ((DropDownRenderer)this.Renderer).CheckBounds();
        checkBounds.Y = y1;
        SpreadsheetUiHelpers.DrawSelectionHighlight(graphics, checkBounds);
        Pen pen = new Pen(Color.Black, 2f);
        try
        {
          int centerX = (checkBounds.Left + checkBounds.Right) / 2;
          int centerY = (checkBounds.Top + checkBounds.Bottom) / 2;
          x1 = centerX - 3;
          y1 = centerY;
          x2 = centerX;
          y2 = centerY + 3;
          graphics.DrawLine(pen, x1, y1, x2, y2);
          x1 = centerX + 6;
          y1 = centerY - 3;
          graphics.DrawLine(pen, x1, y1, x2, y2);
        }
        finally
        {
          pen.Dispose();
        }
      }
    }

    protected override bool ProcessDialogKey(Keys keyData)
    {
      bool handled = false;
      // Return on the tree counts as OK, so the keyboard alone can confirm the checked items.
      if (keyData == Keys.Return)
      {
        if (this.okButton.Focused || this.tree.Focused)
        {
          this.OnOkClick(this.okButton, EventArgs.Empty);
          handled = true;
        }
        if (this.cancelButton.Focused)
        {
          this.OnCancelClick(this.cancelButton, EventArgs.Empty);
          handled = true;
        }
      }
      return handled || base.ProcessDialogKey(keyData);
    }

    void OnOkClick(object sender, EventArgs e)
    {
      // Closes before running the handler, so commands run with the drop-down already dismissed.
      this.CloseOwner();
      this.InvokeHandler(sender);
    }

    void OnCancelClick(object sender, EventArgs e)
    {
      this.CloseOwner();
    }

    void OnAfterCheck(object sender, TreeViewEventArgs e)
    {
      // updatingChecks stops the AfterCheck events raised by changing child and parent nodes below
      // from recursing into this handler.
      if (this.IsRefreshing() || this.updatingChecks)
      {
        return;
      }
      this.updatingChecks = true;
      CheckTreeNode node = e.Node as CheckTreeNode;
      // Children are pushed down first, then parents are recomputed from their children, so the
      // parent state includes the change just made.
      GeneratedLookupBase.UpdateChildChecks(node);
      GeneratedLookupBase.UpdateParentChecks(node);
      this.updatingChecks = false;
    }

    void OnAfterCollapse(object sender, TreeViewEventArgs e)
    {
      if (this.mouseClicking)
      {
        this.expandChanged = true;
      }
    }

    void OnAfterExpand(object sender, TreeViewEventArgs e)
    {
      if (this.mouseClicking)
      {
        this.expandChanged = true;
      }
    }

    /// <summary>
    /// While a mouse click is in progress, native check toggling is blocked; the toggle happens in
    /// OnNodeMouseClick so that expanding a node does not also change its check.
    /// </summary>
    void OnBeforeCheck(object sender, TreeViewCancelEventArgs e)
    {
      if (this.mouseClicking)
      {
        e.Cancel = true;
      }
    }

    void OnTreeMouseDown(object sender, MouseEventArgs e)
    {
      this.mouseClicking = true;
      this.expandChanged = false;
    }

    void OnNodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
    {
      // If the click expanded or collapsed the node, the check stays unchanged. mouseClicking is
      // cleared first so OnBeforeCheck lets this programmatic toggle through.
      if (!this.expandChanged)
      {
        this.mouseClicking = false;
        TreeNode node = e.Node;
        node.Checked = !node.Checked;
      }
      if (this.Tree().SelectedNode != e.Node)
      {
        this.Tree().SelectedNode = e.Node;
      }
      this.expandChanged = false;
    }
  }

  internal abstract class CommandDropDownMenu : ToolStripDropDownMenu
  {
    WorksheetDropDownControl owner;
    bool refreshing;

    internal CommandDropDownMenu(WorksheetDropDownControl owner)
    {
      this.owner = owner;
      this.SuspendLayout();
      this.Initialize();
      this.ResumeLayout();
    }

    internal WorksheetDropDownControl Owner()
    {
      return this.owner;
    }

    /// <summary>
    /// The refreshing flag lets check and change handlers ignore events that LayoutContent raises
    /// while it fills controls from the model. Errors are reported, not thrown, and the batch and
    /// layout are always ended.
    /// </summary>
    internal void RefreshContent()
    {
      this.refreshing = true;
      this.SuspendLayout();
      this.BeginBatch();
      try
      {
        this.LayoutContent();
      }
      catch (Exception ex)
      {
        this.CommandHost().ReportException(ex);
      }
      finally
      {
        this.refreshing = false;
        this.EndBatch();
        this.ResumeLayout();
      }
    }

    internal ToolStripMenuItem CreateMenuItem(MenuItemKind kind, MenuItemFlags flags, string name, string text)
    {
      CommandMenuItem item = new CommandMenuItem();
      item.Name = name;
      item.Text = text;
      bool handlesClick = (flags & MenuItemFlags.Clickable) != 0;
      bool ownerPainted = false;
      switch (kind)
      {
        case MenuItemKind.Painted:
          ownerPainted = true;
          break;
        case MenuItemKind.PaintedDisabled:
          item.Enabled = false;
          ownerPainted = true;
          break;
      }
      if (handlesClick)
      {
        item.Click += new EventHandler(this.OnItemClick);
      }
      if (ownerPainted)
      {
        item.Paint += new PaintEventHandler(this.OnItemPaint);
      }
      return item;
    }

    internal ToolStripMenuItem CreateSeparator()
    {
      return new CustomMenuItem();
    }

    protected CommandManager Commands()
    {
      return this.Owner().Commands();
    }

    protected bool IsRefreshing()
    {
      return this.refreshing;
    }

    protected PanelHost CommandHost()
    {
      return this.Owner().CommandHost();
    }

    protected IWorkbookSet WorkbookSet()
    {
      return this.CommandHost().GetWorkbookSet();
    }

    protected IWorksheet Worksheet()
    {
      return this.Owner().Worksheet();
    }

    protected bool ExecuteCommand(Command command)
    {
      return this.Commands().Execute(command);
    }

    protected void BeginBatch()
    {
      this.Owner().BeginCommandBatch();
    }

    protected void EndBatch()
    {
      this.Owner().EndCommandBatch();
    }

    protected void CloseOwner()
    {
      this.Owner().SetDropDownOpen(false);
    }

    protected virtual void Initialize()
    {
      this.BackColor = ProfessionalColors.ToolStripDropDownBackground;
      this.Renderer = new DropDownRenderer();
    }

    protected virtual void LayoutContent()
    {
    }

    protected bool AnyChecked(ToolStripItem[] items)
    {
      for (int index = 0; index < items.Length; index++)
      {
        ToolStripMenuItem menuItem = items[index] as ToolStripMenuItem;
        if (menuItem != null && menuItem.Checked)
        {
          return true;
        }
      }
      return false;
    }

    protected void OnItemClick(object sender, EventArgs e)
    {
      this.InvokeHandler(sender);
    }

    protected void OnItemPaint(object sender, PaintEventArgs e)
    {
      this.PaintItem(e.Graphics, sender as ToolStripMenuItem);
    }

    protected override void OnClosed(ToolStripDropDownClosedEventArgs e)
    {
      base.OnClosed(e);
      this.Owner().SetOpen(false);
    }

    protected override void OnOpened(EventArgs e)
    {
      base.OnOpened(e);
      this.Owner().SetOpen(true);
    }

    protected virtual void PaintItem(Graphics graphics, ToolStripMenuItem item)
    {
    }

    /// <summary>
    /// Each action runs inside one command batch. Exceptions go to the host's error report and the
    /// batch still ends.
    /// </summary>
    protected void InvokeHandler(object sender)
    {
      this.BeginBatch();
      try
      {
        this.HandleAction(sender);
      }
      catch (Exception ex)
      {
        this.CommandHost().ReportException(ex);
      }
      finally
      {
        this.EndBatch();
      }
    }

    protected virtual void HandleAction(object sender)
    {
    }
  }
}

