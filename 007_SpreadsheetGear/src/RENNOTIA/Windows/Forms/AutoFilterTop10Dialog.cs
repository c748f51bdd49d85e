namespace RENNOTIA.Windows.Forms
{
	using SpreadsheetGear;
	using SpreadsheetGear.Commands;

	/// <summary>
	/// The auto filter's Top 10 dialog: shows the top or bottom items (or percent) of a filter
	/// column. The column's drop-down opens it with its AutoFilterData as the request's target, the
	/// operator and count to start from set on it.
	/// </summary>
	internal partial class AutoFilterTop10Dialog : DialogFormBase
	{
		private AutoFilterData _autoFilterInfo;

		internal AutoFilterTop10Dialog(IWorkbookSet workbookSet)
			: base(workbookSet)
		{
			InitializeComponent();
		}

		internal override bool CheckUIStateChange(WorkbookEventArgs e)
		{
			return false;
		}

		internal override void InitEx()
		{
			_autoFilterInfo = GetFormSettings() == null ? null : GetFormSettings().GetTarget() as AutoFilterData;
			if (_autoFilterInfo == null)
				return;
			SetTitle("Top 10 AutoFilter - " + _autoFilterInfo.ColumnHeaderText());
			AutoFilterOperator op = _autoFilterInfo.SecondOperator();
			comboBoxTopBottom.SelectedIndex = op == AutoFilterOperator.Bottom10Items || op == AutoFilterOperator.Bottom10Percent ? 1 : 0;
			comboBoxItemsPercent.SelectedIndex = op == AutoFilterOperator.Top10Percent || op == AutoFilterOperator.Bottom10Percent ? 1 : 0;
			numericUpDownCount.Value = System.Math.Max(numericUpDownCount.Minimum, System.Math.Min(numericUpDownCount.Maximum, _autoFilterInfo.SelectedTopCount()));
		}

		internal override void SetEx(object sender)
		{
			bool bottom = comboBoxTopBottom.SelectedIndex == 1;
			AutoFilterOperator op;
			if (comboBoxItemsPercent.SelectedIndex == 1)
				op = bottom ? AutoFilterOperator.Bottom10Percent : AutoFilterOperator.Top10Percent;
			else
				op = bottom ? AutoFilterOperator.Bottom10Items : AutoFilterOperator.Top10Items;
			ExecuteCommand(new CellCommands.FilterCommand(_autoFilterInfo.FilterRange(), _autoFilterInfo.ColumnOffset(), (int)numericUpDownCount.Value, null, op));
		}

		/// <summary>
		/// A percent is at most 100; a count of items at most 500.
		/// </summary>
		private void ItemsPercent_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			numericUpDownCount.Maximum = comboBoxItemsPercent.SelectedIndex == 1 ? 100 : 500;
		}

		private void OK_Click(object sender, System.EventArgs e)
		{
			if (_autoFilterInfo != null)
				SetValues(sender, true);
		}
	}
}
