using System;
using SpreadsheetGear;

/// <summary>
/// Turns between the view's cell areas (Range2, Cell, CellSpanList) and the ranges of the API,
/// and gives the texts the view shows for them: addresses, labels, names, and hyperlink targets.
/// </summary>
internal static class HyperlinkLookup
{
	internal static Range2 ToCellRange(IRange range)
	{
		return new Range2(range.Row, range.Column, range.Row + range.RowCount - 1, range.Column + range.ColumnCount - 1);
	}

	internal static Range2 GetCachedRange(IRange range)
	{
		return ToCellRange(range);
	}

	internal static IRange ToRange(IWorksheet sheet, Cell cell)
	{
		return sheet.Cells[cell.Row(), cell.Column()];
	}

	internal static IRange ToRange(IWorksheet sheet, Range2 area)
	{
		return sheet.Cells[area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn()];
	}

	/// <summary>
	/// All the areas as one range, in order; an empty list gives null.
	/// </summary>
	internal static IRange ToRange(IWorksheet sheet, CellSpanList areas)
	{
		IRange result = null;
		for (int i = 0; i < areas.Count(); i++)
		{
			IRange area = ToRange(sheet, areas[i]);
			result = result == null ? area : sheet.Cells[result.Address + "," + area.Address];
		}
		return result;
	}

	internal static void AddAreas(IRange range, CellSpanList spans)
	{
		for (int i = 0; i < range.AreaCount; i++)
		{
			spans.Add(ToCellRange(range.GetArea(i)));
		}
	}

	/// <summary>
	/// The area grown until no merged cell lies partly outside it.
	/// </summary>
	internal static Range2 ExpandMerged(IWorksheet sheet, Range2 area)
	{
		while (true)
		{
			Range2 merged = ToCellRange(ToRange(sheet, area).EntireMergeArea);
			merged.ExpandToInclude(area);
			if (merged.MatchesExactly(area))
			{
				return area;
			}
			area = merged;
		}
	}

	internal static string FormatAddress(IRange range, bool relative)
	{
		return range.GetAddress(!relative, !relative, GetReferenceStyle(range), false, null);
	}

	internal static string FormatAddress(IWorksheet sheet, int row, int column, bool relative)
	{
		return FormatAddress(sheet.Cells[row, column], relative);
	}

	/// <summary>
	/// The name box text of a range: its top-left cell's address.
	/// </summary>
	internal static string FormatLabel(IRange range)
	{
		return FormatAddress(range[0, 0], true);
	}

	/// <summary>
	/// A name without the sheet that scopes it.
	/// </summary>
	internal static string FormatName(IName name)
	{
		string text = name.Name;
		int bang = text.LastIndexOf('!');
		return bang < 0 ? text : text.Substring(bang + 1);
	}

	internal static bool IsSheetScoped(IName name)
	{
		BondFunctions.NameReference reference = name as BondFunctions.NameReference;
		return reference != null && !reference.IsWorkbookDefined();
	}

	internal static bool IsScopedTo(IName name, IWorksheet sheet)
	{
		BondFunctions.NameReference reference = name as BondFunctions.NameReference;
		return reference != null && reference.Worksheet() == sheet;
	}

	/// <summary>
	/// The address of a range as one key, with its sheet and workbook.
	/// </summary>
	internal static string ᜂ(IRange range)
	{
		return range.GetAddress(true, true, ReferenceStyle.A1, true, null);
	}

	internal static string GetCachedLocalAddress(IRange range)
	{
		return range.GetAddress(false, false, GetReferenceStyle(range), false, null);
	}

	/// <summary>
	/// The address an undo entry names a range by.
	/// </summary>
	internal static string GetRangeText(IRange range)
	{
		return range.GetAddress(false, false, GetReferenceStyle(range), false, null);
	}

	/// <summary>
	/// How many cells of the range hold a value.
	/// </summary>
	internal static int GetCellCount(IRange range)
	{
		int count = 0;
		foreach (IRange cell in range)
		{
			if (cell.Value != null)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// The hyperlink of a cell, or null.
	/// </summary>
	internal static IHyperlink GetLink(IRange cell)
	{
		IHyperlinks links = cell.Hyperlinks;
		return links.Count > 0 ? links[0] : null;
	}

	/// <summary>
	/// The range a cell's hyperlink goes to in this workbook, or null.
	/// </summary>
	internal static IRange GetTarget(IRange cell)
	{
		IHyperlink link = GetLink(cell);
		if (link == null || !string.IsNullOrEmpty(link.Address) || string.IsNullOrEmpty(link.SubAddress))
		{
			return null;
		}
		return FindTarget(cell, link.SubAddress);
	}

	/// <summary>
	/// The range a reference (Sheet1!A1, A1, or a name) points at from the range's sheet; null
	/// when it points at nothing.
	/// </summary>
	internal static IRange FindTarget(IRange range, string reference)
	{
		if (string.IsNullOrEmpty(reference))
		{
			return null;
		}
		IWorkbook book = range.Worksheet.Workbook;
		int bang = reference.LastIndexOf('!');
		IWorksheet sheet = range.Worksheet;
		string local = reference;
		if (bang > 0)
		{
			string sheetName = reference.Substring(0, bang).Trim('\'');
			sheet = book.Sheets[sheetName] as IWorksheet;
			local = reference.Substring(bang + 1);
			if (sheet == null)
			{
				return null;
			}
		}
		IName name = sheet.Names[local] ?? book.Names[local];
		if (name != null)
		{
			return name.RefersToRange;
		}
		try
		{
			return sheet.Cells[local];
		}
		catch (ArgumentException)
		{
			return null;
		}
	}

	private static ReferenceStyle GetReferenceStyle(IRange range)
	{
		return range.WorkbookSet.ReferenceStyle;
	}
}
