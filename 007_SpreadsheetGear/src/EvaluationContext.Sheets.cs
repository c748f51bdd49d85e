using System;
using System.Collections;
using System.Collections.Generic;
using SpreadsheetGear;

/// <summary>
/// The workbook's sheets: their order, names, the active sheet, and the worksheet and sheet
/// collections the workbook itself stands for.
/// </summary>
internal partial class EvaluationContext
{
    private readonly List<Worksheet2> sheets = new List<Worksheet2>();
    /// <summary>
    /// Sheets by name, case ignored; a sheet being renamed is taken out first and put back under
    /// its new name.
    /// </summary>
    private readonly Dictionary<string, Worksheet2> sheetsByName = new Dictionary<string, Worksheet2>(StringComparer.OrdinalIgnoreCase);
    private int activeSheet;
    private int nextSheetId = 1;

    /// <summary>
    /// Gives the worksheet interface for a sheet, or the chart, module or dialog sheet object a
    /// sheet of another type stands behind.
    /// </summary>
    internal static class SheetWrapper
    {
        internal static ISheet Wrap(Worksheet2 sheet)
        {
            return sheet.GetSheetObject();
        }
    }

    private LayoutNode[] SheetNodes()
    {
        return sheets.ToArray();
    }

    private void SheetsMoved()
    {
        // A sheet's Index is its zero-based position in the workbook.
        for (int i = 0; i < sheets.Count; i++)
            sheets[i].SetViewOffset(i);
        SetChildren(SheetNodes(), sheets.Count);
        workbookSet.calcEngine.MarkRefreshPending();
    }

    #region lookup
    internal int ᜣ()
    {
        return sheets.Count;
    }

    internal int GetSheetCount()
    {
        return sheets.Count;
    }

    internal int SheetCount()
    {
        return sheets.Count;
    }

    internal Worksheet2 ᜁ(int index)
    {
        return sheets[index];
    }

    internal Worksheet2 GetSheet(int index)
    {
        return sheets[index];
    }

    internal int IndexOf(Worksheet2 sheet)
    {
        return sheets.IndexOf(sheet);
    }

    internal bool ContainsSheet(Worksheet2 sheet)
    {
        return sheets.Contains(sheet);
    }

    internal Worksheet2 FindSheet(string text)
    {
        Worksheet2 sheet;
        return text != null && sheetsByName.TryGetValue(text, out sheet) ? sheet : null;
    }

    internal Worksheet2 FindSheet(CharBuffer text)
    {
        return FindSheet(text.ToString());
    }

    /// <summary>
    /// The sheet of this workbook with the name a reference spells.
    /// </summary>
    internal Worksheet2 ᜀ(FormatCursor text)
    {
        return FindSheet(text.ToString());
    }

    internal Worksheet2 ᜀ(CharBuffer text)
    {
        return FindSheet(text.ToString());
    }

    /// <summary>
    /// Takes a sheet out of the name lookup before it is renamed.
    /// </summary>
    internal void Register(Worksheet2 sheet)
    {
        string key = sheet.Name;
        Worksheet2 found;
        if (sheetsByName.TryGetValue(key, out found) && found == sheet)
            sheetsByName.Remove(key);
    }

    /// <summary>
    /// Puts a renamed sheet back into the name lookup under its new name.
    /// </summary>
    internal void Unregister(Worksheet2 sheet)
    {
        sheetsByName[sheet.Name] = sheet;
        workbookSet.PropagateWorkbookChange(this, sheets.IndexOf(sheet));
    }
    #endregion

    #region changing the sheets
    /// <summary>
    /// Creates a sheet of the given type at index, named after the first free SheetN (ChartN for
    /// charts).
    /// </summary>
    internal Worksheet2 InsertSheet(int index, SheetType type)
    {
        if (sheets.Count >= workbookSet.MaxWorksheets)
            throw new InvalidOperationException("A workbook cannot hold more sheets.");
        Worksheet2 sheet = new Worksheet2(this, nextSheetId++);
        sheet.InitializeSheet(type, UniqueSheetName(type == SheetType.Chart ? "Chart" : "Sheet"));
        sheets.Insert(index, sheet);
        sheetsByName[sheet.Name] = sheet;
        if (activeSheet >= index && sheets.Count > 1)
            activeSheet++;
        SheetsMoved();
        workbookSet.PropagateRangeChange(this, index, 1);
        MarkDirty();
        return sheet;
    }

    private string UniqueSheetName(string prefix)
    {
        for (int n = 1; ; n++)
        {
            string candidate = prefix + n.ToString(System.Globalization.CultureInfo.InvariantCulture);
            if (!sheetsByName.ContainsKey(candidate))
                return candidate;
        }
    }

    /// <summary>
    /// Removes sheets first..last; at least one visible sheet must remain.
    /// </summary>
    internal void DeleteSheets(int first, int last)
    {
        int visibleLeft = 0;
        for (int i = 0; i < sheets.Count; i++)
        {
            if ((i < first || i > last) && sheets[i].Visible == SheetVisibility.Visible)
                visibleLeft++;
        }
        if (visibleLeft == 0)
            throw new InvalidOperationException("A workbook must contain at least one visible sheet.");
        for (int i = last; i >= first; i--)
        {
            Worksheet2 sheet = sheets[i];
            Register(sheet);
            sheets.RemoveAt(i);
            sheet.Release();
        }
        SheetsMoved();
        workbookSet.PropagateRangeRemove(this, first, last - first + 1);
        ValidateActiveSheet();
        MarkDirty();
    }

