using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Fenmetia.Insight.Configuration;
using System;
using System.Windows.Forms;

using Fenmetia.XDIF;

namespace Fenmetia.XDIF
{
    /// <summary>
    /// Form for managing the Addin. Displays options to enable or disable the add-in on the user's system.
    /// </summary>
    public partial class ManageAddin : Form
    {
        public ManageAddin()
        {
            // Load is hooked before InitializeComponent so the caption formatting below runs once,
            // when the dialog is first shown.
            Load += ManageAddin_Load;
            InitializeComponent();
        }

        /// <summary>
        /// Show to manager
        /// </summary>
        /// <remarks></remarks>
        public void ShowEnable()
        {
            ShowDialog();
        }

        /// <summary>
        /// Handles the Click event to enable the add-in
        /// </summary>
        /// <remarks></remarks>
        private void EnableButton_Click(object sender, EventArgs e)
        {
            // The form stays hidden while the close-Excel prompt and the registration run. It
            // reappears only if the user declines, and nothing is changed then.
            this.Visible = false;
            // The prompt appears only when Excel runs in this session. Refusing returns before any
            // registration change.
            if (ProcessHelpers.IsExcelRunningOnCurrentUserSession() && UserKillProcess() == false)
            {
                this.Visible = true;
                return;
            }
            try
            {
                Registration.RegisterAddIn();
                MessageBox.Show(AppSettingshelpers.ProductName + " successfully enabled.", AppSettingshelpers.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Failed to enable AddIn." + Constants.vbCrLf + Constants.vbCrLf + ex.Message, AppSettingshelpers.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // This runs after success and after failure alike, so a failed attempt also ends the
            // dialog.
            Close();
        }

        /// <summary>
        /// Handles the Click event to disable the add-in
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DisableButton_Click(object sender, EventArgs e)
        {
            this.Visible = false;
            if (ProcessHelpers.IsExcelRunningOnCurrentUserSession() && UserKillProcess() == false)
            {
                this.Visible = true;
                return;
            }
            try
            {
                Registration.UnRegisterAddIn();
                // If UnRegisterAddIn throws, RemoveAddin is skipped and only the error message is
                // shown.
                VisualisationAddinManager.RemoveAddin();
                MessageBox.Show(AppSettingshelpers.ProductName + " successfully disabled.", AppSettingshelpers.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Failed to disable AddIn." + Constants.vbCrLf + Constants.vbCrLf + ex.Message, AppSettingshelpers.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            Close();
        }

        /// <summary>
        /// Fills the product name into the captions
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <remarks></remarks>
        private void ManageAddin_Load(object sender, EventArgs e)
        {
            // The designer captions hold a "{0}" placeholder that receives the product name.
            Text = string.Format(Text, AppSettingshelpers.ProductName);
            AppDescriptionLabel.Text = string.Format(AppDescriptionLabel.Text, AppSettingshelpers.ProductName);
        }

        /// <summary>
        /// Gets whether the user agreed to kill Excel.
        /// </summary>
        internal bool UserKillProcess()
        {
            bool result;
            // Only OK counts as consent. Cancel or closing the dialog's window returns false.
            using (KillProcessDialog myform = new KillProcessDialog())
                result = myform.ShowDialog(this) == DialogResult.OK;
            return result;
        }
    }
}
