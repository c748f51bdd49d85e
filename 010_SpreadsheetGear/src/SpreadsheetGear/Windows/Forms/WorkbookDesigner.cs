/*
 * Hosts an MDI spreadsheet editor: every child window shows one view of a workbook from a single
 * shared workbook set, and menu, toolbar and keyboard actions go to commands run by the command
 * manager or to dialogs and explorers opened through the UI manager (PanelContext). Enabled,
 * visible and text state of the menus, toolbar and undo items is rebuilt lazily: events from the
 * UI manager only set dirty flags through the Invalidate methods, and the Validate methods rebuild
 * the state and clear the flag when a CommandRequest event arrives, a menu opens or a watched
 * shortcut key is pressed. Work that reads or changes the workbook set is wrapped in
 * GetLock/ReleaseLock inside try/finally. Startup runs in a fixed order: the constructor queues
 * file names, Init creates the managers and loads settings, Form_Load creates the windows, and
 * Form_Shown opens the queued files and restores modeless dialogs. Settings are saved when the
 * form closes and after the Options dialog returns OK.
 */
using System;
using System.IO;
using System.Drawing;
using System.Reflection;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Collections.Generic;
using System.Windows.Forms;
using SpreadsheetGear.Drawing;
using SpreadsheetGear.Shapes;
using SpreadsheetGear.Commands;
using SpreadsheetGear.Printing;
using SG = RENNOTIA.Windows.Forms;
using SpreadsheetGear.Windows.Forms.Properties;
using IWS = SpreadsheetGear.Windows.Forms.ISpreadsheetHost;
using IIWB = SpreadsheetGear.Windows.Forms.IInternalWorkbookDesigner;

namespace SpreadsheetGear.Windows.Forms
{
	/// <summary>
	/// This class provides a user interface for designing spreadsheets.
	/// </summary>
	/// <seealso cref="SpreadsheetGear.Windows.Forms.WorkbookView"/>
	public partial class WorkbookDesigner : Form, IIWB, IWS
	{
		/// <summary>
		/// Creates and opens a WorkbookDesigner window.
		/// </summary>
		public WorkbookDesigner()
			: this(null, null)
		{
		}

		/// <summary>
		/// Creates and opens a WorkbookDesigner window and specifies filenames to be opened on startup.
		/// </summary>
		/// <param name="filenames">An array of strings that specify the paths of the workbooks to be opened.</param>
		public WorkbookDesigner(string[] filenames)
			: this(null, filenames)
		{
		}

		/// <summary>
		/// Creates and opens a WorkbookDesigner window specifying the <see cref="SpreadsheetGear.IWorkbookSet"/> to use.
		/// </summary>
		/// <param name="workbookSet">A <see cref="SpreadsheetGear.IWorkbookSet"/> to use or null which will cause WorkbookDesigner to create a new WorkbookSet and act as an application.</param>
		public WorkbookDesigner(IWorkbookSet workbookSet)
			: this(workbookSet, null)
		{
		}

		/// <summary>
		/// Uses the view's workbook set for the main constructor, so the designer runs in
		/// application mode only if that set is null.
		/// </summary>
		internal WorkbookDesigner(IWorkbookView workbookView)
			: this(workbookView.ActiveWorkbookSet, null)
		{
			// Runs after Init, so this control type replaces the one LoadSettings read from the
			// saved settings.
			ControlType = workbookView.ControlType;
		}

		/// <summary>
		/// The steps run in this order because Init's LoadSettings writes to controls such as
		/// formulaBar and the View menu check marks, and those exist only after
		/// InitializeComponent. A null workbook set makes this form the application with its own
		/// set; a supplied set is shared with whoever passed it in.
		/// </summary>
		internal WorkbookDesigner(IWorkbookSet workbookSet, string[] filenames)
		{
			Factory.CheckFramework();

			// HasFilesToLoad is set whenever an array is passed, even an empty one, while
			// HasFilesToLoadStartup is set on every construction; both are set before any workbook
			// set is created here.
			if( filenames != null ) 
				CalcEngine.HasFilesToLoad = true;
			CalcEngine.HasFilesToLoadStartup = true;
			// The list must exist before either AddFiles overload runs. Init later appends the
			// startup folder's files to it, and LoadFiles opens them in Form_Shown.
			_filenames = new List<string>();
			AddFiles(filenames);
			InitializeComponent();
			menuStrip.Renderer = new CheckMenuRenderer();
			// Lets Form_SizeChanged tell the layout done inside InitializeComponent apart from
			// real user resizing, so the saved size is not overwritten during construction.
			_initializedComponent = true;

			// A null set creates a new one for the current UI culture and passes true for
			// application mode. That mode enables the startup folder scan, the blank startup
			// workbook, the workbook-set level settings and the close-all-workbooks step on exit.
			if( workbookSet == null )
			{
				workbookSet = Factory.GetWorkbookSet(CultureInfo.CurrentCulture);
				Init(workbookSet, true);
			}
			else
				Init(workbookSet, false);
		}

		/// <summary>
		/// Returns a <see cref="SpreadsheetGear.IRange"/> object that represents the active cell<br/>
		/// in the active workbook window. If the active sheet is not a worksheet, a null reference is returned
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IRange ActiveCell {get {return ActiveWindow == null ? null : ActiveWindow.ActiveCell;}}

		/// <summary>
		/// Returns a <see cref="SpreadsheetGear.ISheet"/> object that represents the active sheet.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ISheet ActiveSheet {get {return ActiveWindow == null ? null : ActiveWindow.ActiveSheet;}}

		/// <summary>
		/// Returns a <see cref="SpreadsheetGear.IWorkbook"/> object that represents the active workbook.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IWorkbook ActiveWorkbook {get {return ActiveWindow == null ? null : ActiveWindow.ActiveWorkbook;}}

		/// <summary>
		/// Returns a <see cref="SpreadsheetGear.IWorkbookSet"/> object that represents the active workbook set.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IWorkbookSet ActiveWorkbookSet {get {return UIManager.GetWorkbookSet();}}

		/// <summary>
		/// Returns a <see cref="SpreadsheetGear.IWorksheet"/> object that represents the active worksheet. If the active sheet is not a worksheet, a null reference is returned.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IWorksheet ActiveWorksheet {get {return ActiveWindow == null ? null : ActiveWindow.ActiveWorksheet;}}

		/// <summary>
		/// Returns the current <see cref="SpreadsheetGear.Windows.Forms.RangeSelection">range selection</see> object that represents the active Worksheet's current selection.
		/// </summary>
		/// <remarks>
		/// You could use this property to get the selected cell range and then set various properties on the range object.  For example:
		/// <code>
		/// RangeSelection.Interior.Color = Color.Yellow;
		/// //or
		/// RangeSelection.Font.Bold = true;
		/// </code>
		/// </remarks>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IRange RangeSelection {get {return ActiveWindow == null ? null : ActiveWindow.RangeSelection;}}

		/// <summary>
		/// Returns the current <see cref="SpreadsheetGear.Shapes.ShapeSelection">shape selection</see> object that represents the active Worksheet's current selection.
		/// </summary>
		/// <remarks>
		/// This property can be used to get the selected shapes within the active worksheet and can then be used to get and set very
		/// specific shape options of those selected shapes. for example:
		/// <code>
		/// ShapeSelection.Item(0).Fill.Solid(System.Drawing.Color.Red);
		/// //or
		/// ShapeSelection.TextFrame.Font.Bold = true;
		/// </code>
		/// </remarks>
		/// <seealso cref="SpreadsheetGear.Shapes.ShapeSelection">SpreadsheetGear.Shapes.ShapeSelection</seealso>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IShapeRange ShapeSelection {get {return ActiveWindow == null ? null : ActiveWindow.ShapeSelection; }}

		#region Private Properties

		/// <summary>
		/// Validator is owned by the command manager and answers the Can... and Is... questions
		/// used to enable menu items and to pick the selection for commands.
		/// </summary>
		internal Validator ActiveValidator {get{return CommandManager.ActiveValidator;}}
		/// <summary>
		/// Every MDI child is cast to IWorkbookWindow, so only such windows may be added as
		/// children. The value is null when no child is active, which is why the public Active...
		/// properties above check it first.
		/// </summary>
		internal IWorkbookWindow ActiveWindow {get{return (IWorkbookWindow)ActiveMdiChild;}}
		internal IWorkbookView ActiveWorkbookView {get{return ActiveWindow == null ? null : ActiveWindow.ActiveWorkbookView;}}

		/// <summary>
		/// Stored on the workbook set rather than on this form. Init reads it after LoadSettings to
		/// find the folder whose workbooks are opened at startup.
		/// </summary>
		internal string AltStartupPath
		{
			get{return ActiveWorkbookSet.AltStartupPath;}
			set{ActiveWorkbookSet.AltStartupPath = value;}
		}

		internal CommandManager CommandManager {get{return UIManager.GetCommandManager();}}

		/// <summary>
		/// The saved setting always takes the new value, but the workbook set is changed only when
		/// the value is not the literal "Default". That keyword means the set keeps its own default
		/// font.
		/// </summary>
		internal string DefaultFontName
		{
			get{ return Settings.Default.DefaultFontName;}
			set
			{
				Settings.Default.DefaultFontName = value;
				if(value.Equals("Default")==false)
					ActiveWorkbookSet.DefaultFontName = value;
			}
		}

		/// <summary>
		/// "Default" is stored without touching the workbook set. Any other text must parse as a
		/// double under the current culture: "11" is stored and sets DefaultFontSize to 11.0, while
		/// "abc" is discarded and neither the setting nor the set changes.
		/// </summary>
		internal string DefaultFontSize
		{
			get{ return Settings.Default.DefaultFontSize;}
			set
			{
				if(value.Equals("Default"))
				{
					Settings.Default.DefaultFontSize = value;
				}
				else
				{
					double size;
					if(double.TryParse(value, out size))
					{
						Settings.Default.DefaultFontSize = value;
						ActiveWorkbookSet.DefaultFontSize = size;
					}
				}
			}
		}

		internal DialogManager DialogManager{get{return UIManager.GetDialogManager();}}
		internal WorkbookAdapter DialogManagerDelegate{get{return _dialogManagerDelegate;}}
		/// <summary>
		/// Init runs on every read, so the returned object is always bound to the current UI
		/// manager.
		/// </summary>
		internal DesignerIntegration Integration{get{_integration.Init(UIManager);return _integration;}}
		internal RecentFileList RecentFileList{get{return _recentFileList;}}
		/// <summary>
		/// Reads and writes go straight to RecentFileList, and SaveSettings persists the value from
		/// here.
		/// </summary>
		internal int RecentFileListMaxEntries{get{return RecentFileList.MaxEntries;}set{RecentFileList.MaxEntries = value;}}
		internal ContextMenuItems SelectionManager{get{return UIManager.ContextMenuItems;}}

		/// <summary>
		/// Forwards to the workbook set, so the value applies to every designer and view that
		/// shares that set.
		/// </summary>
		internal int SheetsInNewWorkbook
		{
			get{return ActiveWorkbookSet.SheetsInNewWorkbook;}
			set{ActiveWorkbookSet.SheetsInNewWorkbook = value;}
		}

		internal PanelContext UIManager {get{return _uiManager;}}

		/// <summary>
		/// Stored on the command manager. LoadSettings sets it from the saved settings and
		/// SaveSettings reads it back.
		/// </summary>
		internal int UndoLimit
		{
			get{return CommandManager.UndoLimit;}
			set{CommandManager.UndoLimit = value;}
		}

		#endregion Private Properties

		#region Internal Methods

		/// <summary>
		/// Locks the shared workbook set. Every caller in this form pairs it with ReleaseLock in a
		/// finally block so an exception cannot leave the set locked.
		/// </summary>
		internal void GetLock()
		{
			ActiveWorkbookSet.GetLock();
		}

		internal void ReleaseLock()
		{
			ActiveWorkbookSet.ReleaseLock();
		}

		/// <summary>
		/// Children flagged IsClosing are left out, so windows that are still in MdiChildren while
		/// closing are not renamed or counted by SyncWindows. Every child is cast, so a
		/// non-IWorkbookWindow child would throw here.
		/// </summary>
		internal List<IWorkbookWindow> GetWindows()
		{
			List<IWorkbookWindow> windows = new List<IWorkbookWindow>();
			foreach(IWorkbookWindow child in MdiChildren)
				if(child.IsClosing == false)
					windows.Add(child);
			return windows;
		}

		/// <summary>
		/// Matches workbooks by reference. A null workbook gives an empty list instead of matching
		/// windows that show no workbook.
		/// </summary>
		internal List<IWorkbookWindow> GetWindows(IWorkbook workbook)
		{
			List<IWorkbookWindow> windows = new List<IWorkbookWindow>();
			if(workbook != null)
				foreach(IWorkbookWindow child in MdiChildren)
					if(child.IsClosing == false && child.ActiveWorkbook == workbook)
						windows.Add(child);
			return windows;
		}

		/// <summary>
		/// Picks the first match in MdiChildren order, or null when the workbook has no open
		/// window.
		/// </summary>
		internal IWorkbookWindow GetFirstWindow(IWorkbook workbook)
		{
			List<IWorkbookWindow> windows = GetWindows(workbook);
			return windows.Count > 0 ? windows[0] : null;
		}

		/// <summary>
		/// Linear search by view reference over the windows that are not closing. Returns null when
		/// no window owns the view.
		/// </summary>
		internal IWorkbookWindow GetWindow(IWorkbookView workbookView)
		{
			List<IWorkbookWindow> windows = GetWindows();
			for(int i=0; i<windows.Count; i++)
			{
				IWorkbookWindow window = windows[i];
				if(windows[i].ActiveWorkbookView == workbookView)
					return window;
			}
			return null;
		}

		internal void Activate(IWorkbookView workbookView)
		{
			IWorkbookWindow window = GetWindow(workbookView);
			if(window != null)
				window.Activate();
		}

		/// <summary>
		/// When a window already shows a workbook with this full name, that window is activated and
		/// the name is moved into the recent list, and null is returned. Otherwise the UI manager
		/// creates or opens the workbook and the resulting command is returned so Open_Click can
		/// check it for an exception. New_Click passes a null name to request a new workbook.
		/// </summary>
		internal Command NewWorkbook(string filename)
		{
			IWorkbookWindow window = GetFirstWindow(filename);
			if(window == null)
			{
				bool commandResult;
				return UIManager.NewWorkbook(filename, out commandResult);
			}
			else
			{
				window.Activate();
				RecentFileList.Add(filename);
				return null;
			}
		}

		/// <summary>
		/// Opens a second window on the active workbook. InvalidateWindows plus ValidateWindows
		/// then renames all of that workbook's windows with ":1", ":2" suffixes through
		/// SyncWindows.
		/// </summary>
		internal void NewWindow()
		{
			GetLock();
			try
			{
				NewWindow(ActiveWorkbook);
				InvalidateWindows();
				ValidateWindows();
			}
			finally
			{
				ReleaseLock();
			}
		}

		/// <summary>
		/// Throws when the workbook belongs to another set, because every window here is served by
		/// the one UI manager and workbook set.
		/// </summary>
		internal IWorkbookWindow NewWindow(IWorkbook workbook)
		{
			if(workbook.WorkbookSet != ActiveWorkbookSet)
				throw new InvalidOperationException("New Workbooks must be in the same WorkbookSet.");
			// In read-only mode the main form's caption is replaced each time a window is created.
			if(UIManager.IsReadOnly())
				Text = "SpreadsheetGear Evaluation Version";
			// The state read here is written back after Show, so the setting holds the same value
			// after the call as before it, whatever happens while the window is shown.
			FormWindowState state = Settings.Default.WorkbookWindowWindowState;
			WorkbookWindow window = new WorkbookWindow(this, workbook);
			window.WindowState = state;
			window.Show();
			Settings.Default.WorkbookWindowWindowState = state;
			return window;
		}

		#endregion Internal Methods

		#region Private Methods

		/// <summary>
		/// Looks the workbook up by full name in the set's collection while holding the lock, then
		/// returns its first window or null.
		/// </summary>
		private IWorkbookWindow GetFirstWindow(string fullname)
		{
			GetLock();
			try
			{
				IWorkbook workbook = WorkbookUtil.FindWorkbook(Workbooks, fullname);
				return GetFirstWindow(workbook);
			}
			finally
			{
				ReleaseLock();
			}
		}

		/// <summary>
		/// Returns a copy, so workbooks closed while Form_Closing walks the list do not shift the
		/// indexes being iterated.
		/// </summary>
		private List<IWorkbook> GetWorkbooks()
		{
			List<IWorkbook> workbooks = new List<IWorkbook>();
			for(int i=0; i<Workbooks.Count; i++)
				workbooks.Add(Workbooks[i]);
			return workbooks;
		}

		#region Initialization

		/// <summary>
		/// Runs entirely under the lock of the given set because _uiManager is not assigned yet, so
		/// GetLock would not work. UIManager.Init(application) runs first because AddFiles and
		/// LoadSettings ask it for IsApplication.
		/// </summary>
		private void Init(IWorkbookSet workbookSet, bool application)
		{
			workbookSet.GetLock();
			try
			{
				_uiManager = PanelContext.GetUIManager(workbookSet);
				UIManager.Init(application);
				_recentFileList = new RecentFileList(new EventHandler(RecentFile_Click), fileMenu);
				_integration = new DesignerIntegration();
				_dialogManagerDelegate = new WorkbookAdapter(this);

				// Must run before AddFiles(AltStartupPath): in application mode LoadSettings
				// assigns AltStartupPath from the saved settings.
				LoadSettings();
				AddFiles(AltStartupPath);
				// A blank workbook is added only when running as the application with nothing
				// queued to open. It is kept in _startUpWorkbook so RemoveStartupWorkbook can
				// close it later if it is still unmodified.
				if(application && _filenames.Count == 0)
					_startUpWorkbook = workbookSet.Workbooks.Add();
				formulaBar.Border = false;
				// Only marks state dirty here; ValidateWindows and the command validators do
				// nothing until Form_Load and Form_Shown set their flags.
				InvalidateCommands();
				InvalidateWindows();

				InvalidateUndo();

				// Registers this form with the UI manager once all fields are set. Form_Closed
				// registers null to undo this.
				UIManager.Init(this);
				// Starts the open-menu counter at zero; the Opened and Closed menu handlers move
				// it up and down.
				_menuOpenedCount = 0;
			}
			finally
			{
				workbookSet.ReleaseLock();
			}
		}
		
		#region Files

		/// <summary>
		/// Null entries and a null array are skipped, so _filenames never holds null.
		/// </summary>
		private void AddFiles(string[] filelist)
		{
			if(filelist != null)
				for(int i=0; i<filelist.Length; i++)
					if(filelist[i] != null)
						_filenames.Add(filelist[i]);
		}

		/// <summary>
		/// Directory.GetFiles with a three-character extension pattern such as "*.xls" also matches
		/// longer extensions that begin with it, such as ".xlsx". Any exception, for example a
		/// missing folder or denied access, is swallowed, so a bad path adds no files.
		/// </summary>
		private void AddFiles(string path)
		{
			// Only add files if this is an application
			if(UIManager.IsApplication && path != null && path.Length > 0)
			{
				try
				{
					string[] filelist = Directory.GetFiles(path, "*.xls");
					AddFiles(filelist);
				}
				catch(Exception)
				{
				}
			}
		}

		/// <summary>
		/// Called from Form_Shown once the form is visible. DoEvents before each open lets the UI
		/// repaint between files, and each file's exception is swallowed so one unreadable file
		/// does not stop the rest.
		/// </summary>
		private void LoadFiles()
		{
			for(int i=0; i<_filenames.Count; i++)
			{
				try
				{
					Application.DoEvents();
					bool commandResult;
					UIManager.NewWorkbook(_filenames[i], out commandResult);
				}
				catch(Exception){}
			}
		}

		#endregion Files

		#endregion Initialization

		#region Properties
		private IWorksheetWindowInfo ActiveWorksheetWindowInfo{get{return ActiveWorkbookView == null ? null : ActiveWorkbookView.ActiveWorksheetWindowInfo;}}
		private IWorkbooks Workbooks{get{return ActiveWorkbookSet.Workbooks;}}
		/// <summary>
		/// The setter updates the matching View menu check mark along with the bar, so the menu and
		/// the bar cannot disagree.
		/// </summary>
		private bool DisplayFormulaBar{get{return formulaBar.Visible;}set{formulaBar.Visible = value; viewFormulaBarMenuItem.Checked=value;}}
		private bool DisplayStatusStrip{get{return statusStrip.Visible;}set{statusStrip.Visible = value; viewStatusBarMenuItem.Checked=value;}}
		private bool DisplayToolStripFormat{get{return toolStripFormat.Visible;}set{toolStripFormat.Visible = false;}}
		private bool DisplayToolStripStandard{get{return toolStripStandard.Visible;}set{toolStripStandard.Visible = value; viewToolbarStandardMenuItem.Checked=value;}}
		#endregion Properties

		#region Menu Listeners

		/// <summary>
		/// The null name makes NewWorkbook ask the UI manager for a new blank workbook.
		/// </summary>
		private void New_Click(object sender, EventArgs e)
		{
			NewWorkbook(null);
		}

		/// <summary>
		/// Asks for a file again after a failed open. The loop ends when the dialog is cancelled
		/// (null name), when the open succeeds, or when NewWorkbook returns null because the file
		/// was already open.
		/// </summary>
		private void Open_Click(object sender, EventArgs e)
		{
			string filename;
			Command error;
			do
			{
				filename = SpreadsheetGear.Windows.Forms.Util.OpenWorkbook();
				if(filename == null)
					break;
				error = NewWorkbook(filename);
			}
			while(error != null && error.HasException);
		}

		/// <summary>
		/// Closes only the active child window. Other windows on the same workbook stay open.
		/// </summary>
		private void Close_Click(object sender, EventArgs e)
		{
			ActiveWindow.Close();
		}

