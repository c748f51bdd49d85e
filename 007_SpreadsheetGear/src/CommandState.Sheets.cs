/*
 * Caches a snapshot of the active workbook window (book, sheet, selection, shapes, autofilter,
 * protection and split state) and derives from it whether each spreadsheet command is available.
 * RequestRefresh only marks the snapshot stale. The next accessor that calls FetchState rebuilds
 * every cached field inside a BeginUpdate/EndUpdate pair on the PanelContext. Most Can* properties
 * combine a few base predicates (HasRange, ConfirmResult, CanModifyStructure, HasWorksheet) with
 * !IsEditing, so in-cell editing turns most commands off. Clipboard queries go to the edit manager
 * while editing, and otherwise to ClipboardFormats with either the shape selection or the range
 * selection.
 */
using System;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Printing;

internal partial class Validator
{
	#region Fields

	/// <summary>
	/// Obtained once in the constructor and never replaced; every context call, including IsEditing
	/// and the edit manager, goes through it.
	/// </summary>
	private PanelContext _context;						// Context this state is read from

	// Values calculated in FetchState from the context.
	private IWorkbook _book;							// Active Book
	private IWorksheet _ws;								// Active Worksheet 
	private ISheet _sheet;								// Active Sheet
	/// <summary>
	/// First sheet in workbook order whose Visible equals Hidden, or null when there is none or no
	/// workbook.
	/// </summary>
	private ISheet _chosenHiddenSheet; 					// Hidden sheet to unhide.
	private IWorksheetWindowInfo _wsw;					// Active Worksheet Window
	private IRange _selection;							// Current selection
	private IRange _activeCell;							// Active Cell Range
	private IAutoFilter _autoFilter;					// Current autofilter of the worksheet
	private IComment _activeComment;					// Active comment
	private IShapeRange _activeDrawingObjects;			// Current IShapeRange
	private IChart _activeChart;						// Current IChart
	private IChartSheet _chartSheet;					// Current IChartSheet
	/// <summary>
	/// Set to Hide when there is no workbook, which makes AreDrawingObjectsVisible false.
	/// </summary>
	private DisplayDrawingObjects _displayDrawingObjects;// Display drawing objects
	private ReadFlags2 _shapeFlags;						// Combined flags of _activeDrawingObjects
	/// <summary>
	/// Falls back to VisualBasicModule when there is no active sheet.
	/// </summary>
	private SheetType _sheetType;						// Type of active sheet
	private int _areaRow = 0;							// Active cell row
	private int _areaCol = 0;							// Active cell column
	private int _areaCount = 0;							// Selection Area count
	private int _sheetCount = 0;						// Sheet Count
	/// <summary>
	/// Both split counts are zero when there is no worksheet window info.
	/// </summary>
	private int _splitCols = 0;							// Split cols or FrozenCols
	private int _splitRows = 0;							// Split rows or FrozenRows
	private int _selectedDrawingObjectCount = 0;		// Count of _activeDrawingObjects
	private bool _autoFilterOn = false;					// Any autofilter criteria on
	private bool _spansColumns = false;					// Selection spans columns
	private bool _spansRows = false;					// Selection spans rows
	private bool _splitB = false;						// Frozen panes on ?
	/// <summary>
	/// Set from HyperlinkLookup for the active cell; both are false without an active cell.
	/// </summary>
	private bool _activeCellHasLink = false;
	private bool _activeCellHasTarget = false;
	private bool _protectedSheet = false;				// Sheet is protected or not.
	private bool _protectedStructure = false;			// Structure is Protected ?
	/// <summary>
	/// True only when the shape selection is exactly one shape that has a chart.
	/// </summary>
	private bool _selectedIsSingleChartObject = false;
	private bool _areaIsRows = false;					// Area is entire rows
	private bool _areaIsCols = false;					// Area is entire columns
	private bool _areaIsTotal = false;					// Area is _areaIsRows && _areaIsCols
	/// <summary>
	/// Starts false, but the constructor sets it, so the first accessor always fetches.
	/// </summary>
	private bool _changed = false;						// State must be fetched again

	#endregion

	/// <summary>
	/// Marks the state stale instead of fetching at once, so the first fetch happens on the first
	/// query.
	/// </summary>
	internal Validator(IWorkbookSet workbookSet)
	{
		_context = PanelContext.GetUIManager(workbookSet);
		this.RequestRefresh();
	}

	#region Internal Properties

	internal IRange GetActiveCell()
	{
		this.FetchState();
		return _activeCell;
	}

