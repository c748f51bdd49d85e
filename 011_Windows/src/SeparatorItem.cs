/*
 * Lets a WPF Separator be used as an IMenuItem: only visibility can be changed, through
 * ElementVisibility, while every other setter is ignored.
 */
using System.Windows;

#region SeparatorItem

internal class SeparatorItem :
	System.Windows.Controls.Separator,
	IMenuItem
{
	#region IMenuItem Members

	/// <summary>
	/// Icon and Text always read as null, so callers get no image or label from a separator.
	/// </summary>
	object IMenuItem.Icon { get { return null; } set {} }
	bool IMenuItem.IsChecked { get { return false ; } set {} }
	bool IMenuItem.IsEnabled { get { return base.IsEnabled; } set {} }
	bool IMenuItem.IsVisible { get { return ElementVisibility.GetIsVisible(this); } set { ElementVisibility.SetIsVisible(this, value); } }
	string IMenuItem.Name { get { return base.Name; } set {} }
	object IMenuItem.Tag { get { return base.Tag; } set {} }
	string IMenuItem.Text { get { return null; } set {} }
	/// <summary>
	/// Sub-items passed here are discarded.
	/// </summary>
	void IMenuItem.SetSubItems(IMenuItem[] items) { }
	#endregion
}

#endregion
