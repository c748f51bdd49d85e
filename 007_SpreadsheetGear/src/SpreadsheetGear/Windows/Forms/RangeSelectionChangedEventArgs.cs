/*
 * Carries the range selection reported by the selection changed event; the internal constructor
 * sets it once, and it is read-only.
 */
using System;

namespace SpreadsheetGear.Windows.Forms
{
	/// <summary>Event arguments for the <see cref="WorkbookView.RangeSelectionChanged"/> event.</summary>
	public class RangeSelectionChangedEventArgs : EventArgs
	{
		private IRange _range;
		internal RangeSelectionChangedEventArgs(IRange range) { _range = range; }
		public IRange RangeSelection
		                      { get { return _range; } }
	}
}
