/*
 * Builds an options panel with alignment, font, interior and number-format sections, and ties each
 * section's controls to a model through a binding object. With the All flag the constructor
 * creates the models and bindings; with any other flag it hides every section and leaves them
 * null. Commit then gives each binding its model and skips any binding that was never created.
 */
using System.Windows.Forms;
using System.Drawing;
using SpreadsheetGear;
using SpreadsheetGear.Drawing;
using SpreadsheetGear.Windows.Forms;

internal class RangeFormatPanel : OptionsPanelBase
{
    /// <summary>
    /// These bindings and the models below stay null unless the constructor receives
    /// RangeExplorerCategoryFlags.All, which is why Commit null-checks them.
    /// </summary>
    private BindingBase.AlignmentBinding alignmentController;
    private BindingBase.FontBinding fontController;
    private BindingBase.FillBinding interiorPanel;
    private BindingBase.ListBinding numberFormatBinder;
    private AlignmentFormatting.AlignmentModelBase alignmentModel;
    private FormatOperations.FormatTarget formatTarget;
    private InteriorFormatting.InteriorTarget interiorTarget;
    private FormatCategory formatCategory;

    private System.ComponentModel.IContainer components;
    private TableLayoutPanel tableLayoutPanelMain;
    private TableLayoutPanel tableLayoutPanelAlignment;
    private ComboBox comboBoxHorizontal;
    private Label labelHorizontal;
    private Label labelVertical;
    private ComboBox comboBoxVertical;
    private TableLayoutPanel tableLayoutPanelFont;
    private ComboBox comboBoxFontSize;
    private Label labelFontSize;
    private ComboBox comboBoxFontStyle;
    private Label labelFontStyle;
    private Label labelFontName;
    private ComboBox comboBoxFontName;
    private TableLayoutPanel tableLayoutPanelInterior;
    private Label labelInteriorPattern;
    private Label labelInteriorPatternColor;
    private Label labelInteriorColor;
    private PatternPicker2 patternPickerInterior;
    private TableLayoutPanel tableLayoutPanelNumberFormat;
    private Label labelFormatCategory;
    private Label labelFormat;
    private ComboBox comboBoxNumberFormatCategory;
    private System.Windows.Forms.ListBox listBoxFormat;
    private LineLabel lineLabelAlignment;
    private LineLabel lineLabelFont;
    private LineLabel lineLabelInterior;
    private LineLabel lineLabelNumberFormat;
    private ColorSelector colorPickerInteriorColor;
    private ColorSelector colorPickerInteriorPatternColor;

    /// <summary>
    /// Passes no parent context and the All flag, so every section is built and bound.
    /// </summary>
    public RangeFormatPanel()
        : this(null, RangeExplorerCategoryFlags.All)
    { }

    internal RangeFormatPanel(PanelContext context, RangeExplorerCategoryFlags categoryFlags)
        : base(context)
    {
        // The form's controls must exist first, because the bindings below take them as arguments.
        this.InitializeComponent();
        if (categoryFlags == RangeExplorerCategoryFlags.All)
        {
            this.alignmentModel = new AlignmentFormatting.AlignmentModelBase.AlignmentModel(this.GetHost());
            this.formatTarget = new FormatOperations.FormatTarget.CellFormatTarget(this.GetHost());
            this.interiorTarget = new InteriorFormatting.InteriorTarget.RangeInteriorTarget(this.GetHost());
            this.formatCategory = new NumberFormatModel(this.GetHost());

            // Only the two alignment combo boxes come from the form; the radio buttons, numeric
            // box and check boxes are created inline and never added to the panel.
            this.alignmentController = new BindingBase.AlignmentBinding(GetHost(), this, GetErrorProvider(), this.comboBoxHorizontal, this.comboBoxVertical, new RadioButton(), new RadioButton(), new RadioButton(), new RadioButton(), new NumericUpDown(), new CheckBox(), new CheckBox());
            // The font name, style and size controls come from the form; the extra combo box,
            // color selector and check boxes are created here and not shown.
            this.fontController = new BindingBase.FontBinding(this.GetHost(), this, this.labelFontName, this.labelFontSize, this.comboBoxFontName, this.comboBoxFontStyle, this.comboBoxFontSize, new ComboBox(), new ColorSelector(), new CheckBox(), new CheckBox(), new CheckBox());
            // The fill colors come from each ColorSelector's list and the pattern from the
            // picker's drop-down.
            this.interiorPanel = new BindingBase.FillBinding(this.GetHost(), this, this.colorPickerInteriorColor.GetList(), this.colorPickerInteriorPatternColor.GetList(), this.patternPickerInterior.GetDropDown());
            this.numberFormatBinder = new BindingBase.ListBinding(this.GetHost(), this, this.GetErrorProvider(), this.comboBoxNumberFormatCategory, this.listBoxFormat, new TextBox(), new CheckBox());
        }
        else
        {
            // Any flag other than All hides all eight section controls, so the panel shows
            // nothing.
            this.lineLabelAlignment.Visible = false;
            this.lineLabelFont.Visible = false;
            this.lineLabelInterior.Visible = false;
            this.lineLabelNumberFormat.Visible = false;
            this.tableLayoutPanelAlignment.Visible = false;
            this.tableLayoutPanelFont.Visible = false;
            this.tableLayoutPanelInterior.Visible = false;
            this.tableLayoutPanelNumberFormat.Visible = false;
        }       
    }

