using System;
using System.IO;
using SpreadsheetGear;
using SpreadsheetGear.Charts;

/// <summary>
/// Changes in the workbook's sheets passed on to the workbook set's command manager, and the
/// members the sheets reach the workbook by while they change.
/// </summary>
internal partial class EvaluationContext
{
    /// <summary>
    /// Row formats staged while a range's format is set row by row; they are written into the
    /// sheet's row formats once the whole area is done.
    /// </summary>
    internal ColumnStore RowFormats;

    internal CalculationEngine calcEngine
    {
        get { return workbookSet.calcEngine; }
    }

    /// <summary>
    /// The workbook's own dependency chain.
    /// </summary>
    internal CellChain CalcChain
    {
        get { return Primary; }
    }

    internal CellRecord.CellReferenceKind GetLayout()
    {
        return formats;
    }

    internal void CheckNotReadOnly()
    {
        EnsureValid();
    }

    /// <summary>
    /// Runs the edits the set put off, so that what is read next includes them.
    /// </summary>
    internal void Synchronize()
    {
        workbookSet.RunDeferredActions();
    }

    #region notifications
    private IWorkbookEventSink Sink()
    {
        return workbookSet.suppressEvents ? null : workbookSet.GetPendingCommands();
    }

    internal void ᜀ(IChart chart, CommandKind kind)
    {
        IWorkbookEventSink sink = Sink();
        if (sink != null)
            sink.ApplyChart(chart, (ChartFormatSpec)(int)kind);
    }

    internal void ᜀ(ISelectableShapeCollection shapes, DrawingContainer.ShapeAction action)
    {
        IWorkbookEventSink sink = Sink();
        if (sink != null)
            sink.ApplySelection(shapes, (ShapeAction)(int)action);
    }

    internal void ᜀ(IRange range, PageState state)
    {
        MarkDirty();
        IWorkbookEventSink sink = Sink();
        if (sink != null)
            sink.ApplyRange(range, state);
    }

    internal void ᜀ(Worksheet2 sheet, AlignKind kind)
    {
        MarkDirty();
        IWorkbookEventSink sink = Sink();
        if (sink != null)
            sink.ApplySheet(SheetWrapper.Wrap(sheet), (SheetOperation)(int)kind);
    }

    /// <summary>
    /// Rows (or columns) first..last of sheet changed size or visibility.
    /// </summary>
    internal void ᜀ(Worksheet2 sheet, int first, int last, bool isRows)
    {
        MarkDirty();
        IWorkbookEventSink sink = Sink();
        if (sink == null)
            return;
        if (isRows)
            sink.ApplyRange(sheet.Cells[first, 0, last, RangeUtil.LastColumn], PageState.Value9);
        else
            sink.ApplyRange(sheet.Cells[0, first, RangeUtil.LastRow, last], PageState.Value9);
    }

    internal void ᜀ(Worksheet2 sheet, int firstRow, int firstColumn, int lastRow, int lastColumn, bool value)
    {
        IWorkbookEventSink sink = Sink();
        if (sink != null)
            sink.SetRangeFlag(sheet, firstRow, firstColumn, lastRow, lastColumn, value);
    }

    internal void ᜀ(IWorksheetWindowInfo window, WorksheetWindowAction action)
    {
        IWorkbookEventSink sink = Sink();
        if (sink != null)
            sink.ApplyWorksheetChange(window, (CheckState2)(int)action);
    }
    #endregion

    #region saving a sheet or a range
    /// <summary>
    /// Saves one sheet, or one range of it, as a workbook of its own: text formats straight from
    /// the cells, the others through a workbook holding a copy of the cells.
    /// </summary>
    internal void SaveRange(Worksheet2 sheet, Worksheet2.RangeImpl range, string filename, FileFormat format)
    {
        using (FileStream stream = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.None))
            SaveRange(sheet, range, stream, format);
    }

    internal byte[] SaveRange(Worksheet2 sheet, Worksheet2.RangeImpl range, FileFormat format)
    {
        using (MemoryStream stream = new MemoryStream())
        {
            SaveRange(sheet, range, stream, format);
            return stream.ToArray();
        }
    }

    internal void SaveRange(Worksheet2 sheet, Worksheet2.RangeImpl range, Stream stream, FileFormat format)
    {
        workbookSet.RequireLock();
        IRange source = range != null ? range : ((IWorksheet)sheet).UsedRange;
        if (format == FileFormat.CSV || format == FileFormat.UnicodeText)
        {
            SheetText.Write(source, stream, format);
            return;
        }
        EvaluationContext copy = new EvaluationContext(workbookSet, name, false, false);
        Worksheet2 target = copy.InsertSheet(0, SheetType.Worksheet);
        target.Name = sheet.Name;
        source.Copy(target.Cells[source.Row, source.Column]);
        copy.SaveToStream(stream, format, null);
    }
    #endregion
}
