/*
 * Sorts a block of worksheet cells by rows or by columns, then moves cell formats, formulas, pivot
 * bands and comment anchors to match the new order. It also keeps a sheet view's window state:
 * display switches, split and frozen panes, scroll positions, selections and the gridline color.
 * That state is read from and written to "sheetView", "pane" and "selection" elements. SortRows
 * first builds an order array through the comparer, then follows each cycle of that permutation so
 * every row or column moves only once. The pane code keeps Split.XSplit and Split.YSplit in step
 * with the freeze flags. Insert and delete calls shift scroll rows and columns and resize the
 * frozen band.
 */
using System;
using System.Collections.Generic;
using SpreadsheetGear;

internal partial class Worksheet2 : WorksheetBase, IWorksheet, ISheet, IPrintable, SpreadsheetGear.Advanced.Cells.IValues, IWorksheetExtras, ITab, IEqualityKey<Worksheet2>
{
	internal partial struct SortIndex
	{
		internal partial class SortComparer : IComparer<Worksheet2.SortIndex>
		{
			/// <summary>
			/// Returns true when any MoveCell or CopyCells call reported a change. shapesMoved is
			/// set when at least one comment was re-anchored. Afterwards, position k in the block
			/// holds what was at offset order[k].Index2.
			/// </summary>
			internal bool SortRows(ref bool shapesMoved)
			{
				Worksheet2.SortIndex[] order = this.items;
				Dictionary<Cell, CommentText> comments;
				CellBand[] bands;
				Calculation2.CellFormula[] formulas;
				CellRecord[] formats;
				bool formatsMoved;
				bool changed;
				if (!this.sheet.hasHyperlinks || this.orientation != SortOrientation.Rows)
				{
					// Every item starts with its own position as its index, so the comparer runs
					// over the whole block.
					for (int x = 0; x < order.Length; x++)
					{
						order[x].index = x;
					}
					SortUtility.ᜀ<Worksheet2.SortIndex>(order, 0, order.Length, this, true);
				}
				else
				{
					// This path runs only when the sheet's hasHyperlinks is set and rows are being
					// sorted. Only the rows in the runs reported by TryScanRowsForward enter the
					// order prefix, each stored as an offset from the block's first row; count
					// ends as the number of such rows.
					int count = 0;
					int start = 0;
					int end = this.bounds.FirstRow() - 1;
					while (this.sheet.TryScanRowsForward(end + 1, this.bounds.LastRow(), ref start, ref end))
					{
						while (start <= end)
						{
							order[count++].index = start++ - this.bounds.FirstRow();
						}
					}
					SortUtility.ᜀ<Worksheet2.SortIndex>(order, 0, count, this, true);
					// Spreads the sorted prefix back out from the end. Positions for which
					// IsHiddenRow is true keep their own index. Example: 5 rows with positions
					// 1 and 3 kept and a,b,c sorted: 4←c, 3 kept, 2←b, 1 kept, 0←a. Walking
					// backwards never overwrites a prefix entry before it is read. This relies on
					// count matching the number of positions that are not kept.
					int position = this.items.Length;
					while (position != 0)
					{
						position--;
						if (this.sheet.IsHiddenRow(this.bounds.FirstRow() + position))
						{
							this.items[position].index = position;
						}
						else
						{
							count--;
							this.items[position] = this.items[count];
						}
					}
				}
				// comments stays null unless ShapeCollection.ᜀ fills it. While it is null, all
				// comment moving below is skipped.
				comments = null;
				if (this.sheet.ShapeCollection != null)
				{
					this.sheet.ShapeCollection.ᜀ(ref this.bounds, ref comments, this.orientation == SortOrientation.Rows);
				}
				// Indexes each pivot band that lies inside the bounds by its offset in the sort
				// direction. For a row sort only single-row areas qualify; for a column sort any
				// width qualifies. Example: bounds start at row 10 and a band sits on row 13, so
				// it goes to bands[3] and moves when offset 3 moves.
				bands = null;
				for (int p = 0; p < this.sheet.PivotTables.ᜄ(); p++)
				{
					CellBand band = this.sheet.PivotTables.ᜁ(p);
					Range2 area = band.ᜂ();
					if (this.bounds.Encloses(area))
					{
						if (this.orientation == SortOrientation.Rows)
						{
							if (area.RowCount() == 1)
							{
								if (bands == null)
								{
									bands = new CellBand[this.bounds.RowCount()];
								}
								bands[area.FirstRow() - this.bounds.FirstRow()] = band;
							}
						}
						else
						{
							if (bands == null)
							{
								bands = new CellBand[this.bounds.ColumnCount()];
							}
							bands[area.FirstColumn() - this.bounds.FirstColumn()] = band;
						}
					}
				}
				formulas = null;
				formats = null;
				formatsMoved = false;
				changed = false;
				// Each k whose entry does not point at itself starts one permutation cycle. Rows
				// or columns before the first such k keep their place.
				for (int k = 0; k < order.Length; k++)
				{
					if (order[k].Index2 != k)
					{
						Worksheet2 target = this.sheet;
						int firstRow = this.bounds.FirstRow();
						int firstColumn = this.bounds.FirstColumn();
						if (this.orientation == SortOrientation.Rows)
						{
							int columnCount = this.bounds.ColumnCount();
							int destination, slot, targetRow, source;
							// Formats are rewritten once, for all rows from the first out-of-place
							// row down to the last row of the bounds. Each target row takes the
							// format of row order[row - firstRow].Index2. Rows above that point
							// are already in place, so they are left alone.
							if (!formatsMoved)
							{
								bool reformatted = false;
								for (int x = 0; x < columnCount; x++)
								{
									int column = firstColumn + x;
									// beyond stays true only when the column lies past both
									// target.columns and target.Count2(). In that case the loop
									// stops and the remaining columns of the bounds are skipped.
									bool beyond = true;
									if (column < target.columns.Length)
									{
										beyond = false;
										int first, last;
										CellRecord format;
										target.columns[column].ᜀ(firstRow + k, out first, out last, out format);
										// The segment is rebuilt only when last ends before the
										// bounds' last row, or when CellValues.ᜅ is false over the
										// moving rows. Otherwise the existing format is kept, and
										// only its ᜟ result can mark the block as reformatted.
										if (last < this.bounds.LastRow() || !target.CellValues.ᜅ(firstRow + k, this.bounds.LastRow()))
										{
											ColumnStore store = default(ColumnStore);
											store.ᜀ(target.dir.GetStyleCache(), target.columns[column].ᜆ(), RangeUtil.LastRow);
											for (int row = firstRow + k; row <= this.bounds.LastRow(); row++)
											{
												format = target.GetCell(firstRow + order[row - firstRow].Index2, column);
												CellRecord current = target.GetCell(row, column);
												CellRecord released = this.MergeSegment(ref format, current);
												CellRecord defaultFormat = target.CellValues.ᜇ(row);
												if (defaultFormat == null)
												{
													defaultFormat = target.DefaultFormat.ᜇ(column);
												}
												// A format that is the same object as the row
												// default, or as the column default when the row has
												// none, is stored as null instead of as an explicit
												// entry.
												store.ᜀ(row, !object.ReferenceEquals(format, defaultFormat) ? format : null);
												if (released != null)
												{
													released.ᝬ();
												}
											}
											target.columns[column].ᜀ(ref store, firstRow + k, this.bounds.LastRow(), firstRow + k, this.bounds.LastRow());
											reformatted = true;
											store.ᜉ();
										}
										else if (format != null && format.ᜟ())
										{
											reformatted = true;
										}
									}
									if (column < target.Count2())
									{
										beyond = false;
										target.Columns2[column].ᜃ(firstRow + k, this.bounds.LastRow());
									}
									if (beyond)
									{
										break;
									}
								}
								if (reformatted)
								{
									target.NotifyShapeRows(firstRow + k, this.bounds.LastRow());
								}
								formatsMoved = true;
							}
							// One saved formula slot per column is allocated and reused for every
							// later cycle of a row sort.
							if (formulas == null)
							{
								formulas = new Calculation2.CellFormula[columnCount];
							}
							destination = firstRow + k;
							for (int x = 0; x < columnCount; x++)
							{
								// Passes the destination row's formula holder for each column by
								// ref before the cycle writes over that row. The held value is
								// written back at the cycle's last target.
								target.dix(firstColumn + x).ᜀ(ref formulas[x], destination);
							}
							slot = k;
							targetRow = destination;
							source = order[k].Index2;
							// Example with Index2 = [2,0,1] and k = 0: row 2 moves to row 0, then
							// row 1 moves to row 2. The cycle closes when source returns to 0, and
							// the saved row 0 goes to row 1. Each visited slot's Index is set to
							// its own position.
							while (true)
							{
								order[slot].Index = slot;
								int sourceRow = firstRow + source;
								if (bands != null)
								{
									// Bands and comments are moved before the closing check, so
									// the source row that closes the cycle (row k itself) also has
									// its band and comments re-anchored to the final targetRow.
									CellBand band = bands[source];
									if (band != null)
									{
										band.ᜁ(targetRow);
									}
								}
								if (comments != null)
								{
									for (int x = 0; x < columnCount; x++)
									{
										CommentText comment;
										if (comments.TryGetValue(new Cell(sourceRow, firstColumn + x), out comment))
										{
											// A visible comment's anchor is shifted by targetRow
											// minus the comment's current row. That difference has
											// to be taken before Row(targetRow) changes the stored
											// row.
											if (comment.Visible)
											{
												((DrawingContainer.ShapeImpl)comment.Shape).GetClientAnchor().ShiftFromRow(targetRow - comment.Row());
											}
											comment.Row(targetRow);
											shapesMoved = true;
										}
									}
								}
								// On reaching k, the source row's cell content is already saved in
								// formulas, so it is not moved again. The closing block below
								// writes it to targetRow.
								if (source == k)
								{
									break;
								}
								for (int x = 0; x < columnCount; x++)
								{
									Calculation2 context = target.dix(firstColumn + x);
									changed |= context.MoveCell(sourceRow, targetRow);
								}
								slot = source;
								targetRow = sourceRow;
								source = order[source].Index2;
							}
							// targetRow now holds the last row vacated in the cycle. It receives
							// the formulas saved from the cycle's first destination.
							for (int x = 0; x < columnCount; x++)
							{
								if (formulas[x].fft == Calculation2.BlockKind.ᜁ)
								{
									formulas[x].ffr.ᜁ(target.dix(firstColumn + x), targetRow);
								}
								target.dix(firstColumn + x).ᜀ(targetRow, ref formulas[x], false, false, true);
							}
						}
						else
						{
							// A column sort saves the destination column's formula and format for
							// every row of the bounds. Both arrays are allocated once and reused
							// for later cycles.
							int rowCount = this.bounds.RowCount();
							if (formulas == null)
							{
								formulas = new Calculation2.CellFormula[rowCount];
								formats = new CellRecord[rowCount];
							}
							int column = firstColumn + k;
							if (column < target.Columns2.Length)
							{
								target.Columns2[column].ᜅ(firstRow, this.bounds.LastRow());
							}
							int slot, targetColumn, source;
							for (int y = 0; y < rowCount; y++)
							{
								target.TryReadCell(ref formulas[y], firstRow + y, column);
								CellRecord record = target.GetCell(firstRow + y, column);
								// ᝧ is called on each saved record before it is held across the
								// cycle. The matching ᝬ call comes after the record is written
								// back below.
								record.ᝧ();
								formats[y] = record;
							}
							slot = k;
							targetColumn = column;
							source = order[k].Index2;
							// Same cycle walk as the row sort, one column at a time. Example:
							// Index2 = [1,2,0] with k = 0 moves column 1 into column 0 and column
							// 2 into column 1. The saved column 0 then goes to column 2.
							while (true)
							{
								order[slot].Index = slot;
								int sourceColumn = firstColumn + source;
								CellBand band;
								if (bands != null)
								{
									band = bands[source];
									if (band != null)
									{
										band.ᜂ(targetColumn);
									}
								}
								int y;
								CommentText comment;
								if (comments != null)
								{
									for (y = 0; y < rowCount; y++)
									{
										if (comments.TryGetValue(new Cell(firstRow + y, sourceColumn), out comment))
										{
											if (comment.Visible)
											{
												((DrawingContainer.ShapeImpl)comment.Shape).GetClientAnchor().ShiftFromColumn(targetColumn - comment.Column());
											}
											comment.Column(targetColumn);
											shapesMoved = true;
										}
									}
								}
								if (source == k)
								{
									break;
								}
								if (sourceColumn < target.Columns2.Length)
								{
									target.Columns2[sourceColumn].ᜅ(firstRow, this.bounds.LastRow());
								}
								Calculation2 context = target.GetColumns(targetColumn)[targetColumn];
								// Cell contents are copied from the source column over all
								// rowCount rows. Only a true result marks the sort as changed and
								// triggers context.ᜄ on the bounds' rows.
								if (context.CopyCells(target.dix(sourceColumn), firstRow, firstRow, rowCount, rowCount, false, true, null, false, false, true))
								{
									changed = true;
									context.ᜄ(firstRow, this.bounds.LastRow());
								}
								for (int n = 0; n < rowCount; n++)
								{
									CellRecord moved = target.GetCell(firstRow + n, sourceColumn);
									CellRecord current = target.GetCell(firstRow + n, targetColumn);
									// MergeSegment may replace moved and can return a record that
									// the target no longer uses. That record is released after the
									// new format is set.
									CellRecord released = this.MergeSegment(ref moved, current);
									target.SetCellFormat(firstRow + n, targetColumn, moved);
									if (released != null)
									{
										released.ᝬ();
									}
								}
								slot = source;
								targetColumn = sourceColumn;
								source = order[source].Index2;
							}
							// Writes the saved formulas and formats of column k into the last
							// vacated column, which closes the cycle.
							for (int r = 0; r < rowCount; r++)
							{
								target.SetCell(ref formulas[r], firstRow + r, targetColumn, false, false, true);
								CellRecord saved = formats[r];
								CellRecord current = target.GetCell(firstRow + r, targetColumn);
								CellRecord released = this.MergeSegment(ref saved, current);
								target.SetCellFormat(firstRow + r, targetColumn, saved);
								saved.ᝬ();
								if (released != null)
								{
									formats[r].ᝬ();
								}
							}
							// Columns2.ᜄ on the final target column pairs with the ᜅ calls made on
							// each column entered during the cycle.
							if (targetColumn < target.Columns2.Length)
							{
								target.Columns2[targetColumn].ᜄ(firstRow, this.bounds.LastRow());
							}
						}
					}
				}
				return changed;
			}