	internal IComment GetComment()
	{
		this.FetchState();
		return _activeComment;
	}

	internal bool CanHideSheet
	{
		get
		{
			this.FetchState();
			return this.CanModifyStructure && !this.IsEditing;
		}
	}

	internal IAutoFilter GetAutoFilter()
	{
		this.FetchState();
		return _autoFilter;
	}

	internal IRange GetAutoFilterRange()
	{
		IAutoFilter autoFilter = this.GetAutoFilter();
		// The returned filter is cast to Worksheet2.AutoFilterState to read its range; a worksheet
		// without an autofilter gives null.
		return autoFilter != null ? ((Worksheet2.AutoFilterState)autoFilter).GetRange() : null;
	}

	internal bool HasAutoFilter
	{
		get
		{
			FetchState();
			return _autoFilter != null;
		}
	}

	internal bool IsAutoFilterActive
	{
		get
		{
			FetchState();
			return _autoFilterOn;
		}
	}

	internal IChart GetChart()
	{
		FetchState();
		return _activeChart;
	}

	internal IChartSheet GetChartSheet()
	{
		FetchState();
		return _chartSheet;
	}

	internal bool IsPrintAreaAssigned
	{
		get
		{
			this.FetchState();
			return this.HasWorksheet && !this.IsEditing;
		}
	}

	/// <summary>
	/// GetShapeRange and GetSelectedArea each call FetchState, so this property needs no explicit
	/// fetch.
	/// </summary>
	internal bool CanCut
	{
		get
		{
			// While a cell is being edited, the edit manager answers. Otherwise a shape selection
			// takes priority, and only then is the range checked against the sheet permissions.
			if(this.IsEditing)
				return this.EditManager.CanCut();
			IShapeRange shapes = this.GetShapeRange();
			if(shapes != null)
				return ClipboardFormats.CanCut(shapes);
			return ClipboardFormats.CanCutRange(this.GetSheetPermissions(), this.GetSelectedArea());
		}
	}

	internal bool CanCopy
	{
		get
		{
			// Same order as CanCut, but using the copy rules.
			if(this.IsEditing)
				return this.EditManager.CanCopy();
			IShapeRange shapes = this.GetShapeRange();
			if(shapes != null)
				return ClipboardFormats.CanCopy(shapes);
			return ClipboardFormats.CanCopyRange(this.GetSheetPermissions(), this.GetSelectedArea());
		}
	}

	internal bool CanPaste
	{
		get
		{
			// Same order as CanCut, but using the paste rules.
			if(this.IsEditing)
				return this.EditManager.CanPaste();
			IShapeRange shapes = this.GetShapeRange();
			if(shapes != null)
				return ClipboardFormats.CanPaste(shapes);
			return ClipboardFormats.CanPasteRange(this.GetSheetPermissions(), this.GetSelectedArea());
		}
	}

	/// <summary>
	/// Paste Special is offered only for a range selection outside editing; a shape selection turns
	/// it off.
	/// </summary>
	internal bool CanPasteSpecial
	{
		get
		{
			if(this.IsEditing)
				return false;
			if(this.GetShapeRange() != null)
				return false;
			return ClipboardFormats.CanPasteRange(this.GetSheetPermissions(), this.GetSelectedArea());
		}
	}

	internal IPrintCommands GetSheetPermissions()
	{
		return this.CommandContext.GetCommandManagerDelegate();
	}

