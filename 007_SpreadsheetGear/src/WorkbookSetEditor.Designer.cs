partial class WorkbookSetEditor
{
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.TableLayoutPanel _tableLayoutPanelMain;
    private LineLabel _lineLabelCalculation;
    private System.Windows.Forms.TableLayoutPanel _tableLayoutPanelCalculation;
    private System.Windows.Forms.RadioButton _radioButtonAutomatic;
    private System.Windows.Forms.RadioButton _radioButtonSemiAutomatic;
    private System.Windows.Forms.RadioButton _radioButtonManual;
    private System.Windows.Forms.CheckBox _checkBoxCalculateBeforeSave;
    private LineLabel _lineLabelIteration;
    private System.Windows.Forms.TableLayoutPanel _tableLayoutPanelIteration;
    private System.Windows.Forms.CheckBox _checkBoxIteration;
    private System.Windows.Forms.Label _labelMaxIterations;
    private System.Windows.Forms.NumericUpDown _numericUpDownMaxIterations;
    private System.Windows.Forms.Label _labelMaxChange;
    private System.Windows.Forms.TextBox _textBoxMaxChange;
    private LineLabel _lineLabelReferences;
    private System.Windows.Forms.CheckBox _checkBoxR1C1;

    protected override void Dispose(bool disposing)
    {
        if (disposing && this.components != null)
            this.components.Dispose();
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this._tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
        this._lineLabelCalculation = new LineLabel();
        this._tableLayoutPanelCalculation = new System.Windows.Forms.TableLayoutPanel();
        this._radioButtonAutomatic = new System.Windows.Forms.RadioButton();
        this._radioButtonSemiAutomatic = new System.Windows.Forms.RadioButton();
        this._radioButtonManual = new System.Windows.Forms.RadioButton();
        this._checkBoxCalculateBeforeSave = new System.Windows.Forms.CheckBox();
        this._lineLabelIteration = new LineLabel();
        this._tableLayoutPanelIteration = new System.Windows.Forms.TableLayoutPanel();
        this._checkBoxIteration = new System.Windows.Forms.CheckBox();
        this._labelMaxIterations = new System.Windows.Forms.Label();
        this._numericUpDownMaxIterations = new System.Windows.Forms.NumericUpDown();
        this._labelMaxChange = new System.Windows.Forms.Label();
        this._textBoxMaxChange = new System.Windows.Forms.TextBox();
        this._lineLabelReferences = new LineLabel();
        this._checkBoxR1C1 = new System.Windows.Forms.CheckBox();
        this._tableLayoutPanelMain.SuspendLayout();
        this._tableLayoutPanelCalculation.SuspendLayout();
        this._tableLayoutPanelIteration.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this._numericUpDownMaxIterations)).BeginInit();
        this.SuspendLayout();
        // 
        // _tableLayoutPanelMain
        // 
        this._tableLayoutPanelMain.ColumnCount = 1;
        this._tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this._tableLayoutPanelMain.Controls.Add(this._lineLabelCalculation, 0, 0);
        this._tableLayoutPanelMain.Controls.Add(this._tableLayoutPanelCalculation, 0, 1);
        this._tableLayoutPanelMain.Controls.Add(this._lineLabelIteration, 0, 2);
        this._tableLayoutPanelMain.Controls.Add(this._tableLayoutPanelIteration, 0, 3);
        this._tableLayoutPanelMain.Controls.Add(this._lineLabelReferences, 0, 4);
        this._tableLayoutPanelMain.Controls.Add(this._checkBoxR1C1, 0, 5);
        this._tableLayoutPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
        this._tableLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
        this._tableLayoutPanelMain.Margin = new System.Windows.Forms.Padding(0);
        this._tableLayoutPanelMain.Name = "tableLayoutPanelMain";
        this._tableLayoutPanelMain.Padding = new System.Windows.Forms.Padding(8, 5, 8, 8);
        this._tableLayoutPanelMain.RowCount = 7;
        this._tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this._tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this._tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this._tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this._tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this._tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this._tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this._tableLayoutPanelMain.Size = new System.Drawing.Size(480, 480);
        this._tableLayoutPanelMain.TabIndex = 0;
        // 
        // _lineLabelCalculation
        // 
        this._lineLabelCalculation.Dock = System.Windows.Forms.DockStyle.Fill;
        this._lineLabelCalculation.Name = "lineLabelCalculation";
        this._lineLabelCalculation.Size = new System.Drawing.Size(464, 20);
        this._lineLabelCalculation.TabIndex = 0;
        this._lineLabelCalculation.Text = "Calculation";
        // 
        // _tableLayoutPanelCalculation
        // 
        this._tableLayoutPanelCalculation.AutoSize = true;
        this._tableLayoutPanelCalculation.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this._tableLayoutPanelCalculation.ColumnCount = 3;
        this._tableLayoutPanelCalculation.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this._tableLayoutPanelCalculation.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this._tableLayoutPanelCalculation.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this._tableLayoutPanelCalculation.Controls.Add(this._radioButtonAutomatic, 0, 0);
        this._tableLayoutPanelCalculation.Controls.Add(this._radioButtonSemiAutomatic, 1, 0);
        this._tableLayoutPanelCalculation.Controls.Add(this._radioButtonManual, 2, 0);
        this._tableLayoutPanelCalculation.Controls.Add(this._checkBoxCalculateBeforeSave, 0, 1);
        this._tableLayoutPanelCalculation.Name = "tableLayoutPanelCalculation";
        this._tableLayoutPanelCalculation.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
        this._tableLayoutPanelCalculation.RowCount = 2;
        this._tableLayoutPanelCalculation.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this._tableLayoutPanelCalculation.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this._tableLayoutPanelCalculation.TabIndex = 1;
        // 
        // _radioButtonAutomatic
        // 
        this._radioButtonAutomatic.AutoSize = true;
        this._radioButtonAutomatic.Name = "radioButtonAutomatic";
        this._radioButtonAutomatic.TabIndex = 0;
        this._radioButtonAutomatic.TabStop = true;
        this._radioButtonAutomatic.Text = "&Automatic";
        this._radioButtonAutomatic.UseVisualStyleBackColor = true;
        this._radioButtonAutomatic.CheckedChanged += new System.EventHandler(this.OnControlValueChanged);
        // 
        // _radioButtonSemiAutomatic
        // 
        this._radioButtonSemiAutomatic.AutoSize = true;
        this._radioButtonSemiAutomatic.Name = "radioButtonSemiAutomatic";
        this._radioButtonSemiAutomatic.TabIndex = 1;
        this._radioButtonSemiAutomatic.Text = "Automatic e&xcept tables";
        this._radioButtonSemiAutomatic.UseVisualStyleBackColor = true;
        this._radioButtonSemiAutomatic.CheckedChanged += new System.EventHandler(this.OnControlValueChanged);
        // 
        // _radioButtonManual
        // 
        this._radioButtonManual.AutoSize = true;
        this._radioButtonManual.Name = "radioButtonManual";
        this._radioButtonManual.TabIndex = 2;
        this._radioButtonManual.Text = "&Manual";
        this._radioButtonManual.UseVisualStyleBackColor = true;
        this._radioButtonManual.CheckedChanged += new System.EventHandler(this.OnControlValueChanged);
        // 
        // _checkBoxCalculateBeforeSave
        // 
        this._checkBoxCalculateBeforeSave.AutoSize = true;
        this._tableLayoutPanelCalculation.SetColumnSpan(this._checkBoxCalculateBeforeSave, 3);
        this._checkBoxCalculateBeforeSave.Name = "checkBoxCalculateBeforeSave";
        this._checkBoxCalculateBeforeSave.TabIndex = 3;
        this._checkBoxCalculateBeforeSave.Text = "Recalculate &before save";
        this._checkBoxCalculateBeforeSave.UseVisualStyleBackColor = true;
        this._checkBoxCalculateBeforeSave.CheckedChanged += new System.EventHandler(this.OnControlValueChanged);
        // 
        // _lineLabelIteration
        // 
        this._lineLabelIteration.Dock = System.Windows.Forms.DockStyle.Fill;
        this._lineLabelIteration.Name = "lineLabelIteration";
        this._lineLabelIteration.Size = new System.Drawing.Size(464, 20);
        this._lineLabelIteration.TabIndex = 2;
        this._lineLabelIteration.Text = "Iteration";
        // 
        // _tableLayoutPanelIteration
        // 
        this._tableLayoutPanelIteration.AutoSize = true;
        this._tableLayoutPanelIteration.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this._tableLayoutPanelIteration.ColumnCount = 2;
        this._tableLayoutPanelIteration.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this._tableLayoutPanelIteration.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this._tableLayoutPanelIteration.Controls.Add(this._checkBoxIteration, 0, 0);
        this._tableLayoutPanelIteration.Controls.Add(this._labelMaxIterations, 0, 1);
        this._tableLayoutPanelIteration.Controls.Add(this._numericUpDownMaxIterations, 1, 1);
        this._tableLayoutPanelIteration.Controls.Add(this._labelMaxChange, 0, 2);
        this._tableLayoutPanelIteration.Controls.Add(this._textBoxMaxChange, 1, 2);
        this._tableLayoutPanelIteration.Name = "tableLayoutPanelIteration";
        this._tableLayoutPanelIteration.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
        this._tableLayoutPanelIteration.RowCount = 3;
        this._tableLayoutPanelIteration.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this._tableLayoutPanelIteration.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this._tableLayoutPanelIteration.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this._tableLayoutPanelIteration.TabIndex = 3;
        // 
        // _checkBoxIteration
        // 
        this._checkBoxIteration.AutoSize = true;
        this._tableLayoutPanelIteration.SetColumnSpan(this._checkBoxIteration, 2);
        this._checkBoxIteration.Name = "checkBoxIteration";
        this._checkBoxIteration.TabIndex = 0;
        this._checkBoxIteration.Text = "Enable &iterative calculation";
        this._checkBoxIteration.UseVisualStyleBackColor = true;
        this._checkBoxIteration.CheckedChanged += new System.EventHandler(this.OnControlValueChanged);
        // 
        // _labelMaxIterations
        // 
        this._labelMaxIterations.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this._labelMaxIterations.AutoSize = true;
        this._labelMaxIterations.Name = "labelMaxIterations";
        this._labelMaxIterations.TabIndex = 1;
        this._labelMaxIterations.Text = "Maximum i&terations:";
        // 
        // _numericUpDownMaxIterations
        // 
        this._numericUpDownMaxIterations.Maximum = new decimal(new int[] { 32767, 0, 0, 0 });
        this._numericUpDownMaxIterations.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
        this._numericUpDownMaxIterations.Name = "numericUpDownMaxIterations";
        this._numericUpDownMaxIterations.Size = new System.Drawing.Size(80, 20);
        this._numericUpDownMaxIterations.TabIndex = 2;
        this._numericUpDownMaxIterations.Value = new decimal(new int[] { 100, 0, 0, 0 });
        this._numericUpDownMaxIterations.ValueChanged += new System.EventHandler(this.OnControlValueChanged);
        // 
        // _labelMaxChange
        // 
        this._labelMaxChange.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this._labelMaxChange.AutoSize = true;
        this._labelMaxChange.Name = "labelMaxChange";
        this._labelMaxChange.TabIndex = 3;
        this._labelMaxChange.Text = "Maximum &change:";
        // 
        // _textBoxMaxChange
        // 
        this._textBoxMaxChange.Name = "textBoxMaxChange";
        this._textBoxMaxChange.Size = new System.Drawing.Size(80, 20);
        this._textBoxMaxChange.TabIndex = 4;
        this._textBoxMaxChange.Validating += new System.ComponentModel.CancelEventHandler(this.OnControlValidating);
        this._textBoxMaxChange.Validated += new System.EventHandler(this.OnControlValueChanged);
        // 
        // _lineLabelReferences
        // 
        this._lineLabelReferences.Dock = System.Windows.Forms.DockStyle.Fill;
        this._lineLabelReferences.Name = "lineLabelReferences";
        this._lineLabelReferences.Size = new System.Drawing.Size(464, 20);
        this._lineLabelReferences.TabIndex = 4;
        this._lineLabelReferences.Text = "References";
        // 
        // _checkBoxR1C1
        // 
        this._checkBoxR1C1.AutoSize = true;
        this._checkBoxR1C1.Margin = new System.Windows.Forms.Padding(13, 3, 3, 3);
        this._checkBoxR1C1.Name = "checkBoxR1C1";
        this._checkBoxR1C1.TabIndex = 5;
        this._checkBoxR1C1.Text = "&R1C1 reference style";
        this._checkBoxR1C1.UseVisualStyleBackColor = true;
        this._checkBoxR1C1.CheckedChanged += new System.EventHandler(this.OnControlValueChanged);
        // 
        // WorkbookSetEditor
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this._tableLayoutPanelMain);
        this.Name = "WorkbookSetEditor";
        this.Size = new System.Drawing.Size(480, 480);
        this._tableLayoutPanelMain.ResumeLayout(false);
        this._tableLayoutPanelMain.PerformLayout();
        this._tableLayoutPanelCalculation.ResumeLayout(false);
        this._tableLayoutPanelCalculation.PerformLayout();
        this._tableLayoutPanelIteration.ResumeLayout(false);
        this._tableLayoutPanelIteration.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this._numericUpDownMaxIterations)).EndInit();
        this.ResumeLayout(false);
    }
}
