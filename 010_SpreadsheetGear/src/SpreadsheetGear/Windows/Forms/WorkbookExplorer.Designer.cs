using System;
using System.Drawing;
using System.Windows.Forms;

namespace SpreadsheetGear.Windows.Forms
{
  public partial class WorkbookExplorer
  {
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.SplitContainer splitContainerMain;
    private System.Windows.Forms.TreeView treeViewMain;
    private System.Windows.Forms.ContextMenuStrip treeViewContextMenuStrip;
    private System.Windows.Forms.ToolStripMenuItem expandAllMenuItem;
    private System.Windows.Forms.ToolStripMenuItem collapseAllMenuItem;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
    private System.Windows.Forms.ToolStripMenuItem addWorkbookMenuItem;
    private System.Windows.Forms.ToolStripMenuItem openWorkbookMenuItem;
    private System.Windows.Forms.ToolStripMenuItem addWorksheetMenuItem;
    private System.Windows.Forms.ToolStripMenuItem insertWorksheetMenuItem;
    private System.Windows.Forms.ToolStripMenuItem copySheetMenuItem;
    private System.Windows.Forms.ToolStripMenuItem addDefinedNameMenuItem;
    private System.Windows.Forms.ToolStripMenuItem closeMenuItem;
    private System.Windows.Forms.ToolStripMenuItem saveMenuItem;
    private System.Windows.Forms.ToolStripMenuItem saveAsMenuItem;
    private System.Windows.Forms.ToolStripMenuItem deleteMenuItem;
    private System.Windows.Forms.ToolStripMenuItem renameMenuItem;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
    private System.Windows.Forms.ToolStripMenuItem hideMenuItem;
    private System.Windows.Forms.ToolStripMenuItem unHideMenuItem;
    private System.Windows.Forms.ToolStripMenuItem makeVeryHiddenMenuItem;
    private System.Windows.Forms.ToolStripMenuItem showInDesignerMenuItem;
    private System.Windows.Forms.StatusStrip statusStrip;
    private System.Windows.Forms.ToolStripStatusLabel statusLabel;
    private System.Windows.Forms.ToolStripDropDownButton statusButtonClose;

    // Layout parts of the tree that are out of date until the next refresh.
    private FilterFlags _flags;
    private ExplorerNode3.WorkbookSetNode _workbookSetNode;
    private bool _allowWorkbookDesigner;
    private bool _allowWorkbookDesignerPropertySet;

