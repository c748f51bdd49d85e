#region

using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using TalteVan.Configuration;
using TalteVan.My;
using TalteVan.My.Resources.Languages;
using TalteVan.SwxCommon;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using SpreadsheetGear;
using SpreadsheetGear.Windows.Forms;
using SW = SolidWorks.Interop.sldworks;

#endregion

namespace TalteVan.MacroSheet.IO;

/// <summary>
/// Creates a parameter sheet by copying the master template into the work folder and binding it to
/// the active model.
/// </summary>
internal static class MacroSheetCreator
{
    /// <summary>
    /// Creates a new macro sheet depending on if there is an already existing {DPSMS_TYPE} value written in the SWX file
    /// </summary>
    /// <param name="theWorkbookView">
    /// The the workbook view or simply excel sheet that has to be opened again 
    /// by the automatism
    /// </param>
    /// <returns>true if a new sheet was created</returns>
    [SuppressMessage("ReSharper", "SuspiciousTypeConversion.Global")]
    [SuppressMessage("ReSharper", "RedundantNameQualifier")]
    [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
    internal static bool CreateNewSheet(WorkbookView theWorkbookView)
    {
        string sheetPath;
        bool writeDone = false;
        string templatePath = Path.Combine(MyProject.Application.Info.DirectoryPath, "Templates");
        string workPath = MacroSheetMain.GetInstance().Settings.GlobalSettings.SolrotiaMsWorkPath;
        // An empty DPSMS_TYPE property means the model is not yet driven by a sheet, so no
        // confirmation is needed.
        sheetPath = SwxCustomProperties.GetMacroSheetProperty(MacroSheetConstants.PropertySolrotiaMsType);
        if (sheetPath.Length == 0)
        {
            writeDone = CreateNewSheetHelper(workPath, templatePath, theWorkbookView);
        }
        else if (
            MessageBox.Show(
                Language.Info_CurrentAssyAlreadyDriven,
                Language.Info_CurrentAssyAlreadyDriven_Header,
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Warning) == DialogResult.Yes)
        {
            writeDone = CreateNewSheetHelper(workPath, templatePath, theWorkbookView);
        }

        return writeDone;
    }
    
    [SuppressMessage("ReSharper", "SuspiciousTypeConversion.Global")]
    [SuppressMessage("ReSharper", "RedundantNameQualifier")] 
    static bool CreateNewSheetHelper(string workPath, string templatePath, WorkbookView theWorkbookView)
    {
        bool writeDone = false;

        //get the new MacroSheet name from the user
        string fileName = Interaction.InputBox(Language.TextnputExcelFileName);
        // Cancelling the input box yields an empty string, which aborts without creating anything.
        if (fileName.Length == 0)
        {
            return writeDone;
        }

        string baseName = MacroSheetMain.GetInstance().Settings.GlobalSettings.MasterSheetFileName;
        FileInfo baseFile = new(Path.Combine(templatePath, baseName));
        string newSheetPath = Path.Combine(workPath, fileName + MacroSheetMain.GetInstance().Settings.GlobalSettings.ExcelExtension);
        FileInfo newFile = new(newSheetPath);
        // An existing file with that name is never overwritten; the user is warned and false is
        // returned.
        if (!newFile.Exists)
        {
            if (baseFile.Exists)
            {
                baseFile.CopyTo(newSheetPath);

                // set the access rights of the new file depending on its path
                if (newSheetPath.StartsWith(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), StringComparison.OrdinalIgnoreCase))
                {
                    AppConfig.SetFileAccess(newSheetPath);
                }
                
                //first close the active Sheet, then open the new sheet and write the corresponding SWX-Property
                MacroSheetBasics.CloseActiveSheet(theWorkbookView);
                theWorkbookView.ActiveWorkbook = Factory.GetWorkbook(newSheetPath, CultureInfo.CurrentCulture);
                SwxCustomProperties.WriteProperty(
                    MacroSheetMain.GetInstance().GetActiveModelDoc(),
                    MacroSheetConstants.PropertySolrotiaMsType,
                    fileName);
                writeDone = true;
            }
            else
            {
                MessageBox.Show(Language.TextMacroSheetNotExisting, Language.TextMacroSheetNotExisting_Header, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        else
        {
            MessageBox.Show(Language.TextFileAlreadyExists, Language.TextFileAlreadyExists_Header, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        return writeDone;
    }
}
