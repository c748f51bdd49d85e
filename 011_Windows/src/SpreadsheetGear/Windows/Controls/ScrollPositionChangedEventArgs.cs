namespace SpreadsheetGear.Windows.Controls
{
	using System;

	/// <summary>
	/// Event args for the WorkbookView ScrollPositionChanged event.
	/// </summary>
	public class ScrollPositionChangedEventArgs : EventArgs
	{
	}
}
