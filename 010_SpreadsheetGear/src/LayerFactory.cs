/*
 * Factory supplying the view with a GridLayer, a SheetNodeView overlay and a TableNodeView
 * selection pane, each built from an object the base factory returns.
 */
using SpreadsheetGear;
using SpreadsheetGear.Shapes;

internal class LayerFactory : ViewFactoryBase
{
	internal LayerFactory(ExplorerHost2 A_0) : base(A_0) {}

	internal override ILayer CreateLayer() { return new GridLayer(base.__nd38e921210abd29492747e57()); }
	internal override IOverlay CreateOverlay() { return new SheetNodeView(base.__nf3641ade59f69797afa199e8()); }
	internal override EditorPane CreateSelection() { return new TableNodeView(base.__n6e4ec565f555e68241d385dc()); }
}
