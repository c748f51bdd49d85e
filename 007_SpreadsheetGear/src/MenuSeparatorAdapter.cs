using System.Windows.Forms;

#region class MenuSeparatorAdapter : ToolStripSeparator, CheckableItem
/// <summary>
/// Lets a separator sit in a list of checkable items; every setter except visibility is ignored,
/// and it never reports itself as checked.
/// </summary>
internal class MenuSeparatorAdapter : ToolStripSeparator, CheckableItem
{
	#region CheckableItem Implementation
	object CheckableItem.Tag { get { return this.Tag; } set { } }
	bool CheckableItem.ᜃ() { return this.Visible; }
	void CheckableItem.ᜂ(bool visible) { this.Visible = visible; }
	bool CheckableItem.ᜂ() { return this.Enabled; }
	void CheckableItem.ᜁ(bool enabled) {}
	bool CheckableItem.ᜁ() { return false; }
	void CheckableItem.ᜀ(bool isChecked) { }
	string CheckableItem.Name { get { return this.Name; } set { } }
	string CheckableItem.Text { get { return null; } set { } }
	object CheckableItem.ᜀ() { return null; }
	void CheckableItem.ᜀ(object value) { }
	void CheckableItem.ᜀ(CheckableItem[] items) { }
	bool CheckableItem.IsChecked() { return false; }
	#endregion
}
#endregion
