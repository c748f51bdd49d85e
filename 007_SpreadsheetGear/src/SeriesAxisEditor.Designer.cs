partial class SeriesAxisEditor
{
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanelMain;
    private LineLabel lineLabelDisplayOptions;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanelOptions;
    private System.Windows.Forms.CheckBox checkBoxHasAxis;
    private System.Windows.Forms.CheckBox checkBoxHasMajorGridlines;
    private System.Windows.Forms.CheckBox checkBoxHasMinorGridlines;
    private System.Windows.Forms.CheckBox checkBoxReversed;
    private System.Windows.Forms.Label labelMajorTickMark;
    private System.Windows.Forms.ComboBox comboBoxMajorTickMark;
    private System.Windows.Forms.Label labelMinorTickMark;
    private System.Windows.Forms.ComboBox comboBoxMinorTickMark;
    private System.Windows.Forms.Label labelTickLabelPosition;
    private System.Windows.Forms.ComboBox comboBoxTickLabelPosition;
    private LineLabel lineLabelScale;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanelScale;
    private System.Windows.Forms.Label labelTickMarkSpacing;
    private System.Windows.Forms.TextBox textBoxTickMarkSpacing;
    private System.Windows.Forms.Label labelTickLabelSpacing;
    private System.Windows.Forms.RadioButton radioButtonTickLabelSpacingAuto;
    private System.Windows.Forms.RadioButton radioButtonTickLabelSpacingManual;
    private System.Windows.Forms.TextBox textBoxTickLabelSpacing;

    protected override void Dispose(bool disposing)
    {
        if (disposing && this.components != null)
            this.components.Dispose();
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
        this.lineLabelDisplayOptions = new LineLabel();
        this.tableLayoutPanelOptions = new System.Windows.Forms.TableLayoutPanel();
        this.checkBoxHasAxis = new System.Windows.Forms.CheckBox();
        this.checkBoxHasMajorGridlines = new System.Windows.Forms.CheckBox();
        this.checkBoxHasMinorGridlines = new System.Windows.Forms.CheckBox();
        this.checkBoxReversed = new System.Windows.Forms.CheckBox();
        this.labelMajorTickMark = new System.Windows.Forms.Label();
        this.comboBoxMajorTickMark = new System.Windows.Forms.ComboBox();
        this.labelMinorTickMark = new System.Windows.Forms.Label();
        this.comboBoxMinorTickMark = new System.Windows.Forms.ComboBox();
        this.labelTickLabelPosition = new System.Windows.Forms.Label();
        this.comboBoxTickLabelPosition = new System.Windows.Forms.ComboBox();
        this.lineLabelScale = new LineLabel();
        this.tableLayoutPanelScale = new System.Windows.Forms.TableLayoutPanel();
        this.labelTickMarkSpacing = new System.Windows.Forms.Label();
        this.textBoxTickMarkSpacing = new System.Windows.Forms.TextBox();
        this.labelTickLabelSpacing = new System.Windows.Forms.Label();
        this.radioButtonTickLabelSpacingAuto = new System.Windows.Forms.RadioButton();
        this.radioButtonTickLabelSpacingManual = new System.Windows.Forms.RadioButton();
        this.textBoxTickLabelSpacing = new System.Windows.Forms.TextBox();
        this.tableLayoutPanelMain.SuspendLayout();
        this.tableLayoutPanelOptions.SuspendLayout();
        this.tableLayoutPanelScale.SuspendLayout();
        this.SuspendLayout();
        //
        // tableLayoutPanelMain
        //
        this.tableLayoutPanelMain.ColumnCount = 1;
        this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100f));
        this.tableLayoutPanelMain.Controls.Add(this.lineLabelDisplayOptions, 0, 0);
        this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelOptions, 0, 1);
        this.tableLayoutPanelMain.Controls.Add(this.lineLabelScale, 0, 2);
        this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelScale, 0, 3);
        this.tableLayoutPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tableLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
        this.tableLayoutPanelMain.Margin = new System.Windows.Forms.Padding(0);
        this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
        this.tableLayoutPanelMain.Padding = new System.Windows.Forms.Padding(8, 5, 8, 8);
        this.tableLayoutPanelMain.RowCount = 5;
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100f));
        this.tableLayoutPanelMain.Size = new System.Drawing.Size(480, 480);
        this.tableLayoutPanelMain.TabIndex = 0;
        //
        // lineLabelDisplayOptions
        //
        this.lineLabelDisplayOptions.Dock = System.Windows.Forms.DockStyle.Fill;
        this.lineLabelDisplayOptions.Name = "lineLabelDisplayOptions";
        this.lineLabelDisplayOptions.Size = new System.Drawing.Size(464, 20);
        this.lineLabelDisplayOptions.TabIndex = 0;
        this.lineLabelDisplayOptions.Text = "Display options";
        //
        // tableLayoutPanelOptions
        //
        this.tableLayoutPanelOptions.AutoSize = true;
        this.tableLayoutPanelOptions.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanelOptions.ColumnCount = 4;
        this.tableLayoutPanelOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelOptions.Controls.Add(this.checkBoxHasAxis, 0, 0);
        this.tableLayoutPanelOptions.Controls.Add(this.checkBoxReversed, 1, 0);
        this.tableLayoutPanelOptions.Controls.Add(this.checkBoxHasMajorGridlines, 0, 1);
        this.tableLayoutPanelOptions.Controls.Add(this.checkBoxHasMinorGridlines, 1, 1);
        this.tableLayoutPanelOptions.Controls.Add(this.labelMajorTickMark, 2, 0);
        this.tableLayoutPanelOptions.Controls.Add(this.comboBoxMajorTickMark, 3, 0);
        this.tableLayoutPanelOptions.Controls.Add(this.labelMinorTickMark, 2, 1);
        this.tableLayoutPanelOptions.Controls.Add(this.comboBoxMinorTickMark, 3, 1);
        this.tableLayoutPanelOptions.Controls.Add(this.labelTickLabelPosition, 2, 2);
        this.tableLayoutPanelOptions.Controls.Add(this.comboBoxTickLabelPosition, 3, 2);
        this.tableLayoutPanelOptions.Name = "tableLayoutPanelOptions";
        this.tableLayoutPanelOptions.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
        this.tableLayoutPanelOptions.RowCount = 3;
        this.tableLayoutPanelOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelOptions.TabIndex = 1;
        //
        // checkBoxHasAxis
        //
        this.checkBoxHasAxis.AutoSize = true;
        this.checkBoxHasAxis.Name = "checkBoxHasAxis";
        this.checkBoxHasAxis.TabIndex = 0;
        this.checkBoxHasAxis.Text = "&Show axis";
        this.checkBoxHasAxis.UseVisualStyleBackColor = true;
        this.checkBoxHasAxis.CheckedChanged += new System.EventHandler(this.OnCheckBoxCheckedChanged);
        //
        // checkBoxReversed
        //
        this.checkBoxReversed.AutoSize = true;
        this.checkBoxReversed.Name = "checkBoxReversed";
        this.checkBoxReversed.TabIndex = 1;
        this.checkBoxReversed.Text = "Series in &reverse order";
        this.checkBoxReversed.UseVisualStyleBackColor = true;
        this.checkBoxReversed.CheckedChanged += new System.EventHandler(this.OnCheckBoxCheckedChanged);
        //
        // checkBoxHasMajorGridlines
        //
        this.checkBoxHasMajorGridlines.AutoSize = true;
        this.checkBoxHasMajorGridlines.Name = "checkBoxHasMajorGridlines";
        this.checkBoxHasMajorGridlines.TabIndex = 2;
        this.checkBoxHasMajorGridlines.Text = "Major gridlin&es";
        this.checkBoxHasMajorGridlines.UseVisualStyleBackColor = true;
        this.checkBoxHasMajorGridlines.CheckedChanged += new System.EventHandler(this.OnCheckBoxCheckedChanged);
        //
        // checkBoxHasMinorGridlines
        //
        this.checkBoxHasMinorGridlines.AutoSize = true;
        this.checkBoxHasMinorGridlines.Name = "checkBoxHasMinorGridlines";
        this.checkBoxHasMinorGridlines.TabIndex = 3;
        this.checkBoxHasMinorGridlines.Text = "Minor gri&dlines";
        this.checkBoxHasMinorGridlines.UseVisualStyleBackColor = true;
        this.checkBoxHasMinorGridlines.CheckedChanged += new System.EventHandler(this.OnCheckBoxCheckedChanged);
        //
        // labelMajorTickMark
        //
        this.labelMajorTickMark.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.labelMajorTickMark.AutoSize = true;
        this.labelMajorTickMark.Name = "labelMajorTickMark";
        this.labelMajorTickMark.TabIndex = 4;
        this.labelMajorTickMark.Text = "Major tic&k marks:";
        //
        // comboBoxMajorTickMark
        //
        this.comboBoxMajorTickMark.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.comboBoxMajorTickMark.Items.AddRange(new object[] { "None", "Inside", "Outside", "Cross" });
        this.comboBoxMajorTickMark.Name = "comboBoxMajorTickMark";
        this.comboBoxMajorTickMark.Size = new System.Drawing.Size(100, 21);
        this.comboBoxMajorTickMark.TabIndex = 5;
        this.comboBoxMajorTickMark.SelectedIndexChanged += new System.EventHandler(this.OnComboBoxSelectedIndexChanged);
        //
        // labelMinorTickMark
        //
        this.labelMinorTickMark.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.labelMinorTickMark.AutoSize = true;
        this.labelMinorTickMark.Name = "labelMinorTickMark";
        this.labelMinorTickMark.TabIndex = 6;
        this.labelMinorTickMark.Text = "Minor tick &marks:";
        //
        // comboBoxMinorTickMark
        //
        this.comboBoxMinorTickMark.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.comboBoxMinorTickMark.Items.AddRange(new object[] { "None", "Inside", "Outside", "Cross" });
        this.comboBoxMinorTickMark.Name = "comboBoxMinorTickMark";
        this.comboBoxMinorTickMark.Size = new System.Drawing.Size(100, 21);
        this.comboBoxMinorTickMark.TabIndex = 7;
        this.comboBoxMinorTickMark.SelectedIndexChanged += new System.EventHandler(this.OnComboBoxSelectedIndexChanged);
        //
        // labelTickLabelPosition
        //
        this.labelTickLabelPosition.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.labelTickLabelPosition.AutoSize = true;
        this.labelTickLabelPosition.Name = "labelTickLabelPosition";
        this.labelTickLabelPosition.TabIndex = 8;
        this.labelTickLabelPosition.Text = "Tick label &position:";
        //
        // comboBoxTickLabelPosition
        //
        this.comboBoxTickLabelPosition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.comboBoxTickLabelPosition.Items.AddRange(new object[] { "None", "Low", "High", "Next to Axis" });
        this.comboBoxTickLabelPosition.Name = "comboBoxTickLabelPosition";
        this.comboBoxTickLabelPosition.Size = new System.Drawing.Size(100, 21);
        this.comboBoxTickLabelPosition.TabIndex = 9;
        this.comboBoxTickLabelPosition.SelectedIndexChanged += new System.EventHandler(this.OnComboBoxSelectedIndexChanged);
        //
        // lineLabelScale
        //
        this.lineLabelScale.Dock = System.Windows.Forms.DockStyle.Fill;
        this.lineLabelScale.Name = "lineLabelScale";
        this.lineLabelScale.Size = new System.Drawing.Size(464, 20);
        this.lineLabelScale.TabIndex = 2;
        this.lineLabelScale.Text = "Scale";
        //
        // tableLayoutPanelScale
        //
        this.tableLayoutPanelScale.AutoSize = true;
        this.tableLayoutPanelScale.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanelScale.ColumnCount = 4;
        this.tableLayoutPanelScale.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelScale.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelScale.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelScale.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelScale.Controls.Add(this.labelTickMarkSpacing, 0, 0);
        this.tableLayoutPanelScale.Controls.Add(this.textBoxTickMarkSpacing, 3, 0);
        this.tableLayoutPanelScale.Controls.Add(this.labelTickLabelSpacing, 0, 1);
        this.tableLayoutPanelScale.Controls.Add(this.radioButtonTickLabelSpacingAuto, 1, 1);
        this.tableLayoutPanelScale.Controls.Add(this.radioButtonTickLabelSpacingManual, 2, 1);
        this.tableLayoutPanelScale.Controls.Add(this.textBoxTickLabelSpacing, 3, 1);
        this.tableLayoutPanelScale.Name = "tableLayoutPanelScale";
        this.tableLayoutPanelScale.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
        this.tableLayoutPanelScale.RowCount = 2;
        this.tableLayoutPanelScale.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelScale.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelScale.TabIndex = 3;
        //
        // labelTickMarkSpacing
        //
        this.labelTickMarkSpacing.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.labelTickMarkSpacing.AutoSize = true;
        this.labelTickMarkSpacing.Name = "labelTickMarkSpacing";
        this.labelTickMarkSpacing.TabIndex = 0;
        this.labelTickMarkSpacing.Text = "Series between tick &marks:";
        //
        // textBoxTickMarkSpacing
        //
        this.textBoxTickMarkSpacing.Name = "textBoxTickMarkSpacing";
        this.textBoxTickMarkSpacing.Size = new System.Drawing.Size(60, 20);
        this.textBoxTickMarkSpacing.TabIndex = 1;
        //
        // labelTickLabelSpacing
        //
        this.labelTickLabelSpacing.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.labelTickLabelSpacing.AutoSize = true;
        this.labelTickLabelSpacing.Name = "labelTickLabelSpacing";
        this.labelTickLabelSpacing.TabIndex = 2;
        this.labelTickLabelSpacing.Text = "Series between tick &labels:";
        //
        // radioButtonTickLabelSpacingAuto
        //
        this.radioButtonTickLabelSpacingAuto.AutoSize = true;
        this.radioButtonTickLabelSpacingAuto.Name = "radioButtonTickLabelSpacingAuto";
        this.radioButtonTickLabelSpacingAuto.TabIndex = 3;
        this.radioButtonTickLabelSpacingAuto.TabStop = true;
        this.radioButtonTickLabelSpacingAuto.Text = "Aut&o";
        this.radioButtonTickLabelSpacingAuto.UseVisualStyleBackColor = true;
        this.radioButtonTickLabelSpacingAuto.CheckedChanged += new System.EventHandler(this.OnRadioButtonCheckedChanged);
        //
        // radioButtonTickLabelSpacingManual
        //
        this.radioButtonTickLabelSpacingManual.AutoSize = true;
        this.radioButtonTickLabelSpacingManual.Name = "radioButtonTickLabelSpacingManual";
        this.radioButtonTickLabelSpacingManual.TabIndex = 4;
        this.radioButtonTickLabelSpacingManual.Text = "Man&ual";
        this.radioButtonTickLabelSpacingManual.UseVisualStyleBackColor = true;
        this.radioButtonTickLabelSpacingManual.CheckedChanged += new System.EventHandler(this.OnRadioButtonCheckedChanged);
        //
        // textBoxTickLabelSpacing
        //
        this.textBoxTickLabelSpacing.Name = "textBoxTickLabelSpacing";
        this.textBoxTickLabelSpacing.Size = new System.Drawing.Size(60, 20);
        this.textBoxTickLabelSpacing.TabIndex = 5;
        //
        // SeriesAxisEditor
        //
        this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.tableLayoutPanelMain);
        this.Name = "SeriesAxisEditor";
        this.Size = new System.Drawing.Size(480, 480);
        this.tableLayoutPanelMain.ResumeLayout(false);
        this.tableLayoutPanelMain.PerformLayout();
        this.tableLayoutPanelOptions.ResumeLayout(false);
        this.tableLayoutPanelOptions.PerformLayout();
        this.tableLayoutPanelScale.ResumeLayout(false);
        this.tableLayoutPanelScale.PerformLayout();
        this.ResumeLayout(false);
    }
}
