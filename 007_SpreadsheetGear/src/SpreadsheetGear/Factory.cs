using System;
using System.Globalization;

namespace SpreadsheetGear
{
	/// <summary>
	/// Class used to create new instances of SpreadsheetGear.
	/// </summary>
	public class Factory 
	{
		#region Static Variables
		private static volatile bool	_checkedVersion;
		private static volatile bool	_isSufficientVersion;
		#endregion

		#region Constructors
		/// <summary>
		/// Only the static members are used; instances cannot be created.
		/// </summary>
		private Factory()
		{
		}
		#endregion

		#region Static Methods
		/// <summary>
		/// Passively check to see if the .NET Framework is sufficiently
		/// modern to support SpreadsheetGear.  If not, then throw an exception.
		/// </summary>
		public static void CheckFramework() 
		{
			// Throws a plain Exception, not a more specific type.
			if(!IsSufficientFramework())
				throw new Exception("SpreadsheetGear 2012 requires the Microsoft .NET Framework 2.0.50727.42 or later.");
		}


		/// <summary>
		/// Determine whether the .NET Framework is sufficiently modern to support 
		/// SpreadsheetGear.  Calls to this function are cached, assuming that nothing
		/// else is being loaded to change the framework once it has been loaded once.
		/// This is a tad faster than calling System.Environment.Version each time
		/// and comparing that with the required version.
		/// </summary>
		/// <returns>True if the framework is sufficient; false otherwise.</returns>
		public static bool IsSufficientFramework()
		{
			// Once the check has run, the cached answer is returned even if the runtime check
			// would now differ.
			if(!_checkedVersion)
			{
				Version version = System.Environment.Version;
				int major = version.Major;
				int minor = version.Minor;
				int build = version.Build;
				int revision = version.Revision;

				// The nested tests compare major, minor, build and revision in that order against
				// 2.0.50727.42. So 2.0.50727.42 and any 4.x pass, while 2.0.50727.41 fails.
				if(major > 2)
					_isSufficientVersion = true;
				else if(major >= 2)
				{
					if(minor > 0)
						_isSufficientVersion = true;
					else if(build > 50727)
						_isSufficientVersion = true;
					else if(build >= 50727)
					{
						if(revision >= 42)
							_isSufficientVersion = true;
					}
				}
				// Set after _isSufficientVersion. Because both fields are volatile, a thread that
				// sees this flag also sees the stored result.
				_checkedVersion = true;
			}
			return _isSufficientVersion;
		}

		#region GetWorkbook
        /// <summary>
        /// Return a new empty workbook using the current culture.
        /// </summary>
        /// <returns>The new workbook.</returns>
        public static IWorkbook GetWorkbook()
        {
            CheckFramework();
            // Every call builds its own workbook set, so workbooks from separate calls never share
            // one.
            return new CalcEngine().Workbooks.Add();
        }

        /// <summary>
        /// Return a new empty workbook using the specified culture.
        /// </summary>
        /// <param name="cultureInfo">The culture of the new workbook.</param>
        /// <returns>The new workbook.</returns>
        public static IWorkbook GetWorkbook(CultureInfo cultureInfo)
        {
            CheckFramework();
            return new CalcEngine(cultureInfo).Workbooks.Add();
        }

        /// <summary>
        /// Return an existing workbook using the current culture.
		/// </summary>
		/// <param name="filename">A string containing the name of the file 
        /// to open.</param>
        /// <returns>The new workbook.</returns>
        public static IWorkbook GetWorkbook(string filename)
        {
            CheckFramework();
            // Open runs only after the framework check has passed, so an outdated runtime fails
            // here before any file is read.
            return new CalcEngine().Workbooks.Open(filename);
        }

        /// <summary>
        /// Return an existing workbook using the specified culture.
		/// </summary>
		/// <param name="filename">A string containing the name of the file 
        /// to open.</param>
		/// <param name="cultureInfo">The culture of the new workbook.</param>
		/// <returns>The new workbook.</returns>
		public static IWorkbook GetWorkbook(string filename, CultureInfo cultureInfo)
        {
            CheckFramework();
            return new CalcEngine(cultureInfo).Workbooks.Open(filename);
        }

        /// <summary>
        /// Return a new empty WorkbookSet using the current culture.
		/// </summary>
		/// <returns>The new WorkbookSet.</returns>
		public static IWorkbookSet GetWorkbookSet()
        {
            CheckFramework();
            return new CalcEngine();
        }

        /// <summary>
        /// Return a new empty WorkbookSet using the specified culture.
		/// </summary>
		/// <param name="cultureInfo">The culture of the workbooks in the 
		/// new WorkbookSet.</param>
		/// <returns>The new WorkbookSet.</returns>
		public static IWorkbookSet GetWorkbookSet(CultureInfo cultureInfo)
        {
            CheckFramework();
            return new CalcEngine(cultureInfo);
        }
		#endregion
		#endregion
	}
}
