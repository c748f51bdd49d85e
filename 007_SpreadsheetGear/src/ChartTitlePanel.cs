/*
 * Edits the active chart's title text and whether the title takes part in automatic layout. The
 * chart and title are looked up afresh through GetValidator on every access rather than cached.
 * Typed text is committed only when Apply is clicked, while a change to the checkbox is committed
 * at once; both paths reach ApplyValue through HandleChange.
 */
using System;
using System.Windows.Forms;
using SpreadsheetGear;
using SpreadsheetGear.Charts;

partial class ChartTitlePanel : OptionsPanelBase
{
	IChart Chart { get { return GetValidator().GetChart(); } }
	IChartTitle ChartTitle { get { return Chart.ChartTitle; } }
	/// <summary>
	/// This cast throws InvalidCastException if the title object is not a ChartTitleView.
	/// </summary>
	ChartTitleView NamedAndOrientedTextObject { get { return (ChartTitleView)ChartTitle; } }
	bool EnableChartTitle { get { return GetValidator().CanFormatCharts; } }
	bool HasActiveChart { get { return GetValidator().HasChart; } }
	/// <summary>
	/// HasActiveChart is tested first so Chart.HasTitle is never read when there is no chart.
	/// </summary>
	bool HasValidChartTitle { get { return HasActiveChart && Chart.HasTitle; } }

	public ChartTitlePanel() : this(null)
	{
	}

	internal ChartTitlePanel(PanelContext context) : base(context)
	{
		InitializeComponent();
	}

	internal override void RefreshEnabled()
	{
		// Enabled comes from CanFormatCharts alone; base.RefreshEnabled is not called here.
		this.Enabled = EnableChartTitle;
		if (this.Enabled)
		{
			checkBoxIncludeInLayout.Enabled = HasValidChartTitle;
		}
	}

	internal override void ApplyChangesCore()
	{
		// With no chart or no title the controls show empty text and an unchecked box.
		string text = "";
		bool includeInLayout = false;
		if (HasValidChartTitle)
		{
			text = NamedAndOrientedTextObject.Text;
			includeInLayout = ChartTitle.IncludeInLayout;
		}
		textBoxText.Text = text;
		checkBoxIncludeInLayout.Checked = includeInLayout;
	}

	internal override void ApplyValue(object value)
	{
		if (value == buttonApply)
		{
			string text = textBoxText.Text;
			ChartCommand.ChartTitleCommand command = new ChartCommand.ChartTitleCommand(Chart, text);
			ExecuteCommand(command);
			return;
		}
		if (value == checkBoxIncludeInLayout)
		{
			bool includeInLayout = checkBoxIncludeInLayout.Checked;
			ChartCommand.ChartTitleLayoutCommand command = new ChartCommand.ChartTitleLayoutCommand(Chart, includeInLayout);
			ExecuteCommand(command);
		}
	}

	internal override string GetTitle()
	{
		return "Select or enter chart title options";
	}

	#region Control Events

	void checkBoxIncludeInLayout_CheckedChanged(object sender, EventArgs e) { HandleChange(sender); }
	void buttonApply_Click(object sender, EventArgs e) { HandleChange(sender); }

	#endregion
}
