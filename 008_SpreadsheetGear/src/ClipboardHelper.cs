/*
 * Keeps a clipboard for worksheet ranges. A copy or cut puts the range into a private workbook and
 * caches it in item1. It also writes a Biff8 stream (only when IsPrintEnabled), the range address
 * and the process ID to the data object. A paste uses the cached range if it is still valid, else
 * the Biff8 stream, else tab- and newline-separated text. A cut range is kept in passThrough so
 * the next paste can pass it to PasteFrom.
 */
using System;
using System.Diagnostics;
using System.IO;
using SpreadsheetGear;
using SpreadsheetGear.Commands;
using SpreadsheetGear.Shapes;

internal class ClipboardHelper
{

#region Internal Properties

	/// <summary>
	/// Key passed to ReadPrintSetting to get the serialized workbook stream.
	/// </summary>
	internal static string Biff8Format = "Biff8";

	/// <summary>
	/// Key whose int value is compared with ProcessID to decide whether item1 belongs to this
	/// process.
	/// </summary>
	internal static string SpreadsheetGearClipboardID = "SpreadsheetGearClipboardID";

	static IRange item1;
	static IRange passThrough;
	static string item1Address;
	/// <summary>
	/// Zero means the process ID has not been read yet.
	/// </summary>
	static int id = 0;

	static int ProcessID
	{
		get
		{
			// If TickCount happens to return 0, the lookup is simply repeated on the next call.
			if (id == 0)
			{
				try
				{
					id = Process.GetCurrentProcess().Id;
				}
				catch
				{
					id = Environment.TickCount;
				}
			}
			return id;
		}
	}

	static void InvalidateCache()
	{
		// Clears nothing while item1 is null, so a pending cut range survives only in that case.
		if (item1 != null)
		{
			// item1 is the only owner of the private clipboard workbook set, so disposing it here
			// frees that workbook.
			item1.WorkbookSet.Dispose();
			passThrough = null;
			item1 = null;
			item1Address = null;
		}
	}

	internal static IRange ClipboardRange
	{
		get
		{
			return item1;
		}
	}

	internal static IRange get_CutRange()
	{
		return passThrough;
	}

	internal static void set_CutRange(IRange value)
	{
		passThrough = value;
	}

	internal static bool CanCutShapes(IShapeRange shapes)
	{
		return false;
	}

	internal static bool CanCopyShapes(IShapeRange shapes)
	{
		return false;
	}

	internal static bool CanPasteShapes(IShapeRange shapes)
	{
		return false;
	}

	internal static void CutShapes(IShapeRange shapes)
	{
		if (!CanCutShapes(shapes))
			throw new InvalidOperationException("Unable to cut.");
	}

	internal static void CopyShapes(IShapeRange shapes)
	{
		if (!CanCopyShapes(shapes))
			throw new InvalidOperationException("Unable to copy.");
	}

	internal static void PasteShapes(IShapeRange shapes)
	{
		if (!CanPasteShapes(shapes))
			throw new InvalidOperationException("Unable to paste.");
	}

	internal static bool CanCutRange(IPrintCommands data, IRange range)
	{
		return data != null && range != null;
	}

	internal static bool CanCopyRange(IPrintCommands data, IRange range)
	{
		return data != null && range != null;
	}

	/// <summary>
	/// Checks against Item1 unless Biff8 contains an ID which is checked instead. InvalidateCache is called if the check fails.
	/// </summary>
	internal static bool CanPasteRange(IPrintCommands data, IRange range)
	{
		// The cache checks below can only discard item1, which makes PasteRange fall back to the
		// data object. The result depends only on data and range being non-null.
		if (data == null)
			return false;

		if (item1 != null)
		{
			if (data.IsPrintEnabled())
			{
				object obj = data.ReadPrintSetting(SpreadsheetGearClipboardID);
				// For example, data copied in another process carries that process's ID, so the
				// local cache is dropped and the Biff8 stream is pasted instead.
				if (obj == null || !(obj is int) || (int)obj != ProcessID)
					InvalidateCache();
			}
			else
			{
				string t;
				if (!data.TryReadPrintTitle(out t) || !string.Equals(item1Address, t))
					InvalidateCache();
			}
		}
		return range != null;
	}

	internal static void CutRange(IPrintCommands data, IRange range)
	{
		if (!CanCutRange(data, range))
			throw new InvalidOperationException("Unable to cut.");
		((Worksheet2.RangeImpl)range).CheckSingleArea();
		ClipboardSetInternal(data, range, true);
	}

	internal static void CopyRange(IPrintCommands data, IRange range)
	{
		if (!CanCopyRange(data, range))
			throw new InvalidOperationException("Unable to copy.");
		((Worksheet2.RangeImpl)range).CheckSingleArea();
		ClipboardSetInternal(data, range, false);
	}

