/*
 * Returns the file name, with its extension, taken from the active document's full path as the
 * selection string, and ignores the row passed in.
 */
using TalteVan.MacroSheet;
using TalteVan.MacroSheet.IO;
using SolidWorks.Interop.sldworks;
using System.IO;

namespace TalteVan.SwxCommon.ComponentSelectionStrings
{
    public class PartComponentSelectionString : IComponentSelectionString
    {
        public string GetComponentSelectionStringFromDataRow(MacroSheetDataRow data)
        {
            string swTemplatePath = MacroSheetMain.GetInstance().GetActiveModelDoc().GetPathName();
            string componentName = Path.GetFileName(swTemplatePath);
            return componentName;
        }
    }
}
