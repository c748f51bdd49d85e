/*
 * Button that exposes its WPF Name through INameable.
 */
using System.Windows.Controls;

internal class NamedButton : Button, INameable
{
	string INameable.Name
	{
		get
		{
			return this.Name;
		}
		set
		{
			this.Name = value;
		}
	}

	public NamedButton()
	{
	}
}
