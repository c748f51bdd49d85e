using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Fenmetia.XDIF
{
    /// <summary>
    /// Provides a COM enabled helper class to work with the Excel Addin settings XLSTART
    /// </summary>
    internal class COMExcelAddInHelper
    {
        private string _xlaPath;

        private IEnumerable<string> _xlaNames;

        /// <summary>
        /// Late-bound Excel.Application instance. It is never set back to null after quitting, so
        /// once it is set, Initialise skips starting Excel and reuses the startup path read the
        /// first time.
        /// </summary>
        private object _application;

        private string _startupPath;

        // api to extract window pid
        [DllImport("user32.dll", SetLastError = true)]
        static extern int GetWindowThreadProcessId(IntPtr hwnd, ref int lpdwProcessId);

        public COMExcelAddInHelper()
        {
            _xlaPath = "";
            _xlaNames = new string[] { "" };
            _application = null;
            _startupPath = "";
        }

        /// <summary>
        /// Creates the Excel object required for use
        /// </summary>
        /// <param name="checkXLAExists"></param>
        /// <exception cref="InvalidOperationException"></exception>
        /// <remarks></remarks>
        private void Initialise(bool checkXLAExists)
        {

            // RemoveAddIn passes false, so removal never depends on the source file existing.
            if (checkXLAExists & !File.Exists(_xlaPath))
            {
                throw new InvalidOperationException(string.Format("Unable to find {0}.", _xlaPath));
            }

            //Create the Excel COM object if it not already created
            if (_application == null)
            {

                // go look for the Excel Application object via its ProgId and create it (COM on
                // Windows; a class with that [ProgId] beside the program under Mono):
                var xlApp = Interaction.CreateObject("Excel.Application");

                if (xlApp is null)
                {
                    throw new InvalidOperationException("Unable to find Excel.");
                }

                try
                {
                    // Excel is started only to read StartupPath. It is hidden and its alerts are
                    // turned off first, and the finally block quits it even if a property call
                    // throws.
                    _application = xlApp;
                    // Set the Visible to False, to make sure the application hides when the 
                    //internal methods quit. Set DisplayAlerts to False, to make sure no popups 
                    //show up when stuff happens.
                    NewLateBinding.LateSet(_application, null, "Visible", new object[] { false }, null, null);
                    NewLateBinding.LateSet(_application, null, "DisplayAlerts", new object[] { false }, null, null);
                    // get the startup path for the installation
                    _startupPath = Conversions.ToString(NewLateBinding.LateGet(_application, null, "StartupPath", new object[] { }, null, null, null));
                }
                finally
                {
                    // quit when we've finished for the day.
                    SafeQuitExcel();
                }
            }

            // If creating Excel threw, _application stays null and the next call tries again. If
            // Excel started but StartupPath came back blank, every later call ends here.
            if (string.IsNullOrWhiteSpace(_startupPath))
            {
                throw new InvalidOperationException("Excel startup path is unknown.");
            }

        }

        /// <summary>
        /// Add the specified Add-In to the Addin settings
        /// </summary>
        /// <param name="xlaPath"></param>
        /// <exception cref="ArgumentNullException"></exception>
        /// <remarks></remarks>
        internal void AddAddIn(string xlaPath)
        {
            if (string.IsNullOrWhiteSpace(xlaPath))
            {
                throw new ArgumentNullException("xlaPath");
            }

            _xlaPath = xlaPath;

            Initialise(true);

            try
            {
                var xlaName = Path.GetFileName(xlaPath);
                // Overwrite is on, so reinstalling replaces a copy already in the startup folder.
                // For example, C:\App\Solution 7.xla lands as <StartupPath>\Solution 7.xla.
                File.Copy(xlaPath, Path.Combine(_startupPath, xlaName), true);
                Trace.WriteLine(string.Format("'{0}' copied to XLSTART", xlaName));
            }
            catch (Exception ex)
            {

                {
                    // The failure is traced and rethrown. Installer.Install logs it and carries
                    // on.
                    Trace.WriteLine(ex.Message);
                    throw;
                }
            }
        }

        /// <summary>
        /// Removes the specified Add-Ins from the Excel Addin settings
        /// </summary>
        /// <param name="xlaNames"></param>
        /// <exception cref="ArgumentNullException"></exception>
        /// <remarks></remarks>
        internal void RemoveAddIns(IEnumerable<string> xlaNames)
        {
            // An empty sequence is rejected with the same exception as null.
            if (xlaNames == null || xlaNames.Count() == 0)
            {
                throw new ArgumentNullException("xlaNames");
            }

            foreach (var xlaName in xlaNames)
            {
                RemoveAddIn(xlaName);
            }
        }

        /// <summary>
        /// Removes the specified Add-In from Excel Addin settings
        /// </summary>
        /// <param name="xlaName"></param>
        /// <exception cref="ArgumentNullException"></exception>
        /// <remarks></remarks>
        internal void RemoveAddIn(string xlaName)
        {
            if (string.IsNullOrWhiteSpace(xlaName))
            {
                throw new ArgumentNullException("xlaName");
            }

            Initialise(false);

            try
            {
                // Only the file name is joined to the startup folder. A file that is not there is
                // not an error.
                var xlaPath = Path.Combine(_startupPath, xlaName);

                if (File.Exists(xlaPath))
                {
                    Trace.WriteLine(string.Format("'{0}' found", xlaName));
                    File.Delete(xlaPath);
                    Trace.WriteLine(string.Format("'{0}' deleted", xlaName));
                }
            }
            catch (Exception ex)
            {

                {
                    Trace.WriteLine(ex.Message);
                    throw;
                }
            }
        }

        /// <summary>
        /// Helper method to clean up after Excel.
        /// </summary>
        /// <param name="comObject"></param>
        /// <remarks></remarks>
        private void CleanUpComObject(object comObject)
        {
            if (comObject != null && Marshal.IsComObject(comObject))
            {
                // Setting the parameter to null clears only this local copy. The caller's
                // reference is unchanged.
                Marshal.ReleaseComObject(comObject);
                comObject = null;
            }
        }

        /// <summary>
        /// Safely exit the Excel application
        /// </summary>
        /// <remarks></remarks>
        private void SafeQuitExcel()
        {

            if (_application is object)
            {
                // The window handle must be read before Quit and release, because the COM object
                // cannot be used afterwards. Excel then gets 5000 ms to exit on its own before its
                // process is killed.
                var excelProcess = GetExcelProcess(Conversions.ToInteger(NewLateBinding.LateGet(_application, null, "Hwnd", new object[] { }, null, null, null)));
                QuitAndCleanUp(_application);
                KillProcess(excelProcess, 5000);
            }
        }

        /// <summary>
        /// Safely quite the Excel application
        /// </summary>
        /// <param name="comObject"></param>
        /// <remarks></remarks>
        private void QuitAndCleanUp(object comObject)
        {
            try
            {
                // A failed Quit is only traced. The object is still released in finally, and the
                // wait and kill still follow.
                NewLateBinding.LateCall(comObject, null, "Quit", new object[] { }, null, null, null, true);
            }
            catch (Exception ex)
            {

                {
                    Trace.WriteLine(string.Format("Unable to close Excel - {0}.", ex.Message));
                    Information.Err().Clear();
                }
            }
            finally
            {
                CleanUpComObject(comObject);
            }
        }

        /// <summary>
        /// Retrieves the Excels' process
        /// </summary>
        /// <param name="hWnd"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        private System.Diagnostics.Process GetExcelProcess(int hWnd)
        {
            System.Diagnostics.Process excelProcess = null;

            try
            {
                // Get the Excel process - window handles are unique throughout the system so this search will 
                // be reasonably quick.
                // .NET 4 does not provide many options of aquiring the process, need to use some other api's
                excelProcess = GetExcelProcessFromWinApi(hWnd);
            }
            catch (Exception ex)
            {
                // Any failure yields null, which KillProcess treats as nothing to wait for.
                Trace.WriteLine(string.Format("Unable to get Excel's process - {0}.", ex.Message));
                Information.Err().Clear();
            }
            return excelProcess;

        }

        /// <summary>
        /// Kills the specified Excel process
        /// </summary>
        /// <param name="excelProcess"></param>
        /// <param name="timeout"></param>
        /// <remarks></remarks>
        private void KillProcess(System.Diagnostics.Process excelProcess, int timeout)
        {
            try
            {
                // If Excel will not close of its own accord, then we need to kill the process.
                if (excelProcess is object)
                {
                    // WaitForExit returns false once the timeout in milliseconds runs out, and
                    // only then is the process killed. Errors are traced and swallowed so cleanup
                    // never fails the caller.
                    if (!excelProcess.WaitForExit(timeout))
                    {
                        excelProcess.Kill();
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(string.Format("Unable to stop Excel's process - {0}.", ex.Message));
                Information.Err().Clear();
            }
        }

        /// <summary>
        /// Retrieves the excel process via Win api
        /// </summary>
        /// <param name="hWnd"></param>
        /// <returns></returns>
        private Process GetExcelProcessFromWinApi(int hWnd)
        {
            int excelPid = new int();
            // The return value is the thread id and is discarded. The process id comes back
            // through excelPid.
            _ = GetWindowThreadProcessId(new IntPtr(hWnd), ref excelPid);
            return Process.GetProcessById(excelPid);
        }
    }

}
