using System.Windows.Media;
using SpreadsheetGear.Shapes;

internal abstract class GradientFillBase : BrushWrapper
{
	private FillContext gradient;
	
	protected GradientFillBase(FillContext gradient)
	{	
		this.gradient = gradient;
	}
	/// <summary>
	/// A gradient has no single color, so it reports Colors.Empty.
	/// </summary>
	internal override SpreadsheetGear.Color FillColor()
	{
		return SpreadsheetGear.Colors.Empty;
	}
	internal abstract class GradientFillBuilderBase : FillBase
	{
		protected abstract FillFormat BuildBrush(GradientStopCollection gradientCollection);
		
		internal GradientFillBuilderBase(IFillFormat format, GradientKind workbookGradientType, FillFormatHost.FillFormatOwner renderer) : base(format, workbookGradientType, renderer, true)
		{
		}
		internal override bool UsesTransparency()
		{
			return false;
		}
		internal override FillFormat BuildFill()
		{
			// Stops keep their order, and each Position becomes the WPF Offset unchanged. No stops
			// gives an empty collection.
			GradientStopData[] workbookGradientStops = base.GradientStops();
			var count = workbookGradientStops.Length;
			System.Windows.Media.GradientStopCollection gc = new System.Windows.Media.GradientStopCollection();
			for(int i = 0; i < count; i++)
			{
				var workbookGradientStop = workbookGradientStops[i];
				System.Windows.Media.GradientStop gs = new System.Windows.Media.GradientStop();
				gs.Color = SpreadsheetWpfConverter.KnownColorToWpfColor(workbookGradientStop.StopColor());
				gs.Offset = workbookGradientStop.Position();
				gc.Add(gs);
			}
			return BuildBrush(gc);
		}
		/// <summary>
		/// The argument must be a GradientFillBase, or the cast throws. The builder's current
		/// context replaces the stored one.
		/// </summary>
		internal override void AttachContext(FillFormat gradientBrush)
		{
			((GradientFillBase)gradientBrush).gradient = base.Context();
		}
	}
}
