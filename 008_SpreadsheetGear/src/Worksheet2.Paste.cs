/*
 * Implements paste-special and cell deletion for a worksheet, plus helpers for merge areas, pivot
 * tables, comments, hyperlinks, shapes and merged-cell borders. PasteSpecialHelper is the main
 * path. CopyOptions bits decide which side structures are cleared and re-pasted, and whole-row or
 * whole-column settings are copied when the source spans the full sheet width or height. It then
 * either bulk-copies by column or walks each destination cell, tiling the source over the
 * destination (optionally transposed) and applying formats, values or an arithmetic paste
 * operation. DeleteCells clears a block, then shifts the remaining cells left or up and moves
 * merges, pivot tables, comments, hyperlinks and formula references by the negative delta. The
 * MergeAreas array with MergeAreaCount, and the Columns2 and columns stores, are shared by these
 * methods.
 */
using System;
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;

internal partial class Worksheet2 : WorksheetBase, IWorksheet, ISheet, IPrintable, IValues, IWorksheetExtras, ITab, IEqualityKey<Worksheet2>
{
	//------------------------------------------------------------------------------
	internal void PasteSpecialHelper(Worksheet2 from,
		int fromTop,
		int fromLeft,
		int fromBottom,
		int fromRight,
		int destTop,
		int destLeft,
		int destBottom,
		int destRight,
		CopyOptions options,
		PasteOperation pasteOperation,
		ref PageState change)
	{
		// Pastes the source block of from into the destination block, repeating the source as
		// tiles when the destination is larger. Each CopyOptions bit enables one part of the work,
		// and some bits change meaning for later steps, so the order of the flag tests below
		// matters. The method may return early through CopyTiled. Otherwise it ends by calling
		// SetRangeFlag over the destination columns when values or an operation were pasted,
		// passing whether any formula changed.
		int fromRowCount = fromBottom - fromTop + 1;
		BondFunctions.RangeShiftVisitor shifter;
		int fromColCount, destColCount, destRowCount, fromRow, fromCol;
		Calculation2.Cursor2 fromCursor;
		Calculation2.CellFormula fromFormula;
		Calculation2.Cursor2 destCursor;
		Calculation2.CellFormula destFormula, resultFormula;
		bool fromExists;
		CellRecord lastSourceFormat, currentFormat, pendingFormat;
		CellRecord.CellReferenceKind targetStyles;
		bool withOperation, entireColumns, copyFormats, formulasChanged;

		// This applies when from.hasHyperlinks is set and Option8 is clear. The source rows are
		// counted with CountVisibleRange, and if that count is neither 0 nor the full row count,
		// the whole paste is handed to CopyTiled and nothing below runs.
		if (from.hasHyperlinks && (options & CopyOptions.Option8) == 0)
		{
			int visibleCount = from.CountVisibleRange(ref from.CellFlags, fromTop, fromBottom);
			if (visibleCount != 0 && visibleCount != fromRowCount)
			{
				CopyTiled(from, fromTop, fromLeft, fromBottom, fromRight, destTop, destLeft, destBottom, destRight, options, pasteOperation, ref change);
				return;
			}
		}

		// A RangeShiftVisitor is built only under Option4, so shifter is null otherwise. The
		// Rebase call that dereferences it is reached only through an Option4 test; the paste
		// helpers receive it as it is.
		shifter = (options & CopyOptions.Option4) != 0 ? new BondFunctions.RangeShiftVisitor(from, this, (options & CopyOptions.Option7) != 0, new Range2(fromTop, fromLeft, fromBottom, fromRight), new Range2(destTop, destLeft, destBottom, destRight), (options & CopyOptions.Option8) != 0, (options & CopyOptions.Option9) != 0) : null;

		// Under Option8 the paste is registered with the workbook context's last-paste record,
		// together with the shifter, before any cell is touched.
		if ((options & CopyOptions.Option8) != 0)
			WorkbookContext2.GetLastPaste().Register(from, this, shifter);
		fromColCount = fromRight - fromLeft + 1;
		destColCount = destRight - destLeft + 1;
		destRowCount = destBottom - destTop + 1;
		fromRow = 0;
		fromCol = 0;
		fromCursor = default(Calculation2.Cursor2);
		fromFormula = default(Calculation2.CellFormula);
		destCursor = default(Calculation2.Cursor2);
		destFormula = default(Calculation2.CellFormula);
		resultFormula = default(Calculation2.CellFormula);
		fromExists = false;
		lastSourceFormat = null;
		currentFormat = null;
		pendingFormat = null;
		targetStyles = null;
		// An arithmetic operation needs both Option5 and an operation other than None. Option5 is
		// then cleared, so the plain value-copy branch below is skipped and the operation branch
		// runs instead. Later tests are written as Option5 | withOperation to cover both cases.
		withOperation = (options & CopyOptions.Option5) != 0 && pasteOperation != PasteOperation.None;
		if (withOperation)
			options &= ~CopyOptions.Option5;

		// Under Option1 the destination's comments and merges are removed before the source's are
		// pasted, unless Option13 or Option12 respectively is set.
		if ((options & CopyOptions.Option1) != 0)
		{
			if ((options & CopyOptions.Option13) == 0)
			{
				RemoveCommentRange(destTop, destLeft, destBottom, destRight);
				PasteComments(shifter, from, fromTop, fromLeft, fromBottom, fromRight, destTop, destLeft, destBottom, destRight);
			}
			if ((options & CopyOptions.Option12) == 0)
			{
				RemoveMergesWithin(destTop, destLeft, destBottom, destRight);
				PasteMergeAreas(from, fromTop, fromLeft, fromBottom, fromRight, destTop, destLeft, destBottom, destRight);
			}
		}
		// Each side structure is cleared over the destination box, then pasted from the source, in
		// pairs: stored formats and pivot tables under Option5, validation shift and hyperlinks
		// under Option10, and shapes under Option11.
		if ((options & CopyOptions.Option5) != 0)
		{
			ClearStoredFormats(destTop, destLeft, destBottom, destRight);
			PastePivotTables(from, fromTop, fromLeft, fromBottom, fromRight, destTop, destLeft, destBottom, destRight);
		}
		if ((options & CopyOptions.Option10) != 0)
		{
			ApplyValidationShift(destTop, destLeft, destBottom, destRight);
			PasteHyperlinks(shifter, from, fromTop, fromLeft, fromBottom, fromRight, destTop, destLeft, destBottom, destRight);
		}
		if ((options & CopyOptions.Option11) != 0)
		{
			RemoveShapesInRange(destTop, destLeft, destBottom, destRight);
			PasteShapes(from, fromTop, fromLeft, fromBottom, fromRight, destTop, destLeft, destBottom, destRight, (options & CopyOptions.Option7) != 0);
		}

		// A column difference of 16383 means the source spans every column index, so whole-row
		// settings are copied. A row difference of 1048575 means every row, so whole-column
		// settings are copied. Both can hold at once.
		bool entireRows = fromRight - fromLeft == 16383;
		entireColumns = fromBottom - fromTop == 1048575;
		if (entireRows)
		{
			// Row levels and row flags follow under Option1, and change is set to Value9.
			if ((options & CopyOptions.Option1) != 0)
			{
				CellLevels.CopyFrom(ref from.CellLevels, fromTop, fromBottom, destTop, destBottom);
				CellFlags.CopyFrom(ref from.CellFlags, fromTop, fromBottom, destTop, destBottom);
				DisplayOptions.MarkRowsDirty();
				change = PageState.Value9;
			}
			// With entire columns as well, the source sheet default format is imported into this
			// workbook's format table and set as the default. Row formats are then copied. If
			// IsEmptyRange then reports the destination rows empty, they are filled with the
			// imported source default.
			if ((options & (CopyOptions.Option1 | CopyOptions.Option2)) != 0)
			{
				if (entireColumns)
				{
					CellRecord defaultFormat = WorkbookContext2.GetFormatTable().Import(from.DefaultFormat.GetDefault());
					DefaultFormat.SetDefault(defaultFormat);
				}
				CellValues.CopyFrom(ref from.CellValues, fromTop, fromBottom, destTop, destBottom);
				if (!entireColumns && CellValues.IsEmptyRange(destTop, destBottom))
				{
					CellRecord fillFormat = WorkbookContext2.GetFormatTable().Import(from.DefaultFormat.GetDefault());
					CellValues.Fill(destTop, destBottom, fillFormat);
				}
			}
		}
		// Column-level data mirrors the row branch above: protection options and flags under
		// Option1, and column default formats under Option1 or Option2.
		if (entireColumns)
		{
			if ((options & CopyOptions.Option1) != 0)
			{
				ProtectionOptions.CopyFrom(ref from.ProtectionOptions, fromLeft, fromRight, destLeft, destRight);
				flags.CopyFrom(ref from.flags, fromLeft, fromRight, destLeft, destRight);
				DisplayOptions.MarkColumnsDirty();
				change = PageState.Value9;
			}
			if ((options & (CopyOptions.Option1 | CopyOptions.Option2)) != 0)
				DefaultFormat.CopyFrom(ref from.DefaultFormat, fromLeft, fromRight, destLeft, destRight);
		}

		// copyFormats records whether the caller set Option1, so it must be read before Option2 is
		// folded into Option1 below. With Option2 alone, the per-cell loop therefore combines the
		// source style with the existing destination format instead of replacing it.
		copyFormats = false;
		if ((options & CopyOptions.Option1) != 0)
		{
			copyFormats = true;
			NotifyShapeRows(destTop, destBottom);
		}
		if ((options & CopyOptions.Option2) != 0)
			options |= CopyOptions.Option1;
		// When the source belongs to another workbook context, formats are imported into this
		// context's format table rather than reused by reference.
		if ((options & CopyOptions.Option1) != 0 && (object)from.Application != (object)WorkbookContext2)
			targetStyles = WorkbookContext2.GetFormatTable();

		formulasChanged = false;
		// Fast path: with none of Option2, Option3, Option6 or Option7 and no operation, values
		// are copied column by column through CopyColumnCells and formats through CopyFormats,
		// with no per-cell loop. Any of those bits, or an operation, forces the cell-by-cell walk
		// in the else branch.
		if ((options & (CopyOptions.Option2 | CopyOptions.Option3 | CopyOptions.Option6 | CopyOptions.Option7)) == 0 && !withOperation)
		{
			if ((options & CopyOptions.Option5) != 0)
				formulasChanged = CopyColumnCells(from, fromTop, fromLeft, fromBottom, fromRight, destTop, destLeft, destBottom, destRight, (options & CopyOptions.Option4) != 0, shifter);
			if ((options & CopyOptions.Option1) != 0)
				CopyFormats(from, fromTop, fromLeft, fromBottom, fromRight, destTop, destLeft, destBottom, destRight);
		}
		else
		{
			// Each destination cell is mapped back into the source by modulo, which tiles the
			// source. For example, with 2 source columns and 5 destination columns, c = 0..4 reads
			// source columns fromLeft+0, 1, 0, 1, 0. Under Option7 the roles swap: the destination
			// column picks a source row and the destination row picks a source column, which
			// transposes the block.
			for (int c = 0; c < destColCount; c++)
			{
				int destCol = destLeft + c;
				if ((options & CopyOptions.Option7) == 0)
					fromCol = fromLeft + c % fromColCount;
				else
					fromRow = fromTop + c % fromRowCount;

				for (int r = 0; r < destRowCount; r++)
				{
					int destRow = destTop + r;
					bool skipCell = false;
					if ((options & CopyOptions.Option7) == 0)
						fromRow = fromTop + r % fromRowCount;
					else
						fromCol = fromLeft + r % fromColCount;
					Calculation2 fromContext = from.GetColumnContext(fromCol);
					// fromExists says whether the source cell has a stored entry; fromCursor and
					// fromFormula are meaningful only when it does. With Option6 an absent source
					// cell is skipped and the destination cell is left as it is.
					fromExists = fromContext.TryFind(fromRow, ref fromCursor, ref fromFormula);
					if (!fromExists && (options & CopyOptions.Option6) != 0)
						skipCell = true;
					else
					{
						if ((options & CopyOptions.Option1) != 0)
						{
							CellRecord sourceFormat = from.GetCell(fromRow, fromCol);
							CellRecord targetFormat;
							// lastSourceFormat caches the last source record, so a run of cells
							// sharing one source format reuses currentFormat. Whenever the result
							// also depends on the destination cell (combining styles, or Option3
							// merging), the cache is reset to null so the next cell is computed
							// again.
							if ((object)lastSourceFormat != (object)sourceFormat)
							{
								lastSourceFormat = sourceFormat;
								CellRecord newFormat;
								// When this sheet has an auto filter, the source record is shared
								// and copyFormats is set, the record is copied into the format
								// table. Every other case takes one of four routes, depending on
								// whether targetStyles is set and whether the whole format or only
								// its style is pasted.
								if (!HasAutoFilter || !sourceFormat.IsShared() || !copyFormats)
								{
									if (targetStyles == null)
									{
										if (copyFormats)
											newFormat = sourceFormat;
										else
										{
											lastSourceFormat = null;
											newFormat = WorkbookContext2.GetFormatTable().Combine(GetCell(destRow, destCol), sourceFormat.GetStyle());
										}
									}
									else if (copyFormats)
										newFormat = targetStyles.Import(sourceFormat);
									else
									{
										lastSourceFormat = null;
										newFormat = targetStyles.Combine(GetCell(destRow, destCol), WorkbookContext2.GetStyleMapper().Map(sourceFormat.GetStyle()));
									}
								}
								else
									newFormat = WorkbookContext2.GetFormatTable().Copy(sourceFormat);
								// currentFormat holds one reference. Each new record is AddRef'd
								// before the previous one is released, and the last one is
								// released after the walk.
								newFormat.AddRef();
								if (currentFormat != null)
									currentFormat.Release();
								currentFormat = newFormat;
								// Under Option3 the chosen format is merged with the existing
								// destination format through an editable copy. The committed
								// result replaces currentFormat, again with AddRef before Release.
								// When SameAs reports the two equal, no merge is done.
								if ((options & CopyOptions.Option3) != 0)
								{
									lastSourceFormat = null;
									CellRecord existingFormat = GetCell(destRow, destCol);
									if (!existingFormat.SameAs(currentFormat))
									{
										CellRecord editable = WorkbookContext2.GetFormatTable().CreateEditable(currentFormat);
										editable.MergeFrom(existingFormat);
										newFormat = WorkbookContext2.GetFormatTable().Commit(editable);
										newFormat.AddRef();
										currentFormat.Release();
										currentFormat = newFormat;
									}
								}
							}
							// pendingFormat is what gets written. It becomes null when it is the
							// same record as the destination row's format or, if the row has none,
							// the column default, and that null is passed on to the format
							// setters.
							pendingFormat = currentFormat;
							targetFormat = CellValues.Get(destRow);
							if (targetFormat == null)
								targetFormat = DefaultFormat.Get(destCol);
							if ((object)pendingFormat == (object)targetFormat)
								pendingFormat = null;
						}

						// Absent source cells go through base.SetFormat. formulasChanged
						// accumulates with |=, so one changed cell is enough for the final
						// SetRangeFlag call.
						if ((options & CopyOptions.Option5) != 0)
						{
							if (fromExists)
							{
								Calculation2 destContext = GetColumns(destCol)[destCol];
								formulasChanged |= fromFormula.CopyTo(fromContext, fromRow, destContext, destRow, (options & CopyOptions.Option4) != 0, shifter, true, copyFormats);
							}
							else
								base.SetFormat(destRow, destCol, 1, true);
						}
						else if (withOperation)
						{
							Calculation2 destContext = GetColumnContext(destCol);
							bool destExists = destContext.TryFind(destRow, ref destCursor, ref destFormula);
							BondFunctions.Expression sourceExpression = null;
							BondFunctions.Expression destExpression = null;
							// Under Option4, formula expressions are taken from whichever side
							// holds a formula. If neither side yields an expression, the operation
							// is done on plain numbers; otherwise a new formula is built.
							if ((options & CopyOptions.Option4) != 0)
							{
								if (fromExists && fromFormula.HasFormula())
									sourceExpression = fromFormula.GetExpression(from.Styles()).UnwrapOperand();
								if (destExists && destFormula.HasFormula())
									destExpression = destFormula.GetExpression(Styles()).UnwrapOperand();
							}
							if (sourceExpression == null && destExpression == null)
							{
								// A Kind1 result supplies its number and Kind0 counts as 0. Any
								// other kind makes the cell non-numeric, and the destination is
								// left unchanged. If neither side exists, numeric is false and
								// nothing is written. For example, a missing source cell over a
								// destination holding 5 with Add gives 5 + 0 = 5.
								double sourceNumber = 0d;
								bool numeric = true;
								if (fromExists)
								{
									CalcResult sourceKind = fromFormula.GetResultKind();
									if (sourceKind == CalcResult.Kind1)
										sourceNumber = fromFormula.GetNumber();
									else if (sourceKind != CalcResult.Kind0)
										numeric = false;
								}
								else if (!destExists)
									numeric = false;

								double destNumber = 0d;
								if (numeric && destExists)
								{
									CalcResult destKind = destFormula.GetResultKind();
									if (destKind == CalcResult.Kind1)
										destNumber = destFormula.GetNumber();
									else if (destKind != CalcResult.Kind0)
										numeric = false;
								}

								if (numeric)
								{
									// The default case is division. The destination is the left
									// operand, so Subtract gives dest - source and Divide gives
									// dest / source. Dividing by 0, as in 6 over a source of 0,
									// stores a Div0 error instead of a number.
									bool divideByZero = false;
									switch (pasteOperation)
									{
										case PasteOperation.Add:
											destNumber += sourceNumber;
											break;
										case PasteOperation.Multiply:
											destNumber *= sourceNumber;
											break;
										case PasteOperation.Subtract:
											destNumber -= sourceNumber;
											break;
										default:
											if (sourceNumber != 0d)
												destNumber /= sourceNumber;
											else
											{
												resultFormula.SetError(ValueError.Div0);
												divideByZero = true;
											}
											break;
									}
									if (!divideByZero)
									{
										// An infinite result fails the MaxValue test and is stored
										// as a Num error, for example 1e308 * 10. NaN is also
										// stored as Num, because comparisons with NaN are false. A
										// magnitude below the smallest normal double is stored as
										// 0, so 1e-200 * 1e-200 becomes 0.
										double magnitude = Math.Abs(destNumber);
										if (magnitude <= double.MaxValue)
										{
											if (magnitude >= 2.2250738585072014e-308)
												resultFormula.SetNumber(destNumber);
											else
												resultFormula.SetNumber(0d);
										}
										else
											resultFormula.SetError(ValueError.Num);
									}
									// The result is written into the destination column context at
									// destRow; this write happens only in the numeric case.
									resultFormula.CopyTo(fromContext, -1, GetColumns(destCol)[destCol], destRow, true, shifter, true, copyFormats);
								}
							}
							else
							{
								// Each side becomes an expression, falling back to its stored
								// value as an expression, or to the empty expression when the cell
								// does not exist. A source formula is first rebased from the
								// source cell to the destination cell using its stored mode and
								// relativity. Both formulas are parenthesized, so a destination
								// =A1+1 with source =B2 and Subtract yields (A1+1)-(rebased B2).
								BondFunctions.Expression[] operands;
								if (sourceExpression != null)
								{
									bool relative;
									ItemState mode = fromContext.Store.Formulas[fromCursor.Index].GetMode(get_WorkbookSet2(), out relative);
									sourceExpression = new BondFunctions.ParenthesesNode(shifter.Rebase(sourceExpression, fromRow, fromCol, destRow, destCol, mode, this, relative));
								}
								else if (fromExists)
									sourceExpression = fromFormula.ToExpression(fromContext, WorkbookContext2);
								else
									sourceExpression = Ranges().EmptyExpression;
								sourceExpression = Ranges().Intern(sourceExpression);
								if (destExpression != null)
									destExpression = new BondFunctions.ParenthesesNode(destExpression);
								else if (destExists)
									destExpression = destFormula.ToExpression(destContext, WorkbookContext2);
								else
									destExpression = Ranges().EmptyExpression;
								destExpression = Ranges().Intern(destExpression);
								// The shared OperandBuffer holds both operands while the operation
								// node is built, and both slots are set back to null afterwards.
								operands = Ranges().OperandBuffer;
								operands[0] = destExpression;
								operands[1] = sourceExpression;
								switch (pasteOperation)
								{
									case PasteOperation.Add:
										destExpression = Ranges().Add(destExpression, sourceExpression, 0);
										break;
									case PasteOperation.Multiply:
										destExpression = Ranges().Multiply(destExpression, sourceExpression, 0);
										break;
									case PasteOperation.Subtract:
										destExpression = Ranges().Subtract(destExpression, sourceExpression, 0);
										break;
									default:
										destExpression = Ranges().Divide(destExpression, sourceExpression, 0);
										break;
								}
								destExpression = Ranges().Intern(destExpression);
								operands[0] = operands[1] = null;
								// The interned result is wrapped with ItemState.Option0 before
								// SetFormula stores it. formulasChanged is set unconditionally on
								// this path.
								destExpression = Ranges().Wrap(destExpression, ItemState.Option0, true);
								SetFormula(destRow, destCol, destExpression);
								formulasChanged = true;
							}
						}
					}

					// When the source cell is absent, Option7 is off and more than one source row
					// remains, the rest of the tile is handled in one step. Because run is
					// fromRowCount - r, this happens only within the first repetition of the
					// source rows. The run is cut to where either side's formatting extent ends,
					// and to the next used row on either side when values, an operation or a skip
					// are involved.
					if (!fromExists && (options & CopyOptions.Option7) == 0 && fromRowCount - r > 1)
					{
						int run = fromRowCount - r;
						if ((options & CopyOptions.Option1) != 0 && !skipCell)
						{
							int sourceEnd = fromRow;
							from.ClampToMaxExtent(ref sourceEnd, fromCol);
							int destEnd = destRow;
							ClampToMaxExtent(ref destEnd, destCol);
							int span = Math.Min(sourceEnd - fromRow, destEnd - destRow);
							if (span < run)
								run = span;
						}
						if ((options & CopyOptions.Option5) != 0 | withOperation | skipCell)
						{
							int span = Math.Min(GetColumnContext(destCol).NextUsedRow(destRow) - destRow, from.GetColumnContext(fromCol).NextUsedRow(fromRow) - fromRow);
							if (span < run)
								run = span;
						}
						// The whole run gets pendingFormat in one call. r += run - 1 plus the
						// loop's r++ then lands on the first row after the run: fromRowCount 10, r
						// 2 and no shortening gives run 8, so r goes to 9 and then 10.
						if ((options & CopyOptions.Option1) != 0 && !skipCell)
							SetColumnFormatRange(destRow, destCol, destRow + run - 1, pendingFormat);
						r += run - 1;
						// This applies when one run covered every destination row with no pending
						// format, and both columns lie beyond the stored column arrays of both
						// sheets. The following columns are then skipped up to where either
						// sheet's default format next changes, limited to the source columns left
						// in this tile. A span of 4 with 3 source columns left adds 2 to c, so the
						// walk resumes 3 columns later.
						if (run == destRowCount && pendingFormat == null && fromCol >= from.Columns2.Length && fromCol >= from.columns.Length && destCol >= Columns2.Length && destCol >= columns.Length)
						{
							int sourceNext = from.DefaultFormat.NextChange(fromCol);
							int destNext = DefaultFormat.NextChange(destCol);
							int span = Math.Min(sourceNext - fromCol, destNext - destCol);
							c += Math.Min(span, fromColCount - (fromCol - fromLeft)) - 1;
						}
					}
					else if ((options & CopyOptions.Option1) != 0 && !skipCell)
						SetCellFormat(destRow, destCol, pendingFormat);
				}
			}
			// Releases the reference currentFormat still holds after the walk.
			if (currentFormat != null)
				currentFormat.Release();
		}
		// Reported once for all destination columns rather than per cell.
		if ((options & CopyOptions.Option5) != 0 | withOperation)
			SetRangeFlag(destLeft, destRight, formulasChanged);
	}
	//------------------------------------------------------------------------------
	internal void CopyFlagRanges(Worksheet2 from, int fromFirst, int fromLast, int destFirst, int destLast)
	{
		// Copies protection options and flags for columns fromFirst..fromLast of from onto
		// destFirst..destLast. Only the flags copy passes the extra argument 104.
		ProtectionOptions.CopyFrom(ref from.ProtectionOptions, fromFirst, fromLast, destFirst, destLast);
		flags.CopyFrom(ref from.flags, fromFirst, fromLast, destFirst, destLast, 104);
	}
	//------------------------------------------------------------------------------
	internal void PasteShapes(Worksheet2 from, int fromTop, int fromLeft, int fromBottom, int fromRight, int destTop, int destLeft, int destBottom, int destRight, bool transpose)
	{
		// Does nothing when the source sheet has no shape collection. Otherwise the shapes are
		// pasted into the collection returned by GetShapes, with transpose passed through.
		DrawingContainer.ShapeImpl.ShapeCollection shapes = from.ShapeCollection;
		if (shapes != null)
			GetShapes().Paste(shapes, fromTop, fromLeft, fromBottom, fromRight, destTop, destLeft, destBottom, destRight, transpose);
	}
	//------------------------------------------------------------------------------
	internal void PasteComments(BondFunctions.RangeShiftVisitor shifter, Worksheet2 from, int fromTop, int fromLeft, int fromBottom, int fromRight, int destTop, int destLeft, int destBottom, int destRight)
	{
		// The shifter is forwarded as given and is null when the caller built none.
		Comments.CopyRange(shifter, from.Comments, fromTop, fromLeft, fromBottom, fromRight, destTop, destLeft, destBottom, destRight);
	}
	//------------------------------------------------------------------------------
	internal void PasteHyperlinks(BondFunctions.RangeShiftVisitor shifter, Worksheet2 from, int fromTop, int fromLeft, int fromBottom, int fromRight, int destTop, int destLeft, int destBottom, int destRight)
	{
		// Same delegation as PasteComments, applied to the hyperlink collection.
		Hyperlinks.CopyRange(shifter, from.Hyperlinks, fromTop, fromLeft, fromBottom, fromRight, destTop, destLeft, destBottom, destRight);
	}
	//------------------------------------------------------------------------------
	internal void PasteMergeAreas(Worksheet2 from, int fromTop, int fromLeft, int fromBottom, int fromRight, int destTop, int destLeft, int destBottom, int destRight)
	{
		// Every source merge area intersecting the source box is copied once per destination tile,
		// stepping by the source height and width, and shifted by the tile's offset from the
		// source origin. Merges are not clipped, so one reaching outside the source box is copied
		// whole.
		for (int i = 0; i < from.MergeAreaCount; i++)
		{
			if (from.MergeAreas[i].Intersects(fromTop, fromLeft, fromBottom, fromRight))
			{
				for (int j = destTop; j <= destBottom; j += fromBottom - fromTop + 1)
				{
					for (int k = destLeft; k <= destRight; k += fromRight - fromLeft + 1)
					{
						Range2 mergeArea = from.MergeAreas[i];
						mergeArea.Shift(j - fromTop, k - fromLeft);
						// When the array is full, capacity becomes count * 11 / 7 with a minimum
						// of 5, so 0 becomes 5 and 7 becomes 11, and the used entries are copied
						// over.
						if (MergeAreas == null || MergeAreaCount == MergeAreas.Length)
						{
							Range2[] mergeAreaArray = new Range2[Math.Max(MergeAreaCount * 11 / 7, 5)];
							if (MergeAreaCount != 0)
								ArrayCopy.Copy(MergeAreas, mergeAreaArray, MergeAreaCount);
							MergeAreas = mergeAreaArray;
						}
						MergeAreas[MergeAreaCount++] = mergeArea;
						// OnMergeAreasChanged is raised for each added area, not once per paste.
						OnMergeAreasChanged();
					}
				}
			}
		}
	}
	//------------------------------------------------------------------------------
	internal void PastePivotTables(Worksheet2 from, int fromTop, int fromLeft, int fromBottom, int fromRight, int destTop, int destLeft, int destBottom, int destRight)
	{
		// Each pivot band overlapping the source box is added once per destination tile. Unlike
		// merges, its area is clipped to the source box before shifting: an area over rows 3..20
		// with source rows 5..10 becomes 5..10, then moves by the tile offset. The original band
		// is passed to Add with the new range.
		for (int i = 0; i < from.PivotTables.Count(); i++)
		{
			CellBand band = from.PivotTables.GetAt(i);
			if (band.Area().OverlapsBox(fromTop, fromLeft, fromBottom, fromRight))
			{
				for (int j = destTop; j <= destBottom; j += fromBottom - fromTop + 1)
				{
					for (int k = destLeft; k <= destRight; k += fromRight - fromLeft + 1)
					{
						Range2 range = band.Area();
						if (range.FirstRow() < fromTop)
							range.FirstRow(fromTop);
						if (range.FirstColumn() < fromLeft)
							range.FirstColumn(fromLeft);
						if (range.LastRow() > fromBottom)
							range.LastRow(fromBottom);
						if (range.LastColumn() > fromRight)
							range.LastColumn(fromRight);
						range.Shift(j - fromTop, k - fromLeft);
						PivotTables.Add(band, range);
					}
				}
			}
		}
	}
	//------------------------------------------------------------------------------
	private void MergeBorderEdge(ref BorderEdge current, BorderEdge candidate, ref bool conflict, bool first)
	{
		// Folds one cell's edge into the running edge for one side of a merged block. An equal
		// candidate changes nothing, and an empty candidate marks a conflict. The first candidate,
		// or any candidate while current is empty, is adopted; two different non-empty edges mark
		// a conflict. conflict is never cleared here, so one mismatch empties that side.
		if (!current.SameAs(ref candidate))
		{
			if (candidate.IsEmpty())
			{
				conflict = true;
				return;
			}
			if (current.IsEmpty() | first)
			{
				current = candidate;
				return;
			}
			conflict = true;
		}
	}
	//------------------------------------------------------------------------------
	internal void SpreadMergedFormat(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		// Rewrites a merged block so that every cell carries the top-left cell's format with only
		// the block's outer borders. Left goes on the first column, right on the last, top on the
		// first row and bottom on the last; inner sides get none. Each outer side is kept only if
		// every cell along it agrees.
		BorderEdge[] edges = null;
		CellRecord format = GetCell(firstRow, firstColumn);
		BorderEdge left = format.Borders().GetEdge(0);
		BorderEdge right = format.Borders().GetEdge(1);
		BorderEdge top = format.Borders().GetEdge(2);
		BorderEdge bottom = format.Borders().GetEdge(3);
		// noLeft and noTop start from the top-left cell's own edges, while noRight and noBottom
		// start false.
		bool noLeft = left.IsEmpty();
		bool noTop = top.IsEmpty();
		bool noRight = false;
		bool noBottom = false;
		BorderEdge edge;
		edge = default(BorderEdge);
		bool noBorders;
		// Top and bottom edges are read along the first and last rows, one column at a time; in a
		// single-row block both come from the same cell.
		for (int column = firstColumn; column <= lastColumn; column++)
		{
			CellRecord cellFormat = GetCell(firstRow, column);
			MergeBorderEdge(ref top, cellFormat.Borders().GetEdge(2), ref noTop, column == firstColumn);
			if (firstRow != lastRow)
				cellFormat = GetCell(lastRow, column);
			MergeBorderEdge(ref bottom, cellFormat.Borders().GetEdge(3), ref noBottom, column == firstColumn);
		}
		// Left and right edges are read in runs of rows sharing one format from GetFormatForSpan,
		// cut to the shorter of the first and last columns' runs. The first row is visited alone,
		// and a run reaching lastRow advances one row at a time instead of jumping past it.
		int rowIndex = firstRow;
		while (rowIndex <= lastRow)
		{
			int runEnd;
			CellRecord spanFormat = GetFormatForSpan(rowIndex, lastRow, firstColumn, out runEnd);
			MergeBorderEdge(ref left, spanFormat.Borders().GetEdge(0), ref noLeft, rowIndex == firstRow);
			if (firstColumn != lastColumn)
			{
				int otherEnd = runEnd;
				spanFormat = GetFormatForSpan(rowIndex, lastRow, lastColumn, out otherEnd);
				if (otherEnd < runEnd)
					runEnd = otherEnd;
			}
			MergeBorderEdge(ref right, spanFormat.Borders().GetEdge(1), ref noRight, rowIndex == firstRow);
			if (rowIndex == firstRow || runEnd == lastRow && rowIndex < lastRow)
				rowIndex++;
			else
				rowIndex = runEnd + 1;
		}
		// A side with a conflict ends up empty, and a side whose merged edge is empty is marked
		// absent too, so each no flag ends true exactly when that side gets no border.
		if (noLeft)
			left = BorderEdge.Empty;
		else if (left.IsEmpty())
			noLeft = true;
		if (noRight)
			right = BorderEdge.Empty;
		else if (right.IsEmpty())
			noRight = true;
		if (noTop)
			top = BorderEdge.Empty;
		else if (top.IsEmpty())
			noTop = true;
		if (noBottom)
			bottom = BorderEdge.Empty;
		else if (bottom.IsEmpty())
			noBottom = true;
		// When no side has a border, cells that define no borders take the plain top-left format
		// and no new record is built.
		noBorders = noLeft & noRight & noTop & noBottom;
		for (int column = firstColumn; column <= lastColumn; column++)
		{
			int row = firstRow;
			do
			{
				format = GetCell(firstRow, firstColumn);
				format.Borders().DefinedMask();
				int runEnd;
				CellRecord current = GetFormatForSpan(row, lastRow, column, out runEnd);
				// The first row is written as its own run, and a run reaching lastRow stops one
				// short, because top and bottom edges apply only to those rows.
				if (row == firstRow)
					runEnd = firstRow;
				else if (runEnd == lastRow && row < lastRow)
					runEnd--;
				CellRecord replacement = format;
				if (!noBorders || current.Borders().DefinedMask() != 0)
				{
					if (edges == null)
						edges = new BorderEdge[4];
					// Sides 0 to 3 are the indices read into left, right, top and bottom. A side
					// gets its edge only when the cell lies on that outer boundary; every other
					// side is set to BorderEdge.Empty.
					for (int side = 0; side < 4; side++)
					{
						bool empty = true;
						switch (side)
						{
							case 0:
								if (column == firstColumn)
								{
									empty = noLeft;
									edge = left;
								}
								break;
							case 1:
								if (column == lastColumn)
								{
									empty = noRight;
									edge = right;
								}
								break;
							case 2:
								if (row == firstRow)
								{
									empty = noTop;
									edge = top;
								}
								break;
							case 3:
								if (row == lastRow)
								{
									empty = noBottom;
									edge = bottom;
								}
								break;
						}
						edges[side] = empty ? BorderEdge.Empty : edge;
					}
					replacement = format.WithBorders(edges);
				}
				// Only runs whose stored record differs by reference from the replacement are
				// rewritten.
				if ((object)current != (object)replacement)
					SetFormatRange(row, column, runEnd, column, replacement);
				row = runEnd + 1;
			} while (row <= lastRow);
		}
	}
	//------------------------------------------------------------------------------
	internal void CopyComments(IRange source, IRange destination)
	{
		// Both casts throw InvalidCastException for IRange objects that are not RangeImpl. The
		// block is cloned before RemoveComments clears the destination, so the copy is taken while
		// the source block is still present when the ranges overlap. With no block found, the
		// destination is still cleared.
		RangeImpl sourceRange = (RangeImpl)source;
		RangeImpl destinationRange = (RangeImpl)destination;
		RowLinks.ConditionalFormatBlock.ChartSeriesRef block = Comments.FindFor(sourceRange);
		if (block != null)
			block = block.Clone(true);
		RemoveComments(destinationRange);
		if (block != null)
		{
			block.MoveTo(destinationRange);
			Comments.Add(block);
		}
	}
	//------------------------------------------------------------------------------
	internal void DeleteCells(int firstRow, int firstColumn, int lastRow, int lastColumn, DeleteShiftDirection direction)
	{
		// Deletes a block and closes the gap by shifting cells left or up. The block's cells,
		// comments, validation and shapes are cleared first, then the stores move cells.
		// Afterwards merges, pivot tables, comments, hyperlinks and formula references shift by
		// the negative delta, with lastColumn or lastRow widened to the sheet edge so everything
		// beyond the block is covered.
		int columnCount = lastColumn - firstColumn + 1;
		int rowCount = lastRow - firstRow + 1;
		int rowDelta = 0;
		int columnDelta = 0;
		ClearCellRange(firstRow, firstColumn, lastRow, lastColumn, false);
		RemoveCommentRange(firstRow, firstColumn, lastRow, lastColumn);
		ApplyValidationShift(firstRow, firstColumn, lastRow, lastColumn);
		RemoveShapesInRange(firstRow, firstColumn, lastRow, lastColumn);
		int kept, lastUsedColumn;
		// Shift left. When rowCount is 1048576 the block covers whole columns, so column-level
		// data, grid and breaks are deleted and column stores move. Otherwise only the rows in the
		// band move, column by column.
		if (direction == DeleteShiftDirection.Left)
		{
			ApplyDrawingLayout(firstRow, firstColumn, lastRow, 16383, false, true, true);
			columnDelta = -columnCount;
			if (rowCount == 1048576)
			{
				ProtectionOptions.Delete(firstColumn, columnCount);
				flags.Delete(firstColumn, columnCount);
				DisplayOptions.MarkColumnsDirty();
				DefaultFormat.Delete(firstColumn, columnCount);
				CellGrid.DeleteColumns(firstColumn, columnCount);
				PrintHeaderFooter.ShrinkBreaks(firstColumn, columnCount);
				int column;
				int remaining = Columns2.Length - 1 - lastColumn;
				int tail;
				// Contexts to the right slide left by columnCount with Index updated to their new
				// column, and the freed slots at the end get new contexts. Deleting columns 2..3
				// of 10 moves 4..9 to 2..7 and creates new contexts for 8 and 9.
				if (remaining > 0)
				{
					column = firstColumn;
					for (; column < firstColumn + remaining; column++)
					{
						Calculation2 context = Columns2[column + columnCount];
						context.Index = column;
						Columns2[column] = context;
					}
					for (; column < Columns2.Length; column++)
					{
						Columns2[column] = new Calculation2(this, column);
					}
				}
				// Format stores in the deleted range are cleared and the tail is copied left.
				// Slots from max(columns.Length - columnCount, firstColumn) onward are then
				// cleared and reinitialized as empty stores ending at RangeUtil.LastRow.
				column = firstColumn;
				for (; column <= lastColumn && column < columns.Length; column++)
				{
					columns[column].Clear();
				}
				tail = columns.Length - (lastColumn + 1);
				if (tail > 0)
					ArrayCopy.Copy(columns, lastColumn + 1, columns, firstColumn, tail);
				column = Math.Max(columns.Length - columnCount, firstColumn);
				for (; column <= lastColumn && column < columns.Length; column++)
				{
					columns[column].Clear();
				}
				for (; column < columns.Length; column++)
				{
					columns[column] = default(ColumnStore);
					columns[column].Initialize(WorkbookContext2.GetFormatTable(), null, RangeUtil.LastRow);
				}
			}
			else
			{
				int lastFormatColumn;
				// Each context from firstColumn on receives the band rows of the context
				// columnCount to its right, only as far as that context holds cells; band rows not
				// filled this way are cleared.
				for (int column = firstColumn; column < Columns2.Length; column++)
				{
					int copied = 0;
					if (column + columnCount < Columns2.Length)
					{
						Calculation2 source = Columns2[column + columnCount];
						int end = Math.Min(lastRow, source.Count() - 1);
						if (end >= firstRow && source.HasCells(firstRow, end))
						{
							copied = end - firstRow + 1;
							Calculation2 target = Columns2[column];
							target.CopyRows(source, firstRow, firstRow, copied, copied, false, true, null, false, false, true);
							target.RefreshRows(firstRow, end);
						}
					}
					if (copied < rowCount)
					{
						Columns2[column].ClearRows(firstRow + copied, rowCount - copied, false);
					}
				}
				{
					// Formats are shifted cell by cell up to the last stored or default-format
					// column, writing only where the shifted record differs by reference from the
					// current one.
					lastFormatColumn = Math.Max(columns.Length - 1, DefaultFormat.LastIndex());
					for (int column = firstColumn; column <= lastFormatColumn; column++)
					{
						if (column < columns.Length)
							columns[column].ClearRange(firstRow, lastRow);

						for (int row = firstRow; row <= lastRow; row++)
						{
							CellRecord shifted = column <= RangeUtil.LastColumn ? GetCell(row, column + columnCount) : DefaultFormat.DefaultRecord();
							if ((object)GetCell(row, column) != (object)shifted)
							{
								EnsureColumn(column);
								columns[column].Set(row, shifted);
							}
						}
					}
				}
			}
			lastColumn = 16383;
		}
		else
		{
			// Shift up. Row-level data is deleted when the block spans every column, or when
			// hasHyperlinks is set and the extension reports an intersection. Grid rows and print
			// breaks move only for full-width deletes.
			ApplyDrawingLayout(firstRow, firstColumn, 1048575, lastColumn, true, false, true);
			rowDelta = -rowCount;
			if (columnCount == 16384 || hasHyperlinks && Extension.Intersects(firstRow, firstColumn, lastRow, lastColumn))
			{
				CellLevels.Delete(firstRow, rowCount);
				CellFlags.Delete(firstRow, rowCount);
				DisplayOptions.MarkRowsDirty();
				CellValues.Delete(firstRow, rowCount);
			}
			if (columnCount == 16384)
			{
				CellGrid.DeleteRows(firstRow, rowCount);
				PrintSetup.ShiftBreaksBack(firstRow, rowCount);
			}
			// Columns are processed up to the last stored or default-format one, capped at
			// lastColumn.
			lastUsedColumn = Math.Max(Columns2.Length, columns.Length) - 1;
			lastUsedColumn = Math.Max(lastUsedColumn, DefaultFormat.LastIndex());
			if (lastUsedColumn > lastColumn)
				lastUsedColumn = lastColumn;
			for (int column = firstColumn; column <= lastUsedColumn; column++)
			{
				// With row entries below firstRow, the column is rebuilt in extent runs. Where
				// the shifted format equals the row or column default, null is stored so that the
				// default shows through.
				if (columnCount == 16384 || !CellValues.HasEntries(firstRow, 1048575))
				{
					if (column < columns.Length)
						columns[column].Delete(firstRow, rowCount);
				}
				else
				{
					EnsureColumn(column);
					int row = firstRow;
					while (true)
					{
						CellRecord shifted = row + rowCount <= 1048575 ? GetCell(row + rowCount, column) : DefaultFormat.Get(column);
						CellRecord rowFormat = CellValues.Get(row);
						if (rowFormat == null)
							rowFormat = DefaultFormat.Get(column);
						int next = row;
						ClampToMaxExtent(ref next, column);
						int span = next - row;
						int sourceNext = row + rowCount;
						if (sourceNext < 1048576)
						{
							ClampToMaxExtent(ref sourceNext, column);
							if (span > sourceNext - (row + rowCount))
								span = sourceNext - (row + rowCount);
						}
						columns[column].SetRange(row, row + span - 1, (object)rowFormat == (object)shifted ? null : shifted);
						if (next == 1048576)
							break;
						row += span;
					}
				}
				// Rows are deleted only for the part of the band the context holds; when the
				// context ends above firstRow the count is 0 or less and nothing is done.
				if (column < Columns2.Length)
				{
					int rowCntToDelete = Math.Min(lastRow + 1, Columns2[column].Count()) - firstRow;
					if (rowCntToDelete > 0)
						Columns2[column].DeleteRows(firstRow, rowCntToDelete);
				}
			}
			lastRow = 1048575;
		}
		// Merge areas are compacted in place. Those outside the affected box are kept unchanged;
		// those inside move by the deltas and survive only if they still end at or beyond the
		// first deleted row and column. Deleting rows 3..6 upward moves a merge on rows 10..12 to
		// 6..8.
		kept = 0;
		for (int index = 0; index < MergeAreaCount; index++)
		{
			Range2 mergeArea = MergeAreas[index];
			if (mergeArea.OverlapsBox(firstRow, firstColumn, lastRow, lastColumn))
			{
				int newLastRow = mergeArea.LastRow() + rowDelta;
				int newLastColumn = mergeArea.LastColumn() + columnDelta;
				if (newLastRow >= firstRow && newLastColumn >= firstColumn)
				{
					MergeAreas[kept++].SetBounds(mergeArea.FirstRow() + rowDelta, mergeArea.FirstColumn() + columnDelta, newLastRow, newLastColumn);
					OnMergeAreasChanged();
				}
			}
			else
			{
				MergeAreas[kept++] = mergeArea;
			}
		}
		MergeAreaCount = kept;
		PivotTables.ApplyCellShift(firstRow, firstColumn, lastRow, lastColumn, rowDelta, columnDelta);
		Comments.ApplyCellShift(firstRow, firstColumn, lastRow, lastColumn, rowDelta, columnDelta);
		Hyperlinks.ApplyCellShift(firstRow, firstColumn, lastRow, lastColumn, rowDelta, columnDelta);
		if (Extension != null)
		{
			// The extension receives the original block extent rather than the widened one used by
			// the other shifts.
			Extension.ApplyCellShift(firstRow, firstColumn, firstRow + rowCount - 1, firstColumn + columnCount - 1, rowDelta, columnDelta);
		}
		// Formula references are shifted with the same widened box and deltas, then shape rows are
		// notified and the affected columns flagged as changed.
		new BondFunctions.ReferenceShifter(this, firstRow, firstColumn, lastRow, lastColumn, rowDelta, columnDelta).ApplySpan();
		NotifyShapeRows(firstRow, lastRow);
		SetRangeFlag(firstColumn, lastColumn, true);
	}
	//------------------------------------------------------------------------------
	internal bool MatchesFormatCache(ref CharBuffer text)
	{
		// Compares text with formatCache through the workbook name table; this overload takes the
		// buffer by reference.
		return Workbook.GetNameTable().AreEqual(ref formatCache, ref text);
	}
	//------------------------------------------------------------------------------
	internal bool MatchesFormatCache(CharBuffer text)
	{
		// The by-value overload passes its local copy by reference to the same comparison.
		return Workbook.GetNameTable().AreEqual(ref formatCache, ref text);
	}
	//------------------------------------------------------------------------------
	internal bool MatchesFormatCache(FormatCursor cursor)
	{
		// The cursor must report a match and also be at its end, so a cursor with text left over
		// does not count as a match.
		return cursor.Matches(ref formatCache) && cursor.AtEnd();
	}
	//------------------------------------------------------------------------------
	internal static ValueError ToValueError(ByteOffsets code)
	{
		// Maps each listed code to one error value; any other code falls through to NA, the same
		// result as Offset42.
		switch (code)
		{
			case ByteOffsets.Offset7:
				return ValueError.Div0;
			case ByteOffsets.Offset42:
				return ValueError.NA;
			case ByteOffsets.Offset29:
				return ValueError.Name;
			case ByteOffsets.Offset0:
				return ValueError.Null;
			case ByteOffsets.Offset36:
				return ValueError.Num;
			case ByteOffsets.Offset23:
				return ValueError.Ref;
			case ByteOffsets.Offset15:
				return ValueError.Value;
			default:
				return ValueError.NA;
		}
	}
	//------------------------------------------------------------------------------
	internal void Accept(BondFunctions.NodeVisitor visitor)
	{
		// Hands the visitor to the shapes when a collection exists, then to comments, then to
		// hyperlinks through ApplyFormulaUpdate.
		if (ShapeCollection != null)
			ShapeCollection.Accept(visitor);
		Comments.Accept(visitor);
		Hyperlinks.ApplyFormulaUpdate(visitor);
	}
	//------------------------------------------------------------------------------
	internal void GetActiveCellPosition(out int row, out int column)
	{
		CellGrid.ActiveCellRange().GetPosition(out row, out column);
	}
	//------------------------------------------------------------------------------
	internal int GetMergeAdjustedStart(int firstRow, int firstColumn, int lastRow, int lastColumn, bool returnRow)
	{
		// With no merge areas, the block's own first column or row is returned. Otherwise the
		// block is removed from a new area set, merges that overlap the block without Intersects
		// reporting true are added, and the first area the enumerator yields supplies the result.
		// When it yields none the result is -1, which callers must distinguish from a valid index.
		if (MergeAreaCount == 0)
		{
			if (!returnRow)
				return firstColumn;
			return firstRow;
		}
		AreaSet2 areas = new AreaSet2(16383, 1048575);
		areas.Remove(firstColumn, firstRow, lastColumn, lastRow);
		AreaSet2.AreaSetEnumerator enumerator;
		for (int i = 0; i < MergeAreaCount; i++)
		{
			Range2 mergeArea = MergeAreas[i];
			if (mergeArea.OverlapsBox(firstRow, firstColumn, lastRow, lastColumn) && !mergeArea.Intersects(firstRow, firstColumn, lastRow, lastColumn))
			{
				areas.Add(mergeArea);
			}
		}
		enumerator = new AreaSet2.AreaSetEnumerator(areas);
		if (enumerator.MoveNext())
		{
			Range2 range;
			enumerator.GetCurrent(out range);
			if (!returnRow)
				return range.FirstColumn();
			return range.FirstRow();
		}
		return -1;
	}
	//------------------------------------------------------------------------------
	internal List<Range2> GetOverlappingMergeAreas(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		// Returns null, not an empty list, when no merge area overlaps the box; the list is
		// created on the first hit.
		List<Range2> rangeList = null;
		Range2[] mergeAreaArray = MergeAreas;
		for (int count = MergeAreaCount, index = 0; index < count; index++)
		{
			if (mergeAreaArray[index].OverlapsBox(firstRow, firstColumn, lastRow, lastColumn))
			{
				if (rangeList == null)
				{
					rangeList = new List<Range2>();
				}
				rangeList.Add(mergeAreaArray[index]);
			}
		}
		return rangeList;
	}
}
