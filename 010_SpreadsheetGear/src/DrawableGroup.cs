/// <summary>
/// Holds a subclass-built list of picker items, paints and releases them, and finds the first
/// selected one; the constructor calls RecreateItems, so CreateItems runs before any subclass
/// constructor body has run.
/// </summary>
internal abstract class DrawableGroup<T0> where T0 : PickerItemBase
{
	private System.Collections.Generic.List<T0> items;

	internal System.Collections.Generic.List<T0> Items
	{
		get
		{
			return items;
		}
	}

	internal abstract System.Collections.Generic.List<T0> CreateItems();

	internal abstract int FindNextIndex(int index, bool forward, bool wrap);

	internal virtual void Release()
	{
		ReleaseItems();
	}

	internal virtual void Paint(System.Drawing.Graphics graphics, bool enabled)
	{
		System.Collections.Generic.List<T0>.Enumerator enumerator = this.Items.GetEnumerator();
		T0 item;
		while (enumerator.MoveNext())
		{
			item = enumerator.Current;
			item.Paint(graphics, enabled);
		}
	}

	protected virtual void ReleaseItems()
	{
		// Items is null on the first RecreateItems call from the constructor, so nothing is
		// released then.
		if (items != null)
		{
			System.Collections.Generic.List<T0>.Enumerator enumerator = this.Items.GetEnumerator();
			T0 item;
			while (enumerator.MoveNext())
			{
				item = enumerator.Current;
				item.Release();
			}
		}
	}

	internal DrawableGroup()
	{
		RecreateItems();
	}

	protected void RecreateItems()
	{
		// Old items are released before the list is replaced.
		ReleaseItems();
		items = CreateItems();
	}

	internal T0 SelectedItem
	{
		get
		{
			System.Collections.Generic.List<T0>.Enumerator enumerator = this.Items.GetEnumerator();
			T0 item;
			while (enumerator.MoveNext())
			{
				item = enumerator.Current;
				if (item.IsSelected())
				{
					return item;
				}
			}
			// No selected item gives null.
			return default(T0);
		}
	}
}
