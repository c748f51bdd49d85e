partial class ShapeRangeControlPanel {
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanelMain;
    private System.Windows.Forms.Label labelText;
    private System.Windows.Forms.TextBox textBoxText;
    private System.Windows.Forms.Label labelLinkedCell;
    private System.Windows.Forms.TextBox textBoxLinkedCell;
    private System.Windows.Forms.Label labelListFillRange;
    private System.Windows.Forms.TextBox textBoxListFillRange;
    private System.Windows.Forms.Label labelDropDownLines;
    private System.Windows.Forms.TextBox textBoxDropDownLines;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanelCheckedValues;
    private LineLabel lineLabelValue;
    private System.Windows.Forms.RadioButton radioButtonUnchecked;
    private System.Windows.Forms.RadioButton radioButtonChecked;
    private System.Windows.Forms.RadioButton radioButtonIndeterminate;
    private LineLabel lineLabelProperties;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanelScrollValues;
    private System.Windows.Forms.Label labelMinimum;
    private System.Windows.Forms.Label labelMaximum;
    private System.Windows.Forms.Label labelSmallChange;
    private System.Windows.Forms.Label labelLargeChange;
    private System.Windows.Forms.NumericUpDown numericUpDownMinimum;
    private System.Windows.Forms.NumericUpDown numericUpDownMaximum;
    private System.Windows.Forms.NumericUpDown numericUpDownSmallChange;
    private System.Windows.Forms.NumericUpDown numericUpDownLargeChange;
    
    private void InitializeComponent() {
        this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
        this.lineLabelValue = new LineLabel();
        this.labelText = new System.Windows.Forms.Label();
        this.textBoxText = new System.Windows.Forms.TextBox();
        this.labelLinkedCell = new System.Windows.Forms.Label();
        this.textBoxLinkedCell = new System.Windows.Forms.TextBox();
        this.labelListFillRange = new System.Windows.Forms.Label();
        this.textBoxListFillRange = new System.Windows.Forms.TextBox();
        this.labelDropDownLines = new System.Windows.Forms.Label();
        this.textBoxDropDownLines = new System.Windows.Forms.TextBox();
        this.lineLabelProperties = new LineLabel();
        this.tableLayoutPanelCheckedValues = new System.Windows.Forms.TableLayoutPanel();
        this.radioButtonUnchecked = new System.Windows.Forms.RadioButton();
        this.radioButtonChecked = new System.Windows.Forms.RadioButton();
        this.radioButtonIndeterminate = new System.Windows.Forms.RadioButton();
        this.tableLayoutPanelScrollValues = new System.Windows.Forms.TableLayoutPanel();
        this.labelMinimum = new System.Windows.Forms.Label();
        this.labelMaximum = new System.Windows.Forms.Label();
        this.labelSmallChange = new System.Windows.Forms.Label();
        this.labelLargeChange = new System.Windows.Forms.Label();
        this.numericUpDownMinimum = new System.Windows.Forms.NumericUpDown();
        this.numericUpDownMaximum = new System.Windows.Forms.NumericUpDown();
        this.numericUpDownSmallChange = new System.Windows.Forms.NumericUpDown();
        this.numericUpDownLargeChange = new System.Windows.Forms.NumericUpDown();
        this.tableLayoutPanelMain.SuspendLayout();
        this.tableLayoutPanelCheckedValues.SuspendLayout();
        this.tableLayoutPanelScrollValues.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMinimum)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaximum)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSmallChange)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDownLargeChange)).BeginInit();
        this.SuspendLayout();
        // 
        // tableLayoutPanelMain
        // 
        this.tableLayoutPanelMain.ColumnCount = 3;
        this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 15F));
        this.tableLayoutPanelMain.Controls.Add(this.lineLabelValue, 0, 9);
        this.tableLayoutPanelMain.Controls.Add(this.labelText, 0, 1);
        this.tableLayoutPanelMain.Controls.Add(this.textBoxText, 1, 1);
        this.tableLayoutPanelMain.Controls.Add(this.labelLinkedCell, 0, 3);
        this.tableLayoutPanelMain.Controls.Add(this.textBoxLinkedCell, 1, 3);
        this.tableLayoutPanelMain.Controls.Add(this.labelListFillRange, 0, 5);
        this.tableLayoutPanelMain.Controls.Add(this.textBoxListFillRange, 1, 5);
        this.tableLayoutPanelMain.Controls.Add(this.labelDropDownLines, 0, 7);
        this.tableLayoutPanelMain.Controls.Add(this.textBoxDropDownLines, 1, 7);
        this.tableLayoutPanelMain.Controls.Add(this.lineLabelProperties, 0, 0);
        this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelCheckedValues, 0, 10);
        this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelScrollValues, 0, 11);
        this.tableLayoutPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tableLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
        this.tableLayoutPanelMain.Margin = new System.Windows.Forms.Padding(0);
        this.tableLayoutPanelMain.MinimumSize = new System.Drawing.Size(280, 220);
        this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
        this.tableLayoutPanelMain.Padding = new System.Windows.Forms.Padding(8);
        this.tableLayoutPanelMain.RowCount = 13;
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5F));
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5F));
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5F));
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 15F));
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tableLayoutPanelMain.Size = new System.Drawing.Size(480, 480);
        this.tableLayoutPanelMain.TabIndex = 0;
        // 
        // lineLabelProperties
        // 
        this.tableLayoutPanelMain.SetColumnSpan(this.lineLabelProperties, 3);
        this.lineLabelProperties.Dock = System.Windows.Forms.DockStyle.Top;
        this.lineLabelProperties.Location = new System.Drawing.Point(11, 11);
        this.lineLabelProperties.Name = "lineLabelProperties";
        this.lineLabelProperties.Size = new System.Drawing.Size(458, 15);
        this.lineLabelProperties.TabIndex = 0;
        this.lineLabelProperties.TabStop = false;
        this.lineLabelProperties.Text = "Properties";
        // 
        // labelText
        // 
        this.labelText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
        this.labelText.AutoSize = true;
        this.labelText.Location = new System.Drawing.Point(11, 35);
        this.labelText.Name = "labelText";
        this.labelText.Size = new System.Drawing.Size(86, 13);
        this.labelText.TabIndex = 1;
        this.labelText.Text = "&Text:";
        // 
        // textBoxText
        // 
        this.textBoxText.Dock = System.Windows.Forms.DockStyle.Fill;
        this.textBoxText.Location = new System.Drawing.Point(103, 32);
        this.textBoxText.Name = "textBoxText";
        this.textBoxText.Size = new System.Drawing.Size(351, 20);
        this.textBoxText.TabIndex = 2;
        // 
        // labelLinkedCell
        // 
        this.labelLinkedCell.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.labelLinkedCell.AutoSize = true;
        this.labelLinkedCell.Location = new System.Drawing.Point(11, 66);
        this.labelLinkedCell.Name = "labelLinkedCell";
        this.labelLinkedCell.Size = new System.Drawing.Size(46, 13);
        this.labelLinkedCell.TabIndex = 3;
        this.labelLinkedCell.Text = "&Cell link:";
        // 
        // textBoxLinkedCell
        // 
        this.textBoxLinkedCell.Dock = System.Windows.Forms.DockStyle.Fill;
        this.textBoxLinkedCell.Location = new System.Drawing.Point(103, 63);
        this.textBoxLinkedCell.Name = "textBoxLinkedCell";
        this.textBoxLinkedCell.Size = new System.Drawing.Size(351, 20);
        this.textBoxLinkedCell.TabIndex = 4;
        // 
        // labelListFillRange
        // 
        this.labelListFillRange.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.labelListFillRange.AutoSize = true;
        this.labelListFillRange.Location = new System.Drawing.Point(11, 97);
        this.labelListFillRange.Name = "labelListFillRange";
        this.labelListFillRange.Size = new System.Drawing.Size(64, 13);
        this.labelListFillRange.TabIndex = 5;
        this.labelListFillRange.Text = "&Input range:";
        // 
        // textBoxListFillRange
        // 
        this.textBoxListFillRange.Dock = System.Windows.Forms.DockStyle.Fill;
        this.textBoxListFillRange.Location = new System.Drawing.Point(103, 94);
        this.textBoxListFillRange.Name = "textBoxListFillRange";
        this.textBoxListFillRange.Size = new System.Drawing.Size(351, 20);
        this.textBoxListFillRange.TabIndex = 6;
        // 
        // labelDropDownLines
        // 
        this.labelDropDownLines.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.labelDropDownLines.AutoSize = true;
        this.labelDropDownLines.Location = new System.Drawing.Point(11, 128);
        this.labelDropDownLines.Name = "labelDropDownLines";
        this.labelDropDownLines.Size = new System.Drawing.Size(86, 13);
        this.labelDropDownLines.TabIndex = 7;
        this.labelDropDownLines.Text = "&Drop down lines:";
        // 
        // textBoxDropDownLines
        // 
        this.textBoxDropDownLines.Location = new System.Drawing.Point(103, 125);
        this.textBoxDropDownLines.Name = "textBoxDropDownLines";
        this.textBoxDropDownLines.Size = new System.Drawing.Size(80, 20);
        this.textBoxDropDownLines.TabIndex = 8;
        // 
        // lineLabelValue
        // 
        this.tableLayoutPanelMain.SetColumnSpan(this.lineLabelValue, 3);
        this.lineLabelValue.Dock = System.Windows.Forms.DockStyle.Top;
        this.lineLabelValue.Location = new System.Drawing.Point(11, 166);
        this.lineLabelValue.Name = "lineLabelValue";
        this.lineLabelValue.Size = new System.Drawing.Size(458, 15);
        this.lineLabelValue.TabIndex = 9;
        this.lineLabelValue.TabStop = false;
        this.lineLabelValue.Text = "Value";
        // 
        // tableLayoutPanelCheckedValues
        // 
        this.tableLayoutPanelMain.SetColumnSpan(this.tableLayoutPanelCheckedValues, 3);
        this.tableLayoutPanelCheckedValues.AutoSize = true;
        this.tableLayoutPanelCheckedValues.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanelCheckedValues.ColumnCount = 1;
        this.tableLayoutPanelCheckedValues.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelCheckedValues.Controls.Add(this.radioButtonUnchecked, 0, 0);
        this.tableLayoutPanelCheckedValues.Controls.Add(this.radioButtonChecked, 0, 1);
        this.tableLayoutPanelCheckedValues.Controls.Add(this.radioButtonIndeterminate, 0, 2);
        this.tableLayoutPanelCheckedValues.Location = new System.Drawing.Point(11, 187);
        this.tableLayoutPanelCheckedValues.Name = "tableLayoutPanelCheckedValues";
        this.tableLayoutPanelCheckedValues.RowCount = 3;
        this.tableLayoutPanelCheckedValues.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelCheckedValues.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelCheckedValues.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelCheckedValues.Size = new System.Drawing.Size(95, 69);
        this.tableLayoutPanelCheckedValues.TabIndex = 10;
        // 
        // radioButtonUnchecked
        // 
        this.radioButtonUnchecked.AutoSize = true;
        this.radioButtonUnchecked.Location = new System.Drawing.Point(3, 3);
        this.radioButtonUnchecked.Name = "radioButtonUnchecked";
        this.radioButtonUnchecked.Size = new System.Drawing.Size(81, 17);
        this.radioButtonUnchecked.TabIndex = 0;
        this.radioButtonUnchecked.TabStop = true;
        this.radioButtonUnchecked.Text = "&Unchecked";
        this.radioButtonUnchecked.UseVisualStyleBackColor = true;
        // 
        // radioButtonChecked
        // 
        this.radioButtonChecked.AutoSize = true;
        this.radioButtonChecked.Location = new System.Drawing.Point(3, 26);
        this.radioButtonChecked.Name = "radioButtonChecked";
        this.radioButtonChecked.Size = new System.Drawing.Size(68, 17);
        this.radioButtonChecked.TabIndex = 1;
        this.radioButtonChecked.TabStop = true;
        this.radioButtonChecked.Text = "C&hecked";
        this.radioButtonChecked.UseVisualStyleBackColor = true;
        // 
        // radioButtonIndeterminate
        // 
        this.radioButtonIndeterminate.AutoSize = true;
        this.radioButtonIndeterminate.Location = new System.Drawing.Point(3, 49);
        this.radioButtonIndeterminate.Name = "radioButtonIndeterminate";
        this.radioButtonIndeterminate.Size = new System.Drawing.Size(89, 17);
        this.radioButtonIndeterminate.TabIndex = 2;
        this.radioButtonIndeterminate.TabStop = true;
        this.radioButtonIndeterminate.Text = "I&ndeterminate";
        this.radioButtonIndeterminate.UseVisualStyleBackColor = true;
        // 
        // tableLayoutPanelScrollValues
        // 
        this.tableLayoutPanelMain.SetColumnSpan(this.tableLayoutPanelScrollValues, 3);
        this.tableLayoutPanelScrollValues.AutoSize = true;
        this.tableLayoutPanelScrollValues.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanelScrollValues.ColumnCount = 2;
        this.tableLayoutPanelScrollValues.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelScrollValues.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelScrollValues.Controls.Add(this.labelMinimum, 0, 0);
        this.tableLayoutPanelScrollValues.Controls.Add(this.labelMaximum, 0, 1);
        this.tableLayoutPanelScrollValues.Controls.Add(this.labelSmallChange, 0, 2);
        this.tableLayoutPanelScrollValues.Controls.Add(this.labelLargeChange, 0, 3);
        this.tableLayoutPanelScrollValues.Controls.Add(this.numericUpDownMinimum, 1, 0);
        this.tableLayoutPanelScrollValues.Controls.Add(this.numericUpDownMaximum, 1, 1);
        this.tableLayoutPanelScrollValues.Controls.Add(this.numericUpDownSmallChange, 1, 2);
        this.tableLayoutPanelScrollValues.Controls.Add(this.numericUpDownLargeChange, 1, 3);
        this.tableLayoutPanelScrollValues.Location = new System.Drawing.Point(11, 262);
        this.tableLayoutPanelScrollValues.Name = "tableLayoutPanelScrollValues";
        this.tableLayoutPanelScrollValues.RowCount = 4;
        this.tableLayoutPanelScrollValues.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelScrollValues.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelScrollValues.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelScrollValues.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelScrollValues.Size = new System.Drawing.Size(169, 104);
        this.tableLayoutPanelScrollValues.TabIndex = 11;
        // 
        // labelMinimum
        // 
        this.labelMinimum.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.labelMinimum.AutoSize = true;
        this.labelMinimum.Location = new System.Drawing.Point(3, 6);
        this.labelMinimum.Name = "labelMinimum";
        this.labelMinimum.Size = new System.Drawing.Size(51, 13);
        this.labelMinimum.TabIndex = 0;
        this.labelMinimum.Text = "&Minimum:";
        // 
        // numericUpDownMinimum
        // 
        this.numericUpDownMinimum.Location = new System.Drawing.Point(86, 3);
        this.numericUpDownMinimum.Maximum = new decimal(new int[] {
            30000,
            0,
            0,
            0});
        this.numericUpDownMinimum.Name = "numericUpDownMinimum";
        this.numericUpDownMinimum.Size = new System.Drawing.Size(80, 20);
        this.numericUpDownMinimum.TabIndex = 1;
        // 
        // labelMaximum
        // 
        this.labelMaximum.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.labelMaximum.AutoSize = true;
        this.labelMaximum.Location = new System.Drawing.Point(3, 32);
        this.labelMaximum.Name = "labelMaximum";
        this.labelMaximum.Size = new System.Drawing.Size(54, 13);
        this.labelMaximum.TabIndex = 2;
        this.labelMaximum.Text = "Ma&ximum:";
        // 
        // numericUpDownMaximum
        // 
        this.numericUpDownMaximum.Location = new System.Drawing.Point(86, 29);
        this.numericUpDownMaximum.Maximum = new decimal(new int[] {
            30000,
            0,
            0,
            0});
        this.numericUpDownMaximum.Name = "numericUpDownMaximum";
        this.numericUpDownMaximum.Size = new System.Drawing.Size(80, 20);
        this.numericUpDownMaximum.TabIndex = 3;
        // 
        // labelSmallChange
        // 
        this.labelSmallChange.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.labelSmallChange.AutoSize = true;
        this.labelSmallChange.Location = new System.Drawing.Point(3, 58);
        this.labelSmallChange.Name = "labelSmallChange";
        this.labelSmallChange.Size = new System.Drawing.Size(75, 13);
        this.labelSmallChange.TabIndex = 4;
        this.labelSmallChange.Text = "&Small Change:";
        // 
        // numericUpDownSmallChange
        // 
        this.numericUpDownSmallChange.Location = new System.Drawing.Point(86, 55);
        this.numericUpDownSmallChange.Maximum = new decimal(new int[] {
            30000,
            0,
            0,
            0});
        this.numericUpDownSmallChange.Name = "numericUpDownSmallChange";
        this.numericUpDownSmallChange.Size = new System.Drawing.Size(80, 20);
        this.numericUpDownSmallChange.TabIndex = 5;
        // 
        // labelLargeChange
        // 
        this.labelLargeChange.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.labelLargeChange.AutoSize = true;
        this.labelLargeChange.Location = new System.Drawing.Point(3, 84);
        this.labelLargeChange.Name = "labelLargeChange";
        this.labelLargeChange.Size = new System.Drawing.Size(77, 13);
        this.labelLargeChange.TabIndex = 6;
        this.labelLargeChange.Text = "&Large Change:";
        // 
        // numericUpDownLargeChange
        // 
        this.numericUpDownLargeChange.Location = new System.Drawing.Point(86, 81);
        this.numericUpDownLargeChange.Maximum = new decimal(new int[] {
            30000,
            0,
            0,
            0});
        this.numericUpDownLargeChange.Name = "numericUpDownLargeChange";
        this.numericUpDownLargeChange.Size = new System.Drawing.Size(80, 20);
        this.numericUpDownLargeChange.TabIndex = 7;
        // 
        // PanelShapeRangeControl
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.tableLayoutPanelMain);
        this.Name = "PanelShapeRangeControl";
        this.Size = new System.Drawing.Size(480, 480);
        this.tableLayoutPanelMain.ResumeLayout(false);
        this.tableLayoutPanelMain.PerformLayout();
        this.tableLayoutPanelCheckedValues.ResumeLayout(false);
        this.tableLayoutPanelCheckedValues.PerformLayout();
        this.tableLayoutPanelScrollValues.ResumeLayout(false);
        this.tableLayoutPanelScrollValues.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMinimum)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaximum)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSmallChange)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDownLargeChange)).EndInit();
        this.ResumeLayout(false);
    }
}
