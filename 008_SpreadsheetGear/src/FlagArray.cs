using System;

/// <summary>
/// The sheet's column widths and flags and row heights and flags: an int for every index
/// 0..MaxIndex, kept as runs (see RunArray). Callers know several operations under more than one
/// name; each name forwards to the one implementation.
/// </summary>
internal struct FlagArray
{
	/// <summary>
	/// A run of indices first..last sharing one value.
	/// </summary>
	internal struct FormatRun
	{
		private int first;
		private int last;
		private int value;

		internal FormatRun(int first, int last, int value)
		{
			this.first = first;
			this.last = last;
			this.value = value;
		}

		public static implicit operator FormatRun(RunArray<int>.Run run)
		{
			return new FormatRun(run.first, run.last, run.value);
		}

		internal int First()
		{
			return first;
		}

		internal int Last()
		{
			return last;
		}

		internal int GetEnd()
		{
			return last;
		}

		internal void SetEnd(int value)
		{
			last = value;
		}

		internal int Value()
		{
			return value;
		}

		internal int GetFlags()
		{
			return value;
		}
	}

	private RunArray<int> store;
	/// <summary>
	/// Set on the row store, whose indices run to the last row of the grid.
	/// </summary>
	internal bool trackRows;

	internal void Initialize(int defaultValue, int maxIndex)
	{
		store.Initialize(defaultValue, maxIndex);
	}

	internal int MaxIndex()
	{
		return store.maxIndex;
	}

	internal int ᜈ()
	{
		return store.maxIndex;
	}

	internal int GetCount()
	{
		return store.count;
	}

	internal int GetRunCount()
	{
		return store.count;
	}

	internal int RunCount()
	{
		return store.count;
	}

	internal FormatRun[] Runs()
	{
		FormatRun[] result = new FormatRun[store.count];
		for (int i = 0; i < store.count; i++)
			result[i] = store.runs[i];
		return result;
	}

	#region default value
	internal int DefaultValue()
	{
		return store.defaultValue;
	}

	internal int GetDefault()
	{
		return store.defaultValue;
	}

	internal int DefaultFlags()
	{
		return store.defaultValue;
	}

	internal int ᜆ()
	{
		return store.defaultValue;
	}

	internal void SetDefault(int value)
	{
		store.defaultValue = value;
	}

	internal void SetDefaultValue(int value)
	{
		store.defaultValue = value;
	}

	internal void SetDefaultFlags(int value)
	{
		store.defaultValue = value;
	}

	internal void ᜊ(int value)
	{
		store.defaultValue = value;
	}

	internal void ᜉ(int value)
	{
		store.defaultValue = value;
	}
	#endregion

	#region lookup
	internal void GetRun(int index, out int first, out int last, out int value)
	{
		store.GetRun(index, out first, out last, out value);
	}

	internal void ᜀ(int index, out int first, out int last, out int value)
	{
		store.GetRun(index, out first, out last, out value);
	}

	/// <summary>
	/// As GetRun; hint is the stored-run position the search starts from and is left at the run
	/// found.
	/// </summary>
	internal void FindRun(int index, ref int hint, ref FormatRun run)
	{
		if (hint < 0 || hint > store.count || (hint < store.count && store.runs[hint].first > index) || (hint > 0 && store.runs[hint - 1].last >= index))
			hint = store.Find(index);
		else
			while (hint < store.count && store.runs[hint].last < index)
				hint++;
		int first, last, value;
		store.GetRun(index, out first, out last, out value);
		run = new FormatRun(first, last, value);
	}

	internal int GetValue(int index)
	{
		return store.GetValue(index);
	}

	internal int Get(int index)
	{
		return store.GetValue(index);
	}

	internal int GetFlags(int index)
	{
		return store.GetValue(index);
	}

	internal int GetIndex(int index)
	{
		return store.GetValue(index);
	}

	internal int ᜈ(int index)
	{
		return store.GetValue(index);
	}

	internal double GetWidth(int index)
	{
		return store.GetValue(index);
	}

	internal int NextChange(int index)
	{
		return store.NextChange(index);
	}

	internal int NextRunStart(int index)
	{
		return store.NextChange(index);
	}

	/// <summary>
	/// Moves index to the start of the next run; false past the last index.
	/// </summary>
	internal bool MoveNext(ref int index)
	{
		index = store.NextChange(index);
		return index <= store.maxIndex;
	}

	internal bool ᜀ(ref int index)
	{
		return store.NextStored(ref index);
	}

