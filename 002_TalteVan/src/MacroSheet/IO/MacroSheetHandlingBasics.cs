/*
 * Finds where the data ends in the variables worksheet by looking only at columns A and B. The
 * reader uses the result as the last row to read, and the writer uses it as the row to append to.
 * The result is also stored in a static field.
 */
#region

using Microsoft.VisualBasic.CompilerServices;
using SpreadsheetGear;

#endregion

namespace TalteVan.MacroSheet.IO;

internal static class MacroSheetHandlingBasics
{
    private static int _emptyRowNumber;

    internal static int EmptyRowNumber => _emptyRowNumber;

    internal static int GetEmptyRowFromVariablesSheet(IWorksheet variablesTable)
    {
        const int startRowIndex = 2;

        int rowIndexConsideringEmptyRows = startRowIndex;
        int emptyConsecutiveSearchResults = 3;

        while (emptyConsecutiveSearchResults != 0)
        {
            string cellEntryFileName = Conversions.ToString(variablesTable.Range["A" + rowIndexConsideringEmptyRows].Value);
            string cellEntryValue4 = Conversions.ToString(variablesTable.Range["B" + rowIndexConsideringEmptyRows].Value);
            if (string.IsNullOrEmpty(cellEntryFileName) && string.IsNullOrEmpty(cellEntryValue4))
            {
                emptyConsecutiveSearchResults -= 1;
            }
            else
            {
                emptyConsecutiveSearchResults = 3;
            }

            rowIndexConsideringEmptyRows++;
        }

        // The loop stops one row past the third consecutive empty row, so subtracting 3 gives the
        // first of those empty rows. For example, with data in rows 2 to 4, the index ends at 8
        // and the result is 5. On an empty sheet, the result is 2.
        _emptyRowNumber = rowIndexConsideringEmptyRows - 3;
        return _emptyRowNumber;
    }
}
