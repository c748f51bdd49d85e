/*
 * Lets the user copy the active SolidWorks model to a new file as a master assembly, optionally
 * under a new master sheet name. The constructor fills every caption from the localized Language
 * resources. The path button opens a save dialog preset from the active document's type and file
 * name, and writes the chosen path into the text box. Copy first settles unsaved macro sheet
 * changes through MacroSheetSaver, then checks the inputs and calls CopyMasterAssembly. The
 * checkbox enables or disables the name box, and that state decides whether a new name or an empty
 * string is passed.
 */
using System;
using System.Windows.Forms;
using TalteVan.My.Resources.Languages;
using TalteVan.MacroSheet;
using SpreadsheetGear.Windows.Forms;
using TalteVan.MacroSheet.IO;
using TalteVan.MacroSheet.Enums;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace TalteVan.Forms
{
    public partial class CopyMasterAssemblyDialog : Form
    {
        public CopyMasterAssemblyDialog()
            : base()
        {
            this.InitializeComponent();
            this.Text = Language.Dlg_ExcelAdmin_miCopyMasterAssembly;
            this.lblPathMasterAssembly.Text = Language.Dlg_CopyMasterAssemblyDialog_lblPathMasterAssembly;
            this.lblNewMasterSheetName.Text = Language.Dlg_CopyMasterAssemblyDialog_lblNewMasterSheetName;
            this.cbxMasterSheetNameStaysTheSame.Text = Language.Dlg_CopyMasterAssemblyDialog_cbxMasterSheetNameStaysTheSame;
            this.btnCancel.Text = Language.Dlg_AssemblyOptions_btnCancel;
            this.btnCopy.Text = Language.Dlg_CopyMasterAssemblyDialog_Copy;
            this.lblMacroSheetWillBeSavedOnCopyInfo.Text = Language.Dlg_CopyMasterAssemblyDialog_lblMacroSheetWillBeSavedOnCopyInfo;
        }


        private static SaveFileDialog CreateMasterAssemblyFileSaveDialog()
        {
            SaveFileDialog returnSaveFileDialog = new SaveFileDialog();
            returnSaveFileDialog.AddExtension = true ;
            returnSaveFileDialog.OverwritePrompt  = true ;
            returnSaveFileDialog.Title =  Language.Info_CopyMasterAssembly;
            returnSaveFileDialog.Filter = Language.FileFilter_Model;

            // GetType here is the SolidWorks document type as an int, not the .NET type. Any other
            // document type keeps the default extension and filter index. FilterIndex is 1-based,
            // so assemblies select the first entry of FileFilter_Model and parts the second.
            switch (MacroSheetMain.GetInstance().GetActiveModelDoc().GetType())
            {
                case (int)swDocumentTypes_e.swDocASSEMBLY:
                    returnSaveFileDialog.DefaultExt = "sldasm";
                    returnSaveFileDialog.FilterIndex = 1;
                    break;
                case (int)swDocumentTypes_e.swDocPART:
                    returnSaveFileDialog.DefaultExt = "sldprt";
                    returnSaveFileDialog.FilterIndex = 2;
                    break;
            }
            // Prefills the current model's name without its extension, e.g.
            // "C:\Models\Frame.sldasm" gives "Frame". AddExtension then appends the extension of
            // the chosen filter.
            returnSaveFileDialog.FileName = System.IO.Path.GetFileNameWithoutExtension(MacroSheetMain.GetInstance().GetActiveModelDoc().GetPathName());
            return returnSaveFileDialog;
        }
            
        
        private void btnSelectMasterAssemblyPath_Click(System.Object sender, System.EventArgs e)
        {
            SaveFileDialog saveFileDialog = CreateMasterAssemblyFileSaveDialog();
            // Cancelling the save dialog leaves any path already entered unchanged.
            if (saveFileDialog.ShowDialog() != DialogResult.OK)
                return;

            tbxPathOfMasterAssembly.Text = saveFileDialog.FileName;
        }

        private void btnCancel_Click(System.Object sender, System.EventArgs e)
        {
            this.Close();
        }
        private void btnCopy_Click(object sender, EventArgs e)
        {
            WorkbookView wbview = MacroSheetMain.GetInstance().AdminUi.AdminWb;
            MacroSheetSaveInfo saveInfo = MacroSheetSaver.GetMacroSheetSaveInfo(wbview);
            // Saving happens before the inputs are checked, so the macro sheet can be saved even
            // when the copy is then abandoned. Save states not listed here skip saving.
            switch (saveInfo)
            {
                case MacroSheetSaveInfo.SaveMacroSheetCentral:
                    MacroSheetSaver.Save(wbview);
                    break;
                case MacroSheetSaveInfo.HasToSaveAsNewMasterSheet:
                    MacroSheetSaver.SaveAsNewMaster(wbview);
                    break;
                case MacroSheetSaveInfo.MacroSheetWasModified:
                    DialogResult dlgResult = System.Windows.Forms.MessageBox.Show(Language.Warning_SavingJustInMasterAssembly
                                                                                    , Language.Warning_SavingJustInMasterAssembly_Header
                                                                                    , MessageBoxButtons.YesNo
                                                                                    , MessageBoxIcon.Warning);

                    // Answering No only skips the save; the copy still goes ahead.
                    if (dlgResult == DialogResult.Yes)
                    {
                        MacroSheetSaver.Save(MacroSheetMain.GetInstance().AdminUi.AdminWb);
                    }
                    break;
            }

            // An empty path, or an unchecked box with an empty name, returns silently and keeps
            // the dialog open for correction.
            if (this.tbxPathOfMasterAssembly.Text.Length == 0 )
                return;

            if (!this.cbxMasterSheetNameStaysTheSame.Checked && this.tbxNewMasterSheetName.Text.Length == 0)
                return;

            // The name box's Enabled state is set by the checkbox handler, so a checked box passes
            // an empty name.
            if(this.tbxNewMasterSheetName.Enabled)
                MacroSheetMain.GetInstance().CopyMasterAssembly(this.tbxPathOfMasterAssembly.Text, this.tbxNewMasterSheetName.Text);
            else
                MacroSheetMain.GetInstance().CopyMasterAssembly(this.tbxPathOfMasterAssembly.Text, "");
            // OK tells the caller that CopyMasterAssembly was run.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
        private void cbxMasterSheetNameStaysTheSame_CheckedChanged( object sender, EventArgs e)
		{
            // The cast assumes this handler is attached only to a CheckBox.
            var cb = (CheckBox)sender;
		    this.tbxNewMasterSheetName.Enabled = !cb.Checked;
        }
    }
}
