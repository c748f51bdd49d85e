/*
 * Declares the delegate types used as event handler signatures for workbook view events such as
 * tab activation, calculation, cell editing, range and shape selection, scrolling and error
 * display, plus enums that classify why cell editing began and which shape action occurred. It
 * also declares two internal interfaces in the global namespace that describe a popup and a
 * sizable object, so callers can work with them without depending on concrete WPF types.
 */
using System.Windows;
using SpreadsheetGear.Shapes;

namespace SpreadsheetGear.Windows.Controls
{
    /// <hidden/>
    public delegate void ActiveTabChangedEventHandler(object sender, ActiveTabChangedEventArgs e);
    /// <hidden/>
    public delegate void ActiveTabChangingEventHandler(object sender, ActiveTabChangingEventArgs e);
    /// <hidden/>
    public delegate void CalculateEventHandler(object sender, CalculateEventArgs e);
    /// <hidden/>
    public delegate void CellBeginEditEventHandler(object sender, CellBeginEditEventArgs e);
    /// <hidden/>
    public enum CellBeginEditReason
    {
        /// <hidden/>
        API,
        /// <hidden/>
        FormulaBar,
        /// <hidden/>
        KeyEvent,
        /// <hidden/>
        MouseEvent
    }
    /// <hidden/>
    public delegate void CellCancelEditEventHandler(object sender, CellCancelEditEventArgs e);
    /// <hidden/>
    public delegate void CellEndEditEventHandler(object sender, CellEndEditEventArgs e);
    /// <hidden/>
    public delegate void RangeChangedEventHandler(object sender, RangeChangedEventArgs e);
    /// <hidden/>
    public delegate void RangeSelectionChangedEventHandler(object sender, RangeSelectionChangedEventArgs e);
    /// <hidden/>
    public delegate void RangeSelectionChangingEventHandler(object sender, RangeSelectionChangingEventArgs e);
    /// <hidden/>
    public delegate void ScrollPositionChangedEventHandler(object sender, ScrollPositionChangedEventArgs e);
    /// <hidden/>
    public delegate void ShapeActionEventHandler(object sender, ShapeActionEventArgs e);

    /// <hidden/>
    public enum ShapeActionType
    {
        /// <hidden/>
        CheckStateChanged,
        /// <hidden/>
        Click,
        /// <hidden/>
        DoubleClick,
        /// <hidden/>
        SelectedIndexChanged,
        /// <hidden/>
        TextChanged,
        /// <hidden/>
        ValueChanged,
    }

    /// <hidden/>
    public delegate void ShapeSelectionChangedEventHandler(object sender, ShapeSelectionChangedEventArgs e);
    /// <hidden/>
    public delegate void ShapeSelectionChangingEventHandler(object sender, ShapeSelectionChangingEventArgs e);
    /// <hidden/>
    public delegate void ShowErrorEventHandler(object sender, ShowErrorEventArgs e);
}

/// <summary>
/// Declared outside any namespace, so it sits in the global namespace; a popup is opened or closed
/// through IsOpen and positioned through the two offsets.
/// </summary>
internal interface IPopup
{
    bool IsOpen { get; set; }
    string Name { get; set; }
    double HorizontalOffset { get; set; }
    double VerticalOffset { get; set; }

    /// <summary>
    /// Takes two routed event callbacks, passed in the order named by the parameters, and no way to
    /// detach them is declared here.
    /// </summary>
    void AttachHandlers(
        System.Windows.RoutedEventHandler onRenderedHandler,
        System.Windows.RoutedEventHandler onClosedHandler);
    /// <summary>
    /// Content is passed as object, so any element or value can be supplied to the implementer.
    /// </summary>
    void SetContent(object content);
    Size GetContentSize();
}

/// <summary>
/// Global-namespace interface; Height and Width are set first, and Apply is the separate step that
/// acts on them.
/// </summary>
internal interface ISizable
{
    double Height { get; set; }
    double Width { get; set; }

    void Apply();
}
