using System;
using System.Globalization;
using System.Windows.Forms;
using SOLROTIA.FrameWork.Common.My.Resources;

namespace SOLROTIA.FrameWork.Common
{
    /// <summary>
    /// Registration dialog opened by License.Register: shows the application and the request code
    /// and takes the serial number. OK hands the serial on in Lic; License.Register checks it.
    /// </summary>
    internal sealed partial class Register : Form
    {
        /// <summary>
        /// A copy of the licence given; its Sn is the serial entered, set when OK is clicked.
        /// </summary>
        internal License Lic { get; private set; }

        public Register(License lic, CultureInfo cultureInfo)
        {
            Lic = new License(lic.ApplicationId, lic.Key1, lic.Sn);
            InitializeComponent();
            Text = Util.GetResLang(() => Language.Register_Title, cultureInfo);
            lblApplication.Text = Util.GetResLang(() => Language.Register_Application, cultureInfo);
            lblRequestcode.Text = Util.GetResLang(() => Language.Register_Requestcode, cultureInfo);
            lblLicense.Text = Util.GetResLang(() => Language.Register_License, cultureInfo);
            cmdRegisterOnline.Text = Util.GetResLang(() => Language.Button_RegisterOnline, cultureInfo);
            cmdOK.Text = Util.GetResLang(() => Language.Button_OK, cultureInfo);
            cmdCancel.Text = Util.GetResLang(() => Language.Button_Cancel, cultureInfo);
            txtApplication.Text = Lic.ApplicationId;
            txtRequestcode.Text = Lic.Key1;
            txtLicense.Text = Lic.Sn;
            ActiveControl = txtLicense;
        }

        private void cmdOK_Click(object sender, EventArgs e)
        {
            Lic.Sn = txtLicense.Text.Trim();
            DialogResult = DialogResult.OK;
        }

        private void cmdRegisterOnline_Click(object sender, EventArgs e)
        {
            Lic.ShowRegisterWebsite();
        }
    }
}
