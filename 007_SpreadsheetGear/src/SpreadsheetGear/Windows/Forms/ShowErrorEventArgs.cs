/*
 * Lets an error's caption and message reach handlers, and lets a handler set Handled to report
 * that it dealt with the error. Both text properties return an empty string in place of null.
 */
using System;

namespace SpreadsheetGear.Windows.Forms
{
	/// <summary>
	/// ShowErrorEventArgs
	/// </summary>
	public class ShowErrorEventArgs : EventArgs 
	{
		#region Public properties

		/// <summary>
		/// Caption
		/// </summary>
		public string Caption 
		{
			// A null or unset caption reads back as "", so callers need no null check; assigning
			// null is still accepted.
			get { return _caption != null ? _caption : ""; } 
			set { _caption = value;						   }
		}

		/// <summary>
		/// Handled
		/// </summary>
		public bool Handled 
		{
			get { return _handled;	 }
			set { _handled = value;	}
		}

		/// <summary>
		/// Message
		/// </summary>
		public string Message 
		{
			get { return _message != null ? _message : ""; } 
			set { _message = value;						   }
		}
		#endregion

		#region Public constructors

		/// <summary>
		/// Default constructor.
		/// </summary>
		public ShowErrorEventArgs() { }
		#endregion

		#region Private implementation

		/// <summary>
		/// A new instance starts with Handled false and both strings unset, so Caption and Message
		/// read back as "".
		/// </summary>
		bool _handled;
		string _message;
		string _caption;
		#endregion
	}
}