			private class SortScratch
			{
				internal CharBuffer firstOrder = CharBuffer.EmptyText;
				internal CharBuffer secondOrder = CharBuffer.EmptyText;
				internal BondFunctions.Operand firstKeyRange = new BondFunctions.Operand();
				internal BondFunctions.Operand secondKeyRange = new BondFunctions.Operand();
			}
		}
	}

	internal partial class RangeCache : IWorksheetWindowInfo, IPanes
	{
		/// <summary>
		/// The pane that the ActivePane property returns and that RangeSelection writes into.
		/// </summary>
		internal Worksheet2.RangeCache.Pane ActivePane2;
		internal Worksheet2.RangeCache.PaneFlags ViewFlags;
		/// <summary>
		/// Holds the gridline color id whenever the default gridline color is off. The colorId
		/// attribute and both gridline color properties read and write it.
		/// </summary>
		internal int HeaderWidth;
		internal ushort TabColorIndex;
		internal Worksheet2.RangeCache.SplitInfo Split;
		private int scrollColumnCache;
		private int columnSpanHint;
		private short freezeFlags;
		internal ShapeFilter SelectedShapes;
		/// <summary>
		/// Zoom as a percentage. Both 0 and 100 count as the default and are not written out.
		/// </summary>
		internal ushort ZoomPercent;
		private Worksheet2.RangeCache.Pane[] paneCache;
		private Worksheet2 sheet;

