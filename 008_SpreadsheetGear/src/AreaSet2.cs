using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// A set of cells kept as disjoint rectangles: the cells a validation or a conditional format
/// applies to. Its own methods take coordinates column first (column, row), as the callers pass
/// them; the rectangles are Range2 values.
/// </summary>
internal sealed class AreaSet2
{
	private readonly int maxColumn;
	private readonly int maxRow;
	private List<Range2> areas = new List<Range2>();

	internal AreaSet2(int maxColumn, int maxRow)
	{
		this.maxColumn = maxColumn;
		this.maxRow = maxRow;
	}

	#region reading
	internal bool IsEmpty()
	{
		return areas.Count == 0;
	}

	internal int Count()
	{
		return areas.Count;
	}

	/// <summary>
	/// The number of rectangles, after joining rectangles that together form one when merge is
	/// set.
	/// </summary>
	internal int Count(bool merge)
	{
		if (merge)
			Join();
		return areas.Count;
	}

	internal bool Contains(int column, int row)
	{
		foreach (Range2 area in areas)
		{
			if (area.Contains(row, column))
				return true;
		}
		return false;
	}

	/// <summary>
	/// True when every cell of range is in the set.
	/// </summary>
	internal bool Contains(Worksheet2.RangeImpl range)
	{
		AreaSet2 rest = new AreaSet2(maxColumn, maxRow);
		rest.AddRange(range);
		rest.RemoveAreas(this);
		return rest.IsEmpty();
	}

	/// <summary>
	/// True when every cell of range is in the set.
	/// </summary>
	internal bool Contains(Range2 range)
	{
		AreaSet2 rest = new AreaSet2(maxColumn, maxRow);
		rest.Add(range);
		rest.RemoveAreas(this);
		return rest.IsEmpty();
	}

	internal bool Intersects(int firstColumn, int firstRow, int lastColumn, int lastRow)
	{
		foreach (Range2 area in areas)
		{
			if (Overlaps(area, firstRow, firstColumn, lastRow, lastColumn))
				return true;
		}
		return false;
	}

	internal bool Intersects(Range2 range)
	{
		return Intersects(range.FirstColumn(), range.FirstRow(), range.LastColumn(), range.LastRow());
	}

	internal bool Intersects(Worksheet2.RangeImpl range)
	{
		foreach (Range2 area in range.AreaList())
		{
			if (Intersects(area))
				return true;
		}
		return false;
	}

	private static bool Overlaps(Range2 area, int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		return area.FirstRow() <= lastRow && area.LastRow() >= firstRow && area.FirstColumn() <= lastColumn && area.LastColumn() >= firstColumn;
	}
	#endregion

	#region adding and removing
	internal void Add(int firstColumn, int firstRow, int lastColumn, int lastRow)
	{
		firstColumn = Math.Max(firstColumn, 0);
		firstRow = Math.Max(firstRow, 0);
		lastColumn = Math.Min(lastColumn, maxColumn);
		lastRow = Math.Min(lastRow, maxRow);
		if (firstColumn > lastColumn || firstRow > lastRow)
			return;
		// The part already in the set is taken out first, so the rectangles stay disjoint.
		Remove(firstColumn, firstRow, lastColumn, lastRow);
		areas.Add(new Range2(firstRow, firstColumn, lastRow, lastColumn));
	}

	internal void Add(Range2 range)
	{
		Add(range.FirstColumn(), range.FirstRow(), range.LastColumn(), range.LastRow());
	}

	internal void Add(Worksheet2.RangeImpl range)
	{
		foreach (Range2 area in range.AreaList())
			Add(area);
	}

	internal void AddArea(int firstColumn, int firstRow, int lastColumn, int lastRow)
	{
		Add(firstColumn, firstRow, lastColumn, lastRow);
	}

	internal void AddRange(Worksheet2.RangeImpl range)
	{
		Add(range);
	}

	internal void AddAll(AreaSet2 other)
	{
		foreach (Range2 area in other.areas.ToArray())
			Add(area);
	}

	internal void AddAreas(AreaSet2 other)
	{
		AddAll(other);
	}

	internal void Merge(AreaSet2 other)
	{
		AddAll(other);
	}

	/// <summary>
	/// The set becomes the cells of range.
	/// </summary>
	internal void Assign(Worksheet2.RangeImpl range)
	{
		areas.Clear();
		Add(range);
	}

	/// <summary>
	/// Takes the box out of every rectangle, leaving up to four pieces of each: above, below,
	/// left and right of it.
	/// </summary>
	internal void Remove(int firstColumn, int firstRow, int lastColumn, int lastRow)
	{
		List<Range2> result = new List<Range2>(areas.Count + 4);
		foreach (Range2 area in areas)
		{
			if (!Overlaps(area, firstRow, firstColumn, lastRow, lastColumn))
			{
				result.Add(area);
				continue;
			}
			if (area.FirstRow() < firstRow)
				result.Add(new Range2(area.FirstRow(), area.FirstColumn(), firstRow - 1, area.LastColumn()));
			if (area.LastRow() > lastRow)
				result.Add(new Range2(lastRow + 1, area.FirstColumn(), area.LastRow(), area.LastColumn()));
			int top = Math.Max(area.FirstRow(), firstRow);
			int bottom = Math.Min(area.LastRow(), lastRow);
			if (area.FirstColumn() < firstColumn)
				result.Add(new Range2(top, area.FirstColumn(), bottom, firstColumn - 1));
			if (area.LastColumn() > lastColumn)
				result.Add(new Range2(top, lastColumn + 1, bottom, area.LastColumn()));
		}
		areas = result;
	}

