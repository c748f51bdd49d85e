/*
 * Carries the sheet and tab index reported by the active tab changed event; the internal
 * constructor sets both once, and they are exposed read-only.
 */
using System;

namespace SpreadsheetGear.Windows.Forms
{
	/// <summary>Event arguments for the <see cref="WorkbookView.ActiveTabChanged"/> event.</summary>
	public class ActiveTabChangedEventArgs : EventArgs
	{
		private ISheet _sheet;
		private int _activeTabIndex;
		internal ActiveTabChangedEventArgs(ISheet sheet, int activeTabIndex)
			{ _sheet = sheet; _activeTabIndex=activeTabIndex; }
		public ISheet Sheet
		              { get { return _sheet; } }
		public int TabIndex
		              { get { return _activeTabIndex; } }
	}
}
