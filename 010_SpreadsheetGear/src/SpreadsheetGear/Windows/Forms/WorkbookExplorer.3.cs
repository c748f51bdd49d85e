/*
 * Shows a workbook set as a tree in a Windows Forms window and lets the user act on the selected
 * node through a context menu. The constructor builds the controls and then adds a single root
 * node for the set inside a BeginUpdate/EndUpdate pair. OnUIStateChange does not redraw anything
 * itself. It only ORs bits into layoutFlags, and the relayout happens later in
 * FinishInvalidateFlags, which an EndUpdate or Groups notification triggers: it clears the flags,
 * refreshes the tree nodes and runs CheckLayout. Menu clicks are forwarded to the node selected in
 * the tree, and Menu_Opening sets up each menu item from that node just before the menu appears.
 */
namespace SpreadsheetGear.Windows.Forms
{
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.IO;
	using System.Security;
	using System.Windows.Forms;

	/// <summary>
	/// Provides a GUI interface for exploring and editing a workbook collection.
	/// </summary>
	public class WorkbookExplorer : WorkbookUI
	{
		/// <summary>
		/// Root node for the workbook set, created once in the constructor; CheckLayout asks it to
		/// lay out its workbook, group, sheet and defined-name children.
		/// </summary>
		private WorkbookNodeWorkbookSet workbookSetNode;
		private bool allowWorkbookDesigner;
		/// <summary>
		/// Becomes true only through the AllowWorkbookDesigner setter; until then the getter
		/// ignores allowWorkbookDesigner and derives the value from the workbook set context.
		/// </summary>
		private bool allowWorkbookDesignerPropertySet = false;
		/// <summary>
		/// Pending relayout work held as a bit set; the InvalidateFlag methods OR bits into it, and
		/// only FinishInvalidateFlags clears it.
		/// </summary>
		private WorkbookExplorerLayoutFlags layoutFlags;

		/// <summary>
		/// Initializes a new instance of the <see cref="WorkbookExplorer"/> class for the specified workbook set.
		/// </summary>
		/// <param name="workbookSet">
		/// The workbook set to explore.
		/// </param>
		public WorkbookExplorer(IWorkbookSet workbookSet)
			: base(workbookSet)
		{
			this.InitializeComponent();
			// The try/finally keeps BeginUpdate paired with EndUpdate even if creating the root
			// node throws.
			this.BeginUpdate();
			try
			{
				// The getter reads this field only after the setter has run, so this assignment
				// alone does not change what AllowWorkbookDesigner returns.
				this.allowWorkbookDesigner = true;
				this.workbookSetNode = new WorkbookNodeWorkbookSet(this, workbookSet);
				this.AddRootNode(WorkbookExplorerNodeInfo.Create(this.workbookSetNode, null, true, false, false, false));
			}
			finally
			{
				this.EndUpdate();
			}
		}

		/// <summary>
		/// Gets or sets whether the command to show an item in the workbook designer is available.
		/// </summary>
		public bool AllowWorkbookDesigner
		{
			get
			{
				if (this.allowWorkbookDesignerPropertySet)
					return this.allowWorkbookDesigner;
				// With no explicit setting, the command is available at design time, when the
				// context has no designer restriction, or when the context options allow it; at
				// run time with a restriction and the option false, it is unavailable.
				return this.WorkbookSetContext.IsDesignTime || !this.WorkbookSetContext.HasDesignerRestriction || this.WorkbookSetContext.Options.AllowWorkbookDesigner;
			}
			set
			{
				this.allowWorkbookDesigner = value;
				this.allowWorkbookDesignerPropertySet = true;
			}
		}

		/// <summary>
		/// Forwards to the selected node; AddDefinedName_Click also calls this method.
		/// </summary>
		internal void AddDefinedName()
		{
			this.SelectedWorkbookExplorerNode.AddDefinedName();
		}

