/*
 * Implements one worksheet of a workbook behind the public worksheet, tab, print and cell-value
 * interfaces. Most public setters follow one pattern: call EnsureLock, compare with the stored
 * value, and call RaiseChanged only when something actually changed. Cell writes through IValues
 * go into per-column storage, then set a column flag (true only for formulas) and call
 * NotifyCellChanged. Several parsing members share the workbook-set's formulaBuffer and refBuffer
 * rather than allocating their own, so each call overwrites whatever the last caller left there.
 * Sheet-level edits such as copy, move and delete are wrapped in the workbook's
 * BeginChange/EndChange pair.
 */
using System;
using System.Text;
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;

internal partial class Worksheet2 : WorksheetBase, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, IWorksheetExtras, SpreadsheetGear.ITab, IEqualityKey<Worksheet2>
{
	/// <summary>
	/// Per-cell style entries keyed by column and row. Style creates it lazily under a lock; until
	/// then it is null and ForEachPageCell does nothing.
	/// </summary>
	private CellAddress.AddressLookup valueStore;
	/// <summary>
	/// Last object id handed out. NextObjectId pre-increments it, so when it starts at 0 the first
	/// id is 1.
	/// </summary>
	internal int objectCounter;
	/// <summary>
	/// Starts at 1, so the first id returned by NextDrawingId is 2.
	/// </summary>
	internal int drawingCounter = 1;
	private bool isCalculating;
	private bool isLayoutDeferred;
	private bool hasPendingRecalc;
	internal const double DefaultColumnWidth = 9d;
	internal const double DefaultRowHeightOffset = -5d;
	internal const double DefaultRowHeightScale = 2d;
	private RangeImpl cellsRange;
	private ColumnStore[] columns;
	private FlagArray flags;
	internal FlagArray ProtectionOptions;
	private ColumnStore DefaultFormat;
	private RowLinks Comments;
	private ColumnLinks Hyperlinks;
	private bool IsSelected;
	private TextMetrics columnInfoCache;
	private bool HasProtectionRecord;
	private SpanIndex PrintSetup;
	private int lastFormulaIndex;
	private bool hasAutoFilter;
	private int MergeAreaCount;
	/// <summary>
	/// Growable array of merged areas; only the first MergeAreaCount slots are in use.
	/// </summary>
	private Range2[] MergeAreas;
	/// <summary>
	/// Incremented on every merge-area addition so that cached range data can detect the change.
	/// </summary>
	private int rangeVersion;
	/// <summary>
	/// Zero means no stamp has been assigned yet; GetVersion fills it on first use.
	/// </summary>
	private long version;
	private CharBuffer formatCache;
	internal BondFunctions.NameReference.DefinedNameCollection namesCollection;
	private MergeTracker DisplayOptions;
	private PageSetupInternals commentSet;
	private bool isDirty;
	private bool hasConditionalFormats;
	private ValuePool<CharBuffer> formulaCache;
	private FlagArray CellFlags;
	internal FlagArray CellLevels;
	private ColumnStore CellValues;
	private DrawingContainer.ShapeImpl.ShapeCollection ShapeCollection;
	private LayoutFlags pendingUpdates;
	internal bool isDrawingUpdating;
	private SpreadsheetGear.ISheet sheetView;
	private bool IsRightToLeft;
	private bool IsFrozenRange;
	private SpreadsheetGear.SheetType sheetType;
	private RangeImpl cachedPrintArea;
	private Range2 drawingBounds;
	private Range2 usedBounds;
	private Range2 ScrollRange;
	private bool hasChanges;
	private bool hasContent;
	private Range2 SelectionRange;
	private SpreadsheetGear.SheetVisibility visibility;
	private SpanIndex PrintHeaderFooter;
	private RangeCache CellGrid;
	private CellBand.FormatStore PivotTables;
	internal CharBuffer Scenarios;
	internal bool HasAutoFilter;
	internal ushort ScaleFactor;
	internal ColorValue WebExtension;
	private LinkedList<RangeImpl.PendingChange> disposableItems;
	private bool hasPendingChanges;
	private const int RowOptionsFlag = 7;
	private const int ColumnOptionsFlag = 8;
	private const int ChangeFlagA = 16;
	private const int ChangeFlagB = 32;
	private AutoFilterState Extension;
	private bool hasHyperlinks;

