/// <summary>
/// Base panel control that sends edits from its child controls to a spreadsheet command manager
/// reached through its PanelHost. The three Create…Binding methods share one ErrorProvider and
/// route value events to OnValueEvent, which calls RunOperation and then the overridable
/// ApplyValue. RunWithBusyGuard refreshes the controls through RefreshContent with the busy flag
/// set, so RunOperation drops the value events that refresh raises. HandleValidating sets the
/// cancelling flag so no refresh runs while Validate does, and each of these three wraps its work
/// in BeginOperation and EndOperation and hands any exception to the host's ᜀ.
/// </summary>
internal class CommandHostControl : System.Windows.Forms.UserControl
{
    /// <summary>
    /// The parameterless constructor leaves this null, so every member that goes through GetHost
    /// needs the PanelHost constructor.
    /// </summary>
    private PanelHost host;

    private System.Windows.Forms.ErrorProvider errorProvider;

    private bool busy;

    private bool cancelling;

    public CommandHostControl()
    {
    }

    internal CommandHostControl(PanelHost panelHost)
    {
        host = panelHost;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ActiveCommandValidator GetActiveValidator()
    {
        return GetCommandManager().ActiveValidator;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal SpreadsheetGear.Commands.CommandManager GetCommandManager()
    {
        return GetHost().ᜌ();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal virtual System.Windows.Forms.IButtonControl GetAcceptButton()
    {
        return null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal System.Windows.Forms.ErrorProvider GetErrorProvider()
    {
        // The provider is built on first request, so a panel that never creates a binding never
        // allocates one. ContainerControl is set between BeginInit and EndInit so its icons attach
        // to this control.
        if (errorProvider == null)
        {
            errorProvider = new System.Windows.Forms.ErrorProvider();
            ((System.ComponentModel.ISupportInitialize)errorProvider).BeginInit();
            errorProvider.ContainerControl = this;
            ((System.ComponentModel.ISupportInitialize)errorProvider).EndInit();
        }
        return errorProvider;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsBusy()
    {
        return busy;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetBusy(bool value)
    {
        busy = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal virtual PanelCategory GetDefaultMode()
    {
        return PanelCategory.ᜄ;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal SelectionController GetSelectionInfo()
    {
        return GetHost().ᜦ();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal virtual string GetStatusText()
    {
        return null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal PanelHost GetHost()
    {
        return host;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsCancelling()
    {
        return cancelling;
    }

    internal virtual void HandleValueChanged(object sender, ChangeArgs args)
    {
    }

    internal ControlBinding CreateFieldBinding(System.Windows.Forms.Control control, bool flag)
    {
        // The same control both supplies the value and shows the error icon.
        return CreatePairBinding(control, control, flag);
    }

    internal ControlBinding CreatePairBinding(System.Windows.Forms.Control control, System.Windows.Forms.Control errorControl, bool flag)
    {
        return new ControlBinding(GetHost(), GetErrorProvider(), control, errorControl, new CommandHandler(ExecuteCommand), new CommandCallback(OnValueEvent), flag);
    }

    internal AngleBinding CreateRangeBinding(System.Windows.Forms.Control control, Bounds2 bounds, double minimum, double maximum)
    {
        // Value changes go to HandleValueChanged, and raw control events go to OnValueEvent as
        // they do for ControlBinding.
        return new AngleBinding(GetHost(), GetErrorProvider(), control, control, new AngleHandler(HandleValueChanged), new CommandCallback(OnValueEvent), bounds, minimum, maximum);
    }

    protected override void Dispose(bool disposing)
    {
        // The provider exists only if GetErrorProvider was called, and this control owns it.
        if (disposing && errorProvider != null)
        {
            errorProvider.Dispose();
        }
        base.Dispose(disposing);
    }

    internal virtual void OnDropDownOpened(object sender, System.EventArgs e)
    {
        SpreadsheetUiHelpers.FitComboDropDownWidth(sender as System.Windows.Forms.ComboBox, null, 320);
    }

    internal virtual void UpdateEnabledState()
    {
        // The panel is disabled whenever the host's ᜡ returns true.
        Enabled = !GetHost().ᜡ();
    }

    internal bool ExecuteCommand(SpreadsheetGear.Commands.Command command)
    {
        // Only commands whose full type name contains that namespace text get UseIntegration set.
        // Other commands run unchanged, and the result is whatever the manager's Execute returns.
        if (((object)command).GetType().FullName.Contains("SpreadsheetGear.Windows.Controls"))
        {
            command.UseIntegration = true;
        }
        return GetCommandManager().Execute(command);
    }

    internal void BeginOperation()
    {
        GetHost().ᜰ();
    }

    internal void LimitDropDownItems(System.Windows.Forms.ListControl listControl, int maxItems)
    {
        System.Windows.Forms.ComboBox comboBox = listControl as System.Windows.Forms.ComboBox;
        if (comboBox != null)
        {
            comboBox.MaxDropDownItems = maxItems;
            // OnDropDownOpened then runs each time this combo's list opens.
            comboBox.DropDown += OnDropDownOpened;
        }
    }

    internal virtual void RunWithBusyGuard()
    {
        // No refresh runs while HandleValidating is inside Validate.
        if (IsCancelling())
        {
            return;
        }
        // Busy is set before RefreshContent, so control events fired by the refresh reach
        // RunOperation and return at once instead of writing values back.
        busy = true;
        BeginOperation();
        try
        {
            RefreshContent();
            UpdateEnabledState();
        }
        catch (System.Exception ex)
        {
            GetHost().ᜀ(ex);
        }
        finally
        {
            // Busy is cleared in finally, so a throw from RefreshContent cannot leave the panel
            // ignoring every later edit.
            busy = false;
            EndOperation();
        }
    }

    internal virtual void RefreshContent()
    {
    }

    internal void PrintItem(SpreadsheetGear.IPrintable printable, bool flag1, bool flag2)
    {
        // The print command takes a list, so the single item is wrapped in a list with capacity
        // one.
        System.Collections.Generic.List<SpreadsheetGear.IPrintable> printables = new System.Collections.Generic.List<SpreadsheetGear.IPrintable>(1);
        printables.Add(printable);
        ExecuteCommand(GetCommandManager().CreateCommandPrint(printables, flag1, flag2));
    }

    internal void EndOperation()
    {
        GetHost().ᜱ();
    }

    internal void RunOperation(object sender)
    {
        // This skips events raised while RunWithBusyGuard is refreshing the controls.
        if (IsBusy())
        {
            return;
        }
        BeginOperation();
        try
        {
            ApplyValue(sender);
            UpdateEnabledState();
        }
        catch (System.Exception ex)
        {
            GetHost().ᜀ(ex);
        }
        finally
        {
            EndOperation();
        }
    }

    internal virtual void ApplyValue(object sender)
    {
    }

    internal void OnValueEvent(object sender, System.EventArgs e)
    {
        RunOperation(sender);
    }

    internal void HandleValidating(object sender, System.ComponentModel.CancelEventArgs e)
    {
        // The flag stays set for the whole of Validate, so a RunWithBusyGuard call from inside it
        // returns early.
        cancelling = true;
        BeginOperation();
        try
        {
            // A false result from Validate cancels the Validating event. If Validate throws,
            // e.Cancel keeps its incoming value.
            e.Cancel = !Validate(sender);
        }
        catch (System.Exception ex)
        {
            GetHost().ᜀ(ex);
        }
        finally
        {
            cancelling = false;
            EndOperation();
        }
    }

    /// <summary>
    /// The default accepts every input, so subclasses override this to reject values.
    /// </summary>
    internal virtual bool Validate(object sender)
    {
        return true;
    }
}