	internal bool CanCopySheet { get { FetchState(); return CanModifyStructure && !IsEditing; } }
	/// <summary>
	/// ConfirmResult fetches first; it is true when a range is selected and the worksheet contents
	/// are unprotected.
	/// </summary>
	internal bool IsCellRangeSelected { get { return ConfirmResult && !IsEditing; } }
	internal bool CanPrintAreaSelect { get { FetchState(); return IsCellRangeSelected && IsSingleAreaSelected; } }
	internal bool CanFilterRange { get { FetchState(); return IsCellRangeSelected && !HasAutoFilter; } }
	internal bool CanAddFilter { get { FetchState(); return HasAutoFilter && !_protectedSheet && !IsEditing; } }
	internal bool CanFilterClearRange { get { FetchState(); return IsCellRangeSelected && HasAutoFilter; } }
	internal bool AlwaysFiltered { get { FetchState(); return IsCellRangeSelected && IsAutoFilterActive; } }
	internal bool CanSortRange { get { FetchState(); return IsCellRangeSelected; } }
	internal bool CanAddDefinedName { get { FetchState(); return HasRange && !IsEditing; } }
	internal bool HasCellSelection { get { FetchState(); return IsCellRangeSelected; } }
	/// <summary>
	/// _areaIsTotal is true only when the selection is both entire rows and entire columns, that
	/// is, the whole sheet.
	/// </summary>
	internal bool CanSetOutlineGroupVisible { get { FetchState(); return ConfirmResult && !_areaIsTotal && !IsEditing; } }
	internal bool CanGroupRows { get { FetchState(); return ConfirmResult && !_areaIsRows && !IsEditing && !IsAutoFilterActive; } }
	internal bool CanInsertColumns { get { FetchState(); return ConfirmResult && !_areaIsCols && !IsEditing && !IsAutoFilterActive; } }
	internal bool CanHideRowSelection { get { FetchState(); return ConfirmResult && !_areaIsRows && !IsEditing; } }
	internal bool CanHideColumnSelection { get { FetchState(); return ConfirmResult && !_areaIsCols && !IsEditing; } }
	internal bool CanDeleteSheet { get { FetchState(); return CanModifyStructure && !IsEditing; } }
	internal bool AreDrawingObjectsVisible { get { FetchState(); return _displayDrawingObjects != DisplayDrawingObjects.Hide; } }
	internal bool CanZoomSelection { get { FetchState(); return HasRange && !IsEditing; } }
	internal bool HasShapeSelection { get { FetchState(); return HasShapes && !IsEditing; } }

	internal ISheet GetHiddenSheet()
	{
		FetchState();
		return _chosenHiddenSheet;
	}

	internal bool CanFormatCharts { get { FetchState(); return CanEditChart && !IsEditing; } }
	internal bool CanWindowFreezePanes { get { FetchState(); return HasWorksheet && !_protectedSheet && !IsEditing; } }
	internal bool CanFormatCells { get { FetchState(); return ConfirmResult && !IsEditing; } }
	internal bool CanUnprotectSheet { get { return IsEditing && HasRange && EditManager.CanClear(); } }
	internal bool CanFormatShapes { get { FetchState(); return CanEditShapes && !IsEditing; } }
	internal bool CanUnprotectCharts { get { return IsEditing && HasShapes && EditManager.CanClear(); } }
	internal bool CanGoalSeek { get { FetchState(); return HasWindowInfo && !IsEditing; } }
	internal bool IsFreezePanes { get { FetchState(); return !_splitB; } }
	internal bool CanWindowSplit { get { FetchState(); return HasWorksheet && !IsEditing; } }

	internal string GetGroupCaption()
	{
		// The ellipsis caption is returned when the two flags agree. For example, a plain B2:C4
		// block (both false) or a whole-sheet selection (both true) gives "&Group...", while
		// selecting only whole rows or only whole columns gives "&Group".
		if(IsEntireColumnSelected == IsEntireRowSelected)
			return "&Group...";
		return "&Group";
	}

	internal string GetUngroupCaption()
	{
		if(IsEntireColumnSelected == IsEntireRowSelected)
			return "&Ungroup...";
		return "&Ungroup";
	}

	/// <summary>
	/// Tests the active cell, not the selection; both are null while shapes are selected.
	/// </summary>
	internal bool HasSelectionRange { get { FetchState(); return GetActiveCell() != null; } }
	internal bool HasComment { get { FetchState(); return GetComment() != null; } }
	internal bool HasChart { get { FetchState(); return GetChart() != null; } }
	internal bool HasChartSheet { get { FetchState(); return GetChartSheet() != null; } }
	internal bool SpansRowsOrColumns { get { FetchState(); return _spansColumns || _spansRows; } }
	internal bool SpansColumns { get { FetchState(); return _spansColumns; } }
	internal bool SpansRows { get { FetchState(); return _spansRows; } }
	internal bool HasRange { get { FetchState(); return GetSelectedArea() != null; } }
	internal bool ConfirmResult { get { FetchState(); return HasRange && !_protectedSheet; } }
	internal bool HasShapes { get { FetchState(); return GetShapeRange() != null; } }
	internal bool HasWorksheet { get { FetchState(); return GetWorksheet() != null; } }
	internal bool CanInsertSheet { get { FetchState(); return CanModifyStructure && !IsEditing; } }
	internal bool CanFormatRowCol { get { FetchState(); return ConfirmResult && !_areaIsTotal && !IsEditing; } }
	internal bool CanInsertCells { get { FetchState(); return ConfirmResult && !_areaIsCols && !IsEditing && !IsAutoFilterActive; } }
	internal bool CanInsertRows { get { FetchState(); return ConfirmResult && !_areaIsRows && !IsEditing && !IsAutoFilterActive; } }
	internal bool CanDeleteRows { get { FetchState(); return ConfirmResult && !_areaIsRows && !IsEditing; } }
	internal bool CanDeleteColumns { get { FetchState(); return ConfirmResult && !_areaIsCols && !IsEditing; } }

