namespace SpreadsheetGear.Windows.Controls
{
	using System;

	/// <summary>
	/// Event args for the WorkbookView CellBeginEdit event.
	/// </summary>
	/// <see cref="WorkbookView.CellBeginEdit"/>
	public class CellBeginEditEventArgs : EventArgs
	{
		/// <summary>
		/// Starts false, so editing proceeds unless a handler sets it.
		/// </summary>
		bool _cancel;
		string _entry;
		CellBeginEditReason _reason;

		internal CellBeginEditEventArgs(CellBeginEditReason reason)
		{
			_reason = reason;
		}

		/// <summary>
		/// Gets or sets a value indicating whether the user will be allowed to edit the cell.
		/// </summary>
		public bool Cancel
		{
			get { return _cancel; }
			set { _cancel = value; }
		}

		/// <summary>
		/// Gets or sets the text to be displayed in the formula bar.  Does not change the cell value.
		/// </summary>
		public string Entry
		{
			// A null entry, which is the default, reads back as an empty string, so handlers never
			// get null here.
			get { return (_entry != null) ? _entry : ""; }
			set { _entry = value; }
		}

		/// <summary>
		/// Gets the CellBeginEditReason.
		/// </summary>
		public CellBeginEditReason Reason
		{
			get { return _reason; }
		}
	}
}
