using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace TalteVan.Forms
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class CopyMasterAssemblyDialog : Form
    {

        // Das Formular überschreibt den Löschvorgang, um die Komponentenliste zu bereinigen.
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        // Wird vom Windows Form-Designer benötigt.
        private System.ComponentModel.IContainer components;

        // Hinweis: Die folgende Prozedur ist für den Windows Form-Designer erforderlich.
        // Das Bearbeiten ist mit dem Windows Form-Designer möglich.  
        // Das Bearbeiten mit dem Code-Editor ist nicht möglich.
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            cbxMasterSheetNameStaysTheSame = new CheckBox();
            tbxPathOfMasterAssembly = new TextBox();
            tbxNewMasterSheetName = new TextBox();
            btnCopy = new Button();
            btnCancel = new Button();
            lblPathMasterAssembly = new Label();
            lblNewMasterSheetName = new Label();
            btnSelectMasterAssemblyPath = new Button();
            lblMacroSheetWillBeSavedOnCopyInfo = new Label();
            SuspendLayout();
            // 
            // cbxMasterSheetNameStaysTheSame
            // 
            cbxMasterSheetNameStaysTheSame.AutoSize = true;
            cbxMasterSheetNameStaysTheSame.Checked = true;
            cbxMasterSheetNameStaysTheSame.CheckState = System.Windows.Forms.CheckState.Checked;
            cbxMasterSheetNameStaysTheSame.Location = new System.Drawing.Point(9, 38);
            cbxMasterSheetNameStaysTheSame.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            cbxMasterSheetNameStaysTheSame.Name = "cbxMasterSheetNameStaysTheSame";
            cbxMasterSheetNameStaysTheSame.Size = new System.Drawing.Size(254, 17);
            cbxMasterSheetNameStaysTheSame.TabIndex = 0;
            cbxMasterSheetNameStaysTheSame.Text = "Master MacroSheet Name = Master Modellname";
            cbxMasterSheetNameStaysTheSame.UseVisualStyleBackColor = true;
            // 
            // tbxPathOfMasterAssembly
            // 
            tbxPathOfMasterAssembly.Location = new System.Drawing.Point(160, 8);
            tbxPathOfMasterAssembly.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            tbxPathOfMasterAssembly.Name = "tbxPathOfMasterAssembly";
            tbxPathOfMasterAssembly.ReadOnly = true;
            tbxPathOfMasterAssembly.Size = new System.Drawing.Size(284, 20);
            tbxPathOfMasterAssembly.TabIndex = 1;
            // 
            // tbxNewMasterSheetName
            // 
            tbxNewMasterSheetName.Enabled = false;
            tbxNewMasterSheetName.Location = new System.Drawing.Point(160, 58);
            tbxNewMasterSheetName.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            tbxNewMasterSheetName.Name = "tbxNewMasterSheetName";
            tbxNewMasterSheetName.Size = new System.Drawing.Size(284, 20);
            tbxNewMasterSheetName.TabIndex = 2;
            // 
            // btnCopy
            // 
            btnCopy.Location = new System.Drawing.Point(352, 128);
            btnCopy.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            btnCopy.Name = "btnCopy";
            btnCopy.Size = new System.Drawing.Size(90, 26);
            btnCopy.TabIndex = 3;
            btnCopy.Text = "Kopieren";
            btnCopy.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(9, 128);
            btnCancel.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(90, 26);
            btnCancel.TabIndex = 4;
            btnCancel.Text = "Abbrechen";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // lblPathMasterAssembly
            // 
            lblPathMasterAssembly.AutoSize = true;
            lblPathMasterAssembly.Location = new System.Drawing.Point(9, 7);
            lblPathMasterAssembly.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            lblPathMasterAssembly.Name = "lblPathMasterAssembly";
            lblPathMasterAssembly.Size = new System.Drawing.Size(122, 13);
            lblPathMasterAssembly.TabIndex = 5;
            lblPathMasterAssembly.Text = "Pfad: Master Baugruppe";
            // 
            // lblNewMasterSheetName
            // 
            lblNewMasterSheetName.AutoSize = true;
            lblNewMasterSheetName.Location = new System.Drawing.Point(9, 58);
            lblNewMasterSheetName.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            lblNewMasterSheetName.Name = "lblNewMasterSheetName";
            lblNewMasterSheetName.Size = new System.Drawing.Size(136, 13);
            lblNewMasterSheetName.TabIndex = 6;
            lblNewMasterSheetName.Text = "Neuer Master Sheet Name:";
            // 
            // btnSelectMasterAssemblyPath
            // 
            btnSelectMasterAssemblyPath.Location = new System.Drawing.Point(446, 7);
            btnSelectMasterAssemblyPath.Margin = new System.Windows.Forms.Padding(2);
            btnSelectMasterAssemblyPath.Name = "btnSelectMasterAssemblyPath";
            btnSelectMasterAssemblyPath.Size = new System.Drawing.Size(30, 19);
            btnSelectMasterAssemblyPath.TabIndex = 7;
            btnSelectMasterAssemblyPath.Text = "...";
            btnSelectMasterAssemblyPath.UseVisualStyleBackColor = true;
            // 
            // lblMacroSheetWillBeSavedOnCopyInfo
            // 
            lblMacroSheetWillBeSavedOnCopyInfo.AutoSize = true;
            lblMacroSheetWillBeSavedOnCopyInfo.ForeColor = System.Drawing.SystemColors.MenuHighlight;
            lblMacroSheetWillBeSavedOnCopyInfo.Location = new System.Drawing.Point(9, 89);
            lblMacroSheetWillBeSavedOnCopyInfo.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            lblMacroSheetWillBeSavedOnCopyInfo.Name = "lblMacroSheetWillBeSavedOnCopyInfo";
            lblMacroSheetWillBeSavedOnCopyInfo.Size = new System.Drawing.Size(464, 26);
            lblMacroSheetWillBeSavedOnCopyInfo.TabIndex = 8;
            lblMacroSheetWillBeSavedOnCopyInfo.Text = "Das aktive MacroSheet wird vor dem kopieren des Modells gespeichert.\r\nNach dem kopieren wird das Admin Fenster neu gestartet und das kopierte MacroSheet geladen.";
            // 
            // CopyMasterAssemblyDialog
            // 
            this.AcceptButton = this.btnCopy;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            ClientSize = new System.Drawing.Size(485, 163);
            Controls.Add(lblMacroSheetWillBeSavedOnCopyInfo);
            Controls.Add(btnSelectMasterAssemblyPath);
            Controls.Add(lblNewMasterSheetName);
            Controls.Add(lblPathMasterAssembly);
            Controls.Add(btnCancel);
            Controls.Add(btnCopy);
            Controls.Add(tbxNewMasterSheetName);
            Controls.Add(tbxPathOfMasterAssembly);
            Controls.Add(cbxMasterSheetNameStaysTheSame);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "CopyMasterAssemblyDialog";
            Text = "Copy Master Model";
            ResumeLayout(false);
            PerformLayout();

        }
        internal virtual CheckBox cbxMasterSheetNameStaysTheSame
        {
            get
            {
                return _cbxMasterSheetNameStaysTheSame;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler cbxMasterSheetNameStaysTheSameCheckedChangedEventHandler = new EventHandler(cbxMasterSheetNameStaysTheSame_CheckedChanged);
                if (_cbxMasterSheetNameStaysTheSame != null)
                {
                    _cbxMasterSheetNameStaysTheSame.CheckedChanged -= cbxMasterSheetNameStaysTheSameCheckedChangedEventHandler;
                }

                _cbxMasterSheetNameStaysTheSame = value;
                if (_cbxMasterSheetNameStaysTheSame != null)
                {
                    _cbxMasterSheetNameStaysTheSame.CheckedChanged += cbxMasterSheetNameStaysTheSameCheckedChangedEventHandler;
                }
            }
        }
        private CheckBox _cbxMasterSheetNameStaysTheSame;

        internal virtual TextBox tbxPathOfMasterAssembly
        {
            get
            {
                return _tbxPathOfMasterAssembly;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _tbxPathOfMasterAssembly = value;
            }
        }
        private TextBox _tbxPathOfMasterAssembly;

        internal virtual TextBox tbxNewMasterSheetName
        {
            get
            {
                return _tbxNewMasterSheetName;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _tbxNewMasterSheetName = value;
            }
        }
        private TextBox _tbxNewMasterSheetName;

        internal virtual Button btnCopy
        {
            get
            {
                return _btnCopy;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler btnCopyClickEventHandler = new EventHandler(btnCopy_Click);
                if (_btnCopy != null)
                {
                    _btnCopy.Click -= btnCopyClickEventHandler;
                }

                _btnCopy = value;
                if (_btnCopy != null)
                {
                    _btnCopy.Click += btnCopyClickEventHandler;
                }
            }
        }
        private Button _btnCopy;

        internal virtual Button btnCancel
        {
            get
            {
                return _btnCancel;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler btnCancelClickEventHandler = new EventHandler(btnCancel_Click);
                if (_btnCancel != null)
                {
                    _btnCancel.Click -= btnCancelClickEventHandler;
                }

                _btnCancel = value;
                if (_btnCancel != null)
                {
                    _btnCancel.Click += btnCancelClickEventHandler;
                }
            }
        }
        private Button _btnCancel;

        internal virtual Label lblPathMasterAssembly
        {
            get
            {
                return _lblPathMasterAssembly;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _lblPathMasterAssembly = value;
            }
        }
        private Label _lblPathMasterAssembly;

        internal virtual Label lblNewMasterSheetName
        {
            get
            {
                return _lblNewMasterSheetName;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _lblNewMasterSheetName = value;
            }
        }
        private Label _lblNewMasterSheetName;

        internal virtual Button btnSelectMasterAssemblyPath
        {
            get
            {
                return _btnSelectMasterAssemblyPath;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler btnSelectMasterAssemblyPathClickEventHandler = new EventHandler(btnSelectMasterAssemblyPath_Click);
                if (_btnSelectMasterAssemblyPath != null)
                {
                    _btnSelectMasterAssemblyPath.Click -= btnSelectMasterAssemblyPathClickEventHandler;
                }

                _btnSelectMasterAssemblyPath = value;
                if (_btnSelectMasterAssemblyPath != null)
                {
                    _btnSelectMasterAssemblyPath.Click += btnSelectMasterAssemblyPathClickEventHandler;
                }
            }
        }
        private Button _btnSelectMasterAssemblyPath;

        internal virtual Label lblMacroSheetWillBeSavedOnCopyInfo
        {
            get
            {
                return _lblMacroSheetWillBeSavedOnCopyInfo;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _lblMacroSheetWillBeSavedOnCopyInfo = value;
            }
        }
        private Label _lblMacroSheetWillBeSavedOnCopyInfo;
    }
}