	internal static void PasteRange(IPrintCommands data, IRange range, PasteType pasteType, PasteOperation operation, bool skipBlanks, bool transpose)
	{
		if (!CanPasteRange(data, range))
			throw new InvalidOperationException("Unable to paste.");
		// Sources are tried in order: the cached range, then the Biff8 stream, then plain text.
		if (item1 != null)
		{
			PasteCache(item1, range, pasteType, operation, skipBlanks, transpose);
			return;
		}
		MemoryStream stream = data.ReadPrintSetting(Biff8Format) as MemoryStream;
		string text;
		if (stream != null)
		{
			// This Biff will contain the whole copied range, so we need to find out
			// where in the range it was so that we can get at it.  All the work is going
			// on within a SINGLE workbook within a new WorkbookSet; this way recalculation
			// which might occur as a result of paste special won't be expensive.
			IWorkbookSet tempWs = Factory.GetWorkbookSet(range.WorkbookSet.Culture);
			tempWs.NeverRecalc = true;
			IWorkbook temp = tempWs.Workbooks.OpenFromStream(stream);
			temp.FullName = "__biff8";
			using (temp.WorkbookSet)
			{
				Worksheet2 sheet = (Worksheet2)temp.Worksheets[0];
				IRange selection = sheet.WindowInfo.RangeSelection;
				sheet.RefreshBounds();
				Range2 usedBounds = sheet.GetUsedBounds();
				Range2 selectionBounds = new Range2(selection.Row, selection.Column, selection.Row + selection.RowCount - 1, selection.Column + selection.ColumnCount - 1);
				// The selection saved when copying marks the copied cells; the used bounds are
				// taken only when the selection does not enclose them.
				IRange source = selectionBounds.Encloses(usedBounds) ? selection : sheet.Cells[usedBounds.FirstRow(), usedBounds.FirstColumn(), usedBounds.LastRow(), usedBounds.LastColumn()];
				PasteCache(source, range, pasteType, operation, skipBlanks, transpose);
			}
		}
		else if (data.TryReadPrintTitle(out text))
		{
			// Text is pasted at the worksheet's current selection, not at the given range.
			Worksheet2.RangeImpl selection = (Worksheet2.RangeImpl)range.Worksheet.WindowInfo.RangeSelection;
			selection.CheckSingleArea();
			Worksheet2 w = selection.GetWorksheet();
			int firstRow = selection.Row;
			int lastRow = firstRow;
			int firstCol = selection.Column;
			int lastCol = firstCol;
			Worksheet2.RangeImpl pasteRange = null;
			int r = firstRow;
			int c = firstCol;
			int textStart = 0;
			int textEnd = 0;
			// The text is scanned twice. The first pass only measures lastRow and lastCol; the
			// first end of text creates pasteRange, clears and selects it and restarts. The second
			// pass writes the cells, and the second end of text returns.
			while (true)
			{
				char x = textEnd < text.Length ? text[textEnd] : '\0';
				bool delimiter;
				switch (x)
				{
					case '\0':
					case '\t':
					case '\r':
					case '\n':
						delimiter = true;
						break;
					default:
						// A cell longer than 32767 characters is split, and its remainder
						// continues in the next row at the first column.
						delimiter = textEnd - textStart == 32767; // IRange.MaximumCharacters
						break;
				}
				if (!delimiter)
				{
					textEnd++;
					continue;
				}
				if (textStart < textEnd)
				{
					// Example: "a\tb\r\nc" measures rows firstRow..firstRow+1 and columns
					// firstCol..firstCol+1, a 2×2 range.
					if (r > lastRow)
						lastRow = r;
					if (pasteRange != null)
					{
						bool error;
						w.ParseAndSetText(r, c, text.Substring(textStart, textEnd - textStart), ReferenceStyle.A1, out error, false);
					}
				}
				else if (x != '\0' && r > lastRow)
					lastRow = r;
				if (x == '\t')
				{
					textEnd++;
					c++;
					if (c > lastCol)
						lastCol = c;
				}
				else if (x == '\r' || x == '\n')
				{
					textEnd++;
					r++;
					c = firstCol;
					// A "\r\n" pair counts as one line break.
					if (x == '\r' && textEnd < text.Length && text[textEnd] == '\n')
						textEnd++;
				}
				else if (x != '\0')
				{
					r++;
					c = firstCol;
				}
				else if (pasteRange == null)
				{
					// The whole measured block must fit on the sheet before anything is cleared.
					if (!MetricsProvider.IsValidRange(firstRow, firstCol, lastRow, lastCol))
						throw new InvalidOperationException("Pasting would extend beyond worksheet bounds.");
					pasteRange = (Worksheet2.RangeImpl)w.Cells[firstRow, firstCol, lastRow, lastCol];
					PrepareForPaste(pasteRange);
					pasteRange.ClearValues();
					pasteRange.Select();
					textStart = textEnd = 0;
					r = firstRow;
					c = firstCol;
				}
				else
				{
					pasteRange.RaiseChange(FormatKind.Format1);
					return;
				}
				textStart = textEnd;
			}
		}
	}

