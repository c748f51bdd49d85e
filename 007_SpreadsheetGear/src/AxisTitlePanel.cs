/*
 * A WinForms options panel that shows and edits one chart axis's title text and whether that title
 * is part of automatic chart layout. SetAxis stores the axis and calls Commit. ApplyChangesCore
 * copies the title's text and layout flag into the controls. Clicking Apply or toggling the check
 * box passes the control to HandleChange, and ApplyValue picks and runs a chart command based on
 * that control.
 */
using SpreadsheetGear.Charts;
using SpreadsheetGear.Commands;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

internal class AxisTitlePanel : OptionsPanelBase
{
	private IAxis axis;

	private IContainer components;

	private TableLayoutPanel tableLayoutPanelMain;

	private Label labelText;

	private TextBox textBoxText;

	private TableLayoutPanel tableLayoutPanelButtons;

	private Button buttonApply;

	private CheckBox checkBoxIncludeInLayout;

	[SpecialName]
	private IAxis GetAxis()
	{
		return axis;
	}

	[SpecialName]
	private AxisAdapter GetAxisAdapter()
	{
		// The cast requires the stored axis to be an AxisAdapter; any other IAxis throws
		// InvalidCastException.
		return (AxisAdapter)axis;
	}

	[SpecialName]
	private IAxisTitle GetAxisTitle()
	{
		return GetAxis().AxisTitle;
	}

	[SpecialName]
	private AxisAdapter.AxisTitleWrapper GetAxisTitleWrapper()
	{
		return (AxisAdapter.AxisTitleWrapper)GetAxisTitle();
	}

	[SpecialName]
	private IChart GetChart()
	{
		return GetAxisSettings();
	}

	[SpecialName]
	private AxisSettings GetAxisSettings()
	{
		return GetAxisAdapter().GetChart();
	}

	[SpecialName]
	private bool IsPanelEnabled()
	{
		return GetValidator().CanFormatCharts;
	}

	[SpecialName]
	private bool HasTitle()
	{
		return GetAxis().HasTitle;
	}

	private void OnApplyClick(object A_0, EventArgs A_1)
	{
		base.HandleChange(A_0);
	}

	private void OnIncludeInLayoutCheckedChanged(object A_0, EventArgs A_1)
	{
		base.HandleChange(A_0);
	}

	public AxisTitlePanel()
		: this(null)
	{
	}

	internal AxisTitlePanel(PanelContext A_0)
		: base(A_0)
	{
		InitializeComponent();
	}

	internal override void RefreshEnabled()
	{
		// When formatting is allowed, the check box is enabled only if the axis has a title. When
		// the panel is disabled, the check box's own Enabled flag is left as it was.
		Enabled = IsPanelEnabled();
		if (Enabled)
		{
			checkBoxIncludeInLayout.Enabled = HasTitle();
		}
	}

	internal void SetAxis(IAxis A_0)
	{
		axis = A_0;
		Commit();
	}

	internal override void ApplyChangesCore()
	{
		// Defaults apply when the axis has no title, so the controls show empty text and an
		// unchecked box rather than an earlier axis's values.
		string text = "";
		bool flag = false;
		if (HasTitle())
		{
			text = GetAxisTitleWrapper().Text;
			flag = GetAxisTitle().IncludeInLayout;
		}
		textBoxText.Text = text;
		checkBoxIncludeInLayout.Checked = flag;
	}

	internal override void ApplyValue(object A_0)
	{
		// The reference comparison with the sending control decides which command runs. Any other
		// sender does nothing.
		if (A_0 == buttonApply)
		{
			string externalTitle = textBoxText.Text;
			ChartCommand.AxisTitleCommand @object = new ChartCommand.AxisTitleCommand(GetChart(), GetAxis(), externalTitle);
			ExecuteCommand(@object);
		}
		else if (A_0 == checkBoxIncludeInLayout)
		{
			bool includeInLayout = checkBoxIncludeInLayout.Checked;
			ChartCommand.AxisTitleLayoutCommand object2 = new ChartCommand.AxisTitleLayoutCommand(GetChart(), GetAxis(), includeInLayout);
			ExecuteCommand(object2);
		}
	}

