/*
 * Shows a fill color palette, a pattern color palette and a pattern picker, and hands all three to
 * a FillBinding that Bind points at an interior target.
 */
using System.Windows.Forms;

internal class PatternOptionsPanel : OptionsPanelBase
{
    private BindingBase.FillBinding interiorPanel;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanelMain;
    private System.Windows.Forms.Label labelColor;
    private System.Windows.Forms.Label labelPatternColor;
    private System.Windows.Forms.Label labelPattern;
    private PatternPicker patternPickerPattern;
    private ColorPaletteList colorPickerColor;
    private ColorPaletteList colorPickerPatternColor;
    
    public PatternOptionsPanel() : this(null)
    {
    }
    
    internal PatternOptionsPanel(PanelContext A_0) : base(A_0)
    {
        this.InitializeComponent();
        // InitializeComponent must run first, because the binding is given the controls it
        // creates.
        interiorPanel = new BindingBase.FillBinding(this.GetHost(), this, this.colorPickerColor, this.colorPickerPatternColor, this.patternPickerPattern);
    }
    
    internal void Bind(InteriorFormatting.InteriorTarget A_0)
    {
        interiorPanel.SetModel(A_0);
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    internal override string GetTitle()
    {
        return "Select color and pattern options";
    }
    
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
    
    /// <summary>
    /// Places the two palettes side by side in the top rows, with the pattern label and picker
    /// below the pattern color palette.
    /// </summary>
    private void InitializeComponent()
    {
        this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
        this.labelColor = new System.Windows.Forms.Label();
        this.labelPatternColor = new System.Windows.Forms.Label();
        this.labelPattern = new System.Windows.Forms.Label();
        this.patternPickerPattern = new PatternPicker();
        this.colorPickerColor = new ColorPaletteList();
        this.colorPickerPatternColor = new ColorPaletteList();
        this.tableLayoutPanelMain.SuspendLayout();
        this.SuspendLayout();
        
        // 
        // tableLayoutPanelMain
        // 
        this.tableLayoutPanelMain.AutoSize = true;
        this.tableLayoutPanelMain.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanelMain.ColumnCount = 3;
        this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10f));
        this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelMain.Controls.Add(this.labelColor, 0, 0);
        this.tableLayoutPanelMain.Controls.Add(this.labelPatternColor, 2, 0);
        this.tableLayoutPanelMain.Controls.Add(this.labelPattern, 2, 3);
        this.tableLayoutPanelMain.Controls.Add(this.patternPickerPattern, 2, 4);
        this.tableLayoutPanelMain.Controls.Add(this.colorPickerColor, 0, 1);
        this.tableLayoutPanelMain.Controls.Add(this.colorPickerPatternColor, 2, 1);
        this.tableLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
        this.tableLayoutPanelMain.Margin = new System.Windows.Forms.Padding(0);
        this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
        this.tableLayoutPanelMain.Padding = new System.Windows.Forms.Padding(8);
        this.tableLayoutPanelMain.RowCount = 5;
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5f));
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelMain.Size = new System.Drawing.Size(412, 326);
        this.tableLayoutPanelMain.TabIndex = 0;
        
        // 
        // labelColor
        // 
        this.labelColor.AutoSize = true;
        this.labelColor.Location = new System.Drawing.Point(11, 8);
        this.labelColor.Name = "labelColor";
        this.labelColor.Size = new System.Drawing.Size(34, 13);
        this.labelColor.TabIndex = 0;
        this.labelColor.Text = "&Color:";
        
        // 
        // labelPatternColor
        // 
        this.labelPatternColor.AutoSize = true;
        this.labelPatternColor.Location = new System.Drawing.Point(214, 8);
        this.labelPatternColor.Name = "labelPatternColor";
        this.labelPatternColor.Size = new System.Drawing.Size(71, 13);
        this.labelPatternColor.TabIndex = 2;
        this.labelPatternColor.Text = "Pattern C&olor:";
        
        // 
        // labelPattern
        // 
        this.labelPattern.AutoSize = true;
        this.labelPattern.Location = new System.Drawing.Point(214, 205);
        this.labelPattern.Name = "labelPattern";
        this.labelPattern.Size = new System.Drawing.Size(44, 13);
        this.labelPattern.TabIndex = 4;
        this.labelPattern.Text = "&Pattern:";
        
        // 
        // patternPickerPattern
        // 
        this.patternPickerPattern.Location = new System.Drawing.Point(214, 221);
        this.patternPickerPattern.Name = "patternPickerPattern";
        this.patternPickerPattern.Size = new System.Drawing.Size(184, 94);
        this.patternPickerPattern.TabIndex = 5;
        this.patternPickerPattern.Text = "patternPicker1";
        
        // 
        // colorPickerColor
        // 
        this.colorPickerColor.Location = new System.Drawing.Point(11, 24);
        this.colorPickerColor.Name = "colorPickerColor";
        this.colorPickerColor.Size = new System.Drawing.Size(187, 173);
        this.colorPickerColor.TabIndex = 6;
        this.colorPickerColor.Text = "themeColorPicker1";
        
        // 
        // colorPickerPatternColor
        // 
        this.colorPickerPatternColor.Location = new System.Drawing.Point(214, 24);
        this.colorPickerPatternColor.Name = "colorPickerPatternColor";
        this.colorPickerPatternColor.Size = new System.Drawing.Size(187, 173);
        this.colorPickerPatternColor.TabIndex = 7;
        this.colorPickerPatternColor.Text = "themeColorPicker1";
        
        // 
        // PanelInterior
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.tableLayoutPanelMain);
        this.Name = "PanelInterior";
        this.Size = new System.Drawing.Size(480, 480);
        this.tableLayoutPanelMain.ResumeLayout(false);
        this.tableLayoutPanelMain.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
