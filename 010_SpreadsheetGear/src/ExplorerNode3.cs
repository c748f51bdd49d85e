/*
 * Builds and keeps up the tree that mirrors a workbook set. A set node holds workbook nodes; each
 * workbook node holds its sheets that are not VeryHidden plus a names node; each worksheet node
 * holds names, outline and page setup children. Every node type overrides base hooks that report
 * which menu actions are visible or enabled, and it carries out those actions by executing
 * commands against the model. The Refresh methods later reconcile child nodes against the model
 * collections in place, reusing node objects, and they consult a marker that the action left in
 * the node's Tag. Each node also supplies an options panel, one per panel type, from a
 * PanelRegistry.
 */
using SpreadsheetGear;
using SpreadsheetGear.Commands;
using System.Diagnostics;
using System.Windows.Forms;

/// <summary>
/// Base for every explorer node here. Each menu hook defaults to hidden, disabled or a no-op, so a
/// node only offers the actions it overrides.
/// </summary>
internal abstract class ExplorerNode3 : ExplorerNode
{
	/// <summary>
	/// Root node for one workbook set. Its children are WorkbookNodes in the set's order, which
	/// RefreshWorkbookNodes restores after changes.
	/// </summary>
	internal class WorkbookSetNode : ExplorerNode3
	{
		/// <summary>
		/// The workbook set shown. LoadWorkbookSet replaces it, and Workbooks() and the panel hooks
		/// read it.
		/// </summary>
		private IWorkbookSet yb;

