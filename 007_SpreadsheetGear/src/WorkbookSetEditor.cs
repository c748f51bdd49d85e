using System.Globalization;
using SpreadsheetGear;

/// <summary>
/// Options panel for the settings a workbook set shares: calculation mode, recalculation before
/// save, iteration (with its limits) and the reference style.
/// </summary>
internal partial class WorkbookSetEditor : OptionsPanelBase
{
    private IWorkbookSet _workbookSet;

    public WorkbookSetEditor()
        : this(null)
    { }

    internal WorkbookSetEditor(PanelContext context)
        : base(context)
    {
        this.InitializeComponent();
    }

    /// <summary>
    /// Commit is called after the field is set so the controls reload from the new set.
    /// </summary>
    internal void SetWorkbookSet(IWorkbookSet workbookSet)
    {
        _workbookSet = workbookSet;
        base.Commit();
    }

    internal override void ApplyChangesCore()
    {
        _radioButtonAutomatic.Checked = _workbookSet.Calculation == Calculation.Automatic;
        _radioButtonSemiAutomatic.Checked = _workbookSet.Calculation == Calculation.SemiAutomatic;
        _radioButtonManual.Checked = _workbookSet.Calculation == Calculation.Manual;
        _checkBoxCalculateBeforeSave.Checked = _workbookSet.CalculateBeforeSave;
        _checkBoxIteration.Checked = _workbookSet.Iteration;
        _numericUpDownMaxIterations.Value = System.Math.Max(_numericUpDownMaxIterations.Minimum, System.Math.Min(_numericUpDownMaxIterations.Maximum, _workbookSet.MaxIterations));
        _textBoxMaxChange.Text = _workbookSet.MaxChange.ToString(CultureInfo.CurrentCulture);
        _checkBoxR1C1.Checked = _workbookSet.ReferenceStyle == ReferenceStyle.R1C1;
    }

    /// <summary>
    /// The limits of iteration can be changed only while iteration is on.
    /// </summary>
    internal override void RefreshEnabled()
    {
        base.RefreshEnabled();
        _labelMaxIterations.Enabled = _checkBoxIteration.Checked;
        _numericUpDownMaxIterations.Enabled = _checkBoxIteration.Checked;
        _labelMaxChange.Enabled = _checkBoxIteration.Checked;
        _textBoxMaxChange.Enabled = _checkBoxIteration.Checked;
    }

    /// <summary>
    /// Only the setting of the control that changed is written to the set.
    /// </summary>
    internal override void ApplyValue(object sender)
    {
        if (sender == (object)_radioButtonAutomatic || sender == (object)_radioButtonSemiAutomatic || sender == (object)_radioButtonManual)
        {
            if (_radioButtonAutomatic.Checked)
                _workbookSet.Calculation = Calculation.Automatic;
            else if (_radioButtonSemiAutomatic.Checked)
                _workbookSet.Calculation = Calculation.SemiAutomatic;
            else if (_radioButtonManual.Checked)
                _workbookSet.Calculation = Calculation.Manual;
        }
        else if (sender == (object)_checkBoxCalculateBeforeSave)
            _workbookSet.CalculateBeforeSave = _checkBoxCalculateBeforeSave.Checked;
        else if (sender == (object)_checkBoxIteration)
            _workbookSet.Iteration = _checkBoxIteration.Checked;
        else if (sender == (object)_numericUpDownMaxIterations)
            _workbookSet.MaxIterations = (int)_numericUpDownMaxIterations.Value;
        else if (sender == (object)_textBoxMaxChange)
            _workbookSet.MaxChange = double.Parse(_textBoxMaxChange.Text, NumberStyles.Float, CultureInfo.CurrentCulture);
        else if (sender == (object)_checkBoxR1C1)
            _workbookSet.ReferenceStyle = _checkBoxR1C1.Checked ? ReferenceStyle.R1C1 : ReferenceStyle.A1;
    }

    /// <summary>
    /// The maximum change must be a number not below zero; anything else keeps the focus in the
    /// box with an error.
    /// </summary>
    internal override bool IsValid(object sender)
    {
        if (sender == (object)_textBoxMaxChange)
        {
            double value;
            bool valid = double.TryParse(_textBoxMaxChange.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out value) && value >= 0;
            GetErrorProvider().SetError(_textBoxMaxChange, valid ? string.Empty : "Enter a number greater than or equal to 0.");
            return valid;
        }
        return true;
    }

    internal override string GetTitle()
    {
        return "Select workbook set options, or right click WorkbookSet for available actions";
    }

    private void OnControlValueChanged(object sender, System.EventArgs e)
    {
        base.HandleChange(sender);
    }

    private void OnControlValidating(object sender, System.ComponentModel.CancelEventArgs e)
    {
        base.ValidateInput(sender, e);
    }
}
