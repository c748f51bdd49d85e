using System;

namespace SpreadsheetGear.Windows.Forms
{
	/// <summary>
	/// Event arguments for calculate events.
	/// </summary>
	public class CalculateEventArgs : EventArgs
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public CalculateEventArgs()
		{ }
	}
}
