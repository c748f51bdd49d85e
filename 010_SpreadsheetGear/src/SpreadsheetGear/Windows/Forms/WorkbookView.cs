using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using SpreadsheetGear.Commands;
using SpreadsheetGear.Printing;
using SpreadsheetGear.Shapes;

namespace SpreadsheetGear.Windows.Forms
{
	/// <summary>
	/// The Windows Forms control that shows the active workbook of a workbook set and lets the user
	/// select, edit and format it. All work on the workbook goes through the workbook set's lock and
	/// command manager, so edits made here can be undone.
	/// </summary>
	[ToolboxItem(true)]
	public partial class WorkbookView : UserControl, global::IWorkbookWindow, IWorkbookView, ControlOwner, ContextMenuOwner
	{
		#region Construction

		public WorkbookView()
		{
			InitializeComponent();
			_cellMenu = new CellContextMenu(this);
			_cellMenu.InitializeComponent(components);
			ContextMenuStrip = _cellMenu.ContextMenu;
			_settings = new HostSettings();
			_toolTips = new WorkbookToolTipManager(this);
			_integration = new DesignerIntegration();
			_editorHost = new EditorHost(this);
			_interaction = new CursorTracker(this);
			_sheetStrip = new SheetTabs(this);
			_sheetStrip.SetActive(true);
			_primaryView = new ឮ(this);
			_dialogManagerDelegate = new WorkbookAdapter(this);
			_allowEditCommands = true;
			_allowChartExplorer = true;
			_allowRangeExplorer = true;
			_allowShapeExplorer = true;
			_allowWorkbookDesigner = true;
			_allowWorkbookExplorer = true;
		}

		/// <summary>
		/// A view of the active workbook of the given workbook set.
		/// </summary>
		public WorkbookView(IWorkbookSet workbookSet)
			: this()
		{
			ActiveWorkbookSet = workbookSet;
		}

		/// <summary>
		/// A view of the given workbook.
		/// </summary>
		public WorkbookView(IWorkbook workbook)
			: this()
		{
			ActiveWorkbook = workbook;
		}

		#endregion

		#region Events

		public event ActiveTabChangedEventHandler ActiveTabChanged;
		public event ActiveTabChangingEventHandler ActiveTabChanging;
		public event CellBeginEditEventHandler CellBeginEdit;
		public event CellCancelEditEventHandler CellCancelEdit;
		public event CellEndEditEventHandler CellEndEdit;
		public event RangeSelectionChangedEventHandler RangeSelectionChanged;
		public event RangeSelectionChangingEventHandler RangeSelectionChanging;
		public event ShapeActionEventHandler ShapeAction;
		public event ShowErrorEventHandler ShowError;

		#endregion

		#region Workbook set and workbook

		/// <summary>
		/// The workbook set shown. Read before one was given, it is made from WorkbookSetState with
		/// one new workbook in it, as a view dropped on a form starts.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IWorkbookSet ActiveWorkbookSet
		{
			get
			{
				if (_workbookSet == null && !DesignMode && !Disposing && !IsDisposed)
				{
					IWorkbookSet workbookSet = Factory.GetWorkbookSet(GetStateCulture());
					workbookSet.GetLock();
					try
					{
						workbookSet.Workbooks.Add();
					}
					finally
					{
						workbookSet.ReleaseLock();
					}
					AttachWorkbookSet(workbookSet);
				}
				return _workbookSet;
			}
			set
			{
				if (value != _workbookSet)
					AttachWorkbookSet(value);
			}
		}

		/// <summary>
		/// The workbook shown; null when the set holds none. Setting a workbook of another set shows
		/// that set.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IWorkbook ActiveWorkbook
		{
			get
			{
				IWorkbookSet workbookSet = ActiveWorkbookSet;
				if (workbookSet == null)
					return null;
				workbookSet.GetLock();
				try
				{
					if (_workbook == null || !workbookSet.Workbooks.Contains(_workbook))
						_workbook = workbookSet.Workbooks.Count > 0 ? workbookSet.Workbooks[0] : null;
					return _workbook;
				}
				finally
				{
					workbookSet.ReleaseLock();
				}
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");
				if (value.WorkbookSet != _workbookSet)
					AttachWorkbookSet(value.WorkbookSet);
				_workbook = value;
				OnViewChanged();
			}
		}

