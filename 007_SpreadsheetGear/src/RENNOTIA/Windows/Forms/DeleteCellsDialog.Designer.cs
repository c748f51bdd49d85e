namespace RENNOTIA.Windows.Forms
{
	internal partial class DeleteCellsDialog
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.GroupBox groupBoxDelete;
		private System.Windows.Forms.RadioButton radioButtonShiftLeft;
		private System.Windows.Forms.RadioButton radioButtonShiftUp;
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
			this.groupBoxDelete = new System.Windows.Forms.GroupBox();
			this.radioButtonShiftLeft = new System.Windows.Forms.RadioButton();
			this.radioButtonShiftUp = new System.Windows.Forms.RadioButton();
			this.radioButtonEntireRow = new System.Windows.Forms.RadioButton();
			this.radioButtonEntireColumn = new System.Windows.Forms.RadioButton();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.groupBoxDelete.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxDelete
			// 
			this.groupBoxDelete.Controls.Add(this.radioButtonShiftLeft);
			this.groupBoxDelete.Controls.Add(this.radioButtonShiftUp);
			this.groupBoxDelete.Controls.Add(this.radioButtonEntireRow);
			this.groupBoxDelete.Controls.Add(this.radioButtonEntireColumn);
			this.groupBoxDelete.Location = new System.Drawing.Point(12, 12);
			this.groupBoxDelete.Name = "groupBoxDelete";
			this.groupBoxDelete.Size = new System.Drawing.Size(156, 116);
			this.groupBoxDelete.TabIndex = 0;
			this.groupBoxDelete.TabStop = false;
			this.groupBoxDelete.Text = "Delete";
			// 
			// radioButtonShiftLeft
			// 
			this.radioButtonShiftLeft.AutoSize = true;
			this.radioButtonShiftLeft.Location = new System.Drawing.Point(12, 20);
			this.radioButtonShiftLeft.Name = "radioButtonShiftLeft";
			this.radioButtonShiftLeft.TabIndex = 0;
			this.radioButtonShiftLeft.Text = "Shift cells &left";
			this.radioButtonShiftLeft.UseVisualStyleBackColor = true;
			// 
			// radioButtonShiftUp
			// 
			this.radioButtonShiftUp.AutoSize = true;
			this.radioButtonShiftUp.Checked = true;
			this.radioButtonShiftUp.Location = new System.Drawing.Point(12, 43);
			this.radioButtonShiftUp.Name = "radioButtonShiftUp";
			this.radioButtonShiftUp.TabIndex = 1;
			this.radioButtonShiftUp.TabStop = true;
			this.radioButtonShiftUp.Text = "Shift cells &up";
			this.radioButtonShiftUp.UseVisualStyleBackColor = true;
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
			// DeleteCellsDialog
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(180, 173);
			this.Controls.Add(this.groupBoxDelete);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.DataBindings.Add(new System.Windows.Forms.Binding("Location", global::SpreadsheetGear.Windows.Forms.Properties.Settings.Default, "DeleteCellsDialogLocation", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Location = global::SpreadsheetGear.Windows.Forms.Properties.Settings.Default.DeleteCellsDialogLocation;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DeleteCellsDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Delete";
			this.groupBoxDelete.ResumeLayout(false);
			this.groupBoxDelete.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion
	}
}
