/*
 * A Windows Forms dialog that lets the user pick, per component of an assembly, what should happen
 * to it, and then runs those choices. The tree atPartExchanger is bound to the assembly's
 * ExchangeDataList, and each node carries an EpdmExchangeData in DataKey. On load the tree is
 * expanded, and every node below an assembly marked Exchange is locked and disabled. Context-menu
 * items change the action of the selected nodes through SwitchState, lock or unlock assembly
 * subtrees, and redraw the cells. The Execute button hands the collected data to ProcessExchanges
 * and closes the dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using TalteVan.My.Resources.Languages;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace TalteVan.EPDM
{
    internal partial class PartExchangeDialog : Form
    {
        /// <summary>
        /// Supplies the bound data list, the debug flag and ProcessExchanges; it is assigned once
        /// in the constructor.
        /// </summary>
        private readonly EpdmPartExchanger _partExchanger;

        /// <summary>
        /// The Load handler is attached before InitializeComponent, but it only runs when the form
        /// is shown, and by then _partExchanger has been set.
        /// </summary>
        public PartExchangeDialog(EpdmPartExchanger partExchanger)
        {
            Load += PartExchangeDialog_Load;
            InitializeComponent();
            _partExchanger = partExchanger;
        }

        private void PartExchangeDialog_Load(object sender, EventArgs e)
        {
            // Binding creates one node per exchange entry, with the entry stored in the node's
            // DataKey, which the other methods cast back to EpdmExchangeData.
            atPartExchanger.DataSource = _partExchanger.SwxAssembly.ExchangeDataList;

            #region only in Debug mode

            // The selection-string and raw action-index columns are only shown when the assembly
            // runs in debug mode.
            if (_partExchanger.SwxAssembly.DebugMode)
            {
                colSelectionString.Visible = true;
                colActionIndex.Visible = true;
            }

            #endregion

            atPartExchanger.ExpandAll();
            // Runs after binding so that the nodes exist and can get icons and initial lock
            // states.
            InitializeNodes(atPartExchanger);

            cmdExecute.Text = Language.Dlg_PartExchangner_Execute;
            cmdHelp.Text = Language.Dlg_PartExchangner_Help;
            colAction.Text = Language.Dlg_PartExchangner_colAction;
            colActionIndex.Text = Language.Dlg_PartExchangner_colActionIndex;
            colComponent.Text = Language.Dlg_PartExchangner_colComponent;
            colComponentPath.Text = Language.Dlg_PartExchangner_colComponentPath;
            colEpdmComponent.Text = Language.Dlg_PartExchangner_colEpdmComponent;
            colEpdmPath.Text = Language.Dlg_PartExchangner_colEpdmPath;
            colFilename.Text = Language.Dlg_PartExchangner_colFilename;
            tsmExchange.Text = Language.Dlg_PartExchangner_tsmExchange;
            tsmNoChanges.Text = Language.Dlg_PartExchangner_tsmNoChanges;
            tsmSaveAsGenerateNumber.Text = Language.Dlg_PartExchangner_tsmSaveAsGenerateNumber;
            tsmSaveAsName.Text = Language.Dlg_PartExchangner_tsmSaveAsName;
            tsmSelectFolder.Text = Language.Dlg_PartExchangner_tsmSelectFolder;
        }

        /// <summary>
        /// The dialog only passes control on here, and it closes even if processing leaves entries
        /// unhandled.
        /// </summary>
        private void cmdExecute_Click(object sender, EventArgs e)
        {
            _partExchanger.SwxAssembly.ProcessExchanges();
            Close();
        }

        /// <summary>
        /// Indexes into the tree's image list for the node icons.
        /// </summary>
        private enum ImageIndexEnum
        {
            Assembly = 0,
            Part = 1
        }

        /// <summary>
        /// Walks the tree recursively and sets icons and initial locks. Late binding reads "Nodes"
        /// from either the tree control or a node, so one method handles both the root and every
        /// level. Locking passes downward: below a .sldasm node whose ActionIndex is exactly
        /// Exchange, every descendant gets the Locked flag and is disabled. For example, with
        /// assembly A set to Exchange and part P inside it, A stays enabled while P is locked.
        /// </summary>
        private void InitializeNodes(object nodeOrTree, bool locked = false)
        {
            if (NewLateBinding.LateGet(nodeOrTree, null, "Nodes", new object[0], null, null, null) != null)
            {
                foreach (DevComponents.AdvTree.Node node in
                    ((IEnumerable) NewLateBinding.LateGet(nodeOrTree, null, "Nodes", new object[0], null, null, null)))
                {
                    // Nodes without attached data are skipped, and so are their children.
                    if (!ReferenceEquals(node.DataKey, null))
                    {   //there are data attached here
                        // Limits the work to nodes of this dialog's own tree.
                        if (true == (node.TreeControl == atPartExchanger))
                        {
                            bool currentAssemblyIsLocked = false;
                            var ed = (EpdmExchangeData) node.DataKey;
                            if (locked)
                            {
                                ed.ActionIndex |= ExchangeAction.Locked;
                                node.Enabled = false;
                            }
                            // Any other extension keeps its default image and never starts a
                            // locked subtree.
                            switch (ed.FileExtension.ToLower())
                            {
                                case ".sldprt":
                                    node.ImageIndex = (int) ImageIndexEnum.Part;
                                    break;
                                case ".sldasm":
                                    node.ImageIndex = (int) ImageIndexEnum.Assembly;
                                    if (ed.ActionIndex == ExchangeAction.Exchange)
                                    {
                                        currentAssemblyIsLocked = true;
                                    }
                                    break;
                            }
                            InitializeNodes(node, locked || currentAssemblyIsLocked);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Like InitializeNodes, but it can also unlock. When unlocking, it clears the Locked flag
        /// and enables each node, yet any child assembly still set to Exchange keeps its own
        /// subtree locked. Example: unlocking outer assembly A re-enables subassembly B set to
        /// Exchange, but B's parts stay locked.
        /// </summary>
        private void NodesSetLocked(object nodeOrTree, bool locked)
        {
            if (NewLateBinding.LateGet(nodeOrTree, null, "Nodes", new object[0], null, null, null) != null)
            {
                foreach (
                    DevComponents.AdvTree.Node node in
                        ((IEnumerable) NewLateBinding.LateGet(nodeOrTree, null, "Nodes", new object[0], null, null, null)))
                {
                    if (!ReferenceEquals(node.DataKey, null))
                    {
                        if (true == (node.TreeControl == atPartExchanger))
                        {
                            bool currentAssemblyIsLocked = false;
                            var ed = (EpdmExchangeData) node.DataKey;
                            if (locked)
                            {
                                ed.ActionIndex |= ExchangeAction.Locked;
                                node.Enabled = false;
                            }
                            else
                            {
                                // Only the Locked bit is cleared, so the node's chosen action
                                // survives.
                                ed.ActionIndex &= ~ExchangeAction.Locked;
                                node.Enabled = true;
                                if (ed.ActionIndex == ExchangeAction.Exchange
                                    && ed.FileExtension.Equals(".sldasm", StringComparison.OrdinalIgnoreCase))
                                {
                                    currentAssemblyIsLocked = true;
                                }
                            }
                            NodesSetLocked(node, locked || currentAssemblyIsLocked);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// One click handler serves all menu items, and the sender tells which one was picked. Each
        /// branch works on every selected node, changes its data, and then calls RefreshNode so the
        /// cells show the new state.
        /// </summary>
        private void tsm_Click(object sender, EventArgs e)
        {
            if (true == (sender == tsmNoChanges))
            {
                foreach (DevComponents.AdvTree.Node node in atPartExchanger.SelectedNodes)
                {
                    var ed = (EpdmExchangeData) node.DataKey;
                    // Entries that already have NoChanges or NoUiid are left as they are, apart
                    // from the redraw.
                    if (!((ed.ActionIndex == ExchangeAction.NoChanges) | (ed.ActionIndex == ExchangeAction.NoUiid)))
                    {
                        // If SwitchState returns false, the dialog sets the action text itself and
                        // clears the target name and directory.
                        if (!ed.SwitchState(ExchangeAction.NoChanges))
                        {
                            ed.Action = Language.Action_NoChanges;
                            ed.ExchangeComponentDirectory = "";
                            ed.ExchangeComponentName = "";
                        }
                        // An assembly that no longer exchanges releases the lock on its subtree.
                        if (ed.FileExtension.Equals(".sldasm", StringComparison.OrdinalIgnoreCase))
                        {
                            NodesSetLocked(node, false);
                        }
                    }
                    RefreshNode(node);
                }
            }
            else if (true == (sender == tsmExchange))
            {
                foreach (DevComponents.AdvTree.Node node in atPartExchanger.SelectedNodes)
                {
                    var ed = (EpdmExchangeData) node.DataKey;
                    // After switching to Exchange, the whole subtree of an assembly is locked,
                    // because its children come with the exchanged assembly.
                    if (ed.ActionIndex != ExchangeAction.Exchange)
                    {
                        ed.SwitchState(ExchangeAction.Exchange);
                        if (ed.FileExtension.Equals(".sldasm", StringComparison.OrdinalIgnoreCase))
                        {
                            NodesSetLocked(node, true);
                        }
                    }
                    RefreshNode(node);
                }
            }
            else if (true == (sender == tsmSaveAsGenerateNumber))
            {
                foreach (DevComponents.AdvTree.Node node in atPartExchanger.SelectedNodes)
                {
                    var ed = (EpdmExchangeData) node.DataKey;
                    // A node already set to Exchange keeps that action; it is only redrawn.
                    if (ed.ActionIndex != ExchangeAction.Exchange)
                    {
                        if (!ed.SwitchState(ExchangeAction.SaveAsGenerateNumber))
                        {
                            ed.Action = Language.Action_SaveAs;
                        }
                        if (ed.FileExtension.Equals(".sldasm", StringComparison.OrdinalIgnoreCase))
                        {
                            NodesSetLocked(node, false);
                        }
                    }
                    RefreshNode(node);
                }
            }
            else if (true == (sender == tsmSaveAsName))
            {
                foreach (DevComponents.AdvTree.Node node in atPartExchanger.SelectedNodes)
                {
                    var ed = (EpdmExchangeData) node.DataKey;
                    // Saved so the change can be undone if the user cancels the save dialog or no
                    // path is accepted.
                    ExchangeAction actionBeforeSwitch = ed.ActionIndex;
                    if (ed.ActionIndex != ExchangeAction.SaveAsName)
                    {
                        if (!ed.SwitchState(ExchangeAction.SaveAsName))
                        {
                            ed.Action = Language.Action_SaveAs;
                            ed.ExchangeComponentName = ed.ComponentName;
                        }
                        if (ed.FileExtension.Equals(".sldasm", StringComparison.OrdinalIgnoreCase))
                        {
                            NodesSetLocked(node, false);
                        }
                    }
                    // The save dialog opens even when the node already had SaveAsName, so the user
                    // can choose a different target.
                    string filepath = OpenFileSaveDialog(ed);
                    if (filepath.Length > 0)
                    {
                        ed.ExchangeComponentDirectory = Path.GetDirectoryName(filepath);
                        ed.ExchangeComponentName = Path.GetFileName(filepath);
                    }
                    else
                    {
                        // An empty path means the choice was cancelled, so the previous action
                        // comes back, and an assembly that was set to Exchange locks its subtree
                        // again.
                        if (ed.ActionIndex != actionBeforeSwitch)
                        {
                            ed.SwitchState(actionBeforeSwitch);
                            if (actionBeforeSwitch == ExchangeAction.Exchange
                                && ed.FileExtension.Equals(".sldasm", StringComparison.OrdinalIgnoreCase))
                            {
                                NodesSetLocked(node, true);
                            }
                        }
                    }
                    RefreshNode(node);
                }
            }
            else if (true == (sender == tsmSelectFolder))
            {
                // Asked once for all selected nodes; only the target directory changes, not the
                // action.
                var fbd = new FolderBrowserDialog();
                DialogResult result = fbd.ShowDialog();
                if (result == DialogResult.OK)
                {
                    foreach (DevComponents.AdvTree.Node node in atPartExchanger.SelectedNodes)
                    {
                        var ed = (EpdmExchangeData) node.DataKey;
                        ed.ExchangeComponentDirectory = fbd.SelectedPath;
                        RefreshNode(node);
                    }
                }
            }
        }

        /// <summary>
        /// Copies four fields of the data object into the cells, found by column name, so the tree
        /// shows the changes made by the handlers.
        /// </summary>
        private void RefreshNode(DevComponents.AdvTree.Node node)
        {
            var ed = (EpdmExchangeData) node.DataKey;
            DevComponents.AdvTree.CellCollection cells = node.Cells;
            cells.GetByColumnName("colAction").Text = ed.Action;
            cells.GetByColumnName("colEpdmComponent").Text = ed.ExchangeComponentName;
            cells.GetByColumnName("colEpdmPath").Text = ed.ExchangeComponentDirectory;
            cells.GetByColumnName("colActionIndex").Text = ed.ActionIndex.ToString();
        }

        /// <summary>
        /// Returns the chosen full path, or an empty string when ed is null, the dialog is
        /// cancelled, or the chosen file already exists, in which case an error box is shown. The
        /// current target directory and name fill in the dialog in advance when their combined path
        /// is not empty.
        /// </summary>
        private string OpenFileSaveDialog(EpdmExchangeData ed)
        {
            string strPath = "";
            if (ed != null)
            {
                string fullname = Path.Combine(ed.ExchangeComponentDirectory, ed.ExchangeComponentName);
                using (var sfd = new SaveFileDialog())
                {
                    sfd.CheckFileExists = false;
                    if (fullname.Length > 0)
                    {
                        sfd.FileName = Path.GetFileName(fullname);
                        sfd.InitialDirectory = Path.GetDirectoryName(fullname);
                    }
                    sfd.CheckPathExists = true;
                    sfd.DefaultExt = "sldprt";
                    sfd.RestoreDirectory = true;
                    sfd.Title = Language.Dlg_PartExchangner_tsmSelectFolder;
                    // The file filter follows the component type; other extensions get no filter.
                    switch (ed.FileExtension.ToLower())
                    {
                        case ".sldprt":
                            sfd.Filter = Language.FileFilter_Part;
                            break;
                        case ".sldasm":
                            sfd.Filter = Language.FileFilter_Assembly;
                            break;
                    }
                    sfd.AddExtension = true;
                    if (sfd.ShowDialog(this) == DialogResult.OK)
                    {
                        if (File.Exists(sfd.FileName))
                        {
                            Interaction.MsgBox(Language.Error_NoOverwrite, MsgBoxStyle.Critical);
                        }
                        else
                        {
                            strPath = sfd.FileName;
                        }
                    }
                }
            }
            return strPath;
        }

        /// <summary>
        /// Only the first selected node is checked. The menu opens only when that node is enabled,
        /// and it is cancelled when nothing is selected.
        /// </summary>
        private void ExchangeContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            bool hideMenuStrip = false;
            foreach (DevComponents.AdvTree.Node node in atPartExchanger.SelectedNodes)
            {
                if (node.Enabled)
                {
                    hideMenuStrip = true;
                }
                break;
            }
            if (!hideMenuStrip)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Each menu item starts enabled, and any selected node can switch it off, so the result is
        /// what all selected nodes allow together.
        /// </summary>
        private void ExchangeContextMenuStrip_Opened(object sender, EventArgs e)
        {
            bool conExchange, conSaveAsGenerateNumber, conSaveAsName, conSelectPath;
            conExchange = true;
            conSaveAsGenerateNumber = true;
            conSaveAsName = true;
            conSelectPath = true;

            // SaveAsName asks for one file path, so it is only offered for a single selected node.
            if (atPartExchanger.SelectedNodes.Count > 1)
            {
                conSaveAsName = false;
            }

            foreach (DevComponents.AdvTree.Node node in atPartExchanger.SelectedNodes)
            {
                var ed = (EpdmExchangeData) node.DataKey;
                // A locked node, or one whose only possible action is NoChanges, disables every
                // action item.
                if ((ed.ActionIndex & ExchangeAction.Locked) > 0
                    || ed.ActionPossible == ExchangeAction.NoChanges)
                {
                    conExchange = false;
                    conSaveAsGenerateNumber = false;
                    conSaveAsName = false;
                    conSelectPath = false;
                }
                // Bit value 4 in ActionPossible disables the save and folder items, and either of
                // the two lowest bits (value 3) disables Exchange.
                if (((int) ed.ActionPossible & 4) > 0)
                {
                    conSaveAsGenerateNumber = false;
                    conSaveAsName = false;
                    conSelectPath = false;
                }
                if (((int) ed.ActionPossible & 3) > 0)
                {
                    conExchange = false;
                }
            }

            tsmExchange.Enabled = conExchange;
            tsmSaveAsGenerateNumber.Enabled = conSaveAsGenerateNumber;
            tsmSaveAsName.Enabled = conSaveAsName;
            tsmSelectFolder.Enabled = conSelectPath;
        }
    }
}
