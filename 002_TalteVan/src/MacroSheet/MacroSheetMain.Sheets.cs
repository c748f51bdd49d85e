using System.IO;
using System.Windows.Forms;
using SolidWorks.Interop.sldworks;
using TalteVan.Forms;
using TalteVan.My.Resources.Languages;
using TalteVan.SwxCommon;

namespace TalteVan.MacroSheet
{
    /// <summary>The admin form that the sheet commands and dialogs reach through MacroSheetMain.</summary>
    public sealed partial class MacroSheetMain
    {
        internal ExcelAdmin AdminUi { get; private set; }

        /// <summary>Opens the admin form, or brings the open one to the front.</summary>
        internal void ShowAdminUi()
        {
            if (AdminUi == null || AdminUi.IsDisposed)
            {
                AdminUi = new ExcelAdmin();
                AdminUi.FormClosed += (sender, e) => AdminUi = null;
            }
            AdminUi.Show();
            AdminUi.Activate();
        }

        /// <summary>Closes the admin form and opens it again on the active model.</summary>
        internal void RestartAdminUi()
        {
            if (AdminUi != null)
            {
                AdminUi.Close();
            }
            AdminUi = null;
            ShowAdminUi();
        }

        /// <summary>
        /// Copies the active master model to path; the copy becomes the active document. Its macro
        /// sheet (DPSMS_TYPE) is a copy of the model's sheet in the work folder under
        /// newMasterSheetName, or the same sheet when the name is empty. DPSMS_COMPNAME keeps the
        /// master's name, so the admin form opened on the copy refreshes the sheet's names to the
        /// copy's and saving makes the copy a master.
        /// </summary>
        internal void CopyMasterAssembly(string path, string newMasterSheetName)
        {
            ModelDoc2 model = GetActiveModelDoc();
            if (newMasterSheetName.Length > 0)
            {
                string workPath = Settings.GlobalSettings.SolrotiaMsWorkPath;
                string sheetPath = Path.Combine(workPath, SwxCustomProperties.GetMacroSheetProperty(MacroSheetConstants.PropertySolrotiaMsType) + Settings.GlobalSettings.ExcelExtension);
                string newSheetPath = Path.Combine(workPath, newMasterSheetName + Settings.GlobalSettings.ExcelExtension);
                // An existing sheet is never overwritten, as when a new sheet is created.
                if (File.Exists(newSheetPath))
                {
                    MessageBox.Show(Language.TextFileAlreadyExists, Language.TextFileAlreadyExists_Header, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                File.Copy(sheetPath, newSheetPath);
                SwxCustomProperties.WriteProperty(model, MacroSheetConstants.PropertySolrotiaMsType, newMasterSheetName);
            }

            // Saving under the new path makes the copy the active document; the original file
            // stays as it was.
            int errors = 0;
            int warnings = 0;
            if (!model.Extension.SaveAs(path, 0, 1, null, ref errors, ref warnings))
            {
                MessageBox.Show(Language.Warning_MasterAssemblyCouldntBeCopied, Language.Dlg_ExcelAdmin_miCopyMasterAssembly, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }
}
