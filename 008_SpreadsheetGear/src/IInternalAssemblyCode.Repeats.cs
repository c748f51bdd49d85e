using SpreadsheetGear;


#endregion

//****************************************************************
#region internal interface ITreeNode

internal interface ITreeNode
{
	bool IsExpanded { get; set; }
	int Depth { get; }
	ITreeNode Parent { get; }
	object Tag { get; set; }
	string Text { get; set; }
	void AddChild(ITreeNode menu);
	void Expand();
	ITreeNode ChildAt(int index);
}

