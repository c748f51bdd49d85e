/*
 * Hosts a tree-and-detail window over a workbook set, built on TreeNavigationForm, with an
 * ExplorerNode2.RangeNode created in the constructor as its root. OnUIStateChange does no redraw
 * work itself. It ORs bits into _flags and drops cached hyperlink or validation models. The
 * ActionKind.Value4 event runs FinishInvalidateFlags, which snapshots and clears the flags, runs
 * CheckLayout between SetUpdating and EndUpdating, and then loads pending view state. CheckLayout
 * syncs conditional formats first, refreshes the model of the visible Hyperlinks or Validation
 * panel, and reapplies the detail panel when anything changed. Size, splitter position, tree state
 * and location persist in application settings.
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
    /// Range Explorer form.
    /// </summary>
    public class RangeExplorer : TreeNavigationForm
    {
        /// <summary>
        /// Categories passed to the constructor; assigned only there and read through
        /// CategoryFlags.
        /// </summary>
        RangeExplorerCategoryFlags _categoryFlags;
        /// <summary>
        /// Root tree node, created once in the constructor; CheckLayout calls
        /// SyncConditionalFormats on it and FinishInvalidateFlags asks it HasPendingFormats.
        /// </summary>
        ExplorerNode2.RangeNode _rangeNode;
        /// <summary>
        /// Accumulated invalidation bits, set by the InvalidateFlag methods and consumed, then
        /// reset to Value0, in FinishInvalidateFlags.
        /// </summary>
        PasteFlags _flags;
        /// <summary>
        /// Cached model for the Hyperlinks panel; null means CheckHyperlink must rebuild it, which
        /// it reports as a change.
        /// </summary>
        HyperlinkOperations.HyperlinkState _propsHyperlink;
        /// <summary>
        /// Cached model for the Validation panel; null means CheckValidation must rebuild it, which
        /// it reports as a change.
        /// </summary>
        ValidationModel _propsValidation;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.SplitContainer splitContainerMain;
        private System.Windows.Forms.TreeView treeViewMain;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel statusLabel;
        private System.Windows.Forms.ToolStripDropDownButton statusButtonClose;
        private System.Windows.Forms.ContextMenuStrip treeViewContextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem expandAllMenuItem;
        private System.Windows.Forms.ToolStripMenuItem collapseAllMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem addConditionalFormatMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteMenuItem;

        /// <summary>
        /// Initializes a new instance of the <see cref="RangeExplorer"/> class, showing all categories.
        /// </summary>
        /// <param name="workbookSet">The WorkbookSet to be associated with the Range Explorer.</param>
        public RangeExplorer(IWorkbookSet workbookSet)
            : this(workbookSet, RangeExplorerCategoryFlags.All)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RangeExplorer"/> class, showing only the specified categories.
        /// </summary>
        /// <param name="workbookSet">The WorkbookSet to be associated with the Range Explorer.</param>
        /// <param name="categoryFlags">The category flags to show.</param>
        public RangeExplorer(IWorkbookSet workbookSet, RangeExplorerCategoryFlags categoryFlags)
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
                // Load categories in constructor because list will likely fill trivially by the time the form 
                // needs to be displayed, which means that it will open smoothly.
                _rangeNode = new ExplorerNode2.RangeNode(this);
                SetPendingState(EditCommandFactory.CreateNode(_rangeNode, null, true, false, false, false));
            }
            finally
            {
                EndWait();
            }
        }

        /// <summary>
        /// Turns one workbook event into invalidation bits; nothing is redrawn here, and the queued
        /// work waits for the ActionKind.Value4 event. Events are ignored while the tree has no
        /// nodes, so _flags is untouched until the tree is loaded.
        /// </summary>
        internal override void OnUIStateChange(WorkbookEventArgs e)
        {
            if (HasNodes())
            {
                switch (e.Session())
                {
                    case ActionKind.Value2:
                        // Value2 sets every bit handled here and also discards both cached panel
                        // models.
                        InvalidateFlagAll();
                        break;

                    case ActionKind.Value3:
                        // For Value3 the sub-kind from Cursor decides how much to invalidate;
                        // sub-kinds not listed leave the flags unchanged.
                        switch (e.Cursor())
                        {
                            case PageState.Value3:
                                InvalidateFlagCurrentPanel();
                                break;

                            case PageState.Value2:
                                InvalidateFlagCurrentPanel();
                                InvalidateFlagConditionalFormatNodes();
                                break;

                            case PageState.Value1:
                            case PageState.Value4:
                            case PageState.Value5:
                            case PageState.Value9:
                                // Passing false keeps the cached model of the visible Hyperlinks
                                // or Validation panel so CheckLayout can update it in place, while
                                // the other model is dropped.
                                InvalidateFlagCurrentPanelChecked(false);
                                InvalidateFlagConditionalFormatNodes();
                                break;

                            case PageState.Value7:
                                InvalidateFlagCurrentPanelChecked(false);
                                break;
                        }
                        break;

                    case ActionKind.Value4:
                        // Value4 is the single point where all queued invalidations are applied in
                        // one pass.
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
                            // Passing true discards the cached model even for the visible panel,
                            // so the next CheckHyperlink or CheckValidation rebuilds it and
                            // reports a change.
                            InvalidateFlagCurrentPanelChecked(true);
                            InvalidateFlagConditionalFormatNodes();
                        }
                        break;

                    case ActionKind.Extra23:
                        InvalidateFlagCurrentPanel();
                        break;

                    case ActionKind.Extra24:
                        if (CurrentDetailMode() == PanelKind.Formats)
                        {
                            InvalidateFlagCurrentPanel();
                        }
                        break;

                    case ActionKind.Value17:
                    case ActionKind.Extra19:
                    case ActionKind.Extra28:
                    case ActionKind.Value31:
                        InvalidateFlagCurrentPanelChecked(true);
                        // Also marks view state pending, which LoadPendingViewState at the end of
                        // FinishInvalidateFlags picks up.
                        MarkViewStatePending();
                        InvalidateFlagConditionalFormatNodes();
                        break;

                    case ActionKind.Extra22:
                        InvalidateFlagCurrentPanelChecked(true);
                        InvalidateFlagConditionalFormatNodes();
                        break;
                }
            }
        }

        /// <summary>
        /// True when any bit is pending; FinishInvalidateFlags skips the layout pass otherwise.
        /// </summary>
        private bool IsLayoutFlags
        {
            get
            {
                return _flags != PasteFlags.Value0;
            }
        }

        /// <summary>
        /// Tests the conditional-format bit, Value2, which decides whether the update pass may
        /// invalidate.
        /// </summary>
        private bool IsLayoutFlagConditionalFormatNodes
        {
            get
            {
                return (_flags & PasteFlags.Value2) != 0;
            }
        }

        /// <summary>
        /// Sets Value15 and clears both cached models, so whichever panel is visible is rebuilt on
        /// the next pass.
        /// </summary>
        private void InvalidateFlagAll()
        {
            _flags |= PasteFlags.Value15;
            _propsHyperlink = null;
            _propsValidation = null;
        }

        private void InvalidateFlagCurrentPanel()
        {
            _flags |= PasteFlags.Value1;
        }

        /// <summary>
        /// Sets the bit for the visible panel: Value4 for Hyperlinks, Value8 for Validation,
        /// otherwise Value1. The visible panel's cached model is dropped only when delete is true,
        /// and the other model is always dropped. Example: Validation visible, delete false: _flags
        /// gains Value8, _propsHyperlink becomes null, _propsValidation is kept.
        /// </summary>
        private void InvalidateFlagCurrentPanelChecked(bool delete)
        {
            bool deleteH = true;
            bool deleteV = true;
            switch (CurrentDetailMode())
            {
                case PanelKind.Hyperlinks:
                    _flags |= PasteFlags.Value4;
                    deleteH = delete;
                    break;
                case PanelKind.Validation:
                    _flags |= PasteFlags.Value8;
                    deleteV = delete;
                    break;
                default:
                    InvalidateFlagCurrentPanel();
                    break;
            }
            if (deleteH)
            {
                _propsHyperlink = null;
            }
            if (deleteV)
            {
                _propsValidation = null;
            }
        }

        private void InvalidateFlagConditionalFormatNodes()
        {
            _flags |= PasteFlags.Value2;
        }

        /// <summary>
        /// Applies a snapshot of the flags in a fixed order; layoutFlags is a local copy, so bits
        /// added here never reach _flags.
        /// </summary>
        private void CheckLayout(PasteFlags layoutFlags)
        {
            // Always do the conditional formats first because this operation could result in a change of layout flags
            if ((layoutFlags & PasteFlags.Value2) != 0)
            {
                RangeNode.SyncConditionalFormats();
            }

            // Do these two next because calling SetLayoutCurrentPanel afterwards
            // will always be sufficient to update the panel display.
            if ((layoutFlags & PasteFlags.Value4) != 0 && CheckHyperlink())
            {
                // A new or changed hyperlink model forces the detail panel to be reapplied below.
                layoutFlags |= PasteFlags.Value1;
            }
            if ((layoutFlags & PasteFlags.Value8) != 0 && CheckValidation())
            {
                layoutFlags |= PasteFlags.Value1;
            }

            if ((layoutFlags & PasteFlags.Value1) != 0)
            {
                // Reapplies the detail panel once, however many steps requested it.
                ApplyDetailToNode();
            }
        }

        /// <summary>
        /// Returns true only when the Hyperlinks panel is visible and its model was just created or
        /// UpdateFromContext reports a change. UpdateFromContext still runs on a new model so it
        /// holds current data; the |= keeps the creation result. Any other panel returns false and
        /// leaves the cache alone.
        /// </summary>
        private bool CheckHyperlink()
        {
            bool retval = false;

            if (CurrentDetailMode() == PanelKind.Hyperlinks)
            {
                if (_propsHyperlink == null)
                {
                    _propsHyperlink = new HyperlinkOperations.HyperlinkState();
                    retval = true;
                }

                retval |= _propsHyperlink.UpdateFromContext(GetHost());
            }

            return retval;
        }

        /// <summary>
        /// Same pattern as CheckHyperlink for the Validation panel, using
        /// ValidationModel.CheckLayout against the host; false when another panel is visible.
        /// </summary>
        private bool CheckValidation()
        {
            bool retval = false;

            if (CurrentDetailMode() == PanelKind.Validation)
            {
                if (_propsValidation == null)
                {
                    _propsValidation = new ValidationModel();
                    retval = true;
                }

                retval |= _propsValidation.CheckLayout(GetHost());
            }

            return retval;
        }

        // Use an optimized single-layout notification (called only once when the calculation process 
        // has completed) to avoid the overhead of an event notification for every formula cell processed.
        private void FinishInvalidateFlags()
        {
            if (IsLayoutFlags)
            {
                // The update counts as invalidating only when the conditional-format bit is set
                // and the root node reports pending formats; otherwise it stays false.
                bool invalidate = false;
                if (IsLayoutFlagConditionalFormatNodes)
                {
                    invalidate = RangeNode.HasPendingFormats();
                }

                PasteFlags layoutFlags = _flags;
                // Flags are cleared before CheckLayout runs, so any bits set during the pass wait
                // for the next Value4 event.
                _flags = PasteFlags.Value0;

                // SetUpdating and EndUpdating bracket the whole layout pass.
                SetUpdating(invalidate);
                CheckLayout(layoutFlags);
                EndUpdating();
            }

            // Runs on every Value4 event, even when no flags were pending.
            LoadPendingViewState();
        }

        internal RangeExplorerCategoryFlags CategoryFlags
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
        /// under RangeExplorer keys; Location is bound to settings in InitializeComponent.
        /// </summary>
        internal override Size SettingSize
        {
            get
            {
                return Settings.Default.RangeExplorerSize;
            }
            set
            {
                Settings.Default.RangeExplorerSize = value;
            }
        }

        internal override int SettingSplitterDistance
        {
            get
            {
                return Settings.Default.RangeExplorerSplitterDistance;
            }
            set
            {
                Settings.Default.RangeExplorerSplitterDistance = value;
            }
        }

        internal override string SettingTreeViewState
        {
            get
            {
                return Settings.Default.RangeExplorerTreeViewState;
            }
            set
            {
                Settings.Default.RangeExplorerTreeViewState = value;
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

        /// <summary>
        /// Activating this window calls Activate on the host from GetHost, and deactivating it
        /// calls Deactivate.
        /// </summary>
        private void Form_Activated(object sender, EventArgs e)
        {
            GetHost().Activate();
        }

        private void Form_Deactivate(object sender, EventArgs e)
        {
            GetHost().Deactivate();
        }

        private void StatusClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void ExpandAll_Click(object sender, EventArgs e)
        {
            ExpandSelectedNode();
        }

        private void CollapseAll_Click(object sender, EventArgs e)
        {
            CollapseSelectedNode();
        }

        private void AddConditionalFormat_Click(object sender, EventArgs e)
        {
            // Adds a new item under the selected node; Menu_Opening enables this only when
            // CanAddFormat is true.
            SelectedRangeExplorerNode.AddNew();
        }

        private void Delete_Click(object sender, EventArgs e)
        {
            SelectedNode().OnDeactivated();
        }

        /// <summary>
        /// Runs after Menu_Opening has set visibility and removes separators left trailing at the
        /// end of the menu.
        /// </summary>
        private void Menu_Opened(object sender, EventArgs e)
        {
            SpreadsheetUiHelpers.HideTrailingSeparators(((ContextMenuStrip)sender).Items);
        }

        /// <summary>
        /// Sets every context menu item from the selected node before the menu shows; the
        /// conditional-format item appears only for container nodes, and both enable states come
        /// from the node.
        /// </summary>
        private void Menu_Opening(object sender, CancelEventArgs e)
        {
            BeginWait();
            try
            {
                ExplorerNode2 rangeNode = SelectedRangeExplorerNode;
                expandAllMenuItem.Enabled = rangeNode.HasChildNodes();
                collapseAllMenuItem.Enabled = rangeNode.IsNodeExpanded();
                addConditionalFormatMenuItem.Visible = rangeNode.IsContainer();
                addConditionalFormatMenuItem.Enabled = rangeNode.CanAddFormat();
                deleteMenuItem.Visible = rangeNode.CanPaste();
                deleteMenuItem.Enabled = rangeNode.CanDelete();
            }
            finally
            {
                EndWait();
            }
        }

        private ExplorerNode2.RangeNode RangeNode
        {
            get
            {
                return _rangeNode;
            }
        }

        private ExplorerNode2 SelectedRangeExplorerNode
        {
            get
            {
                // A direct cast, so every node placed in this tree must be an ExplorerNode2.
                return (ExplorerNode2)TreeView.SelectedNode;
            }
        }

        /// <summary>
        /// The designer container owns the context menu strip, so disposing it releases that menu
        /// before base disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the tree, with its context menu, sits in the fixed first pane, and a
        /// status strip carries a Close button. The form's Location is bound to
        /// RangeExplorerLocation in settings and updates it whenever the property changes.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.splitContainerMain = new System.Windows.Forms.SplitContainer();
            this.treeViewMain = new System.Windows.Forms.TreeView();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusButtonClose = new System.Windows.Forms.ToolStripDropDownButton();
            this.treeViewContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.expandAllMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.collapseAllMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.addConditionalFormatMenuItem = new System.Windows.Forms.ToolStripMenuItem();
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
            this.treeViewMain.AllowDrop = true;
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
            this.statusLabel.Size = new System.Drawing.Size(43, 17);
            this.statusLabel.Text = "Ready";
            // 
            // statusButtonClose
            // 
            this.statusButtonClose.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.statusButtonClose.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.statusButtonClose.Margin = new System.Windows.Forms.Padding(0, 2, 10, 0);
            this.statusButtonClose.Name = "statusButtonClose";
            this.statusButtonClose.ShowDropDownArrow = false;
            this.statusButtonClose.Size = new System.Drawing.Size(42, 20);
            this.statusButtonClose.Text = "Close";
            this.statusButtonClose.Click += new System.EventHandler(this.StatusClose_Click);
            // 
            // treeViewContextMenuStrip
            // 
            this.treeViewContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.expandAllMenuItem,
            this.collapseAllMenuItem,
            this.toolStripSeparator1,
            this.addConditionalFormatMenuItem,
            this.deleteMenuItem});
            this.treeViewContextMenuStrip.Name = "treeViewContextMenuStrip";
            this.treeViewContextMenuStrip.Size = new System.Drawing.Size(209, 120);
            this.treeViewContextMenuStrip.Opened += new System.EventHandler(this.Menu_Opened);
            this.treeViewContextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.Menu_Opening);
            // 
            // expandAllMenuItem
            // 
            this.expandAllMenuItem.Name = "expandAllMenuItem";
            this.expandAllMenuItem.Size = new System.Drawing.Size(208, 22);
            this.expandAllMenuItem.Text = "E&xpand All";
            this.expandAllMenuItem.Click += new System.EventHandler(this.ExpandAll_Click);
            // 
            // collapseAllMenuItem
            // 
            this.collapseAllMenuItem.Name = "collapseAllMenuItem";
            this.collapseAllMenuItem.Size = new System.Drawing.Size(208, 22);
            this.collapseAllMenuItem.Text = "Co&llapse All";
            this.collapseAllMenuItem.Click += new System.EventHandler(this.CollapseAll_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(205, 6);
            // 
            // addConditionalFormatMenuItem
            // 
            this.addConditionalFormatMenuItem.Name = "addConditionalFormatMenuItem";
            this.addConditionalFormatMenuItem.Size = new System.Drawing.Size(208, 22);
            this.addConditionalFormatMenuItem.Text = "&New Conditional Format";
            this.addConditionalFormatMenuItem.Click += new System.EventHandler(this.AddConditionalFormat_Click);
            // 
            // deleteMenuItem
            // 
            this.deleteMenuItem.Name = "deleteMenuItem";
            this.deleteMenuItem.Size = new System.Drawing.Size(208, 22);
            this.deleteMenuItem.Text = "&Delete";
            this.deleteMenuItem.Click += new System.EventHandler(this.Delete_Click);
            // 
            // RangeExplorer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(312, 210);
            this.Controls.Add(this.splitContainerMain);
            this.Controls.Add(this.statusStrip);
            this.DataBindings.Add(new System.Windows.Forms.Binding("Location", global::SpreadsheetGear.Windows.Forms.Properties.Settings.Default, "RangeExplorerLocation", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.Location = global::SpreadsheetGear.Windows.Forms.Properties.Settings.Default.RangeExplorerLocation;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(320, 239);
            this.Name = "RangeExplorer";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "SpreadsheetGear Range Explorer";
            this.Deactivate += new System.EventHandler(this.Form_Deactivate);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form_Closed);
            this.Activated += new System.EventHandler(this.Form_Activated);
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
