/*
 * Implements the worksheet range object: set operations between ranges, offsetting, sorting, data
 * tables, merging and unmerging, grouping, saving, parsing and writing addresses, export to a
 * DataTable, and per-run reads and writes of column and row attributes. A range is held as `area`
 * (area 0) plus, for multi-area ranges, an array from GetAreas() whose later entries are areas 1
 * and up, so most loops handle `area` first and then walk from index 1. Set operations go through
 * AreaSet2 over a 16384 by 1048576 grid and come back as a range via FromAreaSet. Mutating methods
 * first call MergeCells2 (which calls the sheet's EnsureLock), then validate the shape, then
 * change the sheet and finish with RaiseChange.
 */
using System;
using System.Collections.Generic;

internal partial class Worksheet2
{
	#region Range
	internal partial class RangeImpl
	{
		public SpreadsheetGear.IRange Intersect(SpreadsheetGear.IRange range2)
		{
			// The cast requires range2 to be a RangeImpl. A range on a different sheet, or one
			// that does not overlap, gives null.
			RangeImpl o2 = (RangeImpl)range2;
			if (ReferenceEquals(sheet, o2.sheet))
			{
				// The sum is 2 only when both ranges are single areas, which takes the cheaper
				// rectangle path; anything else goes through two area sets.
				if (AreaCount2() + o2.AreaCount2() == 2)
				{
					// Works on a copy of `area`, so IntersectWith does not change this range.
					Range2 rect = area;
					if (rect.IntersectWith(o2.area))
					{
						rect.ClearIfPoint();
						return new RangeImpl(sheet, rect);
					}
				}
				else
				{
					AreaSet2 b = new AreaSet2(16383, 1048575);
					b.Add(this);
					AreaSet2 b2 = new AreaSet2(16383, 1048575);
					b2.Add(o2);
					b.IntersectWith(b2);
					if (b.Count() != 0)
						return FromAreaSet(sheet, b);
				}
			}
			return null;
		}

		public void Merge()
		{
			MergeCells2();
			SetMergeState(true);
		}

		public SpreadsheetGear.IRange Offset(int row, int col)
		{
			// A null array means a single-area range.
			Range2[] areas = GetAreas();
			if (areas == null)
			{
				Range2 rectangle = area;
				// Shifting can push the rectangle off the grid; for example, shifting a range that
				// starts on row 0 by row = -1 makes IsValid false, and the method throws instead
				// of returning.
				rectangle.Shift(row, col);
				if (rectangle.IsValid())
					return new RangeImpl(sheet, rectangle, Mode());
			}
			else
			{
				// Every area is shifted, and one invalid area is enough to make the whole call
				// throw; the entry mode carries over to the result.
				Range2[] rectangles = new Range2[areas.Length];
				bool valid = true;
				for (int areaIndex = 0; areaIndex < areas.Length; areaIndex++)
				{
					Range2 rect = areas[areaIndex];
					rect.Shift(row, col);
					valid &= rect.IsValid();
					rectangles[areaIndex] = rect;
				}
				if (valid)
					return new RangeImpl.MultiAreaRange(sheet, rectangles, Mode());
			}
			throw new InvalidOperationException("Invalid range.");
		}

		public void SaveAs(string filename, SpreadsheetGear.FileFormat fileFormat)
		{
			sheet.OwnerWorkbook.SaveRange(sheet, this, filename, fileFormat);
		}

		public byte[] SaveToMemory(SpreadsheetGear.FileFormat fileFormat)
		{
			return sheet.OwnerWorkbook.SaveRange(sheet, this, fileFormat);
		}

		public void SaveToStream(System.IO.Stream stream, SpreadsheetGear.FileFormat fileFormat)
		{
			sheet.OwnerWorkbook.SaveRange(sheet, this, stream, fileFormat);
		}

		public void Select()
		{
			sheet.CellGrid.RangeSelection = this;
		}

		public void Sort(SpreadsheetGear.SortOrientation orientation, bool caseSensitive, params SpreadsheetGear.SortKey[] keys)
		{
			// The sort requires a single area on an editable part of the sheet, and cell state is
			// gathered before any key is checked.
			MergeCells2();
			CheckSingleArea();

			GetCellState(false, true, false, true);

			sheet.CheckRangeEditable(area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn());

			// Keys are offsets inside the range: with Rows orientation and a 3-column range, valid
			// keys are 0 through 2; otherwise the row count sets the limit.
			int maxKey = (orientation == SpreadsheetGear.SortOrientation.Rows ? ColumnCount : RowCount) - 1;

			for (int i = 0; i < keys.Length; i++)
			{
				SpreadsheetGear.SortKey key = keys[i];
				if (key.Key < 0 || key.Key > maxKey)
					throw new ArgumentOutOfRangeException("Invalid sort key index.");
			}

			// The nesting count is raised around the sort and lowered in finally, so an exception
			// in the comparer still leaves the count balanced.
			GetWorkbookSet().IncrementNesting();
			try
			{
				RefreshDisplay(false);
				bool upd = false;

				// SortRows returns whether anything moved and sets `upd` when the worksheet must
				// raise its own change event as well.
				bool changed = new Worksheet2.SortIndex.SortComparer(sheet, area, orientation, caseSensitive, keys).SortRows(ref upd);

				sheet.SetRangeFlag(area.FirstColumn(), area.LastColumn(), changed);
				RaiseChange(PageState.Value1);
				if (upd)
					GetWorksheet().RaiseChanged(AlignKind.Align6);
			}
			finally
			{
				GetWorkbookSet().DecrementNesting();
			}
		}

		public SpreadsheetGear.IRange Subtract(SpreadsheetGear.IRange range2)
		{
			// A range on another sheet is returned unchanged. A subtraction that removes
			// everything gives null.
			if (ReferenceEquals(sheet, range2.Worksheet))
			{
				AreaSet2 a = new AreaSet2(16383, 1048575);
				a.Add(this);
				a.Exclude((RangeImpl)range2);
				if (!a.IsEmpty())
					return FromAreaSet(sheet, a);
				else
					return null;
			}
			else
				return this;
		}

