using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SpreadsheetGear.Shapes;

namespace SpreadsheetGear.Windows.Forms
{
	/// <summary>
	/// One MDI window of the WorkbookDesigner: a WorkbookView on one workbook of the designer's
	/// set. The active window lends its view the designer's formula bar.
	/// </summary>
	internal partial class WorkbookWindow : Form, IWorkbookWindow
	{
		/// <summary>
		/// A worksheet's window information as the designer changes it: panes frozen above row and
		/// left of column (0 freezes nothing along that axis).
		/// </summary>
		internal interface IWorksheetWindowInfoInternal
		{
			void FreezePanes(int row, int column, bool freeze);
		}

		private WorkbookDesigner _designer;
		private bool _closing;

		internal WorkbookWindow(WorkbookDesigner designer, IWorkbook workbook)
		{
			InitializeComponent();
			_designer = designer;
			MdiParent = designer;
			workbookView.ActiveWorkbook = workbook;
			Text = workbook.FullName;
		}

		public IRange ActiveCell { get { return workbookView.ActiveCell; } }
		public ISheet ActiveSheet { get { return workbookView.ActiveSheet; } }
		public IWorkbook ActiveWorkbook { get { return workbookView.ActiveWorkbook; } }
		public IWorksheet ActiveWorksheet { get { return workbookView.ActiveWorksheet; } }
		public IRange RangeSelection { get { return workbookView.RangeSelection; } }
		public IShapeRange ShapeSelection { get { return workbookView.ShapeSelection; } }
		public IWorkbookView ActiveWorkbookView { get { return workbookView; } }

		/// <summary>
		/// True from the moment closing starts, so the designer no longer counts this window.
		/// </summary>
		public bool IsClosing { get { return _closing; } }

		protected override void OnActivated(EventArgs e)
		{
			base.OnActivated(e);
			workbookView.FormulaBar = _designer.FormulaBar;
		}

		protected override void OnDeactivate(EventArgs e)
		{
			if (workbookView.FormulaBar == _designer.FormulaBar)
				workbookView.FormulaBar = null;
			base.OnDeactivate(e);
		}

		/// <summary>
		/// Closing the last window of a workbook closes the workbook, which may ask to save it;
		/// refusing cancels the close.
		/// </summary>
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);
			if (e.Cancel)
				return;
			_closing = true;
			IWorkbook workbook = workbookView.ActiveWorkbook;
			if (e.CloseReason == CloseReason.UserClosing && workbook != null && _designer.GetWindows(workbook).Count == 0)
			{
				_designer.GetLock();
				try
				{
					if (workbook.WorkbookSet.Workbooks.Contains(workbook) && !_designer.UIManager.CloseWorkbook(workbook))
					{
						e.Cancel = true;
						_closing = false;
					}
				}
				finally
				{
					_designer.ReleaseLock();
				}
			}
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			base.OnFormClosed(e);
			_designer.GetLock();
			try
			{
				_designer.InvalidateWindows();
				_designer.ValidateWindows();
			}
			finally
			{
				_designer.ReleaseLock();
			}
		}
	}
}
