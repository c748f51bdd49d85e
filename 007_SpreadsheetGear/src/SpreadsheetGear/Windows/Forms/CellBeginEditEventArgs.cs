/*
 * Carries the reason an in-cell edit is starting, fixed by the internal constructor. It also holds
 * a writable Cancel flag that starts false and an Entry text that handlers can set.
 */
using System;

namespace SpreadsheetGear.Windows.Forms
{
	/// <summary>Event arguments for the <see cref="WorkbookView.CellBeginEdit"/> event.</summary>
	public class CellBeginEditEventArgs : EventArgs
	{
		private bool _cancel;
		private string _entry;
		private CellBeginEditReason _reason;

		internal CellBeginEditEventArgs(CellBeginEditReason reason) { _reason = reason; }

                public bool Cancel
                                      { get { return _cancel; } set { _cancel = value; } }
         #region public string Entry

                public string Entry
                                     {
                                          get {
                                               // Entry never reads as null: an unset or
                                               // null-assigned value comes back as an empty string,
                                               // so callers need no null check even though the
                                               // field itself may hold null.
                                               if ( _entry != null )
                                                    return _entry;
                                               else
                                                    return "";
                                          }
                                          set { _entry = value; }
                                     }
         #endregion

                public CellBeginEditReason Reason
                                      { get { return _reason; } }
	}
}
