/*
 * Options panel that pairs a category list with a chart type picker under a heading, both driven
 * by a ChartTypeController; built with showChartType false, it hides that section and creates no
 * controller.
 */
using System;
using System.Windows.Forms;

internal class ChartTypePanel : OptionsPanelBase
{
	private ChartTypeController chartTypeController;
	private System.ComponentModel.IContainer components;
	private TableLayoutPanel tableLayoutPanelMain;
	private Label labelCategory;
	private ChartTypePicker chartTypePicker;
	private Label labelType;
	private ListBox listBoxCategory;
	private LineLabel lineLabelChartType;
	private TableLayoutPanel tableLayoutPanelChartType;

	public ChartTypePanel() : this(null, true)
	{
	}

	internal ChartTypePanel(PanelContext context, bool showChartType) 
		: base(context)
	{
		this.InitializeComponent();
		// The controller is created only after InitializeComponent, because it takes the list box
		// and picker, which must already exist.
		if (showChartType)
		{
			chartTypeController = new ChartTypeController(GetHost(), this, listBoxCategory, chartTypePicker);
			return;
		}
		lineLabelChartType.Visible = false;
		tableLayoutPanelChartType.Visible = false;
	}

	internal void SetSelection(ChartTypeFormatting.ChartTypeInfo chartType)
	{
		// A null controller means the section was hidden at construction, so the heading text and
		// selection are left as they are.
		if (chartTypeController != null)
		{
			lineLabelChartType.Text = chartType.DisplayName;
			chartTypeController.Initialize(chartType);
		}
	}

	internal override string GetTitle()
	{
		return "Select chart type options";
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		this.tableLayoutPanelMain = new TableLayoutPanel();
		this.lineLabelChartType = new LineLabel();
		this.tableLayoutPanelChartType = new TableLayoutPanel();
		this.listBoxCategory = new ListBox();
		this.labelType = new Label();
		this.labelCategory = new Label();
		this.chartTypePicker = new ChartTypePicker();
		this.tableLayoutPanelMain.SuspendLayout();
		this.tableLayoutPanelChartType.SuspendLayout();
		this.SuspendLayout();
		// 
		// tableLayoutPanelMain
		// 
		this.tableLayoutPanelMain.ColumnCount = 1;
		this.tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
		this.tableLayoutPanelMain.Controls.Add(this.lineLabelChartType, 0, 0);
		this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelChartType, 0, 2);
		this.tableLayoutPanelMain.Dock = DockStyle.Fill;
		this.tableLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
		this.tableLayoutPanelMain.Margin = new Padding(0);
		this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
		this.tableLayoutPanelMain.Padding = new Padding(8, 5, 8, 8);
		this.tableLayoutPanelMain.RowCount = 3;
		this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 5F));
		this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
		this.tableLayoutPanelMain.Size = new System.Drawing.Size(480, 480);
		this.tableLayoutPanelMain.TabIndex = 0;
		// 
		// lineLabelChartType
		// 
		this.lineLabelChartType.Dock = DockStyle.Top;
		this.lineLabelChartType.Location = new System.Drawing.Point(11, 8);
		this.lineLabelChartType.Name = "lineLabelChartType";
		this.lineLabelChartType.Size = new System.Drawing.Size(458, 15);
		this.lineLabelChartType.TabIndex = 4;
		this.lineLabelChartType.TabStop = false;
		this.lineLabelChartType.Text = "Chart type";
		// 
		// tableLayoutPanelChartType
		// 
		this.tableLayoutPanelChartType.AutoSize = true;
		this.tableLayoutPanelChartType.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		this.tableLayoutPanelChartType.ColumnCount = 2;
		this.tableLayoutPanelChartType.ColumnStyles.Add(new ColumnStyle());
		this.tableLayoutPanelChartType.ColumnStyles.Add(new ColumnStyle());
		this.tableLayoutPanelChartType.Controls.Add(this.listBoxCategory, 0, 1);
		this.tableLayoutPanelChartType.Controls.Add(this.labelType, 1, 0);
		this.tableLayoutPanelChartType.Controls.Add(this.labelCategory, 0, 0);
		this.tableLayoutPanelChartType.Controls.Add(this.chartTypePicker, 1, 1);
		this.tableLayoutPanelChartType.Location = new System.Drawing.Point(11, 34);
		this.tableLayoutPanelChartType.Name = "tableLayoutPanelChartType";
		this.tableLayoutPanelChartType.RowCount = 2;
		this.tableLayoutPanelChartType.RowStyles.Add(new RowStyle());
		this.tableLayoutPanelChartType.RowStyles.Add(new RowStyle());
		this.tableLayoutPanelChartType.Size = new System.Drawing.Size(296, 140);
		this.tableLayoutPanelChartType.TabIndex = 5;
		// 
		// listBoxCategory
		// 
		this.listBoxCategory.FormattingEnabled = true;
		this.listBoxCategory.Location = new System.Drawing.Point(3, 16);
		this.listBoxCategory.Name = "listBoxCategory";
		this.listBoxCategory.Size = new System.Drawing.Size(94, 121);
		this.listBoxCategory.TabIndex = 1;
		// 
		// labelType
		// 
		this.labelType.AutoSize = true;
		this.labelType.Location = new System.Drawing.Point(103, 0);
		this.labelType.Name = "labelType";
		this.labelType.Size = new System.Drawing.Size(34, 13);
		this.labelType.TabIndex = 2;
		this.labelType.Text = "&Type:";
		// 
		// labelCategory
		// 
		this.labelCategory.AutoSize = true;
		this.labelCategory.Location = new System.Drawing.Point(3, 0);
		this.labelCategory.Name = "labelCategory";
		this.labelCategory.Size = new System.Drawing.Size(52, 13);
		this.labelCategory.TabIndex = 0;
		this.labelCategory.Text = "&Category:";
		// 
		// chartTypePicker
		// 
		this.chartTypePicker.Location = new System.Drawing.Point(103, 16);
		this.chartTypePicker.Name = "chartTypePicker";
		this.chartTypePicker.Size = new System.Drawing.Size(190, 66);
		this.chartTypePicker.TabIndex = 3;
		this.chartTypePicker.Text = "chartTypePicker1";
		// 
		// PanelChartType
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = AutoScaleMode.Font;
		this.Controls.Add(this.tableLayoutPanelMain);
		this.Name = "PanelChartType";
		this.Size = new System.Drawing.Size(480, 480);
		this.tableLayoutPanelMain.ResumeLayout(false);
		this.tableLayoutPanelMain.PerformLayout();
		this.tableLayoutPanelChartType.ResumeLayout(false);
		this.tableLayoutPanelChartType.PerformLayout();
		this.ResumeLayout(false);
	}
}
