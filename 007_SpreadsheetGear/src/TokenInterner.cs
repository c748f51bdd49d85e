/*
 * A hash set of TItem objects that is keyed by GetHashCode and KeyEquals, and that interns them.
 * Each table slot holds one of four things: nothing, a lone item, a Pair, or a TItem array for
 * larger collision chains. This keeps sparse buckets free of array allocations. AddIfNeeded
 * returns the stored equivalent item if one exists, while Add inserts without checking. Every
 * insertion goes through IncrementCount, which calls Grow to rehash into a larger table once count
 * reaches growSize. The constructor runs Init before anything else touches the table.
 */
using System;
using System.Diagnostics;

// PERF: This class is faster than using a Dictionary of various types.
internal abstract class IndexedBase<TItem> : ObjectBase where TItem : class, IEqualityKey<TItem>
{
	protected IndexedBase()
	{
	}

	internal class IndexedCollection
	{
		/// <summary>
		/// Holds exactly two items that share a slot, so a bucket of two needs no array.
		/// </summary>
		private class Pair
		{
			internal readonly TItem Item1;
			internal readonly TItem Item2;
			internal Pair(TItem item1, TItem item2)
			{
				this.Item1 = item1;
				this.Item2 = item2;
			}
		}

		#region Instance Fields

		/// <summary>
		/// Each slot is null, a TItem, a Pair, or a TItem[], and every reader tests for them in
		/// that order.
		/// </summary>
		private object[] table;
		private int count;
		/// <summary>
		/// The count at which IncrementCount triggers a rehash, set to size times GrowRatio.
		/// </summary>
		private int growSize;
		private int size;
		private bool allowDuplicates;

		#endregion

		#region Constructor

		internal IndexedCollection(int initialSize)
		{
			Init(initialSize);
		}

		#endregion

		#region Private Methods

		private static TItem[] emptyValues = new TItem[0];

		[System.Diagnostics.Conditional("DEBUG")]
		internal void AssertValid()
		{
		}

		/// <summary>
		/// Visits items in slot order, which depends on hash codes and the current size, not on
		/// insertion order.
		/// </summary>
		internal void ForEachUnordered(Action<TItem> action)
		{
			if (this.count == 0)
				return;
			for (int i = 0; i < this.table.Length; i++)
			{
				object slot = this.table[i];
				TItem item = slot as TItem;
				if (item != null)
					action(item);
				else
				{
					Pair twoItems = slot as Pair;
					if (twoItems != null)
					{
						action(twoItems.Item1);
						action(twoItems.Item2);
					}
					else if (slot != null)
					{
						TItem[] items = (TItem[])slot;
						for (int k = 0; k < items.Length; k++)
							action(items[k]);
					}
				}
			}
		}

		internal TItem this[TItem item]
		{
			// Finds the stored item that KeyEquals the probe, or null. Unlike Contains, this
			// matches by key rather than by reference.
			get { return this[item, GetIndex(item.GetHashCode())]; }
		}

		/// <summary>
		/// Looks up an item equivalent under KeyEquals in one slot. Returns null if the slot is
		/// empty or holds no equivalent item.
		/// </summary>
		private TItem this[TItem item, int index]
		{
			get
			{
				object slot = this.table[index];
				if (slot != null)
				{
					TItem storedItem = slot as TItem;
					if (storedItem != null)
					{
						if (storedItem.KeyEquals(item))
							return storedItem;
					}
					else
					{
						Pair twoItems = slot as Pair;
						if (twoItems != null)
						{
							if (twoItems.Item1.KeyEquals(item))
								return twoItems.Item1;
							else if (twoItems.Item2.KeyEquals(item))
								return twoItems.Item2;
						}
						else
						{
							foreach (TItem i in (TItem[])slot)
							{
								storedItem = i;
								if (storedItem.KeyEquals(item))
									return storedItem;
							}
						}
					}
				}

				return null;
			}
		}

		/// <summary>
		/// Matches by reference only, so an equal but distinct instance gives false.
		/// </summary>
		internal bool Contains(TItem item)
		{
			int index = this.GetIndex(item.GetHashCode());
			object slot = this.table[index];
			if (slot != null)
			{
				TItem storedItem = slot as TItem;
				if (storedItem != null)
					return object.ReferenceEquals(storedItem, item);

				Pair twoItems = slot as Pair;
				if (twoItems != null)
				{
					if (object.ReferenceEquals(twoItems.Item1, item))
						return true;
					else if (object.ReferenceEquals(twoItems.Item2, item))
						return true;
				}
				else
				{
					foreach (TItem i in (TItem[])slot)
					{
						storedItem = i;
						if (object.ReferenceEquals(storedItem, item))
							return true;
					}

					return false;
				}
			}

			return false;
		}

