/*
 * Extends the nested range types of Worksheet2 with the code that reads and writes cell formats
 * across a range's areas. CellCursor.Flush commits the pending edited record for one block per
 * call and then moves to the next block, working down from the whole sheet to column defaults, row
 * formats and single-cell runs, and it pulls areas from an AreaEnumerator through Reset2.
 * RangeEnumerator hands out single-cell, whole-row or whole-column ranges for foreach, and
 * AreaEnumerator walks areas forward or backward, optionally split into row runs. CellFormat folds
 * the records of every cell in the range into cached values with uniformity flags and reloads
 * whenever the sheet's change version moves on. CellCharacters edits a slice of one text cell's
 * string while keeping its font runs aligned.
 */
using System;
using System.Collections;
using SpreadsheetGear;

internal partial class Worksheet2 : WorksheetBase, IWorksheet, ISheet, IPrintable, SpreadsheetGear.Advanced.Cells.IValues, IWorksheetExtras, ITab, IEqualityKey<Worksheet2>
{
	internal partial class RangeImpl : IRange, IEnumerable, IPrintable, IHyperlinks
	{
		private partial struct CellCursor
		{
			/// <summary>
			/// Returns a writable copy of currentCell taken from layout and caches it in cell, so
			/// repeated edits to one block touch a single record until Flush interns it.
			/// </summary>
			internal CellRecord CurrentArea()
			{
				if (cell != null)
					return cell;
				return cell = layout.GetWritable(currentCell);
			}

			/// <summary>
			/// Loads currentCell from CellValues at column. When nothing is stored there, an area
			/// that is not full-column falls back to DefaultFormat.Get(16383), while a full-column
			/// area searches forward with FindNext and leaves currentCell null when no further
			/// entry exists, which sends callers into per-cell mode.
			/// </summary>
			internal void AdvanceRow()
			{
				Worksheet2 sheet = range.sheet;
				currentCell = sheet.CellValues.Get(column);
				if (currentCell != null)
					return;
				if (!columnChanged)
				{
					currentCell = sheet.DefaultFormat.Get(16383);
					return;
				}
				if (sheet.CellValues.FindNext(ref column))
					currentCell = sheet.CellValues.Get(column);
			}

