namespace SpreadsheetGear.Windows.Forms
{
	partial class WorkbookWindow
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
				components.Dispose();
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.workbookView = new SpreadsheetGear.Windows.Forms.WorkbookView();
			this.SuspendLayout();
			// 
			// workbookView
			// 
			this.workbookView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.workbookView.Location = new System.Drawing.Point(0, 0);
			this.workbookView.Name = "workbookView";
			this.workbookView.Size = new System.Drawing.Size(480, 320);
			this.workbookView.TabIndex = 0;
			// 
			// WorkbookWindow
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(480, 320);
			this.Controls.Add(this.workbookView);
			this.Name = "WorkbookWindow";
			this.ResumeLayout(false);
		}

		#endregion

		private SpreadsheetGear.Windows.Forms.WorkbookView workbookView;
	}
}
