/*
 * A WinForms panel that shows and edits one chart series' name, X values, Y values and bubble
 * sizes, each in a text box paired with a label. SetSeries stores the series and then calls
 * RunWithBusyGuard. RefreshContent copies the series' current texts into the boxes and rearranges
 * the rows to suit the series' capabilities. Edits return through Validate, which runs a
 * SeriesDataCommand for the box that changed. The layoutMode field remembers the last arrangement,
 * so the rows are rebuilt only when that arrangement changes.
 */
using SpreadsheetGear.Charts;

internal class PanelChartSeriesData : CommandHostControl
{
  private ISeries series = null;
  private ControlBinding nameBinding = null;
  private ControlBinding xValuesBinding = null;
  private ControlBinding yValuesBinding = null;
  private ControlBinding bubbleSizesBinding = null;
  /// <summary>
  /// The constructor sets this to ᜀ, which is none of the three modes UpdateLayout computes, so the
  /// first refresh always rearranges the rows.
  /// </summary>
  private LayoutMode layoutMode;
  private System.ComponentModel.IContainer components = null;
  private System.Windows.Forms.TableLayoutPanel tableLayoutPanelMain = null;
  private System.Windows.Forms.TableLayoutPanel tableLayoutPanelSeriesName = null;
  private LineLabel lineLabelSeriesData;
  private System.Windows.Forms.TextBox textBoxSeriesName;
  private System.Windows.Forms.Label labelSeriesName;
  private System.Windows.Forms.TableLayoutPanel tableLayoutPanelSeriesXValues;
  private System.Windows.Forms.TextBox textBoxSeriesXValues;
  private System.Windows.Forms.Label labelSeriesXValues;
  private System.Windows.Forms.TableLayoutPanel tableLayoutPanelSeriesBubbleSizes;
  private System.Windows.Forms.TextBox textBoxSeriesBubbleSizes;
  private System.Windows.Forms.Label labelSeriesBubbleSizes;
  private System.Windows.Forms.TableLayoutPanel tableLayoutPanelSeriesYValues;
  private System.Windows.Forms.TextBox textBoxSeriesYValues;
  private System.Windows.Forms.Label labelSeriesYValues;

  public PanelChartSeriesData(): this((PanelHost) null)
  {
  }

  internal PanelChartSeriesData(PanelHost host): base(host)
  {
    this.InitializeComponent();
    // Each text box is bound together with its own label; RefreshContent refreshes all four
    // bindings after it rewrites the texts.
    nameBinding = CreatePairBinding(textBoxSeriesName, labelSeriesName, true);
    xValuesBinding = CreatePairBinding(textBoxSeriesXValues, labelSeriesXValues, true);
    yValuesBinding = CreatePairBinding(textBoxSeriesYValues, labelSeriesYValues, true);
    bubbleSizesBinding = CreatePairBinding(textBoxSeriesBubbleSizes, labelSeriesBubbleSizes, true);
    nameBinding.ᜃ(true);
    xValuesBinding.ᜃ(true);
    yValuesBinding.ᜃ(true);
    bubbleSizesBinding.ᜃ(true);
    layoutMode = LayoutMode.ᜀ;
  }

  override internal void UpdateEnabledState() =>
    this.Enabled = this.GetActiveValidator().ᜭ();

  internal void SetSeries(ISeries series)
  {
    this.series = series;
    this.RunWithBusyGuard();
  }

  override internal void RefreshContent()
  {
    this.textBoxSeriesName.Text = this.SeriesInternal.ᜎ();
    this.textBoxSeriesXValues.Text = this.SeriesInternal.ᜏ();
    this.textBoxSeriesYValues.Text = this.SeriesInternal.ᜐ();
    this.textBoxSeriesBubbleSizes.Text = this.SeriesInternal.ᜍ();
    nameBinding.ado();
    xValuesBinding.ado();
    yValuesBinding.ado();
    bubbleSizesBinding.ado();
    this.UpdateLayout();
  }

  /// <summary>
  /// This does nothing, because edits take effect through the command that Validate executes.
  /// </summary>
  override internal void ApplyValue(object value)
  {
  }

