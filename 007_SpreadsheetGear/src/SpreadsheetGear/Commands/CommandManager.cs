/*
 * Keeps the undo and redo history of commands run against a workbook set, and passes the set's
 * change notices on to that history, the open dialogs and the attached views. Execute, Undo and
 * Redo move one command at a time between the two lists, which are capped at UndoLimit entries,
 * and each command is disposed once it leaves the history. Only one command runs at a time:
 * _executingCommand marks the run, and notices that arrive during it never wipe the history.
 * Notices flow from the IWorkbookEventSink members through Notify to UIStateChange, then to the
 * dialogs and views, either at once or deferred until a background calculation ends.
 */
using System;
using System.Collections.Generic;

namespace SpreadsheetGear.Commands
{
	public class CommandManager : IWorkbookEventSink
	{
		internal static CommandManager CreateCommandManager(IWorkbookSet workbookSet)
		{
			return new CommandManager(workbookSet);
		}

		protected CommandManager(IWorkbookSet workbookSet)
		{
			// The UI manager is looked up before anything else, because UIManager, WorkbookSet and
			// the undo notifications all go through it.
			_uiManager = PanelContext.GetUIManager(workbookSet);
			_activeValidator = new Validator(workbookSet);
			_undoList = new LinkedList<Command>();
			_redoList = new LinkedList<Command>();
			_executingCommand = null;
			// Sixteen entries per list by default; a command added as the seventeenth pushes out
			// the oldest one.
			_undoLimit = 16;
			// Registration with the UI manager happens under the set's lock, and the finally block
			// gives the lock back even if SetCommandManager throws.
			workbookSet.GetLock();
			try
			{
				_uiManager.SetCommandManager(this);
			}
			finally
			{
				workbookSet.ReleaseLock();
			}
		}

		public bool CanRedo
		{
			get { return CurrentRedo != null; }
		}
	
		public bool CanUndo
		{
			get { return CurrentUndo != null; }
		}
	
		public string RedoDisplayText
		{
			get
			{
				// Reads the redo list under the set's lock. If the newest redo command's
				// DisplayText is "Paste", the result is "Redo Paste"; with an empty list it is
				// just "Redo".
				GetLock();
				try
				{
					string text = "Redo";
					Command currentRedo = CurrentRedo;
					if (currentRedo != null)
						text = text + " " + currentRedo.DisplayText;
					return text;
				}
				finally { ReleaseLock(); }
			}
		}
	
		public string UndoDisplayText
		{
			get
			{
				// Works like RedoDisplayText, but reads the undo list and starts from "Undo".
				GetLock();
				try
				{
					string text = "Undo";
					Command currentUndo = CurrentUndo;
					if (currentUndo != null)
						text = text + " " + currentUndo.DisplayText;
					return text;
				}
				finally { ReleaseLock(); }
			}
		}

		public int UndoLimit
		{
			get { return _undoLimit; }
			set
			{
				// Redo is trimmed before undo. Both lists then keep only their newest value
				// entries, and a value of zero or below empties them.
				if (_undoLimit != value)
				{
					_undoLimit = value;
					ClearCommandsRedosToLimits();
					ClearCommandsUndosToLimits();
					UpdateUndo();
				}
			}
		}
	
		public void ClearCommands()
		{
			ClearCommandsUndos();
			ClearCommandsRedos();
		}
	
		/// <summary>
		/// Only commands whose Workbook is this same instance are removed, going by reference;
		/// commands of other workbooks stay in both lists.
		/// </summary>
		public void ClearCommands(IWorkbook workbook)
		{
			ClearCommands(_undoList, workbook);
			ClearCommands(_redoList, workbook);
		}

		public virtual Command CreateCommandClear(IRange range)
		{
			return new CommandRange.Clear(range);
		}

		public virtual Command CreateCommandClearContents(IRange range)
		{
			return new CommandRange.ClearContents(range);
		}

		public virtual Command CreateCommandClearFormats(IRange range)
		{
			return new CommandRange.ClearFormats(range);
		}
	
		public virtual Command CreateCommandCopy(IRange range)
		{
			return new CommandRange.Copy(range);
		}
	