			/// <summary>
			/// Commits the pending record for the current block and positions the cursor on the
			/// next one; a null currentCell after this call means every area has been walked.
			/// </summary>
			internal void Flush()
			{
				Worksheet2 sheet = range.sheet;
				// A pending selection font is merged into the writable record first so it is
				// committed with the rest of this block's edits.
				if (SelectionSource != null)
				{
					CurrentArea().Apply(sheet.Context.FontTable().FontFor(SelectionSource));
					cell.SetModified(true);
					SelectionSource = null;
				}
				// Interning swaps the edited record for the equivalent one held by layout, so the
				// reference comparisons below can treat an equal format as the same object.
				if (cell != null)
					cell = layout.Intern(cell);
				int end;
				switch (step)
				{
					// Per-cell mode: the block is the longest stretch from column over which the
					// stored cell run, the column record's run and any pending row-format run all
					// stay constant.
					case CursorMode.Cells3:
					{
						int runStart, runEnd;
						CellRecord rowFormat;
						CellRecord columnFormat = null;
						sheet.CellValues.GetRun(column, out runStart, out runEnd, out rowFormat);
						end = Math.Min(runEnd, Area.LastRow());
						if (row < sheet.columns.Length)
						{
							sheet.columns[row].GetRun(column, out runStart, out runEnd, out columnFormat);
							if (runEnd < end)
								end = runEnd;
						}
						if (rowChanged)
						{
							sheet.Context.RowFormats.GetRun(column, out runStart, out runEnd, out rowFormat);
							if (runEnd < end)
								end = runEnd;
						}
						// Without a pending row format, the inherited format for this stretch is
						// the default format at index row.
						if (rowFormat == null)
							rowFormat = sheet.DefaultFormat.Get(row);
						// With IncludesAll, the first and last positions of the area are split off
						// as one-position blocks: for FirstRow 0, LastRow 9 and a run 0..9, the
						// blocks become 0, then 1..8, then 9.
						if (IncludesAll() && end > column)
						{
							if (column <= Area.FirstRow())
								end = column;
							else if (end >= Area.LastRow())
								end = Math.Max(column, Area.LastRow() - 1);
						}
						// A record equal to the inherited format needs no stored run, so an
						// existing column run is cleared instead; otherwise the record is stored
						// as a run over column..end. isDone notes that this pass changed stored
						// data.
						if (cell != null)
						{
							if ((object)cell != (object)rowFormat)
							{
								sheet.EnsureColumn(row);
								sheet.columns[row].SetRun(column, end, cell);
								isDone = true;
							}
							else if (columnFormat != null)
							{
								sheet.columns[row].ClearRun(column, end);
								isDone = true;
							}
							cell = null;
						}
						else if ((object)columnFormat == (object)rowFormat)
						{
							// With no edit, a stored run that only repeats the inherited format is
							// dropped.
							sheet.columns[row].ClearRun(column, end);
							isDone = true;
						}
						// Moves past the block; while still inside the area the next cell is
						// loaded and any pending border is applied before returning.
						column = end + 1;
						if (column <= Area.LastRow())
						{
							currentCell = sheet.GetCell(column, row);
							ApplyPendingBorder();
							return;
						}
						// At the end of a stretch row advances. A row with no stored column data,
						// no change in this pass and the same default format as the previous row
						// would give identical blocks, so row jumps to the next default-format
						// change, with the IncludesAll clamps applied.
						row++;
						if (row <= Area.LastColumn())
						{
							if (!isDone && row - 1 >= sheet.columns.Length && (object)sheet.DefaultFormat.Get(row - 1) == (object)sheet.DefaultFormat.Get(row))
							{
								int next = sheet.DefaultFormat.NextChange(row);
								if (IncludesAll())
								{
									if (row <= Area.FirstColumn() + 1)
										next = row;
									else if (next >= Area.LastColumn() - 1)
										next = Math.Max(row, Area.LastColumn() - 1);
								}
								row = next;
							}
							if (row <= Area.LastColumn())
							{
								isDone = false;
								column = Area.FirstRow();
								currentCell = sheet.GetCell(column, row);
								ApplyPendingBorder();
								return;
							}
						}
						// Once the area is finished, row formats staged in Rows2 mode are written
						// into CellValues over the area span and the staging set is emptied before
						// the next area is taken.
						if (rowChanged)
						{
							sheet.CellValues.ApplyRows(ref sheet.Context.RowFormats, Area.FirstRow(), Area.LastRow(), Area.FirstRow(), Area.LastRow());
							sheet.Context.RowFormats.Clear();
						}
						Reset2();
						return;
					}
					// Row-format mode: blocks follow the runs of CellValues from column, and
					// records are staged in Context.RowFormats rather than written directly, to be
					// merged at the end of Cells3.
					case CursorMode.Rows2:
					{
						end = sheet.CellValues.NextChange(column) - 1;
						if (IncludesAll() && end > column)
						{
							if (column <= Area.FirstRow())
								end = column;
							else if (end >= Area.LastRow())
								end = Math.Max(column, Area.LastRow() - 1);
						}
						// With no edit the stored record is staged unchanged so the later merge
						// keeps it; records for which IsDefaultRowFormat holds are not staged.
						if (cell == null)
							cell = sheet.CellValues.Get(column);
						if (cell != null)
						{
							if (!sheet.IsDefaultRowFormat(cell))
								sheet.Context.RowFormats.SetRun(column, end, cell);
							cell = null;
						}
						// When the area ends or AdvanceRow finds no further stored record, the
						// cursor drops into Cells3 at the start of the area for the current row.
						column = end + 1;
						if (column <= Area.LastRow())
						{
							AdvanceRow();
							if (currentCell != null)
								return;
						}
						step = CursorMode.Cells3;
						column = Area.FirstRow();
						currentCell = sheet.GetCell(column, row);
						ApplyPendingBorder();
						return;
					}
					// Column-default mode: blocks follow the runs of DefaultFormat from row,
					// clamped to the area, and edits are written straight into DefaultFormat.
					case CursorMode.Columns3:
					{
						end = Math.Min(sheet.DefaultFormat.NextChange(row) - 1, Area.LastColumn());
						if (IncludesAll() && end > row)
						{
							if (row <= Area.FirstColumn())
								end = row;
							else if (end >= Area.LastColumn())
								end = Math.Max(row, Area.LastColumn() - 1);
						}
						if (cell != null)
						{
							sheet.DefaultFormat.SetRun(row, end, cell);
							cell = null;
						}
						row = end + 1;
						if (row <= Area.LastColumn())
						{
							currentCell = sheet.DefaultFormat.Get(row);
							return;
						}
						// After the last block row returns to the area start, and the cursor
						// continues with Rows2 when the area is full-row, or with Cells3
						// otherwise.
						row = Area.FirstColumn();
						if (rowChanged)
						{
							step = CursorMode.Rows2;
							AdvanceRow();
							if (currentCell != null)
								return;
						}
						step = CursorMode.Cells3;
						currentCell = sheet.GetCell(column, row);
						ApplyPendingBorder();
						return;
					}
					// All mode covers the whole sheet: one edit replaces every default format
					// through SetAll, then the cursor continues in Columns3 so column-level runs
					// are visited too.
					default:
					{
						if (cell != null)
						{
							sheet.DefaultFormat.SetAll(cell);
							cell = null;
						}
						step = CursorMode.Columns3;
						currentCell = range.sheet.DefaultFormat.Get(row);
						return;
					}
				}
			}

