namespace TalteVan.Forms {
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;


    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class AssemblyOptionsDialog : System.Windows.Forms.Form {
        //Das Formular überschreibt den Löschvorgang, um die Komponentenliste zu bereinigen.
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing) {
            if (disposing && !(this.components == null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        //Wird vom Windows Form-Designer benötigt.
        private System.ComponentModel.IContainer components;

        public AssemblyOptionsDialog() {
            _selectedOption = DialogEnums.AssemblyOptionsEnum.None;
            
            // DIESER AUFRUF IST FÜR DEN DESIGNER ERFORDERLICH.
            this.InitializeComponent();

            Text = My.Resources.Languages.Language.Dlg_AssemblyOptions_Header;

            lblDifferentOptions.Text = My.Resources.Languages.Language.Dlg_AssemblyOptions_lblDifferentOptions;
            lblWhatYouWantToDo.Text = My.Resources.Languages.Language.Dlg_AssemblyOptions_lblWhatYouWantToDo;

            rbControlReferencedConfig.Text = My.Resources.Languages.Language.Dlg_AssemblyOptions_rbControlReferencedConfig;
            rbChangeComponentSupression.Text = My.Resources.Languages.Language.Dlg_AssemblyOptions_rbChangeComponentSupression;
            rbWriteUserDefinedProperty.Text = My.Resources.Languages.Language.Dlg_AssemblyOptions_rbWriteUserDefinedProperty;
            rbComponentVisibility.Text = My.Resources.Languages.Language.Dlg_AssemblyOptions_rbHideComponent;

            btnCancel.Text = My.Resources.Languages.Language.Dlg_AssemblyOptions_btnCancel;

            if (MacroSheet.MacroSheetMain.GetInstance().ActiveDocumentType == SolidWorks.Interop.swconst.swDocumentTypes_e.swDocPART) {
                rbChangeComponentSupression.Enabled = false;
                rbComponentVisibility.Enabled       = false;
            }
        }

        private void rbControlReferencedConfig_CheckedChanged(Object sender, EventArgs e) {
            tbxPropertyValue.Enabled = false;
            lblInfo.Text             = My.Resources.Languages.Language.Info_SetConfigName;
        }

        private void rbChangeComponentSupression_CheckedChanged(Object sender, EventArgs e) {
            tbxPropertyValue.Enabled = false;
            lblInfo.Text             = My.Resources.Languages.Language.Info_SetSuppressionState;
        }

        private void rbWriteUserDefinedProperty_CheckedChanged(Object sender, EventArgs e) {
            tbxPropertyValue.Enabled = true;
            lblInfo.Text             = My.Resources.Languages.Language.Info_WriteExactPropertyName;
        }

        private void rbComponentVisibility_CheckedChanged(object sender, EventArgs e) {
            tbxPropertyValue.Enabled = false;
            lblInfo.Text = My.Resources.Languages.Language.Info_SetVisibilityState;
        }

        private void btnOK_Click(Object sender, EventArgs e) {
            if(rbControlReferencedConfig.Checked){
                _selectedOption = DialogEnums.AssemblyOptionsEnum.ControlReferencedConfig;
            }

            if (rbChangeComponentSupression.Checked) {
                _selectedOption = DialogEnums.AssemblyOptionsEnum.ChangeComponentSuppression;
            }

            if (rbWriteUserDefinedProperty.Checked) {
                _selectedOption = DialogEnums.AssemblyOptionsEnum.WriteUserDefinedProperty;
            }

            if (rbComponentVisibility.Checked) {
                _selectedOption = DialogEnums.AssemblyOptionsEnum.HideComponent;
            }


            if (tbxPropertyValue.Text.Length == 0 && rbWriteUserDefinedProperty.Checked) {
                MessageBox.Show(My.Resources.Languages.Language.Info_WritePropertyName, My.Resources.Languages.Language.Info_WritePropertyName_Header, MessageBoxButtons.OK, MessageBoxIcon.Information);
            } else {
                Close();
            }    
        }

        private void btnCancel_Click(Object sender, EventArgs e) {
            Close();
        }

        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent() {
            this.rbControlReferencedConfig = new System.Windows.Forms.RadioButton();
            this.rbChangeComponentSupression = new System.Windows.Forms.RadioButton();
            this.lblDifferentOptions = new System.Windows.Forms.Label();
            this.rbWriteUserDefinedProperty = new System.Windows.Forms.RadioButton();
            this.tbxPropertyValue = new System.Windows.Forms.TextBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.lblWhatYouWantToDo = new System.Windows.Forms.Label();
            this.lblInfo = new System.Windows.Forms.Label();
            this.rbComponentVisibility = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // rbControlReferencedConfig
            // 
            this.rbControlReferencedConfig.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbControlReferencedConfig.Checked = true;
            this.rbControlReferencedConfig.Location = new System.Drawing.Point(19, 98);
            this.rbControlReferencedConfig.Margin = new System.Windows.Forms.Padding(10);
            this.rbControlReferencedConfig.Name = "rbControlReferencedConfig";
            this.rbControlReferencedConfig.Size = new System.Drawing.Size(400, 50);
            this.rbControlReferencedConfig.TabIndex = 0;
            this.rbControlReferencedConfig.TabStop = true;
            this.rbControlReferencedConfig.Text = "steuern der referenzierten Konfiguration der Komponente";
            this.rbControlReferencedConfig.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbControlReferencedConfig.UseVisualStyleBackColor = true;
            // 
            // rbChangeComponentSupression
            // 
            this.rbChangeComponentSupression.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbChangeComponentSupression.Location = new System.Drawing.Point(16, 168);
            this.rbChangeComponentSupression.Margin = new System.Windows.Forms.Padding(10);
            this.rbChangeComponentSupression.Name = "rbChangeComponentSupression";
            this.rbChangeComponentSupression.Size = new System.Drawing.Size(400, 50);
            this.rbChangeComponentSupression.TabIndex = 1;
            this.rbChangeComponentSupression.TabStop = true;
            this.rbChangeComponentSupression.Text = "ändern des Unterdrückungsstatus der Komponente";
            this.rbChangeComponentSupression.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbChangeComponentSupression.UseVisualStyleBackColor = true;
            // 
            // lblDifferentOptions
            // 
            this.lblDifferentOptions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDifferentOptions.Location = new System.Drawing.Point(16, 11);
            this.lblDifferentOptions.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblDifferentOptions.Name = "lblDifferentOptions";
            this.lblDifferentOptions.Size = new System.Drawing.Size(400, 40);
            this.lblDifferentOptions.TabIndex = 2;
            this.lblDifferentOptions.Text = "Bei der Auswahl einer Baugruppenkomponente gibt es mehrere Optionen.";
            // 
            // rbWriteUserDefinedProperty
            // 
            this.rbWriteUserDefinedProperty.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbWriteUserDefinedProperty.Location = new System.Drawing.Point(16, 238);
            this.rbWriteUserDefinedProperty.Margin = new System.Windows.Forms.Padding(10);
            this.rbWriteUserDefinedProperty.Name = "rbWriteUserDefinedProperty";
            this.rbWriteUserDefinedProperty.Size = new System.Drawing.Size(400, 50);
            this.rbWriteUserDefinedProperty.TabIndex = 3;
            this.rbWriteUserDefinedProperty.TabStop = true;
            this.rbWriteUserDefinedProperty.Text = "beschreiben einer Dateieigenschaft der Komponente";
            this.rbWriteUserDefinedProperty.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbWriteUserDefinedProperty.UseVisualStyleBackColor = true;
            // 
            // tbxPropertyValue
            // 
            this.tbxPropertyValue.Enabled = false;
            this.tbxPropertyValue.Location = new System.Drawing.Point(16, 439);
            this.tbxPropertyValue.Margin = new System.Windows.Forms.Padding(4);
            this.tbxPropertyValue.Name = "tbxPropertyValue";
            this.tbxPropertyValue.Size = new System.Drawing.Size(411, 22);
            this.tbxPropertyValue.TabIndex = 4;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(301, 480);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(4);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(115, 32);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Abbrechen";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(16, 480);
            this.btnOK.Margin = new System.Windows.Forms.Padding(4);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(115, 32);
            this.btnOK.TabIndex = 6;
            this.btnOK.Text = "Ok";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // lblWhatYouWantToDo
            // 
            this.lblWhatYouWantToDo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblWhatYouWantToDo.AutoSize = true;
            this.lblWhatYouWantToDo.Location = new System.Drawing.Point(16, 63);
            this.lblWhatYouWantToDo.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblWhatYouWantToDo.Name = "lblWhatYouWantToDo";
            this.lblWhatYouWantToDo.Size = new System.Drawing.Size(154, 17);
            this.lblWhatYouWantToDo.TabIndex = 7;
            this.lblWhatYouWantToDo.Text = "Was möchten Sie tun ?";
            // 
            // lblInfo
            // 
            this.lblInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblInfo.Location = new System.Drawing.Point(19, 385);
            this.lblInfo.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(400, 50);
            this.lblInfo.TabIndex = 8;
            // 
            // rbComponentVisibility
            // 
            this.rbComponentVisibility.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbComponentVisibility.Location = new System.Drawing.Point(16, 308);
            this.rbComponentVisibility.Margin = new System.Windows.Forms.Padding(10);
            this.rbComponentVisibility.Name = "rbComponentVisibility";
            this.rbComponentVisibility.Size = new System.Drawing.Size(400, 50);
            this.rbComponentVisibility.TabIndex = 9;
            this.rbComponentVisibility.TabStop = true;
            this.rbComponentVisibility.Text = "Komponente einblenden / ausblenden";
            this.rbComponentVisibility.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbComponentVisibility.UseVisualStyleBackColor = true;
            // 
            // AssemblyOptionsDialog
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(442, 525);
            this.Controls.Add(this.rbComponentVisibility);
            this.Controls.Add(this.lblInfo);
            this.Controls.Add(this.lblWhatYouWantToDo);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.tbxPropertyValue);
            this.Controls.Add(this.rbWriteUserDefinedProperty);
            this.Controls.Add(this.lblDifferentOptions);
            this.Controls.Add(this.rbChangeComponentSupression);
            this.Controls.Add(this.rbControlReferencedConfig);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AssemblyOptionsDialog";
            this.Text = "Baugruppenkomponenten Optionen";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        internal virtual RadioButton rbControlReferencedConfig {
            get { return _rbControlReferencedConfig; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                if (_rbControlReferencedConfig != null) {
                    _rbControlReferencedConfig.CheckedChanged -= rbControlReferencedConfig_CheckedChanged;
                }

                _rbControlReferencedConfig = value;
                if (_rbControlReferencedConfig != null) {
                    _rbControlReferencedConfig.CheckedChanged += rbControlReferencedConfig_CheckedChanged;
                }
            }
        }

        internal virtual RadioButton rbChangeComponentSupression {
            get { return _rbChangeComponentSupression; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                if (_rbChangeComponentSupression != null) {
                    _rbChangeComponentSupression.CheckedChanged -= rbChangeComponentSupression_CheckedChanged;
                }

                _rbChangeComponentSupression = value;
                if (_rbChangeComponentSupression != null) {
                    _rbChangeComponentSupression.CheckedChanged += rbChangeComponentSupression_CheckedChanged;
                }
            }
        }

        internal virtual Label lblDifferentOptions {
            get { return _lblDifferentOptions; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                _lblDifferentOptions = value;
            }
        }

        internal virtual RadioButton rbWriteUserDefinedProperty {
            get { return _rbWriteUserDefinedProperty; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                if (_rbWriteUserDefinedProperty != null) {
                    _rbWriteUserDefinedProperty.CheckedChanged -=
                        rbWriteUserDefinedProperty_CheckedChanged;
                }

                _rbWriteUserDefinedProperty = value;
                if (_rbWriteUserDefinedProperty != null) {
                    _rbWriteUserDefinedProperty.CheckedChanged +=
                        rbWriteUserDefinedProperty_CheckedChanged;
                }
            }
        }

        internal virtual TextBox tbxPropertyValue {
            get { return _tbxPropertyValue; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                _tbxPropertyValue = value;
            }
        }

        internal virtual Button btnCancel {
            get { return _btnCancel; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                if (_btnCancel != null) {
                    _btnCancel.Click -= btnCancel_Click;
                }

                _btnCancel = value;
                if (_btnCancel != null) {
                    _btnCancel.Click += btnCancel_Click;
                }
            }
        }

        internal virtual Button btnOK {
            get { return _btnOK; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                if (_btnOK != null) {
                    _btnOK.Click -= btnOK_Click;
                }

                _btnOK = value;
                if (_btnOK != null) {
                    _btnOK.Click += btnOK_Click;
                }
            }
        }

        internal virtual Label lblWhatYouWantToDo {
            get { return _lblWhatYouWantToDo; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                _lblWhatYouWantToDo = value;
            }
        }

        internal virtual Label lblInfo {
            get { return _lblInfo; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                _lblInfo = value;
            }
        }

        internal virtual RadioButton rbComponentVisibility {
            get { return _rbComponentVisibility;}
            [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                if (_rbComponentVisibility != null) {
                    _rbComponentVisibility.CheckedChanged -= rbComponentVisibility_CheckedChanged;
                }

                _rbComponentVisibility = value;

                if (_rbComponentVisibility != null) {
                    _rbComponentVisibility.CheckedChanged += rbComponentVisibility_CheckedChanged;
                }
            }
        }

        private RadioButton _rbControlReferencedConfig;

        private RadioButton _rbChangeComponentSupression;

        private Label _lblDifferentOptions;

        private RadioButton _rbWriteUserDefinedProperty;

        private TextBox _tbxPropertyValue;

        private Button _btnCancel;

        private Button _btnOK;

        private Label _lblWhatYouWantToDo;

        private Label _lblInfo;

        private RadioButton _rbComponentVisibility;
    }
}
