using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SpreadsheetGear.Drawing;

using SpreadsheetGear;

using SpreadsheetGear.Shapes;
using SpreadsheetGear.Windows.Forms;

namespace SpreadsheetGear.Windows.Forms
{
  /// <summary>
  /// Workbook explorer <see cref="Form"/>.
  /// </summary>
  public partial class WorkbookExplorer : TreeNavigationForm
  {
    /// <summary>
    /// Initializes a new <see cref="WorkbookExplorer"/> instance.
    /// </summary>
    /// <param name="workbookSet">
    /// A <see cref="IWorkbookSet"/> to be opened in the 
    /// <see cref="WorkbookExplorer"/>.
    /// </param>
    public WorkbookExplorer(IWorkbookSet workbookSet) 
      : base(workbookSet)
    {
      InitializeComponent();

      // The workbook set's lock is held while the root node is built and the first request is set.
      // The release sits in the finally block so a failure here cannot leave the set locked.
      BeginWait();
      try
      {
        // This sets only the backing field. _allowWorkbookDesignerPropertySet stays false, so the
        // getter still asks the workbook set events until the setter is called.
        _allowWorkbookDesigner = true; // Allow workbook designer on workbooks.
        // The root node is stored before ExecuteCommand runs, because the layout refresh methods
        // reach the tree through WorkbookSetNode.
        _workbookSetNode = new ExplorerNode3.WorkbookSetNode(this, workbookSet);
        SetPendingState(EditCommandFactory.CreateNode(_workbookSetNode, null, true, false, false, false));
      }
      finally
      {
        EndWait();
      }
    }

    /// <summary>
    /// Gets a <see cref="Boolean"/> indicating whether the 
    /// <see cref="WorkbookExplorer"/> will allow workbook designer to be 
    /// shown for workbooks of the workbook set.
    /// </summary>
    /// <value>
    /// A <see cref="Boolean"/> indicating whether the 
    /// <see cref="WorkbookExplorer"/> will allow workbook designer to be 
    /// shown for workbooks of the workbook set.
    /// </value>
    public bool AllowWorkbookDesigner
    {
      get
      {
        // An explicit value from the setter always wins. Otherwise the designer is allowed when
        // the events allow it, when this is not a single-user application, or when the single-user
        // application allows it.
        return _allowWorkbookDesignerPropertySet
          ? _allowWorkbookDesigner
          : ( GetHost().AllowWorkbookDesigner() || !GetHost().IsSingleUserApplication() ||
            GetHost().GetSingleUserApplication().AllowWorkbookDesigner );
      }
      set
      {
        // Once the setter has been called, the computed default is never consulted again for this
        // instance.
        _allowWorkbookDesigner = value;
        _allowWorkbookDesignerPropertySet = true;
      }
    }

    /// <summary>
    /// Add a new defined name node to the tree.
    /// </summary>
    internal void AddDefinedName()
    {
      SelectedWorkbookExplorerNode.AddName();
    }

