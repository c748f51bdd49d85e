/*
 * Shows a workbook set as a tree with a details panel beside it, plus a context menu whose items
 * act on the selected node. Workbook notifications reach OnUIStateChange, which only ORs bits into
 * _flags rather than rebuilding anything at once. FinishInvalidateFlags later takes those bits,
 * clears them and has CheckLayout rebuild workbook, sheet or defined-name nodes, or refresh the
 * current panel. Each menu command forwards to the selected WorkbookExplorerNodeBase, which also
 * decides each item's visibility and enabled state when the menu opens. Window size, splitter
 * distance and tree state are read from and written to the application Settings.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using SpreadsheetGear.Windows.Forms.WorkbookExplorerNodes;
using SpreadsheetGear;
using SpreadsheetGear.Drawing;
using SpreadsheetGear.Windows.Forms.Properties;

namespace SpreadsheetGear.Windows.Forms
{
	///<summary>
	/// <para><b>SpreadsheetGear 2012 for .NET</b> supports standard <a href="http://msdn.microsoft.com/en-us/library/system.windows.forms.control_members.aspx">Windows Forms Control Methods, Properties, and Events </a> in addition to the extended properties, methods, and events listed here.</para>
	/// <para><c>SpreadsheetGear.Windows.Forms.WorkbookExplorer</c> displays hierarchical information::</para>
	/// <ul>
	/// <li>Workbooks</li>
	/// <li>Sheets</li>
	/// <li>Defined Names</li>
	/// </ul>
	/// <para>You can also launch a <see cref="SpreadsheetGear.Windows.Forms.WorkbookDesigner"/> for a particular workbook directly from the <b>Workbook Explorer</b>.</para>
	/// <para>The <b>Workbook Explorer</b> is based on the WorkbookTreeViewBase form.</para>
	///</summary>
	public partial class WorkbookExplorer : WorkbookTreeViewBase
	{
		///<summary>
		/// <para>Constructs the <c>SpreadsheetGear.Windows.Forms.WorkbookExplorer</c>.</para>
		///</summary>
		///<param name="workbookSet">
		/// <para>An <see cref="SpreadsheetGear.IWorkbookSet"/> containing the <see cref="SpreadsheetGear.IWorkbook"/> objects to be displayed in the <c>SpreadsheetGear.Windows.Forms.WorkbookExplorer</c>.</para> 
		///</param>
		public WorkbookExplorer( IWorkbookSet workbookSet ) : base( workbookSet )
		{
			// This runs first so that treeViewMain, the menus and the split container exist before
			// any node is built or selected.
			InitializeComponent();

			// Both scopes are disposed when the block ends, even if building the nodes throws. So
			// the wait cursor and the batched tree update are always ended.
			using ( new CursorUtil.WaitCursorScope( this ) )
			using( new WorkbookExplorerNodeBase.BeginUpdateScope( this ) )
			{
				// This writes the backing field without setting _allowWorkbookDesignerPropertySet,
				// so the getter keeps computing its default until a caller assigns the property.
				_allowWorkbookDesigner = true;
				_workbookSetNode = new WorkbookSetNode( this, workbookSet );
				// The root node for the whole set is built here, and then the tree node found for
				// it is selected.
				SelectNode( WorkbookExplorerNodeBase.FindNode( _workbookSetNode ) );
			}
		}

		#region AllowWorkbookDesigner Property
		///<summary>
		/// <para>Gets or sets whether the workbook designer shold be available.</para>
		/// <para><strong>Remarks: </strong> The property <c>SpreadsheetGear.Windows.Forms.WorkbookDesigners</c>.AllowWorkbookDesigner will supercede this package specific property definition.  This package specific property definition is provided to allow some control of the workbook designer availability through .NET designers and .NET development tools like Visual Studio.</para>
		///</summary>
		public bool AllowWorkbookDesigner
		{
			get
			{ 
				// Once the setter has run, the stored value wins for good. Until then the value is
				// recomputed on every read, and all three conditions below must hold for it to be
				// true.
				if ( _allowWorkbookDesignerPropertySet )
					return _allowWorkbookDesigner; 
				return 
					!SpreadsheetGearInternalUtility.Is2007StandardEdition 
					&& SpreadsheetGearInternalUtility.InRunningApplication 
					&& global::SpreadsheetGear.Windows.Forms.WorkbookDesigner.AllowWorkbookDesignerDefault;
			}
			set
			{
				// Setting the value also sets the flag, so from then on the computed default is
				// never used again.
				_allowWorkbookDesigner = value;
				_allowWorkbookDesignerPropertySet = true;
			}
		}
		#endregion

		#region AddDefinedName
		///<summary>
		/// <para>Prompts the user to enter a name within the selected worksheet and adds the name to the <see cref="SpreadsheetGear.IWorkbook"/>.</para>
		///</summary>
		internal void AddDefinedName()
		{
			// This relies on a selected node. SelectedWorkbookExplorerNode casts
			// TreeView.SelectedNode directly.
			SelectedWorkbookExplorerNode.AddDefinedName();
		}
		#endregion

		#region OnUIStateChange
		/// <summary>
		/// Nothing is done while InGetContent is true. Otherwise each event only adds bits to
		/// _flags. Real work happens only where FinishInvalidateFlags is called.
		/// </summary>
		internal override void OnUIStateChange( UIStateChangeEventArgs e )
		{
			if ( !InGetContent )
			switch ( e.StateEvent )
			{
				// These events never change the tree or the panel here, so they fall through to
				// break.
				case UIStateEvent.BeginChange:
				case UIStateEvent.EndChange:
				case UIStateEvent.CalculationBegin:
				case UIStateEvent.CalculationEnd:
				case UIStateEvent.AppearanceChange:
				case UIStateEvent.ChartFormatChange:
				case UIStateEvent.ChartSelectionChange:
				case UIStateEvent.ChartKeyChange:
				case UIStateEvent.ChartMenuChange:
				case UIStateEvent.ChartObjectsChange:
				case UIStateEvent.ChartDesignObjectsChange:
				case UIStateEvent.ChartToolStripChange:
				case UIStateEvent.ChartButtonDownChange:
				case UIStateEvent.ArrayFormulaInCellRef:
				case UIStateEvent.PrintStateChange:
				case UIStateEvent.Other:
					break;
				// A corner cell change marks every layout bit at once.
				case UIStateEvent.CornerCellChange:
					InvalidateFlagAll();
					break;
				case UIStateEvent.PrintCutCopyChange:
					switch( e.PrintCutCopyState )
					{
						case PrintCutCopyState.CellsChange :
						case PrintCutCopyState.SelectionEnd :
						case PrintCutCopyState.RecalculationEnd :
							// Only a selected defined-name node shows content that these cut, copy
							// or recalc steps affect.
							if ( SelectedTreeNode is IName )
								InvalidateFlagCurrentPanel();
							break;
					}
					break;
				// This applies everything gathered so far in one pass.
				case UIStateEvent.RemoveCutObjects:
					FinishInvalidateFlags();
					break; 
				case UIStateEvent.WorksheetChange:
					switch( e.WorksheetState )
					{
						// An added sheet marks only sheet nodes. An inserted sheet also marks
						// defined-name nodes.
						case WorksheetState.Add:
							InvalidateFlagSheetNodes();
							break;
						case WorksheetState.Insert:
							InvalidateFlagSheetNodes();
							InvalidateFlagDefinedNameNodes();
							break;
						case WorksheetState.VisibilityChanged:
							InvalidateFlagSheetNodes();
							break;
						case WorksheetState.PageLayoutOptionChanged:
							// Both checks must pass: the sender must be a worksheet, and the
							// selected node must be a page setup object.
							if ( 
								e.WorksheetSender is IWorksheet
								&& SelectedTreeNode is IPageSetup)
								InvalidateFlagCurrentPanel();
							break;
						case WorksheetState.UngroupRows:
						case WorksheetState.UngroupCols:
							// The panel is refreshed when the selected node is the worksheet
							// itself. It is also refreshed when the selected node is that
							// worksheet's Outline object, which the as-cast lets through only for
							// IWorksheet senders.
							if ( SelectedTreeNode == e.WorksheetSender )
								InvalidateFlagCurrentPanel();
							else
							{
								IWorksheet worksheet = e.WorksheetSender as IWorksheet;
								if ( worksheet != null && SelectedTreeNode == worksheet.Outline )
									InvalidateFlagCurrentPanel();
							}
							break;
						// Row and column refreshes matter only when their worksheet is the one
						// selected.
						case WorksheetState.RowsRefresh:
						case WorksheetState.ColsRefresh:
							if ( SelectedTreeNode == e.WorksheetSender )
								InvalidateFlagCurrentPanel();
							break;
					}
					break;
				// Any workbook change marks the workbook nodes for a rebuild.
				case UIStateEvent.WorkbookChange:
					InvalidateFlagWorkbookNodes();
					break;
				case UIStateEvent.DefinedNameChange:
					// Adding marks name nodes. Deleting marks sheet and name nodes. Renaming marks
					// workbook nodes. Any other state refreshes the panel only when that exact
					// name is selected.
					switch( e.DefinedNameState )
					{
						case DefinedNameState.Adding:
							InvalidateFlagDefinedNameNodes();
							break;
						case DefinedNameState.Deleting:
							InvalidateFlagSheetNodes();
							InvalidateFlagDefinedNameNodes();
							break;
						case DefinedNameState.Renaming:
							InvalidateFlagWorkbookNodes();
							break;
						default:
							if ( SelectedTreeNode == e.DefinedNameNotification )
								InvalidateFlagCurrentPanel();
							break;
					}
					break;
				// Unlike most cases, this one marks workbook nodes and applies pending flags at
				// once.
				case UIStateEvent.ShapeCollectionChange:
					InvalidateFlagWorkbookNodes();
					FinishInvalidateFlags();
					break;
				case UIStateEvent.VisibleChange:
					switch( e.VisibleState )
					{
						// The panel is refreshed only when the workbook whose visibility changed
						// is the selected node.
						case VisibleState.WorkbookChange:
						case VisibleState.WorksheetChange:
							if ( SelectedTreeNode == e.VisibleStateWorkbook )
								InvalidateFlagCurrentPanel();
							break;
					}
					break;
				// A picture resize or move matters only when the picture itself is selected.
				case UIStateEvent.ChangePictureSizeAndPosition:
					if ( SelectedTreeNode == e.ChangePictureObject )
						InvalidateFlagCurrentPanel();
					break;
				case UIStateEvent.DrawingSurfacePainted:
					switch( e.DrawingSurfacePaintEvent )
						{
						// These paint events refresh the panel only when the painted worksheet is
						// selected. All others are ignored.
						case DrawingSurfacePaintEvent.PaintRanges:
						case DrawingSurfacePaintEvent.PaintRange:
						case DrawingSurfacePaintEvent.PaintCells:
						case DrawingSurfacePaintEvent.PaintCell:
						case DrawingSurfacePaintEvent.NeedsPaintCell:
							if ( SelectedTreeNode == e.DrawingSurfaceWorksheet )
								InvalidateFlagCurrentPanel();
							break;
						default:
							break;
						}
						break;
				case UIStateEvent.WorkbookViewChange:
					switch ( e.WorkbookViewState )
					{
						// Selection is compared with the view's workbook, not with the view
						// object.
						case WorkbookViewState.ModeChange:
						case WorkbookViewState.ActiveCellChange:
						case WorkbookViewState.ViewRectangleChange:		
						case WorkbookViewState.StatusTextChange:
							if ( SelectedTreeNode == e.WorkbookView.Workbook )
								InvalidateFlagCurrentPanel();
							break;
					}
					break;
				case UIStateEvent.WorksheetChangeEvent:
					switch ( e.WorksheetChangeEvents )
					{
						// Selection is compared with the worksheet of the event's workbook
						// argument.
						case WorksheetChangeEvents.ShapeFormat:
						case WorksheetChangeEvents.SelectionChange:
						case WorksheetChangeEvents.ShapesChange:
						case WorksheetChangeEvents.CellsChange:
						case WorksheetChangeEvents.InvalidateRange:
						case WorksheetChangeEvents.ScrollLocationChange:
							if ( SelectedTreeNode == e.WorksheetChangeEventWorkbook.Worksheet )
								InvalidateFlagCurrentPanel();
							break;
						// Picture recalculation refreshes the panel only when a defined name is
						// selected.
						case WorksheetChangeEvents.NeedsPictureRecalculation:
							if ( SelectedTreeNode is IName )
								InvalidateFlagCurrentPanel();
							break;
					}
					break;
				// Memory state changes refresh the panel only when a defined name is selected.
				case UIStateEvent.UserAddedMemoryState:
				case UIStateEvent.UserDeletedMemoryState:
					if ( SelectedTreeNode is IName )
						InvalidateFlagCurrentPanel();
					break;
			}
		}
		#endregion

		#region IsLayoutFlags
		/// <summary>
		/// This is true when any layout bit is pending.
		/// </summary>
		bool IsLayoutFlags
		{ 
			get 
			{ return _flags != LayoutFlags.None; }
		}
		#endregion

		#region IsLayoutFlagWorkbookNodes
		/// <summary>
		/// Each of these tests one bit. Other bits in _flags do not affect the result.
		/// </summary>
		bool IsLayoutFlagWorkbookNodes
		{ 
			get 
			{ return (_flags & LayoutFlags.WorkbookNodes) != LayoutFlags.None; }
		}
		#endregion

		#region IsLayoutFlagSheetNodes
		bool IsLayoutFlagSheetNodes
		{ 
			get 
			{ return (_flags & LayoutFlags.SheetNodes) != LayoutFlags.None; }
		}
		#endregion

		#region IsLayoutFlagDefinedNameNodes
		bool IsLayoutFlagDefinedNameNodes
		{ 
			get 
			{ return (_flags & LayoutFlags.DefinedNameNodes) != LayoutFlags.None; }
		}
		#endregion

		#region InvalidateFlagAll
		/// <summary>
		/// The InvalidateFlag methods only OR bits into _flags, so repeat calls cost nothing and
		/// redraw nothing until FinishInvalidateFlags runs.
		/// </summary>
		void InvalidateFlagAll()
		{
			_flags |= LayoutFlags.All;
		}
		#endregion

		#region InvalidateFlagCurrentPanel
		void InvalidateFlagCurrentPanel()
		{
			_flags |= LayoutFlags.CurrentPanel;
		}
		#endregion

		#region InvalidateFlagWorkbookNodes
		void InvalidateFlagWorkbookNodes()
		{
			_flags |= LayoutFlags.WorkbookNodes;
		}
		#endregion

		#region InvalidateFlagSheetNodes
		void InvalidateFlagSheetNodes()
		{
			_flags |= LayoutFlags.SheetNodes;
		}
		#endregion

		#region InvalidateFlagDefinedNameNodes
		void InvalidateFlagDefinedNameNodes()
		{
			_flags |= LayoutFlags.DefinedNameNodes;
		}
		#endregion

		#region CheckLayout
		/// <summary>
		/// Updates run in a fixed order: workbooks, sheets, defined names, then the current panel.
		/// For example, WorkbookNodes|CurrentPanel calls UpdateWorkbookNodes and then
		/// UpdateCurrentPanel, skipping the other two.
		/// </summary>
		void CheckLayout( LayoutFlags layoutFlags )
		{
			if ( ( layoutFlags & LayoutFlags.WorkbookNodes ) != LayoutFlags.None )
				WorkbookSetNode.UpdateWorkbookNodes();
			if ( ( layoutFlags & LayoutFlags.SheetNodes ) != LayoutFlags.None )
				WorkbookSetNode.UpdateSheetNodes();
			if ( ( layoutFlags & LayoutFlags.DefinedNameNodes ) != LayoutFlags.None )
				WorkbookSetNode.UpdateDefinedNameNodes();
			if ( ( layoutFlags & LayoutFlags.CurrentPanel ) != LayoutFlags.None )
				UpdateCurrentPanel();
		}
		#endregion

		#region FinishInvalidateFlags
		/// <summary>
		/// With no pending bits this does nothing, so calling it often is cheap.
		/// </summary>
		void FinishInvalidateFlags()
		{
			if ( IsLayoutFlags )
			{
				// Only node rebuilds count as a size change. A pending CurrentPanel bit alone
				// gives false.
				bool sizeChanged = 
					IsLayoutFlagSheetNodes
					|| IsLayoutFlagWorkbookNodes
					|| IsLayoutFlagDefinedNameNodes;
				// _flags is copied and cleared before the updates run. Any bits raised by events
				// during CheckLayout then stay pending for the next pass instead of being wiped.
				LayoutFlags flags = _flags;
				_flags = LayoutFlags.None;
				// CheckLayout runs between BeginSizeChanged and EndSizeChanged, so node rebuilds
				// are bracketed by the size-change pair.
				BeginSizeChanged( sizeChanged );
				CheckLayout( flags );
				EndSizeChanged();
			}
		}
		#endregion

		#region MainPanel
		///<exclude/>
		internal override Panel MainPanel
		{
			// The details panel is the right pane of the split container. The tree fills the left
			// pane.
			get { return splitContainerMain.Panel2; }
		}
		#endregion

		#region SettingSize
		///<exclude/>
		internal override Size SettingSize
		{
			get
			{
				// These Setting overrides persist window state in the Settings store under names
				// specific to this form.
				return Settings.Default.WorkbookExplorerSize; 
			}
			set
			{
				Settings.Default.WorkbookExplorerSize = value;				
			}
		}
		#endregion

		#region SettingSplitterDistance
		///<exclude/>
		internal override int SettingSplitterDistance
		{
			get
			{
				return Settings.Default.WorkbookExplorerSplitterDistance; 
			}
			set
			{
				Settings.Default.WorkbookExplorerSplitterDistance = value;				
			}
		}
		#endregion

		#region SettingTreeViewState
		///<exclude/>
		internal override string SettingTreeViewState
		{
			get
			{
				return Settings.Default.WorkbookExplorerTreeViewState; 
			}
			set
			{
				Settings.Default.WorkbookExplorerTreeViewState = value;
			}
		}
		#endregion

		#region SplitContainer
		///<exclude/>
		internal override SplitContainer SplitContainer
		{
			get { return splitContainerMain; }
		}
		#endregion

		#region StatusLabel
		///<exclude/>
		internal override ToolStripStatusLabel StatusLabel
		{
			get { return statusLabel; }
		}
		#endregion

		#region TreeView
		///<exclude/>
		internal override TreeView TreeView
		{
			get { return treeViewMain; }
		}
		#endregion

		#region Event Handlers
		/// <summary>
		/// The Close button on the status strip closes the whole form, not a workbook.
		/// </summary>
		void StatusClose_Click(object sender, EventArgs e)
		{
			Close();
		}

		void ExpandAll_Click(object sender, EventArgs e)
		{
			ExpandAll();
		}

		void CollapseAll_Click(object sender, EventArgs e)
		{
			CollapseAll();
		}

		void AddWorkbook_Click(object sender, EventArgs e)
		{
			SelectedWorkbookExplorerNode.AddWorkbook();
		}

		void OpenWorkbook_Click(object sender, EventArgs e)
		{
			SelectedWorkbookExplorerNode.OpenWorkbook();
		}

		void Save_Click(object sender, EventArgs e)
		{
			// Save and Save As differ only in the first argument, which is true for Save As.
			SelectedWorkbookExplorerNode.SaveWorkbook( false, false );
		}

		void SaveAs_Click(object sender, EventArgs e)
		{
			SelectedWorkbookExplorerNode.SaveWorkbook( true, false );
		}

		void Close_Click(object sender, EventArgs e)
		{
			SelectedWorkbookExplorerNode.CloseWorkbook();
		}

		void AddWorksheet_Click(object sender, EventArgs e)
		{
			SelectedWorkbookExplorerNode.AddWorksheet();
		}

		void InsertWorksheet_Click(object sender, EventArgs e)
		{
			SelectedWorkbookExplorerNode.InsertWorksheet();
		}

		void CopySheet_Click(object sender, EventArgs e)
		{
			SelectedWorkbookExplorerNode.CopySheet();
		}

		void AddDefinedName_Click(object sender, EventArgs e)
		{
			AddDefinedName();
		}

		void Delete_Click(object sender, EventArgs e)
		{
			SelectedWorkbookExplorerNode.Delete();
		}

		void Rename_Click(object sender, EventArgs e)
		{
			// Rename starts in-place editing of the node label. This works because LabelEdit is
			// enabled on treeViewMain.
			BeginLabelEdit( SelectedWorkbookExplorerNode );
		}

		void Hide_Click(object sender, EventArgs e)
		{
			SelectedWorkbookExplorerNode.Hide();
		}

		void Unhide_Click(object sender, EventArgs e)
		{
			SelectedWorkbookExplorerNode.Unhide();
		}

		void MakeVeryHidden_Click(object sender, EventArgs e)
		{
			SelectedWorkbookExplorerNode.MakeVeryHidden();
		}

		void ShowInDesigner_Click(object sender, EventArgs e)
		{
			// The node is passed on so the designer can open for it.
			ShowWorkbookDesigner(SelectedWorkbookExplorerNode);
		}

		void Menu_Opened(object sender, EventArgs e)
		{
			// Item images are cleared each time the menu has opened.
			GuiUtility.SetToolStripControlImagesNull(((ContextMenuStrip)sender).Items);
		}

		void Menu_Opening(object sender, CancelEventArgs e)
		{
			// Every item's state is recomputed from the selected node on each opening. So the menu
			// always reflects the current node, never an earlier one.
			using ( new CursorUtil.WaitCursorScope( this ) )
			{
				WorkbookExplorerNodeBase tn = SelectedWorkbookExplorerNode;
				this.expandAllMenuItem.Enabled = tn.ExpandAllEnabled();
				this.collapseAllMenuItem.Enabled = tn.CollapseAllEnabled();
				this.addWorkbookMenuItem.Visible = tn.VisibleAddWorkbook();
				this.addWorkbookMenuItem.Enabled = tn.EnabledAddWorkbook();
				this.openWorkbookMenuItem.Visible = tn.VisibleOpenWorkbook();
				this.openWorkbookMenuItem.Enabled = tn.EnabledOpenWorkbook();
				// Save and Save As share one visible and one enabled answer from the node.
				this.saveMenuItem.Visible = this.saveAsMenuItem.Visible = tn.VisibleSaveWorkbook();
				this.saveMenuItem.Enabled = this.saveAsMenuItem.Enabled = tn.EnabledSaveWorkbook();
				this.addWorksheetMenuItem.Visible = tn.VisibleAddWorksheet();
				this.addWorksheetMenuItem.Enabled = tn.EnabledAddWorksheet();
				this.insertWorksheetMenuItem.Visible = tn.VisibleInsertWorksheet();
				this.insertWorksheetMenuItem.Enabled = tn.EnabledInsertWorksheet();
				this.copySheetMenuItem.Visible = tn.VisibleCopySheet();
				this.copySheetMenuItem.Enabled = tn.EnabledCopySheet();
				this.addDefinedNameMenuItem.Visible = tn.VisibleAddDefinedName();
				this.addDefinedNameMenuItem.Enabled = tn.EnabledAddDefinedName();
				this.closeMenuItem.Visible = tn.VisibleCloseWorkbook();
				this.closeMenuItem.Enabled = tn.EnabledCloseWorkbook();
				this.deleteMenuItem.Visible = tn.VisibleDelete();
				this.deleteMenuItem.Enabled = tn.EnabledDelete();
				this.renameMenuItem.Visible = tn.VisibleRename();
				this.renameMenuItem.Enabled = tn.EnabledRename();
				this.hideMenuItem.Visible = tn.VisibleHide();
				this.hideMenuItem.Enabled = tn.EnabledHide();
				this.unHideMenuItem.Visible = tn.VisibleUnhide();
				this.unHideMenuItem.Enabled = tn.EnabledUnhide();
				this.makeVeryHiddenMenuItem.Visible = tn.VisibleMakeVeryHidden();
				this.makeVeryHiddenMenuItem.Enabled = tn.EnabledMakeVeryHidden();
				// Visibility also needs AllowWorkbookDesigner. The enabled state comes from the
				// node alone.
				this.showInDesignerMenuItem.Visible = AllowWorkbookDesigner && tn.VisibleShowInDesigner();
				this.showInDesignerMenuItem.Enabled = tn.EnabledShowInDesigner();
			}
		}
		#endregion

		#region Properties
		WorkbookExplorerNodeBase SelectedWorkbookExplorerNode
		{
			// This returns null when nothing is selected. Because the cast is direct, any selected
			// node of another type throws.
			get { return (WorkbookExplorerNodeBase)TreeView.SelectedNode; }
		}
		WorkbookSetNode WorkbookSetNode
		{
			get { return _workbookSetNode; }
		}
		#endregion

		#region Dispose
		protected override void Dispose( bool disposing )
		{
			// The designer container is disposed only on an explicit dispose, and base cleanup
			// always follows.
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}
		#endregion

		#region InitializeComponent
		/// <summary>
		/// This builds the split view, the tree, the context menu and the status strip, and wires
		/// their events. The form's Location is bound two-way to the Settings with
		/// OnPropertyChanged. StartPosition is Manual, so the saved location is used instead of a
		/// system-chosen one.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.splitContainerMain = new System.Windows.Forms.SplitContainer();
			this.treeViewMain = new System.Windows.Forms.TreeView();
			this.treeViewContextMenuStrip = new System.Windows.Forms.ContextMenuStrip( this.components );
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
			this.splitContainerMain.Location = new System.Drawing.Point( 0, 0 );
			this.splitContainerMain.Name = "splitContainerMain";
			//
			// splitContainerMain.Panel1
			//
			this.splitContainerMain.Panel1.Controls.Add( this.treeViewMain );
			this.splitContainerMain.Panel2.Padding = new System.Windows.Forms.Padding( 2 );
			this.splitContainerMain.Panel2.Paint += new System.Windows.Forms.PaintEventHandler( this.SplitPanel_Paint );
			this.splitContainerMain.Size = new System.Drawing.Size( 312, 188 );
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
			this.treeViewMain.Location = new System.Drawing.Point( 0, 0 );
			this.treeViewMain.Name = "treeViewMain";
			this.treeViewMain.Size = new System.Drawing.Size( 180, 188 );
			this.treeViewMain.TabIndex = 0;
			this.treeViewMain.DragDrop += new System.Windows.Forms.DragEventHandler(this.treeViewMain_DragDrop);
			this.treeViewMain.DragOver += new System.Windows.Forms.DragEventHandler(this.treeViewMain_DragOver);
			this.treeViewMain.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.TreeView_AfterCollapse);
			this.treeViewMain.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.TreeView_AfterExpand);
			this.treeViewMain.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeViewMain_AfterLabelEdit);
			this.treeViewMain.AfterSelect += new System.Windows.Forms.TreeViewEventHandler( this.TreeView_AfterSelect );
			this.treeViewMain.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TreeView_MouseUp);
			this.treeViewMain.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeViewMain_BeforeLabelEdit);
			this.treeViewMain.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.treeViewMain_ItemDrag);
			this.treeViewMain.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TreeView_MouseDown);
			//
			// treeViewContextMenuStrip
			//
			this.treeViewContextMenuStrip.Items.AddRange(
				new System.Windows.Forms.ToolStripItem[] 
				{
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
					this.showInDesignerMenuItem
				} 
			);
			this.treeViewContextMenuStrip.Name = "treeViewContextMenuStrip";
			this.treeViewContextMenuStrip.Size = new System.Drawing.Size( 221, 390 );
			this.treeViewContextMenuStrip.Opened += new System.EventHandler( this.Menu_Opened );
			this.treeViewContextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler( this.Menu_Opening );
			//
			// expandAllMenuItem
			//			
			this.expandAllMenuItem.Name = "expandAllMenuItem";
			this.expandAllMenuItem.Size = new System.Drawing.Size( 220, 22 );
			this.expandAllMenuItem.Text = "E&xpand All";
			this.expandAllMenuItem.Click += new System.EventHandler( this.ExpandAll_Click );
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
			this.addWorkbookMenuItem.Size = new System.Drawing.Size( 220, 22 );
			this.addWorkbookMenuItem.Text = "&New Workbook";
			this.addWorkbookMenuItem.Click += new System.EventHandler( this.AddWorkbook_Click );
			//
			// openWorkbookMenuItem
			//
			this.openWorkbookMenuItem.Image = global::SpreadsheetGear.Windows.Forms.Properties.Resources.fileOpen_Image;
			this.openWorkbookMenuItem.Name = "openWorkbookMenuItem";
			this.openWorkbookMenuItem.Size = new System.Drawing.Size(
				220,
				22 );
			this.openWorkbookMenuItem.Text = "&Open Workbook...";
			this.openWorkbookMenuItem.Click += new System.EventHandler( this.OpenWorkbook_Click );
			//
			// addWorksheetMenuItem
			//
			this.addWorksheetMenuItem.Name = "addWorksheetMenuItem";
			this.addWorksheetMenuItem.Size = new System.Drawing.Size( 220, 22 );
			this.addWorksheetMenuItem.Text = "&New Worksheet";
			this.addWorksheetMenuItem.Click += new System.EventHandler( this.AddWorksheet_Click );
			//
			// insertWorksheetMenuItem
			//
			this.insertWorksheetMenuItem.Name = "insertWorksheetMenuItem";
			this.insertWorksheetMenuItem.Size = new System.Drawing.Size(
				220,
				22 );
			this.insertWorksheetMenuItem.Text = "&Insert Worksheet";
			this.insertWorksheetMenuItem.Click += new System.EventHandler( this.InsertWorksheet_Click );
			//
			// copySheetMenuItem
			//
			this.copySheetMenuItem.Name = "copySheetMenuItem";
			this.copySheetMenuItem.Size = new System.Drawing.Size(220, 22);
			this.copySheetMenuItem.Text = "Copy &Sheet";
			this.copySheetMenuItem.Click += new System.EventHandler( this.CopySheet_Click );
			//
			// addDefinedNameMenuItem
			//
			this.addDefinedNameMenuItem.Name = "addDefinedNameMenuItem";
			this.addDefinedNameMenuItem.Size = new System.Drawing.Size( 220, 22 );
			this.addDefinedNameMenuItem.Text = "&New Defined Name";
			this.addDefinedNameMenuItem.Click += new System.EventHandler( this.AddDefinedName_Click );
			//
			// closeMenuItem
			//
			this.closeMenuItem.Name = "closeMenuItem";
			this.closeMenuItem.Size = new System.Drawing.Size( 220, 22 );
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
			this.saveAsMenuItem.Size = new System.Drawing.Size( 220, 22 );
			this.saveAsMenuItem.Text = "Save &As...";
			this.saveAsMenuItem.Click += new System.EventHandler(this.SaveAs_Click);
			//
			// deleteMenuItem
			//
			this.deleteMenuItem.Name = "deleteMenuItem";
			this.deleteMenuItem.Size = new System.Drawing.Size( 220, 22 );
			this.deleteMenuItem.Text = "&Delete";
			this.deleteMenuItem.Click += new System.EventHandler(this.Delete_Click);
			//
			// renameMenuItem
			//
			this.renameMenuItem.Name = "renameMenuItem";
			this.renameMenuItem.Size = new System.Drawing.Size( 220, 22 );
			this.renameMenuItem.Text = "&Rename";
			this.renameMenuItem.Click += new System.EventHandler(this.Rename_Click);
			//
			// toolStripSeparator2
			//
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size( 217, 6 );
			//
			// hideMenuItem
			//
			this.hideMenuItem.Name = "hideMenuItem";
			this.hideMenuItem.Size = new System.Drawing.Size( 220, 22 );
			this.hideMenuItem.Text = "&Hide";
			this.hideMenuItem.Click += new System.EventHandler(this.Hide_Click);
			//
			// unHideMenuItem
			//
			this.unHideMenuItem.Name = "unHideMenuItem";
			this.unHideMenuItem.Size = new System.Drawing.Size( 220, 22 );
			this.unHideMenuItem.Text = "&Unhide";
			this.unHideMenuItem.Click += new System.EventHandler(this.Unhide_Click);
			//
			// makeVeryHiddenMenuItem
			//
			this.makeVeryHiddenMenuItem.Name = "makeVeryHiddenMenuItem";
			this.makeVeryHiddenMenuItem.Size = new System.Drawing.Size( 220, 22 );
			this.makeVeryHiddenMenuItem.Text = "Make &Very Hidden";
			this.makeVeryHiddenMenuItem.Click += new System.EventHandler(this.MakeVeryHidden_Click);
			//
			// showInDesignerMenuItem
			//
			this.showInDesignerMenuItem.Name = "showInDesignerMenuItem";
			this.showInDesignerMenuItem.Size = new System.Drawing.Size( 220, 22 );
			this.showInDesignerMenuItem.Text = "Show In &Workbook Designer...";
			this.showInDesignerMenuItem.Click += new System.EventHandler(this.ShowInDesigner_Click);
			//
			// statusStrip
			//
			this.statusStrip.Items.AddRange(
				new System.Windows.Forms.ToolStripItem[] 
				{
					this.statusLabel,
					this.statusButtonClose
				} 
			);
			this.statusStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
			this.statusStrip.Location = new System.Drawing.Point( 0, 188 );
			this.statusStrip.Name = "statusStrip";
			this.statusStrip.Size = new System.Drawing.Size( 312, 22 );
			this.statusStrip.TabIndex = 1;
			this.statusStrip.Text = "statusStrip";
			//
			// statusLabel
			//
			this.statusLabel.Name = "statusLabel";
			this.statusLabel.Size = new System.Drawing.Size( 38, 17 );
			this.statusLabel.Text = "Ready";
			//
			// statusButtonClose
			//
			this.statusButtonClose.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.statusButtonClose.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.statusButtonClose.Margin = new System.Windows.Forms.Padding( 0, 2, 10, 0 );
			this.statusButtonClose.Name = "statusButtonClose";
			this.statusButtonClose.ShowDropDownArrow = false;
			this.statusButtonClose.Size = new System.Drawing.Size(
				37,
				20 );
			this.statusButtonClose.Text = "Close";
			this.statusButtonClose.Click += new System.EventHandler( this.StatusClose_Click );
			//
			// WorkbookExplorer
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size( 312, 210 );
			this.Controls.Add( this.splitContainerMain );
			this.Controls.Add( this.statusStrip );
			this.DataBindings.Add(new System.Windows.Forms.Binding("Location", global::SpreadsheetGear.Windows.Forms.Properties.Settings.Default, "WorkbookExplorerLocation", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.Location = global::SpreadsheetGear.Windows.Forms.Properties.Settings.Default.WorkbookExplorerLocation;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size( 320, 239 );
			this.Name = "WorkbookExplorer";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "SpreadsheetGear Workbook Explorer";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler( this.Form_Closed );
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler( this.Form_Closing );
			this.Load += new System.EventHandler( this.Form_Load );
			this.Shown += new System.EventHandler( this.Form_Shown );
			this.splitContainerMain.Panel1.ResumeLayout( false );
			this.splitContainerMain.ResumeLayout( false );
			this.treeViewContextMenuStrip.ResumeLayout( false );
			this.statusStrip.ResumeLayout( false );
			this.statusStrip.PerformLayout();
			this.ResumeLayout( false );
			this.PerformLayout();
		}
		#endregion
	}
}
