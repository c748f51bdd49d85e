using System.Collections.Generic;

/// <summary>
/// One row or column a pane shows: its index on the sheet, where it starts in pixels along the
/// axis and its size. ᜀ is the index and ᜁ the size, as the header and outline code reads them.
/// </summary>
internal class ListMetrics
{
	private int index;
	private int position;
	private int size;

	internal ListMetrics(int index, int position, int size)
	{
		this.index = index;
		this.position = position;
		this.size = size;
	}

	internal int Index() { return index; }
	internal int Position() { return position; }
	internal int Size() { return size; }
	internal int End() { return position + size; }
	internal int ᜀ() { return index; }
	internal int ᜁ() { return size; }

	internal void Offset(int delta)
	{
		position += delta;
	}

	/// <summary>
	/// The rows (or columns) of a pane in order, with their pixel positions.
	/// </summary>
	internal class Bounds2
	{
		private readonly List<ListMetrics> items = new List<ListMetrics>();

		internal int Count() { return items.Count; }
		internal int GetCount() { return items.Count; }
		internal int ᜃ() { return items.Count; }
		internal bool IsEmpty() { return items.Count == 0; }
		internal bool ᜊ() { return items.Count == 0; }
		internal ListMetrics ItemAt(int i) { return items[i]; }
		internal ListMetrics ᜃ(int i) { return items[i]; }

		internal ListMetrics First()
		{
			return items.Count == 0 ? null : items[0];
		}

		internal ListMetrics Last()
		{
			return items.Count == 0 ? null : items[items.Count - 1];
		}

		internal void Clear()
		{
			items.Clear();
		}

		internal void Add(int index, int position, int size)
		{
			items.Add(new ListMetrics(index, position, size));
		}

		/// <summary>
		/// The entry of a sheet index, or null when it is not shown.
		/// </summary>
		internal ListMetrics Find(int index)
		{
			for (int i = 0; i < items.Count; i++)
			{
				if (items[i].index == index)
				{
					return items[i];
				}
			}
			return null;
		}

		/// <summary>
		/// The entry whose pixels hold the position, or null.
		/// </summary>
		internal ListMetrics FindAt(int position)
		{
			for (int i = 0; i < items.Count; i++)
			{
				if (position >= items[i].position && position < items[i].End())
				{
					return items[i];
				}
			}
			return null;
		}
	}
}
