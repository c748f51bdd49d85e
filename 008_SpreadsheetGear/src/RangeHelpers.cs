/*
 * Helpers that convert between SpreadsheetGear ranges, address strings and the Range2 rectangle
 * type, and that search a worksheet's page breaks, workbooks and names. GetRegion is the main
 * bridge: it reduces a range to an inclusive first/last row and column rectangle, which
 * CollectAreas, RegionsOverlap and CountNonEmptyCells build on. The other direction runs through
 * FormatRegion and FormatRangeList, which turn rectangles back into A1 text that GetRangeFromList
 * resolves on a sheet. Several helpers cast the public interfaces to engine types such as
 * Worksheet2 or CalcEngine to reach cell records, locale text and page setup state.
 */
using System;

using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;

/// <summary>
/// A few helpful extensions to the SpreadsheetGear .Net API
/// </summary>
internal class RangeHelpers : ColorIndexes {

	internal static string StripSheetPrefix(SpreadsheetGear.IName n) {
		string name = n.Name;
		// Only the first '!' is used, so "Sheet1!Total" yields "Total"; a name without '!' comes
		// back unchanged.
		int iBang = name.IndexOf("!");
		if (iBang != -1) {
			name = name.Substring(iBang + 1);
		}
		return name;
	}

	/// <summary>
	/// Resolve an address just like name names are resolved - so it can be 
	/// workbook, worksheet qualified etc
	/// </summary>
	internal static IRange ResolveRangeFromSheet(IRange r, string address) {
		return ResolveRange(r.Worksheet, address);
	}

	static internal IRange ResolveRange(ISheet sheet, string address) {
		// A null address gives null rather than a range.
		if (address == null)
			return null;
		return sheet.EvaluateRange(address);
	}


	static internal IHPageBreak FindHorizontalPageBreak(IRange cursor) {
		IHPageBreaks breaks = cursor.Worksheet.HPageBreaks;
		for(int cBreak = 0; cBreak < breaks.Count; cBreak++) {
			// Only the break's row is compared, and the first matching break in collection order
			// wins; with no match the result is null.
			if (breaks[cBreak].Location.Row == cursor.Row) {
				return breaks[cBreak];
			}
		}
		return null;
	}

	static internal IVPageBreak FindVerticalPageBreak(IRange cursor) {
		IVPageBreaks breaks = cursor.Worksheet.VPageBreaks;
		for(int cBreak = 0; cBreak < breaks.Count; cBreak++) {
			if (breaks[cBreak].Location.Column == cursor.Column) {
				return breaks[cBreak];
			}
		}
		return null;
	}

	static internal IWorkbook GetWorkbookByName(IWorkbooks wb, string s) {
		if (s == null)
			return null;
		// A null name gives null instead of being passed to the indexer.
		return wb[s];
	}

	static internal string FormatError(IWorkbookSet wbs, SpreadsheetGear.ValueError err) {
		return ((CalcEngine)wbs).Locale().ErrorText(err);
	}

	static internal string GetRangeText(IRange r, bool referenceR1C1) {
		return FormatCellAddress(r.Worksheet, r.Row, r.Column, referenceR1C1);
	}
	
	static internal string FormatCellAddress(IWorksheet s, int iRow, int iCol, bool referenceR1C1) {
		return ((Worksheet2)s).GetCellEntry(iRow, iCol, referenceR1C1);
	}

	static internal NumberFormat2 GetCellFormatInfo(IRange r) {
		return GetCellRecord(r).Format();
	}

	static internal CellRecord GetCellRecord(IRange r) {
		return ((Worksheet2)r.Worksheet).GetCellRecord(r.Row, r.Column);
	}

	static internal IPageSetup GetSheetPageSetup(IWorksheet sheet) {
		return EnablePageSetup(sheet.PageSetup);
	}

	static internal IPageSetup EnablePageSetup(IPageSetup p) {
		((Worksheet2.PageSetupInternals)p).ResetIfUsingPrinterDefaults(true);
		return p;
	}

	static internal IValue GetCellValue(IRange r) {
		return ((IValues)r.Worksheet)[r.Row, r.Column];
	}


	static internal int CountNonEmptyCells(IRange cursor) {
		int nRet = 0;
		IValues cells = (IValues)cursor.Worksheet;
		Range2 rec = GetRegion(cursor);
		// Both bounds are inclusive, and every cell in the rectangle is read, so a range of 3 rows
		// by 4 columns costs 12 lookups; only null entries are left out of the count.
		for (int iRow = rec.FirstRow(); iRow <= rec.LastRow(); iRow++)
			for (int iCol = rec.FirstColumn(); iCol <= rec.LastColumn(); iCol++)
				if (cells[iRow, iCol] != null)
					nRet++;
		return nRet;
	}
		