	/// <summary>
	/// Does nothing when no cell has been styled yet. Otherwise it visits every stored entry in no
	/// guaranteed order, forwarding each one through the relay with a SheetElement bound to this
	/// sheet.
	/// </summary>
	internal void ForEachPageCell(System.Action<SheetElement> action)
	{
		ForEachClosure closure = new ForEachClosure();
		closure.Handler = action;
		if (valueStore != null)
		{
			EventRelay relay = new EventRelay();
			relay.Holder = closure;
			relay.Element = new SheetElement(this);
			valueStore.ForEachUnordered(relay.Forward);
		}
	}
	/// <summary>
	/// The store is created with double-checked locking, so two threads cannot both install a fresh
	/// store. Find-or-add then runs under the store's own lock, which keeps the same cell from
	/// getting two entries. Assign runs outside that lock and applies the style to the single
	/// shared entry; replace_null is passed straight through.
	/// </summary>
	internal void Style(int col, int row, RevisionInfo style, bool replace_null)
	{
		if (valueStore == null)
			lock (this) 
			{
				if (valueStore == null)
				{
					valueStore = new CellAddress.AddressLookup();
				}
			}

		CellAddressPair css = null;
		CellAddress.AddressLookup store = valueStore;
		lock (store)
		{
			css = (CellAddressPair)valueStore.Find(col, row);
			if (css == null)
			{
				css = new CellAddressPair(col, row);
				valueStore.Add(css);
			}
		} 
		css.Assign(Workbook, style, replace_null);
	}
	internal ColorValue GetTabColor()
	{
		return WebExtension;
	}
	ColorValue IWorksheetExtras.TabColor
	{
		get
		{
			this.EnsureLock();
			return WebExtension;
		}
		set
		{
			this.EnsureLock();
			// Differ guards against raising a change event when the same color is assigned again.
			if (ColorValue.Differ(WebExtension, value))
			{
				WebExtension = value;
				this.RaiseChanged(AlignKind.Align2);
			}
		}
	}
	SpreadsheetGear.Color SpreadsheetGear.ITab.Color
	{
		get
		{
			this.EnsureLock();
			// The stored ColorValue may be automatic, indexed, RGB or theme based; it is resolved
			// against the workbook context on read.
			return WebExtension.ToColor(WorkbookContext2, false);
		}
		set
		{
			this.EnsureLock();
			ColorValue color = ColorValue.FromColor(value, false);
			if (ColorValue.Differ(WebExtension, color))
			{
				WebExtension = color;
				this.RaiseChanged(AlignKind.Align2);
			}
		}
	}
	int SpreadsheetGear.ITab.ColorIndex
	{
		get
		{
			this.EnsureLock();
			// Resolves the color to RGB first and then looks it up in ColorIndexTable, so a theme
			// or RGB color is also reported as an index.
			return ColorIndexTable.FromRgb(WebExtension.ToRgb(WorkbookContext2, false));
		}
		set
		{
			this.EnsureLock();
			ColorValue color = ColorValue.FromColorIndex(value);
			if (ColorValue.Differ(WebExtension, color))
			{
				WebExtension = color;
				this.RaiseChanged(AlignKind.Align2);
			}
		}
	}
	SpreadsheetGear.Themes.ColorSchemeIndex SpreadsheetGear.ITab.ThemeColor
	{
		get
		{
			this.EnsureLock();
			return WebExtension.GetThemeColor(true);
		}
		set
		{
			this.EnsureLock();
			// The current tint is carried over, so changing only the theme slot keeps the existing
			// lightening or darkening.
			ColorValue color = ColorValue.FromThemeColor(value, WebExtension.GetTint());
			if (ColorValue.Differ(color, WebExtension))
			{
				WebExtension = color;
				this.RaiseChanged(AlignKind.Align2);
			}
		}
	}
	double SpreadsheetGear.ITab.TintAndShade
	{
		get
		{
			this.EnsureLock();
			return WebExtension.GetTintAndShade();
		}
		set
		{
			this.EnsureLock();
			// Only theme colors carry a tint, so setting this on any other kind of color is
			// silently ignored.
			if (WebExtension.GetKind() == ColorValue.ColorKind.Theme)
			{
				ColorValue color = ColorValue.FromThemeColor(WebExtension.GetThemeColor(true), ColorValue.ToTint(value));
				if (ColorValue.Differ(WebExtension, color))
				{
					WebExtension = color;
					this.RaiseChanged(AlignKind.Align2);
				}
			}
		}
	}
	internal bool GetShapeRowFlags()
	{
		return hasAutoFilter;
	}
	internal RowFlags GetDefaultRowFlags()
	{
		return (RowFlags)CellFlags.DefaultValue();
	}
	internal RowFlags GetRowFlags(int row)
	{
		return (RowFlags)CellFlags.Get(row);
	}
	internal void SetRowFlags(int row, RowFlags rowFlags)
	{
		CellFlags.Set(row, (int)rowFlags);
	}
	internal ColumnFlags GetDefaultColumnFlags()
	{
		return (ColumnFlags)flags.DefaultValue();
	}
	internal ColumnFlags GetColumnFlags(int col)
	{
		return (ColumnFlags)flags.Get(col);
	}
	/// <summary>
	/// The search excludes start and returns end when nothing visible is found. Example: start=2,
	/// end=5 checks columns 3 and 4 and returns 5 if both are hidden.
	/// </summary>
	internal int FindVisibleColumn(int start, int end)
	{
		while ((++start)<end)
		{
			if (this.IsVisibleColumn(start))
			{
				return start;
			}
		}
		return end;
	}
	/// <summary>
	/// Same contract as FindVisibleColumn, but for rows: start is exclusive and end is returned as
	/// the "not found" result.
	/// </summary>
	internal int FindVisibleRow(int start, int end)
	{
		while ((++start)<end)
		{
			if (IsRowVisible(start))
			{
				return start;
			}
		}
		return end;
	}
	internal int ObjectCount()
	{
		return objectCounter;
	}
	/// <summary>
	/// Throws instead of wrapping once int.MaxValue has been handed out.
	/// </summary>
	internal int NextObjectId()
	{
		if ((objectCounter == int.MaxValue))
			throw new System.InvalidOperationException("Too many objects on worksheet.");
		objectCounter = objectCounter+1;
		return objectCounter;
	}
	/// <summary>
	/// Raises the counter to an id that already exists (for example one read from a file), so later
	/// NextObjectId calls cannot hand it out again. Smaller ids leave the counter unchanged.
	/// </summary>
	internal void EnsureObjectId(int id)
	{
		if (id>objectCounter)
			objectCounter = id;
	}
	internal int DrawingCount()
	{
		return drawingCounter;
	}
	internal int NextDrawingId()
	{
		if ((drawingCounter == int.MaxValue))
			throw new System.InvalidOperationException("Too many objects on worksheet.");
		drawingCounter = drawingCounter+1;
		return drawingCounter;
	}
	internal void EnsureDrawingId(int id)
	{
		if (id>drawingCounter)
			drawingCounter = id;
	}
	internal void EnsureLock()
	{
		Workbook.EnsureLock();
	}
	internal bool IsDialogSheet()
	{
		return hasAutoFilter;
	}
	internal CodeMap GetLocale()
	{
		return Workbook.GetLocale();
	}
	/// <summary>
	/// The stamp is taken lazily from the workbook context and then kept; any value other than zero
	/// counts as already stamped.
	/// </summary>
	internal long GetVersion()
	{
		if ((version != 0))
			return version;
		return version = WorkbookContext2.NewVersionStamp();
	}
	private PageSetupInternals EnsurePageSetup()
	{
		if (commentSet != null)
		{
			return commentSet;
		}
		return commentSet = new PageSetupInternals(this);
	}
	internal bool IsDirty()
	{
		return isDirty;
	}
	/// <summary>
	/// Every change to the dirty state also calls ResetFormatting.
	/// </summary>
	internal void SetDirty(bool value)
	{
		isDirty = value;
		ResetFormatting();
	}
	internal CharBuffer GetNameBuffer()
	{
		return formatCache;
	}
	internal DrawingContainer.ShapeImpl.ShapeCollection ShapesInternal()
	{
		return ShapeCollection;
	}
	/// <summary>
	/// The wrapper is built once and cached. Chart and module sheets get dedicated wrappers; any
	/// other type gets a DialogSheet wrapper when IsDialogSheet is true, and otherwise this object
	/// itself.
	/// </summary>
	internal SpreadsheetGear.ISheet GetSheetObject()
	{
		if (sheetView != null)
		{
			return sheetView;
		}
		sheetView = this;
		switch (this.Type)
		{
			case SpreadsheetGear.SheetType.Chart:
				sheetView = new ChartSheet(this, this.GetOrCreateChart());
				break;
			case SpreadsheetGear.SheetType.VisualBasicModule:
				sheetView = new ModuleSheet(this);
				break;
			default:
				if (this.IsDialogSheet())
				{
					sheetView = new DialogSheet(this);
				}
				break;
		}
		return sheetView;
	}
	public SpreadsheetGear.IRange Cells 
	{
		get
		{
			// Lazily creates a range covering rows 0..1048575 and columns 0..16383. It stays null
			// while there is no workbook context.
			if (((cellsRange == null) && (WorkbookContext2 != null)))
			{
				cellsRange = new RangeImpl(this, new Range2(0, 0, 1048575, 16383));
			}
			return cellsRange;
		}
	}