		#endregion

		#region Properties

		internal bool AllowDuplicates
		{
			get { return this.allowDuplicates; }
			set { this.allowDuplicates = value; }
		}

		internal int Count
		{
			get { return this.count; }
		}

		internal int Size
		{
			get { return this.size; }
		}

		internal TItem[] ValuesOrderedByDebugID
		{
			get { return this.ValuesUnordered; }
		}

		internal TItem[] ValuesUnordered
		{
			get
			{
				int count = this.count;
				if (count == 0)
					return emptyValues;

				// The array is sized from count, and the slot walk fills exactly that many
				// entries.
				TItem[] values = new TItem[count];
				int index = 0;
				for (int i = 0; i < this.table.Length; i++)
				{
					object slot = this.table[i];
					TItem item = slot as TItem;
					if (item != null)
						values[index++] = item;
					else
					{
						Pair twoItems = slot as Pair;
						if (twoItems != null)
						{
							values[index++] = twoItems.Item1;
							values[index++] = twoItems.Item2;
						}
						else if (slot != null)
						{
							TItem[] items = (TItem[])slot;
							ArrayHelper.CopyArrayRange(items, 0, values, index, items.Length);
							index += items.Length;
						}
					}
				}

				return values;
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Appends without looking for an equivalent item, so the same key can be stored twice.
		/// </summary>
		internal void Add(TItem item)
		{
			int index = GetIndex(item.GetHashCode());
			object slot = this.table[index];
			if (slot != null)
			{
				TItem storedItem = slot as TItem;
				if (storedItem != null)
				{
					// A second item in a slot promotes the lone item to a Pair.
					this.table[index] = new Pair(storedItem, item);
					IncrementCount();
				}
				else
				{
					Pair twoItems = slot as Pair;
					if (twoItems != null)
					{
						TItem[] items = new TItem[3];
						items[0] = twoItems.Item1;
						items[1] = twoItems.Item2;
						items[2] = item;
						this.table[index] = items;
						IncrementCount();
					}
					else
					{
						// Chains are replaced by a copy one element longer rather than resized in
						// place.
						TItem[] items = (TItem[])slot;
						TItem[] sizedItems = new TItem[items.Length + 1];
						ArrayHelper.CopyArray(items, sizedItems, items.Length);
						sizedItems[items.Length] = item;
						this.table[index] = sizedItems;
						IncrementCount();
					}
				}
			}
			else
			{
				this.table[index] = item;
				IncrementCount();
			}
		}

		/// <summary>
		/// Used for interning: the caller should keep the returned instance, which is the earlier
		/// stored item when one KeyEquals the argument.
		/// </summary>
		internal TItem AddIfNeeded(TItem item)
		{
			int index = GetIndex(item.GetHashCode());
			object slot = this.table[index];
			if (slot != null)
			{
				TItem storedItem = slot as TItem;
				if (storedItem != null)
				{
					if (storedItem.KeyEquals(item))
						return storedItem;
					this.table[index] = new Pair(storedItem, item);
					IncrementCount();
					return item;
				}
				else
				{
					Pair twoItems = slot as Pair;
					if (twoItems != null)
					{
						if (twoItems.Item1.KeyEquals(item))
							return twoItems.Item1;
						else if (twoItems.Item2.KeyEquals(item))
							return twoItems.Item2;
						else
						{
							TItem[] items = new TItem[3];
							items[0] = twoItems.Item1;
							items[1] = twoItems.Item2;
							items[2] = item;
							this.table[index] = items;
							IncrementCount();
						}
					}
					else
					{
						TItem[] items = (TItem[])slot;
						for (int i = 0; i < items.Length; i++)
						{
							TItem tableItem = items[i];
							if (tableItem.KeyEquals(item))
								return tableItem;
						}
						TItem[] sizedItems = new TItem[items.Length + 1];
						ArrayHelper.CopyArray(items, sizedItems, items.Length);
						sizedItems[items.Length] = item;
						this.table[index] = sizedItems;
						IncrementCount();
					}
				}
			}
			else
			{
				this.table[index] = item;
				IncrementCount();
			}

			return item;
		}

		/// <summary>
		/// Pre-sizes the table for an expected item count, so that count stays below the new
		/// growSize. For example, a size of 10 asks for Math.Ceiling(10 / 0.875) = 12 before
		/// AtLeast5 is applied.
		/// </summary>
		internal void CheckGrowSize(int size)
		{
			if (size >= this.growSize)
				Grow(DoubleBits.AtLeast5((int)Math.Ceiling(size * (1 / IndexedCollection.GrowRatio))));
		}

		internal void Init(int initialSize)
		{
			// Math.Max keeps the value passed to AtLeast5 at 6 or more. For example, an
			// initialSize of 10 passes 9.
			table = new object[this.size = DoubleBits.AtLeast5(Math.Max(initialSize - 1, 6))];
			count = 0;
			this.growSize = NextGrowSize();
		}

		/// <summary>
		/// Matches by reference. Removing one item of a Pair leaves the other as a lone item.
		/// </summary>
		internal void Remove(TItem item)
		{
			int index = this.GetIndex(item.GetHashCode());
			object slot = this.table[index];
			if (slot == (object)item)
			{
				this.table[index] = null;
				count--;
				return;
			}

			Pair twoItems = slot as Pair;
			if (twoItems != null)
			{
				if (twoItems.Item1 == item)
					this.table[index] = twoItems.Item2;
				else if (twoItems.Item2 == item)
					this.table[index] = twoItems.Item1;
				else
					return;
				count--;
				return;
			}

			TItem[] items = slot as TItem[];
			if (items != null)
			{
				for (int i = 0; i < items.Length; i++)
				{
					if (items[i] == (object)item)
					{
						count--;
						// A two-element array collapses to the remaining lone item. Longer arrays
						// are copied without index i.
						if (items.Length == 2)
							this.table[index] = items[1 - i];
						else
						{
							TItem[] sizedItems = new TItem[items.Length - 1];
							ArrayHelper.CopyArray(items, sizedItems, i);
							int tailCount = sizedItems.Length - i;
							if (tailCount != 0)
								ArrayHelper.CopyArrayRange(items, i + 1, sizedItems, i, tailCount);
							this.table[index] = sizedItems;
						}
						break;
					}
				}
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Casting to uint makes negative hash codes valid. For example, -1 becomes 4294967295,
		/// which modulo 7 gives 3.
		/// </summary>
		private int GetIndex(int hashcode)
		{
			return (int)((uint)hashcode % (uint)size);
		}

		/// <summary>
		/// Rehashes every stored item into a new table through Add, because slot positions depend
		/// on size.
		/// </summary>
		private void Grow(int newSize)
		{
			object[] oldItems = this.table;
			int oldCount = count;
			try
			{
				// NextSize updates size and growSize before any re-adding, so IncrementCount
				// compares against the new threshold. Count restarts at zero and is rebuilt by the
				// re-adds.
				NextSize(newSize);
				table = new object[this.size];
				this.count = 0;
				for (int i = 0; i < oldItems.Length; i++)
				{
					object slot = oldItems[i];
					TItem item = slot as TItem;
					if (item != null)
						Add(item);
					else
					{
						Pair twoItems = slot as Pair;
						if (twoItems != null)
						{
							Add(twoItems.Item1);
							Add(twoItems.Item2);
						}
						else
						{
							TItem[] items = (TItem[])slot;
							if (items != null)
							{
								int length = items.Length;
								for (int j = 0; j < length; j++)
									Add(items[j]);
							}
						}
					}
				}
			}
			catch (OutOfMemoryException exc)
			{
				// If allocation fails, the old table, size, threshold and count are restored
				// before the exception propagates, so the collection stays usable.
				table = oldItems;
				this.size = oldItems.Length;
				this.growSize = NextGrowSize();
				this.count = oldCount;

				throw exc;
			}
		}

		/// <summary>
		/// Count rises by one at a time, so an equality test catches the threshold. Growth then
		/// roughly doubles the size.
		/// </summary>
		private void IncrementCount()
		{
			if ((count = count + 1) == this.growSize)
				Grow(size * 2 + 1);
		}

		/// <summary>
		/// For example, a size of 16 gives a growSize of (int)(16 * 0.875) = 14.
		/// </summary>
		private int NextGrowSize()
		{
			return (int)(size * IndexedCollection.GrowRatio);
		}

		private void NextSize(int newSize)
		{
			this.size = DoubleBits.AtLeast5(newSize);
			this.growSize = NextGrowSize();
		}

		#endregion

		/// <summary>
		/// Load factor: a rehash happens when count reaches 87.5% of the slot count.
		/// </summary>
		internal const double GrowRatio = 0.875;
	}
}
