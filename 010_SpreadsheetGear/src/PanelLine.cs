/*
 * A WinForms panel that edits the outline of the selected shapes through a ShapeOp.LineFormat.
 * RefreshContent reads the current format and shows it as one of three radio choices (none, solid,
 * automatic), plus colour, dash style, transparency and weight controls for a solid line.
 * ApplyValue receives the edited control, reads the chosen state back from the radios, and builds
 * and runs a command. SetShapeOp must be called before either method, because both read shapeOp_.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SpreadsheetGear.Shapes;
using SpreadsheetGear.Commands;

class PanelLine : CommandHostControl
{
  /// <summary>
  /// The line state the radios show; Mixed stands for no single state and leaves every radio
  /// unchecked.
  /// </summary>
  private
  enum
  Status_
  : int
  {
    Auto,
    NoLine,
    Solid,
    Mixed
  }

	public
	PanelLine()
  : this(null)
	{}

  internal
  PanelLine(
    PanelHost gpc)
    : base(gpc)
  {
    InitializeComponent();
  
    colorPickerSolid.SetShowNone(false);
    colorPickerSolid.SetAllowNone(false);

    // The weight NumericUpDown is wrapped in a binding, and both refresh and apply read and write
    // the weight through that binding.
    solidWeightHelper_ = CreateRangeBinding(numericUpDownSolidWeight, Bounds2.Number, 0d, 0d);
  }

  internal override void
  UpdateEnabledState()
  {
    Enabled = shapeOp_.UpdateEnableState();
  }

  internal
  void
  SetShapeOp(
    ShapeOp.LineFormat shapeOp)
  {
    shapeOp_ = shapeOp;
    // The Automatic choice is shown only when the operation reports IsMixed.
    radioButtonLineAuto.Visible = shapeOp.IsMixed();
    RunWithBusyGuard();
  }


  internal override void
  RefreshContent()
  {
    // Stays Mixed when no update is possible or the formats are undefined.
    Status_ status = Status_.Mixed;
    bool solidLine = false;
    if (shapeOp_.CanUpdate())
    {
      ILineFormat lineFormat;
      bool automaticLine;
      bool formatsDefined;
      // Also captures lineNoOutlineWeight_, which ApplyValue uses when the user switches to Solid.
      shapeOp_.GetFormats(
          out lineFormat
        , out lineNoOutlineWeight_
        , out automaticLine
        , out formatsDefined);
      if (formatsDefined)
      {
        if (automaticLine)
          status = Status_.Auto;
        else if (lineFormat.Visible)
        {
          status = Status_.Solid;
          IColorFormat cf = lineFormat.ForeColor;
          ColorFormula colorObj = ((ColorFormatImpl)cf).GetColorFormula();
          bool schemeColorDefined = cf.SchemeColorDefined;
          LineDashStyle lineDashStyle = lineFormat.DashStyle;
          // Dash style is always treated as defined, so the picker is always set to a concrete
          // style.
          bool lineDashStyleDefined = true;
          double transparency = lineFormat.Transparency;
          bool transparencyDefined = lineFormat.TransparencyDefined;
          double weight = lineFormat.Weight;
          bool weightDefined = lineFormat.WeightDefined;
          // Set the values
          UpdateColorPicker(colorPickerSolid, colorObj, schemeColorDefined);
          UpdateDashStylePicker(dashStylePicker, lineDashStyle, lineDashStyleDefined);
          UpdateTrackBar(trackBarSolidTransparency, transparency, transparencyDefined);
          UpdateNumericUpDown(solidWeightHelper_, weight, weightDefined);
          solidWeightHelper_.Apply();
        }
        else
          status = Status_.NoLine;
      }
    }
    // False only in the Mixed case; it is passed to all three radios alike.
    solidLine = status != Status_.Mixed;
    SpreadsheetUiHelpers.ApplyRadioState(radioButtonLineNoLine, status == Status_.NoLine, solidLine);
    SpreadsheetUiHelpers.ApplyRadioState(radioButtonLineSolid, status == Status_.Solid, solidLine);
    SpreadsheetUiHelpers.ApplyRadioState(radioButtonLineAuto, status == Status_.Auto, solidLine);
    // Must follow the radio updates, because it reads their Checked state through GetStatus.
    UpdateTableLayoutPanelVisibility();
    UpdateColorPickerBackground();
  }

  internal
  override
  void
  ApplyValue(object control)
  {
    if (shapeOp_.CanUpdate())
    {
      Command command;
      ShapeOp.ICommandUpdate commandUpdate;
      shapeOp_.GetUpdate(out command, out commandUpdate);
      // The target state comes from the radios, not from the shapes.
      Status_ status = GetStatus();
      switch (status)
      {
        case Status_.NoLine:
          commandUpdate.SetNoLine();
          break;
        case Status_.Auto:
          commandUpdate.SetAutomaticLine();
          break;
        case Status_.Solid:
        {
          // Flags name only the properties that change. If the control matches none of the
          // branches below, SetLine receives no flags.
          ShapeOp.LineFlags flags = 0;
          ColorFormula colorObj = colorPickerSolid.GetColor();
          LineDashStyle lineDashStyle = dashStylePicker.GetDashStyle();
          // The track bar runs from 0 to 100, so 35 becomes 0.35.
          double transparency = trackBarSolidTransparency.Value / 100d;
          double weight = solidWeightHelper_.GetValue();
          // Switching to Solid resets transparency to 0 and restores the saved weight. Colour and
          // dash style are sent only if their pickers hold a value.
          if (control == radioButtonLineSolid)
          {
            // If we were changed to line solid then reset some stuff.
            transparency = 0d;
            weight = lineNoOutlineWeight_;
            flags |= ShapeOp.LineFlags.SetTransparency | ShapeOp.LineFlags.SetWeight;
            if (colorPickerSolid.HasValue())
              flags |= ShapeOp.LineFlags.SetForeColor;
            if (dashStylePicker.HasValue())
              flags |= ShapeOp.LineFlags.SetDashStyle;
          }
          else if (control == colorPickerSolid)
            flags |= ShapeOp.LineFlags.SetForeColor;
          else if (control == dashStylePicker)
            flags |= ShapeOp.LineFlags.SetDashStyle;
          else if (control == trackBarSolidTransparency)
            flags |= ShapeOp.LineFlags.SetTransparency;
          else if (control == numericUpDownSolidWeight)
            flags |= ShapeOp.LineFlags.SetWeight;
          // Perform the update.
          commandUpdate.SetLine(flags, colorObj, lineDashStyle, transparency, weight);
        }
        break;
      }
      // When the command does not run, the guarded refresh is repeated, as SetShapeOp does, so the
      // controls match the shapes again.
      if (!ExecuteCommand(command))
        RunWithBusyGuard();
    }
  }

  internal override string
  GetStatusText()
  {
    return "Select line options";
  }

  #region Private
  /// <summary>
  /// The radios are checked in order and the first checked one wins; none checked gives Mixed.
  /// </summary>
  private Status_ GetStatus()
  {
    if (radioButtonLineNoLine.Checked)
      return Status_.NoLine;
    if (radioButtonLineSolid.Checked)
      return Status_.Solid;
    if (radioButtonLineAuto.Checked)
      return Status_.Auto;
    return Status_.Mixed;
  }

  private void UpdateTableLayoutPanelVisibility()
  {
    // Layout is suspended so the visibility change is laid out once.
    tableLayoutPanelMain.SuspendLayout();
    tableLayoutPanelSolid.Visible = GetStatus() == Status_.Solid;
    tableLayoutPanelMain.ResumeLayout();
  }

  private void UpdateColorPicker(ColorSelector colorPicker, ColorFormula colorObj, bool colorObjDefined)
  {
    ColorPaletteList paletteList = colorPicker.GetList();
    // The palette gets the active colour scheme before a value is set, so scheme colours resolve
    // against it.
    paletteList.SetColorMode(GetActiveValidator().GetColorScheme(), true);
    if (colorObjDefined)
      paletteList.SetColorValue(colorObj);
    else
      paletteList.SetEmpty();
  }

  private void UpdateDashStylePicker(DashStylePicker dashStylePicker, LineDashStyle dashStyle, bool dashStyleDefined)
  {
    if (dashStyleDefined)
      dashStylePicker.SetDashStyle(dashStyle);
    else
      dashStylePicker.RefreshPicker();
  }

  private void UpdateTrackBar(TrackBar trackBar, double value, bool valueDefined)
  {
    if (valueDefined)
      trackBar.Value = (int)(value * 100);
    else
      trackBar.Value = 50;
  }

  private void UpdateNumericUpDown(
    AngleBinding numericUpDown
  , double value
  , bool valueDefined
  )
  {
    if (valueDefined)
      numericUpDown.SetText(value.ToString());
    else
      numericUpDown.SetText("");
  }

  private void UpdateColorPickerBackground()
  {
    ColorScheme colorScheme = GetActiveValidator().GetColorScheme();

    // Without a colour scheme the colour is Empty, and the next step falls back to the window text
    // colour.
    SpreadsheetGear.Drawing.Color color = colorScheme == null ? SpreadsheetGear.Colors.Empty : colorPickerSolid.GetColorSpec().ToColor(colorScheme, true);

    if (color.IsEmpty)
      color = System.Drawing.SystemColors.WindowText;
    // Forces full opacity so a transparent line colour still draws visibly in the dash preview.
    color = System.Drawing.Color.FromArgb(255, color);
    dashStylePicker.SetLineColor(color);
  }

  void radioButtonLineStatus_CheckedChanged(object sender, EventArgs e)
  {
    // CheckedChanged fires for both the button being cleared and the one being set. Acting only on
    // the checked one applies each switch once.
    if (((RadioButton)sender).Checked)
      RunOperation(sender);
  }

  /// <summary>
  /// Shared by the colour picker and the dash style picker; ApplyValue tells them apart by sender.
  /// </summary>
  void colorPicker_Changed(object sender, EventArgs e)
  {
    RunOperation(sender);
  }

  void trackBarSolidTransparency_ValueChanged(object sender, EventArgs e)
  {
    RunOperation(sender);
  }

  protected override void Dispose(bool disposing)
  {
    if (disposing && (components != null))
    {
      components.Dispose();
    }
    base.Dispose(disposing);
  }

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
    this.dashStylePicker = new DashStylePicker();
    this.labelDashStyle = new System.Windows.Forms.Label();
    this.tableLayoutPanelMain.SuspendLayout();
    this.tableLayoutPanelLineType.SuspendLayout();
    this.tableLayoutPanelSolid.SuspendLayout();
    ((System.ComponentModel.ISupportInitialize)(this.trackBarSolidTransparency)).BeginInit();
    ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSolidWeight)).BeginInit();
    this.SuspendLayout();
    // 
    // tableLayoutPanelMain
    // 
    this.tableLayoutPanelMain.ColumnCount = 3;
    this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
    this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 5F));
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
    this.tableLayoutPanelLineType.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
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
    this.radioButtonLineNoLine.CheckedChanged += new System.EventHandler(this.radioButtonLineStatus_CheckedChanged);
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
    this.radioButtonLineSolid.CheckedChanged += new System.EventHandler(this.radioButtonLineStatus_CheckedChanged);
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
    this.radioButtonLineAuto.CheckedChanged += new System.EventHandler(this.radioButtonLineStatus_CheckedChanged);
    // 
    // tableLayoutPanelSolid
    // 
    this.tableLayoutPanelSolid.AutoSize = true;
    this.tableLayoutPanelSolid.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
    this.tableLayoutPanelSolid.ColumnCount = 4;
    this.tableLayoutPanelSolid.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
    this.tableLayoutPanelSolid.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
    this.tableLayoutPanelSolid.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
    this.tableLayoutPanelSolid.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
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
    this.tableLayoutPanelSolid.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5F));
    this.tableLayoutPanelSolid.RowStyles.Add(new System.Windows.Forms.RowStyle());
    this.tableLayoutPanelSolid.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5F));
    this.tableLayoutPanelSolid.RowStyles.Add(new System.Windows.Forms.RowStyle());
    this.tableLayoutPanelSolid.RowStyles.Add(new System.Windows.Forms.RowStyle());
    this.tableLayoutPanelSolid.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5F));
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
    this.trackBarSolidTransparency.ValueChanged += new System.EventHandler(this.trackBarSolidTransparency_ValueChanged);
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
    this.colorPickerSolid.SelectionChanged += new System.EventHandler(this.colorPicker_Changed);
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
    this.numericUpDownSolidWeight.Increment = new decimal(new int[] {
    25,
    0,
    0,
    131072});
    this.numericUpDownSolidWeight.Location = new System.Drawing.Point(89, 144);
    this.numericUpDownSolidWeight.Maximum = new decimal(new int[] {
    1584,
    0,
    0,
    0});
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
    this.dashStylePicker.SelectionChanged += new System.EventHandler(this.colorPicker_Changed);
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
    this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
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
    ((System.ComponentModel.ISupportInitialize)(this.trackBarSolidTransparency)).EndInit();
    ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSolidWeight)).EndInit();
    this.ResumeLayout(false);
  }

  #endregion

  private ShapeOp.LineFormat shapeOp_;
  /// <summary>
  /// Binding over numericUpDownSolidWeight, created in the constructor.
  /// </summary>
  private AngleBinding solidWeightHelper_;

  /// Contains the weight of a shape with no line for restoring a solid line weight
  /// if we check the solid line option.
  private
  double
  lineNoOutlineWeight_;

  /// <summary>
  /// May remain null; Dispose checks it before use.
  /// </summary>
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
  private DashStylePicker dashStylePicker;
  private System.Windows.Forms.Label labelDashStyle;

}
