using System.Windows.Forms;

////////////////////////////////////////////////////////////////////////////////////////////////////
/////////////////////////////// CheckableTreeNode : Tree Node //////////////////////////////////////

// Standard TreeNodes cannot be cast directly to IMenuItem.  We need to wrap standard tree nodes with
// stubs implementing the IMenuItem interface, which is the class defined here.

internal class CheckableTreeNode : TreeNode, IMenuItem {
	/// <summary>
	/// The setter writes only on change.
	/// </summary>
	bool IMenuItem.IsChecked
	{
		get { return Checked; }
		set { if (Checked != value) Checked = value; }
	}

	int IMenuItem.ChildCount { get { return Nodes.Count; } }

	IMenuItem IMenuItem.Parent { get { return Parent as IMenuItem; } }

	object IMenuItem.Tag { get { return Tag; } set { Tag = value; } }

	string IMenuItem.Text { get { return Text; } set { Text = value; } }

	/// <summary>
	/// A child that is not a CheckableTreeNode becomes null before it is added.
	/// </summary>
	void IMenuItem.AddChild(IMenuItem child) { Nodes.Add(child as CheckableTreeNode); }

	void IMenuItem.Expand() { Expand(); }

	IMenuItem IMenuItem.GetChildAt(int index) { return Nodes[index] as IMenuItem; }
}
