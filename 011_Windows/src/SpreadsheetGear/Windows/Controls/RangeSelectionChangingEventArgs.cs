namespace SpreadsheetGear.Windows.Controls
{
	using System;

	/// <summary>
	/// Event args for the WorkbookView RangeSelectionChanging event.
	/// </summary>
	/// <see cref="WorkbookView.RangeSelectionChanging"/>
	public class RangeSelectionChangingEventArgs : EventArgs
	{
		IRange _range;
		/// <summary>
		/// Starts false; setting it to true keeps the current selection instead of moving to
		/// RangeSelection.
		/// </summary>
		bool _cancel;

		internal RangeSelectionChangingEventArgs(IRange range)
		{
			_range = range;
		}

		/// <summary>
        /// Gets or sets a value indicating whether the RangeSelection will be changed.
		/// </summary>
		public bool Cancel
		{
			get { return _cancel; }
			set { _cancel = value; }
		}

		/// <summary>
		/// Gets the Range that the RangeSelection will be changed to.
		/// </summary>
		public IRange RangeSelection
		{
			get { return _range; }
		}
	}
}
