using System;
using System.Collections.Generic;
using SpreadsheetGear;

/// <summary>
/// A growing list of values that hands out the slot each value is stored in: a sheet keeps the
/// texts of its formula results here, and a cell keeps only the slot.
/// </summary>
internal sealed class ValuePool<T>
{
	private T[] items = new T[8];
	private int count;

	/// <summary>
	/// Stores the value in the next slot and returns the slot.
	/// </summary>
	internal int Add(T value)
	{
		if (count == items.Length)
			Array.Resize<T>(ref items, count * 2);
		items[count] = value;
		return count++;
	}

	/// <summary>
	/// The slots; the array may be longer than the number of values stored.
	/// </summary>
	internal T[] GetItems()
	{
		return items;
	}
}

/// <summary>
/// Who changed a cell and when, as a shared workbook's revision log keeps it for the cell.
/// </summary>
internal struct RevisionInfo
{
	private string author;
	private DateTime time;

	internal void CopyFrom(RevisionInfo other)
	{
		author = other.author;
		time = other.time;
	}
}

/// <summary>
/// One cell of a sheet's revision store, as ForEachPageCell hands it to its action: the sheet
/// and the cell's entry.
/// </summary>
internal sealed class SheetElement
{
	private readonly Worksheet2 sheet;
	private Worksheet2.CellAddressPair cell;

	internal SheetElement(Worksheet2 sheet)
	{
		this.sheet = sheet;
	}

	internal Worksheet2 Sheet
	{
		get { return sheet; }
	}

	internal Worksheet2.CellAddressPair Cell
	{
		get { return cell; }
	}

	internal void ᜀ(Worksheet2.CellAddressPair pair)
	{
		cell = pair;
	}
}

/// <summary>
/// Sorting of a part of an array; a stable sort keeps items that compare equal in their order, as
/// a sheet sort must.
/// </summary>
internal static class SortUtility
{
	internal static void ᜀ<T>(T[] items, int start, int count, IComparer<T> comparer, bool stable)
	{
		if (count < 2)
			return;
		if (!stable)
		{
			Array.Sort<T>(items, start, count, comparer);
			return;
		}
		T[] scratch = new T[count];
		MergeSort(items, scratch, start, start + count, comparer);
	}

	private static void MergeSort<T>(T[] items, T[] scratch, int start, int end, IComparer<T> comparer)
	{
		if (end - start < 2)
			return;
		int middle = start + (end - start) / 2;
		MergeSort(items, scratch, start, middle, comparer);
		MergeSort(items, scratch, middle, end, comparer);
		// The left item is taken on a tie, which keeps equal items in their order.
		int left = start, right = middle, next = 0;
		while (left < middle && right < end)
			scratch[next++] = comparer.Compare(items[right], items[left]) < 0 ? items[right++] : items[left++];
		while (left < middle)
			scratch[next++] = items[left++];
		while (right < end)
			scratch[next++] = items[right++];
		Array.Copy(scratch, 0, items, start, next);
	}
}

/// <summary>
/// Converts between a cell border's line kind, as the file formats store it, and the line style
/// and weight the IBorder interface shows.
/// </summary>
internal static class BorderStyleConverter
{
	/// <summary>
	/// The weight of a line kind.
	/// </summary>
	internal static BorderWeight ᜀ(BorderLineKind kind)
	{
		switch (kind)
		{
			case BorderLineKind.Hair:
				return BorderWeight.Hairline;
			case BorderLineKind.Medium:
			case BorderLineKind.MediumDashed:
			case BorderLineKind.MediumDashDot:
			case BorderLineKind.MediumDashDotDot:
			case BorderLineKind.SlantDashDot:
				return BorderWeight.Medium;
			case BorderLineKind.Thick:
			case BorderLineKind.Double:
				return BorderWeight.Thick;
			default:
				return BorderWeight.Thin;
		}
	}

	/// <summary>
	/// The line style of a line kind.
	/// </summary>
	internal static LineStyle ᜁ(BorderLineKind kind)
	{
		switch (kind)
		{
			case BorderLineKind.None:
				return LineStyle.None;
			case BorderLineKind.Dashed:
			case BorderLineKind.MediumDashed:
				return LineStyle.Dash;
			case BorderLineKind.Dotted:
				return LineStyle.Dot;
			case BorderLineKind.Double:
				return LineStyle.Double;
			case BorderLineKind.DashDot:
			case BorderLineKind.MediumDashDot:
				return LineStyle.DashDot;
			case BorderLineKind.DashDotDot:
			case BorderLineKind.MediumDashDotDot:
				return LineStyle.DashDotDot;
			case BorderLineKind.SlantDashDot:
				return LineStyle.SlantDashDot;
			default:
				return LineStyle.Continuous;
		}
	}

	/// <summary>
	/// The line kind of a line style drawn with a weight. Styles with no medium form are drawn
	/// thin whatever the weight; a double line has one weight.
	/// </summary>
	internal static BorderLineKind ᜀ(LineStyle style, BorderWeight weight)
	{
		bool heavy = weight == BorderWeight.Medium || weight == BorderWeight.Thick;
		switch (style)
		{
			case LineStyle.None:
				return BorderLineKind.None;
			case LineStyle.Dash:
				return heavy ? BorderLineKind.MediumDashed : BorderLineKind.Dashed;
			case LineStyle.Dot:
				return BorderLineKind.Dotted;
			case LineStyle.Double:
				return BorderLineKind.Double;
			case LineStyle.DashDot:
				return heavy ? BorderLineKind.MediumDashDot : BorderLineKind.DashDot;
			case LineStyle.DashDotDot:
				return heavy ? BorderLineKind.MediumDashDotDot : BorderLineKind.DashDotDot;
			case LineStyle.SlantDashDot:
				return BorderLineKind.SlantDashDot;
			default:
				switch (weight)
				{
					case BorderWeight.Hairline:
						return BorderLineKind.Hair;
					case BorderWeight.Medium:
						return BorderLineKind.Medium;
					case BorderWeight.Thick:
						return BorderLineKind.Thick;
					default:
						return BorderLineKind.Thin;
				}
		}
	}

