/*
 * Reads and writes the interior fill of a cell range, and takes a snapshot of a range's sheet data
 * so it can be written back later. Each interior setter walks the range with a CellCursor. For
 * every cell whose fill must change, it copies the fill, registers the copy and stores it on the
 * record, then raises one change event at the end if any cell changed. PendingChange captures the
 * parts selected by its ApplyOptions in its constructor and registers itself in the sheet's
 * disposableItems. ApplyAll clears the target areas, writes the captured parts back, restores the
 * view state, raises a change and disposes. Dispose can also be called alone to drop the snapshot.
 */
using System;
using System.Collections.Generic;

internal partial class Worksheet2 : WorksheetBase, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, IWorksheetExtras, SpreadsheetGear.ITab, IEqualityKey<Worksheet2>
{
	internal partial class RangeImpl : SpreadsheetGear.IRange, System.Collections.IEnumerable, SpreadsheetGear.IPrintable, SpreadsheetGear.IHyperlinks
	{
		private sealed partial class CellFormat
		{
			internal sealed partial class CellInteriorProxy : InteriorBorderAccess, SpreadsheetGear.IInterior
			{
				/// <summary>
				/// Sets the pattern color on every cell of the range, and an empty color sets
				/// Pattern to None instead. A cell is left untouched when it already has this
				/// pattern color and its own format. If every cell is like that, no fill is
				/// registered and no change event is raised.
				/// </summary>
				public void ApplyColor(ColorValue color)
				{
					this.EnsureWritable();
					if (!color.IsEmpty())
					{
						this.host.Owner().GetCellState(false, false, false, true);
						bool changed = false;
						CellCursor cursor = new CellCursor(this.host.Owner(), false);
						while (cursor.GetCurrentCell() != null)
						{
							// A cell without its own format is rewritten even when its color
							// already matches.
							if (ColorValue.Differs(cursor.GetCurrentCell().GetFill().GetPatternColor(), color) || !cursor.GetCurrentCell().HasOwnFormat())
							{
								CellRecord record = cursor.CurrentArea();
								// The current fill is copied through ᜨ and changed on the copy,
								// and the record stores what Register returns. The fill object
								// read from the record is not modified here.
								PatternInfo fill = this.range.ᜨ().CreateCopy(record.GetFill());
								fill.ᜃ(color);
								record.SetFill(this.range.ᜨ().Register(fill));
								record.SetFillChanged(true);
								changed = true;
							}
							cursor.Flush();
						}
						// At most one change event per call, raised only when at least one cell
						// got a new fill.
						if (changed)
							this.CommitChanges();
					}
					else
					{
						this.Pattern = SpreadsheetGear.Pattern.None;
					}
				}

				/// <summary>
				/// LoadFrom sets this to true. RefreshFrom sets it to false once a later record's ᜄ
				/// color differs from the cached one.
				/// </summary>
				public bool PatternColorDefined
				{
					get
					{
						this.EnsureLoaded();
						return this.colorDefined;
					}
				}

				public int PatternColorIndex
				{
					get
					{
						this.EnsureLoaded();
						// Reads the index from the color cached by LoadFrom, after EnsureLoaded
						// has blanked it for a None pattern.
						return this.colorCache.ᜁ(this.range, false);
					}
					set
					{
						this.EnsureWritable();
						// The value -2 is handled like an empty color in ApplyColor and sets the
						// pattern to None. Any other index is turned into a color and applied
						// exactly as ApplyColor does.
						if (value != -2)
						{
							this.host.Owner().GetCellState(false, false, false, true);
							bool changed = false;
							ColorValue color = ColorValue.FromIndex(value);
							CellCursor cursor = new CellCursor(this.host.Owner(), false);
							while (cursor.GetCurrentCell() != null)
							{
								if (ColorValue.Differs(cursor.GetCurrentCell().GetFill().GetPatternColor(), color) || !cursor.GetCurrentCell().HasOwnFormat())
								{
									CellRecord record = cursor.CurrentArea();
									PatternInfo fill = this.range.ᜨ().CreateCopy(record.GetFill());
									fill.ᜃ(color);
									record.SetFill(this.range.ᜨ().Register(fill));
									record.SetFillChanged(true);
									changed = true;
								}
								cursor.Flush();
							}
							if (changed)
								this.CommitChanges();
						}
						else
						{
							this.Pattern = SpreadsheetGear.Pattern.None;
						}
					}
				}

				public SpreadsheetGear.Themes.ColorSchemeIndex PatternThemeColor
				{
					get
					{
						this.EnsureLoaded();
						return this.colorCache.GetThemeColor(false);
					}
					// Each cell keeps its existing tint, because the new theme color is built from
					// value and the tint of that cell's current ᜄ color.
					set
					{
						this.EnsureWritable();
						this.host.Owner().GetCellState(false, false, false, true);
						bool changed = false;
						CellCursor cursor = new CellCursor(this.host.Owner(), false);
						while (cursor.GetCurrentCell() != null)
						{
							PatternInfo fill = cursor.GetCurrentCell().GetFill();
							ColorValue color = ColorValue.FromTheme(value, fill.ᜄ().GetTint());
							// Cells whose pattern is None are rewritten even when the color
							// compares equal.
							if (ColorValue.Differs(fill.ᜄ(), color) || !cursor.GetCurrentCell().HasOwnFormat() || fill.ᜂ() == SpreadsheetGear.Pattern.None)
							{
								CellRecord record = cursor.CurrentArea();
								fill = this.range.ᜨ().CreateCopy(fill);
								fill.ᜃ(color);
								record.SetFill(this.range.ᜨ().Register(fill));
								record.SetFillChanged(true);
								changed = true;
							}
							cursor.Flush();
						}
						if (changed)
							this.CommitChanges();
					}
				}

