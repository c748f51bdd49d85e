/*
 * Holds the shared state for a set of workbooks: calculation options, default fonts, custom lists,
 * the array of open workbooks and a reentrant lock that threads share. Public members check the
 * lock with RequireLock, or take it with GetLock, before they touch that state. On the last
 * ReleaseLock, dirty cells may be recalculated on the releasing thread, or one background pass may
 * be queued to the thread pool, and Run does that pass while holding the lock itself. Calculation
 * options sit in a CellStyleInfo object shared with a static default until the first change, when
 * EnsureCalcOptions gives the set its own object. The nested WorkbookCollection creates, opens,
 * enumerates and closes workbooks, and hands each new one to AddWorkbook.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using Microsoft.Win32;
using SpreadsheetGear;
using SpreadsheetGear.CustomFunctions;
using SpreadsheetGear.Themes;

[System.Reflection.DefaultMember("Item")]
internal partial class CalcEngine : IWorkbookSet, IDisposable, IWorkbookSetHost, IBackgroundCalculation
{
    internal static bool StaticReady;
    /// <summary>
    /// Raw value given to CustomLists: either a flat list of items or a list of such lists.
    /// GetCustomListCache turns it into lists of strings.
    /// </summary>
    private IList customLists;
    /// <summary>
    /// Built on first use by GetCustomListCache. The CustomLists setter sets it to null so the next
    /// read rebuilds it from the new value.
    /// </summary>
    private List<List<string>> customListCache;
    internal static readonly bool SupportsCustomLists;
    internal bool OleDbWorkaround;
    internal bool NoSharedFormulas;
    internal readonly bool IsEditable;
    private static string lockRequiredMessage;
    /// <summary>
    /// Filled by AddDeferredAction and run in insertion order by RunDeferredActions, which then
    /// empties it.
    /// </summary>
    private List<IRunnable> deferredActions = new List<IRunnable>();
    private bool deferredPending;
    /// <summary>
    /// Running counter behind NextSequence. It only advances when currentSequence is 0.
    /// </summary>
    internal long changeSequence;
    private Worksheet2.RangeImpl.PendingChange changeListener;
    internal GoalSeekerBase recalcScheduler;
    internal static CharBuffer licenseMessage;
    internal NumberFormat2.RenderState iterationState;
    internal readonly CalculationEngine calcEngine;
    internal Calculation2.CellNode.CellBlockManager cellTable;
    private readonly CodeMap locale;
    internal readonly int localeId;
    internal CharBuffer formulaBuffer;
    internal CharBuffer.BufferMark bufferMark;
    internal CharBuffer refBuffer;
    private CellStyleInfo calcOptions;
    private static int buildNumber;
    private static bool licenseChecked;
    private static bool assemblyVerified;
    private static string evaluationRegistryPath;
    internal static bool licenseExpired;
    internal static bool evaluationWarning;
    internal static bool evaluationBlocked;
    internal static bool licenseLoaded;
    internal static string evaluationExpiredMessage;
    internal static int evaluationDaysLeft;
    private static CellStyleInfo defaultCalcOptions;
    private static WaitCallback backgroundCallback;
    private static EvaluationContext[] emptyWorkbooks;
    internal bool suppressEvents;
    private string altStartupPath;
    private bool backgroundCalculation;
    internal CalcState passwordContext;
    /// <summary>
    /// Byte counter behind NextChangeId. It wraps around and skips 0.
    /// </summary>
    private byte changeId;
    private bool calculationOnDemand;
    private IWorkbookEventSink commandManager;
    private TextMetrics textMetrics;
    private AlignmentKind extensionHost;
    private ThemeFont defaultThemeFont;
    private string defaultFontName;
    private int defaultFontSizeTwips;
    private string fontFamily;
    private int defaultRowHeight;
    private bool isDisposing;
    private bool isDisposed;
    private bool hasUnwound;
    private int nestingDepth;
    private IWorkbookEventSink activeCommandManager;
    private string libraryPath;
    /// <summary>
    /// Volatile because IsBackgroundRunning and the other state checks read it outside the monitor.
    /// GetLock, ReleaseLock and Run write it while holding the monitor on this object.
    /// </summary>
    private volatile LockState lockState;
    /// <summary>
    /// Recursion depth of the owning thread. 0 means the lock is free; GetLock and Run only claim
    /// it when it is 0.
    /// </summary>
    private int lockCount;
    /// <summary>
    /// Thread holding the lock, or null when it is free. HasLock compares it with the current
    /// thread by reference.
    /// </summary>
    private Thread lockOwner;
    /// <summary>
    /// Number of threads blocked in Monitor.Wait inside GetLock. ReleaseLock and Run pulse one of
    /// them when it is nonzero, and Run will not start a pass while it is nonzero.
    /// </summary>
    private int waitingThreads;
    /// <summary>
    /// Value returned by NextSequence until ResetSequence puts it back to 0.
    /// </summary>
    private long currentSequence;
    /// <summary>
    /// Cached result of UpdateLockRequirement. While it is false, RequireLock never throws and any
    /// thread may use the set without the lock.
    /// </summary>
    private bool requiresLock;
    private bool neverRecalc;
    private bool readObjects;
    internal static bool defaultReadObjects;
    private bool readVba;
    internal static bool defaultReadVba;
    private int sheetsInNewWorkbook;
    private string startupPath;
    /// <summary>
    /// Depth of BeginUpdate calls. While it is nonzero, activeCommandManager stays null, so
    /// command-manager notifications are dropped.
    /// </summary>
    private int updateCount;
    /// <summary>
    /// Number of slots in use in workbooks. The array may be longer, and only indices below this
    /// count hold live workbooks.
    /// </summary>
    private int workbookCount;
    /// <summary>
    /// Starts as the shared zero-length array. AddWorkbook swaps in a new array the first time a
    /// workbook is added, because length 0 equals count 0.
    /// </summary>
    private EvaluationContext[] workbooks;
    private WorkbookCollection workbookCollection;
    internal bool hasPendingNotification;
    internal bool isEnabled = true;

    public override string ToString()
    {
        // After Dispose the text shows that the set is no longer usable.
        return isDisposed ? "#InvalidIWorkbookSet!" : "IWorkbookSet";
    }
    public string AltStartupPath
    {
        get
        {
            return altStartupPath;
        }
        set
        {
            // Setters that call RequireLock throw InvalidOperationException when lock checks apply
            // and the calling thread does not hold the lock. The getter here makes no such check.
            RequireLock();
            altStartupPath = value;
        }
    }
    public event EndCalculateEventHandler EndCalculate;
    public bool BackgroundCalculation
    {
        get
        {
            return backgroundCalculation;
        }
        set
        {
            // Setting the current value again does nothing. A change takes the full lock instead
            // of only checking it, because it alters requiresLock. GetLock also waits out a
            // running background pass, and the ReleaseLock call at the end may recalculate or
            // queue work under the new setting.
            if (backgroundCalculation != value)
            {
                GetLock();
                backgroundCalculation = value;
                UpdateLockRequirement();
                ReleaseLock();
            }
        }
    }
    internal Calculation GetCalculationMode()
    {
        return GetCalcOptions().calculation;
    }
    Calculation IWorkbookSet.Calculation
    {
        get
        {
            RequireLock();
            return GetCalculationMode();
        }
        set
        {
            // Setting the current mode raises no event. Only the three listed modes are accepted;
            // any other enum value throws ArgumentException.
            if (GetCalculationMode() != value)
                switch (value)
                {
                    case Calculation.Manual:
                    case Calculation.Automatic:
                    case Calculation.SemiAutomatic:
                        // Gives the set its own options object before writing, so the change never
                        // lands in the static default that other sets share.
                        EnsureCalcOptions();
                        GetCalcOptions().calculation = value;
                        // Manual mode turns lock checks off; the other two modes may turn them on,
                        // depending on the command manager and background calculation.
                        UpdateLockRequirement();
                        NotifyCalcEvent(ApplicationEvent.ᜀ);
                        break;
                    default:
                        throw new System.ArgumentException();
                }
        }
    }
    public bool CalculateBeforeSave
    {
        get
        {
            RequireLock();
            return GetCalcOptions().calculateBeforeSave;
        }
        set
        {
            if (CalculateBeforeSave != value)
            {
                EnsureCalcOptions();
                GetCalcOptions().calculateBeforeSave = value;
                NotifyCalcEvent(ApplicationEvent.ᜀ);
            }
        }
    }
    public bool CalculationOnDemand
    {
        get
        {
            return calculationOnDemand;
        }
        set
        {
            RequireLock();
            if (CalculationOnDemand != value)
            {
                calculationOnDemand = value;
                // Switching on-demand calculation on clears the engine's slots. Switching it off
                // clears nothing.
                if (value)
                    calcEngine.ClearAllSlots();
                NotifyCalcEvent(ApplicationEvent.ᜀ);
            }
        }
    }
    public System.Globalization.CultureInfo Culture
    {
        get
        {
            RequireLock();
            return GetLocale().ᜄ();
        }
    }
    internal IWorkbookSetHost GetHost()
    {
        return this;
    }
    internal List<List<string>> GetCustomListCache()
    {
        // The locale's WriteFormatCode is called with this set while the new cache is still empty,
        // and then the user lists are appended. Anything that call adds therefore comes before the
        // user lists.
        if (customListCache == null)
        {
            customListCache = new List<List<string>>(4);
            GetLocale().WriteFormatCode(this);
            AddCustomListItems(customLists);
        }
        return customListCache;
    }
    internal void MatchCustomList(ref CharBuffer text, out List<string> matchedList, out int matchedIndex)
    {
        List<List<string>> list = GetCustomListCache();
        // The length is saved so the finally block can put back the text that the trimming loop
        // shortens in place. The caller gets its buffer back unchanged. The loop keeps at least
        // one character, so text made only of periods or spaces keeps its first character.
        // Example: "Mon. " is compared as "Mon".
        int originalSbLength = text.ᜆ();
        // Remove trailing whitespace and periods.
        while (text.ᜆ() > 1)
        {
            char c = text.ᜄ(text.ᜆ() - 1);
            if (c == '.' || Char.IsWhiteSpace(c))
                text.ᜅ(text.ᜆ() - 1);
            else
                break;
        }
        try
        {
            // Lists are searched in cache order and the first match wins. matchedIndex is the
            // position inside the matched list. With no match the results are null and 0.
            for (int k = 0; k < list.Count; k++)
            {
                List<string> formulaNames = list[k];

                for (int j = 0; j < formulaNames.Count; j++)
                {
                    string formulaName = formulaNames[j];
                    if (GetLocale().WriteFormatCode(ref text, formulaName))
                    {
                        matchedList = formulaNames;
                        matchedIndex = j;
                        return;
                    }
                }
            }
            matchedList = null;
            matchedIndex = 0;
        }
        finally
        {
            // Runs after a match, after no match and after an exception, so the caller's text is
            // always restored.
            text.ᜅ(originalSbLength);
        }
    }
    internal void AddCustomListItems(IList items)
    {
        // A null or empty list adds nothing. The method expects customListCache to exist already,
        // which GetCustomListCache ensures before it calls here.
        if (items != null && items.Count > 0)
        {
            int i;

            // Only the first element decides the shape. If it is an IList, every element is
            // handled as a sublist; an element that is not a list becomes null through the as cast
            // and the recursive call skips it. Example: {{"x","y"},{"z"}} adds two lists, while
            // {"a", null, ""} adds the single list ["a"], because nulls and empty strings are
            // dropped.
            if (items[0] is IList)
            {
                for (i = 0; i < items.Count; i++)
                    AddCustomListItems(items[i] as IList);
            }
            else
            {
                List<string> customList = new List<string>();
                for (i = 0; i < items.Count; i++)
                {
                    object o = items[i];
                    if (o != null)
                    {
                        string s = o.ToString();
                        if (s != null && s.Length > 0)
                            customList.Add(s);
                    }
                }
                if (customList.Count > 0)
                    customListCache.Add(customList);
            }
        }
    }

    public IList CustomLists
    {
        get
        {
            return customLists;
        }
        set
        {
            customLists = value;
            // There is no lock check. The cache is rebuilt at once, so item conversion and any
            // ToString errors happen at assignment time.
            customListCache = null;
            GetCustomListCache();
        }
    }
    public string DefaultFontName
    {
        get
        {
            return defaultFontName;
        }
        set
        {
            RequireLock();
            // A null or empty name throws. Any valid name sets the default theme font to None, so
            // a name set here replaces the Minor theme font that most locales start with.
            if (value == null || value.Length == 0)
                throw new ArgumentException("Invalid default font name.");
            defaultFontName = value;
            defaultThemeFont = ThemeFont.None;
        }
    }
    public double DefaultFontSize
    {
        get
        {
            // The size is stored as an integer count of twentieths of a point. Example: 11 points
            // is 220, and the default of 220 reads back as 11.0.
            return ((double)defaultFontSizeTwips / 20.0);
        }
        set
        {
            RequireLock();
            // Rounds to the nearest twentieth. Example: 10.53 becomes 210.6, which rounds to 211
            // and reads back as 10.55.
            defaultFontSizeTwips = (int)Math.Round(value * 20.0);
        }
    }
    internal ThemeFont GetDefaultThemeFont()
    {
        return defaultThemeFont;
    }
    public string Experimental
    {
        set
        {
            RequireLock();
            if (value != null)
            {
                // Matching ignores case because the value is upper-cased. Unknown values are
                // ignored, and a flag is only ever switched on here, never off.
                switch (value.ToUpper())
                {
                    case "OLEDBOPENXMLWORKAROUND":
                        OleDbWorkaround = true;
                        break;
                    case "NOSHAREDFORMULAS":
                        NoSharedFormulas = true;
                        break;
                }
            }
        }
    }
    public bool HasLock
    {
        get
        {
            // True only on the thread that owns the lock. While the lock is free lockOwner is
            // null, so it is false on every thread.
            return (object)lockOwner == (object)Thread.CurrentThread;
        }
    }
    public bool IsTrial
    {
        get
        {
            // Uses the build number that ReadLicenseInfo takes from the assembly version. Until
            // that sets it, the value is 0 and this returns false.
            return (buildNumber & 1) != 0;
        }
    }
    public bool Iteration
    {
        get
        {
            RequireLock();
            return GetCalcOptions().iterationEnabled;
        }
        set
        {
            if (Iteration != value)
            {
                EnsureCalcOptions();
                GetCalcOptions().iterationEnabled = value;
                NotifyCalcEvent(ApplicationEvent.ᜀ);
            }
        }
    }
    public string LibraryPath
    {
        get
        {
            return libraryPath;
        }
        set
        {
            RequireLock();
            libraryPath = value;
        }
    }
    public double MaxChange
    {
        get
        {
            RequireLock();
            return GetCalcOptions().maxChange;
        }
        set
        {
            // Setting the current value does nothing. From the smallest normal double
            // (2.2250738585072014e-308) up to Double.MaxValue the value is stored as given. From 0
            // up to that limit, the options store 0.0 while the evaluation context still receives
            // the value passed in; for example, 1e-320 is stored as 0.0. Negative numbers,
            // infinity and NaN fail both tests and throw.
            if (MaxChange != value)
            {
                if (value <= Double.MaxValue && value >= 2.2250738585072014e-308)
                {
                    EnsureCalcOptions();
                    GetCalcOptions().maxChange = value;
                    calcEngine.Context.evalContext.ᜀ(value);
                    NotifyCalcEvent(ApplicationEvent.ᜀ);
                }
                else if (value <= Double.MaxValue && value >= 0.0)
                {
                    EnsureCalcOptions();
                    GetCalcOptions().maxChange = 0.0;
                    calcEngine.Context.evalContext.ᜀ(value);
                    NotifyCalcEvent(ApplicationEvent.ᜀ);
                }
                else
                    throw new ArgumentException("MaxChange must be a valid number >= 0.0");
            }
        }
    }
    public int MaxColumns
    {
        get
        {
            // Column indices run from 0 to 16383, the top index that AppendAreaReference uses to
            // spot whole rows.
            return 16384;
        }
    }
    public int MaxIterations
    {
        get
        {
            RequireLock();
            return GetCalcOptions().GetMaxIterations();
        }
        set
        {
            if (MaxIterations != value)
            {
                // The range fits the ushort that CellStyleInfo stores, so the cast in
                // SetMaxIterations never drops bits for accepted values.
                if (value >= 1 && value <= 32767)
                {
                    EnsureCalcOptions();
                    GetCalcOptions().SetMaxIterations((ushort)value);
                    NotifyCalcEvent(ApplicationEvent.ᜀ);
                }
                else
                    throw new ArgumentException("MaxIterations must be between 1 and 32767.");
            }
        }
    }
    public int MaxRecursions
    {
        get
        {
            RequireLock();
            // Kept in the evaluation context rather than the options object, so SetCalcOptions
            // does not reset it. The setter raises no event and checks no range.
            return calcEngine.Context.evalContext.hoh;
        }
        set
        {
            RequireLock();
            calcEngine.Context.evalContext.hoh = value;
        }
    }

    public int MaxRows
    {
        get
        {
            // Row indices run from 0 to 1048575, the top index that AppendAreaReference uses to
            // spot whole columns.
            return 1048576;
        }
    }

    public int MaxWorksheets
    {
        get
        {
            return 65531;
        }
    }
    public bool NeverRecalc
    {
        get
        {
            return neverRecalc;
        }
        set
        {
            RequireLock();
            if (NeverRecalc != value)
            {
                neverRecalc = value;
                NotifyCalcEvent(ApplicationEvent.ᜀ);
            }
        }
    }

    public bool ReadObjects
    {
        get
        {
            return readObjects;
        }
        set
        {
            RequireLock();
            readObjects = value;
        }
    }

    public bool ReadVBA
    {
        get
        {
            return readVba;
        }
        set
        {
            RequireLock();
            readVba = value;
        }
    }
    ReferenceStyle IWorkbookSet.ReferenceStyle
    {
        get
        {
            RequireLock();
            return GetReferenceStyle();
        }
        set
        {
            RequireLock();
            if (GetReferenceStyle() != value)
            {
                // Only A1 and R1C1 are accepted. A change raises ApplicationEvent.ᜁ, unlike the
                // other option setters, which raise ᜀ.
                if (value != ReferenceStyle.A1 && value != ReferenceStyle.R1C1)
                    throw new ArgumentException("Invalid ReferenceStyle");
                EnsureCalcOptions();
                GetCalcOptions().referenceStyle = value;
                NotifyCalcEvent(ApplicationEvent.ᜁ);
            }
        }
    }
    internal ReferenceStyle GetReferenceStyle()
    {
        return GetCalcOptions().referenceStyle;
    }
    public int SheetsInNewWorkbook
    {
        get
        {
            return sheetsInNewWorkbook;
        }
        set
        {
            RequireLock();
            RangeUtil.ᜅ(value);
            sheetsInNewWorkbook = value;
        }
    }
    public string StartupPath
    {
        get
        {
            return startupPath;
        }
        set
        {
            RequireLock();
            startupPath = value;
        }
    }
    public IWorkbooks Workbooks
    {
        get
        {
            return workbookCollection;
        }
    }
    public void Add(Function customFunction)
    {
        RequireLock();
        calcEngine.AddCustomFunction(customFunction);
    }
    [Conditional("DEBUG")]
    internal void DebugCheckpointA()
    {
    }
    [Conditional("DEBUG")]
    internal void DebugCheckpointB() {
    }
    public void BeginUpdate()
    {
        // The lock taken here is held until the matching EndUpdate. Setting activeCommandManager
        // to null makes NotifyCalcEvent and RaiseEndCalculate skip the manager, and makes
        // ReleaseLock take its branch that has no manager.
        GetLock();
        updateCount++;
        activeCommandManager = null;
    }
    /// <summary>
    /// Background calculation is requested only when the caller holds the lock and lock checks
    /// apply (background calculation on, the mode not Manual, a command manager attached).
    /// </summary>
    public void Calculate()
    {
        RequireLock();
        calcEngine.Recalculate(HasLock && requiresLock, false);
    }
    public void CalculateFull()
    {
        RequireLock();
        CalculateCore(false);
    }
    internal void CalculateCore(bool rebuild)
    {
        calcEngine.RecalculateAll(HasLock && requiresLock, rebuild);
    }
    public void CalculateFullRebuild()
    {
        RequireLock();
        // Order matters: pending work is calculated first, then everything is marked invalid, then
        // all cells are recalculated on the calling thread. The false arguments keep this off the
        // background path.
        calcEngine.CalculatePending();
        calcEngine.MarkInvalidated();
        calcEngine.RecalculateAll(false, false);
    }
    public void RecalculateDirty()
    {
        RequireLock();
        calcEngine.CalculateIfRequired(false);
    }
    internal void RequireLock()
    {
        // Throws only when lock checks apply. When they do not, any thread may call through
        // without holding the lock.
        if (requiresLock && !HasLock)
            ThrowLockRequired();
    }
    bool IsLockRequired()
    {
        return requiresLock && !HasLock;
    }
    [Conditional("DEBUG")]
    internal void CheckLockDebug(bool check = true)
    {
        if (check && requiresLock && !HasLock)
            ThrowLockRequired();
    }
    void ThrowLockRequired()
    {
        throw new InvalidOperationException(lockRequiredMessage);
    }
    internal void UpdateLockRequirement()
    {
        // All three conditions must hold. Example: a manager attached, background calculation on
        // and Automatic mode gives true; switching to Manual gives false. Every change to one of
        // these inputs calls this method again.
        requiresLock = commandManager != null && backgroundCalculation && GetCalcOptions().calculation != Calculation.Manual;
    }
    internal bool IsDeferredPending()
    {
        return deferredPending;
    }
    internal void MarkDeferredPending()
    {
        deferredPending = true;
    }
    internal void Notify(UpdateHandler handler)
    {
        calcEngine.Context.evalContext.ᜀ(calcEngine, handler);
    }
    internal void ForEachCell(Action<Calculation2> action)
    {
        // Visits workbooks in array order, each workbook's sheets by index, and each item returned
        // by flu(k) for that sheet.
        for (int i = 0; i < workbookCount; i++)
        {
            EvaluationContext workbook = workbooks[i];
            for (int j = 0; j < workbook.ᜣ(); j++)
            {
                Worksheet2 worksheet = workbook.ᜁ(j);
                for (int k = 0; k < worksheet.ᝐ(); k++)
                {
                    Calculation2 cells = worksheet.flu(k);
                    action(cells);
                }
            }
        }
    }
    internal void AddDeferredAction(IRunnable action)
    {
        deferredActions.Add(action);
    }
    internal void RunDeferredActions()
    {
        // The flag is cleared and the count read before the loop runs. Clear then empties the
        // whole list.
        deferredPending = false;
        int count = deferredActions.Count;
        if (count == 0)
            return;
        for (int i = 0; i < count; i++)
            deferredActions[i].Run();
        deferredActions.Clear();
    }
    public void Dispose()
    {
        if (!isDisposed)
        {
            // Takes the full lock when lock checks apply and the caller lacks the lock, or when
            // background work is queued, running or being cancelled. Disposal then waits for that
            // work. Otherwise RequireLock cannot throw and disposal runs at once.
            if (IsLockRequired() || lockState != LockState.Idle)
            {
                GetLock();
                try
                {
                    DisposeCore();
                }
                finally { ReleaseLock(); }
            }
            else
            {
                RequireLock();
                DisposeCore();
            }
        }
    }
    void DisposeCore()
    {
        // isDisposing is set first so that ReleaseLock calls made while the workbooks close skip
        // recalculation. isDisposed is set last; Run checks it and then refuses to start a queued
        // pass.
        isDisposing = true;
        workbookCollection.Close();
        NotifyCalcEvent(ApplicationEvent.ᜂ);
        if (textMetrics != null)
        {
            textMetrics.ReleaseLayout();
            textMetrics = null;
        }
        workbooks = null;
        workbookCollection = null;
        isDisposed = true;
    }
    public void EndUpdate()
    {
        // Throws when no BeginUpdate is pending or when the calling thread does not hold the lock.
        // Only the outermost EndUpdate restores the command manager and calls Reset on it. The
        // final ReleaseLock gives up the lock taken by BeginUpdate and may recalculate.
        if (updateCount == 0 || !HasLock)
            throw new InvalidOperationException("EndUpdate() without matching preceding BeginUpdate().");
        if (--updateCount == 0)
        {
            activeCommandManager = commandManager;
            if (activeCommandManager != null)
                activeCommandManager.Reset();
        }
        ReleaseLock();
    }
    public string GetAddress(int row, int col)
    {
        RequireLock();
        // Uses the shared refBuffer, cleared first, and copies the result into a string so the
        // buffer can be reused. Example: row 9, column 27 gives "AB10" in A1 style.
        refBuffer.ᜅ(0);
        RangeUtil.ᜅ(row, col);
        AppendReference(new Cell(row, col),
              0, 0, false, false, false, false, ReferenceStyle.A1, ref refBuffer);
        return refBuffer.ToString();
    }
    string IWorkbookSet.GetAddress(int row1, int column1,
            int row2, int column2, int baseRow, int baseColumn,
            bool row1Absolute, bool column1Absolute,
            bool row2Absolute, bool column2Absolute,
            bool forceRange, ReferenceStyle referenceStyle)
    {
        RequireLock();
        refBuffer.ᜅ(0);
        RangeUtil.ᜁ(row1, column1, row2, column2);
        RangeUtil.ᜅ(baseRow, baseColumn);
        AppendAreaReference(row1, column1, row2, column2, baseRow, baseColumn,
                row1Absolute, column1Absolute,
                row2Absolute, column2Absolute,
                forceRange, false, referenceStyle, ref refBuffer);
        return refBuffer.ToString();
    }
    internal CharBuffer FormatRange(
            int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        // Returns the shared buffer itself, so the text is only valid until the next use of
        // refBuffer. Whole-row and whole-column detection is turned off, so full rows are still
        // written as cell-to-cell areas.
        refBuffer.ᜅ(0);
        AppendAreaReference(firstRow, firstColumn, lastRow, lastColumn, 0, 0,
                false, false, false, false, false, true, ReferenceStyle.A1, ref refBuffer);
        return refBuffer;
    }
    internal string FormatSheetName(Worksheet2 worksheet, bool includeWorkbook)
    {
        refBuffer.ᜅ(0);
        AppendSheetName(worksheet, includeWorkbook, ref refBuffer);
        return refBuffer.ToString();
    }
    internal void AppendSheetName(Worksheet2 worksheet, bool includeWorkbook, ref CharBuffer text)
    {
        // Both offsets stay 0 when the workbook name is not included. The offsets let each name be
        // checked separately for quoting.
        int bracketStart = 0, bracketLength = 0;
        int startingLength = text.ᜆ();
        if (includeWorkbook)
        {
            text.ᜃ('[');
            bracketStart = text.ᜆ();
            text.ᜄ(worksheet.flo.Name);
            bracketLength = text.ᜆ() - bracketStart;
            text.ᜃ(']');
        }
        int worksheetStart = text.ᜆ();
        text.ᜄ(worksheet.Name);
        int worksheetLength = text.ᜆ() - worksheetStart;
        // If either name needs escaping, quote the whole thing.
        if (BondFunctions.IsCellReference(GetLocale(), ref text, bracketStart, bracketLength, true) ||
                BondFunctions.IsCellReference(GetLocale(), ref text, worksheetStart, worksheetLength, false))
        {
            // startingLength was taken before the opening bracket, so the quotes also enclose the
            // workbook part.
            text.ᜀ(startingLength, text.ᜆ() - startingLength, '\'');
        }
        // Now add the separator to indicate what follows is a cell/range address.
        text.ᜃ(GetLocale().iai);
    }
    public void GetLock()
    {
        // Reentrant: the owning thread only increments the depth and never touches the monitor.
        Thread t = Thread.CurrentThread;
        if ((object)lockOwner == (object)t)
            lockCount++;
        else
        {
            // The wait loop re-checks lockCount after every wake, because a pulsed thread can find
            // the lock already taken again, for example by a background pass started from Run.
            lock (this)
            {
                for (; ; )
                {
                    if (lockCount == 0)
                    {
                        lockCount = 1;
                        lockOwner = t;
                        break;
                    }
                    // When a background pass holds the lock, the state becomes CancelRequested.
                    // Run reads that after its current recalculation and stops looping. Raising
                    // waitingThreads also stops Run from starting a new pass. The wait has no
                    // timeout.
                    if (IsBackgroundRunning())
                        lockState = LockState.CancelRequested;
                    waitingThreads++;
                    Monitor.Wait(this);
                    waitingThreads--;
                }
            }
        }
    }
    internal long NextSequence()
    {
        // Hands out one number, which is kept until ResetSequence. Example: with changeSequence at
        // 5 and currentSequence at 0, both become 6, and later calls return 6. The loop repeats if
        // the counter wraps to 0.
        while (currentSequence == 0)
            currentSequence = ++changeSequence;
        return currentSequence;
    }
    internal void ResetSequence()
    {
        currentSequence = 0;
    }
    public void ReleaseLock()
    {
        // Throws on any thread other than the owner.
        if (!HasLock)
            throw new InvalidOperationException("ReleaseLock() called without matching preceding GetLock().");

        int oldValue = lockCount - 1;
        if (oldValue == 0)
        {
            // Skipped during DisposeCore, which sets isDisposing before closing the workbooks.
            // With background calculation off, or no background run allowed (lock checks off),
            // and a mode other than Manual, dirty cells are recalculated on the releasing thread
            // before the lock is given up.
            if (!isDisposing && activeCommandManager != null)
            {
                if (!BackgroundCalculation && GetCalculationMode() != Calculation.Manual && calcEngine.ddg() && !calcEngine.IsCalculating())
                    RecalculateDirty();

                // The manager is read into a local before it is disabled.
                IWorkbookEventSink manager = activeCommandManager;
                if (manager != null)
                    manager.SetEnabled(false);
            }
            else if (!isDisposing && !requiresLock && GetCalculationMode() != Calculation.Manual && calcEngine.ddg() && !calcEngine.IsCalculating())
                RecalculateDirty();

            // The hand-over and the queuing both happen under the monitor. A thread entering
            // GetLock therefore sees either the old owner or lockCount 0, never a half-cleared
            // Caches built while the lock was held (the recalculation above included) are dropped
            // before another thread can change what they were built from.
            RefreshLockedCaches();
            // state. A waiting thread comes first: background work is queued only when nobody
            // waits, the state is Idle and lock checks apply (see UpdateLockRequirement: no other
            // thread may then evaluate without the lock), so at most one run is queued.
            Monitor.Enter(this);
            try
            {
                if (waitingThreads != 0)
                    Monitor.Pulse(this);
                else if (requiresLock && lockState == LockState.Idle && calcEngine.ddg() && !calcEngine.IsCalculating())
                {
                    QueueBackgroundCalc(this);
                    lockState = LockState.Queued;
                }
                // Owner and depth are cleared after the pulse, but still under the monitor. The
                // pulsed waiter cannot run again until Monitor.Exit, so it finds lockCount at 0.
                lockOwner = null;
                lockCount = 0;
            }
            finally { Monitor.Exit(this); }
        }
        else
            lockCount = oldValue;
    }
    public void Remove(Function customFunction)
    {
        RequireLock();
        calcEngine.RemoveCustomFunction(customFunction);
    }
    public void RewindLock(int rewindCount)
    {
        // Pairs with UnwindLock: takes the lock, then restores the depth that UnwindLock returned.
        // Example: UnwindLock returned 3, so RewindLock(3) leaves the caller holding the lock at
        // depth 3. A count of 0 means nothing was held, so nothing is taken.
        if (rewindCount != 0)
        {
            GetLock();
            lockCount = rewindCount;
        }
    }
    internal void ThrowCorruptStream()
    {
        throw new IOException("Corrupt Workbook Stream");
    }
    internal void ThrowIOError(string message)
    {
        throw new IOException(message);
    }
    public int UnwindLock()
    {
        // Forces the depth to 1 so that a single ReleaseLock fully frees the lock and runs the
        // release-time recalculation and hand-over once. It returns the previous depth, or 0 when
        // the caller did not hold the lock. It is refused while a BeginUpdate is open.
        if (HasLock)
        {
            if (updateCount == 0)
            {
                int ret = lockCount;
                lockCount = 1;
                ReleaseLock();
                return ret;
            }
            throw new InvalidOperationException("SpreadsheetGear.IWorkbookSet.UnwindLock cannot be called after calling IWorkbookSet.BeginUpdate and before calling IWorkbookSet.EndUpdate.");
        }
        return 0;
    }

    /// <summary>
    /// Uses the locale CodeMap.hzx.
    /// </summary>
    internal CalcEngine() : this(CodeMap.hzx)
    {
    }
    internal CalcEngine(CultureInfo culture) : this(CodeMap.WriteFormatCode(culture))
    {
    }
    internal CalcEngine(CodeMap locale)
    {
        cellTable = new Calculation2.CellNode.CellBlockManager(this);
        this.locale = locale;
        localeId = locale.ᜈ();
        fontFamily = "Tahoma";
        defaultRowHeight = 160;
        // Locale ids 2052, 1041 and 1042 get their own font and size and no theme font, and
        // fontFamily follows the font name. All other ids get Calibri at 11 points, the Minor
        // theme font, and keep "Tahoma" as fontFamily.
        switch (localeId)
        {
            case 2052:
                defaultFontName = fontFamily = "SimSun";
                defaultFontSizeTwips = 240;
                defaultThemeFont = ThemeFont.None;
                break;
            case 1041:
                defaultFontName = fontFamily = FontNames.ᜀ;
                defaultFontSizeTwips = 220;
                defaultThemeFont = ThemeFont.None;
                // For 1041, the font becomes "MS PGothic" when the UI culture differs. If reading
                // the UI culture throws, the exception is swallowed and FontNames.ᜀ is kept.
                try
                {
                    if (CultureInfo.CurrentUICulture.LCID != 1041)
                        defaultFontName = fontFamily = "MS PGothic";
                }
                catch { }
                break;
            case 1042:
                defaultFontName = fontFamily = "Malgun Gothic";
                defaultFontSizeTwips = 220;
                defaultThemeFont = ThemeFont.None;
                break;
            default:
                defaultFontName = "Calibri";
                defaultFontSizeTwips = 220;
                defaultThemeFont = ThemeFont.Minor;
                break;
        }
        // The engine must exist before SetCalcOptions runs below, because that call writes into
        // calcEngine.Context.
        calcEngine = new CalculationEngine(this);
        workbookCollection = new WorkbookCollection(this);
        altStartupPath = libraryPath = startupPath = "";
        calculationOnDemand = false;
        formulaBuffer = new CharBuffer(29);
        sheetsInNewWorkbook = 1;
        bufferMark = default(CharBuffer.BufferMark);
        bufferMark.ᜁ(25);
        refBuffer = new CharBuffer(127);
        iterationState = default(NumberFormat2.RenderState);
        iterationState.Clear();
        backgroundCalculation = true;
        readObjects = defaultReadObjects;
        readVba = defaultReadVba;
        // Starts on the shared static default options, so the first option change goes through
        // EnsureCalcOptions and creates a separate object.
        SetCalcOptions(defaultCalcOptions);
        workbooks = emptyWorkbooks;
        UpdateLockRequirement();
    }
    internal EvaluationContext GetWorkbookAt(int index)
    {
        return workbooks[index];
    }
    internal EvaluationContext FindWorkbook(CharBuffer name)
    {
        // Two passes: every workbook is tried with the true flag before any is tried with false. A
        // first-pass match later in the array therefore beats a second-pass match earlier in it.
        // The two other Find methods follow the same pattern.
        for (int i = 0; i < workbookCount; i++)
        {
            EvaluationContext workbook = workbooks[i];
            if (workbook.ᜀ(name, true))
                return workbook;
        }
        for (int i = 0; i < workbookCount; i++)
        {
            EvaluationContext workbook = workbooks[i];
            if (workbook.ᜀ(name, false))
                return workbook;
        }
        return null;
    }
    internal EvaluationContext FindWorkbookByName(string name)
    {
        for (int i = 0; i < workbookCount; i++)
        {
            EvaluationContext workbook = workbooks[i];
            if (workbook.ᜁ(name, true))
                return workbook;
        }
        for (int i = 0; i < workbookCount; i++)
        {
            EvaluationContext workbook = workbooks[i];
            if (workbook.ᜁ(name, false))
                return workbook;
        }
        return null;
    }
    internal EvaluationContext FindWorkbookByKey(FormatCursor key)
    {
        for (int i = 0; i < workbookCount; i++)
        {
            EvaluationContext workbook = workbooks[i];
            if (workbook.ᜀ(key, true))
                return workbook;
        }
        for (int i = 0; i < workbookCount; i++)
        {
            EvaluationContext workbook = workbooks[i];
            if (workbook.ᜀ(key, false))
                return workbook;
        }
        return null;
    }
    internal AlignmentKind GetExtensionHost()
    {
        return extensionHost;
    }
    internal void SetExtensionHost(AlignmentKind host)
    {
        extensionHost = host;
    }
    internal IWorkbookEventSink GetCommandManager()
    {
        return commandManager;
    }
    internal void SetCommandManager(IWorkbookEventSink manager)
    {
        // Only one manager may be attached, and attaching a second throws. Passing null always
        // detaches. Inside BeginUpdate the active manager stays null until EndUpdate restores it.
        if (commandManager != null && manager != null)
            throw new Exception("Unable to attach workbook set to multiple command managers.");
        activeCommandManager = commandManager = manager;
        if (updateCount != 0)
            activeCommandManager = null;
        UpdateLockRequirement();
    }
    internal bool IsFeatureAvailable()
    {
        return true;
    }
    internal string GetFontFamily()
    {
        return fontFamily;
    }
    internal int GetDefaultRowHeight()
    {
        return defaultRowHeight;
    }
    internal int GetDefaultFontSizeTwips()
    {
        return defaultFontSizeTwips;
    }
    internal IWorkbookEventSink GetPendingCommands()
    {
        return activeCommandManager;
    }
    internal bool HasDefaultCalcOptions()
    {
        // Compares references, not values. A set that has its own options object counts as
        // non-default even when its values equal the defaults.
        return GetCalcOptions() == defaultCalcOptions;
    }
    internal Worksheet2.RangeImpl.PendingChange GetChangeListener()
    {
        return changeListener;
    }
    internal void SetChangeListener(Worksheet2.RangeImpl.PendingChange listener)
    {
        changeListener = listener;
    }
    internal void NotifyCellChange(Worksheet2 sheet, int row, int column, int count, BondFunctions.Expression descriptor)
    {
        if (changeListener != null)
            changeListener.AddLayout(sheet, row, column, count, descriptor);
    }
    internal void NotifyChange(BondFunctions.FormulaHolder change, BondFunctions.Expression descriptor)
    {
        if (changeListener != null)
            changeListener.AddDrawing(this, change, descriptor);
    }
    internal void NotifyCellEdit(Worksheet2 sheet, int row, int column)
    {
        if (changeListener != null)
        {
            Calculation2.CellFormula cell = default(Calculation2.CellFormula);
            sheet.TryReadCell(ref cell, row, column);
            changeListener.AddFormat(sheet, row, column, ref cell);
        }
    }
    internal string GetStatusText()
    {
        // The same ddg() test decides whether ReleaseLock and Run recalculate.
        return calcEngine.ddg() ? "Calculate" : "Ready";
    }
    internal EvaluationContext[] GetWorkbooksArray()
    {
        return workbooks;
    }
    internal int GetWorkbookCount()
    {
        return workbookCount;
    }
    internal void AddWorkbook(EvaluationContext workbook)
    {
        // Growth is 1.75 times the length, with at least one more slot than the count. Starting
        // from the empty array the lengths go 1, 2, 3, 5, 8, 14.
        if (workbookCount == workbooks.Length)
        {
            EvaluationContext[] newWorkbooks = new EvaluationContext[Math.Max((int)(workbooks.Length * 1.75), workbookCount + 1)];
            ArrayHelper.CopyArrayRange(workbooks, 0, newWorkbooks, 0, workbookCount);
            workbooks = newWorkbooks;
        }

        workbooks[workbookCount++] = workbook;

        CalculationEngine manager = calcEngine;
        // The engine is given the whole array together with the live count.
        manager.SetChildren(workbooks, workbookCount);
        manager.MarkRefreshPending();
        manager.ᜋ();
    }
    internal void PropagateWorkbookChange(EvaluationContext workbook, int index)
    {
        for (int i = 0; i < workbookCount; i++)
            workbooks[i].ᜀ(workbook, index);
    }
    internal void PropagateRangeChange(EvaluationContext workbook, int first, int count)
    {
        for (int i = 0; i < workbookCount; i++)
            workbooks[i].ᜀ(workbook, first, count);
    }
    internal void PropagateRangeRemove(EvaluationContext workbook, int first, int count)
    {
        for (int i = 0; i < workbookCount; i++)
            workbooks[i].ᜁ(workbook, first, count);
    }
    internal bool ContainsWorkbook(IWorkbook workbook)
    {
        // Compares by reference, so only this exact workbook object counts.
        for (int i = 0; i < GetWorkbookCount(); i++)
            if (GetWorkbooksArray()[i] == workbook)
                return true;
        return false;
    }
    internal static void ThrowIfUnlicensed()
    {
        if (!assemblyVerified)
            throw new InvalidProgramException();
        if (!licenseExpired && (!licenseLoaded || !evaluationWarning) && !evaluationBlocked)
            throw new InvalidProgramException("\r\n" + evaluationExpiredMessage + "\r\n");
    }
    internal void PropagateFormatChange(BondFunctions.NodeVisitor binder)
    {
        for (int i = 0; i < workbookCount; i++)
            workbooks[i].ᜀ(binder);
    }
    internal void AppendReference(Cell cell, int baseRow, int baseColumn,
            bool rowAbsolute, bool columnAbsolute, bool entireColumn, bool entireRow,
            ReferenceStyle referenceStyle, ref CharBuffer text)
    {
        // A cell for which ᜅ() returns true is written as the locale's text for the Ref error
        // instead of an address.
        if (cell.ᜅ())
        {
            text.ᜄ(GetLocale().WriteFormatCode(ValueError.Ref));
            return;
        }

        AppendCellReference(cell.Row(), cell.Column(), baseRow, baseColumn,
                rowAbsolute, columnAbsolute, entireColumn, entireRow, referenceStyle, ref text);
    }
    internal void AppendCellReference(int row, int column, int baseRow, int baseColumn,
            bool rowAbsolute, bool columnAbsolute, bool omitRow, bool omitColumn,
            ReferenceStyle referenceStyle, ref CharBuffer text)
    {
        // A1 style writes the column letters and then the 1-based row, each preceded by the
        // locale's absolute marker when that part is absolute. A whole-column reference omits the
        // row and a whole-row reference omits the column.
        if (referenceStyle == ReferenceStyle.A1)
        {
            if (!omitColumn)
            {
                if (columnAbsolute)
                    text.ᜃ(GetLocale().iae);
                AppendColumnLetters(column, ref text);
            }
            if (!omitRow)
            {
                if (rowAbsolute)
                    text.ᜃ(GetLocale().iae);
                text.ᜆ(row + 1);
            }
        }
        else
        {
            // In R1C1 style, an absolute part writes its 1-based number. A relative part writes
            // the offset from the base in brackets and omits it when the offset is 0. Example: row
            // 4 against base row 2 writes the row marker then "[2]"; absolute row 4 writes the
            // marker then "5".
            if (!omitRow)
            {
                text.ᜃ(GetLocale().iah);
                if (rowAbsolute)
                {
                    text.ᜆ(row + 1);
                }
                else
                {
                    if (row != baseRow)
                    {
                        text.ᜃ('[');
                        text.ᜆ(row - baseRow);
                        text.ᜃ(']');
                    }
                }
            }
            if (!omitColumn)
            {
                text.ᜃ(GetLocale().iaf);
                if (columnAbsolute)
                {
                    text.ᜆ(column + 1);
                }
                else
                {
                    if (column != baseColumn)
                    {
                        text.ᜃ('[');
                        text.ᜆ(column - baseColumn);
                        text.ᜃ(']');
                    }
                }
            }
        }
    }
    internal void AppendRangeReference(Range2 range, int baseRow, int baseColumn,
            bool firstRowAbsolute, bool firstColumnAbsolute, bool lastRowAbsolute, bool lastColumnAbsolute,
            bool forceRange, ReferenceStyle referenceStyle, ref CharBuffer text)
    {
        // A range counts as whole rows only when both column-absolute flags match. Whole columns
        // are checked only when the range is not whole rows.
        bool isEntireRow = range.IsFullRow() && firstColumnAbsolute == lastColumnAbsolute;
        bool isEntireColumn = !isEntireRow && range.IsFullColumn() && firstRowAbsolute == lastRowAbsolute;
        AppendReference(range.First, baseRow, baseColumn, firstRowAbsolute, firstColumnAbsolute,
                isEntireColumn, isEntireRow, referenceStyle, ref text);
        // In A1 style, forceRange always adds the second cell. In R1C1 style, whole rows or whole
        // columns add it only when the range spans more than one of them.
        if ((forceRange && (referenceStyle == ReferenceStyle.A1 || (!isEntireColumn && !isEntireRow))) ||
                (range.IsModified() && (referenceStyle == ReferenceStyle.A1 || (!isEntireColumn && !isEntireRow) ||
                 (isEntireRow ? range.RowCount() : range.ColumnCount()) > 1)))
        {
            text.ᜃ(GetLocale().iag);
            AppendReference(range.Last, baseRow, baseColumn, lastRowAbsolute, lastColumnAbsolute, isEntireColumn, isEntireRow, referenceStyle, ref text);
        }
    }
    internal void AppendAreaReference(int firstRow, int firstColumn, int lastRow, int lastColumn, int baseRow, int baseColumn,
            bool firstRowAbsolute, bool firstColumnAbsolute, bool lastRowAbsolute, bool lastColumnAbsolute,
            bool forceRange, bool noEntireDetection, ReferenceStyle referenceStyle, ref CharBuffer text)
    {
        bool isEntireRow = false;
        bool isEntireColumn = false;
        if (!noEntireDetection)
        {
            // Uses the sheet limits: columns 0 to 16383 mark a whole row and rows 0 to 1048575
            // mark a whole column.
            isEntireRow = firstColumn == 0 && lastColumn == 16383 && firstColumnAbsolute == lastColumnAbsolute;
            isEntireColumn = !isEntireRow && firstRow == 0 && lastRow == 1048575 && firstRowAbsolute == lastRowAbsolute;
        }
        AppendCellReference(firstRow, firstColumn, baseRow, baseColumn, firstRowAbsolute, firstColumnAbsolute, isEntireColumn, isEntireRow, referenceStyle, ref text);
        // Example for row 0 across all columns: A1 style gives "1", the separator, "1", while R1C1
        // style with absolute rows gives only "R1". Rows 0 to 2 give "R1", the separator, "R3". A
        // single cell gets no second part unless forceRange is set.
        if ((forceRange && (referenceStyle == ReferenceStyle.A1 || (!isEntireColumn && !isEntireRow))) ||
                ((firstRow != lastRow || firstColumn != lastColumn) &&
                 (referenceStyle == ReferenceStyle.A1 || (!isEntireColumn && !isEntireRow) ||
                  (isEntireRow ? (lastRow - firstRow) : (lastColumn - firstColumn)) != 0)))
        {
            text.ᜃ(GetLocale().iag);
            AppendCellReference(lastRow, lastColumn, baseRow, baseColumn, lastRowAbsolute, lastColumnAbsolute, isEntireColumn, isEntireRow, referenceStyle, ref text);
        }
    }
    internal string FormatColumnLetters(int column)
    {
        refBuffer.ᜅ(0);
        AppendColumnLetters(column, ref refBuffer);
        return refBuffer.ToString();
    }
    internal static void AppendColumnLetters(int column, ref CharBuffer text)
    {
        // Caller must be sure column is in bounds.
        bool wroteFirst = false;
        // Bijective base 26. Examples: 0 is "A", 25 is "Z", 26 is "AA", 701 is "ZZ", 702 is "AAA"
        // and 16383 is "XFD". The caller must keep the column in bounds.
        if (column >= 26 + (26 * 26))
        {
            int hundreds = (column - 26) / (26 * 26);
            text.ᜃ((char)(hundreds + 'A' - 1));
            column -= hundreds * 26 * 26;
            wroteFirst = true;
        }
        if (column >= 26)
        {
            int tens = column / 26;
            text.ᜃ((char)(tens + 'A' - 1));
            column -= tens * 26;
        }
        else if (wroteFirst)
            text.ᜃ('A');
        text.ᜃ((char)(column + 'A'));
    }
    internal TextMetrics FindOrCreateSelection(TextMetrics current, EvaluationContext workbook, bool flag, int option)
    {
        // Reuses the caller's object when the factory's jvm accepts it, and then the cached one.
        // Only otherwise is a new object created, loaded for the workbook and cached; DisposeCore
        // releases it.
        ShapeView manager = GetRendererFactory();
        FontSpec font = workbook.ᜑ();
        if (manager.jvm(current, flag, option, font))
            return current;
        if (manager.jvm(textMetrics, flag, option, font))
            return textMetrics;
        textMetrics = manager.ᤞ();
        textMetrics.ApplyWorkbookItem(workbook, flag, option);
        return textMetrics;
    }
    internal CodeMap GetLocaleForId(int id)
    {
        // The set's own id returns the shared locale. Any other id builds a new CodeMap on every
        // call, and any exception falls back to the set's locale.
        if (id == localeId)
            return GetLocale();
        try
        {
            return new CodeMap(id);
        }
        catch (Exception) { }
        return GetLocale();
    }
    internal void RaiseEndCalculate(StateKind info)
    {
        // The delegate is copied to a local so that an unsubscribe on another thread cannot turn
        // it null between the check and the call.
        var ec = EndCalculate;
        if (ec != null)
        {
            try
            {
                // Handler exceptions are swallowed, so a failing handler cannot stop the manager's
                // Apply call below. The event arguments say whether a background pass is running.
                ec(this, IsBackgroundRunning() ? EndCalculateEventArgs.BackgroundThread : EndCalculateEventArgs.OtherThread);
            }
            catch { }
        }
        if (activeCommandManager != null)
            activeCommandManager.Apply(info);
    }
    internal void NotifyCalcEvent(ApplicationEvent calcEvent)
    {
        // Dropped when no manager is attached or while a BeginUpdate is open.
        if (activeCommandManager != null)
            activeCommandManager.Handle(calcEvent);
    }
    internal void RemoveWorkbook(EvaluationContext workbook)
    {
        // The workbook must be in the array. The search runs from the end, later entries move down
        // one slot so order is kept, and the freed last slot is cleared.
        int i = workbookCount - 1;
        while (workbooks[i] != workbook) i--;
        for (; i + 1 < workbookCount; i++)
            workbooks[i] = workbooks[i + 1];
        workbooks[--workbookCount] = null;

        calcEngine.SetChildren(workbooks, workbookCount);

        // Once the last workbook closes, the set goes back to the shared default options, so the
        // next workbook starts with default settings.
        if (workbookCount == 0)
        {
            SetCalcOptions(defaultCalcOptions);
            UpdateLockRequirement();
        }
    }
    [Conditional("DEBUG")]
    internal void DebugCheckpointC()
    {
    }
    [Conditional("DEBUG")]
    internal void DebugCheckpointD()
    {
    }
    [Conditional("DEBUG")]
    internal void DebugCheckpointE()
    {
    }
    internal void SetCalculationMode(Calculation mode)
    {
        // Has an effect only while background calculation is on, and writes into whatever options
        // object is current.
        if (BackgroundCalculation)
        {
            GetCalcOptions().calculation = mode;
            UpdateLockRequirement();
        }
    }
    internal Calculation SuspendCalculation()
    {
        // Returns the previous mode even when background calculation is off and nothing changes,
        // so the caller can pass it back to SetCalculationMode.
        Calculation ret = GetCalcOptions().calculation;
        if (BackgroundCalculation)
        {
            EnsureCalcOptions();
            GetCalcOptions().calculation = Calculation.Manual;
            UpdateLockRequirement();
        }
        return ret;
    }
    internal void NotifyWorkbookAdded(EvaluationContext workbook)
    {
        for (int i = 0; i < GetWorkbookCount(); i++)
            GetWorkbooksArray()[i].ᜀ(workbook);
    }

    internal static void QueueBackgroundCalc(IBackgroundCalculation calculation)
    {
        // The thread pool calls RunQueued with this object, and RunQueued calls its Run method.
        System.Threading.ThreadPool.QueueUserWorkItem(backgroundCallback, calculation);
    }
    internal void DisposeWorkbooks()
    {
        for (int i = 0; i < workbookCount; i++)
            workbooks[i].ᜄ();
    }
    internal static void ReadLicenseInfo()
    {
        // Double-checked: the test outside the lock skips locking after the first run, and the
        // test inside the lock stops a thread that waited from doing the work again.
        if (licenseChecked)
            return;
        Type type = typeof(CalcEngine);
        lock (type)
        {
            if (licenseChecked)
                return;
            // An assembly full name has the form "Name, Version=a.b.c.d, Culture=...,
            // PublicKeyToken=...". The first part is the simple name.
            string[] parts = type.Assembly.FullName.Split(new char[] { ',' });
            string assemblyName = parts[0];
            string version = "";
            int build = 0;
            byte[] publicKeyToken = new byte[0];
            foreach (string part in parts)
            {
                if (part.Contains("Version="))
                {
                    version = part.Split(new char[] { '=' })[1];
                    int index = version.Length;
                    while (--index >= 0)
                    {
                        if (version[index] == '.')
                        {
                            build = int.Parse(version.Substring(index + 1, version.Length - (index + 1)));
                            break;
                        }
                    }
                }
                else if (part.Contains("PublicKeyToken=") && !part.EndsWith("=null"))
                {
                    // An unsigned build shows "null" here: it keeps no token and stays unverified.
                    string token = part.Split(new char[] { '=' })[1];
                    // Each pair of hex digits becomes one byte of the token.
                    int length = token.Length / 2;
                    publicKeyToken = new byte[length];
                    for (int i = 0; i < length; i++)
                        publicKeyToken[i] = (byte)int.Parse(token.Substring(i * 2, 2), NumberStyles.AllowHexSpecifier);
                }
            }
            licenseMessage.ᜃ(' ');
            licenseMessage.ᜄ(version);
            if (assemblyName != null &&
                    (assemblyName.Length == 19 || assemblyName.Length == 24 || assemblyName.Length == 39 || assemblyName.Length == 46) &&
                    publicKeyToken != null && publicKeyToken.Length == 8)
            {
                int nameSum = 0;
                for (int i = 0; i < assemblyName.Length; i++)
                    nameSum += assemblyName[i];
                int tokenSum = 0;
                for (int i = 0; i < 8; i++)
                    tokenSum += publicKeyToken[i];
                int product = nameSum * tokenSum;
                if (product == 2487450 || product == 1982600 || product == 4287200 || product == 5032400)
                {
                    assemblyVerified = true;
                    buildNumber = build;
                    licenseExpired = true;
                    if ((buildNumber & 1) != 0 || buildNumber < 100)
                    {
                        licenseMessage.ᜄ(buildNumber < 100 ? " Beta" : " Evaluation");
                        licenseExpired = false;
                        DateTime now = DateTime.Now;
                        if (now.Year < 2017 || (now.Year == 2017 && now.Month < 10) || (now.Year == 2017 && now.Month == 10 && now.Day < 20))
                        {
                            if (buildNumber < 100)
                            {
                                licenseExpired = true;
                            }
                            else
                            {
                                string valueName = new string(new char[] { '7', '.', '4', '.', '5' });
                                double startDate = DateValue.ᜀ(now.Ticks, false);
                                object stored = DoubleBits.ᜈ(startDate * 1.2345678e+07).ToString();
                                try
                                {
                                    RegistryKey key = Registry.CurrentUser.OpenSubKey(evaluationRegistryPath, true);
                                    if (key == null)
                                        key = Registry.CurrentUser.CreateSubKey(evaluationRegistryPath);
                                    using (key)
                                    {
                                        if (key != null)
                                        {
                                            object existing = key.GetValue(valueName);
                                            if (existing != null)
                                                stored = existing;
                                            else
                                                key.SetValue(valueName, stored);
                                        }
                                    }
                                    try
                                    {
                                        startDate = DoubleBits.ᜀ(long.Parse(stored.ToString())) / 1.2345678e+07;
                                    }
                                    catch { }
                                    double elapsed = DateValue.ᜀ(now.Ticks, false) - startDate;
                                    evaluationDaysLeft = -(int)elapsed + 30;
                                    if (elapsed >= -1d)
                                    {
                                        if (elapsed <= 30d)
                                            licenseExpired = true;
                                        else if (elapsed <= 45d)
                                            evaluationWarning = true;
                                    }
                                }
                                catch
                                {
                                    licenseExpired = true;
                                }
                            }
                        }
                        else
                            evaluationDaysLeft = int.MinValue;
                    }
                    defaultCalcOptions = new CellStyleInfo();
                }
            }
            licenseChecked = true;
        }
    }
    private void EnsureCalcOptions()
    {
        // Copy-on-write: before the first write, the shared default is replaced by a new object
        // holding constructor defaults.
        if (HasDefaultCalcOptions())
        {
            SetCalcOptions(new CellStyleInfo());
            UpdateLockRequirement();
        }
    }
    void IBackgroundCalculation.Run()
    {
        Thread current = Thread.CurrentThread;
        bool interrupted = false;
        lock (this)
        {
            // A queued pass gives way when the set is disposed, background calculation is off, a
            // thread is waiting or anyone holds the lock. In each case the state goes back to
            // Idle.
            if (isDisposed || !BackgroundCalculation || waitingThreads != 0 || lockCount != 0)
            {
                lockState = LockState.Idle;
                return;
            }
            // Claims the lock directly rather than through GetLock, so the pass is not counted as
            // a waiting thread.
            lockCount = 1;
            lockOwner = current;
            lockState = LockState.Running;
        }
        try
        {
            // The manager is marked active only while RecalculateDirty runs. Passes repeat while
            // no cancel has come and recalcScheduler.Next() keeps returning true.
            do
            {
                if (commandManager != null)
                    commandManager.IsActive = true;
                try
                {
                    RecalculateDirty();
                }
                finally
                {
                    if (commandManager != null)
                        commandManager.IsActive = false;
                }
                // A pass counts as interrupted only when a waiting GetLock asked for cancellation
                // and ddg() still reports work.
                interrupted = IsBackgroundCalcRequested() && calcEngine.ddg();
            }
            while (!interrupted && recalcScheduler != null && recalcScheduler.Next());
        }
        finally
        {
            // The state goes back to Idle before the manager is told the outcome, and the lock is
            // freed afterwards. The manager call runs outside the monitor.
            lock (this)
            {
                lockState = LockState.Idle;
            }
            // Passes true when the pass stopped for a waiting thread.
            if (activeCommandManager != null)
                activeCommandManager.SetEnabled(interrupted);
            lock (this)
            {
                lockOwner = null;
                lockCount = 0;
                if (waitingThreads != 0)
                    Monitor.Pulse(this);
            }
        }
    }
    private static void RunQueued(object state)
    {
        ((IBackgroundCalculation)state).Run();
    }
    internal static void ThrowUnsupportedPlatform()
    {
        throw new InvalidOperationException("Platform does not support this feature.");
    }
    internal CellStyleInfo GetCalcOptions()
    {
        return calcOptions;
    }
    internal void SetCalcOptions(CellStyleInfo options)
    {
        // Also pushes maxChange to the evaluation context, which requires calcEngine to exist
        // already.
        calcOptions = options;
        UpdateLockRequirement();
        calcEngine.Context.evalContext.ᜀ(options.maxChange);
    }
    internal Calculation2.CellNode[] GetCellBlocks()
    {
        return cellTable.hfz;
    }
    internal CodeMap GetLocale()
    {
        return locale;
    }
    internal byte NextChangeId()
    {
        // Example: 255 wraps to 0 and is bumped to 1, so 0 is never returned.
        changeId++;
        if (changeId == 0)
            changeId++;
        return changeId;
    }
    internal void CollectSheetStatistics(ref long count0, ref long count1, ref long count2, ref long count3, ref long count4,
            ref long count5, ref long count6, ref long count7, ref long count8, ref long count9, ref long count10,
            ref double total0, ref double total1)
    {
        // Adds each workbook's figures onto the caller's values, so the caller supplies the
        // starting values, normally zero.
        for (int i = 0; i < workbookCount; i++)
            GetWorkbookAt(i).ᜀ(ref count0, ref count1, ref count2, ref count3, ref count4, ref count5, ref count6,
                    ref count7, ref count8, ref count9, ref count10, ref total0, ref total1);
    }
    /// <summary>
    /// True when GetLock has asked a running pass to stop.
    /// </summary>
    internal bool IsBackgroundCalcRequested()
    {
        return lockState == LockState.CancelRequested;
    }
    internal bool IsLockIdle()
    {
        return lockState == LockState.Idle;
    }
    internal bool IsBackgroundRunning()
    {
        return lockState == LockState.Running;
    }
    internal bool IsBackgroundQueued()
    {
        return lockState == LockState.Queued;
    }
    internal bool HasUnwound()
    {
        return hasUnwound;
    }
    internal void MarkUnwound()
    {
        hasUnwound = true;
    }
    internal void BeginNesting()
    {
        // OpenWorkbookStream brackets each load with BeginNesting and EndNesting, so IsNested is
        // true while any load is in progress.
        nestingDepth++;
    }
    internal void EndNesting()
    {
        nestingDepth--;
    }
    internal bool IsNested()
    {
        return nestingDepth != 0;
    }
    [Conditional("DEBUG")]
    internal void DebugCheckpointF()
    {
    }
    static CalcEngine()
    {
        // Messages and defaults are set before ReadLicenseInfo runs at the end, because it appends
        // to licenseMessage.
        StaticReady = true;
        SupportsCustomLists = true;
        lockRequiredMessage = "SpreadsheetGear.IWorkbookSet.GetLock must be called to acquire a lock on the workbook set. See the SpreadsheetGear.IWorkbookSet.GetLock Help Remarks for more information.";
        licenseMessage = new CharBuffer("SpreadsheetGear");
        evaluationBlocked = false;
        licenseLoaded = false;
        evaluationExpiredMessage = "The 30-Day SpreadsheetGear 2012 Evaluation period has expired.\r\n\r\nTo continue using SpreadsheetGear 2012, the license agreement\r\nrequires purchasing one developer license for each developer working on\r\nany application which utilizes SpreadsheetGear 2012. You may purchase\r\ndeveloper licenses now and immediately download SpreadsheetGear 2012\r\nat www.vendor.example.\r\n\r\nSpreadsheetGear LLC\r\n(555) 010-0100 (Toll free in the United States)\r\n(555) 010-0199 (Phone)\r\nsales@vendor.example\r\n";
        evaluationDaysLeft = 30;
        emptyWorkbooks = new EvaluationContext[0];
        defaultReadObjects = true;
        defaultReadVba = true;
        try
        {
            // If this assignment throws, the error is logged and backgroundCallback stays null.
            backgroundCallback = RunQueued;
        }
        catch (Exception ex)
        {
            Log2.Error("Got exception trying to get WaitCallBack\r\n\t" + ex.ToString());
        }
        evaluationRegistryPath = ToAsciiString(new byte[] { 83, 111, 102, 116, 119, 97, 114, 101, 92, 83, 112, 114, 101, 97, 100, 115, 104, 101, 101, 116, 71, 101, 97, 114, 92, 83, 112, 114, 101, 97, 100, 115, 104, 101, 101, 116, 71, 101, 97, 114, 32, 102, 111, 114, 32, 46, 78, 69, 84, 92, 69, 118, 97, 108 });
        ReadLicenseInfo();
    }
    private static string ToAsciiString(byte[] bytes)
    {
        // Each byte becomes the character with the same code.
        StringBuilder builder = new StringBuilder(bytes.Length);
        for (int i = 0; i < bytes.Length; i++)
            builder.Append((char)bytes[i]);
        return builder.ToString();
    }
    bool IWorkbookSetHost.PendingNotification
    {
        get
        {
            return hasPendingNotification;
        }
        set
        {
            hasPendingNotification = value;
        }
    }
    void IWorkbookSetHost.ForEachShape(Action<ShapeSortKey> action)
    {
        for (int i = 0; i < workbookCount; i++)
        {
            EvaluationContext workbook = workbooks[i];
            for (int j = 0; j < workbook.ᜣ(); j++)
                workbook.ᜁ(j).ᜀ(action);
        }
    }
    /// <summary>
    /// Calculation options that one workbook set can share. The constructor defaults are: calculate
    /// before save on, Automatic mode, iteration off, maxChange 0.001, 100 iterations and A1
    /// references.
    /// </summary>
    internal class CellStyleInfo
    {
        internal bool calculateBeforeSave;
        internal Calculation calculation;
        internal bool iterationEnabled;
        ushort maxIterations;
        internal double maxChange;
        internal ReferenceStyle referenceStyle;
        internal CellStyleInfo()
        {
            calculateBeforeSave = true;
            calculation = Calculation.Automatic;
            iterationEnabled = false;
            maxChange = 0.001;
            SetMaxIterations(100);
            referenceStyle = ReferenceStyle.A1;
        }
        /// <summary>
        /// Compares all six options by value, unlike HasDefaultCalcOptions, which compares
        /// references.
        /// </summary>
        internal bool IsEquivalentTo(CalcEngine.CellStyleInfo other)
        {
            return calculateBeforeSave == other.calculateBeforeSave &&
                calculation == other.calculation &&
                iterationEnabled == other.iterationEnabled &&
                GetMaxIterations() == other.GetMaxIterations() &&
                maxChange == other.maxChange &&
                referenceStyle == other.referenceStyle;
        }
        internal int GetMaxIterations()
        {
            return maxIterations;
        }
        internal void SetMaxIterations(int value)
        {
            // The cast keeps the low 16 bits. The MaxIterations setter only passes values from 1
            // to 32767.
            maxIterations = (ushort)value;
        }
    }
    internal class WorkbookCollection : IWorkbooks, IEnumerable
    {
        public IWorkbook this[int index]
        {
            get
            {
                RequireSetLock();
                // An index out of range returns null instead of throwing.
                return index < 0 || index >= workbookSet.workbookCount ? null :
                       workbookSet.GetWorkbookAt(index);
            }
        }
        public IWorkbook this[string name]
        {
            get
            {
                RequireSetLock();
                // Uses the two-pass name search, so a name that matches on the first pass wins.
                return workbookSet.FindWorkbookByName(name);
            }
        }
        private readonly CalcEngine workbookSet;
        public IWorkbookSet WorkbookSet
        {
            get
            {
                return workbookSet;
            }
        }
        public int Count
        {
            get
            {
                RequireSetLock();
                return workbookSet.workbookCount;
            }
        }
        public IWorkbook Add()
        {
            RequireSetLock();
            // The workbook gets the first free "BookN" name and is added to the array before ᜱ()
            // is called on it.
            EvaluationContext workbook = new
                EvaluationContext(workbookSet, GenerateBookName(), false);
            workbookSet.AddWorkbook(workbook);
            workbook.ᜱ();
            return workbook;
        }
        public bool Contains(IWorkbook workbook)
        {
            RequireSetLock();
            // Checks that the workbook belongs to this set. It does not search the array.
            return (
                workbookSet != null &&
                workbook.WorkbookSet == workbookSet);
        }
        public System.Collections.IEnumerator GetEnumerator()
        {
            RequireSetLock();
            // Trim the array to the number of open workbooks before enumerating.
            //
            if (workbookSet.workbooks.Length != workbookSet.workbookCount)
            {
                EvaluationContext[] en = new EvaluationContext[workbookSet.workbookCount];
                ArrayHelper.CopyArray(workbookSet.workbooks, en, workbookSet.workbookCount);
                workbookSet.workbooks = en;
            }

            return workbookSet.workbooks.GetEnumerator();
        }
        public void Close()
        {
            RequireSetLock();
            // The manager is asked about every workbook first. If it cancels for any of them,
            // nothing is closed.
            var mgr = workbookSet.GetPendingCommands();
            if (mgr != null)
            {
                bool cancelled = false;
                for (int i = 0; i < workbookSet.workbookCount; i++)
                {
                    IWorkbook wb = workbookSet.workbooks[i];
                    mgr.CheckWorkbook(wb, ref cancelled);
                    if (cancelled)
                    {
                        return;
                    }
                }
            }
            for (int i = 0; i < workbookSet.workbookCount; i++)
            {
                workbookSet.workbooks[i].SaveLinkValues = false;
            }
            // Closes from last to first. The loop only ends because each Close lowers
            // workbookCount.
            while (workbookSet.workbookCount > 0)
            {
                ((IWorkbook)workbookSet.workbooks[workbookSet.workbookCount - 1]).Close();
            }
        }
        public IWorkbook Open(string filename, string password)
        {
            try
            {
                // The password context is cleared in finally even when opening fails, so it never
                // leaks into a later open.
                workbookSet.passwordContext = CalcState.ᜀ(ref password);
                return Open(filename);
            }
            finally
            {
                workbookSet.passwordContext = null;
            }
        }
        public IWorkbook Open(string filename)
        {
            RequireSetLock();
            FileStream file;
            try
            {
                // First tries a shared-read open. If that throws, the file is opened allowing
                // other writers and the whole file is locked. If the lock fails, the stream is
                // disposed and the error rethrown.
                file = new FileStream(
                    filename, System.IO.FileMode.Open, FileAccess.Read, FileShare.Read, 512);
            }
            catch
            {
                file = new FileStream(
                    filename, System.IO.FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 512);
                try
                {
                    file.Lock(0, file.Length);
                }
                catch
                {
                    file.Dispose();
                    throw;
                }
            }
            using (file)
            {
                // When the path begins with a lowercase drive letter and a colon, the letter is
                // replaced by the locale's ᜏ of it and the rest is copied, using the shared
                // refBuffer.
                if (filename.Length > 2 &&
                        Char.IsLower(filename[0]) &&
                        filename[1] == ':')
                {
                    workbookSet.refBuffer.ᜅ(0);
                    workbookSet.refBuffer.ᜄ(workbookSet.GetLocale().ᜏ(filename[0]));
                    workbookSet.refBuffer.ᜁ(filename, 1, filename.Length - 1);
                    filename = workbookSet.refBuffer.ToString();
                }

                // The using block disposes the file when this returns, so loading must finish
                // reading inside OpenWorkbookStream.
                return OpenWorkbookStream(filename, true, file);
            }
        }
        public IWorkbook OpenFromMemory(byte[] buffer)
        {
            RequireSetLock();
            // A memory buffer has no file name, so the workbook gets a generated "BookN" name.
            return OpenWorkbookStream(GenerateBookName(), false, new MemoryStream(buffer));
        }
        public IWorkbook OpenFromMemory(
                byte[] buffer,
                string password)
        {
            RequireSetLock();
            try
            {
                workbookSet.passwordContext = CalcState.ᜀ(ref password);
                return OpenFromMemory(buffer);
            }
            finally
            {
                workbookSet.passwordContext = null;
            }
        }
        public IWorkbook OpenFromStream(Stream stream)
        {
            RequireSetLock();
            return OpenWorkbookStream(GenerateBookName(), false, stream);
        }
        public IWorkbook OpenFromStream(Stream stream, string password)
        {
            RequireSetLock();
            try
            {
                workbookSet.passwordContext = CalcState.ᜀ(ref password);
                return OpenFromStream(stream);
            }
            finally
            {
                workbookSet.passwordContext = null;
            }
        }
        internal WorkbookCollection(CalcEngine owner)
        {
            workbookSet = owner;
        }
        internal void RequireSetLock()
        {
            workbookSet.RequireLock();
        }
        internal string GenerateBookName()
        {
            // Picks the lowest free number. Example: with Book1 and Book2 open it returns "Book3";
            // after Book1 closes it returns "Book1" again.
            int tmp = 1;
            string ret;
            for (; ; )
            {
                workbookSet.refBuffer.ᜅ("Book");
                workbookSet.refBuffer.ᜆ(tmp);
                ret = workbookSet.refBuffer.ToString();
                if (workbookSet.FindWorkbookByName(ret) == null)
                    break;
                tmp++;
            }
            return ret;
        }
        internal IWorkbook OpenWorkbookStream(string name, bool fromFile, Stream stream)
        {
            // Nesting is ended in finally, so a failed load does not leave IsNested true.
            workbookSet.BeginNesting();
            try
            {
                // Streams that cannot seek are wrapped first, because the signature is read and
                // the stream then rewound to the start.
                if (!stream.CanSeek)
                    stream = MakeSeekable(stream);
                stream.Seek(0, SeekOrigin.Begin);
                // The first 8 bytes choose the loader, and the stream is rewound so that loader
                // reads from byte 0.
                byte[] signature = new byte[8];
                stream.Read(signature, 0, 8);
                stream.Seek(0, SeekOrigin.Begin);

                // Compound files are tried in this order: a "Workbook" stream, then
                // "EncryptionInfo", then a "Book" stream, which throws. compoundFile.ler() runs in
                // finally on every path.
                if (CompoundFile.ᜀ(signature))
                {
                    CompoundFile compoundFile = CompoundFile.ᜀ(stream);
                    try
                    {
                        // Check the workbook stream before the encryption info.
                        //
                        StorageEntry workbookDir = compoundFile.ᜁ("Workbook", 0);
                        if (workbookDir != null)
                        {
                            EvaluationContext workbook = new EvaluationContext(workbookSet, name, fromFile, compoundFile, workbookDir);
                            workbookSet.AddWorkbook(workbook);
                            workbook.ᜱ();
                            return workbook;
                        }

                        var encInfoDir = compoundFile.ᜁ("EncryptionInfo", 0);
                        if (encInfoDir != null)
                        {
                            EvaluationContext wb = OpenFromBinding(Binding.ᜀ(compoundFile, encInfoDir, workbookSet), name, fromFile);
                            if (wb != null)
                            {
                                // A workbook opened through the encryption path keeps the password
                                // context.
                                wb.fdp = workbookSet.passwordContext;
                                wb.fdk = true;
                                return wb;
                            }
                        }
                        if (compoundFile.ᜁ("Book", 0) != null)
                            throw new InvalidOperationException("Unable to open Excel 95 workbooks.\r\n\r\nOpen the workbook in Excel and save as an Excel 97 or later workbook.");
                        CompoundFile.ᜐ();
                    }
                    finally
                    {
                        compoundFile.ler();
                    }
                }
                else
                {
                    // Files that are not compound files go to Binding when its signature test
                    // matches, and to WorkbookLoader otherwise.
                    if (Binding.ᜀ(signature))
                    {
                        EvaluationContext newWorkbook =
                                OpenFromBinding(Binding.ᜀ(
                                         stream, workbookSet), name, fromFile);
                        if (newWorkbook != null)
                            return newWorkbook;
                    }
                    else
                    {
                        EvaluationContext newWorkbook =
                                EvaluationContext.WorkbookLoader.ᜀ(workbookSet, name, fromFile, stream);
                        if (newWorkbook != null)
                        {
                            workbookSet.AddWorkbook(newWorkbook);
                            newWorkbook.ᜱ();
                            return newWorkbook;
                        }
                    }
                }

                // Reached when no loader returned a workbook. The throw makes the null return
                // below unreachable.
                ThrowUnrecognizedFileType();

                return null;
            }
            finally
            {
                workbookSet.EndNesting();
            }
        }
        private static void ThrowUnrecognizedFileType()
        {
            throw new IOException("Unrecognized file type.");
        }

        EvaluationContext OpenFromBinding(Binding binding, string name, bool fromFile)
        {
            // A null binding gives null, and the caller then falls through to the
            // unrecognized-file error. A non-null binding is disposed once the workbook has been
            // added.
            if (binding == null)
                return null;

            using (binding)
            {
                EvaluationContext storage = binding.ᜀ(workbookSet, name, fromFile);
                workbookSet.AddWorkbook(storage);
                storage.ᜱ();

                return storage;
            }
        }

        static Stream MakeSeekable(Stream stream)
        {
            return BinaryBuffer.ᜀ(stream);
        }
    }
    /// <summary>
    /// ReleaseLock moves Idle to Queued. Run moves Queued to Running, or back to Idle when it gives
    /// way. GetLock moves Running to CancelRequested, and Run always ends at Idle.
    /// </summary>
    private enum LockState : byte
    {
        Idle = 0,
        Queued = 1,
        Running = 2,
        CancelRequested = 3,
    }
}
