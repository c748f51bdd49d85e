/*
 * Builds a sheet filter drop-down: Init lays out a 200 by 200 popup above a right-aligned row of
 * two buttons and wraps them into ItemContent. RefreshItems passes that content to the drop-down
 * popup after the header. Items get their check changes routed to one guarded handler that
 * forwards them to FilterService. Init must run before the other members, which read what it sets.
 */
using System.Windows;
using System.Windows.Controls;
using SpreadsheetGear;

internal abstract class FilterDropDownBase : SheetControlBase
{
	NamedButton m_buttonOK;
	NamedButton m_buttonCancel;
	ISizable m_popup;
	FilterContent m_itemContent;
	/// <summary>
	/// Set while a check change is handled, so check events raised during that work are ignored
	/// rather than re-entering.
	/// </summary>
	bool m_handlingCheck;

	internal NamedButton OkButton
	{
		get
		{
			return this.m_buttonOK;
		}
		set
		{
			this.m_buttonOK = value;
		}
	}

	internal NamedButton CancelButton
	{
		get
		{
			return this.m_buttonCancel;
		}
		set
		{
			this.m_buttonCancel = value;
		}
	}

	internal ISizable Popup
	{
		get
		{
			return this.m_popup;
		}
		set
		{
			this.m_popup = value;
		}
	}

	internal FilterContent ItemContent
	{
		get
		{
			return this.m_itemContent;
		}
		set
		{
			this.m_itemContent = value;
		}
	}

	internal FilterItem CreateFilterItem(object tag, string text, bool isChecked)
	{
		// Both handler arguments point at OnItemCheckChanged, so either event an item raises takes
		// the same guarded path.
		RoutedEventHandler routedEventHandler = new RoutedEventHandler(this.OnItemCheckChanged);
		RoutedEventHandler routedEventHandler2 = new RoutedEventHandler(this.OnItemCheckChanged);
		FilterItem result = this.Popup.CreateItem(routedEventHandler, routedEventHandler2);
		// The popup may return no item; null is then passed back and nothing is set.
		if (result != null)
		{
			result.SetChecked(isChecked);
			result.Text = text;
			result.Tag = tag;
		}
		return result;
	}

	internal override void Init(ISheet sheet)
	{
		base.Init(sheet);
		this.Popup = FilterStyles.CreatePopup();
		this.Popup.Apply();
		this.Popup.Width = 200.0;
		this.Popup.Height = 200.0;
		this.CancelButton = this.CreateButton("OK", "buttonOK", new Thickness(0.0, 5.0, 5.0, 5.0));
		this.OkButton = this.CreateButton("Cancel", "buttonCancel", new Thickness(0.0, 5.0, 0.0, 5.0));
		StackPanel stackPanel = new StackPanel();
		stackPanel.HorizontalAlignment = HorizontalAlignment.Right;
		stackPanel.Orientation = Orientation.Horizontal;
		stackPanel.Children.Add(this.CancelButton);
		stackPanel.Children.Add(this.OkButton);
		StackPanel stackPanel2 = new StackPanel();
		// The popup sits above the button row; this stack is wrapped once and reused on each
		// refresh.
		stackPanel2.Children.Add((UIElement)(object)this.Popup);
		stackPanel2.Children.Add(stackPanel);
		this.ItemContent = base.WrapContent(stackPanel2);
	}

	internal virtual void RefreshItems()
	{
		this.GetDropDownPopup().SetContent(this.GetDropDownHeader());
		this.GetDropDownPopup().SetContent(this.ItemContent);
	}

	NamedButton CreateButton(string text, string name, Thickness margin)
	{
		NamedButton button = new NamedButton
		{
			Content = text,
			Name = name,
			Margin = margin,
			Width = 75.0,
			Height = 23.0,
			HorizontalAlignment = HorizontalAlignment.Right
		};
		button.Click += new RoutedEventHandler(this.OnButtonClick);
		return button;
	}

	private void OnButtonClick(object sender, RoutedEventArgs e)
	{
		NamedButton button = sender as NamedButton;
		// The drop-down closes on either button, and only the button named "buttonOK" then applies
		// the filter.
		base.IsDropDownOpen = false;
		string name = button.Name;
		if (name == "buttonOK")
		{
			base.ApplyFilter(sender);
		}
	}

	private void OnItemCheckChanged(object sender, RoutedEventArgs e)
	{
		if (this.IsUpdating() || this.m_handlingCheck)
			return;
		this.m_handlingCheck = true;
		// The changed check box carries its FilterItem in Tag, which goes to FilterService.
		CheckBox checkBox = e.OriginalSource as CheckBox;
		if (checkBox != null)
		{
			FilterItem item = checkBox.Tag as FilterItem;
			FilterService.ApplyCheck(item);
			FilterService.UpdateState(item);
		}
		this.m_handlingCheck = false;
	}

	protected FilterDropDownBase()
	{
	}
}
