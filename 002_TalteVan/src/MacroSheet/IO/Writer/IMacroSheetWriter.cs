/*
 * Declares writing a new data row to the sheet and replacing an existing row with a new one.
 */
namespace TalteVan.MacroSheet.IO.Writer
{
    public interface IMacroSheetWriter
    {
        void WriteDataRowToExcelSheet(MacroSheetDataRow dataRow);
        void EditExcelDataRow(MacroSheetDataRow existingDataRow, MacroSheetDataRow newDataRow);
    }
}