		/// <summary>
		/// Notifications are ignored while IsUIStateActive is false. Each case only marks which
		/// parts need work, and the work is done by FinishInvalidateFlags when EndUpdate or Groups
		/// arrives.
		/// </summary>
		internal override void OnUIStateChange(UIStateChangeEventArgs e)
		{
			if (this.IsUIStateActive)
			{
				switch (e.Event)
				{
					case UIStateChangeEvent.BeginUpdate:
						// Do nothing
						break;
					// An undo may touch anything, so every layout bit is set.
					case UIStateChangeEvent.Undo:
						this.InvalidateFlagAll();
						break;
					case UIStateChangeEvent.Redo:
						// A redo marks the panel only when the selected node is a defined name and
						// the reverse event is a change, insert or delete.
						switch (e.ReverseEvent)
						{
							case ReverseChangeEvent.Change:
							case ReverseChangeEvent.Insert:
							case ReverseChangeEvent.Delete:
								if (this.WorkbookExplorerNode is IName)
									this.InvalidateFlagCurrentPanel();
								break;
						}
						break;
					case UIStateChangeEvent.EndUpdate:
						this.FinishInvalidateFlags();
						break;
					case UIStateChangeEvent.Worksheet:
						switch (e.WorksheetEvent)
						{
							// Worksheet events not listed below leave the method without setting
							// any flag.
							default:
								return;
							case WorksheetChangeEvent.InsertFinish:
								this.InvalidateFlagSheetNodes();
								break;
							// Moving a sheet marks both the sheet nodes and the defined name nodes
							// for relayout.
							case WorksheetChangeEvent.MoveFinish:
								this.InvalidateFlagSheetNodes();
								this.InvalidateFlagDefinedNameNodes();
								break;
							case WorksheetChangeEvent.PrintOptionsChange:
								if (e.Source is IWorksheet && this.WorkbookExplorerNode is IPageSetup)
									this.InvalidateFlagCurrentPanel();
								break;
							case WorksheetChangeEvent.OutlineChange:
								// The selected node may be the changed worksheet itself or that
								// worksheet's outline; in either case the panel is refreshed.
								if (this.WorkbookExplorerNode == e.Source)
								{
									this.InvalidateFlagCurrentPanel();
								}
								else
								{
									IWorksheet sheet = e.Source as IWorksheet;
									if (sheet != null && this.WorkbookExplorerNode == sheet.Outline)
										this.InvalidateFlagCurrentPanel();
								}
								break;
							case WorksheetChangeEvent.Change:
							case WorksheetChangeEvent.SelectionChange:
								if (this.WorkbookExplorerNode == e.Source)
									this.InvalidateFlagCurrentPanel();
								break;
						}
						break;
					case UIStateChangeEvent.Workbook:
						this.InvalidateFlagWorkbookNodes();
						break;
					case UIStateChangeEvent.DefinedNames:
						switch (e.DefinedNameEvent)
						{
							default:
								return;
							case DefinedNameChangeEvent.InsertFinish:
								this.InvalidateFlagDefinedNameNodes();
								break;
							case DefinedNameChangeEvent.Change:
								this.InvalidateFlagSheetNodes();
								this.InvalidateFlagDefinedNameNodes();
								break;
							case DefinedNameChangeEvent.ScopeChange:
								this.InvalidateFlagWorkbookNodes();
								break;
							case DefinedNameChangeEvent.BuiltinChange:
							case DefinedNameChangeEvent.BuiltinInsert:
							case DefinedNameChangeEvent.BuiltinDelete:
								if (this.WorkbookExplorerNode == e.Source)
									this.InvalidateFlagCurrentPanel();
								break;
						}
						break;
					// Unlike the other events, a group change flushes the pending layout at once
					// instead of waiting for EndUpdate.
					case UIStateChangeEvent.Groups:
						this.InvalidateFlagWorkbookNodes();
						this.FinishInvalidateFlags();
						break;
					case UIStateChangeEvent.DocumentProperties:
						switch (e.DocumentPropertyEvent)
						{
							default:
								return;
							// This branch returns rather than breaks, so the method ends right
							// after the panel flag is set.
							case DocumentPropertyChangeEvent.Change:
							case DocumentPropertyChangeEvent.Insert:
								if (this.WorkbookExplorerNode == e.Source)
									this.InvalidateFlagCurrentPanel();
								return;
						}
					case UIStateChangeEvent.Cells:
						switch (e.CellsEvent)
						{
							default:
								return;
							case CellsChangeEvent.Change:
							case CellsChangeEvent.Insert:
							case CellsChangeEvent.Delete:
							case CellsChangeEvent.Clear:
								// Cell edits matter only when the selected node is the workbook
								// that owns the changed range.
								if (this.WorkbookExplorerNode == e.Range.Workbook)
									this.InvalidateFlagCurrentPanel();
								break;
						}
						break;
					case UIStateChangeEvent.CellSelection:
						switch (e.CellSelectionEvent)
						{
							default:
								return;
							case CellSelectionChangeEvent.ActiveCellChanging:
							case CellSelectionChangeEvent.ActiveCellChange:
							case CellSelectionChangeEvent.SelectionChanging:
							case CellSelectionChangeEvent.SelectionChange:
								// Selection events refresh the panel only when the selected node
								// is the worksheet of the affected range.
								if (this.WorkbookExplorerNode == e.Range.Worksheet)
									this.InvalidateFlagCurrentPanel();
								break;
							// A reference change refreshes the panel only when a defined name node
							// is selected.
							case CellSelectionChangeEvent.ReferenceChange:
								if (this.WorkbookExplorerNode is IName)
									this.InvalidateFlagCurrentPanel();
								break;
						}
						break;
					case UIStateChangeEvent.ActiveQueryTable:
						this.InvalidateFlagCurrentPanel();
						break;
					case UIStateChangeEvent.NameOptions:
					case UIStateChangeEvent.QueryTableOptions:
						// No need to handle these except for
						// updating names if necessary.
						if (this.WorkbookExplorerNode is IName)
							this.InvalidateFlagCurrentPanel();
						break;
				}
			}
		}

