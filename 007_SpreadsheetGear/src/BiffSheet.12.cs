/*
 * Nested types of the sheet that parse worksheet XML. Most reader classes hold an IAnchorValue
 * Reader and a target BiffSheet. Each reader's method is called once per attribute or child
 * element, switches on the current name, and writes the parsed value into sheet state. Names a
 * reader doesn't handle go to UnknownAttribute or UnknownElement, while recognized but unneeded
 * ones are ignored or skipped. Some readers carry state across calls, such as the next expected
 * column or the count of views seen, so they depend on being fed in document order.
 */
#pragma warning disable IDE1006, IDE0034
using System;
using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;

internal partial class BiffSheet : CellRef, IWorksheet, ISheet, IPrintable, IValues, ISheetLayout, ITab, IBaseHashable<BiffSheet> {
	[Flags]
	internal enum BorderFlags : ushort {
		/// <summary>
		/// The low three bits hold an outline level of 0 to 7, and ColumnReader ORs the level
		/// straight into them.
		/// </summary>
		OutlineLevelMask = 7, 
		Hidden = 8, 
		Collapsed = 0x10, 
		CustomWidth = 0x20, 
		BestFit = 0x40, 
		Phonetic = 0x80, 
		AllFlags = 0xFF
	}

	[Flags]
	internal enum CellAlignment : ushort {
		/// <summary>
		/// The low three bits again hold an outline level; SheetFormatReader sets the other bits
		/// from the default row attributes.
		/// </summary>
		OutlineLevelMask = 7, 
		ZeroHeight = 8, 
		Reserved = 0x10, 
		CustomHeight = 0x20, 
		ThickTop = 0x40, 
		ThickBottom = 0x80, 
		Collapsed = 0x100, 
		AllFlags = 0x1FF
	}

	internal enum ReadMode {
		Strict = 1, 
		Lenient = 2
	}

	[Flags]
	internal enum CellStyleFlags {
		Locked = 0x1, 
		Hidden = 0x2, 
		Wrapped = 0x4, 
		Shrink = 0x8, 
		Merged = 0x10, 
		Indented = 0x20, 
		Bordered = 0x40, 
		Filled = 0x80, 
		Italic = 0x100, 
		Bold = 0x200, 
		Underlined = 0x400, 
		Struck = 0x800, 
		Rotated = 0x1000
	}

	private enum LoadState {
		Pending, 
		Loading, 
		Loaded, 
		Failed
	}

	[Flags]
	private enum ShapeFlags {
		None = 0, 
		Visible = 0x1, 
		Locked = 0x2, 
		Printable = 0x4, 
		Selected = 0x8, 
		Grouped = 0x10, 
		Linked = 0x20, 
		Rotated = 0x40, 
		Flipped = 0x80, 
		Embedded = 0x100
	}

	private enum PaneKind {
		Unspecified, 
		TopLeft, 
		TopRight, 
		BottomLeft, 
		BottomRight, 
		Left, 
		Right
	}

	private struct CellSpan {
		internal int RowIndex;
		internal int ColumnIndex;
		internal int Length;
		internal short Kind;
	}

	[Flags]
	private enum ViewOptions {
		ShowGrid = 1, 
		ShowHeaders = 2
	}

	internal enum Alignment {
		General, 
		Left, 
		Center, 
		Right, 
		Fill, 
		Justify
	}

	private sealed partial class SheetProtectionReader {
		internal void ReadProtection() {
			switch (Reader.AttributeName()) {
			case "password":
				// The password attribute sets hasAutoFilter and stores the result of
				// IAnchorValue.ParsePassword in zoomScale.
				Sheet.hasAutoFilter = true;
				Sheet.zoomScale = IAnchorValue.ParsePassword(Reader.ReadString());
				break;
			case "sheet":
				Sheet.hasAutoFilter = Reader.ReadBool();
				break;
			// These attributes are recognized but not stored; listing them keeps them from
			// reaching UnknownAttribute.
			case "objects":
			case "scenarios":
			case "formatCells":
			case "formatColumns":
			case "formatRows":
			case "insertColumns":
			case "insertRows":
			case "insertHyperlinks":
			case "deleteColumns":
			case "deleteRows":
			case "selectLockedCells":
			case "sort":
			case "autoFilter":
			case "pivotTables":
			case "selectUnlockedCells":
			case "algorithmName":
			case "hashValue":
			case "saltValue":
			case "spinCount":
				Reader.IgnoreAttribute();
				break;
			default:
				Reader.UnknownAttribute();
				break;
			}
		}
	}

