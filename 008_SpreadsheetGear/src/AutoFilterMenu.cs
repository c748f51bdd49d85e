/*
 * Runs the drop-down menu for one autofilter column: it reads that column's current filter, builds
 * the sort, Filters and Filter by Color items and a checkable tree of the column's values, and
 * turns each user choice into a filter or sort command. Attach binds an instance to a shape on a
 * worksheet, caches the workbook set's PanelContext and the sheet's autofilter, and has the host
 * create the fixed top-level items. Refresh then runs LoadFilterState, UpdateMenuItems and
 * BuildValueTree in that order, each reading fields the previous step filled. HandleMenuCommand
 * maps a clicked button, menu item or color picker to ApplyFilter, Sort or a dialog that gets this
 * object as its context. All UI objects come from IFilterMenuHost, and ReleaseTempWorkbook closes
 * the scratch workbook that each Refresh creates.
 */
using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;
using SpreadsheetGear.Commands;
using SpreadsheetGear.Shapes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

/// <summary>
/// Holds one column's filter state as read at the last Refresh, together with the menu items and
/// value nodes built from it. Fields fall into three groups: the binding set by Attach (shape,
/// worksheet, cache, autoFilter), the snapshot that ReadFilter and CollectColumnValues rewrite, and
/// the UI objects that CreateMenuItems, UpdateMenuItems and BuildValueTree create through the host.
/// </summary>
internal class AutoFilterData
{
	/// <summary>
	/// Factory and sink for every UI object this class uses: items, separators, tree nodes and the
	/// color submenu all come from here, and finished lists are handed back through AddItems and
	/// AddNodes.
	/// </summary>
	internal interface IFilterMenuHost
	{
		void AddItems(CheckableItem[] items);
		void AddNodes(IMenuItem[] nodes);
		CheckableItem CreateItem(MenuItemKind kind, MenuItemMode mode, string name, string text);
		CheckableItem CreateSeparator();
		IMenuItem CreateNode(object tag, string text, bool isChecked);
		/// <summary>
		/// Given the expandable More Colors item and the number of colors, reports through maxItems
		/// how many swatches fit inline and through picker a collection for the full palette;
		/// AddColorMenuItems shows Math.Min(count, maxItems) swatches and adds More Colors only
		/// when picker is not null.
		/// </summary>
		void BuildSubmenu(CheckableItem moreItem, int count, out int maxItems, out INodeCollection picker);
	}

	/// <summary>
	/// Stores the host only; no sheet, filter or menu state exists until Attach runs.
	/// </summary>
	internal AutoFilterData(IFilterMenuHost host)
	{
		this.host = host;
	}
	private IFilterMenuHost host;
	/// <summary>
	/// Set by Attach from the workbook set; WorkbookSet, CommandManager, sorting and every dialog
	/// go through it, so those calls need Attach to have run first.
	/// </summary>
	internal PanelContext Cache()
	{
		return this.cache;
	}
	private PanelContext cache;
	private SpreadsheetGear.IWorksheet worksheet;
	internal SpreadsheetGear.Shapes.IShape Shape()
	{
		return this.shape;
	}
	private SpreadsheetGear.Shapes.IShape shape;
	internal SpreadsheetGear.IAutoFilter AutoFilter()
	{
		return this.autoFilter;
	}
	private SpreadsheetGear.IAutoFilter autoFilter;
	/// <summary>
	/// Computed from the wrapped autofilter on first use and kept until ResetFilterRange clears it.
	/// ColumnOffset, DataRange, ColumnDataRange, ApplyFilter and Sort all derive their coordinates
	/// from this value, so a cached range that no longer matches the sheet shifts every one of
	/// them.
	/// </summary>
	internal SpreadsheetGear.IRange FilterRange()
	{
		if (this.filterRange == null)
		{
			this.filterRange = this.WrappedAutoFilter().ᜈ();
		}
		return this.filterRange;
	}
	private SpreadsheetGear.IRange filterRange;
	/// <summary>
	/// Value kind reported by the collector after CollectColumnValues; it picks the Date, Number or
	/// Text variant of the Filters submenu and the sort labels.
	/// </summary>
	private FilterValueItem.Kind valueKind;
	private SpreadsheetGear.AutoFilterOperator filterOperator;
	/// <summary>
	/// Reset to And by ReadFilter and overwritten by ShowTop10Dialog with the top/bottom operator
	/// the dialog should open with.
	/// </summary>
	private SpreadsheetGear.AutoFilterOperator secondOperator;
	private FilterCondition firstCondition;
	private FilterCondition secondCondition;
	/// <summary>
	/// Conditions the custom dialog should start with; ReadFilter resets both to None2 and
	/// ShowCustomDialog sets them before opening the dialog.
	/// </summary>
	private FilterCondition pendingFirstCondition;
	private FilterCondition pendingSecondCondition;
	private SpreadsheetGear.DynamicFilterCriteria dynamicCriteria;
	private FilterValueItem.FilterValueCollector valueCollector;
	private ColorEntry.ColorCollector cellColors;
	private ColorEntry.ColorCollector fontColors;
	private SpreadsheetGear.Color cellColor;
	private SpreadsheetGear.Color fontColor;
	/// <summary>
	/// Used as a set: AddSelectedValue stores each value as both key and value. Null means the
	/// filter was not read as a plain list of values.
	/// </summary>
	private Dictionary<string, string> selectedValues;
	private Dictionary<SpreadsheetGear.AutoFilterDateTimeGroupItem, SpreadsheetGear.AutoFilterDateTimeGroupItem> selectedDateGroups;
	private SpreadsheetGear.IWorkbook tempWorkbook;
	private SpreadsheetGear.IRange tempRange;
	/// <summary>
	/// Count or percent read from a top/bottom filter; UpdateMenuItems compares it with the preset
	/// values 1, 5, 10, 100 or 50 to pick the checked item.
	/// </summary>
	private int topItemCount;
	private int selectedTopCount;
	/// <summary>
	/// Operand text that ParseCriteria extracted, with operator and wildcards removed; null when
	/// the criterion was absent or not a string with a known operator.
	/// </summary>
	private string criteria1Text;
	private string criteria2Text;
	private string columnHeaderText;
	private bool canSort;
	private bool isFilterEnabled;
	private bool ignoreChanges;
	private CheckableItem sortAscendingMenuItem;
	private CheckableItem sortDescendingMenuItem;
	private CheckableItem clearFilterMenuItem;
	private CheckableItem sortCustomMenuItem;
	private CheckableItem filtersMenuItem;
	private CheckableItem filterByColorMenuItem;
	/// <summary>
	/// Flat list of the non-date value nodes only, in column order; CollectSelectedValues reads it,
	/// while date nodes are reached by walking the tree from rootNode.
	/// </summary>
	private List<IMenuItem> valueNodes;
	private IMenuItem rootNode;
	private IMenuItem blanksNode;
	/// <summary>
	/// Counts of nodes created per tree level during BuildValueTree; yearCount also counts text
	/// value nodes and the blanks node, because those sit at the root beside the year nodes.
	/// </summary>
	private int yearCount;
	private int monthCount;
	private int dayCount;
	private int hourCount;
	private int minuteCount;
	private int secondCount;
	/// <summary>
	/// Taken from the collector after the column scan; controls whether a (Blanks) node is added
	/// and whether OK may send the blanks entry.
	/// </summary>
	private bool showBlanks;
	private bool blanksSelected;

	#region Public Properties
	internal ColorEntry.ColorCollector CellColors()
	{
		return this.cellColors;
	}

	internal ColorEntry.ColorCollector FontColors()
	{
		return this.fontColors;
	}

	/// <summary>
	/// An as-cast, so it yields null when the autofilter is a different type; FilterRange calls
	/// through this result and needs it non-null.
	/// </summary>
	internal Worksheet2.AutoFilterState WrappedAutoFilter()
	{
		return this.AutoFilter() as Worksheet2.AutoFilterState;
	}

	internal SpreadsheetGear.AutoFilterOperator Operator()
	{
		return this.filterOperator;
	}

	internal FilterValueItem.FilterValueCollector ValueCollector()
	{
		return this.valueCollector;
	}

	internal FilterValueItem.Kind ValueKind()
	{
		return this.valueKind;
	}

	internal SpreadsheetGear.Color CellColor()
	{
		return this.cellColor;
	}

	internal bool CanSort()
	{
		return this.canSort;
	}

	internal string ColumnHeaderText()
	{
		return this.columnHeaderText;
	}

	internal bool ShowBlanks()
	{
		return this.showBlanks;
	}

	/// <summary>
	/// True when ReadFilter found a value list or a date-group set and the user has not switched to
	/// the Filters or Filter by Color headers. For example a column filtered to "=Red" or "=Blue"
	/// has selectedValues {Red, Blue}, so this is true until either header item reports IsChecked.
	/// </summary>
	internal bool IsFiltered()
	{
		return (this.SelectedValues() != null || this.SelectedDateGroups() != null) && !this.filtersMenuItem.IsChecked && !this.filterByColorMenuItem.IsChecked;
	}

	/// <summary>
	/// The column's filter is on but is not a plain list of values, as read at the last Refresh.
	/// </summary>
	internal bool HasCustomFilter()
	{
		return this.IsFilterEnabled() && !this.IsFiltered();
	}

	internal bool IgnoreChanges()
	{
		return this.ignoreChanges;
	}
	internal void IgnoreChanges(bool value)
	{
		this.ignoreChanges = value;
	}

	internal bool IsFilterEnabled()
	{
		return this.isFilterEnabled;
	}

	/// <summary>
	/// Reads the live column filter each call, unlike IsFilterEnabled, which returns the snapshot
	/// taken at the last Refresh.
	/// </summary>
	internal bool IsColumnFilterOn()
	{
		return this.ColumnFilter().On;
	}
	internal IFilterMenuHost Host()
	{
		return this.host;
	}

	/// <summary>
	/// Set by ShowCustomDialog just before this object is passed as the dialog context, so whatever
	/// reads it through that context sees the preset chosen from the menu.
	/// </summary>
	internal FilterCondition PendingFirstCondition()
	{
		return this.pendingFirstCondition;
	}
	internal void PendingFirstCondition(FilterCondition value)
	{
		this.pendingFirstCondition = value;
	}

	internal FilterCondition PendingSecondCondition()
	{
		return this.pendingSecondCondition;
	}
	internal void PendingSecondCondition(FilterCondition value)
	{
		this.pendingSecondCondition = value;
	}

	/// <summary>
	/// The getter returns And after ReadFilter unless ShowTop10Dialog has since stored another
	/// operator.
	/// </summary>
	internal SpreadsheetGear.AutoFilterOperator SecondOperator()
	{
		return this.secondOperator;
	}
	internal void SecondOperator(SpreadsheetGear.AutoFilterOperator value)
	{
		this.secondOperator = value;
	}

	/// <summary>
	/// ReadFilter resets this to 0; ShowTop10Dialog sets it to the dialog's starting count, which
	/// is 10 for every caller in this class.
	/// </summary>
	internal int SelectedTopCount()
	{
		return this.selectedTopCount;
	}
	internal void SelectedTopCount(int value)
	{
		this.selectedTopCount = value;
	}

	internal SpreadsheetGear.IRange TempRange()
	{
		return this.tempRange;
	}

	#endregion

