/*
 * Keeps one lazily created measure object per header kind (column header, row header and sheet
 * tab) and reuses it across calls. Each call measures it again against the given control.
 */
using SpreadsheetGear.Windows.Controls;

internal class HeaderHandlerCache
{
	private FormatFlags.ColumnHeaderMeasure actionColumnHeader;
	private FormatFlags.RowHeaderMeasure actionRowHeader;
	private FormatFlags.SheetTabMeasure actionSheetTab;

	internal FormatFlags.ColumnHeaderMeasure GetColumnHeaderHandler(ColumnHeader controlColumnHeader)
	{
		if(actionColumnHeader == null)
		{
			actionColumnHeader = new FormatFlags.ColumnHeaderMeasure(); 
		}
		// Measure runs on every call, even when the instance is reused, so the returned object
		// reflects this control; callers share the same instance.
		actionColumnHeader.Measure(controlColumnHeader);
		return actionColumnHeader;
	}

	internal FormatFlags.RowHeaderMeasure GetRowHeaderHandler(RowHeader controlRowHeader)
	{
		if(actionRowHeader == null)
		{
			actionRowHeader = new FormatFlags.RowHeaderMeasure();
		}
		actionRowHeader.Measure(controlRowHeader);
		return actionRowHeader;
	}

	internal FormatFlags.SheetTabMeasure GetSheetTabHandler(SheetTab controlSheetTab)
	{
		if(actionSheetTab == null)
		{
			actionSheetTab = new FormatFlags.SheetTabMeasure();
		}
		actionSheetTab.Measure(controlSheetTab);
		return actionSheetTab;
	}

	/// <summary>
	/// After Reset, the next Get call builds a fresh instance.
	/// </summary>
	internal void Reset()
	{
		actionColumnHeader = null;
		actionRowHeader = null;
		actionSheetTab = null;
	}
}
