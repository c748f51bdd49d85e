using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SpreadsheetGear.Windows.Controls
{
	/// <summary>
	/// SheetTabScrollButton enables the hosting of a sheet tab navigation in your WPF application.
	/// </summary>
	/// <remarks>
    /// <para>While this control bears much similarity to the ScrollViewer class, it was not constructed to duplicate its functionality.  Rather, it appears as
    /// though people may want to layout their sheet tabs with a horizontal and vertical presentation placing these controls in a variety of regions.  Since
    /// tab functionality is not the same as content scrolling, unique behavior is desirable.</para>
    /// 
    /// <para>This class makes extensive use of the WPF XAML Template file for all UI display and behavior.  Designers can now modify SheetTabs and 
    /// SheetTabScrollButtons via XAML to meet any specification desired.  </para>
	/// </remarks>
    [TemplateVisualState(Name = "Normal", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "MouseOver", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "Pressed", GroupName = "CommonStates")]
	public partial class SheetTabScrollButton : ContentControl
    {
        #region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="SheetTabScrollButton" /> class.
		/// </summary>
		public SheetTabScrollButton()
		{
            // Identify the default style key defined by styles.xaml.
            this.DefaultStyleKey = typeof(SheetTabScrollButton);
		}
        #endregion
        #region Private Fields
        /// <summary>
        /// _type picks which one of the four arrow glyphs this button shows; it is set once in
        /// Init.
        /// </summary>
        GlyphKind _type; 
        bool _pressed;
        #endregion
        #region Public Methods and Properties
        #endregion
        #region Protected Properties and Methods
        /// <summary>
        /// Occurs when template is applied.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // show the correct arrow elements from the template
            this.CheckDisplayType();
            // CheckDisplayType runs before the states are set, so only the glyph matching Type is
            // visible when the first state is applied.
            this.ChangeStates(false);

            // push cursor from the bottom-up to the parent workbook view
            if (this.HasWorkbookView)
            {
                if (this.Cursor != null)
                {
                    // As with SheetTab, a cursor from the style moves to the workbook view and is
                    // cleared on the button, so every scroll button shares the view's cursor.
                    this.WorkbookView.SheetTabScrollButtonCursor = this.Cursor;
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
        internal bool IsPressed
        {
            get { return _pressed; }
            set
            {
                // The comparison keeps repeated presses or releases from restarting the state
                // animations.
                if (_pressed != value)
                {
                    _pressed = value;
                    this.ChangeStates(true);
                }
            }
        }
        
        /// <summary>
        /// Same rule as SheetTab.EnsureStyle, but compared against the view's
        /// SheetTabScrollButtonStyle: a style assigned directly by the client is never replaced.
        /// </summary>
        internal void EnsureStyle(Style previousStyle)
        {
            if (this.Style != null)
            {
                // The client just assigned a new style to directly to this control, don't overwrite.
                if ((this.WorkbookView == null) || (this.Style != this.WorkbookView.SheetTabScrollButtonStyle))
                {
                    // We have a worbookview or the style is not the workbook view's tab style, 
                    // so the style assigned should be.
                    if (this.Style != previousStyle)
                        return;
                }
            }
            var sheetTabScrollButtonStyle = this.WorkbookView == null ? null : this.WorkbookView.SheetTabScrollButtonStyle;
            FilterStyles.ApplyStyle(this, sheetTabScrollButtonStyle);
        }
        
        internal void Init(WorkbookView workbookView, GlyphKind type)
        {
            this.WorkbookView = workbookView;
            // Type must be set before the template is applied, because OnApplyTemplate reads it to
            // pick the glyph.
            this.Type = type;
            this.EnsureStyle(null);
            this.Content = new TextBlock();
        }
        #endregion
        #region Helper Methods
        GlyphKind Type
        {
            get { return this._type; }
            set { this._type = value; }
        }
        private void ChangeStates(bool useTransitions)
        {
            // Pressed wins over MouseOver, and each state falls back to Normal when the template
            // does not define it.
            if (this.IsPressed)
                FilterStyles.GoToState(this, useTransitions, new string[] { "Pressed", "Normal" });
            else if (this.IsMouseOver)
                FilterStyles.GoToState(this, useTransitions, new string[] { "MouseOver", "Normal" });
            else
                FilterStyles.GoToState(this, useTransitions, new string[] { "Normal" });
        }
        void CheckDisplayType()
        {
            this.CheckDisplayType("FirstSheetGlyph", GlyphKind.First);
            this.CheckDisplayType("PreviousSheetGlyph", GlyphKind.Left);
            this.CheckDisplayType("NextSheetGlyph", GlyphKind.Right);
            this.CheckDisplayType("LastSheetGlyph", GlyphKind.Last);
        }
        void CheckDisplayType(string name, GlyphKind desiredType)
        {
            // Missing glyph parts, or parts that are not a Grid, are skipped, so a template may
            // define only some of the arrows.
            Grid element = this.GetTemplateChild(name) as Grid;
            if(element != null)
            {
                SpreadsheetWpfConverter.SetVisible(element, desiredType == Type);
            }
        }
        #endregion
    }
}