    /// <summary>
    /// Responds to UI state change notifications.
    /// </summary>
    internal override void OnUIStateChange(WorkbookEventArgs e)
    {
      // Notifications that arrive before the tree has nodes are dropped. No flags are raised, so
      // there is nothing to refresh later.
      if (HasNodes())
      {
        // Most cases only raise layout flags, and the flags build up across notifications. The
        // tree is rebuilt once, on EndUpdate or WorksheetCollectionUpdate, instead of once per
        // change.
        switch (e.Session())
        {
          default:
            break;
          case ActionKind.Value2:
            InvalidateFlagAll();
            break;
          case ActionKind.Value3:
            PageState sourceKind = e.Cursor();

            // Only user edits matter here, and only while a defined name is selected. Other cell
            // changes leave the current panel as it is.
            if ((sourceKind == PageState.Value4 || sourceKind == PageState.Value5 ||
              sourceKind == PageState.Value9) && SelectedValue() is IName)
              InvalidateFlagCurrentPanel();

            break;
          case ActionKind.Value4:
            // This applies every flag raised since the last flush in one pass.
            FinishInvalidateFlags();
            break;
          case ActionKind.Value7:
            switch (e.Style())
            {
              case SheetOperation.Option4:
                InvalidateFlagSheetNodes();
                break;
              // Deleting a sheet can remove names scoped to it, so the name nodes are refreshed
              // along with the sheet nodes.
              case SheetOperation.Option1:
                InvalidateFlagSheetNodes();
                InvalidateFlagDefinedNameNodes();
                break;
              case SheetOperation.Option5:
                // A worksheet update matters to the panel only while a page setup is selected.
                if (e.Sheet() is IWorksheet && SelectedValue() is IPageSetup)
                  InvalidateFlagCurrentPanel();
                break;
              case SheetOperation.Option3:
                // The selected value may be the moved sheet itself or that sheet's outline. Both
                // show details that depend on the sheet.
                if (SelectedValue() == e.Sheet())
                  InvalidateFlagCurrentPanel();
                else
                {
                  IWorksheet worksheet = e.Sheet() as IWorksheet;
                  if (worksheet != null && SelectedValue() == worksheet.Outline)
                    InvalidateFlagCurrentPanel();
                }
                break;
              case SheetOperation.Option0:
              case SheetOperation.Option2:
                if (SelectedValue() == e.Sheet())
                  InvalidateFlagCurrentPanel();
                break;
            }
            break;
          case ActionKind.Value9:
            InvalidateFlagWorkbookNodes();
            break;
          case ActionKind.Value10:
            switch (e.Formatting())
            {
              case WorkbookOperation.Option4:
                InvalidateFlagDefinedNameNodes();
                break;
              // A new name may be scoped to a sheet, so the sheet nodes are refreshed as well as
              // the name nodes.
              case WorkbookOperation.Option0:
                InvalidateFlagSheetNodes();
                InvalidateFlagDefinedNameNodes();
                break;
              case WorkbookOperation.Option3:
                InvalidateFlagWorkbookNodes();
                break;
              case WorkbookOperation.Option1:
              case WorkbookOperation.Option2:
              case WorkbookOperation.Option6:
                if (SelectedValue() == e.Workbook())
                  InvalidateFlagCurrentPanel();
                break;
            }
            break;
          case ActionKind.Value11:
            InvalidateFlagWorkbookNodes();
            // Unlike most cases, this one flushes at once instead of waiting for EndUpdate.
            FinishInvalidateFlags();
            break;
          case ActionKind.Value13:
            ApplicationEvent visibilityType = e.Layout();

            // Hiding the selected sheet changes its panel. Unhiding it falls through and raises no
            // flag.
            if ((visibilityType == 0 || visibilityType == ApplicationEvent.Value3) &&
              SelectedValue() == e.WorkbookSet())
              InvalidateFlagCurrentPanel();

            break;
          case ActionKind.Value14:
            switch (e.Pane())
            {
              case PaneInfo.Value1:
              case PaneInfo.Value2:
              case PaneInfo.Value4:
              case PaneInfo.Value5:
                // The panel is refreshed only when the affected workbook is the selected one.
                if (SelectedValue() == e.WorkbookWindow().Workbook)
                  InvalidateFlagCurrentPanel();
                break;
            }
            break;
          case ActionKind.Value15:
            switch (e.Filter())
            {
              case CheckState2.Value4:
              case CheckState2.Value5:
              case CheckState2.Value7:
              case CheckState2.Value8:
                if (SelectedValue() == e.WorksheetWindow().Worksheet)
                  InvalidateFlagCurrentPanel();
                break;
              case CheckState2.Value0:
                if (SelectedValue() is IName)
                  InvalidateFlagCurrentPanel();
                break;
            }
            break;
          case ActionKind.Extra23:
            InvalidateFlagCurrentPanel();
            break;
          case ActionKind.Value17:
          case ActionKind.Extra28:
            if (SelectedValue() is IName)
              InvalidateFlagCurrentPanel();
            break;
        }
      }
    }

    /// <summary>
    /// Gets a <see cref="Boolean"/> indicating whether there are layout 
    /// operations pending.
    /// </summary>
    /// <value>
    /// A <see cref="Boolean"/> indicating whether there are layout 
    /// operations pending.
    /// </value>
    private bool IsLayoutFlags
    {
      // This is true when any layout bit is set, including CurrentNodePanel on its own.
      get { return _flags != 0; }
    }

    /// <summary>
    /// Gets a <see cref="Boolean"/> indicating whether a workbook nodes 
    /// layout operation is pending.
    /// </summary>
    /// <value>
    /// A <see cref="Boolean"/> indicating whether a workbook nodes 
    /// layout operation is pending.
    /// </value>
    private bool IsLayoutFlagWorkbookNodes
    {
      get { return (_flags & FilterFlags.Value2) != 0; }
    }

