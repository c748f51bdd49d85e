using System;
using SpreadsheetGear;

/// <summary>
/// The workbook set's members as the sheet and formula code names them: the calculation engine,
/// the set's scratch buffers, its locale, its lock and nesting, and the settings binary files
/// carry. Most are other names of members CalcEngine already has.
/// </summary>
internal partial class CalcEngine
{
    /// <summary>
    /// Scratch buffers the sheet code parses and formats into; each call that uses one fills it
    /// from the start.
    /// </summary>
    internal CharBuffer ParserBuffer = new CharBuffer(255);
    internal CharBuffer gli = new CharBuffer(255);
    internal CharBuffer glg = new CharBuffer(255);
    internal CharBuffer addressBuffer = new CharBuffer(127);
    internal CharBuffer TextBuffer = new CharBuffer(255);
    /// <summary>
    /// Number formatting state for cell text and for text export.
    /// </summary>
    internal NumberFormat2.RenderState iki;
    internal NumberFormat2.RenderState FormatBuffer;
    /// <summary>
    /// When set, cells copied between sheets keep their revision information.
    /// </summary>
    internal bool hostFlag;
    /// <summary>
    /// When set, the Open XML writer writes every cell's reference instead of only where a run of
    /// cells breaks.
    /// </summary>
    internal bool AlwaysWriteReferences;
    private byte updateCounter;
    private SheetNameTable nameTable;

    #region the engine and the cell blocks
    internal CalculationEngine Engine
    {
        get { return calcEngine; }
    }

    internal CalculationEngine glc
    {
        get { return calcEngine; }
    }

    internal Calculation2.CellNode.CellBlockManager cellStore
    {
        get { return cellTable; }
    }

    internal Calculation GetCalculation()
    {
        return GetCalculationMode();
    }

    internal void SetCalculation(Calculation mode)
    {
        ((IWorkbookSet)this).Calculation = mode;
    }

    /// <summary>
    /// The number of workbooks the engine calculates; 0 while the set is empty.
    /// </summary>
    internal int CalculationState()
    {
        return workbookCount;
    }

    /// <summary>
    /// Tells the set's listeners a calculation pass ended.
    /// </summary>
    internal void NotifyEndCalculate(StateKind state)
    {
        RaiseEndCalculate(state);
    }

    /// <summary>
    /// Calculates what is dirty, on a background thread when background is true and the set
    /// allows it.
    /// </summary>
    internal void CalculateWithFlag(bool background)
    {
        calcEngine.Recalculate(background && HasLock && requiresLock, false);
    }

    /// <summary>
    /// A counter for edits that must tell themselves apart; it skips 0 like NextChangeId.
    /// </summary>
    internal byte NextUpdateCounter()
    {
        updateCounter++;
        if (updateCounter == 0)
            updateCounter++;
        return updateCounter;
    }

    internal EvaluationContext GetWorkbook(int index)
    {
        return GetWorkbookAt(index);
    }

    /// <summary>
    /// A reference shift visits what every workbook of the set holds besides cells (names, ...).
    /// </summary>
    internal void AddVisitor(BondFunctions.NodeVisitor visitor)
    {
        PropagateFormatChange(visitor);
    }

    internal void NotifyMoved(Worksheet2 sheet, int row, int column, int count, BondFunctions.Expression formula)
    {
        NotifyCellChange(sheet, row, column, count, formula);
    }

    /// <summary>
    /// The engine's generation count started again: what the sheets cached under an old
    /// generation (list items of validations and list controls) is dropped.
    /// </summary>
    internal void ClearWorkbookCaches()
    {
        for (int i = 0; i < workbookCount; i++)
        {
            EvaluationContext workbook = workbooks[i];
            for (int j = 0; j < workbook.GetSheetCount(); j++)
                workbook.GetSheet(j).RecalcShapes();
        }
    }

    /// <summary>
    /// True while a workbook of the set calculates with precision as displayed.
    /// </summary>
    internal bool MarkRoots
    {
        get
        {
            for (int i = 0; i < workbookCount; i++)
            {
                if (workbooks[i].PrecisionAsDisplayed)
                    return true;
            }
            return false;
        }
    }
    #endregion

    private ShapeView rendererFactory;

    /// <summary>
    /// What makes the set's text measurements: the one set by SetRendererFactory (an image renders
    /// with its own), else the one for the set's host.
    /// </summary>
    internal ShapeView GetRendererFactory()
    {
        return rendererFactory ?? ShapeView.ᜀ(GetExtensionHost(), GetCommandManager());
    }

