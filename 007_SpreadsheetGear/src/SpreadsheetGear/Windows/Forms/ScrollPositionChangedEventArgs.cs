using System;

namespace SpreadsheetGear.Windows.Forms
{
	/// <summary>Event arguments for the <see cref="WorkbookView.ScrollPositionChanged"/> event.</summary>
	public class ScrollPositionChangedEventArgs : EventArgs
	{
	}
}