				public double PatternTintAndShade
				{
					get
					{
						this.EnsureLoaded();
						return this.colorCache.ᜂ();
					}
					// Only cells whose ᜄ color is a theme color are changed, and the other cells
					// keep their fill unchanged.
					set
					{
						this.EnsureWritable();
						this.host.Owner().GetCellState(false, false, false, true);
						bool changed = false;
						CellCursor cursor = new CellCursor(this.host.Owner(), false);
						while (cursor.GetCurrentCell() != null)
						{
							PatternInfo fill = cursor.GetCurrentCell().GetFill();
							if (fill.ᜄ().GetKind() == ColorValue.ColorKind.Theme)
							{
								// The theme index is kept from the existing color. Only the tint
								// changes, and value passes through ColorValue.ToTint first.
								ColorValue color = ColorValue.FromTheme(fill.ᜄ().GetThemeColor(true), ColorValue.ToTint(value));
								if (ColorValue.Differs(fill.ᜄ(), color) || !cursor.GetCurrentCell().HasOwnFormat() || fill.ᜂ() == SpreadsheetGear.Pattern.None)
								{
									CellRecord record = cursor.CurrentArea();
									fill = this.range.ᜨ().CreateCopy(fill);
									fill.ᜁ(color);
									// A copied fill whose pattern is None is switched to Solid
									// after the color is set.
									if (fill.ᜂ() == SpreadsheetGear.Pattern.None)
										fill.ᜄ(SpreadsheetGear.Pattern.Solid);
									record.SetFill(this.range.ᜨ().Register(fill));
									record.SetFillChanged(true);
									changed = true;
								}
							}
							cursor.Flush();
						}
						if (changed)
							this.CommitChanges();
					}
				}

				public SpreadsheetGear.Themes.ColorSchemeIndex ThemeColor
				{
					get
					{
						this.EnsureLoaded();
						return this.themeColorCache.GetThemeColor(true);
					}
					// Works like the PatternThemeColor setter, but compares against the fill's ᜃ
					// color and writes through ᜂ. The tint of each cell's current ᜃ color is kept.
					set
					{
						this.EnsureWritable();
						this.host.Owner().GetCellState(false, false, false, true);
						bool changed = false;
						CellCursor cursor = new CellCursor(this.host.Owner(), false);
						while (cursor.GetCurrentCell() != null)
						{
							PatternInfo fill = cursor.GetCurrentCell().GetFill();
							ColorValue color = ColorValue.FromTheme(value, fill.ᜃ().GetTint());
							if (ColorValue.Differs(fill.ᜃ(), color) || !cursor.GetCurrentCell().HasOwnFormat() || fill.ᜂ() == SpreadsheetGear.Pattern.None)
							{
								CellRecord record = cursor.CurrentArea();
								fill = this.range.ᜨ().CreateCopy(fill);
								fill.ᜂ(color);
								record.SetFill(this.range.ᜨ().Register(fill));
								record.SetFillChanged(true);
								changed = true;
							}
							cursor.Flush();
						}
						if (changed)
							this.CommitChanges();
					}
				}

				public double TintAndShade
				{
					get
					{
						this.EnsureLoaded();
						return this.themeColorCache.ᜂ();
					}
					// Mirrors the PatternTintAndShade setter on the ᜃ color, and cells without a
					// theme color are skipped. Unlike that setter, a fill with pattern None is not
					// switched to Solid.
					set
					{
						this.EnsureWritable();
						this.host.Owner().GetCellState(false, false, false, true);
						bool changed = false;
						CellCursor cursor = new CellCursor(this.host.Owner(), false);
						while (cursor.GetCurrentCell() != null)
						{
							PatternInfo fill = cursor.GetCurrentCell().GetFill();
							if (fill.ᜃ().GetKind() == ColorValue.ColorKind.Theme)
							{
								ColorValue color = ColorValue.FromTheme(fill.ᜃ().GetThemeColor(true), ColorValue.ToTint(value));
								if (ColorValue.Differs(fill.ᜃ(), color) || !cursor.GetCurrentCell().HasOwnFormat() || fill.ᜂ() == SpreadsheetGear.Pattern.None)
								{
									CellRecord record = cursor.CurrentArea();
									fill = this.range.ᜨ().CreateCopy(fill);
									fill.ᜂ(color);
									record.SetFill(this.range.ᜨ().Register(fill));
									record.SetFillChanged(true);
									changed = true;
								}
							}
							cursor.Flush();
						}
						if (changed)
							this.CommitChanges();
					}
				}

				/// <summary>
				/// range supplies the read-only check and the ᜨ store used to copy and register
				/// fills. host supplies the owning range and lazy loading.
				/// </summary>
				internal CellInteriorProxy(EvaluationContext context, CellFormat format)
				{
					this.range = context;
					this.host = format;
				}

