/*
 * Implements a modeless find-and-replace dialog over a workbook set. Find Next and Replace run on
 * the UI thread. Find All runs on a BackgroundWorker that collects every match into a list shown
 * by a virtual-mode ListView. Each UI-side search takes the workbook-set lock through
 * GetLock/ReleaseLock, and the worker's FindAll takes the lock of the searched ranges' workbook
 * set for the whole scan. A timer started with the worker turns the Find All button into a Stop
 * button only if the search outlasts one tick, and RunWorkerCompleted restores the button and
 * hands the result to the list. Workbook and sheet change notifications arrive through
 * CheckUIStateChange, which only sets flags that ValidateUIStateEx later applies to the list in
 * one batched update.
 */
namespace RENNOTIA.Windows.Forms
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using SpreadsheetGear;
    using SpreadsheetGear.Windows.Forms;
    using SpreadsheetGear.Commands;

    internal partial class FindReplaceDialog : FormBaseCommon, ICommandFormEvents
    {
        /// <summary>
        /// Builds the timer and worker in code, outside InitializeComponent. The timer starts
        /// disabled and only ToggleFindAll enables it, so its first tick marks a search that has
        /// run for one full interval. The worker must report progress and accept cancellation,
        /// because the ProgressChanged handler and the Escape/Stop path rely on both.
        /// </summary>
        internal FindReplaceDialog(IWorkbookSet workbookSet) : base(workbookSet)
        {
            InitializeComponent();

            timerFindAll = new System.Windows.Forms.Timer();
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
        /// Escape has three outcomes. In cancel mode (buttonFindAll.Tag set) it asks the worker to
        /// stop. When no search is running it closes the dialog. In the short window where a search
        /// runs but the timer has not yet ticked, it is swallowed and does nothing. Because handled
        /// is true for every Escape, the base ProcessDialogKey never sees the key, so the
        /// CancelButton set in InitializeComponent is not clicked by it.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            bool handled = false;
            Keys key = keyData;
            switch (key)
            {
                case Keys.Escape:
                    if (buttonFindAll.Tag != null)
                    {
                        // Cancel the search.
                        backgroundWorkerFindAll.CancelAsync();
                    }
                    else if (!backgroundWorkerFindAll.IsBusy)
                    {
                        Close();
                    }
                    handled = true;
                    break;
            }
            return handled || base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Size the dialog falls back to; FindAll_Click also passes it to Util.ResizeForm before
        /// each Find All.
        /// </summary>
        internal override Size SettingDefaultSize 
        {
            get { return new Size(480, 260); }
        }

        internal override bool SettingScaleDPI 
        {
            get { return true; }
        }

        /// <summary>
        /// The remembered size is kept in the application settings, next to the location that
        /// InitializeComponent data-binds.
        /// </summary>
        internal override Size SettingSize 
        {
            get { return SpreadsheetGear.Windows.Forms.Properties.Settings.Default.FindReplaceDialogSize; }
            set { SpreadsheetGear.Windows.Forms.Properties.Settings.Default.FindReplaceDialogSize = value; }
        }

        /// <summary>
        /// Sorts change notifications into three outcomes. Changes to captions, visibility, values
        /// or the renderer only mark the cached list rows stale (RangeListText). Changes that
        /// replace the tabs, add a workbook or replace the whole set mark the matches themselves
        /// invalid (RangeListClear). Both kinds return true, as do calculation, selection, active
        /// cell, scroll and window changes, and edits whose change kind is None. Anything else
        /// returns false. Nothing is rebuilt here; ValidateUIStateEx reads and clears the flags
        /// later.
        /// </summary>
        internal override bool CheckUIStateChange(ValidatorEvents events)
        {
            switch (events.GetUIChange())
            {
                case UIChange.Value: InvalidateFlagRangeListText(); return true;
                case UIChange.Sheet:
                    switch (events.GetSheetChange())
                    {
                        case SheetChange.Add:
                        case SheetChange.Remove:
                        case SheetChange.Visible:
                        case SheetChange.Caption:
                            InvalidateFlagRangeListText(); return true;
                    }
                    break;
                case UIChange.WorkbookSetTab:
                    switch (events.GetWorkbookSetTabChange())
                    {
                        case WorkbookSetTabChange.VisibleTabs: InvalidateFlagRangeListText(); return true;
                        // A new tab collection invalidates the stored matches, while a change in
                        // which tabs are visible only needs the row texts refreshed.
                        case WorkbookSetTabChange.Tabs: InvalidateFlagRangeListClear(); return true;
                    }
                    break;
                case UIChange.WorkbookSetRenderer: InvalidateFlagRangeListText(); return true;
                case UIChange.Workbook:
                    switch (events.GetWorkbookChange())
                    {
                        case WorkbookChange.Caption:
                        case WorkbookChange.CustomName:
                            InvalidateFlagRangeListText(); return true;
                        case WorkbookChange.NewWorkbook: InvalidateFlagRangeListClear(); return true;
                    }
                    break;
                case UIChange.WorkbookSet: InvalidateFlagRangeListClear(); return true;
                case UIChange.Calculate:
                case UIChange.CalculationCompleted:
                case UIChange.Selection:
                case UIChange.ActiveCell:
                case UIChange.Scroll:
                case UIChange.Window:
                    return true;
                case UIChange.Edit:
                    if (events.GetEditChange() == EditChange.None)
                        return true;
                    break;
            }
            return false;
        }

        /// <summary>
        /// Flags are OR-ed, so several notifications arriving before the next ValidateUIStateEx
        /// collapse into a single clear or refresh.
        /// </summary>
        private void InvalidateFlagRangeListClear()
        {
            _flags |= Flags.RangeListClear;
        }

        private void InvalidateFlagRangeListText()
        {
            _flags |= Flags.RangeListText;
        }

        /// <summary>
        /// Applies the flags gathered by CheckUIStateChange. A reset empties the match list. A text
        /// update only drops each row's cached ListViewItem, so RetrieveVirtualItem rebuilds it
        /// with current names, captions and values. While no finished search exists (_findAll
        /// null), the flags are ignored and the size target is 0. _flags is cleared at the end
        /// whichever branch ran.
        /// </summary>
        internal override void ValidateUIStateEx()
        {
            EnableCommandsFromValidator();

            // The result list is greyed out when no workbook exists; comparing first avoids
            // setting Enabled to the value it already has.
            bool enabled = Validator.WorkbookExists;
            bool needEnabledUpdate = listViewRanges.Enabled != enabled;

            bool updateItems;
            bool reset;
            int size;
            if (_findAll != null)
            {
                updateItems = (_flags & Flags.RangeListText) != 0;
                reset       = (_flags & Flags.RangeListClear) != 0;
                size        = _findAll.ListRanges.Count;
            }
            else
            {
                updateItems = false;
                reset       = false;
                size        = 0;
            }

            // BeginUpdate here and EndUpdate below test the same two flags, so the calls always
            // stay paired.
            if (updateItems || reset)
            {
                listViewRanges.BeginUpdate();
                if (reset)
                    _findAll.Clear();
                if (updateItems)
                    _findAll.ClearListViewItems();
            }

            // VirtualListSize is assigned only when it differs from the count taken above.
            if (listViewRanges.VirtualListSize != size)
            {
                listViewRanges.VirtualListSize = size;
            }

            if (needEnabledUpdate)
                listViewRanges.Enabled = enabled;

            if (updateItems || reset)
            {
                listViewRanges.EndUpdate();
            }

            _flags = Flags.None;
        }

        internal override void InitEx()
        {
        }

        /// <summary>
        /// Restores the find and replace histories and the option controls from application
        /// settings. The stored indices must follow the item order in InitializeComponent (Within:
        /// Sheet, Workbook, All Workbooks; Look in: Formulas, Values; Search: By Rows, By Columns),
        /// because the Selected* properties map those same indices to search enums.
        /// </summary>
        internal override void LoadSettings()
        {
            Util.LoadComboBox(comboBoxFind,    SpreadsheetGear.Windows.Forms.Properties.Settings.Default.FindList,    true);
            Util.LoadComboBox(comboBoxReplace, SpreadsheetGear.Windows.Forms.Properties.Settings.Default.ReplaceList, true);
            comboBoxWithin        .SelectedIndex = SpreadsheetGear.Windows.Forms.Properties.Settings.Default.FindWithin;
            comboBoxLookIn        .SelectedIndex = SpreadsheetGear.Windows.Forms.Properties.Settings.Default.FindLookIn;
            comboBoxSearchOrder   .SelectedIndex = SpreadsheetGear.Windows.Forms.Properties.Settings.Default.FindSearchOrder;
            checkBoxCaseSensitive.Checked        = SpreadsheetGear.Windows.Forms.Properties.Settings.Default.FindCaseSensitive;
            checkBoxEntireCells.Checked          = SpreadsheetGear.Windows.Forms.Properties.Settings.Default.FindWholeCells;
        }

        /// <summary>
        /// Writes back exactly the settings LoadSettings reads, storing combo box indices rather
        /// than enum values.
        /// </summary>
        internal override void SaveSettings()
        {
            SpreadsheetGear.Windows.Forms.Properties.Settings.Default.FindList        = Util.SaveComboBox(comboBoxFind);
            SpreadsheetGear.Windows.Forms.Properties.Settings.Default.ReplaceList     = Util.SaveComboBox(comboBoxReplace);
            SpreadsheetGear.Windows.Forms.Properties.Settings.Default.FindWithin      = comboBoxWithin.SelectedIndex;
            SpreadsheetGear.Windows.Forms.Properties.Settings.Default.FindLookIn      = comboBoxLookIn.SelectedIndex;
            SpreadsheetGear.Windows.Forms.Properties.Settings.Default.FindSearchOrder = comboBoxSearchOrder.SelectedIndex;
            SpreadsheetGear.Windows.Forms.Properties.Settings.Default.FindCaseSensitive = checkBoxCaseSensitive.Checked;
            SpreadsheetGear.Windows.Forms.Properties.Settings.Default.FindWholeCells    = checkBoxEntireCells.Checked;
        }

        /// <summary>
        /// An end index of -1 makes the per-item loop in AutoSizeRangeList run zero times. The
        /// columns are therefore sized to their header text only, before any search has filled the
        /// list.
        /// </summary>
        internal override void Form_Shown(object sender, EventArgs e)
        {
            AutoSizeRangeList(0, -1);
        }

        /// <summary>
        /// Records the find text in the limited history, resizes the dialog, clears old error
        /// marks, and then starts or stops the background search.
        /// </summary>
        private void FindAll_Click(object sender, EventArgs e) 
        {
            Util.AddLimitedComboHistory(comboBoxFind, _findReplaceListLimit);
            Util.ResizeForm(this, SettingDefaultSize);
            ClearAllErrors();
            ToggleFindAll();
        }

        /// <summary>
        /// Acts as a toggle. In cancel mode it asks the worker to stop, otherwise it starts a new
        /// search. The new search runs on the worker, and RunWorkerCompleted ends it.
        /// </summary>
        private void ToggleFindAll() 
        {
            if (buttonFindAll.Tag != null)
            {
                // Cancel the search.
                backgroundWorkerFindAll.CancelAsync();
            }
            else if (!backgroundWorkerFindAll.IsBusy)
            {
                // The lock covers tearing down the previous result and reading the workbook to
                // build the search ranges; it is released before the worker runs.
                GetLock();
                try
                {
                    // Clear the existing item collection.  We need to reset and clear items here
                    // because if the user does another FindAll before VisualStudio 2005 has a chance 
                    // to notify us to deal with it, then we might try to change the item count while 
                    // a get or set is in progress which will throw.
                    if (_findAll != null)
                    {
                        _findAll.Clear();
                        SyncListRangeItems();
                        _findAll = null;
                    }

                    // checkLocked is false because finding does not modify cells; only ReplaceAll
                    // asks for the protection check.
                    List<IRange> searchRanges = GetAllRanges(false);
                    // All options are read from the controls here, on the UI thread, so the worker
                    // never touches a control.
                    FindAll findAll = new FindAll(backgroundWorkerFindAll);
                    findAll.Init(searchRanges, FindText, SelectedWithin, SelectedLookIn, SelectedLookAt, SelectedSearchOrder, SelectedCaseSensitive);

                    // _findAll stays null until RunWorkerCompleted stores the result.
                    timerFindAll.Enabled = true;
                    // The FindAll object travels to DoWork as the argument and comes back as
                    // e.Result.
                    backgroundWorkerFindAll.RunWorkerAsync(findAll);
                }
                finally
                {
                    ReleaseLock();
                }
            }
        }

        private void backgroundWorkerFindAll_DoWork(
            object sender,
            DoWorkEventArgs e)
        {
            // Run all background threads with the shared lock.
            FindAll findAll = (FindAll)e.Argument;
            findAll.Find();
            // Returning the same object through e.Result is how the matches reach
            // RunWorkerCompleted on the thread that started the worker.
            e.Result = findAll;
        }

        private void backgroundWorkerFindAll_ProgressChanged(
            object sender,
            ProgressChangedEventArgs e)
        {
            // The progress percentage is read as the running match count, not as a percentage, and
            // CheckFindAllCancelMode shows it. A progress report also switches the UI into cancel
            // mode if the timer has not done so yet.
            _findAllCount = e.ProgressPercentage;
            CheckFindAllCancelMode();
        }

        /// <summary>
        /// Runs when the worker ends. The timer is stopped first, so a late tick cannot put the UI
        /// back into cancel mode after the search is over. The result is then stored, FinishFindAll
        /// navigates and prepares the list, and the button, count label and command states return
        /// to their idle form.
        /// </summary>
        private void backgroundWorkerFindAll_RunWorkerCompleted(
            object sender,
            RunWorkerCompletedEventArgs e)
        {
            timerFindAll.Enabled = false;
            _findAll = (FindAll)e.Result;
            FinishFindAll();
            buttonFindAll.Tag = null;
            // The & must match the text set in InitializeComponent so the button keeps the same
            // access key after a search.
            buttonFindAll.Text = "F&ind All";
            labelFindAllCount.Text = "";
            labelFindAllCount.Visible = false;
            EnableCommandsFromValidator();
        }

        private void timerFindAll_Tick(
            object sender,
            EventArgs e)
        {
            // Since the timer was enabled, the task hasn't completed yet,
            // so we should put the UI in cancel mode.
            CheckFindAllCancelMode();
        }

        /// <summary>
        /// Entering cancel mode happens once per search. The first caller, whether a timer tick or
        /// a progress report, sets the Tag, stops the timer and disables every command except Find
        /// All, which now reads Stop Find. Later calls only refresh the count label. Close is
        /// disabled too, matching Form_Closing and Close_Click, which refuse to close while the
        /// worker is busy.
        /// </summary>
        private void CheckFindAllCancelMode()
        {
            if (buttonFindAll.Tag == null)
            {
                // We're here because the timer fired to indicate that 
                // the task hasn't completed yet, and we need to put
                // the UI into cancel mode so the user can cancel the task.
                timerFindAll.Enabled = false;
                // A non-null Tag is the flag that ToggleFindAll and ProcessDialogKey test to
                // choose between cancelling and starting a search.
                buttonFindAll.Tag = "Searching";
                buttonFindAll.Text = "Stop Find";
                labelFindAllCount.Visible = true;
                EnableCommands(
                    false, // findNext
                    true,  // findAll
                    false, // replace
                    false, // replaceAll
                    false  // close
                );
            }

            // Update the progress indicator.
            labelFindAllCount.Text = "Number of items found: " + _findAllCount;
        }

        /// <summary>
        /// Moves to the first match without activating it, or marks the find box with an error when
        /// nothing matched. ClearAfterFind drops the search ranges and the first-match reference
        /// but keeps the match list. The auto-size flag makes the next CacheVirtualItems size the
        /// columns to the rows actually shown.
        /// </summary>
        private void FinishFindAll()
        {
            if (_findAll.FirstRange != null)
            {
                GoTo(_findAll.FirstRange, false /* no activation */);
            }
            else
            {
                // Tell the user that we didn't find anything.
                ShowFindError("No match was found.");
            }
            _findAll.ClearAfterFind();
            _autoSizeListRangesOnCacheVirtualItems = true;
            SyncListRangeItems();
            listViewRanges.Focus();
        }

        /// <summary>
        /// The list is resized to the current match count; BeginUpdate and EndUpdate are skipped
        /// entirely when the size already matches.
        /// </summary>
        private void SyncListRangeItems()
        {
            int listViewCount = _findAll.ListRanges.Count;
            if (listViewRanges.VirtualListSize != listViewCount)
            {
                listViewRanges.BeginUpdate();
                listViewRanges.VirtualListSize = listViewCount;
                listViewRanges.EndUpdate();
            }
        }
        
        /// <summary>
        /// Find Next, Replace, Replace All and Close do nothing while a Find All is running, so the
        /// UI thread does not search, modify cells or close during the background scan.
        /// </summary>
        private void FindNext_Click(object sender, EventArgs e) 
        {
            if (!backgroundWorkerFindAll.IsBusy)
            {
                Util.AddLimitedComboHistory(comboBoxFind, _findReplaceListLimit);
                ClearAllErrors();
                FindNext(true);
                // Selecting the text again lets the user overtype a new search term right after
                // each Find Next.
                comboBoxFind.SelectAll();
                comboBoxFind.Focus();
            }
        }
        
        private void Replace_Click(object sender, EventArgs e) 
        {
            if (!backgroundWorkerFindAll.IsBusy)
            {
                // Replace and Replace All record their history in the replace box, not the find
                // box.
                Util.AddLimitedComboHistory(comboBoxReplace, _findReplaceListLimit);
                ClearAllErrors();
                Replace();
            }
        }
        
        private void ReplaceAll_Click(object sender, EventArgs e) 
        {
            if (!backgroundWorkerFindAll.IsBusy)
            {
                Util.AddLimitedComboHistory(comboBoxReplace, _findReplaceListLimit);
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

        /// <summary>
        /// Any option or text change clears stale error marks, such as an earlier "No match was
        /// found.".
        /// </summary>
        private void CheckedChanged(object sender, EventArgs e) 
        {
            ClearAllErrors();
        }
        
        private void TextValueChanged(object sender, EventArgs e) 
        {
            ClearAllErrors();
        }

        /// <summary>
        /// Moves the sheet to the cell of the clicked row. GetRange returns null for an index past
        /// the end of the match list, and then nothing moves. The handler runs for both selection
        /// and deselection events. The lock is held because RangeItem.Range and GoTo read the
        /// workbook.
        /// </summary>
        private void listViewRanges_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e) 
        {
            ClearAllErrors();
            GetLock();
            try
            {
                IRange rangeActive = _findAll.GetRange(e.ItemIndex);
                if (rangeActive != null)
                {
                    GoTo(rangeActive, false /* no activation */);
                }
            }
            finally
            {
                ReleaseLock();
            }
        }

        /// <summary>
        /// A one-shot step: FinishFindAll sets the flag, and the first cache request after it sizes
        /// the columns to that visible range. StartIndex and EndIndex are both inclusive. The flag
        /// is then cleared so later scrolling does not resize the columns again.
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
        /// Virtual mode asks for each visible row here. The row is FindAll's lazily built
        /// ListViewItem, built under the lock because it reads names, addresses, text and formulas
        /// from the workbook. When the index is past the current match list, a shared blank item is
        /// returned instead of leaving e.Item unset.
        /// </summary>
        private void listViewRanges_RetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
        {
            GetLock();
            try
            {
                ListViewItem item = _findAll.GetListViewItem(e.ItemIndex);
                if (item != null)
                {
                    e.Item = item;
                }
                else
                {
                    // Otherwise, you can end up with a result that the 'cast'
                    // is wrong, and .net can crash.
                    // http://www.mycsharp.de/wbb2/thread.php?threadid=49238
                    if (_cacheTempItem == null)
                    {
                        // Six empty strings give the placeholder one entry per column, in step
                        // with the six columns and the six strings in RangeItem.ListViewItem.
                        string[] items = new string[6];
                        for (int i = 0; i < items.Length; i++)
                            items[i] = "";
                        // The placeholder is built on first need and reused for every later
                        // out-of-range request.
                        _cacheTempItem = new ListViewItem(items);
                    }
                    e.Item = _cacheTempItem;
                }
            }
            finally
            {
                ReleaseLock();
            }
        }

        /// <summary>
        /// Closing is cancelled whenever the worker is busy, so RunWorkerCompleted still has this
        /// dialog's controls to update.
        /// </summary>
        internal override void Form_Closing(object sender, FormClosingEventArgs e)
        {
            if (backgroundWorkerFindAll.IsBusy)
                e.Cancel = true;
        }

        private string FindText
        {
            get {return comboBoxFind.Text;}
        }

        private string ReplaceText
        {
            get {return comboBoxReplace.Text;}
        }

        private bool SelectedCaseSensitive
        {
            get {return checkBoxCaseSensitive.Checked;}
        }

        private SpreadsheetGear.LookAt SelectedLookAt
        {
            // Checked means the whole cell content must match (LookAt.Whole); unchecked allows a
            // match on part of the cell.
            get {return checkBoxEntireCells.Checked ? SpreadsheetGear.LookAt.Whole : SpreadsheetGear.LookAt.Part;}
        }

        /// <summary>
        /// Index 0 maps to Formulas and 1 to Values. Any other index, such as -1 when nothing is
        /// selected, falls back to Formulas.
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
        /// Index 0 maps to ByRows and 1 to ByColumns; -1 or any other index falls back to ByRows.
        /// </summary>
        private SpreadsheetGear.SearchOrder SelectedSearchOrder
        {
            get
            {
                switch (comboBoxSearchOrder.SelectedIndex)
                {
                    case 0: return SpreadsheetGear.SearchOrder.ByRows;
                    case 1: return SpreadsheetGear.SearchOrder.ByColumns;
                }
                return SpreadsheetGear.SearchOrder.ByRows;
            }
        }

        /// <summary>
        /// Index 2 ("All Workbooks") maps to Within.WorkbookSet; -1 or any other index falls back
        /// to Within.Sheet.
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
        /// Gives each column the width of its widest text, plus 12 pixels of padding, measured with
        /// the default system font. The candidates are the header and the items from startIndex to
        /// endIndex inclusive. When the list has items, the last column also takes any width left
        /// in the client area. Example: a 446-pixel client width and six columns needing 60, 60,
        /// 70, 80, 60 and 70 give totalWidth 400, so the last column grows from 70 to 116. The lock
        /// is held because building ListViewItems reads the workbook.
        /// </summary>
        private void AutoSizeRangeList(int startIndex, int endIndex)
        {
            GetLock();
            listViewRanges.BeginUpdate();
            try
            {
                using (Graphics g = this.CreateGraphics())
                {
                    ListView.ColumnHeaderCollection columns = listViewRanges.Columns;
                    List<RangeItem> rangeItems = _findAll != null ? _findAll.ListRanges : null;
                    int columnCount = columns.Count;
                    int itemCount = rangeItems != null ? rangeItems.Count : 0;

                    int clientSizeWidth = listViewRanges.ClientSize.Width;
                    int totalWidth = 0;
                    int padX = 12;
                    for (int i = 0; i < columnCount; i++)
                    {
                        ColumnHeader col = columns[i];
                        string text = col.Text;
                        Size sz = TextRenderer.MeasureText(g, text, SystemFonts.DefaultFont);
                        int maxItemWidthPadded = sz.Width + padX;
                        for (int ii = startIndex; ii <= endIndex; ii++)
                        {
                            ListViewItem item = rangeItems[ii].ListViewItem;
                            string subItemText = item.SubItems[i].Text;
                            sz = TextRenderer.MeasureText(g, subItemText, SystemFonts.DefaultFont);
                            maxItemWidthPadded = Math.Max(maxItemWidthPadded, sz.Width + padX);
                        }
                        totalWidth += maxItemWidthPadded;
                        // Only the last column grows, and only into room that is really free, so
                        // no column ends up narrower than its measured width. With no items, the
                        // spare width stays empty.
                        if (itemCount > 0 && i == (columnCount - 1))
                        {
                            // Last item, check to see if there is any extra
                            // room left and fully use it up.
                            int rightPadding = clientSizeWidth - totalWidth;
                            if (rightPadding > 0)
                                maxItemWidthPadded += rightPadding;
                        }
                        col.Width = maxItemWidthPadded;
                    }
                }
            }
            finally
            {
                listViewRanges.EndUpdate();
                ReleaseLock();
            }
        }

        private void ClearAllErrors()
        {
            ErrorProvider.Clear();
        }
        
        /// <summary>
        /// Each button's Enabled property is set only when it differs from the requested value.
        /// </summary>
        private void EnableCommands(
            bool findNext, 
            bool findAll, 
            bool replace, 
            bool replaceAll, 
            bool close)
        {
            if (buttonFindNext.Enabled != findNext)
                buttonFindNext.Enabled = findNext;
            if (buttonFindAll.Enabled != findAll)
                buttonFindAll.Enabled = findAll;
            if (buttonReplace.Enabled != replace)
                buttonReplace.Enabled = replace;
            if (buttonReplaceAll.Enabled != replaceAll)
                buttonReplaceAll.Enabled = replaceAll;
            if (buttonClose.Enabled != close)
                buttonClose.Enabled = close;
        }

        /// <summary>
        /// Every search and replace command follows whether a workbook exists, and Close stays
        /// enabled. This undoes the cancel-mode state set by CheckFindAllCancelMode.
        /// </summary>
        private void EnableCommandsFromValidator()
        {
            bool workbookExists = Validator.WorkbookExists;
            EnableCommands(
                workbookExists, // findNext
                workbookExists, // findAll
                workbookExists, // replace
                workbookExists, // replaceAll
                true            // close
            );
        }

        /// <summary>
        /// Finds the next match after the active cell and goes to it. Within Sheet searches the
        /// selection (or the whole sheet, as GetSelectedSheetRange decides) and activates the hit.
        /// Within Workbook or WorkbookSet searches the current sheet first and moves on to other
        /// sheets only when that hit wrapped back to or before the active cell. showError is false
        /// when Replace calls this, so a replace that leaves no further match shows no error.
        /// </summary>
        private void FindNext(bool showError)
        {
            GetLock();
            try
            {
                IRange range = null;
                bool changeSelection = false; // search within sheet, selection moves with caret.
                switch (SelectedWithin)
                {
                    case Within.Sheet: 
                        range = FindNext(GetSelectedSheetRange(), ActiveCell); 
                        changeSelection = true;
                        break;

                    case Within.Workbook:
                    case Within.WorkbookSet:
                        IRange searchRange = GetEntireSheetRange();
                        IRange selectedRange = ActiveCell;
                        range = FindNext(searchRange, selectedRange);
                        // If the FindNext cycled around then we pass the selected 
                        // cell as !breakAtEnd to FindNext on the other sheets.
                        bool breakAtEnd = true;
                        // A hit counts as still ahead on this sheet only when it lies in or after
                        // the active cell's row (ByRows) or column (ByColumns). Example: with the
                        // active cell in row 10, a ByRows hit in row 3 means Find wrapped to the
                        // top, so breakAtEnd stays true and the search continues on other sheets;
                        // a hit in row 12 ends the search here. No hit, or a hit on the active
                        // cell itself, also keeps breakAtEnd true.
                        if (range != null && !range.Equals(selectedRange))
                        {
                            switch (SelectedSearchOrder)
                            {
                                case SearchOrder.ByRows:
                                    if (range.Row >= selectedRange.Row)
                                        breakAtEnd = false;
                                    break;
                                case SearchOrder.ByColumns:
                                    if (range.Column >= selectedRange.Column)
                                        breakAtEnd = false;
                                    break;
                            }
                        }
                        if (breakAtEnd)
                        {
                            // If we're at the end of the sheet, we have to move to another sheet in the wb or wbs.
                            if (Commander.SheetTabKeepSingleSheetSelected)
                            {
                                // Multi-case requires that we update the selection, etc.
                                IWorkbookSetView view = ViewManager.ActiveView;
                                // In this mode the search walks the view's tab collection. With
                                // Within Workbook it is limited to tabs of the active tab's
                                // workbook; workbook null means every tab.
                                ISheetTab afterTab = view.ActiveTab;
                                IWorkbook workbook = SelectedWithin == Within.Workbook ? afterTab.Workbook : null;
                                ISheetTab newActiveTab = null;
                                // Tabs after the active one are tried first without wrapping. A
                                // miss, or a hit that is the original active cell on the same tab,
                                // leads to the second, view-wide call.
                                range = FindNext(afterTab, workbook, true /* breakAtEnd */, out newActiveTab);
                                if (range == null || (afterTab == newActiveTab && range.Equals(selectedRange)))
                                    range = FindNext(view, workbook, out newActiveTab);
                                // When the hit is on another tab, its workbook is activated and
                                // the tab selected before GoTo runs below.
                                if (range != null && newActiveTab != null && newActiveTab != afterTab)
                                {
                                    // Change view's workbook, update selection, etc.
                                    ViewManager.ActivateWorkbook(newActiveTab.OwnerWorkbook, true);
                                    newActiveTab.Select(false);
                                }
                            }
                            else
                            {
                                // Within Workbook wraps through every sheet of the active workbook
                                // and comes back to the active sheet last.
                                if (SelectedWithin == Within.Workbook)
                                {
                                    range = FindNext(ActiveWorkbook, ActiveWorksheet, false);
                                }
                                else // WithinWBS
                                {
                                    // Within WorkbookSet first tries the later sheets of this
                                    // workbook without wrapping, then the other workbooks in
                                    // order, starting after the active one.
                                    range = FindNext(ActiveWorkbook, ActiveWorksheet, true);
                                    if (range == null || range.Equals(selectedRange))
                                        range = FindNext(ActiveWorkbookSet, ActiveWorkbook);
                                }
                            }
                        }
                        break;
                }
                // GoTo runs for every hit, but only Within Sheet activates the found cell; the
                // other scopes select it.
                if (range != null)
                {
                    GoTo(range, changeSelection);
                }
                else if (showError)
                {
                    ShowFindError("No match was found.");
                }
            }
            finally
            {
                ReleaseLock();
            }
        }

        /// <summary>
        /// Searches searchRange for the next cell after afterRange. A null afterRange, or one
        /// outside a single-area search range, is replaced by the range's last cell, so the search
        /// begins from the start of the range. Multi-area ranges keep afterRange as given. Options
        /// come from the dialog controls at the time of the call.
        /// </summary>
        private IRange FindNext(IRange searchRange, IRange afterRange)
        {
            // Reset afterRange if the searchRange doesn't contain it.
            if (afterRange != null && searchRange.AreaCount == 1 && !SpreadsheetHelper.Contains(searchRange, afterRange))
                afterRange = null;
            if (afterRange == null)
                afterRange = SpreadsheetHelper.LastCell(searchRange);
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
        /// Walks the worksheets after afterSheet and searches each visible one in full. With
        /// breakAtEnd the walk stops after the last sheet. Without it the index wraps to 0, and the
        /// loop ends once afterSheet itself has been searched. Example: four sheets and afterSheet
        /// at index 1 check sheets 2 and 3, then, without break, sheets 0 and 1. Hidden sheets are
        /// skipped but still count as visited.
        /// </summary>
        private IRange FindNext(IWorkbook workbook, IWorksheet afterSheet, bool breakAtEnd)
        {
            IRange range = null;
            IWorksheets workbookSheets = workbook.Worksheets;
            IWorksheet sheetLastChecked = afterSheet;
            int index = afterSheet.Index;
            do
            {
                if (++index >= workbookSheets.Count)
                {
                    if (breakAtEnd)
                        break;
                    index = 0; // wrap
                }
                afterSheet = workbookSheets[index];
                if (afterSheet.Visible == SpreadsheetGear.SheetVisibility.Visible)
                    range = FindNext(afterSheet.Cells, null);
            } while (range == null && afterSheet != sheetLastChecked);
            return range;
        }
        
        /// <summary>
        /// Walks the workbooks after afterBook, wrapping, and searches every visible sheet of each.
        /// Passing the last worksheet with breakAtEnd false makes the sheet walk wrap straight to
        /// index 0 and end on that last sheet, so each book is searched from its first sheet. The
        /// loop ends once afterBook itself has been searched again. Books with no worksheets are
        /// skipped.
        /// </summary>
        private IRange FindNext(IWorkbookSet workbookSet, IWorkbook afterBook)
        {
            IRange range = null;
            IWorkbooks sets = workbookSet.Workbooks;
            IWorkbook workbookLastChecked = afterBook;
            int index = SpreadsheetHelper.IndexOf(sets, afterBook);
            do
            {
                if (++index >= sets.Count)
                    index = 0; // wrap

                afterBook = sets[index];

                IWorksheets workbookSheets = afterBook.Worksheets;
                if (workbookSheets.Count > 0)
                {
                    IWorksheet lastWorksheet = workbookSheets[workbookSheets.Count - 1];
                    range = FindNext(afterBook, lastWorksheet, false);
                }
            } while (range == null && afterBook != workbookLastChecked);
            return range;
        }

        /// <summary>
        /// Tab-based counterpart of the worksheet walk. It steps through the tab collection after
        /// afterTab and searches the cells of each tab belonging to workbook, or of every tab when
        /// workbook is null. With breakAtEnd it returns null at the end of the collection and
        /// leaves newActiveTab null. Otherwise it wraps and stops after afterTab. newActiveTab is
        /// the tab where the loop stopped, which holds the hit when there is one. Tabs whose Cells
        /// is null are skipped.
        /// </summary>
        private IRange FindNext(ISheetTab afterTab, IWorkbook workbook, bool breakAtEnd, out ISheetTab newActiveTab)
        {
            newActiveTab = null;
            IRange range = null;
            ISheetTab sheetTabLastChecked = afterTab;
            AbstractSheetTabSetTabCollection tabs = sheetTabLastChecked.GetTabCollection();
            int index = tabs.IndexOf(afterTab);
            do
            {
                if (++index >= tabs.Count)
                {
                    if (breakAtEnd)
                        return range;
                    index = 0; // wrap
                }
                afterTab = tabs.GetTab(index);
                if (workbook == null || afterTab.Workbook == workbook)
                {
                    IRange cells = afterTab.Cells;
                    if (cells != null)
                        range = FindNext(cells, null);
                }
            } while (range == null && afterTab != sheetTabLastChecked);

            newActiveTab = afterTab;

            return range;
        }

        private IRange FindNext(IWorkbookSetView afterView, IWorkbook workbook, out ISheetTab newActiveTab)
        {
            newActiveTab = null;
            IRange range = null;
            return range;
        }

        /// <summary>
        /// Uses the active view's tab when a view exists, otherwise the active worksheet; either
        /// way the result is the whole cell range of one sheet.
        /// </summary>
        private IRange GetEntireSheetRange()
        {
            IWorkbookSetView view = ViewManager.ActiveView;
            if (view != null)
                return view.ActiveTab.Cells;
            return ActiveWorksheet.Cells;
        }

        /// <summary>
        /// A single-cell selection, or one area that is exactly one merged cell, is treated as no
        /// selection and widens the search to the whole sheet. Larger or multi-area selections
        /// limit the search. Example: selecting merged A1:C2 searches the whole sheet, while
        /// selecting unmerged A1:C2 searches only those six cells.
        /// </summary>
        private IRange GetSelectedSheetRange()
        {
            IRange range = SelectedRange;
            if (range.AreaCount == 1)
            { 
                if (range.RowCount == 1 && range.ColumnCount == 1)
                {
                    range = GetEntireSheetRange();
                }
                else
                {
                    IRange mergeArea = range[0, 0].MergeArea;
                    if (mergeArea.Equals(range))
                        range = GetEntireSheetRange();
                }
            }
            return range;
        }

        /// <summary>
        /// Builds the list of ranges that a Find All or Replace All works on, chosen by Within. If
        /// any range is refused, which can only happen with checkLocked, the list is emptied.
        /// Callers therefore see an empty list both when there are no ranges and when locked cells
        /// block the operation.
        /// </summary>
        private List<IRange> GetAllRanges(bool checkLocked)
        {
            bool success = false;
            List<IRange> list = new List<IRange>();
            GetLock();
            try
            {
                switch (SelectedWithin)
                {
                    case Within.Sheet: success = AddRange(list, GetSelectedSheetRange(), checkLocked); break;
                    case Within.Workbook: success = AddAllRanges(list, ActiveWorkbook, checkLocked); break;
                    case Within.WorkbookSet: success = AddAllRanges(list, ActiveWorkbookSet, checkLocked); break;
                }
            }
            finally
            {
                ReleaseLock();
            }
            if (!success)
                list.Clear();
            return list;
        }

        /// <summary>
        /// Without checkLocked every range is accepted. With it, a range on an unprotected sheet is
        /// accepted, and on a protected sheet only when LockedDefined is true and Locked is false.
        /// A range with LockedDefined false is refused.
        /// </summary>
        private bool AddRange(List<IRange> list, IRange range, bool checkLocked)
        {
            if (!checkLocked || !range.Worksheet.ProtectContents || (!range.Locked && range.LockedDefined))
            {
                list.Add(range);
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Adds the whole cell range of each visible sheet in order, stopping at the first refused
        /// sheet and returning false.
        /// </summary>
        private bool AddAllSheetRanges(List<IRange> list, IWorkbook workbook, bool checkLocked)
        {
            IWorksheets sheets = workbook.Worksheets;
            for (int index = 0; index < sheets.Count; index++)
            {
                IWorksheet sheet = sheets[index];
                if (sheet.Visible == SpreadsheetGear.SheetVisibility.Visible)
                {
                    if (!AddRange(list, sheet.Cells, checkLocked))
                        return false;
                }
            }
            return true;
        }

        private bool AddAllRanges(List<IRange> list, IWorkbook workbook, bool checkLocked)
        {
            if (Commander.SheetTabKeepSingleSheetSelected)
                return true;
            return AddAllSheetRanges(list, workbook, checkLocked);
        }

        private bool AddAllRanges(List<IRange> list, IWorkbookSet workbookSet, bool checkLocked)
        {
            if (!Commander.SheetTabKeepSingleSheetSelected)
            {
                IWorkbooks workbooks = workbookSet.Workbooks;
                // Stops at the first workbook with a refused sheet; GetAllRanges then discards
                // everything already added.
                for (int index = 0; index < workbooks.Count; index++)
                {
                    if (!AddAllSheetRanges(list, workbooks[index], checkLocked))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Brings range into view. It activates the range's workbook, selects its sheet, and then
        /// selects or activates the cell. Finally it scrolls so the cell lies in the part of the
        /// sheet not covered by this dialog. Scrolling is skipped when ActivateWorkbook returns no
        /// view. The dialog activates itself at the end so keyboard focus returns to it.
        /// </summary>
        private void GoTo(IRange range, bool activate)
        {
            GetLock();
            try
            {
                // Set the active sheet.
                IWorkbookSetView view = ViewManager.ActivateWorkbook(range.Worksheet.Workbook, true);

                // Select the sheet so the unselected template will be selected.
                range.Worksheet.Select();

                // The selected range passed in is the one found, so activate it so the selected 
                // range in this template instance is truly selected and that the renderer
                // will show it as selected.
                if (activate)
                    range.Activate();
                else
                    range.Select();

                // Scroll to the found item.

                if (view != null)
                {
                    int row = range.Row;
                    int col = range.Column;

                    IWorksheetRenderer renderer = view.Renderer;
                    IRangeView rangeView = renderer.RangeViews.RangeViewFromRange(row, col, RangeViewMode.Leave, true);

                    IRenderRange renderRange = rangeView.RenderRange;
                    IRenderCellRange visibleCells = renderRange.VisibleCells;
                    ICellLocator locator = renderRange.CellLocator;
                    IRenderMetrics metrics = renderer.Metrics;

                    IRenderContextProvider contextProvider = renderer;
                    // The acquired context is released in the finally below, even if a metric call
                    // throws.
                    IRenderContext context = contextProvider.AcquireContext();
                    try
                    {
                        RenderRectangle visibleBounds = renderRange.Bounds;
                        RenderRectangle screenBounds = view.ToScreen(visibleBounds);
                        RenderRectangle dialogBounds = RenderConvert.ToRenderRectangle(this.Bounds);

                        int firstRow = visibleCells.StartRow;
                        int lastRow = visibleCells.EndRow;
                        int rowTop = metrics.GetRowTop(context, row);
                        // rowOffset and colOffset are the target's offsets from the first visible
                        // row and column, less rowTop or colLeft. The covered checks below compare
                        // them with the dialog's overlap.
                        int rowOffset = metrics.GetRowOffset(context, firstRow, row) - rowTop;
                        int firstCol = visibleCells.StartColumn;
                        int lastCol = visibleCells.EndColumn;
                        int colLeft = metrics.GetColumnLeft(context, col);
                        int colOffset = metrics.GetColumnLeft(context, firstCol, col) - colLeft;

                        // When this dialog covers part of the sheet, look for the
                        // uncovered part that leaves the most room.
                        if (screenBounds.IntersectsWith(dialogBounds))
                        {
                            int dialogLeft = dialogBounds.Left;
                            int dialogTop = dialogBounds.Top;
                            int dialogRight = dialogBounds.Right;
                            int dialogBottom = dialogBounds.Bottom;

                            int screenLeft = screenBounds.Left;
                            int screenTop = screenBounds.Top;
                            int screenRight = screenBounds.Right;
                            int screenBottom = screenBounds.Bottom;

                            // The free* values are the sizes of the sheet's screen area left of,
                            // above, right of and below the dialog, clamped at zero. The room*
                            // values subtract the target's colLeft or rowTop from them.
                            int freeLeft = Math.Max(0, dialogLeft - screenLeft);
                            int freeTop = Math.Max(0, dialogTop - screenTop);
                            int freeRight = Math.Max(0, screenRight - dialogRight);
                            int freeBottom = Math.Max(0, screenBottom - dialogBottom);

                            int roomLeft = Math.Max(0, freeLeft - colLeft);
                            int roomTop = Math.Max(0, freeTop - rowTop);
                            int roomRight = Math.Max(0, freeRight - colLeft);
                            int roomBottom = Math.Max(0, freeBottom - rowTop);

                            int coveredHeight = Math.Max(0, dialogBottom - screenTop);
                            int coveredWidth = Math.Max(0, dialogRight - screenLeft);

                            bool rowCovered = rowOffset < coveredHeight;
                            bool columnCovered = colOffset < coveredWidth;

                            bool useLeft = false;
                            bool useTop = false;
                            bool useRight = false;
                            bool useBottom = false;

                            // Chooses one strip. The top strip is considered when the row is
                            // covered or there is more room above than below; otherwise the bottom
                            // strip is. The left or right strip is picked by the same test, and
                            // the larger room of the two candidates wins, with ties going to top
                            // or bottom. Example with rowTop and colLeft 0: a sheet at 0..1000 by
                            // 0..800 and a dialog at 600..900 by 100..400 give room left 600, top
                            // 100, right 100 and bottom 400. A target at offsets 50,50 is covered
                            // both ways, and left (600) beats top (100).
                            if (rowCovered || roomTop > roomBottom)
                            {
                                if (columnCovered || roomLeft > roomRight)
                                {
                                    if (roomLeft > roomTop)
                                        useLeft = true;
                                    else
                                        useTop = true;
                                }
                                else if (roomRight > roomTop)
                                    useRight = true;
                                else
                                    useTop = true;
                            }
                            else if (columnCovered || roomLeft > roomRight)
                            {
                                if (roomLeft > roomBottom)
                                    useLeft = true;
                                else
                                    useBottom = true;
                            }
                            else if (roomRight > roomBottom)
                                useRight = true;
                            else
                                useBottom = true;

                            // Only the chosen side of screenBounds changes. Left and top keep the
                            // origin and shrink one dimension; right and bottom move the origin to
                            // the dialog's edge.
                            if (useLeft)
                            {
                                screenBounds.Width = freeLeft;
                            }
                            else if (useTop)
                            {
                                screenBounds.Height = freeTop;
                            }
                            else if (useRight)
                            {
                                screenBounds.Left = dialogRight;
                                screenBounds.Width = freeRight;
                            }
                            else if (useBottom)
                            {
                                screenBounds.Top = dialogBottom;
                                screenBounds.Height = freeBottom;
                            }

                            // An empty strip keeps the uncovered visibleBounds, so the cell is
                            // then centred in the full view.
                            if (screenBounds.Width > 0 && screenBounds.Height > 0)
                                visibleBounds = view.FromScreen(screenBounds);
                        }

                        RenderRectangle cellBounds = locator.GetCellBounds(range, false);
                        // Scrolling happens only when the cell is not wholly inside the chosen
                        // area. Each axis is re-centred only if the target row or column was
                        // already among the visible cells. The renderer's shared scroll is used
                        // when it has one, otherwise this range view's own scroll.
                        if (!visibleBounds.Contains(cellBounds))
                        {
                            // Check if the current row was visible before.
                            if (row >= firstRow && row <= lastRow)
                            {
                                // If so, ctr vertically in what is shown.
                                int middle = (visibleBounds.Top + visibleBounds.Bottom) / 2 + rowTop;
                                int topRow = locator.GetTopRow(context, row, middle);
                                if (renderer.HasSharedScroll)
                                {
                                    renderer.Scroll.ScrollRow = topRow;
                                }
                                else
                                {
                                    rangeView.Scroll.ScrollRow = topRow;
                                }
                            }

                            // Check if the current column was visible before.
                            if (col >= firstCol && col <= lastCol)
                            { 
                                // If so, ctr horizontally in what is shown.
                                int middle = (visibleBounds.Left + visibleBounds.Right) / 2 + colLeft;
                                int leftCol = locator.GetLeftColumn(context, col, middle);
                                if (renderer.HasSharedScroll)
                                {
                                    renderer.Scroll.ScrollColumn = leftCol;
                                }
                                else
                                {
                                    rangeView.Scroll.ScrollColumn = leftCol;
                                }
                            }
                        }
                    }
                    finally
                    {
                        contextProvider.ReleaseContext();
                    }
                }
                Activate();
            }
            finally
            {
                ReleaseLock();
            }
        }

        /// <summary>
        /// Replaces in the active cell only, and only when AddRange's protection check accepts it.
        /// The command also receives the selection and the active cell. When Execute reports
        /// success, the next match is found without an error mark. A failed command shows "No match
        /// was found." on the replace box, and a refused cell shows the protection message.
        /// </summary>
        private void Replace()
        {
            // The list is filled under the lock, but the command is built and executed after the
            // lock is released.
            List<IRange> list = new List<IRange>();
            GetLock();
            try
            {
                AddRange(list, ActiveCell, true);
            }
            finally
            {
                ReleaseLock();
            }
            if (list.Count > 0)
            {
                CmdReplace command = new CmdReplace(list, SelectedRange, ActiveCell, FindText, ReplaceText, SelectedLookAt, SelectedSearchOrder, SelectedCaseSensitive);
                if (Execute(command))
                {
                    FindNext(false);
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
        /// Uses GetAllRanges with the protection check, so one refused sheet in scope empties the
        /// list. Nothing is replaced and the protection message appears instead.
        /// </summary>
        private void ReplaceAll()
        {
            List<IRange> list = GetAllRanges(true);
            if (list.Count > 0)
            {
                CmdReplace command = new CmdReplace(list, SelectedRange, ActiveCell, FindText, ReplaceText, SelectedLookAt, SelectedSearchOrder, SelectedCaseSensitive);
                if (!Execute(command))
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
        /// Errors go through the shared ErrorProvider onto the box they concern; ClearAllErrors
        /// removes every mark at once.
        /// </summary>
        private void ShowFindError(string value)
        {
            ErrorProvider.SetError(comboBoxFind, value);
        }

        private void ShowReplaceError(string value)
        {
            ErrorProvider.SetError(comboBoxReplace, value);
        }

        /// <summary>
        /// Before the dialog shows, the replace text is emptied while the find text is kept and
        /// selected for overtyping.
        /// </summary>
        void ICommandFormEvents.FormShowing()
        {
            comboBoxReplace.Text = "";
            comboBoxFind.SelectAll();
            comboBoxFind.Focus();
        }

        void ICommandFormEvents.FormShown()
        {
            comboBoxFind.SelectAll();
            comboBoxFind.Focus();
        }

        /// <summary>
        /// The timer is created in the constructor and is not part of components, so it is disposed
        /// here on its own.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                timerFindAll.Dispose();
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the dialog in a six-column, eight-row table. Labels and combo boxes sit on the
        /// left, and the button column spans rows 0 to 6 on the right. The check boxes and the Find
        /// All count label sit in the stretching fourth column, and the result list spans all
        /// columns in the last, stretching row. The list runs in virtual mode, so its
        /// RetrieveVirtualItem handler is required, and its six columns must stay in step with
        /// RangeItem.ListViewItem. Enter clicks Find Next through AcceptButton. Location is
        /// data-bound to settings with OnPropertyChanged, so moving the dialog updates the stored
        /// value at once.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanelMain = new TableLayoutPanel();
            this.labelFind = new System.Windows.Forms.Label();
            this.listViewRanges = new ListView();
            this.columnHeader1 = new ColumnHeader();
            this.columnHeader2 = new ColumnHeader();
            this.columnHeader3 = new ColumnHeader();
            this.columnHeader4 = new ColumnHeader();
            this.columnHeader5 = new ColumnHeader();
            this.columnHeader6 = new ColumnHeader();
            this.tableLayoutPanelButtons = new System.Windows.Forms.TableLayoutPanel();
            this.buttonReplace = new System.Windows.Forms.Button();
            this.buttonFindNext = new System.Windows.Forms.Button();
            this.buttonFindAll = new System.Windows.Forms.Button();
            this.buttonReplaceAll = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.labelReplace = new System.Windows.Forms.Label();
            this.comboBoxFind = new System.Windows.Forms.ComboBox();
            this.comboBoxReplace = new System.Windows.Forms.ComboBox();
            this.tableLayoutPanelOptions = new System.Windows.Forms.TableLayoutPanel();
            this.checkBoxEntireCells = new System.Windows.Forms.CheckBox();
            this.checkBoxCaseSensitive = new System.Windows.Forms.CheckBox();
            this.labelSearchOrder = new System.Windows.Forms.Label();
            this.comboBoxSearchOrder = new System.Windows.Forms.ComboBox();
            this.labelLookIn = new System.Windows.Forms.Label();
            this.comboBoxLookIn = new System.Windows.Forms.ComboBox();
            this.labelWithin = new System.Windows.Forms.Label();
            this.comboBoxWithin = new System.Windows.Forms.ComboBox();
            this.labelFindAllCount = new System.Windows.Forms.Label();
            this.tableLayoutPanelMain.SuspendLayout();
            this.tableLayoutPanelButtons.SuspendLayout();
            this.tableLayoutPanelOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanelMain
            // 
            this.tableLayoutPanelMain.ColumnCount = 6;
            this.tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 10F));
            this.tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 10F));
            this.tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanelMain.Controls.Add(this.labelFind, 0, 0);
            this.tableLayoutPanelMain.Controls.Add(this.listViewRanges, 0, 7);
            this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelButtons, 5, 0);
            this.tableLayoutPanelMain.Controls.Add(this.labelReplace, 0, 1);
            this.tableLayoutPanelMain.Controls.Add(this.comboBoxFind, 1, 0);
            this.tableLayoutPanelMain.Controls.Add(this.comboBoxReplace, 1, 1);
            this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelOptions, 3, 3);
            this.tableLayoutPanelMain.Controls.Add(this.labelSearchOrder, 0, 5);
            this.tableLayoutPanelMain.Controls.Add(this.comboBoxSearchOrder, 1, 5);
            this.tableLayoutPanelMain.Controls.Add(this.labelLookIn, 0, 4);
            this.tableLayoutPanelMain.Controls.Add(this.comboBoxLookIn, 1, 4);
            this.tableLayoutPanelMain.Controls.Add(this.labelWithin, 0, 3);
            this.tableLayoutPanelMain.Controls.Add(this.comboBoxWithin, 1, 3);
            this.tableLayoutPanelMain.Controls.Add(this.labelFindAllCount, 3, 5);
            this.tableLayoutPanelMain.Dock = DockStyle.Fill;
            this.tableLayoutPanelMain.Location = new System.Drawing.Point(10, 10);
            this.tableLayoutPanelMain.Margin = new Padding(0);
            this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
            this.tableLayoutPanelMain.RowCount = 8;
            this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
            this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
            this.tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 5F));
            this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
            this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
            this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
            this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
            this.tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanelMain.Size = new System.Drawing.Size(452, 211);
            this.tableLayoutPanelMain.TabIndex = 0;
            // 
            // labelFind
            // 
            this.labelFind.Anchor = AnchorStyles.Left;
            this.labelFind.AutoSize = true;
            this.labelFind.Location = new System.Drawing.Point(3, 7);
            this.labelFind.Name = "labelFind";
            this.labelFind.Size = new System.Drawing.Size(30, 13);
            this.labelFind.TabIndex = 0;
            this.labelFind.Text = "Fi&nd:";
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Book";
            this.columnHeader1.Width = 70;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Sheet";
            this.columnHeader2.Width = 70;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Name";
            this.columnHeader3.Width = 75;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Address";
            this.columnHeader4.Width = 75;
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "Value";
            this.columnHeader5.Width = 75;
            // 
            // columnHeader6
            // 
            this.columnHeader6.Text = "Formula";
            this.columnHeader6.Width = 75;
            // 
            // listViewRanges
            // 
            this.listViewRanges.Columns.AddRange(new [] {
                this.columnHeader1, 
                this.columnHeader2, 
                this.columnHeader3, 
                this.columnHeader4, 
                this.columnHeader5, 
                this.columnHeader6});
            this.tableLayoutPanelMain.SetColumnSpan(this.listViewRanges, 6);
            this.listViewRanges.Dock = DockStyle.Fill;
            this.listViewRanges.FullRowSelect = true;
            this.listViewRanges.Activation = ItemActivation.OneClick;
            this.listViewRanges.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.listViewRanges.Location = new System.Drawing.Point(3, 151);
            this.listViewRanges.MultiSelect = false;
            this.listViewRanges.Name = "listViewRanges";
            this.listViewRanges.Size = new System.Drawing.Size(446, 57);
            this.listViewRanges.TabIndex = 12;
            this.listViewRanges.UseCompatibleStateImageBehavior = false;
            this.listViewRanges.View = System.Windows.Forms.View.Details;
            this.listViewRanges.VirtualMode = true;
            this.listViewRanges.RetrieveVirtualItem += new RetrieveVirtualItemEventHandler(this.listViewRanges_RetrieveVirtualItem);
            this.listViewRanges.ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler(this.listViewRanges_ItemSelectionChanged);
            this.listViewRanges.CacheVirtualItems += new CacheVirtualItemsEventHandler(this.listViewRanges_CacheVirtualItems);
            // 
            // tableLayoutPanelButtons
            // 
            this.tableLayoutPanelButtons.AutoSize = true;
            this.tableLayoutPanelButtons.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanelButtons.ColumnCount = 1;
            this.tableLayoutPanelButtons.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanelButtons.Controls.Add(this.buttonReplace, 0, 2);
            this.tableLayoutPanelButtons.Controls.Add(this.buttonFindNext, 0, 0);
            this.tableLayoutPanelButtons.Controls.Add(this.buttonFindAll, 0, 1);
            this.tableLayoutPanelButtons.Controls.Add(this.buttonReplaceAll, 0, 3);
            this.tableLayoutPanelButtons.Controls.Add(this.buttonClose, 0, 4);
            this.tableLayoutPanelButtons.Location = new System.Drawing.Point(371, 0);
            this.tableLayoutPanelButtons.Margin = new Padding(3, 0, 0, 3);
            this.tableLayoutPanelButtons.Name = "tableLayoutPanelButtons";
            this.tableLayoutPanelButtons.RowCount = 5;
            this.tableLayoutPanelButtons.RowStyles.Add(new RowStyle());
            this.tableLayoutPanelButtons.RowStyles.Add(new RowStyle());
            this.tableLayoutPanelButtons.RowStyles.Add(new RowStyle());
            this.tableLayoutPanelButtons.RowStyles.Add(new RowStyle());
            this.tableLayoutPanelButtons.RowStyles.Add(new RowStyle());
            this.tableLayoutPanelMain.SetRowSpan(this.tableLayoutPanelButtons, 7);
            this.tableLayoutPanelButtons.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanelButtons.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanelButtons.Size = new System.Drawing.Size(81, 145);
            this.tableLayoutPanelButtons.TabIndex = 11;
            // 
            // buttonReplace
            // 
            this.buttonReplace.AutoSize = true;
            this.buttonReplace.Location = new System.Drawing.Point(3, 61);
            this.buttonReplace.MinimumSize = new System.Drawing.Size(75, 0);
            this.buttonReplace.Name = "buttonReplace";
            this.buttonReplace.Size = new System.Drawing.Size(75, 23);
            this.buttonReplace.TabIndex = 2;
            this.buttonReplace.Text = "&Replace";
            this.buttonReplace.UseVisualStyleBackColor = true;
            this.buttonReplace.Click += new EventHandler(this.Replace_Click);
            // 
            // buttonFindNext
            // 
            this.buttonFindNext.AutoSize = true;
            this.buttonFindNext.Location = new System.Drawing.Point(3, 3);
            this.buttonFindNext.MinimumSize = new System.Drawing.Size(75, 0);
            this.buttonFindNext.Name = "buttonFindNext";
            this.buttonFindNext.Size = new System.Drawing.Size(75, 23);
            this.buttonFindNext.TabIndex = 0;
            this.buttonFindNext.Text = "&Find Next";
            this.buttonFindNext.UseVisualStyleBackColor = true;
            this.buttonFindNext.Click += new EventHandler(this.FindNext_Click);
            // 
            // buttonFindAll
            // 
            this.buttonFindAll.AutoSize = true;
            this.buttonFindAll.Location = new System.Drawing.Point(3, 32);
            this.buttonFindAll.MinimumSize = new System.Drawing.Size(75, 0);
            this.buttonFindAll.Name = "buttonFindAll";
            this.buttonFindAll.Size = new System.Drawing.Size(75, 23);
            this.buttonFindAll.TabIndex = 1;
            this.buttonFindAll.Text = "F&ind All";
            this.buttonFindAll.UseVisualStyleBackColor = true;
            this.buttonFindAll.Click += new EventHandler(this.FindAll_Click);
            // 
            // buttonReplaceAll
            // 
            this.buttonReplaceAll.AutoSize = true;
            this.buttonReplaceAll.Location = new System.Drawing.Point(3, 90);
            this.buttonReplaceAll.MinimumSize = new System.Drawing.Size(75, 0);
            this.buttonReplaceAll.Name = "buttonReplaceAll";
            this.buttonReplaceAll.Size = new System.Drawing.Size(75, 23);
            this.buttonReplaceAll.TabIndex = 3;
            this.buttonReplaceAll.Text = "Replace &All";
            this.buttonReplaceAll.UseVisualStyleBackColor = true;
            this.buttonReplaceAll.Click += new EventHandler(this.ReplaceAll_Click);
            // 
            // buttonClose
            // 
            this.buttonClose.AutoSize = true;
            this.buttonClose.DialogResult = DialogResult.Cancel;
            this.buttonClose.Location = new System.Drawing.Point(3, 119);
            this.buttonClose.MinimumSize = new System.Drawing.Size(75, 0);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(75, 23);
            this.buttonClose.TabIndex = 4;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new EventHandler(this.Close_Click);
            // 
            // labelReplace
            // 
            this.labelReplace.Anchor = AnchorStyles.Left;
            this.labelReplace.AutoSize = true;
            this.labelReplace.Location = new System.Drawing.Point(3, 34);
            this.labelReplace.Name = "labelReplace";
            this.labelReplace.Size = new System.Drawing.Size(50, 13);
            this.labelReplace.TabIndex = 2;
            this.labelReplace.Text = "R&eplace:";
            // 
            // comboBoxFind
            // 
            this.comboBoxFind.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            this.tableLayoutPanelMain.SetColumnSpan(this.comboBoxFind, 3);
            this.comboBoxFind.FormattingEnabled = true;
            this.comboBoxFind.Location = new System.Drawing.Point(59, 3);
            this.comboBoxFind.MaxDropDownItems = 10;
            this.comboBoxFind.Name = "comboBoxFind";
            this.comboBoxFind.Size = new System.Drawing.Size(296, 21);
            this.comboBoxFind.TabIndex = 1;
            this.comboBoxFind.TextChanged += new EventHandler(this.TextValueChanged);
            // 
            // comboBoxReplace
            // 
            this.comboBoxReplace.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            this.tableLayoutPanelMain.SetColumnSpan(this.comboBoxReplace, 3);
            this.comboBoxReplace.FormattingEnabled = true;
            this.comboBoxReplace.Location = new System.Drawing.Point(59, 30);
            this.comboBoxReplace.MaxDropDownItems = 10;
            this.comboBoxReplace.Name = "comboBoxReplace";
            this.comboBoxReplace.Size = new System.Drawing.Size(296, 21);
            this.comboBoxReplace.TabIndex = 3;
            this.comboBoxReplace.TextChanged += new EventHandler(this.TextValueChanged);
            // 
            // tableLayoutPanelOptions
            // 
            this.tableLayoutPanelOptions.AutoSize = true;
            this.tableLayoutPanelOptions.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanelOptions.ColumnCount = 1;
            this.tableLayoutPanelOptions.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanelOptions.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanelOptions.Controls.Add(this.checkBoxEntireCells, 0, 1);
            this.tableLayoutPanelOptions.Controls.Add(this.checkBoxCaseSensitive, 0, 0);
            this.tableLayoutPanelOptions.Location = new System.Drawing.Point(196, 62);
            this.tableLayoutPanelOptions.Name = "tableLayoutPanelOptions";
            this.tableLayoutPanelOptions.RowCount = 2;
            this.tableLayoutPanelOptions.RowStyles.Add(new RowStyle());
            this.tableLayoutPanelOptions.RowStyles.Add(new RowStyle());
            this.tableLayoutPanelMain.SetRowSpan(this.tableLayoutPanelOptions, 2);
            this.tableLayoutPanelOptions.Size = new System.Drawing.Size(75+50+12, 20+26);
            this.tableLayoutPanelOptions.TabIndex = 10;
            // 
            // checkBoxEntireCells
            // 
            this.checkBoxEntireCells.AutoSize = true;
            this.checkBoxEntireCells.Location = new System.Drawing.Point(3, 26);
            this.checkBoxEntireCells.Name = "checkBoxEntireCells";
            this.checkBoxEntireCells.Size = new System.Drawing.Size(75+50+6, 17);
            this.checkBoxEntireCells.TabIndex = 1;
            this.checkBoxEntireCells.Text = "Match entire cells &only";
            this.checkBoxEntireCells.UseVisualStyleBackColor = true;
            this.checkBoxEntireCells.CheckedChanged += new EventHandler(this.CheckedChanged);
            // 
            // checkBoxCaseSensitive
            // 
            this.checkBoxCaseSensitive.AutoSize = true;
            this.checkBoxCaseSensitive.Location = new System.Drawing.Point(3, 3);
            this.checkBoxCaseSensitive.Name = "checkBoxCaseSensitive";
            this.checkBoxCaseSensitive.Size = new System.Drawing.Size(82, 17);
            this.checkBoxCaseSensitive.TabIndex = 0;
            this.checkBoxCaseSensitive.Text = "Match &case";
            this.checkBoxCaseSensitive.UseVisualStyleBackColor = true;
            this.checkBoxCaseSensitive.CheckedChanged += new EventHandler(this.CheckedChanged);
            // 
            // labelSearchOrder
            // 
            this.labelSearchOrder.Anchor = AnchorStyles.Left;
            this.labelSearchOrder.AutoSize = true;
            this.labelSearchOrder.Location = new System.Drawing.Point(3, 120);
            this.labelSearchOrder.Name = "labelSearchOrder";
            this.labelSearchOrder.Size = new System.Drawing.Size(44, 13);
            this.labelSearchOrder.TabIndex = 8;
            this.labelSearchOrder.Text = "&Search:";
            // 
            // comboBoxSearchOrder
            // 
            this.comboBoxSearchOrder.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.comboBoxSearchOrder.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxSearchOrder.FormattingEnabled = true;
            this.comboBoxSearchOrder.Items.AddRange(new [] {
            "By Rows", 
            "By Columns"});
            this.comboBoxSearchOrder.Location = new System.Drawing.Point(59, 116);
            this.comboBoxSearchOrder.Name = "comboBoxSearchOrder";
            this.comboBoxSearchOrder.Size = new System.Drawing.Size(121, 21);
            this.comboBoxSearchOrder.TabIndex = 9;
            this.comboBoxSearchOrder.TextChanged += new EventHandler(this.TextValueChanged);
            // 
            // labelLookIn
            // 
            this.labelLookIn.Anchor = AnchorStyles.Left;
            this.labelLookIn.AutoSize = true;
            this.labelLookIn.Location = new System.Drawing.Point(3, 93);
            this.labelLookIn.Name = "labelLookIn";
            this.labelLookIn.Size = new System.Drawing.Size(45, 13);
            this.labelLookIn.TabIndex = 6;
            this.labelLookIn.Text = "&Look in:";
            // 
            // comboBoxLookIn
            // 
            this.comboBoxLookIn.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.comboBoxLookIn.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxLookIn.FormattingEnabled = true;
            this.comboBoxLookIn.Items.AddRange(new [] {
            "Formulas", 
            "Values"});
            this.comboBoxLookIn.Location = new System.Drawing.Point(59, 89);
            this.comboBoxLookIn.Name = "comboBoxLookIn";
            this.comboBoxLookIn.Size = new System.Drawing.Size(121, 21);
            this.comboBoxLookIn.TabIndex = 7;
            this.comboBoxLookIn.TextChanged += new EventHandler(this.TextValueChanged);
            // 
            // labelWithin
            // 
            this.labelWithin.Anchor = AnchorStyles.Left;
            this.labelWithin.AutoSize = true;
            this.labelWithin.Location = new System.Drawing.Point(3, 66);
            this.labelWithin.Name = "labelWithin";
            this.labelWithin.Size = new System.Drawing.Size(40, 13);
            this.labelWithin.TabIndex = 4;
            this.labelWithin.Text = "Wit&hin:";
            // 
            // comboBoxWithin
            // 
            this.comboBoxWithin.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxWithin.FormattingEnabled = true;
            this.comboBoxWithin.Items.AddRange(new [] {
            "Sheet", 
            "Workbook",
            "All Workbooks"});
            this.comboBoxWithin.Location = new System.Drawing.Point(59, 62);
            this.comboBoxWithin.Name = "comboBoxWithin";
            this.comboBoxWithin.Size = new System.Drawing.Size(121, 21);
            this.comboBoxWithin.TabIndex = 5;
            this.comboBoxWithin.TextChanged += new EventHandler(this.TextValueChanged);
            // 
            // labelFindAllCount
            // 
            this.labelFindAllCount.Anchor = AnchorStyles.Left;
            this.labelFindAllCount.AutoSize = true;
            this.labelFindAllCount.Location = new System.Drawing.Point(196, 120);
            this.labelFindAllCount.Name = "labelFindAllCount";
            this.labelFindAllCount.Size = new System.Drawing.Size(75-5, 13);
            this.labelFindAllCount.TabIndex = 13;
            this.labelFindAllCount.Text = "Find all count";
            this.labelFindAllCount.Visible = false;
            // 
            // FindReplaceDialog
            // 
            this.AcceptButton = this.buttonFindNext;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonClose;
            this.ClientSize = new System.Drawing.Size(472, 231);
            this.Controls.Add(this.tableLayoutPanelMain);
            this.DataBindings.Add(new Binding("Location", global::SpreadsheetGear.Windows.Forms.Properties.Settings.Default, "FindReplaceDialogLocation", true, DataSourceUpdateMode.OnPropertyChanged));
            this.Location = global::SpreadsheetGear.Windows.Forms.Properties.Settings.Default.FindReplaceDialogLocation;
            this.Margin = new Padding(2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(240, 75);
            this.Name = "FindReplaceDialog";
            this.Padding = new Padding(10);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Show;
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "Find and Replace";
            this.tableLayoutPanelMain.ResumeLayout(false);
            this.tableLayoutPanelMain.PerformLayout();
            this.tableLayoutPanelButtons.ResumeLayout(false);
            this.tableLayoutPanelButtons.PerformLayout();
            this.tableLayoutPanelOptions.ResumeLayout(false);
            this.tableLayoutPanelOptions.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Holds one Find All run: the ranges and options copied from the dialog by Init, the first
        /// match, and the list of matches. Find runs on the worker thread and fills ListRanges. The
        /// UI thread reads the list only after RunWorkerCompleted stores the object in _findAll.
        /// </summary>
        private class FindAll
        {
            internal FindAll(BackgroundWorker worker) 
            {
                _worker = worker;
                _listRanges = new List<RangeItem>();
            }

            internal SpreadsheetGear.IRange FirstRange
            {
                get {return _firstRange;}
            }

            internal List<RangeItem> ListRanges
            {
                get {return _listRanges;}
            }

            /// <summary>
            /// Drops what was needed only during the search and keeps the match list for the list
            /// view. It sets _searchRanges to null, so it must run at most once after each Init.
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
            /// Forgets each row's cached ListViewItem so the next RetrieveVirtualItem rebuilds it;
            /// the RangeItems themselves stay.
            /// </summary>
            internal void ClearListViewItems()
            {
                int index = _listRanges.Count;
                while (index-- > 0)
                    _listRanges[index].ClearListViewItem();
            }

            /// <summary>
            /// Returns null for an index at or past the end, which RetrieveVirtualItem turns into
            /// the blank placeholder.
            /// </summary>
            internal ListViewItem GetListViewItem(int index)
            {
                if (_listRanges.Count > index)
                    return _listRanges[index].ListViewItem;
                return null;
            }

            /// <summary>
            /// Returns null for an index at or past the end, which makes the selection handler skip
            /// navigation.
            /// </summary>
            internal IRange GetRange(int index)
            {
                if (_listRanges.Count > index)
                    return _listRanges[index].Range;
                return null;
            }

            /// <summary>
            /// Clears any earlier results before storing the new ranges and options, so Find always
            /// starts from an empty list.
            /// </summary>
            internal void Init(List<IRange> searchRanges, string text, Within within, FindLookIn lookIn, LookAt lookAt, SearchOrder searchOrder, bool caseSensitive)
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
            /// Searches each range in turn, starting after its last cell. The first hit of the
            /// first range that has one becomes FirstRange. The workbook-set lock of the first
            /// range is held for the whole scan. With an empty range list no lock is taken and
            /// nothing is found.
            /// </summary>
            internal void Find()
            {
                bool useSharedLock = _searchRanges.Count > 0;
                if (useSharedLock)
                    _searchRanges[0].WorkbookSet.GetLock();
                try
                {
                    _firstRange = null;
                    _lastTime = DateTime.Now;
                    for (int index = 0; index < _searchRanges.Count; index++)
                    {
                        IRange searchRange = _searchRanges[index];
                        IRange afterRange = SpreadsheetHelper.LastCell(searchRange);
                        IRange range = Find(searchRange, afterRange);
                        if (range != null && _firstRange == null)
                            _firstRange = range;
                    }
                }
                finally
                {
                    if (useSharedLock)
                        _searchRanges[0].WorkbookSet.ReleaseLock();
                }
            }

            /// <summary>
            /// Collects every match in one range by calling Find again from each hit until the
            /// search comes back to the first hit. Example by rows with matches at A1, B3 and A5:
            /// the hits come as A1, B3, A5, then A1 again, which ends the loop with three items.
            /// Returns the first hit, or null when the range has no match.
            /// </summary>
            private IRange Find(IRange searchRange, IRange afterRange)
            {
                IRange firstRange = null;
                IRange lastRange = FindNext(searchRange, afterRange);
                if (lastRange != null)
                {
                    firstRange = lastRange;
                    do
                    {
                        // Only the sheet, row and column are stored; RangeItem.Range recreates the
                        // cell range on demand.
                        _listRanges.Add(new RangeItem(lastRange.Worksheet, lastRange.Row, lastRange.Column));
                        lastRange = FindNext(searchRange, lastRange);
                    }
                    while (!lastRange.Equals(firstRange));
                }
                return firstRange;
            }

            private IRange FindNext(IRange searchRange, IRange afterRange)
            {
                IRange range = searchRange.Find(
                    _text, 
                    afterRange, 
                    _lookIn,
                    _lookAt,
                    _searchOrder,
                    SpreadsheetGear.SearchDirection.Next,
                    _caseSensitive);
                return range;
            }

            private BackgroundWorker _worker;
            private List<IRange> _searchRanges;
            private List<RangeItem> _listRanges;
            private string _text;
            private FindLookIn _lookIn;
            private LookAt _lookAt;
            private SearchOrder _searchOrder;
            private Within _within;
            private bool _caseSensitive;
            private IRange _firstRange;
            private DateTime _lastTime;
        }

        /// <summary>
        /// One Find All match, kept as a sheet plus row and column, from which both its cell range
        /// and its list row are rebuilt.
        /// </summary>
        private class RangeItem
        {
            internal RangeItem(IWorksheet worksheet, int row, int col)
            {
                _worksheet = worksheet;
                _row = row;
                _col = col;
            }

            /// <summary>
            /// Built on first request and cached until ClearListViewItem. The six strings fill the
            /// Book, Sheet, Name, Address, Value and Formula columns. Empty strings stand in when
            /// the cell has no defined name, no text or no formula.
            /// </summary>
            internal ListViewItem ListViewItem
            {
                get
                {
                    if (_item == null)
                    {
                        IRange range = Range;
                        _item = new ListViewItem(new string[]
                        {
                            _worksheet.Workbook.Name,
                            _worksheet.Name,
                            (range.Name != null) ? range.Name.Name : "",
                            range.Address,
                            range.Text ?? "",
                            range.HasFormula ? range.Formula : ""
                        });
                    }
                    return _item;
                }
            }

            internal IRange Range 
            {
                // Returns a fresh one-cell range on each call, so a row resolves against the sheet
                // as it is at that moment.
                get {return _worksheet.Cells[_row, _col];}
            }

            internal IWorksheet Worksheet 
            {
                get {return _worksheet;}
            }

            internal void ClearListViewItem()
            {
                _item = null;
            }

            private IWorksheet _worksheet;
            private int _row;
            private int _col;
            private ListViewItem _item;
        }
    }
}
