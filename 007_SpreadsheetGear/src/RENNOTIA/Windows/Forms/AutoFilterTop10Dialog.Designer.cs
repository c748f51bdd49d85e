namespace RENNOTIA.Windows.Forms
{
	internal partial class AutoFilterTop10Dialog
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.ComboBox comboBoxTopBottom;
		private System.Windows.Forms.NumericUpDown numericUpDownCount;
		private System.Windows.Forms.ComboBox comboBoxItemsPercent;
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
			this.comboBoxTopBottom = new System.Windows.Forms.ComboBox();
			this.numericUpDownCount = new System.Windows.Forms.NumericUpDown();
			this.comboBoxItemsPercent = new System.Windows.Forms.ComboBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownCount)).BeginInit();
			this.SuspendLayout();
			// 
			// comboBoxTopBottom
			// 
			this.comboBoxTopBottom.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxTopBottom.Items.AddRange(new object[] { "Top", "Bottom" });
			this.comboBoxTopBottom.Location = new System.Drawing.Point(12, 12);
			this.comboBoxTopBottom.Name = "comboBoxTopBottom";
			this.comboBoxTopBottom.Size = new System.Drawing.Size(80, 21);
			this.comboBoxTopBottom.TabIndex = 0;
			// 
			// numericUpDownCount
			// 
			this.numericUpDownCount.Location = new System.Drawing.Point(98, 12);
			this.numericUpDownCount.Maximum = new decimal(new int[] { 500, 0, 0, 0 });
			this.numericUpDownCount.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this.numericUpDownCount.Name = "numericUpDownCount";
			this.numericUpDownCount.Size = new System.Drawing.Size(60, 20);
			this.numericUpDownCount.TabIndex = 1;
			this.numericUpDownCount.Value = new decimal(new int[] { 10, 0, 0, 0 });
			// 
			// comboBoxItemsPercent
			// 
			this.comboBoxItemsPercent.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxItemsPercent.Items.AddRange(new object[] { "Items", "Percent" });
			this.comboBoxItemsPercent.Location = new System.Drawing.Point(164, 12);
			this.comboBoxItemsPercent.Name = "comboBoxItemsPercent";
			this.comboBoxItemsPercent.Size = new System.Drawing.Size(80, 21);
			this.comboBoxItemsPercent.TabIndex = 2;
			this.comboBoxItemsPercent.SelectedIndexChanged += new System.EventHandler(this.ItemsPercent_SelectedIndexChanged);
			// 
			// buttonOK
			// 
			this.buttonOK.Location = new System.Drawing.Point(88, 46);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 3;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new System.EventHandler(this.OK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(169, 46);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 4;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// AutoFilterTop10Dialog
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(256, 81);
			this.Controls.Add(this.comboBoxTopBottom);
			this.Controls.Add(this.numericUpDownCount);
			this.Controls.Add(this.comboBoxItemsPercent);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.DataBindings.Add(new System.Windows.Forms.Binding("Location", global::SpreadsheetGear.Windows.Forms.Properties.Settings.Default, "AutoFilterTop10DialogLocation", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Location = global::SpreadsheetGear.Windows.Forms.Properties.Settings.Default.AutoFilterTop10DialogLocation;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AutoFilterTop10Dialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Top 10 AutoFilter";
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownCount)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion
	}
}
