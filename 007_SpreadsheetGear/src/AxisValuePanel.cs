/*
 * Shows a chart value axis's settings in a Windows Forms panel and turns each user edit into a
 * chart command. ApplyChangesCore copies the axis state into the check boxes, combo boxes, radio
 * buttons and validated text boxes. Control events go through the base HandleChange to ApplyValue,
 * which finds the control that fired and builds and executes one of three commands: display
 * options, value scale, or axis crossing. HandleAction changes the validation rules of the numeric
 * boxes depending on whether the logarithmic box is checked. UpdateControlStates then enables each
 * text box only when its manual option is selected and chart formatting is allowed.
 */
using SpreadsheetGear;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Commands;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

internal class AxisValuePanel : OptionsPanelBase
{
	/// <summary>
	/// Set through SetAxis and read by every getter below; GetAxisAdapter casts it to AxisAdapter,
	/// so any other runtime type makes that cast throw.
	/// </summary>
	private IAxis axis;

	/// <summary>
	/// One validator per numeric text box, created in the constructor after InitializeComponent so
	/// the text boxes already exist.
	/// </summary>
	private InputValidator minimumValidator;

	private InputValidator maximumValidator;

	private InputValidator majorUnitValidator;

	private InputValidator minorUnitValidator;

	private InputValidator logBaseValidator;

	private InputValidator crossesAtValidator;

	private IContainer components;

	private TableLayoutPanel tableLayoutPanelMain;

	private LineLabel lineLabelDisplayOptions;

	private TableLayoutPanel tableLayoutPanelTickLabels;

	private CheckBox checkBoxHasAxis;

	private CheckBox checkBoxHasMajorGridlines;

	private CheckBox checkBoxReversed;

	private LineLabel lineLabelScale;

	private Label labelMajorTickMark;

	private Label labelTickLabelPosition;

	private ComboBox comboBoxMajorTickMark;

	private ComboBox comboBoxTickLabelPosition;

	private Label labelMin;

	private Label labelMax;

	private Label labelMajor;

	private Label labelMinor;

	private RadioButton radioButtonMinAuto;

	private RadioButton radioButtonMaxAuto;

	private RadioButton radioButtonMajorAuto;

	private RadioButton radioButtonMinorAuto;

	private RadioButton radioButtonMinManual;

	private RadioButton radioButtonMaxManual;

	private RadioButton radioButtonMajorManual;

	private RadioButton radioButtonMinorManual;

	private TextBox textBoxMin;

	private TextBox textBoxMax;

	private TextBox textBoxMajor;

	private TextBox textBoxMinor;

	private TableLayoutPanel tableLayoutPanelCrosses;

	private RadioButton radioButtonCrossesAuto;

	private RadioButton radioButtonCrossesMax;

	private RadioButton radioButtonCrossesCustom;

	private TextBox textBoxCrosses;

	private LineLabel lineLabelCrosses;

	private TableLayoutPanel tableLayoutPanelOptions;

	private TableLayoutPanel tableLayoutPanelDisplayOptions;

	private TableLayoutPanel tableLayoutPanelScale;

	private TableLayoutPanel tableLayoutPanelMin;

	private TableLayoutPanel tableLayoutPanelMax;

	private TableLayoutPanel tableLayoutPanelMajor;

	private TableLayoutPanel tableLayoutPanelMinor;

	private TableLayoutPanel tableLayoutPanelLogarithmic;

	private CheckBox checkBoxLogarithmic;

	private Label labelLogBase;

	private TextBox textBoxLogBase;

	private RadioButton radioButtonCrossesMin;

	private CheckBox checkBoxHasMinorGridlines;

	private ComboBox comboBoxMinorTickMark;

	private Label labelMinorTickMark;

	public AxisValuePanel()
		: this(null)
	{
	}

	/// <summary>
	/// The designer controls must be built before the validators are bound, because each binding
	/// takes a text box instance.
	/// </summary>
	internal AxisValuePanel(PanelContext context)
		: base(context)
	{
		this.InitializeComponent();
		// The zero bounds are only starting values, because HandleAction replaces the rule and
		// minimum for these boxes at validation time; only the log base keeps its fixed range of 2
		// to 1000.
		minimumValidator = CreateSliderBinding(textBoxMin, ValidationRules.Fixed, 0.0, 0.0);
		maximumValidator = CreateSliderBinding(textBoxMax, ValidationRules.Fixed, 0.0, 0.0);
		majorUnitValidator = CreateSliderBinding(textBoxMajor, ValidationRules.Automatic2, 0.0, 0.0);
		minorUnitValidator = CreateSliderBinding(textBoxMinor, ValidationRules.Automatic2, 0.0, 0.0);
		logBaseValidator = CreateSliderBinding(textBoxLogBase, ValidationRules.Ranged, 2.0, 1000.0);
		crossesAtValidator = CreateSliderBinding(textBoxCrosses, ValidationRules.Fixed, 0.0, 0.0);
	}

	/// <summary>
	/// Replaces the rule and minimum passed in args based on the source box and the log-scale check
	/// box. For example, with Logarithmic checked and a current base of 10, an edit in textBoxMajor
	/// gets Logarithmic2 with minimum 10. Unchecked, it gets Automatic2 with minimum 0. Maximum is
	/// passed back unchanged. Any other source keeps the rule from args.
	/// </summary>
	internal override void HandleAction(object source, ActionArgs args)
	{
		ValidationRules rule = args.GetRule();
		double num = args.GetMinimum();
		double num2 = args.GetMaximum();
		bool flag = checkBoxLogarithmic.Checked;
		if (source == (object)textBoxMin || source == (object)textBoxMax || source == (object)textBoxCrosses)
		{
			// Minimum, maximum and crossing boxes use the Fixed rule on a linear scale and
			// Automatic2 on a log scale.
			rule = ((!flag) ? ValidationRules.Fixed : ValidationRules.Automatic2);
		}
		else if (source == (object)textBoxMajor || source == (object)textBoxMinor)
		{
			if (flag)
			{
				rule = ValidationRules.Logarithmic2;
				num = logBaseValidator.GetValue();
			}
			else
			{
				rule = ValidationRules.Automatic2;
				num = 0.0;
			}
		}
		args.SetRule(rule);
		args.SetMinimum(num);
		args.SetMaximum(num2);
	}

	internal override void RefreshEnabled()
	{
		Enabled = CanEdit();
		UpdateControlStates();
	}

	/// <summary>
	/// Stores the axis before Commit runs, so the getters used afterwards see the new axis.
	/// </summary>
	internal void SetAxis(IAxis axis)
	{
		this.axis = axis;
		Commit();
	}