	internal bool CanInsertPageBreak
	{
		get
		{
			FetchState();
			// Row and column are zero-based, so the active cell must not be A1. A1 (0,0) gives
			// false, while B1 (row 0, column 1) or A2 (row 1, column 0) passes this test.
			if(HasSelectionRange && (_areaRow > 0 || _areaCol > 0))
				return !IsEditing;
			return false;
		}
	}

	internal bool IsStandardSelection { get { FetchState(); return !_activeCellHasLink && !_activeCellHasTarget; } }
	internal bool IsEntireColumnSelected { get { FetchState(); return _areaIsCols; } }
	internal bool IsEntireRowSelected { get { FetchState(); return _areaIsRows; } }
	internal bool IsSheetProtected { get { FetchState(); return _protectedSheet; } }
	/// <summary>
	/// AreaCount is 0 without a range selection, so this is false while shapes are selected.
	/// </summary>
	internal bool IsSingleAreaSelected { get { FetchState(); return _areaCount == 1; } }
	internal bool IsSingleShapeSelected { get { FetchState(); return _selectedDrawingObjectCount == 1; } }
	internal bool CanGoTo { get { FetchState(); return HasWorksheet && !IsEditing; } }
	internal bool CanProtectWorkbook { get { FetchState(); return HasWorkbook && !IsEditing; } }

	internal IRange GetSelectedArea() { FetchState(); return _selection; }

	internal bool HasNonStandardSelection { get { FetchState(); return !IsStandardSelection && !IsEditing; } }
	internal bool CanWindowRemoveSplit { get { FetchState(); return !IsRemoveSplit && !IsEditing; } }
	internal bool CanRenameSheet { get { FetchState(); return CanModifyStructure && !IsEditing; } }
	internal bool CanClearRange { get { FetchState(); return ConfirmResult && !IsEditing; } }
	internal bool CanAssignPrintArea { get { FetchState(); return HasRange && !IsEditing; } }
	internal bool CanAssignPrintTitleRows { get { FetchState(); return HasRange && !IsEditing && !_areaIsCols; } }
	internal bool CanAssignPrintTitleColumns { get { FetchState(); return HasRange && !IsEditing && !_areaIsRows; } }

	internal ReadFlags2 GetShapeFlags() { FetchState(); return _shapeFlags; }
	internal IShapeRange GetShapeRange() { FetchState(); return _activeDrawingObjects; }
	internal ISheet GetSheet() { FetchState(); return _sheet; }

	internal bool CanDeletePageBreak { get { FetchState(); return HasWindowInfo && !IsEditing; } }
	/// <summary>
	/// Also true when there is no window info, because both counts are reset to zero.
	/// </summary>
	internal bool IsRemoveSplit { get { FetchState(); return _splitCols == 0 && _splitRows == 0; } }
	internal bool CanWindowUnfreezePanes { get { FetchState(); return !IsFreezePanes && !IsEditing; } }
	/// <summary>
	/// Needs a hidden sheet chosen by FetchState, no cell editing, and an unprotected workbook
	/// structure.
	/// </summary>
	internal bool CanUnhideSheet { get { FetchState(); return _chosenHiddenSheet != null && !IsEditing && CanModifyStructure; } }

	internal IWorkbook GetWorkbook() { FetchState(); return _book; }

	internal IColors GetColors()
	{
		// Returns null rather than throwing when no workbook window is active.
		return this.HasWorkbook ? this.GetWorkbook().Colors : null;
	}

	internal IWorksheet GetWorksheet() { FetchState(); return _ws; }
	internal IWorksheetWindowInfo GetWindowInfo() { FetchState(); return _wsw; }

	internal bool CanProtectSheet { get { FetchState(); return HasWorksheet && !IsEditing; } }

	#endregion

	#region Internal Methods

	/// <summary>
	/// Only sets the flag; nothing is read from the context until a later accessor runs FetchState.
	/// </summary>
	internal void RequestRefresh()
	{
		_changed = true;
	}