		internal WorkbookSetNode(TreeNavigationForm A_0, IWorkbookSet A_1)
            : base(A_0)
		{
			// Loading also adds this node to the owner's TreeView roots, so constructing it is
			// enough to make it appear.
			LoadWorkbookSet(A_1);
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override string CreateNodeName()
		{
			return "WorkbookSet";
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override bool IsAddWorkbookVisible()
		{
			return true;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override bool IsAddWorkbookEnabled()
		{
			return !GetWorkbook().IsReadOnly();
		}

		internal override void AddWorkbook()
		{
			AddWorkbookFile(null);
		}

		/// <summary>
		/// Shared by AddWorkbook, which passes a null path, and OpenWorkbooks, which passes a
		/// chosen file. The "AddWorkbook" marker is set before NewWorkbook. When
		/// RefreshWorkbookNodes meets a workbook with no node while Tag is non-null, it stores the
		/// new node in Tag. When the out flag comes back false the marker is cleared, so a later
		/// refresh does not record an unrelated node. The command is returned so the caller can
		/// check it for an exception.
		/// </summary>
		private ReplaceCommands.AddWorkbookCommand AddWorkbookFile(string A_0)
		{
			Tag = "AddWorkbook";
			bool by;
			ReplaceCommands.AddWorkbookCommand command = GetWorkbook().NewWorkbook(A_0, out by);
			if (!by)
			{
				Tag = null;
			}
			return command;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override bool IsOpenWorkbookVisible()
		{
			return true;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override bool IsOpenWorkbookEnabled()
		{
			return !GetWorkbook().IsReadOnly();
		}

		internal override void OpenWorkbooks()
		{
			string text;
			Command command;
			// Repeats the file dialog until the user cancels (null path) or an attempt yields a
			// command that is null or has no exception. A failed open therefore offers the dialog
			// again.
			do
			{
				text = SpreadsheetUiHelpers.ShowOpenFileDialog();
				if (text == null)
				{
					break;
				}
				command = AddWorkbookFile(text);
			}
			while (command != null && command.HasException);
		}

		internal override object GetTagValue()
		{
			return yb;
		}

		internal override OptionsPanelBase CreateDragData(PanelRegistry A_0)
		{
			// One WorkbookSetEditor serves each registry: the first call creates and registers it,
			// and later calls reuse it. PopulateMenu then binds it to this node's set.
			// PopulateMenu casts its argument, so it must only receive the panel type created
			// here.
			OptionsPanelBase control = A_0.FindByType(typeof(WorkbookSetEditor));
			if (control == null)
			{
				control = new WorkbookSetEditor(GetWorkbook());
				A_0.Add(control);
			}
			PopulateMenu(control);
			return control;
		}

		internal override void PopulateMenu(OptionsPanelBase A_0)
		{
			((WorkbookSetEditor)A_0).SetWorkbookSet(yb);
		}

		/// <summary>
		/// Rebuilds from scratch with one WorkbookNode per workbook, in index order, then adds this
		/// node to the TreeView's root nodes.
		/// </summary>
		internal void LoadWorkbookSet(IWorkbookSet A_0)
		{
			yb = A_0;
			Text = "WorkbookSet";
			Nodes.Clear();
			for (int i = 0; i < Workbooks().Count; i++)
			{
				Nodes.Add(new WorkbookNode(Owner(), Workbooks()[i]));
			}
			Owner().TreeView.Nodes.Add(this);
		}

		/// <summary>
		/// Reconciles the child nodes with the set's workbooks in two passes instead of rebuilding
		/// them, so existing nodes keep their subtrees.
		/// </summary>
		internal void RefreshWorkbookNodes()
		{
			int num = Nodes.Count;
			// The first pass runs backwards so that each removal only shifts nodes already
			// visited. It drops every node whose workbook is no longer in the set.
			while (num-- > 0)
			{
				WorkbookNode workbookNode = (WorkbookNode)Nodes[num];
				if (!Workbooks().Contains(workbookNode.Workbook()))
				{
					Nodes.Remove(workbookNode);
				}
			}
			// num2 is the index that the current workbook's node must occupy. Example: nodes
			// [A,B,C] and workbooks [A,C,B]. A matches at 0. At 1, node B is not C, so C's node is
			// found, removed and inserted at 1, giving [A,C,B]. B then matches at 2.
			int num2 = 0;
			for (int i = 0; i < Workbooks().Count; i++)
			{
				IWorkbook workbook = Workbooks()[i];
				// The bounds check comes first because num2 reaches Nodes.Count when the set has
				// workbooks without a node. When the node in place already matches, only its text
				// is updated, which picks up a rename.
				if (num2 >= Nodes.Count || ((WorkbookNode)Nodes[num2]).Workbook() != workbook)
				{
					WorkbookNode workbookNode2 = (WorkbookNode)FindNodeByTag(workbook);
					if (workbookNode2 == null)
					{
						workbookNode2 = new WorkbookNode(Owner(), workbook);
						// Tag is non-null only while an add is pending. The marker is replaced
						// with the node just created, so Tag holds that node when
						// ExecuteTagCommand runs.
						if (Tag != null)
						{
							Tag = workbookNode2;
						}
					}
					else
					{
						// The reused node is removed before Insert, because a TreeNode can belong
						// to only one collection at a time.
						Nodes.Remove(workbookNode2);
					}
					Nodes.Insert(num2, workbookNode2);
				}
				else
				{
					((WorkbookNode)Nodes[num2]).Text = workbook.Name;
				}
				num2++;
			}
			// Runs once the children are in final order. The second argument is always false here,
			// unlike in the names refresh.
			ExecuteTagCommand(false, false);
		}

		/// <summary>
		/// Runs a sheet-level reconcile in every workbook. The cast relies on every child being a
		/// WorkbookNode.
		/// </summary>
		internal void RefreshWorkbookChildren()
		{
			for (int i = 0; i < Nodes.Count; i++)
			{
				((WorkbookNode)Nodes[i]).RefreshSheetNodes();
			}
		}

		/// <summary>
		/// Runs a names-level reconcile in every workbook, covering both workbook-scoped and
		/// sheet-scoped names.
		/// </summary>
		internal void RefreshWorkbookSubnodes()
		{
			for (int i = 0; i < Nodes.Count; i++)
			{
				((WorkbookNode)Nodes[i]).RefreshChildNodes();
			}
		}

		/// <summary>
		/// Debug-only check: calls to it are compiled away unless DEBUG is defined. It walks the
		/// child nodes and the workbooks in step, and the cast throws if a child is not a
		/// WorkbookNode. The results are discarded, so the method can only fail by throwing.
		/// </summary>
		[Conditional("DEBUG")]
		internal void VerifyWorkbookNodes()
		{
			int num = 0;
			foreach (TreeNode item in Nodes)
			{
				_ = (WorkbookNode)item;
				_ = yb.Workbooks[num++];
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		private IWorkbooks Workbooks()
		{
			return yb.Workbooks;
		}
	}

	/// <summary>
	/// Node for one workbook. It shows a SheetNode for each sheet that is not VeryHidden, in
	/// workbook order, followed by one workbook-scoped DefinedNamesNode, which the sheet refresh
	/// keeps last.
	/// </summary>
	private class WorkbookNode : ExplorerNode3
	{
		private IWorkbook yc;

		internal WorkbookNode(TreeNavigationForm A_0, IWorkbook A_1)
            : base(A_0)
		{
			LoadWorkbook(A_1);
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override string CreateNodeName()
		{
			return "Workbook";
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override bool IsAddWorksheetVisible()
		{
			return true;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override bool IsAddWorksheetEnabled()
		{
			// Structural edits need a writable workbook without structure protection; see
			// CanModifyStructure.
			return CanModifyStructure(Workbook());
		}

		/// <summary>
		/// Puts a marker in this node's Tag so that RefreshSheetNodes can store the new SheetNode
		/// there. The marker is cleared when ExecuteCommand reports false. AddSheet gets a null
		/// second argument here, whereas InsertWorksheet passes the current sheet.
		/// </summary>
		internal override void AddWorksheet()
		{
			Tag = "AddWorksheet";
			if (!ExecuteCommand(new CommandWorkbook.AddSheet(Workbook(), null)))
			{
				Tag = null;
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override bool CanGroup()
		{
			return true;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override bool CanFilter()
		{
			return !GetWorkbook().IsReadOnly();
		}

		internal override void OnTagCommand(bool A_0, bool A_1)
		{
			// Forwards both flags, together with this node's workbook, to SaveWorkbook on the
			// object that GetWorkbook returns.
			GetWorkbook().SaveWorkbook(Workbook(), A_0, A_1);
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override bool CanCut()
		{
			return true;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override bool CanCopy()
		{
			return !GetWorkbook().IsReadOnly();
		}

		internal override void OnActivated()
		{
			// Hands this node's workbook to CloseWorkbook on the object that GetWorkbook returns.
			GetWorkbook().CloseWorkbook(Workbook());
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override bool IsEditVisible()
		{
			return true;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override bool IsEditEnabled()
		{
			return !GetWorkbook().IsReadOnly();
		}

		internal override bool CanDropNode(ExplorerNode A_0, DragDropEffects A_1)
		{
			// Only sheet nodes may drop here. A copy is accepted from any workbook. A move is
			// accepted only from this workbook and never for the last sheet node, because DropNode
			// targets the last sheet and the sheet would be its own target.
			if (A_0 is SheetNode)
			{
				if (A_1 == DragDropEffects.Copy)
				{
					return true;
				}
				SheetNode sheetNode = (SheetNode)A_0;
				return sheetNode != LastSheetNode() && sheetNode.Sheet().Workbook == yc;
			}
			return false;
		}

		internal override void DropNode(ExplorerNode A_0, DragDropEffects A_1)
		{
			// A drop on the workbook node targets the last sheet node's sheet and passes false as
			// the command's third argument; a drop on a sheet passes true. For a move, Tag holds
			// the dragged node itself, so the refresh reuses it. For a copy, the refresh replaces
			// the "CopySheet" marker with the node it creates.
			if (A_0 is SheetNode)
			{
				SheetNode sheetNode = (SheetNode)A_0;
				ISheet A_ = sheetNode.Sheet();
				ISheet A_2 = LastSheetNode().Sheet();
				if (A_1 == DragDropEffects.Move)
				{
					Tag = sheetNode;
					SheetCommand.MoveSheetCommand A_3 = new SheetCommand.MoveSheetCommand(A_, A_2, false);
					if (!ExecuteCommand(A_3))
					{
						Tag = null;
					}
				}
				else if (A_1 == DragDropEffects.Copy)
				{
					Tag = "CopySheet";
					SheetCommand.CopySheetCommand A_4 = new SheetCommand.CopySheetCommand(A_, A_2, false);
					if (!ExecuteCommand(A_4))
					{
						Tag = null;
					}
				}
			}
		}

		internal override object GetTagValue()
		{
			return yc;
		}

		internal override OptionsPanelBase CreateDragData(PanelRegistry A_0)
		{
			OptionsPanelBase control = A_0.FindByType(typeof(WorkbookOptionsPanel));
			if (control == null)
			{
				control = new WorkbookOptionsPanel(GetWorkbook());
				A_0.Add(control);
			}
			PopulateMenu(control);
			return control;
		}

		internal override void PopulateMenu(OptionsPanelBase A_0)
		{
			((WorkbookOptionsPanel)A_0).SetWorkbook(yc);
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal ISheets Sheets()
		{
			return Workbook().Sheets;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal IWorkbook Workbook()
		{
			return yc;
		}

		/// <summary>
		/// Rebuilds the children. VeryHidden sheets get no node but Hidden ones do, and the names
		/// node is appended after all sheet nodes.
		/// </summary>
		internal void LoadWorkbook(IWorkbook A_0)
		{
			yc = A_0;
			Text = A_0.Name;
			Nodes.Clear();
			for (int i = 0; i < Sheets().Count; i++)
			{
				ISheet sheet = Sheets()[i];
				if (sheet.Visible != SheetVisibility.VeryHidden)
				{
					Nodes.Add(new SheetNode(Owner(), sheet));
				}
			}
			Nodes.Add(new DefinedNamesNode(Owner(), yc));
		}

		/// <summary>
		/// Scans all children and keeps the last SheetNode seen, so the trailing names node is
		/// skipped. Returns null when there are no sheet nodes.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		private SheetNode LastSheetNode()
		{
			SheetNode sheetNode = null;
			for (int i = 0; i < Nodes.Count; i++)
			{
				TreeNode treeNode = Nodes[i];
				if (treeNode is SheetNode)
				{
					sheetNode = (SheetNode)treeNode;
				}
			}
			return sheetNode;
		}

		[System.Runtime.CompilerServices.SpecialName]
		private DefinedNamesNode NamesNode()
		{
			// Looks the child up by the "DefinedNames" key. It returns null if no child carries
			// that key.
			return (DefinedNamesNode)Nodes["DefinedNames"];
		}

		/// <summary>
		/// Same two-pass reconcile as RefreshWorkbookNodes, limited to SheetNode children so the
		/// names node is never removed or matched. A sheet that became VeryHidden counts as gone.
		/// </summary>
		internal void RefreshSheetNodes()
		{
			int num = Nodes.Count;
			while (num-- > 0)
			{
				SheetNode sheetNode = Nodes[num] as SheetNode;
				if (sheetNode != null)
				{
					ISheet sh = sheetNode.Sheet();
					if (!Sheets().Contains(sh) || sh.Visible == SheetVisibility.VeryHidden)
					{
						Nodes.Remove(sheetNode);
					}
				}
			}
			int num2 = 0;
			for (int i = 0; i < Sheets().Count; i++)
			{
				ISheet sheet = Sheets()[i];
				if (sheet.Visible != SheetVisibility.VeryHidden)
				{
					// The as-cast makes a non-sheet child at num2, such as the trailing names
					// node, count as a mismatch. Example: children [S1, Names] and sheets [S1,
					// S2]. S1 matches at 0. At 1, Names is not a SheetNode, so a node for S2 is
					// created and inserted at 1, giving [S1, S2, Names].
					if (((!(num2 < Nodes.Count)) ? null : (Nodes[num2] as SheetNode)) == null || ((SheetNode)Nodes[num2]).Sheet() != sheet)
					{
						SheetNode sheetNode2 = (SheetNode)FindNodeByTag(sheet);
						if (sheetNode2 == null)
						{
							sheetNode2 = new SheetNode(Owner(), sheet);
							// The marker left by AddWorksheet, CopySheet, InsertWorksheet or a
							// copy drop is swapped for the node created here.
							if (Tag != null)
							{
								Tag = sheetNode2;
							}
						}
						else
						{
							Nodes.Remove(sheetNode2);
						}
						Nodes.Insert(num2, sheetNode2);
					}
					else
					{
						((SheetNode)Nodes[num2]).Text = sheet.Name;
					}
					num2++;
				}
			}
			ExecuteTagCommand(false, false);
		}

		internal void RefreshChildNodes()
		{
			// Reconciles the workbook-scoped names first, then each sheet node's own names;
			// non-sheet children are skipped.
			NamesNode().RefreshNameNodes();
			for (int i = 0; i < Nodes.Count; i++)
			{
				SheetNode sheetNode = Nodes[i] as SheetNode;
				if (sheetNode != null)
				{
					sheetNode.RefreshNames();
				}
			}
		}

		[Conditional("DEBUG")]
		internal void VerifySheetNodes()
		{
			int num = 0;
			foreach (TreeNode node in Nodes)
			{
				if (node is SheetNode)
				{
					_ = (SheetNode)node;
					ISheet sheet = Sheets()[num++];
					while (sheet.Visible == SheetVisibility.VeryHidden)
					{
						sheet = Sheets()[num++];
					}
				}
			}
		}
	}

	/// <summary>
	/// Node for one sheet. Its actions set Parent.Tag rather than its own Tag, because the parent
	/// WorkbookNode's RefreshSheetNodes is what reads the marker.
	/// </summary>
	private class SheetNode : ExplorerNode3
	{
		private ISheet yd;

		internal SheetNode(TreeNavigationForm A_0, ISheet A_1)
            : base(A_0)
		{
			LoadSheet(A_1);
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override string CreateNodeName()
		{
			return "Sheet";
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override bool CanPaste()
		{
			return true;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override bool CanDelete()
		{
			return CanModifyStructure(ParentWorkbook());
		}

		internal override void OnDeactivated()
		{
			// Executes a DeleteSheetCommand for this sheet. The result is not checked and no Tag
			// is set.
			ExecuteCommand(new SheetCommand.DeleteSheetCommand(yd));
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override bool IsCopySheetVisible()
		{
			return true;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override bool IsCopySheetEnabled()
		{
			return CanModifyStructure(ParentWorkbook());
		}

		internal override void CopySheet()
		{
			Parent.Tag = "CopySheet";
			// Copies the sheet with itself as both the source and the target, passing false as the
			// third argument.
			SheetCommand.CopySheetCommand A_0 = new SheetCommand.CopySheetCommand(yd, yd, false);
			if (!ExecuteCommand(A_0))
			{
				Parent.Tag = null;
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override bool IsInsertWorksheetVisible()
		{
			return true;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override bool IsInsertWorksheetEnabled()
		{
			return CanModifyStructure(ParentWorkbook());
		}

		internal override void InsertWorksheet()
		{
			Parent.Tag = "InsertWorksheet";
			if (!ExecuteCommand(new CommandWorkbook.AddSheet(ParentWorkbook(), Sheet())))
			{
				Parent.Tag = null;
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override bool IsHideSheetVisible()
		{
			return true;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override bool IsHideSheetEnabled()
		{
			return CanModifyStructure(ParentWorkbook());
		}

		internal override void HideSheet()
		{
			// Sets the sheet to VeryHidden. RefreshSheetNodes treats that state as removal, so the
			// node leaves the tree on the next refresh.
			ExecuteCommand(new SheetCommand.SetVisibilityCommand(yd, SheetVisibility.VeryHidden));
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override bool CanRefresh()
		{
			return true;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override bool CanSort()
		{
			return CanModifyStructure(ParentWorkbook());
		}

		/// <summary>
		/// Executes a rename of this sheet to the given text and returns whether the command ran.
		/// Null or empty text returns false without a command.
		/// </summary>
		internal override bool MatchesName(string A_0)
		{
			if (A_0 == null || A_0.Length == 0)
			{
				return false;
			}
			return ExecuteCommand(new SheetCommand.RenameSheetCommand(yd, A_0));
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override bool IsEditVisible()
		{
			return true;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override bool IsEditEnabled()
		{
			return !GetWorkbook().IsReadOnly();
		}

		/// <summary>
		/// A copy is always allowed. Any other effect needs more than one sheet in the Visible
		/// state, and Hidden or VeryHidden sheets are not counted. Example: three sheets with one
		/// Hidden gives a count of 2, so a move drag is allowed.
		/// </summary>
		internal override bool AllowsDragEffect(DragDropEffects A_0)
		{
			if (A_0 != DragDropEffects.Copy)
			{
				return HasMultipleVisibleSheets();
			}
			return true;
		}

		internal override bool CanDropNode(ExplorerNode A_0, DragDropEffects A_1)
		{
			// A node cannot drop on itself. Copies are accepted across workbooks; moves only
			// between sheets of the same workbook.
			if (A_0 is SheetNode)
			{
				SheetNode sheetNode = (SheetNode)A_0;
				if (sheetNode != this)
				{
					if (A_1 == DragDropEffects.Copy)
					{
						return true;
					}
					return sheetNode.ParentWorkbook() == ParentWorkbook();
				}
			}
			return false;
		}

		internal override void DropNode(ExplorerNode A_0, DragDropEffects A_1)
		{
			// Targets this node's sheet and passes true as the third argument. Tag is set on the
			// parent workbook node: the dragged node for a move, so it is reused, or the
			// "CopySheet" marker for a copy.
			if (A_0 is SheetNode)
			{
				SheetNode sheetNode = (SheetNode)A_0;
				ISheet A_2 = sheetNode.Sheet();
				if (A_1 == DragDropEffects.Move)
				{
					Parent.Tag = sheetNode;
					SheetCommand.MoveSheetCommand A_3 = new SheetCommand.MoveSheetCommand(A_2, yd, true);
					if (!ExecuteCommand(A_3))
					{
						Parent.Tag = null;
					}
				}
				else if (A_1 == DragDropEffects.Copy)
				{
					Parent.Tag = "CopySheet";
					SheetCommand.CopySheetCommand A_4 = new SheetCommand.CopySheetCommand(A_2, yd, true);
					if (!ExecuteCommand(A_4))
					{
						Parent.Tag = null;
					}
				}
			}
		}

		internal override object GetTagValue()
		{
			return yd;
		}

		/// <summary>
		/// Worksheets open the WorksheetOptionsPanel; any other sheet type falls back to the generic
		/// ChartSheetOptionsPanel.
		/// </summary>
		internal override OptionsPanelBase CreateDragData(PanelRegistry A_0)
		{
			OptionsPanelBase control;
			if (Worksheet() != null)
			{
				control = A_0.FindByType(typeof(WorksheetOptionsPanel));
				if (control == null)
				{
					control = new WorksheetOptionsPanel(GetWorkbook());
					A_0.Add(control);
				}
				PopulateMenu(control);
				return control;
			}
			OptionsPanelBase sheetControl = A_0.FindByType(typeof(ChartSheetOptionsPanel));
			if (sheetControl == null)
			{
				sheetControl = new ChartSheetOptionsPanel(GetWorkbook());
				A_0.Add(sheetControl);
			}
			PopulateMenu(sheetControl);
			return sheetControl;
		}

		internal override void PopulateMenu(OptionsPanelBase A_0)
		{
			// Chooses the setter by panel type. A WorksheetOptionsPanel gets the worksheet; any
			// other panel is cast to ChartSheetOptionsPanel and gets the sheet.
			if (A_0 is WorksheetOptionsPanel)
			{
				((WorksheetOptionsPanel)A_0).SetWorksheet(Worksheet());
			}
			else
			{
				((ChartSheetOptionsPanel)A_0).SetSheet(Sheet());
			}
		}

		/// <summary>
		/// Child nodes exist only when the sheet is an IWorksheet. RefreshNames checks the same
		/// condition before it looks for the names node.
		/// </summary>
		internal void LoadSheet(ISheet A_0)
		{
			yd = A_0;
			Text = A_0.Name;
			Nodes.Clear();
			IWorksheet worksheet = Worksheet();
			if (worksheet != null)
			{
				Nodes.Add(new DefinedNamesNode(Owner(), worksheet));
				Nodes.Add(new OutlineNode(Owner(), worksheet));
				Nodes.Add(new PageSetupNode(Owner(), worksheet));
			}
		}

		internal void RefreshNames()
		{
			if (Worksheet() != null)
			{
				NamesNode().RefreshNameNodes();
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal ISheet Sheet()
		{
			return yd;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal IWorksheet Worksheet()
		{
			return Sheet() as IWorksheet;
		}

		[System.Runtime.CompilerServices.SpecialName]
		private IWorkbook ParentWorkbook()
		{
			return yd.Workbook;
		}

		/// <summary>
		/// Gates move drags through AllowsDragEffect.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		private bool HasMultipleVisibleSheets()
		{
			return VisibleSheetCount() > 1;
		}

		[System.Runtime.CompilerServices.SpecialName]
		private DefinedNamesNode NamesNode()
		{
			return (DefinedNamesNode)Nodes["DefinedNames"];
		}

		[System.Runtime.CompilerServices.SpecialName]
		private int VisibleSheetCount()
		{
			int num = 0;
			ISheets sheets = ParentWorkbook().Sheets;
			for (int i = 0; i < sheets.Count; i++)
			{
				if (sheets[i].Visible == SheetVisibility.Visible)
				{
					num++;
				}
			}
			return num;
		}
	}

	/// <summary>
	/// Lists the visible names of one INames collection, scoped to a workbook or a worksheet
	/// depending on which constructor ran. Exactly one of yg and yh is set, and IsWorksheetScoped
	/// tests yh.
	/// </summary>
	private class DefinedNamesNode : ExplorerNode3
	{
		/// <summary>
		/// The names collection shown; each constructor takes it from its scope's Names.
		/// </summary>
		private INames yf;

		private IWorkbook yg;

		private IWorksheet yh;

		internal DefinedNamesNode(TreeNavigationForm A_0, IWorkbook A_1)
            : base(A_0)
		{
			yg = A_1;
			LoadNames(A_1.Names);
		}

		internal DefinedNamesNode(TreeNavigationForm A_0, IWorksheet A_1)
            : base(A_0)
		{
			yh = A_1;
			LoadNames(A_1.Names);
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override string CreateNodeName()
		{
			return "DefinedNames";
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override bool IsAddNameVisible()
		{
			return true;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override bool IsAddNameEnabled()
		{
			return CanAddName();
		}

		internal override void AddName()
		{
			// The work runs between Undo and Redo, with Redo in a finally block so it runs even if
			// the command throws.
			Undo();
			try
			{
				// The range for the new name is, in order: the validator's active cell, else the
				// top-left cell of the scoped worksheet, else the top-left cell of the workbook's
				// first worksheet. It stays null if that worksheet is null.
				IRange range = GetValidator().GetActiveCell();
				if (range == null)
				{
					if (IsWorksheetScoped())
					{
						range = Worksheet().Cells[0, 0];
					}
					else
					{
						IWorksheet worksheet = GetWorkbook2().Worksheets[0];
						if (worksheet != null)
						{
							range = worksheet.Cells[0, 0];
						}
					}
				}
				// Marker set just before the command so that RefreshNameNodes can replace it with
				// the new name node. It is cleared when the command does not run.
				Tag = "AddDefinedName";
				WorksheetNameCommands.AddNameCommand A_ = new WorksheetNameCommands.AddNameCommand(GetWorkbook2(), yf, range);
				if (!ExecuteCommand(A_))
				{
					Tag = null;
				}
			}
			finally
			{
				Redo();
			}
		}

		internal override object GetTagValue()
		{
			return yf;
		}

		internal override OptionsPanelBase CreateDragData(PanelRegistry A_0)
		{
			OptionsPanelBase control = A_0.FindByType(typeof(DefinedNamesPanel));
			if (control == null)
			{
				control = new DefinedNamesPanel(GetWorkbook());
				A_0.Add(control);
			}
			PopulateMenu(control);
			return control;
		}

		internal override void PopulateMenu(OptionsPanelBase A_0)
		{
			((DefinedNamesPanel)A_0).SetDefinedNames(yf);
		}

		internal void LoadNames(INames A_0)
		{
			yf = A_0;
			Text = "Defined Names";
			Nodes.Clear();
			for (int i = 0; i < yf.Count; i++)
			{
				IName name = yf[i];
				if (name.Visible)
				{
					Nodes.Add(new DefinedNameNode(Owner(), name));
				}
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal bool CanAddName()
		{
			if (GetWorkbook().IsReadOnly())
			{
				return false;
			}
			IWorksheet worksheet = (!IsWorksheetScoped()) ? yg.ActiveWorksheet : yh;
			if (worksheet != null)
			{
				return !worksheet.ProtectContents;
			}
			return false;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsWorksheetScoped()
		{
			return Worksheet() != null;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal IWorkbook GetWorkbook2()
		{
			if (!IsWorksheetScoped())
			{
				return yg;
			}
			return Worksheet().Workbook;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal IWorksheet Worksheet()
		{
			return yh;
		}

		/// <summary>
		/// Two-pass reconcile like the sheet refresh, except that invisible names count as removed
		/// and every kept node is reloaded with LoadName, so renamed names update their text.
		/// </summary>
		internal void RefreshNameNodes()
		{
			int num = Nodes.Count;
			while (num-- > 0)
			{
				DefinedNameNode nameNode = (DefinedNameNode)Nodes[num];
				IName name = nameNode.Name();
				if (!yf.Contains(name) || !name.Visible)
				{
					Nodes.Remove(nameNode);
				}
			}
			int num2 = 0;
			// Becomes true only when a node is created while Tag is set, and is passed as
			// ExecuteTagCommand's second argument. The other refreshes pass false there.
			bool A_ = false;
			for (int i = 0; i < yf.Count; i++)
			{
				IName name2 = yf[i];
				if (!name2.Visible)
				{
					continue;
				}
				DefinedNameNode nameNode2 = num2 < Nodes.Count ? (DefinedNameNode)Nodes[num2] : null;
				if (nameNode2 == null || nameNode2.Name() != name2)
				{
					nameNode2 = (DefinedNameNode)FindNodeByTag(name2);
					if (nameNode2 == null)
					{
						nameNode2 = new DefinedNameNode(Owner(), name2);
						if (Tag != null)
						{
							Tag = nameNode2;
							A_ = true;
						}
					}
					else
					{
						// The reused node is reloaded before it is moved so that its text matches
						// the name.
						nameNode2.LoadName(name2);
						Nodes.Remove(nameNode2);
					}
					Nodes.Insert(num2, nameNode2);
				}
				else
				{
					nameNode2.LoadName(name2);
				}
				num2++;
			}
			ExecuteTagCommand(false, A_);
		}

		[Conditional("DEBUG")]
		internal void VerifyNames()
		{
			int index = 0;
			foreach (TreeNode item in Nodes)
			{
				_ = (DefinedNameNode)item;
				IName name = yf[index++];
				while (!name.Visible)
				{
					name = yf[index++];
				}
			}
		}
	}

	/// <summary>
	/// Leaf node for one name. It expects its parent to be a DefinedNamesNode, whose scope decides
	/// which workbook its commands use.
	/// </summary>
	private class DefinedNameNode : ExplorerNode3
	{
		private IName yj;

		internal DefinedNameNode(TreeNavigationForm A_0, IName A_1)
            : base(A_0)
		{
			LoadName(A_1);
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override string CreateNodeName()
		{
			return "DefinedName";
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override bool CanPaste()
		{
			return true;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override bool CanDelete()
		{
			return ParentNamesNode().CanAddName();
		}

		internal override void OnDeactivated()
		{
			// Executes a DeleteNameCommand against the workbook resolved through the parent's
			// scope.
			ExecuteCommand(new WorksheetNameCommands.DeleteNameCommand(GetWorkbook3(), yj));
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override bool CanRefresh()
		{
			return true;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override bool CanSort()
		{
			return ParentNamesNode().CanAddName();
		}

		/// <summary>
		/// Renames the name to the given text. Unlike the sheet rename, it first puts this node in
		/// the parent's Tag so the parent's refresh reuses it, and it clears that Tag if the
		/// command does not run. Null or empty text returns false.
		/// </summary>
		internal override bool MatchesName(string A_0)
		{
			if (A_0 == null || A_0.Length == 0)
			{
				return false;
			}
			Parent.Tag = this;
			WorksheetNameCommands.RenameNameCommand A_2 = new WorksheetNameCommands.RenameNameCommand(GetWorkbook3(), yj, A_0);
			bool result = ExecuteCommand(A_2);
			if (!result)
			{
				Parent.Tag = null;
			}
			return result;
		}

		internal override object GetTagValue()
		{
			return yj;
		}

		internal override OptionsPanelBase CreateDragData(PanelRegistry A_0)
		{
			OptionsPanelBase control = A_0.FindByType(typeof(DefinedNameEditorPanel));
			if (control == null)
			{
				control = new DefinedNameEditorPanel(GetWorkbook());
				A_0.Add(control);
			}
			PopulateMenu(control);
			return control;
		}

		internal override void PopulateMenu(OptionsPanelBase A_0)
		{
			((DefinedNameEditorPanel)A_0).SetDefinedName(yj);
		}

		/// <summary>
		/// Also called by RefreshNameNodes to update the text on kept nodes. The node is always
		/// left without children.
		/// </summary>
		internal void LoadName(IName A_0)
		{
			yj = A_0;
			Text = A_0.Name;
			Nodes.Clear();
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal new IName Name()
		{
			return yj;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal IWorkbook GetWorkbook3()
		{
			return ParentNamesNode().GetWorkbook2();
		}

		[System.Runtime.CompilerServices.SpecialName]
		private DefinedNamesNode ParentNamesNode()
		{
			return (DefinedNamesNode)Parent;
		}
	}

	/// <summary>
	/// Leaf node for a worksheet's outline. Its tag value is the worksheet's Outline, while its
	/// panel is given the worksheet itself.
	/// </summary>
	private class OutlineNode : ExplorerNode3
	{
		private IWorksheet yk;

		internal OutlineNode(TreeNavigationForm A_0, IWorksheet A_1)
            : base(A_0)
		{
			LoadOutline(A_1);
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override string CreateNodeName()
		{
			return "Outline";
		}

		internal override object GetTagValue()
		{
			return yk.Outline;
		}

		internal override OptionsPanelBase CreateDragData(PanelRegistry A_0)
		{
			OptionsPanelBase control = A_0.FindByType(typeof(OutlinePanel));
			if (control == null)
			{
				control = new OutlinePanel(GetWorkbook());
				A_0.Add(control);
			}
			PopulateMenu(control);
			return control;
		}

		internal override void PopulateMenu(OptionsPanelBase A_0)
		{
			((OutlinePanel)A_0).SetWorksheet(yk);
		}

		internal void LoadOutline(IWorksheet A_0)
		{
			yk = A_0;
			Text = "Outline";
			Nodes.Clear();
		}
	}

	/// <summary>
	/// Groups four page setup leaves in a fixed order: margins, header, footer, sheet. This node
	/// and all four leaves report the worksheet's PageSetup as their tag value.
	/// </summary>
	private class PageSetupNode : ExplorerNode3
	{
		private IWorksheet yl;

		internal PageSetupNode(TreeNavigationForm A_0, IWorksheet A_1)
            : base(A_0)
		{
			LoadPageSetup(A_1);
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override string CreateNodeName()
		{
			return "PageSetup";
		}

		internal override object GetTagValue()
		{
			return yl.PageSetup;
		}

		internal override OptionsPanelBase CreateDragData(PanelRegistry A_0)
		{
			OptionsPanelBase control = A_0.FindByType(typeof(PageSetupPanel));
			if (control == null)
			{
				control = new PageSetupPanel(GetWorkbook());
				A_0.Add(control);
			}
			PopulateMenu(control);
			return control;
		}

		internal override void PopulateMenu(OptionsPanelBase A_0)
		{
			((PageSetupPanel)A_0).SetPrintable(yl);
		}

		internal void LoadPageSetup(IWorksheet A_0)
		{
			yl = A_0;
			Text = "Page Setup";
			Nodes.Clear();
			Nodes.Add(new PageSetupMarginsNode(Owner(), A_0));
			Nodes.Add(new PageSetupHeaderNode(Owner(), A_0));
			Nodes.Add(new PageSetupFooterNode(Owner(), A_0));
			Nodes.Add(new PageSetupSheetNode(Owner(), A_0));
		}
	}

	/// <summary>
	/// Leaf that opens the margins panel for its worksheet.
	/// </summary>
	private class PageSetupMarginsNode : ExplorerNode3
	{
		private IWorksheet ym;

		internal PageSetupMarginsNode(TreeNavigationForm A_0, IWorksheet A_1)
            : base(A_0)
		{
			LoadMargins(A_1);
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override string CreateNodeName()
		{
			return "PageSetupMargins";
		}

		internal override object GetTagValue()
		{
			return ym.PageSetup;
		}

		internal override OptionsPanelBase CreateDragData(PanelRegistry A_0)
		{
			OptionsPanelBase control = A_0.FindByType(typeof(PageSetupMarginsPanel));
			if (control == null)
			{
				control = new PageSetupMarginsPanel(GetWorkbook());
				A_0.Add(control);
			}
			PopulateMenu(control);
			return control;
		}

		internal override void PopulateMenu(OptionsPanelBase A_0)
		{
			((PageSetupMarginsPanel)A_0).SetPrintable(ym);
		}

		internal void LoadMargins(IWorksheet A_0)
		{
			ym = A_0;
			Text = "Margins";
			Nodes.Clear();
		}
	}

	/// <summary>
	/// Leaf that opens the header panel for its worksheet.
	/// </summary>
	private class PageSetupHeaderNode : ExplorerNode3
	{
		private IWorksheet yn;

		internal PageSetupHeaderNode(TreeNavigationForm A_0, IWorksheet A_1)
            : base(A_0)
		{
			LoadHeader(A_1);
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override string CreateNodeName()
		{
			return "PageSetupHeader";
		}

		internal override object GetTagValue()
		{
			return yn.PageSetup;
		}

		internal override OptionsPanelBase CreateDragData(PanelRegistry A_0)
		{
			OptionsPanelBase control = A_0.FindByType(typeof(PanelPageSetupHeader));
			if (control == null)
			{
				control = new PanelPageSetupHeader(GetWorkbook());
				A_0.Add(control);
			}
			PopulateMenu(control);
			return control;
		}

		internal override void PopulateMenu(OptionsPanelBase A_0)
		{
			((PanelPageSetupHeader)A_0).SetPrintable(yn);
		}

		internal void LoadHeader(IWorksheet A_0)
		{
			yn = A_0;
			Text = "Header";
			Nodes.Clear();
		}
	}

	/// <summary>
	/// Leaf that opens the footer panel for its worksheet.
	/// </summary>
	private class PageSetupFooterNode : ExplorerNode3
	{
		private IWorksheet yo;

		internal PageSetupFooterNode(TreeNavigationForm A_0, IWorksheet A_1)
            : base(A_0)
		{
			LoadFooter(A_1);
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override string CreateNodeName()
		{
			return "PageSetupFooter";
		}

		internal override object GetTagValue()
		{
			return yo.PageSetup;
		}

		internal override OptionsPanelBase CreateDragData(PanelRegistry A_0)
		{
			OptionsPanelBase control = A_0.FindByType(typeof(PageSetupFooterPanel));
			if (control == null)
			{
				control = new PageSetupFooterPanel(GetWorkbook());
				A_0.Add(control);
			}
			PopulateMenu(control);
			return control;
		}

		internal override void PopulateMenu(OptionsPanelBase A_0)
		{
			((PageSetupFooterPanel)A_0).SetPrintable(yo);
		}

		internal void LoadFooter(IWorksheet A_0)
		{
			yo = A_0;
			Text = "Footer";
			Nodes.Clear();
		}
	}

	/// <summary>
	/// Leaf that opens the sheet-level page setup panel for its worksheet.
	/// </summary>
	private class PageSetupSheetNode : ExplorerNode3
	{
		private IWorksheet yp;

		internal PageSetupSheetNode(TreeNavigationForm A_0, IWorksheet A_1)
            : base(A_0)
		{
			LoadSheetPageSetup(A_1);
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override string CreateNodeName()
		{
			return "PageSetupSheet";
		}

		internal override object GetTagValue()
		{
			return yp.PageSetup;
		}

		internal override OptionsPanelBase CreateDragData(PanelRegistry A_0)
		{
			OptionsPanelBase control = A_0.FindByType(typeof(PageSetupPanel2));
			if (control == null)
			{
				control = new PageSetupPanel2(GetWorkbook());
				A_0.Add(control);
			}
			PopulateMenu(control);
			return control;
		}

		internal override void PopulateMenu(OptionsPanelBase A_0)
		{
			((PageSetupPanel2)A_0).SetPrintable(yp);
		}

		internal void LoadSheetPageSetup(IWorksheet A_0)
		{
			yp = A_0;
			Text = "Sheet";
			Nodes.Clear();
		}
	}

	/// <summary>
	/// Child nodes pass Owner() here, so a subtree shares its root's form.
	/// </summary>
	internal ExplorerNode3(TreeNavigationForm A_0)
        : base(A_0)
	{
	}

	/// <summary>
	/// Each Visible/Enabled pair defaults to false. Subclasses override both, usually setting
	/// Visible to true and Enabled to a read-only or protection check.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal virtual bool IsAddWorkbookVisible()
	{
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal virtual bool IsAddWorkbookEnabled()
	{
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal virtual bool IsOpenWorkbookVisible()
	{
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal virtual bool IsOpenWorkbookEnabled()
	{
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal virtual bool IsAddWorksheetVisible()
	{
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal virtual bool IsAddWorksheetEnabled()
	{
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal virtual bool IsInsertWorksheetVisible()
	{
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal virtual bool IsInsertWorksheetEnabled()
	{
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal virtual bool IsCopySheetVisible()
	{
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal virtual bool IsCopySheetEnabled()
	{
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal virtual bool IsHideSheetVisible()
	{
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal virtual bool IsHideSheetEnabled()
	{
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal virtual bool IsAddNameVisible()
	{
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal virtual bool IsAddNameEnabled()
	{
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal virtual bool IsEditVisible()
	{
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal virtual bool IsEditEnabled()
	{
		return false;
	}

	/// <summary>
	/// Actions default to no-ops, so invoking an action on a node that does not offer it does
	/// nothing.
	/// </summary>
	internal virtual void AddWorkbook()
	{
	}

	internal virtual void OpenWorkbooks()
	{
	}

	internal virtual void AddWorksheet()
	{
	}

	internal virtual void InsertWorksheet()
	{
	}

	internal virtual void CopySheet()
	{
	}

	internal virtual void HideSheet()
	{
	}

	internal virtual void AddName()
	{
	}

	/// <summary>
	/// True only when the workbook from GetWorkbook is not read-only and the given workbook has no
	/// structure protection. The read-only test uses the base accessor, while the protection test
	/// uses the argument, so a sheet node passes its own parent workbook.
	/// </summary>
	protected bool CanModifyStructure(IWorkbook A_0)
	{
		if (!GetWorkbook().IsReadOnly())
		{
			return !A_0.ProtectStructure;
		}
		return false;
	}
}
