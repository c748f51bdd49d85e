using TalteVan.Forms;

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
            AdminUi?.Close();
            AdminUi = null;
            ShowAdminUi();
        }
    }
}
