/// <summary>
/// Shows three shape pickers (basic shapes, arrows, flowchart) in a fixed-size dialog and closes
/// with OK as soon as any picker reports a selection change, keeping that picker's shape type.
/// Callers read the result through GetSelectedShape, and HasSelectedShape tells whether a pick was
/// made. Closing with Cancel or Escape leaves the Mixed value in place.
/// </summary>
internal class AutoShapeDialog : global::System.Windows.Forms.Form
{
    private global::SpreadsheetGear.Shapes.AutoShapeType _selectedAutoShapeType;

    private global::System.ComponentModel.IContainer components;

    private global::System.Windows.Forms.TableLayoutPanel tableLayoutPanelMain;

    private global::System.Windows.Forms.Label labelBasicShapes;

    private global::System.Windows.Forms.Label labelFlowchart;

    private global::AutoShapePicker autoShapePickerBasicShapes;

    private global::AutoShapePicker autoShapePickerFlowchart;

    private global::System.Windows.Forms.Button buttonCancel;

    private global::AutoShapePicker autoShapePickerArrows;

    private global::System.Windows.Forms.Label labelArrows;

    /// <summary>
    /// InitializeComponent must run first because it creates the three pickers that the following
    /// calls configure.
    /// </summary>
    internal AutoShapeDialog()
    {
        this.InitializeComponent();
        // Mixed is the "nothing picked" marker that HasSelectedShape tests against.
        this._selectedAutoShapeType = global::SpreadsheetGear.Shapes.AutoShapeType.Mixed;
        autoShapePickerBasicShapes.SetCategory(global::AutoShapeCategory.BasicShapes);
        autoShapePickerBasicShapes.AddSelectionChangedHandler(this.AutoShapePickerSelectedIndexChanged);
        autoShapePickerArrows.SetCategory(global::AutoShapeCategory.Arrows);
        autoShapePickerArrows.AddSelectionChangedHandler(this.AutoShapePickerSelectedIndexChanged);
        autoShapePickerFlowchart.SetCategory(global::AutoShapeCategory.Flowchart);
        autoShapePickerFlowchart.AddSelectionChangedHandler(this.AutoShapePickerSelectedIndexChanged);
    }

    internal global::SpreadsheetGear.Shapes.AutoShapeType GetSelectedShape()
    {
        return this._selectedAutoShapeType;
    }

    internal bool HasSelectedShape()
    {
        return this._selectedAutoShapeType != global::SpreadsheetGear.Shapes.AutoShapeType.Mixed;
    }