		public virtual Command CreateCommandCut(IRange range)
		{
			return new CommandRange.Cut(range);
		}
	
		public virtual Command CreateCommandDelete(IRange range)
		{
			return new CommandRange.Delete(range);
		}

		public virtual Command CreateCommandDelete(IRange range, DeleteShiftDirection shiftDirection)
		{
			return new CommandRange.Delete(range, shiftDirection);
		}

		public virtual Command CreateCommandInsert(IRange range)
		{
			return new CommandRange.Insert(range);
		}
	
		public virtual Command CreateCommandInsert(IRange range, InsertShiftDirection shiftDirection)
		{
			return new CommandRange.Insert(range, shiftDirection);
		}
	
		public virtual Command CreateCommandPaste(IRange range)
		{
			return new CommandRange.Paste(range);
		}
	
		public virtual Command CreateCommandPasteSpecial(IRange range, PasteType pasteType, PasteOperation pasteOperation, bool skipBlanks, bool transpose)
		{
			return new CommandRange.PasteSpecial(range, pasteType, pasteOperation, skipBlanks, transpose);
		}
	
		public virtual Command CreateCommandPrint(ISheet sheet, SpreadsheetGear.Printing.PrintWhat printWhat, bool printPreview, bool showPrintDialog)
		{
			// Without a print delegate the result is null, and Execute turns a null command into
			// false.
			if (HasCommandManagerDelegate)
				return CommandManagerDelegate.BuildSheetPrintCommand(sheet, printWhat, printPreview, showPrintDialog);
			return null;
		}

		public virtual Command CreateCommandPrint(ICollection<IPrintable> printables, bool printPreview, bool showPrintDialog)
		{
			if (HasCommandManagerDelegate)
				return CommandManagerDelegate.BuildPrintCommand(printables, printPreview, showPrintDialog);
			return null;
		}

		public virtual bool Execute(Command command)
		{
			// Throws if a command is already running, so a command cannot start another one
			// through this manager.
			CheckExecuting();
			if (command == null)
				return false;
			_executingCommand = command;
			bool internalDisposeRequired = true;

			try
			{
				// The false argument marks a first run, where Redo passes true. Once the run
				// succeeds, a new entry in the history empties the redo list, because the commands
				// in it no longer follow from the current state.
				if (command.ExecuteInternal(false))
				{
					if (UndoSupported)
					{
						// AddUndo takes ownership only when it keeps the command; otherwise the
						// finally block disposes it.
						if (AddUndo(command))
							internalDisposeRequired = false;
						ClearCommandsRedos();
						ValidateUndo();
					}
					return true;
				}
				else
					return false;
			}
			finally
			{
				// The cleanup runs on success, on failure and on an exception. Clearing
				// _executingCommand last lets CheckExecuting allow the next call.
				if (internalDisposeRequired)
					_executingCommand.DisposeInternal();
				UIManager.ResetOnCommandEvents();
				_executingCommand = null;
			}
		}

		public virtual bool Redo()
		{
			CheckExecuting();
			Command redo = CurrentRedo;
			// Throws when the redo list is empty. Callers can check CanRedo or RedoEnabled first.
			if (redo == null)
				throw new InvalidOperationException("Nothing to Redo.");
			// The command leaves the redo list before it runs. If it fails, it is disposed and
			// belongs to neither list.
			RemoveLastRedo();
			_executingCommand = redo;
			bool internalDisposeRequired = true;
			try
			{
				if (redo.ExecuteInternal(true))
				{
					if (AddUndo(redo))
						internalDisposeRequired = false;
					return true;
				}
			}
			finally
			{
				if (internalDisposeRequired)
					_executingCommand.DisposeInternal();
				UIManager.ResetOnCommandEvents();
				_executingCommand = null;
				ValidateUndo();
			}
			return false;
		}

