/// <summary>
/// A WinForms options panel that shows and edits workbook-level settings: window display flags,
/// calculation, protection, file password and shape display. SetWorkbook stores the workbook and
/// then calls the base Commit. ApplyChangesCore copies the workbook's state into the controls.
/// Every control's CheckedChanged event goes through OnControlValueChanged to the base
/// HandleChange, and ApplyValue writes one control, picked by sender, back to the workbook. The
/// Window and Workbook properties dereference or cast _workbook, so SetWorkbook must run before
/// either ApplyChangesCore or ApplyValue.
/// </summary>
internal class WorkbookOptionsPanel : OptionsPanelBase
{
    /// <summary>
    /// Stays null until SetWorkbook runs. GetTitle is the only member here that checks for null.
    /// </summary>
    private SpreadsheetGear.IWorkbook _workbook;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.CheckBox _checkBoxSheetTabs;
    private System.Windows.Forms.CheckBox _checkBoxHScrollBar;
    private System.Windows.Forms.CheckBox _checkBoxVScrollBar;
    private System.Windows.Forms.CheckBox _checkBoxSaveLinkValues;
    private System.Windows.Forms.CheckBox _checkBoxPrecisionAsDisplayed;
    private System.Windows.Forms.RadioButton _radioButtonDisplayPlaceholders;
    private System.Windows.Forms.RadioButton _radioButtonHideShapes;
    private System.Windows.Forms.RadioButton _radioButtonDisplayShapes;
    private System.Windows.Forms.CheckBox _checkBoxProtectStructure;
    private System.Windows.Forms.CheckBox _checkBoxFilePassword;
    private System.Windows.Forms.TableLayoutPanel _tableLayoutPanelMain;
    private System.Windows.Forms.TableLayoutPanel _tableLayoutPanelProtection;
    private System.Windows.Forms.TableLayoutPanel _tableLayoutPanelObjects;
    private System.Windows.Forms.TableLayoutPanel _tableLayoutPanelWindowInfo;
    private System.Windows.Forms.TableLayoutPanel _tableLayoutPanelCalculation;
    private LineLabel _lineLabelCalculation;
    private LineLabel _lineLabelProtection;
    private LineLabel _lineLabelShapes;
    private LineLabel _lineLabelWindowOptions;

    public WorkbookOptionsPanel()
        : this(null)
    { }

    internal WorkbookOptionsPanel(PanelContext context)
        : base(context)
    {
        this.InitializeComponent();
    }

    internal void SetWorkbook(SpreadsheetGear.IWorkbook workbook)
    {
        // The field is assigned before base.Commit so that anything Commit triggers sees the new
        // workbook.
        _workbook = workbook;
        base.Commit();
    }

    /// <summary>
    /// Each assignment to Checked raises CheckedChanged if the value changes, and that event is
    /// wired to OnControlValueChanged.
    /// </summary>
    internal override void ApplyChangesCore()
    {
        // Window Options
        _checkBoxSheetTabs.Checked = this.Window.DisplayWorkbookTabs;
        _checkBoxHScrollBar.Checked = this.Window.DisplayHorizontalScrollBar;
        _checkBoxVScrollBar.Checked = this.Window.DisplayVerticalScrollBar;

        // Calculation
        _checkBoxPrecisionAsDisplayed.Checked = _workbook.PrecisionAsDisplayed;
        _checkBoxSaveLinkValues.Checked = _workbook.SaveLinkValues;

        // Protection
        _checkBoxProtectStructure.Checked = _workbook.ProtectStructure;
        // The same expression is used again in ApplyValue to re-sync this checkbox after the
        // password dialog closes.
        _checkBoxFilePassword.Checked = CalcState.ᜁ(this.Workbook.fdp, null);

        // Shapes
        switch (_workbook.DisplayDrawingObjects)
        {
            // A DisplayDrawingObjects value outside these three cases leaves all three radio
            // buttons as they were.
            case SpreadsheetGear.DisplayDrawingObjects.DisplayShapes:
                _radioButtonDisplayShapes.Checked = true;
                break;
            case SpreadsheetGear.DisplayDrawingObjects.Hide:
                _radioButtonHideShapes.Checked = true;
                break;
            case SpreadsheetGear.DisplayDrawingObjects.Placeholders:
                _radioButtonDisplayPlaceholders.Checked = true;
                break;
        }
    }

