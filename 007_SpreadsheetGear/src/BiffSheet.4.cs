/*
 * Writes one worksheet as a sequence of binary spreadsheet records through a BiffWriter, in a
 * fixed order: calculation and print settings, page setup, columns and dimensions, then a
 * row-by-row pass of Row records each followed by its cell records, then drawings, window, panes,
 * selections, merged cells and other sheet-level parts, ending with WriteTail. Cell values are
 * read through the per-column Calculation2 objects in calcColumns, one cursor per column.
 * WriteBiff and TryGetSharedRun share a ColumnRun array that holds each column's cursor and any
 * shared-formula rectangle already written. Once such a rectangle is written, its later cells emit
 * only a reference to the anchor cell. Chart sheets skip all of this and go straight to the chart
 * writer.
 */
using System;
using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;

internal partial class BiffSheet : CellRef, IWorksheet, ISheet, IPrintable, IValues, ISheetLayout, ITab, IBaseHashable<BiffSheet>
{
	internal void WriteBiff(BiffWriter writer)
	{
		PrepareCells();
		// At most 256 column slots are kept, so columns at or past runs.Length never read
		// calculated values and are written only from their formats.
		ColumnRun[] runs = new ColumnRun[Math.Min(calcColumns.Length, 256)];
		for (int i = 0; i < runs.Length; i++)
		{
			// EndRow of -1 means no shared formula covers this column yet; the test
			// runs[column].EndRow < row is then true for every row.
			runs[i].EndRow = -1;
		}
		if (Type == SheetType.Chart)
		{
			ChartSheet().Write(writer, false);
			return;
		}
		CalcEngine.CellStyleInfo styleInfo = FormulaContext.GetStyleInfo();
		BoundsState metrics = sheetMetrics;
		PageSetup pageSetup = GetPageSetup();
		FormulaDecoder decoder = GetFormulaDecoder();
		// Calculation settings follow, one small record each.
		writer.BeginRecord(BiffWriter.RecordTag.CalcMode);
		writer.WriteUInt16((short)styleInfo.CalcMode);
		writer.EndRecord();
		writer.BeginRecord(BiffWriter.RecordTag.CalcCount);
		writer.WriteUInt16(styleInfo.IterationCount());
		writer.EndRecord();
		writer.BeginRecord(BiffWriter.RecordTag.RefMode);
		writer.WriteUInt16((short)styleInfo.RefMode);
		writer.EndRecord();
		writer.BeginRecord(BiffWriter.RecordTag.Iteration);
		((IFormulaReader)writer).Write(styleInfo.Iterate);
		writer.EndRecord();
		writer.BeginRecord(BiffWriter.RecordTag.Delta);
		((IFormulaReader)writer).WriteEncoded(styleInfo.MaxChange);
		writer.EndRecord();
		writer.BeginRecord(BiffWriter.RecordTag.SaveRecalc);
		((IFormulaReader)writer).Write(styleInfo.SaveRecalc);
		writer.EndRecord();
		writer.BeginRecord(BiffWriter.RecordTag.PrintHeaders);
		((IFormulaReader)writer).Write(pageSetup.PrintHeadings);
		writer.EndRecord();
		writer.BeginRecord(BiffWriter.RecordTag.PrintGridlines);
		((IFormulaReader)writer).Write(pageSetup.PrintGridlines);
		writer.EndRecord();
		writer.BeginRecord(BiffWriter.RecordTag.GridSet);
		((IFormulaReader)writer).Write(pageSetup.GridSet);
		writer.EndRecord();
		writer.BeginRecord(BiffWriter.RecordTag.Guts);
		printOptions.WriteGuts(writer);
		writer.EndRecord();
		// Default row options become bits: CustomHeight is 1, Hidden is 2, ThickTop is 4 and
		// ThickBottom is 8; the default height follows as a second field.
		writer.BeginRecord(BiffWriter.RecordTag.DefaultRowHeight);
		int flags = 0;
		CellAlignment rowOptions = (CellAlignment)(ushort)cellFlags.DefaultValue();
		if ((rowOptions & CellAlignment.CustomHeight) != 0)
		{
			flags = 1;
		}
		if ((rowOptions & CellAlignment.Hidden) != 0)
		{
			flags |= 2;
		}
		if ((rowOptions & CellAlignment.ThickTop) != 0)
		{
			flags |= 4;
		}
		if ((rowOptions & CellAlignment.ThickBottom) != 0)
		{
			flags |= 8;
		}
		writer.WriteUInt16(flags);
		writer.WriteUInt16(rowFlags.DefaultValue());
		writer.EndRecord();
		writer.BeginRecord(BiffWriter.RecordTag.WsBool);
		// Sheet options are packed into one word; for example, showZeros with FitToPage and
		// nothing else gives 0x4000 | 0x100 = 0x4100.
		flags = showZeros ? 0x4000 : 0;
		if (showOutline)
		{
			flags |= 0x8000;
		}
		if (showFormulas)
		{
			flags |= 1;
		}
		if (printOptions.ApplyStyles)
		{
			flags |= 0x20;
		}
		if (printOptions.SummaryBelow)
		{
			flags |= 0x40;
		}
		if (printOptions.SummaryRight)
		{
			flags |= 0x80;
		}
		if (pageSetup.FitToPage)
		{
			flags |= 0x100;
		}
		if (metrics.ShowOutlineSymbols())
		{
			flags |= 0x400;
		}
		writer.WriteUInt16(flags);
		writer.EndRecord();
		pageBreaks.Write(writer);
		conditionalFormats.Write(writer);
		// Header text goes into the shared writer.scratch buffer, which is then reused for the
		// footer; each record is written even when its text is empty, and then it has no body.
		pageSetup.GetHeader(ref writer.scratch);
		writer.BeginRecord(BiffWriter.RecordTag.Header);
		if (writer.scratch.Length() != 0)
		{
			writer.WriteRaw(ref writer.scratch);
		}
		writer.EndRecord();
		pageSetup.GetFooter(ref writer.scratch);
		writer.BeginRecord(BiffWriter.RecordTag.Footer);
		if (writer.scratch.Length() != 0)
		{
			writer.WriteRaw(ref writer.scratch);
		}
		writer.EndRecord();
		writer.BeginRecord(BiffWriter.RecordTag.HCenter);
		((IFormulaReader)writer).Write(pageSetup.CenterHorizontally);
		writer.EndRecord();
		writer.BeginRecord(BiffWriter.RecordTag.VCenter);
		((IFormulaReader)writer).Write(pageSetup.CenterVertically);
		writer.EndRecord();
		writer.BeginRecord(BiffWriter.RecordTag.LeftMargin);
		((IFormulaReader)writer).Write(pageSetup.LeftMargin);
		writer.EndRecord();
		writer.BeginRecord(BiffWriter.RecordTag.RightMargin);
		((IFormulaReader)writer).Write(pageSetup.RightMargin);
		writer.EndRecord();
		writer.BeginRecord(BiffWriter.RecordTag.TopMargin);
		((IFormulaReader)writer).Write(pageSetup.TopMargin);
		writer.EndRecord();
		writer.BeginRecord(BiffWriter.RecordTag.BottomMargin);
		((IFormulaReader)writer).Write(pageSetup.BottomMargin);
		writer.EndRecord();
		// The printer settings record is written only when such settings exist.
		if (pageSetup.PrinterSettings != null)
		{
			writer.BeginRecord(BiffWriter.RecordTag.Pls);
			((IFormulaReader)writer).Write(pageSetup.PrinterSettings);
			writer.EndRecord();
		}
		writer.BeginRecord(BiffWriter.RecordTag.Setup);
		writer.WriteUInt16((ushort)pageSetup.PaperSize);
		writer.WriteUInt16(pageSetup.Scale);
		writer.WriteUInt16(pageSetup.FirstPageNumber);
		writer.WriteUInt16((int)pageSetup.FitWidth);
		writer.WriteUInt16((int)pageSetup.FitHeight);
		writer.WriteUInt16((int)pageSetup.Options);
		writer.WriteUInt16((int)pageSetup.HorizontalDpi);
		writer.WriteUInt16((int)pageSetup.VerticalDpi);
		((IFormulaReader)writer).Write(pageSetup.HeaderMargin);
		((IFormulaReader)writer).Write(pageSetup.FooterMargin);
		writer.WriteUInt16((int)pageSetup.Copies);
		writer.EndRecord();
		// These three records are written only when hasAutoFilter is set, and each carries that
		// same flag value.
		if (hasAutoFilter)
		{
			writer.BeginRecord(BiffWriter.RecordTag.Protect);
			((IFormulaReader)writer).Write(hasAutoFilter);
			writer.EndRecord();
			writer.BeginRecord(BiffWriter.RecordTag.ScenProtect);
			((IFormulaReader)writer).Write(hasAutoFilter);
			writer.EndRecord();
			writer.BeginRecord(BiffWriter.RecordTag.ObjProtect);
			((IFormulaReader)writer).Write(hasAutoFilter);
			writer.EndRecord();
		}
		// This record is written only for a non-zero zoomScale.
		if (zoomScale != 0)
		{
			writer.BeginRecord(BiffWriter.RecordTag.Password);
			writer.WriteUInt16(zoomScale);
			writer.EndRecord();
		}
		writer.BeginRecord(BiffWriter.RecordTag.DefColWidth);
		writer.WriteUInt16(8);
		writer.EndRecord();
		// A null XmlWriter makes WriteColumns write to the binary writer.
		WriteColumns((XmlWriter)null, writer);
		if (sheetNotes != null)
		{
			sheetNotes.Write(writer);
		}
		// PrepareDimensions runs first because usedRange is read right after it. An invalid used
		// range is written as the empty default range, and writer.dimensionsChanged records that
		// the written bounds differ from usedRange.
		PrepareDimensions();
		writer.BeginRecord(BiffWriter.RecordTag.Dimensions);
		CellRange dimensions = usedRange;
		if (!dimensions.IsValid())
		{
			dimensions = default(CellRange);
		}
		if (!dimensions.SameAs(ref usedRange))
		{
			writer.dimensionsChanged = true;
		}
		CellRange defaults = defaultRange;
		if (!defaults.IsValid())
		{
			defaults = default(CellRange);
		}
		// Last row and last column are stored one past the end; for used rows 0–9 and columns 0–2,
		// the record holds 0, 10, 0, 3.
		writer.WriteInt32(dimensions.Row1());
		writer.WriteInt32(dimensions.Row2() + 1);
		writer.WriteInt16(dimensions.Column1());
		writer.WriteInt16(dimensions.Column2() + 1);
		writer.WriteInt16(0);
		writer.EndRecord();
		IFormulaReader.NumberValue number = default(IFormulaReader.NumberValue);
		IFormulaReader.NumberValue nextNumber = default(IFormulaReader.NumberValue);
		int row = 0;
		// Masking with 0xFEFF clears bit 0x100, so later comparisons of row options ignore that
		// bit.
		CellAlignment defaultRowOptions = (CellAlignment)((ushort)cellFlags.DefaultValue() & 0xFEFF);
		int firstColumn = dimensions.Column1();
		int lastColumn = dimensions.Column2();
		Calculation2.CellCursor cursor = default(Calculation2.CellCursor);
		Calculation2.CellCalculation calc = Calculation2.CellCalculation.Create();
		// The first row of defaultRange is where the first column span and format run are
		// computed.
		int nextRowBreak = defaults.Row1();
		int nextFormatBreak = nextRowBreak;
		// Starting with first column 1 and last column 0 gives an empty span until
		// AdvanceUsedColumns sets a real one.
		int rowFirstColumn = 1;
		int rowLastColumn = 0;
		FormatRun formatRun = default(FormatRun);
		formatRun.Reset(false, 16383);
		// Row numbers are written as 16-bit values, so the pass stops at 65536 rows.
		for (; row < 65536; row++)
		{
			// Both refresh steps fire only at a break row, so their results stay valid for every
			// row before the next break.
			if (row >= nextRowBreak)
			{
				AdvanceUsedColumns(ref firstColumn, ref lastColumn, ref nextRowBreak, ref rowFirstColumn, ref rowLastColumn, row);
			}
			if (row >= nextFormatBreak)
			{
				NextFormatRow(firstColumn, lastColumn, ref nextFormatBreak, ref formatRun, row);
			}
			int column = rowFirstColumn;
			int rowEndColumn = rowLastColumn;
			int rowHeight = rowFlags.ValueAt(row);
			rowOptions = (CellAlignment)((ushort)cellFlags.ValueAt(row) & 0xFEFF);
			CellState rowFormat = cellFormats.FormatAt(row);
			// A row with no cells whose format is the filter's default format, when the filter
			// hides that default, is treated as unformatted, so it can be skipped.
			if (column > rowEndColumn && (object)rowFormat == filterState.DefaultFormat() && filterState.HidesDefault())
			{
				rowFormat = null;
			}
			// A Row record is needed only when the row has cells, a custom height different from
			// the default, options other than the default, or a row format. Any other row goes to
			// the skip-ahead branch.
			if (column <= rowEndColumn || (((rowOptions & CellAlignment.CustomHeight) != 0 && rowHeight != rowFlags.DefaultValue()) || rowOptions != defaultRowOptions || rowFormat != null))
			{
				writer.BeginRecord(BiffWriter.RecordTag.Row);
				writer.WriteUInt16(row);
				if (column <= rowEndColumn)
				{
					// The span is written as the first column and one past the last column; a row
					// with no cells writes 0, 0.
					writer.WriteUInt16(column);
					writer.WriteUInt16(rowEndColumn + 1);
				}
				else
				{
					writer.WriteUInt16(0);
					writer.WriteUInt16(0);
				}
				writer.WriteUInt16(rowHeight);
				writer.WriteInt32(0);
				// The low three bits of rowOptions are copied unchanged, and 0x100 is always set.
				// Collapsed adds 0x10, Hidden 0x20, CustomHeight 0x40 and a row format 0x80.
				flags = ((int)rowOptions & 7) | 0x100;
				if ((rowOptions & CellAlignment.Collapsed) != 0)
				{
					flags |= 0x10;
				}
				if ((rowOptions & CellAlignment.Hidden) != 0)
				{
					flags |= 0x20;
				}
				if ((rowOptions & CellAlignment.CustomHeight) != 0)
				{
					flags |= 0x40;
				}
				if (rowFormat != null)
				{
					flags |= 0x80;
				}
				writer.WriteUInt16(flags);
				// With no row format the index 15 is written. ThickTop adds 0x1000 and ThickBottom
				// adds 8192 (0x2000).
				flags = ((rowFormat == null) ? 15 : rowFormat.XfIndex());
				if ((rowOptions & CellAlignment.ThickTop) != 0)
				{
					flags |= 0x1000;
				}
				if ((rowOptions & CellAlignment.ThickBottom) != 0)
				{
					flags += 8192;
				}
				writer.WriteUInt16(flags);
				writer.EndRecord();
				// cellFormat carries over between columns, because a MulRk run sets it for each
				// column in turn.
				CellState cellFormat = null;
				for (; column <= rowEndColumn; column++)
				{
					int runEnd;
					if (column < runs.Length)
					{
						Calculation2 calcColumn = calcColumns[column];
						// Rows ascend, so each column's cursor, kept in runs[column].Cursor, only
						// moves forward and is reused across rows.
						cursor.Seek(calcColumn, ref runs[column].Cursor, row);
						if (cursor.Kind != Calculation2.CellKind.Empty)
						{
							cellFormat = GetCellFormat(row, column);
							BondFunctions.ArgumentRange result = writer.resultRange;
							// Evaluate fills writer.resultRange, which the value branches below
							// read through result.
							calcColumn.Blocks.Items[cursor.BlockIndex].Evaluate(calcColumn, row, (BondFunctions.ResultSink)result, false);
							if (cursor.Kind == Calculation2.CellKind.Formula)
							{
								calc.Load(calcColumn, ref cursor);
								writer.BeginRecord(BiffWriter.RecordTag.Formula);
								writer.WriteUInt16(row);
								writer.WriteUInt16(column);
								writer.WriteXf(cellFormat);
								bool hasString = false;
								// The cached result takes eight bytes. A number is written as-is
								// and a blank as zeros. The other kinds put a type byte first (0
								// for text, 3 for empty text, 1 for logical, 2 for error), then
								// the value byte where there is one, and end with 0xFFFF. Only
								// text needs a String record after this one.
								switch (calc.ResultKind())
								{
								case ResultKind.Number:
									((IFormulaReader)writer).Write(calc.NumberResult());
									break;
								case ResultKind.Blank:
									writer.WriteZeros(8);
									break;
								case ResultKind.Text:
									writer.WriteZeros(6);
									writer.WriteUInt16(65535);
									hasString = true;
									break;
								case ResultKind.EmptyText:
									writer.WriteByte(3);
									writer.WriteZeros(5);
									writer.WriteUInt16(65535);
									break;
								case ResultKind.Logical:
									writer.WriteUInt16(1);
									writer.WriteByte(calc.BoolResult() ? 1 : 0);
									writer.WriteZeros(3);
									writer.WriteUInt16(65535);
									break;
								default:
									writer.WriteUInt16(2);
									writer.WriteByte((int)ToErrorCode(calc.ErrorResult()));
									writer.WriteZeros(3);
									writer.WriteUInt16(65535);
									break;
								}
								// Bit 1 marks a formula that always recalculates, either from the
								// formula or from its owner, and bit 2 marks calculation on load.
								flags = 0;
								BondFunctions.ArgumentDescriptor formula = calc.Formula();
								if (calc.Formula().AlwaysCalc() || calc.Owner().AlwaysCalc())
								{
									flags = 1;
								}
								if (calc.CalcOnLoad())
								{
									flags |= 2;
								}
								bool isArray = formula.IsArrayFormula();
								bool isTable = formula.IsCalculable();
								if (!isArray && !isTable)
								{
									BondFunctions.ArgumentContext.ResultStore code;
									BondFunctions.ArgumentContext.ResultStore extra;
									// EndRow >= row means an earlier shared-formula record already
									// covers this cell, so the else branch writes only a reference
									// to its anchor.
									if (runs[column].EndRow < row)
									{
										int sharedLastRow;
										int sharedLastColumn;
										// Sharing is tried only when the formula does not block
										// it, and not when PreserveFormulas is set while the
										// result has external references. The limits passed are
										// row 65535, at least 6 cells and at most 255 cells.
										if (!formula.BlocksSharing(row, column) && !(WorkbookContext2.PreserveFormulas & result.HasExternalRefs()) && TryGetSharedRun(calc, row, column, 65535, out sharedLastRow, out sharedLastColumn, runs, row, 6, 255))
										{
											// The shared record stores columns in one byte, so the
											// last column is clamped to 255.
											if (sharedLastColumn > 255)
											{
												sharedLastColumn = 255;
											}
											// Flag 8 marks a shared formula. The expression is 5
											// bytes long: token byte 1 followed by the anchor's
											// row and column, which is this very cell.
											writer.WriteUInt16(flags | 8);
											writer.WriteZeros(4);
											writer.WriteUInt16(5);
											writer.WriteByte(1);
											writer.WriteUInt16(row);
											writer.WriteUInt16(column);
											writer.EndRecord();
											writer.BeginRecord(BiffWriter.RecordTag.SharedFormula);
											writer.WriteUInt16(row);
											writer.WriteUInt16(sharedLastRow);
											writer.WriteByte(column);
											writer.WriteByte(sharedLastColumn);
											writer.WriteZeros(1);
											// The size limits in TryGetSharedRun keep this count
											// within one byte; for example, 3 rows by 2 columns
											// gives 6.
											int cellCount = (sharedLastRow - row + 1) * (sharedLastColumn - column + 1);
											writer.WriteByte(cellCount);
											// Passing true asks for the shared form of the
											// expression. Only the code length is written as the
											// length, and any extra bytes follow the code.
											decoder.EvaluateCell(calc, true, out code, out extra);
											writer.WriteUInt16(code.Length());
											writer.WriteBytes(code.Buffer(), 0, code.Length());
											if (extra.Length() != 0)
											{
												writer.WriteBytes(extra.Buffer(), 0, extra.Length());
											}
										}
										else
										{
											writer.WriteUInt16(flags);
											writer.WriteZeros(4);
											decoder.EvaluateCell(calc, false, out code, out extra);
											writer.WriteUInt16(code.Length());
											writer.WriteBytes(code.Buffer(), 0, code.Length());
											if (extra.Length() != 0)
											{
												writer.WriteBytes(extra.Buffer(), 0, extra.Length());
											}
										}
									}
									else
									{
										// Uses the anchor that TryGetSharedRun stored for this
										// column, so every cell in the rectangle points to the
										// same shared record.
										writer.WriteUInt16(flags | 8);
										writer.WriteZeros(4);
										writer.WriteUInt16(5);
										writer.WriteByte(1);
										writer.WriteUInt16(runs[column].StartRow);
										writer.WriteUInt16(runs[column].StartColumn);
									}
								}
								else
								{
									writer.WriteUInt16(flags);
									writer.WriteZeros(4);
									CellRange area = formula.Bounds();
									if (area.HasArea())
									{
										// For a table, the first row and first column move in by
										// one; bounds rows 1–4 and columns 1–3 become rows 2–4 and
										// columns 2–3 before they are written.
										if (isTable)
										{
											int value = area.Row1();
											area.SetRow1(value + 1);
											value = area.Column1();
											area.SetColumn1(value + 1);
										}
										writer.WriteUInt16(5);
										// The reference token is 1 for an array and 2 for a table,
										// followed by the area's top-left cell.
										writer.WriteByte((!isArray) ? 2 : 1);
										writer.WriteUInt16(area.Row1());
										writer.WriteUInt16(area.Column1());
										// Only the cell at the area's top-left closes its Formula
										// record here and opens the Array or Table record. The
										// common EndRecord further down closes that record. Other
										// cells in the area write only the reference.
										if (calc.Row() == area.Row1() && calc.Column() == area.Column1())
										{
											writer.EndRecord();
											if (isArray)
											{
												writer.BeginRecord(BiffWriter.RecordTag.Array);
												writer.WriteUInt16(area.Row1());
												writer.WriteUInt16(area.Row2());
												writer.WriteByte(area.Column1());
												writer.WriteByte(area.Column2());
												// Array flags: 1 when the formula always
												// recalculates, 2 when the cell is dirty.
												flags = 0;
												if (formula.AlwaysCalc())
												{
													flags = 1;
												}
												if (calc.IsDirty())
												{
													flags |= 2;
												}
												writer.WriteUInt16(flags);
												writer.WriteZeros(4);
												BondFunctions.ArgumentContext.ResultStore arrayCode;
												BondFunctions.ArgumentContext.ResultStore arrayExtra;
												decoder.EvaluateCell(calc, false, out arrayCode, out arrayExtra);
												writer.WriteUInt16(arrayCode.Length());
												writer.WriteBytes(arrayCode.Buffer(), 0, arrayCode.Length());
												if (arrayExtra.Length() != 0)
												{
													writer.WriteBytes(arrayExtra.Buffer(), 0, arrayExtra.Length());
												}
											}
											else
											{
												writer.BeginRecord(BiffWriter.RecordTag.Table);
												writer.WriteUInt16(area.Row1());
												writer.WriteUInt16(area.Row2());
												writer.WriteByte(area.Column1());
												writer.WriteByte(area.Column2());
												BondFunctions.AreaReference table = (BondFunctions.AreaReference)(object)formula;
												ShapeKey cell = table.StartCell();
												flags = 0;
												if (formula.AlwaysCalc())
												{
													flags = 1;
												}
												if (calc.CalcOnLoad())
												{
													flags |= 2;
												}
												// An absolute span sets both 4 and 8; otherwise an
												// absolute start alone sets 4. Bits 0x10 and 0x20
												// mark an invalid start or end input, whose cell is
												// then written as 65535, 65535.
												if (table.IsAbsoluteSpan())
												{
													flags |= 0xC;
												}
												else if (table.StartsAbsolute())
												{
													flags |= 4;
												}
												if (table.startInvalid)
												{
													flags |= 0x10;
												}
												if (table.endInvalid)
												{
													flags |= 0x20;
												}
												writer.WriteUInt16(flags);
												if (!table.startInvalid)
												{
													writer.WriteUInt16(cell.Row());
													writer.WriteUInt16(cell.Column());
												}
												else
												{
													writer.WriteUInt16(65535);
													writer.WriteUInt16(65535);
												}
												cell = table.EndCell();
												if (!table.endInvalid)
												{
													writer.WriteUInt16(cell.Row());
													writer.WriteUInt16(cell.Column());
												}
												else
												{
													writer.WriteUInt16(65535);
													writer.WriteUInt16(65535);
												}
											}
										}
									}
									else
									{
										// A formula with no area is written as a two-byte
										// expression: token 28 and the code for #N/A.
										writer.WriteUInt16(2);
										writer.WriteByte(28);
										writer.WriteByte((int)ToErrorCode(ValueError.NA));
									}
								}
								// A text result closes the Formula record and opens a String
								// record that holds the text; the shared EndRecord below closes
								// it.
								if (hasString)
								{
									writer.EndRecord();
									writer.BeginRecord(BiffWriter.RecordTag.String);
									EvalState text;
									calc.GetText(out text);
									writer.WriteUnicodeString(ref text);
								}
							}
							else
							{
								switch (result.GetState())
								{
								case BondFunctions.RangeState.Number:
									// TryEncode says whether the value fits the compact encoding.
									// Values that fit become Rk or MulRk records; the rest become
									// full Number records.
									if (number.TryEncode(result.NumberValue()))
									{
										// A MulRk record starts only when the next column in this
										// row also holds a number that fits the encoding.
										if (column < rowEndColumn && column + 1 < runs.Length)
										{
											calcColumn = calcColumns[column + 1];
											cursor.Seek(calcColumn, ref runs[column + 1].Cursor, row);
											if (cursor.Kind == Calculation2.CellKind.Number && nextNumber.TryEncode(calcColumn.Numbers.Items[cursor.ItemIndex]))
											{
												writer.BeginRecord(BiffWriter.RecordTag.MulRk);
												writer.WriteUInt16(row);
												writer.WriteUInt16(column);
												column++;
												bool done = false;
												// Each pass writes the pending column's format and
												// number, then moves the next value into place. For
												// numbers in columns 2, 3 and 4 with text in 5, the
												// record holds 2, three pairs, then 4, and column is
												// left at 4.
												while (true)
												{
													writer.WriteXf(cellFormat);
													((IFormulaReader)writer).WriteEncoded(ref number);
													if (done)
													{
														break;
													}
													number = nextNumber;
													cellFormat = GetCellFormat(row, column);
													if (column < rowEndColumn && column + 1 < runs.Length)
													{
														calcColumn = calcColumns[column + 1];
														cursor.Seek(calcColumn, ref runs[column + 1].Cursor, row);
														if (cursor.Kind == Calculation2.CellKind.Number && nextNumber.TryEncode(calcColumn.Numbers.Items[cursor.ItemIndex]))
														{
															column++;
															continue;
														}
													}
													done = true;
												}
												writer.WriteUInt16(column);
												// This break leaves the switch, so the shared
												// EndRecord closes the MulRk record and the for loop
												// goes on after the last column written.
												break;
											}
										}
										writer.BeginRecord(BiffWriter.RecordTag.Rk);
										writer.WriteUInt16(row);
										writer.WriteUInt16(column);
										writer.WriteXf(cellFormat);
										((IFormulaReader)writer).WriteEncoded(ref number);
										break;
									}
									writer.BeginRecord(BiffWriter.RecordTag.Number);
									writer.WriteUInt16(row);
									writer.WriteUInt16(column);
									writer.WriteXf(cellFormat);
									((IFormulaReader)writer).Write(ref number);
									break;
								case BondFunctions.RangeState.Text:
									writer.BeginRecord(BiffWriter.RecordTag.LabelSst);
									writer.WriteUInt16(row);
									writer.WriteUInt16(column);
									writer.WriteXf(cellFormat);
									// The record holds the string's index in the workbook's shared
									// string table, not the text.
									writer.WriteInt32(writer.AddSharedString(calcColumn.Strings.Items[cursor.ItemIndex]));
									break;
								default:
									writer.BeginRecord(BiffWriter.RecordTag.BoolErr);
									writer.WriteUInt16(row);
									writer.WriteUInt16(column);
									writer.WriteXf(cellFormat);
									// A boolean writes its value followed by 0; an error writes
									// its code followed by 1.
									if (writer.resultRange.IsBoolean())
									{
										writer.WriteByte(writer.resultRange.BoolValue() ? 1 : 0);
										writer.WriteByte(0);
									}
									else
									{
										writer.WriteByte((int)ToErrorCode(writer.resultRange.ErrorValue()));
										writer.WriteByte(1);
									}
									break;
								}
							}
							// One EndRecord closes whichever record was opened last for this cell;
							// continue skips the blank-format handling below.
							writer.EndRecord();
							continue;
						}
					}
					// An empty cell, or a column past runs.Length, is written only if it has a
					// format. GetFormatRun also returns in runEnd how far that format run reaches.
					if ((cellFormat = GetFormatRun(row, column, out runEnd, ref formatRun)) != null)
					{
						if (rowEndColumn < runEnd)
						{
							runEnd = rowEndColumn;
						}
						CellState nextFormat = null;
						int blankEnd;
						// MulBlank is used when the run covers more than one column, or when the
						// next column is an empty cell with its own format. For example, a run
						// over columns 2–4 followed by an empty formatted column 5 and a value in
						// 6 writes formats for 2 through 5, then 5.
						if ((runEnd < rowEndColumn && !HasCellValue(row, runEnd + 1) && (nextFormat = GetBlankFormat(row, runEnd + 1, out blankEnd)) != null) || column < runEnd)
						{
							writer.BeginRecord(BiffWriter.RecordTag.MulBlank);
							writer.WriteUInt16(row);
							writer.WriteUInt16(column);
							while (column <= runEnd)
							{
								writer.WriteXf(cellFormat);
								column++;
							}
							while (nextFormat != null)
							{
								writer.WriteXf(nextFormat);
								if (++column > rowEndColumn || HasCellValue(row, column))
								{
									break;
								}
								nextFormat = GetBlankFormat(row, column, out blankEnd);
							}
							// Leaves column on the last column written, so the for loop's
							// increment moves on to the next one.
							writer.WriteUInt16(column = column - 1);
						}
						else
						{
							writer.BeginRecord(BiffWriter.RecordTag.Blank);
							writer.WriteUInt16(row);
							writer.WriteUInt16(column);
							writer.WriteXf(cellFormat);
						}
						writer.EndRecord();
					}
					else
					{
						// An unformatted run writes nothing, and the loop goes on after runEnd.
						column = runEnd;
					}
				}
			}
			else
			{
				// Jumps to one row before the next change in column span, row format, row options
				// or height; for example, a next change at row 40 sets row to 39, and row++ lands
				// on 40.
				row = ArrayHelper.Min(nextRowBreak, cellFormats.NextChange(row), cellFlags.NextChange(row), rowFlags.NextChange(row)) - 1;
			}
		}
		if (drawingObjects != null && drawingObjects.Count != 0)
		{
			DrawingContainer.ShapeImpl.ShapeCollection.EscherExport.Write(drawingObjects, writer.DrawingStream());
			// The selection record lists the last selected shape's ID first and then the IDs of
			// all selected shapes; its length field is 12 plus 4 per shape.
			if (metrics.SelectedShapes != null)
			{
				int count = metrics.SelectedShapes.Count;
				writer.BeginRecord(BiffWriter.RecordTag.MsoDrawingSelection);
				DrawingContainer.ShapeImpl shapeImpl = metrics.SelectedShapes[count - 1] as DrawingContainer.ShapeImpl;
				((IFormulaReader)writer).WriteEncoded(4044947456u);
				writer.WriteInt32(12 + count * 4);
				writer.WriteInt32(count);
				writer.WriteZeros(4);
				writer.WriteInt32(shapeImpl.MsoID);
				for (int i = 0; i < count; i++)
				{
					shapeImpl = (metrics.SelectedShapes[i] as DrawingContainer.ShapeImpl);
					writer.WriteInt32(shapeImpl.MsoID);
				}
				writer.EndRecord();
			}
		}
		writer.BeginRecord(BiffWriter.RecordTag.Window2);
		BoundsState.SheetFlags windowFlags = metrics.Flags;
		// The active sheet is also marked selected and paged. Top row and left column are clamped
		// to 65535 and 255, and grid color 64 stands for the default color.
		if (WorkbookContext2.Tabs.ActiveIndex() == Index)
		{
			windowFlags |= BoundsState.SheetFlags.Selected | BoundsState.SheetFlags.Paged;
		}
		writer.WriteUInt16((ushort)windowFlags);
		writer.WriteUInt16(Math.Min(metrics.TopRow(), 65535));
		writer.WriteUInt16(Math.Min(metrics.LeftColumn(), 255));
		writer.WriteUInt16(metrics.UsesDefaultGridColor() ? 64 : metrics.GridColor);
		writer.WriteZeros(2);
		writer.WriteUInt16((int)metrics.PageBreakZoom);
		writer.WriteUInt16((int)metrics.Zoom);
		writer.WriteZeros(4);
		writer.EndRecord();
		// Scl stores the zoom as Zoom/100 and is written only for a zoom other than 0 or 100.
		if (metrics.Zoom != 0 && metrics.Zoom != 100)
		{
			writer.BeginRecord(BiffWriter.RecordTag.Scl);
			writer.WriteUInt16((int)metrics.Zoom);
			writer.WriteUInt16(100);
			writer.EndRecord();
		}
		int paneCount = metrics.Count;
		// A Pane record is written only when the pane count is not 1.
		if (paneCount != 1)
		{
			writer.BeginRecord(BiffWriter.RecordTag.Pane);
			writer.WriteUInt16(metrics.Split.X);
			writer.WriteUInt16(metrics.Split.Y);
			writer.WriteUInt16(Math.Min(metrics.Split.TopRow(), 65535));
			writer.WriteUInt16(Math.Min(metrics.Split.LeftColumn(), 255));
			writer.WriteUInt16((int)metrics.ActivePane.Code());
			writer.EndRecord();
		}
		for (int j = 0; j < paneCount; j++)
		{
			BoundsState.ViewFlags pane = metrics.PaneAt(j);
			BoundsState.PaneSelection selection = metrics.GetSelection(pane);
			writer.BeginRecord(BiffWriter.RecordTag.Selection);
			writer.WriteByte((int)pane);
			RangeTarget target = selection.ActiveCell();
			writer.WriteUInt16(Math.Min(target.Row, 65535));
			writer.WriteUInt16(Math.Min(target.Column, 255));
			writer.WriteUInt16(selection.ActiveRangeIndex());
			target = selection.Ranges();
			writer.WriteUInt16(target.AreaCount());
			for (int r = 0; r < target.AreaCount(); r++)
			{
				CellRange range = target.GetArea(r);
				int top = Math.Min(range.Row1(), 65535);
				int bottom = Math.Min(range.Row2(), 65535);
				// A selection spanning rows 0 to 65535 gets 16383 as its bottom row.
				if (top == 0 && bottom == 65535)
				{
					bottom = 16383;
				}
				writer.WriteUInt16(top);
				writer.WriteUInt16(bottom);
				writer.WriteByte(Math.Min(range.Column1(), 255));
				writer.WriteByte(Math.Min(range.Column2(), 255));
			}
			writer.EndRecord();
		}
		bool useDefaultWidth = (GetLayoutFlags() & BorderFlags.DefaultWidth) != 0;
		// StandardWidth is written when needsSelection is set or the default-width flag is on;
		// with that flag on, it writes 0.
		if (needsSelection || useDefaultWidth)
		{
			writer.BeginRecord(BiffWriter.RecordTag.StandardWidth);
			writer.WriteUInt16(useDefaultWidth ? 0 : sheetIndex.DefaultValue());
			writer.EndRecord();
		}
		// Only ranges with an area are counted and written, at most 1027 per record; for example,
		// 2000 ranges give records of 1027 and 973, and then a batch of 0 ends the loop.
		if (columnInfoCount != 0)
		{
			int mergedCount = 0;
			for (int k = 0; k < columnInfoCount; k++)
			{
				if (columnRanges[k].HasArea())
				{
					mergedCount++;
				}
			}
			int index = 0;
			int written = 0;
			do
			{
				int batch = Math.Min(mergedCount - written, 1027);
				if (batch == 0)
				{
					break;
				}
				writer.BeginRecord(BiffWriter.RecordTag.MergedCells);
				writer.WriteUInt16(batch);
				// index walks columnRanges and skips empty ranges, so a record can consume more
				// slots than its batch count.
				do
				{
					CellRange merged = columnRanges[index++];
					if (merged.HasArea())
					{
						writer.WriteUInt16(merged.Row1());
						writer.WriteUInt16(merged.Row2());
						writer.WriteUInt16(merged.Column1());
						writer.WriteUInt16(merged.Column2());
						written++;
						batch--;
					}
				}
				while (batch != 0);
				writer.EndRecord();
			}
			while (mergedCount > 0);
		}
		outline.Write(writer);
		protection.Write(writer);
		hyperlinks.Write(writer);
		// CodeName is written only when protectionKey holds bytes.
		if (protectionKey.Length() != 0)
		{
			writer.BeginRecord(BiffWriter.RecordTag.CodeName);
			writer.WriteRaw(ref protectionKey);
			writer.EndRecord();
		}
		WriteTail(writer);
	}

