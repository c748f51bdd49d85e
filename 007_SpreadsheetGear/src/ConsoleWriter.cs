/*
 * Sends every write through the shared Output writer, which starts as Console.Out and can be
 * replaced to redirect all calls at once.
 */
using System;
using System.IO;

internal class ConsoleWriter
{
	internal static void Write(string text)
	{
		ConsoleWriter.Output.Write(text);
	}

	internal static void Write(object value)
	{
		ConsoleWriter.Output.Write(value);
	}

	internal static void Write(string format, params object[] args)
	{
		ConsoleWriter.Output.Write(format, args);
	}

	internal static void WriteLine()
	{
		ConsoleWriter.Output.WriteLine("");
	}

	internal static void WriteLine(string text)
	{
		ConsoleWriter.Output.WriteLine(text);
	}

	internal static void WriteLine(object value)
	{
		ConsoleWriter.Output.WriteLine(value);
	}

	internal static void WriteLine(string format, params object[] args)
	{
		ConsoleWriter.Output.WriteLine(format, args);
	}

	/// <summary>
	/// volatile makes each call read the field's current writer, so a replacement made on one
	/// thread reaches later calls on others.
	/// </summary>
	internal static volatile TextWriter Output = Console.Out;
}
