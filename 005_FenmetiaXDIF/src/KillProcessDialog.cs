using System;
using System.Windows.Forms;

namespace Fenmetia.XDIF
{
    /// <summary>
    /// Asks the user to close Excel. OK ends the Excel processes of this session; Cancel changes nothing.
    /// </summary>
    public partial class KillProcessDialog : Form
    {
        public KillProcessDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Ends Excel, then closes the dialog with OK.
        /// </summary>
        private void OKButton_Click(object sender, EventArgs e)
        {
            ProcessHelpers.KillExcelOnCurrentUserSession();
            DialogResult = DialogResult.OK;
        }
    }
}
