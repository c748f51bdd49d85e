using System;

/// <summary>
/// An item that a workbook keeps once for each distinct value (an area of sheets, a defined name,
/// a name of a linked book), shared by the formulas that use it. Formulas attach to it and detach
/// from it; the last one to detach takes it out of its collection. TItem is the item class itself,
/// TColl the collection that holds its items.
/// </summary>
internal abstract class NodeCollection<TItem, TColl> : ObjectBase
	where TItem : NodeCollection<TItem, TColl>, IEqualityKey<TItem>
	where TColl : NodeCollection<TItem, TColl>.NodeCollectionSlot
{
	/// <summary>
	/// The items of one kind that a workbook (or a linked book) holds, each value once unless
	/// AllowDuplicates is set. New items are made by CreateCopy, filled, then handed to ᜄ, which
	/// keeps either them or the equal item already held.
	/// </summary>
	internal abstract class NodeCollectionSlot : IndexedBase<TItem>.IndexedCollection
	{
		private readonly EvaluationContext context;

		/// <summary>A cleared item kept for the next ᜐ, so that lookups do not allocate.</summary>
		private TItem spare;

		protected NodeCollectionSlot(EvaluationContext context, int initialSize)
			: base(initialSize)
		{
			this.context = context;
		}

		/// <summary>The workbook the items belong to.</summary>
		internal EvaluationContext ᜉ()
		{
			return this.context;
		}

		/// <summary>A new, empty item of this collection.</summary>
		internal abstract TItem CreateCopy();

		/// <summary>An empty item to fill: the spare one if there is one, else a new one.</summary>
		internal TItem ᜐ()
		{
			TItem item = this.spare;
			if (item != null)
			{
				this.spare = null;
				return item;
			}
			return this.CreateCopy();
		}

		/// <summary>
		/// Keeps a filled item: returns the equal item already held (the given one is then
		/// recycled) or adds the given one and returns it. With AllowDuplicates it is always
		/// added.
		/// </summary>
		internal TItem ᜄ(TItem item)
		{
			if (this.AllowDuplicates)
			{
				this.Add(item);
				return item;
			}
			TItem stored = this.AddIfNeeded(item);
			if ((object)stored != (object)item)
			{
				this.Recycle(item);
			}
			return stored;
		}

		/// <summary>Takes back an item that was only used to look something up.</summary>
		internal void Recycle(TItem item)
		{
			item.Dispose();
			item.Reset();
			this.spare = item;
		}

		/// <summary>
		/// Calls action for every item held. The items are listed first, so the action may add or
		/// remove items.
		/// </summary>
		internal void ᜀ(Action<TItem> action)
		{
			TItem[] items = this.ValuesUnordered;
			for (int i = 0; i < items.Length; i++)
			{
				action(items[i]);
			}
		}
	}

	private readonly TColl owner;

	/// <summary>How many formulas use the item.</summary>
	private uint useCount;

	/// <summary>The item's number in the list written to a file; -1 until it is written.</summary>
	private int index = -1;

	/// <summary>The item that stands for this one while formulas are copied to another place.</summary>
	private TItem forward;

	protected NodeCollection(TColl owner)
	{
		this.owner = owner;
	}

	internal TColl Owner
	{
		get { return this.owner; }
	}

	internal abstract TItem GetSelf();

	/// <summary>Gives this item the value of other.</summary>
	internal abstract void CopyFrom(TItem other);

	/// <summary>Lets go of what the item holds when the last formula detaches from it.</summary>
	internal virtual void Release()
	{
	}

	/// <summary>Clears the item's value so that it can be filled again.</summary>
	internal virtual void Dispose()
	{
	}

	internal virtual void Reset()
	{
		this.useCount = 0u;
		this.index = -1;
		this.forward = null;
	}

	/// <summary>The item has just been filled: nothing uses it and it has no number yet.</summary>
	internal void edf()
	{
		this.useCount = 0u;
		this.index = -1;
		this.forward = null;
	}

	internal void Attach()
	{
		this.useCount++;
	}

	/// <summary>When the last user detaches, the item leaves its collection.</summary>
	internal void Detach()
	{
		if (this.useCount != 0u && --this.useCount == 0u)
		{
			this.owner.Remove(this.GetSelf());
			this.Release();
		}
	}

	/// <summary>
	/// Takes the item out of its collection before the fields that make its value change, and
	/// returns its use count; ᜀ(uint) puts it back afterwards.
	/// </summary>
	internal uint ᝩ()
	{
		this.owner.Remove(this.GetSelf());
		return this.useCount;
	}

	internal void ᜀ(uint count)
	{
		this.useCount = count;
		this.owner.Add(this.GetSelf());
	}

	internal int GetIndex()
	{
		return this.index;
	}

	/// <summary>How many formulas use the item.</summary>
	internal uint GetUseCount()
	{
		return this.useCount;
	}

	internal void ᜈ(int value)
	{
		this.index = value;
	}

	internal TItem ᝣ()
	{
		return this.forward;
	}

	internal void ᜀ(TItem target)
	{
		this.forward = target;
	}

	/// <summary>The workbook the item belongs to.</summary>
	internal EvaluationContext ᝢ()
	{
		return this.owner.ᜉ();
	}
}
