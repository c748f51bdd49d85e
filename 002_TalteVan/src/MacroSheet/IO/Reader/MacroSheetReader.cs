#region

using System;
using System.Collections.Generic;
using TalteVan.My.Resources.Languages;
using TalteVan.SwxCommon.ComponentSelectionStrings;
using Microsoft.VisualBasic.CompilerServices;
using SolidWorks.Interop.swconst;
using SpreadsheetGear;
using SW = SolidWorks.Interop.sldworks;

#endregion

namespace TalteVan.MacroSheet.IO.Reader;

public class MacroSheetReader : IMacroSheetReader
{
    private readonly IWorkbook _activeWorkbook;
    private IComponentSelectionString _componentSelectionStringGetter;
    private IWorksheet _variablesTable;

    public MacroSheetReader(IWorkbook adminWorkbook)
    {
        _activeWorkbook = adminWorkbook;
    }

    /// <summary>
    /// Reads a entire data row from the Excel sheet including all parameters as a struct
    /// </summary>
    /// <param name="rowNumber">1-based index of Excel data rows starting from the second row</param>
    /// <returns>Entire ExcelDataRow</returns>
    public MacroSheetDataRow ReadExcelDataRow(ushort rowNumber)
    {
        // The selection-string builder depends on the active document type, so it is chosen anew
        // on every read.
        if (MacroSheetMain.GetInstance().ActiveDocumentType == swDocumentTypes_e.swDocASSEMBLY)
        {
            _componentSelectionStringGetter = new AssemblyComponentSelectionString();
        }
        else
        {
            _componentSelectionStringGetter = new PartComponentSelectionString();
        }

        _activeWorkbook.WorkbookSet.GetLock();

        MacroSheetDataRow selectedRow = new MacroSheetDataRow();

        // Worksheets[1] is the second worksheet, which holds the variables; ExternalAccess writes
        // to the first.
        _variablesTable = _activeWorkbook.Worksheets[1];

        selectedRow.RowNumber = rowNumber;
        selectedRow.ObjectName = Conversions.ToString(_variablesTable.Range["A" + Conversions.ToString(rowNumber)].Value);
        selectedRow.ObjectType = Conversions.ToString(_variablesTable.Range["B" + Conversions.ToString(rowNumber)].Value);
        selectedRow.ObjectValue = Conversions.ToString(_variablesTable.Range["C" + Conversions.ToString(rowNumber)].Value);
        selectedRow.ObjectReadOnlyValue = Conversions.ToString(_variablesTable.Range["D" + Conversions.ToString(rowNumber)].Value);
        selectedRow.ObjectValueType = Conversions.ToString(_variablesTable.Range["E" + Conversions.ToString(rowNumber)].Value);

        // A row with a type but no name matches no branch and keeps the default DataRowType,
        // Empty.
        if (string.IsNullOrEmpty(selectedRow.ObjectName) && string.IsNullOrEmpty(selectedRow.ObjectType))
        {
            selectedRow.DataRowType = MacroSheetDataRow.ExcelDataRowType.Empty;
        }
        else if (!string.IsNullOrEmpty(selectedRow.ObjectName) && string.IsNullOrEmpty(selectedRow.ObjectType))
        {
            selectedRow.DataRowType = MacroSheetDataRow.ExcelDataRowType.Header;
        }
        else if (!string.IsNullOrEmpty(selectedRow.ObjectName) && !string.IsNullOrEmpty(selectedRow.ObjectType))
        {
            selectedRow.DataRowType = MacroSheetDataRow.ExcelDataRowType.Complete;

            selectedRow.ComponentSelectionString =
                _componentSelectionStringGetter.GetComponentSelectionStringFromDataRow(selectedRow);
        }

        // end lock so excel file can be saved by the user
        _activeWorkbook.WorkbookSet.ReleaseLock();

        return selectedRow;
    }

    /// <summary>
    /// Gets all cells in a list of the Excel sheet from row 2 to the last complete line
    /// </summary>
    /// <returns>filled list of <c>ExcelDataRows</c> </returns>
    public IList<MacroSheetDataRow> ReadExcelDataRows()
    {
        const ushort startRowNumber = 2;

        List<MacroSheetDataRow> sheetDataRows = new List<MacroSheetDataRow>();

        // determine the end of the macro sheet data, which ends with consecutive empty rows
        _activeWorkbook.WorkbookSet.GetLock();
        _variablesTable = _activeWorkbook.Worksheets[1];

        // The lock is released before the loop because ReadExcelDataRow takes and releases its own
        // lock per row.
        int lastRowNumber = MacroSheetHandlingBasics.GetEmptyRowFromVariablesSheet(_variablesTable);

        // end lock so excel file can be saved by the user
        _activeWorkbook.WorkbookSet.ReleaseLock();

        // Only Complete rows are returned; header and empty rows between row 2 and the last data
        // row are skipped.
        for (int rowNumber = startRowNumber; rowNumber <= lastRowNumber; rowNumber++)
        {
            MacroSheetDataRow readExcelDataRow = ReadExcelDataRow((ushort)rowNumber);

            if (readExcelDataRow.DataRowType == MacroSheetDataRow.ExcelDataRowType.Complete)
            {
                sheetDataRows.Add(readExcelDataRow);
            }
        }

        return sheetDataRows;
    }
}