		public virtual bool Undo()
		{
			CheckExecuting();
			Command undo = CurrentUndo;
			if (undo == null)
				throw new InvalidOperationException("Nothing to Undo.");
			// Like Redo, the command is taken off its list first. After a successful UndoInternal
			// it always goes to the redo list, whatever its UndoSupport, so it is never disposed
			// on that path.
			RemoveLastUndo();
			_executingCommand = undo;
			bool internalDisposeRequired = true;
			try
			{
				if (undo.UndoInternal())
				{
					AddRedo(undo);
					internalDisposeRequired = false;
					return true;
				}
			}
			finally
			{
				if (internalDisposeRequired)
					_executingCommand.DisposeInternal();
				UIManager.ResetOnCommandEvents();
				_executingCommand = null;
				ValidateUndo();
			}
			return false;
		}
	
		internal Validator ActiveValidator
		{
			get { return _activeValidator; }
		}
	
		internal Command CurrentUndo
		{
			get
			{
				// Last holds the most recent command, and First holds the oldest one, which the
				// limit trims first.
				if (_undoList.Count == 0)
					return null;
				return _undoList.Last.Value;
			}
		}
	
		internal Command ExecutingCommand
		{
			get { return _executingCommand; }
		}
	
		internal bool IsExecuting
		{
			get { return _executingCommand != null; }
		}
	
		internal bool RedoEnabled
		{
			// Needs a redo entry, and either no cell edit in progress or edit checks suppressed by
			// the EditManager.
			get { return CanRedo && (!UIManager.IsEditing || EditManager.IsSuppressingEditChecks()); }
		}
	
		internal bool UndoEnabled
		{
			get { return CanUndo && (!UIManager.IsEditing || EditManager.IsSuppressingEditChecks()); }
		}
	
		internal bool UndoSupported
		{
			// An UndoLimit of zero or below turns the history off, so Execute neither adds
			// commands nor clears the redo list.
			get { return (UndoLimit > 0); }
		}
	
		internal IWorkbookSet WorkbookSet
		{
			get { return UIManager.GetWorkbookSet(); }
		}

		internal void UIStateChange(object sender, WorkbookEventArgs e)
		{
			// Decides, for each notice kind, whether the history is wiped
			// (ClearCommandsCoreEvents) and whether the validator is asked to refresh. Kinds with
			// no case here, such as those sent by Apply and OnSave, change nothing.
			switch (e.Session())
			{
				case ActionKind.Value2:
					ClearCommandsCoreEvents();
					InvalidateValidator();
					break;
				case ActionKind.Value3:
					ClearCommandsCoreEvents();
					InvalidateValidator();
					break;
				case ActionKind.Value1:
					ClearCommandsCoreEvents();
					break;
				case ActionKind.Value6:
					bool clear = false;
					ShapeAction shapeAction = e.Scroll();
					// Options 0, 1 and 3 refresh the validator and may clear the history; options
					// 5, 8 and 9 do neither; any other option may clear without a refresh.
					switch (shapeAction)
					{
						case ShapeAction.Option0:
						case ShapeAction.Option1:
						case ShapeAction.Option3:
							clear = true;
							InvalidateValidator();
							break;
						case ShapeAction.Option5:
						case ShapeAction.Option8:
						case ShapeAction.Option9:
							break;
						default:
							clear = true;
							break;
					}
					if (clear)
					{
						ISelectableShapeCollection shapes = e.Selection();
						int count = shapes.Count;
						// The history is cleared as soon as one selected shape is not supported by
						// AutoShapeGeometry. If every shape is supported, or none is selected, the
						// history stays.
						for (int i = 0; i < count; ++i)
						{
							if (!AutoShapeGeometry.IsSupportedShape(shapes.Item2(i)))
							{
								ClearCommandsCoreEvents();
								break;
							}
						}
					}
					break;
				case ActionKind.Value4:
					ValidateUndo();
					break;
				case ActionKind.Value7:
					// Sheet operations 1, 2 and 5 keep the history and all others clear it, but
					// the validator is refreshed in every case.
					switch (e.Style())
					{
						case SheetOperation.Option1:
						case SheetOperation.Option2:
						case SheetOperation.Option5:
							break;
						default:
							ClearCommandsCoreEvents();
							break;
					}
					InvalidateValidator();
					break;
				case ActionKind.Value8:
					ClearCommandsCoreEvents();
					InvalidateValidator();
					break;
				case ActionKind.Value10:
					// Follows the same pattern as sheets: workbook operations 1, 5 and 6 keep the
					// history, and the validator is always refreshed.
					switch (e.Formatting())
					{
						case WorkbookOperation.Option1:
						case WorkbookOperation.Option5:
						case WorkbookOperation.Option6:
							break;
						default:
							ClearCommandsCoreEvents();
							break;
					}
					InvalidateValidator();
					break;
				case ActionKind.Value11:
					ClearCommandsCoreEvents();
					InvalidateValidator();
					break;
				case ActionKind.Value9:
				case ActionKind.Value12:
				case ActionKind.Value13:
				case ActionKind.Value14:
				case ActionKind.Value15:
				case ActionKind.Value17:
				case ActionKind.Value19:
				case ActionKind.Value22:
				case ActionKind.Value28:
				case ActionKind.Value31:
					InvalidateValidator();
					break;
				case ActionKind.Value23:
					InvalidateValidator();
					// Besides the validator refresh, only marks the undo state as stale for the
					// form UI; the lists themselves stay as they are.
					InvalidateUndo();
					break;
			}
		}
	
	
		internal void UpdateUndo()
		{
			// Marks the form's undo state stale and then validates it, so a change to the limit
			// shows up right away.
			InvalidateUndo();
			ValidateUndo();
		}