		/// <summary>
		/// True when any relayout work is pending.
		/// </summary>
		bool IsLayoutFlags
		{
			get
			{
				return this.layoutFlags != WorkbookExplorerLayoutFlags.None;
			}
		}

		bool IsLayoutFlagWorkbookNodes
		{
			get
			{
				return (this.layoutFlags & WorkbookExplorerLayoutFlags.WorkbookNodes) != WorkbookExplorerLayoutFlags.None;
			}
		}

		bool IsLayoutFlagSheetNodes
		{
			get
			{
				// Tests the GroupNodes bit, which is the bit InvalidateFlagSheetNodes sets.
				return (this.layoutFlags & WorkbookExplorerLayoutFlags.GroupNodes) != 0;
			}
		}

		bool IsLayoutFlagDefinedNameNodes
		{
			get
			{
				return (this.layoutFlags & WorkbookExplorerLayoutFlags.DefinedNames) != 0;
			}
		}

		void InvalidateFlagAll()
		{
			this.layoutFlags |= WorkbookExplorerLayoutFlags.All;
		}

		void InvalidateFlagCurrentPanel()
		{
			this.layoutFlags |= WorkbookExplorerLayoutFlags.CurrentPanel;
		}

		void InvalidateFlagWorkbookNodes()
		{
			this.layoutFlags |= WorkbookExplorerLayoutFlags.WorkbookNodes;
		}

		void InvalidateFlagSheetNodes()
		{
			this.layoutFlags |= WorkbookExplorerLayoutFlags.GroupNodes;
		}

		void InvalidateFlagDefinedNameNodes()
		{
			this.layoutFlags |= WorkbookExplorerLayoutFlags.DefinedNames;
		}