    /// <summary>
    /// Gets a <see cref="Boolean"/> indicating whether sheet nodes 
    /// layout operation is pending.
    /// </summary>
    /// <value>
    /// A <see cref="Boolean"/> indicating whether sheet nodes 
    /// layout operation is pending.
    /// </value>
    private bool IsLayoutFlagSheetNodes
    {
      get { return (_flags & FilterFlags.Value4) != 0; }
    }

    /// <summary>
    /// Gets a <see cref="Boolean"/> indicating whether defined name nodes 
    /// layout operation is pending.
    /// </summary>
    /// <value>
    /// A <see cref="Boolean"/> indicating whether defined name nodes 
    /// layout operation is pending.
    /// </value>
    private bool IsLayoutFlagDefinedNameNodes
    {
      get { return (_flags & FilterFlags.Value8) != 0; }
    }

    /// <summary>
    /// Set layout flag to update layout for all tree branches.
    /// </summary>
    private void InvalidateFlagAll()
    {
      _flags |= FilterFlags.Value15;
    }

    /// <summary>
    /// Set layout flag to update layout for current panel.
    /// </summary>
    private void InvalidateFlagCurrentPanel()
    {
      _flags |= FilterFlags.Value1;
    }

    /// <summary>
    /// Set layout flag to update layout for all workbook nodes.
    /// </summary>
    private void InvalidateFlagWorkbookNodes()
    {
      _flags |= FilterFlags.Value2;
    }

    /// <summary>
    /// Set layout flag to update layout for all sheet nodes.
    /// </summary>
    private void InvalidateFlagSheetNodes()
    {
      _flags |= FilterFlags.Value4;
    }

    /// <summary>
    /// Set layout flag to update layout for all defined name nodes.
    /// </summary>
    private void InvalidateFlagDefinedNameNodes()
    {
      _flags |= FilterFlags.Value8;
    }

    /// <summary>
    /// Check and update tree nodes if there layout flags raised.
    /// </summary>
    private void CheckLayout(FilterFlags layoutFlags)
    {
      // The order matters: workbook nodes first, then their children, then subnodes. The panel
      // comes last so that it reflects the rebuilt tree.
      if ((layoutFlags & FilterFlags.Value2) != 0)
        WorkbookSetNode.RefreshWorkbookNodes();

      if ((layoutFlags & FilterFlags.Value4) != 0)
        WorkbookSetNode.RefreshWorkbookChildren();

      if ((layoutFlags & FilterFlags.Value8) != 0)
        WorkbookSetNode.RefreshWorkbookSubnodes();

      if ((layoutFlags & FilterFlags.Value1) != 0)
        ApplyDetailToNode();
    }

    /// <summary>
    /// Update <see cref="TreeView"/> nodes and panel if required.
    /// </summary>
    private void FinishInvalidateFlags()
    {
      if (IsLayoutFlags)
      {
        // Any structural flag may rebuild nodes and drop the selected one. A refresh of the
        // current panel alone cannot.
        bool selectedNodeRemoved = IsLayoutFlagSheetNodes || IsLayoutFlagWorkbookNodes ||
          IsLayoutFlagDefinedNameNodes;
        // The flags are copied and cleared before the refresh runs. Notifications raised during
        // the refresh then set fresh flags for the next flush instead of being wiped out
        // afterwards. For example, with Sheets and CurrentNodePanel pending, both are applied here
        // and _flags starts again from None.
        FilterFlags currentLayoutFlags = _flags;
        _flags = FilterFlags.Value0;
        // SetUpdating and EndUpdating bracket the refresh. A throw from CheckLayout would skip
        // EndUpdating, because there is no finally block here.
        SetUpdating(selectedNodeRemoved);
        CheckLayout(currentLayoutFlags);
        EndUpdating();
      }
    }

    /// <summary>
    /// Gets the <see cref="Panel"/> contained by the 
    /// <see cref="WorkbookExplorer"/>.
    /// </summary>
    /// <value>
    /// The <see cref="Panel"/> contained by the <see cref="WorkbookExplorer"/>.
    /// </value>
    internal override Panel MainPanel
    {
      get
      {
        // The detail panel is the right-hand pane. The tree lives in Panel1.
        return splitContainerMain.Panel2;
      }
    }