	/// <summary>
	/// One column, full height of the filter range including its header row. For a filter range
	/// B3:E10 with the shape over column D this returns D3:D10; CollectColumnValues reads the
	/// header from the first row and values from the rest.
	/// </summary>
	internal SpreadsheetGear.IRange ColumnDataRange()
	{
		SpreadsheetGear.IRange r = this.FilterRange();
		int c = this.ColumnIndex();
		int r1 = r.Row;
		int r2 = r.Row + r.RowCount - 1;

		return this.Worksheet().Cells[r1, c, r2, c];
	}

	/// <summary>
	/// For a filter range B3:E10 this returns B4:E10; Sort and ShowSortExplorer use it so the
	/// header row stays in place.
	/// </summary>
	internal SpreadsheetGear.IRange DataRange()
	{
		// Excludes autofilter list header row.
		SpreadsheetGear.IRange r = this.FilterRange();
		int r1 = r.Row + 1;
		int c1 = r.Column;
		int r2 = r.Row + r.RowCount - 1;
		int c2 = r.Column + r.ColumnCount - 1;
		return this.Worksheet().Cells[r1, c1, r2, c2];
	}

	internal SpreadsheetGear.IWorkbookSet WorkbookSet()
	{
		return this.Cache().GetWorkbookSet();
	}

	internal SpreadsheetGear.IWorksheet Worksheet()
	{
		return this.worksheet;
	}

	internal SpreadsheetGear.IWorkbook TempWorkbook()
	{
		return this.tempWorkbook;
	}

	/// <summary>
	/// The filtered column is the one under the shape's top-left cell, so moving the shape changes
	/// which filter this object reads and writes.
	/// </summary>
	internal int ColumnIndex()
	{
		return this.Shape().TopLeftCell.Column;
	}

	internal SpreadsheetGear.Commands.CommandManager CommandManager()
	{
		return this.Cache().GetCommandManager();
	}

	internal Dictionary<string, string> SelectedValues()
	{
		return this.selectedValues;
	}

	internal int TopItemCountValue()
	{
		return this.topItemCount;
	}

	/// <summary>
	/// Drops the selections read at Refresh and closes the scratch workbook from LoadFilterState.
	/// It calls Close on tempWorkbook directly, so it needs a Refresh since the last release;
	/// afterwards IsFiltered is false because both selection fields are null.
	/// </summary>
	internal void ReleaseTempWorkbook()
	{
		this.selectedValues = null;
		this.selectedDateGroups = null;
		this.tempRange = null;
		this.tempWorkbook.Close();
		this.tempWorkbook = null;
	}

	internal FilterCondition FirstCondition()
	{
		return this.firstCondition;
	}
	internal FilterCondition SecondCondition()
	{
		return this.secondCondition;
	}
	internal string Criteria1Text()
	{
		return this.criteria1Text;
	}
	internal string Criteria2Text()
	{
		return this.criteria2Text;
	}

	internal Dictionary<SpreadsheetGear.AutoFilterDateTimeGroupItem, SpreadsheetGear.AutoFilterDateTimeGroupItem>
		SelectedDateGroups()
	{
		return this.selectedDateGroups;
	}
	internal SpreadsheetGear.DynamicFilterCriteria
		DynamicCriteria()
	{
		return this.dynamicCriteria;
	}

	/// <summary>
	/// Column position inside the filter range: with the shape in column D (index 3) and a filter
	/// range starting in column B (index 1), this is 2. It indexes AutoFilter().Filters and is the
	/// field passed to FilterCommand and to the SortKey.
	/// </summary>
	internal int ColumnOffset()
	{
		return this.ColumnIndex() - this.FilterRange().Column;
	}

	internal SpreadsheetGear.IFilter ColumnFilter()
	{
		return this.AutoFilter().Filters[this.ColumnOffset()];
	}

	internal SpreadsheetGear.Color FontColorValue()
	{
		return this.fontColor;
	}

	/// <summary>
	/// Order matters: the worksheet comes from the shape, the cache from that worksheet's workbook
	/// set, and only then are menu items created through the host. Each call runs CreateMenuItems
	/// again, which creates six new items and a separator and passes them to the host's AddItems.
	/// </summary>
	internal void Attach(SpreadsheetGear.Shapes.IShape shape)
	{
		this.shape = shape;
		this.worksheet = shape.Sheet as SpreadsheetGear.IWorksheet;
		this.cache = PanelContext.GetUIManager(this.worksheet.WorkbookSet);
		this.autoFilter = ((SpreadsheetGear.IWorksheet)shape.Sheet).AutoFilter;
		this.CreateMenuItems();
	}

	internal void ResetFilterRange()
	{
		// Clear cached results.
		this.filterRange = null;
	}

	/// <summary>
	/// LoadFilterState must run first: UpdateMenuItems reads the operator, criteria, value kind and
	/// color collectors it fills, and BuildValueTree reads the selections, the value collector and
	/// tempRange.
	/// </summary>
	internal void Refresh()
	{
		this.LoadFilterState();
		this.UpdateMenuItems();
		this.BuildValueTree();
	}

