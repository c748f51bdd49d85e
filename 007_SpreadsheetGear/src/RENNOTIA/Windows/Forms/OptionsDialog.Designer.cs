namespace RENNOTIA.Windows.Forms
{
	internal partial class OptionsDialog
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label labelSheets;
		private System.Windows.Forms.NumericUpDown numericUpDownSheets;
		private System.Windows.Forms.Label labelFontName;
		private System.Windows.Forms.ComboBox comboBoxFontName;
		private System.Windows.Forms.Label labelFontSize;
		private System.Windows.Forms.ComboBox comboBoxFontSize;
		private System.Windows.Forms.Label labelStartupPath;
		private System.Windows.Forms.TextBox textBoxStartupPath;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.labelSheets = new System.Windows.Forms.Label();
			this.numericUpDownSheets = new System.Windows.Forms.NumericUpDown();
			this.labelFontName = new System.Windows.Forms.Label();
			this.comboBoxFontName = new System.Windows.Forms.ComboBox();
			this.labelFontSize = new System.Windows.Forms.Label();
			this.comboBoxFontSize = new System.Windows.Forms.ComboBox();
			this.labelStartupPath = new System.Windows.Forms.Label();
			this.textBoxStartupPath = new System.Windows.Forms.TextBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownSheets)).BeginInit();
			this.SuspendLayout();
			// 
			// labelSheets
			// 
			this.labelSheets.AutoSize = true;
			this.labelSheets.Location = new System.Drawing.Point(12, 15);
			this.labelSheets.Name = "labelSheets";
			this.labelSheets.TabIndex = 0;
			this.labelSheets.Text = "Sheets in new &workbook:";
			// 
			// numericUpDownSheets
			// 
			this.numericUpDownSheets.Location = new System.Drawing.Point(150, 12);
			this.numericUpDownSheets.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
			this.numericUpDownSheets.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this.numericUpDownSheets.Name = "numericUpDownSheets";
			this.numericUpDownSheets.Size = new System.Drawing.Size(60, 20);
			this.numericUpDownSheets.TabIndex = 1;
			this.numericUpDownSheets.Value = new decimal(new int[] { 3, 0, 0, 0 });
			// 
			// labelFontName
			// 
			this.labelFontName.AutoSize = true;
			this.labelFontName.Location = new System.Drawing.Point(12, 44);
			this.labelFontName.Name = "labelFontName";
			this.labelFontName.TabIndex = 2;
			this.labelFontName.Text = "Standard &font:";
			// 
			// comboBoxFontName
			// 
			this.comboBoxFontName.Location = new System.Drawing.Point(150, 41);
			this.comboBoxFontName.Name = "comboBoxFontName";
			this.comboBoxFontName.Size = new System.Drawing.Size(160, 21);
			this.comboBoxFontName.TabIndex = 3;
			// 
			// labelFontSize
			// 
			this.labelFontSize.AutoSize = true;
			this.labelFontSize.Location = new System.Drawing.Point(12, 73);
			this.labelFontSize.Name = "labelFontSize";
			this.labelFontSize.TabIndex = 4;
			this.labelFontSize.Text = "Si&ze:";
			// 
			// comboBoxFontSize
			// 
			this.comboBoxFontSize.Items.AddRange(new object[] { "Default", "8", "9", "10", "11", "12", "14", "16", "18", "20", "24", "28", "36", "48", "72" });
			this.comboBoxFontSize.Location = new System.Drawing.Point(150, 70);
			this.comboBoxFontSize.Name = "comboBoxFontSize";
			this.comboBoxFontSize.Size = new System.Drawing.Size(80, 21);
			this.comboBoxFontSize.TabIndex = 5;
			// 
			// labelStartupPath
			// 
			this.labelStartupPath.AutoSize = true;
			this.labelStartupPath.Location = new System.Drawing.Point(12, 102);
			this.labelStartupPath.Name = "labelStartupPath";
			this.labelStartupPath.TabIndex = 6;
			this.labelStartupPath.Text = "&Alternate startup file location:";
			// 
			// textBoxStartupPath
			// 
			this.textBoxStartupPath.Location = new System.Drawing.Point(12, 118);
			this.textBoxStartupPath.Name = "textBoxStartupPath";
			this.textBoxStartupPath.Size = new System.Drawing.Size(298, 20);
			this.textBoxStartupPath.TabIndex = 7;
			// 
			// buttonOK
			// 
			this.buttonOK.Location = new System.Drawing.Point(154, 150);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 8;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new System.EventHandler(this.OK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(235, 150);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 9;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// OptionsDialog
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(322, 185);
			this.Controls.Add(this.labelSheets);
			this.Controls.Add(this.numericUpDownSheets);
			this.Controls.Add(this.labelFontName);
			this.Controls.Add(this.comboBoxFontName);
			this.Controls.Add(this.labelFontSize);
			this.Controls.Add(this.comboBoxFontSize);
			this.Controls.Add(this.labelStartupPath);
			this.Controls.Add(this.textBoxStartupPath);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.DataBindings.Add(new System.Windows.Forms.Binding("Location", global::SpreadsheetGear.Windows.Forms.Properties.Settings.Default, "OptionsDialogLocation", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Location = global::SpreadsheetGear.Windows.Forms.Properties.Settings.Default.OptionsDialogLocation;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "OptionsDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Options";
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownSheets)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