		private IPrintCommands CommandManagerDelegate
		{
			get { return UIManager.GetCommandManagerDelegate(); }
		}

		private Command CurrentRedo
		{
			get
			{
				if (_redoList.Count == 0)
					return null;
				return _redoList.Last.Value;
			}
		}
	
		private EditManager EditManager
		{
			get { return UIManager.GetEditManager(); }
		}
	
		private bool HasCommandManagerDelegate
		{
			get { return UIManager.HasCommandManagerDelegate(); }
		}
	
		private PanelContext UIManager
		{
			get { return _uiManager; }
		}
	
		private void AddRedo(Command command)
		{
			// Redo entries count against the same UndoLimit as undo entries.
			_redoList.AddLast(command);
			ClearCommandsRedosToLimits();
			InvalidateUndo();
		}
		
		private bool AddUndo(Command command)
		{
			bool addUndo = false, clearUndos = false;
			CommandUndoSupport undoSupport = command.UndoSupport;
			// None wipes every command of the command's workbook. Full is kept only if the command
			// has a valid undo state, and otherwise it wipes them the same way. Any other value
			// neither keeps nor wipes, so the caller disposes the command.
			switch (undoSupport)
			{
				case CommandUndoSupport.None:
					clearUndos = true;
					break;
				case CommandUndoSupport.Full:
					if (command.HasValidUndoState)
						addUndo = true;
					else
						clearUndos = true;
					break;
			}
			if (addUndo)
			{
				_undoList.AddLast(command);
				// Trimming after the add means the new command survives and the oldest ones are
				// dropped. With a limit of 16 and 16 entries already, the 17th push disposes
				// First.
				ClearCommandsUndosToLimits();
			}
			if (clearUndos)
				ClearCommands(command.Workbook);
			InvalidateUndo();
			return addUndo;
		}

		private void CheckExecuting()
		{
			if (IsExecuting)
				throw new InvalidOperationException("Command Manager cannot execute until current execution is finished.");
		}

		internal void ClearCommands(IWorkbookWindow workbookView)
		{
			ClearCommands(_undoList, workbookView);
			ClearCommands(_redoList, workbookView);
		}

		private void ClearCommands(LinkedList<Command> list, IWorkbook workbook)
		{
			{
				LinkedListNode<Command> listCursor = list.First;
				while (listCursor != null)
				{
					// The next node has to be read before Remove: once a node is detached from a
					// LinkedList, its Next returns null and the walk would stop.
					LinkedListNode<Command> nextListCursor = listCursor.Next;
					if (Object.ReferenceEquals(listCursor.Value.Workbook, workbook))
					{
						listCursor.Value.DisposeInternal();
						list.Remove(listCursor);
						InvalidateUndo();
					}
					listCursor = nextListCursor;
				}
			}
		}