	private sealed class AutoFilterReader {
		public IAnchorValue Reader;
		public BiffSheet Sheet;
		public AutoFilterReader() {
		}

		internal void ReadFilterRef() {
			string text = Reader.AttributeName();
			if (text == "ref") {
				Reader.ReadRange(out CellRange range);
				// Each ref replaces sheetNotes with a new SharedFormula over the parsed range.
				Sheet.sheetNotes = new SharedFormula(Sheet, range);
			} else {
				Reader.UnknownAttribute();
			}
		}

		internal void ReadFilterBody() {
			switch (Reader.ElementName()) {
			case "filterColumn":
				// Relies on sheetNotes having been set by ReadFilterRef, so the ref attribute must
				// be processed before any filterColumn child.
				Sheet.sheetNotes.ReadFilterColumn(Reader);
				break;
			case "sortState":
				Reader.SkipElement();
				break;
			case "extLst":
				Reader.SkipElement();
				break;
			default:
				Reader.UnknownElement();
				break;
			}
		}
	}

	private sealed class PageMarginsReader {
		public IAnchorValue Reader;

		public BiffSheet Sheet;

		public PageMarginsReader() {
		}

		internal void ReadMargin() {
			switch (Reader.AttributeName()) {
			case "left":
				// Margins are stored as read, with no unit conversion, and each assignment calls
				// GetPageSetup again.
				Sheet.GetPageSetup().LeftMargin = Reader.ReadDouble();
				break;
			case "right":
				Sheet.GetPageSetup().RightMargin2 = Reader.ReadDouble();
				break;
			case "top":
				Sheet.GetPageSetup().TopMargin2 = Reader.ReadDouble();
				break;
			case "bottom":
				Sheet.GetPageSetup().BottomMargin = Reader.ReadDouble();
				break;
			case "header":
				Sheet.GetPageSetup().HeaderMargin = Reader.ReadDouble();
				break;
			case "footer":
				Sheet.GetPageSetup().FooterMargin = Reader.ReadDouble();
				break;
			default:
				Reader.UnknownAttribute();
				break;
			}
		}
	}

	private sealed class DrawingReader {
		public IAnchorValue Reader;

		public BiffSheet Sheet;

		public DrawingReader() {
		}

		internal void ReadDrawing() {
			if (Reader.AttributeName() == "id") {
				// The id is read before ReadObjects is checked, so the attribute is consumed
				// whether or not the drawing part is loaded.
				string id = Reader.ReadString();
				if (Sheet.loadOptions.ReadObjects) {
					IAnchorValue partReader = Reader.OpenPart(id);
					// The using block disposes the part reader once the shape collection has read
					// from it, also when an exception is thrown.
					using (partReader) {
						DrawingContainer.ShapeImpl.ShapeCollection.DrawingPartReader.Read(Sheet.GetShapes(), partReader);
					}
				}
			} else {
				Reader.UnknownAttribute();
			}
		}
	}

	private sealed class SheetViewsReader {
		public IAnchorValue Reader;

		public int ViewCount;

		public BiffSheet Sheet;

		public SheetViewsReader() {
		}

		internal void ReadSheetView() {
			switch (Reader.ElementName()) {
			case "sheetView":
				// Only the first sheetView is bound to the sheet metrics; any later view is
				// skipped because ViewCount stays above zero.
				if (ViewCount == 0) {
					Sheet.sheetMetrics.BindSheetViewEvents(Reader);
					ViewCount++;
				} else {
					Reader.SkipElement();
				}
				break;
			case "extLst":
				Reader.SkipElement();
				break;
			default:
				Reader.UnknownElement();
				break;
			}
		}
	}