	[SpecialName]
	internal override string GetTitle()
	{
		return "Select or enter axis title options";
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
		checkBoxIncludeInLayout = new CheckBox();
		tableLayoutPanelButtons = new TableLayoutPanel();
		buttonApply = new Button();
		labelText = new Label();
		textBoxText = new TextBox();
		tableLayoutPanelMain.SuspendLayout();
		tableLayoutPanelButtons.SuspendLayout();
		SuspendLayout();
		tableLayoutPanelMain.ColumnCount = 1;
		tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
		tableLayoutPanelMain.Controls.Add(checkBoxIncludeInLayout, 0, 4);
		tableLayoutPanelMain.Controls.Add(tableLayoutPanelButtons, 0, 2);
		tableLayoutPanelMain.Controls.Add(labelText, 0, 0);
		tableLayoutPanelMain.Controls.Add(textBoxText, 0, 1);
		tableLayoutPanelMain.Dock = DockStyle.Fill;
		tableLayoutPanelMain.Location = new Point(0, 0);
		tableLayoutPanelMain.Margin = new Padding(0);
		tableLayoutPanelMain.Name = "tableLayoutPanelMain";
		tableLayoutPanelMain.Padding = new Padding(8);
		tableLayoutPanelMain.RowCount = 5;
		tableLayoutPanelMain.RowStyles.Add(new RowStyle());
		tableLayoutPanelMain.RowStyles.Add(new RowStyle());
		tableLayoutPanelMain.RowStyles.Add(new RowStyle());
		tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 5f));
		tableLayoutPanelMain.RowStyles.Add(new RowStyle());
		tableLayoutPanelMain.Size = new Size(480, 480);
		tableLayoutPanelMain.TabIndex = 0;
		checkBoxIncludeInLayout.AutoSize = true;
		checkBoxIncludeInLayout.Location = new Point(11, 164);
		checkBoxIncludeInLayout.Name = "checkBoxIncludeInLayout";
		checkBoxIncludeInLayout.Size = new Size(243, 17);
		checkBoxIncludeInLayout.TabIndex = 3;
		checkBoxIncludeInLayout.Text = "&Include the axis title in automatic chart layout";
		checkBoxIncludeInLayout.UseVisualStyleBackColor = true;
		checkBoxIncludeInLayout.CheckedChanged += OnIncludeInLayoutCheckedChanged;
		tableLayoutPanelButtons.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
		tableLayoutPanelButtons.AutoSize = true;
		tableLayoutPanelButtons.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		tableLayoutPanelButtons.ColumnCount = 1;
		tableLayoutPanelButtons.ColumnStyles.Add(new ColumnStyle());
		tableLayoutPanelButtons.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20f));
		tableLayoutPanelButtons.Controls.Add(buttonApply, 0, 0);
		tableLayoutPanelButtons.Location = new Point(391, 124);
		tableLayoutPanelButtons.Name = "tableLayoutPanelButtons";
		tableLayoutPanelButtons.RowCount = 1;
		tableLayoutPanelButtons.RowStyles.Add(new RowStyle());
		tableLayoutPanelButtons.Size = new Size(78, 29);
		tableLayoutPanelButtons.TabIndex = 2;
		buttonApply.AutoSize = true;
		buttonApply.Location = new Point(3, 3);
		buttonApply.Margin = new Padding(3, 3, 0, 3);
		buttonApply.MinimumSize = new Size(75, 0);
		buttonApply.Name = "buttonApply";
		buttonApply.Size = new Size(75, 23);
		buttonApply.TabIndex = 0;
		buttonApply.Text = "&Apply";
		buttonApply.UseVisualStyleBackColor = true;
		buttonApply.Click += OnApplyClick;
		labelText.Anchor = AnchorStyles.Left | AnchorStyles.Right;
		labelText.AutoSize = true;
		labelText.Location = new Point(11, 8);
		labelText.Name = "labelText";
		labelText.Size = new Size(458, 13);
		labelText.TabIndex = 0;
		labelText.Text = "&Text:";
		textBoxText.AcceptsReturn = true;
		textBoxText.Dock = DockStyle.Fill;
		textBoxText.Location = new Point(11, 24);
		textBoxText.Multiline = true;
		textBoxText.Name = "textBoxText";
		textBoxText.Size = new Size(458, 94);
		textBoxText.TabIndex = 1;
		AutoScaleDimensions = new SizeF(6f, 13f);
		AutoScaleMode = AutoScaleMode.Font;
		Controls.Add(tableLayoutPanelMain);
		Name = "PanelChartAxisTitle";
		Size = new Size(480, 480);
		tableLayoutPanelMain.ResumeLayout(false);
		tableLayoutPanelMain.PerformLayout();
		tableLayoutPanelButtons.ResumeLayout(false);
		tableLayoutPanelButtons.PerformLayout();
		ResumeLayout(false);
	}
}