		public IPane this[int index]
		{
			get
			{
				// Indexes run from 0 to Count - 1. PaneFromSplitMode maps the index to a pane
				// position before PaneFor returns that pane.
				this.EnsureInitialized();
				if (index >= 0 && index < this.Count)
				{
					return this.PaneFor(this.PaneFromSplitMode(index));
				}
				throw new ArgumentOutOfRangeException();
			}
		}

		public IRange ActiveCell
		{
			get
			{
				return this.ActiveCellRange();
			}
		}

		public int ActiveCellAreaIndex
		{
			get
			{
				return this.ActiveAreaIndex();
			}
		}

		public IPane ActivePane
		{
			get
			{
				return this.ActivePane2;
			}
		}

		public int Count
		{
			get
			{
				// Gives 1, 2 or 4 panes: each nonzero split axis doubles the count. Example:
				// XSplit 3 and YSplit 0 gives 2.
				return (this.Split.XSplit != 0 ? 2 : 1) * (this.Split.YSplit != 0 ? 2 : 1);
			}
		}

		public bool DisplayFormulas
		{
			get
			{
				return this.IsShowFormulas();
			}
			set
			{
				this.EnsureInitialized();
				// Unchanged values raise no notification. A change raises NotifyChange with
				// SplitHorizontal, as do the headings, outline and zeros switches; gridlines and
				// grid color raise SplitVertical.
				if (this.IsShowFormulas() != value)
				{
					this.SetShowFormulas(value);
					this.NotifyChange(WorksheetWindowAction.SplitHorizontal);
				}
			}
		}

		public bool DisplayGridlines
		{
			get
			{
				return this.IsShowGridLines();
			}
			set
			{
				this.EnsureInitialized();
				if (this.IsShowGridLines() != value)
				{
					this.SetShowGridLines(value);
					this.NotifyChange(WorksheetWindowAction.SplitVertical);
				}
			}
		}