    internal override void ApplyValue(object sender)
    {
        // The casts to object make == compare references, so dispatch depends on which control
        // instance raised the change.
        if (sender == (object)_checkBoxSheetTabs)
        {
            // Window Options
            this.Window.DisplayWorkbookTabs = _checkBoxSheetTabs.Checked;
            // The value is also copied to the host view's active window info, but only when that
            // is a different object from _workbook.WindowInfo. GetWorkbookWindow returns null
            // otherwise, which avoids a second write to the same object.
            SpreadsheetGear.IWorkbookWindowInfo workbookWindow = this.GetWorkbookWindow();
            if (workbookWindow != null)
                workbookWindow.DisplayWorkbookTabs = this.Window.DisplayWorkbookTabs;
        }
        else if (sender == (object)_checkBoxHScrollBar)
        {
            // Window Options
            this.Window.DisplayHorizontalScrollBar = _checkBoxHScrollBar.Checked;
            SpreadsheetGear.IWorkbookWindowInfo workbookWindow = this.GetWorkbookWindow();
            if (workbookWindow != null)
                workbookWindow.DisplayHorizontalScrollBar = this.Window.DisplayHorizontalScrollBar;
        }
        else if (sender == (object)_checkBoxVScrollBar)
        {
            // Window Options
            this.Window.DisplayVerticalScrollBar = _checkBoxVScrollBar.Checked;
            SpreadsheetGear.IWorkbookWindowInfo workbookWindow = this.GetWorkbookWindow();
            if (workbookWindow != null)
                workbookWindow.DisplayVerticalScrollBar = this.Window.DisplayVerticalScrollBar;
        }
        else if (sender == (object)_checkBoxPrecisionAsDisplayed)
        {
            // Calculation
            SpreadsheetGear.Commands.Command precisionCommand = new WorkbookCommands.SetPrecisionCommand(_workbook, _checkBoxPrecisionAsDisplayed.Checked);
            // If the command fails, the checkbox is reset from the workbook, so the UI shows the
            // value actually in effect.
            if (!base.ExecuteCommand(precisionCommand))
                _checkBoxPrecisionAsDisplayed.Checked = _workbook.PrecisionAsDisplayed;
        }
        else if (sender == (object)_checkBoxSaveLinkValues)
        {
            // Calculation
            _workbook.SaveLinkValues = _checkBoxSaveLinkValues.Checked;
        }
        else if (sender == (object)_checkBoxProtectStructure)
        {
            // Protection
            WorkbookCommands.SetStructureProtectionCommand protectCommand = new WorkbookCommands.SetStructureProtectionCommand(_workbook, _checkBoxProtectStructure.Checked, _workbook.ProtectWindows);
            if (!base.ExecuteCommand(protectCommand))
                _checkBoxProtectStructure.Checked = _workbook.ProtectStructure;
        }
        else if (sender == (object)_checkBoxFilePassword)
        {
            // Protection
            bool hasPassword = CalcState.ᜁ(this.Workbook.fdp, null);
            PasswordDialog dialog = new PasswordDialog();
            // When a password already exists, the dialog is set up with the unprotect prompt and
            // with ValidatePassword as its validation handler.
            if (hasPassword)
            {
                dialog.ᜁ("&Password to unprotect workbook:");
                dialog.ᜀ(false);
                dialog.ᜀ(new ValidationHandler(this.ValidatePassword));
            }
            else
                dialog.ᜁ("&Password to open workbook:");
            SpreadsheetUiHelpers.ShowFormDialog(this.GetHost(), null, dialog);
            if (dialog.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                // Starts as null, and stays null in two cases: when a password existed (OK clears
                // it) and when dialog.ᜄ() returns false. A CalcState is built only when no
                // password existed and ᜄ() is true.
                CalcState password = null;
                if (!hasPassword && dialog.ᜄ())
                    password = new CalcState(dialog.ᜆ());
                this.Workbook.ᜀ(password);
            }
            dialog.ᜇ();
            this.SetBusy(true);
            // The checkbox is reset from the workbook rather than left as clicked. After Cancel,
            // it therefore returns to the unchanged state.
            _checkBoxFilePassword.Checked = CalcState.ᜁ(this.Workbook.fdp, null);
            this.SetBusy(false);
        }
        else if (sender == (object)_radioButtonDisplayShapes || sender == (object)_radioButtonHideShapes || sender == (object)_radioButtonDisplayPlaceholders)
        {
            // Shapes
            if (_radioButtonDisplayShapes.Checked)
                _workbook.DisplayDrawingObjects = SpreadsheetGear.DisplayDrawingObjects.DisplayShapes;
            else if (_radioButtonHideShapes.Checked)
                _workbook.DisplayDrawingObjects = SpreadsheetGear.DisplayDrawingObjects.Hide;
            else if (_radioButtonDisplayPlaceholders.Checked)
                _workbook.DisplayDrawingObjects = SpreadsheetGear.DisplayDrawingObjects.Placeholders;
        }
    }

