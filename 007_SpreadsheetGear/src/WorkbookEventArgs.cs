/*
 * Carries a bundle of workbook-related objects and values alongside an event, each held in a
 * private field and exposed through a getter and setter pair that share one name and differ only
 * by parameter. No accessor here checks, converts or copies its argument. A setter stores exactly
 * what it is given, and the matching getter returns it unchanged, so any field never set keeps its
 * type's default. The one derived member, Worksheet, reads the same field as Sheet rather than
 * having storage of its own. With all members internal and no declared constructor, code in this
 * assembly creates an instance and fills in only the fields a given event needs.
 */
using System;
using SpreadsheetGear;
using SpreadsheetGear.Charts;

/// <summary>
/// Deriving from EventArgs lets an instance travel wherever the standard event pattern expects an
/// EventArgs, while every data member stays visible only inside this assembly.
/// </summary>
internal class WorkbookEventArgs : EventArgs
{
    /// <summary>
    /// Each getter in this type has a same-named setter that takes the value; both carry the
    /// SpecialName attribute, which flags a member name as having special meaning to tools.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal ActionKind Session()
    {
        return this.session;
    }

    /// <summary>
    /// Overwrites any earlier value without raising anything or validating it, so later readers see
    /// only the last assignment.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal void Session(ActionKind value)
    {
        this.session = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal StateKind Comment()
    {
        return this.comment;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Comment(StateKind value)
    {
        this.comment = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal IChart Chart()
    {
        return this.chart;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Chart(IChart value)
    {
        this.chart = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ChartFormatSpec Validation()
    {
        return this.validation;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Validation(ChartFormatSpec value)
    {
        this.validation = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal Range2 Print()
    {
        return this.print;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Print(Range2 value)
    {
        this.print = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal IRange Range()
    {
        return this.range;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Range(IRange value)
    {
        this.range = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal PageState Cursor()
    {
        return this.cursor;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Cursor(PageState value)
    {
        this.cursor = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ISelectableShapeCollection Selection()
    {
        return this.selection;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Selection(ISelectableShapeCollection value)
    {
        this.selection = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ShapeAction Scroll()
    {
        return this.scroll;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Scroll(ShapeAction value)
    {
        this.scroll = value;
    }

    /// <summary>
    /// Sheet and Worksheet read the same field, so assigning a sheet here also changes what
    /// Worksheet returns.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal ISheet Sheet()
    {
        return this.sheet;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Sheet(ISheet value)
    {
        this.sheet = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal SheetOperation Style()
    {
        return this.style;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Style(SheetOperation value)
    {
        this.style = value;
    }

    /// <summary>
    /// Uses "as" rather than a cast, so it returns null instead of throwing when the stored sheet
    /// is null or is some other ISheet; callers must check for null. There is no matching setter,
    /// so the value is supplied through Sheet(ISheet).
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal IWorksheet Worksheet()
    {
        return this.sheet as IWorksheet;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal IWorksheetWindowInfo WorksheetWindow()
    {
        return this.worksheetWindow;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void WorksheetWindow(IWorksheetWindowInfo value)
    {
        this.worksheetWindow = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal CheckState2 Filter()
    {
        return this.filter;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Filter(CheckState2 value)
    {
        this.filter = value;
    }

    /// <summary>
    /// Kept separately from Sheet and WorkbookSet, so nothing in this type ensures the sheet
    /// belongs to this workbook or the workbook to this set.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal IWorkbook Workbook()
    {
        return this.workbook;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Workbook(IWorkbook value)
    {
        this.workbook = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal WorkbookOperation Formatting()
    {
        return this.formatting;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Formatting(WorkbookOperation value)
    {
        this.formatting = value;
    }

    /// <summary>
    /// Holds an IWorkbookWindowInfo, a different type from the IWorkbookWindow kept by ViewState;
    /// the two are set independently and nothing keeps them consistent.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal IWorkbookWindowInfo WorkbookWindow()
    {
        return this.workbookWindow;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void WorkbookWindow(IWorkbookWindowInfo value)
    {
        this.workbookWindow = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal PaneInfo Pane()
    {
        return this.pane;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Pane(PaneInfo value)
    {
        this.pane = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal IWorkbookSet WorkbookSet()
    {
        return this.workbookSet;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void WorkbookSet(IWorkbookSet value)
    {
        this.workbookSet = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ApplicationEvent Layout()
    {
        return this.layout;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Layout(ApplicationEvent value)
    {
        this.layout = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal IWorkbookWindow ViewState()
    {
        return this.viewState;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void ViewState(IWorkbookWindow value)
    {
        this.viewState = value;
    }

    private ActionKind session;

    /// <summary>
    /// Backing store for ViewState, separate from the workbookWindow field below.
    /// </summary>
    private IWorkbookWindow viewState;

    private IWorkbookSet workbookSet;

    private IWorkbook workbook;

    /// <summary>
    /// Sole backing store for both Sheet and Worksheet; no separate worksheet field exists.
    /// </summary>
    private ISheet sheet;

    private IRange range;

    private IWorkbookWindowInfo workbookWindow;

    private IWorksheetWindowInfo worksheetWindow;

    private IChart chart;

    private ISelectableShapeCollection selection;

    private ApplicationEvent layout;

    private WorkbookOperation formatting;

    private PaneInfo pane;

    private CheckState2 filter;

    private SheetOperation style;

    private PageState cursor;

    private ShapeAction scroll;

    private ChartFormatSpec validation;

    private StateKind comment;

    /// <summary>
    /// Like every other field, holds its type's default until Print(Range2) assigns it.
    /// </summary>
    private Range2 print;
}