				/// <summary>
				/// Merges one more cell's fill into the cached values. Each cached part that
				/// differs from this record is marked not defined, so after several records a part
				/// stays defined only if every record matched the first. LoadFrom must run first so
				/// the comparisons have a baseline.
				/// </summary>
				internal void RefreshFrom(CellRecord record)
				{
					PatternInfo fill = record.GetFill();
					if (ColorValue.Differs(FillColorValue, fill.ᜃ()))
						FillColorDefined = false;
					if (FillPattern != fill.ᜂ())
						FillPatternDefined = false;
					if (ColorValue.Differs(this.colorCache, fill.ᜄ()))
						this.colorDefined = false;
				}

				internal void CommitChanges()
				{
					// Raises a single change of kind PageState.Value2 on the owning range.
					this.host.Owner().RaiseChange(PageState.Value2);
				}

				/// <summary>
				/// Caches the fill parts of the first record and marks all three as defined.
				/// </summary>
				internal void LoadFrom(CellRecord record)
				{
					PatternInfo fill = record.GetFill();
					FillColorValue = fill.ᜃ();
					FillColorDefined = true;
					FillPattern = fill.ᜂ();
					FillPatternDefined = true;
					this.colorCache = fill.ᜄ();
					this.colorDefined = true;
				}

				private void EnsureLoaded()
				{
					// The host loads first. When the resulting pattern is None, both cached colors
					// are blanked, so the color getters report empty for an unfilled range.
					this.host.EnsureLoaded();
					if (FillPattern == SpreadsheetGear.Pattern.None)
					{
						FillColorValue = ColorValue.Empty;
						this.colorCache = ColorValue.Empty;
					}
				}

				private void EnsureWritable()
				{
					// Every setter calls this before visiting any cell.
					this.range.CheckNotReadOnly();
				}
			}
		}

		internal partial class PendingChange : IDisposable
		{
			/// <summary>
			/// Formula snapshot per column, indexed by column minus firstColumn and filled by
			/// sheet.CopyColumns.
			/// </summary>
			private Calculation2[] rowCells;
			/// <summary>
			/// Cell stores per column, indexed by column minus firstColumn. The array grows in the
			/// constructor as non-empty columns are found.
			/// </summary>
			private ColumnStore[] columnBlocks;
			/// <summary>
			/// Smallest first column over all areas. Every per-column offset in the snapshot is
			/// taken from it.
			/// </summary>
			private int firstColumn;
			/// <summary>
			/// leftBorderRun and rightBorderRun hold copies of the sheet's flags and
			/// ProtectionOptions over the areas' columns.
			/// </summary>
			private FlagArray leftBorderRun;
			private FlagArray rightBorderRun;
			/// <summary>
			/// Copy of sheet.DefaultFormat over the areas' columns, taken only for entire or full
			/// columns.
			/// </summary>
			private ColumnStore bottomBlocks;
			private ApplyOptions options;
			/// <summary>
			/// Merge areas that overlap the range, re-added to the sheet after ApplyAll has cleared
			/// the areas.
			/// </summary>
			private List<Range2> adjustments;
			private List<PendingRowOperation> pendingLayouts;
			/// <summary>
			/// Pivot bands that intersect the range, copied with their store and key and re-added
			/// after clearing.
			/// </summary>
			private List<CellBand> pendingHyperlinks;
			private List<PendingCellJob> pendingDrawings;
			private List<CellUpdate> pendingFormats;
			private List<DrawingContainer.ShapeImpl.ShapeMatch> pendingShapes;
			/// <summary>
			/// Filter state built from sheet.Extension, which replaces the sheet's extension in
			/// ApplyAll.
			/// </summary>
			private AutoFilterState mergeState;
			private List<RowLinks.ConditionalFormatBlock.ChartSeriesRef> pendingValidations;
			private List<ColumnLinks.DataValidation> pendingCharts;
			private RangeImpl owner;
			/// <summary>
			/// Smallest first row over all areas, and the base for every row offset stored in the
			/// snapshot.
			/// </summary>
			private int firstRow;
			/// <summary>
			/// Copies of the sheet's CellFlags and CellLevels over the areas' rows. rowHeights also
			/// receives the filter rows and is passed to DeleteAreas.
			/// </summary>
			private FlagArray rowHeights;
			private FlagArray rowHeightsAlt;
			/// <summary>
			/// Copy of sheet.CellValues over the areas' rows, taken only for entire or full rows.
			/// </summary>
			private ColumnStore columnWidths;
			/// <summary>
			/// View state read at construction and restored near the end of ApplyAll.
			/// </summary>
			private RangeCache.PaneFlags savedState;
			private RangeCache.SplitInfo savedFlags;

