using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;

namespace SpreadsheetGear.Windows.Controls
{
	/// <summary>
	/// SheetTab enables the hosting of a worksheet's sheet tab in your WPF application.
	/// </summary>
	/// <remarks>
    /// <para>This class makes extensive use of the WPF XAML Template file for all UI display and behavior.
    /// Designers can modify SheetTabs and SheetTabScrollButtons via XAML to meet any specification desired.  </para>
	/// </remarks>
    [TemplateVisualState(Name = "Selected", GroupName = "SelectionStates")]
    [TemplateVisualState(Name = "MouseOver", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "Normal", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "Unselected", GroupName = "SelectionStates")]
	public partial class SheetTab : ContentControl
    {
        #region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="SheetTab" /> class.
		/// </summary>
		public SheetTab()
		{
            // Identify the default style key defined by styles.xaml.
            this.DefaultStyleKey = typeof(SheetTab);
		}
        #endregion
        #region Private Fields
		/// <summary>
        /// The backing store for the <see cref="IsSelected"/> dependency property.
		/// </summary>
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(SheetTab), new PropertyMetadata(OnIsSelectedPropertyChanged));
        /// <summary>
        /// The backing store for the <see cref="Overlap"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty OverlapProperty = DependencyProperty.Register("Overlap", typeof(double), typeof(SheetTab), new PropertyMetadata(OnOverlapPropertyChanged));
        #endregion
        #region Public Methods and Properties

        #region IsSelected
        /// <summary>
        /// Gets the current selection status.  The setter is internal, so the selection state is not set by the user.
        /// </summary>
        public bool IsSelected
        {
            // IsSelected is read back as bool with a plain cast, so the property must never hold
            // anything but a bool; a boxed value of another type would throw here.
            get { return (bool)GetValue(IsSelectedProperty); }
            // Only the owning assembly sets selection, and OnIsSelectedPropertyChanged then moves
            // the tab between the Selected and Unselected visual states.
            internal set { SetValue(IsSelectedProperty, value); }
        }
        #endregion

        #region Overlap
        /// <summary>
        /// Gets or sets the amount of overlap that should occur between this sheet tab and the sheet tab to its right.
        /// </summary>
        public double Overlap
        {
            get { return Convert.ToDouble(GetValue(OverlapProperty)); }
            set { SetValue(OverlapProperty, value); }
        }
        #endregion
        #endregion
        #region Protected Properties and Methods
        /// <summary>
        /// Occurs when template is applied.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // States are applied without transitions here so a freshly templated tab shows its
            // current hover and selection state at once, with no animation from a blank look.
            this.ChangeStates(false);
            // Either template part may be missing or of another type; the section elements are
            // then null, and HasLeftSectionElement and HasRightSectionElement report that.
            this.LeftSectionElement = this.GetTemplateChild("LeftSection") as Border;
            this.RightSectionElement = this.GetTemplateChild("RightSection") as Path;
            
            // push cursor from the bottom-up to the parent workbook view
            if (this.HasWorkbookView)
            {
                // A cursor set on the tab by its style is handed to the workbook view once and
                // then cleared locally, so the view owns the sheet tab cursor. A later template
                // application with no cursor on the tab leaves the view's cursor as it is.
                if (this.Cursor != null)
                {
                    this.WorkbookView.SheetTabCursor = this.Cursor;
                    this.Cursor = null;
                }
            }
        }
        /// <summary>
        /// Occurs when the mouse enters this control.
        /// </summary>
        /// <param name="e">
        /// Event data for the event.
        /// </param>
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            // Entering and leaving both rerun ChangeStates, which reads IsMouseOver, so one method
            // serves both directions.
            this.ChangeStates(true);
        }
        /// <summary>
        /// Occurs when the mouse leaves this control.
        /// </summary>
        /// <param name="e">
        /// Event data for the event.
        /// </param>
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            this.ChangeStates(true);
        }
        #endregion
        #region Internal Properties and Methods
        internal bool HasWorkbookView { get { return this.WorkbookView != null; } }
        internal bool HasWorksheetTabFill { get; set; }
        internal bool HasLeftSectionElement { get { return LeftSectionElement != null; } }
        internal bool HasRightSectionElement { get { return RightSectionElement != null; } }
        internal Border LeftSectionElement { get; set; }
        internal Path RightSectionElement { get; set; }
        internal TextBlock TextBlockContent { get { return Content as TextBlock; } }
        /// <summary>
        /// A style the client has put on the tab is kept. The workbook view's SheetTabStyle is
        /// applied only when no style is set, when the current style already equals that view
        /// style, or when it equals previousStyle, the style being replaced. Init passes null, so a
        /// style assigned before Init survives.
        /// </summary>
        internal void EnsureStyle(Style previousStyle)
        {
            if (this.Style != null)
            {
                // The client just assigned a new style to directly to this control, don't overwrite.
                if ((this.WorkbookView == null) || (this.Style != this.WorkbookView.SheetTabStyle))
                {
                    // We have a worbookview or the style is not the workbook view's tab style, 
                    // so the style assigned should be.
                    if (this.Style != previousStyle)
                        return;
                }
            }
            // Without a workbook view a null style is passed on, leaving the choice to
            // FilterStyles.ApplyStyle.
            var sheetTabStyle = this.WorkbookView == null ? null : this.WorkbookView.SheetTabStyle;
            FilterStyles.ApplyStyle(this, sheetTabStyle);
        }
        internal void Init(WorkbookView workbookView)
        {
            this.WorkbookView = workbookView;
            // The style is ensured before Content is set, so the new TextBlock is created under
            // the final style.
            this.EnsureStyle(null);
            this.Content = new TextBlock();
        }
        #endregion
        #region Helper Methods
        /// <summary>
        /// The group lists name a state and then fallbacks: a template without MouseOver or
        /// Selected still reaches Normal or Unselected. While a tab is selected the CommonStates
        /// group is left as it stands, so hovering a selected tab changes nothing.
        /// </summary>
        private void ChangeStates(bool useTransitions)
        {
            // CommonStates
            if (!this.IsSelected)
            {
                if (this.IsMouseOver)
                    FilterStyles.GoToState(this, useTransitions, new string[] { "MouseOver", "Normal" });
                else
                    FilterStyles.GoToState(this, useTransitions, new string[] { "Normal" });
            }

            // SelectionStates
            if (this.IsSelected)
                FilterStyles.GoToState(this, useTransitions, new string[] { "Selected", "Unselected" });
            else
                FilterStyles.GoToState(this, useTransitions, new string[] { "Unselected" });
        }
        #endregion
        private static void OnOverlapPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if(d is WorkbookView)
            {
                double oldOverlap = Convert.ToDouble(e.OldValue);
                double newOverlap = Convert.ToDouble(e.NewValue);
            }
        }
        private static void OnIsSelectedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SheetTab tab = d as SheetTab;

            if (tab != null)
            {
                bool oldIsSelected = (bool)e.OldValue;
                bool newIsSelected = (bool)e.NewValue;
                // The old and new values are compared so that only a real change starts
                // transitions.
                if (oldIsSelected != newIsSelected)
                {
                    tab.ChangeStates(true);
                }
            }
        }
    }
}
