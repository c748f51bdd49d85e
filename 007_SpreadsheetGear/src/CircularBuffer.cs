/*
 * Holds a growable sequence in items with one run of unused slots, the gap, which is gapLength
 * slots long and starts at physical index gapStart. Logical index i lives at slot i below the gap
 * and at i + gapLength from gapStart on. Inserts, removals and growth move the gap to the edit
 * point with MoveGap, which shifts only the elements between the old and new gap positions and
 * reallocates through EnsureGapCapacity when the gap is too small. The trim methods and Compact
 * drop trailing null items by widening or removing the gap. A default instance has null items, so
 * ResetStorage or SetStorage must run first, and a struct copy shares items but not the gap
 * fields.
 */
using System;
using System.Diagnostics;

internal struct CircularBuffer<T>
{
	/// <summary>
	/// With gapStart 3 and gapLength 2, logical 2 stays at slot 2 and logical 3 maps to slot 5.
	/// </summary>
	internal int ToPhysicalIndex(int index)
	{
		if (index >= this.gapStart)
		{
			return index + this.gapLength;
		}
		return index;
	}

	/// <summary>
	/// Steps one physical slot forward and jumps over the gap: with gapStart 3 and gapLength 2,
	/// slot 2 is followed by slot 5.
	/// </summary>
	internal int GetNextIndex(int physicalIndex)
	{
		physicalIndex++;
		if (physicalIndex == this.gapStart)
		{
			return physicalIndex + this.gapLength;
		}
		return physicalIndex;
	}

	internal bool IsValidIndex(int physicalIndex)
	{
		return physicalIndex >= 0 && ((physicalIndex < this.gapStart || physicalIndex >= this.gapStart + this.gapLength) && physicalIndex < this.items.Length);
	}

	/// <summary>
	/// This is the reverse step of GetNextIndex: the first slot after the gap steps back to
	/// gapStart - 1.
	/// </summary>
	internal int GetPreviousIndex(int physicalIndex)
	{
		if (physicalIndex == this.gapStart + this.gapLength)
		{
			return this.gapStart - 1;
		}
		return physicalIndex - 1;
	}

	internal int ToLogicalIndex(int physicalIndex)
	{
		if (physicalIndex >= this.gapStart)
		{
			physicalIndex -= this.gapLength;
		}
		return physicalIndex;
	}

	internal T this[int index]
	{
		get
		{
			return this.items[this.ToPhysicalIndex(index)];
		}
		set
		{
			this.items[this.ToPhysicalIndex(index)] = value;
		}
	}

	/// <summary>
	/// A logical index at or past Count grows the sequence. The gap moves to the end and its first
	/// index - Count + 1 slots become elements, so index 6 on a 4-item buffer gives Count 7.
	/// </summary>
	internal void PlaceAt(int index, T value)
	{
		if (index < this.gapStart)
		{
			this.items[index] = value;
			return;
		}
		int physicalIndex = index + this.gapLength;
		if (physicalIndex < this.items.Length)
		{
			this.items[physicalIndex] = value;
			return;
		}
		int count = this.Count;
		int growth = index - count + 1;
		this.MoveGap(count, growth);
		this.gapStart += growth;
		this.gapLength -= growth;
		this.items[index] = value;
	}

	/// <summary>
	/// Returns the physical slot of the last element; an empty buffer with gapStart 0 gives -1.
	/// </summary>
	internal int LastIndex
	{
		get
		{
			if (this.gapStart + this.gapLength != this.items.Length)
			{
				return this.items.Length - 1;
			}
			return this.gapStart - 1;
		}
	}

	internal int Count
	{
		get
		{
			return this.items.Length - this.gapLength;
		}
	}

	/// <summary>
	/// Removes trailing null items and returns the new Count. With the gap at the end, it lowers
	/// gapStart past the nulls and falls back to the shared empty array when none remain. Otherwise
	/// it scans the part after the gap, and if that part is all null, it extends the gap to the
	/// array's end and recurses to trim the part before it.
	/// </summary>
	internal int TrimTrailingEmpty()
	{
		T[] array = this.items;
		int count = array.Length - this.gapLength;
		if (count == this.gapStart)
		{
			if (count != 0 && array[count - 1] == null)
			{
				do
				{
					count--;
				}
				while (count != 0 && array[count - 1] == null);
				if (count != 0)
				{
					this.gapLength = array.Length - count;
					this.gapStart = count;
				}
				else
				{
					this.items = CircularBuffer<T>.EmptyItems;
					this.gapStart = (this.gapLength = 0);
				}
			}
		}
		else
		{
			do
			{
				if (array[count + this.gapLength - 1] != null)
				{
					return count;
				}
				count--;
			}
			while (count > this.gapStart);
			this.gapLength = array.Length - count;
			return this.TrimTrailingEmpty();
		}
		return count;
	}

