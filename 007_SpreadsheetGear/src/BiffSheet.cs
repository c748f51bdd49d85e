/*
 * Loads one worksheet substream from a BiffWriter into this sheet, pulling records one at a time
 * until an Eof record ends the loop or a corrupt record makes the reader throw. Each record is
 * dispatched first on the low byte of its tag and then checked against the exact RecordTag, so
 * tags sharing a low byte are told apart and unknown records are skipped. Cell records write
 * values, formulas, cached results and formats into the sheet's cell storage. Layout, view, print,
 * filter and drawing records go to the sheet's own state objects. Calculation records go to a
 * settings object that is shared through FormulaContext. A final pass after the loop finishes the
 * cells, closes the settings and tidies derived flags, and isLoading stays true for the whole
 * read.
 */
using System.Collections.Generic;
using RecordTag = BiffWriter.RecordTag;

internal partial class BiffSheet : CellRef, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, ISheetLayout, SpreadsheetGear.ITab, IBaseHashable<BiffSheet>
{
	/// <summary>
	/// Reads records until Eof. Formula records may pull the Array, Table or SharedFormula record
	/// that follows, and String records attach text to the formula cell read just before them, so
	/// the record order in the stream matters.
	/// </summary>
	internal void ReadWorksheetRecords(BiffWriter reader)
	{
		// Stays true for the whole read and is cleared only at the very end, so a throw from
		// ThrowCorrupt leaves the flag set.
		isLoading = true;
		// Resets the per-column format state to the workbook's default format and default column
		// width over columns up to 16383, before any ColInfo record narrows it.
		filterState.Initialize(WorkbookContext2.DefaultXfIndex(), WorkbookContext2.DefaultColumnWidth(), 16383);
		this.PageSetupData().Reset();
		// Settings is a new object when FormulaContext is capturing, the current settings when no
		// settings are pending, and otherwise null. When it is null, calculation records are still
		// consumed but their values are dropped.
		CalcEngine.CellStyleInfo settings = null;
		if (FormulaContext.IsCapturingSettings())
		{
			FormulaContext.BeginSettings(settings = new CalcEngine.CellStyleInfo());
		}
		else if (FormulaContext.PendingSettingsCount() == 0)
		{
			settings = FormulaContext.CurrentSettings();
		}
		// Becomes true only when the most recent Hyperlink record returned true from
		// hyperlinks.Read. Tooltip records are applied only while it is true.
		bool hasHyperlink = false;
		WorkbookContext2.DefaultXfIndex();
		FormulaDecoder decoder = this.Decoder();
		// The decoder is started only when the reader reports it is at the start of a sheet.
		if (((IFormulaReader)reader).IsSheetStart)
		{
			decoder.Begin(reader);
		}
		// One sink is reused for every formula's cached result. A following String record fills in
		// its text for the same cell.
		BondFunctions.ResultSink cachedResult = new BondFunctions.ResultSink(false);
		((IFormulaReader)reader).SetSheet(this);
		// Tracks the last tag that was not Continue, so a Continue record can be routed by the
		// record it extends.
		RecordTag previousTag = reader.Tag();
		// Created lazily by MsoDrawingSelection and handed to the view at Eof. It stays null when
		// no selected shape was found.
		List<DrawingContainer.ShapeImpl> selectedShapes = null;
		// First column not yet covered by a ColInfo record. Gaps before the next ColInfo get the
		// default format.
		int nextColumn = 0;
		bool reading = true;
		while (reading)
		{
			// This is checked before ReadNext, so previousTag holds the record just handled,
			// including a record that a handler read ahead with its own ReadNext.
			if (reader.Tag() != RecordTag.Continue)
			{
				previousTag = reader.Tag();
			}
			reader.ReadNext();
			switch ((int)reader.Tag() & 255)
			{
			case 0:
			{
				if (reader.Tag() == RecordTag.HyperlinkTooltip)
				{
					if (!hasHyperlink)
					{
						continue;
					}
					hyperlinks.ReadTooltip(reader);
					continue;
				}
				if (reader.Tag() != RecordTag.Dimensions)
				{
					continue;
				}
				// Only the 32-bit last-row field at offset 4 and the 16-bit field at offset 10 are
				// kept. The value at offset 8 is read and discarded.
				int lastRow = reader.ReadInt32At(4);
				reader.ReadInt16At(8);
				int lastColumn = reader.ReadInt16At(10);
				dimensionRows = lastRow;
				dimensionColumns = lastColumn;
				continue;
			}
			case 1:
			{
				if (reader.Tag() != RecordTag.Blank)
				{
					continue;
				}
				reader.Require(6);
				reader.ReadCellAddress(0);
				continue;
			}
			case 3:
			{
				if (reader.Tag() != RecordTag.Number)
				{
					continue;
				}
				reader.Require(14);
				reader.ReadCellAddress(0);
				// A double that fails to decode is stored as a #NUM! error instead of a number.
				if (reader.TryReadDoubleAt(6))
				{
					base.SetNumberCell(reader.CellRow(), reader.CellColumn(), reader.NumberValue, false);
					continue;
				}
				base.SetErrorCell(reader.CellRow(), reader.CellColumn(), SpreadsheetGear.ValueError.Num);
				continue;
			}
			case 4:
			{
				if (reader.Tag() != RecordTag.Label)
				{
					continue;
				}
				reader.Require(8);
				reader.ReadCellAddress(0);
				reader.Skip(6);
				// The string lands in the reader's shared TextBuffer and is interned, so the cell
				// stores an index into the workbook's shared string table rather than the text.
				reader.ReadString(ref reader.TextBuffer);
				this.SetSharedString(reader.CellRow(), reader.CellColumn(), WorkbookContext2.SharedStrings().Intern(ref reader.TextBuffer));
				// When Length() reports 2 after the string, one more 16-bit value is consumed and
				// discarded.
				if (reader.Length() != 2)
				{
					continue;
				}
				reader.ReadUInt16();
				continue;
			}
			case 5:
			{
				if (reader.Tag() != RecordTag.BoolErr)
				{
					continue;
				}
				reader.Require(8);
				reader.ReadCellAddress(0);
				byte value = reader.ReadByteAt(6);
				// Byte 7 selects the kind. When it is zero, byte 6 is a boolean (any nonzero value
				// is true). Otherwise byte 6 is an error code converted by ToErrorValue.
				if (reader.ReadByteAt(7) == 0)
				{
					this.SetBooleanCell(reader.CellRow(), reader.CellColumn(), value != 0);
					continue;
				}
				base.SetErrorCell(reader.CellRow(), reader.CellColumn(), ToErrorValue((SegmentOffset)value));
				continue;
			}
			case 6:
			{
				if (reader.Tag() != RecordTag.Formula && reader.Tag() != RecordTag.FormulaBiff4)
				{
					continue;
				}
				reader.Require(22);
				reader.ReadCellAddress(0);
				// Bytes 12 and 13 both being 255 marks a non-numeric cached result, whose type
				// sits in byte 6. Any other pattern means the 8 bytes at offset 6 are a double.
				if (reader.PeekByte(12) != 255 || reader.PeekByte(13) != 255)
				{
					cachedResult.ReadNumber(reader, 6);
				}
				else
				{
					switch (reader.PeekByte(6))
					{
					case 0:
					case 3:
						// Types 0 and 3 both clear the sink. For type 0 the following String
						// record supplies the text.
						cachedResult.SetEmpty();
						break;
					case 1:
						cachedResult.SetBoolean(reader.PeekByte(8) != 0);
						break;
					case 2:
						cachedResult.SetError(ToErrorValue((SegmentOffset)reader.PeekByte(8)));
						break;
					default:
						reader.ThrowCorrupt();
						break;
					}
				}
				reader.ReadUInt16At(14);
				// The token length sits at offset 20 and the tokens start at offset 22.
				int formulaLength = reader.ReadUInt16At(20);
				reader.SkipTo(22);
				// Any formula other than a 5-byte one whose first token byte is 1 or 2 is parsed
				// directly as an ordinary cell formula.
				if (formulaLength != 5 || reader.PeekByte(0) != 1 && reader.PeekByte(0) != 2)
				{
					this.SetCellFormula(reader.CellRow(), reader.CellColumn(), decoder.ParseCellFormula(formulaLength, reader, false, reader.ReadUInt32(), true, false));
				}
				else
				{
					reader.Require(5);
					// The 5-byte form points at an owner cell, with its row at offset 1 and its
					// column at offset 3.
					int ownerRow = reader.ReadUInt16At(1);
					int ownerColumn = reader.ReadUInt16At(3);
					// When the owner is another cell, the formula is taken from SharedFormulaAt
					// for that cell, which depends on the owner's record having been read earlier.
					if (ownerRow != reader.CellRow() || ownerColumn != reader.CellColumn())
					{
						this.SetCellFormula(reader.CellRow(), reader.CellColumn(), this.SharedFormulaAt(ownerRow, ownerColumn));
					}
					else
					{
						// When the owner is this cell, the definition must be in the very next
						// record, which must be Array, Table or SharedFormula. Anything else is
						// corrupt.
						reader.ReadNext();
						bool isArray = reader.Tag() == RecordTag.Array;
						bool isTable = reader.Tag() == RecordTag.Table;
						if (!isArray && !isTable && reader.Tag() != RecordTag.SharedFormula)
						{
							reader.ThrowCorrupt();
						}
						CellRange range = default(CellRange);
						if (!isTable)
						{
							// Array and shared records open with a 6-byte range: two 16-bit rows,
							// then two one-byte columns.
							reader.Require(6);
							range.SetFirstRow(reader.ReadUInt16At(0));
							range.SetLastRow(reader.ReadUInt16At(2));
							range.SetFirstColumn(reader.ReadByteAt(4));
							range.SetLastColumn(reader.ReadByteAt(5));
							reader.SkipTo(6);
						}
						if (!range.IsValid())
						{
							reader.ThrowCorrupt();
						}
						// Array records carry 6 more bytes before the token length, and shared
						// records carry 2. Table records carry neither.
						if (isArray)
						{
							reader.Require(6);
							reader.ReadUInt16At(0);
							reader.SkipTo(6);
						}
						else if (!isTable)
						{
							reader.Skip(2);
						}
						if (isTable)
						{
							// A table record holds its own range in its first 6 bytes, followed by
							// options at offset 6 and the two input cells at offsets 8 to 15.
							reader.Require(16);
							int tableFirstRow = reader.ReadUInt16At(0);
							int tableLastRow = reader.ReadUInt16At(2);
							int tableFirstColumn = reader.ReadByteAt(4);
							int tableLastColumn = reader.ReadByteAt(5);
							range.Set(tableFirstRow, tableFirstColumn, tableLastRow, tableLastColumn);
							// The origin is set to -1,-1 for the table range.
							range.Origin.Set(-1, -1);
							if (!RangeUtil.IsValidRange(tableFirstRow, tableFirstColumn, tableLastRow, tableLastColumn))
							{
								reader.ThrowCorrupt();
							}
							int tableOptions = reader.ReadUInt16At(6);
							// Bits 4 and 8 of the options set alwaysCalculate when either one is
							// set. isRowInput is false only when bit 4 is set without bit 8. Bits
							// 16 and 32 are the two deleted flags.
							bool alwaysCalculate = (tableOptions & 12) != 0;
							bool isRowInput = !((tableOptions & 12) == 4);
							bool rowInputDeleted = (tableOptions & 16) != 0;
							bool columnInputDeleted = (tableOptions & 32) != 0;
							int rowInputRow = reader.ReadUInt16At(8);
							int rowInputColumn = reader.ReadUInt16At(10);
							int columnInputRow = reader.ReadUInt16At(12);
							int columnInputColumn = reader.ReadUInt16At(14);
							ShapeKey rowInput;
							ShapeKey columnInput;
							// An input column of 65535 means there is no input cell. The key stays
							// default and that input is marked deleted, even if its option bit was
							// clear.
							if (rowInputColumn != 65535)
							{
								rowInput = new ShapeKey(rowInputRow, rowInputColumn);
							}
							else
							{
								rowInput = default(ShapeKey);
								rowInputDeleted = true;
							}
							if (columnInputColumn != 65535)
							{
								columnInput = new ShapeKey(columnInputRow, columnInputColumn);
							}
							else
							{
								columnInput = default(ShapeKey);
								columnInputDeleted = true;
							}
							this.SetCellFormula(reader.CellRow(), reader.CellColumn(), decoder.CreateDataTable(this, reader.CellRow(), reader.CellColumn(), tableFirstRow, tableFirstColumn, tableLastRow, tableLastColumn, rowInput, columnInput, alwaysCalculate, isRowInput, rowInputDeleted, columnInputDeleted));
						}
						else
						{
							// For array and shared records the token length is re-read here,
							// replacing the length taken from the Formula record.
							formulaLength = reader.ReadUInt16();
						}
						if (!isTable)
						{
							BondFunctions.ArgumentDescriptor formula;
							if (isArray)
							{
								formula = decoder.ParseArrayFormula(formulaLength, reader, range);
							}
							else
							{
								formula = decoder.ParseCellFormula(formulaLength, reader, false, reader.ReadUInt32(), true, false);
							}
							this.SetCellFormula(reader.CellRow(), reader.CellColumn(), formula);
						}
					}
				}
				// The cached result is stored last, after whichever formula form was set, so it
				// attaches to the formula cell itself.
				this.SetCachedValue(reader.CellRow(), reader.CellColumn(), cachedResult);
				continue;
			}
			case 7:
			{
				if (reader.Tag() != RecordTag.String)
				{
					continue;
				}
				// The text goes into the reused sink and is stored on the cell the reader last
				// addressed, which is the formula cell read just before.
				reader.ReadString(ref cachedResult.Text);
				cachedResult.CommitText();
				this.SetCachedValue(reader.CellRow(), reader.CellColumn(), cachedResult);
				continue;
			}
			case 8:
			{
				if (reader.Tag() != RecordTag.Row)
				{
					continue;
				}
				// Only the row index at offset 0 and the last column at offset 4 are validated. An
				// out-of-range value is treated as corrupt.
				reader.Require(16);
				int row = reader.ReadUInt16At(0);
				int lastColumn = reader.ReadUInt16At(4);
				if (!RangeUtil.IsValidRow(row) || !RangeUtil.IsValidColumn(lastColumn))
				{
					reader.ThrowCorrupt();
				}
				// The top bit of the height word is masked off, so only 15 bits of height are
				// kept.
				int height = reader.ReadUInt16At(6) & 32767;
				int options = reader.ReadUInt16At(12);
				int xfBits = reader.ReadUInt16At(14);
				// The low three option bits are copied straight into the row state, and the higher
				// option bits map to individual flags.
				CellAlignment rowState = (CellAlignment)(options & 7);
				if ((options & 16) != 0)
				{
					rowState |= CellAlignment.Collapsed;
				}
				if ((options & 32) != 0)
				{
					rowState |= CellAlignment.Hidden;
				}
				if ((options & 64) != 0)
				{
					rowState |= CellAlignment.CustomHeight;
				}
				if ((xfBits & 4096) != 0)
				{
					rowState |= CellAlignment.ThickTop;
				}
				if ((xfBits & 8192) != 0)
				{
					rowState |= CellAlignment.ThickBottom;
				}
				// A zero height becomes the sheet's default row height, and the row is marked
				// hidden.
				if (height == 0)
				{
					height = rowFlags.Default();
					rowState |= CellAlignment.Hidden;
				}
				cellFlags.Set(row, (int)rowState);
				rowFlags.Set(row, height);
				// The row's format is applied only when option bit 128 is set. The format index is
				// the low 12 bits of the word at offset 14.
				if ((options & 128) == 0)
				{
					continue;
				}
				int xf = xfBits & 4095;
				cellFormats.Set(row, reader.Workbook.Styles.Resolve(xf));
				continue;
			}
			case 9:
			{
				if (reader.Tag() != RecordTag.Bof)
				{
					continue;
				}
				// A Bof version word other than 1536 is corrupt.
				if (reader.ReadUInt16() != 1536)
				{
					reader.ThrowCorrupt();
				}
				IFormulaReader.RecordFlag substream = (IFormulaReader.RecordFlag)reader.ReadUInt16();
				// Only an embedded chart substream may appear inside a worksheet. Any other Bof
				// throws.
				if (substream == IFormulaReader.RecordFlag.Chart)
				{
					// When objects are read, the shape collection may take over the chart
					// substream. Otherwise the nested records are skipped up to their Eof.
					if (FormulaContext.ReadObjects && this.Shapes().TryHandleEvent(reader))
					{
						continue;
					}
					RecordTag nestedTag;
					do
					{
						reader.ReadNext();
						nestedTag = reader.Tag();
					}
					while (nestedTag != RecordTag.Eof && nestedTag != RecordTag.Bof);
					// A second Bof inside the skipped chart is treated as corrupt.
					if (nestedTag == RecordTag.Bof)
					{
						reader.ThrowCorrupt();
					}
					continue;
				}
				reader.ThrowCorrupt();
				reading = false;
				break;
			}
			case 10:
			{
				if (reader.Tag() != RecordTag.Eof)
				{
					continue;
				}
				// The list is null when no MsoDrawingSelection matched any shape.
				sheetMetrics.SetSelectedShapes(selectedShapes);
				this.CompleteShapes();
				reading = false;
				break;
			}
			case 12:
			{
				if (reader.Tag() != RecordTag.CalcCount)
				{
					continue;
				}
				ushort iterationCount = reader.ReadUInt16();
				// The count is consumed even when settings is null, so the reader position stays
				// the same either way.
				if (settings == null)
				{
					continue;
				}
				settings.SetMaxIterations(iterationCount);
				continue;
			}
			case 13:
			{
				if (reader.Tag() != RecordTag.CalcMode)
				{
					continue;
				}
				SpreadsheetGear.Calculation calculation = (SpreadsheetGear.Calculation)(short)reader.ReadUInt16();
				// The value is validated before the null check, so a bad calculation mode throws
				// even when the settings would be discarded.
				if (!RangeUtil.IsValid(calculation))
				{
					reader.ThrowCorrupt();
				}
				if (settings == null)
				{
					continue;
				}
				settings.Calculation = calculation;
				// FormulaContext is told the calculation mode changed only when settings exist.
				FormulaContext.MarkCalculationChanged();
				continue;
			}
			case 15:
			{
				if (reader.Tag() != RecordTag.RefMode)
				{
					continue;
				}
				SpreadsheetGear.ReferenceStyle referenceStyle = (SpreadsheetGear.ReferenceStyle)reader.ReadInt16();
				if (!RangeUtil.IsValid(referenceStyle))
				{
					reader.ThrowCorrupt();
				}
				if (settings == null)
				{
					continue;
				}
				settings.ReferenceStyle = referenceStyle;
				continue;
			}
			case 16:
			{
				if (reader.Tag() != RecordTag.Delta)
				{
					continue;
				}
				// Unlike the other calculation records, the double is not read at all when
				// settings is null.
				if (settings == null)
				{
					continue;
				}
				if (!reader.TryReadDouble())
				{
					continue;
				}
				// The value is written to FormulaContext.MaxChange rather than to the settings
				// object.
				FormulaContext.MaxChange = reader.NumberValue;
				continue;
			}
			case 17:
			{
				if (reader.Tag() != RecordTag.Iteration)
				{
					continue;
				}
				bool iteration = reader.ReadBool();
				if (settings == null)
				{
					continue;
				}
				settings.Iteration = iteration;
				continue;
			}
			case 18:
			{
				if (reader.Tag() != RecordTag.Protect)
				{
					continue;
				}
				// The record's boolean is stored in hasAutoFilter.
				hasAutoFilter = reader.ReadBool();
				continue;
			}
			case 19:
			{
				if (reader.Tag() != RecordTag.Password)
				{
					continue;
				}
				// The 16-bit value is stored in zoomScale.
				zoomScale = reader.ReadUInt16();
				continue;
			}
			case 20:
			{
				if (reader.Tag() != RecordTag.Header)
				{
					continue;
				}
				this.PageSetupData().ReadHeader(reader);
				continue;
			}
			case 21:
			{
				if (reader.Tag() != RecordTag.Footer)
				{
					continue;
				}
				this.PageSetupData().ReadFooter(reader);
				continue;
			}
			case 26:
			{
				if (reader.Tag() != RecordTag.VerticalPageBreaks)
				{
					continue;
				}
				// The record is handed to conditionalFormats.Read.
				conditionalFormats.Read(reader);
				continue;
			}
			case 27:
			{
				if (reader.Tag() != RecordTag.HorizontalPageBreaks)
				{
					continue;
				}
				pageBreaks.Read(reader);
				continue;
			}
			case 28:
			{
				if (reader.Tag() != RecordTag.Note)
				{
					continue;
				}
				// Notes are forwarded to the shape collection only when objects are being read.
				if (!FormulaContext.ReadObjects)
				{
					continue;
				}
				this.Shapes().ForwardEvent(reader);
				continue;
			}
			case 29:
			{
				if (reader.Tag() != RecordTag.Selection)
				{
					continue;
				}
				BoundsState view = sheetMetrics;
				BoundsState.ViewFlags pane = (BoundsState.ViewFlags)reader.ReadByte();
				int activeRow = reader.ReadUInt16();
				int activeColumn = reader.ReadUInt16();
				ushort activeIndex = reader.ReadUInt16();
				ushort rangeCount = reader.ReadUInt16();
				// The pane must be valid, the active cell in range, and the active index below the
				// range count, or the record is corrupt.
				if (!BoundsState.IsValidPane(pane) || !RangeUtil.IsValidCell(activeRow, activeColumn) || activeIndex >= rangeCount)
				{
					reader.ThrowCorrupt();
				}
				int firstRow = reader.ReadUInt16();
				int lastRow = reader.ReadUInt16();
				int firstColumn = reader.ReadByte();
				int lastColumn = reader.ReadByte();
				RangeTarget activeCell;
				RangeTarget selection;
				// A single one-cell range becomes both the selection and the active cell.
				if (rangeCount == 1 && firstRow == lastRow && firstColumn == lastColumn)
				{
					selection = activeCell = new RangeTarget(this, firstRow, firstColumn);
				}
				else
				{
					CellRange[] ranges = new CellRange[rangeCount];
					int index = 0;
					while (true)
					{
						// Whole-column and whole-row ranges from the smaller grid are widened.
						// Rows 0 to 16383 or 0 to 65535 become rows 0 to 1048575, and columns 0 to
						// 255 become columns 0 to 16383.
						if (firstRow == 0)
						{
							if (lastRow == 16383 || lastRow == 65535)
							{
								lastRow = 1048575;
							}
						}
						if (firstColumn == 0 && lastColumn == 255)
						{
							lastColumn = 16383;
						}
						if (!RangeUtil.IsValidRange(firstRow, firstColumn, lastRow, lastColumn))
						{
							reader.ThrowCorrupt();
						}
						// Each range uses 6 bytes: two 16-bit rows, then two one-byte columns. The
						// next range is read only while more are expected.
						ranges[index].Set(firstRow, firstColumn, lastRow, lastColumn);
						if (++index == rangeCount)
						{
							break;
						}
						firstRow = reader.ReadUInt16();
						lastRow = reader.ReadUInt16();
						firstColumn = reader.ReadByte();
						lastColumn = reader.ReadByte();
					}
					selection = rangeCount == 1 ? new RangeTarget(this, ranges[0]) : new RangeTarget.MultiRangeTarget(this, ranges);
					// An active cell outside the selection is moved to the first cell of the first
					// area.
					if (!selection.Contains(activeRow, activeColumn))
					{
						activeRow = selection.Areas[0].Row;
						activeColumn = selection.Areas[0].Column;
					}
					activeCell = new RangeTarget(this, activeRow, activeColumn);
				}
				view.Pane(pane).SetSelection(activeCell, activeIndex, selection, false);
				continue;
			}
			case 33:
			{
				if (reader.Tag() != RecordTag.Array)
				{
					continue;
				}
				// An Array record reaching the main loop is corrupt, because valid ones are
				// consumed by the Formula case.
				reader.ThrowCorrupt();
				continue;
			}
			case 37:
			{
				if (reader.Tag() != RecordTag.DefaultRowHeight)
				{
					continue;
				}
				ushort options = reader.ReadUInt16();
				int height = reader.ReadUInt16();
				CellAlignment defaultState = 0;
				// The option bits map to flags in a different order than in Row records: bit 1 is
				// custom height, bit 2 hidden, bit 4 thick top, bit 8 thick bottom.
				if ((options & 1) != 0)
				{
					defaultState = CellAlignment.CustomHeight;
				}
				if ((options & 2) != 0)
				{
					defaultState |= CellAlignment.Hidden;
				}
				if ((options & 4) != 0)
				{
					defaultState |= CellAlignment.ThickTop;
				}
				if ((options & 8) != 0)
				{
					defaultState |= CellAlignment.ThickBottom;
				}
				// A zero default height becomes 255 and marks default rows as hidden.
				if (height == 0)
				{
					height = 255;
					defaultState |= CellAlignment.Hidden;
				}
				cellFlags.SetDefault((int)defaultState);
				rowFlags.SetDefault(height);
				continue;
			}
			case 38:
			{
				if (reader.Tag() != RecordTag.LeftMargin)
				{
					continue;
				}
				((IFormulaReader)reader).ReadDouble(ref this.PageSetupData().LeftMargin);
				continue;
			}
			case 39:
			{
				if (reader.Tag() != RecordTag.RightMargin)
				{
					continue;
				}
				((IFormulaReader)reader).ReadDouble(ref this.PageSetupData().RightMargin);
				continue;
			}
			case 40:
			{
				if (reader.Tag() != RecordTag.TopMargin)
				{
					continue;
				}
				((IFormulaReader)reader).ReadDouble(ref this.PageSetupData().TopMargin);
				continue;
			}
			case 41:
			{
				if (reader.Tag() != RecordTag.BottomMargin)
				{
					continue;
				}
				((IFormulaReader)reader).ReadDouble(ref this.PageSetupData().BottomMargin);
				continue;
			}
			case 42:
			{
				if (reader.Tag() != RecordTag.PrintHeaders)
				{
					continue;
				}
				this.PageSetupData().PrintHeadings = reader.ReadBool();
				continue;
			}
			case 43:
			{
				if (reader.Tag() != RecordTag.PrintGridlines)
				{
					continue;
				}
				this.PageSetupData().PrintGridlines = reader.ReadBool();
				continue;
			}
			case 60:
			{
				if (reader.Tag() != RecordTag.Continue)
				{
					continue;
				}
				// A Continue after drawing, object, text object or Eof records extends the drawing
				// data. A Continue after printer settings extends those. Any other Continue is
				// ignored.
				if (previousTag == RecordTag.MsoDrawing || previousTag == RecordTag.Obj || previousTag == RecordTag.Txo || previousTag == RecordTag.Eof)
				{
					if (!FormulaContext.ReadObjects)
					{
						continue;
					}
					DrawingContainer.ShapeImpl.ShapeCollection.DrawingData.Append(this.Shapes(), reader.Payload());
					continue;
				}
				if (previousTag != RecordTag.PrinterSettings)
				{
					continue;
				}
				this.PageSetupData().ReadPrinterSettingsContinue(reader);
				continue;
			}
			case 62:
			{
				if (reader.Tag() != RecordTag.Window2)
				{
					continue;
				}
				BoundsState window = sheetMetrics;
				BoundsState.SheetFlags flags = (BoundsState.SheetFlags)reader.ReadUInt16();
				// The Selected and Paged bits are removed from the stored flags.
				window.Flags = flags & ~(BoundsState.SheetFlags.Selected | BoundsState.SheetFlags.Paged);
				window.SetTopRow(reader.ReadUInt16());
				window.SetLeftColumn(reader.ReadUInt16());
				window.SetGridColor(reader.ReadInt16());
				// Two bytes between the grid color and the zoom values are skipped.
				reader.Skip(2);
				window.PageBreakZoom = reader.ReadUInt16();
				window.NormalZoom = reader.ReadUInt16();
				continue;
			}
			case 65:
			{
				if (reader.Tag() != RecordTag.Pane)
				{
					continue;
				}
				sheetMetrics.Pane.SplitX = reader.ReadUInt16();
				sheetMetrics.Pane.SplitY = reader.ReadUInt16();
				sheetMetrics.Pane.SetTopRow(reader.ReadUInt16());
				// The left column is a single byte, followed by one byte that is skipped.
				sheetMetrics.Pane.SetLeftColumn(reader.ReadByte());
				reader.Skip(1);
				BoundsState.ViewFlags activePane = (BoundsState.ViewFlags)reader.ReadUInt16();
				if (!BoundsState.IsValidPane(activePane))
				{
					reader.ThrowCorrupt();
				}
				sheetMetrics.SetActivePane(activePane);
				continue;
			}
			case 77:
			{
				if (reader.Tag() != RecordTag.PrinterSettings)
				{
					continue;
				}
				this.PageSetupData().ReadPrinterSettings(reader);
				continue;
			}
			case 85:
			{
				if (reader.Tag() != RecordTag.DefColWidth)
				{
					continue;
				}
				int defaultWidth = reader.ReadUInt16();
				// The width is scaled to the stored units. For example, a value of 8 becomes 8 *
				// 256 + 365 = 2413.
				sheetIndex.SetDefault(defaultWidth * 256 + 365);
				needsSelection = true;
				continue;
			}
			case 93:
			{
				if (reader.Tag() != RecordTag.Obj)
				{
					continue;
				}
				// A record longer than 6 bytes whose first three 16-bit words are 21, 18 and 15
				// sets hasSpecialObject, whether or not objects are read.
				if (reader.Length() > 6 && reader.ReadUInt16At(0) == 21 && reader.ReadUInt16At(2) == 18 && reader.ReadUInt16At(4) == 15)
				{
					hasSpecialObject = true;
				}
				if (!FormulaContext.ReadObjects)
				{
					// Other object data is handed to the shape collection only when objects are
					// being read.
					continue;
				}
				this.Shapes().HandleNewObject(reader);
				continue;
			}
			case 95:
			{
				if (reader.Tag() != RecordTag.SaveRecalc)
				{
					continue;
				}
				bool recalculateBeforeSave = reader.ReadBool();
				if (settings == null)
				{
					continue;
				}
				settings.RecalculateBeforeSave = recalculateBeforeSave;
				continue;
			}
			case 98:
			{
				if (reader.Tag() != RecordTag.SheetExtension)
				{
					continue;
				}
				this.ReadSheetExtension(reader);
				continue;
			}
			case 125:
			{
				if (reader.Tag() != RecordTag.ColInfo)
				{
					continue;
				}
				reader.Require(10);
				int firstColumn = reader.ReadUInt16At(0);
				int lastColumn = reader.ReadUInt16At(2);
				int width = reader.ReadUInt16At(4);
				// The cursor is moved to offset 6 before the ReadXfIndex calls below. The options
				// word is read from offset 8.
				reader.MoveTo(6);
				int options = reader.ReadUInt16At(8);
				// Columns skipped since the previous ColInfo get the default format. For example,
				// nextColumn 2 and firstColumn 5 fill columns 2 to 4.
				if (firstColumn > nextColumn)
				{
					filterState.SetRange(nextColumn, firstColumn - 1, filterState.Default());
				}
				// A last column of 256 sets the sheet's default column format and extends the
				// range to 16383.
				if (lastColumn == 256)
				{
					filterState.SetDefault(reader.ReadXfIndex());
					lastColumn = 16383;
				}
				if (!RangeUtil.IsValidColumnRange(firstColumn, lastColumn))
				{
					reader.ThrowCorrupt();
				}
				// Bits 8 to 10 of the options go straight into the column state, and the low bits
				// and bit 4096 map to individual flags.
				BorderFlags columnState = (BorderFlags)(options >> 8 & 7);
				if ((options & 1) != 0)
				{
					columnState |= BorderFlags.Hidden;
				}
				if ((options & 2) != 0)
				{
					columnState |= BorderFlags.CustomWidth;
				}
				if ((options & 4) != 0)
				{
					columnState |= BorderFlags.BestFit;
				}
				if ((options & 8) != 0)
				{
					columnState |= BorderFlags.Phonetic;
				}
				if ((options & 4096) != 0)
				{
					columnState |= BorderFlags.Collapsed;
				}
				// A last column of 255 also extends to 16383, so the range reaches the full column
				// width.
				if (lastColumn == 255)
				{
					lastColumn = 16383;
				}
				filterState.SetRange(firstColumn, lastColumn, reader.ReadXfIndex());
				// A zero width keeps the default width and hides the columns instead.
				if (width != 0)
				{
					sheetIndex.SetRange(firstColumn, lastColumn, width);
				}
				else
				{
					columnState |= BorderFlags.Hidden;
				}
				cellTable.SetRange(firstColumn, lastColumn, (int)columnState);
				// Records are expected in column order. Gap filling above uses this value only
				// when the next record starts past it.
				nextColumn = lastColumn + 1;
				continue;
			}
			case 126:
			{
				if (reader.Tag() == RecordTag.Rk)
				{
					reader.Require(10);
					reader.ReadCellAddress(0);
					// A nonzero result from DecodeRkAt is stored as #NUM!. A zero result stores
					// the decoded number.
					if (reader.DecodeRkAt(6) == 0)
					{
						base.SetNumberCell(reader.CellRow(), reader.CellColumn(), reader.NumberValue, false);
						continue;
					}
					base.SetErrorCell(reader.CellRow(), reader.CellColumn(), SpreadsheetGear.ValueError.Num);
					continue;
				}
				if (reader.Tag() != RecordTag.DropDownObjIds)
				{
					continue;
				}
				// Drop-down object IDs are kept only when an earlier AutoFilterInfo record created
				// sheetNotes.
				if (sheetNotes == null)
				{
					continue;
				}
				sheetNotes.ReadDropDownIds(reader);
				continue;
			}
			case 128:
			{
				if (reader.Tag() != RecordTag.Guts)
				{
					continue;
				}
				printOptions.ReadGutters(reader);
				continue;
			}
			case 129:
			{
				if (reader.Tag() != RecordTag.WsBool)
				{
					continue;
				}
				ushort options = reader.ReadUInt16();
				showFormulas = (options & 1) != 0;
				// Bits 1, 16384 and 32768 drive display options. Bits 32, 64, 128 and 256 drive
				// print and outline options.
				showZeros = (options & 16384) != 0;
				showOutline = (options & 32768) != 0;
				printOptions.ApplyStyles = (options & 32) != 0;
				printOptions.SummaryRowsBelow = (options & 64) != 0;
				printOptions.SummaryColumnsRight = (options & 128) != 0;
				this.PageSetupData().FitToPage = (options & 256) != 0;
				// Outline symbols are shown only when bit 1024 is set and bit 512 is clear.
				sheetMetrics.SetShowOutlineSymbols((options & 1536) == 1024);
				continue;
			}
			case 130:
			{
				if (reader.Tag() != RecordTag.GridSet)
				{
					continue;
				}
				this.PageSetupData().GridSet = reader.ReadBool();
				continue;
			}
			case 131:
			{
				if (reader.Tag() != RecordTag.HCenter)
				{
					continue;
				}
				this.PageSetupData().CenterHorizontally = reader.ReadBool();
				continue;
			}
			case 132:
			{
				if (reader.Tag() != RecordTag.VCenter)
				{
					continue;
				}
				this.PageSetupData().CenterVertically = reader.ReadBool();
				continue;
			}
			case 153:
			{
				if (reader.Tag() != RecordTag.StandardWidth)
				{
					continue;
				}
				ushort standardWidth = reader.ReadUInt16();
				// A nonzero standard width replaces the default directly, with no scaling. A zero
				// width sets bit 8 in the column table's default instead.
				if (standardWidth != 0)
				{
					sheetIndex.SetDefault(standardWidth);
					needsSelection = true;
					continue;
				}
				cellTable.SetDefault(cellTable.Default() | 8);
				continue;
			}
			case 155:
			{
				if (reader.Tag() != RecordTag.FilterMode)
				{
					continue;
				}
				filterMode = true;
				continue;
			}
			case 157:
			{
				if (reader.Tag() != RecordTag.AutoFilterInfo)
				{
					continue;
				}
				int filterColumnCount = reader.ReadUInt16();
				CellRange filterRange;
				BondFunctions.ValueHolder filterHolder;
				// The filter is accepted only when a filter range exists and its column count
				// matches the record. Otherwise filter mode is turned off and any holder that was
				// found is deleted.
				if (this.TryFindFilterRange(out filterHolder, out filterRange) && filterRange.ColumnCount() == filterColumnCount)
				{
					sheetNotes = new SharedFormula(this, filterRange);
					continue;
				}
				filterMode = false;
				if (filterHolder == null)
				{
					continue;
				}
				filterHolder.Delete();
				continue;
			}
			case 158:
			{
				if (reader.Tag() != RecordTag.AutoFilter)
				{
					continue;
				}
				// Filter records are read only while sheetNotes is set, so they depend on an
				// earlier AutoFilterInfo record.
				if (sheetNotes == null)
				{
					continue;
				}
				sheetNotes.ReadFilter(reader);
				continue;
			}
			case 160:
			{
				if (reader.Tag() != RecordTag.Scl)
				{
					continue;
				}
				int numerator = reader.ReadUInt16();
				int denominator = reader.ReadUInt16();
				// Zoom is numerator * 100 / denominator, using integer division. For example, 3
				// and 4 give 75. A zero denominator would throw.
				sheetMetrics.NormalZoom = (ushort)(numerator * 100 / denominator);
				continue;
			}
			case 161:
			{
				if (reader.Tag() != RecordTag.Setup)
				{
					continue;
				}
				this.PageSetupData().ReadSetup(reader);
				continue;
			}
			case 170:
			{
				if (reader.Tag() != RecordTag.BlockBegin)
				{
					continue;
				}
				// Every record up to the matching BlockEnd is skipped unread.
				do
				{
					reader.ReadNext();
				}
				while (reader.Tag() != RecordTag.BlockEnd);
				continue;
			}
			case 176:
			{
				if (reader.Tag() != RecordTag.CondFormat)
				{
					continue;
				}
				// The record is handed to protection.Read.
				protection.Read(reader);
				continue;
			}
			case 178:
			{
				if (reader.Tag() != RecordTag.DataValidations)
				{
					continue;
				}
				// The record is handed to outline.ReadValidations.
				outline.ReadValidations(reader);
				continue;
			}
			case 182:
			{
				if (reader.Tag() != RecordTag.Txo)
				{
					continue;
				}
				if (!FormulaContext.ReadObjects)
				{
					continue;
				}
				this.Shapes().HandleUpdate(reader);
				continue;
			}
			case 184:
			{
				if (reader.Tag() != RecordTag.Hyperlink)
				{
					continue;
				}
				// Each Hyperlink record's result replaces the flag, so tooltips follow only the
				// hyperlink just read.
				hasHyperlink = hyperlinks.Read(reader);
				continue;
			}
			case 186:
			{
				if (reader.Tag() == RecordTag.CodeName)
				{
					// The code name is stored in protectionKey only when VBA is being read.
					if (FormulaContext.ReadVBA)
					{
						reader.ReadString(ref protectionKey);
					}
				}
				continue;
			}
			case 189:
			{
				if (reader.Tag() != RecordTag.MulRk)
				{
					continue;
				}
				reader.Require(4);
				int row = reader.ReadUInt16At(0);
				int column = reader.ReadUInt16At(2);
				// Each entry takes 6 bytes: a 2-byte format and a 4-byte RK value. For example, a
				// length of 24 gives (24 - 4) / 6 = 3 entries, so lastColumn = column + 2. The
				// trailing 2 bytes are not counted.
				int lastColumn = column + (reader.Length() - 4) / 6 - 1;
				if (!RangeUtil.IsValidRow(row) || !RangeUtil.IsValidColumnRange(column, lastColumn))
				{
					reader.ThrowCorrupt();
				}
				int offset = 4;
				while (column <= lastColumn)
				{
					reader.MoveTo(offset);
					// The format is set before the value for each column.
					this.SetCellXf(row, column, reader.ReadXfIndex());
					if (reader.DecodeRkAt(offset + 2) == 0)
					{
						base.SetNumberCell(row, column, reader.NumberValue, false);
					}
					else
					{
						base.SetErrorCell(row, column, SpreadsheetGear.ValueError.Num);
					}
					column++;
					offset += 6;
				}
				continue;
			}
			case 190:
			{
				if (reader.Tag() == RecordTag.MulBlank)
				{
					reader.Require(4);
					int row = reader.ReadUInt16At(0);
					// The first column is read as one byte at offset 2.
					int column = reader.PeekByte(2);
					// Each format is 2 bytes, and the trailing last-column word is subtracted. For
					// example, a length of 12 gives (12 - 4) >> 1 = 4, minus 2, so columns column
					// to column + 2 get formats.
					int lastColumn = column + (reader.Length() - 4 >> 1) - 2;
					if (!RangeUtil.IsValidRow(row) || !RangeUtil.IsValidColumnRange(column, lastColumn))
					{
						reader.ThrowCorrupt();
					}
					int offset = 4;
					while (column <= lastColumn)
					{
						reader.MoveTo(offset);
						this.SetCellXf(row, column, reader.ReadXfIndex());
						column++;
						offset += 2;
					}
					continue;
				}
				if (reader.Tag() != RecordTag.DataValidation)
				{
					continue;
				}
				outline.ReadValidation(reader);
				continue;
			}
			case 214:
			{
				if (reader.Tag() != RecordTag.RString)
				{
					continue;
				}
				reader.Require(8);
				reader.ReadCellAddress(0);
				reader.Skip(6);
				reader.ReadString(ref reader.TextBuffer);
				// Rich text is interned together with its formatting runs. ReadRuns receives the
				// run count from the record and the count known to the state.
				EvalState state = new EvalState(ref reader.TextBuffer);
				int runCount = reader.ReadUInt16();
				EvalState.FormulaToken[] runs = reader.ReadRuns(ref runCount, state.RunCount());
				int stringIndex = WorkbookContext2.SharedStrings().Intern(ref state, runs);
				this.SetSharedString(reader.CellRow(), reader.CellColumn(), stringIndex);
				continue;
			}
			case 229:
			{
				if (reader.Tag() != RecordTag.MergeCells)
				{
					continue;
				}
				// Merged ranges build up across several MergeCells records. For example, 3 stored
				// plus 2 new gives an array of 5 with the first 3 copied.
				int total = columnInfoCount + reader.ReadUInt16();
				if (columnInfoCount == 0)
				{
					columnRanges = new CellRange[total];
				}
				else
				{
					CellRange[] grown = new CellRange[total];
					ArrayHelper.Copy(columnRanges, grown, columnInfoCount);
					columnRanges = grown;
				}
				while (columnInfoCount < total)
				{
					int firstRow = reader.ReadUInt16();
					int lastRow = reader.ReadUInt16();
					// Unlike Selection records, each merged range stores four 16-bit values,
					// columns included.
					int firstColumn = reader.ReadUInt16();
					int lastColumn = reader.ReadUInt16();
					if (!RangeUtil.IsValidRange(firstRow, firstColumn, lastRow, lastColumn))
					{
						reader.ThrowCorrupt();
					}
					columnRanges[columnInfoCount].Set(firstRow, firstColumn, lastRow, lastColumn);
					columnInfoCount++;
				}
				// Merged cells are refreshed after every MergeCells record, not once at the end.
				this.RefreshMergedCells();
				continue;
			}
			case 236:
			{
				if (reader.Tag() != RecordTag.MsoDrawing)
				{
					continue;
				}
				if (!FormulaContext.ReadObjects)
				{
					continue;
				}
				DrawingContainer.ShapeImpl.ShapeCollection.DrawingData.Append(this.Shapes(), reader.Payload());
				continue;
			}
			case 237:
			{
				if (reader.Tag() != RecordTag.MsoDrawingSelection)
				{
					continue;
				}
				if (!FormulaContext.ReadObjects)
				{
					continue;
				}
				// The 8 bytes before the shape count and the 8 after it are skipped. Then one
				// 32-bit shape ID follows for each counted shape.
				reader.Skip(8);
				int shapeCount = reader.ReadInt32();
				reader.Skip(8);
				DrawingContainer.ShapeImpl.ShapeCollection shapes = this.Shapes();
				for (int index = 0; index < shapeCount; index++)
				{
					int shapeId = reader.ReadInt32();
					DrawingContainer.ShapeImpl shape = shapes.FindShapeById(shapeId);
					// IDs with no matching shape are dropped without error.
					if (shape != null)
					{
						if (selectedShapes == null)
						{
							selectedShapes = new List<DrawingContainer.ShapeImpl>();
						}
						selectedShapes.Add(shape);
					}
				}
				continue;
			}
			case 253:
			{
				if (reader.Tag() != RecordTag.LabelSst)
				{
					continue;
				}
				reader.Require(10);
				reader.ReadCellAddress(0);
				uint sharedStringIndex = reader.ReadUInt32At(6);
				// The string index is resolved through the column's block, which receives the
				// cell's row and the shared string index.
				Calculation2 block = this.ColumnBlock(reader.CellColumn())[reader.CellColumn()];
				block.SetStringIndex(reader.CellRow(), reader.ResolveSharedString(block, sharedStringIndex, reader.CellRow()), true);
				continue;
			}
			default:
				continue;
			}
		}
		// Cells are finished before the settings are closed and the derived flags are adjusted
		// below.
		this.FinishCells();
		// The settings are closed whether they were created for capture or taken from the current
		// settings.
		if (settings != null)
		{
			FormulaContext.EndSettings(settings);
		}
		// Printer settings data of exactly 8224 bytes is discarded.
		if (printerSettings != null && printerSettings.Data != null && printerSettings.Data.Length == 8224)
		{
			printerSettings.Data = null;
		}
		// With no horizontal or vertical split, the Frozen flag is cleared whatever the Window2
		// record said.
		if ((sheetMetrics.Pane.SplitX | sheetMetrics.Pane.SplitY) == 0)
		{
			sheetMetrics.Flags &= ~BoundsState.SheetFlags.Frozen;
		}
		// Every width entry whose value differs from the default width gets ApplyBits with 65503
		// and 32 over its column span, so it runs after all width records have been read.
		for (int i = 0; i < sheetIndex.Count(); i++)
		{
			CellRecordList.PendingEntry entry = sheetIndex.Entries()[i];
			if (entry.Value() != sheetIndex.Default())
			{
				cellTable.ApplyBits(entry.First(), entry.Last(), 65503, 32);
			}
		}
		isLoading = false;
	}
}
