partial class RadarLabelsEditor
{
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanelMain;

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
            components.Dispose();
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
        this.SuspendLayout();
        // 
        // tableLayoutPanelMain
        // 
        this.tableLayoutPanelMain.ColumnCount = 1;
        this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tableLayoutPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tableLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
        this.tableLayoutPanelMain.Margin = new System.Windows.Forms.Padding(0);
        this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
        this.tableLayoutPanelMain.Padding = new System.Windows.Forms.Padding(8, 5, 8, 8);
        this.tableLayoutPanelMain.RowCount = 1;
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tableLayoutPanelMain.Size = new System.Drawing.Size(480, 480);
        this.tableLayoutPanelMain.TabIndex = 0;
        // 
        // RadarLabelsEditor
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.tableLayoutPanelMain);
        this.Name = "RadarLabelsEditor";
        this.Size = new System.Drawing.Size(480, 480);
        this.ResumeLayout(false);
    }
}
