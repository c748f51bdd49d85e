using System;
using System.Windows.Forms;
using SpreadsheetGear.Commands;
using SpreadsheetGear.Printing;
using SpreadsheetGear.Shapes;

namespace SpreadsheetGear.Windows.Forms
{
	/// <summary>
	/// The view as the rest of the component sees it: IWorkbookWindow, whose Core members read the
	/// same state as their public twins, and IWorkbookView for the designer.
	/// </summary>
	public partial class WorkbookView
	{
		#region IControlHost, IUiThreadTarget

		ControlRenderState IControlHost.UIThread
		{
			get { return _uiThread; }
			set { _uiThread = value; }
		}

		void IControlHost.BeginInvoke(Delegate method, object[] args)
		{
			BeginInvoke(method, args);
		}

		void IUiThreadTarget.BeginInvoke(Delegate method, object[] args)
		{
			BeginInvoke(method, args);
		}

		void IControlHost.Focus()
		{
			Focus();
		}

		/// <summary>
		/// The view shows the input message of a validated cell when it is selected.
		/// </summary>
		bool IControlHost.ShowsInputMessages()
		{
			return true;
		}

		bool IUiThreadTarget.IsThreadBound()
		{
			return true;
		}

		bool IUiThreadTarget.IsFocused
		{
			get { return Focused; }
		}

		FloatVector2 IUiThreadTarget.GetDispatcher()
		{
			return _dispatcher;
		}

		void IUiThreadTarget.SetDispatcher(FloatVector2 dispatcher)
		{
			_dispatcher = dispatcher;
		}

		void IUiThreadTarget.ReleaseDispatch()
		{
			_dispatcher = new FloatVector2();
		}

		#endregion

		#region IWorkbookWindow state

		SheetWindowMap global::IWorkbookWindow.SheetWindows { get { return _sheetWindows; } }
		SheetWindowMap global::IWorkbookWindow.SheetWindowsCore { get { return _sheetWindows; } }
		IWorkbook global::IWorkbookWindow.WorkbookCore { get { return ActiveWorkbook; } }
		IWorksheetWindowInfo global::IWorkbookWindow.WorksheetWindowInfoCore { get { return ActiveWorksheetWindowInfo; } }
		IRange global::IWorkbookWindow.ActiveCellCore { get { return ActiveCell; } }
		ISheet global::IWorkbookWindow.ActiveSheetCore { get { return ActiveSheet; } }
		PanTracker global::IWorkbookWindow.PanTracker { get { return _session == null ? null : _session.PanTracker; } }
		HostSettings global::IWorkbookWindow.HostSettings { get { return _settings; } }
		HostSettings global::IWorkbookWindow.SettingsCore { get { return _settings; } }
		WindowInteractionBase global::IWorkbookWindow.Interaction { get { return _interaction; } }
		WindowInteractionBase global::IWorkbookWindow.InteractionCore { get { return _interaction; } }
		IWorkbook global::IWorkbookWindow.ActiveWorkbookCore { get { return ActiveWorkbook; } }
		IWorkbookWindowInfo global::IWorkbookWindow.ActiveWorkbookWindowInfoCore { get { return ActiveWorkbookWindowInfo; } }
		IWorksheet global::IWorkbookWindow.ActiveWorksheetCore { get { return ActiveWorksheet; } }
		ShapeOwner global::IWorkbookWindow.ShapeOwner { get { return _session == null ? null : _session.PanTracker as ShapeOwner; } }
		IWorksheetWindowInfo global::IWorkbookWindow.ActiveWorksheetWindowInfoCore { get { return ActiveWorksheetWindowInfo; } }
		IRange global::IWorkbookWindow.RangeSelectionCore { get { return RangeSelection; } }
		IShapeRange global::IWorkbookWindow.ShapeSelectionCore { get { return ShapeSelection; } }