			/// <summary>
			/// Takes the next area from cursor and picks the starting mode from its shape: full row
			/// and full column give All, full column alone gives Columns3, full row alone gives
			/// Rows2 unless no stored record exists, and anything else gives Cells3. When no area
			/// is left, currentCell is set to null, which ends the walk.
			/// </summary>
			private void Reset2()
			{
				if (cursor.TryGetNext(out Area))
				{
					rowChanged = Area.IsFullRow();
					columnChanged = Area.IsFullColumn();
					column = Area.FirstRow();
					row = Area.FirstColumn();
					if (columnChanged)
					{
						if (rowChanged)
						{
							step = CursorMode.All;
							currentCell = range.sheet.DefaultFormat.Common();
							return;
						}
						step = CursorMode.Columns3;
						currentCell = range.sheet.DefaultFormat.Get(row);
						return;
					}
					if (rowChanged)
					{
						step = CursorMode.Rows2;
						AdvanceRow();
						if (currentCell != null)
							return;
					}
					step = CursorMode.Cells3;
					currentCell = range.sheet.GetCell(column, row);
					ApplyPendingBorder();
					return;
				}
				currentCell = null;
			}

			/// <summary>
			/// Modes in the order Flush passes through them for one area, from the broadest level
			/// down to single cells.
			/// </summary>
			internal enum CursorMode : int
			{
				All = 0,
				Columns3 = 1,
				Rows2 = 2,
				Cells3 = 3,
			}
		}

		/// <summary>
		/// Non-generic enumerator over a range: each step yields an entire row in EntireRow2 mode,
		/// an entire column in Columns2 mode and a single cell otherwise, moving area by area.
		/// </summary>
		private sealed class RangeEnumerator : IEnumerator
		{
			private int column;
			private RangeImpl current;
			private int areaIndex;
			private RangeImpl range;
			private Range2 area;
			private int row;
			private bool valid;

			/// <summary>
			/// Builds the RangeImpl for the current position on first access after a move and
			/// caches it until the next move; throws before the first MoveNext or after the end.
			/// </summary>
			public object Current
			{
				get
				{
					if (!valid)
						throw new InvalidOperationException();
					if (current != null)
						return current;
					switch (range.Mode())
					{
						case EntireFlags.EntireRow2:
							return current = new RangeImpl(range.sheet, new Range2(row, area.FirstColumn(), row, area.LastColumn()), EntireFlags.EntireRow2);
						case EntireFlags.Columns2:
							return current = new RangeImpl(range.sheet, new Range2(area.FirstRow(), column, area.LastRow(), column), EntireFlags.Columns2);
					}
					return current = new RangeImpl(range.sheet, row, column);
				}
			}

			/// <summary>
			/// Within an area, cells advance across columns and then down rows; on leaving an area
			/// the next one starts at its top-left corner, and false is returned once the last area
			/// is done.
			/// </summary>
			public bool MoveNext()
			{
				current = null;
				switch (range.Mode())
				{
					case EntireFlags.EntireRow2:
						if (row < area.LastRow())
						{
							row++;
							return valid = true;
						}
						break;
					case EntireFlags.Columns2:
						if (column < area.LastColumn())
						{
							column++;
							return valid = true;
						}
						break;
					default:
						if (column < area.LastColumn())
						{
							column++;
							return valid = true;
						}
						if (row < area.LastRow())
						{
							column = area.FirstColumn();
							row++;
							return valid = true;
						}
						break;
				}
				if (areaIndex + 1 < range.AreaCount2())
				{
					areaIndex++;
					area = range.GetArea2(areaIndex);
					row = area.FirstRow();
					column = area.FirstColumn();
					return valid = true;
				}
				return valid = false;
			}

			/// <summary>
			/// Setting row and column to the current area's last position makes the next MoveNext
			/// skip every in-area branch, and areaIndex -1 then makes it start again at area 0.
			/// </summary>
			public void Reset()
			{
				valid = false;
				areaIndex = -1;
				row = area.LastRow();
				column = area.LastColumn();
			}

			internal RangeEnumerator(RangeImpl range)
			{
				this.range = range;
				areaIndex = -1;
			}
		}

		/// <summary>
		/// Yields the areas of a range one at a time. When row filtering is on, each area is split
		/// into row runs found by the sheet's row scans, and wrapAround lets a pass that reaches
		/// one end start once more from the other.
		/// </summary>
		private struct AreaEnumerator
		{
			private bool filterRows;
			private int areaIndex;
			private Range2 area;
			private int runStart;
			private int runEnd;
			private RangeImpl range;
			internal bool wrapAround;
			private bool restarted;
			private bool started;

			internal int Version()
			{
				return areaIndex;
			}

			/// <summary>
			/// Positions the enumerator past the last area so TryGetPrevious begins at the final
			/// one; restarted also makes ResetPosition return to this end on wrap-around.
			/// </summary>
			internal void Restart()
			{
				restarted = true;
				areaIndex = range.AreaCount2();
			}

			internal AreaEnumerator(RangeImpl range)
				: this(range, false)
			{
			}

