/*
 * Provides a list control for drop-downs, exposing its values, the selected value and its sizing
 * through IListDropDown, and storing the values in a lazily created ListDropDownLayout.
 */
using System.Collections.Generic;
using System.Drawing;

internal class ListDropDownControl : ListControlBase<ListEntry>, IListDropDown
{
	private ListDropDownLayout layout;

	public ListDropDownControl()
	{
	}

	/// <summary>
	/// The layout is created on first use and reused afterwards. DefaultSize calls this method so
	/// the layout exists before it is read.
	/// </summary>
	internal override ListLayout<ListEntry> GetLayout()
	{
		if (this.layout == null)
		{
			this.layout = new ListDropDownLayout();
		}
		return this.layout;
	}

	internal List<ListValue> Items
	{
		get
		{
			return this.layout.GetValues();
		}
	}

	internal void SetItems(List<ListValue> A_0)
	{
		this.layout.SetValues(A_0);
		// Setting the values resizes the control to the layout's preferred size and then repaints
		// it.
		this.Size = this.DefaultSize;
		this.Invalidate();
	}

	internal ListValue SelectedItem
	{
		get
		{
			ListEntry entry = this.GetSelectedEntry();
			if (entry == null)
			{
				// This is null when no entry is selected.
				return null;
			}
			return entry.GetValue();
		}
	}

	internal void SelectItem(ListValue A_0)
	{
		// Selects the first entry whose value IsSameAs A_0.
		base.SelectFirst(entry => entry.GetValue().IsSameAs(A_0));
	}

	protected override Size DefaultSize
	{
		get
		{
			this.GetLayout();
			return this.layout.GetPreferredSize();
		}
	}

	private ListEntry GetSelectedEntry()
	{
		return this.GetSelection();
	}

	List<ListValue> IListDropDown.Items
	{
		get
		{
			return this.Items;
		}
		set
		{
			this.SetItems(value);
		}
	}

	string IListDropDown.Name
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

	ListValue IListDropDown.SelectedItem
	{
		get
		{
			return this.SelectedItem;
		}
		set
		{
			this.SelectItem(value);
		}
	}
}
