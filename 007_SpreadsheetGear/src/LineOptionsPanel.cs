/*
 * Edits the line format of the selected target. Three radio buttons set the line type, and for a
 * solid line there are color, dash style, transparency and weight controls. LoadSelection stores
 * the target and calls Commit. ApplyChangesCore reads the target's line format into the controls,
 * and ApplyValue builds a command from the controls and runs it. The ScaleMode values pair with
 * the radios: Value0 with Automatic, Value1 with None, Value2 with Solid, and Value3 with no radio
 * checked.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

internal class LineOptionsPanel : OptionsPanelBase
{
    private LineFormatting.LineTarget target;
    private InputValidator weightValidator;
    /// <summary>
    /// Weight read by the last GetLineFormat call; ApplyValue writes it back when the Solid radio
    /// itself is chosen.
    /// </summary>
    private double defaultWeight;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanelMain;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanelLineType;
    private System.Windows.Forms.RadioButton radioButtonLineNoLine;
    private System.Windows.Forms.RadioButton radioButtonLineSolid;
    private System.Windows.Forms.RadioButton radioButtonLineAuto;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanelSolid;
    private System.Windows.Forms.TrackBar trackBarSolidTransparency;
    private System.Windows.Forms.Label labelSolidTransparency;
    private System.Windows.Forms.Label labelSolidColor;
    private LineLabel lineLabelSolidOptions;
    private ColorSelector colorPickerSolid;
    private System.Windows.Forms.Label labelSolidWeight;
    private System.Windows.Forms.NumericUpDown numericUpDownSolidWeight;
    private DashStyleEditor dashStylePicker;
    private System.Windows.Forms.Label labelDashStyle;
    
    public LineOptionsPanel() : this(null)
    {
    }
    
    internal LineOptionsPanel(PanelContext A_0) : base(A_0)
    {
        this.InitializeComponent();
        colorPickerSolid.SetShowAutomatic(false);
        colorPickerSolid.SetShowNone(false);
        // In this class the weight is read and written only through weightValidator, never through
        // the numeric box directly.
        weightValidator = this.CreateSliderBinding(numericUpDownSolidWeight, ValidationRules.Weight, 0d, 0d);
    }
    
    internal override void RefreshEnabled()
    {
        // target is set only by LoadSelection, so this must run after it.
        this.Enabled = target.CanApply();
    }
    
    internal void LoadSelection(LineFormatting.LineTarget A_0)
    {
        target = A_0;
        // The Automatic choice is offered only when the target reports UsesChart.
        radioButtonLineAuto.Visible = A_0.UsesChart();
        base.Commit();
    }
    
    internal override void ApplyChangesCore()
    {
        ScaleMode mode = ScaleMode.Value3;
        bool enabled;
        // mode stays Value3 when there is no line format or its state is not known, which leaves
        // all three radios unchecked and disabled below.
        if (target.HasLineFormat())
        {
            SpreadsheetGear.Shapes.ILineFormat lineFormat;
            bool isAutomatic, isKnown;
            target.GetLineFormat(out lineFormat, out defaultWeight, out isAutomatic, out isKnown);
            if (isKnown)
            {
                // Automatic is tested before Visible, so an automatic line loads as Automatic
                // whatever its visibility; only a visible, non-automatic line loads the solid
                // controls.
                if (isAutomatic)
                {
                    mode = ScaleMode.Value0;
                }
                else if (lineFormat.Visible)
                {
                    mode = ScaleMode.Value2;
                    SpreadsheetGear.Shapes.IColorFormat colorFormat = lineFormat.ForeColor;
                    ThemeColor2 color = ((IShapeColorFormat)colorFormat).ForeColor;
                    bool colorDefined = colorFormat.SchemeColorDefined;
                    SpreadsheetGear.Shapes.LineDashStyle dashStyle = lineFormat.DashStyle;
                    // Dash style has no defined flag here, so it is always loaded as a set value.
                    bool dashStyleDefined = true;
                    double transparency = lineFormat.Transparency;
                    bool transparencyDefined = lineFormat.TransparencyDefined;
                    double weight = lineFormat.Weight;
                    bool weightDefined = lineFormat.WeightDefined;
                    this.LoadColor(this.colorPickerSolid, color, colorDefined);
                    this.LoadDashStyle(this.dashStylePicker, dashStyle, dashStyleDefined);
                    this.LoadTransparency(this.trackBarSolidTransparency, transparency, transparencyDefined);
                    this.LoadWeight(weightValidator, weight, weightDefined);
                    // Validate runs right after the text is set, including the empty text used for
                    // an undefined weight.
                    weightValidator.Validate();
                }
                else
                {
                    mode = ScaleMode.Value1;
                }
            }
        }
        // Value3 disables every radio; otherwise all are enabled and only the one matching mode is
        // checked.
        enabled = !(mode == ScaleMode.Value3);
        SpreadsheetUiHelpers.ApplyRadioState(this.radioButtonLineNoLine, mode == ScaleMode.Value1, enabled);
        SpreadsheetUiHelpers.ApplyRadioState(this.radioButtonLineSolid, mode == ScaleMode.Value2, enabled);
        SpreadsheetUiHelpers.ApplyRadioState(this.radioButtonLineAuto, mode == ScaleMode.Value0, enabled);
        // These run after the radios are set because UpdateVisibility reads GetLineMode and
        // UpdateDashStyleColor reads the color picker just loaded.
        this.UpdateVisibility();
        this.UpdateDashStyleColor();
    }
    
    internal override void ApplyValue(object A_0)
    {
        if (target.HasLineFormat())
        {
            SpreadsheetGear.Commands.Command command;
            LineFormatting.LineFormat lineFormat;
            target.CreateCommand(out command, out lineFormat);
            // The mode comes from the radios, not from the sender, so a picker change while Solid
            // is checked goes through the Value2 case.
            ScaleMode mode = this.GetLineMode();
            switch (mode)
            {
                case ScaleMode.Value0:
                    lineFormat.Reset();
                    break;
                case ScaleMode.Value1:
                    lineFormat.HideLine();
                    break;
                case ScaleMode.Value2:
                    // flags marks which values the sending control changed: Value1 for color,
                    // Value2 for dash style, Value4 for transparency and Value8 for weight.
                    ReportFlags flags = ReportFlags.Value0;
                    ThemeColor2 color = this.colorPickerSolid.GetColor();
                    SpreadsheetGear.Shapes.LineDashStyle dashStyle = this.dashStylePicker.GetDashStyle();
                    // The track bar runs from 0 to 100, so a value of 35 becomes 0.35.
                    double transparency = this.trackBarSolidTransparency.Value / 100d;
                    double weight = weightValidator.GetValue();
                    // Choosing Solid itself starts from transparency 0 and the stored default
                    // weight and marks both. It marks color and dash style only when their pickers
                    // hold a selection.
                    if (A_0 == (object)this.radioButtonLineSolid)
                    {
                        transparency = 0d;
                        weight = defaultWeight;
                        flags |= ReportFlags.Value4 | ReportFlags.Value8;
                        if (this.colorPickerSolid.PickerHasSelection)
                        {
                            flags |= ReportFlags.Value1;
                        }
                        if (this.dashStylePicker.PickerHasSelection)
                        {
                            flags |= ReportFlags.Value2;
                        }
                    }
                    else if (A_0 == (object)this.colorPickerSolid)
                    {
                        flags |= ReportFlags.Value1;
                    }
                    else if (A_0 == (object)this.dashStylePicker)
                    {
                        flags |= ReportFlags.Value2;
                    }
                    else if (A_0 == (object)this.trackBarSolidTransparency)
                    {
                        flags |= ReportFlags.Value4;
                    }
                    else if (A_0 == (object)this.numericUpDownSolidWeight)
                    {
                        flags |= ReportFlags.Value8;
                    }
                    lineFormat.SetFormat(flags, color, dashStyle, transparency, weight);
                    break;
            }
            // When ExecuteCommand returns false, Commit is called, the same base call
            // LoadSelection makes after storing the target.
            if (!this.ExecuteCommand(command))
            {
                Commit();
            }
        }
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    internal override string GetTitle()
    {
        return "Select line options";
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    private ScaleMode GetLineMode()
    {
        if (this.radioButtonLineNoLine.Checked)
        {
            return ScaleMode.Value1;
        }
        if (this.radioButtonLineSolid.Checked)
        {
            return ScaleMode.Value2;
        }
        if (this.radioButtonLineAuto.Checked)
        {
            return ScaleMode.Value0;
        }
        return ScaleMode.Value3;
    }
    
    private void UpdateVisibility()
    {
        // Layout is suspended around the change so the main table lays out once after the solid
        // table is shown or hidden.
        this.tableLayoutPanelMain.SuspendLayout();
        this.tableLayoutPanelSolid.Visible = this.GetLineMode() == ScaleMode.Value2;
        this.tableLayoutPanelMain.ResumeLayout();
    }
    
    private void LoadColor(ColorSelector A_0, ThemeColor2 A_1, bool A_2)
    {
        ColorPaletteList picker = A_0.GetList();
        picker.SetColorMode((EvaluationContext)this.GetValidator().GetWorkbook(), true);
        if (A_2)
        {
            picker.SetColorValue(A_1);
        }
        else
        {
            picker.DeselectAll();
        }
    }
    
    private void LoadDashStyle(DashStyleEditor A_0, SpreadsheetGear.Shapes.LineDashStyle A_1, bool A_2)
    {
        if (A_2)
        {
            A_0.SetDashStyle(A_1);
        }
        else
        {
            A_0.RefreshPicker();
        }
    }
    
    private void LoadTransparency(System.Windows.Forms.TrackBar A_0, double A_1, bool A_2)
    {
        // A defined transparency of 0.35 becomes 35, and the cast truncates any fraction. An
        // undefined transparency shows the middle value, 50.
        if (A_2)
        {
            A_0.Value = (int)(A_1 * 100d);
        }
        else
        {
            A_0.Value = 50;
        }
    }
    
    private void LoadWeight(InputValidator A_0, double A_1, bool A_2)
    {
        if (A_2)
        {
            A_0.SetText(A_1.ToString());
        }
        else
        {
            // An undefined weight leaves the box empty rather than showing a number.
            A_0.SetText("");
        }
    }
    
    private void UpdateDashStyleColor()
    {
        EvaluationContext colorSource = (EvaluationContext)this.GetValidator().GetWorkbook();
        // Without a workbook the color is Empty, and an Empty color falls back to the window text
        // color.
        SpreadsheetGear.Drawing.Color color = (SpreadsheetGear.Drawing.Color)(colorSource == null ? SpreadsheetGear.Colors.Empty : this.colorPickerSolid.GetColorSpec().ToColor(colorSource, true));
        if (color.IsEmpty)
        {
            color = (SpreadsheetGear.Drawing.Color)System.Drawing.SystemColors.WindowText;
        }
        // Alpha is forced to 255 so the dash preview is drawn opaque even when the chosen color
        // has transparency.
        color = (SpreadsheetGear.Drawing.Color)System.Drawing.Color.FromArgb(255, (System.Drawing.Color)color);
        this.dashStylePicker.SetLineColor((System.Drawing.Color)color);
    }
    
    private void OnLineTypeCheckedChanged(object A_0, System.EventArgs A_1)
    {
        // CheckedChanged fires for the radio being cleared and for the one being checked. Only the
        // checked one is passed on, so each switch raises one HandleChange.
        if (((System.Windows.Forms.RadioButton)A_0).Checked)
        {
            base.HandleChange(A_0);
        }
    }
    
    private void OnPickerSelected(object A_0, System.EventArgs A_1)
    {
        base.HandleChange(A_0);
    }
    
    private void OnTransparencyChanged(object A_0, System.EventArgs A_1)
    {
        base.HandleChange(A_0);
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
    /// Puts the line-type radios in the left column of the main table and the solid options table
    /// in the right column. It hooks the radios, both pickers and the track bar to change handlers;
    /// the weight box is bound in the constructor.
    /// </summary>
    private void InitializeComponent()
    {
        this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
        this.tableLayoutPanelLineType = new System.Windows.Forms.TableLayoutPanel();
        this.radioButtonLineNoLine = new System.Windows.Forms.RadioButton();
        this.radioButtonLineSolid = new System.Windows.Forms.RadioButton();
        this.radioButtonLineAuto = new System.Windows.Forms.RadioButton();
        this.tableLayoutPanelSolid = new System.Windows.Forms.TableLayoutPanel();
        this.trackBarSolidTransparency = new System.Windows.Forms.TrackBar();
        this.labelSolidTransparency = new System.Windows.Forms.Label();
        this.labelSolidColor = new System.Windows.Forms.Label();
        this.lineLabelSolidOptions = new LineLabel();
        this.colorPickerSolid = new ColorSelector();
        this.labelSolidWeight = new System.Windows.Forms.Label();
        this.numericUpDownSolidWeight = new System.Windows.Forms.NumericUpDown();
        this.dashStylePicker = new DashStyleEditor();
        this.labelDashStyle = new System.Windows.Forms.Label();
        this.tableLayoutPanelMain.SuspendLayout();
        this.tableLayoutPanelLineType.SuspendLayout();
        this.tableLayoutPanelSolid.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)this.trackBarSolidTransparency).BeginInit();
        ((System.ComponentModel.ISupportInitialize)this.numericUpDownSolidWeight).BeginInit();
        this.SuspendLayout();
        
        // 
        // tableLayoutPanelMain
        // 
        this.tableLayoutPanelMain.ColumnCount = 3;
        this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 5f));
        this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelLineType, 0, 0);
        this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelSolid, 2, 0);
        this.tableLayoutPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tableLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
        this.tableLayoutPanelMain.Margin = new System.Windows.Forms.Padding(0);
        this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
        this.tableLayoutPanelMain.Padding = new System.Windows.Forms.Padding(8, 5, 8, 8);
        this.tableLayoutPanelMain.RowCount = 1;
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelMain.Size = new System.Drawing.Size(480, 480);
        this.tableLayoutPanelMain.TabIndex = 0;
        
        // 
        // tableLayoutPanelLineType
        // 
        this.tableLayoutPanelLineType.AutoSize = true;
        this.tableLayoutPanelLineType.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanelLineType.ColumnCount = 1;
        this.tableLayoutPanelLineType.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelLineType.Controls.Add(this.radioButtonLineNoLine, 0, 0);
        this.tableLayoutPanelLineType.Controls.Add(this.radioButtonLineSolid, 0, 1);
        this.tableLayoutPanelLineType.Controls.Add(this.radioButtonLineAuto, 0, 2);
        this.tableLayoutPanelLineType.Location = new System.Drawing.Point(11, 8);
        this.tableLayoutPanelLineType.Name = "tableLayoutPanelLineType";
        this.tableLayoutPanelLineType.RowCount = 3;
        this.tableLayoutPanelLineType.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelLineType.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelLineType.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelLineType.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20f));
        this.tableLayoutPanelLineType.Size = new System.Drawing.Size(78, 69);
        this.tableLayoutPanelLineType.TabIndex = 0;
        
        // 
        // radioButtonLineNoLine
        // 
        this.radioButtonLineNoLine.AutoSize = true;
        this.radioButtonLineNoLine.Location = new System.Drawing.Point(3, 3);
        this.radioButtonLineNoLine.Name = "radioButtonLineNoLine";
        this.radioButtonLineNoLine.Size = new System.Drawing.Size(51, 17);
        this.radioButtonLineNoLine.TabIndex = 0;
        this.radioButtonLineNoLine.TabStop = true;
        this.radioButtonLineNoLine.Text = "&None";
        this.radioButtonLineNoLine.UseVisualStyleBackColor = true;
        this.radioButtonLineNoLine.CheckedChanged += new System.EventHandler(this.OnLineTypeCheckedChanged);
        
        // 
        // radioButtonLineSolid
        // 
        this.radioButtonLineSolid.AutoSize = true;
        this.radioButtonLineSolid.Location = new System.Drawing.Point(3, 26);
        this.radioButtonLineSolid.Name = "radioButtonLineSolid";
        this.radioButtonLineSolid.Size = new System.Drawing.Size(48, 17);
        this.radioButtonLineSolid.TabIndex = 1;
        this.radioButtonLineSolid.TabStop = true;
        this.radioButtonLineSolid.Text = "&Solid";
        this.radioButtonLineSolid.UseVisualStyleBackColor = true;
        this.radioButtonLineSolid.CheckedChanged += new System.EventHandler(this.OnLineTypeCheckedChanged);
        
        // 
        // radioButtonLineAuto
        // 
        this.radioButtonLineAuto.AutoSize = true;
        this.radioButtonLineAuto.Location = new System.Drawing.Point(3, 49);
        this.radioButtonLineAuto.Name = "radioButtonLineAuto";
        this.radioButtonLineAuto.Size = new System.Drawing.Size(72, 17);
        this.radioButtonLineAuto.TabIndex = 2;
        this.radioButtonLineAuto.TabStop = true;
        this.radioButtonLineAuto.Text = "A&utomatic";
        this.radioButtonLineAuto.UseVisualStyleBackColor = true;
        this.radioButtonLineAuto.CheckedChanged += new System.EventHandler(this.OnLineTypeCheckedChanged);
        
        // 
        // tableLayoutPanelSolid
        // 
        this.tableLayoutPanelSolid.AutoSize = true;
        this.tableLayoutPanelSolid.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanelSolid.ColumnCount = 4;
        this.tableLayoutPanelSolid.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelSolid.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8f));
        this.tableLayoutPanelSolid.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelSolid.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8f));
        this.tableLayoutPanelSolid.Controls.Add(this.trackBarSolidTransparency, 1, 4);
        this.tableLayoutPanelSolid.Controls.Add(this.labelSolidTransparency, 0, 4);
        this.tableLayoutPanelSolid.Controls.Add(this.labelSolidColor, 0, 2);
        this.tableLayoutPanelSolid.Controls.Add(this.lineLabelSolidOptions, 0, 0);
        this.tableLayoutPanelSolid.Controls.Add(this.colorPickerSolid, 2, 2);
        this.tableLayoutPanelSolid.Controls.Add(this.labelSolidWeight, 0, 7);
        this.tableLayoutPanelSolid.Controls.Add(this.numericUpDownSolidWeight, 2, 7);
        this.tableLayoutPanelSolid.Controls.Add(this.dashStylePicker, 2, 5);
        this.tableLayoutPanelSolid.Controls.Add(this.labelDashStyle, 0, 5);
        this.tableLayoutPanelSolid.Location = new System.Drawing.Point(100, 8);
        this.tableLayoutPanelSolid.Name = "tableLayoutPanelSolid";
        this.tableLayoutPanelSolid.RowCount = 8;
        this.tableLayoutPanelSolid.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelSolid.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5f));
        this.tableLayoutPanelSolid.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelSolid.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5f));
        this.tableLayoutPanelSolid.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelSolid.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelSolid.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5f));
        this.tableLayoutPanelSolid.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelSolid.Size = new System.Drawing.Size(260, 167);
        this.tableLayoutPanelSolid.TabIndex = 1;
        
        // 
        // trackBarSolidTransparency
        // 
        this.tableLayoutPanelSolid.SetColumnSpan(this.trackBarSolidTransparency, 3);
        this.trackBarSolidTransparency.Location = new System.Drawing.Point(81, 61);
        this.trackBarSolidTransparency.Maximum = 100;
        this.trackBarSolidTransparency.Name = "trackBarSolidTransparency";
        this.trackBarSolidTransparency.Size = new System.Drawing.Size(176, 45);
        this.trackBarSolidTransparency.TabIndex = 4;
        this.trackBarSolidTransparency.TickFrequency = 10;
        this.trackBarSolidTransparency.ValueChanged += new System.EventHandler(this.OnTransparencyChanged);
        
        // 
        // labelSolidTransparency
        // 
        this.labelSolidTransparency.AutoSize = true;
        this.labelSolidTransparency.Location = new System.Drawing.Point(3, 66);
        this.labelSolidTransparency.Margin = new System.Windows.Forms.Padding(3, 8, 0, 0);
        this.labelSolidTransparency.Name = "labelSolidTransparency";
        this.labelSolidTransparency.Size = new System.Drawing.Size(75, 13);
        this.labelSolidTransparency.TabIndex = 3;
        this.labelSolidTransparency.Text = "&Transparency:";
        
        // 
        // labelSolidColor
        // 
        this.labelSolidColor.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.labelSolidColor.AutoSize = true;
        this.labelSolidColor.Location = new System.Drawing.Point(3, 33);
        this.labelSolidColor.Name = "labelSolidColor";
        this.labelSolidColor.Size = new System.Drawing.Size(34, 13);
        this.labelSolidColor.TabIndex = 1;
        this.labelSolidColor.Text = "&Color:";
        
        // 
        // lineLabelSolidOptions
        // 
        this.tableLayoutPanelSolid.SetColumnSpan(this.lineLabelSolidOptions, 4);
        this.lineLabelSolidOptions.Dock = System.Windows.Forms.DockStyle.Top;
        this.lineLabelSolidOptions.Location = new System.Drawing.Point(3, 3);
        this.lineLabelSolidOptions.Name = "lineLabelSolidOptions";
        this.lineLabelSolidOptions.Size = new System.Drawing.Size(254, 15);
        this.lineLabelSolidOptions.TabIndex = 0;
        this.lineLabelSolidOptions.Text = "Line options";
        
        // 
        // colorPickerSolid
        // 
        this.colorPickerSolid.Dock = System.Windows.Forms.DockStyle.Fill;
        this.colorPickerSolid.Location = new System.Drawing.Point(89, 29);
        this.colorPickerSolid.Name = "colorPickerSolid";
        this.colorPickerSolid.Size = new System.Drawing.Size(160, 21);
        this.colorPickerSolid.TabIndex = 2;
        this.colorPickerSolid.Text = "colorPickerSolid";
        this.colorPickerSolid.Selected += new System.EventHandler(this.OnPickerSelected);
        
        // 
        // labelSolidWeight
        // 
        this.labelSolidWeight.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.labelSolidWeight.AutoSize = true;
        this.labelSolidWeight.Location = new System.Drawing.Point(3, 147);
        this.labelSolidWeight.Name = "labelSolidWeight";
        this.labelSolidWeight.Size = new System.Drawing.Size(44, 13);
        this.labelSolidWeight.TabIndex = 7;
        this.labelSolidWeight.Text = "&Weight:";
        
        // 
        // numericUpDownSolidWeight
        // 
        this.numericUpDownSolidWeight.DecimalPlaces = 2;
        this.numericUpDownSolidWeight.Increment = new decimal(new int[] {25, 0, 0, 131072});
        this.numericUpDownSolidWeight.Location = new System.Drawing.Point(89, 144);
        this.numericUpDownSolidWeight.Maximum = new decimal(new int[] {1584, 0, 0, 0});
        this.numericUpDownSolidWeight.Name = "numericUpDownSolidWeight";
        this.numericUpDownSolidWeight.Size = new System.Drawing.Size(72, 20);
        this.numericUpDownSolidWeight.TabIndex = 8;
        
        // 
        // dashStylePicker
        // 
        this.dashStylePicker.Location = new System.Drawing.Point(89, 112);
        this.dashStylePicker.Name = "dashStylePicker";
        this.dashStylePicker.Size = new System.Drawing.Size(135, 21);
        this.dashStylePicker.TabIndex = 6;
        this.dashStylePicker.Text = "dashStylePicker";
        this.dashStylePicker.Selected += new System.EventHandler(this.OnPickerSelected);
        
        // 
        // labelDashStyle
        // 
        this.labelDashStyle.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.labelDashStyle.AutoSize = true;
        this.labelDashStyle.Location = new System.Drawing.Point(3, 116);
        this.labelDashStyle.Name = "labelDashStyle";
        this.labelDashStyle.Size = new System.Drawing.Size(59, 13);
        this.labelDashStyle.TabIndex = 5;
        this.labelDashStyle.Text = "&Dash style:";
        
        // 
        // PanelLine
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.tableLayoutPanelMain);
        this.Name = "PanelLine";
        this.Size = new System.Drawing.Size(480, 480);
        this.tableLayoutPanelMain.ResumeLayout(false);
        this.tableLayoutPanelMain.PerformLayout();
        this.tableLayoutPanelLineType.ResumeLayout(false);
        this.tableLayoutPanelLineType.PerformLayout();
        this.tableLayoutPanelSolid.ResumeLayout(false);
        this.tableLayoutPanelSolid.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)this.trackBarSolidTransparency).EndInit();
        ((System.ComponentModel.ISupportInitialize)this.numericUpDownSolidWeight).EndInit();
        this.ResumeLayout(false);
    }
}