		private void ClearCommands(LinkedList<Command> list, IWorkbookWindow workbookView)
		{
			{
				LinkedListNode<Command> listCursor = list.First;
				while (listCursor != null)
				{
					LinkedListNode<Command> nextListCursor = listCursor.Next;
					// Same walk as the workbook overload, but it matches each command's
					// WorkbookView by reference.
					if (Object.ReferenceEquals(listCursor.Value.WorkbookView, workbookView))
					{
						listCursor.Value.DisposeInternal();
						list.Remove(listCursor);
						InvalidateUndo();
					}
					listCursor = nextListCursor;
				}
			}
		}

		private void ClearCommandsCoreEvents()
		{
			// Changes made by the running command itself, or made while
			// DontClearCommandsCoreEvents is set, leave the history alone.
			if (!IsExecuting && !DontClearCommandsCoreEvents)
			{
				ClearCommandsUndos();
				ClearCommandsRedos();
			}
		}
	
		internal void ClearCommandsRedos()
		{
			while (_redoList.Count > 0)
			{
				// Each command is disposed before its node is dropped; the removed commands are
				// not kept anywhere.
				_redoList.First.Value.DisposeInternal();
				RemoveFirstRedo();
			}
		}
	
		private void ClearCommandsRedosToLimits()
		{
			// Math.Max keeps a negative limit from counting as a size, so such a limit trims the
			// list to empty.
			while (_redoList.Count > Math.Max(UndoLimit, 0))
			{
				_redoList.First.Value.DisposeInternal();
				RemoveFirstRedo();
			}
		}
	
		internal void ClearCommandsUndos()
		{
			while (_undoList.Count > 0)
			{
				_undoList.First.Value.DisposeInternal();
				RemoveFirstUndo();
			}
		}
	
		private void ClearCommandsUndosToLimits()
		{
			while (_undoList.Count > Math.Max(UndoLimit, 0))
			{
				_undoList.First.Value.DisposeInternal();
				RemoveFirstUndo();
			}
		}

		private void GetLock()
		{
			WorkbookSet.GetLock();
		}
	
		private void ReleaseLock()
		{
			WorkbookSet.ReleaseLock();
		}
	
		private void RemoveFirstRedo()
		{
			_redoList.RemoveFirst();
			InvalidateUndo();
		}
	
		private void RemoveFirstUndo()
		{
			_undoList.RemoveFirst();
			InvalidateUndo();
		}
	
		private void RemoveLastRedo()
		{
			_redoList.RemoveLast();
			InvalidateUndo();
		}
	
		private void RemoveLastUndo()
		{
			_undoList.RemoveLast();
			InvalidateUndo();
		}
	
		private void InvalidateUndo()
		{
			// Both undo notifications do nothing when no form UI manager is attached.
			if (UIManager.HasFormUIManager())
				UIManager.GetFormUIManager().InvalidateUndo();
		}
	
		private void ValidateUndo()
		{
			if (UIManager.HasFormUIManager())
				UIManager.GetFormUIManager().ValidateUndo();
		}
	
		private void InvalidateValidator()
		{
			ActiveValidator.RequestRefresh();
		}

		#region IWorkbookEventSink: the set's change notices

		/// <summary>
		/// A notice of the workbook set goes to this manager's history (UIStateChange), to the
		/// set's open dialogs and to the views showing the set. A notice whose arguments they read
		/// goes under the kind they read them under: charts (1), ranges (3), shapes (6), sheets (7),
		/// workbook operations (10), calculation events (13), workbook windows (14) and worksheet
		/// windows (15). The others are chosen by what UIStateChange does for them: a batch ended
		/// refreshes it all (23), the others refresh the validator or nothing. While a background
		/// calculation runs, the dialogs and views are told once, when it ends. The dialogs only mark
		/// themselves stale on a notice; they catch up on the completion notice (4), told when the
		/// set's lock is given up after notices told outside a background calculation (SetEnabled).
		/// </summary>
		private void Notify(ActionKind kind, WorkbookEventArgs e)
		{
			// The kind and the set are stamped on the arguments first, because UIStateChange reads
			// e.Session(). The history is updated right away even during a background calculation.
			// While it runs, a later notice replaces _deferred, so only the newest one is told
			// when it ends.
			e.Session(kind);
			e.WorkbookSet(WorkbookSet);
			UIStateChange(this, e);
			if (_calculating)
				_deferred = e;
			else
			{
				Tell(e);
				// The completion kind (Value4) does not set _told. Without this check, the
				// completion sent from SetEnabled would set _told again and trigger another
				// completion on the next call.
				_told |= kind != ActionKind.Value4;
			}
		}