	internal static BorderLineKind ᜀ(BorderWeight weight, LineStyle style)
	{
		return ᜀ(style, weight);
	}
}

/// <summary>
/// A set of positions 0..maxIndex kept as runs of set positions in ascending order: which columns
/// of a row carry a format, or which cells of a segment are done.
/// </summary>
internal struct CellCursor
{
	internal struct Span
	{
		private int start;
		private int end;

		internal Span(int start, int end)
		{
			this.start = start;
			this.end = end;
		}

		internal int Start()
		{
			return start;
		}

		internal int End()
		{
			return end;
		}
	}

	private Span[] runs;
	private int count;
	private int maxIndex;

	/// <summary>
	/// Every position 0..maxIndex starts set (value true) or clear.
	/// </summary>
	internal void Initialize(bool value, int maxIndex)
	{
		this.maxIndex = maxIndex;
		runs = new Span[4];
		count = 0;
		if (value)
			runs[count++] = new Span(0, maxIndex);
	}

	internal void Clear()
	{
		count = 0;
	}

	internal Span[] Runs()
	{
		return runs;
	}

	internal int RunCount()
	{
		return count;
	}

	/// <summary>
	/// The slot in Runs of the index-th set run; runs are kept in order.
	/// </summary>
	internal int RunAt(int index)
	{
		return index;
	}

	internal bool Contains(int position)
	{
		int i = FirstEndingAtOrAfter(position);
		return i < count && runs[i].Start() <= position;
	}

	internal void Set(int position, bool value)
	{
		SetRange(position, position, value);
	}

	internal void AddRun(int first, int last, bool value)
	{
		SetRange(first, last, value);
	}

	/// <summary>
	/// Sets or clears first..last; set runs that touch are joined.
	/// </summary>
	internal void SetRange(int first, int last, bool value)
	{
		if (first > last)
			return;
		if (runs == null)
			runs = new Span[4];
		Span[] result = new Span[count + 2];
		int n = 0;
		int mergedFirst = first, mergedLast = last;
		bool placed = !value;
		for (int i = 0; i < count; i++)
		{
			Span run = runs[i];
			if (value)
			{
				// Runs that overlap or touch the new run are joined into it.
				if (run.End() < (long)first - 1 || run.Start() > (long)last + 1)
				{
					if (!placed && run.Start() > last)
					{
						result[n++] = new Span(mergedFirst, mergedLast);
						placed = true;
					}
					result[n++] = run;
				}
				else
				{
					mergedFirst = Math.Min(mergedFirst, run.Start());
					mergedLast = Math.Max(mergedLast, run.End());
				}
			}
			else if (run.End() < first || run.Start() > last)
				result[n++] = run;
			else
			{
				// A cleared middle splits the run in two.
				if (run.Start() < first)
					result[n++] = new Span(run.Start(), first - 1);
				if (run.End() > last)
					result[n++] = new Span(last + 1, run.End());
			}
		}
		if (!placed)
			result[n++] = new Span(mergedFirst, mergedLast);
		runs = result;
		count = n;
	}

	/// <summary>
	/// The run holding position: a set run, or the gap between set runs (ending at maxIndex past
	/// the last one).
	/// </summary>
	internal void FindRun(int position, out int start, out int end, out bool isSet)
	{
		int i = FirstEndingAtOrAfter(position);
		if (i < count && runs[i].Start() <= position)
		{
			start = runs[i].Start();
			end = runs[i].End();
			isSet = true;
			return;
		}
		start = i > 0 ? runs[i - 1].End() + 1 : 0;
		end = i < count ? runs[i].Start() - 1 : maxIndex;
		isSet = false;
	}

	internal void ᜀ(int position, out int start, out int end, out bool isSet)
	{
		FindRun(position, out start, out end, out isSet);
	}

	private int FirstEndingAtOrAfter(int position)
	{
		int low = 0, high = count;
		while (low < high)
		{
			int middle = (low + high) / 2;
			if (runs[middle].End() < position)
				low = middle + 1;
			else
				high = middle;
		}
		return low;
	}
}

internal partial class BondFunctions
{
	/// <summary>
	/// Holds one formula for its owner (a validation's formula, a pending change): the holder
	/// takes a use of the formula it keeps and gives back the one it replaces.
	/// </summary>
	internal sealed class FormulaHolder
	{
		private Expression expression;

		internal Expression GetExpression()
		{
			return expression;
		}

		internal void SetExpression(CalculationEngine engine, Expression value)
		{
			if ((object)value == (object)expression)
				return;
			if (value != null)
				value.Prepare();
			if (expression != null)
				expression.Release(engine);
			expression = value;
		}

		internal void Assign(CalculationEngine engine, Expression value)
		{
			SetExpression(engine, value);
		}
	}
}

/// <summary>
/// How the layout code measures cells: with MeasureFormulas (the default) row heights fitted to
/// their content take the text of formula results into account as well as constants.
/// </summary>
internal static class RenderSettings
{
	private static bool measureFormulas = true;

	internal static bool MeasureFormulas()
	{
		return measureFormulas;
	}

	internal static void SetMeasureFormulas(bool value)
	{
		measureFormulas = value;
	}
}
