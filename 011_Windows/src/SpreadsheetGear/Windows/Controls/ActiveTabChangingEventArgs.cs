namespace SpreadsheetGear.Windows.Controls
{
	using System;

	/// <summary>
	/// Event args for the WorkbookView ActiveTabChanging event.
	/// </summary>
	/// <see cref="WorkbookView.ActiveTabChanging"/>
	public class ActiveTabChangingEventArgs : EventArgs
	{
		ISheet _sheet;
		int _activeTabIndex;
		/// <summary>
		/// Starts false; a handler sets it to true to keep the current tab. Only the library can
		/// create these args.
		/// </summary>
		bool _cancel;

		internal ActiveTabChangingEventArgs(ISheet sheet, int activeTabIndex)
		{
			_sheet = sheet;
			_activeTabIndex = activeTabIndex;
		}

		/// <summary>
        /// Gets or sets a value indicating whether the ActiveTab will be changed.
		/// </summary>
		public bool Cancel
		{
			get { return _cancel; }
			set { _cancel = value; }
		}

		/// <summary>
		/// Gets the sheet that is going to change the ActiveTab.
		/// </summary>
		public ISheet Sheet
		{
			get { return _sheet; }
		}

		/// <summary>
		/// New ActiveTab index.
		/// </summary>
		public int TabIndex
		{
			get { return _activeTabIndex; }
		}
	}
}
