/*
 * Carries the range selection and active cell at the moment an edit is cancelled, both fixed by
 * the internal constructor. It also holds a writable Cancel flag and an Entry text for handlers.
 */
using System;

namespace SpreadsheetGear.Windows.Forms
{
	/// <summary>Event arguments for the <see cref="WorkbookView.CellCancelEdit"/> event.</summary>
	public class CellCancelEditEventArgs : EventArgs
	{
		private bool _cancel;
		private string _entry;
		private IRange _rangeSelection;
		private IRange _activeCell;

                internal CellCancelEditEventArgs(IRange rangeSelection, IRange activeCell)
                                                                      { _rangeSelection = rangeSelection; _activeCell = activeCell; }

                public IRange ActiveCell
                                     { get { return _activeCell; } }
                public IRange RangeSelection
                                     { get { return _rangeSelection; } }
		public bool Cancel
		                             { get { return _cancel; } set { _cancel = value; } }
		/// <summary>
		/// Unlike the begin-edit arguments, Entry here is returned as stored, so it reads as null
		/// until something is assigned.
		/// </summary>
		public string Entry
		                             { get { return _entry; } set { _entry = value; } }
	}
}
