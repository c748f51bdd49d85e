/// <summary>
/// Options panel for the series (depth) axis of a 3-D chart: whether it shows, its gridlines, its
/// order, its tick marks and labels and their spacing.
/// </summary>
internal partial class SeriesAxisEditor : OptionsPanelBase
{
    private SpreadsheetGear.Charts.IAxis axis;
    private InputValidator tickMarkSpacingValidator;
    private InputValidator tickLabelSpacingValidator;

    public SeriesAxisEditor()
        : this(null)
    {
    }

    internal SeriesAxisEditor(PanelContext context)
        : base(context)
    {
        this.InitializeComponent();
        // Both spacing boxes are bound with the integer rule and the same limits, 1 to 2147483646.
        double minimum = 1.0;
        double maximum = 2147483646.0;
        this.tickMarkSpacingValidator = base.CreateSliderBinding(this.textBoxTickMarkSpacing, ValidationRules.Integer, minimum, maximum);
        this.tickLabelSpacingValidator = base.CreateSliderBinding(this.textBoxTickLabelSpacing, ValidationRules.Integer, minimum, maximum);
    }

    internal override void RefreshEnabled()
    {
        // The manual spacing box depends on the panel's own Enabled value, so that value has to be
        // set first. The box is enabled only while Manual is checked and charts can be formatted.
        this.Enabled = this.GetValidator().CanFormatCharts;
        this.textBoxTickLabelSpacing.Enabled = this.radioButtonTickLabelSpacingManual.Checked && this.Enabled;
    }

    internal void SetAxis(SpreadsheetGear.Charts.IAxis value)
    {
        // The axis is stored before Commit so that anything Commit reads from this panel sees the
        // new axis. ApplyChangesCore and ApplyValue both dereference this field, so it has to be
        // set before either runs.
        this.axis = value;
        base.Commit();
    }

    internal override void ApplyChangesCore()
    {
        // Whether the axis shows is read from the chart, keyed by this axis's type and group, and
        // not from the axis object.
        this.checkBoxHasAxis.Checked = this.GetChart().HasAxis[this.axis.Type, this.axis.AxisGroup];
        this.checkBoxHasMajorGridlines.Checked = this.axis.HasMajorGridlines;
        this.checkBoxHasMinorGridlines.Checked = this.axis.HasMinorGridlines;
        this.checkBoxReversed.Checked = this.axis.ReversePlotOrder;
        // Each combo box index is the enum value cast to int, so the items of each combo must be
        // listed in enum order. ApplyValue casts the index back the same way.
        this.comboBoxMajorTickMark.SelectedIndex = (int)this.axis.MajorTickMark;
        this.comboBoxMinorTickMark.SelectedIndex = (int)this.axis.MinorTickMark;
        this.comboBoxTickLabelPosition.SelectedIndex = (int)this.axis.TickLabelPosition;
        // Both spacing values are shown as text, even the label spacing when it is automatic. In
        // that case the Auto radio button is checked below.
        this.tickMarkSpacingValidator.SetText(this.axis.TickMarkSpacing.ToString());
        this.tickLabelSpacingValidator.SetText(this.axis.TickLabelSpacing.ToString());
        if (this.axis.TickLabelSpacingIsAuto)
            this.radioButtonTickLabelSpacingAuto.Checked = true;
        else
            this.radioButtonTickLabelSpacingManual.Checked = true;
        // Validation runs after the text is set, so each box's state matches the values just
        // loaded.
        this.tickMarkSpacingValidator.Validate();
        this.tickLabelSpacingValidator.Validate();
    }

    /// <summary>
    /// Display options go out through the axis options command, spacing through the category
    /// scale command; only the setting of the control that changed is sent.
    /// </summary>
    internal override void ApplyValue(object sender)
    {
        // Every spacing control goes through the category scale command and returns early, so no
        // options command is built for it.
        if (sender == this.textBoxTickMarkSpacing || sender == this.textBoxTickLabelSpacing || sender == this.radioButtonTickLabelSpacingAuto || sender == this.radioButtonTickLabelSpacingManual)
        {
            ChartCommand.AxisCategoryScaleCommand scaleCommand = new ChartCommand.AxisCategoryScaleCommand(this.GetChart(), this.axis);
            if (sender == this.textBoxTickMarkSpacing)
            {
                // Validate runs before GetInt, so the number sent is the one the validator has
                // just checked against its limits.
                this.tickMarkSpacingValidator.Validate();
                scaleCommand.SetTickMarkSpacing(this.tickMarkSpacingValidator.GetInt());
            }
            else
            {
                // This branch serves the label spacing box and both radio buttons. Each sends the
                // current box number together with the Auto flag. For example, clicking Auto sends
                // the box's value with true.
                this.tickLabelSpacingValidator.Validate();
                scaleCommand.SetTickLabelSpacing(this.tickLabelSpacingValidator.GetInt(), this.radioButtonTickLabelSpacingAuto.Checked);
            }
            base.ExecuteCommand(scaleCommand);
            return;
        }
        // A sender that matches none of the branches below returns without executing the command.
        ChartCommand.AxisOptionsCommand command = new ChartCommand.AxisOptionsCommand(this.GetChart(), this.axis);
        if (sender == this.checkBoxHasAxis)
            command.SetHasAxis(this.checkBoxHasAxis.Checked);
        else if (sender == this.checkBoxHasMajorGridlines)
            command.SetMajorGridlines(this.checkBoxHasMajorGridlines.Checked);
        else if (sender == this.checkBoxHasMinorGridlines)
            command.SetMinorGridlines(this.checkBoxHasMinorGridlines.Checked);
        else if (sender == this.checkBoxReversed)
            command.SetReversePlotOrder(this.checkBoxReversed.Checked);
        else if (sender == this.comboBoxMajorTickMark)
            command.SetMajorTickMark((SpreadsheetGear.Charts.TickMark)this.comboBoxMajorTickMark.SelectedIndex);
        else if (sender == this.comboBoxMinorTickMark)
            command.SetMinorTickMark((SpreadsheetGear.Charts.TickMark)this.comboBoxMinorTickMark.SelectedIndex);
        else if (sender == this.comboBoxTickLabelPosition)
            command.SetTickLabelPosition((SpreadsheetGear.Charts.TickLabelPosition)this.comboBoxTickLabelPosition.SelectedIndex);
        else
            return;
        base.ExecuteCommand(command);
    }

    internal override string GetTitle()
    {
        return "Select or enter series axis options";
    }

    /// <summary>
    /// The series axis belongs to the chart the explorer shows.
    /// </summary>
    private SpreadsheetGear.Charts.IChart GetChart()
    {
        return this.GetValidator().GetChart();
    }

    private void OnComboBoxSelectedIndexChanged(object sender, System.EventArgs e)
    {
        // A combo box change is forwarded on every index change, including the ones set while
        // loading values.
        base.HandleChange(sender);
    }

    private void OnRadioButtonCheckedChanged(object sender, System.EventArgs e)
    {
        // CheckedChanged fires both for the button that loses the check and for the one that gains
        // it. Only the newly checked button is forwarded, so switching sends one change.
        if (((System.Windows.Forms.RadioButton)sender).Checked)
            base.HandleChange(sender);
    }

    private void OnCheckBoxCheckedChanged(object sender, System.EventArgs e)
    {
        base.HandleChange(sender);
    }
}