		/// <summary>
		/// The range's first row and first column hold the inputs and headers of the table; the
		/// result cells start one row down and one column right. For a table at rows 2–6 and
		/// columns 1–4, results fill rows 3–6 and columns 2–4.
		/// </summary>
		public void Table(SpreadsheetGear.IRange rowInput, SpreadsheetGear.IRange columnInput)
		{
			MergeCells2();
			CheckSingleArea();

			if (area.RowCount() < 2 || area.ColumnCount() < 2)
				throw new System.ArgumentException("Data table requires at least two rows and two columns.");

			int comparandFirstRow = area.FirstRow() + 1;
			int comparandFirstColumn = area.FirstColumn() + 1;
			sheet.GetCellStateIn(true, false, true, true, comparandFirstRow, comparandFirstColumn, area.LastRow(), area.LastColumn());

			Cell tableRowIndices = default(Cell);
			Cell tableColumnIndices = default(Cell);

			// hasRow and hasColumn tell CreateDataTable which input cells were given; each input
			// must be exactly one cell.
			bool hasRow = false;
			bool hasColumn = false;

			RangeImpl rowInputRange = (RangeImpl)rowInput;
			RangeImpl columnInputRange = (RangeImpl)columnInput;

			if (rowInputRange != null)
			{
				hasRow = true;
				tableRowIndices = new Cell(rowInputRange.area.FirstRow(), rowInputRange.area.FirstColumn());
				rowInputRange.CheckSingleCellOnly();
				if (columnInputRange != null)
				{
					hasColumn = true;
					tableColumnIndices = new Cell(columnInputRange.area.FirstRow(), columnInputRange.area.FirstColumn());
					columnInputRange.CheckSingleCellOnly();
				}
			}
			else if (columnInputRange != null)
			{
				hasColumn = true;
				tableRowIndices = new Cell(columnInputRange.area.FirstRow(), columnInputRange.area.FirstColumn());
				columnInputRange.CheckSingleCellOnly();
			}
			else throw new ArgumentException("At least one input cell must be specified.");

			int lastRow = area.LastRow();
			int lastCol = area.LastColumn();
			// Old data-table content in the result block is cleared before the new table formula
			// is created and stored over the same block.
			sheet.ClearDataTableArea(comparandFirstRow, comparandFirstColumn, lastRow, lastCol);
			sheet.SetRangeFlag(comparandFirstColumn, lastCol, true);

			BondFunctions.Expression td = sheet.Ranges().CreateDataTable(sheet, comparandFirstRow, comparandFirstColumn, comparandFirstRow, comparandFirstColumn, lastRow, lastCol, tableRowIndices, tableColumnIndices, hasRow, hasColumn, false, false);

			sheet.SetDataTableFormula(td, comparandFirstRow, comparandFirstColumn, comparandFirstRow, comparandFirstColumn, lastRow, lastCol, true);
			RaiseChange(PageState.Value1);
		}

		public void Ungroup()
		{
			MergeCells2();
			SetOutlineLevel(-1);
		}

		public SpreadsheetGear.IRange Union(SpreadsheetGear.IRange range2)
		{
			// Unlike Intersect and Subtract, a range on another sheet throws here instead of
			// returning null or this.
			CheckSameSheet(range2);
			AreaSet2 bf = new AreaSet2(16383, 1048575);
			bf.Add(this);
			bf.Add((RangeImpl)range2);
			return FromAreaSet(sheet, bf);
		}

		public void UnMerge()
		{
			MergeCells2();
			SetMergeState(false);
		}

		/// <summary>
		/// Creates a one-cell range with no entry-mode flags set.
		/// </summary>
		internal RangeImpl(Worksheet2 sheet, Cell cellRef)
		{
			this.sheet = sheet;
			area.start = cellRef;
			area.end = cellRef;
		}

		internal RangeImpl(Worksheet2 sheet, int row, int column)
		{
			area.start.Row(row);
			area.end.Row(row);
			area.start.Column(column);
			area.end.Column(column);
			this.sheet = sheet;
		}

		internal RangeImpl(Worksheet2 sheet, Range2 rect)
		{
			area = rect;
			this.sheet = sheet;

		}

		internal RangeImpl(Worksheet2 sheet, Range2 rect, EntireFlags mergeFlags)
		{
			this.sheet = sheet;
			area = rect;
			SetMode(mergeFlags);
		}

		internal RangeImpl CloneFor(Worksheet2 sheet)
		{
			if (AreaCount2() == 1)
				return new RangeImpl(sheet, area, Mode());
			else
				return new MultiAreaRange(sheet, ((MultiAreaRange)this).GetAreas(), Mode());
		}

		/// <summary>
		/// Copies only the rectangle from `range`; its entry mode is not set here.
		/// </summary>
		RangeImpl(Worksheet2 sheet, RangeImpl range)
		{
			this.sheet = sheet;
			this.area = range.area;
		}

		/// <summary>
		/// Always builds a MultiAreaRange, even when the list holds one rectangle.
		/// </summary>
		internal static RangeImpl FromAreas(Worksheet2 sheet, System.Collections.Generic.List<Range2> rectangles)
		{
			return new MultiAreaRange(sheet, rectangles.ToArray());
		}

