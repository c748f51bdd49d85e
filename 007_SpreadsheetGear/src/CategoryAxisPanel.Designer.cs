internal class CategoryAxisPanel : OptionsPanelBase {
    private SpreadsheetGear.Charts.IAxis axis;
    private InputValidator tickMarkSpacingValidator;
    private InputValidator tickLabelSpacingValidator;
    private InputValidator crossesAtValidator;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanelMain;
    private LineLabel lineLabelDisplayOptions;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanelOptions2;
    private System.Windows.Forms.CheckBox checkBoxHasAxis;
    private System.Windows.Forms.CheckBox checkBoxHasMajorGridlines;
    private System.Windows.Forms.CheckBox checkBoxReversed;
    private LineLabel lineLabelScale;
    private System.Windows.Forms.Label labelMajorTickMark;
    private System.Windows.Forms.Label labelTickLabelPosition;
    private System.Windows.Forms.ComboBox comboBoxMajorTickMark;
    private System.Windows.Forms.ComboBox comboBoxTickLabelPosition;
    private System.Windows.Forms.Label labelTickMarkSpacing;
    private System.Windows.Forms.Label labelTickLabelSpacing;
    private System.Windows.Forms.RadioButton radioButtonTickLabelSpacingAuto;
    private System.Windows.Forms.RadioButton radioButtonTickLabelSpacingManual;
    private System.Windows.Forms.TextBox textBoxTickMarkSpacing;
    private System.Windows.Forms.TextBox textBoxTickLabelSpacing;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanelCrosses;
    private System.Windows.Forms.RadioButton radioButtonCrossesAuto;
    private System.Windows.Forms.RadioButton radioButtonCrossesMax;
    private System.Windows.Forms.RadioButton radioButtonCrossesCustom;
    private System.Windows.Forms.TextBox textBoxCrosses;
    private LineLabel lineLabelCrosses;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanelOptions;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanelDisplayOptions;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanelTickLabelSpacing;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanelScale;
    private System.Windows.Forms.CheckBox checkBoxCrossBetween;
    private System.Windows.Forms.RadioButton radioButtonCrossesMin;
    private System.Windows.Forms.CheckBox checkBoxHasMinorGridlines;
    private System.Windows.Forms.ComboBox comboBoxMinorTickMark;
    private System.Windows.Forms.Label labelMinorTickMark;

    public CategoryAxisPanel()
        : this(null)
    {
    }

    internal CategoryAxisPanel(PanelContext context)
        : base(context)
    {
        this.InitializeComponent();
        double minimum = 1.0;
        double maximum = 2147483646.0;
        this.tickMarkSpacingValidator = base.CreateSliderBinding(this.textBoxTickMarkSpacing, ValidationRules.Integer, minimum, maximum);
        this.tickLabelSpacingValidator = base.CreateSliderBinding(this.textBoxTickLabelSpacing, ValidationRules.Integer, minimum, maximum);
        this.crossesAtValidator = base.CreateSliderBinding(this.textBoxCrosses, ValidationRules.Ranged, minimum, maximum);
    }

    internal override void RefreshEnabled()
    {
        this.Enabled = this.IsEditable();
        this.UpdateEnabledState();
    }

    internal void SetAxis(SpreadsheetGear.Charts.IAxis value)
    {
        this.axis = value;
        base.Commit();
    }

    internal override void ApplyChangesCore()
    {
        this.checkBoxHasAxis.Checked = this.GetAxisAdapter().HasAxis();
        this.checkBoxHasMajorGridlines.Checked = this.GetAxis().HasMajorGridlines;
        this.checkBoxHasMinorGridlines.Checked = this.GetAxis().HasMinorGridlines;
        this.checkBoxReversed.Checked = this.GetAxis().ReversePlotOrder;
        this.comboBoxMajorTickMark.SelectedIndex = (int)this.GetAxis().MajorTickMark;
        this.comboBoxMinorTickMark.SelectedIndex = (int)this.GetAxis().MinorTickMark;
        this.comboBoxTickLabelPosition.SelectedIndex = (int)this.GetAxis().TickLabelPosition;
        this.tickMarkSpacingValidator.SetText(this.GetAxis().TickMarkSpacing.ToString());
        this.tickLabelSpacingValidator.SetText(this.GetAxis().TickLabelSpacing.ToString());
        if (this.GetAxis().TickLabelSpacingIsAuto)
        {
            this.radioButtonTickLabelSpacingAuto.Checked = true;
        }
        else
        {
            this.radioButtonTickLabelSpacingManual.Checked = true;
        }
        this.crossesAtValidator.SetText(this.GetAxis().CrossesAt.ToString());
        switch (this.GetAxis().Crosses)
        {
            case SpreadsheetGear.Charts.AxisCrosses.Automatic:
                this.radioButtonCrossesAuto.Checked = true;
                break;
            case SpreadsheetGear.Charts.AxisCrosses.Maximum:
                this.radioButtonCrossesMax.Checked = true;
                break;
            case SpreadsheetGear.Charts.AxisCrosses.Minimum:
                this.radioButtonCrossesMin.Checked = true;
                break;
            case SpreadsheetGear.Charts.AxisCrosses.Custom:
                this.radioButtonCrossesCustom.Checked = true;
                break;
        }
        if (this.CanCrossBetween())
        {
            this.checkBoxCrossBetween.Checked = this.GetAxis().AxisBetweenCategories;
        }
        this.tickMarkSpacingValidator.Validate();
        this.tickLabelSpacingValidator.Validate();
        this.crossesAtValidator.Validate();
    }

    internal override void ApplyValue(object sender)
    {
        bool isHasAxis = sender == this.checkBoxHasAxis;
        bool isMajorGridlines = sender == this.checkBoxHasMajorGridlines;
        bool isMinorGridlines = sender == this.checkBoxHasMinorGridlines;
        bool isReversed = sender == this.checkBoxReversed;
        bool isMajorTickMark = sender == this.comboBoxMajorTickMark;
        bool isMinorTickMark = sender == this.comboBoxMinorTickMark;
        bool isTickLabelPosition = sender == this.comboBoxTickLabelPosition;
        bool isTickMarkSpacing = sender == this.textBoxTickMarkSpacing;
        bool isTickLabelSpacing = sender == this.radioButtonTickLabelSpacingAuto || sender == this.radioButtonTickLabelSpacingManual || sender == this.textBoxTickLabelSpacing;
        bool isCrosses = sender == this.radioButtonCrossesAuto || sender == this.radioButtonCrossesMax || sender == this.radioButtonCrossesMin || sender == this.radioButtonCrossesCustom || sender == this.textBoxCrosses;
        bool isCrossBetween = sender == this.checkBoxCrossBetween;
        if (isHasAxis || isMajorGridlines || isMinorGridlines || isReversed || isMajorTickMark || isMinorTickMark || isTickLabelPosition)
        {
            ChartCommand.AxisOptionsCommand command = new ChartCommand.AxisOptionsCommand(this.GetChart(), this.GetAxis());
            if (isHasAxis)
            {
                command.SetHasAxis(this.checkBoxHasAxis.Checked);
            }
            else
            {
                if (isMajorGridlines)
                {
                    command.SetMajorGridlines(this.checkBoxHasMajorGridlines.Checked);
                }
                else
                {
                    if (isMinorGridlines)
                    {
                        command.SetMinorGridlines(this.checkBoxHasMinorGridlines.Checked);
                    }
                    else
                    {
                        if (isReversed)
                        {
                            command.SetReversePlotOrder(this.checkBoxReversed.Checked);
                        }
                        else
                        {
                            if (isMajorTickMark)
                            {
                                command.SetMajorTickMark((SpreadsheetGear.Charts.TickMark)this.comboBoxMajorTickMark.SelectedIndex);
                            }
                            else
                            {
                                if (isMinorTickMark)
                                {
                                    command.SetMinorTickMark((SpreadsheetGear.Charts.TickMark)this.comboBoxMinorTickMark.SelectedIndex);
                                }
                                else
                                {
                                    if (isTickLabelPosition)
                                    {
                                        command.SetTickLabelPosition((SpreadsheetGear.Charts.TickLabelPosition)this.comboBoxTickLabelPosition.SelectedIndex);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            base.ExecuteCommand(command);
        }
        else
        {
            if (isTickMarkSpacing || isTickLabelSpacing)
            {
                ChartCommand.AxisCategoryScaleCommand command = new ChartCommand.AxisCategoryScaleCommand(this.GetChart(), this.GetAxis());
                if (isTickMarkSpacing)
                {
                    this.tickMarkSpacingValidator.Validate();
                    command.SetTickMarkSpacing(this.tickMarkSpacingValidator.GetInt());
                }
                if (isTickLabelSpacing)
                {
                    this.tickLabelSpacingValidator.Validate();
                    command.SetTickLabelSpacing(this.tickLabelSpacingValidator.GetInt(), this.radioButtonTickLabelSpacingAuto.Checked);
                }
                base.ExecuteCommand(command);
                this.UpdateEnabledState();
            }
            else
            {
                if (isCrosses || isCrossBetween)
                {
                    this.crossesAtValidator.Validate();
                    SpreadsheetGear.Charts.AxisCrosses crosses;
                    if (this.radioButtonCrossesAuto.Checked)
                    {
                        crosses = SpreadsheetGear.Charts.AxisCrosses.Automatic;
                    }
                    else
                    {
                        if (this.radioButtonCrossesMax.Checked)
                        {
                            crosses = SpreadsheetGear.Charts.AxisCrosses.Maximum;
                        }
                        else
                        {
                            if (this.radioButtonCrossesMin.Checked)
                            {
                                crosses = SpreadsheetGear.Charts.AxisCrosses.Minimum;
                            }
                            else
                            {
                                crosses = SpreadsheetGear.Charts.AxisCrosses.Custom;
                            }
                        }
                    }
                    double crossesAt = this.crossesAtValidator.GetValue();
                    ChartCommand.AxisCrossesCommand command = new ChartCommand.AxisCrossesCommand(this.GetChart(), this.GetAxis(), crosses, crossesAt);
                    if (isCrossBetween)
                    {
                        command.SetBetweenCategories(this.checkBoxCrossBetween.Checked);
                    }
                    base.ExecuteCommand(command);
                    this.UpdateEnabledState();
                }
            }
        }
    }

    internal override string GetTitle()
    {
        return "Select or enter category axis options";
    }

    private SpreadsheetGear.Charts.IAxis GetAxis()
    {
        return this.axis;
    }

    private AxisAdapter GetAxisAdapter()
    {
        return (AxisAdapter)(object)this.axis;
    }

    private SpreadsheetGear.Charts.IChart GetChart()
    {
        return this.GetAxisSettings();
    }

    private AxisSettings GetAxisSettings()
    {
        return this.GetAxisAdapter().GetChart();
    }

    private bool IsEditable()
    {
        return this.GetValidator().CanFormatCharts;
    }

    private bool CanCrossBetween()
    {
        return this.GetAxisAdapter().GetGroup().SupportsCrossBetween() && this.GetAxisAdapter().GetCrossingAxis(false).IsValueAxis();
    }

    private void UpdateEnabledState()
    {
        bool editable = this.IsEditable();
        this.textBoxTickLabelSpacing.Enabled = this.radioButtonTickLabelSpacingManual.Checked & editable;
        this.textBoxCrosses.Enabled = this.radioButtonCrossesCustom.Checked & editable;
        this.checkBoxCrossBetween.Visible = this.CanCrossBetween();
    }

    private void OnComboBoxSelectedIndexChanged(object sender, System.EventArgs e)
    {
        base.HandleChange(sender);
    }

    private void OnRadioButtonCheckedChanged(object sender, System.EventArgs e)
    {
        if (((System.Windows.Forms.RadioButton)sender).Checked)
        {
            base.HandleChange(sender);
        }
    }

    private void OnCheckBoxCheckedChanged(object sender, System.EventArgs e)
    {
        base.HandleChange(sender);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && this.components != null)
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
        this.tableLayoutPanelCrosses = new System.Windows.Forms.TableLayoutPanel();
        this.radioButtonCrossesAuto = new System.Windows.Forms.RadioButton();
        this.checkBoxCrossBetween = new System.Windows.Forms.CheckBox();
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
        this.checkBoxReversed = new System.Windows.Forms.CheckBox();
        this.checkBoxHasMinorGridlines = new System.Windows.Forms.CheckBox();
        this.tableLayoutPanelOptions2 = new System.Windows.Forms.TableLayoutPanel();
        this.comboBoxMinorTickMark = new System.Windows.Forms.ComboBox();
        this.comboBoxTickLabelPosition = new System.Windows.Forms.ComboBox();
        this.comboBoxMajorTickMark = new System.Windows.Forms.ComboBox();
        this.labelTickLabelPosition = new System.Windows.Forms.Label();
        this.labelMajorTickMark = new System.Windows.Forms.Label();
        this.labelMinorTickMark = new System.Windows.Forms.Label();
        this.tableLayoutPanelScale = new System.Windows.Forms.TableLayoutPanel();
        this.labelTickMarkSpacing = new System.Windows.Forms.Label();
        this.labelTickLabelSpacing = new System.Windows.Forms.Label();
        this.textBoxTickMarkSpacing = new System.Windows.Forms.TextBox();
        this.tableLayoutPanelTickLabelSpacing = new System.Windows.Forms.TableLayoutPanel();
        this.radioButtonTickLabelSpacingAuto = new System.Windows.Forms.RadioButton();
        this.radioButtonTickLabelSpacingManual = new System.Windows.Forms.RadioButton();
        this.textBoxTickLabelSpacing = new System.Windows.Forms.TextBox();
        this.tableLayoutPanelMain.SuspendLayout();
        this.tableLayoutPanelCrosses.SuspendLayout();
        this.tableLayoutPanelDisplayOptions.SuspendLayout();
        this.tableLayoutPanelOptions.SuspendLayout();
        this.tableLayoutPanelOptions2.SuspendLayout();
        this.tableLayoutPanelScale.SuspendLayout();
        this.tableLayoutPanelTickLabelSpacing.SuspendLayout();
        this.SuspendLayout();
        //
        // tableLayoutPanelMain
        //
        this.tableLayoutPanelMain.ColumnCount = 1;
        this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100f));
        this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelCrosses, 0, 7);
        this.tableLayoutPanelMain.Controls.Add(this.lineLabelCrosses, 0, 6);
        this.tableLayoutPanelMain.Controls.Add(this.lineLabelScale, 0, 3);
        this.tableLayoutPanelMain.Controls.Add(this.lineLabelDisplayOptions, 0, 0);
        this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelDisplayOptions, 0, 1);
        this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelScale, 0, 4);
        this.tableLayoutPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tableLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
        this.tableLayoutPanelMain.Margin = new System.Windows.Forms.Padding(0);
        this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
        this.tableLayoutPanelMain.Padding = new System.Windows.Forms.Padding(8, 5, 8, 8);
        this.tableLayoutPanelMain.RowCount = 8;
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5f));
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5f));
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelMain.Size = new System.Drawing.Size(480, 480);
        this.tableLayoutPanelMain.TabIndex = 0;
        //
        // tableLayoutPanelCrosses
        //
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
        this.tableLayoutPanelCrosses.Controls.Add(this.checkBoxCrossBetween, 0, 1);
        this.tableLayoutPanelCrosses.Controls.Add(this.radioButtonCrossesMin, 1, 0);
        this.tableLayoutPanelCrosses.Controls.Add(this.radioButtonCrossesMax, 2, 0);
        this.tableLayoutPanelCrosses.Controls.Add(this.radioButtonCrossesCustom, 3, 0);
        this.tableLayoutPanelCrosses.Controls.Add(this.textBoxCrosses, 4, 0);
        this.tableLayoutPanelCrosses.Location = new System.Drawing.Point(11, 237);
        this.tableLayoutPanelCrosses.Name = "tableLayoutPanelCrosses";
        this.tableLayoutPanelCrosses.RowCount = 2;
        this.tableLayoutPanelCrosses.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelCrosses.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelCrosses.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20f));
        this.tableLayoutPanelCrosses.Size = new System.Drawing.Size(409, 46);
        this.tableLayoutPanelCrosses.TabIndex = 5;
        //
        // radioButtonCrossesAuto
        //
        this.radioButtonCrossesAuto.AutoSize = true;
        this.radioButtonCrossesAuto.Location = new System.Drawing.Point(3, 3);
        this.radioButtonCrossesAuto.Name = "radioButtonCrossesAuto";
        this.radioButtonCrossesAuto.Size = new System.Drawing.Size(47, 17);
        this.radioButtonCrossesAuto.TabIndex = 0;
        this.radioButtonCrossesAuto.TabStop = true;
        this.radioButtonCrossesAuto.Text = "Aut&o";
        this.radioButtonCrossesAuto.UseVisualStyleBackColor = true;
        this.radioButtonCrossesAuto.CheckedChanged += new System.EventHandler(this.OnRadioButtonCheckedChanged);
        //
        // checkBoxCrossBetween
        //
        this.checkBoxCrossBetween.AutoSize = true;
        this.tableLayoutPanelCrosses.SetColumnSpan(this.checkBoxCrossBetween, 5);
        this.checkBoxCrossBetween.Location = new System.Drawing.Point(3, 26);
        this.checkBoxCrossBetween.Name = "checkBoxCrossBetween";
        this.checkBoxCrossBetween.Size = new System.Drawing.Size(180, 17);
        this.checkBoxCrossBetween.TabIndex = 5;
        this.checkBoxCrossBetween.Text = "Axis crosses &between categories";
        this.checkBoxCrossBetween.UseVisualStyleBackColor = true;
        this.checkBoxCrossBetween.CheckedChanged += new System.EventHandler(this.OnCheckBoxCheckedChanged);
        //
        // radioButtonCrossesMin
        //
        this.radioButtonCrossesMin.AutoSize = true;
        this.radioButtonCrossesMin.Location = new System.Drawing.Point(56, 3);
        this.radioButtonCrossesMin.Name = "radioButtonCrossesMin";
        this.radioButtonCrossesMin.Size = new System.Drawing.Size(66, 17);
        this.radioButtonCrossesMin.TabIndex = 1;
        this.radioButtonCrossesMin.TabStop = true;
        this.radioButtonCrossesMin.Text = "M&inimum";
        this.radioButtonCrossesMin.UseVisualStyleBackColor = true;
        this.radioButtonCrossesMin.CheckedChanged += new System.EventHandler(this.OnRadioButtonCheckedChanged);
        //
        // radioButtonCrossesMax
        //
        this.radioButtonCrossesMax.AutoSize = true;
        this.radioButtonCrossesMax.Location = new System.Drawing.Point(128, 3);
        this.radioButtonCrossesMax.Name = "radioButtonCrossesMax";
        this.radioButtonCrossesMax.Size = new System.Drawing.Size(69, 17);
        this.radioButtonCrossesMax.TabIndex = 2;
        this.radioButtonCrossesMax.TabStop = true;
        this.radioButtonCrossesMax.Text = "Ma&ximum";
        this.radioButtonCrossesMax.UseVisualStyleBackColor = true;
        this.radioButtonCrossesMax.CheckedChanged += new System.EventHandler(this.OnRadioButtonCheckedChanged);
        //
        // radioButtonCrossesCustom
        //
        this.radioButtonCrossesCustom.AutoSize = true;
        this.radioButtonCrossesCustom.Location = new System.Drawing.Point(203, 3);
        this.radioButtonCrossesCustom.Name = "radioButtonCrossesCustom";
        this.radioButtonCrossesCustom.Size = new System.Drawing.Size(60, 17);
        this.radioButtonCrossesCustom.TabIndex = 3;
        this.radioButtonCrossesCustom.TabStop = true;
        this.radioButtonCrossesCustom.Text = "&Custom";
        this.radioButtonCrossesCustom.UseVisualStyleBackColor = true;
        this.radioButtonCrossesCustom.CheckedChanged += new System.EventHandler(this.OnRadioButtonCheckedChanged);
        //
        // textBoxCrosses
        //
        this.textBoxCrosses.Location = new System.Drawing.Point(269, 0);
        this.textBoxCrosses.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
        this.textBoxCrosses.Name = "textBoxCrosses";
        this.textBoxCrosses.Size = new System.Drawing.Size(100, 20);
        this.textBoxCrosses.TabIndex = 4;
        //
        // lineLabelCrosses
        //
        this.lineLabelCrosses.Dock = System.Windows.Forms.DockStyle.Top;
        this.lineLabelCrosses.Location = new System.Drawing.Point(11, 216);
        this.lineLabelCrosses.Name = "lineLabelCrosses";
        this.lineLabelCrosses.Size = new System.Drawing.Size(458, 15);
        this.lineLabelCrosses.TabIndex = 4;
        this.lineLabelCrosses.TabStop = false;
        this.lineLabelCrosses.Text = "Axis crosses";
        //
        // lineLabelScale
        //
        this.lineLabelScale.Dock = System.Windows.Forms.DockStyle.Top;
        this.lineLabelScale.Location = new System.Drawing.Point(11, 132);
        this.lineLabelScale.Name = "lineLabelScale";
        this.lineLabelScale.Size = new System.Drawing.Size(458, 15);
        this.lineLabelScale.TabIndex = 2;
        this.lineLabelScale.TabStop = false;
        this.lineLabelScale.Text = "Category scale";
        //
        // lineLabelDisplayOptions
        //
        this.lineLabelDisplayOptions.Dock = System.Windows.Forms.DockStyle.Top;
        this.lineLabelDisplayOptions.Location = new System.Drawing.Point(11, 8);
        this.lineLabelDisplayOptions.Name = "lineLabelDisplayOptions";
        this.lineLabelDisplayOptions.Size = new System.Drawing.Size(458, 15);
        this.lineLabelDisplayOptions.TabIndex = 0;
        this.lineLabelDisplayOptions.TabStop = false;
        this.lineLabelDisplayOptions.Text = "Display options";
        //
        // tableLayoutPanelDisplayOptions
        //
        this.tableLayoutPanelDisplayOptions.AutoSize = true;
        this.tableLayoutPanelDisplayOptions.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanelDisplayOptions.ColumnCount = 2;
        this.tableLayoutPanelDisplayOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelDisplayOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelDisplayOptions.Controls.Add(this.tableLayoutPanelOptions, 0, 0);
        this.tableLayoutPanelDisplayOptions.Controls.Add(this.tableLayoutPanelOptions2, 1, 0);
        this.tableLayoutPanelDisplayOptions.Location = new System.Drawing.Point(8, 26);
        this.tableLayoutPanelDisplayOptions.Margin = new System.Windows.Forms.Padding(0);
        this.tableLayoutPanelDisplayOptions.Name = "tableLayoutPanelDisplayOptions";
        this.tableLayoutPanelDisplayOptions.RowCount = 1;
        this.tableLayoutPanelDisplayOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelDisplayOptions.Size = new System.Drawing.Size(319, 98);
        this.tableLayoutPanelDisplayOptions.TabIndex = 1;
        //
        // tableLayoutPanelOptions
        //
        this.tableLayoutPanelOptions.AutoSize = true;
        this.tableLayoutPanelOptions.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanelOptions.ColumnCount = 1;
        this.tableLayoutPanelOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelOptions.Controls.Add(this.checkBoxHasAxis, 0, 0);
        this.tableLayoutPanelOptions.Controls.Add(this.checkBoxHasMajorGridlines, 0, 1);
        this.tableLayoutPanelOptions.Controls.Add(this.checkBoxReversed, 0, 3);
        this.tableLayoutPanelOptions.Controls.Add(this.checkBoxHasMinorGridlines, 0, 2);
        this.tableLayoutPanelOptions.Location = new System.Drawing.Point(3, 3);
        this.tableLayoutPanelOptions.Name = "tableLayoutPanelOptions";
        this.tableLayoutPanelOptions.RowCount = 4;
        this.tableLayoutPanelOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelOptions.Size = new System.Drawing.Size(100, 92);
        this.tableLayoutPanelOptions.TabIndex = 0;
        //
        // checkBoxHasAxis
        //
        this.checkBoxHasAxis.AutoSize = true;
        this.checkBoxHasAxis.Location = new System.Drawing.Point(3, 3);
        this.checkBoxHasAxis.Name = "checkBoxHasAxis";
        this.checkBoxHasAxis.Size = new System.Drawing.Size(74, 17);
        this.checkBoxHasAxis.TabIndex = 0;
        this.checkBoxHasAxis.Text = "&Show axis";
        this.checkBoxHasAxis.UseVisualStyleBackColor = true;
        this.checkBoxHasAxis.CheckedChanged += new System.EventHandler(this.OnCheckBoxCheckedChanged);
        //
        // checkBoxHasMajorGridlines
        //
        this.checkBoxHasMajorGridlines.AutoSize = true;
        this.checkBoxHasMajorGridlines.Location = new System.Drawing.Point(3, 26);
        this.checkBoxHasMajorGridlines.Name = "checkBoxHasMajorGridlines";
        this.checkBoxHasMajorGridlines.Size = new System.Drawing.Size(93, 17);
        this.checkBoxHasMajorGridlines.TabIndex = 1;
        this.checkBoxHasMajorGridlines.Text = "Major gridlin&es";
        this.checkBoxHasMajorGridlines.UseVisualStyleBackColor = true;
        this.checkBoxHasMajorGridlines.CheckedChanged += new System.EventHandler(this.OnCheckBoxCheckedChanged);
        //
        // checkBoxReversed
        //
        this.checkBoxReversed.AutoSize = true;
        this.checkBoxReversed.Location = new System.Drawing.Point(3, 72);
        this.checkBoxReversed.Name = "checkBoxReversed";
        this.checkBoxReversed.Size = new System.Drawing.Size(94, 17);
        this.checkBoxReversed.TabIndex = 3;
        this.checkBoxReversed.Text = "&Reverse scale";
        this.checkBoxReversed.UseVisualStyleBackColor = true;
        this.checkBoxReversed.CheckedChanged += new System.EventHandler(this.OnCheckBoxCheckedChanged);
        //
        // checkBoxHasMinorGridlines
        //
        this.checkBoxHasMinorGridlines.AutoSize = true;
        this.checkBoxHasMinorGridlines.Location = new System.Drawing.Point(3, 49);
        this.checkBoxHasMinorGridlines.Name = "checkBoxHasMinorGridlines";
        this.checkBoxHasMinorGridlines.Size = new System.Drawing.Size(93, 17);
        this.checkBoxHasMinorGridlines.TabIndex = 2;
        this.checkBoxHasMinorGridlines.Text = "Minor gri&dlines";
        this.checkBoxHasMinorGridlines.UseVisualStyleBackColor = true;
        this.checkBoxHasMinorGridlines.CheckedChanged += new System.EventHandler(this.OnCheckBoxCheckedChanged);
        //
        // tableLayoutPanelOptions2
        //
        this.tableLayoutPanelOptions2.AutoSize = true;
        this.tableLayoutPanelOptions2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanelOptions2.ColumnCount = 2;
        this.tableLayoutPanelOptions2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelOptions2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelOptions2.Controls.Add(this.comboBoxMinorTickMark, 1, 1);
        this.tableLayoutPanelOptions2.Controls.Add(this.comboBoxTickLabelPosition, 1, 2);
        this.tableLayoutPanelOptions2.Controls.Add(this.comboBoxMajorTickMark, 1, 0);
        this.tableLayoutPanelOptions2.Controls.Add(this.labelTickLabelPosition, 0, 2);
        this.tableLayoutPanelOptions2.Controls.Add(this.labelMajorTickMark, 0, 0);
        this.tableLayoutPanelOptions2.Controls.Add(this.labelMinorTickMark, 0, 1);
        this.tableLayoutPanelOptions2.Location = new System.Drawing.Point(109, 3);
        this.tableLayoutPanelOptions2.Name = "tableLayoutPanelOptions2";
        this.tableLayoutPanelOptions2.RowCount = 3;
        this.tableLayoutPanelOptions2.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelOptions2.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelOptions2.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelOptions2.Size = new System.Drawing.Size(207, 81);
        this.tableLayoutPanelOptions2.TabIndex = 1;
        //
        // comboBoxMinorTickMark
        //
        this.comboBoxMinorTickMark.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.comboBoxMinorTickMark.FormattingEnabled = true;
        this.comboBoxMinorTickMark.Items.AddRange(new object[] { "None", "Inside", "Outside", "Cross" });
        this.comboBoxMinorTickMark.Location = new System.Drawing.Point(104, 30);
        this.comboBoxMinorTickMark.Name = "comboBoxMinorTickMark";
        this.comboBoxMinorTickMark.Size = new System.Drawing.Size(100, 21);
        this.comboBoxMinorTickMark.TabIndex = 3;
        this.comboBoxMinorTickMark.SelectedIndexChanged += new System.EventHandler(this.OnComboBoxSelectedIndexChanged);
        //
        // comboBoxTickLabelPosition
        //
        this.comboBoxTickLabelPosition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.comboBoxTickLabelPosition.FormattingEnabled = true;
        this.comboBoxTickLabelPosition.Items.AddRange(new object[] { "None", "Low", "High", "Next to Axis" });
        this.comboBoxTickLabelPosition.Location = new System.Drawing.Point(104, 57);
        this.comboBoxTickLabelPosition.Name = "comboBoxTickLabelPosition";
        this.comboBoxTickLabelPosition.Size = new System.Drawing.Size(100, 21);
        this.comboBoxTickLabelPosition.TabIndex = 5;
        this.comboBoxTickLabelPosition.SelectedIndexChanged += new System.EventHandler(this.OnComboBoxSelectedIndexChanged);
        //
        // comboBoxMajorTickMark
        //
        this.comboBoxMajorTickMark.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.comboBoxMajorTickMark.FormattingEnabled = true;
        this.comboBoxMajorTickMark.Items.AddRange(new object[] { "None", "Inside", "Outside", "Cross" });
        this.comboBoxMajorTickMark.Location = new System.Drawing.Point(104, 3);
        this.comboBoxMajorTickMark.Name = "comboBoxMajorTickMark";
        this.comboBoxMajorTickMark.Size = new System.Drawing.Size(100, 21);
        this.comboBoxMajorTickMark.TabIndex = 1;
        this.comboBoxMajorTickMark.SelectedIndexChanged += new System.EventHandler(this.OnComboBoxSelectedIndexChanged);
        //
        // labelTickLabelPosition
        //
        this.labelTickLabelPosition.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.labelTickLabelPosition.AutoSize = true;
        this.labelTickLabelPosition.Location = new System.Drawing.Point(3, 61);
        this.labelTickLabelPosition.Name = "labelTickLabelPosition";
        this.labelTickLabelPosition.Size = new System.Drawing.Size(95, 13);
        this.labelTickLabelPosition.TabIndex = 4;
        this.labelTickLabelPosition.Text = "Tick label &position:";
        //
        // labelMajorTickMark
        //
        this.labelMajorTickMark.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.labelMajorTickMark.AutoSize = true;
        this.labelMajorTickMark.Location = new System.Drawing.Point(3, 7);
        this.labelMajorTickMark.Name = "labelMajorTickMark";
        this.labelMajorTickMark.Size = new System.Drawing.Size(87, 13);
        this.labelMajorTickMark.TabIndex = 0;
        this.labelMajorTickMark.Text = "Major tic&k marks:";
        //
        // labelMinorTickMark
        //
        this.labelMinorTickMark.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.labelMinorTickMark.AutoSize = true;
        this.labelMinorTickMark.Location = new System.Drawing.Point(3, 34);
        this.labelMinorTickMark.Name = "labelMinorTickMark";
        this.labelMinorTickMark.Size = new System.Drawing.Size(87, 13);
        this.labelMinorTickMark.TabIndex = 2;
        this.labelMinorTickMark.Text = "Minor tic&k marks:";
        //
        // tableLayoutPanelScale
        //
        this.tableLayoutPanelScale.AutoSize = true;
        this.tableLayoutPanelScale.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanelScale.ColumnCount = 2;
        this.tableLayoutPanelScale.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelScale.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelScale.Controls.Add(this.labelTickMarkSpacing, 0, 0);
        this.tableLayoutPanelScale.Controls.Add(this.labelTickLabelSpacing, 0, 1);
        this.tableLayoutPanelScale.Controls.Add(this.textBoxTickMarkSpacing, 1, 0);
        this.tableLayoutPanelScale.Controls.Add(this.tableLayoutPanelTickLabelSpacing, 1, 1);
        this.tableLayoutPanelScale.Location = new System.Drawing.Point(11, 153);
        this.tableLayoutPanelScale.Name = "tableLayoutPanelScale";
        this.tableLayoutPanelScale.RowCount = 2;
        this.tableLayoutPanelScale.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelScale.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelScale.Size = new System.Drawing.Size(378, 52);
        this.tableLayoutPanelScale.TabIndex = 3;
        //
        // labelTickMarkSpacing
        //
        this.labelTickMarkSpacing.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.labelTickMarkSpacing.AutoSize = true;
        this.labelTickMarkSpacing.Location = new System.Drawing.Point(3, 6);
        this.labelTickMarkSpacing.Name = "labelTickMarkSpacing";
        this.labelTickMarkSpacing.Size = new System.Drawing.Size(107, 13);
        this.labelTickMarkSpacing.TabIndex = 0;
        this.labelTickMarkSpacing.Text = "Tick mark &frequency:";
        //
        // labelTickLabelSpacing
        //
        this.labelTickLabelSpacing.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.labelTickLabelSpacing.AutoSize = true;
        this.labelTickLabelSpacing.Location = new System.Drawing.Point(3, 32);
        this.labelTickLabelSpacing.Name = "labelTickLabelSpacing";
        this.labelTickLabelSpacing.Size = new System.Drawing.Size(106, 13);
        this.labelTickLabelSpacing.TabIndex = 2;
        this.labelTickLabelSpacing.Text = "Tick label frequency:";
        //
        // textBoxTickMarkSpacing
        //
        this.textBoxTickMarkSpacing.Location = new System.Drawing.Point(116, 3);
        this.textBoxTickMarkSpacing.Name = "textBoxTickMarkSpacing";
        this.textBoxTickMarkSpacing.Size = new System.Drawing.Size(100, 20);
        this.textBoxTickMarkSpacing.TabIndex = 1;
        //
        // tableLayoutPanelTickLabelSpacing
        //
        this.tableLayoutPanelTickLabelSpacing.AutoSize = true;
        this.tableLayoutPanelTickLabelSpacing.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanelTickLabelSpacing.ColumnCount = 4;
        this.tableLayoutPanelTickLabelSpacing.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelTickLabelSpacing.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelTickLabelSpacing.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelTickLabelSpacing.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40f));
        this.tableLayoutPanelTickLabelSpacing.Controls.Add(this.radioButtonTickLabelSpacingAuto, 0, 0);
        this.tableLayoutPanelTickLabelSpacing.Controls.Add(this.radioButtonTickLabelSpacingManual, 1, 0);
        this.tableLayoutPanelTickLabelSpacing.Controls.Add(this.textBoxTickLabelSpacing, 2, 0);
        this.tableLayoutPanelTickLabelSpacing.Location = new System.Drawing.Point(113, 26);
        this.tableLayoutPanelTickLabelSpacing.Margin = new System.Windows.Forms.Padding(0);
        this.tableLayoutPanelTickLabelSpacing.Name = "tableLayoutPanelTickLabelSpacing";
        this.tableLayoutPanelTickLabelSpacing.RowCount = 1;
        this.tableLayoutPanelTickLabelSpacing.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelTickLabelSpacing.Size = new System.Drawing.Size(265, 26);
        this.tableLayoutPanelTickLabelSpacing.TabIndex = 3;
        //
        // radioButtonTickLabelSpacingAuto
        //
        this.radioButtonTickLabelSpacingAuto.AutoSize = true;
        this.radioButtonTickLabelSpacingAuto.Location = new System.Drawing.Point(3, 3);
        this.radioButtonTickLabelSpacingAuto.Name = "radioButtonTickLabelSpacingAuto";
        this.radioButtonTickLabelSpacingAuto.Size = new System.Drawing.Size(47, 17);
        this.radioButtonTickLabelSpacingAuto.TabIndex = 0;
        this.radioButtonTickLabelSpacingAuto.TabStop = true;
        this.radioButtonTickLabelSpacingAuto.Text = "&Auto";
        this.radioButtonTickLabelSpacingAuto.UseVisualStyleBackColor = true;
        this.radioButtonTickLabelSpacingAuto.CheckedChanged += new System.EventHandler(this.OnRadioButtonCheckedChanged);
        //
        // radioButtonTickLabelSpacingManual
        //
        this.radioButtonTickLabelSpacingManual.AutoSize = true;
        this.radioButtonTickLabelSpacingManual.Location = new System.Drawing.Point(56, 3);
        this.radioButtonTickLabelSpacingManual.Name = "radioButtonTickLabelSpacingManual";
        this.radioButtonTickLabelSpacingManual.Size = new System.Drawing.Size(60, 17);
        this.radioButtonTickLabelSpacingManual.TabIndex = 1;
        this.radioButtonTickLabelSpacingManual.TabStop = true;
        this.radioButtonTickLabelSpacingManual.Text = "&Manual";
        this.radioButtonTickLabelSpacingManual.UseVisualStyleBackColor = true;
        this.radioButtonTickLabelSpacingManual.CheckedChanged += new System.EventHandler(this.OnRadioButtonCheckedChanged);
        //
        // textBoxTickLabelSpacing
        //
        this.textBoxTickLabelSpacing.Location = new System.Drawing.Point(122, 3);
        this.textBoxTickLabelSpacing.Name = "textBoxTickLabelSpacing";
        this.textBoxTickLabelSpacing.Size = new System.Drawing.Size(100, 20);
        this.textBoxTickLabelSpacing.TabIndex = 2;
        //
        // PanelChartAxisCategory
        //
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.tableLayoutPanelMain);
        this.Name = "PanelChartAxisCategory";
        this.Size = new System.Drawing.Size(480, 480);
        this.tableLayoutPanelMain.ResumeLayout(false);
        this.tableLayoutPanelMain.PerformLayout();
        this.tableLayoutPanelCrosses.ResumeLayout(false);
        this.tableLayoutPanelCrosses.PerformLayout();
        this.tableLayoutPanelDisplayOptions.ResumeLayout(false);
        this.tableLayoutPanelDisplayOptions.PerformLayout();
        this.tableLayoutPanelOptions.ResumeLayout(false);
        this.tableLayoutPanelOptions.PerformLayout();
        this.tableLayoutPanelOptions2.ResumeLayout(false);
        this.tableLayoutPanelOptions2.PerformLayout();
        this.tableLayoutPanelScale.ResumeLayout(false);
        this.tableLayoutPanelScale.PerformLayout();
        this.tableLayoutPanelTickLabelSpacing.ResumeLayout(false);
        this.tableLayoutPanelTickLabelSpacing.PerformLayout();
        this.ResumeLayout(false);
    }
}
