/*
 * A WinForms options panel for editing the page margins and centering flags of one printable
 * object's page setup. The target is set through SetPrintable, and RefreshEnabled disables the
 * panel while there is none. ApplyChangesCore copies the page setup's margins into the six spin
 * boxes as inch text, falling back to fixed defaults when there is no target. ApplyValue writes
 * back only the single control named by the sender, converting the inch entry back to points. Both
 * centering check boxes are disabled when the target is a chart.
 */
using System;
using SpreadsheetGear;
using System.Windows.Forms;

internal class PageSetupMarginsPanel : OptionsPanelBase
{
	/// <summary>
	/// The object whose page setup is shown and edited; null means there is no target, and the
	/// panel then shows default values and stays disabled.
	/// </summary>
	private IPrintable printable;
	private InputValidator topMarginValidator;
	private InputValidator leftMarginValidator;
	private InputValidator headerMarginValidator;
	private InputValidator bottomMarginValidator;
	private InputValidator rightMarginValidator;
	private InputValidator footerMarginValidator;
	private global::System.ComponentModel.IContainer components;
	private TableLayoutPanel tableLayoutPanelMain;
	private LineLabel lineLabelMargins;
	private LineLabel lineLabelCenterOnPage;
	private TableLayoutPanel tableLayoutPanelPrint;
	private Button buttonPrint;
	private Button buttonPrintPreview;
	private TableLayoutPanel tableLayoutPanelMargins;
	private Label labelTop;
	private Label labelLeft;
	private Label labelHeader;
	private Label labelBottom;
	private Label labelRight;
	private Label labelFooter;
	private NumericUpDown numericUpDownTopMargin;
	private NumericUpDown numericUpDownLeftMargin;
	private NumericUpDown numericUpDownHeaderMargin;
	private NumericUpDown numericUpDownBottomMargin;
	private NumericUpDown numericUpDownRightMargin;
	private NumericUpDown numericUpDownFooterMargin;
	private TableLayoutPanel tableLayoutPanelCenterOnPage;
	private CheckBox checkBoxCenterHorizontal;
	private CheckBox checkBoxCenterVertical;

	public PageSetupMarginsPanel()
		: this(null)
	{
	}

	internal PageSetupMarginsPanel(PanelContext context)
		: base(context)
	{
		// Must run before the bindings below, because until it runs the spin-box fields are still
		// null.
		this.InitializeComponent();
		topMarginValidator = base.CreateSliderBinding(numericUpDownTopMargin, ValidationRules.Margin, 0d, 0d);
		leftMarginValidator = base.CreateSliderBinding(numericUpDownLeftMargin, ValidationRules.Margin, 0d, 0d);
		headerMarginValidator = base.CreateSliderBinding(numericUpDownHeaderMargin, ValidationRules.Margin, 0d, 0d);
		bottomMarginValidator = base.CreateSliderBinding(numericUpDownBottomMargin, ValidationRules.Margin, 0d, 0d);
		rightMarginValidator = base.CreateSliderBinding(numericUpDownRightMargin, ValidationRules.Margin, 0d, 0d);
		footerMarginValidator = base.CreateSliderBinding(numericUpDownFooterMargin, ValidationRules.Margin, 0d, 0d);
	}

	internal override void RefreshEnabled()
	{
		// The base call runs first, and the &= below can only narrow the Enabled value it leaves;
		// it never re-enables a panel the base turned off.
		base.RefreshEnabled();

		this.Enabled &= this.HasPrintable();
		// Chart targets keep their margins editable but lose both centering check boxes.
		tableLayoutPanelCenterOnPage.Enabled = this.Enabled && !(printable is SpreadsheetGear.Charts.IChart);
	}

	internal void SetPrintable(IPrintable value)
	{
		// Stored before Commit so that whatever the base does there already sees the new target.
		printable = value;
		base.Commit();
	}

