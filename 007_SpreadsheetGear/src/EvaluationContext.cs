using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using SpreadsheetGear;
using SpreadsheetGear.Themes;

/// <summary>
/// The workbook: its sheets, cell formats, styles, fonts, number formats, shared text, defined
/// names, palette and theme, its place in the workbook set's calculation tree, and its files. The
/// class is the workbook, its worksheet collection and its sheet collection at once. Callers know
/// several members under more than one name; each name forwards to the one implementation.
/// </summary>
internal partial class EvaluationContext : CalcBase, IWorkbook, IWorksheets, ISheets
{
    internal readonly CalcEngine workbookSet;
    private string name;
    private string fullName;
    private bool fromFile;
    private bool date1904;
    private bool isDirty;
    private bool isClosed;
    private bool precisionAsDisplayed;
    private bool protectStructure;
    private bool protectWindows;
    private int protectionHash;
    private bool readOnlyRecommended;
    private bool saveLinkValues = true;
    private bool writeReserved;
    private string writeReservedBy = "";
    private UpdateLinks updateLinks = UpdateLinks.UserSetting;
    private DisplayDrawingObjects displayDrawingObjects = DisplayDrawingObjects.DisplayShapes;
    private FileFormat fileFormat = FileFormat.OpenXMLWorkbook;
    private CalcStates actualSaveFormat;
    private int changeDepth;
    private long versionStamp;
    private readonly ValueRecorder recorder;
    /// <summary>
    /// The password the file is encrypted with, kept from Open for the next save.
    /// </summary>
    internal CalcState fdp;
    /// <summary>
    /// True when the workbook came from an encrypted file.
    /// </summary>
    internal bool fdk;
    /// <summary>
    /// Set while the workbook is written to the clipboard, which takes the binary format only.
    /// </summary>
    internal bool WriteBiffInClipboard;

    /// <summary>
    /// A new workbook with the set's number of empty worksheets.
    /// </summary>
    internal EvaluationContext(CalcEngine workbookSet, string name, bool fromFile)
        : this(workbookSet, name, fromFile, true)
    {
    }

    /// <summary>
    /// A workbook read from the binary workbook stream of a compound file.
    /// </summary>
    internal EvaluationContext(CalcEngine workbookSet, string name, bool fromFile, CompoundFile compoundFile, StorageEntry workbookStream)
        : this(workbookSet, name, fromFile, false)
    {
        fileFormat = FileFormat.Excel8;
        ReadWorkbookStream(compoundFile, workbookStream);
    }

    private EvaluationContext(CalcEngine workbookSet, string name, bool fromFile, bool addSheets)
        : base(workbookSet, workbookSet.calcEngine, CalcMode.ᜅ)
    {
        this.workbookSet = workbookSet;
        this.fromFile = fromFile;
        this.fullName = name;
        this.name = Path.GetFileName(name);
        recorder = new ValueRecorder(workbookSet);
        InitializeFormats();
        RowFormats.Initialize(formats, null, RangeUtil.LastRow);
        InitializeNames();
        if (addSheets)
        {
            int count = workbookSet.SheetsInNewWorkbook;
            for (int i = 0; i < count; i++)
                InsertSheet(i, SheetType.Worksheet);
            activeSheet = 0;
        }
    }

    #region identity and the workbook set
    internal CalcEngine czp
    {
        get { return workbookSet; }
    }

    internal CalcEngine Workbook
    {
        get { return workbookSet; }
    }

    public IWorkbookSet WorkbookSet
    {
        get { return workbookSet; }
    }

    internal CalculationEngine dcg()
    {
        return workbookSet.calcEngine;
    }

    internal CalculationEngine GetCalculationEngine()
    {
        return workbookSet.calcEngine;
    }

    internal CodeMap GetLocale()
    {
        return workbookSet.GetLocale();
    }

    /// <summary>
    /// The locale whose texts the workbook's messages and formulas use: the workbook set's.
    /// </summary>
    internal CodeMap GetCulture()
    {
        return workbookSet.GetLocale();
    }

    private bool usesR1C1;

    /// <summary>
    /// Whether the file the workbook was loaded from was saved with R1C1 references; the file
    /// readers set it, and text read from the file is parsed in that style.
    /// </summary>
    internal bool ffx()
    {
        return usesR1C1;
    }

    internal void SetUsesR1C1(bool value)
    {
        usesR1C1 = value;
    }

    internal CodeMap GetCodeMap()
    {
        return workbookSet.GetLocale();
    }

    public string Name
    {
        get
        {
            workbookSet.RequireLock();
            return name;
        }
    }

