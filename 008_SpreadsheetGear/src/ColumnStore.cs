using System;

/// <summary>
/// The sheet's cell formats along one axis: the column defaults, the row formats, or the cell
/// formats of one column. A CellRecord for every index 0..MaxIndex, kept as runs (see RunArray);
/// unstored indices take the default record. Callers know several operations under more than one
/// name; each name forwards to the one implementation.
/// </summary>
internal struct ColumnStore
{
	private RunArray<CellRecord> store;
	/// <summary>
	/// The workbook's format table the stored records belong to.
	/// </summary>
	private CellRecord.CellReferenceKind formats;

	internal void Initialize(CellRecord.CellReferenceKind formats, CellRecord defaultRecord, int maxIndex)
	{
		this.formats = formats;
		store.Initialize(defaultRecord, maxIndex);
	}

	internal void ᜀ(CellRecord.CellReferenceKind formats, CellRecord defaultRecord, int maxIndex)
	{
		Initialize(formats, defaultRecord, maxIndex);
	}

	#region default record
	internal CellRecord GetDefault()
	{
		return store.defaultValue;
	}

	internal CellRecord DefaultValue()
	{
		return store.defaultValue;
	}

	internal CellRecord DefaultRecord()
	{
		return store.defaultValue;
	}

	internal CellRecord Common()
	{
		return store.defaultValue;
	}

	internal CellRecord ᜆ()
	{
		return store.defaultValue;
	}

	internal void SetDefault(CellRecord record)
	{
		store.defaultValue = record;
	}

	internal void AssignDefault(CellRecord record)
	{
		store.defaultValue = record;
	}

	internal void ᜂ(CellRecord record)
	{
		store.defaultValue = record;
	}

	/// <summary>
	/// The record becomes the default of every index.
	/// </summary>
	internal void SetAll(CellRecord record)
	{
		store.count = 0;
		store.defaultValue = record;
	}
	#endregion

	#region lookup
	internal void GetRun(int index, out int first, out int last, out CellRecord record)
	{
		store.GetRun(index, out first, out last, out record);
	}

	/// <summary>
	/// As GetRun; true when index lies in a stored run.
	/// </summary>
	internal bool ᜀ(int index, out int first, out int last, out CellRecord record)
	{
		store.GetRun(index, out first, out last, out record);
		return store.IsStored(index);
	}

	internal CellRecord Get(int index)
	{
		return store.GetValue(index);
	}

	internal CellRecord GetValue(int index)
	{
		return store.GetValue(index);
	}

	internal CellRecord GetFormat(int index)
	{
		return store.GetValue(index);
	}

	internal CellRecord Find(int index)
	{
		return store.GetValue(index);
	}

	internal CellRecord RecordForColumn(int index)
	{
		return store.GetValue(index);
	}

	internal CellRecord ᜇ(int index)
	{
		return store.GetValue(index);
	}

	internal CellRecord ᜆ(int index)
	{
		return store.GetValue(index);
	}

	internal int NextChange(int index)
	{
		return store.NextChange(index);
	}

	internal int NextBoundary(int index)
	{
		return store.NextChange(index);
	}

	internal int GetRunLimit(int index)
	{
		return store.NextChange(index);
	}

	internal int ᜈ(int index)
	{
		return store.NextChange(index);
	}

	internal bool FindNext(ref int index)
	{
		return store.NextStored(ref index);
	}

	internal bool ᜀ(ref int index)
	{
		return store.NextStored(ref index);
	}

	internal int LastIndex()
	{
		return store.LastStored();
	}

	internal int ᜇ()
	{
		return store.LastStored();
	}

	internal int GetCount()
	{
		return store.count;
	}

	internal int ᜅ()
	{
		return store.count;
	}

	/// <summary>
	/// The stored runs; position i of the store is GetItems()[GetItemIndex(i)].
	/// </summary>
	internal RunArray<CellRecord>.Run[] GetItems()
	{
		return store.runs;
	}

	internal RunArray<CellRecord>.Run[] ᜍ()
	{
		return store.runs;
	}

	internal int GetItemIndex(int index)
	{
		return index;
	}

	internal int ᜉ(int index)
	{
		return index;
	}

	/// <summary>
	/// Joins runs made equal by writes through GetItems.
	/// </summary>
	internal void ᜌ()
	{
		store.Merge();
	}

	internal bool IsUniform()
	{
		return store.count == 0;
	}

	internal bool ᜎ()
	{
		return store.count == 0;
	}

	internal bool IsEmptyBetween(int first, int last)
	{
		return store.IsEmpty(first, last);
	}

	internal bool IsRangeEmpty(int first, int last)
	{
		return store.IsEmpty(first, last);
	}

	internal bool IsEmptyRange(int first, int last)
	{
		return store.IsEmpty(first, last);
	}

	internal bool ᜅ(int first, int last)
	{
		return store.IsEmpty(first, last);
	}