		IPrintCommands global::IWorkbookWindow.HostOperations
		{
			get
			{
				PanelContext uiManager = ActiveUIManagerInternal;
				return uiManager == null ? null : uiManager.GetCommandManagerDelegate();
			}
		}

		ControlViewType global::IWorkbookWindow.ViewType { get { return _viewType; } }
		gn global::IWorkbookWindow.Selection { get { return _selection; } }
		go global::IWorkbookWindow.UpdateState { get { return _updateState; } }
		ShapeView global::IWorkbookWindow.ShapeView { get { return _shapeView; } }
		ឌ global::IWorkbookWindow.Helper { get { return _helper; } }
		ឮ global::IWorkbookWindow.PrimaryView { get { return _primaryView; } }
		ឳ global::IWorkbookWindow.SecondaryView { get { return _secondaryView; } }

		/// <summary>
		/// How many updates are open.
		/// </summary>
		int global::IWorkbookWindow.StateCounter { get { return _updateCount; } }

		bool global::IWorkbookWindow.StateFlag1 { get { return _active; } }
		bool global::IWorkbookWindow.StateFlag2 { get { return IsEditing; } }
		bool global::IWorkbookWindow.StateFlag3 { get { return _updateCount > 0; } }
		bool global::IWorkbookWindow.StateFlag4 { get { return ContainsFocus; } }
		bool global::IWorkbookWindow.StateFlag5 { get { return _flag5; } set { _flag5 = value; } }
		bool global::IWorkbookWindow.StateFlag6 { get { return Visible; } }
		bool global::IWorkbookWindow.StateFlag7 { get { return Enabled; } }
		bool global::IWorkbookWindow.StateFlag8 { get { return _allowEditCommands; } }
		bool global::IWorkbookWindow.StateFlag9 { get { return _workbookSet != null; } }
		bool global::IWorkbookWindow.StateFlag10 { get { return ActiveWorksheet != null; } }
		bool global::IWorkbookWindow.StateFlag11 { get { return _flag11; } set { _flag11 = value; } }
		bool global::IWorkbookWindow.StateFlag12 { get { return _flag12; } set { _flag12 = value; } }
		bool global::IWorkbookWindow.StateFlag13 { get { return DesignMode; } }
		bool global::IWorkbookWindow.StateFlag14 { get { return IsHandleCreated; } }
		bool global::IWorkbookWindow.StateFlag15 { get { return IsDisposed; } }
		bool global::IWorkbookWindow.StateFlag16 { get { return _flag16; } set { _flag16 = value; } }

		object global::IWorkbookWindow.UserState { get { return Tag; } }
		EditorHost global::IWorkbookWindow.EditorHost { get { return _editorHost; } }
		EditSession global::IWorkbookWindow.EditSession { get { return _session; } }
		IToolTipHost global::IWorkbookWindow.ToolTipHost { get { return _toolTips; } }
		PanelContext global::IWorkbookWindow.PanelContext { get { return ActiveUIManagerInternal; } }

		#endregion

		#region IWorkbookWindow methods

		void global::IWorkbookWindow.SetActive(bool value)
		{
			_active = value;
		}

		/// <summary>
		/// Drops any edit and lays the view out again.
		/// </summary>
		void global::IWorkbookWindow.ResetView()
		{
			if (_session != null)
				_session.GetEditManager().Cancel();
			RefreshLayout();
		}

		gq global::IWorkbookWindow.GetContext()
		{
			return _context;
		}

		/// <summary>
		/// A hidden sheet cannot be selected, and the host may refuse the change.
		/// </summary>
		bool global::IWorkbookWindow.CanSelectSheet(ISheet sheet, int index)
		{
			return sheet != null && sheet.Visible == SheetVisibility.Visible && RaiseActiveTabChanging(sheet);
		}

		bool global::IWorkbookWindow.CanUseTool(ToolKind kind, ref string message)
		{
			if (_allowEditCommands)
				return true;
			message = "Editing is not allowed in this view.";
			return false;
		}