	internal bool CanPrint(PrintWhat print)
	{
		if(!IsEditing)
		{
			// PrintWhat values other than these three fall through to false. Selection needs a
			// worksheet, while Sheet and Workbook also accept an active chart sheet.
			switch(print)
			{
				case PrintWhat.Selection:
					return HasWorksheet;
				case PrintWhat.Sheet:
				case PrintWhat.Workbook:
					return HasWorksheet || HasChartSheet;
			}
		}
		return false;
	}

	#endregion
	#region Private Properties

	private EditManager EditManager
	{
		get
		{
			return this.CommandContext.GetEditManager();
		}
	}

	private bool CanEditChart
	{
		get
		{
			FetchState();
			// Sheet protection blocks chart editing only when the selection is exactly one
			// chart-bearing shape.
			return HasChart && (!_protectedSheet || !_selectedIsSingleChartObject);
		}
	}

	private bool CanEditShapes
	{
		get
		{
			FetchState();
			return HasShapes && (!_protectedSheet || !_selectedIsSingleChartObject);
		}
	}

	private bool HasWorkbook
	{
		get
		{
			FetchState();
			return GetWorkbook() != null;
		}
	}

	private bool HasWindowInfo
	{
		get
		{
			FetchState();
			return GetWindowInfo() != null;
		}
	}

	private bool IsEditing
	{
		get
		{
			// Read live from the context on every call rather than cached, so it does not depend
			// on FetchState.
			return this.CommandContext.IsEditing;
		}
	}

	private PanelContext CommandContext
	{
		get
		{
			return _context;
		}
	}

	private bool CanModifyStructure
	{
		get
		{
			FetchState();
			// A missing workbook gives false, and so does a workbook whose ProtectStructure is
			// set.
			return HasWorkbook && !_protectedStructure;
		}
	}

	#endregion
	#region Private Methods

