/*
 * Edits a chart's legend through a WinForms options panel: whether it is shown, where it sits, and
 * whether it takes part in automatic chart layout. ApplyChangesCore copies the chart's current
 * legend state into the check boxes and radio buttons. User edits arrive through the two event
 * handlers and are passed to HandleChange in the base class. ApplyValue turns the sending control
 * into a legend command run through ExecuteCommand. Chart and Legend are reread from the validator
 * on every access.
 */
using SpreadsheetGear.Charts;
using SpreadsheetGear.Commands;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

class ChartLegendPanel : OptionsPanelBase
{
	System.ComponentModel.IContainer components;
	TableLayoutPanel tableLayoutPanelMain;
	LineLabel lineLabelPosition;
	TableLayoutPanel tableLayoutPanelPosition;
	RadioButton radioButtonLeft;
	RadioButton radioButtonRight;
	RadioButton radioButtonTop;
	RadioButton radioButtonBottom;
	RadioButton radioButtonTopRight;
	TableLayoutPanel tableLayoutPanelOptions;
	CheckBox checkBoxShowLegend;
	CheckBox checkBoxIncludeInLayout;

	public ChartLegendPanel() : this(null){}

	internal ChartLegendPanel(PanelContext context) : base( context )
	{
		this.InitializeComponent();
	}

	internal override void RefreshEnabled()
	{
		this.Enabled = this.GetValidator().HasChart;
		if (this.Enabled)
		{
			// Only the position and layout controls follow HasLegend; the Show legend box stays
			// enabled so the legend can be turned back on.
			bool enabled = this.Chart.HasLegend;
			this.lineLabelPosition.Enabled = enabled;
			this.radioButtonBottom.Enabled = enabled;
			this.radioButtonLeft.Enabled = enabled;
			this.radioButtonRight.Enabled = enabled;
			this.radioButtonTop.Enabled = enabled;
			this.radioButtonTopRight.Enabled = enabled;
			this.checkBoxIncludeInLayout.Enabled = enabled;
		}
	}

	internal override void ApplyChangesCore()
	{
		bool hasLegend = false;
		bool includeInLayout = false;
		// Custom stays when there is no chart or no legend, so none of the five radio buttons
		// matches and all end up unchecked.
		LegendPosition position = LegendPosition.Custom;
		if (this.HasChart)
		{
			hasLegend = this.Chart.HasLegend;
			if (hasLegend)
			{
				includeInLayout = this.Legend.IncludeInLayout;
				position = this.Legend.Position;
			}
		}

		this.checkBoxShowLegend.Checked = hasLegend;
		this.checkBoxIncludeInLayout.Checked = includeInLayout;
		this.radioButtonBottom.Checked = position == LegendPosition.Bottom;
		this.radioButtonLeft.Checked = position == LegendPosition.Left;
		this.radioButtonRight.Checked = position == LegendPosition.Right;
		this.radioButtonTop.Checked = position == LegendPosition.Top;
		this.radioButtonTopRight.Checked = position == LegendPosition.Corner;
	}

	internal override void ApplyValue(object sender)
	{
		// The Show legend box shares this branch because the position command carries visibility
		// and position together.
		if (sender == this.radioButtonBottom
			|| sender == this.radioButtonLeft
			|| sender == this.radioButtonRight
			|| sender == this.radioButtonTop
			|| sender == this.radioButtonTopRight
			|| sender == this.checkBoxShowLegend)
		{
			bool hasLegend = this.checkBoxShowLegend.Checked;
			LegendPosition position;
			// With no radio button checked, as after loading a Custom position, the fallback is
			// Right.
			if (this.radioButtonBottom.Checked)
				position = LegendPosition.Bottom;
			else if (this.radioButtonLeft.Checked)
				position = LegendPosition.Left;
			else if (this.radioButtonTop.Checked)
				position = LegendPosition.Top;
			else if (this.radioButtonTopRight.Checked)
				position = LegendPosition.Corner;
			else
				position = LegendPosition.Right;
			ChartCommand.LegendPositionCommand command = new ChartCommand.LegendPositionCommand( this.Chart, position, hasLegend );
			this.ExecuteCommand( command );
		}
		else if (sender == this.checkBoxIncludeInLayout)
		{
			bool include = this.checkBoxIncludeInLayout.Checked;
			ChartCommand.LegendLayoutCommand command = new ChartCommand.LegendLayoutCommand( this.Chart, include );
			this.ExecuteCommand( command );
		}
	}