			internal AreaEnumerator(RangeImpl range, bool includeHidden)
			{
				this.range = range;
				// Rows are split into runs only when the sheet's hasHyperlinks flag is set and
				// hidden rows are not requested.
				filterRows = range.sheet.hasHyperlinks && !includeHidden;
				areaIndex = -1;
				area = default(Range2);
				runStart = runEnd = 0;
				wrapAround = false;
				restarted = started = false;
			}

			private void ResetPosition()
			{
				areaIndex = restarted ? range.AreaCount2() : -1;
				area = default(Range2);
				runStart = runEnd = 0;
			}

			private bool ScanForward(int from, int to, ref int start, ref int end)
			{
				return range.sheet.TryScanRowsForward(from, to, ref start, ref end);
			}

			/// <summary>
			/// Returns the next area or row run. While filtering, runs of the current area are
			/// scanned from just after the previous run's end; a new area starts one row above its
			/// first row so the scan begins at FirstRow. If nothing was returned before the areas
			/// run out, range.area is returned once.
			/// </summary>
			internal bool TryGetNext(out Range2 result)
			{
				do
				{
					if (!filterRows || runEnd >= area.LastRow())
					{
						if (areaIndex + 1 < range.AreaCount2())
						{
							areaIndex++;
							area = range.GetArea2(areaIndex);
							if (!filterRows)
							{
								result = area;
								return started = true;
							}
							runStart = runEnd = area.FirstRow() - 1;
						}
						else
						{
							if (!started)
							{
								area = range.area;
								areaIndex = 0;
								runStart = area.FirstRow();
								runEnd = area.LastRow();
								started = true;
								result = area;
								return true;
							}
							// wrapAround is cleared during the retry so the recursive call cannot
							// wrap again, which limits it to one extra pass; the flag is restored
							// afterwards.
							if (wrapAround)
							{
								ResetPosition();
								wrapAround = false;
								bool found = TryGetNext(out result);
								wrapAround = true;
								return found;
							}
							result = default(Range2);
							return false;
						}
					}
				} while (!ScanForward(runEnd + 1, area.LastRow(), ref runStart, ref runEnd));
				result = new Range2(runStart, area.FirstColumn(), runEnd, area.LastColumn());
				return started = true;
			}

			private bool ScanBackward(int from, int to, ref int start, ref int end)
			{
				return range.sheet.TryScanRowsBackward(from, to, ref start, ref end);
			}

			/// <summary>
			/// Mirror of TryGetNext that walks areas and row runs backward, starting each new area
			/// one row below its last row; it has no single-area fallback.
			/// </summary>
			internal bool TryGetPrevious(out Range2 result)
			{
				do
				{
					if (!filterRows || runStart <= area.FirstRow())
					{
						if (areaIndex != 0)
						{
							areaIndex--;
							area = range.GetArea2(areaIndex);
							if (!filterRows)
							{
								result = area;
								return true;
							}
							runStart = runEnd = area.LastRow() + 1;
						}
						else
						{
							if (wrapAround)
							{
								ResetPosition();
								wrapAround = false;
								bool found = TryGetPrevious(out result);
								wrapAround = true;
								return found;
							}
							result = default(Range2);
							return false;
						}
					}
				} while (!ScanBackward(runStart - 1, area.FirstRow(), ref runStart, ref runEnd));
				result = new Range2(runStart, area.FirstColumn(), runEnd, area.LastColumn());
				return true;
			}
		}

		private sealed partial class CellFormat
		{
			/// <summary>
			/// Cached aggregate of the format of every cell in range. Most settings are a value
			/// plus a Uniform flag: the value comes from the first record seen and the flag is
			/// cleared once another record differs. The font and interior proxies get LoadFrom for
			/// the first record and RefreshFrom for later ones. version holds the sheet change
			/// version at load and marker identifies the current load pass.
			/// </summary>
			private bool locked;
			private bool lockedUniform;
			private BorderCollection borders;
			private CellFontProxy font;
			private bool formulaHidden;
			private bool formulaHiddenUniform;
			private bool loaded;
			private bool formulaFlag;
			private bool formulaFlagUniform;
			private bool hasFormula;
			private bool hasFormulaUniform;
			private HAlign horizontalAlignment;
			private bool horizontalAlignmentUniform;
			private byte indentLevel;
			private bool indentLevelUniform;
			private CellInteriorProxy interior;
			private bool wrapText;
			private bool wrapTextUniform;
			private long version;
			private object marker;
			private NumberFormat2 numberFormat;
			private bool numberFormatUniform;
			private string numberFormatText;
			private int orientation;
			private bool orientationUniform;
			private char prefixCharacter;
			private bool prefixCharacterUniform;
			private readonly RangeImpl range;
			private bool shrinkToFit;
			private bool shrinkToFitUniform;
			private StyleImpl style;
			private bool styleUniform;
			private VAlign verticalAlignment;
			private bool verticalAlignmentUniform;
			private bool addIndent;
			private bool addIndentUniform;

			internal CellFormat(RangeImpl range)
			{
				this.range = range;
			}

