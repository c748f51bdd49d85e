/*
 * Pairs a spreadsheet color with a WPF solid brush that is built from it once, at construction.
 */
using SpreadsheetGear;
using SWM = System.Windows.Media;

internal class SolidFill : BrushWrapper
{
	private Color color;

	private SWM.SolidColorBrush brush;

	internal override Color Color
	{
		get
		{
			return color;
		}
	}

	internal override SWM.Brush Brush
	{
		get
		{
			return brush;
		}
	}

	internal SolidFill(Color color)
	{
		this.color = color;
		brush = new SWM.SolidColorBrush(SpreadsheetWpfConverter.ToWpfColor(color));
	}

	internal override bool MatchesBrush(SWM.Brush other)
	{
		// A brush that is not a solid color brush never matches, and solid ones are compared by
		// ARGB value.
		return other is SWM.SolidColorBrush solidColorBrush && SpreadsheetWpfConverter.ColorEqualsArgb(solidColorBrush.Color, Color);
	}
}
