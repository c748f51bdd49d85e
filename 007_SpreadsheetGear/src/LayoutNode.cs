/// <summary>
/// Represents one node of a tree whose inner nodes hold a LayoutNode child array and whose leaf
/// nodes hold CellChain entries, with every node owning three chains of its own (Primary, Lower and
/// Upper) plus a Parent link. Downward operations such as Traverse, Reset, Flush and FinishSlots
/// recurse into children or entries first and then act on the node's own three chains. Upward
/// operations such as TraverseUp, SetSlotFlags, MarkAncestorsEnabled and ClearSlots follow Parent
/// links until Parent is null. A node acts as inner whenever its children array is non-null, and
/// children and entries share one count.
/// </summary>
[System.Reflection.DefaultMember("Item")]
internal class LayoutNode : ObjectBase
{
	/// <summary>Which of a node's three chains a chain is.</summary>
	internal enum Kind
	{
		Main,
		Low,
		High
	}

	/// <summary>
	/// Any Kind value other than Low or High, including Main, yields Primary.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal CellChain GetSlot(Kind A_0)
	{
		if (A_0 == Kind.Low)
		{
			return this.Lower;
		}
		if (A_0 == Kind.High)
		{
			return this.Upper;
		}
		return this.Primary;
	}

	/// <summary>
	/// The chains get modes A_2, A_2 + 1 and A_2 + 2 for Main, Low and High; for example, an A_2 of
	/// 3 gives Lower 4 and Upper 5, so Upper is built with the highest mode.
	/// </summary>
	internal LayoutNode(CalcEngine A_0, LayoutNode A_1, CalcMode A_2)
	{
		this.Parent = A_1;
		this.Primary = new CellChain(A_0, this, A_2, Kind.Main, 0);
		this.Upper = new CellChain(A_0, this, A_2 + 2, Kind.High, 0);
		this.Lower = new CellChain(A_0, this, A_2 + 1, Kind.Low, 0);
		this.enabled = true;
	}