	/// <summary>
	/// Dispatches on the command's runtime type: INamed (buttons) is tested first, then
	/// CheckableItem, then INodeCollection. Unknown names within a type and any other type throw an
	/// Exception naming the command.
	/// </summary>
	internal void HandleMenuCommand(object command)
	{
		if (command is INamed)
		{
			INamed named = command as INamed;
			string name = named.Name;
			if (name == "buttonOK")
			{
				// When the root reports IsChecked, the column filter is cleared rather than sent
				// as a value list.
				if (this.rootNode.IsChecked)
				{
					this.ClearFilter();
					return;
				}
				// Builds the value-list filter: criteria1 becomes a string array of checked text
				// values, criteria2 a list of checked date groups, and each stays null when its
				// list is empty. With Red, >5 and (Blanks) checked, criteria1 is {"Red", "=>5",
				// "="}.
				object criteria1 = null;
				object criteria2 = null;
				List<string> values = this.CollectSelectedValues();
				if (this.ShowBlanks() && this.blanksNode.IsChecked)
				{
					// A lone "=" stands for blank cells, matching ReadFilter, which treats an
					// Equal2 criterion with empty text as blanks selected.
					values.Add("=");
				}
				if (values.Count > 0)
				{
					criteria1 = values.ToArray();
				}
				List<SpreadsheetGear.AutoFilterDateTimeGroupItem> groups = this.CollectSelectedDateGroups();
				if (groups.Count > 0)
				{
					criteria2 = groups;
				}
				// Both lists go out together under the Values operator, so one command carries
				// text values and date groups.
				this.ApplyFilter(criteria1, criteria2, SpreadsheetGear.AutoFilterOperator.Values);
				return;
			}
			throw new Exception("Not Implemented Button: " + named.Name);
		}
		if (command is CheckableItem)
		{
			CheckableItem item = command as CheckableItem;
			switch (item.Name)
			{
				case "sortAscendingMenuItem":
					this.Sort(SpreadsheetGear.SortOrder.Ascending);
					return;
				case "sortDescendingMenuItem":
					this.Sort(SpreadsheetGear.SortOrder.Descending);
					return;
				case "sortCustomMenuItem":
					this.ShowSortExplorer();
					return;
				case "clearFilterMenuItem":
					this.ClearFilter();
					return;
				// The only preset that opens the dialog with ignoreChanges true; every other
				// dialog preset goes through the overloads that pass false.
				case "filterCustomMenuItem":
					this.ShowCustomDialog(FilterCondition.Equal2, FilterCondition.None2, true);
					return;
				case "filterEqualMenuItem":
					this.ShowCustomDialog(FilterCondition.Equal2);
					return;
				case "filterNotEqualMenuItem":
					this.ShowCustomDialog(FilterCondition.NotEqual2);
					return;
				case "filterGreaterThanMenuItem":
					this.ShowCustomDialog(FilterCondition.GreaterThan);
					return;
				case "filterGreaterThanOrEqualMenuItem":
					this.ShowCustomDialog(FilterCondition.GreaterThanOrEqual);
					return;
				case "filterLessThanMenuItem":
					this.ShowCustomDialog(FilterCondition.LessThan);
					return;
				case "filterLessThanOrEqualMenuItem":
					this.ShowCustomDialog(FilterCondition.LessThanOrEqual);
					return;
				case "filterBetweenMenuItem":
					// Between opens the dialog with the same >= and <= pair that UpdateMenuItems
					// recognizes as Between under the And operator.
					this.ShowCustomDialog(FilterCondition.GreaterThanOrEqual, FilterCondition.LessThanOrEqual);
					return;
				case "filterBeginsWithMenuItem":
					this.ShowCustomDialog(FilterCondition.BeginsWith);
					return;
				case "filterEndsWithMenuItem":
					this.ShowCustomDialog(FilterCondition.EndsWith);
					return;
				case "filterContainsMenuItem":
					this.ShowCustomDialog(FilterCondition.Contains);
					return;
				case "filterNotContainsMenuItem":
					this.ShowCustomDialog(FilterCondition.NotContains);
					return;
				case "filterAboveAverageMenuItem":
					// FilterByDynamic and the other quick filters below toggle: choosing an item
					// that is already checked clears the column filter instead of applying it
					// again.
					this.FilterByDynamic(item, SpreadsheetGear.DynamicFilterCriteria.AboveAverage);
					return;
				case "filterBelowAverageMenuItem":
					this.FilterByDynamic(item, SpreadsheetGear.DynamicFilterCriteria.BelowAverage);
					return;
				case "filterPeriodJanMenuItem":
					this.FilterByDynamic(item, SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodJanuary);
					return;
				case "filterPeriodFebMenuItem":
					this.FilterByDynamic(item, SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodFebruary);
					return;
				case "filterPeriodMarMenuItem":
					this.FilterByDynamic(item, SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodMarch);
					return;
				case "filterPeriodAprMenuItem":
					this.FilterByDynamic(item, SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodApril);
					return;
				case "filterPeriodMayMenuItem":
					this.FilterByDynamic(item, SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodMay);
					return;
				case "filterPeriodJunMenuItem":
					this.FilterByDynamic(item, SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodJune);
					return;
				case "filterPeriodJulMenuItem":
					this.FilterByDynamic(item, SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodJuly);
					return;
				case "filterPeriodAugMenuItem":
					this.FilterByDynamic(item, SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodAugust);
					return;
				case "filterPeriodSepMenuItem":
					this.FilterByDynamic(item, SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodSeptember);
					return;
				case "filterPeriodOctMenuItem":
					this.FilterByDynamic(item, SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodOctober);
					return;
				case "filterPeriodNovMenuItem":
					this.FilterByDynamic(item, SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodNovember);
					return;
				case "filterPeriodDecMenuItem":
					this.FilterByDynamic(item, SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodDecember);
					return;
				case "filterPeriodQ1MenuItem":
					this.FilterByDynamic(item, SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodQuarter1);
					return;
				case "filterPeriodQ2MenuItem":
					this.FilterByDynamic(item, SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodQuarter2);
					return;
				case "filterPeriodQ3MenuItem":
					this.FilterByDynamic(item, SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodQuarter3);
					return;
				case "filterPeriodQ4MenuItem":
					this.FilterByDynamic(item, SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodQuarter4);
					return;
				case "filterTomorrowMenuItem":
					this.FilterByDynamic(item, SpreadsheetGear.DynamicFilterCriteria.Tomorrow);
					return;
				case "filterTodayMenuItem":
					this.FilterByDynamic(item, SpreadsheetGear.DynamicFilterCriteria.Today);
					return;
				case "filterYesterdayMenuItem":
					this.FilterByDynamic(item, SpreadsheetGear.DynamicFilterCriteria.Yesterday);
					return;
				case "filterNextWeekMenuItem":
					this.FilterByDynamic(item, SpreadsheetGear.DynamicFilterCriteria.NextWeek);
					return;
				case "filterThisWeekMenuItem":
					this.FilterByDynamic(item, SpreadsheetGear.DynamicFilterCriteria.ThisWeek);
					return;
				case "filterLastWeekMenuItem":
					this.FilterByDynamic(item, SpreadsheetGear.DynamicFilterCriteria.LastWeek);
					return;
				case "filterNextMonthMenuItem":
					this.FilterByDynamic(item, SpreadsheetGear.DynamicFilterCriteria.NextMonth);
					return;
				case "filterThisMonthMenuItem":
					this.FilterByDynamic(item, SpreadsheetGear.DynamicFilterCriteria.ThisMonth);
					return;
				case "filterLastMonthMenuItem":
					this.FilterByDynamic(item, SpreadsheetGear.DynamicFilterCriteria.LastMonth);
					return;
				case "filterNextQuarterMenuItem":
					this.FilterByDynamic(item, SpreadsheetGear.DynamicFilterCriteria.NextQuarter);
					return;
				case "filterThisQuarterMenuItem":
					this.FilterByDynamic(item, SpreadsheetGear.DynamicFilterCriteria.ThisQuarter);
					return;
				case "filterLastQuarterMenuItem":
					this.FilterByDynamic(item, SpreadsheetGear.DynamicFilterCriteria.LastQuarter);
					return;
				case "filterNextYearMenuItem":
					this.FilterByDynamic(item, SpreadsheetGear.DynamicFilterCriteria.NextYear);
					return;
				case "filterThisYearMenuItem":
					this.FilterByDynamic(item, SpreadsheetGear.DynamicFilterCriteria.ThisYear);
					return;
				case "filterLastYearMenuItem":
					this.FilterByDynamic(item, SpreadsheetGear.DynamicFilterCriteria.LastYear);
					return;
				case "filterYearToDateMenuItem":
					this.FilterByDynamic(item, SpreadsheetGear.DynamicFilterCriteria.YearToDate);
					return;
				case "filterDateMenuItem":
					this.ShowDateDialog();
					return;
				case "filterTop10MenuItem":
					{
						// The dialog keeps the current operator when it is already one of the four
						// top/bottom operators and otherwise starts at Top10Items; the count
						// passed is always 10. A column filtered by Bottom10Percent opens the
						// dialog in Bottom10Percent.
						SpreadsheetGear.AutoFilterOperator op = this.Operator();
						switch (op)
						{
							case SpreadsheetGear.AutoFilterOperator.Bottom10Items:
							case SpreadsheetGear.AutoFilterOperator.Bottom10Percent:
							case SpreadsheetGear.AutoFilterOperator.Top10Items:
							case SpreadsheetGear.AutoFilterOperator.Top10Percent:
								break;
							default:
								op = SpreadsheetGear.AutoFilterOperator.Top10Items;
								break;
						}
						this.ShowTop10Dialog(op, 10);
						return;
					}
				case "filterTopItems1MenuItem":
					this.FilterByTopItems(item, 1);
					return;
				case "filterTopItems5MenuItem":
					this.FilterByTopItems(item, 5);
					return;
				case "filterTopItems10MenuItem":
					this.FilterByTopItems(item, 10);
					return;
				case "filterTopItems100MenuItem":
					this.FilterByTopItems(item, 100);
					return;
				case "filterTopItemsCustomMenuItem":
					this.ShowTop10Dialog(SpreadsheetGear.AutoFilterOperator.Top10Items, 10);
					return;
				case "filterTopPercent1MenuItem":
					this.FilterByTopPercent(item, 1);
					return;
				case "filterTopPercent5MenuItem":
					this.FilterByTopPercent(item, 5);
					return;
				case "filterTopPercent10MenuItem":
					this.FilterByTopPercent(item, 10);
					return;
				case "filterTopPercent50MenuItem":
					this.FilterByTopPercent(item, 50);
					return;
				case "filterTopPercentCustomMenuItem":
					this.ShowTop10Dialog(SpreadsheetGear.AutoFilterOperator.Top10Percent, 10);
					return;
				case "filterBottomItems1MenuItem":
					this.FilterByBottomItems(item, 1);
					return;
				case "filterBottomItems5MenuItem":
					this.FilterByBottomItems(item, 5);
					return;
				case "filterBottomItems10MenuItem":
					this.FilterByBottomItems(item, 10);
					return;
				case "filterBottomItems100MenuItem":
					this.FilterByBottomItems(item, 100);
					return;
				case "filterBottomItemsCustomMenuItem":
					this.ShowTop10Dialog(SpreadsheetGear.AutoFilterOperator.Bottom10Items, 10);
					return;
				case "filterBottomPercent1MenuItem":
					this.FilterByBottomPercent(item, 1);
					return;
				case "filterBottomPercent5MenuItem":
					this.FilterByBottomPercent(item, 5);
					return;
				case "filterBottomPercent10MenuItem":
					this.FilterByBottomPercent(item, 10);
					return;
				case "filterBottomPercent50MenuItem":
					this.FilterByBottomPercent(item, 50);
					return;
				case "filterBottomPercentCustomMenuItem":
					this.ShowTop10Dialog(SpreadsheetGear.AutoFilterOperator.Bottom10Percent, 10);
					return;
				case "filterCellColorMenuItem":
					// Every swatch shares this name, so the color comes from the ColorEntry that
					// AddColorMenuItems stored in the item's Tag.
					this.FilterByColor(item, (ColorEntry)item.Tag, SpreadsheetGear.AutoFilterOperator.CellColor);
					return;
				case "filterCellColorDefaultMenuItem":
					this.FilterByDefaultColor(item, SpreadsheetGear.AutoFilterOperator.NoFill);
					return;
				case "filterFontColorMenuItem":
					this.FilterByColor(item, (ColorEntry)item.Tag, SpreadsheetGear.AutoFilterOperator.FontColor);
					return;
				case "filterFontColorDefaultMenuItem":
					this.FilterByDefaultColor(item, SpreadsheetGear.AutoFilterOperator.AutomaticFontColor);
					return;
				default:
					throw new Exception("Not Implemented Menu: " + item.Name);
			}
		}
		if (command is INodeCollection)
		{
			INodeCollection picker = command as INodeCollection;
			switch (picker.Name)
			{
				case "fillPickerCellColor":
					// A picker choice uses the picker's Parent entry and applies it directly,
					// without the toggle that clears a filter when the item is already checked.
					this.FilterByColor(picker.Parent, SpreadsheetGear.AutoFilterOperator.CellColor);
					return;
				case "fillPickerFontColor":
					this.FilterByColor(picker.Parent, SpreadsheetGear.AutoFilterOperator.FontColor);
					return;
				default:
					throw new Exception("Not Implemented FillPicker: " + picker.Name);
			}
		}
		throw new Exception("AutoFilter: Command Not Implemented!");
	}

	/// <summary>
	/// Creates the fixed top level once per Attach: three sort items, a separator, the Filters and
	/// Filter by Color expandable headers, and Clear Filter. The two headers start empty;
	/// UpdateMenuItems fills their sub items on each Refresh.
	/// </summary>
	private void CreateMenuItems()
	{
		this.sortAscendingMenuItem = this.CreateMenuItem("sortAscendingMenuItem", "&Sort Ascending");
		this.sortDescendingMenuItem = this.CreateMenuItem("sortDescendingMenuItem", "S&ort Descending");
		this.sortCustomMenuItem = this.CreateMenuItem("sortCustomMenuItem", "Custo&m Sort...");
		this.filtersMenuItem = this.CreateMenuItem(MenuItemKind.Header, MenuItemMode.Expandable, "filterMenuItem", "&Filters");
		this.filterByColorMenuItem = this.CreateMenuItem(MenuItemKind.Header, MenuItemMode.Expandable, "filterByColorMenuItem", "F&ilter by Color");
		this.clearFilterMenuItem = this.CreateMenuItem("clearFilterMenuItem", "&Clear Filter");

		IFilterMenuHost menuHost = this.Host();
		menuHost.AddItems(new CheckableItem[]
		{
			this.sortAscendingMenuItem, this.sortDescendingMenuItem, this.sortCustomMenuItem,
			this.CreateSeparator(), this.filtersMenuItem, this.filterByColorMenuItem,
			this.clearFilterMenuItem
		});
	}