	internal void RemoveBox(int firstColumn, int firstRow, int lastColumn, int lastRow)
	{
		Remove(firstColumn, firstRow, lastColumn, lastRow);
	}

	internal void Remove(Worksheet2.RangeImpl range)
	{
		foreach (Range2 area in range.AreaList())
			Remove(area.FirstColumn(), area.FirstRow(), area.LastColumn(), area.LastRow());
	}

	internal void Exclude(Worksheet2.RangeImpl range)
	{
		Remove(range);
	}

	internal void RemoveAreas(AreaSet2 other)
	{
		foreach (Range2 area in other.areas.ToArray())
			Remove(area.FirstColumn(), area.FirstRow(), area.LastColumn(), area.LastRow());
	}

	/// <summary>
	/// Keeps only the cells that are also in other.
	/// </summary>
	internal void IntersectWith(AreaSet2 other)
	{
		List<Range2> result = new List<Range2>();
		foreach (Range2 area in areas)
		{
			foreach (Range2 with in other.areas)
			{
				int firstRow = Math.Max(area.FirstRow(), with.FirstRow());
				int lastRow = Math.Min(area.LastRow(), with.LastRow());
				int firstColumn = Math.Max(area.FirstColumn(), with.FirstColumn());
				int lastColumn = Math.Min(area.LastColumn(), with.LastColumn());
				if (firstRow <= lastRow && firstColumn <= lastColumn)
					result.Add(new Range2(firstRow, firstColumn, lastRow, lastColumn));
			}
		}
		areas = result;
	}

	/// <summary>
	/// Joins pairs of rectangles that share a whole side into one.
	/// </summary>
	private void Join()
	{
		bool joined = true;
		while (joined)
		{
			joined = false;
			for (int i = 0; i < areas.Count && !joined; i++)
			{
				for (int j = i + 1; j < areas.Count && !joined; j++)
				{
					Range2 a = areas[i];
					Range2 b = areas[j];
					Range2 union;
					if (a.FirstColumn() == b.FirstColumn() && a.LastColumn() == b.LastColumn() && (a.LastRow() + 1 == b.FirstRow() || b.LastRow() + 1 == a.FirstRow()))
						union = new Range2(Math.Min(a.FirstRow(), b.FirstRow()), a.FirstColumn(), Math.Max(a.LastRow(), b.LastRow()), a.LastColumn());
					else if (a.FirstRow() == b.FirstRow() && a.LastRow() == b.LastRow() && (a.LastColumn() + 1 == b.FirstColumn() || b.LastColumn() + 1 == a.FirstColumn()))
						union = new Range2(a.FirstRow(), Math.Min(a.FirstColumn(), b.FirstColumn()), a.LastRow(), Math.Max(a.LastColumn(), b.LastColumn()));
					else
						continue;
					areas[i] = union;
					areas.RemoveAt(j);
					joined = true;
				}
			}
		}
	}
	#endregion

	#region cells moving
	/// <summary>
	/// The set after the block startRow..endRow by startColumn..endColumn moved by rowShift and
	/// columnShift: cells in the block move with it, cells it lands on are gone, and cells moved
	/// past the grid drop off.
	/// </summary>
	internal AreaSet2 ApplyInsert(int startRow, int startColumn, int endRow, int endColumn, int rowShift, int columnShift)
	{
		AreaSet2 result = new AreaSet2(maxColumn, maxRow);
		result.areas.AddRange(areas);
		result.Remove(startColumn, startRow, endColumn, endRow);
		result.Remove(startColumn + columnShift, startRow + rowShift, endColumn + columnShift, endRow + rowShift);
		foreach (Range2 area in areas)
		{
			int firstRow = Math.Max(area.FirstRow(), startRow);
			int lastRow = Math.Min(area.LastRow(), endRow);
			int firstColumn = Math.Max(area.FirstColumn(), startColumn);
			int lastColumn = Math.Min(area.LastColumn(), endColumn);
			if (firstRow <= lastRow && firstColumn <= lastColumn)
				result.Add(firstColumn + columnShift, firstRow + rowShift, lastColumn + columnShift, lastRow + rowShift);
		}
		return result;
	}

	internal AreaSet2 ApplyRemove(int startRow, int startColumn, int endRow, int endColumn, int rowShift, int columnShift)
	{
		return ApplyInsert(startRow, startColumn, endRow, endColumn, rowShift, columnShift);
	}

