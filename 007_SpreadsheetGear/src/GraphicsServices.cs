/// <summary>
/// The graphics platform the component draws with. A known system colour asks it for the resolver
/// that gives the colour's ARGB value; on this platform that is System.Drawing's own system colour,
/// read each time so that desktop colour changes are followed.
/// </summary>
internal sealed class GraphicsServices
{
	private static readonly GraphicsServices current = new GraphicsServices();

	internal static GraphicsServices GetCurrent()
	{
		return current;
	}

	internal SystemColorResolver GetColorResolver()
	{
		return new SystemColorResolver();
	}
}

internal class SystemColorResolver
{
	internal virtual int GetColorIndex(SpreadsheetGear.Color.KnownColor knownColor)
	{
		return SpreadsheetGear.Drawing.Color.GetDrawingColor(knownColor).ToArgb();
	}
}
