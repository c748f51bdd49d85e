/*
 * Shows and edits the page setup of one printable item (orientation, zoom or fit-to-pages scaling,
 * first page number) and offers print and print preview for it. SetPrintable stores the item and
 * calls the base Commit. ApplyChangesCore copies the item's settings, or fixed defaults when there
 * is no item, into the controls and validates them. ApplyValue goes the other way: it writes back
 * only the setting tied to the control that raised the change. The page setup is fetched afresh
 * through SpreadsheetUiHelpers on every use of Current.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;

#region PageSetupPanel

internal class PageSetupPanel : OptionsPanelBase
{
	private SpreadsheetGear.IPrintable printable;
	private InputValidator zoomValidator;
	private InputValidator fitToPagesWideValidator;
	private InputValidator fitToPagesTallValidator;
	private InputValidator firstPageNumberValidator;
	private System.ComponentModel.IContainer components = null;
	private System.Windows.Forms.TableLayoutPanel tableLayoutPanelMain;
	private LineLabel lineLabelOrientation;
	private System.Windows.Forms.TableLayoutPanel tableLayoutPanelOrientation;
	private System.Windows.Forms.RadioButton radioButtonPortrait;
	private System.Windows.Forms.RadioButton radioButtonLandscape;
	private LineLabel lineLabelScaling;
	private System.Windows.Forms.TableLayoutPanel tableLayoutPanelScaling;
	private System.Windows.Forms.RadioButton radioButtonZoom;
	private System.Windows.Forms.RadioButton radioButtonFitToPages;
	private System.Windows.Forms.Label labelWide;
	private LineLabel lineLabelOptions;
	private System.Windows.Forms.TableLayoutPanel tableLayoutPanelOptions;
	private System.Windows.Forms.Label labelFirstPageNumber;
	private System.Windows.Forms.TextBox textBoxFirstPageNumber;
	private System.Windows.Forms.TableLayoutPanel tableLayoutPanelPrint;
	private System.Windows.Forms.Button buttonPrint;
	private System.Windows.Forms.Button buttonPrintPreview;
    private NumericUpDown numericUpDownFitToPagesWide;
    private NumericUpDown numericUpDownZoom;
    private NumericUpDown numericUpDownFitToPagesTall;
    private Label labelTall;

	public PageSetupPanel() : this(null) {}

	internal PageSetupPanel(PanelContext context) : base(context)
	{
		InitializeComponent();

		// Integer-only bindings. The ranges are zoom 10–400, pages wide and tall 0–32767, and
		// first page number 0–65535. The first three match the Minimum and Maximum set on the
		// NumericUpDown controls in InitializeComponent.
		zoomValidator = CreateSliderBinding(numericUpDownZoom, ValidationRules.Integer, 10, 400);
		fitToPagesWideValidator = CreateSliderBinding(numericUpDownFitToPagesWide, ValidationRules.Integer, 0, 32767);
		fitToPagesTallValidator = CreateSliderBinding(numericUpDownFitToPagesTall, ValidationRules.Integer, 0, 32767);
		firstPageNumberValidator = CreateSliderBinding(textBoxFirstPageNumber, ValidationRules.Integer, 0, 65535);
	}

	internal override void RefreshEnabled()
	{
		base.RefreshEnabled ();
		// ANDed with the base result, so the whole panel is disabled whenever no printable is set.
		Enabled &= HasCurrent;
		// Scaling is also turned off when the item is a chart.
		tableLayoutPanelScaling.Enabled = Enabled && !(printable is SpreadsheetGear.Charts.IChart);
	}

	internal void SetPrintable(SpreadsheetGear.IPrintable printable)
	{
		this.printable = printable;
		// The field is assigned before Commit, so HasCurrent and Current already refer to the new
		// item during that call.
		base.Commit();
	}
	
	internal override void ApplyChangesCore()
	{
		SpreadsheetGear.PageOrientation orientation;
		bool fitToPages;
		int zoom, wide, tall, firstPageNumber;
		// With no item, the defaults are portrait, zoom mode at 100, one page wide and one tall,
		// and first page 1.
		if (HasCurrent)
		{
			orientation = Current.Orientation;
			fitToPages = Current.FitToPages;
			zoom = Current.Zoom;
			wide = Current.FitToPagesWide;
			tall = Current.FitToPagesTall;
			firstPageNumber = Current.FirstPageNumber;
		}
		else
		{
			orientation = SpreadsheetGear.PageOrientation.Portrait;
			fitToPages = false;
			zoom = 100;
			wide = tall = firstPageNumber = 1;
		}

		// An orientation other than these two leaves both radio buttons as they were.
		switch (orientation)
		{
			case SpreadsheetGear.PageOrientation.Landscape :
				radioButtonLandscape.Checked = true;
				break;
			case SpreadsheetGear.PageOrientation.Portrait :
				radioButtonPortrait.Checked = true;
				break;
		}
		// Setting Checked raises CheckedChanged, which is wired to OnValueChanged and so reaches
		// HandleChange.
		if (fitToPages)
			radioButtonFitToPages.Checked = true;
		else
			radioButtonZoom.Checked = true;

		zoomValidator.SetText(zoom.ToString());
		fitToPagesWideValidator.SetText(wide.ToString());
		fitToPagesTallValidator.SetText(tall.ToString());
		firstPageNumberValidator.SetText(firstPageNumber.ToString());

		// Every field's text is set before any of them is validated.
		zoomValidator.Validate();
		fitToPagesWideValidator.Validate();
		fitToPagesTallValidator.Validate();
		firstPageNumberValidator.Validate();
	}

	internal override void ApplyValue(object sender)
	{
		if (HasCurrent)
		{
			// Reference comparison on sender picks the one property to write. An unrecognised
			// sender writes nothing.
			if (sender == this.numericUpDownZoom)
				Current.Zoom = zoomValidator.GetInt();
			else if (sender == numericUpDownFitToPagesWide)
				Current.FitToPagesWide = fitToPagesWideValidator.GetInt();
			else if (sender == numericUpDownFitToPagesTall)
				Current.FitToPagesTall = fitToPagesTallValidator.GetInt();
			else if (sender == textBoxFirstPageNumber)
				Current.FirstPageNumber = firstPageNumberValidator.GetInt();
			else if (sender == radioButtonZoom || sender == radioButtonFitToPages)
			{
				// Both buttons of a pair raise CheckedChanged when the choice flips. The value is
				// read from the Checked state, not from the sender, so both events write the same
				// result.
				if (radioButtonZoom.Checked)
					Current.FitToPages = false;
				else if (radioButtonFitToPages.Checked)
					Current.FitToPages = true;
			}
			else if (sender == radioButtonPortrait || sender == radioButtonLandscape)
			{
				if (radioButtonPortrait.Checked)
					Current.Orientation = SpreadsheetGear.PageOrientation.Portrait;
				else if (radioButtonLandscape.Checked)
					Current.Orientation = SpreadsheetGear.PageOrientation.Landscape;
			}
		}
	}

	internal override string GetTitle()
	{
		return "Select or enter page setup options";
	}

	private bool HasCurrent { get { return printable != null; } }
	/// <summary>
	/// Not cached: each access calls GetPageSetup again.
	/// </summary>
	private SpreadsheetGear.IPageSetup Current { get { return SpreadsheetUiHelpers.GetPageSetup(printable); } }
	private void OnValueChanged(object sender, System.EventArgs e) { base.HandleChange(sender); }
	/// <summary>
	/// The two handlers differ only in the two flags passed to PrintItem.
	/// </summary>
	private void OnButtonPrintClick(object sender, System.EventArgs e) { this.PrintItem(printable, false, true); }
	private void OnButtonPrintPreviewClick(object sender, System.EventArgs e)  {this.PrintItem(printable, true, false);}
	
	/// <summary>
	/// Releases the designer's components container only when disposing managed resources.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
			components.Dispose();

		base.Dispose(disposing);
	}
	/// <summary>
	/// Lays out the orientation, scaling and options sections down the left, with the print buttons
	/// in a right column spanning all eight rows. Layout is suspended until every control is
	/// configured.
	/// </summary>
	private void InitializeComponent()
	{
		this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
		this.lineLabelOrientation = new LineLabel();
		this.tableLayoutPanelOrientation = new System.Windows.Forms.TableLayoutPanel();
		this.radioButtonPortrait = new System.Windows.Forms.RadioButton();
		this.radioButtonLandscape = new System.Windows.Forms.RadioButton();
		this.lineLabelScaling = new LineLabel();
		this.tableLayoutPanelScaling = new System.Windows.Forms.TableLayoutPanel();
		this.radioButtonZoom = new System.Windows.Forms.RadioButton();
		this.radioButtonFitToPages = new System.Windows.Forms.RadioButton();
		this.labelWide = new System.Windows.Forms.Label();
        this.numericUpDownFitToPagesWide = new System.Windows.Forms.NumericUpDown();
        this.numericUpDownZoom = new System.Windows.Forms.NumericUpDown();
        this.numericUpDownFitToPagesTall = new System.Windows.Forms.NumericUpDown();
        this.labelTall = new System.Windows.Forms.Label();
        this.lineLabelOptions = new LineLabel();
		this.tableLayoutPanelOptions = new System.Windows.Forms.TableLayoutPanel();
		this.labelFirstPageNumber = new System.Windows.Forms.Label();
		this.textBoxFirstPageNumber = new System.Windows.Forms.TextBox();
		this.tableLayoutPanelPrint = new System.Windows.Forms.TableLayoutPanel();
		this.buttonPrint = new System.Windows.Forms.Button();
		this.buttonPrintPreview = new System.Windows.Forms.Button();
		this.tableLayoutPanelMain.SuspendLayout();
		this.tableLayoutPanelOrientation.SuspendLayout();
		this.tableLayoutPanelScaling.SuspendLayout();
        ((ISupportInitialize)(this.numericUpDownFitToPagesWide)).BeginInit();
        ((ISupportInitialize)(this.numericUpDownZoom)).BeginInit();
        ((ISupportInitialize)(this.numericUpDownFitToPagesTall)).BeginInit();
        this.tableLayoutPanelOptions.SuspendLayout();
		this.tableLayoutPanelPrint.SuspendLayout();
		this.SuspendLayout();
		// 
		// tableLayoutPanelMain
		// 
		this.tableLayoutPanelMain.ColumnCount = 3;
		this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
		this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 5F));
		this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelMain.Controls.Add(this.lineLabelOrientation, 0, 0);
		this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelOrientation, 0, 1);
		this.tableLayoutPanelMain.Controls.Add(this.lineLabelScaling, 0, 3);
		this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelScaling, 0, 4);
		this.tableLayoutPanelMain.Controls.Add(this.lineLabelOptions, 0, 6);
		this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelOptions, 0, 7);
		this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelPrint, 2, 0);
		this.tableLayoutPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
		this.tableLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
		this.tableLayoutPanelMain.Margin = new System.Windows.Forms.Padding(0);
		this.tableLayoutPanelMain.MinimumSize = new System.Drawing.Size(372, 220);
		this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
		this.tableLayoutPanelMain.Padding = new System.Windows.Forms.Padding(8, 5, 8, 8);
		this.tableLayoutPanelMain.RowCount = 8;
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelMain.Size = new System.Drawing.Size(480, 480);
		this.tableLayoutPanelMain.TabIndex = 0;
		// 
		// lineLabelOrientation
		// 
		this.lineLabelOrientation.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right));
		this.lineLabelOrientation.Location = new System.Drawing.Point(11, 8);
		this.lineLabelOrientation.Name = "lineLabelOrientation";
		this.lineLabelOrientation.Size = new System.Drawing.Size(362, 13);
		this.lineLabelOrientation.TabIndex = 0;
		this.lineLabelOrientation.TabStop = false;
		this.lineLabelOrientation.Text = "Orientation";
		// 
		// tableLayoutPanelOrientation
		// 
		this.tableLayoutPanelOrientation.AutoSize = true;
		this.tableLayoutPanelOrientation.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.tableLayoutPanelOrientation.ColumnCount = 3;
		this.tableLayoutPanelOrientation.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelOrientation.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 25F));
		this.tableLayoutPanelOrientation.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelOrientation.Controls.Add(this.radioButtonPortrait, 0, 0);
		this.tableLayoutPanelOrientation.Controls.Add(this.radioButtonLandscape, 2, 0);
		this.tableLayoutPanelOrientation.Location = new System.Drawing.Point(11, 27);
		this.tableLayoutPanelOrientation.Name = "tableLayoutPanelOrientation";
		this.tableLayoutPanelOrientation.RowCount = 1;
		this.tableLayoutPanelOrientation.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelOrientation.Size = new System.Drawing.Size(173, 23);
		this.tableLayoutPanelOrientation.TabIndex = 1;
		// 
		// radioButtonPortrait
		// 
		this.radioButtonPortrait.AutoSize = true;
		this.radioButtonPortrait.Location = new System.Drawing.Point(3, 3);
		this.radioButtonPortrait.Name = "radioButtonPortrait";
		this.radioButtonPortrait.Size = new System.Drawing.Size(58, 17);
		this.radioButtonPortrait.TabIndex = 0;
		this.radioButtonPortrait.TabStop = true;
		this.radioButtonPortrait.Text = "Por&trait";
		this.radioButtonPortrait.UseVisualStyleBackColor = true;
		this.radioButtonPortrait.CheckedChanged += new System.EventHandler(this.OnValueChanged);
		// 
		// radioButtonLandscape
		// 
		this.radioButtonLandscape.AutoSize = true;
		this.radioButtonLandscape.Location = new System.Drawing.Point(92, 3);
		this.radioButtonLandscape.Name = "radioButtonLandscape";
		this.radioButtonLandscape.Size = new System.Drawing.Size(78, 17);
		this.radioButtonLandscape.TabIndex = 1;
		this.radioButtonLandscape.TabStop = true;
		this.radioButtonLandscape.Text = "&Landscape";
		this.radioButtonLandscape.UseVisualStyleBackColor = true;
		this.radioButtonLandscape.CheckedChanged += new System.EventHandler(this.OnValueChanged);
        //
		// lineLabelScaling
		// 
		this.lineLabelScaling.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right));
		this.lineLabelScaling.Location = new System.Drawing.Point(11, 66);
		this.lineLabelScaling.Name = "lineLabelScaling";
		this.lineLabelScaling.Size = new System.Drawing.Size(362, 13);
		this.lineLabelScaling.TabIndex = 2;
		this.lineLabelScaling.TabStop = false;
		this.lineLabelScaling.Text = "Scaling";
		// 
		// tableLayoutPanelScaling
		// 
		this.tableLayoutPanelScaling.AutoSize = true;
		this.tableLayoutPanelScaling.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.tableLayoutPanelScaling.ColumnCount = 3;
		this.tableLayoutPanelScaling.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelScaling.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelScaling.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelScaling.Controls.Add(this.radioButtonZoom, 0, 0);
		this.tableLayoutPanelScaling.Controls.Add(this.radioButtonFitToPages, 0, 2);
		this.tableLayoutPanelScaling.Controls.Add(this.labelWide, 2, 2);
		this.tableLayoutPanelScaling.Controls.Add(this.numericUpDownFitToPagesWide, 1, 2);
		this.tableLayoutPanelScaling.Controls.Add(this.numericUpDownZoom, 1, 0);
		this.tableLayoutPanelScaling.Controls.Add(this.numericUpDownFitToPagesTall, 1, 3);
		this.tableLayoutPanelScaling.Controls.Add(this.labelTall, 2, 3);
		this.tableLayoutPanelScaling.Location = new System.Drawing.Point(11, 85);
		this.tableLayoutPanelScaling.Name = "tableLayoutPanelScaling";
		this.tableLayoutPanelScaling.RowCount = 4;
		this.tableLayoutPanelScaling.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelScaling.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5F));
		this.tableLayoutPanelScaling.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelScaling.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelScaling.Size = new System.Drawing.Size(190, 83);
		this.tableLayoutPanelScaling.TabIndex = 3;
		// 
		// radioButtonZoom
		// 
		this.radioButtonZoom.AutoSize = true;
		this.radioButtonZoom.Location = new System.Drawing.Point(3, 3);
		this.radioButtonZoom.Name = "radioButtonZoom";
		this.radioButtonZoom.Size = new System.Drawing.Size(55, 17);
		this.radioButtonZoom.TabIndex = 0;
		this.radioButtonZoom.TabStop = true;
		this.radioButtonZoom.Text = "&Zoom:";
		this.radioButtonZoom.UseVisualStyleBackColor = true;
		this.radioButtonZoom.CheckedChanged += new System.EventHandler(this.OnValueChanged);
		// 
		// radioButtonFitToPages
		// 
		this.radioButtonFitToPages.AutoSize = true;
		this.radioButtonFitToPages.Location = new System.Drawing.Point(3, 34);
		this.radioButtonFitToPages.Name = "radioButtonFitToPages";
		this.radioButtonFitToPages.Size = new System.Drawing.Size(83, 17);
		this.radioButtonFitToPages.TabIndex = 2;
		this.radioButtonFitToPages.TabStop = true;
		this.radioButtonFitToPages.Text = "&Fit to pages:";
		this.radioButtonFitToPages.UseVisualStyleBackColor = true;
		this.radioButtonFitToPages.CheckedChanged += new System.EventHandler(this.OnValueChanged);
		// 
		// labelWide
		// 
		this.labelWide.Anchor = System.Windows.Forms.AnchorStyles.Left;
		this.labelWide.AutoSize = true;
		this.labelWide.Location = new System.Drawing.Point(158, 37);
		this.labelWide.Name = "labelWide";
		this.labelWide.Size = new System.Drawing.Size(29, 13);
		this.labelWide.TabIndex = 4;
		this.labelWide.Text = "wide";
		// 
		// numericUpDownFitToPagesWide
		//
		this.numericUpDownFitToPagesWide.Location = new System.Drawing.Point(92, 34);
		this.numericUpDownFitToPagesWide.Maximum = new decimal(new int[] { 32767, 0, 0, 0 });
		this.numericUpDownFitToPagesWide.Minimum = new decimal(new int[] { 0, 0, 0, 0 });
		this.numericUpDownFitToPagesWide.Name = "numericUpDownFitToPagesWide";
		this.numericUpDownFitToPagesWide.Size = new System.Drawing.Size(60, 20);
		this.numericUpDownFitToPagesWide.TabIndex = 3;
		this.numericUpDownFitToPagesWide.Value = new decimal(new int[] { 1, 0, 0, 0 });
		// 
		// numericUpDownZoom
		// 
		this.numericUpDownZoom.Increment = new decimal(new int[] { 5, 0, 0, 0 });
		this.numericUpDownZoom.Location = new System.Drawing.Point(92, 3);
		this.numericUpDownZoom.Maximum = new decimal(new int[] { 400, 0, 0, 0 });
		this.numericUpDownZoom.Minimum = new decimal(new int[] { 10, 0, 0, 0 });
		this.numericUpDownZoom.Name = "numericUpDownZoom";
		this.numericUpDownZoom.Size = new System.Drawing.Size(60, 20);
		this.numericUpDownZoom.TabIndex = 1;
		this.numericUpDownZoom.Value = new decimal(new int[] { 10, 0, 0, 0 });
		//
		// numericUpDownFitToPagesTall
		// 
		this.numericUpDownFitToPagesTall.Location = new System.Drawing.Point(92, 60);
		this.numericUpDownFitToPagesTall.Maximum = new decimal(new int[] { 32767, 0, 0, 0 });
		this.numericUpDownFitToPagesTall.Minimum = new decimal(new int[] { 0, 0, 0, 0 });
		this.numericUpDownFitToPagesTall.Name = "numericUpDownFitToPagesTall";
		this.numericUpDownFitToPagesTall.Size = new System.Drawing.Size(60, 20);
		this.numericUpDownFitToPagesTall.TabIndex = 5;
		this.numericUpDownFitToPagesTall.Value = new decimal(new int[] { 1, 0, 0, 0 });
		//
		// labelTall
		// 
		this.labelTall.Anchor = System.Windows.Forms.AnchorStyles.Left;
		this.labelTall.AutoSize = true;
		this.labelTall.Location = new System.Drawing.Point(158, 63);
		this.labelTall.Name = "labelTall";
		this.labelTall.Size = new System.Drawing.Size(20, 13);
		this.labelTall.TabIndex = 6;
		this.labelTall.Text = "tall";
		// 
		// lineLabelOptions
		// 
		this.lineLabelOptions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right));
		this.lineLabelOptions.Location = new System.Drawing.Point(11, 184);
		this.lineLabelOptions.Name = "lineLabelOptions";
		this.lineLabelOptions.Size = new System.Drawing.Size(362, 13);
		this.lineLabelOptions.TabIndex = 4;
		this.lineLabelOptions.TabStop = false;
		this.lineLabelOptions.Text = "Options";
		// 
		// tableLayoutPanelOptions
		// 
		this.tableLayoutPanelOptions.AutoSize = true;
		this.tableLayoutPanelOptions.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.tableLayoutPanelOptions.ColumnCount = 3;
		this.tableLayoutPanelOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
		this.tableLayoutPanelOptions.Controls.Add(this.labelFirstPageNumber, 0, 0);
		this.tableLayoutPanelOptions.Controls.Add(this.textBoxFirstPageNumber, 1, 0);
		this.tableLayoutPanelOptions.Location = new System.Drawing.Point(11, 203);
		this.tableLayoutPanelOptions.Name = "tableLayoutPanelOptions";
		this.tableLayoutPanelOptions.RowCount = 1;
		this.tableLayoutPanelOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelOptions.Size = new System.Drawing.Size(186, 26);
		this.tableLayoutPanelOptions.TabIndex = 5;
		// 
		// labelFirstPageNumber
		// 
		this.labelFirstPageNumber.Anchor = System.Windows.Forms.AnchorStyles.Left;
		this.labelFirstPageNumber.AutoSize = true;
		this.labelFirstPageNumber.Location = new System.Drawing.Point(3, 6);
		this.labelFirstPageNumber.Name = "labelFirstPageNumber";
		this.labelFirstPageNumber.Size = new System.Drawing.Size(94, 13);
		this.labelFirstPageNumber.TabIndex = 0;
		this.labelFirstPageNumber.Text = "Fi&rst page number:";
		// 
		// textBoxFirstPageNumber
		// 
		this.textBoxFirstPageNumber.Anchor = System.Windows.Forms.AnchorStyles.Left;
		this.textBoxFirstPageNumber.Location = new System.Drawing.Point(103, 3);
		this.textBoxFirstPageNumber.Name = "textBoxFirstPageNumber";
		this.textBoxFirstPageNumber.Size = new System.Drawing.Size(60, 20);
		this.textBoxFirstPageNumber.TabIndex = 1;
		// 
		// tableLayoutPanelPrint
		// 
		this.tableLayoutPanelPrint.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.tableLayoutPanelPrint.AutoSize = true;
		this.tableLayoutPanelPrint.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.tableLayoutPanelPrint.ColumnCount = 1;
		this.tableLayoutPanelPrint.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelPrint.Controls.Add(this.buttonPrint, 0, 0);
		this.tableLayoutPanelPrint.Controls.Add(this.buttonPrintPreview, 0, 2);
		this.tableLayoutPanelPrint.Location = new System.Drawing.Point(384, 8);
		this.tableLayoutPanelPrint.Name = "tableLayoutPanelPrint";
		this.tableLayoutPanelPrint.RowCount = 3;
		this.tableLayoutPanelMain.SetRowSpan(this.tableLayoutPanelPrint, 8);
		this.tableLayoutPanelPrint.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelPrint.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5F));
		this.tableLayoutPanelPrint.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelPrint.Size = new System.Drawing.Size(85, 63);
		this.tableLayoutPanelPrint.TabIndex = 6;
		// 
		// buttonPrint
		// 
		this.buttonPrint.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right));
		this.buttonPrint.AutoSize = true;
		this.buttonPrint.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.buttonPrint.Location = new System.Drawing.Point(3, 3);
		this.buttonPrint.Name = "buttonPrint";
		this.buttonPrint.Size = new System.Drawing.Size(79, 23);
		this.buttonPrint.TabIndex = 0;
		this.buttonPrint.Text = "&Print...";
		this.buttonPrint.UseVisualStyleBackColor = true;
		this.buttonPrint.Click += new System.EventHandler(this.OnButtonPrintClick);
		// 
		// buttonPrintPreview
		// 
		this.buttonPrintPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right));
		this.buttonPrintPreview.AutoSize = true;
		this.buttonPrintPreview.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.buttonPrintPreview.Location = new System.Drawing.Point(3, 37);
		this.buttonPrintPreview.Name = "buttonPrintPreview";
		this.buttonPrintPreview.Size = new System.Drawing.Size(79, 23);
		this.buttonPrintPreview.TabIndex = 1;
		this.buttonPrintPreview.Text = "Print Previe&w";
		this.buttonPrintPreview.UseVisualStyleBackColor = true;
		this.buttonPrintPreview.Click += new System.EventHandler(this.OnButtonPrintPreviewClick);
		// 
		// PageSetupPanel
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.Controls.Add(this.tableLayoutPanelMain);
		this.Name = "PanelPageSetupPage";
		this.Size = new System.Drawing.Size(480, 480);
		this.tableLayoutPanelMain.ResumeLayout(false);
		this.tableLayoutPanelMain.PerformLayout();
		this.tableLayoutPanelOrientation.ResumeLayout(false);
		this.tableLayoutPanelOrientation.PerformLayout();
		this.tableLayoutPanelScaling.ResumeLayout(false);
		this.tableLayoutPanelScaling.PerformLayout();
        ((ISupportInitialize)(this.numericUpDownFitToPagesWide)).EndInit();
        ((ISupportInitialize)(this.numericUpDownZoom)).EndInit();
        ((ISupportInitialize)(this.numericUpDownFitToPagesTall)).EndInit();
        this.tableLayoutPanelOptions.ResumeLayout(false);
		this.tableLayoutPanelOptions.PerformLayout();
		this.tableLayoutPanelPrint.ResumeLayout(false);
		this.tableLayoutPanelPrint.PerformLayout();
		this.ResumeLayout(false);

	}
}
#endregion
