/*
 * Lays out the vertical scroll bars of a workbook view as a Panel that holds one Canvas with a
 * main and a secondary ScrollBar. CheckUIElements must run first to find or create the canvas and
 * build the scroll bars, otherwise measure and arrange do nothing. Callers stage bounds and values
 * in per-bar ScrollBarInfo objects through SetScrollbarBounds and SetScrollbarValues, and
 * UpdateScrollBarInfo copies that state onto the real ScrollBar controls. Measure and arrange hold
 * the workbook view's lock, and scroll events from either bar are forwarded to the workbook view
 * with a flag saying which bar moved.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace SpreadsheetGear.Windows.Controls
{
	/// <summary>
    /// This is the vertical scrollbars for a WorkbookView
	/// </summary>
	/// <hidden/>
	public sealed partial class VerticalScrollbarsPresenter : Panel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VerticalScrollbarsPresenter" /> class.
        /// </summary>
        public VerticalScrollbarsPresenter()
        {
        }
        #region Private Fields
        private Canvas _canvas;
        private ScrollBar _scrollBar;
        private ScrollBar _scrollBarSecondary;
        #endregion
        #region Protected Properties and Methods
        /// <summary>
        /// Arranges the elements.
        /// </summary>
        /// <param name="finalSize">
        /// The final size.
        /// </param>
        /// <returns>
        /// The size after the arrange.
        /// </returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification="Complexity is acceptable for this level of abstraction until a specific use case arises that needs special motivation")]
        protected override Size ArrangeOverride(Size finalSize)
        {
            // While this flag is set, InvalidateGUI does nothing and SetScrollbarValues skips
            // pushing to the controls; the single UpdateScrollBarInfo(true) near the end of
            // arrange applies everything at once.
            this.IsArrangeOverride = true;
            // Taken only when a live workbook view exists and released in the finally block.
            this.GetLock();
            try
            {
                if (this.HasCanvas)
                {
                    // Negative sizes are clamped to zero before the canvas bounds are set.
                    double width = Math.Max(0.0, finalSize.Width);
                    double height = Math.Max(0.0, finalSize.Height);
                    Rect rect = SpreadsheetWpfConverter.CreateClampedRect(0.0, 0.0, width, height);
                    CellBounds clip = SpreadsheetWpfConverter.ToIntRect(rect);
                    SpreadsheetWpfConverter.SetCanvasBounds(this.Canvas, 0.0, 0.0, width, height);
                    SpreadsheetWpfConverter.SetElementBoundsFromIntRect(this.Canvas, clip);

                    if (this.HasWorkbookView)
                    {
                        // Layout is recalculated only when the size changes; _finalSize starts as
                        // 0x0, so a first arrange at 300x18 recalculates, while a repeat arrange
                        // at 300x18 skips it.
                        if (this._finalSize != finalSize)
                        {
                            this.LayoutDetail.CalculateLayout(LayoutChange.Arrange);
                            this._finalSize = finalSize;
                        }

                        this.WorkbookView.CheckLayoutActive();
                        this.WorkbookView.CheckLayoutControls();

                        // Runs after the layout checks so scrolling is updated against the current
                        // layout.
                        this.WorkbookView.ScrollHandler.UpdateScrollingOnSizeChanged();

                        this.UpdateScrollBarInfo(true);
                    }
                    else
                    {
                        // With no workbook view, the main bar fills the panel and the secondary
                        // bar is hidden; both get a range of 0 to 20, small change 1, large change
                        // 10, value 0.
                        this.SetScrollbarBounds(true, true, 0.0, 0.0, width, height);
                        this.SetScrollbarBounds(false, false, 0.0, 0.0, width, height);
                        this.SetScrollbarValues(true, 0.0, 20.0, 1.0, 10.0, 0.0);
                        this.SetScrollbarValues(false, 0.0, 20.0, 1.0, 10.0, 0.0);
                        // Needed because the SetScrollbarValues calls above skip the push while
                        // IsArrangeOverride is set.
                        this.UpdateScrollBarInfo(true);
                    }
                    // The canvas is always arranged over the full clamped rectangle.
                    this.Canvas.Arrange(rect);
                }
                return finalSize;
            }
            finally
            {
                this.ReleaseLock();
                this.IsArrangeOverride = false;
            }
        }
        /// <summary>
        /// Measures the child elements.
        /// </summary>
        /// <param name="availableSize">
        /// The available size.
        /// </param>
        /// <returns>
        /// The size required.
        /// </returns>
        protected override Size MeasureOverride(Size availableSize)
        {
            // Stays 0x0 when the scroll bar is not shown, so the panel then asks for no space.
            Size returnValue = new Size();
            this.GetLock();
            try
            {
                if (this.HasCanvas)
                {
                    bool showVerticalScroll;
                    if (this.HasWorkbookView)
                    {
                        this.WorkbookView.CheckLayoutActive();
                        this.WorkbookView.CheckLayoutControls();
                        // The workbook view decides whether the vertical bar is shown; without a
                        // view it is always shown.
                        showVerticalScroll = this.WorkbookView.DisplayVerticalScrollBar;
                    }
                    else
                    {
                        showVerticalScroll = true;
                    }
                    if (showVerticalScroll)
                    {
                        ScrollBar scrollBar = this.GetScrollBar(true);
                        SpreadsheetWpfConverter.SetVisible(scrollBar, showVerticalScroll);
                        scrollBar.Measure(availableSize);
                        Size scrollBarSize = scrollBar.DesiredSize;
                        // Always report at least an 18 pixel wide width even if the template has a smaller width in it.
                        double width = Math.Max(scrollBarSize.Width, 18.0);
                        double height = scrollBarSize.Height;
                        // A template width of 12 is reported as 18, while 24 is reported
                        // unchanged; the height comes straight from the bar's desired size.
                        returnValue.Width = Math.Max(returnValue.Width, width);
                        returnValue.Height = Math.Max(returnValue.Height, height);
                    }
                    // The canvas is measured so its children get a layout pass, but its desired
                    // size does not enter the returned size.
                    this.Canvas.Measure(availableSize);
                }
            }
            finally
            {
                this.ReleaseLock();
            }
            return returnValue;
        }
        #endregion
        #region Internal Properties and Methods
        /// <summary>
        /// The last size at which ArrangeOverride recalculated the layout.
        /// </summary>
        internal Size FinalSize { get { return this._finalSize; } }
        /// <summary>
        /// Looks for a canvas named VerticalScrollbarsCanvas, then the first child canvas with no
        /// name, and only then creates one; each call builds new scroll bars and info objects and
        /// adds them to the chosen canvas.
        /// </summary>
        internal void CheckUIElements()
        {
            // Try to find the built-in canvas.
            this._canvas = this.FindName("VerticalScrollbarsCanvas") as Canvas;

            // If there was no built-in canvas found, then see if
            // some other unnamed (how could we depend on the name!)
            // canvas was passed in.
            if (this._canvas == null)
            {
                // Named canvases other than the built-in one are skipped.
                for (int i = 0; i < this.Children.Count; i++)
                {
                    var c = this.Children[i] as Canvas;
                    if ((c != null) && (string.IsNullOrEmpty(c.Name)))
                    {
                        this._canvas = c;
                        break;
                    }
                }
            }
            // If there was truly no canvas, create one with default settings.
            if (this._canvas == null)
            {
                // Left and top alignment keep the created canvas anchored at the panel's origin.
                this._canvas = new Canvas();
                this._canvas.HorizontalAlignment = HorizontalAlignment.Left;
                this._canvas.VerticalAlignment = VerticalAlignment.Top;
                Children.Add(this._canvas);
            }
            // We still need the built in scrollbars to use the built in
            // scrollbar arrangement logic.
            this._scrollBar = new ScrollBar();
            this._scrollBarSecondary = new ScrollBar();
            this._scrollBarInfo = new ScrollBarInfo();
            this._scrollBarInfoSecondary = new ScrollBarInfo();
            // Both bars use the arrow cursor and are kept out of keyboard tab order.
            this._scrollBar.Cursor = Cursors.Arrow;
            this._scrollBar.IsTabStop = false;
            this._scrollBar.Orientation = Orientation.Vertical;
            this._scrollBarSecondary.Cursor = Cursors.Arrow;
            this._scrollBarSecondary.IsTabStop = false;
            this._scrollBarSecondary.Orientation = Orientation.Vertical;
            // Each bar gets its own handler so the workbook view can tell the main bar from the
            // secondary one.
            this._scrollBar.Scroll += this.Scroll;
            this._scrollBarSecondary.Scroll += this.ScrollSecondary;
            this._canvas.Children.Add(this._scrollBar);
            this._canvas.Children.Add(this._scrollBarSecondary);
        }
        /// <summary>
        /// The canvas and scroll bar fields are not reset here.
        /// </summary>
        internal void ClearUIElements()
        {
            this.Children.Clear();
            this.WorkbookView = null;
        }
        /// <summary>
        /// Ignored during ArrangeOverride; arrange is always invalidated, measure only when
        /// requested.
        /// </summary>
        internal void InvalidateGUI(bool measure)
        {
            if(!this.IsArrangeOverride)
            {
                if (measure)
                {
                    this.InvalidateMeasure();
                }
                this.InvalidateArrange();
            }
        }
        /// <summary>
        /// Reads the staged info rather than the ScrollBar control.
        /// </summary>
        internal bool IsScrollbarVisible(bool main)
        {
            return this.GetScrollBarInfo(main).GetVisible();
        }
        /// <summary>
        /// Bounds are only staged; they reach the control when UpdateScrollBarInfo runs with bounds
        /// true, which ArrangeOverride does.
        /// </summary>
        internal void SetScrollbarBounds(bool main, bool visible, double x, double y, double width, double height)
        {
            this.GetScrollBarInfo(main).SetBounds(visible, 0, y, width, height);
        }
        /// <summary>
        /// Outside arrange the new values are pushed at once, without touching bounds.
        /// </summary>
        internal void SetScrollbarValues(bool main, double minimum, double maximum, double smallChange, double largeChange, double value)
        {
            this.GetScrollBarInfo(main).SetValues(true, minimum, maximum, smallChange, largeChange, value);
            if (!this.IsArrangeOverride)
                this.UpdateScrollBarInfo(false);
        }
        #endregion
        #region Private Properties and Methods
        private Canvas Canvas { get { return this._canvas; } }
        private bool HasCanvas { get { return this.Canvas != null; } }
        /// <summary>
        /// A disposed view counts as no view, so no lock is taken and default scroll values are
        /// used.
        /// </summary>
        private bool HasWorkbookView { get { return this.WorkbookView != null && !this.WorkbookView.IsDisposedView; } }
        private bool IsArrangeOverride { get; set; }
        private LayoutContext LayoutDetail { get { return this.HasWorkbookView ? this.WorkbookView.LayoutDetail : null; } }
        private void GetLock()
        {
            if(this.HasWorkbookView)
                this.WorkbookView.GetLock();
        }
        private void ReleaseLock()
        {
            if (this.HasWorkbookView)
                this.WorkbookView.ReleaseLock();
        }
        /// <summary>
        /// True selects the main bar, false the secondary one.
        /// </summary>
        private ScrollBar GetScrollBar(bool main)
        {
            return main ? this._scrollBar : this._scrollBarSecondary; 
        }
        private ScrollBarInfo GetScrollBarInfo(bool main)
        {
            return main ? _scrollBarInfo : _scrollBarInfoSecondary;
        }
        private void Scroll(object sender, ScrollEventArgs e)
        {
            this.Scroll(sender, e, true);
        }
        private void ScrollSecondary(object sender, ScrollEventArgs e)
        {
            this.Scroll(sender, e, false);
        }
        /// <summary>
        /// Scrolling is dropped when there is no live workbook view.
        /// </summary>
        private void Scroll(object sender, ScrollEventArgs e, bool main)
        {
            if (this.HasWorkbookView)
            {
                this.WorkbookView.Scroll(sender, e, main, true);
            }
        }
        /// <summary>
        /// Copies the staged info onto the matching control, passing the bounds flag through to the
        /// converter.
        /// </summary>
        private void SetScrollBarInfo(bool main, bool bounds)
        {
            ScrollBar scrollBar = this.GetScrollBar(main);
            ScrollBarInfo scrollBarInfo = this.GetScrollBarInfo(main);
            SpreadsheetWpfConverter.ApplyScrollBarState(scrollBar, scrollBarInfo, bounds);
        }
        private void UpdateScrollBarInfo(bool bounds)
        {
            this.SetScrollBarInfo(true, bounds);
            this.SetScrollBarInfo(false, bounds);
        }
        #endregion
        #region Fields
        /// <summary>
        /// Defaults to 0x0 until an arrange with a workbook view records a new size.
        /// </summary>
        private Size _finalSize;
        #endregion
    }
}