  /// <summary>
  /// Value is expected to be one of the four text boxes. Any exception, including the one thrown
  /// when value is not a TextBox and reading Text fails, makes this return false.
  /// </summary>
  override internal bool Validate(object value)
  {
    try
    {
      string str = (value as System.Windows.Forms.TextBox).Text;
      SeriesDataCommand command = new SeriesDataCommand(this.Chart, this.Series);
      if ((value as System.Windows.Forms.TextBox) == this.textBoxSeriesName)
        command.ᜀ(str);
      else if (value == this.textBoxSeriesXValues)
        command.ᜁ(str);
      else if (value == this.textBoxSeriesYValues)
        command.ᜂ(str);
      else if (value == this.textBoxSeriesBubbleSizes)
        command.ᜃ(str);
      // The command does not display its exceptions, and the ExecuteCommand result becomes the
      // validation result.
      command.DisplayException = false;
      return this.ExecuteCommand(command);
    }
    catch (System.Exception)
    {
      return false;
    }
  }

  override internal string GetStatusText() => "Select or enter series data options";

  /// <summary>
  /// These properties need SetSeries to have stored a series first. With a null series, the method
  /// call in Capabilities throws.
  /// </summary>
  private IChart Chart => this.Capabilities.Chart;

  private SeriesCapabilities Capabilities => this.SeriesInternal.ᜅ();

  private ISeries Series => this.series;

  private ISeriesInternal SeriesInternal => (ISeriesInternal) this.Series;

