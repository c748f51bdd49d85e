using System;
using SpreadsheetGear.Charts;

#region internal enum ExportFormat

internal enum ExportFormat
{
	/// <summary>
	/// None is 0, the default value of an unset ExportFormat.
	/// </summary>
	None,
	Small,
	Medium,
	Large,
	Custom,
	/// <summary>
	/// Fit is set to 7 on purpose, so the values 5 and 6 are skipped; code that relies on the
	/// numbers must keep 7.
	/// </summary>
	Fit = 7,
}
#endregion

//****************************************************************
#region internal delegate void ValueCallback<T>

internal delegate void ValueCallback<T>(T value);

#endregion

//****************************************************************
#region internal interface IChartHost

internal interface IChartHost
{
	IChart Chart { get; }
	ChartObject.ChartGroupWrapper ChartOptions { get; }
}

#endregion

//****************************************************************
#region internal enum SortOrder

internal enum SortOrder
{
	Ascending,
	Descending,
	/// <summary>
	/// Besides the two directions, Random and Custom order items by other rules.
	/// </summary>
	Random,
	Custom,
}

#endregion

//****************************************************************
#region internal enum Alignment

internal enum Alignment
{
	Left,
	Center,
	Right,
}

#endregion