    /// <summary>
    /// Clean up resources.
    /// </summary>
    /// <param name="disposing"><c>true</c> if resources to be cleaned
    /// up, must be <c>false</c> otherwise.</param>
    protected override void Dispose(bool disposing)
    {
      // Designer components are released only on an explicit dispose, not during finalization. The
      // base class is always called.
      if (disposing && (components != null))
        components.Dispose();

      base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout of the workbook explorer form.
    /// </summary>
    private void InitializeComponent()
    {
      components = new System.ComponentModel.Container();
      splitContainerMain = new System.Windows.Forms.SplitContainer();
      treeViewMain = new System.Windows.Forms.TreeView();
      treeViewContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(components);
      expandAllMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      collapseAllMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      addWorkbookMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      openWorkbookMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      addWorksheetMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      insertWorksheetMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      copySheetMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      addDefinedNameMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      closeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      saveMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      saveAsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      deleteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      renameMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
      hideMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      unHideMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      makeVeryHiddenMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      showInDesignerMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      statusStrip = new System.Windows.Forms.StatusStrip();
      statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
      statusButtonClose = new System.Windows.Forms.ToolStripDropDownButton();
            
      splitContainerMain.Panel1.SuspendLayout();
      splitContainerMain.SuspendLayout();
      treeViewContextMenuStrip.SuspendLayout();
      statusStrip.SuspendLayout();
      SuspendLayout();
      
      splitContainerMain.Dock = DockStyle.Fill;
      splitContainerMain.FixedPanel = FixedPanel.Panel1;
      splitContainerMain.Location = new Point(0, 0);
      splitContainerMain.Name = "splitContainerMain";
      
      splitContainerMain.Panel1.Controls.Add(treeViewMain);
      
      splitContainerMain.Panel2.Padding = new Padding(2);
      splitContainerMain.Panel2.Paint += SplitPanel_Paint;
      splitContainerMain.Size = new Size(312, 188);
      splitContainerMain.TabIndex = 0;
      
      treeViewMain.AllowDrop = true;
      treeViewMain.ContextMenuStrip = treeViewContextMenuStrip;
      treeViewMain.Dock = DockStyle.Fill;
      treeViewMain.HideSelection = false;
      treeViewMain.HotTracking = true;
      treeViewMain.LabelEdit = true;
      treeViewMain.Location = new Point(0, 0);
      treeViewMain.Name = "treeViewMain";
      treeViewMain.Size = new Size(180, 188);
      treeViewMain.TabIndex = 0;
      treeViewMain.DragDrop += TreeView_DragDrop;
      treeViewMain.DragOver += TreeView_DragOver;
      treeViewMain.AfterCollapse += TreeView_AfterCollapse;
      treeViewMain.AfterExpand += TreeView_AfterExpand;
      treeViewMain.AfterLabelEdit += TreeView_AfterLabelEdit;
      treeViewMain.AfterSelect += TreeView_AfterSelect;
      treeViewMain.MouseUp += TreeView_MouseUp;
      treeViewMain.BeforeLabelEdit += TreeView_BeforeLabelEdit;
      treeViewMain.ItemDrag += TreeView_ItemDrag;
      treeViewMain.MouseDown += TreeView_MouseDown;
      
      treeViewContextMenuStrip.Items.AddRange(new ToolStripItem[]
        {
            expandAllMenuItem, collapseAllMenuItem, toolStripSeparator1, addWorkbookMenuItem, openWorkbookMenuItem,
            addWorksheetMenuItem, insertWorksheetMenuItem, copySheetMenuItem, addDefinedNameMenuItem, closeMenuItem,
            saveMenuItem, saveAsMenuItem, deleteMenuItem, renameMenuItem, toolStripSeparator2, hideMenuItem, unHideMenuItem,
            makeVeryHiddenMenuItem, showInDesignerMenuItem
        });
      treeViewContextMenuStrip.Name = "treeViewContextMenuStrip";
      treeViewContextMenuStrip.Size = new Size(221, 390);
      treeViewContextMenuStrip.Opened += Menu_Opened;
      treeViewContextMenuStrip.Opening += Menu_Opening;
      
      expandAllMenuItem.Name = "expandAllMenuItem";
      expandAllMenuItem.Size = new Size(220, 22);
      expandAllMenuItem.Text = "E&xpand All";
      expandAllMenuItem.Click += ExpandAll_Click;
      
      collapseAllMenuItem.Name = "collapseAllMenuItem";
      collapseAllMenuItem.Size = new Size(220, 22);
      collapseAllMenuItem.Text = "Co&llapse All";
      collapseAllMenuItem.Click += CollapseAll_Click;
      
      toolStripSeparator1.Name = "toolStripSeparator1";
      toolStripSeparator1.Size = new Size(217, 6);
      addWorkbookMenuItem.Image = Properties.Resources.fileNew_Image;
      addWorkbookMenuItem.Name = "addWorkbookMenuItem";
      addWorkbookMenuItem.Size = new Size(220, 22);
      addWorkbookMenuItem.Text = "&New Workbook";
      addWorkbookMenuItem.Click += AddWorkbook_Click;
      
      openWorkbookMenuItem.Image = Properties.Resources.fileOpen_Image;
      openWorkbookMenuItem.Name = "openWorkbookMenuItem";
      openWorkbookMenuItem.Size = new Size(220, 22);
      openWorkbookMenuItem.Text = "&Open Workbook...";
      openWorkbookMenuItem.Click += OpenWorkbook_Click;
      
      addWorksheetMenuItem.Name = "addWorksheetMenuItem";
      addWorksheetMenuItem.Size = new Size(220, 22);
      addWorksheetMenuItem.Text = "&New Worksheet";
      addWorksheetMenuItem.Click += AddWorksheet_Click;
      
      insertWorksheetMenuItem.Name = "insertWorksheetMenuItem";
      insertWorksheetMenuItem.Size = new Size(220, 22);
      insertWorksheetMenuItem.Text = "&Insert Worksheet";
      insertWorksheetMenuItem.Click += InsertWorksheet_Click;
      
      copySheetMenuItem.Name = "copySheetMenuItem";
      copySheetMenuItem.Size = new Size(220, 22);
      copySheetMenuItem.Text = "Copy &Sheet";
      copySheetMenuItem.Click += CopySheet_Click;
      
      addDefinedNameMenuItem.Name = "addDefinedNameMenuItem";
      addDefinedNameMenuItem.Size = new Size(220, 22);
      addDefinedNameMenuItem.Text = "&New Defined Name";
      addDefinedNameMenuItem.Click += AddDefinedName_Click;
      
      closeMenuItem.Name = "closeMenuItem";
      closeMenuItem.Size = new Size(220, 22);
      closeMenuItem.Text = "&Close";
      closeMenuItem.Click += Close_Click;
      
      saveMenuItem.Image = Properties.Resources.fileSave_Image;
      saveMenuItem.Name = "saveMenuItem";
      saveMenuItem.Size = new Size(220, 22);
      saveMenuItem.Text = "&Save";
      saveMenuItem.Click += Save_Click;
      
      saveAsMenuItem.Name = "saveAsMenuItem";
      saveAsMenuItem.Size = new Size(220, 22);
      saveAsMenuItem.Text = "Save &As...";
      saveAsMenuItem.Click += SaveAs_Click;
      
      deleteMenuItem.Name = "deleteMenuItem";
      deleteMenuItem.Size = new Size(220, 22);
      deleteMenuItem.Text = "&Delete";
      deleteMenuItem.Click += Delete_Click;
      
      renameMenuItem.Name = "renameMenuItem";
      renameMenuItem.Size = new Size(220, 22);
      renameMenuItem.Text = "&Rename";
      renameMenuItem.Click += Rename_Click;
      
      toolStripSeparator2.Name = "toolStripSeparator2";
      toolStripSeparator2.Size = new Size(217, 6);
      hideMenuItem.Name = "hideMenuItem";
      hideMenuItem.Size = new Size(220, 22);
      hideMenuItem.Text = "&Hide";
      hideMenuItem.Click += Hide_Click;
      
      unHideMenuItem.Name = "unHideMenuItem";
      unHideMenuItem.Size = new Size(220, 22);
      unHideMenuItem.Text = "&Unhide";
      unHideMenuItem.Click += Unhide_Click;
      
      makeVeryHiddenMenuItem.Name = "makeVeryHiddenMenuItem";
      makeVeryHiddenMenuItem.Size = new Size(220, 22);
      makeVeryHiddenMenuItem.Text = "Make &Very Hidden";
      makeVeryHiddenMenuItem.Click += MakeVeryHidden_Click;
      
      showInDesignerMenuItem.Name = "showInDesignerMenuItem";
      showInDesignerMenuItem.Size = new Size(220, 22);
      showInDesignerMenuItem.Text = "Show In &Workbook Designer...";
      showInDesignerMenuItem.Click += ShowInDesigner_Click;
      
      statusStrip.Items.AddRange(new ToolStripItem[] { statusLabel, statusButtonClose });
      statusStrip.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
      statusStrip.Location = new Point(0, 188);
      statusStrip.Name = "statusStrip";
      statusStrip.Size = new Size(312, 22);
      statusStrip.TabIndex = 1;
      statusStrip.Text = "statusStrip";
      
      statusLabel.Name = "statusLabel";
      statusLabel.Size = new Size(38, 17);
      statusLabel.Text = "Ready";
      
      statusButtonClose.Alignment = ToolStripItemAlignment.Right;
      statusButtonClose.DisplayStyle = ToolStripItemDisplayStyle.Text;
      statusButtonClose.Margin = new Padding(0, 2, 10, 0);
      statusButtonClose.Name = "statusButtonClose";
      statusButtonClose.ShowDropDownArrow = false;
      statusButtonClose.Size = new Size(37, 20);
      statusButtonClose.Text = "Close";
      statusButtonClose.Click += StatusClose_Click;
              
      AutoScaleDimensions = new SizeF(6, 13);
      AutoScaleMode = AutoScaleMode.Font;
      ClientSize = new Size(312, 210);
      Controls.Add(splitContainerMain);
      Controls.Add(statusStrip);
      DataBindings.Add(new System.Windows.Forms.Binding("Location", Properties.Settings.Default, "WorkbookExplorerLocation", true, DataSourceUpdateMode.OnPropertyChanged));
      Location = Properties.Settings.Default.WorkbookExplorerLocation;
      MaximizeBox = false;
      MinimizeBox = false;
      MinimumSize = new Size(320, 239);
      Name = "WorkbookExplorer";
      ShowIcon = false;
      ShowInTaskbar = false;
      SizeGripStyle = SizeGripStyle.Hide;
      StartPosition = FormStartPosition.Manual;
      Text = "SpreadsheetGear Workbook Explorer";
      FormClosed += Form_Closed;
      FormClosing += Form_Closing;
      Load += Form_Load;
      Shown += Form_Shown;
      splitContainerMain.Panel1.ResumeLayout(false);
      splitContainerMain.ResumeLayout(false);
      treeViewContextMenuStrip.ResumeLayout(false);
      statusStrip.ResumeLayout(false);
      statusStrip.PerformLayout();
      ResumeLayout(false);
      PerformLayout();
    }
  }
}
