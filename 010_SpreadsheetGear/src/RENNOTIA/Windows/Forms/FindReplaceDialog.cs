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
	
	internal partial class FindReplaceDialog : DialogFormBase, IFindReplaceDialog
	{
		#region Constructor

		internal FindReplaceDialog(IWorkbookSet workbookSet) : base(workbookSet)
		{
			InitializeComponent();

			timerFindAll = new Timer();
			timerFindAll.Enabled = false;
			timerFindAll.Interval = _findAllUpdateInterval;
			timerFindAll.Tick += new EventHandler(timerFindAll_Tick);

			backgroundWorkerFindAll = new BackgroundWorker();
			backgroundWorkerFindAll.WorkerReportsProgress = true;
			backgroundWorkerFindAll.WorkerSupportsCancellation = true;
			backgroundWorkerFindAll.DoWork += new DoWorkEventHandler(backgroundWorkerFindAll_DoWork);
			backgroundWorkerFindAll.ProgressChanged += new ProgressChangedEventHandler(backgroundWorkerFindAll_ProgressChanged);
			backgroundWorkerFindAll.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorkerFindAll_RunWorkerCompleted);
		}
		/// <summary>
		/// Escape cancels a running Find All. It closes the dialog only when no worker is busy and
		/// is always treated as handled.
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
		/// Returns true for state changes the dialog must revalidate on. Sheet and workbook closes
		/// clear the result list, because the stored sheets may be gone; other changes rebuild only
		/// the cached row text.
		/// </summary>
		internal override bool CheckUIStateChange(KeyInputArgs e)
		{
			switch (e.GetCode())
			{
				case KeyCode2.Selection:
					InvalidateFlagRangeListText();
					return true;
				case KeyCode2.ActiveCell:
					switch (e.GetSourceKind())
					{
						case UiStateSourceKind.Left:
						case UiStateSourceKind.Right:
						case UiStateSourceKind.Home:
						case UiStateSourceKind.End:
							InvalidateFlagRangeListText();
							return true;
					}
					break;
				case KeyCode2.ActiveSheet:
					switch (e.GetFocusKind())
					{
						case UiStateFocusKind.Change:
							InvalidateFlagRangeListText();
							return true;
						case UiStateFocusKind.Close:
							InvalidateFlagRangeListClear();
							return true;
					}
					break;
				case KeyCode2.ExcelState:
					InvalidateFlagRangeListText();
					return true;
				case KeyCode2.Protection:
					switch (e.GetEditKind())
					{
						case UiStateEditKind.SheetContents:
						case UiStateEditKind.SheetObjects:
							InvalidateFlagRangeListText();
							return true;
						case UiStateEditKind.WorkbookWindow:
							InvalidateFlagRangeListClear();
							return true;
					}
					break;
				case KeyCode2.WorkbookClose:
					InvalidateFlagRangeListClear();
					return true;
				case KeyCode2.Api:
				case KeyCode2.SelectionControl:
				case KeyCode2.System:
				case KeyCode2.Undo:
				case KeyCode2.View:
				case KeyCode2.WorkbookSet:
					return true;
				case KeyCode2.CellChange:
					if (e.GetModifiers() == KeyModifiers.None)
					{
						return true;
					}
					break;
			}
			return false;
		}
		private void InvalidateFlagRangeListClear()
		{
			_flags |= RangeListFlags.ClearList;
		}
		private void InvalidateFlagRangeListText()
		{
			_flags |= RangeListFlags.UpdateText;
		}
		/// <summary>
		/// Applies the range-list change flags gathered by CheckUIStateChange. The flags are reset
		/// at the end, so each change is applied once.
		/// </summary>
		internal override void ValidateUIStateEx()
		{
			EnableCommandsFromValidator();

			bool bEnabled = GetUIValidator().HasActiveSheet();
			bool bSetEnabled = listViewRanges.Enabled != bEnabled;
			bool bUpdateText;
			bool bClear;
			int count;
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
			// Clearing or resetting cached items is wrapped in BeginUpdate and EndUpdate so the
			// list redraws once.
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

		internal override void Form_Shown(object sender, EventArgs e)
		{
			AutoSizeRangeList(0, -1);
		}
		private void FindAll_Click(object sender, EventArgs e)
		{
			SpreadsheetUiHelpers.MoveTextToTopOfItems(comboBoxFind, _findReplaceListLimit);
			SpreadsheetUiHelpers.EnsureMinimumSize(this, SettingDefaultSize);
			
			ClearAllErrors();

			ToggleFindAll();
		}
		/// <summary>
		/// A non-null Tag marks a Find All run that shows progress; clicking again asks for
		/// cancellation.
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
				LockWorkbookSet();
				try
				{
					// Old results are cleared and the list view is resized to zero before the new
					// search replaces them.
					if (_findAll != null)
					{
						_findAll.Clear();
						SyncListRangeItems();
						_findAll = null;
					}
					List<IRange> ranges = GetAllRanges(false);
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

					// The search runs on the UI thread while the workbook set is locked; the
					// background worker handlers expect a FindAll as argument and result.
					_findAll.Find();
					FinishFindAll();
				}
				finally
				{
					UnlockWorkbookSet();
				}
			}
		}
		private void backgroundWorkerFindAll_DoWork(object sender, DoWorkEventArgs e)
		{
			FindAll findAll = (FindAll)e.Argument;
			findAll.Find();
			e.Result = findAll;
		}
		private void backgroundWorkerFindAll_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			_findAllCount = e.ProgressPercentage;
			CheckFindAllCancelMode();
		}
		/// <summary>
		/// Restores the idle button state and re-enables commands from the current sheet state.
		/// </summary>
		private void backgroundWorkerFindAll_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			timerFindAll.Enabled = false;
			_findAll = (FindAll)e.Result;
			FinishFindAll();
			buttonFindAll.Tag = null;
			buttonFindAll.Text = "Find All";
			labelFindAllCount.Text = "";
			labelFindAllCount.Visible = false;
			EnableCommandsFromValidator();
		}
		private void timerFindAll_Tick(object sender, EventArgs e)
		{
			CheckFindAllCancelMode();
		}
		/// <summary>
		/// The first progress report or tick switches the button to Stop Find and leaves only Find
		/// All enabled, so the search can still be cancelled.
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

		private void listViewRanges_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
		{
			ClearAllErrors();
			
			LockWorkbookSet();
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
				UnlockWorkbookSet();
			}
		}
		/// <summary>
		/// Column widths are fitted once per result set, from the first block of rows the list view
		/// asks for.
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
		/// Rows beyond the result list get a shared blank six-column item, because a virtual list
		/// must always be given an item.
		/// </summary>
		private void listViewRanges_RetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
		{
			LockWorkbookSet();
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
				UnlockWorkbookSet();
			}
		}
		/// <summary>
		/// Closing is refused while the worker runs, because its completion handler still uses the
		/// dialog's controls.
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
		/// The combo indexes follow the order of the designer items; an unknown index falls back to
		/// the first choice.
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
		/// Sizes each column to fit its header and the given rows plus 12 pixels of padding. The
		/// last column takes any leftover width when there are results. A range of 0 to -1 measures
		/// only the headers.
		/// </summary>
		private void AutoSizeRangeList(int startIndex, int endIndex)
		{
			LockWorkbookSet();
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
				UnlockWorkbookSet();
			}
		}

		private void ClearAllErrors()
		{
			GetErrorProvider().Clear();
		}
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
		private void EnableCommandsFromValidator()
		{
			bool bEnabled = GetUIValidator().HasActiveSheet();
			EnableCommands(bEnabled, bEnabled, bEnabled, bEnabled, true);
		}

		private void FindNext(bool showError)
		{
			LockWorkbookSet();
			try
			{
				IRange findRange = null;
				bool checkInCurrentSheet = false;
				switch (SelectedWithin)
				{
					case Within.Sheet:
					{
						findRange = FindNext(GetSelectedSheetRange(), GetActiveCellRange());
						checkInCurrentSheet = true;
						break;
					}
					case Within.Workbook:
					case Within.WorkbookSet:
					{
						IRange entireSheetRange = GetEntireSheetRange();
						IRange activeCellRange = GetActiveCellRange();
						findRange = FindNext(entireSheetRange, activeCellRange);
						bool bFindNextInAllWorkbooks = true;
						// When the match is at or after the active cell in search order, it is
						// still on this sheet. A wrapped match, or only the active cell itself,
						// means the search must move on to the next sheet or workbook.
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
							if (GetViewValidator().HasActiveWorkbookWindow())
							{
								AppContext activeContext = GetViewManager().GetActiveContext();
								WindowTab activeTab = activeContext.GetActiveTab();

								// A null workbook lets the tab search cross workbooks for the All
								// Workbooks scope.
								IWorkbook findScopeWorkbook = SelectedWithin == Within.Workbook ? activeTab.GetWorkbook() : null;
								WindowTab newActiveTab;

								// Look below the current active tab for the next find range.
								findRange = FindNext(activeTab, findScopeWorkbook, true, out newActiveTab);

								// No match, or wrapping back to the start cell on the same tab,
								// falls through to the wider search across the active context.
								if (findRange == null || (activeTab == newActiveTab && findRange.Equals(activeCellRange)))
								{
									findRange = FindNext(activeContext, findScopeWorkbook, out newActiveTab);
								}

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
								// Within one workbook the sheet search wraps back to the first
								// sheet, ending at the start sheet.
								findRange = FindNext(GetSelectedWorkbook(), GetSelectedWorksheet(), false);
							}
							else
							{
								// For all workbooks, stop at the last sheet so the search can
								// carry on into the next workbook instead of wrapping inside this
								// one.
								findRange = FindNext(GetSelectedWorkbook(), GetSelectedWorksheet(), true);
								if (findRange == null || findRange.Equals(activeCellRange))
								{
									findRange = FindNext(GetSelectedWorkbookSet(), GetSelectedWorkbook());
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
				UnlockWorkbookSet();
			}
		}
		private IRange FindNext(IRange searchRange, IRange afterRange)
		{
			// A single-area range that does not hold the start cell would make Find begin outside
			// its own range, so the search starts at the range's first cell instead. Multi-area
			// ranges keep the given start cell.
			if (afterRange != null && searchRange.AreaCount == 1 && !RangeHelper.ContainsRange(searchRange, afterRange))
			{
				afterRange = null;
			}

			if (afterRange == null)
			{
				afterRange = RangeHelper.GetFirstCell(searchRange);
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
		/// Steps through sheets after the given one, skipping sheets that are not visible. It ends
		/// on the first match, when the loop returns to the start sheet, or at the last sheet when
		/// breakAtEnd is set.
		/// </summary>
		private IRange FindNext(IWorkbook workbook, IWorksheet afterSheet, bool breakAtEnd)
		{
			IRange retVal = null;
			IWorksheets sheets = workbook.Worksheets;
			IWorksheet firstSheet = afterSheet;
			int index = afterSheet.Index;
			do
			{
				// Pre-increment: the start sheet itself is searched last, after all the others,
				// when the loop wraps.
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
		/// Cycles through the workbooks after the given one and ends back on it. Each workbook
		/// starts after its last sheet, so its first visible sheet is searched first.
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
					// With the last sheet as start, the first step of the sheet loop wraps to
					// index 0.
					IWorksheet sheet = sheets[sheets.Count - 1];
					retVal = FindNext(afterBook, sheet, false);
				}
			} while (retVal == null && afterBook != firstBook);
			return retVal;
		}
		/// <summary>
		/// Walks window tabs after the given tab; newActiveTab stays null when breakAtEnd ends the
		/// walk early.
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
		private IRange GetEntireSheetRange()
		{
			AppContext activeContext = GetViewManager().GetActiveContext();
			if (activeContext != null)
			{
				return activeContext.GetActiveTab().GetCells();
			}
			return GetSelectedWorksheet().Cells;
		}
		/// <summary>
		/// A single cell, or a selection that is exactly one merged area, means search the whole
		/// sheet, as spreadsheet programs do for find.
		/// </summary>
		private IRange GetSelectedSheetRange()
		{
			IRange range = GetSelectedRange();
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
		/// Builds the ranges to search or replace. With checkLocked, one protected and locked range
		/// makes the whole list empty, so nothing is changed.
		/// </summary>
		private List<IRange> GetAllRanges(bool checkLocked)
		{
			bool bAdded = false;
			List<IRange> listAll = new List<IRange>();
			LockWorkbookSet();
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
						bAdded = AddAllRanges(listAll, GetSelectedWorkbook(), checkLocked);
						break;
					}
					case Within.WorkbookSet:
					{
						bAdded = AddAllRanges(listAll, GetSelectedWorkbookSet(), checkLocked);
						break;
					}
				}
			}
			finally
			{
				UnlockWorkbookSet();
			}

			// A partial list is thrown away so Replace All never updates only some sheets.
			if (!bAdded)
			{
				listAll.Clear();
			}
			return listAll;
		}
		private bool AddRange(List<IRange> list, IRange range, bool checkLocked)
		{
			// A range is accepted when locking is not checked, the sheet is not protected, or the
			// range is explicitly unlocked.
			if (!checkLocked || !range.Worksheet.ProtectContents || ((!range.Locked) && range.LockedDefined))
			{
				list.Add(range);
				return true;
			}
			return false;
		}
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
			// With an active workbook window, nothing is added but true is returned, so the list
			// stays empty without signalling locked cells.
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

		private void GoTo(IRange range, bool activate)
		{
			LockWorkbookSet();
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
					// The metrics calls need the render lock; it is released in the finally block
					// even if scrolling throws.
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

						// Only when the dialog overlaps the view is the usable area shrunk;
						// otherwise the whole view counts as visible and nothing is scrolled
						// unless the cell is out of view.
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

							// Free space on each side of the dialog inside the view, clamped at
							// zero when the dialog reaches past that edge of the view.
							int spaceLeft = Math.Max(0, dialogLeft - viewLeft);
							int spaceTop = Math.Max(0, dialogTop - viewTop);
							int spaceRight = Math.Max(0, viewRight - dialogRight);
							int spaceBottom = Math.Max(0, viewBottom - dialogBottom);

							// How much of each free strip is left after the cell's offset; the
							// largest fit decides which side the cell should move to.
							int fitLeft = Math.Max(0, spaceLeft - columnOffset);
							int fitTop = Math.Max(0, spaceTop - rowOffset);
							int fitRight = Math.Max(0, spaceRight - columnOffset);
							int fitBottom = Math.Max(0, spaceBottom - rowOffset);

							int coveredHeight = Math.Max(0, dialogBottom - viewTop);
							int coveredWidth = Math.Max(0, dialogRight - viewLeft);

							// A side counts as covered when the cell's distance from the first
							// visible row or column is less than the covered span, so moving
							// toward the top or left would stay under the dialog.
							bool rowsCovered = rowExtent < coveredHeight;
							bool columnsCovered = columnExtent < coveredWidth;

							bool useLeft = false;
							bool useTop = false;
							bool useRight = false;
							bool useBottom = false;
							// Pick one side: vertical strips are preferred when rows are covered
							// or the top fits better, horizontal when columns are covered or the
							// left fits better, and ties fall to top or bottom.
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

							// Shrink the screen rectangle to the chosen strip; right and bottom
							// strips start at the dialog's far edge.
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

							// An empty strip would leave nothing to scroll into, so the full view
							// bounds are kept in that case.
							if (screenBounds.Width() > 0 && screenBounds.Height() > 0)
							{
								visibleBounds = activeContext.ScreenToClient(screenBounds);
							}
						}

						GridRectangle targetBounds = scrollState.GetRangeBounds(range, false);
						if (!visibleBounds.Contains(targetBounds))
						{
							// Only rows already inside the viewport are scrolled here; a row
							// outside it was brought into view by the cell cache lookup above.
							if (row >= firstVisibleRow && row <= lastVisibleRow)
							{
								// Target the middle of the uncovered area, shifted by the row
								// offset, so the found row lands clear of the dialog. Example:
								// visible area top 100, bottom 300, row offset 20 gives a
								// reference of 220.
								int targetRowRef = (visibleBounds.Top() + visibleBounds.Bottom()) / 2 + rowOffset;
								int targetScrollRow = scrollState.GetScrollRow(renderLock, row, targetRowRef);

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
								// Same centring for columns: the midpoint of the uncovered left
								// and right edges plus the column offset.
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
				// Focus returns to the dialog after the sheet was activated, so the user can keep
				// typing search text.
				Activate();
			}
			finally
			{
				UnlockWorkbookSet();
			}
		}
		/// <summary>
		/// Replace works only on the active cell. After a successful replace it moves to the next
		/// match without showing an error, so the last replacement does not flag "no match".
		/// </summary>
		private void Replace()
		{
			List<IRange> ranges = new List<IRange>();
			LockWorkbookSet();
			try
			{
				AddRange(ranges, GetActiveCellRange(), true);
			}
			finally
			{
				UnlockWorkbookSet();
			}
			if (ranges.Count > 0)
			{
				ReplaceCommands.ReplaceCommand command = new ReplaceCommands.ReplaceCommand(
					ranges,
					GetSelectedRange(),
					GetActiveCellRange(),
					FindText,
					ReplaceText,
					SelectedLookAt,
					SelectedSearchOrder,
					SelectedCaseSensitive);
				if (ExecuteAction(command))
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
		/// Replace All runs one command over every range in scope. An empty range list is reported
		/// as locked cells.
		/// </summary>
		private void ReplaceAll()
		{
			List<IRange> ranges = GetAllRanges(true);
			if (ranges.Count > 0)
			{
				ReplaceCommands.ReplaceCommand command = new ReplaceCommands.ReplaceCommand(
					ranges,
					GetSelectedRange(),
					GetActiveCellRange(),
					FindText,
					ReplaceText,
					SelectedLookAt,
					SelectedSearchOrder,
					SelectedCaseSensitive);
				if (!ExecuteAction(command))
				{
					ShowReplaceError("No match was found.");				
				}
			}
			else
			{
				ShowReplaceError("Locked cells cannot be modified when protection is enabled.");
			}
		}

		private void ShowFindError(string value)
		{
			GetErrorProvider().SetError(comboBoxFind, value);
		}
		private void ShowReplaceError(string value)
		{
			GetErrorProvider().SetError(comboBoxReplace, value);
		}

		#endregion

		#region IFindReplaceDialog Members

		void IFindReplaceDialog.ShowFind()
		{
			comboBoxReplace.Text = "";
			comboBoxFind.SelectAll();
			comboBoxFind.Focus();
		}
		void IFindReplaceDialog.ShowReplace()
		{
			comboBoxFind.SelectAll();
			comboBoxFind.Focus();
		}

		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// The timer is created in code, not in components, so it is disposed here by hand.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				timerFindAll.Dispose();
			}

			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			tableLayoutPanelMain = new TableLayoutPanel();
			labelFind = new Label();
			listViewRanges = new ListView();
			columnHeader1 = new ColumnHeader();
			columnHeader2 = new ColumnHeader();
			columnHeader3 = new ColumnHeader();
			columnHeader4 = new ColumnHeader();
			columnHeader5 = new ColumnHeader();
			columnHeader6 = new ColumnHeader();
			tableLayoutPanelButtons = new TableLayoutPanel();
			buttonReplace = new Button();
			buttonFindNext = new Button();
			buttonFindAll = new Button();
			buttonReplaceAll = new Button();
			buttonClose = new Button();
			labelReplace = new Label();
			comboBoxFind = new ComboBox();
			comboBoxReplace = new ComboBox();
			tableLayoutPanelOptions = new TableLayoutPanel();
			checkBoxEntireCells = new CheckBox();
			checkBoxCaseSensitive = new CheckBox();
			labelSearchOrder = new Label();
			comboBoxSearchOrder = new ComboBox();
			labelLookIn = new Label();
			comboBoxLookIn = new ComboBox();
			labelWithin = new Label();
			comboBoxWithin = new ComboBox();
			labelFindAllCount = new Label();
			tableLayoutPanelMain.SuspendLayout();
			tableLayoutPanelButtons.SuspendLayout();
			tableLayoutPanelOptions.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableLayoutPanelMain
			// 
			tableLayoutPanelMain.ColumnCount = 6;
			tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle());
			tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle());
			tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 10F));
			tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 10F));
			tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle());
			tableLayoutPanelMain.Controls.Add(labelFind, 0, 0);
			tableLayoutPanelMain.Controls.Add(listViewRanges, 0, 7);
			tableLayoutPanelMain.Controls.Add(tableLayoutPanelButtons, 5, 0);
			tableLayoutPanelMain.Controls.Add(labelReplace, 0, 1);
			tableLayoutPanelMain.Controls.Add(comboBoxFind, 1, 0);
			tableLayoutPanelMain.Controls.Add(comboBoxReplace, 1, 1);
			tableLayoutPanelMain.Controls.Add(tableLayoutPanelOptions, 3, 3);
			tableLayoutPanelMain.Controls.Add(labelSearchOrder, 0, 5);
			tableLayoutPanelMain.Controls.Add(comboBoxSearchOrder, 1, 5);
			tableLayoutPanelMain.Controls.Add(labelLookIn, 0, 4);
			tableLayoutPanelMain.Controls.Add(comboBoxLookIn, 1, 4);
			tableLayoutPanelMain.Controls.Add(labelWithin, 0, 3);
			tableLayoutPanelMain.Controls.Add(comboBoxWithin, 1, 3);
			tableLayoutPanelMain.Controls.Add(labelFindAllCount, 3, 5);
			tableLayoutPanelMain.Dock = DockStyle.Fill;
			tableLayoutPanelMain.Location = new System.Drawing.Point(10, 10);
			tableLayoutPanelMain.Margin = new Padding(0);
			tableLayoutPanelMain.Name = "tableLayoutPanelMain";
			tableLayoutPanelMain.RowCount = 8;
			tableLayoutPanelMain.RowStyles.Add(new RowStyle());
			tableLayoutPanelMain.RowStyles.Add(new RowStyle());
			tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 5F));
			tableLayoutPanelMain.RowStyles.Add(new RowStyle());
			tableLayoutPanelMain.RowStyles.Add(new RowStyle());
			tableLayoutPanelMain.RowStyles.Add(new RowStyle());
			tableLayoutPanelMain.RowStyles.Add(new RowStyle());
			tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			tableLayoutPanelMain.Size = new System.Drawing.Size(452, 211);
			tableLayoutPanelMain.TabIndex = 0;
			// 
			// labelFind
			// 
			labelFind.Anchor = AnchorStyles.Left;
			labelFind.AutoSize = true;
			labelFind.Location = new System.Drawing.Point(3, 7);
			labelFind.Name = "labelFind";
			labelFind.Size = new System.Drawing.Size(30, 13);
			labelFind.TabIndex = 0;
			labelFind.Text = "Fi&nd:";
			// 
			// listViewRanges
			// 
			listViewRanges.Activation = ItemActivation.OneClick;
			listViewRanges.Columns.AddRange(new ColumnHeader[] {
																	columnHeader1,
																	columnHeader2,
																	columnHeader3,
																	columnHeader4,
																	columnHeader5,
																	columnHeader6});
			tableLayoutPanelMain.SetColumnSpan(listViewRanges, 6);
			listViewRanges.Dock = DockStyle.Fill;
			listViewRanges.FullRowSelect = true;
			listViewRanges.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			listViewRanges.Location = new System.Drawing.Point(3, 151);
			listViewRanges.MultiSelect = false;
			listViewRanges.Name = "listViewRanges";
			listViewRanges.Size = new System.Drawing.Size(446, 57);
			listViewRanges.TabIndex = 12;
			listViewRanges.UseCompatibleStateImageBehavior = false;
			listViewRanges.View = System.Windows.Forms.View.Details;
			listViewRanges.VirtualMode = true;
			listViewRanges.RetrieveVirtualItem += new RetrieveVirtualItemEventHandler(listViewRanges_RetrieveVirtualItem);
			listViewRanges.ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler(listViewRanges_ItemSelectionChanged);
			listViewRanges.CacheVirtualItems += new CacheVirtualItemsEventHandler(listViewRanges_CacheVirtualItems);
			// 
			// columnHeader1
			// 
			columnHeader1.Text = "Book";
			columnHeader1.Width = 70;
			// 
			// columnHeader2
			// 
			columnHeader2.Text = "Sheet";
			columnHeader2.Width = 70;
			// 
			// columnHeader3
			// 
			columnHeader3.Text = "Name";
			columnHeader3.Width = 75;
			// 
			// columnHeader4
			// 
			columnHeader4.Text = "Address";
			columnHeader4.Width = 75;
			// 
			// columnHeader5
			// 
			columnHeader5.Text = "Value";
			columnHeader5.Width = 75;
			// 
			// columnHeader6
			// 
			columnHeader6.Text = "Formula";
			columnHeader6.Width = 75;
			// 
			// tableLayoutPanelButtons
			// 
			tableLayoutPanelButtons.AutoSize = true;
			tableLayoutPanelButtons.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			tableLayoutPanelButtons.ColumnCount = 1;
			tableLayoutPanelButtons.ColumnStyles.Add(new ColumnStyle());
			tableLayoutPanelButtons.Controls.Add(buttonReplace, 0, 2);
			tableLayoutPanelButtons.Controls.Add(buttonFindNext, 0, 0);
			tableLayoutPanelButtons.Controls.Add(buttonFindAll, 0, 1);
			tableLayoutPanelButtons.Controls.Add(buttonReplaceAll, 0, 3);
			tableLayoutPanelButtons.Controls.Add(buttonClose, 0, 4);
			tableLayoutPanelButtons.Location = new System.Drawing.Point(371, 0);
			tableLayoutPanelButtons.Margin = new Padding(3, 0, 0, 3);
			tableLayoutPanelButtons.Name = "tableLayoutPanelButtons";
			tableLayoutPanelButtons.RowCount = 5;
			tableLayoutPanelMain.SetRowSpan(tableLayoutPanelButtons, 7);
			tableLayoutPanelButtons.RowStyles.Add(new RowStyle());
			tableLayoutPanelButtons.RowStyles.Add(new RowStyle());
			tableLayoutPanelButtons.RowStyles.Add(new RowStyle());
			tableLayoutPanelButtons.RowStyles.Add(new RowStyle());
			tableLayoutPanelButtons.RowStyles.Add(new RowStyle());
			tableLayoutPanelButtons.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
			tableLayoutPanelButtons.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
			tableLayoutPanelButtons.Size = new System.Drawing.Size(81, 145);
			tableLayoutPanelButtons.TabIndex = 11;
			// 
			// buttonReplace
			// 
			buttonReplace.AutoSize = true;
			buttonReplace.Location = new System.Drawing.Point(3, 61);
			buttonReplace.MinimumSize = new System.Drawing.Size(75, 0);
			buttonReplace.Name = "buttonReplace";
			buttonReplace.Size = new System.Drawing.Size(75, 23);
			buttonReplace.TabIndex = 2;
			buttonReplace.Text = "&Replace";
			buttonReplace.UseVisualStyleBackColor = true;
			buttonReplace.Click += new EventHandler(Replace_Click);
			// 
			// buttonFindNext
			// 
			buttonFindNext.AutoSize = true;
			buttonFindNext.Location = new System.Drawing.Point(3, 3);
			buttonFindNext.MinimumSize = new System.Drawing.Size(75, 0);
			buttonFindNext.Name = "buttonFindNext";
			buttonFindNext.Size = new System.Drawing.Size(75, 23);
			buttonFindNext.TabIndex = 0;
			buttonFindNext.Text = "&Find Next";
			buttonFindNext.UseVisualStyleBackColor = true;
			buttonFindNext.Click += new EventHandler(FindNext_Click);
			// 
			// buttonFindAll
			// 
			buttonFindAll.AutoSize = true;
			buttonFindAll.Location = new System.Drawing.Point(3, 32);
			buttonFindAll.MinimumSize = new System.Drawing.Size(75, 0);
			buttonFindAll.Name = "buttonFindAll";
			buttonFindAll.Size = new System.Drawing.Size(75, 23);
			buttonFindAll.TabIndex = 1;
			buttonFindAll.Text = "F&ind All";
			buttonFindAll.UseVisualStyleBackColor = true;
			buttonFindAll.Click += new EventHandler(FindAll_Click);
			// 
			// buttonReplaceAll
			// 
			buttonReplaceAll.AutoSize = true;
			buttonReplaceAll.Location = new System.Drawing.Point(3, 90);
			buttonReplaceAll.MinimumSize = new System.Drawing.Size(75, 0);
			buttonReplaceAll.Name = "buttonReplaceAll";
			buttonReplaceAll.Size = new System.Drawing.Size(75, 23);
			buttonReplaceAll.TabIndex = 3;
			buttonReplaceAll.Text = "Replace &All";
			buttonReplaceAll.UseVisualStyleBackColor = true;
			buttonReplaceAll.Click += new EventHandler(ReplaceAll_Click);
			// 
			// buttonClose
			// 
			buttonClose.AutoSize = true;
			buttonClose.DialogResult = DialogResult.Cancel;
			buttonClose.Location = new System.Drawing.Point(3, 119);
			buttonClose.MinimumSize = new System.Drawing.Size(75, 0);
			buttonClose.Name = "buttonClose";
			buttonClose.Size = new System.Drawing.Size(75, 23);
			buttonClose.TabIndex = 4;
			buttonClose.Text = "Close";
			buttonClose.UseVisualStyleBackColor = true;
			buttonClose.Click += new EventHandler(Close_Click);
			// 
			// labelReplace
			// 
			labelReplace.Anchor = AnchorStyles.Left;
			labelReplace.AutoSize = true;
			labelReplace.Location = new System.Drawing.Point(3, 34);
			labelReplace.Name = "labelReplace";
			labelReplace.Size = new System.Drawing.Size(50, 13);
			labelReplace.TabIndex = 2;
			labelReplace.Text = "R&eplace:";
			// 
			// comboBoxFind
			// 
			comboBoxFind.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) 
				| AnchorStyles.Right));
			tableLayoutPanelMain.SetColumnSpan(comboBoxFind, 3);
			comboBoxFind.FormattingEnabled = true;
			comboBoxFind.Location = new System.Drawing.Point(59, 3);
			comboBoxFind.MaxDropDownItems = 10;
			comboBoxFind.Name = "comboBoxFind";
			comboBoxFind.Size = new System.Drawing.Size(296, 21);
			comboBoxFind.TabIndex = 1;
			comboBoxFind.TextChanged += new EventHandler(TextValueChanged);
			// 
			// comboBoxReplace
			// 
			comboBoxReplace.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) 
				| AnchorStyles.Right));
			tableLayoutPanelMain.SetColumnSpan(comboBoxReplace, 3);
			comboBoxReplace.FormattingEnabled = true;
			comboBoxReplace.Location = new System.Drawing.Point(59, 30);
			comboBoxReplace.MaxDropDownItems = 10;
			comboBoxReplace.Name = "comboBoxReplace";
			comboBoxReplace.Size = new System.Drawing.Size(296, 21);
			comboBoxReplace.TabIndex = 3;
			comboBoxReplace.TextChanged += new EventHandler(TextValueChanged);
			// 
			// tableLayoutPanelOptions
			// 
			tableLayoutPanelOptions.AutoSize = true;
			tableLayoutPanelOptions.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			tableLayoutPanelOptions.ColumnCount = 1;
			tableLayoutPanelOptions.ColumnStyles.Add(new ColumnStyle());
			tableLayoutPanelOptions.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
			tableLayoutPanelOptions.Controls.Add(checkBoxEntireCells, 0, 1);
			tableLayoutPanelOptions.Controls.Add(checkBoxCaseSensitive, 0, 0);
			tableLayoutPanelOptions.Location = new System.Drawing.Point(196, 62);
			tableLayoutPanelOptions.Name = "tableLayoutPanelOptions";
			tableLayoutPanelOptions.RowCount = 2;
			tableLayoutPanelMain.SetRowSpan(tableLayoutPanelOptions, 2);
			tableLayoutPanelOptions.RowStyles.Add(new RowStyle());
			tableLayoutPanelOptions.RowStyles.Add(new RowStyle());
			tableLayoutPanelOptions.Size = new System.Drawing.Size(137, 46);
			tableLayoutPanelOptions.TabIndex = 10;
			// 
			// checkBoxEntireCells
			// 
			checkBoxEntireCells.AutoSize = true;
			checkBoxEntireCells.Location = new System.Drawing.Point(3, 26);
			checkBoxEntireCells.Name = "checkBoxEntireCells";
			checkBoxEntireCells.Size = new System.Drawing.Size(131, 17);
			checkBoxEntireCells.TabIndex = 1;
			checkBoxEntireCells.Text = "Match entire cells &only";
			checkBoxEntireCells.UseVisualStyleBackColor = true;
			checkBoxEntireCells.CheckedChanged += new EventHandler(CheckedChanged);
			// 
			// checkBoxCaseSensitive
			// 
			checkBoxCaseSensitive.AutoSize = true;
			checkBoxCaseSensitive.Location = new System.Drawing.Point(3, 3);
			checkBoxCaseSensitive.Name = "checkBoxCaseSensitive";
			checkBoxCaseSensitive.Size = new System.Drawing.Size(82, 17);
			checkBoxCaseSensitive.TabIndex = 0;
			checkBoxCaseSensitive.Text = "Match &case";
			checkBoxCaseSensitive.UseVisualStyleBackColor = true;
			checkBoxCaseSensitive.CheckedChanged += new EventHandler(CheckedChanged);
			// 
			// labelSearchOrder
			// 
			labelSearchOrder.Anchor = AnchorStyles.Left;
			labelSearchOrder.AutoSize = true;
			labelSearchOrder.Location = new System.Drawing.Point(3, 120);
			labelSearchOrder.Name = "labelSearchOrder";
			labelSearchOrder.Size = new System.Drawing.Size(44, 13);
			labelSearchOrder.TabIndex = 8;
			labelSearchOrder.Text = "&Search:";
			// 
			// comboBoxSearchOrder
			// 
			comboBoxSearchOrder.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) 
				| AnchorStyles.Right));
			comboBoxSearchOrder.DropDownStyle = ComboBoxStyle.DropDownList;
			comboBoxSearchOrder.FormattingEnabled = true;
			comboBoxSearchOrder.Items.AddRange(new object[] {
																"By Rows",
																"By Columns"});
			comboBoxSearchOrder.Location = new System.Drawing.Point(59, 116);
			comboBoxSearchOrder.Name = "comboBoxSearchOrder";
			comboBoxSearchOrder.Size = new System.Drawing.Size(121, 21);
			comboBoxSearchOrder.TabIndex = 9;
			comboBoxSearchOrder.TextChanged += new EventHandler(TextValueChanged);
			// 
			// labelLookIn
			// 
			labelLookIn.Anchor = AnchorStyles.Left;
			labelLookIn.AutoSize = true;
			labelLookIn.Location = new System.Drawing.Point(3, 93);
			labelLookIn.Name = "labelLookIn";
			labelLookIn.Size = new System.Drawing.Size(45, 13);
			labelLookIn.TabIndex = 6;
			labelLookIn.Text = "&Look in:";
			// 
			// comboBoxLookIn
			// 
			comboBoxLookIn.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) 
				| AnchorStyles.Right));
			comboBoxLookIn.DropDownStyle = ComboBoxStyle.DropDownList;
			comboBoxLookIn.FormattingEnabled = true;
			comboBoxLookIn.Items.AddRange(new object[] {
															"Formulas",
															"Values"});
			comboBoxLookIn.Location = new System.Drawing.Point(59, 89);
			comboBoxLookIn.Name = "comboBoxLookIn";
			comboBoxLookIn.Size = new System.Drawing.Size(121, 21);
			comboBoxLookIn.TabIndex = 7;
			comboBoxLookIn.TextChanged += new EventHandler(TextValueChanged);
			// 
			// labelWithin
			// 
			labelWithin.Anchor = AnchorStyles.Left;
			labelWithin.AutoSize = true;
			labelWithin.Location = new System.Drawing.Point(3, 66);
			labelWithin.Name = "labelWithin";
			labelWithin.Size = new System.Drawing.Size(40, 13);
			labelWithin.TabIndex = 4;
			labelWithin.Text = "Wit&hin:";
			// 
			// comboBoxWithin
			// 
			comboBoxWithin.DropDownStyle = ComboBoxStyle.DropDownList;
			comboBoxWithin.FormattingEnabled = true;
			comboBoxWithin.Items.AddRange(new object[] {
														  "Sheet",
														  "Workbook",
														  "All Workbooks"});
			comboBoxWithin.Location = new System.Drawing.Point(59, 62);
			comboBoxWithin.Name = "comboBoxWithin";
			comboBoxWithin.Size = new System.Drawing.Size(121, 21);
			comboBoxWithin.TabIndex = 5;
			comboBoxWithin.TextChanged += new EventHandler(TextValueChanged);
			// 
			// labelFindAllCount
			// 
			labelFindAllCount.Anchor = AnchorStyles.Left;
			labelFindAllCount.AutoSize = true;
			labelFindAllCount.Location = new System.Drawing.Point(196, 120);
			labelFindAllCount.Name = "labelFindAllCount";
			labelFindAllCount.Size = new System.Drawing.Size(70, 13);
			labelFindAllCount.TabIndex = 13;
			labelFindAllCount.Text = "Find all count";
			labelFindAllCount.Visible = false;
			// 
			// FindReplaceDialog
			// 
			this.AcceptButton = buttonFindNext;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = buttonClose;
			this.ClientSize = new System.Drawing.Size(472, 231);
			this.Controls.Add(tableLayoutPanelMain);
			this.DataBindings.Add(new System.Windows.Forms.Binding("Location", SpreadsheetGear.Windows.Forms.Properties.Settings.Default, "FindReplaceDialogLocation", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.Location = SpreadsheetGear.Windows.Forms.Properties.Settings.Default.FindReplaceDialogLocation;
			this.Margin = new Padding(2);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(240, 75);
			this.Name = "FindReplaceDialog";
			this.Padding = new Padding(10);
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = SizeGripStyle.Show;
			this.StartPosition = FormStartPosition.Manual;
			this.Text = "Find and Replace";
			tableLayoutPanelMain.ResumeLayout(false);
			tableLayoutPanelMain.PerformLayout();
			tableLayoutPanelButtons.ResumeLayout(false);
			tableLayoutPanelButtons.PerformLayout();
			tableLayoutPanelOptions.ResumeLayout(false);
			tableLayoutPanelOptions.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion

		#region Helper classes

		#region class FindAll
		private partial class FindAll
		{
 			internal FindAll(BackgroundWorker worker)
			{
				_worker = worker;
				_listRanges = new List<RangeItem>();
			}

			internal IRange FirstRange { get { return _firstRange; } }
			internal List<RangeItem> ListRanges { get { return _listRanges; } }
			
			/// <summary>
			/// Drops the search ranges once the search is done; later calls to Find would fail
			/// until Init is called again.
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
			internal void ClearListViewItems()
			{
				int count = _listRanges.Count;
				while (count-- > 0)
				{
					_listRanges[count].ClearListViewItem();
				}
			}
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
			/// Takes the workbook set lock from the first range and holds it for the whole search.
			/// The first match found becomes FirstRange for navigation.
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

					for (int si = 0; si < _searchRanges.Count; si++)
					{
						IRange searchRange = _searchRanges[si];
						IRange afterRange = RangeHelper.GetFirstCell(searchRange);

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
			/// Collects every match until Find wraps back to the first one.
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
						foundRange = FindNext(
							searchRange,
							foundRange);
					} while (!foundRange.Equals(firstFoundRange));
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
			/// Stores the sheet and the cell coordinates rather than a range, and rebuilds the
			/// range on each access.
			/// </summary>
			internal RangeItem(IWorksheet worksheet, int row, int col)
			{
				_worksheet = worksheet;
				_row = row;
				_col = col;
			}
			/// <summary>
			/// The six texts match the list view columns Book, Sheet, Name, Address, Value and
			/// Formula. The item is built lazily and cached until ClearListViewItem.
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