			/// <summary>
			/// Captures, for each area of the range, the parts chosen by applyOptions, then
			/// registers this snapshot on the sheet.
			/// </summary>
			internal PendingChange(SpreadsheetGear.IRange rangeObj, ApplyOptions applyOptions)
			{
				this.owner = (RangeImpl)rangeObj;
				this.EnsureOwner();
				// With Alignment set, the snapshot works on the range returned by CopyRange
				// instead of the given one.
				if ((applyOptions & ApplyOptions.Alignment) != 0)
					this.owner = this.owner.CopyRange();
				options = applyOptions;
				Worksheet2 sheet = this.owner.sheet;
				Range2 area = this.owner.area;
				Range2[] areas = this.owner.GetAreas();
				this.firstRow = area.FirstRow();
				firstColumn = area.FirstColumn();
				sheet.CellGrid.GetViewState(out savedState, out savedFlags);
				// owner.area serves as the first area, so only areas from index 1 on are compared.
				// Example: areas starting at (5,3) and (2,8) give firstRow 2 and firstColumn 3.
				if (areas != null)
				{
					for (int i = 1; i < areas.Length; i++)
					{
						if (areas[i].FirstRow() < this.firstRow)
							this.firstRow = areas[i].FirstRow();
						if (areas[i].FirstColumn() < firstColumn)
							firstColumn = areas[i].FirstColumn();
					}
				}
				if ((applyOptions & ApplyOptions.ConditionalFormats) != 0 && sheet.Extension != null)
				{
					this.mergeState = new AutoFilterState(sheet, sheet.Extension);
					// Copies the row flags between the filter state's top and bottom rows into
					// rowHeights. With Font3, each area's rows are copied into rowHeights again
					// below.
					this.CopyFlags(ref sheet.CellFlags, ref rowHeights, this.mergeState.GetTopRow(), this.mergeState.GetBottomRow(), 1048575);
				}
				if ((applyOptions & ApplyOptions.Protection) != 0)
					sheet.Comments.CollectMatches(this.owner, ref this.pendingValidations);
				if ((applyOptions & ApplyOptions.Hyperlinks2) != 0)
					sheet.Hyperlinks.CollectMatches(this.owner, ref this.pendingCharts);
				int areaIndex = 0;
				while (true)
				{
					// Row offsets of this area within the snapshot. Because they are relative to
					// the overall firstRow, all areas share one coordinate space.
					int rowStart = area.FirstRow() - this.firstRow;
					int rowEnd = area.LastRow() - this.firstRow;
					if ((applyOptions & ApplyOptions.Value2) != 0)
					{
						int blockCount = columnBlocks == null ? 0 : columnBlocks.Length;
						// Columns are walked from the last one down, capped at the sheet's column
						// count, and columns empty over the area's rows are skipped. Walking
						// downward means the first non-empty column has the largest offset, so the
						// array usually grows once. Example: with firstColumn 3, non-empty column
						// 7 gives offset 4, and with no blocks yet a 5-element array is created.
						for (int column = Math.Min(area.LastColumn(), sheet.columns.Length - 1); column >= area.FirstColumn(); column--)
						{
							if (!sheet.columns[column].IsEmptyBetween(area.FirstRow(), area.LastRow()))
							{
								int offset = column - firstColumn;
								if (offset >= blockCount)
								{
									ColumnStore[] grown = new ColumnStore[offset + 1];
									if (blockCount != 0)
										ArrayCopy.Copy(columnBlocks, grown, blockCount);
									while (blockCount < grown.Length)
										grown[blockCount++].Initialize(sheet.cellStorage.GetAllocator(), null, 1048575);
									columnBlocks = grown;
								}
								columnBlocks[offset].CopyFrom(ref sheet.columns[column], area.FirstRow(), area.LastRow(), rowStart, rowEnd);
							}
						}
						// Sheet-wide stores are captured only when the range is entire rows or
						// columns, or the area covers them fully, as checked in CopyColumnStore.
						this.CopyColumnStore(this.owner.IsEntireRow(), area.IsFullRow(), ref sheet.CellValues, ref columnWidths, area.FirstRow(), area.LastRow(), 1048575);
						this.CopyColumnStore(this.owner.IsEntireColumn(), area.IsFullColumn(), ref sheet.DefaultFormat, ref bottomBlocks, area.FirstColumn(), area.LastColumn(), 16383);
					}
					if ((applyOptions & ApplyOptions.Comments) != 0 && sheet.ShapeCollection != null)
						sheet.ShapeCollection.CollectAnchors(area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn(), ref this.pendingShapes);
					if ((applyOptions & ApplyOptions.Formula4) != 0)
						sheet.CopyColumns(area.FirstRow(), area.FirstColumn(), ref rowCells, area.FirstRow() - this.firstRow, area.FirstColumn() - firstColumn, area.RowCount(), area.ColumnCount());
					if ((applyOptions & ApplyOptions.Font3) != 0)
					{
						this.CopyFlags(ref sheet.CellFlags, ref rowHeights, area.FirstRow(), area.LastRow(), 1048575);
						this.CopyFlags(ref sheet.CellLevels, ref rowHeightsAlt, area.FirstRow(), area.LastRow(), 1048575);
					}
					if ((applyOptions & ApplyOptions.Interior3) != 0)
					{
						this.CopyFlags(ref sheet.flags, ref leftBorderRun, area.FirstColumn(), area.LastColumn(), 16383);
						this.CopyFlags(ref sheet.ProtectionOptions, ref rightBorderRun, area.FirstColumn(), area.LastColumn(), 16383);
					}
					if ((applyOptions & ApplyOptions.Borders3) != 0)
					{
						// On areas after the first, a merge area is skipped if it overlaps one
						// already kept, so a merge spanning two areas is kept once.
						for (int mergeIndex = 0; mergeIndex < sheet.MergeAreaCount; mergeIndex++)
						{
							if (sheet.MergeAreas[mergeIndex].OverlapsRange(area))
							{
								if (this.adjustments == null)
									this.adjustments = new List<Range2>();
								if (areaIndex != 0)
								{
									bool alreadyAdded = false;
									for (int existing = 0; existing < this.adjustments.Count; existing++)
									{
										if (this.adjustments[existing].OverlapsRange(sheet.MergeAreas[mergeIndex]))
										{
											alreadyAdded = true;
											break;
										}
									}
									if (alreadyAdded)
										continue;
								}
								this.adjustments.Add(sheet.MergeAreas[mergeIndex]);
							}
						}
					}
					if ((applyOptions & ApplyOptions.Format) != 0)
					{
						CellBand.FormatStore store = sheet.PivotTables;
						// Pivot bands are deduplicated across areas by their key rather than by
						// overlap.
						for (int bandIndex = 0; bandIndex < store.GetCount(); bandIndex++)
						{
							CellBand band = store.GetItem(bandIndex);
							if (band.Intersects(area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn()))
							{
								if (this.pendingHyperlinks == null)
									this.pendingHyperlinks = new List<CellBand>();
								if (areaIndex != 0)
								{
									bool alreadyAdded = false;
									for (int existing = 0; existing < this.pendingHyperlinks.Count; existing++)
									{
										if (this.pendingHyperlinks[existing].HasKey(band.GetKey()))
										{
											alreadyAdded = true;
											break;
										}
									}
									if (alreadyAdded)
										continue;
								}
								this.pendingHyperlinks.Add(new CellBand(store, band.GetKey(), band));
							}
						}
					}
					areaIndex++;
					// A null area list means a single area, so the loop ends after owner.area.
					if (areas == null || areaIndex == areas.Length)
						break;
					area = areas[areaIndex];
				}
				if (sheet.disposableItems == null)
					sheet.disposableItems = new LinkedList<PendingChange>();
				// The registration is removed again in Dispose.
				sheet.disposableItems.AddLast(this);
			}

