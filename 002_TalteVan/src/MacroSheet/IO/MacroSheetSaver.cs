#region

using System.Windows.Forms;
using TalteVan.MacroSheet.Enums;
using TalteVan.My.Resources.Languages;
using TalteVan.SwxCommon;
using Microsoft.VisualBasic.CompilerServices;
using SpreadsheetGear.Windows.Forms;
using SW = SolidWorks.Interop.sldworks;

#endregion

namespace TalteVan.MacroSheet.IO;

internal sealed class MacroSheetSaver
{
    private MacroSheetSaver()
    {
    }

    /// <summary>
    /// Gets the state the macro sheet and the model are in
    /// </summary>
    /// <param name="adminWorkbook">the sheet that is the products main macro sheet</param>
    /// <returns>Object MacroSheetSaveInfo to let the user press save button</returns>
    internal static MacroSheetSaveInfo GetMacroSheetSaveInfo(WorkbookView adminWorkbook)
    {
        string dpsmsCompName = SwxCustomProperties.GetMacroSheetProperty(MacroSheetConstants.PropertySolrotiaMsCompname);

        var topComp = MacroSheetMain.GetInstance().GetActiveModelDoc().ConfigurationManager.ActiveConfiguration.
            GetRootComponent3(true);

        // If DPSMS_COMPNAME is empty then there must be a new Macro Sheet be set to active
        if (dpsmsCompName.Length == 0)
        {
            return MacroSheetSaveInfo.HasToSaveAsNewMasterSheet;
        }

        // Check if both names are equal, because yes, then only save 
        // not equal then ask the user to save as master or cancel
        if (string.Compare(dpsmsCompName, topComp.Name2, true) == 0)
        {
            return MacroSheetSaveInfo.SaveMacroSheetCentral;
        }
        else
        {
            return MacroSheetSaveInfo.HasToSaveAsNewMasterSheet;
        }
    }

    /// <summary>
    /// Info if the Workbook was modified but not yet saved to decide the saving action
    /// </summary>
    /// <param name="adminWorkbook">the sheet that is the products main macro sheet</param>
    /// <param name="userClosesApplicationOnStartUp">Info if the user wants to close the sheet on start-up</param>
    /// <returns>Object to decide how to save the current Macro Sheet</returns>
    internal static MacroSheetSaveInfo GetSaveInfoForClosingMacroSheet(WorkbookView adminWorkbook, bool userClosesApplicationOnStartUp = false)
    {
        MacroSheetSaveInfo result = MacroSheetSaveInfo.DontSaveBeforeClosing;
        // When closing on start-up nothing is checked and the sheet is never saved.
        if (!userClosesApplicationOnStartUp)
        {
            SW.ModelDoc2 model;
            string dpsmsCompName = SwxCustomProperties.GetMacroSheetProperty(MacroSheetConstants.PropertySolrotiaMsCompname);
            model = MacroSheetMain.GetInstance().GetActiveModelDoc();

            // Do nothing if there is no SWX document is open
            if (model == null) { return result; }
            var topComp = model.ConfigurationManager.ActiveConfiguration.GetRootComponent3(true);

            // If DPSMS_COMPNAME is empty then there must be a new Macro Sheet be set to active
            if (dpsmsCompName.Length == 0)
            {
                result = MacroSheetSaveInfo.HasToSaveAsNewMasterSheet;
                return result; // First check because if this is empty the other comparison cannot be done
            }

            // Check if both names are equal, because yes, then only save 
            // not equal then ask the user to save as master or cancel
            if (Operators.CompareString(dpsmsCompName, topComp.Name2, false) == 0)
            {
                // In the case the excel-Sheet is not identical to the one that is being in the file
                // on the drive for example when hitting the save all button. _
                // Lock workbooks to avoid "workbook has been changed"-Popup
                adminWorkbook.ActiveWorkbook.WorkbookSet.GetLock();
                // Only the central master reports modification; a derived sheet with edits still
                // yields DontSaveBeforeClosing.
                if (adminWorkbook.ActiveWorkbook.IsModified)
                {
                    result = MacroSheetSaveInfo.MacroSheetWasModified;
                }
                adminWorkbook.ActiveWorkbook.WorkbookSet.ReleaseLock();
            }
        }
        return result;
    }

    /// <summary>
    /// Asks the user whether the sheet shall be saved and saves it on confirmation
    /// </summary>
    /// <param name="adminWorkbook">the sheet that is the products main macro sheet</param>
    internal static void SaveAsNewMaster(WorkbookView adminWorkbook)
    {
        DialogResult result = MessageBox.Show(Language.Warning_NotAnMacroSheetAssembly, Language.Warning_NotAnMacroSheetAssembly_Header, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

        if (result == DialogResult.Yes)
        {
            // save the Macro Sheet
            Save(adminWorkbook);
        }
    }

    /// <summary>
    /// Saves the current MacroSheet depending on what the user wants
    /// </summary>
    /// <param name="adminWorkbook">the sheet that is the products main macro sheet</param>
    internal static void Save(WorkbookView adminWorkbook)
    {
        // lock workbooks prior to saving or saveAs, otherwise excel would display an error message
        adminWorkbook.ActiveWorkbook.WorkbookSet.GetLock();
        adminWorkbook.ActiveWorkbook.Save();
        adminWorkbook.ActiveWorkbook.WorkbookSet.ReleaseLock();

        // Component names are written to the model properties after the sheet is saved, binding
        // this assembly as master.
        SwxCustomProperties.WriteComponentNamesInSwxProperties();
    }
}
