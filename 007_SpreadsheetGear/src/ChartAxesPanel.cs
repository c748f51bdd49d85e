/*
 * Mirrors the primary category (X) and value (Y) axes of the current chart into checkboxes and
 * radio buttons, and turns user edits back into chart commands. ApplyChangesCore reads the chart
 * and sets the controls, while the CheckedChanged handlers pass the sender to HandleChange and
 * ApplyValue builds an AxisGridlinesCommand or AxisTypeCommand from it. The chart and the edit
 * permission are fetched from the validator on each access, so the panel keeps no chart state of
 * its own.
 */
using System;
using System.Windows.Forms;

using SpreadsheetGear.Charts;

internal partial class ChartAxesPanel : OptionsPanelBase
{
    public ChartAxesPanel() : this(null) { }
    internal ChartAxesPanel(PanelContext chartDesigner) : base(chartDesigner)
    {
        InitializeComponent();
    }

    internal override void RefreshEnabled()
    {
        this.Enabled = IsEditable();
    }

    internal override void ApplyChangesCore()
    {
        // Both primary axes use index 0. With showDisabled false, a missing axis leaves its group
        // visible but disabled rather than hidden.
        UpdateAxis(0, AxisType.Category, tableLayoutPanelPrimaryX, lineLabelPrimaryX, checkBoxPrimaryX, checkBoxPrimaryXMajorGridlines, checkBoxPrimaryXMinorGridlines, false);
        UpdateAxis(0, AxisType.Value, tableLayoutPanelPrimaryY, lineLabelPrimaryY, checkBoxPrimaryY, checkBoxPrimaryYMajorGridlines, checkBoxPrimaryYMinorGridlines, false);
        UpdateCategoryType(0, AxisType.Category, radioButtonPrimaryXTypeAuto, radioButtonPrimaryXTypeCategory, radioButtonPrimaryXTypeTime);
    }

    internal override void ApplyValue(object sender)
    {
        // A change to any of the three X checkboxes sends one command carrying all three current
        // states, so the axis and both gridline settings are always set together, not only the one
        // that changed.
        if (sender == checkBoxPrimaryX || sender == checkBoxPrimaryXMajorGridlines || sender == checkBoxPrimaryXMinorGridlines)
        {
            bool showAxis = checkBoxPrimaryX.Checked;
            bool showMajorGridlines = checkBoxPrimaryXMajorGridlines.Checked;
            bool showMinorGridlines = checkBoxPrimaryXMinorGridlines.Checked;
            ChartCommand.AxisGridlinesCommand command = new ChartCommand.AxisGridlinesCommand(Chart, AxisGroup.Primary, AxisType.Category, showAxis, showMajorGridlines, showMinorGridlines);
            ExecuteCommand(command);
        }
        else if (sender == checkBoxPrimaryY || sender == checkBoxPrimaryYMajorGridlines || sender == checkBoxPrimaryYMinorGridlines)
        {
            bool showAxis = checkBoxPrimaryY.Checked;
            bool showMajorGridlines = checkBoxPrimaryYMajorGridlines.Checked;
            bool showMinorGridlines = checkBoxPrimaryYMinorGridlines.Checked;
            ChartCommand.AxisGridlinesCommand command = new ChartCommand.AxisGridlinesCommand(Chart, AxisGroup.Primary, AxisType.Value, showAxis, showMajorGridlines, showMinorGridlines);
            ExecuteCommand(command);
        }
        else if (sender == radioButtonPrimaryXTypeAuto || sender == radioButtonPrimaryXTypeCategory || sender == radioButtonPrimaryXTypeTime)
        {
            // The sender picks the scale, and any sender other than Auto or Category falls through
            // to TimeScale.
            CategoryType categoryType;
            if (sender == radioButtonPrimaryXTypeAuto)
                categoryType = CategoryType.AutomaticScale;
            else if (sender == radioButtonPrimaryXTypeCategory)
                categoryType = CategoryType.CategoryScale;
            else
                categoryType = CategoryType.TimeScale;
            ChartCommand.AxisTypeCommand command = new ChartCommand.AxisTypeCommand(Chart, AxisGroup.Primary, AxisType.Category, categoryType);
            ExecuteCommand(command);
        }
    }

