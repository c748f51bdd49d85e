/*
 * Implements IPopup with no behaviour: offsets read zero, IsOpen reads false, other setters and
 * methods do nothing, factories return null and the size is empty.
 */
using System;
using System.Windows;

internal class PopupStub : FrameworkElement, IPopup
{
	double IPopup.HorizontalOffset
	{
		get
		{
			return 0.0;
		}
		set
		{
		}
	}
	double IPopup.VerticalOffset
	{
		get
		{
			return 0.0;
		}
		set
		{
		}
	}
	bool IPopup.IsOpen
	{
		get
		{
			return false;
		}
		set
		{
			// Opening is refused, so callers must not try to show this popup.
			throw new NotSupportedException("Requires the Silverlight Toolkit.");
		}
	}
	string IPopup.Name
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
	void IPopup.AttachHandlers(RoutedEventHandler A_0, RoutedEventHandler A_1)
	{
	}
	void IPopup.SetContent(object A_0)
	{
	}
	void IPopup.SetItems(FilterContent[] A_0)
	{
	}
	FilterContent IPopup.CreateItem(FilterItemSource A_0, RoutedEventHandler A_1)
	{
		return null;
	}
	FilterContent IPopup.CreateContent(object A_0)
	{
		return null;
	}
	FilterContent IPopup.GetContent()
	{
		return null;
	}
	Size IPopup.GetContentSize()
	{
		return Size.Empty;
	}
	public PopupStub()
	{
	}
}
