/*
 * Lets the user view and edit the settings of one chart trendline. SetTrendline stores the
 * trendline and calls the base Commit. ApplyChangesCore copies the trendline's values into the
 * controls and validates them. When a radio button or check box changes, the handlers pass it to
 * the base HandleChange. ApplyValue then builds a TrendlineOptionsCommand that carries only the
 * setting tied to that sender, executes it, and calls UpdateControls to recompute which controls
 * are enabled for the current trendline type.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Commands;

/// <summary>
/// Panel for editing the options of a chart trendline.
/// </summary>
class TrendlineOptionsPanel : OptionsPanelBase
{
    #region Private Fields

    /// <summary>
    /// The trendline being edited. ApplyChangesCore, ApplyValue and UpdateControls read it without
    /// a null check, so SetTrendline must be called before any of them runs.
    /// </summary>
    ITrendline _trendline;

    #region Panel Controls

    System.ComponentModel.IContainer components;

    TableLayoutPanel tableLayoutPanelMain;
    LineLabel lineLabelTrendlineType;
    TableLayoutPanel tableLayoutPanelTrendlineType;

    RadioButton radioButtonExponential;
    RadioButton radioButtonLinear;
    RadioButton radioButtonLogarithmic;
    RadioButton radioButtonMovingAverage;
    RadioButton radioButtonPolynomial;
    RadioButton radioButtonPower;

    Label labelOrder;
    Label labelPeriod;
    NumericUpDown numericUpDownOrder;
    NumericUpDown numericUpDownPeriod;

    LineLabel lineLabelForecast;

    TableLayoutPanel tableLayoutPanelForecast;
    Label labelForward;
    TextBox textBoxForward;
    Label labelBackward;
    TextBox textBoxBackward;

    LineLabel lineLabelOptions;

    TableLayoutPanel tableLayoutPanelOptions;
    Label labelName;
    TableLayoutPanel tableLayoutPanelName;
    RadioButton radioButtonNameAuto;
    RadioButton radioButtonNameManual;
    TextBox textBoxName;
    Label labelIntercept;
    TableLayoutPanel tableLayoutPanelIntercept;
    RadioButton radioButtonInterceptAuto;
    RadioButton radioButtonInterceptManual;
    TextBox textBoxIntercept;

    TableLayoutPanel tableLayoutPanelDisplay;
    CheckBox checkBoxDisplayEquation;
    CheckBox checkBoxDisplayRSquared;

    #endregion

    /// <summary>
    /// Each validator wraps one input control. ApplyChangesCore writes text into them, and
    /// ApplyValue reads the parsed int, double or string back from them.
    /// </summary>
    InputValidator panelUpDownOrder;
    InputValidator panelUpDownPeriod;
    InputValidator panelTextBoxForward;
    InputValidator panelTextBoxBackward;
    ControlBinding panelTextBoxName;
    InputValidator panelTextBoxIntercept;

    #endregion

    #region Constructors

    /// <summary>
    /// Passes a null context on to the internal constructor.
    /// </summary>
    public TrendlineOptionsPanel()
        : this(null)
    {
    }

    internal TrendlineOptionsPanel(PanelContext context) : base(context)
    {
        // Must run first, because the bindings below wrap controls that are still null until
        // InitializeComponent creates them.
        this.InitializeComponent();

        // The limits 2 and 6 match the Minimum and Maximum set on numericUpDownOrder. For the
        // period, 255 is only a starting limit: HandleAction and UpdateControls replace it with
        // Model.GetMaxPeriod().
        panelUpDownOrder = base.CreateSliderBinding(numericUpDownOrder, ValidationRules.Integer, 2, 6);
        panelUpDownPeriod = base.CreateSliderBinding(numericUpDownPeriod, ValidationRules.Integer, 2, 255);
        panelTextBoxForward = base.CreateSliderBinding(textBoxForward, ValidationRules.NonNegative, 0, 0);
        // Backward starts with no practical upper limit (double.MaxValue). HandleAction supplies
        // the real maximum from Model.GetMaxBackward().
        panelTextBoxBackward = base.CreateSliderBinding(textBoxBackward, ValidationRules.Ranged, 0, double.MaxValue);

        panelTextBoxName = base.CreateControlBinding(this.textBoxName, true);
        // Allows an empty manual name, so clearing textBoxName is accepted rather than rejected.
        panelTextBoxName.SetAllowEmpty(true);

        panelTextBoxIntercept = base.CreateSliderBinding(this.textBoxIntercept, ValidationRules.Fixed, 0, 0);
    }

    #endregion

    #region Properties

    IChart LocalChart
    {
        get { return GetValidator().GetChart(); }
    }

    bool PanelEnabled
    {
        get { return GetValidator().CanFormatCharts; }
    }

    ChartSeriesView.TrendlineView Model
    {
        // This cast throws InvalidCastException if _trendline is any other ITrendline type.
        // HandleAction and the moving-average branch of UpdateControls depend on it.
        get { return (ChartSeriesView.TrendlineView)_trendline; }
    }

    #endregion

    /// <summary>
    /// Supplies the upper limits for the period and backward inputs.
    /// </summary>
    /// <param name="sender">The Control whose limit is requested.</param>
    /// <param name="e">Arguments that receive the limit.</param>
    internal override void HandleAction(object sender, ActionArgs e)
    {
        // Senders are matched by reference. For any other sender, e is left unchanged.
        if (sender == numericUpDownPeriod)
            e.SetMaximum(Model.GetMaxPeriod());
        else if (sender == textBoxBackward)
            e.SetMaximum(Model.GetMaxBackward());
    }

    /// <summary>
    /// Update enabled state based on data availability etc.
    /// </summary>
    internal override void RefreshEnabled()
    {
        // Sets the panel's own Enabled state first. UpdateControls then reads PanelEnabled again
        // to set each child control.
        this.Enabled = PanelEnabled;
        UpdateControls();
    }

    internal void SetTrendline(ITrendline value)
    {
        // The field is assigned before Commit so that anything Commit triggers already sees the
        // new trendline.
        _trendline = value;
        base.Commit();
    }

    internal override string GetTitle()
    {
        return "Select trendline options";
    }

    /// <summary>
    /// Update controls to match state of _trendline.
    /// </summary>
    internal override void ApplyChangesCore()
    {
        // Checks the one radio button that matches the type. A type not listed here leaves all six
        // buttons as they were.
        switch (_trendline.Type)
        {
            case TrendlineType.Exponential:
                radioButtonExponential.Checked = true;
                break;

            case TrendlineType.Linear:
                radioButtonLinear.Checked = true;
                break;

            case TrendlineType.Logarithmic:
                radioButtonLogarithmic.Checked = true;
                break;

            case TrendlineType.MovingAvg:
                radioButtonMovingAverage.Checked = true;
                break;

            case TrendlineType.Polynomial:
                radioButtonPolynomial.Checked = true;
                break;

            case TrendlineType.Power:
                radioButtonPower.Checked = true;
                break;
        }

        if (_trendline.NameIsAuto)
            radioButtonNameAuto.Checked = true;
        else
            radioButtonNameManual.Checked = true;

        if (_trendline.InterceptIsAuto)
            radioButtonInterceptAuto.Checked = true;
        else
            radioButtonInterceptManual.Checked = true;

        checkBoxDisplayEquation.Checked = _trendline.DisplayEquation;
        checkBoxDisplayRSquared.Checked = _trendline.DisplayRSquared;

        // Numbers are turned into text with ToString(), so the text uses the current culture's
        // number format.
        panelUpDownOrder.SetText(_trendline.Order.ToString());
        panelUpDownPeriod.SetText(_trendline.Period.ToString());
        panelTextBoxForward.SetText(_trendline.Forward.ToString());
        panelTextBoxBackward.SetText(_trendline.Backward.ToString());
        panelTextBoxIntercept.SetText(_trendline.Intercept.ToString());
        panelTextBoxName.SetText(_trendline.Name);

        // Validation runs only after every control's text has been set.
        panelUpDownOrder.Validate();
        panelUpDownPeriod.Validate();
        panelTextBoxForward.Validate();
        panelTextBoxBackward.Validate();
        panelTextBoxIntercept.Validate();
        panelTextBoxName.Validate();
    }

    internal override void ApplyValue(object sender)
    {
        // A new command is built on each call. At most one group of settings, chosen by sender, is
        // written into it.
        ChartCommand.TrendlineOptionsCommand command = new ChartCommand.TrendlineOptionsCommand(LocalChart, _trendline);
        if (sender == radioButtonExponential ||
            sender == radioButtonLinear ||
            sender == radioButtonLogarithmic ||
            sender == radioButtonMovingAverage ||
            sender == radioButtonPolynomial ||
            sender == radioButtonPower)
        {
            TrendlineType type;
            // The type comes from whichever button is checked. If none of the first five is
            // checked, the type falls back to Power.
            if (radioButtonExponential.Checked)
                type = TrendlineType.Exponential;
            else if (radioButtonLinear.Checked)
                type = TrendlineType.Linear;
            else if (radioButtonLogarithmic.Checked)
                type = TrendlineType.Logarithmic;
            else if (radioButtonMovingAverage.Checked)
                type = TrendlineType.MovingAvg;
            else if (radioButtonPolynomial.Checked)
                type = TrendlineType.Polynomial;
            else
                type = TrendlineType.Power;
            command.SetTrendlineType(type);
        }
        else if (sender == numericUpDownOrder)
            command.SetOrder(panelUpDownOrder.GetInt());
        else if (sender == numericUpDownPeriod)
            command.SetPeriod(panelUpDownPeriod.GetInt());
        else if (sender == textBoxForward)
            command.SetForward(panelTextBoxForward.GetValue());
        else if (sender == textBoxBackward)
            command.SetBackward(panelTextBoxBackward.GetValue());
        else if (sender == radioButtonNameAuto ||
                 sender == radioButtonNameManual ||
                 sender == textBoxName)
        {
            bool isAuto = radioButtonNameAuto.Checked;
            // In Auto mode an empty string is sent with isAuto true. In Manual mode the text is
            // sent as typed, and it may be empty because SetAllowEmpty(true) was called.
            string name = isAuto ? string.Empty : panelTextBoxName.GetText();
            command.SetName(name, isAuto);
        }
        else if (sender == radioButtonInterceptAuto ||
                 sender == radioButtonInterceptManual ||
                 sender == textBoxIntercept)
        {
            bool isAuto = radioButtonInterceptAuto.Checked;
            // In Auto mode the intercept is sent as 0 and the text box value is ignored.
            double intercept = isAuto ? 0 : panelTextBoxIntercept.GetValue();
            command.SetIntercept(intercept, isAuto);
        }
        else if (sender == checkBoxDisplayEquation)
            command.SetDisplayEquation(checkBoxDisplayEquation.Checked);
        else if (sender == checkBoxDisplayRSquared)
            command.SetDisplayRSquared(checkBoxDisplayRSquared.Checked);

        ExecuteCommand(command);

        // Runs after the command so that enabled states follow the new settings. For example,
        // switching to Moving Average enables Period and disables the forecast and display
        // controls.
        UpdateControls();
    }

    /// <summary>
    /// Always reports valid. Checks on individual inputs are left to the validators created in the
    /// constructor.
    /// </summary>
    internal override bool IsValid(object sender)
    {
        return true;
    }

    #region Private Methods

    void UpdateControls()
    {
        bool enabled = PanelEnabled;

        bool isPolynomial = false, isMovingAvg = false, isName = true,
             isForecast = true,
             isLinearOrExponentialOrPolynomial = false,
             isDisplay = true;

        // Example: Polynomial enables Order and the intercept controls, and keeps name, forecast
        // and display on. MovingAvg enables Period and turns off forecast, display and intercept.
        // Logarithmic and Power keep only the defaults: name, forecast and display.
        switch (_trendline.Type)
        {
            case TrendlineType.Logarithmic:
            case TrendlineType.Power:
                break;

            case TrendlineType.MovingAvg:
                isMovingAvg = true;
                isForecast =
                isDisplay = false;
                break;

            case TrendlineType.Polynomial:
                isPolynomial = true;
                isLinearOrExponentialOrPolynomial = true;
                break;

            case TrendlineType.Exponential:
            case TrendlineType.Linear:
                isLinearOrExponentialOrPolynomial = true;
                break;
        }

        // Each flag is combined with enabled, so a panel that cannot format charts disables every
        // control regardless of type.
        isPolynomial = enabled && isPolynomial;
        isMovingAvg = enabled && isMovingAvg;
        isName = enabled && isName;
        isForecast = enabled && isForecast;
        isLinearOrExponentialOrPolynomial = enabled && isLinearOrExponentialOrPolynomial;
        isDisplay = enabled && isDisplay;
        
        labelOrder.Enabled = numericUpDownOrder.Enabled = isPolynomial;

        labelPeriod.Enabled = numericUpDownPeriod.Enabled = isMovingAvg;
        // The period maximum is refreshed from the model only while the period control is active.
        if (isMovingAvg)
            numericUpDownPeriod.Maximum = Model.GetMaxPeriod();

        labelForward.Enabled = textBoxForward.Enabled =
        labelBackward.Enabled = textBoxBackward.Enabled = isForecast;

        labelName.Enabled = radioButtonNameAuto.Enabled = radioButtonNameManual.Enabled = isName;
        // The name text box is editable only when Manual is chosen. The intercept text box below
        // follows the same rule.
        textBoxName.Enabled = isName && radioButtonNameManual.Checked;

        labelIntercept.Enabled =
        radioButtonInterceptAuto.Enabled =
        radioButtonInterceptManual.Enabled = isLinearOrExponentialOrPolynomial;
        textBoxIntercept.Enabled = isLinearOrExponentialOrPolynomial && radioButtonInterceptManual.Checked;

        checkBoxDisplayEquation.Enabled =
        checkBoxDisplayRSquared.Enabled = isDisplay;
    }

    void OnCheckBoxCheckedChanged(object sender, EventArgs e)
    {
        // Check boxes report every change, whether to checked or unchecked.
        HandleChange(sender);
    }

    void OnRadioButtonCheckedChanged(object sender, EventArgs e)
    {
        // When the selection moves within a radio group, CheckedChanged fires on both the old and
        // the new button. Passing only the newly checked one means each selection is handled once.
        if (((RadioButton)sender).Checked)
            HandleChange(sender);
    }

    #region Generated Code

    /// <summary>
    /// Disposes the components container when disposing is true, then lets the base class finish.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (components != null)
                components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds a main table of eight rows: the type header and grid, a 5-pixel spacer, the forecast
    /// header and grid, another spacer, the options header, and the options grid at a fixed 222
    /// pixels. Layout is suspended while controls are added and resumed at the end. Only radio
    /// buttons and check boxes get CheckedChanged handlers here.
    /// </summary>
    void InitializeComponent()
    {
        this.tableLayoutPanelMain = new TableLayoutPanel();
        this.tableLayoutPanelTrendlineType = new TableLayoutPanel();
        this.radioButtonExponential = new RadioButton();
        this.radioButtonLinear = new RadioButton();
        this.radioButtonLogarithmic = new RadioButton();
        this.radioButtonPower = new RadioButton();
        this.radioButtonPolynomial = new RadioButton();
        this.radioButtonMovingAverage = new RadioButton();
        this.labelOrder = new Label();
        this.labelPeriod = new Label();
        this.numericUpDownOrder = new NumericUpDown();
        this.numericUpDownPeriod = new NumericUpDown();
        this.lineLabelTrendlineType = new LineLabel();
        this.tableLayoutPanelForecast = new TableLayoutPanel();
        this.labelForward = new Label();
        this.textBoxForward = new TextBox();
        this.labelBackward = new Label();
        this.textBoxBackward = new TextBox();
        this.lineLabelForecast = new LineLabel();
        this.tableLayoutPanelOptions = new TableLayoutPanel();
        this.labelName = new Label();
        this.tableLayoutPanelName = new TableLayoutPanel();
        this.radioButtonNameAuto = new RadioButton();
        this.radioButtonNameManual = new RadioButton();
        this.textBoxName = new TextBox();
        this.labelIntercept = new Label();
        this.tableLayoutPanelIntercept = new TableLayoutPanel();
        this.radioButtonInterceptAuto = new RadioButton();
        this.radioButtonInterceptManual = new RadioButton();
        this.textBoxIntercept = new TextBox();
        this.tableLayoutPanelDisplay = new TableLayoutPanel();
        this.checkBoxDisplayEquation = new CheckBox();
        this.checkBoxDisplayRSquared = new CheckBox();
        this.lineLabelOptions = new LineLabel();

        this.tableLayoutPanelMain.SuspendLayout();
        this.tableLayoutPanelOptions.SuspendLayout();
        this.tableLayoutPanelName.SuspendLayout();
        this.tableLayoutPanelIntercept.SuspendLayout();
        this.tableLayoutPanelDisplay.SuspendLayout();
        this.tableLayoutPanelTrendlineType.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOrder)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPeriod)).BeginInit();
        this.tableLayoutPanelForecast.SuspendLayout();
        this.SuspendLayout();


        // tableLayoutPanelMain
        //
        this.tableLayoutPanelMain.ColumnCount = 1;
        this.tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelOptions, 0, 7);
        this.tableLayoutPanelMain.Controls.Add(this.lineLabelTrendlineType, 0, 0);
        this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelTrendlineType, 0, 1);
        this.tableLayoutPanelMain.Controls.Add(this.lineLabelForecast, 0, 3);
        this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelForecast, 0, 4);
        this.tableLayoutPanelMain.Controls.Add(this.lineLabelOptions, 0, 6);
        this.tableLayoutPanelMain.Dock = DockStyle.Fill;
        this.tableLayoutPanelMain.Location = new Point(0, 0);
        this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
        this.tableLayoutPanelMain.Padding = new Padding(8, 5, 8, 8);
        this.tableLayoutPanelMain.Margin = new Padding(0, 0, 0, 0);
        this.tableLayoutPanelMain.RowCount = 8;
        this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 5F));
        this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 5F));
        this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 222F));
        this.tableLayoutPanelMain.Size = new Size(480, 480);
        this.tableLayoutPanelMain.TabIndex = 0;
        
        // tableLayoutPanelTrendlineType
        //
        this.tableLayoutPanelTrendlineType.AutoSize = true;
        this.tableLayoutPanelTrendlineType.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanelTrendlineType.ColumnCount = 5;
        this.tableLayoutPanelTrendlineType.ColumnStyles.Add(new ColumnStyle());
        this.tableLayoutPanelTrendlineType.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 10F));
        this.tableLayoutPanelTrendlineType.ColumnStyles.Add(new ColumnStyle());
        this.tableLayoutPanelTrendlineType.ColumnStyles.Add(new ColumnStyle());
        this.tableLayoutPanelTrendlineType.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
        this.tableLayoutPanelTrendlineType.Controls.Add(this.radioButtonExponential, 0, 0);
        this.tableLayoutPanelTrendlineType.Controls.Add(this.radioButtonLinear, 0, 1);
        this.tableLayoutPanelTrendlineType.Controls.Add(this.radioButtonLogarithmic, 0, 2);
        this.tableLayoutPanelTrendlineType.Controls.Add(this.radioButtonPower, 0, 3);
        this.tableLayoutPanelTrendlineType.Controls.Add(this.radioButtonPolynomial, 0, 4);
        this.tableLayoutPanelTrendlineType.Controls.Add(this.radioButtonMovingAverage, 0, 5);
        this.tableLayoutPanelTrendlineType.Controls.Add(this.labelOrder, 2, 4);
        this.tableLayoutPanelTrendlineType.Controls.Add(this.labelPeriod, 2, 5);
        this.tableLayoutPanelTrendlineType.Controls.Add(this.numericUpDownOrder, 3, 4);
        this.tableLayoutPanelTrendlineType.Controls.Add(this.numericUpDownPeriod, 3, 5);
        this.tableLayoutPanelTrendlineType.Location = new Point(11, 29);
        this.tableLayoutPanelTrendlineType.Name = "tableLayoutPanelTrendlineType";
        this.tableLayoutPanelTrendlineType.RowCount = 6;
        this.tableLayoutPanelTrendlineType.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelTrendlineType.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelTrendlineType.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelTrendlineType.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelTrendlineType.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelTrendlineType.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelTrendlineType.Size = new Size(251, 141);
        this.tableLayoutPanelTrendlineType.TabIndex = 1;

        // radioButtonExponential
        //
        this.radioButtonExponential.AutoSize = true;
        this.radioButtonExponential.Location = new Point(3, 3);
        this.radioButtonExponential.Name = "radioButtonExponential";
        this.radioButtonExponential.Size = new Size(80, 17);
        this.radioButtonExponential.TabIndex = 0;
        this.radioButtonExponential.TabStop = true;
        this.radioButtonExponential.Text = "E&xponential";
        this.radioButtonExponential.UseVisualStyleBackColor = true;
        this.radioButtonExponential.CheckedChanged += new EventHandler(OnRadioButtonCheckedChanged);

        // radioButtonLinear
        //
        this.radioButtonLinear.AutoSize = true;
        this.radioButtonLinear.Location = new Point(3, 26);
        this.radioButtonLinear.Name = "radioButtonLinear";
        this.radioButtonLinear.Size = new Size(54, 17);
        this.radioButtonLinear.TabIndex = 1;
        this.radioButtonLinear.TabStop = true;
        this.radioButtonLinear.Text = "&Linear";
        this.radioButtonLinear.UseVisualStyleBackColor = true;
        this.radioButtonLinear.CheckedChanged += new EventHandler(OnRadioButtonCheckedChanged);

        // radioButtonLogarithmic
        //
        this.radioButtonLogarithmic.AutoSize = true;
        this.radioButtonLogarithmic.Location = new Point(3, 49);
        this.radioButtonLogarithmic.Name = "radioButtonLogarithmic";
        this.radioButtonLogarithmic.Size = new Size(79, 17);
        this.radioButtonLogarithmic.TabIndex = 2;
        this.radioButtonLogarithmic.TabStop = true;
        this.radioButtonLogarithmic.Text = "L&ogarithmic";
        this.radioButtonLogarithmic.UseVisualStyleBackColor = true;
        this.radioButtonLogarithmic.CheckedChanged += new EventHandler(OnRadioButtonCheckedChanged);

        // radioButtonPower
        //
        this.radioButtonPower.AutoSize = true;
        this.radioButtonPower.Location = new Point(3, 72);
        this.radioButtonPower.Name = "radioButtonPower";
        this.radioButtonPower.Size = new Size(55, 17);
        this.radioButtonPower.TabIndex = 3;
        this.radioButtonPower.TabStop = true;
        this.radioButtonPower.Text = "Po&wer";
        this.radioButtonPower.UseVisualStyleBackColor = true;
        this.radioButtonPower.CheckedChanged += new EventHandler(OnRadioButtonCheckedChanged);

        // radioButtonPolynomial
        //
        this.radioButtonPolynomial.AutoSize = true;
        this.radioButtonPolynomial.Location = new Point(3, 95);
        this.radioButtonPolynomial.Margin = new Padding(3, 3, 3, 0);
        this.radioButtonPolynomial.Name = "radioButtonPolynomial";
        this.radioButtonPolynomial.Size = new Size(75, 17);
        this.radioButtonPolynomial.TabIndex = 4;
        this.radioButtonPolynomial.TabStop = true;
        this.radioButtonPolynomial.Text = "&Polynomial";
        this.radioButtonPolynomial.UseVisualStyleBackColor = true;
        this.radioButtonPolynomial.CheckedChanged += new EventHandler(OnRadioButtonCheckedChanged);

        // radioButtonMovingAverage
        //
        this.radioButtonMovingAverage.AutoSize = true;
        this.radioButtonMovingAverage.Location = new Point(3, 118);
        this.radioButtonMovingAverage.Name = "radioButtonMovingAverage";
        this.radioButtonMovingAverage.Size = new Size(103, 17);
        this.radioButtonMovingAverage.TabIndex = 7;
        this.radioButtonMovingAverage.TabStop = true;
        this.radioButtonMovingAverage.Text = "&Moving Average";
        this.radioButtonMovingAverage.UseVisualStyleBackColor = true;
        this.radioButtonMovingAverage.CheckedChanged += new EventHandler(OnRadioButtonCheckedChanged);

        // labelOrder
        //
        this.labelOrder.Anchor = AnchorStyles.Left;
        this.labelOrder.AutoSize = true;
        this.labelOrder.Location = new Point(122, 97);
        this.labelOrder.Name = "labelOrder";
        this.labelOrder.Size = new Size(36, 13);
        this.labelOrder.TabIndex = 5;
        this.labelOrder.Text = "Or&der:";
        
        // labelPeriod
        //
        this.labelPeriod.Anchor = AnchorStyles.Left;
        this.labelPeriod.AutoSize = true;
        this.labelPeriod.Location = new Point(122, 121);
        this.labelPeriod.Name = "labelPeriod";
        this.labelPeriod.Size = new Size(40, 13);
        this.labelPeriod.TabIndex = 8;
        this.labelPeriod.Text = "P&eriod:";

        // numericUpDownOrder
        //
        this.numericUpDownOrder.Anchor = AnchorStyles.Left;
        this.numericUpDownOrder.Location = new Point(168, 95);
        this.numericUpDownOrder.Margin = new Padding(3, 3, 3, 0);
        this.numericUpDownOrder.Maximum = new decimal(new int[] { 6, 0, 0, 0 });
        this.numericUpDownOrder.Minimum = new decimal(new int[] { 2, 0, 0, 0 });
        this.numericUpDownOrder.Name = "numericUpDownOrder";
        this.numericUpDownOrder.Size = new Size(60, 20);
        this.numericUpDownOrder.TabIndex = 6;
        this.numericUpDownOrder.Value = new decimal(new int[] { 2, 0, 0, 0 });

        // numericUpDownPeriod
        //
        this.numericUpDownPeriod.Anchor = AnchorStyles.Left;
        this.numericUpDownPeriod.Location = new Point(168, 118);
        this.numericUpDownPeriod.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
        this.numericUpDownPeriod.Minimum = new decimal(new int[] { 2, 0, 0, 0 });
        this.numericUpDownPeriod.Name = "numericUpDownPeriod";
        this.numericUpDownPeriod.Size = new Size(60, 20);
        this.numericUpDownPeriod.TabIndex = 9;
        this.numericUpDownPeriod.Value = new decimal(new int[] { 2, 0, 0, 0 });
       
        // lineLabelTrendlineType
        //
        this.lineLabelTrendlineType.Dock = DockStyle.Top;
        this.lineLabelTrendlineType.Location = new Point(11, 8);
        this.lineLabelTrendlineType.Name = "lineLabelTrendlineType";
        this.lineLabelTrendlineType.Size = new Size(458, 15);
        this.lineLabelTrendlineType.TabIndex = 0;
        this.lineLabelTrendlineType.TabStop = false;
        this.lineLabelTrendlineType.Text = "Trendline type";

        // lineLabelForecast
        //
        this.lineLabelForecast.Dock = DockStyle.Top;
        this.lineLabelForecast.Location = new Point(11, 181);
        this.lineLabelForecast.Name = "lineLabelForecast";
        this.lineLabelForecast.Size = new Size(458, 15);
        this.lineLabelForecast.TabIndex = 2;
        this.lineLabelForecast.Text = "Forecast";
        
        // tableLayoutPanelForecast
        //
        this.tableLayoutPanelForecast.AutoSize = true;
        this.tableLayoutPanelForecast.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanelForecast.ColumnCount = 6;
        this.tableLayoutPanelForecast.ColumnStyles.Add(new ColumnStyle());
        this.tableLayoutPanelForecast.ColumnStyles.Add(new ColumnStyle());
        this.tableLayoutPanelForecast.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 15F));
        this.tableLayoutPanelForecast.ColumnStyles.Add(new ColumnStyle());
        this.tableLayoutPanelForecast.ColumnStyles.Add(new ColumnStyle());
        this.tableLayoutPanelForecast.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
        this.tableLayoutPanelForecast.Controls.Add(this.labelForward, 0, 0);
        this.tableLayoutPanelForecast.Controls.Add(this.textBoxForward, 1, 0);
        this.tableLayoutPanelForecast.Controls.Add(this.labelBackward, 3, 0);
        this.tableLayoutPanelForecast.Controls.Add(this.textBoxBackward, 4, 0);
        this.tableLayoutPanelForecast.Location = new Point(11, 202);
        this.tableLayoutPanelForecast.Name = "tableLayoutPanelForecast";
        this.tableLayoutPanelForecast.RowCount = 1;
        this.tableLayoutPanelForecast.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelForecast.Size = new Size(282, 26);
        this.tableLayoutPanelForecast.TabIndex = 3;
   
        // labelForward
        //
        this.labelForward.Anchor = AnchorStyles.Left;
        this.labelForward.AutoSize = true;
        this.labelForward.Location = new Point(3, 6);
        this.labelForward.Name = "labelForward";
        this.labelForward.Size = new Size(48, 13);
        this.labelForward.TabIndex = 0;
        this.labelForward.Text = "&Forward:";

        // textBoxForward
        //
        this.textBoxForward.Location = new Point(57, 3);
        this.textBoxForward.Name = "textBoxForward";
        this.textBoxForward.Size = new Size(60, 20);
        this.textBoxForward.TabIndex = 1;

        // labelBackward
        //
        this.labelBackward.Anchor = AnchorStyles.Left;
        this.labelBackward.AutoSize = true;
        this.labelBackward.Location = new Point(138, 6);
        this.labelBackward.Name = "labelBackward";
        this.labelBackward.Size = new Size(55, 13);
        this.labelBackward.TabIndex = 2;
        this.labelBackward.Text = "&Backward";
        
        // textBoxBackward
        //
        this.textBoxBackward.Location = new Point(199, 3);
        this.textBoxBackward.Name = "textBoxBackward";
        this.textBoxBackward.Size = new Size(60, 20);
        this.textBoxBackward.TabIndex = 3;

        // tableLayoutPanelOptions
        //
        this.tableLayoutPanelOptions.AutoSize = true;
        this.tableLayoutPanelOptions.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanelOptions.ColumnCount = 2;
        this.tableLayoutPanelOptions.ColumnStyles.Add(new ColumnStyle());
        this.tableLayoutPanelOptions.ColumnStyles.Add(new ColumnStyle());
        this.tableLayoutPanelOptions.Controls.Add(this.labelIntercept, 0, 1);
        this.tableLayoutPanelOptions.Controls.Add(this.labelName, 0, 0);
        this.tableLayoutPanelOptions.Controls.Add(this.tableLayoutPanelName, 1, 0);
        this.tableLayoutPanelOptions.Controls.Add(this.tableLayoutPanelIntercept, 1, 1);
        this.tableLayoutPanelOptions.Controls.Add(this.tableLayoutPanelDisplay, 0, 3);
        this.tableLayoutPanelOptions.Location = new Point(11, 260);
        this.tableLayoutPanelOptions.Name = "tableLayoutPanelOptions";
        this.tableLayoutPanelOptions.RowCount = 4;
        this.tableLayoutPanelOptions.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelOptions.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelOptions.RowStyles.Add(new RowStyle(SizeType.Absolute, 6F));
        this.tableLayoutPanelOptions.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelOptions.Size = new Size(400, 81);
        this.tableLayoutPanelOptions.TabIndex = 5;
        
        // labelIntercept
        //
        this.labelIntercept.Anchor = AnchorStyles.Left;
        this.labelIntercept.AutoSize = true;
        this.labelIntercept.Location = new Point(3, 28);
        this.labelIntercept.Name = "labelIntercept";
        this.labelIntercept.Size = new Size(52, 13);
        this.labelIntercept.TabIndex = 2;
        this.labelIntercept.Text = "Intercept:";

        // labelName
        //
        this.labelName.Anchor = AnchorStyles.Left;
        this.labelName.AutoSize = true;
        this.labelName.Location = new Point(3, 5);
        this.labelName.Name = "labelName";
        this.labelName.Size = new Size(38, 13);
        this.labelName.TabIndex = 0;
        this.labelName.Text = "Name:";

        // tableLayoutPanelName
        //
        this.tableLayoutPanelName.AutoSize = true;
        this.tableLayoutPanelName.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanelName.ColumnCount = 4;
        this.tableLayoutPanelName.ColumnStyles.Add(new ColumnStyle());
        this.tableLayoutPanelName.ColumnStyles.Add(new ColumnStyle());
        this.tableLayoutPanelName.ColumnStyles.Add(new ColumnStyle());
        this.tableLayoutPanelName.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 40F));
        this.tableLayoutPanelName.Controls.Add(this.radioButtonNameAuto, 0, 0);
        this.tableLayoutPanelName.Controls.Add(this.radioButtonNameManual, 1, 0);
        this.tableLayoutPanelName.Controls.Add(this.textBoxName, 2, 0);
        this.tableLayoutPanelName.Location = new Point(58, 0);
        this.tableLayoutPanelName.Margin = new Padding(0, 0, 0, 0);
        this.tableLayoutPanelName.Name = "tableLayoutPanelName";
        this.tableLayoutPanelName.RowCount = 1;
        this.tableLayoutPanelName.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelName.Size = new Size(342, 23);
        this.tableLayoutPanelName.TabIndex = 1;

        // radioButtonNameAuto
        //
        this.radioButtonNameAuto.AutoSize = true;
        this.radioButtonNameAuto.Location = new Point(3, 3);
        this.radioButtonNameAuto.Name = "radioButtonNameAuto";
        this.radioButtonNameAuto.Size = new Size(47, 17);
        this.radioButtonNameAuto.TabIndex = 0;
        this.radioButtonNameAuto.TabStop = true;
        this.radioButtonNameAuto.Text = "A&uto";
        this.radioButtonNameAuto.UseVisualStyleBackColor = true;
        this.radioButtonNameAuto.CheckedChanged += new EventHandler(OnRadioButtonCheckedChanged);

        // radioButtonNameManual
        //
        this.radioButtonNameManual.AutoSize = true;
        this.radioButtonNameManual.Location = new Point(56, 3);
        this.radioButtonNameManual.Name = "radioButtonNameManual";
        this.radioButtonNameManual.Size = new Size(60, 17);
        this.radioButtonNameManual.TabIndex = 1;
        this.radioButtonNameManual.TabStop = true;
        this.radioButtonNameManual.Text = "Ma&nual";
        this.radioButtonNameManual.UseVisualStyleBackColor = true;
        this.radioButtonNameManual.CheckedChanged += new EventHandler(OnRadioButtonCheckedChanged);
        
        // textBoxName
        //
        this.textBoxName.Location = new Point(122, 0);
        this.textBoxName.Margin = new Padding(3, 0, 0, 0);
        this.textBoxName.Name = "textBoxName";
        this.textBoxName.Size = new Size(180, 20);
        this.textBoxName.TabIndex = 2;
        
        // tableLayoutPanelIntercept
        //
        this.tableLayoutPanelIntercept.AutoSize = true;
        this.tableLayoutPanelIntercept.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanelIntercept.ColumnCount = 4;
        this.tableLayoutPanelIntercept.ColumnStyles.Add(new ColumnStyle());
        this.tableLayoutPanelIntercept.ColumnStyles.Add(new ColumnStyle());
        this.tableLayoutPanelIntercept.ColumnStyles.Add(new ColumnStyle());
        this.tableLayoutPanelIntercept.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 40F));
        this.tableLayoutPanelIntercept.Controls.Add(this.radioButtonInterceptAuto, 0, 0);
        this.tableLayoutPanelIntercept.Controls.Add(this.radioButtonInterceptManual, 1, 0);
        this.tableLayoutPanelIntercept.Controls.Add(this.textBoxIntercept, 2, 0);
        this.tableLayoutPanelIntercept.Location = new Point(58, 23);
        this.tableLayoutPanelIntercept.Margin = new Padding(0, 0, 0, 0);
        this.tableLayoutPanelIntercept.Name = "tableLayoutPanelIntercept";
        this.tableLayoutPanelIntercept.RowCount = 1;
        this.tableLayoutPanelIntercept.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelIntercept.Size = new Size(222, 23);
        this.tableLayoutPanelIntercept.TabIndex = 3;

        // radioButtonInterceptAuto
        //
        this.radioButtonInterceptAuto.AutoSize = true;
        this.radioButtonInterceptAuto.Location = new Point(3, 3);
        this.radioButtonInterceptAuto.Name = "radioButtonInterceptAuto";
        this.radioButtonInterceptAuto.Size = new Size(47, 17);
        this.radioButtonInterceptAuto.TabIndex = 0;
        this.radioButtonInterceptAuto.TabStop = true;
        this.radioButtonInterceptAuto.Text = "Au&to";
        this.radioButtonInterceptAuto.UseVisualStyleBackColor = true;
        this.radioButtonInterceptAuto.CheckedChanged += new EventHandler(OnRadioButtonCheckedChanged);

        // radioButtonInterceptManual
        //
        this.radioButtonInterceptManual.AutoSize = true;
        this.radioButtonInterceptManual.Location = new Point(56, 3);
        this.radioButtonInterceptManual.Name = "radioButtonInterceptManual";
        this.radioButtonInterceptManual.Size = new Size(60, 17);
        this.radioButtonInterceptManual.TabIndex = 1;
        this.radioButtonInterceptManual.TabStop = true;
        this.radioButtonInterceptManual.Text = "M&anual";
        this.radioButtonInterceptManual.UseVisualStyleBackColor = true;
        this.radioButtonInterceptManual.CheckedChanged += new EventHandler(OnRadioButtonCheckedChanged);
        
        // textBoxIntercept
        //
        this.textBoxIntercept.Location = new Point(122, 0);
        this.textBoxIntercept.Margin = new Padding(3, 0, 0, 0);
        this.textBoxIntercept.Name = "textBoxIntercept";
        this.textBoxIntercept.Size = new Size(60, 20);
        this.textBoxIntercept.TabIndex = 2;
        
        // tableLayoutPanelDisplay
        //
        this.tableLayoutPanelDisplay.AutoSize = true;
        this.tableLayoutPanelDisplay.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanelDisplay.ColumnCount = 2;
        this.tableLayoutPanelOptions.SetColumnSpan(this.tableLayoutPanelDisplay, 2);
        this.tableLayoutPanelDisplay.ColumnStyles.Add(new ColumnStyle());
        this.tableLayoutPanelDisplay.ColumnStyles.Add(new ColumnStyle());
        this.tableLayoutPanelDisplay.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
        this.tableLayoutPanelDisplay.Controls.Add(this.checkBoxDisplayEquation, 0, 0);
        this.tableLayoutPanelDisplay.Controls.Add(this.checkBoxDisplayRSquared, 1, 0);
        this.tableLayoutPanelDisplay.Location = new Point(3, 55);
        this.tableLayoutPanelDisplay.Name = "tableLayoutPanelDisplay";
        this.tableLayoutPanelDisplay.RowCount = 1;
        this.tableLayoutPanelDisplay.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelDisplay.Size = new Size(252, 23);
        this.tableLayoutPanelDisplay.TabIndex = 4;

        // checkBoxDisplayEquation
        //
        this.checkBoxDisplayEquation.AutoSize = true;
        this.checkBoxDisplayEquation.Location = new Point(3, 3);
        this.checkBoxDisplayEquation.Name = "checkBoxDisplayEquation";
        this.checkBoxDisplayEquation.Size = new Size(104, 17);
        this.checkBoxDisplayEquation.TabIndex = 0;
        this.checkBoxDisplayEquation.Text = "Display &equation";
        this.checkBoxDisplayEquation.UseVisualStyleBackColor = true;
        this.checkBoxDisplayEquation.CheckedChanged += new EventHandler(OnCheckBoxCheckedChanged);

        // checkBoxDisplayRSquared
        //
        this.checkBoxDisplayRSquared.AutoSize = true;
        this.checkBoxDisplayRSquared.Location = new Point(113, 3);
        this.checkBoxDisplayRSquared.Name = "checkBoxDisplayRSquared";
        this.checkBoxDisplayRSquared.Size = new Size(136, 17);
        this.checkBoxDisplayRSquared.TabIndex = 1;
        this.checkBoxDisplayRSquared.Text = "Display &r-squared value";
        this.checkBoxDisplayRSquared.UseVisualStyleBackColor = true;
        this.checkBoxDisplayRSquared.CheckedChanged += new EventHandler(OnCheckBoxCheckedChanged);

        // lineLabelOptions
        //
        this.lineLabelOptions.Dock = DockStyle.Top;
        this.lineLabelOptions.Location = new Point(11, 239);
        this.lineLabelOptions.Name = "lineLabelOptions";
        this.lineLabelOptions.Size = new Size(458, 15);
        this.lineLabelOptions.TabIndex = 4;
        this.lineLabelOptions.Text = "Options";

        // TrendlineOptionsPanel
        //
        this.AutoScaleDimensions = new SizeF(6F, 13F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.Controls.Add(this.tableLayoutPanelMain);
        this.Name = "PanelChartTrendline";
        this.Size = new Size(480, 480);

        this.tableLayoutPanelMain.ResumeLayout(false);
        this.tableLayoutPanelMain.PerformLayout();
        this.tableLayoutPanelOptions.ResumeLayout(false);
        this.tableLayoutPanelOptions.PerformLayout();
        this.tableLayoutPanelName.ResumeLayout(false);
        this.tableLayoutPanelName.PerformLayout();
        this.tableLayoutPanelIntercept.ResumeLayout(false);
        this.tableLayoutPanelIntercept.PerformLayout();
        this.tableLayoutPanelDisplay.ResumeLayout(false);
        this.tableLayoutPanelDisplay.PerformLayout();
        this.tableLayoutPanelTrendlineType.ResumeLayout(false);
        this.tableLayoutPanelTrendlineType.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOrder)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPeriod)).EndInit();
        this.tableLayoutPanelForecast.ResumeLayout(false);
        this.tableLayoutPanelForecast.PerformLayout();

        this.ResumeLayout(false);
    }

    #endregion

    #endregion
}
