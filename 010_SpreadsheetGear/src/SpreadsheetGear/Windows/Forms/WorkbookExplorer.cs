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

      // Updates stay suspended while the root node is built and the first command runs. The resume
      // sits in the finally block so a failure here cannot leave the window suspended.
      SuspendUpdates();
      try
      {
        // This sets only the backing field. _allowWorkbookDesignerPropertySet stays false, so the
        // getter still asks the workbook set events until the setter is called.
        _allowWorkbookDesigner = true; // Allow workbook designer on workbooks.
        // The root node is stored before ExecuteCommand runs, because the layout refresh methods
        // reach the tree through WorkbookSetNode.
        _workbookSetNode = new ExplorerNode3.WorkbookSetNode(this, workbookSet);
        ExecuteCommand(CommandFactory.CreateCommand(_workbookSetNode, null, true, false, false, false));
      }
      finally
      {
        ResumeUpdates();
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
          : ( GetWorkbookSetEvents().AllowWorkbookDesigner() || !GetWorkbookSetEvents().IsSingleUserApplication() ||
            GetWorkbookSetEvents().GetSingleUserApplication().AllowWorkbookDesigner );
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
    internal override void OnUIStateChange(KeyInputArgs e)
    {
      // Notifications that arrive before the tree has nodes are dropped. No flags are raised, so
      // there is nothing to refresh later.
      if (HasNodes())
      {
        // Most cases only raise layout flags, and the flags build up across notifications. The
        // tree is rebuilt once, on EndUpdate or WorksheetCollectionUpdate, instead of once per
        // change.
        switch (e.GetChangeType())
        {
          default:
            break;
          case KeyCode2.WorkbookSetReplaced:
            InvalidateFlagAll();
            break;
          case KeyCode2.CellChange:
            UiStateSourceKind sourceKind = e.GetSourceKind();

            // Only user edits matter here, and only while a defined name is selected. Other cell
            // changes leave the current panel as it is.
            if ((sourceKind == UiStateSourceKind.FormulaEdit || sourceKind == UiStateSourceKind.ValueEdit ||
              sourceKind == UiStateSourceKind.NameEdit) && SelectedValue() is IName)
              InvalidateFlagCurrentPanel();

            break;
          case KeyCode2.EndUpdate:
            // This applies every flag raised since the last flush in one pass.
            FinishInvalidateFlags();
            break;
          case KeyCode2.SheetCollectionUpdate:
            switch (e.GetSheetUpdateKind())
            {
              case UiStateFocusKind.Added:
                InvalidateFlagSheetNodes();
                break;
              // Deleting a sheet can remove names scoped to it, so the name nodes are refreshed
              // along with the sheet nodes.
              case UiStateFocusKind.Deleted:
                InvalidateFlagSheetNodes();
                InvalidateFlagDefinedNameNodes();
                break;
              case UiStateFocusKind.Updated:
                // A worksheet update matters to the panel only while a page setup is selected.
                if (e.GetSheetSubject() is IWorksheet && SelectedValue() is IPageSetup)
                  InvalidateFlagCurrentPanel();
                break;
              case UiStateFocusKind.Moved:
                // The selected value may be the moved sheet itself or that sheet's outline. Both
                // show details that depend on the sheet.
                if (SelectedValue() == e.GetSheetSubject())
                  InvalidateFlagCurrentPanel();
                else
                {
                  IWorksheet worksheet = e.GetSheetSubject() as IWorksheet;
                  if (worksheet != null && SelectedValue() == worksheet.Outline)
                    InvalidateFlagCurrentPanel();
                }
                break;
              case UiStateFocusKind.Renamed:
              case UiStateFocusKind.ForeColorChange:
                if (SelectedValue() == e.GetSheetSubject())
                  InvalidateFlagCurrentPanel();
                break;
            }
            break;
          case KeyCode2.VersionCollectionUpdate:
            InvalidateFlagWorkbookNodes();
            break;
          case KeyCode2.NameCollectionUpdate:
            switch (e.GetNameUpdateKind())
            {
              case UiStateEditKind.NotificationDefinedNameCollectionChanged:
                InvalidateFlagDefinedNameNodes();
                break;
              // A new name may be scoped to a sheet, so the sheet nodes are refreshed as well as
              // the name nodes.
              case UiStateEditKind.AddedDefinedName:
                InvalidateFlagSheetNodes();
                InvalidateFlagDefinedNameNodes();
                break;
              case UiStateEditKind.DeletedWorkbook:
                InvalidateFlagWorkbookNodes();
                break;
              case UiStateEditKind.ChangedWorksheet:
              case UiStateEditKind.ChangedVisibility:
              case UiStateEditKind.ReferChangedDefinedName:
                if (SelectedValue() == e.GetNameSubject())
                  InvalidateFlagCurrentPanel();
                break;
            }
            break;
          case KeyCode2.WorksheetCollectionUpdate:
            InvalidateFlagWorkbookNodes();
            // Unlike most cases, this one flushes at once instead of waiting for EndUpdate.
            FinishInvalidateFlags();
            break;
          case KeyCode2.WorksheetVisibilityChange:
            UpdateVisibilityTypes visibilityType = e.GetVisibilityType();

            // Hiding the selected sheet changes its panel. Unhiding it falls through and raises no
            // flag.
            if ((visibilityType == UpdateVisibilityTypes.Hide || visibilityType == UpdateVisibilityTypes.VeryHide) &&
              SelectedValue() == e.GetVisibilitySubject())
              InvalidateFlagCurrentPanel();

            break;
          case KeyCode2.WorkbookUpdate:
            switch (e.GetWorkbookUpdateKind())
            {
              case UpdateWorkbookTypes.Opened:
              case UpdateWorkbookTypes.Saved:
              case UpdateWorkbookTypes.Closed:
              case UpdateWorkbookTypes.NameChanged:
                // The panel is refreshed only when the affected workbook is the selected one.
                if (SelectedValue() == e.GetWorkbookSource().Workbook)
                  InvalidateFlagCurrentPanel();
                break;
            }
            break;
          case KeyCode2.CellRangeUpdate:
            switch (e.GetRangeUpdateKind())
            {
              case KeyModifiers.ValueChange:
              case KeyModifiers.FormatChange:
              case KeyModifiers.StyleChange:
              case KeyModifiers.CommentChange:
                if (SelectedValue() == e.GetRange().Worksheet)
                  InvalidateFlagCurrentPanel();
                break;
              case KeyModifiers.NameChange:
                if (SelectedValue() is IName)
                  InvalidateFlagCurrentPanel();
                break;
            }
            break;
          case KeyCode2.ActivationChange:
            InvalidateFlagCurrentPanel();
            break;
          case KeyCode2.NameCommentChange:
          case KeyCode2.NameRefersToRangeChange:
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
      get { return (_flags & wbeFlag.Workbooks) != 0; }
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
      get { return (_flags & wbeFlag.Sheets) != 0; }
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
      get { return (_flags & wbeFlag.DefinedNames) != 0; }
    }

    /// <summary>
    /// Set layout flag to update layout for all tree branches.
    /// </summary>
    private void InvalidateFlagAll()
    {
      _flags |= wbeFlag.FlagAll;
    }

    /// <summary>
    /// Set layout flag to update layout for current panel.
    /// </summary>
    private void InvalidateFlagCurrentPanel()
    {
      _flags |= wbeFlag.CurrentNodePanel;
    }

    /// <summary>
    /// Set layout flag to update layout for all workbook nodes.
    /// </summary>
    private void InvalidateFlagWorkbookNodes()
    {
      _flags |= wbeFlag.Workbooks;
    }

    /// <summary>
    /// Set layout flag to update layout for all sheet nodes.
    /// </summary>
    private void InvalidateFlagSheetNodes()
    {
      _flags |= wbeFlag.Sheets;
    }

    /// <summary>
    /// Set layout flag to update layout for all defined name nodes.
    /// </summary>
    private void InvalidateFlagDefinedNameNodes()
    {
      _flags |= wbeFlag.DefinedNames;
    }

    /// <summary>
    /// Check and update tree nodes if there layout flags raised.
    /// </summary>
    private void CheckLayout(wbeFlag layoutFlags)
    {
      // The order matters: workbook nodes first, then their children, then subnodes. The panel
      // comes last so that it reflects the rebuilt tree.
      if ((layoutFlags & wbeFlag.Workbooks) != 0)
        WorkbookSetNode.RefreshWorkbookNodes();

      if ((layoutFlags & wbeFlag.Sheets) != 0)
        WorkbookSetNode.RefreshWorkbookChildren();

      if ((layoutFlags & wbeFlag.DefinedNames) != 0)
        WorkbookSetNode.RefreshWorkbookSubnodes();

      if ((layoutFlags & wbeFlag.CurrentNodePanel) != 0)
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
        wbeFlag currentLayoutFlags = _flags;
        _flags = wbeFlag.None;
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
      SelectedWorkbookExplorerNode.OnSaveWorkbook(false, false);
    }
        
    /// <summary>
    /// Saves a workbook to storage under a new name.
    /// </summary>
    /// <param name="sender">The object that generated the event.</param>
    /// <param name="e">The event data.</param>
    private void SaveAs_Click(object sender, EventArgs e)
    {
      SelectedWorkbookExplorerNode.OnSaveWorkbook(true, false);
    }

    /// <summary>
    /// Remove a workbook from the workbook set in the 
    /// <see cref="WorkbookExplorer"/>.
    /// </summary>
    /// <param name="sender">The object that generated the event.</param>
    /// <param name="e">The event data.</param>
    private void Close_Click(object sender, EventArgs e)
    {
      SelectedWorkbookExplorerNode.OnCloseWorkbook();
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
      SuspendUpdates();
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
        closeMenuItem.Enabled = explorerNode.IsCloseWorkbookEnabled();

        deleteMenuItem.Visible = explorerNode.CanPaste();
        deleteMenuItem.Enabled = explorerNode.CanDelete();

        renameMenuItem.Visible = explorerNode.CanRefresh();
        renameMenuItem.Enabled = explorerNode.CanSort();

        hideMenuItem.Visible = explorerNode.CanRename();
        hideMenuItem.Enabled = explorerNode.CanMove();

        unHideMenuItem.Visible = explorerNode.CanInsert();
        unHideMenuItem.Enabled = explorerNode.CanEdit();

        makeVeryHiddenMenuItem.Visible = explorerNode.IsMakeVeryHiddenVisible();
        makeVeryHiddenMenuItem.Enabled = explorerNode.IsHideSheetEnabled();

        // Show In Designer needs both the window-level permission and the node's own test. Enabled
        // depends only on the node.
        showInDesignerMenuItem.Visible = AllowWorkbookDesigner && explorerNode.IsShowInDesignerVisible();
        showInDesignerMenuItem.Enabled = explorerNode.IsShowInDesignerEnabled();
      }
      finally
      {
        ResumeUpdates();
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
      DataBindings.Add(new Binding("Location", Properties.Settings.Default, "WorkbookExplorerLocation", true, DataSourceUpdateMode.OnPropertyChanged));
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