			internal void EnsureOwner()
			{
				// Runs at the start of the constructor, Dispose and ApplyAll.
				this.owner.MergeCells2();
			}

			/// <summary>
			/// Releases every store and queued item and unregisters from the sheet. owner is set to
			/// null last, so a second call does nothing. ApplyAll nulls most lists itself but
			/// leaves pendingLayouts, pendingDrawings and pendingFormats set, so those are released
			/// here after being applied.
			/// </summary>
			public void Dispose()
			{
				if (this.owner != null)
				{
					this.EnsureOwner();
					if (columnBlocks != null)
					{
						for (int i = 0; i < columnBlocks.Length; i++)
							columnBlocks[i].Release();
						columnBlocks = null;
					}
					if (rowCells != null)
					{
						for (int i = 0; i < rowCells.Length; i++)
						{
							Calculation2 cells = rowCells[i];
							// Each formula snapshot is cleared from index 0 over its ᜉ() count.
							cells.ᜂ(0, cells.ᜉ(), true);
						}
						rowCells = null;
					}
					bottomBlocks.Release();
					columnWidths.Release();
					this.adjustments = null;
					this.pendingHyperlinks = null;
					if (this.pendingLayouts != null)
					{
						for (int i = 0; i < this.pendingLayouts.Count; i++)
							this.pendingLayouts[i].Release();
						this.pendingLayouts = null;
					}
					if (this.pendingDrawings != null)
					{
						for (int i = 0; i < this.pendingDrawings.Count; i++)
							this.pendingDrawings[i].Release();
						this.pendingDrawings = null;
					}
					if (this.pendingFormats != null)
					{
						for (int i = 0; i < this.pendingFormats.Count; i++)
							this.pendingFormats[i].Release();
						this.pendingFormats = null;
					}
					if (this.pendingShapes != null)
					{
						// Queued shapes are refreshed here rather than released.
						for (int i = 0; i < this.pendingShapes.Count; i++)
							this.pendingShapes[i].Refresh();
						this.pendingShapes = null;
					}
					if (this.mergeState != null)
					{
						this.mergeState.Release();
						this.mergeState = null;
					}
					if (this.pendingValidations != null)
					{
						for (int i = 0; i < this.pendingValidations.Count; i++)
							this.pendingValidations[i].Release();
						this.pendingValidations = null;
					}
					if (this.pendingCharts != null)
					{
						for (int i = 0; i < this.pendingCharts.Count; i++)
							this.pendingCharts[i].Clear();
						this.pendingCharts = null;
					}
					this.owner.sheet.disposableItems.Remove(this);
					this.owner = null;
				}
			}

			/// <summary>
			/// When the owner allows shifting, place maps Up to an insert shifting Down and any
			/// other direction to Right, while otherwise a plain Insert runs. Without shifting, the
			/// owner deletes areas using the captured rowHeights.
			/// </summary>
			internal void ShiftCells(bool place, SpreadsheetGear.DeleteShiftDirection shiftDirection)
			{
				if (this.owner.CanShiftCells())
				{
					if (place)
					{
						this.GetRange().Insert((shiftDirection == SpreadsheetGear.DeleteShiftDirection.Up) ? SpreadsheetGear.InsertShiftDirection.Down : SpreadsheetGear.InsertShiftDirection.Right);
						return;
					}
					this.GetRange().Insert();
					return;
				}
				this.owner.DeleteAreas(ref rowHeights, place, shiftDirection);
			}

