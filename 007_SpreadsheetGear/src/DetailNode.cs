/*
 * Tool type that only passes its interaction object to the base constructor.
 */
using System.Windows.Forms;

#region class DetailNode : AlwaysApplicableTool
internal class DetailNode : AlwaysApplicableTool
{
	internal DetailNode(WindowInteractionBase interaction) : base(interaction) { }
}
#endregion
