namespace SpreadsheetGear.Windows.Controls
{
	using System;

	/// <summary>
	/// Event args for the WorkbookView RangeSelectionChanged event.
	/// </summary>
	/// <see cref="WorkbookView.RangeSelectionChanged"/>
	public class RangeSelectionChangedEventArgs : EventArgs
	{
		IRange _range;

		/// <summary>
		/// Read-only: the new selection is fixed at construction, and only the library creates
		/// these args.
		/// </summary>
		internal RangeSelectionChangedEventArgs(IRange range)
		{
			_range = range;
		}

		/// <summary>
		/// Gets the new RangeSelection.
		/// </summary>
		public IRange RangeSelection
		{
			get { return _range; }
		}
	}
}