    /// <summary>
    /// Gets or sets the settings size of the window.
    /// </summary>
    /// <value>
    /// The settings size of the window.
    /// </value>
    internal override Size SettingSize
    {
      // Window size, splitter position and tree state are kept in the user settings, so they carry
      // over between sessions.
      get { return Properties.Settings.Default.WorkbookExplorerSize;  }
      set { Properties.Settings.Default.WorkbookExplorerSize = value; }
    }

    /// <summary>
    /// Gets or sets the splitter distance.
    /// </summary>
    /// <value>
    /// The splitter distance.
    /// </value>
    internal override int SettingSplitterDistance
    {
      get { return Properties.Settings.Default.WorkbookExplorerSplitterDistance;  }
      set { Properties.Settings.Default.WorkbookExplorerSplitterDistance = value; }
    }

    /// <summary>
    /// Gets or sets the state of the <see cref="TreeView"/>.
    /// </summary>
    /// <value>
    /// The state of the <see cref="TreeView"/>.
    /// </value>
    internal override string SettingTreeViewState
    {
      get { return Properties.Settings.Default.WorkbookExplorerTreeViewState;  }
      set { Properties.Settings.Default.WorkbookExplorerTreeViewState = value; }
    }

    /// <summary>
    /// Gets the splitter control for the <see cref="WorkbookExplorer"/>.
    /// </summary>
    /// <value>
    /// The splitter control for the <see cref="WorkbookExplorer"/>.
    /// </value>
    internal override SplitContainer SplitContainer
    {
      get { return splitContainerMain; }
    }

    /// <summary>
    /// Gets the label to display a message on the status bar of the 
    /// window. 
    /// </summary>
    /// <value>
    /// The label to display a message on the status bar of the window.
    /// </value>
    internal override ToolStripStatusLabel StatusLabel
    {
      get { return statusLabel; }
    }

    /// <summary>
    /// Gets the tree view control for the <see cref="WorkbookExplorer"/>.
    /// </summary>
    /// <value>
    /// The tree view control for the <see cref="WorkbookExplorer"/>.
    /// </value>
    internal override TreeView TreeView
    {
      get { return treeViewMain; }
    }

    /// <summary>
    /// Close the window when the status bar close button is clicked.
    /// </summary>
    /// <param name="sender">The object that generated the event.</param>
    /// <param name="e">The event data.</param>
    private void StatusClose_Click(object sender, EventArgs e)
    {
      Close();
    }

    /// <summary>
    /// Expand the selected tree node.
    /// </summary>
    /// <param name="sender">The object that generated the event.</param>
    /// <param name="e">The event data.</param>
    private void ExpandAll_Click(object sender, EventArgs e)
    {
      ExpandSelectedNode();
    }

    /// <summary>
    /// Collapse the selected tree node.
    /// </summary>
    /// <param name="sender">The object that generated the event.</param>
    /// <param name="e">The event data.</param>
    private void CollapseAll_Click(object sender, EventArgs e)
    {
      CollapseSelectedNode();
    }

    /// <summary>
    /// Add a workbook to the workbook set in the 
    /// <see cref="WorkbookExplorer"/>.
    /// </summary>
    /// <param name="sender">The object that generated the event.</param>
    /// <param name="e">The event data.</param>
    private void AddWorkbook_Click(object sender, EventArgs e)
    {
      SelectedWorkbookExplorerNode.AddWorkbook();
    }

    /// <summary>
    /// Opens a workbook into the workbook set in the 
    /// <see cref="WorkbookExplorer"/>.
    /// </summary>
    /// <param name="sender">The object that generated the event.</param>
    /// <param name="e">The event data.</param>
    private void OpenWorkbook_Click(object sender, EventArgs e)
    {
      SelectedWorkbookExplorerNode.OpenWorkbooks();
    }

    /// <summary>
    /// Save a workbook to storage.
    /// </summary>
    /// <param name="sender">The object that generated the event.</param>
    /// <param name="e">The event data.</param>
    private void Save_Click(object sender, EventArgs e)
    {
      // Save and SaveAs differ only in the first argument, which is true for SaveAs.
      SelectedWorkbookExplorerNode.OnTagCommand(false, false);
    }
        
