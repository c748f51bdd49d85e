/// <summary>
/// Supplies the pane's layout, measure and arrange passes, each built over the matching context
/// obtained from the base class.
/// </summary>
internal class ChartFactory : ChartFactoryBase
{
	internal ChartFactory(SheetPaneBase pane) : base(pane)
	{
	}

	internal override ILayoutPass CreateLayoutPass()
	{
		return new LayoutPass(GetRenderContext());
	}

	internal override IMeasurePass CreateMeasurePass()
	{
		return new MeasurePass(GetMeasureContext());
	}

	internal override IArrangePass CreateArrangePass()
	{
		return new ArrangePass(GetArrangeContext());
	}
}