    internal override string GetTitle() { return "Select axes options"; }

    IChart Chart { get { return GetValidator().GetChart(); } }
    bool IsEditable() { return GetValidator().CanFormatCharts; }

    void UpdateAxis(int axisIndex, AxisType axisType, TableLayoutPanel tableLayoutPanel, LineLabel lineLabel, CheckBox checkBoxShow, CheckBox checkBoxMajorGridlines, CheckBox checkBoxMinorGridlines, bool showDisabled)
    {
        // The found axis may be null when the chart lacks this axis, and every flag below is then
        // false.
        AxisAdapter axis = (AxisAdapter)(object)SpreadsheetUiHelpers.FindChartAxis(Chart, axisIndex, axisType);
        string title = SpreadsheetUiHelpers.BuildAxisName(axis, axisIndex, axisType);
        bool showAxis = axis != null;
        bool showAxisState = showAxis && axis.HasAxis();
        bool majorGridlines = showAxis && axis.HasMajorGridlines;
        bool minorGridlines = showAxis && axis.HasMinorGridlines;
        // With showDisabled true, a missing axis hides the group and editing rights alone decide
        // Enabled. With false, for example a missing axis with editing allowed, Enabled is false
        // && true = false and all three boxes end up unchecked.
        if (showDisabled)
        {
            tableLayoutPanel.Visible = showAxis;
            tableLayoutPanel.Enabled = IsEditable();
        }
        else
            tableLayoutPanel.Enabled = showAxis && IsEditable();
        checkBoxShow.Checked = showAxisState;
        checkBoxMajorGridlines.Checked = majorGridlines;
        checkBoxMinorGridlines.Checked = minorGridlines;
        lineLabel.Text = title;
    }

    void UpdateCategoryType(int axisIndex, AxisType axisType, RadioButton radioButtonAutomatic, RadioButton radioButtonCategory, RadioButton radioButtonTime)
    {
        AxisAdapter axis = (AxisAdapter)(object)SpreadsheetUiHelpers.FindChartAxis(Chart, axisIndex, axisType);
        // The type options appear only when the axis exists, its chart group is a category group
        // and it has category values. Otherwise the label and all three buttons are hidden and
        // their checked state is left untouched.
        bool axisExists = axis != null && IsCategoryTypeAllowed(axis);
        labelPrimaryXCategoryType.Visible = axisExists;
        radioButtonPrimaryXTypeAuto.Visible = axisExists;
        radioButtonPrimaryXTypeCategory.Visible = axisExists;
        radioButtonPrimaryXTypeTime.Visible = axisExists;

        if (axisExists)
        {
            // Any type other than CategoryScale or TimeScale, including AutomaticScale, checks the
            // Auto button.
            switch (axis.CategoryType)
            {
                case CategoryType.CategoryScale:
                    radioButtonCategory.Checked = true;
                    break;
                case CategoryType.TimeScale:
                    radioButtonTime.Checked = true;
                    break;
                default:
                    radioButtonAutomatic.Checked = true;
                    break;
            }
        }
    }
    bool IsCategoryTypeAllowed(AxisAdapter axis)
    {
        return axis.GetChartGroup().IsCategory() && axis.GetCategoryValues(false).HasData();
    }

    /// <summary>
    /// CheckedChanged fires both on the button being unchecked and the one being checked, so only
    /// the newly checked button is passed on, giving one change per switch.
    /// </summary>
    void radioButton_CheckedChanged(object sender, EventArgs e) { if (((RadioButton)sender).Checked) HandleChange(sender); }
    void checkBox_CheckedChanged(object sender, EventArgs e) { HandleChange(sender); }
}