	/// <summary>
	/// Widens first..last over every stored run whose bits in mask differ from the default's.
	/// </summary>
	internal void ᜀ(ref int first, ref int last, int mask)
	{
		for (int i = 0; i < store.count; i++)
		{
			if ((store.runs[i].value & mask) == (store.defaultValue & mask))
				continue;
			if (store.runs[i].first < first)
				first = store.runs[i].first;
			if (store.runs[i].last > last)
				last = store.runs[i].last;
		}
	}
	#endregion

	#region changes
	internal void SetRange(int first, int last, int value)
	{
		store.SetRange(first, last, value);
	}

	internal void SetRun(int first, int last, int value)
	{
		store.SetRange(first, last, value);
	}

	internal void SetFlags(int first, int last, int value)
	{
		store.SetRange(first, last, value);
	}

	internal void ᜂ(int first, int last, int value)
	{
		store.SetRange(first, last, value);
	}

	internal void SetAt(int index, int value)
	{
		store.SetRange(index, index, value);
	}

	internal void Set(int index, int value)
	{
		store.SetRange(index, index, value);
	}

	internal void SetFlags(int index, int value)
	{
		store.SetRange(index, index, value);
	}

	internal void SetWidth(int index, int value)
	{
		store.SetRange(index, index, value);
	}

	internal void ᜂ(int index, int value)
	{
		store.SetRange(index, index, value);
	}

	internal void ᜌ(int index, int value)
	{
		store.SetRange(index, index, value);
	}

	/// <summary>
	/// Each value v of first..last becomes (v &amp; mask) | bits.
	/// </summary>
	internal void Update(int first, int last, int mask, int bits)
	{
		if (first < 0)
			first = 0;
		if (last > store.maxIndex)
			last = store.maxIndex;
		if (first > last)
			return;
		int begin, end;
		store.Materialize(first, last, out begin, out end);
		for (int i = begin; i <= end; i++)
			store.runs[i].value = (store.runs[i].value & mask) | bits;
		store.Merge();
	}

	internal void Apply(int first, int last, int mask, int bits)
	{
		Update(first, last, mask, bits);
	}

	internal void UpdateBits(int first, int last, int mask, int bits)
	{
		Update(first, last, mask, bits);
	}

	internal void Invalidate(int first, int last, int mask, int bits)
	{
		Update(first, last, mask, bits);
	}

	internal void SetBits(int first, int last, int mask, int bits)
	{
		Update(first, last, mask, bits);
	}

	/// <summary>
	/// Sets or clears the bits of mask in every value of first..last.
	/// </summary>
	internal void SetBits(int first, int last, int mask, bool set)
	{
		Update(first, last, ~mask, set ? mask : 0);
	}

	internal void ᜀ(int first, int last, int mask, bool set)
	{
		Update(first, last, ~mask, set ? mask : 0);
	}

	/// <summary>
	/// Drops the stored values of first..last, so they follow the default again.
	/// </summary>
	internal void Invalidate(int first, int last)
	{
		store.Unset(first, last);
	}

	internal void Clear()
	{
		store.count = 0;
	}

	internal void CopyFrom(ref FlagArray source, int sourceFirst, int sourceLast, int first, int last)
	{
		store.CopyFrom(ref source.store, sourceFirst, sourceLast, first, last);
	}

	/// <summary>
	/// As CopyFrom, taking only the bits of mask from the source and keeping the others.
	/// </summary>
	internal void CopyFrom(ref FlagArray source, int sourceFirst, int sourceLast, int first, int last, int mask)
	{
		int pieceCount;
		RunArray<int>.Run[] pieces = RunArray<int>.Pieces(ref source.store, sourceFirst, sourceLast, first, last, out pieceCount);
		for (int i = 0; i < pieceCount; i++)
			Update(pieces[i].first, pieces[i].last, ~mask, pieces[i].value & mask);
	}

	/// <summary>
	/// Inserts count indices at first; the new indices take the value of the index before first.
	/// </summary>
	internal void ᜇ(int first, int count)
	{
		bool stored = first > 0 && store.IsStored(first - 1);
		int fill = first > 0 ? store.GetValue(first - 1) : store.defaultValue;
		store.Insert(first, count);
		if (stored)
			store.SetRange(first, Math.Min(first + count - 1, store.maxIndex), fill);
	}

	internal void Delete(int first, int count)
	{
		store.Delete(first, count);
	}
	#endregion
}