		/// <summary>
		/// The two flags tell the three save items apart: (false, false) is Save, (true, false) is
		/// Save As and (true, true) is Save with Password.
		/// </summary>
		private void Save_Click(object sender, EventArgs e)
		{
			UIManager.SaveWorkbook(ActiveValidator.ActiveWorkbook, false, false);
		}

		private void SaveAs_Click(object sender, EventArgs e)
		{
			UIManager.SaveWorkbook(ActiveValidator.ActiveWorkbook, true, false);
		}

		private void SavePassword_Click(object sender, EventArgs e)
		{
			UIManager.SaveWorkbook(ActiveValidator.ActiveWorkbook, true, true);
		}

		private void PageSetup_Click(object sender, EventArgs e)
		{
			SelectionManager.ShowPageSetup(this);
		}

		/// <summary>
		/// Sets the print area from the current selection. ClearPrintArea_Click passes an empty
		/// string for the same command to clear it.
		/// </summary>
		private void SetPrintArea_Click(object sender, EventArgs e)
		{
			Execute(new CommandWorksheet.SetPrintArea(ActiveValidator.ActiveWorksheet, ActiveValidator.RangeSelection));
		}

		private void ClearPrintArea_Click(object sender, EventArgs e)
		{
			Execute(new CommandWorksheet.SetPrintArea(ActiveValidator.ActiveWorksheet, ""));
		}

		/// <summary>
		/// The last argument picks rows (true) or columns (false). The Clear handlers pass an empty
		/// string in place of the selection.
		/// </summary>
		private void SetPrintTitleRows_Click(object sender, EventArgs e)
		{
			Execute(new CommandWorksheet.SetPrintTitles(ActiveValidator.ActiveWorksheet, ActiveValidator.RangeSelection, true));
		}

		private void ClearPrintTitleRows_Click(object sender, EventArgs e)
		{
			Execute(new CommandWorksheet.SetPrintTitles(ActiveValidator.ActiveWorksheet, "", true));
		}

		private void SetPrintTitleCols_Click(object sender, EventArgs e)
		{
			Execute(new CommandWorksheet.SetPrintTitles(ActiveValidator.ActiveWorksheet, ActiveValidator.RangeSelection, false));
		}

		private void ClearPrintTitleCols_Click(object sender, EventArgs e)
		{
			Execute(new CommandWorksheet.SetPrintTitles(ActiveValidator.ActiveWorksheet, "", false));
		}

		/// <summary>
		/// Print preview and print act on the view of the active child. Each PrintWhat value
		/// matches one submenu item, and the toolbar buttons use the Sheet variants.
		/// </summary>
		private void PrintPreviewSelection_Click(object sender, EventArgs e)
		{
			ActiveWorkbookView.PrintPreview(PrintWhat.Selection);
		}

		private void PrintPreviewSheet_Click(object sender, EventArgs e)
		{
			ActiveWorkbookView.PrintPreview(PrintWhat.Sheet);
		}

		private void PrintPreviewWorkbook_Click(object sender, EventArgs e)
		{
			ActiveWorkbookView.PrintPreview(PrintWhat.Workbook);
		}

		/// <summary>
		/// The same PrintWhat choice as the preview items; every print item passes true as the
		/// second argument.
		/// </summary>
		private void PrintSelection_Click(object sender, EventArgs e)
		{
			ActiveWorkbookView.Print(PrintWhat.Selection, true);
		}

		private void PrintSheet_Click(object sender, EventArgs e)
		{
			ActiveWorkbookView.Print(PrintWhat.Sheet, true);
		}

		private void PrintWorkbook_Click(object sender, EventArgs e)
		{
			ActiveWorkbookView.Print(PrintWhat.Workbook, true);
		}

		/// <summary>
		/// RecentFileList stores each item's full path in its Tag, so the click reopens or
		/// activates that file through NewWorkbook.
		/// </summary>
		private void RecentFile_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem item = (ToolStripMenuItem)sender;
			string fullname = (string)item.Tag;
			NewWorkbook(fullname);
		}

