using System;
using System.Collections.Generic;

/// <summary>
/// A value for every index 0..MaxIndex, kept as sorted stored runs of equal values; an index no
/// stored run covers takes the default, so a change of default reaches all of them at once. The
/// common part of the sheet's row and column stores (FlagArray, ColumnStore).
/// </summary>
internal struct RunArray<T>
{
	/// <summary>
	/// One stored run: the indices first..last all hold value.
	/// </summary>
	internal struct Run
	{
		internal int first;
		internal int last;
		internal T value;

		internal Run(int first, int last, T value)
		{
			this.first = first;
			this.last = last;
			this.value = value;
		}

		internal T GetValue()
		{
			return value;
		}

		internal T ᜂ()
		{
			return value;
		}

		internal void ᜀ(T value)
		{
			this.value = value;
		}
	}

	internal Run[] runs;
	internal int count;
	internal T defaultValue;
	internal int maxIndex;

	internal void Initialize(T defaultValue, int maxIndex)
	{
		this.defaultValue = defaultValue;
		this.maxIndex = maxIndex;
		runs = new Run[4];
		count = 0;
	}

	private static bool Same(T a, T b)
	{
		return EqualityComparer<T>.Default.Equals(a, b);
	}

	/// <summary>
	/// Position of the first stored run whose last index is at or past index; count when none is.
	/// </summary>
	internal int Find(int index)
	{
		int low = 0;
		int high = count - 1;
		while (low <= high)
		{
			int mid = (low + high) >> 1;
			if (runs[mid].last < index)
				low = mid + 1;
			else
				high = mid - 1;
		}
		return low;
	}

	internal bool IsStored(int index)
	{
		int i = Find(index);
		return i < count && runs[i].first <= index;
	}

	/// <summary>
	/// The run holding index: a stored run, or the gap between stored runs with the default value.
	/// </summary>
	internal void GetRun(int index, out int first, out int last, out T value)
	{
		int i = Find(index);
		if (i < count && runs[i].first <= index)
		{
			first = runs[i].first;
			last = runs[i].last;
			value = runs[i].value;
			return;
		}
		first = i > 0 ? runs[i - 1].last + 1 : 0;
		last = i < count ? runs[i].first - 1 : maxIndex;
		value = defaultValue;
	}

	internal T GetValue(int index)
	{
		int i = Find(index);
		return i < count && runs[i].first <= index ? runs[i].value : defaultValue;
	}

	/// <summary>
	/// The first index past the run holding index.
	/// </summary>
	internal int NextChange(int index)
	{
		int first, last;
		T value;
		GetRun(index, out first, out last, out value);
		return last + 1;
	}

	/// <summary>
	/// Moves index to the first stored index after it; false when no stored run lies past index.
	/// </summary>
	internal bool NextStored(ref int index)
	{
		int i = Find(index + 1);
		if (i >= count)
			return false;
		index = Math.Max(runs[i].first, index + 1);
		return true;
	}

	/// <summary>
	/// The last stored index, -1 when nothing is stored.
	/// </summary>
	internal int LastStored()
	{
		return count == 0 ? -1 : runs[count - 1].last;
	}

	/// <summary>
	/// True when no stored run touches first..last.
	/// </summary>
	internal bool IsEmpty(int first, int last)
	{
		int i = Find(first);
		return i >= count || runs[i].first > last;
	}

	/// <summary>
	/// Splits the stored runs so that first and last + 1 start runs, storing the default in the
	/// gaps of first..last, and returns the positions of the runs inside first..last.
	/// </summary>
	internal void Materialize(int first, int last, out int begin, out int end)
	{
		Run[] result = new Run[count + 4];
		int size = 0;
		int i = 0;
		for (; i < count && runs[i].last < first; i++)
			Add(ref result, ref size, runs[i].first, runs[i].last, runs[i].value);
		if (i < count && runs[i].first < first)
			Add(ref result, ref size, runs[i].first, first - 1, runs[i].value);
		begin = size;
		int index = first;
		while (index <= last)
		{
			int runFirst, runLast;
			T value;
			GetRun(index, out runFirst, out runLast, out value);
			if (runLast > last)
				runLast = last;
			Add(ref result, ref size, index, runLast, value);
			index = runLast + 1;
		}
		end = size - 1;
		for (; i < count; i++)
		{
			if (runs[i].last > last)
				Add(ref result, ref size, Math.Max(runs[i].first, last + 1), runs[i].last, runs[i].value);
		}
		runs = result;
		count = size;
	}

	private static void Add(ref Run[] result, ref int size, int first, int last, T value)
	{
		if (size == result.Length)
			Array.Resize(ref result, size * 2 + 4);
		result[size++] = new Run(first, last, value);
	}

	/// <summary>
	/// Adds a run after the last one, joining it to that one when they touch and hold the same
	/// value.
	/// </summary>
	private static void Append(ref Run[] result, ref int size, int first, int last, T value)
	{
		if (first > last)
			return;
		if (size > 0 && result[size - 1].last + 1 == first && Same(result[size - 1].value, value))
		{
			result[size - 1].last = last;
			return;
		}
		Add(ref result, ref size, first, last, value);
	}