		/// <summary>
		/// Works on the snapshot passed in, because the caller has already cleared the field. The
		/// steps run in a fixed order (workbook nodes, group/sheet nodes, defined names, then the
		/// panel), each only if its bit is set. For WorkbookNodes|CurrentPanel, only
		/// LayoutWorkbookGroupWorksheetNodes and UpdatePanel run.
		/// </summary>
		void CheckLayout(WorkbookExplorerLayoutFlags layoutFlags)
		{
			if ((layoutFlags & WorkbookExplorerLayoutFlags.WorkbookNodes) != 0)
				this.WorkbookSetNode.LayoutWorkbookGroupWorksheetNodes();
			if ((layoutFlags & WorkbookExplorerLayoutFlags.GroupNodes) != 0)
				this.WorkbookSetNode.LayoutGroupWorksheetNodes();
			if ((layoutFlags & WorkbookExplorerLayoutFlags.DefinedNames) != 0)
				this.WorkbookSetNode.LayoutDefinedNameNodes();
			if ((layoutFlags & WorkbookExplorerLayoutFlags.CurrentPanel) != 0)
				this.UpdatePanel();
		}
	
		void FinishInvalidateFlags()
		{
			if (this.IsLayoutFlags)
			{
				// Expanded state is preserved when any node-layout bit is set; a panel-only update
				// passes false.
				bool preserveExpanded = this.IsLayoutFlagSheetNodes || this.IsLayoutFlagWorkbookNodes || this.IsLayoutFlagDefinedNameNodes;
				// The flags are copied here so CheckLayout still sees them after the field is
				// reset below.
				WorkbookExplorerLayoutFlags layoutFlags = this.layoutFlags;
				
				// Erase the layout flags BEFORE calling UpdateNodes since this can call
				// Invalidate Events may be raised because of this work so we want to make
				// sure we don't loop by leaving the layout flags set.
				this.layoutFlags = WorkbookExplorerLayoutFlags.None;
				this.UpdateTreeNodesPreserveExpanded(preserveExpanded);
				CheckLayout(layoutFlags);
				this.ResetLineCountMaxWidth();
			}
		}

		/// <summary>
		/// Supplies the right split panel, the padded one with its own Paint handler, as the main
		/// panel.
		/// </summary>
		internal override Panel MainPanel
		{
			get
			{
				return this.splitContainerMain.Panel2;
			}
		}

		/// <summary>
		/// These settings overrides read and write application settings directly, so every instance
		/// of this form shares the same stored size, splitter distance and tree state.
		/// </summary>
		internal override Size SettingSize
		{
			get
			{
				return Properties.Settings.Default.WorkbookExplorerSize;
			}
			set
			{
				Properties.Settings.Default.WorkbookExplorerSize = value;
			}
		}

		internal override int SettingSplitterDistance
		{
			get
			{
				return Properties.Settings.Default.WorkbookExplorerSplitterDistance;
			}
			set
			{
				Properties.Settings.Default.WorkbookExplorerSplitterDistance = value;
			}
		}

		internal override string SettingTreeViewState
		{
			get
			{
				return Properties.Settings.Default.WorkbookExplorerTreeViewState;
			}
			set
			{
				Properties.Settings.Default.WorkbookExplorerTreeViewState = value;
			}
		}

		internal override SplitContainer SplitContainer
		{
			get
			{
				return this.splitContainerMain;
			}
		}

		internal override ToolStripStatusLabel StatusLabel
		{
			get
			{
				return this.statusLabel;
			}
		}

		internal override TreeView TreeView
		{
			get
			{
				return this.treeViewMain;
			}
		}

		void StatusClose_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		void ExpandAll_Click(object sender, System.EventArgs e)
		{
			this.ExpandAll();
		}

		void CollapseAll_Click(object sender, System.EventArgs e)
		{
			this.CollapseAll();
		}

		void AddWorkbook_Click(object sender, System.EventArgs e)
		{
			this.SelectedWorkbookExplorerNode.AddWorkbook();
		}

		void OpenWorkbook_Click(object sender, System.EventArgs e)
		{
			this.SelectedWorkbookExplorerNode.OpenWorkbook();
		}

