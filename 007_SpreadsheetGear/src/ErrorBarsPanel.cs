/*
 * Edits the error bars of one chart series in one direction through a WinForms options panel.
 * SetSeries stores the series and direction and then calls Commit. ApplyChangesCore reads the
 * series' current error bar settings and loads them into the radio buttons, cap check box and text
 * boxes. ExecuteCommand reads those controls back into a FormatErrorBarsCommand: IsValid runs it
 * with exception display turned off, and ApplyValue runs it normally. EnableDisable keeps each
 * control's enabled state in line with the chosen include and type.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using SpreadsheetGear.Commands;
using SpreadsheetGear.Charts;

class ErrorBarsPanel : OptionsPanelBase
{
	#region Private Fields

	/// <summary>
	/// Stays null until SetSeries runs. Series_ChartSeries casts it to ChartSeriesView, so any
	/// member that reads the series needs SetSeries to have been called first.
	/// </summary>
	ISeries _series = null;
	/// <summary>
	/// Selects which error bars are read in ApplyChangesCore and which are written by the command.
	/// </summary>
	ErrorBarDirection _errorBarDirection;

	/// <summary>
	/// The three numeric bindings all use the NonNegative rule, and their values are read only when
	/// their type is selected.
	/// </summary>
	InputValidator _fixedValueTextBox;
	InputValidator _percentTextBox;
	InputValidator _stDevTextBox;
	ControlBinding _customPlusEditManager;
	ControlBinding _customMinusEditManager;

	#endregion

	#region Constructors

	public ErrorBarsPanel() : this(null) {}

	internal ErrorBarsPanel(PanelContext parent)
		: base(parent)
	{
		InitializeComponent();

		_fixedValueTextBox = CreateSliderBinding(_textBoxFixedValue, ValidationRules.NonNegative, 0.0, 0.0);
		_percentTextBox = CreateSliderBinding(_textBoxPercent, ValidationRules.NonNegative, 0.0, 0.0);
		_stDevTextBox = CreateSliderBinding(_textBoxStDev, ValidationRules.NonNegative, 0.0, 0.0);
		// The custom text is read back through ReferenceText in ExecuteCommand.
		_customPlusEditManager = CreateControlBinding(_textBoxCustomPlus, true);
		_customPlusEditManager.ReferenceOnly = true;		
		_customMinusEditManager = CreateControlBinding(_textBoxCustomMinus, true);
		_customMinusEditManager.ReferenceOnly = true;
	}

	#endregion

	#region Internal Methods

	internal override void RefreshEnabled()
	{
		// Uses the validator's CanFormatCharts for the whole panel, then adjusts individual
		// controls.
		Enabled = enableState;

		EnableDisable();
	}

	internal void SetSeries(ISeries series, ErrorBarDirection errorBarDirection)
	{
		_series = series;
		_errorBarDirection = errorBarDirection;
		Commit();
	}

	internal override void ApplyChangesCore()
	{
		ErrorBarInclude errorBarInclude;
		ErrorBarType errorBarType;
		EndStyleCap endStyleCap;
		double value;
		string customPlus, customMinus;
		// Fills the out variables with the series' current settings for _errorBarDirection.
		Series_ChartSeries.GetErrorBars(_errorBarDirection, out errorBarInclude, out errorBarType, out endStyleCap, out value, out customPlus, out customMinus);
		switch (errorBarInclude)
		{
			case ErrorBarInclude.None: _radioButtonNone.Checked = true; break;
			case ErrorBarInclude.PlusValues: _radioButtonPlus.Checked = true; break;
			case ErrorBarInclude.MinusValues: _radioButtonMinus.Checked = true; break;
			case ErrorBarInclude.Both: _radioButtonBoth.Checked = true; break;
		}
		_checkBoxShowCap.Checked = endStyleCap == EndStyleCap.Cap;

		// These start empty so that any type other than Custom clears both custom boxes; a null
		// reference also becomes empty.
		string customPlusStr = "", customMinusStr = "";
		switch (errorBarType)
		{
			case ErrorBarType.FixedValue:
				_radioButtonFixedValue.Checked = true;
				// Only the box for the active type gets the value; the other numeric boxes keep
				// their earlier text.
				_fixedValueTextBox.SetText(value.ToString());
				break;
			case ErrorBarType.Percent:
				_radioButtonPercent.Checked = true;
				_percentTextBox.SetText(value.ToString());
				break;
			case ErrorBarType.StDev:
				_radioButtonStDev.Checked = true;
				_stDevTextBox.SetText(value.ToString());
				break;
			case ErrorBarType.StError:
				_radioButtonStError.Checked = true;
				break;
			case ErrorBarType.Custom:
				_radioButtonCustom.Checked = true;
				if (customPlus != null)
					customPlusStr = customPlus;
				if (customMinus != null)
					customMinusStr = customMinus;
				break;
		}

		_customPlusEditManager.SetText(customPlusStr);
		_customMinusEditManager.SetText(customMinusStr);

		// Validates every binding after loading, including those for unselected types.
		_fixedValueTextBox.Validate();
		_percentTextBox.Validate();
		_stDevTextBox.Validate();
		_customPlusEditManager.Validate();
		_customMinusEditManager.Validate();
	}

	internal override void ApplyValue(object control)
	{
		ErrorBarType errorBarType = GetErrorBarType();
		if (errorBarType == ErrorBarType.Custom)
		{
			// In Custom mode, edits to the custom boxes themselves return at once, skipping both
			// the command and EnableDisable.
			if (control == _textBoxCustomPlus || control == _textBoxCustomMinus)
				return; // Do nothing

			// For other controls in Custom mode, only the binding for the included side is
			// validated: Both validates just the plus binding. None runs the command directly.
			switch (GetErrorBarInclude())
			{
				case ErrorBarInclude.PlusValues:
				case ErrorBarInclude.Both:
					_customPlusEditManager.Validate();
					break;
				case ErrorBarInclude.MinusValues:
					_customMinusEditManager.Validate();
					break;
				case ErrorBarInclude.None:
					ExecuteCommand(false);
					break;
			}
		}
		else
			ExecuteCommand(false);

		EnableDisable();
	}

	internal override bool IsValid(object control)
	{
		bool success = true;
			
		try
		{
			// The command reports success only as a trial; any exception also counts as invalid.
			success = ExecuteCommand(true);
		}
		catch(Exception)
		{
			success = false;
		}

		return success;
	}

	internal override string GetTitle()
	{
		return "Select or enter series error bar options";
	}

	#endregion

	#region Private Properties

	bool enableState
	{
		get {return GetValidator().CanFormatCharts;}
	}

	IChart myIChart {get {return ChartFormatBag.Chart;}}
	Series2 ChartFormatBag {get {return Series_ChartSeries.ChartGroup;}}

	bool customIsMinusVisible
	{
		get
		{
			ErrorBarInclude errorBarInclude = GetErrorBarInclude();
			return errorBarInclude == ErrorBarInclude.MinusValues || errorBarInclude == ErrorBarInclude.Both;
		}
	}

	bool customIsPlusVisible
	{
		get
		{
			ErrorBarInclude errorBarInclude = GetErrorBarInclude();
			return errorBarInclude == ErrorBarInclude.PlusValues || errorBarInclude == ErrorBarInclude.Both;
		}
	}

	ErrorBarInclude GetErrorBarInclude()
	{
		// Both is tested first, and None is the fallback when Both, Plus and Minus are all
		// unchecked.
		return _radioButtonBoth.Checked ? ErrorBarInclude.Both :
			_radioButtonPlus.Checked ? ErrorBarInclude.PlusValues :
			_radioButtonMinus.Checked ? ErrorBarInclude.MinusValues :
			ErrorBarInclude.None;
	}

	ErrorBarType GetErrorBarType()
	{
		// FixedValue is the fallback when none of the other four type buttons is checked.
		return _radioButtonPercent.Checked ? ErrorBarType.Percent :
			_radioButtonStDev.Checked ? ErrorBarType.StDev :
			_radioButtonStError.Checked ? ErrorBarType.StError :
			_radioButtonCustom.Checked ? ErrorBarType.Custom :
			ErrorBarType.FixedValue;
	}

	EndStyleCap GetEndStyleCap()
	{
		return _checkBoxShowCap.Checked ? EndStyleCap.Cap : EndStyleCap.NoCap;
	}

	ISeries Series {get {return _series;}}
	ChartSeriesView Series_ChartSeries {get {return (ChartSeriesView)_series;}}

	void EnableDisable()
	{
		// Choosing None disables every control below the include choice.
		bool enabled = enableState && !_radioButtonNone.Checked;

		_checkBoxShowCap.Enabled = enabled;
		_radioButtonFixedValue.Enabled = enabled;
		_radioButtonPercent.Enabled = enabled;
		_radioButtonStDev.Enabled = enabled;
		_radioButtonStError.Enabled = enabled;
		_radioButtonCustom.Enabled = enabled;

		_textBoxFixedValue.Enabled = enabled && _radioButtonFixedValue.Checked;
		_textBoxPercent.Enabled = enabled && _radioButtonPercent.Checked;
		_textBoxStDev.Enabled = enabled && _radioButtonStDev.Checked;

		// A custom box is enabled only when its side is included. For example, Minus enables the
		// minus box and leaves the plus box disabled.
		_labelCustomPlus.Enabled = enabled && _radioButtonCustom.Checked && customIsPlusVisible;
		_textBoxCustomPlus.Enabled = _labelCustomPlus.Enabled;

		_labelCustomMinus.Enabled = enabled && _radioButtonCustom.Checked && customIsMinusVisible;
		_textBoxCustomMinus.Enabled = _labelCustomMinus.Enabled;
	}

	bool ExecuteCommand(bool suppressException)
	{
		ErrorBarInclude errorBarInclude = GetErrorBarInclude();
		ErrorBarType errorBarType = GetErrorBarType();
		EndStyleCap endStyleCap = GetEndStyleCap();
		// The value stays 0.0 for StError, for Custom and when the include is None; the custom
		// strings stay null unless Custom fills them.
		double value = 0.0;
		string customPlus = null, customMinus = null;

		if (errorBarInclude != ErrorBarInclude.None)
		{
			switch (errorBarType)
			{
				case ErrorBarType.FixedValue:
					errorBarType = ErrorBarType.FixedValue;
					_fixedValueTextBox.Validate();
					// An empty or unparsed box falls back to a default: 1 for fixed, 5 for percent
					// and 1 for standard deviation.
					value = _fixedValueTextBox.HasValue ? _fixedValueTextBox.GetValue() : 1;
					break;
				case ErrorBarType.Percent:
					errorBarType = ErrorBarType.Percent;
					_percentTextBox.Validate();
					value = _percentTextBox.HasValue ? _percentTextBox.GetValue() : 5;
					break;
				case ErrorBarType.StDev:
					errorBarType = ErrorBarType.StDev;
					_stDevTextBox.Validate();
					value = _stDevTextBox.HasValue ? _stDevTextBox.GetValue() : 1;
					break;
				case ErrorBarType.StError:
					errorBarType = ErrorBarType.StError;
					// Just provide dummy arguments for value
					break;
				case ErrorBarType.Custom:
					errorBarType = ErrorBarType.Custom;
					// An empty reference is replaced by "={1}", and the side that is not included
					// stays null. For example, Plus with an empty box sends "={1}" and null.
					if (customIsPlusVisible)
					{
						customPlus = _customPlusEditManager.ReferenceText;
						if (string.IsNullOrEmpty(customPlus))
							customPlus = "={1}";
					}
					if (customIsMinusVisible)
					{
						customMinus = _customMinusEditManager.ReferenceText;
						if (string.IsNullOrEmpty(customMinus))
							customMinus = "={1}";
					}
					break;
			}
		}

		// The command is built even when the include is None, carrying the default values.
		Command command = new ChartCommand.FormatErrorBarsCommand(myIChart, Series, _errorBarDirection, errorBarInclude, errorBarType, endStyleCap, value, customPlus, customMinus);
		// Trial runs from IsValid hide exceptions and return the outcome.
		if (suppressException)
			command.DisplayException = false;

		return ExecuteCommand(command);
	}

	void _control_CheckedChanged(object sender, EventArgs e)
	{
		// The cap check box reports both checking and unchecking, since either state is a change.
		HandleChange(sender);
	}
	
	private void OnChecked(object sender, EventArgs e)
	{
		// A radio switch raises CheckedChanged on the button losing the check and on the one
		// gaining it. Passing on only the newly checked one makes each selection produce one
		// HandleChange.
		if ( ((RadioButton)sender).Checked)
			this.HandleChange(sender);
	}
	#endregion

	#region Windows Form Designer generated code

	protected override void Dispose( bool disposing )
	{
		// Disposes designer components only on an explicit dispose, then lets the base class
		// finish.
		if (disposing && components != null)
			components.Dispose();
		base.Dispose(disposing);
	}

	IContainer components;
	TableLayoutPanel _tableLayoutPanelMain;
	LineLabel _lineLabelErrorValue;
	LineLabel _lineLabelDisplayOptions;
	TableLayoutPanel _tableLayoutPanelDisplayOptions;
	TableLayoutPanel _tableLayoutPanelErrorValue;
	RadioButton _radioButtonFixedValue;
	TextBox _textBoxFixedValue;
	RadioButton _radioButtonPercent;
	TextBox _textBoxPercent;
	RadioButton _radioButtonStDev;
	TextBox _textBoxStDev;
	RadioButton _radioButtonStError;
	RadioButton _radioButtonNone;
	RadioButton _radioButtonPlus;
	RadioButton _radioButtonMinus;
	RadioButton _radioButtonBoth;
	CheckBox _checkBoxShowCap;
	RadioButton _radioButtonCustom;
	TextBox _textBoxCustomPlus;
	TextBox _textBoxCustomMinus;
	Label _labelCustomPlus;
	Label _labelCustomMinus;

	/// <summary>
	/// Lays out the "Display options" group and the "Error value" group. The custom plus and minus
	/// labels and boxes sit in rows 5 and 6, below the Custom radio button.
	/// </summary>
	private void InitializeComponent()
	{
		this._tableLayoutPanelMain = new TableLayoutPanel();
		this._lineLabelErrorValue = new LineLabel();
		this._lineLabelDisplayOptions = new LineLabel();
		this._tableLayoutPanelDisplayOptions = new TableLayoutPanel();
		this._radioButtonNone = new RadioButton();
		this._radioButtonPlus = new RadioButton();
		this._radioButtonMinus = new RadioButton();
		this._radioButtonBoth = new RadioButton();
		this._checkBoxShowCap = new CheckBox();
		this._tableLayoutPanelErrorValue = new TableLayoutPanel();
		this._radioButtonFixedValue = new RadioButton();
		this._textBoxFixedValue = new TextBox();
		this._radioButtonPercent = new RadioButton();
		this._textBoxPercent = new TextBox();
		this._radioButtonStDev = new RadioButton();
		this._textBoxStDev = new TextBox();
		this._radioButtonStError = new RadioButton();
		this._radioButtonCustom = new RadioButton();
		this._textBoxCustomPlus = new TextBox();
		this._labelCustomPlus = new Label();
		this._labelCustomMinus = new Label();
		this._textBoxCustomMinus = new TextBox();
		this._tableLayoutPanelMain.SuspendLayout();
		this._tableLayoutPanelDisplayOptions.SuspendLayout();
		this._tableLayoutPanelErrorValue.SuspendLayout();
		this.SuspendLayout();

		//
		// _tableLayoutPanelMain
		//
		this._tableLayoutPanelMain.ColumnCount = 1;
		this._tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
		this._tableLayoutPanelMain.Controls.Add(_lineLabelErrorValue, 0, 3);
		this._tableLayoutPanelMain.Controls.Add(_lineLabelDisplayOptions, 0, 0);
		this._tableLayoutPanelMain.Controls.Add(_tableLayoutPanelDisplayOptions, 0, 1);
		this._tableLayoutPanelMain.Controls.Add(_tableLayoutPanelErrorValue, 0, 4);
		this._tableLayoutPanelMain.Dock = DockStyle.Fill;
		this._tableLayoutPanelMain.Location = new Point(0, 0);
		this._tableLayoutPanelMain.Margin = new Padding(0);
		this._tableLayoutPanelMain.Name = "tableLayoutPanelMain";
		this._tableLayoutPanelMain.Padding = new Padding(8, 5, 8, 8);
		this._tableLayoutPanelMain.RowCount = 5;
		this._tableLayoutPanelMain.RowStyles.Add(new RowStyle());
		this._tableLayoutPanelMain.RowStyles.Add(new RowStyle());
		this._tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 10F));
		this._tableLayoutPanelMain.RowStyles.Add(new RowStyle());
		this._tableLayoutPanelMain.RowStyles.Add(new RowStyle());
		this._tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
		this._tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
		this._tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
		this._tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
		this._tableLayoutPanelMain.Size = new Size(480, 480);
		this._tableLayoutPanelMain.TabIndex = 0;

		//
		// _lineLabelErrorValue
		//
		this._lineLabelErrorValue.Dock = DockStyle.Top;
		this._lineLabelErrorValue.Location = new Point(11, 167);
		this._lineLabelErrorValue.Name = "lineLabelErrorValue";
		this._lineLabelErrorValue.Size = new Size(458, 15);
		this._lineLabelErrorValue.TabIndex = 2;
		this._lineLabelErrorValue.TabStop = false;
		this._lineLabelErrorValue.Text = "Error value";

		//
		// _lineLabelDisplayOptions
		//
		this._lineLabelDisplayOptions.Dock = DockStyle.Top;
		this._lineLabelDisplayOptions.Location = new Point(11, 8);
		this._lineLabelDisplayOptions.Name = "lineLabelDisplayOptions";
		this._lineLabelDisplayOptions.Size = new Size(458, 15);
		this._lineLabelDisplayOptions.TabIndex = 0;
		this._lineLabelDisplayOptions.TabStop = false;
		this._lineLabelDisplayOptions.Text = "Display options";

		//
		// _tableLayoutPanelDisplayOptions
		//
		this._tableLayoutPanelDisplayOptions.AutoSize = true;
		this._tableLayoutPanelDisplayOptions.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		this._tableLayoutPanelDisplayOptions.ColumnCount = 1;
		this._tableLayoutPanelDisplayOptions.ColumnStyles.Add(new ColumnStyle());
		this._tableLayoutPanelDisplayOptions.Controls.Add(this._radioButtonNone, 0, 0);
		this._tableLayoutPanelDisplayOptions.Controls.Add(this._radioButtonPlus, 0, 1);
		this._tableLayoutPanelDisplayOptions.Controls.Add(this._radioButtonMinus, 0, 2);
		this._tableLayoutPanelDisplayOptions.Controls.Add(this._radioButtonBoth, 0, 3);
		this._tableLayoutPanelDisplayOptions.Controls.Add(this._checkBoxShowCap, 0, 5);
		this._tableLayoutPanelDisplayOptions.Location = new Point(11, 29);
		this._tableLayoutPanelDisplayOptions.Name = "tableLayoutPanelDisplayOptions";
		this._tableLayoutPanelDisplayOptions.RowCount = 6;
		this._tableLayoutPanelDisplayOptions.RowStyles.Add(new RowStyle());
		this._tableLayoutPanelDisplayOptions.RowStyles.Add(new RowStyle());
		this._tableLayoutPanelDisplayOptions.RowStyles.Add(new RowStyle());
		this._tableLayoutPanelDisplayOptions.RowStyles.Add(new RowStyle());
		this._tableLayoutPanelDisplayOptions.RowStyles.Add(new RowStyle(SizeType.Absolute, 7F));
		this._tableLayoutPanelDisplayOptions.RowStyles.Add(new RowStyle());
		this._tableLayoutPanelDisplayOptions.Size = new Size(180, 122);
		this._tableLayoutPanelDisplayOptions.TabIndex = 1;

		//
		// _radioButtonNone
		//
		this._radioButtonNone.AutoSize = true;
		this._radioButtonNone.Location = new Point(3, 3);
		this._radioButtonNone.Name = "radioButtonNone";
		this._radioButtonNone.Size = new Size(51, 17);
		this._radioButtonNone.TabIndex = 0;
		this._radioButtonNone.TabStop = true;
		this._radioButtonNone.Text = "&None";
		this._radioButtonNone.UseVisualStyleBackColor = true;
		this._radioButtonNone.CheckedChanged += new EventHandler(this.OnChecked);

		//
		// _radioButtonPlus
		//
		this._radioButtonPlus.AutoSize = true;
		this._radioButtonPlus.Location = new Point(3, 26);
		this._radioButtonPlus.Name = "radioButtonPlus";
		this._radioButtonPlus.Size = new Size(45, 17);
		this._radioButtonPlus.TabIndex = 1;
		this._radioButtonPlus.TabStop = true;
		this._radioButtonPlus.Text = "P&lus";
		this._radioButtonPlus.UseVisualStyleBackColor = true;
		this._radioButtonPlus.CheckedChanged += new EventHandler(this.OnChecked);

		//
		// _radioButtonMinus
		//
		this._radioButtonMinus.AutoSize = true;
		this._radioButtonMinus.Location = new Point(3, 49);
		this._radioButtonMinus.Name = "radioButtonMinus";
		this._radioButtonMinus.Size = new Size(53, 17);
		this._radioButtonMinus.TabIndex = 2;
		this._radioButtonMinus.TabStop = true;
		this._radioButtonMinus.Text = "&Minus";
		this._radioButtonMinus.UseVisualStyleBackColor = true;
		this._radioButtonMinus.CheckedChanged += new EventHandler(this.OnChecked);

		//
		// _radioButtonBoth
		//
		this._radioButtonBoth.AutoSize = true;
		this._radioButtonBoth.Location = new Point(3, 72);
		this._radioButtonBoth.Name = "radioButtonBoth";
		this._radioButtonBoth.Size = new Size(47, 17);
		this._radioButtonBoth.TabIndex = 3;
		this._radioButtonBoth.TabStop = true;
		this._radioButtonBoth.Text = "&Both";
		this._radioButtonBoth.UseVisualStyleBackColor = true;
		this._radioButtonBoth.CheckedChanged += new EventHandler(this.OnChecked);

		//
		// _checkBoxShowCap
		//
		this._checkBoxShowCap.AutoSize = true;
		this._checkBoxShowCap.Location = new Point(3, 102);
		this._checkBoxShowCap.Name = "checkBoxShowCap";
		this._checkBoxShowCap.Size = new Size(174, 17);
		this._checkBoxShowCap.TabIndex = 4;
		this._checkBoxShowCap.Text = "S&how caps on end of error bars";
		this._checkBoxShowCap.UseVisualStyleBackColor = true;
		this._checkBoxShowCap.CheckedChanged += new EventHandler(this._control_CheckedChanged);


		//
		// _tableLayoutPanelErrorValue
		//
		this._tableLayoutPanelErrorValue.AutoSize = true;
		this._tableLayoutPanelErrorValue.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		this._tableLayoutPanelErrorValue.ColumnCount = 4;
		this._tableLayoutPanelErrorValue.ColumnStyles.Add(new ColumnStyle());
		this._tableLayoutPanelErrorValue.ColumnStyles.Add(new ColumnStyle());
		this._tableLayoutPanelErrorValue.ColumnStyles.Add(new ColumnStyle());
		this._tableLayoutPanelErrorValue.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 40F));
		this._tableLayoutPanelErrorValue.Controls.Add(this._textBoxStDev, 2, 2);
		this._tableLayoutPanelErrorValue.Controls.Add(this._radioButtonStError, 0, 3);
		this._tableLayoutPanelErrorValue.Controls.Add(this._radioButtonStDev, 0, 2);
		this._tableLayoutPanelErrorValue.Controls.Add(this._textBoxPercent, 2, 1);
		this._tableLayoutPanelErrorValue.Controls.Add(this._radioButtonPercent, 0, 1);
		this._tableLayoutPanelErrorValue.Controls.Add(this._textBoxFixedValue, 2, 0);
		this._tableLayoutPanelErrorValue.Controls.Add(this._radioButtonFixedValue, 0, 0);
		this._tableLayoutPanelErrorValue.Controls.Add(this._radioButtonCustom, 0, 5);
		this._tableLayoutPanelErrorValue.Controls.Add(this._textBoxCustomPlus, 2, 5);
		this._tableLayoutPanelErrorValue.Controls.Add(this._labelCustomPlus, 1, 5);
		this._tableLayoutPanelErrorValue.Controls.Add(this._labelCustomMinus, 1, 6);
		this._tableLayoutPanelErrorValue.Controls.Add(this._textBoxCustomMinus, 2, 6);
		this._tableLayoutPanelErrorValue.Location = new Point(11, 188);
		this._tableLayoutPanelErrorValue.Name = "tableLayoutPanelErrorValue";
		this._tableLayoutPanelErrorValue.RowCount = 7;
		this._tableLayoutPanelErrorValue.RowStyles.Add(new RowStyle());
		this._tableLayoutPanelErrorValue.RowStyles.Add(new RowStyle());
		this._tableLayoutPanelErrorValue.RowStyles.Add(new RowStyle());
		this._tableLayoutPanelErrorValue.RowStyles.Add(new RowStyle());
		this._tableLayoutPanelErrorValue.RowStyles.Add(new RowStyle(SizeType.Absolute, 7F));
		this._tableLayoutPanelErrorValue.RowStyles.Add(new RowStyle());
		this._tableLayoutPanelErrorValue.RowStyles.Add(new RowStyle());
		this._tableLayoutPanelErrorValue.Size = new Size(417, 142);
		this._tableLayoutPanelErrorValue.TabIndex = 3;

		//
		// _textBoxFixedValue
		//
		this._textBoxFixedValue.Location = new Point(137, 0);
		this._textBoxFixedValue.Margin = new Padding(3, 0, 0, 0);
		this._textBoxFixedValue.Name = "textBoxFixedValue";
		this._textBoxFixedValue.Size = new Size(74, 20);
		this._textBoxFixedValue.TabIndex = 1;

		//
		// _radioButtonFixedValue
		//
		this._radioButtonFixedValue.AutoSize = true;
		this._tableLayoutPanelErrorValue.SetColumnSpan(this._radioButtonFixedValue, 2);
		this._radioButtonFixedValue.Location = new Point(3, 3);
		this._radioButtonFixedValue.Name = "radioButtonFixedValue";
		this._radioButtonFixedValue.Size = new Size(53, 17);
		this._radioButtonFixedValue.TabIndex = 0;
		this._radioButtonFixedValue.TabStop = true;
		this._radioButtonFixedValue.Text = "&Fixed:";
		this._radioButtonFixedValue.UseVisualStyleBackColor = true;
		this._radioButtonFixedValue.CheckedChanged += new EventHandler(this.OnChecked);

		//
		// _textBoxPercent
		//
		this._textBoxPercent.Location = new Point(137, 23);
		this._textBoxPercent.Margin = new Padding(3, 0, 0, 0);
		this._textBoxPercent.Name = "textBoxPercent";
		this._textBoxPercent.Size = new Size(74, 20);
		this._textBoxPercent.TabIndex = 3;

		//
		// _radioButtonPercent
		//
		this._radioButtonPercent.AutoSize = true;
		this._tableLayoutPanelErrorValue.SetColumnSpan(this._radioButtonPercent, 2);
		this._radioButtonPercent.Location = new Point(3, 26);
		this._radioButtonPercent.Name = "radioButtonPercent";
		this._radioButtonPercent.Size = new Size(65, 17);
		this._radioButtonPercent.TabIndex = 2;
		this._radioButtonPercent.TabStop = true;
		this._radioButtonPercent.Text = "&Percent:";
		this._radioButtonPercent.UseVisualStyleBackColor = true;
		this._radioButtonPercent.CheckedChanged += new EventHandler(this.OnChecked);

		//
		// _textBoxStDev
		//
		this._textBoxStDev.Location = new Point(137, 46);
		this._textBoxStDev.Margin = new Padding(3, 0, 0, 0);
		this._textBoxStDev.Name = "textBoxStDev";
		this._textBoxStDev.Size = new Size(74, 20);
		this._textBoxStDev.TabIndex = 5;

		//
		// _radioButtonStDev
		//
		this._radioButtonStDev.AutoSize = true;
		this._tableLayoutPanelErrorValue.SetColumnSpan(this._radioButtonStDev, 2);
		this._radioButtonStDev.Location = new Point(3, 49);
		this._radioButtonStDev.Name = "radioButtonStDev";
		this._radioButtonStDev.Size = new Size(128, 17);
		this._radioButtonStDev.TabIndex = 4;
		this._radioButtonStDev.TabStop = true;
		this._radioButtonStDev.Text = "&Standard deviation(s):";
		this._radioButtonStDev.UseVisualStyleBackColor = true;
		this._radioButtonStDev.CheckedChanged += new EventHandler(this.OnChecked);

		//
		// _radioButtonStError
		//
		this._radioButtonStError.AutoSize = true;
		this._tableLayoutPanelErrorValue.SetColumnSpan(this._radioButtonStError, 2);
		this._radioButtonStError.Location = new Point(3, 72);
		this._radioButtonStError.Name = "radioButtonStError";
		this._radioButtonStError.Size = new Size(92, 17);
		this._radioButtonStError.TabIndex = 6;
		this._radioButtonStError.TabStop = true;
		this._radioButtonStError.Text = "Standard &error";
		this._radioButtonStError.UseVisualStyleBackColor = true;
		this._radioButtonStError.CheckedChanged += new EventHandler(this.OnChecked);

		//
		// _radioButtonCustom
		//
		this._radioButtonCustom.AutoSize = true;
		this._radioButtonCustom.Location = new Point(3, 102);
		this._radioButtonCustom.Name = "radioButtonCustom";
		this._radioButtonCustom.Size = new Size(60, 17);
		this._radioButtonCustom.TabIndex = 7;
		this._radioButtonCustom.TabStop = true;
		this._radioButtonCustom.Text = "&Custom";
		this._radioButtonCustom.UseVisualStyleBackColor = true;
		this._radioButtonCustom.CheckedChanged += new EventHandler(this.OnChecked);

		//
		// _textBoxCustomPlus
		//
		this._textBoxCustomPlus.Location = new Point(137, 99);
		this._textBoxCustomPlus.Margin = new Padding(3, 0, 0, 0);
		this._textBoxCustomPlus.Name = "textBoxCustomPlus";
		this._textBoxCustomPlus.Size = new Size(240, 20);
		this._textBoxCustomPlus.TabIndex = 9;

		//
		// _labelCustomPlus
		//
		this._labelCustomPlus.Anchor = AnchorStyles.Left;
		this._labelCustomPlus.AutoSize = true;
		this._labelCustomPlus.Location = new Point(90, 104);
		this._labelCustomPlus.Margin = new Padding(24, 0, 3, 0);
		this._labelCustomPlus.Name = "labelCustomPlus";
		this._labelCustomPlus.Size = new Size(30, 13);
		this._labelCustomPlus.TabIndex = 8;
		this._labelCustomPlus.Text = "Pl&us:";

		//
		// _labelCustomMinus
		//
		this._labelCustomMinus.Anchor = AnchorStyles.Left;
		this._labelCustomMinus.AutoSize = true;
		this._labelCustomMinus.Location = new Point(90, 125);
		this._labelCustomMinus.Margin = new Padding(24, 0, 3, 0);
		this._labelCustomMinus.Name = "labelCustomMinus";
		this._labelCustomMinus.Size = new Size(38, 13);
		this._labelCustomMinus.TabIndex = 10;
		this._labelCustomMinus.Text = "M&inus:";

		//
		// _textBoxCustomMinus
		//
		this._textBoxCustomMinus.Location = new Point(137, 122);
		this._textBoxCustomMinus.Margin = new Padding(3, 0, 0, 0);
		this._textBoxCustomMinus.Name = "textBoxCustomMinus";
		this._textBoxCustomMinus.Size = new Size(240, 20);
		this._textBoxCustomMinus.TabIndex = 11;

		//
		// ErrorBarsPanel
		//
		this.AutoScaleDimensions = new SizeF(6F, 13F);
		this.AutoScaleMode = AutoScaleMode.Font;
		this.Controls.Add(this._tableLayoutPanelMain);
		this.Name = "PanelChartSeriesErrorBars";
		this.Size = new Size(480, 480);
		this._tableLayoutPanelMain.ResumeLayout(false);
		this._tableLayoutPanelMain.PerformLayout();
		this._tableLayoutPanelDisplayOptions.ResumeLayout(false);
		this._tableLayoutPanelDisplayOptions.PerformLayout();
		this._tableLayoutPanelErrorValue.ResumeLayout(false);
		this._tableLayoutPanelErrorValue.PerformLayout();
		this.ResumeLayout(false);
		
	}
	#endregion
}