    public string FullName
    {
        get
        {
            workbookSet.RequireLock();
            return fullName;
        }
        set
        {
            workbookSet.RequireLock();
            if (value == null || value.Length == 0)
                throw new ArgumentException("The full name of a workbook cannot be empty.");
            EvaluationContext other = workbookSet.FindWorkbookByName(Path.GetFileName(value));
            if (other != null && other != this)
                throw new InvalidOperationException("A workbook with the same name is already open.");
            SetFullNameNoError(value);
        }
    }

    internal EvaluationContext GetCore()
    {
        return this;
    }

    /// <summary>
    /// Renames without the checks of FullName, as when a saved set is read back.
    /// </summary>
    internal void SetFullNameNoError(string value)
    {
        fullName = value;
        name = Path.GetFileName(value);
        workbookSet.PropagateWorkbookChange(this, -1);
    }

    public override string ToString()
    {
        return name;
    }

    /// <summary>
    /// Whether this workbook answers to name: with exact, its full name; otherwise its name
    /// without the path. Case does not matter.
    /// </summary>
    internal bool ᜁ(string text, bool exact)
    {
        return string.Compare(exact ? fullName : name, text, StringComparison.OrdinalIgnoreCase) == 0;
    }

    internal bool ᜀ(CharBuffer text, bool exact)
    {
        return ᜁ(text.ToString(), exact);
    }

    internal bool ᜀ(FormatCursor text, bool exact)
    {
        return ᜁ(text.ToString(), exact);
    }
    #endregion

    #region dates
    public bool Date1904
    {
        get { return date1904; }
    }

    internal void SetDate1904(bool value)
    {
        if (date1904 != value)
        {
            date1904 = value;
            MarkDirty();
        }
    }

    public double DateTimeToNumber(DateTime dateTime)
    {
        workbookSet.RequireLock();
        return DateValue.FromTicks(dateTime.Ticks, date1904);
    }

    public DateTime NumberToDateTime(double number)
    {
        workbookSet.RequireLock();
        if (!DateValue.IsInDateRange(number, date1904))
            throw new ArgumentException("The number is outside the range of dates.");
        return new DateTime(DateValue.ToTicks(number, date1904));
    }
    #endregion

    #region state and changes
    public bool IsModified
    {
        get
        {
            workbookSet.RequireLock();
            return isDirty;
        }
        set
        {
            workbookSet.RequireLock();
            isDirty = value;
        }
    }

    internal bool IsDirty
    {
        get { return isDirty; }
    }

    internal void MarkDirty()
    {
        isDirty = true;
    }

    /// <summary>
    /// Throws when the workbook has been closed or its structure is protected.
    /// </summary>
    internal void EnsureEditable()
    {
        EnsureValid();
        if (protectStructure)
            throw new InvalidOperationException("The workbook structure is protected.");
    }

    internal void EnsureValid()
    {
        if (isClosed)
            throw new InvalidOperationException("The workbook has been closed.");
    }

    /// <summary>
    /// Opens a change of the workbook's structure; EndChange closes it and marks the workbook
    /// changed once the outermost change ends.
    /// </summary>
    internal void BeginChange(WorkbookFlag flag)
    {
        changeDepth++;
        workbookSet.BeginNesting();
    }

    internal void EndChange(WorkbookAction action)
    {
        workbookSet.EndNesting();
        if (--changeDepth == 0)
        {
            MarkDirty();
            versionStamp = workbookSet.NextSequence();
        }
    }

    internal void BeginUpdate()
    {
        workbookSet.BeginUpdate();
    }

    internal void EndUpdate()
    {
        workbookSet.EndUpdate();
    }

    /// <summary>
    /// A stamp that grows with every change in the set, for caches that must know whether they
    /// are stale: a new sequence is begun, as the set's hands the same one until it is reset.
    /// </summary>
    internal long NewVersionStamp()
    {
        workbookSet.ResetSequence();
        return versionStamp = workbookSet.NextSequence();
    }

    public bool SaveLinkValues
    {
        get { return saveLinkValues; }
        set
        {
            workbookSet.RequireLock();
            saveLinkValues = value;
        }
    }

    public bool PrecisionAsDisplayed
    {
        get { return precisionAsDisplayed; }
        set
        {
            workbookSet.RequireLock();
            // Turning it on rounds every stored number to the precision its format shows, once.
            bool round = value && !precisionAsDisplayed;
            precisionAsDisplayed = value;
            if (round)
            {
                for (int i = 0; i < GetSheetCount(); i++)
                {
                    Calculation2[] columns = GetSheet(i).Columns2;
                    for (int column = 0; column < columns.Length; column++)
                        columns[column].ApplyFormat(0, RangeUtil.LastRow);
                }
            }
            MarkDirty();
        }
    }

    public bool ReadOnlyRecommended
    {
        get { return readOnlyRecommended; }
        set
        {
            workbookSet.RequireLock();
            readOnlyRecommended = value;
        }
    }