	/// <summary>
	/// Stores value at every index of first..last.
	/// </summary>
	internal void SetRange(int first, int last, T value)
	{
		if (first < 0)
			first = 0;
		if (last > maxIndex)
			last = maxIndex;
		if (first > last)
			return;
		Run[] result = new Run[count + 4];
		int size = 0;
		bool placed = false;
		for (int i = 0; i < count; i++)
		{
			Run run = runs[i];
			if (run.last < first)
			{
				Append(ref result, ref size, run.first, run.last, run.value);
				continue;
			}
			if (run.first < first)
				Append(ref result, ref size, run.first, first - 1, run.value);
			if (!placed)
			{
				Append(ref result, ref size, first, last, value);
				placed = true;
			}
			if (run.last > last)
				Append(ref result, ref size, Math.Max(run.first, last + 1), run.last, run.value);
		}
		if (!placed)
			Append(ref result, ref size, first, last, value);
		runs = result;
		count = size;
	}

	/// <summary>
	/// Drops the stored values of first..last, so they follow the default again.
	/// </summary>
	internal void Unset(int first, int last)
	{
		if (count == 0 || first > last)
			return;
		int begin, end;
		Materialize(first, last, out begin, out end);
		int removed = end - begin + 1;
		for (int i = end + 1; i < count; i++)
			runs[i - removed] = runs[i];
		count -= removed;
	}

	/// <summary>
	/// Copies source's values of sourceFirst..sourceLast to first..last, repeating them when the
	/// target is longer. Returns the pieces written, in order.
	/// </summary>
	internal static Run[] Pieces(ref RunArray<T> source, int sourceFirst, int sourceLast, int first, int last, out int pieceCount)
	{
		Run[] pieces = new Run[8];
		pieceCount = 0;
		int length = sourceLast - sourceFirst + 1;
		int target = first;
		while (length > 0 && target <= last)
		{
			int sourceIndex = sourceFirst + (target - first) % length;
			int runFirst, runLast;
			T value;
			source.GetRun(sourceIndex, out runFirst, out runLast, out value);
			int targetLast = Math.Min(target + Math.Min(runLast, sourceLast) - sourceIndex, last);
			Add(ref pieces, ref pieceCount, target, targetLast, value);
			target = targetLast + 1;
		}
		return pieces;
	}

	internal void CopyFrom(ref RunArray<T> source, int sourceFirst, int sourceLast, int first, int last)
	{
		int pieceCount;
		Run[] pieces = Pieces(ref source, sourceFirst, sourceLast, first, last, out pieceCount);
		for (int i = 0; i < pieceCount; i++)
			SetRange(pieces[i].first, pieces[i].last, pieces[i].value);
	}

	/// <summary>
	/// Inserts count indices at first: later values move up by count and those pushed past the
	/// last index are lost. The new indices are left unstored.
	/// </summary>
	internal void Insert(int first, int count)
	{
		if (count <= 0 || first > maxIndex)
			return;
		Run[] result = new Run[this.count + 4];
		int size = 0;
		for (int i = 0; i < this.count; i++)
		{
			Run run = runs[i];
			if (run.last < first)
			{
				Append(ref result, ref size, run.first, run.last, run.value);
				continue;
			}
			if (run.first < first)
				Append(ref result, ref size, run.first, first - 1, run.value);
			int shiftedFirst = Math.Max(run.first, first) + count;
			if (shiftedFirst <= maxIndex)
				Add(ref result, ref size, shiftedFirst, Math.Min(run.last + count, maxIndex), run.value);
		}
		runs = result;
		this.count = size;
	}

	/// <summary>
	/// Removes count indices at first: later values move down by count and the indices freed at
	/// the end follow the default.
	/// </summary>
	internal void Delete(int first, int count)
	{
		if (count <= 0)
			return;
		int last = first + count - 1;
		Run[] result = new Run[this.count + 4];
		int size = 0;
		for (int i = 0; i < this.count; i++)
		{
			Run run = runs[i];
			if (run.last < first)
				Append(ref result, ref size, run.first, run.last, run.value);
			else if (run.first > last)
				Append(ref result, ref size, run.first - count, run.last - count, run.value);
			else
			{
				if (run.first < first)
					Append(ref result, ref size, run.first, first - 1, run.value);
				if (run.last > last)
					Append(ref result, ref size, first, run.last - count, run.value);
			}
		}
		runs = result;
		this.count = size;
	}

	/// <summary>
	/// Joins neighbouring stored runs that touch and hold the same value.
	/// </summary>
	internal void Merge()
	{
		int kept = 0;
		for (int i = 0; i < count; i++)
		{
			if (kept > 0 && runs[kept - 1].last + 1 == runs[i].first && Same(runs[kept - 1].value, runs[i].value))
				runs[kept - 1].last = runs[i].last;
			else
				runs[kept++] = runs[i];
		}
		count = kept;
	}
}
