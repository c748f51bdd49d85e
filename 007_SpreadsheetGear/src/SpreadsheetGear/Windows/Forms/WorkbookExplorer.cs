/*
 * A tool window that shows a workbook set as a tree, with a panel beside it for the selected
 * object, and keeps both current as the workbook set changes. Change events reach OnUIStateChange,
 * which sets bits in _flags for the parts that may be stale. Certain event kinds call
 * FinishInvalidateFlags, which takes and clears the bits, then has the workbook set node refresh
 * workbooks, sheets and defined names before the current panel. Context menu clicks forward to the
 * selected tree node, and Menu_Opening asks that same node which items to show and enable.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace SpreadsheetGear.Windows.Forms
{
	/// <summary>
	/// Workbook Explorer Form.
	/// </summary>
	public class WorkbookExplorer : ExplorerBase
	{
		#region Instance Constructor

		/// <summary>
		/// Requires a workbook set, which becomes the single root node; the root is added through
		/// EditCommandFactory rather than directly.
		/// </summary>
		public WorkbookExplorer(IWorkbookSet workbookSet)
			: base(workbookSet)
		{
			// Must run first so treeViewMain and the other controls exist before the root node is
			// added to the tree.
			InitializeComponent();

			// EnsureInit and EndInit bracket the setup, and the finally block runs EndInit even if
			// building the root node throws.
			EnsureInit();
			try
			{
				// Sets only the stored value, not _allowWorkbookDesignerPropertySet, so
				// AllowWorkbookDesigner still answers from the license until its setter is called.
				_allowWorkbookDesigner = true;
				// Kept in _workbookSetNode because CheckLayout later calls it to refresh
				// workbooks, sheets and defined names.
				_workbookSetNode = new WorkbookExplorerNode.WorkbookSetNode(this, workbookSet);
				AddRootNode(EditCommandFactory.CreateNode(_workbookSetNode, null, true, false, false, false));
			}
			finally
			{
				EndInit();
			}
		}
		#endregion

		#region Instance Properties

		/// <summary>
		/// Indicates whether the right-mouse context menu supports a 'Show In Workbook Designer' option.
		/// </summary>
		public bool AllowWorkbookDesigner
		{
			// Until the setter has run, the answer comes from the license: true if it is
			// unrestricted, not shipping, or its edition allows the designer. After any set, even
			// to false, the stored value wins.
			get { return _allowWorkbookDesignerPropertySet ? _allowWorkbookDesigner : GetLicense().IsUnrestricted() || !GetLicense().IsShipping() || GetLicense().GetEdition().AllowWorkbookDesigner; }
			// Setting the flag makes the explicit choice permanent, so later license checks are
			// skipped.
			set { _allowWorkbookDesigner = value; _allowWorkbookDesignerPropertySet = true; }
		}

		// Adds a new defined name.
		internal void AddDefinedName()
		{
			// Acts on whichever tree node is selected; the cast in SelectedWorkbookExplorerNode
			// requires it to be a WorkbookExplorerNode.
			SelectedWorkbookExplorerNode.AddDefinedName();
		}
		#endregion

		#region Private Members

		/// <summary>
		/// Allows the UI to refresh, correctly reflecting the current state.
		/// </summary>
		/// <param name="e">The UI state change event.</param>
		internal override void OnUIStateChange(WorkbookEventArgs e)
		{
			// Events that arrive while the explorer is inactive set no bits, so they cause no
			// later refresh.
			if (IsActive())
			{
				// Most cases only set bits; only ActionKind.Value4 and ActionKind.Value11 go on to
				// process them, so changes seen in between are gathered and refreshed together.
				switch (e.Session())
				{
					case ActionKind.Value2:
						InvalidateFlagAll();
						break;

					case ActionKind.Value3:
						{
							PageState pageState = e.Cursor();
							// The panel is refreshed here only when it shows a defined name and
							// the page state is one of these three values.
							if ((pageState == PageState.Value4 || pageState == PageState.Value5 || pageState == PageState.Value9) && GetCurrentObject() is IName)
								InvalidateFlagCurrentPanel();
						}
						break;

					case ActionKind.Value4:
						// Applies every bit gathered so far.
						FinishInvalidateFlags();
						break;

					case ActionKind.Value7:
						switch (e.Style())
						{
							case SheetOperation.Option4:
								InvalidateFlagSheetNodes();
								break;

							case SheetOperation.Option1:
								InvalidateFlagSheetNodes();
								InvalidateFlagDefinedNameNodes();
								break;

							case SheetOperation.Option5:
								// A worksheet-level event of this kind matters only when the panel
								// shows page setup.
								if (e.Sheet() is IWorksheet && GetCurrentObject() is IPageSetup)
									InvalidateFlagCurrentPanel();
								break;

							case SheetOperation.Option3:
								// The panel may show the sheet itself or, for a worksheet, its
								// outline object; either match refreshes it.
								if (GetCurrentObject() == e.Sheet())
									InvalidateFlagCurrentPanel();
								else
								{
									IWorksheet worksheet = e.Sheet() as IWorksheet;
									// The as-cast leaves null for sheets that are not worksheets,
									// and those never match the outline test.
									if (worksheet != null && GetCurrentObject() == worksheet.Outline)
										InvalidateFlagCurrentPanel();
								}
								break;

							case SheetOperation.Option0:
							// Both options refresh the panel only when it shows the very sheet
							// named by the event.
							case SheetOperation.Option2:
								if (GetCurrentObject() == e.Sheet())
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
								// Three workbook operations share one rule: refresh only if the
								// panel shows the event's workbook.
								if (GetCurrentObject() == e.Workbook())
									InvalidateFlagCurrentPanel();
								break;
						}
						break;

					case ActionKind.Value11:
						InvalidateFlagWorkbookNodes();
						// Marks the workbook nodes and then processes at once, together with any
						// bits already set.
						FinishInvalidateFlags();
						break;

					case ActionKind.Value13:
						{
							ApplicationEvent applicationEvent = e.Layout();
							// Compares against the enum's zero value as well as Value3, and only
							// when the panel shows the workbook set itself.
							if ((applicationEvent == 0 || applicationEvent == ApplicationEvent.Value3) && GetCurrentObject() == e.WorkbookSet())
								InvalidateFlagCurrentPanel();
						}
						break;

					case ActionKind.Value14:
						switch (e.Pane())
						{
							case PaneInfo.Value1:
							case PaneInfo.Value2:
							case PaneInfo.Value4:
							case PaneInfo.Value5:
								// Matched through the window's workbook, so a window event
								// refreshes the panel that shows that workbook.
								if (GetCurrentObject() == e.WorkbookWindow().Workbook)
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
								// Matched through the window's worksheet, in the same way as the
								// workbook window case above.
								if (GetCurrentObject() == e.WorksheetWindow().Worksheet)
									InvalidateFlagCurrentPanel();
								break;

							case CheckState2.Value0:
								if (GetCurrentObject() is IName)
									InvalidateFlagCurrentPanel();
								break;
						}
						break;

					case ActionKind.Value23:
						// This event kind always marks the panel, whatever it shows.
						InvalidateFlagCurrentPanel();
						break;

					case ActionKind.Value17:
					case ActionKind.Value28:
						if (GetCurrentObject() is IName)
							InvalidateFlagCurrentPanel();
						break;
				}
			}
		}

		/// <summary>
		/// Returns <B>true</B> if any layout flag is set.
		/// </summary>
		private bool IsLayoutFlags { get { return _flags != FilterFlags.Value0; } }

		/// <summary>
		/// Returns <B>true</B> if the workbook nodes bit is set in the flags member.
		/// </summary>
		private bool IsLayoutFlagWorkbookNodes { get { return (_flags & FilterFlags.Value2) != 0; } }

		/// <summary>
		/// Returns <B>true</B> if the sheet nodes bit is set in the flags member.
		/// </summary>
		private bool IsLayoutFlagSheetNodes { get { return (_flags & FilterFlags.Value4) != 0; } }

		/// <summary>
		/// Returns <B>true</B> if the defined name nodes bit is set in the flags member.
		/// </summary>
		private bool IsLayoutFlagDefinedNameNodes { get { return (_flags & FilterFlags.Value8) != 0; } }

		/// <summary>
		/// Sets all panel bits in the flags member.
		/// </summary>
		private void InvalidateFlagAll() { _flags |= FilterFlags.Value15; }

		/// <summary>
		/// Sets the current panel bit in the flags member.
		/// </summary>
		private void InvalidateFlagCurrentPanel() { _flags |= FilterFlags.Value1; }

		/// <summary>
		/// Sets the workbook nodes bit in the flags member.
		/// </summary>
		private void InvalidateFlagWorkbookNodes() { _flags |= FilterFlags.Value2; }

		/// <summary>
		/// Sets the sheet nodes bit in the flags member.
		/// </summary>
		private void InvalidateFlagSheetNodes() { _flags |= FilterFlags.Value4; }

		/// <summary>
		/// Sets the defined name nodes bit in the flags member.
		/// </summary>
		private void InvalidateFlagDefinedNameNodes() { _flags |= FilterFlags.Value8; }

		/// <summary>
		/// Process layout flags.
		/// </summary>
		/// <param name="layoutFlags">The layout flags to process.</param>
		private void CheckLayout(FilterFlags layoutFlags)
		{
			// Each bit is tested on its own, so any mix can be processed in one pass; with no bits
			// set nothing is refreshed.
			if ((layoutFlags & FilterFlags.Value2) != 0)
				_workbookSetNode.CheckRefreshWorkbooks();

			if ((layoutFlags & FilterFlags.Value4) != 0)
				_workbookSetNode.CheckRefreshSheets();

			if ((layoutFlags & FilterFlags.Value8) != 0)
				_workbookSetNode.CheckRefreshDefinedNames();

			// Runs after the three node refreshes, so the panel is rebuilt against a tree that is
			// already current.
			if ((layoutFlags & FilterFlags.Value1) != 0)
				CheckRefreshCurrentPanel();
		}

		/// <summary>
		/// If any layout flags are set, process any workbook nodes that need it and then clear flags.
		/// </summary>
		private void FinishInvalidateFlags()
		{
			// If no bits are set, the cleanup call and all refreshes are skipped entirely.
			if (IsLayoutFlags)
			{
				// always clear current panel flag on workbook or sheet add/remove because
				// control selection is now changed on delete/insert
				bool cleanupCurrentPanel = IsLayoutFlagSheetNodes || IsLayoutFlagWorkbookNodes || IsLayoutFlagDefinedNameNodes;
				// The bits are copied and _flags cleared before any refresh runs. Events raised
				// during the refresh therefore build a new set of bits and are not lost when this
				// pass ends.
				FilterFlags flags = _flags;
				_flags = FilterFlags.Value0;

				// Gets true when any tree-node bit was set, for example a sheet insert that sets
				// Value4; a bare panel bit passes false.
				OnCleanupCurrentPanel(cleanupCurrentPanel);
				
				CheckLayout(flags);
				// Runs last, after the tree and panel refreshes.
				DoFinishInvalidateFlags();
			}
		}

		/// <summary>
		/// The panel for the selected object is the right-hand side of the split container, while
		/// the tree fills the left side.
		/// </summary>
		internal override System.Windows.Forms.Panel MainPanel { get { return splitContainerMain.Panel2; } }
		/// <summary>
		/// These three settings keep size, splitter position and tree state between sessions;
		/// location is kept through the data binding set up in InitializeComponent.
		/// </summary>
		internal override Size SettingSize { get { return Properties.Settings.Default.WorkbookExplorerSize; } set { Properties.Settings.Default.WorkbookExplorerSize = value; } }
		internal override int SettingSplitterDistance { get { return Properties.Settings.Default.WorkbookExplorerSplitterDistance; } set { Properties.Settings.Default.WorkbookExplorerSplitterDistance = value; } }
		internal override string SettingTreeViewState { get { return Properties.Settings.Default.WorkbookExplorerTreeViewState; } set { Properties.Settings.Default.WorkbookExplorerTreeViewState = value; } }
		internal override SplitContainer SplitContainer { get { return splitContainerMain; } }
		internal override ToolStripStatusLabel StatusLabel { get { return statusLabel; } }
		internal override TreeView TreeView { get { return treeViewMain; } }

		#endregion

		#region Event Handlers

		private void StatusClose_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void ExpandAll_Click(object sender, EventArgs e)
		{
			ExpandAllNodes();
		}

		private void CollapseAll_Click(object sender, EventArgs e)
		{
			CollapseAllNodes();
		}

		private void AddWorkbook_Click(object sender, EventArgs e)
		{
			SelectedWorkbookExplorerNode.AddWorkbook();
		}

		private void OpenWorkbook_Click(object sender, EventArgs e)
		{
			SelectedWorkbookExplorerNode.OpenWorkbook();
		}

		private void Save_Click(object sender, EventArgs e)
		{
			// Calls ApplyState with true as the first argument for Save As and false for Save; the
			// second argument is false in both.
			SelectedWorkbookExplorerNode.ApplyState(false, false);
		}

		private void SaveAs_Click(object sender, EventArgs e)
		{
			SelectedWorkbookExplorerNode.ApplyState(true, false);
		}

		private void Close_Click(object sender, EventArgs e)
		{
			// Passes the click to the selected node's OnActivate.
			SelectedWorkbookExplorerNode.OnActivate();
		}

		private void AddWorksheet_Click(object sender, EventArgs e)
		{
			SelectedWorkbookExplorerNode.AddWorksheet();
		}

		private void InsertWorksheet_Click(object sender, EventArgs e)
		{
			SelectedWorkbookExplorerNode.InsertWorksheet();
		}

		private void CopySheet_Click(object sender, EventArgs e)
		{
			SelectedWorkbookExplorerNode.CopySheet();
		}

		private void AddDefinedName_Click(object sender, EventArgs e)
		{
			AddDefinedName();
		}

		private void Delete_Click(object sender, EventArgs e)
		{
			// Passes the click to the selected node's OnRefresh.
			SelectedWorkbookExplorerNode.OnRefresh();
		}

		private void Rename_Click(object sender, EventArgs e)
		{
			BeginRename(SelectedWorkbookExplorerNode);
		}

		private void Hide_Click(object sender, EventArgs e)
		{
			// Hide calls OnOpen and Unhide calls OnClose on the selected node.
			SelectedWorkbookExplorerNode.OnOpen();
		}

		private void Unhide_Click(object sender, EventArgs e)
		{
			SelectedWorkbookExplorerNode.OnClose();
		}

		private void MakeVeryHidden_Click(object sender, EventArgs e)
		{
			SelectedWorkbookExplorerNode.MakeVeryHidden();
		}

		private void ShowInDesigner_Click(object sender, EventArgs e)
		{
			ShowSelectedNodeInDesigner(SelectedWorkbookExplorerNode);
		}

		private void Menu_Opened(object sender, EventArgs e)
		{
			// Runs after Menu_Opening has set which items are visible, so separator trimming sees
			// the final list of items.
			ContextMenuHelper.TrimSeparatedMenuItemList(((ContextMenuStrip)sender).Items);
		}

		private void Menu_Opening(object sender, CancelEventArgs e)
		{
			// Bracketed by EnsureInit and EndInit in try/finally, like the constructor, so EndInit
			// runs even if a node query throws.
			EnsureInit();
			try
			{
				// get current selected workbook explorer node
				WorkbookExplorerNode node = SelectedWorkbookExplorerNode;
				// Every item's state is asked of the selected node each time the menu opens, so
				// nothing here is cached.
				expandAllMenuItem.Enabled = node.HasChildren();
				collapseAllMenuItem.Enabled = node.IsNodeExpanded();

				addWorkbookMenuItem.Visible = node.IsAddWorkbookVisible();
				addWorkbookMenuItem.Enabled = node.IsAddWorkbookEnabled();

				openWorkbookMenuItem.Visible = node.IsOpenWorkbookVisible();
				openWorkbookMenuItem.Enabled = node.IsOpenWorkbookEnabled();

				// Save and Save As share the same visibility and the same enabled state.
				saveMenuItem.Visible = saveAsMenuItem.Visible = node.CanFilter();
				saveMenuItem.Enabled = saveAsMenuItem.Enabled = node.CanSort();

				addWorksheetMenuItem.Visible = node.IsAddSheetVisible();
				addWorksheetMenuItem.Enabled = node.IsAddSheetEnabled();

				insertWorksheetMenuItem.Visible = node.IsInsertSheetVisible();
				insertWorksheetMenuItem.Enabled = node.IsInsertSheetEnabled();

				copySheetMenuItem.Visible = node.IsCopySheetVisible();
				copySheetMenuItem.Enabled = node.IsCopySheetEnabled();

				addDefinedNameMenuItem.Visible = node.IsAddDefinedNameVisible();
				addDefinedNameMenuItem.Enabled = node.IsAddDefinedNameEnabled();

				// Each pair of items reads its Visible and Enabled state from the node query on
				// its own line.
				closeMenuItem.Visible = node.CanCut();
				closeMenuItem.Enabled = node.CanCopy();

				deleteMenuItem.Visible = node.CanPaste();
				deleteMenuItem.Enabled = node.CanDelete();

				renameMenuItem.Visible = node.CanClear();
				renameMenuItem.Enabled = node.CanMerge();

				hideMenuItem.Visible = node.CanRename();
				hideMenuItem.Enabled = node.CanMove();

				unHideMenuItem.Visible = node.CanInsertRows();
				unHideMenuItem.Enabled = node.CanInsertColumns();

				makeVeryHiddenMenuItem.Visible = node.IsMakeVeryHiddenVisible();
				makeVeryHiddenMenuItem.Enabled = node.IsMakeVeryHiddenEnabled();

				// Visibility needs both the form-level AllowWorkbookDesigner and the node's own
				// answer, while Enabled comes from the node alone.
				showInDesignerMenuItem.Visible = AllowWorkbookDesigner && node.IsShowInDesignerVisible();
				showInDesignerMenuItem.Enabled = node.IsShowInDesignerEnabled();
			}
			finally
			{
				EndInit();
			}
		}

		/// <summary>
		/// Returns the selected SpreadsheetGear Workbook Explorer Node.
		/// </summary>
		private WorkbookExplorerNode SelectedWorkbookExplorerNode { get { return (WorkbookExplorerNode)TreeView.SelectedNode; } }

		/// <summary>
		/// Returns the Workbook Set node that is the TreeView.Node[0] member.
		/// </summary>
		private WorkbookExplorerNode.WorkbookSetNode WorkbookSetNode { get { return _workbookSetNode; } }

		#endregion

		#region Component Designer generated code

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only managed components are released, and only on an explicit dispose rather than
			// from a finalizer.
			if (disposing && (components != null))
				components.Dispose();

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.splitContainerMain = new System.Windows.Forms.SplitContainer();
			this.treeViewMain = new System.Windows.Forms.TreeView();
			this.treeViewContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.expandAllMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.collapseAllMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.addWorkbookMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.openWorkbookMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addWorksheetMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.insertWorksheetMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.copySheetMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.addDefinedNameMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.closeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.saveMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.saveAsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.deleteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.renameMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.hideMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.unHideMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.makeVeryHiddenMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showInDesignerMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.statusStrip = new System.Windows.Forms.StatusStrip();
			this.statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
			this.statusButtonClose = new System.Windows.Forms.ToolStripDropDownButton();
			this.splitContainerMain.Panel1.SuspendLayout();
			this.splitContainerMain.SuspendLayout();
			this.treeViewContextMenuStrip.SuspendLayout();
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
			this.treeViewMain.LabelEdit = true;
			this.treeViewMain.Location = new System.Drawing.Point(0, 0);
			this.treeViewMain.Name = "treeViewMain";
			this.treeViewMain.Size = new System.Drawing.Size(180, 188);
			this.treeViewMain.TabIndex = 0;
			this.treeViewMain.DragDrop += new System.Windows.Forms.DragEventHandler(this.DoTreeViewDragDrop);
			this.treeViewMain.DragOver += new System.Windows.Forms.DragEventHandler(this.DoTreeViewDragOver);
			this.treeViewMain.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.TreeView_AfterCollapse);
			this.treeViewMain.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.TreeView_AfterExpand);
			this.treeViewMain.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.DoTreeViewAfterLabelEdit);
			this.treeViewMain.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.TreeView_AfterSelect);
			this.treeViewMain.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TreeView_MouseUp);
			this.treeViewMain.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.DoTreeViewBeforeLabelEdit);
			this.treeViewMain.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.DoTreeViewItemDrag);
			this.treeViewMain.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TreeView_MouseDown);
			// 
			// treeViewContextMenuStrip
			// 
            this.treeViewContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.expandAllMenuItem,
            this.collapseAllMenuItem,
            this.toolStripSeparator1,
            this.addWorkbookMenuItem,
            this.openWorkbookMenuItem,
            this.addWorksheetMenuItem,
            this.insertWorksheetMenuItem,
            this.copySheetMenuItem,
            this.addDefinedNameMenuItem,
            this.closeMenuItem,
            this.saveMenuItem,
            this.saveAsMenuItem,
            this.deleteMenuItem,
            this.renameMenuItem,
            this.toolStripSeparator2,
            this.hideMenuItem,
            this.unHideMenuItem,
            this.makeVeryHiddenMenuItem,
            this.showInDesignerMenuItem});
			this.treeViewContextMenuStrip.Name = "treeViewContextMenuStrip";
			this.treeViewContextMenuStrip.Size = new System.Drawing.Size(221, 390);
			this.treeViewContextMenuStrip.Opened += new System.EventHandler(this.Menu_Opened);
			this.treeViewContextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.Menu_Opening);
			// 
			// expandAllMenuItem
			// 
			this.expandAllMenuItem.Name = "expandAllMenuItem";
			this.expandAllMenuItem.Size = new System.Drawing.Size(220, 22);
			this.expandAllMenuItem.Text = "E&xpand All";
			this.expandAllMenuItem.Click += new System.EventHandler(this.ExpandAll_Click);
			// 
			// collapseAllMenuItem
			// 
			this.collapseAllMenuItem.Name = "collapseAllMenuItem";
			this.collapseAllMenuItem.Size = new System.Drawing.Size(220, 22);
			this.collapseAllMenuItem.Text = "Co&llapse All";
			this.collapseAllMenuItem.Click += new System.EventHandler(this.CollapseAll_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(217, 6);
			// 
			// addWorkbookMenuItem
			// 
			this.addWorkbookMenuItem.Image = global::SpreadsheetGear.Windows.Forms.Properties.Resources.fileNew_Image;
			this.addWorkbookMenuItem.Name = "addWorkbookMenuItem";
			this.addWorkbookMenuItem.Size = new System.Drawing.Size(220, 22);
			this.addWorkbookMenuItem.Text = "&New Workbook";
			this.addWorkbookMenuItem.Click += new System.EventHandler(this.AddWorkbook_Click);
			// 
			// openWorkbookMenuItem
			// 
			this.openWorkbookMenuItem.Image = global::SpreadsheetGear.Windows.Forms.Properties.Resources.fileOpen_Image;
			this.openWorkbookMenuItem.Name = "openWorkbookMenuItem";
			this.openWorkbookMenuItem.Size = new System.Drawing.Size(220, 22);
			this.openWorkbookMenuItem.Text = "&Open Workbook...";
			this.openWorkbookMenuItem.Click += new System.EventHandler(this.OpenWorkbook_Click);
			// 
			// addWorksheetMenuItem
			// 
			this.addWorksheetMenuItem.Name = "addWorksheetMenuItem";
			this.addWorksheetMenuItem.Size = new System.Drawing.Size(220, 22);
			this.addWorksheetMenuItem.Text = "&New Worksheet";
			this.addWorksheetMenuItem.Click += new System.EventHandler(this.AddWorksheet_Click);
			// 
			// insertWorksheetMenuItem
			// 
			this.insertWorksheetMenuItem.Name = "insertWorksheetMenuItem";
			this.insertWorksheetMenuItem.Size = new System.Drawing.Size(220, 22);
			this.insertWorksheetMenuItem.Text = "&Insert Worksheet";
			this.insertWorksheetMenuItem.Click += new System.EventHandler(this.InsertWorksheet_Click);
			// 
			// copySheetMenuItem
			// 
			this.copySheetMenuItem.Name = "copySheetMenuItem";
			this.copySheetMenuItem.Size = new System.Drawing.Size(220, 22);
			this.copySheetMenuItem.Text = "Copy &Sheet";
			this.copySheetMenuItem.Click += new System.EventHandler(this.CopySheet_Click);
			// 
			// addDefinedNameMenuItem
			// 
			this.addDefinedNameMenuItem.Name = "addDefinedNameMenuItem";
			this.addDefinedNameMenuItem.Size = new System.Drawing.Size(220, 22);
			this.addDefinedNameMenuItem.Text = "&New Defined Name";
			this.addDefinedNameMenuItem.Click += new System.EventHandler(this.AddDefinedName_Click);
			// 
			// closeMenuItem
			// 
			this.closeMenuItem.Name = "closeMenuItem";
			this.closeMenuItem.Size = new System.Drawing.Size(220, 22);
			this.closeMenuItem.Text = "&Close";
			this.closeMenuItem.Click += new System.EventHandler(this.Close_Click);
			// 
			// saveMenuItem
			// 
			this.saveMenuItem.Image = global::SpreadsheetGear.Windows.Forms.Properties.Resources.fileSave_Image;
			this.saveMenuItem.Name = "saveMenuItem";
			this.saveMenuItem.Size = new System.Drawing.Size(220, 22);
			this.saveMenuItem.Text = "&Save";
			this.saveMenuItem.Click += new System.EventHandler(this.Save_Click);
			// 
			// saveAsMenuItem
			// 
			this.saveAsMenuItem.Name = "saveAsMenuItem";
			this.saveAsMenuItem.Size = new System.Drawing.Size(220, 22);
			this.saveAsMenuItem.Text = "Save &As...";
			this.saveAsMenuItem.Click += new System.EventHandler(this.SaveAs_Click);
			// 
			// deleteMenuItem
			// 
			this.deleteMenuItem.Name = "deleteMenuItem";
			this.deleteMenuItem.Size = new System.Drawing.Size(220, 22);
			this.deleteMenuItem.Text = "&Delete";
			this.deleteMenuItem.Click += new System.EventHandler(this.Delete_Click);
			// 
			// renameMenuItem
			// 
			this.renameMenuItem.Name = "renameMenuItem";
			this.renameMenuItem.Size = new System.Drawing.Size(220, 22);
			this.renameMenuItem.Text = "&Rename";
			this.renameMenuItem.Click += new System.EventHandler(this.Rename_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(217, 6);
			// 
			// hideMenuItem
			// 
			this.hideMenuItem.Name = "hideMenuItem";
			this.hideMenuItem.Size = new System.Drawing.Size(220, 22);
			this.hideMenuItem.Text = "&Hide";
			this.hideMenuItem.Click += new System.EventHandler(this.Hide_Click);
			// 
			// unHideMenuItem
			// 
			this.unHideMenuItem.Name = "unHideMenuItem";
			this.unHideMenuItem.Size = new System.Drawing.Size(220, 22);
			this.unHideMenuItem.Text = "&Unhide";
			this.unHideMenuItem.Click += new System.EventHandler(this.Unhide_Click);
			// 
			// makeVeryHiddenMenuItem
			// 
			this.makeVeryHiddenMenuItem.Name = "makeVeryHiddenMenuItem";
			this.makeVeryHiddenMenuItem.Size = new System.Drawing.Size(220, 22);
			this.makeVeryHiddenMenuItem.Text = "Make &Very Hidden";
			this.makeVeryHiddenMenuItem.Click += new System.EventHandler(this.MakeVeryHidden_Click);
			// 
			// showInDesignerMenuItem
			// 
			this.showInDesignerMenuItem.Name = "showInDesignerMenuItem";
			this.showInDesignerMenuItem.Size = new System.Drawing.Size(220, 22);
			this.showInDesignerMenuItem.Text = "Show In &Workbook Designer...";
			this.showInDesignerMenuItem.Click += new System.EventHandler(this.ShowInDesigner_Click);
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
			// WorkbookExplorer
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(312, 210);
			this.Controls.Add(this.splitContainerMain);
			this.Controls.Add(this.statusStrip);
			this.DataBindings.Add(new System.Windows.Forms.Binding("Location", global::SpreadsheetGear.Windows.Forms.Properties.Settings.Default, "WorkbookExplorerLocation", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.Location = global::SpreadsheetGear.Windows.Forms.Properties.Settings.Default.WorkbookExplorerLocation;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(320, 239);
			this.Name = "WorkbookExplorer";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "SpreadsheetGear Workbook Explorer";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form_Closed);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form_Closing);
			this.Load += new System.EventHandler(this.Form_Load);
			this.Shown += new System.EventHandler(this.Form_Shown);
			this.splitContainerMain.Panel1.ResumeLayout(false);
			this.splitContainerMain.ResumeLayout(false);
			this.treeViewContextMenuStrip.ResumeLayout(false);
			this.statusStrip.ResumeLayout(false);
			this.statusStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region Instance Fields

		// UI State Change Flags.
		private WorkbookExplorerNode.WorkbookSetNode _workbookSetNode;
		/// <summary>
		/// Stored answer for AllowWorkbookDesigner; it counts only once
		/// _allowWorkbookDesignerPropertySet is true.
		/// </summary>
		private bool _allowWorkbookDesigner;
		private bool _allowWorkbookDesignerPropertySet;
		/// <summary>
		/// Bits set by the InvalidateFlag methods and cleared only by FinishInvalidateFlags.
		/// </summary>
		private FilterFlags _flags;

		// Component Designer generated fields
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// The form's controls, created and wired in InitializeComponent.
		/// </summary>
		private System.Windows.Forms.SplitContainer splitContainerMain;
		private System.Windows.Forms.TreeView treeViewMain;
		private System.Windows.Forms.ContextMenuStrip treeViewContextMenuStrip;
		private System.Windows.Forms.ToolStripMenuItem expandAllMenuItem;
		private System.Windows.Forms.ToolStripMenuItem collapseAllMenuItem;
		private System.Windows.Forms.ToolStripMenuItem deleteMenuItem;
		private System.Windows.Forms.ToolStripMenuItem insertWorksheetMenuItem;
		private System.Windows.Forms.ToolStripMenuItem addWorksheetMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripMenuItem copySheetMenuItem;
		private System.Windows.Forms.ToolStripMenuItem makeVeryHiddenMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripMenuItem hideMenuItem;
		private System.Windows.Forms.ToolStripMenuItem unHideMenuItem;
		private System.Windows.Forms.ToolStripMenuItem renameMenuItem;
		private System.Windows.Forms.ToolStripMenuItem addWorkbookMenuItem;
		private System.Windows.Forms.ToolStripMenuItem openWorkbookMenuItem;
		private System.Windows.Forms.ToolStripMenuItem showInDesignerMenuItem;
		private System.Windows.Forms.ToolStripMenuItem closeMenuItem;
		private System.Windows.Forms.ToolStripMenuItem saveMenuItem;
		private System.Windows.Forms.ToolStripMenuItem saveAsMenuItem;
		private System.Windows.Forms.StatusStrip statusStrip;
		private System.Windows.Forms.ToolStripStatusLabel statusLabel;
		private System.Windows.Forms.ToolStripDropDownButton statusButtonClose;
		private System.Windows.Forms.ToolStripMenuItem addDefinedNameMenuItem;
		#endregion
	}
}
