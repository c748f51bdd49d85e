namespace SpreadsheetGear.Windows.Forms
{
	partial class WorkbookView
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
				if (_session != null)
					_session.GetEditManager().Cancel();
				if (_workbookSet != null)
					ActiveWorkbookSet = null;
				if (_formulaBar != null)
					FormulaBar = null;
				((IToolTipHost)_toolTips).Dispose();
				_interaction.OnStateChanged();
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
			this.SuspendLayout();
			// 
			// WorkbookView
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.DoubleBuffered = true;
			this.Name = "WorkbookView";
			this.Size = new System.Drawing.Size(400, 300);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