	internal override void ApplyChangesCore()
	{
		// Assigning Checked and SelectedIndex here fires the handlers wired in InitializeComponent
		// whenever the value actually changes.
		checkBoxHasAxis.Checked = GetAxisAdapter().HasAxis();
		checkBoxHasMajorGridlines.Checked = GetAxis().HasMajorGridlines;
		checkBoxHasMinorGridlines.Checked = GetAxis().HasMinorGridlines;
		checkBoxReversed.Checked = GetAxis().ReversePlotOrder;
		// The enum value becomes the combo index directly, so the combo items must stay in the
		// enum's order.
		comboBoxMajorTickMark.SelectedIndex = (int)GetAxis().MajorTickMark;
		comboBoxMinorTickMark.SelectedIndex = (int)GetAxis().MinorTickMark;
		comboBoxTickLabelPosition.SelectedIndex = (int)GetAxis().TickLabelPosition;
		SetScaleValue(minimumValidator, radioButtonMinAuto, radioButtonMinManual, GetAxis().MinimumScale, GetAxis().MinimumScaleIsAuto);
		SetScaleValue(maximumValidator, radioButtonMaxAuto, radioButtonMaxManual, GetAxis().MaximumScale, GetAxis().MaximumScaleIsAuto);
		SetScaleValue(majorUnitValidator, radioButtonMajorAuto, radioButtonMajorManual, GetAxis().MajorUnit, GetAxis().MajorUnitIsAuto);
		SetScaleValue(minorUnitValidator, radioButtonMinorAuto, radioButtonMinorManual, GetAxis().MinorUnit, GetAxis().MinorUnitIsAuto);
		bool flag = GetAxis().ScaleType == ScaleType.Logarithmic;
		// A linear axis shows base 10, so the box has a usable value if the user turns on
		// Logarithmic.
		double value = flag ? ((double)GetAxis().LogBase) : 10.0;
		checkBoxLogarithmic.Checked = flag;
		logBaseValidator.SetText(value.ToString());
		crossesAtValidator.SetText(GetAxis().CrossesAt.ToString());
		// An AxisCrosses value outside these four cases leaves every crossing radio button as it
		// was.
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
		// Validates each box only after all texts and check states are set, so HandleAction sees
		// the final Logarithmic state.
		minimumValidator.Validate();
		maximumValidator.Validate();
		majorUnitValidator.Validate();
		minorUnitValidator.Validate();
		logBaseValidator.Validate();
		crossesAtValidator.Validate();
	}

	internal override void ApplyValue(object source)
	{
		// Each control matches at most one flag, so exactly one group below runs, or none if the
		// source is unrecognized.
		bool flag = source == (object)checkBoxHasAxis;
		bool flag2 = source == (object)checkBoxHasMajorGridlines;
		bool flag3 = source == (object)checkBoxHasMinorGridlines;
		bool flag4 = source == (object)checkBoxReversed;
		bool flag5 = source == (object)comboBoxMajorTickMark;
		bool flag6 = source == (object)comboBoxMinorTickMark;
		bool flag7 = source == (object)comboBoxTickLabelPosition;
		bool flag8 = source == (object)radioButtonMinAuto || source == (object)radioButtonMinManual || source == (object)textBoxMin;
		bool flag9 = source == (object)radioButtonMaxAuto || source == (object)radioButtonMaxManual || source == (object)textBoxMax;
		bool flag10 = source == (object)radioButtonMajorAuto || source == (object)radioButtonMajorManual || source == (object)textBoxMajor;
		bool flag11 = source == (object)radioButtonMinorAuto || source == (object)radioButtonMinorManual || source == (object)textBoxMinor;
		bool flag12 = source == (object)checkBoxLogarithmic || source == (object)textBoxLogBase;
		bool flag13 = source == (object)radioButtonCrossesAuto || source == (object)radioButtonCrossesMax || source == (object)radioButtonCrossesMin || source == (object)radioButtonCrossesCustom || source == (object)textBoxCrosses;
		if (flag | flag2 | flag3 | flag4 | flag5 | flag6 | flag7)
		{
			ChartCommand.AxisOptionsCommand command = new ChartCommand.AxisOptionsCommand(GetChart(), GetAxis());
			if (flag)
			{
				command.SetHasAxis(checkBoxHasAxis.Checked);
			}
			else if (flag2)
			{
				command.SetMajorGridlines(checkBoxHasMajorGridlines.Checked);
			}
			else if (flag3)
			{
				command.SetMinorGridlines(checkBoxHasMinorGridlines.Checked);
			}
			else if (flag4)
			{
				command.SetReversePlotOrder(checkBoxReversed.Checked);
			}
			else if (flag5)
			{
				command.SetMajorTickMark((TickMark)comboBoxMajorTickMark.SelectedIndex);
			}
			else if (flag6)
			{
				command.SetMinorTickMark((TickMark)comboBoxMinorTickMark.SelectedIndex);
			}
			else if (flag7)
			{
				command.SetTickLabelPosition((TickLabelPosition)comboBoxTickLabelPosition.SelectedIndex);
			}
			ExecuteCommand(command);
		}
		else if (flag8 | flag9 | flag10 | flag11 | flag12)
		{
			ChartCommand.AxisValueScaleCommand col = new ChartCommand.AxisValueScaleCommand(GetChart(), GetAxis());
			if (flag8)
			{
				minimumValidator.Validate();
				// The typed value is sent even when Auto is selected; the second argument carries
				// the auto flag.
				col.SetMinimumScale(minimumValidator.GetValue(), radioButtonMinAuto.Checked);
			}
			if (flag9)
			{
				maximumValidator.Validate();
				col.SetMaximumScale(maximumValidator.GetValue(), radioButtonMaxAuto.Checked);
			}
			if (flag10)
			{
				majorUnitValidator.Validate();
				col.SetMajorUnit(majorUnitValidator.GetValue(), radioButtonMajorAuto.Checked);
			}
			if (flag11)
			{
				minorUnitValidator.Validate();
				col.SetMinorUnit(minorUnitValidator.GetValue(), radioButtonMinorAuto.Checked);
			}
			if (flag12)
			{
				logBaseValidator.Validate();
				// The log base is passed even when switching to Linear.
				col.SetScaleType(checkBoxLogarithmic.Checked ? ScaleType.Logarithmic : ScaleType.Linear, logBaseValidator.GetValue());
			}
			ExecuteCommand(col);
			// Runs after the command so the text boxes follow the radio selection just applied.
			UpdateControlStates();
		}
		else if (flag13)
		{
			crossesAtValidator.Validate();
			AxisCrosses crosses;
			// Custom is the fallback when none of the other three buttons is checked.
			if (radioButtonCrossesAuto.Checked)
			{
				crosses = AxisCrosses.Automatic;
			}
			else if (radioButtonCrossesMax.Checked)
			{
				crosses = AxisCrosses.Maximum;
			}
			else if (radioButtonCrossesMin.Checked)
			{
				crosses = AxisCrosses.Minimum;
			}
			else
			{
				crosses = AxisCrosses.Custom;
			}
			// The crossing value is sent for every mode, not only Custom.
			double crossesAt = crossesAtValidator.GetValue();
			ChartCommand.AxisCrossesCommand cmd = new ChartCommand.AxisCrossesCommand(GetChart(), GetAxis(), crosses, crossesAt);
			ExecuteCommand(cmd);
			UpdateControlStates();
		}
	}

	internal override string GetTitle()
	{
		return "Select or enter value axis options";
	}

	private IAxis GetAxis()
	{
		return axis;
	}

	private AxisAdapter GetAxisAdapter()
	{
		return (AxisAdapter)(object)axis;
	}

