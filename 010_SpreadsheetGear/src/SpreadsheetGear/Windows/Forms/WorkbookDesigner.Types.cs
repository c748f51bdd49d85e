using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using SpreadsheetGear.Printing;
using SpreadsheetGear.Shapes;

namespace SpreadsheetGear.Windows.Forms
{
	/// <summary>
	/// The kind of view the designer's windows hold.
	/// </summary>
	internal enum WorkbookControlType
	{
		WindowsForms,
		Wpf,
	}

	/// <summary>
	/// A workbook view as the designer drives it.
	/// </summary>
	internal interface IWorkbookView
	{
		IWorkbookSet ActiveWorkbookSet { get; }
		IWorksheet ActiveWorksheet { get; }
		IWorksheetWindowInfo ActiveWorksheetWindowInfo { get; }
		WorkbookControlType ControlType { get; }
		bool CanPrintSheet { get; }
		void Print(PrintWhat printWhat, bool showPrintDialog);
		void PrintPreview(PrintWhat printWhat);
		void Copy();
		void Cut();
		void Paste();
	}

	/// <summary>
	/// One MDI window of the designer, showing one workbook in its view.
	/// </summary>
	internal interface IWorkbookWindow
	{
		IRange ActiveCell { get; }
		ISheet ActiveSheet { get; }
		IWorkbook ActiveWorkbook { get; }
		IWorksheet ActiveWorksheet { get; }
		IRange RangeSelection { get; }
		IShapeRange ShapeSelection { get; }
		IWorkbookView ActiveWorkbookView { get; }
		bool IsClosing { get; }
		string Text { get; set; }
		void Activate();
		void Close();
	}

	/// <summary>
	/// A host window the workbook set's UI calls back: its focus, size and thread.
	/// </summary>
	internal interface ISpreadsheetHost
	{
		bool Focused { get; }
		bool IsFocused { get; }
		bool InvokeRequired { get; }
		Location Location { get; set; }
		void BeginInvoke(Delegate method, params object[] args);
		void Focus();
	}

	/// <summary>
	/// The designer as the workbook set's UI manager sees it.
	/// </summary>
	internal interface IInternalWorkbookDesigner
	{
		Validator ActiveValidator { get; }
		IWorkbookWindow ActiveWorkbookWindow { get; }
		IWorkbookView ActiveWorkbookView { get; }
		WorkbookControlType ControlType { get; set; }
		WorkbookAdapter DialogManagerDelegate { get; }
		PanelContext UIManager { get; }
		FormWindowState WindowState { get; set; }
		void Activate(IWorkbookView workbookView);
		void Close();
		void SetBounds(int x, int y, int width, int height);
		void Show();
		void CheckMenuItems();
		void RemoveStartupWorkbook();
		List<IWorkbookWindow> GetWindows();
		void InvalidateUndo();
		void ValidateUndo();
		void LayoutMdi(MdiLayout state);
		void NewWorkbook(string filename);
		void RecentFileListAdd(string filename);
		void StatusInfoChange(string status);
		void EventFired(object sender, EventInfo e);
	}

	/// <summary>
	/// A change the workbook set's UI reports to the designer so it can refresh its menus, tool
	/// bars and windows.
	/// </summary>
	internal class EventInfo : EventArgs
	{
		internal enum Type
		{
			WorkbookSetClose,
			WorkbookSetClosing,
			CalculationComplete,
			CommandComplete,
			CommandUndone,
			CommandRequest,
			PropertyChanged,
			SelectionChanged,
			ShapeSelectionChanged,
			WindowActivate,
			WindowDeactivate,
			SheetActivate,
			SheetDeactivate,
			ZoomChanged,
			EditBegin,
			EditEnd,
			WorkbookLoaded,
			WorkbookSaved,
		}

		private Type _eventType;
		private IWorkbook _workbook;

		internal EventInfo(Type eventType, IWorkbook workbook)
		{
			_eventType = eventType;
			_workbook = workbook;
		}

		internal Type EventType { get { return _eventType; } }

		internal IWorkbook Workbook { get { return _workbook; } }
	}

	/// <summary>
	/// A dialog the workbook set's UI shows for the designer.
	/// </summary>
	internal interface IDialogManagerDialog
	{
	}

	/// <summary>
	/// The find and replace dialog, opened on either page.
	/// </summary>
	internal interface IDialogManagerFind : IDialogManagerDialog
	{
		void FindDialog();
		void ReplaceDialog();
	}

	/// <summary>
	/// The most recently opened files at the end of the File menu, newest first, each numbered
	/// and opening its file when clicked.
	/// </summary>
	internal class RecentFileList
	{
		private EventHandler _click;
		private ToolStripMenuItem _fileMenu;
		private List<string> _files;
		private List<ToolStripItem> _items;
		private int _maxEntries;
		private bool _enabled;

		internal RecentFileList(EventHandler click, ToolStripMenuItem fileMenu)
		{
			_click = click;
			_fileMenu = fileMenu;
			_files = new List<string>();
			_items = new List<ToolStripItem>();
			_maxEntries = 4;
			_enabled = true;
		}

		internal int MaxEntries
		{
			get { return _maxEntries; }
			set
			{
				_maxEntries = Math.Max(0, value);
				Trim();
				Rebuild();
			}
		}

		internal bool Enabled
		{
			get { return _enabled; }
			set
			{
				_enabled = value;
				for (int i = 0; i < _items.Count; i++)
					_items[i].Enabled = value;
			}
		}

		internal StringCollection Files
		{
			get
			{
				StringCollection files = new StringCollection();
				files.AddRange(_files.ToArray());
				return files;
			}
		}

