/*
 * Shows three auto-shape pickers for basic shapes, arrows and flowcharts in a table layout. The
 * constructor gives each picker its category and a binder tied to the host and this panel, and
 * Commit asks each binder to refresh from the model.
 */
using Ch = System.Windows.Forms;
internal class AutoShapePanel : OptionsPanelBase {
	private AutoShapePickerBinder basicShapesBinder;
	private AutoShapePickerBinder arrowsBinder;
	private AutoShapePickerBinder flowchartBinder;
	private System.ComponentModel.IContainer components;
	private Ch.TableLayoutPanel tableLayoutPanelMain;
	private Ch.Label labelBasicShapes;
	private AutoShapePicker autoShapePickerBasicShapes;
	private AutoShapePicker autoShapePickerFlowchart;
	private Ch.Label labelFlowchart;
	private Ch.Label labelArrows;
	private AutoShapePicker autoShapePickerArrows;

	/// <summary>
	/// Passes a null context, so all setup happens in the internal constructor.
	/// </summary>
	public AutoShapePanel() : this(null) {
	}

	internal AutoShapePanel(PanelContext context) : base(context) {
		// Must run first, because it creates the pickers that the category and binder calls below
		// use.
		this.InitializeComponent();
		this.autoShapePickerBasicShapes.SetCategory(AutoShapeCategory.BasicShapes);
		this.autoShapePickerArrows.SetCategory(AutoShapeCategory.Arrows);
		this.autoShapePickerFlowchart.SetCategory(AutoShapeCategory.Flowchart);
		this.basicShapesBinder = new AutoShapePickerBinder(this.GetHost(), this, this.autoShapePickerBasicShapes);
		this.arrowsBinder = new AutoShapePickerBinder(this.GetHost(), this, this.autoShapePickerArrows);
		this.flowchartBinder = new AutoShapePickerBinder(this.GetHost(), this, this.autoShapePickerFlowchart);
	}

	/// <summary>
	/// All three binders always exist after construction, so no null checks are needed; each shows
	/// the selected shapes' type in its own picker.
	/// </summary>
	internal override void Commit() {
		this.basicShapesBinder.RefreshFromModel();
		this.arrowsBinder.RefreshFromModel();
		this.flowchartBinder.RefreshFromModel();
	}

	internal override string GetTitle() {
		return "Select auto shape options";
	}