	static void PasteCache(IRange self, IRange source, PasteType pasteType, PasteOperation operation, bool skipBlanks, bool transpose)
	{
		string address = null;
		// In this method self is the copied data and source is the destination.
		for (int i = 0; i < source.AreaCount; i++)
		{
			IRange area = source.GetArea(i);
			// Each destination area takes the copied size, swapped when transposing, and grows
			// only to an exact multiple. For 2×3 copied data, a 6×3 area stays 6×3, while a 5×3 or
			// 1×1 area becomes 2×3.
			int areaRows = transpose ? self.ColumnCount : self.RowCount;
			if (area.RowCount > areaRows && (area.RowCount % areaRows) == 0)
				areaRows = area.RowCount;
			int areaColumns = transpose ? self.RowCount : self.ColumnCount;
			if (area.ColumnCount > areaColumns && (area.ColumnCount % areaColumns) == 0)
				areaColumns = area.ColumnCount;

			area = area[0, 0, areaRows - 1, areaColumns - 1];
			PrepareForPaste(area);
			if (address == null)
				address = area.Address;
			else
				address += ((BuildInfo)area.WorkbookSet).GetLocale().GetListSeparator().ToString() + area.Address;
			// PasteFrom handles special options and a pending cut. Because passThrough is cleared
			// afterwards, only the first area receives the cut source.
			if (pasteType != PasteType.All || operation != PasteOperation.None || skipBlanks || transpose || passThrough != null)
			{
				((Worksheet2.RangeImpl)self).PasteFrom(area, pasteType, operation, skipBlanks, transpose, (Worksheet2.RangeImpl)passThrough);
				passThrough = null;
			}
			else
				self.Copy(area);
		}
		IRange newRange = source.Worksheet.Cells[address];
		IRange newActiveCell = newRange[0, 0];
		source.Worksheet.WindowInfo.SetSelection(newRange, newActiveCell, 0);
	}

	static void PrepareForPaste(IRange area)
	{
		// Does something only while a PasteSpecial command is executing; it is handed the area and
		// both cached ranges before they are overwritten.
		CommandRange.PasteSpecial ps = CommandHost.GetStandard(area.WorkbookSet).GetParentBar().ExecutingCommand as CommandRange.PasteSpecial;
		if (ps != null)
			ps.SaveRangeStateForPaste(area, item1, passThrough);
	}

	static void ClipboardSetInternal(IPrintCommands data, IRange range, bool cut)
	{
		Worksheet2.RangeImpl intRange = (Worksheet2.RangeImpl)range;

		// Each copy gets its own workbook set with recalculation off; it is disposed by the next
		// InvalidateCache.
		IWorkbookSet ws = Factory.GetWorkbookSet(range.WorkbookSet.Culture);
		ws.NeverRecalc = true;

		IWorkbook wb = ws.Workbooks.Add();
		wb.FullName = "__clipboard";
		IWorksheet w = wb.Worksheets[0];

		int row = range.Row;
		int lastRow = row + range.RowCount - 1;
		int col = range.Column;
		int lastCol = col + range.ColumnCount - 1;

		if (intRange.GetWorksheet().IsFiltering())
		{
			// With filtering on, the copy starts at the first visible row and spans as many rows
			// as CountVisibleRows returns.
			int hiddenRows = intRange.GetWorksheet().CountVisibleRows(row, lastRow);
			if (hiddenRows != 0)
			{
				row = intRange.GetWorksheet().FindNextVisibleRow(row, lastRow);
				lastRow = row + hiddenRows - 1;
			}
		}

		// The copy sits at the same sheet coordinates as the source, so the stored address matches
		// its cells.
		IRange newItem1 = w.Cells[row, col, lastRow, lastCol];
		WriteToRangeCore(range, newItem1);

		if (!range.IsEntireColumns)
			range.Copy(newItem1, PasteType.ColumnWidths, PasteOperation.None, false, false);

		// This selection is saved with the workbook and read back as RangeSelection by the Biff8
		// paste path.
		newItem1.Select();

		bool writeBiff8 = data.IsPrintEnabled();

		MemoryStream stream;
		if (writeBiff8)
		{
			stream = new MemoryStream();
			EvaluationContext context = (EvaluationContext)wb;
			context.WriteBiffInClipboard = true;
			try
			{
				wb.SaveToStream(stream, FileFormat.Excel8);
			}
			finally
			{
				// The finally block resets the flag even if saving fails.
				context.WriteBiffInClipboard = false;
			}
		}
		else
			stream = null;

		string address = intRange.GetAddress2();

		if (cut)
		{
			// InvalidateCache must run before passThrough is set, because it resets passThrough.
			range.Clear();
			intRange.UnprotectCells();
			InvalidateCache();
			passThrough = range;
		}
		else
			InvalidateCache();
		data.WritePrintSetting(stream, address, ProcessID);
		item1 = newItem1;
		// item1Address is stored only when no Biff8 stream was written, matching the text-address
		// check in CanPasteRange.
		if (!writeBiff8)
			item1Address = address;
	}

	static void WriteToRangeCore(IRange range, IRange item1)
	{
		// Copies values, formulas and formats into the clipboard workbook.
		range.Copy(item1, PasteType.All, PasteOperation.None, false, false);
	}
#endregion

}
