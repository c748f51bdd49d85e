/*
 * Builds a WinForms options panel for one worksheet. ApplyChangesCore copies the worksheet's
 * display flags, zoom, gridline color, protection, visibility and tab color into the controls, and
 * ApplyValue pushes one changed control back to the worksheet. Designer-wired CheckedChanged and
 * Selected events arrive at OnOptionChanged or OnPickerSelected, which pass the control on to the
 * base class's HandleChange. SetWorksheet must run before any refresh or apply, because the
 * accessors dereference the stored worksheet directly. Display changes go to the worksheet's
 * window info and are mirrored to a separate window that shows it, while protection, visibility
 * and tab color are applied through commands.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using SpreadsheetGear.Commands;
using SpreadsheetGear.Shapes;

internal class WorksheetOptionsPanel : OptionsPanelBase
{
	private SpreadsheetGear.IWorksheet _worksheet;
	/// <summary>
	/// Validator bound to the zoom box, limited to integers from 10 to 400, the same as the box's
	/// Minimum and Maximum. ApplyChangesCore writes its text and ApplyValue reads it back with
	/// GetInt.
	/// </summary>
	private InputValidator _zoomPercent;
	// required for WinForms Designer support
	private System.ComponentModel.IContainer components;
	private System.Windows.Forms.TableLayoutPanel _tableLayoutPanelMain;
	private System.Windows.Forms.TableLayoutPanel _tableLayoutPanelWindowOptions;
	private System.Windows.Forms.CheckBox _checkBoxGridlines;
	private System.Windows.Forms.CheckBox _checkBoxFormulas;
	private System.Windows.Forms.CheckBox _checkBoxHeadings;
	private System.Windows.Forms.CheckBox _checkBoxOutline;
	private System.Windows.Forms.CheckBox _checkBoxZeros;
	private System.Windows.Forms.TableLayoutPanel _tableLayoutPanelProtection;
	private System.Windows.Forms.CheckBox _checkBoxProtectContents;
	private System.Windows.Forms.CheckBox _checkBoxHidden;
	private LineLabel _lineLabelWindowOptions;
	private LineLabel _lineLabelProtection;
	private LineLabel _lineLabelTabOptions;
	private System.Windows.Forms.TableLayoutPanel _tableLayoutPanelTabOptions;
	private System.Windows.Forms.Label _labelTabColor;
	private System.Windows.Forms.Label _labelZoom;
	private System.Windows.Forms.NumericUpDown _numericUpDownZoom;
	private System.Windows.Forms.Label _labelGridlineColor;
	private GridlineColorPicker _gridlineColor;
	private System.Windows.Forms.TableLayoutPanel _tableLayoutPanelGridlineColor;
	private System.Windows.Forms.RadioButton _radioButtonZoom200;
	private System.Windows.Forms.RadioButton _radioButtonZoom100;
	private System.Windows.Forms.RadioButton _radioButtonZoom75;
	private System.Windows.Forms.RadioButton _radioButtonZoom50;
	private System.Windows.Forms.RadioButton _radioButtonZoomCustom;
	private ColorSelector _tabColor;

	public WorksheetOptionsPanel() : this(null)
	{
	}

	internal WorksheetOptionsPanel(PanelContext options) : base(options)
	{
		this.InitializeComponent();
		// The binding has to come after InitializeComponent, because that is where
		// _numericUpDownZoom is created; before it the field is still null.
		_zoomPercent = CreateSliderBinding(_numericUpDownZoom, ValidationRules.Integer, 10d, 400d);
	}

	internal void SetWorksheet(SpreadsheetGear.IWorksheet value)
	{
		_worksheet = value;
		// The field is stored before Commit so that the base class's commit runs against the new
		// worksheet, not the previous one.
		base.Commit();
	}

	internal override void RefreshEnabled()
	{
		base.RefreshEnabled();
		if (this.Enabled)
		{
			// Hide sheet is enabled only while the workbook structure is unprotected. The check
			// runs only when the base call has left the panel enabled.
			_checkBoxHidden.Enabled = !this.GetWorkbook().ProtectStructure;
		}
	}

	internal override void ApplyChangesCore()
	{
		// Each display flag is read back from the worksheet's window info into its checkbox.
		// Setting Checked to a different value raises CheckedChanged, so these writes also reach
		// OnOptionChanged.
		_checkBoxFormulas.Checked = this.GetWindowInfo().DisplayFormulas;
		_checkBoxGridlines.Checked = this.GetWindowInfo().DisplayGridlines;
		_checkBoxHeadings.Checked = this.GetWindowInfo().DisplayHeadings;
		_checkBoxOutline.Checked = this.GetWindowInfo().DisplayOutline;
		_checkBoxZeros.Checked = this.GetWindowInfo().DisplayZeros;
		_checkBoxProtectContents.Checked = _worksheet.ProtectContents;
		_checkBoxHidden.Checked = (_worksheet.Visible == SpreadsheetGear.SheetVisibility.Hidden);
		// The gridline picker is prepared in a fixed order: the color mode and the workbook's
		// colors are supplied before the current gridline color index is passed in.
		_gridlineColor.SetColorMode((EvaluationContext)this.GetWorkbook(), false);
		_gridlineColor.ᜀ(SpreadsheetGear.Drawing.Color.GetDrawingColor(ColorIndexes.ᜌ));
		_gridlineColor.ᜀ(this.GetColors());
		_gridlineColor.ᜁ(false);
		_gridlineColor.ᜀ(this.GetWindowInfo().GridlineColorIndex);
		_tabColor.SetColorMode((EvaluationContext)this.GetWorkbook(), false);
		_tabColor.SetShowAutomatic(false);
		// The tab picker offers no automatic entry and starts from the color spec of the
		// worksheet's tab.
		_tabColor.SetColorSpec(((ISheetLayout)_worksheet.Tab).SelectedTab());
		int zoom = this.GetWindowInfo().Zoom;
		// Only 200, 100, 75 and 50 have a radio button of their own. Checking one of them sets the
		// numeric box through OnOptionChanged. Any other zoom, such as 120, checks Custom and puts
		// "120" into the validator text.
		switch (zoom)
		{
			case 200:
				_radioButtonZoom200.Checked = true;
				break;
			case 100:
				_radioButtonZoom100.Checked = true;
				break;
			case 75:
				_radioButtonZoom75.Checked = true;
				break;
			case 50:
				_radioButtonZoom50.Checked = true;
				break;
			default:
				_radioButtonZoomCustom.Checked = true;
				_zoomPercent.SetText(this.GetWindowInfo().Zoom.ToString());
				break;
		}
		// Validation runs after every branch, whether a preset or a custom zoom was chosen.
		_zoomPercent.Validate();
	}

	// Applies the changed control's value to the worksheet's window info and, where
	// another window shows this worksheet, to that window's info as well.
	// Protection, visibility and tab color changes go through commands.
	internal override void ApplyValue(object source)
	{
		if (source == _numericUpDownZoom)
		{
			// The zoom is taken from the validator's integer, not from the numeric box's decimal
			// Value.
			this.GetWindowInfo().Zoom = _zoomPercent.GetInt();
			// Also need to send the zoom to the window showing the worksheet.
			SpreadsheetGear.IWorksheetWindowInfo _windowInfo = GetActiveWindowInfo();
			if (_windowInfo != null)
				_windowInfo.Zoom = this.GetWindowInfo().Zoom;
		}
		else if (source.Equals(_checkBoxFormulas))
		{
			this.GetWindowInfo().DisplayFormulas = _checkBoxFormulas.Checked;
			SpreadsheetGear.IWorksheetWindowInfo _windowInfo = GetActiveWindowInfo();
			if (_windowInfo != null)
				_windowInfo.DisplayFormulas = this.GetWindowInfo().DisplayFormulas;
		}
		else if (source.Equals(_checkBoxHeadings))
		{
			this.GetWindowInfo().DisplayHeadings = _checkBoxHeadings.Checked;
			SpreadsheetGear.IWorksheetWindowInfo _windowInfo = GetActiveWindowInfo();
			if (_windowInfo != null)
				_windowInfo.DisplayHeadings = this.GetWindowInfo().DisplayHeadings;
		}
		else if (source.Equals(_checkBoxOutline))
		{
			this.GetWindowInfo().DisplayOutline = _checkBoxOutline.Checked;
			SpreadsheetGear.IWorksheetWindowInfo _windowInfo = GetActiveWindowInfo();
			if (_windowInfo != null)
				_windowInfo.DisplayOutline = this.GetWindowInfo().DisplayOutline;
		}
		else if (source.Equals(_checkBoxZeros))
		{
			this.GetWindowInfo().DisplayZeros = _checkBoxZeros.Checked;
			SpreadsheetGear.IWorksheetWindowInfo _windowInfo = GetActiveWindowInfo();
			if (_windowInfo != null)
				_windowInfo.DisplayZeros = this.GetWindowInfo().DisplayZeros;
		}
		else if (source.Equals(_checkBoxGridlines))
		{
			this.GetWindowInfo().DisplayGridlines = _checkBoxGridlines.Checked;
			SpreadsheetGear.IWorksheetWindowInfo _windowInfo = GetActiveWindowInfo();
			if (_windowInfo != null)
				_windowInfo.DisplayGridlines = this.GetWindowInfo().DisplayGridlines;
		}
		else if (source.Equals(_gridlineColor))
		{
			// A gridline color is written only when the picker has a selection; otherwise this
			// event changes nothing.
			if (_gridlineColor.PickerHasSelection())
			{
				this.GetWindowInfo().GridlineColorIndex = _gridlineColor.ᜄ();
				SpreadsheetGear.IWorksheetWindowInfo _windowInfo = GetActiveWindowInfo();
				if (_windowInfo != null)
					_windowInfo.GridlineColorIndex = this.GetWindowInfo().GridlineColorIndex;
			}
		}
		else if (source.Equals(_checkBoxProtectContents))
		{
			// If ExecuteCommand reports failure, the checkbox is reset from the worksheet so it
			// shows the real protection state.
			WorksheetCommands.SetProtectContentsCommand _operation = new WorksheetCommands.SetProtectContentsCommand(_worksheet, _checkBoxProtectContents.Checked);
			if (!base.ExecuteCommand(_operation))
				_checkBoxProtectContents.Checked = _worksheet.ProtectContents;
		}
		else if (source.Equals(_checkBoxHidden))
		{
			// Checked maps to Hidden and unchecked to Visible. If the command fails, the checkbox
			// is reset from the worksheet's actual visibility.
			SpreadsheetGear.SheetVisibility _value = _checkBoxHidden.Checked ? SpreadsheetGear.SheetVisibility.Hidden : SpreadsheetGear.SheetVisibility.Visible;
			SheetCommand.SetVisibilityCommand _operation = new SheetCommand.SetVisibilityCommand(_worksheet, _value);
			if (!base.ExecuteCommand(_operation))
				_checkBoxHidden.Checked = _worksheet.Visible == SpreadsheetGear.SheetVisibility.Hidden;
		}
		else if (source.Equals(_tabColor) && _tabColor.PickerHasSelection)
		{
			// The tab color is sent only when the picker has a selection. The command's result is
			// ignored, so the picker is not reset on failure.
			SheetCommand.SetTabColorCommand operation = new SheetCommand.SetTabColorCommand(_worksheet, _tabColor.GetColorSpec());
			base.ExecuteCommand(operation);
		}
	}

	#region Overrides
	internal override string GetTitle()
	{
		// Until a worksheet is set, the title uses the word "worksheet" in place of a sheet name.
		string worksheetName = (_worksheet != null) ? _worksheet.Name : "worksheet";
		return String.Format("Select worksheet options, or right click {0} for available actions", worksheetName);
	}
	#endregion

	#region EventHandlers
	private void OnOptionChanged(object sender, System.EventArgs e)
	{
		// Preset radio buttons only set the numeric box, for example 75% sets it to 75, and Custom
		// only moves focus to it. Checkboxes reach HandleChange, and so do radio buttons, because
		// they also raise CheckedChanged as they become unchecked.
		if (sender.Equals(_radioButtonZoom200) && _radioButtonZoom200.Checked)
			_numericUpDownZoom.Value = 200;
		else if (sender.Equals(_radioButtonZoom100) && _radioButtonZoom100.Checked)
			_numericUpDownZoom.Value = 100;
		else if (sender.Equals(_radioButtonZoom75) && _radioButtonZoom75.Checked)
			_numericUpDownZoom.Value = 75;
		else if (sender.Equals(_radioButtonZoom50) && _radioButtonZoom50.Checked)
			_numericUpDownZoom.Value = 50;
		else if (sender.Equals(_radioButtonZoomCustom) && _radioButtonZoomCustom.Checked)
			_numericUpDownZoom.Focus();
		else
			base.HandleChange(sender);
	}

	/// <summary>
	/// Both color pickers share this handler; the sender tells which one changed.
	/// </summary>
	private void OnPickerSelected(object sender, System.EventArgs e)
	{
		base.HandleChange(sender);
	}
	#endregion

	#region accessors
	private SpreadsheetGear.IWorkbook GetWorkbook()
	{
		// Throws NullReferenceException if called before SetWorksheet; GetWindowInfo does the
		// same.
		return _worksheet.Workbook;
	}

	private SpreadsheetGear.IColors GetColors()
	{
		// Returns null rather than throwing when the worksheet has no workbook.
		return (this.GetWorkbook() != null) ? this.GetWorkbook().Colors : null;
	}

	private SpreadsheetGear.IWorksheetWindowInfo GetWindowInfo()
	{
		return _worksheet.WindowInfo;
	}

	/// <summary>
	/// Finds the window showing this worksheet and returns its window info when it differs from the worksheet's own.
	/// </summary>
	private SpreadsheetGear.IWorksheetWindowInfo GetActiveWindowInfo()
	{
		SheetWindowMap window = this.GetHost().ᜭ().ᜀ(_worksheet);
		if (window != null)
		{
			SpreadsheetGear.IWorksheetWindowInfo _windowInfo = window.WindowInfo();
			// This is a reference comparison. When the window uses the worksheet's own window
			// info, null is returned, so the caller does not write the same object twice.
			if (_windowInfo != this.GetWindowInfo())
				return _windowInfo;
		}
		return null;
	}
	#endregion

	protected override void Dispose(bool disposing)
	{
		// Owned components are released only on an explicit Dispose, not during finalization.
		if (disposing && (components != null))
			components.Dispose();
		base.Dispose(disposing);
	}
	#region Windows Form Designer generated code
	// required method for WinForms Designer support
	private void InitializeComponent()
	{
			this._tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
			this._tableLayoutPanelWindowOptions = new System.Windows.Forms.TableLayoutPanel();
			this._numericUpDownZoom = new System.Windows.Forms.NumericUpDown();
			this._checkBoxFormulas = new System.Windows.Forms.CheckBox();
			this._radioButtonZoomCustom = new System.Windows.Forms.RadioButton();
			this._radioButtonZoom50 = new System.Windows.Forms.RadioButton();
			this._radioButtonZoom75 = new System.Windows.Forms.RadioButton();
			this._radioButtonZoom100 = new System.Windows.Forms.RadioButton();
			this._radioButtonZoom200 = new System.Windows.Forms.RadioButton();
			this._labelZoom = new System.Windows.Forms.Label();
			this._checkBoxGridlines = new System.Windows.Forms.CheckBox();
			this._checkBoxZeros = new System.Windows.Forms.CheckBox();
			this._checkBoxOutline = new System.Windows.Forms.CheckBox();
			this._checkBoxHeadings = new System.Windows.Forms.CheckBox();
			this._tableLayoutPanelProtection = new System.Windows.Forms.TableLayoutPanel();
			this._checkBoxHidden = new System.Windows.Forms.CheckBox();
			this._checkBoxProtectContents = new System.Windows.Forms.CheckBox();
			this._lineLabelProtection = new LineLabel();
			this._lineLabelTabOptions = new LineLabel();
			this._tableLayoutPanelTabOptions = new System.Windows.Forms.TableLayoutPanel();
			this._labelTabColor = new System.Windows.Forms.Label();
			this._tableLayoutPanelGridlineColor = new System.Windows.Forms.TableLayoutPanel();
			this._gridlineColor = new GridlineColorPicker();
			this._labelGridlineColor = new System.Windows.Forms.Label();
			this._lineLabelWindowOptions = new LineLabel();
			this._tabColor = new ColorSelector();
			this._tableLayoutPanelMain.SuspendLayout();
			this._tableLayoutPanelWindowOptions.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._numericUpDownZoom)).BeginInit();
			this._tableLayoutPanelProtection.SuspendLayout();
			this._tableLayoutPanelTabOptions.SuspendLayout();
			this._tableLayoutPanelGridlineColor.SuspendLayout();
			this.SuspendLayout();
			// 
			// _tableLayoutPanelMain
			// 
			this._tableLayoutPanelMain.ColumnCount = 1;
			this._tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this._tableLayoutPanelMain.Controls.Add(this._tableLayoutPanelWindowOptions, 0, 1);
			this._tableLayoutPanelMain.Controls.Add(this._tableLayoutPanelProtection, 0, 5);
			this._tableLayoutPanelMain.Controls.Add(this._lineLabelProtection, 0, 4);
			this._tableLayoutPanelMain.Controls.Add(this._lineLabelTabOptions, 0, 7);
			this._tableLayoutPanelMain.Controls.Add(this._tableLayoutPanelTabOptions, 0, 8);
			this._tableLayoutPanelMain.Controls.Add(this._tableLayoutPanelGridlineColor, 0, 2);
			this._tableLayoutPanelMain.Controls.Add(this._lineLabelWindowOptions, 0, 0);
			this._tableLayoutPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this._tableLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
			this._tableLayoutPanelMain.Margin = new System.Windows.Forms.Padding(0);
			this._tableLayoutPanelMain.Name = "tableLayoutPanelMain";
			this._tableLayoutPanelMain.Padding = new System.Windows.Forms.Padding(8, 5, 8, 8);
			this._tableLayoutPanelMain.RowCount = 9;
			this._tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 7F));
			this._tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
			this._tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this._tableLayoutPanelMain.Size = new System.Drawing.Size(480, 480);
			this._tableLayoutPanelMain.TabIndex = 0;
			// 
			// _tableLayoutPanelWindowOptions
			// 
			this._tableLayoutPanelWindowOptions.AutoSize = true;
			this._tableLayoutPanelWindowOptions.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._tableLayoutPanelWindowOptions.ColumnCount = 5;
			this._tableLayoutPanelWindowOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this._tableLayoutPanelWindowOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
			this._tableLayoutPanelWindowOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this._tableLayoutPanelWindowOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this._tableLayoutPanelWindowOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this._tableLayoutPanelWindowOptions.Controls.Add(this._numericUpDownZoom, 4, 4);
			this._tableLayoutPanelWindowOptions.Controls.Add(this._checkBoxFormulas, 0, 0);
			this._tableLayoutPanelWindowOptions.Controls.Add(this._radioButtonZoomCustom, 3, 4);
			this._tableLayoutPanelWindowOptions.Controls.Add(this._radioButtonZoom50, 3, 3);
			this._tableLayoutPanelWindowOptions.Controls.Add(this._radioButtonZoom75, 3, 2);
			this._tableLayoutPanelWindowOptions.Controls.Add(this._radioButtonZoom100, 3, 1);
			this._tableLayoutPanelWindowOptions.Controls.Add(this._radioButtonZoom200, 3, 0);
			this._tableLayoutPanelWindowOptions.Controls.Add(this._labelZoom, 2, 0);
			this._tableLayoutPanelWindowOptions.Controls.Add(this._checkBoxGridlines, 0, 4);
			this._tableLayoutPanelWindowOptions.Controls.Add(this._checkBoxZeros, 0, 1);
			this._tableLayoutPanelWindowOptions.Controls.Add(this._checkBoxOutline, 0, 2);
			this._tableLayoutPanelWindowOptions.Controls.Add(this._checkBoxHeadings, 0, 3);
			this._tableLayoutPanelWindowOptions.Location = new System.Drawing.Point(11, 29);
			this._tableLayoutPanelWindowOptions.Name = "tableLayoutPanelWindowOptions";
			this._tableLayoutPanelWindowOptions.RowCount = 5;
			this._tableLayoutPanelWindowOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanelWindowOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanelWindowOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanelWindowOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanelWindowOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanelWindowOptions.Size = new System.Drawing.Size(319, 118);
			this._tableLayoutPanelWindowOptions.TabIndex = 1;
			// 
			// _numericUpDownZoom
			// 
			this._numericUpDownZoom.Increment = new decimal(new int[] {
            5,
            0,
            0,
            0});
			this._numericUpDownZoom.Location = new System.Drawing.Point(266, 95);
			this._numericUpDownZoom.Maximum = new decimal(new int[] {
            400,
            0,
            0,
            0});
			this._numericUpDownZoom.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
			this._numericUpDownZoom.Name = "numericUpDownZoom";
			this._numericUpDownZoom.Size = new System.Drawing.Size(50, 20);
			this._numericUpDownZoom.TabIndex = 11;
			this._numericUpDownZoom.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
			// 
			// _checkBoxFormulas
			// 
			this._checkBoxFormulas.AutoSize = true;
			this._checkBoxFormulas.Location = new System.Drawing.Point(3, 3);
			this._checkBoxFormulas.Name = "checkBoxFormulas";
			this._checkBoxFormulas.Size = new System.Drawing.Size(68, 17);
			this._checkBoxFormulas.TabIndex = 0;
			this._checkBoxFormulas.Text = "&Formulas";
			this._checkBoxFormulas.UseVisualStyleBackColor = true;
			this._checkBoxFormulas.CheckedChanged += this.OnOptionChanged;
			// 
			// _radioButtonZoomCustom
			// 
			this._radioButtonZoomCustom.AutoSize = true;
			this._radioButtonZoomCustom.Location = new System.Drawing.Point(197, 95);
			this._radioButtonZoomCustom.Name = "radioButtonZoomCustom";
			this._radioButtonZoomCustom.Size = new System.Drawing.Size(63, 17);
			this._radioButtonZoomCustom.TabIndex = 10;
			this._radioButtonZoomCustom.TabStop = true;
			this._radioButtonZoomCustom.Text = "C&ustom:";
			this._radioButtonZoomCustom.UseVisualStyleBackColor = true;
			this._radioButtonZoomCustom.CheckedChanged += this.OnOptionChanged;
			// 
			// _radioButtonZoom50
			// 
			this._radioButtonZoom50.AutoSize = true;
			this._radioButtonZoom50.Location = new System.Drawing.Point(197, 72);
			this._radioButtonZoom50.Name = "radioButtonZoom50";
			this._radioButtonZoom50.Size = new System.Drawing.Size(45, 17);
			this._radioButtonZoom50.TabIndex = 9;
			this._radioButtonZoom50.TabStop = true;
			this._radioButtonZoom50.Text = "&50%";
			this._radioButtonZoom50.UseVisualStyleBackColor = true;
			this._radioButtonZoom50.CheckedChanged += this.OnOptionChanged;
			// 
			// _radioButtonZoom75
			// 
			this._radioButtonZoom75.AutoSize = true;
			this._radioButtonZoom75.Location = new System.Drawing.Point(197, 49);
			this._radioButtonZoom75.Name = "radioButtonZoom75";
			this._radioButtonZoom75.Size = new System.Drawing.Size(45, 17);
			this._radioButtonZoom75.TabIndex = 8;
			this._radioButtonZoom75.TabStop = true;
			this._radioButtonZoom75.Text = "&75%";
			this._radioButtonZoom75.UseVisualStyleBackColor = true;
			this._radioButtonZoom75.CheckedChanged += this.OnOptionChanged;
			// 
			// _radioButtonZoom100
			// 
			this._radioButtonZoom100.AutoSize = true;
			this._radioButtonZoom100.Location = new System.Drawing.Point(197, 26);
			this._radioButtonZoom100.Name = "radioButtonZoom100";
			this._radioButtonZoom100.Size = new System.Drawing.Size(51, 17);
			this._radioButtonZoom100.TabIndex = 7;
			this._radioButtonZoom100.TabStop = true;
			this._radioButtonZoom100.Text = "&100%";
			this._radioButtonZoom100.UseVisualStyleBackColor = true;
			this._radioButtonZoom100.CheckedChanged += this.OnOptionChanged;
			// 
			// _radioButtonZoom200
			// 
			this._radioButtonZoom200.AutoSize = true;
			this._radioButtonZoom200.Location = new System.Drawing.Point(197, 3);
			this._radioButtonZoom200.Name = "radioButtonZoom200";
			this._radioButtonZoom200.Size = new System.Drawing.Size(51, 17);
			this._radioButtonZoom200.TabIndex = 6;
			this._radioButtonZoom200.TabStop = true;
			this._radioButtonZoom200.Text = "20&0%";
			this._radioButtonZoom200.UseVisualStyleBackColor = true;
			this._radioButtonZoom200.CheckedChanged += this.OnOptionChanged;
			// 
			// _labelZoom
			// 
			this._labelZoom.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this._labelZoom.AutoSize = true;
			this._labelZoom.Location = new System.Drawing.Point(154, 5);
			this._labelZoom.Name = "labelZoom";
			this._labelZoom.Size = new System.Drawing.Size(37, 13);
			this._labelZoom.TabIndex = 5;
			this._labelZoom.Text = "&Zoom:";
			// 
			// _checkBoxGridlines
			// 
			this._checkBoxGridlines.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this._checkBoxGridlines.AutoSize = true;
			this._checkBoxGridlines.Location = new System.Drawing.Point(3, 96);
			this._checkBoxGridlines.Name = "checkBoxGridlines";
			this._checkBoxGridlines.Size = new System.Drawing.Size(66, 17);
			this._checkBoxGridlines.TabIndex = 4;
			this._checkBoxGridlines.Text = "&Gridlines";
			this._checkBoxGridlines.UseVisualStyleBackColor = true;
			this._checkBoxGridlines.CheckedChanged += this.OnOptionChanged;
			// 
			// _checkBoxZeros
			// 
			this._checkBoxZeros.AutoSize = true;
			this._checkBoxZeros.Location = new System.Drawing.Point(3, 26);
			this._checkBoxZeros.Name = "checkBoxZeros";
			this._checkBoxZeros.Size = new System.Drawing.Size(82, 17);
			this._checkBoxZeros.TabIndex = 1;
			this._checkBoxZeros.Text = "Z&ero values";
			this._checkBoxZeros.UseVisualStyleBackColor = true;
			this._checkBoxZeros.CheckedChanged += this.OnOptionChanged;
			// 
			// _checkBoxOutline
			// 
			this._checkBoxOutline.AutoSize = true;
			this._checkBoxOutline.Location = new System.Drawing.Point(3, 49);
			this._checkBoxOutline.Name = "checkBoxOutline";
			this._checkBoxOutline.Size = new System.Drawing.Size(99, 17);
			this._checkBoxOutline.TabIndex = 2;
			this._checkBoxOutline.Text = "&Outline symbols";
			this._checkBoxOutline.UseVisualStyleBackColor = true;
			this._checkBoxOutline.CheckedChanged += this.OnOptionChanged;
			// 
			// _checkBoxHeadings
			// 
			this._checkBoxHeadings.AutoSize = true;
			this._checkBoxHeadings.Location = new System.Drawing.Point(3, 72);
			this._checkBoxHeadings.Name = "checkBoxHeadings";
			this._checkBoxHeadings.Size = new System.Drawing.Size(135, 17);
			this._checkBoxHeadings.TabIndex = 3;
			this._checkBoxHeadings.Text = "Row && column &headers";
			this._checkBoxHeadings.UseVisualStyleBackColor = true;
			this._checkBoxHeadings.CheckedChanged += this.OnOptionChanged;
			// 
			// _tableLayoutPanelProtection
			// 
			this._tableLayoutPanelProtection.AutoSize = true;
			this._tableLayoutPanelProtection.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._tableLayoutPanelProtection.ColumnCount = 2;
			this._tableLayoutPanelProtection.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this._tableLayoutPanelProtection.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this._tableLayoutPanelProtection.Controls.Add(this._checkBoxHidden, 0, 0);
			this._tableLayoutPanelProtection.Controls.Add(this._checkBoxProtectContents, 0, 0);
			this._tableLayoutPanelProtection.Location = new System.Drawing.Point(11, 214);
			this._tableLayoutPanelProtection.Name = "tableLayoutPanelProtection";
			this._tableLayoutPanelProtection.RowCount = 1;
			this._tableLayoutPanelProtection.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanelProtection.Size = new System.Drawing.Size(222, 23);
			this._tableLayoutPanelProtection.TabIndex = 4;
			// 
			// _checkBoxHidden
			// 
			this._checkBoxHidden.AutoSize = true;
			this._checkBoxHidden.Location = new System.Drawing.Point(142, 3);
			this._checkBoxHidden.Name = "checkBoxHidden";
			this._checkBoxHidden.Size = new System.Drawing.Size(77, 17);
			this._checkBoxHidden.TabIndex = 1;
			this._checkBoxHidden.Text = "H&ide sheet";
			this._checkBoxHidden.UseVisualStyleBackColor = true;
			this._checkBoxHidden.CheckedChanged += this.OnOptionChanged;
			// 
			// _checkBoxProtectContents
			// 
			this._checkBoxProtectContents.AutoSize = true;
			this._checkBoxProtectContents.Location = new System.Drawing.Point(3, 3);
			this._checkBoxProtectContents.Name = "checkBoxProtectContents";
			this._checkBoxProtectContents.Size = new System.Drawing.Size(133, 17);
			this._checkBoxProtectContents.TabIndex = 0;
			this._checkBoxProtectContents.Text = "Pro&tect sheet contents";
			this._checkBoxProtectContents.UseVisualStyleBackColor = true;
			this._checkBoxProtectContents.CheckedChanged += this.OnOptionChanged;
			// 
			// _lineLabelProtection
			// 
			this._lineLabelProtection.Dock = System.Windows.Forms.DockStyle.Top;
			this._lineLabelProtection.Location = new System.Drawing.Point(11, 193);
			this._lineLabelProtection.Name = "lineLabelProtection";
			this._lineLabelProtection.Size = new System.Drawing.Size(458, 15);
			this._lineLabelProtection.TabIndex = 3;
			this._lineLabelProtection.TabStop = false;
			this._lineLabelProtection.Text = "Protection";
			// 
			// _lineLabelTabOptions
			// 
			this._lineLabelTabOptions.Dock = System.Windows.Forms.DockStyle.Top;
			this._lineLabelTabOptions.Location = new System.Drawing.Point(11, 253);
			this._lineLabelTabOptions.Name = "lineLabelTabOptions";
			this._lineLabelTabOptions.Size = new System.Drawing.Size(458, 15);
			this._lineLabelTabOptions.TabIndex = 5;
			this._lineLabelTabOptions.TabStop = false;
			this._lineLabelTabOptions.Text = "Tab options";
			// 
			// _tableLayoutPanelTabOptions
			// 
			this._tableLayoutPanelTabOptions.AutoSize = true;
			this._tableLayoutPanelTabOptions.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._tableLayoutPanelTabOptions.ColumnCount = 2;
			this._tableLayoutPanelTabOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this._tableLayoutPanelTabOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this._tableLayoutPanelTabOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this._tableLayoutPanelTabOptions.Controls.Add(this._labelTabColor, 0, 0);
			this._tableLayoutPanelTabOptions.Controls.Add(this._tabColor, 1, 0);
			this._tableLayoutPanelTabOptions.Location = new System.Drawing.Point(11, 274);
			this._tableLayoutPanelTabOptions.Name = "tableLayoutPanelTabOptions";
			this._tableLayoutPanelTabOptions.RowCount = 1;
			this._tableLayoutPanelTabOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanelTabOptions.Size = new System.Drawing.Size(228, 27);
			this._tableLayoutPanelTabOptions.TabIndex = 6;
			// 
			// _labelTabColor
			// 
			this._labelTabColor.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this._labelTabColor.AutoSize = true;
			this._labelTabColor.Location = new System.Drawing.Point(3, 7);
			this._labelTabColor.Name = "labelTabColor";
			this._labelTabColor.Size = new System.Drawing.Size(55, 13);
			this._labelTabColor.TabIndex = 0;
			this._labelTabColor.Text = "T&ab color:";
			// 
			// _tableLayoutPanelGridlineColor
			// 
			this._tableLayoutPanelGridlineColor.AutoSize = true;
			this._tableLayoutPanelGridlineColor.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._tableLayoutPanelGridlineColor.ColumnCount = 2;
			this._tableLayoutPanelGridlineColor.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this._tableLayoutPanelGridlineColor.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this._tableLayoutPanelGridlineColor.Controls.Add(this._gridlineColor, 1, 0);
			this._tableLayoutPanelGridlineColor.Controls.Add(this._labelGridlineColor, 0, 0);
			this._tableLayoutPanelGridlineColor.Location = new System.Drawing.Point(11, 153);
			this._tableLayoutPanelGridlineColor.Name = "tableLayoutPanelGridlineColor";
			this._tableLayoutPanelGridlineColor.RowCount = 1;
			this._tableLayoutPanelGridlineColor.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanelGridlineColor.Size = new System.Drawing.Size(225, 27);
			this._tableLayoutPanelGridlineColor.TabIndex = 2;
			// 
			// _gridlineColor
			// 
			this._gridlineColor.Location = new System.Drawing.Point(80, 3);
			this._gridlineColor.Name = "colorPickerDropDownGridlines";
			this._gridlineColor.Size = new System.Drawing.Size(142, 21);
			this._gridlineColor.TabIndex = 1;
			this._gridlineColor.Selected += new System.EventHandler(this.OnPickerSelected);
			// 
			// _labelGridlineColor
			// 
			this._labelGridlineColor.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this._labelGridlineColor.AutoSize = true;
			this._labelGridlineColor.Location = new System.Drawing.Point(3, 7);
			this._labelGridlineColor.Name = "labelGridlineColor";
			this._labelGridlineColor.Size = new System.Drawing.Size(71, 13);
			this._labelGridlineColor.TabIndex = 0;
			this._labelGridlineColor.Text = "Gridline &color:";
			// 
			// _lineLabelWindowOptions
			// 
			this._lineLabelWindowOptions.Dock = System.Windows.Forms.DockStyle.Top;
			this._lineLabelWindowOptions.Location = new System.Drawing.Point(11, 8);
			this._lineLabelWindowOptions.Name = "lineLabelWindowOptions";
			this._lineLabelWindowOptions.Size = new System.Drawing.Size(458, 15);
			this._lineLabelWindowOptions.TabIndex = 0;
			this._lineLabelWindowOptions.TabStop = false;
			this._lineLabelWindowOptions.Text = "Window options";
			// 
			// _tabColor
			// 
			this._tabColor.Location = new System.Drawing.Point(64, 3);
			this._tabColor.Name = "colorPickerDropDownTabs";
			this._tabColor.Size = new System.Drawing.Size(161, 21);
			this._tabColor.TabIndex = 2;
			this._tabColor.Text = "themeColorPickerDropDown1";
			this._tabColor.Selected += new System.EventHandler(this.OnPickerSelected);
			// 
			// PanelWorksheet
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._tableLayoutPanelMain);
			this.Name = "PanelWorksheet";
			this.Size = new System.Drawing.Size(480, 480);
			this._tableLayoutPanelMain.ResumeLayout(false);
			this._tableLayoutPanelMain.PerformLayout();
			this._tableLayoutPanelWindowOptions.ResumeLayout(false);
			this._tableLayoutPanelWindowOptions.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._numericUpDownZoom)).EndInit();
			this._tableLayoutPanelProtection.ResumeLayout(false);
			this._tableLayoutPanelProtection.PerformLayout();
			this._tableLayoutPanelTabOptions.ResumeLayout(false);
			this._tableLayoutPanelTabOptions.PerformLayout();
			this._tableLayoutPanelGridlineColor.ResumeLayout(false);
			this._tableLayoutPanelGridlineColor.PerformLayout();
			this.ResumeLayout(false);

	}
	#endregion
}