	/// <summary>
	/// Works like TrimTrailingEmpty, but when elements sit after the gap it checks only positions
	/// above limit. If the scan stops at limit or at a non-null item, the returned count is not
	/// written back to the gap fields.
	/// </summary>
	internal int TrimEndAbove(int limit)
	{
		T[] array = this.items;
		int count = array.Length - this.gapLength;
		if (count == this.gapStart)
		{
			if (count != 0 && array[count - 1] == null)
			{
				return this.TrimTrailingEmpty();
			}
		}
		else
		{
			while (count > limit)
			{
				if (array[count + this.gapLength - 1] != null)
				{
					return count;
				}
				count--;
				if (count == this.gapStart)
				{
					this.gapLength = array.Length - count;
					return this.TrimTrailingEmpty();
				}
			}
		}
		return count;
	}

	/// <summary>
	/// Trailing nulls of the source range are skipped first, so the target grows only to its last
	/// non-null copy and the rest is cleared. For example, length 5 ending in two nulls copies 3
	/// and clears 2.
	/// </summary>
	internal void CopyFrom(CircularBuffer<T> source, int sourceIndex, int targetIndex, int length)
	{
		int count = length;
		T[] sourceItems = source.items;
		while (count != 0 && sourceItems[source.ToPhysicalIndex(sourceIndex + count - 1)] == null)
		{
			count--;
		}
		if (count > 0)
		{
			this.ExpandTo(targetIndex + count);
			for (int i = 0; i < count; i++)
			{
				this.items[this.ToPhysicalIndex(targetIndex + i)] = sourceItems[source.ToPhysicalIndex(sourceIndex + i)];
			}
		}
		if (count < length)
		{
			this.ClearRange(targetIndex + count, length - count);
		}
	}

	/// <summary>
	/// A range that ends before Count is set to default in place. A range reaching Count clears up
	/// to Count and lets ShrinkIfTail drop that tail.
	/// </summary>
	internal void ClearRange(int index, int length)
	{
		int count = this.Count;
		T[] array = this.items;
		if (index + length < count)
		{
			for (int i = 0; i < length; i++)
			{
				array[this.ToPhysicalIndex(index + i)] = default(T);
			}
			return;
		}
		if (index < count)
		{
			for (int j = index; j < count; j++)
			{
				array[this.ToPhysicalIndex(j)] = default(T);
			}
			this.ShrinkIfTail(index, length);
		}
	}

	/// <summary>
	/// Acts only when the gap already sits at the end. gapStart drops to index so the cleared tail
	/// joins the gap, and index 0 resets to the shared empty array.
	/// </summary>
	internal void ShrinkIfTail(int index, int length)
	{
		int count = this.Count;
		if (index < count && index + length >= count && this.gapStart == count)
		{
			if (index != 0)
			{
				this.gapStart = index;
				this.gapLength = this.items.Length - this.gapStart;
				return;
			}
			this.items = CircularBuffer<T>.EmptyItems;
			this.gapStart = (this.gapLength = 0);
		}
	}

	internal void ResetStorage()
	{
		this.items = CircularBuffer<T>.EmptyItems;
	}

	internal void SetStorage(T[] storage)
	{
		this.items = storage;
	}

	/// <summary>
	/// Searches back for the last non-null item (for T that can't be null, the first check passes).
	/// It then copies the parts before and after the gap into an array of exactly that many slots,
	/// leaving a zero-length gap at the end.
	/// </summary>
	internal void Compact()
	{
		int count = this.Count;
		T[] array = this.items;
		while (count != 0)
		{
			if (!CircularBuffer<T>.elementsNullable || array[this.ToPhysicalIndex(count - 1)] != null)
			{
				T[] compacted = new T[count];
				int headLength = Math.Min(count, this.gapStart);
				if (headLength != 0)
				{
					Array.Copy(array, compacted, headLength);
				}
				int tailLength = count - headLength;
				if (tailLength != 0)
				{
					Array.Copy(array, this.gapStart + this.gapLength, compacted, this.gapStart, tailLength);
				}
				this.items = compacted;
				this.gapStart = count;
				this.gapLength = 0;
				return;
			}
			count--;
		}
		this.items = CircularBuffer<T>.EmptyItems;
		this.gapStart = (this.gapLength = 0);
	}

	[Conditional("DEBUG")]
	internal void ValidateGap()
	{
	}