    internal void MoveSheet(Worksheet2 sheet, int index)
    {
        int from = sheets.IndexOf(sheet);
        if (from < 0 || from == index)
            return;
        Worksheet2 active = sheets[activeSheet];
        sheets.RemoveAt(from);
        sheets.Insert(index, sheet);
        activeSheet = sheets.IndexOf(active);
        SheetsMoved();
        workbookSet.PropagateRangeRemove(this, from, 1);
        workbookSet.PropagateRangeChange(this, index, 1);
        MarkDirty();
    }

    /// <summary>
    /// Tells the set's views and the formulas referring to this workbook that its sheets changed.
    /// </summary>
    internal void SheetsChanged()
    {
        workbookSet.PropagateWorkbookChange(this, -1);
        workbookSet.calcEngine.MarkInvalidated();
    }

    /// <summary>
    /// Moves the active sheet off a sheet that is no longer visible, to the nearest visible one.
    /// </summary>
    internal void ValidateActiveSheet()
    {
        if (activeSheet >= sheets.Count)
            activeSheet = sheets.Count - 1;
        if (activeSheet < 0 || sheets[activeSheet].Visible == SheetVisibility.Visible)
            return;
        for (int distance = 1; distance < sheets.Count; distance++)
        {
            if (activeSheet + distance < sheets.Count && sheets[activeSheet + distance].Visible == SheetVisibility.Visible)
            {
                activeSheet += distance;
                return;
            }
            if (activeSheet - distance >= 0 && sheets[activeSheet - distance].Visible == SheetVisibility.Visible)
            {
                activeSheet -= distance;
                return;
            }
        }
    }

    internal void Activate(Worksheet2 sheet)
    {
        int index = sheets.IndexOf(sheet);
        if (index < 0 || index == activeSheet)
            return;
        if (sheet.Visible != SheetVisibility.Visible)
            throw new InvalidOperationException("A hidden sheet cannot be selected.");
        activeSheet = index;
        workbookSet.PropagateWorkbookChange(this, index);
    }

    internal int GetActiveSheetIndex()
    {
        return activeSheet;
    }
    #endregion

    #region IWorkbook, IWorksheets and ISheets
    public ISheet ActiveSheet
    {
        get
        {
            workbookSet.RequireLock();
            return activeSheet < sheets.Count ? SheetWrapper.Wrap(sheets[activeSheet]) : null;
        }
    }

    public IWorksheet ActiveWorksheet
    {
        get
        {
            workbookSet.RequireLock();
            return activeSheet < sheets.Count && sheets[activeSheet].Type == SheetType.Worksheet ? sheets[activeSheet] : null;
        }
    }

    public ISheets Sheets
    {
        get { return this; }
    }

    public IWorksheets Worksheets
    {
        get { return this; }
    }

    /// <summary>
    /// The worksheets in order; the collection counts only sheets of type Worksheet.
    /// </summary>
    private List<Worksheet2> WorksheetList()
    {
        List<Worksheet2> result = new List<Worksheet2>(sheets.Count);
        foreach (Worksheet2 sheet in sheets)
        {
            if (sheet.Type == SheetType.Worksheet)
                result.Add(sheet);
        }
        return result;
    }

    IWorksheet IWorksheets.this[int index]
    {
        get
        {
            workbookSet.RequireLock();
            List<Worksheet2> worksheets = WorksheetList();
            return index >= 0 && index < worksheets.Count ? worksheets[index] : null;
        }
    }

    int IWorksheets.Count
    {
        get
        {
            workbookSet.RequireLock();
            return WorksheetList().Count;
        }
    }

    IWorksheet IWorksheets.Add()
    {
        workbookSet.RequireLock();
        EnsureEditable();
        BeginChange(WorkbookFlag.Default);
        Worksheet2 sheet = InsertSheet(activeSheet < sheets.Count ? activeSheet + 1 : sheets.Count, SheetType.Worksheet);
        EndChange(WorkbookAction.New);
        return sheet;
    }

    IWorksheet IWorksheets.AddAfter(ISheet sheet)
    {
        return AddNear(sheet, 1);
    }

    IWorksheet IWorksheets.AddBefore(ISheet sheet)
    {
        return AddNear(sheet, 0);
    }

    private IWorksheet AddNear(ISheet sheet, int offset)
    {
        workbookSet.RequireLock();
        if (sheet == null || sheet.Workbook != this)
            throw new ArgumentException("The sheet must belong to this workbook.", "sheet");
        EnsureEditable();
        BeginChange(WorkbookFlag.Default);
        Worksheet2 added = InsertSheet(sheet.Index + offset, SheetType.Worksheet);
        EndChange(WorkbookAction.New);
        return added;
    }

    bool IWorksheets.Contains(IWorksheet worksheet)
    {
        workbookSet.RequireLock();
        Worksheet2 sheet = worksheet as Worksheet2;
        return sheet != null && sheets.Contains(sheet);
    }

    ISheet ISheets.this[int index]
    {
        get
        {
            workbookSet.RequireLock();
            return index >= 0 && index < sheets.Count ? SheetWrapper.Wrap(sheets[index]) : null;
        }
    }

    ISheet ISheets.this[string name]
    {
        get
        {
            workbookSet.RequireLock();
            Worksheet2 sheet = FindSheet(name);
            return sheet == null ? null : SheetWrapper.Wrap(sheet);
        }
    }

    int ISheets.Count
    {
        get
        {
            workbookSet.RequireLock();
            return sheets.Count;
        }
    }

    bool ISheets.Contains(ISheet sheet)
    {
        workbookSet.RequireLock();
        return sheet != null && sheet.Workbook == this && sheet.Index >= 0 && sheet.Index < sheets.Count;
    }

    /// <summary>
    /// Through IWorksheets the worksheets, through ISheets every sheet.
    /// </summary>
    IEnumerator IEnumerable.GetEnumerator()
    {
        workbookSet.RequireLock();
        return WorksheetList().GetEnumerator();
    }
    #endregion
}