	public bool DisplayAutomaticPageBreaks 
	{
		get
		{
			return IsSelected;
		}
		set
		{
			this.EnsureLock();
			if ((this.IsSelected != value))
			{
				this.IsSelected = value;
				this.RaiseChanged(AlignKind.Align3);
			}
		}
	}

	SpreadsheetGear.IHPageBreaks SpreadsheetGear.IWorksheet.HPageBreaks 
	{
		get
		{
			return PrintSetup;
		}
	}
	internal SpanIndex get_HPageBreaks()
	{
		return PrintSetup;
	}

	SpreadsheetGear.IHyperlinks SpreadsheetGear.IWorksheet.Hyperlinks 
	{
		get
		{
			return PivotTables;
		}
	}

	public int Index 
	{
		get
		{
			return lastFormulaIndex;
		}
	}

	public string Name 
	{
		get
		{
			return formatCache.ToString();
		}
		set
		{
			// Order matters here: the name is validated, then checked for a clash with any other
			// sheet, and only then replaced between RegisterSheet and UnregisterSheet. After that
			// the sheet-name index is invalidated, so lookups by the old name stop resolving.
			this.EnsureLock();
			WorkbookContext2.EnsureEditable();
			RangeUtil.ValidateSheetName(value);
			SpreadsheetGear.ISheet existingSheet = WorkbookContext2.Sheets[value];
			if ((existingSheet != null) && !ReferenceEquals(existingSheet, this))
				throw new System.InvalidOperationException("Cannot give two sheets the same name.");
			RegisterSheet();
			formatCache.SetText(value);
			UnregisterSheet();
			Ranges().NameIndex.Invalidate(true);
			this.RaiseChanged(AlignKind.Align1);
		}
	}
	internal void FixNameForOpenXml()
	{
		// Builds the candidate name in the shared refBuffer, turning '[' into '(' and ']' into
		// ')'. Example: "Q[1]" becomes "Q(1)".
		Workbook.refBuffer.SetLength(0);
		int length = formatCache.Length();
		bool changed = false;
		for (int i = 0; (i<length); ++i)
		{
			char c = formatCache.CharAt(i);
			switch (c)
			{
				case '[':
					c = '(';
					changed = true;
					break;
				case ']':
					c = ')';
					changed = true;
					break;
			}
			Workbook.refBuffer.Append(c);
		}
		// The sheet is renamed only if a bracket was actually replaced. It throws if the rewritten
		// name already belongs to another sheet.
		if (changed)
		{
			if (WorkbookContext2.FindSheet(Workbook.refBuffer) != null)
				throw new System.InvalidOperationException("Cannot fix sheet name for Open XML.");
			RegisterSheet();
			formatCache.Assign(ref Workbook.refBuffer);
			UnregisterSheet();
			Ranges().NameIndex.Invalidate(true);
			this.RaiseChanged(AlignKind.Align1);
		}
	}

	public SpreadsheetGear.INames Names 
	{
		get
		{
			if (((namesCollection == null) && (WorkbookContext2 != null)))
			{
				// Built on first access from the workbook's names, filtered to this sheet, and
				// then cached.
				namesCollection = WorkbookContext2.GetNames().ForSheet(this);
			}
			return namesCollection;
		}
	}

