/*
 * Wraps a WPF gradient brush with the fill settings it was built from. It reports an empty color
 * because a gradient has no single color. The nested builder turns the format's stops into a WPF
 * GradientStopCollection and passes it to a subclass's BuildBrush, which chooses the brush shape.
 */
using System.Windows.Media;
using SpreadsheetGear.Shapes;

internal abstract class GradientFillBase : BrushWrapper
{
	private FillSettings gradient;
	
	protected GradientFillBase(FillSettings gradient)
	{	
		this.gradient = gradient;
	}
	internal override SpreadsheetGear.Color Color
	{
		get { return SpreadsheetGear.Colors.Empty; }
	}
	internal abstract class GradientFillBuilderBase : FillFormatBase
	{
		protected abstract ChartItem BuildBrush(System.Windows.Media.GradientStopCollection gradientCollection);
		
		internal GradientFillBuilderBase(IFillFormat format, FillFlipMode workbookGradientType, ShapeFormatting.ShapeFormat renderer) : base(format, workbookGradientType, renderer, true)
		{
		}
		internal override bool IsGradient()
		{
			return false;
		}
		/// <summary>
		/// Stops are copied in array order, each with its converted color and offset. An empty stop
		/// array gives an empty collection, which is still passed to BuildBrush.
		/// </summary>
		internal override ChartItem CreateBrush()
		{
			FillFormatBase.Stop[] workbookGradientStops = base.ᜂ();
			var count = workbookGradientStops.Length;
			System.Windows.Media.GradientStopCollection gc = new System.Windows.Media.GradientStopCollection();
			for(int i = 0; i < count; i++)
			{
				var workbookGradientStop = workbookGradientStops[i];
				System.Windows.Media.GradientStop gs = new System.Windows.Media.GradientStop();
				gs.Color = SpreadsheetWpfConverter.ToWpfColor(workbookGradientStop.IsResolved2());
				gs.Offset = workbookGradientStop.ᜁ();
				gc.Add(gs);
			}
			return BuildBrush(gc);
		}
		/// <summary>
		/// The cast throws InvalidCastException if the brush is not a GradientFillBase.
		/// </summary>
		internal override void AttachTransform(ChartItem gradientBrush)
		{
			((GradientFillBase)gradientBrush).gradient = base.ᜅ();
		}
	}
}
