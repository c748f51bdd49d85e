namespace RENNOTIA.Windows.Forms
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Windows.Forms;
	using SpreadsheetGear;

	/// <summary>
	/// The dialog's state and the view it finds cells in: the workbook set's active window, seen as
	/// sheet tabs, a viewport and row and column pixel offsets.
	/// </summary>
	internal partial class FindReplaceDialog
	{
		private const int _findAllUpdateInterval = 250;
		private const int _findReplaceListLimit = 16;

		private FindAll _findAll;
		private RangeListFlags _flags;
		private int _findAllCount;
		private bool _autoSizeListRangesOnCacheVirtualItems;
		private ListViewItem _cacheTempItem;

		private enum Within
		{
			Sheet,
			Workbook,
			WorkbookSet,
		}

		[Flags]
		private enum RangeListFlags
		{
			None = 0,
			ClearList = 1,
			UpdateText = 2,
		}

		private enum ScrollAlignment
		{
			Nearest,
		}

		private ViewManager GetViewManager()
		{
			return new ViewManager(GetValidationHost());
		}

		private ViewManager GetViewValidator()
		{
			return GetViewManager();
		}

		private partial class FindAll
		{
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

		private partial class RangeItem
		{
			private IWorksheet _worksheet;
			private int _row;
			private int _col;
			private ListViewItem _item;
		}

		private static class RangeHelper
		{
			internal static bool ContainsRange(IRange range, IRange cell)
			{
				return range.Worksheet == cell.Worksheet && cell.Row >= range.Row && cell.Row < range.Row + range.RowCount
					&& cell.Column >= range.Column && cell.Column < range.Column + range.ColumnCount;
			}

			/// <summary>
			/// A forward search steps before it looks, so starting after the last cell makes the
			/// range's first cell the first one looked at.
			/// </summary>
			internal static IRange GetLastCell(IRange range)
			{
				IRange area = range.Areas[range.AreaCount - 1];
				return area[area.RowCount - 1, area.ColumnCount - 1];
			}

			internal static int IndexOf(IWorkbooks workbooks, IWorkbook workbook)
			{
				for (int i = 0; i < workbooks.Count; i++)
					if (workbooks[i] == workbook)
						return i;
				return -1;
			}
		}

		/// <summary>
		/// The windows of the workbook set. One window shows the sheets of one workbook, so its tabs
		/// never reach into other workbooks.
		/// </summary>
		private class ViewManager
		{
			private readonly PanelContext context;

			internal ViewManager(PanelContext context)
			{
				this.context = context;
			}

			internal AppContext GetActiveContext()
			{
				IWorkbookWindow window = context.GetActiveWindow();
				return window == null || window.ActiveWorkbook == null ? null : new AppContext(window);
			}

			/// <summary>
			/// Shows the workbook in the active window; null when there is no window.
			/// </summary>
			internal AppContext ActivateWorkbook(IWorkbook workbook, bool focus)
			{
				IWorkbookWindow window = context.GetActiveWindow();
				if (window == null)
					return null;
				if (window.ActiveWorkbook != workbook)
					window.ActiveWorkbook = workbook;
				if (focus)
					window.Focus();
				return new AppContext(window);
			}

			/// <summary>
			/// True when the active window's tabs list sheets of more than one workbook.
			/// </summary>
			internal bool HasActiveWorkbookWindow()
			{
				AppContext active = GetActiveContext();
				return active != null && active.GetActiveTab().GetTabs().CountWorkbooks() > 1;
			}
		}

		/// <summary>
		/// One window: its sheet tabs, its cells' geometry and its place on the screen.
		/// </summary>
		private class AppContext
		{
			private readonly IWorkbookWindow window;
			private readonly WindowTabCollection tabs;

			internal AppContext(IWorkbookWindow window)
			{
				this.window = window;
				this.tabs = new WindowTabCollection(window);
			}

			internal WindowTab GetActiveTab()
			{
				return tabs.Find(window.ActiveSheet);
			}

			internal WorkbookViewContext GetViewContext()
			{
				return new WorkbookViewContext(window);
			}

			internal GridRectangle ClientToScreen(GridRectangle bounds)
			{
				CellBounds screen = window.ToScreenBounds(new CellBounds(bounds.Left(), bounds.Top(), bounds.Width(), bounds.Height()));
				return new GridRectangle(screen.X(), screen.Y(), screen.Width(), screen.Height());
			}

			internal GridRectangle ScreenToClient(GridRectangle bounds)
			{
				CellBounds client = window.ToCellBounds(new CellBounds(bounds.Left(), bounds.Top(), bounds.Width(), bounds.Height()));
				return new GridRectangle(client.X(), client.Y(), client.Width(), client.Height());
			}
		}

		/// <summary>
		/// The tabs of a window, one a visible sheet; each tab is made once, so tabs compare by
		/// reference.
		/// </summary>
		private class WindowTabCollection
		{
			private readonly List<WindowTab> tabs = new List<WindowTab>();

			internal WindowTabCollection(IWorkbookWindow window)
			{
				ISheets sheets = window.ActiveWorkbook.Sheets;
				for (int i = 0; i < sheets.Count; i++)
					if (sheets[i].Visible == SheetVisibility.Visible || sheets[i] == window.ActiveSheet)
						tabs.Add(new WindowTab(window, sheets[i], this));
			}

			internal int GetCount()
			{
				return tabs.Count;
			}

			internal WindowTab GetAt(int index)
			{
				return tabs[index];
			}

			internal int IndexOf(WindowTab tab)
			{
				return tabs.IndexOf(tab);
			}

			internal WindowTab Find(ISheet sheet)
			{
				for (int i = 0; i < tabs.Count; i++)
					if (tabs[i].GetSheet() == sheet)
						return tabs[i];
				return null;
			}

			internal int CountWorkbooks()
			{
				List<IWorkbook> workbooks = new List<IWorkbook>();
				for (int i = 0; i < tabs.Count; i++)
					if (!workbooks.Contains(tabs[i].GetWorkbook()))
						workbooks.Add(tabs[i].GetWorkbook());
				return workbooks.Count;
			}
		}

		private class WindowTab
		{
			private readonly IWorkbookWindow window;
			private readonly ISheet sheet;
			private readonly WindowTabCollection tabs;

			internal WindowTab(IWorkbookWindow window, ISheet sheet, WindowTabCollection tabs)
			{
				this.window = window;
				this.sheet = sheet;
				this.tabs = tabs;
			}

			internal ISheet GetSheet()
			{
				return sheet;
			}

			internal IWorkbook GetWorkbook()
			{
				return sheet.Workbook;
			}

			/// <summary>
			/// What the view manager activates to show this tab: its workbook.
			/// </summary>
			internal IWorkbook GetWorkbookView()
			{
				return sheet.Workbook;
			}

			internal WindowTabCollection GetTabs()
			{
				return tabs;
			}

			/// <summary>
			/// Null for a chart sheet, which has no cells to search.
			/// </summary>
			internal IRange GetCells()
			{
				IWorksheet worksheet = sheet as IWorksheet;
				return worksheet == null ? null : worksheet.Cells;
			}

			internal void ActivateSheet(bool focus)
			{
				window.ActivateSheet(sheet);
				if (focus)
					window.Focus();
			}
		}

		private interface IRenderLock
		{
			RenderLockToken AcquireRenderLock();
			void ReleaseRenderLock();
		}

		/// <summary>
		/// Proof that the window is locked; it carries the sheet window the locked metrics read.
		/// </summary>
		private class RenderLockToken
		{
			private readonly IWorksheetWindowInfo windowInfo;

			internal RenderLockToken(IWorksheetWindowInfo windowInfo)
			{
				this.windowInfo = windowInfo;
			}

			internal IWorksheetWindowInfo GetWindowInfo()
			{
				return windowInfo;
			}
		}

		/// <summary>
		/// The active sheet of a window: its cells, viewport and scroll position. Pixel positions are
		/// those of the window's cells, the first visible cell at 0, 0.
		/// </summary>
		private class WorkbookViewContext : IRenderLock
		{
			private readonly IWorkbookWindow window;

			internal WorkbookViewContext(IWorkbookWindow window)
			{
				this.window = window;
			}

			internal WorkbookViewContext GetCellCache()
			{
				return this;
			}

			/// <summary>
			/// The view cell of row and column; with scroll set, a cell out of view is first scrolled
			/// to the nearest edge.
			/// </summary>
			internal Cell GetCell(int row, int column, ScrollAlignment alignment, bool scroll)
			{
				IWorksheetWindowInfo windowInfo = window.ActiveWorksheetWindowInfo;
				if (scroll && windowInfo != null)
				{
					ViewPort viewPort = new ViewPort(window);
					if (row < viewPort.GetFirstRow())
						windowInfo.ScrollRow = row;
					else if (row > viewPort.GetLastRow())
						windowInfo.ScrollRow = Math.Max(0, windowInfo.ScrollRow + row - viewPort.GetLastRow());
					if (column < viewPort.GetFirstColumn())
						windowInfo.ScrollColumn = column;
					else if (column > viewPort.GetLastColumn())
						windowInfo.ScrollColumn = Math.Max(0, windowInfo.ScrollColumn + column - viewPort.GetLastColumn());
				}
				return new Cell(window, windowInfo);
			}

			internal RangeExtensions GetMetrics()
			{
				return new RangeExtensions(window);
			}

			internal bool HasVisibleWorkbookWindow()
			{
				return window.ActiveWorksheetWindowInfo != null;
			}

			internal IWorksheetWindowInfo GetVisibleWorkbookWindow()
			{
				return window.ActiveWorksheetWindowInfo;
			}

			RenderLockToken IRenderLock.AcquireRenderLock()
			{
				window.GetLock();
				return new RenderLockToken(window.ActiveWorksheetWindowInfo);
			}

			void IRenderLock.ReleaseRenderLock()
			{
				window.ReleaseLock();
			}
		}

		private class Cell
		{
			private readonly IWorkbookWindow window;
			private readonly IWorksheetWindowInfo windowInfo;

			internal Cell(IWorkbookWindow window, IWorksheetWindowInfo windowInfo)
			{
				this.window = window;
				this.windowInfo = windowInfo;
			}

			internal ViewCell GetViewCell()
			{
				return new ViewCell(window);
			}

			internal IWorksheetWindowInfo GetWindowInfo()
			{
				return windowInfo;
			}
		}

		private class ViewCell
		{
			private readonly IWorkbookWindow window;

			internal ViewCell(IWorkbookWindow window)
			{
				this.window = window;
			}

			internal ViewPort GetViewPort()
			{
				return new ViewPort(window);
			}

			internal ScrollState2 GetScrollState()
			{
				return new ScrollState2(window);
			}

			/// <summary>
			/// The window's cell area in its own pixels.
			/// </summary>
			internal GridRectangle GetBounds()
			{
				Control control = window as Control;
				return control == null ? new GridRectangle(0, 0, 0, 0) : new GridRectangle(0, 0, control.ClientSize.Width, control.ClientSize.Height);
			}
		}

		/// <summary>
		/// The rows and columns the window shows, partly shown ones included.
		/// </summary>
		private class ViewPort
		{
			private readonly int firstRow;
			private readonly int lastRow;
			private readonly int firstColumn;
			private readonly int lastColumn;

			internal ViewPort(IWorkbookWindow window)
			{
				IWorksheetWindowInfo windowInfo = window.ActiveWorksheetWindowInfo;
				Control control = window as Control;
				if (windowInfo == null || control == null)
					return;
				double row, column;
				window.LocationToRange(Math.Max(0, control.ClientSize.Width - 1), Math.Max(0, control.ClientSize.Height - 1), out row, out column);
				firstRow = windowInfo.ScrollRow;
				firstColumn = windowInfo.ScrollColumn;
				lastRow = Math.Max(firstRow, (int)row);
				lastColumn = Math.Max(firstColumn, (int)column);
			}

			internal int GetFirstRow() { return firstRow; }
			internal int GetLastRow() { return lastRow; }
			internal int GetFirstColumn() { return firstColumn; }
			internal int GetLastColumn() { return lastColumn; }
		}

		/// <summary>
		/// Row and column sizes in the window's pixels, read while the window is locked.
		/// </summary>
		private class RangeExtensions
		{
			private readonly IWorkbookWindow window;

			internal RangeExtensions(IWorkbookWindow window)
			{
				this.window = window;
			}

			internal int GetRowOffset(RenderLockToken renderLock, int row)
			{
				return GetRowOffsetFrom(renderLock, row, row);
			}

			/// <summary>
			/// Pixels from the top of firstRow to the bottom of row.
			/// </summary>
			internal int GetRowOffsetFrom(RenderLockToken renderLock, int firstRow, int row)
			{
				return (int)Math.Round(PixelY(row + 1) - PixelY(firstRow));
			}

			internal int GetColumnOffset(RenderLockToken renderLock, int column)
			{
				return GetColumnOffsetFrom(renderLock, column, column);
			}

			internal int GetColumnOffsetFrom(RenderLockToken renderLock, int firstColumn, int column)
			{
				return (int)Math.Round(PixelX(column + 1) - PixelX(firstColumn));
			}

			internal double PixelY(int row)
			{
				double x, y;
				window.RangeToLocation(row, 0, out x, out y);
				return y;
			}

			internal double PixelX(int column)
			{
				double x, y;
				window.RangeToLocation(0, column, out x, out y);
				return x;
			}
		}

		/// <summary>
		/// Where a range lies in the window and which scroll position puts a row or column at a
		/// given pixel.
		/// </summary>
		private class ScrollState2
		{
			private readonly RangeExtensions metrics;

			internal ScrollState2(IWorkbookWindow window)
			{
				this.metrics = new RangeExtensions(window);
			}

			internal GridRectangle GetRangeBounds(IRange range, bool mergeAreas)
			{
				int left = (int)Math.Round(metrics.PixelX(range.Column));
				int top = (int)Math.Round(metrics.PixelY(range.Row));
				int right = (int)Math.Round(metrics.PixelX(range.Column + range.ColumnCount));
				int bottom = (int)Math.Round(metrics.PixelY(range.Row + range.RowCount));
				return new GridRectangle(left, top, right - left, bottom - top);
			}

			/// <summary>
			/// The first visible row that puts the bottom of row nearest above pixel offset.
			/// </summary>
			internal int GetScrollRow(RenderLockToken renderLock, int row, int offset)
			{
				int scrollRow = row;
				while (scrollRow > 0 && metrics.GetRowOffsetFrom(renderLock, scrollRow - 1, row) <= offset)
					scrollRow--;
				return scrollRow;
			}

			internal int GetScrollColumn(RenderLockToken renderLock, int column, int offset)
			{
				int scrollColumn = column;
				while (scrollColumn > 0 && metrics.GetColumnOffsetFrom(renderLock, scrollColumn - 1, column) <= offset)
					scrollColumn--;
				return scrollColumn;
			}
		}
	}
}