		public bool DisplayHeadings
		{
			get
			{
				return this.IsShowRowColHeaders();
			}
			set
			{
				this.EnsureInitialized();
				if (this.IsShowRowColHeaders() != value)
				{
					this.SetShowRowColHeaders(value);
					this.NotifyChange(WorksheetWindowAction.SplitHorizontal);
				}
			}
		}

		public bool DisplayOutline
		{
			get
			{
				return this.IsShowOutlineSymbols();
			}
			set
			{
				this.EnsureInitialized();
				if (this.IsShowOutlineSymbols() != value)
				{
					this.SetShowOutlineSymbols(value);
					this.NotifyChange(WorksheetWindowAction.SplitHorizontal);
				}
			}
		}

		public bool DisplayRightToLeft
		{
			get
			{
				return this.IsRightToLeft();
			}
		}

		public bool DisplayZeros
		{
			get
			{
				return this.IsShowZeros();
			}
			set
			{
				this.EnsureInitialized();
				if (this.IsShowZeros() != value)
				{
					this.SetShowZeros(value);
					this.NotifyChange(WorksheetWindowAction.SplitHorizontal);
				}
			}
		}

		public bool FreezePanes
		{
			get
			{
				return this.IsFreezePanes();
			}
			set
			{
				this.EnsureInitialized();
				// The active cell becomes the freeze point: the rows above it and the columns left
				// of it are frozen.
				IRange activeCell = this.ActiveCell;
				this.SetFreezePanes(activeCell.Row, activeCell.Column, value);
			}
		}

		internal void AttachHandlers(IAnchorValue reader)
		{
			// Attributes are read before child elements, with both going through callbacks on a
			// single SheetViewReader.
			Worksheet2.RangeCache.SheetViewReader context = new Worksheet2.RangeCache.SheetViewReader();
			context.Target = this;
			context.Reader = reader;
			context.Reader.ReadAttributes(new ActionHandler(context.ReadSheetViewAttribute));
			context.Reader.ReadChildren(new ActionHandler(context.ReadSheetViewChild));
		}

		internal void WriteSheetView(PartWriter writer, Worksheet2 worksheet)
		{
			// Chart sheets skip every display and scroll attribute, and get zoomToFit instead.
			// Other attributes are written only when they differ from the defaults shown here,
			// which keeps the element short.
			bool isChart = worksheet.sheetType == SheetType.Chart;
			writer.StartElement("sheetView");
			if (!isChart)
			{
				if (this.IsShowFormulas())
				{
					writer.WriteBoolAttribute("showFormulas", true);
				}
				if (!this.IsShowGridLines())
				{
					writer.WriteBoolAttribute("showGridLines", false);
				}
				if (!this.IsShowRowColHeaders())
				{
					writer.WriteBoolAttribute("showRowColHeaders", false);
				}
				if (!this.IsShowZeros())
				{
					writer.WriteBoolAttribute("showZeros", false);
				}
				if (this.IsRightToLeft())
				{
					writer.WriteBoolAttribute("rightToLeft", true);
				}
			}
			// Only the workbook's active sheet gets tabSelected.
			if (worksheet.dir.workbookWindow.GetActiveSheetIndex() == worksheet.Index)
			{
				writer.WriteBoolAttribute("tabSelected", true);
			}
			if (!isChart)
			{
				if (!this.IsShowOutlineSymbols())
				{
					writer.WriteBoolAttribute("showOutlineSymbols", false);
				}
				if (!this.IsDefaultGridColor())
				{
					writer.WriteBoolAttribute("defaultGridColor", false);
					// colorId appears only when the default grid color is off and HeaderWidth is
					// not 64. A missing attribute therefore reads back as 64.
					if (this.HeaderWidth != 64)
					{
						writer.WriteIntAttribute("colorId", this.HeaderWidth);
					}
				}
				if ((this.ViewFlags & Worksheet2.RangeCache.PaneFlags.PageBreakPreview) != 0)
				{
					writer.WriteStringAttribute("view", "pageBreakPreview");
				}
				// OR-ing the two values is nonzero exactly when either one is nonzero, so
				// topLeftCell is skipped only at (0,0).
				if ((this.GetTopRow() | this.GetLeftColumn()) != 0)
				{
					writer.WriteAddressAttribute("topLeftCell", new Cell(this.GetTopRow(), this.GetLeftColumn()));
				}
			}
			if (this.ZoomPercent != 100 && this.ZoomPercent != 0)
			{
				writer.WriteIntAttribute("zoomScale", this.ZoomPercent);
			}
			writer.WriteIntAttribute("workbookViewId", 0);
			if (worksheet.sheetType == SheetType.Chart)
			{
				writer.WriteBoolAttribute("zoomToFit", true);
			}
			// Order matters: the pane element and then the selections must follow the attributes
			// inside the same sheetView element.
			this.WritePane(writer, worksheet);
			this.WriteSelections(writer);
			writer.EndElement();
		}

		internal void AttachSplitHandlers(IAnchorValue reader)
		{
			Worksheet2.RangeCache.PaneBindingContext context = new Worksheet2.RangeCache.PaneBindingContext();
			context.Target = this;
			context.Reader = reader;
			// The position starts at ChartFlagKind.ᜃ, the value ParsePaneName gives for "topLeft".
			// It stays there unless ReadSplitAttribute changes it, and then becomes the active
			// pane.
			context.Position = Worksheet2.RangeCache.ChartFlagKind.ᜃ;
			context.Reader.ReadAttributes(new ActionHandler(context.ReadSplitAttribute));
			this.SetActivePane(context.Position);
		}