	/// <summary>
	/// Rebuilds the Filters and Filter by Color submenus from the snapshot read by ReadFilter and
	/// CollectColumnValues, creating fresh items each time, then sets sort labels and enabled
	/// states.
	/// </summary>
	private void UpdateMenuItems()
	{
		bool hasCriteria1 = this.Criteria1Text() != null;
		bool hasCriteria2 = this.Criteria2Text() != null;
		bool hasCriteria = hasCriteria1 || hasCriteria2;

		// filtersMenuItem is created by CreateMenuItems, so before Attach there is nothing to
		// update.
		if (this.filtersMenuItem == null)
		{
			// Not initialized yet.
			return;
		}
		// singleCriteria means only the first criterion parsed; bothCriteria means both did. A
		// filter of "=abc" alone is single, while ">=1" with "<=9" is both.
		bool singleCriteria = hasCriteria1 && !hasCriteria2;
		bool bothCriteria = hasCriteria1 && hasCriteria2;

		CheckableItem equalItem = this.CreateMenuItem("filterEqualMenuItem", "&Equals...");
		CheckableItem notEqualItem = this.CreateMenuItem("filterNotEqualMenuItem", "Does &Not Equal...");
		CheckableItem customItem = this.CreateMenuItem("filterCustomMenuItem", "Custom &Filter...");
		CheckableItem[] items;
		string text;
		FilterValueItem.Kind kind = this.ValueKind();
		// Date2 and Number2 get their own item sets; every other kind, including mixed columns,
		// gets the text items.
		switch (kind)
		{
			case FilterValueItem.Kind.Date2:
				{
					text = "Date";
					CheckableItem greaterThanItem = this.CreateMenuItem("filterGreaterThanMenuItem", "&Greater Than...");
					CheckableItem lessThanItem = this.CreateMenuItem("filterLessThanMenuItem", "Less Th&an...");
					CheckableItem betweenItem = this.CreateMenuItem("filterBetweenMenuItem", "Bet&ween...");
					CheckableItem periodItem = this.CreateMenuItem(MenuItemKind.Header, MenuItemMode.Expandable, "filterPeriodMenuItem", "Dates in &Period");
					CheckableItem januaryItem = this.CreateMenuItem("filterPeriodJanMenuItem", "&January");
					CheckableItem februaryItem = this.CreateMenuItem("filterPeriodFebMenuItem", "&February");
					CheckableItem marchItem = this.CreateMenuItem("filterPeriodMarMenuItem", "&March");
					CheckableItem aprilItem = this.CreateMenuItem("filterPeriodAprMenuItem", "&April");
					CheckableItem mayItem = this.CreateMenuItem("filterPeriodMayMenuItem", "Ma&y");
					CheckableItem juneItem = this.CreateMenuItem("filterPeriodJunMenuItem", "J&une");
					CheckableItem julyItem = this.CreateMenuItem("filterPeriodJulMenuItem", "Ju&ly");
					CheckableItem augustItem = this.CreateMenuItem("filterPeriodAugMenuItem", "Augus&t");
					CheckableItem septemberItem = this.CreateMenuItem("filterPeriodSepMenuItem", "&September");
					CheckableItem octoberItem = this.CreateMenuItem("filterPeriodOctMenuItem", "&October");
					CheckableItem novemberItem = this.CreateMenuItem("filterPeriodNovMenuItem", "&November");
					CheckableItem decemberItem = this.CreateMenuItem("filterPeriodDecMenuItem", "&December");
					CheckableItem quarter1Item = this.CreateMenuItem("filterPeriodQ1MenuItem", "Quarter &1");
					CheckableItem quarter2Item = this.CreateMenuItem("filterPeriodQ2MenuItem", "Quarter &2");
					CheckableItem quarter3Item = this.CreateMenuItem("filterPeriodQ3MenuItem", "Quarter &3");
					CheckableItem quarter4Item = this.CreateMenuItem("filterPeriodQ4MenuItem", "Quarter &4");
					CheckableItem tomorrowItem = this.CreateMenuItem("filterTomorrowMenuItem", "&Tomorrow");
					CheckableItem todayItem = this.CreateMenuItem("filterTodayMenuItem", "T&oday");
					CheckableItem yesterdayItem = this.CreateMenuItem("filterYesterdayMenuItem", "Yester&day");
					CheckableItem nextWeekItem = this.CreateMenuItem("filterNextWeekMenuItem", "Next Wee&k");
					CheckableItem thisWeekItem = this.CreateMenuItem("filterThisWeekMenuItem", "T&his Week");
					CheckableItem lastWeekItem = this.CreateMenuItem("filterLastWeekMenuItem", "&Last Week");
					CheckableItem nextMonthItem = this.CreateMenuItem("filterNextMonthMenuItem", "Next &Month");
					CheckableItem thisMonthItem = this.CreateMenuItem("filterThisMonthMenuItem", "Thi&s Month");
					CheckableItem lastMonthItem = this.CreateMenuItem("filterLastMonthMenuItem", "Last Mo&nth");
					CheckableItem nextQuarterItem = this.CreateMenuItem("filterNextQuarterMenuItem", "Next &Quarter");
					CheckableItem thisQuarterItem = this.CreateMenuItem("filterThisQuarterMenuItem", "This Q&uarter");
					CheckableItem lastQuarterItem = this.CreateMenuItem("filterLastQuarterMenuItem", "Last Qua&rter");
					CheckableItem nextYearItem = this.CreateMenuItem("filterNextYearMenuItem", "Ne&xt Year");
					CheckableItem thisYearItem = this.CreateMenuItem("filterThisYearMenuItem", "Th&is Year");
					CheckableItem lastYearItem = this.CreateMenuItem("filterLastYearMenuItem", "Last &Year");
					CheckableItem yearToDateItem = this.CreateMenuItem("filterYearToDateMenuItem", "Year to D&ate");

					// Date checks: Between under And with >= then <=; Equal, Greater Than or Less
					// Than under Custom with one criterion; the matching period or relative item
					// under Dynamic. Conditions this menu has no item for fall through to the
					// Custom Filter check below.
					switch (this.Operator())
					{
						case SpreadsheetGear.AutoFilterOperator.And:
							if (bothCriteria
							&& this.FirstCondition() == FilterCondition.GreaterThanOrEqual
							&& this.SecondCondition() == FilterCondition.LessThanOrEqual)
							{
								betweenItem.IsChecked = true;
							}
							break;
						case SpreadsheetGear.AutoFilterOperator.Custom:
							if (singleCriteria)
							{
								switch (this.FirstCondition())
								{
									case FilterCondition.Equal2:
										equalItem.IsChecked = true;
										break;
									case FilterCondition.GreaterThan:
										greaterThanItem.IsChecked = true;
										break;
									case FilterCondition.LessThan:
										lessThanItem.IsChecked = true;
										break;
								}
							}
							break;
						case SpreadsheetGear.AutoFilterOperator.Dynamic:
							switch (this.DynamicCriteria())
							{
								case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodJanuary: januaryItem.IsChecked = true; break;
								case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodFebruary: februaryItem.IsChecked = true; break;
								case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodMarch: marchItem.IsChecked = true; break;
								case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodApril: aprilItem.IsChecked = true; break;
								case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodMay: mayItem.IsChecked = true; break;
								case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodJune: juneItem.IsChecked = true; break;
								case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodJuly: julyItem.IsChecked = true; break;
								case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodAugust: augustItem.IsChecked = true; break;
								case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodSeptember: septemberItem.IsChecked = true; break;
								case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodOctober: octoberItem.IsChecked = true; break;
								case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodNovember: novemberItem.IsChecked = true; break;
								case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodDecember: decemberItem.IsChecked = true; break;
								case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodQuarter1: quarter1Item.IsChecked = true; break;
								case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodQuarter2: quarter2Item.IsChecked = true; break;
								case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodQuarter3: quarter3Item.IsChecked = true; break;
								case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodQuarter4: quarter4Item.IsChecked = true; break;
								case SpreadsheetGear.DynamicFilterCriteria.Tomorrow: tomorrowItem.IsChecked = true; break;
								case SpreadsheetGear.DynamicFilterCriteria.Today: todayItem.IsChecked = true; break;
								case SpreadsheetGear.DynamicFilterCriteria.Yesterday: yesterdayItem.IsChecked = true; break;
								case SpreadsheetGear.DynamicFilterCriteria.LastWeek: lastWeekItem.IsChecked = true; break;
								case SpreadsheetGear.DynamicFilterCriteria.LastMonth: lastMonthItem.IsChecked = true; break;
								case SpreadsheetGear.DynamicFilterCriteria.LastQuarter: lastQuarterItem.IsChecked = true; break;
								case SpreadsheetGear.DynamicFilterCriteria.LastYear: lastYearItem.IsChecked = true; break;
								case SpreadsheetGear.DynamicFilterCriteria.NextWeek: nextWeekItem.IsChecked = true; break;
								case SpreadsheetGear.DynamicFilterCriteria.NextMonth: nextMonthItem.IsChecked = true; break;
								case SpreadsheetGear.DynamicFilterCriteria.NextQuarter: nextQuarterItem.IsChecked = true; break;
								case SpreadsheetGear.DynamicFilterCriteria.NextYear: nextYearItem.IsChecked = true; break;
								case SpreadsheetGear.DynamicFilterCriteria.ThisWeek: thisWeekItem.IsChecked = true; break;
								case SpreadsheetGear.DynamicFilterCriteria.ThisMonth: thisMonthItem.IsChecked = true; break;
								case SpreadsheetGear.DynamicFilterCriteria.ThisQuarter: thisQuarterItem.IsChecked = true; break;
								case SpreadsheetGear.DynamicFilterCriteria.ThisYear: thisYearItem.IsChecked = true; break;
								case SpreadsheetGear.DynamicFilterCriteria.YearToDate: yearToDateItem.IsChecked = true; break;
							}
							break;
					}

					// Months and quarters are grouped under Dates in Period, with a separator
					// between the twelve months and the four quarters.
					CheckableItem[] periodItems = new CheckableItem[]
					{
						januaryItem, februaryItem, marchItem, aprilItem, mayItem, juneItem, julyItem, augustItem, septemberItem, octoberItem, novemberItem, decemberItem,
						this.CreateSeparator(),
						quarter1Item, quarter2Item, quarter3Item, quarter4Item
					};
					this.SetSubItems(periodItem, periodItems);
					items = new CheckableItem[]
					{
						equalItem, this.CreateSeparator(),
						greaterThanItem, lessThanItem, betweenItem, this.CreateSeparator(),
						periodItem, this.CreateSeparator(),
						tomorrowItem, todayItem, yesterdayItem, this.CreateSeparator(),
						nextWeekItem, thisWeekItem, lastWeekItem, this.CreateSeparator(),
						nextMonthItem, thisMonthItem, lastMonthItem, this.CreateSeparator(),
						nextQuarterItem, thisQuarterItem, lastQuarterItem, this.CreateSeparator(),
						nextYearItem, thisYearItem, lastYearItem, yearToDateItem, this.CreateSeparator(),
						customItem
					};
				}
				break;
			case FilterValueItem.Kind.Number2:
				{
					text = "Number";

					CheckableItem greaterThanItem = this.CreateMenuItem("filterGreaterThanMenuItem", "&Greater Than...");
					CheckableItem greaterThanOrEqualItem = this.CreateMenuItem("filterGreaterThanOrEqualMenuItem", "Greater Than &Or Equal...");
					CheckableItem lessThanItem = this.CreateMenuItem("filterLessThanMenuItem", "&Less Than...");
					CheckableItem lessThanOrEqualItem = this.CreateMenuItem("filterLessThanOrEqualMenuItem", "Less Than Or E&qual...");
					CheckableItem betweenItem = this.CreateMenuItem("filterBetweenMenuItem", "Bet&ween...");

					CheckableItem topItemsItem = this.CreateMenuItem(MenuItemKind.Header, MenuItemMode.Expandable, "filterTopItemsMenuItem", "&Top Items");
					CheckableItem topItems1Item = this.CreateMenuItem("filterTopItems1MenuItem", "&1");
					CheckableItem topItems5Item = this.CreateMenuItem("filterTopItems5MenuItem", "&5");
					CheckableItem topItems10Item = this.CreateMenuItem("filterTopItems10MenuItem", "&10");
					CheckableItem topItems100Item = this.CreateMenuItem("filterTopItems100MenuItem", "&100");
					CheckableItem topItemsCustomItem = this.CreateMenuItem("filterTopItemsCustomMenuItem", "&Custom...");

					CheckableItem topPercentItem = this.CreateMenuItem(MenuItemKind.Header, MenuItemMode.Expandable, "filterTopPercentMenuItem", "Top &Percent");
					CheckableItem topPercent1Item = this.CreateMenuItem("filterTopPercent1MenuItem", "&1");
					CheckableItem topPercent5Item = this.CreateMenuItem("filterTopPercent5MenuItem", "&5");
					CheckableItem topPercent10Item = this.CreateMenuItem("filterTopPercent10MenuItem", "&10");
					CheckableItem topPercent50Item = this.CreateMenuItem("filterTopPercent50MenuItem", "&50");
					CheckableItem topPercentCustomItem = this.CreateMenuItem("filterTopPercentCustomMenuItem", "&Custom...");

					CheckableItem aboveAverageItem = this.CreateMenuItem("filterAboveAverageMenuItem", "&Above Average");

					// Bottom N
					CheckableItem bottomItemsItem = this.CreateMenuItem(MenuItemKind.Header, MenuItemMode.Expandable, "filterBottomItemsMenuItem", "Bottom &Items");
					CheckableItem bottomItems1Item = this.CreateMenuItem("filterBottomItems1MenuItem", "&1");
					CheckableItem bottomItems5Item = this.CreateMenuItem("filterBottomItems5MenuItem", "&5");
					CheckableItem bottomItems10Item = this.CreateMenuItem("filterBottomItems10MenuItem", "&10");
					CheckableItem bottomItems100Item = this.CreateMenuItem("filterBottomItems100MenuItem", "&100");
					CheckableItem bottomItemsCustomItem = this.CreateMenuItem("filterBottomItemsCustomMenuItem", "&Custom...");

					CheckableItem bottomPercentItem = this.CreateMenuItem(MenuItemKind.Header, MenuItemMode.Expandable, "filterBottomPercentMenuItem", "Botto&m Percent");
					CheckableItem bottomPercent1Item = this.CreateMenuItem("filterBottomPercent1MenuItem", "&1");
					CheckableItem bottomPercent5Item = this.CreateMenuItem("filterBottomPercent5MenuItem", "&5");
					CheckableItem bottomPercent10Item = this.CreateMenuItem("filterBottomPercent10MenuItem", "&10");
					CheckableItem bottomPercent50Item = this.CreateMenuItem("filterBottomPercent50MenuItem", "&50");
					CheckableItem bottomPercentCustomItem = this.CreateMenuItem("filterBottomPercentCustomMenuItem", "&Custom...");

					CheckableItem belowAverageItem = this.CreateMenuItem("filterBelowAverageMenuItem", "Bel&ow Average");

					// Number checks: top and bottom items compare topItemCount with the presets,
					// so a Top10Items filter of 7 checks the Custom item of Top Items. Percent
					// presets use 50 where item presets use 100.
					switch (this.Operator())
					{
						case SpreadsheetGear.AutoFilterOperator.And:
							if (bothCriteria
							&& this.FirstCondition() == FilterCondition.GreaterThanOrEqual
							&& this.SecondCondition() == FilterCondition.LessThanOrEqual)
							{
								betweenItem.IsChecked = true;
							}
							break;
						case SpreadsheetGear.AutoFilterOperator.Custom:
							if (singleCriteria)
							{
								switch (this.FirstCondition())
								{
									case FilterCondition.Equal2:
										equalItem.IsChecked = true;
										break;
									case FilterCondition.NotEqual2:
										notEqualItem.IsChecked = true;
										break;
									case FilterCondition.GreaterThan:
										greaterThanItem.IsChecked = true;
										break;
									case FilterCondition.GreaterThanOrEqual:
										greaterThanOrEqualItem.IsChecked = true;
										break;
									case FilterCondition.LessThan:
										lessThanItem.IsChecked = true;
										break;
									case FilterCondition.LessThanOrEqual:
										lessThanOrEqualItem.IsChecked = true;
										break;
								}
							}
							break;

						case SpreadsheetGear.AutoFilterOperator.Dynamic:
							switch (this.DynamicCriteria())
							{
								case SpreadsheetGear.DynamicFilterCriteria.AboveAverage: aboveAverageItem.IsChecked = true; break;
								case SpreadsheetGear.DynamicFilterCriteria.BelowAverage: belowAverageItem.IsChecked = true; break;
							}
							break;

						case SpreadsheetGear.AutoFilterOperator.Top10Items:
							switch (this.TopItemCountValue())
							{
								case 1: topItems1Item.IsChecked = true; break;
								case 5: topItems5Item.IsChecked = true; break;
								case 10: topItems10Item.IsChecked = true; break;
								case 100: topItems100Item.IsChecked = true; break;
								default: topItemsCustomItem.IsChecked = true; break;
							}
							break;

						case SpreadsheetGear.AutoFilterOperator.Top10Percent:
							switch (this.TopItemCountValue())
							{
								case 1: topPercent1Item.IsChecked = true; break;
								case 5: topPercent5Item.IsChecked = true; break;
								case 10: topPercent10Item.IsChecked = true; break;
								case 50: topPercent50Item.IsChecked = true; break;
								default: topPercentCustomItem.IsChecked = true; break;
							}
							break;

						case SpreadsheetGear.AutoFilterOperator.Bottom10Items:
							switch (this.TopItemCountValue())
							{
								case 1: bottomItems1Item.IsChecked = true; break;
								case 5: bottomItems5Item.IsChecked = true; break;
								case 10: bottomItems10Item.IsChecked = true; break;
								case 100: bottomItems100Item.IsChecked = true; break;
								default: bottomItemsCustomItem.IsChecked = true; break;
							}
							break;

						case SpreadsheetGear.AutoFilterOperator.Bottom10Percent:
							switch (this.TopItemCountValue())
							{
								case 1: bottomPercent1Item.IsChecked = true; break;
								case 5: bottomPercent5Item.IsChecked = true; break;
								case 10: bottomPercent10Item.IsChecked = true; break;
								case 50: bottomPercent50Item.IsChecked = true; break;
								default: bottomPercentCustomItem.IsChecked = true; break;
							}
							break;
					}

					CheckableItem[] topItems = new CheckableItem[]
					{
						topItems1Item, topItems5Item, topItems10Item, topItems100Item,
						this.CreateSeparator(),
						topItemsCustomItem
					};

					CheckableItem[] topPercentItems = new CheckableItem[]
					{
						topPercent1Item, topPercent5Item, topPercent10Item, topPercent50Item,
						this.CreateSeparator(),
						topPercentCustomItem
					};

					CheckableItem[] bottomItems = new CheckableItem[]
					{
						bottomItems1Item, bottomItems5Item, bottomItems10Item, bottomItems100Item,
						this.CreateSeparator(),
						bottomItemsCustomItem,
					};

					CheckableItem[] bottomPercentItems = new CheckableItem[]
					{
						bottomPercent1Item, bottomPercent5Item, bottomPercent10Item, bottomPercent50Item,
						this.CreateSeparator(),
						bottomPercentCustomItem
					};

					this.SetSubItems(topItemsItem, topItems);
					this.SetSubItems(topPercentItem, topPercentItems);
					this.SetSubItems(bottomItemsItem, bottomItems);
					this.SetSubItems(bottomPercentItem, bottomPercentItems);

					items = new CheckableItem[]
					{
						equalItem, notEqualItem, this.CreateSeparator(),
						greaterThanItem, greaterThanOrEqualItem, lessThanItem, lessThanOrEqualItem, betweenItem, this.CreateSeparator(),
						topItemsItem, topPercentItem, aboveAverageItem, this.CreateSeparator(),
						bottomItemsItem, bottomPercentItem, belowAverageItem, this.CreateSeparator(),
						customItem
					};
					break;
				}
			default:
				{
					text = "Text";

					CheckableItem beginsWithItem = this.CreateMenuItem("filterBeginsWithMenuItem", "Begins W&ith...");
					CheckableItem endsWithItem = this.CreateMenuItem("filterEndsWithMenuItem", "Ends Wi&th...");
					CheckableItem containsItem = this.CreateMenuItem("filterContainsMenuItem", "Cont&ains...");
					CheckableItem notContainsItem = this.CreateMenuItem("filterNotContainsMenuItem", "&Does Not Contain...");

					switch (this.Operator())
					{
						// Text presets are checked only under Custom with a single criterion.
						case SpreadsheetGear.AutoFilterOperator.Custom:
							if (singleCriteria)
							{
								switch (this.FirstCondition())
								{
									case FilterCondition.Equal2: equalItem.IsChecked = true; break;
									case FilterCondition.NotEqual2: notEqualItem.IsChecked = true; break;
									case FilterCondition.BeginsWith: beginsWithItem.IsChecked = true; break;
									case FilterCondition.EndsWith: endsWithItem.IsChecked = true; break;
									case FilterCondition.Contains: containsItem.IsChecked = true; break;
									case FilterCondition.NotContains: notContainsItem.IsChecked = true; break;
								}
							}
							break;
					}

					items = new CheckableItem[]
					{
						equalItem, notEqualItem, this.CreateSeparator(),
						beginsWithItem, endsWithItem, containsItem, notContainsItem, this.CreateSeparator(),
						customItem
					};
					break;
				}
		}

		// Prefix menu text with type descriptor.
		text = text + " &Filters - " + this.ColumnHeaderText();
		this.filtersMenuItem.Text = text;

		#region Checks and Hiding Items

		// This is evaluated after the per-kind switch has set its checks. With any criteria
		// present and no item checked, Custom Filter is checked.
		if (hasCriteria && !WorkbookHelpers.AnyChecked(items))
		{
			customItem.IsChecked = true;
		}

		// The check below has already run, so the submenu receives items whose IsChecked values
		// are final.
		this.SetSubItems(this.filtersMenuItem, items);
		#endregion Checks and Hiding Items


		// Color Menu Items
		List<CheckableItem> colorItems = new List<CheckableItem>(16);
		// Cell colors are added before font colors, each block with its own label. When neither
		// collector adds anything, Filter by Color is disabled and its submenu is not set.
		this.AddColorMenuItems(colorItems, SpreadsheetGear.AutoFilterOperator.CellColor);
		this.AddColorMenuItems(colorItems, SpreadsheetGear.AutoFilterOperator.FontColor);
		bool hasColors = colorItems.Count > 0;

		this.filterByColorMenuItem.IsEnabled = hasColors;
		if (hasColors)
		{
			CheckableItem[] colorItemArray = colorItems.ToArray();
			this.SetSubItems(this.filterByColorMenuItem, colorItemArray);
		}

		// CanSort is true when the column has at least one row below the header, so an empty
		// filter range disables all three sort items.
		this.sortCustomMenuItem.IsEnabled = this.CanSort();
		this.clearFilterMenuItem.IsEnabled = this.IsFilterEnabled();

		kind = this.ValueKind();
		string ascendingText, descendingText;
		// Date and number columns get numeric sort wording; everything else gets alphabetical
		// wording.
		switch (kind)
		{
			case FilterValueItem.Kind.Date2:
			case FilterValueItem.Kind.Number2:
				ascendingText = "Least to Greatest";
				descendingText = "Greatest to Least";
				break;
			default:
				ascendingText = "A to Z";
				descendingText = "Z to A";
				break;
		}

		this.sortAscendingMenuItem.IsEnabled = this.CanSort();
		this.sortDescendingMenuItem.IsEnabled = this.CanSort();

		this.sortAscendingMenuItem.Text = "&Sort " + ascendingText;
		this.sortDescendingMenuItem.Text = "S&ort " + descendingText;
	}