	internal override string GetTitle()
	{
		return "Select legend options";
	}

	bool HasChart
	{
		get { return this.GetValidator().HasChart; }
	}

	SpreadsheetGear.Charts.IChart Chart
	{
		get { return this.GetValidator().GetChart(); }
	}

	SpreadsheetGear.Charts.ILegend Legend
	{
		get
		{
			// Null without a chart; ApplyChangesCore reads it only after HasChart and HasLegend
			// are true.
			if (!this.HasChart)
				return null;
			return this.Chart.Legend;
		}
	}

	/// <summary>
	/// Wired to both check boxes' CheckedChanged events, so every toggle, on or off, is forwarded.
	/// </summary>
	private void radioButtonClicked( object sender, System.EventArgs e )
	{
		this.HandleChange( sender );
	}

	private void radioButtonCheckedChanged( object sender, System.EventArgs e )
	{
		// Switching buttons fires CheckedChanged on the one turning off and the one turning on;
		// forwarding only the checked one gives a single change per click.
		if (((RadioButton)sender).Checked)
			this.HandleChange( sender );
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	#region Windows Form Designer generated code

	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
		this.tableLayoutPanelOptions = new System.Windows.Forms.TableLayoutPanel();
		this.checkBoxShowLegend = new System.Windows.Forms.CheckBox();
		this.tableLayoutPanelPosition = new System.Windows.Forms.TableLayoutPanel();
		this.radioButtonLeft = new System.Windows.Forms.RadioButton();
		this.checkBoxIncludeInLayout = new System.Windows.Forms.CheckBox();
		this.radioButtonRight = new System.Windows.Forms.RadioButton();
		this.radioButtonTop = new System.Windows.Forms.RadioButton();
		this.radioButtonBottom = new System.Windows.Forms.RadioButton();
		this.radioButtonTopRight = new System.Windows.Forms.RadioButton();
		this.lineLabelPosition = new LineLabel();
		this.tableLayoutPanelMain.SuspendLayout();
		this.tableLayoutPanelOptions.SuspendLayout();
		this.tableLayoutPanelPosition.SuspendLayout();
		this.SuspendLayout();
		// 
		// tableLayoutPanelMain
		// 
		this.tableLayoutPanelMain.ColumnCount = 1;
		this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
		this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelOptions, 0, 0);
		this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelPosition, 0, 3);
		this.tableLayoutPanelMain.Controls.Add(this.lineLabelPosition, 0, 2);
		this.tableLayoutPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
		this.tableLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
		this.tableLayoutPanelMain.Margin = new System.Windows.Forms.Padding(0);
		this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
		this.tableLayoutPanelMain.Padding = new System.Windows.Forms.Padding(8, 5, 8, 8);
		this.tableLayoutPanelMain.RowCount = 4;
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5F));
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelMain.Size = new System.Drawing.Size(480, 480);
		this.tableLayoutPanelMain.TabIndex = 0;
		// 
		// tableLayoutPanelOptions
		// 
		this.tableLayoutPanelOptions.AutoSize = true;
		this.tableLayoutPanelOptions.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.tableLayoutPanelOptions.ColumnCount = 1;
		this.tableLayoutPanelOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelOptions.Controls.Add(this.checkBoxShowLegend, 0, 0);
		this.tableLayoutPanelOptions.Location = new System.Drawing.Point(11, 8);
		this.tableLayoutPanelOptions.Name = "tableLayoutPanelOptions";
		this.tableLayoutPanelOptions.RowCount = 1;
		this.tableLayoutPanelOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelOptions.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23F));
		this.tableLayoutPanelOptions.Size = new System.Drawing.Size(94, 23);
		this.tableLayoutPanelOptions.TabIndex = 0;
		// 
		// checkBoxShowLegend
		// 
		this.checkBoxShowLegend.AutoSize = true;
		this.checkBoxShowLegend.Location = new System.Drawing.Point(3, 3);
		this.checkBoxShowLegend.Name = "checkBoxShowLegend";
		this.checkBoxShowLegend.Size = new System.Drawing.Size(88, 17);
		this.checkBoxShowLegend.TabIndex = 0;
		this.checkBoxShowLegend.Text = "&Show legend";
		this.checkBoxShowLegend.UseVisualStyleBackColor = true;
		this.checkBoxShowLegend.CheckedChanged += new System.EventHandler(this.radioButtonClicked);
		// 
		// tableLayoutPanelPosition
		// 
		this.tableLayoutPanelPosition.AutoSize = true;
		this.tableLayoutPanelPosition.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.tableLayoutPanelPosition.ColumnCount = 1;
		this.tableLayoutPanelPosition.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelPosition.Controls.Add(this.radioButtonLeft, 0, 1);
		this.tableLayoutPanelPosition.Controls.Add(this.checkBoxIncludeInLayout, 0, 6);
		this.tableLayoutPanelPosition.Controls.Add(this.radioButtonRight, 0, 2);
		this.tableLayoutPanelPosition.Controls.Add(this.radioButtonTop, 0, 0);
		this.tableLayoutPanelPosition.Controls.Add(this.radioButtonBottom, 0, 3);
		this.tableLayoutPanelPosition.Controls.Add(this.radioButtonTopRight, 0, 4);
		this.tableLayoutPanelPosition.Location = new System.Drawing.Point(11, 63);
		this.tableLayoutPanelPosition.Name = "tableLayoutPanelPosition";
		this.tableLayoutPanelPosition.RowCount = 7;
		this.tableLayoutPanelPosition.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelPosition.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelPosition.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelPosition.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelPosition.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelPosition.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 7F));
		this.tableLayoutPanelPosition.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelPosition.Size = new System.Drawing.Size(238, 145);
		this.tableLayoutPanelPosition.TabIndex = 2;
		// 
		// radioButtonLeft
		// 
		this.radioButtonLeft.AutoSize = true;
		this.radioButtonLeft.Location = new System.Drawing.Point(3, 26);
		this.radioButtonLeft.Name = "radioButtonLeft";
		this.radioButtonLeft.Size = new System.Drawing.Size(43, 17);
		this.radioButtonLeft.TabIndex = 1;
		this.radioButtonLeft.TabStop = true;
		this.radioButtonLeft.Text = "&Left";
		this.radioButtonLeft.UseVisualStyleBackColor = true;
		this.radioButtonLeft.CheckedChanged += new System.EventHandler(this.radioButtonCheckedChanged);
		// 
		// checkBoxIncludeInLayout
		// 
		this.checkBoxIncludeInLayout.AutoSize = true;
		this.checkBoxIncludeInLayout.Location = new System.Drawing.Point(3, 125);
		this.checkBoxIncludeInLayout.Name = "checkBoxIncludeInLayout";
		this.checkBoxIncludeInLayout.Size = new System.Drawing.Size(232, 17);
		this.checkBoxIncludeInLayout.TabIndex = 5;
		this.checkBoxIncludeInLayout.Text = "&Include the legend in automatic chart layout";
		this.checkBoxIncludeInLayout.UseVisualStyleBackColor = true;
		this.checkBoxIncludeInLayout.CheckedChanged += new System.EventHandler(this.radioButtonClicked);
		// 
		// radioButtonRight
		// 
		this.radioButtonRight.AutoSize = true;
		this.radioButtonRight.Location = new System.Drawing.Point(3, 49);
		this.radioButtonRight.Name = "radioButtonRight";
		this.radioButtonRight.Size = new System.Drawing.Size(50, 17);
		this.radioButtonRight.TabIndex = 2;
		this.radioButtonRight.TabStop = true;
		this.radioButtonRight.Text = "&Right";
		this.radioButtonRight.UseVisualStyleBackColor = true;
		this.radioButtonRight.CheckedChanged += new System.EventHandler(this.radioButtonCheckedChanged);
		// 
		// radioButtonTop
		// 
		this.radioButtonTop.AutoSize = true;
		this.radioButtonTop.Location = new System.Drawing.Point(3, 3);
		this.radioButtonTop.Name = "radioButtonTop";
		this.radioButtonTop.Size = new System.Drawing.Size(44, 17);
		this.radioButtonTop.TabIndex = 0;
		this.radioButtonTop.TabStop = true;
		this.radioButtonTop.Text = "&Top";
		this.radioButtonTop.UseVisualStyleBackColor = true;
		this.radioButtonTop.CheckedChanged += new System.EventHandler(this.radioButtonCheckedChanged);
		// 
		// radioButtonBottom
		// 
		this.radioButtonBottom.AutoSize = true;
		this.radioButtonBottom.Location = new System.Drawing.Point(3, 72);
		this.radioButtonBottom.Name = "radioButtonBottom";
		this.radioButtonBottom.Size = new System.Drawing.Size(58, 17);
		this.radioButtonBottom.TabIndex = 3;
		this.radioButtonBottom.TabStop = true;
		this.radioButtonBottom.Text = "&Bottom";
		this.radioButtonBottom.UseVisualStyleBackColor = true;
		this.radioButtonBottom.CheckedChanged += new System.EventHandler(this.radioButtonCheckedChanged);
		// 
		// radioButtonTopRight
		// 
		this.radioButtonTopRight.AutoSize = true;
		this.radioButtonTopRight.Location = new System.Drawing.Point(3, 95);
		this.radioButtonTopRight.Name = "radioButtonTopRight";
		this.radioButtonTopRight.Size = new System.Drawing.Size(100, 17);
		this.radioButtonTopRight.TabIndex = 4;
		this.radioButtonTopRight.TabStop = true;
		this.radioButtonTopRight.Text = "T&op right corner";
		this.radioButtonTopRight.UseVisualStyleBackColor = true;
		this.radioButtonTopRight.CheckedChanged += new System.EventHandler(this.radioButtonCheckedChanged);
		// 
		// lineLabelPosition
		// 
		this.lineLabelPosition.Dock = System.Windows.Forms.DockStyle.Top;
		this.lineLabelPosition.Location = new System.Drawing.Point(11, 42);
		this.lineLabelPosition.Name = "lineLabelPosition";
		this.lineLabelPosition.Size = new System.Drawing.Size(458, 15);
		this.lineLabelPosition.TabIndex = 1;
		this.lineLabelPosition.TabStop = false;
		this.lineLabelPosition.Text = "Position";
		// 
		// ChartLegendPanel
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.Controls.Add(this.tableLayoutPanelMain);
		this.Name = "PanelChartLegend";
		this.Size = new System.Drawing.Size(480, 480);
		this.tableLayoutPanelMain.ResumeLayout(false);
		this.tableLayoutPanelMain.PerformLayout();
		this.tableLayoutPanelOptions.ResumeLayout(false);
		this.tableLayoutPanelOptions.PerformLayout();
		this.tableLayoutPanelPosition.ResumeLayout(false);
		this.tableLayoutPanelPosition.PerformLayout();
		this.ResumeLayout(false);

	}
	#endregion	
}