		internal void WritePane(PartWriter writer, Worksheet2 worksheet)
		{
			// A pane element is written only when a split exists on at least one axis.
			if ((this.Split.XSplit | this.Split.YSplit) != 0)
			{
				writer.StartElement("pane");
				writer.WriteIntAttribute("xSplit", this.Split.XSplit);
				writer.WriteIntAttribute("ySplit", this.Split.YSplit);
				writer.WriteAddressAttribute("topLeftCell", new Cell(this.Split.GetTopLeftRow(), this.Split.GetTopLeftColumn()));
				if (this.ActivePane2.GetPosition() != Worksheet2.RangeCache.ChartFlagKind.ᜃ)
				{
					writer.WriteStringAttribute("activePane", FormatPaneName(this.ActivePane2.GetPosition()));
				}
				// Only two flag combinations get a state attribute: ᜃ alone writes "frozenSplit",
				// and ᜃ with CellFormats writes "frozen". Any other combination leaves state out.
				Worksheet2.RangeCache.PaneFlags flags = this.ViewFlags & (Worksheet2.RangeCache.PaneFlags.ᜃ | Worksheet2.RangeCache.PaneFlags.CellFormats);
				if (flags == Worksheet2.RangeCache.PaneFlags.ᜃ)
				{
					writer.WriteStringAttribute("state", "frozenSplit");
				}
				else if (flags == (Worksheet2.RangeCache.PaneFlags.ᜃ | Worksheet2.RangeCache.PaneFlags.CellFormats))
				{
					writer.WriteStringAttribute("state", "frozen");
				}
				writer.EndElement();
			}
		}

		internal static Worksheet2.RangeCache.ChartFlagKind ParsePaneName(string name, IAnchorValue reader)
		{
			switch (name)
			{
				case "bottomLeft":
					return Worksheet2.RangeCache.ChartFlagKind.ᜂ;
				case "bottomRight":
					return Worksheet2.RangeCache.ChartFlagKind.ᜀ;
				case "topLeft":
					return Worksheet2.RangeCache.ChartFlagKind.ᜃ;
				case "topRight":
					return Worksheet2.RangeCache.ChartFlagKind.ᜁ;
				// An unknown name is passed to reader.ThrowInvalid. If that call returns, the
				// method falls back to top-left.
				default:
					reader.ThrowInvalid();
					return Worksheet2.RangeCache.ChartFlagKind.ᜃ;
			}
		}

		internal static string FormatPaneName(Worksheet2.RangeCache.ChartFlagKind position)
		{
			switch (position)
			{
				case Worksheet2.RangeCache.ChartFlagKind.ᜂ:
					return "bottomLeft";
				case Worksheet2.RangeCache.ChartFlagKind.ᜀ:
					return "bottomRight";
				case Worksheet2.RangeCache.ChartFlagKind.ᜁ:
					return "topRight";
				// Any position not listed, ᜃ included, is written as "topLeft". This mirrors
				// ParsePaneName.
				default:
					return "topLeft";
			}
		}

		internal void ReadSelection(IAnchorValue reader, Worksheet2 worksheet)
		{
			Worksheet2.RangeCache.SelectionBindingContext context = new Worksheet2.RangeCache.SelectionBindingContext();
			context.dwz = reader;
			context.ᜃ = worksheet;
			context.ᜁ = Worksheet2.RangeCache.ChartFlagKind.ᜃ;
			context.ᜂ = null;
			context.ᜅ = null;
			context.ᜄ = 0;
			context.dwz.ReadAttributes(new ActionHandler(context.ᜀ));
			// Missing attributes fall back in order: ᜅ takes ᜂ, or cell (0,0) if both are absent.
			// ᜂ takes ᜅ when that is a single cell, or else its top-left cell.
			if (context.ᜅ == null)
			{
				context.ᜅ = context.ᜂ;
				if (context.ᜅ == null)
				{
					context.ᜅ = new Worksheet2.RangeImpl(context.ᜃ, 0, 0);
				}
			}
			if (context.ᜂ == null)
			{
				context.ᜂ = context.ᜅ.IsSingleCell() ? context.ᜅ : new Worksheet2.RangeImpl(context.ᜃ, context.ᜅ.Row, context.ᜅ.Column);
			}
			// The last argument is false here, while the RangeSelection setter passes true.
			this.PaneFor(context.ᜁ).SetSelectionRange(context.ᜂ, context.ᜄ, context.ᜅ, false);
		}

		internal void WriteSelections(PartWriter writer)
		{
			for (int count = this.Count, index = 0; index < count; index++)
			{
				Worksheet2.RangeCache.ChartFlagKind position = this.PaneFromSplitMode(index);
				Worksheet2.RangeCache.Pane pane = this.PaneFor(position);
				Worksheet2.RangeImpl selection = pane.GetMergedRange();
				int activeAreaIndex = pane.GetActiveAreaIndex();
				// A pane whose selection is just cell (0,0) is skipped. That state is the default
				// that ReadSelection rebuilds when no element is present.
				if (!selection.IsSingleCell() || selection.Row != 0 || selection.Column != 0)
				{
					writer.StartElement("selection");
					if (position != Worksheet2.RangeCache.ChartFlagKind.ᜃ)
					{
						writer.WriteStringAttribute("pane", FormatPaneName(position));
					}
					Worksheet2.RangeImpl activeCell = pane.GetEffectiveRange();
					writer.WriteAddressAttribute("activeCell", new Cell(activeCell.Row, activeCell.Column));
					// activeCellId is omitted when it is 0.
					if (activeAreaIndex != 0)
					{
						writer.WriteIntAttribute("activeCellId", activeAreaIndex);
					}
					if (!selection.IsSingleCell() || selection.Row != 0 || selection.Column != 0)
					{
						writer.OutputWriter.WriteStartAttribute("sqref");
						selection.WriteTo(writer);
						writer.OutputWriter.WriteEndAttribute();
					}
					writer.EndElement();
				}
			}
		}

		internal void InsertRows(int row, int count)
		{
			// -1 means there is no lower pane, so the comparison fails for any row at 0 or above.
			int lastScrollRow = this.GetLastPaneScrollRow();
			if (lastScrollRow > row)
			{
				// A lower pane scrolled below the insertion point moves down with its rows, capped
				// at 1048575.
				this.SetLastPaneScrollRow(Math.Min(lastScrollRow + count, 1048575));
			}
			if (this.IsFreezePanes() && this.Split.YSplit != 0)
			{
				int top = this.ScrollRow;
				// top..bottom is the frozen band. Inserting at or above its last row grows it.
				// Example: top 0, YSplit 3, so bottom is 2; inserting 2 rows at row 1 gives YSplit
				// min(4, 1048574) - 0 + 1 = 5.
				int bottom = top + this.Split.YSplit - 1;
				if (bottom >= row)
				{
					this.Split.YSplit = Math.Min(bottom + count, 1048574) - top + 1;
				}
			}
		}

