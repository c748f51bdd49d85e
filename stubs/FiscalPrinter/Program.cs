// Stand-in for the fiscal printer, not part of the driver: runs the printer on a
// pseudo-terminal until Enter is pressed or stdin closes.
using System;

namespace FiscalPrinterStandIn
{
    internal static class Program
    {
        private static void Main()
        {
            using (var device = new PrinterDevice())
            {
                Console.WriteLine(device.PortName);
                Console.Out.Flush();
                Console.ReadLine();
                foreach (var line in device.Journal)
                {
                    Console.Error.WriteLine("printed: " + line);
                }
            }
        }
    }
}