	public SpreadsheetGear.IOutline Outline 
	{
		get
		{
			return DisplayOptions;
		}
	}

	SpreadsheetGear.IPageSetup SpreadsheetGear.IWorksheet.PageSetup 
	{
		get
		{
			return EnsurePageSetup();
		}
	}
	internal PageSetupInternals get_PageSetup()
	{
		return EnsurePageSetup();
	}

	public bool TransitionExpEval 
	{
		get
		{
			return IsRightToLeft;
		}
		set
		{
			this.EnsureLock();
			if ((IsRightToLeft != value))
			{
				IsRightToLeft = value;
				this.RaiseChanged(AlignKind.Align3);
			}
		}
	}

	public bool TransitionFormEntry 
	{
		get
		{
			return IsFrozenRange;
		}
		set
		{
			this.EnsureLock();
			if ((IsFrozenRange != value))
			{
				IsFrozenRange = value;
				this.RaiseChanged(AlignKind.Align3);
			}
		}
	}

	public bool ProtectContents 
	{
		get
		{
			return HasAutoFilter;
		}
		set
		{
			this.EnsureLock();
			// Protection cannot be switched off while a password hash is stored; Unprotect must be
			// used to clear it.
			if ((HasAutoFilter != value))
			{
				if ((HasAutoFilter && (ScaleFactor != 0)))
					throw new System.InvalidOperationException("Protection cannot be disabled on a password protected worksheet.");
				HasAutoFilter = value;
				this.RaiseChanged(AlignKind.Align0);
				// When protection is turned on, CellGrid removes locked shapes.
				if (value)
				{
					CellGrid.RemoveLockedShapes();
				}
			}
		}
	}

	public SpreadsheetGear.IRange Range 
	{
		get
		{
			return Cells;
		}
	}

	public SpreadsheetGear.Shapes.IShapes Shapes 
	{
		get
		{
			return GetShapes();
		}
	}

	public double StandardWidth 
	{
		get
		{
			this.EnsureLock();
			// A default-column flag with Hidden3 set reports a width of zero. Otherwise the stored
			// default, which is kept in internal units, is converted through the current text
			// metrics.
			if ((GetDefaultColumnFlags()&ColumnFlags.Hidden3)!=0)
				return 0.0;
			TextMetrics metrics = GetMetrics();
			int width = ProtectionOptions.DefaultValue();
			return metrics.GetOverflowLength(width);
		}
		set
		{
			this.EnsureLock();
			// Writes even an unchanged value when no explicit width has been recorded yet. Setting
			// HasProtectionRecord stops ApplyMetrics from overwriting the default afterwards.
			if ((value != this.StandardWidth) || !HasProtectionRecord)
			{
				RangeUtil.ValidateWidth(value);
				int width = this.GetMetrics().ToMaxColumnUnits(value);
				ProtectionOptions.SetDefault(width);
				HasProtectionRecord = true;
				this.RaiseChanged(AlignKind.Align3);
			}
		}
	}

	public SpreadsheetGear.ITab Tab 
	{
		get
		{
			return this;
		}
	}

	public SpreadsheetGear.SheetType Type 
	{
		get
		{
			return sheetType;
		}
	}

	SpreadsheetGear.IRange SpreadsheetGear.IWorksheet.UsedRange 
	{
		get
		{
			// Bounds are refreshed on every read, but the RangeImpl is built from SelectionRange
			// only once and then returned from cachedPrintArea.
			this.EnsureLock();
			this.RefreshBounds();
			if (cachedPrintArea != null)
			{
				return cachedPrintArea;
			}
			return cachedPrintArea = new RangeImpl(this, SelectionRange);
		}
	}
	/// <summary>
	/// Unlike the interface property, this builds a new range from drawingBounds on each call.
	/// </summary>
	internal SpreadsheetGear.IRange get_UsedRange()
	{
		this.RefreshBounds();
		return new RangeImpl(this, drawingBounds);
	}

	public SpreadsheetGear.SheetVisibility Visible 
	{
		get
		{
			return visibility;
		}
		set
		{
			this.EnsureLock();
			if ((visibility != value))
			{
				WorkbookContext2.EnsureEditable();
				switch (value)
				{
					case SpreadsheetGear.SheetVisibility.Hidden:
					case SpreadsheetGear.SheetVisibility.VeryHidden:
						// Before hiding, the loop looks for some other sheet that is still
						// Visible. It throws once the index reaches SheetCount without finding
						// one, so a workbook never ends up with every sheet hidden.
						int index = 0;
						while (true)
						{
							if (index == WorkbookContext2.SheetCount())
								throw new System.InvalidOperationException("Unable to hide the last visible sheet.");
							Worksheet2 sheet = WorkbookContext2.GetSheet(index);
							if ((sheet != this) && (sheet.Visible == SpreadsheetGear.SheetVisibility.Visible))
							{
								break;
							}
							index += 1;
						}
						visibility = value;
						// The active sheet is revalidated, since the sheet being hidden may have
						// been the active one.
						WorkbookContext2.ValidateActiveSheet();
						WorkbookContext2.SheetsChanged();
						this.RaiseChanged(AlignKind.Align4);
						break;
					case SpreadsheetGear.SheetVisibility.Visible:
						visibility = value;
						// Making a sheet visible also activates it.
						Select();
						this.RaiseChanged(AlignKind.Align4);
						break;
					default:
						throw new System.ArgumentOutOfRangeException();
				}
			}
		}
	}