		internal void DeleteRows(int row, int count)
		{
			int lastScrollRow = this.GetLastPaneScrollRow();
			int updated = lastScrollRow;
			if (lastScrollRow > row)
			{
				// The lower pane moves up by count, but never above GetUnfrozenScrollRow() + 1.
				// That call returns -1 when rows are frozen, so the floor is then 0.
				this.SetLastPaneScrollRow(updated = Math.Max(lastScrollRow - count, this.GetUnfrozenScrollRow() + 1));
			}
			if (this.IsFreezePanes() && this.Split.YSplit != 0)
			{
				int top = this.ScrollRow;
				int bottom = top + this.Split.YSplit - 1;
				if (bottom >= row)
				{
					// The band shrinks but keeps at least one row. Example: top 0, YSplit 5 and 10
					// rows deleted at row 2 gives max(-6, 0) - 0 + 1 = 1.
					this.Split.YSplit = Math.Max(bottom - count, top) - top + 1;
					bottom = top + this.Split.YSplit - 1;
				}
				// When the delete pulled the lower pane's scroll row into the frozen band from
				// below it, the pane is placed on the first row after the band.
				if (updated <= bottom && lastScrollRow > bottom)
				{
					this.SetLastPaneScrollRow(bottom + 1);
				}
			}
		}

		internal void InsertColumns(int column, int count)
		{
			int secondScrollColumn = this.GetSecondPaneScrollColumn();
			if (secondScrollColumn > column)
			{
				// Column version of InsertRows, capped at 16383 for the scroll column and 16382
				// for the band's last column.
				this.SetSecondPaneScrollColumn(Math.Min(secondScrollColumn + count, 16383));
			}
			if (this.IsFreezePanes() && this.Split.XSplit != 0)
			{
				int right = this.ScrollColumn + this.Split.XSplit - 1;
				if (right >= column)
				{
					this.Split.XSplit = Math.Min(right + count, 16382) - this.GetLeftColumn() + 1;
				}
			}
		}

		internal void DeleteColumns(int column, int count)
		{
			int secondScrollColumn = this.GetSecondPaneScrollColumn();
			int updated = secondScrollColumn;
			if (secondScrollColumn > column)
			{
				// Column version of DeleteRows. The frozen band keeps at least one column, and the
				// second pane is pushed back past it when needed.
				this.SetSecondPaneScrollColumn(updated = Math.Max(secondScrollColumn - count, this.GetUnfrozenScrollColumn() + 1));
			}
			if (this.IsFreezePanes() && this.Split.XSplit != 0)
			{
				int left = this.ScrollColumn;
				int right = left + this.Split.XSplit - 1;
				if (right >= column)
				{
					this.Split.XSplit = Math.Max(right - count, left) - this.GetLeftColumn() + 1;
					right = left + this.Split.XSplit - 1;
				}
				if (updated <= right && secondScrollColumn > right)
				{
					this.SetSecondPaneScrollColumn(right + 1);
				}
			}
		}

		internal void SetFreezePanes(int row, int column, bool freeze)
		{
			// Calls that do not change the freeze state do nothing, including their notification.
			if (this.IsFreezePanes() != freeze)
			{
				int columns = 0;
				int rows = 0;
				if (freeze)
				{
					Worksheet2.RangeCache.Pane active = this.ActivePane2;
					if (this.Split.XSplit == 0 && this.Split.YSplit == 0)
					{
						// With no split yet, the freeze point's distance from the top-left visible
						// cell sets the band size, at least 1 on each nonzero axis. Example:
						// freeze at row 4, column 2 with the view at (0,0) gives YSplit 4 and
						// XSplit 2. Freezing at (0,0) gives 1 by 1.
						int splitColumns = column;
						int splitRows = row;
						if (splitColumns != 0)
						{
							splitColumns = Math.Max(splitColumns - this.GetLeftColumn(), 1);
						}
						if (splitRows != 0)
						{
							splitRows = Math.Max(splitRows - this.GetTopRow(), 1);
						}
						if (splitColumns == 0 && splitRows == 0)
						{
							splitColumns = splitRows = 1;
						}
						this.Split.XSplit = (ushort)splitColumns;
						this.Split.YSplit = (ushort)splitRows;
						// Marks the split as created by freezing, so that unfreezing removes it
						// instead of restoring it.
						this.SetSplitFrozen(true);
					}
					else
					{
						if (this.Split.XSplit != 0)
						{
							// An existing split is turned into counts. SplitColumns and SplitRows
							// still convert from the stored split size here, because the freeze
							// flag is only set further down.
							this.Split.XSplit = (ushort)Math.Max(this.SplitColumns, 1);
						}
						if (this.Split.YSplit != 0)
						{
							this.Split.YSplit = (ushort)Math.Max(this.SplitRows, 1);
						}
					}
					if (this.Split.XSplit != 0)
					{
						// The scrollable pane's top-left is pushed to at least the first cell past
						// the band, capped at the grid's last column or row.
						int leftColumn = this.GetLeftColumn() + this.Split.XSplit;
						if (leftColumn > 16383)
						{
							leftColumn = 16383;
						}
						if (leftColumn > this.Split.GetTopLeftColumn())
						{
							this.Split.SetTopLeftColumn(leftColumn);
						}
					}
					if (this.Split.YSplit != 0)
					{
						int topRow = this.GetTopRow() + this.Split.YSplit;
						if (topRow > 1048575)
						{
							topRow = 1048575;
						}
						if (topRow > this.Split.GetTopLeftRow())
						{
							this.Split.SetTopLeftRow(topRow);
						}
					}
					// Every pane takes a copy of the previously active pane's selection, so the
					// new panes start consistent.
					for (int x = 0; x < this.Count; x++)
					{
						Worksheet2.RangeCache.ChartFlagKind position = this.PaneFromSplitMode(x);
						this.PaneFor(position);
						this.PaneFor(position).SetSelectionRange(active.GetEffectiveRange(), active.GetActiveAreaIndex(), active.GetMergedRange(), true);
					}
					this.SetFreezePanes(true);
				}
				else
				{
					columns = this.Split.XSplit;
					rows = this.Split.YSplit;
					// A split created by freezing is dropped. A split that existed before freezing
					// is restored through the int overloads with its old counts, once all split
					// fields are cleared.
					if (this.IsSplitFrozen())
					{
						columns = rows = 0;
						this.Split.SetTopLeftColumn(0);
						this.Split.SetTopLeftRow(0);
						this.SetSplitFrozen(false);
					}
					this.Split.XSplit = 0;
					this.Split.YSplit = 0;
					this.Split.SetTopLeftRow(0);
					this.Split.SetTopLeftColumn(0);
					this.SetFreezePanes(false);
					if (columns != 0)
					{
						this.SetSplitColumns(columns);
					}
					if (rows != 0)
					{
						this.SetSplitRows(rows);
					}
				}
				// The active pane is resolved only after the split fields settle, because the
				// panes that exist depend on XSplit and YSplit.
				this.ResolveActivePane();
				this.NotifyChange(WorksheetWindowAction.Freeze);
			}
		}

