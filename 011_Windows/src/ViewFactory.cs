/// <summary>
/// Supplies this platform's concrete panel, item, layout, overlay and editor objects to
/// ViewFactoryBase. Each one is built from a base accessor's result, and most also receive this
/// factory.
/// </summary>
internal class ViewFactory
	: ViewFactoryBase
{
	internal ViewFactory(IContextProvider A_0)
		: base(A_0)
	{
	}

	internal override CommandBase CreatePanelView()
	{
		return new TextShapeView(base.__nf3641ade59f69797afa199e8(), this);
	}

	/// <summary>
	/// Five item kinds map to view types, and any other kind returns null.
	/// </summary>
	internal override AutomationPeerBase CreateItem(ItemKind A_0)
	{
		switch (A_0)
		{
		case ItemKind.ChartSeries:
			return new ChartSeriesView(base.__n6e4ec565f555e68241d385dc(), this);
		case ItemKind.ChartAxis:
			return new ChartAxisView(base.__n6e4ec565f555e68241d385dc(), this);
		case ItemKind.ToggleOptionRow:
			return new ToggleOptionRow(base.__n6e4ec565f555e68241d385dc(), this);
		case ItemKind.ToggleOptionColumn:
			return new ToggleOptionColumn(base.__n6e4ec565f555e68241d385dc(), this);
		case ItemKind.PlainShape:
			return new PlainShapeView(base.__n6e4ec565f555e68241d385dc(), this);
		default:
			return null;
		}
	}

	internal override ILayout CreateLayout()
	{
		return new ShapeElementFactory(this);
	}

	internal override IOverlay CreateOverlay()
	{
		return new CellPainter(base.__nd38e921210abd29492747e57());
	}

	internal override IEditor CreateEditor()
	{
		return new ObjectModelFactory(base.__ndbb658cd020b67ef057bee7f(), this);
	}
}