			/// <summary>
			/// Writes the snapshot back into the owner's areas, restores the saved view state,
			/// raises one change and disposes. Formulas in all areas are cleared before any area is
			/// restored, so a later area's clearing cannot remove formulas already written back.
			/// </summary>
			internal void ApplyAll()
			{
				SheetContext context = new SheetContext();
				context.Owner = this;
				this.EnsureOwner();
				context.Sheet = this.owner.sheet;
				int areaIndex = 0;
				Range2 area;
				if ((options & ApplyOptions.Formula4) != 0)
				{
					do
					{
						area = this.owner.GetArea2(areaIndex);
						context.Sheet.ClearFormulas(area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn(), false);
						areaIndex++;
					} while (areaIndex < this.owner.AreaCount2());
					areaIndex = 0;
				}
				// Only Value2 alone gives PageState.Value2. Formula4 alone or with Value2 gives
				// Value1, and any other combination gives Value9; for example, Value2 with Font3
				// yields Value9.
				PageState changeKind;
				if (options == ApplyOptions.Value2)
					changeKind = PageState.Value2;
				else if (options == ApplyOptions.Formula4 || options == (ApplyOptions.Value2 | ApplyOptions.Formula4))
					changeKind = PageState.Value1;
				else
					changeKind = PageState.Value9;
				do
				{
					area = this.owner.GetArea2(areaIndex);
					int rowStart = area.FirstRow() - this.firstRow;
					int rowEnd = area.LastRow() - this.firstRow;
					if ((options & ApplyOptions.Value2) != 0)
					{
						// The area's formats are cleared before the captured column stores are
						// copied back over it.
						context.Sheet.ClearFormats(area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn(), false, false, false, false, false);
						if (columnBlocks != null)
						{
							// The walk is capped at the last captured column. When a captured
							// column lies past the end of the sheet's column array, that array is
							// grown first.
							for (int column = Math.Min(area.LastColumn(), columnBlocks.Length + firstColumn - 1); column >= area.FirstColumn(); column--)
							{
								if (!columnBlocks[column - firstColumn].IsEmptyBetween(rowStart, rowEnd))
								{
									if (column >= context.Sheet.columns.Length)
										context.Sheet.EnsureColumnCapacity(column);
									context.Sheet.columns[column].CopyFrom(ref columnBlocks[column - firstColumn], rowStart, rowEnd, area.FirstRow(), area.LastRow());
								}
							}
						}
						this.CopyColumnStore(this.owner.IsEntireRow(), area.IsFullRow(), ref columnWidths, ref context.Sheet.CellValues, area.FirstRow(), area.LastRow(), 1048575);
						this.CopyColumnStore(this.owner.IsEntireColumn(), area.IsFullColumn(), ref bottomBlocks, ref context.Sheet.DefaultFormat, area.FirstColumn(), area.LastColumn(), 16383);
					}
					if ((options & ApplyOptions.Formula4) != 0 && rowCells != null)
					{
						// Formulas are written back once for the whole snapshot, because rowCells
						// is set to null after this pass and later areas skip the block.
						for (int cellsIndex = 0; cellsIndex < rowCells.Length; cellsIndex++)
						{
							RowUpdateState rowState = new RowUpdateState();
							rowState.Parent = context;
							rowState.Cells4 = rowCells[cellsIndex];
							int column = cellsIndex + firstColumn;
							int count = rowState.Cells4.ᜉ();
							if (count != 0)
							{
								ApplyState state = new ApplyState();
								state.Outer = rowState;
								state.Cell = state.Outer.Parent.Sheet.GetColumns(column)[column];
								// count cells from the snapshot are placed starting at firstRow in
								// the matching sheet column. ApplyState.ApplyToCells then visits
								// each formula cell in that row span.
								state.Cell.CopyCellsFrom(state.Outer.Cells4, 0, this.firstRow, count, count, false, true, null, true, false, false);
								state.Cell.ForEachCell(this.firstRow, this.firstRow + count - 1, new Calculation2.FormulaCellVisitor(state.ApplyToCells));
							}
						}
						rowCells = null;
					}
					if ((options & ApplyOptions.Font3) != 0)
					{
						this.CopyFlags(ref rowHeights, ref context.Sheet.CellFlags, area.FirstRow(), area.LastRow(), 1048575);
						// Row flags are restored, the sheet's rows are marked dirty, and then
						// levels are restored; columns get the same treatment below.
						context.Sheet.DisplayOptions.MarkRowsDirty();
						this.CopyFlags(ref rowHeightsAlt, ref context.Sheet.CellLevels, area.FirstRow(), area.LastRow(), 1048575);
					}
					if ((options & ApplyOptions.Interior3) != 0)
					{
						this.CopyFlags(ref leftBorderRun, ref context.Sheet.flags, area.FirstColumn(), area.LastColumn(), 16383);
						context.Sheet.DisplayOptions.MarkColumnsDirty();
						this.CopyFlags(ref rightBorderRun, ref context.Sheet.ProtectionOptions, area.FirstColumn(), area.LastColumn(), 16383);
					}
					// Merges, pivot bands, shapes, comments and validations inside the area are
					// removed. Captured merges and bands are re-added after the loop.
					if ((options & ApplyOptions.Borders3) != 0)
						context.Sheet.RemoveMergesWithin(area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn());
					if ((options & ApplyOptions.Format) != 0)
						context.Sheet.PivotTables.RemoveInRange(area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn());
					if ((options & ApplyOptions.Comments) != 0)
						context.Sheet.RemoveShapesInRange(area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn());
					if ((options & ApplyOptions.Protection) != 0)
						context.Sheet.Comments.RemoveInRange(area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn());
					if ((options & ApplyOptions.Hyperlinks2) != 0)
						context.Sheet.ApplyValidationShift(area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn());
					areaIndex++;
				} while (areaIndex < this.owner.AreaCount2());
				// Queued merges, bands and jobs are applied only after every area has been cleared
				// and restored.
				if (this.adjustments != null)
				{
					for (int i = 0; i < this.adjustments.Count; i++)
						context.Sheet.AddMergeArea(this.adjustments[i]);
					this.adjustments = null;
				}
				if (this.pendingHyperlinks != null)
				{
					for (int i = 0; i < this.pendingHyperlinks.Count; i++)
						context.Sheet.PivotTables.Add(this.pendingHyperlinks[i]);
					this.pendingHyperlinks = null;
				}
				if (this.pendingLayouts != null)
				{
					for (int i = 0; i < this.pendingLayouts.Count; i++)
						this.pendingLayouts[i].Apply();
				}
				if (this.pendingDrawings != null)
				{
					for (int i = 0; i < this.pendingDrawings.Count; i++)
						this.pendingDrawings[i].Apply();
				}
				if (this.pendingFormats != null)
				{
					for (int i = 0; i < this.pendingFormats.Count; i++)
						this.pendingFormats[i].Apply();
				}
				if (this.pendingShapes != null)
				{
					for (int i = 0; i < this.pendingShapes.Count; i++)
						this.pendingShapes[i].MoveToGroup();
					this.pendingShapes = null;
				}
				// A captured filter state replaces sheet.Extension: the old extension is refreshed
				// and released, and the new one is attached, then refreshed after the auto filter.
				// With no captured state but an existing extension, only the auto filter is
				// refreshed.
				if ((options & ApplyOptions.ConditionalFormats) != 0)
				{
					if (this.mergeState != null)
					{
						this.CopyFlags(ref rowHeights, ref context.Sheet.CellFlags, this.mergeState.GetTopRow(), this.mergeState.GetBottomRow(), 1048575);
						if (context.Sheet.Extension != null)
						{
							context.Sheet.Extension.Refresh();
							context.Sheet.Extension.Release();
						}
						context.Sheet.Extension = this.mergeState;
						this.mergeState.Attach();
						context.Sheet.RefreshAutoFilter();
						this.mergeState.Refresh();
						this.mergeState = null;
					}
					else if (context.Sheet.Extension != null)
					{
						context.Sheet.RefreshAutoFilter();
					}
				}
				if (this.pendingValidations != null)
				{
					context.Sheet.Comments.MoveBlocks(this.pendingValidations);
					this.pendingValidations = null;
				}
				if (this.pendingCharts != null)
				{
					context.Sheet.Hyperlinks.MoveValidations(this.pendingCharts);
					this.pendingCharts = null;
				}
				// The view state is restored before the change is raised, and Dispose then
				// releases what is left.
				context.Sheet.CellGrid.SetViewState(savedState, savedFlags);
				this.owner.RaiseChange(changeKind);
				Dispose();
			}