		public Color GridlineColor
		{
			get
			{
				this.EnsureInitialized();
				if (this.IsDefaultGridColor())
				{
					return defaultGridlineColor;
				}
				return ColorValue.FromIndex(this.HeaderWidth).ToColor(this.sheet.dir, false);
			}
			set
			{
				this.EnsureInitialized();
				// The color is first turned into a color id. The value is stored, and a
				// notification raised, only when the default color was on or the id differs.
				int colorId = this.sheet.dir.ᜀ(value);
				if (this.IsDefaultGridColor() || colorId != this.HeaderWidth)
				{
					this.SetDefaultGridColor(false);
					this.HeaderWidth = colorId;
					this.NotifyChange(WorksheetWindowAction.SplitVertical);
				}
			}
		}

		public int GridlineColorIndex
		{
			get
			{
				this.EnsureInitialized();
				if (this.IsDefaultGridColor())
				{
					// -1 stands for the default gridline color, and setting -1 turns the default
					// back on.
					return -1;
				}
				return ColorIndexTable.ᜁ(this.HeaderWidth);
			}
			set
			{
				this.EnsureInitialized();
				if (value == -1)
				{
					if (!this.IsDefaultGridColor())
					{
						this.SetDefaultGridColor(true);
						this.NotifyChange(WorksheetWindowAction.SplitVertical);
					}
				}
				else
				{
					int colorId = ColorIndexTable.ᜉ(value);
					if (this.IsDefaultGridColor() || colorId != this.HeaderWidth)
					{
						this.SetDefaultGridColor(false);
						this.HeaderWidth = colorId;
						this.NotifyChange(WorksheetWindowAction.SplitVertical);
					}
				}
			}
		}

		public IPanes Panes
		{
			get
			{
				return this;
			}
		}

		public IRange RangeSelection
		{
			get
			{
				return this.GetPaneRange();
			}
			set
			{
				this.EnsureInitialized();
				// The cast throws InvalidCastException for any IRange that is not a RangeImpl.
				Worksheet2.RangeImpl range = (Worksheet2.RangeImpl)value;
				int row = range.Row;
				int column = range.Column;
				Worksheet2.RangeImpl activeCell = this.ActiveCellRange();
				// Reapplies the selection when selected shapes exist, even if the cells are
				// unchanged. This lets a cell selection replace a shape selection.
				if (activeCell.Row != row || activeCell.Column != column || !this.GetPaneRange().IsSameAs(range) || this.SelectedShapes != null)
				{
					// The active cell is the range itself when it is a single cell, and otherwise
					// its top-left cell.
					this.ActivePane2.SetSelectionRange(range.IsSingleCell() ? range : new Worksheet2.RangeImpl(this.sheet, row, column), 0, range, true);
					this.NotifyChange(WorksheetWindowAction.Show);
				}
			}
		}

		public SpreadsheetGear.Shapes.IShapeRange ShapeSelection
		{
			get
			{
				return this.SelectedShapes;
			}
			set
			{
				this.EnsureInitialized();
				this.SetSelection(value, true);
			}
		}

		public int ScrollColumn
		{
			get
			{
				return this.GetLeftColumn();
			}
			set
			{
				this.EnsureInitialized();
				if (!RangeUtil.ᜄ(value))
				{
					throw new ArgumentOutOfRangeException();
				}
				// Without frozen columns, the value becomes the sheet's left column.
				if (!this.IsFreezePanes() || this.Split.XSplit == 0)
				{
					if (this.GetLeftColumn() != value)
					{
						this.SetLeftColumn(value);
						this.NotifyChange(WorksheetWindowAction.Unfreeze);
					}
				}
				else
				{
					// With frozen columns, the value scrolls the right-hand pane and is raised to
					// at least the first column after the band. Example: left column 0 and 3
					// frozen columns turn a value of 1 into 3.
					int firstScrollable = this.GetLeftColumn() + this.SplitColumns;
					if (value < firstScrollable)
					{
						value = firstScrollable;
					}
					if (value != this.Split.GetTopLeftColumn())
					{
						this.Split.SetTopLeftColumn(value);
						this.NotifyChange(WorksheetWindowAction.Unfreeze);
					}
				}
			}
		}

		internal int GetUnfrozenScrollColumn()
		{
			// Returns -1 while columns are frozen. SetUnfrozenScrollColumn ignores -1, so the two
			// calls can save and restore a position without touching a frozen band.
			if (!this.IsFreezePanes() || this.Split.XSplit == 0)
			{
				return this.GetLeftColumn();
			}
			return -1;
		}

		internal void SetUnfrozenScrollColumn(int column)
		{
			if (column != -1 && this.GetLeftColumn() != column)
			{
				this.SetLeftColumn(column);
				this.NotifyChange(WorksheetWindowAction.Unfreeze);
			}
		}

