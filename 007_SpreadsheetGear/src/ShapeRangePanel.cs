/*
 * Sets placement, print and size options for a shape range. With the All category flags, the
 * constructor binds the placement buttons and print checkbox to one binder and the width and
 * height inputs to another. With any other flags, it hides every section and creates no binders,
 * so Commit applies only binders that exist.
 */
using Ch = System.Windows.Forms;
internal class ShapeRangePanel : OptionsPanelBase {
	private ShapePlacementBinder placementBinder;
	private ShapeSizeBinder sizeBinder;
	private System.ComponentModel.IContainer components;
	private Ch.TableLayoutPanel tableLayoutPanelMain;
	private LineLabel lineLabelPlacement;
	private Ch.TableLayoutPanel tableLayoutPanelPlacement;
	private Ch.RadioButton radioButtonMove;
	private Ch.RadioButton radioButtonMoveAndSize;
	private Ch.RadioButton radioButtonFreeFloating;
	private LineLabel lineLabelOptions;
	private Ch.TableLayoutPanel tableLayoutPanelOptions;
	private Ch.CheckBox checkBoxPrintObject;
	private LineLabel lineLabelSize;
	private Ch.TableLayoutPanel tableLayoutPanelSize;
	private Ch.Label labelWidth;
	private Ch.Label labelHeight;
	private Ch.NumericUpDown numericUpDownWidth;
	private Ch.NumericUpDown numericUpDownHeight;

	public ShapeRangePanel() : this(null, SpreadsheetGear.Windows.Forms.ShapeExplorerCategoryFlags.All) {
	}

	internal ShapeRangePanel(PanelContext context, SpreadsheetGear.Windows.Forms.ShapeExplorerCategoryFlags categories) : base(context) {
		this.InitializeComponent();
		// This is an exact equality test, so a value lacking any flag of All takes the hiding path
		// below.
		if (categories == SpreadsheetGear.Windows.Forms.ShapeExplorerCategoryFlags.All) {
			System.Collections.Generic.List<Ch.RadioButton> placementButtons = new System.Collections.Generic.List<Ch.RadioButton>(3);
			placementButtons.Add(this.radioButtonMove);
			placementButtons.Add(this.radioButtonMoveAndSize);
			placementButtons.Add(this.radioButtonFreeFloating);
			this.placementBinder = new ShapePlacementBinder(this.GetHost(), this, placementButtons, this.checkBoxPrintObject);
			this.sizeBinder = new ShapeSizeBinder(this.GetHost(), this, this.GetErrorProvider(), this.numericUpDownWidth, this.numericUpDownHeight);
			return;
		}
		this.lineLabelPlacement.Visible = false;
		this.lineLabelSize.Visible = false;
		this.lineLabelOptions.Visible = false;
		this.tableLayoutPanelPlacement.Visible = false;
		this.tableLayoutPanelSize.Visible = false;
		this.tableLayoutPanelOptions.Visible = false;
	}

	/// <summary>
	/// The binders are null when the constructor hid the sections. Placement is applied before
	/// size.
	/// </summary>
	internal override void Commit() {
		if (this.placementBinder != null) {
			this.placementBinder.Apply();
		}
		if (this.sizeBinder != null) {
			this.sizeBinder.Apply();
		}
	}

	internal override string GetTitle() {
		return "Select or enter formatting options";
	}

