/// <summary>
/// Edits shape placement, the print-object option and width and height. Work is handed to two
/// helper objects: a PlacementController built over the three placement radio buttons and the print
/// check box, and a SizeController built over the width and height boxes and the base error
/// provider. They are created only when the constructor is given every shape category. For any
/// other set, the Placement, Size and Options headings and tables are hidden and no helpers exist.
/// RunWithBusyGuard is overridden to refresh whichever helpers exist, and it does not call the base
/// version.
/// </summary>
internal class ShapeRangePanel : CommandHostControl {
    private PlacementController placementController;
    private SizeController sizeController;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanelMain;
    private LineLabel lineLabelPlacement;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanelPlacement;
    private System.Windows.Forms.RadioButton radioButtonMove;
    private System.Windows.Forms.RadioButton radioButtonMoveAndSize;
    private System.Windows.Forms.RadioButton radioButtonFreeFloating;
    private LineLabel lineLabelOptions;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanelOptions;
    private System.Windows.Forms.CheckBox checkBoxPrintObject;
    private LineLabel lineLabelSize;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanelSize;
    private System.Windows.Forms.Label labelWidth;
    private System.Windows.Forms.Label labelHeight;
    private System.Windows.Forms.NumericUpDown numericUpDownWidth;
    private System.Windows.Forms.NumericUpDown numericUpDownHeight;
    /// <summary>
    /// Uses a null host and All, so the designer-style instance shows every section.
    /// </summary>
    public ShapeRangePanel() : this((PanelHost)null, SpreadsheetGear.Windows.Forms.ShapeExplorerCategoryFlags.All) {
    }
    internal ShapeRangePanel(PanelHost host, SpreadsheetGear.Windows.Forms.ShapeExplorerCategoryFlags categories) : base(host) {
        InitializeComponent();
        // Only the exact All value builds the helpers; any smaller combination of flags falls to
        // the hiding branch.
        if (categories == SpreadsheetGear.Windows.Forms.ShapeExplorerCategoryFlags.All) {
            // Radio buttons go in as Move, MoveAndSize, FreeFloating, so reordering these adds
            // changes the list the controller receives.
            System.Collections.Generic.List<System.Windows.Forms.RadioButton> radioButtons = new System.Collections.Generic.List<System.Windows.Forms.RadioButton>(3);
            radioButtons.Add(this.radioButtonMove);
            radioButtons.Add(this.radioButtonMoveAndSize);
            radioButtons.Add(this.radioButtonFreeFloating);
            placementController = new PlacementController(GetHost(), this, radioButtons, this.checkBoxPrintObject);
            sizeController = new SizeController(GetHost(), this, this.GetErrorProvider(), this.numericUpDownWidth, this.numericUpDownHeight);
        } else {
            // Hides every section, leaving only the empty main table on the panel.
            this.lineLabelPlacement.Visible = false;
            this.lineLabelSize.Visible = false;
            this.lineLabelOptions.Visible = false;
            this.tableLayoutPanelPlacement.Visible = false;
            this.tableLayoutPanelSize.Visible = false;
            this.tableLayoutPanelOptions.Visible = false;
        }
    }
    internal override void RunWithBusyGuard() {
        // Null checks cover panels built without All, where neither helper exists and a refresh
        // does nothing.
        if (placementController != null) {
            placementController.Refresh();
        }
        if (sizeController != null) {
            sizeController.Refresh();
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override string GetStatusText() {
        return "Select or enter formatting options";
    }
    protected override void Dispose(bool disposing) {
        if (disposing && components != null) {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
    private void InitializeComponent() {
        this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
        this.lineLabelPlacement = new LineLabel();
        this.tableLayoutPanelPlacement = new System.Windows.Forms.TableLayoutPanel();
        this.radioButtonMove = new System.Windows.Forms.RadioButton();
        this.radioButtonMoveAndSize = new System.Windows.Forms.RadioButton();
        this.radioButtonFreeFloating = new System.Windows.Forms.RadioButton();
        this.lineLabelOptions = new LineLabel();
        this.tableLayoutPanelOptions = new System.Windows.Forms.TableLayoutPanel();
        this.checkBoxPrintObject = new System.Windows.Forms.CheckBox();
        this.lineLabelSize = new LineLabel();
        this.tableLayoutPanelSize = new System.Windows.Forms.TableLayoutPanel();
        this.labelWidth = new System.Windows.Forms.Label();
        this.numericUpDownWidth = new System.Windows.Forms.NumericUpDown();
        this.labelHeight = new System.Windows.Forms.Label();
        this.numericUpDownHeight = new System.Windows.Forms.NumericUpDown();
        this.tableLayoutPanelMain.SuspendLayout();
        this.tableLayoutPanelPlacement.SuspendLayout();
        this.tableLayoutPanelOptions.SuspendLayout();
        this.tableLayoutPanelSize.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)this.numericUpDownWidth).BeginInit();
        ((System.ComponentModel.ISupportInitialize)this.numericUpDownHeight).BeginInit();
        this.SuspendLayout();
        this.tableLayoutPanelMain.ColumnCount = 1;
        this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100f));
        this.tableLayoutPanelMain.Controls.Add(this.lineLabelPlacement, 0, 0);
        this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelPlacement, 0, 1);
        this.tableLayoutPanelMain.Controls.Add(this.lineLabelOptions, 0, 6);
        this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelOptions, 0, 7);
        this.tableLayoutPanelMain.Controls.Add(this.lineLabelSize, 0, 3);
        this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelSize, 0, 4);
        this.tableLayoutPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tableLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
        this.tableLayoutPanelMain.Margin = new System.Windows.Forms.Padding(0);
        this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
        this.tableLayoutPanelMain.Padding = new System.Windows.Forms.Padding(8, 5, 8, 8);
        this.tableLayoutPanelMain.RowCount = 8;
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10f));
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 35f));
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10f));
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelMain.Size = new System.Drawing.Size(480, 480);
        this.tableLayoutPanelMain.TabIndex = 0;
        this.lineLabelPlacement.Dock = System.Windows.Forms.DockStyle.Top;
        this.lineLabelPlacement.Location = new System.Drawing.Point(11, 8);
        this.lineLabelPlacement.Name = "lineLabelPlacement";
        this.lineLabelPlacement.Size = new System.Drawing.Size(458, 15);
        this.lineLabelPlacement.TabIndex = 0;
        this.lineLabelPlacement.TabStop = false;
        this.lineLabelPlacement.Text = "Placement";
        this.tableLayoutPanelPlacement.AutoSize = true;
        this.tableLayoutPanelPlacement.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanelPlacement.ColumnCount = 1;
        this.tableLayoutPanelPlacement.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelPlacement.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20f));
        this.tableLayoutPanelPlacement.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20f));
        this.tableLayoutPanelPlacement.Controls.Add(this.radioButtonMove, 0, 0);
        this.tableLayoutPanelPlacement.Controls.Add(this.radioButtonMoveAndSize, 0, 1);
        this.tableLayoutPanelPlacement.Controls.Add(this.radioButtonFreeFloating, 0, 2);
        this.tableLayoutPanelPlacement.Location = new System.Drawing.Point(11, 29);
        this.tableLayoutPanelPlacement.Name = "tableLayoutPanelPlacement";
        this.tableLayoutPanelPlacement.RowCount = 3;
        this.tableLayoutPanelPlacement.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelPlacement.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelPlacement.RowStyles.Add(new System.Windows.Forms.RowStyle());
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
        this.lineLabelOptions.Dock = System.Windows.Forms.DockStyle.Top;
        this.lineLabelOptions.Location = new System.Drawing.Point(11, 180);
        this.lineLabelOptions.Name = "lineLabelOptions";
        this.lineLabelOptions.Size = new System.Drawing.Size(458, 15);
        this.lineLabelOptions.TabIndex = 4;
        this.lineLabelOptions.TabStop = false;
        this.lineLabelOptions.Text = "Options";
        this.tableLayoutPanelOptions.AutoSize = true;
        this.tableLayoutPanelOptions.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanelOptions.ColumnCount = 1;
        this.tableLayoutPanelOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelOptions.Controls.Add(this.checkBoxPrintObject, 0, 0);
        this.tableLayoutPanelOptions.Location = new System.Drawing.Point(11, 201);
        this.tableLayoutPanelOptions.Name = "tableLayoutPanelOptions";
        this.tableLayoutPanelOptions.RowCount = 1;
        this.tableLayoutPanelOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelOptions.Size = new System.Drawing.Size(85, 23);
        this.tableLayoutPanelOptions.TabIndex = 5;
        this.checkBoxPrintObject.AutoSize = true;
        this.checkBoxPrintObject.Location = new System.Drawing.Point(3, 3);
        this.checkBoxPrintObject.Name = "checkBoxPrintObject";
        this.checkBoxPrintObject.Size = new System.Drawing.Size(79, 17);
        this.checkBoxPrintObject.TabIndex = 0;
        this.checkBoxPrintObject.Text = "&Print object";
        this.checkBoxPrintObject.UseVisualStyleBackColor = true;
        this.lineLabelSize.Dock = System.Windows.Forms.DockStyle.Top;
        this.lineLabelSize.Location = new System.Drawing.Point(11, 114);
        this.lineLabelSize.Name = "lineLabelSize";
        this.lineLabelSize.Size = new System.Drawing.Size(458, 15);
        this.lineLabelSize.TabIndex = 2;
        this.lineLabelSize.TabStop = false;
        this.lineLabelSize.Text = "Size";
        this.tableLayoutPanelSize.AutoSize = true;
        this.tableLayoutPanelSize.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanelSize.ColumnCount = 5;
        this.tableLayoutPanelSize.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelSize.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelSize.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20f));
        this.tableLayoutPanelSize.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelSize.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelSize.Controls.Add(this.numericUpDownWidth, 0, 0);
        this.tableLayoutPanelSize.Controls.Add(this.labelWidth, 0, 0);
        this.tableLayoutPanelSize.Controls.Add(this.numericUpDownHeight, 4, 0);
        this.tableLayoutPanelSize.Controls.Add(this.labelHeight, 3, 0);
        this.tableLayoutPanelSize.Location = new System.Drawing.Point(11, 135);
        this.tableLayoutPanelSize.Name = "tableLayoutPanelSize";
        this.tableLayoutPanelSize.RowCount = 1;
        this.tableLayoutPanelSize.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelSize.Size = new System.Drawing.Size(277, 26);
        this.tableLayoutPanelSize.TabIndex = 3;
        this.labelWidth.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.labelWidth.AutoSize = true;
        this.labelWidth.Location = new System.Drawing.Point(3, 6);
        this.labelWidth.Name = "labelWidth";
        this.labelWidth.Size = new System.Drawing.Size(35, 13);
        this.labelWidth.TabIndex = 0;
        this.labelWidth.Text = "&Width";
        this.numericUpDownWidth.DecimalPlaces = 2;
        this.numericUpDownWidth.Increment = new decimal(new int[4] {
            10,
            0,
            0,
            131072
        });
        this.numericUpDownWidth.Location = new System.Drawing.Point(44, 3);
        this.numericUpDownWidth.Maximum = new decimal(new int[4] {
            2348,
            0,
            0,
            0
        });
        this.numericUpDownWidth.Name = "numericUpDownWidth";
        this.numericUpDownWidth.Size = new System.Drawing.Size(80, 20);
        this.numericUpDownWidth.TabIndex = 1;
        this.labelHeight.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.labelHeight.AutoSize = true;
        this.labelHeight.Location = new System.Drawing.Point(150, 6);
        this.labelHeight.Name = "labelHeight";
        this.labelHeight.Size = new System.Drawing.Size(38, 13);
        this.labelHeight.TabIndex = 2;
        this.labelHeight.Text = "&Height";
        this.numericUpDownHeight.DecimalPlaces = 2;
        this.numericUpDownHeight.Increment = new decimal(new int[4] {
            1,
            0,
            0,
            65536
        });
        this.numericUpDownHeight.Location = new System.Drawing.Point(194, 3);
        this.numericUpDownHeight.Maximum = new decimal(new int[4] {
            2348,
            0,
            0,
            0
        });
        this.numericUpDownHeight.Name = "numericUpDownHeight";
        this.numericUpDownHeight.Size = new System.Drawing.Size(80, 20);
        this.numericUpDownHeight.TabIndex = 3;
        base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
        base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        base.Controls.Add(this.tableLayoutPanelMain);
        base.Name = "PanelShapeRange";
        base.Size = new System.Drawing.Size(480, 480);
        this.tableLayoutPanelMain.ResumeLayout(performLayout: false);
        this.tableLayoutPanelMain.PerformLayout();
        this.tableLayoutPanelPlacement.ResumeLayout(performLayout: false);
        this.tableLayoutPanelPlacement.PerformLayout();
        this.tableLayoutPanelOptions.ResumeLayout(performLayout: false);
        this.tableLayoutPanelOptions.PerformLayout();
        this.tableLayoutPanelSize.ResumeLayout(performLayout: false);
        this.tableLayoutPanelSize.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)this.numericUpDownWidth).EndInit();
        ((System.ComponentModel.ISupportInitialize)this.numericUpDownHeight).EndInit();
        this.ResumeLayout(performLayout: false);
    }
}
