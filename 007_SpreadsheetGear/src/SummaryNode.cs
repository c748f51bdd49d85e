/*
 * Cell-link tool type that only passes its interaction object to the base constructor.
 */
using System.Windows.Forms;
using SpreadsheetGear.Commands;

#region class SummaryNode : CellLinkTool
internal class SummaryNode : CellLinkTool
{
	internal SummaryNode(WindowInteractionBase interaction) : base(interaction) { }
}
#endregion