	protected LayoutNode()
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int GetCount()
	{
		return this.count;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsEnabled()
	{
		return this.enabled;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal CellChain[] GetEntries()
	{
		return this.entries;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal LayoutNode[] GetChildren()
	{
		return this.children;
	}

	[System.Diagnostics.Conditional("DEBUG")]
	internal void CheckIntegrity()
	{
		int num = this.GetCount();
		if (this.GetChildren() != null)
		{
			for (int i = 0; i < num; i++)
			{
			}
		}
		else
		{
			CellChain[] array = this.GetEntries();
			for (int i = 0; i < num; i++)
			{
				CellChain cell = array[i];
			}
		}
	}

	/// <summary>
	/// Visits the subtree depth first: children or entries in index order up to count, then this
	/// node's Primary, Lower and Upper, so a node's own chains come after everything below it. When
	/// children is null, entries must hold at least count items.
	/// </summary>
	internal void Traverse(BondFunctions.NodeVisitor A_0)
	{
		int num = this.GetCount();
		LayoutNode[] array = this.GetChildren();
		if (array != null)
		{
			for (int i = 0; i < num; i++)
			{
				array[i].Traverse(A_0);
			}
		}
		else
		{
			CellChain[] array2 = this.GetEntries();
			for (int i = 0; i < num; i++)
			{
				array2[i].Traverse(A_0);
			}
		}
		this.Primary.Traverse(A_0);
		this.Lower.Traverse(A_0);
		this.Upper.Traverse(A_0);
	}

	/// <summary>
	/// Visits only this node's three chains and those of each ancestor, in order from this node up
	/// to the root.
	/// </summary>
	internal void TraverseUp(BondFunctions.NodeVisitor A_0)
	{
		this.Primary.Traverse(A_0);
		this.Lower.Traverse(A_0);
		this.Upper.Traverse(A_0);
		if (this.Parent != null)
		{
			this.Parent.TraverseUp(A_0);
		}
	}

	internal void Reset()
	{
		int num = this.GetCount();
		LayoutNode[] array = this.GetChildren();
		if (array != null)
		{
			for (int i = 0; i < num; i++)
			{
				array[i].Reset();
			}
		}
		else
		{
			CellChain[] array2 = this.GetEntries();
			for (int i = 0; i < num; i++)
			{
				array2[i].Reset();
			}
		}
		this.Primary.Reset();
		this.Lower.Reset();
		this.Upper.Reset();
	}

	internal void Flush()
	{
		int num = this.GetCount();
		LayoutNode[] array = this.GetChildren();
		if (array != null)
		{
			for (int i = 0; i < num; i++)
			{
				array[i].Flush();
			}
		}
		else
		{
			CellChain[] array2 = this.GetEntries();
			for (int i = 0; i < num; i++)
			{
				array2[i].Flush();
			}
		}
		this.Primary.Flush();
		this.Lower.Flush();
		this.Upper.Flush();
	}

	internal void Disable()
	{
		this.enabled = false;
	}

	/// <summary>
	/// First marks this node and every ancestor enabled, then clears the flag on every chain in the
	/// subtree; each descendant node is also marked enabled by its own recursive call.
	/// </summary>
	internal void Deactivate()
	{
		this.MarkAncestorsEnabled();
		int num = this.GetCount();
		LayoutNode[] array = this.GetChildren();
		if (array != null)
		{
			for (int i = 0; i < num; i++)
			{
				array[i].Deactivate();
			}
		}
		else
		{
			CellChain[] array2 = this.GetEntries();
			for (int i = 0; i < num; i++)
			{
				array2[i].SetFlag(false);
			}
		}
		this.Primary.SetFlag(false);
		this.Lower.SetFlag(false);
		this.Upper.SetFlag(false);
	}

	internal virtual void MarkEnabled()
	{
		this.enabled = true;
	}

	/// <summary>
	/// Flags are set from the top chain downward and stop at the first chain whose element kind is
	/// not above A_0: if Upper qualifies but Lower does not, only Upper is flagged. Ancestors are
	/// processed the same way even when this node flagged nothing.
	/// </summary>
	internal void SetSlotFlags(CalcMode A_0, bool A_1)
	{
		this.MarkEnabled();
		if (this.Upper.GetElementKind() > A_0)
		{
			this.Upper.SetFlag(A_1);
			if (this.Lower.GetElementKind() > A_0)
			{
				this.Lower.SetFlag(A_1);
				if (this.Primary.GetElementKind() > A_0)
				{
					this.Primary.SetFlag(A_1);
				}
			}
		}
		if (this.Parent != null)
		{
			this.Parent.SetSlotFlags(A_0, A_1);
		}
	}

	internal void MarkAncestorsEnabled()
	{
		this.MarkEnabled();
		LayoutNode parent = this.Parent;
		if (parent != null)
		{
			parent.MarkAncestorsEnabled();
		}
	}

	internal void ClearSlots()
	{
		this.Upper.SetState(false);
		this.Lower.SetState(false);
		this.Primary.SetState(false);
		LayoutNode parent = this.Parent;
		if (parent != null)
		{
			parent.ClearSlots();
		}
	}

	/// <summary>
	/// Acts on exactly three levels: this node, its parent and its grandparent. Both ancestors must
	/// exist, since a null Parent at either level throws NullReferenceException. Only a
	/// CalculationEngine grandparent gets MarkFormulasDirty.
	/// </summary>
	internal void SetFlagsUpward(bool A_0)
	{
		this.enabled = true;
		this.Upper.SetFlag(A_0);
		this.Lower.SetFlag(A_0);
		this.Primary.SetFlag(A_0);
		LayoutNode parent = this.Parent;
		parent.enabled = true;
		parent.Upper.SetFlag(A_0);
		parent.Lower.SetFlag(A_0);
		parent.Primary.SetFlag(A_0);
		LayoutNode grandparent = parent.Parent;
		grandparent.MarkEnabled();
		grandparent.Upper.SetFlag(A_0);
		grandparent.Lower.SetFlag(A_0);
		grandparent.Primary.SetFlag(A_0);
		if (grandparent is CalculationEngine)
		{
			((CalculationEngine)grandparent).MarkFormulasDirty();
		}
	}

	/// <summary>
	/// Recurses into child nodes only, not into leaf entries, and leaves Primary untouched.
	/// </summary>
	internal void ClearHighSlots()
	{
		this.MarkEnabled();
		int num = this.GetCount();
		LayoutNode[] array = this.GetChildren();
		if (array != null)
		{
			for (int i = 0; i < num; i++)
			{
				array[i].ClearHighSlots();
			}
		}
		this.Lower.SetFlag(false);
		this.Upper.SetFlag(false);
	}

	/// <summary>
	/// Uses SetState rather than SetFlag, and reaches every descendant node but no leaf entries.
	/// </summary>
	internal void ClearAllSlots()
	{
		this.MarkEnabled();
		int num = this.GetCount();
		LayoutNode[] array = this.GetChildren();
		if (array != null)
		{
			for (int i = 0; i < num; i++)
			{
				array[i].ClearAllSlots();
			}
		}
		this.Primary.SetState(false);
		this.Lower.SetState(false);
		this.Upper.SetState(false);
	}

	/// <summary>
	/// The count is narrowed to ushort, so it must lie in 0..65535. Setting entries does not clear
	/// children, and a non-null children array still makes the node act as inner.
	/// </summary>
	internal void SetEntries(CellChain[] A_0, int A_1)
	{
		this.entries = A_0;
		this.count = (ushort)A_1;
	}

	internal void SetChildren(LayoutNode[] A_0, int A_1)
	{
		this.children = A_0;
		this.count = (ushort)A_1;
	}

	internal void FinishSlots()
	{
		int num = this.GetCount();
		LayoutNode[] array = this.GetChildren();
		if (array != null)
		{
			for (int i = 0; i < num; i++)
			{
				array[i].FinishSlots();
			}
		}
		else
		{
			CellChain[] array2 = this.GetEntries();
			for (int i = 0; i < num; i++)
			{
				array2[i].Finish();
			}
		}
		this.Primary.Finish();
		this.Lower.Finish();
		this.Upper.Finish();
	}

	internal readonly CellChain Primary;

	internal readonly CellChain Lower;

	internal readonly CellChain Upper;

	internal readonly LayoutNode Parent;

	private CellChain[] entries;

	private LayoutNode[] children;

	private ushort count;

	/// <summary>
	/// Set to true by the constructor and by the marking methods; within this class only Disable
	/// clears it.
	/// </summary>
	private bool enabled;
}