    internal void SetRendererFactory(ShapeView factory)
    {
        rendererFactory = factory;
    }

    #region feature switches
    /// <summary>
    /// Set by the static constructor: the xlsx reader reads autoFilter elements once the type is
    /// ready.
    /// </summary>
    internal static bool startupComplete
    {
        get { return StaticReady; }
    }

    /// <summary>
    /// Set by the static constructor: Analysis ToolPak functions are built.
    /// </summary>
    internal static bool gkq
    {
        get { return SupportsCustomLists; }
    }

    /// <summary>
    /// Data validations are read from files.
    /// </summary>
    internal bool IsAllowed()
    {
        return isEnabled;
    }

    /// <summary>
    /// The "NoSharedFormulas" Experimental option: every formula is written on its own.
    /// </summary>
    internal bool SharingDisabled
    {
        get { return NoSharedFormulas; }
    }
    #endregion

    #region locale and text
    internal string GetDefaultFontName()
    {
        return defaultFontName;
    }

    internal CodeMap Locale()
    {
        return GetLocale();
    }

    internal CodeMap ᜮ()
    {
        return GetLocale();
    }

    internal CodeMap ErrorNames()
    {
        return GetLocale();
    }

    /// <summary>
    /// Compares sheet names as the locale does, case ignored.
    /// </summary>
    internal SheetNameTable GetNameTable()
    {
        if (nameTable == null)
            nameTable = new SheetNameTable(GetLocale());
        return nameTable;
    }

    /// <summary>
    /// The A1 address of a range, both corners written in full, in addressBuffer.
    /// </summary>
    internal CharBuffer BuildAddressBuffer(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        addressBuffer.Assign(FormatRange(firstRow, firstColumn, lastRow, lastColumn).ToString());
        return addressBuffer;
    }

    internal string GetRangeAddress(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        return FormatRange(firstRow, firstColumn, lastRow, lastColumn).ToString();
    }

    internal string SheetPrefix(Worksheet2 worksheet, bool includeWorkbook)
    {
        return FormatSheetName(worksheet, includeWorkbook);
    }

    internal void WriteWorksheetAddress(Worksheet2 worksheet, bool includeWorkbook, ref CharBuffer text)
    {
        AppendSheetName(worksheet, includeWorkbook, ref text);
    }

    internal void WriteAddress(Range2 range, int baseRow, int baseColumn, bool firstRowAbsolute, bool firstColumnAbsolute,
        bool lastRowAbsolute, bool lastColumnAbsolute, bool forceRange, ReferenceStyle referenceStyle, ref CharBuffer text)
    {
        AppendRangeReference(range, baseRow, baseColumn, firstRowAbsolute, firstColumnAbsolute, lastRowAbsolute,
            lastColumnAbsolute, forceRange, referenceStyle, ref text);
    }

    internal TextMetrics GetMetrics(TextMetrics current, EvaluationContext workbook, bool showFormulas, int zoom)
    {
        return FindOrCreateSelection(current, workbook, showFormulas, zoom);
    }
    #endregion

    #region lock, nesting and notifications
    internal void EnsureLock()
    {
        RequireLock();
    }

    internal void EnterLock()
    {
        RequireLock();
    }

    internal void IncrementNesting()
    {
        BeginNesting();
    }

    internal void DecrementNesting()
    {
        EndNesting();
    }

    internal IWorkbookEventSink GetPendingManager()
    {
        return GetPendingCommands();
    }

    internal Worksheet2.RangeImpl.PendingChange GetEventSink()
    {
        return GetChangeListener();
    }

    internal bool HasPendingFlag()
    {
        return hasPendingNotification;
    }

    /// <summary>
    /// Records a cell about to be rewritten by a replace, so the pending change can undo it.
    /// </summary>
    internal void PrepareCell(Worksheet2 sheet, int row, int column)
    {
        NotifyCellEdit(sheet, row, column);
    }

    /// <summary>
    /// The licence check every worksheet runs when it is created.
    /// </summary>
    internal static void CheckLicenseState()
    {
        ThrowIfUnlicensed();
    }
    #endregion

    #region caches kept while the lock is held
    private readonly System.Collections.Generic.List<IRefreshable> lockedCaches = new System.Collections.Generic.List<IRefreshable>();

