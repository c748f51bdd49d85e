namespace SpreadsheetGear.Windows.Controls
{
	using System;

	/// <summary>
	/// Event args for the WorkbookView Calculate event.
	/// </summary>
	public class CalculateEventArgs : EventArgs
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		public CalculateEventArgs()
		{
		}
	}
}
