namespace RENNOTIA.Windows.Forms
{
	internal partial class GroupDialog
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.GroupBox groupBoxGroup;
		private System.Windows.Forms.RadioButton radioButtonRows;
		private System.Windows.Forms.RadioButton radioButtonColumns;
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
			this.groupBoxGroup = new System.Windows.Forms.GroupBox();
			this.radioButtonRows = new System.Windows.Forms.RadioButton();
			this.radioButtonColumns = new System.Windows.Forms.RadioButton();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.groupBoxGroup.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxGroup
			// 
			this.groupBoxGroup.Controls.Add(this.radioButtonRows);
			this.groupBoxGroup.Controls.Add(this.radioButtonColumns);
			this.groupBoxGroup.Location = new System.Drawing.Point(12, 12);
			this.groupBoxGroup.Name = "groupBoxGroup";
			this.groupBoxGroup.Size = new System.Drawing.Size(156, 70);
			this.groupBoxGroup.TabIndex = 0;
			this.groupBoxGroup.TabStop = false;
			this.groupBoxGroup.Text = "Group";
			// 
			// radioButtonRows
			// 
			this.radioButtonRows.AutoSize = true;
			this.radioButtonRows.Checked = true;
			this.radioButtonRows.Location = new System.Drawing.Point(12, 20);
			this.radioButtonRows.Name = "radioButtonRows";
			this.radioButtonRows.TabIndex = 0;
			this.radioButtonRows.TabStop = true;
			this.radioButtonRows.Text = "&Rows";
			this.radioButtonRows.UseVisualStyleBackColor = true;
			// 
			// radioButtonColumns
			// 
			this.radioButtonColumns.AutoSize = true;
			this.radioButtonColumns.Location = new System.Drawing.Point(12, 43);
			this.radioButtonColumns.Name = "radioButtonColumns";
			this.radioButtonColumns.TabIndex = 1;
			this.radioButtonColumns.Text = "&Columns";
			this.radioButtonColumns.UseVisualStyleBackColor = true;
			// 
			// buttonOK
			// 
			this.buttonOK.Location = new System.Drawing.Point(12, 92);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 1;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new System.EventHandler(this.OK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(93, 92);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// GroupDialog
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(180, 127);
			this.Controls.Add(this.groupBoxGroup);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.DataBindings.Add(new System.Windows.Forms.Binding("Location", global::SpreadsheetGear.Windows.Forms.Properties.Settings.Default, "GroupDialogLocation", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Location = global::SpreadsheetGear.Windows.Forms.Properties.Settings.Default.GroupDialogLocation;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "GroupDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Group";
			this.groupBoxGroup.ResumeLayout(false);
			this.groupBoxGroup.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion
	}
}
