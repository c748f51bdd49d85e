/*
 * Reads one worksheet substream from a record stream into this worksheet, taking records from the
 * reader until the sheet's EOF record. Each record is dispatched on the low byte of its type and
 * then checked against the exact type, so record kinds that share a low byte are told apart within
 * one case. Types without a matching case are skipped. Cell records write values, formats and
 * formulas straight into sheet storage, while page setup, view, selection, drawing, filter and
 * merge records update the matching helper objects. Some state carries across records: the
 * calculation settings, the last non-Continue type, the pending formula result, the hyperlink
 * flag, the ColInfo column cursor and the selected shapes, which are applied at EOF.
 */
using System.Collections.Generic;

internal partial class Worksheet2 : WorksheetBase, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, IWorksheetExtras, SpreadsheetGear.ITab, IEqualityKey<Worksheet2>
{
	/// <summary>
	/// The reader must be positioned inside a worksheet substream. The method returns once the EOF
	/// record has been handled, and ThrowCorrupt is called wherever a field fails validation.
	/// isDrawingUpdating stays true for the whole read.
	/// </summary>
	internal void ReadRecords(RecordWriter reader)
	{
		isDrawingUpdating = true;
		// Every column up to RangeUtil.LastColumn starts with the workbook's normal format, so
		// ColInfo records below only override the ranges they name.
		DefaultFormat.Initialize(WorkbookContext2.GetFormatTable(), WorkbookContext2.GetNormalFormat(), RangeUtil.LastColumn);
		// Margins are reset first, so a margin record absent from the stream leaves the reset
		// value.
		this.GetPageSetup().ResetMargins();
		// settings is non-null only in two cases: a new object when the workbook still has default
		// settings, or the workbook's own object when GetWorkbookCount() is zero. When it is null,
		// calculation records are still read, and CalcMode and RefMode are still validated, but
		// their values are not applied.
		CalcEngine.CalculationSettings settings = null;
		if (Workbook.IsDefaultSettings())
		{
			Workbook.SetSettings(settings = new CalcEngine.CalculationSettings());
		}
		else if (Workbook.GetWorkbookCount() == 0)
		{
			settings = Workbook.GetSettings();
		}
		// Set by each Hyperlink record. A later HyperlinkTooltip record is read only if the most
		// recent Hyperlink read returned true.
		bool hyperlinkAdded = false;
		WorkbookContext2.GetFormatTable();
		CalculationEngine engine = Ranges();
		// When the reader reports Prepared, the engine is prepared from it before any formula is
		// parsed.
		if (((IFormulaReader)reader).Prepared)
		{
			engine.Prepare(reader);
		}
		// Holds the cached result of the latest Formula record. A String record that follows
		// reuses it to supply the text result.
		BondFunctions.NumericResult formulaResult = new BondFunctions.NumericResult(false);
		((IFormulaReader)reader).Attach(this);
		RecordWriterMode previousType = reader.RecordType();
		// Filled by MsoDrawingSelection records and handed to the grid only at EOF, after all
		// shapes have been loaded.
		List<DrawingContainer.ShapeImpl> selectedShapes = null;
		// First column not yet covered by a ColInfo record. Any gap before the next record's first
		// column receives the default format.
		int nextColumn = 0;
		bool finished = false;
		while (!finished)
		{
			// previousType is updated before the next read, so it names the last record that was
			// not a Continue. For example, the sequence MsoDrawing, Continue, Continue leaves
			// previousType at MsoDrawing for both Continue records.
			if (reader.RecordType() != RecordWriterMode.Continue)
			{
				previousType = reader.RecordType();
			}
			reader.ReadRecord();
			// Several handled types share a low byte, such as Formula and FormulaBiff4, or Rk and
			// AutoFilter12, so each case compares the exact type. A type that does not match is
			// ignored, and so is any low byte that has no case.
			switch ((int)reader.RecordType() & 255)
			{
				case 9:
					if (reader.RecordType() != RecordWriterMode.Bof)
					{
						continue;
					}
					// The version word of a nested BOF must be 1536; any other value is reported
					// as corrupt.
					if (reader.ReadUInt16() != 1536)
					{
						reader.ThrowCorrupt();
					}
					IFormulaReader.RecordFlag substreamType = (IFormulaReader.RecordFlag)reader.ReadUInt16();
					if (substreamType == IFormulaReader.RecordFlag.Chart)
					{
						// With ReadObjects on, the shape collection may consume the chart
						// substream itself. If it declines, or objects are not read, the substream
						// is skipped.
						if (Workbook.ReadObjects)
						{
							if (this.GetShapes().TryLoadEmbeddedChart(reader))
							{
								continue;
							}
						}
						RecordWriterMode skippedType;
						// Skips records up to the chart's own EOF. Reaching another BOF before
						// that point is reported as corrupt.
						do
						{
							reader.ReadRecord();
							skippedType = reader.RecordType();
						} while (skippedType != RecordWriterMode.Eof && skippedType != RecordWriterMode.Bof);
						if (skippedType == RecordWriterMode.Bof)
						{
							reader.ThrowCorrupt();
						}
						continue;
					}
					// Any nested substream type other than Chart is reported as corrupt, and
					// finished also ends the loop.
					reader.ThrowCorrupt();
					finished = true;
					break;
				case 10:
					if (reader.RecordType() != RecordWriterMode.Eof)
					{
						continue;
					}
					// EOF ends the sheet. Shapes gathered from MsoDrawingSelection records are
					// applied (selectedShapes may still be null here), and storage is compacted
					// before leaving the loop.
					CellGrid.SetShapeSelection(selectedShapes);
					this.Compact();
					finished = true;
					break;
				case 13:
					if (reader.RecordType() != RecordWriterMode.CalcMode)
					{
						continue;
					}
					// The mode is read as a signed 16-bit value and must pass RangeUtil.IsValid,
					// even when settings is null and the value is then discarded.
					SpreadsheetGear.Calculation calculation = (SpreadsheetGear.Calculation)(short)reader.ReadUInt16();
					if (!RangeUtil.IsValid(calculation))
					{
						reader.ThrowCorrupt();
					}
					if (settings == null)
					{
						continue;
					}
					settings.Calculation = calculation;
					// Workbook calculation flags are refreshed right after the mode changes.
					Workbook.UpdateCalcFlags();
					continue;
				case 12:
					if (reader.RecordType() != RecordWriterMode.CalcCount)
					{
						continue;
					}
					ushort iterationCount = reader.ReadUInt16();
					if (settings == null)
					{
						continue;
					}
					settings.SetMaxIterations(iterationCount);
					continue;
				case 15:
					if (reader.RecordType() != RecordWriterMode.RefMode)
					{
						continue;
					}
					SpreadsheetGear.ReferenceStyle referenceStyle = (SpreadsheetGear.ReferenceStyle)reader.ReadInt16();
					if (!RangeUtil.IsValid(referenceStyle))
					{
						reader.ThrowCorrupt();
					}
					// R1C1 use is recorded on the workbook context regardless of settings, so the
					// workbook context holds the reference style even when settings is not being
					// filled.
					WorkbookContext2.SetUsesR1C1(referenceStyle == SpreadsheetGear.ReferenceStyle.R1C1);
					if (settings == null)
					{
						continue;
					}
					settings.ReferenceStyle = referenceStyle;
					continue;
				case 17:
					if (reader.RecordType() != RecordWriterMode.Iteration)
					{
						continue;
					}
					bool iterate = reader.ReadBoolean();
					if (settings == null)
					{
						continue;
					}
					settings.Iteration2 = iterate;
					continue;
				case 16:
					if (reader.RecordType() != RecordWriterMode.Delta)
					{
						continue;
					}
					if (settings == null)
					{
						continue;
					}
					// The delta goes directly to Workbook.MaxChange rather than into settings, but
					// still only when settings is non-null. If TryReadNumber fails, the record is
					// skipped.
					if (!reader.TryReadNumber())
					{
						continue;
					}
					Workbook.MaxChange = reader.Number;
					continue;
				case 95:
					if (reader.RecordType() != RecordWriterMode.SaveRecalc)
					{
						continue;
					}
					bool calculateBeforeSave = reader.ReadBoolean();
					if (settings == null)
					{
						continue;
					}
					settings.CalculateBeforeSave2 = calculateBeforeSave;
					continue;
				// Each margin record is read by ref straight into the matching page setup field
				// through IFormulaReader.ReadDouble.
				case 38:
					if (reader.RecordType() != RecordWriterMode.LeftMargin)
					{
						continue;
					}
					((IFormulaReader)reader).ReadDouble(ref this.GetPageSetup().LeftMargin2);
					continue;
				case 39:
					if (reader.RecordType() != RecordWriterMode.RightMargin)
					{
						continue;
					}
					((IFormulaReader)reader).ReadDouble(ref this.GetPageSetup().RightMarginInches);
					continue;
				case 40:
					if (reader.RecordType() != RecordWriterMode.TopMargin)
					{
						continue;
					}
					((IFormulaReader)reader).ReadDouble(ref this.GetPageSetup().TopMarginInches);
					continue;
				case 41:
					if (reader.RecordType() != RecordWriterMode.BottomMargin)
					{
						continue;
					}
					((IFormulaReader)reader).ReadDouble(ref this.GetPageSetup().BottomMargin2);
					continue;
				case 42:
					if (reader.RecordType() != RecordWriterMode.PrintHeaders)
					{
						continue;
					}
					this.GetPageSetup().PrintHeadingsValue = reader.ReadBoolean();
					continue;
				case 43:
					if (reader.RecordType() != RecordWriterMode.PrintGridlines)
					{
						continue;
					}
					this.GetPageSetup().PrintGridlines2 = reader.ReadBoolean();
					continue;
				// Printer data in a Pls record may continue in Continue records, which the
				// Continue case appends through previousType.
				case 77:
					if (reader.RecordType() != RecordWriterMode.Pls)
					{
						continue;
					}
					this.GetPageSetup().ReadPrinterData(reader);
					continue;
				case 130:
					if (reader.RecordType() != RecordWriterMode.GridSet)
					{
						continue;
					}
					this.GetPageSetup().DraftFlag = reader.ReadBoolean();
					continue;
				case 128:
					if (reader.RecordType() != RecordWriterMode.Guts)
					{
						continue;
					}
					DisplayOptions.Read(reader);
					continue;
				case 37:
					if (reader.RecordType() != RecordWriterMode.DefaultRowHeight)
					{
						continue;
					}
					// Option bits map to row flags: 1 to CustomHeight, 2 to ZeroHeight, 4 to
					// ThickTop and 8 to ThickBottom.
					ushort defaultRowOptions = reader.ReadUInt16();
					int defaultRowHeight = reader.ReadUInt16();
					RowFlags defaultRowFlags = 0;
					if ((defaultRowOptions & 1) != 0)
					{
						defaultRowFlags = RowFlags.CustomHeight;
					}
					if ((defaultRowOptions & 2) != 0)
					{
						defaultRowFlags |= RowFlags.ZeroHeight;
					}
					if ((defaultRowOptions & 4) != 0)
					{
						defaultRowFlags |= RowFlags.ThickTop;
					}
					if ((defaultRowOptions & 8) != 0)
					{
						defaultRowFlags |= RowFlags.ThickBottom;
					}
					// A zero height is stored as 255 with ZeroHeight set, so the default height is
					// never 0. For example, options 3 with height 0 give CustomHeight and
					// ZeroHeight and a stored height of 255.
					if (defaultRowHeight == 0)
					{
						defaultRowHeight = 255;
						defaultRowFlags |= RowFlags.ZeroHeight;
					}
					// The defaults go to CellFlags and CellLevels, which Row records later fill
					// per row.
					CellFlags.SetDefault((int)(ushort)defaultRowFlags);
					CellLevels.SetDefault(defaultRowHeight);
					continue;
				case 129:
					if (reader.RecordType() != RecordWriterMode.WsBool)
					{
						continue;
					}
					// Each option bit is read on its own. Outline symbols are shown only when bit
					// 1024 is set and bit 512 is clear, so a value with both bits set (1536) hides
					// them.
					ushort sheetOptions = reader.ReadUInt16();
					IsSelected = (sheetOptions & 1) != 0;
					IsRightToLeft = (sheetOptions & 16384) != 0;
					IsFrozenRange = (sheetOptions & 32768) != 0;
					DisplayOptions.Enabled = (sheetOptions & 32) != 0;
					DisplayOptions.SummaryRowBelow = (sheetOptions & 64) != 0;
					DisplayOptions.SummaryColumnRight = (sheetOptions & 128) != 0;
					this.GetPageSetup().FitEnabled = (sheetOptions & 256) != 0;
					CellGrid.SetShowOutlineSymbols((sheetOptions & 1536) == 1024);
					continue;
				// The Header record is passed to ReadFooterTexts, and the Footer record in the
				// next case is passed to ReadHeaderTexts.
				case 20:
					if (reader.RecordType() != RecordWriterMode.Header)
					{
						continue;
					}
					this.GetPageSetup().ReadFooterTexts(reader);
					continue;
				case 21:
					if (reader.RecordType() != RecordWriterMode.Footer)
					{
						continue;
					}
					this.GetPageSetup().ReadHeaderTexts(reader);
					continue;
				case 131:
					if (reader.RecordType() != RecordWriterMode.HCenter)
					{
						continue;
					}
					this.GetPageSetup().CenterOnPageHorizontal = reader.ReadBoolean();
					continue;
				case 132:
					if (reader.RecordType() != RecordWriterMode.VCenter)
					{
						continue;
					}
					this.GetPageSetup().CenterOnPageVertical = reader.ReadBoolean();
					continue;
				case 161:
					if (reader.RecordType() != RecordWriterMode.Setup)
					{
						continue;
					}
					this.GetPageSetup().ReadPageSetupData(reader);
					continue;
				case 125:
					if (reader.RecordType() != RecordWriterMode.ColInfo)
					{
						continue;
					}
					// A ColInfo record needs ten bytes: the first and last column, the width, a
					// style index at offset 6 located through SetStyleOffset, and the options at
					// offset 8.
					reader.RequireLength(10);
					int firstColumn = reader.ReadUInt16At(0);
					int lastColumn = reader.ReadUInt16At(2);
					int columnWidth = reader.ReadUInt16At(4);
					reader.SetStyleOffset(6);
					int columnOptions = reader.ReadUInt16At(8);
					// Columns skipped between the previous ColInfo record and this one get the
					// default format. For example, with nextColumn 4 and firstColumn 7, the
					// default is assigned to columns 4 through 6.
					if (firstColumn > nextColumn)
					{
						DefaultFormat.AssignRange(nextColumn, firstColumn - 1, DefaultFormat.GetDefault());
					}
					// A last column of 256 also replaces the default column format with this
					// record's style and widens the range to 16383. This mapping happens before
					// validation, so the value 256 passes.
					if (lastColumn == 256)
					{
						DefaultFormat.AssignDefault(reader.ReadStyleIndex());
						lastColumn = 16383;
					}
					if (!RangeUtil.IsValidColumnRange(firstColumn, lastColumn))
					{
						reader.ThrowCorrupt();
					}
					// Bits 8 to 10 of the options become the low bits of the column flags
					// directly, and the other tested bits map to named flags. For example, options
					// 515 give a low value of 2, plus Hidden3 and CustomWidth.
					ColumnFlags columnFlags = (ColumnFlags)(ushort)((columnOptions >> 8) & 7);
					if ((columnOptions & 1) != 0)
					{
						columnFlags |= ColumnFlags.Hidden3;
					}
					if ((columnOptions & 2) != 0)
					{
						columnFlags |= ColumnFlags.CustomWidth;
					}
					if ((columnOptions & 4) != 0)
					{
						columnFlags |= ColumnFlags.BestFit;
					}
					if ((columnOptions & 8) != 0)
					{
						columnFlags |= ColumnFlags.Phonetic;
					}
					if ((columnOptions & 4096) != 0)
					{
						columnFlags |= ColumnFlags.Collapsed;
					}
					// A last column of 255 is also widened to 16383, but only after the range has
					// been validated.
					if (lastColumn == 255)
					{
						lastColumn = 16383;
					}
					DefaultFormat.AssignRange(firstColumn, lastColumn, reader.ReadStyleIndex());
					// A nonzero width is stored in ProtectionOptions for the range. A zero width
					// stores nothing there and marks the columns Hidden3 instead.
					if (columnWidth != 0)
					{
						ProtectionOptions.SetRange(firstColumn, lastColumn, columnWidth);
					}
					else
					{
						columnFlags |= ColumnFlags.Hidden3;
					}
					flags.SetRange(firstColumn, lastColumn, (int)(ushort)columnFlags);
					// Moves the gap cursor past this record, so the next ColInfo fills only the
					// columns after it.
					nextColumn = lastColumn + 1;
					continue;
				case 85:
					if (reader.RecordType() != RecordWriterMode.DefColWidth)
					{
						continue;
					}
					int defaultColumnWidth = reader.ReadUInt16();
					// The width is converted as width*256+365; for example, 8 gives 2413.
					// HasProtectionRecord is set whenever a default width is stored here or by
					// StandardWidth.
					ProtectionOptions.SetDefault(defaultColumnWidth * 256 + 365);
					HasProtectionRecord = true;
					continue;
				case 0:
					// Low byte 0 carries both HyperlinkTooltip and Dimensions.
					if (reader.RecordType() == RecordWriterMode.HyperlinkTooltip)
					{
						if (!hyperlinkAdded)
						{
							continue;
						}
						PivotTables.ReadTooltip(reader);
						continue;
					}
					if (reader.RecordType() != RecordWriterMode.Dimensions)
					{
						continue;
					}
					// The used row count comes from a 32-bit field at offset 4 and the column
					// count from offset 10. The 16-bit value at offset 8 is read and discarded.
					int usedRows = reader.ReadInt32At(4);
					reader.ReadInt16At(8);
					int usedColumns = reader.ReadInt16At(10);
					MaxCapacity = usedRows;
					GrowthLimit = usedColumns;
					continue;
				case 8:
					if (reader.RecordType() != RecordWriterMode.Row)
					{
						continue;
					}
					// A Row record needs 16 bytes, and both the row index and the last column at
					// offset 4 must be valid.
					reader.RequireLength(16);
					int rowIndex = reader.ReadUInt16At(0);
					int rowLastColumn = reader.ReadUInt16At(4);
					if (!RangeUtil.IsValidRow(rowIndex) || !RangeUtil.IsValidColumn(rowLastColumn))
					{
						reader.ThrowCorrupt();
					}
					// Only the low 15 bits of the height are kept. A zero height falls back to the
					// default row height and sets ZeroHeight.
					int rowHeight = reader.ReadUInt16At(6) & 32767;
					int rowOptions = reader.ReadUInt16At(12);
					int rowStyle = reader.ReadUInt16At(14);
					// The low three option bits go straight into the flags. Option bits 16, 32 and
					// 64, and style-word bits 4096 and 8192, map to named flags.
					RowFlags rowFlags = (RowFlags)(ushort)(rowOptions & 7);
					if ((rowOptions & 16) != 0)
					{
						rowFlags |= RowFlags.Collapsed;
					}
					if ((rowOptions & 32) != 0)
					{
						rowFlags |= RowFlags.ZeroHeight;
					}
					if ((rowOptions & 64) != 0)
					{
						rowFlags |= RowFlags.CustomHeight;
					}
					if ((rowStyle & 4096) != 0)
					{
						rowFlags |= RowFlags.ThickTop;
					}
					if ((rowStyle & 8192) != 0)
					{
						rowFlags |= RowFlags.ThickBottom;
					}
					if (rowHeight == 0)
					{
						rowHeight = CellLevels.GetDefault();
						rowFlags |= RowFlags.ZeroHeight;
					}
					CellFlags.SetAt(rowIndex, (int)(ushort)rowFlags);
					CellLevels.SetAt(rowIndex, rowHeight);
					// The row gets a format only when option bit 128 is set. The low 12 bits of
					// the style word are then mapped through the context's style table; for
					// example, style word 4111 gives index 15 and also sets ThickTop.
					if ((rowOptions & 128) == 0)
					{
						continue;
					}
					int rowStyleIndex = rowStyle & 4095;
					CellValues.SetValue(rowIndex, reader.Context.Styles.Map(rowStyleIndex));
					continue;
				case 5:
					if (reader.RecordType() != RecordWriterMode.BoolErr)
					{
						continue;
					}
					// Byte 6 holds the value, and byte 7 says whether it is a Boolean (0) or an
					// error code, which is converted by ToValueError.
					reader.RequireLength(8);
					reader.ReadCellAddress(0);
					byte boolErrValue = reader.ReadByteAt(6);
					if (reader.ReadByteAt(7) == 0)
					{
						this.SetBool(reader.Row(), reader.Column(), boolErrValue != 0);
					}
					else
					{
						base.SetError(reader.Row(), reader.Column(), ToValueError((ByteOffsets)(int)boolErrValue));
					}
					continue;
				case 126:
					if (reader.RecordType() == RecordWriterMode.Rk)
					{
						reader.RequireLength(10);
						reader.ReadCellAddress(0);
						// A DecodeRk result of 0 stores reader.Number; any other result stores a
						// Num error.
						if ((int)reader.DecodeRk(6) == 0)
						{
							base.SetNumber(reader.Row(), reader.Column(), reader.Number, false);
						}
						else
						{
							base.SetError(reader.Row(), reader.Column(), SpreadsheetGear.ValueError.Num);
						}
						continue;
					}
					if (reader.RecordType() != RecordWriterMode.AutoFilter12)
					{
						continue;
					}
					// AutoFilter12 records are applied only after an AutoFilterInfo record has
					// created Extension.
					if (Extension == null)
					{
						continue;
					}
					Extension.ReadFilter12(reader);
					continue;
				case 189:
					if (reader.RecordType() != RecordWriterMode.MulRk)
					{
						continue;
					}
					reader.RequireLength(4);
					int mulRkRow = reader.ReadUInt16At(0);
					int mulRkColumn = reader.ReadUInt16At(2);
					// The column count comes from the number of six-byte entries after the
					// four-byte header, and integer division drops the trailing two bytes. If
					// Remaining() is 20, (20-4)/6 is 2, so two cells are read, at offsets 4 and
					// 10.
					int mulRkLastColumn = mulRkColumn + (reader.Remaining() - 4) / 6 - 1;
					if (!RangeUtil.IsValidRow(mulRkRow) || !RangeUtil.IsValidColumnRange(mulRkColumn, mulRkLastColumn))
					{
						reader.ThrowCorrupt();
					}
					int mulRkOffset = 4;
					for (; mulRkColumn <= mulRkLastColumn; ++mulRkColumn, mulRkOffset += 6)
					{
						// Each entry holds a style index, passed to SetCellFormatIfNotDefault,
						// followed by an RK value at offset+2.
						reader.SetStyleOffset(mulRkOffset);
						this.SetCellFormatIfNotDefault(mulRkRow, mulRkColumn, reader.ReadStyleIndex());
						if ((int)reader.DecodeRk(mulRkOffset + 2) == 0)
						{
							base.SetNumber(mulRkRow, mulRkColumn, reader.Number, false);
						}
						else
						{
							base.SetError(mulRkRow, mulRkColumn, SpreadsheetGear.ValueError.Num);
						}
					}
					continue;
				case 1:
					if (reader.RecordType() != RecordWriterMode.Blank)
					{
						continue;
					}
					// For a Blank record only the address is read; no value or format is stored.
					reader.RequireLength(6);
					reader.ReadCellAddress(0);
					continue;
				case 190:
					if (reader.RecordType() == RecordWriterMode.MulBlank)
					{
						reader.RequireLength(4);
						int mulBlankRow = reader.ReadUInt16At(0);
						int mulBlankColumn = reader.ReadIntAt(2);
						// Two-byte style entries follow the header, and a trailing two-byte field
						// is excluded by the -2. If Remaining() is 12, (8>>1)-2 is 2, so three
						// columns are covered: the first column through first+2.
						int mulBlankLastColumn = mulBlankColumn + ((reader.Remaining() - 4) >> 1) - 2;
						if (!RangeUtil.IsValidRow(mulBlankRow) || !RangeUtil.IsValidColumnRange(mulBlankColumn, mulBlankLastColumn))
						{
							reader.ThrowCorrupt();
						}
						int mulBlankOffset = 4;
						for (; mulBlankColumn <= mulBlankLastColumn; ++mulBlankColumn, mulBlankOffset += 2)
						{
							reader.SetStyleOffset(mulBlankOffset);
							this.SetCellFormatIfNotDefault(mulBlankRow, mulBlankColumn, reader.ReadStyleIndex());
						}
						continue;
					}
					// DataValidation records go to Hyperlinks.ReadItem, while the DataValidations
					// header record goes to Hyperlinks.ReadHeader.
					if (reader.RecordType() != RecordWriterMode.DataValidation)
					{
						continue;
					}
					Hyperlinks.ReadItem(reader);
					continue;
				case 3:
					if (reader.RecordType() != RecordWriterMode.Number)
					{
						continue;
					}
					// A Number record needs 14 bytes. If the value at offset 6 cannot be read as a
					// number, a Num error is stored instead.
					reader.RequireLength(14);
					reader.ReadCellAddress(0);
					if (reader.TryReadNumberAt(6))
					{
						base.SetNumber(reader.Row(), reader.Column(), reader.Number, false);
					}
					else
					{
						base.SetError(reader.Row(), reader.Column(), SpreadsheetGear.ValueError.Num);
					}
					continue;
				case 4:
					if (reader.RecordType() != RecordWriterMode.Label)
					{
						continue;
					}
					// The string starts after the six-byte cell header. It is added to the shared
					// string table and the cell stores its index. Exactly two leftover bytes are
					// consumed and ignored.
					reader.RequireLength(8);
					reader.ReadCellAddress(0);
					reader.Skip(6);
					reader.ReadString(ref reader.Text);
					this.SetIndexed(reader.Row(), reader.Column(), WorkbookContext2.SharedStrings().AddString(ref reader.Text));
					if (reader.Remaining() != 2)
					{
						continue;
					}
					reader.ReadUInt16();
					continue;
				case 214:
					if (reader.RecordType() != RecordWriterMode.RString)
					{
						continue;
					}
					reader.RequireLength(8);
					reader.ReadCellAddress(0);
					reader.Skip(6);
					reader.ReadString(ref reader.Text);
					// The string is copied into a buffer, its formatting runs are read against
					// that buffer's length, and both are added together as one shared string.
					CharBuffer richText = new CharBuffer(ref reader.Text);
					int runCount = reader.ReadUInt16();
					CharBuffer.NumberSection[] runs = reader.ReadRuns(ref runCount, richText.Length());
					int richTextIndex = WorkbookContext2.SharedStrings().AddString(ref richText, runs);
					this.SetIndexed(reader.Row(), reader.Column(), richTextIndex);
					continue;
				case 253:
					if (reader.RecordType() != RecordWriterMode.LabelSst)
					{
						continue;
					}
					reader.RequireLength(10);
					reader.ReadCellAddress(0);
					uint sharedStringIndex = reader.ReadUInt32At(6);
					// The column's storage is fetched so that the index at offset 6 can be
					// resolved against it before being stored.
					Calculation2 columnCells = GetColumns(reader.Column())[reader.Column()];
					columnCells.SetValue(reader.Row(), reader.ResolveSharedString(columnCells, sharedStringIndex, reader.Row()), true);
					continue;
				case 6:
					if (reader.RecordType() != RecordWriterMode.Formula)
					{
						if (reader.RecordType() != RecordWriterMode.FormulaBiff4)
						{
							continue;
						}
					}
					reader.RequireLength(22);
					reader.ReadCellAddress(0);
					// When bytes 12 and 13 are both 255, the cached result is not a number and
					// byte 6 gives its kind: 0 and 3 give empty text, 1 gives a Boolean from byte
					// 8, 2 gives an error from byte 8, and any other kind is corrupt. Otherwise
					// the value at offset 6 is read as the cached number.
					if (reader.ReadIntAt(12) != 255 || reader.ReadIntAt(13) != 255)
					{
						formulaResult.ReadNumber(reader, 6);
					}
					else
					{
						switch (reader.ReadIntAt(6))
						{
							case 0:
							case 3:
								formulaResult.SetEmptyText();
								break;
							case 1:
								formulaResult.Set(reader.ReadIntAt(8) != 0);
								break;
							case 2:
								formulaResult.Set(ToValueError((ByteOffsets)reader.ReadIntAt(8)));
								break;
							default:
								reader.ThrowCorrupt();
								break;
						}
					}
					reader.ReadUInt16At(14);
					// The token length is at offset 20, and the tokens start at offset 22.
					int formulaLength = reader.ReadUInt16At(20);
					reader.SetOffset(22);
					// A five-byte formula whose first token is 1 or 2 is treated as a pointer to
					// an anchor cell, read from bytes 1 and 3. Any other formula is parsed
					// directly.
					if (formulaLength != 5 || (reader.ReadIntAt(0) != 1 && reader.ReadIntAt(0) != 2))
					{
						this.SetFormula(reader.Row(), reader.Column(), engine.ReadFormula(formulaLength, reader, false, reader.Worksheet(), true, false));
					}
					else
					{
						reader.RequireLength(5);
						int anchorRow = reader.ReadUInt16At(1);
						int anchorColumn = reader.ReadUInt16At(3);
						// When the anchor is a different cell, the formula already stored at the
						// anchor is copied to this cell.
						if (anchorRow != reader.Row() || anchorColumn != reader.Column())
						{
							this.SetFormula(reader.Row(), reader.Column(), this.GetFormula(anchorRow, anchorColumn));
						}
						else
						{
							// At the anchor itself, the next record must be Array, Table or
							// SharedFormula, and it supplies the formula; anything else is
							// corrupt. Consuming that record here keeps it out of the standalone
							// Array case.
							reader.ReadRecord();
							bool isArray = reader.RecordType() == RecordWriterMode.Array;
							bool isTable = reader.RecordType() == RecordWriterMode.Table;
							if (!isArray && !isTable && reader.RecordType() != RecordWriterMode.SharedFormula)
							{
								reader.ThrowCorrupt();
							}
							Range2 formulaRange = default(Range2);
							// Array and SharedFormula records begin with a range whose columns are
							// single bytes. Table reads its range later.
							if (!isTable)
							{
								reader.RequireLength(6);
								formulaRange.FirstRow(reader.ReadUInt16At(0));
								formulaRange.LastRow(reader.ReadUInt16At(2));
								formulaRange.FirstColumn(reader.ReadByteAt(4));
								formulaRange.LastColumn(reader.ReadByteAt(5));
								reader.SetOffset(6);
							}
							if (!formulaRange.IsValid())
							{
								reader.ThrowCorrupt();
							}
							// After the range, Array skips six more bytes and SharedFormula skips
							// two, leaving the reader at the token length.
							if (isArray)
							{
								reader.RequireLength(6);
								reader.ReadUInt16At(0);
								reader.SetOffset(6);
							}
							else if (!isTable)
							{
								reader.Skip(2);
							}
							if (isTable)
							{
								reader.RequireLength(16);
								int tableFirstRow = reader.ReadUInt16At(0);
								int tableLastRow = reader.ReadUInt16At(2);
								int tableFirstColumn = reader.ReadByteAt(4);
								int tableLastColumn = reader.ReadByteAt(5);
								// The table's range is stored in formulaRange with its start moved
								// up and left by one, and the validated bounds are used to build a
								// data table formula.
								formulaRange.SetBounds(tableFirstRow, tableFirstColumn, tableLastRow, tableLastColumn);
								formulaRange.start.Shift(-1, -1);
								if (!RangeUtil.IsValidRange(tableFirstRow, tableFirstColumn, tableLastRow, tableLastColumn))
								{
									reader.ThrowCorrupt();
								}
								int tableOptions = reader.ReadUInt16At(6);
								// Option bits 4 and 8 choose the inputs. usesRowInput is true if
								// either bit is set, and usesColumnInput is true unless the value
								// is exactly 4. So 0 gives column input only, 4 gives row input
								// only, and 8 or 12 give both.
								bool usesRowInput = (tableOptions & 12) != 0;
								bool usesColumnInput = !((tableOptions & 12) == 4);
								bool firstInputDeleted = (tableOptions & 16) != 0;
								bool secondInputDeleted = (tableOptions & 32) != 0;
								int firstInputRow = reader.ReadUInt16At(8);
								int firstInputColumn = reader.ReadUInt16At(10);
								int secondInputRow = reader.ReadUInt16At(12);
								int secondInputColumn = reader.ReadUInt16At(14);
								Cell firstInput;
								// An input column of 65535 means there is no input cell: a default
								// Cell is used and that input is marked deleted.
								if (firstInputColumn != 65535)
								{
									firstInput = new Cell(firstInputRow, firstInputColumn);
								}
								else
								{
									firstInput = default(Cell);
									firstInputDeleted = true;
								}
								Cell secondInput;
								if (secondInputColumn != 65535)
								{
									secondInput = new Cell(secondInputRow, secondInputColumn);
								}
								else
								{
									secondInput = default(Cell);
									secondInputDeleted = true;
								}
								this.SetFormula(reader.Row(), reader.Column(), engine.CreateDataTable(this, reader.Row(), reader.Column(), tableFirstRow, tableFirstColumn, tableLastRow, tableLastColumn, firstInput, secondInput, usesRowInput, usesColumnInput, firstInputDeleted, secondInputDeleted));
							}
							else
							{
								// For Array and SharedFormula, the token length is read here,
								// after the header bytes.
								formulaLength = reader.ReadUInt16();
							}
							if (!isTable)
							{
								BondFunctions.Expression sharedExpression;
								// Array formulas are parsed against formulaRange. Shared formulas
								// are parsed like a normal formula and set on the anchor cell.
								if (isArray)
								{
									sharedExpression = engine.ReadArrayFormula(formulaLength, reader, formulaRange);
								}
								else
								{
									sharedExpression = engine.ReadFormula(formulaLength, reader, false, reader.Worksheet(), true, false);
								}
								this.SetFormula(reader.Row(), reader.Column(), sharedExpression);
							}
						}
					}
					// The cached result is applied to the cell for every Formula record, whichever
					// branch set the formula.
					this.Evaluate(reader.Row(), reader.Column(), formulaResult);
					continue;
				case 7:
					if (reader.RecordType() != RecordWriterMode.String)
					{
						continue;
					}
					// A String record fills in the text of the latest formula result and evaluates
					// again the cell at the address the reader last read.
					reader.ReadString(ref formulaResult.Text);
					formulaResult.CommitText();
					this.Evaluate(reader.Row(), reader.Column(), formulaResult);
					continue;
				case 33:
					if (reader.RecordType() != RecordWriterMode.Array)
					{
						continue;
					}
					// An Array record reaching this case did not directly follow an anchor
					// formula, so it is reported as corrupt.
					reader.ThrowCorrupt();
					continue;
				case 98:
					if (reader.RecordType() != RecordWriterMode.SheetExt)
					{
						continue;
					}
					this.ReadTabColor(reader);
					continue;
				case 62:
					if (reader.RecordType() != RecordWriterMode.Window2)
					{
						continue;
					}
					RangeCache view = CellGrid;
					RangeCache.PaneFlags viewOptions = (RangeCache.PaneFlags)reader.ReadUInt16();
					// The view flags keep only the bits in mask 63999. The remaining fields are
					// read in order, with two bytes skipped before the tab color index.
					view.ViewFlags = viewOptions & (RangeCache.PaneFlags)63999;
					view.SetTopRow(reader.ReadUInt16());
					view.SetLeftColumn(reader.ReadUInt16());
					view.SetHeaderWidth(reader.ReadInt16());
					reader.Skip(2);
					view.TabColorIndex = reader.ReadUInt16();
					view.ZoomPercent = reader.ReadUInt16();
					continue;
				case 29:
					if (reader.RecordType() != RecordWriterMode.Selection)
					{
						continue;
					}
					RangeCache selectionView = CellGrid;
					RangeCache.ChartFlagKind selectionPane = (RangeCache.ChartFlagKind)reader.ReadByte();
					int activeRow = reader.ReadUInt16();
					int activeColumn = reader.ReadUInt16();
					ushort activeAreaIndex = reader.ReadUInt16();
					ushort areaCount = reader.ReadUInt16();
					// The pane, the active cell and the active area index are validated, and the
					// index must be below the area count. An area count of 0 therefore always
					// fails.
					if (!RangeCache.IsValidPane(selectionPane) || !RangeUtil.IsValidCell(activeRow, activeColumn) || activeAreaIndex >= areaCount)
					{
						reader.ThrowCorrupt();
					}
					int areaFirstRow = reader.ReadUInt16();
					int areaLastRow = reader.ReadUInt16();
					int areaFirstColumn = reader.ReadByte();
					int areaLastColumn = reader.ReadByte();
					RangeImpl activeCell;
					RangeImpl selection;
					// A single one-cell area becomes both the selection and the active cell.
					if (areaCount == 1 && areaFirstRow == areaLastRow && areaFirstColumn == areaLastColumn)
					{
						selection = (activeCell = new RangeImpl(this, areaFirstRow, areaFirstColumn));
					}
					else
					{
						Range2[] selectionAreas = new Range2[areaCount];
						int areaIndex = 0;
						for (; ; )
						{
							// Areas spanning rows 0 to 16383 or 0 to 65535 are widened to row
							// 1048575, and areas spanning columns 0 to 255 are widened to column
							// 16383.
							if (areaFirstRow == 0)
							{
								if (areaLastRow == 16383 || areaLastRow == 65535)
								{
									areaLastRow = 1048575;
								}
							}
							if (areaFirstColumn == 0 && areaLastColumn == 255)
							{
								areaLastColumn = 16383;
							}
							if (!RangeUtil.IsValidRange(areaFirstRow, areaFirstColumn, areaLastRow, areaLastColumn))
							{
								reader.ThrowCorrupt();
							}
							selectionAreas[areaIndex].SetBounds(areaFirstRow, areaFirstColumn, areaLastRow, areaLastColumn);
							if (++areaIndex == (int)areaCount)
							{
								break;
							}
							areaFirstRow = reader.ReadUInt16();
							areaLastRow = reader.ReadUInt16();
							areaFirstColumn = reader.ReadByte();
							areaLastColumn = reader.ReadByte();
						}
						// If the active cell lies outside the selection, it moves to the top-left
						// cell of the first area.
						selection = (areaCount == 1 ? new RangeImpl(this, selectionAreas[0]) : new RangeImpl.MultiAreaRange(this, selectionAreas));
						if (!selection.ContainsCell(activeRow, activeColumn))
						{
							activeRow = selection.Areas[0].Row;
							activeColumn = selection.Areas[0].Column;
						}
						activeCell = new RangeImpl(this, activeRow, activeColumn);
					}
					selectionView.PaneFor(selectionPane).SetSelectionRange(activeCell, activeAreaIndex, selection, false);
					continue;
				case 236:
					if (reader.RecordType() != RecordWriterMode.MsoDrawing)
					{
						continue;
					}
					if (!Workbook.ReadObjects)
					{
						continue;
					}
					// Drawing data goes to the shape factory only when the workbook reads objects;
					// otherwise the record is skipped.
					DrawingContainer.ShapeImpl.ShapeCollection.ShapeFactory.ReadDrawing(this.GetShapes(), reader.GetPayload());
					continue;
				case 237:
					if (reader.RecordType() != RecordWriterMode.MsoDrawingSelection)
					{
						continue;
					}
					if (!Workbook.ReadObjects)
					{
						continue;
					}
					// Eight skipped bytes come before the count of selected shape ids, and eight
					// more before the ids themselves. Ids that match no loaded shape are ignored.
					reader.Skip(8);
					int selectedCount = reader.ReadInt32();
					reader.Skip(8);
					DrawingContainer.ShapeImpl.ShapeCollection shapes = this.GetShapes();
					for (int shapeIndex = 0; shapeIndex < selectedCount; ++shapeIndex)
					{
						int shapeId = reader.ReadInt32();
						DrawingContainer.ShapeImpl selectedShape = shapes.FindById(shapeId);
						if (selectedShape == null)
						{
							continue;
						}
						if (selectedShapes == null)
						{
							selectedShapes = new List<DrawingContainer.ShapeImpl>();
						}
						selectedShapes.Add(selectedShape);
					}
					continue;
				case 182:
					if (reader.RecordType() != RecordWriterMode.Txo)
					{
						continue;
					}
					if (!Workbook.ReadObjects)
					{
						continue;
					}
					this.GetShapes().ReadTextObject(reader);
					continue;
				case 27:
					if (reader.RecordType() != RecordWriterMode.HorizontalPageBreaks)
					{
						continue;
					}
					PrintSetup.Read(reader);
					continue;
				case 60:
					if (reader.RecordType() != RecordWriterMode.Continue)
					{
						continue;
					}
					// A Continue record after MsoDrawing, Obj, Txo or Eof carries more drawing
					// data, and one after Pls carries more printer data. After any other record it
					// is ignored.
					if (previousType == RecordWriterMode.MsoDrawing || previousType == RecordWriterMode.Obj || previousType == RecordWriterMode.Txo || previousType == RecordWriterMode.Eof)
					{
						if (!Workbook.ReadObjects)
						{
							continue;
						}
						DrawingContainer.ShapeImpl.ShapeCollection.ShapeFactory.ReadDrawing(this.GetShapes(), reader.GetPayload());
						continue;
					}
					if (previousType != RecordWriterMode.Pls)
					{
						continue;
					}
					this.GetPageSetup().AppendPrinterData(reader);
					continue;
				case 160:
					if (reader.RecordType() != RecordWriterMode.Scl)
					{
						continue;
					}
					int zoomNumerator = reader.ReadUInt16();
					int zoomDenominator = reader.ReadUInt16();
					if (zoomDenominator == 0)
					{
						reader.ThrowCorrupt();
					}
					// The zoom is numerator*100/denominator in integer arithmetic; for example, 3
					// and 4 give 75. A zero denominator is reported as corrupt.
					CellGrid.ZoomPercent = (ushort)(zoomNumerator * 100 / zoomDenominator);
					continue;
				case 18:
					// The Protect flag is stored in HasAutoFilter, and the Password value in the
					// next case is stored in ScaleFactor.
					if (reader.RecordType() != RecordWriterMode.Protect)
					{
						continue;
					}
					HasAutoFilter = reader.ReadBoolean();
					continue;
				case 19:
					if (reader.RecordType() != RecordWriterMode.Password)
					{
						continue;
					}
					ScaleFactor = reader.ReadUInt16();
					continue;
				case 28:
					if (reader.RecordType() != RecordWriterMode.Note)
					{
						continue;
					}
					if (!Workbook.ReadObjects)
					{
						continue;
					}
					this.GetShapes().ReadNote(reader);
					continue;
				case 178:
					if (reader.RecordType() != RecordWriterMode.DataValidations)
					{
						continue;
					}
					Hyperlinks.ReadHeader(reader);
					continue;
				case 176:
					if (reader.RecordType() != RecordWriterMode.CondFmt)
					{
						continue;
					}
					Comments.Read(reader);
					continue;
				case 26:
					if (reader.RecordType() != RecordWriterMode.VerticalPageBreaks)
					{
						continue;
					}
					PrintHeaderFooter.Read(reader);
					continue;
				case 229:
					if (reader.RecordType() != RecordWriterMode.MergeCells)
					{
						continue;
					}
					// Merge records add to the areas already read. The array is reallocated to the
					// new total, old entries are copied, and each new range is validated before it
					// is appended. OnMergeAreasChanged runs once per record.
					int mergeTotal = MergeAreaCount + reader.ReadUInt16();
					if (MergeAreaCount == 0)
					{
						MergeAreas = new Range2[mergeTotal];
					}
					else
					{
						Range2[] grownMergeAreas = new Range2[mergeTotal];
						ArrayCopy.Copy(MergeAreas, grownMergeAreas, MergeAreaCount);
						MergeAreas = grownMergeAreas;
					}
					for (; MergeAreaCount < mergeTotal; ++MergeAreaCount)
					{
						int mergeFirstRow = reader.ReadUInt16();
						int mergeLastRow = reader.ReadUInt16();
						int mergeFirstColumn = reader.ReadUInt16();
						int mergeLastColumn = reader.ReadUInt16();
						if (!RangeUtil.IsValidRange(mergeFirstRow, mergeFirstColumn, mergeLastRow, mergeLastColumn))
						{
							reader.ThrowCorrupt();
						}
						MergeAreas[MergeAreaCount].SetBounds(mergeFirstRow, mergeFirstColumn, mergeLastRow, mergeLastColumn);
					}
					OnMergeAreasChanged();
					continue;
				case 153:
					if (reader.RecordType() != RecordWriterMode.StandardWidth)
					{
						continue;
					}
					ushort standardWidth = reader.ReadUInt16();
					// A nonzero standard width becomes the default width. A zero width instead
					// sets bit 8 in the default column flags.
					if (standardWidth != 0)
					{
						ProtectionOptions.SetDefault(standardWidth);
						HasProtectionRecord = true;
						continue;
					}
					ref FlagArray columnFlagDefaults = ref flags;
					columnFlagDefaults.SetDefault(columnFlagDefaults.GetDefault() | 8);
					continue;
				case 65:
					if (reader.RecordType() != RecordWriterMode.Pane)
					{
						continue;
					}
					// The split positions come first, then the top-left row and a one-byte column,
					// one skipped byte, and an active pane that must be valid.
					CellGrid.Split.XSplit = reader.ReadUInt16();
					CellGrid.Split.YSplit = reader.ReadUInt16();
					CellGrid.Split.SetTopLeftRow(reader.ReadUInt16());
					CellGrid.Split.SetTopLeftColumn(reader.ReadByte());
					reader.Skip(1);
					RangeCache.ChartFlagKind activePane = (RangeCache.ChartFlagKind)reader.ReadUInt16();
					if (!RangeCache.IsValidPane(activePane))
					{
						reader.ThrowCorrupt();
					}
					CellGrid.SetActivePane(activePane);
					continue;
				case 184:
					if (reader.RecordType() != RecordWriterMode.Hyperlink)
					{
						continue;
					}
					// Remembered so that the next HyperlinkTooltip record is read only after a
					// Hyperlink record that PivotTables.Read accepted.
					hyperlinkAdded = PivotTables.Read(reader);
					continue;
				case 170:
					if (reader.RecordType() != RecordWriterMode.GroupStart)
					{
						continue;
					}
					// Every record between GroupStart and GroupEnd is skipped unread.
					do
					{
						reader.ReadRecord();
					} while (reader.RecordType() != RecordWriterMode.GroupEnd);
					continue;
				case 155:
					if (reader.RecordType() != RecordWriterMode.FilterMode)
					{
						continue;
					}
					// FilterMode sets hasHyperlinks, and a later AutoFilterInfo record clears it
					// again if the filter database does not match.
					hasHyperlinks = true;
					continue;
				case 157:
					if (reader.RecordType() != RecordWriterMode.AutoFilterInfo)
					{
						continue;
					}
					int filterColumnCount = reader.ReadUInt16();
					Range2 filterRange;
					BondFunctions.NameReference filterName;
					// AutoFilterInfo takes effect only when the sheet has a filter database whose
					// range has exactly as many columns as the record states. Otherwise any name
					// found is released and no Extension is created.
					if (!this.TryGetFilterDatabase(out filterName, out filterRange) || filterRange.ColumnCount() != filterColumnCount)
					{
						hasHyperlinks = false;
						if (filterName != null)
						{
							filterName.Release();
						}
						continue;
					}
					Extension = new AutoFilterState(this, filterRange);
					continue;
				case 158:
					if (reader.RecordType() != RecordWriterMode.AutoFilter)
					{
						continue;
					}
					if (Extension == null)
					{
						continue;
					}
					Extension.ReadFilter(reader);
					continue;
				case 93:
					if (reader.RecordType() != RecordWriterMode.Obj)
					{
						continue;
					}
					// An Obj record whose first three words are 21, 18 and 15 sets hasAutoFilter,
					// and this check runs even when objects are not read.
					if (reader.Remaining() > 6 && reader.ReadUInt16At(0) == 21 && reader.ReadUInt16At(2) == 18 && reader.ReadUInt16At(4) == 15)
					{
						hasAutoFilter = true;
					}
					if (!Workbook.ReadObjects)
					{
						continue;
					}
					this.GetShapes().ReadObject(reader);
					continue;
				case 186:
					if (reader.RecordType() != RecordWriterMode.CodeName)
					{
						continue;
					}
					// The code name is kept as a blob in Scenarios only when the workbook reads
					// VBA.
					if (Workbook.ReadVBA)
					{
						reader.ReadBlob(ref Scenarios);
					}
					continue;
			}
		}
		// FinishReading runs before the settings object is written back to the workbook.
		this.FinishReading();
		if (settings != null)
		{
			Workbook.SetSettings(settings);
		}
		// Printer data of exactly 8224 bytes is dropped.
		if (commentSet != null && commentSet.PrinterData != null && commentSet.PrinterData.Length == 8224)
		{
			commentSet.PrinterData = null;
		}
		// When neither split is set, bit 8 of ViewFlags is cleared through mask 65527.
		if ((CellGrid.Split.XSplit | CellGrid.Split.YSplit) == 0)
		{
			CellGrid.ViewFlags &= (RangeCache.PaneFlags)65527;
		}
		// For each width run whose value differs from the default width, flags.SetBits is called
		// over that run's columns with mask 65503 and value 32.
		for (int runIndex = 0; runIndex < ProtectionOptions.RunCount(); ++runIndex)
		{
			FlagArray.FormatRun run = ProtectionOptions.Runs()[runIndex];
			if (run.Value() != ProtectionOptions.GetDefault())
			{
				flags.SetBits(run.First(), run.Last(), 65503, 32);
			}
		}
		// Cleared only when the read reaches its end.
		isDrawingUpdating = false;
	}
}
