using System;
using System.Collections;
using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;

internal partial class Worksheet2 : WorksheetBase, IWorksheet, ISheet, IPrintable, IValues, IWorksheetExtras, ITab, IEqualityKey<Worksheet2>
{
	/// <summary>
	/// Represents a <c>SpreadsheetGear.IRange</c> on a Worksheet.
	/// </summary>
	internal partial class RangeImpl : SpreadsheetGear.IRange, IEnumerable, IPrintable, IHyperlinks
	{
		private const NumberFormat2.FormatFlags NumberFormatCategoryMask = (NumberFormat2.FormatFlags)0xFDFD;

		/// <summary>
		/// Remove all of the hyperlinks in the range.
		/// </summary>
		void SpreadsheetGear.IHyperlinks.Delete()
		{
			MergeCells2();
			CellBand.FormatStore links = sheet.PivotTables;
			int count = links.Count();
			// Counting down from the last index means deleting an item never moves one still to be
			// visited, if removal shifts the items after it.
			while (count-- != 0)
			{
				CellBand link = links.GetItem(count);
				// Only the first area of this range is tested for overlap.
				if (link.GetArea().Intersects(area))
				{
					link.Delete();
				}
			}
		}

		/// <summary>
		/// Determines whether two specified Range instances are equal.
		/// </summary>
		public override bool Equals(Object obj)
		{
			RangeImpl range = obj as RangeImpl;
			if (range != null)
			{
				if (this.sheet == range.sheet
					&& AreaCount2() == range.AreaCount2()
					&& Mode() == range.Mode()
					&& this.area.MatchesExactly(range.area))
				{
					// Index 0 is skipped because the first areas were already compared through
					// area. A multi-area range holds that same first area at GetAreas()[0].
					for (int j = 1; j < AreaCount2(); j++)
					{
						if (!GetAreas()[j].MatchesExactly(range.GetAreas()[j]))
						{
							return false;
						}
					}

					return true;
				}
			}

			return false;
		}

		public override int GetHashCode()
		{
			// Only the sheet, the mode and the first area feed the hash. Ranges that Equals treats
			// as equal therefore always hash alike, while ranges that differ only in later areas
			// share a hash.
			return HashUtil.CombineTwo(
				HashUtil.CombineTwo(
					HashUtil.CombineTwo(
						HashUtil.CombineTwo(
							HashUtil.CombineTwo(this.sheet.GetBaseHashCode(), (int)Mode()),
							area.FirstColumn()),
						area.LastColumn()),
					area.FirstRow()),
				area.LastRow());
		}

		public override string ToString()
		{
			// The sheet prefix is added only when the sheet belongs to a workbook.
			if (sheet.Workbook != null)
				return sheet + "!" + Address;
			return Address;
		}

		/// <summary>
		/// Returns the range for a reference relative to the upper left corner of this range.
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName("Item")]
		public SpreadsheetGear.IRange this[string reference]
		{
			get
			{
				MergeCells2();
				Range2 r;

				CalcEngine workbook = sheet.Workbook;
				// The workbook's shared address buffer is overwritten here, so its content only
				// holds until the next call that uses it.
				workbook.refBuffer.Assign(reference);
				FormatCursor e = new FormatCursor(GetNameCollection(), workbook.refBuffer);
				int anchorRow = area.FirstRow();
				int anchorColumn = area.FirstColumn();
				int count = 0;
				Range2[] others = null;
				while (true)
				{
					// A reference that fails to parse, or whose shifted rows or columns fall
					// outside the sheet, is retried as a defined name. The lookup tries a name
					// visible from this sheet first, then a workbook-level lookup on the raw text.
					// A name found this way returns its own range, ignoring this range's position
					// and any areas already parsed. A name with no target is rejected.
					if (!e.GetNextRange(anchorRow, anchorColumn, out r, ReferenceStyle.A1, true, false) || !r.IsFullColumn() && !MetricsProvider.IsValidRows(r.FirstRow() + anchorRow, r.LastRow() + anchorRow) || !r.IsFullRow() && !MetricsProvider.IsValidColumns(r.FirstColumn() + anchorColumn, r.LastColumn() + anchorColumn))
					{
						BondFunctions.NameReference name = sheet.Book.GetNames().Find(ref e, sheet, true);
						if (name == null)
							name = sheet.Book.GetNames().Find(workbook.refBuffer, null);
						if (name != null && name.GetTarget() != null)
							return name.GetRange(sheet);

						throw new ArgumentException(workbook.GetLocale().InvalidReference);
					}

					r.ClearIfPoint();
					// The first area is held only in r. From the second area on, every area goes
					// into others, which grows by one slot per area, so its length ends equal to
					// the area count. For "A1,B2,C3" the array ends with three entries.
					if (0 != count++)
					{
						if (count >= others.Length)
						{
							Range2[] newOthers = new Range2[count];
							ArrayCopy.Copy(others, newOthers, count - 1);
							others = newOthers;
						}

						others[count - 1] = r;
					}

					e.SkipSpaces();
					// Stopping short of the end of the text means trailing input that is not a
					// reference, which is rejected rather than ignored.
					if (!e.HasNext())
					{
						if (e.IsEOF())
						{
							break;
						}
						else
						{
							throw new ArgumentException(workbook.GetLocale().InvalidReference);
						}
					}

					// Once a second area is known to follow, the array is created with the first
					// area in slot 0 and room for the next.
					if (count == 1)
					{
						others = new Range2[2];
						others[0] = r;
					}
				}

				if (others == null)
				{
					// Parsed references are relative to the first cell of this range. With this
					// range starting at C3 (row 2, column 2, zero-based), "A1" gives C3 and
					// "B2:C3" gives D4:E5.
					if (MetricsProvider.IsValidArea(r.FirstRow() + anchorRow, r.FirstColumn() + anchorColumn, r.LastRow() + anchorRow, r.LastColumn() + anchorColumn))
					{
						// Optimize for the single range case.
						r.Shift(anchorRow, anchorColumn);
						return new RangeImpl(sheet, r);
					}
					else
					{
						throw new ArgumentException(workbook.GetLocale().InvalidReference);
					}
				}

				// Walks the collected areas from last to first, checking each against the sheet
				// bounds after the offset and shifting it in place. r starts as the last area,
				// which was both stored and kept.
				int index = others.Length - 1;
				while (true)
				{
					if (MetricsProvider.IsValidArea(r.FirstRow() + anchorRow, r.FirstColumn() + anchorColumn, r.LastRow() + anchorRow, r.LastColumn() + anchorColumn))
					{
						r.Shift(anchorRow, anchorColumn);
						others[index] = r;
					}
					else
					{
						throw new ArgumentException(workbook.GetLocale().InvalidReference);
					}

					if (index == 0)
					{
						break;
					}

					r = others[--index];
				}

				return new MultiAreaRange(sheet, others);
			}
		}

