// Stand-in support, not part of the driver: loads shim/serialshim.c into this Mono process.
using System;
using System.Runtime.InteropServices;

namespace FiscalPrinterStandIn
{
    /// <summary>
    /// Mono's SerialPort cannot open a pseudo-terminal on its own (it fails setting the modem
    /// lines). A program started with LD_PRELOAD=libserialshim.so needs nothing more; a process
    /// already running, such as a test runner, calls Install once before it opens a port.
    /// </summary>
    public static class SerialShim
    {
        private static readonly object Gate = new object();
        private static bool installed;

        public static void Install()
        {
            lock (Gate)
            {
                if (!installed && serialshim_install() == 0)
                {
                    throw new InvalidOperationException("libMonoPosixHelper was not found; the serial shim is not installed");
                }

                installed = true;
            }
        }

        [DllImport("libserialshim.so")]
        private static extern int serialshim_install();
    }
}
