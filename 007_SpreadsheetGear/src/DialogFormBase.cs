/*
 * Base Windows Forms dialog bound to the panel context of one workbook set, which supplies its
 * command manager, dialog manager, error state and update batching. The internal constructor
 * registers the form with the dialog manager and wires Load, FormClosing, FormClosed and Shown. On
 * Load it restores bounds and runs RefreshUI, which fills controls through InitEx. User edits
 * reach SetEx through SetValues, and closing validation reaches ValidateEx; both run inside
 * BeginUpdate/EndUpdate and send exceptions to the host's ReportError. Workbook events only mark
 * the UI state dirty, and ValidateUIStateEx runs later, once per batch of changes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SpreadsheetGear;
using SpreadsheetGear.Commands;

[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public class DialogFormBase : Form, IDialogForm
{
	#region data_members
	/// <summary>
	/// Created on first use by GetErrorProvider, so Dispose only disposes it if some binding asked
	/// for it.
	/// </summary>
	private ErrorProvider errorProvider;
	private PanelContext context;
	private EditCommandFactory formSettings;
	private Control focusedControl;
	/// <summary>
	/// Starts true in the internal constructor, so the first RefreshUI(true) on Load always runs
	/// ValidateUIStateEx.
	/// </summary>
	private bool uiStateDirty;
	private bool validating;
	/// <summary>
	/// True only while RefreshUI runs; SetValues checks it and returns at once, so change events
	/// raised while InitEx fills controls are not applied back.
	/// </summary>
	private bool updatingUI;
	#endregion data_members

	#region constructors
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public DialogFormBase()
	{
	}

	internal DialogFormBase(IWorkbookSet workbookSet)
	{
		// Must be assigned before the next line, because GetDialogManager reaches the dialog
		// manager through this context.
		this.context = PanelContext.GetUIManager(workbookSet);
		this.GetDialogManager().RegisterDialog(this);
		this.uiStateDirty = true;
		Load += new EventHandler(this.OnLoad);
		FormClosing += new FormClosingEventHandler(this.Form_Closing);
		FormClosed += new FormClosedEventHandler(this.OnFormClosed);
		Shown += new EventHandler(this.Form_Shown);
	}
	#endregion constructors

	protected override void Dispose(bool disposing)
	{
		if (disposing && this.errorProvider != null)
		{
			this.errorProvider.Dispose();
		}
		base.Dispose(disposing);
	}

	#region properties
	internal ErrorProvider GetErrorProvider()
	{
		if (this.errorProvider == null)
		{
			// The provider is attached to this form between BeginInit and EndInit, and every
			// binding created below shares this single instance.
			this.errorProvider = new ErrorProvider();
			((System.ComponentModel.ISupportInitialize)this.errorProvider).BeginInit();
			this.errorProvider.ContainerControl = this;
			((System.ComponentModel.ISupportInitialize)this.errorProvider).EndInit();
		}
		return this.errorProvider;
	}

	internal virtual Size SettingDefaultSize
	{
		get { return this.MinimumSize; }
	}

	internal virtual bool SettingScaleDPI
	{
		get { return false; }
	}

	/// <summary>
	/// The base getter reports Size.Empty and the setter discards its value, so placement reports a
	/// 0 by 0 size and stores nothing unless a subclass overrides this.
	/// </summary>
	internal virtual Size SettingSize
	{
		get { return Size.Empty; }
		set { }
	}

	internal string GetTitle()
	{
		return this.Text;
	}

	internal void SetTitle(string title)
	{
		this.Text = title;
	}

	internal EditCommandFactory GetFormSettings()
	{
		return this.formSettings;
	}

	internal void SetFormSettings(EditCommandFactory settings)
	{
		this.formSettings = settings;
	}

	internal IRange GetActiveRange()
	{
		// Resolves through the context, then the command manager's ActiveValidator; the same chain
		// serves the worksheet, workbook and selected-area getters.
		return this.GetActiveValidator().GetActiveCell();
	}

	internal Validator GetActiveValidator()
	{
		return this.GetCommandManager().ActiveValidator;
	}

	internal CommandManager GetCommandManager()
	{
		return this.GetValidationHost().GetCommandManager();
	}

	internal DialogManager GetDialogManager()
	{
		return this.GetValidationHost().GetDialogManager();
	}

	internal Control GetFocusedControl()
	{
		return this.focusedControl;
	}

	internal void SetFocusedControl(Control control)
	{
		this.focusedControl = control;
	}

	internal virtual Control FocusControl
	{
		get { return null; }
	}

	internal bool IsUpdatingUI()
	{
		return this.updatingUI;
	}

	internal IRange GetWorksheetRange()
	{
		return this.GetActiveValidator().GetSelectedArea();
	}

	internal PanelContext GetValidationHost()
	{
		return this.context;
	}

	internal bool IsValidating()
	{
		return this.validating;
	}

	internal ErrorState GetErrorState()
	{
		return this.GetValidationHost().GetErrorState();
	}

	internal IWorksheet GetActiveWorksheet()
	{
		return this.GetActiveValidator().GetWorksheet();
	}

	internal IWorkbook GetActiveWorkbook()
	{
		return this.GetActiveValidator().GetWorkbook();
	}

	internal IWorkbookSet GetWorkbookSet()
	{
		return this.GetValidationHost().GetWorkbookSet();
	}
	#endregion properties

	#region bindings
	internal void OnAction(object sender, ActionArgs e)
	{
	}

	internal ControlBinding CreateControlBinding(Control control, bool closeOnSet)
	{
		return this.CreatePairBinding(control, control, closeOnSet);
	}

	internal ControlBinding CreatePairBinding(Control control, Control errorControl, bool closeOnSet)
	{
		// The binding gets ValidateOnClosing as its cancel handler, so a failed ValidateEx sets
		// Cancel on the event the binding raises.
		return new ControlBinding(this.GetValidationHost(), this.GetErrorProvider(), control, errorControl, new CancelEventHandler(this.ValidateOnClosing), new EventHandlerAdapter(this.OnTextGotFocus), closeOnSet);
	}

	internal ColumnWidthValidator CreateColumnWidthBinding(Control control, Control errorControl, ValidationRules rules, double minimum, double maximum)
	{
		return new ColumnWidthValidator(this.GetValidationHost(), this.GetErrorProvider(), control, errorControl, new ActionHandlerWithArgs(this.OnAction), rules, minimum, maximum);
	}

	internal InputValidator CreateSliderBinding(Control control, ValidationRules rules, double minimum, double maximum)
	{
		return new InputValidator(this.GetValidationHost(), this.GetErrorProvider(), control, control, new ActionHandlerWithArgs(this.OnAction), new EventHandlerAdapter(this.OnTextGotFocus), rules, minimum, maximum);
	}

	internal void ConfigureComboBox(ListControl control, int maxDropDownItems)
	{
		// Controls that are not a ComboBox are left unchanged.
		ComboBox comboBox = control as ComboBox;
		if (comboBox != null)
		{
			comboBox.MaxDropDownItems = maxDropDownItems;
			comboBox.DropDown += new EventHandler(this.OnComboDropDown);
		}
	}

	internal void ConfigureTextBox(TextBox textBox)
	{
		textBox.GotFocus += new EventHandler(this.SelectAllOnFocus);
	}

	internal void OnTextGotFocus(object sender, EventArgs e)
	{
	}
	#endregion bindings

	#region validation
	/// <summary>
	/// Nothing happens until the validator is committed. A valid and applied edit with close true
	/// closes the form without calling SetEx. An invalid or unapplied edit goes through SetValues
	/// for the validator's control. A valid, applied edit with close false does nothing.
	/// </summary>
	internal void HandleValidationResult(IInputValidator validator, bool close)
	{
		if (validator.IsCommitted())
		{
			if (validator.IsValid() && validator.IsApplied())
			{
				if (close)
				{
					Close();
					return;
				}
			}
			else
			{
				this.SetValues(validator.GetControl(), close);
			}
		}
	}

	/// <summary>
	/// The flag is raised before the update batch opens and is cleared in finally. If ValidateEx
	/// throws, the error is reported and e.Cancel keeps the value it already had.
	/// </summary>
	internal void ValidateOnClosing(object sender, System.ComponentModel.CancelEventArgs e)
	{
		this.validating = true;
		this.BeginValidation();
		try
		{
			e.Cancel = !this.ValidateEx(sender);
		}
		catch (Exception ex)
		{
			this.GetValidationHost().ReportError(ex);
		}
		finally
		{
			this.validating = false;
			this.EndValidation();
		}
	}

	internal bool ExecuteCommand(Command command)
	{
		return this.GetCommandManager().Execute(command);
	}

	internal void BeginValidation()
	{
		this.GetValidationHost().BeginUpdate();
	}

	internal void EndValidation()
	{
		this.GetValidationHost().EndUpdate();
	}

	/// <summary>
	/// With validateState true, pending UI-state checks run before InitEx repopulates the controls,
	/// so InitEx sees the current state.
	/// </summary>
	internal void RefreshUI(bool validateState)
	{
		this.updatingUI = true;
		this.BeginValidation();
		try
		{
			if (validateState)
			{
				this.ValidateUIState();
			}
			InitEx();
		}
		catch (Exception ex)
		{
			this.GetValidationHost().ReportError(ex);
		}
		finally
		{
			this.updatingUI = false;
			this.EndValidation();
		}
	}

	internal virtual void InitEx()
	{
	}

	internal virtual void LoadSettings()
	{
	}

	internal virtual void SaveSettings()
	{
	}

	/// <summary>
	/// The focused control is cleared before SetEx, so SetEx can record the control to refocus. If
	/// SetEx throws with close true, Close is skipped, the form stays open, and focus returns to
	/// that control.
	/// </summary>
	internal void SetValues(object sender, bool close)
	{
		if (this.IsUpdatingUI())
		{
			return;
		}
		this.BeginValidation();
		try
		{
			this.SetFocusedControl(null);
			SetEx(sender);
			if (close)
			{
				Close();
			}
		}
		catch (Exception ex)
		{
			this.GetValidationHost().ReportError(ex);
			if (this.GetFocusedControl() != null)
			{
				this.GetFocusedControl().Focus();
			}
		}
		finally
		{
			this.EndValidation();
		}
	}

	internal virtual void SetEx(object sender)
	{
	}

	internal virtual bool ValidateEx(object sender)
	{
		return true;
	}

	internal virtual void ValidateUIStateEx()
	{
	}

	/// <summary>
	/// Returns true for the listed session kinds. For Value15 it returns true only when Filter()
	/// equals CheckState2.Value0, and every other kind returns false.
	/// </summary>
	internal virtual bool CheckUIStateChange(WorkbookEventArgs e)
	{
		ActionKind kind = e.Session();
		switch (kind)
		{
			case ActionKind.Value2:
			case ActionKind.Value3:
			case ActionKind.Value7:
			case ActionKind.Value17:
			case ActionKind.Extra19:
			case ActionKind.Extra22:
			case ActionKind.Extra23:
			case ActionKind.Extra28:
			case ActionKind.Value31:
				return true;
			case ActionKind.Value15:
				return e.Filter() == CheckState2.Value0;
			default:
				return false;
		}
	}

	/// <summary>
	/// A Value4 event runs the pending check now. Other events only OR their result into the flag,
	/// so several changes collapse into one later ValidateUIStateEx call.
	/// </summary>
	internal virtual void HandleUIState(WorkbookEventArgs e)
	{
		if (e.Session() != ActionKind.Value4)
		{
			this.uiStateDirty |= CheckUIStateChange(e);
			return;
		}
		this.ValidateUIState();
	}

	private void ValidateUIState()
	{
		if (this.uiStateDirty)
		{
			// The flag is cleared before the hook runs, so a change reported during
			// ValidateUIStateEx leaves the state dirty for the next check.
			this.uiStateDirty = false;
			ValidateUIStateEx();
		}
	}
	#endregion validation

	#region event handlers
	private void OnComboDropDown(object sender, EventArgs e)
	{
		// Passes null when the sender is not a ComboBox.
		SpreadsheetUiHelpers.FitComboDropDownWidth(sender as ComboBox, null, 320);
	}

	private void SelectAllOnFocus(object sender, EventArgs e)
	{
		(sender as TextBox).SelectAll();
	}

	internal virtual void Form_Closing(object sender, FormClosingEventArgs e)
	{
	}

	internal virtual void OnFormClosed(object sender, FormClosedEventArgs e)
	{
		SpreadsheetUiHelpers.SaveFormBoundsOnClose(this.GetValidationHost(), sender, e);
	}

	internal virtual void OnLoad(object sender, EventArgs e)
	{
		// Bounds are restored before RefreshUI, and uiStateDirty starts true, so the first load
		// runs ValidateUIStateEx and then InitEx.
		SpreadsheetUiHelpers.RestoreFormBounds(sender, e);
		this.RefreshUI(true);
	}

	internal virtual void Form_Shown(object sender, EventArgs e)
	{
		// Done on Shown rather than Load because a WinForms control cannot take focus until its
		// form is visible.
		if (FocusControl != null)
		{
			FocusControl.Focus();
		}
	}
	#endregion event handlers

	#region IDialogForm
	void IDialogForm.GetPlacement(out int left, out int top, out int width, out int height, out int defaultWidth, out int defaultHeight, out bool scaleDpi)
	{
		// Location comes from the live form, while width and height come from SettingSize, not the
		// current Size.
		Point location = Location;
		Size size = SettingSize;
		Size defaultSize = SettingDefaultSize;
		left = location.X;
		top = location.Y;
		width = size.Width;
		height = size.Height;
		defaultWidth = defaultSize.Width;
		defaultHeight = defaultSize.Height;
		scaleDpi = SettingScaleDPI;
	}

	void IDialogForm.SetPlacement(int left, int top, int width, int height)
	{
		// Left and top are ignored; only the size reaches SettingSize.
		SettingSize = new Size(width, height);
	}

	void IDialogForm.ActivateDialog()
	{
		// A minimized window is restored first so that Activate brings it up visibly.
		if (WindowState == FormWindowState.Minimized)
		{
			WindowState = FormWindowState.Normal;
		}
		Activate();
	}

	void IDialogForm.ApplyState(object state)
	{
		SpreadsheetUiHelpers.ShowFormWithOptions(this.GetValidationHost(), state, this, this.GetFormSettings());
	}

	EditCommandFactory IDialogForm.GetFormSettings()
	{
		return this.GetFormSettings();
	}

	void IDialogForm.SetFormSettings(EditCommandFactory settings)
	{
		this.SetFormSettings(settings);
	}

	string IDialogForm.GetDialogName()
	{
		// Uses the runtime type, so each subclass is identified by its own class name.
		return this.GetType().Name;
	}

	void IDialogForm.Close()
	{
		Close();
	}

	void IDialogForm.LoadSettings()
	{
		LoadSettings();
	}

	void IDialogForm.SaveSettings()
	{
		SaveSettings();
	}

	void IDialogForm.OnStateChanged(object sender, StateChangedEventArgs e)
	{
	}

	void IDialogForm.OnWorkbookEvent(object sender, WorkbookEventArgs e)
	{
		// Every workbook event is routed into the dirty-flag logic of HandleUIState.
		this.HandleUIState(e);
	}

	int IDialogForm.Bottom
	{
		get { return this.Bottom; }
	}

	int IDialogForm.Height
	{
		get { return this.Height; }
		set { this.Height = value; }
	}

	int IDialogForm.Left
	{
		get { return this.Left; }
		set { this.Left = value; }
	}

	int IDialogForm.Right
	{
		get { return this.Right; }
	}

	int IDialogForm.Top
	{
		get { return this.Top; }
		set { this.Top = value; }
	}

	int IDialogForm.Width
	{
		get { return this.Width; }
		set { this.Width = value; }
	}

	void IDialogForm.Show()
	{
		base.Show();
	}
	#endregion IDialogForm
}