	private void EnsureGapCapacity(int required)
	{
		if (required > this.gapLength)
		{
			int count = this.Count;
			T[] array = this.items;
			// The new length is at least Count + required, otherwise 1.5 times Count capped at
			// 1048576. For example, Count 100, gap 4 and required 10 give max(110, 150) = 150
			// slots and a gap of 50. Since required exceeds gapLength, the array always grows.
			int newLength = Math.Max(count + required, Math.Min(count * 3 >> 1, 1048576));
			T[] grown = new T[newLength];
			int growth = grown.Length - array.Length;
			Array.Copy(array, grown, this.gapStart);
			int tailLength = count - this.gapStart;
			if (tailLength != 0)
			{
				// The part after the gap moves to the end of the new array, so all added slots
				// land inside the gap.
				Array.Copy(array, this.gapStart + this.gapLength, grown, grown.Length - tailLength, tailLength);
			}
			this.items = grown;
			this.gapLength += growth;
		}
	}

	/// <summary>
	/// For nullable T the removed slots are cleared first, so they hold no references once they
	/// join the gap. The gap is then moved to touch the range and widened by length. When index is
	/// before the gap, the gap moves to index + length and gapStart drops back to index.
	/// </summary>
	internal void RemoveRange(int index, int length)
	{
		T[] array = this.items;
		if (CircularBuffer<T>.elementsNullable)
		{
			for (int i = 0; i < length; i++)
			{
				array[this.ToPhysicalIndex(index + i)] = default(T);
			}
		}
		if (index + length < this.Count)
		{
			if (index < this.gapStart)
			{
				this.MoveGap(index + length, 0);
			}
			else if (index > this.gapStart)
			{
				this.MoveGap(index, 0);
			}
			if (index == this.gapStart - length)
			{
				this.gapStart -= length;
			}
		}
		else
		{
			this.MoveGap(index + length, 0);
			this.gapStart -= length;
		}
		this.gapLength += length;
	}

	internal void OpenGap(int index, int length)
	{
		this.MoveGap(index, length);
		this.gapStart += length;
		this.gapLength -= length;
	}

	/// <summary>
	/// Shifts the elements between the gap and position across the gap. Moving down with gapStart
	/// 5, gapLength 3 and position 2 copies slots 2 to 4 into 5 to 7, and for nullable T clears 2
	/// to 4, which are now gap.
	/// </summary>
	private void MoveGap(int position, int required)
	{
		this.EnsureGapCapacity(required);
		if (this.gapStart != position)
		{
			if (this.gapLength != 0)
			{
				T[] array = this.items;
				int sourceIndex;
				int targetIndex;
				if (position < this.gapStart)
				{
					sourceIndex = position;
					targetIndex = position + this.gapLength;
					int moved = this.gapStart - position;
					Array.Copy(array, sourceIndex, array, targetIndex, moved);
					if (CircularBuffer<T>.elementsNullable)
					{
						Array.Clear(array, sourceIndex, Math.Min(moved, this.gapLength));
					}
				}
				else
				{
					sourceIndex = this.gapStart + this.gapLength;
					targetIndex = this.gapStart;
					int afterGap = this.Count - this.gapStart;
					int afterPosition = this.Count - position;
					int moved = afterGap - afterPosition;
					Array.Copy(array, sourceIndex, array, targetIndex, moved);
					// Only gap slots that no longer hold a live element are cleared. With 10
					// slots, gapStart 2, gapLength 3, Count 7 and position 4, slots 5 and 6 move
					// to 2 and 3 and are then cleared.
					int clearStart = Math.Max(targetIndex + moved, sourceIndex);
					if (clearStart < position)
					{
						clearStart = position;
					}
					int clearEnd = array.Length - afterPosition;
					if (clearStart < clearEnd && CircularBuffer<T>.elementsNullable)
					{
						Array.Clear(array, clearStart, clearEnd - clearStart);
					}
				}
			}
			this.gapStart = position;
		}
	}

	/// <summary>
	/// Raises Count to length by turning gap slots at the end into elements; a length at or below
	/// Count changes nothing.
	/// </summary>
	internal void ExpandTo(int length)
	{
		int growth = length - this.Count;
		if (growth > 0)
		{
			this.MoveGap(this.Count, growth);
			this.gapStart += growth;
			this.gapLength -= growth;
		}
	}

	internal int GetLength()
	{
		return this.Count;
	}

	/// <summary>
	/// True for reference types and Nullable&lt;T&gt;; for other T the null scans and clears are
	/// skipped.
	/// </summary>
	private static readonly bool elementsNullable = default(T) == null;

	/// <summary>
	/// gapStart is both the logical and the physical index where the gap begins, and Count equals
	/// items.Length - gapLength.
	/// </summary>
	internal int gapStart;

	internal int gapLength;

	internal T[] items;

	private const int GrowthLimitMask = 1048575;

	/// <summary>
	/// One zero-length array is shared by every empty buffer of the same T.
	/// </summary>
	private static readonly T[] EmptyItems = new T[0];
}