		bool global::IWorkbookWindow.CanCopyRange(IRange source, IRange destination, ref string message)
		{
			return true;
		}

		bool global::IWorkbookWindow.CanMoveRange(IRange source, IRange destination, ref string message)
		{
			if (_allowEditCommands)
				return true;
			message = "Editing is not allowed in this view.";
			return false;
		}

		bool global::IWorkbookWindow.CanSelectRange(IRange range)
		{
			return RaiseRangeSelectionChanging(range);
		}

		bool global::IWorkbookWindow.CanSelectShapes(IShapeRange shapes)
		{
			return true;
		}

		/// <summary>
		/// An action of the view's model: the view repaints and reports a changed selection.
		/// </summary>
		void global::IWorkbookWindow.PerformAction(ActionKind action)
		{
			RefreshView();
			CheckSelectionChanged();
		}

		void global::IWorkbookWindow.InvalidateBounds(CellBounds bounds, ViewUpdate update, UpdateFlags flags)
		{
			if (_session != null)
				Invalidate(true);
			else
				RefreshView();
		}

		/// <summary>
		/// Ends an edit in progress: first commits it (filling the selection with second), and
		/// when the commit fails the edit is dropped unless first is false.
		/// </summary>
		bool global::IWorkbookWindow.CommitEdit(bool first, bool second)
		{
			if (_session == null)
				return true;
			EditManager manager = _session.GetEditManager();
			if (!manager.IsEditing)
				return true;
			if (manager.TryCommit(second ? PanelKind2.Value2 : PanelKind2.Value0))
				return true;
			if (!first)
				manager.Cancel();
			return false;
		}

		IRange global::IWorkbookWindow.GetCell(int row, int column)
		{
			IWorksheet worksheet = ActiveWorksheet;
			return worksheet == null ? null : worksheet.Cells[row, column];
		}

		void global::IWorkbookWindow.LocationToRange(double x, double y, out double row, out double column)
		{
			LocationToRange(x, y, out row, out column);
		}

		void global::IWorkbookWindow.LocationToRange(double x, double y, out double row, out double column, ᝂ mode)
		{
			LocationToRange(x, y, out row, out column);
		}

		void global::IWorkbookWindow.RangeToLocation(double row, double col, out double x, out double y)
		{
			RangeToLocation(row, col, out x, out y);
		}

		void global::IWorkbookWindow.RangeToLocation(double row, double col, out double x, out double y, ᝂ mode)
		{
			RangeToLocation(row, col, out x, out y);
		}

		CellBounds global::IWorkbookWindow.ToScreenBounds(CellBounds bounds)
		{
			System.Drawing.Point origin = PointToScreen(System.Drawing.Point.Empty);
			return new CellBounds(bounds.X() + origin.X, bounds.Y() + origin.Y, bounds.Width(), bounds.Height());
		}

		CellBounds global::IWorkbookWindow.ToCellBounds(CellBounds bounds)
		{
			System.Drawing.Point origin = PointToScreen(System.Drawing.Point.Empty);
			return new CellBounds(bounds.X() - origin.X, bounds.Y() - origin.Y, bounds.Width(), bounds.Height());
		}

		/// <summary>
		/// Selects the range; with the flag set a paste operation marks it.
		/// </summary>
		void global::IWorkbookWindow.ApplyRange(IRange range, PasteOperationKind kind, bool flag)
		{
			if (range != null)
				RangeSelection = range;
		}

		/// <summary>
		/// Value1 replaces the shape selection; any other filter adds to it.
		/// </summary>
		void global::IWorkbookWindow.SelectShapes(IShapeRange shapes, ShapeFilter2 filter)
		{
			IWorksheetWindowInfo windowInfo = ActiveWorksheetWindowInfo;
			if (windowInfo == null || shapes == null)
				return;
			GetLock();
			try
			{
				windowInfo.SetSelection(shapes, filter == ShapeFilter2.Value1);
			}
			finally
			{
				ReleaseLock();
			}
			RefreshView();
		}