    /// <summary>
    /// Saves a workbook to storage under a new name.
    /// </summary>
    /// <param name="sender">The object that generated the event.</param>
    /// <param name="e">The event data.</param>
    private void SaveAs_Click(object sender, EventArgs e)
    {
      SelectedWorkbookExplorerNode.OnTagCommand(true, false);
    }

    /// <summary>
    /// Remove a workbook from the workbook set in the 
    /// <see cref="WorkbookExplorer"/>.
    /// </summary>
    /// <param name="sender">The object that generated the event.</param>
    /// <param name="e">The event data.</param>
    private void Close_Click(object sender, EventArgs e)
    {
      SelectedWorkbookExplorerNode.OnActivated();
    }

    /// <summary>
    /// Add a worksheet to a <see cref="IWorkbook"/> in the 
    /// workbook set in the <see cref="WorkbookExplorer"/>.
    /// </summary>
    /// <param name="sender">The object that generated the event.</param>
    /// <param name="e">The event data.</param>
    private void AddWorksheet_Click(object sender, EventArgs e)
    {
      SelectedWorkbookExplorerNode.AddWorksheet();
    }

    /// <summary>
    /// Insert a worksheet into a <see cref="IWorkbook"/> in the 
    /// workbook set in the <see cref="WorkbookExplorer"/>.
    /// </summary>
    /// <param name="sender">The object that generated the event.</param>
    /// <param name="e">The event data.</param>
    private void InsertWorksheet_Click(object sender, EventArgs e)
    {
      SelectedWorkbookExplorerNode.InsertWorksheet();
    }

    /// <summary>
    /// Copy a worksheet.
    /// </summary>
    /// <param name="sender">The object that generated the event.</param>
    /// <param name="e">The event data.</param>
    private void CopySheet_Click(object sender, EventArgs e)
    {
      SelectedWorkbookExplorerNode.CopySheet();
    }

    /// <summary>
    /// Add a new defined name.
    /// </summary>
    /// <param name="sender">The object that generated the event.</param>
    /// <param name="e">The event data.</param>
    private void AddDefinedName_Click(object sender, EventArgs e)
    {
      AddDefinedName();
    }

    /// <summary>
    /// Delete the selected tree node.
    /// </summary>
    /// <param name="sender">The object that generated the event.</param>
    /// <param name="e">The event data.</param>
    private void Delete_Click(object sender, EventArgs e)
    {
      SelectedWorkbookExplorerNode.OnDeactivated();
    }

    /// <summary>
    /// Rename the label for tree node. Label to be editable.
    /// </summary>
    /// <param name="sender">The object that generated the event.</param>
    /// <param name="e">The event data.</param>
    private void Rename_Click(object sender, EventArgs e)
    {
      BeginEditNode(SelectedWorkbookExplorerNode);
    }

    /// <summary>
    /// Hide the tree node.
    /// </summary>
    /// <param name="sender">The object that generated the event.</param>
    /// <param name="e">The event data.</param>
    private void Hide_Click(object sender, EventArgs e)
    {
      SelectedWorkbookExplorerNode.OnLoaded();
    }

    /// <summary>
    /// Unhide the tree node.
    /// </summary>
    /// <param name="sender">The object that generated the event.</param>
    /// <param name="e">The event data.</param>
    private void Unhide_Click(object sender, EventArgs e)
    {
      SelectedWorkbookExplorerNode.RefreshValidation();
    }

    /// <summary>
    /// Make tree node very hidden not visibled to user.
    /// </summary>
    /// <param name="sender">The object that generated the event.</param>
    /// <param name="e">The event data.</param>
    private void MakeVeryHidden_Click(object sender, EventArgs e)
    {
      SelectedWorkbookExplorerNode.HideSheet();
    }

    /// <summary>
    /// Show tree node in the workbook designer.
    /// </summary>
    /// <param name="sender">The object that generated the event.</param>
    /// <param name="e">The event data.</param>
    private void ShowInDesigner_Click(object sender, EventArgs e)
    {
      // This raises the selection event for the node rather than acting on it directly.
      RaiseNodeSelected(SelectedWorkbookExplorerNode);
    }

    /// <summary>
    /// After menu is opened hide the trailing separators of the menu.
    /// </summary>
    /// <param name="sender">The object that generated the event.</param>
    /// <param name="e">The event data.</param>
    private void Menu_Opened(object sender, EventArgs e)
    {
      // This runs after Opening has set visibility, so separators left at the end by hidden items
      // get hidden too.
      SpreadsheetUiHelpers.HideTrailingSeparators(((ContextMenuStrip) sender).Items);
    }