		void Save_Click(object sender, System.EventArgs e)
		{
			// Save and Save As call the same node method; only the first argument differs, and it
			// is true for Save As.
			this.SelectedWorkbookExplorerNode.Save(false, false);
		}

		void SaveAs_Click(object sender, System.EventArgs e)
		{
			this.SelectedWorkbookExplorerNode.Save(true, false);
		}

		void Close_Click(object sender, System.EventArgs e)
		{
			this.SelectedWorkbookExplorerNode.Close();
		}

		void AddWorksheet_Click(object sender, System.EventArgs e)
		{
			this.SelectedWorkbookExplorerNode.AddWorksheet();
		}

		void InsertWorksheet_Click(object sender, System.EventArgs e)
		{
			this.SelectedWorkbookExplorerNode.InsertWorksheet();
		}

		void CopySheet_Click(object sender, System.EventArgs e)
		{
			this.SelectedWorkbookExplorerNode.CopySheet();
		}

		void AddDefinedName_Click(object sender, System.EventArgs e)
		{
			this.AddDefinedName();
		}

		void Delete_Click(object sender, System.EventArgs e)
		{
			this.SelectedWorkbookExplorerNode.Delete();
		}

		void Rename_Click(object sender, System.EventArgs e)
		{
			// Rename starts in-place label editing on the selected node instead of calling a node
			// method.
			this.LabelEdit(this.SelectedWorkbookExplorerNode);
		}

		void Hide_Click(object sender, System.EventArgs e)
		{
			this.SelectedWorkbookExplorerNode.Hide();
		}

		void Unhide_Click(object sender, System.EventArgs e)
		{
			this.SelectedWorkbookExplorerNode.Unhide();
		}

		void MakeVeryHidden_Click(object sender, System.EventArgs e)
		{
			this.SelectedWorkbookExplorerNode.MakeVeryHidden();
		}

		void ShowInDesigner_Click(object sender, System.EventArgs e)
		{
			// Goes through the form's ShowInDesigner with the selected node rather than through a
			// node method.
			this.ShowInDesigner(this.SelectedWorkbookExplorerNode);
		}

		void Menu_Opened(object sender, System.EventArgs e)
		{
			// Once the menu is open, its first item is selected.
			ExtendedToolStripManager.SelectFirstItem(((ContextMenuStrip)sender).Items);
		}

		void Menu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Each item's visibility comes from the node's Show property and its enabled state
			// from the matching Allow property. Expand All and Collapse All stay visible and are
			// only enabled or disabled. The try/finally keeps EndUpdate paired with BeginUpdate.
			this.BeginUpdate();
			try
			{
				WorkbookNode node = this.SelectedWorkbookExplorerNode;
				this.expandAllMenuItem.Enabled = node.AllowExpandAll;
				this.collapseAllMenuItem.Enabled = node.AllowCollapseAll;

				this.addWorkbookMenuItem.Visible = node.ShowAddWorkbook;
				this.addWorkbookMenuItem.Enabled = node.AllowAddWorkbook;

				this.openWorkbookMenuItem.Visible = node.ShowOpenWorkbook;
				this.openWorkbookMenuItem.Enabled = node.AllowOpenWorkbook;

				// Chained assignment gives Save and Save As the same visibility and the same
				// enabled state.
				this.saveMenuItem.Visible = this.saveAsMenuItem.Visible = node.ShowSave;
				this.saveMenuItem.Enabled = this.saveAsMenuItem.Enabled = node.AllowSave;

				this.addWorksheetMenuItem.Visible = node.ShowAddWorksheet;
				this.addWorksheetMenuItem.Enabled = node.AllowAddWorksheet;

				this.insertWorksheetMenuItem.Visible = node.ShowInsertWorksheet;
				this.insertWorksheetMenuItem.Enabled = node.AllowInsertWorksheet;

				this.copySheetMenuItem.Visible = node.ShowCopySheet;
				this.copySheetMenuItem.Enabled = node.AllowCopySheet;

				this.addDefinedNameMenuItem.Visible = node.ShowAddDefinedName;
				this.addDefinedNameMenuItem.Enabled = node.AllowAddDefinedName;

				this.closeMenuItem.Visible = node.ShowClose;
				this.closeMenuItem.Enabled = node.AllowClose;

				this.deleteMenuItem.Visible = node.ShowDelete;
				this.deleteMenuItem.Enabled = node.AllowDelete;

				this.renameMenuItem.Visible = node.ShowRename;
				this.renameMenuItem.Enabled = node.AllowRename;

				this.hideMenuItem.Visible = node.ShowHide;
				this.hideMenuItem.Enabled = node.AllowHide;

				this.unHideMenuItem.Visible = node.ShowUnhide;
				this.unHideMenuItem.Enabled = node.AllowUnhide;

				this.makeVeryHiddenMenuItem.Visible = node.ShowMakeVeryHidden;
				this.makeVeryHiddenMenuItem.Enabled = node.AllowMakeVeryHidden;

				// AllowWorkbookDesigner can hide this item whatever the node says, but its enabled
				// state depends on the node alone.
				this.showInDesignerMenuItem.Visible =
					this.AllowWorkbookDesigner && node.ShowShowInDesigner;

				this.showInDesignerMenuItem.Enabled = node.AllowShowInDesigner;
			}
			finally
			{
				this.EndUpdate();
			}
		}

