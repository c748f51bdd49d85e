using System;
using System.Windows.Forms;
using SpreadsheetGear;
using SpreadsheetGear.Commands;

/// <summary>
/// Base of the key handlers of a sheet view. The view's interaction hands each key to the handler
/// the view model names (cells, or the selected shapes); DispatchKey sends it to the group it
/// belongs to. Each group first asks the base, which takes the keys every view shares (switching
/// sheets, the clipboard and undo, go to and calculate), and a derived handler adds its own.
/// The modifier queries read the key being handled.
/// </summary>
internal abstract class KeyHandlerBase
{
	private SheetInteractionBase owner;
	private ViewState key;

	internal KeyHandlerBase(SheetInteractionBase owner)
	{
		this.owner = owner;
	}

	internal SheetInteractionBase GetOwner()
	{
		return owner;
	}

	internal void OnKeyDown(ViewState key)
	{
		ViewState previous = this.key;
		this.key = key;
		try
		{
			DispatchKey(key);
		}
		finally
		{
			this.key = previous;
		}
	}

	internal void OnKeyUp(ViewState key)
	{
		ViewState previous = this.key;
		this.key = key;
		try
		{
			HandleShiftKey(key);
		}
		finally
		{
			this.key = previous;
		}
	}

	/// <summary>
	/// A typed character starts an entry in the active cell that begins with it.
	/// </summary>
	internal virtual void OnCommand(TextToken command)
	{
		if (command == null || command.Length == 0 || char.IsControl(command.SingleCharacter) || Editor().IsEditing)
			return;
		if (WorkbookControl().AllowEditCommands && SheetState().CanClearRange)
			Editor().BeginEdit(StatusArea.Cell, EditMode.Enter, KeyFlags.Keyboard, command.Text);
	}

	/// <summary>
	/// Sends the key to the handler of its group; the base handles none.
	/// </summary>
	internal virtual void DispatchKey(ViewState key)
	{
		key.Handled(false);
	}

	/// <summary>
	/// A released key; the base handles none.
	/// </summary>
	internal virtual void HandleShiftKey(ViewState key)
	{
		key.Handled(false);
	}

	/// <summary>
	/// Ctrl+PageUp and Ctrl+PageDown activate the previous and the next sheet, once the edit in
	/// progress could be ended.
	/// </summary>
	internal virtual bool TryHandlePageKey(ViewState key)
	{
		if (!IsControlPressed() || IsAltPressed() || IsShiftPressed())
			return false;
		SheetStrip tabs = WorkbookControl().ToolProvider;
		if (tabs != null)
			tabs.MoveSelection(key.Key == Key.PageDown);
		return true;
	}

	/// <summary>
	/// Ctrl+C, Ctrl+X and Ctrl+V copy, cut and paste the selection; Ctrl+Z and Ctrl+Y undo and
	/// redo the last command.
	/// </summary>
	internal virtual bool TryHandleEditKey(ViewState key)
	{
		if (!IsControlPressed() || IsAltPressed() || IsShiftPressed())
			return false;
		IWorkbookWindow window = WorkbookControl();
		Validator state = SheetState();
		switch (key.Key)
		{
			case Key.C:
				if (!state.CanCopy)
					return false;
				window.Copy();
				return true;
			case Key.X:
				if (!window.AllowEditCommands || !state.CanCut)
					return false;
				window.Cut();
				return true;
			case Key.V:
				if (!window.AllowEditCommands || !state.CanPaste)
					return false;
				window.Paste();
				return true;
			case Key.Z:
				if (!window.AllowEditCommands || !Editor().TryCommit() || !Commands().CanUndo)
					return false;
				Commands().Undo();
				RefreshView(UpdateFlags.Invalidate);
				return true;
			case Key.Y:
				if (!window.AllowEditCommands || !Editor().TryCommit() || !Commands().CanRedo)
					return false;
				Commands().Redo();
				RefreshView(UpdateFlags.Invalidate);
				return true;
		}
		return false;
	}

	/// <summary>
	/// F5 opens the go-to dialog; F9 recalculates the workbook set.
	/// </summary>
	internal virtual bool TryHandleFunctionKey(ViewState key)
	{
		if (IsAltPressed() || IsControlPressed() || IsShiftPressed())
			return false;
		switch (key.Key)
		{
			case Key.F5:
				return SheetState().CanGoTo && ShowDialog(WorkbookHelpers.GotoDialogName) != null;
			case Key.F9:
				if (!Editor().TryCommit())
					return true;
				IWorkbookWindow window = WorkbookControl();
				window.GetLock();
				try
				{
					window.ActiveWorkbookSet.Calculate();
				}
				finally
				{
					window.ReleaseLock();
				}
				RefreshView(UpdateFlags.Invalidate);
				return true;
		}
		return false;
	}

	/// <summary>
	/// An input method composition begins: the active cell is opened for an entry, so the
	/// composed text goes into its editor.
	/// </summary>
	internal virtual bool HandleImeKey(ViewState key)
	{
		if (Editor().IsEditing)
			return false;
		if (!WorkbookControl().AllowEditCommands || !SheetState().CanClearRange)
			return false;
		Editor().BeginEdit(StatusArea.Cell, EditMode.Enter, KeyFlags.Keyboard, "");
		return true;
	}

	internal bool IsAltPressed()
	{
		return key != null && key.ᜀ();
	}

	internal bool IsControlPressed()
	{
		return key != null && key.ᜁ();
	}

	internal bool IsShiftPressed()
	{
		return key != null && key.ᜄ();
	}

	internal bool IsScrollLock()
	{
		try
		{
			return Control.IsKeyLocked(Keys.Scroll);
		}
		catch (NotSupportedException)
		{
			return false;
		}
	}

	internal IWorkbookWindow WorkbookControl()
	{
		return owner.GetOwner();
	}

	internal EditManager Editor()
	{
		return owner.GetPaneLayout().GetEditManager();
	}

	internal EditorHost ScrollModel()
	{
		return owner.GetScrollModel();
	}

	internal CommandManager Commands()
	{
		return WorkbookControl().PanelContext.GetCommandManager();
	}

	internal Validator SheetState()
	{
		return Commands().ActiveValidator;
	}

	internal bool ExecuteCommand(Command command, bool refresh)
	{
		return owner.GetPaneLayout().ᜀ(command, refresh);
	}

	/// <summary>
	/// Shows the named dialog of the window's workbook set; null when it was not shown.
	/// </summary>
	internal IDialogForm ShowDialog(string name)
	{
		return WorkbookControl().PanelContext.ShowDialog(WorkbookControl(), name);
	}

	internal void RefreshView(UpdateFlags flags)
	{
		owner.GetPaneLayout().Update(flags);
	}
}
