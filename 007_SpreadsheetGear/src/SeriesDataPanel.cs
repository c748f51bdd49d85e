/*
 * Edits the name, X values, values and bubble sizes of one chart series through formula text
 * boxes. SetSeries stores the series and calls Commit. ApplyChangesCore loads each formula from
 * the series into its box, validates the four boxes, and rearranges the rows to suit the chart
 * type. Each text change is checked by IsValid, which runs a chart command with the typed text and
 * reports whether it succeeded. The chart is reached from the series through its chart group.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Commands;

internal class SeriesDataPanel : OptionsPanelBase
{
	/// <summary>
	/// Set only by SetSeries; every getter and the command built in IsValid read it.
	/// </summary>
	private ISeries series;

	private ControlBinding nameBinding;

	private ControlBinding xValuesBinding;

	private ControlBinding valuesBinding;

	private ControlBinding bubbleSizesBinding;

	/// <summary>
	/// Starts as None, which UpdateAxisLayout never computes, so the first call always lays out the
	/// rows.
	/// </summary>
	private AxisMode axisMode;

	private System.ComponentModel.IContainer components;

	private System.Windows.Forms.TableLayoutPanel tableLayoutPanelMain;

	private System.Windows.Forms.TableLayoutPanel tableLayoutPanelSeriesName;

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

	public SeriesDataPanel()
		: this(null)
	{
	}

	internal SeriesDataPanel(PanelContext context)
		: base(context)
	{
		InitializeComponent();
		// Each binding pairs a text box with its label, and validate-on-change makes edits go
		// through IsValid.
		nameBinding = CreatePairBinding(textBoxSeriesName, labelSeriesName, true);
		xValuesBinding = CreatePairBinding(textBoxSeriesXValues, labelSeriesXValues, true);
		valuesBinding = CreatePairBinding(textBoxSeriesYValues, labelSeriesYValues, true);
		bubbleSizesBinding = CreatePairBinding(textBoxSeriesBubbleSizes, labelSeriesBubbleSizes, true);
		nameBinding.SetValidateOnChange(true);
		xValuesBinding.SetValidateOnChange(true);
		valuesBinding.SetValidateOnChange(true);
		bubbleSizesBinding.SetValidateOnChange(true);
		axisMode = AxisMode.None;
	}

	internal override void RefreshEnabled()
	{
		Enabled = GetValidator().CanFormatCharts;
	}

	internal void SetSeries(ISeries value)
	{
		// Assigned before Commit so anything run by Commit reads the new series.
		series = value;
		Commit();
	}

	internal override void ApplyChangesCore()
	{
		textBoxSeriesName.Text = GetSeriesAdapter().GetNameFormula();
		textBoxSeriesXValues.Text = GetSeriesAdapter().GetXValuesFormula();
		textBoxSeriesYValues.Text = GetSeriesAdapter().GetValuesFormula();
		textBoxSeriesBubbleSizes.Text = GetSeriesAdapter().GetBubbleSizesFormula();
		// Validation follows loading so the check covers the formulas just read from the series.
		nameBinding.Validate();
		xValuesBinding.Validate();
		valuesBinding.Validate();
		bubbleSizesBinding.Validate();
		UpdateAxisLayout();
	}

	internal override void ApplyValue(object control)
	{
	}

	internal override bool IsValid(object control)
	{
		bool result = true;
		try
		{
			// A control that is not a TextBox makes textBox null, and the throw on its Text lands
			// in the catch below as false.
			TextBox textBox = control as TextBox;
			string text = textBox.Text;
			ChartCommand.SeriesDataCommand command = new ChartCommand.SeriesDataCommand(GetChart(), GetSeries());
			if (textBox == textBoxSeriesName)
			{
				command.SetSeriesName(text);
			}
			else if (control == textBoxSeriesXValues)
			{
				command.SetCategoryFormula(text);
			}
			else if (control == textBoxSeriesYValues)
			{
				command.SetValuesFormula(text);
			}
			else if (control == textBoxSeriesBubbleSizes)
			{
				command.SetXValuesFormula(text);
			}
			command.DisplayException = false;
			// A failed command or any exception counts as invalid, so the user's text is not
			// accepted.
			result = ExecuteCommand(command);
		}
		catch (Exception)
		{
			result = false;
		}
		return result;
	}

	internal override string GetTitle()
	{
		return "Select or enter series data options";
	}

	private IChart GetChart()
	{
		return GetErrorBarOptions().Chart;
	}

	private Series2 GetErrorBarOptions()
	{
		return GetSeriesAdapter().GetChartGroup();
	}

	private ISeries GetSeries()
	{
		return series;
	}

	private ChartSeriesView GetSeriesAdapter()
	{
		// Assumes every series handed to SetSeries is a ChartSeriesView; any other implementation
		// throws an InvalidCastException here.
		return (ChartSeriesView)GetSeries();
	}

	/// <summary>
	/// A scatter chart with bubbles gives Bubble, any other scatter gives Values, and anything else
	/// gives Category.
	/// </summary>
	private void UpdateAxisLayout()
	{
		Series2 options = GetErrorBarOptions();
		AxisMode mode;
		if (options.IsScatter())
		{
			if (options.IsBubble())
			{
				mode = AxisMode.Bubble;
			}
			else
			{
				mode = AxisMode.Values;
			}
		}
		else
		{
			mode = AxisMode.Category;
		}
		// Returns early when the mode is unchanged, which avoids moving controls on every refresh.
		if (axisMode == mode)
		{
			return;
		}
		tableLayoutPanelMain.SuspendLayout();
		bool hasXValues = false;
		bool showBubbleSizes = false;
		switch (mode)
		{
		case AxisMode.Values:
			hasXValues = true;
			break;
		case AxisMode.Bubble:
			hasXValues = true;
			showBubbleSizes = true;
			break;
		case AxisMode.Category:
			break;
		}
		int xValuesRow;
		int valuesRow;
		// For Category the rows swap: values move to row 1 and category labels to row 2. Example:
		// a bubble chart puts X values in row 1, Y values in row 2 and shows bubble sizes.
		if (hasXValues)
		{
			xValuesRow = 1;
			valuesRow = 2;
			labelSeriesXValues.Text = "&X values:";
			labelSeriesYValues.Text = "&Y values:";
		}
		else
		{
			xValuesRow = 2;
			valuesRow = 1;
			labelSeriesXValues.Text = "&Category axis labels";
			labelSeriesYValues.Text = "&Values";
		}
		// A control is removed and added again to move it to a new cell of the table.
		tableLayoutPanelMain.Controls.Remove(tableLayoutPanelSeriesXValues);
		tableLayoutPanelMain.Controls.Remove(tableLayoutPanelSeriesYValues);
		tableLayoutPanelMain.Controls.Add(tableLayoutPanelSeriesXValues, 0, xValuesRow);
		tableLayoutPanelMain.Controls.Add(tableLayoutPanelSeriesYValues, 0, valuesRow);
		// Tab index equals the row, so tabbing follows the visible order after a swap.
		tableLayoutPanelSeriesXValues.TabIndex = xValuesRow;
		tableLayoutPanelSeriesYValues.TabIndex = valuesRow;
		tableLayoutPanelSeriesBubbleSizes.Visible = showBubbleSizes;
		tableLayoutPanelMain.ResumeLayout();
		// Stored only after the layout is applied, so the next call can compare against what is
		// shown.
		axisMode = mode;
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		tableLayoutPanelMain = new TableLayoutPanel();
		tableLayoutPanelSeriesXValues = new TableLayoutPanel();
		textBoxSeriesXValues = new TextBox();
		labelSeriesXValues = new Label();
		tableLayoutPanelSeriesName = new TableLayoutPanel();
		lineLabelSeriesData = new LineLabel();
		textBoxSeriesName = new TextBox();
		labelSeriesName = new Label();
		tableLayoutPanelSeriesYValues = new TableLayoutPanel();
		textBoxSeriesYValues = new TextBox();
		labelSeriesYValues = new Label();
		tableLayoutPanelSeriesBubbleSizes = new TableLayoutPanel();
		textBoxSeriesBubbleSizes = new TextBox();
		labelSeriesBubbleSizes = new Label();
		tableLayoutPanelMain.SuspendLayout();
		tableLayoutPanelSeriesXValues.SuspendLayout();
		tableLayoutPanelSeriesName.SuspendLayout();
		tableLayoutPanelSeriesYValues.SuspendLayout();
		tableLayoutPanelSeriesBubbleSizes.SuspendLayout();
		SuspendLayout();
		tableLayoutPanelMain.ColumnCount = 1;
		tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
		tableLayoutPanelMain.Controls.Add(tableLayoutPanelSeriesBubbleSizes, 0, 3);
		tableLayoutPanelMain.Controls.Add(tableLayoutPanelSeriesYValues, 0, 2);
		tableLayoutPanelMain.Controls.Add(tableLayoutPanelSeriesXValues, 0, 1);
		tableLayoutPanelMain.Controls.Add(tableLayoutPanelSeriesName, 0, 0);
		tableLayoutPanelMain.Dock = DockStyle.Fill;
		tableLayoutPanelMain.Location = new Point(0, 0);
		tableLayoutPanelMain.Margin = new Padding(0);
		tableLayoutPanelMain.Name = "tableLayoutPanelMain";
		tableLayoutPanelMain.Padding = new Padding(8, 5, 8, 8);
		tableLayoutPanelMain.RowCount = 4;
		tableLayoutPanelMain.RowStyles.Add(new RowStyle());
		tableLayoutPanelMain.RowStyles.Add(new RowStyle());
		tableLayoutPanelMain.RowStyles.Add(new RowStyle());
		tableLayoutPanelMain.RowStyles.Add(new RowStyle());
		tableLayoutPanelMain.Size = new Size(480, 480);
		tableLayoutPanelMain.TabIndex = 0;
		tableLayoutPanelSeriesXValues.AutoSize = true;
		tableLayoutPanelSeriesXValues.ColumnCount = 1;
		tableLayoutPanelSeriesXValues.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
		tableLayoutPanelSeriesXValues.Controls.Add(textBoxSeriesXValues, 0, 1);
		tableLayoutPanelSeriesXValues.Controls.Add(labelSeriesXValues, 0, 0);
		tableLayoutPanelSeriesXValues.Dock = DockStyle.Fill;
		tableLayoutPanelSeriesXValues.Location = new Point(8, 83);
		tableLayoutPanelSeriesXValues.Margin = new Padding(0);
		tableLayoutPanelSeriesXValues.Name = "tableLayoutPanelSeriesXValues";
		tableLayoutPanelSeriesXValues.RowCount = 3;
		tableLayoutPanelSeriesXValues.RowStyles.Add(new RowStyle());
		tableLayoutPanelSeriesXValues.RowStyles.Add(new RowStyle());
		tableLayoutPanelSeriesXValues.RowStyles.Add(new RowStyle(SizeType.Absolute, 10f));
		tableLayoutPanelSeriesXValues.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
		tableLayoutPanelSeriesXValues.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
		tableLayoutPanelSeriesXValues.Size = new Size(464, 49);
		tableLayoutPanelSeriesXValues.TabIndex = 1;
		textBoxSeriesXValues.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		textBoxSeriesXValues.Location = new Point(3, 16);
		textBoxSeriesXValues.Name = "textBoxSeriesXValues";
		textBoxSeriesXValues.Size = new Size(458, 20);
		textBoxSeriesXValues.TabIndex = 1;
		labelSeriesXValues.AutoSize = true;
		labelSeriesXValues.Location = new Point(3, 0);
		labelSeriesXValues.Name = "labelSeriesXValues";
		labelSeriesXValues.Size = new Size(51, 13);
		labelSeriesXValues.TabIndex = 0;
		labelSeriesXValues.Text = "&X values:";
		tableLayoutPanelSeriesName.AutoSize = true;
		tableLayoutPanelSeriesName.ColumnCount = 1;
		tableLayoutPanelSeriesName.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
		tableLayoutPanelSeriesName.Controls.Add(lineLabelSeriesData, 0, 0);
		tableLayoutPanelSeriesName.Controls.Add(textBoxSeriesName, 0, 3);
		tableLayoutPanelSeriesName.Controls.Add(labelSeriesName, 0, 2);
		tableLayoutPanelSeriesName.Dock = DockStyle.Fill;
		tableLayoutPanelSeriesName.Location = new Point(8, 5);
		tableLayoutPanelSeriesName.Margin = new Padding(0);
		tableLayoutPanelSeriesName.Name = "tableLayoutPanelSeriesName";
		tableLayoutPanelSeriesName.RowCount = 5;
		tableLayoutPanelSeriesName.RowStyles.Add(new RowStyle());
		tableLayoutPanelSeriesName.RowStyles.Add(new RowStyle(SizeType.Absolute, 8f));
		tableLayoutPanelSeriesName.RowStyles.Add(new RowStyle());
		tableLayoutPanelSeriesName.RowStyles.Add(new RowStyle());
		tableLayoutPanelSeriesName.RowStyles.Add(new RowStyle(SizeType.Absolute, 10f));
		tableLayoutPanelSeriesName.Size = new Size(464, 78);
		tableLayoutPanelSeriesName.TabIndex = 0;
		lineLabelSeriesData.Dock = DockStyle.Top;
		lineLabelSeriesData.Location = new Point(3, 3);
		lineLabelSeriesData.Name = "lineLabelSeriesData";
		lineLabelSeriesData.Size = new Size(458, 15);
		lineLabelSeriesData.TabIndex = 0;
		lineLabelSeriesData.TabStop = false;
		lineLabelSeriesData.Text = "Series data";
		textBoxSeriesName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		textBoxSeriesName.Location = new Point(3, 45);
		textBoxSeriesName.Name = "textBoxSeriesName";
		textBoxSeriesName.Size = new Size(458, 20);
		textBoxSeriesName.TabIndex = 2;
		labelSeriesName.AutoSize = true;
		labelSeriesName.Location = new Point(3, 29);
		labelSeriesName.Name = "labelSeriesName";
		labelSeriesName.Size = new Size(38, 13);
		labelSeriesName.TabIndex = 1;
		labelSeriesName.Text = "&Name:";
		tableLayoutPanelSeriesYValues.AutoSize = true;
		tableLayoutPanelSeriesYValues.ColumnCount = 1;
		tableLayoutPanelSeriesYValues.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
		tableLayoutPanelSeriesYValues.Controls.Add(textBoxSeriesYValues, 0, 1);
		tableLayoutPanelSeriesYValues.Controls.Add(labelSeriesYValues, 0, 0);
		tableLayoutPanelSeriesYValues.Dock = DockStyle.Fill;
		tableLayoutPanelSeriesYValues.Location = new Point(8, 132);
		tableLayoutPanelSeriesYValues.Margin = new Padding(0);
		tableLayoutPanelSeriesYValues.Name = "tableLayoutPanelSeriesYValues";
		tableLayoutPanelSeriesYValues.RowCount = 3;
		tableLayoutPanelSeriesYValues.RowStyles.Add(new RowStyle());
		tableLayoutPanelSeriesYValues.RowStyles.Add(new RowStyle());
		tableLayoutPanelSeriesYValues.RowStyles.Add(new RowStyle(SizeType.Absolute, 10f));
		tableLayoutPanelSeriesYValues.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
		tableLayoutPanelSeriesYValues.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
		tableLayoutPanelSeriesYValues.Size = new Size(464, 49);
		tableLayoutPanelSeriesYValues.TabIndex = 2;
		textBoxSeriesYValues.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		textBoxSeriesYValues.Location = new Point(3, 16);
		textBoxSeriesYValues.Name = "textBoxSeriesYValues";
		textBoxSeriesYValues.Size = new Size(458, 20);
		textBoxSeriesYValues.TabIndex = 1;
		labelSeriesYValues.AutoSize = true;
		labelSeriesYValues.Location = new Point(3, 0);
		labelSeriesYValues.Name = "labelSeriesYValues";
		labelSeriesYValues.Size = new Size(51, 13);
		labelSeriesYValues.TabIndex = 0;
		labelSeriesYValues.Text = "&Y values:";
		tableLayoutPanelSeriesBubbleSizes.AutoSize = true;
		tableLayoutPanelSeriesBubbleSizes.ColumnCount = 1;
		tableLayoutPanelSeriesBubbleSizes.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
		tableLayoutPanelSeriesBubbleSizes.Controls.Add(textBoxSeriesBubbleSizes, 0, 1);
		tableLayoutPanelSeriesBubbleSizes.Controls.Add(labelSeriesBubbleSizes, 0, 0);
		tableLayoutPanelSeriesBubbleSizes.Dock = DockStyle.Fill;
		tableLayoutPanelSeriesBubbleSizes.Location = new Point(8, 181);
		tableLayoutPanelSeriesBubbleSizes.Margin = new Padding(0);
		tableLayoutPanelSeriesBubbleSizes.Name = "tableLayoutPanelSeriesBubbleSizes";
		tableLayoutPanelSeriesBubbleSizes.RowCount = 3;
		tableLayoutPanelSeriesBubbleSizes.RowStyles.Add(new RowStyle());
		tableLayoutPanelSeriesBubbleSizes.RowStyles.Add(new RowStyle());
		tableLayoutPanelSeriesBubbleSizes.RowStyles.Add(new RowStyle(SizeType.Absolute, 10f));
		tableLayoutPanelSeriesBubbleSizes.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
		tableLayoutPanelSeriesBubbleSizes.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
		tableLayoutPanelSeriesBubbleSizes.Size = new Size(464, 291);
		tableLayoutPanelSeriesBubbleSizes.TabIndex = 3;
		textBoxSeriesBubbleSizes.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		textBoxSeriesBubbleSizes.Location = new Point(3, 16);
		textBoxSeriesBubbleSizes.Name = "textBoxSeriesBubbleSizes";
		textBoxSeriesBubbleSizes.Size = new Size(458, 20);
		textBoxSeriesBubbleSizes.TabIndex = 1;
		labelSeriesBubbleSizes.AutoSize = true;
		labelSeriesBubbleSizes.Location = new Point(3, 0);
		labelSeriesBubbleSizes.Name = "labelSeriesBubbleSizes";
		labelSeriesBubbleSizes.Size = new Size(69, 13);
		labelSeriesBubbleSizes.TabIndex = 0;
		labelSeriesBubbleSizes.Text = "Bubble &sizes:";
		AutoScaleDimensions = new SizeF(6f, 13f);
		AutoScaleMode = AutoScaleMode.Font;
		Controls.Add(tableLayoutPanelMain);
		Name = "PanelChartSeriesData";
		Size = new Size(480, 480);
		tableLayoutPanelMain.ResumeLayout(false);
		tableLayoutPanelMain.PerformLayout();
		tableLayoutPanelSeriesXValues.ResumeLayout(false);
		tableLayoutPanelSeriesXValues.PerformLayout();
		tableLayoutPanelSeriesName.ResumeLayout(false);
		tableLayoutPanelSeriesName.PerformLayout();
		tableLayoutPanelSeriesYValues.ResumeLayout(false);
		tableLayoutPanelSeriesYValues.PerformLayout();
		tableLayoutPanelSeriesBubbleSizes.ResumeLayout(false);
		tableLayoutPanelSeriesBubbleSizes.PerformLayout();
		ResumeLayout(false);
	}
}
