/*
 * A command-host panel with no controls, fields or behavior of its own.
 */
using System.Windows.Forms;

class EmptyPanel : CommandHostControl
{
	#region Public Constructors
	public EmptyPanel()
	{
	}
	#endregion
}
