partial class ChartTitlePanel
{
	/// <summary>
	/// Required designer variable.
	/// </summary>
	System.ComponentModel.IContainer components = null;

	System.Windows.Forms.TableLayoutPanel tableLayoutPanelMain;
	System.Windows.Forms.TableLayoutPanel tableLayoutPanelButtons;
	System.Windows.Forms.Label labelText;
	System.Windows.Forms.TextBox textBoxText;
	System.Windows.Forms.Button buttonApply;
	System.Windows.Forms.CheckBox checkBoxIncludeInLayout;

	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
	protected override void Dispose(bool disposing)
	{
		if (disposing && this.components != null)
		{
			this.components.Dispose();
		}
		base.Dispose(disposing);
	}

	#region Component Designer generated code

	/// <summary> 
	/// Required method for Designer support - do not modify 
	/// the contents of this method with the code editor.
	/// </summary>
	void InitializeComponent()
	{
		this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
		this.checkBoxIncludeInLayout = new System.Windows.Forms.CheckBox();
		this.tableLayoutPanelButtons = new System.Windows.Forms.TableLayoutPanel();
		this.buttonApply = new System.Windows.Forms.Button();
		this.labelText = new System.Windows.Forms.Label();
		this.textBoxText = new System.Windows.Forms.TextBox();
		this.tableLayoutPanelMain.SuspendLayout();
		this.tableLayoutPanelButtons.SuspendLayout();
		this.SuspendLayout();
		// 
		// tableLayoutPanelMain
		// 
		this.tableLayoutPanelMain.ColumnCount = 1;
		this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
		this.tableLayoutPanelMain.Controls.Add(this.checkBoxIncludeInLayout, 0, 4);
		this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelButtons, 0, 2);
		this.tableLayoutPanelMain.Controls.Add(this.labelText, 0, 0);
		this.tableLayoutPanelMain.Controls.Add(this.textBoxText, 0, 1);
		this.tableLayoutPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
		this.tableLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
		this.tableLayoutPanelMain.Margin = new System.Windows.Forms.Padding(0);
		this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
		this.tableLayoutPanelMain.Padding = new System.Windows.Forms.Padding(8);
		this.tableLayoutPanelMain.RowCount = 5;
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5F));
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelMain.Size = new System.Drawing.Size(480, 480);
		this.tableLayoutPanelMain.TabIndex = 0;
		// 
		// checkBoxIncludeInLayout
		// 
		this.checkBoxIncludeInLayout.AutoSize = true;
		this.checkBoxIncludeInLayout.Location = new System.Drawing.Point(11, 164);
		this.checkBoxIncludeInLayout.Name = "checkBoxIncludeInLayout";
		this.checkBoxIncludeInLayout.Size = new System.Drawing.Size(243, 17);
		this.checkBoxIncludeInLayout.TabIndex = 3;
		this.checkBoxIncludeInLayout.Text = "&Include the chart title in automatic chart layout";
		this.checkBoxIncludeInLayout.UseVisualStyleBackColor = true;
		this.checkBoxIncludeInLayout.CheckedChanged += new System.EventHandler(this.checkBoxIncludeInLayout_CheckedChanged);
		// 
		// tableLayoutPanelButtons
		// 
		this.tableLayoutPanelButtons.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
		this.tableLayoutPanelButtons.AutoSize = true;
		this.tableLayoutPanelButtons.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.tableLayoutPanelButtons.ColumnCount = 1;
		this.tableLayoutPanelButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
		this.tableLayoutPanelButtons.Controls.Add(this.buttonApply, 0, 0);
		this.tableLayoutPanelButtons.Location = new System.Drawing.Point(391, 124);
		this.tableLayoutPanelButtons.Name = "tableLayoutPanelButtons";
		this.tableLayoutPanelButtons.RowCount = 1;
		this.tableLayoutPanelButtons.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelButtons.Size = new System.Drawing.Size(78, 29);
		this.tableLayoutPanelButtons.TabIndex = 2;
		// 
		// buttonApply
		// 
		this.buttonApply.AutoSize = true;
		this.buttonApply.Location = new System.Drawing.Point(3, 3);
		this.buttonApply.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
		this.buttonApply.MinimumSize = new System.Drawing.Size(75, 0);
		this.buttonApply.Name = "buttonApply";
		this.buttonApply.Size = new System.Drawing.Size(75, 23);
		this.buttonApply.TabIndex = 0;
		this.buttonApply.Text = "&Apply";
		this.buttonApply.UseVisualStyleBackColor = true;
		this.buttonApply.Click += new System.EventHandler(this.buttonApply_Click);
		// 
		// labelText
		// 
		this.labelText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
		this.labelText.AutoSize = true;
		this.labelText.Location = new System.Drawing.Point(11, 8);
		this.labelText.Name = "labelText";
		this.labelText.Size = new System.Drawing.Size(458, 13);
		this.labelText.TabIndex = 0;
		this.labelText.Text = "&Text:";
		// 
		// textBoxText
		// 
		this.textBoxText.AcceptsReturn = true;
		this.textBoxText.Dock = System.Windows.Forms.DockStyle.Fill;
		this.textBoxText.Location = new System.Drawing.Point(11, 24);
		this.textBoxText.Multiline = true;
		this.textBoxText.Name = "textBoxText";
		this.textBoxText.Size = new System.Drawing.Size(458, 94);
		this.textBoxText.TabIndex = 1;
		// 
		// ChartTitlePanel
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.Controls.Add(this.tableLayoutPanelMain);
		this.Name = "PanelChartTitle";
		this.Size = new System.Drawing.Size(480, 480);
		this.tableLayoutPanelMain.ResumeLayout(false);
		this.tableLayoutPanelMain.PerformLayout();
		this.tableLayoutPanelButtons.ResumeLayout(false);
		this.tableLayoutPanelButtons.PerformLayout();
		this.ResumeLayout(false);

	}

	#endregion
}