		private void Tell(WorkbookEventArgs e)
		{
			_uiManager.GetDialogManager().OnWorkbookEvent(this, e);
			// A copy of the list is enumerated, so a view may attach or detach from inside its
			// handler without breaking the loop.
			foreach (IWorkbookWindow window in _windows.ToArray())
				window.OnWorkbookEvent(this, e);
		}

		/// <summary>
		/// A view showing the set joins (or leaves) the views told of its changes.
		/// </summary>
		internal void AttachWindow(IWorkbookWindow window, bool attach)
		{
			// Removing first keeps each view in the list at most once, even when it attaches
			// twice.
			_windows.Remove(window);
			if (attach)
				_windows.Add(window);
		}

		ShapeView IWorkbookEventSink.CurrentView
		{
			get { return ShapeView.ᜀ(((CalcEngine)WorkbookSet).GetExtensionHost(), this); }
		}

		/// <summary>
		/// Set while a background calculation runs.
		/// </summary>
		bool IWorkbookEventSink.IsActive
		{
			// SetEnabled reads this flag to decide whether the deferred notice can be told.
			set { _calculating = value; }
		}

		void IWorkbookEventSink.Apply(StateKind comment)
		{
			WorkbookEventArgs e = new WorkbookEventArgs();
			e.Comment(comment);
			Notify(ActionKind.Value5, e);
		}

		void IWorkbookEventSink.ApplyChart(SpreadsheetGear.Charts.IChart chart, ChartFormatSpec spec)
		{
			WorkbookEventArgs e = new WorkbookEventArgs();
			e.Chart(chart);
			e.Validation(spec);
			Notify(ActionKind.Value1, e);
		}

		void IWorkbookEventSink.Reset()
		{
			Notify(ActionKind.Value23, new WorkbookEventArgs());
		}

		void IWorkbookEventSink.ApplyRange(IRange range, PageState state)
		{
			WorkbookEventArgs e = new WorkbookEventArgs();
			e.Range(range);
			e.Cursor(state);
			Notify(ActionKind.Value3, e);
		}

		void IWorkbookEventSink.ApplySelection(ISelectableShapeCollection shapes, ShapeAction action)
		{
			WorkbookEventArgs e = new WorkbookEventArgs();
			e.Selection(shapes);
			e.Scroll(action);
			Notify(ActionKind.Value6, e);
		}

		/// <summary>
		/// The set's lock is given up, or a background calculation ended: what it changed is told,
		/// and the completion follows the notices told since the lock was last given up.
		/// </summary>
		void IWorkbookEventSink.SetEnabled(bool enabled)
		{
			// The deferred notice is taken and cleared first, so it is told at most once. It is
			// told only once the calculation flag is off.
			WorkbookEventArgs e = _deferred;
			_deferred = null;
			if (e != null && !_calculating)
				Tell(e);
			if (_told)
			{
				// _told is reset before Notify runs, so the completion notice does not count as a
				// new change.
				_told = false;
				Notify(ActionKind.Value4, new WorkbookEventArgs());
			}
		}

		void IWorkbookEventSink.ActivateCell(IWorksheet worksheet, int row, int column)
		{
			WorkbookEventArgs e = new WorkbookEventArgs();
			e.Sheet(worksheet);
			e.Print(new Range2(row, column));
			// Cell activation, like application events, goes under kind 13, which only refreshes
			// the validator.
			Notify(ActionKind.Value13, e);
		}

		void IWorkbookEventSink.ApplySheet(ISheet sheet, SheetOperation operation)
		{
			WorkbookEventArgs e = new WorkbookEventArgs();
			e.Sheet(sheet);
			e.Style(operation);
			Notify(ActionKind.Value7, e);
		}

