#region

using Microsoft.VisualBasic.CompilerServices;
using SpreadsheetGear;

#endregion

namespace TalteVan.MacroSheet.IO.Writer;

/// <summary>
/// Class to write values of a parameter data row
/// </summary>
public class MacroSheetWriter : IMacroSheetWriter
{
    private readonly IWorkbook _activeWorkbook;

    public MacroSheetWriter(IWorkbook adminWorkbook)
    {
        _activeWorkbook = adminWorkbook;
    }

    /// <summary>
    /// Writes a whole data row into the variables range
    /// </summary>
    /// <param name="dataRow">Object of type <c>ExcelDataRow</c> containing all relevant parameters</param>
    public void WriteDataRowToExcelSheet(MacroSheetDataRow dataRow)
    {
        _activeWorkbook.WorkbookSet.GetLock();

        int emptyRowNumber;
        IWorksheet variablesSheet = _activeWorkbook.Worksheets[1];

        // The new row goes into the first of the trailing empty rows, after any blank gaps inside
        // the data.
        emptyRowNumber = MacroSheetHandlingBasics.GetEmptyRowFromVariablesSheet(variablesSheet);

        variablesSheet.Range["A" + Conversions.ToString(emptyRowNumber)].Value = dataRow.ObjectName;
        variablesSheet.Range["B" + Conversions.ToString(emptyRowNumber)].Value = dataRow.ObjectType;
        variablesSheet.Range["C" + Conversions.ToString(emptyRowNumber)].Value = dataRow.ObjectValue;
        variablesSheet.Range["D" + Conversions.ToString(emptyRowNumber)].Value = dataRow.ObjectReadOnlyValue;
        variablesSheet.Range["E" + Conversions.ToString(emptyRowNumber)].Value = dataRow.ObjectValueType;

        _activeWorkbook.WorkbookSet.ReleaseLock();
    }

    /// <summary>
    /// Edits an existing Excel data row and overwrite it with new values
    /// </summary>
    /// <param name="existingDataRow">Existing Excel data row</param>
    /// <param name="newDataRow">new content to be written</param>
    public void EditExcelDataRow(MacroSheetDataRow existingDataRow, MacroSheetDataRow newDataRow)
    {
        _activeWorkbook.WorkbookSet.GetLock();

        IWorksheet variablesWorksheet = _activeWorkbook.Worksheets[1];

        // Only the existing row number is used; the RowNumber of the new row is ignored.
        variablesWorksheet.Range["A" + Conversions.ToString(existingDataRow.RowNumber)].Value =
            newDataRow.ObjectName;
        variablesWorksheet.Range["B" + Conversions.ToString(existingDataRow.RowNumber)].Value =
            newDataRow.ObjectType;
        variablesWorksheet.Range["C" + Conversions.ToString(existingDataRow.RowNumber)].Value =
            newDataRow.ObjectValue;
        variablesWorksheet.Range["D" + Conversions.ToString(existingDataRow.RowNumber)].Value =
            newDataRow.ObjectReadOnlyValue;
        variablesWorksheet.Range["E" + Conversions.ToString(existingDataRow.RowNumber)].Value =
            newDataRow.ObjectValueType;
        _activeWorkbook.WorkbookSet.ReleaseLock();
    }
}