			/// <summary>
			/// Each getter below calls EnsureLoaded and then returns one cached field; this one
			/// returns locked.
			/// </summary>
			internal bool Bold()
			{
				EnsureLoaded();
				return locked;
			}

			internal bool Italic()
			{
				EnsureLoaded();
				return lockedUniform;
			}

			internal IWorkbookSet Workbook()
			{
				return range.GetWorkbookSet();
			}

			internal BorderCollection Borders2()
			{
				if (borders == null)
					borders = new BorderCollection(range);
				return borders;
			}

			internal IFont Font2()
			{
				if (font == null)
					font = new CellFontProxy(range.sheet.Context, this);
				return font;
			}

			internal bool Underline()
			{
				EnsureLoaded();
				return formulaHidden;
			}

			internal bool Strikethrough()
			{
				EnsureLoaded();
				return formulaHiddenUniform;
			}

			internal bool Wrapped()
			{
				EnsureLoaded();
				return formulaFlag;
			}

			internal bool Shrink()
			{
				EnsureLoaded();
				return formulaFlagUniform;
			}

			internal bool Indented()
			{
				EnsureLoaded();
				return hasFormula;
			}

			internal bool Locked2()
			{
				EnsureLoaded();
				return hasFormulaUniform;
			}

			internal HAlign HorizontalAlignment2()
			{
				EnsureLoaded();
				return horizontalAlignment;
			}

			internal bool Hidden2()
			{
				EnsureLoaded();
				return horizontalAlignmentUniform;
			}

			internal int IndentLevel2()
			{
				EnsureLoaded();
				return indentLevel;
			}

			internal bool Merged()
			{
				EnsureLoaded();
				return indentLevelUniform;
			}

			internal IInterior Interior2()
			{
				if (interior == null)
					interior = new CellInteriorProxy(range.sheet.Context, this);
				return interior;
			}

			/// <summary>
			/// The cache is valid only while no change has been recorded on the sheet since the
			/// last Load.
			/// </summary>
			internal bool IsCurrent()
			{
				return version == range.sheet.ChangeVersion();
			}

			internal bool Rotated()
			{
				EnsureLoaded();
				return wrapText;
			}

			internal bool Vertical()
			{
				EnsureLoaded();
				return wrapTextUniform;
			}

			/// <summary>
			/// Writes the number format's sections into the workbook's refBuffer, cleared first,
			/// and keeps the text until a first record in a later Apply resets it to null.
			/// </summary>
			internal string Formula3()
			{
				EnsureLoaded();
				if (numberFormatText == null)
				{
					CalcEngine workbook = range.sheet.Workbook;
					workbook.refBuffer.SetLength(0);
					numberFormat.WriteSections(ref workbook.refBuffer, false);
					numberFormatText = workbook.refBuffer.ToString();
				}
				return numberFormatText;
			}

			internal NumberFormat2 NumberFormat2()
			{
				EnsureLoaded();
				return numberFormat;
			}

			internal bool Stylized()
			{
				EnsureLoaded();
				return numberFormatUniform;
			}

			internal int ColumnIndex()
			{
				EnsureLoaded();
				return orientation;
			}

			internal bool Visible2()
			{
				EnsureLoaded();
				return orientationUniform;
			}

			internal char Prefix()
			{
				EnsureLoaded();
				return prefixCharacter;
			}

			internal bool Quoted()
			{
				EnsureLoaded();
				return prefixCharacterUniform;
			}

			internal RangeImpl Owner()
			{
				return range;
			}

			internal bool Outlined()
			{
				EnsureLoaded();
				return shrinkToFit;
			}

			internal bool Shaded()
			{
				EnsureLoaded();
				return shrinkToFitUniform;
			}

			internal StyleImpl Hyperlink()
			{
				EnsureLoaded();
				return style;
			}

			internal bool Dirty()
			{
				EnsureLoaded();
				return styleUniform;
			}

			internal VAlign VerticalAlignment()
			{
				EnsureLoaded();
				return verticalAlignment;
			}

			internal bool Wrapping()
			{
				EnsureLoaded();
				return verticalAlignmentUniform;
			}

			internal bool Justified()
			{
				EnsureLoaded();
				return addIndent;
			}

			internal bool Distributed()
			{
				EnsureLoaded();
				return addIndentUniform;
			}

			internal void EnsureLoaded()
			{
				if (!IsCurrent())
					Load();
			}

