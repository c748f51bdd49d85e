#region

using System.Globalization;
using System.IO;
using System.Windows.Forms;
using TalteVan.MacroSheet.Enums;
using TalteVan.SwxCommon;
using SW = SolidWorks.Interop.sldworks;
using SpreadsheetGear.Windows.Forms;
using SpreadsheetGear;

#endregion

namespace TalteVan.MacroSheet.IO;

internal sealed class MacroSheetLoader
{
    private static string _dpsmsPath;
    private static string _dpsmsType;
    private static string _sheetPath;

    private MacroSheetLoader()
    {
    }

    /// <summary>
    /// Checks at the beginning where to get the correct sheet
    /// </summary>
    /// <param name="activeWorkbookView">the active workbook view</param>
    /// <returns>an information if or what action the user has to do</returns>
    internal static MacroSheetLoadInfo GetMacroSheetLoadInfo(WorkbookView activeWorkbookView)
    {
        MacroSheetLoadInfo requiredAction = MacroSheetLoadInfo.NoMatchingMacroSheetFound;

        _dpsmsPath = MacroSheetMain.GetInstance().Settings.GlobalSettings.SolrotiaMsWorkPath;
        _dpsmsType = SwxCustomProperties.GetMacroSheetProperty(MacroSheetConstants.PropertySolrotiaMsType);
        _sheetPath = Path.Combine(_dpsmsPath, _dpsmsType + MacroSheetMain.GetInstance().Settings.GlobalSettings.ExcelExtension);

        //if there was info in the swx property, an action list for the Excel-Sheet has to be written
        //else, let the user select or create a new Excel-Sheet
            
        if (_dpsmsType.Length > 0)
        {
            requiredAction = MacroSheetLoadInfo.CanLoadMacroSheet;
        }
        else if (_dpsmsType.Length == 0 & MacroSheetMain.GetInstance().ClickedAdminMode)
        {
            if (MacroSheetMain.GetInstance().GetActiveModelDoc() == null)
            {
                requiredAction = MacroSheetLoadInfo.NoSwxFileOpen;
            }
            else
            {
                requiredAction = MacroSheetLoadInfo.HasToCreateNewMacroSheet;
            }
        }
        else if (_dpsmsType.Length == 0 & (MacroSheetMain.GetInstance().ClickedAdminMode == false))
        {
            requiredAction = MacroSheetLoadInfo.NoMatchingMacroSheetFound;
        }

        return requiredAction;
    }

    /// <summary>
    /// Loads the Macro Sheet from the corresponding location
    /// </summary>
    /// <param name="activeWorkbookView">the active workbook view</param>
    /// <returns>information about which state the sheet shows after being loaded</returns>
    internal static MacroSheetLoadState LoadSheet(WorkbookView activeWorkbookView)
    {
        MacroSheetLoadState status = MacroSheetLoadState.NotLoaded;

        // A missing file leaves the current workbook open and returns NotLoaded.
        if (File.Exists(_sheetPath))
        {
            MacroSheetBasics.CloseActiveSheet(activeWorkbookView);
            activeWorkbookView.ActiveWorkbook = Factory.GetWorkbook(_sheetPath, CultureInfo.CurrentCulture);
            // Opening a sheet immediately pushes its parameter values into the model document.
            SwxCustomProperties.WriteParameterTableValuesToModelDoc(activeWorkbookView.ActiveWorkbook);

            // Matching DPSMS_COMPNAME and root component marks this model as the central master;
            // any other model is using a derived copy.
            if (SwxCustomProperties.IsSolrotiaMsCompnameAndRootCompSame())
            {
                status = MacroSheetLoadState.LoadedCentralMasterSheet;
            }
            else
            {
                status = MacroSheetLoadState.LoadedDerivedSheet;
            }
        }

        return status;
    }
}