			internal RangeImpl GetRange()
			{
				return this.owner;
			}

			/// <summary>
			/// With Protection set, the owner range is first removed from the block's area. A block
			/// left with no cells is deleted and not queued.
			/// </summary>
			internal void AddBlock(RowLinks.ConditionalFormatBlock.ChartSeriesRef block)
			{
				if ((options & ApplyOptions.Protection) != 0)
				{
					block.Area().Remove(this.owner);
					if (!block.HasCells())
					{
						block.Delete();
						return;
					}
				}
				if (this.pendingValidations == null)
					this.pendingValidations = new List<RowLinks.ConditionalFormatBlock.ChartSeriesRef>();
				this.pendingValidations.Add(block);
			}

			/// <summary>
			/// With Hyperlinks2 set, the owner range is first removed from the validation's area.
			/// One left with no cells has its formulas cleared and is not queued.
			/// </summary>
			internal void AddValidation(ColumnLinks.DataValidation validation)
			{
				if ((options & ApplyOptions.Hyperlinks2) != 0)
				{
					validation.Area().Remove(this.owner);
					if (!validation.HasCells())
					{
						validation.ClearFormulas();
						return;
					}
				}
				if (this.pendingCharts == null)
					this.pendingCharts = new List<ColumnLinks.DataValidation>();
				this.pendingCharts.Add(validation);
			}

			/// <summary>
			/// Queues a write of count rows down from row and column. Prepare runs on the
			/// expression once it is queued, and Dispose later calls Release on it.
			/// </summary>
			internal void AddLayout(Worksheet2 sheet, int row, int column, int count, BondFunctions.Expression expression)
			{
				if (this.pendingLayouts == null)
					this.pendingLayouts = new List<PendingRowOperation>();
				PendingRowOperation operation = new PendingRowOperation(sheet, row, column, count, expression);
				this.pendingLayouts.Add(operation);
				expression.Prepare();
			}