    /// <summary>
    /// Hands each binding its model; bindings left null by a non-All constructor are skipped.
    /// </summary>
    internal override void Commit()
    {
        if (this.alignmentController != null)
            this.alignmentController.SetModel(this.alignmentModel);
        if (this.fontController != null)
            this.fontController.SetModel(this.formatTarget);
        if (this.interiorPanel != null)
            this.interiorPanel.SetModel(this.interiorTarget);
        if (this.numberFormatBinder != null)
            this.numberFormatBinder.SetModel(this.formatCategory);
    }

    internal override string GetTitle()
    {
        return "Select formatting options";
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (this.components != null))
            this.components.Dispose();
        base.Dispose(disposing);
    }

    /// <summary>
    /// Three-column main table: two 50% halves split by a 5-pixel gap. The left half stacks the
    /// alignment, font and interior sections with 10-pixel spacer rows, and the number-format
    /// section spans eight rows on the right. Layout stays suspended until all tables are filled.
    /// </summary>
    private void InitializeComponent()
    {
        this.tableLayoutPanelMain = new TableLayoutPanel();
        this.lineLabelAlignment = new LineLabel();
        this.tableLayoutPanelAlignment = new TableLayoutPanel();
        this.labelHorizontal = new Label();
        this.labelVertical = new Label();
        this.comboBoxHorizontal = new ComboBox();
        this.comboBoxVertical = new ComboBox();
        this.lineLabelFont = new LineLabel();
        this.tableLayoutPanelFont = new TableLayoutPanel();
        this.comboBoxFontStyle = new ComboBox();
        this.labelFontName = new Label();
        this.labelFontStyle = new Label();
        this.comboBoxFontName = new ComboBox();
        this.labelFontSize = new Label();
        this.comboBoxFontSize = new ComboBox();
        this.tableLayoutPanelInterior = new TableLayoutPanel();
        this.labelInteriorColor = new Label();
        this.labelInteriorPatternColor = new Label();
        this.labelInteriorPattern = new Label();
        this.patternPickerInterior = new PatternPicker2();
        this.lineLabelInterior = new LineLabel();
        this.lineLabelNumberFormat = new LineLabel();
        this.tableLayoutPanelNumberFormat = new TableLayoutPanel();
        this.listBoxFormat = new ListBox();
        this.labelFormatCategory = new Label();
        this.labelFormat = new Label();
        this.comboBoxNumberFormatCategory = new ComboBox();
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
        this.tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50.0F));
        this.tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 5F));
        this.tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50.0F));
        this.tableLayoutPanelMain.Controls.Add(this.lineLabelAlignment, 0, 0);
        this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelAlignment, 0, 1);
        this.tableLayoutPanelMain.Controls.Add(this.lineLabelFont, 0, 3);
        this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelFont, 0, 4);
        this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelInterior, 0, 7);
        this.tableLayoutPanelMain.Controls.Add(this.lineLabelInterior, 0, 6);
        this.tableLayoutPanelMain.Controls.Add(this.lineLabelNumberFormat, 2, 0);
        this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelNumberFormat, 2, 1);
        this.tableLayoutPanelMain.Dock = DockStyle.Fill;
        this.tableLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
        this.tableLayoutPanelMain.Margin = new Padding(0);
        this.tableLayoutPanelMain.MinimumSize = new System.Drawing.Size(380, 330);
        this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
        this.tableLayoutPanelMain.Padding = new Padding(8, 5, 8, 8);
        this.tableLayoutPanelMain.RowCount = 9;
        this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 10F));
        this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 10F));
        this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        this.tableLayoutPanelMain.Size = new System.Drawing.Size(480, 480);
        this.tableLayoutPanelMain.TabIndex = 0;
        // 
        // lineLabelAlignment
        // 
        this.lineLabelAlignment.Dock = DockStyle.Top;
        this.lineLabelAlignment.Location = new System.Drawing.Point(11, 8);
        this.lineLabelAlignment.Name = "lineLabelAlignment";
        this.lineLabelAlignment.Size = new System.Drawing.Size(223, 15);
        this.lineLabelAlignment.TabIndex = 0;
        this.lineLabelAlignment.TabStop = false;
        this.lineLabelAlignment.Text = "Alignment";
        // 
        // tableLayoutPanelAlignment
        // 
        this.tableLayoutPanelAlignment.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                    | AnchorStyles.Right)));
        this.tableLayoutPanelAlignment.AutoSize = true;
        this.tableLayoutPanelAlignment.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanelAlignment.ColumnCount = 2;
        this.tableLayoutPanelAlignment.ColumnStyles.Add(new ColumnStyle());
        this.tableLayoutPanelAlignment.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        this.tableLayoutPanelAlignment.Controls.Add(this.labelHorizontal, 0, 0);
        this.tableLayoutPanelAlignment.Controls.Add(this.labelVertical, 0, 1);
        this.tableLayoutPanelAlignment.Controls.Add(this.comboBoxHorizontal, 1, 0);
        this.tableLayoutPanelAlignment.Controls.Add(this.comboBoxVertical, 1, 1);
        this.tableLayoutPanelAlignment.Location = new System.Drawing.Point(11, 29);
        this.tableLayoutPanelAlignment.Name = "tableLayoutPanelAlignment";
        this.tableLayoutPanelAlignment.RowCount = 2;
        this.tableLayoutPanelAlignment.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelAlignment.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelAlignment.Size = new System.Drawing.Size(223, 54);
        this.tableLayoutPanelAlignment.TabIndex = 1;
        // 
        // labelHorizontal
        // 
        this.labelHorizontal.Anchor = AnchorStyles.Left;
        this.labelHorizontal.AutoSize = true;
        this.labelHorizontal.Location = new System.Drawing.Point(3, 7);
        this.labelHorizontal.Margin = new Padding(3, 0, 0, 0);
        this.labelHorizontal.Name = "labelHorizontal";
        this.labelHorizontal.Size = new System.Drawing.Size(57, 13);
        this.labelHorizontal.TabIndex = 0;
        this.labelHorizontal.Text = "&Horizontal:";
        // 
        // labelVertical
        // 
        this.labelVertical.Anchor = AnchorStyles.Left;
        this.labelVertical.AutoSize = true;
        this.labelVertical.Location = new System.Drawing.Point(3, 34);
        this.labelVertical.Margin = new Padding(3, 0, 0, 0);
        this.labelVertical.Name = "labelVertical";
        this.labelVertical.Size = new System.Drawing.Size(45, 13);
        this.labelVertical.TabIndex = 2;
        this.labelVertical.Text = "&Vertical:";
        // 
        // comboBoxHorizontal
        // 
        this.comboBoxHorizontal.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                    | AnchorStyles.Right)));
        this.comboBoxHorizontal.DropDownStyle = ComboBoxStyle.DropDownList;
        this.comboBoxHorizontal.FormattingEnabled = true;
        this.comboBoxHorizontal.Location = new System.Drawing.Point(63, 3);
        this.comboBoxHorizontal.Name = "comboBoxHorizontal";
        this.comboBoxHorizontal.Size = new System.Drawing.Size(157, 21);
        this.comboBoxHorizontal.TabIndex = 1;
        // 
        // comboBoxVertical
        // 
        this.comboBoxVertical.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                    | AnchorStyles.Right)));
        this.comboBoxVertical.DropDownStyle = ComboBoxStyle.DropDownList;
        this.comboBoxVertical.FormattingEnabled = true;
        this.comboBoxVertical.Location = new System.Drawing.Point(63, 30);
        this.comboBoxVertical.Name = "comboBoxVertical";
        this.comboBoxVertical.Size = new System.Drawing.Size(157, 21);
        this.comboBoxVertical.TabIndex = 3;
        // 
        // lineLabelFont
        // 
        this.lineLabelFont.Dock = DockStyle.Top;
        this.lineLabelFont.Location = new System.Drawing.Point(11, 99);
        this.lineLabelFont.Name = "lineLabelFont";
        this.lineLabelFont.Size = new System.Drawing.Size(223, 15);
        this.lineLabelFont.TabIndex = 2;
        this.lineLabelFont.TabStop = false;
        this.lineLabelFont.Text = "Font";
        // 
        // tableLayoutPanelFont
        // 
        this.tableLayoutPanelFont.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                    | AnchorStyles.Right)));
        this.tableLayoutPanelFont.AutoSize = true;
        this.tableLayoutPanelFont.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanelFont.ColumnCount = 3;
        this.tableLayoutPanelFont.ColumnStyles.Add(new ColumnStyle());
        this.tableLayoutPanelFont.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 60F));
        this.tableLayoutPanelFont.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40F));
        this.tableLayoutPanelFont.Controls.Add(this.comboBoxFontStyle, 1, 1);
        this.tableLayoutPanelFont.Controls.Add(this.labelFontName, 0, 0);
        this.tableLayoutPanelFont.Controls.Add(this.labelFontStyle, 0, 1);
        this.tableLayoutPanelFont.Controls.Add(this.comboBoxFontName, 1, 0);
        this.tableLayoutPanelFont.Controls.Add(this.labelFontSize, 0, 2);
        this.tableLayoutPanelFont.Controls.Add(this.comboBoxFontSize, 1, 2);
        this.tableLayoutPanelFont.Location = new System.Drawing.Point(11, 120);
        this.tableLayoutPanelFont.Name = "tableLayoutPanelFont";
        this.tableLayoutPanelFont.RowCount = 3;
        this.tableLayoutPanelFont.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelFont.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelFont.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelFont.Size = new System.Drawing.Size(223, 81);
        this.tableLayoutPanelFont.TabIndex = 3;
        // 
        // comboBoxFontStyle
        // 
        this.comboBoxFontStyle.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                    | AnchorStyles.Right)));
        this.comboBoxFontStyle.DropDownStyle = ComboBoxStyle.DropDownList;
        this.comboBoxFontStyle.FormattingEnabled = true;
        this.comboBoxFontStyle.Location = new System.Drawing.Point(44, 30);
        this.comboBoxFontStyle.Name = "comboBoxFontStyle";
        this.comboBoxFontStyle.Size = new System.Drawing.Size(103, 21);
        this.comboBoxFontStyle.TabIndex = 3;
        // 
        // labelFontName
        // 
        this.labelFontName.Anchor = AnchorStyles.Left;
        this.labelFontName.AutoSize = true;
        this.labelFontName.Location = new System.Drawing.Point(3, 7);
        this.labelFontName.Margin = new Padding(3, 0, 0, 0);
        this.labelFontName.Name = "labelFontName";
        this.labelFontName.Size = new System.Drawing.Size(38, 13);
        this.labelFontName.TabIndex = 0;
        this.labelFontName.Text = "&Name:";
        // 
        // labelFontStyle
        // 
        this.labelFontStyle.Anchor = AnchorStyles.Left;
        this.labelFontStyle.AutoSize = true;
        this.labelFontStyle.Location = new System.Drawing.Point(3, 34);
        this.labelFontStyle.Margin = new Padding(3, 0, 0, 0);
        this.labelFontStyle.Name = "labelFontStyle";
        this.labelFontStyle.Size = new System.Drawing.Size(33, 13);
        this.labelFontStyle.TabIndex = 2;
        this.labelFontStyle.Text = "S&tyle:";
        // 
        // comboBoxFontName
        // 
        this.comboBoxFontName.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
                    | AnchorStyles.Right)));
        this.tableLayoutPanelFont.SetColumnSpan(this.comboBoxFontName, 2);
        this.comboBoxFontName.DropDownStyle = ComboBoxStyle.DropDownList;
        this.comboBoxFontName.FormattingEnabled = true;
        this.comboBoxFontName.Location = new System.Drawing.Point(44, 3);
        this.comboBoxFontName.Name = "comboBoxFontName";
        this.comboBoxFontName.Size = new System.Drawing.Size(176, 21);
        this.comboBoxFontName.TabIndex = 1;
        //
        // labelFontSize
        //
        this.labelFontSize.Anchor = AnchorStyles.Left;
        this.labelFontSize.AutoSize = true;
        this.labelFontSize.Location = new System.Drawing.Point(3, 61);
        this.labelFontSize.Margin = new Padding(3, 0, 0, 0);
        this.labelFontSize.Name = "labelFontSize";
        this.labelFontSize.Size = new System.Drawing.Size(30, 13);
        this.labelFontSize.TabIndex = 4;
        this.labelFontSize.Text = "&Size:";
        // 
        // comboBoxFontSize
        // 
        this.comboBoxFontSize.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                    | AnchorStyles.Right)));
        this.comboBoxFontSize.DropDownStyle = ComboBoxStyle.DropDownList;
        this.comboBoxFontSize.FormattingEnabled = true;
        this.comboBoxFontSize.Location = new System.Drawing.Point(44, 57);
        this.comboBoxFontSize.Name = "comboBoxFontSize";
        this.comboBoxFontSize.Size = new System.Drawing.Size(103, 21);
        this.comboBoxFontSize.TabIndex = 5;
        //
        // tableLayoutPanelInterior
        // 
        this.tableLayoutPanelInterior.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                    | AnchorStyles.Right)));
        this.tableLayoutPanelInterior.AutoSize = true;
        this.tableLayoutPanelInterior.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanelInterior.ColumnCount = 2;
        this.tableLayoutPanelInterior.ColumnStyles.Add(new ColumnStyle());
        this.tableLayoutPanelInterior.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        this.tableLayoutPanelInterior.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
        this.tableLayoutPanelInterior.Controls.Add(this.labelInteriorColor, 0, 0);
        this.tableLayoutPanelInterior.Controls.Add(this.labelInteriorPatternColor, 0, 1);
        this.tableLayoutPanelInterior.Controls.Add(this.labelInteriorPattern, 0, 2);
        this.tableLayoutPanelInterior.Controls.Add(this.patternPickerInterior, 1, 2);
        this.tableLayoutPanelInterior.Controls.Add(this.colorPickerInteriorColor, 1, 0);
        this.tableLayoutPanelInterior.Controls.Add(this.colorPickerInteriorPatternColor, 1, 1);
        this.tableLayoutPanelInterior.Location = new System.Drawing.Point(11, 238);
        this.tableLayoutPanelInterior.Name = "tableLayoutPanelInterior";
        this.tableLayoutPanelInterior.RowCount = 3;
        this.tableLayoutPanelInterior.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelInterior.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelInterior.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelInterior.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
        this.tableLayoutPanelInterior.Size = new System.Drawing.Size(223, 81);
        this.tableLayoutPanelInterior.TabIndex = 5;
        // 
        // labelInteriorColor
        // 
        this.labelInteriorColor.Anchor = AnchorStyles.Left;
        this.labelInteriorColor.AutoSize = true;
        this.labelInteriorColor.Location = new System.Drawing.Point(3, 7);
        this.labelInteriorColor.Margin = new Padding(3, 0, 0, 0);
        this.labelInteriorColor.Name = "labelInteriorColor";
        this.labelInteriorColor.Size = new System.Drawing.Size(34, 13);
        this.labelInteriorColor.TabIndex = 0;
        this.labelInteriorColor.Text = "&Color:";
        // 
        // labelInteriorPatternColor
        // 
        this.labelInteriorPatternColor.Anchor = AnchorStyles.Left;
        this.labelInteriorPatternColor.AutoSize = true;
        this.labelInteriorPatternColor.Location = new System.Drawing.Point(3, 34);
        this.labelInteriorPatternColor.Margin = new Padding(3, 0, 0, 0);
        this.labelInteriorPatternColor.Name = "labelInteriorPatternColor";
        this.labelInteriorPatternColor.Size = new System.Drawing.Size(70, 13);
        this.labelInteriorPatternColor.TabIndex = 2;
        this.labelInteriorPatternColor.Text = "Pattern c&olor:";
        // 
        // labelInteriorPattern
        // 
        this.labelInteriorPattern.Anchor = AnchorStyles.Left;
        this.labelInteriorPattern.AutoSize = true;
        this.labelInteriorPattern.Location = new System.Drawing.Point(3, 61);
        this.labelInteriorPattern.Margin = new Padding(3, 0, 0, 0);
        this.labelInteriorPattern.Name = "labelInteriorPattern";
        this.labelInteriorPattern.Size = new System.Drawing.Size(44, 13);
        this.labelInteriorPattern.TabIndex = 4;
        this.labelInteriorPattern.Text = "&Pattern:";
        //
        // patternPickerInterior
        //
        this.patternPickerInterior.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
                    | AnchorStyles.Right)));
        this.patternPickerInterior.Location = new System.Drawing.Point(76, 57);
        this.patternPickerInterior.Name = "patternPickerInterior";
        this.patternPickerInterior.Size = new System.Drawing.Size(144, 21);
        this.patternPickerInterior.TabIndex = 5;
        // 
        // lineLabelInterior
        // 
        this.lineLabelInterior.Dock = DockStyle.Top;
        this.lineLabelInterior.Location = new System.Drawing.Point(11, 217);
        this.lineLabelInterior.Name = "lineLabelInterior";
        this.lineLabelInterior.Size = new System.Drawing.Size(223, 15);
        this.lineLabelInterior.TabIndex = 4;
        this.lineLabelInterior.TabStop = false;
        this.lineLabelInterior.Text = "Interior";
        // 
        // lineLabelNumberFormat
        // 
        this.lineLabelNumberFormat.Dock = DockStyle.Top;
        this.lineLabelNumberFormat.Location = new System.Drawing.Point(245, 8);
        this.lineLabelNumberFormat.Name = "lineLabelNumberFormat";
        this.lineLabelNumberFormat.Size = new System.Drawing.Size(224, 15);
        this.lineLabelNumberFormat.TabIndex = 6;
        this.lineLabelNumberFormat.TabStop = false;
        this.lineLabelNumberFormat.Text = "Number Format";
        // 
        // tableLayoutPanelNumberFormat
        // 
        this.tableLayoutPanelNumberFormat.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                    | AnchorStyles.Left)
                    | AnchorStyles.Right)));
        this.tableLayoutPanelNumberFormat.ColumnCount = 2;
        this.tableLayoutPanelNumberFormat.ColumnStyles.Add(new ColumnStyle());
        this.tableLayoutPanelNumberFormat.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        this.tableLayoutPanelNumberFormat.Controls.Add(this.listBoxFormat, 0, 2);
        this.tableLayoutPanelNumberFormat.Controls.Add(this.labelFormatCategory, 0, 0);
        this.tableLayoutPanelNumberFormat.Controls.Add(this.labelFormat, 0, 1);
        this.tableLayoutPanelNumberFormat.Controls.Add(this.comboBoxNumberFormatCategory, 1, 0);
        this.tableLayoutPanelNumberFormat.Location = new System.Drawing.Point(245, 29);
        this.tableLayoutPanelNumberFormat.Name = "tableLayoutPanelNumberFormat";
        this.tableLayoutPanelNumberFormat.RowCount = 3;
        this.tableLayoutPanelMain.SetRowSpan(this.tableLayoutPanelNumberFormat, 8);
        this.tableLayoutPanelNumberFormat.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelNumberFormat.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelNumberFormat.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        this.tableLayoutPanelNumberFormat.Size = new System.Drawing.Size(224, 440);
        this.tableLayoutPanelNumberFormat.TabIndex = 7;
        // 
        // listBoxFormat
        // 
        this.tableLayoutPanelNumberFormat.SetColumnSpan(this.listBoxFormat, 2);
        this.listBoxFormat.Dock = DockStyle.Fill;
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
        this.labelFormatCategory.Anchor = AnchorStyles.Left;
        this.labelFormatCategory.AutoSize = true;
        this.labelFormatCategory.Location = new System.Drawing.Point(3, 7);
        this.labelFormatCategory.Margin = new Padding(3, 0, 0, 0);
        this.labelFormatCategory.Name = "labelFormatCategory";
        this.labelFormatCategory.Size = new System.Drawing.Size(52, 13);
        this.labelFormatCategory.TabIndex = 0;
        this.labelFormatCategory.Text = "C&ategory:";
        // 
        // labelFormat
        // 
        this.labelFormat.Anchor = AnchorStyles.Left;
        this.labelFormat.AutoSize = true;
        this.tableLayoutPanelNumberFormat.SetColumnSpan(this.labelFormat, 2);
        this.labelFormat.Location = new System.Drawing.Point(3, 33);
        this.labelFormat.Margin = new Padding(3, 6, 0, 0);
        this.labelFormat.Name = "labelFormat";
        this.labelFormat.Size = new System.Drawing.Size(42, 13);
        this.labelFormat.TabIndex = 2;
        this.labelFormat.Text = "&Format:";
        // 
        // comboBoxNumberFormatCategory
        // 
        this.comboBoxNumberFormatCategory.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                    | AnchorStyles.Right)));
        this.comboBoxNumberFormatCategory.DropDownStyle = ComboBoxStyle.DropDownList;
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
        this.AutoScaleMode = AutoScaleMode.Font;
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
}
