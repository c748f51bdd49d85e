partial class ChartSheetOptionsPanel
{
  /// <summary>
  /// Required designer variable.
  /// </summary>
  System.ComponentModel.IContainer components = null;

  System.Windows.Forms.TableLayoutPanel tableLayoutPanelMain;
  System.Windows.Forms.TableLayoutPanel tableLayoutPanelProtection;
  System.Windows.Forms.TableLayoutPanel tableLayoutPanelTabColor;
  System.Windows.Forms.Label labelNotes;
  LineLabel lineLabelProtection;
  LineLabel lineLabelTabOptions;
  LineLabel lineLabelSeparator1;
  System.Windows.Forms.Label labelTabColor;
  ColorSelector colorPickerDropDownTabs;

  /// <summary>
  /// Clean up any resources being used.
  /// </summary>
  /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
  protected override void Dispose(bool disposing)
  {
    if (disposing && this.components != null)
    {
      this.components.Dispose();
    }
    base.Dispose(disposing);
  }

  #region Component Designer generated code

  /// <summary> 
  /// Required method for Designer support - do not modify 
  /// the contents of this method with the code editor.
  /// </summary>
  void InitializeComponent()
  {
    tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
    lineLabelProtection = new LineLabel();
    tableLayoutPanelProtection = new System.Windows.Forms.TableLayoutPanel();
    this.checkBoxHidden = new System.Windows.Forms.CheckBox();
    this.lineLabelSeparator1 = new LineLabel();
    this.lineLabelTabOptions = new LineLabel();
    this.labelTabColor = new System.Windows.Forms.Label();
    this.tableLayoutPanelTabColor = new System.Windows.Forms.TableLayoutPanel();
    this.colorPickerDropDownTabs = new ColorSelector();
    this.labelNotes = new System.Windows.Forms.Label();
    tableLayoutPanelMain.SuspendLayout();
    tableLayoutPanelProtection.SuspendLayout();
    tableLayoutPanelTabColor.SuspendLayout();
    this.SuspendLayout();
    // 
    // tableLayoutPanelMain
    // 
    this.tableLayoutPanelMain.ColumnCount = 1;
    this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
    this.tableLayoutPanelMain.Controls.Add(labelNotes, 0, 7);
    this.tableLayoutPanelMain.Controls.Add(lineLabelProtection, 0, 0);
    this.tableLayoutPanelMain.Controls.Add(tableLayoutPanelProtection, 0, 1);
    this.tableLayoutPanelMain.Controls.Add(this.lineLabelSeparator1, 0, 6);
    this.tableLayoutPanelMain.Controls.Add(this.lineLabelTabOptions, 0, 3);
    this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelTabColor, 0, 4);
    this.tableLayoutPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
    this.tableLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
    this.tableLayoutPanelMain.Margin = new System.Windows.Forms.Padding(0);
    this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
    this.tableLayoutPanelMain.Padding = new System.Windows.Forms.Padding(8, 5, 8, 8);
    this.tableLayoutPanelMain.RowCount = 8;
    this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
    this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
    this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
    this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
    this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
    this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 35F));
    this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
    this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
    this.tableLayoutPanelMain.Size = new System.Drawing.Size(480, 480);
    this.tableLayoutPanelMain.TabIndex = 0;
    // 
    // lineLabelProtection
    // 
    this.lineLabelProtection.Dock = System.Windows.Forms.DockStyle.Top;
    this.lineLabelProtection.Location = new System.Drawing.Point(11, 8);
    this.lineLabelProtection.Name = "lineLabelProtection";
    this.lineLabelProtection.Size = new System.Drawing.Size(458, 15);
    this.lineLabelProtection.TabIndex = 0;
    this.lineLabelProtection.TabStop = false;
    this.lineLabelProtection.Text = "Protection";
    // 
    // tableLayoutPanelProtection
    // 
    this.tableLayoutPanelProtection.AutoSize = true;
    this.tableLayoutPanelProtection.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
    this.tableLayoutPanelProtection.ColumnCount = 1;
    this.tableLayoutPanelProtection.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
    this.tableLayoutPanelProtection.Controls.Add(this.checkBoxHidden, 0, 0);
    this.tableLayoutPanelProtection.Location = new System.Drawing.Point(11, 29);
    this.tableLayoutPanelProtection.Name = "tableLayoutPanelProtection";
    this.tableLayoutPanelProtection.RowCount = 1;
    this.tableLayoutPanelProtection.RowStyles.Add(new System.Windows.Forms.RowStyle());
    this.tableLayoutPanelProtection.Size = new System.Drawing.Size(110, 23);
    this.tableLayoutPanelProtection.TabIndex = 1;
    // 
    // checkBoxHidden
    // 
    this.checkBoxHidden.AutoSize = true;
    this.checkBoxHidden.Location = new System.Drawing.Point(3, 3);
    this.checkBoxHidden.Name = "checkBoxHidden";
    this.checkBoxHidden.Size = new System.Drawing.Size(104, 17);
    this.checkBoxHidden.TabIndex = 0;
    this.checkBoxHidden.Text = "H&ide chart sheet";
    this.checkBoxHidden.UseVisualStyleBackColor = true;
    this.checkBoxHidden.CheckedChanged += new System.EventHandler(this.checkBoxHidden_CheckedChanged);
    // 
    // lineLabelSeparator1
    // 
    this.lineLabelSeparator1.Dock = System.Windows.Forms.DockStyle.Top;
    this.lineLabelSeparator1.Location = new System.Drawing.Point(11, 157);
    this.lineLabelSeparator1.Name = "lineLabelSeparator1";
    this.lineLabelSeparator1.Size = new System.Drawing.Size(458, 15);
    this.lineLabelSeparator1.TabIndex = 4;
    this.lineLabelSeparator1.TabStop = false;
    // 
    // lineLabelTabOptions
    // 
    this.lineLabelTabOptions.Dock = System.Windows.Forms.DockStyle.Top;
    this.lineLabelTabOptions.Location = new System.Drawing.Point(11, 68);
    this.lineLabelTabOptions.Name = "lineLabelTabOptions";
    this.lineLabelTabOptions.Size = new System.Drawing.Size(458, 15);
    this.lineLabelTabOptions.TabIndex = 2;
    this.lineLabelTabOptions.TabStop = false;
    this.lineLabelTabOptions.Text = "Tab options";
    // 
    // labelTabColor
    // 
    this.labelTabColor.Anchor = System.Windows.Forms.AnchorStyles.Left;
    this.labelTabColor.AutoSize = true;
    this.labelTabColor.Location = new System.Drawing.Point(3, 7);
    this.labelTabColor.Name = "labelTabColor";
    this.labelTabColor.Size = new System.Drawing.Size(55, 13);
    this.labelTabColor.TabIndex = 0;
    this.labelTabColor.Text = "T&ab color:";
    // 
    // tableLayoutPanelTabColor
    // 
    this.tableLayoutPanelTabColor.AutoSize = true;
    this.tableLayoutPanelTabColor.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
    this.tableLayoutPanelTabColor.ColumnCount = 2;
    this.tableLayoutPanelTabColor.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
    this.tableLayoutPanelTabColor.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
    this.tableLayoutPanelTabColor.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
    this.tableLayoutPanelTabColor.Controls.Add(this.labelTabColor, 0, 0);
    this.tableLayoutPanelTabColor.Controls.Add(this.colorPickerDropDownTabs, 1, 0);
    this.tableLayoutPanelTabColor.Location = new System.Drawing.Point(11, 89);
    this.tableLayoutPanelTabColor.Name = "tableLayoutPanelTabColor";
    this.tableLayoutPanelTabColor.RowCount = 1;
    this.tableLayoutPanelTabColor.RowStyles.Add(new System.Windows.Forms.RowStyle());
    this.tableLayoutPanelTabColor.Size = new System.Drawing.Size(222, 27);
    this.tableLayoutPanelTabColor.TabIndex = 3;
    // 
    // colorPickerDropDownTabs
    // 
    this.colorPickerDropDownTabs.Location = new System.Drawing.Point(64, 3);
    this.colorPickerDropDownTabs.Name = "colorPickerDropDownTabs";
    this.colorPickerDropDownTabs.Size = new System.Drawing.Size(155, 21);
    this.colorPickerDropDownTabs.TabIndex = 2;
    this.colorPickerDropDownTabs.Text = "themeColorPickerDropDown1";
    this.colorPickerDropDownTabs.Selected += new System.EventHandler(this.colorPickerDropDownTabs_ColorChanged);
    // 
    // labelNotes
    // 
    this.labelNotes.AutoSize = true;
    this.labelNotes.Location = new System.Drawing.Point(11, 178);
    this.labelNotes.Margin = new System.Windows.Forms.Padding(3);
    this.labelNotes.Name = "labelNotes";
    this.labelNotes.Size = new System.Drawing.Size(278, 39);
    this.labelNotes.TabIndex = 5;
    this.labelNotes.Text = "Rendering of chart sheets is not currently supported in\r\nthe WorkbookView control" +
".  These sheets are maintained\r\nin memory and in the file format.";
    // 
    // ChartSheetOptionsPanel
    // 
    this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
    this.Controls.Add(tableLayoutPanelMain);
    this.Name = "PanelChartSheet";
    this.Size = new System.Drawing.Size(480, 480);
    tableLayoutPanelMain.ResumeLayout(false);
    tableLayoutPanelMain.PerformLayout();
    tableLayoutPanelProtection.ResumeLayout(false);
    tableLayoutPanelProtection.PerformLayout();
    tableLayoutPanelTabColor.ResumeLayout(false);
    tableLayoutPanelTabColor.PerformLayout();
    this.ResumeLayout(false);

  }

  #endregion
}