	internal bool HasEntries(int first, int last)
	{
		return !store.IsEmpty(first, last);
	}

	/// <summary>
	/// Widens first..last over the stored runs that hold a record.
	/// </summary>
	internal void ᜀ(ref int first, ref int last)
	{
		ᜁ(ref first, ref last);
	}

	internal void ᜂ(ref int first, ref int last)
	{
		ᜁ(ref first, ref last);
	}

	/// <summary>
	/// As ᜀ(ref, ref); true when some stored run holds a record.
	/// </summary>
	internal bool ᜁ(ref int first, ref int last)
	{
		bool found = false;
		for (int i = 0; i < store.count; i++)
		{
			if (store.runs[i].value == null)
				continue;
			found = true;
			if (store.runs[i].first < first)
				first = store.runs[i].first;
			if (store.runs[i].last > last)
				last = store.runs[i].last;
		}
		return found;
	}
	#endregion

	#region changes
	internal void SetRange(int first, int last, CellRecord record)
	{
		store.SetRange(first, last, record);
	}

	internal void AssignRange(int first, int last, CellRecord record)
	{
		store.SetRange(first, last, record);
	}

	internal void SetFormatRange(int first, int last, CellRecord record)
	{
		store.SetRange(first, last, record);
	}

	internal void SetRun(int first, int last, CellRecord record)
	{
		store.SetRange(first, last, record);
	}

	internal void Fill(int first, int last, CellRecord record)
	{
		store.SetRange(first, last, record);
	}

	internal void ᜁ(int first, int last, CellRecord record)
	{
		store.SetRange(first, last, record);
	}

	internal void Set(int index, CellRecord record)
	{
		store.SetRange(index, index, record);
	}

	internal void SetValue(int index, CellRecord record)
	{
		store.SetRange(index, index, record);
	}

	internal void SetFormat(int index, CellRecord record)
	{
		store.SetRange(index, index, record);
	}

	internal void ᜀ(int index, CellRecord record)
	{
		store.SetRange(index, index, record);
	}

	internal void ᜁ(int index, CellRecord record)
	{
		store.SetRange(index, index, record);
	}

	internal void ClearRange(int first, int last)
	{
		store.Unset(first, last);
	}

	internal void ClearRun(int first, int last)
	{
		store.Unset(first, last);
	}

	internal void ᜂ(int first, int last)
	{
		store.Unset(first, last);
	}

	internal void Clear()
	{
		store.count = 0;
	}

	internal void ᜉ()
	{
		store.count = 0;
	}

	/// <summary>
	/// Gives every stored record back to the format table and empties the store.
	/// </summary>
	internal void Release()
	{
		for (int i = 0; i < store.count; i++)
		{
			if (store.runs[i].value != null && formats != null)
				formats.Release(store.runs[i].value);
		}
		store.count = 0;
	}

	internal void CopyFrom(ref ColumnStore source, int sourceFirst, int sourceLast, int first, int last)
	{
		store.CopyFrom(ref source.store, sourceFirst, sourceLast, first, last);
	}

	internal void ᜀ(ref ColumnStore source, int sourceFirst, int sourceLast, int first, int last)
	{
		store.CopyFrom(ref source.store, sourceFirst, sourceLast, first, last);
	}

	/// <summary>
	/// Becomes a copy of source.
	/// </summary>
	internal void ᜀ(ref ColumnStore source)
	{
		formats = source.formats;
		store.Initialize(source.store.defaultValue, source.store.maxIndex);
		store.runs = new RunArray<CellRecord>.Run[source.store.count + 4];
		if (source.store.count != 0)
			Array.Copy(source.store.runs, store.runs, source.store.count);
		store.count = source.store.count;
	}

	/// <summary>
	/// Writes the stored runs of staging inside sourceFirst..sourceLast onto first..last; indices
	/// staging leaves unstored keep their records.
	/// </summary>
	internal void ApplyRows(ref ColumnStore staging, int sourceFirst, int sourceLast, int first, int last)
	{
		int shift = first - sourceFirst;
		for (int i = 0; i < staging.store.count; i++)
		{
			int runFirst = Math.Max(staging.store.runs[i].first, sourceFirst);
			int runLast = Math.Min(staging.store.runs[i].last, sourceLast);
			if (runFirst <= runLast && runFirst + shift <= last)
				store.SetRange(runFirst + shift, Math.Min(runLast + shift, last), staging.store.runs[i].value);
		}
	}

	/// <summary>
	/// Inserts count indices at first holding record; later records move up by count.
	/// </summary>
	internal void ᜀ(int first, int count, CellRecord.CellReferenceKind formats, CellRecord record)
	{
		this.formats = formats;
		store.Insert(first, count);
		if (record != store.defaultValue)
			store.SetRange(first, Math.Min(first + count - 1, store.maxIndex), record);
	}

	internal void Delete(int first, int count)
	{
		store.Delete(first, count);
	}
	#endregion
}
