namespace RENNOTIA.Windows.Forms
{
	internal partial class GotoDialog
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label labelNames;
		private System.Windows.Forms.ListBox listBoxNames;
		private System.Windows.Forms.Label labelReference;
		private System.Windows.Forms.TextBox textBoxReference;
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
			this.labelNames = new System.Windows.Forms.Label();
			this.listBoxNames = new System.Windows.Forms.ListBox();
			this.labelReference = new System.Windows.Forms.Label();
			this.textBoxReference = new System.Windows.Forms.TextBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelNames
			// 
			this.labelNames.AutoSize = true;
			this.labelNames.Location = new System.Drawing.Point(12, 9);
			this.labelNames.Name = "labelNames";
			this.labelNames.TabIndex = 0;
			this.labelNames.Text = "&Go to:";
			// 
			// listBoxNames
			// 
			this.listBoxNames.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.listBoxNames.IntegralHeight = false;
			this.listBoxNames.Location = new System.Drawing.Point(12, 25);
			this.listBoxNames.Name = "listBoxNames";
			this.listBoxNames.Size = new System.Drawing.Size(220, 140);
			this.listBoxNames.Sorted = true;
			this.listBoxNames.TabIndex = 1;
			this.listBoxNames.SelectedIndexChanged += new System.EventHandler(this.Names_SelectedIndexChanged);
			this.listBoxNames.DoubleClick += new System.EventHandler(this.Names_DoubleClick);
			// 
			// labelReference
			// 
			this.labelReference.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.labelReference.AutoSize = true;
			this.labelReference.Location = new System.Drawing.Point(12, 172);
			this.labelReference.Name = "labelReference";
			this.labelReference.TabIndex = 2;
			this.labelReference.Text = "&Reference:";
			// 
			// textBoxReference
			// 
			this.textBoxReference.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxReference.Location = new System.Drawing.Point(12, 188);
			this.textBoxReference.Name = "textBoxReference";
			this.textBoxReference.Size = new System.Drawing.Size(220, 20);
			this.textBoxReference.TabIndex = 3;
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOK.Location = new System.Drawing.Point(76, 218);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 4;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new System.EventHandler(this.OK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(157, 218);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 5;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// GotoDialog
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(244, 253);
			this.Controls.Add(this.labelNames);
			this.Controls.Add(this.listBoxNames);
			this.Controls.Add(this.labelReference);
			this.Controls.Add(this.textBoxReference);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.DataBindings.Add(new System.Windows.Forms.Binding("Location", global::SpreadsheetGear.Windows.Forms.Properties.Settings.Default, "GotoDialogLocation", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.Location = global::SpreadsheetGear.Windows.Forms.Properties.Settings.Default.GotoDialogLocation;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(200, 200);
			this.Name = "GotoDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Go To";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