    /// <summary>
    /// All three pickers share this handler. Setting DialogResult on a form shown modally closes
    /// it, so the first change ends the dialog.
    /// </summary>
    private void AutoShapePickerSelectedIndexChanged(object sender, global::System.EventArgs e)
    {
        global::AutoShapePicker result = sender as global::AutoShapePicker;
        this._selectedAutoShapeType = result.SelectedAutoShapeType;
        base.DialogResult = global::System.Windows.Forms.DialogResult.OK;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && this.components != null)
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds a three-column table whose 10-pixel middle column and 10-pixel third row separate the
    /// pickers. Cancel sits in column 2, row 4, beside the flowchart picker, and is also the form's
    /// CancelButton.
    /// </summary>
    private void InitializeComponent()
    {
        this.tableLayoutPanelMain = new global::System.Windows.Forms.TableLayoutPanel();
        this.buttonCancel = new global::System.Windows.Forms.Button();
        this.labelBasicShapes = new global::System.Windows.Forms.Label();
        this.autoShapePickerBasicShapes = new global::AutoShapePicker();
        this.labelArrows = new global::System.Windows.Forms.Label();
        this.autoShapePickerArrows = new global::AutoShapePicker();
        this.labelFlowchart = new global::System.Windows.Forms.Label();
        this.autoShapePickerFlowchart = new global::AutoShapePicker();
        this.tableLayoutPanelMain.SuspendLayout();
        base.SuspendLayout();
        this.tableLayoutPanelMain.AutoSize = true;
        this.tableLayoutPanelMain.AutoSizeMode = global::System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanelMain.ColumnCount = 3;
        this.tableLayoutPanelMain.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelMain.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Absolute, 10f));
        this.tableLayoutPanelMain.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelMain.Controls.Add(this.buttonCancel, 2, 4);
        this.tableLayoutPanelMain.Controls.Add(this.labelBasicShapes, 0, 0);
        this.tableLayoutPanelMain.Controls.Add(this.autoShapePickerBasicShapes, 0, 1);
        this.tableLayoutPanelMain.Controls.Add(this.labelArrows, 2, 0);
        this.tableLayoutPanelMain.Controls.Add(this.autoShapePickerArrows, 2, 1);
        this.tableLayoutPanelMain.Controls.Add(this.labelFlowchart, 0, 3);
        this.tableLayoutPanelMain.Controls.Add(this.autoShapePickerFlowchart, 0, 4);
        this.tableLayoutPanelMain.Location = new global::System.Drawing.Point(10, 10);
        this.tableLayoutPanelMain.Margin = new global::System.Windows.Forms.Padding(0);
        this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
        this.tableLayoutPanelMain.RowCount = 5;
        this.tableLayoutPanelMain.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new global::System.Windows.Forms.RowStyle(global::System.Windows.Forms.SizeType.Absolute, 10f));
        this.tableLayoutPanelMain.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new global::System.Windows.Forms.RowStyle(global::System.Windows.Forms.SizeType.Absolute, 20f));
        this.tableLayoutPanelMain.RowStyles.Add(new global::System.Windows.Forms.RowStyle(global::System.Windows.Forms.SizeType.Absolute, 20f));
        this.tableLayoutPanelMain.Size = new global::System.Drawing.Size(318, 272);
        this.tableLayoutPanelMain.TabIndex = 0;
        this.buttonCancel.Anchor = (global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Right);
        this.buttonCancel.AutoSize = true;
        this.buttonCancel.DialogResult = global::System.Windows.Forms.DialogResult.Cancel;
        this.buttonCancel.Location = new global::System.Drawing.Point(240, 242);
        this.buttonCancel.MinimumSize = new global::System.Drawing.Size(75, 0);
        this.buttonCancel.Name = "buttonCancel";
        this.buttonCancel.Size = new global::System.Drawing.Size(75, 23);
        this.buttonCancel.TabIndex = 0;
        this.buttonCancel.Text = "Cancel";
        this.buttonCancel.UseVisualStyleBackColor = true;
        this.labelBasicShapes.AutoSize = true;
        this.labelBasicShapes.Location = new global::System.Drawing.Point(3, 0);
        this.labelBasicShapes.Name = "labelBasicShapes";
        this.labelBasicShapes.Size = new global::System.Drawing.Size(73, 13);
        this.labelBasicShapes.TabIndex = 0;
        this.labelBasicShapes.Text = "&Basic shapes:";
        this.autoShapePickerBasicShapes.Location = new global::System.Drawing.Point(3, 16);
        this.autoShapePickerBasicShapes.Name = "autoShapePickerBasicShapes";
        this.autoShapePickerBasicShapes.Size = new global::System.Drawing.Size(148, 112);
        this.autoShapePickerBasicShapes.TabIndex = 1;
        this.autoShapePickerBasicShapes.Text = "autoShapePicker1";
        this.labelArrows.AutoSize = true;
        this.labelArrows.Location = new global::System.Drawing.Point(167, 0);
        this.labelArrows.Name = "labelArrows";
        this.labelArrows.Size = new global::System.Drawing.Size(42, 13);
        this.labelArrows.TabIndex = 2;
        this.labelArrows.Text = "&Arrows:";
        this.autoShapePickerArrows.Location = new global::System.Drawing.Point(167, 16);
        this.autoShapePickerArrows.Name = "autoShapePickerArrows";
        this.autoShapePickerArrows.Size = new global::System.Drawing.Size(148, 112);
        this.autoShapePickerArrows.TabIndex = 3;
        this.autoShapePickerArrows.Text = "autoShapePicker1";
        this.labelFlowchart.AutoSize = true;
        this.labelFlowchart.Location = new global::System.Drawing.Point(3, 141);
        this.labelFlowchart.Name = "labelFlowchart";
        this.labelFlowchart.Size = new global::System.Drawing.Size(56, 13);
        this.labelFlowchart.TabIndex = 4;
        this.labelFlowchart.Text = "&Flowchart:";
        this.autoShapePickerFlowchart.Location = new global::System.Drawing.Point(3, 157);
        this.autoShapePickerFlowchart.Name = "autoShapePickerFlowchart";
        this.autoShapePickerFlowchart.Size = new global::System.Drawing.Size(148, 112);
        this.autoShapePickerFlowchart.TabIndex = 5;
        this.autoShapePickerFlowchart.Text = "autoShapePicker2";
        this.AutoScaleDimensions = new global::System.Drawing.SizeF(6f, 13f);
        this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
        this.AutoSize = true;
        this.AutoSizeMode = global::System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.CancelButton = this.buttonCancel;
        this.ClientSize = new global::System.Drawing.Size(352, 315);
        base.Controls.Add(this.tableLayoutPanelMain);
        this.FormBorderStyle = global::System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "AutoShapeDialog";
        this.Padding = new global::System.Windows.Forms.Padding(10);
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.StartPosition = global::System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "Insert AutoShape";
        this.tableLayoutPanelMain.ResumeLayout(false);
        this.tableLayoutPanelMain.PerformLayout();
        base.ResumeLayout(false);
        base.PerformLayout();
    }
}