		/// <summary>
		/// Returns a single cell relative to the upper left corner of this range.
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName("Item")]
		public SpreadsheetGear.IRange this[int row, int col]
		{
			get
			{
				// Offsets are zero-based from the first cell, so [0, 0] is the top-left cell of
				// this range. A negative offset is accepted as long as the result is still a valid
				// cell.
				row += area.FirstRow();
				col += area.FirstColumn();
				if (MetricsProvider.IsValidCell(row, col))
				{
					return new RangeImpl(sheet, row, col);
				}
				else
				{
					throw new System.ArgumentException(sheet.Book.GetCulture().InvalidCellRange);
				}
			}
		}

		/// <summary>
		/// Returns a block of cells relative to the upper left corner of this range.
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName("Item")]
		public SpreadsheetGear.IRange this[int row1, int column1, int row2, int column2]
		{
			get
			{
				// Both corners are offset from the first cell; e.g. on a range at B2, [0, 0, 1, 1]
				// gives B2:C3.
				row1 += area.FirstRow();
				row2 += area.FirstRow();
				column1 += area.FirstColumn();
				column2 += area.FirstColumn();
				if (MetricsProvider.IsValidArea(row1, column1, row2, column2))
				{
					return new RangeImpl(sheet, new Range2(row1, column1, row2, column2));
				}
				else
				{
					throw new System.ArgumentException(sheet.Book.GetCulture().InvalidCellRange);
				}
			}
		}

		/// <summary>
		/// Gets/sets whether to align text with left, right or general alignment
		/// with additional indent.
		/// </summary>
		public bool AddIndent
		{
			get
			{
				return GetHyperlinks().Bold();
			}
			set
			{
				MergeCells2();
				GetCellState(false, false, false, true);
				bool anyChanges = false;
				CellCursor e = new CellCursor(this, false);
				while (e.GetCurrentCell() != null)
				{
					// A cell is written when its value differs or its alignment is not yet marked
					// defined, so setting a value equal to an inherited one still makes it
					// explicit. The change event is raised only if some cell was written.
					if (e.GetCurrentCell().AddIndent() != value || !e.GetCurrentCell().AlignmentDefined())
					{
						CellRecord cf = e.CurrentArea();
						cf.SetAddIndent(value);
						cf.SetAlignmentDefined(true);
						anyChanges = true;
					}

					// Flush runs on every pass, changed or not; nothing else in the loop moves the
					// cursor on.
					e.Flush();
				}

				if (anyChanges)
				{
					RaiseChange(PageState.Value2);
				}
			}
		}

		/// <summary>
		/// Return true if all of the ranges in this <see cref="IRange"/> define whether or not add indent is used.
		/// </summary>
		public bool AddIndentDefined
		{
			get
			{
				return GetHyperlinks().Italic();
			}
		}

		/// <summary>
		/// Returns the absolute A1 address for this <see cref="IRange"/>.
		/// </summary>
		public string Address
		{
			get
			{
				return GetAddress(true, true, ReferenceStyle.A1, false, null);
			}
		}

		/// <summary>
		/// Gets whether the cells can be edited based upon worksheet protection.
		/// </summary>
		public bool AllowEdit
		{
			get
			{
				// Without content protection every cell is editable, whatever its lock state.
				if (!sheet.ProtectContents)
				{
					return true;
				}

				CellFormat cf = GetHyperlinks();
				return !cf.Rotated() && cf.Vertical();
			}
		}

		/// <summary>
		/// Gets the number of areas in the range.
		/// </summary>
		public int AreaCount
		{
			get
			{
				return AreaCount2();
			}
		}

		/// <summary>
		/// Gets an enumerator which contains each area of the range as another IRange.
		/// </summary>
		public IAreas Areas
		{
			get
			{
				return new AreaCollection(this);
			}
		}

		/// <summary>
		/// Return the merged <see cref="IBorders"/> object for the range.
		/// </summary>
		public IBorders Borders
		{
			get
			{
				return GetHyperlinks().Borders2();
			}
		}

		public IRange Cells
		{
			get
			{
				return WithKind(EntireFlags.None);
			}
		}

		private RangeImpl WithKind(EntireFlags cellsOrColumnsOrRows)
		{
			// Returns this instance when the mode already matches; otherwise returns a new range
			// over the same areas with the requested mode.
			if (Mode() == cellsOrColumnsOrRows)
			{
				return this;
			}

			Range2[] areas = GetAreas();
			if (areas == null)
			{
				return new RangeImpl(sheet, area, cellsOrColumnsOrRows);
			}
			else
			{
				return new MultiAreaRange(sheet, areas, cellsOrColumnsOrRows);
			}
		}

		/// <summary>
		/// The first column in the range.
		/// </summary>
		public int Column
		{
			get
			{
				return area.FirstColumn();
			}
		}

		/// <summary>
		/// Return the number of columns in the range, which may include hidden cells.
		/// </summary>
		public int ColumnCount
		{
			get
			{
				return area.ColumnCount();
			}
		}

		/// <summary>
		/// Returns an IRange for all of the columns within this range.
		/// </summary>
		public IRange Columns
		{
			get
			{
				return WithKind(EntireFlags.Primary);
			}
		}

		/// <summary>
		/// Gets/sets the width of the columns.
		/// </summary>
		public double ColumnWidth
		{
			get
			{
				MergeCells2();
				bool _;
				return GetRowHeight(out _);
			}
			set
			{
				MergeCells2();
				SetRowHeight(value);
			}
		}

		/// <summary>
		/// Return true if all of the columns in this <see cref="IRange"/> define the column width.
		/// </summary>
		public bool ColumnWidthDefined
		{
			get
			{
				MergeCells2();
				bool columnWidthDefined;
				GetRowHeight(out columnWidthDefined);
				return columnWidthDefined;
			}
		}

		/// <summary>
		/// Returns the comment of the first cell, or null.
		/// </summary>
		public IComment Comment
		{
			get
			{
				MergeCells2();
				// Only a single cell is accepted.
				CheckSingleCellOnly();
				// A sheet with no shape collection yields null.
				DrawingContainer.ShapeImpl.ShapeCollection sc = sheet.ShapeCollection;
				return sc != null ? sc.GetCommentAt(Row, Column) : null;
			}
		}

		/// <summary>
		/// Return the number of rows for entire rows, the number of columns for entire columns, and otherwise the cell count.
		/// <para/>
		/// Throws an InvalidOperationException if the count exceeds Int32.MaxValue.
		/// </summary>
		public int Count
		{
			get
			{
				// For entire rows or entire columns, only the first area's row or column count is
				// returned.
				if (IsEntireRow())
				{
					return area.RowCount();
				}
				else if (IsEntireColumn())
				{
					return area.ColumnCount();
				}
				else
				{
					// A full sheet holds 1,048,576 × 16,384 = 17,179,869,184 cells, far past
					// int.MaxValue, so Count throws where CellCount does not.
					long count = CellCount;
					if (count <= int.MaxValue)
					{
						return (int)count;
					}
					else
					{
						throw new System.InvalidOperationException(string.Format
							("IRange.Count of {0} cannot be returned as an Int32, use IRange.CellCount.", count));
					}
				}
			}
		}

		/// <summary>
		/// Return a count of the number of cells in the range, which may include hidden or empty cells.
		/// </summary>
		public long CellCount
		{
			get
			{
				long count = area.CellCount();
				Range2[] areas = GetAreas();
				if (areas != null)
				{
					// Areas are summed as given, so a cell in two overlapping areas is counted
					// twice.
					for (int j = 1; j < areas.Length; j++)
					{
						count += areas[j].CellCount();
					}
				}

				return count;
			}
		}

		/// <summary>
		/// Return an <see cref="IRange"/> which represents the entire array in which the first cell
		/// is contained, or null if not contained in an array formula.
		/// </summary>
		public IRange CurrentArray
		{
			get
			{
				MergeCells2();
				Calculation2.CellCalculation rangeInfo = sheet.GetInfo(area.FirstRow(), area.FirstColumn());
				if (!rangeInfo.IsEmpty() && rangeInfo.Formula().IsArray())
				{
					return new RangeImpl(sheet, rangeInfo.Formula().GetArrayRange());
				}
				else
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Return an <see cref="IRange"/> which represents the entire contiguous block of cells in which the first cell
		/// is contained.
		/// </summary>
		public IRange CurrentRegion
		{
			get
			{
				MergeCells2();
				Range2 rect = new Range2(area.FirstRow(), area.FirstColumn());
				sheet.ExpandToCurrentRegion(ref rect);
				// This same instance is returned when the region equals the first area.
				return !rect.MatchesExactly(area) ? new RangeImpl(sheet, rect) : this;
			}
		}

		public IRange EndDown
		{
			get
			{
				MergeCells2();
				return new RangeImpl(sheet,
					sheet.FindNearestVisibleColumn(area.start.Row(), area.start.Column(), 1), area.start.Column());
			}
		}

		public IRange EndLeft
		{
			get
			{
				MergeCells2();
				return new RangeImpl(sheet, area.start.Row(),
					sheet.FindNearestVisibleRow(area.start.Row(), area.start.Column(), -1));
			}
		}

		public IRange EndRight
		{
			get
			{
				MergeCells2();
				return new RangeImpl(sheet, area.start.Row(),
					sheet.FindNearestVisibleRow(area.start.Row(), area.start.Column(), 1));
			}
		}

		public IRange EndUp
		{
			get
			{
				MergeCells2();
				return new RangeImpl(sheet,
					sheet.FindNearestVisibleColumn(area.start.Row(), area.start.Column(), -1), area.start.Column());
			}
		}

		/// <summary>
		/// Return an <see cref="IRange"/> which represents the entire column(s) for this <see cref="IRange"/>.
		/// </summary>
		public IRange EntireColumn
		{
			get
			{
				return CreateEntireRange(EntireFlags.Primary);
			}
		}

		/// <summary>
		/// Return an <see cref="IRange"/> which represents the full range of merged cells that contain this range.  This
		/// will simply return the current range if this range does not overlap with a merged cell range.
		/// </summary>
		public IRange EntireMergeArea
		{
			get
			{
				MergeCells2();
				Range2 rect = area;
				bool expanded = sheet.ExpandToCover(ref rect);
				Range2[] areas = GetAreas();
				if (areas == null)
				{
					// No copy is made until some area actually expands. Areas that do not expand
					// keep their original value through the copy, and this is returned when none
					// expanded.
					return expanded ? new RangeImpl(sheet, rect) : this;
				}
				else
				{
					Range2[] others = null;
					int j = 0;
					while (true)
					{
						if (expanded)
						{
							if (others == null)
							{
								others = new Range2[areas.Length];
								ArrayCopy.Copy(areas, others, others.Length);
							}

							others[j] = rect;
						}

						if (++j == areas.Length)
						{
							break;
						}

						rect = areas[j];
						expanded = sheet.ExpandToCover(ref rect);
					}

					return others != null ? new MultiAreaRange(sheet, others) : this;
				}
			}
		}

		/// <summary>
		/// Return an <see cref="IRange"/> which represents the entire row(s) for this <see cref="IRange"/>.
		/// </summary>
		public IRange EntireRow
		{
			get
			{
				return CreateEntireRange(EntireFlags.Secondary);
			}
		}

		/// <summary>
		/// Return the cell formula, value or text as entered by the user for the first cell.
		/// </summary>
		public string Entry
		{
			get
			{
				MergeCells2();
				return sheet.GetResultText(area.FirstRow(), area.FirstColumn(), false);
			}
		}

		/// <summary>
		/// Return the merged <see cref="IFont" /> object for the range.
		/// </summary>
		public IFont Font
		{
			get
			{
				return GetHyperlinks().Font2();
			}
		}

		/// <summary>
		/// Returns an <see cref="IFormatConditions"/> collection for this range.
		/// </summary>
		public IFormatConditions FormatConditions
		{
			get
			{
				return new FormatConditionCollection(this);
			}
		}

		public bool FormatConditionsDefined
		{
			get
			{
				MergeCells2();
				return sheet.Comments.IsDefined(this);
			}
		}

		/// <summary>
		/// Gets/Sets the formula for the first cell.
		/// </summary>
		/// <remarks>
		/// <para>ArgumentException is thrown when this property is set and the formula is rejected.</para>
		/// </remarks>
		public string Formula
		{
			get
			{
				MergeCells2();
				return sheet.GetFormulaAt(area.FirstRow(), area.FirstColumn(), sheet.Workbook.GetReferenceStyle());
			}
			set
			{
				MergeCells2();
				GetCellState(true, false, false, true);
				PageState valueSetter = PageState.Value1;
				int row = area.FirstRow();
				int column = area.FirstColumn();
				bool containsUserCalculationFunction;
				// Only the first cell is parsed. The other cells of a multi-cell range are written
				// only after that succeeds, and WriteCells may change which change kind is raised.
				if (!sheet.ParseAndSetText(row, column, value, sheet.Workbook.GetReferenceStyle(), out containsUserCalculationFunction, true))
				{
					throw new ArgumentException("Invalid formula.");
				}

				if (!IsSingleCell())
				{
					WriteCells(containsUserCalculationFunction, ref valueSetter);
				}

				RaiseChange(valueSetter);
			}
		}

		/// <summary>
		/// Gets the formula, or sets an array formula for the whole range.
		/// </summary>
		public string FormulaArray
		{
			get
			{
				return this.Formula;
			}
			set
			{
				MergeCells2();
				GetCellState(true, false, true, true);
				// The array formula spans the first area only.
				if (sheet.SetFormulaRange(area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn(), value))
				{
					RaiseChange(PageState.Value1);
				}
				else
				{
					throw new ArgumentException("Invalid array formula.");
				}
			}
		}

		/// <summary>
		/// Return the <c>Hide Formula</c> format value for the <see cref="IRange"/>.
		/// </summary>
		public bool FormulaHidden
		{
			get
			{
				return GetHyperlinks().Underline();
			}
			set
			{
				MergeCells2();
				GetCellState(false, false, false, true);
				bool anyChanges = false;
				CellCursor e = new CellCursor(this, false);
				while (e.GetCurrentCell() != null)
				{
					if (e.GetCurrentCell().FormulaHidden() != value || !e.GetCurrentCell().ProtectionDefined())
					{
						CellRecord cf = e.CurrentArea();
						cf.SetFormulaHidden(value);
						cf.SetProtectionDefined(true);
						anyChanges = true;
					}

					e.Flush();
				}

				if (anyChanges)
				{
					RaiseChange(PageState.Value2);
				}
			}
		}

		/// <summary>
		/// Return true if all of the ranges in this <see cref="IRange"/> define whether or not formula is hidden.
		/// </summary>
		public bool FormulaHiddenDefined
		{
			get
			{
				return GetHyperlinks().Strikethrough();
			}
		}

		/// <summary>
		/// Gets/Sets the R1C1 formula for the first cell.  This method will always interpret the value string as being in R1C1 form.
		/// </summary>
		/// <remarks>
		/// <para>ArgumentException is thrown when this property is set and the formula is rejected.</para>
		/// </remarks>
		public string FormulaR1C1
		{
			get
			{
				MergeCells2();
				return sheet.GetFormulaAt(area.FirstRow(), area.FirstColumn(), ReferenceStyle.R1C1);
			}
			set
			{
				MergeCells2();
				GetCellState(true, false, false, true);
				PageState valueSetter = PageState.Value1;
				int row = area.FirstRow();
				int column = area.FirstColumn();
				bool containsUserCalculationFunction;
				if (!sheet.ParseAndSetText(row, column, value, ReferenceStyle.R1C1, out containsUserCalculationFunction, true))
				{
					throw new ArgumentException("Invalid formula.");
				}

				if (!area.IsSingleCell())
				{
					WriteCells(containsUserCalculationFunction, ref valueSetter);
				}

				RaiseChange(valueSetter);
			}
		}

		/// <summary>
		/// Return true if any of the cells in this area are part of an array formula.
		/// </summary>
		public bool HasArray
		{
			get
			{
				return GetHyperlinks().Wrapped();
			}
		}

		/// <summary>
		/// Return true if all of the ranges in this <see cref="IRange"/> define whether or not this range has an array formula.
		/// </summary>
		public bool HasArrayDefined
		{
			get
			{
				return GetHyperlinks().Shrink();
			}
		}

		/// <summary>
		/// Return true if this range contains a cell with a comment.
		/// </summary>
		internal bool HasShapes()
		{
			MergeCells2();
			DrawingContainer.ShapeImpl.ShapeCollection sc = sheet.ShapeCollection;
			// The do-while checks the first area before the area count is read.
			if (sc != null)
			{
				int rangeCount = 0;
				do
				{
					Range2 rect = GetArea2(rangeCount);
					if (sc.ContainsComment(rect.FirstRow(), rect.FirstColumn(), rect.LastRow(), rect.LastColumn()))
					{
						return true;
					}

				} while (++rangeCount < AreaCount2());
			}

			return false;
		}

		/// <summary>
		/// Return true if the cells in this area contain a formula.
		/// </summary>
		public bool HasFormula
		{
			get
			{
				sheet.UpdateCalculation();
				return sheet.IsRowCollapsed(area.FirstRow(), area.FirstColumn());
			}
		}

		/// <summary>
		/// Return true if all of the ranges define whether the cells have a formula.
		/// </summary>
		public bool HasFormulaDefined
		{
			get
			{
				return GetHyperlinks().Locked2();
			}
		}

		/// <summary>
		/// Return true if the cell(s) in the range have validation.
		/// </summary>
		public bool HasValidation
		{
			get
			{
				MergeCells2();
				bool _;
				return sheet.Hyperlinks.FindValidation(this, out _) != null;
			}
		}

		/// <summary>
		/// Return the height (in points) for this <see cref="IRange"/>.
		/// </summary>
		public double Height
		{
			get
			{
				MergeCells2();
				return sheet.GetRowsHeightPoints(area.FirstRow(), area.LastRow());
			}
		}

		/// <summary>
		/// Gets/Sets whether the columns or rows are hidden.
		/// </summary>
		public bool Hidden
		{
			get
			{
				MergeCells2();
				if ((Mode() & EntireFlags.Primary) != 0)
				{
					return sheet.IsHiddenColumn(area.FirstColumn());
				}
				else if ((Mode() & EntireFlags.Secondary) != 0)
				{
					return sheet.IsHiddenRow(area.FirstRow());
				}
				else
				{
					throw new System.InvalidOperationException(GetNameCollection().NeitherRowNorColumn);
				}
			}
			set
			{
				MergeCells2();
				CheckRowsOrColumns();
				sheet.ThrowIfProtected();

				bool columns = IsEntireColumn();
				// Listeners are notified before any row or column changes.
				NotifyRangeChanged(IsEntireRow(), columns, false);
				AreaEnumerator e = new AreaEnumerator(this, columns);

				Range2 rect;
				while (e.TryGetNext(out rect))
				{
					// Only the row path invalidates calculation; hiding columns leaves it as is.
					if (IsEntireColumn())
					{
						sheet.SetColumnsHidden(rect.FirstColumn(), rect.LastColumn(), value);
					}
					else
					{
						sheet.SetRowsHidden(rect.FirstRow(), rect.LastRow(), value);
						sheet.InvalidateCalculation();
					}
				}

				RaiseChange(PageState.Value6);
			}
		}

		/// <summary>
		/// Gets/sets the horizontal alignment for an <see cref="IRange"/>.  The value is
		/// one of the <see cref="SpreadsheetGear.HAlign"/> enumeration.
		/// </summary>
		public SpreadsheetGear.HAlign HorizontalAlignment
		{
			get
			{
				return GetHyperlinks().HorizontalAlignment2();
			}
			set
			{
				MergeCells2();
				GetCellState(false, false, false, true);
				if (MetricsProvider.IsValidHAlign(value))
				{
					bool anyChanges = false;
					CellCursor e = new CellCursor(this, false);
					while (e.GetCurrentCell() != null)
					{
						if (e.GetCurrentCell().HorizontalAlignment() != value || !e.GetCurrentCell().AlignmentDefined())
						{
							CellRecord cf = e.CurrentArea();
							cf.SetHorizontalAlignment(value);
							cf.SetAlignmentDefined(true);
							anyChanges = true;
						}

						e.Flush();
					}

					if (anyChanges)
					{
						RaiseChange(PageState.Value2);
					}
				}
				else
				{
					throw new ArgumentException("Invalid HAlign value.");
				}
			}
		}

		/// <summary>
		/// Return true if all of the ranges in this <see cref="IRange"/> define the horizontal alignment.
		/// </summary>
		public bool HorizontalAlignmentDefined
		{
			get
			{
				return GetHyperlinks().Hidden2();
			}
		}

		public IHyperlinks Hyperlinks
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// Return the number of levels an <see cref="IRange"/> is indented.
		/// </summary>
		public int IndentLevel
		{
			get
			{
				return GetHyperlinks().IndentLevel2();
			}
			set
			{
				MergeCells2();
				GetCellState(false, false, false, true);
				bool anyChanges = false;
				// The indent is checked before the loop, so a rejected value leaves every cell
				// unchanged.
				MetricsProvider.CheckIndent(value);
				CellCursor e = new CellCursor(this, false);
				while (e.GetCurrentCell() != null)
				{
					HAlign halign = e.GetCurrentCell().HorizontalAlignment();
					// A nonzero indent needs Left, Right or Distributed alignment, so any other
					// alignment becomes Left; e.g. Center with indent 2 becomes Left. An indent of
					// 0 keeps the alignment as it is.
					if (value != 0 && halign != HAlign.Left && halign != HAlign.Right && halign != HAlign.Distributed)
					{
						halign = HAlign.Left;
					}

					if (e.GetCurrentCell().IndentLevel() != value || e.GetCurrentCell().HorizontalAlignment() != halign || !e.GetCurrentCell().AlignmentDefined())
					{
						CellRecord cf = e.CurrentArea();
						cf.SetIndentLevel(value);
						cf.SetHorizontalAlignment(halign);
						cf.SetAlignmentDefined(true);
						anyChanges = true;
					}

					e.Flush();
				}

				if (anyChanges)
				{
					RaiseChange(PageState.Value2);
				}
			}
		}

		/// <summary>
		/// Return the merged <see cref="IInterior" /> object for the range.
		/// </summary>
		public IInterior Interior
		{
			get
			{
				return GetHyperlinks().Interior2();
			}
		}

		public bool IsEntireColumns
		{
			get
			{
				if (!area.IsFullColumn())
				{
					return false;
				}

				Range2[] areas = GetAreas();
				if (areas != null)
				{
					for (int j = 1; j < areas.Length; j++)
					{
						if (!areas[j].IsFullColumn())
						{
							return false;
						}
					}
				}

				return true;
			}
		}

		public bool IsEntireRows
		{
			get
			{
				if (!area.IsFullRow())
				{
					return false;
				}

				Range2[] areas = GetAreas();
				if (areas != null)
				{
					for (int j = 1; j < areas.Length; j++)
					{
						if (!areas[j].IsFullRow())
						{
							return false;
						}
					}
				}

				return true;
			}
		}

		/// <summary>
		/// Return true if this single cell <see cref="IRange"/> contains a volatile function (i.e. NOW()) or a circular formula.
		/// </summary>
		public bool IsVolatileOrCircularFormula
		{
			get
			{
				MergeCells2();
				// Only a single cell in a single area is accepted; anything else throws
				// InvalidOperationException. An empty cell gives false.
				if (!area.IsSingleCell() || GetAreas() != null)
				{
					throw new System.InvalidOperationException();
				}

				Calculation2.CellCalculation cellInfo = sheet.GetInfo(area.FirstRow(), area.FirstColumn());
				if (!cellInfo.IsEmpty())
				{
					cellInfo.InvalidateIfControlParentIsCell();
					return cellInfo.IsVolatile();
				}

				return false;
			}
		}

		public bool Locked
		{
			get
			{
				return GetHyperlinks().Rotated();
			}
			set
			{
				MergeCells2();
				GetCellState(false, false, false, true);
				bool anyChanges = false;
				CellCursor e = new CellCursor(this, false);
				while (e.GetCurrentCell() != null)
				{
					if (e.GetCurrentCell().Locked() != value || !e.GetCurrentCell().ProtectionDefined())
					{
						CellRecord cf = e.CurrentArea();
						cf.SetLocked(value);
						cf.SetProtectionDefined(true);
						anyChanges = true;
					}

					e.Flush();
				}

				if (anyChanges)
				{
					RaiseChange(PageState.Value2);
				}
			}
		}

		public bool LockedDefined
		{
			get
			{
				return GetHyperlinks().Vertical();
			}
		}

		/// <summary>
		/// Return an <see cref="IRange"/> which represents the merged cells that contain the first cell.  This
		/// will simply return the original range if the cell is not contained within a merged cell range.
		/// </summary>
		public IRange MergeArea
		{
			get
			{
				MergeCells2();
				CheckSingleCellOnly();
				Range2[] mergeCache = sheet.MergeAreas;
				for (int j = sheet.MergeAreaCount, i = 0; i < j; i++)
				{
					if (mergeCache[i].ContainsColumn(Row) && mergeCache[i].ContainsRow(Column))
					{
						return new RangeImpl(sheet, mergeCache[i]);
					}
				}

				return this;
			}
		}

		public bool MergeCells
		{
			get
			{
				MergeCells2();
				return sheet.HasSpanAt(Row, Column);
			}
			set
			{
				MergeCells2();
				SetMergeState(value);
			}
		}

		public bool MergeCellsDefined
		{
			get
			{
				MergeCells2();
				// A single cell always counts as defined.
				if (IsSingleCell())
				{
					return true;
				}
				else
				{
					int areaIndex = 0;
					Range2 rect = area;
					while (true)
					{
						int MergeAreaCount = sheet.MergeAreaCount;
						Range2[] MergeAreaCache = sheet.MergeAreas;
						for (int j = 0; j < MergeAreaCount; j++)
						{
							if (MergeAreaCache[j].OverlapsRange(rect))
							{
								// The first merge area overlapping an area decides the result at
								// once: true only if it fully encloses that area, and later areas
								// are not looked at.
								return MergeAreaCache[j].Encloses(rect);
							}
						}

						if (++areaIndex >= AreaCount2())
						{
							break;
						}

						rect = GetAreas()[areaIndex];
					}

					// No merge area overlaps any area, so the state counts as defined.
					return true;
				}
			}
		}

		/// <summary>
		/// If the range has a single area which a defined name refers to, this property returns the
		/// <see cref="IName"/>, otherwise null will be the returned.
		/// </summary>
		public IName Name
		{
			get
			{
				MergeCells2();
				// Only a single-area range can match a name; the first matching name in collection
				// order wins.
				if (AreaCount2() == 1)
				{
					foreach (BondFunctions.NameReference name in sheet.Book.GetNames().GetAllNames())
					{
						if (name.RefersTo(sheet, ref area))
						{
							return name;
						}
					}
				}

				return null;
			}
		}

		internal NumberFormat2 GetNumberFormatRef()
		{
			return GetHyperlinks().NumberFormat2();
		}

		/// <summary>
		/// Return or set the number format string for the range.  For example, the number format string
		/// "$#.00" indicates displaying values with a dollar sign and two decimal places while "yyyy-MM-dd"
		/// might be used to display a date.
		/// </summary>
		public string NumberFormat
		{
			get
			{
				return GetHyperlinks().Formula3();
			}
			set
			{
				MergeCells2();
				GetCellState(false, false, false, true);
				CalcEngine builtin = sheet.Workbook;
				// Null is rejected before the shared buffer is touched.
				if (value == null)
				{
					throw new System.ArgumentNullException();
				}
				builtin.formulaBuffer.SetChars(value);
				// An empty string is replaced by the locale's default number format rather than
				// rejected.
				if (builtin.formulaBuffer.Length() == 0)
					builtin.GetLocale().SetDefaultNumberFormat(ref builtin.formulaBuffer);
				NumberFormat2 format = sheet.Book.GetNumberFormats().GetFormat(builtin.formulaBuffer, false);
				if (format == null)
				{
					throw new ArgumentException("Invalid number format.");
				}

				bool anyChanges = false;
				CellCursor e = new CellCursor(this, false);
				while (e.GetCurrentCell() != null)
				{
					// Formats are compared by reference, which relies on GetFormat returning one
					// shared instance per format string. A separate but equal instance would make
					// every cell count as changed.
					if (!ReferenceEquals(e.GetCurrentCell().NumberFormat(), format) || !e.GetCurrentCell().NumberFormatDefined())
					{
						CellRecord cf = e.CurrentArea();
						cf.SetNumberFormat(format);
						cf.SetNumberFormatDefined(true);
						anyChanges = true;
					}

					e.Flush();
				}

				ResetHyperlinks();
				if (anyChanges)
				{
					RaiseChange(PageState.Value2);
				}
			}
		}

		/// <summary>
		/// Return the kind of number format of the first cell, such as Number, Date, Scientific or Percent.
		/// </summary>
		public NumberFormatType NumberFormatType
		{
			get
			{
				MergeCells2();
				NumberFormat2.FormatFlags info = sheet.GetCell
					(Row
					, Column).NumberFormat().FirstFlags();

				// Only the category bits kept by the mask pick the case; a combination not listed
				// falls back to General.
				switch (info & NumberFormatCategoryMask)
				{
					// With no category bit set, the Hour12 flag gives Time and the Numeric flag
					// gives Number; otherwise the result is None.
					case NumberFormat2.FormatFlags.None:
						if ((info & NumberFormat2.FormatFlags.Hour12) != 0)
						{
							return NumberFormatType.Time;
						}
						else if ((info & NumberFormat2.FormatFlags.Numeric) != 0)
						{
							return NumberFormatType.Number;
						}
						else
						{
							return NumberFormatType.None;
						}
					case NumberFormat2.FormatFlags.General:
						return NumberFormatType.General;
					case NumberFormat2.FormatFlags.Fraction:
						return NumberFormatType.Currency;
					case NumberFormat2.FormatFlags.DigitFlag:
						return NumberFormatType.Date;
					case NumberFormat2.FormatFlags.SuffixFlag:
						return NumberFormatType.Time;
					case NumberFormat2.FormatFlags.DigitFlag | NumberFormat2.FormatFlags.SuffixFlag:
						return NumberFormatType.DateTime;
					case NumberFormat2.FormatFlags.Exponent:
						return NumberFormatType.Scientific;
					case NumberFormat2.FormatFlags.Percent:
						return NumberFormatType.Percent;
					case NumberFormat2.FormatFlags.Denominator:
						return NumberFormatType.Fraction;
					case NumberFormat2.FormatFlags.Text:
						return NumberFormatType.Text;
					default:
						return NumberFormatType.General;
				}
			}
		}

		/// <summary>
		/// Return true if all of the ranges in this <see cref="IRange"/> define the number format.
		/// </summary>
		public bool NumberFormatDefined
		{
			get
			{
				return GetHyperlinks().Stylized();
			}
		}

		/// <summary>
		/// Return the text orientation in degrees, from -90 to 90, or 255 for stacked text.
		/// </summary>
		public int Orientation
		{
			get
			{
				return GetHyperlinks().ColumnIndex();
			}
			set
			{
				MergeCells2();
				GetCellState(false, false, false, true);
				// Accepts -90 to 90 or exactly 255; e.g. 91 or -91 throws before any cell changes.
				if (value >= -90 && value <= 90 || value == 255)
				{
					bool anyChanges = false;
					CellCursor e = new CellCursor(this, false);
					while (e.GetCurrentCell() != null)
					{
						if (e.GetCurrentCell().Orientation() != value || !e.GetCurrentCell().AlignmentDefined())
						{
							CellRecord cf = e.CurrentArea();
							cf.SetOrientation(value);
							cf.SetAlignmentDefined(true);
							anyChanges = true;
						}

						e.Flush();
					}

					if (anyChanges)
					{
						InvalidateCells();
						RaiseChange(PageState.Value2);
					}
				}
				else
				{
					throw new ArgumentOutOfRangeException("Invalid Orientation.");
				}
			}
		}

		/// <summary>
		/// Return true if all of the ranges define the <see cref="IRange.Orientation"/> value.
		/// </summary>
		public bool OrientationDefined
		{
			get
			{
				return GetHyperlinks().Visible2();
			}
		}

		/// <summary>
		/// Gets/sets the outline group level for a column or row. Valid values are from 1 to 8 where 1
		/// is the outer level, each increasing value is a deeper outline level, and 8 is innermost.
		/// </summary>
		public int OutlineLevel
		{
			get
			{
				MergeCells2();
				CheckRowsOrColumns();
				bool _;
				return GetUniformStyle(out _) + 1;
			}
			set
			{
				MergeCells2();
				if (value < 1 || value > 8)
				{
					throw new System.ArgumentException("OutlineLevel must be between 1 and 8.");
				}

				CheckRowsOrColumns();
				sheet.ThrowIfProtected();
				// Levels are stored zero-based: the public 1 to 8 map to 0 to 7, and the getter
				// adds 1 back.
				SetIndent(value - 1);
				RaiseChange(PageState.Value8);
			}
		}

		/// <summary>
		/// Return true if all of the ranges define the outline level value, which comes from <see cref="IRange.OutlineLevel"/>.
		/// </summary>
		public bool OutlineLevelDefined
		{
			get
			{
				MergeCells2();
				bool defined = false;
				// Only a rows or columns range can report a defined level; a plain cell range
				// always gives false.
				if ((Mode() & (EntireFlags.Primary | EntireFlags.Secondary)) != 0)
				{
					GetUniformStyle(out defined);
				}

				return defined;
			}
		}

		/// <summary>
		/// Adds manual page breaks at this range, or removes page breaks when set to None.
		/// </summary>
		public SpreadsheetGear.PageBreak PageBreak
		{
			set
			{
				MergeCells2();
				if (value == PageBreak.Manual)
				{
					bool result = false;
					// A horizontal break goes above Row across columns 0 to 16383, and a vertical
					// break goes left of Column across rows 0 to 1048575, both zero-based. Row 0
					// or Column 0 gets no break. So a range at A1, or an entire column starting at
					// column A, adds neither and throws.
					if (Row != 0 && !IsEntireColumn())
					{
						sheet.PrintSetup.AddBreak(Row, 0, 16383);
						result = true;
					}

					if (Column != 0 && !IsEntireRow())
					{
						sheet.PrintHeaderFooter.AddBreak(Column, 0, 1048575);
						result = true;
					}

					if (!result)
					{
						throw new System.InvalidOperationException("Unable to set manual page breaks.");
					}
				}
				else if (value == PageBreak.None)
				{
					// A range spanning every column removes the row breaks at Row, one spanning
					// every row removes the column breaks at Column, and one spanning both clears
					// all breaks on the sheet. Otherwise the breaks at both Row and Column are
					// removed.
					bool allColumns = IsEntireRow() || area.FirstColumn() == 0 && area.LastColumn() == 16383;
					bool allRows = IsEntireColumn() || area.FirstRow() == 0 && area.LastRow() == 1048575;
					if (allColumns)
					{
						if (allRows)
						{
							sheet.PrintSetup.Clear();
							sheet.PrintHeaderFooter.Clear();
						}
						else
						{
							sheet.PrintSetup.RemoveBreaksAtPosition(Row);
						}
					}
					else if (allRows)
					{
						sheet.PrintHeaderFooter.RemoveBreaksAtPosition(Column);
					}
					else
					{
						sheet.PrintSetup.RemoveBreaksAtPosition(Row);
						sheet.PrintHeaderFooter.RemoveBreaksAtPosition(Column);
					}
				}
				else
				{
					throw new System.ArgumentOutOfRangeException("Invalid PageBreak.");
				}
			}
		}

		/// <summary>
		/// Return the format option value that indicates how to format cells which contain a leading apostrophe (') character.
		/// </summary>
		public char PrefixCharacter
		{
			get
			{
				return GetHyperlinks().Prefix();
			}
		}

		/// <summary>
		/// Sets the prefix character, which must be '\'' (indicating text format) or '\0'.
		/// </summary>
		public void SetPrefixCharacter(char value)
		{
			MergeCells2();
			GetCellState(true, true, false, true);
			bool mustPrefix;
			// Only '\0' (no prefix) and '\'' are accepted; any other character throws before any
			// cell changes.
			if (value == 0)
			{
				mustPrefix = false;
			}
			else if (value == '\'')
			{
				mustPrefix = true;
			}
			else
			{
				throw new ArgumentException("PrefixCharacter must be '\\0' or '\\''.");
			}

			bool anyChanges = false;
			CellCursor e = new CellCursor(this, false);
			while (e.GetCurrentCell() != null)
			{
				if (e.GetCurrentCell().HasPrefix() != mustPrefix)
				{
					e.CurrentArea().SetPrefix(mustPrefix);
					anyChanges = true;
				}

				e.Flush();
			}

			if (anyChanges)
			{
				RaiseChange(PageState.Value2);
			}
		}

		/// <summary>
		/// Return true if all of the ranges in this <see cref="IRange"/> define the behavior with regards to leading apostrophes.
		/// </summary>
		public bool PrefixCharacterDefined
		{
			get
			{
				return GetHyperlinks().Quoted();
			}
		}

		/// <summary>
		/// Returns the cells of this <c>IRange</c>.
		/// </summary>
		public IRange Range
		{
			get
			{
				return Cells;
			}
		}

		/// <summary>
		/// Returns the first row and column in this <c>IRange</c>.
		/// </summary>
		internal void GetPosition(out int row, out int column)
		{
			row = area.FirstRow();
			column = area.FirstColumn();
		}

		/// <summary>
		/// The first row in the range.
		/// </summary>
		public int Row
		{
			get
			{
				return area.FirstRow();
			}
		}

		/// <summary>
		/// Return the number of rows in the range, which may include hidden cells.
		/// </summary>
		public int RowCount
		{
			get
			{
				return area.RowCount();
			}
		}

		/// <summary>
		/// Gets/Sets the height of the rows in points.
		/// </summary>
		public double RowHeight
		{
			get
			{
				MergeCells2();
				bool _;
				return GetColumnWidth(out _);
			}
			set
			{
				MergeCells2();
				ApplyBorderWeight(value);
			}
		}

		/// <summary>
		/// Return true if all of the rows in this <see cref="IRange"/> define the row height.
		/// </summary>
		public bool RowHeightDefined
		{
			get
			{
				MergeCells2();
				bool defined;
				GetColumnWidth(out defined);
				return defined;
			}
		}

		/// <summary>
		/// Returns an IRange for all of the rows within this range.
		/// </summary>
		public IRange Rows
		{
			get
			{
				return WithKind(EntireFlags.Secondary);
			}
		}

		/// <summary>
		/// Return or set whether the detail of this outline group is shown.
		/// </summary>
		public bool ShowDetail
		{
			get
			{
				MergeCells2();
				CheckRowsOrColumns();
				if (IsEntireRow())
				{
					CheckSingleRow();
					return sheet.IsRunEdgeVisible(ref sheet.CellFlags, area.FirstRow(), sheet.DisplayOptions.SummaryRowBelow);
				}
				else
				{
					CheckSingleColumn();
					return sheet.IsRunEdgeVisible(ref sheet.flags, area.FirstColumn(), sheet.DisplayOptions.SummaryColumnRight);
				}
			}
			set
			{
				MergeCells2();
				CheckRowsOrColumns();
				sheet.ThrowIfProtected();
				bool entireRows = IsEntireRow();
				// The layout is updated for the whole sheet, for rows or columns according to the
				// range, before the outline state changes.
				sheet.ApplyDrawingLayout(0, 0, 1048575, 16383, entireRows, !entireRows, false);
				if (entireRows)
				{
					// Detail can be toggled for one row or one column only.
					CheckSingleRow();
					sheet.ToggleOutlineDetail(ref sheet.CellFlags, area.FirstRow(), sheet.DisplayOptions.SummaryRowBelow, value);
				}
				else
				{
					CheckSingleColumn();
					sheet.ToggleOutlineDetail(ref sheet.flags, area.FirstColumn(), sheet.DisplayOptions.SummaryColumnRight, value);
				}

				sheet.RaiseChanged(AlignKind.Align3);
			}
		}

		public bool ShrinkToFit
		{
			get
			{
				return GetHyperlinks().Outlined();
			}
			set
			{
				MergeCells2();
				GetCellState(false, false, false, true);
				bool anyChanges = false;
				CellCursor e = new CellCursor(this, false);
				while (e.GetCurrentCell() != null)
				{
					if (e.GetCurrentCell().ShrinkToFit() != value || !e.GetCurrentCell().AlignmentDefined())
					{
						CellRecord cf = e.CurrentArea();
						cf.SetShrinkToFit(value);
						cf.SetAlignmentDefined(true);
						anyChanges = true;
					}

					e.Flush();
				}

				if (anyChanges)
					RaiseChange(PageState.Value2);
			}
		}

		/// <summary>
		/// Return true if all of the ranges define the behavior of the shrink to fit property.
		/// </summary>
		public bool ShrinkToFitDefined
		{
			get
			{
				return GetHyperlinks().Shaded();
			}
		}

		/// <summary>
		/// Return or set the <see cref="IStyle"/> object for the range.
		/// </summary>
		public IStyle Style
		{
			get
			{
				return GetHyperlinks().Hyperlink();
			}
			set
			{
				MergeCells2();
				GetCellState(false, false, false, true);
				// The value must be a StyleImpl; any other IStyle implementation throws
				// InvalidCastException at the cast, and null fails at the GetFormat call.
				if (SetLockFlag(((StyleImpl)value).GetFormat()))
				{
					RaiseChange(PageState.Value2);
				}
			}
		}
	}
}