		void IWorkbookEventSink.SetCellFlag(IWorksheet worksheet, int row, int column, bool value)
		{
			WorkbookEventArgs e = new WorkbookEventArgs();
			e.Sheet(worksheet);
			e.Print(new Range2(row, column));
			Notify(ActionKind.Value14, e);
		}

		void IWorkbookEventSink.SetRangeFlag(IWorksheet worksheet, int row1, int column1, int row2, int column2, bool value)
		{
			WorkbookEventArgs e = new WorkbookEventArgs();
			e.Sheet(worksheet);
			e.Print(new Range2(row1, column1, row2, column2));
			Notify(ActionKind.Value15, e);
		}

		void IWorkbookEventSink.ApplyMode(IWorkbook workbook, WorkbookMode mode)
		{
			WorkbookEventArgs e = new WorkbookEventArgs();
			e.Workbook(workbook);
			Notify(ActionKind.Value9, e);
		}

		void IWorkbookEventSink.ApplyOperation(IWorkbook workbook, WorkbookOperation operation)
		{
			WorkbookEventArgs e = new WorkbookEventArgs();
			e.Workbook(workbook);
			e.Formatting(operation);
			Notify(ActionKind.Value10, e);
		}

		void IWorkbookEventSink.OnOpen(IWorkbook workbook)
		{
			WorkbookEventArgs e = new WorkbookEventArgs();
			e.Workbook(workbook);
			Notify(ActionKind.Value17, e);
		}

		/// <summary>
		/// Nothing here keeps a workbook from closing: the result stays as the caller set it.
		/// </summary>
		void IWorkbookEventSink.CheckWorkbook(IWorkbook workbook, ref bool result)
		{
		}

		/// <summary>
		/// The commands of a closed workbook leave the history.
		/// </summary>
		void IWorkbookEventSink.OnClose(IWorkbook workbook)
		{
			// The history is cleared before the notice goes out, so dialogs and views that handle
			// it already see a history without the closed workbook's commands.
			ClearCommands(workbook);
			WorkbookEventArgs e = new WorkbookEventArgs();
			e.Workbook(workbook);
			Notify(ActionKind.Value19, e);
		}

		void IWorkbookEventSink.OnSave(IWorkbook workbook)
		{
			WorkbookEventArgs e = new WorkbookEventArgs();
			e.Workbook(workbook);
			Notify(ActionKind.Value18, e);
		}

		void IWorkbookEventSink.Handle(ApplicationEvent applicationEvent)
		{
			WorkbookEventArgs e = new WorkbookEventArgs();
			e.Layout(applicationEvent);
			Notify(ActionKind.Value13, e);
		}

		void IWorkbookEventSink.ApplyWindowChange(IWorkbookWindowInfo windowInfo, PaneInfo pane)
		{
			WorkbookEventArgs e = new WorkbookEventArgs();
			e.WorkbookWindow(windowInfo);
			e.Pane(pane);
			Notify(ActionKind.Value14, e);
		}

		void IWorkbookEventSink.ApplyWorksheetChange(IWorksheetWindowInfo windowInfo, CheckState2 state)
		{
			WorkbookEventArgs e = new WorkbookEventArgs();
			e.WorksheetWindow(windowInfo);
			e.Filter(state);
			Notify(ActionKind.Value15, e);
		}

		#endregion

		/// <summary>
		/// Views told of the set's changes, in the order they attached.
		/// </summary>
		private List<IWorkbookWindow> _windows = new List<IWorkbookWindow>();
		private bool _calculating;
		private bool _told;
		/// <summary>
		/// The newest notice that arrived during a background calculation, or null when none is
		/// waiting.
		/// </summary>
		private WorkbookEventArgs _deferred;
		private Validator _activeValidator;
		private LinkedList<Command> _undoList;
		private LinkedList<Command> _redoList;
		private Command _executingCommand;
		private int _undoLimit;
		/// <summary>
		/// When set, change notices leave the history in place; the command lists can still be
		/// cleared directly.
		/// </summary>
		internal bool DontClearCommandsCoreEvents;
		private PanelContext _uiManager;
	}
}
