/*
 * Turns booleans and the spreadsheet enum values into objects, reusing preallocated static boxes
 * so repeated calls return the same instance instead of allocating. Each enum overload casts its
 * value to int and uses it as an index into a fixed table. Doubles and ints are boxed by the
 * language on every call. All members are static, and the private constructor blocks instances.
 */
using System;
using System.Runtime.CompilerServices;
using System.Reflection;
using System.Diagnostics.CodeAnalysis;

[assembly: CLSCompliant(true), AssemblyVersion("7.4.33.102")]

internal class ValueBoxer
{
	internal static readonly object QuoteChar = '\'';

	internal static readonly object NullChar = '\0';

	internal static readonly object ZeroDouble = 0d;

	private static readonly object FalseBox = false;

	/// <summary>
	/// Each enum table must hold every member at the index equal to its integer value, because the
	/// Box overloads index by that cast. Moving an entry makes Box return a different member.
	/// </summary>
	private static readonly object[] BorderWeights = new object[] { SpreadsheetGear.BorderWeight.Hairline, SpreadsheetGear.BorderWeight.Thin, SpreadsheetGear.BorderWeight.Medium, SpreadsheetGear.BorderWeight.Thick };

	private static readonly object[] LineStyles = new object[] { SpreadsheetGear.LineStyle.None, SpreadsheetGear.LineStyle.DashDotDot, SpreadsheetGear.LineStyle.DashDot, SpreadsheetGear.LineStyle.Dot, SpreadsheetGear.LineStyle.Dash, SpreadsheetGear.LineStyle.SlantDashDot, SpreadsheetGear.LineStyle.Continuous, SpreadsheetGear.LineStyle.Double };

	private static readonly object[] HAligns = new object[] { SpreadsheetGear.HAlign.General, SpreadsheetGear.HAlign.Left, SpreadsheetGear.HAlign.Center, SpreadsheetGear.HAlign.Right, SpreadsheetGear.HAlign.Fill, SpreadsheetGear.HAlign.Justify, SpreadsheetGear.HAlign.CenterAcrossSelection, SpreadsheetGear.HAlign.Distributed };

	private static readonly object TrueBox = true;

	private static readonly object[] UnderlineStyles = new object[] { SpreadsheetGear.UnderlineStyle.None, SpreadsheetGear.UnderlineStyle.Single, SpreadsheetGear.UnderlineStyle.Double, SpreadsheetGear.UnderlineStyle.SingleAccounting, SpreadsheetGear.UnderlineStyle.DoubleAccounting };

	private static readonly object[] VAligns = new object[] { SpreadsheetGear.VAlign.Top, SpreadsheetGear.VAlign.Center, SpreadsheetGear.VAlign.Bottom, SpreadsheetGear.VAlign.Justify };

	private static readonly object[] ValueErrors = new object[] { SpreadsheetGear.ValueError.None, SpreadsheetGear.ValueError.Null, SpreadsheetGear.ValueError.Div0, SpreadsheetGear.ValueError.Value, SpreadsheetGear.ValueError.Ref, SpreadsheetGear.ValueError.Name, SpreadsheetGear.ValueError.Num, SpreadsheetGear.ValueError.NA };

	/// <summary>
	/// Returns one of two shared boxes, so equal inputs yield the same object and a reference
	/// comparison against TrueBox or FalseBox holds.
	/// </summary>
	internal static object Box(bool value)
	{
		object result;
		if (!value)
		{
			result = FalseBox;
			return result;
		}
		result = TrueBox;
		return result;
	}

	internal static object Box(SpreadsheetGear.BorderWeight value)
	{
		// An integer value outside 0 to 3 throws IndexOutOfRangeException instead of returning a
		// box.
		return BorderWeights[(int)value];
	}

	internal static object Box(double value)
	{
		// Unlike the table lookups, this allocates a new box on each call, even for 0.
		return value;
	}

	internal static object Box(SpreadsheetGear.HAlign value)
	{
		return HAligns[(int)value];
	}

	internal static object Box(int value)
	{
		return value;
	}

	internal static object Box(SpreadsheetGear.LineStyle value)
	{
		return LineStyles[(int)value];
	}

	internal static object Box(SpreadsheetGear.UnderlineStyle value)
	{
		return UnderlineStyles[(int)value];
	}

	internal static object Box(SpreadsheetGear.VAlign value)
	{
		return VAligns[(int)value];
	}

	internal static object Box(SpreadsheetGear.ValueError value)
	{
		return ValueErrors[(int)value];
	}

	/// <summary>
	/// Private so the class serves only as a holder of static helpers.
	/// </summary>
	private ValueBoxer()
	{
	}
}
