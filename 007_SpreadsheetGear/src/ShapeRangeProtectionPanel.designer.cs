partial class ShapeRangeProtectionPanel {
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanelMain;
    private System.Windows.Forms.CheckBox checkBoxLocked;
    private System.Windows.Forms.CheckBox checkBoxLockText;
    private System.Windows.Forms.Label labelNotes;
    
    private void InitializeComponent() {
        this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
        this.checkBoxLocked = new System.Windows.Forms.CheckBox();
        this.labelNotes = new System.Windows.Forms.Label();
        this.checkBoxLockText = new System.Windows.Forms.CheckBox();
        this.tableLayoutPanelMain.SuspendLayout();
        this.SuspendLayout();
        // 
        // tableLayoutPanelMain
        // 
        this.tableLayoutPanelMain.AutoSize = true;
        this.tableLayoutPanelMain.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanelMain.ColumnCount = 2;
        this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelMain.Controls.Add(this.checkBoxLocked, 0, 0);
        this.tableLayoutPanelMain.Controls.Add(this.labelNotes, 0, 3);
        this.tableLayoutPanelMain.Controls.Add(this.checkBoxLockText, 0, 1);
        this.tableLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
        this.tableLayoutPanelMain.Margin = new System.Windows.Forms.Padding(0);
        this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
        this.tableLayoutPanelMain.Padding = new System.Windows.Forms.Padding(8);
        this.tableLayoutPanelMain.RowCount = 4;
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelMain.Size = new System.Drawing.Size(341, 147);
        this.tableLayoutPanelMain.TabIndex = 0;
        // 
        // checkBoxLocked
        // 
        this.checkBoxLocked.AutoSize = true;
        this.checkBoxLocked.Location = new System.Drawing.Point(11, 11);
        this.checkBoxLocked.Name = "checkBoxLocked";
        this.checkBoxLocked.Size = new System.Drawing.Size(62, 17);
        this.checkBoxLocked.TabIndex = 0;
        this.checkBoxLocked.Text = "&Locked";
        this.checkBoxLocked.UseVisualStyleBackColor = true;
        // 
        // labelNotes
        // 
        this.labelNotes.AutoSize = true;
        this.tableLayoutPanelMain.SetColumnSpan(this.labelNotes, 2);
        this.labelNotes.Location = new System.Drawing.Point(11, 97);
        this.labelNotes.Margin = new System.Windows.Forms.Padding(3);
        this.labelNotes.Name = "labelNotes";
        this.labelNotes.Size = new System.Drawing.Size(319, 39);
        this.labelNotes.TabIndex = 2;
        this.labelNotes.Text = "You must enable worksheet protection in order for these options to\r\ntake affect. " +
            " Use the Workbook Explorer to enable and disable \r\nworksheet protection for an" +
            "y worksheet in a workbook.";
        // 
        // checkBoxLockText
        // 
        this.checkBoxLockText.AutoSize = true;
        this.checkBoxLockText.Location = new System.Drawing.Point(11, 34);
        this.checkBoxLockText.Name = "checkBoxLockText";
        this.checkBoxLockText.Size = new System.Drawing.Size(70, 17);
        this.checkBoxLockText.TabIndex = 1;
        this.checkBoxLockText.Text = "Lock &text";
        this.checkBoxLockText.UseVisualStyleBackColor = true;
        // 
        // PanelShapeRangeProtection
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.tableLayoutPanelMain);
        this.Name = "PanelShapeRangeProtection";
        this.Size = new System.Drawing.Size(480, 480);
        this.tableLayoutPanelMain.ResumeLayout(false);
        this.tableLayoutPanelMain.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