	/// <summary>
	/// Rebuilds the cached fields only when the stale flag is set. Later calls return at once and
	/// reuse the snapshot until RequestRefresh is called again.
	/// </summary>
	private void FetchState()
	{
		if(_changed)
		{
			// The flag is cleared before any reads. If a read throws, the partly updated fields
			// are kept until the next RequestRefresh.
			_changed = false;
			// BeginUpdate runs before the active window is read. The finally block below
			// releases the context data on every exit path.
			this.CommandContext.BeginUpdate();

			try
			{
				IWorkbookWindow data = this.CommandContext.GetActiveWindow();
				if(data != null)
				{
					_book = data.WorkbookCore;
					_sheet = data.ActiveSheetCore;
					_chartSheet = data.ActiveChartSheet;
					_ws = data.ActiveWorksheetCore;
					_wsw = data.WorksheetWindowInfoCore;
					_activeDrawingObjects = data.ShapeSelectionCore;
					// Shape and range selections are treated as exclusive. With shapes selected,
					// the range selection and active cell are null, so every range-based command
					// becomes false.
					if(_activeDrawingObjects == null)
					{
						_selection = data.RangeSelectionCore;
						_activeCell = data.ActiveCell;
					}
					else
					{
						_selection = null;
						_activeCell = null;
					}
				}
				else
				{
					// With no active window, every window-derived reference is cleared. The blocks
					// below then reset their own derived flags through their else branches.
					_book = null;
					_ws = null;
					_wsw = null;
					_sheet = null;
					_chartSheet = null;
					_activeChart = null;
					_activeDrawingObjects = null;
					_selection = null;
					_activeCell = null;
				}

				if(_activeCell != null)
				{
					// Row, column, comment and hyperlink flags all come from the single active
					// cell, not from the whole selection.
					_areaRow = _activeCell.Row;
					_areaCol = _activeCell.Column;
					_activeComment = _activeCell.Comment;
					_activeCellHasLink = HyperlinkLookup.GetLink(_activeCell) != null;
					_activeCellHasTarget = HyperlinkLookup.GetTarget(_activeCell) != null;
				}
				else
				{
					// With no active cell, the position resets to 0,0, which makes
					// CanInsertPageBreak false.
					_areaRow = _areaCol = 0;
					_activeComment = null;
					_activeCellHasLink = _activeCellHasTarget = false;
				}

				if(_book != null)
				{
					_protectedStructure = _book.ProtectStructure;

					_displayDrawingObjects = _book.DisplayDrawingObjects;
					// The count is stored in _sheetCount and also kept in a local copy for the
					// loop bound.
					ISheets sheets = _book.Sheets; int sheetCount = _sheetCount = sheets.Count;
					_chosenHiddenSheet = null;
					for(int i = 0; i < sheetCount; ++i)
					{
						ISheet sheet = sheets[i];
						// Only sheets equal to Hidden are considered, and the loop stops at the
						// first match. With sheets Visible, Hidden, Hidden, the second sheet is
						// chosen.
						if(sheet.Visible == SheetVisibility.Hidden)
						{
							_chosenHiddenSheet = sheet;
							break;
						}
					}
				}
				else
				{
					_displayDrawingObjects = DisplayDrawingObjects.Hide;
					_sheetCount = 0;
					_protectedStructure = false;
					_chosenHiddenSheet = null;
				}

				// The sheet type must be set after _sheet is assigned above.
				if(_sheet != null)
					_sheetType = _sheet.Type;
				else
					_sheetType = SheetType.VisualBasicModule;
			
				if(_chartSheet != null)
				{
					// The chart sheet's chart becomes the active chart. An embeddable chart in a
					// single selected shape can replace it further down.
					_activeChart = _chartSheet.Chart;
					_selectedIsSingleChartObject = false;
				}
				else
				{
					_activeChart = null;
				}

				// Autofilter and protection state come only from a worksheet; a chart sheet leaves
				// them cleared.
				if(_ws != null)
				{
					_autoFilter = _ws.AutoFilter;
					_autoFilterOn = false;
					if(_autoFilter != null)
					{
						IFilters filters = _autoFilter.Filters;
						int count = filters.Count;
						// _autoFilterOn becomes true as soon as any filter column reports On. For
						// example, filters Off, On, Off set it at index 1 and stop the loop.
						for(int i = 0; i < count; ++i)
						{
							if(filters[i].On)
							{
								_autoFilterOn = true;
								break;
							}
						}
					}
					_protectedSheet = _ws.ProtectContents;
				}
				else
				{
					_autoFilter = null;
					_autoFilterOn = false;
					_protectedSheet = false;
				}

				if(_wsw != null)
				{
					// Copies FreezePanes and the split row and column counts directly from the
					// worksheet window info.
					_splitB = _wsw.FreezePanes;
					_splitCols = _wsw.SplitColumns;
					_splitRows = _wsw.SplitRows;
				}
				else
				{
					_splitRows = _splitCols = 0;
					_splitB = false;
				}

				if(_selection != null)
				{
					_areaCount = _selection.AreaCount;
					_areaIsCols = _selection.IsEntireColumns;
					_areaIsRows = _selection.IsEntireRows;
					// A selection that is both entire columns and entire rows covers the whole
					// sheet.
					_areaIsTotal = _areaIsCols && _areaIsRows;
					((Worksheet2.RangeImpl)_selection).GetSpans(out _spansRows, out _spansColumns);
				}
				else
				{
					_areaCount = 0;
					_areaIsRows = _areaIsCols = _areaIsTotal = false;
					_spansColumns = _spansRows = false;
				}

				if(_activeDrawingObjects != null)
				{
					_selectedDrawingObjectCount = _activeDrawingObjects.Count;
					_selectedIsSingleChartObject = false;
					// The combined flags of all selected shapes are returned by GetShapeFlags.
					_shapeFlags = AutoShapeGeometry.GetCombinedFlags(_activeDrawingObjects);
					if(_selectedDrawingObjectCount == 1) 
					{
						// Only a selection of exactly one shape with a chart is checked. Its chart
						// is cast to AxisSettings to read EmbeddedInfo.
						if(_activeDrawingObjects[0].HasChart)
						{
							_selectedIsSingleChartObject = true;
							AxisSettings chart = (AxisSettings)_activeDrawingObjects[0].Chart;
							if(chart.EmbeddedInfo.IsEmbeddable)
							{
								// An embeddable chart replaces any chart sheet chart as the active
								// chart. The return leaves only the finally block, so EndUpdate
								// still runs.
								_activeChart = chart;
								return;
							}
						}
					}
				}
				else
				{
					// Without a shape selection, the shape count, single-chart flag and combined
					// flags reset to their empty values.
					_selectedDrawingObjectCount = 0;
					_selectedIsSingleChartObject = false;
					_shapeFlags = ReadFlags2.None;
				}
			}
			finally
			{
				// Runs on every exit from the try block, including the early return and
				// exceptions, so it balances the BeginUpdate call above.
				this.CommandContext.EndUpdate();
			}
		}
	}

	#endregion
}
