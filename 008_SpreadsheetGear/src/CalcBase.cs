/// <summary>
/// A node of the dependency tree (the workbook set, its workbooks and their sheets) as the
/// calculation engine names it: its three chains, in the order of their levels, and the child
/// nodes or chains below it. The tree itself is LayoutNode.
/// </summary>
internal class CalcBase : LayoutNode
{
	internal CalcBase(CalcEngine book, CalcBase owner, CalcMode mode) : base(book, owner, mode)
	{
	}

	protected CalcBase()
	{
	}

	internal CellChain PrimarySequence
	{
		get { return Primary; }
	}

	internal CellChain SecondarySequence
	{
		get { return Lower; }
	}

	internal CellChain FinalSequence
	{
		get { return Upper; }
	}

	internal CellChain Inputs
	{
		get { return Primary; }
	}

	internal CellChain Outputs
	{
		get { return Lower; }
	}

	internal CellChain Volatiles
	{
		get { return Upper; }
	}

	internal int ChildCount()
	{
		return GetCount();
	}

	internal int GetChildCount()
	{
		return GetCount();
	}

	/// <summary>The child nodes, or null when the node holds chains instead.</summary>
	internal CalcBase[] Children()
	{
		return (CalcBase[])base.GetChildren();
	}

	internal new CalcBase[] GetChildren()
	{
		return (CalcBase[])base.GetChildren();
	}

	internal CellChain[] ChildSequences()
	{
		return GetEntries();
	}

	internal CellChain[] GetSequences()
	{
		return GetEntries();
	}

	/// <summary>A node is dirty while something in it or below it waits to be calculated.</summary>
	internal bool IsDirty()
	{
		return IsEnabled();
	}

	internal void MarkCalculated()
	{
		Disable();
	}

	internal virtual void ResetState()
	{
		Reset();
	}

	/// <summary>Sets the chains below the node (no child nodes), as SetEntries does.</summary>
	internal void Schedule(CellChain[] chains, int count)
	{
		SetEntries(chains, count);
	}

	internal void ᜀ(CellChain[] chains, int count)
	{
		SetEntries(chains, count);
	}
}
