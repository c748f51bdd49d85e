/*
 * Checks conditions and throws AssertionException when one is false. Assert checks in every build,
 * while calls to the AssertInDebug overloads are removed by the compiler unless DEBUG is defined.
 * Every failure goes through Fail, which chooses the exception constructor.
 */
using System;
using System.Diagnostics;

internal class AssertHelper
{
	public class AssertionException : Exception
	{
		public AssertionException()
			: base("SG.Diagnostics.Debug.AssertionException")
		{
		}

		/// <summary>
		/// Appends the message after a colon, so "bad index" yields the prefix followed by ":bad
		/// index".
		/// </summary>
		public AssertionException(string message)
			: base("SG.Diagnostics.Debug.AssertionException:" + message)
		{
		}
	}

	internal static volatile bool VolatileGuard;

    internal static void Log(string message)
	{
	}

    [Conditional("DEBUG")]
	internal static void AssertInDebug(bool condition)
	{
		if (!condition)
		{
			Fail(null);
		}
	}

	internal static void Assert(bool condition)
	{
		if (!condition)
		{
			Fail(null);
		}
	}

    private static void Fail(string message)
	{

        bool debugStop = VolatileGuard;
		// A null message, as passed by the one-argument overloads, produces the bare prefix with
		// no colon.
		if (message == null)
		{
			throw new AssertHelper.AssertionException();
		}
		throw new AssertHelper.AssertionException(message);
	}

    [Conditional("DEBUG")]
	internal static void AssertInDebug(bool condition, string message)
	{
		if (!condition)
		{
			Fail(message);
		}
	}

	internal static void Assert(bool condition, string message)
	{
		if (!condition)
		{
			Fail(message);
		}
	}
}
