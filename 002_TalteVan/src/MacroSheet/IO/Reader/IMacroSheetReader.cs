/*
 * Declares reading sheet data rows, either one by row number or all at once.
 */
using System.Collections.Generic;

namespace TalteVan.MacroSheet.IO.Reader
{
    public interface IMacroSheetReader
    {
       MacroSheetDataRow ReadExcelDataRow(ushort rowNumber);
       IList<MacroSheetDataRow> ReadExcelDataRows();
    }
}
