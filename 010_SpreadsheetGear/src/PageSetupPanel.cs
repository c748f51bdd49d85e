/*
 * Lets the user edit the page setup of a SpreadsheetGear printable object (orientation, zoom or
 * fit-to-pages scaling, and first page number) and print or preview it. The _printable field is
 * the shared state behind every path: SetPrintable stores it, RefreshContent copies its page setup
 * into the controls, and ApplyValue writes one changed control back to it. Radio-button changes
 * are handed to the base class's RunOperation with the changed control as the argument. The four
 * numeric inputs are read and written only through range bindings built in the constructor.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using SpreadsheetGear;

internal class PageSetupPanel : CommandHostControl
{
	#region Constructors

	/// <summary>
	/// Chains to the owner constructor with a null PanelHost.
	/// </summary>
	public PageSetupPanel() : this(null) { }

	internal PageSetupPanel(PanelHost owner) : base(owner)
	{
		InitializeComponent();
		// The bindings must be created after InitializeComponent because they wrap controls that
		// it creates. Zoom is limited to 10 to 400, the same range the designer sets on the
		// spinner. Fit-to-pages is limited to 0 to 32767, and the first page number to 0 to 65535.
		_numericUpDownZoomManager = CreateRangeBinding(
			_numericUpDownZoom,
			Bounds2.Normal,
			10d,
			400d);
		_numericUpDownFitToPagesWideManager = CreateRangeBinding(
			_numericUpDownFitToPagesWide,
			Bounds2.Normal,
			0d,
			(double)Int16.MaxValue);
		_numericUpDownFitToPagesTallManager = CreateRangeBinding(
			_numericUpDownFitToPagesTall,
			Bounds2.Normal,
			0d,
			(double)Int16.MaxValue);
		_textBoxFirstPageNumberManager = CreateRangeBinding(_textBoxFirstPageNumber,
			Bounds2.Normal,
			(double)UInt16.MinValue,
			(double)UInt16.MaxValue);
	}

	#endregion

	#region Overridden Protected Methods

	internal override void UpdateEnabledState()
	{
		base.UpdateEnabledState();
		// The panel is disabled when no printable is set, even if the base class enabled it.
		this.Enabled &= HavePageSetup;
		// This reads Enabled after the line above has adjusted it. Scaling is also disabled when
		// the target is a chart, so for a chart only orientation and options can be edited.
		_tableLayoutPanelScaling.Enabled = Enabled && !(_printable is SpreadsheetGear.Charts.IChart);
	}

	#endregion

	#region Internal Methods

	/// <summary>
	/// Initialize the dialog to use corresponding SpreadsheetGear object
	/// </summary>
	/// <param name="printable">An instance of SpreadsheetGear object which implements IPrintable interface</param>
	internal void SetPrintable(SpreadsheetGear.IPrintable printable)
	{
		_printable = printable;
		// The target is stored before the guarded run because HavePageSetup and PageSetup read
		// _printable.
		RunWithBusyGuard();
	}//end: SetPrintable

	/// <summary>
	/// Initialize the dialog items by corresponding PageSetup object from the SpreadsheetGear object
	/// which has been assigned to the variable SpreadsheetGear when user initialize the dialog.
	/// PageSetup is used to configure the page settings for printing.
	/// </summary>
	internal override void RefreshContent()
	{
		PageOrientation orientation;
		bool fitToPages;
		int zoom, fitToPagesWide, fitToPagesTall, firstPageNumber;
		// With no printable, the controls show portrait, zoom 100, 1 page wide by 1 tall, and
		// first page 1 while the panel is disabled.
		if (HavePageSetup)
		{
			orientation = PageSetup.Orientation;
			fitToPages = PageSetup.FitToPages;
			zoom = PageSetup.Zoom;
			fitToPagesWide = PageSetup.FitToPagesWide;
			fitToPagesTall = PageSetup.FitToPagesTall;
			firstPageNumber = PageSetup.FirstPageNumber;
		}//end: if (HavePageSetup)
		else
		{
			orientation = PageOrientation.Portrait;
			fitToPages = false;
			zoom = 100;
			firstPageNumber = fitToPagesTall = fitToPagesWide = 1;
		}//else:

		// Initialize the page radio buttons for page orientation
		switch (orientation)
		{
			// An orientation other than these two leaves both radio buttons as they were.
			case PageOrientation.Portrait:
				_radioButtonPortrait.Checked = true;
				break;
			case PageOrientation.Landscape:
				_radioButtonLandscape.Checked = true;
				break;
		}//end: switch (orientation)

		// True for the FitWide&FitTall option, false to have Zoom applied to print
		if (fitToPages)
			_radioButtonFitToPages.Checked = true;
		else
			_radioButtonZoom.Checked = true;

		// Values go in as text through the bindings rather than straight into the controls, so the
		// range checks done by OK below apply to them.
		_numericUpDownZoomManager.SetTextValue(zoom.ToString());
		_numericUpDownFitToPagesWideManager.SetTextValue(fitToPagesWide.ToString());
		_numericUpDownFitToPagesTallManager.SetTextValue(fitToPagesTall.ToString());
		_textBoxFirstPageNumberManager.SetTextValue(firstPageNumber.ToString());
		// Because we updated the text values programatically, we call OK to ensure
		// that values are constrained to min/max values (like for zoom, which has a value of 10)
		_numericUpDownZoomManager.OK();
		_numericUpDownFitToPagesWideManager.OK();
		_numericUpDownFitToPagesTallManager.OK();
		_textBoxFirstPageNumberManager.OK();
	}//end: RefreshContent

	/// <summary>
	/// Change the value of PageSetup object according to checkbox click event.
	/// If the control is PageOrientation, call corresponding method from the PageSetup 
	/// object.
	/// </summary>
	/// <param name="control">The changed object</param>
	internal override void ApplyValue(object control)
	{
		if (HavePageSetup)
		{
			// Only the PageSetup property tied to the passed control is written. Any other control
			// is ignored, and nothing is written when no printable is set.
			if (control == _numericUpDownZoom)
				PageSetup.Zoom = _numericUpDownZoomManager.GetIntValue();
			else if (control == _numericUpDownFitToPagesWide)
				PageSetup.FitToPagesWide = _numericUpDownFitToPagesWideManager.GetIntValue();
			else if (control == _numericUpDownFitToPagesTall)
				PageSetup.FitToPagesTall = _numericUpDownFitToPagesTallManager.GetIntValue();
			else if (control == _textBoxFirstPageNumber)
				PageSetup.FirstPageNumber = _textBoxFirstPageNumberManager.GetIntValue();
			else if (control == _radioButtonZoom || control == _radioButtonFitToPages)
			{
				// The value is taken from the current Checked states rather than from which button
				// sent the event, so both buttons of a pair firing CheckedChanged write the same
				// result. If neither button is checked, nothing is written.
				if (_radioButtonZoom.Checked)
					PageSetup.FitToPages = false;
				else if (_radioButtonFitToPages.Checked)
					PageSetup.FitToPages = true;
			}//end: if (control == _radioButtonZoom || control == _radioButtonFitToPages)
			else if (control == _radioButtonPortrait ||
					 control == _radioButtonLandscape)
			{
				// Orientation follows the same rule as scaling, written from whichever button is
				// currently checked.
				if (_radioButtonPortrait.Checked)
					PageSetup.Orientation = PageOrientation.Portrait;
				else if (_radioButtonLandscape.Checked)
					PageSetup.Orientation = PageOrientation.Landscape;
			}//end: else if (control == _radioButtonPortrait || ...)
		}//end: if (HavePageSetup)
	}//end: ApplyValue

	#endregion

	#region Perperties

	/// <summary>
	/// Returns the text shown in the Help panel for this page
	/// </summary>
	internal override string GetStatusText()
	{
		return "Select or enter page setup options";
	}//end: GetStatusText 		

	#endregion

	#region Private Methods

	/// <summary>
	/// Whether there is a printable object to read the page setup from
	/// </summary>
	private bool HavePageSetup
	{
		// Every read and write in the panel is gated on this check.
		get { return (_printable != null); }
	}//end:  HavePageSetup

	/// <summary>
	/// The PageSetup of the printable object
	/// </summary>
	private IPageSetup PageSetup
	{
		// The page setup is fetched again through the helper on each access, never cached, so it
		// always follows the current _printable.
		get{ return SpreadsheetUiHelpers.GetPageSetup(_printable); }
	}//end: PageSetup

	#region Event Handlers

	/// <summary>
	/// Event handler for the radio buttons, applies the changed option
	/// </summary>
	private void RadioButtonCheckedChanged(object sender, EventArgs e)
	{
		// The sender is passed on as the control that ApplyValue compares against.
		RunOperation(sender);
	}//end: RadioButtonCheckedChanged

	/// <summary>
	/// Event handler for print button, prints the spreadsheetgear object
	/// </summary>
	private void _buttonPrint_Click(object sender, EventArgs e)
	{
		// Print and preview pass the same _printable to PrintItem with opposite flag pairs.
		PrintItem(_printable, false, true);
	}//end: _buttonPrint_Click

	/// <summary>
	/// Event handler for print preview button, previews the spreadsheetgear object
	/// to be print
	/// </summary>
	private void _buttonPrintPreview_Click(object sender, EventArgs e)
	{
		PrintItem(_printable, true, false);
	}//end: _buttonPrintPreview_Click

	#endregion

	#endregion

	#region Dispose

	protected override void Dispose(bool disposing)
	{
		// The designer container is released before the base class disposes the child controls.
		if (disposing && (components != null))
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}// end: Dispose method

	#endregion

	#region Private Variables

	/// <summary>
	/// the variable to store the data which can be printed with SpreadsheetGear print
	/// </summary>
	private IPrintable _printable;

        /// <summary>
        /// Each binding pairs one input control with its limits; RefreshContent fills it with
        /// SetTextValue and OK, and ApplyValue reads it with GetIntValue.
        /// </summary>
        private AngleBinding _numericUpDownZoomManager;
        private AngleBinding _numericUpDownFitToPagesWideManager;
        private AngleBinding _numericUpDownFitToPagesTallManager;
        private AngleBinding _textBoxFirstPageNumberManager;

	#endregion

	#region UI Code Here
	private System.ComponentModel.IContainer components = null;
	private System.Windows.Forms.TableLayoutPanel _tableLayoutPanelMain;
	private LineLabel _lineLabelOrientation;
	private System.Windows.Forms.TableLayoutPanel _tableLayoutPanelOrientation;
	private System.Windows.Forms.RadioButton _radioButtonPortrait;
	private System.Windows.Forms.RadioButton _radioButtonLandscape;
	private LineLabel _lineLabelScaling;
	private System.Windows.Forms.TableLayoutPanel _tableLayoutPanelScaling;
	private System.Windows.Forms.RadioButton _radioButtonZoom;
	private System.Windows.Forms.RadioButton _radioButtonFitToPages;
	private System.Windows.Forms.Label _labelWide;
	private LineLabel _lineLabelOptions;
	private System.Windows.Forms.TableLayoutPanel _tableLayoutPanelOptions;
	private System.Windows.Forms.Label _labelFirstPageNumber;
	private System.Windows.Forms.TextBox _textBoxFirstPageNumber;
	private System.Windows.Forms.TableLayoutPanel _tableLayoutPanelPrint;
	private System.Windows.Forms.Button _buttonPrint;
	private System.Windows.Forms.Button _buttonPrintPreview;
	private System.Windows.Forms.NumericUpDown _numericUpDownFitToPagesWide;
	private System.Windows.Forms.NumericUpDown _numericUpDownFitToPagesTall;
	private System.Windows.Forms.NumericUpDown _numericUpDownZoom;
	private System.Windows.Forms.Label _labelTall;

	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		this._tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
		this._lineLabelOrientation = new LineLabel();
		this._tableLayoutPanelOrientation = new System.Windows.Forms.TableLayoutPanel();
		this._radioButtonPortrait = new System.Windows.Forms.RadioButton();
		this._radioButtonLandscape = new System.Windows.Forms.RadioButton();
		this._lineLabelScaling = new LineLabel();
		this._radioButtonZoom = new System.Windows.Forms.RadioButton();
		this._tableLayoutPanelScaling = new System.Windows.Forms.TableLayoutPanel();
		this._radioButtonFitToPages = new System.Windows.Forms.RadioButton();
		this._labelWide = new System.Windows.Forms.Label();
		this._numericUpDownFitToPagesWide = new System.Windows.Forms.NumericUpDown();
		this._numericUpDownZoom = new System.Windows.Forms.NumericUpDown();
		this._numericUpDownFitToPagesTall = new System.Windows.Forms.NumericUpDown();
		this._labelTall = new System.Windows.Forms.Label();
		this._lineLabelOptions = new LineLabel();
		this._tableLayoutPanelOptions = new System.Windows.Forms.TableLayoutPanel();
		this._labelFirstPageNumber = new System.Windows.Forms.Label();
		this._textBoxFirstPageNumber = new System.Windows.Forms.TextBox();
		this._tableLayoutPanelPrint = new System.Windows.Forms.TableLayoutPanel();
		this._buttonPrint = new System.Windows.Forms.Button();
		this._buttonPrintPreview = new System.Windows.Forms.Button();
		this._tableLayoutPanelMain.SuspendLayout();
		this._tableLayoutPanelOrientation.SuspendLayout();
		this._tableLayoutPanelScaling.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)(this._numericUpDownFitToPagesWide)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this._numericUpDownZoom)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this._numericUpDownFitToPagesTall)).BeginInit();
		this._tableLayoutPanelOptions.SuspendLayout();
		this._tableLayoutPanelPrint.SuspendLayout();
		this.SuspendLayout();
		// 
		// tableLayoutPanelMain
		// 
		this._tableLayoutPanelMain.ColumnCount = 3;
		this._tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
		this._tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 5F));
		this._tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this._tableLayoutPanelMain.Controls.Add(this._lineLabelOrientation, 0, 0);
		this._tableLayoutPanelMain.Controls.Add(this._tableLayoutPanelOrientation, 0, 1);
		this._tableLayoutPanelMain.Controls.Add(this._lineLabelScaling, 0, 3);
		this._tableLayoutPanelMain.Controls.Add(this._tableLayoutPanelScaling, 0, 4);
		this._tableLayoutPanelMain.Controls.Add(this._lineLabelOptions, 0, 6);
		this._tableLayoutPanelMain.Controls.Add(this._tableLayoutPanelOptions, 0, 7);
		this._tableLayoutPanelMain.Controls.Add(this._tableLayoutPanelPrint, 2, 0);
		this._tableLayoutPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
		this._tableLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
		this._tableLayoutPanelMain.Margin = new System.Windows.Forms.Padding(0);
		this._tableLayoutPanelMain.MinimumSize = new System.Drawing.Size(372, 220);
		this._tableLayoutPanelMain.Name = "tableLayoutPanelMain";
		this._tableLayoutPanelMain.Padding = new System.Windows.Forms.Padding(8, 5, 8, 8);
		this._tableLayoutPanelMain.RowCount = 8;
		this._tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this._tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this._tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
		this._tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this._tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this._tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
		this._tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this._tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this._tableLayoutPanelMain.Size = new System.Drawing.Size(480, 480);
		this._tableLayoutPanelMain.TabIndex = 0;
		// 
		// lineLabelOrientation
		// 
		this._lineLabelOrientation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
					| System.Windows.Forms.AnchorStyles.Right)));
		this._lineLabelOrientation.Location = new System.Drawing.Point(11, 8);
		this._lineLabelOrientation.Name = "lineLabelOrientation";
		this._lineLabelOrientation.Size = new System.Drawing.Size(362, 13);
		this._lineLabelOrientation.TabIndex = 0;
		this._lineLabelOrientation.TabStop = false;
		this._lineLabelOrientation.Text = "Orientation";
		// 
		// tableLayoutPanelOrientation
		// 
		this._tableLayoutPanelOrientation.AutoSize = true;
		this._tableLayoutPanelOrientation.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this._tableLayoutPanelOrientation.ColumnCount = 3;
		this._tableLayoutPanelOrientation.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this._tableLayoutPanelOrientation.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 25F));
		this._tableLayoutPanelOrientation.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this._tableLayoutPanelOrientation.Controls.Add(this._radioButtonPortrait, 0, 0);
		this._tableLayoutPanelOrientation.Controls.Add(this._radioButtonLandscape, 2, 0);
		this._tableLayoutPanelOrientation.Location = new System.Drawing.Point(11, 27);
		this._tableLayoutPanelOrientation.Name = "tableLayoutPanelOrientation";
		this._tableLayoutPanelOrientation.RowCount = 1;
		this._tableLayoutPanelOrientation.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this._tableLayoutPanelOrientation.Size = new System.Drawing.Size(173, 23);
		this._tableLayoutPanelOrientation.TabIndex = 1;
		// 
		// radioButtonPortrait
		// 
		this._radioButtonPortrait.AutoSize = true;
		this._radioButtonPortrait.Location = new System.Drawing.Point(3, 3);
		this._radioButtonPortrait.Name = "radioButtonPortrait";
		this._radioButtonPortrait.Size = new System.Drawing.Size(58, 17);
		this._radioButtonPortrait.TabIndex = 0;
		this._radioButtonPortrait.TabStop = true;
		this._radioButtonPortrait.Text = "Por&trait";
		this._radioButtonPortrait.UseVisualStyleBackColor = true;
		this._radioButtonPortrait.CheckedChanged += new System.EventHandler(this.RadioButtonCheckedChanged);
		// 
		// radioButtonLandscape
		// 
		this._radioButtonLandscape.AutoSize = true;
		this._radioButtonLandscape.Location = new System.Drawing.Point(92, 3);
		this._radioButtonLandscape.Name = "radioButtonLandscape";
		this._radioButtonLandscape.Size = new System.Drawing.Size(78, 17);
		this._radioButtonLandscape.TabIndex = 1;
		this._radioButtonLandscape.TabStop = true;
		this._radioButtonLandscape.Text = "&Landscape";
		this._radioButtonLandscape.UseVisualStyleBackColor = true;
		this._radioButtonLandscape.CheckedChanged += new System.EventHandler(this.RadioButtonCheckedChanged);
		// 
		// lineLabelScaling
		// 
		this._lineLabelScaling.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
					| System.Windows.Forms.AnchorStyles.Right)));
		this._lineLabelScaling.Location = new System.Drawing.Point(11, 66);
		this._lineLabelScaling.Name = "lineLabelScaling";
		this._lineLabelScaling.Size = new System.Drawing.Size(362, 13);
		this._lineLabelScaling.TabIndex = 2;
		this._lineLabelScaling.TabStop = false;
		this._lineLabelScaling.Text = "Scaling";
		// 
		// radioButtonZoom
		// 
		this._radioButtonZoom.AutoSize = true;
		this._radioButtonZoom.Location = new System.Drawing.Point(3, 3);
		this._radioButtonZoom.Name = "radioButtonZoom";
		this._radioButtonZoom.Size = new System.Drawing.Size(55, 17);
		this._radioButtonZoom.TabIndex = 0;
		this._radioButtonZoom.TabStop = true;
		this._radioButtonZoom.Text = "&Zoom:";
		this._radioButtonZoom.UseVisualStyleBackColor = true;
		this._radioButtonZoom.CheckedChanged += new System.EventHandler(this.RadioButtonCheckedChanged);
		// 
		// tableLayoutPanelScaling
		// 
		this._tableLayoutPanelScaling.AutoSize = true;
		this._tableLayoutPanelScaling.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this._tableLayoutPanelScaling.ColumnCount = 3;
		this._tableLayoutPanelScaling.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this._tableLayoutPanelScaling.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this._tableLayoutPanelScaling.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this._tableLayoutPanelScaling.Controls.Add(this._radioButtonZoom, 0, 0);
		this._tableLayoutPanelScaling.Controls.Add(this._radioButtonFitToPages, 0, 2);
		this._tableLayoutPanelScaling.Controls.Add(this._labelWide, 2, 2);
		this._tableLayoutPanelScaling.Controls.Add(this._numericUpDownFitToPagesWide, 1, 2);
		this._tableLayoutPanelScaling.Controls.Add(this._numericUpDownZoom, 1, 0);
		this._tableLayoutPanelScaling.Controls.Add(this._numericUpDownFitToPagesTall, 1, 3);
		this._tableLayoutPanelScaling.Controls.Add(this._labelTall, 2, 3);
		this._tableLayoutPanelScaling.Location = new System.Drawing.Point(11, 85);
		this._tableLayoutPanelScaling.Name = "tableLayoutPanelScaling";
		this._tableLayoutPanelScaling.RowCount = 4;
		this._tableLayoutPanelScaling.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this._tableLayoutPanelScaling.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5F));
		this._tableLayoutPanelScaling.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this._tableLayoutPanelScaling.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this._tableLayoutPanelScaling.Size = new System.Drawing.Size(190, 83);
		this._tableLayoutPanelScaling.TabIndex = 3;
		// 
		// radioButtonFitToPages
		// 
		this._radioButtonFitToPages.AutoSize = true;
		this._radioButtonFitToPages.Location = new System.Drawing.Point(3, 34);
		this._radioButtonFitToPages.Name = "radioButtonFitToPages";
		this._radioButtonFitToPages.Size = new System.Drawing.Size(83, 17);
		this._radioButtonFitToPages.TabIndex = 2;
		this._radioButtonFitToPages.TabStop = true;
		this._radioButtonFitToPages.Text = "&Fit to pages:";
		this._radioButtonFitToPages.UseVisualStyleBackColor = true;
		this._radioButtonFitToPages.CheckedChanged += new System.EventHandler(this.RadioButtonCheckedChanged);
		// 
		// labelWide
		// 
		this._labelWide.Anchor = System.Windows.Forms.AnchorStyles.Left;
		this._labelWide.AutoSize = true;
		this._labelWide.Location = new System.Drawing.Point(158, 37);
		this._labelWide.Name = "labelWide";
		this._labelWide.Size = new System.Drawing.Size(29, 13);
		this._labelWide.TabIndex = 4;
		this._labelWide.Text = "wide";
		// 
		// numericUpDownFitToPagesWide
		// 
		this._numericUpDownFitToPagesWide.Location = new System.Drawing.Point(92, 34);
		this._numericUpDownFitToPagesWide.Maximum = new decimal(new int[] {
        32767,
        0,
        0,
        0});
		this._numericUpDownFitToPagesWide.Minimum = new decimal(new int[] {
        0,
        0,
        0,
        0});
		this._numericUpDownFitToPagesWide.Name = "numericUpDownFitToPagesWide";
		this._numericUpDownFitToPagesWide.Size = new System.Drawing.Size(60, 20);
		this._numericUpDownFitToPagesWide.TabIndex = 3;
		this._numericUpDownFitToPagesWide.Value = new decimal(new int[] {
        1,
        0,
        0,
        0});
		// 
		// numericUpDownZoom
		// 
		this._numericUpDownZoom.Increment = new decimal(new int[] {
        5,
        0,
        0,
        0});
		this._numericUpDownZoom.Location = new System.Drawing.Point(92, 3);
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
		this._numericUpDownZoom.Size = new System.Drawing.Size(60, 20);
		this._numericUpDownZoom.TabIndex = 1;
		this._numericUpDownZoom.Value = new decimal(new int[] {
        10,
        0,
        0,
        0});
		// 
		// numericUpDownFitToPagesTall
		// 
		this._numericUpDownFitToPagesTall.Location = new System.Drawing.Point(92, 60);
		this._numericUpDownFitToPagesTall.Maximum = new decimal(new int[] {
        32767,
        0,
        0,
        0});
		this._numericUpDownFitToPagesTall.Minimum = new decimal(new int[] {
        0,
        0,
        0,
        0});
		this._numericUpDownFitToPagesTall.Name = "numericUpDownFitToPagesTall";
		this._numericUpDownFitToPagesTall.Size = new System.Drawing.Size(60, 20);
		this._numericUpDownFitToPagesTall.TabIndex = 5;
		this._numericUpDownFitToPagesTall.Value = new decimal(new int[] {
        1,
        0,
        0,
        0});
		// 
		// labelTall
		// 
		this._labelTall.Anchor = System.Windows.Forms.AnchorStyles.Left;
		this._labelTall.AutoSize = true;
		this._labelTall.Location = new System.Drawing.Point(158, 63);
		this._labelTall.Name = "labelTall";
		this._labelTall.Size = new System.Drawing.Size(20, 13);
		this._labelTall.TabIndex = 6;
		this._labelTall.Text = "tall";
		// 
		// lineLabelOptions
		// 
		this._lineLabelOptions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
					| System.Windows.Forms.AnchorStyles.Right)));
		this._lineLabelOptions.Location = new System.Drawing.Point(11, 184);
		this._lineLabelOptions.Name = "lineLabelOptions";
		this._lineLabelOptions.Size = new System.Drawing.Size(362, 13);
		this._lineLabelOptions.TabIndex = 4;
		this._lineLabelOptions.TabStop = false;
		this._lineLabelOptions.Text = "Options";
		// 
		// tableLayoutPanelOptions
		// 
		this._tableLayoutPanelOptions.AutoSize = true;
		this._tableLayoutPanelOptions.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this._tableLayoutPanelOptions.ColumnCount = 3;
		this._tableLayoutPanelOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this._tableLayoutPanelOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this._tableLayoutPanelOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
		this._tableLayoutPanelOptions.Controls.Add(this._labelFirstPageNumber, 0, 0);
		this._tableLayoutPanelOptions.Controls.Add(this._textBoxFirstPageNumber, 1, 0);
		this._tableLayoutPanelOptions.Location = new System.Drawing.Point(11, 203);
		this._tableLayoutPanelOptions.Name = "tableLayoutPanelOptions";
		this._tableLayoutPanelOptions.RowCount = 1;
		this._tableLayoutPanelOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this._tableLayoutPanelOptions.Size = new System.Drawing.Size(186, 26);
		this._tableLayoutPanelOptions.TabIndex = 5;
		// 
		// labelFirstPageNumber
		// 
		this._labelFirstPageNumber.Anchor = System.Windows.Forms.AnchorStyles.Left;
		this._labelFirstPageNumber.AutoSize = true;
		this._labelFirstPageNumber.Location = new System.Drawing.Point(3, 6);
		this._labelFirstPageNumber.Name = "labelFirstPageNumber";
		this._labelFirstPageNumber.Size = new System.Drawing.Size(94, 13);
		this._labelFirstPageNumber.TabIndex = 0;
		this._labelFirstPageNumber.Text = "Fi&rst page number:";
		// 
		// textBoxFirstPageNumber
		// 
		this._textBoxFirstPageNumber.Anchor = System.Windows.Forms.AnchorStyles.Left;
		this._textBoxFirstPageNumber.Location = new System.Drawing.Point(103, 3);
		this._textBoxFirstPageNumber.Name = "textBoxFirstPageNumber";
		this._textBoxFirstPageNumber.Size = new System.Drawing.Size(60, 20);
		this._textBoxFirstPageNumber.TabIndex = 1;
		// 
		// tableLayoutPanelPrint
		// 
		this._tableLayoutPanelPrint.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this._tableLayoutPanelPrint.AutoSize = true;
		this._tableLayoutPanelPrint.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this._tableLayoutPanelPrint.ColumnCount = 1;
		this._tableLayoutPanelPrint.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this._tableLayoutPanelPrint.Controls.Add(this._buttonPrint, 0, 0);
		this._tableLayoutPanelPrint.Controls.Add(this._buttonPrintPreview, 0, 2);
		this._tableLayoutPanelPrint.Location = new System.Drawing.Point(384, 8);
		this._tableLayoutPanelPrint.Name = "tableLayoutPanelPrint";
		this._tableLayoutPanelPrint.RowCount = 3;
		this._tableLayoutPanelMain.SetRowSpan(this._tableLayoutPanelPrint, 8);
		this._tableLayoutPanelPrint.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this._tableLayoutPanelPrint.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5F));
		this._tableLayoutPanelPrint.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this._tableLayoutPanelPrint.Size = new System.Drawing.Size(85, 63);
		this._tableLayoutPanelPrint.TabIndex = 6;
		// 
		// buttonPrint
		// 
		this._buttonPrint.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
					| System.Windows.Forms.AnchorStyles.Right)));
		this._buttonPrint.AutoSize = true;
		this._buttonPrint.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this._buttonPrint.Location = new System.Drawing.Point(3, 3);
		this._buttonPrint.Name = "buttonPrint";
		this._buttonPrint.Size = new System.Drawing.Size(79, 23);
		this._buttonPrint.TabIndex = 0;
		this._buttonPrint.Text = "&Print...";
		this._buttonPrint.UseVisualStyleBackColor = true;
		this._buttonPrint.Click += new System.EventHandler(this._buttonPrint_Click);
		// 
		// buttonPrintPreview
		// 
		this._buttonPrintPreview.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
					| System.Windows.Forms.AnchorStyles.Right)));
		this._buttonPrintPreview.AutoSize = true;
		this._buttonPrintPreview.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this._buttonPrintPreview.Location = new System.Drawing.Point(3, 37);
		this._buttonPrintPreview.Name = "buttonPrintPreview";
		this._buttonPrintPreview.Size = new System.Drawing.Size(79, 23);
		this._buttonPrintPreview.TabIndex = 1;
		this._buttonPrintPreview.Text = "Print Previe&w";
		this._buttonPrintPreview.UseVisualStyleBackColor = true;
		this._buttonPrintPreview.Click += new System.EventHandler(this._buttonPrintPreview_Click);
		// 
		// PageSetupPanel
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.Controls.Add(this._tableLayoutPanelMain);
		this.Name = "PanelPageSetupPage";
		this.Size = new System.Drawing.Size(480, 480);
		this._tableLayoutPanelMain.ResumeLayout(false);
		this._tableLayoutPanelMain.PerformLayout();
		this._tableLayoutPanelOrientation.ResumeLayout(false);
		this._tableLayoutPanelOrientation.PerformLayout();
		this._tableLayoutPanelScaling.ResumeLayout(false);
		this._tableLayoutPanelScaling.PerformLayout();
		((System.ComponentModel.ISupportInitialize)(this._numericUpDownFitToPagesWide)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this._numericUpDownZoom)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this._numericUpDownFitToPagesTall)).EndInit();
		this._tableLayoutPanelOptions.ResumeLayout(false);
		this._tableLayoutPanelOptions.PerformLayout();
		this._tableLayoutPanelPrint.ResumeLayout(false);
		this._tableLayoutPanelPrint.PerformLayout();
		this.ResumeLayout(false);

	}
	#endregion
}//end: PageSetupPanel class