		internal int GetSecondPaneScrollColumn()
		{
			// The second pane counts only when it is not a left pane, that is, when a column split
			// exists. Otherwise -1 is returned, and the setter ignores it.
			if (this.Count > 1)
			{
				Worksheet2.RangeCache.Pane pane = (Worksheet2.RangeCache.Pane)this[1];
				if (!pane.IsLeftPane())
				{
					return pane.ScrollColumn;
				}
			}
			return -1;
		}

		internal void SetSecondPaneScrollColumn(int column)
		{
			if (column != -1)
			{
				((Worksheet2.RangeCache.Pane)this[1]).ScrollColumn = column;
			}
		}

		public int ScrollRow
		{
			get
			{
				return this.GetTopRow();
			}
			set
			{
				this.EnsureInitialized();
				if (!RangeUtil.ᜁ(value))
				{
					throw new ArgumentOutOfRangeException();
				}
				// Row version of the ScrollColumn setter. With frozen rows, the value is clamped
				// below the band and scrolls the lower pane.
				if (!this.IsFreezePanes() || this.Split.YSplit == 0)
				{
					if (this.GetTopRow() != value)
					{
						if (RangeUtil.ᜁ(value))
						{
							this.SetTopRow(value);
							this.NotifyChange(WorksheetWindowAction.Unfreeze);
							return;
						}
						throw new ArgumentOutOfRangeException();
					}
				}
				else
				{
					int firstScrollable = this.GetTopRow() + this.SplitRows;
					if (value < firstScrollable)
					{
						value = firstScrollable;
					}
					if (value != this.Split.GetTopLeftRow())
					{
						this.Split.SetTopLeftRow(value);
						this.NotifyChange(WorksheetWindowAction.Unfreeze);
					}
				}
			}
		}

		internal int GetUnfrozenScrollRow()
		{
			if (!this.IsFreezePanes() || this.Split.YSplit == 0)
			{
				return this.GetTopRow();
			}
			return -1;
		}

		internal void SetUnfrozenScrollRow(int row)
		{
			if (row != -1 && this.GetTopRow() != row)
			{
				this.SetTopRow(row);
				this.NotifyChange(WorksheetWindowAction.Unfreeze);
			}
		}

		internal int GetSplitColumnEdge()
		{
			// Returns the first column after the frozen band, or 0 when no columns are frozen.
			if (!this.IsFreezePanes() || this.Split.XSplit == 0)
			{
				return 0;
			}
			return this.GetLeftColumn() + this.Split.XSplit;
		}

		internal int GetSplitRowEdge()
		{
			if (!this.IsFreezePanes() || this.Split.YSplit == 0)
			{
				return 0;
			}
			return this.GetTopRow() + this.Split.YSplit;
		}

		internal int GetLastPaneScrollRow()
		{
			int count = this.Count;
			if (count > 1)
			{
				// The last pane counts only when it is not a top pane, that is, when a row split
				// exists. Otherwise -1 is returned.
				Worksheet2.RangeCache.Pane pane = (Worksheet2.RangeCache.Pane)this[count - 1];
				if (!pane.IsTopPane())
				{
					return pane.ScrollRow;
				}
			}
			return -1;
		}

		internal void SetLastPaneScrollRow(int row)
		{
			if (row != -1)
			{
				((Worksheet2.RangeCache.Pane)this[this.Count - 1]).ScrollRow = row;
			}
		}

		public int SplitColumns
		{
			get
			{
				this.EnsureInitialized();
				// When frozen, Split.XSplit is a column count. When only split, it holds the value from
				// ToRoundedTwentieths and is converted here.
				if (this.IsFreezePanes() || this.Split.XSplit == 0)
				{
					return this.Split.XSplit;
				}
				int count, column;
				return this.PointsToColumnCount(out count, out column);
			}
			set
			{
				this.EnsureInitialized();
				// Side effects run only when SetSplitColumns reports that it changed the split.
				if (this.SetSplitColumns(value))
				{
					this.ResolveActivePane();
					this.ApplyColumnSplitPanes();
					this.NotifyChange(WorksheetWindowAction.Freeze);
				}
			}
		}

		public double SplitHorizontal
		{
			get
			{
				this.EnsureInitialized();
				if (this.Split.XSplit != 0)
				{
					TextMetrics metrics = this.GetPaneMetrics();
					// A plain split stores its size in Split.XSplit. The frozen-row offset is
					// taken off and the result is floored at 20 before conversion to points.
					if (!this.IsFreezePanes())
					{
						return metrics.ToPointMargin(Math.Max(this.Split.XSplit - this.ComputeFrozenRowOffset(), 20));
					}
					// Frozen columns report the width of the frozen columns, from the left column
					// to left + XSplit - 1.
					return metrics.ToPointSize(this.sheet.ᜀ(metrics, this.GetLeftColumn(), this.GetLeftColumn() + this.Split.XSplit - 1));
				}
				return 0d;
			}
			set
			{
				this.EnsureInitialized();
				// Inverse of the getter: points are converted back, and a positive result gets the
				// offset added again.
				int split = this.GetPaneMetrics().ToTwipsWidth(value);
				if (split > 0)
				{
					split += this.ComputeFrozenRowOffset();
				}
				// A frozen view is always turned into a plain split, even when the size matches.
				if (this.Split.XSplit != split || this.IsFreezePanes())
				{
					// Values outside the ushort range fail this round-trip check and throw
					// ArgumentOutOfRangeException. A value of 0 removes the column split.
					if ((ushort)split == split)
					{
						this.SetFreezePanes(false);
						this.SetSplitFrozen(false);
						this.Split.XSplit = (ushort)split;
						if (this.Split.XSplit != 0)
						{
							int count, column;
							this.PointsToColumnCount(out count, out column);
							this.Split.SetTopLeftColumn(column);
						}
						this.ResolveActivePane();
						this.ApplyColumnSplitPanes();
						this.NotifyChange(WorksheetWindowAction.Freeze);
						return;
					}
					throw new ArgumentOutOfRangeException();
				}
			}
		}
	}
}