		/// <summary>
		/// Expects at least one rectangle: the callers in this file pass a set they have checked as
		/// non-empty, or one built from two ranges. A set of one rectangle gives a plain RangeImpl,
		/// and larger sets fill an array in enumeration order.
		/// </summary>
		internal static RangeImpl FromAreaSet(Worksheet2 sheet, AreaSet2 regionSet)
		{
			AreaSet2.AreaSetEnumerator e = new AreaSet2.AreaSetEnumerator(regionSet);
			int rectangleCount = regionSet.Count();
			e.MoveNext();
			Range2 barRec;
			e.GetCurrent(out barRec);
			if (rectangleCount == 1)
				return new RangeImpl(sheet, barRec);

			Range2[] rectangles = new Range2[rectangleCount];
			rectangles[0] = barRec;
			int rectangleIndex = 1;
			while (e.MoveNext())
				e.GetCurrent(out rectangles[rectangleIndex++]);
			return new MultiAreaRange(sheet, rectangles);
		}

		/// <summary>
		/// Reads a list of range references separated by spaces, the same form WriteTo produces.
		/// One reference gives a plain range; two or more give a multi-area range whose first area
		/// is the first reference.
		/// </summary>
		internal static RangeImpl Parse(Worksheet2 sheet, CodeMap sortTable, string input)
		{
			Range2 rectFirstCell = default(Range2);
			System.Collections.Generic.List<Range2> rectangles = null;

			int i = 0;
			int rangeCount = 0;
			CalcEngine workbenchContext = sheet.Workbook;
			while (i < input.Length)
			{
				// The workbook's shared formula buffer is reused for each token, so it is emptied
				// before the next token is collected.
				workbenchContext.formulaBuffer.SetLength(0);
				do
				{
					// The character is consumed before the test, so the space that ends a token is
					// skipped and never appended.
					char c = input[i++];
					if (c == ' ')
						break;
					workbenchContext.formulaBuffer.Append(c);
				} while (i != input.Length);

				FormatCursor cr = new FormatCursor(sortTable, workbenchContext.formulaBuffer);
				Range2 r;
				// Any token that does not parse as a range ends the read through
				// ThrowCorruptStream.
				if (cr.TryParseRange(0, 0, out r, (SpreadsheetGear.ReferenceStyle)1, false, false))
				{
					if (rangeCount == 0)
						rectFirstCell = r;
					else
					{
						// The list is created only when a second reference appears, and it is
						// seeded with the first one saved earlier.
						if (rectangles == null)
						{
							rectangles = new System.Collections.Generic.List<Range2>();
							rectangles.Add(rectFirstCell);
						}
						rectangles.Add(r);
					}
					rangeCount++;
				}
				else
					workbenchContext.ThrowCorruptStream();
			}
			if (rangeCount == 1)
				return new RangeImpl(sheet, rectFirstCell);
			else
				return FromAreas(sheet, rectangles);
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsEntireColumn()
		{
			// Primary marks a range that spans entire columns: SetOutlineLevel and GetUniformStyle
			// pair it with the column flags, and NotifyRangeChanged widens it to every row.
			return (Mode() & EntireFlags.Primary) != 0;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal bool HasHyperlinks()
		{
			// A cached object that has gone stale counts as none, so this is false both when
			// nothing is cached and when the cache is out of date.
			return RangeCacheValue != null && RangeCacheValue.IsCurrent();
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsEntireRow()
		{
			// Secondary marks a range that spans entire rows, paired with the row flags in
			// CellFlags.
			return (Mode() & EntireFlags.Secondary) != 0;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsSingleCell()
		{
			// A multi-area range is never a single cell, even if its first area is a single cell.
			return area.IsSingleCell() && GetAreas() == null;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal CodeMap GetNameCollection() { return sheet.GetCodeMap(); }

		/// <summary>
		/// The base class always has one area.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal virtual int AreaCount2() { return 1; }

		[System.Runtime.CompilerServices.SpecialName]
		internal Worksheet2 GetWorksheet2() { return sheet; }

		internal void EnsureSingleCell()
		{
			if (!IsSingleCell())
				throw new System.InvalidOperationException("Active cell range must be a single cell.");
		}

		internal void CheckSameSheet(SpreadsheetGear.IRange range)
		{
			if (!ReferenceEquals(this.sheet, range.Worksheet))
				throw new System.InvalidOperationException("Unable to perform operation on separate sheets.");
		}

		/// <summary>
		/// Notifies the row span of each area; areas 1 and up come from GetArea2.
		/// </summary>
		internal void InvalidateCells()
		{
			sheet.NotifyShapeRows(area.FirstRow(), area.LastRow());
			for (int k = 1; k < this.AreaCount2(); k++)
			{
				Range2 rectangle1 = GetArea2(k);
				sheet.NotifyShapeRows(rectangle1.FirstRow(), rectangle1.LastRow());
			}
		}

		internal bool ContainsCell(int row, int col)
		{
			// Area 0 is `area`, so the array search starts at index 1 through the pre-increment.
			if (area.Contains(row, col))
				return true;
			else
			{
				Range2[] areas = GetAreas();
				if (areas != null)
				{
					int i = 0;
					while (++i < areas.Length)
					{
						if (areas[i].Contains(row, col))
							return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Searches the areas in a circle starting at areaIndex and wrapping to 0, so a caller can
		/// pass the last hit as a hint. With 3 areas and areaIndex 2, the order is 2, 0, 1. On a
		/// hit areaIndex is updated; on a miss it is left unchanged.
		/// </summary>
		internal bool FindAreaContaining(int row, int col, ref int areaIndex)
		{
			int k = areaIndex;
			int areaCount = this.AreaCount2();
			do
			{
				if (GetArea2(k).Contains(row, col))
				{
					areaIndex = k;
					return true;
				}
				if (++k == areaCount)
					k = 0;
			} while (k != areaIndex);
			return false;
		}

		internal bool IsSameAs(RangeImpl range)
		{
			// Area 0, the mode and the sheet must all match before the extra areas are compared.
			if (!area.MatchesExactlyRef(ref range.area) || Mode() != range.Mode() || sheet != range.sheet)
				return false;
			Range2[] areas = GetAreas(), rangeAreas = range.GetAreas();
			if (areas != null)
			{
				// Both ranges must have the same number of extra areas, and they must match in the
				// same order; index 0 was already checked through `area`.
				if (rangeAreas != null && areas.Length == rangeAreas.Length)
				{
					for (int i = 1; i < areas.Length; i++)
					{
						if (!areas[i].MatchesExactlyRef(ref rangeAreas[i]))
							return false;
					}
					return true;
				}
			}
			else if (rangeAreas == null)
				return true;
			return false;
		}

		/// <summary>
		/// Returns a new range in which each area is widened by ExpandByOne; the mode carries over
		/// and this range is left unchanged.
		/// </summary>
		internal RangeImpl CopyRange()
		{
			Range2[] areas = GetAreas();
			if (areas == null)
			{
				Range2 rect = area;
				rect.ExpandByOne();
				return new RangeImpl(sheet, rect, Mode());
			}
			Range2[] rects = new Range2[areas.Length];
			for (int i = 0; i < areas.Length; i++)
			{
				Range2 rect = areas[i];
				rect.ExpandByOne();
				rects[i] = rect;
			}
			return new MultiAreaRange(sheet, rects, Mode());
		}

		internal void CopyFrom(RangeImpl range)
		{
			CalcEngine workbenchContext = sheet.Workbook;
			// A relocator is registered only when the source still belongs to the same calculation
			// engine, its workbook is still in that set, and its sheet is still in that workbook;
			// otherwise the call does nothing.
			if (ReferenceEquals(range.GetWorkbookSet(), workbenchContext)
				&& workbenchContext.ContainsWorkbook(range.sheet.OwnerWorkbook)
				&& range.sheet.OwnerWorkbook.ContainsSheet(range.sheet))
				new BondFunctions.RangeRelocator(range.sheet, range.area.FirstRow(), range.area.FirstColumn(), range.area.LastRow(), range.area.LastColumn(), sheet, area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn()).Register();
		}

		internal void UnprotectCells()
		{
			// Runs only when the sheet protects contents. It walks the cells through a cursor and
			// unlocks each protected one, marking it changed.
			if (sheet.ProtectContents)
			{
				RangeImpl.CellCursor e = new RangeImpl.CellCursor(this, false);
				while (e.GetCurrentCell() != null)
				{
					if (e.GetCurrentCell().IsProtected())
					{
						CellRecord page = e.CurrentArea();
						page.SetLocked(false);
						page.SetChanged(true);
					}
					e.Flush();
				}
			}
		}

		/// <summary>
		/// Builds address text for the first area only. A full-column or full-row area is cut down
		/// to the sheet's current SelectionRange after RefreshBounds updates it.
		/// </summary>
		internal string GetAddress2()
		{
			Range2 firstArea = area;
			if (firstArea.IsFullColumn() || firstArea.IsFullRow())
			{
				sheet.RefreshBounds();
				if (firstArea.IsFullColumn())
				{
					firstArea.LastRow(sheet.SelectionRange.LastRow());
				}
				if (firstArea.IsFullRow())
				{
					firstArea.LastColumn(sheet.SelectionRange.LastColumn());
				}
			}
			return sheet.GetRangeText(firstArea.FirstRow(), firstArea.FirstColumn(), firstArea.LastRow(), firstArea.LastColumn());
		}

		/// <summary>
		/// Exports one area to a DataTable. Unless NoColumnHeaders is set, the first row supplies
		/// the column names and is not exported as data.
		/// </summary>
		internal System.Data.DataTable ToDataTable(int preferredArea, SpreadsheetGear.Data.GetDataFlags dataFlags)
		{
			System.Data.DataTable dataTable = new System.Data.DataTable();

			Range2 rect = GetArea2(preferredArea);

			int row = rect.FirstRow();
			if ((dataFlags & SpreadsheetGear.Data.GetDataFlags.NoColumnHeaders) == 0)
			{
				for (int c = rect.FirstColumn(); c <= rect.LastColumn(); c++)
				{
					string columnName = sheet.GetValueText(row, c);
					dataTable.Columns.Add(columnName);
				}
				row++;
			}
			else
			{
				// Generated names count from 1 within the area; an area covering sheet columns 3–5
				// gets Column1, Column2 and Column3.
				for (int c = rect.FirstColumn(); c <= rect.LastColumn(); c++)
					dataTable.Columns.Add("Column" + (c - rect.FirstColumn() + 1));
			}

			// Column types come only from the first data row. A column whose cell there is empty,
			// or holds a type other than number, text or logical, keeps the DataTable default
			// type.
			if ((dataFlags & SpreadsheetGear.Data.GetDataFlags.NoColumnTypes) == 0)
			{
				if (row <= rect.LastRow())
				{
					for (int c = rect.FirstColumn(); c <= rect.LastColumn(); c++)
					{
						System.Data.DataColumn dataColumn = dataTable.Columns[c - rect.FirstColumn()];
						Calculation2 src = sheet.GetColumnCells(c);
						if (src.HasValue(row))
						{
							if ((dataFlags & SpreadsheetGear.Data.GetDataFlags.FormattedText) != 0)
								dataColumn.DataType = typeof(System.String);
							else
							{
								switch (src.GetValueType(row))
								{
									case SpreadsheetGear.ValueType.Number:
										dataColumn.DataType = typeof(System.Double);
										break;
									case SpreadsheetGear.ValueType.Text:
										dataColumn.DataType = typeof(System.String);
										break;
									case SpreadsheetGear.ValueType.Logical:
										dataColumn.DataType = typeof(System.Boolean);
										break;
								}
							}
						}
					}
				}
			}

			// FormattedText exports the displayed text of each cell; otherwise the stored objects
			// are exported. A single value array is refilled for each row.
			if ((dataFlags & SpreadsheetGear.Data.GetDataFlags.FormattedText) != 0)
			{
				string[] values = new string[rect.ColumnCount()];
				for (; row <= rect.LastRow(); row++)
				{
					for (int c = rect.FirstColumn(); c <= rect.LastColumn(); c++)
						values[c - rect.FirstColumn()] = sheet.GetValueText(row, c);
					dataTable.Rows.Add(values);
				}
			}
			else
			{
				object[] values = new object[rect.ColumnCount()];
				for (; row <= rect.LastRow(); row++)
				{
					for (int c = rect.FirstColumn(); c <= rect.LastColumn(); c++)
						values[c - rect.FirstColumn()] = sheet.GetObject(row, c);
					dataTable.Rows.Add(values);
				}
			}
			return dataTable;
		}

		internal TextMetrics GetNumberFormatter()
		{
			return sheet.GetTextMetrics();
		}

		/// <summary>
		/// Index 0 reads `area` directly, so a single-area range never needs the areas array.
		/// </summary>
		internal Range2 GetArea2(int areaIndex)
		{
			if (areaIndex != 0)
				return GetAreas()[areaIndex];
			else
				return area;
		}

		/// <summary>
		/// Requires one area that spans entire rows or columns. Column flags are adjusted for
		/// Primary and row flags for Secondary, and the call fails when neither adjustment
		/// succeeds.
		/// </summary>
		internal void SetOutlineLevel(int outlineLevel)
		{
			CheckSingleArea();
			CheckRowsOrColumns();
			sheet.EnsureLayout();

			bool success = false;

			if ((Mode() & EntireFlags.Primary) != 0)
			{
				success = sheet.AdjustOutlineLevel(ref sheet.flags, area.FirstColumn(), area.LastColumn(), outlineLevel);
				sheet.DisplayOptions.MarkColumnsDirty();
			}

			if ((Mode() & EntireFlags.Secondary) != 0)
			{
				success |= sheet.AdjustOutlineLevel(ref sheet.CellFlags, area.FirstRow(), area.LastRow(), outlineLevel);
				sheet.DisplayOptions.MarkRowsDirty();
			}

			if (!success)
				throw new System.InvalidOperationException("Outline level cannot be set " + (outlineLevel > 0 ? "higher." : "lower."));

			RaiseChange(PageState.Value8);

		}

		/// <summary>
		/// Requires no entire rows or columns and no single-cell area. Each area updates the
		/// sheet's list of merged areas, compacting it in place.
		/// </summary>
		internal void SetMergeState(bool setMerged)
		{
			CheckNotEntireRowOrColumn();
			CheckNotSingleCell();
			GetCellState(true, true, true, true);

			Range2[] mergedSubranges = sheet.MergeAreas;
			int mergedRangesCount = sheet.MergeAreaCount;

			int i = 0;
			do
			{
				bool insertedMerged = false;
				int mergeIndex = 0;

				Range2 rectangleI = GetArea2(i);

				// Entries that overlap the area are dropped and the others shift down to
				// mergeIndex. When merging, the first overlapping slot takes the new area, so
				// overlapping merges are replaced by one entry.
				for (int j = 0; j < mergedRangesCount; j++)
				{	// INTERSECT the rectangle with the set of merged subranges.

					if (mergedSubranges[j].OverlapsRange(rectangleI))
					{
						if (!insertedMerged & setMerged)
						{
							mergedSubranges[mergeIndex++] = rectangleI;
							insertedMerged = true;
						}
					}
					else
					{
						if (mergeIndex != j)
							mergedSubranges[mergeIndex] = mergedSubranges[j];
						mergeIndex++;
					}
				}

				// When nothing overlapped, the area is appended. A full array grows to mergeIndex
				// * 3 / 2 + 1, so 4 entries give room for 7, and an empty or null list gets room
				// for 1.
				if (!insertedMerged & setMerged)
				{
					if (mergedSubranges == null || mergeIndex == mergedSubranges.Length)
					{
						Range2[] newSubranges = new Range2[mergeIndex * 3 / 2 + 1];
						if (mergeIndex != 0)
							Array.Copy(mergedSubranges, newSubranges, mergeIndex);
						mergedSubranges = newSubranges;
					}

					mergedSubranges[mergeIndex++] = rectangleI;
				}

				mergedRangesCount = mergeIndex;

				// Only a merge of more than one cell changes cell content. Everything except the
				// top-left cell is cleared: first the cells below it in the first column, then all
				// the columns to its right.
				if (setMerged & (rectangleI.RowCount() > 1 || rectangleI.ColumnCount() > 1))
				{

					if (rectangleI.RowCount() > 1)
					{
						sheet.ClearCellRange(rectangleI.FirstRow() + 1, rectangleI.FirstColumn(), rectangleI.LastRow(), rectangleI.FirstColumn(), false);
						sheet.ClearNotes(rectangleI.FirstRow() + 1, rectangleI.FirstColumn(), rectangleI.LastRow(), rectangleI.FirstColumn());
						sheet.ClearStoredFormats(rectangleI.FirstRow() + 1, rectangleI.FirstColumn(), rectangleI.LastRow(), rectangleI.FirstColumn());
					}

					if (rectangleI.ColumnCount() > 1)
					{
						sheet.ClearCellRange(rectangleI.FirstRow(), rectangleI.FirstColumn() + 1, rectangleI.LastRow(), rectangleI.LastColumn(), false);
						sheet.ClearNotes(rectangleI.FirstRow(), rectangleI.FirstColumn() + 1, rectangleI.LastRow(), rectangleI.LastColumn());
						sheet.ClearStoredFormats(rectangleI.FirstRow(), rectangleI.FirstColumn() + 1, rectangleI.LastRow(), rectangleI.LastColumn());
					}

					PageState excludeDirections;
					// Stops at the first cell in row-major order for which IsHidden is true. If
					// that cell is not the top-left one, it is copied into the top-left cell.
					// Setting row to LastRow before the break also ends the outer loop.
					for (int row = rectangleI.FirstRow(); row <= rectangleI.LastRow(); row++)
					{
						for (int col = rectangleI.FirstColumn(); col <= rectangleI.LastColumn(); col++)
						{
							if (sheet.IsHidden(row, col))
							{
								if (row != rectangleI.FirstRow() || col != rectangleI.FirstColumn())
								{
									excludeDirections = PageState.Value0;
									sheet.CopyCells(sheet, row, col, row, col, rectangleI.FirstRow(), rectangleI.FirstColumn(), rectangleI.FirstRow(), rectangleI.FirstColumn(), true, false, false, true, true, false, false, SpreadsheetGear.PasteOperation.None, false, ref excludeDirections, false, true, true, false, false);
								}
								row = rectangleI.LastRow();
								break;
							}
						}
					}


					// The non-anchor cells are flagged as merged in the same two blocks that were
					// cleared above.
					if (rectangleI.RowCount() > 1)
						sheet.MarkMerged(rectangleI.FirstRow() + 1, rectangleI.FirstColumn(), rectangleI.LastRow(), rectangleI.FirstColumn(), true);
					if (rectangleI.ColumnCount() > 1)
						sheet.MarkMerged(rectangleI.FirstRow(), rectangleI.FirstColumn() + 1, rectangleI.LastRow(), rectangleI.LastColumn(), true);

					sheet.SpreadMergedFormat(rectangleI.FirstRow(), rectangleI.FirstColumn(), rectangleI.LastRow(), rectangleI.LastColumn());
				}

			} while (++i < AreaCount2());


			// The compacted array and count are written back only after every area has been
			// handled.
			sheet.MergeAreas = mergedSubranges;
			sheet.MergeAreaCount = mergedRangesCount;

			sheet.OnMergeAreasChanged();

			RaiseChange(PageState.Value1);
		}

		internal void RaiseChange(PageState stale)
		{
			sheet.RaiseRangeChanged(this, stale);
		}

		internal void Notify()
		{
			sheet.NotifyRange(this);
		}

		[System.Runtime.CompilerServices.SpecialName]
		RangeImpl.CellFormat GetHyperlinks()
		{
			if (RangeCacheValue == null)
				RangeCacheValue = new CellFormat(this);
			return RangeCacheValue;
		}

		void ResetHyperlinks()
		{
			if (sheet.HasHyperlinkList())
			{
				for (int i = 0; i < AreaCount2(); i++)
				{
					Range2 rect = GetArea2(i);
					sheet.ApplyRowStyles(rect.FirstRow(), rect.FirstColumn(), rect.LastRow(), rect.LastColumn());
				}
			}
		}

		/// <summary>
		/// Gathers cell state for each area and ORs the results. After each extra area the First
		/// bit is cleared, so it can appear in the result only for a one-area range.
		/// </summary>
		internal CopyFlags GetCellState(bool getFormula, bool getValue, bool getIndex, bool getColor)
		{
			CopyFlags perfBits = sheet.GetCellStateIn(getFormula, getValue, getIndex, getColor, area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn());
			int areaCount = AreaCount2();
			for (int i = 1; i < areaCount; i++)
			{
				Range2 rect = GetArea2(i);
				perfBits |= sheet.GetCellStateIn(getFormula, getValue, getIndex, getColor, rect.FirstRow(), rect.FirstColumn(), rect.LastRow(), rect.LastColumn());
				perfBits &= ~CopyFlags.First;
			}
			return perfBits;
		}

		/// <summary>
		/// Each mutating method in this file calls this first, before any validation.
		/// </summary>
		private void MergeCells2()
		{
			sheet.EnsureLock();
		}

		private void CheckNotEntireRowOrColumn()
		{
			if ((Mode() & (EntireFlags.Primary | EntireFlags.Secondary)) != 0)
				throw new InvalidOperationException("Operation is not valid for entire rows or columns.");
		}

		private void CheckNotSingleCell()
		{
			// Throws if any area, not only the first, is a single cell.
			bool invalid = area.IsSingleCell();
			if (GetAreas() != null)
			{
				for (int i = 1; i < GetAreas().Length; i++)
					invalid |= GetAreas()[i].IsSingleCell();
			}
			if (invalid)
				throw new InvalidOperationException("Operation is not valid for single cells.");
		}

		internal void CheckSingleCellOnly()
		{
			CheckNotEntireRowOrColumn();
			if (!IsSingleCell())
				throw new InvalidOperationException("Operation is valid only for single cells.");
		}

		private void CheckSingleColumn()
		{
			// The product is 1 only for one area that is one column wide. Two one-column areas
			// give 2 and throw.
			if (AreaCount2() * area.ColumnCount() != 1)
				throw new InvalidOperationException("Operation is valid only for single columns.");
		}

		private void CheckSingleRow()
		{
			if (AreaCount2() * area.RowCount() != 1)
				throw new InvalidOperationException("Operation is valid only for single rows.");
		}

		internal void CheckSingleArea()
		{
			if (AreaCount2() != 1)
				throw new InvalidOperationException("Operation is invalid for multiple areas.");
		}

		private void CheckRowsOrColumns()
		{
			if ((Mode() & (EntireFlags.Primary | EntireFlags.Secondary)) == 0)
				throw new InvalidOperationException("Operation is valid only for rows or columns.");
		}

		/// <summary>
		/// With `sheet.hasHyperlinks` set, the row count becomes the number of visible rows in
		/// `area`; if there are none, the method reports that and returns false. isHoriz swaps the
		/// counts. If mergeRect is not a whole multiple of the counts, it is cut to one block from
		/// its top-left: for counts 2×3 and a 5×3 mergeRect, 5 % 2 = 1, so it becomes 2×3.
		/// </summary>
		bool ExpandToGrid(ref Range2 mergeRect, bool isHoriz, out bool hiddenOneOrMoreHidden)
		{
			hiddenOneOrMoreHidden = false;
			int rh = area.RowCount();
			int cw = area.ColumnCount();
			if (sheet.hasHyperlinks)
			{
				rh = sheet.CountVisibleRange(ref sheet.CellFlags, area.FirstRow(), area.LastRow());
				if (rh == 0)
				{
					hiddenOneOrMoreHidden = true;
					return false;
				}
			}

			if (isHoriz)
			{
				int t = rh;
				rh = cw;
				cw = t;
			}

			if ((mergeRect.RowCount() % rh) != 0 || (mergeRect.ColumnCount() % cw) != 0)
			{
				int r = mergeRect.FirstRow() + rh - 1, c = mergeRect.FirstColumn() + cw - 1;
				MetricsProvider.CheckCell(r, c);
				mergeRect.LastRow(r);
				mergeRect.LastColumn(c);
				return true;
			}
			return false;
		}

		internal void WriteTo(PartWriter bw)
		{
			CalcEngine dictionary = sheet.get_WorkbookSet2();
			bool firstArea = true;
			// The areas are separated by one space, which is the separator Parse splits on.
			for (int i = 0; i < AreaCount2(); i++)
			{
				Range2 rect = GetArea2(i);
				if (firstArea)
					firstArea = false;
				else
					bw.OutputWriter.WriteString(" ");
				bw.WriteBuffer(dictionary.BuildAddressBuffer(rect.FirstRow(), rect.FirstColumn(), rect.LastRow(), rect.LastColumn()));
			}
		}

		/// <summary>
		/// Walks the columns of each area in runs. A run ends at the first boundary in either
		/// ProtectionOptions or `sheet.flags`, and a column with bit 0x0008 set counts as 0. At the
		/// first run whose value differs, success becomes false and the walk stops; the first value
		/// is then converted through GetOverflowLength.
		/// </summary>
		double GetRowHeight(out bool success)
		{
			TextMetrics f = GetNumberFormatter();
			int column1 = area.FirstColumn();
			int column2 = area.LastColumn();
			int width = -1;
			success = true;
			int areaIndex = 0;
			for (; ; )
			{
				// Starts past the area's end, then shrinks to whichever run ends first, so each
				// step covers columns that share one value.
				int firstColumnInFormatRun = column2 + 1;
				int runStart;
				int runEnd;
				int currentWidth;
				sheet.ProtectionOptions.GetRun(column1, out runStart, out runEnd, out currentWidth);
				if (firstColumnInFormatRun > runEnd + 1)
					firstColumnInFormatRun = runEnd + 1;

				int hfAttrs;
				sheet.flags.GetRun(column1, out runStart, out runEnd, out hfAttrs);
				if ((hfAttrs & 0x0008) != 0)
					currentWidth = 0;

				if (firstColumnInFormatRun > runEnd + 1)
					firstColumnInFormatRun = runEnd + 1;

				if (width != currentWidth)
				{
					if (width == -1)
						width = currentWidth;
					else
					{
						success = false;
						break;
					}
				}

				if ((column1 = firstColumnInFormatRun) > column2)
				{
					Range2[] areas = GetAreas();
					if (areas == null)
						break;
					if (++areaIndex == areas.Length)
						break;
					column1 = areas[areaIndex].FirstColumn();
					column2 = areas[areaIndex].LastColumn();
				}
			}
			return f.GetOverflowLength(width);
		}

		private SpreadsheetGear.IRange CreateEntireRange(EntireFlags kind)
		{
			Range2[] areas = GetAreas();
			if (areas == null)
			{
				Range2 rect = area;
				if ((kind & EntireFlags.Secondary) != 0)
					rect.SpanAllColumns();
				if ((kind & EntireFlags.Primary) != 0)
					rect.SpanAllRows();
				return new RangeImpl(sheet, rect, kind);
			}
			Range2[] rects = new Range2[areas.Length];
			Array.Copy(areas, rects, areas.Length);
			for (int i = 0; i < rects.Length; i++)
			{
				if ((kind & EntireFlags.Secondary) != 0)
					rects[i].SpanAllColumns();
				if ((kind & EntireFlags.Primary) != 0)
					rects[i].SpanAllRows();
			}
			return new MultiAreaRange(sheet, rects, kind);
		}

		/// <summary>
		/// Returns the low three bits of the flags, the field SetIndent writes. Column flags are
		/// read for Primary and row flags for Secondary. uniform is true only if every run seen has
		/// the same value; with neither mode set, the result is 0 and uniform stays false.
		/// </summary>
		private int GetUniformStyle(out bool uniform)
		{
			bool found = uniform = false;
			int level = 0;
			for (int pass = 0; pass < 2; pass++)
			{
				int first, last;
				FlagArray flags;
				if (pass == 0)
				{
					if ((Mode() & EntireFlags.Primary) == 0)
						continue;
					first = area.FirstColumn();
					last = area.LastColumn();
					flags = sheet.flags;
				}
				else
				{
					if ((Mode() & EntireFlags.Secondary) == 0)
						continue;
					first = area.FirstRow();
					last = area.LastRow();
					flags = sheet.CellFlags;
				}
				int areaIndex = 0;
				for (; ; )
				{
					if (found)
					{
						if (level != (flags.GetValue(first) & 7))
						{
							uniform = false;
							break;
						}
					}
					else
					{
						level = flags.GetValue(first) & 7;
						found = uniform = true;
					}
					// Moves run by run rather than cell by cell. Once past the area's end, the
					// walk moves to the next area of the same kind.
					first = flags.NextRunStart(first);
					if (first > last)
					{
						Range2[] areas = GetAreas();
						if (areas == null)
							break;
						if (++areaIndex == areas.Length)
							break;
						if (pass == 0)
						{
							first = areas[areaIndex].FirstColumn();
							last = areas[areaIndex].LastColumn();
						}
						else
						{
							first = areas[areaIndex].FirstRow();
							last = areas[areaIndex].LastRow();
						}
					}
				}
			}
			return level;
		}

		/// <summary>
		/// Walks the rows of each area in runs of CellFlags. Bit 0x0008 makes a row count as 0.
		/// Otherwise rows with neither 0x0100 nor 0x0020 set are auto-fitted first, and the value
		/// is then read from CellLevels.
		/// </summary>
		private double GetColumnWidth(out bool uniform)
		{
			int row1 = area.FirstRow();
			int row2 = area.LastRow();
			int height = -1;
			uniform = true;
			int areaIndex = 0;
			for (; ; )
			{
				int nextRow = row2 + 1;
				int runStart, runEnd, currentHeight, attrs;
				sheet.CellFlags.GetRun(row1, out runStart, out runEnd, out attrs);
				if (nextRow > runEnd + 1)
					nextRow = runEnd + 1;
				if ((attrs & 0x0008) == 0)
				{
					if ((attrs & 0x0120) == 0)
						sheet.AutoFitRows(row1, Math.Min(row2, runEnd), runEnd);
					sheet.CellLevels.GetRun(row1, out runStart, out runEnd, out currentHeight);
					if (nextRow > runEnd + 1)
						nextRow = runEnd + 1;
				}
				else
					currentHeight = 0;

				if (height != currentHeight)
				{
					if (height == -1)
						height = currentHeight;
					else
					{
						uniform = false;
						break;
					}
				}

				if ((row1 = nextRow) > row2)
				{
					Range2[] areas = GetAreas();
					if (areas == null)
						break;
					if (++areaIndex == areas.Length)
						break;
					row1 = areas[areaIndex].FirstRow();
					row2 = areas[areaIndex].LastRow();
				}
			}
			// Stored values are in twentieths, so 300 returns 15.0. When values differ, uniform is
			// false and the first value is returned.
			return height / 20d;
		}

		/// <summary>
		/// Converts fontSize to column units and writes them to each area's columns. Zero units
		/// writes no value for a partial span, and sets 0x0008 along with the flag.
		/// </summary>
		void SetRowHeight(double fontSize)
		{
			MetricsProvider.CheckWidth(fontSize);
			sheet.EnsureLayout();
			NotifyRangeChanged(false, true, false);

			_ = sheet.OwnerWorkbook;

			int widthUnits = GetNumberFormatter().ToMaxColumnUnits(fontSize);

			int column1 = area.FirstColumn();
			int column2 = area.LastColumn();

			int attrsValue = ~(0x0008 | 0x0020 | 0x0040);
			int widthFlag = (widthUnits == 0 ? 0x0028 : 0x0020);

			for (int i = 0; ; )
			{
				// An area covering every column (0 through 16383) resets the default instead: bit
				// 0x0020 is dropped from the mask and the flag, the per-column values are cleared,
				// and the new default is stored.
				if (column1 != 0 || column2 != 16383)
				{
					if (widthUnits != 0)
						sheet.ProtectionOptions.SetRange(column1, column2, widthUnits);
				}
				else
				{
					attrsValue &= ~0x0020;
					widthFlag &= ~0x0020;
					sheet.flags.SetDefault((sheet.flags.GetDefault() & attrsValue) | widthFlag);
					sheet.ProtectionOptions.Clear();
					sheet.ProtectionOptions.SetDefault(widthUnits);
					sheet.HasProtectionRecord = true;
				}

				sheet.flags.Update(column1, column2, attrsValue, widthFlag);
				Range2[] areas = GetAreas();
				// Stops after `area` for a single-area range; otherwise continues through index 1
				// and up of the areas array.
				if (areas == null || ++i == areas.Length)
					break;
				column1 = areas[i].FirstColumn();
				column2 = areas[i].LastColumn();
			}

			RaiseChange(PageState.Value6);
		}

		/// <summary>
		/// Writes heightFlag into the low three bits (mask ~0x0007) of the column flags for Primary
		/// and the row flags for Secondary, and marks those lines dirty for display.
		/// </summary>
		void SetIndent(int heightFlag)
		{
			if ((Mode() & EntireFlags.Primary) != 0)
			{
				sheet.flags.Update(area.FirstColumn(), area.LastColumn(), ~0x0007, heightFlag);
				sheet.DisplayOptions.MarkColumnsDirty();
			}

			if ((Mode() & EntireFlags.Secondary) != 0)
			{
				sheet.CellFlags.Update(area.FirstRow(), area.LastRow(), ~0x0007, heightFlag);
				sheet.DisplayOptions.MarkRowsDirty();
			}
		}

		/// <summary>
		/// Reports each area to ApplyDrawingLayout. Entire-row ranges are widened to all columns (0
		/// through 16383) and entire-column ranges to all rows (0 through 1048575), and both checks
		/// run again for every area.
		/// </summary>
		void NotifyRangeChanged(bool formula, bool value, bool merge)
		{
			int firstRow = area.FirstRow();
			int lastRow = area.LastRow();
			int firstColumn = area.FirstColumn();
			int lastColumn = area.LastColumn();
			int i = 0;
			for (; ; )
			{
				if (IsEntireRow())
				{
					firstColumn = 0;
					lastColumn = 16383;
				}
				if (IsEntireColumn())
				{
					firstRow = 0;
					lastRow = 1048575;
				}
				sheet.ApplyDrawingLayout(firstRow, firstColumn, lastRow, lastColumn, formula, value, merge);
				if (++i == AreaCount2())
					break;
				Range2 rectangleI = GetArea2(i);
				firstRow = rectangleI.FirstRow();
				firstColumn = rectangleI.FirstColumn();
				lastRow = rectangleI.LastRow();
				lastColumn = rectangleI.LastColumn();
			}
		}
	}
	#endregion
}
