/*
 * Lets a toolbar separator be treated as a CheckableItem. The Tag, Name and Enabled getters pass
 * through to the control, and Hidden sets Visible to the inverse of its argument. Every setter
 * ignores its value, IsChecked is always false, Text and Icon are null, and sub-items are dropped.
 */
using System.Windows.Forms;

#region class MenuSeparatorAdapter : ToolStripSeparator, CheckableItem
internal class MenuSeparatorAdapter : ToolStripSeparator, CheckableItem
{
	#region CheckableItem Implementation
	object CheckableItem.Tag { get { return this.Tag; } set { } }
	bool CheckableItem.IsVisible { get { return this.Visible; } }
	void CheckableItem.Hidden(bool hidden) { this.Visible = !hidden; }
	bool CheckableItem.IsEnabled { get { return this.Enabled; } set { } }
	bool CheckableItem.IsChecked { get { return false; } set { } }
	string CheckableItem.Name { get { return this.Name; } set { } }
	string CheckableItem.Text { get { return null; } set { } }
	object CheckableItem.Icon { get { return null; } set { } }
	void CheckableItem.AddSubItems(CheckableItem[] items) { }
	#endregion
}
#endregion