    private void ValidatePassword(object sender, ValidatingEventArgs e)
    {
        // Sets e.Cancel when a CalcState built from e.ᜀ() is not equal, by object.Equals, to the
        // workbook's fdp.
        e.Cancel = !object.Equals(new CalcState(e.ᜀ()), this.Workbook.fdp);
    }

    internal override string GetTitle()
    {
        // With no workbook, string.Format renders the null argument as empty. A workbook named
        // Book1 gives "…right click Book1 for available actions".
        string str = _workbook != null ? _workbook.Name : null;
        return string.Format("Select workbook options, or right click {0} for available actions", str);
    }

    private void OnControlValueChanged(object sender, System.EventArgs e)
    {
        base.HandleChange(sender);
    }

    private SpreadsheetGear.IWorkbookWindowInfo Window
    {
        get
        {
            return _workbook.WindowInfo;
        }
    }

    private EvaluationContext Workbook
    {
        get
        {
            // Casting through object means an IWorkbook that is not an EvaluationContext throws
            // InvalidCastException, while a null _workbook gives null.
            return (EvaluationContext)(object)_workbook;
        }
    }

    private SpreadsheetGear.IWorkbookWindowInfo GetWorkbookWindow()
    {
        IWorkbookWindow workbookView = this.GetHost().ᜭ().ᜀ(_workbook);
        if (workbookView != null)
        {
            SpreadsheetGear.IWorkbookWindowInfo workbookWindowInfo = workbookView.ActiveWorkbookWindowInfo;
            // The reference comparison decides whether the view's window info needs a separate
            // update.
            if ((object)workbookWindowInfo != (object)this.Window)
                return workbookWindowInfo;
        }
        return null;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && this.components != null)
            this.components.Dispose();
        base.Dispose(disposing);
    }

    /// <summary>
    /// Lays out the main table as four sections, each a LineLabel heading followed by a nested
    /// table: Calculation in rows 0–1, Window options in 3–4, Protection in 6–7, and Shapes in
    /// 9–10. Rows 2, 5 and 8 are fixed 10-pixel spacers. All ten check boxes and radio buttons are
    /// subscribed to OnControlValueChanged.
    /// </summary>
    private void InitializeComponent()
    {
        this._checkBoxSheetTabs = new System.Windows.Forms.CheckBox();
        this._checkBoxHScrollBar = new System.Windows.Forms.CheckBox();
        this._checkBoxVScrollBar = new System.Windows.Forms.CheckBox();
        this._tableLayoutPanelWindowInfo = new System.Windows.Forms.TableLayoutPanel();
        this._tableLayoutPanelCalculation = new System.Windows.Forms.TableLayoutPanel();
        this._checkBoxPrecisionAsDisplayed = new System.Windows.Forms.CheckBox();
        this._checkBoxSaveLinkValues = new System.Windows.Forms.CheckBox();
        this._tableLayoutPanelObjects = new System.Windows.Forms.TableLayoutPanel();
        this._radioButtonDisplayShapes = new System.Windows.Forms.RadioButton();
        this._radioButtonHideShapes = new System.Windows.Forms.RadioButton();
        this._radioButtonDisplayPlaceholders = new System.Windows.Forms.RadioButton();
        this._tableLayoutPanelProtection = new System.Windows.Forms.TableLayoutPanel();
        this._checkBoxFilePassword = new System.Windows.Forms.CheckBox();
        this._checkBoxProtectStructure = new System.Windows.Forms.CheckBox();
        this._tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
        this._lineLabelCalculation = new LineLabel();
        this._lineLabelProtection = new LineLabel();
        this._lineLabelShapes = new LineLabel();
        this._lineLabelWindowOptions = new LineLabel();
        this._tableLayoutPanelWindowInfo.SuspendLayout();
        this._tableLayoutPanelCalculation.SuspendLayout();
        this._tableLayoutPanelObjects.SuspendLayout();
        this._tableLayoutPanelProtection.SuspendLayout();
        this._tableLayoutPanelMain.SuspendLayout();
        this.SuspendLayout();
        this._checkBoxSheetTabs.AutoSize = true;
        this._checkBoxSheetTabs.Location = new System.Drawing.Point(3, 3);
        this._checkBoxSheetTabs.Name = "checkBoxSheetTabs";
        this._checkBoxSheetTabs.Size = new System.Drawing.Size(77, 17);
        this._checkBoxSheetTabs.TabIndex = 0;
        this._checkBoxSheetTabs.Text = "Sheet &tabs";
        this._checkBoxSheetTabs.UseVisualStyleBackColor = true;
        this._checkBoxSheetTabs.CheckedChanged += new System.EventHandler(this.OnControlValueChanged);
        this._checkBoxHScrollBar.AutoSize = true;
        this._checkBoxHScrollBar.Location = new System.Drawing.Point(86, 3);
        this._checkBoxHScrollBar.Name = "checkBoxHorzScrollbar";
        this._checkBoxHScrollBar.Size = new System.Drawing.Size(115, 17);
        this._checkBoxHScrollBar.TabIndex = 1;
        this._checkBoxHScrollBar.Text = "&Horizontal scrollbar";
        this._checkBoxHScrollBar.UseVisualStyleBackColor = true;
        this._checkBoxHScrollBar.CheckedChanged += new System.EventHandler(this.OnControlValueChanged);
        this._checkBoxVScrollBar.AutoSize = true;
        this._checkBoxVScrollBar.Location = new System.Drawing.Point(207, 3);
        this._checkBoxVScrollBar.Name = "checkBoxVertScrollbar";
        this._checkBoxVScrollBar.Size = new System.Drawing.Size(103, 17);
        this._checkBoxVScrollBar.TabIndex = 2;
        this._checkBoxVScrollBar.Text = "&Vertical scrollbar";
        this._checkBoxVScrollBar.UseVisualStyleBackColor = true;
        this._checkBoxVScrollBar.CheckedChanged += new System.EventHandler(this.OnControlValueChanged);
        this._tableLayoutPanelWindowInfo.AutoSize = true;
        this._tableLayoutPanelWindowInfo.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this._tableLayoutPanelWindowInfo.ColumnCount = 3;
        this._tableLayoutPanelWindowInfo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this._tableLayoutPanelWindowInfo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this._tableLayoutPanelWindowInfo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this._tableLayoutPanelWindowInfo.Controls.Add(this._checkBoxSheetTabs, 0, 0);
        this._tableLayoutPanelWindowInfo.Controls.Add(this._checkBoxHScrollBar, 1, 0);
        this._tableLayoutPanelWindowInfo.Controls.Add(this._checkBoxVScrollBar, 2, 0);
        this._tableLayoutPanelWindowInfo.Location = new System.Drawing.Point(11, 89);
        this._tableLayoutPanelWindowInfo.Name = "tableLayoutPanelWindowInfo";
        this._tableLayoutPanelWindowInfo.RowCount = 1;
        this._tableLayoutPanelWindowInfo.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this._tableLayoutPanelWindowInfo.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23f));
        this._tableLayoutPanelWindowInfo.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23f));
        this._tableLayoutPanelWindowInfo.Size = new System.Drawing.Size(313, 23);
        this._tableLayoutPanelWindowInfo.TabIndex = 3;
        this._tableLayoutPanelCalculation.AutoSize = true;
        this._tableLayoutPanelCalculation.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this._tableLayoutPanelCalculation.ColumnCount = 2;
        this._tableLayoutPanelCalculation.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this._tableLayoutPanelCalculation.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this._tableLayoutPanelCalculation.Controls.Add(this._checkBoxPrecisionAsDisplayed, 0, 0);
        this._tableLayoutPanelCalculation.Controls.Add(this._checkBoxSaveLinkValues, 1, 0);
        this._tableLayoutPanelCalculation.Location = new System.Drawing.Point(11, 29);
        this._tableLayoutPanelCalculation.Name = "tableLayoutPanelCalculation";
        this._tableLayoutPanelCalculation.RowCount = 1;
        this._tableLayoutPanelCalculation.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this._tableLayoutPanelCalculation.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23f));
        this._tableLayoutPanelCalculation.Size = new System.Drawing.Size(246, 23);
        this._tableLayoutPanelCalculation.TabIndex = 1;
        this._checkBoxPrecisionAsDisplayed.AutoSize = true;
        this._checkBoxPrecisionAsDisplayed.Location = new System.Drawing.Point(3, 3);
        this._checkBoxPrecisionAsDisplayed.Name = "checkBoxPrecisionAsDisplayed";
        this._checkBoxPrecisionAsDisplayed.Size = new System.Drawing.Size(130, 17);
        this._checkBoxPrecisionAsDisplayed.TabIndex = 0;
        this._checkBoxPrecisionAsDisplayed.Text = "&Precision as displayed";
        this._checkBoxPrecisionAsDisplayed.UseVisualStyleBackColor = true;
        this._checkBoxPrecisionAsDisplayed.CheckedChanged += new System.EventHandler(this.OnControlValueChanged);
        this._checkBoxSaveLinkValues.AutoSize = true;
        this._checkBoxSaveLinkValues.Location = new System.Drawing.Point(139, 3);
        this._checkBoxSaveLinkValues.Name = "checkBoxSaveLinkValues";
        this._checkBoxSaveLinkValues.Size = new System.Drawing.Size(104, 17);
        this._checkBoxSaveLinkValues.TabIndex = 2;
        this._checkBoxSaveLinkValues.Text = "Save &link values";
        this._checkBoxSaveLinkValues.UseVisualStyleBackColor = true;
        this._checkBoxSaveLinkValues.CheckedChanged += new System.EventHandler(this.OnControlValueChanged);
        this._tableLayoutPanelObjects.AutoSize = true;
        this._tableLayoutPanelObjects.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this._tableLayoutPanelObjects.ColumnCount = 3;
        this._tableLayoutPanelObjects.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this._tableLayoutPanelObjects.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this._tableLayoutPanelObjects.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this._tableLayoutPanelObjects.Controls.Add(this._radioButtonDisplayShapes, 0, 0);
        this._tableLayoutPanelObjects.Controls.Add(this._radioButtonHideShapes, 1, 0);
        this._tableLayoutPanelObjects.Controls.Add(this._radioButtonDisplayPlaceholders, 2, 0);
        this._tableLayoutPanelObjects.Location = new System.Drawing.Point(11, 209);
        this._tableLayoutPanelObjects.Name = "tableLayoutPanelObjects";
        this._tableLayoutPanelObjects.RowCount = 1;
        this._tableLayoutPanelObjects.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this._tableLayoutPanelObjects.Size = new System.Drawing.Size(276, 23);
        this._tableLayoutPanelObjects.TabIndex = 7;
        this._radioButtonDisplayShapes.AutoSize = true;
        this._radioButtonDisplayShapes.Location = new System.Drawing.Point(3, 3);
        this._radioButtonDisplayShapes.Name = "radioButtonDisplayShapes";
        this._radioButtonDisplayShapes.Size = new System.Drawing.Size(96, 17);
        this._radioButtonDisplayShapes.TabIndex = 0;
        this._radioButtonDisplayShapes.TabStop = true;
        this._radioButtonDisplayShapes.Text = "Display &shapes";
        this._radioButtonDisplayShapes.UseVisualStyleBackColor = true;
        this._radioButtonDisplayShapes.CheckedChanged += new System.EventHandler(this.OnControlValueChanged);
        this._radioButtonHideShapes.AutoSize = true;
        this._radioButtonHideShapes.Location = new System.Drawing.Point(105, 3);
        this._radioButtonHideShapes.Name = "radioButtonHideShapes";
        this._radioButtonHideShapes.Size = new System.Drawing.Size(47, 17);
        this._radioButtonHideShapes.TabIndex = 1;
        this._radioButtonHideShapes.TabStop = true;
        this._radioButtonHideShapes.Text = "H&ide";
        this._radioButtonHideShapes.UseVisualStyleBackColor = true;
        this._radioButtonHideShapes.CheckedChanged += new System.EventHandler(this.OnControlValueChanged);
        this._radioButtonDisplayPlaceholders.AutoSize = true;
        this._radioButtonDisplayPlaceholders.Location = new System.Drawing.Point(158, 3);
        this._radioButtonDisplayPlaceholders.Name = "radioButtonDisplayPlaceholders";
        this._radioButtonDisplayPlaceholders.Size = new System.Drawing.Size(115, 17);
        this._radioButtonDisplayPlaceholders.TabIndex = 2;
        this._radioButtonDisplayPlaceholders.TabStop = true;
        this._radioButtonDisplayPlaceholders.Text = "Show pl&aceholders";
        this._radioButtonDisplayPlaceholders.UseVisualStyleBackColor = true;
        this._radioButtonDisplayPlaceholders.CheckedChanged += new System.EventHandler(this.OnControlValueChanged);
        this._tableLayoutPanelProtection.AutoSize = true;
        this._tableLayoutPanelProtection.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this._tableLayoutPanelProtection.ColumnCount = 2;
        this._tableLayoutPanelProtection.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this._tableLayoutPanelProtection.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this._tableLayoutPanelProtection.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20f));
        this._tableLayoutPanelProtection.Controls.Add(this._checkBoxFilePassword, 1, 0);
        this._tableLayoutPanelProtection.Controls.Add(this._checkBoxProtectStructure, 0, 0);
        this._tableLayoutPanelProtection.Location = new System.Drawing.Point(11, 149);
        this._tableLayoutPanelProtection.Name = "tableLayoutPanelProtection";
        this._tableLayoutPanelProtection.RowCount = 1;
        this._tableLayoutPanelProtection.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this._tableLayoutPanelProtection.Size = new System.Drawing.Size(206, 23);
        this._tableLayoutPanelProtection.TabIndex = 5;
        this._checkBoxFilePassword.AutoSize = true;
        this._checkBoxFilePassword.Location = new System.Drawing.Point(113, 3);
        this._checkBoxFilePassword.Name = "checkBoxFilePassword";
        this._checkBoxFilePassword.Size = new System.Drawing.Size(90, 17);
        this._checkBoxFilePassword.TabIndex = 1;
        this._checkBoxFilePassword.Text = "&File password";
        this._checkBoxFilePassword.UseVisualStyleBackColor = true;
        this._checkBoxFilePassword.CheckedChanged += new System.EventHandler(this.OnControlValueChanged);
        this._checkBoxProtectStructure.AutoSize = true;
        this._checkBoxProtectStructure.Location = new System.Drawing.Point(3, 3);
        this._checkBoxProtectStructure.Name = "checkBoxProtectStructure";
        this._checkBoxProtectStructure.Size = new System.Drawing.Size(104, 17);
        this._checkBoxProtectStructure.TabIndex = 0;
        this._checkBoxProtectStructure.Text = "Protect str&ucture";
        this._checkBoxProtectStructure.UseVisualStyleBackColor = true;
        this._checkBoxProtectStructure.CheckedChanged += new System.EventHandler(this.OnControlValueChanged);
        this._tableLayoutPanelMain.ColumnCount = 1;
        this._tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100f));
        this._tableLayoutPanelMain.Controls.Add(this._tableLayoutPanelObjects, 0, 10);
        this._tableLayoutPanelMain.Controls.Add(this._tableLayoutPanelProtection, 0, 7);
        this._tableLayoutPanelMain.Controls.Add(this._tableLayoutPanelCalculation, 0, 1);
        this._tableLayoutPanelMain.Controls.Add(this._lineLabelCalculation, 0, 0);
        this._tableLayoutPanelMain.Controls.Add(this._lineLabelProtection, 0, 6);
        this._tableLayoutPanelMain.Controls.Add(this._lineLabelShapes, 0, 9);
        this._tableLayoutPanelMain.Controls.Add(this._tableLayoutPanelWindowInfo, 0, 4);
        this._tableLayoutPanelMain.Controls.Add(this._lineLabelWindowOptions, 0, 3);
        this._tableLayoutPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
        this._tableLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
        this._tableLayoutPanelMain.Margin = new System.Windows.Forms.Padding(0);
        this._tableLayoutPanelMain.Name = "tableLayoutPanelMain";
        this._tableLayoutPanelMain.Padding = new System.Windows.Forms.Padding(8, 5, 8, 8);
        this._tableLayoutPanelMain.RowCount = 11;
        this._tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this._tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this._tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10f));
        this._tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this._tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this._tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10f));
        this._tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this._tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this._tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10f));
        this._tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this._tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this._tableLayoutPanelMain.Size = new System.Drawing.Size(480, 480);
        this._tableLayoutPanelMain.TabIndex = 0;
        this._lineLabelCalculation.Dock = System.Windows.Forms.DockStyle.Top;
        this._lineLabelCalculation.Location = new System.Drawing.Point(11, 8);
        this._lineLabelCalculation.Name = "lineLabelCalculation";
        this._lineLabelCalculation.Size = new System.Drawing.Size(458, 15);
        this._lineLabelCalculation.TabIndex = 0;
        this._lineLabelCalculation.TabStop = false;
        this._lineLabelCalculation.Text = "Calculation";
        this._lineLabelProtection.Dock = System.Windows.Forms.DockStyle.Top;
        this._lineLabelProtection.Location = new System.Drawing.Point(11, 128);
        this._lineLabelProtection.Name = "lineLabelProtection";
        this._lineLabelProtection.Size = new System.Drawing.Size(458, 15);
        this._lineLabelProtection.TabIndex = 4;
        this._lineLabelProtection.TabStop = false;
        this._lineLabelProtection.Text = "Protection";
        this._lineLabelShapes.Dock = System.Windows.Forms.DockStyle.Top;
        this._lineLabelShapes.Location = new System.Drawing.Point(11, 188);
        this._lineLabelShapes.Name = "lineLabelShapes";
        this._lineLabelShapes.Size = new System.Drawing.Size(458, 15);
        this._lineLabelShapes.TabIndex = 6;
        this._lineLabelShapes.TabStop = false;
        this._lineLabelShapes.Text = "Shapes";
        this._lineLabelWindowOptions.Dock = System.Windows.Forms.DockStyle.Top;
        this._lineLabelWindowOptions.Location = new System.Drawing.Point(11, 68);
        this._lineLabelWindowOptions.Name = "lineLabelWindowOptions";
        this._lineLabelWindowOptions.Size = new System.Drawing.Size(458, 15);
        this._lineLabelWindowOptions.TabIndex = 2;
        this._lineLabelWindowOptions.TabStop = false;
        this._lineLabelWindowOptions.Text = "Window options";
        this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this._tableLayoutPanelMain);
        this.Name = "PanelWorkbook";
        this.Size = new System.Drawing.Size(480, 480);
        this._tableLayoutPanelWindowInfo.ResumeLayout(false);
        this._tableLayoutPanelWindowInfo.PerformLayout();
        this._tableLayoutPanelCalculation.ResumeLayout(false);
        this._tableLayoutPanelCalculation.PerformLayout();
        this._tableLayoutPanelObjects.ResumeLayout(false);
        this._tableLayoutPanelObjects.PerformLayout();
        this._tableLayoutPanelProtection.ResumeLayout(false);
        this._tableLayoutPanelProtection.PerformLayout();
        this._tableLayoutPanelMain.ResumeLayout(false);
        this._tableLayoutPanelMain.PerformLayout();
        this.ResumeLayout(false);
    }
}
