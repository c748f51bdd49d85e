/*
 * Declares small shared chart-layer types: a generic single-value callback delegate, IChartHost
 * exposing an IChart with its layout options, and two enums whose members number from zero.
 */
using System;
using SpreadsheetGear.Charts;


//****************************************************************
#region internal delegate void ValueCallback<T>

internal delegate void ValueCallback<T>(T value);

#endregion

//****************************************************************
#region internal interface IChartHost

internal interface IChartHost
{
	IChart Chart { get; }
	AxisSettings.ChartLayout ChartOptions { get; }
}

#endregion

//****************************************************************
#region internal enum SortOrder

internal enum SortOrder
{
	Ascending,
	Descending,
	/// <summary>
	/// Random is 2 and Custom is 3, following the implicit zero-based numbering.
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
