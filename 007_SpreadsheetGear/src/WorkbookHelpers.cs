/*
 * Holds shared constants and static helpers for a spreadsheet designer interface: dialog names,
 * message texts, file dialog filters, and fixed, ordered arrays of the alignment, underline,
 * operator and filter values that lists offer. ToFormatIndex and FromFormatIndex convert between a
 * FileFormat and its 1-based position in SaveFileFilter. GetFileFormat and RemoveExtension work
 * from a file name's extension. Operators and dynamic filter criteria are turned into display text
 * and parsed back by scanning the same fixed arrays, so parsing depends on every text being
 * distinct. A group of recursive methods keeps the checked states of an IMenuItem tree consistent,
 * pushing a state down to descendants or recomputing parents from their children.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using SpreadsheetGear;

internal class WorkbookHelpers
{
	internal const string AboutDialogName = "AboutDialog";

	internal const string AutoFilterCustomDialogName = "AutoFilterCustomDialog";

	internal const string AutoFilterTop10DialogName = "AutoFilterTop10Dialog";

	internal const string AutoFilterDateDialogName = "AutoFilterDateDialog";

	internal static readonly HAlign[] AllHorizontalAlignments = new HAlign[8]
	{
		HAlign.General,
		HAlign.Left,
		HAlign.Center,
		HAlign.Right,
		HAlign.Fill,
		HAlign.Justify,
		HAlign.Distributed,
		HAlign.CenterAcrossSelection
	};

	/// <summary>
	/// Same order as AllHorizontalAlignments, without General, Fill and CenterAcrossSelection.
	/// </summary>
	internal static readonly HAlign[] ExplicitHorizontalAlignments = new HAlign[5]
	{
		HAlign.Left,
		HAlign.Center,
		HAlign.Right,
		HAlign.Justify,
		HAlign.Distributed
	};

	internal static readonly UnderlineStyle[] AllUnderlineStyles = new UnderlineStyle[5]
	{
		UnderlineStyle.None,
		UnderlineStyle.Single,
		UnderlineStyle.Double,
		UnderlineStyle.SingleAccounting,
		UnderlineStyle.DoubleAccounting
	};

	/// <summary>
	/// Like AllUnderlineStyles, without the two accounting styles.
	/// </summary>
	internal static readonly UnderlineStyle[] BasicUnderlineStyles = new UnderlineStyle[3]
	{
		UnderlineStyle.None,
		UnderlineStyle.Single,
		UnderlineStyle.Double
	};

	internal static readonly VAlign[] VerticalAlignments = new VAlign[5]
	{
		VAlign.Top,
		VAlign.Center,
		VAlign.Bottom,
		VAlign.Justify,
		VAlign.Distributed
	};

	internal const string AutoShapeDialogName = "AutoShapeDialog";

	internal const string ChartExplorerName = "ChartExplorer";

	internal const string ColumnWidthDialogName = "ColumnWidthDialog";

	internal const string DataSeriesDialogName = "DataSeriesDialog";

	internal const string DeleteCellsDialogName = "DeleteCellsDialog";

	internal const string FindReplaceDialogName = "FindReplaceDialog";

	internal const string GoalSeekDialogName = "GoalSeekDialog";

	internal const string GotoDialogName = "GotoDialog";

	internal const string GroupDialogName = "GroupDialog";

	internal const string InsertCellsDialogName = "InsertCellsDialog";

	internal const string OptionsDialogName = "OptionsDialog";

	internal const string PasswordDialogName = "PasswordDialog";

	internal const string PasteSpecialDialogName = "PasteSpecialDialog";

	internal const string RangeExplorerName = "RangeExplorer";

	internal const string RowHeightDialogName = "RowHeightDialog";

	internal const string ShapeExplorerName = "ShapeExplorer";

	internal const string SortExplorerName = "SortExplorer";

	internal const string StandardWidthDialogName = "StandardWidthDialog";

	internal const string TrialDialogName = "TrialDialog";

	internal const string UngroupDialogName = "UngroupDialog";

	internal const string WorkbookExplorerName = "WorkbookExplorer";

	internal const string RedoLabel = "Redo";

	internal const string UndoLabel = "Undo";

	internal const string DialogSheetNotSupportedMessage = "Dialog Sheet Not Supported";

	internal const string MacroSheetNotSupportedMessage = "Macro Sheet Not Supported";

	internal const string VisualBasicModuleSheetNotSupportedMessage = "Visual Basic Module Sheet Not Supported";

	internal const string InvalidWorkbookReferenceMessage = "Invalid Workbook or Display Reference";

	internal const string ProductName = "SpreadsheetGear";

	internal const string DeleteSeriesWarning = "This series will be permanently deleted from the chart.";

	internal const string DeleteShapesWarning = "The selected shapes will be permanently deleted.";

	internal const string DeleteSheetWarning = "This sheet will be permanently deleted from the workbook.";

	internal const string VeryHiddenSheetWarning = "Making the sheet very hidden will make it inaccessible from the user interface.";

	internal const string UnhideSheetWarning = "The sheet will be unhidden in order to display it in the Workbook Designer.";

	internal const string MergeCellsWarning = "Merging cells will cause all data to be lost except for the upper-left most cell.";

	internal const string PrecisionAsDisplayedWarning = "Precision as displayed will cause data to permanently lose accuracy.";

	internal const string RemoveWorkbookWarning = "This workbook will be permanently removed from the workbook set.";

	internal const string ValidationReplaceWarning = "The selection contains more than one type of validation.\r\n\r\nAll validation will be replaced.";

	internal const string ConditionalFormatReplaceWarning = "The selection contains more than one type of conditional format.\r\n\r\nAll conditional formats will be replaced.";

	internal const string InvalidHyperlinkMessage = "Hyperlink must be linked to a valid workbook file.";

	internal const string LockedCellsMessage = "Locked cells cannot be modified when protection is enabled.";

	internal const string LockedShapesMessage = "Locked shapes cannot be modified when protection is enabled.";

	internal const string EditSelectionErrorMessage = "Unable to edit the current selection.";

	/// <summary>
	/// EnsureSingleArea throws with its own literal copy of this text, so editing the text here
	/// does not change the exception message.
	/// </summary>
	internal const string MultipleRangesErrorMessage = "Unable to perform this action on multiple ranges.\r\n\r\nSelect a single range and try again.";

	internal const string DrawingAssemblyLoadErrorMessage = "Unable to load MinoDex.Drawing.dll or MinoDex.Windows.WPF.dll which contain graphics capabilities needed for the current operation.  Add a reference to one of these to your project.  If you still get this exception (common in libraries) try adding a dummy reference such as \"internal static SpreadsheetGear.Drawing.Color _dummyReference;\" for MinoDex.Drawing.dll or \"internal static SpreadsheetGear.Windows.Media.Image _dummyReference = null;\" for MinoDex.Windows.WPF.dll.";

	internal const string FormsIntegrationLoadErrorMessage = "Unable to load MinoDex.Windows.Forms.Integration.dll which contains Windows Forms and WPF integration capabilities.";

	internal const string SilverlightDesignerUnavailableMessage = "Silverlight designer and dialogs not currently available.";

	/// <summary>
	/// ParseOperator searches only this array, so an operator that is left out here can never be
	/// parsed back from its text. None comes first, which makes it the match for the single-space
	/// text.
	/// </summary>
	internal static readonly ConditionOperator[] ConditionOperators = new ConditionOperator[13]
	{
		ConditionOperator.None,
		ConditionOperator.Equal,
		ConditionOperator.NotEqual,
		ConditionOperator.GreaterThan,
		ConditionOperator.GreaterThanOrEqual,
		ConditionOperator.LessThan,
		ConditionOperator.LessThanOrEqual,
		ConditionOperator.BeginsWith,
		ConditionOperator.DoesNotBeginWith,
		ConditionOperator.EndsWith,
		ConditionOperator.DoesNotEndWith,
		ConditionOperator.Contains,
		ConditionOperator.DoesNotContain
	};

	internal const string SilverlightToolkitLoadErrorMessage = "Unable to load the Silverlight Toolkit.";

	internal const string EvaluationVersionTitle = "SpreadsheetGear Evaluation Version";

	internal const string LicenseContactMessage = "Please contact SpreadsheetGear LLC to license SpreadsheetGear for .NET.";

	internal const string XlsxExtension = ".xlsx";

	internal const string XlsmExtension = ".xlsm";

	internal const string XlsExtension = ".xls";

	internal const string TxtExtension = ".txt";

	internal const string CsvExtension = ".csv";

	/// <summary>
	/// Each filter is a "description|pattern" pair, and a dialog's FilterIndex counts these pairs
	/// starting at 1.
	/// </summary>
	internal const string OpenFileFilter = "All Files (*.*)|*.*|Microsoft Excel Workbooks (*.xlsx;*.xlsm;*.xls;*.xlt)|*.xlsx;*.xlsm;*.xls;*.xlt|Text Files (*.txt;*.csv)|*.txt;*.csv";

	/// <summary>
	/// The order of these five entries (xlsx, xlsm, xls, txt, csv) is the 1-based numbering that
	/// ToFormatIndex and FromFormatIndex use.
	/// </summary>
	internal const string SaveFileFilter = "Microsoft Excel Workbook (*.xlsx)|*.xlsx|Microsoft Excel Macro-Enabled Workbook (*.xlsm)|*.xlsm|Microsoft Excel 97-2003 Workbook (*.xls)|*.xls|Unicode Text (*.txt)|*.txt|CSV (Comma delimited) (*.csv)|*.csv";

	internal const string PictureFileFilter = "All Files (*.*)|*.*|All Pictures (*.emf;*.wmf;*.jpg;*.jpeg;*.png;*.bmp;*.dib;*.rle;*.gif)|*.emf;*.wmf;*.jpg;*.jpeg;*.png;*.bmp;*.dib;*.rle;*.gif|Windows Metafile (*.emf;*.wmf)|*.emf;*.wmf|JPEG File Interchange Format (*.jpg;*.jpeg)|*.jpg;*.jpeg|Portable Network Graphics (*.png)|*.png|Windows Bitmap (*.bmp;*.dib;*.rle)|*.bmp;*.dib;*.rle|Graphics Interchange Format (*.gif)|*.gif";

	/// <summary>
	/// ParseCriteria scans only this array, so AboveAverage and BelowAverage, which are not listed,
	/// cannot be parsed back from text.
	/// </summary>
	internal static readonly DynamicFilterCriteria[] AllDynamicFilterCriteria = new DynamicFilterCriteria[32]
	{
		DynamicFilterCriteria.Tomorrow,
		DynamicFilterCriteria.Today,
		DynamicFilterCriteria.Yesterday,
		DynamicFilterCriteria.NextWeek,
		DynamicFilterCriteria.ThisWeek,
		DynamicFilterCriteria.LastWeek,
		DynamicFilterCriteria.NextMonth,
		DynamicFilterCriteria.ThisMonth,
		DynamicFilterCriteria.LastMonth,
		DynamicFilterCriteria.NextQuarter,
		DynamicFilterCriteria.ThisQuarter,
		DynamicFilterCriteria.LastQuarter,
		DynamicFilterCriteria.NextYear,
		DynamicFilterCriteria.ThisYear,
		DynamicFilterCriteria.LastYear,
		DynamicFilterCriteria.YearToDate,
		DynamicFilterCriteria.AllDatesInPeriodJanuary,
		DynamicFilterCriteria.AllDatesInPeriodFebruary,
		DynamicFilterCriteria.AllDatesInPeriodMarch,
		DynamicFilterCriteria.AllDatesInPeriodApril,
		DynamicFilterCriteria.AllDatesInPeriodMay,
		DynamicFilterCriteria.AllDatesInPeriodJune,
		DynamicFilterCriteria.AllDatesInPeriodJuly,
		DynamicFilterCriteria.AllDatesInPeriodAugust,
		DynamicFilterCriteria.AllDatesInPeriodSeptember,
		DynamicFilterCriteria.AllDatesInPeriodOctober,
		DynamicFilterCriteria.AllDatesInPeriodNovember,
		DynamicFilterCriteria.AllDatesInPeriodDecember,
		DynamicFilterCriteria.AllDatesInPeriodQuarter1,
		DynamicFilterCriteria.AllDatesInPeriodQuarter2,
		DynamicFilterCriteria.AllDatesInPeriodQuarter3,
		DynamicFilterCriteria.AllDatesInPeriodQuarter4
	};

	/// <summary>
	/// Returns the 1-based position in SaveFileFilter. The switch numbers the formats with a gap at
	/// 3 and Excel8 on 4, and then every value of 3 or more is lowered by one. Worked through: CSV
	/// 6 becomes 5, UnicodeText 5 becomes 4, Excel8 4 becomes 3, and xlsx and xlsm stay at 1 and 2.
	/// Any format not named in the switch gets Excel8's position, 3.
	/// </summary>
	internal static int ToFormatIndex(FileFormat format)
	{
		int index = format switch
		{
			FileFormat.OpenXMLWorkbook => 1, 
			FileFormat.OpenXMLWorkbookMacroEnabled => 2, 
			FileFormat.UnicodeText => 5, 
			FileFormat.CSV => 6, 
			_ => 4, 
		};
		if (index >= 3)
		{
			index--;
		}
		return index;
	}

	/// <summary>
	/// Undoes ToFormatIndex by raising 3 and above by one before matching, so 3 becomes 4 (Excel8),
	/// 4 becomes 5 (UnicodeText) and 5 becomes 6 (CSV). Any position that is not matched, such as 0
	/// or 6 (which becomes 7), yields Excel8.
	/// </summary>
	internal static FileFormat FromFormatIndex(int index)
	{
		if (index >= 3)
		{
			index++;
		}
		return index switch
		{
			1 => FileFormat.OpenXMLWorkbook, 
			2 => FileFormat.OpenXMLWorkbookMacroEnabled, 
			5 => FileFormat.UnicodeText, 
			6 => FileFormat.CSV, 
			_ => FileFormat.Excel8, 
		};
	}

	/// <summary>
	/// The comparison ignores case through ToLower, so "Book.XLSX" gives OpenXMLWorkbook and the
	/// name is left unchanged. "Book.xlsx" does not end in ".xls", so the order of the checks does
	/// not change the result. An unrecognized or missing extension falls back to OpenXMLWorkbook
	/// with ".xlsx" appended: "report" becomes "report.xlsx" and "data.xlt" becomes
	/// "data.xlt.xlsx".
	/// </summary>
	internal static FileFormat GetFileFormat(string fileName, out string resultFileName)
	{
		resultFileName = fileName;
		FileFormat result;
		if (fileName.ToLower().EndsWith(".xlsx"))
		{
			result = FileFormat.OpenXMLWorkbook;
		}
		else if (fileName.ToLower().EndsWith(".xlsm"))
		{
			result = FileFormat.OpenXMLWorkbookMacroEnabled;
		}
		else if (fileName.ToLower().EndsWith(".xls"))
		{
			result = FileFormat.Excel8;
		}
		else if (fileName.ToLower().EndsWith(".txt"))
		{
			result = FileFormat.UnicodeText;
		}
		else if (fileName.ToLower().EndsWith(".csv"))
		{
			result = FileFormat.CSV;
		}
		else
		{
			result = FileFormat.OpenXMLWorkbook;
			resultFileName = fileName + ".xlsx";
		}
		return result;
	}

	/// <summary>
	/// Strips at most one of the five recognized extensions, matched without regard to case, and
	/// keeps the rest of the name as it was. For example, "Book1.XLSX" becomes "Book1". Any other
	/// extension is left in place.
	/// </summary>
	internal static string RemoveExtension(string fileName)
	{
		if (fileName.ToLower().EndsWith(".xls"))
		{
			fileName = fileName.Remove(fileName.Length - ".xls".Length);
		}
		else if (fileName.ToLower().EndsWith(".xlsx"))
		{
			fileName = fileName.Remove(fileName.Length - ".xlsx".Length);
		}
		else if (fileName.ToLower().EndsWith(".xlsm"))
		{
			fileName = fileName.Remove(fileName.Length - ".xlsm".Length);
		}
		else if (fileName.ToLower().EndsWith(".txt"))
		{
			fileName = fileName.Remove(fileName.Length - ".txt".Length);
		}
		else if (fileName.ToLower().EndsWith(".csv"))
		{
			fileName = fileName.Remove(fileName.Length - ".csv".Length);
		}
		return fileName;
	}

	/// <summary>
	/// None, and any operator not listed, gives a single space rather than an empty string.
	/// ParseOperator maps that space back to None.
	/// </summary>
	internal static string GetOperatorText(ConditionOperator op)
	{
		return op switch
		{
			ConditionOperator.Equal => "Equals", 
			ConditionOperator.NotEqual => "Does not equal", 
			ConditionOperator.GreaterThan => "Greater than", 
			ConditionOperator.GreaterThanOrEqual => "Greater than or equal to", 
			ConditionOperator.LessThan => "Less than", 
			ConditionOperator.LessThanOrEqual => "Less than or equal to", 
			ConditionOperator.BeginsWith => "Begins with", 
			ConditionOperator.DoesNotBeginWith => "Does not begin with", 
			ConditionOperator.EndsWith => "Ends with", 
			ConditionOperator.DoesNotEndWith => "Does not end with", 
			ConditionOperator.Contains => "Contains", 
			ConditionOperator.DoesNotContain => "Does not contain", 
			_ => " ", 
		};
	}

	internal static List<string> GetOperatorTexts(ConditionOperator[] operators)
	{
		List<string> list = new List<string>();
		for (int i = 0; i < operators.Length; i++)
		{
			list.Add(WorkbookHelpers.GetOperatorText(operators[i]));
		}
		return list;
	}

	/// <summary>
	/// The match is exact and case-sensitive, and the first operator in ConditionOperators whose
	/// text matches is returned. Text that matches nothing, including an empty string, gives Equal,
	/// not None.
	/// </summary>
	internal static ConditionOperator ParseOperator(string text)
	{
		for (int i = 0; i < ConditionOperators.Length; i++)
		{
			ConditionOperator op = ConditionOperators[i];
			if (string.Equals(WorkbookHelpers.GetOperatorText(op), text))
			{
				return op;
			}
		}
		return ConditionOperator.Equal;
	}

	/// <summary>
	/// Builds readable text from the enum name by fixed character offsets, so the names must keep
	/// their current spelling for this to work.
	/// </summary>
	internal static string GetCriteriaText(DynamicFilterCriteria criteria)
	{
		switch (criteria)
		{
		case DynamicFilterCriteria.Today:
		case DynamicFilterCriteria.Yesterday:
		case DynamicFilterCriteria.Tomorrow:
			return criteria.ToString();
		case DynamicFilterCriteria.ThisWeek:
		case DynamicFilterCriteria.LastWeek:
		case DynamicFilterCriteria.NextWeek:
		case DynamicFilterCriteria.ThisMonth:
		case DynamicFilterCriteria.LastMonth:
		case DynamicFilterCriteria.NextMonth:
		case DynamicFilterCriteria.ThisQuarter:
		case DynamicFilterCriteria.LastQuarter:
		case DynamicFilterCriteria.NextQuarter:
		case DynamicFilterCriteria.ThisYear:
		case DynamicFilterCriteria.LastYear:
		case DynamicFilterCriteria.NextYear:
			// "This", "Last" and "Next" are all four letters long, so a space at index 4 gives
			// "This Week", "Last Month" or "Next Year".
			return criteria.ToString().Insert(4, " ");
		case DynamicFilterCriteria.YearToDate:
			// "YearToDate" becomes "Year ToDate" after the first insert. The second insert at 7
			// then falls after "To", giving "Year To Date".
			return criteria.ToString().Insert(4, " ").Insert(7, " ");
		case DynamicFilterCriteria.AllDatesInPeriodJanuary:
		case DynamicFilterCriteria.AllDatesInPeriodFebruary:
		case DynamicFilterCriteria.AllDatesInPeriodMarch:
		case DynamicFilterCriteria.AllDatesInPeriodApril:
		case DynamicFilterCriteria.AllDatesInPeriodMay:
		case DynamicFilterCriteria.AllDatesInPeriodJune:
		case DynamicFilterCriteria.AllDatesInPeriodJuly:
		case DynamicFilterCriteria.AllDatesInPeriodAugust:
		case DynamicFilterCriteria.AllDatesInPeriodSeptember:
		case DynamicFilterCriteria.AllDatesInPeriodOctober:
		case DynamicFilterCriteria.AllDatesInPeriodNovember:
		case DynamicFilterCriteria.AllDatesInPeriodDecember:
			// Removing the 16 characters of the "AllDatesInPeriod" prefix leaves the month name,
			// for example "January".
			return criteria.ToString().Remove(0, 16);
		case DynamicFilterCriteria.AllDatesInPeriodQuarter1:
		case DynamicFilterCriteria.AllDatesInPeriodQuarter2:
		case DynamicFilterCriteria.AllDatesInPeriodQuarter3:
		case DynamicFilterCriteria.AllDatesInPeriodQuarter4:
			// After the prefix is removed, "Quarter1" gets a space at index 7 and becomes "Quarter
			// 1".
			return criteria.ToString().Remove(0, 16).Insert(7, " ");
		default:
			// Any criteria not listed above, such as AboveAverage, is shown as its bare enum name.
			return criteria.ToString();
		}
	}

	internal static List<string> GetCriteriaTexts(DynamicFilterCriteria[] criteria)
	{
		List<string> list = new List<string>();
		for (int i = 0; i < criteria.Length; i++)
		{
			list.Add(WorkbookHelpers.GetCriteriaText(criteria[i]));
		}
		return list;
	}

	/// <summary>
	/// As with ParseOperator, the match is exact and case-sensitive, and text that matches nothing
	/// falls back to Today.
	/// </summary>
	internal static DynamicFilterCriteria ParseCriteria(string text)
	{
		for (int i = 0; i < AllDynamicFilterCriteria.Length; i++)
		{
			DynamicFilterCriteria criteria = AllDynamicFilterCriteria[i];
			if (string.Equals(WorkbookHelpers.GetCriteriaText(criteria), text))
			{
				return criteria;
			}
		}
		return DynamicFilterCriteria.Today;
	}

	/// <summary>
	/// Returns false only for AboveAverage and BelowAverage. Every other value gives true,
	/// including values that are not in AllDynamicFilterCriteria.
	/// </summary>
	internal static bool IsDynamicCriteria(DynamicFilterCriteria criteria)
	{
		if (criteria == DynamicFilterCriteria.AboveAverage || criteria == DynamicFilterCriteria.BelowAverage)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Appends in array order and does not clear the list first. AddStrings below works the same
	/// way.
	/// </summary>
	internal static void AddItems(System.Collections.IList list, CheckableItem[] items)
	{
		for (int i = 0; i < items.Length; i++)
		{
			list.Add(items[i]);
		}
	}

	internal static void AddStrings(System.Collections.IList list, List<string> items)
	{
		for (int i = 0; i < items.Count; i++)
		{
			list.Add(items[i]);
		}
	}

	/// <summary>
	/// Removes only the first existing entry, if there is one, and then appends every item. For
	/// example, a list [a, b] with items [x, y] becomes [b, x, y].
	/// </summary>
	internal static void ReplaceItems(System.Collections.IList list, IMenuItem[] items)
	{
		if (list.Count > 0)
		{
			list.RemoveAt(0);
		}
		for (int i = 0; i < items.Length; i++)
		{
			list.Add(items[i]);
		}
	}

	/// <summary>
	/// Pushes the item's checked state down to all descendants, recursing depth-first.
	/// </summary>
	internal static void PropagateChecked(IMenuItem item)
	{
		bool flag = item.IsChecked;
		int num = item.ChildCount;
		for (int i = 0; i < num; i++)
		{
			IMenuItem child = item.GetChildAt(i);
			// The child is set before the recursive call because the call reads the child's own
			// IsChecked value to pass on to its children.
			child.IsChecked = flag;
			WorkbookHelpers.PropagateChecked(child);
		}
	}

	/// <summary>
	/// Works bottom-up. The first pass recurses into every child that has children, so deeper
	/// levels are settled first. The second pass sets each such child checked only if all of its
	/// own children are checked. The item passed in is never changed. If no child has children, the
	/// method returns without changing anything. For example, a child with sub-items checked and
	/// unchecked ends up unchecked.
	/// </summary>
	internal static void RefreshChildStates(IMenuItem item)
	{
		bool flag = false;
		int num = item.ChildCount;
		for (int i = 0; i < num; i++)
		{
			IMenuItem child = item.GetChildAt(i);
			if (child.ChildCount > 0)
			{
				flag = true;
				WorkbookHelpers.RefreshChildStates(child);
			}
		}
		if (!flag)
		{
			return;
		}
		for (int j = 0; j < num; j++)
		{
			IMenuItem child = item.GetChildAt(j);
			if (child.ChildCount > 0)
			{
				WorkbookHelpers.UpdateParentChecked(child);
			}
		}
	}

	/// <summary>
	/// Sets the item checked only when every child is checked, and stops at the first unchecked
	/// child. An item with no children is set to checked.
	/// </summary>
	internal static void UpdateParentChecked(IMenuItem item)
	{
		bool flag = true;
		int num = item.ChildCount;
		for (int i = 0; i < num; i++)
		{
			if (!item.GetChildAt(i).IsChecked)
			{
				flag = false;
				break;
			}
		}
		item.IsChecked = flag;
	}

	/// <summary>
	/// Walks up from the item's parent to the root, recomputing each ancestor from its children.
	/// The item itself is not recomputed. Each parent is updated before the recursion moves up, so
	/// the grandparent sees the new value.
	/// </summary>
	internal static void UpdateTreeState(IMenuItem item)
	{
		IMenuItem parent = item.Parent;
		if (parent != null)
		{
			WorkbookHelpers.UpdateParentChecked(parent);
			WorkbookHelpers.UpdateTreeState(parent);
		}
	}

	internal static void Reserved()
	{
	}

	/// <summary>
	/// The arguments are in the order minimum, value, maximum. For example, Clamp(0, 15, 10) gives
	/// 10 and Clamp(0, -2, 10) gives 0.
	/// </summary>
	internal static int Clamp(int minimum, int value, int maximum)
	{
		if (value >= minimum)
		{
			if (value > maximum)
			{
				return maximum;
			}
			return value;
		}
		return minimum;
	}

	/// <summary>
	/// Throws InvalidOperationException when the range has more than one area, such as a
	/// multi-range selection. A single area lets the call return normally.
	/// </summary>
	internal static void EnsureSingleArea(IRange range)
	{
		if (range.AreaCount > 1)
		{
			throw new InvalidOperationException("Unable to perform this action on multiple ranges.\r\n\r\nSelect a single range and try again.");
		}
	}

	/// <summary>
	/// Compares each position with ordinal, case-sensitive string equality, after first checking
	/// that the counts match. Each list element is cast to string, so an element of another type
	/// throws InvalidCastException. Null entries in both places count as equal.
	/// </summary>
	internal static bool SequenceEquals(string[] values, System.Collections.IList list)
	{
		if (values.Length == list.Count)
		{
			for (int i = 0; i < values.Length; i++)
			{
				string text = values[i];
				string text2 = (string)list[i];
				if (!string.Equals(text, text2))
				{
					return false;
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Null entries are skipped. An empty array, or one where every entry is null, gives false.
	/// </summary>
	internal static bool AnyChecked(CheckableItem[] items)
	{
		for (int i = 0; i < items.Length; i++)
		{
			CheckableItem item = items[i];
			if (item != null && item.IsChecked)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// UseShellExecute makes the operating system open the target with its associated program, so a
	/// document path or a web address both work. Disposing the Process object right after Start
	/// releases only the handle; the launched program keeps running. Start throws if nothing is
	/// associated with the target.
	/// </summary>
	internal static void OpenFile(string fileName)
	{
		Process process = new Process();
		using (process)
		{
			process.StartInfo.Arguments = "";
			process.StartInfo.CreateNoWindow = false;
			process.StartInfo.FileName = fileName;
			process.StartInfo.RedirectStandardOutput = false;
			process.StartInfo.UseShellExecute = true;
			process.Start();
		}
	}

	/// <summary>
	/// Goes through OpenFile, so the page opens in whatever program the system associates with web
	/// addresses.
	/// </summary>
	internal static void OpenPurchasePage()
	{
		WorkbookHelpers.OpenFile("https://www.vendor.example/downloads/purchase.aspx");
	}

	/// <summary>
	/// Text longer than maxLength is cut to maxLength - 3 characters and padded with dots up to
	/// exactly maxLength. For example, "Spreadsheet" with 8 becomes "Sprea...". Shorter text is
	/// returned unchanged. A maxLength below 3 makes Substring throw once truncation is needed.
	/// </summary>
	internal static string Truncate(string text, int maxLength)
	{
		if (text.Length > maxLength)
		{
			text = text.Substring(0, maxLength - 3);
			text = text.PadRight(maxLength, '.');
		}
		return text;
	}
}
