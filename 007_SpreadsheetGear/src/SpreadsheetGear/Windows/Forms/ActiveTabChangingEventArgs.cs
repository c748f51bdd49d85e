/*
 * Carries the sheet and tab index for a pending active tab change, both set once by the internal
 * constructor. It also holds a writable Cancel flag that starts false for handlers to set.
 */
using System;

namespace SpreadsheetGear.Windows.Forms
{
	/// <summary>Event arguments for the <see cref="WorkbookView.ActiveTabChanging"/> event.</summary>
	public class ActiveTabChangingEventArgs : EventArgs
	{
		private ISheet _sheet;
		private int _activeTabIndex;
		private bool _cancel;
		internal ActiveTabChangingEventArgs(ISheet sheet, int activeTabIndex)
			{ _sheet = sheet; _activeTabIndex=activeTabIndex; }
		public bool Cancel
		              { get { return _cancel; } set { _cancel = value; } }
		public ISheet Sheet
		              { get { return _sheet; } }
		public int TabIndex
		              { get { return _activeTabIndex; } }
	}
}
