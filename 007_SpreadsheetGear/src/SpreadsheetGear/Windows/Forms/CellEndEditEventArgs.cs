/*
 * Carries the range selection and active cell when an in-cell edit ends, set once by the internal
 * constructor. It also holds Cancel and Entry properties that handlers may change.
 */
using System;

namespace SpreadsheetGear.Windows.Forms
{
	/// <summary>Event arguments for the <see cref="WorkbookView.CellEndEdit"/> event.</summary>
	public class CellEndEditEventArgs : EventArgs
	{
		private bool _cancel;
		private string _entry;
		private IRange _rangeSelection;
		private IRange _activeCell;

                internal CellEndEditEventArgs(IRange rangeSelection, IRange activeCell)
                                                                      { _rangeSelection = rangeSelection; _activeCell = activeCell; }

                public IRange ActiveCell
                                     { get { return _activeCell; } }
                public IRange RangeSelection
                                     { get { return _rangeSelection; } }
		public bool Cancel
		                             { get { return _cancel; } set { _cancel = value; } }
		/// <summary>
		/// Entry starts null and is returned as stored, so reading it before any assignment gives
		/// null rather than an empty string.
		/// </summary>
		public string Entry
		                             { get { return _entry; } set { _entry = value; } }
	}
}
