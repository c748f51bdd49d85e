/*
 * Builds a panel with four formatting sections (alignment, font, interior fill and number format)
 * and connects each section's on-screen controls to a choices model through a binding object. The
 * constructor builds the four models and four bindings only when categoryFlags equals All. Any
 * other value hides every section and leaves all bindings and models null. RunWithBusyGuard then
 * gives each existing binding its model. Several binding arguments are new controls that are never
 * added to the panel, so only part of each binding has visible UI here.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Linq;
using SpreadsheetGear.Windows.Forms;

class FormatOptionsPanel : CommandHostControl
{
	#region Public Constructors
	/// <summary>
	/// With no host, this form passes All, so every section is built and bound.
	/// </summary>
	public FormatOptionsPanel() : this(null, RangeExplorerCategoryFlags.All) {}
	internal FormatOptionsPanel(PanelHost window, RangeExplorerCategoryFlags categoryFlags) : base(window)
	{
		// Must run before the bindings are built, because they are passed the designer-created
		// controls, which are null until this call.
		this.InitializeComponent();

		// Only the exact All value builds sections. A partial set of flags falls to the else
		// branch and hides all four sections, not just the unselected ones.
		if (categoryFlags == RangeExplorerCategoryFlags.All)
		{
			alignment = new AlignmentState.AlignmentChoices.AlignmentChoicesList(this.GetHost());
			font = new FontState.FontFormat.FontChoicesList(this.GetHost());
			interior = new FillState.FillModel.InteriorChoicesList(this.GetHost());
			format = new Messaging.FormatChangedArgs.NumberFormatChoicesList(this.GetHost());

			// Only the two combo boxes are on screen. The radio buttons, spin box and check boxes
			// are new, unparented controls.
			alignmentProcessor = new BindingBase.AlignmentBinding(
				this.GetHost(),
				this,
				this.GetErrorProvider(),
				this.comboBoxAlignmentHorizontal,
				this.comboBoxAlignmentVertical,
				new System.Windows.Forms.RadioButton(),
				new System.Windows.Forms.RadioButton(),
				new System.Windows.Forms.RadioButton(),
				new System.Windows.Forms.RadioButton(),
				new System.Windows.Forms.NumericUpDown(),
				new System.Windows.Forms.CheckBox(),
				new System.Windows.Forms.CheckBox()
				);

			// The name, style and size labels and combos are visible. The extra combo box, color
			// selector and three check boxes are never placed on the panel.
			fontProcessor = new BindingBase.FontBinding(
				this.GetHost(),
				this,
				this.labelFontName,
				this.labelFontSize,
				this.comboBoxFontName,
				this.comboBoxFontStyle,
				this.comboBoxFontSize,
				new System.Windows.Forms.ComboBox(),
				new ColorSelector(),
				new System.Windows.Forms.CheckBox(),
				new System.Windows.Forms.CheckBox(),
				new System.Windows.Forms.CheckBox()
				);

			// Receives inner parts of the pickers: each color selector's list and the pattern
			// editor's drop-down button, not the picker controls themselves.
			interiorProcessor = new BindingBase.FillBinding(
				this.GetHost(),
				this, 
				this.colorPickerInteriorColor.GetList(), 
				this.colorPickerInteriorPatternColor.GetList(),
				this.patternPickerInterior.GetDropDownButton());

			// The category combo and format list are visible. The text box and check box passed
			// here are not.
			numberFormat = new BindingBase.ListBinding(
				this.GetHost(),
				this,
				this.GetErrorProvider(),
				this.comboBoxNumberFormatCategory,
				this.listBoxFormat,
				new System.Windows.Forms.TextBox(),
				new System.Windows.Forms.CheckBox()
				);
		}
		else
		{
			// Both the header line and the table of each section are hidden, leaving the panel
			// blank. The bindings stay null.
			this.lineLabelAlignment.Visible = false;
			this.lineLabelNumberFormat.Visible = false;
			this.lineLabelFont.Visible = false;
			this.lineLabelInterior.Visible = false;
			this.tableLayoutPanelAlignment.Visible = false;
			this.tableLayoutPanelNumberFormat.Visible = false;
			this.tableLayoutPanelFont.Visible = false;
			this.tableLayoutPanelInterior.Visible = false;
		}
	}
	#endregion

	#region Overrides
	/// <summary>
	/// Each null check matters because a non-All category flag leaves every binding unset.
	/// </summary>
	internal override void RunWithBusyGuard()
	{
		if (alignmentProcessor != null)
			alignmentProcessor.SetModel(alignment);
		if (fontProcessor != null)
			fontProcessor.SetModel(font);
		if (interiorProcessor != null)
			interiorProcessor.SetModel(interior);
		if (numberFormat != null)
			numberFormat.SetModel(format);
	}

	internal override string GetStatusText()
	{
		return "Select formatting options";
	}
	#endregion

	#region Protected Dispose

	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null))
			components.Dispose();

		base.Dispose(disposing);
	}

	#endregion

	#region Auto Generated Code

	/// <summary>
	/// The main table has two 50% columns split by a 5-pixel gap. The left column stacks alignment
	/// (rows 0–1), font (3–4) and interior (6–7), with 10-pixel spacer rows 2 and 5. Number format
	/// spans rows 1–8 on the right, and row 8 absorbs leftover height.
	/// </summary>
	private void InitializeComponent()
	{
		this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
		this.lineLabelAlignment = new LineLabel();
		this.tableLayoutPanelAlignment = new System.Windows.Forms.TableLayoutPanel();
		this.labelHorizontal = new System.Windows.Forms.Label();
		this.labelVertical = new System.Windows.Forms.Label();
		this.comboBoxAlignmentHorizontal = new System.Windows.Forms.ComboBox();
		this.comboBoxAlignmentVertical = new System.Windows.Forms.ComboBox();
		this.lineLabelFont = new LineLabel();
		this.tableLayoutPanelFont = new System.Windows.Forms.TableLayoutPanel();
		this.comboBoxFontStyle = new System.Windows.Forms.ComboBox();
		this.labelFontName = new System.Windows.Forms.Label();
		this.labelFontStyle = new System.Windows.Forms.Label();
		this.comboBoxFontName = new System.Windows.Forms.ComboBox();
		this.labelFontSize = new System.Windows.Forms.Label();
		this.comboBoxFontSize = new System.Windows.Forms.ComboBox();
		this.tableLayoutPanelInterior = new System.Windows.Forms.TableLayoutPanel();
		this.labelInteriorColor = new System.Windows.Forms.Label();
		this.labelInteriorPatternColor = new System.Windows.Forms.Label();
		this.labelInteriorPattern = new System.Windows.Forms.Label();
		this.patternPickerInterior = new PatternEditor();
		this.lineLabelInterior = new LineLabel();
		this.lineLabelNumberFormat = new LineLabel();
		this.tableLayoutPanelNumberFormat = new System.Windows.Forms.TableLayoutPanel();
		this.listBoxFormat = new System.Windows.Forms.ListBox();
		this.labelFormatCategory = new System.Windows.Forms.Label();
		this.labelFormat = new System.Windows.Forms.Label();
		this.comboBoxNumberFormatCategory = new System.Windows.Forms.ComboBox();
		this.colorPickerInteriorColor = new ColorSelector();
		this.colorPickerInteriorPatternColor = new ColorSelector();
		this.tableLayoutPanelMain.SuspendLayout();
		this.tableLayoutPanelAlignment.SuspendLayout();
		this.tableLayoutPanelFont.SuspendLayout();
		this.tableLayoutPanelInterior.SuspendLayout();
		this.tableLayoutPanelNumberFormat.SuspendLayout();
		this.SuspendLayout();
		// 
		// tableLayoutPanelMain
		// 
		this.tableLayoutPanelMain.ColumnCount = 3;
		this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
		this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 5F));
		this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
		this.tableLayoutPanelMain.Controls.Add(this.lineLabelAlignment, 0, 0);
		this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelAlignment, 0, 1);
		this.tableLayoutPanelMain.Controls.Add(this.lineLabelFont, 0, 3);
		this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelFont, 0, 4);
		this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelInterior, 0, 7);
		this.tableLayoutPanelMain.Controls.Add(this.lineLabelInterior, 0, 6);
		this.tableLayoutPanelMain.Controls.Add(this.lineLabelNumberFormat, 2, 0);
		this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelNumberFormat, 2, 1);
		this.tableLayoutPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
		this.tableLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
		this.tableLayoutPanelMain.Margin = new System.Windows.Forms.Padding(0);
		this.tableLayoutPanelMain.MinimumSize = new System.Drawing.Size(380, 330);
		this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
		this.tableLayoutPanelMain.Padding = new System.Windows.Forms.Padding(8, 5, 8, 8);
		this.tableLayoutPanelMain.RowCount = 9;
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
		this.tableLayoutPanelMain.Size = new System.Drawing.Size(480, 480);
		this.tableLayoutPanelMain.TabIndex = 0;
		// 
		// lineLabelAlignment
		// 
		this.lineLabelAlignment.Dock = System.Windows.Forms.DockStyle.Top;
		this.lineLabelAlignment.Location = new System.Drawing.Point(11, 8);
		this.lineLabelAlignment.Name = "lineLabelAlignment";
		this.lineLabelAlignment.Size = new System.Drawing.Size(223, 15);
		this.lineLabelAlignment.TabIndex = 0;
		this.lineLabelAlignment.TabStop = false;
		this.lineLabelAlignment.Text = "Alignment";
		// 
		// tableLayoutPanelAlignment
		// 
		this.tableLayoutPanelAlignment.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
		this.tableLayoutPanelAlignment.AutoSize = true;
		this.tableLayoutPanelAlignment.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.tableLayoutPanelAlignment.ColumnCount = 2;
		this.tableLayoutPanelAlignment.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelAlignment.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
		this.tableLayoutPanelAlignment.Controls.Add(this.labelHorizontal, 0, 0);
		this.tableLayoutPanelAlignment.Controls.Add(this.labelVertical, 0, 1);
		this.tableLayoutPanelAlignment.Controls.Add(this.comboBoxAlignmentHorizontal, 1, 0);
		this.tableLayoutPanelAlignment.Controls.Add(this.comboBoxAlignmentVertical, 1, 1);
		this.tableLayoutPanelAlignment.Location = new System.Drawing.Point(11, 29);
		this.tableLayoutPanelAlignment.Name = "tableLayoutPanelAlignment";
		this.tableLayoutPanelAlignment.RowCount = 2;
		this.tableLayoutPanelAlignment.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelAlignment.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelAlignment.Size = new System.Drawing.Size(223, 54);
		this.tableLayoutPanelAlignment.TabIndex = 1;
		// 
		// labelHorizontal
		// 
		this.labelHorizontal.Anchor = System.Windows.Forms.AnchorStyles.Left;
		this.labelHorizontal.AutoSize = true;
		this.labelHorizontal.Location = new System.Drawing.Point(3, 7);
		this.labelHorizontal.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
		this.labelHorizontal.Name = "labelHorizontal";
		this.labelHorizontal.Size = new System.Drawing.Size(57, 13);
		this.labelHorizontal.TabIndex = 0;
		this.labelHorizontal.Text = "&Horizontal:";
		// 
		// labelVertical
		// 
		this.labelVertical.Anchor = System.Windows.Forms.AnchorStyles.Left;
		this.labelVertical.AutoSize = true;
		this.labelVertical.Location = new System.Drawing.Point(3, 34);
		this.labelVertical.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
		this.labelVertical.Name = "labelVertical";
		this.labelVertical.Size = new System.Drawing.Size(45, 13);
		this.labelVertical.TabIndex = 2;
		this.labelVertical.Text = "&Vertical:";
		// 
		// comboBoxAlignmentHorizontal
		// 
		this.comboBoxAlignmentHorizontal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
		this.comboBoxAlignmentHorizontal.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.comboBoxAlignmentHorizontal.FormattingEnabled = true;
		this.comboBoxAlignmentHorizontal.Location = new System.Drawing.Point(63, 3);
		this.comboBoxAlignmentHorizontal.Name = "comboBoxHorizontal";
		this.comboBoxAlignmentHorizontal.Size = new System.Drawing.Size(157, 21);
		this.comboBoxAlignmentHorizontal.TabIndex = 1;
		// 
		// comboBoxAlignmentVertical
		// 
		this.comboBoxAlignmentVertical.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
		this.comboBoxAlignmentVertical.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.comboBoxAlignmentVertical.FormattingEnabled = true;
		this.comboBoxAlignmentVertical.Location = new System.Drawing.Point(63, 30);
		this.comboBoxAlignmentVertical.Name = "comboBoxVertical";
		this.comboBoxAlignmentVertical.Size = new System.Drawing.Size(157, 21);
		this.comboBoxAlignmentVertical.TabIndex = 3;
		// 
		// lineLabelFont
		// 
		this.lineLabelFont.Dock = System.Windows.Forms.DockStyle.Top;
		this.lineLabelFont.Location = new System.Drawing.Point(11, 99);
		this.lineLabelFont.Name = "lineLabelFont";
		this.lineLabelFont.Size = new System.Drawing.Size(223, 15);
		this.lineLabelFont.TabIndex = 2;
		this.lineLabelFont.TabStop = false;
		this.lineLabelFont.Text = "Font";
		// 
		// tableLayoutPanelFont
		// 
		this.tableLayoutPanelFont.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
		this.tableLayoutPanelFont.AutoSize = true;
		this.tableLayoutPanelFont.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.tableLayoutPanelFont.ColumnCount = 3;
		this.tableLayoutPanelFont.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelFont.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 60F));
		this.tableLayoutPanelFont.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40F));
		this.tableLayoutPanelFont.Controls.Add(this.comboBoxFontStyle, 1, 1);
		this.tableLayoutPanelFont.Controls.Add(this.labelFontName, 0, 0);
		this.tableLayoutPanelFont.Controls.Add(this.labelFontStyle, 0, 1);
		this.tableLayoutPanelFont.Controls.Add(this.comboBoxFontName, 1, 0);
		this.tableLayoutPanelFont.Controls.Add(this.labelFontSize, 0, 2);
		this.tableLayoutPanelFont.Controls.Add(this.comboBoxFontSize, 1, 2);
		this.tableLayoutPanelFont.Location = new System.Drawing.Point(11, 120);
		this.tableLayoutPanelFont.Name = "tableLayoutPanelFont";
		this.tableLayoutPanelFont.RowCount = 3;
		this.tableLayoutPanelFont.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelFont.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelFont.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelFont.Size = new System.Drawing.Size(223, 81);
		this.tableLayoutPanelFont.TabIndex = 3;
		// 
		// comboBoxFontStyle
		// 
		this.comboBoxFontStyle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
		this.comboBoxFontStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.comboBoxFontStyle.FormattingEnabled = true;
		this.comboBoxFontStyle.Location = new System.Drawing.Point(44, 30);
		this.comboBoxFontStyle.Name = "comboBoxFontStyle";
		this.comboBoxFontStyle.Size = new System.Drawing.Size(103, 21);
		this.comboBoxFontStyle.TabIndex = 3;
		// 
		// labelFontName
		// 
		this.labelFontName.Anchor = System.Windows.Forms.AnchorStyles.Left;
		this.labelFontName.AutoSize = true;
		this.labelFontName.Location = new System.Drawing.Point(3, 7);
		this.labelFontName.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
		this.labelFontName.Name = "labelFontName";
		this.labelFontName.Size = new System.Drawing.Size(38, 13);
		this.labelFontName.TabIndex = 0;
		this.labelFontName.Text = "&Name:";
		// 
		// labelFontStyle
		// 
		this.labelFontStyle.Anchor = System.Windows.Forms.AnchorStyles.Left;
		this.labelFontStyle.AutoSize = true;
		this.labelFontStyle.Location = new System.Drawing.Point(3, 34);
		this.labelFontStyle.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
		this.labelFontStyle.Name = "labelFontStyle";
		this.labelFontStyle.Size = new System.Drawing.Size(33, 13);
		this.labelFontStyle.TabIndex = 2;
		this.labelFontStyle.Text = "S&tyle:";
		// 
		// comboBoxFontName
		// 
		this.comboBoxFontName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
		this.tableLayoutPanelFont.SetColumnSpan(this.comboBoxFontName, 2);
		this.comboBoxFontName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.comboBoxFontName.FormattingEnabled = true;
		this.comboBoxFontName.Location = new System.Drawing.Point(44, 3);
		this.comboBoxFontName.Name = "comboBoxFontName";
		this.comboBoxFontName.Size = new System.Drawing.Size(176, 21);
		this.comboBoxFontName.TabIndex = 1;
		// 
		// labelFontSize
		// 
		this.labelFontSize.Anchor = System.Windows.Forms.AnchorStyles.Left;
		this.labelFontSize.AutoSize = true;
		this.labelFontSize.Location = new System.Drawing.Point(3, 61);
		this.labelFontSize.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
		this.labelFontSize.Name = "labelFontSize";
		this.labelFontSize.Size = new System.Drawing.Size(30, 13);
		this.labelFontSize.TabIndex = 4;
		this.labelFontSize.Text = "&Size:";
		// 
		// comboBoxFontSize
		// 
		this.comboBoxFontSize.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
		this.comboBoxFontSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.comboBoxFontSize.FormattingEnabled = true;
		this.comboBoxFontSize.Location = new System.Drawing.Point(44, 57);
		this.comboBoxFontSize.Name = "comboBoxFontSize";
		this.comboBoxFontSize.Size = new System.Drawing.Size(103, 21);
		this.comboBoxFontSize.TabIndex = 5;
		// 
		// tableLayoutPanelInterior
		// 
		this.tableLayoutPanelInterior.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
		this.tableLayoutPanelInterior.AutoSize = true;
		this.tableLayoutPanelInterior.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.tableLayoutPanelInterior.ColumnCount = 2;
		this.tableLayoutPanelInterior.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelInterior.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
		this.tableLayoutPanelInterior.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
		this.tableLayoutPanelInterior.Controls.Add(this.labelInteriorColor, 0, 0);
		this.tableLayoutPanelInterior.Controls.Add(this.labelInteriorPatternColor, 0, 1);
		this.tableLayoutPanelInterior.Controls.Add(this.labelInteriorPattern, 0, 2);
		this.tableLayoutPanelInterior.Controls.Add(this.patternPickerInterior, 1, 2);
		this.tableLayoutPanelInterior.Controls.Add(this.colorPickerInteriorColor, 1, 0);
		this.tableLayoutPanelInterior.Controls.Add(this.colorPickerInteriorPatternColor, 1, 1);
		this.tableLayoutPanelInterior.Location = new System.Drawing.Point(11, 238);
		this.tableLayoutPanelInterior.Name = "tableLayoutPanelInterior";
		this.tableLayoutPanelInterior.RowCount = 3;
		this.tableLayoutPanelInterior.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelInterior.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelInterior.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelInterior.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
		this.tableLayoutPanelInterior.Size = new System.Drawing.Size(223, 81);
		this.tableLayoutPanelInterior.TabIndex = 5;
		// 
		// labelInteriorColor
		// 
		this.labelInteriorColor.Anchor = System.Windows.Forms.AnchorStyles.Left;
		this.labelInteriorColor.AutoSize = true;
		this.labelInteriorColor.Location = new System.Drawing.Point(3, 7);
		this.labelInteriorColor.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
		this.labelInteriorColor.Name = "labelInteriorColor";
		this.labelInteriorColor.Size = new System.Drawing.Size(34, 13);
		this.labelInteriorColor.TabIndex = 0;
		this.labelInteriorColor.Text = "&Color:";
		// 
		// labelInteriorPatternColor
		// 
		this.labelInteriorPatternColor.Anchor = System.Windows.Forms.AnchorStyles.Left;
		this.labelInteriorPatternColor.AutoSize = true;
		this.labelInteriorPatternColor.Location = new System.Drawing.Point(3, 34);
		this.labelInteriorPatternColor.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
		this.labelInteriorPatternColor.Name = "labelInteriorPatternColor";
		this.labelInteriorPatternColor.Size = new System.Drawing.Size(70, 13);
		this.labelInteriorPatternColor.TabIndex = 2;
		this.labelInteriorPatternColor.Text = "Pattern c&olor:";
		// 
		// labelInteriorPattern
		// 
		this.labelInteriorPattern.Anchor = System.Windows.Forms.AnchorStyles.Left;
		this.labelInteriorPattern.AutoSize = true;
		this.labelInteriorPattern.Location = new System.Drawing.Point(3, 61);
		this.labelInteriorPattern.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
		this.labelInteriorPattern.Name = "labelInteriorPattern";
		this.labelInteriorPattern.Size = new System.Drawing.Size(44, 13);
		this.labelInteriorPattern.TabIndex = 4;
		this.labelInteriorPattern.Text = "&Pattern:";
		// 
		// patternPickerInterior
		// 
		this.patternPickerInterior.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
		this.patternPickerInterior.Location = new System.Drawing.Point(76, 57);
		this.patternPickerInterior.Name = "patternPickerInterior";
		this.patternPickerInterior.Size = new System.Drawing.Size(144, 21);
		this.patternPickerInterior.TabIndex = 5;
		// 
		// lineLabelInterior
		// 
		this.lineLabelInterior.Dock = System.Windows.Forms.DockStyle.Top;
		this.lineLabelInterior.Location = new System.Drawing.Point(11, 217);
		this.lineLabelInterior.Name = "lineLabelInterior";
		this.lineLabelInterior.Size = new System.Drawing.Size(223, 15);
		this.lineLabelInterior.TabIndex = 4;
		this.lineLabelInterior.TabStop = false;
		this.lineLabelInterior.Text = "Interior";
		// 
		// lineLabelNumberFormat
		// 
		this.lineLabelNumberFormat.Dock = System.Windows.Forms.DockStyle.Top;
		this.lineLabelNumberFormat.Location = new System.Drawing.Point(245, 8);
		this.lineLabelNumberFormat.Name = "lineLabelNumberFormat";
		this.lineLabelNumberFormat.Size = new System.Drawing.Size(224, 15);
		this.lineLabelNumberFormat.TabIndex = 6;
		this.lineLabelNumberFormat.TabStop = false;
		this.lineLabelNumberFormat.Text = "Number Format";
		// 
		// tableLayoutPanelNumberFormat
		// 
		this.tableLayoutPanelNumberFormat.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
		this.tableLayoutPanelNumberFormat.ColumnCount = 2;
		this.tableLayoutPanelNumberFormat.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelNumberFormat.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
		this.tableLayoutPanelNumberFormat.Controls.Add(this.listBoxFormat, 0, 2);
		this.tableLayoutPanelNumberFormat.Controls.Add(this.labelFormatCategory, 0, 0);
		this.tableLayoutPanelNumberFormat.Controls.Add(this.labelFormat, 0, 1);
		this.tableLayoutPanelNumberFormat.Controls.Add(this.comboBoxNumberFormatCategory, 1, 0);
		this.tableLayoutPanelNumberFormat.Location = new System.Drawing.Point(245, 29);
		this.tableLayoutPanelNumberFormat.Name = "tableLayoutPanelNumberFormat";
		this.tableLayoutPanelNumberFormat.RowCount = 3;
		this.tableLayoutPanelMain.SetRowSpan(this.tableLayoutPanelNumberFormat, 8);
		this.tableLayoutPanelNumberFormat.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelNumberFormat.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelNumberFormat.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
		this.tableLayoutPanelNumberFormat.Size = new System.Drawing.Size(224, 440);
		this.tableLayoutPanelNumberFormat.TabIndex = 7;
		// 
		// listBoxFormat
		// 
		this.tableLayoutPanelNumberFormat.SetColumnSpan(this.listBoxFormat, 2);
		this.listBoxFormat.Dock = System.Windows.Forms.DockStyle.Fill;
		this.listBoxFormat.FormattingEnabled = true;
		this.listBoxFormat.IntegralHeight = false;
		this.listBoxFormat.Location = new System.Drawing.Point(3, 49);
		this.listBoxFormat.Name = "listBoxFormat";
		this.listBoxFormat.ScrollAlwaysVisible = true;
		this.listBoxFormat.Size = new System.Drawing.Size(218, 388);
		this.listBoxFormat.TabIndex = 3;
		// 
		// labelFormatCategory
		// 
		this.labelFormatCategory.Anchor = System.Windows.Forms.AnchorStyles.Left;
		this.labelFormatCategory.AutoSize = true;
		this.labelFormatCategory.Location = new System.Drawing.Point(3, 7);
		this.labelFormatCategory.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
		this.labelFormatCategory.Name = "labelFormatCategory";
		this.labelFormatCategory.Size = new System.Drawing.Size(52, 13);
		this.labelFormatCategory.TabIndex = 0;
		this.labelFormatCategory.Text = "C&ategory:";
		// 
		// labelFormat
		// 
		this.labelFormat.Anchor = System.Windows.Forms.AnchorStyles.Left;
		this.labelFormat.AutoSize = true;
		this.tableLayoutPanelNumberFormat.SetColumnSpan(this.labelFormat, 2);
		this.labelFormat.Location = new System.Drawing.Point(3, 33);
		this.labelFormat.Margin = new System.Windows.Forms.Padding(3, 6, 0, 0);
		this.labelFormat.Name = "labelFormat";
		this.labelFormat.Size = new System.Drawing.Size(42, 13);
		this.labelFormat.TabIndex = 2;
		this.labelFormat.Text = "&Format:";
		// 
		// comboBoxNumberFormatCategory
		// 
		this.comboBoxNumberFormatCategory.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
		this.comboBoxNumberFormatCategory.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.comboBoxNumberFormatCategory.FormattingEnabled = true;
		this.comboBoxNumberFormatCategory.Location = new System.Drawing.Point(58, 3);
		this.comboBoxNumberFormatCategory.Name = "comboBoxNumberFormatCategory";
		this.comboBoxNumberFormatCategory.Size = new System.Drawing.Size(163, 21);
		this.comboBoxNumberFormatCategory.TabIndex = 1;
		// 
		// colorPickerInteriorColor
		// 
		this.colorPickerInteriorColor.Location = new System.Drawing.Point(76, 3);
		this.colorPickerInteriorColor.Name = "colorPickerInteriorColor";
		this.colorPickerInteriorColor.Size = new System.Drawing.Size(144, 21);
		this.colorPickerInteriorColor.TabIndex = 6;
		this.colorPickerInteriorColor.Text = "themeColorPickerDropDown1";
		// 
		// colorPickerInteriorPatternColor
		// 
		this.colorPickerInteriorPatternColor.Location = new System.Drawing.Point(76, 30);
		this.colorPickerInteriorPatternColor.Name = "colorPickerInteriorPatternColor";
		this.colorPickerInteriorPatternColor.Size = new System.Drawing.Size(144, 21);
		this.colorPickerInteriorPatternColor.TabIndex = 7;
		this.colorPickerInteriorPatternColor.Text = "themeColorPickerDropDown1";
		// 
		// PanelRange
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.Controls.Add(this.tableLayoutPanelMain);
		this.Name = "PanelRange";
		this.Size = new System.Drawing.Size(480, 480);
		this.tableLayoutPanelMain.ResumeLayout(false);
		this.tableLayoutPanelMain.PerformLayout();
		this.tableLayoutPanelAlignment.ResumeLayout(false);
		this.tableLayoutPanelAlignment.PerformLayout();
		this.tableLayoutPanelFont.ResumeLayout(false);
		this.tableLayoutPanelFont.PerformLayout();
		this.tableLayoutPanelInterior.ResumeLayout(false);
		this.tableLayoutPanelInterior.PerformLayout();
		this.tableLayoutPanelNumberFormat.ResumeLayout(false);
		this.tableLayoutPanelNumberFormat.PerformLayout();
		this.ResumeLayout(false);

	}
	/// <summary>
	/// Several of these controls are handed to the bindings in the constructor, so renaming or
	/// removing one means updating that code too.
	/// </summary>
	private TableLayoutPanel tableLayoutPanelMain;
	private TableLayoutPanel tableLayoutPanelAlignment;
	private ComboBox comboBoxAlignmentHorizontal;
	private Label labelHorizontal;
	private Label labelVertical;
	private ComboBox comboBoxAlignmentVertical;
	private TableLayoutPanel tableLayoutPanelFont;
	private Label labelFontName;
	private ComboBox comboBoxFontName;
	private Label labelFontSize;
	private ComboBox comboBoxFontSize;
	private Label labelFontStyle;
	private ComboBox comboBoxFontStyle;
	private TableLayoutPanel tableLayoutPanelInterior;
	private Label labelInteriorColor;
	private PatternEditor patternPickerInterior;
	private Label labelInteriorPatternColor;
	private Label labelInteriorPattern;
	private LineLabel lineLabelAlignment;
	private LineLabel lineLabelFont;
	private LineLabel lineLabelInterior;
	private LineLabel lineLabelNumberFormat;
	private TableLayoutPanel tableLayoutPanelNumberFormat;
	private Label labelFormatCategory;
	private ComboBox comboBoxNumberFormatCategory;
	private ListBox listBoxFormat;
	private Label labelFormat;
	private ColorSelector colorPickerInteriorColor;
	private ColorSelector colorPickerInteriorPatternColor;
	#endregion

	#region Private

	/// <summary>
	/// All four bindings stay null unless the panel was built with All.
	/// </summary>
	private BindingBase.AlignmentBinding alignmentProcessor;
	private BindingBase.FillBinding interiorProcessor;
	private BindingBase.FontBinding fontProcessor;
	private BindingBase.ListBinding numberFormat;
	/// <summary>
	/// These are the models passed to the bindings in RunWithBusyGuard; they are likewise null
	/// without All.
	/// </summary>
	private Messaging.FormatChangedArgs format;
	private FillState.FillModel interior;
	private FontState.FontFormat font;
	private AlignmentState.AlignmentChoices alignment;
	private IContainer components;
	#endregion
}