			/// <summary>
			/// expression may be null. Prepare runs only when it is not null, matching the null
			/// check in PendingCellJob.Release.
			/// </summary>
			internal void AddDrawing(CalcEngine workbook, BondFunctions.FormulaHolder target, BondFunctions.Expression expression)
			{
				if (this.pendingDrawings == null)
					this.pendingDrawings = new List<PendingCellJob>();
				PendingCellJob job = new PendingCellJob(workbook, target, expression);
				this.pendingDrawings.Add(job);
				if (expression != null)
					expression.Prepare();
			}

			internal void AddFormat(Worksheet2 sheet, int row, int column, ref Calculation2.CellFormula formula)
			{
				if (this.pendingFormats == null)
					this.pendingFormats = new List<CellUpdate>();
				CellUpdate update = new CellUpdate(sheet, row, column, ref formula);
				this.pendingFormats.Add(update);
			}

			/// <summary>
			/// The target is initialized on first use with the source's default and the given
			/// maximum, then entries first to last are copied to the same indexes. Example: rows 10
			/// to 20 of the source land on rows 10 to 20 of the target.
			/// </summary>
			private void CopyFlags(ref FlagArray source, ref FlagArray target, int first, int last, int maximum)
			{
				if (target.GetCount() == 0)
					target.Initialize(source.GetDefault(), maximum);
				target.CopyFrom(ref source, first, last, first, last);
			}

			/// <summary>
			/// Copies only when the range is entire or the area is full along that axis, and
			/// otherwise the target is left untouched.
			/// </summary>
			private void CopyColumnStore(bool entire, bool full, ref ColumnStore source, ref ColumnStore target, int first, int last, int maximum)
			{
				if (entire | full)
				{
					if (target.GetCount() == 0)
						target.Initialize(this.owner.sheet.cellStorage.GetAllocator(), source.GetDefault(), maximum);
					target.CopyFrom(ref source, first, last, first, last);
				}
			}

			internal class PendingRowOperation
			{
				/// <summary>
				/// Start cell of the run, and count is how many rows down from it are written.
				/// </summary>
				private Cell cell;
				private int count;
				private CalculationEngine engine;
				private Worksheet2 sheet;
				private BondFunctions.Expression expression;

				internal PendingRowOperation(Worksheet2 sheet, int row, int column, int count, BondFunctions.Expression expression)
				{
					this.sheet = sheet;
					this.engine = this.sheet.Ranges();
					cell = new Cell(row, column);
					this.count = count;
					this.expression = expression;
				}

				internal void Release()
				{
					this.expression.Release(this.engine);
				}

				/// <summary>
				/// Walks the rows in order and advances done by however many rows each step
				/// covered. Rows already using this expression are skipped a whole format node at a
				/// time.
				/// </summary>
				internal void Apply()
				{
					int done = 0;
					while (done < count)
					{
						Calculation2.CellCalculation calcCell = this.sheet.GetInfo(cell.Row() + done, cell.Column());
						if (!object.ReferenceEquals(calcCell.her(), this.expression))
						{
							ValueSink[] sinks = calcCell.GetSinks();
							int sinkIndex = calcCell.GetSinkIndex();
							// FillRange returns how many rows it filled. The owner is invalidated
							// for the cell's format index, each filled sink is detached, and the
							// index is marked dirty in the engine.
							int filled = sinks[sinkIndex].FillRange(this.sheet.Workbook, sinks, sinkIndex, calcCell.GetRow(), count - done, this.expression);
							calcCell.GetOwner().Invalidate(calcCell.GetFormatIndex());
							for (int i = 0; i < filled; i++)
								sinks[sinkIndex + i].Detach();
							this.engine.MarkDirty(calcCell.GetFormatIndex());
							done += filled;
						}
						else
						{
							// Skips to the node's last row. Example: start row 100, count 10 and a
							// node ending at row 103 give done += 4.
							Calculation2.CellNode[] formats = calcCell.GetFormats();
							int formatIndex = calcCell.GetFormatIndex();
							done += formats[formatIndex].lastRow - calcCell.GetRow() + 1;
						}
					}
				}
			}

			/// <summary>
			/// Assigns a queued expression to a formula holder when applied, and releases the
			/// expression on Dispose if it is not null.
			/// </summary>
			internal class PendingCellJob
			{
				private CalcEngine workbook;
				private BondFunctions.FormulaHolder target;
				private BondFunctions.Expression expression;

				internal PendingCellJob(CalcEngine workbook, BondFunctions.FormulaHolder target, BondFunctions.Expression expression)
				{
					this.workbook = workbook;
					this.target = target;
					this.expression = expression;
				}

				internal void Release()
				{
					if (this.expression != null)
						this.expression.Release(workbook.calcEngine);
				}

				internal void Apply()
				{
					target.Assign(workbook.calcEngine, this.expression);
				}
			}

			internal partial class CellUpdate
			{
				private double pendingValue;
				private Worksheet2 sheet;
				private BondFunctions.Expression pendingReference;
				private Cell position;
				private Calculation2.BlockKind mode;
			}
		}
	}
}