	/// <summary>
	/// Appends one color block: a label, up to maxItems swatches, More Colors when the host
	/// supplies a picker, and the no-color or automatic item when palette.ᜂ() is true. Nothing is
	/// added when palette.ᜄ() is false.
	/// </summary>
	private void AddColorMenuItems(List<CheckableItem> items, SpreadsheetGear.AutoFilterOperator colorOperator)
	{
		// isCurrent is true only while this exact color operator is active; NoFill and
		// AutomaticFontColor are separate operators, so they set isDefault instead.
		bool isCurrent = this.Operator() == colorOperator;
		string labelText, itemName, defaultItemName;
		string defaultText, pickerName;
		bool isDefault;
		ColorEntry.ColorCollector palette;
		SpreadsheetGear.Color color;
		if (colorOperator == SpreadsheetGear.AutoFilterOperator.FontColor)
		{
			palette = this.FontColors();
			color = this.FontColorValue();
			labelText = "Font Colors";
			itemName = "filterFontColorMenuItem";
			defaultItemName = "filterFontColorDefaultMenuItem";
			defaultText = "&Automatic";
			pickerName = "fillPickerFontColor";
			isDefault = this.Operator() == SpreadsheetGear.AutoFilterOperator.AutomaticFontColor;
		}
		else
		{
			palette = this.CellColors();
			color = this.CellColor();
			labelText = "Cell Colors";
			itemName = "filterCellColorMenuItem";
			defaultItemName = "filterCellColorDefaultMenuItem";
			defaultText = "&No Color";
			pickerName = "fillPickerCellColor";
			isDefault = this.Operator() == SpreadsheetGear.AutoFilterOperator.NoFill;
		}

		if (!palette.ᜄ())
		{
			return;
		}

		bool found = false;
		bool includeDefault = palette.ᜂ();
		CheckableItem moreItem = this.CreateMenuItem(MenuItemKind.Header, MenuItemMode.Expandable, "filterColorMoreMenuItem", "&More Colors");

		int count = palette.ᜀ();
		int maxItems;
		INodeCollection picker;

		this.Host().BuildSubmenu(moreItem, count, out maxItems, out picker);

		// With 20 palette colors and maxItems 8, eight swatches are shown inline and the picker
		// still receives all 20.
		int shown = Math.Min(count, maxItems);

		CheckableItem labelItem = this.CreateMenuItem(MenuItemKind.Label2, MenuItemMode.Expandable, "filterColorLabelMenuItem", labelText);
		items.Add(labelItem);
		for (int i = 0; i < shown; i++)
		{
			ColorEntry colorItem = palette.ᜀ(i);
			// Swatches have empty text and a shared name; the ColorEntry in Tag is what identifies
			// the color.
			CheckableItem item = this.CreateMenuItem(MenuItemKind.Checkable, MenuItemMode.Selectable, itemName, "");
			item.Tag = colorItem;
			items.Add(item);

			// Only the first swatch whose ARGB value equals the filter's color is checked; found
			// also decides whether More Colors gets the check instead.
			if (isCurrent && !found)
			{
				if (colorItem.ᜀ().ToArgb() == color.ToArgb())
				{
					item.IsChecked = true;
					found = true;
				}
			}
		}
		if (picker != null)
		{
			items.Add(moreItem);
			// The picker receives the whole palette, including colors already shown inline.
			List<ColorEntry> colors = new List<ColorEntry>(count);
			for (int i = 0; i < count; i++)
			{
				ColorEntry entry = palette.ᜀ(i);
				colors.Add(entry);
			}
			picker.Name = pickerName;
			picker.Children = colors;

			// When the active color has no inline swatch, More Colors is checked, and the picker's
			// parent is set to that color in either case.
			if (isCurrent)
			{
				ColorEntry current = new ColorEntry(color);
				picker.SetParent(current);

				if (!found)
				{
					moreItem.IsChecked = true;
				}
			}
		}
		if (includeDefault)
		{
			CheckableItem defaultItem = this.CreateMenuItem(defaultItemName, defaultText);
			items.Add(defaultItem);
			if (isDefault)
			{
				defaultItem.IsChecked = true;
			}
		}
	}