	private sealed class SheetFormatReader {
		public IAnchorValue Reader;

		public bool HasCustomDefaultWidth;

		public BorderFlags DefaultColFlags;

		public CellAlignment DefaultRowFlags;

		public BiffSheet Sheet;

		public SheetFormatReader() {
		}

		internal void ReadFormat() {
			string text = Reader.AttributeName();
			switch (text) {
			case "baseColWidth":
				// baseColWidth is used only if no nonzero defaultColWidth was read earlier. The
				// value plus 1.42578125 is scaled by 256, so 8 gives round(9.42578125 * 256) =
				// 2413. A defaultColWidth that comes later overrides this.
				if (!HasCustomDefaultWidth) {
					Sheet.sheetIndex.SetDefaultSize((int)Math.Round((Reader.ReadDouble() + 1.42578125) * 256.0));
					Sheet.needsSelection = true;
				}
				break;
			case "defaultColWidth":
			{
				// The width is stored in 1/256 units, so 8.43 gives round(2158.08) = 2158. A zero
				// width instead marks default columns Hidden and leaves the default size
				// unchanged.
				int num2 = (int)Math.Round(Reader.ReadDouble() * 256.0);
				if (num2 != 0) {
					Sheet.sheetIndex.SetDefaultSize(num2);
					Sheet.needsSelection = true;
					HasCustomDefaultWidth = true;
				} else {
					DefaultColFlags |= BorderFlags.Hidden;
				}
				break;
			}
			case "defaultRowHeight":
			{
				// The height is scaled by 20, so 15 gives 300; a zero height marks default rows
				// ZeroHeight instead.
				int num = (int)Math.Round(Reader.ReadDouble() * 20.0);
				if (num != 0) {
					Sheet.rowFlags.SetDefaultSize(num);
				} else {
					DefaultRowFlags |= CellAlignment.ZeroHeight;
				}
				break;
			}
			case "customHeight":
				DefaultRowFlags |= CellAlignment.CustomHeight;
				break;
			case "zeroHeight":
				DefaultRowFlags |= CellAlignment.ZeroHeight;
				break;
			case "thickTop":
				DefaultRowFlags |= CellAlignment.ThickTop;
				break;
			case "thickBottom":
				DefaultRowFlags |= CellAlignment.ThickBottom;
				break;
			case "outlineLevelRow":
				// The level is read within 0 to 7, then the sheet's print options are told to
				// update the row outline.
				Reader.ReadIntInRange(0, 7);
				Sheet.printOptions.UpdateRowOutline();
				break;
			case "outlineLevelCol":
				Reader.ReadIntInRange(0, 7);
				Sheet.printOptions.UpdateColumnOutline();
				break;
			default:
				Reader.UnknownAttribute();
				break;
			}
		}
	}

	private sealed class ColumnsReader {
		public IAnchorValue Reader;

		public int NextColumn;

		public BiffSheet Sheet;

		public ColumnsReader() {
		}