		internal void SetFilesAndMaxEntries(StringCollection files, int maxEntries)
		{
			_files.Clear();
			if (files != null)
				for (int i = 0; i < files.Count; i++)
					if (!string.IsNullOrEmpty(files[i]) && !Contains(files[i]))
						_files.Add(files[i]);
			_maxEntries = Math.Max(0, maxEntries);
			Trim();
			Rebuild();
		}

		/// <summary>
		/// Moves the file to the top of the list; a name met again is not listed twice.
		/// </summary>
		internal void Add(string filename)
		{
			if (string.IsNullOrEmpty(filename))
				return;
			for (int i = _files.Count - 1; i >= 0; i--)
				if (string.Equals(_files[i], filename, StringComparison.OrdinalIgnoreCase))
					_files.RemoveAt(i);
			_files.Insert(0, filename);
			Trim();
			Rebuild();
		}

		private bool Contains(string filename)
		{
			for (int i = 0; i < _files.Count; i++)
				if (string.Equals(_files[i], filename, StringComparison.OrdinalIgnoreCase))
					return true;
			return false;
		}

		private void Trim()
		{
			while (_files.Count > _maxEntries)
				_files.RemoveAt(_files.Count - 1);
		}

		/// <summary>
		/// The entries and a separator go just above the last item of the menu (Exit).
		/// </summary>
		private void Rebuild()
		{
			ToolStripItemCollection items = _fileMenu.DropDownItems;
			for (int i = 0; i < _items.Count; i++)
				items.Remove(_items[i]);
			_items.Clear();
			if (_files.Count == 0)
				return;
			int index = Math.Max(0, items.Count - 1);
			for (int i = 0; i < _files.Count; i++)
			{
				ToolStripMenuItem item = new ToolStripMenuItem();
				item.Text = "&" + (i + 1) + " " + Path.GetFileName(_files[i]);
				item.ToolTipText = _files[i];
				item.Tag = _files[i];
				item.Enabled = _enabled;
				item.Click += _click;
				items.Insert(index++, item);
				_items.Add(item);
			}
			ToolStripSeparator separator = new ToolStripSeparator();
			items.Insert(index, separator);
			_items.Add(separator);
		}
	}

	/// <summary>
	/// Small helpers of the designer: file pickers, settings conversions and window placement.
	/// </summary>
	internal static class Util
	{
		internal static string OpenWorkbook()
		{
			return SpreadsheetUiHelpers.ShowOpenFileDialog();
		}

		internal static string OpenPicture()
		{
			return SpreadsheetUiHelpers.ShowInsertPictureDialog();
		}

		internal static StringCollection ArrayToStringCollection(string[] strings)
		{
			StringCollection collection = new StringCollection();
			if (strings != null)
				collection.AddRange(strings);
			return collection;
		}

		internal static string[] StringCollectionToArray(StringCollection collection)
		{
			string[] strings = new string[collection == null ? 0 : collection.Count];
			if (collection != null)
				collection.CopyTo(strings, 0);
			return strings;
		}

		/// <summary>
		/// Shows a dialog owned by the given window, under nothing held: the workbook set's lock is
		/// not taken, so the dialog's own work can take it.
		/// </summary>
		internal static DialogResult ShowDialog(PanelContext uiManager, IWin32Window owner, Form dialog)
		{
			using (dialog)
				return dialog.ShowDialog(owner);
		}

		/// <summary>
		/// Printer settings held by the form's components are released with the form.
		/// </summary>
		internal static void DisposePrinters(Form form)
		{
			foreach (Form owned in form.OwnedForms)
				if (owned is PrintPreviewDialog)
					owned.Dispose();
		}

		/// <summary>
		/// Gives the drop-down room for its widest item and shortcut.
		/// </summary>
		internal static void ResizeMenuItems(ToolStripItemCollection items)
		{
			SpreadsheetUiHelpers.HideTrailingSeparators(items);
		}

		/// <summary>
		/// Puts the form back where it was, at its saved size, in its saved state; an empty size
		/// falls back to the default and a place off every screen to the centre of the screen.
		/// </summary>
		internal static void SetBoundsRestoreState(Form form, Point location, Size size, Size defaultSize, FormWindowState windowState)
		{
			if (size.Width <= 0 || size.Height <= 0)
				size = defaultSize;
			form.Size = size;
			if (location.X != 0 || location.Y != 0)
			{
				form.StartPosition = FormStartPosition.Manual;
				form.Location = location;
			}
			SpreadsheetUiHelpers.KeepFormOnScreen(form);
			if (windowState != FormWindowState.Minimized)
				form.WindowState = windowState;
		}
	}
}

/// <summary>
/// Workbook lookups of the designer.
/// </summary>
internal static class WorkbookUtil
{
	/// <summary>
	/// The open workbook with the given full name, or null.
	/// </summary>
	internal static SpreadsheetGear.IWorkbook FindWorkbook(SpreadsheetGear.IWorkbooks workbooks, string fullName)
	{
		if (fullName == null)
			return null;
		for (int i = 0; i < workbooks.Count; i++)
			if (string.Equals(workbooks[i].FullName, fullName, StringComparison.OrdinalIgnoreCase))
				return workbooks[i];
		return null;
	}

	/// <summary>
	/// A workbook belongs in the recent-file list when it was read from or saved to a file.
	/// </summary>
	internal static bool IsValid(SpreadsheetGear.IWorkbook workbook)
	{
		return workbook != null && !string.IsNullOrEmpty(workbook.FullName) && File.Exists(workbook.FullName);
	}
}