	/// <summary>
	/// Null-tolerant so callers can pass optional headers without checking them.
	/// </summary>
	private void SetSubItems(CheckableItem parent, CheckableItem[] items)
	{
		if (parent != null)
		{
			parent.AddSubItems(items);
		}
	}

	/// <summary>
	/// Plain items are selectable headers; swatches, labels and expandable headers use the longer
	/// overload.
	/// </summary>
	private CheckableItem CreateMenuItem(string name, string text)
	{
		return this.CreateMenuItem(MenuItemKind.Header, MenuItemMode.Selectable, name, text);
	}

	private CheckableItem CreateMenuItem(MenuItemKind kind, MenuItemMode mode, string name, string text)
	{
		return this.Host().CreateItem(kind, mode, name, text);
	}

	private CheckableItem CreateSeparator()
	{
		return this.Host().CreateSeparator();
	}

	/// <summary>
	/// Builds the value tree under a (Select All) root. Date values become nested Year, Month and
	/// Day nodes, plus Hour, Minute and Second when ValueCollector().ᜄ() is true; other values
	/// become flat children of the root. When no filter is on, all is true and every node starts
	/// checked. A null root from the host ends the method with no tree and no nodes added.
	/// </summary>
	private void BuildValueTree()
	{
		bool all = !this.IsFilterEnabled();
		this.rootNode = this.CreateNode("SelectAll", "(Select All)", all);
		if (this.rootNode == null)
		{
			return;
		}

		// The level counters restart each build because the expansion thresholds below are
		// computed from this tree alone.
		this.yearCount = this.monthCount = this.dayCount =
		this.hourCount = this.minuteCount = this.secondCount = 0;
		int n = this.ValueCollector().ᜁ();
		bool allDateTimeLevels = this.ValueCollector().ᜄ();

		// Iterate through values and create tree.
		this.valueNodes = new List<IMenuItem>(n);
		for (int i = 0; i < n; i++)
		{
			FilterValueItem value = this.ValueCollector().ᜀ(i);
			switch (value.ᜀ())
			{
				case FilterValueItem.Kind.Date2:
					DateTime date = value.ᜁ();
					string year, month, day;
					// Labels come from the value with tempRange, which lives in the scratch
					// workbook LoadFilterState created with the workbook set's culture.
					value.ᜁ(this.TempRange(), out year, out month, out day);

					// Years
					IMenuItem yearItem = this.GetOrAddDateNode(this.rootNode, year, date, SpreadsheetGear.AutoFilterDateTimeGrouping.Year, all);
					IMenuItem monthItem = this.GetOrAddDateNode(yearItem, month, date, SpreadsheetGear.AutoFilterDateTimeGrouping.Month, all);
					IMenuItem dayItem = this.GetOrAddDateNode(monthItem, day, date, SpreadsheetGear.AutoFilterDateTimeGrouping.Day, all);

					if (allDateTimeLevels)
					{
						string hour, minute, second;
						value.ᜀ(this.TempRange(), out hour, out minute, out second);
						IMenuItem hourItem = this.GetOrAddDateNode(dayItem, hour, date, SpreadsheetGear.AutoFilterDateTimeGrouping.Hour, all);
						IMenuItem minuteItem = this.GetOrAddDateNode(hourItem, minute, date, SpreadsheetGear.AutoFilterDateTimeGrouping.Minute, all);
						this.GetOrAddDateNode(minuteItem, second, date, SpreadsheetGear.AutoFilterDateTimeGrouping.Second, all);
					}
					break;

				default:
					string text = value.ᜃ();
					// Without a filter every value is checked; otherwise a value is checked only
					// when it is a key of selectedValues.
					bool isChecked = all || this.IsSelectedValue(text);
					IMenuItem textItem = this.CreateNode(text, text, isChecked);

					this.rootNode.AddChild(textItem);
					this.valueNodes.Add(textItem);
					// Text values sit at the root beside the year nodes, so they count toward the
					// year level's total.
					this.yearCount++;
					break;
			}
		}

		// Blanks go at the end.
		if (this.ShowBlanks())
		{
			// (Blanks) is added last, checked when no filter is on or when ReadFilter marked
			// blanks as selected.
			this.blanksNode = this.CreateNode("Blanks", "(Blanks)", all || this.blanksSelected);
			this.rootNode.AddChild(this.blanksNode);
			this.yearCount++;
		}
		else
		{
			this.blanksNode = null;
		}

		if (!all)
		{
			// The branch states are recomputed on the finished tree only when a filter is on.
			WorkbookHelpers.RefreshChildStates(this.rootNode);
		}

		// Expand all items at or below our expansion threshold.
		bool expandYears = false;
		bool expandMonths = false;
		bool expandDays = false;
		bool expandHours = false;
		bool expandMinutes = false;
		bool expandSeconds = false;
		// Counts are added level by level and each running total is compared with its own limit.
		// With 3 years, 20 months and 40 days: 3 ≤ 256 expands years, 23 ≤ 39 expands months, 63 >
		// 33 leaves days collapsed. The total only grows and the limits only shrink, so once a
		// level fails every later level fails too.
		int total = 0;
		int yearLimit = 256;
		int monthLimit = 39;
		int dayLimit = 33;
		int hourLimit = 12;
		int minuteLimit = 12;
		int secondLimit = 12;
		for (int level = 0; level < 6; level++)
		{
			switch (level)
			{
				case 0: // Year
					total += this.yearCount;
					expandYears = total <= yearLimit;
					break;
				case 1: // Month
					total += this.monthCount;
					expandMonths = total <= monthLimit;
					break;
				case 2: // Day
					total += this.dayCount;
					expandDays = total <= dayLimit;
					break;
				case 3: // Hour
					total += this.hourCount;
					expandHours = total <= hourLimit;
					break;
				case 4: // Minute
					total += this.minuteCount;
					expandMinutes = total <= minuteLimit;
					break;
				case 5: // Second
					total += this.secondCount;
					expandSeconds = total <= secondLimit;
					break;
			}
		}
		// ExpandLevels opens a node when its children's level passed, so in the example above the
		// root and the year nodes open and the month nodes stay closed.
		this.ExpandLevels(this.rootNode, expandYears, expandMonths, expandDays, expandHours, expandMinutes, expandSeconds);

		// Only the root is handed to the host; every other node reaches it as a descendant.
		this.Host().AddNodes(new IMenuItem[]
		 {
			 this.rootNode
		 });
	}

	private IMenuItem CreateNode(object tag, string text, bool isChecked)
	{
		return this.Host().CreateNode(tag, text, isChecked);
	}

	/// <summary>
	/// Returns the parent's last child when its text matches, otherwise creates a node tagged with
	/// a new AutoFilterDateTimeGroupItem for this grouping and date. The level counter is
	/// incremented only for newly created nodes.
	/// </summary>
	private IMenuItem GetOrAddDateNode(IMenuItem parent, string text, DateTime date, SpreadsheetGear.AutoFilterDateTimeGrouping grouping, bool isChecked)
	{
		// Try to find an existing child with the same text.
		IMenuItem node = null;
		int childCount = parent.ChildCount;
		if (childCount > 0)
		{
			IMenuItem last = parent.GetChildAt(childCount - 1);
			if (string.Equals(last.Text, text))
			{
				node = last;
			}
		}
		if (node == null)
		{
			SpreadsheetGear.AutoFilterDateTimeGroupItem groupItem = new SpreadsheetGear.AutoFilterDateTimeGroupItem(grouping, date);
			if (!isChecked)
			{
				// A new date node inherits the parent's IsChecked state, or is checked when its
				// group was among the selected date groups.
				isChecked = parent.IsChecked || this.IsSelectedDateGroup(groupItem);
			}
			node = this.CreateNode(groupItem, text, isChecked);
			parent.AddChild(node);

			switch (grouping)
			{
				case SpreadsheetGear.AutoFilterDateTimeGrouping.Year:
					this.yearCount++;
					break;
				case SpreadsheetGear.AutoFilterDateTimeGrouping.Month:
					this.monthCount++;
					break;
				case SpreadsheetGear.AutoFilterDateTimeGrouping.Day:
					this.dayCount++;
					break;
				case SpreadsheetGear.AutoFilterDateTimeGrouping.Hour:
					this.hourCount++;
					break;
				case SpreadsheetGear.AutoFilterDateTimeGrouping.Minute:
					this.minuteCount++;
					break;
				case SpreadsheetGear.AutoFilterDateTimeGrouping.Second:
					this.secondCount++;
					break;
			}
		}
		return node;
	}

