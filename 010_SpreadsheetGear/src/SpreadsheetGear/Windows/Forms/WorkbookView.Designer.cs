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
			this.components = new System.ComponentModel.Container();
			this.hScrollBarLeading = new System.Windows.Forms.HScrollBar();
			this.hScrollBarTrailing = new System.Windows.Forms.HScrollBar();
			this.vScrollBarLeading = new System.Windows.Forms.VScrollBar();
			this.vScrollBarTrailing = new System.Windows.Forms.VScrollBar();
			this.SuspendLayout();
			// 
			// hScrollBarLeading
			// 
			this.hScrollBarLeading.Name = "hScrollBarLeading";
			this.hScrollBarLeading.Visible = false;
			this.hScrollBarLeading.Scroll += new System.Windows.Forms.ScrollEventHandler(this.ScrollBar_Scroll);
			// 
			// hScrollBarTrailing
			// 
			this.hScrollBarTrailing.Name = "hScrollBarTrailing";
			this.hScrollBarTrailing.Visible = false;
			this.hScrollBarTrailing.Scroll += new System.Windows.Forms.ScrollEventHandler(this.ScrollBar_Scroll);
			// 
			// vScrollBarLeading
			// 
			this.vScrollBarLeading.Name = "vScrollBarLeading";
			this.vScrollBarLeading.Visible = false;
			this.vScrollBarLeading.Scroll += new System.Windows.Forms.ScrollEventHandler(this.ScrollBar_Scroll);
			// 
			// vScrollBarTrailing
			// 
			this.vScrollBarTrailing.Name = "vScrollBarTrailing";
			this.vScrollBarTrailing.Visible = false;
			this.vScrollBarTrailing.Scroll += new System.Windows.Forms.ScrollEventHandler(this.ScrollBar_Scroll);
			// 
			// WorkbookView
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Controls.Add(this.hScrollBarLeading);
			this.Controls.Add(this.hScrollBarTrailing);
			this.Controls.Add(this.vScrollBarLeading);
			this.Controls.Add(this.vScrollBarTrailing);
			this.DoubleBuffered = true;
			this.Name = "WorkbookView";
			this.Size = new System.Drawing.Size(400, 300);
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.HScrollBar hScrollBarLeading;
		private System.Windows.Forms.HScrollBar hScrollBarTrailing;
		private System.Windows.Forms.VScrollBar vScrollBarLeading;
		private System.Windows.Forms.VScrollBar vScrollBarTrailing;
	}
}
