using System;

namespace SpreadsheetGear.Windows.Forms
{
	/// <summary>Event arguments for the <see cref="WorkbookView.RangeChanged"/> event.</summary>
	public class RangeChangedEventArgs : EventArgs
	{
		private IRange _range;
		/// <summary>
		/// The range is set once here and exposed read-only.
		/// </summary>
		internal RangeChangedEventArgs(IRange range) { _range = range; }
		public IRange Range
		                      { get { return _range; } }
	}
}