	/// <summary>
	/// Returns the adapter's AxisSettings object typed as IChart, which the command constructors
	/// take.
	/// </summary>
	private IChart GetChart()
	{
		return GetAxisSettings();
	}

	private AxisSettings GetAxisSettings()
	{
		return GetAxisAdapter().GetChart();
	}

	private bool CanEdit()
	{
		return GetValidator().CanFormatCharts;
	}

	private bool HasCrossesOptions()
	{
		return GetAxisAdapter().ᜉ().ᜇ();
	}

	/// <summary>
	/// Rechecks CanEdit on every call, so a change in permission takes effect on the next refresh
	/// or edit.
	/// </summary>
	private void UpdateControlStates()
	{
		bool flag = CanEdit();
		// For example, Manual selected without format permission gives false, so the box stays
		// disabled.
		textBoxMin.Enabled = (radioButtonMinManual.Checked && flag);
		textBoxMax.Enabled = (radioButtonMaxManual.Checked && flag);
		textBoxMajor.Enabled = (radioButtonMajorManual.Checked && flag);
		textBoxMinor.Enabled = (radioButtonMinorManual.Checked && flag);
		textBoxCrosses.Enabled = (radioButtonCrossesCustom.Checked && flag);
		textBoxLogBase.Enabled = (checkBoxLogarithmic.Checked && flag);
		labelLogBase.Enabled = (checkBoxLogarithmic.Checked && flag);
		// The crossing header and its radio row are shown or hidden together.
		lineLabelCrosses.Visible = HasCrossesOptions();
		tableLayoutPanelCrosses.Visible = HasCrossesOptions();
	}

	private void SetScaleValue(InputValidator validator, RadioButton autoButton, RadioButton manualButton, double value, bool isAuto)
	{
		// Fills the text even when the value is automatic, so choosing Manual starts from the
		// axis's current number.
		validator.SetText(value.ToString());
		if (isAuto)
		{
			autoButton.Checked = true;
		}
		else
		{
			manualButton.Checked = true;
		}
	}

	private void OnCheckBoxCheckedChanged(object sender, EventArgs e)
	{
		HandleChange(sender);
	}

	private void OnRadioButtonCheckedChanged(object sender, EventArgs e)
	{
		// Switching a radio group raises CheckedChanged on both the button that was cleared and
		// the one that was selected; only the selected one is passed on, so each switch reaches
		// HandleChange once.
		if (((RadioButton)sender).Checked)
		{
			HandleChange(sender);
		}
	}

	private void OnComboBoxSelectedIndexChanged(object sender, EventArgs e)
	{
		HandleChange(sender);
	}

