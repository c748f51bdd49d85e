namespace TalteVan.Forms
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    partial class DimensionOptionsDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows-Form-Designer generierter Code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblWhatYouWantToDo = new System.Windows.Forms.Label();
            this.rbControlDimension = new System.Windows.Forms.RadioButton();
            this.rbReadDimension = new System.Windows.Forms.RadioButton();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblWhatYouWantToDo
            // 
            this.lblWhatYouWantToDo.AutoSize = true;
            this.lblWhatYouWantToDo.Location = new System.Drawing.Point(16, 16);
            this.lblWhatYouWantToDo.Name = "lblWhatYouWantToDo";
            this.lblWhatYouWantToDo.TabIndex = 4;
            // 
            // rbControlDimension
            // 
            this.rbControlDimension.Checked = true;
            this.rbControlDimension.Location = new System.Drawing.Point(19, 50);
            this.rbControlDimension.Name = "rbControlDimension";
            this.rbControlDimension.Size = new System.Drawing.Size(400, 20);
            this.rbControlDimension.TabIndex = 0;
            // 
            // rbReadDimension
            // 
            this.rbReadDimension.Location = new System.Drawing.Point(19, 80);
            this.rbReadDimension.Name = "rbReadDimension";
            this.rbReadDimension.Size = new System.Drawing.Size(400, 20);
            this.rbReadDimension.TabIndex = 1;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(19, 120);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(115, 32);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "Ok";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(304, 120);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(115, 32);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // DimensionOptionsDialog
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(442, 170);
            this.Controls.Add(this.lblWhatYouWantToDo);
            this.Controls.Add(this.rbControlDimension);
            this.Controls.Add(this.rbReadDimension);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DimensionOptionsDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        internal System.Windows.Forms.RadioButton rbControlDimension;
        internal System.Windows.Forms.RadioButton rbReadDimension;
        internal System.Windows.Forms.Label lblWhatYouWantToDo;
        internal System.Windows.Forms.Button btnOK;
        internal System.Windows.Forms.Button btnCancel;
    }
}