	protected override void Dispose(bool disposing) {
		// components is never assigned here, so it may be null.
		if (disposing && this.components != null) {
			this.components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Three columns and five rows, with a 10-pixel spacer in column 1 and row 2. Basic shapes and
	/// arrows sit side by side in rows 0–1, and flowchart sits in rows 3–4.
	/// </summary>
	private void InitializeComponent() {
		this.tableLayoutPanelMain = new Ch.TableLayoutPanel();
		this.labelBasicShapes = new Ch.Label();
		this.autoShapePickerBasicShapes = new AutoShapePicker();
		this.labelArrows = new Ch.Label();
		this.autoShapePickerArrows = new AutoShapePicker();
		this.labelFlowchart = new Ch.Label();
		this.autoShapePickerFlowchart = new AutoShapePicker();
		this.tableLayoutPanelMain.SuspendLayout();
		this.SuspendLayout();
		this.tableLayoutPanelMain.AutoSize = true;
		this.tableLayoutPanelMain.AutoSizeMode = Ch.AutoSizeMode.GrowAndShrink;
		this.tableLayoutPanelMain.ColumnCount = 3;
		this.tableLayoutPanelMain.ColumnStyles.Add(new Ch.ColumnStyle());
		this.tableLayoutPanelMain.ColumnStyles.Add(new Ch.ColumnStyle(Ch.SizeType.Absolute, 10f));
		this.tableLayoutPanelMain.ColumnStyles.Add(new Ch.ColumnStyle());
		this.tableLayoutPanelMain.Controls.Add(this.labelBasicShapes, 0, 0);
		this.tableLayoutPanelMain.Controls.Add(this.autoShapePickerBasicShapes, 0, 1);
		this.tableLayoutPanelMain.Controls.Add(this.labelArrows, 2, 0);
		this.tableLayoutPanelMain.Controls.Add(this.autoShapePickerArrows, 2, 1);
		this.tableLayoutPanelMain.Controls.Add(this.labelFlowchart, 0, 3);
		this.tableLayoutPanelMain.Controls.Add(this.autoShapePickerFlowchart, 0, 4);
		this.tableLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
		this.tableLayoutPanelMain.Margin = new Ch.Padding(0);
		this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
		this.tableLayoutPanelMain.Padding = new Ch.Padding(8);
		this.tableLayoutPanelMain.RowCount = 5;
		this.tableLayoutPanelMain.RowStyles.Add(new Ch.RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new Ch.RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new Ch.RowStyle(Ch.SizeType.Absolute, 10f));
		this.tableLayoutPanelMain.RowStyles.Add(new Ch.RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new Ch.RowStyle());
		this.tableLayoutPanelMain.Size = new System.Drawing.Size(334, 288);
		this.tableLayoutPanelMain.TabIndex = 0;
		this.labelBasicShapes.AutoSize = true;
		this.labelBasicShapes.Location = new System.Drawing.Point(11, 8);
		this.labelBasicShapes.Name = "labelBasicShapes";
		this.labelBasicShapes.Size = new System.Drawing.Size(73, 13);
		this.labelBasicShapes.TabIndex = 0;
		this.labelBasicShapes.Text = "&Basic shapes:";
		this.autoShapePickerBasicShapes.Location = new System.Drawing.Point(11, 24);
		this.autoShapePickerBasicShapes.Name = "autoShapePickerBasicShapes";
		this.autoShapePickerBasicShapes.Size = new System.Drawing.Size(148, 112);
		this.autoShapePickerBasicShapes.TabIndex = 1;
		this.autoShapePickerBasicShapes.Text = "autoShapePickerBasicShapes1";
		this.labelArrows.AutoSize = true;
		this.labelArrows.Location = new System.Drawing.Point(175, 8);
		this.labelArrows.Name = "labelArrows";
		this.labelArrows.Size = new System.Drawing.Size(42, 13);
		this.labelArrows.TabIndex = 2;
		this.labelArrows.Text = "&Arrows:";
		this.autoShapePickerArrows.Location = new System.Drawing.Point(175, 24);
		this.autoShapePickerArrows.Name = "autoShapePickerArrows";
		this.autoShapePickerArrows.Size = new System.Drawing.Size(148, 112);
		this.autoShapePickerArrows.TabIndex = 3;
		this.autoShapePickerArrows.Text = "autoShapePicker1";
		this.labelFlowchart.AutoSize = true;
		this.labelFlowchart.Location = new System.Drawing.Point(11, 149);
		this.labelFlowchart.Name = "labelFlowchart";
		this.labelFlowchart.Size = new System.Drawing.Size(56, 13);
		this.labelFlowchart.TabIndex = 4;
		this.labelFlowchart.Text = "&Flowchart:";
		this.autoShapePickerFlowchart.Location = new System.Drawing.Point(11, 165);
		this.autoShapePickerFlowchart.Name = "autoShapePickerFlowchart";
		this.autoShapePickerFlowchart.Size = new System.Drawing.Size(148, 112);
		this.autoShapePickerFlowchart.TabIndex = 5;
		this.autoShapePickerFlowchart.Text = "autoShapePicker1";
		this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
		this.AutoScaleMode = Ch.AutoScaleMode.Font;
		this.Controls.Add(this.tableLayoutPanelMain);
		this.Name = "PanelShapeRangeAutoShape";
		this.Size = new System.Drawing.Size(480, 480);
		this.tableLayoutPanelMain.ResumeLayout(false);
		this.tableLayoutPanelMain.PerformLayout();
		this.ResumeLayout(false);
		this.PerformLayout();
	}
}