    public bool WriteReserved
    {
        get { return writeReserved; }
    }

    public string WriteReservedBy
    {
        get { return writeReservedBy; }
    }

    public UpdateLinks UpdateLinks
    {
        get { return updateLinks; }
        set
        {
            workbookSet.RequireLock();
            updateLinks = value;
        }
    }

    public DisplayDrawingObjects DisplayDrawingObjects
    {
        get { return displayDrawingObjects; }
        set
        {
            workbookSet.RequireLock();
            if (displayDrawingObjects != value)
            {
                displayDrawingObjects = value;
                MarkDirty();
            }
        }
    }
    #endregion

    #region protection
    public bool ProtectStructure
    {
        get { return protectStructure; }
        set
        {
            workbookSet.RequireLock();
            protectStructure = value;
        }
    }

    public bool ProtectWindows
    {
        get { return protectWindows; }
        set
        {
            workbookSet.RequireLock();
            protectWindows = value;
        }
    }

    public void Protect(string password, bool protectStructure, bool protectWindows)
    {
        workbookSet.RequireLock();
        protectionHash = password == null ? 0 : HashPassword(password);
        this.protectStructure = protectStructure;
        this.protectWindows = protectWindows;
        MarkDirty();
    }

    public void Unprotect(string password)
    {
        workbookSet.RequireLock();
        if (protectionHash != 0 && (password == null || (HashPassword(password) != protectionHash && HashPasswordAlternate(password) != protectionHash)))
            throw new InvalidOperationException("The password is not correct.");
        protectionHash = 0;
        protectStructure = false;
        protectWindows = false;
        MarkDirty();
    }

    /// <summary>
    /// The 16-bit hash the file formats keep for sheet and workbook protection, of the password's
    /// low bytes.
    /// </summary>
    internal static int HashPassword(string password)
    {
        if (password == null || password.Length == 0)
            return 0;
        byte[] bytes = new byte[password.Length];
        for (int i = 0; i < password.Length; i++)
            bytes[i] = (byte)password[i];
        return Hash(bytes);
    }

    /// <summary>
    /// The same hash of the password in the system's ANSI code page, as older files stored it.
    /// </summary>
    internal static int HashPasswordAlternate(string password)
    {
        if (password == null || password.Length == 0)
            return 0;
        return Hash(System.Text.Encoding.Default.GetBytes(password));
    }

    private static int Hash(byte[] bytes)
    {
        int hash = 0;
        for (int i = bytes.Length - 1; i >= 0; i--)
        {
            hash = ((hash >> 14) & 1) | ((hash << 1) & 0x7FFF);
            hash ^= bytes[i];
        }
        hash = ((hash >> 14) & 1) | ((hash << 1) & 0x7FFF);
        hash ^= bytes.Length;
        hash ^= 0xCE4B;
        return hash & 0xFFFF;
    }

    /// <summary>
    /// Sets or clears the password the file is saved with.
    /// </summary>
    internal void ᜀ(CalcState password)
    {
        fdp = password;
        MarkDirty();
    }
    #endregion

    #region text, names and references
    /// <summary>
    /// The text of the workbook's cells, shared by its sheets.
    /// </summary>
    internal ValueRecorder ᜡ()
    {
        return recorder;
    }

    internal ValueRecorder TextTable()
    {
        return recorder;
    }

    internal ValueRecorder SharedStrings()
    {
        return recorder;
    }

    internal ValueRecorder GetSharedStrings()
    {
        return recorder;
    }

    internal ValueRecorder GetStringTable()
    {
        return recorder;
    }

    private BondFunctions.NameReference.DefinedNameCollection names;
    private BondFunctions.AreaReference.AreaCollection areas;
    private BondFunctions.AreaReference.AreaCollection sheetAreas;

    private void InitializeNames()
    {
        names = new BondFunctions.NameReference.DefinedNameCollection(this);
        areas = new BondFunctions.AreaReference.AreaCollection(this);
        sheetAreas = new BondFunctions.AreaReference.AreaCollection(this);
    }

    internal BondFunctions.NameReference.DefinedNameCollection GetNames()
    {
        return names;
    }

    internal BondFunctions.NameReference.DefinedNameCollection dcb()
    {
        return names;
    }

    public INames Names
    {
        get
        {
            workbookSet.RequireLock();
            return names;
        }
    }

    /// <summary>
    /// The areas formulas of this workbook refer to.
    /// </summary>
    internal BondFunctions.AreaReference.AreaCollection dcc()
    {
        return areas;
    }

    internal BondFunctions.AreaReference.AreaCollection GetAreaReferences()
    {
        return areas;
    }

    /// <summary>
    /// The areas sheet-level names refer to.
    /// </summary>
    internal BondFunctions.AreaReference.AreaCollection dcd()
    {
        return sheetAreas;
    }
    #endregion

