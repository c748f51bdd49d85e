partial class FontOptionsPanel
{
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanelMain;
    private System.Windows.Forms.Label labelFontName;
    private System.Windows.Forms.Label labelFontStyle;
    private System.Windows.Forms.Label labelFontSize;
    private System.Windows.Forms.ListBox listBoxFontName;
    private System.Windows.Forms.ListBox listBoxFontStyle;
    private System.Windows.Forms.ListBox listBoxFontSize;
    private LineLabel lineLabelEffects;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanelEffects;
    private System.Windows.Forms.Label labelUnderline;
    private System.Windows.Forms.ComboBox comboBoxUnderline;
    private System.Windows.Forms.Label labelColor;
    private ColorSelector colorPickerColor;
    private System.Windows.Forms.CheckBox checkBoxStrikethrough;

    protected override void Dispose(bool disposing)
    {
        if (disposing && (this.components != null))
            this.components.Dispose();
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
        this.labelFontName = new System.Windows.Forms.Label();
        this.labelFontStyle = new System.Windows.Forms.Label();
        this.labelFontSize = new System.Windows.Forms.Label();
        this.listBoxFontName = new System.Windows.Forms.ListBox();
        this.listBoxFontStyle = new System.Windows.Forms.ListBox();
        this.listBoxFontSize = new System.Windows.Forms.ListBox();
        this.lineLabelEffects = new LineLabel();
        this.tableLayoutPanelEffects = new System.Windows.Forms.TableLayoutPanel();
        this.labelUnderline = new System.Windows.Forms.Label();
        this.comboBoxUnderline = new System.Windows.Forms.ComboBox();
        this.labelColor = new System.Windows.Forms.Label();
        this.colorPickerColor = new ColorSelector();
        this.checkBoxStrikethrough = new System.Windows.Forms.CheckBox();
        this.tableLayoutPanelMain.SuspendLayout();
        this.tableLayoutPanelEffects.SuspendLayout();
        this.SuspendLayout();
        // 
        // tableLayoutPanelMain
        // 
        this.tableLayoutPanelMain.ColumnCount = 3;
        this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 30F));
        this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
        this.tableLayoutPanelMain.Controls.Add(this.labelFontName, 0, 0);
        this.tableLayoutPanelMain.Controls.Add(this.labelFontStyle, 1, 0);
        this.tableLayoutPanelMain.Controls.Add(this.labelFontSize, 2, 0);
        this.tableLayoutPanelMain.Controls.Add(this.listBoxFontName, 0, 1);
        this.tableLayoutPanelMain.Controls.Add(this.listBoxFontStyle, 1, 1);
        this.tableLayoutPanelMain.Controls.Add(this.listBoxFontSize, 2, 1);
        this.tableLayoutPanelMain.Controls.Add(this.lineLabelEffects, 0, 2);
        this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelEffects, 0, 3);
        this.tableLayoutPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tableLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
        this.tableLayoutPanelMain.Margin = new System.Windows.Forms.Padding(0);
        this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
        this.tableLayoutPanelMain.Padding = new System.Windows.Forms.Padding(8, 5, 8, 8);
        this.tableLayoutPanelMain.RowCount = 5;
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 140F));
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tableLayoutPanelMain.Size = new System.Drawing.Size(480, 480);
        this.tableLayoutPanelMain.TabIndex = 0;
        // 
        // labelFontName
        // 
        this.labelFontName.AutoSize = true;
        this.labelFontName.Name = "labelFontName";
        this.labelFontName.TabIndex = 0;
        this.labelFontName.Text = "&Font:";
        // 
        // labelFontStyle
        // 
        this.labelFontStyle.AutoSize = true;
        this.labelFontStyle.Name = "labelFontStyle";
        this.labelFontStyle.TabIndex = 2;
        this.labelFontStyle.Text = "F&ont style:";
        // 
        // labelFontSize
        // 
        this.labelFontSize.AutoSize = true;
        this.labelFontSize.Name = "labelFontSize";
        this.labelFontSize.TabIndex = 4;
        this.labelFontSize.Text = "&Size:";
        // 
        // listBoxFontName
        // 
        this.listBoxFontName.Dock = System.Windows.Forms.DockStyle.Fill;
        this.listBoxFontName.IntegralHeight = false;
        this.listBoxFontName.Name = "listBoxFontName";
        this.listBoxFontName.TabIndex = 1;
        // 
        // listBoxFontStyle
        // 
        this.listBoxFontStyle.Dock = System.Windows.Forms.DockStyle.Fill;
        this.listBoxFontStyle.IntegralHeight = false;
        this.listBoxFontStyle.Name = "listBoxFontStyle";
        this.listBoxFontStyle.TabIndex = 3;
        // 
        // listBoxFontSize
        // 
        this.listBoxFontSize.Dock = System.Windows.Forms.DockStyle.Fill;
        this.listBoxFontSize.IntegralHeight = false;
        this.listBoxFontSize.Name = "listBoxFontSize";
        this.listBoxFontSize.TabIndex = 5;
        // 
        // lineLabelEffects
        // 
        this.tableLayoutPanelMain.SetColumnSpan(this.lineLabelEffects, 3);
        this.lineLabelEffects.Dock = System.Windows.Forms.DockStyle.Fill;
        this.lineLabelEffects.Name = "lineLabelEffects";
        this.lineLabelEffects.Size = new System.Drawing.Size(464, 20);
        this.lineLabelEffects.TabIndex = 6;
        this.lineLabelEffects.Text = "Effects";
        // 
        // tableLayoutPanelEffects
        // 
        this.tableLayoutPanelEffects.AutoSize = true;
        this.tableLayoutPanelEffects.ColumnCount = 2;
        this.tableLayoutPanelEffects.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelEffects.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tableLayoutPanelMain.SetColumnSpan(this.tableLayoutPanelEffects, 3);
        this.tableLayoutPanelEffects.Controls.Add(this.labelUnderline, 0, 0);
        this.tableLayoutPanelEffects.Controls.Add(this.comboBoxUnderline, 1, 0);
        this.tableLayoutPanelEffects.Controls.Add(this.labelColor, 0, 1);
        this.tableLayoutPanelEffects.Controls.Add(this.colorPickerColor, 1, 1);
        this.tableLayoutPanelEffects.Controls.Add(this.checkBoxStrikethrough, 0, 2);
        this.tableLayoutPanelEffects.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tableLayoutPanelEffects.Name = "tableLayoutPanelEffects";
        this.tableLayoutPanelEffects.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
        this.tableLayoutPanelEffects.RowCount = 3;
        this.tableLayoutPanelEffects.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelEffects.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelEffects.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelEffects.TabIndex = 7;
        // 
        // labelUnderline
        // 
        this.labelUnderline.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.labelUnderline.AutoSize = true;
        this.labelUnderline.Name = "labelUnderline";
        this.labelUnderline.TabIndex = 0;
        this.labelUnderline.Text = "&Underline:";
        // 
        // comboBoxUnderline
        // 
        this.comboBoxUnderline.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.comboBoxUnderline.Name = "comboBoxUnderline";
        this.comboBoxUnderline.Size = new System.Drawing.Size(150, 21);
        this.comboBoxUnderline.TabIndex = 1;
        // 
        // labelColor
        // 
        this.labelColor.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.labelColor.AutoSize = true;
        this.labelColor.Name = "labelColor";
        this.labelColor.TabIndex = 2;
        this.labelColor.Text = "&Color:";
        // 
        // colorPickerColor
        // 
        this.colorPickerColor.Name = "colorPickerColor";
        this.colorPickerColor.Size = new System.Drawing.Size(150, 21);
        this.colorPickerColor.TabIndex = 3;
        // 
        // checkBoxStrikethrough
        // 
        this.checkBoxStrikethrough.AutoSize = true;
        this.tableLayoutPanelEffects.SetColumnSpan(this.checkBoxStrikethrough, 2);
        this.checkBoxStrikethrough.Name = "checkBoxStrikethrough";
        this.checkBoxStrikethrough.TabIndex = 4;
        this.checkBoxStrikethrough.Text = "Stri&kethrough";
        this.checkBoxStrikethrough.ThreeState = true;
        // 
        // FontOptionsPanel
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.tableLayoutPanelMain);
        this.Name = "FontOptionsPanel";
        this.Size = new System.Drawing.Size(480, 480);
        this.tableLayoutPanelMain.ResumeLayout(false);
        this.tableLayoutPanelMain.PerformLayout();
        this.tableLayoutPanelEffects.ResumeLayout(false);
        this.tableLayoutPanelEffects.PerformLayout();
        this.ResumeLayout(false);
    }
}