		WorkbookNodeWorkbookSet WorkbookSetNode
		{
			get
			{
				return this.workbookSetNode;
			}
		}

		WorkbookNode SelectedWorkbookExplorerNode
		{
			get
			{
				// The cast throws if the selected tree node is not a WorkbookNode; when nothing is
				// selected the result is null.
				return (WorkbookNode)this.TreeView.SelectedNode;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The component container is disposed only on explicit disposal; base disposal runs in
			// both cases.
			if (disposing)
			{
				if (this.components != null)
					this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the form's layout: a split container with the tree in the fixed left panel, a
		/// context menu on the tree, and a status strip holding a label and a Close button.
		/// Location is data-bound to a stored setting that updates on property change, and
		/// StartPosition is Manual so that stored location is the one used.
		/// </summary>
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
			this.treeViewMain.DragDrop += new System.Windows.Forms.DragEventHandler(this.TreeView_DragDrop);
			this.treeViewMain.DragOver += new System.Windows.Forms.DragEventHandler(this.TreeView_DragOver);
			this.treeViewMain.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.TreeView_AfterCollapse);
			this.treeViewMain.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.TreeView_AfterExpand);
			this.treeViewMain.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.TreeView_AfterLabelEdit);
			this.treeViewMain.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.TreeView_AfterSelect);
			this.treeViewMain.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TreeView_MouseUp);
			this.treeViewMain.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.TreeView_BeforeLabelEdit);
			this.treeViewMain.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.TreeView_ItemDrag);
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
			this.addWorkbookMenuItem.Image = Properties.Resources.fileNew_Image;
			this.addWorkbookMenuItem.Name = "addWorkbookMenuItem";
			this.addWorkbookMenuItem.Size = new System.Drawing.Size(220, 22);
			this.addWorkbookMenuItem.Text = "&New Workbook";
			this.addWorkbookMenuItem.Click += new System.EventHandler(this.AddWorkbook_Click);
			// 
			// openWorkbookMenuItem
			// 
			this.openWorkbookMenuItem.Image = Properties.Resources.fileOpen_Image;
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
			this.saveMenuItem.Image = Properties.Resources.fileSave_Image;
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
			this.DataBindings.Add(new System.Windows.Forms.Binding("Location", Properties.Settings.Default, "WorkbookExplorerLocation", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.Location = Properties.Settings.Default.WorkbookExplorerLocation;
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

		/// <summary>
		/// Owns the context menu, which is created with this container, so Dispose releases the
		/// menu through it.
		/// </summary>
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
	}
}
