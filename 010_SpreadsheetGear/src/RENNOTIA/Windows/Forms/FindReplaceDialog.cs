/*
 * Runs a find-and-replace dialog over spreadsheet cells. Find Next and Replace work at once,
 * starting from the active cell. Find All runs a FindAll search on a BackgroundWorker and lists
 * its matches in a virtual list view. The Find All button switches to Stop Find mode on a timer
 * tick or on the first progress report, and a non-null button Tag marks that mode for Escape,
 * Close and the button itself. Workbook events only set RangeListFlags in _flags, and
 * ValidateUIStateEx later applies them to the results. Every successful search ends in GoTo, which
 * selects the match and scrolls it out from under the dialog.
 */
namespace RENNOTIA.Windows.Forms
{
	using System;
	using System.Drawing;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Windows.Forms.VisualStyles;
	using SpreadsheetGear;
	using SpreadsheetGear.Drawing;
	using SpreadsheetGear.Commands;
	
	internal partial class FindReplaceDialog : DialogFormBase, SpreadsheetGear.Windows.Forms.IDialogManagerFind
	{
		#region Constructor

		/// <summary>
		/// Creates the timer and the worker that Find All needs. The timer interval is the same
		/// value FindAll.Find uses to throttle progress reports, so a search that lasts longer than
		/// one interval reaches Stop Find mode either by a tick or by a report.
		/// </summary>
		internal FindReplaceDialog(IWorkbookSet workbookSet) : base(workbookSet)
		{
			InitializeComponent();

			timerFindAll = new Timer();
			timerFindAll.Enabled = false;
			timerFindAll.Interval = _findAllUpdateInterval;
			timerFindAll.Tick += new EventHandler(timerFindAll_Tick);

			// CancelAsync and ReportProgress throw InvalidOperationException unless these two
			// properties are set, and FindAll relies on both.
			backgroundWorkerFindAll = new BackgroundWorker();
			backgroundWorkerFindAll.WorkerReportsProgress = true;
			backgroundWorkerFindAll.WorkerSupportsCancellation = true;
			backgroundWorkerFindAll.DoWork += new DoWorkEventHandler(backgroundWorkerFindAll_DoWork);
			backgroundWorkerFindAll.ProgressChanged += new ProgressChangedEventHandler(backgroundWorkerFindAll_ProgressChanged);
			backgroundWorkerFindAll.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorkerFindAll_RunWorkerCompleted);
		}
		/// <summary>
		/// Escape is always consumed. In Stop Find mode it cancels the search, and when the worker
		/// is idle it closes the dialog. While the worker is busy but the button has not switched
		/// yet, it does nothing, so the dialog never closes under a running search.
		/// </summary>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			bool bRetVal = false;
			if (keyData == Keys.Escape)
			{
				if (buttonFindAll.Tag != null)
				{
					backgroundWorkerFindAll.CancelAsync();
				}
				else if (!backgroundWorkerFindAll.IsBusy)
				{
					Close();
				}
				bRetVal = true;
			}
			return bRetVal || base.ProcessDialogKey(keyData);
		}

		#endregion

		#region Configuration methods

		/// <summary>
		/// Also passed to EnsureMinimumSize when Find All is clicked.
		/// </summary>
		internal override Size SettingDefaultSize
		{
			get
			{
				return new Size(480, 260);
			}				
		}
		internal override bool SettingScaleDPI
		{
			get
			{
				return true;
			}
		}
		/// <summary>
		/// Stored through the shared Settings object, like the values written by SaveSettings.
		/// </summary>
		internal override Size SettingSize
		{
			get
			{
				return SpreadsheetGear.Windows.Forms.Properties.Settings.Default.FindReplaceDialogSize;
			}
			set
			{
				SpreadsheetGear.Windows.Forms.Properties.Settings.Default.FindReplaceDialogSize = value;
			}
		}

		#endregion

		#region Validation methods

		/// <summary>
		/// Returns true for the workbook events this dialog reacts to and false for all others. For
		/// some of them it also records in _flags whether the Find All results need fresh text or
		/// must be discarded. ValidateUIStateEx consumes those flags and resets them.
		/// </summary>
		internal override bool CheckUIStateChange(WorkbookEventArgs e)
		{
			switch (e.Session())
			{
				case ActionKind.Value3:
					InvalidateFlagRangeListText();
					return true;
				case ActionKind.Value7:
					// Only the listed sub-operations count; any other value falls to break and
					// returns false.
					switch (e.Style())
					{
						case SheetOperation.Option0:
						case SheetOperation.Option1:
						case SheetOperation.Option2:
						case SheetOperation.Option4:
							InvalidateFlagRangeListText();
							return true;
					}
					break;
				case ActionKind.Value14:
					switch (e.Pane())
					{
						case PaneInfo.Value1:
							InvalidateFlagRangeListText();
							return true;
						case PaneInfo.Value3:
							InvalidateFlagRangeListClear();
							return true;
					}
					break;
				case ActionKind.Value13:
					InvalidateFlagRangeListText();
					return true;
				case ActionKind.Value10:
					switch (e.Formatting())
					{
						case WorkbookOperation.Option3:
						case WorkbookOperation.Option4:
							InvalidateFlagRangeListText();
							return true;
						case WorkbookOperation.Option0:
							InvalidateFlagRangeListClear();
							return true;
					}
					break;
				case ActionKind.Value2:
					InvalidateFlagRangeListClear();
					return true;
				// These kinds count as relevant without touching the result list.
				case ActionKind.Value17:
				case ActionKind.Extra19:
				case ActionKind.Extra22:
				case ActionKind.Extra23:
				case ActionKind.Extra28:
				case ActionKind.Value31:
					return true;
				// Relevant only when Filter reports CheckState2.Value0.
				case ActionKind.Value15:
					if (e.Filter() == CheckState2.Value0)
					{
						return true;
					}
					break;
			}
			return false;
		}
		/// <summary>
		/// Flags are combined with OR, so several events before one validation collapse into a
		/// single clear or text refresh.
		/// </summary>
		private void InvalidateFlagRangeListClear()
		{
			_flags |= RangeListFlags.ClearList;
		}
		private void InvalidateFlagRangeListText()
		{
			_flags |= RangeListFlags.UpdateText;
		}
		/// <summary>
		/// Applies pending flags to the virtual list. A clear removes the matches. A text update
		/// keeps the matches but drops each cached ListViewItem, so RetrieveVirtualItem rebuilds it
		/// from the cell's current content. Both happen inside BeginUpdate and EndUpdate together
		/// with the VirtualListSize change.
		/// </summary>
		internal override void ValidateUIStateEx()
		{
			EnableCommandsFromValidator();

			bool bEnabled = GetActiveValidator().HasWorksheet;
			// Enabled is written only when it actually changes.
			bool bSetEnabled = listViewRanges.Enabled != bEnabled;
			bool bUpdateText;
			bool bClear;
			int count;
			// Without a result set, pending flags are ignored and the size is zero. _flags is
			// still reset at the end, so those flags are never replayed.
			if (_findAll != null)
			{
				bUpdateText = (_flags & RangeListFlags.UpdateText) != 0;
				bClear = (_flags & RangeListFlags.ClearList) != 0;
				count = _findAll.ListRanges.Count;
			}
			else
			{
				bUpdateText = false;
				bClear = false;
				count = 0;
			}
			if (bUpdateText | bClear)
			{
				listViewRanges.BeginUpdate();
				if (bClear)
				{
					_findAll.Clear();
				}
				if (bUpdateText)
				{
					_findAll.ClearListViewItems();
				}
			}
			if (listViewRanges.VirtualListSize != count)
			{
				listViewRanges.VirtualListSize = count;
			}
			if (bSetEnabled)
			{
				listViewRanges.Enabled = bEnabled;
			}

			if (bUpdateText | bClear)
			{
				listViewRanges.EndUpdate();
			}
			
			_flags = RangeListFlags.None;
		}

		#endregion

		#region Load, Save and Init methods

		internal override void InitEx()
		{
		}

		internal override void LoadSettings()
		{
			// Restores the recent find and replace entries and the option choices. The saved
			// indices map to enum values through the Selected properties below.
			SpreadsheetUiHelpers.SetListItemsFromStrings(comboBoxFind, SpreadsheetGear.Windows.Forms.Properties.Settings.Default.FindList, true);
			SpreadsheetUiHelpers.SetListItemsFromStrings(comboBoxReplace, SpreadsheetGear.Windows.Forms.Properties.Settings.Default.ReplaceList, true);
			comboBoxWithin.SelectedIndex = SpreadsheetGear.Windows.Forms.Properties.Settings.Default.FindWithin;
			comboBoxLookIn.SelectedIndex = SpreadsheetGear.Windows.Forms.Properties.Settings.Default.FindLookIn;
			comboBoxSearchOrder.SelectedIndex = SpreadsheetGear.Windows.Forms.Properties.Settings.Default.FindSearchOrder;
			checkBoxCaseSensitive.Checked = SpreadsheetGear.Windows.Forms.Properties.Settings.Default.FindCaseSensitive;
			checkBoxEntireCells.Checked = SpreadsheetGear.Windows.Forms.Properties.Settings.Default.FindWholeCells;
		}
		internal override void SaveSettings()
		{
			// Writes the same values LoadSettings reads, with combo boxes stored as raw selected
			// indices.
			SpreadsheetGear.Windows.Forms.Properties.Settings.Default.FindList = SpreadsheetUiHelpers.GetComboItems(comboBoxFind);
			SpreadsheetGear.Windows.Forms.Properties.Settings.Default.ReplaceList = SpreadsheetUiHelpers.GetComboItems(comboBoxReplace);
			SpreadsheetGear.Windows.Forms.Properties.Settings.Default.FindWithin = comboBoxWithin.SelectedIndex;
			SpreadsheetGear.Windows.Forms.Properties.Settings.Default.FindLookIn = comboBoxLookIn.SelectedIndex;
			SpreadsheetGear.Windows.Forms.Properties.Settings.Default.FindSearchOrder = comboBoxSearchOrder.SelectedIndex;
			SpreadsheetGear.Windows.Forms.Properties.Settings.Default.FindCaseSensitive = checkBoxCaseSensitive.Checked;
			SpreadsheetGear.Windows.Forms.Properties.Settings.Default.FindWholeCells = checkBoxEntireCells.Checked;
		}

		#endregion

		#region Event handlers

		/// <summary>
		/// A start of 0 and an end of -1 make the item loop in AutoSizeRangeList run zero times, so
		/// the columns fit their header text only.
		/// </summary>
		internal override void Form_Shown(object sender, EventArgs e)
		{
			AutoSizeRangeList(0, -1);
		}
		/// <summary>
		/// Moves the typed text to the top of the recent list, capped at _findReplaceListLimit,
		/// before starting or stopping a search.
		/// </summary>
		private void FindAll_Click(object sender, EventArgs e)
		{
			SpreadsheetUiHelpers.MoveTextToTopOfItems(comboBoxFind, _findReplaceListLimit);
			SpreadsheetUiHelpers.EnsureMinimumSize(this, SettingDefaultSize);
			
			ClearAllErrors();

			ToggleFindAll();
		}
		/// <summary>
		/// A non-null Tag means Stop Find mode, so a second click cancels rather than starting
		/// another search. A new search starts only when the worker is idle. A cancel finishes
		/// through RunWorkerCompleted, which resets the button.
		/// </summary>
		private void ToggleFindAll()
		{
			if (buttonFindAll.Tag != null)
			{
				// User clicked Stop Find...
				backgroundWorkerFindAll.CancelAsync();
				return;
			}
			if (!backgroundWorkerFindAll.IsBusy)
			{
				BeginValidation();
				try
				{
					// Discards the previous matches and shrinks the virtual list to zero before
					// the new FindAll replaces the old one.
					if (_findAll != null)
					{
						_findAll.Clear();
						SyncListRangeItems();
						_findAll = null;
					}
					// Passing false means locked cells on protected sheets are searched too; only
					// ReplaceAll checks locks.
					List<IRange> ranges = GetAllRanges(false);
					// All search options are copied into FindAll here, on the UI thread, so the
					// worker thread never reads the controls.
					FindAll findAll = new FindAll(backgroundWorkerFindAll);
					findAll.Init(
						ranges,
						FindText,
						SelectedWithin,
						SelectedLookIn,
						SelectedLookAt,
						SelectedSearchOrder,
						SelectedCaseSensitive);
					_findAll = findAll;

					// The search runs on the background worker; the handlers expect a FindAll
					// as argument and result, and the timer switches to Stop Find if it runs long.
					timerFindAll.Enabled = true;
					backgroundWorkerFindAll.RunWorkerAsync(findAll);
				}
				finally
				{
					EndValidation();
				}
			}
		}
		/// <summary>
		/// Runs on a worker thread. The same FindAll is returned as the result, so
		/// RunWorkerCompleted can read its matches and first range.
		/// </summary>
		private void backgroundWorkerFindAll_DoWork(object sender, DoWorkEventArgs e)
		{
			FindAll findAll = (FindAll)e.Argument;
			findAll.Find();
			e.Result = findAll;
		}
		/// <summary>
		/// ProgressPercentage carries the running match count, not a percentage, because FindAll
		/// passes _listRanges.Count to ReportProgress.
		/// </summary>
		private void backgroundWorkerFindAll_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			_findAllCount = e.ProgressPercentage;
			CheckFindAllCancelMode();
		}
		/// <summary>
		/// DoWork never sets e.Cancel, so a cancelled search also completes normally and Result
		/// holds its partial matches, which are shown. The button leaves Stop Find mode here, and
		/// the commands are re-enabled from the validator.
		/// </summary>
		private void backgroundWorkerFindAll_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			timerFindAll.Enabled = false;
			_findAll = (FindAll)e.Result;
			FinishFindAll();
			buttonFindAll.Tag = null;
			buttonFindAll.Text = "F&ind All";
			labelFindAllCount.Text = "";
			labelFindAllCount.Visible = false;
			EnableCommandsFromValidator();
		}
		/// <summary>
		/// Fires only while a search outlasts one interval.
		/// </summary>
		private void timerFindAll_Tick(object sender, EventArgs e)
		{
			CheckFindAllCancelMode();
		}
		/// <summary>
		/// The mode switch happens once per search, guarded by the null Tag, and it also stops the
		/// timer; later calls only refresh the count label. In Stop Find mode only the Find All
		/// button stays enabled.
		/// </summary>
		private void CheckFindAllCancelMode()
		{
			if (buttonFindAll.Tag == null)
			{
				timerFindAll.Enabled = false;
				buttonFindAll.Tag = "Searching";
				buttonFindAll.Text = "Stop Find";
				labelFindAllCount.Visible = true;
				EnableCommands(false, true, false, false, false);
			}
			labelFindAllCount.Text = "Number of items found: " + _findAllCount;
		}
		/// <summary>
		/// Jumps to the first match or shows the no-match error, then drops the search ranges but
		/// keeps ListRanges. The autosize flag is set before the list is resized, so the next
		/// CacheVirtualItems sizes the columns to the rows it fetches.
		/// </summary>
		private void FinishFindAll()
		{
			if (_findAll.FirstRange != null)
			{
				GoTo(_findAll.FirstRange, false);
			}
			else
			{
				ShowFindError("No match was found.");
			}				
			_findAll.ClearAfterFind();
			_autoSizeListRangesOnCacheVirtualItems = true;
			SyncListRangeItems();
			listViewRanges.Focus();
		}
		/// <summary>
		/// Changes the list only when the count differs.
		/// </summary>
		private void SyncListRangeItems()
		{
			int count = _findAll.ListRanges.Count;
			if (listViewRanges.VirtualListSize != count)
			{
				listViewRanges.BeginUpdate();
				listViewRanges.VirtualListSize = count;
				listViewRanges.EndUpdate();
			}
		}
		/// <summary>
		/// Ignored while Find All runs. Passing true makes a failed search show the no-match error.
		/// </summary>
		private void FindNext_Click(object sender, EventArgs e)
		{
			if (!backgroundWorkerFindAll.IsBusy)
			{
				SpreadsheetUiHelpers.MoveTextToTopOfItems(comboBoxFind, _findReplaceListLimit);
				ClearAllErrors();
				FindNext(true); // show error
				comboBoxFind.SelectAll();
				comboBoxFind.Focus();
			}
		}
		private void Replace_Click(object sender, EventArgs e)
		{
			if (!backgroundWorkerFindAll.IsBusy)
			{
				SpreadsheetUiHelpers.MoveTextToTopOfItems(comboBoxReplace, _findReplaceListLimit);
				ClearAllErrors();
				Replace();
			}
		}
		private void ReplaceAll_Click(object sender, EventArgs e)
		{
			if (!backgroundWorkerFindAll.IsBusy)
			{
				SpreadsheetUiHelpers.MoveTextToTopOfItems(comboBoxReplace, _findReplaceListLimit);
				ClearAllErrors();
				ReplaceAll();
			}
		}
		private void Close_Click(object sender, EventArgs e)
		{
			if (!backgroundWorkerFindAll.IsBusy)
			{
				Close();
			}
		}
		private void CheckedChanged(object sender, EventArgs e)
		{
			ClearAllErrors();
		}
		private void TextValueChanged(object sender, EventArgs e)
		{
			ClearAllErrors();
		}

		/// <summary>
		/// Selecting a result row moves to its cell. GetRange returns null for an index beyond the
		/// matches, and then nothing moves.
		/// </summary>
		private void listViewRanges_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
		{
			ClearAllErrors();
			
			BeginValidation();
			try
			{
				IRange range = _findAll.GetRange(e.ItemIndex);
				if (range != null)
				{
					GoTo(range, false);
				}
			}
			finally
			{
				EndValidation();
			}
		}
		/// <summary>
		/// One-shot autosize after a Find All. The flag is cleared first, so later scrolling does
		/// not resize the columns again.
		/// </summary>
		private void listViewRanges_CacheVirtualItems(object sender, CacheVirtualItemsEventArgs e)
		{
			if (_autoSizeListRangesOnCacheVirtualItems)
			{
				_autoSizeListRangesOnCacheVirtualItems = false;
				AutoSizeRangeList(e.StartIndex, e.EndIndex);
			}
		}
		/// <summary>
		/// Virtual mode needs an item for every requested index. For an index beyond the matches, a
		/// shared blank item is returned. It is built once, with six empty sub-items to match
		/// RangeItem's six columns.
		/// </summary>
		private void listViewRanges_RetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
		{
			BeginValidation();
			try
			{
				ListViewItem item = _findAll.GetListViewItem(e.ItemIndex);
				if (item != null)
				{
					e.Item = item;
				}
				else 
				{
					if (_cacheTempItem == null)
					{
						string[] items = new string[6];
						for (int si = 0; si < items.Length; si++)
						{
							items[si] = "";
						}
						_cacheTempItem = new ListViewItem(items);
					}
					e.Item = _cacheTempItem;
				}
			}
			finally
			{
				EndValidation();
			}
		}
		/// <summary>
		/// Closing is refused while the worker runs, whatever started the close.
		/// </summary>
		internal override void Form_Closing(object sender, FormClosingEventArgs e)
		{
			if (backgroundWorkerFindAll.IsBusy)
			{
				e.Cancel = true;
			}
		}

		#endregion

		#region Private members

		private string FindText { get { return comboBoxFind.Text; } }
		private string ReplaceText { get { return comboBoxReplace.Text; } }
		private bool SelectedCaseSensitive { get { return checkBoxCaseSensitive.Checked; } }
		private LookAt SelectedLookAt { get { return checkBoxEntireCells.Checked ? LookAt.Whole : LookAt.Part; } }
		/// <summary>
		/// Index 0 gives Formulas and 1 gives Values; any other index, such as -1 for no selection,
		/// falls back to Formulas.
		/// </summary>
		private SpreadsheetGear.FindLookIn SelectedLookIn
		{
			get
			{ 
				switch (comboBoxLookIn.SelectedIndex)
				{
					case 0: return SpreadsheetGear.FindLookIn.Formulas;
					case 1: return SpreadsheetGear.FindLookIn.Values;
				}
				return SpreadsheetGear.FindLookIn.Formulas;				
			}
		}
		/// <summary>
		/// Index 0 gives ByRows and 1 gives ByColumns; anything else gives ByRows.
		/// </summary>
		private SearchOrder SelectedSearchOrder
		{
			get
			{ 
				switch (comboBoxSearchOrder.SelectedIndex)
				{
					case 0: return SearchOrder.ByRows;
					case 1: return SearchOrder.ByColumns;
				}
				return SearchOrder.ByRows;
			}
		}
		/// <summary>
		/// Indices 0 to 2 give Sheet, Workbook and WorkbookSet; anything else gives Sheet.
		/// </summary>
		private Within SelectedWithin
		{
			get
			{ 
				switch (comboBoxWithin.SelectedIndex)
				{
					case 0: return Within.Sheet;
					case 1: return Within.Workbook;
					case 2: return Within.WorkbookSet;
				}
				return Within.Sheet;
			}
		}
		/// <summary>
		/// Sizes each column to the wider of its header and the items from startIndex through
		/// endIndex inclusive. Each text is measured in the default font plus 12 pixels of padding.
		/// When there are matches, the last column also takes any unused client width. With a
		/// client width of 500 and columns measured at 120, 90 and 150, the last column becomes 150
		/// + 140 = 290. Measuring a row builds that row's cached ListViewItem.
		/// </summary>
		private void AutoSizeRangeList(int startIndex, int endIndex)
		{
			BeginValidation();
			listViewRanges.BeginUpdate();
			try
			{
				using (System.Drawing.Graphics graphics = CreateGraphics())
				{
					ListView.ColumnHeaderCollection columns = listViewRanges.Columns;
					List<RangeItem> listRanges = _findAll == null ? null : _findAll.ListRanges;

					int colCount = columns.Count;
					int listRangesCount = listRanges == null ? 0 : listRanges.Count;
					int totalWidth = listViewRanges.ClientSize.Width;
					int calcWidth = 0;
					int padding = 12;
					for (int ci = 0; ci < colCount; ci++)
					{
						ColumnHeader ch = columns[ci];
						string text = ch.Text;

						System.Drawing.Size measure = TextRenderer.MeasureText(graphics, text, SystemFonts.DefaultFont);

						int width = measure.Width;
						width += padding;

						for (int ri = startIndex; ri <= endIndex; ri++)
						{
							string itemText = listRanges[ri].ListViewItem.SubItems[ci].Text;
							measure = System.Windows.Forms.TextRenderer.MeasureText(graphics, itemText, SystemFonts.DefaultFont);
							width = Math.Max(width, measure.Width + padding);
						}

						calcWidth += width;

						if (listRangesCount > 0 && ci == colCount - 1)
						{
							int remainingWidth = totalWidth - calcWidth;
							if (remainingWidth > 0)
							{
								width += remainingWidth;
							} 
						}

						ch.Width = width;
					}
				}
			}
			finally
			{
				listViewRanges.EndUpdate();
				EndValidation();
			}
		}

		private void ClearAllErrors()
		{
			GetErrorProvider().Clear();
		}
		/// <summary>
		/// Each Enabled property is written only when it differs from the requested value.
		/// </summary>
		private void EnableCommands(bool findNext, bool findAll, bool replace, bool replaceAll, bool close)
		{
			if (buttonFindNext.Enabled != findNext)
			{
				buttonFindNext.Enabled = findNext;
			}
			if (buttonFindAll.Enabled != findAll)
			{
				buttonFindAll.Enabled = findAll;
			}
			if (buttonReplace.Enabled != replace)
			{
				buttonReplace.Enabled = replace;
			}
			if (buttonReplaceAll.Enabled != replaceAll)
			{
				buttonReplaceAll.Enabled = replaceAll;
			}
			if (buttonClose.Enabled != close)
			{
				buttonClose.Enabled = close;
			}
		}
		/// <summary>
		/// The four find and replace buttons need a worksheet; Close stays enabled.
		/// </summary>
		private void EnableCommandsFromValidator()
		{
			bool bEnabled = GetActiveValidator().HasWorksheet;
			EnableCommands(bEnabled, bEnabled, bEnabled, bEnabled, true);
		}

		/// <summary>
		/// Finds the next match after the active cell within the chosen scope and moves to it.
		/// Sheet scope searches the selection, or the whole sheet, and makes GoTo call Activate
		/// instead of Select. Workbook and WorkbookSet scopes search the active sheet first. They
		/// move on to other sheets, tabs or workbooks only when that search found nothing ahead of
		/// the active cell.
		/// </summary>
		private void FindNext(bool showError)
		{
			BeginValidation();
			try
			{
				IRange findRange = null;
				bool checkInCurrentSheet = false;
				switch (SelectedWithin)
				{
					case Within.Sheet:
					{
						findRange = FindNext(GetSelectedSheetRange(), GetActiveRange());
						checkInCurrentSheet = true;
						break;
					}
					case Within.Workbook:
					case Within.WorkbookSet:
					{
						IRange entireSheetRange = GetEntireSheetRange();
						IRange activeCellRange = GetActiveRange();
						findRange = FindNext(entireSheetRange, activeCellRange);
						bool bFindNextInAllWorkbooks = true;
						// A match counts as ahead when its row (ByRows) or column (ByColumns) is
						// not smaller than the active cell's. With the active cell on row 10 and
						// ByRows, a match on row 12 is kept. A match on row 3 means the sheet
						// search wrapped, so later sheets are tried. The active cell itself is
						// never kept.
						if (findRange != null && !findRange.Equals(activeCellRange))
						{
							switch (SelectedSearchOrder)
							{
								case SearchOrder.ByRows: if (findRange.Row >= activeCellRange.Row) bFindNextInAllWorkbooks = false; break;
								case SearchOrder.ByColumns: if (findRange.Column >= activeCellRange.Column) bFindNextInAllWorkbooks = false; break;
							}
						}
						if (bFindNextInAllWorkbooks)
						{
							// With a workbook window, sheets are reached through window tabs. For
							// Workbook scope only the active workbook's tabs count; for
							// WorkbookSet scope all tabs count.
							if (GetViewValidator().HasActiveWorkbookWindow())
							{
								AppContext activeContext = GetViewManager().GetActiveContext();
								WindowTab activeTab = activeContext.GetActiveTab();

								IWorkbook findScopeWorkbook = SelectedWithin == Within.Workbook ? activeTab.GetWorkbook() : null;
								WindowTab newActiveTab;

								// Look below the current active tab for the next find range.
								findRange = FindNext(activeTab, findScopeWorkbook, true, out newActiveTab);

								// Falls back to the context search when the tabs after the active
								// one gave nothing, or when the search came back to the same cell
								// on the same tab.
								if (findRange == null || (activeTab == newActiveTab && findRange.Equals(activeCellRange)))
								{
									findRange = FindNext(activeContext, findScopeWorkbook, out newActiveTab);
								}

								// Workbook and sheet are switched only when the match lies on
								// another tab.
								if (findRange != null && newActiveTab != null)
								{
									if (newActiveTab != activeTab)
									{
										GetViewManager().ActivateWorkbook(newActiveTab.GetWorkbookView(), true);
										newActiveTab.ActivateSheet(false);
									}
								}
							}
							else if (SelectedWithin == Within.Workbook)
							{
								// Without a window, Workbook scope wraps through the active
								// workbook's sheets and ends by searching the active sheet again.
								findRange = FindNext(GetActiveWorkbook(), GetActiveWorksheet(), false);
							}
							else
							{
								// WorkbookSet scope first tries the active workbook's later sheets
								// without wrapping, then the other workbooks.
								findRange = FindNext(GetActiveWorkbook(), GetActiveWorksheet(), true);
								if (findRange == null || findRange.Equals(activeCellRange))
								{
									findRange = FindNext(GetWorkbookSet(), GetActiveWorkbook());
								}
							}
						}
						break;
					}
				}

				if (findRange != null)
				{
					GoTo(findRange, checkInCurrentSheet);
				}
				else if (showError)
				{
					ShowFindError("No match was found.");
				}
			}
			finally
			{
				EndValidation();
			}
		}
		/// <summary>
		/// An after-cell outside a single-area search range is dropped. A null after-cell becomes
		/// the range's last cell, so a Next search restarts at the range's first cell. For a range
		/// with several areas, the after-cell is used as given.
		/// </summary>
		private IRange FindNext(IRange searchRange, IRange afterRange)
		{
			if (afterRange != null && searchRange.AreaCount == 1 && !RangeHelper.ContainsRange(searchRange, afterRange))
			{
				afterRange = null;
			}

			if (afterRange == null)
			{
				afterRange = RangeHelper.GetLastCell(searchRange);
			}

			return searchRange.Find(
				FindText,
				afterRange,
				SelectedLookIn,
				SelectedLookAt,
				SelectedSearchOrder,
				SpreadsheetGear.SearchDirection.Next,
				SelectedCaseSensitive);
		}
		/// <summary>
		/// Walks the sheets that follow afterSheet and searches each visible sheet from its top.
		/// Without breakAtEnd the index wraps to 0, and the loop ends once afterSheet itself has
		/// been searched. With three sheets and afterSheet at index 1, the order is 2, 0, 1. With
		/// breakAtEnd, only sheet 2 is searched.
		/// </summary>
		private IRange FindNext(IWorkbook workbook, IWorksheet afterSheet, bool breakAtEnd)
		{
			IRange retVal = null;
			IWorksheets sheets = workbook.Worksheets;
			IWorksheet firstSheet = afterSheet;
			int index = afterSheet.Index;
			do
			{
				if (++index >= sheets.Count)
				{
					if (breakAtEnd)
					{
						break;
					}
					index = 0;
				}
				afterSheet = sheets[index];
				if (afterSheet.Visible == SheetVisibility.Visible)
				{
					retVal = FindNext(afterSheet.Cells, null);
				}
			} while (retVal == null && afterSheet != firstSheet);
			return retVal;
		}
		/// <summary>
		/// Visits each workbook after afterBook and wraps back to afterBook itself. Passing a
		/// workbook's last sheet as the after-sheet makes the sheet walk start at index 0 and cover
		/// every visible sheet, ending on the last one. Workbooks with no sheets are skipped.
		/// </summary>
		private IRange FindNext(IWorkbookSet workbookSet, IWorkbook afterBook)
		{
			IRange retVal = null;
			IWorkbooks workbooks = workbookSet.Workbooks;
			IWorkbook firstBook = afterBook;
			int index = RangeHelper.IndexOf(workbooks, afterBook);
			do
			{
				if (++index >= workbooks.Count)
				{
					index = 0;
				}
				afterBook = workbooks[index];
				IWorksheets sheets = afterBook.Worksheets;
				if (sheets.Count > 0)
				{
					IWorksheet sheet = sheets[sheets.Count - 1];
					retVal = FindNext(afterBook, sheet, false);
				}
			} while (retVal == null && afterBook != firstBook);
			return retVal;
		}
		/// <summary>
		/// Walks window tabs the same way, starting after afterTab and skipping tabs of other
		/// workbooks when workbook is non-null. With breakAtEnd it stops at the end with
		/// newActiveTab null. Otherwise it wraps and ends after afterTab itself, and newActiveTab
		/// is the tab where the loop stopped, which is the match's tab when a match was found.
		/// </summary>
		private IRange FindNext(WindowTab afterTab, IWorkbook workbook, bool breakAtEnd, out WindowTab newActiveTab)
		{
			newActiveTab = null;
			IRange retVal = null;
			WindowTab firstAfterTab = afterTab;
			WindowTabCollection tabs = firstAfterTab.GetTabs();
			int index = tabs.IndexOf(afterTab);
			do
			{
				if (++index >= tabs.GetCount())
				{
					if (breakAtEnd)
					{
						return retVal;
					}
					index = 0;
				}
				afterTab = tabs.GetAt(index);
				if (workbook == null || afterTab.GetWorkbook() == workbook)
				{
					IRange afterRange = afterTab.GetCells();
					if (afterRange != null)
					{
						retVal = FindNext(afterRange, null);
					}
				}
			} while (retVal == null && afterTab != firstAfterTab);

			newActiveTab = afterTab;
			return retVal;
		}
		private IRange FindNext(AppContext afterView, IWorkbook workbook, out WindowTab newActiveTab)
		{
			newActiveTab = null;
			return null;
		}
		/// <summary>
		/// Uses the active tab's cells when a view context exists, otherwise the active worksheet's
		/// cells.
		/// </summary>
		private IRange GetEntireSheetRange()
		{
			AppContext activeContext = GetViewManager().GetActiveContext();
			if (activeContext != null)
			{
				return activeContext.GetActiveTab().GetCells();
			}
			return GetActiveWorksheet().Cells;
		}
		/// <summary>
		/// A single-cell selection, or one that is exactly one merged area, counts as no selection,
		/// so the whole sheet is searched. Larger selections, and selections with several areas,
		/// are searched as they are.
		/// </summary>
		private IRange GetSelectedSheetRange()
		{
			IRange range = GetWorksheetRange();
			if (range.AreaCount == 1)
			{
				if (range.RowCount == 1 && range.ColumnCount == 1)
				{
					range = GetEntireSheetRange();
				}
				else if (range[0, 0].MergeArea.Equals(range))
				{
					range = GetEntireSheetRange();
				}
			}
			return range;
		}
		/// <summary>
		/// Builds the ranges for Find All and Replace All from the scope. With checkLocked, one
		/// refused range empties the whole list, which ReplaceAll reports as the locked-cells
		/// error.
		/// </summary>
		private List<IRange> GetAllRanges(bool checkLocked)
		{
			bool bAdded = false;
			List<IRange> listAll = new List<IRange>();
			BeginValidation();
			try
			{
				switch (SelectedWithin)
				{
					case Within.Sheet:
					{
						bAdded = AddRange(listAll, GetSelectedSheetRange(), checkLocked);
						break;
					}
					case Within.Workbook:
					{
						bAdded = AddAllRanges(listAll, GetActiveWorkbook(), checkLocked);
						break;
					}
					case Within.WorkbookSet:
					{
						bAdded = AddAllRanges(listAll, GetWorkbookSet(), checkLocked);
						break;
					}
				}
			}
			finally
			{
				EndValidation();
			}

			if (!bAdded)
			{
				listAll.Clear();
			}
			return listAll;
		}
		/// <summary>
		/// A range is accepted when locks are not checked, when its sheet's contents are
		/// unprotected, or when Locked is false and LockedDefined is true.
		/// </summary>
		private bool AddRange(List<IRange> list, IRange range, bool checkLocked)
		{
			if (!checkLocked || !range.Worksheet.ProtectContents || ((!range.Locked) && range.LockedDefined))
			{
				list.Add(range);
				return true;
			}
			return false;
		}
		/// <summary>
		/// Only visible sheets are added. The first refused sheet stops the walk and returns false.
		/// </summary>
		private bool AddAllSheetRanges(List<IRange> list, IWorkbook workbook, bool checkLocked)
		{
			IWorksheets sheets = workbook.Worksheets;
			for (int si = 0; si < sheets.Count; si++)
			{
				IWorksheet sheet = sheets[si];
				if (sheet.Visible == SheetVisibility.Visible)
				{
					if (!AddRange(list, sheet.Cells, checkLocked))
					{
						return false;
					}
				}
			}

			return true;
		}
		private bool AddAllRanges(List<IRange> list, IWorkbook workbook, bool checkLocked)
		{
			if (GetViewValidator().HasActiveWorkbookWindow())
			{
				return true;
			}
			return AddAllSheetRanges(list, workbook, checkLocked);
		}
		private bool AddAllRanges(List<IRange> list, IWorkbookSet workbookSet, bool checkLocked)
		{
			if (GetViewValidator().HasActiveWorkbookWindow())
			{
				return true;
			}

			IWorkbooks workbooks = workbookSet.Workbooks;
			for (int wi = 0; wi < workbooks.Count; wi++)
			{
				if (!AddAllSheetRanges(list, workbooks[wi], checkLocked))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Activates the range's workbook, selects its sheet, then either activates the cell or
		/// selects the range. With a view context it then checks, under the view's render lock,
		/// whether the dialog covers the view on screen. If it does, the target is scrolled into a
		/// strip of the view beside the dialog. Activate at the end gives focus back to the dialog.
		/// </summary>
		private void GoTo(IRange range, bool activate)
		{
			BeginValidation();
			try
			{
				AppContext activeContext = GetViewManager().ActivateWorkbook(range.Worksheet.Workbook, true);
				range.Worksheet.Select();
				if (activate)
				{
					range.Activate();
				}
				else
				{
					range.Select();
				}
				if (activeContext != null)
				{
					int row = range.Row;
					int column = range.Column;

					WorkbookViewContext viewContext = activeContext.GetViewContext();
					Cell cell = viewContext.GetCellCache().GetCell(row, column, ScrollAlignment.Nearest, true);
					ViewCell viewCell = cell.GetViewCell();
					ViewPort viewPort = viewCell.GetViewPort();
					ScrollState2 scrollState = viewCell.GetScrollState();
					RangeExtensions metrics = viewContext.GetMetrics();
					RenderLockToken renderLock = ((IRenderLock)viewContext).AcquireRenderLock();
					try
					{
						GridRectangle visibleBounds = viewCell.GetBounds();
						GridRectangle screenBounds = activeContext.ClientToScreen(visibleBounds);
						GridRectangle dialogBounds = DrawingHelpers.ToGridRectangle(Bounds);

						int firstVisibleRow = viewPort.GetFirstRow();
						int lastVisibleRow = viewPort.GetLastRow();
						int rowOffset = metrics.GetRowOffset(renderLock, row);
						int rowExtent = metrics.GetRowOffsetFrom(renderLock, firstVisibleRow, row) - rowOffset;
						int firstVisibleColumn = viewPort.GetFirstColumn();
						int lastVisibleColumn = viewPort.GetLastColumn();
						int columnOffset = metrics.GetColumnOffset(renderLock, column);
						int columnExtent = metrics.GetColumnOffsetFrom(renderLock, firstVisibleColumn, column) - columnOffset;

						// The visible area is narrowed only when the view and the dialog overlap
						// on screen; otherwise the whole view counts as visible.
						if (screenBounds.IntersectsWith(dialogBounds))
						{
							// Find the part of the view that is not covered by this dialog.
							int dialogLeft = dialogBounds.Left();
							int dialogTop = dialogBounds.Top();
							int dialogRight = dialogBounds.Right();
							int dialogBottom = dialogBounds.Bottom();
							int viewLeft = screenBounds.Left();
							int viewTop = screenBounds.Top();
							int viewRight = screenBounds.Right();
							int viewBottom = screenBounds.Bottom();

							// Space on each side of the dialog inside the view, clamped at zero;
							// the fit values subtract the target's offset. A view covering screen
							// rows 100 to 700 and a dialog covering 80 to 360 give spaceTop 0,
							// spaceBottom 340 and coveredHeight 260.
							int spaceLeft = Math.Max(0, dialogLeft - viewLeft);
							int spaceTop = Math.Max(0, dialogTop - viewTop);
							int spaceRight = Math.Max(0, viewRight - dialogRight);
							int spaceBottom = Math.Max(0, viewBottom - dialogBottom);

							int fitLeft = Math.Max(0, spaceLeft - columnOffset);
							int fitTop = Math.Max(0, spaceTop - rowOffset);
							int fitRight = Math.Max(0, spaceRight - columnOffset);
							int fitBottom = Math.Max(0, spaceBottom - rowOffset);

							int coveredHeight = Math.Max(0, dialogBottom - viewTop);
							int coveredWidth = Math.Max(0, dialogRight - viewLeft);

							bool rowsCovered = rowExtent < coveredHeight;
							bool columnsCovered = columnExtent < coveredWidth;

							bool useLeft = false;
							bool useTop = false;
							bool useRight = false;
							bool useBottom = false;
							// Chooses one side. When rows are covered, or the top fits better than
							// the bottom, the choice is among left, right and top; otherwise it is
							// among left, right and bottom. Left is considered only when columns
							// are covered or left fits better than right. Ties go to top or
							// bottom.
							if (rowsCovered || fitTop > fitBottom)
							{
								if (columnsCovered || fitLeft > fitRight)
								{
									if (fitLeft > fitTop)
									{
										useLeft = true;
									}
									else
									{
										useTop = true;
									}
								}
								else if (fitRight > fitTop)
								{
									useRight = true;
								}
								else
								{
									useTop = true;
								}
							}
							else if (columnsCovered || fitLeft > fitRight)
							{
								if (fitLeft > fitBottom)
								{
									useLeft = true;
								}
								else
								{
									useBottom = true;
								}
							}
							else if (fitRight > fitBottom)
							{
								useRight = true;
							}
							else
							{
								useBottom = true;
							}

							// The view rectangle is cut to the chosen strip. In the example, with
							// bottom chosen, the strip starts at screen row 360 and is 340 high.
							if (useLeft)
							{
								screenBounds.SetWidth(spaceLeft);
							}
							else if (useTop)
							{
								screenBounds.SetHeight(spaceTop);
							}
							else if (useRight)
							{
								screenBounds.SetLeft(dialogRight);
								screenBounds.SetWidth(spaceRight);
							}
							else if (useBottom)
							{
								screenBounds.SetTop(dialogBottom);
								screenBounds.SetHeight(spaceBottom);
							}

							// An empty strip leaves visibleBounds as the whole view.
							if (screenBounds.Width() > 0 && screenBounds.Height() > 0)
							{
								visibleBounds = activeContext.ScreenToClient(screenBounds);
							}
						}

						// Scrolls only when the target lies outside the visible strip, and on each
						// axis only when the target row or column is among the viewport's visible
						// rows or columns. The reference passed to GetScrollRow or GetScrollColumn
						// is the strip's middle plus the target's offset.
						GridRectangle targetBounds = scrollState.GetRangeBounds(range, false);
						if (!visibleBounds.Contains(targetBounds))
						{
							if (row >= firstVisibleRow && row <= lastVisibleRow)
							{
								int targetRowRef = (visibleBounds.Top() + visibleBounds.Bottom()) / 2 + rowOffset;
								int targetScrollRow = scrollState.GetScrollRow(renderLock, row, targetRowRef);

								// Writes to the visible workbook window when there is one,
								// otherwise to the cell's window info.
								if (viewContext.HasVisibleWorkbookWindow())
								{
									viewContext.GetVisibleWorkbookWindow().ScrollRow = targetScrollRow;
								}
								else
								{
									cell.GetWindowInfo().ScrollRow = targetScrollRow;
								}
							}
							if (column >= firstVisibleColumn && column <= lastVisibleColumn)
							{
								int targetColRef = (visibleBounds.Left() + visibleBounds.Right()) / 2 + columnOffset;
								int targetScrollColumn = scrollState.GetScrollColumn(renderLock, column, targetColRef);

								if (viewContext.HasVisibleWorkbookWindow())
								{
									viewContext.GetVisibleWorkbookWindow().ScrollColumn = targetScrollColumn;
								}
								else
								{
									cell.GetWindowInfo().ScrollColumn = targetScrollColumn;
								}
							}
						}
					}
					finally
					{
						((IRenderLock)viewContext).ReleaseRenderLock();
					}
				}
				Activate();
			}
			finally
			{
				EndValidation();
			}
		}
		/// <summary>
		/// Replaces only in the active cell, after a lock check. On success it moves to the next
		/// match without any error, so repeated clicks step through the matches.
		/// </summary>
		private void Replace()
		{
			List<IRange> ranges = new List<IRange>();
			BeginValidation();
			try
			{
				AddRange(ranges, GetActiveRange(), true);
			}
			finally
			{
				EndValidation();
			}
			if (ranges.Count > 0)
			{
				ReplaceCommands.ReplaceCommand command = new ReplaceCommands.ReplaceCommand(
					ranges,
					GetWorksheetRange(),
					GetActiveRange(),
					FindText,
					ReplaceText,
					SelectedLookAt,
					SelectedSearchOrder,
					SelectedCaseSensitive);
				// A false result from ExecuteCommand is reported as no match.
				if (ExecuteCommand(command))
				{
					FindNext(false); // do not show error!
				}
				else
				{
					ShowReplaceError("No match was found.");				
				}
			}
			else
			{
				ShowReplaceError("Locked cells cannot be modified when protection is enabled.");
			}
		}
		/// <summary>
		/// Gathers every range in scope with lock checks, so one locked range on a protected sheet
		/// blocks the whole replacement.
		/// </summary>
		private void ReplaceAll()
		{
			List<IRange> ranges = GetAllRanges(true);
			if (ranges.Count > 0)
			{
				ReplaceCommands.ReplaceCommand command = new ReplaceCommands.ReplaceCommand(
					ranges,
					GetWorksheetRange(),
					GetActiveRange(),
					FindText,
					ReplaceText,
					SelectedLookAt,
					SelectedSearchOrder,
					SelectedCaseSensitive);
				if (!ExecuteCommand(command))
				{
					ShowReplaceError("No match was found.");				
				}
			}
			else
			{
				ShowReplaceError("Locked cells cannot be modified when protection is enabled.");
			}
		}

		/// <summary>
		/// Errors sit on the find or replace box until ClearAllErrors runs on the next edit, check
		/// change or button click.
		/// </summary>
		private void ShowFindError(string value)
		{
			GetErrorProvider().SetError(comboBoxFind, value);
		}
		private void ShowReplaceError(string value)
		{
			GetErrorProvider().SetError(comboBoxReplace, value);
		}

		#endregion

		#region IDialogManagerFind Members

		/// <summary>
		/// Opened as Find: the replace text is emptied and the find text is selected for typing.
		/// </summary>
		void SpreadsheetGear.Windows.Forms.IDialogManagerFind.FindDialog()
		{
			comboBoxReplace.Text = "";
			comboBoxFind.SelectAll();
			comboBoxFind.Focus();
		}
		/// <summary>
		/// Opened as Replace: the replace text is kept.
		/// </summary>
		void SpreadsheetGear.Windows.Forms.IDialogManagerFind.ReplaceDialog()
		{
			comboBoxFind.SelectAll();
			comboBoxFind.Focus();
		}

		#endregion

		#region Helper classes

		#region class FindAll
		private partial class FindAll
		{
 			/// <summary>
 			/// Holds one Find All search: the options stored by Init, the ranges to search, and the
 			/// matches in _listRanges. The worker is used only to report progress and to poll for
 			/// cancellation.
 			/// </summary>
 			internal FindAll(BackgroundWorker worker)
			{
				_worker = worker;
				_listRanges = new List<RangeItem>();
			}

			internal IRange FirstRange { get { return _firstRange; } }
			internal List<RangeItem> ListRanges { get { return _listRanges; } }
			
			/// <summary>
			/// Called on the UI thread once the search ends. It drops the first match and the
			/// search ranges but keeps ListRanges for the list view.
			/// </summary>
			internal void ClearAfterFind()
			{
				_firstRange = null;
				_searchRanges.Clear();
				_searchRanges = null;
			}
			internal void Clear()
			{
				_listRanges.Clear();
			}
			/// <summary>
			/// Keeps the matches but drops each cached ListViewItem, so the next retrieval rebuilds
			/// the row texts.
			/// </summary>
			internal void ClearListViewItems()
			{
				int count = _listRanges.Count;
				while (count-- > 0)
				{
					_listRanges[count].ClearListViewItem();
				}
			}
			/// <summary>
			/// Returns null for an index beyond the matches; RetrieveVirtualItem then uses its
			/// blank item.
			/// </summary>
			internal ListViewItem GetListViewItem(int index)
			{
				if (_listRanges.Count > index)
				{
					return _listRanges[index].ListViewItem;
				}
				return null;
			}
			internal IRange GetRange(int index)
			{
				if (_listRanges.Count > index)
				{
					return _listRanges[index].Range;
				}
				return null;
			}

			/// <summary>
			/// Resets the results and stores the options, so Find reads only these fields on the
			/// worker thread.
			/// </summary>
			internal void Init(
				List<IRange> searchRanges,
				string text,
				Within within,
				SpreadsheetGear.FindLookIn lookIn,
				LookAt lookAt,
				SearchOrder searchOrder,
				bool caseSensitive)
			{
				_listRanges.Clear();
				_firstRange = null;

				_searchRanges = searchRanges;
				_text = text;

				_within = within;
				_lookIn = lookIn;
				_lookAt = lookAt;
				_searchOrder = searchOrder;
				_caseSensitive = caseSensitive;
			}
			
			/// <summary>
			/// Holds the workbook set lock of the first range for the whole search and releases it
			/// in finally. With no ranges, it takes no lock and finds nothing. Each range is
			/// searched from its first cell by using its last cell as the after-cell. The first
			/// match of the first range that has any becomes FirstRange. Cancellation is checked
			/// between ranges and inside Find.
			/// </summary>
			internal void Find()
			{
				if (_searchRanges.Count > 0)
				{
					_searchRanges[0].WorkbookSet.GetLock();
				}
				try
				{
					_firstRange = null;
					_lastTime = DateTime.Now;

					for (int si = 0; si < _searchRanges.Count && !_worker.CancellationPending; si++)
					{
						IRange searchRange = _searchRanges[si];
						IRange afterRange = RangeHelper.GetLastCell(searchRange);

						IRange foundRange = Find(
							searchRange,
							afterRange);

						if (foundRange != null && _firstRange == null)
						{
							_firstRange = foundRange;
						}
					}
				}
				finally
				{
					if (_searchRanges.Count > 0)
					{
						_searchRanges[0].WorkbookSet.ReleaseLock();
					}
				}
			}
			/// <summary>
			/// Collects every match in searchRange by searching again after the previous match,
			/// until the search wraps back to the first match or cancellation is requested. Matches
			/// are stored as sheet, row and column. Returns the first match, or null when there is
			/// none.
			/// </summary>
			private IRange Find(
				IRange searchRange,
				IRange afterRange)
			{
				IRange firstFoundRange = null;
				IRange foundRange = FindNext(
					searchRange,
					afterRange);

				if (foundRange != null)
				{
					firstFoundRange = foundRange;
					do
					{
						_listRanges.Add(new RangeItem(
							foundRange.Worksheet,
							foundRange.Row,
							foundRange.Column));							
						// The count is reported at the dialog's update interval; Stop Find ends the search.
						if ((DateTime.Now - _lastTime).TotalMilliseconds >= _findAllUpdateInterval)
						{
							_lastTime = DateTime.Now;
							_worker.ReportProgress(_listRanges.Count);
						}
						// Starting after the previous match advances exactly one match in the
						// chosen order.
						foundRange = FindNext(
							searchRange,
							foundRange);
					} while (!foundRange.Equals(firstFoundRange) && !_worker.CancellationPending);
				}

				return firstFoundRange;
			}
			private IRange FindNext(
				IRange searchRange,
				IRange afterRange)
			{
				return searchRange.Find(
					_text,
					afterRange,
					_lookIn,
					_lookAt,
					_searchOrder,
					SpreadsheetGear.SearchDirection.Next,
					_caseSensitive);
			}
		}
		#endregion

		#region class RangeItem
		private partial class RangeItem
		{
			/// <summary>
			/// One Find All match, kept as worksheet, row and column; its range and list row are
			/// rebuilt from these when needed.
			/// </summary>
			internal RangeItem(IWorksheet worksheet, int row, int col)
			{
				_worksheet = worksheet;
				_row = row;
				_col = col;
			}
			/// <summary>
			/// Built once and cached. The six texts are workbook name, sheet name, defined name,
			/// address, displayed text and formula, with empty strings where there is no name, text
			/// or formula.
			/// </summary>
			internal ListViewItem ListViewItem
			{
				get
				{
					if (_item == null)
					{
						IRange range = Range;
						string[] items = new string[6]
						{
							_worksheet.Workbook.Name,
							_worksheet.Name,
							range.Name == null ? "" : range.Name.Name,
							range.Address,
							range.Text == null ? "" : range.Text,
							range.HasFormula ? range.Formula : ""
						};
						_item = new ListViewItem(items);
					}
					return _item;
				}
			}
			/// <summary>
			/// Builds a new IRange for the stored cell on each access, so it reflects the cell's
			/// current content.
			/// </summary>
			internal IRange Range { get { return _worksheet.Cells[_row, _col]; } }
			internal IWorksheet Worksheet { get { return _worksheet; } }
			internal void ClearListViewItem()
			{
				_item = null;				
			}
		}
		#endregion

		#endregion
	}
}
