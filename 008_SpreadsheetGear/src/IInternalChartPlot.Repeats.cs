using System;
using SpreadsheetGear.Charts;


#endregion

//****************************************************************
#region internal delegate void Callback

internal delegate void Callback();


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
