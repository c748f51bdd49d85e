partial class FilterPanel
{
	private System.ComponentModel.IContainer components = null;

	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null))
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		this.flowLayoutPanelColors = new System.Windows.Forms.FlowLayoutPanel();
		this.flowLayoutPanelButtons = new System.Windows.Forms.FlowLayoutPanel();
		this.buttonCancel = new System.Windows.Forms.Button();
		this.buttonOK = new System.Windows.Forms.Button();
		this.flowLayoutPanelButtons.SuspendLayout();
		this.SuspendLayout();
		// 
		// flowLayoutPanelColors
		// 
		this.flowLayoutPanelColors.AutoSize = true;
		this.flowLayoutPanelColors.Dock = System.Windows.Forms.DockStyle.Fill;
		this.flowLayoutPanelColors.Location = new System.Drawing.Point(2, 2);
		this.flowLayoutPanelColors.MaximumSize = new System.Drawing.Size(176, 0);
		this.flowLayoutPanelColors.Name = "flowLayoutPanelColors";
		this.flowLayoutPanelColors.Size = new System.Drawing.Size(176, 88);
		this.flowLayoutPanelColors.TabIndex = 0;
		// 
		// flowLayoutPanelButtons
		// 
		this.flowLayoutPanelButtons.AutoSize = true;
		this.flowLayoutPanelButtons.Controls.Add(this.buttonCancel);
		this.flowLayoutPanelButtons.Controls.Add(this.buttonOK);
		this.flowLayoutPanelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
		this.flowLayoutPanelButtons.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
		this.flowLayoutPanelButtons.Location = new System.Drawing.Point(2, 90);
		this.flowLayoutPanelButtons.Name = "flowLayoutPanelButtons";
		this.flowLayoutPanelButtons.Size = new System.Drawing.Size(176, 29);
		this.flowLayoutPanelButtons.TabIndex = 1;
		// 
		// buttonCancel
		// 
		this.buttonCancel.Location = new System.Drawing.Point(98, 3);
		this.buttonCancel.Name = "buttonCancel";
		this.buttonCancel.Size = new System.Drawing.Size(75, 23);
		this.buttonCancel.TabIndex = 1;
		this.buttonCancel.Text = "Cancel";
		this.buttonCancel.UseVisualStyleBackColor = true;
		this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
		// 
		// buttonOK
		// 
		this.buttonOK.Location = new System.Drawing.Point(17, 3);
		this.buttonOK.Name = "buttonOK";
		this.buttonOK.Size = new System.Drawing.Size(75, 23);
		this.buttonOK.TabIndex = 0;
		this.buttonOK.Text = "OK";
		this.buttonOK.UseVisualStyleBackColor = true;
		this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
		// 
		// FilterPanel
		// 
		this.AutoSize = true;
		this.Controls.Add(this.flowLayoutPanelColors);
		this.Controls.Add(this.flowLayoutPanelButtons);
		this.Name = "FilterPanel";
		this.Padding = new System.Windows.Forms.Padding(2);
		this.Size = new System.Drawing.Size(180, 121);
		this.flowLayoutPanelButtons.ResumeLayout(false);
		this.ResumeLayout(false);
		this.PerformLayout();
	}

	private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelColors;
	private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelButtons;
	private System.Windows.Forms.Button buttonCancel;
	private System.Windows.Forms.Button buttonOK;
}