		/// <summary>
		/// Shows or hides one of the four scroll bars (leading or trailing pane, vertical or not)
		/// and places it.
		/// </summary>
		void global::IWorkbookWindow.UpdateView(bool leading, bool vertical, bool visible, int x, int y, int width, int height)
		{
			ScrollBar bar = GetScrollBar(leading, vertical);
			if (visible)
				bar.SetBounds(x, y, width, height);
			bar.Visible = visible;
		}

		/// <summary>
		/// The range and position of one scroll bar; the value is kept inside the range.
		/// </summary>
		void global::IWorkbookWindow.UpdateView(bool leading, bool vertical, int minimum, int maximum, int smallChange, int largeChange, int value)
		{
			ScrollBar bar = GetScrollBar(leading, vertical);
			bar.Minimum = minimum;
			bar.Maximum = Math.Max(minimum, maximum);
			bar.SmallChange = Math.Max(0, smallChange);
			bar.LargeChange = Math.Max(0, largeChange);
			bar.Value = Math.Max(bar.Minimum, Math.Min(bar.Maximum, value));
		}

		/// <summary>
		/// Where the sheet tabs go, left of the leading horizontal scroll bar.
		/// </summary>
		void global::IWorkbookWindow.UpdateView(bool visible, int x, int y, int width, int height)
		{
			System.Drawing.Rectangle bounds = visible ? new System.Drawing.Rectangle(x, y, Math.Max(0, width), Math.Max(0, height)) : System.Drawing.Rectangle.Empty;
			if (bounds == _tabBounds)
				return;
			Invalidate(_tabBounds);
			_tabBounds = bounds;
			if (_sheetStrip != null)
				_sheetStrip.Arrange(new CellBounds(bounds.X, bounds.Y, bounds.Width, bounds.Height));
			Invalidate(_tabBounds);
		}

		bool global::IWorkbookWindow.IsScrollBarVisible(bool leading, bool vertical)
		{
			return GetScrollBar(leading, vertical).Visible;
		}

		/// <summary>
		/// The view takes pointer input once it has a window handle, is enabled and shows a set.
		/// </summary>
		bool global::IWorkbookWindow.IsInteractive
		{
			get { return IsHandleCreated && Enabled && _session != null; }
		}

		/// <summary>
		/// Tools follow the pointer only while no update is open.
		/// </summary>
		bool global::IWorkbookWindow.CanInteract
		{
			get { return ((global::IWorkbookWindow)this).IsInteractive && _updateCount == 0; }
		}

		SheetStrip global::IWorkbookWindow.ToolProvider
		{
			get { return _sheetStrip; }
		}

		bool global::IWorkbookWindow.IsUpdating()
		{
			return _updateCount > 0;
		}

		void global::IWorkbookWindow.ActivateSheet(ISheet sheet)
		{
			ActiveSheet = sheet;
		}

		/// <summary>
		/// A change in the workbook set (told by its command manager): the view shows it again, on
		/// the view's own thread. A new selection in the shown sheet's window (filter Value0) is
		/// read again by the sheet's model, so the keys go on from it.
		/// </summary>
		void global::IWorkbookWindow.OnWorkbookEvent(object sender, WorkbookEventArgs e)
		{
			if (InvokeRequired)
			{
				if (IsHandleCreated)
					BeginInvoke(new MethodInvoker(delegate { ((global::IWorkbookWindow)this).OnWorkbookEvent(sender, e); }));
				return;
			}
			PanTracker model = _session == null ? null : _session.PanTracker;
			if (model != null && e.WorksheetWindow() == model.ActiveWindowInfo() && e.Filter() == CheckState2.Value0)
				model.ApplyRefreshFlags(StyleFlags.Selection);
			RefreshView();
			CheckSelectionChanged();
		}

		#endregion

