using System;
using System.Diagnostics;
using System.Linq;




namespace Fenmetia.XDIF
{
    /// <summary>
    /// Provides helper methods for managing the Excel.EXE process.
    /// </summary>
    public class ProcessHelpers
    {
        /// <summary>
        /// Checks if the Excel process is running.
        /// </summary>
        /// <returns></returns>
        public static bool IsExcelRunning()
        {
            return GetExcelProcesses().Any();
        }


        /// <summary>
        /// Checks if the Excel process is running on the specified user session.
        /// </summary>
        /// <param name="sessionId"></param>
        public static bool IsExcelRunning(int sessionId)
        {
            return GetExcelProcesses(sessionId).Any();
        }


        /// <summary>
        /// Checks if the Excel process is running on the current user session.
        /// </summary>
        public static bool IsExcelRunningOnCurrentUserSession()
        {
            return GetExcelProcesses(GetCurrentUserSessionId()).Any();
        }


        /// <summary>
        /// Closes all Excel processes running on the current system.
        /// </summary>
        public static void KillExcel()
        {
            // This has no session filter, so it also ends Excel processes belonging to other users
            // on the machine.
            KillProcesses(GetExcelProcesses());
        }


            /// <summary>
            /// Closes all Excel processes running in the specified session.
            /// </summary>
            /// <param name="sessionId">The ID of the current user session.</param>
            public static void KillExcel(int sessionId)
            {
                KillProcesses(GetExcelProcesses(sessionId));
            }


            /// <summary>
            /// Closes all Excel processes running in the current user session.
            /// </summary>
            public static void KillExcelOnCurrentUserSession()
            {
                KillExcel(GetCurrentUserSessionId());
            }


            // Returns the SessionId of the current process. This allows you to identify the user (terminal) session.
            // Context: In MS TS (Terminal Server), when more than one user logs on to the same machine,
            // they each start an independant session. In the user-level process list, their own shells and programs
            // will be listed with a unique SessionId for each user session.
            private static int GetCurrentUserSessionId()
            {
                return Process.GetCurrentProcess().SessionId;
            }


            private static Process[] GetExcelProcesses()
            {
                // The name is matched without ".exe". An empty array means no Excel is running, so
                // Any() is false.
                return Process.GetProcessesByName("EXCEL");
            }


            private static Process[] GetExcelProcesses(int sessionId)
            {
                // Session 0 is the Windows services session. When this tool runs there, the
                // current-session check throws instead of returning false. Off Windows every
                // process reports session 0.
                if (sessionId < 1 && Environment.OSVersion.Platform == PlatformID.Win32NT)
                {
                    throw new ArgumentException("Invalid sessionId. Must be greater than zero.");
                }
                return GetExcelProcesses().Where(p => p.SessionId == sessionId).ToArray();
            }


            private static void KillProcess(Process p)
            {
                // Kill only requests termination. WaitForExit blocks, with no timeout, until Excel
                // has actually exited, so later registry changes do not race a live instance.
                p.Kill();
                p.WaitForExit();
            }


            private static void KillProcesses(Process[] processes)
            {
                // Processes are ended one after another. An exception from one stops the loop and
                // leaves the rest running.
                foreach (var p in processes)
                {
                    KillProcess(p);
                }
            }
        }
    }
