using System;
using System.Diagnostics;

/// <summary>
/// The library's diagnostic log: messages go to the trace listeners (System.Diagnostics.Trace),
/// prefixed with the component name, so a host that configures no listener sees nothing.
/// </summary>
internal static class Log2
{
    private const string Category = "SpreadsheetGear";

    /// <summary>
    /// Something the library could not do as asked but worked around, such as a format feature a
    /// file type cannot hold.
    /// </summary>
    internal static void Warn(string message)
    {
        Trace.TraceWarning(Category + ": " + message);
    }

    /// <summary>
    /// An unexpected failure the library recovered from, with the exception text in the message.
    /// </summary>
    internal static void Error(string message)
    {
        Trace.TraceError(Category + ": " + message);
    }
}
