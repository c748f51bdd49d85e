namespace SOLROTIA.FrameWork.Common
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    partial class Register
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.lblApplication = new System.Windows.Forms.Label();
            this.txtApplication = new System.Windows.Forms.TextBox();
            this.lblRequestcode = new System.Windows.Forms.Label();
            this.txtRequestcode = new System.Windows.Forms.TextBox();
            this.lblLicense = new System.Windows.Forms.Label();
            this.txtLicense = new System.Windows.Forms.TextBox();
            this.cmdRegisterOnline = new System.Windows.Forms.Button();
            this.cmdOK = new System.Windows.Forms.Button();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblApplication
            // 
            this.lblApplication.Location = new System.Drawing.Point(12, 15);
            this.lblApplication.Name = "lblApplication";
            this.lblApplication.Size = new System.Drawing.Size(120, 20);
            this.lblApplication.TabIndex = 0;
            // 
            // txtApplication
            // 
            this.txtApplication.Location = new System.Drawing.Point(140, 12);
            this.txtApplication.Name = "txtApplication";
            this.txtApplication.ReadOnly = true;
            this.txtApplication.Size = new System.Drawing.Size(260, 20);
            this.txtApplication.TabIndex = 1;
            // 
            // lblRequestcode
            // 
            this.lblRequestcode.Location = new System.Drawing.Point(12, 43);
            this.lblRequestcode.Name = "lblRequestcode";
            this.lblRequestcode.Size = new System.Drawing.Size(120, 20);
            this.lblRequestcode.TabIndex = 2;
            // 
            // txtRequestcode
            // 
            this.txtRequestcode.Location = new System.Drawing.Point(140, 40);
            this.txtRequestcode.Name = "txtRequestcode";
            this.txtRequestcode.ReadOnly = true;
            this.txtRequestcode.Size = new System.Drawing.Size(260, 20);
            this.txtRequestcode.TabIndex = 3;
            // 
            // lblLicense
            // 
            this.lblLicense.Location = new System.Drawing.Point(12, 71);
            this.lblLicense.Name = "lblLicense";
            this.lblLicense.Size = new System.Drawing.Size(120, 20);
            this.lblLicense.TabIndex = 4;
            // 
            // txtLicense
            // 
            this.txtLicense.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.txtLicense.Location = new System.Drawing.Point(140, 68);
            this.txtLicense.Name = "txtLicense";
            this.txtLicense.Size = new System.Drawing.Size(260, 20);
            this.txtLicense.TabIndex = 5;
            // 
            // cmdRegisterOnline
            // 
            this.cmdRegisterOnline.Location = new System.Drawing.Point(12, 106);
            this.cmdRegisterOnline.Name = "cmdRegisterOnline";
            this.cmdRegisterOnline.Size = new System.Drawing.Size(140, 25);
            this.cmdRegisterOnline.TabIndex = 6;
            this.cmdRegisterOnline.Click += new System.EventHandler(this.cmdRegisterOnline_Click);
            // 
            // cmdOK
            // 
            this.cmdOK.Location = new System.Drawing.Point(224, 106);
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.Size = new System.Drawing.Size(85, 25);
            this.cmdOK.TabIndex = 7;
            this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
            // 
            // cmdCancel
            // 
            this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmdCancel.Location = new System.Drawing.Point(315, 106);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new System.Drawing.Size(85, 25);
            this.cmdCancel.TabIndex = 8;
            // 
            // Register
            // 
            this.AcceptButton = this.cmdOK;
            this.CancelButton = this.cmdCancel;
            this.ClientSize = new System.Drawing.Size(412, 143);
            this.Controls.Add(this.lblApplication);
            this.Controls.Add(this.txtApplication);
            this.Controls.Add(this.lblRequestcode);
            this.Controls.Add(this.txtRequestcode);
            this.Controls.Add(this.lblLicense);
            this.Controls.Add(this.txtLicense);
            this.Controls.Add(this.cmdRegisterOnline);
            this.Controls.Add(this.cmdOK);
            this.Controls.Add(this.cmdCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Register";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblApplication;
        private System.Windows.Forms.TextBox txtApplication;
        private System.Windows.Forms.Label lblRequestcode;
        private System.Windows.Forms.TextBox txtRequestcode;
        private System.Windows.Forms.Label lblLicense;
        private System.Windows.Forms.TextBox txtLicense;
        private System.Windows.Forms.Button cmdRegisterOnline;
        private System.Windows.Forms.Button cmdOK;
        private System.Windows.Forms.Button cmdCancel;
    }
}
