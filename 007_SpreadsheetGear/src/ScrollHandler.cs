/*
 * Turns raw scroll-bar events into step, thumb and end-of-scroll calls that subclasses implement.
 * It reaches the window, edit session, dispatcher and pan tracker through a chain of getters that
 * starts at the EditorHost given to the constructor. HandleScrollEvent maps each event type to a
 * direction, a large flag and an amount. A thumbTracking flag links a drag to its later EndScroll,
 * so each drag ends bars exactly once. ResetScroll and FinishScroll use the same flag to leave
 * bars alone while a drag is still running.
 */
using System;

abstract class ScrollHandler {
    private EditorHost host;

    /// <summary>
    /// Tracking starts enabled; only SetTrackingActive changes it.
    /// </summary>
    internal ScrollHandler(EditorHost editorHost) { host = editorHost; this.trackingActive = true; }

    internal abstract void ApplyScrollChange(double ratio, int width, int height, bool frozen, bool splitFirst, bool splitSecond);
    internal virtual bool IsEnabled() { return true; }

    internal abstract void ApplyScrollEnd(bool horizontal, bool primary);
    internal abstract bool TryScrollStep(bool horizontal, ScrollDirection direction, bool large, int amount);
    internal abstract bool TryScrollThumb(bool horizontal, bool primary, ScrollDirection direction, bool large, int amount);

    internal EditManager GetHorizontalScroll() { return this.GetRangeState().GetEditManager(); }
    internal CommandDispatcher GetVerticalScroll() { return this.GetPaneState().GetDispatcher(); }
    internal EditorHost GetOwner() { return host; }
    internal PanTracker GetScrollState() { return this.GetPaneState().GetPanTracker(); }
    internal EditSession GetPaneState() { return this.GetModel().EditSession; }
    internal bool IsTrackingActive() { return this.trackingActive; }
    internal void SetTrackingActive(bool value) { this.trackingActive = value; }
    internal PanelContext GetRangeState() { return this.GetModel().PanelContext; }
    internal IWorkbookWindow GetModel() { return this.GetOwner().Owner; }

    internal enum ScrollDirection { Decrement, Increment, Thumb }

    /// <summary>
    /// Bars are reset before the pending dispatcher runs with the Scroll style flag. Nothing
    /// happens when no command is pending.
    /// </summary>
    internal void FinishScroll() {
        if (this.GetVerticalScroll().IsPending()) { this.ResetScroll(); this.GetVerticalScroll().Execute(StyleFlags.Scroll); }
    }

    internal void HandleScrollEvent(object sender, ScrollEventInfo e, bool horizontal, bool primary) {
        // Math.Round rounds halves to even by default, so 12.5 gives 12 and 13.5 gives 14.
        var position = (int)Math.Round(e.NewValue());
        switch (e.ScrollType()) {
            case ScrollEventType2.LargeDecrement:
            case ScrollEventType2.LargeIncrement:
            case ScrollEventType2.SmallDecrement:
            case ScrollEventType2.SmallIncrement:
                var type = e.ScrollType();
                var smallIncrement = type == ScrollEventType2.SmallIncrement;
                var smallDecrement = type == ScrollEventType2.SmallDecrement;
                var largeIncrement = type == ScrollEventType2.LargeIncrement;
                var largeDecrement = type == ScrollEventType2.LargeDecrement;
                if (smallIncrement || smallDecrement || largeIncrement || largeDecrement) {
                    // Arrow and page clicks move one unit. For example, SmallIncrement gives
                    // Increment with large false, and LargeDecrement gives Decrement with large
                    // true.
                    this.TryScrollThumb(horizontal, primary, smallIncrement || largeIncrement ? ScrollDirection.Increment : ScrollDirection.Decrement, largeIncrement || largeDecrement, 1); break;
                }
                break;

            // A drag sets thumbTracking so that the EndScroll that follows ends the bars. A final
            // ThumbPosition clears the flag and ends the bars immediately, so the EndScroll after
            // it does nothing.
            case ScrollEventType2.ThumbTrack: this.TryScrollThumb(horizontal, primary, ScrollDirection.Thumb, false, position); this.thumbTracking = true; break;
            case ScrollEventType2.ThumbPosition: this.TryScrollThumb(horizontal, primary, ScrollDirection.Thumb, false, position); this.thumbTracking = false; this.ApplyScrollEnd(horizontal, primary); break;
            case ScrollEventType2.EndScroll: if (this.thumbTracking) { this.thumbTracking = false; this.ApplyScrollEnd(horizontal, primary); } break;
        }
    }

    internal void HandleScrollMessage(UpdateFlags flags) { this.GetPaneState().Update(flags); }

    /// <summary>
    /// Skipped during a thumb drag. Otherwise every combination of horizontal and primary bar is
    /// ended.
    /// </summary>
    internal void ResetScroll() {
        if (!this.thumbTracking) { this.ApplyScrollEnd(true, true); this.ApplyScrollEnd(false, true); this.ApplyScrollEnd(true, false); this.ApplyScrollEnd(false, false); }
    }

    bool trackingActive, thumbTracking;
}
