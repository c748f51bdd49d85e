/*
 * Holds the grid limits and value checks for sheets, ranges and the workbook set, in two static
 * classes. RangeUtil owns every constant and does each check. MetricsProvider only forwards to
 * RangeUtil, so a limit changed in RangeUtil changes both. The Is and ᜁ/ᜄ members return a bool.
 * The Validate, Check and ᜅ/ᜆ members throw instead, so callers pick whichever fits.
 */
using System;
using SpreadsheetGear;

/// <summary>
/// The grid's limits and the checks of values set on sheets, ranges and the workbook set: rows
/// 0..1048575, columns 0..16383, and the limits of widths, heights, text and names. The Is
/// methods answer; the others throw ArgumentOutOfRangeException or ArgumentException.
/// </summary>
internal static class RangeUtil
{
	/// <summary>
	/// Zero-based, so 1048575 allows 1048576 rows, which is 2^20.
	/// </summary>
	internal const int LastRow = 1048575;
	/// <summary>
	/// Zero-based, so 16383 allows 16384 columns, which is 2^14.
	/// </summary>
	internal const int LastColumn = 16383;
	internal const int MaxTextLength = 32767;
	internal const int MaxFormulaLength = 8192;
	internal const int MaxSheetNameLength = 31;
	internal const double MaxColumnWidth = 255;
	internal const double MaxRowHeight = 409;
	internal const int MaxIndent = 15;

	internal static bool IsValidRow(int row)
	{
		// Both ends are inclusive: 0 and 1048575 pass, while -1 and 1048576 fail.
		return row >= 0 && row <= LastRow;
	}

	internal static bool IsValidColumn(int column)
	{
		return column >= 0 && column <= LastColumn;
	}

	internal static bool IsValidCell(int row, int column)
	{
		return IsValidRow(row) && IsValidColumn(column);
	}

	internal static bool IsValidColumnRange(int firstColumn, int lastColumn)
	{
		// Both ends must be valid columns and in order. A single column such as (5, 5) passes;
		// (10, 3) fails even though both columns are valid.
		return IsValidColumn(firstColumn) && IsValidColumn(lastColumn) && firstColumn <= lastColumn;
	}

	internal static bool IsValidRowRange(int firstRow, int lastRow)
	{
		return IsValidRow(firstRow) && IsValidRow(lastRow) && firstRow <= lastRow;
	}

	/// <summary>
	/// The arguments are a first-corner and last-corner pair. For example, (0, 0, 0, 16384) fails
	/// on its last column.
	/// </summary>
	internal static bool IsValidRange(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		return IsValidRowRange(firstRow, lastRow) && IsValidColumnRange(firstColumn, lastColumn);
	}

	internal static bool ᜁ(int row)
	{
		return IsValidRow(row);
	}

	internal static bool ᜄ(int column)
	{
		return IsValidColumn(column);
	}

	internal static bool ᜁ(int row, int column)
	{
		return IsValidCell(row, column);
	}

	internal static bool IsValid(Calculation calculation)
	{
		// Only these three named values pass. Any other integer cast to Calculation returns false.
		return calculation == Calculation.Manual || calculation == Calculation.Automatic || calculation == Calculation.SemiAutomatic;
	}

	internal static bool IsValid(ReferenceStyle referenceStyle)
	{
		return referenceStyle == ReferenceStyle.A1 || referenceStyle == ReferenceStyle.R1C1;
	}

	internal static void ValidateRow(int row)
	{
		// The exception carries the parameter name "row" and the rejected value.
		if (!IsValidRow(row))
			throw new ArgumentOutOfRangeException("row", row, "Row must be between 0 and " + LastRow + ".");
	}

	internal static void ValidateColumn(int column)
	{
		if (!IsValidColumn(column))
			throw new ArgumentOutOfRangeException("column", column, "Column must be between 0 and " + LastColumn + ".");
	}

	internal static void ᜅ(int row, int column)
	{
		ValidateRow(row);
		ValidateColumn(column);
	}