			/// <summary>
			/// Folds one cell record into the cache; the first record of a load pass sets every
			/// value and marks it uniform, and later records only clear flags where they differ.
			/// </summary>
			private void Apply(CellRecord record, Calculation2.BlockKind kind)
			{
				// Interned records can be shared by many cells, so tagging each one with this
				// pass's marker skips a record that has already been folded in.
				if (record.Marker() != marker)
				{
					record.SetMarker(marker);
					EvaluationContext context = range.sheet.Context;
					char prefix = '\0';
					// A quote prefix only counts for text cells; for other kinds the prefix
					// compared is '\0'.
					if (record.QuotePrefix() && kind == Calculation2.BlockKind.Text)
						prefix = '\'';
					if (loaded)
					{
						if (locked != record.Locked())
							lockedUniform = false;
						if (formulaHidden != record.FormulaHidden())
							formulaHiddenUniform = false;
						if (horizontalAlignment != record.HorizontalAlignment())
							horizontalAlignmentUniform = false;
						if (indentLevel != record.IndentLevel())
							indentLevelUniform = false;
						if (wrapText != record.WrapText())
							wrapTextUniform = false;
						// Number format and style are compared by reference, so only the identical
						// object counts as uniform.
						if ((object)numberFormat != (object)record.NumberFormat())
							numberFormatUniform = false;
						if (orientation != record.Orientation())
							orientationUniform = false;
						if (prefixCharacter != prefix)
							prefixCharacterUniform = false;
						if (shrinkToFit != record.ShrinkToFit())
							shrinkToFitUniform = false;
						if ((object)style != (object)record.Style())
							styleUniform = false;
						if (verticalAlignment != record.VerticalAlignment())
							verticalAlignmentUniform = false;
						if (addIndent != record.AddIndent())
							addIndentUniform = false;
						font.RefreshFrom(record.Font());
						interior.RefreshFrom(record);
						return;
					}
					locked = record.Locked();
					lockedUniform = true;
					formulaHidden = record.FormulaHidden();
					formulaHiddenUniform = true;
					horizontalAlignment = record.HorizontalAlignment();
					horizontalAlignmentUniform = true;
					indentLevel = (byte)record.IndentLevel();
					indentLevelUniform = true;
					wrapText = record.WrapText();
					wrapTextUniform = true;
					numberFormat = record.NumberFormat();
					numberFormatText = null;
					numberFormatUniform = true;
					orientation = record.Orientation();
					orientationUniform = true;
					prefixCharacter = prefix;
					prefixCharacterUniform = true;
					shrinkToFit = record.ShrinkToFit();
					shrinkToFitUniform = true;
					style = record.Style();
					styleUniform = true;
					verticalAlignment = record.VerticalAlignment();
					verticalAlignmentUniform = true;
					addIndent = record.AddIndent();
					addIndentUniform = true;
					if (font == null)
						font = new CellFontProxy(context, this);
					font.LoadFrom(record.Font());
					if (interior == null)
						interior = new CellInteriorProxy(context, this);
					interior.LoadFrom(record);
					loaded = true;
				}
			}