		/// <summary>
		/// The culture of the workbook set this view makes for itself, kept as "Culture=name"; an
		/// empty state means the current culture.
		/// </summary>
		[Browsable(false)]
		public string WorkbookSetState
		{
			get
			{
				CultureInfo culture = _workbookSet != null ? _workbookSet.Culture : GetStateCulture();
				return CultureStateKey + culture.Name;
			}
			set
			{
				_workbookSetState = value;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ISheet ActiveSheet
		{
			get
			{
				IWorkbook workbook = ActiveWorkbook;
				if (workbook == null)
					return null;
				GetLock();
				try
				{
					return workbook.ActiveSheet;
				}
				finally
				{
					ReleaseLock();
				}
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");
				GetLock();
				try
				{
					if (value.Workbook != ActiveWorkbook)
						ActiveWorkbook = value.Workbook;
					if (value != ActiveSheet && RaiseActiveTabChanging(value))
					{
						value.Select();
						OnActiveTabChanged(value);
					}
				}
				finally
				{
					ReleaseLock();
				}
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IWorksheet ActiveWorksheet
		{
			get { return ActiveSheet as IWorksheet; }
			set { ActiveSheet = value; }
		}

		[Browsable(false)]
		public IChartSheet ActiveChartSheet
		{
			get { return ActiveSheet as IChartSheet; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int ActiveTabIndex
		{
			get
			{
				ISheet sheet = ActiveSheet;
				return sheet == null ? -1 : sheet.Index;
			}
			set
			{
				IWorkbook workbook = ActiveWorkbook;
				if (workbook == null || value < 0 || value >= workbook.Sheets.Count)
					throw new ArgumentOutOfRangeException("value");
				ActiveSheet = workbook.Sheets[value];
			}
		}

		[Browsable(false)]
		public IWorkbookWindowInfo ActiveWorkbookWindowInfo
		{
			get
			{
				IWorkbook workbook = ActiveWorkbook;
				if (workbook == null)
					return null;
				GetLock();
				try
				{
					return workbook.WindowInfo;
				}
				finally
				{
					ReleaseLock();
				}
			}
		}

		[Browsable(false)]
		public IWorksheetWindowInfo ActiveWorksheetWindowInfo
		{
			get
			{
				IWorksheet worksheet = ActiveWorksheet;
				return worksheet == null ? null : worksheet.WindowInfo;
			}
		}

		[Browsable(false)]
		public IRange ActiveCell
		{
			get
			{
				IWorksheetWindowInfo windowInfo = ActiveWorksheetWindowInfo;
				return windowInfo == null ? null : windowInfo.ActiveCell;
			}
		}

		/// <summary>
		/// The selected cells of the active worksheet; setting it selects the range and makes its
		/// first cell active.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IRange RangeSelection
		{
			get
			{
				IWorksheetWindowInfo windowInfo = ActiveWorksheetWindowInfo;
				return windowInfo == null ? null : windowInfo.RangeSelection;
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");
				GetLock();
				try
				{
					if (value.Worksheet != ActiveWorksheet)
						ActiveSheet = value.Worksheet;
					if (RaiseRangeSelectionChanging(value))
						value.Select();
				}
				finally
				{
					ReleaseLock();
				}
				CheckSelectionChanged();
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IShapeRange ShapeSelection
		{
			get
			{
				IWorksheetWindowInfo windowInfo = ActiveWorksheetWindowInfo;
				return windowInfo == null ? null : windowInfo.ShapeSelection;
			}
			set
			{
				IWorksheetWindowInfo windowInfo = ActiveWorksheetWindowInfo;
				if (windowInfo != null)
					windowInfo.ShapeSelection = value;
			}
		}

		[Browsable(false)]
		public CommandManager ActiveCommandManager
		{
			get
			{
				PanelContext uiManager = ActiveUIManagerInternal;
				return uiManager == null ? null : uiManager.GetCommandManager();
			}
		}

		/// <summary>
		/// The formula bar that shows and edits the active cell of this view.
		/// </summary>
		[DefaultValue(null)]
		public FormulaBar FormulaBar
		{
			get { return _formulaBar; }
			set
			{
				if (_formulaBar == value)
					return;
				if (_formulaBar != null)
					_formulaBar.Attach(null);
				_formulaBar = value;
				if (_formulaBar != null)
					_formulaBar.Attach(this);
			}
		}

		#endregion

		#region Options

		[DefaultValue(true)]
		public bool AllowChartExplorer { get { return _allowChartExplorer; } set { _allowChartExplorer = value; } }

		[DefaultValue(true)]
		public bool AllowEditCommands { get { return _allowEditCommands; } set { _allowEditCommands = value; } }

		[DefaultValue(true)]
		public bool AllowRangeExplorer { get { return _allowRangeExplorer; } set { _allowRangeExplorer = value; } }

		[DefaultValue(true)]
		public bool AllowShapeExplorer { get { return _allowShapeExplorer; } set { _allowShapeExplorer = value; } }

		[DefaultValue(true)]
		public bool AllowWorkbookDesigner { get { return _allowWorkbookDesigner; } set { _allowWorkbookDesigner = value; } }

		[DefaultValue(true)]
		public bool AllowWorkbookExplorer { get { return _allowWorkbookExplorer; } set { _allowWorkbookExplorer = value; } }

		/// <summary>
		/// Whether the workbook set recalculates in the background.
		/// </summary>
		[DefaultValue(false)]
		public bool BackgroundCalculation
		{
			get
			{
				IWorkbookSet workbookSet = ActiveWorkbookSet;
				return workbookSet != null && workbookSet.BackgroundCalculation;
			}
			set
			{
				IWorkbookSet workbookSet = ActiveWorkbookSet;
				if (workbookSet == null)
					return;
				GetLock();
				try
				{
					workbookSet.BackgroundCalculation = value;
				}
				finally
				{
					ReleaseLock();
				}
			}
		}

		/// <summary>
		/// The address of the selection as the name box shows it.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string DisplayReference
		{
			get
			{
				IRange cell = ActiveCell;
				return cell == null ? "" : cell.GetAddress(false, false, ReferenceStyle.A1, false, null);
			}
			set
			{
				Goto(value);
			}
		}

		/// <summary>
		/// The defined name that covers the selection, or its address when none does.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string DisplayReferenceName
		{
			get
			{
				IRange selection = RangeSelection;
				IWorkbook workbook = ActiveWorkbook;
				if (selection != null && workbook != null)
				{
					string address = selection.GetAddress(true, true, ReferenceStyle.A1, true, null);
					foreach (IName name in workbook.Names)
					{
						if (string.Equals(name.RefersTo, "=" + address, StringComparison.OrdinalIgnoreCase))
							return name.Name;
					}
				}
				return DisplayReference;
			}
			set
			{
				Goto(value);
			}
		}

		internal WorkbookControlType ControlType
		{
			get { return WorkbookControlType.WindowsForms; }
		}

		#endregion

		#region Locking

		public void GetLock()
		{
			IWorkbookSet workbookSet = ActiveWorkbookSet;
			if (workbookSet != null)
				workbookSet.GetLock();
		}

		public void ReleaseLock()
		{
			IWorkbookSet workbookSet = ActiveWorkbookSet;
			if (workbookSet != null)
				workbookSet.ReleaseLock();
		}

		public int UnwindLock()
		{
			IWorkbookSet workbookSet = ActiveWorkbookSet;
			return workbookSet == null ? 0 : workbookSet.UnwindLock();
		}

		public void RewindLock(int rewindCount)
		{
			IWorkbookSet workbookSet = ActiveWorkbookSet;
			if (workbookSet != null)
				workbookSet.RewindLock(rewindCount);
		}

		#endregion

		#region Commands

		public void Copy()
		{
			IRange selection = RangeSelection;
			if (selection != null)
				ExecuteCommand(new CommandRange.Copy(selection));
		}

		public void Cut()
		{
			IRange selection = RangeSelection;
			if (selection != null && _allowEditCommands)
				ExecuteCommand(new CommandRange.Cut(selection));
		}

		public void Paste()
		{
			IRange selection = RangeSelection;
			if (selection != null && _allowEditCommands)
				ExecuteCommand(new CommandRange.Paste(selection));
		}

		public void PasteSpecial(PasteType pasteType, PasteOperation pasteOperation, bool skipBlanks, bool transpose)
		{
			IRange selection = RangeSelection;
			if (selection != null && _allowEditCommands)
				ExecuteCommand(new CommandRange.PasteSpecial(selection, pasteType, pasteOperation, skipBlanks, transpose));
		}

		public void Print(bool showPrintDialog)
		{
			Print(PrintWhat.Sheet, showPrintDialog);
		}

		public void Print(PrintWhat printWhat, bool showPrintDialog)
		{
			RunPrint(printWhat, false, showPrintDialog);
		}

		public void PrintPreview()
		{
			PrintPreview(PrintWhat.Sheet);
		}

		public void PrintPreview(PrintWhat printWhat)
		{
			RunPrint(printWhat, true, false);
		}

		/// <summary>
		/// Printing needs a worksheet or a chart sheet to print from.
		/// </summary>
		internal bool CanPrintSheet
		{
			get
			{
				ISheet sheet = ActiveSheet;
				return sheet != null && ActiveCommandManager != null;
			}
		}

		/// <summary>
		/// Runs a command for this view: the command manager keeps it for undo and the view repaints
		/// afterwards. False when the command fails or there is nothing to run it on.
		/// </summary>
		public bool ExecuteCommand(Command command)
		{
			CommandManager manager = ActiveCommandManager;
			if (command == null || manager == null)
				return false;
			command.WorkbookView = this;
			bool result = manager.Execute(command);
			RefreshView();
			CheckSelectionChanged();
			return result;
		}

		private void RunPrint(PrintWhat printWhat, bool printPreview, bool showPrintDialog)
		{
			CommandManager manager = ActiveCommandManager;
			ISheet sheet = ActiveSheet;
			if (manager == null || sheet == null)
				return;
			Command command = manager.CreateCommandPrint(sheet, printWhat, printPreview, showPrintDialog);
			if (command != null)
				ExecuteCommand(command);
		}

		/// <summary>
		/// Selects the cells a reference or defined name stands for, on whatever sheet they are,
		/// and scrolls them into view.
		/// </summary>
		internal bool Goto(string reference)
		{
			if (reference == null || reference.Trim().Length == 0)
				return false;
			GetLock();
			try
			{
				ISheet sheet = ActiveSheet;
				if (sheet == null)
					return false;
				IRange range = null;
				try
				{
					range = sheet.EvaluateRange(reference.Trim());
				}
				catch (Exception)
				{
					range = null;
				}
				if (range == null)
				{
					((IDialogManagerDelegate)_dialogManagerDelegate).ShowError("Reference is not valid.");
					return false;
				}
				RangeSelection = range;
				ShapeOwner sheetOwner = _session == null ? null : _session.PanTracker as ShapeOwner;
				if (sheetOwner != null)
					sheetOwner.ScrollToRange(range, UpdateFlags.Scroll | UpdateFlags.Selection);
				return true;
			}
			finally
			{
				ReleaseLock();
			}
		}

		#endregion

		#region Update

		public void BeginUpdate()
		{
			_updateCount++;
		}

		public void EndUpdate()
		{
			if (_updateCount > 0 && --_updateCount == 0)
				RefreshView();
		}

		/// <summary>
		/// Repaints the view unless an update is open; a new active sheet gets its view model
		/// first. The shapes are enumerated again but keep their controls.
		/// </summary>
		public void RefreshView()
		{
			UpdateSheetModel();
			PanTracker model = _session == null ? null : _session.PanTracker;
			if (model != null)
				model.RefreshPanes(DirtyFlags.All, DisplayFlags.Flag0 | DisplayFlags.Flag1 | DisplayFlags.Flag2, ViewOptions.AllOptions);
			if (_sheetStrip != null)
				_sheetStrip.MarkDirty();
			if (_updateCount == 0)
				Invalidate(true);
			if (_formulaBar != null)
				_formulaBar.UpdateFromView();
		}

		public void RefreshLayout()
		{
			LayoutGrid();
			RefreshView();
		}

		#endregion

		#region Internal members used by the parts of the view

		internal PanelContext ActiveUIManagerInternal
		{
			get
			{
				IWorkbookSet workbookSet = ActiveWorkbookSet;
				return workbookSet == null ? null : PanelContext.GetUIManager(workbookSet);
			}
		}

		internal DesignerIntegration Integration
		{
			get { return _integration; }
		}

		internal EditSession Session
		{
			get { return _session; }
		}

		internal bool IsEditing
		{
			get { return _session != null && _session.GetEditManager().IsEditing; }
		}

		/// <summary>
		/// Message boxes and error messages of this view go through it: ShowError, then the box
		/// unless the host handled the error.
		/// </summary>
		internal WorkbookAdapter DialogManagerDelegate
		{
			get { return _dialogManagerDelegate; }
		}

		/// <summary>
		/// Raises ShowError so the host can replace or take over the error box.
		/// </summary>
		internal ShowErrorEventArgs FireShowError(string caption, string message)
		{
			ShowErrorEventArgs args = new ShowErrorEventArgs();
			args.Caption = caption;
			args.Message = message;
			if (ShowError != null)
				ShowError(this, args);
			return args;
		}

		/// <summary>
		/// An error of a control on the sheet: ShowError, then the error box unless handled.
		/// </summary>
		internal void FireShowError(Exception error)
		{
			((IDialogManagerDelegate)_dialogManagerDelegate).ShowError(error.Message);
		}

		internal void FireShapeAction(IShape shape, ShapeActionType shapeActionType, Control control)
		{
			if (ShapeAction != null)
				ShapeAction(this, new ShapeActionEventArgs(shape, shapeActionType, control));
		}

		internal void HandleMouseWheel(MouseEventArgs e)
		{
			OnMouseWheel(e);
		}

		internal void HandleMouseDown(MouseEventArgs e)
		{
			OnMouseDown(e);
		}

		/// <summary>
		/// Raises CellBeginEdit; false when a handler cancels the edit. The entry is the handler's.
		/// </summary>
		internal bool RaiseCellBeginEdit(CellBeginEditReason reason, ref string entry)
		{
			if (CellBeginEdit == null)
				return true;
			CellBeginEditEventArgs e = new CellBeginEditEventArgs(reason);
			e.Entry = entry;
			CellBeginEdit(this, e);
			entry = e.Entry;
			return !e.Cancel;
		}

		/// <summary>
		/// Raises CellCancelEdit; false when a handler keeps the edit going.
		/// </summary>
		internal bool RaiseCellCancelEdit(IRange rangeSelection, IRange activeCell, ref string entry)
		{
			if (CellCancelEdit == null)
				return true;
			CellCancelEditEventArgs e = new CellCancelEditEventArgs(rangeSelection, activeCell);
			e.Entry = entry;
			CellCancelEdit(this, e);
			entry = e.Entry;
			return !e.Cancel;
		}

		/// <summary>
		/// Raises CellEndEdit; false when a handler refuses the entry, which stays in the editor.
		/// </summary>
		internal bool RaiseCellEndEdit(IRange rangeSelection, IRange activeCell, ref string entry)
		{
			if (CellEndEdit == null)
				return true;
			CellEndEditEventArgs e = new CellEndEditEventArgs(rangeSelection, activeCell);
			e.Entry = entry;
			CellEndEdit(this, e);
			entry = e.Entry;
			return !e.Cancel;
		}

		/// <summary>
		/// Raises RangeSelectionChanged when the selection differs from the one last reported.
		/// </summary>
		internal void CheckSelectionChanged()
		{
			GetLock();
			try
			{
				IRange selection = RangeSelection;
				string address = selection == null ? null : selection.Worksheet.Name + "!" + selection.Address;
				if (!string.Equals(address, _lastSelection))
				{
					_lastSelection = address;
					if (selection != null && RangeSelectionChanged != null)
						RangeSelectionChanged(this, new RangeSelectionChangedEventArgs(selection));
					if (_formulaBar != null)
						_formulaBar.UpdateFromView();
				}
			}
			finally
			{
				ReleaseLock();
			}
		}

		#endregion

		#region Windows Forms overrides

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (_session == null)
				return;
			ShapeOwner sheetOwner = _session.PanTracker as ShapeOwner;
			GetLock();
			try
			{
				using (ShapeRenderer renderer = _session.CreateRenderer(e.Graphics))
				{
					if (sheetOwner != null)
					{
						WorksheetPane.PaneList panes = sheetOwner.GetLayoutPanes();
						for (int i = 0; i < panes.Count; i++)
							panes[i].PaintBackground(renderer);
						// Each step lays the panes out and paints one layer: cells and headers,
						// selection, shapes, then the overlay and split bars.
						sheetOwner.HandleElementEvent(new ElementChangeArgs(StepMode.Value1, renderer));
						sheetOwner.HandleElementEvent(new ElementChangeArgs(StepMode.Value2, renderer));
						sheetOwner.HandleElementEvent(new ElementChangeArgs(StepMode.Value3, renderer));
						sheetOwner.HandleElementEvent(new ElementChangeArgs(StepMode.Value4, renderer));
					}
					_sheetStrip.RebuildIfDirty();
					// Rebuilt parts start with no bounds: the strip is placed again.
					_sheetStrip.Arrange(new CellBounds(_tabBounds.X, _tabBounds.Y, _tabBounds.Width, _tabBounds.Height));
					_sheetStrip.Draw(renderer);
				}
			}
			finally
			{
				ReleaseLock();
			}
		}

		/// <summary>
		/// The view taking the focus becomes the window the set's commands and panels act on.
		/// </summary>
		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);
			PanelContext uiManager = ActiveUIManagerInternal;
			if (uiManager != null)
				uiManager.SetActiveWindow(this);
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			LayoutGrid();
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (!Focused)
				Focus();
			if (HasSheetModel)
				_interaction.CompleteGesture(InputEventArgs.FromMouse(e));
			CheckSelectionChanged();
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (!HasSheetModel)
				return;
			GetLock();
			try
			{
				_interaction.HandleMove(InputEventArgs.FromMouse(e));
			}
			finally
			{
				ReleaseLock();
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (HasSheetModel)
				_interaction.HandleCancel(InputEventArgs.FromMouse(e));
			CheckSelectionChanged();
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			if (HasSheetModel)
				_interaction.HandleWheel(InputEventArgs.FromMouse(e));
		}

		protected override void OnMouseCaptureChanged(EventArgs e)
		{
			base.OnMouseCaptureChanged(e);
			_interaction.NotifyEvent(e);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			ViewState key = SpreadsheetUiHelpers.ToKeyEventState(e);
			GetLock();
			try
			{
				if (_session != null && _session.GetEditManager().IsEditing)
					_session.GetEditManager().OnKeyDown(this, key);
				else if (HasSheetModel)
					_session.GetKeyRouter().ForwardKeyDown(key);
				else if (_session != null)
					HandleKey(key);
			}
			finally
			{
				ReleaseLock();
			}
			SpreadsheetUiHelpers.ApplyKeyEventState(e, key);
			if (!e.Handled)
				base.OnKeyDown(e);
			CheckSelectionChanged();
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			ViewState key = SpreadsheetUiHelpers.ToKeyEventState(e);
			GetLock();
			try
			{
				if (HasSheetModel)
					_session.GetKeyRouter().ForwardKeyUp(key);
			}
			finally
			{
				ReleaseLock();
			}
			SpreadsheetUiHelpers.ApplyKeyEventState(e, key);
			if (!e.Handled)
				base.OnKeyUp(e);
		}

		/// <summary>
		/// A typed character starts an edit of the active cell with that character; while the
		/// view itself holds the edit, further characters go to the end of its text.
		/// </summary>
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);
			if (e.Handled || _session == null || char.IsControl(e.KeyChar) || !_allowEditCommands)
				return;
			EditManager manager = _session.GetEditManager();
			GetLock();
			try
			{
				if (manager.IsEditing)
					manager.OnTextEditorOperationCompleted(this, new EditState(manager.Text + e.KeyChar, true, -1));
				else if (HasSheetModel)
					_session.GetKeyRouter().ForwardCommand(new TextToken(e.KeyChar.ToString()));
				else if (manager.BeginEdit(false))
					manager.OnTextEditorOperationCompleted(this, new EditState(e.KeyChar.ToString(), true, -1));
			}
			finally
			{
				ReleaseLock();
			}
			e.Handled = manager.IsEditing;
		}

		protected override bool IsInputKey(Keys keyData)
		{
			switch (keyData & Keys.KeyCode)
			{
				case Keys.Left:
				case Keys.Right:
				case Keys.Up:
				case Keys.Down:
				case Keys.Tab:
				case Keys.Enter:
					return true;
			}
			return base.IsInputKey(keyData);
		}

		#endregion

		#region Private implementation

		private const string CultureStateKey = "Culture=";

		private CultureInfo GetStateCulture()
		{
			if (_workbookSetState != null && _workbookSetState.StartsWith(CultureStateKey))
			{
				try
				{
					return CultureInfo.GetCultureInfo(_workbookSetState.Substring(CultureStateKey.Length));
				}
				catch (ArgumentException)
				{
				}
			}
			return CultureInfo.CurrentCulture;
		}

		/// <summary>
		/// Takes the set's UI manager and command manager (making the command manager when the set
		/// has none yet) and starts a new editing session on it.
		/// </summary>
		private void AttachWorkbookSet(IWorkbookSet workbookSet)
		{
			CommandManager oldManager = ActiveCommandManagerFor(_workbookSet);
			if (oldManager != null)
			{
				_workbookSet.GetLock();
				try
				{
					oldManager.ClearCommands((global::IWorkbookWindow)this);
					oldManager.AttachWindow(this, false);
				}
				finally
				{
					_workbookSet.ReleaseLock();
				}
			}
			if (_workbookSet != null && PanelContext.GetUIManager(_workbookSet).GetActiveWindow() == this)
				PanelContext.GetUIManager(_workbookSet).SetActiveWindow(null);
			_workbookSet = workbookSet;
			_workbook = null;
			_session = null;
			if (workbookSet != null)
			{
				PanelContext uiManager = PanelContext.GetUIManager(workbookSet);
				workbookSet.GetLock();
				try
				{
					if (uiManager.GetCommandManager() == null)
						CommandManager.CreateCommandManager(workbookSet);
					uiManager.GetCommandManager().AttachWindow(this, true);
				}
				finally
				{
					workbookSet.ReleaseLock();
				}
				if (uiManager.GetActiveWindow() == null)
					uiManager.SetActiveWindow(this);
				_session = new EditSession(this, uiManager);
				_session.GetEditManager().CellEditor = new CellEditor(_session.GetEditManager());
				if (_formulaBar != null)
					_session.GetEditManager().LinkedEditor = _formulaBar;
			}
			OnViewChanged();
		}

		private bool HasSheetModel
		{
			get { return _session != null && _session.PanTracker != null; }
		}

		/// <summary>
		/// The view model follows the active sheet: a worksheet gets a worksheet model with its
		/// scroll bars, laid out at once; any other sheet shows no grid.
		/// </summary>
		private void UpdateSheetModel()
		{
			if (_session == null)
				return;
			IWorksheet worksheet = ActiveWorksheet;
			WorksheetWindow model = _session.PanTracker as WorksheetWindow;
			if (worksheet == null)
			{
				_session.PanTracker = null;
				_sheetWindows = null;
				return;
			}
			if (model != null && _sheetWindows != null && _sheetWindows.GetSheet() == worksheet)
				return;
			GetLock();
			try
			{
				_sheetWindows = new SheetWindowMap(this, worksheet);
				model = new WorksheetWindow(_session);
				model.SetScrollHandler(new WorksheetScroller(_editorHost));
				_session.PanTracker = model;
				model.RestoreViewState(_sheetWindows, new CellBounds(_session.GetLeft(), _session.GetTop(), _session.GetTotalWidth(), _session.GetBottom() - _session.GetTop()));
				LayoutGrid();
			}
			finally
			{
				ReleaseLock();
			}
		}

		private static CommandManager ActiveCommandManagerFor(IWorkbookSet workbookSet)
		{
			return workbookSet == null ? null : PanelContext.GetUIManager(workbookSet).GetCommandManager();
		}

		/// <summary>
		/// The grid takes the client area left of a vertical scroll bar and above a strip as high as
		/// a scroll bar, which holds the sheet tabs on its left part; the sheet's scroll handler then
		/// places the scroll bars.
		/// </summary>
		private void LayoutGrid()
		{
			if (_session == null)
				return;
			IWorkbookWindowInfo window = ActiveWorkbookWindowInfo;
			bool tabs = window == null || window.DisplayWorkbookTabs;
			bool horizontal = window == null || window.DisplayHorizontalScrollBar;
			bool vertical = window == null || window.DisplayVerticalScrollBar;
			int barHeight = SystemInformation.HorizontalScrollBarHeight;
			int barWidth = SystemInformation.VerticalScrollBarWidth;
			Rectangle client = ClientRectangle;
			int barTop = Math.Max(client.Top, client.Bottom - (tabs || horizontal ? barHeight : 0));
			_session.SetLayout(client.Left, client.Top, Math.Max(client.Left, client.Right - (vertical ? barWidth : 0)), barTop, barTop, barHeight, client.Left + client.Width / 2);
			if (_session.PanTracker != null)
			{
				// The panes (and the shapes' controls in them) are laid out again in the new grid,
				// and the bars are placed by the panes.
				_session.PanTracker.ClearPendingState();
				_editorHost.ApplySizing(0.5, barWidth, barHeight, tabs, horizontal, vertical);
			}
		}

		private void OnViewChanged()
		{
			_lastSelection = null;
			if (_session != null)
				_session.GetEditManager().Cancel();
			RefreshView();
			CheckSelectionChanged();
		}

		/// <summary>
		/// F2 edits the active cell, Delete clears its contents, and the arrow keys move the active
		/// cell, extending the selection with Shift.
		/// </summary>
		private void HandleKey(ViewState key)
		{
			EditManager manager = _session.GetEditManager();
			if (manager.IsEditing)
			{
				manager.OnKeyDown(this, key);
				return;
			}
			IRange cell = ActiveCell;
			if (cell == null)
				return;
			switch (key.Key)
			{
				case Key.F2:
					if (_allowEditCommands)
						manager.BeginEdit(true);
					key.Handled(true);
					break;
				case Key.Delete:
					if (_allowEditCommands)
						ExecuteCommand(new CommandRange.ClearContents(RangeSelection));
					key.Handled(true);
					break;
				case Key.Left:
					MoveSelection(0, -1, key.ᜄ());
					key.Handled(true);
					break;
				case Key.Right:
				case Key.Tab:
					MoveSelection(0, 1, key.ᜄ() && key.Key == Key.Right);
					key.Handled(true);
					break;
				case Key.Up:
					MoveSelection(-1, 0, key.ᜄ());
					key.Handled(true);
					break;
				case Key.Down:
				case Key.Enter:
					MoveSelection(1, 0, key.ᜄ() && key.Key == Key.Down);
					key.Handled(true);
					break;
			}
		}

		private void MoveSelection(int rows, int columns, bool extend)
		{
			GetLock();
			try
			{
				IWorksheetWindowInfo windowInfo = ActiveWorksheetWindowInfo;
				if (windowInfo == null)
					return;
				IRange cell = windowInfo.ActiveCell;
				IWorksheet sheet = cell.Worksheet;
				IWorkbookSet workbookSet = sheet.WorkbookSet;
				int row = Math.Max(0, Math.Min(workbookSet.MaxRows - 1, cell.Row + rows));
				int column = Math.Max(0, Math.Min(workbookSet.MaxColumns - 1, cell.Column + columns));
				IRange target = sheet.Cells[row, column];
				if (extend)
				{
					IRange anchor = _selectionAnchor != null && _selectionAnchor.Worksheet == sheet ? _selectionAnchor : cell;
					_selectionAnchor = anchor;
					IRange extended = sheet.Cells[Math.Min(anchor.Row, row), Math.Min(anchor.Column, column), Math.Max(anchor.Row, row), Math.Max(anchor.Column, column)];
					windowInfo.SetSelection(extended, anchor, 0);
				}
				else
				{
					_selectionAnchor = null;
					target.Select();
				}
			}
			finally
			{
				ReleaseLock();
			}
			RefreshView();
		}

		private bool RaiseActiveTabChanging(ISheet sheet)
		{
			if (ActiveTabChanging == null)
				return true;
			ActiveTabChangingEventArgs args = new ActiveTabChangingEventArgs(sheet, sheet.Index);
			ActiveTabChanging(this, args);
			return !args.Cancel;
		}

		private void OnActiveTabChanged(ISheet sheet)
		{
			if (ActiveTabChanged != null)
				ActiveTabChanged(this, new ActiveTabChangedEventArgs(sheet, sheet.Index));
			OnViewChanged();
		}

		private bool RaiseRangeSelectionChanging(IRange range)
		{
			if (RangeSelectionChanging == null)
				return true;
			RangeSelectionChangingEventArgs args = new RangeSelectionChangingEventArgs(range);
			RangeSelectionChanging(this, args);
			return !args.Cancel;
		}

		private IWorkbookSet _workbookSet;
		private IWorkbook _workbook;
		private string _workbookSetState;
		private FormulaBar _formulaBar;
		private WorkbookAdapter _dialogManagerDelegate;
		private EditSession _session;
		private CursorTracker _interaction;
		private EditorHost _editorHost;
		private WorkbookToolTipManager _toolTips;
		private HostSettings _settings;
		private DesignerIntegration _integration;
		private CellContextMenu _cellMenu;
		private IRange _selectionAnchor;
		private string _lastSelection;
		private int _updateCount;
		private bool _allowChartExplorer;
		private bool _allowEditCommands;
		private bool _allowRangeExplorer;
		private bool _allowShapeExplorer;
		private bool _allowWorkbookDesigner;
		private bool _allowWorkbookExplorer;

		#endregion
	}
}
