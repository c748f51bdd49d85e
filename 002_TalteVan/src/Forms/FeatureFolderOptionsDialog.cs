/*
 * Asks which of two actions to take for a selected feature folder, offered as radio buttons, and
 * reports the pick through SelectedOption. SelectedOption starts as None and only btnOK_Click
 * changes it, so callers see None after Cancel, Escape or closing the window. The captions the
 * designer sets are replaced with localized resource strings in the constructor.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using TalteVan.Forms.DialogEnums;

namespace TalteVan.Forms
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public class FeatureFolderOptionsDialog : System.Windows.Forms.Form
    {
        //Form overrides dispose to clean up the component list.
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        //Required by the Windows Form Designer
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Both radio buttons sit directly on the form, so checking one unchecks the other;
        /// rbControlFeatureFolderSuppression starts checked.
        /// </summary>
        [AccessedThroughProperty("rbControlFeatureFolderSuppression")]
        private System.Windows.Forms.RadioButton _rbControlFeatureFolderSuppression;

        [AccessedThroughProperty("rbSetAsLibFeaturePosition")]
        private System.Windows.Forms.RadioButton _rbSetAsLibFeaturePosition;

        [AccessedThroughProperty("lblDifferentOptions")]
        private System.Windows.Forms.Label _lblDifferentOptions;

        [AccessedThroughProperty("btnCancel")]
        private System.Windows.Forms.Button _btnCancel;

        [AccessedThroughProperty("btnOK")]
        private System.Windows.Forms.Button _btnOK;

        [AccessedThroughProperty("lblWhatYouWantToDo")]
        private System.Windows.Forms.Label _lblWhatYouWantToDo;

        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.  
        //Do not modify it using the code editor.
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            rbControlFeatureFolderSuppression = new System.Windows.Forms.RadioButton();
            rbSetAsLibFeaturePosition = new System.Windows.Forms.RadioButton();
            lblDifferentOptions = new System.Windows.Forms.Label();
            btnCancel = new System.Windows.Forms.Button();
            btnOK = new System.Windows.Forms.Button();
            lblWhatYouWantToDo = new System.Windows.Forms.Label();
            SuspendLayout();
            //
            //rbControlFeatureFolderSuppression
            //
            rbControlFeatureFolderSuppression.Checked = true;
            rbControlFeatureFolderSuppression.Location = new System.Drawing.Point(19, 97);
            rbControlFeatureFolderSuppression.Margin = new System.Windows.Forms.Padding(0);
            rbControlFeatureFolderSuppression.Name = "rbControlFeatureFolderSuppression";
            rbControlFeatureFolderSuppression.Size = new System.Drawing.Size(400, 20);
            rbControlFeatureFolderSuppression.TabIndex = 0;
            rbControlFeatureFolderSuppression.TabStop = true;
            rbControlFeatureFolderSuppression.Text = "Den Feature Ordner steuern";
            rbControlFeatureFolderSuppression.UseVisualStyleBackColor = true;
            //
            //rbSetAsLibFeaturePosition
            //
            rbSetAsLibFeaturePosition.Location = new System.Drawing.Point(19, 136);
            rbSetAsLibFeaturePosition.Margin = new System.Windows.Forms.Padding(0);
            rbSetAsLibFeaturePosition.Name = "rbSetAsLibFeaturePosition";
            rbSetAsLibFeaturePosition.Size = new System.Drawing.Size(400, 20);
            rbSetAsLibFeaturePosition.TabIndex = 1;
            rbSetAsLibFeaturePosition.TabStop = true;
            rbSetAsLibFeaturePosition.Text = "Als Einfügeposition für Bibliotheksfeatures übernehmen" + "\r\n";
            rbSetAsLibFeaturePosition.UseVisualStyleBackColor = true;
            //
            //lblDifferentOptions
            //
            lblDifferentOptions.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            lblDifferentOptions.Location = new System.Drawing.Point(16, 11);
            lblDifferentOptions.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblDifferentOptions.Name = "lblDifferentOptions";
            lblDifferentOptions.Size = new System.Drawing.Size(338, 40);
            lblDifferentOptions.TabIndex = 2;
            lblDifferentOptions.Text = "Bei der Auswahl eines Feature Ordners gibt es mehrere Optionen.";
            //
            //btnCancel
            //
            btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(304, 187);
            btnCancel.Margin = new System.Windows.Forms.Padding(4);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(115, 32);
            btnCancel.TabIndex = 5;
            btnCancel.Text = "Abbrechen";
            btnCancel.UseVisualStyleBackColor = true;
            //
            //btnOK
            //
            btnOK.Location = new System.Drawing.Point(19, 187);
            btnOK.Margin = new System.Windows.Forms.Padding(4);
            btnOK.Name = "btnOK";
            btnOK.Size = new System.Drawing.Size(115, 32);
            btnOK.TabIndex = 6;
            btnOK.Text = "Ok";
            btnOK.UseVisualStyleBackColor = true;
            //
            //lblWhatYouWantToDo
            //
            lblWhatYouWantToDo.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            lblWhatYouWantToDo.AutoSize = true;
            lblWhatYouWantToDo.Location = new System.Drawing.Point(16, 62);
            lblWhatYouWantToDo.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblWhatYouWantToDo.Name = "lblWhatYouWantToDo";
            lblWhatYouWantToDo.Size = new System.Drawing.Size(150, 17);
            lblWhatYouWantToDo.TabIndex = 7;
            lblWhatYouWantToDo.Text = "Was möchten Sie tun?";
            //
            //FeatureFolderOptionsDialog
            //
            AcceptButton = btnOK;
            AutoScaleDimensions = new System.Drawing.SizeF(8.0f, 16.0f);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new System.Drawing.Size(442, 240);
            Controls.Add(lblWhatYouWantToDo);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            Controls.Add(lblDifferentOptions);
            Controls.Add(rbSetAsLibFeaturePosition);
            Controls.Add(rbControlFeatureFolderSuppression);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            Margin = new System.Windows.Forms.Padding(4);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FeatureFolderOptionsDialog";
            Text = "Feature Ordner Optionen";
            TopMost = true;
            ResumeLayout(false);
            PerformLayout();

        }

        internal virtual System.Windows.Forms.RadioButton rbControlFeatureFolderSuppression
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get { return _rbControlFeatureFolderSuppression; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            [System.Diagnostics.DebuggerNonUserCode()]
            set { _rbControlFeatureFolderSuppression = value; }
        }

        internal virtual System.Windows.Forms.RadioButton rbSetAsLibFeaturePosition
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get { return _rbSetAsLibFeaturePosition; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            [System.Diagnostics.DebuggerNonUserCode()]
            set { _rbSetAsLibFeaturePosition = value; }
        }

        internal virtual System.Windows.Forms.Label lblDifferentOptions
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get { return _lblDifferentOptions; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            [System.Diagnostics.DebuggerNonUserCode()]
            set { _lblDifferentOptions = value; }
        }

        internal virtual System.Windows.Forms.Button btnCancel
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get { return _btnCancel; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            [System.Diagnostics.DebuggerNonUserCode()]
            set
            {
                // As with btnOK, the -= with a fresh delegate still removes the earlier handler,
                // because delegates compare equal by target and method.
                System.EventHandler withEventsField__btnCancel_Click = new System.EventHandler(btnCancel_Click);
                if (_btnCancel != null)
                {
                    _btnCancel.Click -= withEventsField__btnCancel_Click;
                }
                _btnCancel = value;
                if (_btnCancel != null)
                {
                    _btnCancel.Click += withEventsField__btnCancel_Click;
                }
            }
        }

        internal virtual System.Windows.Forms.Button btnOK
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get { return _btnOK; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            [System.Diagnostics.DebuggerNonUserCode()]
            set
            {
                // Assigning btnOK in InitializeComponent goes through this setter, which is what
                // attaches btnOK_Click; a later reassignment moves the handler to the new button.
                System.EventHandler withEventsField__btnOK_Click = new System.EventHandler(btnOK_Click);
                if (_btnOK != null)
                {
                    _btnOK.Click -= withEventsField__btnOK_Click;
                }
                _btnOK = value;
                if (_btnOK != null)
                {
                    _btnOK.Click += withEventsField__btnOK_Click;
                }
            }
        }

        internal virtual System.Windows.Forms.Label lblWhatYouWantToDo
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get { return _lblWhatYouWantToDo; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            [System.Diagnostics.DebuggerNonUserCode()]
            set { _lblWhatYouWantToDo = value; }
        }

        /// <summary>
        /// Holds None, ControlFeatureFolderSuppression or SetAsLibraryFeaturePosition; callers can
        /// only read it.
        /// </summary>
        private FeatureFolderOptionsEnum _selectedOption;
        public FeatureFolderOptionsEnum SelectedOption
        {
            get { return _selectedOption; }
        }

        public FeatureFolderOptionsDialog()
        {
            // The texts are set after InitializeComponent because the controls exist only from
            // then on; lblWhatYouWantToDo and btnCancel use resource entries with the
            // Dlg_AssemblyOptions prefix, and btnOK keeps its designer caption.
            _selectedOption = FeatureFolderOptionsEnum.None;
            InitializeComponent();
            Text = My.Resources.Languages.Language.Dlg_FeatureFolderOptions_Header;
            lblDifferentOptions.Text = My.Resources.Languages.Language.Dlg_FeatureFolderOptions_DifferentOptions;
            lblWhatYouWantToDo.Text = My.Resources.Languages.Language.Dlg_AssemblyOptions_lblWhatYouWantToDo;
            rbControlFeatureFolderSuppression.Text = My.Resources.Languages.Language.Dlg_FeatureFolderOptions_ControlFeatureFolder;
            rbSetAsLibFeaturePosition.Text = My.Resources.Languages.Language.Dlg_FeatureFolderOptions_UseAsLibFeatPos;
            btnCancel.Text = My.Resources.Languages.Language.Dlg_AssemblyOptions_btnCancel;
        }

        #region Form events

        /// <summary>
        /// Reached by a click or by Enter, since btnOK is the AcceptButton; the checked radio
        /// button maps to its option, and if neither were checked the option would stay None.
        /// </summary>
        private void btnOK_Click(System.Object sender, System.EventArgs e)
        {
            if (rbControlFeatureFolderSuppression.Checked)
                _selectedOption = FeatureFolderOptionsEnum.ControlFeatureFolderSuppression;
            else if (rbSetAsLibFeaturePosition.Checked)
                _selectedOption = FeatureFolderOptionsEnum.SetAsLibraryFeaturePosition;

            Close();
        }

        /// <summary>
        /// btnCancel is also the CancelButton, so Escape lands here too; SelectedOption is left as
        /// it was.
        /// </summary>
        private void btnCancel_Click(System.Object sender, System.EventArgs e)
        {
            Close();
        }

        #endregion
    }
}