			/// <summary>
			/// Rebuilds the cache from scratch: pending sheet changes are flushed and the context
			/// synchronized first so the records read are current, then each cell of each area is
			/// visited column by column, folding its record in and tracking formula state.
			/// </summary>
			private void Load()
			{
				Worksheet2 sheet = range.sheet;
				sheet.FlushPendingChanges();
				// A fresh marker per load means records tagged in an earlier load are folded in
				// again.
				marker = new object();
				sheet.Context.Synchronize();
				loaded = false;
				// Formula uniformity starts true and is cleared below, since Apply never touches
				// these two flags.
				formulaFlagUniform = hasFormulaUniform = true;
				int areaCount = range.AreaCount2();
				Range2 area;
				Calculation2[] columnContexts = sheet.Columns2;
				Calculation2 columnContext = null;
				// Highest column index that has cell contents or stored column records; past it,
				// once an empty cell has been seen, columns are skipped by DefaultFormat runs.
				int lastStoredColumn = Math.Max(columnContexts.Length, sheet.columns.Length) - 1;
				bool hasEmpty = false;
				Calculation2.Cursor2 cursor = default(Calculation2.Cursor2);
				for (int areaIndex = 0; areaIndex < areaCount; areaIndex++)
				{
					area = areaIndex == 0 ? range.area : range.GetAreas()[areaIndex];
					int column = area.FirstColumn();
					while (true)
					{
						// lastStoredRow is the last row with stored contents in this column,
						// capped at the area end, or -1 when the column has no context, so every
						// row then counts as empty.
						int lastStoredRow = -1;
						if (column < columnContexts.Length)
						{
							columnContext = columnContexts[column];
							lastStoredRow = columnContext.Count() - 1;
							if (lastStoredRow > area.LastRow())
								lastStoredRow = area.LastRow();
						}
						int row = area.FirstRow();
						while (row <= area.LastRow())
						{
							CellRecord record = sheet.GetCell(row, column);
							CharBuffer.NumberSection[] runs = null;
							Calculation2.BlockKind kind = Calculation2.BlockKind.Empty;
							bool wasLoaded;
							if (row <= lastStoredRow)
							{
								// Only stored rows are looked up: formulas record whether their
								// expression IsConstantLeaf, text cells fetch their font runs, and
								// empty blocks set hasEmpty.
								kind = cursor.Seek(columnContext, row).KindOf(ref cursor);
								switch (kind)
								{
									case Calculation2.BlockKind.Formula:
									{
										BondFunctions.Expression expression = columnContext.FormulaRefs.Items[cursor.Index].GetExpression(sheet.get_WorkbookSet2());
										// formulaFlag takes the first formula's constant-leaf
										// state; hasFormulaUniform is cleared when an earlier
										// non-formula cell already set hasFormula false.
										if (loaded)
										{
											if (expression.IsConstantLeaf() != formulaFlag)
												formulaFlagUniform = false;
											if (!hasFormula)
												hasFormulaUniform = false;
										}
										else
										{
											formulaFlag = expression.IsConstantLeaf();
											hasFormula = true;
										}
										break;
									}
									case Calculation2.BlockKind.Text:
									{
										ValueRecorder recorder = sheet.Recorder;
										int textIndex = columnContext.TextIndices.GetAt(cursor.Index);
										runs = recorder.Entries()[textIndex].GetSections(recorder, textIndex);
										break;
									}
									case Calculation2.BlockKind.Empty:
										hasEmpty = true;
										break;
								}
							}
							else
							{
								hasEmpty = true;
							}
							// A non-formula cell sets both flags false when it is the first cell,
							// or clears the uniform flags whose first value was true.
							if (kind != Calculation2.BlockKind.Formula)
							{
								if (loaded)
								{
									if (formulaFlag)
										formulaFlagUniform = false;
									if (hasFormula)
										hasFormulaUniform = false;
								}
								else
								{
									formulaFlag = hasFormula = false;
								}
							}
							// wasLoaded is read before Apply so that, for the first cell only, a
							// run at position 0 replaces the font just loaded from its record;
							// every other run is merged.
							wasLoaded = loaded;
							Apply(record, kind);
							if (runs != null)
							{
								for (int runIndex = 0; runIndex < runs.Length; runIndex++)
								{
									if (wasLoaded || runs[runIndex].Position() > 0)
										font.RefreshFrom(runs[runIndex].Font());
									else
										font.LoadFrom(runs[runIndex].Font());
								}
							}
							// Rows step by one while inside the stored rows or while no empty cell
							// has been seen; otherwise sheet.ClampToMaxExtent advances row.
							if (row < lastStoredRow || !hasEmpty)
								row++;
							else
								sheet.ClampToMaxExtent(ref row, column);
						}
						if (column == area.LastColumn())
							break;
						// Past the stored columns, once a cell was empty, whole runs of equal
						// default column format are skipped by jumping to the end of the
						// DefaultFormat run.
						if (column <= lastStoredColumn || !hasEmpty)
						{
							column++;
						}
						else
						{
							int runStart, runEnd;
							CellRecord runFormat;
							sheet.DefaultFormat.GetRun(column, out runStart, out runEnd, out runFormat);
							column = runEnd + 1;
							if (column > area.LastColumn())
								break;
						}
					}
					// Stamping the sheet's change version makes IsCurrent true until the sheet
					// changes again.
					version = sheet.ChangeVersion();
				}
			}

			internal sealed partial class CellCharacters : ICharacters
			{
				/// <summary>
				/// Edits the slice of one text cell's string that begins at start and spans length
				/// characters, clamped to the actual text; font exposes the formatting for that
				/// slice.
				/// </summary>
				private readonly RangeImpl range;
				private readonly CellFontProxy font;
				private readonly int start;
				private readonly int length;
				private long version;

				public IWorkbookSet WorkbookSet
				{
					get
					{
						return range.GetWorkbookSet();
					}
				}

				/// <summary>
				/// The slice length is clamped to the text: start 4 and length 10 on a 6-character
				/// string give 2, and a start at or past the end gives 0.
				/// </summary>
				public int Count
				{
					get
					{
						EnsureCurrent();
						if (!IsDetached())
						{
							int textIndex = TextIndex();
							if (textIndex >= 0)
							{
								int textLength = range.sheet.Recorder.Entries()[textIndex].Length();
								if (start < textLength)
									return Math.Min(length, textLength - start);
							}
						}
						return 0;
					}
				}

				public IFont Font
				{
					get
					{
						return font;
					}
				}

