/*
 * Shows a tree of nodes beside a detail panel, and each selected node supplies the panel to show.
 * Navigation requests are held as a pending state: a target, expand and edit flags, a control name
 * to focus and a saved view state. This state is applied on load, on activation and when an update
 * batch ends. The tree's layout is captured into a view-state object whenever it changes while the
 * form is active, and it is saved and restored through the IDialogForm settings members. The form
 * also handles label editing, drag and drop between nodes, the Escape and Delete keys, and status
 * text. The UI controls come from virtual properties that return null in this class.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using SpreadsheetGear.Commands;
using SpreadsheetGear;
using SpreadsheetGear.Windows.Forms;

[EditorBrowsable(EditorBrowsableState.Never)]
public partial class TreeNavigationForm : Form, ITreeNodeSource, IDialogForm
{
	// TreeNavigationForm()
	[EditorBrowsable(EditorBrowsableState.Never)]
	public TreeNavigationForm()
	{
		// BeginEditNode clears allowLabelEdit for the length of one BeginEdit call.
		allowLabelEdit = true;
	}

	// TreeNavigationForm()
	internal TreeNavigationForm(IWorkbookSet A_1)
	{
		allowLabelEdit = true;
		// This constructor resolves the host context from the workbook set, registers the form
		// with the dialog manager and creates the node provider. The parameterless constructor
		// leaves all three unset.
		workbookContext = PanelContext.GetUIManager(A_1);
		GetDialogManager().RegisterDialog(this);
		nodeProvider = new PanelRegistry(workbookContext);
	}

	// Methods
	// -------

	// ProcessDialogKey()
	protected override bool ProcessDialogKey
		(Keys keyData)
	{
		bool result = false;

		switch(keyData)
		{
			case Keys.Escape:
				Close();
				result = true;
				break;
			case Keys.Delete:
				// Delete acts only while the tree has focus, and only on a node that allows both
				// paste and delete. The node's OnDeactivated then handles it.
				if(TreeView.Focused)
				{
					ExplorerNode selNode = SelectedNode();
					if(selNode != null)
					{
						BeginWait();
						try
						{
							if(selNode.CanPaste() &&
							   selNode.CanDelete())
							{
								selNode.OnDeactivated();
								result = true;
							}
						}
						finally
						{
							EndWait();
						}
					}
				}
				break;
		}

		// Keys not handled here go to the base class for normal dialog processing.
		return result || base.ProcessDialogKey(keyData);
	}

	// Dispose()
	protected override void Dispose
		(bool disposing)
	{
		if(disposing)
		{
			nodeProvider.DisposeAll();
		}
		base.Dispose(disposing);
	}

	// ApplyPendingState()
	private bool ApplyPendingState
		(bool A_1)
	{
		// The target is resolved in one of three ways: a node is used directly, a string is
		// matched against node names, and any other object goes through FindMatch. Both searches
		// are depth-first. If the view state yields a node and the request is not resolved, that
		// node wins and no expansion happens.
		if(pendingNavigation != null)
		{
			ExplorerNode node = null;
			object obj = pendingNavigation.GetTarget();
			bool do_expand = pendingNavigation.GetExpand();
			bool do_edit = pendingNavigation.GetEdit();
			string last_focus = pendingNavigation.GetCodeMap();
			if(obj is ExplorerNode)
				node = (ExplorerNode)obj;
			else if(obj is string)
				node = FindNodeByName(TreeView.Nodes, (string)obj);
			else if(obj != null)
				node = FindNodeByValue(TreeView.Nodes, obj);
			ez temps = (ez)pendingNavigation.GetViewState();
			if(temps != null)
			{
				temps.ᜀ(TreeView);
				if(!pendingNavigation.IsResolved2() && temps.ᜀ() != null)
				{
					node = (ExplorerNode)temps.ᜀ();
					do_expand = false;
				}
			}
			if(node != null)
			{
				// A node can redirect the selection to another node through GetSelectedNode.
				ExplorerNode orig = node.GetSelectedNode();
				if(orig != null)
					node = orig;
				SelectedNode(node);
				if(do_expand)
					node.Expand();
				node.EnsureVisible();
				if(do_edit)
					BeginEditNode(node);
			}
			// The focus target is always stored, but it is focused now only when A_1 is true.
			// Form_Load passes false, and Form_Shown focuses the control later. Clearing
			// pendingNavigation makes each request apply only once.
			pendingFocusName = last_focus;
			if(A_1)
				FocusPendingControl();
			pendingNavigation = null;
			return true;
		}
		return false;
	}

	// FocusPendingControl()
	private void FocusPendingControl()
	{
		if(pendingFocusName != null)
		{
			OptionsPanelBase panel = CurrentDetail();
			if(panel != null)
			{
				// The search includes nested controls, and focus moves only when exactly one
				// control has that name. The name is cleared either way.
				Control[] controls = panel.Controls.Find(pendingFocusName, true);
				if(controls != null && controls.Length == 1)
					controls[0].Focus();
			}
			pendingFocusName = null;
		}
	}

	// FindNodeByValue()
	private ExplorerNode FindNodeByValue
		(TreeNodeCollection A_1, 
		 object A_2)
	{
		for(int i = 0; i < A_1.Count; i++)
		{
			ExplorerNode node = (ExplorerNode)A_1[i];
			// FindMatch may return a node other than the one it is called on, so its result is
			// returned as is before the children are searched.
			ExplorerNode found = node.FindMatch(A_2);
			if(found != null)
				return found;
			found = FindNodeByValue(node.Nodes, A_2);
			if(found != null)
				return found;
		}
		return null;
	}

	// FindNodeByName()
	private ExplorerNode FindNodeByName
		(TreeNodeCollection A_1, 
		 string A_2)
	{
		for(int i = 0; i < A_1.Count; i++)
		{
			ExplorerNode node = (ExplorerNode)A_1[i];
			// String.Equals with no options compares ordinally and is case-sensitive.
			if(String.Equals(node.Name, A_2))
				return node;
			node = FindNodeByName(node.Nodes, A_2);
			if(node != null)
				return node;
		}
		return null;
	}

	// FindNodeAt()
	private ExplorerNode FindNodeAt
		(int A_1, 
		 int A_2, 
		 bool A_3)
	{
		// Drag events report screen coordinates, so they pass true for conversion. Mouse events
		// are already in client coordinates.
		if(A_3)
		{
			Point client = TreeView.PointToClient(new Point(A_1, A_2));
			return (ExplorerNode)TreeView.GetNodeAt(client);
		}
		return (ExplorerNode)TreeView.GetNodeAt(A_1, A_2);
	}

	// HighlightDropTarget()
	private void HighlightDropTarget
		(ExplorerNode A_1, 
		 bool A_2)
	{
		if(A_1 != null)
		{
			// A_2 true clears a highlight back to the default colours. False paints the system
			// selection colours.
			if(A_2)
			{
				A_1.BackColor = System.Drawing.Color.Empty;
				A_1.ForeColor = System.Drawing.Color.Empty;
			}
			else
			{
				A_1.BackColor = System.Drawing.SystemColors.Highlight;
				A_1.ForeColor = System.Drawing.SystemColors.HighlightText;
			}
		}
	}

	// RaiseNodeSelected()
	internal void RaiseNodeSelected
		(ExplorerNode A_1)
	{
		GetHost().ShowItem(this, A_1.GetTagValue());
	}

	// UpdateDetailPanel()
	private void UpdateDetailPanel()
	{
		// Skipped while a tree update batch is open; EndUpdating calls this method once the batch
		// ends.
		if(isUpdatingTree)
			return;

		BeginWait();
		try
		{
			IWorkbookWindow prev_node = GetHost().GetActiveWindow();
			// Records whether the active workbook window had focus, so focus can be given back
			// after the panel swap.
			bool panel_focus = prev_node != null && prev_node.ContainsFocus;

			ExplorerNode selNode = SelectedNode();
			OptionsPanelBase oldPanel = CurrentDetail();
			OptionsPanelBase newPanel = selNode != null ? selNode.CreateDragData(nodeProvider) : null;
			if(oldPanel != newPanel)
			{
				MainPanel.Controls.Clear();
				if(newPanel != null)
				{
					// A panel that does not fill yet is laid out once inside a throwaway Panel the
					// size of MainPanel. This sizes it before it is added, and the throwaway Panel
					// is then emptied and disposed.
					if(newPanel.Dock != DockStyle.Fill)
					{
						newPanel.Dock = DockStyle.Fill;
						var p = new Panel()
						{
							Margin = MainPanel.Margin,
							Padding = MainPanel.Padding,
							Size = MainPanel.Size,
							Controls = { newPanel }
						};
						p.PerformLayout();
						p.Controls.Remove(newPanel);
						p.Controls.Clear();
						p.Dispose();
					}
					MainPanel.Controls.Add(newPanel);
					// The form's Enter key follows the default button of whichever panel is shown.
					AcceptButton = newPanel.GetDefaultButton();
				}
			}
			if(panel_focus && !prev_node.ContainsFocus)
				prev_node.Focus();
			GetHost().FireStateChanged((object)newPanel, new StateChangedEventArgs((string)null, default(ToggleState)));
		}
		finally
		{
			EndWait();
		}
	}

	// CollapseSelectedNode()
	internal void CollapseSelectedNode()
	{
		TreeView.BeginUpdate();
		SelectedNode().Collapse();
		TreeView.EndUpdate();
	}

	// ExpandSelectedNode()
	internal void ExpandSelectedNode()
	{
		TreeView.BeginUpdate();
		SelectedNode().ExpandAll();
		SelectedNode().EnsureVisible();
		TreeView.EndUpdate();
	}

	// ExecuteCommand()
	internal bool ExecuteCommand
		(SpreadsheetGear.Commands.Command A_1)
	{
		return GetCommandManager().Execute(A_1);
	}

	// ApplyDetailToNode()
	internal void ApplyDetailToNode()
	{
		if(isUpdatingTree)
			return;
		ExplorerNode node = SelectedNode();
		OptionsPanelBase panel = CurrentDetail();
		if(node != null && panel != null)
			node.PopulateMenu(panel);
	}
	
	// SetUpdating()
	internal void SetUpdating
		(bool A_1)
	{
		// The assignment inside the condition stores the flag and starts a TreeView update only
		// when A_1 is true. EndUpdating is the matching call.
		if(isUpdatingTree = A_1)
			TreeView.BeginUpdate();
	}

	// EndUpdating()
	internal void EndUpdating()
	{
		if(isUpdatingTree)
		{
			isUpdatingTree = false;
			TreeView.EndUpdate();
			// Pending navigation takes priority. Otherwise the detail panel is refreshed, because
			// that refresh was skipped during the batch.
			if(!ApplyPendingState(true))
				UpdateDetailPanel();
		}
	}

	// PendingState
	// ------------

	// PendingState()
	internal EditCommandFactory PendingState()
	{
		return pendingNavigation;
	}

	// SetPendingState()
	internal void SetPendingState
		(EditCommandFactory A_1)
	{
		pendingNavigation = A_1;
	}

	// CurrentDetail
	// -------------

	// CurrentDetail()
	internal OptionsPanelBase CurrentDetail()
	{
		Control.ControlCollection controls = MainPanel.Controls;
		// The detail panel is taken to be the first control in MainPanel, and it is cast without a
		// check.
		if(controls.Count > 0)
			return (OptionsPanelBase)controls[0];
		return null;
	}

	// CurrentDetailMode()
	internal PanelKind CurrentDetailMode()
	{
		OptionsPanelBase panel = CurrentDetail();
		if(panel == null)
			return PanelKind.Empty;
		return panel.GetPanelMode();
	}
	
	// TreeView
	// --------

	// SelectedNode()
	internal ExplorerNode SelectedNode()
	{
		return (ExplorerNode)TreeView.SelectedNode;
	}

	// SelectedNode()
	internal void SelectedNode
		(ExplorerNode node)
	{
		// previousNode records the selection from before the change, and TreeView_BeforeLabelEdit
		// compares against it.
		previousNode = SelectedNode();
		TreeView.SelectedNode = node;
	}

	// SelectedValue()
	internal object SelectedValue()
	{
		ExplorerNode node = SelectedNode();
		if(node != null)
			return node.GetTagValue();
		return null;
	}

	// HasNodes()
	internal bool HasNodes()
	{
		return TreeView.Nodes.Count > 0;
	}
	
	// Properties
	// ----------

	// MainPanel
	internal virtual Panel MainPanel {get{return null;}}
	
	// SplitContainer
	internal virtual SplitContainer SplitContainer {get{return null;}}

	// StatusLabel
	internal virtual ToolStripStatusLabel StatusLabel {get{return null;}}

	// TreeView
	internal virtual TreeView TreeView {get{return null;}}

	// Set UI State
	// ------------

	// OnUIStateChange()
	internal virtual void OnUIStateChange
		(WorkbookEventArgs e)
	{
	}

	// UpdateStatusText()
	internal virtual void UpdateStatusText
		(object A_1, 
		 StateChangedEventArgs A_2)
	{
		if(StatusLabel != null)
		{
			string status = null;
			OptionsPanelBase panel = CurrentDetail();
			// Status comes only from the current panel or a control inside it: the event's name
			// first, then the panel title. Anything else shows "Ready".
			if(panel != null && (A_1 == (object)panel || A_1 is System.Windows.Forms.Control && panel.Contains(A_1 as System.Windows.Forms.Control)))
			{
				status = A_2.GetName();
				if(status == null)
					status = panel.GetTitle();
			}
			if(status == null)
				status = "Ready";
			StatusLabel.Text = status;
		}
	}

	// ActivateAndRefresh()
	internal void ActivateAndRefresh()
	{
		Activate();
		ApplyPendingState(true);
	}
	
	// Settings

	// SettingDefaultSize
	internal virtual Size SettingDefaultSize {get{return new Size(620, 412);}}

	// SettingSize
	internal virtual Size SettingSize { get { return Size.Empty; } set { } }

	// SettingSplitterDistance
	internal virtual int SettingSplitterDistance { get { return 0; } set { } }

	// SettingTreeViewState
	internal virtual string SettingTreeViewState { get { return null; } set { } }

	// IDialogForm
	// -----------

	// GetFormSettings()
	EditCommandFactory IDialogForm.GetFormSettings()
	{
		return PendingState();
	}

	// SetFormSettings()
	void IDialogForm.SetFormSettings
		(EditCommandFactory A_1)
	{
		SetPendingState(A_1);
	}

	// GetDialogName()
	string IDialogForm.GetDialogName()
	{
		return GetType().Name;
	}

	// GetPlacement()
	void IDialogForm.GetPlacement
		(out int A_1, 
		 out int A_2, 
		 out int A_3, 
		 out int A_4,
		 out int A_5,
		 out int A_6,
		 out bool A_7)
	{
		Point location = this.Location;
		Size size = SettingSize;
		Size default_size = SettingDefaultSize;
		// The position comes from the live form, but the size comes from SettingSize, which is
		// Size.Empty unless overridden. The default size is 620 by 412, and A_7 is always true.
		A_1 = location.X;
		A_2 = location.Y;
		A_3 = size.Width;
		A_4 = size.Height;
		A_5 = default_size.Width;
		A_6 = default_size.Height;
		A_7 = true;
	}

	// LoadSettings()
	void IDialogForm.LoadSettings()
	{
		// If a saved view state exists and no navigation is pending, an empty pending request is
		// created to carry it. The view state is then attached to the pending request.
		SplitContainer.SplitterDistance = SettingSplitterDistance;

		// Load TreeViewState.
		// -------------------
		savedViewState = ez.ᜀ(SettingTreeViewState);
		if(savedViewState != null && PendingState() == null)
			SetPendingState(EditCommandFactory.CreateNode(null, null, false, false, false, false));
		PendingState().SetViewState(savedViewState);
	}

	// ActivateDialog()
	void IDialogForm.ActivateDialog()
	{
		if(this.WindowState == FormWindowState.Minimized)
			this.WindowState = FormWindowState.Normal;
		ActivateAndRefresh();
	}

	// SaveSettings()
	void IDialogForm.SaveSettings()
	{
		SettingSplitterDistance = SplitContainer.SplitterDistance;
		// If nothing has been captured yet, the current tree is captured first, so a state is
		// always there to serialize.
		if(savedViewState == null)
			SaveViewState();
		SettingTreeViewState = savedViewState.ᜁ();
	}

	// SetPlacement()
	void IDialogForm.SetPlacement
		(int A_1, 
		 int A_2, 
		 int A_3, 
		 int A_4)
	{
		// Only the width and height are kept. The position arguments are not stored here.
		SettingSize = new Size(A_3, A_4);
	}

	// ApplyState()
	void IDialogForm.ApplyState
		(object A_1)
	{
		SpreadsheetUiHelpers.ShowFormWithOptions(GetHost(), A_1, this, PendingState());
	}
		
	// OnStateChanged()
	void IDialogForm.OnStateChanged
		(object A_1,
		 StateChangedEventArgs A_2)
	{
		UpdateStatusText(A_1, A_2);
	}

	// OnWorkbookEvent()
	void IDialogForm.OnWorkbookEvent
		(object A_1, 
		 WorkbookEventArgs A_2)
	{
		OnUIStateChange(A_2);
	}

	// ITreeNodeSource
	// ---------------

	// ᜃ()
	int ITreeNodeSource.ᜃ()
	{
		return SelectedNode().Nodes.Count;
	}
	
	// ᜄ()
	string ITreeNodeSource.ᜄ()
	{
		return SelectedNode().Name;
	}
	
	// ᜅ()
	string ITreeNodeSource.ᜅ()
	{
		return SelectedNode().Text;
	}

	// ᜀ()
	void ITreeNodeSource.ᜀ
		(int A_1)
	{
		CycleNodes(TreeView.Nodes, A_1);
	}
	
	private void CycleNodes
		(TreeNodeCollection A_1, 
		 int A_2)
	{
		// Selects each node depth-first, repaints and pumps messages, and waits A_2 milliseconds
		// between nodes when A_2 is above 0. With A_2 = 0 it runs without pausing.
		foreach(ExplorerNode node in A_1)
		{
			TreeView.SelectedNode = node;
			Refresh();
			System.Windows.Forms.Application.DoEvents();
			if(A_2 > 0)
				System.Threading.Thread.Sleep(A_2);
			System.Windows.Forms.Application.DoEvents();
			CycleNodes(node.Nodes, A_2);
		}
	}

	// Host
	// ----

	// GetHost()
	internal PanelContext GetHost()
	{
		return workbookContext;
	}

	// SetHost()
	internal void SetHost
		(PanelContext
		 A_1)
	{
		workbookContext = A_1;
	}

	// CommandManager
	// --------------

	// GetCommandManager()
	internal SpreadsheetGear.Commands.CommandManager GetCommandManager()
	{
		return GetHost().GetCommandManager();
	}

	// ValidEditCommandManager
	// -----------------------
	
	// GetValidEditCommandManager()
	internal DialogManager GetDialogManager()
	{
		return GetHost().GetDialogManager();
	}

	// GetActiveValidator()
	internal Validator GetActiveValidator()
	{
		return GetCommandManager().ActiveValidator;
	}

	// WorkbookSet
	// -----------
	internal IWorkbookSet GetWorkbookSet()
	{
		return GetHost().GetWorkbookSet();
	}

	// WaitCursor
	// ---------

	internal void BeginWait()
	{
		GetHost().BeginUpdate();
	}

	internal void EndWait()
	{
		GetHost().EndUpdate();
	}

	// View state
	// ----------

	// SaveViewStateIfActive()
	private void SaveViewStateIfActive()
	{
		// Tree changes made while the form has no focus and no resolved request is pending leave
		// savedViewState unchanged.
		if((pendingNavigation != null && pendingNavigation.IsResolved2()) || this.ContainsFocus)
			SaveViewState();
	}

	// AfterTreeViewStateSaved()
	internal virtual void AfterTreeViewStateSaved
		(ez treeViewState)
	{
	}

	// BeforeLoadTreeViewState()
	internal virtual ez BeforeLoadTreeViewState
		(ez treeViewState)
	{
		return treeViewState;
	}

	// LoadPendingViewState()
	internal void LoadPendingViewState()
	{
		// Runs once after MarkViewStatePending, and only when no other navigation is pending.
		// BeforeLoadTreeViewState may replace the state before it is applied.
		if(viewStatePending)
		{
			if(PendingState() == null && savedViewState != null)
			{
				savedViewState = BeforeLoadTreeViewState(savedViewState);
				SetPendingState(EditCommandFactory.CreateNode(null, null, false, false, false, false));
				PendingState().SetViewState(savedViewState);
				ApplyPendingState(true);
			}
			viewStatePending = false;
		}
	}

	// MarkViewStatePending()
	internal void MarkViewStatePending()
	{
		viewStatePending = true;
	}

	// SaveViewState()
	private void SaveViewState()
	{
		// A fresh state object is built on every capture, and derived classes can add to it in
		// AfterTreeViewStateSaved.
		savedViewState = new ez();
		savedViewState.ᜁ(TreeView);
		AfterTreeViewStateSaved(savedViewState);
	}

	// TreeView_AfterCollapse()
	internal virtual void TreeView_AfterCollapse
		(object sender,
		 TreeViewEventArgs e)
	{
		SaveViewStateIfActive();
	}

	// TreeView_AfterExpand()
	internal virtual void TreeView_AfterExpand
		(object sender,
		 TreeViewEventArgs e)
	{
		SaveViewStateIfActive();
	}

	// TreeView_AfterSelect()
	internal virtual void TreeView_AfterSelect
		(object sender,
		 TreeViewEventArgs e)
	{
		SaveViewStateIfActive();
		UpdateDetailPanel();
	}

	// TreeView_MouseDown()
	internal virtual void TreeView_MouseDown
		(object sender,
		 MouseEventArgs e)
	{
		BeginWait();
		try
		{
			// Selecting on mouse down means a right-click or a drag also selects the node under
			// the cursor first.
			ExplorerNode found = FindNodeAt(e.X, e.Y, false);
			if(found != null)
				SelectedNode(found);
		}
		finally
		{
			EndWait();
		}
	}

	// TreeView_MouseUp()
	internal virtual void TreeView_MouseUp
		(object sender,
		 MouseEventArgs e)
	{
	}

	// BeginEditNode()
	internal void BeginEditNode
		(ExplorerNode A_1)
	{
		// Clearing the flag lets an edit started in code skip the previousNode check in
		// TreeView_BeforeLabelEdit.
		allowLabelEdit = false;
		A_1.BeginEdit();
		allowLabelEdit = true;
	}

	// TreeView_BeforeLabelEdit()
	internal virtual void TreeView_BeforeLabelEdit
		(object sender,
		 NodeLabelEditEventArgs e)
	{
		BeginWait();
		try
		{
			bool cancel = false;
			// An edit started by the user is allowed only on a node that was already selected
			// before the click. The edited node must also be the selected one, and it must return
			// true from CanSort.
			if(allowLabelEdit && previousNode != SelectedNode())
				cancel = true;
			else if(SelectedNode() != e.Node)
				cancel = true;
			else if(!(e.Node as ExplorerNode).CanSort())
				cancel = true;
			if(cancel)
				e.CancelEdit = true;
		}
		finally
		{
			EndWait();
		}
	}

	// TreeView_AfterLabelEdit()
	internal virtual void TreeView_AfterLabelEdit
		(object sender,
		 NodeLabelEditEventArgs e)
	{
		BeginWait();
		try
		{
			// The node applies the new name itself through MatchesName. The tree's own edit is
			// always cancelled, and a state change is raised only when MatchesName returns true.
			if((e.Node as ExplorerNode).MatchesName(e.Label))
				GetHost().FireStateChanged((object)CurrentDetail(), new StateChangedEventArgs((string)null, default(ToggleState)));
			e.CancelEdit = true;
		}
		finally
		{
			EndWait();
		}
	}

	// TreeView_ItemDrag()
	internal virtual void TreeView_ItemDrag
		(object sender,
		 ItemDragEventArgs e)
	{
		BeginWait();
		try
		{
			bool left = e.Button == MouseButtons.Left;
			bool right = e.Button == MouseButtons.Right;
			if(left || right)
			{
				// A right-button drag, or a drag with Ctrl held, copies. Any other drag moves.
				DragDropEffects allowedEffect = (right || (Control.ModifierKeys & Keys.Control)!=0) ? DragDropEffects.Copy : DragDropEffects.Move;
				ExplorerNode node = e.Item as ExplorerNode;
				dragSourceNode = node;
				DoDragDrop(dragSourceNode, allowedEffect);
			}
		}
		finally
		{
			EndWait();
		}
	}

	// TreeView_DragOver()
	internal virtual void TreeView_DragOver
		(object sender,
		 DragEventArgs e)
	{
		BeginWait();
		try
		{
			// The effect stays None unless a drag started in this tree is over a node that accepts
			// it. The old highlight is cleared when the target changes, and the stored target
			// changes only on a valid one.
			e.Effect = DragDropEffects.None;
			if(dragSourceNode != null && sender == TreeView)
			{
				ExplorerNode node = FindNodeAt(e.X, e.Y, true);
				if(dragTargetNode != node)
					HighlightDropTarget(dragTargetNode, true);
				if(node != null && dragSourceNode.AllowsDragEffect(e.AllowedEffect) && node.CanDropNode(dragSourceNode, e.AllowedEffect))
				{
					e.Effect = e.AllowedEffect;
					HighlightDropTarget(node, false);
					dragTargetNode = node;
				}
			}
		}
		finally
		{
			EndWait();
		}
	}

	// TreeView_DragDrop()
	internal virtual void TreeView_DragDrop
		(object sender, 
		 DragEventArgs e)
	{
		BeginWait();
		try
		{
			ExplorerNode node = FindNodeAt(e.X, e.Y, true);
			// After the drop, the highlight is cleared and both drag fields are reset for the next
			// drag.
			node.DropNode(dragSourceNode, e.Effect);
			HighlightDropTarget(node, true);
			dragSourceNode = null;
			dragTargetNode = null;
		}
		finally
		{
			EndWait();
		}
	}

	// Form_Closed()
	internal virtual void Form_Closed
		(object sender,
		 FormClosedEventArgs e)
	{
		SpreadsheetUiHelpers.SaveFormBoundsOnClose(GetHost(), sender, e);
		SpreadsheetUiHelpers.CloseOwnedForms(this);
	}

	// Form_Closing()
	internal virtual void Form_Closing
		(object sender,
		 FormClosingEventArgs e)
	{
	}

	// Form_Load()
	internal virtual void Form_Load
		(object sender,
		 EventArgs e)
	{
		SpreadsheetUiHelpers.RestoreFormBounds(sender, e);
		// An evaluation host adds a suffix to the window title.
		if(GetHost().IsEvaluation())
			Text += " - Evaluation Version";
		ApplyPendingState(false);
	}

	// Form_Shown()
	internal virtual void Form_Shown
		(object sender,
		 EventArgs e)
	{
		FocusPendingControl();
	}

	// SplitPanel_Paint()
	internal virtual void SplitPanel_Paint
		(object sender,
		 PaintEventArgs e)
	{
		Panel panel = (Panel)sender;
		System.Drawing.Rectangle r = new System.Drawing.Rectangle(0, 0, panel.Width, panel.Height);
		// Draws a themed border over the whole client area of the panel that raised the paint.
		SpreadsheetUiHelpers.DrawThemedBorder(e.Graphics, r, false);
	}

	/// <summary>
	/// These members pass the form's own geometry, Close and Show through to IDialogForm.
	/// </summary>
	int IDialogForm.Bottom { get { return Bottom; } }
	int IDialogForm.Height { get { return Height; } set { Height = value; } }
	int IDialogForm.Left { get { return Left; } set { Left = value; } }
	int IDialogForm.Right { get { return Right; } }
	int IDialogForm.Top { get { return Top; } set { Top = value; } }
	int IDialogForm.Width { get { return Width; } set { Width = value; } }
	void IDialogForm.Close() { Close(); }
	void IDialogForm.Show() { base.Show(); }
}
