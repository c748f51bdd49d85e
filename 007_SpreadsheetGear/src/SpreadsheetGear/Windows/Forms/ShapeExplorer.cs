/*
 * Hosts the shape tree-and-detail window for a workbook set, with a
 * ShapeExplorerNode.ShapeSelectionNode built in the constructor as its root. OnUIStateChange only
 * ORs bits into _flags, and the ActionKind.Value4 event runs FinishInvalidateFlags. That method
 * compares the active validator's shape flags with the last value seen and drops the format-node
 * bit when they match. It then clears _flags and runs CheckLayout between SetUpdating and
 * EndUpdating, which rebuilds the root's children before reapplying the detail panel. Size,
 * splitter, tree state and location persist in application settings.
 */
using SpreadsheetGear;
using SpreadsheetGear.Windows;
using SpreadsheetGear.Windows.Forms;
using SpreadsheetGear.Windows.Forms.Properties;
using System.Collections.Generic;
using System.ComponentModel;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SpreadsheetGear.Windows.Forms
{
    /// <summary>
    /// Shape Explorer form.
    /// </summary>
    public class ShapeExplorer : TreeNavigationForm
    {
        /// <summary>
        /// Categories chosen at construction; assigned only there and exposed read-only through
        /// CategoryFlags.
        /// </summary>
        ShapeExplorerCategoryFlags _categoryFlags;
        /// <summary>
        /// Root node; CheckLayout calls UpdateChildren(false) on it when the format-node bit
        /// survives FinishInvalidateFlags.
        /// </summary>
        ShapeExplorerNode.ShapeSelectionNode _shapeNode;
        /// <summary>
        /// Pending invalidation bits, reset to None at the start of each layout pass in
        /// FinishInvalidateFlags.
        /// </summary>
        ShapeLayoutFlags _flags;
        /// <summary>
        /// Shape flags seen on the previous pass. It starts at the type's default, so the first
        /// pass keeps the FormatNodes bit unless the validator returns that same default.
        /// </summary>
        ReadFlags2 _lastFormatFlags;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.SplitContainer splitContainerMain;
        private System.Windows.Forms.TreeView treeViewMain;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel statusLabel;
        private System.Windows.Forms.ToolStripDropDownButton statusButtonClose;

        /// <summary>
        /// Initializes a new instance of the <see cref="ShapeExplorer"/> class, showing all categories.
        /// </summary>
        /// <param name="workbookSet">The WorkbookSet to be associated with the Shape Explorer.</param>
        public ShapeExplorer(IWorkbookSet workbookSet)
            : this(workbookSet, ShapeExplorerCategoryFlags.All)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ShapeExplorer"/> class, showing only the specified categories.
        /// </summary>
        /// <param name="workbookSet">The WorkbookSet to be associated with the Shape Explorer.</param>
        /// <param name="categoryFlags">The category flags to show.</param>
        public ShapeExplorer(IWorkbookSet workbookSet, ShapeExplorerCategoryFlags categoryFlags)
            : base(workbookSet)
        {
            // Creates the controls that the overridden TreeView, MainPanel, SplitContainer and
            // StatusLabel properties return; those fields stay null until this runs.
            InitializeComponent();

            _categoryFlags = categoryFlags;

            // BeginWait is paired with EndWait through try/finally, so the wait state ends even if
            // building the root node throws.
            BeginWait();
            try
            {
                // Load categories in constructor because the shape node will likely already be complete 
                // if the form is shown - opens smoothly.
                _shapeNode = new ShapeExplorerNode.ShapeSelectionNode(this);
                SetPendingState(EditCommandFactory.CreateNode(_shapeNode, null, true, false, false, false));
            }
            finally
            {
                EndWait();
            }
        }

        /// <summary>
        /// Events are ignored while the tree has no nodes. Each case only sets bits, and the work
        /// waits for the Value4 event.
        /// </summary>
        internal override void OnUIStateChange(WorkbookEventArgs e)
        {
            if (HasNodes())
            {
                switch (e.Session())
                {
                    case ActionKind.Value2:
                        InvalidateFlagAll();
                        break;

                    case ActionKind.Value6:
                        // Only the listed ShapeAction values invalidate the current panel; any
                        // other value, such as Option5, leaves the flags unchanged.
                        switch (e.Scroll())
                        {
                            case ShapeAction.Option0:
                            case ShapeAction.Option1:
                            case ShapeAction.Option2:
                            case ShapeAction.Option3:
                            case ShapeAction.Option4:
                            case ShapeAction.Option6:
                            case ShapeAction.Option7:
                                InvalidateFlagCurrentPanel();
                                break;
                        }
                        break;

                    case ActionKind.Value4:
                        // Value4 applies every queued invalidation in one pass.
                        FinishInvalidateFlags();
                        break;

                    case ActionKind.Value7:
                        if (e.Style() == SheetOperation.Option0)
                        {
                            InvalidateFlagCurrentPanel();
                        }
                        break;

                    case ActionKind.Value10:
                        if (e.Formatting() == WorkbookOperation.Option5)
                        {
                            InvalidateFlagCurrentPanel();
                        }
                        break;

                    case ActionKind.Value15:
                        if (e.Filter() == CheckState2.Value0)
                        {
                            InvalidateFlagFormatNodes();
                        }
                        break;

                    case ActionKind.Value17:
                    case ActionKind.Extra19:
                    case ActionKind.Extra22:
                    case ActionKind.Extra23:
                    case ActionKind.Extra28:
                    case ActionKind.Value31:
                        InvalidateFlagFormatNodes();
                        break;

                    case ActionKind.Extra24:
                        if (CurrentDetailMode() == PanelKind.Formats)
                        {
                            InvalidateFlagCurrentPanel();
                        }
                        break;
                }
            }
        }

        private bool IsLayoutFlags
        {
            get
            {
                return _flags != ShapeLayoutFlags.None;
            }
        }

        private bool IsLayoutFlagFormatNodes
        {
            get
            {
                return (_flags & ShapeLayoutFlags.FormatNodes) != 0;
            }
        }

        private void InvalidateFlagAll()
        {
            _flags |= ShapeLayoutFlags.All;
        }

        private void InvalidateFlagCurrentPanel()
        {
            _flags |= ShapeLayoutFlags.CurrentPanel;
        }

        private void InvalidateFlagFormatNodes()
        {
            _flags |= ShapeLayoutFlags.All;
        }

        /// <summary>
        /// Runs the children rebuild before the panel so the detail shown matches the updated tree;
        /// layoutFlags is the snapshot taken in FinishInvalidateFlags.
        /// </summary>
        private void CheckLayout(ShapeLayoutFlags layoutFlags)
        {
            // Always do the conditional formats first because this operation could result in a change of layout flags
            if ((layoutFlags & ShapeLayoutFlags.FormatNodes) != 0)
            {
                ShapeNode.UpdateChildren(false);
            }

            if ((layoutFlags & ShapeLayoutFlags.CurrentPanel) != 0)
            {
                ApplyDetailToNode();
            }
        }

        // Use an optimized single-layout notification (called only once when the calculation process 
        // has completed) to avoid the overhead of an event notification for every formula cell processed.
        private void FinishInvalidateFlags()
        {
            if (IsLayoutFlags)
            {
                // The validator's shape flags decide whether the format nodes really need
                // rebuilding. Example: FormatNodes and CurrentPanel are pending and the flags
                // equal the last pass: FormatNodes is removed, invalidate is false, and
                // CheckLayout only calls ApplyDetailToNode.
                ReadFlags2 lastFormatFlags = GetActiveValidator().GetShapeFlags();

                if (lastFormatFlags == _lastFormatFlags)
                {
                    _flags &= ~ShapeLayoutFlags.FormatNodes;
                }
                // Stored on every pass, so each comparison is against the most recent value.
                _lastFormatFlags = lastFormatFlags;

                // The update counts as invalidating only when the format-node bit is still set
                // after the comparison.
                bool invalidate = IsLayoutFlagFormatNodes;

                ShapeLayoutFlags layoutFlags = _flags;
                // Cleared before CheckLayout, so bits set during the pass wait for the next Value4
                // event.
                _flags = ShapeLayoutFlags.None;

                SetUpdating(invalidate);
                CheckLayout(layoutFlags);
                EndUpdating();
            }
        }

        internal ShapeExplorerCategoryFlags CategoryFlags
        {
            get
            {
                return _categoryFlags;
            }
        }

        /// <summary>
        /// The detail area is the second pane of the split container; the tree fills the first,
        /// fixed pane.
        /// </summary>
        internal override Panel MainPanel
        {
            get
            {
                return splitContainerMain.Panel2;
            }
        }

        /// <summary>
        /// Size, splitter distance and tree state are read and written through application settings
        /// under ShapeExplorer keys; Location is bound in InitializeComponent.
        /// </summary>
        internal override Size SettingSize
        {
            get
            {
                return Settings.Default.ShapeExplorerSize;
            }
            set
            {
                Settings.Default.ShapeExplorerSize = value;
            }
        }

        internal override int SettingSplitterDistance
        {
            get
            {
                return Settings.Default.ShapeExplorerSplitterDistance;
            }
            set
            {
                Settings.Default.ShapeExplorerSplitterDistance = value;
            }
        }

        internal override string SettingTreeViewState
        {
            get
            {
                return Settings.Default.ShapeExplorerTreeViewState;
            }
            set
            {
                Settings.Default.ShapeExplorerTreeViewState = value;
            }
        }

        internal override SplitContainer SplitContainer
        {
            get
            {
                return splitContainerMain;
            }
        }

        internal override ToolStripStatusLabel StatusLabel
        {
            get
            {
                return statusLabel;
            }
        }

        internal override TreeView TreeView
        {
            get
            {
                return treeViewMain;
            }
        }

        private void StatusClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private ShapeExplorerNode.ShapeSelectionNode ShapeNode
        {
            get
            {
                return _shapeNode;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the tree sits in the fixed first pane with no context menu, and a
        /// status strip carries a Close button. The form's Location is bound to
        /// ShapeExplorerLocation in settings and updates it whenever the property changes.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ShapeExplorer));
            this.splitContainerMain = new System.Windows.Forms.SplitContainer();
            this.treeViewMain = new System.Windows.Forms.TreeView();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusButtonClose = new System.Windows.Forms.ToolStripDropDownButton();
            this.splitContainerMain.Panel1.SuspendLayout();
            this.splitContainerMain.SuspendLayout();
            this.statusStrip.SuspendLayout();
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
            this.splitContainerMain.Panel2.Padding = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.splitContainerMain.Panel2.Paint += new System.Windows.Forms.PaintEventHandler(this.SplitPanel_Paint);
            this.splitContainerMain.Size = new System.Drawing.Size(312, 188);
            this.splitContainerMain.TabIndex = 0;
            // 
            // treeViewMain
            // 
            this.treeViewMain.AllowDrop = true;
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
            this.statusButtonClose});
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
            // ShapeExplorer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(312, 210);
            this.Controls.Add(this.splitContainerMain);
            this.Controls.Add(this.statusStrip);
            this.DataBindings.Add(new System.Windows.Forms.Binding("Location", global::SpreadsheetGear.Windows.Forms.Properties.Settings.Default, "ShapeExplorerLocation", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.Location = global::SpreadsheetGear.Windows.Forms.Properties.Settings.Default.ShapeExplorerLocation;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(320, 239);
            this.Name = "ShapeExplorer";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "SpreadsheetGear Shape Explorer";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form_Closed);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form_Closing);
            this.Load += new System.EventHandler(this.Form_Load);
            this.Shown += new System.EventHandler(this.Form_Shown);
            this.splitContainerMain.Panel1.ResumeLayout(false);
            this.splitContainerMain.ResumeLayout(false);
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