    /// <summary>
    /// Checks the current node that menu was invoked on and shows or 
    /// hides and enables or disables each tool strip item.
    /// </summary>
    /// <param name="sender">The object that generated the event.</param>
    /// <param name="e">The event data.</param>
    private void Menu_Opening(object sender, CancelEventArgs e)
    {
      // Many menu items are toggled here, and suspending updates keeps that from causing repeated
      // refresh work. The finally block always resumes.
      SetUpdating(true);
      try
      {
        // All state below comes from the node that was selected when the menu opened.
        ExplorerNode3 explorerNode = SelectedWorkbookExplorerNode;

        expandAllMenuItem.Enabled = explorerNode.HasChildNodes();
        collapseAllMenuItem.Enabled = explorerNode.IsNodeExpanded();

        addWorkbookMenuItem.Visible = explorerNode.IsAddWorkbookVisible();
        addWorkbookMenuItem.Enabled = explorerNode.IsAddWorkbookEnabled();

        openWorkbookMenuItem.Visible = explorerNode.IsOpenWorkbookVisible();
        openWorkbookMenuItem.Enabled = explorerNode.IsOpenWorkbookEnabled();

        // Save and Save As always share the same visibility and enabled state.
        saveMenuItem.Visible = saveAsMenuItem.Visible = explorerNode.CanGroup();
        saveMenuItem.Enabled = saveAsMenuItem.Enabled = explorerNode.CanFilter();

        addWorksheetMenuItem.Visible = explorerNode.IsAddWorksheetVisible();
        addWorksheetMenuItem.Enabled = explorerNode.IsAddWorksheetEnabled();

        insertWorksheetMenuItem.Visible = explorerNode.IsInsertWorksheetVisible();
        insertWorksheetMenuItem.Enabled = explorerNode.IsInsertWorksheetEnabled();

        copySheetMenuItem.Visible = explorerNode.IsCopySheetVisible();
        copySheetMenuItem.Enabled = explorerNode.IsCopySheetEnabled();

        addDefinedNameMenuItem.Visible = explorerNode.IsAddNameVisible();
        addDefinedNameMenuItem.Enabled = explorerNode.IsAddNameEnabled();

        closeMenuItem.Visible = explorerNode.CanCut();
        closeMenuItem.Enabled = explorerNode.CanCopy();

        deleteMenuItem.Visible = explorerNode.CanPaste();
        deleteMenuItem.Enabled = explorerNode.CanDelete();

        renameMenuItem.Visible = explorerNode.CanRefresh();
        renameMenuItem.Enabled = explorerNode.CanSort();

        hideMenuItem.Visible = explorerNode.CanRename();
        hideMenuItem.Enabled = explorerNode.CanMove();

        unHideMenuItem.Visible = explorerNode.CanInsert();
        unHideMenuItem.Enabled = explorerNode.CanEdit();

        makeVeryHiddenMenuItem.Visible = explorerNode.IsHideSheetVisible();
        makeVeryHiddenMenuItem.Enabled = explorerNode.IsHideSheetEnabled();

        // Show In Designer needs both the window-level permission and the node's own test. Enabled
        // depends only on the node.
        showInDesignerMenuItem.Visible = AllowWorkbookDesigner && explorerNode.IsEditVisible();
        showInDesignerMenuItem.Enabled = explorerNode.IsEditEnabled();
      }
      finally
      {
        EndUpdating();
      }
    }

    /// <summary>
    /// Gets the selected workbook explorer node.
    /// </summary>
    /// <value>
    /// The selected workbook explorer node.
    /// </value>
    private ExplorerNode3 SelectedWorkbookExplorerNode
    {
      get
      {
        // This returns null when nothing is selected. The cast throws if the selected node is not
        // an ExplorerNode3, so every node added to the tree must be one.
        return (ExplorerNode3) TreeView.SelectedNode;
      }
    }

    /// <summary>
    /// Gets the workbookset explorer node.
    /// </summary>
    /// <value>
    /// The workbookset explorer node.
    /// </value>
    private ExplorerNode3.WorkbookSetNode WorkbookSetNode
    {
      get { return _workbookSetNode; }
    }
  }
}
