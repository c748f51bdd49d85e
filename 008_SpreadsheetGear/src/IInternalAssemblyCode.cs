/*
 * Declares two internal contracts. IReportExporter has Start, Write, Finish and Cancel steps plus
 * a single-call ExportRange that takes a template, variables, XML parameters and document
 * identifiers. ITreeNode is a node with a parent, depth, tag, text and indexed children.
 */
using SpreadsheetGear;

//****************************************************************
#region internal interface IReportExporter

internal interface IReportExporter
{
	void Start();
	void Write(DialogIcon template);
	void Finish();
	void Cancel();
	void ExportRange(DialogIcon template,
		DialogButtons templateVariables,
		string computeParametersXml,
		string userName,
		int documentID,
		int childIndex,
		int echoSeqNum,
		bool isEcho);
}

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

#endregion