  private void UpdateLayout()
  {
    SeriesCapabilities capabilities = this.Capabilities;
    // If the first capability flag is false, the mode is ᜁ. If it is true and the second flag is
    // false, the mode is ᜂ. If both flags are true, the mode is ᜃ.
    LayoutMode mode = !capabilities.__n956e6de7a9f35b6174829277() ? LayoutMode.ᜁ : (!capabilities.__ne22aa5195d3e052c35b9387e() ? LayoutMode.ᜂ : LayoutMode.ᜃ);
    if (this.layoutMode == mode)
      return;
    this.tableLayoutPanelMain.SuspendLayout();
    bool hasXValues = false;
    bool hasBubbleSizes = false;
    switch (mode)
    {
      case LayoutMode.ᜂ:
      case LayoutMode.ᜃ:
        hasXValues = true;
        hasBubbleSizes = mode == LayoutMode.ᜃ;
        break;
    }
    int xValuesRow;
    int yValuesRow;
    // In X/Y modes the X block sits on row 1 above Y. Otherwise the rows swap, so Values (row 1)
    // come before Category axis labels (row 2).
    if (hasXValues)
    {
      xValuesRow = 1;
      yValuesRow = 2;
      this.labelSeriesXValues.Text = "&X values:";
      this.labelSeriesYValues.Text = "&Y values:";
    }
    else
    {
      xValuesRow = 2;
      yValuesRow = 1;
      this.labelSeriesXValues.Text = "&Category axis labels";
      this.labelSeriesYValues.Text = "&Values";
    }
    // Each block is removed and re-added to move it to its new cell. TabIndex is set to the row
    // number so the tab order follows the visible order.
    this.tableLayoutPanelMain.Controls.Remove(this.tableLayoutPanelSeriesXValues);
    this.tableLayoutPanelMain.Controls.Remove(this.tableLayoutPanelSeriesYValues);
    this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelSeriesXValues, 0, xValuesRow);
    this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelSeriesYValues, 0, yValuesRow);
    this.tableLayoutPanelSeriesXValues.TabIndex = xValuesRow;
    this.tableLayoutPanelSeriesYValues.TabIndex = yValuesRow;
    // The bubble-sizes block stays on row 3 and is only hidden or shown.
    this.tableLayoutPanelSeriesBubbleSizes.Visible = hasBubbleSizes;
    this.tableLayoutPanelMain.ResumeLayout();
    // The mode is stored only after the rebuild, so the next call with the same mode returns at
    // the early check.
    this.layoutMode = mode;
  }

  protected override void Dispose(bool disposing)
  {
    if (disposing && this.components != null)
      this.components.Dispose();
    base.Dispose(disposing);
  }

  /// <summary>
  /// The main table has four rows: the name block, X values, Y values and bubble sizes.
  /// UpdateLayout later swaps rows 1 and 2 when needed.
  /// </summary>
  private void InitializeComponent()
  {
    this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
    this.tableLayoutPanelSeriesXValues = new System.Windows.Forms.TableLayoutPanel();
    this.textBoxSeriesXValues = new System.Windows.Forms.TextBox();
    this.labelSeriesXValues = new System.Windows.Forms.Label();
    this.tableLayoutPanelSeriesName = new System.Windows.Forms.TableLayoutPanel();
    this.lineLabelSeriesData = new LineLabel();
    this.textBoxSeriesName = new System.Windows.Forms.TextBox();
    this.labelSeriesName = new System.Windows.Forms.Label();
    this.tableLayoutPanelSeriesYValues = new System.Windows.Forms.TableLayoutPanel();
    this.textBoxSeriesYValues = new System.Windows.Forms.TextBox();
    this.labelSeriesYValues = new System.Windows.Forms.Label();
    this.tableLayoutPanelSeriesBubbleSizes = new System.Windows.Forms.TableLayoutPanel();
    this.textBoxSeriesBubbleSizes = new System.Windows.Forms.TextBox();
    this.labelSeriesBubbleSizes = new System.Windows.Forms.Label();
    this.tableLayoutPanelMain.SuspendLayout();
    this.tableLayoutPanelSeriesXValues.SuspendLayout();
    this.tableLayoutPanelSeriesName.SuspendLayout();
    this.tableLayoutPanelSeriesYValues.SuspendLayout();
    this.tableLayoutPanelSeriesBubbleSizes.SuspendLayout();
    this.SuspendLayout();
    this.tableLayoutPanelMain.ColumnCount = 1;
    this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100f));
    this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelSeriesBubbleSizes, 0, 3);
    this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelSeriesYValues, 0, 2);
    this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelSeriesXValues, 0, 1);
    this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelSeriesName, 0, 0);
    this.tableLayoutPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
    this.tableLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
    this.tableLayoutPanelMain.Margin = new System.Windows.Forms.Padding(0);
    this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
    this.tableLayoutPanelMain.Padding = new System.Windows.Forms.Padding(8, 5, 8, 8);
    this.tableLayoutPanelMain.RowCount = 4;
    this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
    this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
    this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
    this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
    this.tableLayoutPanelMain.Size = new System.Drawing.Size(480, 480);
    this.tableLayoutPanelMain.TabIndex = 0;
    this.tableLayoutPanelSeriesXValues.AutoSize = true;
    this.tableLayoutPanelSeriesXValues.ColumnCount = 1;
    this.tableLayoutPanelSeriesXValues.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100f));
    this.tableLayoutPanelSeriesXValues.Controls.Add(this.textBoxSeriesXValues, 0, 1);
    this.tableLayoutPanelSeriesXValues.Controls.Add(this.labelSeriesXValues, 0, 0);
    this.tableLayoutPanelSeriesXValues.Dock = System.Windows.Forms.DockStyle.Fill;
    this.tableLayoutPanelSeriesXValues.Location = new System.Drawing.Point(8, 83);
    this.tableLayoutPanelSeriesXValues.Margin = new System.Windows.Forms.Padding(0);
    this.tableLayoutPanelSeriesXValues.Name = "tableLayoutPanelSeriesXValues";
    this.tableLayoutPanelSeriesXValues.RowCount = 3;
    this.tableLayoutPanelSeriesXValues.RowStyles.Add(new System.Windows.Forms.RowStyle());
    this.tableLayoutPanelSeriesXValues.RowStyles.Add(new System.Windows.Forms.RowStyle());
    this.tableLayoutPanelSeriesXValues.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10f));
    this.tableLayoutPanelSeriesXValues.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20f));
    this.tableLayoutPanelSeriesXValues.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20f));
    this.tableLayoutPanelSeriesXValues.Size = new System.Drawing.Size(464, 49);
    this.tableLayoutPanelSeriesXValues.TabIndex = 1;
    this.textBoxSeriesXValues.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
    this.textBoxSeriesXValues.Location = new System.Drawing.Point(3, 16);
    this.textBoxSeriesXValues.Name = "textBoxSeriesXValues";
    this.textBoxSeriesXValues.Size = new System.Drawing.Size(458, 20);
    this.textBoxSeriesXValues.TabIndex = 1;
    this.labelSeriesXValues.AutoSize = true;
    this.labelSeriesXValues.Location = new System.Drawing.Point(3, 0);
    this.labelSeriesXValues.Name = "labelSeriesXValues";
    this.labelSeriesXValues.Size = new System.Drawing.Size(51, 13);
    this.labelSeriesXValues.TabIndex = 0;
    this.labelSeriesXValues.Text = "&X values:";
    this.tableLayoutPanelSeriesName.AutoSize = true;
    this.tableLayoutPanelSeriesName.ColumnCount = 1;
    this.tableLayoutPanelSeriesName.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100f));
    this.tableLayoutPanelSeriesName.Controls.Add(this.lineLabelSeriesData, 0, 0);
    this.tableLayoutPanelSeriesName.Controls.Add(this.textBoxSeriesName, 0, 3);
    this.tableLayoutPanelSeriesName.Controls.Add(this.labelSeriesName, 0, 2);
    this.tableLayoutPanelSeriesName.Dock = System.Windows.Forms.DockStyle.Fill;
    this.tableLayoutPanelSeriesName.Location = new System.Drawing.Point(8, 5);
    this.tableLayoutPanelSeriesName.Margin = new System.Windows.Forms.Padding(0);
    this.tableLayoutPanelSeriesName.Name = "tableLayoutPanelSeriesName";
    this.tableLayoutPanelSeriesName.RowCount = 5;
    this.tableLayoutPanelSeriesName.RowStyles.Add(new System.Windows.Forms.RowStyle());
    this.tableLayoutPanelSeriesName.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8f));
    this.tableLayoutPanelSeriesName.RowStyles.Add(new System.Windows.Forms.RowStyle());
    this.tableLayoutPanelSeriesName.RowStyles.Add(new System.Windows.Forms.RowStyle());
    this.tableLayoutPanelSeriesName.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10f));
    this.tableLayoutPanelSeriesName.Size = new System.Drawing.Size(464, 78);
    this.tableLayoutPanelSeriesName.TabIndex = 0;
    this.lineLabelSeriesData.Dock = System.Windows.Forms.DockStyle.Top;
    this.lineLabelSeriesData.Location = new System.Drawing.Point(3, 3);
    this.lineLabelSeriesData.Name = "lineLabelSeriesData";
    this.lineLabelSeriesData.Size = new System.Drawing.Size(458, 15);
    this.lineLabelSeriesData.TabIndex = 0;
    this.lineLabelSeriesData.TabStop = false;
    this.lineLabelSeriesData.Text = "Series data";
    this.textBoxSeriesName.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
    this.textBoxSeriesName.Location = new System.Drawing.Point(3, 45);
    this.textBoxSeriesName.Name = "textBoxSeriesName";
    this.textBoxSeriesName.Size = new System.Drawing.Size(458, 20);
    this.textBoxSeriesName.TabIndex = 2;
    this.labelSeriesName.AutoSize = true;
    this.labelSeriesName.Location = new System.Drawing.Point(3, 29);
    this.labelSeriesName.Name = "labelSeriesName";
    this.labelSeriesName.Size = new System.Drawing.Size(38, 13);
    this.labelSeriesName.TabIndex = 1;
    this.labelSeriesName.Text = "&Name:";
    this.tableLayoutPanelSeriesYValues.AutoSize = true;
    this.tableLayoutPanelSeriesYValues.ColumnCount = 1;
    this.tableLayoutPanelSeriesYValues.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100f));
    this.tableLayoutPanelSeriesYValues.Controls.Add(this.textBoxSeriesYValues, 0, 1);
    this.tableLayoutPanelSeriesYValues.Controls.Add(this.labelSeriesYValues, 0, 0);
    this.tableLayoutPanelSeriesYValues.Dock = System.Windows.Forms.DockStyle.Fill;
    this.tableLayoutPanelSeriesYValues.Location = new System.Drawing.Point(8, 132);
    this.tableLayoutPanelSeriesYValues.Margin = new System.Windows.Forms.Padding(0);
    this.tableLayoutPanelSeriesYValues.Name = "tableLayoutPanelSeriesYValues";
    this.tableLayoutPanelSeriesYValues.RowCount = 3;
    this.tableLayoutPanelSeriesYValues.RowStyles.Add(new System.Windows.Forms.RowStyle());
    this.tableLayoutPanelSeriesYValues.RowStyles.Add(new System.Windows.Forms.RowStyle());
    this.tableLayoutPanelSeriesYValues.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10f));
    this.tableLayoutPanelSeriesYValues.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20f));
    this.tableLayoutPanelSeriesYValues.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20f));
    this.tableLayoutPanelSeriesYValues.Size = new System.Drawing.Size(464, 49);
    this.tableLayoutPanelSeriesYValues.TabIndex = 2;
    this.textBoxSeriesYValues.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
    this.textBoxSeriesYValues.Location = new System.Drawing.Point(3, 16);
    this.textBoxSeriesYValues.Name = "textBoxSeriesYValues";
    this.textBoxSeriesYValues.Size = new System.Drawing.Size(458, 20);
    this.textBoxSeriesYValues.TabIndex = 1;
    this.labelSeriesYValues.AutoSize = true;
    this.labelSeriesYValues.Location = new System.Drawing.Point(3, 0);
    this.labelSeriesYValues.Name = "labelSeriesYValues";
    this.labelSeriesYValues.Size = new System.Drawing.Size(51, 13);
    this.labelSeriesYValues.TabIndex = 0;
    this.labelSeriesYValues.Text = "&Y values:";
    this.tableLayoutPanelSeriesBubbleSizes.AutoSize = true;
    this.tableLayoutPanelSeriesBubbleSizes.ColumnCount = 1;
    this.tableLayoutPanelSeriesBubbleSizes.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100f));
    this.tableLayoutPanelSeriesBubbleSizes.Controls.Add(this.textBoxSeriesBubbleSizes, 0, 1);
    this.tableLayoutPanelSeriesBubbleSizes.Controls.Add(this.labelSeriesBubbleSizes, 0, 0);
    this.tableLayoutPanelSeriesBubbleSizes.Dock = System.Windows.Forms.DockStyle.Fill;
    this.tableLayoutPanelSeriesBubbleSizes.Location = new System.Drawing.Point(8, 181);
    this.tableLayoutPanelSeriesBubbleSizes.Margin = new System.Windows.Forms.Padding(0);
    this.tableLayoutPanelSeriesBubbleSizes.Name = "tableLayoutPanelSeriesBubbleSizes";
    this.tableLayoutPanelSeriesBubbleSizes.RowCount = 3;
    this.tableLayoutPanelSeriesBubbleSizes.RowStyles.Add(new System.Windows.Forms.RowStyle());
    this.tableLayoutPanelSeriesBubbleSizes.RowStyles.Add(new System.Windows.Forms.RowStyle());
    this.tableLayoutPanelSeriesBubbleSizes.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10f));
    this.tableLayoutPanelSeriesBubbleSizes.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20f));
    this.tableLayoutPanelSeriesBubbleSizes.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20f));
    this.tableLayoutPanelSeriesBubbleSizes.Size = new System.Drawing.Size(464, 291);
    this.tableLayoutPanelSeriesBubbleSizes.TabIndex = 3;
    this.textBoxSeriesBubbleSizes.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
    this.textBoxSeriesBubbleSizes.Location = new System.Drawing.Point(3, 16);
    this.textBoxSeriesBubbleSizes.Name = "textBoxSeriesBubbleSizes";
    this.textBoxSeriesBubbleSizes.Size = new System.Drawing.Size(458, 20);
    this.textBoxSeriesBubbleSizes.TabIndex = 1;
    this.labelSeriesBubbleSizes.AutoSize = true;
    this.labelSeriesBubbleSizes.Location = new System.Drawing.Point(3, 0);
    this.labelSeriesBubbleSizes.Name = "labelSeriesBubbleSizes";
    this.labelSeriesBubbleSizes.Size = new System.Drawing.Size(69, 13);
    this.labelSeriesBubbleSizes.TabIndex = 0;
    this.labelSeriesBubbleSizes.Text = "Bubble &sizes:";
    this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
    this.Controls.Add(this.tableLayoutPanelMain);
    this.Name = "PanelChartSeriesData";
    this.Size = new System.Drawing.Size(480, 480);
    this.tableLayoutPanelMain.ResumeLayout(false);
    this.tableLayoutPanelMain.PerformLayout();
    this.tableLayoutPanelSeriesXValues.ResumeLayout(false);
    this.tableLayoutPanelSeriesXValues.PerformLayout();
    this.tableLayoutPanelSeriesName.ResumeLayout(false);
    this.tableLayoutPanelSeriesName.PerformLayout();
    this.tableLayoutPanelSeriesYValues.ResumeLayout(false);
    this.tableLayoutPanelSeriesYValues.PerformLayout();
    this.tableLayoutPanelSeriesBubbleSizes.ResumeLayout(false);
    this.tableLayoutPanelSeriesBubbleSizes.PerformLayout();
    this.ResumeLayout(false);
  }
}
