/// <summary>
/// Lays out a pane's scroll-bar areas from the edit session's pane state. ApplyScrollChange clears
/// two views, then shows or hides the second split area, the first split area and the frozen bar
/// according to its three flags. ApplyScrollEnd only updates a bar that the model reports as
/// visible. Both try-scroll overrides decline by returning false.
/// </summary>
abstract class ScrollBarHandler : ScrollHandler {
    internal ScrollBarHandler(EditorHost editorHost) : base(editorHost) {}

    internal override void ApplyScrollChange(double ratio, int width, int height, bool frozen, bool splitFirst, bool splitSecond) {
        var left = this.GetPaneState().GetLeft();
        var barTop = this.GetPaneState().GetBarTop();
        var splitPosition = this.GetPaneState().GetSplitPosition();
        var top = this.GetPaneState().GetTop();
        var totalWidth = this.GetPaneState().GetTotalWidth();
        var barHeight = this.GetPaneState().GetBarHeight();
        this.GetModel().UpdateView(false, true, false, 0, 0, 0, 0);
        this.GetModel().UpdateView(false, false, false, 0, 0, 0, 0);

        if (splitSecond) this.GetModel().UpdateView(true, true, true, splitPosition, barTop, width, barHeight);
        else         this.GetModel().UpdateView(true, true, false, 0, 0, 0, 0);
        // The running position starts at the split and moves past the second area's width when
        // that area is shown. The frozen bar below ends here.
        var position = splitPosition; if (splitSecond) position += width;

        if (splitFirst) {
            int start;
            // For example, ratio 0.25 of a total width of 800 gives 200. The first area then
            // starts at 200 with width splitPosition − 200, and the frozen bar spans from left to
            // 200.
            if (frozen) { position = (int)(ratio * totalWidth); start = position; }
            else                                 start = left;

            this.GetModel().UpdateView(true, false, true, start, top, splitPosition - start, height);
        } else this.GetModel().UpdateView(true, false, false, 0, 0, 0, 0);

        if (frozen) {
            var x = left; var y = top; var barWidth = position - x; var h = height;
            this.GetModel().UpdateView(true, x, y, barWidth, h);
        } else this.GetModel().UpdateView(false, 0, 0, 0, 0);
    }

    internal override void ApplyScrollEnd(bool horizontal, bool primary) {
        if (this.GetModel().IsScrollBarVisible(horizontal, primary)) this.GetModel().UpdateView(horizontal, primary, 0, 9, 1, 10, 0);
    }

    internal override bool TryScrollStep(bool horizontal, ScrollHandler.ScrollDirection direction, bool large, int amount) { return false; }
    internal override bool TryScrollThumb(bool horizontal, bool primary, ScrollHandler.ScrollDirection direction, bool large, int amount) { return false; }
}
