/*
 * Keeps a growable array of Range2 spans with a separate count, so Reset empties the list without
 * shrinking the array and later Adds reuse the slots. Every query scans only the first count
 * entries and reports whether any span contains a point, range, row or column.
 */
using System;

internal class CellSpanList
{
	/// <summary>
	/// Slots at index count and beyond are spare capacity.
	/// </summary>
	private Range2[] items;

	private int count;

	internal CellSpanList(int capacity)
	{
		this.items = new Range2[capacity];
	}

	internal void Reset(int capacity)
	{
		this.SetCapacity(capacity);
		this.count = 0;
	}

	internal Range2 Add(Range2 range)
	{
		return this.Add(range.FirstRow(), range.FirstColumn(), range.LastRow(), range.LastColumn());
	}

	/// <summary>
	/// The array grows when the next index falls past its end. Example: with capacity 4, the fifth
	/// Add gets index 4 and SetCapacity(5) allocates max(5, 8) = 8 slots. With capacity 0, the
	/// first Add allocates max(1, 0) = 1 slot.
	/// </summary>
	internal Range2 Add(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		int index = this.count++;
		if (index >= this.GetCapacity())
		{
			this.SetCapacity(index + 1);
		}
		return this.SetAt(index, firstRow, firstColumn, lastRow, lastColumn);
	}

	/// <summary>
	/// Writes over the slot at index; it neither shifts entries nor changes count.
	/// </summary>
	internal Range2 Insert(int index, Range2 range)
	{
		return this.SetAt(index, range.FirstRow(), range.FirstColumn(), range.LastRow(), range.LastColumn());
	}

	/// <summary>
	/// The bounds are normalized before being stored, and the stored range is returned.
	/// </summary>
	internal Range2 SetAt(int index, int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		Range2 range = this[index];
		range.SetBounds(firstRow, firstColumn, lastRow, lastColumn);
		range.Normalize();
		this.items[index] = range;
		return range;
	}

	internal Range2 this[int index]
	{
		get
		{
			return this.items[index];
		}
	}

	internal int IndexOf(int row, int column)
	{
		for (int i = 0; i < this.count; i++)
		{
			if (this[i].Contains(row, column))
			{
				return i;
			}
		}
		return -1;
	}

	internal bool Contains(int row, int column)
	{
		for (int i = 0; i < this.count; i++)
		{
			if (this[i].Contains(row, column))
			{
				return true;
			}
		}
		return false;
	}

	internal bool Contains(Range2 range)
	{
		for (int i = 0; i < this.count; i++)
		{
			if (this[i].Contains(range))
			{
				return true;
			}
		}
		return false;
	}

	internal bool ContainsRow(int row)
	{
		for (int i = 0; i < this.count; i++)
		{
			if (this[i].ContainsRow(row))
			{
				return true;
			}
		}
		return false;
	}

	internal bool ContainsColumn(int column)
	{
		for (int i = 0; i < this.count; i++)
		{
			if (this[i].ContainsColumn(column))
			{
				return true;
			}
		}
		return false;
	}

	internal bool IsSingleSpan()
	{
		return this.count == 1 && this.First().IsSingleCell();
	}

	/// <summary>
	/// True only when there is exactly one span and it covers entire rows and entire columns;
	/// ShiftRows then clears every row's cells.
	/// </summary>
	internal bool IsSingleFlagged()
	{
		return this.count == 1 && this.First().IsEntireRows() && this.First().IsEntireColumns();
	}

	internal Range2 First()
	{
		return this[0];
	}

	internal Range2 Last()
	{
		return this[this.count - 1];
	}

	internal int Count()
	{
		return this.count;
	}

	/// <summary>
	/// Resets to other's count first, so the array is at least that large, then copies each span by
	/// its bounds through Add.
	/// </summary>
	internal void CopyFrom(CellSpanList other)
	{
		this.Reset(other.count);
		for (int i = 0; i < other.count; i++)
		{
			Range2 range = other.items[i];
			this.Add(range.FirstRow(), range.FirstColumn(), range.LastRow(), range.LastColumn());
		}
	}

	private int GetCapacity()
	{
		return this.items.Length;
	}

	/// <summary>
	/// Only grows: a smaller request keeps the current array, so Reset(0) keeps the existing
	/// capacity. Otherwise it allocates the larger of the request and double the length, and passes
	/// the old array and its length to ArrayCopy.Copy.
	/// </summary>
	private void SetCapacity(int capacity)
	{
		if (capacity > this.items.Length)
		{
			Range2[] array = new Range2[Math.Max(capacity, this.items.Length * 2)];
			ArrayCopy.Copy(this.items, array, this.items.Length);
			this.items = array;
		}
	}
}