	SpreadsheetGear.IVPageBreaks SpreadsheetGear.IWorksheet.VPageBreaks 
	{
		get
		{
			return PrintHeaderFooter;
		}
	}
	internal SpanIndex get_VPageBreaks()
	{
		return PrintHeaderFooter;
	}

	SpreadsheetGear.IWorksheetWindowInfo SpreadsheetGear.IWorksheet.WindowInfo 
	{
		get
		{
			return CellGrid;
		}
	}
	internal RangeCache get_WindowInfo()
	{
		return CellGrid;
	}

	SpreadsheetGear.IWorkbook SpreadsheetGear.ISheet.Workbook 
	{
		get
		{
			return WorkbookContext2;
		}
	}
	internal EvaluationContext get_Workbook()
	{
		return WorkbookContext2;
	}

	SpreadsheetGear.IWorkbookSet SpreadsheetGear.ISheet.WorkbookSet 
	{
		get
		{
			return Workbook;
		}
	}
	internal CalcEngine get_WorkbookSet2()
	{
		return Workbook;
	}
	internal ColumnLinks GetHyperlinks()
	{
		return Hyperlinks;
	}

	SpreadsheetGear.Advanced.Cells.IValue IValues.this[int row, int col] 
	{
		get
		{
			return GetValue(row, col);
		}
	}
	void IValues.ForEachNumber(int firstRow, int firstCol, int lastRow, int lastCol, System.Action<double> action)
	{
		// Columns past the allocated array hold no values, so lastCol is clipped to the last
		// allocated column. Example: with 10 columns, lastCol=50 becomes 9.
		if (((lastCol+1)>Columns2.Length))
			lastCol = Columns2.Length-1;
		for (; (firstCol<=lastCol); ++firstCol)
		{
			Columns2[firstCol].ForEachNumber(firstRow, lastRow, action);
		}
	}
	void IValues.Clear(int row, int col)
	{
		// Nothing happens for an unallocated column or an empty cell, so no change notification is
		// raised.
		if ((col<Columns2.Length))
		{
			Calculation2 c = Columns2[col];
			if (c.HasCell(row))
			{
				c.RemoveCells(row, 1, true);
				this.SetColumnFlag(col, false);
				this.NotifyCellChanged(row, col, false);
			}
		}
	}
	bool IValues.IsValidNumber(double number)
	{
		return DoubleMath.IsValid(ref number);
	}
	void IValues.SetError(int row, int col, SpreadsheetGear.ValueError error)
	{
		base.SetError(row, col, error);
		this.SetColumnFlag(col, false);
		this.NotifyCellChanged(row, col, false);
	}
	private void StoreFormula(int row, int col, BondFunctions.Expression newF)
	{
		GetColumns(col)[col].SetFormula(row, newF, true);
	}
	private bool TryParseFormula(ref FormatCursor exbuf, int row, int col, SpreadsheetGear.ReferenceStyle rs)
	{
		// Returns false when the text does not parse. EndSession runs only after a successful
		// parse and store.
		BondFunctions.Expression f = Ranges().ParseTokens(ref exbuf, this, row, col, ItemState.Option0, rs, this, CalculationEngine.CellRefContext.ParseState.Write, false, false, true, false);
		if (f == null)
			return false;
		this.StoreFormula(row, col, f);
		Ranges().EndSession();
		return true;
	}
	private void ApplyFormulaFromBuffer(int row, int col)
	{
		// Reads from the shared formulaBuffer, which the SetFormula overloads fill just before
		// calling this. A single leading '=' is skipped, so both "=A1" and "A1" are accepted.
		var exbuf = new FormatCursor(this.GetLocale(), Workbook.formulaBuffer);
		exbuf.Skip('=');
		if (!this.TryParseFormula(ref exbuf, row, col, Workbook.GetReferenceStyle()))
			throw new System.ArgumentException("Invalid cell formula.");
		// Formula cells set the column flag to true, while every plain-value setter here passes
		// false.
		SetColumnFlag(col, true);
		this.NotifyCellChanged(row, col, false);
	}
	void IValues.SetFormula(int row, int col, string formula)
	{
		Workbook.formulaBuffer.Assign(formula);
		ApplyFormulaFromBuffer(row, col);
	}
	void IValues.SetFormula(int row, int col, System.Text.StringBuilder formula)
	{
		Workbook.formulaBuffer.Assign(formula);
		ApplyFormulaFromBuffer(row, col);
	}
	void IValues.SetLogical(int row, int col, bool value)
	{
		this.SetBool(row, col, value);
		this.SetColumnFlag(col, false);
		this.NotifyCellChanged(row, col, false);
	}
	void IValues.SetNumber(int row, int col, double value)
	{
		base.SetNumber(row, col, value, true);
		this.SetColumnFlag(col, false);
		this.NotifyCellChanged(row, col, false);
	}
	internal void RecalcShapes()
	{
		if (ShapeCollection != null)
		{
			ShapeCollection.Refresh();
		}
		Hyperlinks.ResetAll();
	}
	void IValues.SetText(int row, int col, string text)
	{
		Workbook.formulaBuffer.Assign(text);
		this.StoreText(row, col, ref Workbook.formulaBuffer);
		this.SetColumnFlag(col, false);
		this.NotifyCellChanged(row, col, false);
	}
	private void StoreText(int row, int col, ref CharBuffer s)
	{
		// Text is interned in the workbook's shared string table, and the cell stores only the
		// returned index.
		this.SetIndexed(row, col, WorkbookContext2.GetSharedStrings().AddString(ref s));
	}
	void IValues.SetText(int row, int col, System.Text.StringBuilder text)
	{
		Workbook.formulaBuffer.Assign(text);
		this.SetIndexed(row, col, WorkbookContext2.GetSharedStrings().AddString(ref Workbook.formulaBuffer));
		this.SetColumnFlag(col, false);
		this.NotifyCellChanged(row, col, false);
	}
	bool IValues.ValidateNumber(ref double d)
	{
		// NaN and infinities fail the comparison, so false is returned. Finite values below the
		// smallest normal double are flushed to 0.0; for example 1e-320 becomes 0.0 and the method
		// returns true.
		double ad = Math.Abs(d);
		if ((ad<=double.MaxValue))
		{
			if ((ad<2.2250738585072014E-308))
				d = 0.0;
			return true;
		}
		return false;
	}
	public override string ToString()
	{
		// Gives "[workbook]name" only when there is a workbook context and a valid, non-empty
		// name; anything else gets the fixed invalid marker.
		if (WorkbookContext2 != null && formatCache.IsValid() && formatCache.Length() != 0)
		{
			return "[" + WorkbookContext2.ToString() + "]" + formatCache.ToString();
		}
		else
		{
			return "#InvalidIWorksheet!";
		}
	}
	public override bool Equals(object obj)
	{
		Worksheet2 other = obj as Worksheet2;
		return other != null && this.IsSameSheet(other);
	}
	internal bool IsSameSheet(Worksheet2 other)
	{
		// Two distinct objects count as equal when they have non-empty names that match under the
		// locale's name comparison. An empty name matches only the same instance.
		if (this == other)
			return true;
		return formatCache.Length() != 0 && Workbook.GetLocale().NamesEqual(ref formatCache, ref other.formatCache);
	}
	public override int GetHashCode()
	{
		// Derived from the name buffer, matching the name-based Equals.
		return formatCache.HashKey();
	}
	public SpreadsheetGear.IAutoFilter AutoFilter 
	{
		get
		{
			return Extension;
		}
	}

