namespace SpreadsheetGear.Windows.Controls
{
	using System;

	/// <summary>
    /// Event args for the WorkbookView ShowError event.
	/// </summary>
	/// <see cref="WorkbookView.ShowError"/>
	public class ShowErrorEventArgs : EventArgs
	{
		/// <summary>
		/// Starts false, so the error counts as unhandled by the application unless a handler sets
		/// it.
		/// </summary>
		bool _handled;
		string _message;
		string _caption;

		/// <summary>
		/// Default constructor.
		/// </summary>
        public ShowErrorEventArgs()
		{
		}

		/// <summary>
		/// Gets or sets the caption to be displayed in message boxes.
		/// </summary>
		public string Caption
		{
			// A null caption reads back as an empty string; Message below does the same.
			get { return (_caption != null) ? _caption : ""; }
			set { _caption = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the Exception or SpreadsheetException will be handled by the application.
		/// </summary>
		public bool Handled
		{
			get { return _handled; }
			set { _handled = value; }
		}

		/// <summary>
		/// Gets or sets the error message.
		/// </summary>
		public string Message
		{
			get { return (_message != null) ? _message : ""; }
			set { _message = value; }
		}
	}
}
