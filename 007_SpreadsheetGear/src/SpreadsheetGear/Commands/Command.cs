using System;

namespace SpreadsheetGear.Commands
{
	/// <summary>
	/// Base of every command the command manager runs, undoes and redoes. A command belongs to one
	/// workbook; the manager calls the Internal members, which wrap the overridable Execute and Undo
	/// under the workbook set's lock and keep any exception they throw.
	/// </summary>
	public abstract class Command
	{
		private IWorkbook _workbook;
		private IWorkbookSet _workbookSet;
		private IWorkbookWindow _workbookView;
		private Exception _exception;
		private bool _displayException;
		private bool _useIntegration;

		/// <summary>
		/// Leaves the workbook unset; a derived constructor must call Init before the command runs.
		/// </summary>
		protected Command()
		{
			_displayException = true;
		}

		protected Command(IWorkbook workbook)
			: this()
		{
			Init(workbook);
		}

		/// <summary>
		/// A command that makes its workbook (a new or opened one) runs under the set's lock until
		/// it calls Init.
		/// </summary>
		protected Command(IWorkbookSet workbookSet)
			: this()
		{
			if (workbookSet == null)
				throw new ArgumentNullException("workbookSet");
			_workbookSet = workbookSet;
		}

		public abstract string DisplayText { get; }

		public virtual CommandUndoSupport UndoSupport
		{
			get { return CommandUndoSupport.None; }
		}

		public IWorkbook Workbook
		{
			get { return _workbook; }
		}

		protected abstract bool Execute();

		/// <summary>
		/// Commands without undo state report failure, so the manager drops them.
		/// </summary>
		protected virtual bool Undo()
		{
			return false;
		}

		public virtual void Dispose()
		{
		}

		internal void Init(IWorkbook workbook)
		{
			if (workbook == null)
				throw new ArgumentNullException("workbook");
			_workbook = workbook;
		}

		internal IWorkbookSet WorkbookSet
		{
			get { return _workbook == null ? _workbookSet : _workbook.WorkbookSet; }
		}

		internal PanelContext UIManager
		{
			get { return PanelContext.GetUIManager(WorkbookSet); }
		}

		internal CommandManager CommandManager
		{
			get { return UIManager.GetCommandManager(); }
		}

		internal IPrintCommands CommandManagerDelegate
		{
			get { return UIManager.GetCommandManagerDelegate(); }
		}

		/// <summary>
		/// The window that ran the command, or null when it was run without one; the manager drops
		/// a window's commands when the window goes away.
		/// </summary>
		internal IWorkbookWindow WorkbookView
		{
			get { return _workbookView; }
			set { _workbookView = value; }
		}

		/// <summary>
		/// When set (the default), an exception thrown by Execute or Undo is reported to the user.
		/// </summary>
		internal bool DisplayException
		{
			get { return _displayException; }
			set { _displayException = value; }
		}

		internal bool HasException
		{
			get { return _exception != null; }
		}

		internal bool UseIntegration
		{
			get { return _useIntegration; }
			set { _useIntegration = value; }
		}

		/// <summary>
		/// A command that claims full undo support has state to undo unless it says otherwise.
		/// </summary>
		internal virtual bool HasValidUndoState
		{
			get { return true; }
		}

		internal virtual void BeforeExecute(bool redo)
		{
		}

		internal virtual void BeforeUndo()
		{
		}

		internal bool ExecuteInternal(bool redo)
		{
			_exception = null;
			IWorkbookSet workbookSet = WorkbookSet;
			workbookSet.GetLock();
			try
			{
				BeforeExecute(redo);
				return Execute();
			}
			catch (Exception e)
			{
				OnException(e);
				return false;
			}
			finally
			{
				workbookSet.ReleaseLock();
			}
		}

		internal bool UndoInternal()
		{
			_exception = null;
			IWorkbookSet workbookSet = WorkbookSet;
			workbookSet.GetLock();
			try
			{
				BeforeUndo();
				return Undo();
			}
			catch (Exception e)
			{
				OnException(e);
				return false;
			}
			finally
			{
				workbookSet.ReleaseLock();
			}
		}

		internal void DisposeInternal()
		{
			IWorkbookSet workbookSet = WorkbookSet;
			workbookSet.GetLock();
			try
			{
				Dispose();
			}
			finally
			{
				workbookSet.ReleaseLock();
			}
		}

		/// <summary>
		/// Asks the user to confirm a step that cannot be taken back: OK or Cancel, or Yes or No
		/// for deleting a series.
		/// </summary>
		internal SheetState ShowConfirmationWithEvent(string message, ConfirmationEvent confirmation)
		{
			LookupOptions buttons = confirmation == ConfirmationEvent.DeleteSeries ? LookupOptions.YesNo : LookupOptions.OKCancel;
			return (SheetState)SpreadsheetUiHelpers.ShowMessageBox(message, _workbook.Name, buttons);
		}

		private void OnException(Exception e)
		{
			_exception = e;
			if (_displayException)
				UIManager.ReportError(e);
		}
	}
}
