namespace SpreadsheetGear.Windows.Controls
{
	using System;

	/// <summary>
	/// Event args for the WorkbookView CellEndEdit event.
	/// </summary>
	/// <see cref="WorkbookView.CellEndEdit"/>
	public class CellEndEditEventArgs : EventArgs
	{
		IRange _rangeSelection;
		IRange _activeCell;
		/// <summary>
		/// Starts false. Both ranges are fixed at construction, which only the library can do.
		/// </summary>
		bool _cancel;
		string _entry;

		internal CellEndEditEventArgs(IRange rangeSelection, IRange activeCell)
		{
			_rangeSelection = rangeSelection;
			_activeCell = activeCell;
		}

		/// <summary>
		/// Gets the range selection ActiveCell (range.Worksheet.Cells[range.WorkbookView.ActiveCellRow, range.WorkbookView.ActiveCellColumn]).
		/// </summary>
		public IRange ActiveCell
		{
			get { return _activeCell; }
		}

		/// <summary>
		/// Gets the entire range selection.
		/// </summary>
		public IRange RangeSelection
		{
			get { return _rangeSelection; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether to cancel editing.
		/// </summary>
		public bool Cancel
		{
			get { return _cancel; }
			set { _cancel = value; }
		}

		/// <summary>
		/// Gets or sets the text to be saved.
		/// </summary>
		public string Entry
		{
			// Returns null until a handler sets it, unlike CellBeginEditEventArgs.Entry, so
			// readers must allow for null.
			get { return _entry; }
			set { _entry = value; }
		}
	}
}
