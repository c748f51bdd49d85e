namespace SpreadsheetGear.Windows.Forms
{
	partial class FormulaBar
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
			if (disposing)
			{
				if (_workbookView != null && _workbookView.FormulaBar == this)
					_workbookView.FormulaBar = null;
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.nameBox = new FormulaComboBox(this);
			this.textBox = new FormulaBarTextBox(this);
			this.SuspendLayout();
			// 
			// nameBox
			// 
			this.nameBox.Dock = System.Windows.Forms.DockStyle.Left;
			this.nameBox.Location = new System.Drawing.Point(0, 0);
			this.nameBox.Name = "nameBox";
			this.nameBox.Size = new System.Drawing.Size(120, 21);
			this.nameBox.TabIndex = 0;
			// 
			// textBox
			// 
			this.textBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBox.Location = new System.Drawing.Point(120, 0);
			this.textBox.Multiline = true;
			this.textBox.Name = "textBox";
			this.textBox.Size = new System.Drawing.Size(280, 21);
			this.textBox.TabIndex = 1;
			// 
			// FormulaBar
			// 
			this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.Controls.Add(this.textBox);
			this.Controls.Add(this.nameBox);
			this.Name = "FormulaBar";
			this.Size = new System.Drawing.Size(400, 23);
			this.ResumeLayout(false);
		}

		#endregion

		private FormulaComboBox nameBox;
		private FormulaBarTextBox textBox;
	}
}