		private ScrollBar GetScrollBar(bool leading, bool vertical)
		{
			if (vertical)
				return leading ? vScrollBarLeading : vScrollBarTrailing;
			return leading ? hScrollBarLeading : hScrollBarTrailing;
		}

		/// <summary>
		/// A scroll bar event goes to the active sheet's scroll handler, which scrolls the panes.
		/// </summary>
		private void ScrollBar_Scroll(object sender, ScrollEventArgs e)
		{
			if (_session == null || _session.PanTracker == null)
				return;
			bool vertical = sender == vScrollBarLeading || sender == vScrollBarTrailing;
			bool leading = sender == hScrollBarLeading || sender == vScrollBarLeading;
			GetLock();
			try
			{
				_editorHost.RunCommand(sender, ScrollEventInfo.FromScrollEvent(e), leading, vertical);
			}
			finally
			{
				ReleaseLock();
			}
		}

		#region IWorkbookView

		WorkbookControlType IWorkbookView.ControlType { get { return ControlType; } }
		bool IWorkbookView.CanPrintSheet { get { return CanPrintSheet; } }

		#endregion

		#region Coordinates

		/// <summary>
		/// Client pixels to fractional row and column: through the sheet's view model when there is
		/// one, otherwise from the scroll position, zoom and the row and column sizes.
		/// </summary>
		private void LocationToRange(double x, double y, out double row, out double column)
		{
			ShapeOwner sheetOwner = _session == null ? null : _session.PanTracker as ShapeOwner;
			if (sheetOwner != null)
			{
				sheetOwner.ConvertPointToCell(x, y, out row, out column, default(PaneRegion));
				return;
			}
			IWorksheetWindowInfo windowInfo = ActiveWorksheetWindowInfo;
			if (windowInfo == null)
			{
				row = column = 0;
				return;
			}
			double scale = PointsPerPixel(windowInfo);
			column = windowInfo.PointsToColumn(windowInfo.ColumnToPoints(windowInfo.ScrollColumn) + x * scale);
			row = windowInfo.PointsToRow(windowInfo.RowToPoints(windowInfo.ScrollRow) + y * scale);
		}

		private void RangeToLocation(double row, double col, out double x, out double y)
		{
			ShapeOwner sheetOwner = _session == null ? null : _session.PanTracker as ShapeOwner;
			if (sheetOwner != null)
			{
				sheetOwner.ConvertCellToPoint(row, col, out x, out y, default(PaneRegion));
				return;
			}
			IWorksheetWindowInfo windowInfo = ActiveWorksheetWindowInfo;
			if (windowInfo == null)
			{
				x = y = 0;
				return;
			}
			double scale = PointsPerPixel(windowInfo);
			x = (windowInfo.ColumnToPoints(col) - windowInfo.ColumnToPoints(windowInfo.ScrollColumn)) / scale;
			y = (windowInfo.RowToPoints(row) - windowInfo.RowToPoints(windowInfo.ScrollRow)) / scale;
		}

		/// <summary>
		/// Points in one screen pixel at the sheet's zoom: 0.75 at 96 dpi and 100%.
		/// </summary>
		private double PointsPerPixel(IWorksheetWindowInfo windowInfo)
		{
			double dpi;
			using (System.Drawing.Graphics graphics = CreateGraphics())
				dpi = graphics.DpiX;
			return 72.0 / dpi * 100.0 / Math.Max(10, windowInfo.Zoom);
		}

		#endregion

		private ControlRenderState _uiThread;
		private FloatVector2 _dispatcher;
		private SheetWindowMap _sheetWindows;
		private ControlViewType _viewType;
		private gn _selection;
		private go _updateState;
		private ShapeView _shapeView;
		private ឌ _helper;
		private ឮ _primaryView;
		private ឳ _secondaryView;
		private gq _context;
		private bool _active;
		private bool _flag5;
		private bool _flag11;
		private bool _flag12;
		private bool _flag16;
		private SheetStrip _sheetStrip;
		private System.Drawing.Rectangle _tabBounds;
	}
}