	/// <summary>
	/// Each corner is checked as a cell, row before column. The first corner is checked before the
	/// last, and the two corners are not compared with each other.
	/// </summary>
	internal static void ᜁ(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		ᜅ(firstRow, firstColumn);
		ᜅ(lastRow, lastColumn);
	}

	internal static void ᜆ(int firstColumn, int lastColumn)
	{
		// Uses the same ordered-range test as IsValidColumnRange. The exception names "column" for
		// a failure at either end and carries no value.
		if (!IsValidColumnRange(firstColumn, lastColumn))
			throw new ArgumentOutOfRangeException("column", "Columns must lie between 0 and " + LastColumn + ", first to last.");
	}

	/// <summary>
	/// The number of sheets in a new workbook: 1 to 255.
	/// </summary>
	internal static void ᜅ(int sheetCount)
	{
		// Both ends are inclusive: 1 and 255 pass, while 0 and 256 throw.
		if (sheetCount < 1 || sheetCount > 255)
			throw new ArgumentOutOfRangeException("value", sheetCount, "SheetsInNewWorkbook must be between 1 and 255.");
	}

	internal static void ValidateWidth(double width)
	{
		// Both ends are inclusive: 0 and 255 pass, and 255.5 throws.
		if (width < 0 || width > MaxColumnWidth)
			throw new ArgumentOutOfRangeException("value", width, "Column width must be between 0 and " + MaxColumnWidth + ".");
	}

	internal static void ValidateRowHeight(double height)
	{
		// Both ends are inclusive: 409 passes and 409.5 throws.
		if (height < 0 || height > MaxRowHeight)
			throw new ArgumentOutOfRangeException("value", height, "Row height must be between 0 and " + MaxRowHeight + ".");
	}

	internal static void CheckTextLength(int length)
	{
		// Only the upper bound is tested: a length of 32767 passes and 32768 throws.
		if (length > MaxTextLength)
			throw new ArgumentException("Text cannot be longer than " + MaxTextLength + " characters.");
	}

	internal static void ValidateFormulaLength(int length)
	{
		// A length of 8192 passes and 8193 throws.
		if (length > MaxFormulaLength)
			throw new ArgumentException("A formula cannot be longer than " + MaxFormulaLength + " characters.");
	}

	internal static void CheckIndent(int indent)
	{
		// Both ends are inclusive: 0 and 15 pass, while -1 and 16 throw.
		if (indent < 0 || indent > MaxIndent)
			throw new ArgumentOutOfRangeException("value", indent, "IndentLevel must be between 0 and " + MaxIndent + ".");
	}

	internal static void CheckPattern(Pattern pattern)
	{
		// Enum.IsDefined accepts only declared members, so a number cast to Pattern that matches
		// none of them throws.
		if (!Enum.IsDefined(typeof(Pattern), pattern))
			throw new ArgumentException("Invalid Pattern.");
	}

	/// <summary>
	/// A sheet name is 1 to 31 characters, without : \ / ? * [ ] and not starting or ending with
	/// an apostrophe.
	/// </summary>
	internal static void ValidateSheetName(string name)
	{
		// The conditions are tested left to right, so the null and length checks come before any
		// indexing. An empty name therefore never reaches name[0]. For example, "'Q1" and "A[1]"
		// fail, while "Q'1" passes.
		if (name == null || name.Length == 0 || name.Length > MaxSheetNameLength ||
			name.IndexOfAny(new char[] { ':', '\\', '/', '?', '*', '[', ']' }) >= 0 ||
			name[0] == '\'' || name[name.Length - 1] == '\'')
			throw new ArgumentException("Invalid sheet name '" + name + "'.");
	}

	/// <summary>
	/// Text kept for a validation's messages: never null, at most 255 characters.
	/// </summary>
	internal static string Normalize(string text)
	{
		if (text == null)
			return "";
		// Substring keeps the first 255 characters, so text of 300 characters comes back as 255.
		// Null becomes a zero-length string.
		return text.Length > 255 ? text.Substring(0, 255) : text;
	}
}