		private void Exit_Click(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Undo and Redo run on the shared command manager. The resulting CommandUndone or
		/// CommandComplete events mark the menus dirty again.
		/// </summary>
		private void Undo_Click(object sender, EventArgs e)
		{
			CommandManager.Undo();
		}

		private void Redo_Click(object sender, EventArgs e)
		{
			CommandManager.Redo();
		}

		private void Cut_Click(object sender, EventArgs e)
		{
			ActiveWorkbookView.Cut();
		}

		private void Copy_Click(object sender, EventArgs e)
		{
			ActiveWorkbookView.Copy();
		}

		private void Paste_Click(object sender, EventArgs e)
		{
			ActiveWorkbookView.Paste();
		}

		/// <summary>
		/// Dialogs opened by type go through the UI manager, which owns creating and showing them.
		/// </summary>
		private void PasteSpecial_Click(object sender, EventArgs e)
		{
			ShowDialog(typeof(SG.PasteSpecialDialog));
		}

		private void FillDown_Click(object sender, EventArgs e)
		{
			Execute(new CellCommands.FillDownCommand(ActiveValidator.RangeSelection));
		}

		private void FillRight_Click(object sender, EventArgs e)
		{
			Execute(new CellCommands.FillRightCommand(ActiveValidator.RangeSelection));
		}

		private void FillUp_Click(object sender, EventArgs e)
		{
			Execute(new CellCommands.FillUpCommand(ActiveValidator.RangeSelection));
		}

		private void FillLeft_Click(object sender, EventArgs e)
		{
			Execute(new CellCommands.DialogBase(ActiveValidator.RangeSelection));
		}

		private void FillDataSeries_Click(object sender, EventArgs e)
		{
			ShowDialog(typeof(SG.DataSeriesDialog));
		}

		/// <summary>
		/// Goes through the context menu helper rather than a cell command, so All works on the
		/// current selection whether it is cells or shapes.
		/// </summary>
		private void ClearAll_Click(object sender, EventArgs e)
		{
			SelectionManager.ClearSelection();
		}

		/// <summary>
		/// The clear commands come from the command manager's factory methods and run through
		/// Execute like the other cell commands.
		/// </summary>
		private void ClearContents_Click(object sender, EventArgs e)
		{
			Execute(CommandManager.CreateCommandClearContents(ActiveValidator.RangeSelection));
		}

		private void ClearFormats_Click(object sender, EventArgs e)
		{
			Execute(CommandManager.CreateCommandClearFormats(ActiveValidator.RangeSelection));
		}

		private void ClearComments_Click(object sender, EventArgs e)
		{
			SelectionManager.ClearComments();
		}

		/// <summary>
		/// Passes the active sheet twice, as the sheet to copy and as the position argument, with
		/// false for the last flag.
		/// </summary>
		private void CopySheet_Click(object sender, EventArgs e)
		{
			ISheet sheet = this.ActiveValidator.ActiveSheet;
			Execute(new SheetCommand.CopySheetCommand(sheet, sheet, false));
		}

		private void Delete_Click(object sender, EventArgs e)
		{
			SelectionManager.DeleteSelection(this);
		}

		private void DeleteSheet_Click(object sender, EventArgs e)
		{
			Execute(new SheetCommand.DeleteSheetCommand(this.ActiveValidator.ActiveSheet));
		}

		/// <summary>
		/// Find and Replace open the same dialog type. The cast to IDialogManagerFind then switches
		/// it to find or replace mode.
		/// </summary>
		private void Find_Click(object sender, EventArgs e)
		{
			IDialogManagerDialog dlg = ShowDialog(typeof(SG.FindReplaceDialog));
			((IDialogManagerFind)dlg).FindDialog();
		}

		private void Replace_Click(object sender, EventArgs e)
		{
			IDialogManagerDialog dlg = ShowDialog(typeof(SG.FindReplaceDialog));
			((IDialogManagerFind)dlg).ReplaceDialog();
		}

		private void GoTo_Click(object sender, EventArgs e)
		{
			ShowDialog(typeof(SG.GotoDialog));
		}

		private void WorkbookExplorer_Click(object sender, EventArgs e)
		{
			ShowDialog(typeof(WorkbookExplorer));
		}

		/// <summary>
		/// With a cell selection the Range Explorer opens on its "Font" page through
		/// ShowRangeExplorer; otherwise it opens in its default state.
		/// </summary>
		private void RangeExplorer_Click(object sender, EventArgs e)
		{
			// If Cell Selection, Show Font Tab
			if(ActiveValidator.HasCellSelection)
				ShowRangeExplorer("Font", null, false, false);
			else
				ShowDialog(typeof(RangeExplorer));
		}

		private void ChartExplorer_Click(object sender, EventArgs e)
		{
			ShowDialog(typeof(ChartExplorer));
		}

		private void ShapeExplorer_Click(object sender, EventArgs e)
		{
			// If Shape Selection, Show Font Tab
			if(ActiveValidator.HasShapeSelection == true) 
				ShowShapeExplorer("Font", null, false, false);
			else
				ShowDialog(typeof(ShapeExplorer));
		}

		private void ViewToolStripStandard_Click(object sender, EventArgs e)
		{
			DisplayToolStripStandard = viewToolbarStandardMenuItem.Checked;
		}

		private void ViewToolStripFormat_Click(object sender, EventArgs e)
		{
			DisplayToolStripFormat = viewToolbarFormatMenuItem.Checked;
		}

		private void ViewFormulaBar_Click(object sender, EventArgs e)
		{
			DisplayFormulaBar = viewFormulaBarMenuItem.Checked;
		}

		private void ViewStatusStrip_Click(object sender, EventArgs e)
		{
			DisplayStatusStrip = viewStatusBarMenuItem.Checked;
		}

		/// <summary>
		/// Opens the Workbook Explorer on the active sheet with focus on the control named
		/// "numericUpDownZoom".
		/// </summary>
		private void ViewZoom_Click(object sender, EventArgs e)
		{
			ShowWorkbookExplorer(this.ActiveValidator.ActiveSheet, "numericUpDownZoom", false, false);
		}

		private void InsertCells_Click(object sender, EventArgs e)
		{
			ShowDialog(typeof(SG.InsertCellsDialog));
		}

		/// <summary>
		/// Inserts entire rows spanning the selection, and ReselectRange gives the command the
		/// original selection to restore. If CreateCommandInsert returns null, null is still passed
		/// to Execute.
		/// </summary>
		private void InsertRows_Click(object sender, EventArgs e)
		{
			IRange range = this.ActiveValidator.RangeSelection;
			CommandRange.Insert command = (CommandRange.Insert)CommandManager.CreateCommandInsert(range.EntireRow);
			if(command != null)
				command.ReselectRange = range;
			Execute(command);
		}

		/// <summary>
		/// Same as InsertRows_Click but for entire columns spanning the selection.
		/// </summary>
		private void InsertColumns_Click(object sender, EventArgs e)
		{
			IRange range = this.ActiveValidator.RangeSelection;
			CommandRange.Insert command = (CommandRange.Insert)CommandManager.CreateCommandInsert(range.EntireColumn);
			if(command != null)
				command.ReselectRange = range;
			Execute(command);
		}

		/// <summary>
		/// Adds a sheet to the active workbook, passing the active sheet as the position argument.
		/// </summary>
		private void InsertWorksheet_Click(object sender, EventArgs e)
		{
			Execute(new CommandWorkbook.AddSheet(this.ActiveValidator.ActiveWorkbook, this.ActiveValidator.ActiveSheet));
		}

		/// <summary>
		/// The active cell range is read under the lock, and the lock is released before
		/// AddChartForRange runs. The cast targets IWorkbookWindow in the global namespace, a
		/// different type from the one in this namespace.
		/// </summary>
		private void InsertChart_Click(object sender, EventArgs e)
		{
			GetLock();
			IRange range;
			try
			{
				range = ((global::IWorkbookWindow)ActiveWorkbookView).PanTracker.GetActiveCellRange();
			}
			finally
			{
				ReleaseLock();
			}
			SelectionManager.AddChartForRange(range);
		}

		/// <summary>
		/// IsInsert picks between inserting and removing a break at the active cell, the same test
		/// ValidateMenuCommands uses to label this item.
		/// </summary>
		private void PageBreak_Click(object sender, EventArgs e)
		{
			Execute(new CommandWorksheet.PageBreak(this.ActiveValidator.ActiveWorksheet, this.ActiveValidator.ActiveCell, this.ActiveValidator.IsInsert));
		}

		/// <summary>
		/// Opens the Workbook Explorer expanded on the sheet-level names collection, then starts a
		/// new name. The workbook-level handler below does the same with the workbook's names. The
		/// explorer result is used without a null check.
		/// </summary>
		private void DefinedNameSheet_Click(object sender, EventArgs e)
		{
			WorkbookExplorer workbookExplorer = ShowWorkbookExplorer(this.ActiveValidator.ActiveWorksheet.Names, null, true, false);
			workbookExplorer.AddDefinedName();
		}

		private void DefinedNameWorkbook_Click(object sender, EventArgs e)
		{
			WorkbookExplorer workbookExplorer = ShowWorkbookExplorer(this.ActiveValidator.ActiveWorkbook.Names, null, true, false);
			workbookExplorer.AddDefinedName();
		}

		private void InsertComment_Click(object sender, EventArgs e)
		{
			SelectionManager.AddComment();
		}

		/// <summary>
		/// Shows the picture dialog again whenever AddImage reports failure, and stops when the
		/// user cancels (null) or an image is added.
		/// </summary>
		private void InsertPicture_Click(object sender, EventArgs e)
		{
			string filename;
			do
			{
				filename = SpreadsheetGear.Windows.Forms.Util.OpenPicture();
			}
			while(filename != null && !SelectionManager.AddImage(filename));
		}

		private void InsertTextBox_Click(object sender, EventArgs e)
		{
			SelectionManager.AddTextBox();
		}

		/// <summary>
		/// Each Form Control item passes its own FormControlType to the same AddFormControl call.
		/// </summary>
		private void InsertFormControlButton_Click(object sender, EventArgs e)
		{
			SelectionManager.AddFormControl(FormControlType.ButtonControl);
		}

		private void InsertFormControlCheckBox_Click(object sender, EventArgs e)
		{
			SelectionManager.AddFormControl(FormControlType.CheckBox);
		}

		private void InsertFormControlComboBox_Click(object sender, EventArgs e)
		{
			SelectionManager.AddFormControl(FormControlType.DropDown);
		}

		private void InsertFormControlLabel_Click(object sender, EventArgs e)
		{
			SelectionManager.AddFormControl(FormControlType.Label);
		}

		private void InsertFormControlListBox_Click(object sender, EventArgs e)
		{
			SelectionManager.AddFormControl(FormControlType.ListBox);
		}

		private void InsertFormControlScrollBar_Click(object sender, EventArgs e)
		{
			SelectionManager.AddFormControl(FormControlType.ScrollBar);
		}

		private void InsertFormControlSpinner_Click(object sender, EventArgs e)
		{
			SelectionManager.AddFormControl(FormControlType.Spinner);
		}

		private void InsertAutoShape_Click(object sender, EventArgs e)
		{
			// The dialog is created here, so the Form overload of ShowDialog is used and returns a
			// DialogResult.
			AutoShapeDialog dlg = new AutoShapeDialog();
			DialogResult result = ShowDialog(dlg);
			// The shape is inserted only on OK when a shape was picked in the dialog.
			if(result == DialogResult.OK && dlg.HasSelectedShape() == true)
				SelectionManager.AddAutoShape(dlg.GetSelectedShape());
		}

		private void InsertLine_Click(object sender, EventArgs e)
		{
			SelectionManager.AddLine();
		}

		private void InsertHyperlink_Click(object sender, EventArgs e)
		{
			SelectionManager.InsertHyperlink(this);
		}

		private void FormatSelection_Click(object sender, EventArgs e)
		{
			SelectionManager.OpenFormatDialog();
		}

		private void RowHeight_Click(object sender, EventArgs e)
		{
			ShowDialog(typeof(SG.RowHeightDialog));
		}

		/// <summary>
		/// A height of 0.0 with the flag set to true asks for AutoFit instead of a fixed height.
		/// ColAutoFit_Click uses the same pair for column widths.
		/// </summary>
		private void RowAutoFit_Click(object sender, EventArgs e)
		{
			Execute(new CellCommands.SetRowHeightCommand(this.ActiveValidator.RangeSelection, 0.0, true));
		}

		/// <summary>
		/// Hide and Unhide share a flag: true acts on rows and false on columns, matching the Row
		/// and Column submenus.
		/// </summary>
		private void RowHide_Click(object sender, EventArgs e)
		{
			Execute(new CellCommands.HideCommand(this.ActiveValidator.RangeSelection, true));
		}

		private void RowUnhide_Click(object sender, EventArgs e)
		{
			Execute(new CellCommands.UnhideCommand(this.ActiveValidator.RangeSelection, true));
		}

		private void ColWidth_Click(object sender, EventArgs e)
		{
			ShowDialog(typeof(SG.ColumnWidthDialog));
		}

		private void ColAutoFit_Click(object sender, EventArgs e)
		{
			Execute(new CellCommands.ColumnWidthCommand(this.ActiveValidator.RangeSelection, 0.0, true));
		}

		private void ColHide_Click(object sender, EventArgs e)
		{
			Execute(new CellCommands.HideCommand(this.ActiveValidator.RangeSelection, false));
		}

		private void ColUnhide_Click(object sender, EventArgs e)
		{
			Execute(new CellCommands.UnhideCommand(this.ActiveValidator.RangeSelection, false));
		}

		private void ColStandardWidth_Click(object sender, EventArgs e)
		{
			ShowDialog(typeof(SG.StandardWidthDialog));
		}

		/// <summary>
		/// The last argument (edit true) opens the explorer on the active sheet ready to edit,
		/// which serves as Rename.
		/// </summary>
		private void SheetRename_Click(object sender, EventArgs e)
		{
			ShowWorkbookExplorer(this.ActiveValidator.ActiveSheet, null, false, true);
		}

		/// <summary>
		/// Hiding runs as a command, but unhiding opens the explorer on the workbook's sheets with
		/// focus on "checkBoxHidden" so the user can pick the sheet.
		/// </summary>
		private void SheetHide_Click(object sender, EventArgs e)
		{
			Execute(new SheetCommand.SetVisibilityCommand(this.ActiveValidator.ActiveSheet, SheetVisibility.Hidden));
		}

		private void SheetUnhide_Click(object sender, EventArgs e)
		{
			ShowWorkbookExplorer(this.ActiveValidator.ActiveWorkbookSheets, "checkBoxHidden", false, false);
		}

		private void FormatConditional_Click(object sender, EventArgs e)
		{
			ShowRangeExplorer("ConditionalFormats", null, true, false);
		}

		/// <summary>
		/// The button uses CheckOnClick, so by the time Click fires Checked already shows the new
		/// state and sets bold on or off for the selection. Italic_Click works the same way.
		/// </summary>
		private void Bold_Click(object sender, EventArgs e)
		{
			CellCommands.CellFormatCommand command = new CellCommands.CellFormatCommand(this.ActiveValidator.RangeSelection);
			command.GetFontState().SetBold(boldToolStripButton.Checked);
			Execute(command);
		}

		private void Italic_Click(object sender, EventArgs e)
		{
			CellCommands.CellFormatCommand command = new CellCommands.CellFormatCommand(this.ActiveValidator.RangeSelection);
			command.GetFontState().SetItalic(italicToolStripButton.Checked);
			Execute(command);
		}

		/// <summary>
		/// The protection items open the Workbook Explorer on the sheet or workbook, focused on its
		/// protection check box.
		/// </summary>
		private void ProtectSheet_Click(object sender, EventArgs e)
		{
			ShowWorkbookExplorer(this.ActiveValidator.ActiveSheet, "checkBoxProtectContents", false, false);
		}

		private void ProtectWorkbook_Click(object sender, EventArgs e)
		{
			ShowWorkbookExplorer(this.ActiveValidator.ActiveWorkbook, "checkBoxProtectStructure", false, false);
		}

		private void ToolsCalcOptions_Click(object sender, EventArgs e)
		{
			ShowWorkbookExplorer(ActiveWorkbookSet, null, false, false);
		}

		private void ToolsWorkbookOptions_Click(object sender, EventArgs e)
		{
			ShowWorkbookExplorer(this.ActiveValidator.ActiveWorkbook, null, false, false);
		}

		private void ToolsSheetOptions_Click(object sender, EventArgs e)
		{
			ShowWorkbookExplorer(this.ActiveValidator.ActiveSheet, null, false, false);
		}

		/// <summary>
		/// Settings are saved only when the dialog returns OK. Cancel leaves both the saved
		/// settings and the form unchanged.
		/// </summary>
		private void ToolsOptions_Click(object sender, EventArgs e)
		{
			DialogResult result = ShowDialog(new SG.OptionsDialog(ActiveWorkbookSet));
			if(result == DialogResult.OK)
				SaveSettings();
		}

		/// <summary>
		/// Closes dialogs first, then resets the saved settings and reloads them into the form and
		/// workbook set under the lock. ValidateMenuCommands always hides this item.
		/// </summary>
		private void ToolsResetSettings_Click(object sender, EventArgs e)
		{
			DialogManager.CloseDialogs();
			Settings.Default.Reset();
			GetLock();
			try
			{
				LoadSettings();
				LoadSettingsDesigner();
			}
			finally
			{
				ReleaseLock();
			}
		}

		private void DataSort_Click(object sender, EventArgs e)
		{
			ShowDialog(typeof(SG.SortExplorer));
		}

		/// <summary>
		/// Toggles AutoFilter on the selection. CanFilterRange tells the command which way to
		/// toggle.
		/// </summary>
		private void DataFilter_Click(object sender, EventArgs e)
		{
			Execute(new CellCommands.AutoFilterToggleCommand(this.ActiveValidator.RangeSelection, this.ActiveValidator.CanFilterRange));
		}

		/// <summary>
		/// Clear and Apply send the same command with false or true. Both items are enabled only
		/// when AlwaysFiltered is true.
		/// </summary>
		private void DataFilterClear_Click(object sender, EventArgs e)
		{
			Execute(new CellCommands.AutoFilterApplyCommand(this.ActiveValidator.RangeSelection, false));
		}

		private void DataFilterApply_Click(object sender, EventArgs e)
		{
			Execute(new CellCommands.AutoFilterApplyCommand(this.ActiveValidator.RangeSelection, true));
		}

		private void DataValidation_Click(object sender, EventArgs e)
		{
			ShowRangeExplorer("Validation", null, false, false);
		}

		private void DataGoalSeek_Click(object sender, EventArgs e)
		{
			ShowDialog(typeof(SG.GoalSeekDialog));
		}

		/// <summary>
		/// When exactly one of entire rows or entire columns is selected, the group command runs
		/// directly with isRow as its direction; for example, selecting rows 3:5 gives
		/// GroupCommand(range, true). When both or neither are true, the dialog asks the user.
		/// OutlineUngroup_Click follows the same rule.
		/// </summary>
		private void OutlineGroup_Click(object sender, EventArgs e)
		{
			bool isRow = this.ActiveValidator.IsEntireRowSelected;
			bool isCol = this.ActiveValidator.IsEntireColumnSelected;
			if(isRow == isCol)
				ShowDialog(typeof(SG.GroupDialog));
			else if(isRow || isCol)
				Execute(new CellCommands.GroupCommand(this.ActiveValidator.RangeSelection, isRow));
		}

		private void OutlineUngroup_Click(object sender, EventArgs e)
		{
			bool isRow = this.ActiveValidator.IsEntireRowSelected;
			bool isCol = this.ActiveValidator.IsEntireColumnSelected;
			if(isRow == isCol)
				ShowDialog(typeof(SG.UngroupDialog));
			else if(isRow || isCol)
				Execute(new CellCommands.UngroupCommand(this.ActiveValidator.RangeSelection, isRow));
		}

		private void OutlineShowDetail_Click(object sender, EventArgs e)
		{
		}

		private void OutlineHideDetail_Click(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Clears the outline from the selected range; Settings opens the Workbook Explorer on the
		/// worksheet's Outline object.
		/// </summary>
		private void OutlineClear_Click(object sender, EventArgs e)
		{
			Execute(new CellCommands.ClearOutlineCommand(this.ActiveValidator.RangeSelection));
		}

		private void OutlineSettings_Click(object sender, EventArgs e)
		{
			ShowWorkbookExplorer(this.ActiveValidator.ActiveWorksheet.Outline, null, false, false);
		}

		private void NewWindow_Click(object sender, EventArgs e)
		{
			NewWindow();
		}

		/// <summary>
		/// Standard MDI arrangements applied to all child windows of this form.
		/// </summary>
		private void Cascade_Click(object sender, EventArgs e)
		{
			LayoutMdi(MdiLayout.Cascade);
		}

		private void TileVertical_Click(object sender, EventArgs e)
		{
			LayoutMdi(MdiLayout.TileVertical);
		}

		private void TileHorizontal_Click(object sender, EventArgs e)
		{
			LayoutMdi(MdiLayout.TileHorizontal);
		}

		private void ArrangeIcons_Click(object sender, EventArgs e)
		{
			LayoutMdi(MdiLayout.ArrangeIcons);
		}

		/// <summary>
		/// IsRemoveSplit being true means the menu shows "&amp;Split", so a split is created at the
		/// selection's offset from the scroll position; for example, a selection at row 10, column
		/// 4 with ScrollRow 5 and ScrollColumn 2 gives SplitRows 5 and SplitColumns 2. Otherwise
		/// both counts are set to 0, which removes the split.
		/// </summary>
		private void Split_Click(object sender, EventArgs e)
		{
			GetLock();
			try
			{
				bool isSplit = this.ActiveValidator.IsRemoveSplit;
				bool activateBottomRight = false;
				IWorksheetWindowInfo windowInfo = this.ActiveValidator.ActiveWindowInfo;
				int rows, cols;
				if(isSplit)
				{
					bool on;
					bool oc;
					IRange range = ((global::IWorkbookWindow)ActiveWorkbookView).PanTracker.GetSelectionRange(out on, out oc);
					rows = range.Row - windowInfo.ScrollRow;
					cols = range.Column - windowInfo.ScrollColumn;
					activateBottomRight = !range.Equals(windowInfo.ActiveCell);
				}
				else
					rows = cols = 0;
				windowInfo.SplitRows = rows;
				windowInfo.SplitColumns = cols;

				// The last pane is activated when no split is being added or when the selection
				// range equals the active cell. The count check avoids indexing an empty pane
				// list.
				if(!activateBottomRight)
				{
					int count = windowInfo.Panes.Count;
					if(count > 0)
						windowInfo.Panes[count-1].Activate();
				}
			}
			finally
			{
				ReleaseLock();
			}
		}

		/// <summary>
		/// IsFreezePanes being true means the menu offers "&amp;Freeze Panes". With no split
		/// present, panes are frozen at the selection and scrolling goes back to that cell; for
		/// example, a selection at row 4, column 3 with neither flag set freezes at (4, 3) and sets
		/// ScrollRow 4 and ScrollColumn 3. Otherwise the FreezePanes property is set directly,
		/// which freezes at the existing split or unfreezes.
		/// </summary>
		private void FreezePanes_Click(object sender, EventArgs e)
		{
			GetLock();
			try
			{
				bool isFreezePanes = this.ActiveValidator.IsFreezePanes;
				IWorksheetWindowInfo windowInfo = this.ActiveValidator.ActiveWindowInfo;
				WorkbookWindow.IWorksheetWindowInfoInternal windowInfoInternal = (WorkbookWindow.IWorksheetWindowInfoInternal)windowInfo;
				if(isFreezePanes && this.ActiveValidator.IsRemoveSplit)
				{
					bool on;
					bool oc;
					IRange range = ((global::IWorkbookWindow)ActiveWorkbookView).PanTracker.GetSelectionRange(out on, out oc);
					int r = range.Row;
					int c = range.Column;
					// The out flags from GetSelectionRange zero one axis, so a split in a single
					// direction freezes only that direction.
					int row = oc ? 0 : r;
					int col = on ? 0 : c;
					int oldScrollRow = r;
					int oldScrollCol = c;
					windowInfoInternal.FreezePanes(row, col, true);
					windowInfo.ScrollRow = oldScrollRow;
					windowInfo.ScrollColumn = oldScrollCol;
				}
				else
					windowInfo.FreezePanes = isFreezePanes;
			}
			finally
			{
				ReleaseLock();
			}
		}

		private void HelpContents_Click(object sender, EventArgs e)
		{
		}

		private void HelpIndex_Click(object sender, EventArgs e)
		{
		}

		private void HelpSearch_Click(object sender, EventArgs e)
		{
		}

		private void HelpBuyNow_Click(object sender, EventArgs e)
		{
			// Shows the purchase dialog. The item is visible only in read-only mode; see
			// ValidateMenuCommands.
			Print.ShowBuyNowDialog();
		}

		private void HelpAbout_Click(object sender, EventArgs e)
		{
			ShowDialog(new SG.AboutDialog(ActiveWorkbookSet));
		}

		#endregion Menu Listeners

		#region Methods

		/// <summary>
		/// Every command from a menu or toolbar runs through the command manager, which keeps it on
		/// the undo stack. The bool result is ignored by every handler here.
		/// </summary>
		private bool Execute(SpreadsheetGear.Commands.Command command)
		{
			return CommandManager.Execute(command);
		}

		/// <summary>
		/// The Type overload lets the UI manager create and track the dialog and returns the
		/// instance. The Form overload shows a dialog built by the caller and returns its
		/// DialogResult.
		/// </summary>
		private IDialogManagerDialog ShowDialog(Type type)
		{
			return UIManager.ShowDialog(this, type);
		}

		private DialogResult ShowDialog(Form dlg)
		{
			return SpreadsheetGear.Windows.Forms.Util.ShowDialog(UIManager, this, dlg);
		}

		/// <summary>
		/// The `as` cast gives null if the UI manager returns a different form type. The explorer
		/// helpers pass a focus control name and expand/edit flags to the UI manager.
		/// </summary>
		private RangeExplorer ShowRangeExplorer(object obj, string focusControlName, bool expand, bool edit)
		{
			return UIManager.ShowRangeExplorer(this, obj, focusControlName, expand, edit) as RangeExplorer;
		}

		private ShapeExplorer ShowShapeExplorer(object obj, string focusControlName, bool expand, bool edit)
		{
			return UIManager.ShowShapeExplorer(this, obj, focusControlName, expand, edit) as ShapeExplorer;
		}

		private WorkbookExplorer ShowWorkbookExplorer(object obj, string focusControlName, bool expand, bool edit)
		{
			return UIManager.ShowWorkbookExplorer(this, obj, focusControlName, expand, edit) as WorkbookExplorer;
		}

		#endregion Methods

		#region Event Handlers

		#region Main Form

		/// <summary>
		/// Setting _formLoaded first lets ValidateWindows run SyncWindows, which creates a window
		/// for each workbook added during Init, such as the blank startup workbook. Window bounds
		/// are restored only after that.
		/// </summary>
		private void Form_Load(object sender, EventArgs e)
		{
			_formLoaded = true;
			GetLock();
			try
			{
				ValidateWindows();
			}
			finally
			{
				ReleaseLock();
			}
			menuStrip.AutoSize = false;
			LoadSettingsDesigner();
		}

		/// <summary>
		/// Setting _formShown enables the menu, toolbar and status bar updates. Queued files are
		/// opened only now, with the form visible, and saved modeless dialogs are reopened before
		/// the final validation pass.
		/// </summary>
		private void Form_Shown(object sender, EventArgs e)
		{
			_formShown = true;
			LoadFiles();
			Application.DoEvents();
			LoadSettingsDesignerForms();

			GetLock();
			try
			{
				ValidateWindows();
				ValidateToolbarCommands();
				ValidateUndo();
			}
			finally
			{
				ReleaseLock();
			}
		}

		private void Form_Closing(object sender, FormClosingEventArgs e)
		{
			// While the UI manager is already exiting, any further close request is cancelled.
			if(UIManager.IsExiting == true)
			{
				e.Cancel = true;
				return;
			}

			// The list of open modeless dialogs is stored before the workbooks are closed, so it
			// is kept even if the close is then cancelled.
			Settings.Default.WorkbookDesignerForms = SpreadsheetGear.Windows.Forms.Util.ArrayToStringCollection(DialogManager.GetModelessDialogs());
			// Only the application closes the workbooks on exit. A designer sharing someone else's
			// set leaves them open.
			if(UIManager.IsApplication)
			{
				GetLock();
				try
				{
					List<IWorkbook> workbooks = GetWorkbooks();
					for(int i=0; i<workbooks.Count; i++)
					{
						IWorkbook workbook = workbooks[i];
						// A modified workbook's window is brought forward before CloseWorkbook is
						// called for it. The first refusal cancels the form close and stops the
						// loop, and workbooks closed before it stay closed.
						if(workbook.IsModified)
						{
							IWorkbookWindow window = GetFirstWindow(workbook);
							window.Activate();
						}
						bool canClose = UIManager.CloseWorkbook(workbook);
						if(!canClose)
						{
							e.Cancel = true;
							break;
						}
					}
				}
				finally
				{
					ReleaseLock();
				}
			}
		}

		/// <summary>
		/// Unregisters from the UI manager, saves settings and releases printer resources held for
		/// this form.
		/// </summary>
		private void Form_Closed(object sender, FormClosedEventArgs e)
		{
			UIManager.Init(null);
			SaveSettings();
			SpreadsheetGear.Windows.Forms.Util.DisposePrinters(this);
		}

		/// <summary>
		/// Only the normal-state size and location are stored, so maximizing or minimizing does not
		/// overwrite the restore bounds. Size changes before _initializedComponent is set are
		/// ignored.
		/// </summary>
		private void Form_SizeChanged(object sender, EventArgs e)
		{
			if(WindowState == FormWindowState.Normal && _initializedComponent)
				Settings.Default.WorkbookDesignerSize = Size;
		}

		private void Form_LocationChanged(object sender, EventArgs e)
		{
			if(WindowState == FormWindowState.Normal)
				Settings.Default.WorkbookDesignerLocation = Location;
		}

		/// <summary>
		/// Tells the UI manager the active view may have changed; the MdiChildActivate handler
		/// below does the same.
		/// </summary>
		private void Form_Activated(object sender, EventArgs e)
		{
			// If there is no active window, activate the first 1
			if(ActiveMdiChild == null && MdiChildren.Length > 0)
				MdiChildren[0].Activate();
			UIManager.FireStateChanged(ActiveWorkbookView, false);
		}

		private void Form_MDIChildActivate(object sender, EventArgs e)
		{
			UIManager.FireStateChanged(ActiveWorkbookView, false);
		}

		#endregion Main Form

		#region MenuStrip

		/// <summary>
		/// _menuOpenedCount counts open top-level menus. A CommandRequest event rebuilds the menu
		/// items only while it is above zero.
		/// </summary>
		private void MainMenuItem_Closed(object sender, EventArgs e)
		{
			--_menuOpenedCount;
		}

		private void MainMenuItem_Opened(object sender, EventArgs e)
		{
			++_menuOpenedCount;
			// Lays out the items of the opened dropdown with a shared helper.
			SpreadsheetGear.Windows.Forms.Util.ResizeMenuItems(((ToolStripMenuItem)sender).DropDown.Items);
		}

		/// <summary>
		/// Menu state is rebuilt under the lock just before a top-level menu drops down. The
		/// recent-file entries are disabled while the UI manager is exiting.
		/// </summary>
		private void MainMenuItem_Opening(object sender, EventArgs e)
		{
			GetLock();
			try
			{
				ValidateMenuCommands();
			}
			finally
			{
				ReleaseLock();
			}
			RecentFileList.Enabled = !UIManager.IsExiting;
			// Renumbers the MDI window list entries in order: the first gets "&1 " plus its
			// caption, the second "&2 ", and so on. The checked entry takes the active child's
			// caption in its place, so its number follows its position in the list.
			if(sender == windowsMenu)
			{
				int i = 0;
				ToolStripItemCollection items = windowsMenu.DropDownItems;
				for(int j=0; j<items.Count; j++)
				{
					ToolStripItem item = items[j];
					ToolStripMenuItem menuItem = item as ToolStripMenuItem;
					if(menuItem != null && menuItem.IsMdiWindowListEntry && MdiChildren.Length > i)
					{
						Form child = MdiChildren[i++];
						if(menuItem.Checked)
							child = ActiveMdiChild;
						menuItem.Text = "&" + i + " " + child.Text;
					}
				}
			}
		}

		/// <summary>
		/// Ctrl shortcuts trigger a menu rebuild before base dispatch because a disabled menu item
		/// does not fire its shortcut, so the enabled flags must be current. The modifiers must be
		/// exactly Control: Ctrl+Shift+C does not trigger a rebuild. Delete triggers one with any
		/// modifiers, and keys not listed, such as Ctrl+W or F12, never do.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData) 
		{
			// checking commands for update only if needed
			// to improve handling of GUI events in general
			bool dirty = false;
			Keys key = keyData & Keys.KeyCode;
			switch(key)
			{
				case Keys.C:
				case Keys.D:
				case Keys.F:
				case Keys.G:
				case Keys.H:
				case Keys.K:
				case Keys.N:
				case Keys.O:
				case Keys.P:
				case Keys.R:
				case Keys.S:
				case Keys.V:
				case Keys.X:
				case Keys.Y:
				case Keys.Z:
				case Keys.D1:
					dirty = (keyData & Keys.Modifiers) == Keys.Control;
					break;
				case Keys.Delete:
					dirty = true;
					break;
			}//end switch
			if(dirty)
			{
				GetLock();
				try
				{
					ValidateMenuCommands();
				}
				finally
				{
					ReleaseLock();
				}
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		#endregion MenuStrip

		#endregion Event Handlers

		#region Load and Save Settings

		/// <summary>
		/// Needs _recentFileList and UIManager, so it runs only after Init has created them. The
		/// display toggles go through the properties above so the menu check marks follow.
		/// </summary>
		private void LoadSettings()
		{
			// These should be set regardless of whether or not this is an application
			_recentFileList.SetFilesAndMaxEntries(Settings.Default.RecentFileList, Settings.Default.RecentFileListMaxEntries);
			// The control type is stored as an int and cast back to WorkbookControlType.
			ControlType = (WorkbookControlType)Settings.Default.WorkbookDesignerControlType;
			DisplayFormulaBar = Settings.Default.DisplayFormulaStrip;
			DisplayStatusStrip = Settings.Default.DisplayStatusStrip;
			DisplayToolStripFormat = Settings.Default.DisplayToolStripFormat;
			DisplayToolStripStandard = Settings.Default.DisplayToolStripStandard;
			UndoLimit = Settings.Default.UndoLimit;

			// Only set WorkbookSet level settings if this is the application - This prevents WorkbookDesigner() from affecting other instances
			if(UIManager.IsApplication)
			{
				AltStartupPath = Settings.Default.AltStartupPath;
				// The font setters also write the value back to Settings, which is why
				// SaveSettings does not save them separately.
				DefaultFontName = Settings.Default.DefaultFontName;
				DefaultFontSize = Settings.Default.DefaultFontSize;
				SheetsInNewWorkbook = Settings.Default.SheetsInNewWorkbook;
			}
		}

		private void LoadSettingsDesigner()
		{
			// SetBoundsRestoreState receives the saved location, size and window state, plus a
			// fallback size of 720 by 540.
			SpreadsheetGear.Windows.Forms.Util.SetBoundsRestoreState(this, Settings.Default.WorkbookDesignerLocation, Settings.Default.WorkbookDesignerSize, new Size(720, 540), Settings.Default.WorkbookDesignerWindowState);
		}

		private void LoadSettingsDesignerForms()
		{
			// Reopens the modeless dialogs listed when the form last closed. If any were listed,
			// the designer is activated afterward so focus returns to it.
			StringCollection forms = Settings.Default.WorkbookDesignerForms;
			if(forms != null)
			{
				DialogManager.SetModelessDialogs(this, SpreadsheetGear.Windows.Forms.Util.StringCollectionToArray(forms));
				if(forms.Count > 0)
					Activate();
			}
		}

		/// <summary>
		/// Every exception from reading values or from Settings.Default.Save is swallowed, so a
		/// failed save never blocks closing the form.
		/// </summary>
		private void SaveSettings()
		{
			try
			{
				Settings.Default.WorkbookDesignerWindowState = WindowState;
				Settings.Default.WorkbookDesignerControlType = (int)ControlType;
				Settings.Default.RecentFileList = RecentFileList.Files;
				Settings.Default.RecentFileListMaxEntries = RecentFileListMaxEntries;
				Settings.Default.DisplayFormulaStrip = DisplayFormulaBar;
				Settings.Default.DisplayStatusStrip = DisplayStatusStrip;
				Settings.Default.DisplayToolStripFormat = DisplayToolStripFormat;
				Settings.Default.DisplayToolStripStandard = DisplayToolStripStandard;
				Settings.Default.UndoLimit = UndoLimit;
				// AltStartupPath and SheetsInNewWorkbook are read from the workbook set and saved
				// even when this form is not the application.
				Settings.Default.AltStartupPath = AltStartupPath;
				Settings.Default.SheetsInNewWorkbook = SheetsInNewWorkbook;
				Settings.Default.Save();
			}
			catch
			{
			}
		}

		#endregion Load and Save Settings

		#region Validate

		/// <summary>
		/// Marking state dirty costs nothing. The window list is rebuilt only when ValidateWindows
		/// runs after Form_Load.
		/// </summary>
		internal void InvalidateWindows()
		{
			_windowsInvalid = true;
		}

		/// <summary>
		/// Clears the flag before SyncWindows, so a repeated call does nothing until the next
		/// InvalidateWindows.
		/// </summary>
		internal void ValidateWindows()
		{
			if(_formLoaded && _windowsInvalid)
			{
				_windowsInvalid = false;
				SyncWindows();
			}
		}

		/// <summary>
		/// Runs two passes. The first closes windows whose workbook is null or no longer in the
		/// set, activating the form first. The second gives every workbook at least one window and
		/// titles it: one window takes the full name, and three windows on Book1 become "Book1:1",
		/// "Book1:2" and "Book1:3".
		/// </summary>
		private void SyncWindows()
		{
			List<IWorkbookWindow> windows = GetWindows();
			for(int i=0; i<windows.Count; i++)
			{
				IWorkbookWindow window = windows[i];
				IWorkbook workbook = window.ActiveWorkbook;
				if(workbook == null || !Workbooks.Contains(workbook))
				{
					Activate();
					// Clean up
					window.Close();
				}
			}
			for(int i=0; i<Workbooks.Count; i++)
			{
				IWorkbook workbook = Workbooks[i];
				windows = GetWindows(workbook);
				// A workbook with no window, such as one just opened, gets one through NewWindow.
				if(windows.Count == 0)
					NewWindow(workbook);
				else if(windows.Count == 1)
					windows[0].Text = workbook.FullName;
				else
				{
					int j = 1;
					for(int w=0; w<windows.Count; w++)
						windows[w].Text = workbook.FullName + ":" + j++;
				}
			}
		}

		/// <summary>
		/// The Conditional attribute drops calls in non-DEBUG builds. The second loop asserts once
		/// per window for any workbook with two or more windows, and a workbook with no window
		/// asserts nothing because the inner loop is empty.
		/// </summary>
		[System.Diagnostics.Conditional("DEBUG")]
		private void AssertValid()
		{
			List<IWorkbookWindow> windows = GetWindows();
			foreach(IWorkbookWindow window in windows)
				if(window.ActiveWorkbook == null)
					System.Diagnostics.Debug.Assert(window.ActiveWorkbook != null);
			foreach(IWorkbook workbook in Workbooks)
			{
				windows = GetWindows(workbook);
				if(windows.Count != 1)
					foreach(IWorkbookWindow window in windows)
						System.Diagnostics.Debug.Assert(false);
			}
		}

		[System.Diagnostics.Conditional("DEBUG")]
		private void AssertValidCommand(object sender)
		{
			if(sender is ToolStripMenuItem)
				return;
		}

		/// <summary>
		/// Marks both the menus and the toolbar dirty. Each is rebuilt separately when its Validate
		/// method runs.
		/// </summary>
		private void InvalidateCommands()
		{
			_menuCommandsInvalid = true;
			_toolbarCommandsInvalid = true;
		}

		/// <summary>
		/// Updates before Form_Shown are dropped, so the status label keeps its "Ready" text until
		/// then.
		/// </summary>
		private void StatusInfoChange(string status)
		{
			if(_formShown)
				toolStripStatusLabel.Text = status;
		}

		/// <summary>
		/// Does nothing until the form is shown, and clears the flag first so each batch of changes
		/// is rebuilt once. Active objects and shared flags are captured up front and used across
		/// all menus.
		/// </summary>
		private void ValidateMenuCommands()
		{
			if(_formShown && _menuCommandsInvalid)
			{
				_menuCommandsInvalid = false;
				PanelContext uiManager = UIManager;
				Validator activeValidator = this.ActiveValidator;
				ContextMenuItems selectionManager = SelectionManager;
				IWorkbookView activeView = uiManager.ActiveWorkbookView;
				IWorkbook activeWorkbook = activeValidator.ActiveWorkbook;
				ISheet activeSheet = activeValidator.ActiveSheet;
				bool hasWindow = activeView != null;
				bool hasWorkbook = activeWorkbook != null;
				bool hasSheet = activeSheet != null;
				bool notExiting = !uiManager.IsExiting;
				// hasWorkbookOpen and hasSheetOpen require that the UI manager is not exiting, so
				// the file and tool items turn off during shutdown.
				bool hasWorkbookOpen = hasWorkbook && notExiting;
				bool hasSheetOpen = hasSheet && notExiting;
				bool canPreviewPrint = hasWindow && activeView.CanPrintSheet;
				// File Menu
				fileNewMenuItem.Enabled = notExiting;
				fileOpenMenuItem.Enabled = notExiting;
				fileCloseMenuItem.Enabled = hasWorkbookOpen;
				fileSaveMenuItem.Enabled = hasWorkbookOpen;
				fileSaveAsMenuItem.Enabled = hasWorkbookOpen;
				fileSavePasswordMenuItem.Enabled = hasWorkbookOpen;
				// Save with Password, the Format toolbar item, Show and Hide Detail, Reset
				// Settings and the three help lookup items are hidden on every pass, whatever
				// their enabled flag.
				fileSavePasswordMenuItem.Visible = false;
				filePageSetupMenuItem.Enabled = selectionManager.CanEditRange;
				fileSetPrintAreaMenuItem.Enabled = activeValidator.CanAssignPrintArea;
				fileClearPrintAreaMenuItem.Enabled = activeValidator.IsPrintAreaAssigned;
				fileSetPrintTitleRowsMenuItem.Enabled = activeValidator.CanAssignPrintTitleRows;
				fileClearPrintTitleRowsMenuItem.Enabled = activeValidator.IsPrintAreaAssigned;
				fileSetPrintTitleColumnsMenuItem.Enabled = activeValidator.CanAssignPrintTitleColumns;
				fileClearPrintTitleColumnsMenuItem.Enabled = activeValidator.IsPrintAreaAssigned;
				filePrintPreviewSelectionMenuItem.Enabled = activeValidator.CanPrint(PrintWhat.Selection);
				filePrintPreviewSheetMenuItem.Enabled = activeValidator.CanPrint(PrintWhat.Sheet);
				filePrintPreviewWorkbookMenuItem.Enabled = activeValidator.CanPrint(PrintWhat.Workbook);
				filePrintPreviewMenu.Visible = canPreviewPrint;
				filePrintSelectionMenuItem.Enabled = activeValidator.CanPrint(PrintWhat.Selection);
				filePrintSheetMenuItem.Enabled = activeValidator.CanPrint(PrintWhat.Sheet);
				filePrintWorkbookMenuItem.Enabled = activeValidator.CanPrint(PrintWhat.Workbook);
				fileExitMenuItem.Enabled = notExiting;
				// Edit Menu
				editCutMenuItem.Enabled = activeValidator.CanCut;
				editCopyMenuItem.Enabled = activeValidator.CanCopy;
				editPasteMenuItem.Enabled = activeValidator.CanPaste;
				editPasteSpecialMenuItem.Enabled = activeValidator.CanPasteSpecial;
				editClearAllMenuItem.Enabled = selectionManager.CanDeleteSheetContent;
				editClearContentsMenuItem.Enabled = activeValidator.CanClearRange;
				editClearFormatsMenuItem.Enabled = activeValidator.CanClearRange;
				editClearCommentsMenuItem.Enabled = selectionManager.CanAddRows;
				editFillDownMenuItem.Enabled = activeValidator.CanClearRange;
				editFillRightMenuItem.Enabled = activeValidator.CanClearRange;
				editFillUpMenuItem.Enabled = activeValidator.CanClearRange;
				editFillLeftMenuItem.Enabled = activeValidator.CanClearRange;
				editFillDataSeriesMenuItem.Enabled = activeValidator.CanClearRange;
				editCopySheetMenuItem.Enabled = activeValidator.CanCopySheet;
				editDeleteMenuItem.Enabled = selectionManager.CanDeleteCurrent;
				editDeleteMenuItem.Text = selectionManager.DeleteMenuText;
				editDeleteSheetMenuItem.Enabled = activeValidator.CanDeleteSheet;
				editFindMenuItem.Enabled = activeValidator.CanClearRange;
				editReplaceMenuItem.Enabled = activeValidator.CanClearRange;
				editGoToMenuItem.Enabled = activeValidator.CanGoTo;
				// View Menu
				viewWorkbookExplorerMenuItem.Enabled = notExiting;
				// The explorer items stay enabled while a cell or shape selection exists, even
				// during exit.
				viewRangeExplorerMenuItem.Enabled = notExiting || activeValidator.HasCellSelection;
				viewChartExplorerMenuItem.Enabled = notExiting;
				viewShapeExplorerMenuItem.Enabled = notExiting || activeValidator.HasShapeSelection;
				viewToolbarStandardMenuItem.Enabled = true;
				viewToolbarFormatMenuItem.Visible = false;
				viewToolbarFormatMenuItem.Enabled = true;
				viewFormulaBarMenuItem.Enabled = true;
				viewStatusBarMenuItem.Enabled = true;
				viewZoomMenuItem.Enabled = activeValidator.CanZoomSelection;
				// Insert Menu
				insertCellsMenuItem.Enabled = activeValidator.CanInsertCells;
				insertRowsMenuItem.Enabled = activeValidator.CanInsertRows;
				insertColumnsMenuItem.Enabled = activeValidator.CanInsertColumns;
				insertWorksheetMenuItem.Enabled = activeValidator.CanInsertSheet;
				insertChartMenuItem.Enabled = selectionManager.CanModifySheet;
				// IsInsert picks the label and the check: "Page &Break" uses CanInsertPageBreak
				// and "Remove Page &Break" uses CanDeletePageBreak.
				if(activeValidator.IsInsert)
				{
					pageBreakMenuItem.Text = "Page &Break";
					pageBreakMenuItem.Enabled = activeValidator.CanInsertPageBreak;
				}
				else
				{
					pageBreakMenuItem.Text = "Remove Page &Break";
					pageBreakMenuItem.Enabled = activeValidator.CanDeletePageBreak;
				}
				insertDefinedNameSheetMenuItem.Enabled = activeValidator.CanAddDefinedName;
				insertDefinedNameWorkbookMenuItem.Enabled = activeValidator.CanAddDefinedName;
				insertCommentMenuItem.Enabled = selectionManager.CanAddRows;
				insertPictureMenuItem.Enabled = selectionManager.CanModifySheet;
				insertTextBoxMenuItem.Enabled = selectionManager.CanModifySheet;
				insertFormControlButtonMenuItem.Enabled = selectionManager.CanModifySheet;
				insertFormControlCheckBoxMenuItem.Enabled = selectionManager.CanModifySheet;
				insertFormControlComboBoxMenuItem.Enabled = selectionManager.CanModifySheet;
				insertFormControlLabelMenuItem.Enabled = selectionManager.CanModifySheet;
				insertFormControlListBoxMenuItem.Enabled = selectionManager.CanModifySheet;
				insertFormControlScrollBarMenuItem.Enabled = selectionManager.CanModifySheet;
				insertFormControlSpinnerMenuItem.Enabled = selectionManager.CanModifySheet;
				insertLineMenuItem.Enabled = selectionManager.CanModifySheet;
				insertAutoShapeMenuItem.Enabled = selectionManager.CanModifySheet;
				insertHyperlinkMenuItem.Enabled = selectionManager.CanModifySheet;
				// Format Menu
				formatSelectionMenuItem.Enabled = selectionManager.CanFormat;
				formatSelectionMenuItem.Text = selectionManager.FontMenuText;
				formatRowHeightMenuItem.Enabled = activeValidator.CanFormatRowCol;
				formatRowAutoFitMenuItem.Enabled = activeValidator.CanFormatRowCol;
				formatRowHideMenuItem.Enabled = activeValidator.CanFormatRowCol;
				formatRowUnhideMenuItem.Enabled = activeValidator.CanFormatRowCol;
				formatColumnWidthMenuItem.Enabled = activeValidator.CanFormatRowCol;
				formatColumnAutoFitMenuItem.Enabled = activeValidator.CanFormatRowCol;
				formatColumnHideMenuItem.Enabled = activeValidator.CanFormatRowCol;
				formatColumnUnhideMenuItem.Enabled = activeValidator.CanFormatRowCol;
				formatColumnStandardWidthMenuItem.Enabled = activeValidator.CanFormatRowCol;
				formatSheetRenameMenuItem.Enabled = activeValidator.CanRenameSheet;
				formatSheetHideMenuItem.Enabled = activeValidator.CanHideSheet;
				formatSheetUnhideMenuItem.Enabled = activeValidator.CanUnhideSheet;
				formatConditionalMenuItem.Enabled = activeValidator.CanPrintAreaSelect;

				// Tools Menu
				toolsProtectSheetMenuItem.Enabled = activeValidator.CanProtectSheet;
				toolsProtectWorkbookMenuItem.Enabled = activeValidator.CanProtectWorkbook;
				toolsCalcOptionsMenuItem.Enabled = notExiting;
				toolsWorkbookOptionsMenuItem.Enabled = hasWorkbookOpen;
				toolsSheetOptionsMenuItem.Enabled = hasSheetOpen;
				toolsOptionsMenuItem.Enabled = notExiting;
				toolsResetSettingsMenuItem.Visible = false;
				// Data Menu
				dataSortMenuItem.Enabled = activeValidator.CanSortRange;
				// The filter item is enabled when filtering can be added or cleared, and its check
				// mark shows whether an AutoFilter exists.
				dataFilterMenuItem.Enabled = activeValidator.CanFilterRange || activeValidator.CanFilterClearRange;
				dataFilterMenuItem.Checked = activeValidator.HasAutoFilter;
				dataFilterClearMenuItem.Enabled = activeValidator.AlwaysFiltered;
				dataFilterApplyMenuItem.Enabled = activeValidator.AlwaysFiltered;
				dataValidationMenuItem.Enabled = activeValidator.CanFormatCells;
				dataGoalSeekMenuItem.Enabled = activeValidator.CanGoalSeek;
				dataOutlineGroupMenuItem.Enabled = activeValidator.CanSetOutlineGroupVisible;
				// The group and ungroup captions come from the validator, so the labels follow the
				// current selection.
				dataOutlineGroupMenuItem.Text = activeValidator.GetGroupCaption();
				dataOutlineUngroupMenuItem.Enabled = activeValidator.CanSetOutlineGroupVisible;
				dataOutlineUngroupMenuItem.Text = activeValidator.GetUngroupCaption();
				dataOutlineShowDetailMenuItem.Enabled = activeValidator.CanSetOutlineGroupVisible;
				dataOutlineShowDetailMenuItem.Visible = false;
				dataOutlineHideDetailMenuItem.Enabled = activeValidator.CanSetOutlineGroupVisible;
				dataOutlineHideDetailMenuItem.Visible = false;
				dataOutlineClearMenuItem.Enabled = activeValidator.CanSetOutlineGroupVisible;
				dataOutlineSettingsMenuItem.Enabled = activeValidator.CanSetOutlineGroupVisible;
				// Windows Menu
				windowsNewWindowMenuItem.Enabled = hasWorkbookOpen;
				windowsCascadeMenuItem.Enabled = hasWindow;
				windowsTileHorzMenuItem.Enabled = hasWindow;
				windowsTileVertMenuItem.Enabled = hasWindow;
				windowsArrangeIconsMenuItem.Enabled = hasWindow;
				// IsRemoveSplit and IsFreezePanes being true mean no split or freeze exists yet,
				// so the items offer "&Split" and "&Freeze Panes". When false they show the Remove
				// and Unfreeze forms, each with its own Can... check.
				if(activeValidator.IsRemoveSplit)
				{
					windowsSplitMenuItem.Text = "&Split";
					windowsSplitMenuItem.Enabled = activeValidator.CanWindowSplit;
				}
				else
				{
					windowsSplitMenuItem.Text = "Remove &Split";
					windowsSplitMenuItem.Enabled = activeValidator.CanWindowRemoveSplit;
				}
				if(activeValidator.IsFreezePanes)
				{
					windowsFreezePanesMenuItem.Text = "&Freeze Panes";
					windowsFreezePanesMenuItem.Enabled = activeValidator.CanWindowFreezePanes;
				}
				else
				{
					windowsFreezePanesMenuItem.Text = "Un&freeze Panes";
					windowsFreezePanesMenuItem.Enabled = activeValidator.CanWindowUnfreezePanes;
				}
				// Help Menu
				helpContentsMenuItem.Visible = false;
				helpIndexMenuItem.Visible = false;
				helpSearchMenuItem.Visible = false;
				// The Buy Now item is visible only when the UI manager reports read-only mode.
				helpBuyNowMenuItem.Visible = UIManager.IsReadOnly();
				helpAboutMenuItem.Enabled = true;
			}
		}

		/// <summary>
		/// Rebuilds only the standard toolbar and the formula bar, which is disabled when no
		/// workbook is active. The Help button is always disabled.
		/// </summary>
		private void ValidateToolbarCommands()
		{
			if(_formShown && _toolbarCommandsInvalid)
			{
				_toolbarCommandsInvalid = false;
				PanelContext uiManager = UIManager;
				Validator activeValidator = this.ActiveValidator;
				IWorkbookView activeView = uiManager.ActiveWorkbookView;
				IWorkbook activeWorkbook = activeValidator.ActiveWorkbook;
				bool hasWindow = activeView != null;
				bool hasWorkbook = activeWorkbook != null;
				bool notExiting = !uiManager.IsExiting;
				bool hasWorkbookOpen = hasWorkbook && notExiting;
				bool canPreviewPrint = hasWindow && activeView.CanPrintSheet;
				formulaBar.Enabled = hasWorkbook;
				newToolStripButton.Enabled = notExiting;
				openToolStripButton.Enabled = notExiting;
				saveToolStripButton.Enabled = hasWorkbookOpen;
				printToolStripButton.Enabled = activeValidator.CanPrint(PrintWhat.Sheet);
				// The preview button is hidden when the active view cannot print sheets, matching
				// the File menu preview submenu.
				printPreviewToolStripButton.Visible = canPreviewPrint;
				printPreviewToolStripButton.Enabled = activeValidator.CanPrint(PrintWhat.Sheet);
				cutToolStripButton.Enabled = activeValidator.CanCut;
				copyToolStripButton.Enabled = activeValidator.CanCopy;
				pasteToolStripButton.Enabled = activeValidator.CanPaste;
				helpToolStripButton.Enabled = false;
			}
		}

		internal void InvalidateUndo()
		{
			_undoCommandInvalid = true;
		}

		/// <summary>
		/// Unlike the menu and toolbar validators, this does not wait for _formShown. Item texts
		/// come from the command manager's display text, so they name the command that would be
		/// undone or redone.
		/// </summary>
		internal void ValidateUndo()
		{
			if(_undoCommandInvalid)
			{
				_undoCommandInvalid = false;
				CommandManager manager = CommandManager;
				editRedoMenuItem.Enabled = manager.RedoEnabled;
				editRedoMenuItem.Text = manager.RedoDisplayText;
				editUndoMenuItem.Enabled = manager.UndoEnabled;
				editUndoMenuItem.Text = manager.UndoDisplayText;
				redoToolStripButton.Enabled = manager.RedoEnabled;
				undoToolStripButton.Enabled = manager.UndoEnabled;
			}
		}

		#endregion Validate

		#endregion Private Methods

		#region ISpreadsheetHost Members

		/// <summary>
		/// Focused reports ContainsFocus, which is true when any child control has focus, while
		/// IsFocused reports focus on the form itself.
		/// </summary>
		bool IWS.Focused{get{return this.ContainsFocus;}}
		bool ISpreadsheetHost.IsFocused{get{return this.Focused;}}
		bool ISpreadsheetHost.InvokeRequired {get {return this.InvokeRequired;}}
		/// <summary>
		/// This property maps to the form's size: the getter returns width and height, and the
		/// setter truncates X and Y to int; for example, X = 640.7 sets width 640.
		/// </summary>
		Location IWS.Location{get{return new Location(this.Width, this.Height);}set{this.Size = new Size((int)value.X, (int)value.Y);}}
		/// <summary>
		/// BeginInvoke posts the call to this form's UI thread; InvokeRequired tells callers when
		/// that is needed.
		/// </summary>
		void ISpreadsheetHost.BeginInvoke(Delegate method, params object[] args) { this.BeginInvoke(method, args); }
		void IWS.Focus(){Focus();}

		#endregion ISpreadsheetHost Members

		#region IWorkbookDesigner Members

		Validator IIWB.ActiveValidator{get{return ActiveValidator;}}
		IWorkbookWindow IIWB.ActiveWorkbookWindow{get{return ActiveWindow;}}
		IWorkbookView IIWB.ActiveWorkbookView{get{return ActiveWorkbookView;}}
		WorkbookControlType IIWB.ControlType{get{return ControlType;}set{ControlType = value;}}
		WorkbookAdapter IIWB.DialogManagerDelegate{get{return DialogManagerDelegate;}}
		PanelContext IIWB.UIManager{get{return this.UIManager;}}
		FormWindowState IIWB.WindowState{get{return this.WindowState;}set{this.WindowState = value;}}
		void IIWB.Activate(IWorkbookView workbookView) {Activate(workbookView);}
		void IIWB.Close() {this.Close();}
		void IIWB.SetBounds(int x, int y, int width, int height) {this.SetBounds(x, y, width, height);}
		void IIWB.Show() {this.Show();}
		/// <summary>
		/// Selects every menu item and opens every submenu depth-first, calling DoEvents after each
		/// step so the Opening, Opened and Closed handlers run for every menu.
		/// </summary>
		void IIWB.CheckMenuItems()
		{
			CheckMenuItems(MainMenuStrip.Items);
		}

		private void CheckMenuItems(ToolStripItemCollection items)
		{
			for(int i=0; i<items.Count; i++)
			{
				ToolStripItem item = items[i];
				item.Select();
				Application.DoEvents();
				ToolStripMenuItem menuItem = item as ToolStripMenuItem;
				if(menuItem != null && menuItem.DropDownItems.Count > 0)
				{
					menuItem.ShowDropDown();
					Application.DoEvents();
					CheckMenuItems(menuItem.DropDownItems);
					menuItem.HideDropDown();
					Application.DoEvents();
				}
			}
		}

		/// <summary>
		/// Closes the blank startup workbook only if it is still in the set and unmodified. The
		/// field is cleared either way, so later calls do nothing.
		/// </summary>
		void IIWB.RemoveStartupWorkbook()
		{
			if(_startUpWorkbook != null)
			{
				GetLock();
				try
				{
					if(Workbooks.Contains(_startUpWorkbook) && _startUpWorkbook.IsModified == false)
						UIManager.CloseWorkbook(_startUpWorkbook);
					_startUpWorkbook = null;
				}
				finally
				{
					ReleaseLock();
				}
			}
		}
		/// <summary>
		/// The remaining interface members forward straight to the matching private members of this
		/// form.
		/// </summary>
		List<IWorkbookWindow> IIWB.GetWindows(){return GetWindows();}
		void IIWB.InvalidateUndo(){InvalidateUndo();}
		void IIWB.ValidateUndo(){ValidateUndo();}
		void IIWB.LayoutMdi(MdiLayout state){LayoutMdi(state);}
		void IIWB.NewWorkbook(string filename){NewWorkbook(filename);}
		void IIWB.RecentFileListAdd(string filename){RecentFileList.Add(filename);}
		void IIWB.StatusInfoChange(string status){StatusInfoChange(status);}
		#endregion IWorkbookDesigner Members
		#region IUIEventListener Members

		/// <summary>
		/// Events sent from UIManager used to Validate or Invalidate GUI elements
		/// </summary>
		void IIWB.EventFired(object sender, EventInfo e)
		{
			// State-change events only mark things dirty. CommandRequest does the real work: it
			// rebuilds the windows, the toolbar, undo and, while a menu is open, the menu items,
			// and it updates the status text.
			switch(e.EventType)
			{
				case EventInfo.Type.WorkbookSetClose:
					InvalidateCommands();
					InvalidateWindows();
					break;
				case EventInfo.Type.CalculationComplete:
				case EventInfo.Type.CommandComplete:
				case EventInfo.Type.CommandUndone:
				case EventInfo.Type.PropertyChanged:
				case EventInfo.Type.SelectionChanged:
				case EventInfo.Type.WindowActivate:
				case EventInfo.Type.WindowDeactivate:
				case EventInfo.Type.SheetActivate:
				case EventInfo.Type.SheetDeactivate:
				case EventInfo.Type.ShapeSelectionChanged:
				case EventInfo.Type.ZoomChanged:
				case EventInfo.Type.EditBegin:
				case EventInfo.Type.EditEnd:
					InvalidateCommands();
					break;
				case EventInfo.Type.CommandRequest:
					ValidateWindows();
					ValidateToolbarCommands();
					ValidateUndo();
					if(_menuOpenedCount > 0)
						ValidateMenuCommands();
					// The active workbook set is cast to CalcEngine to read its status text, so
					// the set must be that concrete type.
					StatusInfoChange(((CalcEngine)ActiveWorkbookSet).StatusInfo);
					break;
				case EventInfo.Type.WorkbookLoaded:
					// Only a valid loaded workbook is added to the recent list. A saved workbook
					// is always added under its full name, since a save may have changed that
					// name.
					if(WorkbookUtil.IsValid(e.Workbook))
						RecentFileList.Add(e.Workbook.FullName);
					InvalidateWindows();
					break;
				case EventInfo.Type.WorkbookSetClosing:
					InvalidateWindows();
					break;
				case EventInfo.Type.WorkbookSaved:
					RecentFileList.Add(e.Workbook.FullName);
					InvalidateWindows();
					InvalidateCommands();
					break;
			}
		}

		#endregion IUIEventListener Members

		#region Designer

		/// <summary>
		/// Disposes the container that owns the ToolTip before the base form disposal.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the menu strip, both toolbars, the status strip and the formula bar, and connects
		/// their handlers. Each top-level menu wires the same Opening, Opened and Closed handlers,
		/// and the Windows menu serves as the MDI window list. The Ctrl shortcut letters set here
		/// must stay in line with the keys ProcessCmdKey watches, or those shortcuts can fire while
		/// their items are still marked disabled.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.menuStrip = new System.Windows.Forms.MenuStrip();
			this.fileMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.fileNewMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.fileOpenMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.fileCloseMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.fileSaveMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.fileSaveAsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
			this.filePageSetupMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.filePrintAreaMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.fileSetPrintAreaMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.fileClearPrintAreaMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
			this.fileSetPrintTitleRowsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.fileClearPrintTitleRowsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator16 = new System.Windows.Forms.ToolStripSeparator();
			this.fileSetPrintTitleColumnsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.fileClearPrintTitleColumnsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.filePrintPreviewMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.filePrintPreviewSheetMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.filePrintPreviewWorkbookMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.filePrintPreviewSelectionMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.filePrintMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.filePrintSheetMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.filePrintWorkbookMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.filePrintSelectionMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
			this.fileExitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.editMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.editUndoMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.editRedoMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
			this.editCutMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.editCopyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.editPasteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.editPasteSpecialMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
			this.editFillMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.editFillDownMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.editFillRightMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.editFillUpMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.editFillLeftMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator24 = new System.Windows.Forms.ToolStripSeparator();
			this.editFillDataSeriesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.editClearMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.editClearAllMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.editClearContentsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.editClearFormatsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.editClearCommentsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.editCopySheetMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.editDeleteSheetMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.editDeleteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
			this.editFindMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.editReplaceMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.editGoToMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.viewMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.viewWorkbookExplorerMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.viewRangeExplorerMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.viewChartExplorerMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.viewShapeExplorerMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
			this.viewToolbarsMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.viewToolbarStandardMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.viewToolbarFormatMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.viewFormulaBarMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.viewStatusBarMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.viewZoomMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.insertMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.insertCellsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.insertRowsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.insertColumnsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.insertWorksheetMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.insertChartMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator17 = new System.Windows.Forms.ToolStripSeparator();
			this.pageBreakMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.insertDefinedNameMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.insertDefinedNameSheetMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.insertDefinedNameWorkbookMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.insertCommentMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator19 = new System.Windows.Forms.ToolStripSeparator();
			this.insertPictureMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.insertTextBoxMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.insertFormControlMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.insertFormControlButtonMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.insertFormControlCheckBoxMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.insertFormControlComboBoxMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.insertFormControlLabelMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.insertFormControlListBoxMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.insertFormControlScrollBarMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.insertFormControlSpinnerMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.insertShapeMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.insertLineMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.insertAutoShapeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator20 = new System.Windows.Forms.ToolStripSeparator();
			this.insertHyperlinkMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.formatMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.formatSelectionMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.formatRowMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.formatRowHeightMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.formatRowAutoFitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.formatRowHideMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.formatRowUnhideMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.formatColumnMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.formatColumnWidthMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.formatColumnAutoFitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.formatColumnHideMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.formatColumnUnhideMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.formatColumnStandardWidthMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.formatSheetMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.formatSheetRenameMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.formatSheetHideMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.formatSheetUnhideMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator23 = new System.Windows.Forms.ToolStripSeparator();
			this.formatConditionalMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolsMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.toolsProtectionMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.toolsProtectSheetMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolsProtectWorkbookMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator15 = new System.Windows.Forms.ToolStripSeparator();
			this.toolsCalcOptionsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolsWorkbookOptionsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolsSheetOptionsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator18 = new System.Windows.Forms.ToolStripSeparator();
			this.toolsOptionsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolsResetSettingsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.dataMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.dataSortMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.dataFilterMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.dataFilterMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.dataFilterClearMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.dataFilterApplyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator25 = new System.Windows.Forms.ToolStripSeparator();
			this.dataValidationMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.dataGoalSeekMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator21 = new System.Windows.Forms.ToolStripSeparator();
			this.dataOutlineMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.dataOutlineGroupMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.dataOutlineUngroupMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.dataOutlineShowDetailMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.dataOutlineHideDetailMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator22 = new System.Windows.Forms.ToolStripSeparator();
			this.dataOutlineClearMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.dataOutlineSettingsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.windowsMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.windowsNewWindowMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this.windowsCascadeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.windowsTileVertMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.windowsTileHorzMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.windowsArrangeIconsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
			this.windowsSplitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.windowsFreezePanesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.helpMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.helpContentsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.helpIndexMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.helpSearchMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.helpBuyNowMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.helpAboutMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripStandard = new System.Windows.Forms.ToolStrip();
			this.newToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.openToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.saveToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparatorPrint = new System.Windows.Forms.ToolStripSeparator();
			this.printToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.printPreviewToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator13 = new System.Windows.Forms.ToolStripSeparator();
			this.cutToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.copyToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.pasteToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.undoToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.redoToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator14 = new System.Windows.Forms.ToolStripSeparator();
			this.helpToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.statusStrip = new System.Windows.Forms.StatusStrip();
			this.toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
			this.ToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.toolStripFormat = new System.Windows.Forms.ToolStrip();
			this.boldToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.italicToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.formulaBar = new FormulaBar();
			this.fileSavePasswordMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.menuStrip.SuspendLayout();
			this.toolStripStandard.SuspendLayout();
			this.statusStrip.SuspendLayout();
			this.toolStripFormat.SuspendLayout();
			this.SuspendLayout();
			// 
			// menuStrip
			// 
			this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.fileMenu,
				this.editMenu,
				this.viewMenu,
				this.insertMenu,
				this.formatMenu,
				this.toolsMenu,
				this.dataMenu,
				this.windowsMenu,
				this.helpMenu});
			this.menuStrip.Location = new System.Drawing.Point(0, 0);
			this.menuStrip.MdiWindowListItem = this.windowsMenu;
			this.menuStrip.Name = "menuStrip";
			this.menuStrip.Size = new System.Drawing.Size(632, 24);
			this.menuStrip.TabIndex = 0;
			this.menuStrip.Text = "MenuStrip";
			// 
			// fileMenu
			// 
			this.fileMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.fileNewMenuItem,
				this.fileOpenMenuItem,
				this.fileCloseMenuItem,
				this.toolStripSeparator3,
				this.fileSaveMenuItem,
				this.fileSaveAsMenuItem,
				this.fileSavePasswordMenuItem,
				this.toolStripSeparator8,
				this.filePageSetupMenuItem,
				this.filePrintAreaMenu,
				this.filePrintPreviewMenu,
				this.filePrintMenu,
				this.toolStripSeparator5,
				this.fileExitMenuItem});
			this.fileMenu.ImageTransparentColor = System.Drawing.SystemColors.ActiveBorder;
			this.fileMenu.Name = "fileMenu";
			this.fileMenu.Size = new System.Drawing.Size(35, 20);
			this.fileMenu.Text = "&File";
			this.fileMenu.DropDownOpening += new System.EventHandler(this.MainMenuItem_Opening);
			this.fileMenu.DropDownOpened += new System.EventHandler(this.MainMenuItem_Opened);
			this.fileMenu.DropDownClosed += new System.EventHandler(this.MainMenuItem_Closed);
			// 
			// fileNewMenuItem
			// 
			this.fileNewMenuItem.Image = Resources.fileNew_Image;
			this.fileNewMenuItem.ImageTransparentColor = System.Drawing.Color.Black;
			this.fileNewMenuItem.Name = "fileNewMenuItem";
			this.fileNewMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N;
			this.fileNewMenuItem.Size = new System.Drawing.Size(179, 22);
			this.fileNewMenuItem.Text = "&New";
			this.fileNewMenuItem.Click += new System.EventHandler(this.New_Click);
			// 
			// fileOpenMenuItem
			// 
			this.fileOpenMenuItem.Image = Resources.fileOpen_Image;
			this.fileOpenMenuItem.ImageTransparentColor = System.Drawing.Color.Black;
			this.fileOpenMenuItem.Name = "fileOpenMenuItem";
			this.fileOpenMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O;
			this.fileOpenMenuItem.Size = new System.Drawing.Size(179, 22);
			this.fileOpenMenuItem.Text = "&Open...";
			this.fileOpenMenuItem.Click += new System.EventHandler(this.Open_Click);
			// 
			// fileCloseMenuItem
			// 
			this.fileCloseMenuItem.Name = "fileCloseMenuItem";
			this.fileCloseMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.W;
			this.fileCloseMenuItem.ShowShortcutKeys = false;
			this.fileCloseMenuItem.Size = new System.Drawing.Size(179, 22);
			this.fileCloseMenuItem.Text = "&Close";
			this.fileCloseMenuItem.Click += new System.EventHandler(this.Close_Click);
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			this.toolStripSeparator3.Size = new System.Drawing.Size(176, 6);
			// 
			// fileSaveMenuItem
			// 
			this.fileSaveMenuItem.Image = Resources.fileSave_Image;
			this.fileSaveMenuItem.ImageTransparentColor = System.Drawing.Color.Black;
			this.fileSaveMenuItem.Name = "fileSaveMenuItem";
			this.fileSaveMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S;
			this.fileSaveMenuItem.Size = new System.Drawing.Size(179, 22);
			this.fileSaveMenuItem.Text = "&Save";
			this.fileSaveMenuItem.Click += new System.EventHandler(this.Save_Click);
			// 
			// fileSaveAsMenuItem
			// 
			this.fileSaveAsMenuItem.Name = "fileSaveAsMenuItem";
			this.fileSaveAsMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F12;
			this.fileSaveAsMenuItem.ShowShortcutKeys = false;
			this.fileSaveAsMenuItem.Size = new System.Drawing.Size(179, 22);
			this.fileSaveAsMenuItem.Text = "Save &As...";
			this.fileSaveAsMenuItem.Click += new System.EventHandler(this.SaveAs_Click);
			// 
			// toolStripSeparator8
			// 
			this.toolStripSeparator8.Name = "toolStripSeparator8";
			this.toolStripSeparator8.Size = new System.Drawing.Size(176, 6);
			// 
			// filePageSetupMenuItem
			// 
			this.filePageSetupMenuItem.Name = "filePageSetupMenuItem";
			this.filePageSetupMenuItem.Size = new System.Drawing.Size(179, 22);
			this.filePageSetupMenuItem.Text = "Page Set&up...";
			this.filePageSetupMenuItem.Click += new System.EventHandler(this.PageSetup_Click);
			// 
			// filePrintAreaMenu
			// 
			this.filePrintAreaMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.fileSetPrintAreaMenuItem,
				this.fileClearPrintAreaMenuItem,
				this.toolStripSeparator12,
				this.fileSetPrintTitleRowsMenuItem,
				this.fileClearPrintTitleRowsMenuItem,
				this.toolStripSeparator16,
				this.fileSetPrintTitleColumnsMenuItem,
				this.fileClearPrintTitleColumnsMenuItem});
			this.filePrintAreaMenu.Name = "filePrintAreaMenu";
			this.filePrintAreaMenu.Size = new System.Drawing.Size(179, 22);
			this.filePrintAreaMenu.Text = "Prin&t Area";
			// 
			// fileSetPrintAreaMenuItem
			// 
			this.fileSetPrintAreaMenuItem.Name = "fileSetPrintAreaMenuItem";
			this.fileSetPrintAreaMenuItem.Size = new System.Drawing.Size(188, 22);
			this.fileSetPrintAreaMenuItem.Text = "&Set Print Area";
			this.fileSetPrintAreaMenuItem.Click += new System.EventHandler(this.SetPrintArea_Click);
			// 
			// fileClearPrintAreaMenuItem
			// 
			this.fileClearPrintAreaMenuItem.Name = "fileClearPrintAreaMenuItem";
			this.fileClearPrintAreaMenuItem.Size = new System.Drawing.Size(188, 22);
			this.fileClearPrintAreaMenuItem.Text = "&Clear Print Area";
			this.fileClearPrintAreaMenuItem.Click += new System.EventHandler(this.ClearPrintArea_Click);
			// 
			// toolStripSeparator12
			// 
			this.toolStripSeparator12.Name = "toolStripSeparator12";
			this.toolStripSeparator12.Size = new System.Drawing.Size(185, 6);
			// 
			// fileSetPrintTitleRowsMenuItem
			// 
			this.fileSetPrintTitleRowsMenuItem.Name = "fileSetPrintTitleRowsMenuItem";
			this.fileSetPrintTitleRowsMenuItem.Size = new System.Drawing.Size(188, 22);
			this.fileSetPrintTitleRowsMenuItem.Text = "Se&t Print Title Rows";
			this.fileSetPrintTitleRowsMenuItem.Click += new System.EventHandler(this.SetPrintTitleRows_Click);
			// 
			// fileClearPrintTitleRowsMenuItem
			// 
			this.fileClearPrintTitleRowsMenuItem.Name = "fileClearPrintTitleRowsMenuItem";
			this.fileClearPrintTitleRowsMenuItem.Size = new System.Drawing.Size(188, 22);
			this.fileClearPrintTitleRowsMenuItem.Text = "Cl&ear Print Title Rows";
			this.fileClearPrintTitleRowsMenuItem.Click += new System.EventHandler(this.ClearPrintTitleRows_Click);
			// 
			// toolStripSeparator16
			// 
			this.toolStripSeparator16.Name = "toolStripSeparator16";
			this.toolStripSeparator16.Size = new System.Drawing.Size(185, 6);
			// 
			// fileSetPrintTitleColumnsMenuItem
			// 
			this.fileSetPrintTitleColumnsMenuItem.Name = "fileSetPrintTitleColumnsMenuItem";
			this.fileSetPrintTitleColumnsMenuItem.Size = new System.Drawing.Size(188, 22);
			this.fileSetPrintTitleColumnsMenuItem.Text = "Set Pri&nt Title Columns";
			this.fileSetPrintTitleColumnsMenuItem.Click += new System.EventHandler(this.SetPrintTitleCols_Click);
			// 
			// fileClearPrintTitleColumnsMenuItem
			// 
			this.fileClearPrintTitleColumnsMenuItem.Name = "fileClearPrintTitleColumnsMenuItem";
			this.fileClearPrintTitleColumnsMenuItem.Size = new System.Drawing.Size(188, 22);
			this.fileClearPrintTitleColumnsMenuItem.Text = "Clear Print Title Colu&mns";
			this.fileClearPrintTitleColumnsMenuItem.Click += new System.EventHandler(this.ClearPrintTitleCols_Click);
			// 
			// filePrintPreviewMenu
			// 
			this.filePrintPreviewMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.filePrintPreviewSheetMenuItem,
				this.filePrintPreviewWorkbookMenuItem,
				this.filePrintPreviewSelectionMenuItem});
			this.filePrintPreviewMenu.Image = Resources.filePrintPreview_Image;
			this.filePrintPreviewMenu.ImageTransparentColor = System.Drawing.Color.Black;
			this.filePrintPreviewMenu.Name = "filePrintPreviewMenu";
			this.filePrintPreviewMenu.Size = new System.Drawing.Size(179, 22);
			this.filePrintPreviewMenu.Text = "Print Pre&view";
			// 
			// filePrintPreviewSheetMenuItem
			// 
			this.filePrintPreviewSheetMenuItem.Name = "filePrintPreviewSheetMenuItem";
			this.filePrintPreviewSheetMenuItem.Size = new System.Drawing.Size(152, 22);
			this.filePrintPreviewSheetMenuItem.Text = "&Sheet...";
			this.filePrintPreviewSheetMenuItem.Click += new System.EventHandler(this.PrintPreviewSheet_Click);
			// 
			// filePrintPreviewWorkbookMenuItem
			// 
			this.filePrintPreviewWorkbookMenuItem.Name = "filePrintPreviewWorkbookMenuItem";
			this.filePrintPreviewWorkbookMenuItem.Size = new System.Drawing.Size(152, 22);
			this.filePrintPreviewWorkbookMenuItem.Text = "&Workbook...";
			this.filePrintPreviewWorkbookMenuItem.Click += new System.EventHandler(this.PrintPreviewWorkbook_Click);
			// 
			// filePrintPreviewSelectionMenuItem
			// 
			this.filePrintPreviewSelectionMenuItem.Name = "filePrintPreviewSelectionMenuItem";
			this.filePrintPreviewSelectionMenuItem.Size = new System.Drawing.Size(152, 22);
			this.filePrintPreviewSelectionMenuItem.Text = "S&election...";
			this.filePrintPreviewSelectionMenuItem.Click += new System.EventHandler(this.PrintPreviewSelection_Click);
			// 
			// filePrintMenu
			// 
			this.filePrintMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.filePrintSheetMenuItem,
				this.filePrintWorkbookMenuItem,
				this.filePrintSelectionMenuItem});
			this.filePrintMenu.Image = Resources.filePrint_Image;
			this.filePrintMenu.ImageTransparentColor = System.Drawing.Color.Black;
			this.filePrintMenu.Name = "filePrintMenu";
			this.filePrintMenu.Size = new System.Drawing.Size(179, 22);
			this.filePrintMenu.Text = "&Print";
			// 
			// filePrintSheetMenuItem
			// 
			this.filePrintSheetMenuItem.Name = "filePrintSheetMenuItem";
			this.filePrintSheetMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.P;
			this.filePrintSheetMenuItem.Size = new System.Drawing.Size(146, 22);
			this.filePrintSheetMenuItem.Text = "&Sheet...";
			this.filePrintSheetMenuItem.Click += new System.EventHandler(this.PrintSheet_Click);
			// 
			// filePrintWorkbookMenuItem
			// 
			this.filePrintWorkbookMenuItem.Name = "filePrintWorkbookMenuItem";
			this.filePrintWorkbookMenuItem.Size = new System.Drawing.Size(146, 22);
			this.filePrintWorkbookMenuItem.Text = "&Workbook...";
			this.filePrintWorkbookMenuItem.Click += new System.EventHandler(this.PrintWorkbook_Click);
			// 
			// filePrintSelectionMenuItem
			// 
			this.filePrintSelectionMenuItem.Name = "filePrintSelectionMenuItem";
			this.filePrintSelectionMenuItem.Size = new System.Drawing.Size(146, 22);
			this.filePrintSelectionMenuItem.Text = "S&election...";
			this.filePrintSelectionMenuItem.Click += new System.EventHandler(this.PrintSelection_Click);
			// 
			// toolStripSeparator5
			// 
			this.toolStripSeparator5.Name = "toolStripSeparator5";
			this.toolStripSeparator5.Size = new System.Drawing.Size(176, 6);
			// 
			// fileExitMenuItem
			// 
			this.fileExitMenuItem.Name = "fileExitMenuItem";
			this.fileExitMenuItem.Size = new System.Drawing.Size(179, 22);
			this.fileExitMenuItem.Text = "E&xit";
			this.fileExitMenuItem.Click += new System.EventHandler(this.Exit_Click);
			// 
			// editMenu
			// 
			this.editMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.editUndoMenuItem,
				this.editRedoMenuItem,
				this.toolStripSeparator6,
				this.editCutMenuItem,
				this.editCopyMenuItem,
				this.editPasteMenuItem,
				this.editPasteSpecialMenuItem,
				this.toolStripSeparator7,
				this.editFillMenu,
				this.editClearMenu,
				this.editCopySheetMenuItem,
				this.editDeleteSheetMenuItem,
				this.editDeleteMenuItem,
				this.toolStripSeparator9,
				this.editFindMenuItem,
				this.editReplaceMenuItem,
				this.editGoToMenuItem});
			this.editMenu.Name = "editMenu";
			this.editMenu.Size = new System.Drawing.Size(37, 20);
			this.editMenu.Text = "&Edit";
			this.editMenu.DropDownOpening += new System.EventHandler(this.MainMenuItem_Opening);
			this.editMenu.DropDownOpened += new System.EventHandler(this.MainMenuItem_Opened);
			this.editMenu.DropDownClosed += new System.EventHandler(this.MainMenuItem_Closed);
			// 
			// editUndoMenuItem
			// 
			this.editUndoMenuItem.Image = Resources.editUndo_Image;
			this.editUndoMenuItem.ImageTransparentColor = System.Drawing.Color.Black;
			this.editUndoMenuItem.Name = "editUndoMenuItem";
			this.editUndoMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Z;
			this.editUndoMenuItem.Size = new System.Drawing.Size(159, 22);
			this.editUndoMenuItem.Text = "&Undo";
			this.editUndoMenuItem.Click += new System.EventHandler(this.Undo_Click);
			// 
			// editRedoMenuItem
			// 
			this.editRedoMenuItem.Image = Resources.editRedo_Image;
			this.editRedoMenuItem.ImageTransparentColor = System.Drawing.Color.Black;
			this.editRedoMenuItem.Name = "editRedoMenuItem";
			this.editRedoMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Y;
			this.editRedoMenuItem.Size = new System.Drawing.Size(159, 22);
			this.editRedoMenuItem.Text = "&Redo";
			this.editRedoMenuItem.Click += new System.EventHandler(this.Redo_Click);
			// 
			// toolStripSeparator6
			// 
			this.toolStripSeparator6.Name = "toolStripSeparator6";
			this.toolStripSeparator6.Size = new System.Drawing.Size(156, 6);
			// 
			// editCutMenuItem
			// 
			this.editCutMenuItem.Image = Resources.editCut_Image;
			this.editCutMenuItem.ImageTransparentColor = System.Drawing.Color.Black;
			this.editCutMenuItem.Name = "editCutMenuItem";
			this.editCutMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.X;
			this.editCutMenuItem.Size = new System.Drawing.Size(159, 22);
			this.editCutMenuItem.Text = "Cu&t";
			this.editCutMenuItem.Click += new System.EventHandler(this.Cut_Click);
			// 
			// editCopyMenuItem
			// 
			this.editCopyMenuItem.Image = Resources.editCopy_Image;
			this.editCopyMenuItem.ImageTransparentColor = System.Drawing.Color.Black;
			this.editCopyMenuItem.Name = "editCopyMenuItem";
			this.editCopyMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C;
			this.editCopyMenuItem.Size = new System.Drawing.Size(159, 22);
			this.editCopyMenuItem.Text = "&Copy";
			this.editCopyMenuItem.Click += new System.EventHandler(this.Copy_Click);
			// 
			// editPasteMenuItem
			// 
			this.editPasteMenuItem.Image = Resources.editPaste_Image;
			this.editPasteMenuItem.ImageTransparentColor = System.Drawing.Color.Black;
			this.editPasteMenuItem.Name = "editPasteMenuItem";
			this.editPasteMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V;
			this.editPasteMenuItem.Size = new System.Drawing.Size(159, 22);
			this.editPasteMenuItem.Text = "&Paste";
			this.editPasteMenuItem.Click += new System.EventHandler(this.Paste_Click);
			// 
			// editPasteSpecialMenuItem
			// 
			this.editPasteSpecialMenuItem.Name = "editPasteSpecialMenuItem";
			this.editPasteSpecialMenuItem.Size = new System.Drawing.Size(159, 22);
			this.editPasteSpecialMenuItem.Text = "Paste &Special...";
			this.editPasteSpecialMenuItem.Click += new System.EventHandler(this.PasteSpecial_Click);
			// 
			// toolStripSeparator7
			// 
			this.toolStripSeparator7.Name = "toolStripSeparator7";
			this.toolStripSeparator7.Size = new System.Drawing.Size(156, 6);
			// 
			// editFillMenu
			// 
			this.editFillMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.editFillDownMenuItem,
				this.editFillRightMenuItem,
				this.editFillUpMenuItem,
				this.editFillLeftMenuItem,
				this.toolStripSeparator24,
				this.editFillDataSeriesMenuItem});
			this.editFillMenu.Name = "editFillMenu";
			this.editFillMenu.Size = new System.Drawing.Size(159, 22);
			this.editFillMenu.Text = "F&ill";
			// 
			// editFillDownMenuItem
			// 
			this.editFillDownMenuItem.Name = "editFillDownMenuItem";
			this.editFillDownMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.D;
			this.editFillDownMenuItem.Size = new System.Drawing.Size(152, 22);
			this.editFillDownMenuItem.Text = "&Down";
			this.editFillDownMenuItem.Click += new System.EventHandler(this.FillDown_Click);
			// 
			// editFillRightMenuItem
			// 
			this.editFillRightMenuItem.Name = "editFillRightMenuItem";
			this.editFillRightMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.R;
			this.editFillRightMenuItem.Size = new System.Drawing.Size(152, 22);
			this.editFillRightMenuItem.Text = "&Right";
			this.editFillRightMenuItem.Click += new System.EventHandler(this.FillRight_Click);
			// 
			// editFillUpMenuItem
			// 
			this.editFillUpMenuItem.Name = "editFillUpMenuItem";
			this.editFillUpMenuItem.Size = new System.Drawing.Size(152, 22);
			this.editFillUpMenuItem.Text = "&Up";
			this.editFillUpMenuItem.Click += new System.EventHandler(this.FillUp_Click);
			// 
			// editFillLeftMenuItem
			// 
			this.editFillLeftMenuItem.Name = "editFillLeftMenuItem";
			this.editFillLeftMenuItem.Size = new System.Drawing.Size(152, 22);
			this.editFillLeftMenuItem.Text = "&Left";
			this.editFillLeftMenuItem.Click += new System.EventHandler(this.FillLeft_Click);
			// 
			// toolStripSeparator24
			// 
			this.toolStripSeparator24.Name = "toolStripSeparator24";
			this.toolStripSeparator24.Size = new System.Drawing.Size(149, 6);
			// 
			// editFillDataSeriesMenuItem
			// 
			this.editFillDataSeriesMenuItem.Name = "editFillDataSeriesMenuItem";
			this.editFillDataSeriesMenuItem.Size = new System.Drawing.Size(152, 22);
			this.editFillDataSeriesMenuItem.Text = "Data &Series...";
			this.editFillDataSeriesMenuItem.Click += new System.EventHandler(this.FillDataSeries_Click);
			// 
			// editClearMenu
			// 
			this.editClearMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.editClearAllMenuItem,
				this.editClearContentsMenuItem,
				this.editClearFormatsMenuItem,
				this.editClearCommentsMenuItem});
			this.editClearMenu.Name = "editClearMenu";
			this.editClearMenu.Size = new System.Drawing.Size(159, 22);
			this.editClearMenu.Text = "Cle&ar";
			// 
			// editClearAllMenuItem
			// 
			this.editClearAllMenuItem.Name = "editClearAllMenuItem";
			this.editClearAllMenuItem.Size = new System.Drawing.Size(152, 22);
			this.editClearAllMenuItem.Text = "&All";
			this.editClearAllMenuItem.Click += new System.EventHandler(this.ClearAll_Click);
			// 
			// editClearContentsMenuItem
			// 
			this.editClearContentsMenuItem.Name = "editClearContentsMenuItem";
			this.editClearContentsMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Delete;
			this.editClearContentsMenuItem.Size = new System.Drawing.Size(152, 22);
			this.editClearContentsMenuItem.Text = "&Contents";
			this.editClearContentsMenuItem.Click += new System.EventHandler(this.ClearContents_Click);
			// 
			// editClearFormatsMenuItem
			// 
			this.editClearFormatsMenuItem.Name = "editClearFormatsMenuItem";
			this.editClearFormatsMenuItem.Size = new System.Drawing.Size(152, 22);
			this.editClearFormatsMenuItem.Text = "&Formats";
			this.editClearFormatsMenuItem.Click += new System.EventHandler(this.ClearFormats_Click);
			// 
			// editClearCommentsMenuItem
			// 
			this.editClearCommentsMenuItem.Name = "editClearCommentsMenuItem";
			this.editClearCommentsMenuItem.Size = new System.Drawing.Size(152, 22);
			this.editClearCommentsMenuItem.Text = "Co&mments";
			this.editClearCommentsMenuItem.Click += new System.EventHandler(this.ClearComments_Click);
			// 
			// editCopySheetMenuItem
			// 
			this.editCopySheetMenuItem.Name = "editCopySheetMenuItem";
			this.editCopySheetMenuItem.Size = new System.Drawing.Size(159, 22);
			this.editCopySheetMenuItem.Text = "Copy S&heet";
			this.editCopySheetMenuItem.Click += new System.EventHandler(this.CopySheet_Click);
			// 
			// editDeleteSheetMenuItem
			// 
			this.editDeleteSheetMenuItem.Name = "editDeleteSheetMenuItem";
			this.editDeleteSheetMenuItem.Size = new System.Drawing.Size(159, 22);
			this.editDeleteSheetMenuItem.Text = "De&lete Sheet";
			this.editDeleteSheetMenuItem.Click += new System.EventHandler(this.DeleteSheet_Click);
			// 
			// editDeleteMenuItem
			// 
			this.editDeleteMenuItem.Name = "editDeleteMenuItem";
			this.editDeleteMenuItem.Size = new System.Drawing.Size(159, 22);
			this.editDeleteMenuItem.Text = "&Delete Cells...";
			this.editDeleteMenuItem.Click += new System.EventHandler(this.Delete_Click);
			// 
			// toolStripSeparator9
			// 
			this.toolStripSeparator9.Name = "toolStripSeparator9";
			this.toolStripSeparator9.Size = new System.Drawing.Size(156, 6);
			// 
			// editFindMenuItem
			// 
			this.editFindMenuItem.Name = "editFindMenuItem";
			this.editFindMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F;
			this.editFindMenuItem.Size = new System.Drawing.Size(159, 22);
			this.editFindMenuItem.Text = "&Find...";
			this.editFindMenuItem.Click += new System.EventHandler(this.Find_Click);
			// 
			// editReplaceMenuItem
			// 
			this.editReplaceMenuItem.Name = "editReplaceMenuItem";
			this.editReplaceMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.H;
			this.editReplaceMenuItem.Size = new System.Drawing.Size(159, 22);
			this.editReplaceMenuItem.Text = "R&eplace...";
			this.editReplaceMenuItem.Click += new System.EventHandler(this.Replace_Click);
			// 
			// editGoToMenuItem
			// 
			this.editGoToMenuItem.Name = "editGoToMenuItem";
			this.editGoToMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.G;
			this.editGoToMenuItem.Size = new System.Drawing.Size(159, 22);
			this.editGoToMenuItem.Text = "&Go To...";
			this.editGoToMenuItem.Click += new System.EventHandler(this.GoTo_Click);
			// 
			// viewMenu
			// 
			this.viewMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.viewWorkbookExplorerMenuItem,
				this.viewRangeExplorerMenuItem,
				this.viewChartExplorerMenuItem,
				this.viewShapeExplorerMenuItem,
				this.toolStripSeparator10,
				this.viewToolbarsMenu,
				this.viewFormulaBarMenuItem,
				this.viewStatusBarMenuItem,
				this.toolStripSeparator1,
				this.viewZoomMenuItem});
			this.viewMenu.Name = "viewMenu";
			this.viewMenu.Size = new System.Drawing.Size(42, 20);
			this.viewMenu.Text = "&View";
			this.viewMenu.DropDownOpening += new System.EventHandler(this.MainMenuItem_Opening);
			this.viewMenu.DropDownOpened += new System.EventHandler(this.MainMenuItem_Opened);
			this.viewMenu.DropDownClosed += new System.EventHandler(this.MainMenuItem_Closed);
			// 
			// viewWorkbookExplorerMenuItem
			// 
			this.viewWorkbookExplorerMenuItem.Name = "viewWorkbookExplorerMenuItem";
			this.viewWorkbookExplorerMenuItem.Size = new System.Drawing.Size(165, 22);
			this.viewWorkbookExplorerMenuItem.Text = "&Workbook Explorer";
			this.viewWorkbookExplorerMenuItem.Click += new System.EventHandler(this.WorkbookExplorer_Click);
			// 
			// viewRangeExplorerMenuItem
			// 
			this.viewRangeExplorerMenuItem.Name = "viewRangeExplorerMenuItem";
			this.viewRangeExplorerMenuItem.Size = new System.Drawing.Size(165, 22);
			this.viewRangeExplorerMenuItem.Text = "&Range Explorer";
			this.viewRangeExplorerMenuItem.Click += new System.EventHandler(this.RangeExplorer_Click);
			// 
			// viewChartExplorerMenuItem
			// 
			this.viewChartExplorerMenuItem.Name = "viewChartExplorerMenuItem";
			this.viewChartExplorerMenuItem.Size = new System.Drawing.Size(165, 22);
			this.viewChartExplorerMenuItem.Text = "&Chart Explorer";
			this.viewChartExplorerMenuItem.Click += new System.EventHandler(this.ChartExplorer_Click);
			// 
			// viewShapeExplorerMenuItem
			// 
			this.viewShapeExplorerMenuItem.Name = "viewShapeExplorerMenuItem";
			this.viewShapeExplorerMenuItem.Size = new System.Drawing.Size(165, 22);
			this.viewShapeExplorerMenuItem.Text = "S&hape Explorer";
			this.viewShapeExplorerMenuItem.Click += new System.EventHandler(this.ShapeExplorer_Click);
			// 
			// toolStripSeparator10
			// 
			this.toolStripSeparator10.Name = "toolStripSeparator10";
			this.toolStripSeparator10.Size = new System.Drawing.Size(162, 6);
			// 
			// viewToolbarsMenu
			// 
			this.viewToolbarsMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.viewToolbarStandardMenuItem,
				this.viewToolbarFormatMenuItem});
			this.viewToolbarsMenu.Name = "viewToolbarsMenu";
			this.viewToolbarsMenu.Size = new System.Drawing.Size(165, 22);
			this.viewToolbarsMenu.Text = "&Toolbars";
			// 
			// viewToolbarStandardMenuItem
			// 
			this.viewToolbarStandardMenuItem.Checked = true;
			this.viewToolbarStandardMenuItem.CheckOnClick = true;
			this.viewToolbarStandardMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
			this.viewToolbarStandardMenuItem.Name = "viewToolbarStandardMenuItem";
			this.viewToolbarStandardMenuItem.Size = new System.Drawing.Size(152, 22);
			this.viewToolbarStandardMenuItem.Text = "&Standard";
			this.viewToolbarStandardMenuItem.Click += new System.EventHandler(this.ViewToolStripStandard_Click);
			// 
			// viewToolbarFormatMenuItem
			// 
			this.viewToolbarFormatMenuItem.Checked = true;
			this.viewToolbarFormatMenuItem.CheckOnClick = true;
			this.viewToolbarFormatMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
			this.viewToolbarFormatMenuItem.Name = "viewToolbarFormatMenuItem";
			this.viewToolbarFormatMenuItem.Size = new System.Drawing.Size(152, 22);
			this.viewToolbarFormatMenuItem.Text = "&Format";
			this.viewToolbarFormatMenuItem.Click += new System.EventHandler(this.ViewToolStripFormat_Click);
			// 
			// viewFormulaBarMenuItem
			// 
			this.viewFormulaBarMenuItem.Checked = true;
			this.viewFormulaBarMenuItem.CheckOnClick = true;
			this.viewFormulaBarMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
			this.viewFormulaBarMenuItem.Name = "viewFormulaBarMenuItem";
			this.viewFormulaBarMenuItem.Size = new System.Drawing.Size(165, 22);
			this.viewFormulaBarMenuItem.Text = "&Formula Bar";
			this.viewFormulaBarMenuItem.Click += new System.EventHandler(this.ViewFormulaBar_Click);
			// 
			// viewStatusBarMenuItem
			// 
			this.viewStatusBarMenuItem.Checked = true;
			this.viewStatusBarMenuItem.CheckOnClick = true;
			this.viewStatusBarMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
			this.viewStatusBarMenuItem.Name = "viewStatusBarMenuItem";
			this.viewStatusBarMenuItem.Size = new System.Drawing.Size(165, 22);
			this.viewStatusBarMenuItem.Text = "&Status Bar";
			this.viewStatusBarMenuItem.Click += new System.EventHandler(this.ViewStatusStrip_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(162, 6);
			// 
			// viewZoomMenuItem
			// 
			this.viewZoomMenuItem.Name = "viewZoomMenuItem";
			this.viewZoomMenuItem.Size = new System.Drawing.Size(165, 22);
			this.viewZoomMenuItem.Text = "&Zoom...";
			this.viewZoomMenuItem.Click += new System.EventHandler(this.ViewZoom_Click);
			// 
			// insertMenu
			// 
			this.insertMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.insertCellsMenuItem,
				this.insertRowsMenuItem,
				this.insertColumnsMenuItem,
				this.insertWorksheetMenuItem,
				this.insertChartMenuItem,
				this.toolStripSeparator17,
				this.pageBreakMenuItem,
				this.insertDefinedNameMenu,
				this.insertCommentMenuItem,
				this.toolStripSeparator19,
				this.insertPictureMenuItem,
				this.insertTextBoxMenuItem,
				this.insertFormControlMenu,
				this.insertShapeMenu,
				this.toolStripSeparator20,
				this.insertHyperlinkMenuItem});
			this.insertMenu.Name = "insertMenu";
			this.insertMenu.Size = new System.Drawing.Size(45, 20);
			this.insertMenu.Text = "&Insert";
			this.insertMenu.DropDownOpening += new System.EventHandler(this.MainMenuItem_Opening);
			this.insertMenu.DropDownOpened += new System.EventHandler(this.MainMenuItem_Opened);
			this.insertMenu.DropDownClosed += new System.EventHandler(this.MainMenuItem_Closed);
			// 
			// insertCellsMenuItem
			// 
			this.insertCellsMenuItem.Name = "insertCellsMenuItem";
			this.insertCellsMenuItem.Size = new System.Drawing.Size(162, 22);
			this.insertCellsMenuItem.Text = "C&ells...";
			this.insertCellsMenuItem.Click += new System.EventHandler(this.InsertCells_Click);
			// 
			// insertRowsMenuItem
			// 
			this.insertRowsMenuItem.Name = "insertRowsMenuItem";
			this.insertRowsMenuItem.Size = new System.Drawing.Size(162, 22);
			this.insertRowsMenuItem.Text = "&Rows";
			this.insertRowsMenuItem.Click += new System.EventHandler(this.InsertRows_Click);
			// 
			// insertColumnsMenuItem
			// 
			this.insertColumnsMenuItem.Name = "insertColumnsMenuItem";
			this.insertColumnsMenuItem.Size = new System.Drawing.Size(162, 22);
			this.insertColumnsMenuItem.Text = "&Columns";
			this.insertColumnsMenuItem.Click += new System.EventHandler(this.InsertColumns_Click);
			// 
			// insertWorksheetMenuItem
			// 
			this.insertWorksheetMenuItem.Name = "insertWorksheetMenuItem";
			this.insertWorksheetMenuItem.Size = new System.Drawing.Size(162, 22);
			this.insertWorksheetMenuItem.Text = "&Worksheet";
			this.insertWorksheetMenuItem.Click += new System.EventHandler(this.InsertWorksheet_Click);
			// 
			// insertChartMenuItem
			// 
			this.insertChartMenuItem.Name = "insertChartMenuItem";
			this.insertChartMenuItem.Size = new System.Drawing.Size(162, 22);
			this.insertChartMenuItem.Text = "C&hart";
			this.insertChartMenuItem.Click += new System.EventHandler(this.InsertChart_Click);
			// 
			// toolStripSeparator17
			// 
			this.toolStripSeparator17.Name = "toolStripSeparator17";
			this.toolStripSeparator17.Size = new System.Drawing.Size(159, 6);
			// 
			// pageBreakMenuItem
			// 
			this.pageBreakMenuItem.Name = "pageBreakMenuItem";
			this.pageBreakMenuItem.Size = new System.Drawing.Size(162, 22);
			this.pageBreakMenuItem.Text = "Page &Break";
			this.pageBreakMenuItem.Click += new System.EventHandler(this.PageBreak_Click);
			// 
			// insertDefinedNameMenu
			// 
			this.insertDefinedNameMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.insertDefinedNameSheetMenuItem,
				this.insertDefinedNameWorkbookMenuItem});
			this.insertDefinedNameMenu.Name = "insertDefinedNameMenu";
			this.insertDefinedNameMenu.Size = new System.Drawing.Size(162, 22);
			this.insertDefinedNameMenu.Text = "Defined &Name";
			// 
			// insertDefinedNameSheetMenuItem
			// 
			this.insertDefinedNameSheetMenuItem.Name = "insertDefinedNameSheetMenuItem";
			this.insertDefinedNameSheetMenuItem.Size = new System.Drawing.Size(152, 22);
			this.insertDefinedNameSheetMenuItem.Text = "&Sheet...";
			this.insertDefinedNameSheetMenuItem.Click += new System.EventHandler(this.DefinedNameSheet_Click);
			// 
			// insertDefinedNameWorkbookMenuItem
			// 
			this.insertDefinedNameWorkbookMenuItem.Name = "insertDefinedNameWorkbookMenuItem";
			this.insertDefinedNameWorkbookMenuItem.Size = new System.Drawing.Size(152, 22);
			this.insertDefinedNameWorkbookMenuItem.Text = "&Workbook...";
			this.insertDefinedNameWorkbookMenuItem.Click += new System.EventHandler(this.DefinedNameWorkbook_Click);
			// 
			// insertCommentMenuItem
			// 
			this.insertCommentMenuItem.Name = "insertCommentMenuItem";
			this.insertCommentMenuItem.Size = new System.Drawing.Size(162, 22);
			this.insertCommentMenuItem.Text = "Co&mment";
			this.insertCommentMenuItem.Click += new System.EventHandler(this.InsertComment_Click);
			// 
			// toolStripSeparator19
			// 
			this.toolStripSeparator19.Name = "toolStripSeparator19";
			this.toolStripSeparator19.Size = new System.Drawing.Size(159, 6);
			// 
			// insertPictureMenuItem
			// 
			this.insertPictureMenuItem.Name = "insertPictureMenuItem";
			this.insertPictureMenuItem.Size = new System.Drawing.Size(162, 22);
			this.insertPictureMenuItem.Text = "&Picture...";
			this.insertPictureMenuItem.Click += new System.EventHandler(this.InsertPicture_Click);
			// 
			// insertTextBoxMenuItem
			// 
			this.insertTextBoxMenuItem.Name = "insertTextBoxMenuItem";
			this.insertTextBoxMenuItem.Size = new System.Drawing.Size(162, 22);
			this.insertTextBoxMenuItem.Text = "&Text Box";
			this.insertTextBoxMenuItem.Click += new System.EventHandler(this.InsertTextBox_Click);
			// 
			// insertFormControlMenu
			// 
			this.insertFormControlMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.insertFormControlButtonMenuItem,
				this.insertFormControlCheckBoxMenuItem,
				this.insertFormControlComboBoxMenuItem,
				this.insertFormControlLabelMenuItem,
				this.insertFormControlListBoxMenuItem,
				this.insertFormControlScrollBarMenuItem,
				this.insertFormControlSpinnerMenuItem});
			this.insertFormControlMenu.Name = "insertFormControlMenu";
			this.insertFormControlMenu.Size = new System.Drawing.Size(162, 22);
			this.insertFormControlMenu.Text = "F&orm Control";
			// 
			// insertFormControlButtonMenuItem
			// 
			this.insertFormControlButtonMenuItem.Name = "insertFormControlButtonMenuItem";
			this.insertFormControlButtonMenuItem.Size = new System.Drawing.Size(152, 22);
			this.insertFormControlButtonMenuItem.Text = "&Button";
			this.insertFormControlButtonMenuItem.Click += new System.EventHandler(this.InsertFormControlButton_Click);
			// 
			// insertFormControlCheckBoxMenuItem
			// 
			this.insertFormControlCheckBoxMenuItem.Name = "insertFormControlCheckBoxMenuItem";
			this.insertFormControlCheckBoxMenuItem.Size = new System.Drawing.Size(152, 22);
			this.insertFormControlCheckBoxMenuItem.Text = "&Check Box";
			this.insertFormControlCheckBoxMenuItem.Click += new System.EventHandler(this.InsertFormControlCheckBox_Click);
			// 
			// insertFormControlComboBoxMenuItem
			// 
			this.insertFormControlComboBoxMenuItem.Name = "insertFormControlComboBoxMenuItem";
			this.insertFormControlComboBoxMenuItem.Size = new System.Drawing.Size(152, 22);
			this.insertFormControlComboBoxMenuItem.Text = "C&ombo Box";
			this.insertFormControlComboBoxMenuItem.Click += new System.EventHandler(this.InsertFormControlComboBox_Click);
			// 
			// insertFormControlLabelMenuItem
			// 
			this.insertFormControlLabelMenuItem.Name = "insertFormControlLabelMenuItem";
			this.insertFormControlLabelMenuItem.Size = new System.Drawing.Size(152, 22);
			this.insertFormControlLabelMenuItem.Text = "&Label";
			this.insertFormControlLabelMenuItem.Click += new System.EventHandler(this.InsertFormControlLabel_Click);
			// 
			// insertFormControlListBoxMenuItem
			// 
			this.insertFormControlListBoxMenuItem.Name = "insertFormControlListBoxMenuItem";
			this.insertFormControlListBoxMenuItem.Size = new System.Drawing.Size(152, 22);
			this.insertFormControlListBoxMenuItem.Text = "L&ist Box";
			this.insertFormControlListBoxMenuItem.Click += new System.EventHandler(this.InsertFormControlListBox_Click);
			// 
			// insertFormControlScrollBarMenuItem
			// 
			this.insertFormControlScrollBarMenuItem.Name = "insertFormControlScrollBarMenuItem";
			this.insertFormControlScrollBarMenuItem.Size = new System.Drawing.Size(152, 22);
			this.insertFormControlScrollBarMenuItem.Text = "&Scroll Bar";
			this.insertFormControlScrollBarMenuItem.Click += new System.EventHandler(this.InsertFormControlScrollBar_Click);
			// 
			// insertFormControlSpinnerMenuItem
			// 
			this.insertFormControlSpinnerMenuItem.Name = "insertFormControlSpinnerMenuItem";
			this.insertFormControlSpinnerMenuItem.Size = new System.Drawing.Size(152, 22);
			this.insertFormControlSpinnerMenuItem.Text = "Spi&nner";
			this.insertFormControlSpinnerMenuItem.Click += new System.EventHandler(this.InsertFormControlSpinner_Click);
			// 
			// insertShapeMenu
			// 
			this.insertShapeMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.insertLineMenuItem,
				this.insertAutoShapeMenuItem});
			this.insertShapeMenu.Name = "insertShapeMenu";
			this.insertShapeMenu.Size = new System.Drawing.Size(162, 22);
			this.insertShapeMenu.Text = "&Shape";
			// 
			// insertLineMenuItem
			// 
			this.insertLineMenuItem.Name = "insertLineMenuItem";
			this.insertLineMenuItem.Size = new System.Drawing.Size(152, 22);
			this.insertLineMenuItem.Text = "&Line";
			this.insertLineMenuItem.Click += new System.EventHandler(this.InsertLine_Click);
			// 
			// insertAutoShapeMenuItem
			// 
			this.insertAutoShapeMenuItem.Name = "insertAutoShapeMenuItem";
			this.insertAutoShapeMenuItem.Size = new System.Drawing.Size(152, 22);
			this.insertAutoShapeMenuItem.Text = "&Auto Shape...";
			this.insertAutoShapeMenuItem.Click += new System.EventHandler(this.InsertAutoShape_Click);
			// 
			// toolStripSeparator20
			// 
			this.toolStripSeparator20.Name = "toolStripSeparator20";
			this.toolStripSeparator20.Size = new System.Drawing.Size(159, 6);
			// 
			// insertHyperlinkMenuItem
			// 
			this.insertHyperlinkMenuItem.Name = "insertHyperlinkMenuItem";
			this.insertHyperlinkMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.K;
			this.insertHyperlinkMenuItem.Size = new System.Drawing.Size(162, 22);
			this.insertHyperlinkMenuItem.Text = "Hyperl&ink...";
			this.insertHyperlinkMenuItem.Click += new System.EventHandler(this.InsertHyperlink_Click);
			// 
			// formatMenu
			// 
			this.formatMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.formatSelectionMenuItem,
				this.formatRowMenu,
				this.formatColumnMenu,
				this.formatSheetMenu,
				this.toolStripSeparator23,
				this.formatConditionalMenuItem});
			this.formatMenu.Name = "formatMenu";
			this.formatMenu.Size = new System.Drawing.Size(51, 20);
			this.formatMenu.Text = "F&ormat";
			this.formatMenu.DropDownOpening += new System.EventHandler(this.MainMenuItem_Opening);
			this.formatMenu.DropDownOpened += new System.EventHandler(this.MainMenuItem_Opened);
			this.formatMenu.DropDownClosed += new System.EventHandler(this.MainMenuItem_Closed);
			// 
			// formatSelectionMenuItem
			// 
			this.formatSelectionMenuItem.Name = "formatSelectionMenuItem";
			this.formatSelectionMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.D1;
			this.formatSelectionMenuItem.Size = new System.Drawing.Size(152, 22);
			this.formatSelectionMenuItem.Text = "Format...";
			this.formatSelectionMenuItem.Click += new System.EventHandler(this.FormatSelection_Click);
			// 
			// formatRowMenu
			// 
			this.formatRowMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.formatRowHeightMenuItem,
				this.formatRowAutoFitMenuItem,
				this.formatRowHideMenuItem,
				this.formatRowUnhideMenuItem});
			this.formatRowMenu.Name = "formatRowMenu";
			this.formatRowMenu.Size = new System.Drawing.Size(152, 22);
			this.formatRowMenu.Text = "&Row";
			// 
			// formatRowHeightMenuItem
			// 
			this.formatRowHeightMenuItem.Name = "formatRowHeightMenuItem";
			this.formatRowHeightMenuItem.Size = new System.Drawing.Size(152, 22);
			this.formatRowHeightMenuItem.Text = "H&eight...";
			this.formatRowHeightMenuItem.Click += new System.EventHandler(this.RowHeight_Click);
			// 
			// formatRowAutoFitMenuItem
			// 
			this.formatRowAutoFitMenuItem.Name = "formatRowAutoFitMenuItem";
			this.formatRowAutoFitMenuItem.Size = new System.Drawing.Size(152, 22);
			this.formatRowAutoFitMenuItem.Text = "&AutoFit";
			this.formatRowAutoFitMenuItem.Click += new System.EventHandler(this.RowAutoFit_Click);
			// 
			// formatRowHideMenuItem
			// 
			this.formatRowHideMenuItem.Name = "formatRowHideMenuItem";
			this.formatRowHideMenuItem.Size = new System.Drawing.Size(152, 22);
			this.formatRowHideMenuItem.Text = "&Hide";
			this.formatRowHideMenuItem.Click += new System.EventHandler(this.RowHide_Click);
			// 
			// formatRowUnhideMenuItem
			// 
			this.formatRowUnhideMenuItem.Name = "formatRowUnhideMenuItem";
			this.formatRowUnhideMenuItem.Size = new System.Drawing.Size(152, 22);
			this.formatRowUnhideMenuItem.Text = "&Unhide";
			this.formatRowUnhideMenuItem.Click += new System.EventHandler(this.RowUnhide_Click);
			// 
			// formatColumnMenu
			// 
			this.formatColumnMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.formatColumnWidthMenuItem,
				this.formatColumnAutoFitMenuItem,
				this.formatColumnHideMenuItem,
				this.formatColumnUnhideMenuItem,
				this.formatColumnStandardWidthMenuItem});
			this.formatColumnMenu.Name = "formatColumnMenu";
			this.formatColumnMenu.Size = new System.Drawing.Size(152, 22);
			this.formatColumnMenu.Text = "&Column";
			// 
			// formatColumnWidthMenuItem
			// 
			this.formatColumnWidthMenuItem.Name = "formatColumnWidthMenuItem";
			this.formatColumnWidthMenuItem.Size = new System.Drawing.Size(157, 22);
			this.formatColumnWidthMenuItem.Text = "&Width...";
			this.formatColumnWidthMenuItem.Click += new System.EventHandler(this.ColWidth_Click);
			// 
			// formatColumnAutoFitMenuItem
			// 
			this.formatColumnAutoFitMenuItem.Name = "formatColumnAutoFitMenuItem";
			this.formatColumnAutoFitMenuItem.Size = new System.Drawing.Size(157, 22);
			this.formatColumnAutoFitMenuItem.Text = "&AutoFit";
			this.formatColumnAutoFitMenuItem.Click += new System.EventHandler(this.ColAutoFit_Click);
			// 
			// formatColumnHideMenuItem
			// 
			this.formatColumnHideMenuItem.Name = "formatColumnHideMenuItem";
			this.formatColumnHideMenuItem.Size = new System.Drawing.Size(157, 22);
			this.formatColumnHideMenuItem.Text = "&Hide";
			this.formatColumnHideMenuItem.Click += new System.EventHandler(this.ColHide_Click);
			// 
			// formatColumnUnhideMenuItem
			// 
			this.formatColumnUnhideMenuItem.Name = "formatColumnUnhideMenuItem";
			this.formatColumnUnhideMenuItem.Size = new System.Drawing.Size(157, 22);
			this.formatColumnUnhideMenuItem.Text = "&Unhide";
			this.formatColumnUnhideMenuItem.Click += new System.EventHandler(this.ColUnhide_Click);
			// 
			// formatColumnStandardWidthMenuItem
			// 
			this.formatColumnStandardWidthMenuItem.Name = "formatColumnStandardWidthMenuItem";
			this.formatColumnStandardWidthMenuItem.Size = new System.Drawing.Size(157, 22);
			this.formatColumnStandardWidthMenuItem.Text = "&Standard Width...";
			this.formatColumnStandardWidthMenuItem.Click += new System.EventHandler(this.ColStandardWidth_Click);
			// 
			// formatSheetMenu
			// 
			this.formatSheetMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.formatSheetRenameMenuItem,
				this.formatSheetHideMenuItem,
				this.formatSheetUnhideMenuItem});
			this.formatSheetMenu.Name = "formatSheetMenu";
			this.formatSheetMenu.Size = new System.Drawing.Size(152, 22);
			this.formatSheetMenu.Text = "S&heet";
			// 
			// formatSheetRenameMenuItem
			// 
			this.formatSheetRenameMenuItem.Name = "formatSheetRenameMenuItem";
			this.formatSheetRenameMenuItem.Size = new System.Drawing.Size(152, 22);
			this.formatSheetRenameMenuItem.Text = "&Rename...";
			this.formatSheetRenameMenuItem.Click += new System.EventHandler(this.SheetRename_Click);
			// 
			// formatSheetHideMenuItem
			// 
			this.formatSheetHideMenuItem.Name = "formatSheetHideMenuItem";
			this.formatSheetHideMenuItem.Size = new System.Drawing.Size(152, 22);
			this.formatSheetHideMenuItem.Text = "&Hide";
			this.formatSheetHideMenuItem.Click += new System.EventHandler(this.SheetHide_Click);
			// 
			// formatSheetUnhideMenuItem
			// 
			this.formatSheetUnhideMenuItem.Name = "formatSheetUnhideMenuItem";
			this.formatSheetUnhideMenuItem.Size = new System.Drawing.Size(152, 22);
			this.formatSheetUnhideMenuItem.Text = "&Unhide";
			this.formatSheetUnhideMenuItem.Click += new System.EventHandler(this.SheetUnhide_Click);
			// 
			// toolStripSeparator23
			// 
			this.toolStripSeparator23.Name = "toolStripSeparator23";
			this.toolStripSeparator23.Size = new System.Drawing.Size(149, 6);
			// 
			// formatConditionalMenuItem
			// 
			this.formatConditionalMenuItem.Name = "formatConditionalMenuItem";
			this.formatConditionalMenuItem.Size = new System.Drawing.Size(152, 22);
			this.formatConditionalMenuItem.Text = "Con&ditional...";
			this.formatConditionalMenuItem.Click += new System.EventHandler(this.FormatConditional_Click);
			// 
			// toolsMenu
			// 
			this.toolsMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.toolsProtectionMenu,
				this.toolStripSeparator15,
				this.toolsCalcOptionsMenuItem,
				this.toolsWorkbookOptionsMenuItem,
				this.toolsSheetOptionsMenuItem,
				this.toolStripSeparator18,
				this.toolsOptionsMenuItem,
				this.toolsResetSettingsMenuItem});
			this.toolsMenu.Name = "toolsMenu";
			this.toolsMenu.Size = new System.Drawing.Size(45, 20);
			this.toolsMenu.Text = "&Tools";
			this.toolsMenu.DropDownOpening += new System.EventHandler(this.MainMenuItem_Opening);
			this.toolsMenu.DropDownOpened += new System.EventHandler(this.MainMenuItem_Opened);
			this.toolsMenu.DropDownClosed += new System.EventHandler(this.MainMenuItem_Closed);
			// 
			// toolsProtectionMenu
			// 
			this.toolsProtectionMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.toolsProtectSheetMenuItem,
				this.toolsProtectWorkbookMenuItem});
			this.toolsProtectionMenu.Name = "toolsProtectionMenu";
			this.toolsProtectionMenu.Size = new System.Drawing.Size(204, 22);
			this.toolsProtectionMenu.Text = "&Protection";
			// 
			// toolsProtectSheetMenuItem
			// 
			this.toolsProtectSheetMenuItem.Name = "toolsProtectSheetMenuItem";
			this.toolsProtectSheetMenuItem.Size = new System.Drawing.Size(152, 22);
			this.toolsProtectSheetMenuItem.Text = "&Sheet...";
			this.toolsProtectSheetMenuItem.Click += new System.EventHandler(this.ProtectSheet_Click);
			// 
			// toolsProtectWorkbookMenuItem
			// 
			this.toolsProtectWorkbookMenuItem.Name = "toolsProtectWorkbookMenuItem";
			this.toolsProtectWorkbookMenuItem.Size = new System.Drawing.Size(152, 22);
			this.toolsProtectWorkbookMenuItem.Text = "&Workbook...";
			this.toolsProtectWorkbookMenuItem.Click += new System.EventHandler(this.ProtectWorkbook_Click);
			// 
			// toolStripSeparator15
			// 
			this.toolStripSeparator15.Name = "toolStripSeparator15";
			this.toolStripSeparator15.Size = new System.Drawing.Size(201, 6);
			// 
			// toolsCalcOptionsMenuItem
			// 
			this.toolsCalcOptionsMenuItem.Name = "toolsCalcOptionsMenuItem";
			this.toolsCalcOptionsMenuItem.Size = new System.Drawing.Size(204, 22);
			this.toolsCalcOptionsMenuItem.Text = "&Calculation Options...";
			this.toolsCalcOptionsMenuItem.Click += new System.EventHandler(this.ToolsCalcOptions_Click);
			// 
			// toolsWorkbookOptionsMenuItem
			// 
			this.toolsWorkbookOptionsMenuItem.Name = "toolsWorkbookOptionsMenuItem";
			this.toolsWorkbookOptionsMenuItem.Size = new System.Drawing.Size(204, 22);
			this.toolsWorkbookOptionsMenuItem.Text = "&Workbook Options...";
			this.toolsWorkbookOptionsMenuItem.Click += new System.EventHandler(this.ToolsWorkbookOptions_Click);
			// 
			// toolsSheetOptionsMenuItem
			// 
			this.toolsSheetOptionsMenuItem.Name = "toolsSheetOptionsMenuItem";
			this.toolsSheetOptionsMenuItem.Size = new System.Drawing.Size(204, 22);
			this.toolsSheetOptionsMenuItem.Text = "&Sheet Options...";
			this.toolsSheetOptionsMenuItem.Click += new System.EventHandler(this.ToolsSheetOptions_Click);
			// 
			// toolStripSeparator18
			// 
			this.toolStripSeparator18.Name = "toolStripSeparator18";
			this.toolStripSeparator18.Size = new System.Drawing.Size(201, 6);
			// 
			// toolsOptionsMenuItem
			// 
			this.toolsOptionsMenuItem.Name = "toolsOptionsMenuItem";
			this.toolsOptionsMenuItem.Size = new System.Drawing.Size(204, 22);
			this.toolsOptionsMenuItem.Text = "&Options...";
			this.toolsOptionsMenuItem.Click += new System.EventHandler(this.ToolsOptions_Click);
			// 
			// toolsResetSettingsMenuItem
			// 
			this.toolsResetSettingsMenuItem.Name = "toolsResetSettingsMenuItem";
			this.toolsResetSettingsMenuItem.Size = new System.Drawing.Size(204, 22);
			this.toolsResetSettingsMenuItem.Text = "&Reset All Settings (DEBUG)";
			this.toolsResetSettingsMenuItem.Click += new System.EventHandler(this.ToolsResetSettings_Click);
			// 
			// dataMenu
			// 
			this.dataMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.dataSortMenuItem,
				this.dataFilterMenu,
				this.toolStripSeparator25,
				this.dataValidationMenuItem,
				this.dataGoalSeekMenuItem,
				this.toolStripSeparator21,
				this.dataOutlineMenu});
			this.dataMenu.Name = "dataMenu";
			this.dataMenu.Size = new System.Drawing.Size(42, 20);
			this.dataMenu.Text = "&Data";
			this.dataMenu.DropDownOpening += new System.EventHandler(this.MainMenuItem_Opening);
			this.dataMenu.DropDownOpened += new System.EventHandler(this.MainMenuItem_Opened);
			this.dataMenu.DropDownClosed += new System.EventHandler(this.MainMenuItem_Closed);
			// 
			// dataSortMenuItem
			// 
			this.dataSortMenuItem.Name = "dataSortMenuItem";
			this.dataSortMenuItem.Size = new System.Drawing.Size(152, 22);
			this.dataSortMenuItem.Text = "&Sort...";
			this.dataSortMenuItem.Click += new System.EventHandler(this.DataSort_Click);
			// 
			// dataFilterMenu
			// 
			this.dataFilterMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.dataFilterMenuItem,
				this.dataFilterClearMenuItem,
				this.dataFilterApplyMenuItem});
			this.dataFilterMenu.Name = "dataFilterMenu";
			this.dataFilterMenu.Size = new System.Drawing.Size(152, 22);
			this.dataFilterMenu.Text = "&Filter";
			// 
			// dataFilterMenuItem
			// 
			this.dataFilterMenuItem.Checked = true;
			this.dataFilterMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
			this.dataFilterMenuItem.Name = "dataFilterMenuItem";
			this.dataFilterMenuItem.Size = new System.Drawing.Size(152, 22);
			this.dataFilterMenuItem.Text = "&Filter";
			this.dataFilterMenuItem.Click += new System.EventHandler(this.DataFilter_Click);
			// 
			// dataFilterClearMenuItem
			// 
			this.dataFilterClearMenuItem.Name = "dataFilterClearMenuItem";
			this.dataFilterClearMenuItem.Size = new System.Drawing.Size(152, 22);
			this.dataFilterClearMenuItem.Text = "&Clear";
			this.dataFilterClearMenuItem.Click += new System.EventHandler(this.DataFilterClear_Click);
			// 
			// dataFilterApplyMenuItem
			// 
			this.dataFilterApplyMenuItem.Name = "dataFilterApplyMenuItem";
			this.dataFilterApplyMenuItem.Size = new System.Drawing.Size(152, 22);
			this.dataFilterApplyMenuItem.Text = "&Apply";
			this.dataFilterApplyMenuItem.Click += new System.EventHandler(this.DataFilterApply_Click);
			// 
			// toolStripSeparator25
			// 
			this.toolStripSeparator25.Name = "toolStripSeparator25";
			this.toolStripSeparator25.Size = new System.Drawing.Size(149, 6);
			// 
			// dataValidationMenuItem
			// 
			this.dataValidationMenuItem.Name = "dataValidationMenuItem";
			this.dataValidationMenuItem.Size = new System.Drawing.Size(152, 22);
			this.dataValidationMenuItem.Text = "&Validation...";
			this.dataValidationMenuItem.Click += new System.EventHandler(this.DataValidation_Click);
			// 
			// dataGoalSeekMenuItem
			// 
			this.dataGoalSeekMenuItem.Name = "dataGoalSeekMenuItem";
			this.dataGoalSeekMenuItem.Size = new System.Drawing.Size(152, 22);
			this.dataGoalSeekMenuItem.Text = "&Goal Seek...";
			this.dataGoalSeekMenuItem.Click += new System.EventHandler(this.DataGoalSeek_Click);
			// 
			// toolStripSeparator21
			// 
			this.toolStripSeparator21.Name = "toolStripSeparator21";
			this.toolStripSeparator21.Size = new System.Drawing.Size(149, 6);
			// 
			// dataOutlineMenu
			// 
			this.dataOutlineMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.dataOutlineGroupMenuItem,
				this.dataOutlineUngroupMenuItem,
				this.dataOutlineShowDetailMenuItem,
				this.dataOutlineHideDetailMenuItem,
				this.toolStripSeparator22,
				this.dataOutlineClearMenuItem,
				this.dataOutlineSettingsMenuItem});
			this.dataOutlineMenu.Name = "dataOutlineMenu";
			this.dataOutlineMenu.Size = new System.Drawing.Size(152, 22);
			this.dataOutlineMenu.Text = "&Outline";
			// 
			// dataOutlineGroupMenuItem
			// 
			this.dataOutlineGroupMenuItem.Name = "dataOutlineGroupMenuItem";
			this.dataOutlineGroupMenuItem.Size = new System.Drawing.Size(152, 22);
			this.dataOutlineGroupMenuItem.Text = "&Group";
			this.dataOutlineGroupMenuItem.Click += new System.EventHandler(this.OutlineGroup_Click);
			// 
			// dataOutlineUngroupMenuItem
			// 
			this.dataOutlineUngroupMenuItem.Name = "dataOutlineUngroupMenuItem";
			this.dataOutlineUngroupMenuItem.Size = new System.Drawing.Size(152, 22);
			this.dataOutlineUngroupMenuItem.Text = "&Ungroup";
			this.dataOutlineUngroupMenuItem.Click += new System.EventHandler(this.OutlineUngroup_Click);
			// 
			// dataOutlineShowDetailMenuItem
			// 
			this.dataOutlineShowDetailMenuItem.Name = "dataOutlineShowDetailMenuItem";
			this.dataOutlineShowDetailMenuItem.Size = new System.Drawing.Size(152, 22);
			this.dataOutlineShowDetailMenuItem.Text = "&Show Detail";
			this.dataOutlineShowDetailMenuItem.Click += new System.EventHandler(this.OutlineShowDetail_Click);
			// 
			// dataOutlineHideDetailMenuItem
			// 
			this.dataOutlineHideDetailMenuItem.Name = "dataOutlineHideDetailMenuItem";
			this.dataOutlineHideDetailMenuItem.Size = new System.Drawing.Size(152, 22);
			this.dataOutlineHideDetailMenuItem.Text = "&Hide Detail";
			this.dataOutlineHideDetailMenuItem.Click += new System.EventHandler(this.OutlineHideDetail_Click);
			// 
			// toolStripSeparator22
			// 
			this.toolStripSeparator22.Name = "toolStripSeparator22";
			this.toolStripSeparator22.Size = new System.Drawing.Size(149, 6);
			// 
			// dataOutlineClearMenuItem
			// 
			this.dataOutlineClearMenuItem.Name = "dataOutlineClearMenuItem";
			this.dataOutlineClearMenuItem.Size = new System.Drawing.Size(152, 22);
			this.dataOutlineClearMenuItem.Text = "&Clear";
			this.dataOutlineClearMenuItem.Click += new System.EventHandler(this.OutlineClear_Click);
			// 
			// dataOutlineSettingsMenuItem
			// 
			this.dataOutlineSettingsMenuItem.Name = "dataOutlineSettingsMenuItem";
			this.dataOutlineSettingsMenuItem.Size = new System.Drawing.Size(152, 22);
			this.dataOutlineSettingsMenuItem.Text = "S&ettings...";
			this.dataOutlineSettingsMenuItem.Click += new System.EventHandler(this.OutlineSettings_Click);
			// 
			// windowsMenu
			// 
			this.windowsMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.windowsNewWindowMenuItem,
				this.toolStripSeparator4,
				this.windowsCascadeMenuItem,
				this.windowsTileVertMenuItem,
				this.windowsTileHorzMenuItem,
				this.windowsArrangeIconsMenuItem,
				this.toolStripSeparator11,
				this.windowsSplitMenuItem,
				this.windowsFreezePanesMenuItem});
			this.windowsMenu.Name = "windowsMenu";
			this.windowsMenu.Size = new System.Drawing.Size(63, 20);
			this.windowsMenu.Text = "&Windows";
			this.windowsMenu.DropDownOpening += new System.EventHandler(this.MainMenuItem_Opening);
			this.windowsMenu.DropDownOpened += new System.EventHandler(this.MainMenuItem_Opened);
			this.windowsMenu.DropDownClosed += new System.EventHandler(this.MainMenuItem_Closed);
			// 
			// windowsNewWindowMenuItem
			// 
			this.windowsNewWindowMenuItem.Name = "windowsNewWindowMenuItem";
			this.windowsNewWindowMenuItem.Size = new System.Drawing.Size(152, 22);
			this.windowsNewWindowMenuItem.Text = "&New Window";
			this.windowsNewWindowMenuItem.Click += new System.EventHandler(this.NewWindow_Click);
			// 
			// toolStripSeparator4
			// 
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			this.toolStripSeparator4.Size = new System.Drawing.Size(149, 6);
			// 
			// windowsCascadeMenuItem
			// 
			this.windowsCascadeMenuItem.Name = "windowsCascadeMenuItem";
			this.windowsCascadeMenuItem.Size = new System.Drawing.Size(152, 22);
			this.windowsCascadeMenuItem.Text = "&Cascade";
			this.windowsCascadeMenuItem.Click += new System.EventHandler(this.Cascade_Click);
			// 
			// windowsTileVertMenuItem
			// 
			this.windowsTileVertMenuItem.Name = "windowsTileVertMenuItem";
			this.windowsTileVertMenuItem.Size = new System.Drawing.Size(152, 22);
			this.windowsTileVertMenuItem.Text = "Tile &Vertical";
			this.windowsTileVertMenuItem.Click += new System.EventHandler(this.TileVertical_Click);
			// 
			// windowsTileHorzMenuItem
			// 
			this.windowsTileHorzMenuItem.Name = "windowsTileHorzMenuItem";
			this.windowsTileHorzMenuItem.Size = new System.Drawing.Size(152, 22);
			this.windowsTileHorzMenuItem.Text = "Tile &Horizontal";
			this.windowsTileHorzMenuItem.Click += new System.EventHandler(this.TileHorizontal_Click);
			// 
			// windowsArrangeIconsMenuItem
			// 
			this.windowsArrangeIconsMenuItem.Name = "windowsArrangeIconsMenuItem";
			this.windowsArrangeIconsMenuItem.Size = new System.Drawing.Size(152, 22);
			this.windowsArrangeIconsMenuItem.Text = "&Arrange Icons";
			this.windowsArrangeIconsMenuItem.Click += new System.EventHandler(this.ArrangeIcons_Click);
			// 
			// toolStripSeparator11
			// 
			this.toolStripSeparator11.Name = "toolStripSeparator11";
			this.toolStripSeparator11.Size = new System.Drawing.Size(149, 6);
			// 
			// windowsSplitMenuItem
			// 
			this.windowsSplitMenuItem.Name = "windowsSplitMenuItem";
			this.windowsSplitMenuItem.Size = new System.Drawing.Size(152, 22);
			this.windowsSplitMenuItem.Text = "&Split";
			this.windowsSplitMenuItem.Click += new System.EventHandler(this.Split_Click);
			// 
			// windowsFreezePanesMenuItem
			// 
			this.windowsFreezePanesMenuItem.Name = "windowsFreezePanesMenuItem";
			this.windowsFreezePanesMenuItem.Size = new System.Drawing.Size(152, 22);
			this.windowsFreezePanesMenuItem.Text = "&Freeze Panes";
			this.windowsFreezePanesMenuItem.Click += new System.EventHandler(this.FreezePanes_Click);
			// 
			// helpMenu
			// 
			this.helpMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.helpContentsMenuItem,
				this.helpIndexMenuItem,
				this.helpSearchMenuItem,
				this.helpBuyNowMenuItem,
				this.helpAboutMenuItem});
			this.helpMenu.Name = "helpMenu";
			this.helpMenu.Size = new System.Drawing.Size(41, 20);
			this.helpMenu.Text = "&Help";
			this.helpMenu.DropDownOpening += new System.EventHandler(this.MainMenuItem_Opening);
			this.helpMenu.DropDownOpened += new System.EventHandler(this.MainMenuItem_Opened);
			this.helpMenu.DropDownClosed += new System.EventHandler(this.MainMenuItem_Closed);
			// 
			// helpContentsMenuItem
			// 
			this.helpContentsMenuItem.Name = "helpContentsMenuItem";
			this.helpContentsMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F1;
			this.helpContentsMenuItem.Size = new System.Drawing.Size(197, 22);
			this.helpContentsMenuItem.Text = "&Contents";
			this.helpContentsMenuItem.Click += new System.EventHandler(this.HelpContents_Click);
			// 
			// helpIndexMenuItem
			// 
			this.helpIndexMenuItem.Image = Resources.helpIndex_Image;
			this.helpIndexMenuItem.ImageTransparentColor = System.Drawing.Color.Black;
			this.helpIndexMenuItem.Name = "helpIndexMenuItem";
			this.helpIndexMenuItem.Size = new System.Drawing.Size(197, 22);
			this.helpIndexMenuItem.Text = "&Index";
			this.helpIndexMenuItem.Click += new System.EventHandler(this.HelpIndex_Click);
			// 
			// helpSearchMenuItem
			// 
			this.helpSearchMenuItem.Image = Resources.helpSearch_Image;
			this.helpSearchMenuItem.ImageTransparentColor = System.Drawing.Color.Black;
			this.helpSearchMenuItem.Name = "helpSearchMenuItem";
			this.helpSearchMenuItem.Size = new System.Drawing.Size(197, 22);
			this.helpSearchMenuItem.Text = "&Search";
			this.helpSearchMenuItem.Click += new System.EventHandler(this.HelpSearch_Click);
			// 
			// helpBuyNowMenuItem
			// 
			this.helpBuyNowMenuItem.Name = "helpBuyNowMenuItem";
			this.helpBuyNowMenuItem.Size = new System.Drawing.Size(197, 22);
			this.helpBuyNowMenuItem.Text = "&Buy Now...";
			this.helpBuyNowMenuItem.Click += new System.EventHandler(this.HelpBuyNow_Click);
			// 
			// helpAboutMenuItem
			// 
			this.helpAboutMenuItem.Name = "helpAboutMenuItem";
			this.helpAboutMenuItem.Size = new System.Drawing.Size(197, 22);
			this.helpAboutMenuItem.Text = "&About SpreadsheetGear...";
			this.helpAboutMenuItem.Click += new System.EventHandler(this.HelpAbout_Click);
			// 
			// toolStripStandard
			// 
			this.toolStripStandard.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.newToolStripButton,
				this.openToolStripButton,
				this.saveToolStripButton,
				this.toolStripSeparatorPrint,
				this.printToolStripButton,
				this.printPreviewToolStripButton,
				this.toolStripSeparator13,
				this.cutToolStripButton,
				this.copyToolStripButton,
				this.pasteToolStripButton,
				this.toolStripSeparator2,
				this.undoToolStripButton,
				this.redoToolStripButton,
				this.toolStripSeparator14,
				this.helpToolStripButton});
			this.toolStripStandard.Location = new System.Drawing.Point(0, 24);
			this.toolStripStandard.Name = "toolStripStandard";
			this.toolStripStandard.Size = new System.Drawing.Size(632, 25);
			this.toolStripStandard.TabIndex = 1;
			this.toolStripStandard.Text = "ToolStrip";
			// 
			// newToolStripButton
			// 
			this.newToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.newToolStripButton.Image = Resources.fileNew_Image;
			this.newToolStripButton.ImageTransparentColor = System.Drawing.Color.Black;
			this.newToolStripButton.Name = "newToolStripButton";
			this.newToolStripButton.Size = new System.Drawing.Size(23, 22);
			this.newToolStripButton.Text = "New";
			this.newToolStripButton.Click += new System.EventHandler(this.New_Click);
			// 
			// openToolStripButton
			// 
			this.openToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.openToolStripButton.Image = Resources.fileOpen_Image;
			this.openToolStripButton.ImageTransparentColor = System.Drawing.Color.Black;
			this.openToolStripButton.Name = "openToolStripButton";
			this.openToolStripButton.Size = new System.Drawing.Size(23, 22);
			this.openToolStripButton.Text = "Open";
			this.openToolStripButton.Click += new System.EventHandler(this.Open_Click);
			// 
			// saveToolStripButton
			// 
			this.saveToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.saveToolStripButton.Image = Resources.fileSave_Image;
			this.saveToolStripButton.ImageTransparentColor = System.Drawing.Color.Black;
			this.saveToolStripButton.Name = "saveToolStripButton";
			this.saveToolStripButton.Size = new System.Drawing.Size(23, 22);
			this.saveToolStripButton.Text = "Save";
			this.saveToolStripButton.Click += new System.EventHandler(this.Save_Click);
			// 
			// toolStripSeparatorPrint
			// 
			this.toolStripSeparatorPrint.Name = "toolStripSeparatorPrint";
			this.toolStripSeparatorPrint.Size = new System.Drawing.Size(6, 25);
			// 
			// printToolStripButton
			// 
			this.printToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.printToolStripButton.Image = Resources.filePrint_Image;
			this.printToolStripButton.ImageTransparentColor = System.Drawing.Color.Black;
			this.printToolStripButton.Name = "printToolStripButton";
			this.printToolStripButton.Size = new System.Drawing.Size(23, 22);
			this.printToolStripButton.Text = "Print";
			this.printToolStripButton.Click += new System.EventHandler(this.PrintSheet_Click);
			// 
			// printPreviewToolStripButton
			// 
			this.printPreviewToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.printPreviewToolStripButton.Image = Resources.filePrintPreview_Image;
			this.printPreviewToolStripButton.ImageTransparentColor = System.Drawing.Color.Black;
			this.printPreviewToolStripButton.Name = "printPreviewToolStripButton";
			this.printPreviewToolStripButton.Size = new System.Drawing.Size(23, 22);
			this.printPreviewToolStripButton.Text = "Print Preview";
			this.printPreviewToolStripButton.Click += new System.EventHandler(this.PrintPreviewSheet_Click);
			// 
			// toolStripSeparator13
			// 
			this.toolStripSeparator13.Name = "toolStripSeparator13";
			this.toolStripSeparator13.Size = new System.Drawing.Size(6, 25);
			// 
			// cutToolStripButton
			// 
			this.cutToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.cutToolStripButton.Image = Resources.editCut_Image;
			this.cutToolStripButton.ImageTransparentColor = System.Drawing.Color.Black;
			this.cutToolStripButton.Name = "cutToolStripButton";
			this.cutToolStripButton.Size = new System.Drawing.Size(23, 22);
			this.cutToolStripButton.Text = "Cut";
			this.cutToolStripButton.Click += new System.EventHandler(this.Cut_Click);
			// 
			// copyToolStripButton
			// 
			this.copyToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.copyToolStripButton.Image = Resources.editCopy_Image;
			this.copyToolStripButton.ImageTransparentColor = System.Drawing.Color.Black;
			this.copyToolStripButton.Name = "copyToolStripButton";
			this.copyToolStripButton.Size = new System.Drawing.Size(23, 22);
			this.copyToolStripButton.Text = "Copy";
			this.copyToolStripButton.Click += new System.EventHandler(this.Copy_Click);
			// 
			// pasteToolStripButton
			// 
			this.pasteToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.pasteToolStripButton.Image = Resources.editPaste_Image;
			this.pasteToolStripButton.ImageTransparentColor = System.Drawing.Color.Black;
			this.pasteToolStripButton.Name = "pasteToolStripButton";
			this.pasteToolStripButton.Size = new System.Drawing.Size(23, 22);
			this.pasteToolStripButton.Text = "Paste";
			this.pasteToolStripButton.Click += new System.EventHandler(this.Paste_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
			// 
			// undoToolStripButton
			// 
			this.undoToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.undoToolStripButton.Image = Resources.editUndo_Image;
			this.undoToolStripButton.ImageTransparentColor = System.Drawing.Color.Black;
			this.undoToolStripButton.Name = "undoToolStripButton";
			this.undoToolStripButton.Size = new System.Drawing.Size(23, 22);
			this.undoToolStripButton.Text = "Undo";
			this.undoToolStripButton.Click += new System.EventHandler(this.Undo_Click);
			// 
			// redoToolStripButton
			// 
			this.redoToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.redoToolStripButton.Image = Resources.editRedo_Image;
			this.redoToolStripButton.ImageTransparentColor = System.Drawing.Color.Black;
			this.redoToolStripButton.Name = "redoToolStripButton";
			this.redoToolStripButton.Size = new System.Drawing.Size(23, 22);
			this.redoToolStripButton.Text = "Redo";
			this.redoToolStripButton.Click += new System.EventHandler(this.Redo_Click);
			// 
			// toolStripSeparator14
			// 
			this.toolStripSeparator14.Name = "toolStripSeparator14";
			this.toolStripSeparator14.Size = new System.Drawing.Size(6, 25);
			// 
			// helpToolStripButton
			// 
			this.helpToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.helpToolStripButton.Image = Resources.help_Image;
			this.helpToolStripButton.ImageTransparentColor = System.Drawing.Color.Black;
			this.helpToolStripButton.Name = "helpToolStripButton";
			this.helpToolStripButton.Size = new System.Drawing.Size(23, 22);
			this.helpToolStripButton.Text = "Help";
			// 
			// statusStrip
			// 
			this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.toolStripStatusLabel});
			this.statusStrip.Location = new System.Drawing.Point(0, 429);
			this.statusStrip.Name = "statusStrip";
			this.statusStrip.Size = new System.Drawing.Size(632, 22);
			this.statusStrip.TabIndex = 4;
			this.statusStrip.Text = "StatusStrip";
			// 
			// toolStripStatusLabel
			// 
			this.toolStripStatusLabel.Name = "toolStripStatusLabel";
			this.toolStripStatusLabel.Size = new System.Drawing.Size(38, 17);
			this.toolStripStatusLabel.Text = "Ready";
			// 
			// toolStripFormat
			// 
			this.toolStripFormat.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.boldToolStripButton,
				this.italicToolStripButton});
			this.toolStripFormat.Location = new System.Drawing.Point(0, 49);
			this.toolStripFormat.Name = "toolStripFormat";
			this.toolStripFormat.Size = new System.Drawing.Size(632, 25);
			this.toolStripFormat.TabIndex = 2;
			// 
			// boldToolStripButton
			// 
			this.boldToolStripButton.CheckOnClick = true;
			this.boldToolStripButton.ImageTransparentColor = System.Drawing.Color.Black;
			this.boldToolStripButton.Name = "boldToolStripButton";
			this.boldToolStripButton.Size = new System.Drawing.Size(32, 22);
			this.boldToolStripButton.Text = "Bold";
			this.boldToolStripButton.Click += new System.EventHandler(this.Bold_Click);
			// 
			// italicToolStripButton
			// 
			this.italicToolStripButton.CheckOnClick = true;
			this.italicToolStripButton.ImageTransparentColor = System.Drawing.Color.Black;
			this.italicToolStripButton.Name = "italicToolStripButton";
			this.italicToolStripButton.Size = new System.Drawing.Size(33, 22);
			this.italicToolStripButton.Text = "Italic";
			this.italicToolStripButton.Click += new System.EventHandler(this.Italic_Click);
			// 
			// formulaBar
			// 
			this.formulaBar.Dock = System.Windows.Forms.DockStyle.Top;
			this.formulaBar.Location = new System.Drawing.Point(0, 74);
			this.formulaBar.Name = "formulaBar";
			this.formulaBar.Size = new System.Drawing.Size(632, 27);
			this.formulaBar.TabIndex = 3;
			this.formulaBar.TabStop = false;
			// 
			// fileSavePasswordMenuItem
			// 
			this.fileSavePasswordMenuItem.Name = "fileSavePasswordMenuItem";
			this.fileSavePasswordMenuItem.Size = new System.Drawing.Size(179, 22);
			this.fileSavePasswordMenuItem.Text = "Save &with Password...";
			this.fileSavePasswordMenuItem.Click += new System.EventHandler(this.SavePassword_Click);
			// 
			// WorkbookDesigner
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(632, 451);
			this.Controls.Add(this.statusStrip);
			this.Controls.Add(this.formulaBar);
			this.Controls.Add(this.toolStripFormat);
			this.Controls.Add(this.toolStripStandard);
			this.Controls.Add(this.menuStrip);
			this.IsMdiContainer = true;
			this.Location = new System.Drawing.Point(100, 100);
			this.MainMenuStrip = this.menuStrip;
			this.Name = "WorkbookDesigner";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "SpreadsheetGear Workbook Designer";
			this.Load += new System.EventHandler(this.Form_Load);
			this.SizeChanged += new System.EventHandler(this.Form_SizeChanged);
			this.Shown += new System.EventHandler(this.Form_Shown);
			this.Activated += new System.EventHandler(this.Form_Activated);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form_Closed);
			this.MdiChildActivate += new System.EventHandler(this.Form_MDIChildActivate);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form_Closing);
			this.LocationChanged += new System.EventHandler(this.Form_LocationChanged);
			this.menuStrip.ResumeLayout(false);
			this.menuStrip.PerformLayout();
			this.toolStripStandard.ResumeLayout(false);
			this.toolStripStandard.PerformLayout();
			this.statusStrip.ResumeLayout(false);
			this.statusStrip.PerformLayout();
			this.toolStripFormat.ResumeLayout(false);
			this.toolStripFormat.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion Designer
	}
}