				/// <summary>
				/// Copies the whole string into the workbook's refBuffer and returns the slice; a
				/// non-text cell throws, and a start past the end gives an empty string.
				/// </summary>
				public string Text
				{
					get
					{
						EnsureCurrent();
						if (!IsDetached())
						{
							int textIndex = TextIndex();
							if (textIndex < 0)
								throw new InvalidOperationException("Cell must be a text cell.");
							range.sheet.Recorder.Entries()[textIndex].CopyTo(range.sheet.Recorder, ref range.GetWorkbookSet().refBuffer);
							int textLength = range.GetWorkbookSet().refBuffer.Length();
							if (start < textLength)
								return range.GetWorkbookSet().refBuffer.Substring(start, Math.Min(length, textLength - start));
						}
						return "";
					}
					// Replaces the slice with value, so the text length changes by value.Length
					// minus the replaced count, then shifts font runs to match and stores the new
					// text.
					set
					{
						EnsureCurrent();
						range.GetCellState(false, false, false, true);
						if (value == null)
							value = "";
						int textIndex = TextIndex();
						if (textIndex < 0)
							throw new InvalidOperationException();
						CharBuffer text = CharBuffer.EmptyText;
						ValueRecorder recorder = range.sheet.Recorder;
						recorder.Entries()[textIndex].CopyTo(recorder, ref text);
						CharBuffer.NumberSection[] runs = recorder.Entries()[textIndex].GetSections(recorder, textIndex);
						// from and count clamp the slice to the text: for a 5-character text,
						// start 3 and length 10 give from 3 and count 2.
						int from = Math.Min(start, text.Length());
						int count = Math.Min(length, text.Length() - from);
						int newLength = value.Length;
						// The length after the splice is checked before anything is built: old
						// length minus removed count plus new length.
						MetricsProvider.CheckTextLength(text.Length() - count + newLength);
						CalcEngine workbook = range.sheet.Workbook;
						// The new string is assembled in refBuffer as the text before from, then
						// value, then the text after the replaced slice.
						workbook.refBuffer.AssignFrom(ref text, 0, from);
						workbook.refBuffer.Append(value);
						workbook.refBuffer.AppendFrom(ref text, from + count, text.Length() - (from + count));
						int runCount = 0;
						if (runs != null)
						{
							runCount = runs.Length;
							// Runs move only when the length changes; runs before from are copied
							// as they are, the remaining ones are handled in one pass, and the
							// loop then breaks.
							if (newLength != count)
							{
								for (int runIndex = 0; runIndex < runs.Length; runIndex++)
								{
									if (runs[runIndex].Position() >= from)
									{
										CharBuffer.NumberSection[] shifted = new CharBuffer.NumberSection[runs.Length];
										ArrayCopy.Copy(runs, shifted, runIndex);
										int shiftedCount = runIndex;
										do
										{
											CharBuffer.NumberSection run = runs[runIndex];
											// A run that began inside the replaced slice keeps its
											// position only if it still falls inside the new text:
											// replacing positions 2..5 with two characters keeps a
											// run at 3 and drops one at 5.
											if (run.Position() < from + count)
											{
												if (run.Position() < from + newLength)
													shifted[shiftedCount++] = new CharBuffer.NumberSection(run.Position(), run.Font());
											}
											else
											{
												// Runs after the slice move by the length change: in
												// "Hello world" with start 0, length 5 and value
												// "Hi", a run at 6 moves to 3, still on the w of "Hi
												// world".
												int position = run.Position() - (count - newLength);
												if (position != 0)
												{
													shifted[shiftedCount++] = new CharBuffer.NumberSection(position, run.Font());
												}
												else
												{
													// A run shifted to position 0 begins the text, so
													// its font becomes the cell's own font through a
													// CellCursor, applied only when it differs, and the
													// run is left out of the list.
													CellCursor cursor = new CellCursor(OwnerRange(), false);
													if ((object)cursor.GetCurrentCell().Font() != (object)run.Font())
													{
														cursor.CurrentArea().Apply(run.Font());
														cursor.GetCell().SetModified(true);
														cursor.Flush();
													}
												}
											}
											runIndex++;
										} while (runIndex < runs.Length);
										// runCount tells StoreText how many entries of the new
										// array are in use, since dropped runs leave unused slots
										// at its end.
										runs = shifted;
										runCount = shiftedCount;
										break;
									}
								}
							}
						}
						StoreText(ref workbook.refBuffer, runs, runCount);
						range.RaiseChange(PageState.Value1);
					}
				}

				/// <summary>
				/// Empties the slice by assigning an empty string through Text.
				/// </summary>
				public void Delete()
				{
					Text = "";
				}

				/// <summary>
				/// Replaces the slice with text through the Text setter rather than inserting
				/// before it.
				/// </summary>
				public void Insert(string text)
				{
					Text = text;
				}

				internal CellCharacters(RangeImpl range, int start, int length)
				{
					this.range = range;
					this.start = start;
					this.length = length;
					font = new CellFontProxy(range.sheet.Context, this);
				}

				/// <summary>
				/// Finds the text-table index of the owning cell by locating the column segment
				/// that holds range.Row; returns -1 when that segment is not text or the row lies
				/// past its count.
				/// </summary>
				internal int TextIndex()
				{
					Calculation2 columnContext = range.sheet.ColumnAt(range.Column);
					int runIndex = columnContext.IndexOfRow(range.Row);
					Calculation2.Segment run = columnContext.Runs.Items[runIndex];
					if (run.Kind == Calculation2.BlockKind.Text)
					{
						int offset = range.Row - run.FirstRow;
						if (offset < run.Count)
							return columnContext.TextIndices.Items[run.Offset + offset];
					}
					return -1;
				}

				internal RangeImpl OwnerRange()
				{
					return range;
				}

				internal int StartIndex()
				{
					return start;
				}
			}
		}
	}
}
