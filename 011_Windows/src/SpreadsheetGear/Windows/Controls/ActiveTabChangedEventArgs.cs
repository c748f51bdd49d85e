namespace SpreadsheetGear.Windows.Controls
{
	using System;

	/// <summary>
	/// Event args for the WorkbookView ActiveTabChanged event.
	/// </summary>
	/// <see cref="WorkbookView.ActiveTabChanged"/>
	public class ActiveTabChangedEventArgs : EventArgs
	{
		ISheet _sheet;
		int _activeTabIndex;

		/// <summary>
		/// Created only inside the library; handlers can read the sheet and new tab index but
		/// cannot change them.
		/// </summary>
		internal ActiveTabChangedEventArgs(ISheet sheet, int activeTabIndex)
		{
			_sheet = sheet;
			_activeTabIndex = activeTabIndex;
		}

		/// <summary>
		/// Gets the sheet that changed the ActiveTab.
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
