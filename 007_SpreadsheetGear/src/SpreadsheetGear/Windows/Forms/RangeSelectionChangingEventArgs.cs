/*
 * Carries the range selection for a pending change, fixed at construction, and a Cancel flag that
 * starts false and that handlers can set to true.
 */
using System;

namespace SpreadsheetGear.Windows.Forms
{
	/// <summary>Event arguments for the <see cref="WorkbookView.RangeSelectionChanging"/> event.</summary>
	public class RangeSelectionChangingEventArgs : EventArgs
	{
		private bool _cancel;
		private IRange _range;
		internal RangeSelectionChangingEventArgs(IRange range) { _range = range; }
		public bool Cancel
		                      { get { return _cancel; } set { _cancel = value; } }
		public IRange RangeSelection
		                      { get { return _range; } }
	}
}
