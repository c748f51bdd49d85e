namespace RENNOTIA.Windows.Forms
{
	internal partial class InsertCellsDialog
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.GroupBox groupBoxInsert;
		private System.Windows.Forms.RadioButton radioButtonShiftRight;
		private System.Windows.Forms.RadioButton radioButtonShiftDown;
		private System.Windows.Forms.RadioButton radioButtonEntireRow;
		private System.Windows.Forms.RadioButton radioButtonEntireColumn;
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
			this.groupBoxInsert = new System.Windows.Forms.GroupBox();
			this.radioButtonShiftRight = new System.Windows.Forms.RadioButton();
			this.radioButtonShiftDown = new System.Windows.Forms.RadioButton();
			this.radioButtonEntireRow = new System.Windows.Forms.RadioButton();
			this.radioButtonEntireColumn = new System.Windows.Forms.RadioButton();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.groupBoxInsert.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxInsert
			// 
			this.groupBoxInsert.Controls.Add(this.radioButtonShiftRight);
			this.groupBoxInsert.Controls.Add(this.radioButtonShiftDown);
			this.groupBoxInsert.Controls.Add(this.radioButtonEntireRow);
			this.groupBoxInsert.Controls.Add(this.radioButtonEntireColumn);
			this.groupBoxInsert.Location = new System.Drawing.Point(12, 12);
			this.groupBoxInsert.Name = "groupBoxInsert";
			this.groupBoxInsert.Size = new System.Drawing.Size(156, 116);
			this.groupBoxInsert.TabIndex = 0;
			this.groupBoxInsert.TabStop = false;
			this.groupBoxInsert.Text = "Insert";
			// 
			// radioButtonShiftRight
			// 
			this.radioButtonShiftRight.AutoSize = true;
			this.radioButtonShiftRight.Location = new System.Drawing.Point(12, 20);
			this.radioButtonShiftRight.Name = "radioButtonShiftRight";
			this.radioButtonShiftRight.TabIndex = 0;
			this.radioButtonShiftRight.Text = "Shift cells r&ight";
			this.radioButtonShiftRight.UseVisualStyleBackColor = true;
			// 
			// radioButtonShiftDown
			// 
			this.radioButtonShiftDown.AutoSize = true;
			this.radioButtonShiftDown.Checked = true;
			this.radioButtonShiftDown.Location = new System.Drawing.Point(12, 43);
			this.radioButtonShiftDown.Name = "radioButtonShiftDown";
			this.radioButtonShiftDown.TabIndex = 1;
			this.radioButtonShiftDown.TabStop = true;
			this.radioButtonShiftDown.Text = "Shift cells &down";
			this.radioButtonShiftDown.UseVisualStyleBackColor = true;
			// 
			// radioButtonEntireRow
			// 
			this.radioButtonEntireRow.AutoSize = true;
			this.radioButtonEntireRow.Location = new System.Drawing.Point(12, 66);
			this.radioButtonEntireRow.Name = "radioButtonEntireRow";
			this.radioButtonEntireRow.TabIndex = 2;
			this.radioButtonEntireRow.Text = "Entire &row";
			this.radioButtonEntireRow.UseVisualStyleBackColor = true;
			// 
			// radioButtonEntireColumn
			// 
			this.radioButtonEntireColumn.AutoSize = true;
			this.radioButtonEntireColumn.Location = new System.Drawing.Point(12, 89);
			this.radioButtonEntireColumn.Name = "radioButtonEntireColumn";
			this.radioButtonEntireColumn.TabIndex = 3;
			this.radioButtonEntireColumn.Text = "Entire &column";
			this.radioButtonEntireColumn.UseVisualStyleBackColor = true;
			// 
			// buttonOK
			// 
			this.buttonOK.Location = new System.Drawing.Point(12, 138);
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
			this.buttonCancel.Location = new System.Drawing.Point(93, 138);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// InsertCellsDialog
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(180, 173);
			this.Controls.Add(this.groupBoxInsert);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.DataBindings.Add(new System.Windows.Forms.Binding("Location", global::SpreadsheetGear.Windows.Forms.Properties.Settings.Default, "InsertCellsDialogLocation", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Location = global::SpreadsheetGear.Windows.Forms.Properties.Settings.Default.InsertCellsDialogLocation;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "InsertCellsDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Insert";
			this.groupBoxInsert.ResumeLayout(false);
			this.groupBoxInsert.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion
	}
}
