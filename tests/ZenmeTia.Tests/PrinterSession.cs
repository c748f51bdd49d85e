using System;
using System.IO.Ports;
using System.Reflection;
using FiscalPrinterStandIn;
using ZenmeTia;

namespace ZenmeTia.Tests
{
    /// <summary>
    /// A driver connected to a fresh stand-in printer. Connect reads the tax rates and ends in
    /// the licence refusal, which closes the port; the session then opens the driver's own port
    /// as a passed check would, so the jobs run behind the check.
    /// </summary>
    internal sealed class PrinterSession : IDisposable
    {
        public PrinterSession()
        {
            SerialShim.Install();
            Device = new PrinterDevice();
            Printer = new FiscalPrinter("en-US");
            Printer.Connect(Device.PortName, 9600, 3000);
            PortOf(Printer).Open();
        }

        public PrinterDevice Device { get; }

        public FiscalPrinter Printer { get; }

        public static SerialPort PortOf(FiscalPrinter printer)
        {
            return (SerialPort)typeof(FiscalPrinter)
                .GetField("_serialPort", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(printer);
        }

        public void Dispose()
        {
            Printer.Disconnect();
            Device.Dispose();
        }
    }
}