	internal override void ApplyChangesCore()
	{
		double top;
		double left;
		double header;
		double bottom;
		double right;
		double footer;
		bool horizontal;
		bool vertical;

		// Each value is read through GetPageSetup, which calls the helper again for every
		// property.
		if (this.HasPrintable())
		{
			top = this.GetPageSetup().TopMargin;
			left = this.GetPageSetup().LeftMargin;
			header = this.GetPageSetup().HeaderMargin;
			bottom = this.GetPageSetup().BottomMargin;
			right = this.GetPageSetup().RightMargin;
			footer = this.GetPageSetup().FooterMargin;
			horizontal = this.GetPageSetup().CenterHorizontally;
			vertical = this.GetPageSetup().CenterVertically;
		}
		else
		{
			// Defaults are in points, like the page-setup values above; at 72 points per inch, 54
			// becomes 0.75 inch, 50.4 becomes 0.7 and 21.6 becomes 0.3.
			bottom = top = 54;
			right = left = 50.4;
			footer = header = 21.6;
			horizontal = vertical = false;
		}

		topMarginValidator.SetText(SpreadsheetUiHelpers.PointsToInchesText(top));
		leftMarginValidator.SetText(SpreadsheetUiHelpers.PointsToInchesText(left));
		headerMarginValidator.SetText(SpreadsheetUiHelpers.PointsToInchesText(header));
		bottomMarginValidator.SetText(SpreadsheetUiHelpers.PointsToInchesText(bottom));
		rightMarginValidator.SetText(SpreadsheetUiHelpers.PointsToInchesText(right));
		footerMarginValidator.SetText(SpreadsheetUiHelpers.PointsToInchesText(footer));

		checkBoxCenterHorizontal.Checked = horizontal;
		checkBoxCenterVertical.Checked = vertical;
	}

	/// <summary>
	/// Does nothing when there is no target or when the sender matches none of the eight controls,
	/// so an unknown sender changes nothing.
	/// </summary>
	internal override void ApplyValue(object sender)
	{
		if (this.HasPrintable())
		{
			if (sender == numericUpDownTopMargin)
			{
				// Each validator's value is in inches and is converted to points before storing,
				// which mirrors the conversion in ApplyChangesCore.
				this.GetPageSetup().TopMargin = SpreadsheetUiHelpers.InchesToPoints(topMarginValidator.GetValue());
			}
			else if (sender == numericUpDownLeftMargin)
			{
				this.GetPageSetup().LeftMargin = SpreadsheetUiHelpers.InchesToPoints(leftMarginValidator.GetValue());
			}
			else if (sender == numericUpDownHeaderMargin)
			{
				this.GetPageSetup().HeaderMargin = SpreadsheetUiHelpers.InchesToPoints(headerMarginValidator.GetValue());
			}
			else if (sender == numericUpDownBottomMargin)
			{
				this.GetPageSetup().BottomMargin = SpreadsheetUiHelpers.InchesToPoints(bottomMarginValidator.GetValue());
			}
			else if (sender == numericUpDownRightMargin)
			{
				this.GetPageSetup().RightMargin = SpreadsheetUiHelpers.InchesToPoints(rightMarginValidator.GetValue());
			}
			else if (sender == numericUpDownFooterMargin)
			{
				this.GetPageSetup().FooterMargin = SpreadsheetUiHelpers.InchesToPoints(footerMarginValidator.GetValue());
			}
			else if (sender == checkBoxCenterHorizontal)
			{
				this.GetPageSetup().CenterHorizontally = checkBoxCenterHorizontal.Checked;
			}
			else if (sender == checkBoxCenterVertical)
			{
				this.GetPageSetup().CenterVertically = checkBoxCenterVertical.Checked;
			}
		}
	}

	internal override string GetTitle()
	{
		return "Select or enter page setup options";
	}

	private bool HasPrintable()
	{
		return printable != null;
	}

	private IPageSetup GetPageSetup()
	{
		return SpreadsheetUiHelpers.GetPageSetup(printable);
	}

	/// <summary>
	/// Both check boxes share this handler; the sender is passed on unchanged, and ApplyValue tells
	/// the two boxes apart by it.
	/// </summary>
	private void OnCheckBoxCheckedChanged(object sender, EventArgs e)
	{
		base.HandleChange(sender);
	}

	private void OnPrintClick(object sender, EventArgs e)
	{
		// This and the preview handler pass the same target and differ only in the two flags,
		// which are swapped between them.
		this.PrintItem(printable, false, true);
	}

	private void OnPrintPreviewClick(object sender, EventArgs e)
	{
		this.PrintItem(printable, true, false);
	}

