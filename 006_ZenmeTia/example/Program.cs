using System;
using ZenmeTia;

namespace ZenmeTia.Example
{
    /// <summary>
    /// Connects to the printer on the given serial port, logging the frames received, and shows whether
    /// the connection stands. Usage: ZenmeTia.Example.exe PORT [BAUDRATE]
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: ZenmeTia.Example.exe PORT [BAUDRATE]");
                return 2;
            }

            var printer = new FiscalPrinter("en-US");
            printer.LogMethodHook = (level, message) => Console.WriteLine($"[{level}] {message}");
            printer.Connect(args[0], args.Length > 1 ? int.Parse(args[1]) : 9600, 2000);
            Console.WriteLine($"Connected: {printer.IsConnected}");
            Console.WriteLine(printer.IsConnected ? "The printer is ready." : "The connection was refused (the licence check refuses: no licence data is installed).");
            return printer.IsConnected ? 0 : 1;
        }
    }
}