	/// <summary>
	/// The level of a node's children is read from the first child's Tag; children that are not
	/// date groups, such as text values and blanks, use the year flag. Recursion goes only into
	/// nodes that were expanded.
	/// </summary>
	private void ExpandLevels(IMenuItem node, bool expandYears, bool expandMonths, bool expandDays, bool expandHours, bool expandMinutes, bool expandSeconds)
	{
		int childCount = node.ChildCount;
		if (childCount > 0)
		{
			SpreadsheetGear.AutoFilterDateTimeGroupItem firstItem = node.GetChildAt(0).Tag as SpreadsheetGear.AutoFilterDateTimeGroupItem;

			bool expand;
			if (firstItem != null)
			{
				switch (firstItem.DateTimeGrouping)
				{
					case SpreadsheetGear.AutoFilterDateTimeGrouping.Year:
						expand = expandYears;
						break;
					case SpreadsheetGear.AutoFilterDateTimeGrouping.Month:
						expand = expandMonths;
						break;
					case SpreadsheetGear.AutoFilterDateTimeGrouping.Day:
						expand = expandDays;
						break;
					case SpreadsheetGear.AutoFilterDateTimeGrouping.Hour:
						expand = expandHours;
						break;
					case SpreadsheetGear.AutoFilterDateTimeGrouping.Minute:
						expand = expandMinutes;
						break;
					case SpreadsheetGear.AutoFilterDateTimeGrouping.Second:
						expand = expandSeconds;
						break;
					default:
						expand = expandYears;
						break;
				}
			}
			else
			{
				expand = expandYears;
			}

			if (expand)
			{
				node.Expand();
				for (int i = 0; i < childCount; i++)
				{
					IMenuItem item = node.GetChildAt(i);
					this.ExpandLevels(item, expandYears, expandMonths, expandDays, expandHours, expandMinutes, expandSeconds);
				}
			}
		}
	}

	/// <summary>
	/// Returns the Tag string of each checked flat value node in column order. A value starting
	/// with '=', '&lt;' or '&gt;' gets an extra '=' in front, the same prefix ParseCriteria strips
	/// when it reads Equal2, so "&gt;5" is sent as "=&gt;5". An empty tag is added unchanged.
	/// </summary>
	private List<string> CollectSelectedValues()
	{
		int n = this.valueNodes.Count;
		List<string> s = new List<string>(n);
		for (int i = 0; i < n; i++)
		{
			IMenuItem node = this.valueNodes[i];
			if (node.IsChecked)
			{
				string va = (string)node.Tag;
				if (va.Length > 0)
				{
					char ch = va[0];
					if (ch == '=' || ch == '<' || ch == '>')
					{
						va = "=" + va;
					}
				}
				s.Add(va);
			}
		}
		return s;
	}

	private List<SpreadsheetGear.AutoFilterDateTimeGroupItem>
		CollectSelectedDateGroups()
	{
		List<SpreadsheetGear.AutoFilterDateTimeGroupItem> s = new List<SpreadsheetGear.AutoFilterDateTimeGroupItem>();
		this.CollectSelectedDateGroups(this.rootNode, s);
		return s;
	}

	/// <summary>
	/// Walks the date nodes depth first and appends the group of each checked node; an unchecked
	/// node is descended into, so partly checked branches contribute their checked descendants.
	/// </summary>
	private void CollectSelectedDateGroups(IMenuItem parent, List<SpreadsheetGear.AutoFilterDateTimeGroupItem> result)
	{
		int n = parent.ChildCount;
		for (int i = 0; i < n; i++)
		{
			IMenuItem node = parent.GetChildAt(i);
			SpreadsheetGear.AutoFilterDateTimeGroupItem item = node.Tag as SpreadsheetGear.AutoFilterDateTimeGroupItem;
			if (item == null)
			{
				// The scan of a parent's children ends at the first child whose Tag is not a date
				// group, so date nodes placed after a text value or after (Blanks) are not
				// visited.
				break;
			}
			// A node reporting IsChecked contributes its own group, and its children are not
			// visited. A fully selected year yields one Year item rather than one item per day.
			if (node.IsChecked)
			{
				result.Add(item);
			}
			else
			{
				this.CollectSelectedDateGroups(node, result);
			}
		}
	}

	/// <summary>
	/// Every filter and sort change goes through the workbook set's command manager; callers here
	/// ignore the returned flag.
	/// </summary>
	private bool Execute(SpreadsheetGear.Commands.Command command)
	{
		return this.CommandManager().Execute(command);
	}

	/// <summary>
	/// Clearing is a Custom filter with both criteria null, sent through the same FilterCommand
	/// path as any other filter.
	/// </summary>
	internal void ClearFilter()
	{
		this.ApplyFilter(null, null, SpreadsheetGear.AutoFilterOperator.Custom);
	}

	/// <summary>
	/// Toggle used by the inline swatches: a checked swatch clears the filter, an unchecked one
	/// filters by the color from its entry.
	/// </summary>
	private void FilterByColor(CheckableItem item, ColorEntry color, SpreadsheetGear.AutoFilterOperator colorOperator)
	{
		if (item.IsChecked)
		{
			this.ClearFilter();
		}
		else
		{
			this.FilterByColor(color, colorOperator);
		}
	}
	private void FilterByColor(ColorEntry color, SpreadsheetGear.AutoFilterOperator colorOperator)
	{
		this.ApplyFilter(color.ᜀ(), null, colorOperator);
	}
	/// <summary>
	/// The no-color and automatic items filter with no criteria, using only the NoFill or
	/// AutomaticFontColor operator.
	/// </summary>
	private void FilterByDefaultColor(CheckableItem item, SpreadsheetGear.AutoFilterOperator colorOperator)
	{
		if (item.IsChecked)
		{
			this.ClearFilter();
		}
		else
		{
			this.ApplyFilter(null, null, colorOperator);
		}
	}

	private void FilterByDynamic(CheckableItem item, SpreadsheetGear.DynamicFilterCriteria criteria)
	{
		if (item.IsChecked)
		{
			this.ClearFilter();
		}
		else
		{
			this.ApplyFilter(criteria, null, SpreadsheetGear.AutoFilterOperator.Dynamic);
		}
	}

	private void FilterByTopItems(CheckableItem item, int count)
	{
		if (item.IsChecked)
		{
			this.ClearFilter();
		}
		else
		{
			this.ApplyFilter(count, null, SpreadsheetGear.AutoFilterOperator.Top10Items);
		}
	}

	private void FilterByTopPercent(CheckableItem item, int count)
	{
		if (item.IsChecked)
		{
			this.ClearFilter();
		}
		else
		{
			this.ApplyFilter(count, null, SpreadsheetGear.AutoFilterOperator.Top10Percent);
		}
	}

	private void FilterByBottomItems(CheckableItem item, int count)
	{
		if (item.IsChecked)
		{
			this.ClearFilter();
		}
		else
		{
			this.ApplyFilter(count, null, SpreadsheetGear.AutoFilterOperator.Bottom10Items);
		}
	}

	private void FilterByBottomPercent(CheckableItem item, int count)
	{
		if (item.IsChecked)
		{
			this.ClearFilter();
		}
		else
		{
			this.ApplyFilter(count, null, SpreadsheetGear.AutoFilterOperator.Bottom10Percent);
		}
	}

	/// <summary>
	/// Wraps one column change in a FilterCommand over the cached FilterRange at ColumnOffset;
	/// criteria types depend on the operator, for example an int count for the top/bottom operators
	/// and a DynamicFilterCriteria for Dynamic.
	/// </summary>
	private void ApplyFilter(object criteria1, object criteria2, SpreadsheetGear.AutoFilterOperator filterOperator)
	{
		this.Execute(new CellCommands.FilterCommand(
			this.FilterRange(),
			this.ColumnOffset(),
			criteria1,
			criteria2,
			filterOperator));
	}

	/// <summary>
	/// Sorts the data rows only, keyed on the column's offset inside DataRange. The request is
	/// pushed onto the sort definition cache before the command runs.
	/// </summary>
	private void Sort(SpreadsheetGear.SortOrder order)
	{
		SpreadsheetGear.IRange range = this.DataRange();
		SpreadsheetGear.SortKey key = new SpreadsheetGear.SortKey(this.ColumnOffset(), order, SpreadsheetGear.SortDataOption.Normal);
		SortDefinition request = SortDefinition.Create(range, SpreadsheetGear.SortOrientation.Rows, false, key);

		this.Cache().GetSortDefinitionCache().Push(request);
		this.Execute(new CellCommands.SortCommand(range, request));
	}

	/// <summary>
	/// Creates a scratch workbook with the workbook set's culture and keeps its A1 cell as
	/// tempRange, then reads the column filter before scanning the column's values.
	/// ReleaseTempWorkbook is what closes this workbook.
	/// </summary>
	private void LoadFilterState()
	{
		this.tempWorkbook = SpreadsheetGear.Factory.GetWorkbook(this.WorkbookSet().Culture);
		this.tempRange = this.tempWorkbook.Worksheets[0].Cells["A1"];
		this.ReadFilter(this.ColumnFilter());
		this.CollectColumnValues(this.ColumnDataRange());
	}

