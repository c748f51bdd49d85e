using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using SOLROTIA.FrameWork.Common.My.Resources;

namespace SOLROTIA.FrameWork.Common
{
    /// <summary>
    /// Registration dialog opened by License.Register: shows the application and the request code
    /// and takes the serial number. OK hands the serial on in Lic; License.Register checks it.
    /// </summary>
    internal sealed class Register : Form
    {
        private Label lblApplication;
        private TextBox txtApplication;
        private Label lblRequestcode;
        private TextBox txtRequestcode;
        private Label lblLicense;
        private TextBox txtLicense;
        private Button cmdRegisterOnline;
        private Button cmdOK;
        private Button cmdCancel;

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

        private void InitializeComponent()
        {
            lblApplication = new Label { Location = new Point(12, 15), Size = new Size(120, 20) };
            txtApplication = new TextBox { Location = new Point(140, 12), Size = new Size(260, 20), ReadOnly = true, Name = "txtApplication" };
            lblRequestcode = new Label { Location = new Point(12, 43), Size = new Size(120, 20) };
            txtRequestcode = new TextBox { Location = new Point(140, 40), Size = new Size(260, 20), ReadOnly = true, Name = "txtRequestcode" };
            lblLicense = new Label { Location = new Point(12, 71), Size = new Size(120, 20) };
            txtLicense = new TextBox { Location = new Point(140, 68), Size = new Size(260, 20), CharacterCasing = CharacterCasing.Upper, Name = "txtLicense" };
            cmdRegisterOnline = new Button { Location = new Point(12, 106), Size = new Size(140, 25), Name = "cmdRegisterOnline" };
            cmdOK = new Button { Location = new Point(224, 106), Size = new Size(85, 25), Name = "cmdOK" };
            cmdCancel = new Button { Location = new Point(315, 106), Size = new Size(85, 25), DialogResult = DialogResult.Cancel, Name = "cmdCancel" };
            cmdRegisterOnline.Click += cmdRegisterOnline_Click;
            cmdOK.Click += cmdOK_Click;
            Controls.AddRange(new Control[] { lblApplication, txtApplication, lblRequestcode, txtRequestcode, lblLicense, txtLicense, cmdRegisterOnline, cmdOK, cmdCancel });
            AcceptButton = cmdOK;
            CancelButton = cmdCancel;
            ClientSize = new Size(412, 143);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            TopMost = true;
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