		internal void ReadColumns() {
			if (Reader.ElementName() == "col") {
				ColumnReader column = new ColumnReader();
				column.Parent = this;
				// A value of -1 marks min, max and width as not given; ValidateColumns checks the
				// bounds only after all attributes are read.
				column.MinColumn = -1;
				column.MaxColumn = -1;
				column.Width = -1;
				column.Flags = 0;
				column.StyleIndex = 0;
				Reader.ReadAttributes(new ActionHandler(column.ReadColumnAttribute));
				RangeUtil.ValidateColumns(column.MinColumn, column.MaxColumn);
				// A zero width hides the column and is reset to -1 so that no size is stored
				// below.
				if (column.Width == 0) {
					column.Flags |= BorderFlags.Hidden;
					column.Width = -1;
				}
				CellState format = Reader.GetWorkbook().styles.cellFormats.GetFormat(column.StyleIndex);
				// NextColumn is the first column not yet covered, and any gap before this col gets
				// the default format. For example, NextColumn 0 and min 3 (index 2) give indices 0
				// and 1 the default format.
				if (column.MinColumn > NextColumn) {
					Sheet.filterState.SetFormatRange(NextColumn, column.MinColumn - 1, Sheet.filterState.GetDefaultFormat());
				}
				// Index 16383 is the last column, so a range that reaches it sets a trailing
				// format rather than a bounded range.
				if (column.MaxColumn == 16383) {
					Sheet.filterState.SetTrailingFormat(format);
				} else {
					Sheet.filterState.SetFormatRange(column.MinColumn, column.MaxColumn, format);
				}
				// Sizes and flags are stored only when they differ from the sheet defaults.
				if (column.Width > 0 && column.Width != Sheet.sheetIndex.GetDefaultSize()) {
					Sheet.sheetIndex.SetSizeRange(column.MinColumn, column.MaxColumn, column.Width);
				}
				if (column.Flags != Sheet.GetDefaultColumnFlags()) {
					Sheet.cellTable.SetFlagsRange(column.MinColumn, column.MaxColumn, (int)column.Flags);
				}
				// The next col element is expected after this range, which lets the gap check
				// above work.
				NextColumn = column.MaxColumn + 1;
			} else {
				Reader.UnknownElement();
			}
		}
	}

	private sealed class ColumnReader {
		public int MinColumn;

		public int MaxColumn;

		public int Width;

		public int StyleIndex;

		public BorderFlags Flags;

		public ColumnsReader Parent;

		public ColumnReader() {
		}

		internal void ReadColumnAttribute() {
			switch (Parent.Reader.AttributeName()) {
			case "min":
				// min and max are one-based in the XML and are stored zero-based.
				MinColumn = Parent.Reader.ReadInt() - 1;
				break;
			case "max":
				MaxColumn = Parent.Reader.ReadInt() - 1;
				break;
			case "width":
				Width = (int)Math.Round(Parent.Reader.ReadDouble() * 256.0);
				break;
			case "style":
				StyleIndex = Parent.Reader.ReadInt();
				break;
			case "hidden":
				if (Parent.Reader.ReadBool()) {
					Flags |= BorderFlags.Hidden;
				}
				break;
			case "bestFit":
				if (Parent.Reader.ReadBool()) {
					Flags |= BorderFlags.BestFit;
				}
				break;
			case "customWidth":
				if (Parent.Reader.ReadBool()) {
					Flags |= BorderFlags.CustomWidth;
				}
				break;
			case "phonetic":
				if (Parent.Reader.ReadBool()) {
					Flags |= BorderFlags.Phonetic;
				}
				break;
			case "outlineLevel":
				// The level, 0 to 7, fits OutlineLevelMask and is ORed into the flags.
				Flags |= (BorderFlags)Parent.Reader.ReadIntInRange(0, 7);
				Parent.Sheet.printOptions.UpdateColumnOutline();
				break;
			case "collapsed":
				if (Parent.Reader.ReadBool()) {
					Flags |= BorderFlags.Collapsed;
				}
				break;
			default:
				Parent.Reader.UnknownAttribute();
				break;
			}
		}
	}

	private sealed class MergeCellsReader {
		public IAnchorValue Reader;

		public BiffSheet Sheet;

		public MergeCellsReader() {
		}

		internal void ReadMergeCell() {
			if (Reader.ElementName() == "mergeCell") {
				// The array grows before the write so that the slot at columnInfoCount exists.
				if (Sheet.columnInfoCount == Sheet.columnRanges.Length) {
					Sheet.GrowColumnRanges();
				}
				// The reader moves onto the ref attribute to read the range directly into the next
				// slot, then returns to the element before SkipToEnd.
				Reader.GetXmlReader().MoveToAttribute("ref");
				Reader.ReadRange(out Sheet.columnRanges[Sheet.columnInfoCount]);
				Reader.GetXmlReader().MoveToElement();
				Sheet.columnInfoCount++;
				Reader.SkipToEnd();
			} else {
				Reader.UnknownElement();
			}
		}
	}
}
