using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

partial class ChartAxesPanel
{
	private IContainer components;
	private TableLayoutPanel tableLayoutPanelMain;
	private TableLayoutPanel tableLayoutPanelPrimaryX;
	private CheckBox checkBoxPrimaryX;
	private CheckBox checkBoxPrimaryXMajorGridlines;
	private LineLabel lineLabelPrimaryX;
	private TableLayoutPanel tableLayoutPanelPrimaryXOptions;
	private TableLayoutPanel tableLayoutPanelPrimaryY;
	private LineLabel lineLabelPrimaryY;
	private TableLayoutPanel tableLayoutPanelPrimaryYOptions;
	private CheckBox checkBoxPrimaryY;
	private CheckBox checkBoxPrimaryYMajorGridlines;
	private CheckBox checkBoxPrimaryYMinorGridlines;
	private CheckBox checkBoxPrimaryXMinorGridlines;
	private Label labelPrimaryXCategoryType;
	private RadioButton radioButtonPrimaryXTypeAuto;
	private RadioButton radioButtonPrimaryXTypeCategory;
	private RadioButton radioButtonPrimaryXTypeTime;

	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null))
			components.Dispose();
		base.Dispose(disposing);
	}

	void InitializeComponent()
	{
		this.tableLayoutPanelMain = new TableLayoutPanel();
		this.tableLayoutPanelPrimaryY = new TableLayoutPanel();
		this.lineLabelPrimaryY = new LineLabel();
		this.tableLayoutPanelPrimaryYOptions = new TableLayoutPanel();
		this.checkBoxPrimaryY = new CheckBox();
		this.checkBoxPrimaryYMajorGridlines = new CheckBox();
		this.checkBoxPrimaryYMinorGridlines = new CheckBox();
		this.tableLayoutPanelPrimaryX = new TableLayoutPanel();
		this.lineLabelPrimaryX = new LineLabel();
		this.tableLayoutPanelPrimaryXOptions = new TableLayoutPanel();
		this.checkBoxPrimaryX = new CheckBox();
		this.labelPrimaryXCategoryType = new Label();
		this.checkBoxPrimaryXMajorGridlines = new CheckBox();
		this.checkBoxPrimaryXMinorGridlines = new CheckBox();
		this.radioButtonPrimaryXTypeAuto = new RadioButton();
		this.radioButtonPrimaryXTypeCategory = new RadioButton();
		this.radioButtonPrimaryXTypeTime = new RadioButton();
		this.tableLayoutPanelMain.SuspendLayout();
		this.tableLayoutPanelPrimaryY.SuspendLayout();
		this.tableLayoutPanelPrimaryYOptions.SuspendLayout();
		this.tableLayoutPanelPrimaryX.SuspendLayout();
		this.tableLayoutPanelPrimaryXOptions.SuspendLayout();
		this.SuspendLayout();
		// 
		// tableLayoutPanelMain
		// 
		this.tableLayoutPanelMain.ColumnCount = 1;
		this.tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
		this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelPrimaryY, 0, 1);
		this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelPrimaryX, 0, 0);
		this.tableLayoutPanelMain.Dock = DockStyle.Fill;
		this.tableLayoutPanelMain.Location = new Point(0, 0);
		this.tableLayoutPanelMain.Margin = new Padding(0);
		this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
		this.tableLayoutPanelMain.Padding = new Padding(8, 5, 8, 8);
		this.tableLayoutPanelMain.RowCount = 2;
		this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
		this.tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
		this.tableLayoutPanelMain.Size = new Size(480, 480);
		this.tableLayoutPanelMain.TabIndex = 0;
		// 
		// tableLayoutPanelPrimaryY
		// 
		this.tableLayoutPanelPrimaryY.AutoSize = true;
		this.tableLayoutPanelPrimaryY.ColumnCount = 1;
		this.tableLayoutPanelPrimaryY.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
		this.tableLayoutPanelPrimaryY.Controls.Add(this.lineLabelPrimaryY, 0, 0);
		this.tableLayoutPanelPrimaryY.Controls.Add(this.tableLayoutPanelPrimaryYOptions, 0, 1);
		this.tableLayoutPanelPrimaryY.Dock = DockStyle.Fill;
		this.tableLayoutPanelPrimaryY.Location = new Point(8, 111);
		this.tableLayoutPanelPrimaryY.Margin = new Padding(0);
		this.tableLayoutPanelPrimaryY.Name = "tableLayoutPanelPrimaryY";
		this.tableLayoutPanelPrimaryY.RowCount = 3;
		this.tableLayoutPanelPrimaryY.RowStyles.Add(new RowStyle());
		this.tableLayoutPanelPrimaryY.RowStyles.Add(new RowStyle());
		this.tableLayoutPanelPrimaryY.RowStyles.Add(new RowStyle(SizeType.Absolute, 10F));
		this.tableLayoutPanelPrimaryY.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
		this.tableLayoutPanelPrimaryY.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
		this.tableLayoutPanelPrimaryY.Size = new Size(464, 361);
		this.tableLayoutPanelPrimaryY.TabIndex = 1;
		// 
		// lineLabelPrimaryY
		// 
		this.lineLabelPrimaryY.Dock = DockStyle.Top;
		this.lineLabelPrimaryY.Location = new Point(3, 3);
		this.lineLabelPrimaryY.Name = "lineLabelPrimaryY";
		this.lineLabelPrimaryY.Size = new Size(458, 15);
		this.lineLabelPrimaryY.TabIndex = 0;
		this.lineLabelPrimaryY.TabStop = false;
		this.lineLabelPrimaryY.Text = "Primary Y Axis";
		// 
		// tableLayoutPanelPrimaryYOptions
		// 
		this.tableLayoutPanelPrimaryYOptions.AutoSize = true;
		this.tableLayoutPanelPrimaryYOptions.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		this.tableLayoutPanelPrimaryYOptions.ColumnCount = 1;
		this.tableLayoutPanelPrimaryYOptions.ColumnStyles.Add(new ColumnStyle());
		this.tableLayoutPanelPrimaryYOptions.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
		this.tableLayoutPanelPrimaryYOptions.Controls.Add(this.checkBoxPrimaryY, 0, 0);
		this.tableLayoutPanelPrimaryYOptions.Controls.Add(this.checkBoxPrimaryYMajorGridlines, 0, 1);
		this.tableLayoutPanelPrimaryYOptions.Controls.Add(this.checkBoxPrimaryYMinorGridlines, 0, 2);
		this.tableLayoutPanelPrimaryYOptions.Location = new Point(3, 24);
		this.tableLayoutPanelPrimaryYOptions.Name = "tableLayoutPanelPrimaryYOptions";
		this.tableLayoutPanelPrimaryYOptions.RowCount = 3;
		this.tableLayoutPanelPrimaryYOptions.RowStyles.Add(new RowStyle());
		this.tableLayoutPanelPrimaryYOptions.RowStyles.Add(new RowStyle());
		this.tableLayoutPanelPrimaryYOptions.RowStyles.Add(new RowStyle());
		this.tableLayoutPanelPrimaryYOptions.Size = new Size(99, 69);
		this.tableLayoutPanelPrimaryYOptions.TabIndex = 1;
		// 
		// checkBoxPrimaryY
		// 
		this.checkBoxPrimaryY.AutoSize = true;
		this.checkBoxPrimaryY.Location = new Point(3, 3);
		this.checkBoxPrimaryY.Name = "checkBoxPrimaryY";
		this.checkBoxPrimaryY.Size = new Size(74, 17);
		this.checkBoxPrimaryY.TabIndex = 0;
		this.checkBoxPrimaryY.Text = "&Show axis";
		this.checkBoxPrimaryY.UseVisualStyleBackColor = true;
		this.checkBoxPrimaryY.CheckedChanged += new EventHandler(this.checkBox_CheckedChanged);
		// 
		// checkBoxPrimaryYMajorGridlines
		// 
		this.checkBoxPrimaryYMajorGridlines.AutoSize = true;
		this.checkBoxPrimaryYMajorGridlines.Location = new Point(3, 26);
		this.checkBoxPrimaryYMajorGridlines.Name = "checkBoxPrimaryYMajorGridlines";
		this.checkBoxPrimaryYMajorGridlines.Size = new Size(93, 17);
		this.checkBoxPrimaryYMajorGridlines.TabIndex = 1;
		this.checkBoxPrimaryYMajorGridlines.Text = "&Major gridlines";
		this.checkBoxPrimaryYMajorGridlines.UseVisualStyleBackColor = true;
		this.checkBoxPrimaryYMajorGridlines.CheckedChanged += new EventHandler(this.checkBox_CheckedChanged);
		// 
		// checkBoxPrimaryYMinorGridlines
		// 
		this.checkBoxPrimaryYMinorGridlines.AutoSize = true;
		this.checkBoxPrimaryYMinorGridlines.Location = new Point(3, 49);
		this.checkBoxPrimaryYMinorGridlines.Name = "checkBoxPrimaryYMinorGridlines";
		this.checkBoxPrimaryYMinorGridlines.Size = new Size(93, 17);
		this.checkBoxPrimaryYMinorGridlines.TabIndex = 2;
		this.checkBoxPrimaryYMinorGridlines.Text = "M&inor gridlines";
		this.checkBoxPrimaryYMinorGridlines.UseVisualStyleBackColor = true;
		this.checkBoxPrimaryYMinorGridlines.CheckedChanged += new EventHandler(this.checkBox_CheckedChanged);
		// 
		// tableLayoutPanelPrimaryX
		// 
		this.tableLayoutPanelPrimaryX.AutoSize = true;
		this.tableLayoutPanelPrimaryX.ColumnCount = 1;
		this.tableLayoutPanelPrimaryX.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
		this.tableLayoutPanelPrimaryX.Controls.Add(this.lineLabelPrimaryX, 0, 0);
		this.tableLayoutPanelPrimaryX.Controls.Add(this.tableLayoutPanelPrimaryXOptions, 0, 1);
		this.tableLayoutPanelPrimaryX.Dock = DockStyle.Fill;
		this.tableLayoutPanelPrimaryX.Location = new Point(8, 5);
		this.tableLayoutPanelPrimaryX.Margin = new Padding(0);
		this.tableLayoutPanelPrimaryX.Name = "tableLayoutPanelPrimaryX";
		this.tableLayoutPanelPrimaryX.RowCount = 3;
		this.tableLayoutPanelPrimaryX.RowStyles.Add(new RowStyle());
		this.tableLayoutPanelPrimaryX.RowStyles.Add(new RowStyle());
		this.tableLayoutPanelPrimaryX.RowStyles.Add(new RowStyle(SizeType.Absolute, 10F));
		this.tableLayoutPanelPrimaryX.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
		this.tableLayoutPanelPrimaryX.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
		this.tableLayoutPanelPrimaryX.Size = new Size(464, 106);
		this.tableLayoutPanelPrimaryX.TabIndex = 0;
		// 
		// lineLabelPrimaryX
		// 
		this.lineLabelPrimaryX.Dock = DockStyle.Top;
		this.lineLabelPrimaryX.Location = new Point(3, 3);
		this.lineLabelPrimaryX.Name = "lineLabelPrimaryX";
		this.lineLabelPrimaryX.Size = new Size(458, 15);
		this.lineLabelPrimaryX.TabIndex = 0;
		this.lineLabelPrimaryX.TabStop = false;
		this.lineLabelPrimaryX.Text = "Primary X Axis";
		// 
		// tableLayoutPanelPrimaryXOptions
		// 
		this.tableLayoutPanelPrimaryXOptions.AutoSize = true;
		this.tableLayoutPanelPrimaryXOptions.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		this.tableLayoutPanelPrimaryXOptions.ColumnCount = 3;
		this.tableLayoutPanelPrimaryXOptions.ColumnStyles.Add(new ColumnStyle());
		this.tableLayoutPanelPrimaryXOptions.ColumnStyles.Add(new ColumnStyle());
		this.tableLayoutPanelPrimaryXOptions.ColumnStyles.Add(new ColumnStyle());
		this.tableLayoutPanelPrimaryXOptions.Controls.Add(this.checkBoxPrimaryX, 0, 0);
		this.tableLayoutPanelPrimaryXOptions.Controls.Add(this.labelPrimaryXCategoryType, 1, 0);
		this.tableLayoutPanelPrimaryXOptions.Controls.Add(this.checkBoxPrimaryXMajorGridlines, 0, 1);
		this.tableLayoutPanelPrimaryXOptions.Controls.Add(this.checkBoxPrimaryXMinorGridlines, 0, 2);
		this.tableLayoutPanelPrimaryXOptions.Controls.Add(this.radioButtonPrimaryXTypeAuto, 2, 0);
		this.tableLayoutPanelPrimaryXOptions.Controls.Add(this.radioButtonPrimaryXTypeCategory, 2, 1);
		this.tableLayoutPanelPrimaryXOptions.Controls.Add(this.radioButtonPrimaryXTypeTime, 2, 2);
		this.tableLayoutPanelPrimaryXOptions.Location = new Point(3, 24);
		this.tableLayoutPanelPrimaryXOptions.Name = "tableLayoutPanelPrimaryXOptions";
		this.tableLayoutPanelPrimaryXOptions.RowCount = 3;
		this.tableLayoutPanelPrimaryXOptions.RowStyles.Add(new RowStyle());
		this.tableLayoutPanelPrimaryXOptions.RowStyles.Add(new RowStyle());
		this.tableLayoutPanelPrimaryXOptions.RowStyles.Add(new RowStyle());
		this.tableLayoutPanelPrimaryXOptions.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
		this.tableLayoutPanelPrimaryXOptions.Size = new Size(346, 69);
		this.tableLayoutPanelPrimaryXOptions.TabIndex = 1;
		// 
		// checkBoxPrimaryX
		// 
		this.checkBoxPrimaryX.AutoSize = true;
		this.checkBoxPrimaryX.Location = new Point(3, 3);
		this.checkBoxPrimaryX.Name = "checkBoxPrimaryX";
		this.checkBoxPrimaryX.Size = new Size(74, 17);
		this.checkBoxPrimaryX.TabIndex = 0;
		this.checkBoxPrimaryX.Text = "&Show axis";
		this.checkBoxPrimaryX.UseVisualStyleBackColor = true;
		this.checkBoxPrimaryX.CheckedChanged += new EventHandler(this.checkBox_CheckedChanged);
		// 
		// labelPrimaryXCategoryType
		// 
		this.labelPrimaryXCategoryType.Anchor = AnchorStyles.Right;
		this.labelPrimaryXCategoryType.AutoSize = true;
		this.labelPrimaryXCategoryType.Location = new Point(105, 5);
		this.labelPrimaryXCategoryType.Margin = new Padding(6, 0, 3, 0);
		this.labelPrimaryXCategoryType.Name = "labelPrimaryXCategoryType";
		this.labelPrimaryXCategoryType.Size = new Size(52, 13);
		this.labelPrimaryXCategoryType.TabIndex = 3;
		this.labelPrimaryXCategoryType.Text = "Axis type:";
		// 
		// checkBoxPrimaryXMajorGridlines
		// 
		this.checkBoxPrimaryXMajorGridlines.AutoSize = true;
		this.checkBoxPrimaryXMajorGridlines.Location = new Point(3, 26);
		this.checkBoxPrimaryXMajorGridlines.Name = "checkBoxPrimaryXMajorGridlines";
		this.checkBoxPrimaryXMajorGridlines.Size = new Size(93, 17);
		this.checkBoxPrimaryXMajorGridlines.TabIndex = 1;
		this.checkBoxPrimaryXMajorGridlines.Text = "&Major gridlines";
		this.checkBoxPrimaryXMajorGridlines.UseVisualStyleBackColor = true;
		this.checkBoxPrimaryXMajorGridlines.CheckedChanged += new EventHandler(this.checkBox_CheckedChanged);
		// 
		// checkBoxPrimaryXMinorGridlines
		// 
		this.checkBoxPrimaryXMinorGridlines.AutoSize = true;
		this.checkBoxPrimaryXMinorGridlines.Location = new Point(3, 49);
		this.checkBoxPrimaryXMinorGridlines.Name = "checkBoxPrimaryXMinorGridlines";
		this.checkBoxPrimaryXMinorGridlines.Size = new Size(93, 17);
		this.checkBoxPrimaryXMinorGridlines.TabIndex = 2;
		this.checkBoxPrimaryXMinorGridlines.Text = "M&inor gridlines";
		this.checkBoxPrimaryXMinorGridlines.UseVisualStyleBackColor = true;
		this.checkBoxPrimaryXMinorGridlines.CheckedChanged += new EventHandler(this.checkBox_CheckedChanged);
		// 
		// radioButtonPrimaryXTypeAuto
		// 
		this.radioButtonPrimaryXTypeAuto.AutoSize = true;
		this.radioButtonPrimaryXTypeAuto.Location = new Point(163, 3);
		this.radioButtonPrimaryXTypeAuto.Name = "radioButtonPrimaryXTypeAuto";
		this.radioButtonPrimaryXTypeAuto.Size = new Size(180, 17);
		this.radioButtonPrimaryXTypeAuto.TabIndex = 4;
		this.radioButtonPrimaryXTypeAuto.TabStop = true;
		this.radioButtonPrimaryXTypeAuto.Text = "&Automatically determined by data";
		this.radioButtonPrimaryXTypeAuto.UseVisualStyleBackColor = true;
		this.radioButtonPrimaryXTypeAuto.CheckedChanged += new EventHandler(this.radioButton_CheckedChanged);
		// 
		// radioButtonPrimaryXTypeCategory
		// 
		this.radioButtonPrimaryXTypeCategory.AutoSize = true;
		this.radioButtonPrimaryXTypeCategory.Location = new Point(163, 26);
		this.radioButtonPrimaryXTypeCategory.Name = "radioButtonPrimaryXTypeCategory";
		this.radioButtonPrimaryXTypeCategory.Size = new Size(67, 17);
		this.radioButtonPrimaryXTypeCategory.TabIndex = 5;
		this.radioButtonPrimaryXTypeCategory.TabStop = true;
		this.radioButtonPrimaryXTypeCategory.Text = "&Category";
		this.radioButtonPrimaryXTypeCategory.UseVisualStyleBackColor = true;
		this.radioButtonPrimaryXTypeCategory.CheckedChanged += new EventHandler(this.radioButton_CheckedChanged);
		// 
		// radioButtonPrimaryXTypeTime
		// 
		this.radioButtonPrimaryXTypeTime.AutoSize = true;
		this.radioButtonPrimaryXTypeTime.Location = new Point(163, 49);
		this.radioButtonPrimaryXTypeTime.Name = "radioButtonPrimaryXTypeTime";
		this.radioButtonPrimaryXTypeTime.Size = new Size(48, 17);
		this.radioButtonPrimaryXTypeTime.TabIndex = 6;
		this.radioButtonPrimaryXTypeTime.TabStop = true;
		this.radioButtonPrimaryXTypeTime.Text = "&Date";
		this.radioButtonPrimaryXTypeTime.UseVisualStyleBackColor = true;
		this.radioButtonPrimaryXTypeTime.CheckedChanged += new EventHandler(this.radioButton_CheckedChanged);
		// 
		// ChartAxesPanel
		// 
		this.AutoScaleDimensions = new SizeF(6F, 13F);
		this.AutoScaleMode = AutoScaleMode.Font;
		this.Controls.Add(this.tableLayoutPanelMain);
		this.Name = "PanelChartAxes";
		this.Size = new Size(480, 480);
		this.tableLayoutPanelMain.ResumeLayout(false);
		this.tableLayoutPanelMain.PerformLayout();
		this.tableLayoutPanelPrimaryY.ResumeLayout(false);
		this.tableLayoutPanelPrimaryY.PerformLayout();
		this.tableLayoutPanelPrimaryYOptions.ResumeLayout(false);
		this.tableLayoutPanelPrimaryYOptions.PerformLayout();
		this.tableLayoutPanelPrimaryX.ResumeLayout(false);
		this.tableLayoutPanelPrimaryX.PerformLayout();
		this.tableLayoutPanelPrimaryXOptions.ResumeLayout(false);
		this.tableLayoutPanelPrimaryXOptions.PerformLayout();
		this.ResumeLayout(false);
	}
}
