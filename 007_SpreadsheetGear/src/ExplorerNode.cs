/*
 * Defines the base tree node for a workbook explorer tree, holding the owning explorer and giving
 * every node a default of "no capabilities" that subclasses override to opt in. Accessors reach
 * the active validator through a chain: explorer, then document, then command manager, then
 * validator. Command execution, undo and redo go through that same chain.
 */
using System.Windows.Forms;
using SpreadsheetGear.Windows.Forms;
using SpreadsheetGear;

#region abstract class ExplorerNode : TreeNode
internal abstract class ExplorerNode : TreeNode
{
	#region Private Fields
	private ExplorerBase explorer;
	#endregion

	#region Constructor
	internal ExplorerNode(ExplorerBase explorer)
	{
		// BuildDisplayName runs here, before explorer is assigned, so an override that calls
		// GetContext gets null.
		this.Text = this.Name = BuildDisplayName();
		this.explorer = explorer;
	}
	#endregion

	#region Virtual Members
	/// <summary>
	/// Counts only the children already present in Nodes.
	/// </summary>
	internal virtual bool HasChildren() { return this.Nodes.Count > 0; }
	internal virtual bool IsNodeExpanded() { return this.IsExpanded; }
	internal virtual bool CanCut() { return false; }
	internal virtual bool CanCopy() { return false; }
	internal virtual bool CanPaste() { return false; }
	internal virtual bool CanDelete() { return false; }
	internal virtual bool CanRename() { return false; }
	internal virtual bool CanMove() { return false; }
	internal virtual bool CanInsertRows() { return false; }
	internal virtual bool CanInsertColumns() { return false; }
	internal virtual bool CanClear() { return false; }
	internal virtual bool CanMerge() { return false; }
	internal virtual bool CanFilter() { return false; }
	internal virtual bool CanSort() { return false; }
	internal virtual bool CanAcceptDrop(DragDropEffects effects) { return false; }
	internal virtual bool CanDropNode(ExplorerNode node, DragDropEffects effects) { return false; }
	internal virtual void DropNode(ExplorerNode node, DragDropEffects effects) { }
	internal virtual void OnActivate() { }
	internal virtual void OnRefresh() { }
	internal virtual void OnOpen() { }
	internal virtual void OnClose() { }
	internal virtual bool TryRename(string newName) { return false; }
	internal virtual void ApplyState(bool first, bool second) { }
	internal void CommitPendingEdit(bool first, bool second)
	{
		// A non-null Tag marks a pending edit. Clearing it after submission means a second call
		// does nothing.
		if (this.Tag != null)
		{
			this.GetContext().ᜀ(EditCommandFactory.ᜀ(this.Tag, null, first, second, true, false));
			this.Tag = null;
		}
	}
	internal ExplorerNode FindDescendant(object key)
	{
		// Searches direct children in order and returns the first match. Deeper matches depend on
		// a child's FindByKey override, because the base version checks only the node itself. A
		// child that is not an ExplorerNode makes the cast throw.
		for (int index = 0; index < this.Nodes.Count; index++)
		{
			ExplorerNode found = ((ExplorerNode)this.Nodes[index]).FindByKey(key);
			if (found != null)
				return found;
		}
		return null;
	}
	/// <summary>
	/// Uses reference equality, so a boxed value equal to the key does not match. Since the base
	/// GetKey returns null, FindByKey(null) matches any node that keeps that default.
	/// </summary>
	internal virtual ExplorerNode FindByKey(object key) { if (key == this.GetKey()) return this; else return null; }
	internal virtual ExplorerNode GetSourceNode() { return null; }
	internal virtual object GetKey() { return null; }
	internal virtual OptionsPanelBase CreateEditor(PanelRegistry registry) { return null; }
	internal virtual void ApplyEditor(OptionsPanelBase editor) { }
	#endregion

	#region Internal Properties
	internal abstract string BuildDisplayName();
	/// <summary>
	/// Each accessor below re-walks the chain on every call, so it always reflects the currently
	/// active validator.
	/// </summary>
	internal ExplorerBase GetContext() { return this.explorer; }
	internal PanelContext GetDocument() { return this.GetContext().dkc(); }
	internal SpreadsheetGear.Commands.CommandManager GetCommandManager() { return this.GetDocument().ᜌ(); }
	internal Validator GetValidator() { return this.GetCommandManager().ActiveValidator; }
	internal IRange GetSelectedRange() { return this.GetValidator().ᜊ(); }
	internal bool IsValidationActive() { return this.GetValidator().ᜯ(); }
	internal bool IsLocked() { return this.GetValidator().bzl(); }
	internal IRange GetValidationRange() { return this.GetValidator().bzm(); }
	#endregion

	#region Internal Methods
	internal bool ExecuteCommand(SpreadsheetGear.Commands.Command command) { return this.GetCommandManager().Execute(command); }

	#region Undo()
	internal void Undo()
	{
		this.GetDocument().ᜰ();
	}
	#endregion

	#region Redo()
	internal void Redo()
	{
		this.GetDocument().ᜱ();
	}
	#endregion
	#endregion
}
#endregion
