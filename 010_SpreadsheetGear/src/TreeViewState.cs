using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

/// <summary>
/// The expanded nodes and the selected node of an explorer's tree, kept by node name path so that
/// the state can be saved with the settings as text and restored on a rebuilt tree.
/// </summary>
internal class ez
{
	private const char PathSeparator = '\t';
	private readonly List<string> expandedPaths = new List<string>();
	private string selectedPath;
	private TreeNode selectedNode;

	/// <summary>
	/// Reads a state saved by ᜁ(); null for an empty or missing text.
	/// </summary>
	internal static ez ᜀ(string text)
	{
		if (string.IsNullOrEmpty(text))
			return null;
		ez state = new ez();
		foreach (string line in text.Split('\n'))
		{
			if (line.StartsWith("S:"))
				state.selectedPath = line.Substring(2);
			else if (line.StartsWith("E:"))
				state.expandedPaths.Add(line.Substring(2));
		}
		return state;
	}

	internal string ᜁ()
	{
		StringBuilder text = new StringBuilder();
		foreach (string path in expandedPaths)
			text.Append("E:").Append(path).Append('\n');
		if (selectedPath != null)
			text.Append("S:").Append(selectedPath);
		return text.ToString();
	}

	/// <summary>
	/// Captures the state of the tree.
	/// </summary>
	internal void ᜁ(TreeView treeView)
	{
		expandedPaths.Clear();
		Capture(treeView.Nodes, null);
		selectedNode = treeView.SelectedNode;
		selectedPath = selectedNode == null ? null : PathOf(selectedNode);
	}

	/// <summary>
	/// Expands the nodes that were expanded and finds the node that was selected, which ᜀ() then
	/// returns; nodes that no longer exist are skipped.
	/// </summary>
	internal void ᜀ(TreeView treeView)
	{
		foreach (string path in expandedPaths)
		{
			TreeNode node = Find(treeView.Nodes, path);
			if (node != null)
				node.Expand();
		}
		selectedNode = selectedPath == null ? null : Find(treeView.Nodes, selectedPath);
	}

	internal TreeNode ᜀ()
	{
		return selectedNode;
	}

	private void Capture(TreeNodeCollection nodes, string parentPath)
	{
		foreach (TreeNode node in nodes)
		{
			if (!node.IsExpanded)
				continue;
			string path = parentPath == null ? node.Name : parentPath + PathSeparator + node.Name;
			expandedPaths.Add(path);
			Capture(node.Nodes, path);
		}
	}

	private static string PathOf(TreeNode node)
	{
		string path = node.Name;
		for (TreeNode parent = node.Parent; parent != null; parent = parent.Parent)
			path = parent.Name + PathSeparator + path;
		return path;
	}

	private static TreeNode Find(TreeNodeCollection nodes, string path)
	{
		TreeNode found = null;
		foreach (string name in path.Split(PathSeparator))
		{
			found = null;
			foreach (TreeNode node in nodes)
			{
				if (node.Name == name)
				{
					found = node;
					break;
				}
			}
			if (found == null)
				return null;
			nodes = found.Nodes;
		}
		return found;
	}
}

/// <summary>
/// The selected node of an explorer (its child count, name and text), and a walk that selects every
/// node in turn, pausing between nodes, so that each detail panel is made and drawn.
/// </summary>
internal interface ITreeNodeSource
{
	int ᜃ();
	string ᜄ();
	string ᜅ();
	void ᜀ(int delay);
}