	protected override void Dispose(bool disposing) {
		if (disposing && this.components != null) {
			this.components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// The main grid has placement in rows 0–1, size in rows 3–4 and options in rows 6–7, with
	/// 10-pixel spacer rows 2 and 5. Both numeric inputs step by 0.1: width's decimal
	/// {10,0,0,131072} is 10 at scale 2, and height's {1,0,0,65536} is 1 at scale 1. Both inputs
	/// cap at 2348.
	/// </summary>
	private void InitializeComponent() {
		this.tableLayoutPanelMain = new Ch.TableLayoutPanel();
		this.lineLabelPlacement = new LineLabel();
		this.tableLayoutPanelPlacement = new Ch.TableLayoutPanel();
		this.radioButtonMove = new Ch.RadioButton();
		this.radioButtonMoveAndSize = new Ch.RadioButton();
		this.radioButtonFreeFloating = new Ch.RadioButton();
		this.lineLabelOptions = new LineLabel();
		this.tableLayoutPanelOptions = new Ch.TableLayoutPanel();
		this.checkBoxPrintObject = new Ch.CheckBox();
		this.lineLabelSize = new LineLabel();
		this.tableLayoutPanelSize = new Ch.TableLayoutPanel();
		this.labelWidth = new Ch.Label();
		this.numericUpDownWidth = new Ch.NumericUpDown();
		this.labelHeight = new Ch.Label();
		this.numericUpDownHeight = new Ch.NumericUpDown();
		this.tableLayoutPanelMain.SuspendLayout();
		this.tableLayoutPanelPlacement.SuspendLayout();
		this.tableLayoutPanelOptions.SuspendLayout();
		this.tableLayoutPanelSize.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)this.numericUpDownWidth).BeginInit();
		((System.ComponentModel.ISupportInitialize)this.numericUpDownHeight).BeginInit();
		this.SuspendLayout();
		this.tableLayoutPanelMain.ColumnCount = 1;
		this.tableLayoutPanelMain.ColumnStyles.Add(new Ch.ColumnStyle(Ch.SizeType.Percent, 100f));
		this.tableLayoutPanelMain.Controls.Add(this.lineLabelPlacement, 0, 0);
		this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelPlacement, 0, 1);
		this.tableLayoutPanelMain.Controls.Add(this.lineLabelOptions, 0, 6);
		this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelOptions, 0, 7);
		this.tableLayoutPanelMain.Controls.Add(this.lineLabelSize, 0, 3);
		this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelSize, 0, 4);
		this.tableLayoutPanelMain.Dock = Ch.DockStyle.Fill;
		this.tableLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
		this.tableLayoutPanelMain.Margin = new Ch.Padding(0);
		this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
		this.tableLayoutPanelMain.Padding = new Ch.Padding(8, 5, 8, 8);
		this.tableLayoutPanelMain.RowCount = 8;
		this.tableLayoutPanelMain.RowStyles.Add(new Ch.RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new Ch.RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new Ch.RowStyle(Ch.SizeType.Absolute, 10f));
		this.tableLayoutPanelMain.RowStyles.Add(new Ch.RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new Ch.RowStyle(Ch.SizeType.Absolute, 35f));
		this.tableLayoutPanelMain.RowStyles.Add(new Ch.RowStyle(Ch.SizeType.Absolute, 10f));
		this.tableLayoutPanelMain.RowStyles.Add(new Ch.RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new Ch.RowStyle());
		this.tableLayoutPanelMain.Size = new System.Drawing.Size(480, 480);
		this.tableLayoutPanelMain.TabIndex = 0;
		this.lineLabelPlacement.Dock = Ch.DockStyle.Top;
		this.lineLabelPlacement.Location = new System.Drawing.Point(11, 8);
		this.lineLabelPlacement.Name = "lineLabelPlacement";
		this.lineLabelPlacement.Size = new System.Drawing.Size(458, 15);
		this.lineLabelPlacement.TabIndex = 0;
		this.lineLabelPlacement.TabStop = false;
		this.lineLabelPlacement.Text = "Placement";
		this.tableLayoutPanelPlacement.AutoSize = true;
		this.tableLayoutPanelPlacement.AutoSizeMode = Ch.AutoSizeMode.GrowAndShrink;
		this.tableLayoutPanelPlacement.ColumnCount = 1;
		this.tableLayoutPanelPlacement.ColumnStyles.Add(new Ch.ColumnStyle());
		this.tableLayoutPanelPlacement.ColumnStyles.Add(new Ch.ColumnStyle(Ch.SizeType.Absolute, 20f));
		this.tableLayoutPanelPlacement.ColumnStyles.Add(new Ch.ColumnStyle(Ch.SizeType.Absolute, 20f));
		this.tableLayoutPanelPlacement.Controls.Add(this.radioButtonMove, 0, 0);
		this.tableLayoutPanelPlacement.Controls.Add(this.radioButtonMoveAndSize, 0, 1);
		this.tableLayoutPanelPlacement.Controls.Add(this.radioButtonFreeFloating, 0, 2);
		this.tableLayoutPanelPlacement.Location = new System.Drawing.Point(11, 29);
		this.tableLayoutPanelPlacement.Name = "tableLayoutPanelPlacement";
		this.tableLayoutPanelPlacement.RowCount = 3;
		this.tableLayoutPanelPlacement.RowStyles.Add(new Ch.RowStyle());
		this.tableLayoutPanelPlacement.RowStyles.Add(new Ch.RowStyle());
		this.tableLayoutPanelPlacement.RowStyles.Add(new Ch.RowStyle());
		this.tableLayoutPanelPlacement.Size = new System.Drawing.Size(171, 69);
		this.tableLayoutPanelPlacement.TabIndex = 1;
		this.radioButtonMove.AutoSize = true;
		this.radioButtonMove.Location = new System.Drawing.Point(3, 3);
		this.radioButtonMove.Name = "radioButtonMove";
		this.radioButtonMove.Size = new System.Drawing.Size(98, 17);
		this.radioButtonMove.TabIndex = 0;
		this.radioButtonMove.TabStop = true;
		this.radioButtonMove.Text = "&Move with cells";
		this.radioButtonMove.UseVisualStyleBackColor = true;
		this.radioButtonMoveAndSize.AutoSize = true;
		this.radioButtonMoveAndSize.Location = new System.Drawing.Point(3, 26);
		this.radioButtonMoveAndSize.Name = "radioButtonMoveAndSize";
		this.radioButtonMoveAndSize.Size = new System.Drawing.Size(140, 17);
		this.radioButtonMoveAndSize.TabIndex = 1;
		this.radioButtonMoveAndSize.TabStop = true;
		this.radioButtonMoveAndSize.Text = "Move and &size with cells";
		this.radioButtonMoveAndSize.UseVisualStyleBackColor = true;
		this.radioButtonFreeFloating.AutoSize = true;
		this.radioButtonFreeFloating.Location = new System.Drawing.Point(3, 49);
		this.radioButtonFreeFloating.Name = "radioButtonFreeFloating";
		this.radioButtonFreeFloating.Size = new System.Drawing.Size(165, 17);
		this.radioButtonFreeFloating.TabIndex = 2;
		this.radioButtonFreeFloating.TabStop = true;
		this.radioButtonFreeFloating.Text = "&Do not move or size with cells";
		this.radioButtonFreeFloating.UseVisualStyleBackColor = true;
		this.lineLabelOptions.Dock = Ch.DockStyle.Top;
		this.lineLabelOptions.Location = new System.Drawing.Point(11, 180);
		this.lineLabelOptions.Name = "lineLabelOptions";
		this.lineLabelOptions.Size = new System.Drawing.Size(458, 15);
		this.lineLabelOptions.TabIndex = 4;
		this.lineLabelOptions.TabStop = false;
		this.lineLabelOptions.Text = "Options";
		this.tableLayoutPanelOptions.AutoSize = true;
		this.tableLayoutPanelOptions.AutoSizeMode = Ch.AutoSizeMode.GrowAndShrink;
		this.tableLayoutPanelOptions.ColumnCount = 1;
		this.tableLayoutPanelOptions.ColumnStyles.Add(new Ch.ColumnStyle());
		this.tableLayoutPanelOptions.Controls.Add(this.checkBoxPrintObject, 0, 0);
		this.tableLayoutPanelOptions.Location = new System.Drawing.Point(11, 201);
		this.tableLayoutPanelOptions.Name = "tableLayoutPanelOptions";
		this.tableLayoutPanelOptions.RowCount = 1;
		this.tableLayoutPanelOptions.RowStyles.Add(new Ch.RowStyle());
		this.tableLayoutPanelOptions.Size = new System.Drawing.Size(85, 23);
		this.tableLayoutPanelOptions.TabIndex = 5;
		this.checkBoxPrintObject.AutoSize = true;
		this.checkBoxPrintObject.Location = new System.Drawing.Point(3, 3);
		this.checkBoxPrintObject.Name = "checkBoxPrintObject";
		this.checkBoxPrintObject.Size = new System.Drawing.Size(79, 17);
		this.checkBoxPrintObject.TabIndex = 0;
		this.checkBoxPrintObject.Text = "&Print object";
		this.checkBoxPrintObject.UseVisualStyleBackColor = true;
		this.lineLabelSize.Dock = Ch.DockStyle.Top;
		this.lineLabelSize.Location = new System.Drawing.Point(11, 114);
		this.lineLabelSize.Name = "lineLabelSize";
		this.lineLabelSize.Size = new System.Drawing.Size(458, 15);
		this.lineLabelSize.TabIndex = 2;
		this.lineLabelSize.TabStop = false;
		this.lineLabelSize.Text = "Size";
		this.tableLayoutPanelSize.AutoSize = true;
		this.tableLayoutPanelSize.AutoSizeMode = Ch.AutoSizeMode.GrowAndShrink;
		this.tableLayoutPanelSize.ColumnCount = 5;
		this.tableLayoutPanelSize.ColumnStyles.Add(new Ch.ColumnStyle());
		this.tableLayoutPanelSize.ColumnStyles.Add(new Ch.ColumnStyle());
		this.tableLayoutPanelSize.ColumnStyles.Add(new Ch.ColumnStyle(Ch.SizeType.Absolute, 20f));
		this.tableLayoutPanelSize.ColumnStyles.Add(new Ch.ColumnStyle());
		this.tableLayoutPanelSize.ColumnStyles.Add(new Ch.ColumnStyle());
		this.tableLayoutPanelSize.Controls.Add(this.numericUpDownWidth, 0, 0);
		this.tableLayoutPanelSize.Controls.Add(this.labelWidth, 0, 0);
		this.tableLayoutPanelSize.Controls.Add(this.numericUpDownHeight, 4, 0);
		this.tableLayoutPanelSize.Controls.Add(this.labelHeight, 3, 0);
		this.tableLayoutPanelSize.Location = new System.Drawing.Point(11, 135);
		this.tableLayoutPanelSize.Name = "tableLayoutPanelSize";
		this.tableLayoutPanelSize.RowCount = 1;
		this.tableLayoutPanelSize.RowStyles.Add(new Ch.RowStyle());
		this.tableLayoutPanelSize.Size = new System.Drawing.Size(277, 26);
		this.tableLayoutPanelSize.TabIndex = 3;
		this.labelWidth.Anchor = Ch.AnchorStyles.Left;
		this.labelWidth.AutoSize = true;
		this.labelWidth.Location = new System.Drawing.Point(3, 6);
		this.labelWidth.Name = "labelWidth";
		this.labelWidth.Size = new System.Drawing.Size(35, 13);
		this.labelWidth.TabIndex = 0;
		this.labelWidth.Text = "&Width";
		this.numericUpDownWidth.DecimalPlaces = 2;
		this.numericUpDownWidth.Increment = new decimal(new int[] { 10, 0, 0, 131072 });
		this.numericUpDownWidth.Location = new System.Drawing.Point(44, 3);
		this.numericUpDownWidth.Maximum = new decimal(new int[] { 2348, 0, 0, 0 });
		this.numericUpDownWidth.Name = "numericUpDownWidth";
		this.numericUpDownWidth.Size = new System.Drawing.Size(80, 20);
		this.numericUpDownWidth.TabIndex = 1;
		this.labelHeight.Anchor = Ch.AnchorStyles.Left;
		this.labelHeight.AutoSize = true;
		this.labelHeight.Location = new System.Drawing.Point(150, 6);
		this.labelHeight.Name = "labelHeight";
		this.labelHeight.Size = new System.Drawing.Size(38, 13);
		this.labelHeight.TabIndex = 2;
		this.labelHeight.Text = "&Height";
		this.numericUpDownHeight.DecimalPlaces = 2;
		this.numericUpDownHeight.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
		this.numericUpDownHeight.Location = new System.Drawing.Point(194, 3);
		this.numericUpDownHeight.Maximum = new decimal(new int[] { 2348, 0, 0, 0 });
		this.numericUpDownHeight.Name = "numericUpDownHeight";
		this.numericUpDownHeight.Size = new System.Drawing.Size(80, 20);
		this.numericUpDownHeight.TabIndex = 3;
		this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
		this.AutoScaleMode = Ch.AutoScaleMode.Font;
		this.Controls.Add(this.tableLayoutPanelMain);
		this.Name = "PanelShapeRange";
		this.Size = new System.Drawing.Size(480, 480);
		this.tableLayoutPanelMain.ResumeLayout(false);
		this.tableLayoutPanelMain.PerformLayout();
		this.tableLayoutPanelPlacement.ResumeLayout(false);
		this.tableLayoutPanelPlacement.PerformLayout();
		this.tableLayoutPanelOptions.ResumeLayout(false);
		this.tableLayoutPanelOptions.PerformLayout();
		this.tableLayoutPanelSize.ResumeLayout(false);
		this.tableLayoutPanelSize.PerformLayout();
		((System.ComponentModel.ISupportInitialize)this.numericUpDownWidth).EndInit();
		((System.ComponentModel.ISupportInitialize)this.numericUpDownHeight).EndInit();
		this.ResumeLayout(false);
	}
}