/// <summary>
/// The same limits under the names the formula, clipboard and drawing code uses.
/// </summary>
internal static class MetricsProvider
{
	internal static bool IsValidRow(int row)
	{
		// Each member of this class forwards its arguments unchanged.
		return RangeUtil.IsValidRow(row);
	}

	internal static bool IsValidColumn(int column)
	{
		return RangeUtil.IsValidColumn(column);
	}

	internal static bool IsValidCell(int row, int column)
	{
		return RangeUtil.IsValidCell(row, column);
	}

	internal static bool IsValidRows(int firstRow, int lastRow)
	{
		return RangeUtil.IsValidRowRange(firstRow, lastRow);
	}

	internal static bool IsValidColumns(int firstColumn, int lastColumn)
	{
		return RangeUtil.IsValidColumnRange(firstColumn, lastColumn);
	}

	/// <summary>
	/// IsValidArea, IsValidRange and ᜀ all run the same check.
	/// </summary>
	internal static bool IsValidArea(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		return RangeUtil.IsValidRange(firstRow, firstColumn, lastRow, lastColumn);
	}

	internal static bool IsValidRange(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		return RangeUtil.IsValidRange(firstRow, firstColumn, lastRow, lastColumn);
	}

	internal static bool ᜀ(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		return RangeUtil.IsValidRange(firstRow, firstColumn, lastRow, lastColumn);
	}

	internal static bool ᜁ(int row, int column)
	{
		return RangeUtil.IsValidCell(row, column);
	}

	internal static bool ᜁ(int row)
	{
		return RangeUtil.IsValidRow(row);
	}

	internal static bool ᜄ(int column)
	{
		return RangeUtil.IsValidColumn(column);
	}

	internal static bool SpansAllRows(int firstRow, int lastRow)
	{
		// True only for the exact full span: (0, 1048575) is true and (0, 1048574) is false.
		return firstRow == 0 && lastRow == RangeUtil.LastRow;
	}

	internal static bool SpansAllColumns(int firstColumn, int lastColumn)
	{
		return firstColumn == 0 && lastColumn == RangeUtil.LastColumn;
	}

	internal static bool IsValidHAlign(HAlign value)
	{
		// Accepts any value numerically between General and Distributed. This relies on the
		// declared order of HAlign, unlike the VAlign check, which tests membership.
		return value >= HAlign.General && value <= HAlign.Distributed;
	}

	internal static bool IsValid(VAlign value)
	{
		return Enum.IsDefined(typeof(VAlign), value);
	}

	internal static void ValidateRow(int row)
	{
		RangeUtil.ValidateRow(row);
	}

	internal static void ValidateColumn(int column)
	{
		RangeUtil.ValidateColumn(column);
	}

	internal static void ᜊ(int column)
	{
		RangeUtil.ValidateColumn(column);
	}

	internal static void ᜇ(int row)
	{
		RangeUtil.ValidateRow(row);
	}

	internal static void CheckCell(int row, int column)
	{
		// The row is checked first, so when both are bad the row error is thrown.
		RangeUtil.ᜅ(row, column);
	}

	internal static void CheckIndent(int indent)
	{
		RangeUtil.CheckIndent(indent);
	}

	internal static void CheckTextLength(int length)
	{
		RangeUtil.CheckTextLength(length);
	}

	/// <summary>
	/// A row height in points.
	/// </summary>
	internal static void CheckWidth(double height)
	{
		// Runs the row-height check, with limits of 0 to 409 inclusive.
		RangeUtil.ValidateRowHeight(height);
	}

	internal static void ValidateRowHeight(double height)
	{
		RangeUtil.ValidateRowHeight(height);
	}

	internal static string Sanitize(string text)
	{
		// Same result as RangeUtil.Normalize: null comes back empty, and anything longer than 255
		// characters is cut to 255.
		return RangeUtil.Normalize(text);
	}
}
