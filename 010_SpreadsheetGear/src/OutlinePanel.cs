/// <summary>
/// Shows and edits the direction of a worksheet's outline summaries through two check boxes:
/// summary rows below detail rows, and summary columns to the right of detail columns. SetWorksheet
/// stores the sheet and then calls the base RunWithBusyGuard. RefreshContent copies the outline's
/// current directions into the boxes. Each box's CheckedChanged goes to the base RunOperation with
/// the box as sender, and ApplyValue uses that sender to write only the matching direction back.
/// Every path reads the outline through the stored worksheet, so a sheet must be set before the
/// panel refreshes, applies or updates its enabled state.
/// </summary>
internal class OutlinePanel : CommandHostControl {
    private SpreadsheetGear.IWorksheet worksheet;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanelMain;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanelOutline;
    private System.Windows.Forms.CheckBox checkBoxSummaryColumn;
    private System.Windows.Forms.CheckBox checkBoxSummaryRow;
    private LineLabel lineLabelDirection;
    public OutlinePanel() : this((PanelHost)null) {
    }
    internal OutlinePanel(PanelHost host) : base(host) {
        InitializeComponent();
    }
    internal override void UpdateEnabledState() {
        base.UpdateEnabledState();
        if (Enabled) {
            // Checked only when the base left the panel enabled; protected contents lock both
            // boxes together.
            checkBoxSummaryRow.Enabled = !worksheet.ProtectContents;
            checkBoxSummaryColumn.Enabled = !worksheet.ProtectContents;
        }
    }
    internal void SetWorksheet(SpreadsheetGear.IWorksheet worksheet) {
        // Stored before the guarded call so that anything the call runs reads the new sheet.
        this.worksheet = worksheet;
        base.RunWithBusyGuard();
    }
    internal override void RefreshContent() {
        // Only Below ticks the row box and only Right ticks the column box; any other value shows
        // unticked.
        checkBoxSummaryRow.Checked = GetOutline().SummaryRow == SpreadsheetGear.SummaryRow.Below;
        checkBoxSummaryColumn.Checked = GetOutline().SummaryColumn == SpreadsheetGear.SummaryColumn.Right;
    }
    internal override void ApplyValue(object sender) {
        // Reference comparison picks the box that changed; any other sender changes nothing.
        if (sender == checkBoxSummaryRow) {
            // Unticked maps to Above and ticked to Below, the reverse of the mapping in
            // RefreshContent.
            GetOutline().SummaryRow = ((!checkBoxSummaryRow.Checked) ? SpreadsheetGear.SummaryRow.Above : SpreadsheetGear.SummaryRow.Below);
            return;
        }
        if (sender == checkBoxSummaryColumn) {
            // Unticked maps to Left and ticked to Right.
            GetOutline().SummaryColumn = ((!checkBoxSummaryColumn.Checked) ? SpreadsheetGear.SummaryColumn.Left : SpreadsheetGear.SummaryColumn.Right);
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override string GetStatusText() {
        return "Select outline options";
    }
    private void OnCheckedChanged(object sender, System.EventArgs e) {
        base.RunOperation(sender);
    }
    [System.Runtime.CompilerServices.SpecialName]
    private SpreadsheetGear.IOutline GetOutline() {
        return worksheet.Outline;
    }
    protected override void Dispose(bool disposing) {
        if (disposing && components != null) {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
    private void InitializeComponent() {
        this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
        this.tableLayoutPanelOutline = new System.Windows.Forms.TableLayoutPanel();
        this.checkBoxSummaryColumn = new System.Windows.Forms.CheckBox();
        this.checkBoxSummaryRow = new System.Windows.Forms.CheckBox();
        this.lineLabelDirection = new LineLabel();
        this.tableLayoutPanelMain.SuspendLayout();
        this.tableLayoutPanelOutline.SuspendLayout();
        this.SuspendLayout();
        this.tableLayoutPanelMain.ColumnCount = 1;
        this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100f));
        this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelOutline, 0, 1);
        this.tableLayoutPanelMain.Controls.Add(this.lineLabelDirection, 0, 0);
        this.tableLayoutPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tableLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
        this.tableLayoutPanelMain.Margin = new System.Windows.Forms.Padding(0);
        this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
        this.tableLayoutPanelMain.Padding = new System.Windows.Forms.Padding(8, 5, 8, 8);
        this.tableLayoutPanelMain.RowCount = 2;
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20f));
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20f));
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20f));
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20f));
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20f));
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20f));
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20f));
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20f));
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20f));
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20f));
        this.tableLayoutPanelMain.Size = new System.Drawing.Size(480, 480);
        this.tableLayoutPanelMain.TabIndex = 0;
        this.tableLayoutPanelOutline.AutoSize = true;
        this.tableLayoutPanelOutline.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanelOutline.ColumnCount = 1;
        this.tableLayoutPanelOutline.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelOutline.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20f));
        this.tableLayoutPanelOutline.Controls.Add(this.checkBoxSummaryRow, 0, 0);
        this.tableLayoutPanelOutline.Controls.Add(this.checkBoxSummaryColumn, 0, 1);
        this.tableLayoutPanelOutline.Location = new System.Drawing.Point(11, 29);
        this.tableLayoutPanelOutline.Name = "tableLayoutPanelOutline";
        this.tableLayoutPanelOutline.RowCount = 2;
        this.tableLayoutPanelOutline.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelOutline.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelOutline.Size = new System.Drawing.Size(252, 46);
        this.tableLayoutPanelOutline.TabIndex = 8;
        this.checkBoxSummaryColumn.AutoSize = true;
        this.checkBoxSummaryColumn.Location = new System.Drawing.Point(3, 26);
        this.checkBoxSummaryColumn.Name = "checkBoxSummaryColumn";
        this.checkBoxSummaryColumn.Size = new System.Drawing.Size(246, 17);
        this.checkBoxSummaryColumn.TabIndex = 1;
        this.checkBoxSummaryColumn.Text = "Summary columns to the &right of detail columns";
        this.checkBoxSummaryColumn.UseVisualStyleBackColor = true;
        this.checkBoxSummaryColumn.CheckedChanged += new System.EventHandler(OnCheckedChanged);
        this.checkBoxSummaryRow.AutoSize = true;
        this.checkBoxSummaryRow.Location = new System.Drawing.Point(3, 3);
        this.checkBoxSummaryRow.Name = "checkBoxSummaryRow";
        this.checkBoxSummaryRow.Size = new System.Drawing.Size(178, 17);
        this.checkBoxSummaryRow.TabIndex = 0;
        this.checkBoxSummaryRow.Text = "Summary rows &below detail rows";
        this.checkBoxSummaryRow.UseVisualStyleBackColor = true;
        this.checkBoxSummaryRow.CheckedChanged += new System.EventHandler(OnCheckedChanged);
        this.lineLabelDirection.Dock = System.Windows.Forms.DockStyle.Top;
        this.lineLabelDirection.Location = new System.Drawing.Point(11, 8);
        this.lineLabelDirection.Name = "lineLabelDirection";
        this.lineLabelDirection.Size = new System.Drawing.Size(458, 15);
        this.lineLabelDirection.TabIndex = 7;
        this.lineLabelDirection.TabStop = false;
        this.lineLabelDirection.Text = "Direction";
        base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
        base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        base.Controls.Add(this.tableLayoutPanelMain);
        base.Name = "PanelOutline";
        base.Size = new System.Drawing.Size(480, 480);
        this.tableLayoutPanelMain.ResumeLayout(performLayout: false);
        this.tableLayoutPanelMain.PerformLayout();
        this.tableLayoutPanelOutline.ResumeLayout(performLayout: false);
        this.tableLayoutPanelOutline.PerformLayout();
        this.ResumeLayout(performLayout: false);
    }
}
