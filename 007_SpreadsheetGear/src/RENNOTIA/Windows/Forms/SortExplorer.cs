using SpreadsheetGear;
using SpreadsheetGear.Windows.Forms;
using SpreadsheetGear.Windows.Forms.Properties;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RENNOTIA.Windows.Forms
{
    /// <summary>
    /// Sort explorer form: the sort definition of the selected range with one node for each key,
    /// and the command that sorts the range by it.
    /// </summary>
    internal partial class SortExplorer : TreeNavigationForm
    {
        SortNodeBase.SortNode _sortNode;
        /// <summary>
        /// Accumulated stale parts since the last completed processing pass; None means nothing is
        /// pending.
        /// </summary>
        LayoutFlags _flags;

        internal SortExplorer(IWorkbookSet workbookSet)
            : base(workbookSet)
        {
            InitializeComponent();

            BeginWait();
            try
            {
                // The sort node adds itself to the tree and builds its key nodes.
                _sortNode = new SortNodeBase.SortNode(this);
                SetPendingState(EditCommandFactory.CreateNode(_sortNode, null, true, false, false, false));
            }
            finally
            {
                EndWait();
            }
        }

        /// <summary>
        /// As in the other explorers, events only set flags and the Value4 notification applies
        /// them once; a new selection reloads the definition of the selected range.
        /// </summary>
        internal override void OnUIStateChange(WorkbookEventArgs e)
        {
            if (HasNodes())
            {
                switch (e.Session())
                {
                    case ActionKind.Value2:
                        _flags |= LayoutFlags.All;
                        break;

                    case ActionKind.Value3:
                        _flags |= LayoutFlags.CurrentPanel;
                        break;

                    case ActionKind.Value4:
                        FinishInvalidateFlags();
                        break;
                }
            }
        }

        /// <summary>
        /// The keys of the definition changed: the key nodes follow at once, or with the next
        /// completion notification when delay is set.
        /// </summary>
        internal void InvalidateFlagSortKeyNodes(bool delay)
        {
            _flags |= LayoutFlags.KeyNodes | LayoutFlags.CurrentPanel;
            if (!delay)
            {
                FinishInvalidateFlags();
            }
        }

        private void FinishInvalidateFlags()
        {
            if (_flags != LayoutFlags.None)
            {
                // Copied and cleared before refreshing, so invalidations raised during the refresh
                // wait for the next completion.
                LayoutFlags layoutFlags = _flags;
                _flags = LayoutFlags.None;

                bool syncKeys = _sortNode.ShouldRefresh(layoutFlags);
                SetUpdating(syncKeys);
                if (syncKeys)
                {
                    _sortNode.SyncKeyNodes();
                }
                if ((layoutFlags & LayoutFlags.CurrentPanel) != 0)
                {
                    ApplyDetailToNode();
                }
                EndUpdating();
            }
        }

        internal override Panel MainPanel
        {
            get
            {
                return splitContainerMain.Panel2;
            }
        }

        internal override Size SettingSize
        {
            get
            {
                return Settings.Default.SortExplorerSize;
            }
            set
            {
                Settings.Default.SortExplorerSize = value;
            }
        }

        internal override int SettingSplitterDistance
        {
            get
            {
                return Settings.Default.SortExplorerSplitterDistance;
            }
            set
            {
                Settings.Default.SortExplorerSplitterDistance = value;
            }
        }

        internal override string SettingTreeViewState
        {
            get
            {
                return Settings.Default.SortExplorerTreeViewState;
            }
            set
            {
                Settings.Default.SortExplorerTreeViewState = value;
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

        private SortNodeBase SelectedSortNode
        {
            get
            {
                return (SortNodeBase)TreeView.SelectedNode;
            }
        }

        private void StatusClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Sorts the selected range by the definition; nothing happens without a range to sort.
        /// </summary>
        private void StatusSort_Click(object sender, EventArgs e)
        {
            if (_sortNode.HasSortState())
            {
                _sortNode.ExecuteSortCommand();
            }
        }

        private void ExpandAll_Click(object sender, EventArgs e)
        {
            ExpandSelectedNode();
        }

        private void CollapseAll_Click(object sender, EventArgs e)
        {
            CollapseSelectedNode();
        }

        private void AddKey_Click(object sender, EventArgs e)
        {
            SelectedSortNode.ApplySort();
        }

        private void InsertKey_Click(object sender, EventArgs e)
        {
            SelectedSortNode.ActivateKey();
        }

        private void Delete_Click(object sender, EventArgs e)
        {
            SelectedSortNode.OnDeactivated();
        }

        private void Menu_Opened(object sender, EventArgs e)
        {
            SpreadsheetUiHelpers.HideTrailingSeparators(((ContextMenuStrip)sender).Items);
        }

        /// <summary>
        /// Item states follow the selected node each time the menu opens: a key can be added from
        /// any node, inserted before a key node, and deleted while more than one is left.
        /// </summary>
        private void Menu_Opening(object sender, CancelEventArgs e)
        {
            BeginWait();
            try
            {
                SortNodeBase node = SelectedSortNode;
                expandAllMenuItem.Enabled = node.HasChildNodes();
                collapseAllMenuItem.Enabled = node.IsNodeExpanded();
                addKeyMenuItem.Visible = node.CanSort2();
                addKeyMenuItem.Enabled = node.CanAddKey();
                insertKeyMenuItem.Visible = node.CanPaste();
                insertKeyMenuItem.Enabled = node.CanMoveDown() && node.CanAddKey();
                deleteMenuItem.Visible = node.CanPaste();
                deleteMenuItem.Enabled = node.CanDelete();
            }
            finally
            {
                EndWait();
            }
        }
    }
}