	public bool AutoFilterMode 
	{
		get
		{
			return (Extension != null);
		}
		set
		{
			this.EnsureLock();
			this.CheckNotProtected();
			// Setting true always throws; filters can only be added through a range. Setting false
			// removes the current filter if there is one.
			if (value)
				throw new System.InvalidOperationException("AutoFilterMode cannot be set to true, Use IRange.AutoFilter().");
			else
			{
				if (Extension != null)
				{
					this.RemoveAutoFilter(true);
				}
			}
		}
	}
	public void ClearOutlineFlags(ref FlagArray rowOrColumnFlags, int first, int last, bool below)
	{
		this.EnsureLock();
		// With below set, the flag bit on the index just after last is cleared, when that index
		// exists. Otherwise the bit on the index just before first is cleared, when first is above
		// zero.
		if (below)
		{
			if (last < rowOrColumnFlags.MaxIndex())
			{
				rowOrColumnFlags.SetBits(last + 1, last + 1, 16, false);
			}
		}
		else if (first > 0)
		{
			rowOrColumnFlags.SetBits(first - 1, first - 1, 16, false);
		}
		int cleared = 0;
		int runFirst, runLast, runValue;
		int index = first;
		// Walks the flag array one run of equal values at a time, clipping the final run at last.
		// Runs with any of the tested bits set are updated in a single UpdateBits call. The loop
		// body executes at least once, starting at first.
		do
		{
			rowOrColumnFlags.GetRun(index, out runFirst, out runLast, out runValue);
			if (runLast > last)
			{
				runLast = last;
			}
			if ((runValue & 23) != 0)
			{
				cleared |= runValue;
				rowOrColumnFlags.UpdateBits(index, runLast, -32, 0);
			}
			index = runLast + 1;
		}
		while (index <= last);
		// Only the row store can trigger OnRowsChanged; IsRowStore recognizes it by its maximum
		// index of 1048575.
		if ((cleared | 8) != 0 && IsRowStore(ref rowOrColumnFlags))
		{
			this.OnRowsChanged();
		}
	}
	private static bool IsRowStore(ref FlagArray rowOrColumnFlags)
	{
		return rowOrColumnFlags.MaxIndex() == 1048575;
	}
	public SpreadsheetGear.ISheet CopyAfter(SpreadsheetGear.ISheet sheet)
	{
		this.EnsureLock();
		// The copy goes into the workbook that owns the reference sheet, which may be a different
		// workbook from this one. It is inserted directly after that sheet and then filled by
		// CopyFrom.
		EvaluationContext workbook = (EvaluationContext)sheet.Workbook;
		workbook.EnsureEditable();
		workbook.BeginChange(WorkbookFlag.Default);
		Worksheet2 copy = workbook.InsertSheet(sheet.Index + 1, Type);
		copy.CopyFrom(this);
		workbook.EndChange(WorkbookAction.Save);
		return EvaluationContext.SheetWrapper.Wrap(copy);
	}
	public SpreadsheetGear.ISheet CopyBefore(SpreadsheetGear.ISheet sheet)
	{
		this.EnsureLock();
		EvaluationContext workbook = (EvaluationContext)sheet.Workbook;
		workbook.EnsureEditable();
		workbook.BeginChange(WorkbookFlag.Default);
		// Inserting at the reference sheet's own index places the copy in front of it.
		Worksheet2 copy = workbook.InsertSheet(sheet.Index, Type);
		copy.CopyFrom(this);
		workbook.EndChange(WorkbookAction.Save);
		return EvaluationContext.SheetWrapper.Wrap(copy);
	}
	public SpreadsheetGear.IRange EvaluateRange(string formula)
	{
		this.EnsureLock();
		RangeUtil.ValidateFormulaLength(formula.Length);
		return this.ParseRange(formula, Workbook.GetReferenceStyle());
	}
	public SpreadsheetGear.IRange[] EvaluateRanges(string formula)
	{
		this.EnsureLock();
		RangeUtil.ValidateFormulaLength(formula.Length);
		Workbook.formulaBuffer.Assign(formula);
		FormatCursor cursor = new FormatCursor(this.GetLocale(), Workbook.formulaBuffer);
		List<SpreadsheetGear.IRange> ranges = new List<SpreadsheetGear.IRange>();
		// Parses comma-style separated ranges in sequence. An array is returned only when the
		// whole text is consumed; it returns null if any piece fails to parse or if unparsed text
		// remains without a separator.
		do
		{
			SpreadsheetGear.IRange range = this.ParseRange(ref cursor, CalculationEngine.CellRefContext.ParseState.Read, Workbook.GetReferenceStyle());
			if (range == null)
			{
				break;
			}
			ranges.Add(range);
			cursor.SkipWhitespace();
			if (cursor.AtEnd())
			{
				return ranges.ToArray();
			}
		}
		while (cursor.SkipSeparator());
		return null;
	}
	public object EvaluateValue(string formula)
	{
		this.EnsureLock();
		RangeUtil.ValidateFormulaLength(formula.Length);
		Workbook.formulaBuffer.Assign(formula);
		FormatCursor cursor = new FormatCursor(this.GetLocale(), Workbook.formulaBuffer);
		object value = this.EvaluateText(ref cursor, CalculationEngine.CellRefContext.ParseState.Write);
		// A value followed by unparsed text is treated as a failure and yields null.
		if (value != null)
		{
			cursor.SkipWhitespace();
			if (!cursor.AtEnd())
			{
				value = null;
			}
		}
		return value;
	}
	public object[] EvaluateValues(string formula)
	{
		this.EnsureLock();
		RangeUtil.ValidateFormulaLength(formula.Length);
		Workbook.formulaBuffer.Assign(formula);
		FormatCursor cursor = new FormatCursor(this.GetLocale(), Workbook.formulaBuffer);
		List<object> values = new List<object>();
		// Works like EvaluateRanges but collects values, again returning null unless the entire
		// text parses.
		do
		{
			object value = this.EvaluateText(ref cursor, CalculationEngine.CellRefContext.ParseState.Read);
			if (value == null)
			{
				break;
			}
			values.Add(value);
			cursor.SkipWhitespace();
			if (cursor.AtEnd())
			{
				return values.ToArray();
			}
		}
		while (cursor.SkipSeparator());
		return null;
	}
	public void Delete()
	{
		this.EnsureLock();
		EvaluationContext workbook = WorkbookContext2;
		workbook.EnsureEditable();
		workbook.BeginChange(WorkbookFlag.Default);
		// Passing the same first and last index deletes just this sheet.
		workbook.DeleteSheets(Index, Index);
		workbook.SheetsChanged();
		workbook.EndChange(WorkbookAction.Save);
	}
	public SpreadsheetGear.ISheet MoveAfter(SpreadsheetGear.ISheet sheet)
	{
		this.EnsureLock();
		// Both sheets must belong to the same workbook. When the reference sheet is this sheet,
		// nothing changes.
		this.ThrowIfOtherWorkbook(sheet, "Move sheet");
		WorkbookContext2.EnsureEditable();
		int target = sheet.Index;
		if (target != Index)
		{
			WorkbookContext2.BeginChange(WorkbookFlag.Default);
			// The target index is shifted by one when this sheet currently sits after the
			// reference sheet. Example: Index=4 and sheet.Index=2 give target 3.
			if (Index > sheet.Index)
			{
				target++;
			}
			WorkbookContext2.MoveSheet(this, target);
			WorkbookContext2.EndChange(WorkbookAction.Save);
		}
		return EvaluationContext.SheetWrapper.Wrap(this);
	}
	public SpreadsheetGear.ISheet MoveBefore(SpreadsheetGear.ISheet sheet)
	{
		this.EnsureLock();
		this.ThrowIfOtherWorkbook(sheet, "Move sheet");
		WorkbookContext2.EnsureEditable();
		int target = sheet.Index;
		if (target != Index)
		{
			WorkbookContext2.BeginChange(WorkbookFlag.Default);
			// The target index is shifted down when this sheet sits before the reference sheet.
			// Example: Index=1 and sheet.Index=3 give target 2.
			if (Index < sheet.Index)
			{
				target--;
			}
			WorkbookContext2.MoveSheet(this, target);
			WorkbookContext2.EndChange(WorkbookAction.Save);
		}
		return EvaluationContext.SheetWrapper.Wrap(this);
	}
	public void Select()
	{
		this.EnsureLock();
		WorkbookContext2.Activate(this);
	}
	public void Protect(string password)
	{
		this.EnsureLock();
		int hash = EvaluationContext.HashPassword(password);
		password = null;
		// Only the low 16 bits of the hash are stored. No change is raised when protection is
		// already on with the same stored hash.
		if (!HasAutoFilter || ScaleFactor != hash)
		{
			HasAutoFilter = true;
			ScaleFactor = (ushort)hash;
			this.RaiseChanged(AlignKind.Align0);
		}
	}
	public void Unprotect(string password)
	{
		this.EnsureLock();
		int hash = EvaluationContext.HashPassword(password);
		// The stored hash is compared first with the primary hash and then with the alternate one;
		// if neither matches, Invalid password is thrown.
		if (ScaleFactor != hash)
		{
			hash = EvaluationContext.HashPasswordAlternate(password);
			if (ScaleFactor != hash)
			{
				throw new System.InvalidOperationException("Invalid password.");
			}
		}
		password = null;
		if (HasAutoFilter || ScaleFactor != 0)
		{
			HasAutoFilter = false;
			ScaleFactor = 0;
			this.RaiseChanged(AlignKind.Align0);
		}
	}
	/// <summary>
	/// Moves the stored hash out to the caller and leaves the sheet unprotected. SetProtection can
	/// put it back later.
	/// </summary>
	internal void TakeProtection(ref int hash)
	{
		hash = ScaleFactor;
		HasAutoFilter = false;
		ScaleFactor = 0;
	}
	internal void SetProtection(bool enabled, int hash)
	{
		HasAutoFilter = enabled;
		ScaleFactor = (ushort)hash;
	}
	private Worksheet2(CalcEngine workbookSet) : base(workbookSet)
	{
	}
	internal Worksheet2(EvaluationContext workbook, int index) : base(workbook, workbook)
	{
		lastFormulaIndex = index;
		// Every per-row and per-column store is initialized to its full extent, 16383 for columns
		// and 1048575 for rows, with its starting default value.
		columns = defaultColumnArray;
		flags = default(FlagArray);
		flags.Initialize(0, 16383);
		ProtectionOptions = default(FlagArray);
		ProtectionOptions.Initialize(2340, 16383);
		DefaultFormat = default(ColumnStore);
		DefaultFormat.Initialize(workbook.GetFormatTable(), workbook.GetNormalFormat(), 16383);
		Comments = new RowLinks(this);
		Hyperlinks = new ColumnLinks(this);
		IsSelected = true;
		formulaCache = new ValuePool<CharBuffer>();
		formulaCache.Add(CharBuffer.EmptyText);
		PrintSetup = new SpanIndex(this, false);
		DisplayOptions = new MergeTracker(this);
		CellFlags = default(FlagArray);
		CalcEngine.CheckLicenseState();
		CellFlags.Initialize(0, 1048575);
		// Only CellFlags tracks rows, which fits its use as the row-flag store in
		// GetRowFlags/SetRowFlags.
		CellFlags.trackRows = true;
		CellLevels = default(FlagArray);
		CellLevels.Initialize(255, 1048575);
		CellValues = default(ColumnStore);
		CellValues.Initialize(workbook.GetFormatTable(), null, 1048575);
		Scenarios = CharBuffer.EmptyText;
		PrintHeaderFooter = new SpanIndex(this, true);
		CellGrid = new RangeCache(this);
		WebExtension = ColorValue.Automatic;
		this.Schedule(CellChain.Initial, 0);
		PivotTables = new CellBand.FormatStore(this);
		hasChanges = true;
	}
	internal CellRecord GetDefaultFormat()
	{
		return DefaultFormat.GetDefault();
	}
	internal CharBuffer GetScenarios()
	{
		return Scenarios;
	}
	internal FontSpec GetFont(int row, int col, ref FontSpec.FontFlags fontFlags, ref SpreadsheetGear.UnderlineStyle underline, ref SpreadsheetGear.Color color, ref bool found)
	{
		return Comments.GetFont(row, col, ref fontFlags, ref underline, ref color, ref found);
	}
	internal void GetInterior(int row, int col, ref SpreadsheetGear.Pattern pattern, ref SpreadsheetGear.Color color, ref SpreadsheetGear.Color patternColor, ref bool found)
	{
		Comments.GetInterior(row, col, ref pattern, ref color, ref patternColor, ref found);
	}
	internal void ClearComments()
	{
		Comments.Clear();
	}
	internal TextMetrics GetMetrics()
	{
		return this.GetMetrics(CellGrid.IsShowFormulas(), CellGrid.Zoom);
	}
	internal TextMetrics GetMetrics(bool showFormulas, int zoom)
	{
		// The cached metrics are re-fetched on every call for the given show-formulas mode and
		// zoom. If no width was set explicitly, they then replace the default column width.
		columnInfoCache = Workbook.FindOrCreateSelection(columnInfoCache, WorkbookContext2, showFormulas, zoom);
		this.ApplyMetrics(columnInfoCache);
		return columnInfoCache;
	}
	internal void ApplyMetrics(TextMetrics metrics)
	{
		if (!HasProtectionRecord)
		{
			ProtectionOptions.SetDefault(metrics.LeftInset());
		}
	}
	internal void GrowMergeAreas()
	{
		// The array grows to at least double plus one, with a minimum of 5. Example: 5 areas in
		// use give 11 slots, and an empty list gives 5.
		Range2[] grown = new Range2[Math.Max(MergeAreaCount * 2 + 1, 5)];
		if (MergeAreas != null)
		{
			ArrayCopy.Copy(MergeAreas, grown, MergeAreas.Length);
		}
		MergeAreas = grown;
	}
	internal void AddMergeArea(Range2 area)
	{
		if (MergeAreas == null || MergeAreaCount == MergeAreas.Length)
		{
			GrowMergeAreas();
		}
		MergeAreas[MergeAreaCount++] = area;
		BumpRangeVersion();
	}
	internal bool TryGetMergeArea(ref Range2 area)
	{
		// Only the area's first cell is tested. The first stored merge area that contains it
		// replaces the argument.
		int row = area.FirstRow();
		int col = area.FirstColumn();
		for (int i = 0; i < MergeAreaCount; i++)
		{
			if (MergeAreas[i].Contains(row, col))
			{
				area = MergeAreas[i];
				return true;
			}
		}
		return false;
	}
	internal void BumpRangeVersion()
	{
		rangeVersion++;
	}
	internal void GetName(ref CharBuffer name)
	{
		// Copies the characters into the caller's buffer, so changing that buffer afterwards does
		// not rename the sheet.
		name.CopyFrom(ref formatCache);
	}
}