    /// <summary>
    /// Whether an object may cache something derived from the set's state: only while the calling
    /// thread holds the lock, since nothing else can change that state until the lock is released.
    /// </summary>
    internal bool gmz()
    {
        return HasLock;
    }

    /// <summary>
    /// Registers an object holding such a cache; it is told to drop it when the lock is released.
    /// </summary>
    internal void ᜀ(IRefreshable cache)
    {
        lockedCaches.Add(cache);
    }

    /// <summary>
    /// Clears every cache registered while the lock was held; called by the outermost ReleaseLock.
    /// </summary>
    private void RefreshLockedCaches()
    {
        for (int i = 0; i < lockedCaches.Count; i++)
            lockedCaches[i].Refresh();
        lockedCaches.Clear();
    }
    #endregion

    #region designer and status
    /// <summary>
    /// Set by the workbook designer when it is started with files to open, and when it starts.
    /// </summary>
    internal static bool HasFilesToLoad { get; set; }
    internal static bool HasFilesToLoadStartup { get; set; }

    /// <summary>
    /// The calculation status a designer shows in its status bar: "Calculating" while a background
    /// calculation runs, "Calculate" when calculation is manual and cells wait to be recalculated,
    /// else "Ready".
    /// </summary>
    internal string StatusInfo
    {
        get
        {
            if (IsBackgroundRunning() || calcEngine.IsCalculating())
                return "Calculating";
            if (GetCalculationMode() == Calculation.Manual && calcEngine.ddg())
                return "Calculate";
            return "Ready";
        }
    }
    #endregion

    #region calculation settings as the file readers and writers take them
    /// <summary>
    /// The set's calculation options (CellStyleInfo) as a file's calculation records read and
    /// write them: a view of one options object. A new view holds fresh default options.
    /// </summary>
    internal sealed class CalculationSettings
    {
        internal readonly CellStyleInfo Options;

        internal CalculationSettings()
            : this(new CellStyleInfo())
        {
        }

        internal CalculationSettings(CellStyleInfo options)
        {
            Options = options;
        }

        internal Calculation Calculation
        {
            get { return Options.calculation; }
            set { Options.calculation = value; }
        }

        internal ReferenceStyle ReferenceStyle
        {
            get { return Options.referenceStyle; }
            set { Options.referenceStyle = value; }
        }

        internal bool Iteration2
        {
            get { return Options.iterationEnabled; }
            set { Options.iterationEnabled = value; }
        }

        internal bool CalculateBeforeSave2
        {
            get { return Options.calculateBeforeSave; }
            set { Options.calculateBeforeSave = value; }
        }

        internal int MaxIterations()
        {
            return Options.GetMaxIterations();
        }

        internal void SetMaxIterations(int value)
        {
            Options.SetMaxIterations(value);
        }
    }

    internal CalculationSettings GetSettings()
    {
        return new CalculationSettings(GetCalcOptions());
    }

    internal void SetSettings(CalculationSettings settings)
    {
        SetCalcOptions(settings.Options);
    }

    /// <summary>The set still shares the default options (no setting was changed).</summary>
    internal bool IsDefaultSettings()
    {
        return HasDefaultCalcOptions();
    }

    /// <summary>The calculation mode changed: whether callers must hold the lock follows it.</summary>
    internal void UpdateCalcFlags()
    {
        UpdateLockRequirement();
    }
    #endregion

    #region lock checks suspended (a control disposed from another thread)
    private int checkScopes;

    internal void EnterCheckID()
    {
        checkScopes++;
        requiresLock = false;
    }

    internal void LeaveCheckID()
    {
        if (checkScopes > 0 && --checkScopes == 0)
            UpdateLockRequirement();
    }
    #endregion

    /// <summary>The version of the component (its assembly's).</summary>
    internal static Version Version
    {
        get { return typeof(CalcEngine).Assembly.GetName().Version; }
    }

    /// <summary>
    /// Sheet names compared as the set's locale compares them: case ignored.
    /// </summary>
    internal sealed class SheetNameTable
    {
        private readonly CodeMap locale;

        internal SheetNameTable(CodeMap locale)
        {
            this.locale = locale;
        }

        internal bool AreEqual(ref CharBuffer a, ref CharBuffer b)
        {
            int length = a.Length();
            if (length != b.Length())
                return false;
            for (int i = 0; i < length; i++)
            {
                if (locale.ToUpper(a.CharAt(i)) != locale.ToUpper(b.CharAt(i)))
                    return false;
            }
            return true;
        }
    }
}