	protected override void Dispose(bool disposing)
	{
		// Releases designer components only on explicit disposal, not from a finalizer.
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Builds a nine-row main table: display options at the top, then the value scale, log base,
	/// and axis crossing sections, with five-pixel spacer rows in between. Check boxes, radio
	/// buttons and combo boxes are wired to the three handlers above. The combo item order must
	/// match the TickMark and TickLabelPosition enum order.
	/// </summary>
	private void InitializeComponent()
	{
		this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
		this.tableLayoutPanelCrosses = new System.Windows.Forms.TableLayoutPanel();
		this.radioButtonCrossesAuto = new System.Windows.Forms.RadioButton();
		this.radioButtonCrossesMin = new System.Windows.Forms.RadioButton();
		this.radioButtonCrossesMax = new System.Windows.Forms.RadioButton();
		this.radioButtonCrossesCustom = new System.Windows.Forms.RadioButton();
		this.textBoxCrosses = new System.Windows.Forms.TextBox();
		this.lineLabelCrosses = new LineLabel();
		this.lineLabelScale = new LineLabel();
		this.lineLabelDisplayOptions = new LineLabel();
		this.tableLayoutPanelDisplayOptions = new System.Windows.Forms.TableLayoutPanel();
		this.tableLayoutPanelOptions = new System.Windows.Forms.TableLayoutPanel();
		this.checkBoxHasAxis = new System.Windows.Forms.CheckBox();
		this.checkBoxHasMajorGridlines = new System.Windows.Forms.CheckBox();
		this.checkBoxHasMinorGridlines = new System.Windows.Forms.CheckBox();
		this.checkBoxReversed = new System.Windows.Forms.CheckBox();
		this.tableLayoutPanelTickLabels = new System.Windows.Forms.TableLayoutPanel();
		this.comboBoxMinorTickMark = new System.Windows.Forms.ComboBox();
		this.comboBoxTickLabelPosition = new System.Windows.Forms.ComboBox();
		this.comboBoxMajorTickMark = new System.Windows.Forms.ComboBox();
		this.labelTickLabelPosition = new System.Windows.Forms.Label();
		this.labelMajorTickMark = new System.Windows.Forms.Label();
		this.labelMinorTickMark = new System.Windows.Forms.Label();
		this.tableLayoutPanelScale = new System.Windows.Forms.TableLayoutPanel();
		this.labelMajor = new System.Windows.Forms.Label();
		this.labelMax = new System.Windows.Forms.Label();
		this.labelMin = new System.Windows.Forms.Label();
		this.labelMinor = new System.Windows.Forms.Label();
		this.tableLayoutPanelMin = new System.Windows.Forms.TableLayoutPanel();
		this.radioButtonMinAuto = new System.Windows.Forms.RadioButton();
		this.radioButtonMinManual = new System.Windows.Forms.RadioButton();
		this.textBoxMin = new System.Windows.Forms.TextBox();
		this.tableLayoutPanelMax = new System.Windows.Forms.TableLayoutPanel();
		this.radioButtonMaxAuto = new System.Windows.Forms.RadioButton();
		this.radioButtonMaxManual = new System.Windows.Forms.RadioButton();
		this.textBoxMax = new System.Windows.Forms.TextBox();
		this.tableLayoutPanelMajor = new System.Windows.Forms.TableLayoutPanel();
		this.radioButtonMajorAuto = new System.Windows.Forms.RadioButton();
		this.radioButtonMajorManual = new System.Windows.Forms.RadioButton();
		this.textBoxMajor = new System.Windows.Forms.TextBox();
		this.tableLayoutPanelMinor = new System.Windows.Forms.TableLayoutPanel();
		this.textBoxMinor = new System.Windows.Forms.TextBox();
		this.radioButtonMinorManual = new System.Windows.Forms.RadioButton();
		this.radioButtonMinorAuto = new System.Windows.Forms.RadioButton();
		this.tableLayoutPanelLogarithmic = new System.Windows.Forms.TableLayoutPanel();
		this.checkBoxLogarithmic = new System.Windows.Forms.CheckBox();
		this.labelLogBase = new System.Windows.Forms.Label();
		this.textBoxLogBase = new System.Windows.Forms.TextBox();
		this.tableLayoutPanelMain.SuspendLayout();
		this.tableLayoutPanelCrosses.SuspendLayout();
		this.tableLayoutPanelDisplayOptions.SuspendLayout();
		this.tableLayoutPanelOptions.SuspendLayout();
		this.tableLayoutPanelTickLabels.SuspendLayout();
		this.tableLayoutPanelScale.SuspendLayout();
		this.tableLayoutPanelMin.SuspendLayout();
		this.tableLayoutPanelMax.SuspendLayout();
		this.tableLayoutPanelMajor.SuspendLayout();
		this.tableLayoutPanelMinor.SuspendLayout();
		this.tableLayoutPanelLogarithmic.SuspendLayout();
		base.SuspendLayout();
		this.tableLayoutPanelMain.ColumnCount = 1;
		this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100f));
		this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelCrosses, 0, 8);
		this.tableLayoutPanelMain.Controls.Add(this.lineLabelCrosses, 0, 7);
		this.tableLayoutPanelMain.Controls.Add(this.lineLabelScale, 0, 3);
		this.tableLayoutPanelMain.Controls.Add(this.lineLabelDisplayOptions, 0, 0);
		this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelDisplayOptions, 0, 1);
		this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelScale, 0, 4);
		this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelLogarithmic, 0, 5);
		this.tableLayoutPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
		this.tableLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
		this.tableLayoutPanelMain.Margin = new System.Windows.Forms.Padding(0);
		this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
		this.tableLayoutPanelMain.Padding = new System.Windows.Forms.Padding(8, 5, 8, 8);
		this.tableLayoutPanelMain.RowCount = 9;
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5f));
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5f));
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelMain.Size = new System.Drawing.Size(480, 480);
		this.tableLayoutPanelMain.TabIndex = 0;
		this.tableLayoutPanelCrosses.AutoSize = true;
		this.tableLayoutPanelCrosses.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.tableLayoutPanelCrosses.ColumnCount = 6;
		this.tableLayoutPanelCrosses.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelCrosses.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelCrosses.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelCrosses.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelCrosses.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelCrosses.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40f));
		this.tableLayoutPanelCrosses.Controls.Add(this.radioButtonCrossesAuto, 0, 0);
		this.tableLayoutPanelCrosses.Controls.Add(this.radioButtonCrossesMin, 1, 0);
		this.tableLayoutPanelCrosses.Controls.Add(this.radioButtonCrossesMax, 2, 0);
		this.tableLayoutPanelCrosses.Controls.Add(this.radioButtonCrossesCustom, 3, 0);
		this.tableLayoutPanelCrosses.Controls.Add(this.textBoxCrosses, 4, 0);
		this.tableLayoutPanelCrosses.Location = new System.Drawing.Point(11, 303);
		this.tableLayoutPanelCrosses.Name = "tableLayoutPanelCrosses";
		this.tableLayoutPanelCrosses.RowCount = 1;
		this.tableLayoutPanelCrosses.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelCrosses.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23f));
		this.tableLayoutPanelCrosses.Size = new System.Drawing.Size(409, 23);
		this.tableLayoutPanelCrosses.TabIndex = 6;
		this.radioButtonCrossesAuto.AutoSize = true;
		this.radioButtonCrossesAuto.Location = new System.Drawing.Point(3, 3);
		this.radioButtonCrossesAuto.Name = "radioButtonCrossesAuto";
		this.radioButtonCrossesAuto.Size = new System.Drawing.Size(47, 17);
		this.radioButtonCrossesAuto.TabIndex = 0;
		this.radioButtonCrossesAuto.TabStop = true;
		this.radioButtonCrossesAuto.Text = "Aut&o";
		this.radioButtonCrossesAuto.UseVisualStyleBackColor = true;
		this.radioButtonCrossesAuto.CheckedChanged += new System.EventHandler(this.OnRadioButtonCheckedChanged);
		this.radioButtonCrossesMin.AutoSize = true;
		this.radioButtonCrossesMin.Location = new System.Drawing.Point(56, 3);
		this.radioButtonCrossesMin.Name = "radioButtonCrossesMin";
		this.radioButtonCrossesMin.Size = new System.Drawing.Size(66, 17);
		this.radioButtonCrossesMin.TabIndex = 1;
		this.radioButtonCrossesMin.TabStop = true;
		this.radioButtonCrossesMin.Text = "M&inimum";
		this.radioButtonCrossesMin.UseVisualStyleBackColor = true;
		this.radioButtonCrossesMin.CheckedChanged += new System.EventHandler(this.OnRadioButtonCheckedChanged);
		this.radioButtonCrossesMax.AutoSize = true;
		this.radioButtonCrossesMax.Location = new System.Drawing.Point(128, 3);
		this.radioButtonCrossesMax.Name = "radioButtonCrossesMax";
		this.radioButtonCrossesMax.Size = new System.Drawing.Size(69, 17);
		this.radioButtonCrossesMax.TabIndex = 2;
		this.radioButtonCrossesMax.TabStop = true;
		this.radioButtonCrossesMax.Text = "Ma&ximum";
		this.radioButtonCrossesMax.UseVisualStyleBackColor = true;
		this.radioButtonCrossesMax.CheckedChanged += new System.EventHandler(this.OnRadioButtonCheckedChanged);
		this.radioButtonCrossesCustom.AutoSize = true;
		this.radioButtonCrossesCustom.Location = new System.Drawing.Point(203, 3);
		this.radioButtonCrossesCustom.Name = "radioButtonCrossesCustom";
		this.radioButtonCrossesCustom.Size = new System.Drawing.Size(60, 17);
		this.radioButtonCrossesCustom.TabIndex = 3;
		this.radioButtonCrossesCustom.TabStop = true;
		this.radioButtonCrossesCustom.Text = "&Custom";
		this.radioButtonCrossesCustom.UseVisualStyleBackColor = true;
		this.radioButtonCrossesCustom.CheckedChanged += new System.EventHandler(this.OnRadioButtonCheckedChanged);
		this.textBoxCrosses.Location = new System.Drawing.Point(269, 0);
		this.textBoxCrosses.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
		this.textBoxCrosses.Name = "textBoxCrosses";
		this.textBoxCrosses.Size = new System.Drawing.Size(100, 20);
		this.textBoxCrosses.TabIndex = 4;
		this.lineLabelCrosses.Dock = System.Windows.Forms.DockStyle.Top;
		this.lineLabelCrosses.Location = new System.Drawing.Point(11, 282);
		this.lineLabelCrosses.Name = "lineLabelCrosses";
		this.lineLabelCrosses.Size = new System.Drawing.Size(458, 15);
		this.lineLabelCrosses.TabIndex = 5;
		this.lineLabelCrosses.TabStop = false;
		this.lineLabelCrosses.Text = "Axis crosses";
		this.lineLabelScale.Dock = System.Windows.Forms.DockStyle.Top;
		this.lineLabelScale.Location = new System.Drawing.Point(11, 132);
		this.lineLabelScale.Name = "lineLabelScale";
		this.lineLabelScale.Size = new System.Drawing.Size(458, 15);
		this.lineLabelScale.TabIndex = 2;
		this.lineLabelScale.TabStop = false;
		this.lineLabelScale.Text = "Value scale";
		this.lineLabelDisplayOptions.Dock = System.Windows.Forms.DockStyle.Top;
		this.lineLabelDisplayOptions.Location = new System.Drawing.Point(11, 8);
		this.lineLabelDisplayOptions.Name = "lineLabelDisplayOptions";
		this.lineLabelDisplayOptions.Size = new System.Drawing.Size(458, 15);
		this.lineLabelDisplayOptions.TabIndex = 0;
		this.lineLabelDisplayOptions.TabStop = false;
		this.lineLabelDisplayOptions.Text = "Display options";
		this.tableLayoutPanelDisplayOptions.AutoSize = true;
		this.tableLayoutPanelDisplayOptions.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.tableLayoutPanelDisplayOptions.ColumnCount = 2;
		this.tableLayoutPanelDisplayOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelDisplayOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelDisplayOptions.Controls.Add(this.tableLayoutPanelOptions, 0, 0);
		this.tableLayoutPanelDisplayOptions.Controls.Add(this.tableLayoutPanelTickLabels, 1, 0);
		this.tableLayoutPanelDisplayOptions.Location = new System.Drawing.Point(8, 26);
		this.tableLayoutPanelDisplayOptions.Margin = new System.Windows.Forms.Padding(0);
		this.tableLayoutPanelDisplayOptions.Name = "tableLayoutPanelDisplayOptions";
		this.tableLayoutPanelDisplayOptions.RowCount = 1;
		this.tableLayoutPanelDisplayOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelDisplayOptions.Size = new System.Drawing.Size(319, 98);
		this.tableLayoutPanelDisplayOptions.TabIndex = 1;
		this.tableLayoutPanelOptions.AutoSize = true;
		this.tableLayoutPanelOptions.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.tableLayoutPanelOptions.ColumnCount = 1;
		this.tableLayoutPanelOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelOptions.Controls.Add(this.checkBoxHasAxis, 0, 0);
		this.tableLayoutPanelOptions.Controls.Add(this.checkBoxHasMajorGridlines, 0, 1);
		this.tableLayoutPanelOptions.Controls.Add(this.checkBoxHasMinorGridlines, 0, 2);
		this.tableLayoutPanelOptions.Controls.Add(this.checkBoxReversed, 0, 3);
		this.tableLayoutPanelOptions.Location = new System.Drawing.Point(3, 3);
		this.tableLayoutPanelOptions.Name = "tableLayoutPanelOptions";
		this.tableLayoutPanelOptions.RowCount = 4;
		this.tableLayoutPanelOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelOptions.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20f));
		this.tableLayoutPanelOptions.Size = new System.Drawing.Size(100, 92);
		this.tableLayoutPanelOptions.TabIndex = 0;
		this.checkBoxHasAxis.AutoSize = true;
		this.checkBoxHasAxis.Location = new System.Drawing.Point(3, 3);
		this.checkBoxHasAxis.Name = "checkBoxHasAxis";
		this.checkBoxHasAxis.Size = new System.Drawing.Size(74, 17);
		this.checkBoxHasAxis.TabIndex = 0;
		this.checkBoxHasAxis.Text = "&Show axis";
		this.checkBoxHasAxis.UseVisualStyleBackColor = true;
		this.checkBoxHasAxis.CheckedChanged += new System.EventHandler(this.OnCheckBoxCheckedChanged);
		this.checkBoxHasMajorGridlines.AutoSize = true;
		this.checkBoxHasMajorGridlines.Location = new System.Drawing.Point(3, 26);
		this.checkBoxHasMajorGridlines.Name = "checkBoxHasMajorGridlines";
		this.checkBoxHasMajorGridlines.Size = new System.Drawing.Size(93, 17);
		this.checkBoxHasMajorGridlines.TabIndex = 1;
		this.checkBoxHasMajorGridlines.Text = "Major gridlin&es";
		this.checkBoxHasMajorGridlines.UseVisualStyleBackColor = true;
		this.checkBoxHasMajorGridlines.CheckedChanged += new System.EventHandler(this.OnCheckBoxCheckedChanged);
		this.checkBoxHasMinorGridlines.AutoSize = true;
		this.checkBoxHasMinorGridlines.Location = new System.Drawing.Point(3, 49);
		this.checkBoxHasMinorGridlines.Name = "checkBoxHasMinorGridlines";
		this.checkBoxHasMinorGridlines.Size = new System.Drawing.Size(93, 17);
		this.checkBoxHasMinorGridlines.TabIndex = 2;
		this.checkBoxHasMinorGridlines.Text = "Minor gri&dlines";
		this.checkBoxHasMinorGridlines.UseVisualStyleBackColor = true;
		this.checkBoxHasMinorGridlines.CheckedChanged += new System.EventHandler(this.OnCheckBoxCheckedChanged);
		this.checkBoxReversed.AutoSize = true;
		this.checkBoxReversed.Location = new System.Drawing.Point(3, 72);
		this.checkBoxReversed.Name = "checkBoxReversed";
		this.checkBoxReversed.Size = new System.Drawing.Size(94, 17);
		this.checkBoxReversed.TabIndex = 3;
		this.checkBoxReversed.Text = "&Reverse scale";
		this.checkBoxReversed.UseVisualStyleBackColor = true;
		this.checkBoxReversed.CheckedChanged += new System.EventHandler(this.OnCheckBoxCheckedChanged);
		this.tableLayoutPanelTickLabels.AutoSize = true;
		this.tableLayoutPanelTickLabels.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.tableLayoutPanelTickLabels.ColumnCount = 2;
		this.tableLayoutPanelTickLabels.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelTickLabels.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelTickLabels.Controls.Add(this.comboBoxMinorTickMark, 1, 1);
		this.tableLayoutPanelTickLabels.Controls.Add(this.comboBoxTickLabelPosition, 1, 2);
		this.tableLayoutPanelTickLabels.Controls.Add(this.comboBoxMajorTickMark, 1, 0);
		this.tableLayoutPanelTickLabels.Controls.Add(this.labelTickLabelPosition, 0, 2);
		this.tableLayoutPanelTickLabels.Controls.Add(this.labelMajorTickMark, 0, 0);
		this.tableLayoutPanelTickLabels.Controls.Add(this.labelMinorTickMark, 0, 1);
		this.tableLayoutPanelTickLabels.Location = new System.Drawing.Point(109, 3);
		this.tableLayoutPanelTickLabels.Name = "tableLayoutPanelTickLabels";
		this.tableLayoutPanelTickLabels.RowCount = 3;
		this.tableLayoutPanelTickLabels.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelTickLabels.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelTickLabels.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelTickLabels.Size = new System.Drawing.Size(207, 81);
		this.tableLayoutPanelTickLabels.TabIndex = 1;
		this.comboBoxMinorTickMark.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.comboBoxMinorTickMark.FormattingEnabled = true;
		this.comboBoxMinorTickMark.Items.AddRange(new object[]
		{
			"None",
			"Inside",
			"Outside",
			"Cross"
		});
		this.comboBoxMinorTickMark.Location = new System.Drawing.Point(104, 30);
		this.comboBoxMinorTickMark.Name = "comboBoxMinorTickMark";
		this.comboBoxMinorTickMark.Size = new System.Drawing.Size(100, 21);
		this.comboBoxMinorTickMark.TabIndex = 3;
		this.comboBoxMinorTickMark.SelectedIndexChanged += new System.EventHandler(this.OnComboBoxSelectedIndexChanged);
		this.comboBoxTickLabelPosition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.comboBoxTickLabelPosition.FormattingEnabled = true;
		this.comboBoxTickLabelPosition.Items.AddRange(new object[]
		{
			"None",
			"Low",
			"High",
			"Next to Axis"
		});
		this.comboBoxTickLabelPosition.Location = new System.Drawing.Point(104, 57);
		this.comboBoxTickLabelPosition.Name = "comboBoxTickLabelPosition";
		this.comboBoxTickLabelPosition.Size = new System.Drawing.Size(100, 21);
		this.comboBoxTickLabelPosition.TabIndex = 5;
		this.comboBoxTickLabelPosition.SelectedIndexChanged += new System.EventHandler(this.OnComboBoxSelectedIndexChanged);
		this.comboBoxMajorTickMark.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.comboBoxMajorTickMark.FormattingEnabled = true;
		this.comboBoxMajorTickMark.Items.AddRange(new object[]
		{
			"None",
			"Inside",
			"Outside",
			"Cross"
		});
		this.comboBoxMajorTickMark.Location = new System.Drawing.Point(104, 3);
		this.comboBoxMajorTickMark.Name = "comboBoxMajorTickMark";
		this.comboBoxMajorTickMark.Size = new System.Drawing.Size(100, 21);
		this.comboBoxMajorTickMark.TabIndex = 1;
		this.comboBoxMajorTickMark.SelectedIndexChanged += new System.EventHandler(this.OnComboBoxSelectedIndexChanged);
		this.labelTickLabelPosition.Anchor = System.Windows.Forms.AnchorStyles.Left;
		this.labelTickLabelPosition.AutoSize = true;
		this.labelTickLabelPosition.Location = new System.Drawing.Point(3, 61);
		this.labelTickLabelPosition.Name = "labelTickLabelPosition";
		this.labelTickLabelPosition.Size = new System.Drawing.Size(95, 13);
		this.labelTickLabelPosition.TabIndex = 4;
		this.labelTickLabelPosition.Text = "Tick label &position:";
		this.labelMajorTickMark.Anchor = System.Windows.Forms.AnchorStyles.Left;
		this.labelMajorTickMark.AutoSize = true;
		this.labelMajorTickMark.Location = new System.Drawing.Point(3, 7);
		this.labelMajorTickMark.Name = "labelMajorTickMark";
		this.labelMajorTickMark.Size = new System.Drawing.Size(87, 13);
		this.labelMajorTickMark.TabIndex = 0;
		this.labelMajorTickMark.Text = "Major tic&k marks:";
		this.labelMinorTickMark.Anchor = System.Windows.Forms.AnchorStyles.Left;
		this.labelMinorTickMark.AutoSize = true;
		this.labelMinorTickMark.Location = new System.Drawing.Point(3, 34);
		this.labelMinorTickMark.Name = "labelMinorTickMark";
		this.labelMinorTickMark.Size = new System.Drawing.Size(87, 13);
		this.labelMinorTickMark.TabIndex = 2;
		this.labelMinorTickMark.Text = "Minor tic&k marks:";
		this.tableLayoutPanelScale.AutoSize = true;
		this.tableLayoutPanelScale.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.tableLayoutPanelScale.ColumnCount = 2;
		this.tableLayoutPanelScale.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelScale.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelScale.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20f));
		this.tableLayoutPanelScale.Controls.Add(this.labelMajor, 0, 2);
		this.tableLayoutPanelScale.Controls.Add(this.labelMax, 0, 1);
		this.tableLayoutPanelScale.Controls.Add(this.labelMin, 0, 0);
		this.tableLayoutPanelScale.Controls.Add(this.labelMinor, 0, 3);
		this.tableLayoutPanelScale.Controls.Add(this.tableLayoutPanelMin, 1, 0);
		this.tableLayoutPanelScale.Controls.Add(this.tableLayoutPanelMax, 1, 1);
		this.tableLayoutPanelScale.Controls.Add(this.tableLayoutPanelMajor, 1, 2);
		this.tableLayoutPanelScale.Controls.Add(this.tableLayoutPanelMinor, 1, 3);
		this.tableLayoutPanelScale.Location = new System.Drawing.Point(11, 153);
		this.tableLayoutPanelScale.Name = "tableLayoutPanelScale";
		this.tableLayoutPanelScale.RowCount = 4;
		this.tableLayoutPanelScale.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelScale.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelScale.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelScale.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelScale.Size = new System.Drawing.Size(324, 92);
		this.tableLayoutPanelScale.TabIndex = 3;
		this.labelMajor.Anchor = System.Windows.Forms.AnchorStyles.Left;
		this.labelMajor.AutoSize = true;
		this.labelMajor.Location = new System.Drawing.Point(3, 51);
		this.labelMajor.Name = "labelMajor";
		this.labelMajor.Size = new System.Drawing.Size(56, 13);
		this.labelMajor.TabIndex = 4;
		this.labelMajor.Text = "Major unit:";
		this.labelMax.Anchor = System.Windows.Forms.AnchorStyles.Left;
		this.labelMax.AutoSize = true;
		this.labelMax.Location = new System.Drawing.Point(3, 28);
		this.labelMax.Name = "labelMax";
		this.labelMax.Size = new System.Drawing.Size(54, 13);
		this.labelMax.TabIndex = 2;
		this.labelMax.Text = "Maximum:";
		this.labelMin.Anchor = System.Windows.Forms.AnchorStyles.Left;
		this.labelMin.AutoSize = true;
		this.labelMin.Location = new System.Drawing.Point(3, 5);
		this.labelMin.Name = "labelMin";
		this.labelMin.Size = new System.Drawing.Size(51, 13);
		this.labelMin.TabIndex = 0;
		this.labelMin.Text = "Minimum:";
		this.labelMinor.Anchor = System.Windows.Forms.AnchorStyles.Left;
		this.labelMinor.AutoSize = true;
		this.labelMinor.Location = new System.Drawing.Point(3, 74);
		this.labelMinor.Name = "labelMinor";
		this.labelMinor.Size = new System.Drawing.Size(56, 13);
		this.labelMinor.TabIndex = 6;
		this.labelMinor.Text = "Minor unit:";
		this.tableLayoutPanelMin.AutoSize = true;
		this.tableLayoutPanelMin.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.tableLayoutPanelMin.ColumnCount = 4;
		this.tableLayoutPanelMin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelMin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelMin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelMin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40f));
		this.tableLayoutPanelMin.Controls.Add(this.radioButtonMinAuto, 0, 0);
		this.tableLayoutPanelMin.Controls.Add(this.radioButtonMinManual, 1, 0);
		this.tableLayoutPanelMin.Controls.Add(this.textBoxMin, 2, 0);
		this.tableLayoutPanelMin.Location = new System.Drawing.Point(62, 0);
		this.tableLayoutPanelMin.Margin = new System.Windows.Forms.Padding(0);
		this.tableLayoutPanelMin.Name = "tableLayoutPanelMin";
		this.tableLayoutPanelMin.RowCount = 1;
		this.tableLayoutPanelMin.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelMin.Size = new System.Drawing.Size(262, 23);
		this.tableLayoutPanelMin.TabIndex = 1;
		this.radioButtonMinAuto.AutoSize = true;
		this.radioButtonMinAuto.Location = new System.Drawing.Point(3, 3);
		this.radioButtonMinAuto.Name = "radioButtonMinAuto";
		this.radioButtonMinAuto.Size = new System.Drawing.Size(47, 17);
		this.radioButtonMinAuto.TabIndex = 0;
		this.radioButtonMinAuto.TabStop = true;
		this.radioButtonMinAuto.Text = "&Auto";
		this.radioButtonMinAuto.UseVisualStyleBackColor = true;
		this.radioButtonMinAuto.CheckedChanged += new System.EventHandler(this.OnRadioButtonCheckedChanged);
		this.radioButtonMinManual.AutoSize = true;
		this.radioButtonMinManual.Location = new System.Drawing.Point(56, 3);
		this.radioButtonMinManual.Name = "radioButtonMinManual";
		this.radioButtonMinManual.Size = new System.Drawing.Size(60, 17);
		this.radioButtonMinManual.TabIndex = 1;
		this.radioButtonMinManual.TabStop = true;
		this.radioButtonMinManual.Text = "&Manual";
		this.radioButtonMinManual.UseVisualStyleBackColor = true;
		this.radioButtonMinManual.CheckedChanged += new System.EventHandler(this.OnRadioButtonCheckedChanged);
		this.textBoxMin.Location = new System.Drawing.Point(122, 0);
		this.textBoxMin.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
		this.textBoxMin.Name = "textBoxMin";
		this.textBoxMin.Size = new System.Drawing.Size(100, 20);
		this.textBoxMin.TabIndex = 2;
		this.tableLayoutPanelMax.AutoSize = true;
		this.tableLayoutPanelMax.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.tableLayoutPanelMax.ColumnCount = 4;
		this.tableLayoutPanelMax.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelMax.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelMax.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelMax.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40f));
		this.tableLayoutPanelMax.Controls.Add(this.radioButtonMaxAuto, 0, 0);
		this.tableLayoutPanelMax.Controls.Add(this.radioButtonMaxManual, 1, 0);
		this.tableLayoutPanelMax.Controls.Add(this.textBoxMax, 2, 0);
		this.tableLayoutPanelMax.Location = new System.Drawing.Point(62, 23);
		this.tableLayoutPanelMax.Margin = new System.Windows.Forms.Padding(0);
		this.tableLayoutPanelMax.Name = "tableLayoutPanelMax";
		this.tableLayoutPanelMax.RowCount = 1;
		this.tableLayoutPanelMax.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelMax.Size = new System.Drawing.Size(262, 23);
		this.tableLayoutPanelMax.TabIndex = 3;
		this.radioButtonMaxAuto.AutoSize = true;
		this.radioButtonMaxAuto.Location = new System.Drawing.Point(3, 3);
		this.radioButtonMaxAuto.Name = "radioButtonMaxAuto";
		this.radioButtonMaxAuto.Size = new System.Drawing.Size(47, 17);
		this.radioButtonMaxAuto.TabIndex = 0;
		this.radioButtonMaxAuto.TabStop = true;
		this.radioButtonMaxAuto.Text = "A&uto";
		this.radioButtonMaxAuto.UseVisualStyleBackColor = true;
		this.radioButtonMaxAuto.CheckedChanged += new System.EventHandler(this.OnRadioButtonCheckedChanged);
		this.radioButtonMaxManual.AutoSize = true;
		this.radioButtonMaxManual.Location = new System.Drawing.Point(56, 3);
		this.radioButtonMaxManual.Name = "radioButtonMaxManual";
		this.radioButtonMaxManual.Size = new System.Drawing.Size(60, 17);
		this.radioButtonMaxManual.TabIndex = 1;
		this.radioButtonMaxManual.TabStop = true;
		this.radioButtonMaxManual.Text = "Ma&nual";
		this.radioButtonMaxManual.UseVisualStyleBackColor = true;
		this.radioButtonMaxManual.CheckedChanged += new System.EventHandler(this.OnRadioButtonCheckedChanged);
		this.textBoxMax.Location = new System.Drawing.Point(122, 0);
		this.textBoxMax.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
		this.textBoxMax.Name = "textBoxMax";
		this.textBoxMax.Size = new System.Drawing.Size(100, 20);
		this.textBoxMax.TabIndex = 2;
		this.tableLayoutPanelMajor.AutoSize = true;
		this.tableLayoutPanelMajor.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.tableLayoutPanelMajor.ColumnCount = 4;
		this.tableLayoutPanelMajor.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelMajor.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelMajor.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelMajor.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40f));
		this.tableLayoutPanelMajor.Controls.Add(this.radioButtonMajorAuto, 0, 0);
		this.tableLayoutPanelMajor.Controls.Add(this.radioButtonMajorManual, 1, 0);
		this.tableLayoutPanelMajor.Controls.Add(this.textBoxMajor, 2, 0);
		this.tableLayoutPanelMajor.Location = new System.Drawing.Point(62, 46);
		this.tableLayoutPanelMajor.Margin = new System.Windows.Forms.Padding(0);
		this.tableLayoutPanelMajor.Name = "tableLayoutPanelMajor";
		this.tableLayoutPanelMajor.RowCount = 1;
		this.tableLayoutPanelMajor.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelMajor.Size = new System.Drawing.Size(262, 23);
		this.tableLayoutPanelMajor.TabIndex = 5;
		this.radioButtonMajorAuto.AutoSize = true;
		this.radioButtonMajorAuto.Location = new System.Drawing.Point(3, 3);
		this.radioButtonMajorAuto.Name = "radioButtonMajorAuto";
		this.radioButtonMajorAuto.Size = new System.Drawing.Size(47, 17);
		this.radioButtonMajorAuto.TabIndex = 0;
		this.radioButtonMajorAuto.TabStop = true;
		this.radioButtonMajorAuto.Text = "Au&to";
		this.radioButtonMajorAuto.UseVisualStyleBackColor = true;
		this.radioButtonMajorAuto.CheckedChanged += new System.EventHandler(this.OnRadioButtonCheckedChanged);
		this.radioButtonMajorManual.AutoSize = true;
		this.radioButtonMajorManual.Location = new System.Drawing.Point(56, 3);
		this.radioButtonMajorManual.Name = "radioButtonMajorManual";
		this.radioButtonMajorManual.Size = new System.Drawing.Size(60, 17);
		this.radioButtonMajorManual.TabIndex = 1;
		this.radioButtonMajorManual.TabStop = true;
		this.radioButtonMajorManual.Text = "Man&ual";
		this.radioButtonMajorManual.UseVisualStyleBackColor = true;
		this.radioButtonMajorManual.CheckedChanged += new System.EventHandler(this.OnRadioButtonCheckedChanged);
		this.textBoxMajor.Location = new System.Drawing.Point(122, 0);
		this.textBoxMajor.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
		this.textBoxMajor.Name = "textBoxMajor";
		this.textBoxMajor.Size = new System.Drawing.Size(100, 20);
		this.textBoxMajor.TabIndex = 2;
		this.tableLayoutPanelMinor.AutoSize = true;
		this.tableLayoutPanelMinor.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.tableLayoutPanelMinor.ColumnCount = 4;
		this.tableLayoutPanelMinor.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelMinor.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelMinor.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelMinor.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40f));
		this.tableLayoutPanelMinor.Controls.Add(this.textBoxMinor, 2, 0);
		this.tableLayoutPanelMinor.Controls.Add(this.radioButtonMinorManual, 1, 0);
		this.tableLayoutPanelMinor.Controls.Add(this.radioButtonMinorAuto, 0, 0);
		this.tableLayoutPanelMinor.Location = new System.Drawing.Point(62, 69);
		this.tableLayoutPanelMinor.Margin = new System.Windows.Forms.Padding(0);
		this.tableLayoutPanelMinor.Name = "tableLayoutPanelMinor";
		this.tableLayoutPanelMinor.RowCount = 1;
		this.tableLayoutPanelMinor.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelMinor.Size = new System.Drawing.Size(262, 23);
		this.tableLayoutPanelMinor.TabIndex = 7;
		this.textBoxMinor.Location = new System.Drawing.Point(122, 0);
		this.textBoxMinor.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
		this.textBoxMinor.Name = "textBoxMinor";
		this.textBoxMinor.Size = new System.Drawing.Size(100, 20);
		this.textBoxMinor.TabIndex = 2;
		this.radioButtonMinorManual.AutoSize = true;
		this.radioButtonMinorManual.Location = new System.Drawing.Point(56, 3);
		this.radioButtonMinorManual.Name = "radioButtonMinorManual";
		this.radioButtonMinorManual.Size = new System.Drawing.Size(60, 17);
		this.radioButtonMinorManual.TabIndex = 1;
		this.radioButtonMinorManual.TabStop = true;
		this.radioButtonMinorManual.Text = "Man&ual";
		this.radioButtonMinorManual.UseVisualStyleBackColor = true;
		this.radioButtonMinorManual.CheckedChanged += new System.EventHandler(this.OnRadioButtonCheckedChanged);
		this.radioButtonMinorAuto.AutoSize = true;
		this.radioButtonMinorAuto.Location = new System.Drawing.Point(3, 3);
		this.radioButtonMinorAuto.Name = "radioButtonMinorAuto";
		this.radioButtonMinorAuto.Size = new System.Drawing.Size(47, 17);
		this.radioButtonMinorAuto.TabIndex = 0;
		this.radioButtonMinorAuto.TabStop = true;
		this.radioButtonMinorAuto.Text = "Aut&o";
		this.radioButtonMinorAuto.UseVisualStyleBackColor = true;
		this.radioButtonMinorAuto.CheckedChanged += new System.EventHandler(this.OnRadioButtonCheckedChanged);
		this.tableLayoutPanelLogarithmic.AutoSize = true;
		this.tableLayoutPanelLogarithmic.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.tableLayoutPanelLogarithmic.ColumnCount = 5;
		this.tableLayoutPanelLogarithmic.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelLogarithmic.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 5f));
		this.tableLayoutPanelLogarithmic.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelLogarithmic.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelLogarithmic.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40f));
		this.tableLayoutPanelLogarithmic.Controls.Add(this.checkBoxLogarithmic, 0, 0);
		this.tableLayoutPanelLogarithmic.Controls.Add(this.labelLogBase, 2, 0);
		this.tableLayoutPanelLogarithmic.Controls.Add(this.textBoxLogBase, 3, 0);
		this.tableLayoutPanelLogarithmic.Location = new System.Drawing.Point(11, 251);
		this.tableLayoutPanelLogarithmic.Name = "tableLayoutPanelLogarithmic";
		this.tableLayoutPanelLogarithmic.RowCount = 1;
		this.tableLayoutPanelLogarithmic.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelLogarithmic.Size = new System.Drawing.Size(221, 20);
		this.tableLayoutPanelLogarithmic.TabIndex = 4;
		this.checkBoxLogarithmic.Anchor = System.Windows.Forms.AnchorStyles.Left;
		this.checkBoxLogarithmic.AutoSize = true;
		this.checkBoxLogarithmic.Location = new System.Drawing.Point(6, 1);
		this.checkBoxLogarithmic.Margin = new System.Windows.Forms.Padding(6, 0, 0, 0);
		this.checkBoxLogarithmic.Name = "checkBoxLogarithmic";
		this.checkBoxLogarithmic.Size = new System.Drawing.Size(80, 17);
		this.checkBoxLogarithmic.TabIndex = 0;
		this.checkBoxLogarithmic.Text = "&Logarithmic";
		this.checkBoxLogarithmic.UseVisualStyleBackColor = true;
		this.checkBoxLogarithmic.CheckedChanged += new System.EventHandler(this.OnCheckBoxCheckedChanged);
		this.labelLogBase.Anchor = System.Windows.Forms.AnchorStyles.Left;
		this.labelLogBase.AutoSize = true;
		this.labelLogBase.Location = new System.Drawing.Point(97, 3);
		this.labelLogBase.Margin = new System.Windows.Forms.Padding(6, 0, 3, 0);
		this.labelLogBase.Name = "labelLogBase";
		this.labelLogBase.Size = new System.Drawing.Size(34, 13);
		this.labelLogBase.TabIndex = 1;
		this.labelLogBase.Text = "&Base:";
		this.textBoxLogBase.Location = new System.Drawing.Point(134, 0);
		this.textBoxLogBase.Margin = new System.Windows.Forms.Padding(0);
		this.textBoxLogBase.Name = "textBoxLogBase";
		this.textBoxLogBase.Size = new System.Drawing.Size(47, 20);
		this.textBoxLogBase.TabIndex = 2;
		this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		base.Controls.Add(this.tableLayoutPanelMain);
		base.Name = "PanelChartAxisValue";
		base.Size = new System.Drawing.Size(480, 480);
		this.tableLayoutPanelMain.ResumeLayout(false);
		this.tableLayoutPanelMain.PerformLayout();
		this.tableLayoutPanelCrosses.ResumeLayout(false);
		this.tableLayoutPanelCrosses.PerformLayout();
		this.tableLayoutPanelDisplayOptions.ResumeLayout(false);
		this.tableLayoutPanelDisplayOptions.PerformLayout();
		this.tableLayoutPanelOptions.ResumeLayout(false);
		this.tableLayoutPanelOptions.PerformLayout();
		this.tableLayoutPanelTickLabels.ResumeLayout(false);
		this.tableLayoutPanelTickLabels.PerformLayout();
		this.tableLayoutPanelScale.ResumeLayout(false);
		this.tableLayoutPanelScale.PerformLayout();
		this.tableLayoutPanelMin.ResumeLayout(false);
		this.tableLayoutPanelMin.PerformLayout();
		this.tableLayoutPanelMax.ResumeLayout(false);
		this.tableLayoutPanelMax.PerformLayout();
		this.tableLayoutPanelMajor.ResumeLayout(false);
		this.tableLayoutPanelMajor.PerformLayout();
		this.tableLayoutPanelMinor.ResumeLayout(false);
		this.tableLayoutPanelMinor.PerformLayout();
		this.tableLayoutPanelLogarithmic.ResumeLayout(false);
		this.tableLayoutPanelLogarithmic.PerformLayout();
		base.ResumeLayout(false);
	}
}
