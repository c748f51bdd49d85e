namespace SpreadsheetGear.Windows.Controls
{
	using System;

	/// <summary>
	/// Event args for the WorkbookView RangeValuesChanged event.
	/// </summary>
	/// <see cref="WorkbookView.RangeValuesChanged"/>
	public class RangeChangedEventArgs : EventArgs
	{
		IRange _range;

		/// <summary>
		/// The range is fixed at construction, and only the library can create these args.
		/// </summary>
		internal RangeChangedEventArgs(IRange range)
		{
			_range = range;
		}

		/// <summary>
		/// Gets the range that changed.
		/// </summary>
		public IRange Range
		{
			get { return _range; }
		}
	}
}