	/// <summary>
	/// Puts the cells of source inside the first box into the second box, at the same place
	/// relative to it; what this set held in the second box is replaced, and when source is this
	/// set the cells leave the first box.
	/// </summary>
	internal void CopyMoved(AreaSet2 source, int column1, int row1, int column2, int row2, int column3, int row3, int column4, int row4, int lastColumn, int lastRow)
	{
		List<Range2> moved = new List<Range2>();
		foreach (Range2 area in source.areas)
		{
			int firstRow = Math.Max(area.FirstRow(), row1);
			int lastRowInBox = Math.Min(area.LastRow(), row2);
			int firstColumn = Math.Max(area.FirstColumn(), column1);
			int lastColumnInBox = Math.Min(area.LastColumn(), column2);
			if (firstRow > lastRowInBox || firstColumn > lastColumnInBox)
				continue;
			int top = firstRow - row1 + row3;
			int left = firstColumn - column1 + column3;
			int bottom = Math.Min(lastRowInBox - row1 + row3, Math.Min(row4, lastRow));
			int right = Math.Min(lastColumnInBox - column1 + column3, Math.Min(column4, lastColumn));
			if (top <= bottom && left <= right)
				moved.Add(new Range2(top, left, bottom, right));
		}
		if (source == this)
			Remove(column1, row1, column2, row2);
		Remove(column3, row3, column4, row4);
		foreach (Range2 area in moved)
			Add(area);
	}
	#endregion

	#region text
	/// <summary>
	/// Reads a list of A1 references separated by spaces (or commas); row and column receive the
	/// top-left cell of the first.
	/// </summary>
	internal void Parse(CalcEngine workbookSet, object context, string text, ref int row, ref int column, bool multiple)
	{
		bool first = true;
		foreach (string part in text.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries))
		{
			int colon = part.IndexOf(':');
			int firstRow, firstColumn, lastRow, lastColumn;
			if (!ParseCell(colon < 0 ? part : part.Substring(0, colon), out firstRow, out firstColumn) ||
				!ParseCell(colon < 0 ? part : part.Substring(colon + 1), out lastRow, out lastColumn))
				throw new FormatException("Invalid reference '" + part + "'.");
			Add(Math.Min(firstColumn, lastColumn), Math.Min(firstRow, lastRow), Math.Max(firstColumn, lastColumn), Math.Max(firstRow, lastRow));
			if (first)
			{
				row = Math.Min(firstRow, lastRow);
				column = Math.Min(firstColumn, lastColumn);
				first = false;
			}
			if (!multiple)
				break;
		}
	}

	private static bool ParseCell(string text, out int row, out int column)
	{
		row = 0;
		column = 0;
		int i = 0;
		if (i < text.Length && text[i] == '$')
			i++;
		int letters = 0;
		while (i < text.Length && char.IsLetter(text[i]))
		{
			column = column * 26 + (char.ToUpperInvariant(text[i]) - 'A' + 1);
			i++;
			letters++;
		}
		if (i < text.Length && text[i] == '$')
			i++;
		int digits = 0;
		while (i < text.Length && char.IsDigit(text[i]))
		{
			row = row * 10 + (text[i] - '0');
			i++;
			digits++;
		}
		column--;
		row--;
		return letters != 0 && digits != 0 && i == text.Length && row >= 0 && column >= 0;
	}

	/// <summary>
	/// Writes the rectangles as A1 references separated by spaces; row and column receive the
	/// top-left cell of the first.
	/// </summary>
	internal void WriteTo(PartWriter writer, out int row, out int column)
	{
		writer.OutputWriter.WriteString(ToString(out row, out column));
	}

	internal string ToString(out int row, out int column)
	{
		row = 0;
		column = 0;
		StringBuilder text = new StringBuilder();
		for (int i = 0; i < areas.Count; i++)
		{
			Range2 area = areas[i];
			if (i == 0)
			{
				row = area.FirstRow();
				column = area.FirstColumn();
			}
			else
				text.Append(' ');
			AppendCell(text, area.FirstRow(), area.FirstColumn());
			if (!area.IsSingleCell())
			{
				text.Append(':');
				AppendCell(text, area.LastRow(), area.LastColumn());
			}
		}
		return text.ToString();
	}

	private static void AppendCell(StringBuilder text, int row, int column)
	{
		string letters = "";
		for (int c = column + 1; c > 0; c = (c - 1) / 26)
			letters = (char)('A' + (c - 1) % 26) + letters;
		text.Append(letters);
		text.Append((row + 1).ToString(CultureInfo.InvariantCulture));
	}
	#endregion

	/// <summary>
	/// Walks the rectangles of a set.
	/// </summary>
	internal struct AreaSetEnumerator
	{
		private readonly AreaSet2 set;
		private int index;

		internal AreaSetEnumerator(AreaSet2 set)
		{
			this.set = set;
			index = -1;
		}

		internal bool MoveNext()
		{
			return ++index < set.areas.Count;
		}

		internal void GetCurrent(out Range2 area)
		{
			area = set.areas[index];
		}

		internal void Reset()
		{
			index = -1;
		}
	}
}
