/*
 * Runs a Windows Forms dialog against a workbook set, reaching commands, the active range and view
 * state through a panel host taken from that set. The workbook-set constructor registers the form
 * with the host's dialog registry and wires the form events. Load restores the saved bounds and
 * then initializes; Closed saves the bounds. Subclass hooks such as InitEx, SetEx, ValidateEx and
 * ValidateUIStateEx run between BeginOperation and EndOperation, and any exception they throw goes
 * to the host's HandleException instead of propagating. Key input marks the UI state dirty, so the
 * next Enter or initialization runs ValidateUIStateEx once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SpreadsheetGear;
using SpreadsheetGear.Commands;

[EditorBrowsable(EditorBrowsableState.Never)]
public partial class BaseForm : System.Windows.Forms.Form, DesignerDialog
{
    /// <summary>
    /// Leaves the host unset, does not register the form and attaches no form events; only the
    /// workbook-set constructor does these.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public BaseForm()
    {
    }

    internal BaseForm(SpreadsheetGear.IWorkbookSet workbookSet)
    {
        // The host must be assigned before Register, because GetDialogRegistry reads the registry
        // from the host.
        this.host = PanelHost.FromWorkbookSet(workbookSet);
        this.GetDialogRegistry().Register(this);
        // Starts dirty so that the first Initialize(true) from Form_Load runs ValidateUIStateEx.
        this.uiStateDirty = true;
        base.Load += new EventHandler(this.Form_Load);
        base.FormClosing += new FormClosingEventHandler(this.Form_Closing);
        base.FormClosed += new FormClosedEventHandler(this.Form_Closed);
        base.Shown += new EventHandler(this.Form_Shown);
    }

    internal CommandFactory GetCommandFactory()
    {
        return this.commandFactory;
    }

    internal void SetCommandFactory(CommandFactory factory)
    {
        this.commandFactory = factory;
    }

    /// <summary>
    /// Range, active cell, worksheet and workbook all come from the command manager's active
    /// validator at call time, so they are not cached on the form.
    /// </summary>
    internal SpreadsheetGear.IRange GetRange()
    {
        return this.GetActiveValidator().GetRange();
    }

    internal ActiveCommandValidator GetActiveValidator()
    {
        return this.GetCommandManager().ActiveValidator;
    }

    internal SpreadsheetGear.Commands.CommandManager GetCommandManager()
    {
        return this.GetHost().GetCommandManager();
    }

    internal DialogRegistry GetDialogRegistry()
    {
        return this.GetHost().GetDialogRegistry();
    }

    /// <summary>
    /// Apply clears this before SetEx and focuses it if SetEx throws, so a SetEx override can
    /// record the control whose value failed.
    /// </summary>
    internal System.Windows.Forms.Control GetErrorControl()
    {
        return this.errorControl;
    }

    internal void SetErrorControl(System.Windows.Forms.Control control)
    {
        this.errorControl = control;
    }
    /// <summary>
    /// Form_Shown focuses this control only when an override returns a non-null control.
    /// </summary>
    internal virtual System.Windows.Forms.Control FocusControl
    {
        get
        {
            return null;
        }
    }

    internal bool IsInitializing()
    {
        return this.initializing;
    }

    internal SpreadsheetGear.IRange GetActiveCell()
    {
        return this.GetActiveValidator().GetActiveCell();
    }

    internal PanelHost GetHost()
    {
        return this.host;
    }

    internal bool IsValidating()
    {
        return this.validating;
    }

    internal ViewStateInfo GetViewState()
    {
        return this.GetHost().GetViewState();
    }

    internal SpreadsheetGear.IWorksheet GetWorksheet()
    {
        return this.GetActiveValidator().GetWorksheet();
    }

    internal SpreadsheetGear.IWorkbook GetWorkbook()
    {
        return this.GetActiveValidator().GetWorkbook();
    }

    internal SpreadsheetGear.IWorkbookSet GetWorkbookSet()
    {
        return this.GetHost().GetWorkbookSet();
    }

    internal bool ExecuteCommand(SpreadsheetGear.Commands.Command command)
    {
        return this.GetCommandManager().Execute(command);
    }

    internal void BeginOperation()
    {
        this.GetHost().BeginOperation();
    }

    internal void EndOperation()
    {
        this.GetHost().EndOperation();
    }

    internal void Initialize(bool validateFirst)
    {
        // While this flag is set, Apply returns at once, so change events raised as InitEx fills
        // controls do not write values back.
        this.initializing = true;
        this.BeginOperation();
        try
        {
            if (validateFirst)
            {
                this.ValidateUIState();
            }
            this.InitEx();
        }
        catch (System.Exception ex)
        {
            // The exception is reported but not rethrown; the finally block still clears the flag
            // and ends the operation.
            this.GetHost().HandleException(ex);
        }
        finally
        {
            this.initializing = false;
            this.EndOperation();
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
    /// The sender is forwarded unchanged to SetEx; ApplyResult passes the command result's value
    /// here instead of a control.
    /// </summary>
    internal void Apply(object sender, bool close)
    {
        if (this.IsInitializing())
        {
            return;
        }
        this.BeginOperation();
        try
        {
            // Clears any control left by an earlier failed apply, so a stale control is not
            // focused.
            this.SetErrorControl((System.Windows.Forms.Control)null);
            this.SetEx(sender);
            if (close)
            {
                // Close runs only if SetEx completes; when SetEx throws, the dialog stays open and
                // the recorded error control gets focus.
                this.Close();
            }
        }
        catch (System.Exception ex)
        {
            this.GetHost().HandleException(ex);
            if (this.GetErrorControl() != null)
            {
                this.GetErrorControl().Focus();
            }
        }
        finally
        {
            this.EndOperation();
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
    /// Editing keys count as a change. A Character key counts only without modifiers, so a
    /// character typed with a modifier held leaves the state clean; every other key returns false.
    /// </summary>
    internal virtual bool CheckUIStateChange(KeyInputArgs e)
    {
        KeyCode2 keyCode = e.GetKeyCode();
        switch (keyCode)
        {
            case KeyCode2.Back:
            case KeyCode2.Delete:
            case KeyCode2.Paste:
            case KeyCode2.Cut:
            case KeyCode2.Undo:
            case KeyCode2.Redo:
            case KeyCode2.Clear:
            case KeyCode2.Insert:
            case KeyCode2.Text:
                return true;
            case KeyCode2.Character:
                return e.GetModifiers() == KeyModifiers.None;
            default:
                return false;
        }
    }

    internal virtual void OnKeyInput(KeyInputArgs e)
    {
        KeyCode2 keyCode = e.GetKeyCode();
        // Enter validates immediately; other keys are OR-ed into the flag, so once dirty it stays
        // dirty until ValidateUIState clears it.
        if (keyCode != KeyCode2.Enter)
        {
            this.uiStateDirty |= this.CheckUIStateChange(e);
        }
        else
        {
            this.ValidateUIState();
        }
    }

    CommandFactory DesignerDialog.GetCommandFactory()
    {
        return this.GetCommandFactory();
    }

    void DesignerDialog.SetCommandFactory(CommandFactory factory)
    {
        this.SetCommandFactory(factory);
    }

    /// <summary>
    /// Uses the runtime type, so each subclass reports its own class name.
    /// </summary>
    string DesignerDialog.GetName()
    {
        Type type = base.GetType();
        return type.Name;
    }

    void DesignerDialog.Close()
    {
        base.Close();
    }

    void DesignerDialog.LoadSettings()
    {
        this.LoadSettings();
    }

    void DesignerDialog.SaveSettings()
    {
        this.SaveSettings();
    }

    /// <summary>
    /// Registry events are ignored by this base dialog.
    /// </summary>
    void DesignerDialog.OnEvent(object sender, EventInfo e)
    {
    }

    void DesignerDialog.OnKeyInput(object sender, KeyInputArgs e)
    {
        this.OnKeyInput(e);
    }

    private void ValidateUIState()
    {
        if (this.uiStateDirty)
        {
            // The flag is cleared before the hook runs, so a hook that throws does not leave the
            // state marked dirty.
            this.uiStateDirty = false;
            this.ValidateUIStateEx();
        }
    }

    protected override void Dispose(bool disposing)
    {
        // The error provider is created lazily and may still be null here.
        if (disposing && this.errorProvider != null)
        {
            this.errorProvider.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Created on first use with this form as its container; every binding made by this form shares
    /// the same instance.
    /// </summary>
    internal System.Windows.Forms.ErrorProvider GetErrorProvider()
    {
        if (this.errorProvider == null)
        {
            this.errorProvider = new System.Windows.Forms.ErrorProvider();
            ((ISupportInitialize)this.errorProvider).BeginInit();
            this.errorProvider.ContainerControl = (System.Windows.Forms.ContainerControl)this;
            ((ISupportInitialize)this.errorProvider).EndInit();
        }
        return this.errorProvider;
    }
    /// <summary>
    /// Defaults to MinimumSize; GetPlacement reports it as the default width and height.
    /// </summary>
    internal virtual System.Drawing.Size SettingDefaultSize
    {
        get
        {
            return this.MinimumSize;
        }
    }
    internal virtual bool SettingScaleDPI
    {
        get
        {
            return false;
        }
    }
    /// <summary>
    /// The base getter returns Size.Empty and the setter discards the value, so GetPlacement
    /// reports 0 by 0 and SetPlacement stores nothing unless a subclass overrides this.
    /// </summary>
    internal virtual System.Drawing.Size SettingSize
    {
        get
        {
            return System.Drawing.Size.Empty;
        }
        set
        {
        }
    }

    internal string GetTitle()
    {
        return this.Text;
    }

    internal void SetTitle(string title)
    {
        this.Text = title;
    }

    internal void OnBindingChanged(object sender, ChangeArgs e)
    {
    }

    internal ControlBinding CreateFieldBinding(System.Windows.Forms.Control control, bool closeOnApply)
    {
        // A single control serves as both the input and the control where errors are shown.
        return this.CreatePairBinding(control, control, closeOnApply);
    }

    internal ControlBinding CreatePairBinding(System.Windows.Forms.Control control, System.Windows.Forms.Control errorControl, bool closeOnApply)
    {
        // Committed results are routed to ApplyResult, which applies them and closes when
        // closeOnApply is set.
        return new ControlBinding(this.GetHost(), this.GetErrorProvider(), control, errorControl, new CommandHandler(this.ApplyResult), new CommandCallback(this.OnBindingCommitted), closeOnApply);
    }

    internal RangeBinding CreateRangeBinding(System.Windows.Forms.Control control, System.Windows.Forms.Control errorControl, Bounds2 bounds, double minimum, double maximum)
    {
        // Unlike CreateAngleBinding, this passes no commit callback and only the change handler.
        return new RangeBinding(this.GetHost(), this.GetErrorProvider(), control, errorControl, new AngleHandler(this.OnBindingChanged), bounds, minimum, maximum);
    }

    internal AngleBinding CreateAngleBinding(System.Windows.Forms.Control control, Bounds2 bounds, double minimum, double maximum)
    {
        return new AngleBinding(this.GetHost(), this.GetErrorProvider(), control, control, new AngleHandler(this.OnBindingChanged), new CommandCallback(this.OnBindingCommitted), bounds, minimum, maximum);
    }

    internal void LimitDropDownItems(System.Windows.Forms.ListControl listControl, int maxItems)
    {
        System.Windows.Forms.ComboBox comboBox;
        comboBox = listControl as System.Windows.Forms.ComboBox;
        // Controls other than a ComboBox are left unchanged.
        if (comboBox != null)
        {
            comboBox.MaxDropDownItems = maxItems;
            comboBox.DropDown += new EventHandler(this.OnDropDownOpened);
        }
    }

    internal void SelectAllOnFocus(System.Windows.Forms.TextBox textBox)
    {
        textBox.GotFocus += new EventHandler(this.OnTextBoxGotFocus);
    }

    internal void OnBindingCommitted(object sender, EventArgs e)
    {
    }

    private void OnDropDownOpened(object sender, EventArgs e)
    {
        // Passes no item list and a limit of 320 to the helper each time the list drops down.
        SpreadsheetUiHelpers.FitComboDropDownWidth(sender as System.Windows.Forms.ComboBox, (List<string>)null, 320);
    }

    private void OnTextBoxGotFocus(object sender, EventArgs e)
    {
        (sender as System.Windows.Forms.TextBox).SelectAll();
    }

    internal void ApplyResult(CommandResult result, bool close)
    {
        // A result that is not accepted is dropped without applying or closing.
        if (result.IsAccepted())
        {
            // A default, unchanged result skips SetEx and only closes when asked; any other
            // accepted result is applied with its value as the sender.
            if (result.IsDefault() && result.IsUnchanged())
            {
                if (close)
                {
                    this.Close();
                }
            }
            else
            {
                this.Apply(result.GetValue(), close);
            }
        }
    }

    internal void HandleValidating(object sender, CancelEventArgs e)
    {
        // Marks the form as validating while ValidateEx runs, so IsValidating reports true during
        // the hook.
        this.validating = true;
        this.BeginOperation();
        try
        {
            // ValidateEx returning false cancels the Validating event and keeps focus on the
            // control; if it throws, Cancel keeps its earlier value.
            e.Cancel = !this.ValidateEx(sender);
        }
        catch (System.Exception ex)
        {
            this.GetHost().HandleException(ex);
        }
        finally
        {
            this.validating = false;
            this.EndOperation();
        }
    }

    /// <summary>
    /// Position comes from the form's Location, size from SettingSize, and the default size from
    /// SettingDefaultSize.
    /// </summary>
    void DesignerDialog.GetPlacement(out int left, out int top, out int width, out int height, out int defaultWidth, out int defaultHeight, out bool scaleDpi)
    {
        System.Drawing.Point location;
        location = base.Location;
        System.Drawing.Size settingSize;
        settingSize = this.SettingSize;
        System.Drawing.Size settingDefaultSize;
        settingDefaultSize = this.SettingDefaultSize;
        left = location.X;
        top = location.Y;
        width = settingSize.Width;
        height = settingSize.Height;
        defaultWidth = settingDefaultSize.Width;
        defaultHeight = settingDefaultSize.Height;
        scaleDpi = this.SettingScaleDPI;
    }

    /// <summary>
    /// Left and top are ignored; only the size is passed to SettingSize.
    /// </summary>
    void DesignerDialog.SetPlacement(int left, int top, int width, int height)
    {
        this.SettingSize = new System.Drawing.Size(width, height);
    }

    void DesignerDialog.Restore()
    {
        // A minimized dialog is first returned to normal so that Activate brings a visible window
        // forward.
        if (this.WindowState == System.Windows.Forms.FormWindowState.Minimized)
        {
            this.WindowState = System.Windows.Forms.FormWindowState.Normal;
        }
        base.Activate();
    }

    void DesignerDialog.ShowWithOptions(object owner)
    {
        SpreadsheetUiHelpers.ShowFormWithOptions(this.GetHost(), owner, (System.Windows.Forms.Form)this, this.GetCommandFactory());
    }

    internal virtual void Form_Closing(object sender, FormClosingEventArgs e)
    {
    }

    internal virtual void Form_Closed(object sender, FormClosedEventArgs e)
    {
        // Saves the window bounds through the host when the form has closed.
        SpreadsheetUiHelpers.SaveFormBoundsOnClose(this.GetHost(), sender, e);
    }

    internal virtual void Form_Load(object sender, EventArgs e)
    {
        // The bounds are restored before Initialize runs, which validates the UI state and then
        // calls InitEx.
        SpreadsheetUiHelpers.RestoreFormBounds(sender, e);
        this.Initialize(true);
    }

    internal virtual void Form_Shown(object sender, EventArgs e)
    {
        if (this.FocusControl != null)
        {
            this.FocusControl.Focus();
        }
    }

    /// <summary>
    /// These explicit interface members forward to the form's own position and size properties.
    /// </summary>
    int DesignerDialog.Bottom
    {
        get
        {
            return this.Bottom;
        }
    }

    int DesignerDialog.Height
    {
        get
        {
            return this.Height;
        }
        set
        {
            this.Height = value;
        }
    }

    int DesignerDialog.Left
    {
        get
        {
            return this.Left;
        }
        set
        {
            this.Left = value;
        }
    }

    int DesignerDialog.Right
    {
        get
        {
            return this.Right;
        }
    }

    int DesignerDialog.Top
    {
        get
        {
            return this.Top;
        }
        set
        {
            this.Top = value;
        }
    }

    int DesignerDialog.Width
    {
        get
        {
            return this.Width;
        }
        set
        {
            this.Width = value;
        }
    }

    void DesignerDialog.Show()
    {
        base.Show();
    }
}
