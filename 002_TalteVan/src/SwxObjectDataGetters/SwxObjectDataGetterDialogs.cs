/*
 * Shows the modal option dialogs for components, dimensions and feature folders. Each method
 * returns the option chosen when its dialog closes and disposes the dialog afterwards through its
 * using block.
 */
using TalteVan.Forms;
using TalteVan.MacroSheet;
using TalteVan.Selection;
using SolidWorks.Interop.swconst;
using System;

namespace TalteVan.SwxObjectDataGetters
{
    public sealed class SwxObjectDataGetterDialogs
    {
        /// <summary>
        /// Private so that the class is used only through its static methods.
        /// </summary>
        private SwxObjectDataGetterDialogs()
        {
        }

        public static Tuple<Forms.DialogEnums.AssemblyOptionsEnum, string> ShowComponentDialogAndGetChoice()
        {
            using (AssemblyOptionsDialog frmAssemblyOptions = new AssemblyOptionsDialog())
            {
                frmAssemblyOptions.ShowDialog();

                // The property text from the dialog is trimmed of surrounding spaces and returned
                // as the second item next to the chosen option.
                return new Tuple<Forms.DialogEnums.AssemblyOptionsEnum, string>(frmAssemblyOptions.SelectedOption, frmAssemblyOptions.tbxPropertyValue.Text.Trim());
            }
        }

        public static Forms.DialogEnums.DimensionOptionsEnum ShowDimensionDialogAndGetChoice()
        {
            using (DimensionOptionsDialog dlgDimOptions = new DimensionOptionsDialog())
            {
                dlgDimOptions.ShowDialog();

                return dlgDimOptions.SelectedOption;
            }
        }

        public static Forms.DialogEnums.FeatureFolderOptionsEnum ShowFeatureFolderDialogAndGetChoice()
        {
            // Feature folder options are only offered for part documents
            if (MacroSheetMain.GetInstance().ActiveDocumentType != swDocumentTypes_e.swDocPART)
            {
                // Any document type other than a part returns None without showing a dialog.
                return Forms.DialogEnums.FeatureFolderOptionsEnum.None;
            }

            using (FeatureFolderOptionsDialog dlgFeatureOptions = new FeatureFolderOptionsDialog())
            {
                dlgFeatureOptions.ShowDialog();

                return dlgFeatureOptions.SelectedOption; 
            }
        }
    }
}
