using System;

/// <summary>
/// Makes the text measurements the sheets of a workbook set lay out and fit their cells with:
/// GDI+ measurements on a one-pixel surface, whatever the set's host.
/// </summary>
internal partial class ShapeView
{
	private static readonly ShapeView gdi = new ShapeView();

	internal static ShapeView ᜀ(AlignmentKind host, IWorkbookEventSink events)
	{
		return gdi;
	}

	/// <summary>
	/// Whether measurements already made can be used again: they were made for the same digit
	/// width, zoom and standard font.
	/// </summary>
	internal bool jvm(TextMetrics metrics, bool wide, int zoom, FontSpec font)
	{
		return metrics != null && metrics.MatchesFormat(wide, zoom, font);
	}

	internal TextMetrics ᤞ()
	{
		return new GdiPainter();
	}
}
