/*
 * Builds the error for gradient stop access on shapes without gradient fill.
 */
using System;

internal static class GradientStopErrors
{
	internal static Exception GradientStopsError()
	{
		throw new InvalidOperationException("Gradient stops can only be accessed on shapes with gradient fill.");
	}
}