	protected override void Dispose(bool disposing)
	{
		// The components container is disposed only on an explicit dispose, not from a finalizer.
		if (disposing && (this.components != null))
			this.components.Dispose();
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
		this.tableLayoutPanelPrint = new System.Windows.Forms.TableLayoutPanel();
		this.buttonPrint = new System.Windows.Forms.Button();
		this.buttonPrintPreview = new System.Windows.Forms.Button();
		this.lineLabelMargins = new LineLabel();
		this.lineLabelCenterOnPage = new LineLabel();
		this.tableLayoutPanelMargins = new System.Windows.Forms.TableLayoutPanel();
		this.labelTop = new System.Windows.Forms.Label();
		this.labelLeft = new System.Windows.Forms.Label();
		this.labelRight = new System.Windows.Forms.Label();
		this.labelFooter = new System.Windows.Forms.Label();
		this.numericUpDownTopMargin = new System.Windows.Forms.NumericUpDown();
		this.numericUpDownLeftMargin = new System.Windows.Forms.NumericUpDown();
		this.numericUpDownRightMargin = new System.Windows.Forms.NumericUpDown();
		this.numericUpDownFooterMargin = new System.Windows.Forms.NumericUpDown();
		this.labelHeader = new System.Windows.Forms.Label();
		this.numericUpDownHeaderMargin = new System.Windows.Forms.NumericUpDown();
		this.labelBottom = new System.Windows.Forms.Label();
		this.numericUpDownBottomMargin = new System.Windows.Forms.NumericUpDown();
		this.tableLayoutPanelCenterOnPage = new System.Windows.Forms.TableLayoutPanel();
		this.checkBoxCenterHorizontal = new System.Windows.Forms.CheckBox();
		this.checkBoxCenterVertical = new System.Windows.Forms.CheckBox();
		this.tableLayoutPanelMain.SuspendLayout();
		this.tableLayoutPanelPrint.SuspendLayout();
		this.tableLayoutPanelMargins.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)this.numericUpDownTopMargin).BeginInit();
		((System.ComponentModel.ISupportInitialize)this.numericUpDownLeftMargin).BeginInit();
		((System.ComponentModel.ISupportInitialize)this.numericUpDownRightMargin).BeginInit();
		((System.ComponentModel.ISupportInitialize)this.numericUpDownFooterMargin).BeginInit();
		((System.ComponentModel.ISupportInitialize)this.numericUpDownHeaderMargin).BeginInit();
		((System.ComponentModel.ISupportInitialize)this.numericUpDownBottomMargin).BeginInit();
		this.tableLayoutPanelCenterOnPage.SuspendLayout();
		this.SuspendLayout();
		// 
		// tableLayoutPanelMain
		// 
		this.tableLayoutPanelMain.ColumnCount = 3;
		this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100f));
		this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 5f));
		this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelPrint, 2, 0);
		this.tableLayoutPanelMain.Controls.Add(this.lineLabelMargins, 0, 0);
		this.tableLayoutPanelMain.Controls.Add(this.lineLabelCenterOnPage, 0, 3);
		this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelMargins, 0, 1);
		this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelCenterOnPage, 0, 4);
		this.tableLayoutPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
		this.tableLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
		this.tableLayoutPanelMain.Margin = new System.Windows.Forms.Padding(0);
		this.tableLayoutPanelMain.MinimumSize = new System.Drawing.Size(372, 220);
		this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
		this.tableLayoutPanelMain.Padding = new System.Windows.Forms.Padding(8, 5, 8, 8);
		this.tableLayoutPanelMain.RowCount = 5;
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10f));
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelMain.Size = new System.Drawing.Size(480, 480);
		this.tableLayoutPanelMain.TabIndex = 0;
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
		this.tableLayoutPanelMain.SetRowSpan(this.tableLayoutPanelPrint, 5);
		this.tableLayoutPanelPrint.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelPrint.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5f));
		this.tableLayoutPanelPrint.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelPrint.Size = new System.Drawing.Size(85, 63);
		this.tableLayoutPanelPrint.TabIndex = 4;
		// 
		// buttonPrint
		// 
		this.buttonPrint.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
		this.buttonPrint.AutoSize = true;
		this.buttonPrint.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.buttonPrint.Location = new System.Drawing.Point(3, 3);
		this.buttonPrint.Name = "buttonPrint";
		this.buttonPrint.Size = new System.Drawing.Size(79, 23);
		this.buttonPrint.TabIndex = 0;
		this.buttonPrint.Text = "&Print...";
		this.buttonPrint.UseVisualStyleBackColor = true;
		this.buttonPrint.Click += new System.EventHandler(this.OnPrintClick);
		// 
		// buttonPrintPreview
		// 
		this.buttonPrintPreview.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
		this.buttonPrintPreview.AutoSize = true;
		this.buttonPrintPreview.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.buttonPrintPreview.Location = new System.Drawing.Point(3, 37);
		this.buttonPrintPreview.Name = "buttonPrintPreview";
		this.buttonPrintPreview.Size = new System.Drawing.Size(79, 23);
		this.buttonPrintPreview.TabIndex = 1;
		this.buttonPrintPreview.Text = "Print Previe&w";
		this.buttonPrintPreview.UseVisualStyleBackColor = true;
		this.buttonPrintPreview.Click += new System.EventHandler(this.OnPrintPreviewClick);
		// 
		// lineLabelMargins
		// 
		this.lineLabelMargins.Dock = System.Windows.Forms.DockStyle.Top;
		this.lineLabelMargins.Location = new System.Drawing.Point(11, 8);
		this.lineLabelMargins.Name = "lineLabelMargins";
		this.lineLabelMargins.Size = new System.Drawing.Size(362, 15);
		this.lineLabelMargins.TabIndex = 0;
		this.lineLabelMargins.TabStop = false;
		this.lineLabelMargins.Text = "Margins";
		// 
		// lineLabelCenterOnPage
		// 
		this.lineLabelCenterOnPage.Dock = System.Windows.Forms.DockStyle.Top;
		this.lineLabelCenterOnPage.Location = new System.Drawing.Point(11, 123);
		this.lineLabelCenterOnPage.Name = "lineLabelCenterOnPage";
		this.lineLabelCenterOnPage.Size = new System.Drawing.Size(362, 15);
		this.lineLabelCenterOnPage.TabIndex = 2;
		this.lineLabelCenterOnPage.TabStop = false;
		this.lineLabelCenterOnPage.Text = "Center printed pages";
		// 
		// tableLayoutPanelMargins
		// 
		this.tableLayoutPanelMargins.AutoSize = true;
		this.tableLayoutPanelMargins.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.tableLayoutPanelMargins.ColumnCount = 5;
		this.tableLayoutPanelMargins.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelMargins.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelMargins.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20f));
		this.tableLayoutPanelMargins.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelMargins.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelMargins.Controls.Add(this.labelTop, 0, 0);
		this.tableLayoutPanelMargins.Controls.Add(this.labelLeft, 0, 1);
		this.tableLayoutPanelMargins.Controls.Add(this.labelRight, 3, 1);
		this.tableLayoutPanelMargins.Controls.Add(this.labelFooter, 3, 2);
		this.tableLayoutPanelMargins.Controls.Add(this.numericUpDownTopMargin, 1, 0);
		this.tableLayoutPanelMargins.Controls.Add(this.numericUpDownLeftMargin, 1, 1);
		this.tableLayoutPanelMargins.Controls.Add(this.numericUpDownRightMargin, 4, 1);
		this.tableLayoutPanelMargins.Controls.Add(this.numericUpDownFooterMargin, 4, 2);
		this.tableLayoutPanelMargins.Controls.Add(this.labelHeader, 3, 0);
		this.tableLayoutPanelMargins.Controls.Add(this.numericUpDownHeaderMargin, 4, 0);
		this.tableLayoutPanelMargins.Controls.Add(this.labelBottom, 0, 2);
		this.tableLayoutPanelMargins.Controls.Add(this.numericUpDownBottomMargin, 1, 2);
		this.tableLayoutPanelMargins.Location = new System.Drawing.Point(11, 29);
		this.tableLayoutPanelMargins.Name = "tableLayoutPanelMargins";
		this.tableLayoutPanelMargins.RowCount = 3;
		this.tableLayoutPanelMargins.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelMargins.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelMargins.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelMargins.Size = new System.Drawing.Size(246, 78);
		this.tableLayoutPanelMargins.TabIndex = 1;
		// 
		// labelTop
		// 
		this.labelTop.Anchor = System.Windows.Forms.AnchorStyles.Left;
		this.labelTop.AutoSize = true;
		this.labelTop.Location = new System.Drawing.Point(3, 6);
		this.labelTop.Name = "labelTop";
		this.labelTop.Size = new System.Drawing.Size(26, 13);
		this.labelTop.TabIndex = 0;
		this.labelTop.Text = "&Top";
		// 
		// labelLeft
		// 
		this.labelLeft.Anchor = System.Windows.Forms.AnchorStyles.Left;
		this.labelLeft.AutoSize = true;
		this.labelLeft.Location = new System.Drawing.Point(3, 32);
		this.labelLeft.Name = "labelLeft";
		this.labelLeft.Size = new System.Drawing.Size(25, 13);
		this.labelLeft.TabIndex = 4;
		this.labelLeft.Text = "&Left";
		// 
		// labelRight
		// 
		this.labelRight.Anchor = System.Windows.Forms.AnchorStyles.Left;
		this.labelRight.AutoSize = true;
		this.labelRight.Location = new System.Drawing.Point(135, 32);
		this.labelRight.Name = "labelRight";
		this.labelRight.Size = new System.Drawing.Size(32, 13);
		this.labelRight.TabIndex = 6;
		this.labelRight.Text = "&Right";
		// 
		// labelFooter
		// 
		this.labelFooter.Anchor = System.Windows.Forms.AnchorStyles.Left;
		this.labelFooter.AutoSize = true;
		this.labelFooter.Location = new System.Drawing.Point(135, 58);
		this.labelFooter.Name = "labelFooter";
		this.labelFooter.Size = new System.Drawing.Size(37, 13);
		this.labelFooter.TabIndex = 10;
		this.labelFooter.Text = "&Footer";
		// 
		// numericUpDownTopMargin
		// 
		this.numericUpDownTopMargin.DecimalPlaces = 2;
		this.numericUpDownTopMargin.Increment = new decimal(new int[] {
            25,
            0,
            0,
            131072});
		this.numericUpDownTopMargin.Location = new System.Drawing.Point(49, 3);
		this.numericUpDownTopMargin.Name = "numericUpDownTopMargin";
		this.numericUpDownTopMargin.Size = new System.Drawing.Size(60, 20);
		this.numericUpDownTopMargin.TabIndex = 1;
		// 
		// numericUpDownLeftMargin
		// 
		this.numericUpDownLeftMargin.DecimalPlaces = 2;
		this.numericUpDownLeftMargin.Increment = new decimal(new int[] {
            25,
            0,
            0,
            131072});
		this.numericUpDownLeftMargin.Location = new System.Drawing.Point(49, 29);
		this.numericUpDownLeftMargin.Name = "numericUpDownLeftMargin";
		this.numericUpDownLeftMargin.Size = new System.Drawing.Size(60, 20);
		this.numericUpDownLeftMargin.TabIndex = 5;
		// 
		// numericUpDownRightMargin
		// 
		this.numericUpDownRightMargin.DecimalPlaces = 2;
		this.numericUpDownRightMargin.Increment = new decimal(new int[] {
            25,
            0,
            0,
            131072});
		this.numericUpDownRightMargin.Location = new System.Drawing.Point(183, 29);
		this.numericUpDownRightMargin.Name = "numericUpDownRightMargin";
		this.numericUpDownRightMargin.Size = new System.Drawing.Size(60, 20);
		this.numericUpDownRightMargin.TabIndex = 7;
		// 
		// numericUpDownFooterMargin
		// 
		this.numericUpDownFooterMargin.DecimalPlaces = 2;
		this.numericUpDownFooterMargin.Increment = new decimal(new int[] {
            25,
            0,
            0,
            131072});
		this.numericUpDownFooterMargin.Location = new System.Drawing.Point(183, 55);
		this.numericUpDownFooterMargin.Name = "numericUpDownFooterMargin";
		this.numericUpDownFooterMargin.Size = new System.Drawing.Size(60, 20);
		this.numericUpDownFooterMargin.TabIndex = 11;
		// 
		// labelHeader
		// 
		this.labelHeader.Anchor = System.Windows.Forms.AnchorStyles.Left;
		this.labelHeader.AutoSize = true;
		this.labelHeader.Location = new System.Drawing.Point(135, 6);
		this.labelHeader.Name = "labelHeader";
		this.labelHeader.Size = new System.Drawing.Size(42, 13);
		this.labelHeader.TabIndex = 2;
		this.labelHeader.Text = "He&ader";
		// 
		// numericUpDownHeaderMargin
		// 
		this.numericUpDownHeaderMargin.DecimalPlaces = 2;
		this.numericUpDownHeaderMargin.Increment = new decimal(new int[] {
            25,
            0,
            0,
            131072});
		this.numericUpDownHeaderMargin.Location = new System.Drawing.Point(183, 3);
		this.numericUpDownHeaderMargin.Name = "numericUpDownHeaderMargin";
		this.numericUpDownHeaderMargin.Size = new System.Drawing.Size(60, 20);
		this.numericUpDownHeaderMargin.TabIndex = 3;
		// 
		// labelBottom
		// 
		this.labelBottom.Anchor = System.Windows.Forms.AnchorStyles.Left;
		this.labelBottom.AutoSize = true;
		this.labelBottom.Location = new System.Drawing.Point(3, 58);
		this.labelBottom.Name = "labelBottom";
		this.labelBottom.Size = new System.Drawing.Size(40, 13);
		this.labelBottom.TabIndex = 8;
		this.labelBottom.Text = "&Bottom";
		// 
		// numericUpDownBottomMargin
		// 
		this.numericUpDownBottomMargin.DecimalPlaces = 2;
		this.numericUpDownBottomMargin.Increment = new decimal(new int[] {
            25,
            0,
            0,
            131072});
		this.numericUpDownBottomMargin.Location = new System.Drawing.Point(49, 55);
		this.numericUpDownBottomMargin.Name = "numericUpDownBottomMargin";
		this.numericUpDownBottomMargin.Size = new System.Drawing.Size(60, 20);
		this.numericUpDownBottomMargin.TabIndex = 9;
		// 
		// tableLayoutPanelCenterOnPage
		// 
		this.tableLayoutPanelCenterOnPage.AutoSize = true;
		this.tableLayoutPanelCenterOnPage.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.tableLayoutPanelCenterOnPage.ColumnCount = 3;
		this.tableLayoutPanelCenterOnPage.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelCenterOnPage.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20f));
		this.tableLayoutPanelCenterOnPage.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelCenterOnPage.Controls.Add(this.checkBoxCenterHorizontal, 0, 0);
		this.tableLayoutPanelCenterOnPage.Controls.Add(this.checkBoxCenterVertical, 2, 0);
		this.tableLayoutPanelCenterOnPage.Location = new System.Drawing.Point(11, 144);
		this.tableLayoutPanelCenterOnPage.Name = "tableLayoutPanelCenterOnPage";
		this.tableLayoutPanelCenterOnPage.RowCount = 1;
		this.tableLayoutPanelCenterOnPage.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelCenterOnPage.Size = new System.Drawing.Size(180, 23);
		this.tableLayoutPanelCenterOnPage.TabIndex = 3;
		// 
		// checkBoxCenterHorizontal
		// 
		this.checkBoxCenterHorizontal.AutoSize = true;
		this.checkBoxCenterHorizontal.Location = new System.Drawing.Point(3, 3);
		this.checkBoxCenterHorizontal.Name = "checkBoxCenterHorizontal";
		this.checkBoxCenterHorizontal.Size = new System.Drawing.Size(80, 17);
		this.checkBoxCenterHorizontal.TabIndex = 0;
		this.checkBoxCenterHorizontal.Text = "Hori&zontally";
		this.checkBoxCenterHorizontal.UseVisualStyleBackColor = true;
		this.checkBoxCenterHorizontal.CheckedChanged += new System.EventHandler(this.OnCheckBoxCheckedChanged);
		// 
		// checkBoxCenterVertical
		// 
		this.checkBoxCenterVertical.AutoSize = true;
		this.checkBoxCenterVertical.Location = new System.Drawing.Point(109, 3);
		this.checkBoxCenterVertical.Name = "checkBoxCenterVertical";
		this.checkBoxCenterVertical.Size = new System.Drawing.Size(68, 17);
		this.checkBoxCenterVertical.TabIndex = 1;
		this.checkBoxCenterVertical.Text = "&Vertically";
		this.checkBoxCenterVertical.UseVisualStyleBackColor = true;
		this.checkBoxCenterVertical.CheckedChanged += new System.EventHandler(this.OnCheckBoxCheckedChanged);
		// 
		// PanelPageSetupMargins
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.Controls.Add(this.tableLayoutPanelMain);
		this.Name = "PanelPageSetupMargins";
		this.Size = new System.Drawing.Size(480, 480);
		this.tableLayoutPanelMain.ResumeLayout(false);
		this.tableLayoutPanelMain.PerformLayout();
		this.tableLayoutPanelPrint.ResumeLayout(false);
		this.tableLayoutPanelPrint.PerformLayout();
		this.tableLayoutPanelMargins.ResumeLayout(false);
		this.tableLayoutPanelMargins.PerformLayout();
		((System.ComponentModel.ISupportInitialize)(this.numericUpDownTopMargin)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.numericUpDownLeftMargin)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.numericUpDownRightMargin)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.numericUpDownFooterMargin)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.numericUpDownHeaderMargin)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.numericUpDownBottomMargin)).EndInit();
		this.tableLayoutPanelCenterOnPage.ResumeLayout(false);
		this.tableLayoutPanelCenterOnPage.PerformLayout();
		this.ResumeLayout(false);

	}
}
