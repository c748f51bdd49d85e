/*
 * Declares building a component selection string from the fields of one sheet data row.
 */
using TalteVan.MacroSheet.IO;

namespace TalteVan.SwxCommon.ComponentSelectionStrings
{
    internal interface IComponentSelectionString
    {
        string GetComponentSelectionStringFromDataRow(MacroSheetDataRow data);
    }
}
