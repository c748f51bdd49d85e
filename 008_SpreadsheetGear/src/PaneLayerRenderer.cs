/// <summary>
/// Lays out a pane view's scroll layers and corner from the current metrics. Two layers are always
/// cleared first. The leading and middle layers are then set or cleared by showLeading and
/// showMiddle, and the corner is set only when scaled. The selection layer is refreshed only when
/// it reports a need. Both render-handling overrides always return false.
/// </summary>
internal abstract class PaneLayerRenderer : ChartBase
{
	internal PaneLayerRenderer(SheetAccessor accessor) : base(accessor) { }

	internal override void DrawScrollLayers(double ratio, int extraWidth, int layerHeight, bool scaled, bool showMiddle, bool showLeading)
	{
		int left = Metrics().Left();
		int top = Metrics().Top();
		int splitX = Metrics().SplitX();
		int splitY = Metrics().SplitY();
		int width = Metrics().Width();
		int height = Metrics().Height();
		Layers().SetLayer(false, true, false, 0, 0, 0, 0);
		Layers().SetLayer(false, false, false, 0, 0, 0, 0);
		if (showLeading)
			Layers().SetLayer(true, true, true, splitX, top, extraWidth, height);
		else
			Layers().SetLayer(true, true, false, 0, 0, 0, 0);
		int right = splitX;
		if (showLeading)
			right += extraWidth;
		if (showMiddle) {
			int start;
			if (scaled) {
				// Ratio 0.25 with width 800 starts the middle layer at 200, narrows it to splitX -
				// 200, and moves the corner's right edge to 200.
				start = (int)(ratio * width);
				right = start;
			} else
				start = left;
			Layers().SetLayer(true, false, true, start, splitY, splitX - start, layerHeight);
		} else
			Layers().SetLayer(true, false, false, 0, 0, 0, 0);
		if (scaled) {
			Layers().SetCorner(true, left, splitY, right - left, layerHeight);
			return;
		}
		Layers().SetCorner(false, 0, 0, 0, 0);
	}
	internal override void UpdateSelectionLayer(bool first, bool second)
	{
		if (Layers().NeedsUpdate(first, second))
			Layers().UpdateSelection(first, second, 0, 9, 1, 10, 0);
	}
	internal override bool CanHandleRender(bool first, ChartBase.Direction direction, bool second, int pass) { return false; }
	internal override bool CanHandleRenderPass(bool first, bool second, ChartBase.Direction direction, bool third, int pass) { return false; }
}