	static internal int IndexOfWorkbook(IWorkbooks wbs, IWorkbook wb) {
		for (int i = 0; i < wbs.Count; i++) {
			// This is a reference comparison, so the workbook must be the same object found in the
			// collection; -1 means it is not there.
			if (wbs[i] == wb) {
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Get a name that doesn't exist in this collection
	/// </summary>
	static internal string GenerateUniqueName(INames col, bool bIncludeSheet) {
		INames n = col;
		CharBuffer sb = CharBuffer.Empty;
		// The loop has no upper bound and returns the first free candidate, so with "BookName1"
		// and "BookName2" taken it returns "BookName3". The flag only picks the prefix.
		for (int u = 1; ; u++) {
			sb = CharBuffer.Empty;
			sb.Append(bIncludeSheet ? "SheetName" : "BookName");
			sb.Append(u);
			String name = sb.ToString();
			if (n[name] == null)
				return name;
		}
	}

	static internal bool HasWorkbookFlag(IWorkbook wb) {
		return ((EvaluationContext)wb).HasBook();
	}

	static internal bool IsNameFlagged(IName name) {
		return ((BondFunctions.NameReference)name).IsWorkbookDefined();
	}

	static internal bool IsNameOnSheet(IName name, IWorksheet iWorksheet) {
		// Casting to object makes this a reference identity test.
		return (object)((BondFunctions.NameReference)name).Worksheet() == (object)iWorksheet;
	}

	static internal string GetRelativeAddress(IRange r) {
		return r.GetAddress(false, false, SpreadsheetGear.ReferenceStyle.A1, false, null);
	}

	static internal string GetAbsoluteAddress(IRange r) {
		return r.GetAddress(true, true, SpreadsheetGear.ReferenceStyle.A1, true, null);
	}

	static internal Range2 GetRegion(IRange r) {
		// The last row and column are inclusive: Row 2, Column 3 with 4 rows and 1 column gives
		// rows 2 to 5 and column 3.
		return new Range2(
			r.Row, r.Column,  r.Row + r.RowCount - 1, r.Column + r.ColumnCount - 1);
	}

	static internal void CollectAreas(IRange r, CellSpanList clo) {
		int areaCount = r.AreaCount;
		// Reset receives the area count before the areas are added, one rectangle per area in area
		// order.
		clo.Reset(areaCount);
		for (int area = 0; area < areaCount; area++)
			clo.Add(GetRegion(r.GetArea(area)));
	}

	/// <summary>
	/// Test whether the two named ranges overlap
	/// </summary>
	static internal bool RegionsOverlap(IRange r1, IRange r2) {
		return GetRegion(r1).OverlapsRange(GetRegion(r2));
	}

	static internal IRange GetLowerRightCell(IRange r) {
		// The indexer is relative to r, so RowCount - 1 and ColumnCount - 1 address its
		// bottom-right cell.
		return r[r.RowCount - 1, r.ColumnCount - 1];
	}

	static internal string FormatRangeList(IWorkbookSet wbs, IWorksheet wsDefault, CellSpanList clo, bool includeBook, bool absRows, bool absCols) {
		string sDefn = "";
		for (int area = 0; area < clo.Count(); area++) {
			if (area != 0) {
				// The locale's list separator goes between areas and never before the first, so
				// one area yields no separator.
				sDefn += ((CalcEngine)wbs).Locale().ListSeparator().ToString();
			}
			sDefn += FormatRegion(wbs, wsDefault, clo[area], includeBook, absRows, absCols);
		}
		return sDefn;
	}
	
	static internal IRange GetRangeFromList(IWorksheet ws, CellSpanList rec) {
		// A null default sheet means no sheet prefix, and rows and columns are written absolute,
		// so the text resolves against ws itself.
		string sDefn = FormatRangeList(ws.WorkbookSet, null, rec, false, true, true);
		return ws.Cells[sDefn];
	}

	static internal string FormatRegion(IWorkbookSet wbs, IWorksheet wsDefault, Range2 recRectNeg, bool includeBook, bool abs1, bool abs2) {
		string nErName = wbs.GetAddress(
			recRectNeg.FirstRow(), recRectNeg.FirstColumn(), recRectNeg.LastRow(), recRectNeg.LastColumn(),
			0, 0, abs1, abs2, abs1, abs2, false, ReferenceStyle.A1);
		if (wsDefault != null) {
			// The prefix is put in front only when a default sheet is given; includeBook decides
			// whether it carries the workbook as well.
			nErName = ((CalcEngine)wbs).SheetPrefix((Worksheet2)wsDefault, includeBook) + nErName;
		}
		return nErName;
	}

	static internal IRange GetCellAt(IWorksheet s, Cell r) {
		return s.Cells[r.Row(), r.Column()];
	}

	static internal IRange GetRegionRange(IWorksheet s, Range2 r) {
		return s.Cells[r.FirstRow(), r.FirstColumn(), r.LastRow(), r.LastColumn()];
	}

	static internal Range2 ExpandToMergedArea(IWorksheet s, Range2 rec) {
		// The rectangle is turned into a range, widened by EntireMergeArea, and then turned back
		// into a rectangle.
		rec = GetRegion(GetRegionRange(s, rec).EntireMergeArea);
		return rec;
	}
}