	/// <summary>
	/// Resets every snapshot field first so nothing from an earlier Refresh survives, then fills
	/// them from the filter. A date-group wrapper supplies blanks, values and date groups directly
	/// and ends the method there, leaving all conditions at None2.
	/// </summary>
	private void ReadFilter(SpreadsheetGear.IFilter filter)
	{
		this.filterOperator = filter.Operator;
		this.secondOperator = SpreadsheetGear.AutoFilterOperator.And;

		this.isFilterEnabled = filter.On;

		this.pendingFirstCondition = FilterCondition.None2;
		this.pendingSecondCondition = FilterCondition.None2;

		this.firstCondition = FilterCondition.None2;
		this.secondCondition = FilterCondition.None2;

		this.criteria1Text = null;
		this.criteria2Text = null;
		this.dynamicCriteria = SpreadsheetGear.DynamicFilterCriteria.Today;

		this.cellColor = SpreadsheetGear.Colors.Empty;
		this.fontColor = SpreadsheetGear.Colors.Empty;

		this.topItemCount = 0;
		this.selectedTopCount = 0;
		this.selectedValues = null;
		this.selectedDateGroups = null;
		this.ignoreChanges = false;
		this.blanksSelected = false;

		Worksheet2.AutoFilterState.FilterColumn column = (Worksheet2.AutoFilterState.FilterColumn)filter;
		Worksheet2.AutoFilterState.FilterColumn.DateGroupWrapper dateGroups = column.ᜄ() as Worksheet2.AutoFilterState.FilterColumn.DateGroupWrapper;
		if (dateGroups != null)
		{
			dateGroups.ᜀ(out this.blanksSelected, out this.selectedValues, out this.selectedDateGroups);
			return;
		}
		object criteria1 = filter.Criteria1;
		object criteria2 = filter.Criteria2;
		// Each operator stores its own criteria shape: text conditions for Custom, And and Or, the
		// dynamic enum for Dynamic, the wrapped count for top/bottom, and a Color for the two
		// color operators.
		switch (this.filterOperator)
		{
			case SpreadsheetGear.AutoFilterOperator.Custom:
			case SpreadsheetGear.AutoFilterOperator.And:
			case SpreadsheetGear.AutoFilterOperator.Or:
				this.ParseCriteria(criteria1, out this.firstCondition, out this.criteria1Text);
				this.ParseCriteria(criteria2, out this.secondCondition, out this.criteria2Text);
				break;

			case SpreadsheetGear.AutoFilterOperator.Dynamic:
				this.dynamicCriteria = (SpreadsheetGear.DynamicFilterCriteria)criteria1;
				break;

			case SpreadsheetGear.AutoFilterOperator.Bottom10Items:
			case SpreadsheetGear.AutoFilterOperator.Bottom10Percent:
			case SpreadsheetGear.AutoFilterOperator.Top10Items:
			case SpreadsheetGear.AutoFilterOperator.Top10Percent:
				Worksheet2.AutoFilterState.FilterColumn.TopItemsWrapper topItems = (Worksheet2.AutoFilterState.FilterColumn.TopItemsWrapper)column.ᜄ();
				this.topItemCount = (int)topItems.ᜀ();
				break;

			case SpreadsheetGear.AutoFilterOperator.CellColor:
				this.cellColor = (SpreadsheetGear.Color)criteria1;
				break;

			case SpreadsheetGear.AutoFilterOperator.FontColor:
				this.fontColor = (SpreadsheetGear.Color)criteria1;
				break;
		}

		// Custom and Or (not And) can be read back as a value list. The first condition must be
		// Equal2; a second Equal2 adds a second value, and any other second condition, or a second
		// criterion that did not parse, cancels the list. "=Red" or "=Blue" gives {Red, Blue};
		// "=Red*" parses as BeginsWith and gives no list.
		switch (this.filterOperator)
		{
			case SpreadsheetGear.AutoFilterOperator.Custom:
			case SpreadsheetGear.AutoFilterOperator.Or:
				int nb = 0;

				if (this.firstCondition == FilterCondition.Equal2)
				{
					// A bare "=" parses to Equal2 with empty text, which is how blanks are
					// expressed.
					if (this.criteria1Text != null && this.criteria1Text.Length == 0)
					{
						this.blanksSelected = true;
					}

					nb++;
					switch (this.secondCondition)
					{
						case FilterCondition.Equal2:
							nb++;
							break;

						case FilterCondition.None2:
							if (criteria2 != null) { nb = 0; }
							break;

						default:
							nb = 0;
							break;
					}
				}

				if (nb > 0)
				{
					this.selectedValues = new Dictionary<string, string>(nb);
					this.AddSelectedValue(this.criteria1Text);
					if (nb > 1)
					{
						this.AddSelectedValue(this.criteria2Text);
					}
				}
				break;
		}
	}

	/// <summary>
	/// Ignores duplicates, so "=Red" or "=Red" yields a one-entry set.
	/// </summary>
	private void AddSelectedValue(string value)
	{
		if (!this.selectedValues.ContainsKey(value))
		{
			this.selectedValues.Add(value, value);
		}
	}

	/// <summary>
	/// Needs selectedDateGroups to be non-null, and Dictionary.Add throws on a key that is already
	/// present.
	/// </summary>
	private void AddSelectedDateGroup(SpreadsheetGear.AutoFilterDateTimeGroupItem item)
	{
		this.selectedDateGroups.Add(item, item);
	}

	/// <summary>
	/// False whenever ReadFilter produced no value list.
	/// </summary>
	private bool IsSelectedValue(string value)
	{
		return this.SelectedValues() != null && this.SelectedValues().ContainsKey(value);
	}

	private bool IsSelectedDateGroup(SpreadsheetGear.AutoFilterDateTimeGroupItem item)
	{
		return this.SelectedDateGroups() != null && this.SelectedDateGroups().ContainsKey(item);
	}

	/// <summary>
	/// Splits a criterion string into a condition and its operand; null, non-string, empty and
	/// unprefixed input yield None2 and a null operand. Two-character prefixes are tested before
	/// '&gt;' and '&lt;' so "&gt;=10" reads as GreaterThanOrEqual with "10", not GreaterThan with
	/// "=10".
	/// </summary>
	private void ParseCriteria(object criteria, out FilterCondition condition, out string value)
	{
		condition = FilterCondition.None2;
		value = null;
		if (criteria == null || !(criteria is string))
		{
			return;
		}
		string str = (string)criteria;
		if (String.IsNullOrEmpty(str))
		{
			return;
		}
		int ix = 0;
		if (str.StartsWith("="))
		{
			condition = FilterCondition.Equal2;
			ix = 1;
		}
		else if (str.StartsWith(">="))
		{
			condition = FilterCondition.GreaterThanOrEqual;
			ix = 2;
		}
		else if (str.StartsWith("<="))
		{
			condition = FilterCondition.LessThanOrEqual;
			ix = 2;
		}
		else if (str.StartsWith("<>"))
		{
			condition = FilterCondition.NotEqual2;
			ix = 2;
		}
		else if (str.StartsWith(">"))
		{
			condition = FilterCondition.GreaterThan;
			ix = 1;
		}
		else if (str.StartsWith("<"))
		{
			condition = FilterCondition.LessThan;
			ix = 1;
		}
		else
		{
			return;
		}
		// Trim operator portion.
		str = str.Remove(0, ix);

		bool leadingWildcard = str.StartsWith("*");
		// A trailing '*' counts only when more than one character remains, so "=*" becomes
		// EndsWith with an empty operand.
		bool trailingWildcard = (str.Length > 1) && str.EndsWith("*");

		// Transpose criteria as needed.
		switch (condition)
		{
			case FilterCondition.Equal2:
				if (leadingWildcard)
				{
					condition = trailingWildcard ? FilterCondition.Contains : FilterCondition.EndsWith;
				}
				else if (trailingWildcard)
				{
					condition = FilterCondition.BeginsWith;
				}
				break;
			case FilterCondition.NotEqual2:
				if (leadingWildcard)
				{
					condition = trailingWildcard ? FilterCondition.NotContains : FilterCondition.ᜋ;
				}
				else if (trailingWildcard)
				{
					condition = FilterCondition.ᜉ;
				}
				break;
		}
		// Trim Wildcards.
		if (leadingWildcard)
		{
			str = str.Remove(0, 1);
		}
		if (trailingWildcard)
		{
			str = str.Remove(str.Length - 1, 1);
		}
		value = str;
	}

	/// <summary>
	/// Scans the column range from ColumnDataRange: its first row supplies the header label, and
	/// each row below for which state.ᜁ(r, c1) is true feeds its cell and value to the value
	/// collector and both color collectors. The collectors are created once and reused, reset by
	/// the calls before the loop and completed by the calls after it.
	/// </summary>
	private void CollectColumnValues(SpreadsheetGear.IRange range)
	{
		SpreadsheetGear.IWorkbookSet workbookSet = range.WorkbookSet;
		Worksheet2 sheet = (Worksheet2)range.Worksheet;
		SpreadsheetGear.Advanced.Cells.IValues values = sheet;
		Worksheet2.AutoFilterState state = (Worksheet2.AutoFilterState)sheet.AutoFilter;

		int c1 = range.Column;
		int r0 = range.Row;
		int r1 = range.Row + 1;
		int r2 = range.Row + range.RowCount - 1;
		int rw = r2 - r1 + 1;
		// rw counts rows below the header; a range holding only the header gives 0 and disables
		// sorting.
		this.canSort = rw > 0;

		this.columnHeaderText = sheet.Cells[r0, c1].Text;

		if (String.IsNullOrEmpty(this.columnHeaderText))
		{
			// An empty header falls back to "Column " plus the name
			// ColorIndexes.GetWorkbookSetItemName returns for the column index.
			this.columnHeaderText = "Column " + ColorIndexes.GetWorkbookSetItemName(workbookSet, c1);
		}

		if (this.columnHeaderText.Length > 20)
		{
			// Long headers are cut to 20 characters: a 25-character header keeps its first 17
			// characters and gains "...".
			this.columnHeaderText = this.columnHeaderText.Substring(0, 17) + "...";
		}

		if (this.valueCollector == null)
		{
			this.valueCollector = new FilterValueItem.FilterValueCollector();
		}

		if (this.cellColors == null)
		{
			this.cellColors = new ColorEntry.ColorCollector();
		}

		if (this.fontColors == null)
		{
			this.fontColors = new ColorEntry.ColorCollector();
		}

		this.valueCollector.ᜈ();
		this.cellColors.ᜅ();
		this.fontColors.ᜅ();
		for (int r = r1; r <= r2; r++)
		{
			if (state.ᜁ(r, c1))
			{
				SpreadsheetGear.IRange cell = sheet.Cells[r, c1];
				SpreadsheetGear.Advanced.Cells.IValue value = values[r, c1];
				this.valueCollector.ᜀ(cell, value);
				this.cellColors.ᜁ(sheet, cell);
				this.fontColors.ᜀ(sheet, cell);
				// The scan stops early once the value collector's ᜁ() reaches 10000, leaving later
				// rows out of the tree and color lists.
				if (this.valueCollector.ᜁ() == 10000)
				{
					break;
				}
			}
		}

		this.valueCollector.ᜉ();
		this.cellColors.ᜆ();
		this.fontColors.ᜆ();

		// Kind and blanks flag are read only after the collector's closing call.
		this.valueKind = this.valueCollector.ᜀ();
		this.showBlanks = this.valueCollector.ᜇ();
		sheet.ᜢ();
	}

	private void ShowCustomDialog(FilterCondition first)
	{
		this.ShowCustomDialog(first, FilterCondition.None2);
	}
	private void ShowCustomDialog(FilterCondition first, FilterCondition second)
	{
		this.ShowCustomDialog(first, second, false);
	}
	/// <summary>
	/// Stores the dialog's starting conditions and flag on this object, then opens the named dialog
	/// with this object as context; the shorter overloads default the second condition to None2 and
	/// the flag to false.
	/// </summary>
	private void ShowCustomDialog(
		FilterCondition first,
		FilterCondition second,
		bool ignoreChanges)
	{
		this.PendingFirstCondition(first);
		this.PendingSecondCondition(second);
		this.IgnoreChanges(ignoreChanges);

		this.ShowDialog("AutoFilterCustomDialog", this);
	}
	/// <summary>
	/// Stores the operator and count through the setters before opening the dialog, so they are in
	/// place when the dialog gets this object.
	/// </summary>
	private void ShowTop10Dialog(SpreadsheetGear.AutoFilterOperator filterOperator, int count)
	{
		this.SecondOperator(filterOperator);
		this.SelectedTopCount(count);

		this.ShowDialog("AutoFilterTop10Dialog", this);
	}
	private void ShowDateDialog()
	{
		this.ShowDialog("AutoFilterDateDialog", this);
	}

	// Explorer Actions
	private IDialogForm ShowExplorer(string name)
	{
		return this.Cache().ShowDialog(this.Host(), name);
	}
	private IDialogForm ShowDialog(string name, object context)
	{
		EditCommandFactory options = EditCommandFactory.CreateNode(context, null, false, false, false, true);

		return this.Cache().ShowDialog(this.Host(), name, options);
	}

	/// <summary>
	/// Selects the data rows, header excluded, before opening the sort explorer.
	/// </summary>
	private void ShowSortExplorer()
	{
		this.DataRange().Select();
		this.ShowExplorer("SortExplorer");
	}
}