	/// <summary>
	/// Writes a SheetExt record only when the watermark is neither automatic nor empty; the
	/// non-short-circuit &amp; evaluates both tests. The record has a fixed prefix followed by the
	/// watermark's RGB value.
	/// </summary>
	internal void WriteTail(BiffWriter writer)
	{
		if (!watermark.IsAutomatic() & !watermark.IsEmpty())
		{
			writer.BeginRecord(BiffWriter.RecordTag.SheetExt);
			writer.WriteUInt16(2146);
			writer.WriteZeros(10);
			((IFormulaReader)writer).WriteEncoded(20u);
			writer.WriteInt32(watermark.ToRgb(WorkbookContext2, false));
			writer.EndRecord();
		}
	}

	/// <summary>
	/// Finds the largest rectangle anchored at (row, column) whose cells all use the same formula
	/// object, first down the column and then across later columns. Success needs at least minCells
	/// cells and stays under maxCells. Each covered column's run then stores the rectangle's last
	/// row and its anchor, so later cells write only a reference. On failure lastRow and lastColumn
	/// are just row and column, and no run changes.
	/// </summary>
	private bool TryGetSharedRun(Calculation2.CellCalculation calc, int row, int column, int maxRow, out int lastRow, out int lastColumn, ColumnRun[] runs, int anchorRow, int minCells, int maxCells)
	{
		int nodeIndex = calc.NodeIndex();
		Calculation2.CellNode[] nodes = GetCalculation().Nodes();
		BondFunctions.ArgumentDescriptor formula = nodes[nodeIndex].Formula();
		int nodeLastRow = nodes[nodeIndex].LastRow;
		// Sharing is tried only when it is enabled and either this node covers more rows or the
		// formula has more than one reference.
		if (!FormulaContext.SharingDisabled && (row < nodeLastRow || formula.ShareCount() > 1u))
		{
			Calculation2 calcColumn = nodes[nodeIndex].Column;
			int endRow = row;
			// runs[column].Cursor must already point at the cell's block, which the Seek in
			// WriteBiff ensures.
			Calculation2.ValueBlock block = calcColumn.Blocks.Items[runs[column].Cursor];
			int limit = Math.Min(maxRow, block.LastRow());
			// The row count alone is capped at maxCells; from row 100 with maxCells 255, limit is
			// at most 354.
			if (limit - row >= maxCells)
			{
				limit = row + maxCells - 1;
			}
			// Each node covers rows up to its LastRow. The walk moves to the node for the row just
			// below and continues only while that node uses the same formula object.
			do
			{
				endRow = Math.Min(limit, nodeLastRow);
				if (endRow == limit)
				{
					break;
				}
				nodeIndex = calcColumn.FormulaRefs.Items[block.StartIndex + (endRow + 1 - block.FirstRow)].NodeIndex();
				if (object.ReferenceEquals(nodes[nodeIndex].Formula(), formula))
				{
					nodeLastRow = nodes[nodeIndex].LastRow;
					continue;
				}
				break;
			}
			while (true);
			int endColumn = column;
			Calculation2.CellCursor cursor = default(Calculation2.CellCursor);
			// Another column is added only while the larger rectangle stays under maxCells and
			// that column is not already covered by an earlier shared run.
			while (endColumn + 1 < runs.Length && (endColumn - column + 2) * (endRow - row + 1) < maxCells && runs[endColumn + 1].EndRow < row)
			{
				calcColumn = calcColumns[endColumn + 1];
				cursor.Seek(calcColumn, ref runs[endColumn + 1].Cursor, row);
				if (cursor.Kind != Calculation2.CellKind.Formula)
				{
					break;
				}
				block = calcColumn.Blocks.Items[cursor.BlockIndex];
				// The next column's block must reach endRow, so every row indexed below lies
				// within it.
				if (block.LastRow() < endRow)
				{
					break;
				}
				int nextRow = row;
				// Steps node by node down the column; nextRow passes endRow only if every row from
				// row to endRow uses the same formula.
				do
				{
					nodeIndex = calcColumn.FormulaRefs.Items[block.StartIndex + (nextRow - block.FirstRow)].NodeIndex();
					if (!object.ReferenceEquals(nodes[nodeIndex].Formula(), formula))
					{
						break;
					}
					nextRow = nodes[nodeIndex].LastRow + 1;
				}
				while (nextRow <= endRow);
				if (nextRow <= endRow)
				{
					break;
				}
				endColumn++;
			}
			// With minCells 6, three rows by two columns qualify, while five rows in one column do
			// not.
			if ((endRow - row + 1) * (endColumn - column + 1) >= minCells)
			{
				lastRow = endRow;
				lastColumn = endColumn;
				for (int i = column; i <= endColumn; i++)
				{
					runs[i].EndRow = endRow;
					runs[i].StartRow = anchorRow;
					runs[i].StartColumn = (short)column;
				}
				return true;
			}
		}
		lastRow = row;
		lastColumn = column;
		return false;
	}
}