    #region the workbook set's notifications
    /// <summary>
    /// Called once the workbook is in the set: tells the other workbooks, whose references to it
    /// by name now resolve, and has the set recalculate.
    /// </summary>
    internal void ᜱ()
    {
        workbookSet.NotifyWorkbookAdded(this);
        SetChildren(SheetNodes(), sheets.Count);
        workbookSet.PropagateWorkbookChange(this, -1);
    }

    /// <summary>
    /// Another workbook joined the set.
    /// </summary>
    internal void ᜀ(EvaluationContext added)
    {
        if (added != this)
            MarkLinksChanged();
    }

    /// <summary>
    /// A workbook of the set was renamed (index -1) or had a sheet renamed.
    /// </summary>
    internal void ᜀ(EvaluationContext changed, int index)
    {
        if (changed != this)
            MarkLinksChanged();
    }

    /// <summary>
    /// Sheets first..first+count-1 were inserted in a workbook of the set.
    /// </summary>
    internal void ᜀ(EvaluationContext changed, int first, int count)
    {
        areas.ReorderSheetAreas(changed, first, first + count - 1);
        sheetAreas.ReorderSheetAreas(changed, first, first + count - 1);
        if (changed != this)
            MarkLinksChanged();
    }

    /// <summary>
    /// Sheets first..first+count-1 were removed from a workbook of the set.
    /// </summary>
    internal void ᜁ(EvaluationContext changed, int first, int count)
    {
        areas.ShiftAreas(changed, first, first + count - 1);
        sheetAreas.ShiftAreas(changed, first, first + count - 1);
        if (changed != this)
            MarkLinksChanged();
    }

    private void MarkLinksChanged()
    {
        workbookSet.calcEngine.MarkInvalidated();
    }

    /// <summary>
    /// Runs a format change (a style renamed or removed) over every formula of every sheet.
    /// </summary>
    internal void ᜀ(BondFunctions.NodeVisitor binder)
    {
        TraverseUp(binder);
        for (int i = 0; i < sheets.Count; i++)
            sheets[i].Traverse(binder);
    }

    /// <summary>
    /// Adds the cell statistics of every sheet into the set's totals.
    /// </summary>
    internal void ᜀ(ref long total0, ref long total1, ref long total2, ref long total3, ref long total4,
        ref long total5, ref long total6, ref long total7, ref long total8, ref long total9, ref long total10,
        ref double size0, ref double size1)
    {
        for (int i = 0; i < sheets.Count; i++)
            sheets[i].Totals(ref total0, ref total1, ref total2, ref total3, ref total4, ref total5, ref total6,
                ref total7, ref total8, ref total9, ref total10, ref size0, ref size1);
    }

    /// <summary>
    /// Releases the workbook's sheets when the set is disposed.
    /// </summary>
    internal void ᜄ()
    {
        for (int i = 0; i < sheets.Count; i++)
            sheets[i].Release();
        isClosed = true;
    }

    public void Close()
    {
        workbookSet.RequireLock();
        EnsureValid();
        IWorkbookEventSink manager = workbookSet.GetPendingCommands();
        if (manager != null)
        {
            bool cancelled = false;
            manager.CheckWorkbook(this, ref cancelled);
            if (cancelled)
                return;
        }
        int index = Array.IndexOf(workbookSet.GetWorkbooksArray(), this);
        workbookSet.RemoveWorkbook(this);
        workbookSet.PropagateRangeRemove(this, 0, sheets.Count);
        ᜄ();
        workbookSet.PropagateWorkbookChange(this, index);
    }
    #endregion

    #region data sets
    public DataSet GetDataSet(SpreadsheetGear.Data.GetDataFlags flags)
    {
        workbookSet.RequireLock();
        DataSet dataSet = new DataSet(name);
        for (int i = 0; i < sheets.Count; i++)
        {
            if (sheets[i].Type != SheetType.Worksheet)
                continue;
            IRange used = ((IWorksheet)sheets[i]).UsedRange;
            dataSet.Tables.Add(SheetData.ToTable(sheets[i].Name, used, flags));
        }
        return dataSet;
    }

    public DataSet GetDataSet(string reference, SpreadsheetGear.Data.GetDataFlags flags)
    {
        workbookSet.RequireLock();
        IWorksheet sheet = ActiveWorksheet;
        if (sheet == null)
            throw new InvalidOperationException("The workbook has no worksheet.");
        IRange range = sheet.EvaluateRange(reference);
        if (range == null)
            throw new ArgumentException("The reference does not name a range.", "reference");
        DataSet dataSet = new DataSet(name);
        dataSet.Tables.Add(SheetData.ToTable(range.Worksheet.Name, range, flags));
        return dataSet;
    }
    #endregion
}
