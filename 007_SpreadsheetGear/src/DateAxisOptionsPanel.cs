/*
 * Edits the options of a chart's date axis in a WinForms panel. SetAxis stores the axis;
 * ApplyChangesCore then copies its display, scale and crossing settings into the controls. When
 * the user edits a control, its event handler passes the control to HandleChange, and ApplyValue
 * receives it as source. ApplyValue sorts the source into one of three groups (display options,
 * date scale, crossing), builds the matching chart command and runs it through ExecuteCommand.
 * Dates are stored on the axis as numbers and converted through the chart's EvaluationContext in
 * both directions.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using SpreadsheetGear.Charts;

internal class DateAxisOptionsPanel : OptionsPanelBase
{
	/// <summary>
	/// The axis being edited, set only by SetAxis. GetAxisAdapter casts it to AxisAdapter, so any
	/// axis passed in must be of that type.
	/// </summary>
	private IAxis axis;

	/// <summary>
	/// Binds textBoxMajor to a ranged rule of 1 to 999999999, with comboBoxMajor as a dependent;
	/// ApplyValue reads the major unit from it after Validate.
	/// </summary>
	private InputValidator majorUnitValidator;

	private InputValidator minorUnitValidator;

	private IContainer components;

	private TableLayoutPanel tableLayoutPanelMain;

	private LineLabel lineLabelDisplayOptions;

	private TableLayoutPanel tableLayoutPanelOptions2;

	private CheckBox checkBoxHasAxis;

	private CheckBox checkBoxHasMajorGridlines;

	private CheckBox checkBoxReversed;

	private Label labelMajorTickMark;

	private Label labelTickLabelPosition;

	private ComboBox comboBoxMajorTickMark;

	private ComboBox comboBoxTickLabelPosition;

	private TableLayoutPanel tableLayoutPanelOptions;

	private TableLayoutPanel tableLayoutPanelDisplayOptions;

	private CheckBox checkBoxHasMinorGridlines;

	private Label labelMinorTickMark;

	private ComboBox comboBoxMinorTickMark;

	private LineLabel lineLabelScale;

	private TableLayoutPanel tableLayoutPanelScale;

	private Label labelMajor;

	private Label labelMax;

	private Label labelMin;

	private Label labelMinor;

	private TableLayoutPanel tableLayoutPanelMin;

	private RadioButton radioButtonMinAuto;

	private RadioButton radioButtonMinManual;

	private DateTimePicker dateTimeMin;

	private TableLayoutPanel tableLayoutPanelMax;

	private RadioButton radioButtonMaxAuto;

	private RadioButton radioButtonMaxManual;

	private DateTimePicker dateTimeMax;

	private TableLayoutPanel tableLayoutPanelMajor;

	private RadioButton radioButtonMajorAuto;

	private RadioButton radioButtonMajorManual;

	private TextBox textBoxMajor;

	private TableLayoutPanel tableLayoutPanelMinor;

	private TextBox textBoxMinor;

	private RadioButton radioButtonMinorManual;

	private RadioButton radioButtonMinorAuto;

	private ComboBox comboBoxMajor;

	private ComboBox comboBoxMinor;

	private Label labelBase;

	private TableLayoutPanel tableLayoutPanelBase;

	private RadioButton radioButtonBaseManual;

	private RadioButton radioButtonBaseAuto;

	private ComboBox comboBoxBase;

	private LineLabel lineLabelCrosses;

	private TableLayoutPanel tableLayoutPanelCrosses;

	private RadioButton radioButtonCrossesAuto;

	private CheckBox checkBoxCrossBetween;

	private RadioButton radioButtonCrossesMin;

	private RadioButton radioButtonCrossesMax;

	private RadioButton radioButtonCrossesCustom;

	private DateTimePicker dateTimeCrosses;

	public DateAxisOptionsPanel()
		: this(null)
	{
	}

	/// <summary>
	/// InitializeComponent must run first, because the validators bind to textBoxMajor,
	/// textBoxMinor, comboBoxMajor and comboBoxMinor, which it creates.
	/// </summary>
	internal DateAxisOptionsPanel(PanelContext context)
		: base(context)
	{
		InitializeComponent();
		majorUnitValidator = CreateSliderBinding(textBoxMajor, ValidationRules.Ranged, 1.0, 999999999.0);
		majorUnitValidator.AddDependent(comboBoxMajor);
		minorUnitValidator = CreateSliderBinding(textBoxMinor, ValidationRules.Ranged, 1.0, 999999999.0);
		minorUnitValidator.AddDependent(comboBoxMinor);
	}

	/// <summary>
	/// Sets the whole panel's Enabled from the format permission, then sets each control's state
	/// through UpdateEnabled.
	/// </summary>
	internal override void RefreshEnabled()
	{
		base.Enabled = CanEdit();
		UpdateEnabled();
	}

	internal void SetAxis(IAxis value)
	{
		axis = value;
		Commit();
	}

	/// <summary>
	/// Each tick and label combo takes the enum's numeric value as its SelectedIndex. The item
	/// lists in InitializeComponent must stay in the same order as TickMark and TickLabelPosition.
	/// </summary>
	internal override void ApplyChangesCore()
	{
		checkBoxHasAxis.Checked = GetAxisAdapter().HasAxis();
		checkBoxHasMajorGridlines.Checked = GetAxis().HasMajorGridlines;
		checkBoxHasMinorGridlines.Checked = GetAxis().HasMinorGridlines;
		checkBoxReversed.Checked = GetAxis().ReversePlotOrder;
		comboBoxMajorTickMark.SelectedIndex = (int)GetAxis().MajorTickMark;
		comboBoxMinorTickMark.SelectedIndex = (int)GetAxis().MinorTickMark;
		comboBoxTickLabelPosition.SelectedIndex = (int)GetAxis().TickLabelPosition;
		SetDateScale(dateTimeMin, radioButtonMinAuto, radioButtonMinManual, GetAxis().MinimumScale, GetAxis().MinimumScaleIsAuto);
		SetDateScale(dateTimeMax, radioButtonMaxAuto, radioButtonMaxManual, GetAxis().MaximumScale, GetAxis().MaximumScaleIsAuto);
		SetUnitScale(majorUnitValidator, comboBoxMajor, radioButtonMajorAuto, radioButtonMajorManual, GetAxis().MajorUnitScale, GetAxis().MajorUnit, GetAxis().MajorUnitIsAuto);
		SetUnitScale(minorUnitValidator, comboBoxMinor, radioButtonMinorAuto, radioButtonMinorManual, GetAxis().MinorUnitScale, GetAxis().MinorUnit, GetAxis().MinorUnitIsAuto);
		// The base unit has only a unit and an Auto/Manual choice, so it has no validator and gets
		// a placeholder value of 0.0.
		SetUnitScale(null, comboBoxBase, radioButtonBaseAuto, radioButtonBaseManual, GetAxis().BaseUnit, 0.0, GetAxis().BaseUnitIsAuto);
		// The crossing date is loaded even when Crosses is not Custom, so the picker already holds
		// the axis value if the user switches to Custom.
		dateTimeCrosses.Value = GetChangeEvent().NumberToDateTime(GetAxis().CrossesAt);
		switch (GetAxis().Crosses)
		{
		case AxisCrosses.Automatic:
			radioButtonCrossesAuto.Checked = true;
			break;
		case AxisCrosses.Maximum:
			radioButtonCrossesMax.Checked = true;
			break;
		case AxisCrosses.Minimum:
			radioButtonCrossesMin.Checked = true;
			break;
		case AxisCrosses.Custom:
			radioButtonCrossesCustom.Checked = true;
			break;
		}
		// The between-categories setting is read only when the checkbox applies, which is when
		// ShowCrossBetween is true, the same test UpdateEnabled uses for its visibility.
		if (ShowCrossBetween())
		{
			checkBoxCrossBetween.Checked = GetAxis().AxisBetweenCategories;
		}
		// The controls now match the axis, so any error mark left from earlier typing in the unit
		// boxes is cleared.
		majorUnitValidator.ClearError();
		minorUnitValidator.ClearError();
	}

	/// <summary>
	/// Each flag compares the source by identity with the controls of one setting. Only the first
	/// matching group builds and runs a command. Within the display group, else-if applies just the
	/// one property that changed.
	/// </summary>
	internal override void ApplyValue(object source)
	{
		bool hasAxisChanged = source == checkBoxHasAxis;
		bool majorGridlinesChanged = source == checkBoxHasMajorGridlines;
		bool minorGridlinesChanged = source == checkBoxHasMinorGridlines;
		bool reversedChanged = source == checkBoxReversed;
		bool majorTickMarkChanged = source == comboBoxMajorTickMark;
		bool minorTickMarkChanged = source == comboBoxMinorTickMark;
		bool tickLabelPositionChanged = source == comboBoxTickLabelPosition;
		bool minimumChanged = source == radioButtonMinAuto || source == radioButtonMinManual || source == dateTimeMin;
		bool maximumChanged = source == radioButtonMaxAuto || source == radioButtonMaxManual || source == dateTimeMax;
		bool majorUnitChanged = source == radioButtonMajorAuto || source == radioButtonMajorManual || source == textBoxMajor || source == comboBoxMajor;
		bool minorUnitChanged = source == radioButtonMinorAuto || source == radioButtonMinorManual || source == textBoxMinor || source == comboBoxMinor;
		bool baseUnitChanged = source == radioButtonBaseAuto || source == radioButtonBaseManual || source == comboBoxBase;
		bool crossesChanged = source == radioButtonCrossesAuto || source == radioButtonCrossesMax || source == radioButtonCrossesMin || source == radioButtonCrossesCustom || source == dateTimeCrosses;
		bool crossBetweenChanged = source == checkBoxCrossBetween;
		if (hasAxisChanged || majorGridlinesChanged || minorGridlinesChanged || reversedChanged || majorTickMarkChanged || minorTickMarkChanged || tickLabelPositionChanged)
		{
			ChartCommand.AxisOptionsCommand propertyCommand = new ChartCommand.AxisOptionsCommand(GetChart(), GetAxis());
			if (hasAxisChanged)
			{
				propertyCommand.SetHasAxis(checkBoxHasAxis.Checked);
			}
			else if (majorGridlinesChanged)
			{
				propertyCommand.SetMajorGridlines(checkBoxHasMajorGridlines.Checked);
			}
			else if (minorGridlinesChanged)
			{
				propertyCommand.SetMinorGridlines(checkBoxHasMinorGridlines.Checked);
			}
			else if (reversedChanged)
			{
				propertyCommand.SetReversePlotOrder(checkBoxReversed.Checked);
			}
			else if (majorTickMarkChanged)
			{
				propertyCommand.SetMajorTickMark((TickMark)comboBoxMajorTickMark.SelectedIndex);
			}
			else if (minorTickMarkChanged)
			{
				propertyCommand.SetMinorTickMark((TickMark)comboBoxMinorTickMark.SelectedIndex);
			}
			else if (tickLabelPositionChanged)
			{
				propertyCommand.SetTickLabelPosition((TickLabelPosition)comboBoxTickLabelPosition.SelectedIndex);
			}
			ExecuteCommand(propertyCommand);
		}
		else if (minimumChanged || maximumChanged || majorUnitChanged || minorUnitChanged || baseUnitChanged)
		{
			ChartCommand.AxisDateScaleCommand scaleCommand = new ChartCommand.AxisDateScaleCommand(GetChart(), GetAxis());
			if (minimumChanged)
			{
				scaleCommand.SetMinimumScale(GetChangeEvent().DateTimeToNumber(dateTimeMin.Value), radioButtonMinAuto.Checked);
			}
			if (maximumChanged)
			{
				scaleCommand.SetMaximumScale(GetChangeEvent().DateTimeToNumber(dateTimeMax.Value), radioButtonMaxAuto.Checked);
			}
			if (majorUnitChanged)
			{
				// Validate runs before GetValue so the value sent comes from the current text.
				majorUnitValidator.Validate();
				scaleCommand.SetMajorUnit((TimeUnit)comboBoxMajor.SelectedIndex, majorUnitValidator.GetValue(), radioButtonMajorAuto.Checked);
			}
			if (minorUnitChanged)
			{
				minorUnitValidator.Validate();
				scaleCommand.SetMinorUnit((TimeUnit)comboBoxMinor.SelectedIndex, minorUnitValidator.GetValue(), radioButtonMinorAuto.Checked);
			}
			if (baseUnitChanged)
			{
				scaleCommand.SetBaseUnit((TimeUnit)comboBoxBase.SelectedIndex, radioButtonBaseAuto.Checked);
			}
			ExecuteCommand(scaleCommand);
			// Switching a scale between Auto and Manual changes which entry controls may be
			// edited, so the enabled states are recomputed after the command.
			UpdateEnabled();
		}
		else if (crossesChanged || crossBetweenChanged)
		{
			// The chain checks Auto, then Max, then Min, and falls back to Custom. For example,
			// with only radioButtonCrossesMin checked, Auto and Max are false, Min is true, and
			// the result is Minimum.
			AxisCrosses crosses = ((!radioButtonCrossesAuto.Checked) ? ((!radioButtonCrossesMax.Checked) ? ((!radioButtonCrossesMin.Checked) ? AxisCrosses.Custom : AxisCrosses.Minimum) : AxisCrosses.Maximum) : AxisCrosses.Automatic);
			// The picker's date is sent whichever crossing mode is chosen, converted to the axis's
			// number form.
			double crossesAt = GetChangeEvent().DateTimeToNumber(dateTimeCrosses.Value);
			ChartCommand.AxisCrossesCommand crossesCommand = new ChartCommand.AxisCrossesCommand(GetChart(), GetAxis(), crosses, crossesAt);
			if (crossBetweenChanged)
			{
				crossesCommand.SetBetweenCategories(checkBoxCrossBetween.Checked);
			}
			ExecuteCommand(crossesCommand);
			UpdateEnabled();
		}
	}

	internal override string GetTitle()
	{
		return "Select or enter date axis options";
	}

	private IAxis GetAxis()
	{
		return axis;
	}

	private AxisAdapter GetAxisAdapter()
	{
		return (AxisAdapter)axis;
	}

	/// <summary>
	/// The AxisSettings returned by the adapter serves as the chart that each command is built
	/// against.
	/// </summary>
	private IChart GetChart()
	{
		return GetSettings();
	}

	private AxisSettings GetSettings()
	{
		return GetAxisAdapter().GetChart();
	}

	private bool CanEdit()
	{
		return GetValidator().CanFormatCharts;
	}

	/// <summary>
	/// The between-categories option is offered only when the axis group supports it and the
	/// crossing axis is a category axis.
	/// </summary>
	private bool ShowCrossBetween()
	{
		return GetAxisAdapter().GetGroup().SupportsCrossBetween() && GetAxisAdapter().GetCrossingAxis(false)
			.IsCategory();
	}

	/// <summary>
	/// This context supplies both NumberToDateTime and DateTimeToNumber, which carry dates between
	/// the pickers and the axis's numeric scale values.
	/// </summary>
	private EvaluationContext GetChangeEvent()
	{
		return GetSettings().GetChangeEvent();
	}

	/// <summary>
	/// An entry control is enabled only when its Manual (or Custom) radio is checked and formatting
	/// is allowed. For example, if radioButtonMinManual is checked but CanFormatCharts is false,
	/// dateTimeMin stays disabled.
	/// </summary>
	private void UpdateEnabled()
	{
		bool canEdit = CanEdit();
		dateTimeMin.Enabled = radioButtonMinManual.Checked && canEdit;
		dateTimeMax.Enabled = radioButtonMaxManual.Checked && canEdit;
		textBoxMajor.Enabled = (comboBoxMajor.Enabled = radioButtonMajorManual.Checked && canEdit);
		textBoxMinor.Enabled = (comboBoxMinor.Enabled = radioButtonMinorManual.Checked && canEdit);
		comboBoxBase.Enabled = radioButtonBaseManual.Checked && canEdit;
		dateTimeCrosses.Enabled = radioButtonCrossesCustom.Checked && canEdit;
		checkBoxCrossBetween.Visible = ShowCrossBetween();
	}

	/// <summary>
	/// The converted date must lie within the picker's range (MinDate is set in
	/// InitializeComponent), because DateTimePicker does not accept a Value outside MinDate and
	/// MaxDate.
	/// </summary>
	private void SetDateScale(DateTimePicker picker, RadioButton autoButton, RadioButton manualButton, double value, bool isAuto)
	{
		picker.Value = GetChangeEvent().NumberToDateTime(value);
		if (isAuto)
		{
			autoButton.Checked = true;
		}
		else
		{
			manualButton.Checked = true;
		}
	}

	/// <summary>
	/// A null validator skips the numeric text, which is how the base unit is loaded. The unit
	/// combo's index is the TimeUnit value, matching the item order Days, Months, Years.
	/// </summary>
	private void SetUnitScale(InputValidator validator, ComboBox unitComboBox, RadioButton autoButton, RadioButton manualButton, TimeUnit unit, double value, bool isAuto)
	{
		if (validator != null)
		{
			validator.SetText(value.ToString());
		}
		unitComboBox.SelectedIndex = (int)unit;
		if (isAuto)
		{
			autoButton.Checked = true;
		}
		else
		{
			manualButton.Checked = true;
		}
	}

	private void OnCheckBoxChanged(object sender, EventArgs e)
	{
		HandleChange(sender);
	}

	/// <summary>
	/// CheckedChanged fires both on the button being cleared and on the one being checked. Handling
	/// only the checked one means each switch is applied once.
	/// </summary>
	private void OnRadioButtonChanged(object sender, EventArgs e)
	{
		if (((RadioButton)sender).Checked)
		{
			HandleChange(sender);
		}
	}

	private void OnComboBoxChanged(object sender, EventArgs e)
	{
		HandleChange(sender);
	}

	private void OnDateChanged(object sender, EventArgs e)
	{
		HandleChange(sender);
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Each Auto/Manual pair sits in its own inner TableLayoutPanel. WinForms groups radio buttons
	/// by parent, so each pair is mutually exclusive on its own and does not affect the other rows.
	/// </summary>
	private void InitializeComponent()
	{
		tableLayoutPanelMain = new TableLayoutPanel();
		tableLayoutPanelCrosses = new TableLayoutPanel();
		radioButtonCrossesAuto = new RadioButton();
		checkBoxCrossBetween = new CheckBox();
		radioButtonCrossesMin = new RadioButton();
		radioButtonCrossesMax = new RadioButton();
		radioButtonCrossesCustom = new RadioButton();
		dateTimeCrosses = new DateTimePicker();
		lineLabelCrosses = new LineLabel();
		tableLayoutPanelScale = new TableLayoutPanel();
		labelBase = new Label();
		labelMajor = new Label();
		labelMax = new Label();
		labelMin = new Label();
		labelMinor = new Label();
		tableLayoutPanelMin = new TableLayoutPanel();
		radioButtonMinAuto = new RadioButton();
		radioButtonMinManual = new RadioButton();
		dateTimeMin = new DateTimePicker();
		tableLayoutPanelMax = new TableLayoutPanel();
		radioButtonMaxAuto = new RadioButton();
		radioButtonMaxManual = new RadioButton();
		dateTimeMax = new DateTimePicker();
		tableLayoutPanelMajor = new TableLayoutPanel();
		radioButtonMajorAuto = new RadioButton();
		radioButtonMajorManual = new RadioButton();
		textBoxMajor = new TextBox();
		comboBoxMajor = new ComboBox();
		tableLayoutPanelMinor = new TableLayoutPanel();
		textBoxMinor = new TextBox();
		radioButtonMinorManual = new RadioButton();
		radioButtonMinorAuto = new RadioButton();
		comboBoxMinor = new ComboBox();
		tableLayoutPanelBase = new TableLayoutPanel();
		radioButtonBaseManual = new RadioButton();
		radioButtonBaseAuto = new RadioButton();
		comboBoxBase = new ComboBox();
		lineLabelScale = new LineLabel();
		lineLabelDisplayOptions = new LineLabel();
		tableLayoutPanelDisplayOptions = new TableLayoutPanel();
		tableLayoutPanelOptions = new TableLayoutPanel();
		checkBoxHasAxis = new CheckBox();
		checkBoxHasMajorGridlines = new CheckBox();
		checkBoxReversed = new CheckBox();
		checkBoxHasMinorGridlines = new CheckBox();
		tableLayoutPanelOptions2 = new TableLayoutPanel();
		comboBoxMinorTickMark = new ComboBox();
		comboBoxTickLabelPosition = new ComboBox();
		comboBoxMajorTickMark = new ComboBox();
		labelTickLabelPosition = new Label();
		labelMajorTickMark = new Label();
		labelMinorTickMark = new Label();
		tableLayoutPanelMain.SuspendLayout();
		tableLayoutPanelCrosses.SuspendLayout();
		tableLayoutPanelScale.SuspendLayout();
		tableLayoutPanelMin.SuspendLayout();
		tableLayoutPanelMax.SuspendLayout();
		tableLayoutPanelMajor.SuspendLayout();
		tableLayoutPanelMinor.SuspendLayout();
		tableLayoutPanelBase.SuspendLayout();
		tableLayoutPanelDisplayOptions.SuspendLayout();
		tableLayoutPanelOptions.SuspendLayout();
		tableLayoutPanelOptions2.SuspendLayout();
		SuspendLayout();
		tableLayoutPanelMain.ColumnCount = 1;
		tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
		tableLayoutPanelMain.Controls.Add(tableLayoutPanelCrosses, 0, 7);
		tableLayoutPanelMain.Controls.Add(lineLabelCrosses, 0, 6);
		tableLayoutPanelMain.Controls.Add(tableLayoutPanelScale, 0, 4);
		tableLayoutPanelMain.Controls.Add(lineLabelScale, 0, 3);
		tableLayoutPanelMain.Controls.Add(lineLabelDisplayOptions, 0, 0);
		tableLayoutPanelMain.Controls.Add(tableLayoutPanelDisplayOptions, 0, 1);
		tableLayoutPanelMain.Dock = DockStyle.Fill;
		tableLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
		tableLayoutPanelMain.Margin = new Padding(0);
		tableLayoutPanelMain.Name = "tableLayoutPanelMain";
		tableLayoutPanelMain.Padding = new Padding(8, 5, 8, 8);
		tableLayoutPanelMain.RowCount = 8;
		tableLayoutPanelMain.RowStyles.Add(new RowStyle());
		tableLayoutPanelMain.RowStyles.Add(new RowStyle());
		tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 5f));
		tableLayoutPanelMain.RowStyles.Add(new RowStyle());
		tableLayoutPanelMain.RowStyles.Add(new RowStyle());
		tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 5f));
		tableLayoutPanelMain.RowStyles.Add(new RowStyle());
		tableLayoutPanelMain.RowStyles.Add(new RowStyle());
		tableLayoutPanelMain.Size = new System.Drawing.Size(480, 480);
		tableLayoutPanelMain.TabIndex = 0;
		tableLayoutPanelCrosses.AutoSize = true;
		tableLayoutPanelCrosses.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		tableLayoutPanelCrosses.ColumnCount = 6;
		tableLayoutPanelCrosses.ColumnStyles.Add(new ColumnStyle());
		tableLayoutPanelCrosses.ColumnStyles.Add(new ColumnStyle());
		tableLayoutPanelCrosses.ColumnStyles.Add(new ColumnStyle());
		tableLayoutPanelCrosses.ColumnStyles.Add(new ColumnStyle());
		tableLayoutPanelCrosses.ColumnStyles.Add(new ColumnStyle());
		tableLayoutPanelCrosses.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 40f));
		tableLayoutPanelCrosses.Controls.Add(radioButtonCrossesAuto, 0, 0);
		tableLayoutPanelCrosses.Controls.Add(checkBoxCrossBetween, 0, 1);
		tableLayoutPanelCrosses.Controls.Add(radioButtonCrossesMin, 1, 0);
		tableLayoutPanelCrosses.Controls.Add(radioButtonCrossesMax, 2, 0);
		tableLayoutPanelCrosses.Controls.Add(radioButtonCrossesCustom, 3, 0);
		tableLayoutPanelCrosses.Controls.Add(dateTimeCrosses, 4, 0);
		tableLayoutPanelCrosses.Location = new System.Drawing.Point(11, 300);
		tableLayoutPanelCrosses.Name = "tableLayoutPanelCrosses";
		tableLayoutPanelCrosses.RowCount = 2;
		tableLayoutPanelCrosses.RowStyles.Add(new RowStyle());
		tableLayoutPanelCrosses.RowStyles.Add(new RowStyle());
		tableLayoutPanelCrosses.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
		tableLayoutPanelCrosses.Size = new System.Drawing.Size(409, 46);
		tableLayoutPanelCrosses.TabIndex = 6;
		radioButtonCrossesAuto.AutoSize = true;
		radioButtonCrossesAuto.Location = new System.Drawing.Point(3, 3);
		radioButtonCrossesAuto.Name = "radioButtonCrossesAuto";
		radioButtonCrossesAuto.Size = new System.Drawing.Size(47, 17);
		radioButtonCrossesAuto.TabIndex = 0;
		radioButtonCrossesAuto.TabStop = true;
		radioButtonCrossesAuto.Text = "Aut&o";
		radioButtonCrossesAuto.UseVisualStyleBackColor = true;
		radioButtonCrossesAuto.CheckedChanged += OnRadioButtonChanged;
		checkBoxCrossBetween.AutoSize = true;
		tableLayoutPanelCrosses.SetColumnSpan(checkBoxCrossBetween, 5);
		checkBoxCrossBetween.Location = new System.Drawing.Point(3, 26);
		checkBoxCrossBetween.Name = "checkBoxCrossBetween";
		checkBoxCrossBetween.Size = new System.Drawing.Size(180, 17);
		checkBoxCrossBetween.TabIndex = 5;
		checkBoxCrossBetween.Text = "Axis crosses &between categories";
		checkBoxCrossBetween.UseVisualStyleBackColor = true;
		checkBoxCrossBetween.CheckedChanged += OnCheckBoxChanged;
		radioButtonCrossesMin.AutoSize = true;
		radioButtonCrossesMin.Location = new System.Drawing.Point(56, 3);
		radioButtonCrossesMin.Name = "radioButtonCrossesMin";
		radioButtonCrossesMin.Size = new System.Drawing.Size(66, 17);
		radioButtonCrossesMin.TabIndex = 1;
		radioButtonCrossesMin.TabStop = true;
		radioButtonCrossesMin.Text = "M&inimum";
		radioButtonCrossesMin.UseVisualStyleBackColor = true;
		radioButtonCrossesMin.CheckedChanged += OnRadioButtonChanged;
		radioButtonCrossesMax.AutoSize = true;
		radioButtonCrossesMax.Location = new System.Drawing.Point(128, 3);
		radioButtonCrossesMax.Name = "radioButtonCrossesMax";
		radioButtonCrossesMax.Size = new System.Drawing.Size(69, 17);
		radioButtonCrossesMax.TabIndex = 2;
		radioButtonCrossesMax.TabStop = true;
		radioButtonCrossesMax.Text = "Ma&ximum";
		radioButtonCrossesMax.UseVisualStyleBackColor = true;
		radioButtonCrossesMax.CheckedChanged += OnRadioButtonChanged;
		radioButtonCrossesCustom.AutoSize = true;
		radioButtonCrossesCustom.Location = new System.Drawing.Point(203, 3);
		radioButtonCrossesCustom.Name = "radioButtonCrossesCustom";
		radioButtonCrossesCustom.Size = new System.Drawing.Size(60, 17);
		radioButtonCrossesCustom.TabIndex = 3;
		radioButtonCrossesCustom.TabStop = true;
		radioButtonCrossesCustom.Text = "&Custom";
		radioButtonCrossesCustom.UseVisualStyleBackColor = true;
		radioButtonCrossesCustom.CheckedChanged += OnRadioButtonChanged;
		dateTimeCrosses.CustomFormat = "";
		dateTimeCrosses.Format = DateTimePickerFormat.Short;
		dateTimeCrosses.Location = new System.Drawing.Point(269, 0);
		dateTimeCrosses.Margin = new Padding(3, 0, 0, 0);
		dateTimeCrosses.MinDate = new DateTime(1900, 1, 1, 0, 0, 0, 0);
		dateTimeCrosses.Name = "dateTimeCrosses";
		dateTimeCrosses.Size = new System.Drawing.Size(100, 20);
		dateTimeCrosses.TabIndex = 6;
		dateTimeCrosses.Value = new DateTime(1900, 1, 1, 0, 0, 0, 0);
		dateTimeCrosses.ValueChanged += OnDateChanged;
		lineLabelCrosses.Dock = DockStyle.Top;
		lineLabelCrosses.Location = new System.Drawing.Point(11, 279);
		lineLabelCrosses.Name = "lineLabelCrosses";
		lineLabelCrosses.Size = new System.Drawing.Size(458, 15);
		lineLabelCrosses.TabIndex = 5;
		lineLabelCrosses.TabStop = false;
		lineLabelCrosses.Text = "Axis crosses";
		tableLayoutPanelScale.AutoSize = true;
		tableLayoutPanelScale.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		tableLayoutPanelScale.ColumnCount = 2;
		tableLayoutPanelScale.ColumnStyles.Add(new ColumnStyle());
		tableLayoutPanelScale.ColumnStyles.Add(new ColumnStyle());
		tableLayoutPanelScale.Controls.Add(labelBase, 0, 4);
		tableLayoutPanelScale.Controls.Add(labelMajor, 0, 2);
		tableLayoutPanelScale.Controls.Add(labelMax, 0, 1);
		tableLayoutPanelScale.Controls.Add(labelMin, 0, 0);
		tableLayoutPanelScale.Controls.Add(labelMinor, 0, 3);
		tableLayoutPanelScale.Controls.Add(tableLayoutPanelMin, 1, 0);
		tableLayoutPanelScale.Controls.Add(tableLayoutPanelMax, 1, 1);
		tableLayoutPanelScale.Controls.Add(tableLayoutPanelMajor, 1, 2);
		tableLayoutPanelScale.Controls.Add(tableLayoutPanelMinor, 1, 3);
		tableLayoutPanelScale.Controls.Add(tableLayoutPanelBase, 1, 4);
		tableLayoutPanelScale.Location = new System.Drawing.Point(11, 153);
		tableLayoutPanelScale.Name = "tableLayoutPanelScale";
		tableLayoutPanelScale.RowCount = 5;
		tableLayoutPanelScale.RowStyles.Add(new RowStyle());
		tableLayoutPanelScale.RowStyles.Add(new RowStyle());
		tableLayoutPanelScale.RowStyles.Add(new RowStyle());
		tableLayoutPanelScale.RowStyles.Add(new RowStyle());
		tableLayoutPanelScale.RowStyles.Add(new RowStyle());
		tableLayoutPanelScale.Size = new System.Drawing.Size(400, 115);
		tableLayoutPanelScale.TabIndex = 4;
		labelBase.Anchor = AnchorStyles.Left;
		labelBase.AutoSize = true;
		labelBase.Location = new System.Drawing.Point(3, 97);
		labelBase.Name = "labelBase";
		labelBase.Size = new System.Drawing.Size(54, 13);
		labelBase.TabIndex = 8;
		labelBase.Text = "Base unit:";
		labelMajor.Anchor = AnchorStyles.Left;
		labelMajor.AutoSize = true;
		labelMajor.Location = new System.Drawing.Point(3, 51);
		labelMajor.Name = "labelMajor";
		labelMajor.Size = new System.Drawing.Size(56, 13);
		labelMajor.TabIndex = 4;
		labelMajor.Text = "Major unit:";
		labelMax.Anchor = AnchorStyles.Left;
		labelMax.AutoSize = true;
		labelMax.Location = new System.Drawing.Point(3, 28);
		labelMax.Name = "labelMax";
		labelMax.Size = new System.Drawing.Size(54, 13);
		labelMax.TabIndex = 2;
		labelMax.Text = "Maximum:";
		labelMin.Anchor = AnchorStyles.Left;
		labelMin.AutoSize = true;
		labelMin.Location = new System.Drawing.Point(3, 5);
		labelMin.Name = "labelMin";
		labelMin.Size = new System.Drawing.Size(51, 13);
		labelMin.TabIndex = 0;
		labelMin.Text = "Minimum:";
		labelMinor.Anchor = AnchorStyles.Left;
		labelMinor.AutoSize = true;
		labelMinor.Location = new System.Drawing.Point(3, 74);
		labelMinor.Name = "labelMinor";
		labelMinor.Size = new System.Drawing.Size(56, 13);
		labelMinor.TabIndex = 6;
		labelMinor.Text = "Minor unit:";
		tableLayoutPanelMin.AutoSize = true;
		tableLayoutPanelMin.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		tableLayoutPanelMin.ColumnCount = 4;
		tableLayoutPanelMin.ColumnStyles.Add(new ColumnStyle());
		tableLayoutPanelMin.ColumnStyles.Add(new ColumnStyle());
		tableLayoutPanelMin.ColumnStyles.Add(new ColumnStyle());
		tableLayoutPanelMin.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 40f));
		tableLayoutPanelMin.Controls.Add(radioButtonMinAuto, 0, 0);
		tableLayoutPanelMin.Controls.Add(radioButtonMinManual, 1, 0);
		tableLayoutPanelMin.Controls.Add(dateTimeMin, 2, 0);
		tableLayoutPanelMin.Location = new System.Drawing.Point(62, 0);
		tableLayoutPanelMin.Margin = new Padding(0);
		tableLayoutPanelMin.Name = "tableLayoutPanelMin";
		tableLayoutPanelMin.RowCount = 1;
		tableLayoutPanelMin.RowStyles.Add(new RowStyle());
		tableLayoutPanelMin.Size = new System.Drawing.Size(262, 23);
		tableLayoutPanelMin.TabIndex = 1;
		radioButtonMinAuto.AutoSize = true;
		radioButtonMinAuto.Location = new System.Drawing.Point(3, 3);
		radioButtonMinAuto.Name = "radioButtonMinAuto";
		radioButtonMinAuto.Size = new System.Drawing.Size(47, 17);
		radioButtonMinAuto.TabIndex = 0;
		radioButtonMinAuto.TabStop = true;
		radioButtonMinAuto.Text = "&Auto";
		radioButtonMinAuto.UseVisualStyleBackColor = true;
		radioButtonMinAuto.CheckedChanged += OnRadioButtonChanged;
		radioButtonMinManual.AutoSize = true;
		radioButtonMinManual.Location = new System.Drawing.Point(56, 3);
		radioButtonMinManual.Name = "radioButtonMinManual";
		radioButtonMinManual.Size = new System.Drawing.Size(60, 17);
		radioButtonMinManual.TabIndex = 1;
		radioButtonMinManual.TabStop = true;
		radioButtonMinManual.Text = "&Manual";
		radioButtonMinManual.UseVisualStyleBackColor = true;
		radioButtonMinManual.CheckedChanged += OnRadioButtonChanged;
		dateTimeMin.CustomFormat = "";
		dateTimeMin.Format = DateTimePickerFormat.Short;
		dateTimeMin.Location = new System.Drawing.Point(122, 0);
		dateTimeMin.Margin = new Padding(3, 0, 0, 0);
		dateTimeMin.MinDate = new DateTime(1900, 1, 1, 0, 0, 0, 0);
		dateTimeMin.Name = "dateTimeMin";
		dateTimeMin.Size = new System.Drawing.Size(100, 20);
		dateTimeMin.TabIndex = 2;
		dateTimeMin.Value = new DateTime(1900, 1, 1, 0, 0, 0, 0);
		dateTimeMin.ValueChanged += OnDateChanged;
		tableLayoutPanelMax.AutoSize = true;
		tableLayoutPanelMax.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		tableLayoutPanelMax.ColumnCount = 4;
		tableLayoutPanelMax.ColumnStyles.Add(new ColumnStyle());
		tableLayoutPanelMax.ColumnStyles.Add(new ColumnStyle());
		tableLayoutPanelMax.ColumnStyles.Add(new ColumnStyle());
		tableLayoutPanelMax.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 40f));
		tableLayoutPanelMax.Controls.Add(radioButtonMaxAuto, 0, 0);
		tableLayoutPanelMax.Controls.Add(radioButtonMaxManual, 1, 0);
		tableLayoutPanelMax.Controls.Add(dateTimeMax, 2, 0);
		tableLayoutPanelMax.Location = new System.Drawing.Point(62, 23);
		tableLayoutPanelMax.Margin = new Padding(0);
		tableLayoutPanelMax.Name = "tableLayoutPanelMax";
		tableLayoutPanelMax.RowCount = 1;
		tableLayoutPanelMax.RowStyles.Add(new RowStyle());
		tableLayoutPanelMax.Size = new System.Drawing.Size(262, 23);
		tableLayoutPanelMax.TabIndex = 3;
		radioButtonMaxAuto.AutoSize = true;
		radioButtonMaxAuto.Location = new System.Drawing.Point(3, 3);
		radioButtonMaxAuto.Name = "radioButtonMaxAuto";
		radioButtonMaxAuto.Size = new System.Drawing.Size(47, 17);
		radioButtonMaxAuto.TabIndex = 0;
		radioButtonMaxAuto.TabStop = true;
		radioButtonMaxAuto.Text = "A&uto";
		radioButtonMaxAuto.UseVisualStyleBackColor = true;
		radioButtonMaxAuto.CheckedChanged += OnRadioButtonChanged;
		radioButtonMaxManual.AutoSize = true;
		radioButtonMaxManual.Location = new System.Drawing.Point(56, 3);
		radioButtonMaxManual.Name = "radioButtonMaxManual";
		radioButtonMaxManual.Size = new System.Drawing.Size(60, 17);
		radioButtonMaxManual.TabIndex = 1;
		radioButtonMaxManual.TabStop = true;
		radioButtonMaxManual.Text = "Ma&nual";
		radioButtonMaxManual.UseVisualStyleBackColor = true;
		radioButtonMaxManual.CheckedChanged += OnRadioButtonChanged;
		dateTimeMax.Format = DateTimePickerFormat.Short;
		dateTimeMax.Location = new System.Drawing.Point(122, 0);
		dateTimeMax.Margin = new Padding(3, 0, 0, 0);
		dateTimeMax.MinDate = new DateTime(1900, 1, 1, 0, 0, 0, 0);
		dateTimeMax.Name = "dateTimeMax";
		dateTimeMax.Size = new System.Drawing.Size(100, 20);
		dateTimeMax.TabIndex = 2;
		dateTimeMax.Value = new DateTime(1900, 1, 1, 0, 0, 0, 0);
		dateTimeMax.ValueChanged += OnDateChanged;
		tableLayoutPanelMajor.AutoSize = true;
		tableLayoutPanelMajor.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		tableLayoutPanelMajor.ColumnCount = 6;
		tableLayoutPanelMajor.ColumnStyles.Add(new ColumnStyle());
		tableLayoutPanelMajor.ColumnStyles.Add(new ColumnStyle());
		tableLayoutPanelMajor.ColumnStyles.Add(new ColumnStyle());
		tableLayoutPanelMajor.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 5f));
		tableLayoutPanelMajor.ColumnStyles.Add(new ColumnStyle());
		tableLayoutPanelMajor.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 40f));
		tableLayoutPanelMajor.Controls.Add(radioButtonMajorAuto, 0, 0);
		tableLayoutPanelMajor.Controls.Add(radioButtonMajorManual, 1, 0);
		tableLayoutPanelMajor.Controls.Add(textBoxMajor, 2, 0);
		tableLayoutPanelMajor.Controls.Add(comboBoxMajor, 4, 0);
		tableLayoutPanelMajor.Location = new System.Drawing.Point(62, 46);
		tableLayoutPanelMajor.Margin = new Padding(0);
		tableLayoutPanelMajor.Name = "tableLayoutPanelMajor";
		tableLayoutPanelMajor.RowCount = 1;
		tableLayoutPanelMajor.RowStyles.Add(new RowStyle());
		tableLayoutPanelMajor.Size = new System.Drawing.Size(338, 23);
		tableLayoutPanelMajor.TabIndex = 5;
		radioButtonMajorAuto.AutoSize = true;
		radioButtonMajorAuto.Location = new System.Drawing.Point(3, 3);
		radioButtonMajorAuto.Name = "radioButtonMajorAuto";
		radioButtonMajorAuto.Size = new System.Drawing.Size(47, 17);
		radioButtonMajorAuto.TabIndex = 0;
		radioButtonMajorAuto.TabStop = true;
		radioButtonMajorAuto.Text = "Au&to";
		radioButtonMajorAuto.UseVisualStyleBackColor = true;
		radioButtonMajorAuto.CheckedChanged += OnRadioButtonChanged;
		radioButtonMajorManual.AutoSize = true;
		radioButtonMajorManual.Location = new System.Drawing.Point(56, 3);
		radioButtonMajorManual.Name = "radioButtonMajorManual";
		radioButtonMajorManual.Size = new System.Drawing.Size(60, 17);
		radioButtonMajorManual.TabIndex = 1;
		radioButtonMajorManual.TabStop = true;
		radioButtonMajorManual.Text = "Man&ual";
		radioButtonMajorManual.UseVisualStyleBackColor = true;
		radioButtonMajorManual.CheckedChanged += OnRadioButtonChanged;
		textBoxMajor.Location = new System.Drawing.Point(122, 0);
		textBoxMajor.Margin = new Padding(3, 0, 0, 0);
		textBoxMajor.Name = "textBoxMajor";
		textBoxMajor.Size = new System.Drawing.Size(100, 20);
		textBoxMajor.TabIndex = 2;
		comboBoxMajor.DropDownStyle = ComboBoxStyle.DropDownList;
		comboBoxMajor.FormattingEnabled = true;
		comboBoxMajor.Items.AddRange(new object[3] { "Days", "Months", "Years" });
		comboBoxMajor.Location = new System.Drawing.Point(230, 0);
		comboBoxMajor.Margin = new Padding(3, 0, 0, 0);
		comboBoxMajor.Name = "comboBoxMajor";
		comboBoxMajor.Size = new System.Drawing.Size(68, 21);
		comboBoxMajor.TabIndex = 3;
		comboBoxMajor.SelectedIndexChanged += OnComboBoxChanged;
		tableLayoutPanelMinor.AutoSize = true;
		tableLayoutPanelMinor.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		tableLayoutPanelMinor.ColumnCount = 6;
		tableLayoutPanelMinor.ColumnStyles.Add(new ColumnStyle());
		tableLayoutPanelMinor.ColumnStyles.Add(new ColumnStyle());
		tableLayoutPanelMinor.ColumnStyles.Add(new ColumnStyle());
		tableLayoutPanelMinor.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 5f));
		tableLayoutPanelMinor.ColumnStyles.Add(new ColumnStyle());
		tableLayoutPanelMinor.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 40f));
		tableLayoutPanelMinor.Controls.Add(textBoxMinor, 2, 0);
		tableLayoutPanelMinor.Controls.Add(radioButtonMinorManual, 1, 0);
		tableLayoutPanelMinor.Controls.Add(radioButtonMinorAuto, 0, 0);
		tableLayoutPanelMinor.Controls.Add(comboBoxMinor, 4, 0);
		tableLayoutPanelMinor.Location = new System.Drawing.Point(62, 69);
		tableLayoutPanelMinor.Margin = new Padding(0);
		tableLayoutPanelMinor.Name = "tableLayoutPanelMinor";
		tableLayoutPanelMinor.RowCount = 1;
		tableLayoutPanelMinor.RowStyles.Add(new RowStyle());
		tableLayoutPanelMinor.Size = new System.Drawing.Size(338, 23);
		tableLayoutPanelMinor.TabIndex = 7;
		textBoxMinor.Location = new System.Drawing.Point(122, 0);
		textBoxMinor.Margin = new Padding(3, 0, 0, 0);
		textBoxMinor.Name = "textBoxMinor";
		textBoxMinor.Size = new System.Drawing.Size(100, 20);
		textBoxMinor.TabIndex = 2;
		radioButtonMinorManual.AutoSize = true;
		radioButtonMinorManual.Location = new System.Drawing.Point(56, 3);
		radioButtonMinorManual.Name = "radioButtonMinorManual";
		radioButtonMinorManual.Size = new System.Drawing.Size(60, 17);
		radioButtonMinorManual.TabIndex = 1;
		radioButtonMinorManual.TabStop = true;
		radioButtonMinorManual.Text = "Man&ual";
		radioButtonMinorManual.UseVisualStyleBackColor = true;
		radioButtonMinorManual.CheckedChanged += OnRadioButtonChanged;
		radioButtonMinorAuto.AutoSize = true;
		radioButtonMinorAuto.Location = new System.Drawing.Point(3, 3);
		radioButtonMinorAuto.Name = "radioButtonMinorAuto";
		radioButtonMinorAuto.Size = new System.Drawing.Size(47, 17);
		radioButtonMinorAuto.TabIndex = 0;
		radioButtonMinorAuto.TabStop = true;
		radioButtonMinorAuto.Text = "Aut&o";
		radioButtonMinorAuto.UseVisualStyleBackColor = true;
		radioButtonMinorAuto.CheckedChanged += OnRadioButtonChanged;
		comboBoxMinor.DropDownStyle = ComboBoxStyle.DropDownList;
		comboBoxMinor.FormattingEnabled = true;
		comboBoxMinor.Items.AddRange(new object[3] { "Days", "Months", "Years" });
		comboBoxMinor.Location = new System.Drawing.Point(230, 0);
		comboBoxMinor.Margin = new Padding(3, 0, 0, 0);
		comboBoxMinor.Name = "comboBoxMinor";
		comboBoxMinor.Size = new System.Drawing.Size(68, 21);
		comboBoxMinor.TabIndex = 3;
		comboBoxMinor.SelectedIndexChanged += OnComboBoxChanged;
		tableLayoutPanelBase.AutoSize = true;
		tableLayoutPanelBase.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		tableLayoutPanelBase.ColumnCount = 4;
		tableLayoutPanelBase.ColumnStyles.Add(new ColumnStyle());
		tableLayoutPanelBase.ColumnStyles.Add(new ColumnStyle());
		tableLayoutPanelBase.ColumnStyles.Add(new ColumnStyle());
		tableLayoutPanelBase.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 40f));
		tableLayoutPanelBase.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20f));
		tableLayoutPanelBase.Controls.Add(radioButtonBaseManual, 1, 0);
		tableLayoutPanelBase.Controls.Add(radioButtonBaseAuto, 0, 0);
		tableLayoutPanelBase.Controls.Add(comboBoxBase, 2, 0);
		tableLayoutPanelBase.Location = new System.Drawing.Point(62, 92);
		tableLayoutPanelBase.Margin = new Padding(0);
		tableLayoutPanelBase.Name = "tableLayoutPanelBase";
		tableLayoutPanelBase.RowCount = 1;
		tableLayoutPanelBase.RowStyles.Add(new RowStyle());
		tableLayoutPanelBase.Size = new System.Drawing.Size(230, 23);
		tableLayoutPanelBase.TabIndex = 9;
		radioButtonBaseManual.AutoSize = true;
		radioButtonBaseManual.Location = new System.Drawing.Point(56, 3);
		radioButtonBaseManual.Name = "radioButtonBaseManual";
		radioButtonBaseManual.Size = new System.Drawing.Size(60, 17);
		radioButtonBaseManual.TabIndex = 1;
		radioButtonBaseManual.TabStop = true;
		radioButtonBaseManual.Text = "Man&ual";
		radioButtonBaseManual.UseVisualStyleBackColor = true;
		radioButtonBaseManual.CheckedChanged += OnRadioButtonChanged;
		radioButtonBaseAuto.AutoSize = true;
		radioButtonBaseAuto.Location = new System.Drawing.Point(3, 3);
		radioButtonBaseAuto.Name = "radioButtonBaseAuto";
		radioButtonBaseAuto.Size = new System.Drawing.Size(47, 17);
		radioButtonBaseAuto.TabIndex = 0;
		radioButtonBaseAuto.TabStop = true;
		radioButtonBaseAuto.Text = "Aut&o";
		radioButtonBaseAuto.UseVisualStyleBackColor = true;
		radioButtonBaseAuto.CheckedChanged += OnRadioButtonChanged;
		comboBoxBase.DropDownStyle = ComboBoxStyle.DropDownList;
		comboBoxBase.FormattingEnabled = true;
		comboBoxBase.Items.AddRange(new object[3] { "Days", "Months", "Years" });
		comboBoxBase.Location = new System.Drawing.Point(122, 0);
		comboBoxBase.Margin = new Padding(3, 0, 0, 0);
		comboBoxBase.Name = "comboBoxBase";
		comboBoxBase.Size = new System.Drawing.Size(68, 21);
		comboBoxBase.TabIndex = 3;
		comboBoxBase.SelectedIndexChanged += OnComboBoxChanged;
		lineLabelScale.Dock = DockStyle.Top;
		lineLabelScale.Location = new System.Drawing.Point(11, 132);
		lineLabelScale.Name = "lineLabelScale";
		lineLabelScale.Size = new System.Drawing.Size(458, 15);
		lineLabelScale.TabIndex = 3;
		lineLabelScale.TabStop = false;
		lineLabelScale.Text = "Date scale";
		lineLabelDisplayOptions.Dock = DockStyle.Top;
		lineLabelDisplayOptions.Location = new System.Drawing.Point(11, 8);
		lineLabelDisplayOptions.Name = "lineLabelDisplayOptions";
		lineLabelDisplayOptions.Size = new System.Drawing.Size(458, 15);
		lineLabelDisplayOptions.TabIndex = 0;
		lineLabelDisplayOptions.TabStop = false;
		lineLabelDisplayOptions.Text = "Display options";
		tableLayoutPanelDisplayOptions.AutoSize = true;
		tableLayoutPanelDisplayOptions.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		tableLayoutPanelDisplayOptions.ColumnCount = 2;
		tableLayoutPanelDisplayOptions.ColumnStyles.Add(new ColumnStyle());
		tableLayoutPanelDisplayOptions.ColumnStyles.Add(new ColumnStyle());
		tableLayoutPanelDisplayOptions.Controls.Add(tableLayoutPanelOptions, 0, 0);
		tableLayoutPanelDisplayOptions.Controls.Add(tableLayoutPanelOptions2, 1, 0);
		tableLayoutPanelDisplayOptions.Location = new System.Drawing.Point(8, 26);
		tableLayoutPanelDisplayOptions.Margin = new Padding(0);
		tableLayoutPanelDisplayOptions.Name = "tableLayoutPanelDisplayOptions";
		tableLayoutPanelDisplayOptions.RowCount = 1;
		tableLayoutPanelDisplayOptions.RowStyles.Add(new RowStyle());
		tableLayoutPanelDisplayOptions.Size = new System.Drawing.Size(319, 98);
		tableLayoutPanelDisplayOptions.TabIndex = 1;
		tableLayoutPanelOptions.AutoSize = true;
		tableLayoutPanelOptions.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		tableLayoutPanelOptions.ColumnCount = 1;
		tableLayoutPanelOptions.ColumnStyles.Add(new ColumnStyle());
		tableLayoutPanelOptions.Controls.Add(checkBoxHasAxis, 0, 0);
		tableLayoutPanelOptions.Controls.Add(checkBoxHasMajorGridlines, 0, 1);
		tableLayoutPanelOptions.Controls.Add(checkBoxReversed, 0, 3);
		tableLayoutPanelOptions.Controls.Add(checkBoxHasMinorGridlines, 0, 2);
		tableLayoutPanelOptions.Location = new System.Drawing.Point(3, 3);
		tableLayoutPanelOptions.Name = "tableLayoutPanelOptions";
		tableLayoutPanelOptions.RowCount = 4;
		tableLayoutPanelOptions.RowStyles.Add(new RowStyle());
		tableLayoutPanelOptions.RowStyles.Add(new RowStyle());
		tableLayoutPanelOptions.RowStyles.Add(new RowStyle());
		tableLayoutPanelOptions.RowStyles.Add(new RowStyle());
		tableLayoutPanelOptions.Size = new System.Drawing.Size(100, 92);
		tableLayoutPanelOptions.TabIndex = 0;
		checkBoxHasAxis.AutoSize = true;
		checkBoxHasAxis.Location = new System.Drawing.Point(3, 3);
		checkBoxHasAxis.Name = "checkBoxHasAxis";
		checkBoxHasAxis.Size = new System.Drawing.Size(74, 17);
		checkBoxHasAxis.TabIndex = 0;
		checkBoxHasAxis.Text = "&Show axis";
		checkBoxHasAxis.UseVisualStyleBackColor = true;
		checkBoxHasAxis.CheckedChanged += OnCheckBoxChanged;
		checkBoxHasMajorGridlines.AutoSize = true;
		checkBoxHasMajorGridlines.Location = new System.Drawing.Point(3, 26);
		checkBoxHasMajorGridlines.Name = "checkBoxHasMajorGridlines";
		checkBoxHasMajorGridlines.Size = new System.Drawing.Size(93, 17);
		checkBoxHasMajorGridlines.TabIndex = 1;
		checkBoxHasMajorGridlines.Text = "Major gridlin&es";
		checkBoxHasMajorGridlines.UseVisualStyleBackColor = true;
		checkBoxHasMajorGridlines.CheckedChanged += OnCheckBoxChanged;
		checkBoxReversed.AutoSize = true;
		checkBoxReversed.Location = new System.Drawing.Point(3, 72);
		checkBoxReversed.Name = "checkBoxReversed";
		checkBoxReversed.Size = new System.Drawing.Size(94, 17);
		checkBoxReversed.TabIndex = 3;
		checkBoxReversed.Text = "&Reverse scale";
		checkBoxReversed.UseVisualStyleBackColor = true;
		checkBoxReversed.CheckedChanged += OnCheckBoxChanged;
		checkBoxHasMinorGridlines.AutoSize = true;
		checkBoxHasMinorGridlines.Location = new System.Drawing.Point(3, 49);
		checkBoxHasMinorGridlines.Name = "checkBoxHasMinorGridlines";
		checkBoxHasMinorGridlines.Size = new System.Drawing.Size(93, 17);
		checkBoxHasMinorGridlines.TabIndex = 2;
		checkBoxHasMinorGridlines.Text = "Minor gri&dlines";
		checkBoxHasMinorGridlines.UseVisualStyleBackColor = true;
		checkBoxHasMinorGridlines.CheckedChanged += OnCheckBoxChanged;
		tableLayoutPanelOptions2.AutoSize = true;
		tableLayoutPanelOptions2.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		tableLayoutPanelOptions2.ColumnCount = 2;
		tableLayoutPanelOptions2.ColumnStyles.Add(new ColumnStyle());
		tableLayoutPanelOptions2.ColumnStyles.Add(new ColumnStyle());
		tableLayoutPanelOptions2.Controls.Add(comboBoxMinorTickMark, 1, 1);
		tableLayoutPanelOptions2.Controls.Add(comboBoxTickLabelPosition, 1, 2);
		tableLayoutPanelOptions2.Controls.Add(comboBoxMajorTickMark, 1, 0);
		tableLayoutPanelOptions2.Controls.Add(labelTickLabelPosition, 0, 2);
		tableLayoutPanelOptions2.Controls.Add(labelMajorTickMark, 0, 0);
		tableLayoutPanelOptions2.Controls.Add(labelMinorTickMark, 0, 1);
		tableLayoutPanelOptions2.Location = new System.Drawing.Point(109, 3);
		tableLayoutPanelOptions2.Name = "tableLayoutPanelOptions2";
		tableLayoutPanelOptions2.RowCount = 3;
		tableLayoutPanelOptions2.RowStyles.Add(new RowStyle());
		tableLayoutPanelOptions2.RowStyles.Add(new RowStyle());
		tableLayoutPanelOptions2.RowStyles.Add(new RowStyle());
		tableLayoutPanelOptions2.Size = new System.Drawing.Size(207, 81);
		tableLayoutPanelOptions2.TabIndex = 1;
		comboBoxMinorTickMark.DropDownStyle = ComboBoxStyle.DropDownList;
		comboBoxMinorTickMark.FormattingEnabled = true;
		comboBoxMinorTickMark.Items.AddRange(new object[4] { "None", "Inside", "Outside", "Cross" });
		comboBoxMinorTickMark.Location = new System.Drawing.Point(104, 30);
		comboBoxMinorTickMark.Name = "comboBoxMinorTickMark";
		comboBoxMinorTickMark.Size = new System.Drawing.Size(100, 21);
		comboBoxMinorTickMark.TabIndex = 3;
		comboBoxMinorTickMark.SelectedIndexChanged += OnComboBoxChanged;
		comboBoxTickLabelPosition.DropDownStyle = ComboBoxStyle.DropDownList;
		comboBoxTickLabelPosition.FormattingEnabled = true;
		comboBoxTickLabelPosition.Items.AddRange(new object[4] { "None", "Low", "High", "Next to Axis" });
		comboBoxTickLabelPosition.Location = new System.Drawing.Point(104, 57);
		comboBoxTickLabelPosition.Name = "comboBoxTickLabelPosition";
		comboBoxTickLabelPosition.Size = new System.Drawing.Size(100, 21);
		comboBoxTickLabelPosition.TabIndex = 5;
		comboBoxTickLabelPosition.SelectedIndexChanged += OnComboBoxChanged;
		comboBoxMajorTickMark.DropDownStyle = ComboBoxStyle.DropDownList;
		comboBoxMajorTickMark.FormattingEnabled = true;
		comboBoxMajorTickMark.Items.AddRange(new object[4] { "None", "Inside", "Outside", "Cross" });
		comboBoxMajorTickMark.Location = new System.Drawing.Point(104, 3);
		comboBoxMajorTickMark.Name = "comboBoxMajorTickMark";
		comboBoxMajorTickMark.Size = new System.Drawing.Size(100, 21);
		comboBoxMajorTickMark.TabIndex = 1;
		comboBoxMajorTickMark.SelectedIndexChanged += OnComboBoxChanged;
		labelTickLabelPosition.Anchor = AnchorStyles.Left;
		labelTickLabelPosition.AutoSize = true;
		labelTickLabelPosition.Location = new System.Drawing.Point(3, 61);
		labelTickLabelPosition.Name = "labelTickLabelPosition";
		labelTickLabelPosition.Size = new System.Drawing.Size(95, 13);
		labelTickLabelPosition.TabIndex = 4;
		labelTickLabelPosition.Text = "Tick label &position:";
		labelMajorTickMark.Anchor = AnchorStyles.Left;
		labelMajorTickMark.AutoSize = true;
		labelMajorTickMark.Location = new System.Drawing.Point(3, 7);
		labelMajorTickMark.Name = "labelMajorTickMark";
		labelMajorTickMark.Size = new System.Drawing.Size(87, 13);
		labelMajorTickMark.TabIndex = 0;
		labelMajorTickMark.Text = "Major tic&k marks:";
		labelMinorTickMark.Anchor = AnchorStyles.Left;
		labelMinorTickMark.AutoSize = true;
		labelMinorTickMark.Location = new System.Drawing.Point(3, 34);
		labelMinorTickMark.Name = "labelMinorTickMark";
		labelMinorTickMark.Size = new System.Drawing.Size(87, 13);
		labelMinorTickMark.TabIndex = 2;
		labelMinorTickMark.Text = "Minor tic&k marks:";
		base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
		base.AutoScaleMode = AutoScaleMode.Font;
		Controls.Add(tableLayoutPanelMain);
		base.Name = "PanelChartAxisDate";
		base.Size = new System.Drawing.Size(480, 480);
		tableLayoutPanelMain.ResumeLayout(false);
		tableLayoutPanelMain.PerformLayout();
		tableLayoutPanelCrosses.ResumeLayout(false);
		tableLayoutPanelCrosses.PerformLayout();
		tableLayoutPanelScale.ResumeLayout(false);
		tableLayoutPanelScale.PerformLayout();
		tableLayoutPanelMin.ResumeLayout(false);
		tableLayoutPanelMin.PerformLayout();
		tableLayoutPanelMax.ResumeLayout(false);
		tableLayoutPanelMax.PerformLayout();
		tableLayoutPanelMajor.ResumeLayout(false);
		tableLayoutPanelMajor.PerformLayout();
		tableLayoutPanelMinor.ResumeLayout(false);
		tableLayoutPanelMinor.PerformLayout();
		tableLayoutPanelBase.ResumeLayout(false);
		tableLayoutPanelBase.PerformLayout();
		tableLayoutPanelDisplayOptions.ResumeLayout(false);
		tableLayoutPanelDisplayOptions.PerformLayout();
		tableLayoutPanelOptions.ResumeLayout(false);
		tableLayoutPanelOptions.PerformLayout();
		tableLayoutPanelOptions2.ResumeLayout(false);
		tableLayoutPanelOptions2.PerformLayout();
		ResumeLayout(false);
	}
}
