namespace RENNOTIA.Windows.Forms
{
    partial class SortExplorer
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.SplitContainer splitContainerMain;
        private System.Windows.Forms.TreeView treeViewMain;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel statusLabel;
        private System.Windows.Forms.ToolStripDropDownButton statusButtonSort;
        private System.Windows.Forms.ToolStripDropDownButton statusButtonClose;
        private System.Windows.Forms.ContextMenuStrip treeViewContextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem expandAllMenuItem;
        private System.Windows.Forms.ToolStripMenuItem collapseAllMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem addKeyMenuItem;
        private System.Windows.Forms.ToolStripMenuItem insertKeyMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteMenuItem;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.splitContainerMain = new System.Windows.Forms.SplitContainer();
            this.treeViewMain = new System.Windows.Forms.TreeView();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusButtonSort = new System.Windows.Forms.ToolStripDropDownButton();
            this.statusButtonClose = new System.Windows.Forms.ToolStripDropDownButton();
            this.treeViewContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.expandAllMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.collapseAllMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.addKeyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.insertKeyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.splitContainerMain.Panel1.SuspendLayout();
            this.splitContainerMain.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.treeViewContextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainerMain
            // 
            this.splitContainerMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerMain.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainerMain.Location = new System.Drawing.Point(0, 0);
            this.splitContainerMain.Name = "splitContainerMain";
            // 
            // splitContainerMain.Panel1
            // 
            this.splitContainerMain.Panel1.Controls.Add(this.treeViewMain);
            // 
            // splitContainerMain.Panel2
            // 
            this.splitContainerMain.Panel2.Padding = new System.Windows.Forms.Padding(2);
            this.splitContainerMain.Panel2.Paint += new System.Windows.Forms.PaintEventHandler(this.SplitPanel_Paint);
            this.splitContainerMain.Size = new System.Drawing.Size(312, 188);
            this.splitContainerMain.TabIndex = 0;
            // 
            // treeViewMain
            // 
            this.treeViewMain.ContextMenuStrip = this.treeViewContextMenuStrip;
            this.treeViewMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeViewMain.HideSelection = false;
            this.treeViewMain.HotTracking = true;
            this.treeViewMain.Location = new System.Drawing.Point(0, 0);
            this.treeViewMain.Name = "treeViewMain";
            this.treeViewMain.Size = new System.Drawing.Size(180, 188);
            this.treeViewMain.TabIndex = 0;
            this.treeViewMain.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.TreeView_AfterCollapse);
            this.treeViewMain.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.TreeView_AfterExpand);
            this.treeViewMain.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.TreeView_AfterSelect);
            this.treeViewMain.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TreeView_MouseUp);
            this.treeViewMain.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TreeView_MouseDown);
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statusLabel,
            this.statusButtonClose,
            this.statusButtonSort});
            this.statusStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.statusStrip.Location = new System.Drawing.Point(0, 188);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(312, 22);
            this.statusStrip.TabIndex = 1;
            this.statusStrip.Text = "statusStrip";
            // 
            // statusLabel
            // 
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(38, 17);
            this.statusLabel.Text = "Ready";
            // 
            // statusButtonSort
            // 
            this.statusButtonSort.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.statusButtonSort.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.statusButtonSort.Margin = new System.Windows.Forms.Padding(0, 2, 4, 0);
            this.statusButtonSort.Name = "statusButtonSort";
            this.statusButtonSort.ShowDropDownArrow = false;
            this.statusButtonSort.Size = new System.Drawing.Size(32, 20);
            this.statusButtonSort.Text = "&Sort";
            this.statusButtonSort.Click += new System.EventHandler(this.StatusSort_Click);
            // 
            // statusButtonClose
            // 
            this.statusButtonClose.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.statusButtonClose.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.statusButtonClose.Margin = new System.Windows.Forms.Padding(0, 2, 10, 0);
            this.statusButtonClose.Name = "statusButtonClose";
            this.statusButtonClose.ShowDropDownArrow = false;
            this.statusButtonClose.Size = new System.Drawing.Size(37, 20);
            this.statusButtonClose.Text = "Close";
            this.statusButtonClose.Click += new System.EventHandler(this.StatusClose_Click);
            // 
            // treeViewContextMenuStrip
            // 
            this.treeViewContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.expandAllMenuItem,
            this.collapseAllMenuItem,
            this.toolStripSeparator1,
            this.addKeyMenuItem,
            this.insertKeyMenuItem,
            this.deleteMenuItem});
            this.treeViewContextMenuStrip.Name = "treeViewContextMenuStrip";
            this.treeViewContextMenuStrip.Size = new System.Drawing.Size(153, 120);
            this.treeViewContextMenuStrip.Opened += new System.EventHandler(this.Menu_Opened);
            this.treeViewContextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.Menu_Opening);
            // 
            // expandAllMenuItem
            // 
            this.expandAllMenuItem.Name = "expandAllMenuItem";
            this.expandAllMenuItem.Size = new System.Drawing.Size(152, 22);
            this.expandAllMenuItem.Text = "E&xpand All";
            this.expandAllMenuItem.Click += new System.EventHandler(this.ExpandAll_Click);
            // 
            // collapseAllMenuItem
            // 
            this.collapseAllMenuItem.Name = "collapseAllMenuItem";
            this.collapseAllMenuItem.Size = new System.Drawing.Size(152, 22);
            this.collapseAllMenuItem.Text = "Co&llapse All";
            this.collapseAllMenuItem.Click += new System.EventHandler(this.CollapseAll_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(149, 6);
            // 
            // addKeyMenuItem
            // 
            this.addKeyMenuItem.Name = "addKeyMenuItem";
            this.addKeyMenuItem.Size = new System.Drawing.Size(152, 22);
            this.addKeyMenuItem.Text = "&Add Key";
            this.addKeyMenuItem.Click += new System.EventHandler(this.AddKey_Click);
            // 
            // insertKeyMenuItem
            // 
            this.insertKeyMenuItem.Name = "insertKeyMenuItem";
            this.insertKeyMenuItem.Size = new System.Drawing.Size(152, 22);
            this.insertKeyMenuItem.Text = "&Insert Key";
            this.insertKeyMenuItem.Click += new System.EventHandler(this.InsertKey_Click);
            // 
            // deleteMenuItem
            // 
            this.deleteMenuItem.Name = "deleteMenuItem";
            this.deleteMenuItem.Size = new System.Drawing.Size(152, 22);
            this.deleteMenuItem.Text = "&Delete";
            this.deleteMenuItem.Click += new System.EventHandler(this.Delete_Click);
            // 
            // SortExplorer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(312, 210);
            this.Controls.Add(this.splitContainerMain);
            this.Controls.Add(this.statusStrip);
            this.DataBindings.Add(new System.Windows.Forms.Binding("Location", global::SpreadsheetGear.Windows.Forms.Properties.Settings.Default, "SortExplorerLocation", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.Location = global::SpreadsheetGear.Windows.Forms.Properties.Settings.Default.SortExplorerLocation;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(320, 239);
            this.Name = "SortExplorer";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "SpreadsheetGear Sort Explorer";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form_Closed);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form_Closing);
            this.Load += new System.EventHandler(this.Form_Load);
            this.Shown += new System.EventHandler(this.Form_Shown);
            this.splitContainerMain.Panel1.ResumeLayout(false);
            this.splitContainerMain.ResumeLayout(false);
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.treeViewContextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
